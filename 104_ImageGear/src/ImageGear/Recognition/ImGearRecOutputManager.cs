/*
 * Controls how recognized pages become output for one settings handle. Format, code page, output
 * level, substitute symbols and plain-text layout are read and written straight through native
 * calls with no caching. It creates and opens ImGearRecDocument instances that share its handle,
 * converts documents with WriteDocument, and writes one or more pages as plain text to a file or
 * stream. The code page and format lists are built once here and fill themselves lazily on first
 * use.
 */
using ImageGear.Core;
using System;
using System.IO;
using System.Text;

namespace ImageGear.Recognition
{
    /// <summary>
    /// Exposes output settings, document creation and plain-text export for one recognition
    /// settings handle; every native call checks its return code through A.RecUtils.CheckError.
    /// </summary>
    public sealed class ImGearRecOutputManager : ImGearRecSettingsCollectionObjectBase
    {
        /// <summary>
        /// Settings handle used by the obsolete static ImGearRecDocument.Open and Create instead of
        /// a manager's own handle.
        /// </summary>
        internal static int N;
        private readonly ImGearRecognition recognition;
        private ImGearRecCodePageCollection codePages;
        private ImGearRecOutputFormatCollection formats;

        internal ImGearRecOutputManager(A.NativeHandle settings, ImGearRecognition recognition)
        {
            this.Handle = settings;
            this.recognition = recognition;
            this.codePages = new ImGearRecCodePageCollection();
            this.formats = new ImGearRecOutputFormatCollection();
            // Only when Asian OCR is licensed and general OCR is not does the constructor switch
            // the code page to a fixed name from the string table; with both licensed or neither,
            // the engine's current code page stays.
            if (!A.LicenseHelper.IsLicenseFeatureEnabled(ImGearRecLicenseFeature.AsianOcr))
                return;
            if (!A.LicenseHelper.IsLicenseFeatureEnabled(ImGearRecLicenseFeature.Ocr))
                this.CodePage = A.ABF.B(5336);
        }

        /// <summary>
        /// Same checks as the obsolete ImGearRecDocument.Open, but the document shares this
        /// manager's settings handle, so its save, page and close calls run under these settings.
        /// </summary>
        public ImGearRecDocument OpenDocument(string dataFilePath)
        {
            if (!A.LicenseHelper.IsLicenseFeatureEnabled(ImGearRecLicenseFeature.FormattedOutput))
                ImGearException.ThrowError(ImGearErrorCodes.IG_ERROR_LICENSE, A.ABF.B(5103), 0);
            if (dataFilePath == null)
                ImGearException.ThrowError(ImGearErrorCodes.INVALID_ARGUMENT, A.ABF.B(5196), 0);
            var document = new IntPtr();
            int num = A.NativeMethods.RecOpenDoc(this.Handle.Value, dataFilePath, out document);
            A.RecUtils.CheckError(num);
            return new ImGearRecDocument(this.Handle, document, dataFilePath, false);
        }

        public ImGearRecDocument CreateDocument(string dataFilePath)
        {
            if (!A.LicenseHelper.IsLicenseFeatureEnabled(ImGearRecLicenseFeature.FormattedOutput))
                ImGearException.ThrowError(ImGearErrorCodes.IG_ERROR_LICENSE, A.ABF.B(5103), 0);
            string dataFilePath1;
            bool createTempfile;
            // A null or empty path yields a temporary file that the document deletes when
            // released; a path given by the caller is never deleted by the document.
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
            int num = A.NativeMethods.RecCreateDoc(this.Handle.Value, dataFilePath1, out document, 0);
            A.RecUtils.CheckError(num);
            return new ImGearRecDocument(this.Handle, document, dataFilePath1, createTempfile);
        }

        public void WriteDocument(ImGearRecDocument document, string path)
        {
            // A null or already released document is ignored without error.
            if (document == null || document.R == IntPtr.Zero)
                return;
            ImGearLicense.E(true);
            try
            {
                // The recognition callback is on only for the conversion and is switched off in
                // finally even if CheckError throws. Locking the document object keeps two threads
                // from converting the same document at once through this method.
                this.recognition.SetCallback(true);
                lock (document)
                {
                    int num = A.NativeMethods.RecConvert2Doc(this.Handle.Value, document.R, path);
                    A.RecUtils.CheckError(num);
                }
            }
            finally
            {
                this.recognition.SetCallback(false);
            }
        }

        public char ConvertCodePageToUnicode(byte value)
        {
            // Converts one byte under the current code page; the count of one matches the single
            // byte passed by reference and the single char returned.
            uint count = 1;
            byte codePageByte = value;
            int num = A.NativeMethods.kRecConvertCodePage2Unicode(this.Handle.Value, ref codePageByte, ref count, out var characters);
            A.RecUtils.CheckError(num);
            return characters;
        }

        public byte ConvertUnicodeToCodePage(char value)
        {
            uint count = 1;
            int num = A.NativeMethods.kRecConvertUnicode2CodePage(this.Handle.Value, value, out var chars, ref count);
            A.RecUtils.CheckError(num);
            return chars;
        }

        public string Format
        {
            get
            {
                var stringBuilder = new StringBuilder(256);
                int num = A.NativeMethods.RecGetOutputFormat(this.Handle.Value, stringBuilder, stringBuilder.Capacity);
                A.RecUtils.CheckError(num);
                return stringBuilder.ToString();
            }
            set
            {
                // Names that the format collection's B flags are refused, so the formats hidden
                // from Formats cannot be chosen here.
                if (ImGearRecOutputFormatCollection.B(value))
                {
                    ImGearException.ThrowError(ImGearErrorCodes.INVALID_ARGUMENT, A.ABF.B(5285), 0);
                }
                else
                {
                    int num = A.NativeMethods.RecSetOutputFormat(this.Handle.Value, value);
                    A.RecUtils.CheckError(num);
                }
            }
        }

        public string CodePage
        {
            get
            {
                var stringBuilder = new StringBuilder(256);
                int num = A.NativeMethods.kRecGetCodePage(this.Handle.Value, stringBuilder, stringBuilder.Capacity);
                A.RecUtils.CheckError(num);
                return stringBuilder.ToString();
            }
            set
            {
                int num = A.NativeMethods.kRecSetCodePage(this.Handle.Value, value);
                A.RecUtils.CheckError(num);
            }
        }

        public ImGearRecOutputLevel Level
        {
            get
            {
                // AUTO is only a starting value; the native call's out parameter replaces it
                // before it is returned.
                ImGearRecOutputLevel imalevel = ImGearRecOutputLevel.AUTO;
                int num = A.NativeMethods.RecGetOutputLevel(this.Handle.Value, out imalevel);
                A.RecUtils.CheckError(num);
                return imalevel;
            }
            set
            {
                int num = A.NativeMethods.RecSetOutputLevel(this.Handle.Value, value);
                A.RecUtils.CheckError(num);
            }
        }

        public char MissingSymbol
        {
            get
            {
                int num = A.NativeMethods.kRecGetMissingSymbol(this.Handle.Value, out var missingSymbol);
                A.RecUtils.CheckError(num);
                return missingSymbol;
            }
            set
            {
                int num = A.NativeMethods.kRecSetMissingSymbol(this.Handle.Value, value);
                A.RecUtils.CheckError(num);
            }
        }

        public char RejectionSymbol
        {
            get
            {
                int num = A.NativeMethods.kRecGetRejectionSymbol(this.Handle.Value, out var rejectionSymbol);
                A.RecUtils.CheckError(num);
                return rejectionSymbol;
            }
            set
            {
                int num = A.NativeMethods.kRecSetRejectionSymbol(this.Handle.Value, value);
                A.RecUtils.CheckError(num);
            }
        }

        public string OutOfCodePageCharacters
        {
            get
            {
                var stringBuilder = new StringBuilder(256);
                int num = A.NativeMethods.kRecCheckCodePage(this.Handle.Value, stringBuilder, stringBuilder.Capacity);
                A.RecUtils.CheckError(num);
                return stringBuilder.ToString();
            }
        }

        public ImGearRecCodePageCollection CodePages => this.codePages;

        public ImGearRecOutputFormatCollection Formats => this.formats;

        public void WriteDirectText(ImGearRecPage page, string file)
        {
            ImGearLicense.E(true);
            // The page keeps ownership of its native handle here, unlike
            // ImGearRecDocument.InsertPage; the handle is only passed to the native writer.
            var numArray = new IntPtr[1] { page.EC };
            int num = A.NativeMethods.kRecConvert2DTXT(this.Handle.Value, numArray, numArray.Length, file);
            A.RecUtils.CheckError(num);
        }

        public void WriteDirectText(ImGearRecPage[] pages, string file)
        {
            ImGearLicense.E(true);
            // Handles are collected in array order and passed to the engine in that order.
            var numArray = new IntPtr[pages.Length];
            for (int index = 0; index < pages.Length; ++index)
                numArray[index] = pages[index].EC;
            int num = A.NativeMethods.kRecConvert2DTXT(this.Handle.Value, numArray, numArray.Length, file);
            A.RecUtils.CheckError(num);
        }

        public void WriteDirectText(ImGearRecPage page, Stream toStream)
        {
            ImGearLicense.E(true);
            var numArray = new IntPtr[1] { page.EC };
            // The native writer takes a file path, so the text goes to a randomly named file in
            // the temp folder and is then copied into the stream.
            string str = Path.GetTempPath() + Path.GetRandomFileName();
            try
            {
                int num1 = A.NativeMethods.kRecConvert2DTXT(this.Handle.Value, numArray, numArray.Length, str);
                A.RecUtils.CheckError(num1);
                int length = 4096;
                var buffer = new byte[length];
                using (FileStream fileStream = File.OpenRead(str))
                {
                    // The stream is sized to its current position plus the file length before
                    // copying, so it must support seeking and setting length, and any data past
                    // that point is cut off. For example, at position 100 with a 250-byte file the
                    // length becomes 350 and the text fills bytes 100 to 349 in 4096-byte reads.
                    toStream.SetLength(toStream.Position + fileStream.Length);
                    int count;
                    while ((count = fileStream.Read(buffer, 0, length)) > 0)
                        toStream.Write(buffer, 0, count);
                }
            }
            finally
            {
                // The temp file is removed whether or not conversion or copying failed; the Exists
                // check covers a failure before the engine created it.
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
            // Same temp-file route as the single-page stream overload, with all pages written into
            // one file first.
            string str = Path.GetTempPath() + Path.GetRandomFileName();
            try
            {
                int num1 = A.NativeMethods.kRecConvert2DTXT(this.Handle.Value, numArray, numArray.Length, str);
                A.RecUtils.CheckError(num1);
                int length = 4096;
                var buffer = new byte[length];
                using (FileStream fileStream = File.OpenRead(str))
                {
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
                int num = A.NativeMethods.kRecGetDTXTFormat(this.Handle.Value, out var format);
                A.RecUtils.CheckError(num);
                return format;
            }
            set
            {
                int num = A.NativeMethods.kRecSetDTXTFormat(this.Handle.Value, value);
                A.RecUtils.CheckError(num);
            }
        }
    }
}
