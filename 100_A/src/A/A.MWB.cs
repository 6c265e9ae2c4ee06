/*
 * Turns page metadata into chunk records, packs chunk bytes with a running checksum, reads chunk
 * payloads through a buffer and lists the colour space and bit depth pairs a raster page may be
 * saved in. WKB runs a fixed sequence of helpers over one page's metadata, and each helper
 * receives the header's chunk list H. VKB is one of those helpers. CWB holds one chunk's type,
 * data and checksum until F passes them to DEB. LWB streams the payload of consecutive chunks
 * whose type matches a fixed string, refilling its byte buffer one chunk slice at a time.
 */
namespace A {
    using ImageGear.Core;
    using ImageGear.Formats;
    using System;
    using System.Collections;
    using System.Collections.Generic;

    internal partial class MWB : KY {
        /// <summary>
        /// Returns without change unless the metadata child is an ImGearMetadataTree in GIF or PNG
        /// format. Otherwise it adds one chunk to the list for every matching child tree.
        /// </summary>
        private static void VKB(MWB.DWB chunks, ImGearMetadataHead metadata) {
            if (!(metadata != null)) {
                return;
            }

            if (metadata.Child == null) {
                return;
            }

            if (!(metadata.Child is ImGearMetadataTree)) {
                return;
            }

            bool isGif = metadata.Child.Format == ImGearMetadataFormats.GIF;

            bool isPng = metadata.Child.Format == ImGearMetadataFormats.PNG;

            if (!isGif) {
                if (!isPng) {
                    return;
                }
            }

            ImGearMetadataTree imGearMetadataTree = (ImGearMetadataTree)metadata.Child;

            // Only child nodes that are themselves trees are examined. Leaf nodes are skipped.
            foreach (ImGearMetadataNode item in imGearMetadataTree.Children) {
                if (!(item is ImGearMetadataTree)) {
                    continue;
                }

                ImGearMetadataTree imGearMetadataTree2 = (ImGearMetadataTree)item;

                if (isGif) {
                    // In GIF metadata, only subtrees tagged 1 are converted. Any other tag is
                    // skipped.
                    if (item.Tag != 1) {
                        continue;
                    }

                    // The order of these calls fixes the byte layout of the chunk: grid left, top,
                    // width and height, the two single cell-size bytes, the two colour entries,
                    // then the text data. The PNG branch below repeats this order.
                    List<byte> list = new List<byte>();

                    list.AddRange(QKB(imGearMetadataTree2, ImGearGIFTagIDs.gifPlainTextGridLeft, KBC.B(12955), false));

                    list.AddRange(QKB(imGearMetadataTree2, ImGearGIFTagIDs.gifPlainTextGridTop, KBC.B(12982), false));

                    list.AddRange(RKB(imGearMetadataTree2, ImGearGIFTagIDs.gifPlainTextGridWidth, KBC.B(13007), false));

                    list.AddRange(RKB(imGearMetadataTree2, ImGearGIFTagIDs.gifPlainTextGridHeight, KBC.B(13028), false));

                    // SKB yields a single byte, so it is added with Add rather than AddRange.
                    list.Add(SKB(imGearMetadataTree2, ImGearGIFTagIDs.gifPlainTextCharWidth, KBC.B(13051)));

                    list.Add(SKB(imGearMetadataTree2, ImGearGIFTagIDs.gifPlainTextCharHeight, KBC.B(13072)));

                    list.AddRange(TKB(imGearMetadataTree2, ImGearGIFTagIDs.gifPlainTextForeColorIndex, KBC.B(13095)));

                    list.AddRange(TKB(imGearMetadataTree2, ImGearGIFTagIDs.gifPlainTextBackColorIndex, KBC.B(13128)));

                    list.AddRange(UKB(imGearMetadataTree2, ImGearGIFTagIDs.gifPlainTextData, KBC.B(29646)));

                    byte[] array = NQ.A(KBC.B(10246));

                    // CEB receives the collected bytes and their count, so two matching subtrees
                    // produce two separate chunks in the list.
                    int num = CEB(chunks, array, list.ToArray(), list.Count);

                    continue;

                }

                if (!isPng) {
                    continue;
                }

                // In PNG metadata, only subtrees with this tag are converted. They use the PNG tag
                // ids but the same layout and chunk type as the GIF branch.
                if (item.Tag != 1732855412) {
                    continue;
                }

                List<byte> list2 = new List<byte>();

                list2.AddRange(QKB(imGearMetadataTree2, ImGearPNGTagIDs.TEXT_GRID_LEFT, KBC.B(12955), false));

                list2.AddRange(QKB(imGearMetadataTree2, ImGearPNGTagIDs.TEXT_GRID_TOP, KBC.B(12982), false));

                list2.AddRange(RKB(imGearMetadataTree2, ImGearPNGTagIDs.TEXT_GRID_WIDTH, KBC.B(13007), false));

                list2.AddRange(RKB(imGearMetadataTree2, ImGearPNGTagIDs.TEXT_GRID_HEIGHT, KBC.B(13028), false));

                list2.Add(SKB(imGearMetadataTree2, ImGearPNGTagIDs.CHAR_CELL_WIDTH, KBC.B(13051)));

                list2.Add(SKB(imGearMetadataTree2, ImGearPNGTagIDs.CHAR_CELL_HEIGHT, KBC.B(13072)));

                list2.AddRange(TKB(imGearMetadataTree2, ImGearPNGTagIDs.TEXT_FOREGROUND_COLOR, KBC.B(13095)));

                list2.AddRange(TKB(imGearMetadataTree2, ImGearPNGTagIDs.TEXT_BACKGROUND_COLOR, KBC.B(13128)));

                list2.AddRange(UKB(imGearMetadataTree2, ImGearPNGTagIDs.PLAIN_TEXT_DATA, KBC.B(29646)));

                byte[] array2 = NQ.A(KBC.B(10246));

                CEB(chunks, array2, list2.ToArray(), list2.Count);

            }

        }

        /// <summary>
        /// Fills header.H with metadata-derived chunks by calling the helpers in a fixed order.
        /// That order is the order in which they add to the list. The returned value is the local
        /// result, which none of these steps assigns.
        /// </summary>
        private static int WKB(MWB.EWB header, MWB.KWB options, ImGearPage page, FX format) {
            int result = 0;

            // Only SIB also receives the header's HWB value G.
            SIB(header.H, page.Metadata, header.G);

            WIB(header.H, format, page);

            VIB(header.H, format, options);

            MIB(header.H, page.Metadata);

            NIB(header.H, page.Metadata);

            LIB(header.H, page.Metadata);

            JJB(header.H, page.Metadata);

            LJB(header.H, page.Metadata, options);

            UJB(header.H, page, format, options);

            // TJB's boolean result is kept so HKB can be told whether TJB wrote its part.
            bool written = TJB(header.H, page, format, options);

            DJB(header.H, page.Metadata);

            GJB(header.H, page.Metadata);

            AKB(header.H, page.Metadata);

            DKB(header.H, page.Metadata);

            HKB(header.H, page.Metadata, written);

            LKB(header.H, page.Metadata);

            OKB(header.H, page.Metadata);

            PKB(header.H, page.Metadata);

            VKB(header.H, page.Metadata);

            return result;

        }

        /// <summary>
        /// Returns the bytes needed for one row: J() * C * A bits, rounded up to whole bytes, plus
        /// one. For example, J() = 3, C = 8 and A = 10 gives 240 bits, then (240 + 7) / 8 = 30
        /// bytes, then 31.
        /// </summary>
        private int XKB(ref MWB.EWB header, ImGearDIB source, ImGearDIB target) {

            int num = header.J() * header.C * header.A;

            // Adding 7 before dividing by 8 rounds up, so 9 bits become 2 bytes. The extra byte
            // matches the filter-type byte that begins each PNG scanline.
            num = (num + 7) / 8 + 1;

            return num;

        }

        /// <summary>
        /// Asks ACB.U for a format for the page, offering thirteen colour space and bit depth pairs
        /// as the allowed targets.
        /// </summary>
        public override FX DP(ImGearRasterPage page, CY options, ImGearCompressions compression, ImGearSaveOptions saveOptions, bool validate) {

            // Each MX pairs a colour space id with a bit depth. For id 2 the depths are 1, 4, 8
            // and 16, for id 3 they are 1, 4 and 8, and for ids 1, 258 and 257 they are 8 and 16.
            ArrayList arrayList = new ArrayList();

            int num = arrayList.Add(new MX((ImGearColorSpaceIDs)2, 1, 0, null));

            int num2 = arrayList.Add(new MX((ImGearColorSpaceIDs)2, 4, 0, null));

            arrayList.Add(new MX((ImGearColorSpaceIDs)2, 8, 0, null));

            arrayList.Add(new MX((ImGearColorSpaceIDs)2, 16, 0, null));

            int num3 = arrayList.Add(new MX((ImGearColorSpaceIDs)1, 8, 0, null));

            int num4 = arrayList.Add(new MX((ImGearColorSpaceIDs)1, 16, 0, null));

            int num5 = arrayList.Add(new MX((ImGearColorSpaceIDs)3, 1, 0, null));

            arrayList.Add(new MX((ImGearColorSpaceIDs)3, 4, 0, null));

            arrayList.Add(new MX((ImGearColorSpaceIDs)3, 8, 0, null));

            arrayList.Add(new MX((ImGearColorSpaceIDs)258, 8, 0, null));

            arrayList.Add(new MX((ImGearColorSpaceIDs)258, 16, 0, null));

            arrayList.Add(new MX((ImGearColorSpaceIDs)257, 8, 0, null));

            arrayList.Add(new MX((ImGearColorSpaceIDs)257, 16, 0, null));

            // The request starts from saveOptions. A carries the validate flag and C carries the
            // allowed list.
            FX.QBB eX = new FX.QBB(saveOptions);

            eX.A = validate;

            eX.C = arrayList;

            FX fX = ACB.U(page, eX);

            // When validating, a chosen format in colour space 3 whose fX.B.B is null is rejected
            // by throwing error code 3 instead of being returned.
            if (validate && fX != null && fX.A.Value == (ImGearColorSpaceIDs)3 && fX.B.B == null) {

                ImGearException.ThrowError((ImGearErrorCodes)3, KBC.B(4793));

            }

            return fX;

        }

        /// <summary>
        /// Holds one chunk: A is the data length, B the 4-byte type, C a private copy of the data,
        /// and D the checksum.
        /// </summary>
        private struct CWB {

            private int A;

            private byte[] B;

            private byte[] C;

            private int D;

            /// <summary>
            /// chunkType must hold at least 4 bytes and data at least length bytes. Both are
            /// copied, so later changes to the caller's arrays do not affect the chunk.
            /// </summary>
            public void E(byte[] chunkType, byte[] data, int length) {

                this.A = length;

                this.B = new byte[4];

                Array.Copy(chunkType, 0, this.B, 0, 4);

                // With a length of 0, C stays null and the checksum covers only the type.
                if (length > 0) {

                    this.C = new byte[length];

                    Array.Copy(data, 0, this.C, 0, length);

                }

                // The checksum is seeded with all bits set, then run over the type bytes followed
                // by the data bytes. The length is not included.
                D = IVB.UB(-1, this.B, 0, 4);

                if (length > 0) {

                    D = IVB.UB(D, this.C, 0, length);

                }

                // D is widened to long, so the XOR inverts the low 32 bits, and the cast keeps
                // those bits. For example, D = -1 becomes 0xFFFFFFFF00000000 after the XOR and 0
                // after the cast.
                D = (int)(D ^ 4294967295L);

            }

            /// <summary>
            /// Writes the stored type, the data from offset 0 for A bytes and the checksum through
            /// DEB. E must have run first.
            /// </summary>
            public int F(FH stream) {
                return DEB(stream, B, C, 0, this.A, D);
            }

        }

        private class DWB : ArrayList {
        }

        private struct EWB {
            public int A;

            public int B;

            public int C;

            public int D;

            public int E;

            public bool F;

            public HWB G;

            public DWB H;


            public int I() {
                return J() * C;
            }

            /// <summary>
            /// Maps G to a count: B gives 3, E gives 4, D gives 2, and A or C give 1. I()
            /// multiplies this count by C.
            /// </summary>
            public int J() {

                int result = -1;

                switch (G) {

                    case HWB.B:
                        result = 3;
                        break;

                    case HWB.E:
                        result = 4;
                        break;

                    case HWB.A:
                        result = 1;
                        break;

                    case HWB.D:
                        result = 2;
                        break;

                    case HWB.C:
                        result = 1;
                        break;

                }

                // Any other HWB value yields -1, which makes I() and XKB negative.
                return result;

            }

        }

        private struct GWB {

            public ImGearPNGStrip A;

            public int B;

            public int C;

            public int D;

            public bool E;

            public GWB(ImGearPNGStrip strip, int count, int size, int level, bool enabled) {
                this.A = strip;

                this.B = count;

                this.C = size;

                this.D = level;

                this.E = enabled;

            }
        }

        private struct IWB {

            public FH A;

            public EWB B;

            public ImGearDIB C;

            public int D;

            public FX E;

            /// <summary>
            /// header is copied into B because EWB is a struct. Later changes to the caller's
            /// header are not seen here.
            /// </summary>
            public bool F(FH stream, ref EWB header, ImGearDIB dib, int rowSize, FX format) {
                this.A = stream;

                this.B = header;

                this.C = dib;

                this.D = rowSize;

                this.E = format;

                return true;

            }

            public void G() {
            }

        }

        private class JWB : HY {
            public BWB EJ = default(BWB);

            /// <summary>
            /// Reports compression id 10.
            /// </summary>
            public override ImGearCompressions VL {
                get {
                    return (ImGearCompressions)10;
                }
            }

        }

        private class KWB : CY {
            /// <summary>
            /// Defaults to a fixed strip count with B and C at 0, D at 6 and E enabled.
            /// </summary>
            public GWB XB = new GWB(ImGearPNGStrip.STRIP_FIXED_COUNT, 0, 0, 6, enabled: true);
        }

        /// <summary>
        /// Buffered chunk reader. G is the buffer, D its capacity, E the end of valid bytes and F
        /// the read position. B is the current chunk's payload length and C how much of it has been
        /// read. H is the stream and A the stream position at start.
        /// </summary>
        private struct LWB : IVB.EVB {
            public long A;

            public long B;

            public long C;

            public long D;

            public long E;

            public long F;

            public byte[] G;

            public FH H;

            /// <summary>
            /// Copies every field, so both values share the same buffer array and stream.
            /// </summary>
            public LWB(ref LWB other) {
                this = other;
            }

            /// <summary>
            /// Clears counters and the buffer but keeps H.
            /// </summary>
            public void I() {
                A = 0L;

                B = 0L;

                C = 0L;

                D = 0L;

                E = 0L;

                F = 0L;

                G = null;
            }

            /// <summary>
            /// Allocates a buffer of bufferSize bytes and leaves it empty (E = F = 0), so the first
            /// read triggers L.
            /// </summary>
            public bool J(FH stream, long bufferSize) {

                bool result = false;

                I();

                this.A = stream.PB;

                G = new byte[bufferSize];

                this.B = 0L;

                C = 0L;

                D = bufferSize;

                E = 0L;

                F = 0L;

                H = stream;

                result = true;

                return result;
            }

            public void K() {
                I();
            }

            /// <summary>
            /// Refills G with the next slice of chunk payload and returns true if any bytes were
            /// read.
            /// </summary>
            public bool L() {

                bool result = false;

                long num = 0L;

                string text = KBC.B(9950);

                byte[] array = new byte[4];

                string text2 = "";

                XY byteOrder;

                long position = 0L;

                long length = 0L;

                long toRead = 0L;

                long offset = 0L;

                bool flag = false;

                long read = 0L;

                position = H.PB;

                // The stream's byte order is saved and forced to XY.B for the header and checksum
                // integers, then restored on the main exit path.
                byteOrder = H.FC;

                H.FC = XY.B;

                // A new chunk header is read only when the current payload is used up, that is,
                // when C equals B.
                if (C == B) {

                    num = 4L;

                    length = H.JC();

                    num += 4L;

                    array = H.PC(4);

                    if (array != null) {
                        text2 = NQ.E(4, array, 0);
                    } else {

                        text2 = "";
                    }

                    if (num != 8L) {

                        flag = true;

                    } else {

                        // A chunk of the expected type with length 0 is skipped: its checksum is
                        // read and the next header is examined. This repeats until a non-empty
                        // chunk or a different type appears.
                        while (text2 == text) {

                            if (length != 0L) {

                                C = 0L;

                                B = length;

                                break;

                            }

                            array[0] = 0;

                            num = 4L;

                            // The skipped chunk's checksum is read only to advance the stream. It
                            // is not checked.
                            int crc = H.JC();

                            // position now points at the next header, so a type mismatch can
                            // rewind to it.
                            position = H.PB;

                            num += 4L;

                            length = H.JC();

                            num += 4L;

                            array = H.PC(4);

                            if (array != null) {

                                text2 = NQ.E(4, array, 0);

                            } else {

                                text2 = "";

                            }

                            if (num == 12L) {

                                continue;

                            }

                            flag = true;

                            break;

                        }

                    }

                    if (flag) {

                        return false;

                    }

                    // A different chunk type ends the stream. The stream is moved back so that
                    // header can be read again elsewhere.
                    if (text2 != text) {

                        H.SB(position, (EZ)0);

                        return false;

                    }

                }

                if (C != B) {

                    // Reading continues at F while there is room left in the buffer. Otherwise it
                    // starts again at the beginning of the buffer.
                    if (F < D) {

                        offset = F;

                    } else {

                        offset = 0L;

                    }

                    // This reads at most the free buffer space and the chunk remainder. For
                    // example, with D = 8192, F = 8192, B = 10000 and C = 0, the first call reads
                    // 8192 bytes. The next call reads 1808 and reaches the chunk end.
                    toRead = Math.Min(D - offset, B - C);

                    read = toRead;

                    H.VB(G, (int)offset, (int)toRead);

                    E = offset + read;

                    F = offset;

                    C += read;

                    // At the chunk end, the trailing checksum is read and discarded. B and C are
                    // reset so the next call reads a new header.
                    if (C >= B) {

                        num = 4L;

                        int crc = H.JC();

                        B = 0L;

                        C = 0L;

                    }

                }

                H.FC = byteOrder;

                result = read != 0;

                return result;

            }

            /// <summary>
            /// Succeeds only when exactly one byte is available. value is left unchanged otherwise.
            /// </summary>
            public bool M(ref byte value) {

                byte[] array = new byte[1];

                long num = N(array, 0, 1L);

                if (num == 1) {

                    value = array[0];

                    return true;

                }

                return false;

            }

            /// <summary>
            /// Copies up to count bytes from the buffer. It refills at most once per call, so it
            /// can return fewer bytes than requested, or 0 once L finds no more data.
            /// </summary>
            public long N(byte[] buffer, int offset, long count) {

                long result = 0L;

                int num = 0;

                if (F >= E) {

                    if (!L())
                        return result;

                }

                // count is cast to int first, so requests above int range are not supported.
                num = (int)Math.Min(E - F, (int)count);

                Array.Copy(G, (int)F, buffer, offset, num);

                F += num;

                result += num;

                return result;
            }

        }

        private struct AWB {

            public int A;

            public int B;

            public int C;

            public byte D;

        }

        private struct BWB {

            public ZVB A;

            public YVB B;

            public int C;

            public ImGearResolution D;

            public bool E;

            public bool F;

            public AWB G;

            public bool H;

            public ImGearMetadataTree I;

        }

        private struct FWB {

            public short A;

            public short B;

            public short C;

        }

        /// <summary>
        /// The explicit values leave gaps: A = 0, B = 2, C = 3, D = 4 and E = 6.
        /// </summary>
        private enum HWB {
            A,
            B = 2,
            C,
            D,
            E = 6
        }

        private struct YVB {
            public int A;

            public int B;

            public byte C;

        }

        private struct ZVB {
            public int A;

            public int B;

            public byte C;

            public HWB D;

            public byte E;

            public byte F;

            public byte G;

        }

    }

}
