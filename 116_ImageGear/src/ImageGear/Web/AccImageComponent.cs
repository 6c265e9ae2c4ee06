using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Configuration;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;
using System.Web;
using System.Web.Hosting;
using A;
using ImageGear.Core;
using ImageGear.Formats;
using ImageGear.Formats.CAD;
using ImageGear.Formats.CGM;
using ImageGear.Formats.DGN;
using ImageGear.Formats.DICOM;
using ImageGear.Formats.DWF;
using ImageGear.Formats.Office;
using ImageGear.Formats.PDF;
using ImageGear.Formats.JPEG2K;
using ImageGear.Formats.SVG;
using ImageGear.Formats.U3D;
#if IMGEAR_HPGL
using ImageGear.Formats.HPGL;
#endif
using ImageGear.Processing;
using ImageGear.Vector;
using Microsoft.Win32;
using ZBF = ImageGear.Web.Tracing;

namespace ImageGear.Web
{
    /// <summary>
    /// Implements imaging requests with the ImageGear toolkit.
    /// </summary>
    public partial class AccImageComponent : PegasusComponent, IDisposable
    {
        #region private vars and declarations

        //--  format groups that can be switched off in the configuration
        private const int FormatsCad = 1;
        private const int FormatsCameraRaw = 2;
        private const int FormatsPng = 4;
        private const int FormatsDicom = 8;
        private const int FormatsJpeg2k = 16;
        private const int FormatsOffice = 32;
        private const int FormatsPdf = 64;
        private const int FormatsPostScript = 128;
        private const int FormatsCommon = 256;
        private const int FormatsAll = 511;

        double XUnits;
        double YUnits;
        bool Vector;
        bool Raster;
        string RegConfig;
        string PDFConfig;
        bool KeepTemp;
        List<string> DebugSetting;
        int DebugCount;
        bool PDFReady;
        bool FontDebug;
        Size PaginationSize = new Size(816, 1056);
        int PaginationOrder;
        int PaginationPageIndex;
        bool RepaginationRequired;
        static string _coreVersion = null;
        private static object _assemblyLock = new object();
        private const double ImageResDefault = 72;
        bool AddingPageCount = true;

        private object m_settingsLoaded;
        private object m_locker;
        private ImageComponentData m_data;
        private ZBF m_log;

        #endregion

        #region constructors and properties
        public AccImageComponent()
        {
            m_data = new ImageComponentData();
        }
        #endregion

        #region IComponent implementation

        public override PegasusComponentData ImageDataRequest
        {
            get
            {
                return m_data;
            }
            set
            {
                m_data = (ImageComponentData)value;
            }
        }
        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        public override void Shutdown()
        {
            m_locker = null;
        }
        /// <summary>
        /// PerformTask gets called when an imaging action is requested.
        /// </summary>
        /// <returns>Returns 0 for a successful imaging request and -1 for an unsuccessful imaging request</returns>
        public override int PerformTask()
        {
            int theResult = -1;

            try
            {
                if (!IsControlLicensed)
                {
                    return PerformUnlicensedTask(m_data);
                }
                //-- find out if we need to start imaging...
                if (m_locker == null)
                {
                    m_locker = new object();

                    //--setup logging
                    m_log = ZBF.D();
                    if (m_log.K(SourceLevels.Verbose))
                    {
                        string a1 = string.Format(CultureInfo.InvariantCulture, FCF.B(626), m_data.ThreadIdentity);
                        m_log.J(a1);
                    }

                    LoadBasicSettings();

                    if (m_log.K(SourceLevels.Verbose))
                    {
                        string a1 = string.Format(CultureInfo.InvariantCulture, FCF.B(756), m_data.ThreadIdentity, m_data.Action.ToString());
                        m_log.J(a1);
                    }

                }

                if (FontDebug)
                {
                    if (m_log != null && m_log.K(SourceLevels.Verbose))
                    {
                        string A2;
                        if (string.IsNullOrEmpty(PDFConfig))
                        {
                            A2 = string.Format(CultureInfo.InvariantCulture, FCF.B(934), m_data.ThreadIdentity);
                        }
                        else
                        {
                            A2 = string.Format(CultureInfo.InvariantCulture, FCF.B(1074), m_data.ThreadIdentity, PDFConfig);
                        }
                        m_log.J(A2);
                    }
                    bool lockTaken = false;
                    try
                    {
                        Monitor.Enter(_assemblyLock, ref lockTaken);
                        CommonInitPDF(PDFConfig);
                    }
                    finally
                    {
                        if (lockTaken)
                        {
                            Monitor.Exit(_assemblyLock);
                        }
                    }

                    if (m_log != null)
                    {
                        if (m_log.K(SourceLevels.Verbose))
                        {
                            string a2 = string.Format(CultureInfo.InvariantCulture, FCF.B(1220), m_data.ThreadIdentity);
                            m_log.J(a2);
                        }
                    }
                }

                //--  depending upon the action...
                switch (m_data.Action)
                {
                        //--  just give query attributes for one page.
                    case ImageAction.QueryAttribute:
                        theResult = QueryAttribute();
                        break;
                        //--  full image
                    case ImageAction.Full:
                        theResult = FullImage();
                        break;
                        //--  scaled image (already in aspect ratio)
                    case ImageAction.Scale:
                        theResult = ScaledImage();
                        break;
                        //--  scaled image with custom crop size...
                    case ImageAction.ScaleCrop:
                        theResult = ScaledCropImage();
                        break;
                        //--  thumbnail here to give complete image at default aspect ratios
                    case ImageAction.Thumbnail:
                        theResult = ThumbnailedImage();
                        break;
                    case ImageAction.DoNothing:
                        //--  don't do anything.
                        break;
                }
            }
            catch (Exception ex)
            {
                if (m_log != null)
                {
                    int level = (int)SourceLevels.Error;
                    string A3 = string.Format(CultureInfo.InvariantCulture, FCF.B(1384), m_data.ThreadIdentity, ex.Message);
                    m_log.F(level, A3);
                }
            }
            finally
            {
                if (FontDebug)
                {
                    CommonTerminatePDF();
                }
            }
            if (theResult < 0)
            {
                if (m_log != null)
                {
                    int level = (int)SourceLevels.Error;
                    string A3 = string.Format(CultureInfo.InvariantCulture, FCF.B(1505), m_data.ThreadIdentity, m_data.Action.ToString());
                    m_log.F(level, A3);
                }
            }
            return theResult;
        }

        internal virtual void Dispose(bool disposing)
        {
            Shutdown();
        }

        #endregion

        #region Private methods

        private static void CommonInitGenericFormats(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                ImGearCommonFormats.Initialize();
            }
#if IMGEAR_COMMON_FORMATS_PATH
            else
            {
                ImGearCommonFormats.Initialize(path);
            }
#endif
        }

        private void CommonInitPDF(string assemblyPath = null)
        {
            if (!string.IsNullOrEmpty(assemblyPath))
            {
                ImGearPDF.Initialize(assemblyPath);
            }
            else
            {
                ImGearPDF.Initialize();
            }
        }
        private void CommonTerminatePDF()
        {
            ImGearPDF.Terminate();
        }

        /// <summary>
        /// LoadPage loads the requested page of the source stream in its document; a PDF or Office page is rasterized.
        /// </summary>
        private ImGearPage LoadPage(Stream theSourceStream)
        {
            IImGearFormat theFormat = ImGearFileFormats.Detect(theSourceStream);
            SetParameter(theFormat, m_data.QueryOptions);
            ImGearPage thePage = ImGearFileFormats.LoadDocument(theSourceStream, m_data.PageIndex, 1).Pages[0];
            if (theFormat.ID == ImGearFormats.PDF || theFormat.ID == ImGearFormats.PS)
            {
                PerformRepagination(ref thePage);
            }
            else if (theFormat.ID == ImGearFormats.DOCX || theFormat.ID == ImGearFormats.XLSX || theFormat.ID == ImGearFormats.PPTX)
            {
                PerformRepagination(ref thePage, theFormat, m_data.QueryOptions);
            }
            SetVectorGraphicsStyle(ref thePage, theFormat, m_data.QueryOptions);
            CommonForceMaximumBitsPerChannel(ref thePage);
            return thePage;
        }

        /// <summary>
        /// QueryAttribute will return a delimited string of attributes about an image.
        /// </summary>
        /// <returns>Returns 0 for a successful imaging request and -1 for an unsuccessful imaging request</returns>
        private int QueryAttribute()
        {
            int theResult = 0;
            try
            {
                if (m_log != null)
                {
                    if (m_log.K(SourceLevels.Information))
                    {
                        string A1 = string.Format(CultureInfo.InvariantCulture, FCF.B(1606), m_data.ThreadIdentity);
                        m_log.I(A1);
                    }
                }

                Stream theSourceStream = m_data.ImageSourceStream;
                try
                {
                    //--  make sure we have a  stream...
                    if (theSourceStream == null || theSourceStream.CanRead == false)
                    {
                        if (m_log != null)
                        {
                            int level = (int)SourceLevels.All;
                            string A2;

                            if (theSourceStream == null)
                            {
                                A2 = string.Format(CultureInfo.InvariantCulture, FCF.B(1719), m_data.ThreadIdentity);
                            }
                            else
                            {
                                A2 = string.Format(CultureInfo.InvariantCulture, FCF.B(1786), m_data.ThreadIdentity);
                            }
                            m_log.F(level, A2);
                            return -1;
                        }
                    }

                    //--  detect stream to see what format we have, so we can set some flags
                    IImGearFormat theFormat = ImGearFileFormats.Detect(theSourceStream);
                    if (theFormat.ID == ImGearFormats.PDF || theFormat.ID == ImGearFormats.PS)
                    {
                        Vector = true;
                        Raster = true;
                        PDFReady = true;
                    }
                    else if (theFormat.ID == ImGearFormats.DOCX || theFormat.ID == ImGearFormats.XLSX || theFormat.ID == ImGearFormats.PPTX)
                    {
                        Vector = false;
                        Raster = true;
                        PDFReady = true;
                    }
                    else if (theFormat.ID == ImGearFormats.DWG || theFormat.ID == ImGearFormats.DWF || theFormat.ID == ImGearFormats.DXF
                        || theFormat.ID == ImGearFormats.DGN || theFormat.ID == ImGearFormats.U3D || theFormat.ID == ImGearFormats.HPGL
                        || theFormat.ID == ImGearFormats.CGM)
                    {
                        Vector = false;
                        Raster = true;
                        PDFReady = false;
                    }
                    else
                    {
                        Vector = false;
                        Raster = false;
                        PDFReady = false;
                    }

                    //--  find out the number of pages
                    int numPages = ImGearFileFormats.GetPageCount(theSourceStream, ImGearFormats.None);

                    ImGearDocument theDocument = ImGearFileFormats.LoadDocument(theSourceStream, 0, -1);
                    try
                    {
                        if (numPages <= 0)
                        {
                            numPages = theDocument.Pages.Count;
                        }

                        //--  set the page...
                        ImGearPage theCurrentPage = theDocument.Pages[m_data.PageIndex];

                        //--  get the return attributes...
                        ReturnAttributes(theCurrentPage, numPages, theFormat);

                        //--  close the image source stream...
                        theSourceStream.Close();

                    }
                    finally
                    {
                        if (theDocument != null)
                        {
                            theDocument.Dispose();
                        }
                    }
                    //--  dereference the stream...
                    m_data.ImageSourceStream = null;

                    if (m_log.K(SourceLevels.Verbose))
                    {
                        string A2 = string.Format(CultureInfo.InvariantCulture, FCF.B(1869), m_data.ThreadIdentity, theFormat.ID.ToString());
                        m_log.J(A2);
                    }
                }
                finally
                {
                    if (theSourceStream != null)
                    {
                        theSourceStream.Dispose();
                    }
                }
            }
            catch (Exception ex)
            {
                if (m_log != null)
                {
                    int level = (int)SourceLevels.Error;
                    string A2 = string.Format(CultureInfo.InvariantCulture, FCF.B(1384), m_data.ThreadIdentity, ex.Message);
                    m_log.F(level, A2);
                }
                theResult = -1;
            }

            return theResult;
        }

        /// <summary>
        /// FullImage will return the image at its own size; any other scale is handed to ScaledImage.
        /// </summary>
        /// <returns>Returns 0 for a successful imaging request and -1 for an unsuccessful imaging request</returns>
        private int FullImage()
        {
            if (m_data.ImageScale != 1.0 && m_data.ImageScale != 0.0)
            {
                m_data.Action = ImageAction.Scale;
                return ScaledImage();
            }
            int theResult = 0;
            try
            {
                if (m_log != null && m_log.K(SourceLevels.Information))
                {
                    string A1 = string.Format(CultureInfo.InvariantCulture, FCF.B(2009), m_data.ThreadIdentity);
                    m_log.I(A1);
                }

                Stream theSourceStream = m_data.ImageSourceStream;
                try
                {
                    //--  make sure we have a stream...
                    if (theSourceStream == null || theSourceStream.CanRead == false)
                    {
                        if (m_log != null)
                        {
                            int level = (int)SourceLevels.All;
                            string A2;

                            if (theSourceStream == null)
                            {
                                A2 = string.Format(CultureInfo.InvariantCulture, FCF.B(1719), m_data.ThreadIdentity);
                            }
                            else
                            {
                                A2 = string.Format(CultureInfo.InvariantCulture, FCF.B(1786), m_data.ThreadIdentity);
                            }
                            m_log.F(level, A2);
                            return -1;
                        }
                    }

                    ImGearPage theCurrentPage = LoadPage(theSourceStream);
                    PageToDestinationStream(theCurrentPage);

                    theSourceStream.Close();
                    ImGearDocument MyDoc = theCurrentPage.Document;
                    if (MyDoc is ImGearDocument)
                    {
                        MyDoc.Dispose();
                    }

                    //--  dereference the stream...
                    m_data.ImageSourceStream = null;
                }
                finally
                {
                    if (theSourceStream != null)
                    {
                        theSourceStream.Dispose();
                    }
                }

                if (m_log.K(SourceLevels.Verbose))
                {
                    string A2 = string.Format(CultureInfo.InvariantCulture, FCF.B(2126), m_data.ThreadIdentity);
                    m_log.J(A2);
                }


            }
            catch (Exception ex)
            {
                if (m_log != null)
                {
                    int level = (int)SourceLevels.Error;
                    string A2 = string.Format(CultureInfo.InvariantCulture, FCF.B(1384), m_data.ThreadIdentity, ex.Message);
                    m_log.F(level, A2);
                }
                theResult = -1;
            }

            return theResult;
        }

        /// <summary>
        /// ScaledImage will return the requested image scaled to the appropriate amount.
        /// </summary>
        /// <returns>Returns 0 for a successful imaging request and -1 for an unsuccessful imaging request</returns>
        private int ScaledImage()
        {
            int theResult = 0;
            try
            {
                if (m_log != null)
                {
                    if (m_log.K(SourceLevels.Information))
                    {
                        string A1 = string.Format(CultureInfo.InvariantCulture, FCF.B(2237), m_data.ThreadIdentity, m_data.ImageScale);
                        m_log.I(A1);
                    }
                }

                Stream theSourceStream = m_data.ImageSourceStream;
                try
                {
                    //--  make sure  we have a stream...
                    if (theSourceStream == null || theSourceStream.CanRead == false)
                    {
                        if (m_log != null)
                        {
                            int level = (int)SourceLevels.All;
                            string A2;

                            if (theSourceStream == null)
                            {
                                A2 = string.Format(CultureInfo.InvariantCulture, FCF.B(1719), m_data.ThreadIdentity);
                            }
                            else
                            {
                                A2 = string.Format(CultureInfo.InvariantCulture, FCF.B(1786), m_data.ThreadIdentity);
                            }
                            m_log.F(level, A2);
                            return -1;
                        }
                    }

                    ImGearPage theCurrentPage = LoadPage(theSourceStream);

                    if (RepaginationRequired && m_data.ImageScale != 1.0 && m_data.ImageScale != 0.0)
                    {
                        int level = (int)SourceLevels.Error;
                        string A2 = string.Format(CultureInfo.InvariantCulture, FCF.B(2352), m_data.ThreadIdentity);
                        m_log.F(level, A2);
                        return -1;
                    }

                    if ((m_data.ImageScale != 1.0) && (m_data.ImageScale != 0.0) && !RepaginationRequired)
                    {
                        Size newDim = new Size((Int32)Math.Ceiling(m_data.ImageScale * theCurrentPage.DIB.Width),
                           (Int32)Math.Ceiling(m_data.ImageScale * theCurrentPage.DIB.Height));

                        if (theCurrentPage.DIB.BitDepth > 1)
                        {
                            //--  do a smooth rescale
                            ImGearInterpolationOptions theOptions = ImGearInterpolationOptions.GetDefault(ImGearInterpolations.Grayscale);
                            if (m_log != null && m_log.K(SourceLevels.Verbose))
                            {
                                string A2 = string.Format(CultureInfo.InvariantCulture, FCF.B(2536), m_data.ThreadIdentity, theCurrentPage.DIB.BitDepth, newDim.Width, newDim.Height);
                                m_log.J(A2);
                            }
                            if (ImGearProcessing.Verifier.CanApplyResize(theCurrentPage, newDim.Width, newDim.Height, theOptions))
                            {
                                ImGearProcessing.Resize(theCurrentPage, newDim.Width, newDim.Height, theOptions);
                            }
                            else
                            {
                                //for unsuported images do faster/large memory method
                                ImGearProcessing.Resize(theCurrentPage, newDim.Width, newDim.Height, ImGearInterpolationOptions.GetDefault(ImGearInterpolations.NEAREST_NEIGHBOR));
                            }
                        }
                        else
                        {
                            if (m_log != null)
                            {
                                if (m_log.K(SourceLevels.Verbose))
                                {
                                    string A2 = string.Format(CultureInfo.InvariantCulture, FCF.B(2688), m_data.ThreadIdentity, theCurrentPage.DIB.BitDepth, newDim.Width, newDim.Height);
                                    m_log.J(A2);
                                }
                            }
                            ImGearProcessing.Resize(theCurrentPage, newDim.Width, newDim.Height, ImGearInterpolationOptions.GetDefault(ImGearInterpolations.PreserveBlack));
                        }
                    }

                    PageToDestinationStream(theCurrentPage);

                    theSourceStream.Close();
                    ImGearDocument MyDoc = theCurrentPage.Document;
                    if (MyDoc is ImGearDocument)
                    {
                        MyDoc.Dispose();
                    }

                    //--  dereference the stream...
                    m_data.ImageSourceStream = null;

                    if (m_log.K(SourceLevels.Verbose))
                    {
                        string A2 = string.Format(CultureInfo.InvariantCulture, FCF.B(2854), m_data.ThreadIdentity);
                        m_log.J(A2);
                    }
                }
                finally
                {
                    if (theSourceStream != null)
                    {
                        theSourceStream.Dispose();
                    }
                }
            }
            catch (Exception ex)
            {
                if (m_log != null)
                {
                    int level = (int)SourceLevels.Error;
                    string A2 = string.Format(CultureInfo.InvariantCulture, FCF.B(1384), m_data.ThreadIdentity, ex.Message);
                    m_log.F(level, A2);
                }
                theResult = -1;
            }

            return theResult;
        }

        /// <summary>
        /// ScaledCropImage will return the requested image scaled and or cropped to the appropriate amount.
        /// </summary>
        /// <returns>Returns 0 for a successful imaging request and -1 for an unsuccessful imaging request</returns>
        private int ScaledCropImage()
        {
            int theResult = 0;

            try
            {
                if (m_log != null && m_log.K(SourceLevels.Information))
                {
                    string A1 = string.Format(CultureInfo.InvariantCulture, FCF.B(2957), m_data.ThreadIdentity, m_data.ImageScale,
                        m_data.ImageCropBox.X, m_data.ImageCropBox.Y, m_data.ImageCropBox.Width,
                        m_data.ImageCropBox.Height);
                    m_log.I(A1);
                }

                Stream theSourceStream = m_data.ImageSourceStream;
                try
                {
                    //--  make sure we have a stream...
                    if (theSourceStream == null || theSourceStream.CanRead == false)
                    {
                        if (m_log != null)
                        {
                            int level = (int)SourceLevels.All;
                            string A2;

                            if (theSourceStream == null)
                            {
                                A2 = string.Format(CultureInfo.InvariantCulture, FCF.B(1719), m_data.ThreadIdentity);
                            }
                            else
                            {
                                A2 = string.Format(CultureInfo.InvariantCulture, FCF.B(1786), m_data.ThreadIdentity);
                            }
                            m_log.F(level, A2);
                            return -1;
                        }
                    }

                    ImGearPage theCurrentPage = LoadPage(theSourceStream);

                    if (RepaginationRequired)
                    {
                        int level = (int)SourceLevels.Error;
                        string A2 = string.Format(CultureInfo.InvariantCulture, FCF.B(3131), m_data.ThreadIdentity);
                        m_log.F(level, A2);
                        return -1;
                    }

                    if (m_data.ImageScale != 1.0)
                    {
                        if ((m_data.ImageScale != 0.0) && !Vector)
                        {
                            Size newDim = new Size((Int32)Math.Ceiling(m_data.ImageScale * theCurrentPage.DIB.Width),
                               (Int32)Math.Ceiling(m_data.ImageScale * theCurrentPage.DIB.Height));

                            if (theCurrentPage.DIB.BitDepth > 1)
                            {
                                //--  do a smooth rescale
                                ImGearInterpolationOptions theOptions = ImGearInterpolationOptions.GetDefault(ImGearInterpolations.Grayscale);
                                if (m_log != null && m_log.K(SourceLevels.Verbose))
                                {
                                    string A2 = string.Format(CultureInfo.InvariantCulture, FCF.B(3313), m_data.ThreadIdentity, theCurrentPage.DIB.BitDepth, newDim.Width, newDim.Height);
                                    m_log.J(A2);
                                }
                                if (ImGearProcessing.Verifier.CanApplyResize(theCurrentPage, newDim.Width, newDim.Height, theOptions))
                                {
                                    ImGearProcessing.Resize(theCurrentPage, newDim.Width, newDim.Height, theOptions);
                                }
                                else
                                {
                                    //for unsuported images do faster/large memory method
                                    ImGearProcessing.Resize(theCurrentPage, newDim.Width, newDim.Height, ImGearInterpolationOptions.GetDefault(ImGearInterpolations.NEAREST_NEIGHBOR));
                                }
                            }
                            else
                            {
                                if (m_log != null && m_log.K(SourceLevels.Verbose))
                                {
                                    string A2 = string.Format(CultureInfo.InvariantCulture, FCF.B(3455), m_data.ThreadIdentity, theCurrentPage.DIB.BitDepth, newDim.Width, newDim.Height);
                                    m_log.J(A2);
                                }
                                ImGearProcessing.Resize(theCurrentPage, newDim.Width, newDim.Height, ImGearInterpolationOptions.GetDefault(ImGearInterpolations.PreserveBlack));
                            }
                        }
                    }

                    if (!Vector)
                    {
                        //--  set the crop coords...
                        Rectangle cropCoords = new Rectangle();
                        cropCoords.X = Convert.ToInt32(m_data.ImageCropBox.X);
                        cropCoords.Y = Convert.ToInt32(m_data.ImageCropBox.Y);
                        cropCoords.Width = Convert.ToInt32(m_data.ImageCropBox.Width);
                        cropCoords.Height = Convert.ToInt32(m_data.ImageCropBox.Height);

                        //--  do to imaging sdk:
                        ImGearProcessing.Crop(theCurrentPage, cropCoords.X, cropCoords.Y, cropCoords.Width, cropCoords.Height);
                    }

                    PageToDestinationStream(theCurrentPage);

                    theSourceStream.Close();
                    ImGearDocument MyDoc = theCurrentPage.Document;
                    if (MyDoc is ImGearDocument)
                    {
                        MyDoc.Dispose();
                    }

                    //--  dereference the stream...
                    m_data.ImageSourceStream = null;

                    if (m_log.K(SourceLevels.Verbose))
                    {
                        string A2 = string.Format(CultureInfo.InvariantCulture, FCF.B(3605), m_data.ThreadIdentity);
                        m_log.J(A2);
                    }
                }
                finally
                {
                    if (theSourceStream != null)
                    {
                        theSourceStream.Dispose();
                    }
                }
            }
            catch (Exception ex)
            {
                if (m_log != null)
                {
                    int level = (int)SourceLevels.Error;
                    string A2 = string.Format(CultureInfo.InvariantCulture, FCF.B(1384), m_data.ThreadIdentity, ex.Message);
                    m_log.F(level, A2);
                }
                theResult = -1;
            }

            return theResult;
        }

        /// <summary>
        /// ThumbnailedImage will return a thumbnailed image that fits the requested thumbnail size, keeping the aspect ratio of the image itself.
        /// </summary>
        /// <returns>Returns 0 for a successful imaging request and -1 for an unsuccessful imaging request</returns>
        private int ThumbnailedImage()
        {
            int theResult = 0;
            try
            {
                if (m_log != null)
                {
                    if (m_log.K(SourceLevels.Information))
                    {
                        string A1 = string.Format(CultureInfo.InvariantCulture, FCF.B(3726), m_data.ThreadIdentity, m_data.ImageThumbnail.Width,
                            m_data.ImageThumbnail.Height);
                        m_log.I(A1);
                    }
                }

                Stream theSourceStream = m_data.ImageSourceStream;
                try
                {
                    //--  make sure we have a stream...
                    if (theSourceStream == null || theSourceStream.CanRead == false)
                    {
                        if (m_log != null)
                        {
                            int level = (int)SourceLevels.All;
                            string A2;

                            if (theSourceStream == null)
                            {
                                A2 = string.Format(CultureInfo.InvariantCulture, FCF.B(1719), m_data.ThreadIdentity);
                            }
                            else
                            {
                                A2 = string.Format(CultureInfo.InvariantCulture, FCF.B(1786), m_data.ThreadIdentity);
                            }
                            m_log.F(level, A2);
                            return -1;
                        }
                    }

                    ImGearPage theCurrentPage = LoadPage(theSourceStream);

                    if (RepaginationRequired)
                    {
                        int level = (int)SourceLevels.Error;
                        string A2 = string.Format(CultureInfo.InvariantCulture, FCF.B(3884), m_data.ThreadIdentity);
                        m_log.F(level, A2);
                        return -1;
                    }

                    double sizeScale = Math.Min((double)m_data.ImageThumbnail.Width / theCurrentPage.DIB.Width,
                        (double)m_data.ImageThumbnail.Height / theCurrentPage.DIB.Height);

                    //--  create new size
                    Size newDim = new Size((Int32)Math.Ceiling(sizeScale * theCurrentPage.DIB.Width), (Int32)Math.Ceiling(sizeScale * theCurrentPage.DIB.Height));

                    if (theCurrentPage.DIB.BitDepth > 1)
                    {
                        //--  do a smooth rescale
                        ImGearInterpolationOptions theOptions = ImGearInterpolationOptions.GetDefault(ImGearInterpolations.Grayscale);
                        if (m_log != null)
                        {
                            if (m_log.K(SourceLevels.Verbose))
                            {
                                string A2 = string.Format(CultureInfo.InvariantCulture, FCF.B(3313), m_data.ThreadIdentity, theCurrentPage.DIB.BitDepth, newDim.Width, newDim.Height);
                                m_log.J(A2);
                            }
                        }
                        if (ImGearProcessing.Verifier.CanApplyResize(theCurrentPage, newDim.Width, newDim.Height, theOptions))
                        {
                            ImGearProcessing.Resize(theCurrentPage, newDim.Width, newDim.Height, theOptions);
                        }
                        else
                        {
                            //for unsuported images do faster/large memory method
                            ImGearProcessing.Resize(theCurrentPage, newDim.Width, newDim.Height, ImGearInterpolationOptions.GetDefault(ImGearInterpolations.NEAREST_NEIGHBOR));
                        }
                    }
                    else
                    {
                        if (m_log != null && m_log.K(SourceLevels.Verbose))
                        {
                            string A2 = string.Format(CultureInfo.InvariantCulture, FCF.B(3455), m_data.ThreadIdentity, theCurrentPage.DIB.BitDepth, newDim.Width, newDim.Height);
                            m_log.J(A2);
                        }
                        ImGearProcessing.Resize(theCurrentPage, newDim.Width, newDim.Height, ImGearInterpolationOptions.GetDefault(ImGearInterpolations.PreserveBlack));
                    }

                    PageToDestinationStream(theCurrentPage);

                    theSourceStream.Close();
                    ImGearDocument MyDoc = theCurrentPage.Document;
                    if (MyDoc is ImGearDocument)
                    {
                        MyDoc.Dispose();
                    }

                    //--  dereference the stream...
                    m_data.ImageSourceStream = null;

                    if (m_log.K(SourceLevels.Verbose))
                    {
                        string A2 = string.Format(CultureInfo.InvariantCulture, FCF.B(3605), m_data.ThreadIdentity);
                        m_log.J(A2);
                    }
                }
                finally
                {
                    if (theSourceStream != null)
                    {
                        theSourceStream.Dispose();
                    }
                }
            }
            catch (Exception ex)
            {
                if (m_log != null)
                {
                    int level = (int)SourceLevels.Error;
                    string A2 = string.Format(CultureInfo.InvariantCulture, FCF.B(1384), m_data.ThreadIdentity, ex.Message);
                    m_log.F(level, A2);
                }
                theResult = -1;
            }

            return theResult;
        }

        /// <summary>
        /// This routine writes the value of a delimited format string to the destination stream...
        /// </summary>
        /// <param name="theCurrentPage"></param>
        /// <param name="numPages"></param>
        /// <param name="theFormat"></param>
        private void ReturnAttributes(ImGearPage theCurrentPage, Int32 numPages, IImGearFormat theFormat)
        {
            Int32 sizeX = theCurrentPage.DIB.Width;
            Int32 sizeY = theCurrentPage.DIB.Height;

            theCurrentPage.DIB.ImageResolution.ConvertUnits(ImGearResolutionUnits.INCHES);

            Double XResV = (Double)theCurrentPage.DIB.ImageResolution.XNumerator / (Double)theCurrentPage.DIB.ImageResolution.XDenominator;
            if (XResV < 0.0001)
            {
                XResV = ImageResDefault;
            }
            Double YResV = (Double)theCurrentPage.DIB.ImageResolution.YNumerator / (Double)theCurrentPage.DIB.ImageResolution.YDenominator;
            if (YResV < 0.0001)
            {
                YResV = ImageResDefault;
            }
            if ((Raster && !PDFReady) == true)
            {
                XUnits = (72 / XResV);
                YUnits = (72 / YResV);
                XResV = 72;
                YResV = 72;
                sizeX = (int)(sizeX * XUnits + 0.5d);
                sizeY = (int)(sizeY * YUnits + 0.5d);
            }
            if (m_log != null && m_log.K(SourceLevels.Verbose))
            {
                string A1 = string.Format(CultureInfo.InvariantCulture, FCF.B(4074), m_data.ThreadIdentity, theCurrentPage.DIB.BitDepth, sizeX, sizeY, XResV, YResV);
                m_log.J(A1);
            }
            //--  put each of the paramaters into the delimited string...
            PutString(FCF.B(168));
            PutString(FCF.B(173) + sizeX.ToString(CultureInfo.InvariantCulture) + FCF.B(196));
            PutString(FCF.B(199) + sizeY.ToString(CultureInfo.InvariantCulture) + FCF.B(196));
            PutString(FCF.B(224) + XResV.ToString(CultureInfo.InvariantCulture) + FCF.B(196));
            PutString(FCF.B(259) + YResV.ToString(CultureInfo.InvariantCulture) + FCF.B(196));
            if (theCurrentPage.DIB.ColorSpace.Value == ImGearColorSpaceIDs.RGB && theCurrentPage.DIB.BitsPerChannel > 8)
            {
                PutString(FCF.B(4316));
            }
            else
            {
                PutString(FCF.B(294) + theCurrentPage.DIB.BitDepth.ToString(CultureInfo.InvariantCulture) + FCF.B(196));
            }
            if (theFormat.ID == ImGearFormats.XLSX)
            {
                if (IsAddingPageCount(m_data.QueryOptions) == true)
                {
                    ImGearDocument myOtherDoc = repaginateExcellPage(theCurrentPage, PaginationSize.Width, PaginationSize.Height, PaginationOrder);
                    try
                    {
                        PutString(FCF.B(4349) + myOtherDoc.Pages.Count.ToString() + FCF.B(196));
                    }
                    finally
                    {
                        if (myOtherDoc != null)
                        {
                            myOtherDoc.Dispose();
                        }
                    }
                }
                else
                {
                    PutString(FCF.B(323));
                }
            }
            else
            {
                PutString(FCF.B(323));
            }
            string vect = FCF.B(4380);
            if(PDFReady == false)
            {
                vect += FCF.B(196);
            }
            else
            {
                vect += FCF.B(4425);
            }
            PutString(vect);
            if(Raster == false)
            {
                PutString(FCF.B(4436));
            }
            else
            {
                PutString(FCF.B(4465));
            }
            PutString(FCF.B(4496) + numPages.ToString(CultureInfo.InvariantCulture));
            PutString(FCF.B(453));
            SetContentType(FCF.B(4517));
        }

        private ImGearDocument repaginateExcellPage(ImGearPage theTempPage, Int32 sizeX, Int32 sizeY, Int32 pageOrder)
        {
            return ((ImGearExcelBookPage)theTempPage).Repaginate(sizeX, sizeY, (ImGearExcelPageOrder)pageOrder);
        }
        /// <summary>
        /// This put a single string into the detination buffer
        /// </summary>
        /// <param name="theString"></param>
        private void PutString(string theString)
        {
            try
            {
                byte[] buffer = Encoding.UTF8.GetBytes(theString);

                //--  check to make sure id != null
                if (m_data.ImageDestinationStream != null)
                {
                    m_data.ImageDestinationStream.Write(buffer, 0, buffer.Length);
                }
                else
                {
                    //--  check to save to file...
                    string filename = m_data.X();

                    m_data.ImageDestinationStream = new FileStream(filename, FileMode.Create, FileAccess.ReadWrite);
                    m_data.ImageDestinationStream.Write(buffer, 0, buffer.Length);
                }
            }
            catch (Exception ex)
            {
                if (m_log != null)
                {
                    int level = (int)SourceLevels.Error;
                    string A1 = string.Format(CultureInfo.InvariantCulture, FCF.B(4578), m_data.ThreadIdentity, ex.Message);
                    m_log.F(level, A1);
                    //if this exception is reached it means that the output stream is closed and we 
                    //need to propogate this error upwards so that it doesn't try to continue to 
                    //write to the output stream
                    throw new HttpException(FCF.B(4730) + ex.Message);
                }
            }
        }

        private void SetContentType(string contenttype)
        {
            m_data.HttpContentType = contenttype;
        }

        /// <summary>
        /// This routine pushes the single ImGearPage object to the destination stream
        /// for output. The page is first saved to a temporary file, which is then
        /// copied to the destination stream (or to a new file when there is none).
        /// </summary>
        /// <param name="theCurrentPage"></param>
        private void PageToDestinationStream(ImGearPage theCurrentPage)
        {
            if (m_log != null && m_log.K(SourceLevels.Information))
            {
                string A1 = string.Format(CultureInfo.InvariantCulture, FCF.B(4813), m_data.ThreadIdentity);
                m_log.I(A1);
            }
            bool tiff = false;
            bool jpeg = false;
            bool png = false;
            bool bypass = false;
            NameValueCollection queryOptions = m_data.QueryOptions;
            string formatOption = queryOptions[FCF.B(4876)];

            if (RepaginationRequired)
            {
                png = true;
            }
            else if (!string.IsNullOrEmpty(formatOption))
            {
                string lowerOption = formatOption.ToLower();
                if (lowerOption == FCF.B(4899))
                {
                    jpeg = true;
                }
                else if (lowerOption == FCF.B(4908))
                {
                    tiff = true;
                }
                else if (lowerOption == FCF.B(4915))
                {
                    png = true;
                }
                else
                {
                    bypass = true;
                }
            }
            else
            {
                bypass = true;
            }

            if (!PDFReady)
            {
                if (png == true)
                {
                    bypass = true;
                    png = false;
                }
            }

            //--  set up the default data...
            ImGearSavingModes SaveMode = ImGearSavingModes.OVERWRITE;
            ImGearSaveOptions SaveOptions = new ImGearSaveOptions();

            if (m_data.ImageQuality >= 100)
            {
                if (bypass == true)
                {
                    m_data.ImageQuality = 100;
                    tiff = true;
                }
            }

            if (m_data.ImageQuality <= 1)
            {
                m_data.ImageQuality = 1;
            }

            ImGearSavingFormats SaveFormat;
            if (tiff == true)
            {
                SaveFormat = ImGearSavingFormats.TIF_UNCOMP;
            }
            else if (jpeg == true || bypass == true)
            {
                jpeg = true;
                SaveFormat = ImGearSavingFormats.JPG;
                IImGearFormat jpegFormat = ImGearFileFormats.Filters.Get(ImGearFormats.JPEG);
                jpegFormat.Parameters.GetByName(FCF.B(4922)).Value = m_data.ImageQuality;
            }
            else if (png == true)
            {
                SaveFormat = ImGearSavingFormats.PNG;
            }
            else
            {
                SaveFormat = ImGearSavingFormats.Unknown;
            }
            Stream PageStream;
            if (m_data.ImageDestinationStream != null)
            {
                PageStream = m_data.ImageDestinationStream;
            }
            else
            {
                string filename = m_data.X();
                if (tiff == true)
                {
                    filename += FCF.B(598);
                }
                else if (jpeg == true)
                {
                    filename += FCF.B(4937);
                }
                else if (png == true)
                {
                    filename += FCF.B(4946);
                }

                PageStream = new FileStream(filename, FileMode.Create, FileAccess.ReadWrite);
            }

            string tempfilename = m_data.X();
            if (tiff == true)
            {
                tempfilename += FCF.B(598);
            }
            else if (jpeg == true)
            {
                tempfilename += FCF.B(4937);
            }
            else if (png == true)
            {
                tempfilename += FCF.B(4946);
            }

            Stream tempStream = new FileStream(tempfilename, FileMode.Create, FileAccess.ReadWrite);
            try
            {
                if (m_log != null)
                {
                    if (m_log.K(SourceLevels.Verbose))
                    {
                        string A1 = string.Format(CultureInfo.InvariantCulture, FCF.B(4955), m_data.ThreadIdentity, SaveFormat.ToString(), tempfilename);
                        m_log.J(A1);
                    }
                }
                ImGearFileFormats.SavePage(theCurrentPage, tempStream, 0, SaveMode, SaveFormat, SaveOptions);
                tempStream.Flush();
                tempStream.Seek(0, SeekOrigin.Begin);
                if (m_log != null)
                {
                    if (m_log.K(SourceLevels.Verbose))
                    {
                        string A1 = string.Format(CultureInfo.InvariantCulture, FCF.B(5068), m_data.ThreadIdentity, tempfilename);
                        m_log.J(A1);
                    }
                }
                byte[] buffer = new byte[64000];
                Int64 streamLeft = tempStream.Length;

                while (streamLeft > 0)
                {
                    int bytesRead;

                    if (streamLeft > 64000)
                    {
                        bytesRead = 64000;
                        streamLeft = streamLeft - 64000;
                    }
                    else
                    {
                        bytesRead = (int)streamLeft;
                        streamLeft = 0;
                    }

                    tempStream.Read(buffer, 0, bytesRead);
                    PageStream.Write(buffer, 0, bytesRead);
                }
                if (m_log != null)
                {
                    if (m_log.K(SourceLevels.Verbose))
                    {
                        string A1 = string.Format(CultureInfo.InvariantCulture, FCF.B(5193), m_data.ThreadIdentity, tempfilename);
                        m_log.J(A1);
                    }
                }
                tempStream.Close();
            }
            finally
            {
                if (tempStream != null)
                {
                    tempStream.Dispose();
                }
            }

            if (tiff == true)
            {
                SetContentType(FCF.B(607));
            }
            else if (jpeg == true)
            {
                SetContentType(FCF.B(5274));
            }
            else if (png == true)
            {
                SetContentType(FCF.B(5295));
            }
            else
            {
                SetContentType(FCF.B(5322));
            }

            if (m_data.ImageDestinationStream == null)
            {
                PageStream.Close();
            }


            if (KeepTemp == false)
            {
                if (m_log != null)
                {
                    if (m_log.K(SourceLevels.Verbose))
                    {
                        string A1 = string.Format(CultureInfo.InvariantCulture, FCF.B(5361), m_data.ThreadIdentity, tempfilename);
                        m_log.J(A1);
                    }
                }
                File.Delete(tempfilename);
            }
            else
            {
                if (m_log != null)
                {
                    if (m_log.K(SourceLevels.Information))
                    {
                        string A1 = string.Format(CultureInfo.InvariantCulture, FCF.B(5444), m_data.ThreadIdentity, tempfilename);
                        m_log.J(A1);
                    }
                }
            }

            if (m_log != null && m_log.K(SourceLevels.Verbose))
            {
                string A1 = string.Format(CultureInfo.InvariantCulture, FCF.B(5529), m_data.ThreadIdentity);
                m_log.J(A1);
            }
        }

        private void LoadBasicSettings()
        {
            string myDir = Directory.GetCurrentDirectory();
            bool bMyDir = false;

            lock (_assemblyLock)
            {
                if (m_settingsLoaded == null)
                {
                    try
                    {
                        Init();
                        _coreVersion = PegasusComponent.MajorProductVersion();
                        string temp;

                        temp = ConfigurationManager.AppSettings[FCF.B(5606)];
                        if (string.IsNullOrEmpty(temp) == false)
                        {
                            KeepTemp = (temp.ToLower(CultureInfo.InvariantCulture) == FCF.B(5659));
                            if (m_log != null)
                            {
                                if (m_log.K(SourceLevels.Verbose))
                                {
                                    string A1 = string.Format(CultureInfo.InvariantCulture, FCF.B(5668), m_data.ThreadIdentity, KeepTemp);
                                    m_log.J(A1);
                                }
                            }
                        }

                        RegistryKey skey = null;

                        RegConfig = ConfigurationManager.AppSettings[FCF.B(5771)];
                        PDFConfig = ConfigurationManager.AppSettings[FCF.B(5792)];

                        if (string.IsNullOrEmpty(RegConfig) || (string.IsNullOrEmpty(PDFConfig)))
                        {
                            //default to know path...
                            string path = FCF.B(5821) + _coreVersion + FCF.B(5904);
                            try
                            {
                                skey = Registry.LocalMachine.OpenSubKey(FCF.B(5907) + _coreVersion);
                                //if the key exists in the registry than override 
                                if (skey != null)
                                {
                                    //if the pdfconfig hasn't been set then set it to default...
                                    if (string.IsNullOrEmpty(PDFConfig))
                                    {
                                        PDFConfig = (string)skey.GetValue(FCF.B(5976), path + FCF.B(6013));
                                    }
                                    //if the regConfig hasn't been set then set it to the default
                                    if (string.IsNullOrEmpty(RegConfig))
                                    {
                                        RegConfig = ((string)skey.GetValue(FCF.B(6040), path)) + FCF.B(6055);
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                if (m_log != null)
                                {
                                    int level = (int)SourceLevels.Error;
                                    string A1 = string.Format(CultureInfo.InvariantCulture, FCF.B(6064), m_data.ThreadIdentity, ex.Message);
                                    m_log.F(level, A1);
                                }
                            }
                        }

                        //Check to see if the working folder has been set, if so
                        //amend any local ~ paths to be actual paths
                        if (string.IsNullOrEmpty(RegConfig) == false && RegConfig[0] == '~')
                        {
                            RegConfig = HostingEnvironment.MapPath(RegConfig);
                        }

                        //If the working folder is not empty set to be the 
                        //current folder for the program
                        if (RegConfig != null)
                        {
                            if (RegConfig.Length > 0)
                            {
                                Directory.SetCurrentDirectory(RegConfig);
                                bMyDir = true;
                                if (m_log.K(SourceLevels.Verbose))
                                {
                                    string A1 = string.Format(CultureInfo.InvariantCulture, FCF.B(6196), m_data.ThreadIdentity, RegConfig);
                                    m_log.J(A1);
                                }
                            }
                        }

                        if (m_log != null && m_log.K(SourceLevels.Verbose))
                        {
                            string A1 = string.Format(CultureInfo.InvariantCulture, FCF.B(6277), m_data.ThreadIdentity);
                            m_log.J(A1);
                        }

                        try
                        {
                            if ((DebugCount & (FormatsCameraRaw | FormatsPng)) != 0)
                            {
                                CameraRawInitialize();
                            }

                        }
                        catch (Exception exc)
                        {
                            int level = (int)SourceLevels.Error;
                            string A1 = string.Format(CultureInfo.InvariantCulture, FCF.B(6451), m_data.ThreadIdentity, exc.Message);
                            m_log.F(level, A1);
                        }

                        try
                        {
                            CommonInitGenericFormats(RegConfig);
#if IMGEAR_FILTER_FACTORIES
                            if ((DebugCount & FormatsCommon) != 0)
                            {
                                ImGearFileFormats.Filters.Set(ImGearCommonFormats.CreatePngFormat());
                                ImGearFileFormats.Filters.Set(ImGearCommonFormats.CreateJpegFormat());
                            }
#endif
                        }
                        catch (Exception exc)
                        {
                            int level = (int)SourceLevels.Error;
                            string A1 = string.Format(CultureInfo.InvariantCulture, FCF.B(6629), m_data.ThreadIdentity, exc.Message);
                            m_log.F(level, A1);
                        }

                        try
                        {
                            ImGearAdvancedFormats.Initialize();
                        }
                        catch (Exception exc)
                        {
                            int level = (int)SourceLevels.Error;
                            string A1 = string.Format(CultureInfo.InvariantCulture, FCF.B(6801), m_data.ThreadIdentity, exc.Message);
                            m_log.F(level, A1);
                        }

                        if ((DebugCount & FormatsOffice) != 0)
                        {
                            Office();
                        }

                        if ((DebugCount & FormatsJpeg2k) != 0)
                        {
                            Vec();
                        }

                        if ((DebugCount & FormatsCad) != 0)
                        {
                            Div();
                        }

                        if (ImGearFileFormats.Filters.Contains(ImGearFormats.SVG) == false)
                        {
                            try
                            {
                                ImGearFileFormats.Filters.Insert(0, ImGearSVG.CreateSvgFormat());
                            }
                            catch (Exception exc)
                            {
                                int level = (int)SourceLevels.Error;
                                string A1 = string.Format(CultureInfo.InvariantCulture, FCF.B(6977), m_data.ThreadIdentity, exc.Message);
                                m_log.F(level, A1);
                            }
                        }

                        if (m_log != null)
                        {
                            if (m_log.K(SourceLevels.Verbose))
                            {
                                string A1 = string.Format(CultureInfo.InvariantCulture, FCF.B(7141), m_data.ThreadIdentity);
                                m_log.J(A1);
                            }
                        }
                    }
                    catch (ImGearException ex)
                    {
                        if (m_log != null)
                        {
                            int level = (int)SourceLevels.Error;
                            string A2 = string.Format(CultureInfo.InvariantCulture, FCF.B(1384), m_data.ThreadIdentity, ex.Message);
                            m_log.F(level, A2);
                        }
                    }
                }

                if ((DebugCount & FormatsPdf) != 0)
                {
                    OfficeOnceOnly(ref bMyDir);
                }

                try
                {
                    if ((DebugCount & FormatsDicom) != 0)
                    {
                        AdvancedInitialize(ref bMyDir);
                    }
                }
                catch (ImGearException ex)
                {
                    if (m_log != null)
                    {
                        int level = (int)SourceLevels.Error;
                        string A2 = string.Format(CultureInfo.InvariantCulture, FCF.B(7273), m_data.ThreadIdentity, ex.Message);
                        m_log.F(level, A2);
                    }
                }
                finally
                {
                    m_settingsLoaded = new Object();
                    if (bMyDir)
                    {
                        Directory.SetCurrentDirectory(myDir);
                        bMyDir = false;
                    }
                    if (m_log.K(SourceLevels.Verbose))
                    {
                        string A2 = string.Format(CultureInfo.InvariantCulture, FCF.B(7419), m_data.ThreadIdentity);
                        m_log.J(A2);
                    }
                }

                try
                {
                    if ((DebugCount & FormatsPng) != 0)
                    {
                        PngInitialize();
                    }
                }
                catch (ImGearException ex)
                {
                    if (m_log != null)
                    {
                        int level = (int)SourceLevels.Error;
                        string A2 = string.Format(CultureInfo.InvariantCulture, FCF.B(7496), m_data.ThreadIdentity, ex.Message);
                        m_log.F(level, A2);
                    }
                }
            }
        }

        private void CameraRawInitialize()
        {
            if (m_log != null)
            {
                if (m_log.K(SourceLevels.Verbose))
                {
                    string A1 = string.Format(CultureInfo.InvariantCulture, FCF.B(7658), m_data.ThreadIdentity);
                    m_log.J(A1);
                }
            }
            ImGearCameraRawFormats.Initialize();
        }

        private void AdvancedInitialize(ref bool haveGone)
        {
            if (m_settingsLoaded == null)
            {
                if (m_log != null)
                {
                    if (m_log.K(SourceLevels.Verbose))
                    {
                        string A1 = string.Format(CultureInfo.InvariantCulture, FCF.B(7777), m_data.ThreadIdentity);
                        m_log.J(A1);
                    }
                }
                if ((DebugCount & FormatsDicom) != 0)
                {
                    if (haveGone == false && RegConfig != null)
                    {
                        if (RegConfig.Length > 0)
                        {
                            Directory.SetCurrentDirectory(RegConfig);
                            haveGone = true;
                        }
                    }
                    if (ImGearFileFormats.Filters.Contains(ImGearFormats.DICOM) == false)
                    {
                        ImGearFileFormats.Filters.Add(ImGearDICOM.CreateDICOMFormat());
                    }
#if IMGEAR_DICOM_PARAMETERS
                    ImGearFileFormats.Filters.Get(ImGearFormats.DICOM).Parameters.GetByName(FCF.B(7888)).Value = true;
                    ImGearFileFormats.Filters.Get(ImGearFormats.DICOM).Parameters.GetByName(FCF.B(7927)).Value = true;
#endif
                }
            }
        }

        private void OfficeOnceOnly(ref bool haveGone)
        {
            try
            {
                if (m_settingsLoaded == null)
                {
                    if (m_log != null)
                    {
                        if (m_log.K(SourceLevels.Verbose))
                        {
                            string A1 = string.Format(CultureInfo.InvariantCulture, FCF.B(7978), m_data.ThreadIdentity);
                            m_log.J(A1);
                        }
                    }

                    if (haveGone == false)
                    {
                        if (PDFConfig != null)
                        {
                            if (PDFConfig.Length > 0)
                            {
                                Directory.SetCurrentDirectory(PDFConfig);
                                haveGone = true;
                            }
                        }
                    }

                    if (m_log != null)
                    {
                        if (m_log.K(SourceLevels.Verbose))
                        {
                            string A1 = string.Format(CultureInfo.InvariantCulture, FCF.B(8105), m_data.ThreadIdentity);
                            m_log.J(A1);
                        }
                    }

                    if ((string.IsNullOrEmpty(PDFConfig) == false) && PDFConfig[0] == '~')
                    {
                        PDFConfig = HostingEnvironment.MapPath(PDFConfig);
                    }

                    if (ImGearFileFormats.Filters.Contains(ImGearFormats.PDF) == false)
                    {
                        if (string.IsNullOrEmpty(PDFConfig))
                        {
                            ImGearFileFormats.Filters.Insert(0, ImGearPDF.CreatePDFFormat());
                        }
                        else
                        {
                            ImGearFileFormats.Filters.Insert(0, ImGearPDF.CreatePDFFormat(PDFConfig));
                        }
                    }

                    //--  this tells the code to do the termination at the end of the request
                    FontDebug = true;

                    if ((DebugCount & FormatsPostScript) != 0)
                    {
                        if (ImGearFileFormats.Filters.Contains(ImGearFormats.PS) == false)
                        {
                            if (string.IsNullOrEmpty(PDFConfig))
                            {
                                ImGearFileFormats.Filters.Insert(0, ImGearPDF.CreatePSFormat());
                            }
                            else
                            {
                                ImGearFileFormats.Filters.Insert(0, ImGearPDF.CreatePSFormat(PDFConfig));
                            }
                        }
                    }

                    if (m_log != null)
                    {
                        if (m_log.K(SourceLevels.Verbose))
                        {
                            string A1 = string.Format(CultureInfo.InvariantCulture, FCF.B(8265), m_data.ThreadIdentity);
                            m_log.J(A1);
                        }
                    }
                }
            }
            catch (ImGearException ex)
            {
                if (m_log != null)
                {
                    int level = (int)SourceLevels.Error;
                    string A1 = string.Format(CultureInfo.InvariantCulture, FCF.B(8425), m_data.ThreadIdentity, ex.Message);
                    m_log.F(level, A1);
                }
            }
        }

        private void Vec()
        {
            if (ImGearFileFormats.Filters.Contains(ImGearFormats.JPEG2K) == false)
            {
                if (m_log != null && m_log.K(SourceLevels.Verbose))
                {
                    string A1 = string.Format(CultureInfo.InvariantCulture, FCF.B(8565), m_data.ThreadIdentity);
                    m_log.J(A1);
                }
                try
                {
                    ImGearFileFormats.Filters.Insert(0, ImGearJPEG2K.CreateJP2Format());
                    IImGearFormat jp2 = ImGearFileFormats.Filters.Get(ImGearFormats.JPEG2K);
                    if (jp2 != null)
                    {
                        ImGearControlParameter param = jp2.Parameters.GetByName(FCF.B(8678));
                        param.Value = 0.0001;
                    }
                }
                catch (Exception ex)
                {
                    int level = (int)SourceLevels.Error;
                    string A1 = string.Format(CultureInfo.InvariantCulture, FCF.B(8711), m_data.ThreadIdentity, ex.Message);
                    m_log.F(level, A1);
                }
            }
            if (ImGearFileFormats.Filters.Contains(ImGearFormats.JPX) == false)
            {
                try
                {
                    ImGearFileFormats.Filters.Insert(0, ImGearJPEG2K.CreateJPXFormat());
                }
                catch (Exception ex)
                {
                    int level = (int)SourceLevels.Error;
                    string A1 = string.Format(CultureInfo.InvariantCulture, FCF.B(8875), m_data.ThreadIdentity, ex.Message);
                    m_log.F(level, A1);
                }
            }
        }
        private void Office()
        {
            if (ImGearFileFormats.Filters.Contains(ImGearFormats.DOCX) == false)
            {
                if (m_log != null && m_log.K(SourceLevels.Verbose))
                {
                    string A1 = string.Format(CultureInfo.InvariantCulture, FCF.B(9039), m_data.ThreadIdentity);
                    m_log.J(A1);
                }
                try
                {
                    ImGearFileFormats.Filters.Add(ImGearOffice.CreateWordFormat());
                }
                catch (Exception ex)
                {
                    int level = (int)SourceLevels.Error;
                    string A1 = string.Format(CultureInfo.InvariantCulture, FCF.B(9152), m_data.ThreadIdentity, ex.Message);
                    m_log.F(level, A1);
                }
            }

            if (ImGearFileFormats.Filters.Contains(ImGearFormats.PPTX) == false)
            {
                try
                {
                    ImGearFileFormats.Filters.Add(ImGearOffice.CreatePowerPointFormat());
                }
                catch (Exception ex)
                {
                    int level = (int)SourceLevels.Error;
                    string A1 = string.Format(CultureInfo.InvariantCulture, FCF.B(9318), m_data.ThreadIdentity, ex.Message);
                    m_log.F(level, A1);
                }
            }
            if (ImGearFileFormats.Filters.Contains(ImGearFormats.XLSX) == false)
            {
                try
                {
                    ImGearFileFormats.Filters.Add(ImGearOffice.CreateExcelFormat());
                }
                catch (Exception ex)
                {
                    int level = (int)SourceLevels.Error;
                    string A1 = string.Format(CultureInfo.InvariantCulture, FCF.B(9496), m_data.ThreadIdentity, ex.Message);
                    m_log.F(level, A1);
                }
            }
        }
        private void Div()
        {
            if (ImGearFileFormats.Filters.Contains(ImGearFormats.CGM) == false)
            {
                if (m_log != null)
                {
                    if (m_log.K(SourceLevels.Verbose))
                    {
                        string A1 = string.Format(CultureInfo.InvariantCulture, FCF.B(9664), m_data.ThreadIdentity);
                        m_log.J(A1);
                    }
                }
                try
                {
                    ImGearFileFormats.Filters.Insert(0, ImGearCGM.CreateCGMFormat());
                }
                catch (Exception ex)
                {
                    int level = (int)SourceLevels.Error;
                    string A1 = string.Format(CultureInfo.InvariantCulture, FCF.B(9771), m_data.ThreadIdentity, ex.Message);
                    m_log.F(level, A1);
                }
            }

            if (ImGearFileFormats.Filters.Contains(ImGearFormats.DGN) == false)
            {
                try
                {
                    ImGearFileFormats.Filters.Insert(0, ImGearDGN.CreateDGNFormat());
                }
                catch (Exception ex)
                {
                    int level = (int)SourceLevels.Error;
                    string A1 = string.Format(CultureInfo.InvariantCulture, FCF.B(9935), m_data.ThreadIdentity, ex.Message);
                    m_log.F(level, A1);
                }
            }
            if (ImGearFileFormats.Filters.Contains(ImGearFormats.DWF) == false)
            {
                try
                {
                    ImGearFileFormats.Filters.Insert(0, ImGearDWF.CreateDWFFormat());
                }
                catch (Exception ex)
                {
                    int level = (int)SourceLevels.Error;
                    string A1 = string.Format(CultureInfo.InvariantCulture, FCF.B(10099), m_data.ThreadIdentity, ex.Message);
                    m_log.F(level, A1);
                }
            }
            if (ImGearFileFormats.Filters.Contains(ImGearFormats.DWG) == false)
            {
                try
                {
                    ImGearFileFormats.Filters.Insert(0, ImGearCAD.CreateDWGFormat());
                }
                catch (Exception ex)
                {
                    int level = (int)SourceLevels.Error;
                    string A1 = string.Format(CultureInfo.InvariantCulture, FCF.B(10263), m_data.ThreadIdentity, ex.Message);
                    m_log.F(level, A1);
                }
            }
            if (ImGearFileFormats.Filters.Contains(ImGearFormats.DXF) == false)
            {
                try
                {
                    ImGearFileFormats.Filters.Insert(0, ImGearCAD.CreateDXFFormat());
                }
                catch (Exception ex)
                {
                    int level = (int)SourceLevels.Error;
                    string A1 = string.Format(CultureInfo.InvariantCulture, FCF.B(10427), m_data.ThreadIdentity, ex.Message);
                    m_log.F(level, A1);
                }
            }
#if IMGEAR_HPGL
            if (ImGearFileFormats.Filters.Contains(ImGearFormats.HPGL) == false)
            {
                try
                {
                    ImGearFileFormats.Filters.Insert(0, ImGearHPGL.CreateHPGLFormat());
                }
                catch (Exception ex)
                {
                    int level = (int)SourceLevels.Error;
                    string A1 = string.Format(CultureInfo.InvariantCulture, FCF.B(10591), m_data.ThreadIdentity, ex.Message);
                    m_log.F(level, A1);
                }
            }
#endif
            if (ImGearFileFormats.Filters.Contains(ImGearFormats.U3D) == false)
            {
                try
                {
                    ImGearFileFormats.Filters.Insert(0, ImGearU3D.CreateU3DFormat());
                }
                catch (Exception ex)
                {
                    int level = (int)SourceLevels.Error;
                    string A1 = string.Format(CultureInfo.InvariantCulture, FCF.B(10757), m_data.ThreadIdentity, ex.Message);
                    m_log.F(level, A1);
                }
            }
        }

        private void PngInitialize()
        {
            //take the PNG format out of the list and put it back at the end,
            //with detection switched on or off by the settings
            IImGearFormat PNGFormat = ImGearFileFormats.Filters.Get(ImGearFormats.PNG);

            //remove this format from its current location
            ImGearFileFormats.Filters.Remove(PNGFormat);

            bool inSetting;
            if ((DebugCount & FormatsPng) == 0)
            {
                inSetting = false;
            }
            else
            {
                inSetting = true;
            }

#if IMGEAR_FILTER_DETECTION
            PNGFormat.DetectionEnabled = inSetting;
#endif
            ImGearFileFormats.Filters.Add(PNGFormat);
        }

        private void PerformRepagination(ref ImGearPage page)
        {
            double XResV;
            double YResV;
            ImGearPDFSmoothFlags smoothFlags;

            ImGearControlParameters pdfParameters
                            = ImGearFileFormats.Filters.Get(ImGearFormats.PDF).Parameters;

            XResV = Convert.ToDouble((int)pdfParameters.GetByName(FCF.B(11496)).Value);
            if (XResV < 0.0001)
            {
                XResV = ImageResDefault;
            }
            YResV = Convert.ToDouble((int)pdfParameters.GetByName(FCF.B(11519)).Value);
            if (YResV < 0.0001)
            {
                YResV = ImageResDefault;
            }
            smoothFlags = (ImGearPDFSmoothFlags)pdfParameters.GetByName(FCF.B(11542)).Value;
            smoothFlags = ImGearPDFSmoothFlags.TEXT | ImGearPDFSmoothFlags.IMAGE;
            pdfParameters.GetByName(FCF.B(11542)).Value = smoothFlags;
            if (m_log != null && m_log.K(SourceLevels.Verbose))
            {
                string A1 = string.Format(CultureInfo.InvariantCulture, FCF.B(11565), m_data.ThreadIdentity);
                m_log.J(A1);
            }
            ImGearPDFPage thepdfPage = (ImGearPDFPage)page;
            ImGearPage repaginatedPage;
#if IMGEAR_PDF_REGION
            if (m_data.Action != ImageAction.ScaleCrop)
            {
#endif
                repaginatedPage = ((ImGearVectorPage)thepdfPage).Rasterize(page.DIB.BitDepth, Convert.ToInt32(XResV), Convert.ToInt32(YResV));
                XResV = Convert.ToDouble((int)pdfParameters.GetByName(FCF.B(11496)).Value);
                double newimageScale = ((ImGearPage)thepdfPage).DIB.Width * (ImageResDefault / XResV)
                    * m_data.ImageScale / repaginatedPage.DIB.Width;
                m_data.ImageScale = newimageScale;
#if IMGEAR_PDF_REGION
            }
            else
            {
                ImGearSize pageSize = new ImGearSize();
                pageSize.cX = Convert.ToInt32(m_data.ImageCropBox.Width);
                pageSize.cY = Convert.ToInt32(m_data.ImageCropBox.Height);

                ImGearDoublePoint topLeft = new ImGearDoublePoint(m_data.ImageCropBox.X, m_data.ImageCropBox.Y);

                repaginatedPage = thepdfPage.Rasterize(topLeft, pageSize, page.DIB.BitDepth, XResV, YResV);
            }
#endif
            thepdfPage.Dispose();
            page = repaginatedPage;
        }
        private void PerformRepagination(ref ImGearPage page, IImGearFormat imgFormat, NameValueCollection queryOptions)
        {
            double XResV = Convert.ToDouble(page.DIB.ImageResolution.XNumerator) / Convert.ToDouble(page.DIB.ImageResolution.XDenominator);
            if (XResV < 0.0001)
            {
                XResV = ImageResDefault;
            }
            double YResV = Convert.ToDouble(page.DIB.ImageResolution.YNumerator) / Convert.ToDouble(page.DIB.ImageResolution.YDenominator);
            if (YResV < 0.0001)
            {
                YResV = ImageResDefault;
            }

            if (imgFormat.ID == ImGearFormats.DOCX)
            {
                ImGearWordPage theCurrentPage = (ImGearWordPage)page;
                page = theCurrentPage.Rasterize(XResV, YResV);
            }
            else if (imgFormat.ID == ImGearFormats.XLSX)
            {
                ImGearExcelBookPage theCurrentBookPage = (ImGearExcelBookPage)page;
                if (IsAddingPageCount(queryOptions) == true)
                {
                    ImGearExcelSheetDocument myOtherDoc = theCurrentBookPage.Repaginate(PaginationSize.Width,
                        PaginationSize.Height, (ImGearExcelPageOrder)PaginationOrder);
                    page = (ImGearPage)myOtherDoc.Pages[PaginationPageIndex];
                    ImGearExcelSheetPage theCurrentSheetPage = (ImGearExcelSheetPage)page;
                    page = theCurrentSheetPage.Rasterize(XResV, YResV);
                }
                else
                {
                    page = theCurrentBookPage.Rasterize(XResV, YResV);
                }
            }
            else
            {
                ImGearPowerPointPage theCurrentPage = (ImGearPowerPointPage)page;
                page = theCurrentPage.Rasterize(XResV, YResV);
            }
            m_data.ImageScale = 1;
        }

        private void SetParameter(IImGearFormat imgFormat, NameValueCollection queryOptions)
        {
            try
            {
                string qoption = null;
                string foption = null;
                ImGearControlParameters pdfParameters
                                = ImGearFileFormats.Filters.Get(imgFormat.ID).Parameters;

                if (queryOptions != null)
                {
                    qoption = FCF.B(11668);
                    foption = queryOptions[qoption];
                    if (string.IsNullOrEmpty(foption) == false)
                    {
                        foption = foption.ToLower(CultureInfo.InvariantCulture);
                        pdfParameters.GetByName(qoption).Value = (foption == FCF.B(5659));
                    }
                    else
                    {
                        pdfParameters.GetByName(qoption).Value = true;
                    }
                    qoption = FCF.B(11719);
                    foption = queryOptions[qoption];
                    if (string.IsNullOrEmpty(foption) == false)
                    {
                        foption = foption.ToLower(CultureInfo.InvariantCulture);
                        pdfParameters.GetByName(qoption).Value = (foption == FCF.B(5659));
                    }
                    else
                    {
                        pdfParameters.GetByName(qoption).Value = true;
                    }
                    qoption = FCF.B(11766);
                    foption = queryOptions[qoption];
                    if (string.IsNullOrEmpty(foption) == false)
                    {
                        foption = foption.ToLower(CultureInfo.InvariantCulture);
                        pdfParameters.GetByName(qoption).Value = (foption == FCF.B(5659));
                    }
                    else
                    {
                        pdfParameters.GetByName(qoption).Value = true;
                    }
                    if (imgFormat.ID == ImGearFormats.WMF)
                    {
                        qoption = FCF.B(11805);
                        if (string.IsNullOrEmpty(foption) == false)
                        {
                            foption = foption.ToLower(CultureInfo.InvariantCulture);
                            pdfParameters.GetByName(qoption).Value = (foption == FCF.B(5659));
                        }
                        else
                        {
                            pdfParameters.GetByName(qoption).Value = true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                if (m_log != null)
                {
                    if (m_log.K(SourceLevels.Verbose))
                    {
                        string A1 = string.Format(CultureInfo.InvariantCulture, FCF.B(11848), m_data.ThreadIdentity, ex.Message);
                        m_log.F((int)SourceLevels.Error, A1);
                    }
                }
            }
        }
        private void SetVectorGraphicsStyle(ref ImGearPage page, IImGearFormat imgFormat, NameValueCollection queryOptions)
        {
            if (page is ImGearVectPage)
            {
#if IMGEAR_VECT_GRAPHICS_BASE
                ((ImGearVectPage)page).VectorData.GraphicsType = ImGearVectGraphics.Base;
#endif
            }
        }

        private bool CommonForceMaximumBitsPerChannel(ref ImGearPage page)
        {
            bool forcedbitdepth = false;
            if ((Vector == false) && (Raster == false))
            {
                forcedbitdepth = ((page.DIB.BitsPerChannel <= 32) && (page.DIB.ColorSpace.Value == ImGearColorSpaceIDs.RGB));
                if (forcedbitdepth == true)
                {
                    if (page.DIB.BitsPerChannel > 8)
                    {
                        ForceBitDepthTo8(ref page);
                    }
                }
            }
            return forcedbitdepth;
        }
        private void ForceBitDepthTo8(ref ImGearPage page)
        {
            ImGearRasterPage mypage = page as ImGearRasterPage;
            ImGearDICOMDisplaySettings displaysettings = mypage.DICOMDisplaySettings as ImGearDICOMDisplaySettings;

            if (displaysettings == null)
            {
                mypage.DICOMDisplaySettings = new ImGearDICOMDisplaySettings();
                displaysettings = mypage.DICOMDisplaySettings as ImGearDICOMDisplaySettings;
                displaysettings.SetAutoVOITransform(mypage);
                displaysettings.UpdateDisplaySummaryLUT(mypage.DIB);
            }
            else if (displaysettings != null && displaysettings.VOI != null && displaysettings.VOI.LUT != null)
            {
                displaysettings.SetAutoVOITransform(mypage);
                displaysettings.UpdateDisplaySummaryLUT(mypage.DIB);
            }

            ImGearRasterProcessing.ChangeChannelDepths(mypage, new int[] { 8 });
        }
        private bool ForceBitDepthTo8a(ref ImGearPage page)
        {
            bool forcedbitdepth = false;
            if (page.DIB.BitsPerChannel > 8)
            {
                forcedbitdepth = true;
                ImGearRasterPage theCurrentPage = page as ImGearRasterPage;
                int[] x1 = (int[])theCurrentPage.DIB.ChannelDepths.Clone();
                for (int i = 0; i < theCurrentPage.DIB.ColorSpace.ColorChannelCount; i++)
                {
                    x1[i] = 8;
                }

                ImGearRasterProcessing.ChangeChannelDepths(theCurrentPage, x1);
            }
            return forcedbitdepth;
        }

        #region UTILITIES BELOW

        private void Init()
        {
            try
            {
                //--  set an init value, so all the different DLLs are added
                DebugCount = FormatsAll;

                //--  in the case the entry does not exist...
                string temp = ConfigurationManager.AppSettings[FCF.B(11963)];
                if (string.IsNullOrEmpty(temp) == false)
                {
                    temp = temp.ToLower(CultureInfo.InvariantCulture);
                    DebugSetting = ImageComponentData.W(temp);
                    if (DebugSetting.Contains(FCF.B(11996)))
                    {
                        DebugCount &= ~FormatsCad;
                    }
                    if (DebugSetting.Contains(FCF.B(12003)))
                    {
                        DebugCount &= ~FormatsCameraRaw;
                    }
                    if (DebugSetting.Contains(FCF.B(12014)))
                    {
                        DebugCount &= ~FormatsPng;
                    }
                    if (DebugSetting.Contains(FCF.B(12045)))
                    {
                        DebugCount &= ~FormatsDicom;
                    }
                    if (DebugSetting.Contains(FCF.B(12056)))
                    {
                        DebugCount &= ~FormatsJpeg2k;
                    }
                    if (DebugSetting.Contains(FCF.B(12069)))
                    {
                        DebugCount &= ~FormatsOffice;
                    }
                    if (DebugSetting.Contains(FCF.B(12082)))
                    {
                        DebugCount &= ~FormatsPostScript;
                    }
                    if (DebugSetting.Contains(FCF.B(12087)))
                    {
                        DebugCount &= ~FormatsPostScript;
                        DebugCount &= ~FormatsPdf;
                    }
                    if (DebugSetting.Contains(FCF.B(12098)))
                    {
                        DebugCount &= ~FormatsCommon;
                    }

                }
            }
            catch (Exception ex)
            {
                if (m_log != null)
                {
                    int level = (int)SourceLevels.Error;
                    string A1 = string.Format(CultureInfo.InvariantCulture, FCF.B(1384), m_data.ThreadIdentity, ex.Message);
                    m_log.F(level, A1);
                    throw ex;
                }
            }
        }
        private bool IsAddingPageCount(NameValueCollection queryOptions)
        {
            string temp = queryOptions[FCF.B(12123)];
            if (string.IsNullOrEmpty(temp) == false)
            {
                temp = temp.ToLower(CultureInfo.InvariantCulture);
                if (temp.Contains(FCF.B(5659)))
                {
                    int idx = 0;
                    int width = 816;
                    int height = 1056;
                    int order = 0;
                    int pth = 0;
                    string data;
                    if (temp.Contains(FCF.B(12144)) == true)
                    {
                        idx = temp.IndexOf(FCF.B(12144));
                        idx = temp.IndexOf(FCF.B(12155), idx);
                        data = temp.Substring(idx + 1, temp.Length - (idx + 1));
                        idx = data.IndexOf(FCF.B(196), 0);
                        idx = (idx > 0? idx : data.Length);
                        data = data.Substring(0, idx);
                        Int32.TryParse(data, out width);
                    }
                    if (temp.Contains(FCF.B(12158)) == true)
                    {
                        idx = temp.IndexOf(FCF.B(12158));
                        idx = temp.IndexOf(FCF.B(12155), idx);
                        data = temp.Substring(idx + 1, temp.Length - (idx + 1));
                        idx = data.IndexOf(FCF.B(196), 0);
                        idx = (idx > 0 ? idx : data.Length);
                        data = data.Substring(0, idx);
                        Int32.TryParse(data, out height);
                    }
                    if (temp.Contains(FCF.B(12171)) == true)
                    {
                        idx = temp.IndexOf(FCF.B(12171));
                        idx = temp.IndexOf(FCF.B(12155), idx);
                        data = temp.Substring(idx + 1, temp.Length - (idx + 1));
                        idx = data.IndexOf(FCF.B(196), 0);
                        idx = (idx > 0 ? idx : data.Length);
                        data = data.Substring(0, idx);
                        Int32.TryParse(data, out order);
                    }
                    if (temp.Contains(FCF.B(12180)) == true)
                    {
                        idx = temp.IndexOf(FCF.B(12180));
                        idx = temp.IndexOf(FCF.B(12155), idx);
                        data = temp.Substring(idx + 1, temp.Length - (idx + 1));
                        idx = data.IndexOf(FCF.B(196), 0);
                        idx = (idx > 0 ? idx : data.Length);
                        data = data.Substring(0, idx);
                        Int32.TryParse(data, out pth);
                    }
                    AddingPageCount = true;
                    PaginationSize = new Size(width, height);
                    PaginationPageIndex = order;
                    PaginationOrder = (pth == 0 ? 0 : 1);
                }
                else
                {
                    AddingPageCount = false;
                }
            }
            else
            {
                AddingPageCount = true;
                PaginationSize = new Size(816, 1056);
                PaginationPageIndex = 0;
                PaginationOrder = 0;
            }
            return AddingPageCount;
        }
        #endregion
        #endregion
    }
}
