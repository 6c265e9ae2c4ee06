using System;
using System.Runtime.InteropServices;
using A;

namespace ImageGear.Formats.PDF
{
    /// <summary>A stream of data the engine reads (an image's samples) or writes (a printed document).</summary>
    public sealed class ImGearPDFStream : ImGearPDFObject
    {
        /// <summary>Takes data the engine wrote; returns the number of bytes taken.</summary>
        public delegate int ImGearPDFStreamWriter(byte[] data, object clientData);

        /// <summary>Called when the engine is done with the stream.</summary>
        public delegate void ImGearPDFStreamCleanUp(object clientData);

        private delegate int NativeWriteProc(IntPtr data, int length);

        [DllImport("igPDF21nu.dll")]
        private static extern IntPtr CPDFStream_CreateFromBuffer(byte[] data, int length, ushort flags);

        [DllImport("igPDF21nu.dll")]
        private static extern IntPtr CPDFStream_CreateWriter(NativeWriteProc writeProc);

        [DllImport("igPDF21nu.dll")]
        private static extern void CPDFStream_Delete(IntPtr stream);

        private readonly NativeWriteProc writeProc;

        private readonly ImGearPDFStreamCleanUp cleanUp;

        private readonly object clientData;

        internal ImGearPDFStream(IntPtr stream)
        {
            C = stream;
        }

        /// <summary>A stream of the bytes written into data, from its position on.</summary>
        internal ImGearPDFStream(XLD data, ushort flags)
        {
            try
            {
                byte[] bytes = data.ToArray();
                C = CPDFStream_CreateFromBuffer(bytes, bytes.Length, flags);
            }
            catch (Exception ex)
            {
                RB(ex);
            }
        }

        /// <summary>A stream the engine writes into: each block goes to writer with clientData.</summary>
        public ImGearPDFStream(ImGearPDFStreamWriter writer, ImGearPDFStreamCleanUp cleanUp, object clientData)
        {
            this.cleanUp = cleanUp;
            this.clientData = clientData;
            writeProc = delegate(IntPtr data, int length)
            {
                byte[] bytes = new byte[length];
                Marshal.Copy(data, bytes, 0, length);
                return writer(bytes, clientData);
            };
            try
            {
                C = CPDFStream_CreateWriter(writeProc);
            }
            catch (Exception ex)
            {
                RB(ex);
            }
        }

        internal IntPtr _streamObj
        {
            get { return C; }
        }

        internal override void PB()
        {
            CPDFStream_Delete(C);
            if (cleanUp != null)
            {
                cleanUp(clientData);
            }
        }
    }
}
