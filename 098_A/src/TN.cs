using System;
using System.Runtime.InteropServices;

namespace A
{
    /// <summary>Packed DIBs in memory: the bitmap header and the memory block that holds one.</summary>
    internal static class TN
    {
        /// <summary>
        /// The bitmap info header: its size A, width B, height C, planes D, bits per pixel E,
        /// compression F, image size G, pixels per metre H and I, colours used J and important K.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 2)]
        public struct RN
        {
            public uint A;
            public int B;
            public int C;
            public ushort D;
            public ushort E;
            public uint F;
            public uint G;
            public int H;
            public int I;
            public uint J;
            public uint K;
        }

        /// <summary>A block of size bytes for a packed DIB.</summary>
        public static IntPtr M(int size)
        {
            return Marshal.AllocHGlobal(size);
        }

        /// <summary>The address of the block's data.</summary>
        public static IntPtr N(IntPtr block)
        {
            return block;
        }

        /// <summary>Ends the use of the address N gave; the block stays.</summary>
        public static void O(IntPtr block)
        {
        }
    }
}
