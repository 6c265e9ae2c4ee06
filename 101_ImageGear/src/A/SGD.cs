/*
 * Reads and writes the markup annotations of one native PDF page and passes page-level requests
 * through to the native library. ZE turns the page's annotations into ImageGear ART XML marks,
 * walking from last to first and removing each annotation of a recognised type once it has been
 * converted. AF goes the other way: for each ART mark it creates a PDF annotation, fills its
 * dictionary and builds an appearance stream. Both directions rely on the crop box NE, the media
 * box QE and the page rotation KE for mapping coordinates, with RotationHelper doing the rotation
 * arithmetic and TextRun holding rich-text runs. The remaining public methods forward rendering,
 * content, rotation and save calls to the native page, and most of them pass any exception to PB.
 */
using System;


namespace A
{
    /// <summary>
    /// Instances are made only through the private constructors, reached via TE or OC. C holds the
    /// value returned by the native acquire or create call, and every native page call below
    /// receives it as its first argument.
    /// </summary>
    internal class SGD : ImageGear.Formats.PDF.ImGearPDFObject
    {
        #region Interop declarations
        /// <summary>
        /// Native page entry points. PageAcquire and PageCreate take a document pointer; each of
        /// the others takes the value the class keeps in C.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("igPDF21nu.dll", EntryPoint = "CPDPage_GetAnnotationCount")]
        private static extern int PageGetAnnotationCount(
            nint pobj); // pobj
#nullable enable
        [System.Runtime.InteropServices.DllImport("igPDF21nu.dll", EntryPoint = "CPDPage_GetRotation")]
        private static extern short PageGetRotation(
            nint pobj); // pobj
        [System.Runtime.InteropServices.DllImport("igPDF21nu.dll", EntryPoint = "CPDPage_SetRotation")]
        private static extern void PageSetRotation(
            nint pobj, // pobj
            short iRotation); // iRotation
        /// <summary>
        /// The caller allocates the rectangle and the native side fills it in place through In/Out
        /// marshalling. This is why the NE getter creates a new rectangle before each call.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("igPDF21nu.dll", EntryPoint = "CPDPage_GetCropBox")]
        private static extern void PageGetCropBox(
            nint pobj, // pobj
            [System.Runtime.InteropServices.In, System.Runtime.InteropServices.Out, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPStruct)] ImageGear.Formats.PDF.ImGearPDFFixedRect? pCropBoxAddr); // pCropBoxAddr
        [System.Runtime.InteropServices.DllImport("igPDF21nu.dll", EntryPoint = "CPDPage_SetCropBox")]
        private static extern void PageSetCropBox(
            nint pobj, // pobj
            ImageGear.Formats.PDF.ImGearPDFFixedRect? CropBox); // CropBox
        /// <summary>
        /// The media box getter follows the same fill-in-place pattern; QE relies on it.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("igPDF21nu.dll", EntryPoint = "CPDPage_GetMediaBox")]
        private static extern void PageGetMediaBox(
            nint pobj, // pobj
            [System.Runtime.InteropServices.In, System.Runtime.InteropServices.Out] ImageGear.Formats.PDF.ImGearPDFFixedRect? pMediaBoxAddr); // pMediaBoxAddr
        [System.Runtime.InteropServices.DllImport("igPDF21nu.dll", EntryPoint = "CPDPage_SetMediaBox")]
        private static extern void PageSetMediaBox(
            nint pobj, // pobj
            [System.Runtime.InteropServices.In] ImageGear.Formats.PDF.ImGearPDFFixedRect MediaBox); // MediaBox
#nullable disable
        [System.Runtime.InteropServices.DllImport("igPDF21nu.dll", EntryPoint = "CPDPage_Acquire")]
        private static extern nint PageAcquire(
            nint pDocument, // pDocument
            int iPageIndex); // iPageIndex
        [System.Runtime.InteropServices.DllImport("igPDF21nu.dll", EntryPoint = "CPDPage_Create")]
        private static extern nint PageCreate(
            nint pDocument, // pDocument
            int iPageIndex, // iPageIndex
            [System.Runtime.InteropServices.In] ImageGear.Formats.PDF.ImGearPDFFixedRect MediaBoxAddr); // MediaBoxAddr
        [System.Runtime.InteropServices.DllImport("igPDF21nu.dll", EntryPoint = "CPDPage_Delete")]
        private static extern void PageDelete(
            nint pobj); // pobj
        [System.Runtime.InteropServices.DllImport("igPDF21nu.dll", EntryPoint = "CPDPage_CreateAnnotation")]
        private static extern nint PageCreateAnnotation(
            nint pobjPage, // pobjPage
            nint pszName, // pszName
            [System.Runtime.InteropServices.In] ImageGear.Formats.PDF.ImGearPDFFixedRect pRect); // pRect
        [System.Runtime.InteropServices.DllImport("igPDF21nu.dll", EntryPoint = "CPDPage_AddAnnotation")]
        private static extern void PageAddAnnotation(
            nint pobj, // pobj
            int iAnnotationIndex, // iAnnotationIndex
            nint pobjAnnotation); // pobjAnnotation
        [System.Runtime.InteropServices.DllImport("igPDF21nu.dll", EntryPoint = "CPDPage_GetAnnotation")]
        private static extern nint PageGetAnnotation(
            nint pobj, // pobj
            int iAnnotationIndex); // iAnnotationIndex
        [System.Runtime.InteropServices.DllImport("igPDF21nu.dll", EntryPoint = "CPDPage_RemoveAnnotation")]
        private static extern void PageRemoveAnnotation(
            nint pobj, // pobj
            int iAnnotationIndex); // iAnnotationIndex
        [System.Runtime.InteropServices.DllImport("igPDF21nu.dll", EntryPoint = "CPDPage_Release")]
        private static extern void PageRelease(
            nint pobj); // pobj
        [System.Runtime.InteropServices.DllImport("igPDF21nu.dll", EntryPoint = "CPDPage_DrawToMem")]
        private static extern int PageDrawToMem(
            nint pobj, // pobj
            ImageGear.Formats.PDF.ImGearPDFSmoothFlags uSmoothFlags, // uSmoothFlags
            uint clrBackground, // clrBackground
            ref ImageGear.Core.ImGearRect pClipRcAddr, // pClipRcAddr
            uint uOrientation, // uOrientation
#nullable enable
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPArray)] byte[]? pbData, // pbData
#nullable disable
            int nStride, // nStride
            int nMaxRes); // nMaxRes
        [System.Runtime.InteropServices.DllImport("igPDF21nu.dll", EntryPoint = "CPDPage_RenderTileToMemory")]
        private static extern int PageRenderTileToMemory(
            nint pobj, // pobj
            ImageGear.Formats.PDF.ImGearPDFSmoothFlags uSmoothFlags, // uSmoothFlags
            uint clrBackground, // clrBackground
            ref ImageGear.Core.ImGearDoubleRectangle pClipRcAddr, // pClipRcAddr
#nullable enable
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPArray)] byte[]? pbData, // pbData
#nullable disable
            int nStride, // nStride
            double dOutputWidth, // dOutputWidth
            double dOutputHeight); // dOutputHeight
        [System.Runtime.InteropServices.DllImport("igPDF21nu.dll", EntryPoint = "CPDPage_DrawToDC")]
        private static extern void PageDrawToDC(
            nint pobj, // pobj
            ref ImageGear.Core.ImGearRect pClipRcAddr, // pClipRcAddr
            ref ImageGear.Core.ImGearRect pViewRcAddr, // pViewRcAddr
            uint clrBackground, // clrBackground
            nint hTransformDC, // hTransformDC
            nint hDC, // hDC
            nint hPalette, // hPalette
            uint uRes, // uRes
            int bWhiteToTransparent, // bWhiteToTransparent
            int nMaxBits, // nMaxBits
            int bAllowTransformAndMask, // bAllowTransformAndMask
            bool bUseBackground, // bUseBackground
            uint uOrientation, // uOrientation
            uint uDrawMode, // uDrawMode
            uint uSmoothFlags); // uSmoothFlags
        [System.Runtime.InteropServices.DllImport("igPDF21nu.dll", EntryPoint = "CPDPage_DrawToBitmapBuffer")]
        private static extern void PageDrawToBitmapBuffer(
            nint pobj, // pobj
            ref ImageGear.Core.ImGearRect pClipRcAddr, // pClipRcAddr
            ref ImageGear.Core.ImGearRect pViewRcAddr, // pViewRcAddr
            uint clrBackground, // clrBackground
#nullable enable
            nint hTransformDC, // hTransformDC
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPArray)] byte[]? pbData, // pbData
#nullable disable
            int nStride, // nStride
            nint hPalette, // hPalette
            uint uRes, // uRes
            int bWhiteToTransparent, // bWhiteToTransparent
            int nMaxBits, // nMaxBits
            int bAllowTransformAndMask, // bAllowTransformAndMask
            bool bUseBackground, // bUseBackground
            uint uOrientation, // uOrientation
            uint uDrawMode, // uDrawMode
            uint uSmoothFlags); // uSmoothFlags
        /// <summary>
        /// The matrix object is allocated by the caller and filled by the native side; KI and MI
        /// return it.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("igPDF21nu.dll", EntryPoint = "CPDPage_GetFlippedMatrix")]
        private static extern void PageGetFlippedMatrix(
            nint pobj, // pobj
            [System.Runtime.InteropServices.In, System.Runtime.InteropServices.Out] ImageGear.Formats.PDF.ImGearPDFFixedMatrix pMatrixAddr); // pMatrixAddr
        [System.Runtime.InteropServices.DllImport("igPDF21nu.dll", EntryPoint = "CPDPage_GetDefaultMatrix")]
        private static extern void PageGetDefaultMatrix(
            nint pobj, // pobj
            [System.Runtime.InteropServices.In, System.Runtime.InteropServices.Out] ImageGear.Formats.PDF.ImGearPDFFixedMatrix pMatrixAddr); // pMatrixAddr
        [System.Runtime.InteropServices.DllImport("igPDF21nu.dll", EntryPoint = "CPDPage_Rotate90")]
        private static extern void PageRotate90(
            nint pobj); // pobj
        [System.Runtime.InteropServices.DllImport("igPDF21nu.dll", EntryPoint = "CPDPage_AcquireContent")]
        private static extern nint PageAcquireContent(
            nint pobj); // pobj
        [System.Runtime.InteropServices.DllImport("igPDF21nu.dll", EntryPoint = "CPDPage_SetContent")]
        private static extern bool PageSetContent(
            nint pobj); // pobj
        [System.Runtime.InteropServices.DllImport("igPDF21nu.dll", EntryPoint = "CPDPage_ReleaseContent")]
        private static extern void PageReleaseContent(
            nint pobj); // pobj
        /// <summary>
        /// Receives a dictionary pointer through the ref argument. WI wraps that pointer in an
        /// ImGearPDFBasDict.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("igPDF21nu.dll", EntryPoint = "CPDPage_GetDictionary")]
        private static extern void PageGetDictionary(
            nint pobj, // pobj
            ref nint ppobjDictionary); // ppobjDictionary
        [System.Runtime.InteropServices.DllImport("igPDF21nu.dll", EntryPoint = "CPDPage_SetPDPage")]
        private static extern void PageSetPDPage(
            nint pobj, // pobj
            nint pobjPDPage); // pobjPDPage
        [System.Runtime.InteropServices.DllImport("igPDF21nu.dll", EntryPoint = "CPDPage_ResetDisplayCache")]
        private static extern void PageResetDisplayCache(
            nint pobj); // pobj
        #endregion

        #region Private class data
        /// <summary>
        /// Angle in degrees between a line's shaft and each arrowhead wing. GetLineHead stores it
        /// in the head's Angle. AppendLineHead rotates the shaft direction by plus and minus this
        /// angle, and AdjustLineEnd divides the border width by its sine.
        /// </summary>
        private const int ArrowAngle = 30;
        /// <summary>
        /// Head length per unit of border width. GetLineHead multiplies the width by the same
        /// value, 9.
        /// </summary>
        private const int ArrowLengthFactor = 9;
        /// <summary>
        /// Same magnitudes as the CharOffset values TextRun.ApplyStyle assigns. GetStyle treats a
        /// positive offset as superscript and a negative one as subscript.
        /// </summary>
        private const int SuperscriptOffset = 6;
        private const int SubscriptOffset = -6;

        /// <summary>
        /// Owning document. Every PDF string, array, dictionary and stream this class creates is
        /// built against it, and HE exposes it.
        /// </summary>
        private PHD document;
#nullable enable
        /// <summary>
        /// Index recorded at construction and exposed through GE. The acquiring constructor keeps
        /// the index it is given, while the creating constructor adds one.
        /// </summary>
        private int pageIndex;
#nullable disable
        #endregion

        #region Internal methods
        /// <summary>
        /// Wraps a page that already exists: C receives what PageAcquire returns for the document's
        /// C and the requested index. No native call is wrapped in try here, so a failure surfaces
        /// to the caller of TE.
        /// </summary>
        private SGD(
            PHD pDocument,
            int iPageIndex)
        {
            C = PageAcquire(pDocument.C, iPageIndex);
            document = pDocument;
            pageIndex = iPageIndex;
        }

        /// <summary>
        /// Creates a new page in the document with the given media box and records iPageIndex + 1
        /// as the index. For example, OC(doc, 2, box) gives GE = 3, and an index of -1 gives GE =
        /// 0.
        /// </summary>
        private SGD(
            PHD pDocument,
            int iPageIndex,
            ImageGear.Formats.PDF.ImGearPDFFixedRect MediaBoxAddr)
        {
            C = PageCreate(pDocument.C, iPageIndex, MediaBoxAddr);
            document = pDocument;
            pageIndex = iPageIndex + 1;
        }

        public int GE { get { return pageIndex; } }
        public PHD HE { get { return document; } }
        /// <summary>
        /// Annotation count, read from the native page on every access. When the call throws, the
        /// exception goes to PB and the property returns 0.
        /// </summary>
        public int IE
        {
            get
            {
                int count = 0;
                try
                {
                    count = PageGetAnnotationCount(C);
                }
                catch (System.Exception ex)
                {
                    PB(ex);
                }
                return count;
            }
        }
#nullable enable
        /// <summary>
        /// Page rotation as a CID value. The getter maps native rotations of 90, 180 and 270 to
        /// CID.B, CID.C and CID.D. Any other value, and any exception passed to PB, yields CID.A.
        /// The setter sends the CID's integer value to the native call as a short.
        /// </summary>
        public CID KE
        {
            get
            {
                CID orient = CID.A;
                try
                {
                    short rot = PageGetRotation(C);
                    switch (rot)
                    {

                        case 90: orient = CID.B; break;
                        case 180: orient = CID.C; break;
                        case 270: orient = CID.D; break;
                    }
                }
                catch (System.Exception ex)
                {
                    PB(ex);
                }
                return orient;
            }

            set
            {
                try
                {
                    PageSetRotation(C, (short)value);
                }
                catch (System.Exception ex)
                {
                    PB(ex);
            }
        }
    }

        /// <summary>
        /// Crop box of the page. Each read makes a native call and returns a newly allocated
        /// rectangle, so editing the result does not change the page; assign it back to apply
        /// changes. If the call throws, the rectangle is returned as constructed. The annotation
        /// code reads NE many times per mark, and each read is a separate native round trip.
        /// </summary>
        public ImageGear.Formats.PDF.ImGearPDFFixedRect NE
    {
        get
        {
            var addr = new ImageGear.Formats.PDF.ImGearPDFFixedRect();
            try
            {
                PageGetCropBox(C, addr);
            }
            catch (System.Exception ex)
            {
                PB(ex);
            }
            return addr;
        }
        set
        {
            try
            {
                PageSetCropBox(C, value);
            }
            catch (System.Exception ex)
            {
                PB(ex);
            }
        }
    }

        /// <summary>
        /// Media box, read and written the same way as NE. RotationHelper.RotatePoint uses it as
        /// the frame that rotated points are offset into.
        /// </summary>
        public ImageGear.Formats.PDF.ImGearPDFFixedRect QE
    {
        get
        {
            var addr = new ImageGear.Formats.PDF.ImGearPDFFixedRect();
            try
            {
                PageGetMediaBox(C, addr);
            }
            catch (System.Exception ex)
            {
                PB(ex);
            }
            return addr;
        }
        set
        {
            try
            {
                PageSetMediaBox(C, value);
            }
            catch (System.Exception ex)
            {
                PB(ex);
            }
        }
    }
#nullable disable

        /// <summary>
        /// Factory for a page that already exists; see the acquiring constructor.
        /// </summary>
        public static SGD TE(
            PHD pDocument,
            int iPageIndex)
        {
            return new SGD(pDocument, iPageIndex);
        }

        /// <summary>
        /// Factory that creates a new page with the given media box; see the creating constructor
        /// for how the stored index is derived.
        /// </summary>
        public static SGD OC(
            PHD pDocument,
            int iPageIndex,
            ImageGear.Formats.PDF.ImGearPDFFixedRect MediaBoxAddr)
        {
            return new SGD(pDocument, iPageIndex, MediaBoxAddr);
        }

        /// <summary>
        /// Teardown override. It releases the native page and then deletes it, in that order, and
        /// swallows any exception from either call so nothing escapes from here.
        /// </summary>
        internal override void NB()
        {
            try
            {
                PageRelease(C);
                PageDelete(C);
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Two thirds of the input: 12 becomes 8. ToRtf applies this to raised or lowered runs, and
        /// TextRun.GetStyle applies ScaleUp on the way back, so a size of 12 returns as 12 after
        /// both.
        /// </summary>
        private static float ScaleDown(float dIn)
        {
            return dIn * 2f / 3f;
        }

        /// <summary>
        /// Three halves of the input: 8 becomes 12. This reverses ScaleDown.
        /// </summary>
        private static float ScaleUp(float dIn)
        {
            return dIn * 3f / 2f;
        }

        /// <summary>
        /// Builds one ART group holding the page's convertible annotations. The Objects array is
        /// sized to the annotation count and indexed by annotation index. A slot stays null for a
        /// non-dictionary annotation, for an unrecognised type, and for an image annotation that
        /// lacks its file stream. The count is read without a try block, so a native failure
        /// propagates. Orientation comes from KE through ToOrientation with the ART-enum flag set.
        /// </summary>
        public object ZE()
        {
            ImageGear.ART.XML.ImGearARTPageXML artPage = null;
            int annotationCount = PageGetAnnotationCount(C);
            artPage = new ImageGear.ART.XML.ImGearARTPageXML();
            artPage.ARTGroup = new ImageGear.ART.XML.ImGearARTGroupXML[1];
            artPage.ARTGroup[0] = new ImageGear.ART.XML.ImGearARTGroupXML();
            artPage.ARTGroup[0].Name = LID.B(286);
            artPage.ARTGroup[0].Objects = new ImageGear.ART.XML.ImGearARTMarkObjectXML[annotationCount];
            artPage.Orientation = (int)RotationHelper.ToOrientation(KE, true);

            // Runs downward because each converted annotation is removed at the end of its pass.
            // Removing index i leaves every lower index pointing at the same annotation, so the
            // indices still to visit stay valid.
            for (int i = annotationCount - 1; i >= 0; i--)
            {
                bool isRemoved = false;

                HID pAnnotation = new HID(PageGetAnnotation(C, i));
                if (pAnnotation != null)
                {
                    // BBB supplies the annotation's PDF object. Only a dictionary is converted;
                    // any other object is disposed and its annotation stays on the page.
                    ImageGear.Formats.PDF.ImGearPDFBasObj dictObject = pAnnotation.BBB();
                    if (dictObject is ImageGear.Formats.PDF.ImGearPDFBasDict)
                    {
                        ImageGear.Formats.PDF.ImGearPDFBasDict imageDict = (ImageGear.Formats.PDF.ImGearPDFBasDict)dictObject;

                        // The type string read through TAB is compared with library strings to
                        // choose the mark kind. Each branch passes its own ART mark type code to
                        // CreateMark.
                        string annotationType = pAnnotation.TAB.String;
                        if (annotationType == LID.B(307))
                        { // image markup
                            var artImage = new ImageGear.ART.XML.ImGearARTImageXML();
                            artImage.Mark = CreateMark(pAnnotation, 606);
                            artImage.Bounds = GetBounds(pAnnotation, imageDict, NE);
                            // One is added to both width and height before dividing, which keeps
                            // the ratio finite when the height is 0. Bounds of 99 by 49 give 100 /
                            // 50 = 2.0.
                            artImage.AspectRatio = (artImage.Bounds.Width + 1.0) / (artImage.Bounds.Height + 1.0);

                            // PutVectorData writes the embedded file stream under this same key
                            // when AF rebuilds the annotation, so the bytes stored here are what
                            // AF later reloads with LoadPage.
                            if (imageDict.Known(new ImageGear.Formats.PDF.ImGearPDFAtom(LID.B(396))))
                            {
                                var fileStream = (ImageGear.Formats.PDF.ImGearPDFBasStream)imageDict.Get(new ImageGear.Formats.PDF.ImGearPDFAtom(LID.B(396)));

                                byte[] data = fileStream.Value;
                                artImage.Data = data;

                                // The background starts as (0, 0, 0, 255) and changes only if
                                // GetBackground finds a matte colour in the annotation.
                                ImageGear.Core.IImGearRGBQuad pBkGnd = new ImageGear.Core.ImGearRGBQuad(0, 0, 0, 255);
                                GetBackground(imageDict, pBkGnd);
                                // UserData receives the record GetViewAttributes builds: for each
                                // stored view, its name, the 16 values of the restored view
                                // matrix, and this background colour.
                                string dataAttributes = GetViewAttributes(fileStream, pBkGnd);
                                artImage.Mark.UserData = dataAttributes;
                                artImage.AlignmentH = 16;
                                artImage.AlignmentV = 1;

                                artPage.ARTGroup[0].Objects[i] = new ImageGear.ART.XML.ImGearARTMarkObjectXML();
                                artPage.ARTGroup[0].Objects[i].ID = i;
                                artPage.ARTGroup[0].Objects[i].CoordinatesType = (int)ImageGear.Core.ImGearOrientationModes.Normal;
                                artPage.ARTGroup[0].Objects[i].Item = artImage;
                                artPage.ARTGroup[0].Objects[i].ItemElementName = ImageGear.ART.XML.ItemChoiceType.ImageObject;
                            }
                            // Set even when the stream key is missing. Such an image annotation is
                            // therefore removed from the page while its Objects slot stays null.
                            isRemoved = true;
                        }
                        else if (annotationType == LID.B(312))
                        { // rectangle markup
                            // The rectangle, ellipse and polygon branches differ only in the ART
                            // type, the mark code and the property that receives GetBorder's
                            // result. Bounds come from the annotation rectangle, shrunk by any
                            // inner differences.
                            var artRectangle = new ImageGear.ART.XML.ImGearARTRectangleXML();
                            artRectangle.Mark = CreateMark(pAnnotation, 600);
                            artRectangle.Bounds = GetBounds(pAnnotation, imageDict, NE);
                            artRectangle.Opacity = GetOpacity(imageDict); // opacity
                            artRectangle.Border = GetBorder(imageDict); // border color and width
                            artRectangle.FillColor = GetInteriorColor(imageDict); // fill color

                            artPage.ARTGroup[0].Objects[i] = new ImageGear.ART.XML.ImGearARTMarkObjectXML();
                            artPage.ARTGroup[0].Objects[i].ID = i;
                            artPage.ARTGroup[0].Objects[i].CoordinatesType = (int)ImageGear.Core.ImGearOrientationModes.Normal;
                            artPage.ARTGroup[0].Objects[i].Item = artRectangle;
                            artPage.ARTGroup[0].Objects[i].ItemElementName = ImageGear.ART.XML.ItemChoiceType.RectangleObject;

                            isRemoved = true;
                        }
                        else if (annotationType == LID.B(325))
                        { // ellipse markup
                            var artEllipse = new ImageGear.ART.XML.ImGearARTEllipseXML();
                            artEllipse.Mark = CreateMark(pAnnotation, 601);
                            artEllipse.Bounds = GetBounds(pAnnotation, imageDict, NE);
                            artEllipse.Opacity = GetOpacity(imageDict); // opacity
                            artEllipse.Border = GetBorder(imageDict); // border color and width
                            artEllipse.FillColor = GetInteriorColor(imageDict); // fill color

                            artPage.ARTGroup[0].Objects[i] = new ImageGear.ART.XML.ImGearARTMarkObjectXML();
                            artPage.ARTGroup[0].Objects[i].ID = i;
                            artPage.ARTGroup[0].Objects[i].CoordinatesType = (int)ImageGear.Core.ImGearOrientationModes.Normal;
                            artPage.ARTGroup[0].Objects[i].Item = artEllipse;
                            artPage.ARTGroup[0].Objects[i].ItemElementName = ImageGear.ART.XML.ItemChoiceType.CircleObject;

                            isRemoved = true;
                        }
                        else if (annotationType == LID.B(338))
                        { // line markup
                            var artLine = new ImageGear.ART.XML.ImGearARTLineXML();
                            artLine.Mark = CreateMark(pAnnotation, 3);
                            // A line's bounds come from its two end points, not from the
                            // annotation rectangle. GetLineBounds adds one to each extent.
                            artLine.Points = GetLinePoints(imageDict, NE);
                            artLine.Bounds = GetLineBounds(artLine.Points);
                            artLine.Opacity = GetOpacity(imageDict); // opacity
                            artLine.Line = GetBorder(imageDict); // border color, width and style
                            // Head length is derived from the border width read just above, so
                            // GetBorder must run before GetLineHead.
                            artLine.StartHead = GetLineHead(imageDict, 0, artLine.Line.Width); // start head type
                            artLine.EndHead = GetLineHead(imageDict, 1, artLine.Line.Width); // end head type
                            artLine.FillColor = GetInteriorColor(imageDict); // fill color

                            artPage.ARTGroup[0].Objects[i] = new ImageGear.ART.XML.ImGearARTMarkObjectXML();
                            artPage.ARTGroup[0].Objects[i].ID = i;
                            artPage.ARTGroup[0].Objects[i].CoordinatesType = (int)ImageGear.Core.ImGearOrientationModes.Normal;
                            artPage.ARTGroup[0].Objects[i].Item = artLine;
                            artPage.ARTGroup[0].Objects[i].ItemElementName = ImageGear.ART.XML.ItemChoiceType.Line;

                            isRemoved = true;
                        }
                        else if (annotationType == LID.B(347))
                        { // polyline markup
                            var artPolyline = new ImageGear.ART.XML.ImGearARTPolylineXML();
                            artPolyline.Mark = CreateMark(pAnnotation, 502);
                            // Polyline and polygon points come from the vertex array, and their
                            // bounds are the box around all of those points.
                            artPolyline.Points = GetVertices(imageDict, NE);
                            artPolyline.Bounds = GetPolyBounds(artPolyline.Points);
                            artPolyline.Opacity = GetOpacity(imageDict); // opacity
                            artPolyline.Line = GetBorder(imageDict); // border color, width and style
                            artPolyline.StartHead = GetLineHead(imageDict, 0, artPolyline.Line.Width); // start head type
                            artPolyline.EndHead = GetLineHead(imageDict, 1, artPolyline.Line.Width); // end head type
                            artPolyline.FillColor = GetInteriorColor(imageDict); // fill color

                            artPage.ARTGroup[0].Objects[i] = new ImageGear.ART.XML.ImGearARTMarkObjectXML();
                            artPage.ARTGroup[0].Objects[i].ID = i;
                            artPage.ARTGroup[0].Objects[i].CoordinatesType = (int)ImageGear.Core.ImGearOrientationModes.Normal;
                            artPage.ARTGroup[0].Objects[i].Item = artPolyline;
                            artPage.ARTGroup[0].Objects[i].ItemElementName = ImageGear.ART.XML.ItemChoiceType.Polyline;

                            isRemoved = true;
                        }
                        else if (annotationType == LID.B(364))
                        { // polygon markup
                            var artPolygon = new ImageGear.ART.XML.ImGearARTPolygonXML();
                            artPolygon.Mark = CreateMark(pAnnotation, 604);
                            artPolygon.Points = GetVertices(imageDict, NE);
                            artPolygon.Bounds = GetPolyBounds(artPolygon.Points);
                            artPolygon.Opacity = GetOpacity(imageDict); // opacity
                            artPolygon.Border = GetBorder(imageDict); // border color, width and style
                            artPolygon.FillColor = GetInteriorColor(imageDict); // fill color

                            artPage.ARTGroup[0].Objects[i] = new ImageGear.ART.XML.ImGearARTMarkObjectXML();
                            artPage.ARTGroup[0].Objects[i].ID = i;
                            artPage.ARTGroup[0].Objects[i].CoordinatesType = (int)ImageGear.Core.ImGearOrientationModes.Normal;
                            artPage.ARTGroup[0].Objects[i].Item = artPolygon;
                            artPage.ARTGroup[0].Objects[i].ItemElementName = ImageGear.ART.XML.ItemChoiceType.PolygonObject;

                            isRemoved = true;
                        }
                        else if (annotationType == LID.B(379))
                        { // note and freetext markup
                            // ReadRichText returns the runs of the rich-text entry. When the
                            // dictionary has no such entry, it returns a single default run
                            // holding the Contents string.
                            var artList = ReadRichText(imageDict);
                            // Several runs, or one run with non-left alignment or a character
                            // offset, produce a rich-text mark; a lone plain run becomes an
                            // ordinary text mark. Differences in font, size or colour alone do not
                            // count, because IsFormatted checks only alignment and offset.
                            if (artList.Count > 1 || (artList.Count == 1 && ((TextRun)artList[0]).IsFormatted()))
                            { // rich text markup
                                var artRichText = new ImageGear.ART.XML.ImGearARTRichTextXML();
                                artRichText.Mark = CreateMark(pAnnotation, 515);
                                artRichText.Bounds = GetBounds(pAnnotation, imageDict, NE);
                                artRichText.Opacity = GetOpacity(imageDict); // opacity
                                artRichText.Orientation = GetTextOrientation(imageDict); // orientation
                                artRichText.Border = GetTextBorder(imageDict); // border color and width
                                artRichText.FillColor = GetDefaultColor(imageDict); // fill color

                                string str = GetContents(imageDict);
                                // ToRtf lays the runs over the Contents text. The RTF string is
                                // stored as ASCII bytes, which is the encoding AF uses to read it
                                // back.
                                string strRTF = ToRtf(str, artList);
                                if (strRTF != null) artRichText.RTF = System.Text.Encoding.ASCII.GetBytes(strRTF);

                                artPage.ARTGroup[0].Objects[i] = new ImageGear.ART.XML.ImGearARTMarkObjectXML();
                                artPage.ARTGroup[0].Objects[i].ID = i;
                                artPage.ARTGroup[0].Objects[i].CoordinatesType = (int)ImageGear.Core.ImGearOrientationModes.Normal;
                                artPage.ARTGroup[0].Objects[i].Item = artRichText;
                                artPage.ARTGroup[0].Objects[i].ItemElementName = ImageGear.ART.XML.ItemChoiceType.RichTextObject;
                            }
                            else
                            { // text markup
                                var artText = new ImageGear.ART.XML.ImGearARTTextXML();
                                artText.Mark = CreateMark(pAnnotation, 605);
                                artText.Bounds = GetBounds(pAnnotation, imageDict, NE);
                                // The callout offset is measured from the bounds set on the line
                                // above, so those bounds must be assigned first.
                                artText.Callout = GetCallout(imageDict, NE, artText.Bounds);
                                artText.Opacity = GetOpacity(imageDict); // opacity
                                artText.Orientation = GetTextOrientation(imageDict); // orientation
                                artText.Border = GetTextBorder(imageDict); // border color and width
                                artText.FillColor = GetDefaultColor(imageDict); // fill color

                                // Only the first run is used. Its carriage returns become line
                                // feeds, reversing the line-feed to carriage-return swap
                                // WriteRichText makes when it writes Contents.
                                if (artList.Count > 0)
                                {
                                    artText.Font = ((TextRun)artList[0]).Font;
                                    artText.Text = ((TextRun)artList[0]).Text.Replace('\r', '\n');
                                    artText.TextColor = ((TextRun)artList[0]).Color;
                                }

                                artPage.ARTGroup[0].Objects[i] = new ImageGear.ART.XML.ImGearARTMarkObjectXML();
                                artPage.ARTGroup[0].Objects[i].ID = i;
                                artPage.ARTGroup[0].Objects[i].CoordinatesType = (int)ImageGear.Core.ImGearOrientationModes.Normal;
                                artPage.ARTGroup[0].Objects[i].Item = artText;
                                artPage.ARTGroup[0].Objects[i].ItemElementName = ImageGear.ART.XML.ItemChoiceType.TextObject;
                            }

                            isRemoved = true;
                        }
                    }

                    // Both wrappers are disposed before the removal call, which needs only the
                    // index and the page.
                    if (dictObject != null) dictObject.Dispose();

                    pAnnotation.Dispose();

                    // Only annotations of the recognised types are removed; anything else stays on
                    // the page.
                    if (isRemoved) PageRemoveAnnotation(C, i);
                }
            }
            return artPage;
        }

        /// <summary>
        /// Adds a PDF annotation to this page for each mark in every group of an ImGearARTPageXML;
        /// any other object passed as objMarks is ignored. When pixels is an int[,], it supplies
        /// per-mark background colours for image marks through FindBackgroundColor. Mark
        /// coordinates are measured from the crop box's top-left corner with Y pointing down, and
        /// are mapped through ToPdfRect using the ART page's orientation.
        /// </summary>
        public void AF(object objMarks, object pixels)
        {
            if (!(objMarks is ImageGear.ART.XML.ImGearARTPageXML)) return;
            var artPage = (ImageGear.ART.XML.ImGearARTPageXML)objMarks;

            for (int groupIndex = 0; groupIndex < artPage.ARTGroup.Length; groupIndex++)
            {
                if (artPage.ARTGroup[groupIndex].Objects != null)
                {
                    for (int markIndex = 0; markIndex < artPage.ARTGroup[groupIndex].Objects.Length; markIndex++)
                    {
                        // Create new annotation depending on item type
                        HID pAnnotation = null;
                        // Per-mark state. RectNormal is the mark rectangle in an unrotated frame
                        // measured from the crop box height; it is the image appearance box and
                        // the text layout box. NewRect is the annotation rectangle produced by
                        // ToPdfRect. Orientation selects the text alignment string for text marks.
                        ImageGear.Formats.PDF.ImGearPDFBasObj pAnnotationDict = null;
                        var RectNormal = new ImageGear.Formats.PDF.ImGearPDFFixedRect();
                        ImageGear.Formats.PDF.ImGearPDFFixedRect NewRect = null;
                        int Orientation = (int)ImageGear.Core.ImGearOrientationModes.Normal;
                        // Item kinds with no case leave pAnnotation null, so nothing is added to
                        // the page for them.
                        switch (artPage.ARTGroup[groupIndex].Objects[markIndex].ItemElementName)
                        {
                            case ImageGear.ART.XML.ItemChoiceType.ImageObject: // image markup
                                var artImage = (ImageGear.ART.XML.ImGearARTImageXML)artPage.ARTGroup[groupIndex].Objects[markIndex].Item;
                                // The image annotation is created with the image type string and
                                // the bounds mapped through ToPdfRect.
                                pAnnotation = new HID(PageCreateAnnotation(C, new ImageGear.Formats.PDF.ImGearPDFAtom(LID.B(307)).C, ToPdfRect(artImage.Bounds.X, artImage.Bounds.Y, artImage.Bounds.Width, artImage.Bounds.Height, artPage.Orientation)));
                                RectNormal.Left = ImageGear.Formats.PDF.ImGearPDF.IntToFixed(artImage.Bounds.X);
                                // Y is flipped against the crop box height. With crop top 792,
                                // crop bottom 0, Bounds.Y 100 and Height 50, Top becomes 692 and
                                // Bottom 642, in fixed units of those values.
                                RectNormal.Top = NE.Top - NE.Bottom - ImageGear.Formats.PDF.ImGearPDF.IntToFixed(artImage.Bounds.Y);
                                RectNormal.Right = ImageGear.Formats.PDF.ImGearPDF.IntToFixed(artImage.Bounds.X + artImage.Bounds.Width);
                                RectNormal.Bottom = NE.Top - NE.Bottom - ImageGear.Formats.PDF.ImGearPDF.IntToFixed(artImage.Bounds.Y + artImage.Bounds.Height);
                                pAnnotationDict = pAnnotation.BBB();
                                // GID.C is OR-ed into the flags read through XAB. ApplyVisibility,
                                // called further down, assigns XAB again.
                                pAnnotation.XAB |= GID.C;
                                if (pAnnotationDict is ImageGear.Formats.PDF.ImGearPDFBasDict)
                                {
                                    byte[] annotationFile = artImage.Data;

                                    var fileStream = new System.IO.MemoryStream(annotationFile);
                                    // The stored file bytes are loaded as an image page. Only a
                                    // vector page continues; any other result leaves the switch at
                                    // once, and the bare annotation is still added below.
                                    var page = ImageGear.Formats.ImGearFileFormats.LoadPage(fileStream, 0);

                                    var VectPage = page as ImageGear.Vector.ImGearVectPage;
                                    if (VectPage == null) break;

                                    var Data = VectPage.VectorData;
                                    // The graphics type is set to vector before the page is
                                    // rasterised further down.
                                    Data.GraphicsType = ImageGear.Vector.ImGearVectGraphics.Vector;

                                    if (Data == null)
                                    {
                                        break;
                                    }
                                    var BgColor = new ImageGear.Vector.ImGearVectorColor();
                                    // With a pixel table, the mark's ID selects its background
                                    // colour. That colour becomes the active view's background, so
                                    // PutActiveView later writes it as the matte.
                                    if (pixels is int[,])
                                    {
                                        BgColor = FindBackgroundColor((int[,])pixels, artPage.ARTGroup[groupIndex].Objects[markIndex].ID);
                                        ImageGear.Vector.ImGearVectorView View = Data.GetView(Data.ActiveViewIndex);
                                        View.SetBkGnd(BgColor);
                                    }

                                    var pStreamDict = (ImageGear.Formats.PDF.ImGearPDFBasDict)pAnnotationDict;

                                    ApplyVisibility(artImage.Mark, pAnnotation);
                                    // Dictionary entries are written in this order: annotation
                                    // info, vector data and views, render description, then active
                                    // view with its matte.
                                    SetAnnotationInfo(pStreamDict, LID.B(403));
                                    PutVectorData(pStreamDict, annotationFile, Data);

                                    PutRenderDescription(pStreamDict);
                                    PutActiveView(pStreamDict, Data);

                                    // The rasterisation scale is the vector filter's quality
                                    // parameter divided by ImGearPDF.L. A result under one pixel
                                    // in either direction is raised to 1.
                                    var rasterFilter = ImageGear.Formats.ImGearFileFormats.Filters.Get(ImageGear.Formats.ImGearFormats.Vector);
                                    int QualityLevel = (int)rasterFilter.Parameters.GetByName(LID.B(414)).Value;
                                    float Scale = (float)QualityLevel / ImageGear.Formats.PDF.ImGearPDF.L;
                                    int SrcWidth = page.DIB.Width, SrcHeight = page.DIB.Height;
                                    int DstWidth = (int)(SrcWidth * Scale), DstHeight = (int)(SrcHeight * Scale);
                                    if (DstWidth < 1) DstWidth = 1;
                                    if (DstHeight < 1) DstHeight = 1;
                                    // The page is resized to the target size, rasterised, then
                                    // resized back to its source size. This way the vector page
                                    // keeps its dimensions and only pDrawObj carries the scaled
                                    // raster.
                                    ImageGear.Processing.ImGearProcessing.Resize(page, DstWidth, DstHeight, ImageGear.Processing.ImGearInterpolationOptions.GetDefault(ImageGear.Processing.ImGearInterpolations.Nearest));
                                    ImageGear.Core.ImGearPage pDrawObj = ((ImageGear.Core.ImGearVectorPage)VectPage).Rasterize();
                                    ImageGear.Processing.ImGearProcessing.Resize(page, SrcWidth, SrcHeight, ImageGear.Processing.ImGearInterpolationOptions.GetDefault(ImageGear.Processing.ImGearInterpolations.Nearest));

                                    // The content bytes are empty. The appearance gets its visible
                                    // content from the image that SetAppearance adds when pDrawObj
                                    // is not null.
                                    var attValues = new byte[] { };
                                    var pResourcesDict = new ImageGear.Formats.PDF.ImGearPDFBasDict(document, false, 1);
                                    // The image appearance uses RectNormal as its box, whereas the
                                    // shape marks use the annotation rectangle.
                                    SetAppearance(pStreamDict, RectNormal, attValues, pResourcesDict, pDrawObj);
                                    pResourcesDict.Dispose();
                                }
                                if (pAnnotationDict != null)
                                {
                                    pAnnotationDict.Dispose();
                                }
                                break;
                            case ImageGear.ART.XML.ItemChoiceType.RectangleObject: // rectangle markup
                                {
                                    var artRectangle = (ImageGear.ART.XML.ImGearARTRectangleXML)artPage.ARTGroup[groupIndex].Objects[markIndex].Item;
                                    // NewRect is the annotation rectangle, the appearance box and
                                    // the bounds of the drawn path all at once.
                                    NewRect = ToPdfRect(artRectangle.Bounds.X, artRectangle.Bounds.Y, artRectangle.Bounds.Width, artRectangle.Bounds.Height, artPage.Orientation);
                                    pAnnotation = new HID(PageCreateAnnotation(C, new ImageGear.Formats.PDF.ImGearPDFAtom(LID.B(312)).C, NewRect));
                                    RectNormal.Left = ImageGear.Formats.PDF.ImGearPDF.IntToFixed(artRectangle.Bounds.X);
                                    RectNormal.Top = NE.Top - NE.Bottom - ImageGear.Formats.PDF.ImGearPDF.IntToFixed(artRectangle.Bounds.Y);
                                    RectNormal.Right = ImageGear.Formats.PDF.ImGearPDF.IntToFixed(artRectangle.Bounds.X + artRectangle.Bounds.Width);
                                    RectNormal.Bottom = NE.Top - NE.Bottom - ImageGear.Formats.PDF.ImGearPDF.IntToFixed(artRectangle.Bounds.Y + artRectangle.Bounds.Height);
                                    pAnnotationDict = pAnnotation.BBB();
                                    if (pAnnotationDict is ImageGear.Formats.PDF.ImGearPDFBasDict)
                                    {
                                        var pStreamDict = (ImageGear.Formats.PDF.ImGearPDFBasDict)pAnnotationDict;
                                        ApplyVisibility(artRectangle.Mark, pAnnotation);
                                        SetAnnotationInfo(pStreamDict, LID.B(439));
                                        // Dictionary entries are written first, so that viewers
                                        // reading them and the generated appearance agree.
                                        SetOpacity(pStreamDict, artRectangle.Opacity); // change opacity
                                        SetBorder(pStreamDict, artRectangle.Border); // set border color, width and style to dictionary
                                        SetInteriorColor(pStreamDict, artRectangle.FillColor); // set fill color to dictionary

                                        // The appearance content is built as text in this order:
                                        // opacity state, fill colour, stroke style, then path and
                                        // paint operator. It is then encoded as ASCII.
                                        string attValues = "";
                                        var pResourcesDict = new ImageGear.Formats.PDF.ImGearPDFBasDict(document, false, 1);
                                        AppendOpacity(ref attValues, artRectangle.Opacity, pResourcesDict);
                                        AppendFillColor(ref attValues, artRectangle.FillColor);
                                        AppendStrokeStyle(ref attValues, artRectangle.Border);
                                        // A missing border gives width 0, which selects paint
                                        // operators that skip stroking and draws the path without
                                        // an inset.
                                        AppendRectanglePath(ref attValues, artRectangle.Border != null ? artRectangle.Border.Width : 0, NewRect, artRectangle.FillColor != null);
                                        byte[] attByte = System.Text.Encoding.ASCII.GetBytes(attValues);
                                        SetAppearance(pStreamDict, NewRect, attByte, pResourcesDict, null);
                                        pResourcesDict.Dispose();
                                    }
                                    if (pAnnotationDict != null) pAnnotationDict.Dispose();
                                }
                                break;
                            case ImageGear.ART.XML.ItemChoiceType.CircleObject: // ellipse markup
                                {
                                    var artEllipse = (ImageGear.ART.XML.ImGearARTEllipseXML)artPage.ARTGroup[groupIndex].Objects[markIndex].Item;
                                    NewRect = ToPdfRect(artEllipse.Bounds.X, artEllipse.Bounds.Y, artEllipse.Bounds.Width, artEllipse.Bounds.Height, artPage.Orientation);
                                    pAnnotation = new HID(PageCreateAnnotation(C, new ImageGear.Formats.PDF.ImGearPDFAtom(LID.B(325)).C, NewRect));
                                    RectNormal.Left = ImageGear.Formats.PDF.ImGearPDF.IntToFixed(artEllipse.Bounds.X);
                                    RectNormal.Top = NE.Top - NE.Bottom - ImageGear.Formats.PDF.ImGearPDF.IntToFixed(artEllipse.Bounds.Y);
                                    RectNormal.Right = ImageGear.Formats.PDF.ImGearPDF.IntToFixed(artEllipse.Bounds.X + artEllipse.Bounds.Width);
                                    RectNormal.Bottom = NE.Top - NE.Bottom - ImageGear.Formats.PDF.ImGearPDF.IntToFixed(artEllipse.Bounds.Y + artEllipse.Bounds.Height);
                                    pAnnotationDict = pAnnotation.BBB();
                                    if (pAnnotationDict is ImageGear.Formats.PDF.ImGearPDFBasDict)
                                    {
                                        var pStreamDict = (ImageGear.Formats.PDF.ImGearPDFBasDict)pAnnotationDict;
                                        ApplyVisibility(artEllipse.Mark, pAnnotation);
                                        SetAnnotationInfo(pStreamDict, LID.B(458));
                                        SetOpacity(pStreamDict, artEllipse.Opacity); // change opacity
                                        SetBorder(pStreamDict, artEllipse.Border); // set border color, width and style to dictionary
                                        SetInteriorColor(pStreamDict, artEllipse.FillColor); // set fill color to dictionary

                                        string attValues = "";
                                        var pResourcesDict = new ImageGear.Formats.PDF.ImGearPDFBasDict(document, false, 1);
                                        AppendOpacity(ref attValues, artEllipse.Opacity, pResourcesDict);
                                        AppendFillColor(ref attValues, artEllipse.FillColor);
                                        AppendStrokeStyle(ref attValues, artEllipse.Border);
                                        AppendEllipsePath(ref attValues, artEllipse.Border != null ? artEllipse.Border.Width : 0, NewRect, artEllipse.FillColor != null);
                                        byte[] attByte = System.Text.Encoding.ASCII.GetBytes(attValues);
                                        SetAppearance(pStreamDict, NewRect, attByte, pResourcesDict, null);
                                        pResourcesDict.Dispose();
                                    }
                                    if (pAnnotationDict != null) pAnnotationDict.Dispose();
                                }
                                break;
                            // Lines and polylines pass pAnnotation.VAB both to the path builder,
                            // where GrowRect can enlarge it to fit the arrowheads, and to
                            // SetAppearance as the box.
                            case ImageGear.ART.XML.ItemChoiceType.Line: // line markup
                                {
                                    var artLine = (ImageGear.ART.XML.ImGearARTLineXML)artPage.ARTGroup[groupIndex].Objects[markIndex].Item;
                                    pAnnotation = new HID(PageCreateAnnotation(C, new ImageGear.Formats.PDF.ImGearPDFAtom(LID.B(338)).C, ToPdfRect(artLine.Bounds.X, artLine.Bounds.Y, artLine.Bounds.Width, artLine.Bounds.Height, artPage.Orientation)));
                                    pAnnotationDict = pAnnotation.BBB();
                                    if (pAnnotationDict is ImageGear.Formats.PDF.ImGearPDFBasDict)
                                    {
                                        var pStreamDict = (ImageGear.Formats.PDF.ImGearPDFBasDict)pAnnotationDict;
                                        ApplyVisibility(artLine.Mark, pAnnotation);
                                        SetAnnotationInfo(pStreamDict, LID.B(338));
                                        // End points are written in PDF space, rotated by the
                                        // difference between the page rotation and the ART page
                                        // orientation.
                                        SetLinePoints(pStreamDict, artLine.Points, artPage.Orientation);
                                        SetOpacity(pStreamDict, artLine.Opacity); // change opacity
                                        SetBorder(pStreamDict, artLine.Line); // set border color, width and style to dictionary
                                        SetLineEndings(pStreamDict, artLine.StartHead, artLine.EndHead); // set line ending style to dictionary
                                        SetInteriorColor(pStreamDict, artLine.FillColor); // set fill color to dictionary

                                        string attValues = "";
                                        var pResourcesDict = new ImageGear.Formats.PDF.ImGearPDFBasDict(document, false, 1);
                                        AppendOpacity(ref attValues, artLine.Opacity, pResourcesDict);
                                        AppendFillColor(ref attValues, artLine.FillColor);
                                        AppendStrokeStyle(ref attValues, artLine.Line);
                                        // When there is no line style the width falls back to 1
                                        // here, unlike the 0 used for closed shapes.
                                        AppendPolylinePath(ref attValues, artLine.Points, artLine.Line != null ? artLine.Line.Width : 1, pAnnotation.VAB, artLine.StartHead, artLine.EndHead);
                                        byte[] attByte = System.Text.Encoding.ASCII.GetBytes(attValues);
                                        SetAppearance(pStreamDict, pAnnotation.VAB, attByte, pResourcesDict, null);
                                        pResourcesDict.Dispose();
                                    }
                                    if (pAnnotationDict != null) pAnnotationDict.Dispose();
                                }
                                break;
                            case ImageGear.ART.XML.ItemChoiceType.Polyline: // polyline markup
                                {
                                    var artPolyline = (ImageGear.ART.XML.ImGearARTPolylineXML)artPage.ARTGroup[groupIndex].Objects[markIndex].Item;
                                    pAnnotation = new HID(PageCreateAnnotation(C, new ImageGear.Formats.PDF.ImGearPDFAtom(LID.B(347)).C, ToPdfRect(artPolyline.Bounds.X, artPolyline.Bounds.Y, artPolyline.Bounds.Width, artPolyline.Bounds.Height, artPage.Orientation)));
                                    pAnnotationDict = pAnnotation.BBB();
                                    if (pAnnotationDict is ImageGear.Formats.PDF.ImGearPDFBasDict)
                                    {
                                        var pStreamDict = (ImageGear.Formats.PDF.ImGearPDFBasDict)pAnnotationDict;
                                        ApplyVisibility(artPolyline.Mark, pAnnotation);
                                        SetAnnotationInfo(pStreamDict, LID.B(467));
                                        SetVertices(pStreamDict, artPolyline.Points, artPage.Orientation);
                                        SetOpacity(pStreamDict, artPolyline.Opacity); // change opacity
                                        SetBorder(pStreamDict, artPolyline.Line); // set border color, width and style to dictionary
                                        SetLineEndings(pStreamDict, artPolyline.StartHead, artPolyline.EndHead); // set polyline ending style to dictionary
                                        SetInteriorColor(pStreamDict, artPolyline.FillColor); // set fill color to dictionary

                                        string attValues = "";
                                        var pResourcesDict = new ImageGear.Formats.PDF.ImGearPDFBasDict(document, false, 1);
                                        AppendOpacity(ref attValues, artPolyline.Opacity, pResourcesDict);
                                        AppendFillColor(ref attValues, artPolyline.FillColor);
                                        AppendStrokeStyle(ref attValues, artPolyline.Line);
                                        AppendPolylinePath(ref attValues, artPolyline.Points, artPolyline.Line != null ? artPolyline.Line.Width : 1, pAnnotation.VAB, artPolyline.StartHead, artPolyline.EndHead);
                                        byte[] attByte = System.Text.Encoding.ASCII.GetBytes(attValues);
                                        SetAppearance(pStreamDict, pAnnotation.VAB, attByte, pResourcesDict, null);
                                        pResourcesDict.Dispose();
                                    }
                                    if (pAnnotationDict != null) pAnnotationDict.Dispose();
                                }
                                break;
                            case ImageGear.ART.XML.ItemChoiceType.PolygonObject: // polygon markup
                                {
                                    var artPolygon = (ImageGear.ART.XML.ImGearARTPolygonXML)artPage.ARTGroup[groupIndex].Objects[markIndex].Item;
                                    pAnnotation = new HID(PageCreateAnnotation(C, new ImageGear.Formats.PDF.ImGearPDFAtom(LID.B(364)).C, ToPdfRect(artPolygon.Bounds.X, artPolygon.Bounds.Y, artPolygon.Bounds.Width, artPolygon.Bounds.Height, artPage.Orientation)));
                                    pAnnotationDict = pAnnotation.BBB();
                                    if (pAnnotationDict is ImageGear.Formats.PDF.ImGearPDFBasDict)
                                    {
                                        var pStreamDict = (ImageGear.Formats.PDF.ImGearPDFBasDict)pAnnotationDict;
                                        ApplyVisibility(artPolygon.Mark, pAnnotation);
                                        SetAnnotationInfo(pStreamDict, LID.B(364));
                                        SetVertices(pStreamDict, artPolygon.Points, artPage.Orientation);
                                        SetOpacity(pStreamDict, artPolygon.Opacity); // change opacity
                                        SetBorder(pStreamDict, artPolygon.Border); // set border color, width and style to dictionary
                                        SetInteriorColor(pStreamDict, artPolygon.FillColor); // set fill color to dictionary

                                        string attValues = "";
                                        var pResourcesDict = new ImageGear.Formats.PDF.ImGearPDFBasDict(document, false, 1);
                                        AppendOpacity(ref attValues, artPolygon.Opacity, pResourcesDict);
                                        AppendFillColor(ref attValues, artPolygon.FillColor);
                                        AppendStrokeStyle(ref attValues, artPolygon.Border);
                                        AppendPolygonPath(ref attValues, artPolygon.Points, artPolygon.Border != null ? artPolygon.Border.Width : 0, pAnnotation.VAB, artPolygon.FillColor != null);
                                        byte[] attByte = System.Text.Encoding.ASCII.GetBytes(attValues);
                                        SetAppearance(pStreamDict, pAnnotation.VAB, attByte, pResourcesDict, null);
                                        pResourcesDict.Dispose();
                                    }
                                    if (pAnnotationDict != null) pAnnotationDict.Dispose();
                                }
                                break;
                            // For text, annotationOrient is the page rotation minus the ART page
                            // orientation. When it is not CID.A, the value ImGearOrientation.L
                            // returns for the mark's orientation and that rotation is stored and
                            // used; otherwise the mark's own orientation is used.
                            case ImageGear.ART.XML.ItemChoiceType.TextObject: // note and freetext markup
                                {
                                    var artText = (ImageGear.ART.XML.ImGearARTTextXML)artPage.ARTGroup[groupIndex].Objects[markIndex].Item;
                                    NewRect = ToPdfRect(artText.Bounds.X, artText.Bounds.Y, artText.Bounds.Width, artText.Bounds.Height, artPage.Orientation);
                                    pAnnotation = new HID(PageCreateAnnotation(C, new ImageGear.Formats.PDF.ImGearPDFAtom(LID.B(379)).C, NewRect));
                                    pAnnotationDict = pAnnotation.BBB();
                                    if (pAnnotationDict is ImageGear.Formats.PDF.ImGearPDFBasDict)
                                    {
                                        var pStreamDict = (ImageGear.Formats.PDF.ImGearPDFBasDict)pAnnotationDict;
                                        ApplyVisibility(artText.Mark, pAnnotation);
                                        SetAnnotationInfo(pStreamDict, LID.B(496));
                                        SetCallout(pStreamDict, artText.Callout, artPage.Orientation, artText.Bounds);
                                        SetOpacity(pStreamDict, artText.Opacity); // change opacity

                                        var annotationOrient = RotationHelper.Subtract(KE, RotationHelper.ToRotation(artPage.Orientation, true));
                                        if (annotationOrient != CID.A)
                                        {
                                            ImageGear.Core.ImGearOrientation resultParam = ImageGear.Core.ImGearOrientation.L((ImageGear.Core.ImGearOrientationModes)artText.Orientation, RotationHelper.ToOrientation(annotationOrient, false));
                                            SetTextOrientation(pStreamDict, (int)resultParam.Value);
                                            Orientation = (int)resultParam.Value;
                                        }
                                        else
                                        {
                                            SetTextOrientation(pStreamDict, artText.Orientation);
                                            Orientation = artText.Orientation;
                                        }
                                        // RectNormal is the text box expressed in the frame for
                                        // that orientation; see RotateBounds for the mapping.
                                        RectNormal = RotateBounds(Orientation, artText.Bounds);

                                        SetTextBorder(pStreamDict, artText.Border); // set border color, width and style to dictionary
                                        SetDefaultColor(pStreamDict, artText.FillColor); // set fill color to dictionary

                                        string strNote = artText.Text;
                                        // TextType 1 treats Text as a file path. If the file
                                        // exists, its bytes are decoded as UTF-8 and used as the
                                        // note; any exception while reading keeps the original
                                        // Text.
                                        if (artText.TextType == 1)
                                        {
                                            try
                                            {
                                                if (System.IO.File.Exists(artText.Text))
                                                {
                                                    System.IO.FileStream xmlFile = System.IO.File.OpenRead(artText.Text);
                                                    try
                                                    {
                                                        var buffer = new byte[xmlFile.Length];
                                                        var byteEncoding = new System.Text.UTF8Encoding(true);
                                                        int cnt = xmlFile.Read(buffer, 0, buffer.Length);
                                                        strNote = byteEncoding.GetString(buffer);
                                                    }
                                                    finally
                                                    {
                                                        if (xmlFile != null) ((System.IDisposable)xmlFile).Dispose();
                                                    }
                                                }
                                            }
                                            catch (System.Exception) { }
                                        }
                                        // A single run carries the whole note with the mark's font
                                        // and colour. WriteRichText stores its rich-text form and
                                        // returns the plain text that goes into Contents.
                                        var artList = new System.Collections.ArrayList();
                                        int cnt2 = artList.Add(new TextRun(strNote, artText.Font, artText.TextColor));
                                        strNote = WriteRichText(pStreamDict, artList);
                                        SetContents(pStreamDict, strNote);

                                        string attValues = "";
                                        var pResourcesDict = new ImageGear.Formats.PDF.ImGearPDFBasDict(document, false, 1);
                                        AppendOpacity(ref attValues, artText.Opacity, pResourcesDict);
                                        AppendFillColor(ref attValues, artText.FillColor);
                                        AppendStrokeStyle(ref attValues, artText.Border);
                                        // The appearance draws the background and border rectangle
                                        // on NewRect, then lays out the text inside RectNormal
                                        // with the alignment string chosen by orientation.
                                        AppendRectanglePath(ref attValues, artText.Border != null ? artText.Border.Width : 0, NewRect, artText.FillColor != null);
                                        string strAlign = GetTextAlignment(Orientation);
                                        AppendText(pResourcesDict, ref attValues, artText.Border != null ? artText.Border.Width : 0, RectNormal, artList, strAlign);
                                        byte[] attStream = System.Text.Encoding.ASCII.GetBytes(attValues);
                                        SetAppearance(pStreamDict, NewRect, attStream, pResourcesDict, null);
                                        pResourcesDict.Dispose();
                                    }
                                    if (pAnnotationDict != null) pAnnotationDict.Dispose();
                                }
                                break;
                            case ImageGear.ART.XML.ItemChoiceType.RichTextObject: // rich text markup
                                {
                                    var artRichText = (ImageGear.ART.XML.ImGearARTRichTextXML)artPage.ARTGroup[groupIndex].Objects[markIndex].Item;
                                    NewRect = ToPdfRect(artRichText.Bounds.X, artRichText.Bounds.Y, artRichText.Bounds.Width, artRichText.Bounds.Height, artPage.Orientation);
                                    pAnnotation = new HID(PageCreateAnnotation(C, new ImageGear.Formats.PDF.ImGearPDFAtom(LID.B(379)).C, NewRect));
                                    pAnnotationDict = pAnnotation.BBB();
                                    if (pAnnotationDict is ImageGear.Formats.PDF.ImGearPDFBasDict)
                                    {
                                        var pStreamDict = (ImageGear.Formats.PDF.ImGearPDFBasDict)pAnnotationDict;
                                        ApplyVisibility(artRichText.Mark, pAnnotation);
                                        SetAnnotationInfo(pStreamDict, LID.B(496));
                                        SetOpacity(pStreamDict, artRichText.Opacity); // change opacity

                                        var annotationOrient = RotationHelper.Subtract(KE, RotationHelper.ToRotation(artPage.Orientation, true));
                                        if (annotationOrient != CID.A)
                                        {
                                            ImageGear.Core.ImGearOrientation resultParam = ImageGear.Core.ImGearOrientation.L((ImageGear.Core.ImGearOrientationModes)artRichText.Orientation, RotationHelper.ToOrientation(annotationOrient, false));
                                            SetTextOrientation(pStreamDict, (int)resultParam.Value);
                                            Orientation = (int)resultParam.Value;
                                        }
                                        else
                                        {
                                            SetTextOrientation(pStreamDict, artRichText.Orientation);
                                            Orientation = artRichText.Orientation;
                                        }
                                        RectNormal = RotateBounds(Orientation, artRichText.Bounds);

                                        SetTextBorder(pStreamDict, artRichText.Border); // set border color, width and style to dictionary
                                        SetDefaultColor(pStreamDict, artRichText.FillColor); // set fill color to dictionary

                                        // The RTF bytes are decoded as ASCII, matching how ZE
                                        // encoded them, and split into same-format runs by
                                        // FromRtf.
                                        var artList = FromRtf(System.Text.Encoding.ASCII.GetString(artRichText.RTF));
                                        string strNote = WriteRichText(pStreamDict, artList);
                                        SetContents(pStreamDict, strNote);
                                        string attValues = "";
                                        var pResourcesDict = new ImageGear.Formats.PDF.ImGearPDFBasDict(document, false, 1);
                                        AppendOpacity(ref attValues, artRichText.Opacity, pResourcesDict);
                                        AppendFillColor(ref attValues, artRichText.FillColor);
                                        AppendStrokeStyle(ref attValues, artRichText.Border);
                                        AppendRectanglePath(ref attValues, artRichText.Border != null ? artRichText.Border.Width : 0, NewRect, artRichText.FillColor != null);
                                        string strAlign = GetTextAlignment(Orientation);
                                        AppendText(pResourcesDict, ref attValues, artRichText.Border != null ? artRichText.Border.Width : 0, RectNormal, artList, strAlign);
                                        byte[] attByte = System.Text.Encoding.ASCII.GetBytes(attValues);
                                        SetAppearance(pStreamDict, NewRect, attByte, pResourcesDict, null);
                                        pResourcesDict.Dispose();
                                    }
                                    if (pAnnotationDict != null) pAnnotationDict.Dispose();
                                }
                                break;
                        }

                        // Every annotation created above is added to the page, including an image
                        // annotation whose file did not load as a vector page.
                        if (pAnnotation != null)
                        {
                            // Add new annotation to the dictionary of the page (see PDF Reference manual, 3.6.2 The Page Dictionary, Annots)
                            PageAddAnnotation(C, -2, pAnnotation.C);
                            pAnnotation.Dispose();
                        }
                    }
                }
            }
        }
#nullable enable
        /// <summary>
        /// Maps ART bounds, measured from the crop box's top-left, into the frame for the given
        /// orientation, using the crop height H = NE.Top − NE.Bottom. Normal flips Y: X 10, Y 20,
        /// 100 by 50 and H 792 give left 10, top 772, right 110, bottom 722. Right gives left 722,
        /// top −10, right 772, bottom −110. Horizontal, Vertical and unknown values return the
        /// rectangle as constructed.
        /// </summary>
        private ImageGear.Formats.PDF.ImGearPDFFixedRect RotateBounds(int Orientation, ImageGear.ART.XML.ImGearARTXMLrect artBounds)
        {
            var NewRect = new ImageGear.Formats.PDF.ImGearPDFFixedRect();
            switch (Orientation)
            {
                case (int)ImageGear.Core.ImGearOrientationModes.Normal:
                    NewRect.Left = ImageGear.Formats.PDF.ImGearPDF.IntToFixed(artBounds.X);
                    NewRect.Top = NE.Top - NE.Bottom - ImageGear.Formats.PDF.ImGearPDF.IntToFixed(artBounds.Y);
                    NewRect.Right = ImageGear.Formats.PDF.ImGearPDF.IntToFixed(artBounds.X + artBounds.Width);
                    NewRect.Bottom = NE.Top - NE.Bottom - ImageGear.Formats.PDF.ImGearPDF.IntToFixed(artBounds.Y + artBounds.Height);
                    break;
                case (int)ImageGear.Core.ImGearOrientationModes.Right:
                    NewRect.Left = NE.Top - NE.Bottom - ImageGear.Formats.PDF.ImGearPDF.IntToFixed(artBounds.Y + artBounds.Height);
                    NewRect.Top = -ImageGear.Formats.PDF.ImGearPDF.IntToFixed(artBounds.X);
                    NewRect.Right = NE.Top - NE.Bottom - ImageGear.Formats.PDF.ImGearPDF.IntToFixed(artBounds.Y);
                    NewRect.Bottom = -ImageGear.Formats.PDF.ImGearPDF.IntToFixed(artBounds.X + artBounds.Width);
                    break;
                case (int)ImageGear.Core.ImGearOrientationModes.UpsideDown:
                    NewRect.Left = -ImageGear.Formats.PDF.ImGearPDF.IntToFixed(artBounds.X + artBounds.Width);
                    NewRect.Top = -(NE.Top - NE.Bottom) + ImageGear.Formats.PDF.ImGearPDF.IntToFixed(artBounds.Y + artBounds.Height);
                    NewRect.Right = -ImageGear.Formats.PDF.ImGearPDF.IntToFixed(artBounds.X);
                    NewRect.Bottom = -(NE.Top - NE.Bottom) + ImageGear.Formats.PDF.ImGearPDF.IntToFixed(artBounds.Y);
                    break;
                case (int)ImageGear.Core.ImGearOrientationModes.Left:
                    NewRect.Left = -(NE.Top - NE.Bottom) + ImageGear.Formats.PDF.ImGearPDF.IntToFixed(artBounds.Y);
                    NewRect.Top = ImageGear.Formats.PDF.ImGearPDF.IntToFixed(artBounds.X + artBounds.Width);
                    NewRect.Right = -(NE.Top - NE.Bottom) + ImageGear.Formats.PDF.ImGearPDF.IntToFixed(artBounds.Y + artBounds.Height);
                    NewRect.Bottom = ImageGear.Formats.PDF.ImGearPDF.IntToFixed(artBounds.X);
                    break;
                case (int)ImageGear.Core.ImGearOrientationModes.Horizontal:
                    break;
                case (int)ImageGear.Core.ImGearOrientationModes.Vertical:
                    break;
            }
            return NewRect;
        }

        /// <summary>
        /// Finds the first row whose column 0 equals the given ID and unpacks column 1 as red,
        /// green, blue and alpha, starting from the high byte. For example, 0x336699FF gives r
        /// 0x33, g 0x66, b 0x99, a 0xFF. With a null table or no matching row, the colour is
        /// returned as constructed.
        /// </summary>
        private ImageGear.Vector.ImGearVectorColor FindBackgroundColor(int[,] pixels, int color)
        {
            var BgColor = new ImageGear.Vector.ImGearVectorColor();

            if (pixels is null)
                return BgColor;

            for (int i = 0; i < pixels.GetLength(0); i++)
            {
                if (pixels[i, 0] == color)
                {
                    BgColor.m_r = (byte)(pixels[i, 1] >> 24);
                    BgColor.m_g = (byte)(pixels[i, 1] >> 16);
                    BgColor.m_b = (byte)(pixels[i, 1] >> 8);
                    BgColor.m_a = (byte)(pixels[i, 1]);
                    return BgColor;
                }
            }
            return BgColor;
        }

        /// <summary>
        /// Maps an ART rectangle (origin at the crop box's top-left, Y down) to a PDF rectangle.
        /// inVal is the page rotation minus the ART page orientation. For CID.B and CID.D the
        /// vertical origin is NE.Right instead of NE.Top. Both corners are rotated by RotatePoint
        /// within the media box, then sorted with min and max so the result stays ordered even when
        /// rotation swaps them.
        /// </summary>
        private ImageGear.Formats.PDF.ImGearPDFFixedRect ToPdfRect(int iLeft, int iTop, int iWidth, int iHeight, int Orientation)
        {
            var inVal = RotationHelper.Subtract(KE, RotationHelper.ToRotation(Orientation, true));
            var LeftTop = new ImageGear.Formats.PDF.ImGearPDFFixedPoint();
            var HeightWidth = new ImageGear.Formats.PDF.ImGearPDFFixedPoint();
            // With crop left 0, crop top 792, iLeft 100, iTop 50, width 200, height 100 and inVal
            // CID.A, the corners before rotation are (100, 742) and (300, 642).
            LeftTop.H = NE.Left + ImageGear.Formats.PDF.ImGearPDF.IntToFixed(iLeft);
            HeightWidth.H = NE.Left + ImageGear.Formats.PDF.ImGearPDF.IntToFixed(iLeft + iWidth);
            if (inVal == CID.B || inVal == CID.D)
            {
                LeftTop.V = NE.Right - ImageGear.Formats.PDF.ImGearPDF.IntToFixed(iTop);
                HeightWidth.V = NE.Right - ImageGear.Formats.PDF.ImGearPDF.IntToFixed(iTop + iHeight);
            }
            else
            {
                LeftTop.V = NE.Top - ImageGear.Formats.PDF.ImGearPDF.IntToFixed(iTop);
                HeightWidth.V = NE.Top - ImageGear.Formats.PDF.ImGearPDF.IntToFixed(iTop + iHeight);
            }

            LeftTop = RotationHelper.RotatePoint(LeftTop, inVal, QE);
            HeightWidth = RotationHelper.RotatePoint(HeightWidth, inVal, QE);

            var artBoundsRect = new ImageGear.Formats.PDF.ImGearPDFFixedRect();
            // Sorting the corners lets callers pass corners in any order and always get Left ≤
            // Right and Bottom ≤ Top.
            artBoundsRect.Left = System.Math.Min(LeftTop.H, HeightWidth.H);
            artBoundsRect.Right = System.Math.Max(LeftTop.H, HeightWidth.H);
            artBoundsRect.Top = System.Math.Max(LeftTop.V, HeightWidth.V);
            artBoundsRect.Bottom = System.Math.Min(LeftTop.V, HeightWidth.V);

            return artBoundsRect;
        }

        /// <summary>
        /// Sets the mark invisible when either the Hidden or the Invisible bit is present in the
        /// flags read through XAB. Otherwise Visible keeps the ImGearARTMarkXML default.
        /// </summary>
        private ImageGear.ART.XML.ImGearARTMarkXML CreateMark(HID pAnnotation, int type)
        {
            var artMark = new ImageGear.ART.XML.ImGearARTMarkXML();
            artMark.Type = type;
            if ((((int)pAnnotation.XAB) & ((int)ImageGear.Formats.PDF.ImGearPDFAnnotationFlags.Hidden)) > 0 || (((int)pAnnotation.XAB) & ((int)ImageGear.Formats.PDF.ImGearPDFAnnotationFlags.Invisible)) > 0)
            {
                artMark.Visible = false;
            }

            return artMark;
        }

        /// <summary>
        /// Replaces the whole flag value rather than just the visibility bits. A hidden mark gets
        /// Invisible and Hidden together; a visible one gets GID.C alone.
        /// </summary>
        private void ApplyVisibility(ImageGear.ART.XML.ImGearARTMarkXML AstMark, HID pAnnotation)
        {
            if (!AstMark.Visible)
            {
                pAnnotation.XAB = (GID)(((int)ImageGear.Formats.PDF.ImGearPDFAnnotationFlags.Invisible) | ((int)ImageGear.Formats.PDF.ImGearPDFAnnotationFlags.Hidden));
            }
            else
            {
                pAnnotation.XAB = GID.C;
            }
        }

        /// <summary>
        /// Writes three strings into the dictionary: the operating-system user name, the given
        /// name, and the local time formatted through LID.B(525) with year, month, day, hour,
        /// minute and second as arguments in that order. Each value is disposed right after Put.
        /// </summary>
        private void SetAnnotationInfo(ImageGear.Formats.PDF.ImGearPDFBasDict Adict, string strName)
        {
            var pValue = new ImageGear.Formats.PDF.ImGearPDFBasString(document, false, System.Environment.UserName);
            Adict.Put(new ImageGear.Formats.PDF.ImGearPDFAtom(LID.B(513)), pValue);
            pValue.Dispose();

            var pValue2 = new ImageGear.Formats.PDF.ImGearPDFBasString(document, false, strName);
            Adict.Put(new ImageGear.Formats.PDF.ImGearPDFAtom(LID.B(516)), pValue2);
            pValue2.Dispose();

            System.DateTime time = System.DateTime.Now;              // Use current time

            string strTime = System.String.Format(LID.B(525), time.Year, time.Month, time.Day, time.Hour, time.Minute, time.Second);

            var pValue3 = new ImageGear.Formats.PDF.ImGearPDFBasString(document, false, strTime);
            Adict.Put(new ImageGear.Formats.PDF.ImGearPDFAtom(LID.B(616)), pValue3);
            pValue3.Dispose();
        }

        /// <summary>
        /// Builds a stream from the content bytes. Its dictionary gets two names, a box array
        /// ordered left, bottom, right, top, and an integer 1, and pResourcesDict gets a one-entry
        /// name array. The stream is wrapped in a new dictionary stored in the annotation under
        /// LID.B(718). When pObj is given, an image from CreatePdeImage is added to the form
        /// content, and the dictionary returned through cont.CU takes the stream's place.
        /// </summary>
        private void SetAppearance(ImageGear.Formats.PDF.ImGearPDFBasDict apobjAnnotation, ImageGear.Formats.PDF.ImGearPDFFixedRect BBox, byte[] Stream, ImageGear.Formats.PDF.ImGearPDFBasDict pResourcesDict, ImageGear.Core.ImGearPage pObj)
        {
            var annotationNormalDict = new ImageGear.Formats.PDF.ImGearPDFBasDict(document, false, 1);

            var normalAppearanceFile = new ImageGear.Formats.PDF.ImGearPDFStream(Stream);
            ImageGear.Formats.PDF.ImGearPDFBasObj annotationNormalFile = new ImageGear.Formats.PDF.ImGearPDFBasStream(document, normalAppearanceFile);
            var normalAppearanceFileDict = ((ImageGear.Formats.PDF.ImGearPDFBasStream)annotationNormalFile).Dict;

            normalAppearanceFileDict.PutName(new ImageGear.Formats.PDF.ImGearPDFAtom(LID.B(619)), false, new ImageGear.Formats.PDF.ImGearPDFAtom(LID.B(634)));
            var BaseFontArrayValue = new ImageGear.Formats.PDF.ImGearPDFBasArray(document, false, 1);
            BaseFontArrayValue.PutName(0, false, new ImageGear.Formats.PDF.ImGearPDFAtom(LID.B(643)));
            pResourcesDict.Put(new ImageGear.Formats.PDF.ImGearPDFAtom(LID.B(650)), BaseFontArrayValue);
            normalAppearanceFileDict.PutName(new ImageGear.Formats.PDF.ImGearPDFAtom(LID.B(665)), false, new ImageGear.Formats.PDF.ImGearPDFAtom(LID.B(674)));
            var bboxArray = new ImageGear.Formats.PDF.ImGearPDFBasArray(document, false, 4);
            bboxArray.PutFixed(0, false, BBox.Left);
            bboxArray.PutFixed(1, false, BBox.Bottom);
            bboxArray.PutFixed(2, false, BBox.Right);
            bboxArray.PutFixed(3, false, BBox.Top);
            normalAppearanceFileDict.Put(new ImageGear.Formats.PDF.ImGearPDFAtom(LID.B(689)), bboxArray);
            normalAppearanceFileDict.PutInt(new ImageGear.Formats.PDF.ImGearPDFAtom(LID.B(698)), false, 1);
            // Flushes the stream after its dictionary is filled and before the form is built from
            // it.
            normalAppearanceFile.Flush();

            var MatrixAddr = new ImageGear.Formats.PDF.ImGearPDFFixedMatrix();
            // Only A and D are set to 1, giving an unscaled, unrotated form matrix as long as the
            // other entries start at zero.
            MatrixAddr.A = MatrixAddr.D = ImageGear.Formats.PDF.ImGearPDF.DoubleToFixed(1.0);

            var Form = new ImageGear.Formats.PDF.ImGearPDEForm(normalAppearanceFileDict, pResourcesDict, MatrixAddr);
            if (pObj != null)
            {
                var Image = CreatePdeImage(pObj, BBox);
                var cont = Form.GetContent();
                cont.AddElement(0x7FFFFFFE, Image);
                ImageGear.Formats.PDF.ImGearPDFBasDict dict = null,
                    resources = null;
                cont.CU(document, ref dict, ref resources);
                annotationNormalFile = dict;
                Form = new ImageGear.Formats.PDF.ImGearPDEForm(dict, resources, MatrixAddr);
            }
            annotationNormalDict.Put(new ImageGear.Formats.PDF.ImGearPDFAtom(LID.B(715)), annotationNormalFile);

            apobjAnnotation.Put(new ImageGear.Formats.PDF.ImGearPDFAtom(LID.B(718)), annotationNormalDict);
        }

        /// <summary>
        /// Returns one of four library strings for the four right-angle orientations and an empty
        /// string otherwise. AppendText swaps it in for the placeholder LID.B(1366) in the laid-out
        /// text.
        /// </summary>
        private string GetTextAlignment(int Orientation)
        {
            switch (Orientation)
            {
                case (int)ImageGear.Core.ImGearOrientationModes.Normal:
                    return LID.B(723);
                case (int)ImageGear.Core.ImGearOrientationModes.Right:
                    return LID.B(754);
                case (int)ImageGear.Core.ImGearOrientationModes.UpsideDown:
                    return LID.B(787);
                case (int)ImageGear.Core.ImGearOrientationModes.Left:
                    return LID.B(822);
            }
            return "";
        }

        /// <summary>
        /// Adds nothing at an opacity of 255 or more. Below that, the ratio n / 255 (128 gives
        /// about 0.502) is written under two keys of one dictionary together with a false flag.
        /// That dictionary is wrapped in a second one and put into the resources, and LID.B(896) is
        /// appended to the content.
        /// </summary>
        private void AppendOpacity(ref string attValues, int nOpacity, ImageGear.Formats.PDF.ImGearPDFBasDict pResourcesDict)
        {
            if (nOpacity < 255)
            {
                double dOpacity = ((double)nOpacity) / 255.0;
                var pValue = new ImageGear.Formats.PDF.ImGearPDFBasDict(document, false, 1);
                pValue.PutName(new ImageGear.Formats.PDF.ImGearPDFAtom(LID.B(665)), false, new ImageGear.Formats.PDF.ImGearPDFAtom(LID.B(855)));
                pValue.PutFixed(new ImageGear.Formats.PDF.ImGearPDFAtom(LID.B(874)), false, ImageGear.Formats.PDF.ImGearPDF.DoubleToFixed(dOpacity));
                pValue.PutFixed(new ImageGear.Formats.PDF.ImGearPDFAtom(LID.B(879)), false, ImageGear.Formats.PDF.ImGearPDF.DoubleToFixed(dOpacity));
                pValue.PutBool(new ImageGear.Formats.PDF.ImGearPDFAtom(LID.B(884)), false, false);

                var pValue2 = new ImageGear.Formats.PDF.ImGearPDFBasDict(document, false, 1);
                pValue2.Put(new ImageGear.Formats.PDF.ImGearPDFAtom(LID.B(891)), pValue);
                pResourcesDict.Put(new ImageGear.Formats.PDF.ImGearPDFAtom(LID.B(855)), pValue2);
                pValue2.Dispose();
                attValues += LID.B(896);
            }
        }

        /// <summary>
        /// Writes no fill operator when the colour is null. Equal components use the single-value
        /// format, so (128, 128, 128) appends one value of about 0.502; otherwise three values are
        /// appended in red, green, blue order.
        /// </summary>
        private void AppendFillColor(ref string attValues, ImageGear.ART.XML.ImGearARTXMLrgb? fillColor)
        {
            if (fillColor is null) return;
            if ((fillColor.Red == fillColor.Green) && (fillColor.Green == fillColor.Blue))
            {
                attValues += System.String.Format(LID.B(911), fillColor.Red / 255.0);
            }
            else
            {
                attValues += System.String.Format(LID.B(928), fillColor.Red / 255.0, fillColor.Green / 255.0, fillColor.Blue / 255.0);
            }
        }

        /// <summary>
        /// A null border becomes a default line with an empty colour object and width 0. A null
        /// colour appends two fixed strings and stops, skipping width and dash. Otherwise the
        /// stroke colour is chosen like AppendFillColor, the width is written only when it is not
        /// 1, and a dash array follows when GetDashPattern returns one; style 1 writes 3 and 1
        /// between the opening and closing strings.
        /// </summary>
        private void AppendStrokeStyle(ref string attValues, ImageGear.ART.XML.ImGearARTXMLline borderProp)
        {
            if (borderProp == null)
            {
                borderProp = new ImageGear.ART.XML.ImGearARTXMLline();
                borderProp.Color = new ImageGear.ART.XML.ImGearARTXMLrgb();
                borderProp.Width = 0;
            }
            if (borderProp.Color is null)
            {
                attValues += System.String.Format(LID.B(971));
                attValues += System.String.Format(LID.B(980));
                return;
            }
            if (borderProp.Color.Red == borderProp.Color.Green && borderProp.Color.Green == borderProp.Color.Blue)
            {
                attValues += System.String.Format(LID.B(989), borderProp.Color.Red / 255.0);
            }
            else
            {
                attValues += System.String.Format(LID.B(1006), borderProp.Color.Red / 255.0, borderProp.Color.Green / 255.0, borderProp.Color.Blue / 255.0);
            }
            if (borderProp.Width != 1)
            {
                attValues += System.String.Format(LID.B(1049), borderProp.Width);
            }
            var myBorderStyle = GetDashPattern(borderProp.Style);
            if (myBorderStyle != null && myBorderStyle.Length > 0)
            {
                attValues += System.String.Format(LID.B(1066));
                for (int i = 0; i < myBorderStyle.Length; i++)
                {
                    int val = (int)myBorderStyle[i];
                    attValues += System.String.Format(LID.B(1069), val);
                }
                attValues += System.String.Format(LID.B(1082));
            }
        }

        /// <summary>
        /// Insets by half the border so the stroke stays inside the box. A box spanning 100..300
        /// horizontally and 200..250 vertically with border 4 gives origin (102, 202) and size 196
        /// by 46. The closing operator depends on whether there is a fill and whether the border is
        /// zero, giving four combinations.
        /// </summary>
        private void AppendRectanglePath(ref string attValues, double nBorder, ImageGear.Formats.PDF.ImGearPDFFixedRect BBox, bool fillTest)
        {
            attValues += System.String.Format(LID.B(1095), ImageGear.Formats.PDF.ImGearPDF.FixedToDouble(BBox.Left) + nBorder / 2.0, ImageGear.Formats.PDF.ImGearPDF.FixedToDouble(BBox.Bottom) + nBorder / 2.0, ImageGear.Formats.PDF.ImGearPDF.FixedToDouble(BBox.Right - BBox.Left) - nBorder, ImageGear.Formats.PDF.ImGearPDF.FixedToDouble(BBox.Top - BBox.Bottom) - nBorder);
            if (fillTest)
            {
                if (nBorder == 0.0)
                {
                    attValues += System.String.Format(LID.B(1150));
                }
                else
                {
                    attValues += System.String.Format(LID.B(1155));
                }
            }
            else
            {
                if (nBorder == 0.0)
                {
                    attValues += System.String.Format(LID.B(1160));
                }
                else
                {
                    attValues += System.String.Format(LID.B(1165));
                }
            }
        }

        /// <summary>
        /// Draws the ellipse as four cubic Bézier quarter arcs. The path starts at the top middle
        /// and runs through right, bottom and left back to the top, with control points placed at
        /// kappa = 4(√2 − 1)/3 ≈ 0.5523 of each half-axis. width_2 and height_2 hold the centre's x
        /// and y in fixed units, and every edge is inset by half the border.
        /// </summary>
        private void AppendEllipsePath(ref string attValues, double nBorder, ImageGear.Formats.PDF.ImGearPDFFixedRect BBox, bool fillTest)
        {
            double x1 = 0, y1 = 0, x2 = 0, y2 = 0, x3 = 0, y3 = 0, x4 = 0, y4 = 0;

            int width_2 = (BBox.Right - BBox.Left) / 2 + BBox.Left;
            int height_2 = (BBox.Top - BBox.Bottom) / 2 + BBox.Bottom;
            double bezier = ((System.Math.Sqrt(2) - 1.0) * 4.0) / 3.0;
            // Halved here so that each later inset moves an edge in by half the stroke width.
            nBorder /= 2.0;
            x1 = ImageGear.Formats.PDF.ImGearPDF.FixedToDouble(width_2);
            y1 = ImageGear.Formats.PDF.ImGearPDF.FixedToDouble(BBox.Top) - nBorder;
            attValues += System.String.Format(LID.B(1170), x1, y1);

            x1 = ImageGear.Formats.PDF.ImGearPDF.FixedToDouble(BBox.Right - width_2) * bezier + ImageGear.Formats.PDF.ImGearPDF.FixedToDouble(width_2);
            y1 = ImageGear.Formats.PDF.ImGearPDF.FixedToDouble(BBox.Top) - nBorder;
            x2 = ImageGear.Formats.PDF.ImGearPDF.FixedToDouble(BBox.Right) - nBorder;
            y2 = ImageGear.Formats.PDF.ImGearPDF.FixedToDouble(BBox.Top - height_2) * bezier + ImageGear.Formats.PDF.ImGearPDF.FixedToDouble(height_2);
            x3 = ImageGear.Formats.PDF.ImGearPDF.FixedToDouble(BBox.Right) - nBorder;
            y3 = ImageGear.Formats.PDF.ImGearPDF.FixedToDouble(height_2);
            attValues += System.String.Format(LID.B(1199), x1, y1, x2, y2, x3, y3);


            x1 = ImageGear.Formats.PDF.ImGearPDF.FixedToDouble(BBox.Right) - nBorder;
            y1 = ImageGear.Formats.PDF.ImGearPDF.FixedToDouble(height_2) - ImageGear.Formats.PDF.ImGearPDF.FixedToDouble(height_2 - BBox.Bottom) * bezier;
            x2 = ImageGear.Formats.PDF.ImGearPDF.FixedToDouble(BBox.Right - width_2) * bezier + ImageGear.Formats.PDF.ImGearPDF.FixedToDouble(width_2);
            y2 = ImageGear.Formats.PDF.ImGearPDF.FixedToDouble(BBox.Bottom) + nBorder;
            x3 = ImageGear.Formats.PDF.ImGearPDF.FixedToDouble(width_2);
            y3 = ImageGear.Formats.PDF.ImGearPDF.FixedToDouble(BBox.Bottom) + nBorder;

            attValues += System.String.Format(LID.B(1199), x1, y1, x2, y2, x3, y3);

            x1 = ImageGear.Formats.PDF.ImGearPDF.FixedToDouble(width_2) - ImageGear.Formats.PDF.ImGearPDF.FixedToDouble(width_2 - BBox.Left) * bezier;
            y1 = ImageGear.Formats.PDF.ImGearPDF.FixedToDouble(BBox.Bottom) + nBorder;
            x2 = ImageGear.Formats.PDF.ImGearPDF.FixedToDouble(BBox.Left) + nBorder;
            y2 = ImageGear.Formats.PDF.ImGearPDF.FixedToDouble(height_2) - ImageGear.Formats.PDF.ImGearPDF.FixedToDouble(height_2 - BBox.Bottom) * bezier;
            x3 = ImageGear.Formats.PDF.ImGearPDF.FixedToDouble(BBox.Left) + nBorder;
            y3 = ImageGear.Formats.PDF.ImGearPDF.FixedToDouble(height_2);

            attValues += System.String.Format(LID.B(1199), x1, y1, x2, y2, x3, y3);

            x1 = ImageGear.Formats.PDF.ImGearPDF.FixedToDouble(BBox.Left) + nBorder;
            y1 = ImageGear.Formats.PDF.ImGearPDF.FixedToDouble(BBox.Top - height_2) * bezier + ImageGear.Formats.PDF.ImGearPDF.FixedToDouble(height_2);
            x2 = ImageGear.Formats.PDF.ImGearPDF.FixedToDouble(width_2) - ImageGear.Formats.PDF.ImGearPDF.FixedToDouble(width_2 - BBox.Left) * bezier;
            y2 = ImageGear.Formats.PDF.ImGearPDF.FixedToDouble(BBox.Top) - nBorder;
            x3 = ImageGear.Formats.PDF.ImGearPDF.FixedToDouble(width_2);
            y3 = ImageGear.Formats.PDF.ImGearPDF.FixedToDouble(BBox.Top) - nBorder;

            attValues += System.String.Format(LID.B(1199), x1, y1, x2, y2, x3, y3);

            // Closes the path before the paint operator, which is chosen the same way as in
            // AppendRectanglePath.
            attValues += System.String.Format(LID.B(1276));

            if (fillTest)
            {
                if (nBorder == 0.0)
                {
                    attValues += System.String.Format(LID.B(1150));
                }
                else
                {
                    attValues += System.String.Format(LID.B(1155));
                }
            }
            else
            {
                if (nBorder == 0.0)
                {
                    attValues += System.String.Format(LID.B(1160));
                }
                else
                {
                    attValues += System.String.Format(LID.B(1165));
                }
            }
        }

        /// <summary>
        /// Points are in ART space and are converted by adding X to the crop left and subtracting Y
        /// from the crop top. Fewer than two points, or null, writes nothing. The end points are
        /// given to AdjustLineEnd before the path is written. Each head is then drawn as a separate
        /// subpath along the first or last segment, growing annotationRect to fit.
        /// </summary>
        private void AppendPolylinePath(ref string attValues, ImageGear.ART.XML.ImGearARTXMLpoint[] artPoints, double nBorder, ImageGear.Formats.PDF.ImGearPDFFixedRect annotationRect, ImageGear.ART.XML.ImGearARTXMLhead StartStyle, ImageGear.ART.XML.ImGearARTXMLhead EndStyle)
        {
            if (artPoints is null || artPoints.Length < 2) return;

            var firstPoint = new ImageGear.Core.ImGearDoublePoint(
                ImageGear.Formats.PDF.ImGearPDF.FixedToDouble(NE.Left) + artPoints[0].X,
                ImageGear.Formats.PDF.ImGearPDF.FixedToDouble(NE.Top) - artPoints[0].Y
                );
            var nextPoint = new ImageGear.Core.ImGearDoublePoint(
                ImageGear.Formats.PDF.ImGearPDF.FixedToDouble(NE.Left) + artPoints[1].X,
                ImageGear.Formats.PDF.ImGearPDF.FixedToDouble(NE.Top) - artPoints[1].Y
                );
            AdjustLineEnd(firstPoint, nextPoint, nBorder, StartStyle);

            var lastPoint = new ImageGear.Core.ImGearDoublePoint(
                ImageGear.Formats.PDF.ImGearPDF.FixedToDouble(NE.Left) + artPoints[artPoints.Length - 1].X,
                ImageGear.Formats.PDF.ImGearPDF.FixedToDouble(NE.Top) - artPoints[artPoints.Length - 1].Y
                );
            var preLastPoint = new ImageGear.Core.ImGearDoublePoint(
                ImageGear.Formats.PDF.ImGearPDF.FixedToDouble(NE.Left) + artPoints[artPoints.Length - 2].X,
                ImageGear.Formats.PDF.ImGearPDF.FixedToDouble(NE.Top) - artPoints[artPoints.Length - 2].Y
                );
            AdjustLineEnd(lastPoint, preLastPoint, nBorder, EndStyle);

            attValues += System.String.Format(LID.B(1170), firstPoint.X, firstPoint.Y);
            // Interior points are written as they are; only the first and last points come from
            // the end-point objects handled above.
            for (int i = 1; i < artPoints.Length - 1; i++)
            {
                attValues += System.String.Format(LID.B(1281),
                    ImageGear.Formats.PDF.ImGearPDF.FixedToDouble(NE.Left) + artPoints[i].X,
                    ImageGear.Formats.PDF.ImGearPDF.FixedToDouble(NE.Top) - artPoints[i].Y);
            }
            attValues += System.String.Format(LID.B(1281), lastPoint.X, lastPoint.Y);
            attValues += System.String.Format(LID.B(1165));

            AppendLineHead(ref attValues, firstPoint, nextPoint, nBorder, annotationRect, StartStyle);
            AppendLineHead(ref attValues, lastPoint, preLastPoint, nBorder, annotationRect, EndStyle);
        }

        /// <summary>
        /// Moves A toward B, and B toward A, by k = width / sin(angle) / 2 along the segment
        /// direction. Width 2 and angle 30 give k = 2. A null head, or two coincident points, leave
        /// both points unchanged.
        /// </summary>
        private void AdjustLineEnd(ImageGear.Core.ImGearDoublePoint A, ImageGear.Core.ImGearDoublePoint B, double BorderWidth, ImageGear.ART.XML.ImGearARTXMLhead xmlHead)
        {
            if (xmlHead is null) return;

            double pi = 3.1415926535;
            double alpha = (pi * xmlHead.Angle) / 180;
            double dx = B.X - A.X;
            double dy = B.Y - A.Y;
            double leng = System.Math.Sqrt(System.Math.Pow(dx, 2) + System.Math.Pow(dy, 2));

            double k = BorderWidth / System.Math.Sin(alpha) / 2.0;
            if (leng > 0)
            {
                A.X += k * dx / leng;
                A.Y += k * dy / leng;
                B.X -= k * dx / leng;
                B.Y -= k * dy / leng;
            }
        }

        /// <summary>
        /// Draws one arrowhead at A, pointing away from B. Each wing tip is the direction A→B
        /// rotated by ±Angle and scaled to Length. With A (0, 0), B (10, 0), angle 30 and length
        /// 18, the tips are about (15.59, 9) and (15.59, −9). The path runs tip, A, tip; nothing is
        /// drawn for the no-head name.
        /// </summary>
        private void AppendLineHead(ref string attValues, ImageGear.Core.ImGearDoublePoint A, ImageGear.Core.ImGearDoublePoint B, double BorderWidth, ImageGear.Formats.PDF.ImGearPDFFixedRect annotationRect, ImageGear.ART.XML.ImGearARTXMLhead xmlHead)
        {
            var strHead = GetLineHeadName(xmlHead);
            if (strHead.String == LID.B(1310)) return;

            double pi = 3.1415926535;
            double alpha = (pi * xmlHead.Angle) / 180;
            double dx = B.X - A.X;
            double dy = B.Y - A.Y;
            double leng = System.Math.Sqrt(System.Math.Pow(dx, 2) + System.Math.Pow(dy, 2));
            double x_alpha = dx * System.Math.Cos(alpha) - dy * System.Math.Sin(alpha);
            double y_alpha = dx * System.Math.Sin(alpha) + dy * System.Math.Cos(alpha);
            double newLinePointX = A.X, newLinePointY = A.Y;
            if (leng > 0)
            {
                newLinePointX = A.X + x_alpha * xmlHead.Length / leng;
                newLinePointY = A.Y + y_alpha * xmlHead.Length / leng;
            }
            // Each wing tip grows annotationRect by the border width on every side, so the
            // appearance box covers the arrowhead.
            GrowRect(annotationRect, BorderWidth, newLinePointX, newLinePointY);

            x_alpha = dx * System.Math.Cos(-alpha) - dy * System.Math.Sin(-alpha);
            y_alpha = dx * System.Math.Sin(-alpha) + dy * System.Math.Cos(-alpha);
            double newLinePoint2X = A.X, newLinePoint2Y = A.Y;
            if (leng > 0)
            {
                newLinePoint2X = A.X + x_alpha * xmlHead.Length / leng;
                newLinePoint2Y = A.Y + y_alpha * xmlHead.Length / leng;
            }
            GrowRect(annotationRect, BorderWidth, newLinePoint2X, newLinePoint2Y);

            attValues += System.String.Format(LID.B(1170), newLinePointX, newLinePointY);

            attValues += System.String.Format(LID.B(1281), A.X, A.Y);
            attValues += System.String.Format(LID.B(1281), newLinePoint2X, newLinePoint2Y);
            // An open head ends with the same operator as an unfilled stroked path; a closed head
            // uses a different closing string.
            if (strHead.String == LID.B(1319))
            { // open arrow
                attValues += System.String.Format(LID.B(1165));
            }
            else if (strHead.String == LID.B(1338))
            { // closed arrow
                attValues += System.String.Format(LID.B(1361));
            }
        }

        /// <summary>
        /// Enlarges the rectangle in place to contain a square of half-side BorderWidth centred on
        /// (x, y), and never shrinks it. A rectangle spanning 0..10 with x = 12 and width 1 gets
        /// Right 13.
        /// </summary>
        private void GrowRect(ImageGear.Formats.PDF.ImGearPDFFixedRect annotationRect, double BorderWidth, double x, double y)
        {
            annotationRect.Left = System.Math.Min(annotationRect.Left, ImageGear.Formats.PDF.ImGearPDF.DoubleToFixed(x - BorderWidth));
            annotationRect.Bottom = System.Math.Min(annotationRect.Bottom, ImageGear.Formats.PDF.ImGearPDF.DoubleToFixed(y - BorderWidth));
            annotationRect.Right = System.Math.Max(annotationRect.Right, ImageGear.Formats.PDF.ImGearPDF.DoubleToFixed(x + BorderWidth));
            annotationRect.Top = System.Math.Max(annotationRect.Top, ImageGear.Formats.PDF.ImGearPDF.DoubleToFixed(y + BorderWidth));
        }

        /// <summary>
        /// Uses the same coordinate mapping as polylines. Each vertex after the first grows
        /// annotationRect. The first vertex is then repeated, also growing it, and the path is
        /// closed before the paint operator is chosen by fill and border width.
        /// </summary>
        private void AppendPolygonPath(ref string attValues, ImageGear.ART.XML.ImGearARTXMLpoint[] artPoints, double BorderWidth, ImageGear.Formats.PDF.ImGearPDFFixedRect annotationRect, bool fillTest)
        {
            if (artPoints is null || artPoints.Length < 2) return;

            attValues += System.String.Format(LID.B(1170),
                ImageGear.Formats.PDF.ImGearPDF.FixedToDouble(NE.Left) + artPoints[0].X,
                ImageGear.Formats.PDF.ImGearPDF.FixedToDouble(NE.Top) - artPoints[0].Y);
            for (int i = 1; i < artPoints.Length; i++)
            {
                attValues += System.String.Format(LID.B(1281),
                    ImageGear.Formats.PDF.ImGearPDF.FixedToDouble(NE.Left) + artPoints[i].X,
                    ImageGear.Formats.PDF.ImGearPDF.FixedToDouble(NE.Top) - artPoints[i].Y);
                GrowRect(annotationRect, BorderWidth,
                    ImageGear.Formats.PDF.ImGearPDF.FixedToDouble(NE.Left) + artPoints[i].X,
                    ImageGear.Formats.PDF.ImGearPDF.FixedToDouble(NE.Top) - artPoints[i].Y);
            }
            attValues += System.String.Format(LID.B(1281),
                ImageGear.Formats.PDF.ImGearPDF.FixedToDouble(NE.Left) + artPoints[0].X,
                ImageGear.Formats.PDF.ImGearPDF.FixedToDouble(NE.Top) - artPoints[0].Y);
            GrowRect(annotationRect, BorderWidth,
                ImageGear.Formats.PDF.ImGearPDF.FixedToDouble(NE.Left) + artPoints[0].X,
                ImageGear.Formats.PDF.ImGearPDF.FixedToDouble(NE.Top) - artPoints[0].Y);

            attValues += System.String.Format(LID.B(1276));
            if (fillTest)
            {
                if (BorderWidth == 0.0)
                {
                    attValues += System.String.Format(LID.B(1150));
                }
                else
                {
                    attValues += System.String.Format(LID.B(1155));
                }
            }
            else
            {
                if (BorderWidth == 0.0)
                {
                    attValues += System.String.Format(LID.B(1160));
                }
                else
                {
                    attValues += System.String.Format(LID.B(1165));
                }
            }
        }

        /// <summary>
        /// Lays the runs out with a PGD built from the border width and box. The calls run in the
        /// order YD, then AE once per run with its text, font and colour, then CE, then EE into the
        /// content string. The placeholder LID.B(1366) in that output is then replaced by strAlign.
        /// </summary>
        private void AppendText(ImageGear.Formats.PDF.ImGearPDFBasDict pResourcesDict, ref string attValues, double BorderWidth, ImageGear.Formats.PDF.ImGearPDFFixedRect BBox, System.Collections.ArrayList artList, string strAlign)
        {
            var pt = new PGD(BorderWidth, BBox);
            pt.YD();
            foreach (TextRun pair in artList)
            {
                pt.AE(document, pResourcesDict, pair.Text, pair.Font.Name, pair.Font.Size, pair.Font.Style, pair.Color.Red, pair.Color.Green, pair.Color.Blue);
            }
            pt.CE();

            string myAttVal = "";
            pt.EE(ref myAttVal);
            myAttVal = myAttVal.Replace(LID.B(1366), strAlign);
            attValues += myAttVal;

            pt.Dispose();
        }

        /// <summary>
        /// Returns an empty string when the Contents key is absent. The stored value is cast to a
        /// PDF string.
        /// </summary>
        private string GetContents(ImageGear.Formats.PDF.ImGearPDFBasDict pStreamDict)
        {
            string strLabel = "";
            if (pStreamDict.Known(new ImageGear.Formats.PDF.ImGearPDFAtom(LID.B(1395))))
            {
                var pValue = pStreamDict.Get(new ImageGear.Formats.PDF.ImGearPDFAtom(LID.B(1395)));
                strLabel = ((ImageGear.Formats.PDF.ImGearPDFBasString)pValue).Value;
                pValue.Dispose();
            }
            return strLabel;
        }

        /// <summary>
        /// Stores the note as a PDF string under the same key GetContents reads.
        /// </summary>
        private void SetContents(ImageGear.Formats.PDF.ImGearPDFBasDict pStreamDict, string strNote)
        {
            var pValue = new ImageGear.Formats.PDF.ImGearPDFBasString(document, false, strNote);
            pStreamDict.Put(new ImageGear.Formats.PDF.ImGearPDFAtom(LID.B(1395)), pValue);
            pValue.Dispose();
        }

        /// <summary>
        /// Reads the opacity entry as a fixed value, or otherwise as an integer, multiplies by 255
        /// and truncates: 0.5 gives 127 and 1 gives 255. Values above 1 are capped at 255. A
        /// missing entry means fully opaque, 255.
        /// </summary>
        private int GetOpacity(ImageGear.Formats.PDF.ImGearPDFBasDict pOpacity)
        {
            int fillColorOpacityVal = 255;
            if (pOpacity.Known(new ImageGear.Formats.PDF.ImGearPDFAtom(LID.B(874))))
            {
                var pValue = pOpacity.Get(new ImageGear.Formats.PDF.ImGearPDFAtom(LID.B(874)));
                double value = 0;
                if (pValue is ImageGear.Formats.PDF.ImGearPDFBasFixed)
                {
                    value = ImageGear.Formats.PDF.ImGearPDF.FixedToDouble(((ImageGear.Formats.PDF.ImGearPDFBasFixed)pValue).Value);
                }
                else
                {
                    value = ((ImageGear.Formats.PDF.ImGearPDFBasInt)pValue).Value;
                }
                fillColorOpacityVal = (int)(255 * value);
                if (fillColorOpacityVal > 255)
                {
                    fillColorOpacityVal = 255;
                }
                pValue.Dispose();
            }
            return fillColorOpacityVal;
        }

        /// <summary>
        /// Inverse of GetOpacity: 255 stores 1.0 and 128 stores about 0.502.
        /// </summary>
        private void SetOpacity(ImageGear.Formats.PDF.ImGearPDFBasDict pOpacity, int fillColorOpacity)
        {
            pOpacity.PutFixed(new ImageGear.Formats.PDF.ImGearPDFAtom(LID.B(874)), false, ImageGear.Formats.PDF.ImGearPDF.DoubleToFixed(fillColorOpacity / 255.0));
        }

        private float Square(float x)
        {
            return x * x;
        }


        /// <summary>
        /// Determinant of the upper-left 3×3 block of a 16-element matrix, expanded along elements
        /// 0, 4 and 8. The translation in elements 12 to 14 does not contribute.
        /// </summary>
        private float Determinant(float[] pMatrix)
        {
            float Determinant0, Determinant1, Determinant2;

            Determinant0 = (pMatrix[5] * pMatrix[10]) - (pMatrix[6] * pMatrix[9]);
            Determinant1 = (pMatrix[1] * pMatrix[10]) - (pMatrix[2] * pMatrix[9]);
            Determinant2 = (pMatrix[1] * pMatrix[6]) - (pMatrix[2] * pMatrix[5]);

            return (pMatrix[0] * Determinant0) - (pMatrix[4] * Determinant1) + (pMatrix[8] * Determinant2);
        }


        /// <summary>
        /// Inverts an affine 4×4 matrix whose translation sits in elements 12 to 14. The 3×3 block
        /// is inverted by cofactors over its determinant, elements 3, 7 and 11 become 0 and element
        /// 15 becomes 1, and the new translation is minus the old translation times the inverted
        /// block. A translation by (5, 0, 0) inverts to (−5, 0, 0). A zero determinant yields
        /// infinite or NaN entries in float arithmetic instead of throwing.
        /// </summary>
        private float[] InvertMatrix(float[] pMatrix)
        {
            float Determinant = 1.0f / this.Determinant(pMatrix);

            float[] pInvert = new float[16];

            pInvert[0] = +(Determinant) * ((pMatrix[5] * pMatrix[10]) - (pMatrix[6] * pMatrix[9]));
            pInvert[1] = -(Determinant) * ((pMatrix[1] * pMatrix[10]) - (pMatrix[2] * pMatrix[9]));
            pInvert[2] = +(Determinant) * ((pMatrix[1] * pMatrix[6]) - (pMatrix[2] * pMatrix[5]));
            pInvert[3] = 0;

            pInvert[4] = -(Determinant) * ((pMatrix[4] * pMatrix[10]) - (pMatrix[6] * pMatrix[8]));
            pInvert[5] = +(Determinant) * ((pMatrix[0] * pMatrix[10]) - (pMatrix[2] * pMatrix[8]));
            pInvert[6] = -(Determinant) * ((pMatrix[0] * pMatrix[6]) - (pMatrix[2] * pMatrix[4]));
            pInvert[7] = 0;

            pInvert[8] = +(Determinant) * ((pMatrix[4] * pMatrix[9]) - (pMatrix[5] * pMatrix[8]));
            pInvert[9] = -(Determinant) * ((pMatrix[0] * pMatrix[9]) - (pMatrix[1] * pMatrix[8]));
            pInvert[10] = +(Determinant) * ((pMatrix[0] * pMatrix[5]) - (pMatrix[1] * pMatrix[4]));
            pInvert[11] = 0;

            pInvert[12] = -((pMatrix[12] * pInvert[0]) + (pMatrix[13] * pInvert[4]) + (pMatrix[14] * pInvert[8]));
            pInvert[13] = -((pMatrix[12] * pInvert[1]) + (pMatrix[13] * pInvert[5]) + (pMatrix[14] * pInvert[9]));
            pInvert[14] = -((pMatrix[12] * pInvert[2]) + (pMatrix[13] * pInvert[6]) + (pMatrix[14] * pInvert[10]));
            pInvert[15] = 1;
            return pInvert;
        }

        /// <summary>
        /// For each view dictionary that has both the name and the matrix keys and a 12-entry
        /// matrix, appends a record: the name, the 16 entries of the restored matrix, then
        /// background red, green, blue and reserved. Values are separated by LID.B(1429) and the
        /// record ends with LID.B(1432). The result is an empty string when the stream has no view
        /// array.
        /// </summary>
        private string GetViewAttributes(ImageGear.Formats.PDF.ImGearPDFBasStream Amobj, ImageGear.Core.IImGearRGBQuad pBkGnd)
        {
            string str = "";
            ImageGear.Formats.PDF.ImGearPDFBasDict pDict = Amobj.Dict;

            if (pDict is not null)
            {

                if (pDict.Known(new ImageGear.Formats.PDF.ImGearPDFAtom(LID.B(1412)))){
                    ImageGear.Formats.PDF.ImGearPDFBasArray pArrayObj = (ImageGear.Formats.PDF.ImGearPDFBasArray)
                    pDict.Get(new ImageGear.Formats.PDF.ImGearPDFAtom(LID.B(1412)));
                
                  for (int i = 0; i < pArrayObj.Length; i++)
                  {
                      ImageGear.Formats.PDF.ImGearPDFBasDict m_pObjDic = (ImageGear.Formats.PDF.ImGearPDFBasDict)pArrayObj.Get((uint)i);
                      if (m_pObjDic.Known(new ImageGear.Formats.PDF.ImGearPDFAtom(LID.B(1417))))
                      {
                          if (m_pObjDic.Known(new ImageGear.Formats.PDF.ImGearPDFAtom(LID.B(1422))))
                          {
                              var view_name = (ImageGear.Formats.PDF.ImGearPDFBasString)m_pObjDic.Get(new ImageGear.Formats.PDF.ImGearPDFAtom(LID.B(1417)));
                              var matrix_array = (ImageGear.Formats.PDF.ImGearPDFBasArray)m_pObjDic.Get(new ImageGear.Formats.PDF.ImGearPDFAtom(LID.B(1422)));

                              if (matrix_array.Length == 12)
                              {
                                  float m_value;
                                  str += view_name.Value + LID.B(1429);
                                  float[] Normal_value = new float[16];
                                  Normal_value[15] = 1.0f;
                                  // Spreads the 12 stored values into a 4×4 layout by skipping
                                  // every fourth slot. Stored 0–2 go to 0–2, 3–5 to 4–6, 6–8 to
                                  // 8–10 and 9–11 to 12–14, leaving slots 3, 7 and 11 at 0 and
                                  // slot 15 at 1.
                                  int k = 0;
                                  for (int j = 0; j < 12; j++)
                                  {
                                      var temp = (ImageGear.Formats.PDF.ImGearPDFBasFixed)(matrix_array.Get((uint)j));
                                      Normal_value[k] = (float)ImageGear.Formats.PDF.ImGearPDF.FixedToDouble(temp.Value);
                                      if (((j + 1) % 3) == 0)
                                          k++;
                                      k++;
                                  }
                                  // Undoes the sign flips CreateViewDict applies to the first and
                                  // third rows, then inverts again. The record therefore holds the
                                  // view's own matrix rather than the stored inverse.
                                  for (int j = 0; j < 3; j++)
                                  {
                                      Normal_value[j] *= -1.0f;
                                      Normal_value[j + 8] *= -1.0f;
                                  }
                                  Normal_value = InvertMatrix(Normal_value);
                                  foreach (var temp in Normal_value)
                                  {
                                      m_value = temp;
                                      str += m_value.ToString() + LID.B(1429);
                                  }
                                  str += pBkGnd.Red + LID.B(1429) + pBkGnd.Green + LID.B(1429) + pBkGnd.Blue + LID.B(1429) + pBkGnd.Reserved + LID.B(1432);
                              }
                          }
                      }
                  }
                }
            }

            return str;
        }

        /// <summary>
        /// Looks for the active-view dictionary that PutActiveView writes and, if it is present,
        /// lets ReadMatteColor overwrite pBkGnd.
        /// </summary>
        private void GetBackground(ImageGear.Formats.PDF.ImGearPDFBasDict pDict, ImageGear.Core.IImGearRGBQuad pBkGnd)
        {
            if (pDict.Known(new ImageGear.Formats.PDF.ImGearPDFAtom(LID.B(1435))))
            {
                ImageGear.Formats.PDF.ImGearPDFBasDict pAttachments = (ImageGear.Formats.PDF.ImGearPDFBasDict)pDict.Get(new ImageGear.Formats.PDF.ImGearPDFAtom(LID.B(1435)));

                ReadMatteColor(pAttachments, pBkGnd);
            }
        }


        /// <summary>
        /// Returns without changes when the matte entry is missing, or when the optional
        /// LID.B(1447) entry is present with a value other than LID.B(1452). A three-entry array of
        /// fixed values gives 255 times each, truncated, so 0.5 gives 127. Integer entries are
        /// multiplied by 255 and cast, so 1 gives 255 and 0 gives 0. Reserved is set to 255 either
        /// way, and only the first entry's type is checked.
        /// </summary>
        private void ReadMatteColor(ImageGear.Formats.PDF.ImGearPDFBasDict pDict, ImageGear.Core.IImGearRGBQuad pBkGnd)
        {
            if (!pDict.Known(new ImageGear.Formats.PDF.ImGearPDFAtom(LID.B(1442))))
                return;
            ImageGear.Formats.PDF.ImGearPDFBasDict pObjDict = (ImageGear.Formats.PDF.ImGearPDFBasDict)pDict.Get(new ImageGear.Formats.PDF.ImGearPDFAtom(LID.B(1442)));

            if (pObjDict.Known(new ImageGear.Formats.PDF.ImGearPDFAtom(LID.B(1447))))
            {
                ImageGear.Formats.PDF.ImGearPDFBasString pValue = (ImageGear.Formats.PDF.ImGearPDFBasString)pObjDict.Get(new ImageGear.Formats.PDF.ImGearPDFAtom(LID.B(1447)));
                if (pValue.Value != LID.B(1452))
                    return;
            }
            if (pObjDict.Known(new ImageGear.Formats.PDF.ImGearPDFAtom(LID.B(1471))))
            {
                ImageGear.Formats.PDF.ImGearPDFBasArray pValueArray = (ImageGear.Formats.PDF.ImGearPDFBasArray)pObjDict.Get(new ImageGear.Formats.PDF.ImGearPDFAtom(LID.B(1471)));

                if (pValueArray.Length == 3)
                {
                    if (pValueArray.Get(0).Type == ImageGear.Formats.PDF.ImGearPDFBasicType.FIXED)
                    {
                        ImageGear.Formats.PDF.ImGearPDFBasFixed pR, pG, pB;
                        pR = (ImageGear.Formats.PDF.ImGearPDFBasFixed)pValueArray.Get(0);
                        pG = (ImageGear.Formats.PDF.ImGearPDFBasFixed)pValueArray.Get(1);
                        pB = (ImageGear.Formats.PDF.ImGearPDFBasFixed)pValueArray.Get(2);
                        pBkGnd.Red = (byte)(255 * ImageGear.Formats.PDF.ImGearPDF.FixedToDouble(pR.Value));
                        pBkGnd.Green = (byte)(255 * ImageGear.Formats.PDF.ImGearPDF.FixedToDouble(pG.Value));
                        pBkGnd.Blue = (byte)(255 * ImageGear.Formats.PDF.ImGearPDF.FixedToDouble(pB.Value));
                        pBkGnd.Reserved = (byte)(255);
                    }
                    else
                    {
                        ImageGear.Formats.PDF.ImGearPDFBasInt pR, pG, pB;
                        pR = (ImageGear.Formats.PDF.ImGearPDFBasInt)pValueArray.Get(0);
                        pG = (ImageGear.Formats.PDF.ImGearPDFBasInt)pValueArray.Get(1);
                        pB = (ImageGear.Formats.PDF.ImGearPDFBasInt)pValueArray.Get(2);
                        pBkGnd.Red = (byte)(255 * pR.Value);
                        pBkGnd.Green = (byte)(255 * pG.Value);
                        pBkGnd.Blue = (byte)(255 * pB.Value);
                        pBkGnd.Reserved = (byte)(255);
                    }
                }
            }
        }


        /// <summary>
        /// Stores the original file bytes as a stream whose dictionary gets two names and, when
        /// CreateViewArray returns one, the per-view dictionaries. The stream goes under the key ZE
        /// reads image data from, which closes the round trip.
        /// </summary>
        private void PutVectorData(ImageGear.Formats.PDF.ImGearPDFBasDict pDict, byte[] pBuffer, ImageGear.Vector.ImGearVectorData pData)
        {
            ImageGear.Formats.PDF.ImGearPDFStream st = new ImageGear.Formats.PDF.ImGearPDFStream(pBuffer);
            if (st is not null)
            {
                ImageGear.Formats.PDF.ImGearPDFBasStream stm = new ImageGear.Formats.PDF.ImGearPDFBasStream(document, st);
                if (stm is not null)
                {
                    ImageGear.Formats.PDF.ImGearPDFBasDict pStreamDict = stm.Dict;
                    if (pStreamDict is not null)
                    {
                        pStreamDict.PutName(new ImageGear.Formats.PDF.ImGearPDFAtom(LID.B(665)), false, new ImageGear.Formats.PDF.ImGearPDFAtom(LID.B(307)));
                        pStreamDict.PutName(new ImageGear.Formats.PDF.ImGearPDFAtom(LID.B(619)), false, new ImageGear.Formats.PDF.ImGearPDFAtom(LID.B(1474)));
                        ImageGear.Formats.PDF.ImGearPDFBasArray pArrayValue = CreateViewArray(pData);
                        if (pArrayValue is not null)
                            pStreamDict.Put(new ImageGear.Formats.PDF.ImGearPDFAtom(LID.B(1412)), pArrayValue);
                    }
                    pDict.Put(new ImageGear.Formats.PDF.ImGearPDFAtom(LID.B(396)), stm);
                }
            }
        }

        /// <summary>
        /// Writes a four-entry dictionary of fixed names under LID.B(1510).
        /// </summary>
        private void PutRenderDescription(ImageGear.Formats.PDF.ImGearPDFBasDict pDict)
        {
            const int nCount = 4;

            var pObjRD = new ImageGear.Formats.PDF.ImGearPDFBasDict(document, false, nCount);
            if (pObjRD is not null)
            {
                pObjRD.PutName(new ImageGear.Formats.PDF.ImGearPDFAtom(LID.B(1481)), false, new ImageGear.Formats.PDF.ImGearPDFAtom(LID.B(1484)));
                pObjRD.PutName(new ImageGear.Formats.PDF.ImGearPDFAtom(LID.B(884)), false, new ImageGear.Formats.PDF.ImGearPDFAtom(LID.B(1489)));
                pObjRD.PutName(new ImageGear.Formats.PDF.ImGearPDFAtom(LID.B(1492)), false, new ImageGear.Formats.PDF.ImGearPDFAtom(LID.B(1495)));
                pObjRD.PutName(new ImageGear.Formats.PDF.ImGearPDFAtom(LID.B(1500)), false, new ImageGear.Formats.PDF.ImGearPDFAtom(LID.B(1507)));
                pDict.Put(new ImageGear.Formats.PDF.ImGearPDFAtom(LID.B(1510)), pObjRD);
            }
        }

        /// <summary>
        /// Writes the active view's dictionary, including a matte carrying the view's background
        /// colour, under the key GetBackground reads.
        /// </summary>
        private void PutActiveView(ImageGear.Formats.PDF.ImGearPDFBasDict pDict, ImageGear.Vector.ImGearVectorData pData)
        {
            ImageGear.Vector.ImGearVectorView m_pView = pData.GetView(pData.ActiveViewIndex);
            ImageGear.Formats.PDF.ImGearPDFBasDict vmfStreamDict = CreateViewDict(m_pView);
            if (vmfStreamDict is not null)
            {
                var m_pObjMatte = CreateMatte(vmfStreamDict, m_pView);
                if (m_pObjMatte is not null)
                    vmfStreamDict.Put(new ImageGear.Formats.PDF.ImGearPDFAtom(LID.B(1442)), m_pObjMatte);
                pDict.Put(new ImageGear.Formats.PDF.ImGearPDFAtom(LID.B(1435)), vmfStreamDict);
            }
        }

        /// <summary>
        /// Stores the view background's red, green and blue divided by 255 as fixed values. Alpha
        /// is not stored; ReadMatteColor sets reserved to 255 when reading it back.
        /// </summary>
        private ImageGear.Formats.PDF.ImGearPDFBasDict CreateMatte(ImageGear.Formats.PDF.ImGearPDFBasDict vmfStreamDict, ImageGear.Vector.ImGearVectorView view)
        {
            ImageGear.Formats.PDF.ImGearPDFBasDict matteStreamDict = new ImageGear.Formats.PDF.ImGearPDFBasDict(document, false, 4);
            ImageGear.Vector.ImGearVectorColor bkColor = view.GetBkGnd();

            //BkGnd Matte
            ImageGear.Formats.PDF.ImGearPDFBasArray pArray = new ImageGear.Formats.PDF.ImGearPDFBasArray(document, false, 3);
            ImageGear.Formats.PDF.ImGearPDFBasFixed pR = new ImageGear.Formats.PDF.ImGearPDFBasFixed(document, false, ImageGear.Formats.PDF.ImGearPDF.DoubleToFixed(bkColor.m_r / 255.0));
            ImageGear.Formats.PDF.ImGearPDFBasFixed pG = new ImageGear.Formats.PDF.ImGearPDFBasFixed(document, false, ImageGear.Formats.PDF.ImGearPDF.DoubleToFixed(bkColor.m_g / 255.0));
            ImageGear.Formats.PDF.ImGearPDFBasFixed pB = new ImageGear.Formats.PDF.ImGearPDFBasFixed(document, false, ImageGear.Formats.PDF.ImGearPDF.DoubleToFixed(bkColor.m_b / 255.0));
            pArray.Put(0, pR);
            pArray.Put(1, pG);
            pArray.Put(2, pB);

            matteStreamDict.PutName(new ImageGear.Formats.PDF.ImGearPDFAtom(LID.B(665)), false, new ImageGear.Formats.PDF.ImGearPDFAtom(LID.B(1517)));
            matteStreamDict.PutName(new ImageGear.Formats.PDF.ImGearPDFAtom(LID.B(619)), false, new ImageGear.Formats.PDF.ImGearPDFAtom(LID.B(1526)));
            matteStreamDict.PutName(new ImageGear.Formats.PDF.ImGearPDFAtom(LID.B(1526)), false, new ImageGear.Formats.PDF.ImGearPDFAtom(LID.B(1452)));
            matteStreamDict.Put(new ImageGear.Formats.PDF.ImGearPDFAtom(LID.B(1471)), pArray);

            return matteStreamDict;
        }

        /// <summary>
        /// Stores the view name both as a string and as a name, plus a fixed name and an integer.
        /// It also stores the inverted view matrix as 12 values, with rows 0 and 2 negated and row
        /// 1 and the translation unchanged. The integer is the length of the inverted translation,
        /// truncated: (3, 4, 0) gives 5.
        /// </summary>
        private ImageGear.Formats.PDF.ImGearPDFBasDict CreateViewDict(ImageGear.Vector.ImGearVectorView view)
        {
            string vName = view.GetName();
            float[] pMatrix = view.GetMatrix();
            pMatrix = InvertMatrix(pMatrix);

            int timesToLook = (int)System.Math.Sqrt((double)(Square(pMatrix[12]) + Square(pMatrix[13]) + Square(pMatrix[14])));

            ImageGear.Formats.PDF.ImGearPDFBasDict pObjDict = new ImageGear.Formats.PDF.ImGearPDFBasDict(document, false, 5);
            if (pObjDict is null) return null!;

            ImageGear.Formats.PDF.ImGearPDFBasString pView_name = new ImageGear.Formats.PDF.ImGearPDFBasString(document, false, vName);
            pObjDict.Put(new ImageGear.Formats.PDF.ImGearPDFAtom(LID.B(1417)), pView_name);
            pObjDict.PutName(new ImageGear.Formats.PDF.ImGearPDFAtom(LID.B(1531)), false, new ImageGear.Formats.PDF.ImGearPDFAtom(vName));
            pObjDict.PutName(new ImageGear.Formats.PDF.ImGearPDFAtom(LID.B(1536)), false, new ImageGear.Formats.PDF.ImGearPDFAtom(LID.B(616)));
            pObjDict.PutInt(new ImageGear.Formats.PDF.ImGearPDFAtom(LID.B(1541)), false, timesToLook);
            ImageGear.Formats.PDF.ImGearPDFBasArray m_Mview = new ImageGear.Formats.PDF.ImGearPDFBasArray(document, false, 12);
            for (int i = 0; i < 3; i++)
            {
                m_Mview.PutFixed(i, false, ImageGear.Formats.PDF.ImGearPDF.DoubleToFixed(-pMatrix[i]));
                m_Mview.PutFixed(i + 3, false, ImageGear.Formats.PDF.ImGearPDF.DoubleToFixed(pMatrix[i + 4]));
                m_Mview.PutFixed(i + 6, false, ImageGear.Formats.PDF.ImGearPDF.DoubleToFixed(-pMatrix[i + 8]));
                m_Mview.PutFixed(i + 9, false, ImageGear.Formats.PDF.ImGearPDF.DoubleToFixed(pMatrix[i + 12]));
            }
            pObjDict.Put(new ImageGear.Formats.PDF.ImGearPDFAtom(LID.B(1422)), m_Mview);
            return pObjDict;
        }

        /// <summary>
        /// One dictionary per view, at the same index as the view. A null dictionary leaves its
        /// slot unset.
        /// </summary>
        private ImageGear.Formats.PDF.ImGearPDFBasArray CreateViewArray(ImageGear.Vector.ImGearVectorData pData)
        {
            ImageGear.Formats.PDF.ImGearPDFBasArray pArray = new ImageGear.Formats.PDF.ImGearPDFBasArray(document, false, (uint)pData.ViewCount);
            for (int i = 0; i < pData.ViewCount; i++)
            {
                ImageGear.Vector.ImGearVectorView pView = pData.GetView(i);
                ImageGear.Formats.PDF.ImGearPDFBasDict vmfStreamView_dict = CreateViewDict(pView);
                if (vmfStreamView_dict is not null)
                    pArray.Put(i, vmfStreamView_dict);
            }
            return pArray;
        }

        /// <summary>
        /// Copies each raster row into a packed buffer of width × 3 bytes per row, starting at that
        /// raster's offset, so it assumes three bytes per pixel with no row padding. A 4 by 2 image
        /// yields 24 bytes.
        /// </summary>
        private byte[] GetPixels(ImageGear.Core.ImGearPage pPage)
        {
            ImageGear.Core.ImGearDIB dib = pPage.DIB;
            int nSrcStride = dib.Width * 3;
            byte[] pBuf = new byte[nSrcStride * dib.Height];

            for (int k = 0; k < dib.Height; k++)
            {
                ImageGear.Core.ImGearArrayRef raster = dib.GetRaster(k);
                System.Array.Copy((System.Array)(byte[])raster.Content, raster.Offset, (System.Array)pBuf, k * nSrcStride, nSrcStride);
            }

            return pBuf;
        }

        /// <summary>
        /// Converts only RGB DIBs; any other colour space returns null. The pixel bytes become an
        /// 8-bit image with two filters. Its matrix scales the unit image to the rectangle's width
        /// and height and moves it to the rectangle's left-bottom corner.
        /// </summary>
        private ImageGear.Formats.PDF.ImGearPDEImage CreatePdeImage(ImageGear.Core.ImGearPage pPage, ImageGear.Formats.PDF.ImGearPDFFixedRect rect)
        {
            ImageGear.Core.ImGearDIB dib = pPage.DIB;
            if (dib.ColorSpace.Value != ImageGear.Core.ImGearColorSpaceIDs.RGB) return null!;
            byte[] image_hex = GetPixels(pPage);
            if (image_hex is null) return null!;

            ImageGear.Formats.PDF.ImGearPDEColorSpace pCS = new ImageGear.Formats.PDF.ImGearPDEColorSpace(new ImageGear.Formats.PDF.ImGearPDFAtom(LID.B(1452)));
            ImageGear.Formats.PDF.ImGearPDEFilterSpec pFlateSpec = new ImageGear.Formats.PDF.ImGearPDEFilterSpec();
            pFlateSpec.Name = new ImageGear.Formats.PDF.ImGearPDFAtom(LID.B(1546));

            ImageGear.Formats.PDF.ImGearPDEFilterArray pFilters = new ImageGear.Formats.PDF.ImGearPDEFilterArray();
            pFilters.AddSpec(pFlateSpec);

            ImageGear.Formats.PDF.ImGearPDEFilterSpec pASCIIHexSpec = new ImageGear.Formats.PDF.ImGearPDEFilterSpec();
            pASCIIHexSpec.Name = new ImageGear.Formats.PDF.ImGearPDFAtom(LID.B(1573));
            pFilters.AddSpec(pASCIIHexSpec);

            ImageGear.Formats.PDF.ImGearPDEImageAttrs pAttrs = new ImageGear.Formats.PDF.ImGearPDEImageAttrs();
            pAttrs.Flags = ImageGear.Formats.PDF.ImGearPDEImageAttrFlags.EXTERNAL;
            pAttrs.Width = dib.Width;
            pAttrs.Height = dib.Height;
            pAttrs.BitsPerComponent = 8;

            ImageGear.Formats.PDF.ImGearPDFFixedMatrix pMatrix = new ImageGear.Formats.PDF.ImGearPDFFixedMatrix();
            pMatrix.A = rect.Right - rect.Left;
            pMatrix.D = rect.Top - rect.Bottom;
            pMatrix.H = rect.Left;
            pMatrix.V = rect.Bottom;
            ImageGear.Formats.PDF.ImGearPDEImage pImage = new ImageGear.Formats.PDF.ImGearPDEImage(pAttrs, pMatrix, ImageGear.Formats.PDF.ImGearPDEImageDataFlags.DECODED, pCS, null!, pFilters, null!, image_hex);

            return pImage;
        }

#nullable enable
        /// <summary>
        /// Reads the stored rotation integer and maps it back with the non-ART flag, the same flag
        /// SetTextOrientation writes with, so the two round-trip. When the key is absent the result
        /// is Normal.
        /// </summary>
        private int GetTextOrientation(ImageGear.Formats.PDF.ImGearPDFBasDict pStreamDict)
        {
            int textOrientation = (int)RotationHelper.ToOrientation(CID.A, true);

            if (pStreamDict.Known(new ImageGear.Formats.PDF.ImGearPDFAtom(LID.B(1596))))
            {
                var pValue = pStreamDict.Get(new ImageGear.Formats.PDF.ImGearPDFAtom(LID.B(1596)));
                textOrientation = (int)RotationHelper.ToOrientation((CID)((ImageGear.Formats.PDF.ImGearPDFBasInt)pValue).Value, false);
                pValue.Dispose();
            }
            return textOrientation;
        }

        /// <summary>
        /// A rotation whose integer value is 0 or less is not written; GetTextOrientation reads the
        /// missing key back as Normal.
        /// </summary>
        private void SetTextOrientation(ImageGear.Formats.PDF.ImGearPDFBasDict pStreamDict, int nOrient)
        {
            int dictOrientation = (int)RotationHelper.ToRotation(nOrient, false);
            if (dictOrientation > 0)
            {
                pStreamDict.PutInt(new ImageGear.Formats.PDF.ImGearPDFAtom(LID.B(1596)), false, dictOrientation);
            }
        }

        /// <summary>
        /// Writes the rotation's integer value only when it differs from CID.A.
        /// </summary>
        private void SetRotationKey(ImageGear.Formats.PDF.ImGearPDFBasDict pResourcesDict, CID OrientType)
        {
            if (OrientType != CID.A)
            {
                pResourcesDict.PutInt(new ImageGear.Formats.PDF.ImGearPDFAtom(LID.B(1596)), false, (int)OrientType);
            }
        }

        /// <summary>
        /// Interior (fill) colour of shape annotations, stored under the key SetInteriorColor
        /// writes.
        /// </summary>
        private ImageGear.ART.XML.ImGearARTXMLrgb GetInteriorColor(ImageGear.Formats.PDF.ImGearPDFBasDict pAnnotation)
        {
            return GetColor(pAnnotation, LID.B(1609));
        }

        /// <summary>
        /// Text marks read their fill colour from the same key that GetBorder reads as a shape's
        /// border colour.
        /// </summary>
        private ImageGear.ART.XML.ImGearARTXMLrgb GetDefaultColor(ImageGear.Formats.PDF.ImGearPDFBasDict pAnnotation)
        {
            return GetColor(pAnnotation, LID.B(1471));
        }

        /// <summary>
        /// Returns null when the key is absent. Otherwise each array component is multiplied by 255
        /// and cast to a byte, so [1, 0.5, 0] gives 255, 127, 0, and Reserved is set to 0.
        /// </summary>
        private ImageGear.ART.XML.ImGearARTXMLrgb GetColor(ImageGear.Formats.PDF.ImGearPDFBasDict pAnnotation, string str)
        {
            ImageGear.ART.XML.ImGearARTXMLrgb artColor = null!;
            if (pAnnotation.Known(new ImageGear.Formats.PDF.ImGearPDFAtom(str)))
            {
                var pValue = pAnnotation.Get(new ImageGear.Formats.PDF.ImGearPDFAtom(str));
                artColor = new ImageGear.ART.XML.ImGearARTXMLrgb();
                artColor.Red = (byte)(255 * GetComponent((ImageGear.Formats.PDF.ImGearPDFBasArray)pValue, 0));
                artColor.Green = (byte)(255 * GetComponent((ImageGear.Formats.PDF.ImGearPDFBasArray)pValue, 1));
                artColor.Blue = (byte)(255 * GetComponent((ImageGear.Formats.PDF.ImGearPDFBasArray)pValue, 2));
                artColor.Reserved = 0;
            }
            return artColor;
        }

        /// <summary>
        /// Accepts a fixed or an integer entry; any other type counts as 0.
        /// </summary>
        private double GetComponent(ImageGear.Formats.PDF.ImGearPDFBasArray pValue, uint i)
        {
            double value = 0.0;
            var temp = pValue.Get(i);
            if (temp is ImageGear.Formats.PDF.ImGearPDFBasFixed)
            {
                value = ImageGear.Formats.PDF.ImGearPDF.FixedToDouble(((ImageGear.Formats.PDF.ImGearPDFBasFixed)temp).Value);
            }
            else if (temp is ImageGear.Formats.PDF.ImGearPDFBasInt)
            {
                value = ((ImageGear.Formats.PDF.ImGearPDFBasInt)temp).Value;
            }

            return value;
        }

        /// <summary>
        /// Writes nothing for a null colour. Each component is divided by 255, so 255 is stored as
        /// 1.0, inverting GetColor.
        /// </summary>
        private void SetInteriorColor(ImageGear.Formats.PDF.ImGearPDFBasDict pAnnotation, ImageGear.ART.XML.ImGearARTXMLrgb fillColor)
        {
            if (fillColor is null)
                return;
            var pValue = new ImageGear.Formats.PDF.ImGearPDFBasArray(document, false, 3);
            pValue.PutFixed(0, false, ImageGear.Formats.PDF.ImGearPDF.DoubleToFixed(fillColor.Red / 255.0));
            pValue.PutFixed(1, false, ImageGear.Formats.PDF.ImGearPDF.DoubleToFixed(fillColor.Green / 255.0));
            pValue.PutFixed(2, false, ImageGear.Formats.PDF.ImGearPDF.DoubleToFixed(fillColor.Blue / 255.0));
            pAnnotation.Put(new ImageGear.Formats.PDF.ImGearPDFAtom(LID.B(1609)), pValue);
            pValue.Dispose();
        }

        private void SetDefaultColor(ImageGear.Formats.PDF.ImGearPDFBasDict pAnnotation, ImageGear.ART.XML.ImGearARTXMLrgb fillColor)
        {
            if (fillColor is null)
                return;
            var pValue = new ImageGear.Formats.PDF.ImGearPDFBasArray(document, false, 3);
            pValue.PutFixed(0, false, ImageGear.Formats.PDF.ImGearPDF.DoubleToFixed(fillColor.Red / 255.0));
            pValue.PutFixed(1, false, ImageGear.Formats.PDF.ImGearPDF.DoubleToFixed(fillColor.Green / 255.0));
            pValue.PutFixed(2, false, ImageGear.Formats.PDF.ImGearPDF.DoubleToFixed(fillColor.Blue / 255.0));
            pAnnotation.Put(new ImageGear.Formats.PDF.ImGearPDFAtom(LID.B(1471)), pValue);
            pValue.Dispose();
        }

        /// <summary>
        /// Reads width and dash pattern from the border-style dictionary into borderProp, inverting
        /// PutBorderStyle and GetDashPattern. A width of 0 also clears the colour, so
        /// AppendStrokeStyle and PutBorderStyle then treat the border as absent. Dash arrays of 2,
        /// 4 or 6 entries are matched against GetDashPattern's patterns after truncating each value
        /// to int; an unmatched pattern leaves Style unchanged.
        /// </summary>
        private void ReadBorderStyle(ImageGear.Formats.PDF.ImGearPDFBasDict pAnnotation, ImageGear.ART.XML.ImGearARTXMLline borderProp)
        {
            if (pAnnotation.Known(new ImageGear.Formats.PDF.ImGearPDFAtom(LID.B(1614))))
            {
                var pValue2 = pAnnotation.Get(new ImageGear.Formats.PDF.ImGearPDFAtom(LID.B(1614)));
                if (pValue2 is ImageGear.Formats.PDF.ImGearPDFBasDict)
                {
                    var pDict = (ImageGear.Formats.PDF.ImGearPDFBasDict)pValue2;
                    // width
                    if (pDict.Known(new ImageGear.Formats.PDF.ImGearPDFAtom(LID.B(1619))))
                    {
                        var pValue = pDict.Get(new ImageGear.Formats.PDF.ImGearPDFAtom(LID.B(1619)));
                        int width = 0;
                        if (pValue is ImageGear.Formats.PDF.ImGearPDFBasFixed)
                        {
                            // Fixed widths are rounded to an int, while integer widths are taken
                            // as they are.
                            width = ImageGear.Formats.PDF.ImGearPDF.FixedRoundToInt(((ImageGear.Formats.PDF.ImGearPDFBasFixed)pValue).Value);
                        }
                        else if (pValue is ImageGear.Formats.PDF.ImGearPDFBasInt)
                        {
                            width = ((ImageGear.Formats.PDF.ImGearPDFBasInt)pValue).Value;
                        }
                        if (width == 0)
                        {
                            borderProp.Color = null!;
                        }
                        borderProp.Width = width;
                        pValue.Dispose();
                    }
                    // dash pattern
                    if (pDict.Known(new ImageGear.Formats.PDF.ImGearPDFAtom(LID.B(1622))))
                    {
                        var pValueS = pDict.Get(new ImageGear.Formats.PDF.ImGearPDFAtom(LID.B(1622)));
                        if (((ImageGear.Formats.PDF.ImGearPDFBasName)pValueS).Value.String == LID.B(1492))
                        {
                            var pValueD = pDict.Get(new ImageGear.Formats.PDF.ImGearPDFAtom(LID.B(1492)));
                            ImageGear.Formats.PDF.ImGearPDFBasArray arrayDs = (ImageGear.Formats.PDF.ImGearPDFBasArray)pValueD;
                            // Each recognised array here is the exact output of GetDashPattern for
                            // the style number assigned, so the two tables must change together.
                            if (arrayDs.Length == 2)
                            {
                                int a = (int)ImageGear.Formats.PDF.ImGearPDF.FixedToDouble(((ImageGear.Formats.PDF.ImGearPDFBasFixed)arrayDs.Get(0)).Value);
                                int b = (int)ImageGear.Formats.PDF.ImGearPDF.FixedToDouble(((ImageGear.Formats.PDF.ImGearPDFBasFixed)arrayDs.Get(1)).Value);
                                if (a == 3 && b == 1)
                                {
                                    borderProp.Style = 1;
                                }
                                else if (a == 1 && b == 1)
                                {
                                    borderProp.Style = 2;
                                }
                                else if (a == 2 && b == 2)
                                {
                                    borderProp.Style = 5;
                                }
                                else if (a == 3 && b == 3)
                                {
                                    borderProp.Style = 6;
                                }
                                else if (a == 4 && b == 4)
                                {
                                    borderProp.Style = 7;
                                }
                            }
                            else if (arrayDs.Length == 4)
                            {
                                int a = (int)ImageGear.Formats.PDF.ImGearPDF.FixedToDouble(((ImageGear.Formats.PDF.ImGearPDFBasFixed)arrayDs.Get(0)).Value);
                                int b = (int)ImageGear.Formats.PDF.ImGearPDF.FixedToDouble(((ImageGear.Formats.PDF.ImGearPDFBasFixed)arrayDs.Get(1)).Value);
                                int c = (int)ImageGear.Formats.PDF.ImGearPDF.FixedToDouble(((ImageGear.Formats.PDF.ImGearPDFBasFixed)arrayDs.Get(2)).Value);
                                int d = (int)ImageGear.Formats.PDF.ImGearPDF.FixedToDouble(((ImageGear.Formats.PDF.ImGearPDFBasFixed)arrayDs.Get(3)).Value);
                                if (a == 3 && b == 1 && c == 1 && d == 1)
                                {
                                    borderProp.Style = 3;
                                }
                                else if (a == 4 && b == 3 && c == 2 && d == 3)
                                {
                                    borderProp.Style = 8;
                                }
                                else if (a == 4 && b == 3 && c == 16 && d == 3)
                                {
                                    borderProp.Style = 9;
                                }
                                else if (a == 8 && b == 4 && c == 4 && d == 4)
                                {
                                    borderProp.Style = 10;
                                }
                            }
                            else if (arrayDs.Length == 6)
                            {
                                int a = (int)ImageGear.Formats.PDF.ImGearPDF.FixedToDouble(((ImageGear.Formats.PDF.ImGearPDFBasFixed)arrayDs.Get(0)).Value);
                                int b = (int)ImageGear.Formats.PDF.ImGearPDF.FixedToDouble(((ImageGear.Formats.PDF.ImGearPDFBasFixed)arrayDs.Get(1)).Value);
                                int c = (int)ImageGear.Formats.PDF.ImGearPDF.FixedToDouble(((ImageGear.Formats.PDF.ImGearPDFBasFixed)arrayDs.Get(2)).Value);
                                int d = (int)ImageGear.Formats.PDF.ImGearPDF.FixedToDouble(((ImageGear.Formats.PDF.ImGearPDFBasFixed)arrayDs.Get(3)).Value);
                                int e = (int)ImageGear.Formats.PDF.ImGearPDF.FixedToDouble(((ImageGear.Formats.PDF.ImGearPDFBasFixed)arrayDs.Get(4)).Value);
                                int f = (int)ImageGear.Formats.PDF.ImGearPDF.FixedToDouble(((ImageGear.Formats.PDF.ImGearPDFBasFixed)arrayDs.Get(5)).Value);
                                if (a == 3 && b == 1 && c == 1 && d == 1 && e == 1 && f == 1)
                                {
                                    borderProp.Style = 4;
                                }
                            }
                            pValueD.Dispose();
                        }
                        pValueS.Dispose();
                    }
                }
                pValue2.Dispose();
            }
        }

        /// <summary>
        /// When a colour entry exists, it becomes the border colour with style 0 and width 1 as
        /// defaults, which ReadBorderStyle may then override. Without a colour entry, Color stays
        /// unset and Width keeps the ImGearARTXMLline default unless the style dictionary supplies
        /// one.
        /// </summary>
        private ImageGear.ART.XML.ImGearARTXMLline GetBorder(ImageGear.Formats.PDF.ImGearPDFBasDict pAnnotation)
        {
            var borderProp = new ImageGear.ART.XML.ImGearARTXMLline();
            if (pAnnotation.Known(new ImageGear.Formats.PDF.ImGearPDFAtom(LID.B(1471))))
            {
                var pValue = pAnnotation.Get(new ImageGear.Formats.PDF.ImGearPDFAtom(LID.B(1471)));
                borderProp.Color = new ImageGear.ART.XML.ImGearARTXMLrgb();
                borderProp.Color.Red = (byte)(255 * GetComponent((ImageGear.Formats.PDF.ImGearPDFBasArray)pValue, 0));
                borderProp.Color.Green = (byte)(255 * GetComponent((ImageGear.Formats.PDF.ImGearPDFBasArray)pValue, 1));
                borderProp.Color.Blue = (byte)(255 * GetComponent((ImageGear.Formats.PDF.ImGearPDFBasArray)pValue, 2));
                borderProp.Color.Reserved = 0;
                borderProp.Style = 0;
                borderProp.Width = 1;
                pValue.Dispose();
            }

            ReadBorderStyle(pAnnotation, borderProp);

            return borderProp;
        }

        /// <summary>
        /// Parses the text border colour from a string entry. Two tokens are removed, the rest is
        /// split on spaces, and the three tokens before each LID.B(1633) are read as red, green and
        /// blue fractions multiplied by 255. Style 0 and width 1 are defaults before
        /// ReadBorderStyle runs.
        /// </summary>
        private ImageGear.ART.XML.ImGearARTXMLline GetTextBorder(ImageGear.Formats.PDF.ImGearPDFBasDict pAnnotation)
        {
            var borderProp = new ImageGear.ART.XML.ImGearARTXMLline();
            if (pAnnotation.Known(new ImageGear.Formats.PDF.ImGearPDFAtom(LID.B(1625))))
            {
                var pValue = pAnnotation.Get(new ImageGear.Formats.PDF.ImGearPDFAtom(LID.B(1625)));
                ImageGear.Formats.PDF.ImGearPDFBasString arrayDA = (ImageGear.Formats.PDF.ImGearPDFBasString)pValue;

                string str1 = arrayDA.Value.Replace(LID.B(1066), "").Replace(LID.B(1630), "");
                var arrayAttribute = str1.Split(' ');

                borderProp.Color = new ImageGear.ART.XML.ImGearARTXMLrgb();
                borderProp.Style = 0;
                borderProp.Width = 1;

                for (int i = 0; i < arrayAttribute.Length; i++)
                {
                    if (arrayAttribute[i] == LID.B(1633))
                    {
                        borderProp.Color.Red = (byte)(255 * double.Parse(arrayAttribute[i - 3]));
                        borderProp.Color.Green = (byte)(255 * double.Parse(arrayAttribute[i - 2]));
                        borderProp.Color.Blue = (byte)(255 * double.Parse(arrayAttribute[i - 1]));
                        borderProp.Color.Reserved = 0;
                    }
                }
                pValue.Dispose();
            }
            ReadBorderStyle(pAnnotation, borderProp);

            return borderProp;
        }

#nullable disable
        /// <summary>
        /// Maps style numbers 1–10 to on/off dash lengths. Style 0 and any other number return
        /// null, which the writers treat as a solid line. ReadBorderStyle recognises exactly these
        /// arrays.
        /// </summary>
        private float[] GetDashPattern(int nStyle)
        {
            float[] m_fStyle = null;
            switch (nStyle)
            {
                case 1://3 on 1 off
                    m_fStyle = new float[2];
                    m_fStyle[0] = 3;
                    m_fStyle[1] = 1;
                    break;
                case 2://1 on 1 off
                    m_fStyle = new float[2];
                    m_fStyle[0] = 1;
                    m_fStyle[1] = 1;
                    break;
                case 3://3 on 1,1 on 1 off
                    m_fStyle = new float[4];
                    m_fStyle[0] = 3;
                    m_fStyle[1] = 1;
                    m_fStyle[2] = 1;
                    m_fStyle[3] = 1;
                    break;
                case 4://3 on 1,1 on 1,1 on 1 off
                    m_fStyle = new float[6];
                    m_fStyle[0] = 3;
                    m_fStyle[1] = 1;
                    m_fStyle[2] = 1;
                    m_fStyle[3] = 1;
                    m_fStyle[4] = 1;
                    m_fStyle[5] = 1;
                    break;
                case 5://2 on 2 off
                    m_fStyle = new float[2];
                    m_fStyle[0] = 2;
                    m_fStyle[1] = 2;
                    break;
                case 6://3 on 3 off
                    m_fStyle = new float[2];
                    m_fStyle[0] = 3;
                    m_fStyle[1] = 3;
                    break;
                case 7://4 on 4 off
                    m_fStyle = new float[2];
                    m_fStyle[0] = 4;
                    m_fStyle[1] = 4;
                    break;
                case 8://4 on 3 off,2 on 3 off
                    m_fStyle = new float[4];
                    m_fStyle[0] = 4;
                    m_fStyle[1] = 3;
                    m_fStyle[2] = 2;
                    m_fStyle[3] = 3;
                    break;
                case 9://4 on 3 off,16 on 3 off
                    m_fStyle = new float[4];
                    m_fStyle[0] = 4;
                    m_fStyle[1] = 3;
                    m_fStyle[2] = 16;
                    m_fStyle[3] = 3;
                    break;
                case 10://8 on 4 off,4 on 4 off
                    m_fStyle = new float[4];
                    m_fStyle[0] = 8;
                    m_fStyle[1] = 4;
                    m_fStyle[2] = 4;
                    m_fStyle[3] = 4;
                    break;
            }
            return m_fStyle;
        }

        /// <summary>
        /// Writes the border-style dictionary only when there is something to put in it. The width
        /// is 0 when the border or its colour is missing, and the actual value when it is not 1;
        /// dashed styles add the dash name and array. A visible, width-1, solid border writes
        /// nothing, which GetBorder reads back as width 1, style 0.
        /// </summary>
        private void PutBorderStyle(ImageGear.Formats.PDF.ImGearPDFBasDict pAnnotation, ImageGear.ART.XML.ImGearARTXMLline borderProp)
        {
            ImageGear.Formats.PDF.ImGearPDFBasDict pValue2 = null;
            if (borderProp == null)
            {
                pValue2 = new ImageGear.Formats.PDF.ImGearPDFBasDict(document, false, 1);
                pValue2.PutFixed(new ImageGear.Formats.PDF.ImGearPDFAtom(LID.B(1619)), false, ImageGear.Formats.PDF.ImGearPDF.IntToFixed(0));
                pAnnotation.Put(new ImageGear.Formats.PDF.ImGearPDFAtom(LID.B(1614)), pValue2);
                pValue2.Dispose();
                return;
            }
            if (borderProp.Color is null)
            {
                if (pValue2 is null)
                {
                    pValue2 = new ImageGear.Formats.PDF.ImGearPDFBasDict(document, false, 1);
                }
                pValue2.PutFixed(new ImageGear.Formats.PDF.ImGearPDFAtom(LID.B(1619)), false, ImageGear.Formats.PDF.ImGearPDF.IntToFixed(0));
            }
            else if (borderProp.Width != 1)
            {
                if (pValue2 is null)
                {
                    pValue2 = new ImageGear.Formats.PDF.ImGearPDFBasDict(document, false, 1);
                }
                pValue2.PutFixed(new ImageGear.Formats.PDF.ImGearPDFAtom(LID.B(1619)), false, ImageGear.Formats.PDF.ImGearPDF.IntToFixed(borderProp.Width));
            }

            float[] borderStyle = GetDashPattern(borderProp.Style);
            if (borderStyle is not null)
            {
                if (pValue2 is null)
                {
                    pValue2 = new ImageGear.Formats.PDF.ImGearPDFBasDict(document, false, 1);
                }
                var pValue3 = new ImageGear.Formats.PDF.ImGearPDFBasName(document, false, new ImageGear.Formats.PDF.ImGearPDFAtom(LID.B(1492)));
                pValue2.Put(new ImageGear.Formats.PDF.ImGearPDFAtom(LID.B(1622)), pValue3);
                pValue3.Dispose();

                var pArrayValue = new ImageGear.Formats.PDF.ImGearPDFBasArray(document, false, (uint)borderStyle.Length);
                for (int i = 0; i < borderStyle.Length; i++)
                {
                    pArrayValue.PutFixed(i, false, ImageGear.Formats.PDF.ImGearPDF.DoubleToFixed(borderStyle[i]));
                }
                pValue2.Put(new ImageGear.Formats.PDF.ImGearPDFAtom(LID.B(1492)), pArrayValue);
                pArrayValue.Dispose();
            }
            if (pValue2 is not null)
            {
                pAnnotation.Put(new ImageGear.Formats.PDF.ImGearPDFAtom(LID.B(1614)), pValue2);
                pValue2.Dispose();
            }
        }

        /// <summary>
        /// A null border becomes a default colour object with width 0. Its colour is then written
        /// from that object's default components, and the style dictionary records width 0.
        /// </summary>
        private void SetBorder(ImageGear.Formats.PDF.ImGearPDFBasDict pAnnotation, ImageGear.ART.XML.ImGearARTXMLline borderProp)
        {
            if (borderProp == null)
            {
                borderProp = new ImageGear.ART.XML.ImGearARTXMLline();
                borderProp.Color = new ImageGear.ART.XML.ImGearARTXMLrgb();
                borderProp.Width = 0;
            }
            if (borderProp.Color is not null)
            {
                var pValue = new ImageGear.Formats.PDF.ImGearPDFBasArray(document, false, 3);
                pValue.PutFixed(0, false, ImageGear.Formats.PDF.ImGearPDF.DoubleToFixed(borderProp.Color.Red / 255.0));
                pValue.PutFixed(1, false, ImageGear.Formats.PDF.ImGearPDF.DoubleToFixed(borderProp.Color.Green / 255.0));
                pValue.PutFixed(2, false, ImageGear.Formats.PDF.ImGearPDF.DoubleToFixed(borderProp.Color.Blue / 255.0));
                pAnnotation.Put(new ImageGear.Formats.PDF.ImGearPDFAtom(LID.B(1471)), pValue);
                pValue.Dispose();
            }

            PutBorderStyle(pAnnotation, borderProp);
        }

        /// <summary>
        /// Writes the border colour as a string formatted by LID.B(1638), the form GetTextBorder
        /// parses, then the width and dash through PutBorderStyle.
        /// </summary>
        private void SetTextBorder(ImageGear.Formats.PDF.ImGearPDFBasDict pAnnotation, ImageGear.ART.XML.ImGearARTXMLline borderProp)
        {
            if (borderProp == null)
            {
                borderProp = new ImageGear.ART.XML.ImGearARTXMLline();
                borderProp.Color = new ImageGear.ART.XML.ImGearARTXMLrgb();
                borderProp.Width = 0;
            }
            if (borderProp is not null)
            {
                if (borderProp.Color is not null)
                {
                    var pValue = new ImageGear.Formats.PDF.ImGearPDFBasString(document, false, System.String.Format(LID.B(1638), borderProp.Color.Red / 255.0, borderProp.Color.Green / 255.0, borderProp.Color.Blue / 255.0));
                    pAnnotation.Put(new ImageGear.Formats.PDF.ImGearPDFAtom(LID.B(1625)), pValue);
                    pValue.Dispose();
                }
            }

            PutBorderStyle(pAnnotation, borderProp);
        }

        /// <summary>
        /// Starts from the annotation rectangle and shrinks it by the four inner differences when
        /// that array is present: left and bottom are added, right and top subtracted, as fixed or
        /// integer values. The result is then made relative to page_mb's left and top. A rectangle
        /// spanning 100..300 by 500..600, with left 0, top 792 and no differences, gives X 100, Y
        /// 192, width 200, height 100.
        /// </summary>
        private ImageGear.ART.XML.ImGearARTXMLrect GetBounds(HID pAnnotation, ImageGear.Formats.PDF.ImGearPDFBasDict pAttributeDict, ImageGear.Formats.PDF.ImGearPDFFixedRect page_mb)
        {
            var artBounds = new ImageGear.ART.XML.ImGearARTXMLrect();
            var annotationRect = pAnnotation.VAB;
            if (pAttributeDict.Known(new ImageGear.Formats.PDF.ImGearPDFAtom(LID.B(1693))))
            {
                var pValue = pAttributeDict.Get(new ImageGear.Formats.PDF.ImGearPDFAtom(LID.B(1693)));
                ImageGear.Formats.PDF.ImGearPDFBasArray array = (ImageGear.Formats.PDF.ImGearPDFBasArray)pValue;
                if (array.Get(0).Type == ImageGear.Formats.PDF.ImGearPDFBasicType.FIXED)
                {
                    annotationRect.Left += ((ImageGear.Formats.PDF.ImGearPDFBasFixed)array.Get(0)).Value;
                    annotationRect.Bottom += ((ImageGear.Formats.PDF.ImGearPDFBasFixed)array.Get(1)).Value;
                    annotationRect.Right -= ((ImageGear.Formats.PDF.ImGearPDFBasFixed)array.Get(2)).Value;
                    annotationRect.Top -= ((ImageGear.Formats.PDF.ImGearPDFBasFixed)array.Get(3)).Value;
                }
                else if (array.Get(0).Type == ImageGear.Formats.PDF.ImGearPDFBasicType.INTEGER)
                {
                    annotationRect.Left += INT2FIXED(array, 0);
                    annotationRect.Bottom += INT2FIXED(array, 1);
                    annotationRect.Right -= INT2FIXED(array, 2);
                    annotationRect.Top -= INT2FIXED(array, 3);
                }
                pValue.Dispose();
            }
            artBounds.X = ImageGear.Formats.PDF.ImGearPDF.FixedRoundToInt(annotationRect.Left - page_mb.Left);
            artBounds.Y = ImageGear.Formats.PDF.ImGearPDF.FixedRoundToInt(page_mb.Top - annotationRect.Top);
            artBounds.Width = ImageGear.Formats.PDF.ImGearPDF.FixedRoundToInt(annotationRect.Right - annotationRect.Left);
            artBounds.Height = ImageGear.Formats.PDF.ImGearPDF.FixedRoundToInt(annotationRect.Top - annotationRect.Bottom);

            return artBounds;
        }

        /// <summary>
        /// Reads an integer array entry and converts it to fixed, so the integer branch in
        /// GetBounds can mix it with fixed rectangle values.
        /// </summary>
        private int INT2FIXED(ImageGear.Formats.PDF.ImGearPDFBasArray pBasArray, uint nIndex)
        {
            return (ImageGear.Formats.PDF.ImGearPDF.IntToFixed(((ImageGear.Formats.PDF.ImGearPDFBasInt)(pBasArray.Get(nIndex))).Value));
        }

        /// <summary>
        /// Uses only the first two points. One is added to each extent, so points (10, 20) and (30,
        /// 5) give X 10, Y 5, width 21, height 16, and a horizontal line is one unit high rather
        /// than zero.
        /// </summary>
        private ImageGear.ART.XML.ImGearARTXMLrect GetLineBounds(ImageGear.ART.XML.ImGearARTXMLpoint[] artPoints)
        {
            var artBounds = new ImageGear.ART.XML.ImGearARTXMLrect();
            artBounds.X = System.Math.Min(artPoints[0].X, artPoints[1].X);
            artBounds.Y = System.Math.Min(artPoints[0].Y, artPoints[1].Y);
            artBounds.Width = System.Math.Abs(artPoints[1].X - artPoints[0].X) + 1;
            artBounds.Height = System.Math.Abs(artPoints[1].Y - artPoints[0].Y) + 1;

            return artBounds;
        }

        /// <summary>
        /// Starts with a zero-size rectangle at the first point and joins every point into it.
        /// </summary>
        private ImageGear.ART.XML.ImGearARTXMLrect GetPolyBounds(ImageGear.ART.XML.ImGearARTXMLpoint[] artPoints)
        {
            var rectTemp = new ImageGear.Core.ImGearRectangle(artPoints[0].X, artPoints[0].Y, 0, 0);
            for (int i = 0; i < artPoints.Length; i++)
            {
                rectTemp.Join(new ImageGear.Core.ImGearPoint(artPoints[i].X, artPoints[i].Y));
            }

            var artBounds = new ImageGear.ART.XML.ImGearARTXMLrect();
            artBounds.X = rectTemp.Left;
            artBounds.Y = rectTemp.Top;
            artBounds.Width = rectTemp.Width;
            artBounds.Height = rectTemp.Height;

            return artBounds;
        }

        /// <summary>
        /// Reads the callout points measured from rectNormal's left and top, with Y down, and keeps
        /// only the first one, stored as an offset from the mark's bounds. Returns null when the
        /// key is absent.
        /// </summary>
        private ImageGear.ART.XML.ImGearARTXMLcallout GetCallout(ImageGear.Formats.PDF.ImGearPDFBasDict pAnnotation, ImageGear.Formats.PDF.ImGearPDFFixedRect rectNormal, ImageGear.ART.XML.ImGearARTXMLrect artBounds)
        {
            ImageGear.ART.XML.ImGearARTXMLcallout artCallout = null!;
            if (pAnnotation.Known(new ImageGear.Formats.PDF.ImGearPDFAtom(LID.B(1698))))
            {
                artCallout = new ImageGear.ART.XML.ImGearARTXMLcallout();
                var pValue = pAnnotation.Get(new ImageGear.Formats.PDF.ImGearPDFAtom(LID.B(1698)));
                ImageGear.Formats.PDF.ImGearPDFBasArray array = (ImageGear.Formats.PDF.ImGearPDFBasArray)pValue;
                ImageGear.ART.XML.ImGearARTXMLpoint[] pPoints = new ImageGear.ART.XML.ImGearARTXMLpoint[array.Length / 2];
                for (uint i = 0; i < pPoints.Length; i++)
                {
                    pPoints[i] = new ImageGear.ART.XML.ImGearARTXMLpoint();
                    pPoints[i].X = ImageGear.Formats.PDF.ImGearPDF.FixedRoundToInt(((ImageGear.Formats.PDF.ImGearPDFBasFixed)array.Get(i * 2)).Value - rectNormal.Left);
                    pPoints[i].Y = ImageGear.Formats.PDF.ImGearPDF.FixedRoundToInt(rectNormal.Top - ((ImageGear.Formats.PDF.ImGearPDFBasFixed)array.Get(i * 2 + 1)).Value);
                }
                pValue.Dispose();

                artCallout.Type = 0;
                artCallout.X = pPoints[0].X - artBounds.X;
                artCallout.Y = pPoints[0].Y - artBounds.Y;
            }

            return artCallout;
        }

        /// <summary>
        /// Inverse of GetCallout. It writes one point at bounds plus offset, mapped like
        /// ToPdfRect's corners: crop left plus X, crop right or top minus Y depending on rotation,
        /// then RotatePoint within the media box.
        /// </summary>
        private void SetCallout(ImageGear.Formats.PDF.ImGearPDFBasDict pAnnotation, ImageGear.ART.XML.ImGearARTXMLcallout artCallout, int orientation, ImageGear.ART.XML.ImGearARTXMLrect artBounds)
        {
            if (artCallout is null)
                return;

            var pointOrient = RotationHelper.Subtract(KE, RotationHelper.ToRotation(orientation, true));

            ImageGear.ART.XML.ImGearARTXMLpoint[] pPoints = null;
            if (pPoints is null)
            {
                pPoints = new ImageGear.ART.XML.ImGearARTXMLpoint[1];
                pPoints[0] = new ImageGear.ART.XML.ImGearARTXMLpoint();
                pPoints[0].X = artBounds.X + artCallout.X;
                pPoints[0].Y = artBounds.Y + artCallout.Y;
            }

            var pValue = new ImageGear.Formats.PDF.ImGearPDFBasArray(document, false, (uint)(pPoints.Length * 2));
            for (int i = 0; i < pPoints.Length; i++)
            {
                var HeightWidth = new ImageGear.Formats.PDF.ImGearPDFFixedPoint();
                HeightWidth.H = NE.Left + ImageGear.Formats.PDF.ImGearPDF.IntToFixed(pPoints[i].X);
                if (pointOrient == CID.B || pointOrient == CID.D)
                {
                    HeightWidth.V = NE.Right - ImageGear.Formats.PDF.ImGearPDF.IntToFixed(pPoints[i].Y);
                }
                else
                {
                    HeightWidth.V = NE.Top - ImageGear.Formats.PDF.ImGearPDF.IntToFixed(pPoints[i].Y);
                }
                HeightWidth = RotationHelper.RotatePoint(HeightWidth, pointOrient, QE);
                pValue.PutFixed(i * 2, false, HeightWidth.H);
                pValue.PutFixed(i * 2 + 1, false, HeightWidth.V);
            }
            pAnnotation.Put(new ImageGear.Formats.PDF.ImGearPDFAtom(LID.B(1698)), pValue);
            pValue.Dispose();
        }

        /// <summary>
        /// Reads four fixed values as start and end points, measured from the given rectangle's
        /// left and top with Y down. The parameter named NE shadows the crop-box property inside
        /// this method.
        /// </summary>
        private ImageGear.ART.XML.ImGearARTXMLpoint[] GetLinePoints(ImageGear.Formats.PDF.ImGearPDFBasDict pAnnotation, ImageGear.Formats.PDF.ImGearPDFFixedRect NE)
        {
            var artPoints = new ImageGear.ART.XML.ImGearARTXMLpoint[2];
            var pValue = pAnnotation.Get(new ImageGear.Formats.PDF.ImGearPDFAtom(LID.B(1489)));
            ImageGear.Formats.PDF.ImGearPDFBasArray array = (ImageGear.Formats.PDF.ImGearPDFBasArray)pValue;
            artPoints[0] = new ImageGear.ART.XML.ImGearARTXMLpoint();
            artPoints[0].X = ImageGear.Formats.PDF.ImGearPDF.FixedRoundToInt(((ImageGear.Formats.PDF.ImGearPDFBasFixed)array.Get(0)).Value - NE.Left);
            artPoints[0].Y = ImageGear.Formats.PDF.ImGearPDF.FixedRoundToInt(NE.Top - ((ImageGear.Formats.PDF.ImGearPDFBasFixed)array.Get(1)).Value);
            artPoints[1] = new ImageGear.ART.XML.ImGearARTXMLpoint();
            artPoints[1].X = ImageGear.Formats.PDF.ImGearPDF.FixedRoundToInt(((ImageGear.Formats.PDF.ImGearPDFBasFixed)array.Get(2)).Value - NE.Left);
            artPoints[1].Y = ImageGear.Formats.PDF.ImGearPDF.FixedRoundToInt(NE.Top - ((ImageGear.Formats.PDF.ImGearPDFBasFixed)array.Get(3)).Value);
            pValue.Dispose();
            return artPoints;
        }

        /// <summary>
        /// Inverse of GetLinePoints. It writes the two points in PDF space using the same
        /// rotation-dependent origin and RotatePoint step as ToPdfRect.
        /// </summary>
        private void SetLinePoints(ImageGear.Formats.PDF.ImGearPDFBasDict pAnnotation, ImageGear.ART.XML.ImGearARTXMLpoint[] artPoints, int orientation)
        {
            if (artPoints is null)
                return;
            var pointOrient = RotationHelper.Subtract(KE, RotationHelper.ToRotation(orientation, true));
            var LeftTop = new ImageGear.Formats.PDF.ImGearPDFFixedPoint();
            var HeightWidth = new ImageGear.Formats.PDF.ImGearPDFFixedPoint();
            LeftTop.H = NE.Left + ImageGear.Formats.PDF.ImGearPDF.IntToFixed(artPoints[0].X);
            HeightWidth.H = NE.Left + ImageGear.Formats.PDF.ImGearPDF.IntToFixed(artPoints[1].X);
            if (pointOrient == CID.B || pointOrient == CID.D)
            {
                LeftTop.V = NE.Right - ImageGear.Formats.PDF.ImGearPDF.IntToFixed(artPoints[0].Y);
                HeightWidth.V = NE.Right - ImageGear.Formats.PDF.ImGearPDF.IntToFixed(artPoints[1].Y);
            }
            else
            {
                LeftTop.V = NE.Top - ImageGear.Formats.PDF.ImGearPDF.IntToFixed(artPoints[0].Y);
                HeightWidth.V = NE.Top - ImageGear.Formats.PDF.ImGearPDF.IntToFixed(artPoints[1].Y);
            }
            LeftTop = RotationHelper.RotatePoint(LeftTop, pointOrient, QE);
            HeightWidth = RotationHelper.RotatePoint(HeightWidth, pointOrient, QE);


            var pValue = new ImageGear.Formats.PDF.ImGearPDFBasArray(document, false, 4);
            pValue.PutFixed(0, false, LeftTop.H);
            pValue.PutFixed(1, false, LeftTop.V);
            pValue.PutFixed(2, false, HeightWidth.H);
            pValue.PutFixed(3, false, HeightWidth.V);
            pAnnotation.Put(new ImageGear.Formats.PDF.ImGearPDFAtom(LID.B(1489)), pValue);
            pValue.Dispose();
        }

        /// <summary>
        /// Writes every point as an interleaved H, V pair in PDF space, mapped the same way as
        /// SetLinePoints.
        /// </summary>
        private void SetVertices(ImageGear.Formats.PDF.ImGearPDFBasDict pAnnotation, ImageGear.ART.XML.ImGearARTXMLpoint[] artPoints, int orientation)
        {
            if (artPoints is null)
                return;

            var pointOrient = RotationHelper.Subtract(KE, RotationHelper.ToRotation(orientation, true));
            var pValue = new ImageGear.Formats.PDF.ImGearPDFBasArray(document, false, (uint)(artPoints.Length * 2));
            for (int i = 0; i < artPoints.Length; i++)
            {
                var HeightWidth = new ImageGear.Formats.PDF.ImGearPDFFixedPoint();
                HeightWidth.H = NE.Left + ImageGear.Formats.PDF.ImGearPDF.IntToFixed(artPoints[i].X);
                if (pointOrient == CID.B || pointOrient == CID.D)
                {
                    HeightWidth.V = NE.Right - ImageGear.Formats.PDF.ImGearPDF.IntToFixed(artPoints[i].Y);
                }
                else
                {
                    HeightWidth.V = NE.Top - ImageGear.Formats.PDF.ImGearPDF.IntToFixed(artPoints[i].Y);
                }
                HeightWidth = RotationHelper.RotatePoint(HeightWidth, pointOrient, QE);
                pValue.PutFixed(i * 2, false, HeightWidth.H);
                pValue.PutFixed(i * 2 + 1, false, HeightWidth.V);
            }
            pAnnotation.Put(new ImageGear.Formats.PDF.ImGearPDFAtom(LID.B(1703)), pValue);
            pValue.Dispose();
        }

        /// <summary>
        /// The point count is Length / 2, so an odd trailing value is ignored. Coordinates are
        /// measured from the given rectangle's left and top, with Y down.
        /// </summary>
        private ImageGear.ART.XML.ImGearARTXMLpoint[] GetVertices(ImageGear.Formats.PDF.ImGearPDFBasDict pAnnotation, ImageGear.Formats.PDF.ImGearPDFFixedRect NE)
        {
            var pValue = pAnnotation.Get(new ImageGear.Formats.PDF.ImGearPDFAtom(LID.B(1703)));
            ImageGear.Formats.PDF.ImGearPDFBasArray array = (ImageGear.Formats.PDF.ImGearPDFBasArray)pValue;
            ImageGear.ART.XML.ImGearARTXMLpoint[] artPoints = new ImageGear.ART.XML.ImGearARTXMLpoint[array.Length / 2];
            for (uint i = 0; i < artPoints.Length; i++)
            {
                artPoints[i] = new ImageGear.ART.XML.ImGearARTXMLpoint();
                artPoints[i].X = ImageGear.Formats.PDF.ImGearPDF.FixedRoundToInt(((ImageGear.Formats.PDF.ImGearPDFBasFixed)array.Get(i * 2)).Value - NE.Left);
                artPoints[i].Y = ImageGear.Formats.PDF.ImGearPDF.FixedRoundToInt(NE.Top - ((ImageGear.Formats.PDF.ImGearPDFBasFixed)array.Get(i * 2 + 1)).Value);
            }

            pValue.Dispose();
            return artPoints;
        }

        /// <summary>
        /// Angle comes from ArrowAngle and length is nine times the border width, so width 2 gives
        /// 18. The name at position head (0 for start, 1 for end) in the endings array selects type
        /// 0, 1 or 4; any other name keeps the default Type.
        /// </summary>
        private ImageGear.ART.XML.ImGearARTXMLhead GetLineHead(ImageGear.Formats.PDF.ImGearPDFBasDict pAnnotation, uint head, int width)
        {
            var artHead = new ImageGear.ART.XML.ImGearARTXMLhead();
            artHead.Angle = ArrowAngle;
            artHead.Length = width * 9;
            if (pAnnotation.Known(new ImageGear.Formats.PDF.ImGearPDFAtom(LID.B(1720))))
            {
                var pValue = pAnnotation.Get(new ImageGear.Formats.PDF.ImGearPDFAtom(LID.B(1720)));
                ImageGear.Formats.PDF.ImGearPDFBasArray array = (ImageGear.Formats.PDF.ImGearPDFBasArray)pValue;
                string headName = ((ImageGear.Formats.PDF.ImGearPDFBasName)array.Get(head)).Value.String;
                if (headName == LID.B(1319))
                {
                    artHead.Type = 0;
                }
                else if (headName == LID.B(1338))
                {
                    artHead.Type = 1;
                }
                else if (headName == LID.B(1310))
                {
                    artHead.Type = 4;
                }
                pValue.Dispose();
            }

            return artHead;
        }

        /// <summary>
        /// Types 0 and 3 share one name, 1 and 2 share another, and null or any other type gives
        /// LID.B(1310), the name AppendLineHead and SetLineEndings treat as no head.
        /// </summary>
        private ImageGear.Formats.PDF.ImGearPDFAtom GetLineHeadName(ImageGear.ART.XML.ImGearARTXMLhead xmlHead)
        {
            if (xmlHead is null)
                return new ImageGear.Formats.PDF.ImGearPDFAtom(LID.B(1310));

            switch (xmlHead.Type)
            {
                case 0:
                    return new ImageGear.Formats.PDF.ImGearPDFAtom(LID.B(1319));
                case 1:
                    return new ImageGear.Formats.PDF.ImGearPDFAtom(LID.B(1338));

                case 2:
                    return (new ImageGear.Formats.PDF.ImGearPDFAtom(LID.B(1338)));
                case 3:
                    return (new ImageGear.Formats.PDF.ImGearPDFAtom(LID.B(1319)));

            }
            return new ImageGear.Formats.PDF.ImGearPDFAtom(LID.B(1310));
        }

        /// <summary>
        /// Writes the endings array only when at least one end has a head, so two plain ends leave
        /// the key absent.
        /// </summary>
        private void SetLineEndings(ImageGear.Formats.PDF.ImGearPDFBasDict pAnnotation, ImageGear.ART.XML.ImGearARTXMLhead startHead, ImageGear.ART.XML.ImGearARTXMLhead endHead)
        {
            var pNameStart = GetLineHeadName(startHead);
            var pNameEnd = GetLineHeadName(endHead);
            if (pNameStart.String != LID.B(1310) || pNameEnd.String != LID.B(1310))
            {
                var pValue = new ImageGear.Formats.PDF.ImGearPDFBasArray(document, false, 2);
                pValue.PutName(0, false, pNameStart);
                pValue.PutName(1, false, pNameEnd);
                pAnnotation.Put(new ImageGear.Formats.PDF.ImGearPDFAtom(LID.B(1720)), pValue);
                pValue.Dispose();
            }
        }

        /// <summary>
        /// Parses the rich-text entry into runs of uniformly formatted text. artListTemp acts as a
        /// stack of the runs currently open, one per nested element, and artList collects the
        /// output. Without the rich-text key, the result is a single default run holding the
        /// Contents string.
        /// </summary>
        private System.Collections.ArrayList ReadRichText(ImageGear.Formats.PDF.ImGearPDFBasDict pAnnotationDict)
        {
            var artList = new System.Collections.ArrayList();
            if (pAnnotationDict.Known(new ImageGear.Formats.PDF.ImGearPDFAtom(LID.B(1725))))	// Rich text
            {
                var pValue = pAnnotationDict.Get(new ImageGear.Formats.PDF.ImGearPDFAtom(LID.B(1725)));
                ImageGear.Formats.PDF.ImGearPDFBasString pString = (ImageGear.Formats.PDF.ImGearPDFBasString)pValue;
                var nameTable = new System.Xml.NameTable();
                var nsMgr = new System.Xml.XmlNamespaceManager(nameTable);
                var parserCxt = new System.Xml.XmlParserContext(null!, nsMgr, null!, System.Xml.XmlSpace.None, System.Text.Encoding.ASCII);
                var reader = new System.Xml.XmlTextReader(pString.Value, System.Xml.XmlNodeType.Element, parserCxt);
                // The resolver is set to null, so external resources referenced by the markup are
                // not fetched during parsing.
                reader.XmlResolver = null;
                var artListTemp = new System.Collections.ArrayList();
                TextRun pFontStream = null!;
                while ((reader.Read()))
                {
                    if (reader.IsStartElement())
                    {
                        string elementName = reader.Name;
                        if (elementName == LID.B(1730))
                        {
                            // This element starts a fresh run with the default font, holding the
                            // Contents string. The text nodes that follow replace that text.
                            TextRun fontStreamTag = new TextRun(GetContents(pAnnotationDict));
                            fontStreamTag.ApplyStyle(reader.GetAttribute(LID.B(1757)));
                            int cnt = artListTemp.Add(fontStreamTag);
                            pFontStream = fontStreamTag;
                        }
                        else if (elementName == LID.B(1739))
                        {
                            // Nested elements clone the innermost open run and then apply their
                            // own style. The clone copies font and colour, so changes do not leak
                            // back into the enclosing run.
                            TextRun fontStreamSpan = ((TextRun)(artListTemp[artListTemp.Count - 1])).Clone();
                            fontStreamSpan.ApplyStyle(reader.GetAttribute(LID.B(1757)));
                            int cnt2 = artListTemp.Add(fontStreamSpan);
                            pFontStream = fontStreamSpan;
                        }
                        else if (elementName == LID.B(1742))
                        {
                            TextRun fontStreamB = ((TextRun)(artListTemp[artListTemp.Count - 1])).Clone();
                            fontStreamB.Font.Style++;
                            artListTemp.Add(fontStreamB);
                            pFontStream = fontStreamB;
                        }
                        else if (elementName == LID.B(1745))
                        {
                            TextRun fontStreamI = ((TextRun)(artListTemp[artListTemp.Count - 1])).Clone();
                            fontStreamI.Font.Style += (int)System.Drawing.FontStyle.Italic;
                            artListTemp.Add(fontStreamI);
                            pFontStream = fontStreamI;
                        }
                        else if (elementName == LID.B(1748))
                        {
                            TextRun fontStreamP = ((TextRun)(artListTemp[artListTemp.Count - 1])).Clone();
                            fontStreamP.ApplyStyle(reader.GetAttribute(LID.B(1757)));
                            int cnt3 = artListTemp.Add(fontStreamP);
                            pFontStream = fontStreamP;
                        }
                    }
                    else if (reader.HasValue && artListTemp.Count > 0)
                    {
                        ((TextRun)artListTemp[artListTemp.Count - 1]).Text = (reader.Value);
                        // Text whose format matches the last output run is appended to that run
                        // instead of creating a new one.
                        if (artList.Count > 0)
                        {
                            TextRun pair1 = (TextRun)artList[artList.Count - 1];
                            if (pair1.HasSameFormat((TextRun)artListTemp[artListTemp.Count - 1]))
                            {
                                pair1.Text += (reader.Value);
                                continue;
                            }
                        }
                        int cnt5 = artList.Add(artListTemp[artListTemp.Count - 1]);
                    }
                    else
                    {
                        string elementName = reader.Name;
                        if (elementName == LID.B(1730) ||
                            elementName == LID.B(1739) ||
                            elementName == LID.B(1742) ||
                            elementName == LID.B(1745) ||
                            elementName == LID.B(1748))
                        {
                            // A closing tag of a known element pops the innermost open run.
                            artListTemp.RemoveAt(artListTemp.Count - 1);
                        }
                    }
                }
                reader.Close();
                // When no text node produced a run, the last run opened is returned so that its
                // style still reaches the caller.
                if (artList.Count == 0 && pFontStream is not null)
                {
                    int cnt1 = artList.Add(pFontStream);
                }
            }
            else
            {
                TextRun pair = new TextRun(GetContents(pAnnotationDict));
                int cnt = artList.Add(pair);
            }
            return artList;
        }

        /// <summary>
        /// Round-trips the text through the ASCII encoding. Characters outside ASCII become the
        /// encoding's replacement character, so 'é' comes back as '?'.
        /// </summary>
        private string ToAscii(string strText)
        {
            System.Text.Encoding korea = System.Text.Encoding.ASCII;
            System.Text.Encoding unicode = System.Text.Encoding.Unicode;
            byte[] unicodeBytes = unicode.GetBytes(strText);
            byte[] asciiBytes = System.Text.Encoding.Convert(unicode, korea, unicodeBytes);
            string strTextTemp = korea.GetString(asciiBytes);
            return strTextTemp;
        }

        /// <summary>
        /// Builds the rich-text string from fixed header strings, then one styled segment per run
        /// (GetStyle followed by the run's text), then closing strings. It is stored under the key
        /// ReadRichText reads. The method returns the plain text with line feeds turned into
        /// carriage returns, which callers store as Contents. GetStyle rescales raised and lowered
        /// runs in place.
        /// </summary>
        private string WriteRichText(ImageGear.Formats.PDF.ImGearPDFBasDict pStreamDict, System.Collections.ArrayList artList)
        {
            string strNote = "";
            string strRC = LID.B(1768);
            strRC += LID.B(1811);
            strRC += LID.B(1824);
            strRC += LID.B(1899);
            strRC += LID.B(2004);
            strRC += LID.B(2067);
            strRC += LID.B(2102);

            foreach (TextRun mypair in artList)
            {
                strRC += LID.B(2129);
                strRC += mypair.GetStyle();

                strRC += LID.B(2156);

                string rcTextTemp;
                rcTextTemp = mypair.Text.Replace(LID.B(2161), LID.B(2166));
                rcTextTemp = ToAscii(rcTextTemp);
                strRC += rcTextTemp.Replace(LID.B(2166), LID.B(2169));
                strNote += rcTextTemp.Replace('\n', '\r');
                strRC += LID.B(2180);

                // A run whose text ends with LID.B(2166) gets an extra string after its segment.
                if (mypair.Text.EndsWith(LID.B(2166)))
                {
                    strRC += LID.B(2195);
                }
            }
            strRC += LID.B(2230);
            strRC += LID.B(2239);

            var pValue = new ImageGear.Formats.PDF.ImGearPDFBasString(document, false, strRC);
            pStreamDict.Put(new ImageGear.Formats.PDF.ImGearPDFAtom(LID.B(1725)), pValue);
            pValue.Dispose();

            return strNote;
        }

        /// <summary>
        /// Uses a WinForms RichTextBox to apply each run's formatting to its text in turn. nSearch
        /// advances by the selected length, so repeated run text is matched at its next occurrence.
        /// Raised or lowered runs are shrunk to two thirds in place, which changes the run objects
        /// themselves.
        /// </summary>
        private string ToRtf(string str, System.Collections.ArrayList artList)
        {
            using var RTF = new System.Windows.Forms.RichTextBox();
            RTF.Text = str;
            int nSearch = 0;
            foreach (TextRun myPair in artList)
            {
                RTF.Find(myPair.Text, nSearch, System.Windows.Forms.RichTextBoxFinds.None);
                RTF.SelectionAlignment = myPair.Alignment;
                if (myPair.CharOffset != 0)
                {
                    // Set the font size to two thirds of the original
                    myPair.Font.Size = ScaleDown(myPair.Font.Size);
                }
                RTF.SelectionCharOffset = myPair.CharOffset;
                RTF.SelectionFont = new System.Drawing.Font(myPair.Font.Name, myPair.Font.Size, (System.Drawing.FontStyle)myPair.Font.Style);
                RTF.SelectionColor = System.Drawing.Color.FromArgb((int)myPair.Color.Red, (int)myPair.Color.Green, (int)myPair.Color.Blue);
                nSearch += RTF.SelectedText.Length;
            }
            return RTF.Rtf;
        }

        /// <summary>
        /// Splits the RTF text into runs of characters sharing font, colour, alignment and offset.
        /// A line feed always joins the current run whatever its format.
        /// </summary>
        private System.Collections.ArrayList FromRtf(string strRTF)
        {
            var artList = new System.Collections.ArrayList();
            using var RTF = new System.Windows.Forms.RichTextBox();
            RTF.Rtf = strRTF;
            TextRun pBufPair = null!;
            for (int i = 0; i < RTF.Text.Length; i++)
            {
                // Puts the caret just after character i and reads the Selection properties there
                // as that character's format.
                RTF.Select(i + 1, 0);
                if (pBufPair is not null)
                {
                    if (RTF.Text[i] == '\n' || pBufPair.HasSameFormat(RTF.SelectionFont, RTF.SelectionColor, RTF.SelectionAlignment, RTF.SelectionCharOffset))
                    {
                        pBufPair.Text += RTF.Text[i].ToString();
                        continue;
                    }
                    else
                    {
                        artList.Add(pBufPair);
                    }
                }
                pBufPair = new TextRun(RTF.Text[i].ToString(), RTF.SelectionFont, RTF.SelectionColor, RTF.SelectionAlignment, RTF.SelectionCharOffset);
            }
            if (pBufPair != null)
            {
                artList.Add(pBufPair);
            }
            return artList;
        }
        #endregion
        #region PDPage_Func_Dispatch
        /// <summary>
        /// Returns a new annotation wrapper for the index. If the native call throws, the exception
        /// goes to PB and null is returned.
        /// </summary>
        public HID WH(int iAnnotationIndex)
        {
            HID pAnnotation = null!;

            try
            {
                pAnnotation = new HID(PageGetAnnotation(C, iAnnotationIndex));
            }
            catch (System.Exception ex)
            {
                PB(ex);
            }

            return pAnnotation;

        }

        /// <summary>
        /// Removes the annotation at the index; any exception goes to PB.
        /// </summary>
        public void YH(int iAnnotationIndex)
        {
            try
            {
                PageRemoveAnnotation(C, iAnnotationIndex);
            }
            catch (System.Exception ex)
            {
                PB(ex);
            }
        }

        /// <summary>
        /// Releases the native page; any exception goes to PB.
        /// </summary>
        public void AI()
        {
            try
            {
                PageRelease(C);
            }
            catch (System.Exception ex)
            {
                PB(ex);
            }
        }

        /// <summary>
        /// Copies the clip rectangle into the native rectangle form and renders into the buffer
        /// with a maximum resolution of 720.
        /// </summary>
        public void CI(ImageGear.Formats.PDF.ImGearPDFSmoothFlags uSmoothFlags, uint clrBackground, ImageGear.Core.ImGearRectangle ClipRcAddr, ImageGear.Core.ImGearOrientationModes uOrientation, byte[] pbData, int nStride)
        {
            var native_rect = new ImageGear.Core.ImGearRect();
            try
            {
                const int nMaxRes = 720;

                native_rect.Left = (System.IntPtr)(ClipRcAddr.Left);
                native_rect.Bottom = (System.IntPtr)(ClipRcAddr.Bottom);
                native_rect.Right = (System.IntPtr)(ClipRcAddr.Right);
                native_rect.Top = (System.IntPtr)(ClipRcAddr.Top);

                int nErr = PageDrawToMem(C, uSmoothFlags, clrBackground, ref native_rect, (uint)uOrientation, pbData, nStride, nMaxRes);
            }
            catch (System.Exception ex)
            {
                PB(ex);
            }
        }

        /// <summary>
        /// Renders the clipped area into the buffer at the requested output size; any exception
        /// goes to PB.
        /// </summary>
        public void EI(ImageGear.Formats.PDF.ImGearPDFSmoothFlags uSmoothFlags, uint clrBackground, ImageGear.Core.ImGearDoubleRectangle ClipRcAddr, byte[] pbData, int nStride, double dOutputWidth, double dOutputHeight)
        {
            try
            {
                int nErr = PageRenderTileToMemory(C, uSmoothFlags, clrBackground, ref ClipRcAddr, pbData, nStride, dOutputWidth, dOutputHeight);
            }
            catch (System.Exception ex)
            {
                PB(ex);
            }
        }

        /// <summary>
        /// The Right and Bottom fields of the native rectangles carry width and height, not the far
        /// edges. A clip spanning 10..110 horizontally and 20..70 vertically is sent as Left 10,
        /// Top 20, Right 100, Bottom 50. IntPtr.Zero is passed as the palette.
        /// </summary>
        public void GI(ImageGear.Core.IImGearRectangle ClipRcAddr, ImageGear.Core.IImGearRectangle ViewRcAddr, uint clrBackground, System.IntPtr hTransformDC, nint hDC, uint uRes, byte bWhiteToTransparent, byte nMaxBits, byte bAllowTransformAndMask,
            bool hbackground, ImageGear.Formats.PDF.ImGearPDFPageDrawMode uDrawMode, uint uOrientation, ImageGear.Formats.PDF.ImGearPDFSmoothFlags uSmoothFlags
            )
        {
            var clipRect = new ImageGear.Core.ImGearRectangle(ClipRcAddr);
            var viewRect = new ImageGear.Core.ImGearRectangle(ViewRcAddr);
            ImageGear.Core.ImGearRect native_clip = new ImageGear.Core.ImGearRect();
            ImageGear.Core.ImGearRect native_view = new ImageGear.Core.ImGearRect();
            try
            {
                int width = clipRect.Width;
                int height = clipRect.Height;
                native_clip.Left = (System.IntPtr)(clipRect.Left);
                native_clip.Top = (System.IntPtr)(clipRect.Top);
                native_clip.Right = (System.IntPtr)(width);
                native_clip.Bottom = (System.IntPtr)(height);
                width = viewRect.Width;
                height = viewRect.Height;
                native_view.Left = (System.IntPtr)(viewRect.Left);
                native_view.Top = (System.IntPtr)(viewRect.Top);
                native_view.Right = (System.IntPtr)(width);
                native_view.Bottom = (System.IntPtr)(height);
                PageDrawToDC(C, ref native_clip, ref native_view, clrBackground, hTransformDC, hDC, System.IntPtr.Zero, uRes, bWhiteToTransparent, nMaxBits, bAllowTransformAndMask, hbackground, (uint)uDrawMode, uOrientation, (uint)uSmoothFlags);
            }
            catch (System.Exception ex)
            {
                PB(ex);
            }
        }

        /// <summary>
        /// Same rectangle packing as GI, with Right and Bottom holding width and height, but the
        /// page is drawn into the given byte buffer with the given stride.
        /// </summary>
        public void II(ImageGear.Core.IImGearRectangle ClipRcAddr, ImageGear.Core.IImGearRectangle ViewRcAddr, uint clrBackground, System.IntPtr hTransformDC, byte[] pbData, int nStride, uint uRes, byte bWhiteToTransparent, byte nMaxBits, byte bAllowTransformAndMask,
            bool hbackground, ImageGear.Formats.PDF.ImGearPDFPageDrawMode uDrawMode, uint uOrientation
            )
        {
            var clipRect = new ImageGear.Core.ImGearRectangle(ClipRcAddr);
            var viewRect = new ImageGear.Core.ImGearRectangle(ViewRcAddr);
            ImageGear.Core.ImGearRect native_clip = new ImageGear.Core.ImGearRect();
            ImageGear.Core.ImGearRect native_view = new ImageGear.Core.ImGearRect();
            try
            {
                int width = clipRect.Width;
                int height = clipRect.Height;
                native_clip.Left = (System.IntPtr)(clipRect.Left);
                native_clip.Top = (System.IntPtr)(clipRect.Top);
                native_clip.Right = (System.IntPtr)(width);
                native_clip.Bottom = (System.IntPtr)(height);
                width = viewRect.Width;
                height = viewRect.Height;
                native_view.Left = (System.IntPtr)(viewRect.Left);
                native_view.Top = (System.IntPtr)(viewRect.Top);
                native_view.Right = (System.IntPtr)(width);
                native_view.Bottom = (System.IntPtr)(height);
                PageDrawToBitmapBuffer(C, ref native_clip, ref native_view, clrBackground, hTransformDC, pbData, nStride, System.IntPtr.Zero, uRes, bWhiteToTransparent, nMaxBits, bAllowTransformAndMask, hbackground, (uint)uDrawMode, uOrientation);
            }
            catch (System.Exception ex)
            {
                PB(ex);
            }
        }

        /// <summary>
        /// Returns a caller-allocated matrix filled by the native call. If the call throws, the
        /// matrix is returned as constructed.
        /// </summary>
        public ImageGear.Formats.PDF.ImGearPDFFixedMatrix KI()
        {
            var pFlippedMatrix = new ImageGear.Formats.PDF.ImGearPDFFixedMatrix();
            try
            {
                PageGetFlippedMatrix(C, pFlippedMatrix);
            }
            catch (System.Exception ex)
            {
                PB(ex);
            }
            return pFlippedMatrix;
        }

        /// <summary>
        /// Same pattern as KI, for the default matrix.
        /// </summary>
        public ImageGear.Formats.PDF.ImGearPDFFixedMatrix MI()
        {
            var pDefaultMatrix = new ImageGear.Formats.PDF.ImGearPDFFixedMatrix();
            try
            {
                PageGetDefaultMatrix(C, pDefaultMatrix);
            }
            catch (System.Exception ex)
            {
                PB(ex);
            }
            return pDefaultMatrix;
        }

        /// <summary>
        /// Asks the native page to rotate by 90 degrees; any exception goes to PB.
        /// </summary>
        public void OI()
        {
            try
            {
                PageRotate90(C);
            }
            catch (System.Exception ex)
            {
                PB(ex);
            }
        }

        /// <summary>
        /// Returns null when the native call returns zero or throws.
        /// </summary>
        public ImageGear.Formats.PDF.ImGearPDEContent QI()
        {
            ImageGear.Formats.PDF.ImGearPDEContent pContent = null!;
            try
            {
                nint pobjContent = PageAcquireContent(C);
                if (pobjContent != System.IntPtr.Zero)
                {
                    pContent = new ImageGear.Formats.PDF.ImGearPDEContent(pobjContent);
                }
            }
            catch (System.Exception ex)
            {
                PB(ex);
            }
            return pContent;
        }

        /// <summary>
        /// Returns the native result, or false when the call throws.
        /// </summary>
        public bool SI()
        {
            bool bQuit = false;
            try
            {
                bQuit = PageSetContent(C);
            }
            catch (System.Exception ex)
            {
                PB(ex);
            }
            return bQuit;
        }

        /// <summary>
        /// Releases the content acquired through QI; any exception goes to PB.
        /// </summary>
        public void UI()
        {
            try
            {
                PageReleaseContent(C);
            }
            catch (System.Exception ex)
            {
                PB(ex);
            }
        }

        /// <summary>
        /// Wraps the dictionary pointer the native call writes. If the call throws, the exception
        /// goes to PB and null is returned.
        /// </summary>
        public ImageGear.Formats.PDF.ImGearPDFBasDict WI()
        {
            ImageGear.Formats.PDF.ImGearPDFBasDict pdictDictionary = null!;
            try
            {
                nint ppobjDictionary = System.IntPtr.Zero;
                PageGetDictionary(C, ref ppobjDictionary);
                pdictDictionary = new ImageGear.Formats.PDF.ImGearPDFBasDict(ppobjDictionary);
            }
            catch (System.Exception ex)
            {
                PB(ex);
            }
            return pdictDictionary;
        }

        /// <summary>
        /// Saves through a temporary document. BN is called on it with −1 and a 612 by 792
        /// rectangle, and the returned page is disposed. SN is then called with this page's
        /// document and index, and the temporary document's YI does the save. With
        /// TEXT_EXTRACTION_ONLY, the page is released first and, in finally, ZI is passed
        /// HE.XN(GE), even if the save failed.
        /// </summary>
        public void YI(ImageGear.Formats.PDF.ImGearPDFSaveFlags uFlags, int uMaxElementsPerContent, int nMaxFontSubsetLength, RL fpProgress)
        {
            try
            {
                if ((uFlags & ImageGear.Formats.PDF.ImGearPDFSaveFlags.TEXT_EXTRACTION_ONLY) > 0) // Just text extraction
                    AI();

                var vxmf_rect = new ImageGear.Core.ImGearRectangle(612, 792);
                using PHD pTempDocument = PHD.OC();
                var temp_page = pTempDocument.BN(-1, vxmf_rect);
                temp_page.Dispose();
                pTempDocument.SN(0, HE, GE, 1, true);
                pTempDocument.YI(uFlags, uMaxElementsPerContent, nMaxFontSubsetLength, fpProgress);
            }
            finally
            {
                if ((uFlags & ImageGear.Formats.PDF.ImGearPDFSaveFlags.TEXT_EXTRACTION_ONLY) > 0) // Just text extraction
                    ZI(HE.XN(GE));
            }
        }

        /// <summary>
        /// Passes the template page pointer to the native page; any exception goes to PB.
        /// </summary>
        public void ZI(nint pobjTemplatePDPage)
        {
            try
            {
                PageSetPDPage(C, pobjTemplatePDPage);
            }
            catch (System.Exception ex)
            {
                PB(ex);
            }
        }

        /// <summary>
        /// Same temporary-document sequence as YI, ending in the temporary document's BJ. There is
        /// no try block here, so exceptions propagate to the caller.
        /// </summary>
        public void BJ(ImageGear.Formats.PDF.ImGearPSType psType, ImageGear.Formats.PDF.ImGearPSLevel psLevel, ImageGear.Formats.PDF.ImGearPDFTextEncoding encoding, RL fpProgress)
        {
            ImageGear.Core.ImGearRectangle vxmf_rect = new ImageGear.Core.ImGearRectangle(612, 792);
            using PHD pTempDocument = PHD.OC();
            SGD pTempPage = pTempDocument.BN(-1, vxmf_rect);
            pTempPage.Dispose();
            pTempDocument.SN(0, HE, this.GE, 1, true);
            pTempDocument.BJ(psType, psLevel, encoding, fpProgress);
        }

        /// <summary>
        /// Resets the native display cache; any exception goes to PB.
        /// </summary>
        public void CJ()
        {
            try
            {
                PageResetDisplayCache(C);
            }
            catch (System.Exception ex)
            {
                PB(ex);
            }
        }
        #endregion
        #region PDPage_internal_classes
        /// <summary>
        /// Rotation arithmetic shared by the mapping code. Subtract and RotatePoint use a CID's
        /// integer value directly as a degree count.
        /// </summary>
        private class RotationHelper
        {
            /// <summary>
            /// Wraps a negative difference by adding 360. A page rotation of 90 minus an
            /// orientation rotation of 270 gives −180, which becomes 180.
            /// </summary>
            public static CID Subtract(CID pageRot, CID orientRot)
            {
                int rot = (int)pageRot - (int)orientRot;
                if (rot < 0) rot += 360;
                return (CID)rot;
            }

            /// <summary>
            /// Rotates a point by the CID's degrees about the origin, truncates to int, then shifts
            /// it back into the media box. The shift is Right for CID.B, Right and Top for CID.C,
            /// and Top for CID.D.
            /// </summary>
            public static ImageGear.Formats.PDF.ImGearPDFFixedPoint RotatePoint(ImageGear.Formats.PDF.ImGearPDFFixedPoint src, CID rot, ImageGear.Formats.PDF.ImGearPDFFixedRect pb_rect)
            {
                ImageGear.Formats.PDF.ImGearPDFFixedPoint dst = new ImageGear.Formats.PDF.ImGearPDFFixedPoint();

                double Angle = ((int)rot) * 3.14159265359 / 180.0;
                double cos_angle = System.Math.Cos(Angle);
                double sin_angle = System.Math.Sin(Angle);
                double minus_sin_angle = -System.Math.Sin(Angle);

                int cos_dx = 0, cos_dy = 0;

                switch (rot)
                {
                    case CID.A: break;
                    case CID.B: cos_dx = pb_rect.Right; break;
                    case CID.C: cos_dx = pb_rect.Right; cos_dy = pb_rect.Top; break;
                    case CID.D: cos_dy = pb_rect.Top; break;
                }
                dst.H = (int)((cos_angle * src.H) + (minus_sin_angle * src.V)) + cos_dx;
                dst.V = (int)((sin_angle * src.H) + (cos_angle * src.V)) + cos_dy;
                return dst;
            }

            /// <summary>
            /// The bOrientEnum flag swaps which of Right and Left maps to CID.B and which to CID.D.
            /// Horizontal, Vertical and unknown values give CID.A.
            /// </summary>
            public static CID ToRotation(ImageGear.Core.ImGearOrientationModes Orientation, bool bOrientEnum)
            {
                CID orientRot = CID.A;
                switch (Orientation)
                {
                    case ImageGear.Core.ImGearOrientationModes.Normal: orientRot = CID.A; break;
                    // Callers must use the same flag in both directions for a value to round-trip:
                    // ToRotation(Right, true) is CID.D, and ToOrientation(CID.D, true) is Right.
                    case ImageGear.Core.ImGearOrientationModes.Right: orientRot = (bOrientEnum) ? CID.D : CID.B; break;
                    case ImageGear.Core.ImGearOrientationModes.UpsideDown: orientRot = CID.C; break;
                    case ImageGear.Core.ImGearOrientationModes.Left: orientRot = (bOrientEnum) ? CID.B : CID.D; break;
                    case ImageGear.Core.ImGearOrientationModes.Horizontal: break;
                    case ImageGear.Core.ImGearOrientationModes.Vertical: break;
                }
                return orientRot;
            }

            public static CID ToRotation(int Orientation, bool bOrientEnum)
            {
                return ToRotation((ImageGear.Core.ImGearOrientationModes)Orientation, bOrientEnum);
            }

            /// <summary>
            /// Inverse of ToRotation with the same flag. Any CID other than the four handled here
            /// gives Normal.
            /// </summary>
            public static ImageGear.Core.ImGearOrientationModes ToOrientation(CID orientRot, bool bOrientEnum)
            {
                ImageGear.Core.ImGearOrientationModes Orientation = ImageGear.Core.ImGearOrientationModes.Normal;
                switch (orientRot)
                {
                    case CID.A: Orientation = ImageGear.Core.ImGearOrientationModes.Normal; break;
                    case CID.B: Orientation = (bOrientEnum) ? ImageGear.Core.ImGearOrientationModes.Left : ImageGear.Core.ImGearOrientationModes.Right; break;
                    case CID.C: Orientation = ImageGear.Core.ImGearOrientationModes.UpsideDown; break;
                    case CID.D: Orientation = (bOrientEnum) ? ImageGear.Core.ImGearOrientationModes.Right : ImageGear.Core.ImGearOrientationModes.Left; break;
                }
                return Orientation;
            }

            public static ImageGear.Core.ImGearOrientationModes ToOrientation(int orientRot, bool bOrientEnum)
            {
                return ToOrientation((CID)orientRot, bOrientEnum);
            }
        }

        /// <summary>
        /// One span of text with uniform font, colour, alignment and vertical offset. It carries
        /// text between PDF rich text, RTF and ART text marks.
        /// </summary>
        private class TextRun
        {
            public string Text;
            public ImageGear.ART.XML.ImGearARTXMLfont Font;
            public ImageGear.ART.XML.ImGearARTXMLrgb Color;
            public System.Windows.Forms.HorizontalAlignment Alignment;
            public int CharOffset;

            /// <summary>
            /// Default run: library font name, size 11, style 0 and a new colour object. Alignment
            /// and CharOffset keep their defaults, so IsFormatted is false.
            /// </summary>
            public TextRun(string s)
            {
                Text = s;
                Font = new ImageGear.ART.XML.ImGearARTXMLfont();
                Font.Name = LID.B(3028);
                Font.Size = 11;
                Font.Style = 0;
                Color = new ImageGear.ART.XML.ImGearARTXMLrgb();
            }

            public TextRun(string s, ImageGear.ART.XML.ImGearARTXMLfont f, ImageGear.ART.XML.ImGearARTXMLrgb c)
            {
                Text = s;
                Font = f;
                Color = c;
            }

            /// <summary>
            /// Copies font name, size and style, colour channels, alignment and offset from a
            /// RichTextBox selection into ART XML types.
            /// </summary>
            public TextRun(string s, System.Drawing.Font f, System.Drawing.Color c, System.Windows.Forms.HorizontalAlignment a, int o)
            {
                Text = s;
                Font = new ImageGear.ART.XML.ImGearARTXMLfont();
                Font.Name = f.Name;
                Font.Size = f.Size;
                Font.Style = (int)f.Style;
                Color = new ImageGear.ART.XML.ImGearARTXMLrgb();
                Color.Red = c.R;
                Color.Green = c.G;
                Color.Blue = c.B;
                Alignment = a;
                CharOffset = o;
            }

            /// <summary>
            /// Only non-left alignment or a character offset counts as formatting; font and colour
            /// differences do not.
            /// </summary>
            public bool IsFormatted()
            {
                if (Alignment != System.Windows.Forms.HorizontalAlignment.Left) return true;
                if (CharOffset != 0) return true;
                return false;
            }

            /// <summary>
            /// Compares against RichTextBox selection values field by field, the test FromRtf uses
            /// to decide whether to extend the current run.
            /// </summary>
            public bool HasSameFormat(System.Drawing.Font f, System.Drawing.Color c, System.Windows.Forms.HorizontalAlignment a, int o)
            {
                if (Font.Name != f.Name) return false;
                if (Font.Size != f.Size) return false;
                if (Font.Style != (int)f.Style) return false;
                if (Color.Red != c.R) return false;
                if (Color.Green != c.G) return false;
                if (Color.Blue != c.B) return false;
                if (Alignment != a) return false;
                if (CharOffset != o) return false;
                return true;
            }

            /// <summary>
            /// Field-by-field equality of format, ignoring text; ReadRichText uses it to merge
            /// adjacent text.
            /// </summary>
            public bool HasSameFormat(TextRun pair)
            {
                if (Font.Name != pair.Font.Name) return false;
                if (Font.Size != pair.Font.Size) return false;
                if (Font.Style != pair.Font.Style) return false;
                if (Color.Red != pair.Color.Red) return false;
                if (Color.Green != pair.Color.Green) return false;
                if (Color.Blue != pair.Color.Blue) return false;
                if (Alignment != pair.Alignment) return false;
                if (CharOffset != pair.CharOffset) return false;
                return true;
            }

            /// <summary>
            /// Splits a style string on ':' and ';', so keys and values alternate; each recognised
            /// key advances i to consume its value. A null string changes nothing. Style flags are
            /// added to Font.Style rather than replacing it.
            /// </summary>
            public void ApplyStyle(string str_in)
            {
                if (str_in == null) return;
                string[] strSplit = str_in.Split(':', ';');
                for (int i = 0; i < strSplit.Length; i++)
                {
                    string key = strSplit[i];
                    if (key == LID.B(2254))
                    {
                        i++;
                        Font.Name = FontNameFromDict(strSplit[i]);
                    }
                    else if (key == LID.B(2277))
                    {
                        i++;
                        // The size is the part before the first 'p', parsed with the invariant
                        // culture, so a value of 12pt gives 12.
                        Font.Size = System.Convert.ToSingle(strSplit[i].Split('p')[0], System.Globalization.NumberFormatInfo.InvariantInfo);
                    }
                    else if (key == LID.B(2296))
                    {
                        i++;
                        if (strSplit[i] == LID.B(2432)) Font.Style += (int)System.Drawing.FontStyle.Bold;
                    }
                    else if (key == LID.B(2319))
                    {
                        i++;
                        if (strSplit[i] == LID.B(2441)) Font.Style += (int)System.Drawing.FontStyle.Italic;
                    }
                    else if (key == LID.B(2340))
                    {
                        i++;
                        if (strSplit[i] == LID.B(2454)) Font.Style += (int)System.Drawing.FontStyle.Underline;
                        if (strSplit[i] == LID.B(2473)) Font.Style += (int)System.Drawing.FontStyle.Strikeout;
                    }
                    else if (key == LID.B(2371))
                    {
                        i++;
                        Color = new ImageGear.ART.XML.ImGearARTXMLrgb();
                        // The first colour form reads two-character groups at offsets 1, 3 and 5;
                        // the second reads three-character groups at 4, 8 and 12. ParseByte treats
                        // two characters as hex and three as decimal.
                        if (strSplit[i].StartsWith(LID.B(2498)))
                        {
                            Color.Red = ParseByte(strSplit[i].Substring(1, 2));
                            Color.Green = ParseByte(strSplit[i].Substring(3, 2));
                            Color.Blue = ParseByte(strSplit[i].Substring(5, 2));
                        }
                        else if (strSplit[i].StartsWith(LID.B(2501)))
                        {
                            Color.Red = ParseByte(strSplit[i].Substring(4, 3));
                            Color.Green = ParseByte(strSplit[i].Substring(8, 3));
                            Color.Blue = ParseByte(strSplit[i].Substring(12, 3));
                        }
                    }
                    else if (key == LID.B(2382))
                    {
                        i++;
                        if (strSplit[i] == LID.B(2510)) Alignment = System.Windows.Forms.HorizontalAlignment.Left;
                        if (strSplit[i] == LID.B(2519)) Alignment = System.Windows.Forms.HorizontalAlignment.Right;
                        if (strSplit[i] == LID.B(2530)) Alignment = System.Windows.Forms.HorizontalAlignment.Center;
                    }
                    else if (key == LID.B(2403))
                    {
                        i++;
                        // The offsets set here, −6 and 6, have the same magnitudes as the class
                        // constants for lowered and raised text.
                        if (strSplit[i].StartsWith(LID.B(2543))) CharOffset = -6;
                        if (strSplit[i].StartsWith(LID.B(2546))) CharOffset = 6;
                    }
                }
                return;
            }

            /// <summary>
            /// Builds the style text for one run: colour, alignment, sub- or superscript, then
            /// strike, underline, italic, bold, size and font name. Size uses the invariant
            /// culture.
            /// </summary>
            public string GetStyle()
            {
                string str = "";

                if (Color != null) str += System.String.Format(LID.B(2549), Color.Red, Color.Green, Color.Blue);

                if (Alignment == System.Windows.Forms.HorizontalAlignment.Center)
                {//Center
                    str += System.String.Format(LID.B(2602));
                }
                else if (Alignment == System.Windows.Forms.HorizontalAlignment.Right)
                {//Right
                    str += System.String.Format(LID.B(2639));
                }

                if (CharOffset < 0)
                {
                    // subscript
                    str += System.String.Format(LID.B(2674));
                }
                else if (CharOffset > 0)
                {
                    // superscript
                    str += System.String.Format(LID.B(2719));
                }

                if (Font != null)
                {
                    // Raised or lowered runs have their size scaled up in place, undoing ToRtf's
                    // shrink. Each call on the same run multiplies the size again.
                    if (CharOffset != 0)
                    {
                        // Set the font size to one and a half of the original
                        Font.Size = SGD.ScaleUp(Font.Size);
                    }
                    if ((Font.Style & ((int)System.Drawing.FontStyle.Strikeout)) > 0)
                    {
                        str += System.String.Format(LID.B(2764));
                    }
                    if ((Font.Style & ((int)System.Drawing.FontStyle.Underline)) > 0)
                    {
                        str += System.String.Format(LID.B(2823));
                    }
                    if ((Font.Style & ((int)System.Drawing.FontStyle.Italic)) > 0)
                    {
                        str += System.String.Format(LID.B(2876));
                    }
                    if ((Font.Style & ((int)System.Drawing.FontStyle.Bold)) > 0)
                    {
                        str += System.String.Format(LID.B(2913));
                    }
                    str += System.String.Format(System.Globalization.NumberFormatInfo.InvariantInfo, LID.B(2948), Font.Size);
                    str += System.String.Format(LID.B(2987), FontNameToDict(Font.Name));
                }
                return str;
            }

            /// <summary>
            /// Converts the font name through the native converter into a 256-character buffer. If
            /// the call throws, the input is returned unchanged.
            /// </summary>
            public string FontNameFromDict(string str)
            {
                System.Text.StringBuilder strBuf = new System.Text.StringBuilder(256);
                try
                {
                    NativeFromDict(str, strBuf);
                }
                catch (System.Exception)
                {
                    return str;
                }

                return strBuf.ToString();
            }

            /// <summary>
            /// Reverse conversion with the same buffer size and the same fallback to the input
            /// string.
            /// </summary>
            public string FontNameToDict(string str)
            {
                System.Text.StringBuilder strBuf = new System.Text.StringBuilder(256);
                try
                {
                    NativeToDict(str, strBuf);
                }
                catch (System.Exception)
                {
                    return str;
                }

                return strBuf.ToString();
            }
            [System.Runtime.InteropServices.DllImport("igPDF21nu.dll", EntryPoint = "CPDFFontNameConverter_FromDict")]
            private static extern void NativeFromDict([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPStr)] string szInput, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPStr)] System.Text.StringBuilder pBuf);
            [System.Runtime.InteropServices.DllImport("igPDF21nu.dll", EntryPoint = "CPDFFontNameConverter_ToDict")]
            private static extern void NativeToDict([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPStr)] string szInput, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPStr)] System.Text.StringBuilder pBuf);
            /// <summary>
            /// Two characters are read as hex, so 1A gives 26, except for two special strings that
            /// map to 255 and 0. Any other length is read as decimal, so 128 gives 128.
            /// </summary>
            byte ParseByte(string _in)
            {
                if (_in.Length == 2)
                {
                    if (_in == LID.B(3018))
                        return 255;
                    if (_in == LID.B(3023))
                        return 0;
                    return System.Convert.ToByte(_in, 16);
                }
                return System.Convert.ToByte(_in);
            }

            /// <summary>
            /// Deep-copies font and colour into new objects, so nested elements in ReadRichText can
            /// change their style without altering the enclosing run.
            /// </summary>
            public TextRun Clone()
            {
                TextRun fontStreamTemp = new TextRun(Text);
                fontStreamTemp.Font = new ImageGear.ART.XML.ImGearARTXMLfont();
                fontStreamTemp.Font.Name = Font.Name;
                fontStreamTemp.Font.Size = Font.Size;
                fontStreamTemp.Font.Style = Font.Style;
                fontStreamTemp.Color = new ImageGear.ART.XML.ImGearARTXMLrgb();
                fontStreamTemp.Color.Red = Color.Red;
                fontStreamTemp.Color.Green = Color.Green;
                fontStreamTemp.Color.Blue = Color.Blue;
                fontStreamTemp.Color.Reserved = Color.Reserved;
                fontStreamTemp.Alignment = Alignment;
                fontStreamTemp.CharOffset = CharOffset;
                return fontStreamTemp;
            }
        }
        #endregion
    }
}
