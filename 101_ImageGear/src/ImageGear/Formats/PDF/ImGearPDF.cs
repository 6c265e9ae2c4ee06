using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using System.Threading;
using ImageGear.Core;

#pragma warning disable 1591

namespace ImageGear.Formats.PDF
{
	/// <summary>
	/// The ImGearPDF class is a general manager for the ImageGear
	/// PDF Format Library.  Applications are required to call Initialize()
	/// prior to any other ImGearPDF calls.  Application may optionally call
	/// Terminate() prior to exiting.
	/// </summary>
	public sealed class ImGearPDF
	{
        public ImGearPDF() { }

		public int HostEncoding { get { return ImGearPDFObject.HostEncoding; } }

		#region Private Variables

		private static string s_resourcePath = "";
		private static readonly string FPDF_WIN_DLL_NAME = Resource.GetString("ImGearPDF.pdfLibraryName");
		private static readonly string PS_WIN_DLL_NAME = Resource.GetString("ImGearPDF.psLibraryName");
		private static ArrayList fltmngrs = new ArrayList();
		private static PostScriptFilterManager s_pfltmgr = null;
		private static Mutex mut = new Mutex();

		private static short UNIT_RESOLUTION = 72;
		private static short CANVAS_RESOLUTION = 96;
		private static short TEXT_UNIT_RESOLUTION = 24;
		private static short TRUETYPE_UNIT_RESOLUTION = 300;
		private static short FIXED_16 = 8;

		#endregion

		#region Fixed Point Constants

		/// <summary>
		/// The resolution of a unit of PDF space.
		/// </summary>
		internal static short UnitResolution
		{
			get { return UNIT_RESOLUTION; }
		}

		/// <summary>
		/// The resolution of the canvas used to display PDF.
		/// </summary>
		internal static short CanvasResolution
		{
			get { return CANVAS_RESOLUTION; }
		}

		/// <summary>
		/// The resolution of the type 1 font metrics.
		/// </summary>
		internal static short TextUnitResolution
		{
			get { return TEXT_UNIT_RESOLUTION; }
		}

		/// <summary>
		/// The resolution of the truetype renderer.
		/// </summary>
		internal static short TrueTypeUnitResolution
		{
			get { return TRUETYPE_UNIT_RESOLUTION; }
		}

		/// <summary>
		/// Constant 
		/// </summary>
		internal static short Fixed16
		{
			get { return FIXED_16; }
		}
		/// <summary>The points of PDF space in an inch, by which page sizes are worked out (L), the
		/// resolution pages are rasterized at (O), the highest resolution (N) and the raster
		/// setting (P) the PDF filter registers as its defaults.</summary>
		internal static short L
		{
			get { return UNIT_RESOLUTION; }
		}

		internal static short O
		{
			get { return CANVAS_RESOLUTION; }
		}

		internal static short N
		{
			get { return TRUETYPE_UNIT_RESOLUTION; }
		}

		internal static short P
		{
			get { return FIXED_16; }
		}

		#endregion

		#region Resource Path
		/// <summary>
		/// Variable containing the path to the PDF library support files.
		/// This includes the font metrics/encodings and color profiles.
		/// </summary>
		internal static string ResourcesPath
		{
			get { return s_resourcePath; }
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// this method is a temporary hack.
		/// </summary>
		internal static void OnLoadLibrary()
		{
			WinPDFFilterManager.OnLoadLibrary();
		}

		/// <summary>
		/// this method is a temporary hack.
		/// </summary>
		internal static void OnUnloadLibrary()
		{
			WinPDFFilterManager.OnUnloadLibrary();
		}

		/// <summary>
		/// this method is a temporary hack.
		/// </summary>
		internal static void loadLibrary()
		{
			WinPDFFilterManager.loadLibrary();
		}

		internal static void loadPSLibrary()
		{
			PostScriptFilterManager.loadLibrary();
		}

        /// <summary>
        /// simple method to identify format from loaded file
        /// </summary>
        /// <param name="loadBase">buffer containing file data</param>
        /// <returns>value uniquely identifying format</returns>
        internal static ImGearMetadataFormats difFormat(ImGearReadFile loadBase)
	    {
            // Every path out, whether a match, a miss or an exception, ends in the finally block,
            // which puts the stream back at its offset on entry.
            long saveOffset = 0;
            byte[] preambleBuf = null;
            System.Text.ASCIIEncoding asc = new System.Text.ASCIIEncoding();
            string preambleString;
            // save the current offset
            ImGearMetadataFormats format = ImGearMetadataFormats.UNKNOWN;
            try
            {
                saveOffset = loadBase.Position;
                // The magic number below is compared as a big-endian value, so the byte order must
                // be set before it is read.
                loadBase.EndianType = ImGearByteOrder.BigEndian;// make sure
                if (loadBase.CanRead(4))			// look for DOS EPS file
                {
                    uint DOSEPSMagic = (uint)loadBase.readInt32();
                    if (DOSEPSMagic == 0xc6d3d0c5)
                    {
                        format = ImGearMetadataFormats.PS;
                        // we are done
                        return format;
                    }
                    // Each probe reads forward and then seeks back, so the next probe starts from
                    // the same offset.
                    loadBase.seek(-4, ImGearReadFile.SeekPositions.Current);
                }
                if (loadBase.CanRead(5))
                {
                    preambleBuf = loadBase.readBytes(5);
                    preambleString = asc.GetString(preambleBuf);
                    if (preambleString == Resource.GetString("ImGearPDF.headerString1"))
                    {
                        format = ImGearMetadataFormats.PDF;
                        // we are done
                        return format;
                    }
                    loadBase.seek(-5, ImGearReadFile.SeekPositions.Current);
                }
                if (loadBase.CanRead(15))
                {
                    preambleBuf = loadBase.readBytes(15);
                    preambleString = asc.GetString(preambleBuf);
                    if (preambleString == Resource.GetString("ImGearPDF.headerStringOld")) // older PDF version
                    {
                        format = ImGearMetadataFormats.PDF;
                        // we are done
                        return format;
                    }
                    loadBase.seek(-15, ImGearReadFile.SeekPositions.Current);
                }
                if (loadBase.CanRead(2))			// look for instead of %? first
                {
                    preambleBuf = loadBase.readBytes(2);
                    preambleString = asc.GetString(preambleBuf);
                    if (preambleString == Resource.GetString("ImGearPDF.headerString3"))
                    {
                        format = ImGearMetadataFormats.PS;
                        // we are done
                        return format;
                    }
                    loadBase.seek(-2, ImGearReadFile.SeekPositions.Current);
                }
                // Unlike the other probes, this tests the total length, not the bytes left from
                // the current offset.
                if (loadBase.Length >= 9)					// look for vendor %?
                {
                    preambleBuf = loadBase.readBytes(9);
                    preambleString = asc.GetString(preambleBuf);
                    if (preambleString == Resource.GetString("ImGearPDF.headerString2"))
                    {
                        // A vendor header only counts as PostScript when normalHeaderId finds no
                        // normal header after it.
                        if (!normalHeaderId(loadBase)) //Check if normal %! header not after vendor %<...>
                        {
                            format = ImGearMetadataFormats.PS;
                            // we are done
                            return format;
                        }
                    }
                    loadBase.seek(-9, ImGearReadFile.SeekPositions.Current);
                }
                if (loadBase.CanRead(512))					// look in first 512 bytes
                {
                    preambleBuf = loadBase.readBytes(512);
                    // The loop stops five bytes short of the end, so the index + 4 lookups stay
                    // inside the 512-byte buffer.
                    for (int index = 0; index < preambleBuf.Length - Resource.GetString("ImGearPDF.headerString1").Length; index++)
                    {
                        if (preambleBuf[index] == Resource.GetString("ImGearPDF.headerString1")[0])
                        {
                            if (preambleBuf[index + 1] == Resource.GetString("ImGearPDF.headerString1")[1])
                            {
                                if (preambleBuf[index + 2] == Resource.GetString("ImGearPDF.headerString1")[2])
                                {
                                    if (preambleBuf[index + 3] == Resource.GetString("ImGearPDF.headerString1")[3] &&
                                        preambleBuf[index + 4] == Resource.GetString("ImGearPDF.headerString1")[4])
                                    {
                                        format = ImGearMetadataFormats.PDF;
                                        // we are done
                                        return format;
                                    }
                                }
                            }
                        }
                    }
                    loadBase.seek(-512, ImGearReadFile.SeekPositions.Current);
                }
            }
            catch (ImGearException)
            {
            }
            catch (System.Exception)
            {
            }
            finally
            {
                loadBase.seek(saveOffset, ImGearReadFile.SeekPositions.Begin);
            }
            return format;
	    }

        /// <summary>The format of what file holds (see difFormat).</summary>
        internal static ImGearMetadataFormats V(A.FH file)
        {
            return difFormat(new ImGearReadFile(file));
        }

        /// <summary>
        /// Reads the first 4096 bytes, or the whole file if shorter, from offset 0, then puts the
        /// stream back at its offset on entry.
        /// </summary>
        internal static bool normalHeaderId(ImGearReadFile loadBase)
        {
            long saveOffset = loadBase.Position;
            // go to begin of file and read 4096 or less
            loadBase.Position = 0;
            long length = Math.Min(4096, loadBase.Length);
            byte[] strBuf = new byte[length];
            loadBase.read(strBuf, 0, (int)length);
            // convert the string
            System.Text.ASCIIEncoding asc = new System.Text.ASCIIEncoding();
            string str = asc.GetString(strBuf);
            // Removing the CR marker lets a header split across lines still match as one string.
            str = str.Replace(Resource.GetString("ImGearPDFPreflight.CR"), "");
            // look for "%!" prefix
            int index = -1;
            index = str.IndexOf(Resource.GetString("ImGearPDF.headerString4"), 0);
            bool yNormalHeaderId = false;
            if (index >= 0)
            {
                index = str.IndexOf(Resource.GetString("ImGearPDF.headerString5"), index);
                if (index >= 0)
                {
                    // The advanced index is not used afterwards; the result depends only on the
                    // vendor-id search below.
                    index++;
                    //check that there is no %<..> before %!:
                    if (str.IndexOf(Resource.GetString("ImGearPDF.justVendorId")) >= 0)
                    {
                        yNormalHeaderId = false;
                    }
                    else
                    {
                        yNormalHeaderId = true;
                    }
                }
            }

            loadBase.Position = saveOffset;
            return yNormalHeaderId;
        }

        /// <summary>
        /// Reports whether this page can be saved with the given compression. PDF pages accept only
        /// Unknown, vector pages accept none, and raster pages are judged by bit depth. Any
        /// exception gives false.
        /// </summary>
        internal static bool enhanceToPagesPrivateInfo(ImageGear.Core.ImGearPage page, ImGearCompressions Compression, ImGearSaveOptions SaveOptions)
		{
            if (page == null) 
                return false;

            bool compressionSupported = false;
            try
            {
                if (page is ImGearPDFPage)
                {
                    if (Compression == ImGearCompressions.AUTO)
                    {
                        compressionSupported = true;
                    }
                }
                else if (!(page is ImageGear.Core.ImGearVectorPage))
                {
                    // None and both LZW kinds are allowed at every raster depth that the switch
                    // handles.
                    bool genericCompression = Compression == ImGearCompressions.NONE || Compression == ImGearCompressions.LZW || Compression == ImGearCompressions.LZW;
                    // Depths not listed, such as 16, leave the result false.
                    switch (page.DIB.BitDepth)
                    {
                        case 1: // 1 bit per pixel
                            compressionSupported = genericCompression ||
                                Compression == ImGearCompressions.CCITT_G3 ||
                                Compression == ImGearCompressions.CCITT_G3_2D ||
                                Compression == ImGearCompressions.CCITT_G4 ||
                                (ImGearFileFormats.Filters.Contains(ImGearFormats.JBIG) && Compression == ImGearCompressions.JBIG) ||
                                Compression == ImGearCompressions.JBIG2;
                            break;
                        case 2: // 2 - 7 bits per pixel
                        case 3:
                        case 4:
                        case 5:
                        case 6:
                        case 7:
                            compressionSupported = genericCompression ||
                                (ImGearFileFormats.Filters.Contains(ImGearFormats.JBIG) && Compression == ImGearCompressions.JBIG) ||
                                Compression == ImGearCompressions.JBIG2;
                            break;
                        case 8: // 8 bit per pixel
                            // JPEG is allowed for 8-bit images only when the palette is a
                            // brightness (gray) ramp.
                            if (A.EL.E(page.DIB.Palette))
                            {
                                compressionSupported = genericCompression ||
                                    Compression == ImGearCompressions.JPEG ||
                                    (ImGearFileFormats.Filters.Contains(ImGearFormats.JBIG) && Compression == ImGearCompressions.JBIG) ||
                                    Compression == ImGearCompressions.JBIG2;
                            }
                            else
                            {
                                compressionSupported = genericCompression ||
                                    (ImGearFileFormats.Filters.Contains(ImGearFormats.JBIG) && Compression == ImGearCompressions.JBIG) ||
                                    Compression == ImGearCompressions.JBIG2;
                            }
                            break;
                        case 24:
                        case 32:
                            compressionSupported = genericCompression ||
                                (ImGearFileFormats.Filters.Contains(ImGearFormats.JBIG) && Compression == ImGearCompressions.JBIG) ||
                                Compression == ImGearCompressions.JPEG;
                            break;
                    }
                }
            }
            catch (System.Exception) { }
            return compressionSupported;
		}

        /// <summary>
        /// converts PDF to DIB 
        /// </summary>
        /// 
        /// <param name="loadBase">file containing the pdf</param>
        /// <param name="xDPI">horizontal resolution</param>
        /// <param name="yDPI">vertical resolution</param>
        /// <param name="password">password for decrypting the pdf</param>
        /// <param name="charify">if true, use old font non-antialias code</param>
        /// 
        /// <returns>
        /// DIB
        /// </returns>
        internal static ImGearReadFile GetDIBFromStream(ImGearReadFile loadBase, int xDPI, int yDPI, string password, bool charify)
        {
            // The PostScript manager exists only after Initialize ran with the PS filter on and
            // found its library.
            if (ImGearPDF.s_pfltmgr == null)
            {
                ImGearException.ThrowError(ImGearErrorCodes.FL_NO_INITIALIZATION, "Initialize() has not been called sucessfully");
            }
            return ImGearPDF.s_pfltmgr.GetDIBhandle(loadBase, xDPI, yDPI, password, charify);
        }

        internal static string GetDIBFromStream(string filename, int xDPI, int yDPI, string password, bool charify)
        {
            if (ImGearPDF.s_pfltmgr == null)
            {
                ImGearException.ThrowError(ImGearErrorCodes.FL_NO_INITIALIZATION, "Initialize() has not been called sucessfully");
            }
            return ImGearPDF.s_pfltmgr.GetDIBhandle(filename, xDPI, yDPI, password, charify);
        }

        /// <summary>
        /// Filter managers are kept per managed thread; null means this thread has not initialised
        /// PDF.
        /// </summary>
        internal static WinPDFFilterManager FindWinPdfFiltrMngr(int currThread)
        {
            foreach (WinPDFFilterManager curFiltrMngr in fltmngrs)
            {
                if (curFiltrMngr.threadId == currThread)
                {
                    return curFiltrMngr;
                }
            }
            return null;
        }

        /// <summary>
        /// Create a new instance of ImGearPDFFormat.
        /// </summary>
        /// <returns>An IImGearFormat interface to the new ImGearPDFFormat.
		/// This interface should be released to prevent memory leaks.</returns>
        public static IImGearFormat CreatePDFFormat()
        {
            return CreatePDFFormat("");
        }

        /// <summary>
        /// Create a new instance of ImGearPDFFormat with option on where
        /// to load igPDF21 (non-.Net PDF library) file from.
        /// </summary>
        /// <param name="libraryPath">Path to igPDF21 (non-net PDF library) file (*.dll or *.so)
        /// ex. C:\Program Files\ImageGear 18 .Net 4.0\Bin\igPDF21n.dll </param>
        /// <returns>An IImGearFormat interface to the new ImGearPDFFormat.
		/// This interface should be released to prevent memory leaks.</returns>
        public static IImGearFormat CreatePDFFormat(string libraryPath)
        {
            // Licence checks run before the native library path is set, so an unlicensed call
            // changes no state.
            ImGearLicense.C(ImageGear.Internal.LicenseComponent.PDF, 10);
            bool Product_License = ImGearLicense.H();
            if (!Product_License)
            {
                ImGearException.ThrowError(ImGearErrorCodes.PRODUCT_NOT_LICENSED, "ImageGear .Net PDF library is not licensed.");
            }

            ImGearPDFObject.RuntimeLibrary.setLibraryPath(libraryPath);
            return A.FMD.QNB();
        }

        /// <summary>
        /// Create a new instance of ImGearPSFormat.
        /// </summary>
        /// <returns>An IImGearFormat interface to the new ImGearPSFormat.
        /// This interface should be released to prevent memory leaks.</returns>
        public static IImGearFormat CreatePSFormat()
        {
            return CreatePSFormat("");
        }

        /// <summary>
        /// Create a new instance of ImGearPSFormat with option on where
        /// to load igPDF21 (non-.Net PDF library) file from.
        /// </summary>
        /// <param name="libraryPath">Path to igPDF21 (non-net PDF library) file (*.dll or *.so)
        /// ex. C:\Program Files\ImageGear 18 .Net 4.0\Bin\igPDF21n.dll </param>
        /// <returns>An IImGearFormat interface to the new ImGearPSFormat.
		/// This interface should be released to prevent memory leaks.</returns>
        public static IImGearFormat CreatePSFormat(string libraryPath)
        {
            ImGearLicense.C(ImageGear.Internal.LicenseComponent.PDF, 10);
            bool Product_License = ImGearLicense.H();
            if (!Product_License)
            {
                ImGearException.ThrowError(ImGearErrorCodes.PRODUCT_NOT_LICENSED, "ImageGear .Net PDF library is not licensed.");
            }

            ImGearPDFObject.RuntimeLibrary.setLibraryPath(libraryPath);
            return new ImGearPSFormat();
        }

		/// <summary>
		/// Initialize the required resources for the ImGearPDF library.  This requires
		/// a full resource path, default is the value of the environment variable PDF_RESOURCES.
		/// This method must be called before any other ImGearPDF function.
		/// </summary>
		public static void Initialize()
		{
			Initialize("");
		}

		/// <summary>
		/// Initialize the required resources for the ImGearPDF library.  This requires
		/// a full resource path.  This method must be called before any other ImGearPDF
		/// function.
		/// </summary>
		/// <param name="resourcePath">A fully formed local resource directory.</param>
		public static void Initialize(string resourcePath)
		{
			// If using a single thread then this looks bogus because the initial
			// resource path if "" would be set during the first initialization 
			// event. While any other thread is created using a non-null string 
			// being passed for resourcePath. However if the client is multi-threaded
			// they would pass in a valid reasourcePath thus populating the s_resourcePath
			// variable.
			lock (fltmngrs)
			{
				// An empty argument keeps any path an earlier call set; only the first such call
				// falls back to the folder of this assembly.
				if (resourcePath == "")
				{
					if (s_resourcePath == "")
					{
						s_resourcePath = Assembly.GetExecutingAssembly().Location;

						int index = s_resourcePath.LastIndexOf("\\");
						// Cuts the file name off the assembly location and keeps the trailing
						// backslash.
						s_resourcePath = s_resourcePath.Remove(index + 1, s_resourcePath.Length - index - 1);
					}
				}
				else
				{
					s_resourcePath = resourcePath;
				}

				// just to make sure there is a slash here
				if (!s_resourcePath.EndsWith("\\"))
				{
					s_resourcePath += "\\";
				}

				// now create a filter manager that we will store in the internal fltmngrs ArrayList
				int tid = Thread.CurrentThread.ManagedThreadId;

				if (ImGearFileFormats.Filters.Contains(ImGearFormats.PDF))
				{
					WinPDFFilterManager fltmngr = FindWinPdfFiltrMngr(tid);

					if (fltmngr == null)
					{
						// The first manager created passes true as its last argument, and every
						// later one passes false.
						fltmngrs.Add(new WinPDFFilterManager(
							tid,
							s_resourcePath,
							s_resourcePath + FPDF_WIN_DLL_NAME,
							(fltmngrs.Count == 0) ? true : false));
					}
					else
					{
						// Initialising the same thread again increases that manager's share count
						// instead of making a second manager.
						fltmngr.share(false);
					}
				}

				if (ImGearFileFormats.Filters.Contains(ImGearFormats.PS))
				{
					// PostScript needs this thread's PDF manager, so Initialize throws when the
					// PDF filter did not create one.
					WinPDFFilterManager fltmngr = FindWinPdfFiltrMngr(tid);

					if (fltmngr == null)
					{
						ImGearException.ThrowError(ImGearErrorCodes.FL_NO_INITIALIZATION,
												  "Unable to initialize: igPDF21.Net PostScript library.");
					}

					if (!PostScriptFilterManager.libraryExists(s_resourcePath + PS_WIN_DLL_NAME))
					{
						if (ImGearWarning.AddWarning != null)
							ImGearWarning.AddWarning(ImGearErrorCodes.FL_NO_INITIALIZATION,
												"Initialize() has not been called sucessfully");
						// A missing PostScript library gives only a warning; the PDF setup already
						// done stays in place.
						return;
					}

					try
					{
						mut.WaitOne();

						// One PostScript manager serves all threads. Each Initialize adds a share,
						// and Terminate removes one.
						if (s_pfltmgr == null)
						{
							s_pfltmgr = new PostScriptFilterManager(s_resourcePath + PS_WIN_DLL_NAME);
						}
						else
						{
							s_pfltmgr.share();
						}
					}
					finally
					{
						mut.ReleaseMutex();
					}
				}
			}
		}

		/// <summary>
		/// Terminate the required resources for the ImGearPDF library.  There should
		/// be no other calls to ImGearPDF after a call to this method.
		/// </summary>
		public static void Terminate()
		{
			// Shares are released in the reverse of Initialize: the shared PostScript manager
			// first, then this thread's PDF manager. Each is disposed when its count reaches zero.
			lock (fltmngrs)
			{
				// get the processor id
				int tid = Thread.CurrentThread.ManagedThreadId;

				// First Terminate the single PostScriptFilterManager
				try
				{
					mut.WaitOne();
					if (s_pfltmgr != null)
					{
                        s_pfltmgr.unshare();

                        if (s_pfltmgr.sharedcount == 0)
                        {
                            s_pfltmgr.Dispose();
                            s_pfltmgr = null;
                        }
                    }
                }
                finally
                {
                    mut.ReleaseMutex();
                }

                // now search for it else
                WinPDFFilterManager fltmngr = FindWinPdfFiltrMngr(tid);
                if (fltmngr != null)
                {
                    fltmngr.unshare();
                    if (fltmngr.sharedcount == 0)
                    {
                        fltmngr.Dispose();
                        fltmngrs.Remove(fltmngr);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the default PDE Graphic State, which is configured as follows:
        /// fill color black, stroke color black, device independent color spaces,
        /// transfer functions, black generation functions, stroke width = 1.0,
        /// text mode ImGearPDETextMode.Fill, text knockout false, text size 0, 
        /// render intent ImGearPDERenderIntent.Perceptual, stroke adjust false, 
        /// overprint fill false, overprint stroke false, overprint mode 0.
        /// </summary>
        /// <returns> Default PDE Graphic State</returns>
        public static ImGearPDEGraphicState GetDefaultGraphicState()
        {
            return ImGearPDEGraphicState.DefaultGS;
        }

        /// <summary>
        /// Fixed-point arithmetic functions:
        /// ShortToFixed() replicates the standard left shift 16 operation: value * 65536.
        /// Short Values are represented by 16 bits for the integer part and 16 bits
        /// for the fraction part thus 16 right shifts.
        /// </summary>
        /// <returns>the fixed-point value</returns>
        public static int ShortToFixed(short value)
        {
            // 16.16 format, so 3 becomes 196608. Values outside the short range are impossible, so
            // the shift cannot overflow.
            return (value << 16);
        }
        /// <summary>
        /// FixedRoundToShort and FixedTruncToShort use truncating division with
        /// the polarity of the dividend.
        /// </summary>
        /// <returns>the rounded value</returns>
        public static short FixedRoundToShort(int value)
        {
            // Adding half a unit (32768) and then shifting rounds half up. 1.5 (98304) gives 2,
            // and -1.5 gives -1, because the arithmetic shift floors.
            return (short)((value + 32768) >> 16);
        }

        /// <summary>
        /// Short Values
        /// </summary>
        public static short FixedTruncToShort(int value)
        {
            // The arithmetic shift floors toward negative infinity, so -0.5 (-32768) gives -1.
            return (short)((value) >> 16);
        }

        /// <summary>
        /// Integer Values are represented by 16 bits.
        /// </summary>
        public static int IntToFixed(int value)
        {
            int ret = 0;

            // Saturates outside ±32767, because shifting larger values would overflow 16.16.
            // -32768 is also clamped to MinValue.
            if (value < -32767)
                ret = Int32.MinValue;
            else if (value > 32767)
                ret = Int32.MaxValue;
            else
                ret = (value << 16);

            return ret;
        }

        /// <summary>
        /// FixedRoundToInt and FixedTruncToInt use truncating division.  
        /// </summary>
        /// <returns>the rounded value not using polarity of the dividend.</returns>
        public static int FixedRoundToInt(int value)
        {
            int ret = 0;

            // value + 32768 can overflow for inputs near Int32.MaxValue.
            ret = ((value + 32768) >> 16);

            return ret;
        }

        /// <returns>the truncated value not using polarity of the dividend.</returns>
        public static int FixedTruncToInt(int value)
        {
            int ret = 0;

            ret = ((value) >> 16);
            return ret;
        }

        /// <summary>
        /// FixedToDouble is for converting fixed numbers to double
        /// </summary>
        /// <returns>converted fixed number</returns>
        public static double FixedToDouble(int value)
        {
            double ret = 0;

            ret = (double)(value) / (double)65536.0;

            return ret;
        }

        /// <summary>
        /// DoubleToFixed converts double to a fixed number
        /// </summary>
        /// <returns>converted fixed number</returns>
        public static int DoubleToFixed(double value)
        {
            int ret = 0;

            // Adding 0.5 and then casting truncates toward zero, so negative values are not
            // rounded symmetrically. -1.5 gives -98303.5 and then -98303.
            ret = (int)(((double)(value) * 65536.0) + 0.5);

            return ret;
        }

        internal static ushort BoolToUint(bool b)
        {
            if (b)
                return (ushort)1;
            else
                return 0;
        }        

		#endregion
	}
}
