/*
 * Base class that connects the imaging library's format hooks to the native CAD library declared
 * in OZD. The constructor registers six named control parameters and four callback delegates with
 * the native side; MO copies the parameter values into an NZD, which LoadPage and SavePage later
 * cast their options argument to. Loading through HO or JO and saving through KO run under the
 * static lock FN, which QZD's detection and the factory methods in ImGearCAD also take, so only
 * one of these native call sequences runs at a time. LoadPage turns native output into a vector
 * page, and SavePage asks the virtual GP for an output buffer and writes it to the stream.
 */
using System;
using System.Security.Permissions;

using IGCmz = ImageGear.Formats.ImGearCompressions;

using ImageGear.Core;
using ImageGear.Formats;


// Base class of the CAD formats
namespace A
{ //----------------------------------------------------------------------------------

    [PermissionSet(SecurityAction.Assert, Name = "FullTrust")]
    internal abstract class PZD : GY
    {
        // "all callback delegates needs to be kept alive in memory".
        // Otherwise they might be garbage collected and therefore cannot be called.
        private UUD.OUD _createCallback = new UUD.OUD(UUD.TR);

        private UUD.PUD _fillCallback = new UUD.PUD(UUD.UR);
        private UUD.RUD _destroyCallback = new UUD.RUD(UUD.WR);
        private UUD.QUD _deleteCallback = new UUD.QUD(UUD.VR);


        /// <summary>
        /// Parameters are registered before the callbacks; each instance passes its own delegate
        /// fields, which stay reachable as long as the instance does.
        /// </summary>
        internal PZD()
        {
            InitParameters();

            OZD.N(_createCallback, _fillCallback, _destroyCallback, _deleteCallback);
        }

        //------------------------------------------------------------------------------

        public static object FN = new object();

        /// <summary>
        /// Names here must match those MO looks up; defaults are Type 512, empty password and
        /// background color, ReadOptions false, ReadOpt 0 and OutputFormat YOE.B(10608).
        /// </summary>
        private void InitParameters()
        {
            this.G.B(
            new ImageGear.Formats.ImGearControlParameter(YOE.B(6840), 512));

            this.G.B(
            new ImageGear.Formats.ImGearControlParameter(YOE.B(10538), ""));

            this.G.B(
            new ImageGear.Formats.ImGearControlParameter(YOE.B(10555), false));

            this.G.B(
            new ImageGear.Formats.ImGearControlParameter(YOE.B(7975), 0));

            this.G.B(
            new ImageGear.Formats.ImGearControlParameter(YOE.B(10576), ""));

            this.G.B(
            new ImageGear.Formats.ImGearControlParameter(YOE.B(10593), YOE.B(10608)));
        }


        public override CY MO()
        {
            NZD ibwHead = new NZD();

            // Values are unboxed to exact types, so a parameter whose Value was replaced with
            // another type, such as a long for Type, throws InvalidCastException here.
            ibwHead.Type = (int)this.G.GetByName(YOE.B(6840)).Value;
            ibwHead.ReadOptions = (bool)this.G.GetByName(YOE.B(10555)).Value;
            ibwHead.Password = (string)this.G.GetByName(YOE.B(10538)).Value;
            ibwHead.ReadOpt = (int)this.G.GetByName(YOE.B(7975)).Value;
            ibwHead.BackgroundColor = (string)this.G.GetByName(YOE.B(10576)).Value;
            ibwHead.OutputFormat = (string)this.G.GetByName(YOE.B(10593)).Value;

            return ibwHead;
        }


        /// <summary>
        /// Always one page, whatever the stream holds; LoadDocument uses this as its end index.
        /// </summary>
        public override int TN(FH fileStream, CY options)
        {
            return 1;
        }


        [PermissionSet(SecurityAction.Assert, Name = "FullTrust")]
        public override ImageGear.Core.ImGearPage HO(FH fileStream, int index,
                                    IW cs,
                                               CY loadOptions)
        {
            ImGearPage outXg;

            // FN is static, so this lock serializes loads across every CAD format instance, not
            // only this one.
            lock (FN)
            {
                outXg = LoadPage(fileStream, index, cs, loadOptions);
            }

            return outXg;
        }   // HO()

        //-------------------------------------------------------------

        public override ImageGear.Core.ImGearRasterPage IO(FH fileStream, int index,
                                    IW cs,
                                               CY opt7load)
        {
            // Loading as a raster page is refused; pages come only as vector pages from HO.
            ImageGear.Core.ImGearException.ThrowError(ImGearErrorCodes.ERR_UNSUPPORTED);

            return null;
        }

        //------------------------------------------------------------------------------

        [PermissionSet(SecurityAction.Assert, Name = "FullTrust")]
        public override ImageGear.Core.ImGearDocument JO(FH fileStream, int index1,
                         int index2, IW cs, CY stProps)
        {
            ImGearDocument outXgDoc;

            lock (FN)
            {
                outXgDoc = LoadDocument(fileStream, index1, index2, cs, stProps);
            }

            return outXgDoc;
        }

        //------------------------------------------------------------------------------

        public override bool ZN(ImageGear.Core.ImGearPage spgImg,
                                IGCmz          iComprTyp,
                                ImGearSaveOptions   stpSaveAtrbVales)
        {
            // Accepts any page, compression and options without checks.
            return true;
        }


        [PermissionSet(SecurityAction.Assert, Name = "FullTrust")]
        public override void KO(ImageGear.Core.ImGearPage page, FH fileStream, int index,
                                    IGCmz compType,
                                     ImGearSavingModes saveMode,
                                     ImGearSaveOptions saveProps,
                                     CY fmtParams)
        {
            lock (FN)
            {
                SavePage(page, fileStream, index, compType, saveMode, saveProps, fmtParams);
            }
        }
        //-------------------------------------------------------------

        public override void LO(ImageGear.Core.ImGearDocument spgDoc, FH fileStream, int index,
                                    IGCmz compType,
                                     ImGearSavingModes saveMode,
                                     ImGearSaveOptions saveProps,
                                     CY fmtParams)
        {
            // Whole documents cannot be saved; only single pages through KO.
            ImageGear.Core.ImGearException.ThrowError(ImGearErrorCodes.ERR_UNSUPPORTED);
        }

        /// <summary>
        /// No metadata is read from a drawing, so the head is empty; writing metadata alone is
        /// refused like saving a document.
        /// </summary>
        public override ImageGear.Core.ImGearMetadataHead CO(FH fileStream, ImGearLoadOptions loadOptions)
        {
            return new ImageGear.Core.ImGearMetadataHead();
        }

        public override void EO(FH source, FH target, ImageGear.Core.ImGearMetadataHead metadata)
        {
            ImageGear.Core.ImGearException.ThrowError(ImGearErrorCodes.ERR_UNSUPPORTED);
        }

        private ImageGear.Core.ImGearPage LoadPage(FH fileStream,
                                            int indx1,
                                            IW cs,
                                               CY stProps)
        {
            int i = 0;

            ImageGear.Vector.ImGearVectPage page = null;
            int retVal = -1;

            GEE dataA;

            dataA = new GEE();

            // A 1024-byte buffer the native reader can fill; the palette code below reads it as
            // 256 entries of four bytes.
            dataA.E = new byte[1024];
            dataA.E[0] = 9;

            NZD loadParams = (NZD)stProps;

            // Both handles start at zero; a nonzero F after the call is what marks a produced
            // image.
            dataA.F = IntPtr.Zero;
            dataA.G = IntPtr.Zero;

            try
            {
                // For a file stream the native library opens the file by its name, so the stream's
                // position and contents are not used; any other stream is copied into memory.
                if (fileStream.OB is System.IO.FileStream)
                {
                    System.IO.FileStream fStrm = (System.IO.FileStream)fileStream.OB;

                    retVal = OZD.D(
                     fStrm.Name,
                     loadParams.Type,
                     loadParams.Password,
                     loadParams.ReadOptions == true ? -1 : 0,
                     loadParams.ReadOpt,
                     loadParams.BackgroundColor,
                     ref dataA);
                }
                else
                {
                    System.IO.Stream strm4_Data = fileStream.OB;

                    // Length works only on streams that can seek, and a NotSupportedException
                    // becomes ERR_UNSUPPORTED in the catch below. The loop copes with Read
                    // returning fewer bytes than asked and stops at the end of data, leaving an
                    // unfilled tail as zeros while the full length is still passed on.
                    byte[] bytsInFileSource = new byte[strm4_Data.Length];

                    int totalRead = 0;
                    int bytesRead;
                    while (totalRead < bytsInFileSource.Length &&
                           (bytesRead = strm4_Data.Read(bytsInFileSource, totalRead, bytsInFileSource.Length - totalRead)) > 0)
                    {
                        totalRead += bytesRead;
                    }

                    retVal = OZD.E(bytsInFileSource,
                                   bytsInFileSource.Length,
                                   loadParams.Type,
                                   loadParams.Password,
                                   loadParams.ReadOptions == true ? -1 : 0,
                                   loadParams.ReadOpt,
                                   loadParams.BackgroundColor,
                                   ref dataA);
                }
            }
            catch (Exception)
            {
                // Any managed exception in this block, such as the native library failing to load
                // or an argument failing to marshal, is reported as ERR_UNSUPPORTED with a fixed
                // message.
                ImageGear.Core.ImGearException.ThrowError(ImGearErrorCodes.ERR_UNSUPPORTED, YOE.B(10625));
            }

            // report the last error of the native library
            if (retVal != 0)
            {
                int iExtndPos = 0;
                byte[] bytesReason = new byte[1024];

                // The error count minus one indexes the newest entry; its text, decoded from
                // bytesReason by HEE.B, becomes the exception message.
                int eCdRtn = OZD.M(OZD.L() - 1, ref iExtndPos, bytesReason, bytesReason.Length);

                ImageGear.Core.ImGearException.ThrowError(ImGearErrorCodes.ERR_UNSUPPORTED, HEE.B(bytesReason));
            }

            if (dataA.F != IntPtr.Zero)
            {
                int[] bpsV; // bits per sample
                // Color space ID 1 gets three 8-bit samples; every other ID gets one.
                if (dataA.C == 1)
                {
                    bpsV = new int[3];
                }
                else
                {
                    bpsV = new int[1];
                }

                for (i = 0; i < bpsV.Length; i++)
                {
                    bpsV[i] = 8;
                }

                page = new ImageGear.Vector.ImGearVectPage(
                            dataA.A, dataA.B, new ImageGear.Core.ImGearColorSpace((ImGearColorSpaceIDs)dataA.C), bpsV);

                // The page takes the native image handle F.
                page.CB.A = dataA.F;

                // Initialize palette
                if (dataA.C == 3)
                {
                    ((ImGearPage)page).DIB.Palette = new ImageGear.Core.ImGearRGBQuad[256];

                    // Entry i reads bytes 4i to 4i+3 of E as red, green, blue and reserved; entry
                    // 255 reads bytes 1020 to 1023, the end of the 1024-byte buffer.
                    for (i = 0; i < 256; i++)
                    {
                        ((ImGearPage)page).DIB.Palette[i].Red      = dataA.E[(i * 4) + 0];
                        ((ImGearPage)page).DIB.Palette[i].Green    = dataA.E[(i * 4) + 1];
                        ((ImGearPage)page).DIB.Palette[i].Blue     = dataA.E[(i * 4) + 2];
                        ((ImGearPage)page).DIB.Palette[i].Reserved = dataA.E[(i * 4) + 3];
                    }
                }
            }

            // Null when the native call succeeded without setting F.
            return page;
        } // LoadPage()

        //------------------------------------------------------------------------------

        private ImageGear.Core.ImGearDocument LoadDocument(FH fileStream,
                             int i4Sta,
                             int i4End,
                             IW cs,
                             CY stPrms)
        {
            // With a negative end and TN returning 1, a start of 0 loads one page and a start of 1
            // or more gives an empty document; null pages are skipped, so the page count can be
            // below the size of the range.
            ImageGear.Core.ImGearDocument retDoc = new ImageGear.Core.ImGearDocument();

            // A negative end index means loading up to the page count from TN.
            if (i4End < 0)
            {
                i4End = TN(fileStream, stPrms);
            }

            for (var i = i4Sta; i < i4End; i++)
            {
                ImageGear.Core.ImGearPage page = LoadPage(fileStream, i, cs, stPrms);

                if (page != null)
                {
                    retDoc.Pages.Add(page);
                }
            }
            return retDoc;
        } // LoadDocument

        //------------------------------------------------------------------------------

        virtual internal int GP(IntPtr hVectPage,
                                        ref IntPtr hDIB, ref int dibSize,
                                        string inOpts)
        {
            // The base version reports success and leaves the buffer and size untouched; QZD
            // overrides it to call CAD_write_dotnet.
            return 0;
        }


        // Writes the vector page to the stream
        private void SavePage(ImageGear.Core.ImGearPage page, FH fileStream, int index,
                                    IGCmz compType,
                                     ImGearSavingModes saveMode,
                                     ImGearSaveOptions saveProps,
                                     CY fmtParams)
        {
            ImageGear.Core.ImGearLicense.E(true);

            if (page is ImageGear.Vector.ImGearVectPage)
            {
                ImageGear.Vector.ImGearVectPage vectPage = (ImageGear.Vector.ImGearVectPage)page;

                IntPtr hVectPage = vectPage.VectorData.A;

                // A vector page without a native handle writes nothing and returns normally.
                if (hVectPage != IntPtr.Zero)
                {
                    NZD ibwHead = (NZD)fmtParams;

                    IntPtr hPtr = IntPtr.Zero;

                    int cHR = 0;

                    int gpRet = GP(hVectPage, ref hPtr, ref cHR, ibwHead.OutputFormat);
                    if (gpRet != 0)
                    {
                        // A buffer already returned is destroyed before the error is reported, so
                        // it is not left allocated.
                        if (hPtr != IntPtr.Zero)
                        {
                            OZD.H(hPtr);
                        }

                        int iExtndPos = 0;
                        byte[] bytesReason = new byte[1024];

                        OZD.M(OZD.L() - 1, ref iExtndPos, bytesReason, bytesReason.Length);

                        ImageGear.Core.ImGearException.ThrowError(ImGearErrorCodes.ERR_UNSUPPORTED, HEE.B(bytesReason));
                    }
                    // The size from GP sizes the array; the buffer is copied out before
                    // CADBUF_destroy frees it, and only then are the bytes written to the target
                    // stream.
                    byte[] bytesData = new byte[cHR];

                    OZD.G(hPtr, bytesData);
                    OZD.H(hPtr);

                    fileStream.XB(bytesData, 0, bytesData.Length);
                }
            }
            else
            {
                // Only vector pages can be saved; raster pages fail here.
                ImageGear.Core.ImGearException.ThrowError(ImGearErrorCodes.ERROR_CODE_PAGE_IS_NOT_SUPPORTED_FOR_OPERATION,
                                                      YOE.B(10748));
            }
        } // SavePage
    } // abstract class PZD
    //---------------------------------------------------------------------------------

} // NS A
