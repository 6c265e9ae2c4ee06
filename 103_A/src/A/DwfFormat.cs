/*
 * Adapts a native DWF library to the format interface inherited from GY, so drawings can be
 * detected, counted, loaded and saved. Each entry point that reaches the library takes the static
 * SyncRoot lock and forwards to a private method ending in B. That method clears the library's
 * error list, works through a native reader or writer handle, and calls CheckErrorsB to turn any
 * recorded native error into an ImGearException. The handle is then released in a finally block.
 * Options flow from two registered control parameters into a DwfControl built by MO, which the
 * load and save paths cast back from their CY argument.
 */
using System;
using System.IO;
using ImageGear.Formats;
using ImageGear.Core;
using ImageGear.Vector;

namespace A
{
    /// <summary>
    /// Carries the options that MO copies out of the control parameters: RasterDpi is passed to
    /// every DWFCreateReader call, and RasterFormat chooses the integer given to DWFCreateWriter
    /// when saving.
    /// </summary>
    internal class DwfControl : CY
    {
        public int RasterDpi;
        public ImageGear.Formats.ImGearFormats RasterFormat;

        public DwfControl()
        {
        }
    }
    #region DWF Format Interface

    /// <summary>
    /// DWF format implementation.
    /// </summary>
    internal class DwfFormat : GY
    {
        internal DwfFormat()
        {
            InitFormat();
            InitControlParams();
        }

        /// <summary>
        /// This one lock object is shared by every instance and is also taken by ImGearDWF while it
        /// creates a format. The native error functions take no handle, so without the lock,
        /// overlapping operations would share one error list. Monitor locks are re-entrant, so JO
        /// can call TN while already holding it.
        /// </summary>
        public static object SyncRoot = new object();

        void InitFormat()
        {
            this.A = ImageGear.Formats.ImGearFormats.DWF;
            this.B = YOE.B(6787);
            this.C = YOE.B(6794);
            this.D = YOE.B(6829);
        }

        void InitControlParams()
        {
            // These parameter names must match the ones MO looks up. The defaults 512 and 14 are
            // what MO copies unless a caller changes them.
            G.B(new ImageGear.Formats.ImGearControlParameter(YOE.B(6840), 512));
            G.B(new ImageGear.Formats.ImGearControlParameter(YOE.B(6851), 14));
        }

        public override CY MO()
        {
            DwfControl res = new DwfControl();
            res.RasterDpi    = (int) G.GetByName(YOE.B(6840)).Value;
            res.RasterFormat = (ImageGear.Formats.ImGearFormats) G.GetByName(YOE.B(6851)).Value;
            return res;
        }

        [System.Security.Permissions.PermissionSetAttribute(System.Security.Permissions.SecurityAction.Assert, Name = "FullTrust")]
        public override int TN(FH istream, CY current)
        { lock (SyncRoot) { return GetPageCountB(istream, current); } }

        [System.Security.Permissions.PermissionSetAttribute(System.Security.Permissions.SecurityAction.Assert, Name = "FullTrust")]
        public override bool GO(FH istream)
        { lock (SyncRoot) { return TestB(istream); } }

        /// <summary>
        /// HO passes a null buffer, so LoadPageB reads the stream itself. JO instead reads once and
        /// shares one buffer across all requested pages.
        /// </summary>
        [System.Security.Permissions.PermissionSetAttribute(System.Security.Permissions.SecurityAction.Assert, Name = "FullTrust")]
        public override ImageGear.Core.ImGearPage HO(FH istream, int nPage, IW ioMsg, CY current)
        { lock (SyncRoot) { return LoadPageB(istream, nPage, ioMsg, current, null); } }

        public override ImageGear.Core.ImGearRasterPage IO(FH istream, int nPage, IW ioMsg, CY current)
        { return null; }

        [System.Security.Permissions.PermissionSetAttribute(System.Security.Permissions.SecurityAction.Assert, Name = "FullTrust")]
        public override ImageGear.Core.ImGearDocument JO(FH istream, int nFirstPage, int nLastPage, IW ioMsg, CY current)
        { lock (SyncRoot) { return LoadDocumentB(istream, nFirstPage, nLastPage, ioMsg, current); } }

        public override bool ZN(ImageGear.Core.ImGearPage image, ImageGear.Formats.ImGearCompressions Compression, ImGearSaveOptions saveOptions )
        { return true; }

        [System.Security.Permissions.PermissionSetAttribute(System.Security.Permissions.SecurityAction.Assert, Name = "FullTrust")]
        public override void KO(ImageGear.Core.ImGearPage image, FH ostream, int nPage, ImageGear.Formats.ImGearCompressions Compression, ImageGear.Formats.ImGearSavingModes SavingMode, ImGearSaveOptions saveOptions, CY current)
        { lock (SyncRoot) { SavePageB(image, ostream, nPage, Compression, SavingMode, saveOptions, current); } }

        /// <summary>
        /// Multi-page saving always fails; only single pages can be saved, through KO.
        /// </summary>
        /// <summary>
        /// No metadata is read from a drawing, so the head is empty; writing metadata alone is
        /// refused like saving a document.
        /// </summary>
        public override ImGearMetadataHead CO(FH stream, ImGearLoadOptions loadOptions)
        {
            return new ImGearMetadataHead();
        }

        public override void EO(FH source, FH target, ImGearMetadataHead metadata)
        {
            ImGearException.ThrowError(ImGearErrorCodes.IG_ERROR_SAVE_MULTI_PAGE_NOT_SUPPORTED);
        }

        public override void LO(ImageGear.Core.ImGearDocument doc, FH ostream, int nFirstPage, ImageGear.Formats.ImGearCompressions Compression, ImageGear.Formats.ImGearSavingModes SavingMode, ImGearSaveOptions saveOptions, CY current)
        { ImGearException.ThrowError(ImGearErrorCodes.IG_ERROR_SAVE_MULTI_PAGE_NOT_SUPPORTED); }

        // Check errors
        void CheckErrorsB()
        {
            // Only the last recorded error, at index iCount - 1, is reported, and earlier ones are
            // dropped. Only buffer.Length - 1 bytes are offered to the call, so the final byte of
            // the zero-filled buffer lies outside what it may fill.
            int iCount = DwfNative.DWFGetErrorCount();
            if (iCount > 0)
            {
                int iCode = 0;
                byte[] buffer = new byte[1024];
                int iRes = DwfNative.DWFGetError(iCount - 1, ref iCode, buffer, buffer.Length - 1);
                ImGearException.ThrowError(ImGearErrorCodes.IG_ERROR_DWF_ERROR, HEE.B(buffer));
            }
        }

        // Load document pages
        ImGearDocument LoadDocumentB(FH istream, int nPage, int nLastPage, IW ioMsg, CY current)
        {
            ImGearDocument doc  = new ImGearDocument();

            // A negative nLastPage means the whole drawing: it is replaced by the page count. The
            // loop stops before nLastPage, so nPage 0 with nLastPage 3 loads pages 0, 1 and 2.
            // Pages returned as null are skipped rather than added.
            if( nLastPage < 0 )
                nLastPage   = this.TN(istream, current);
            int i;
            // The source bytes are read once here and reused for every page. Each LoadPageB call
            // still builds and destroys its own native reader over them.
            byte[] buffer = new byte[istream.QB];
            istream.VB(buffer, 0, buffer.Length);
            for (i = nPage; i < nLastPage; i++)
            {
                ImGearPage imgIns = LoadPageB(istream, i, ioMsg, current, buffer);
                if (imgIns != null)
                    doc.Pages.Add(imgIns);
            }
            return doc;
        }

        // Test function
        private bool TestB(FH istream)
        {
            try
            {
                // When istream.QB is 12 or less, the test answers false without reading. Otherwise
                // only the first 12 bytes go to DWFDetect, and any nonzero result counts as a
                // match.
                if (istream.QB > 12)
                {
                    byte[] buffer = new byte[12];
                    istream.VB(buffer, 0, buffer.Length);
                    int iRes = DwfNative.DWFDetect(buffer, buffer.Length);
                    return iRes != 0;
                }
            }
            catch (EndOfStreamException ex)
            {
                // An end-of-stream failure reaches the caller, while every other exception becomes
                // a plain false.
                throw ex;
            }
            catch
            {
                return false;
            }
            return false;
        }

        // Get page count function
        private int GetPageCountB(FH istream, CY current)
        {
            int iRes = 0;
        	IntPtr vpBuffer = System.IntPtr.Zero; 
            try
            {
                // Clearing first means CheckErrorsB sees only errors raised during this call.
                DwfNative.DWFClearErrors();

                // A CY that is not a DwfControl throws InvalidCastException here, which the catch
                // below replaces with a DWF error.
                DwfControl control = (DwfControl)current;

                byte[] buffer = new byte[istream.QB];
                istream.VB(buffer, 0, buffer.Length);
                vpBuffer = DwfNative.DWFCreateReader(buffer, buffer.Length, control.RasterDpi);
                iRes = DwfNative.DWFGetPageCount(vpBuffer);
                CheckErrorsB();
            }
            catch (System.Exception ex)
            {
                // ImGearExceptions, including those from CheckErrorsB, pass through unchanged. Any
                // other exception is replaced by a DWF error with a fixed message.
                if (ex is ImGearException)
                    throw ex;
                else
                   ImGearException.ThrowError(ImGearErrorCodes.IG_ERROR_DWF_ERROR, YOE.B(7027));
            }
            finally
            {
        		// Once created, the reader is released on every path, including after an error.
        		if(vpBuffer != System.IntPtr.Zero)
        		{
        			DwfNative.DWFDestroyReader(vpBuffer);
        		}
            }
            return iRes;
        }

        // Load Page function
        private ImGearPage LoadPageB(FH istream, int nPage, IW ioMsg, CY current, byte[] buffer)
        {
            ImGearPage imgRes = null;
        	IntPtr vpBuffer = System.IntPtr.Zero;
            IntPtr imgData = System.IntPtr.Zero;
            try
            {
                DwfNative.DWFClearErrors();

                DwfControl control = (DwfControl)current;
                // JO supplies a shared buffer; a null buffer means a single-page load that reads
                // its own copy.
                if (buffer == null)
                {
                    buffer = new byte[istream.QB];
                    istream.VB(buffer, 0, buffer.Length);
                }
                vpBuffer = DwfNative.DWFCreateReader(buffer, buffer.Length, control.RasterDpi);

                int nType = 0;
                int iSize = 0;

                // Type 0 means the page comes back as iSize bytes of an ordinary image file, which
                // is decoded below. Any other type is read as vector data.
                DwfNative.DWFGetPageType(vpBuffer, nPage, ref nType, ref iSize);

                if (nType == 0)
                {
                    byte[] imgBuffer = new byte[iSize];

                    DwfNative.DWFReadRasterPage(vpBuffer, nPage, imgBuffer, iSize);

                    System.IO.MemoryStream ms = new System.IO.MemoryStream(imgBuffer);

                    // Only the first page, index 0, of the extracted image is loaded.
                    imgRes = ImageGear.Formats.ImGearFileFormats.LoadPage(ms, 0);

                    CheckErrorsB();
                }
                else
                {
                    // Vector pages are declared as RGB with 8 bits per channel.
                    int[] bitsPerSample = { 8, 8, 8 };
                    int iWidth = 0, iHeight = 0;
                    // The native call fills imgData with a pointer and the page's width and
                    // height. The page built below keeps that pointer after the reader is
                    // destroyed in the finally block.
                    DwfNative.DWFReadVectorPage(vpBuffer, nPage, ref imgData, ref iWidth, ref iHeight);

                    CheckErrorsB();
                    imgRes  = new ImGearVectPage(iWidth, iHeight, new ImGearColorSpace(ImGearColorSpaceIDs.RGB), bitsPerSample);
                    ((ImGearVectPage)imgRes).CB.A = imgData;
                }
            }
            catch (System.Exception ex)
            {
                // imgData is nonzero only once DWFReadVectorPage has set it. This branch therefore
                // covers failures on the vector path, such as CheckErrorsB throwing or the page
                // constructor failing.
                if (imgData != System.IntPtr.Zero)
        		{
                    UUD.F(imgData);
        		}
                if (ex is ImGearException)
                    throw ex;
                else
                   ImGearException.ThrowError(ImGearErrorCodes.IG_ERROR_DWF_ERROR, YOE.B(6874));
            }
            finally
            {
        		if(vpBuffer != System.IntPtr.Zero)
        		{
        			DwfNative.DWFDestroyReader(vpBuffer);
        		}
            }
            return imgRes;
        }

        // Save Page function
        private void SavePageB(ImGearPage image, FH ostream, int nPage, ImageGear.Formats.ImGearCompressions Compression, ImageGear.Formats.ImGearSavingModes SavingMode, ImGearSaveOptions saveOptions, CY current)
        {
            ImGearLicense.E(true);

            IntPtr vpBuffer = System.IntPtr.Zero;
            byte[] buffer   = null;
            int imgSize = 0;
            IntPtr ppData   = System.IntPtr.Zero;
            try
            {
                DwfNative.DWFClearErrors();

                // A vector page hands its own native data pointer to the writer. That pointer
                // belongs to the page, so the finally block destroys only the writer, not
                // vpBuffer. A zero pointer is rejected.
                if (image is ImGearVectPage)
                {
                    ImGearVectPage impPage = (ImGearVectPage)image;
                    vpBuffer = impPage.VectorData.A;
                    if (vpBuffer == System.IntPtr.Zero)
                    {
                        ImGearException.ThrowError(ImGearErrorCodes.IG_ERROR_NULL_PTR, YOE.B(6905));
                    }
                }
                else if (image is ImGearRasterPage)
                {
                    // A raster page is instead encoded as BMP in memory, and those bytes go to the
                    // writer; an empty result is rejected. A page of neither kind reaches the
                    // writer with a zero pointer, a null buffer and size 0.
                    ImGearRasterPage impPage = (ImGearRasterPage)ImGearLicense.F(image);
                    System.IO.MemoryStream t = new System.IO.MemoryStream();
                    ImGearFileFormats.SavePage(impPage, t, 0, ImageGear.Formats.ImGearSavingModes.OVERWRITE, ImGearSavingFormats.BMP);
                    buffer  = t.ToArray();
                    if (buffer == null || buffer.Length == 0)
                    {
                        ImGearException.ThrowError(ImGearErrorCodes.IG_ERROR_NULL_PTR, YOE.B(6948));
                    }
                    imgSize = buffer.Length;
                }
                DwfControl control = (DwfControl)current;
                int bpp;
                // Each listed RasterFormat maps to a fixed integer passed as the writer's fourth
                // argument. Any format not listed uses 33.
                switch (control.RasterFormat)
                {
                    case ImGearFormats.PNG:
                        bpp = 2;
                        break;
                    case ImGearFormats.JPEG:
                        bpp = 4;
                        break;
                    case ImGearFormats.TIFF:
                        bpp = 14;
                        break;
                    case ImGearFormats.JBIG2:
                        bpp = 21;
                        break;
                    case ImGearFormats.JPEG2K:
                        bpp = 39;
                        break;
                    default:
                        bpp = 33;
                        break;
                }
                // Width and height come from image.DIB for both page kinds. The loop below treats
                // the value DWFWriteContent returns as the total content length.
                ppData = DwfNative.DWFCreateWriter(vpBuffer, image.DIB.Width, image.DIB.Height, bpp, buffer, imgSize);
                int iLen = DwfNative.DWFWriteContent(ppData);

                byte[] cbBuffer = new byte[4096];
                int iStart = 0;
                // Content is copied out 4096 bytes at a time. For iLen 10000 the chunks are 4096
                // at offset 0, 4096 at 4096 and 1808 at 8192; then iSize is 0 and the loop ends. A
                // zero or negative iLen writes nothing.
                while( iLen > 0 )
                {
                    int iSize = iLen >= (iStart + cbBuffer.Length) ? cbBuffer.Length : iLen - iStart;

                    if (0 >= iSize)
                        break;
                    DwfNative.DWFFlushInternalBuffer(ppData, cbBuffer, iStart, iSize);
                    iStart = iStart + iSize;
                    ostream.XB(cbBuffer, 0, iSize);
                }
                // Native errors are checked only after all content has gone to ostream, so a
                // failure can leave partial output there.
                CheckErrorsB();
            }
            catch (System.Exception ex)
            {
                if (ex is ImGearException)
                    throw ex;
                else
                   ImGearException.ThrowError(ImGearErrorCodes.IG_ERROR_DWF_ERROR, YOE.B(6874));
            }
            finally
            {
        		// Once created, the writer is destroyed on every path; its return value is not
        		// used.
        		if(ppData!=System.IntPtr.Zero)
        		{
        			IntPtr t = DwfNative.DWFDestroyWriter(ppData);
        		}
            }
        }
    }

    #endregion
}
