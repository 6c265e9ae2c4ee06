using System;
using System.Runtime.InteropServices;

namespace ImageGear.Formats.PDF
{
    /// <summary>A stream object of a document's object layer.</summary>
    public sealed class ImGearPDFBasStream : ImGearPDFBasObj
    {
        [DllImport("igPDF21nu.dll")]
        private static extern int CPDFBasStream_GetData(IntPtr stream, byte[] data, int length);

        internal ImGearPDFBasStream(IntPtr stream)
            : base(stream)
        {
        }

        /// <summary>The stream's data, decoded.</summary>
        public byte[] Value
        {
            get
            {
                byte[] data = new byte[CPDFBasStream_GetData(C, null, 0)];
                CPDFBasStream_GetData(C, data, data.Length);
                return data;
            }
        }
    }
}
