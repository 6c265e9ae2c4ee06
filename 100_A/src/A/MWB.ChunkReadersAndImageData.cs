/*
 * Reads the bodies of PNG-format metadata chunks into ImGear metadata trees, and inflates image
 * rows into a DIB. Each chunk reader attaches its tree or leaf under chunk.I only when chunk.E is
 * set. The readers walk the chunk bytes with a position cursor: every field reader advances it,
 * and a non-positive value ends the chain so no later field is added. UGB inflates zlib-wrapped
 * bytes found at an offset in a stream and restores that stream's position and byte order
 * afterwards; MGB and SGB rely on it for compressed text. QO seeks to the saved image data offset
 * and hands off to VGB, which inflates each row, runs it through BHB with the previous row, and
 * writes rows to the DIB either in order or by reassembling seven passes.
 */
using System;
using ImageGear.Core;
using ImageGear.Formats;

namespace A {
    #region Namespace definition

    internal partial class MWB : KY {

        #region Namespace method bulkhead

        /// <summary>
        /// Reads three fields in sequence: a name, a signature and a payload. Each field is added
        /// as a leaf only after the previous read left position positive. When chunk.F is set, the
        /// name equals KBC.B(1200) and the signature starts with the bytes X, M, P, the payload is
        /// parsed by HSB.O into a nested tree instead of being stored raw. The early return keeps
        /// the raw payload leaf from also being added.
        /// </summary>
        void DGB(BWB chunk, Byte[] data, int length) {
            if (chunk.E) {
                ImGearMetadataTree tree = new ImGearMetadataTree(ImGearMetadataFormats.PNG, 1732855416);
                chunk.I.Children.Add(tree);
                int position = 0;
                String name = AGB(data, length, ref position);
                if (name != null) {
                    if (position > 0) {
                        ImGearMetadataLeaf leaf = new ImGearMetadataLeaf(ImGearMetadataFormats.PNG, 1883789745, name, ImGearNativeDataTypes.STRING, false);
                        tree.Children.Add(leaf);
                        Byte[] signature = BGB(data, length, ref position);
                        if (position > 0) {
                            leaf = new ImGearMetadataLeaf(ImGearMetadataFormats.PNG, 1883789746, signature, ImGearNativeDataTypes.BYTE, false);
                            tree.Children.Add(leaf);
                            Byte[] payload = CGB(data, length, ref position);
                            if (position > 0) {
                                if (chunk.F) {
                                    if (name == KBC.B(1200) &&
                                        signature[0] == 'X' &&
                                        signature[1] == 'M' &&
                                        signature[2] == 'P') {
                                        ImGearMetadataTree xmpTree = HSB.O(new System.IO.MemoryStream(payload));
                                        tree.Children.Add(xmpTree);
                                        return;
                                    }
                                }
                                leaf = new ImGearMetadataLeaf(ImGearMetadataFormats.PNG, 1883789747, payload, (ImGearNativeDataTypes)TK, false);
                                tree.Children.Add(leaf);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reads a two-byte value at position and advances position by 2. On overrun it warns,
        /// returns 0 and sets position to -1, so callers' position &gt; 0 checks skip all later
        /// fields. Example: with length 5, position 3 passes (3 + 2 = 5) but position 4 fails.
        /// </summary>
        UInt16 EGB(Byte[] data, int length, ref int position, String fieldName) {
            UInt16 value = 0;
            if (position + 2 <= length) {
                value = (UInt16)ZY.C(data, position, XY.A);
                position = position + 2;
            } else {
                ImGearWarning.D(ImGearErrorCodes.INVALID_FILE_FORMAT, KBC.B(11749) + fieldName + KBC.B(11830));
                position = -1;
            }

            return value;
        }

        /// <summary>
        /// Reads a byte, then a byte stored as a boolean (any nonzero value is true), then a
        /// two-byte word. It stops adding leaves at the first field that runs past length.
        /// </summary>
        void FGB(BWB chunk, Byte[] data, int length) {
            if (chunk.E) {
                ImGearMetadataTree tree = new ImGearMetadataTree(ImGearMetadataFormats.PNG, 1732855399);
                chunk.I.Children.Add(tree);
                int position = 0;
                Byte value = XFB(data, length, ref position, KBC.B(12882));
                if (position > 0) {
                    ImGearMetadataLeaf leaf = new ImGearMetadataLeaf(ImGearMetadataFormats.PNG, 1883789742, value, ImGearNativeDataTypes.BYTE, false);
                    tree.Children.Add(leaf);
                    value = XFB(data, length, ref position, KBC.B(12913));
                    if (position > 0) {
                        leaf = new ImGearMetadataLeaf(ImGearMetadataFormats.PNG, 1883789743, value != 0, ImGearNativeDataTypes.BOOL, false);
                        tree.Children.Add(leaf);
                        UInt16 word = EGB(data, length, ref position, KBC.B(12934));
                        if (position > 0) {
                            leaf = new ImGearMetadataLeaf(ImGearMetadataFormats.PNG, 1883789744, word, ImGearNativeDataTypes.SHORT, false);
                            tree.Children.Add(leaf);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The tree is attached before the size check, so a chunk shorter than 9 bytes still leaves
        /// an empty tree when chunk.E is set. Otherwise two four-byte values at offsets 0 and 4 are
        /// read with byte order XY.B, and the single byte at offset 8 is read.
        /// </summary>
        void GGB(BWB chunk, Byte[] data, int length) {
            int value = 0;
            ImGearMetadataTree tree = null;
            if (chunk.E) {
                tree = new ImGearMetadataTree(ImGearMetadataFormats.PNG, 1866876531);
                chunk.I.Children.Add(tree);
            }
            if ((data == null) || (length < 9) || (data.Length < 9)) {
                return;
            }
            value = ZY.G(data, 0, XY.B);
            if (chunk.E) {
                tree.Children.Add(new ImGearMetadataLeaf(ImGearMetadataFormats.PNG, 1883789728, value, ImGearNativeDataTypes.SLONG, false));
            }
            value = ZY.G(data, 4, XY.B);
            if (chunk.E) {
                tree.Children.Add(new ImGearMetadataLeaf(ImGearMetadataFormats.PNG, 1883789729, value, ImGearNativeDataTypes.SLONG, false));
            }
            if (chunk.E) {
                tree.Children.Add(new ImGearMetadataLeaf(ImGearMetadataFormats.PNG, 1883789730, data[8], ImGearNativeDataTypes.BYTE, false));
            }
        }

        /// <summary>
        /// Copies the first length bytes into a new array, so the leaf doesn't share the caller's
        /// buffer. length must not exceed data.Length, or Array.Copy throws.
        /// </summary>
        void HGB(BWB chunk, Byte[] data, int length) {
            if (chunk.E) {
                Byte[] copy = new Byte[length];
                Array.Copy(data, copy, length);
                ImGearMetadataLeaf leaf = new ImGearMetadataLeaf(ImGearMetadataFormats.PNG, 1716666723, copy, (ImGearNativeDataTypes)TK, false);
                chunk.I.Children.Add(leaf);
            }
        }

        /// <summary>
        /// Four-byte counterpart of EGB with a caller-chosen byte order. It is static because it
        /// touches no instance state. Example: at length 10, a read at position 6 succeeds and
        /// leaves 10, while a read at position 8 fails (8 + 4 = 12) and sets position to -1.
        /// </summary>
        static uint IGB(Byte[] data, int length, ref int position, String fieldName, XY byteOrder) {
            uint value = 0u;
            if (position + 4 <= length) {
                value = ZY.J(data, position, byteOrder);
                position = position + 4;
            } else {
                ImGearWarning.D(ImGearErrorCodes.INVALID_FILE_FORMAT, KBC.B(11749) + fieldName + KBC.B(11830));
                position = -1;
            }

            return value;
        }

        /// <summary>
        /// Takes every remaining byte from position up to length as one string and moves position
        /// to length. If nothing is left, it returns an empty string and leaves position unchanged.
        /// </summary>
        String JGB(Byte[] data, int length, ref int position) {
            String text = String.Empty;
            if (position < length) {
                text = NQ.E(length - position, data, position);
                position = length;
            }

            return text;
        }

        /// <summary>
        /// Fixed layout read in order: two signed four-byte values, two unsigned four-byte values,
        /// two single bytes, two three-byte arrays, then all remaining bytes as text. Each step
        /// runs only if the one before kept position positive, so a short chunk yields leaves for
        /// just the fields that fit.
        /// </summary>
        void KGB(BWB chunk, Byte[] data, int length) {
            if (chunk.E) {
                ImGearMetadataTree tree = new ImGearMetadataTree(ImGearMetadataFormats.PNG, 1732855412);
                chunk.I.Children.Add(tree);
                int position = 0;
                int signedValue = UFB(data, length, ref position, KBC.B(12955), XY.A);
                if (position > 0) {
                    ImGearMetadataLeaf leaf = new ImGearMetadataLeaf(ImGearMetadataFormats.PNG, 1883789748, signedValue, ImGearNativeDataTypes.SLONG, false);
                    tree.Children.Add(leaf);
                    signedValue = UFB(data, length, ref position, KBC.B(12982), XY.A);
                    if (position > 0) {
                        leaf = new ImGearMetadataLeaf(ImGearMetadataFormats.PNG, 1883789749, signedValue, ImGearNativeDataTypes.SLONG, false);
                        tree.Children.Add(leaf);
                        uint unsignedValue = IGB(data, length, ref position, KBC.B(13007), XY.A);
                        if (position > 0) {
                            leaf = new ImGearMetadataLeaf(ImGearMetadataFormats.PNG, 1883789750, unsignedValue, ImGearNativeDataTypes.LONG, false);
                            tree.Children.Add(leaf);
                            unsignedValue = IGB(data, length, ref position, KBC.B(13028), XY.A);
                            if (position > 0) {
                                leaf = new ImGearMetadataLeaf(ImGearMetadataFormats.PNG, 1883789751, unsignedValue, ImGearNativeDataTypes.LONG, false);
                                tree.Children.Add(leaf);
                                Byte flag = XFB(data, length, ref position, KBC.B(13051));
                                if (position > 0) {
                                    leaf = new ImGearMetadataLeaf(ImGearMetadataFormats.PNG, 1883789752, flag, ImGearNativeDataTypes.BYTE, false);
                                    tree.Children.Add(leaf);
                                    flag = XFB(data, length, ref position, KBC.B(13072));
                                    if (position > 0) {
                                        leaf = new ImGearMetadataLeaf(ImGearMetadataFormats.PNG, 1883789753, flag, ImGearNativeDataTypes.BYTE, false);
                                        tree.Children.Add(leaf);
                                        Byte[] triple = EFB(data, length, ref position, 3, KBC.B(13095));
                                        if (position > 0) {
                                            leaf = new ImGearMetadataLeaf(ImGearMetadataFormats.PNG, 1883789754, triple, ImGearNativeDataTypes.BYTE, false);
                                            tree.Children.Add(leaf);
                                            triple = EFB(data, length, ref position, 3, KBC.B(13128));
                                            if (position > 0) {
                                                leaf = new ImGearMetadataLeaf(ImGearMetadataFormats.PNG, 1883789755, triple, ImGearNativeDataTypes.BYTE, false);
                                                tree.Children.Add(leaf);
                                                String text = JGB(data, length, ref position);
                                                if (position > 0) {
                                                    leaf = new ImGearMetadataLeaf(ImGearMetadataFormats.PNG, 1883789756, text, ImGearNativeDataTypes.STRING, false);
                                                    tree.Children.Add(leaf);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Stores an unrecognised chunk whole under a tag built from its four type bytes, first
        /// byte highest. For example, bytes 0x41 0x42 0x43 0x44 give the tag 0x41424344.
        /// </summary>
        void LGB(FH stream, ref BWB chunk, Byte[] type, Byte[] data, int length) {
            int tag = 0;
            tag = type[0] << 24 | type[1] << 16 | type[2] << 8 | type[3];
            NQ.E(4, type, 0);
            if (chunk.E) {
                chunk.I.Children.Add(new ImGearMetadataLeaf(ImGearMetadataFormats.PNG, tag, data, (ImGearNativeDataTypes)TK, false));
            }
        }

        /// <summary>
        /// Reads the keyword up to a zero byte, capped at PK bytes and at the smaller of length and
        /// data.Length. It then reads one compression byte and inflates the rest directly from the
        /// stream. The inflate offset skips the keyword, its separator and the compression byte.
        /// Example: a 5-byte keyword starts inflating at offset + 7 with length - 7 bytes.
        /// </summary>
        void MGB(FH stream, int offset, ref BWB chunk, Byte[] data, int length) {
            int status = 0;
            Byte[] keyword = new Byte[PK + 1];
            int index = 0;
            byte compressionMethod = 0;
            Byte[] inflated = null;
            int inflatedLength = 0;
            int position = 0;
            int limit = Math.Min(length, data.Length);
            BN.O(keyword, (Byte)0);
            index = 0;
            // data and keyword are indexed alike here because index and position both start at 0
            // and advance together.
            for (; ((position < limit) && (data[position] != 0) && (index < PK)); index++, position++) {
                keyword[index] = data[index];
            }
            int keywordLength = index;
            // Steps past the separator that ended the keyword, so position points at the
            // compression byte.
            position++;
            ImGearMetadataTree tree = null;
            if (chunk.E) {
                tree = new ImGearMetadataTree(ImGearMetadataFormats.PNG, 2052348020);
                chunk.I.Children.Add(tree);
            }
            if (chunk.E) {
                tree.Children.Add(new ImGearMetadataLeaf(ImGearMetadataFormats.PNG, 1883789704, NQ.E(keywordLength, keyword, 0), ImGearNativeDataTypes.STRING, false));
            }
            // A chunk that holds only a keyword ends here with just the keyword leaf.
            if (position >= limit) {
                return;
            }
            compressionMethod = data[position++];
            if (chunk.E) {
                tree.Children.Add(new ImGearMetadataLeaf(ImGearMetadataFormats.PNG, 1883789705, compressionMethod, ImGearNativeDataTypes.BYTE, false));
            }
            status = UGB(stream, offset + keywordLength + 2, length - keywordLength - 2, ref inflated, ref inflatedLength);
            // UGB can return 0 with a null output when the zlib header is rejected, so the null
            // and empty checks are needed before decoding the text.
            if (status == 0) {
                if (inflated != null) {
                    if (inflated.GetLength(0) != 0) {
                        String text = NQ.E(inflatedLength, inflated, 0);
                        if (chunk.E) {
                            tree.Children.Add(new ImGearMetadataLeaf(ImGearMetadataFormats.PNG, 1883789706, text, ImGearNativeDataTypes.STRING, false));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Scans for the zero byte that ends the keyword, looking no further than PK bytes. It
        /// returns the index just past that zero byte, or -1 with a warning. If the scan stops at
        /// the PK cap on a nonzero byte, the check after the leaf is added fails and -1 is
        /// returned. The leaf's last argument is true only for keyword KBC.B(1217) when parseXmp is
        /// set.
        /// </summary>
        int NGB(Byte[] data, int position, ref String keyword, ImGearMetadataTree tree, bool parseXmp) {
            keyword = String.Empty;
            for (; (position < PK) && (position < data.Length); position++) {
                if (data[position] == 0)
                    break;
            }
            if (position < data.Length) {
                keyword = NQ.E(position, data, 0);
                ImGearMetadataLeaf leaf = new ImGearMetadataLeaf(ImGearMetadataFormats.PNG, 1883789707, keyword, ImGearNativeDataTypes.STRING, (keyword == KBC.B(1217)) && parseXmp);
                tree.Children.Add(leaf);
                if (data[position++] != 0) {
                    ImGearWarning.D(ImGearErrorCodes.INVALID_FILE_FORMAT, KBC.B(13161));
                    position = -1;
                }
            } else {
                ImGearWarning.D(ImGearErrorCodes.INVALID_FILE_FORMAT, KBC.B(13305));
                position = -1;
            }

            return position;
        }

        /// <summary>
        /// A flag above 1 produces a warning but is still recorded, and parsing continues. Only
        /// running out of data returns -1.
        /// </summary>
        int OGB(Byte[] data, int position, ref Byte compressionFlag, ImGearMetadataTree tree) {
            if (position < data.Length) {
                compressionFlag = data[position++];
                if (compressionFlag > 1) {
                    ImGearWarning.D(ImGearErrorCodes.INVALID_FILE_FORMAT, KBC.B(13517));
                }
                ImGearMetadataLeaf leaf = new ImGearMetadataLeaf(ImGearMetadataFormats.PNG, 1883789708, compressionFlag, ImGearNativeDataTypes.BYTE, false);
                tree.Children.Add(leaf);
            } else {
                ImGearWarning.D(ImGearErrorCodes.INVALID_FILE_FORMAT, KBC.B(13763));
                position = -1;
            }

            return position;
        }

        /// <summary>
        /// Like OGB: a nonzero method only warns and is still recorded. -1 is returned only when no
        /// byte remains.
        /// </summary>
        int PGB(Byte[] data, int position, ImGearMetadataTree tree) {
            if (position < data.Length) {
                Byte compressionMethod = data[position++];
                if (compressionMethod != 0) {
                    ImGearWarning.D(ImGearErrorCodes.INVALID_FILE_FORMAT, KBC.B(13969));
                }
                ImGearMetadataLeaf leaf = new ImGearMetadataLeaf(ImGearMetadataFormats.PNG, 1883789709, compressionMethod, ImGearNativeDataTypes.BYTE, false);
                tree.Children.Add(leaf);
            } else {
                ImGearWarning.D(ImGearErrorCodes.INVALID_FILE_FORMAT, KBC.B(14119));
                position = -1;
            }

            return position;
        }

        /// <summary>
        /// Reads a zero-terminated field starting at position and decodes it with NQ.E. It returns
        /// the index after the terminator, or -1 if the field is empty of data or has no
        /// terminator.
        /// </summary>
        int QGB(Byte[] data, int position, ImGearMetadataTree tree) {
            if (position < data.Length) {
                int start = position;
                for (; position < data.Length; position++) {
                    if (data[position] == 0)
                        break;
                }
                if (position < data.Length) {
                    String languageTag = NQ.E(position - start, data, start);
                    ImGearMetadataLeaf leaf = new ImGearMetadataLeaf(ImGearMetadataFormats.PNG, 1883789710, languageTag, ImGearNativeDataTypes.STRING, false);
                    tree.Children.Add(leaf);
                    if (data[position++] != 0) {
                        ImGearWarning.D(ImGearErrorCodes.INVALID_FILE_FORMAT, KBC.B(14329));
                        position = -1;
                    }
                } else {
                    ImGearWarning.D(ImGearErrorCodes.INVALID_FILE_FORMAT, KBC.B(14527));
                    position = -1;
                }
            } else {
                ImGearWarning.D(ImGearErrorCodes.INVALID_FILE_FORMAT, KBC.B(14735));
                position = -1;
            }

            return position;
        }

        /// <summary>
        /// Same zero-terminated scan as QGB, but the bytes are decoded as UTF-8.
        /// </summary>
        int RGB(Byte[] data, int position, ImGearMetadataTree tree) {
            if (position < data.Length) {
                int start = position;
                for (; position < data.Length; position++) {
                    if (data[position] == 0)
                        break;
                }
                if (position < data.Length) {
                    String translatedKeyword = System.Text.Encoding.UTF8.GetString(data, start, position - start);
                    ImGearMetadataLeaf leaf = new ImGearMetadataLeaf(ImGearMetadataFormats.PNG, 1883789711, translatedKeyword, ImGearNativeDataTypes.STRING, false);
                    tree.Children.Add(leaf);
                    if (data[position++] != 0) {
                        ImGearWarning.D(ImGearErrorCodes.INVALID_FILE_FORMAT, KBC.B(14933));
                        position = -1;
                    }
                } else {
                    ImGearWarning.D(ImGearErrorCodes.INVALID_FILE_FORMAT, KBC.B(15143));
                    position = -1;
                }
            } else {
                ImGearWarning.D(ImGearErrorCodes.INVALID_FILE_FORMAT, KBC.B(15363));
                position = -1;
            }

            return position;
        }

        /// <summary>
        /// Handles the remainder of the chunk as the text body. When compressionFlag is nonzero,
        /// the bytes are inflated through UGB from a stream wrapped around them; inflated text then
        /// starts at index 0 of the new buffer, so position is reset. If inflation fails or yields
        /// null, nothing is added. With no bytes left, an empty body is used.
        /// </summary>
        void SGB(Byte[] data, int position, Byte compressionFlag, bool isXmp, ImGearMetadataTree tree) {
            int textLength = 0;
            Byte[] text = null;
            FH compressedStream;
            if (position < data.Length) {
                if (compressionFlag > 0) {
                    compressedStream = FH.CC(data, position, data.Length - position, XY.B);
                    if ((UGB(compressedStream, 0, data.Length - position, ref text, ref textLength) != 0) || (text == null)) {
                        return;
                    }
                    position = 0;
                } else {
                    textLength = data.Length - position;
                    text = data;
                }
            } else {
                text = new Byte[0];
                position = 0;
            }
            // An XMP body is parsed into its own tree and given this reader's format, tag and
            // name. Any other body becomes a plain UTF-8 string leaf.
            if (isXmp) {
                System.IO.Stream xmpStream = new System.IO.MemoryStream(text, position, textLength, false);
                ImGearMetadataTree xmpTree = HSB.O(xmpStream);
                xmpTree.Format = ImGearMetadataFormats.PNG;
                xmpTree.Tag = 1883789757;
                xmpTree.Name = KBC.B(1252);
                tree.Children.Add(xmpTree);
            } else {
                String value = System.Text.Encoding.UTF8.GetString(text, position, textLength);
                ImGearMetadataLeaf leaf = new ImGearMetadataLeaf(ImGearMetadataFormats.PNG, 1883789712, value, ImGearNativeDataTypes.STRING, false);
                tree.Children.Add(leaf);
            }
        }

        /// <summary>
        /// Reads the chunk as keyword, compression flag, compression method, language tag,
        /// translated keyword and text, in that order. Each reader returns the next position, or -1
        /// to stop the chain. The XMP test repeats the keyword comparison that NGB made, so the
        /// leaf flag and the body parsing agree.
        /// </summary>
        void TGB(BWB chunk, Byte[] data) {
            if (chunk.E) {
                if (data.Length > 0) {
                    ImGearMetadataTree tree = new ImGearMetadataTree(ImGearMetadataFormats.PNG, 1767135348, KBC.B(10183));
                    chunk.I.Children.Add(tree);
                    int position = 0;
                    String keyword = String.Empty;
                    position = NGB(data, position, ref keyword, tree, chunk.F);
                    if (position > 0) {
                        Byte compressionFlag = 0;
                        position = OGB(data, position, ref compressionFlag, tree);
                        if (position > 0) {
                            position = PGB(data, position, tree);
                            if (position > 0) {
                                position = QGB(data, position, tree);
                                if (position > 0) {
                                    position = RGB(data, position, tree);
                                    if (position > 0) {
                                        SGB(data, position, compressionFlag, (keyword == KBC.B(1217)) && chunk.F, tree);
                                    }
                                }
                            }
                        }
                    }
                } else {
                    ImGearWarning.D(ImGearErrorCodes.INVALID_FILE_FORMAT, KBC.B(13305));
                }
            } else {
                ImGearWarning.D(ImGearErrorCodes.INVALID_FILE_FORMAT, KBC.B(15571));
            }
        }

        /// <summary>
        /// Inflates length bytes of zlib data that start at offset in the stream. It returns a
        /// status that is 0 on success, with output set to a buffer that may be longer than
        /// outputLength. A rejected header also returns 0 but leaves output null, so callers must
        /// check both. The stream's position and byte order are restored before returning, so
        /// callers can keep reading where they were.
        /// </summary>
        int UGB(FH stream, int offset, int length, ref Byte[] output, ref int outputLength) {
            int status = 0;
            bool invalidHeader = false;
            int headerBytes = 0;
            Byte method = 0;
            Byte flags = 0;
            IVB.VUB windowBits = IVB.VUB.I;
            XY savedByteOrder = XY.B;
            IVB.HVB inflater = new IVB.HVB();
            inflater.EC();
            long available = 0L;
            int savedPosition = (int)stream.PB;
            int total = 0;
            Byte[] buffer = null;
            output = null;
            outputLength = 0;
            stream.SB((long)offset, EZ.A);
            savedByteOrder = stream.FC;
            method = stream.UB();
            flags = stream.UB();
            headerBytes += 2;
            // Header checks: flag bit 32 (a preset dictionary) is rejected, the two header bytes
            // read as one number must be divisible by 31, and the low nibble of the method byte
            // must be 8. Example: 0x78 0x9C gives 30876, which is 31 × 996, and its window bits
            // are 7 + 8 = 15.
            if ((flags & 32) != 0) {
                invalidHeader = true;
            }
            if ((headerBytes != 2) ||
                 ((method * 256 + flags) % 31 != 0)) {
                invalidHeader = true;
            }
            if ((method & 15) != 8) {
                invalidHeader = true;
            }
            windowBits = (IVB.VUB)((method >> 4) + 8);
            inflater.EC();
            // The two header bytes already read are subtracted from the input the inflater may
            // consume.
            inflater.OB = length - 2;
            if (!invalidHeader) {
                status += IVB.Z(ref inflater, stream, IVB.UUB.B, 0, windowBits, 16384, 0);
            }
            if ((status == 0) &&
                 (invalidHeader == false)) {
                // Each round asks how many bytes are ready (up to 32768), grows the buffer by that
                // amount plus 2, clears the new part and inflates into it at offset total. Any
                // failure adds to status, and the loop stops at the first nonzero status or when
                // nothing more is available.
                status += IVB.KB(ref inflater, 32768L, ref available);
                while ((status == 0) && (available != 0L)) {
                    if (buffer == null) {
                        buffer = new Byte[available + 2L];
                    } else {
                        buffer = (Byte[])BN.K(buffer, (int)(total + available + 2L));
                    }
                    if (buffer == null) {
                        status++;
                    } else {
                        BN.O(buffer, total, (int)available + 2, (Byte)0);
                        status += IVB.LB(ref inflater, buffer, total, available);
                        total += (int)available;
                    }
                    status += IVB.KB(ref inflater, 32768L, ref available);
                }
            }
            // Output is published only on full success; otherwise it stays null as set at the
            // start.
            if ((status == 0) &&
                 (invalidHeader == false)) {
                output = buffer;
                outputLength = total;
            }
            IVB.AB(ref inflater);
            stream.SB((long)savedPosition, EZ.A);
            stream.FC = savedByteOrder;

            return status;
        }

        /// <summary>
        /// A nonzero state.EJ.C is used as the stream offset of the image data; when it is zero,
        /// nothing is decoded.
        /// </summary>
        public override void QO(ImGearRasterPage page, FH stream, HY context) {
            JWB state = (JWB)context;
            ImGearDIB dib = page.DIB;
            if (state.EJ.C != 0) {
                stream.SB((long)state.EJ.C, EZ.A);
                VGB(stream, ref state.EJ.A, ref state.EJ, ref dib);
            }
        }

        /// <summary>
        /// Decodes image rows into dib. current and previous hold the raw row being processed and
        /// the row before it. Alpha gets its own buffer only for RGBA or gray-plus-alpha color
        /// spaces when chunk.H is set, and pixelBytes then covers only the color channels. The
        /// method returns result, which stays 0 whatever the row reads report.
        /// </summary>
        int VGB(FH stream, ref ZVB header, ref BWB chunk, ref ImGearDIB dib) {
            FWB[] passes;
            short pass = 0;
            // Tables indexed by pass 1 to 7 (entry 0 is unused). Row entries count in units of two
            // output rows, because passes 1 to 6 fill only the even rows kept in the rows buffer.
            // Column entries are real pixel columns.
            Byte[] halfStartRow = new Byte[] { 15, 0, 0, 2, 0, 1, 0, 1 };
            Byte[] startColumn = new Byte[] { 15, 0, 4, 0, 2, 0, 1, 0 };
            Byte[] halfRowStep = new Byte[] { 15, 4, 4, 4, 2, 2, 1, 1 };
            Byte[] columnStep = new Byte[] { 15, 8, 8, 4, 4, 2, 2, 1 };
            short row = 0;
            short column = 0;
            short pixel;
            Array[] rows = null;
            Array[] alphaRows = null;
            short firstPass = 0;
            short resume = 0;
            Byte[] current;
            Byte[] pixels;
            Byte[] alpha;
            Byte[] previous;
            Byte[] swap;
            int rowBytes;
            int maxRowBytes;
            int pixelBytes;
            int alphaBytes;
            short index;
            short outputRow = 0;
            int rowCount;
            Byte bytesPerPixel;
            int errors = 0;
            IVB.HVB inflater = new IVB.HVB();
            inflater.EC();
            bool hasAlpha = chunk.H;
            int result = 0;
            passes = new FWB[8];
            rowBytes = XHB(ref header);
            maxRowBytes = rowBytes;
            current = new Byte[rowBytes];
            previous = new Byte[rowBytes];
            swap = new Byte[rowBytes];
            BN.O(previous, 0, rowBytes, (Byte)0);
            int bufferRows;
            int copyBytes;
            int sampleBytes;
            int copyIndex;
            ImGearColorSpace colorSpace = dib.ColorSpace;
            if (((colorSpace.Value == ImGearColorSpaceIDs.RGBA) ||
                 (dib.ColorSpace.Value == (ImGearColorSpaceIDs.Gy | ImGearColorSpaceIDs.Alpha))) && hasAlpha) {
                alphaBytes = HHB(dib.Width, dib.ChannelDepths[dib.ChannelCount - 1]);
                alpha = new Byte[alphaBytes];
                hasAlpha = true;
            } else {
                alphaBytes = 0;
                alpha = null;
                hasAlpha = false;
            }
            pixelBytes = HHB(dib.Width, dib.BitDepth);
            if (alphaBytes != 0) {
                pixelBytes = HHB(dib.Width, dib.BitDepth - dib.ChannelDepths[dib.ChannelCount - 1]);
            }
            pixels = new Byte[pixelBytes];
            rowCount = (short)dib.Height;
            inflater.EC();
            inflater.A = IVB.UUB.C;
            if (header.G == 1) {
                // The buffer holds half the height rounded up to a multiple of 8. Example: height
                // 10 gives (17 / 8) × 4 = 8 rows, enough for its 5 even rows.
                bufferRows = (rowCount + 7) / 8 * 4;
                rows = new Array[bufferRows];
                for (index = 0; index < bufferRows; index++) {
                    rows[index] = new Byte[pixelBytes];
                    BN.O((Byte[])rows[index], (Byte)255);
                }
                alphaRows = new Array[bufferRows];
                for (index = 0; index < bufferRows; index++) {
                    if (hasAlpha) {
                        alphaRows[index] = new Byte[alphaBytes];
                        BN.O((Byte[])alphaRows[index], (Byte)255);
                    } else {
                        alphaRows[index] = null;
                    }
                }
                UHB(ref passes, ref header);
                firstPass = 1;
                resume = 0;
                pass = firstPass;
                // Passes with no columns are skipped. For every other pass, previous is cleared so
                // its first row has no prior row, and the per-pass row size and row count are
                // taken from passes.
                for (; pass <= 7; pass++) {
                    if (resume == 0) {
                        if (passes[pass].C == 0) {
                            continue;
                        }
                        index = 0;
                        for (; index < maxRowBytes; index++) {
                            previous[index] = 0;
                        }
                        rowBytes = passes[pass].A;
                        rowCount = passes[pass].B;
                        row = halfStartRow[pass];
                        index = 0;
                        outputRow = 0;
                    }
                    resume = 0;
                    for (; rowCount > 0; rowCount--) {
                        errors += ZGB(stream, ref inflater, ref current, rowBytes);
                        // One byte of each row is excluded before dividing by the pixel count.
                        // Sub-byte depths can give 0 (for example 2 row bytes for 8 pixels), so
                        // the result is raised to 1.
                        bytesPerPixel = (Byte)((rowBytes - 1) / passes[pass].C);
                        if (bytesPerPixel == 0) {
                            bytesPerPixel = 1;
                        }
                        BHB(current, previous, pixels, alpha, rowBytes, bytesPerPixel, ref chunk, ref chunk.A, hasAlpha);
                        if (pass < 7) {
                            column = startColumn[pass];
                            index = 0;
                            for (; index < passes[pass].C; index++) {
                                // One- and two-channel images move a single sample of
                                // ChannelDepths[0] bits through VHB and WHB. Others copy three
                                // samples of bytes. Example: 8-bit samples copy 3 bytes to column
                                // × 3, and 16-bit samples copy 6 bytes to column × 6.
                                if (dib.ChannelCount <= 2) {
                                    pixel = VHB(pixels, (Byte)dib.ChannelDepths[0], index);
                                    WHB((Byte[])rows[row], (Byte)dib.ChannelDepths[0], column, pixel);
                                } else {
                                    copyBytes = dib.ChannelDepths[0] * 3 / 8;
                                    sampleBytes = dib.ChannelDepths[0] / 8;
                                    for (copyIndex = 0; copyIndex < copyBytes; copyIndex++) {
                                        ((Byte[])rows[row])[column * sampleBytes * 3 + copyIndex] = pixels[index * sampleBytes * 3 + copyIndex];
                                    }
                                }
                                if (hasAlpha) {
                                    if (dib.ChannelDepths[0] <= 8) {
                                        ((Byte[])alphaRows[row])[column] = alpha[index];
                                    } else {
                                        ((Byte[])alphaRows[row])[column * 2] = alpha[index * 2];
                                        ((Byte[])alphaRows[row])[column * 2 + 1] = alpha[index * 2 + 1];
                                    }
                                }
                                column += columnStep[pass];
                            }
                            row += halfRowStep[pass];
                        } else {
                            // Pass 7 rows are the odd output rows. Each one is written after the
                            // next buffered even row, so output rows come out in order, and both
                            // writes are bounded by the image height.
                            if (outputRow < (short)header.B) {
                                WGB(dib, outputRow, (Byte[])rows[index], (Byte[])alphaRows[index]);
                                index++;
                                outputRow++;
                            }
                            if (outputRow < (short)header.B) {
                                WGB(dib, outputRow, pixels, alpha);
                                outputRow++;
                            }
                        }
                        // Swapping makes the row just processed the previous row for the next
                        // call, and reuses the old previous buffer for the next read.
                        swap = current;
                        current = previous;
                        previous = swap;
                    }
                }
                // With an odd height the last row is even, and pass 7 never writes it. Example:
                // height 5 has 2 pass-7 rows, which write rows 0 to 3, so buffered row 2 becomes
                // output row 4 here.
                if ((pass >= 7) &&
                     (outputRow == header.B - 1)) {
                    WGB(dib, outputRow, (Byte[])rows[index], (Byte[])alphaRows[index]);
                    index++;
                    outputRow++;
                }
                for (index = 0; index < (short)bufferRows; index++) {
                    rows[index] = null;
                }
            } else {
                // Rows arrive in order and go straight to the DIB. Unlike the pass branch, this
                // loop stops after the first row whose read reports an error.
                rowCount = 0;
                for (; (rowCount < header.B) && (errors == 0); rowCount++) {
                    errors += ZGB(stream, ref inflater, ref current, rowBytes);
                    bytesPerPixel = (Byte)((rowBytes - 1) / header.A);
                    if (bytesPerPixel == 0) {
                        bytesPerPixel = 1;
                    }
                    BHB(current, previous, pixels, alpha, rowBytes, bytesPerPixel, ref chunk, ref chunk.A, hasAlpha);
                    swap = current;
                    current = previous;
                    previous = swap;
                    WGB(dib, rowCount, pixels, alpha);
                }
            }
            // The inflater is released and the stream's byte order is set back to XY.B on both
            // branches before returning.
            if (inflater.QB != null) {
                AHB(inflater.QB);
            }
            IVB.AB(ref inflater);
            stream.FC = XY.B;

            return result;
        }

        #endregion

    }

    #endregion
}
