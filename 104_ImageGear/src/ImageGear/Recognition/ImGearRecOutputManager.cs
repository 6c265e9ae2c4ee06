using ImageGear.Core;
using System;
using System.IO;
using System.Text;

namespace ImageGear.Recognition
{
    /// <summary>
    /// Exposes output settings, document creation and plain-text export for one recognition
    /// settings handle; every native call checks its return code through A.UZE.B.
    /// </summary>
    public sealed class ImGearRecOutputManager : ImGearRecSettingsCollectionObjectBase
    {
        internal static int N;
        private readonly ImGearRecognition recognition;
        private ImGearRecCodePageCollection codePages;
        private ImGearRecOutputFormatCollection formats;

        /// <summary>
        /// The code page is overridden only when the AsianOcr feature is licensed and the Ocr
        /// feature is not; otherwise the engine's current code page is kept.
        /// </summary>
        internal ImGearRecOutputManager(A.RAF settings, ImGearRecognition recognition)
        {
            this.VB = settings;
            this.recognition = recognition;
            this.codePages = new ImGearRecCodePageCollection();
            this.formats = new ImGearRecOutputFormatCollection();
            if (!A.UAF.O(ImGearRecLicenseFeature.AsianOcr))
                return;
            if (!A.UAF.O(ImGearRecLicenseFeature.Ocr))
                this.CodePage = A.ABF.B(5336);
        }

        public ImGearRecDocument OpenDocument(string dataFilePath)
        {
            // Both the license check and the null check come before any native call, so no handle
            // is created on an unlicensed or null path.
            if (!A.UAF.O(ImGearRecLicenseFeature.FormattedOutput))
                ImGearException.ThrowError(ImGearErrorCodes.InvalidLicense, A.ABF.B(5103), 0);
            if (dataFilePath == null)
                ImGearException.ThrowError(ImGearErrorCodes.InvalidArgument, A.ABF.B(5196), 0);
            var document = new IntPtr();
            int num = A.QAF.U(this.VB.B, dataFilePath, out document);
            A.UZE.B(num);
            return new ImGearRecDocument(this.VB, document, dataFilePath, false);
        }

        public ImGearRecDocument CreateDocument(string dataFilePath)
        {
            if (!A.UAF.O(ImGearRecLicenseFeature.FormattedOutput))
                ImGearException.ThrowError(ImGearErrorCodes.InvalidLicense, A.ABF.B(5103), 0);
            string dataFilePath1;
            bool createTempfile;
            // A null or empty path gets a fresh temp file, and the document is flagged to delete
            // that file when it is released.
            if (dataFilePath == null || dataFilePath == "")
            {
                dataFilePath1 = Path.GetTempFileName();
                createTempfile = true;
            }
            else
            {
                dataFilePath1 = dataFilePath;
                createTempfile = false;
            }
            var document = new IntPtr();
            int num = A.QAF.T(this.VB.B, dataFilePath1, out document, 0);
            A.UZE.B(num);
            return new ImGearRecDocument(this.VB, document, dataFilePath1, createTempfile);
        }

        public void WriteDocument(ImGearRecDocument document, string path)
        {
            // A missing or already released document is ignored instead of raising an error.
            if (document == null || document.R == IntPtr.Zero)
                return;
            ImGearLicense.E(true);
            try
            {
                // BC(true) is always matched by BC(false) in the finally block, even when the
                // native write throws.
                this.recognition.BC(true);
                // Locking the document keeps two writers from using the same native handle at
                // once.
                lock (document)
                {
                    int num = A.QAF.BB(this.VB.B, document.R, path);
                    A.UZE.B(num);
                }
            }
            finally
            {
                this.recognition.BC(false);
            }
        }

        /// <summary>
        /// Converts exactly one byte; the length is passed by reference because the native call
        /// takes a buffer and a count.
        /// </summary>
        public char ConvertCodePageToUnicode(byte value)
        {
            uint num1 = 1;
            byte num2 = value;
            int num3 = A.QAF.UB(this.VB.B, ref num2, ref num1, out var characters);
            A.UZE.B(num3);
            return characters;
        }

        public byte ConvertUnicodeToCodePage(char value)
        {
            uint num1 = 1;
            int num2 = A.QAF.VB(this.VB.B, value, out var chars, ref num1);
            A.UZE.B(num2);
            return chars;
        }

        /// <summary>
        /// Reads into a 256-character buffer, so longer names come back cut to what the native side
        /// writes into that capacity.
        /// </summary>
        public string Format
        {
            get
            {
                var stringBuilder = new StringBuilder(256);
                int num = A.QAF.QB(this.VB.B, stringBuilder, stringBuilder.Capacity);
                A.UZE.B(num);
                return stringBuilder.ToString();
            }
            set
            {
                // Names accepted by ImGearRecOutputFormatCollection.B are rejected here, the same
                // set the Formats list leaves out.
                if (ImGearRecOutputFormatCollection.B(value))
                {
                    ImGearException.ThrowError(ImGearErrorCodes.InvalidArgument, A.ABF.B(5285), 0);
                }
                else
                {
                    int num = A.QAF.PB(this.VB.B, value);
                    A.UZE.B(num);
                }
            }
        }

        public string CodePage
        {
            get
            {
                var stringBuilder = new StringBuilder(256);
                int num = A.QAF.DB(this.VB.B, stringBuilder, stringBuilder.Capacity);
                A.UZE.B(num);
                return stringBuilder.ToString();
            }
            set
            {
                int num = A.QAF.EB(this.VB.B, value);
                A.UZE.B(num);
            }
        }

        public ImGearRecOutputLevel Level
        {
            get
            {
                ImGearRecOutputLevel imalevel = ImGearRecOutputLevel.AUTO;
                int num = A.QAF.GB(this.VB.B, out imalevel);
                A.UZE.B(num);
                return imalevel;
            }
            set
            {
                int num = A.QAF.FB(this.VB.B, value);
                A.UZE.B(num);
            }
        }

        public char MissingSymbol
        {
            get
            {
                int num = A.QAF.IB(this.VB.B, out var missingSymbol);
                A.UZE.B(num);
                return missingSymbol;
            }
            set
            {
                int num = A.QAF.HB(this.VB.B, value);
                A.UZE.B(num);
            }
        }

        public char RejectionSymbol
        {
            get
            {
                int num = A.QAF.KB(this.VB.B, out var rejectionSymbol);
                A.UZE.B(num);
                return rejectionSymbol;
            }
            set
            {
                int num = A.QAF.JB(this.VB.B, value);
                A.UZE.B(num);
            }
        }

        /// <summary>
        /// Read only, filled by the engine into a 256-character buffer.
        /// </summary>
        public string OutOfCodePageCharacters
        {
            get
            {
                var stringBuilder = new StringBuilder(256);
                int num = A.QAF.LB(this.VB.B, stringBuilder, stringBuilder.Capacity);
                A.UZE.B(num);
                return stringBuilder.ToString();
            }
        }

        /// <summary>
        /// Both collections are filled lazily on first use and are shared for the life of this
        /// manager.
        /// </summary>
        public ImGearRecCodePageCollection CodePages => this.codePages;

        public ImGearRecOutputFormatCollection Formats => this.formats;

        /// <summary>
        /// Writes the page handle as it stands; a page whose handle was given to a document passes
        /// IntPtr.Zero.
        /// </summary>
        public void WriteDirectText(ImGearRecPage page, string file)
        {
            ImGearLicense.E(true);
            var numArray = new IntPtr[1] { page.EC };
            int num = A.QAF.DG(this.VB.B, numArray, numArray.Length, file);
            A.UZE.B(num);
        }

        public void WriteDirectText(ImGearRecPage[] pages, string file)
        {
            ImGearLicense.E(true);
            // The order of handles follows the order of the array, so pages are written in that
            // order.
            var numArray = new IntPtr[pages.Length];
            for (int index = 0; index < pages.Length; ++index)
                numArray[index] = pages[index].EC;
            int num = A.QAF.DG(this.VB.B, numArray, numArray.Length, file);
            A.UZE.B(num);
        }

        public void WriteDirectText(ImGearRecPage page, Stream toStream)
        {
            ImGearLicense.E(true);
            var numArray = new IntPtr[1] { page.EC };
            // The native writer only takes a file path, so the text goes to a temp file and is
            // then copied into the stream.
            string str = Path.GetTempPath() + Path.GetRandomFileName();
            try
            {
                int num1 = A.QAF.DG(this.VB.B, numArray, numArray.Length, str);
                A.UZE.B(num1);
                int length = 4096;
                var buffer = new byte[length];
                using (FileStream fileStream = File.OpenRead(str))
                {
                    // The stream is grown up front to its current position plus the file size, so
                    // the target must support SetLength and be seekable.
                    toStream.SetLength(toStream.Position + fileStream.Length);
                    int count;
                    while ((count = fileStream.Read(buffer, 0, length)) > 0)
                        toStream.Write(buffer, 0, count);
                }
            }
            finally
            {
                // The temp file is deleted even when writing or copying fails.
                if (File.Exists(str))
                    File.Delete(str);
            }
        }

        public void WriteDirectText(ImGearRecPage[] pages, Stream toStream)
        {
            ImGearLicense.E(true);
            var numArray = new IntPtr[pages.Length];
            for (int index = 0; index < pages.Length; ++index)
                numArray[index] = pages[index].EC;
            string str = Path.GetTempPath() + Path.GetRandomFileName();
            try
            {
                int num1 = A.QAF.DG(this.VB.B, numArray, numArray.Length, str);
                A.UZE.B(num1);
                int length = 4096;
                var buffer = new byte[length];
                using (FileStream fileStream = File.OpenRead(str))
                {
                    // Same up-front sizing as the single-page overload: a stream at position 100
                    // with a 500-byte file is set to length 600.
                    toStream.SetLength(toStream.Position + fileStream.Length);
                    int count;
                    while ((count = fileStream.Read(buffer, 0, length)) > 0)
                        toStream.Write(buffer, 0, count);
                }
            }
            finally
            {
                if (File.Exists(str))
                    File.Delete(str);
            }
        }

        public ImGearRecDirectTextFormat DirectTextFormat
        {
            get
            {
                int num = A.QAF.EG(this.VB.B, out var format);
                A.UZE.B(num);
                return format;
            }
            set
            {
                int num = A.QAF.FG(this.VB.B, value);
                A.UZE.B(num);
            }
        }
    }
}
