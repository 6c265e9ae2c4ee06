/*
 * Wraps one fixed page of an XPS document as a vector page. The page's visual and its current size
 * are kept in an XPSDocumentPage, and a blank DIB is sized to match at 96 dpi. Crop and rotate
 * append to the FixedPage's RenderTransform, then rebuild the wrapper with the new size and
 * re-create the DIB, so their effects pile up on the one shared visual. LB either writes bottom-up
 * pixel rows into a caller's byte buffer through RenderToBuffer, or draws the page over a solid
 * background into a bitmap. In that second case it applies the orientation only for the draw and
 * restores the saved transform afterwards. Rasterize and NB render the page at a scale relative to
 * 96 dpi and convert the result into a raster page.
 */
namespace ImageGear.WPF.XPS {
    public class ImGearXPSPage : ImageGear.Core.ImGearVectorPage, System.ICloneable {
        /// <summary>
        /// Holds the FixedPage visual and the page size that every size-dependent step reads. It is
        /// replaced rather than changed whenever the size changes.
        /// </summary>
        internal ImGearXPSPage.XPSDocumentPage documentPage;

        /// <summary>
        /// The wrapper must exist before InitializeDIB runs, because that method reads
        /// documentPage.Size.
        /// </summary>
        internal ImGearXPSPage(System.Windows.Documents.FixedPage fixedPage, System.Windows.Size size) {
            documentPage = new ImGearXPSPage.XPSDocumentPage(fixedPage, size);
            InitializeDIB();
        }

        /// <summary>
        /// Pages the paginator cannot supply come back as the shared DocumentPage.Missing instance.
        /// The casts to object force a reference comparison against it, and that case yields null.
        /// Any other page's visual is cast to FixedPage, and that cast throws if the visual is of
        /// another type.
        /// </summary>
        internal static ImGearXPSPage FromDocument(System.Windows.Documents.FixedDocumentSequence document, int pageNumber) {
            System.Windows.Documents.DocumentPage page = document.DocumentPaginator.GetPage(pageNumber);
            if ((object)page == (object)System.Windows.Documents.DocumentPage.Missing) {
                return null;
            }
            ImGearXPSPage xpsPage = new ImGearXPSPage((System.Windows.Documents.FixedPage)page.Visual, page.Size);
            return xpsPage;
        }

        ~ImGearXPSPage() {
            documentPage = null;
        }

        /// <summary>
        /// Converts crop.B at scale 1 and shifts the content so the crop's corner sits at the
        /// origin. It then shrinks the page to the crop size so later viewboxes cover only that
        /// region. Example: a crop at (100,50) of size 200x300 moves the content by (-100,-50) and
        /// gives a 200x300 page and DIB.
        /// </summary>
        internal override void KB(A.OY crop) {
            System.Windows.Rect cropRect = ToRect(new ImageGear.Core.ImGearRectangle(crop.B.Left, crop.B.Top, crop.B.Width, crop.B.Height), 1d, 1d);
            ApplyCropOffset(cropRect);
            documentPage = new ImGearXPSPage.XPSDocumentPage((System.Windows.Documents.FixedPage)documentPage.Visual, cropRect.Size);
            InitializeDIB();
        }

        /// <summary>
        /// Builds a DIB of three 8-bit channels. Adding 0.5 before truncating rounds each side to
        /// the nearest pixel, so 816.4 becomes 816 and 1056.5 becomes 1057. At 96 dpi, one WPF
        /// device-independent unit is one pixel, so the DIB matches the page size in units.
        /// </summary>
        private void InitializeDIB() {
            int[] channelDepths = new int[3];
            channelDepths[0] = channelDepths[1] = channelDepths[2] = 8;
            int width = (int)(documentPage.Size.Width + 0.5);
            int height = (int)(documentPage.Size.Height + 0.5);
            base.YB = ImageGear.Core.ImGearDIB.M(width, height, new ImageGear.Core.ImGearColorSpace((ImageGear.Core.ImGearColorSpaceIDs)1), channelDepths, false);
            base.DIB.ImageResolution.Units = ImageGear.Core.ImGearResolutionUnits.INCHES;
            base.DIB.ImageResolution.XNumerator = 96;
            base.DIB.ImageResolution.XDenominator = 1;
            base.DIB.ImageResolution.YNumerator = 96;
            base.DIB.ImageResolution.YDenominator = 1;
        }

        /// <summary>
        /// The four orientations that swap the image axes return width and height exchanged, so
        /// 816x1056 becomes 1056x816. Every other value, including an unknown one, returns the size
        /// as it is.
        /// </summary>
        private System.Windows.Size GetOrientedPageSize(ImageGear.Core.ImGearOrientationModes orientation) {
            switch (orientation) {
            case ImageGear.Core.ImGearOrientationModes.LEFT_TOP:
            case ImageGear.Core.ImGearOrientationModes.RIGHT_TOP:
            case ImageGear.Core.ImGearOrientationModes.RIGHT_BOTTOM:
            case ImageGear.Core.ImGearOrientationModes.LEFT_BOTTOM:
                return new System.Windows.Size(documentPage.Size.Height, documentPage.Size.Width);
            default:
                return documentPage.Size;
            }
        }

        /// <summary>
        /// Maps each orientation mode to a flip and rotate combination appended to the FixedPage
        /// transform. An unrecognised mode leaves the transform untouched. TOP_LEFT only wraps the
        /// existing transform in a new group. CreateOrientationTransform uses the same mapping, so
        /// the two switches have to agree.
        /// </summary>
        private void ApplyOrientation(ImageGear.Core.ImGearOrientationModes orientation) {
            switch (orientation) {
            default:
                return;
            case ImageGear.Core.ImGearOrientationModes.TOP_LEFT:
                ApplyPageTransform(false, false, 0d);
                return;
            case ImageGear.Core.ImGearOrientationModes.LEFT_TOP:
                ApplyPageTransform(true, false, 270d);
                return;
            case ImageGear.Core.ImGearOrientationModes.RIGHT_TOP:
                ApplyPageTransform(false, false, 90d);
                return;
            case ImageGear.Core.ImGearOrientationModes.TOP_RIGHT:
                ApplyPageTransform(true, false, 0d);
                return;
            case ImageGear.Core.ImGearOrientationModes.BOTTOM_RIGHT:
                ApplyPageTransform(true, true, 0d);
                return;
            case ImageGear.Core.ImGearOrientationModes.RIGHT_BOTTOM:
                ApplyPageTransform(true, false, 90d);
                return;
            case ImageGear.Core.ImGearOrientationModes.LEFT_BOTTOM:
                ApplyPageTransform(false, false, 270d);
                return;
            case ImageGear.Core.ImGearOrientationModes.BOTTOM_LEFT:
                ApplyPageTransform(false, true, 0d);
                return;
            }
        }

        /// <summary>
        /// The old transform is added first. Children of a TransformGroup apply in order, so the
        /// translation acts on the already transformed content.
        /// </summary>
        private void ApplyCropOffset(System.Windows.Rect cropRect) {
            System.Windows.Documents.FixedPage fixedPage = (System.Windows.Documents.FixedPage)documentPage.Visual;
            System.Windows.Media.TransformGroup group = new System.Windows.Media.TransformGroup();
            group.Children.Add(fixedPage.RenderTransform);
            group.Children.Add(new System.Windows.Media.TranslateTransform(-cropRect.Left, -cropRect.Top));
            fixedPage.RenderTransform = group;
        }

        /// <summary>
        /// Only an angle that normalises to exactly 90, 180 or 270 adds a rotation. C# % keeps the
        /// sign, so -90 stays -90 and adds nothing. A scale of -1 mirrors across an axis, and the
        /// following translation by the page width or height moves the content back into view. A
        /// 90° rotation about the origin maps (x,y) to (-y,x), so it is followed by a shift of the
        /// page height along x; 270° needs a shift of the page width along y.
        /// </summary>
        private void ApplyPageTransform(bool flipHorizontal, bool flipVertical, double angle) {
            System.Windows.Documents.FixedPage fixedPage = (System.Windows.Documents.FixedPage)documentPage.Visual;
            double normalizedAngle = angle % 360d;
            System.Windows.Media.TransformGroup group = new System.Windows.Media.TransformGroup();
            group.Children.Add(fixedPage.RenderTransform);
            if (flipHorizontal) {
                group.Children.Add(new System.Windows.Media.ScaleTransform(-1d, 1d));
                group.Children.Add(new System.Windows.Media.TranslateTransform(documentPage.Size.Width, 0d));
            }
            if (flipVertical) {
                group.Children.Add(new System.Windows.Media.ScaleTransform(1d, -1d));
                group.Children.Add(new System.Windows.Media.TranslateTransform(0d, documentPage.Size.Height));
            }
            if (normalizedAngle == 90d) {
                group.Children.Add(new System.Windows.Media.RotateTransform(90d));
                group.Children.Add(new System.Windows.Media.TranslateTransform(documentPage.Size.Height, 0d));
            }
            if (normalizedAngle == 180d) {
                group.Children.Add(new System.Windows.Media.RotateTransform(180d, documentPage.Size.Width / 2d, documentPage.Size.Height / 2d));
            }
            if (normalizedAngle == 270d) {
                group.Children.Add(new System.Windows.Media.RotateTransform(270d));
                group.Children.Add(new System.Windows.Media.TranslateTransform(0d, documentPage.Size.Width));
            }
            fixedPage.RenderTransform = group;
        }

        /// <summary>
        /// A non-null X sends the output to RenderToBuffer. Otherwise this method composes an
        /// opaque background and the oriented page into a bitmap sized from Q at the dpi derived
        /// below.
        /// </summary>
        internal override void LB(A.ZX renderParams) {
            if (renderParams.X != null) {
                RenderToBuffer(renderParams);
                return;
            }
            // The resolution here is divided by 39.37, the number of inches in a metre, so this
            // value is taken as pixels per metre and turned into dots per inch. Adding 0.5 after
            // the division rounds to the nearest whole dpi; 3780 gives 96.01, which becomes 96.
            int dpiX = (int)(renderParams.O.P / 39.37 + 0.5);
            int dpiY = (int)(renderParams.O.Q / 39.37 + 0.5);
            System.Windows.Media.Imaging.RenderTargetBitmap bitmap = new System.Windows.Media.Imaging.RenderTargetBitmap(renderParams.Q.Width, renderParams.Q.Height, dpiX, dpiY, System.Windows.Media.PixelFormats.Default);
            System.Windows.Shapes.Rectangle background = new System.Windows.Shapes.Rectangle();
            System.Windows.Media.SolidColorBrush backgroundBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(255, renderParams.T, renderParams.U, renderParams.V));
            System.Windows.Media.Visual visual = documentPage.Visual;
            // Snapshots the current transform before ApplyOrientation appends to it. The snapshot
            // is put back at the end, so orientation from one call does not pile up on the next.
            System.Windows.Media.Transform savedTransform = ((System.Windows.Documents.FixedPage)visual).RenderTransform.CloneCurrentValue();
            ApplyOrientation(renderParams.R);
            System.Windows.Media.VisualBrush pageBrush = new System.Windows.Media.VisualBrush(visual);
            System.Windows.Shapes.Rectangle pageRect = new System.Windows.Shapes.Rectangle();
            pageBrush.ViewboxUnits = System.Windows.Media.BrushMappingMode.Absolute;
            pageBrush.ViewportUnits = System.Windows.Media.BrushMappingMode.Absolute;
            // The viewbox spans the whole page in its oriented size, so transposed orientations
            // take in the swapped width and height.
            pageBrush.Viewbox = new System.Windows.Rect(this.GetOrientedPageSize(renderParams.R));
            // At D dpi, RenderTargetBitmap draws one unit as D/96 pixels, so multiplying P by 96/D
            // turns its pixel values into units. Example: at 192 dpi, a left edge of 200 becomes
            // 100 units, which is drawn back at pixel 200.
            double scaleX = 96d / dpiX;
            double scaleY = 96d / dpiY;
            pageBrush.Viewport = ToRect(renderParams.P, scaleX, scaleY);
            background.Fill = backgroundBrush;
            pageRect.Fill = pageBrush;
            System.Windows.Size size = new System.Windows.Size(renderParams.Q.Width, renderParams.Q.Height);
            background.Measure(size);
            pageRect.Measure(size);
            System.Windows.Rect bounds = new System.Windows.Rect(new System.Windows.Point(0d, 0d), size);
            background.Arrange(bounds);
            pageRect.Arrange(bounds);
            pageRect.UpdateLayout();
            background.UpdateLayout();
            // The background is drawn first so that the page lands on top of it.
            bitmap.Render(background);
            bitmap.Render(pageRect);
            // The bitmap is 32-bit, so the row stride is width*4. This matches the Format32bppRgb
            // GDI+ bitmap, whose rows are also width*4 bytes, so one block copy fills it.
            byte[] pixels = new byte[bitmap.PixelWidth * 4 * bitmap.PixelHeight];
            bitmap.CopyPixels(pixels, bitmap.PixelWidth * 4, 0);
            using (System.Drawing.Bitmap gdiBitmap = new System.Drawing.Bitmap(bitmap.PixelWidth, bitmap.PixelHeight, System.Drawing.Imaging.PixelFormat.Format32bppRgb)) {
                System.Drawing.Imaging.BitmapData bitmapData = gdiBitmap.LockBits(new System.Drawing.Rectangle(0, 0, bitmap.PixelWidth, bitmap.PixelHeight), System.Drawing.Imaging.ImageLockMode.WriteOnly, System.Drawing.Imaging.PixelFormat.Format32bppRgb);
                System.Runtime.InteropServices.Marshal.Copy(pixels, 0, bitmapData.Scan0, pixels.Length);
                gdiBitmap.UnlockBits(bitmapData);
                gdiBitmap.SetResolution(dpiX, dpiY);
                // The bitmap is handed to renderParams.O.L at 0,0 before the using block disposes
                // it.
                renderParams.O.L(gdiBitmap, 0, 0);
            }
            ((System.Windows.Documents.FixedPage)visual).RenderTransform = savedTransform;
        }

        /// <summary>
        /// Scales position and size alike. KB passes 1 for both to get a plain conversion.
        /// </summary>
        private System.Windows.Rect ToRect(ImageGear.Core.IImGearRectangle rectangle, double scaleX, double scaleY) {
            System.Windows.Rect rect = new System.Windows.Rect((float)rectangle.Left * scaleX, (float)rectangle.Top * scaleY, (float)rectangle.Width * scaleX, (float)rectangle.Height * scaleY);
            return rect;
        }

        /// <summary>
        /// Stretches the page into P's size, with the axes swapped for transposing orientations,
        /// and orients it with a fresh transform. The result is clipped to that size and rendered
        /// at 96 dpi over the part where Q and P intersect. Rows are then copied into X bottom-up,
        /// starting at offset Y.
        /// </summary>
        private void RenderToBuffer(A.ZX renderParams) {
            System.Windows.Size size = new System.Windows.Size(renderParams.P.Width, renderParams.P.Height);
            size = GetOrientedSize(renderParams.R, size);
            System.Windows.Rect bounds = new System.Windows.Rect(new System.Windows.Point(0d, 0d), size);
            System.Windows.Shapes.Rectangle shape = new System.Windows.Shapes.Rectangle();
            shape.Stretch = System.Windows.Media.Stretch.Fill;
            shape.Fill = new System.Windows.Media.VisualBrush(documentPage.Visual);
            shape.RenderTransform = CreateOrientationTransform(renderParams.R, size);
            shape.Clip = new System.Windows.Media.RectangleGeometry(bounds);
            shape.Width = size.Width;
            shape.Height = size.Height;
            shape.Measure(size);
            shape.Arrange(bounds);
            shape.UpdateLayout();
            // When P begins left of or above Q, the shape is shifted so that Q's corner lands at
            // the bitmap origin. Example: P.Left 0 and Q.Left 100 give a shift of -100.
            // CreateOrientationTransform always returns a TransformGroup, so the casts hold.
            if (renderParams.P.Left < renderParams.Q.Left) {
                System.Windows.Media.TransformGroup group = (System.Windows.Media.TransformGroup)shape.RenderTransform;
                group.Children.Add(new System.Windows.Media.TranslateTransform(renderParams.P.Left - renderParams.Q.Left, 0d));
            }
            if (renderParams.P.Top < renderParams.Q.Top) {
                System.Windows.Media.TransformGroup group = (System.Windows.Media.TransformGroup)shape.RenderTransform;
                group.Children.Add(new System.Windows.Media.TranslateTransform(0d, renderParams.P.Top - renderParams.Q.Top));
            }
            ImageGear.Core.ImGearRectangle area = new ImageGear.Core.ImGearRectangle(renderParams.Q);
            area.Intersect(renderParams.P);
            System.Windows.Media.Imaging.RenderTargetBitmap bitmap = new System.Windows.Media.Imaging.RenderTargetBitmap(area.Width, area.Height, 96d, 96d, System.Windows.Media.PixelFormats.Pbgra32);
            bitmap.Render(shape);
            bitmap.Freeze();
            int width = bitmap.PixelWidth;
            int height = bitmap.PixelHeight;
            byte[] buffer = renderParams.X;
            byte[] row = new byte[width * 4];
            int bitsPerPixel = renderParams.Z;
            int offset = renderParams.Y;
            // The stride rounds each row's bit count up to a multiple of 32 bits. Example: width
            // 10 at 24 bits per pixel is 240 bits, rounded to 256, giving 32 bytes.
            int stride = (width * bitsPerPixel + 31 & -32) >> 3;
            // Copying starts from the bitmap's last row and moves upward until Y drops below zero.
            // The first row written to the buffer is therefore the bottom of the image.
            System.Windows.Int32Rect rowRect = new System.Windows.Int32Rect(0, height - 1, width, 1);
            while (rowRect.Y >= 0) {
                bitmap.CopyPixels(rowRect, row, width * 4, 0);
                for (int x = 0; x < width; x++) {
                    // Each pixel takes the first three bytes of the 32-bit source pixel, in their
                    // stored order, and drops the fourth.
                    buffer[offset + x * 3] = row[x * 4];
                    buffer[offset + x * 3 + 1] = row[x * 4 + 1];
                    buffer[offset + x * 3 + 2] = row[x * 4 + 2];
                }
                offset += stride;
                rowRect.Y -= 1;
            }
        }

        /// <summary>
        /// Static version of GetOrientedPageSize that works on any given size instead of the page's
        /// own.
        /// </summary>
        private static System.Windows.Size GetOrientedSize(ImageGear.Core.ImGearOrientationModes orientation, System.Windows.Size size) {
            switch (orientation) {
            case ImageGear.Core.ImGearOrientationModes.LEFT_TOP:
            case ImageGear.Core.ImGearOrientationModes.RIGHT_TOP:
            case ImageGear.Core.ImGearOrientationModes.RIGHT_BOTTOM:
            case ImageGear.Core.ImGearOrientationModes.LEFT_BOTTOM:
                return new System.Windows.Size(size.Height, size.Width);
            default:
                return size;
            }
        }

        /// <summary>
        /// Builds a standalone group with no prior transform, so an unknown mode yields an empty
        /// group that leaves the shape as it is.
        /// </summary>
        private static System.Windows.Media.TransformGroup CreateOrientationTransform(ImageGear.Core.ImGearOrientationModes orientation, System.Windows.Size size) {
            bool flipHorizontal = false;
            bool flipVertical = false;
            double angle = 0d;
            switch (orientation) {
            case ImageGear.Core.ImGearOrientationModes.LEFT_TOP:
                flipHorizontal = true;
                angle = 270d;
                break;
            case ImageGear.Core.ImGearOrientationModes.RIGHT_TOP:
                angle = 90d;
                break;
            case ImageGear.Core.ImGearOrientationModes.TOP_RIGHT:
                flipHorizontal = true;
                break;
            case ImageGear.Core.ImGearOrientationModes.BOTTOM_RIGHT:
                flipHorizontal = true;
                flipVertical = true;
                break;
            case ImageGear.Core.ImGearOrientationModes.RIGHT_BOTTOM:
                flipHorizontal = true;
                angle = 90d;
                break;
            case ImageGear.Core.ImGearOrientationModes.LEFT_BOTTOM:
                angle = 270d;
                break;
            case ImageGear.Core.ImGearOrientationModes.BOTTOM_LEFT:
                flipVertical = true;
                break;
            case ImageGear.Core.ImGearOrientationModes.TOP_LEFT:
                break;
            }
            return CreateTransform(flipHorizontal, flipVertical, angle, size.Width, size.Height);
        }

        /// <summary>
        /// Pure counterpart of ApplyPageTransform, taking width and height explicitly. Example: 90°
        /// with width 200 and height 100 sends (0,100) to (-100,0) and then shifts it by 100 to
        /// (0,0), so the content fills x 0–100 and y 0–200.
        /// </summary>
        private static System.Windows.Media.TransformGroup CreateTransform(bool flipHorizontal, bool flipVertical, double angle, double width, double height) {
            double normalizedAngle = angle % 360d;
            System.Windows.Media.TransformGroup group = new System.Windows.Media.TransformGroup();
            if (flipHorizontal) {
                group.Children.Add(new System.Windows.Media.ScaleTransform(-1d, 1d));
                group.Children.Add(new System.Windows.Media.TranslateTransform(width, 0d));
            }
            if (flipVertical) {
                group.Children.Add(new System.Windows.Media.ScaleTransform(1d, -1d));
                group.Children.Add(new System.Windows.Media.TranslateTransform(0d, height));
            }
            if (normalizedAngle == 90d) {
                group.Children.Add(new System.Windows.Media.RotateTransform(90d));
                group.Children.Add(new System.Windows.Media.TranslateTransform(height, 0d));
            }
            if (normalizedAngle == 180d) {
                group.Children.Add(new System.Windows.Media.RotateTransform(180d, width / 2d, height / 2d));
            }
            if (normalizedAngle == 270d) {
                group.Children.Add(new System.Windows.Media.RotateTransform(270d));
                group.Children.Add(new System.Windows.Media.TranslateTransform(0d, width));
            }
            return group;
        }

        /// <summary>
        /// Takes both resolutions from the parameters of filter 63, looked up by name. The scale is
        /// resolution/96, so 300 dpi gives 3.125 and an 816-unit-wide page renders 2550 pixels
        /// wide.
        /// </summary>
        public override ImageGear.Core.ImGearRasterPage Rasterize() {
            int resolutionX = (int)ImageGear.Formats.ImGearFileFormats.Filters.Get((ImageGear.Formats.ImGearFormats)63).Parameters.GetByName(A.VHF.B(25)).Value;
            int resolutionY = (int)ImageGear.Formats.ImGearFileFormats.Filters.Get((ImageGear.Formats.ImGearFormats)63).Parameters.GetByName(A.VHF.B(48)).Value;
            double scaleX = resolutionX / 96d;
            double scaleY = resolutionY / 96d;
            return RenderPage(scaleX, scaleY, resolutionX, resolutionY);
        }

        public override ImageGear.Core.ImGearRasterPage Rasterize(int bitDepth, int resolutionX, int resolutionY) {
            return RenderPage(resolutionX / 96d, resolutionY / 96d, resolutionX, resolutionY);
        }

        /// <summary>
        /// Derives dpi from scale times 96, truncated. A scale of 1.5 gives 144 dpi.
        /// </summary>
        internal override ImageGear.Core.ImGearRasterPage NB(int bitDepth, double scaleX, double scaleY) {
            return RenderPage(scaleX, scaleY, (int)(scaleX * 96d), (int)(scaleY * 96d));
        }

        /// <summary>
        /// Any angle that is not a multiple of 180 swaps the dimensions, so 90° turns 816x1056 into
        /// 1056x816. The transform is appended before the wrapper is replaced, because
        /// ApplyPageTransform needs the unrotated size for its translations.
        /// </summary>
        internal override void MB(A.QY rotation) {
            System.Windows.Size size = documentPage.Size;
            if (rotation.C % 180d != 0d) {
                double width = size.Width;
                size.Width = size.Height;
                size.Height = width;
            }
            ApplyPageTransform(false, false, rotation.C);
            documentPage = new ImGearXPSPage.XPSDocumentPage((System.Windows.Documents.FixedPage)documentPage.Visual, size);
            InitializeDIB();
        }

        internal override A.SY UB {
            get {
                return (A.SY)783;
            }
        }

        /// <summary>
        /// The bitmap size is the page size times the scale, truncated. At the given dpi, each unit
        /// draws as dpi/96 pixels, so a page-sized shape fills the bitmap. Crops and rotations
        /// already on the FixedPage show in the output; render-time orientation is not applied
        /// here.
        /// </summary>
        private ImageGear.Core.ImGearRasterPage RenderPage(double scaleX, double scaleY, int dpiX, int dpiY) {
            System.Windows.Media.Imaging.RenderTargetBitmap bitmap = new System.Windows.Media.Imaging.RenderTargetBitmap((int)(documentPage.Size.Width * scaleX), (int)(documentPage.Size.Height * scaleY), dpiX, dpiY, System.Windows.Media.PixelFormats.Default);
            System.Windows.Shapes.Rectangle shape = new System.Windows.Shapes.Rectangle();
            System.Windows.Media.VisualBrush brush = new System.Windows.Media.VisualBrush(documentPage.Visual);
            brush.ViewboxUnits = System.Windows.Media.BrushMappingMode.Absolute;
            brush.Viewbox = new System.Windows.Rect(documentPage.Size);
            shape.Fill = brush;
            System.Windows.Size size = new System.Windows.Size(documentPage.Size.Width, documentPage.Size.Height);
            shape.Measure(size);
            System.Windows.Rect bounds = new System.Windows.Rect(0d, 0d, documentPage.Size.Width, documentPage.Size.Height);
            shape.Arrange(bounds);
            shape.UpdateLayout();
            bitmap.Render(shape);
            ImageGear.WPF.BitmapSourceConversion.ImGearBitmapSourceConverter converter = new ImageGear.WPF.BitmapSourceConversion.ImGearBitmapSourceConverter();
            return (ImageGear.Core.ImGearRasterPage)converter.ImGearPageFromBitmapSource(bitmap);
        }

        object System.ICloneable.Clone() {
            return Clone();
        }

        /// <summary>
        /// The copy wraps the same FixedPage instance with the same size and gets a fresh DIB. A
        /// later crop or rotate on either page changes the transform of the visual they share.
        /// </summary>
        public override ImageGear.Core.ImGearPage Clone() {
            ImGearXPSPage clone = new ImGearXPSPage((System.Windows.Documents.FixedPage)documentPage.Visual, documentPage.Size);
            return clone;
        }

        /// <summary>
        /// Packages a FixedPage with its size, passing empty bleed and content boxes to the base
        /// constructor.
        /// </summary>
        internal class XPSDocumentPage : System.Windows.Documents.DocumentPage {
            internal XPSDocumentPage(System.Windows.Documents.FixedPage fixedPage, System.Windows.Size size) : base(fixedPage, size, System.Windows.Rect.Empty, System.Windows.Rect.Empty) {
            }
        }
    }
}
