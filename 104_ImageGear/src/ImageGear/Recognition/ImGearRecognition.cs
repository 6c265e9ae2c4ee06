using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using ImageGear.Core;
using ImageGear.Processing;

namespace ImageGear.Recognition
{
    #region ImGearRecognition class

    /// <summary>
    /// The necessary object for access to character recognition.
    /// </summary>
    /// <remarks>
    /// <para>Other objects that work with ImGearRecognition are
    /// ImGearRecModuleSettings, ImGearRecPage, and ImGearRecOutputManager.</para>
    /// </remarks>
    public sealed class ImGearRecognition : ImGearRecSettingsCollectionObjectBase, IDisposable
    {
        #region Private member variables

        /// <summary>
        /// Keeps the delegate that was passed to native code reachable, so the garbage collector
        /// cannot collect it while the engine can still call it.
        /// </summary>
        private ImageGear.Recognition.ProgressCallback m_callback;
        private ImGearRecModuleCollection m_modules;
        private ImGearRecOutputManager m_outputManager;
        private ImGearRecPreprocessingSettings m_preprocessing;
        private ImGearRecRecognitionSettings m_recognition;

        private ImGearRecProgressEventHandler m_progress;
        private bool m_cleanedUp;

        #endregion

        #region Constructors and destructors

        /// <summary>
        /// Initializes a ImGearRecognition instance and load the library.
        /// </summary>
        public ImGearRecognition()
        {
            // An empty path and shared mode: all instances use the one engine-wide settings handle.
            Initialize( "", false );
        }

        /// <summary>
        /// Initializes a ImGearRecognition instance and load the library.
        /// </summary>
        /// <param name="resourcePath">
        /// The path to the recognition resources.
        /// </param>
        public ImGearRecognition( string resourcePath )
        {
            Initialize( resourcePath, false );
        }

        /// <summary>
        /// Initializes a ImGearRecognition instance and load the library.
        /// </summary>
        /// <param name="createUnique">
        /// True to createUnique the instance.
        /// </param>
        public ImGearRecognition( bool createUnique )
        {
            Initialize( "", createUnique );
        }

        /// <summary>
        /// Initializes a ImGearRecognition instance and load the library.
        /// </summary>
        /// <param name="resourcePath">
        /// The path to the recognition resources.
        /// </param>
        /// <param name="createUnique">
        /// True to createUnique the instance.
        /// </param>
        public ImGearRecognition( string resourcePath, bool createUnique )
        {
            Initialize( resourcePath, createUnique );
        }

        #endregion

        #region Static members

        // all our member variables protected with locking
        private static int s_instanceCount = 0;
        /// <summary>
        /// Guards s_instanceCount and the one-time engine start and stop, which all instances
        /// share.
        /// </summary>
        private static object s_lockObject = new object();

        private static NativeLibraryHelper s_cleanupHelper = new NativeLibraryHelper(
            A.ABF.B(4292),
            A.ABF.B(4319));

        private static NativeLibraryHelper s_nativeCleanupHelper = new NativeLibraryHelper(
            A.ABF.B(4350),
            A.ABF.B(4319));

        #endregion

        #region Private helpers

        private void Initialize( string resourcePath, bool createUnique )
        {
            // Only an instance that is counted may be cleaned up by the finalizer: one whose
            // construction stops before (a licence check refusing) must not quit the engine
            // under the live instances.
            GC.SuppressFinalize( this );
            A.RecUtils.Log( A.ABF.B(3079) );

            int ret = 0;

            // attempts to unlock OMR/OCR
            ImGearRecResourceManager.UnlockOmr();
            // Read before taking the lock; Cleanup reads it again, and it has to give the same
            // answer there so the matching quit function is called.
            bool useOmroLib = IsFeatureLicensed( ImGearRecLicenseFeature.FormattedOutput );

            // lock constructor to keep initialization of s_instanceCount
            // in one thread
            lock ( s_lockObject )
            {
                // Only the first live instance loads the native libraries, writes the license file
                // and starts the engine; later instances only increase the count.
                if ( s_instanceCount == 0 )
                {
                    // first time
                    A.RecUtils.Log( A.ABF.B(3142) );

                    s_cleanupHelper.Initialize( resourcePath );

                    // use omro library if license present
                    if ( useOmroLib )
                    {
                        s_nativeCleanupHelper.Initialize( resourcePath );
                    }

                    // GetTempFileName creates an empty file. It is renamed to the extension the
                    // license call expects, then rewritten below with the embedded resource.
                    string tempFileName = Path.GetTempFileName();

                    Assembly assembly = Assembly.GetExecutingAssembly();
                    string newTempFileName =
                        Path.ChangeExtension( tempFileName, A.ABF.B(3227) );
                    File.Move(
                        tempFileName,
                        newTempFileName );

                    using ( Stream tableResourceStream = assembly.GetManifestResourceStream(
                        A.ABF.B(3236) ) )
                    {
                        // If the resource is absent, no license is set and no engine is started,
                        // yet the count is still increased below. The renamed temp file is then
                        // not deleted.
                        if ( tableResourceStream != null )
                        {
                            using ( FileStream fileStream = new FileStream(
                                newTempFileName, FileMode.Create ) )
                            {
                                // read the file into buffer
                                byte[] data = new byte[1024];
                                int bytesRead = 0;
                                // Copies in 1024-byte chunks until Read returns 0; the last chunk
                                // may be shorter, which is why bytesRead is written and not the
                                // buffer length.
                                while ( ( bytesRead = tableResourceStream.Read(
                                    data, 0, 1024 ) ) != 0 )
                                {
                                    fileStream.Write( data, 0, bytesRead );
                                }
                            }

                            A.RecUtils.Log(
                                A.ABF.B(3374) +
                                newTempFileName );

                            ret = A.NativeMethods.kRecSetLicense( newTempFileName, A.ABF.B(3417) );
                            A.RecUtils.CheckError( ret );

                            if ( useOmroLib )
                            {
                                // The formatted engine is started only when FormattedOutput is
                                // licensed, and Cleanup must then call QuitFormattedEngine to
                                // match.
                                ret = A.NativeMethods.RecInitPlus( A.ABF.B(3442), A.ABF.B(3475) );
                            }
                            else
                            {
                                ret = A.NativeMethods.kRecInit(
                                    A.ABF.B(3442),
                                    A.ABF.B(3475) );
                            }

                            // The file is deleted only after SetLicense and the engine start have
                            // both returned; an exception thrown before this line leaves it on
                            // disk.
                            File.Delete( newTempFileName );
                        }
                    }

                    // Checks the engine start result. It runs after the file has been deleted, so
                    // a start failure still removes the temp file.
                    A.RecUtils.CheckError( ret );
                }
                else
                {
                    A.RecUtils.Log( string.Format(
                        A.ABF.B(3494), 
                        ( s_instanceCount + 1 ) ) );
                }

                // Increased even when the first start failed, so the count tracks constructors
                // that got this far, not engines that are running.
                s_instanceCount++;
                GC.ReRegisterForFinalize( this );
            }

            // When createUnique is false, Handle keeps whatever the base class set up; that
            // object is shared by the other non-unique instances.
            if ( createUnique )
            {
                // createUnique our own instance
                this.Handle = A.NativeHandle.Malloc();
            }

            A.RecUtils.Log(
                A.ABF.B(3624) +
                this.Handle.Value );

            // instantiate various contained objects
            this.m_modules = new ImGearRecModuleCollection( this.Handle );
            // Every child object receives the same settings handle, so settings changed through any
            // of them apply to this instance's engine handle.
            this.m_outputManager = new ImGearRecOutputManager( this.Handle, this );
            this.m_preprocessing = new ImGearRecPreprocessingSettings( this.Handle );
            this.m_recognition = new ImGearRecRecognitionSettings( this.Handle );

            // Initialize the collection
            this.m_modules.FillWithModuleInfo();

            // by default set to ignore Asian chars for deskew
            this.m_modules.Asian.IgnoreAsianTextForDeskew = true;

            A.RecUtils.Log(
                A.ABF.B(3687) );
        }

        /// <summary>
        /// Destructor of the ImGearRecognition class
        /// </summary>
        ~ImGearRecognition()
        {
            // Runs on the finalizer thread; it still takes the static lock and may shut the engine
            // down when this is the last instance.
            Cleanup( false );
        }

        /// <summary>
        /// Releases all resources used by this ImGearRecognition.
        /// </summary>
        public void Dispose()
        {
            // cleanup library manually
            Cleanup( true );

            // keep destructor from calling cleanup
            GC.SuppressFinalize( this );
        }

        /// <summary>
        /// Guarded against a second call: once this instance has decreased the count, later
        /// calls return without changing it.
        /// </summary>
        private void Cleanup( bool disposing )
        {
            A.RecUtils.Log(
                string.Format(
                    A.ABF.B(3734),
                    disposing.ToString() ) );

            bool useOmroLib = IsFeatureLicensed( ImGearRecLicenseFeature.FormattedOutput );

            // decrement instance count
            lock ( s_lockObject )
            {
                if ( this.m_cleanedUp )
                {
                    return;
                }

                // Only the last instance shuts the engine down. Instances created earlier only
                // release their own settings handle, in the branch below.
                if ( s_instanceCount == 1 )
                {
                    // last one
                    A.RecUtils.Log(
                        A.ABF.B(3841) );

                    // need to be uninitialized
                    SetCallback( false );

                    // shut down the recognition engine
                    int ret;
                    if( useOmroLib )
                    {
                        ret = A.NativeMethods.RecQuitPlus();
                    }
                    else
                    {
                        ret = A.NativeMethods.kRecQuit();
                    }

                    // A non-zero quit result throws while the lock is held, so the decrement below
                    // is skipped and the count stays at 1.
                    if ( ret != 0 )
                    {
                        ImGearException.ThrowError(
                            ImGearErrorCodes.MISSING_LICENSE_FEATURE,
                            A.ABF.B(3944) );
                    }
                }
                else if ( s_instanceCount > 1 )
                {
                    if ( this.Handle != null )
                    {
                        this.Handle.Free();
                    }
                }

                this.m_cleanedUp = true;

                // Keeps the count from going below zero when Cleanup runs more times than
                // Initialize did.
                if ( s_instanceCount > 0 )
                {
                    s_instanceCount--;
                }

                A.RecUtils.Log(
                    A.ABF.B(3985) +
                    s_instanceCount );
            }
        }

        // imports a 1-bit raster page into the recognition engine
        // row by row.
        private void ImportImGearBitmapToRafImage(
            ImGearRasterPage rasterPage,
            out IntPtr rafImageHandle )
        {
            // get param struct and fill it
            A.EAF bitmap;
            // Header for a 1-bit image. m_rowBytes of 0 lets the engine work out the row stride;
            // m_imageOrigin -1 marks the same origin the 4- and 8-bit paths use.
            bitmap = new A.EAF();
            {
                bitmap.imageDimensions.x = (uint)rasterPage.DIB.Width;
                bitmap.imageDimensions.y = (uint)rasterPage.DIB.Height;
                bitmap.imageResolution.x = (uint)rasterPage.DIB.HorizontalResolution;
                bitmap.imageResolution.y = (uint)rasterPage.DIB.VerticalResolution;
                bitmap.bytesPerLine = 0;
                bitmap.bitsPerPixel = 1;
                bitmap.imageOrigin = -1;
            }

            // call native function to create RAF bitmap
            int ret = A.NativeMethods.kRecStartWriteImg(
                this.Handle.Value,
                ref bitmap);
            A.RecUtils.CheckError( ret );

            // now copy the ImGear bitmap into the app region
            int rowBytes = ( rasterPage.DIB.Width + 7 ) / 8;
            // Row size rounded up to whole bytes; for example, a width of 1700 gives (1700+7)/8 =
            // 212 bytes.
            byte[] bits = new byte[rowBytes];
            // Unmanaged buffer for one row, reused for every row and freed in the finally block.
            IntPtr pBits = Marshal.AllocCoTaskMem( rowBytes );

            // Becomes true only when palette entry 0 is white (255,255,255); in that case the bits
            // are passed through unchanged.
            bool isInverted = false;
            if (rasterPage.DIB.Palette != null)
            {
                if (rasterPage.DIB.Palette.Length > 0)
                {
                    if (rasterPage.DIB.Palette[0].Red == 255)
                    {
                        if (rasterPage.DIB.Palette[0].Green == 255)
                        {
                            if (rasterPage.DIB.Palette[0].Blue == 255)
                            {
                                isInverted = true;
                            }
                        }
                    }
                }
            }

            try
            {
                // Write bitmap
                for ( int i = 0; i < rasterPage.DIB.Height; i++ )
                {
                    // Expects each raster row to hold an int[]; a different Content type throws an
                    // InvalidCastException here.
                    A.WN.S( (int[])rasterPage.DIB.GetRaster( i ).Content, bits, 0, rowBytes );

                    // Otherwise every bit is flipped, so the pixel values the engine receives
                    // match those of a palette whose entry 0 is white.
                    if (!isInverted)
                        for (int j = 0; j < rowBytes; j++) bits[j] = (byte)~bits[j];

                    Marshal.Copy( bits, 0, pBits, bits.Length );

                    ret = A.NativeMethods.kRecWriteImg(
                        this.Handle.Value,
                        pBits );
                    A.RecUtils.CheckError( ret );
                }

                // get the handle exposed via structure member
                ret = A.NativeMethods.kRecStopWriteImg(
                    this.Handle.Value,
                    out rafImageHandle );

                A.RecUtils.CheckError( ret );
            }
            finally
            {
                // always free the memory
                Marshal.FreeCoTaskMem( pBits );
            }
        }

        private void ImportImGearBitmapToRafImage2(
            ImGearRasterPage rasterPage,
            out IntPtr rafImageHandle )
        {
            ImGearRectangle imageExtent = rasterPage.DIB.Bounds;
            // Converted to a GDI+ Bitmap only to give the engine a pixel buffer in a known format.
            // Source, destination and clip are all the full image extent.
            Bitmap bitmap = ImGearRasterProcessing.Export(
                rasterPage,
                imageExtent,
                imageExtent,
                imageExtent,
                ImGearInterpolationOptions.GetDefault( ImGearInterpolations.NEAREST_NEIGHBOR ),
                new ImGearRGBQuad( 0, 0, 0 ),
                42,
                42 );
            Rectangle rect = new Rectangle( 0, 0, bitmap.Width, bitmap.Height );
            // The lock gives Scan0 and Stride for the engine's load call; it is released in the
            // finally block.
            BitmapData bitmapData = bitmap.LockBits(
                rect,
                ImageLockMode.ReadOnly,
                bitmap.PixelFormat );

            try
            {
                // get param struct and fill it
                A.EAF igBitmap = new A.EAF();

                int depth = 0;
                switch ( bitmapData.PixelFormat )
                {
                    case PixelFormat.Format24bppRgb:
                        depth = 24;
                        // 24-bit RGB gets origin 0 while the indexed formats get -1, matching the
                        // row order each format uses in this path.
                        igBitmap.imageOrigin = 0;
                        break;
                    case PixelFormat.Format1bppIndexed:
                        depth = 1;
                        igBitmap.imageOrigin = -1;
                        break;
                    case PixelFormat.Format8bppIndexed:
                        depth = 8;
                        igBitmap.imageOrigin = -1;
                        break;
                    case PixelFormat.Format4bppIndexed:
                        depth = 4;
                        igBitmap.imageOrigin = -1;
                        break;
                    default:
                        // Any other format, 32bpp among them, throws here, and the finally block
                        // still unlocks and disposes the bitmap.
                        ImGearException.ThrowError(
                            ImGearErrorCodes.UNSUPPORTED_PIXEL_FORMAT,
                            A.ABF.B(4044) +
                            bitmapData.PixelFormat );
                        break;
                }

                igBitmap.imageDimensions.x = (uint)bitmapData.Width;
                igBitmap.imageDimensions.y = (uint)bitmapData.Height;
                igBitmap.imageResolution.x = (uint)rasterPage.DIB.HorizontalResolution;
                igBitmap.imageResolution.y = (uint)rasterPage.DIB.VerticalResolution;
                // The GDI+ Stride is passed through unchanged, so the engine reads any row padding
                // exactly as GDI+ lays it out.
                igBitmap.bytesPerLine = (uint)bitmapData.Stride;
                igBitmap.bitsPerPixel = (ushort)depth;

                // Auto binarization is set before the load, since the load call does the
                // conversion.
                int ret = A.NativeMethods.SetImageConversion(
                    this.Handle.Value,
                    ImgConversionMode.Default,
                    ImgBinarizeMode.Auto,
                    ImgScaleMode.None );

                A.RecUtils.CheckError( ret );

                ret = A.NativeMethods.kRecLoadImgM(
                    this.Handle.Value,
                    bitmapData.Scan0,
                    ref igBitmap,
                    out rafImageHandle );

                A.RecUtils.CheckError( ret );

                // Only 8-bit images get a palette. For 1- and 4-bit images the engine's own
                // handling of indexed data is left as it is.
                if ( depth == 8 )
                {
                    if ( rasterPage.DIB.ColorSpace.Color ==
                        ImGearColorSpaceIDs.Gy )
                    {
                        // A grayscale image is given a null palette, so the engine reads the index
                        // values directly as gray levels.
                        ret = A.NativeMethods.kRecSetImgPalette(
                            rafImageHandle,
                            IntPtr.Zero );

                        A.RecUtils.CheckError( ret );
                    }
                    else
                    {
                        // setup the extended palette
                        byte[] extPalette = new byte[256*3];
                        for ( int i = 0; i < extPalette.Length; i += 3 )
                        {
                            // This assumes the bitmap palette has all 256 entries; a shorter
                            // palette throws on Entries.
                            extPalette[i] = bitmap.Palette.Entries[i / 3].R;
                            extPalette[i+1] = bitmap.Palette.Entries[i / 3].G;
                            extPalette[i+2] = bitmap.Palette.Entries[i / 3].B;
                        }

                        // apply the palette to the image
                        ret = A.NativeMethods.kRecSetImgPalette(
                            rafImageHandle,
                            extPalette );

                        A.RecUtils.CheckError( ret );
                    }
                }
            }
            finally
            {
                // always free the memory
                bitmap.UnlockBits( bitmapData );
                // The engine holds rafImageHandle from here on, so the bitmap can be disposed once
                // the load has returned.
                bitmap.Dispose();
            }
        }

        // the native caller of our progress callback
        internal void SetCallback( bool fSet )
        {
            if ( fSet )
            {
                // The delegate is stored in a field before being handed to native code; if it were
                // only a local it could be collected while still registered.
                this.m_callback = new ImageGear.Recognition.ProgressCallback( ProgressCallback );

                int ret = A.NativeMethods.kRecSetCBProgMon(
                    this.Handle.Value,
                    this.m_callback,
                    IntPtr.Zero );

                A.RecUtils.CheckError( ret );
            }
            else
            {
                // Unregistering is skipped when no callback is set, which makes repeated calls
                // harmless.
                if ( this.m_callback != null )
                {
                    int ret = A.NativeMethods.kRecSetCBProgMon(
                        this.Handle.Value,
                        null,
                        IntPtr.Zero );

                    // The field is cleared only after native code has been given null, so the
                    // delegate stays alive for as long as it is registered.
                    this.m_callback = null;

                    A.RecUtils.CheckError( ret );
                }
            }
        }

        // the callback we send to the native object -
        // it contacts events we provide
        private int ProgressCallback(
            ref ProgressMonitor callbackData,
            IntPtr pUserData )
        {
            ImGearRecProcess eventType = ImGearRecProcess.UNKNOWN;

            try
            {
                // If the cast fails, UNKNOWN is kept, so the progress report still reaches
                // listeners.
                eventType = (ImGearRecProcess)callbackData.Stage;
            }
            catch
            {
                // leave the default in place
            }

            ImGearRecProgressEventArgs progressArgs = new ImGearRecProgressEventArgs(
                eventType, callbackData.Percent );

            // Copies can race with add or remove calls on another thread; the field is read
            // directly without a local copy.
            if ( this.m_progress != null )
            {
                // fire our Progress event, if somebody is listening
                this.m_progress( this, progressArgs );
            }

            if ( progressArgs.Abort )
            {
                // A return of 1 asks the engine to abort; 0 lets it continue.
                return ( 1 );
            }
            else
            {
                return ( 0 );
            }
        }

        #endregion

        #region Public methods and properties

        /// <summary>
        /// Converts an ImGearRasterPage object to an ImGearRecPage object.
        /// </summary>
        /// <param name="page">
        /// Reference to an ImGearRasterPage object that you want to convert.
        /// </param>
        /// <returns>
        /// An instance of an ImGearRecPage object produced from the specified
        /// ImGearRasterPage instance.
        /// </returns>
        public ImGearRecPage ImportPage( ImGearRasterPage page )
        {
            // Resolution is checked first, so a zero-DPI image always reports
            // NO_RECOGNITION_RESOLUTION, even when it is also too small.
            if ( page.DIB.HorizontalResolution == 0 || page.DIB.VerticalResolution == 0 )
            {
                ImGearException.ThrowError(
                    ImGearErrorCodes.NO_RECOGNITION_RESOLUTION);
            }

            // A width or height of 1 or less is rejected, for example a 1x500 image.
            if ( page.DIB.Width <= 1 || page.DIB.Height <= 1 )
            {
                ImGearException.ThrowError(
                    ImGearErrorCodes.RECOGNITION_BITMAP_TOO_SMALL,
                    A.ABF.B(4097),
                    page.DIB.Width,
                    page.DIB.Height );
            }

            A.RecUtils.Log(
                A.ABF.B(4170) );

            IntPtr rafImageHandle;
            // 1-bit images are copied row by row through the engine's image-building calls; every
            // other bit depth goes through the GDI+ conversion path.
            if ( page.DIB is A.WY )
            {
                ImportImGearBitmapToRafImage( page, out rafImageHandle );
            }
            else
            {
                ImportImGearBitmapToRafImage2( page, out rafImageHandle );
            }

            A.RecUtils.Log(
                A.ABF.B(4249) );

            // The returned page holds the native image handle on this instance's settings handle.
            ImGearRecPage recPage = new ImGearRecPage(
                this.Handle, this, rafImageHandle );

            return ( recPage );
        }

        /// <summary>
        /// Returns whether a given feature is licensed.
        /// </summary>
        /// <remarks>
        /// <para>ImGearRecognition for .NET supports several licensed features that you
        /// can verify before attempting to use. For example, if the user's
        /// license does not include ImGearRecognition's formatted output module, you can
        /// use the IsFeatureLicensed method to prevent the module from being
        /// used, and the end user from encountering errors.</para>
        /// </remarks>
        public bool IsFeatureLicensed( ImGearRecLicenseFeature feature )
        {
            return A.LicenseHelper.IsLicenseFeatureEnabled( feature );
        }

        /// <summary>
        /// Loads settings for the Recognition object from a file.
        /// </summary>
        /// <param name="path">
        /// Path to load the settings file from.
        /// </param>
        public void LoadSettings( string path )
        {
            int ret = A.NativeMethods.kRecLoadSettings( this.Handle.Value, path );
            A.RecUtils.CheckError( ret );
        }

        /// <summary>
        /// Saves settings from the Recognition object to a file.
        /// </summary>
        /// <param name="path">
        /// Path to save the settings file at.
        /// </param>
        public void SaveSettings( string path )
        {
            int ret = A.NativeMethods.kRecSaveSettings( this.Handle.Value, path );
            A.RecUtils.CheckError( ret );
        }

        /// <summary>
        /// Restores default settings to the Recognition settings.
        /// </summary>
        public void ResetToDefaultSettings()
        {
            int ret = A.NativeMethods.kRecSetDefaults( this.Handle.Value );
            // The native reset would clear the deskew preference; it is set again to keep the
            // default the constructor applied. The reset result is checked only after this write.
            this.m_modules.Asian.IgnoreAsianTextForDeskew = true;
            A.RecUtils.CheckError( ret );
        }

        /// <summary>
        /// Gets recognition module collection.
        /// </summary>
        public ImGearRecModuleCollection Modules
        {
            get
            {
                return ( this.m_modules );
            }
        }

        /// <summary>
        /// Gets recognition output manager.
        /// </summary>
        public ImGearRecOutputManager OutputManager
        {
            get
            {
                return ( this.m_outputManager );
            }
        }

        /// <summary>
        /// Gets recoginition preprocessing settings.
        /// </summary>
        public ImGearRecPreprocessingSettings Preprocessing
        {
            get
            {
                return ( this.m_preprocessing );
            }
        }

        /// <summary>
        /// Gets recoginition settings.
        /// </summary>
        public ImGearRecRecognitionSettings Recognition
        {
            get
            {
                return ( this.m_recognition );
            }
        }

        #endregion

        #region Events

        /// <summary>
        /// Occurs when the recognition engine reports progress.
        /// </summary>
        public event ImGearRecProgressEventHandler Progress
        {
            add
            {
                // Plain delegate combine without locking; ProgressCallback reads this field on
                // each progress report.
                this.m_progress += value;
            }
            remove
            {
                this.m_progress -= value;
            }
        }
        #endregion
    }
    #endregion
}
