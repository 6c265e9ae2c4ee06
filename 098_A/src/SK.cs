using System;
using ImageGear.Core;

namespace A
{
    /// <summary>
    /// The DIB that keeps its samples in one array, row after row, one element a sample: bytes
    /// for depths up to 8 bits, shorts up to 16 and ints above. Each row is padded to a multiple
    /// of four bytes, as in a packed DIB.
    /// </summary>
    [Serializable]
    public class SK : ImGearDIB
    {
        /// <summary>The samples, Height rows of P() elements each.</summary>
        public Array A;

        public SK(int width, int height, ImGearColorSpace colorSpace, int[] channelDepths, bool allocate)
            : base(width, height, colorSpace, channelDepths)
        {
            if (allocate)
            {
                AllocateImage();
            }
        }

        /// <summary>Row stride in elements.</summary>
        public int P()
        {
            int elementSize = OP.G(BitsPerChannel) / 8;
            if (elementSize == 0)
            {
                elementSize = 4;
            }
            int rowBytes = (Width * ChannelCount * elementSize + 3) & ~3;
            return rowBytes / elementSize;
        }

        /// <summary>Index of the first element of row y.</summary>
        public int S(int y)
        {
            return y * P();
        }

        public override ImGearArrayRef GetRaster(int row)
        {
            return new ImGearArrayRef(A, S(row));
        }

        public override ImGearArrayRef GetImage()
        {
            return new ImGearArrayRef(A, 0);
        }

        public override void AllocateImage()
        {
            A = Q(BitsPerChannel, P() * Height);
        }

        public override object Clone()
        {
            SK copy = new SK(Width, Height, (ImGearColorSpace)ColorSpace.Clone(), ChannelDepths, false);
            ImGearDIB.N(copy, this);
            copy.A = A == null ? null : (Array)A.Clone();
            return copy;
        }

        /// <summary>An array of length elements of the storage type for bitsPerChannel.</summary>
        public static Array Q(int bitsPerChannel, int length)
        {
            if (bitsPerChannel <= 8)
            {
                return new byte[length];
            }
            if (bitsPerChannel <= 16)
            {
                return new short[length];
            }
            return new int[length];
        }

        /// <summary>Stores value at index, narrowed to the element type of array.</summary>
        public static void R(Array array, int index, int value)
        {
            if (array is byte[])
            {
                ((byte[])array)[index] = (byte)value;
            }
            else if (array is short[])
            {
                ((short[])array)[index] = (short)value;
            }
            else
            {
                ((int[])array)[index] = value;
            }
        }
    }
}
