using System;
using System.IO;
using System.Runtime.InteropServices;

namespace A
{
    /// <summary>An entry of a temporary storage (YLD): data in memory, or a buffer the engine made.</summary>
    internal class ZLD : IDisposable
    {
        [DllImport("igPDF21nu.dll")]
        private static extern void CPDFBuffer_Release(IntPtr buffer);

        internal MemoryStream Data = new MemoryStream();

        internal IntPtr Buffer;

        public ZLD()
        {
        }

        public ZLD(IntPtr buffer)
        {
            Buffer = buffer;
        }

        /// <summary>Releases the entry's data.</summary>
        internal void Release()
        {
            if (Buffer != IntPtr.Zero)
            {
                CPDFBuffer_Release(Buffer);
                Buffer = IntPtr.Zero;
            }
            Data.SetLength(0);
        }

        public void Dispose()
        {
        }
    }
}
