using System;
using System.IO;
using System.Runtime.InteropServices;

namespace A
{
    /// <summary>
    /// A stream over an entry of a temporary storage (YLD), or over a buffer the engine made: it
    /// is written (FC), positioned (BC), measured (ZB) and copied into a file (DC).
    /// </summary>
    internal class XLD : IDisposable
    {
        [DllImport("igPDF21nu.dll")]
        private static extern int CPDFBuffer_GetLength(IntPtr buffer);

        [DllImport("igPDF21nu.dll")]
        private static extern void CPDFBuffer_GetData(IntPtr buffer, [Out] byte[] data, int length);

        private readonly MemoryStream data;

        public XLD(YLD storage, ZLD entry, KMD mode)
        {
            data = entry.Data;
        }

        /// <summary>A stream over the bytes of a buffer the engine made.</summary>
        public XLD(IntPtr buffer)
        {
            byte[] bytes = new byte[CPDFBuffer_GetLength(buffer)];
            CPDFBuffer_GetData(buffer, bytes, bytes.Length);
            data = new MemoryStream(bytes);
        }

        public void FC(byte[] bytes)
        {
            data.Write(bytes, 0, bytes.Length);
        }

        /// <summary>Writes what source holds from its position on.</summary>
        public void FC(FH source)
        {
            byte[] bytes = new byte[source.QB - source.PB];
            source.VB(bytes, 0, bytes.Length);
            FC(bytes);
        }

        public void BC(long position)
        {
            data.Position = position;
        }

        public int ZB()
        {
            return (int)data.Length;
        }

        /// <summary>Copies length bytes from the position into target.</summary>
        public void DC(int length, FH target)
        {
            byte[] bytes = new byte[length];
            int read = data.Read(bytes, 0, length);
            target.XB(bytes, 0, read);
        }

        /// <summary>The bytes from the position to the end.</summary>
        internal byte[] ToArray()
        {
            byte[] bytes = new byte[data.Length - data.Position];
            data.Read(bytes, 0, bytes.Length);
            return bytes;
        }

        public void Dispose()
        {
        }
    }
}
