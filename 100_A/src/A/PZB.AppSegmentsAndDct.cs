/*
 * Reads, rebuilds and writes several kinds of JPEG segments for the ImGear metadata tree, and
 * converts 8×8 blocks between signed samples and coefficients in integer arithmetic. The segment
 * types share one pattern: OC reads a payload from a stream placed just after the marker and then
 * seeks to the segment's end, and PC turns the read fields into an ImGearMetadataTree. RC writes
 * the payload without a marker or length, and QC skips the old payload in the source and writes a
 * segment rebuilt from the matching node of the caller's metadata tree. Static OD checks decide
 * whether a metadata node, or the next bytes of a stream, belong to a type; the stream checks seek
 * back so the position is unchanged. DZB fills its fixed-point tables once in its static
 * constructor. SB runs rows then columns into coefficients, and UB scales coefficients before QB
 * runs columns then rows back into clamped sbyte samples.
 */
using System;
using ImageGear.Core;
using ImageGear.Formats;

namespace A
{
    internal partial class PZB
    {
        public partial class VYB : PZB.EYB
        {
            /// <summary>
            /// Returns true only when node is a tree whose TAG_STRING child is a leaf holding a
            /// string that matches KBC.B(9718) in its first five characters. A non-tree node, a
            /// missing or non-leaf child, or non-string data all give false. Only a five-character
            /// prefix is compared here, while FindDataTree requires the whole string to be equal.
            /// </summary>
            public static bool OD(ImGearMetadataNode node)
            {
                bool result = false;

                if (node is ImGearMetadataTree)
                {
                    ImGearMetadataTree tree = (ImGearMetadataTree)node;
                    ImGearMetadataNode child = tree.Children.LookUp((int)ImGearJPEGTagIDs.TAG_STRING);
                    if (child != null)
                    {
                        if (child is ImGearMetadataLeaf)
                        {
                            ImGearMetadataLeaf leaf = (ImGearMetadataLeaf)child;
                            if (leaf.Data is string)
                            {
                                if (string.Compare((string)leaf.Data, 0, KBC.B(9718), 0, 5) == 0)
                                {
                                    result = true;
                                }
                            }
                        }
                    }
                }

                return result;
            }

            public override void OC(FH stream)
            {
                // The final seek adds B - 2 to start, so B is taken as two bytes longer than the
                // payload that follows this position.
                long start = stream.PB;          //First two bytes were already read
                // The stream's FC value is saved here and put back once FC.H returns, so whatever
                // FC.H leaves in it does not reach the caller's later reads.
                XY state = stream.FC;

                // The signature is read with the length of KBC.B(9718) and kept as text in HB; its
                // content is not checked here.
                byte[] signature = stream.PC(KBC.B(9718).Length);
                HB = NQ.E(signature.Length, signature, 0);

                // FC.H parses the rest of the payload; its result is dropped here, and VD is the
                // variant that returns it.
                FC.H(stream);

                // After FC is restored, the stream seeks to start + B - 2 measured from the
                // origin, so the next read starts at the following marker however many bytes FC.H
                // consumed; for example, start 100 and B 20 leave the stream at 118.
                stream.FC = state;

                //Fix position
                stream.SB(start + B - 2, EZ.A);
            }

            /// <summary>
            /// Reads binary marker from file measures segment length and fills internal data structures. Resets file
            /// pointer reads next segment
            /// </summary>
            public XY VD(FH stream)
            {
                // Follows the same steps as OC, including the FC save and restore and the closing
                // seek, but hands back the value FC.H returns.
                long start = stream.PB;          //First two bytes were already read

                XY state = stream.FC;

                byte[] signature = stream.PC(KBC.B(9718).Length);
                HB = NQ.E(signature.Length, signature, 0);

                XY result = FC.H(stream);

                stream.FC = state;

                //Fix position
                stream.SB(start + B - 2, EZ.A);

                return result;
            }

            public override void RC(FH stream)
            {
                // Writes only the payload: the HB signature bytes, then whatever FC.I emits. The
                // marker and length are written by the caller, as QC does. FC is saved and
                // restored around the write in the same way as in OC.
                XY state = stream.FC;

                byte[] signature = NQ.A(HB);
                stream.XB(signature);

                FC.I(stream);

                stream.FC = state;
            }

            public void RC(FH stream, XY mode)
            {
                // Same as RC(stream), but passes mode on to FC.I; QC calls it with default(XY).
                XY state = stream.FC;

                byte[] signature = NQ.A(HB);
                stream.XB(signature);

                FC.I(stream, mode);

                stream.FC = state;
            }

            public override ImGearMetadataNode PC()
            {
                // Builds the layout that FindDataTree later searches: a tree tagged with the
                // segment value A, with the TAG_STRING leaf from HB first, then FC.A and FC.B when
                // they are set. The order matters because FindDataTree takes the second child as
                // the data tree. If FC.A is null, FC.B moves into that slot and is accepted only
                // when its tag is TAG_TREE.
                ImGearMetadataTree tree = new ImGearMetadataTree(ImGearMetadataFormats.JPEG, (int)this.A);

                int stringIndex = tree.Children.Add(new ImGearMetadataLeaf(ImGearMetadataFormats.JPEG,
                    (int)ImGearJPEGTagIDs.TAG_STRING, HB, ImGearNativeDataTypes.ASCII, true));

                if (FC.A != null)
                {
                    int dataIndex = tree.Children.Add(FC.A);
                }

                if (FC.B != null)
                {
                    tree.Children.Add(FC.B);
                }

                return tree;
            }

            private ImGearMetadataTree FindDataTree(ImGearMetadataHead head)
            {
                // Searches the top-level children of head.Child, which must be an
                // ImGearMetadataTree or the cast throws, for the first tree tagged A whose
                // TAG_STRING leaf equals KBC.B(9718) exactly. Segments with the same tag but
                // another signature are passed over.
                ImGearMetadataTree result = null;

                ImGearMetadataTree root = (ImGearMetadataTree)head.Child;

                foreach (ImGearMetadataNode node in root.Children)
                {
                    if (node.Tag == (ushort)this.A)
                    {
                        if (node is ImGearMetadataTree)
                        {
                            ImGearMetadataTree segment = (ImGearMetadataTree)node;
                            ImGearMetadataLeaf leaf = (ImGearMetadataLeaf)segment.Children.L(ImGearJPEGTagIDs.TAG_STRING);
                            if (leaf != null)
                            {
                                if ((leaf.Data != null) && (leaf.Data is string))
                                {
                                    string signature = (string)leaf.Data;
                                    if (signature == KBC.B(9718))
                                    {
                                        if (segment.Children.Count > 1)
                                        {
                                            ImGearMetadataTree data = segment.Children[1] as ImGearMetadataTree;
                                            if ((data != null) && (data.Tag == (int)ImGearJPEGTagIDs.TAG_TREE))
                                            {
                                                result = data;
                                            }
                                        }
                                        // The loop stops at the first matching signature even when
                                        // its second child is missing or not a TAG_TREE tree, so a
                                        // later duplicate is never considered and null comes back.
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }

                return result;
            }

            public override void QC(FH source, FH target, ImGearMetadataHead head)
            {
                // A B of 2 or less means there are no payload bytes to skip. Otherwise the old
                // payload is skipped relative to the current position, because its content is
                // replaced by what head holds.
                if (this.B > 2)
                {
                    long position = source.SB(this.B - 2, EZ.C); //attribute within the bounds of file - skip
                }

                // HB receives the full expected signature, so RC writes it whatever OC read
                // earlier.
                HB = KBC.B(9718);

                ImGearMetadataTree dataTree = FindDataTree(head);
                // When FindDataTree finds nothing, no bytes are written and the segment is absent
                // from target.
                if (dataTree != null)
                {
                    // FC.A is replaced with the tree from head, so the written payload comes from
                    // the caller's metadata, not from what was read.
                    FC.A = dataTree;

                    target.XB((ushort)this.A);                       //Tag or APP
                    // The length is unknown until the payload is written, so a zero placeholder
                    // goes out first and is patched afterwards.
                    long sizePosition = target.PB;
                    target.XB((ushort)0);                 //Size
                    RC(target, default(XY));
                    long endPosition = target.PB;                                 //Save current location
                    // The size counts from the start of the length field to the payload end, so it
                    // includes the two length bytes but not the marker: a 100-byte payload gives
                    // 102. Payloads longer than 65533 bytes do not fit the 16-bit field.
                    ushort size = (ushort)(endPosition - sizePosition);
                    // The stream seeks back to patch the size, then returns to the end so later
                    // segments are appended after this one.
                    target.PB = sizePosition;
                    target.XB(size);
                    target.PB = endPosition;
                }
            }

            public static ImGearMetadataTree XD()
            {
                // Creates a new segment tree tagged 0xFFE1 in the layout FindDataTree expects: the
                // TAG_STRING signature leaf first, and the tree from XVB.W as the second child.
                ImGearMetadataTree segment = new ImGearMetadataTree(ImGearMetadataFormats.JPEG, 0xFFE1);
                segment.Children.Add(new ImGearMetadataLeaf(ImGearMetadataFormats.JPEG,
                    (int)ImGearJPEGTagIDs.TAG_STRING, KBC.B(9718), ImGearNativeDataTypes.ASCII, true));

                ImGearMetadataTree data = XVB.W();

                segment.Children.Add(data);

                return segment;
            }

            public void YD(ImGearPage page, FX options)
            {
                // Passes the current FC.A tree to XVB.Y together with the page, JPEG compression
                // and the options.
                XVB.Y(FC.A, page, ImGearCompressions.JPEG, options);
            }
        }

        /// <summary>
        /// icc profile.
        /// </summary>
        public class WYB : PZB.EYB
        {
            //Consists of string "ICC_PROFILE\0", byte current page (1-based), byte pages amount + profile substring
            private const string ProfileSignature = "ICC_PROFILE\0";

            /// <summary>
            /// Whole payload exactly as RC writes it. CreateTree reads the header bytes at the
            /// fixed offsets 12 and 13 and treats everything from offset 14 on as profile bytes.
            /// </summary>
            private byte[] data;

            public WYB(byte[] segment) : base(AYB.V, segment.Length)
            {
                // Wraps a payload that was already read. The byte array is cloned, so later
                // changes to segment do not reach this instance, and the base length is the
                // payload size.
                data = (byte[])segment.Clone();
            }

            public WYB(byte[] source, byte currentPage, byte pageCount, int offset, int length) : base(AYB.V, 14 + length)
            {
                // Builds one piece of a profile: length bytes from source, starting at offset, go
                // after a 14-byte header. For example, a 1000-byte slice yields a 1014-byte
                // payload, and base receives the same 14 + length.
                data = new byte[14 + length];
                BN.O(data, 0, 0, 14);
                System.Array.Copy(source, offset, data, 14, length);
                // The encoded signature is copied to offset 0 for its full length; the page bytes
                // are stored afterwards at 12 and 13, so they override anything the copy put
                // there.
                System.Array.Copy(NQ.A(KBC.B(32719)), 0, data, 0, KBC.B(32719).Length);
                data[12] = currentPage;
                data[13] = pageCount;
            }

            public override ImGearMetadataNode PC()
            {
                // Each call builds a new tree from data through CreateTree.
                return CreateTree();
            }

            public override void OC(FH stream)
            {
                // Reading through OC always throws with KBC.B(32632) as the message, so instances
                // get their bytes from a constructor instead.
                throw new Exception(KBC.B(32632));
            }

            private ImGearMetadataTree CreateTree()
            {
                // Splits data into a tree tagged 0xFFE2: the first 12 bytes become a
                // TAG_PROFILE_STRING text leaf, byte 12 becomes TAG_CURRENT_PAGE, and the bytes
                // from 14 to the end become TAG_PROFILE. data must be at least 14 bytes long,
                // because a shorter array makes the profile length negative and the allocation
                // throws.
                string signature = NQ.E(12, data, 0);

                ImGearMetadataTree tree = new ImGearMetadataTree(ImGearMetadataFormats.JPEG, 0xFFE2);

                int signatureIndex = tree.Children.Add(new ImGearMetadataLeaf(ImGearMetadataFormats.JPEG,
                    (int)ImGearJPEGTagIDs.TAG_PROFILE_STRING,
                    signature, ImGearNativeDataTypes.ASCII, false));

                byte currentPage = this.data[12];
                int pageIndex = tree.Children.Add(new ImGearMetadataLeaf(ImGearMetadataFormats.JPEG,
                   (int)ImGearJPEGTagIDs.TAG_CURRENT_PAGE, currentPage, ImGearNativeDataTypes.BYTE, false));

                byte[] profile = new byte[this.data.Length - 14];
                Array.Copy(this.data, 14, profile, 0, this.data.Length - 14);

                int profileIndex = tree.Children.Add(new ImGearMetadataLeaf(ImGearMetadataFormats.JPEG,
                    (int)ImGearJPEGTagIDs.TAG_PROFILE, profile, ImGearNativeDataTypes.BYTE, false));

                return tree;
            }

            public override void RC(FH stream)
            {
                // Writes data verbatim, header included, with no marker or length.
                stream.XB(this.data);
            }
        }

        /// <summary>
        /// Adobe APP14 segment.
        /// </summary>
        public class XYB : PZB.EYB
        {
            private const string Signature = "Adobe";
            /// <summary>
            /// Signature text read by OC; RC writes signatureBytes instead and does not look at HB.
            /// </summary>
            public string HB;
            private byte[] signatureBytes = { 0x41, 0x64, 0x6F, 0x62, 0x65 };
            private const int SignatureLength = 5;
            /// <summary>
            /// IB, KC, LC and MC are read by OC in this order after the signature; RC overwrites
            /// them with fixed values before writing.
            /// </summary>
            public ushort  IB;
            public ushort  KC;
            public ushort  LC;
            public byte    MC;
            /// <summary>
            /// Whole payload as read by OC, with the signature and fields included; PC exposes it
            /// as the TAG_IFF leaf and QC writes the same kind of array back.
            /// </summary>
            public byte[] C;

            public XYB(int length) : base(AYB.HB, length)
            {
            }

            public static bool OD(FH stream)
            {
                // Peeks at the stream: it reads as many bytes as KBC.B(32744) has characters,
                // compares them as text, then seeks back by that count from the current position,
                // so the stream is left where it was.
                bool result = false;

                byte[] signature = stream.PC(KBC.B(32744).Length);
                string text = NQ.E(signature.Length, signature, 0);
                if(String.Compare(text, KBC.B(32744)) == 0)
                {
                    result = true;
                }
                stream.SB(-KBC.B(32744).Length, EZ.C);
                return result;
            }

            public override void OC(FH stream)
            {
                long start = stream.PB;          //First two bytes were already read

                // The signature and the four fields after it are parsed first. The stream then
                // returns to start and reads the same bytes again, as part of the full B - 2 byte
                // payload stored in C.
                byte[] signature = stream.PC(KBC.B(32744).Length);
                HB = NQ.E(signature.Length, signature, 0);
                this.IB = (ushort)stream.HC();
                this.KC = (ushort)stream.HC();
                this.LC = (ushort)stream.HC();
                this.MC = stream.UB();

                stream.SB(start, EZ.A);
                this.C = stream.PC(B - 2);

                //Fix position
                stream.SB(start + B - 2, EZ.A);
            }

            public override void RC(FH stream)
            {
                // The payload written is fixed rather than read: the four fields are first set to
                // 100, 0x8000, 0 and 2, so after a call they no longer hold what OC read. Five
                // signature bytes go out, then the three ushorts and the byte, with no marker or
                // length.
                IB = 100;
                KC = 0x8000;
                LC = 0;
                MC = 2;
                stream.XB(signatureBytes);
                stream.XB(IB);
                stream.XB(KC);
                stream.XB(LC);
                stream.XB(MC);
            }

            public override ImGearMetadataNode PC()
            {
                // Only the raw payload C goes into the tree, as one TAG_IFF leaf under a tree
                // tagged A; the parsed fields are not stored separately.
                ImGearMetadataTree tree = new ImGearMetadataTree(ImGearMetadataFormats.JPEG, (int)this.A);
                int dataIndex = tree.Children.Add(new ImGearMetadataLeaf(ImGearMetadataFormats.JPEG,
                   (int)ImGearJPEGTagIDs.TAG_IFF, this.C, ImGearNativeDataTypes.BYTE, false));

                return tree;
            }

            public override void QC(FH source, FH target, ImGearMetadataHead head)
            {
                if (this.B > 2)
                {
                    long position = source.SB(this.B - 2, EZ.C); //attribute within the bounds of file - skip
                }

                // The segment is rebuilt from head rather than from what was read: the child
                // tagged 0xFFEE must have a TAG_IFF leaf holding a byte array, and if any part is
                // missing nothing is written.
                ImGearMetadataTree root = (ImGearMetadataTree)head.Child;

                ImGearMetadataTree segment = root.Children.M(0xFFEE);
                if (segment != null)
                {
                    ImGearMetadataLeaf leaf = segment.Children.L(ImGearJPEGTagIDs.TAG_IFF);
                    if (leaf != null)
                    {
                        if ((leaf.Data != null) && (leaf.Data is byte[]))
                        {
                            byte[] data = (byte[])leaf.Data;

                            target.XB((ushort)0xFFEE);                       //Tag or APP
                            // The length field counts the payload plus its own two bytes, so a
                            // 12-byte payload is written with length 14. The marker is written as
                            // 0xFFEE here, not taken from A.
                            target.XB((ushort)(data.Length + 2));
                            target.XB(data);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Segment whose payload is a signature string followed by a resource tree that WXB reads
        /// and serializes; when written through QC, the payload can span several consecutive
        /// segments with the same marker.
        /// </summary>
        public class YYB : PZB.EYB
        {
            private const string Signature = "Photoshop 3.0\0";
            /// <summary>
            /// Signature text, either read by OC or taken from metadata; RC writes it in front of
            /// the resources.
            /// </summary>
            public string HB;
            private const int SignatureLength = 14;

            /// <summary>
            /// Resource subtree. OC sets it from the stream, the node constructor sets it to a
            /// processed clone, and QC sets it directly to the subtree inside the caller's
            /// metadata.
            /// </summary>
            private ImGearMetadataTree resourceTree;

            public YYB(int length) : base(AYB.GB, length)
            {
            }

            public YYB(ImGearMetadataNode node, IImGearResolution resolution) : base(AYB.GB, 0)
            {
                // Builds the segment from a metadata node without a stream, with a base length of
                // 0. The signature is taken from the TAG_IPTC_NAA_STRING leaf when it holds a
                // string. A node lacking either part leaves HB or resourceTree null.
                if (node is ImGearMetadataTree)
                {
                    ImGearMetadataTree tree = (ImGearMetadataTree)node;

                    ImGearMetadataNode child = tree.Children.LookUp((int)ImGearJPEGTagIDs.TAG_IPTC_NAA_STRING);
                    if (child != null)
                    {
                        if (child is ImGearMetadataLeaf)
                        {
                            ImGearMetadataLeaf leaf = (ImGearMetadataLeaf)child;
                            if (leaf.Data is string)
                            {
                                HB = (string)leaf.Data;
                            }
                        }
                    }

                    child = tree.Children.LookUp((int)ImGearJPEGTagIDs.TAG_TIFFBPS);

                    if (child != null)
                    {
                        if (child is ImGearMetadataTree)
                        {
                            // WXB.D, with resolution, works on the result of Clone rather than on
                            // the child held in node.
                            resourceTree = (ImGearMetadataTree)child.Clone();
                            WXB.D(resourceTree, resolution);
                        }
                    }
                }
            }

            public static bool OD(ImGearMetadataNode node)
            {
                // True only when the TAG_IPTC_NAA_STRING leaf equals KBC.B(6989) and a TAG_TIFFBPS
                // child exists as a tree, which are the two parts the node constructor copies.
                // Non-string data leaves str null, and String.Compare orders null before any
                // string, so the result is false.
                bool result = false;

                if (node is ImGearMetadataTree)
                {
                    ImGearMetadataTree tree = (ImGearMetadataTree)node;
                    ImGearMetadataNode child = tree.Children.LookUp((int)ImGearJPEGTagIDs.TAG_IPTC_NAA_STRING);
                    if (child != null)
                    {
                        if (child is ImGearMetadataLeaf)
                        {
                            ImGearMetadataLeaf leaf = (ImGearMetadataLeaf)child;
                            string str = null;

                            if (leaf.Data is string)
                            {
                                str = (string)leaf.Data;
                            }

                            if (String.Compare(str, KBC.B(6989)) == 0)
                            {
                                result = true;
                            }
                        }
                    }

                    // The second check resets result and sets it again only when the resource
                    // subtree is present.
                    if (result)
                    {
                        result = false;
                        child = tree.Children.LookUp((int)ImGearJPEGTagIDs.TAG_TIFFBPS);

                        if (child != null)
                        {
                            if (child is ImGearMetadataTree)
                            {
                                result = true;
                            }
                        }
                    }
                }

                return result;
            }

            public static bool OD(FH stream)
            {
                // Peeks in the same way as the other stream OD check: it reads the signature's
                // length in bytes, compares them as text, and seeks back by that count so the
                // position is unchanged.
                bool result = false;

                byte[] signature = stream.PC(KBC.B(6989).Length);
                string text = NQ.E(signature.Length, signature, 0);

                if (String.Compare(text, KBC.B(6989)) == 0)
                {
                    result = true;
                }

                stream.SB(-KBC.B(6989).Length, EZ.C);

                return result;
            }

            public override void OC(FH stream)
            {
                long start = stream.PB;          //First two bytes were already read

                byte[] signature = stream.PC(KBC.B(6989).Length);
                HB = NQ.E(signature.Length, signature, 0);

                // WXB.F reads the resources into a tree tagged TAG_TIFFBPS, given B. The closing
                // seek to start + B - 2 places the stream at the next marker whatever WXB.F
                // consumed.
                resourceTree = WXB.F(stream, ImGearMetadataFormats.JPEG, (int)ImGearJPEGTagIDs.TAG_TIFFBPS, B);

                //Fix position
                stream.SB(start + B - 2, EZ.A);
            }

            public override void RC(FH stream)
            {
                // Writes the HB signature bytes followed by WXB.Q's serialization of resourceTree
                // as one unsplit payload; QC collects this in a buffer, and WriteSegments then
                // splits it.
                byte[] bytes = NQ.A(HB);
                stream.XB(bytes);

                bytes = WXB.Q(resourceTree);
                stream.XB(bytes);
            }

            public override ImGearMetadataNode PC()
            {
                ImGearMetadataTree tree = new ImGearMetadataTree(ImGearMetadataFormats.JPEG, (int)this.A);
                int stringIndex = tree.Children.Add(new ImGearMetadataLeaf(ImGearMetadataFormats.JPEG,
                    (int)ImGearJPEGTagIDs.TAG_IPTC_NAA_STRING, HB, ImGearNativeDataTypes.ASCII, true));

                // resourceTree must be set, because its Clone is added without a null check.
                int resourceIndex = tree.Children.Add((ImGearMetadataNode)resourceTree.Clone());

                return tree;
            }

            private void WriteSegments(FH source, FH target)
            {
                // Splits a buffer filled by RC into as many segments as needed. The source must
                // begin with the signature bytes; these are skipped and then repeated at the head
                // of every segment. overhead covers the two length bytes plus that signature, so
                // each length field, chunk + overhead, never exceeds 65535.
                int overhead = 2 + KBC.B(6989).Length;
                int maxChunk = 65535 - overhead;
                // dataLength plus the signature length equals QB, so the Math.Min below takes the
                // bytes still unread from the current position.
                long dataLength = source.QB - KBC.B(6989).Length;
                byte[] signature = NQ.A(KBC.B(6989));

                source.SB(KBC.B(6989).Length, EZ.A);
                ushort chunk;
                // A full chunk keeps the loop running, so the last segment is always shorter than
                // maxChunk. With signature length s and m = 65533 - s, 2m + 10 remaining bytes
                // give segments of m, m and 10 bytes. Exactly m bytes give one full segment plus
                // one carrying only the signature, with length 2 + s. An empty resource block
                // still yields one signature-only segment.
                do
                {
                    target.XB((ushort)this.A);
                    chunk = (ushort)Math.Min(dataLength + KBC.B(6989).Length - source.PB, maxChunk);
                    target.XB((ushort)(chunk + overhead));
                    target.XB(signature);
                    target.XB(source.PC(chunk));
                } while (chunk >= maxChunk);
            }

            public override void QC(FH source, FH target, ImGearMetadataHead head)
            {
                if (this.B > 2)
                {
                    long position = source.SB(this.B - 2, EZ.C); //attribute within the bounds of file - skip
                }

                // Nothing is written unless the child tagged 0xFFED has a TAG_IPTC_NAA_STRING leaf
                // exactly equal to KBC.B(6989) and a TAG_TIFFBPS subtree. HB and resourceTree are
                // then overwritten with these, and resourceTree refers to head's subtree itself.
                ImGearMetadataTree root = (ImGearMetadataTree)head.Child;

                ImGearMetadataTree segment = root.Children.M(0xFFED);
                if (segment != null)
                {
                    ImGearMetadataLeaf leaf = segment.Children.L(ImGearJPEGTagIDs.TAG_IPTC_NAA_STRING);
                    if (leaf != null)
                    {
                        if ((leaf.Data != null) && (leaf.Data is string))
                        {
                            string str = (string)leaf.Data;
                            if (str == KBC.B(6989))
                            {
                                ImGearMetadataTree resources = segment.Children.M(ImGearJPEGTagIDs.TAG_TIFFBPS);
                                if (resources != null)
                                {
                                    HB = KBC.B(6989);
                                    resourceTree = resources;

                                    // RC writes into a scratch stream from FH.DC, which the using
                                    // block disposes, so the full payload is known before
                                    // WriteSegments cuts it up. WriteSegments skips as many bytes
                                    // as the signature has characters, so NQ.A(HB) must give one
                                    // byte per character here.
                                    using (FH buffer = FH.DC())
                                    {
                                        RC(buffer);
                                        WriteSegments(buffer, target);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// An abstract class implementing F.D.C.T and I.F.D.C.T functionality.
        /// </summary>
        public abstract class CZB
        {
            /// <summary>
            /// Double constants made available to subclasses; DZB works with its own integer
            /// fixed-point factors and tables.
            /// </summary>
            protected const double A = 0.9807852804032;

            protected const double B = 0.9238795325113;

            protected const double C = 0.8314696123026;

            protected const double D = 0.7071067811866;

            protected const double E = 0.5555702330196;

            protected const double F = 0.3826834323651;

            protected const double G = 0.1950903220161;

            protected const double H = 3.14159265359;

            protected const double I = 1.414213562373;

            protected const double J = 0.3535533905932975;

            protected const double K = 0.254897789552;

            protected const double L = 0.270598050073;

            protected const double M = 0.3006724434675;

            protected const double N = 0.35355339059325;

            protected const double O = 0.44998811156825;

            protected const double P = 0.65328148243825;

            protected const double Q = 1.28145772387075;

            /// <summary>
            /// Protected, so only subclasses can create instances.
            /// </summary>
            protected CZB()
            {
            }

        }

        /// <summary>
        /// A class implementing F.D.C.T and I.F.D.C.T using integer arithmetics.
        /// </summary>
        public class DZB : PZB.CZB
        {
            /// <summary>
            /// MinSample and MaxSample set the clamp range InverseRows applies before storing each
            /// result as a signed byte.
            /// </summary>
            protected const int MinSample = -128;

            protected const int MaxSample = 127;

            /// <summary>
            /// Right shift applied after each IdctC* product in QB and InverseRows, so those
            /// constants act as factors scaled by 512.
            /// </summary>
            protected const int MulBits = 9;

            /// <summary>
            /// InverseRows divides by 1024, which is 2 raised to this value, when it rounds results
            /// to samples.
            /// </summary>
            protected const int DescaleBits = 10;

            /// <summary>
            /// Right shift applied after each FdctC* and FdctScale product in the forward pass, so
            /// those factors are scaled by 4096.
            /// </summary>
            protected const int FixedBits = 12;

            /// <summary>
            /// Final right shift in ForwardColumns. It removes the &lt;&lt; 6 applied to the
            /// samples in the row pass of SB.
            /// </summary>
            protected const int OutputBits = 6;

            /// <summary>
            /// The IdctC* factors are paired with MulBits and the FdctC* factors with FixedBits;
            /// Initialize assigns all of them.
            /// </summary>
            protected static int IdctC4A;

            protected static int IdctC2MinusC6;

            protected static int IdctC4B;

            protected static int IdctC2PlusC6;

            protected static int IdctC6;

            protected static int IdctHalfC4;

            protected static int FdctC4A;

            protected static int FdctC2MinusC6;

            protected static int FdctC4B;

            protected static int FdctC2PlusC6;

            protected static int FdctC6;

            protected static int FdctHalfC4;

            /// <summary>
            /// Holds 64 entries in natural row-major order, each the ToFixed9 form of a double in
            /// Initialize; UB multiplies coefficients by them.
            /// </summary>
            protected static int[] IdctScale;

            /// <summary>
            /// Holds the same 64 doubles in ToFixed12 form. ForwardColumns reads entry column * 8 +
            /// row for the coefficient at that row and column.
            /// </summary>
            protected static int[] FdctScale;

            static DZB()
            {
                // Runs once before any static member is used, so the tables exist before QB, SB or
                // UB run.
                DZB.Initialize();
            }

            /// <summary>
            /// All members are static, and the private constructor keeps other code from creating
            /// instances.
            /// </summary>
            private DZB()
            {
            }

            protected static void Initialize()
            {
                IdctC4A = 362;
                IdctC2MinusC6 = 277;
                IdctC4B = 362;
                IdctC2PlusC6 = 668;
                IdctC6 = 195;
                IdctHalfC4 = 181;
                FdctC4A = 2896;
                FdctC2MinusC6 = 2216;
                FdctC4B = 2896;
                FdctC2PlusC6 = 5351;
                FdctC6 = 1567;
                FdctHalfC4 = 1448;
                // Both tables come from the same 64 doubles, so IdctScale[i] and FdctScale[i]
                // differ only in scale. Entry 4, 0.125, becomes 64 as ToFixed9 and 512 as
                // ToFixed12. Entry 63, 1.6421338980680036, becomes 840 and 6726 after truncation.
                int[] idct = new int[64];
                idct[0] = DZB.ToFixed9(0.12500000000001676d);
                idct[1] = DZB.ToFixed9(0.09011997775084639d);
                idct[2] = DZB.ToFixed9(0.09567085809124404d);
                idct[3] = DZB.ToFixed9(0.10630376184590619d);
                idct[4] = DZB.ToFixed9(0.125d);
                idct[5] = DZB.ToFixed9(0.15909482257162982d);
                idct[6] = DZB.ToFixed9(0.23096988312785902d);
                idct[7] = DZB.ToFixed9(0.45306372317647325d);
                idct[8] = DZB.ToFixed9(0.09011997775084639d);
                idct[9] = DZB.ToFixed9(0.06497288311849568d);
                idct[10] = DZB.ToFixed9(0.06897484482068911d);
                idct[11] = DZB.ToFixed9(0.07664074121906443d);
                idct[12] = DZB.ToFixed9(0.0901199777508343d);
                idct[13] = DZB.ToFixed9(0.11470097496342568d);
                idct[14] = DZB.ToFixed9(0.16652000582876364d);
                idct[15] = DZB.ToFixed9(0.32664074121899134d);
                idct[16] = DZB.ToFixed9(0.09567085809124404d);
                idct[17] = DZB.ToFixed9(0.06897484482068911d);
                idct[18] = DZB.ToFixed9(0.0732233047033098d);
                idct[19] = DZB.ToFixed9(0.08136137691298982d);
                idct[20] = DZB.ToFixed9(0.09567085809123119d);
                idct[21] = DZB.ToFixed9(0.12176590554640002d);
                idct[22] = DZB.ToFixed9(0.17677669529658924d);
                idct[23] = DZB.ToFixed9(0.3467599613304098d);
                idct[24] = DZB.ToFixed9(0.10630376184590619d);
                idct[25] = DZB.ToFixed9(0.07664074121906443d);
                idct[26] = DZB.ToFixed9(0.08136137691298982d);
                idct[27] = DZB.ToFixed9(0.09040391826071698d);
                idct[28] = DZB.ToFixed9(0.10630376184589191d);
                idct[29] = DZB.ToFixed9(0.13529902503655172d);
                idct[30] = DZB.ToFixed9(0.1964237395967793d);
                idct[31] = DZB.ToFixed9(0.3852990250365193d);
                idct[32] = DZB.ToFixed9(0.125d);
                idct[33] = DZB.ToFixed9(0.0901199777508343d);
                idct[34] = DZB.ToFixed9(0.09567085809123119d);
                idct[35] = DZB.ToFixed9(0.10630376184589191d);
                idct[36] = DZB.ToFixed9(0.12499999999998322d);
                idct[37] = DZB.ToFixed9(0.15909482257160848d);
                idct[38] = DZB.ToFixed9(0.230969883127828d);
                idct[39] = DZB.ToFixed9(0.4530637231764124d);
                idct[40] = DZB.ToFixed9(0.15909482257162982d);
                idct[41] = DZB.ToFixed9(0.11470097496342568d);
                idct[42] = DZB.ToFixed9(0.12176590554640002d);
                idct[43] = DZB.ToFixed9(0.13529902503655172d);
                idct[44] = DZB.ToFixed9(0.15909482257160848d);
                idct[45] = DZB.ToFixed9(0.20248930055275982d);
                idct[46] = DZB.ToFixed9(0.293968900604895d);
                idct[47] = DZB.ToFixed9(0.5766407412191468d);
                idct[48] = DZB.ToFixed9(0.23096988312785902d);
                idct[49] = DZB.ToFixed9(0.16652000582876364d);
                idct[50] = DZB.ToFixed9(0.17677669529658924d);
                idct[51] = DZB.ToFixed9(0.1964237395967793d);
                idct[52] = DZB.ToFixed9(0.230969883127828d);
                idct[53] = DZB.ToFixed9(0.293968900604895d);
                idct[54] = DZB.ToFixed9(0.4267766952967176d);
                idct[55] = DZB.ToFixed9(0.8371526015322293d);
                idct[56] = DZB.ToFixed9(0.45306372317647325d);
                idct[57] = DZB.ToFixed9(0.32664074121899134d);
                idct[58] = DZB.ToFixed9(0.3467599613304098d);
                idct[59] = DZB.ToFixed9(0.3852990250365193d);
                idct[60] = DZB.ToFixed9(0.4530637231764124d);
                idct[61] = DZB.ToFixed9(0.5766407412191468d);
                idct[62] = DZB.ToFixed9(0.8371526015322293d);
                idct[63] = DZB.ToFixed9(1.6421338980680036d);
                IdctScale = idct;
                int[] fdct = new int[64];
                fdct[0] = DZB.ToFixed12(0.12500000000001676d);
                fdct[1] = DZB.ToFixed12(0.09011997775084639d);
                fdct[2] = DZB.ToFixed12(0.09567085809124404d);
                fdct[3] = DZB.ToFixed12(0.10630376184590619d);
                fdct[4] = DZB.ToFixed12(0.125d);
                fdct[5] = DZB.ToFixed12(0.15909482257162982d);
                fdct[6] = DZB.ToFixed12(0.23096988312785902d);
                fdct[7] = DZB.ToFixed12(0.45306372317647325d);
                fdct[8] = DZB.ToFixed12(0.09011997775084639d);
                fdct[9] = DZB.ToFixed12(0.06497288311849568d);
                fdct[10] = DZB.ToFixed12(0.06897484482068911d);
                fdct[11] = DZB.ToFixed12(0.07664074121906443d);
                fdct[12] = DZB.ToFixed12(0.0901199777508343d);
                fdct[13] = DZB.ToFixed12(0.11470097496342568d);
                fdct[14] = DZB.ToFixed12(0.16652000582876364d);
                fdct[15] = DZB.ToFixed12(0.32664074121899134d);
                fdct[16] = DZB.ToFixed12(0.09567085809124404d);
                fdct[17] = DZB.ToFixed12(0.06897484482068911d);
                fdct[18] = DZB.ToFixed12(0.0732233047033098d);
                fdct[19] = DZB.ToFixed12(0.08136137691298982d);
                fdct[20] = DZB.ToFixed12(0.09567085809123119d);
                fdct[21] = DZB.ToFixed12(0.12176590554640002d);
                fdct[22] = DZB.ToFixed12(0.17677669529658924d);
                fdct[23] = DZB.ToFixed12(0.3467599613304098d);
                fdct[24] = DZB.ToFixed12(0.10630376184590619d);
                fdct[25] = DZB.ToFixed12(0.07664074121906443d);
                fdct[26] = DZB.ToFixed12(0.08136137691298982d);
                fdct[27] = DZB.ToFixed12(0.09040391826071698d);
                fdct[28] = DZB.ToFixed12(0.10630376184589191d);
                fdct[29] = DZB.ToFixed12(0.13529902503655172d);
                fdct[30] = DZB.ToFixed12(0.1964237395967793d);
                fdct[31] = DZB.ToFixed12(0.3852990250365193d);
                fdct[32] = DZB.ToFixed12(0.125d);
                fdct[33] = DZB.ToFixed12(0.0901199777508343d);
                fdct[34] = DZB.ToFixed12(0.09567085809123119d);
                fdct[35] = DZB.ToFixed12(0.10630376184589191d);
                fdct[36] = DZB.ToFixed12(0.12499999999998322d);
                fdct[37] = DZB.ToFixed12(0.15909482257160848d);
                fdct[38] = DZB.ToFixed12(0.230969883127828d);
                fdct[39] = DZB.ToFixed12(0.4530637231764124d);
                fdct[40] = DZB.ToFixed12(0.15909482257162982d);
                fdct[41] = DZB.ToFixed12(0.11470097496342568d);
                fdct[42] = DZB.ToFixed12(0.12176590554640002d);
                fdct[43] = DZB.ToFixed12(0.13529902503655172d);
                fdct[44] = DZB.ToFixed12(0.15909482257160848d);
                fdct[45] = DZB.ToFixed12(0.20248930055275982d);
                fdct[46] = DZB.ToFixed12(0.293968900604895d);
                fdct[47] = DZB.ToFixed12(0.5766407412191468d);
                fdct[48] = DZB.ToFixed12(0.23096988312785902d);
                fdct[49] = DZB.ToFixed12(0.16652000582876364d);
                fdct[50] = DZB.ToFixed12(0.17677669529658924d);
                fdct[51] = DZB.ToFixed12(0.1964237395967793d);
                fdct[52] = DZB.ToFixed12(0.230969883127828d);
                fdct[53] = DZB.ToFixed12(0.293968900604895d);
                fdct[54] = DZB.ToFixed12(0.4267766952967176d);
                fdct[55] = DZB.ToFixed12(0.8371526015322293d);
                fdct[56] = DZB.ToFixed12(0.45306372317647325d);
                fdct[57] = DZB.ToFixed12(0.32664074121899134d);
                fdct[58] = DZB.ToFixed12(0.3467599613304098d);
                fdct[59] = DZB.ToFixed12(0.3852990250365193d);
                fdct[60] = DZB.ToFixed12(0.4530637231764124d);
                fdct[61] = DZB.ToFixed12(0.5766407412191468d);
                fdct[62] = DZB.ToFixed12(0.8371526015322293d);
                fdct[63] = DZB.ToFixed12(1.6421338980680036d);
                FdctScale = fdct;
            }

            protected static int ToFixed9(double value)
            {
                // Converts to fixed point by multiplying by 512 and truncating toward zero:
                // 0.09011997775084639 gives 46.14, stored as 46.
                return (int)(value * 512D);
            }

            protected static int ToFixed9Alt(double value)
            {
                // Same computation as ToFixed9.
                return (int)(value * 512D);
            }

            protected static int ToFixed12(double value)
            {
                // Multiplies by 4096 and truncates: 0.09011997775084639 gives 369.13, stored as
                // 369.
                return (int)(value * 4096D);
            }

            protected static int ToFixed12Alt(double value)
            {
                // Same computation as ToFixed12.
                return (int)(value * 4096D);
            }

            /// <summary>
            /// AAN algorythm version.
            /// </summary>
            public static void QB(int[] coefficients, System.Array output, int offset, int stride)
            {
                // The input coefficients form a row-major 8×8 block already scaled by UB. The
                // column pass below overwrites coefficients in place, so the block is used up, and
                // InverseRows then turns each row into eight samples at offset + row * stride.
                // output must be an sbyte[] or the cast throws InvalidCastException, and it must
                // hold at least offset + 7 * stride + 8 entries.
                int tmp, even0, even1, even2, even3, odd0, odd1, odd2, odd3;

                int column = 0;
                sbyte[] samples = (sbyte[])output;

                // Each pass reads one column (indexes column, +8, …, +56) and writes its eight
                // results back to the same slots. Right shifts of negative products round toward
                // negative infinity, not toward zero.
                for (int pass = 0; pass < 8; pass++)
                {
                    even0 = coefficients[column] + coefficients[column + 32];
                    even1 = coefficients[column] - coefficients[column + 32];
                    even2 = ((coefficients[column + 16] - coefficients[column + 48]) * IdctC4A) >> MulBits;
                    even3 = coefficients[column + 16] + coefficients[column + 48] + even2;
                    odd0 = coefficients[column + 40] - coefficients[column + 24];
                    odd3 = coefficients[column + 40] + coefficients[column + 24];
                    odd1 = coefficients[column + 8] + coefficients[column + 56];
                    odd2 = coefficients[column + 8] - coefficients[column + 56];
                    odd3 = odd1 + odd3;
                    odd1 = ((2 * odd1 - odd3) * IdctC4B) >> MulBits;
                    tmp = ((odd0 + odd2) * IdctC6) >> MulBits;
                    odd0 = -(((odd0 * IdctC2MinusC6) >> MulBits) + tmp);
                    odd2 = ((odd2 * IdctC2PlusC6) >> MulBits) - tmp;
                    // With only coefficients[0] set, to 10240, every column but the first yields
                    // zeros, and the first writes 10240 to each entry of column 0; InverseRows
                    // then turns each row into eight samples of 10.
                    coefficients[column] = odd3 + odd2 + even0 + even3;
                    coefficients[column + 8] = odd2 + odd1 + even1 + even2;
                    coefficients[column + 16] = odd1 - odd0 + even1 - even2;
                    coefficients[column + 24] = -odd0 + even0 - even3;
                    coefficients[column + 32] = even0 - even3 + odd0;
                    coefficients[column + 40] = even1 - even2 - (odd1 - odd0);
                    coefficients[column + 48] = even1 + even2 - odd1 - odd2;
                    coefficients[column + 56] = even0 + even3 - odd2 - odd3;
                    column++;
                }

                InverseRows(coefficients, samples, offset, stride);
            }

            private static void InverseRows(int[] coefficients, sbyte[] samples, int offset, int stride)
            {
                // Second inverse pass: for each row of eight values it repeats the column
                // arithmetic, then divides each result by 1024 with rounding and clamps it to
                // MinSample..MaxSample before storing it.
                int tmp, even0, even1, even2, even3, odd0, odd1, odd2, odd3;

                int row = 0;
                int position = offset;

                for (int pass = 0; pass < 8; pass++)
                {
                    even0 = coefficients[row] + coefficients[row + 4];
                    even1 = coefficients[row] - coefficients[row + 4];
                    even2 = ((coefficients[row + 2] - coefficients[row + 6]) * IdctC4A) >> MulBits;
                    even3 = coefficients[row + 2] + coefficients[row + 6] + even2;
                    odd0 = coefficients[row + 5] - coefficients[row + 3];
                    odd3 = coefficients[row + 5] + coefficients[row + 3];
                    odd1 = coefficients[row + 1] + coefficients[row + 7];
                    odd2 = coefficients[row + 1] - coefficients[row + 7];
                    odd3 = odd1 + odd3;
                    odd1 = ((2 * odd1 - odd3) * IdctC4B) >> MulBits;
                    tmp = ((odd0 + odd2) * IdctC6) >> MulBits;
                    odd0 = -(((odd0 * IdctC2MinusC6) >> MulBits) + tmp);
                    odd2 = ((odd2 * IdctC2PlusC6) >> MulBits) - tmp;
                    tmp = odd3 + odd2 + even0 + even3;
                    // C# integer division truncates toward zero, so adding or subtracting 512 by
                    // sign first rounds half away from zero: 1536 gives 2, -1536 gives -2, 511
                    // gives 0, and 10240 gives 10.
                    tmp = tmp <= 0 ? (tmp - 512) / 1024 : (tmp + 512) / 1024;
                    // The clamp keeps out-of-range results such as 200 or -300 at 127 and -128
                    // instead of letting the sbyte cast wrap them.
                    samples[position] = (sbyte)(tmp < MinSample ? MinSample : (tmp > MaxSample ? MaxSample : tmp));
                    tmp = odd2 + odd1 + even1 + even2;
                    tmp = tmp <= 0 ? (tmp - 512) / 1024 : (tmp + 512) / 1024;
                    samples[position + 1] = (sbyte)(tmp < MinSample ? MinSample : (tmp > MaxSample ? MaxSample : tmp));
                    tmp = odd1 - odd0 + even1 - even2;
                    tmp = tmp <= 0 ? (tmp - 512) / 1024 : (tmp + 512) / 1024;
                    samples[position + 2] = (sbyte)(tmp < MinSample ? MinSample : (tmp > MaxSample ? MaxSample : tmp));
                    tmp = -odd0 + even0 - even3;
                    tmp = tmp <= 0 ? (tmp - 512) / 1024 : (tmp + 512) / 1024;
                    samples[position + 3] = (sbyte)(tmp < MinSample ? MinSample : (tmp > MaxSample ? MaxSample : tmp));
                    tmp = even0 - even3 + odd0;
                    tmp = tmp <= 0 ? (tmp - 512) / 1024 : (tmp + 512) / 1024;
                    samples[position + 4] = (sbyte)(tmp < MinSample ? MinSample : (tmp > MaxSample ? MaxSample : tmp));
                    tmp = even1 - even2 - (odd1 - odd0);
                    tmp = tmp <= 0 ? (tmp - 512) / 1024 : (tmp + 512) / 1024;
                    samples[position + 5] = (sbyte)(tmp < MinSample ? MinSample : (tmp > MaxSample ? MaxSample : tmp));
                    tmp = even1 + even2 - odd1 - odd2;
                    tmp = tmp <= 0 ? (tmp - 512) / 1024 : (tmp + 512) / 1024;
                    samples[position + 6] = (sbyte)(tmp < MinSample ? MinSample : (tmp > MaxSample ? MaxSample : tmp));
                    tmp = even0 + even3 - odd2 - odd3;
                    tmp = tmp <= 0 ? (tmp - 512) / 1024 : (tmp + 512) / 1024;
                    samples[position + 7] = (sbyte)(tmp < MinSample ? MinSample : (tmp > MaxSample ? MaxSample : tmp));
                    // Rows advance by stride in samples but by 8 in coefficients, so the output
                    // block can sit inside a wider row of pixels.
                    position += stride;
                    row += 8;
                }
            }

            /// <summary>
            /// F.D.C.T. implementation.
            /// </summary>
            public static void SB(int[] coefficients, System.Array input, int offset, int stride, int[] workspace)
            {
                // Forward transform: the row pass reads eight samples per row from input (starting
                // at offset, rows stride apart) and writes unscaled results to workspace, which
                // must hold at least 64 ints. ForwardColumns then transforms the columns and
                // applies FdctScale. input must be an sbyte[] or the cast throws.
                int outIndex = 0;
                int inIndex = offset;
                int sum07, sum16, sum25, sum34, diff34, diff25, diff16, diff07;

                sbyte[] samples = (sbyte[])input;

                for (int row = 0; row < 8; row++)
                {
                    // Samples are shifted left by 6 to keep fractional precision through the
                    // FixedBits products; ForwardColumns removes this shift with OutputBits.
                    sum07 = (samples[inIndex] + samples[inIndex + 7]) << 6;
                    diff07 = (samples[inIndex] - samples[inIndex + 7]) << 6;
                    sum16 = (samples[inIndex + 1] + samples[inIndex + 6]) << 6;
                    diff16 = (samples[inIndex + 1] - samples[inIndex + 6]) << 6;
                    sum25 = (samples[inIndex + 2] + samples[inIndex + 5]) << 6;
                    diff25 = (samples[inIndex + 2] - samples[inIndex + 5]) << 6;
                    sum34 = (samples[inIndex + 3] + samples[inIndex + 4]) << 6;
                    diff34 = -(((samples[inIndex + 3] - samples[inIndex + 4]) << 6) + diff25);
                    diff25 = ((diff25 + diff16) * FdctC4B) >> FixedBits;
                    diff16 += diff07;
                    // Row results go to the workspace row in natural order: even terms at
                    // positions 0, 2, 4 and 6, odd terms at 1, 3, 5 and 7. A row of eight 10s
                    // gives 5120 at position 0 and zeros elsewhere.
                    workspace[outIndex] = sum07 + sum34 + (sum16 + sum25);
                    workspace[outIndex + 4] = sum07 + sum34 - (sum16 + sum25);
                    sum07 -= sum34;
                    sum16 = ((sum07 + (sum16 - sum25)) * FdctC4A) >> FixedBits;
                    workspace[outIndex + 2] = sum07 + sum16;
                    workspace[outIndex + 6] = sum07 - sum16;
                    sum07 = ((diff34 + diff16) * FdctC6) >> FixedBits;
                    diff34 = -(sum07 + ((diff34 * FdctC2MinusC6) >> FixedBits));
                    diff16 = ((diff16 * FdctC2PlusC6) >> FixedBits) - sum07;
                    sum34 = diff07 - diff25;
                    diff07 += diff25;
                    workspace[outIndex + 5] = sum34 + diff34;
                    workspace[outIndex + 3] = sum34 - diff34;
                    workspace[outIndex + 1] = diff07 + diff16;
                    workspace[outIndex + 7] = diff07 - diff16;
                    outIndex += 8;
                    inIndex += stride;
                }

                ForwardColumns(workspace, coefficients);
            }

            private static void ForwardColumns(int[] workspace, int[] coefficients)
            {
                // Column pass of the forward transform: it reads column c of workspace (c, c + 8,
                // …, c + 56), repeats the row arithmetic, and writes each result to the same
                // position in coefficients. Each result is multiplied by its FdctScale entry,
                // shifted right by FixedBits, and rounded by adding 32 before the OutputBits
                // shift.
                int sum07, sum16, sum25, sum34, diff34, diff25, diff16, diff07;

                int scaleIndex = 0;
                int outIndex = 0;
                int inIndex = 0;

                for (int column = 0; column < 8; column++)
                {
                    sum07 = workspace[inIndex] + workspace[inIndex + 56];
                    diff07 = workspace[inIndex] - workspace[inIndex + 56];
                    sum16 = workspace[inIndex + 8] + workspace[inIndex + 48];
                    diff16 = workspace[inIndex + 8] - workspace[inIndex + 48];
                    sum25 = workspace[inIndex + 16] + workspace[inIndex + 40];
                    diff25 = workspace[inIndex + 16] - workspace[inIndex + 40];
                    sum34 = workspace[inIndex + 24] + workspace[inIndex + 32];
                    diff34 = -(workspace[inIndex + 24] - workspace[inIndex + 32] + diff25);
                    diff25 = ((diff25 + diff16) * FdctC4B) >> FixedBits;
                    diff16 += diff07;

                    // Uniform block of 10s: column 0 holds 5120 in each row, so the sum is 40960;
                    // 40960 * 512 >> 12 = 5120, then (5120 + 32) >> 6 = 80, the DC value that UB
                    // and QB turn back into 10s.
                    coefficients[outIndex] = ((((((sum07 + sum34 + (sum16 + sum25)) * FdctScale[scaleIndex]) >> FixedBits)) + 32) >> OutputBits);
                    coefficients[outIndex + 32] = ((((((sum07 + sum34 - (sum16 + sum25)) * FdctScale[scaleIndex + 4]) >> FixedBits)) + 32) >> OutputBits);
                    sum07 -= sum34;
                    sum16 = ((sum07 + (sum16 - sum25)) * FdctC4A) >> FixedBits;
                    coefficients[outIndex + 16] = ((((((sum07 + sum16) * FdctScale[scaleIndex + 2])) >> FixedBits)) + 32) >> OutputBits;
                    coefficients[outIndex + 48] = ((((((sum07 - sum16) * FdctScale[scaleIndex + 6]) >> FixedBits)) + 32) >> OutputBits);
                    sum07 = ((diff34 + diff16) * FdctC6) >> FixedBits;

                    diff34 = -(sum07 + ((diff34 * FdctC2MinusC6) >> FixedBits));
                    diff16 = ((diff16 * FdctC2PlusC6) >> FixedBits) - sum07;
                    sum34 = diff07 - diff25;
                    diff07 += diff25;
                    coefficients[outIndex + 40] = ((((((sum34 + diff34) * FdctScale[scaleIndex + 5]) >> FixedBits)) + 32) >> OutputBits);
                    coefficients[outIndex + 24] = ((((((sum34 - diff34) * FdctScale[scaleIndex + 3]) >> FixedBits)) + 32) >> OutputBits);
                    coefficients[outIndex + 8] = ((((((diff07 + diff16) * FdctScale[scaleIndex + 1]) >> FixedBits)) + 32) >> OutputBits);
                    coefficients[outIndex + 56] = ((((((diff07 - diff16) * FdctScale[scaleIndex + 7]) >> FixedBits)) + 32) >> OutputBits);
                    outIndex++;
                    inIndex++;
                    scaleIndex += 8;
                }
            }

            #region UB

            /// <summary>
            /// Scales a natural-order block in place ahead of QB: each of the 64 entries is
            /// multiplied by twice its IdctScale entry. A DC coefficient of 80 becomes 80 * 64 * 2
            /// = 10240, which QB turns into a flat block of 10s, the block SB maps to 80.
            /// </summary>
            public static void UB(int[] coefficients)
            {
                int zigzagIndex = 0;
                int index = 0;
                int factor = 2;
                int count = 0;

                while (count < 64)
                {
                    // Multiplies each coefficient by its IdctScale entry (9-bit fixed point) and
                    // by 2. This prepares the block for QB, which applies no scale factors of its
                    // own. Both are in natural order.
                    coefficients[index] *= IdctScale[index] * factor;
                    count++;
                    index++;
                    zigzagIndex++;
                }
            }

            #endregion
        }
    }
}
