/*
 * Writes a metadata tree as a TIFF image file directory, and declares the option class, enums,
 * codec base types and an array-forwarding writer for the TIFF code. TSB.Z walks the tree's leaf
 * children twice. The first pass writes the entry count, one entry per kept leaf and the
 * next-directory offset, and places values larger than four bytes at even offsets after the
 * directory. The second pass writes those values in the same order. With a null writer, Z writes
 * nothing and only returns the directory's total even byte length.
 */
using System;

namespace A
{
    using ImageGear.Core;
    using ImageGear.Utilities;
    using ImageGear.Formats;
    using ImageGear.Formats.TIF;

    // BTB.cs : TIFF format interchange file logic.
    internal partial class BTB : BV
    {
        public partial class TSB
        {
            /// <summary>
            /// Returns 0 for a null tree. Offsets stored in entries are relative to baseOffset, so
            /// the writer's position minus baseOffset is where this directory begins within that
            /// frame.
            /// </summary>
            public static int Z(ImageGear.Core.ImGearMetadataTree tree, XZ writer, int baseOffset, int nextOffset)
            {
                if (tree == null) {
                    return 0;
                }
                // The count is written before the entries and goes with start into X. X is called
                // again with the same arguments before the second pass, so both passes lay out
                // values from the same offset.
                int count = BB(tree);
                SSB entry = default(SSB);
                ImageGear.Core.ImGearMetadataLeaf leaf;
                int size;
                FSB typeInfo;
                int start;
                int offset;
                UCB byteOrder;
                int i;
                int previous;
                byte pad;
                // With a null writer, start is 0 and the byte order takes its default, so the
                // sizing pass measures from zero.
                start = writer != null ? (int)writer.PB - (int)baseOffset : 0;
                offset = X(start, count);
                byteOrder = writer != null ? writer.FC : default(UCB);
                if (writer != null) {
                    writer.XB((short)count);
                }
                i = 0;
                while (i < tree.Children.Count) {
                    if (tree.Children[i] is ImageGear.Core.ImGearMetadataLeaf) {
                        leaf = (ImageGear.Core.ImGearMetadataLeaf)tree.Children[i];
                        if (leaf.NativeType != ImageGear.Formats.ImGearNativeDataTypes.Nil) {
                            // Leaves of Nil type, and tags for which GBB returns true, get no
                            // entry. The second pass applies the same tests so that its data lines
                            // up with the offsets written here.
                            if (!GBB((ImageGear.Formats.ImGearTIFTagIDs)leaf.Tag)) {
                                entry.B = (ushort)leaf.Tag;
                                typeInfo = WZ(leaf.NativeType);
                                entry.C = (short)typeInfo.A;
                                // The count is the element count for arrays, AB's result for
                                // strings and 1 for any other value. Size is that count times the
                                // per-element byte width from WZ.
                                if (leaf.Data is System.Array) {
                                    entry.D = ((System.Array)leaf.Data).Length;
                                } else if (leaf.Data is string) {
                                    entry.D = AB((string)leaf.Data);
                                } else {
                                    entry.D = 1;
                                }
                                size = entry.D * typeInfo.C;
                                // Values over four bytes don't fit in the entry's value field, so
                                // they go out of line. First offset is rounded up to even by
                                // adding its low bit: offset 13 becomes 14, the entry records 14,
                                // and for size 6 the next value starts at 20. Smaller values are
                                // packed into the field by YZ.
                                if (size > 4) {
                                    previous = offset;
                                    offset += (offset - ((previous >> 1) << 1));
                                    entry.E = offset;
                                    offset += size;
                                } else {
                                    entry.E = YZ(typeInfo.A, entry.D, byteOrder, leaf.Data);
                                }
                                if (writer != null) {
                                    // Some apps could crash because non-standard tags can't be understood.
                                    // Use type 7 (BYTE UNDEFINED) instead of 1 (type BYTE) for private tags
                                    if (entry.B == 37724)
                                        entry.C = 7;
                                    // Fields go out in directory-entry order: tag, type, count,
                                    // then the inline value or the data offset. The type-7
                                    // override only changes the written type code; size was
                                    // already taken from WZ.
                                    writer.XB(entry.B);
                                    writer.XB(entry.C);
                                    writer.XB(entry.D);
                                    writer.XB(entry.E);
                                }
                            }
                        }
                    }
                    i++;
                }
                if (writer != null) {
                    // The next-directory offset follows the last entry and comes before any
                    // out-of-line data.
                    writer.XB(nextOffset);
                }
                if (writer != null) {
                    // Restarts at the first pass's offset. Whenever offset is odd it writes a zero
                    // pad byte, mirroring the rounding above, then writes the bytes ZZ builds for
                    // the value, so each block lands at the offset its entry recorded.
                    offset = X(start, count);
                    for (i = 0; i < tree.Children.Count; i++) {
                        // Children that are not leaves are skipped, as in the first pass.
                        leaf = tree.Children[i] as ImageGear.Core.ImGearMetadataLeaf;
                        if (leaf != null && leaf.NativeType != ImageGear.Formats.ImGearNativeDataTypes.Nil && !GBB((ImGearTIFTagIDs)leaf.Tag)) {
                            entry.B = (ushort)leaf.Tag;
                            typeInfo = WZ(leaf.NativeType);
                            entry.C = (short)typeInfo.A;
                            if (leaf.Data is System.Array) {
                                entry.D = ((System.Array)leaf.Data).Length;
                            } else if (leaf.Data is string) {
                                entry.D = AB((string)leaf.Data);
                            } else {
                                entry.D = 1;
                            }
                            size = entry.D * typeInfo.C;
                            if (size > 4) {
                                int current = offset;
                                if (offset - ((current >> 1) << 1) > 0) {
                                    offset++;
                                    pad = 0;
                                    writer.XB(pad);
                                }
                                byte[] data = ZZ(typeInfo.A, entry.D, byteOrder, leaf.Data);
                                writer.XB(data);
                                offset += size;
                            }
                        }
                    }
                }
                // The length runs from start to the end of the last value and is rounded up to
                // even, adding a trailing zero byte when a writer is present; a length of 37 is
                // returned as 38.
                int length = offset - start;
                if ((length - ((length >> 1) << 1)) > 0) {
                    length++;
                    if (writer != null) {
                        writer.XB((byte)0);
                    }
                }
                return length;
            }
        }

        /// <summary>
        /// Fields with no initializer, such as P, R, BB to EB and KB, start at their type's default
        /// value; the constructor sets IB and JB true and GB empty.
        /// </summary>
        public class USB : TU
        {
            public USB()
            {
                IB = true;
                JB = true;
                GB = string.Empty;
            }
            public ImageGear.Formats.ImGearFillOrder O = ImageGear.Formats.ImGearFillOrder.LSBFirst;
            public bool N = false;
            public bool Q = true;
            public int S = 32768;
            public int T = 1;
            public ImageGear.Formats.ImGearCompressions U = ImageGear.Formats.ImGearCompressions.None;
            public ImageGear.Formats.TIF.ImGearPhotoInterpretations P;
            public ImageGear.Formats.TIF.ImGearStripModes R;
            public bool V = false;
            public bool W = false;
            public bool X = false;
            public bool Y = false;
            public bool Z = true;
            public bool AB = false;
            public int BB;
            public int CB;
            public int DB;
            public int EB;
            public bool FB = false;
            public string GB;
            public bool HB = false;
            public bool IB;
            public bool JB;
            public ImageGear.Formats.TIF.ImGearTIFFBitonalPaletteMode KB;
            public bool LB = false;
        }

        public enum GSB : ushort
        {
            B = 1,
            A = 2,
        }

        public enum HSB : ushort
        {
            A = 1,
            B = 2,
            C = 3,
        }

        public enum ISB : ushort
        {
            A = 1,
            B = 2,
            C = 3,
            D = 4,
            E = 5,
            F = 6,
            G = 7,
            H = 8,
            I = 9,
            J = 10,
            K = 11,
            L = 12,
            M = 13,
        }

        public enum JSB : ushort
        {
            A = 1,
            B = 2,
        }

        public enum KSB : ushort
        {
            A = 1,
            B = 2,
            C = 3,
        }

        public enum LSB : int
        {
            A = 1,
            B = 2,
            C = 4,
        }

        public enum MSB : int
        {
            A = 1,
            B = 2,
        }

        public enum NSB : int
        {
            A = 2,
            B = 3,
            C = 4,
            D = 10,
            E = 11,
            F = 12,
        }

        public enum OSB : ushort
        {
            A = 0,
            B = 1,
            C = 2,
        }

        public enum PSB : ushort
        {
            A = 0,
            B = 1,
            C = 2,
        }

        internal enum StripCodecType
        { Simple, Group34, Deflate, LZW, JPEG }

        struct XSB
        {
            public SSB A;
            public SSB B;
            public ImageGear.Core.ImGearMetadataNode C;
        }

        /// <summary>
        /// A builds a WSB from the image, the RSB and the stream; B reports the StripCodecType it
        /// serves.
        /// </summary>
        internal abstract class VSB
        {
            public abstract WSB A(ImageGear.Core.ImGearDIB A, BTB.RSB B, XZ C, CN D);
            public abstract StripCodecType B { get; }
        }

        /// <summary>
        /// W fills image rows from the stream; in LTB it takes the first row to fill and returns
        /// the row after the last one covered.
        /// </summary>
        internal abstract class WSB
        {
            public abstract int W(XZ A, int B, int C);
        }

        internal abstract class YSB
        {
            public abstract ZSB A(ImageGear.Core.ImGearDIB A, BTB.RSB B, XZ C, RBB D, NX E);
            public abstract StripCodecType B { get; }
        }

        internal abstract class ZSB
        {
            public abstract int AB(XZ A, int B, int C, int D, int E);
            public abstract void BB();
        }

        /// <summary>
        /// Both P overloads pass the array, start index and count straight to the stream's XB.
        /// </summary>
        public class ATB : NX
        {
            public ATB()
            {
            }
            public override void P(XZ A, byte[] B, int C, int D)
            {
                A.XB(B, C, D);
            }
            public override void P(XZ A, short[] B, int C, int D)
            {
                A.XB(B, C, D);
            }
        }
    }
}
