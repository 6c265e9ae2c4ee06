using System;
using ImageGear.Core;

namespace A
{
    /// <summary>Helpers for sample buffers.</summary>
    public static class WN
    {
        /// <summary>The element type of a sample buffer.</summary>
        public enum VN
        {
            A = 0,
            B = 1,
            C = 2,
            D = 3,
        }

        /// <summary>How a buffer is laid out: A planes, B pixels channel after channel.</summary>
        public enum UN
        {
            A = 0,
            B = 1,
        }

        /// <summary>How rows of these channel depths are held: A for bitonal rows (one 1-bit channel, an int a pixel), else B.</summary>
        public static UN H(int[] channelDepths)
        {
            return channelDepths.Length == 1 && channelDepths[0] == 1 ? UN.A : UN.B;
        }

        /// <summary>The element type of an array: B byte, C short, D int, else A.</summary>
        public static VN J(Array array)
        {
            if (array is byte[])
            {
                return VN.B;
            }
            if (array is short[])
            {
                return VN.C;
            }
            if (array is int[])
            {
                return VN.D;
            }
            return VN.A;
        }

        /// <summary>A new buffer of count pixels of channels samples each.</summary>
        public static ImGearArrayRef L(UN layout, VN elementType, int channels, int count)
        {
            int length = channels * count;
            switch (elementType)
            {
                case VN.B:
                    return new ImGearArrayRef(new byte[length], 0);
                case VN.C:
                    return new ImGearArrayRef(new short[length], 0);
                default:
                    return new ImGearArrayRef(new int[length], 0);
            }
        }
    
        /// <summary>A bitonal row of width pixels, all 0.</summary>
        public static int[] O(int width)
        {
            return new int[width];
        }

        /// <summary>A copy of a bitonal row.</summary>
        public static int[] P(int[] row)
        {
            return (int[])row.Clone();
        }

        /// <summary>A blank bitonal row of width pixels.</summary>
        public static int[] M(int width)
        {
            return O(width);
        }

        /// <summary>
        /// Sets a fax change list (element 0 its used length, then change positions) to a row
        /// without changes: width three times.
        /// </summary>
        public static void Q(int[] changes, int width)
        {
            changes[1] = width;
            changes[2] = width;
            changes[3] = width;
            changes[0] = 4;
        }

        /// <summary>
        /// A fax change list for a row of width pixels: its used length, up to width changes, three
        /// closing positions and one more for a list shifted by the colour inversion.
        /// </summary>
        public static int[] V(int width)
        {
            return new int[width + 5];
        }

        /// <summary>
        /// The fax change list (element 0 its used length, then change positions ending with width
        /// three times) of width pixels of a bitonal row from offset, whose runs start with 0.
        /// </summary>
        public static int[] U(int[] row, int offset, int width)
        {
            int[] changes = new int[width + 5];
            int count = 1;
            int value = 0;
            for (int x = 0; x < width; x++)
            {
                if (row[offset + x] != value)
                {
                    changes[count++] = x;
                    value ^= 1;
                }
            }
            changes[count++] = width;
            changes[count++] = width;
            changes[count++] = width;
            changes[0] = count;
            return changes;
        }

        /// <summary>Widens a fax change list to width: its closing positions become width.</summary>
        public static void W(int[] changes, int width)
        {
            int end = changes[changes[0] - 1];
            for (int i = changes[0] - 1; i > 0 && changes[i] == end; i--)
            {
                changes[i] = width;
            }
        }

        /// <summary>
        /// A bitonal row of width pixels from a fax change list (element 0 its used length, then
        /// change positions): runs alternate between 0 and 1, starting with 0.
        /// </summary>
        public static int[] T(int[] changes, int width)
        {
            int[] row = O(width);
            int value = 0;
            int x = 0;
            for (int i = 1; i < changes[0] && x < width; i++)
            {
                int end = Math.Min(changes[i], width);
                for (; x < end; x++)
                {
                    row[x] = value;
                }
                value ^= 1;
            }
            return row;
        }

        /// <summary>Unpacks width pixels of packed bits, first pixel in the highest bit, into row.</summary>
        public static void R(byte[] bits, int offset, int[] row, int width)
        {
            for (int x = 0; x < width; x++)
            {
                row[x] = (bits[offset + (x >> 3)] >> (7 - (x & 7))) & 1;
            }
        }

        /// <summary>Packs a bitonal row from offset into count bytes, first pixel in the highest bit.</summary>
        public static void S(int[] row, byte[] bits, int offset, int count)
        {
            Array.Clear(bits, 0, count);
            int width = Math.Min(row.Length - offset, count * 8);
            for (int x = 0; x < width; x++)
            {
                if (row[offset + x] != 0)
                {
                    bits[x >> 3] |= (byte)(0x80 >> (x & 7));
                }
            }
        }
    
        /// <summary>Unpacks width 4-bit pixels, first pixel in the high half of a byte, one a byte.</summary>
        public static void EB(byte[] packed, int offset, byte[] target, int targetOffset, int width)
        {
            for (int x = 0; x < width; x++)
            {
                byte value = packed[offset + (x >> 1)];
                target[targetOffset + x] = (byte)((x & 1) == 0 ? value >> 4 : value & 0x0F);
            }
        }

        /// <summary>Packs width 4-bit pixels, one a byte, into count bytes, first pixel in the high half.</summary>
        public static void FB(byte[] source, int offset, byte[] packed, int count, int width)
        {
            Array.Clear(packed, 0, count);
            for (int x = 0; x < width; x++)
            {
                packed[x >> 1] |= (byte)((x & 1) == 0 ? (source[offset + x] & 0x0F) << 4 : source[offset + x] & 0x0F);
            }
        }

        /// <summary>Unpacks width 1-bit pixels, first pixel in the highest bit, one a byte.</summary>
        public static void Z(byte[] packed, int offset, byte[] target, int targetOffset, int width)
        {
            for (int x = 0; x < width; x++)
            {
                target[targetOffset + x] = (byte)((packed[offset + (x >> 3)] >> (7 - (x & 7))) & 1);
            }
        }

        /// <summary>Packs width 1-bit pixels, one a byte, into count bytes, first pixel in the highest bit.</summary>
        public static void AB(byte[] source, int offset, byte[] packed, int count, int width)
        {
            Array.Clear(packed, 0, count);
            for (int x = 0; x < width && offset + x < source.Length; x++)
            {
                if ((source[offset + x] & 1) != 0)
                {
                    packed[x >> 3] |= (byte)(0x80 >> (x & 7));
                }
            }
        }

        /// <summary>Unpacks width 2-bit pixels, first pixel in the highest bits of a byte, one a byte.</summary>
        public static void DB(byte[] packed, int offset, byte[] target, int targetOffset, int width)
        {
            for (int x = 0; x < width; x++)
            {
                target[targetOffset + x] = (byte)((packed[offset + (x >> 2)] >> (6 - 2 * (x & 3))) & 3);
            }
        }

        /// <summary>Unpacks count 12-bit samples, two in three bytes, high bits first.</summary>
        public static void BB(byte[] packed, int offset, short[] target, int targetOffset, int count)
        {
            for (int i = 0; i < count; i++)
            {
                int at = offset + 3 * (i >> 1);
                target[targetOffset + i] = (short)((i & 1) == 0
                    ? packed[at] << 4 | packed[at + 1] >> 4
                    : (packed[at + 1] & 0x0F) << 8 | packed[at + 2]);
            }
        }

        /// <summary>Packs count 12-bit samples into the first size bytes of packed, two in three bytes, high bits first.</summary>
        public static void CB(short[] source, int offset, byte[] packed, int size, int count)
        {
            Array.Clear(packed, 0, size);
            for (int i = 0; i < count && 3 * (i >> 1) + 1 + (i & 1) < size; i++)
            {
                int value = source[offset + i] & 0x0FFF;
                int at = 3 * (i >> 1);
                if ((i & 1) == 0)
                {
                    packed[at] = (byte)(value >> 4);
                    packed[at + 1] |= (byte)((value & 0x0F) << 4);
                }
                else
                {
                    packed[at + 1] |= (byte)(value >> 8);
                    packed[at + 2] = (byte)value;
                }
            }
        }

        /// <summary>
        /// Turns the a and b samples (channels 1 and 2) of width CIELab pixels between the signed
        /// form of the file and the offset form of the DIB, by flipping their highest bit.
        /// </summary>
        public static void NB(int channels, int[] depths, int width, Array buffer, int offset)
        {
            for (int x = 0; x < width; x++)
            {
                for (int c = 1; c < 3 && c < channels; c++)
                {
                    int index = offset + x * channels + c;
                    if (index >= buffer.Length)
                    {
                        return;
                    }
                    if (buffer is byte[])
                    {
                        ((byte[])buffer)[index] ^= (byte)(1 << (depths[c] - 1));
                    }
                    else
                    {
                        ((short[])buffer)[index] ^= (short)(1 << (depths[c] - 1));
                    }
                }
            }
        }

        /// <summary>The reverse of NB, from the DIB's offset a and b samples to the file's signed ones.</summary>
        public static void MB(int channels, int[] depths, int width, Array buffer, int offset)
        {
            NB(channels, depths, width, buffer, offset);
        }

        /// <summary>Swaps the first and third sample of width 3-byte pixels, which turns RGB into BGR and back.</summary>
        public static void X(byte[] pixels, int offset, int width)
        {
            for (int x = 0; x < width; x++, offset += 3)
            {
                byte first = pixels[offset];
                pixels[offset] = pixels[offset + 2];
                pixels[offset + 2] = first;
            }
        }

        /// <summary>Turns width 4-byte BGRX pixels into 3-byte RGB pixels.</summary>
        public static void Y(byte[] source, byte[] target, int offset, int width)
        {
            for (int x = 0; x < width; x++)
            {
                target[offset + 3 * x] = source[4 * x + 2];
                target[offset + 3 * x + 1] = source[4 * x + 1];
                target[offset + 3 * x + 2] = source[4 * x];
            }
        }

        /// <summary>Splits width 16-bit pixels into red, green and blue samples by the three masks.</summary>
        public static void GB(short[] source, Array target, int offset, int width, int redMask, int greenMask, int blueMask)
        {
            int[] masks = { redMask, greenMask, blueMask };
            for (int x = 0; x < width; x++)
            {
                int pixel = (ushort)source[x];
                for (int c = 0; c < 3; c++)
                {
                    int value = pixel & masks[c];
                    int mask = masks[c];
                    while (mask != 0 && (mask & 1) == 0)
                    {
                        mask >>= 1;
                        value >>= 1;
                    }
                    SK.R(target, offset + 3 * x + c, value);
                }
            }
        }

        /// <summary>Splits width 32-bit pixels into red, green, blue and, with an alpha mask, alpha samples.</summary>
        public static void HB(int[] source, Array target, int offset, int width, int redMask, int greenMask, int blueMask, int alphaMask)
        {
            int[] masks = alphaMask != 0 ? new[] { redMask, greenMask, blueMask, alphaMask } : new[] { redMask, greenMask, blueMask };
            for (int x = 0; x < width; x++)
            {
                uint pixel = (uint)source[x];
                for (int c = 0; c < masks.Length; c++)
                {
                    uint mask = (uint)masks[c];
                    uint value = pixel & mask;
                    while (mask != 0 && (mask & 1) == 0)
                    {
                        mask >>= 1;
                        value >>= 1;
                    }
                    SK.R(target, offset + masks.Length * x + c, (int)value);
                }
            }
        }
    }
}
