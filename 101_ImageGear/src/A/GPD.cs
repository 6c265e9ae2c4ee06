/*
 * Wraps a document handle from a native PDF library. The constructors create or open that handle,
 * and the instance methods pass it to native entry points for pages, layers, security data,
 * metadata, saving and PostScript output; each caught exception goes to RB. The static factories
 * either let the library open a file by its name or read a stream's bytes into memory first, and
 * other formats are run through ImGearPDF.GetDIBFromStream before opening. A second group of
 * methods turns a raster page into a PDF image: LS picks a pixel conversion, CreateColorSpace and
 * JS build the color space and filter parameters, CreateImage or CreateEncodedImage write the
 * pixels, and VT places the image on a page obtained from ST. The handle kept in C is read by the
 * instance wrappers, is zeroed when disposal releases it, and is set only briefly by
 * AuthorizeCallback while an open is in progress.
 */
using System;

namespace A
{
    /// <summary>
    /// Derives from ImGearPDFObject and overrides Dispose and PB. The handle returned by
    /// NativeCreate or by one of the open calls is stored in C, and almost every wrapper below
    /// passes C as the first argument of its native call.
    /// </summary>
    internal class GPD : ImageGear.Formats.PDF.ImGearPDFObject
    {
        /// <summary>
        /// Takes the release flag computed in DisposeDocument. It stays false when disposal was
        /// deferred because ZM reported more than one reference, so a later Dispose call repeats
        /// the reference check instead of being skipped.
        /// </summary>
        private bool isDisposed;

        /// <summary>
        /// Returns a count for the document handle and is read by GR; the other native declarations
        /// below follow the same pattern of taking the handle as their first argument.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("igPDF21nu.dll", EntryPoint = "CPDDoc_GetOCGsCount")]
        private static extern int NativeGetLayerCount(nint document);

        [System.Runtime.InteropServices.DllImport("igPDF21nu.dll", EntryPoint = "CPDDoc_GetHostEncoding")]
        private static extern int NativeGetHostEncoding();

        [System.Runtime.InteropServices.DllImport("igPDF21nu.dll", EntryPoint = "CPDDoc_GetRefCount")]
        private static extern int NativeGetRefCount(nint document);

        /// <summary>
        /// Starts as true, so HandleOpenFailure reports an authorization failure only after
        /// AuthorizeCallback has actually run during an open and set this flag to false.
        /// </summary>
        private bool isAuthorized = true;

        [System.Runtime.InteropServices.DllImport("igPDF21nu.dll", EntryPoint = "CPDDoc_GetPageCount")]
        private static extern int NativeGetPageCount(nint document);

        /// <summary>
        /// Must equal the character count of PasswordMarker, because StripPasswordMarker removes
        /// exactly this many characters at the position where the marker is found.
        /// </summary>
        private const int PasswordMarkerLength = 9;

        /// <summary>
        /// Searched for with ordinal comparison in the user and owner passwords read back from
        /// security data; only its first occurrence in a password is removed.
        /// </summary>
        private const string PasswordMarker = "(\u0457N^Nu\u0409Ad";

        [System.Runtime.InteropServices.DllImport("igPDF21nu.dll", EntryPoint = "CPDFDocument_GetFormat")]
        private static extern IMD NativeGetFormat(nint document);

        [System.Runtime.InteropServices.DllImport("igPDF21nu.dll", EntryPoint = "CPDDoc_GetCosDoc")]
        private static extern nint NativeGetCosDocument(nint document);

        [System.Runtime.InteropServices.DllImport("igPDF21nu.dll", EntryPoint = "CPDFDocument_Create")]
        private static extern nint NativeCreate();

        /// <summary>
        /// The byte array and its length are passed separately. The password is marshaled as an
        /// ANSI string and the callback as a function pointer, in the same way as in
        /// NativeOpenFile.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("igPDF21nu.dll", EntryPoint = "CPDFDocument_OpenBuffer")]
        private static extern nint NativeOpenBuffer(IMD format, byte[] buffer, int length,
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPStr)]
            string password,
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.FunctionPtr)] DPD
                authProc);

        [System.Runtime.InteropServices.DllImport("igPDF21nu.dll", EntryPoint = "CPDFDocument_OpenFileName")]
        private static extern nint NativeOpenFile(IMD format,
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPStr)]
            string fileName,
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPStr)]
            string password,
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.FunctionPtr)] DPD
                authProc);

        /// <summary>
        /// Holds the delegate handed to the native open calls. It is stored in a field rather than
        /// a local, so the delegate stays referenced from this instance after the constructor
        /// returns.
        /// </summary>
        private DPD authCallback;

        /// <summary>
        /// Receives a StringBuilder marshaled as an ANSI string together with its length, as
        /// prepared by YR.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("igPDF21nu.dll", EntryPoint = "CPDDoc_TranslateToHostEncoding")]
        private static extern int NativeTranslateToHostEncoding(
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPStr)]
            System.Text.StringBuilder text, int length);

        /// <summary>
        /// Creates an empty native document. Unlike the two opening constructors, it sets up no
        /// authorization callback. A zero handle raises error 27 inside the try block, so that
        /// error is caught together with any native failure and passed to RB.
        /// </summary>
        private GPD()
        {
            try
            {
                C = NativeCreate();
                if (C == IntPtr.Zero)
                {
                    ImageGear.Core.ImGearException.ThrowError((ImageGear.Core.ImGearErrorCodes)27, JRD.B(22867));
                }
            }
            catch (Exception ex)
            {
                RB(ex);
            }
        }

        /// <summary>
        /// Opens a document from an in-memory byte array. InitAuthCallback must run before the
        /// native call because the delegate is one of its arguments. A zero handle throws inside
        /// the try block; the catch then passes that exception to HandleOpenFailure, which throws
        /// the same message again while C is still zero, unless authorization failed first.
        /// </summary>
        private GPD(ImageGear.Formats.ImGearFormats format, byte[] buffer, string password)
        {
            InitAuthCallback();
            IMD nativeFormat = ToNativeFormat(format);
            try
            {
                C = NativeOpenBuffer(nativeFormat, buffer, buffer.Length, password, authCallback);
                if (C == IntPtr.Zero)
                {
                    ImageGear.Core.ImGearException.ThrowError((ImageGear.Core.ImGearErrorCodes)27, JRD.B(22914));
                }
            }
            catch (Exception ex)
            {
                HandleOpenFailure(ex);
            }
        }

        /// <summary>
        /// Opens a document by file name and password through the native library. Error handling
        /// matches the buffer constructor: a zero handle or a native exception both end in
        /// HandleOpenFailure.
        /// </summary>
        private GPD(ImageGear.Formats.ImGearFormats format, string fileName, string password)
        {
            InitAuthCallback();
            IMD nativeFormat = ToNativeFormat(format);
            try
            {
                C = NativeOpenFile(nativeFormat, fileName, password, authCallback);
                if (C == IntPtr.Zero)
                {
                    ImageGear.Core.ImGearException.ThrowError((ImageGear.Core.ImGearErrorCodes)27, JRD.B(22914));
                }
            }
            catch (Exception ex)
            {
                HandleOpenFailure(ex);
            }
        }

        /// <summary>
        /// Maps format 13 to IMD.B and format 15 to IMD.C; every other value becomes IMD.A. NR
        /// performs the reverse mapping, where IMD.A comes back as format 0, so a round trip keeps
        /// only 13 and 15.
        /// </summary>
        private static IMD ToNativeFormat(ImageGear.Formats.ImGearFormats format)
        {
            switch (format)
            {
                case (ImageGear.Formats.ImGearFormats)13:
                    return IMD.B;
                case (ImageGear.Formats.ImGearFormats)15:
                    return IMD.C;
                default:
                    return IMD.A;
            }
        }

        /// <summary>
        /// Chooses which error to raise after a failed open. A refused authorization takes priority
        /// and produces its own message. If the handle is still zero, the open-failed message is
        /// raised next. Only when a handle exists is the original exception handed to RB.
        /// </summary>
        private void HandleOpenFailure(Exception error)
        {
            if (!isAuthorized)
            {
                ImageGear.Core.ImGearException.ThrowError((ImageGear.Core.ImGearErrorCodes)27, JRD.B(22957));
            }
            if (C == IntPtr.Zero)
            {
                ImageGear.Core.ImGearException.ThrowError((ImageGear.Core.ImGearErrorCodes)27, JRD.B(22914));
            }
            RB(error);
        }

        /// <summary>
        /// Reads a count from the native document through NativeGetLayerCount. If the native call
        /// throws and RB returns, the getter returns 0.
        /// </summary>
        public int GR
        {
            get
            {
                int count = 0;
                try
                {
                    count = NativeGetLayerCount(C);
                }
                catch (Exception ex)
                {
                    RB(ex);
                }
                return count;
            }
        }

        /// <summary>
        /// Static, so it needs no open document; it returns whatever integer the native
        /// host-encoding query gives.
        /// </summary>
        public static int IR
        {
            get { return NativeGetHostEncoding(); }
        }

        /// <summary>
        /// Skips the native query when C is zero and returns 0 in that case. DisposeDocument relies
        /// on this value: a result above 1 defers releasing the handle.
        /// </summary>
        public int ZM
        {
            get
            {
                int count = 0;
                try
                {
                    if (C != IntPtr.Zero)
                    {
                        count = NativeGetRefCount(C);
                    }
                }
                catch (Exception ex)
                {
                    RB(ex);
                }
                return count;
            }
        }

        /// <summary>
        /// Returns the page count, or 0 if the native call throws and RB returns. RT, ST and TT
        /// read this property to check and map page indexes.
        /// </summary>
        public int LR
        {
            get
            {
                int count = 0;
                try
                {
                    count = NativeGetPageCount(C);
                }
                catch (Exception ex)
                {
                    RB(ex);
                }
                return count;
            }
        }

        /// <summary>
        /// Maps the native format back: IMD.B gives 13, IMD.C gives 15, and anything else leaves
        /// the initial 0.
        /// </summary>
        public ImageGear.Formats.ImGearFormats NR
        {
            get
            {
                ImageGear.Formats.ImGearFormats format = 0;
                try
                {
                    switch (NativeGetFormat(C))
                    {
                        case IMD.B:
                            format = (ImageGear.Formats.ImGearFormats)13;
                            break;
                        case IMD.C:
                            format = (ImageGear.Formats.ImGearFormats)15;
                            break;
                    }
                }
                catch (Exception ex)
                {
                    RB(ex);
                }
                return format;
            }
        }

        /// <summary>
        /// Returns IntPtr.Zero if the native call throws and RB returns; otherwise it returns the
        /// pointer from NativeGetCosDocument unchanged.
        /// </summary>
        internal nint PR
        {
            get
            {
                nint cosDocument = IntPtr.Zero;
                try
                {
                    cosDocument = NativeGetCosDocument(C);
                }
                catch (Exception ex)
                {
                    RB(ex);
                }
                return cosDocument;
            }
        }

        /// <summary>
        /// Registers a callback with the library. The client data argument is always passed as
        /// IntPtr.Zero by AS.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("igPDF21nu.dll", EntryPoint = "CPDFDocument_RegisterAuthProc")]
        private static extern void NativeRegisterAuthProc(
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.FunctionPtr)]
            DPD authProc, nint clientData);

        [System.Runtime.InteropServices.DllImport("igPDF21nu.dll", EntryPoint = "CPDFDocument_ConvertTextToPaths")]
        private static extern int NativeConvertTextToPaths(nint document);

        [System.Runtime.InteropServices.DllImport("igPDF21nu.dll", EntryPoint = "CPDFDocument_Delete")]
        private static extern void NativeDelete(nint document);

        [System.Runtime.InteropServices.DllImport("igPDF21nu.dll", EntryPoint = "CPDDoc_GetBookmarkRoot")]
        private static extern nint NativeGetBookmarkRoot(nint document);

        [System.Runtime.InteropServices.DllImport("igPDF21nu.dll", EntryPoint = "CPDDoc_GetSecurityData")]
        private static extern nint NativeGetSecurityData(nint document);

        [System.Runtime.InteropServices.DllImport("igPDF21nu.dll", EntryPoint = "CPDDoc_GetNewCryptHandler")]
        private static extern nint NativeGetNewCryptHandler(nint document);

        [System.Runtime.InteropServices.DllImport("igPDF21nu.dll", EntryPoint = "CPDDoc_GetNewSecurityData")]
        private static extern nint NativeGetNewSecurityData(nint document);

        [System.Runtime.InteropServices.DllImport("igPDF21nu.dll", EntryPoint = "CPDDoc_GetNewSecurityInfo")]
        private static extern ImageGear.Formats.PDF.ImGearPDFSecurityInfoFlags NativeGetNewSecurityInfo(nint document);

        [System.Runtime.InteropServices.DllImport("igPDF21nu.dll", EntryPoint = "CPDDoc_SetNewCryptHandler")]
        private static extern ImageGear.Formats.PDF.ImGearPDFSecurityInfoFlags NativeSetNewCryptHandler(nint document, nint cryptHandler, nint reserved);

        [System.Runtime.InteropServices.DllImport("igPDF21nu.dll", EntryPoint = "CPDDoc_SetNewSecurityData")]
        private static extern ImageGear.Formats.PDF.ImGearPDFSecurityInfoFlags NativeSetNewSecurityData(nint document,
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPStruct)]
            ImageGear.Formats.PDF.ImGearPDFSecurityData securityData);

        /// <summary>
        /// Factory for an empty document through the parameterless constructor.
        /// </summary>
        public static GPD YD()
        {
            return new GPD();
        }

        /// <summary>
        /// Binds AuthorizeCallback to a new DPD delegate and keeps it in authCallback. This must
        /// happen before either native open call receives the delegate.
        /// </summary>
        private void InitAuthCallback()
        {
            authCallback = new DPD(AuthorizeCallback);
        }

        /// <summary>
        /// Opens a file and chooses a loader from the value that ImGearPDF.V returns for it. Value
        /// 13 opens the file as PDF using the password parameter of filter 13. Value 15 converts
        /// the file with four parameters read from filter 15. Any other value returns null without
        /// opening anything.
        /// </summary>
        public static GPD SR(string fileName)
        {
            GPD document;
            // The FileStream stays open, shared for reading only, while the chosen loader runs.
            // The loaders reopen the file by its name, and the stream is closed after the switch.
            using (System.IO.FileStream stream = new System.IO.FileStream(fileName, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read))
            {
                ImageGear.Formats.ImGearMetadataFormats format = ImageGear.Formats.PDF.ImGearPDF.V(FH.ZB(stream));
                switch (format)
                {
                    case (ImageGear.Formats.ImGearMetadataFormats)13:
                        ImageGear.Formats.IImGearFormat pdfFilter = ImageGear.Formats.ImGearFileFormats.Filters.Get((ImageGear.Formats.ImGearFormats)13);
                        // The parameter values are cast directly to string, int and bool, so each
                        // filter parameter must already hold a value of that type.
                        string password = (string)pdfFilter.Parameters.GetByName(JRD.B(429)).Value;
                        document = TR(stream, password);
                        break;
                    case (ImageGear.Formats.ImGearMetadataFormats)15:
                        ImageGear.Formats.IImGearFormat psFilter = ImageGear.Formats.ImGearFileFormats.Filters.Get((ImageGear.Formats.ImGearFormats)15);
                        int width = (int)psFilter.Parameters.GetByName(JRD.B(638)).Value;
                        int height = (int)psFilter.Parameters.GetByName(JRD.B(649)).Value;
                        string settings = (string)psFilter.Parameters.GetByName(JRD.B(662)).Value;
                        bool option = (bool)psFilter.Parameters.GetByName(JRD.B(691)).Value;
                        document = VR(stream, width, height, settings, option);
                        break;
                    default:
                        document = null;
                        break;
                }
            }
            return document;
        }

        /// <summary>
        /// Uses only stream.Name; the native library opens the file itself, so the stream's current
        /// position and contents are not read here.
        /// </summary>
        public static GPD TR(System.IO.FileStream stream, string password)
        {
            return new GPD((ImageGear.Formats.ImGearFormats)13, stream.Name, password);
        }

        /// <summary>
        /// Returns false for any stream that is not a FileStream. Otherwise it checks that the same
        /// file can be opened a second time for reading with ReadWrite sharing, and closes the
        /// probe right away. Any exception from the probe open yields false.
        /// </summary>
        private static bool CanOpenForRead(System.IO.Stream stream)
        {
            if (!(stream is System.IO.FileStream))
            {
                return false;
            }
            System.IO.FileStream probe;
            try
            {
                probe = new System.IO.FileStream(((System.IO.FileStream)stream).Name, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.ReadWrite);
            }
            catch (Exception)
            {
                return false;
            }
            probe.Close();
            return true;
        }

        /// <summary>
        /// Routes to OpenFromStream with format 13, so the stream's bytes are copied into memory
        /// and opened through NativeOpenBuffer.
        /// </summary>
        public static GPD TR(FH stream, string password)
        {
            return OpenFromStream(stream, (ImageGear.Formats.ImGearFormats)13, password);
        }

        /// <summary>
        /// Reads everything from the current position onward into a byte array and opens it as a
        /// document of the given format. Returns null when that span is empty. The finally block
        /// moves the stream back to the position it had on entry, even when opening fails.
        /// </summary>
        private static GPD OpenFromStream(FH stream, ImageGear.Formats.ImGearFormats format, string password)
        {
            GPD document = null;
            long position = 0L;
            try
            {
                position = stream.PB;
                // After this SB call, PB minus the saved position gives the number of bytes to
                // read; for example, a saved position of 100 and a new PB of 1100 give a length of
                // 1000.
                stream.SB(0L, (EZ)2);
                int length = (int)(stream.PB - position);
                // A zero or negative length skips the native open entirely, so the method returns
                // null for an empty remainder.
                if (length > 0)
                {
                    // Moves back to the saved position so that VB fills the buffer starting from
                    // where the caller left the stream.
                    stream.SB(position, (EZ)0);
                    byte[] buffer = new byte[length];
                    stream.VB(buffer, 0, length);
                    document = new GPD(format, buffer, password);
                }
            }
            finally
            {
                // Runs on both success and failure. If PB threw before position was set, the
                // stream is moved to 0 instead.
                stream.SB(position, (EZ)0);
            }
            return document;
        }

        /// <summary>
        /// Converts the file named by the stream with GetDIBFromStream, then opens the file name
        /// that call returns as format 15 with an empty password.
        /// </summary>
        public static GPD VR(System.IO.FileStream stream, int width, int height, string settings, bool option)
        {
            string convertedFile = ImageGear.Formats.PDF.ImGearPDF.GetDIBFromStream(stream.Name, width, height, settings, option);
            return new GPD((ImageGear.Formats.ImGearFormats)15, convertedFile, "");
        }

        /// <summary>
        /// Prefers converting by file name when OB is a FileStream whose file passes
        /// CanOpenForRead. If that conversion or open throws, the exception is dropped and the
        /// stream's contents are converted instead.
        /// </summary>
        public static GPD VR(FH stream, int width, int height, string settings, bool option)
        {
            System.IO.FileStream fileStream = stream.OB as System.IO.FileStream;
            if (fileStream != null && CanOpenForRead(stream.OB))
            {
                try
                {
                    string convertedFile = ImageGear.Formats.PDF.ImGearPDF.GetDIBFromStream(fileStream.Name, width, height, settings, option);
                    return new GPD((ImageGear.Formats.ImGearFormats)15, convertedFile, "");
                }
                catch (Exception)
                {
                    // Fall back to converting the stream contents.
                }
            }
            // Fallback path: the stream is wrapped in ImGearReadFile, the conversion's File is
            // taken, and OpenFromStream reads it into memory as format 15 with an empty password.
            FH converted = ImageGear.Formats.PDF.ImGearPDF.GetDIBFromStream(new ImageGear.Core.ImGearReadFile(stream), width, height, settings, option).File;
            return OpenFromStream(converted, (ImageGear.Formats.ImGearFormats)15, "");
        }

        /// <summary>
        /// Copies text into a StringBuilder and passes it to the native translation call along with
        /// its length; the method returns nothing to the caller.
        /// </summary>
        public static void YR(string text)
        {
            System.Text.StringBuilder buffer = new System.Text.StringBuilder(text);
            NativeTranslateToHostEncoding(buffer, buffer.Length);
        }

        /// <summary>
        /// Passes the caller's delegate to the native registration with zero client data. Nothing
        /// in this class keeps a reference to that delegate.
        /// </summary>
        public void AS(DPD authProc)
        {
            try
            {
                NativeRegisterAuthProc(authProc, IntPtr.Zero);
            }
            catch (Exception ex)
            {
                RB(ex);
            }
        }

        /// <summary>
        /// Finalizer path: calls DisposeDocument with false, so neither base.Dispose nor PB runs;
        /// at most, C is cleared.
        /// </summary>
        ~GPD()
        {
            DisposeDocument(false);
        }

        /// <summary>
        /// Runs the managed disposal path and then suppresses finalization, even when
        /// DisposeDocument has only deferred the release.
        /// </summary>
        public override void Dispose()
        {
            DisposeDocument(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Decides whether this instance gives up its handle. If ZM reports more than one
        /// reference, release is false: when disposing, PB is called instead of base.Dispose, C is
        /// kept, and isDisposed stays false. Otherwise base.Dispose runs (when disposing), C is
        /// zeroed and isDisposed becomes true. An instance that is already disposed keeps
        /// isDisposed true, because release stays at its initial true value.
        /// </summary>
        private void DisposeDocument(bool disposing)
        {
            bool release = true;
            if (!isDisposed)
            {
                // ZM queries the native reference count while C is non-zero; after C has been
                // cleared it returns 0, so release stays true.
                if (ZM > 1)
                {
                    release = false;
                }
                if (disposing)
                {
                    if (release)
                    {
                        base.Dispose();
                    }
                    else
                    {
                        // PB calls NativeDelete on the handle that C still holds; C itself is left
                        // unchanged on this path.
                        PB();
                    }
                }
                if (release)
                {
                    // Cleared only when releasing, so later wrappers pass a zero handle rather
                    // than one that was already handed back.
                    C = IntPtr.Zero;
                }
            }
            isDisposed = release;
        }

        /// <summary>
        /// Invokes the native text-to-paths conversion on the whole document; the integer it
        /// returns is not used.
        /// </summary>
        internal void CS()
        {
            try
            {
                NativeConvertTextToPaths(C);
            }
            catch (Exception ex)
            {
                RB(ex);
            }
        }

        /// <summary>
        /// Overrides the base hook with a direct NativeDelete of C. DisposeDocument calls it when
        /// other references remain.
        /// </summary>
        internal override void PB()
        {
            try
            {
                NativeDelete(C);
            }
            catch (Exception ex)
            {
                RB(ex);
            }
        }

        /// <summary>
        /// Removes the first occurrence of the marker and leaves the rest of the string intact. For
        /// example, "ab" followed by the marker and then "cd" (13 characters) becomes "abcd".
        /// Strings shorter than the marker length cannot contain it and are returned unchanged.
        /// </summary>
        private static string StripPasswordMarker(string password)
        {
            if (password.Length >= PasswordMarkerLength)
            {
                int index = password.IndexOf(PasswordMarker, StringComparison.Ordinal);
                if (index >= 0)
                {
                    return password.Remove(index, PasswordMarkerLength);
                }
            }
            return password;
        }

        /// <summary>
        /// A null structure is left as null; otherwise both password fields are rewritten in place
        /// through StripPasswordMarker.
        /// </summary>
        private void StripPasswordMarkers(ref ImageGear.Formats.PDF.ImGearPDFSecurityData securityData)
        {
            if (securityData == null)
            {
                return;
            }
            securityData.UserPW = StripPasswordMarker(securityData.UserPW);
            securityData.OwnerPW = StripPasswordMarker(securityData.OwnerPW);
        }

        /// <summary>
        /// Builds the PDF color space matching the converted pixel depth reported by OP.N for
        /// conversion.C. Depths from 1 to 8 become either a plain space (atom 936) or, when a
        /// palette is present, an indexed space over base atom 957. Depth 24 uses atom 957 and
        /// depth 32 uses atom 976. Any other depth raises error 9. The dib parameter is not read.
        /// </summary>
        private ImageGear.Formats.PDF.ImGearPDEColorSpace CreateColorSpace(ImageGear.Core.ImGearDIB dib, FX conversion)
        {
            ImageGear.Formats.PDF.ImGearPDEColorSpace colorSpace = null;
            ImageGear.Formats.PDF.ImGearPDEColorSpace baseColorSpace = null;
            bool indexed = false;
            try
            {
                ImageGear.Core.ImGearRGBQuad[] palette = conversion.B.B;
                int bitDepth = OP.N(conversion.C);
                switch (bitDepth)
                {
                    case 1:
                    case 2:
                    case 3:
                    case 4:
                    case 5:
                    case 6:
                    case 7:
                    case 8:
                        // A null palette, or one that EL.E accepts, means no lookup table is
                        // built, and the non-indexed atom 936 is used for that depth.
                        if (palette == null || EL.E(palette))
                        {
                            colorSpace = new ImageGear.Formats.PDF.ImGearPDEColorSpace(new ImageGear.Formats.PDF.ImGearPDFAtom(JRD.B(936)));
                            break;
                        }
                        // Only the base space is created here; the indexed space that wraps it is
                        // built after the switch.
                        indexed = true;
                        baseColorSpace = new ImageGear.Formats.PDF.ImGearPDEColorSpace(new ImageGear.Formats.PDF.ImGearPDFAtom(JRD.B(957)));
                        break;
                    case 24:
                        colorSpace = new ImageGear.Formats.PDF.ImGearPDEColorSpace(new ImageGear.Formats.PDF.ImGearPDFAtom(JRD.B(957)));
                        break;
                    case 32:
                        colorSpace = new ImageGear.Formats.PDF.ImGearPDEColorSpace(new ImageGear.Formats.PDF.ImGearPDFAtom(JRD.B(976)));
                        break;
                    default:
                        ImageGear.Core.ImGearException.ThrowError((ImageGear.Core.ImGearErrorCodes)9);
                        break;
                }
                // The lookup table takes three bytes per entry, in red, green and blue order. For
                // example, if EL.C returns 16 for the depth, LookUp gets 48 bytes and HiVal is 15.
                // The palette must have at least as many entries as EL.C returns.
                if (indexed)
                {
                    int entryCount = EL.C(bitDepth);
                    ImageGear.Formats.PDF.ImGearPDEColorDataIndexed indexedData = new ImageGear.Formats.PDF.ImGearPDEColorDataIndexed();
                    indexedData.BaseColorSpace = baseColorSpace;
                    indexedData.HiVal = entryCount - 1;
                    indexedData.LookUp = new byte[entryCount * 3];
                    for (int entry = 0; entry < entryCount; entry++)
                    {
                        indexedData.LookUp[entry * 3] = palette[entry].Red;
                        indexedData.LookUp[entry * 3 + 1] = palette[entry].Green;
                        indexedData.LookUp[entry * 3 + 2] = palette[entry].Blue;
                    }
                    // The resulting color space carries atom 1047; CreateImage, OS and
                    // CreateEncodedImage test for that same name to set the INDEXED flag.
                    colorSpace = new ImageGear.Formats.PDF.ImGearPDEColorSpace(new ImageGear.Formats.PDF.ImGearPDFAtom(JRD.B(1047)), indexedData);
                }
            }
            finally
            {
                // The base space is disposed on every path, including after it has been attached
                // to indexedData. The caller owns only the returned color space and must dispose
                // it.
                if (baseColorSpace != null)
                {
                    baseColorSpace.Dispose();
                }
            }
            return colorSpace;
        }

        /// <summary>
        /// Converts the JPEG filter's quality parameter into a factor on two curves that meet at
        /// quality 75. Below 75 it uses a logarithmic curve: quality 1 gives 25, quality 50 gives
        /// about 2.839, and quality 75 gives 0.54234. From 75 upward it falls linearly from 0.54234
        /// to about 0.00833 at quality 100. Higher quality therefore means a smaller factor.
        /// </summary>
        private double GetJpegQualityFactor()
        {
            int quality = (int)ImageGear.Formats.ImGearFileFormats.Filters.Get((ImageGear.Formats.ImGearFormats)46).Parameters.GetByName(JRD.B(22196)).Value;
            double factor;
            if (quality < 75)
            {
                factor = -24.45766 / Math.Log(75d) * Math.Log(quality) + 25d;
            }
            else
            {
                factor = (quality - 75d) * -0.5340066666666667 / 25d + 0.54234;
            }
            return factor;
        }

        /// <summary>
        /// Writes three integers into positions 0, 1 and 2 of the array, so the array must have
        /// been created with room for three entries.
        /// </summary>
        private static void PutSamplingFactors(ImageGear.Formats.PDF.ImGearPDFBasArray factors, int first, int second, int third)
        {
            factors.PutInt(0, false, first);
            factors.PutInt(1, false, second);
            factors.PutInt(2, false, third);
        }

        /// <summary>
        /// Called twice by JS. The first call passes null arrays only to learn the counts, which
        /// are always 3. The second call fills both arrays according to the JPEG filter's
        /// decimation parameter. A decimation value not listed leaves the arrays as created. For
        /// example, value 4 gives horizontal factors 2,2,2 and vertical factors 2,1,1.
        /// </summary>
        private void FillJpegSamplingFactors(ImageGear.Formats.PDF.ImGearPDFBasArray horizontal, ref uint horizontalCount, ImageGear.Formats.PDF.ImGearPDFBasArray vertical, ref uint verticalCount)
        {
            ImageGear.Formats.JPG.ImGearDecimationTypes decimation = (ImageGear.Formats.JPG.ImGearDecimationTypes)ImageGear.Formats.ImGearFileFormats.Filters.Get((ImageGear.Formats.ImGearFormats)46).Parameters.GetByName(JRD.B(22211)).Value;
            if (horizontal != null && vertical != null)
            {
                switch (decimation)
                {
                    case (ImageGear.Formats.JPG.ImGearDecimationTypes)0:
                        PutSamplingFactors(horizontal, 1, 1, 1);
                        PutSamplingFactors(vertical, 1, 1, 1);
                        break;
                    case (ImageGear.Formats.JPG.ImGearDecimationTypes)1:
                        PutSamplingFactors(horizontal, 2, 1, 1);
                        PutSamplingFactors(vertical, 1, 1, 1);
                        break;
                    case (ImageGear.Formats.JPG.ImGearDecimationTypes)2:
                        PutSamplingFactors(horizontal, 1, 1, 1);
                        PutSamplingFactors(vertical, 2, 1, 1);
                        break;
                    case (ImageGear.Formats.JPG.ImGearDecimationTypes)3:
                        PutSamplingFactors(horizontal, 2, 1, 1);
                        PutSamplingFactors(vertical, 2, 1, 1);
                        break;
                    case (ImageGear.Formats.JPG.ImGearDecimationTypes)4:
                        PutSamplingFactors(horizontal, 2, 2, 2);
                        PutSamplingFactors(vertical, 2, 1, 1);
                        break;
                    case (ImageGear.Formats.JPG.ImGearDecimationTypes)5:
                        PutSamplingFactors(horizontal, 4, 1, 1);
                        PutSamplingFactors(vertical, 2, 1, 1);
                        break;
                    case (ImageGear.Formats.JPG.ImGearDecimationTypes)6:
                        PutSamplingFactors(horizontal, 2, 1, 1);
                        PutSamplingFactors(vertical, 4, 1, 1);
                        break;
                    case (ImageGear.Formats.JPG.ImGearDecimationTypes)7:
                        PutSamplingFactors(horizontal, 4, 1, 1);
                        PutSamplingFactors(vertical, 1, 1, 1);
                        break;
                    case (ImageGear.Formats.JPG.ImGearDecimationTypes)8:
                        PutSamplingFactors(horizontal, 1, 1, 1);
                        PutSamplingFactors(vertical, 4, 1, 1);
                        break;
                    case (ImageGear.Formats.JPG.ImGearDecimationTypes)9:
                        PutSamplingFactors(horizontal, 4, 2, 2);
                        PutSamplingFactors(vertical, 1, 1, 1);
                        break;
                    case (ImageGear.Formats.JPG.ImGearDecimationTypes)10:
                        PutSamplingFactors(horizontal, 1, 1, 1);
                        PutSamplingFactors(vertical, 4, 2, 2);
                        break;
                    case (ImageGear.Formats.JPG.ImGearDecimationTypes)11:
                        PutSamplingFactors(horizontal, 4, 2, 2);
                        PutSamplingFactors(vertical, 4, 2, 2);
                        break;
                }
            }
            // Set whether or not the arrays were filled, which lets the first call size the arrays
            // before they exist.
            horizontalCount = 3u;
            verticalCount = 3u;
        }

        /// <summary>
        /// Creates a two-entry dictionary owned by this document that holds the given first integer
        /// and the column count, using the keys of atoms 22269 and 22272.
        /// </summary>
        private ImageGear.Formats.PDF.ImGearPDFBasDict CreateFaxParameters(int k, int columns)
        {
            ImageGear.Formats.PDF.ImGearPDFBasDict parameters = new ImageGear.Formats.PDF.ImGearPDFBasDict(this, false, 2u);
            parameters.PutInt(new ImageGear.Formats.PDF.ImGearPDFAtom(JRD.B(22269)), false, k);
            parameters.PutInt(new ImageGear.Formats.PDF.ImGearPDFAtom(JRD.B(22272)), false, columns);
            return parameters;
        }

        /// <summary>
        /// Fills filterSpec with a filter name and, for some compressions, a parameter dictionary,
        /// and returns that dictionary so the caller can dispose it later. Compressions 3, 4 and 5
        /// share one filter name and differ only in the first integer passed to
        /// CreateFaxParameters. Compressions 7 and 11 build larger dictionaries. Compressions 8, 9
        /// and 10 set a name with no parameters, and any other value leaves the name untouched.
        /// </summary>
        internal ImageGear.Formats.PDF.ImGearPDFBasDict JS(ref ImageGear.Formats.PDF.ImGearPDEFilterSpec filterSpec, ImageGear.Formats.ImGearCompressions compression, ImageGear.Core.ImGearDIB dib, int colorComponents)
        {
            ImageGear.Formats.PDF.ImGearPDFBasDict parameters = null;
            uint horizontalCount = 0u;
            uint verticalCount = 0u;
            switch (compression)
            {
                // Compressions 3, 5 and 4 pass 0, 4 and -1 respectively as the first integer, and
                // the image width as the column count.
                case (ImageGear.Formats.ImGearCompressions)3:
                    filterSpec.Name = new ImageGear.Formats.PDF.ImGearPDFAtom(JRD.B(22240));
                    parameters = CreateFaxParameters(0, dib.Width);
                    break;
                case (ImageGear.Formats.ImGearCompressions)5:
                    filterSpec.Name = new ImageGear.Formats.PDF.ImGearPDFAtom(JRD.B(22240));
                    parameters = CreateFaxParameters(4, dib.Width);
                    break;
                case (ImageGear.Formats.ImGearCompressions)4:
                    filterSpec.Name = new ImageGear.Formats.PDF.ImGearPDFAtom(JRD.B(22240));
                    parameters = CreateFaxParameters(-1, dib.Width);
                    break;
                // The six-entry dictionary holds the width, height, component count, the quality
                // factor converted to fixed point, and the two three-entry sampling arrays.
                case (ImageGear.Formats.ImGearCompressions)7:
                    filterSpec.Name = new ImageGear.Formats.PDF.ImGearPDFAtom(JRD.B(22102));
                    parameters = new ImageGear.Formats.PDF.ImGearPDFBasDict(this, false, 6u);
                    parameters.PutInt(new ImageGear.Formats.PDF.ImGearPDFAtom(JRD.B(22272)), false, dib.Width);
                    parameters.PutInt(new ImageGear.Formats.PDF.ImGearPDFAtom(JRD.B(22287)), false, dib.Height);
                    parameters.PutInt(new ImageGear.Formats.PDF.ImGearPDFAtom(JRD.B(22296)), false, colorComponents);
                    parameters.PutFixed(new ImageGear.Formats.PDF.ImGearPDFAtom(JRD.B(22309)), false, ImageGear.Formats.PDF.ImGearPDF.DoubleToFixed(GetJpegQualityFactor()));
                    // Passing null arrays makes this first call only report the array sizes, which
                    // are then used to create the arrays filled by the second call.
                    FillJpegSamplingFactors(null, ref horizontalCount, null, ref verticalCount);
                    ImageGear.Formats.PDF.ImGearPDFBasArray horizontalSampling = new ImageGear.Formats.PDF.ImGearPDFBasArray(this, false, horizontalCount);
                    ImageGear.Formats.PDF.ImGearPDFBasArray verticalSampling = new ImageGear.Formats.PDF.ImGearPDFBasArray(this, false, verticalCount);
                    FillJpegSamplingFactors(horizontalSampling, ref horizontalCount, verticalSampling, ref verticalCount);
                    parameters.Put(new ImageGear.Formats.PDF.ImGearPDFAtom(JRD.B(22324)), horizontalSampling);
                    parameters.Put(new ImageGear.Formats.PDF.ImGearPDFAtom(JRD.B(22341)), verticalSampling);
                    break;
                // Compressions 10, 9 and 8 only name a filter; parameters stays null, so both
                // parameter slots are cleared below.
                case (ImageGear.Formats.ImGearCompressions)10:
                    filterSpec.Name = new ImageGear.Formats.PDF.ImGearPDFAtom(JRD.B(22079));
                    break;
                case (ImageGear.Formats.ImGearCompressions)11:
                    filterSpec.Name = new ImageGear.Formats.PDF.ImGearPDFAtom(JRD.B(22121));
                    // Compression 11 records the image width and height under atoms 638 and 649,
                    // the same names SR uses to read the conversion filter's width and height.
                    parameters = new ImageGear.Formats.PDF.ImGearPDFBasDict(this, false, 2u);
                    parameters.PutInt(new ImageGear.Formats.PDF.ImGearPDFAtom(JRD.B(638)), false, dib.Width);
                    parameters.PutInt(new ImageGear.Formats.PDF.ImGearPDFAtom(JRD.B(649)), false, dib.Height);
                    break;
                case (ImageGear.Formats.ImGearCompressions)9:
                    filterSpec.Name = new ImageGear.Formats.PDF.ImGearPDFAtom(JRD.B(22060));
                    break;
                case (ImageGear.Formats.ImGearCompressions)8:
                    filterSpec.Name = new ImageGear.Formats.PDF.ImGearPDFAtom(JRD.B(22358));
                    break;
            }
            // The same dictionary object is placed in both slots, so disposing the returned value
            // affects both.
            filterSpec.DecodeParams = parameters;
            filterSpec.EncodeParams = parameters;
            return parameters;
        }

        /// <summary>
        /// Adds no parameters: ASCII_85 and ASCII_HEX each get their own filter name, any other
        /// encoding leaves the name as it was, and both parameter slots are always set to null.
        /// </summary>
        private void SetTextEncodingFilter(ref ImageGear.Formats.PDF.ImGearPDEFilterSpec filterSpec, ImageGear.Formats.PDF.ImGearPDFTextEncoding encoding)
        {
            switch (encoding)
            {
                case ImageGear.Formats.PDF.ImGearPDFTextEncoding.ASCII_85:
                    filterSpec.Name = new ImageGear.Formats.PDF.ImGearPDFAtom(JRD.B(22169));
                    break;
                case ImageGear.Formats.PDF.ImGearPDFTextEncoding.ASCII_HEX:
                    filterSpec.Name = new ImageGear.Formats.PDF.ImGearPDFAtom(JRD.B(22140));
                    break;
            }
            filterSpec.DecodeParams = null;
            filterSpec.EncodeParams = null;
        }

        /// <summary>
        /// Builds the list of acceptable pixel formats for the given compression and asks ACB.U to
        /// pick a conversion for the page, with the requested color space forced through the save
        /// options. For example, compression 7 allows (3,8), (1,8), (9,8) and (2,8); compression 9
        /// allows (3,1), (3,4), (3,8) and (2,8); compressions 3, 4 and 5 allow only (3,1). Any
        /// other compression allows (3,1) through (3,8) plus (1,8), (9,8), (2,8) and (2,16).
        /// </summary>
        internal FX LS(ImageGear.Core.ImGearPage page, bool option, ImageGear.Core.ImGearColorSpaceIDs colorSpace, ImageGear.Formats.ImGearCompressions compression)
        {
            System.Collections.ArrayList targets = new System.Collections.ArrayList();
            switch (compression)
            {
                case (ImageGear.Formats.ImGearCompressions)1:
                case (ImageGear.Formats.ImGearCompressions)7:
                case (ImageGear.Formats.ImGearCompressions)8:
                case (ImageGear.Formats.ImGearCompressions)9:
                case (ImageGear.Formats.ImGearCompressions)10:
                case (ImageGear.Formats.ImGearCompressions)11:
                    // Compression 7 skips the two smaller entries for color space 3, so its list
                    // begins at (3,8).
                    if (compression != (ImageGear.Formats.ImGearCompressions)7)
                    {
                        targets.Add(new MX((ImageGear.Core.ImGearColorSpaceIDs)3, 1, 0, (object)null));
                        targets.Add(new MX((ImageGear.Core.ImGearColorSpaceIDs)3, 4, 0, (object)null));
                    }
                    targets.Add(new MX((ImageGear.Core.ImGearColorSpaceIDs)3, 8, 0, (object)null));
                    // Compression 9 leaves out the entries for color spaces 1 and 9.
                    if (compression != (ImageGear.Formats.ImGearCompressions)9)
                    {
                        targets.Add(new MX((ImageGear.Core.ImGearColorSpaceIDs)1, 8, 0, (object)null));
                        targets.Add(new MX((ImageGear.Core.ImGearColorSpaceIDs)9, 8, 0, (object)null));
                    }
                    targets.Add(new MX((ImageGear.Core.ImGearColorSpaceIDs)2, 8, 0, (object)null));
                    break;
                case (ImageGear.Formats.ImGearCompressions)3:
                case (ImageGear.Formats.ImGearCompressions)4:
                case (ImageGear.Formats.ImGearCompressions)5:
                    targets.Add(new MX((ImageGear.Core.ImGearColorSpaceIDs)3, 1, 0, (object)null));
                    break;
                default:
                    for (int bits = 1; bits <= 8; bits++)
                    {
                        targets.Add(new MX((ImageGear.Core.ImGearColorSpaceIDs)3, bits, 0, (object)null));
                    }
                    targets.Add(new MX((ImageGear.Core.ImGearColorSpaceIDs)1, 8, 0, (object)null));
                    targets.Add(new MX((ImageGear.Core.ImGearColorSpaceIDs)9, 8, 0, (object)null));
                    targets.Add(new MX((ImageGear.Core.ImGearColorSpaceIDs)2, 8, 0, (object)null));
                    targets.Add(new MX((ImageGear.Core.ImGearColorSpaceIDs)2, 16, 0, (object)null));
                    break;
            }
            // ForceColorspace is assigned on the object obtained from ImGearSaveOptions.H before
            // ACB.U receives it.
            ImageGear.Formats.ImGearSaveOptions options = ImageGear.Formats.ImGearSaveOptions.H;
            options.ForceColorspace = colorSpace;
            return ACB.U(page, targets, options, option, true);
        }

        /// <summary>
        /// Offers a single target, color space 2 with 8, for the alpha copy built in
        /// CreateSoftMask, and calls the four-argument ACB.U without forced save settings.
        /// </summary>
        private FX CreateMaskConversion(ImageGear.Core.ImGearPage page, bool option)
        {
            System.Collections.ArrayList targets = new System.Collections.ArrayList();
            targets.Add(new MX((ImageGear.Core.ImGearColorSpaceIDs)2, 8, 0, (object)null));
            return ACB.U(page, targets, ImageGear.Formats.ImGearSaveOptions.H, option);
        }

        /// <summary>
        /// Returns the byte length of one row. Depths 9 to 16 are rounded to 16 bits per pixel;
        /// other depths use their own width. For example, width 100 gives 13 bytes at depth 1, 200
        /// bytes at depth 12 and 300 bytes at depth 24.
        /// </summary>
        private static int GetRowLength(int width, int bitDepth)
        {
            if (bitDepth >= 9 && bitDepth <= 16)
            {
                return (width * 16 + 7) / 8;
            }
            return (width * bitDepth + 7) / 8;
        }

        /// <summary>
        /// Depths 1 to 7 pass through unchanged and depth 16 stays 16; every other depth, including
        /// 8, 12, 24 and 32, is reported as 8.
        /// </summary>
        private static int GetBitsPerComponent(int bitDepth)
        {
            if (bitDepth >= 1 && bitDepth <= 7)
            {
                return bitDepth;
            }
            return bitDepth == 16 ? 16 : 8;
        }

        /// <summary>
        /// Pulls each row through conversion.K and copies rowLength bytes into one reusable buffer
        /// before handing it to writer.FC. When WN.H returns 0 for conversion.C, the row content is
        /// an int array. When conversion.C has the single entry 4, WN.FB receives twice the row
        /// length. Otherwise the bytes are copied directly from the row's offset.
        /// </summary>
        private static void WriteRows(XLD writer, ImageGear.Core.ImGearDIB dib, FX conversion, int rowLength)
        {
            byte[] row = new byte[rowLength];
            for (int y = 0; y < dib.Height; y++)
            {
                ImageGear.Core.ImGearArrayRef source = conversion.K.Invoke(dib, y, conversion);
                if (WN.H(conversion.C) == 0)
                {
                    WN.S((int[])source.Content, row, 0, rowLength);
                }
                else if (conversion.C.Length == 1 && conversion.C[0] == 4)
                {
                    // Receives rowLength * 2 as its count while still filling the rowLength-sized
                    // buffer.
                    WN.FB((byte[])source.Content, source.Offset, row, 0, rowLength * 2);
                }
                else
                {
                    // The source content is cast to byte[] and copied starting at its Offset, so
                    // the converter may return a row that sits inside a larger array.
                    Array.Copy((byte[])source.Content, source.Offset, row, 0, rowLength);
                }
                writer.FC(row);
            }
        }

        /// <summary>
        /// Builds a matrix that scales the unit image square to the page size, with no rotation and
        /// no offset. For example, width 200 with scaleX 0.5 gives A = IntToFixed(100). The
        /// products are truncated to int before conversion to fixed point.
        /// </summary>
        private static ImageGear.Formats.PDF.ImGearPDFFixedMatrix CreateScaleMatrix(int width, int height, double scaleX, double scaleY)
        {
            ImageGear.Formats.PDF.ImGearPDFFixedMatrix matrix = new ImageGear.Formats.PDF.ImGearPDFFixedMatrix();
            matrix.A = ImageGear.Formats.PDF.ImGearPDF.IntToFixed((int)(width * scaleX));
            matrix.D = ImageGear.Formats.PDF.ImGearPDF.IntToFixed((int)(height * scaleY));
            matrix.B = matrix.C = 0;
            matrix.H = ImageGear.Formats.PDF.ImGearPDF.IntToFixed(0);
            matrix.V = ImageGear.Formats.PDF.ImGearPDF.IntToFixed(0);
            return matrix;
        }

        /// <summary>
        /// Cleans up in a fixed order: NC and then LC are called with the entry, the entry is
        /// disposed, and finally the storage. A null storage skips everything, including the entry;
        /// a null entry skips straight to disposing the storage.
        /// </summary>
        private static void ReleaseStorage(YLD storage, ZLD entry)
        {
            if (storage != null)
            {
                if (entry != null)
                {
                    storage.NC(entry);
                    storage.LC(entry);
                    entry.Dispose();
                }
                storage.Dispose();
            }
        }

        /// <summary>
        /// Writes the converted rows into a new storage entry, wraps the writer in a PDF stream and
        /// builds a decoded image from it using the caller's color space and filters. The stream,
        /// writer and storage are disposed in finally on every path, while the image is returned to
        /// the caller, who disposes it.
        /// </summary>
        private ImageGear.Formats.PDF.ImGearPDEImage CreateImage(ImageGear.Core.ImGearDIB dib, FX conversion, double scaleX, double scaleY, ImageGear.Formats.PDF.ImGearPDEColorSpace colorSpace, ImageGear.Formats.PDF.ImGearPDEFilterArray filters)
        {
            ImageGear.Formats.PDF.ImGearPDEImage image = null;
            ImageGear.Formats.PDF.ImGearPDEImageAttrs attributes = new ImageGear.Formats.PDF.ImGearPDEImageAttrs();
            XLD writer = null;
            YLD storage = null;
            ZLD entry = null;
            ImageGear.Formats.PDF.ImGearPDFStream stream = null;
            try
            {
                storage = new YLD();
                entry = storage.JC(null);
                writer = new XLD(storage, entry, (KMD)7);
                int bitDepth = OP.N(conversion.C);
                WriteRows(writer, dib, conversion, GetRowLength(dib.Width, bitDepth));
                // BC(0) is called after the last row and before the writer is wrapped in the PDF
                // stream.
                writer.BC(0);
                stream = new ImageGear.Formats.PDF.ImGearPDFStream(writer, (ushort)0);
                attributes.Flags = ImageGear.Formats.PDF.ImGearPDEImageAttrFlags.EXTERNAL;
                // Atom 1047 is the name CreateColorSpace gives indexed spaces, so the INDEXED flag
                // follows the palette decision made there.
                if (colorSpace.Name.String == JRD.B(1047))
                {
                    attributes.Flags |= ImageGear.Formats.PDF.ImGearPDEImageAttrFlags.INDEXED;
                }
                attributes.Width = dib.Width;
                attributes.Height = dib.Height;
                attributes.BitsPerComponent = GetBitsPerComponent(bitDepth);
                ImageGear.Formats.PDF.ImGearPDFFixedMatrix matrix = CreateScaleMatrix(dib.Width, dib.Height, scaleX, scaleY);
                image = new ImageGear.Formats.PDF.ImGearPDEImage(attributes, matrix, ImageGear.Formats.PDF.ImGearPDEImageDataFlags.DECODED, colorSpace, (ImageGear.Formats.PDF.ImGearPDEColorValue)null, filters, stream, (byte[])null);
            }
            finally
            {
                if (stream != null)
                {
                    stream.Dispose();
                }
                if (writer != null)
                {
                    writer.Dispose();
                }
                ReleaseStorage(storage, entry);
            }
            return image;
        }

        /// <summary>
        /// Like CreateImage, but it takes its placement matrix from the caller and builds its own
        /// color space and a single compression filter through JS. Both the color space and the
        /// parameter dictionary from JS are disposed in finally, after the image has been created.
        /// </summary>
        internal ImageGear.Formats.PDF.ImGearPDEImage OS(ImageGear.Core.ImGearDIB dib, FX conversion, ImageGear.Formats.PDF.ImGearPDFFixedMatrix matrix, ImageGear.Formats.ImGearCompressions compression)
        {
            ImageGear.Formats.PDF.ImGearPDEImage image = null;
            ImageGear.Formats.PDF.ImGearPDEImageAttrs attributes = new ImageGear.Formats.PDF.ImGearPDEImageAttrs();
            XLD writer = null;
            YLD storage = null;
            ZLD entry = null;
            ImageGear.Formats.PDF.ImGearPDFStream stream = null;
            ImageGear.Formats.PDF.ImGearPDEColorSpace colorSpace = null;
            ImageGear.Formats.PDF.ImGearPDFBasDict decodeParameters = null;
            try
            {
                storage = new YLD();
                entry = storage.JC(null);
                writer = new XLD(storage, entry, (KMD)7);
                int bitDepth = OP.N(conversion.C);
                WriteRows(writer, dib, conversion, GetRowLength(dib.Width, bitDepth));
                writer.BC(0);
                stream = new ImageGear.Formats.PDF.ImGearPDFStream(writer, (ushort)0);
                attributes.Flags = ImageGear.Formats.PDF.ImGearPDEImageAttrFlags.EXTERNAL;
                colorSpace = CreateColorSpace(dib, conversion);
                if (colorSpace.Name.String == JRD.B(1047))
                {
                    attributes.Flags |= ImageGear.Formats.PDF.ImGearPDEImageAttrFlags.INDEXED;
                }
                attributes.Width = dib.Width;
                attributes.Height = dib.Height;
                attributes.BitsPerComponent = GetBitsPerComponent(bitDepth);
                ImageGear.Formats.PDF.ImGearPDEFilterArray filters = new ImageGear.Formats.PDF.ImGearPDEFilterArray();
                ImageGear.Formats.PDF.ImGearPDEFilterSpec filterSpec = new ImageGear.Formats.PDF.ImGearPDEFilterSpec();
                // The component count comes from the color space built just above, so
                // CreateColorSpace must run before JS here.
                decodeParameters = JS(ref filterSpec, compression, dib, colorSpace.ColorComponents);
                filters.AddSpec(filterSpec);
                image = new ImageGear.Formats.PDF.ImGearPDEImage(attributes, matrix, ImageGear.Formats.PDF.ImGearPDEImageDataFlags.DECODED, colorSpace, (ImageGear.Formats.PDF.ImGearPDEColorValue)null, filters, stream, (byte[])null);
            }
            finally
            {
                if (decodeParameters != null)
                {
                    decodeParameters.Dispose();
                }
                if (colorSpace != null)
                {
                    colorSpace.Dispose();
                }
                if (stream != null)
                {
                    stream.Dispose();
                }
                if (writer != null)
                {
                    writer.Dispose();
                }
                ReleaseStorage(storage, entry);
            }
            return image;
        }

        /// <summary>
        /// Stores the page as a complete encoded file rather than as raw rows, for compression 11.
        /// The page is cloned, color-converted with conversion.A when conversion.F is set, and
        /// saved as format 45 into an FH; those bytes become the image stream. Width, height and
        /// depth are read from the converted clone rather than from the original page.
        /// </summary>
        private ImageGear.Formats.PDF.ImGearPDEImage CreateEncodedImage(ImageGear.Core.ImGearPage page, FX conversion, double scaleX, double scaleY, ImageGear.Formats.PDF.ImGearPDEColorSpace colorSpace, ImageGear.Formats.PDF.ImGearPDEFilterArray filters)
        {
            ImageGear.Formats.PDF.ImGearPDEImage image = null;
            ImageGear.Formats.PDF.ImGearPDEImageAttrs attributes = new ImageGear.Formats.PDF.ImGearPDEImageAttrs();
            XLD writer = null;
            YLD storage = null;
            ZLD entry = null;
            ImageGear.Formats.PDF.ImGearPDFStream stream = null;
            try
            {
                ImageGear.Core.ImGearRasterPage raster = page.Clone() as ImageGear.Core.ImGearRasterPage;
                if (conversion.F != null)
                {
                    ImageGear.Processing.ImGearRasterProcessing.ConvertColorSpace(raster, conversion.A);
                }
                // The encoded bytes are produced by SavePage through the OB of this FH; SB(0,
                // (EZ)0) is then called on it before writer.FC receives it.
                FH encoded = FH.DC();
                ImageGear.Formats.ImGearFileFormats.SavePage((ImageGear.Core.ImGearPage)raster, encoded.OB, 0, (ImageGear.Formats.ImGearSavingModes)0, (ImageGear.Formats.ImGearSavingFormats)45);
                encoded.SB(0L, (EZ)0);
                storage = new YLD();
                entry = storage.JC(null);
                writer = new XLD(storage, entry, (KMD)7);
                writer.FC(encoded);
                writer.BC(0);
                stream = new ImageGear.Formats.PDF.ImGearPDFStream(writer, (ushort)0);
                attributes.Flags = ImageGear.Formats.PDF.ImGearPDEImageAttrFlags.EXTERNAL;
                if (colorSpace.Name.String == JRD.B(1047))
                {
                    attributes.Flags |= ImageGear.Formats.PDF.ImGearPDEImageAttrFlags.INDEXED;
                }
                attributes.Width = raster.DIB.Width;
                attributes.Height = raster.DIB.Height;
                attributes.BitsPerComponent = GetBitsPerComponent(raster.DIB.BitDepth);
                ImageGear.Formats.PDF.ImGearPDFFixedMatrix matrix = CreateScaleMatrix(raster.DIB.Width, raster.DIB.Height, scaleX, scaleY);
                // Marked ENCODED and given encoded.QB as its data length, unlike the decoded
                // images from CreateImage and OS.
                image = new ImageGear.Formats.PDF.ImGearPDEImage(attributes, matrix, ImageGear.Formats.PDF.ImGearPDEImageDataFlags.ENCODED, colorSpace, (ImageGear.Formats.PDF.ImGearPDEColorValue)null, filters, stream, (byte[])null, (int)encoded.QB);
                ImageGear.Formats.PDF.ImGearPDFBasDict dictionary = image.GetDictionary();
                // Removes the entries under atoms 14547 and 22389 from the image dictionary after
                // construction.
                dictionary.Remove(new ImageGear.Formats.PDF.ImGearPDFAtom(JRD.B(14547)));
                dictionary.Remove(new ImageGear.Formats.PDF.ImGearPDFAtom(JRD.B(22389)));
            }
            finally
            {
                if (stream != null)
                {
                    stream.Dispose();
                }
                if (writer != null)
                {
                    writer.Dispose();
                }
                ReleaseStorage(storage, entry);
            }
            return image;
        }

        /// <summary>
        /// Returns null when the document has no bookmark root handle, or when the native call
        /// throws and RB returns.
        /// </summary>
        public ImageGear.Formats.PDF.ImGearPDFBookmark QS()
        {
            ImageGear.Formats.PDF.ImGearPDFBookmark bookmark = null;
            try
            {
                nint handle = NativeGetBookmarkRoot(C);
                if (handle != IntPtr.Zero)
                {
                    bookmark = new ImageGear.Formats.PDF.ImGearPDFBookmark(handle);
                }
            }
            catch (Exception ex)
            {
                RB(ex);
            }
            return bookmark;
        }

        /// <summary>
        /// Copies the native structure into a managed ImGearPDFSecurityData and strips the password
        /// marker from both passwords before returning it. A zero handle yields null.
        /// </summary>
        public ImageGear.Formats.PDF.ImGearPDFSecurityData SS()
        {
            ImageGear.Formats.PDF.ImGearPDFSecurityData securityData = null;
            try
            {
                nint handle = NativeGetSecurityData(C);
                if (handle != IntPtr.Zero)
                {
                    securityData = (ImageGear.Formats.PDF.ImGearPDFSecurityData)System.Runtime.InteropServices.Marshal.PtrToStructure(handle, typeof(ImageGear.Formats.PDF.ImGearPDFSecurityData));
                    StripPasswordMarkers(ref securityData);
                }
            }
            catch (Exception ex)
            {
                RB(ex);
            }
            return securityData;
        }

        /// <summary>
        /// Wraps a non-zero handle in a new atom; a zero handle gives null.
        /// </summary>
        public ImageGear.Formats.PDF.ImGearPDFAtom US()
        {
            ImageGear.Formats.PDF.ImGearPDFAtom cryptHandler = null;
            try
            {
                nint handle = NativeGetNewCryptHandler(C);
                if (handle != IntPtr.Zero)
                {
                    cryptHandler = new ImageGear.Formats.PDF.ImGearPDFAtom(handle);
                }
            }
            catch (Exception ex)
            {
                RB(ex);
            }
            return cryptHandler;
        }

        /// <summary>
        /// Same as SS, but reads the new security data that has been set on the document instead of
        /// the current data.
        /// </summary>
        public ImageGear.Formats.PDF.ImGearPDFSecurityData WS()
        {
            ImageGear.Formats.PDF.ImGearPDFSecurityData securityData = null;
            try
            {
                nint handle = NativeGetNewSecurityData(C);
                if (handle != IntPtr.Zero)
                {
                    securityData = (ImageGear.Formats.PDF.ImGearPDFSecurityData)System.Runtime.InteropServices.Marshal.PtrToStructure(handle, typeof(ImageGear.Formats.PDF.ImGearPDFSecurityData));
                    StripPasswordMarkers(ref securityData);
                }
            }
            catch (Exception ex)
            {
                RB(ex);
            }
            return securityData;
        }

        /// <summary>
        /// Returns 0 if the native call throws and RB returns.
        /// </summary>
        public ImageGear.Formats.PDF.ImGearPDFSecurityInfoFlags YS()
        {
            ImageGear.Formats.PDF.ImGearPDFSecurityInfoFlags flags = 0;
            try
            {
                flags = NativeGetNewSecurityInfo(C);
            }
            catch (Exception ex)
            {
                RB(ex);
            }
            return flags;
        }

        /// <summary>
        /// Passes the atom's C and a zero reserved pointer; the flags returned by the native call
        /// are discarded.
        /// </summary>
        public void AT(ImageGear.Formats.PDF.ImGearPDFAtom cryptHandler)
        {
            try
            {
                NativeSetNewCryptHandler(C, cryptHandler.C, IntPtr.Zero);
            }
            catch (Exception ex)
            {
                RB(ex);
            }
        }

        /// <summary>
        /// The structure is marshaled by reference for the call; its passwords are sent as given,
        /// without the marker handling used when reading.
        /// </summary>
        public void CT(ImageGear.Formats.PDF.ImGearPDFSecurityData securityData)
        {
            try
            {
                NativeSetNewSecurityData(C, securityData);
            }
            catch (Exception ex)
            {
                RB(ex);
            }
        }

        /// <summary>
        /// Returns null for a zero handle, which lets callers probe indexes without an exception.
        /// </summary>
        public ImageGear.Formats.PDF.ImGearPDFLayer ET(int index)
        {
            ImageGear.Formats.PDF.ImGearPDFLayer layer = null;
            try
            {
                nint handle = NativeGetLayer(C, index);
                if (handle != IntPtr.Zero)
                {
                    layer = new ImageGear.Formats.PDF.ImGearPDFLayer(handle);
                }
            }
            catch (Exception ex)
            {
                RB(ex);
            }
            return layer;
        }

        public ImageGear.Formats.PDF.ImGearPDFLayer GT(string name)
        {
            ImageGear.Formats.PDF.ImGearPDFLayer layer = null;
            try
            {
                layer = ImageGear.Formats.PDF.ImGearPDFLayer.FromName(this, name);
            }
            catch (Exception ex)
            {
                RB(ex);
            }
            return layer;
        }

        /// <summary>
        /// Runs outside a try block, so any exception from Remove reaches the caller without going
        /// through RB.
        /// </summary>
        public void HT(ImageGear.Formats.PDF.ImGearPDFLayer layer)
        {
            layer.Remove();
        }

        public ImageGear.Formats.PDF.ImGearPDFDictionary IT(ImageGear.Formats.PDF.ImGearPDFLayer[] layers, ImageGear.Formats.PDF.ImGearPDFOCMDVisPolicy policy)
        {
            return ImageGear.Formats.PDF.ImGearPDFDictionary.FromLayers(this, layers, policy);
        }

        /// <summary>
        /// The value's length is passed alongside the value itself, so a null value throws before
        /// the native call and is handed to RB.
        /// </summary>
        public void JT(string key, string value)
        {
            try
            {
                NativeSetInfo(C, key, value, value.Length);
            }
            catch (Exception ex)
            {
                RB(ex);
            }
        }

        /// <summary>
        /// Uses two native calls: the first, with a zero pointer, returns the length needed; the
        /// second fills a StringBuilder whose capacity is that length.
        /// </summary>
        public string LT(string key)
        {
            System.Text.StringBuilder value = null;
            try
            {
                int length = NativeGetInfo(C, key, IntPtr.Zero, 0);
                value = new System.Text.StringBuilder(length);
                NativeGetInfo(C, key, value, value.Capacity);
            }
            catch (Exception ex)
            {
                RB(ex);
            }
            return value.ToString();
        }

        /// <summary>
        /// Uses the same two-call pattern as LT, but reads raw bytes. The bytes are then decoded
        /// either as UTF-16 big-endian or through PdfDocEncoding. A null or empty result gives
        /// string.Empty.
        /// </summary>
        internal string NT(string key)
        {
            byte[] data = null;
            try
            {
                int length = NativeGetInfoNonXmp(C, key, IntPtr.Zero, 0);
                data = new byte[length];
                NativeGetInfoNonXmp(C, key, data, length);
            }
            catch (Exception ex)
            {
                RB(ex);
            }
            char[] terminator = new char[] { '\0' };
            if (data != null && data.Length > 0)
            {
                // Requires more than two bytes and the leading UTF-16 big-endian byte order mark
                // 0xFE 0xFF.
                if (data.Length > 2 && data[0] == 254 && data[1] == 255)
                {
                    // Skips the two mark bytes and the last byte; for example, 9 bytes decode
                    // bytes 2 to 7, which is three characters.
                    return System.Text.Encoding.BigEndianUnicode.GetString(data, 2, data.Length - 3);
                }
                // Without the mark, each byte is mapped through the table and trailing null
                // characters are trimmed.
                return PdfDocEncoding.GetString(data).TrimEnd(terminator);
            }
            return string.Empty;
        }

        /// <summary>
        /// Returns false if the native call throws and RB returns.
        /// </summary>
        public bool PT(string fileName)
        {
            bool same = false;
            try
            {
                same = NativeIsSame(C, fileName);
            }
            catch (Exception ex)
            {
                RB(ex);
            }
            return same;
        }

        /// <summary>
        /// Accepts only indexes from 0 to LR - 1; anything else raises error 3 before QPD.ZV is
        /// reached.
        /// </summary>
        public QPD RT(int pageIndex)
        {
            if (pageIndex < 0 || pageIndex >= LR)
            {
                ImageGear.Core.ImGearException.ThrowError((ImageGear.Core.ImGearErrorCodes)3);
            }
            return QPD.ZV(this, pageIndex);
        }

        /// <summary>
        /// Turns a one-based position into the index passed to QPD.YD and converts the bounds to a
        /// fixed-point media box. With LR = 5, position 3 becomes 2, positions 0 and below become
        /// -1, and -2 or any value of 5 or more becomes 4, the last page.
        /// </summary>
        public QPD ST(int pageIndex, ImageGear.Core.IImGearRectangle bounds)
        {
            ImageGear.Formats.PDF.ImGearPDFFixedRect mediaBox = new ImageGear.Formats.PDF.ImGearPDFFixedRect();
            if (pageIndex == -2 || pageIndex >= LR)
            {
                pageIndex = LR - 1;
            }
            else if (pageIndex < 1)
            {
                pageIndex = -1;
            }
            else
            {
                pageIndex--;
            }
            mediaBox.Top = ImageGear.Formats.PDF.ImGearPDF.IntToFixed(bounds.Top);
            mediaBox.Left = ImageGear.Formats.PDF.ImGearPDF.IntToFixed(bounds.Left);
            mediaBox.Right = ImageGear.Formats.PDF.ImGearPDF.IntToFixed(bounds.Right);
            mediaBox.Bottom = ImageGear.Formats.PDF.ImGearPDF.IntToFixed(bounds.Bottom);
            return QPD.YD(this, pageIndex, mediaBox);
        }

        /// <summary>
        /// Inserts the first page of page.NV at a one-based position. The special values -2 and -1
        /// pass through unchanged, 0 and below become -1, LR or more becomes -2, and other values
        /// are decremented. An empty document is handled separately below.
        /// </summary>
        public void TT(int pageIndex, QPD page)
        {
            ImageGear.Formats.PDF.ImGearPDFFixedRect mediaBox = new ImageGear.Formats.PDF.ImGearPDFFixedRect();
            mediaBox.Left = 0;
            mediaBox.Top = 0;
            mediaBox.Right = 1;
            mediaBox.Bottom = 1;
            if (LR > 0)
            {
                if (pageIndex != -2 && pageIndex != -1)
                {
                    if (pageIndex >= LR)
                    {
                        pageIndex = -2;
                    }
                    else if (pageIndex < 1)
                    {
                        pageIndex = -1;
                    }
                    else
                    {
                        pageIndex--;
                    }
                }
                // IU copies one page, starting at page.MV of the source document page.NV, with
                // options 0.
                IU(pageIndex, page.NV, page.MV, 1, 0);
                return;
            }
            // With no pages yet, a one-by-one placeholder page is created at -1 and disposed, so
            // that the document has a page at index 0 when KU replaces it with the source page.
            QPD placeholder = QPD.YD(this, -1, mediaBox);
            placeholder.Dispose();
            KU(0, page.NV, page.MV, 1, true);
        }

        /// <summary>
        /// Rasterizes the vector page and passes the raster to VT with the same arguments.
        /// </summary>
        internal void UT(int pageIndex, KYD vectorPage, ImageGear.Formats.ImGearCompressions compression, ImageGear.Formats.PDF.ImGearPDFTextEncoding encoding, bool useSize, int width, int height, ImageGear.Core.ImGearColorSpaceIDs colorSpace)
        {
            ImageGear.Core.ImGearRasterPage raster = ((ImageGear.Core.ImGearVectorPage)vectorPage).Rasterize();
            VT(pageIndex, raster, compression, encoding, useSize, width, height, colorSpace);
        }

        /// <summary>
        /// Raises error 3 for compression 11 when the conversion targets color space 3 at depth 1,
        /// 4 or 8 but has no palette. VT and CreateSoftMask call it before any image is built.
        /// </summary>
        private static void EnsurePalette(ImageGear.Formats.ImGearCompressions compression, FX conversion)
        {
            if (compression == (ImageGear.Formats.ImGearCompressions)11 && conversion.A.Value == (ImageGear.Core.ImGearColorSpaceIDs)3)
            {
                if ((conversion.C[0] == 1 || conversion.C[0] == 4 || conversion.C[0] == 8) && conversion.B.B == null)
                {
                    ImageGear.Core.ImGearException.ThrowError((ImageGear.Core.ImGearErrorCodes)3, JRD.B(22521));
                }
            }
        }

        /// <summary>
        /// Adds a raster page to the document as one full-page image. It first works out the page
        /// size, picks a pixel conversion, builds the color space and filter chains, creates the
        /// image and an optional soft mask, places them on a page from ST, then disposes everything
        /// it created and copies the page metadata.
        /// </summary>
        public void VT(int pageIndex, ImageGear.Core.ImGearPage page, ImageGear.Formats.ImGearCompressions compression, ImageGear.Formats.PDF.ImGearPDFTextEncoding encoding, bool useSize, int width, int height, ImageGear.Core.ImGearColorSpaceIDs colorSpace)
        {
            ImageGear.Core.ImGearRectangle bounds = new ImageGear.Core.ImGearRectangle();
            ImageGear.Formats.PDF.ImGearPDFBasDict decodeParameters = null;
            // An explicit size is used only when useSize is set and both dimensions are positive;
            // the page then spans from 0 to width horizontally and from 0 to height vertically.
            if (useSize && width > 0 && height > 0)
            {
                bounds.Left = 0;
                bounds.Right = width;
                bounds.Top = height;
                bounds.Bottom = 0;
            }
            else
            {
                bounds.Left = 0;
                // Each side is scaled by ImGearPDF.L divided by the DIB's I() or J() value when
                // that value is positive; for example, Width 600 with L of 72 and I() of 300 gives
                // 144. Otherwise the pixel count is used unchanged.
                if (page.DIB.I() > 0)
                {
                    bounds.Right = page.DIB.Width * ImageGear.Formats.PDF.ImGearPDF.L / page.DIB.I();
                }
                else
                {
                    bounds.Right = page.DIB.Width;
                }
                if (page.DIB.J() > 0)
                {
                    bounds.Top = page.DIB.Height * ImageGear.Formats.PDF.ImGearPDF.L / page.DIB.J();
                }
                else
                {
                    bounds.Top = page.DIB.Height;
                }
                bounds.Bottom = 0;
                // Caps the larger side at 14400 and keeps the aspect ratio; for example, 28800 by
                // 7200 scales by 0.5 to 14400 by 3600.
                if (Math.Max(bounds.Right, bounds.Top) > 14400)
                {
                    double scale = 14400d / Math.Max(bounds.Right, bounds.Top);
                    bounds.Right = (int)(scale * bounds.Right);
                    bounds.Top = (int)(scale * bounds.Top);
                }
            }
            // The conversion is disposed when the using block ends, after every image built from
            // it has been created and disposed.
            using (FX conversion = LS(page, true, colorSpace, compression))
            {
                if (conversion == null)
                {
                    ImageGear.Core.ImGearException.ThrowError((ImageGear.Core.ImGearErrorCodes)21, JRD.B(22422), 13);
                }
                EnsurePalette(compression, conversion);
                QPD pdfPage = ST(pageIndex, bounds);
                ImageGear.Formats.PDF.ImGearPDEContent content = pdfPage.WZ();
                ImageGear.Formats.PDF.ImGearPDEColorSpace pdfColorSpace = CreateColorSpace(page.DIB, conversion);
                ImageGear.Formats.PDF.ImGearPDEFilterArray imageFilters = new ImageGear.Formats.PDF.ImGearPDEFilterArray();
                ImageGear.Formats.PDF.ImGearPDEFilterArray maskFilters = new ImageGear.Formats.PDF.ImGearPDEFilterArray();
                // The text-encoding filter goes first and is added to both chains, so the image
                // and the soft mask share the same encoding step.
                if (encoding != ImageGear.Formats.PDF.ImGearPDFTextEncoding.NONE)
                {
                    ImageGear.Formats.PDF.ImGearPDEFilterSpec encodingSpec = new ImageGear.Formats.PDF.ImGearPDEFilterSpec();
                    SetTextEncodingFilter(ref encodingSpec, encoding);
                    imageFilters.AddSpec(encodingSpec);
                    maskFilters.AddSpec(encodingSpec);
                }
                // Compression 1 adds no compression filter to the image chain; any other value
                // adds the filter chosen by JS after the encoding filter.
                if (compression != (ImageGear.Formats.ImGearCompressions)1)
                {
                    ImageGear.Formats.PDF.ImGearPDEFilterSpec compressionSpec = new ImageGear.Formats.PDF.ImGearPDEFilterSpec();
                    decodeParameters = JS(ref compressionSpec, compression, page.DIB, pdfColorSpace.ColorComponents);
                    imageFilters.AddSpec(compressionSpec);
                }
                // Scale factors relate page units to pixels; for example, bounds of 100 by 50 over
                // a 200 by 100 DIB give 0.5 on both axes.
                double scaleX = (double)bounds.Right / page.DIB.Width;
                double scaleY = (double)bounds.Top / page.DIB.Height;
                ImageGear.Formats.PDF.ImGearPDEImage image;
                // Compression 11 writes the page as an encoded file; every other compression
                // writes raw converted rows.
                if (compression == (ImageGear.Formats.ImGearCompressions)11)
                {
                    image = CreateEncodedImage(page, conversion, scaleX, scaleY, pdfColorSpace, imageFilters);
                }
                else
                {
                    image = CreateImage(page.DIB, conversion, scaleX, scaleY, pdfColorSpace, imageFilters);
                }
                ImageGear.Formats.PDF.ImGearPDEImage softMask = CreateSoftMask(page, compression, scaleX, scaleY, maskFilters);
                if (softMask != null)
                {
                    image.SetSoftMask(softMask);
                }
                // The image is added to the page content, then YZ is called on the page, and only
                // after that are the mask, image, parameters and color space disposed.
                content.AddElement(2147483646, image);
                pdfPage.YZ();
                if (softMask != null)
                {
                    softMask.Dispose();
                }
                image.Dispose();
                if (decodeParameters != null)
                {
                    decodeParameters.Dispose();
                }
                pdfColorSpace.Dispose();
                // AAB runs before GW receives the page metadata, and content and the page are
                // disposed afterwards, followed by the page's NV if it is set.
                pdfPage.AAB();
                pdfPage.GW((object)page.Metadata, null);
                content.Dispose();
                pdfPage.Dispose();
                if (pdfPage.NV != null)
                {
                    pdfPage.NV.Dispose();
                }
            }
        }

        /// <summary>
        /// Builds a soft mask only when the page's color space contains alpha; otherwise it returns
        /// null. The alpha channel is copied into its own raster page, converted to the single mask
        /// target, and written with a compression from GetSoftMaskCompression appended to the mask
        /// filter chain.
        /// </summary>
        private ImageGear.Formats.PDF.ImGearPDEImage CreateSoftMask(ImageGear.Core.ImGearPage page, ImageGear.Formats.ImGearCompressions compression, double scaleX, double scaleY, ImageGear.Formats.PDF.ImGearPDEFilterArray filters)
        {
            ImageGear.Formats.PDF.ImGearPDEImage softMask = null;
            ImageGear.Core.ImGearColorSpace colorSpace = page.DIB.ColorSpace;
            if (colorSpace.ContainsAlpha)
            {
                int alphaIndex = page.DIB.ColorSpace.AlphaIndex;
                ImageGear.Core.ImGearRasterPage alphaPage = ImageGear.Processing.ImGearRasterProcessing.CreateChannelCopy((ImageGear.Core.ImGearRasterPage)page, alphaIndex);
                FX conversion = CreateMaskConversion(alphaPage, true);
                EnsurePalette(compression, conversion);
                ImageGear.Formats.PDF.ImGearPDEColorSpace maskColorSpace = CreateColorSpace(alphaPage.DIB, conversion);
                try
                {
                    ImageGear.Formats.PDF.ImGearPDEFilterSpec filterSpec = new ImageGear.Formats.PDF.ImGearPDEFilterSpec();
                    // The mask's compression filter is appended after any encoding filter VT has
                    // already added to this chain.
                    JS(ref filterSpec, GetSoftMaskCompression(compression), alphaPage.DIB, maskColorSpace.ColorComponents);
                    filters.AddSpec(filterSpec);
                    softMask = CreateImage(alphaPage.DIB, conversion, scaleX, scaleY, maskColorSpace, filters);
                }
                finally
                {
                    // The mask color space and conversion are disposed in finally, whether or not
                    // CreateImage succeeds.
                    if (maskColorSpace != null)
                    {
                        maskColorSpace.Dispose();
                    }
                    if (conversion != null)
                    {
                        conversion.Dispose();
                    }
                }
            }
            return softMask;
        }

        /// <summary>
        /// Keeps compressions 8 and 10 and replaces any other value with 10; for example, 7 or 1
        /// both give 10.
        /// </summary>
        private ImageGear.Formats.ImGearCompressions GetSoftMaskCompression(ImageGear.Formats.ImGearCompressions compression)
        {
            if (compression == (ImageGear.Formats.ImGearCompressions)8 || compression == (ImageGear.Formats.ImGearCompressions)10)
            {
                return compression;
            }
            return (ImageGear.Formats.ImGearCompressions)10;
        }

        /// <summary>
        /// On a native exception, PdfEngine.HandleNativeCatch runs before RB receives the
        /// exception.
        /// </summary>
        public void YT(ImageGear.Formats.PDF.ImGearPDFPrintOptions options)
        {
            try
            {
                NativePrint(C, options);
            }
            catch (Exception ex)
            {
                PdfEngine.HandleNativeCatch();
                RB(ex);
            }
        }

        /// <summary>
        /// Calls the native creator setter on the document; BV calls this before every PostScript
        /// print.
        /// </summary>
        public void AU()
        {
            try
            {
                NativeSetCreator(C);
            }
            catch (Exception ex)
            {
                RB(ex);
            }
        }

        /// <summary>
        /// Sends the metadata as an ImGearPDFString handle, which is disposed right after the call.
        /// On failure, ImGearPDFObject.SB is asked for a code and message: code -5531 with the text
        /// of atom 22602 produces a warning, and any other failure goes to RB.
        /// </summary>
        public void CU(string metadata)
        {
            try
            {
                using (ImageGear.Formats.PDF.ImGearPDFString text = new ImageGear.Formats.PDF.ImGearPDFString(metadata))
                {
                    NativeSetXAPMetadata(C, text.C);
                }
            }
            catch (Exception ex)
            {
                System.Text.StringBuilder message = new System.Text.StringBuilder(256);
                int errorCode = ImageGear.Formats.PDF.ImGearPDFObject.SB(C, message, 256u);
                if (errorCode == -5531 && message.ToString() == JRD.B(22602))
                {
                    ImageGear.Core.ImGearWarning.D((ImageGear.Core.ImGearErrorCodes)38, JRD.B(22715));
                }
                else
                {
                    RB(ex);
                }
            }
        }

        /// <summary>
        /// Returns string.Empty when the document has no metadata handle; otherwise it wraps the
        /// handle, reads its text and disposes the wrapper.
        /// </summary>
        public string EU()
        {
            string metadata = string.Empty;
            try
            {
                nint handle = NativeGetXAPMetadata(C);
                if (handle != IntPtr.Zero)
                {
                    ImageGear.Formats.PDF.ImGearPDFString text = new ImageGear.Formats.PDF.ImGearPDFString(handle);
                    metadata = text.GetText();
                    text.Dispose();
                }
            }
            catch (Exception ex)
            {
                RB(ex);
            }
            return metadata;
        }

        /// <summary>
        /// The root handle arrives through a ref parameter initialised to zero and is wrapped as a
        /// dictionary.
        /// </summary>
        public ImageGear.Formats.PDF.ImGearPDFBasDict GU()
        {
            ImageGear.Formats.PDF.ImGearPDFBasDict root = null;
            try
            {
                nint handle = IntPtr.Zero;
                NativeGetRoot(C, ref handle);
                root = new ImageGear.Formats.PDF.ImGearPDFBasDict(handle);
            }
            catch (Exception ex)
            {
                RB(ex);
            }
            return root;
        }

        /// <summary>
        /// Copies pageCount pages, starting at startPage of the source document, into this document
        /// at pageIndex, using the source's C.
        /// </summary>
        public void IU(int pageIndex, GPD source, int startPage, int pageCount, ushort options)
        {
            try
            {
                NativeInsertPages(C, pageIndex, source.C, startPage, pageCount, options);
            }
            catch (Exception ex)
            {
                RB(ex);
            }
        }

        /// <summary>
        /// Converts the flag with BoolToUint before passing it to the native replace call.
        /// </summary>
        public void KU(int pageIndex, GPD source, int startPage, int pageCount, bool option)
        {
            try
            {
                NativeReplacePages(C, pageIndex, source.C, startPage, pageCount, ImageGear.Formats.PDF.ImGearPDF.BoolToUint(option));
            }
            catch (Exception ex)
            {
                RB(ex);
            }
        }

        public void MU(int firstPage, int lastPage)
        {
            try
            {
                NativeDeletePages(C, firstPage, lastPage);
            }
            catch (Exception ex)
            {
                RB(ex);
            }
        }

        public void OU()
        {
            try
            {
                NativeRelease(C);
            }
            catch (Exception ex)
            {
                RB(ex);
            }
        }

        public nint QU(int pageIndex)
        {
            nint page = IntPtr.Zero;
            try
            {
                page = NativeAcquirePage(C, pageIndex);
            }
            catch (Exception ex)
            {
                RB(ex);
            }
            return page;
        }

        /// <summary>
        /// Called by the library during an open. If ImGearPDFDocument.S is set, it decides using a
        /// temporary ImGearPDFDocument built around this object. Otherwise the library is asked for
        /// all permissions with the given password. The result is kept in isAuthorized for
        /// HandleOpenFailure and is returned as BoolToUint.
        /// </summary>
        private ushort AuthorizeCallback(nint documentHandle, string password)
        {
            ImageGear.Formats.PDF.ImGearPDFPermsFlags requested = ImageGear.Formats.PDF.ImGearPDFPermsFlags.ALL;
            ImageGear.Formats.PDF.ImGearPDFPermsFlags granted;
            if (ImageGear.Formats.PDF.ImGearPDFDocument.S != null)
            {
                // C holds the callback's handle only while the handler runs and is zero again
                // before the temporary document is disposed.
                C = documentHandle;
                ImageGear.Formats.PDF.ImGearPDFDocument document = new ImageGear.Formats.PDF.ImGearPDFDocument(this, (IW)2);
                isAuthorized = ImageGear.Formats.PDF.ImGearPDFDocument.S.Invoke(document, ImageGear.Formats.PDF.ImGearPDFDocument.T);
                C = IntPtr.Zero;
                document.Dispose();
            }
            else
            {
                granted = NativeAuthorize(documentHandle, requested, password);
                // Anything short of exactly all requested permissions counts as refused, so a
                // password that grants only some rights fails the open.
                isAuthorized = requested == granted;
            }
            return ImageGear.Formats.PDF.ImGearPDF.BoolToUint(isAuthorized);
        }

        /// <summary>
        /// Returns NONE if the native call throws and RB returns; otherwise it returns the flags
        /// the library granted for the password.
        /// </summary>
        public ImageGear.Formats.PDF.ImGearPDFPermsFlags TU(ImageGear.Formats.PDF.ImGearPDFPermsFlags permissions, string password)
        {
            ImageGear.Formats.PDF.ImGearPDFPermsFlags granted = ImageGear.Formats.PDF.ImGearPDFPermsFlags.NONE;
            try
            {
                granted = NativeAuthorize(C, permissions, password);
            }
            catch (Exception ex)
            {
                RB(ex);
            }
            return granted;
        }

        /// <summary>
        /// Starts from DENIED, so a native exception that RB lets pass still reports the request as
        /// denied.
        /// </summary>
        public ImageGear.Formats.PDF.ImGearPDFPermReqStatus VU(ImageGear.Formats.PDF.ImGearPDFPermReqObj requestObject, ImageGear.Formats.PDF.ImGearPDFPermReqOpr requestOperation, string authData)
        {
            ImageGear.Formats.PDF.ImGearPDFPermReqStatus status = ImageGear.Formats.PDF.ImGearPDFPermReqStatus.DENIED;
            try
            {
                status = NativePermRequest(C, requestObject, requestOperation, authData);
            }
            catch (Exception ex)
            {
                RB(ex);
            }
            return status;
        }

        /// <summary>
        /// Saves into a native stream and storage, copies the stream's bytes to target, and then
        /// releases the storage entry in the same order ReleaseStorage uses. Any exception along
        /// the way is replaced by error 27 with message 22824, and the original exception is not
        /// passed on.
        /// </summary>
        public void XU(ImageGear.Formats.PDF.ImGearPDFSaveFlags flags, int majorVersion, int minorVersion, FH target)
        {
            try
            {
                nint streamHandle = IntPtr.Zero;
                nint storageHandle = IntPtr.Zero;
                NativeSaveDocumentToFile(C, flags, majorVersion, minorVersion, ref streamHandle, ref storageHandle);
                XLD savedStream = new XLD(streamHandle);
                // BC(0) is called both before and after ZB reads the length, so DC copies that
                // many bytes to target.
                savedStream.BC(0);
                int length = savedStream.ZB();
                savedStream.BC(0);
                savedStream.DC(length, target);
                savedStream.Dispose();
                YLD storage = new YLD();
                ZLD entry = new ZLD(storageHandle);
                storage.NC(entry);
                storage.LC(entry);
                entry.Dispose();
                storage.Dispose();
            }
            catch (Exception)
            {
                ImageGear.Core.ImGearException.ThrowError((ImageGear.Core.ImGearErrorCodes)27, JRD.B(22824));
            }
        }

        /// <summary>
        /// Lets the library write the file by name with the given mode, flags and version numbers.
        /// </summary>
        public void XU(JMD mode, ImageGear.Formats.PDF.ImGearPDFSaveFlags flags, int majorVersion, int minorVersion, string fileName)
        {
            try
            {
                NativeSaveToPdfFile(C, fileName, mode, flags, majorVersion, minorVersion);
            }
            catch (Exception ex)
            {
                RB(ex);
            }
        }

        /// <summary>
        /// Stream-writer callback for BV. The client data must be a BufferedStreamWriter; any other
        /// object, or an IOException while writing, yields 0. Otherwise the full data length is
        /// reported as written.
        /// </summary>
        private int WriteToBuffer(byte[] data, object clientData)
        {
            int written = 0;
            BufferedStreamWriter writer = clientData as BufferedStreamWriter;
            if (writer != null)
            {
                try
                {
                    writer.Write(data);
                }
                catch (System.IO.IOException)
                {
                    return 0;
                }
                written = data.Length;
            }
            return written;
        }

        /// <summary>
        /// Prints the document as PostScript into target by pointing the print options at a PDF
        /// stream whose writer is WriteToBuffer, with a BufferedStreamWriter as client data. The
        /// creator is set first and the options are fixed, except that the encoding decides the IC
        /// and BinaryOK flags.
        /// </summary>
        public void BV(ImageGear.Formats.PDF.ImGearPSType type, ImageGear.Formats.PDF.ImGearPSLevel level, ImageGear.Formats.PDF.ImGearPDFTextEncoding encoding, FH target)
        {
            ImageGear.Formats.PDF.ImGearPDFPrintOptions options = new ImageGear.Formats.PDF.ImGearPDFPrintOptions();
            ImageGear.Formats.PDF.ImGearPDFStream.ImGearPDFStreamWriter streamWriter = new ImageGear.Formats.PDF.ImGearPDFStream.ImGearPDFStreamWriter(WriteToBuffer);
            ImageGear.Formats.PDF.ImGearPDFStream stream = null;
            BufferedStreamWriter buffer = new BufferedStreamWriter();
            AU();
            options.ShrinkToFit = true;
            options.TB = level;
            options.UB = type;
            options.VB = HMD.C;
            options.WB = HMD.A;
            options.XB = HMD.A;
            options.YB = HMD.B;
            options.ZB = HMD.A;
            options.AC = HMD.A;
            options.BC = HMD.A;
            options.CC = HMD.A;
            options.DC = true;
            options.EC = true;
            options.FC = true;
            options.GC = true;
            options.HC = false;
            options.JC = false;
            options.KC = true;
            options.LC = 100f;
            options.MC = true;
            options.NC = false;
            options.OC = true;
            options.PC = false;
            options.QC = true;
            options.RC = false;
            options.SC = false;
            options.TC = false;
            options.UC = true;
            options.VC = true;
            options.WC = true;
            options.XC = true;
            switch (encoding)
            {
                // No encoding sets IC and BinaryOK to true; both ASCII encodings set them to
                // false. Any other encoding leaves them at their defaults.
                case ImageGear.Formats.PDF.ImGearPDFTextEncoding.NONE:
                    options.IC = true;
                    options.BinaryOK = true;
                    break;
                case ImageGear.Formats.PDF.ImGearPDFTextEncoding.ASCII_85:
                case ImageGear.Formats.PDF.ImGearPDFTextEncoding.ASCII_HEX:
                    options.IC = false;
                    options.BinaryOK = false;
                    break;
            }
            // SetTarget must run before printing, because WriteToBuffer may pass data on to the
            // target as soon as the buffer reaches its threshold.
            buffer.SetTarget(target);
            stream = new ImageGear.Formats.PDF.ImGearPDFStream(streamWriter, (ImageGear.Formats.PDF.ImGearPDFStream.ImGearPDFStreamCleanUp)null, buffer);
            options.QB = GMD.B;
            options.RB = stream;
            try
            {
                try
                {
                    YT(options);
                }
                catch (ImageGear.Core.ImGearException ex)
                {
                    // Raises a new ImGearException with the same code and message as the one
                    // caught.
                    ImageGear.Core.ImGearException.ThrowError(ex.ErrorCode, ex.Message);
                }
            }
            finally
            {
                // The stream is disposed first and then Flush hands any bytes still buffered to
                // the target, on both success and failure.
                stream.Dispose();
                buffer.Flush();
            }
        }

        /// <summary>
        /// Opens or creates the file for exclusive writing and prints into it through the FH
        /// overload; the file is closed when the using block ends.
        /// </summary>
        public void BV(ImageGear.Formats.PDF.ImGearPSType type, ImageGear.Formats.PDF.ImGearPSLevel level, ImageGear.Formats.PDF.ImGearPDFTextEncoding encoding, string fileName)
        {
            using (System.IO.FileStream file = new System.IO.FileStream(fileName, System.IO.FileMode.OpenOrCreate, System.IO.FileAccess.Write, System.IO.FileShare.None))
            {
                BV(type, level, encoding, FH.ZB(file));
            }
        }

        [System.Runtime.InteropServices.DllImport("igPDF21nu.dll", EntryPoint = "CPDDoc_GetOCG")]
        private static extern nint NativeGetLayer(nint document, int index);

        [System.Runtime.InteropServices.DllImport("igPDF21nu.dll", EntryPoint = "CPDFDocument_SetInfoAuto")]
        private static extern void NativeSetInfo(nint document,
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPStr)]
            string key,
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPStr)]
            string value, int length);

        [System.Runtime.InteropServices.DllImport("igPDF21nu.dll", EntryPoint = "CPDFDocument_GetInfoAuto")]
        private static extern int NativeGetInfo(nint document,
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPStr)]
            string key,
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPStr)]
            System.Text.StringBuilder value, int length);

        /// <summary>
        /// Second binding of the same entry point that takes a raw pointer, so LT can pass
        /// IntPtr.Zero to query the length.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("igPDF21nu.dll", EntryPoint = "CPDFDocument_GetInfoAuto")]
        private static extern int NativeGetInfo(nint document,
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPStr)]
            string key, nint value, int length);

        [System.Runtime.InteropServices.DllImport("igPDF21nu.dll", EntryPoint = "CPDFDocument_GetInfoNonXmp")]
        private static extern int NativeGetInfoNonXmp(nint document,
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPStr)]
            string key, byte[] value, int length);

        /// <summary>
        /// Raw-pointer binding used by NT for the length query.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("igPDF21nu.dll", EntryPoint = "CPDFDocument_GetInfoNonXmp")]
        private static extern int NativeGetInfoNonXmp(nint document,
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPStr)]
            string key, nint value, int length);

        [System.Runtime.InteropServices.DllImport("igPDF21nu.dll", EntryPoint = "CPDFDocument_IsSame")]
        private static extern bool NativeIsSame(nint document,
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPStr)]
            string fileName);

        [System.Runtime.InteropServices.DllImport("igPDF21nu.dll", EntryPoint = "CPDDoc_Print")]
        private static extern void NativePrint(nint document,
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPStruct)]
            ImageGear.Formats.PDF.ImGearPDFPrintOptions options);

        [System.Runtime.InteropServices.DllImport("igPDF21nu.dll", EntryPoint = "CPDFDocument_SetDrariVanCreator")]
        private static extern void NativeSetCreator(nint document);

        [System.Runtime.InteropServices.DllImport("igPDF21nu.dll", EntryPoint = "CPDDoc_SetXAPMetadata")]
        private static extern void NativeSetXAPMetadata(nint document, nint metadata);

        [System.Runtime.InteropServices.DllImport("igPDF21nu.dll", EntryPoint = "CPDDoc_GetXAPMetadata")]
        private static extern nint NativeGetXAPMetadata(nint document);

        [System.Runtime.InteropServices.DllImport("igPDF21nu.dll", EntryPoint = "CPDDoc_GetRoot")]
        private static extern void NativeGetRoot(nint document, ref nint root);

        [System.Runtime.InteropServices.DllImport("igPDF21nu.dll", EntryPoint = "CPDDoc_InsertPages")]
        private static extern void NativeInsertPages(nint document, int pageIndex, nint source, int startPage, int pageCount, ushort options);

        [System.Runtime.InteropServices.DllImport("igPDF21nu.dll", EntryPoint = "CPDDoc_ReplacePages")]
        private static extern void NativeReplacePages(nint document, int pageIndex, nint source, int startPage, int pageCount, ushort option);

        [System.Runtime.InteropServices.DllImport("igPDF21nu.dll", EntryPoint = "CPDDoc_DeletePages")]
        private static extern void NativeDeletePages(nint document, int firstPage, int lastPage);

        [System.Runtime.InteropServices.DllImport("igPDF21nu.dll", EntryPoint = "CPDDoc_Release")]
        private static extern void NativeRelease(nint document);

        [System.Runtime.InteropServices.DllImport("igPDF21nu.dll", EntryPoint = "CPDDoc_AcquirePDPage")]
        private static extern nint NativeAcquirePage(nint document, int pageIndex);

        [System.Runtime.InteropServices.DllImport("igPDF21nu.dll", EntryPoint = "CPDDoc_Authorize")]
        private static extern ImageGear.Formats.PDF.ImGearPDFPermsFlags NativeAuthorize(nint document,
            ImageGear.Formats.PDF.ImGearPDFPermsFlags permissions,
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPStr)]
            string password);

        [System.Runtime.InteropServices.DllImport("igPDF21nu.dll", EntryPoint = "CPDDoc_PermRequest")]
        private static extern ImageGear.Formats.PDF.ImGearPDFPermReqStatus NativePermRequest(nint document,
            ImageGear.Formats.PDF.ImGearPDFPermReqObj requestObject, ImageGear.Formats.PDF.ImGearPDFPermReqOpr requestOperation,
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPStr)]
            string authData);

        [System.Runtime.InteropServices.DllImport("igPDF21nu.dll", EntryPoint = "CPDFDocument_SaveDocumentToFile")]
        private static extern void NativeSaveDocumentToFile(nint document, ImageGear.Formats.PDF.ImGearPDFSaveFlags flags, int majorVersion, int minorVersion, ref nint stream,
            ref nint storage);

        [System.Runtime.InteropServices.DllImport("igPDF21nu.dll", EntryPoint = "CPDFDocument_SaveToPDFFile")]
        private static extern void NativeSaveToPdfFile(nint document,
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPStr)]
            string fileName, JMD mode, ImageGear.Formats.PDF.ImGearPDFSaveFlags flags, int majorVersion, int minorVersion);

        /// <summary>
        /// Turns single-byte text into a string one byte at a time through a fixed table, with no
        /// state between calls.
        /// </summary>
        private class PdfDocEncoding
        {
            private static int[] CodePoints = new int[]
                {
                    0, 0xfffd, 0xfffd, 0xfffd, 0xfffd, 0xfffd, 0xfffd, 0xfffd, 0xfffd, 9, 10, 0xfffd, 12, 13, 0xfffd,
                    0xfffd, 0xfffd, 0xfffd, 0xfffd, 0xfffd, 0xfffd, 0xfffd, 0xfffd, 0xfffd, 0x2d8, 0x2c7, 0x2c6, 0x2d9,
                    0x2dd, 0x2db, 0x2da, 0x2dc, 32, 33, 34, 35, 36, 37, 38, 39, 40, 41, 42, 43, 44, 45, 46, 47, 48, 49,
                    50, 51, 52, 53, 54, 55, 56, 57, 58, 59, 60, 61, 62, 63, 64, 65, 66, 67, 68, 69, 70, 71, 72, 73, 74,
                    75, 76, 77, 78, 79, 80, 81, 82, 83, 84, 85, 86, 87, 88, 89, 90, 91, 92, 93, 94, 95, 96, 97, 98, 99,
                    100, 101, 102, 103, 104, 105, 106, 107, 108, 109, 110, 111, 112, 113, 114, 115, 116, 117, 118, 119,
                    120, 121, 122, 123, 124, 125, 126, 0xfffd, 0x2022, 0x2020, 0x2021, 0x2026, 0x2014, 0x2013, 0x192,
                    0x2044, 0x2039, 0x203a, 0x2212, 0x2030, 0x201e, 0x201c, 0x201d, 0x2018, 0x2019, 0x201a, 0x2122,
                    0xfb01, 0xfb02, 0x141, 0x152, 0x160, 0x178, 0x17d, 0x131, 0x142, 0x153, 0x161, 0x17e, 0xfffd, 0x20ac,
                    161, 162, 163, 164, 165, 166, 167, 168, 169, 170, 171, 172, 0xfffd, 174, 175, 176, 177, 178, 179, 180,
                    181, 182, 183, 184, 185, 186, 187, 188, 189, 190, 191, 192, 193, 194, 195, 196, 197, 198, 199, 200,
                    201, 202, 203, 204, 205, 206, 207, 208, 209, 210, 211, 212, 213, 214, 215, 216, 217, 218, 219, 220,
                    221, 222, 223, 224, 225, 226, 227, 228, 229, 230, 231, 232, 233, 234, 235, 236, 237, 238, 239, 240,
                    241, 242, 243, 244, 245, 246, 247, 248, 249, 250, 251, 252, 253, 254, 0xff
                };

            /// <summary>
            /// Each byte value indexes CodePoints directly, and the resulting code is cast to char
            /// and appended, so the output has exactly as many characters as the input has bytes.
            /// </summary>
            public static string GetString(byte[] data)
            {
                System.Text.StringBuilder text = new System.Text.StringBuilder(data.Length);
                foreach (byte value in data)
                {
                    text.Append((char)CodePoints[value]);
                }
                return text.ToString();
            }
        }

        /// <summary>
        /// Collects written chunks in an FH and passes them on to a target once a size threshold is
        /// reached, plus once more when Flush is called.
        /// </summary>
        private class BufferedStreamWriter
        {
            private FH buffer;
            private FH target;
            /// <summary>
            /// Default threshold of 32768, compared against the buffer's QB after every write; the
            /// second constructor replaces it.
            /// </summary>
            private long flushThreshold = 32768L;

            public BufferedStreamWriter()
            {
                buffer = FH.DC();
            }

            public BufferedStreamWriter(long flushThreshold)
            {
                this.flushThreshold = flushThreshold;
                buffer = FH.DC();
            }

            /// <summary>
            /// Stores the target and calls its TB before any data is written.
            /// </summary>
            public void SetTarget(FH stream)
            {
                target = stream;
                target.TB();
            }

            /// <summary>
            /// Appends the data with XB; once QB reaches the threshold, EC sends the buffer to the
            /// target and NB is called on the buffer.
            /// </summary>
            public void Write(byte[] data)
            {
                buffer.XB(data);
                if (buffer.QB >= flushThreshold)
                {
                    buffer.EC(target);
                    buffer.NB();
                }
            }

            /// <summary>
            /// Runs EC and NB regardless of the threshold, so data below 32768 bytes still reaches
            /// the target.
            /// </summary>
            public void Flush()
            {
                buffer.EC(target);
                buffer.NB();
            }
        }

        /// <summary>
        /// Signature of the authorization callback handed to the native open calls and to AS;
        /// AuthorizeCallback matches it and returns BoolToUint of its decision.
        /// </summary>
        public delegate ushort DPD(nint pNativePDDoc, string Password);
    }
}
