/*
 * Renders the WPF element held in an ImGearVectorPage's VB into pixels, either for a ZX target or
 * into a new ImGearRasterPage. B and the six-argument C both go through RenderVisual, which paints
 * the element through a VisualBrush on an oriented, clipped Rectangle into an SPE, on the
 * element's dispatcher thread and sized to the target's Q clipped to P. RenderToTarget then hands
 * those pixels to pi.O as a GDI+ bitmap or writes them bottom-up into pi.X, while CopyToRasterPage
 * fills the raster page row by row. The other C overloads turn a resolution or scale into a pixel
 * size at 96 DPI and call the six-argument form.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using ImageGear.Core;
using ImageGear.Display;

namespace A
{
    internal class NPE : BY
    {
        /// <summary>
        /// WPF measures in units of 1/96 inch, so resolution divided by this gives pixels per unit;
        /// 300 DPI, for example, is 3.125 pixels per unit.
        /// </summary>
        private readonly double screenDpi = 96;
        public NPE()
        { }
        /// <summary>
        /// For a GPE with WPF scale settings whose O is null or an HPE, B only hands ivp.VB over as
        /// WpfContent and returns without drawing. Every other case is rasterized by
        /// RenderToTarget, and a null page or target does nothing.
        /// </summary>
        public void B(ImGearVectorPage ivp, ZX pi)
        {
            if (ivp == null || pi == null)
                return;
            // initialDraw stays true only when pi.O is set and is not an HPE, which is the only
            // case in which RenderToTarget reads pi.O. Otherwise the pixels go into pi's own
            // buffer.
            bool initialDraw = true;
            if (pi.O == null || pi.O is HPE)
            {
                GPE graphicPi = pi as GPE;
                if (graphicPi != null && graphicPi.ScaleSettings is ImGearWpfDisplayScaleSettings)
                {
                    graphicPi.WpfContent = ivp.VB as UIElement;
                    if(pi.O != null && graphicPi.WpfContent != null) {
                        HPE k = pi.O as HPE;
                        var f = k.W;
                        var frameworkContent = graphicPi.WpfContent as FrameworkElement;
                        if(f != null && frameworkContent != null)
                        {
                            // A WPF element can have only one parent, so content already under a
                            // parent other than the HPE's W is let go: ivp.VB is cleared and
                            // WpfContent is reassigned from it.
                            if(frameworkContent.Parent != null && frameworkContent.Parent != f)
                            {
                                ivp.VB = null;
                                graphicPi.WpfContent = ivp.VB as UIElement;
                            }
                        }
                    }
                    return;
                }
                initialDraw = false;
            }
            RenderToTarget(ivp, pi, initialDraw);
        }
        /// <summary>
        /// Exports through ImGearPresentationPageDisplay rather than RenderVisual, running inline
        /// on uie's dispatcher thread or through ZQE.Invoke from any other thread. Returns null for
        /// a null page or one whose VB is not a UIElement.
        /// </summary>
        public ImGearRasterPage C(ImGearVectorPage page)
        {
            if (page == null)
            {
                return null;
            }
            if (!(page.VB is UIElement))
            {
                return null;
            }
            UIElement uie = page.VB as UIElement;
            Func<ImGearRasterPage> work =
                delegate ()
                {
                    ImGearPresentationPageDisplay pd = new ImGearPresentationPageDisplay(page);
                    return pd.Export();
                };
            if (!uie.Dispatcher.CheckAccess()) // CheckAccess returns true if you're on the dispatcher thread
            {
                return ZQE.Invoke(uie.Dispatcher, true, System.Windows.Threading.DispatcherPriority.Normal, work) as ImGearRasterPage;
            }
            return work();
        }
        public ImGearRasterPage C(ImGearVectorPage page, double resolutionX, double resolutionY, int bitDepth)
        {
            if (page == null)
            {
                return null;
            }
            // Output size is the DIB size times resolution over 96, starting at origin 0,0; for
            // example, 816 by 1056 at 300 DPI gives 2550 by 3300 pixels.
            double num = resolutionX / this.screenDpi;
            double num2 = resolutionY / this.screenDpi;
            ImGearSize cz = new ImGearSize();
            cz.cX = (int)(page.DIB.Width * num);
            cz.cY = (int)(page.DIB.Height * num2);
            return this.C(page, new ImGearDoublePoint(0.0, 0.0), cz, resolutionX, resolutionY, bitDepth);
        }
        /// <summary>
        /// bitDepth comes before the scales here, unlike the overload above. Size is the DIB size
        /// times each scale and resolution is the scale times 96, so a scale of 2 gives 192 DPI.
        /// </summary>
        public ImGearRasterPage C(ImGearVectorPage page, int bitDepth, double scaleX, double scaleY)
        {
            if (page == null)
            {
                return null;
            }
            ImGearSize cz = new ImGearSize();
            cz.cX = (int)(page.DIB.Width * scaleX);
            cz.cY = (int)(page.DIB.Height * scaleY);
            return this.C(page, new ImGearDoublePoint(0.0, 0.0), cz, scaleX * this.screenDpi, scaleY * this.screenDpi, bitDepth);
        }
        /// <summary>
        /// Renders the window of size pixels at origin, within the page scaled to the given
        /// resolution, into a new page of exactly that size. A non-positive size or resolution is
        /// reported through ImGearException.ThrowError.
        /// </summary>
        public ImGearRasterPage C(ImGearVectorPage page, ImGearDoublePoint origin, ImGearSize size, double resolutionX, double resolutionY, int bitDepth)
        {
            if (page == null)
            {
                return null;
            }
            if (size.cX <= 0 || size.cY <= 0)
            {
                ImGearException.ThrowError(ImGearErrorCodes.IG_ERROR_INVALIDPARAM, KRE.B(244));
            }
            if (resolutionX <= 0.0 || resolutionY <= 0.0)
            {
                ImGearException.ThrowError(ImGearErrorCodes.IG_ERROR_INVALIDPARAM, KRE.B(299));
            }
            ImGearRasterPage imGearRasterPage = null;
            // Only 32 keeps alpha as an RGBA page. Any other depth, such as 1, 8 or 24, yields a
            // 24-bit RGB page, and bitDepth is rewritten to 24 so that the GPE's Z matches the
            // page.
            switch (bitDepth)
            {
                case 32:
                    imGearRasterPage = new ImGearRasterPage(size.cX, size.cY , new ImGearColorSpace(ImGearColorSpaceIDs.IG_IDEAL_RGBA), new int[]
				{
					8,
					8,
					8,
                    8
				}, true);
                    break;
                default:
                    imGearRasterPage = new ImGearRasterPage(size.cX, size.cY, new ImGearColorSpace(ImGearColorSpaceIDs.IG_IDEAL_RGB_I), new int[]
				{
					8,
					8,
					8
				}, true);
                    bitDepth = 24;
                    break;
            }
            double num = resolutionX / this.screenDpi;
            double num2 = resolutionY / this.screenDpi;
            // im spans the whole page at the target resolution; for example, 816 by 1056 at 150
            // DPI gives 1275 by 1650.
            ImGearRectangle im = new ImGearRectangle(0, 0, (int)(page.DIB.Width * num), (int)(page.DIB.Height * num2));
            GPE graphPi = new GPE(null, im, ImGearOrientationModes.IG_ORIENTATION_TOP_LEFT)
            {
                ScaleSettings = new ImGearNativeDisplayScaleSettings(),
                Z = bitDepth
            };
            // Q holds the requested window with inclusive edges: origin (100, 50) with size 200 by
            // 100 gives Left 100, Top 50, Right 299 and Bottom 149.
            graphPi.Q.Left = (int)origin.X;
            graphPi.Q.Top = (int)origin.Y;
            graphPi.Q.Right = (int)origin.X + size.cX - 1;
            graphPi.Q.Bottom = (int)origin.Y + size.cY - 1;
            ImGearRectangle imGearRectangle = new ImGearRectangle(graphPi.Q);
            // Clipping Q to P finds the part of the window that lies on the page. When there is
            // none, the new page is returned without rendering.
            bool unneeded = imGearRectangle.Intersect(graphPi.P);
            if (imGearRectangle.Width == 0 || imGearRectangle.Height == 0)
            {
                return imGearRasterPage;
            }
            GPE c = graphPi;
            c.X = (byte[])imGearRasterPage.DIB.GetImage().Content;
            c.Y = imGearRasterPage.DIB.GetImage().Offset;
            // ImageResolution takes a numerator and a denominator, so fractional DPI is kept
            // exactly: 150.5 DPI gives a scale of 10 and 1505/10, while 300 gives 300/1.
            int num3 = GetResolutionScale(resolutionX);
            int num4 = GetResolutionScale(resolutionY);
            imGearRasterPage.DIB.ImageResolution = new ImGearResolution((int)(resolutionX * num3), num3, (int)(resolutionY * num4), num4, ImGearResolutionUnits.INCHES);

            SPE graphpiVisual = RenderVisual(page, graphPi);
            if (graphpiVisual != null)
            {
                CopyToRasterPage(imGearRasterPage, graphpiVisual);
            }
            return imGearRasterPage;
        }

        /// <summary>
        /// Renders ivp for pi through RenderVisual, then either gives pi.O a GDI+ bitmap or writes
        /// the pixels into pi.X, as initialDraw selects.
        /// </summary>
        private static void RenderToTarget(ImGearVectorPage ivp, ZX pi, bool initialDraw)
        {
            SPE graphpiVisual = RenderVisual(ivp, pi);
            if (graphpiVisual == null)
                return;
            int width = graphpiVisual.C.PixelWidth;
            int height = graphpiVisual.C.PixelHeight;
            if (initialDraw)
            {
                // P and Q appear to be in pixels per metre (39.37 inches per metre). The 0.5 is
                // added so that the cast rounds to the nearest DPI.
                int resolutionX = (int)(pi.O.P / 39.37 + 0.5);
                int resolutionY = (int)(pi.O.Q / 39.37 + 0.5);
                // pi.W selects ARGB, which keeps alpha, or 32-bit RGB, whose fourth byte GDI+
                // ignores.
                System.Drawing.Imaging.PixelFormat bufferType = (pi.W == true ? System.Drawing.Imaging.PixelFormat.Format32bppArgb : System.Drawing.Imaging.PixelFormat.Format32bppRgb);
                byte[] tempBuffer = new byte[width * 4 * height];
                graphpiVisual.C.CopyPixels(tempBuffer, width * 4, 0);
                using (System.Drawing.Bitmap bmp = new System.Drawing.Bitmap(width, height, bufferType))
                {
                    var bitmapdata = bmp.LockBits(new System.Drawing.Rectangle(0, 0, width, height), System.Drawing.Imaging.ImageLockMode.WriteOnly, bufferType);
                    // At 4 bytes per pixel each row is already 4-byte aligned, so the locked
                    // stride equals width * 4 and one flat copy fills the bitmap.
                    System.Runtime.InteropServices.Marshal.Copy(tempBuffer, 0, bitmapdata.Scan0, tempBuffer.Length);
                    bmp.UnlockBits(bitmapdata);

                    bmp.SetResolution(resolutionX, resolutionY);

                    ImGearRectangle drawLocation = new ImGearRectangle(pi.Q); // region we are grabbing data from other file
                    // The bitmap is placed at the top-left of Q clipped to P, the same rectangle
                    // RenderVisual sized it from; bmp is disposed as soon as pi.O.L returns.
                    bool unneeded = drawLocation.Intersect(pi.P);
                    pi.O.L(bmp, drawLocation.Left, drawLocation.Top);
                }
            }
            else
            {
                // pi.X is written in place from byte pi.Y, three bytes per pixel, advancing by one
                // padded row of pi.Z bits per pixel.
                byte[] originByteArray = pi.X;
                byte[] destByteArray = new byte[width * 4];
                int bpp = pi.Z;
                int originArrayPosition = pi.Y;
                // Rows are padded to 32-bit boundaries: width 10 at 24 bpp is 240 bits, (240 + 31)
                // masked down to 256, which is 32 bytes.
                int rowTotalBytes = (int)((uint)(width * bpp + 31 & 0xFFFFFFE0) >> 3);
                // Rows are read from the bottom up, Y running from height - 1 to 0, while the
                // buffer position moves forward, so pi.X receives the last rendered row first.
                var croppedBitmap = new Int32Rect(0, height - 1, width, 1);
                // With pi.W set, pixels whose alpha is below 255 are blended over T, U, V as (c*a
                // + bg*(255 - a)) / 255. For example, c 200, a 128 and bg 255 give (25600 + 32385)
                // / 255 = 227. The sum never exceeds 65025, so it fits in a uint.
                if (pi.W == true)
                {
                    uint bgR = pi.T;
                    uint bgG = pi.U;
                    uint bgB = pi.V;

                    while (croppedBitmap.Y >= 0)
                    {
                        graphpiVisual.C.CopyPixels(croppedBitmap, destByteArray, width * 4, 0);
                        for (int i = 0; i < width; i++)
                        {
                            uint a = destByteArray[(i * 4) + 3];
                            if (a < 255)
                            {
                                uint r = destByteArray[(i * 4) + 0];
                                uint g = destByteArray[(i * 4) + 1];
                                uint b = destByteArray[(i * 4) + 2];
                                r = (r * a) + bgR * (255 - a);
                                g = (g * a) + bgG * (255 - a);
                                b = (b * a) + bgB * (255 - a);
                                originByteArray[originArrayPosition + (i * 3)] = (byte)(r / 255);
                                originByteArray[originArrayPosition + (i * 3) + 1] = (byte)(g / 255);
                                originByteArray[originArrayPosition + (i * 3) + 2] = (byte)(b / 255);
                            }
                            else
                            {
                                originByteArray[originArrayPosition + (i * 3)] = destByteArray[(i * 4)];
                                originByteArray[originArrayPosition + (i * 3) + 1] = destByteArray[(i * 4) + 1];
                                originByteArray[originArrayPosition + (i * 3) + 2] = destByteArray[(i * 4) + 2];
                            }
                        }
                        originArrayPosition += rowTotalBytes;
                        croppedBitmap.Y--;
                    }
                }
                else
                {

                    // Without pi.W, the first three bytes of each pixel are copied as they are and
                    // the fourth is dropped.
                    while (croppedBitmap.Y >= 0)
                    {
                        graphpiVisual.C.CopyPixels(croppedBitmap, destByteArray, width * 4, 0);
                        for (int i = 0; i < width; i++)
                        {
                            originByteArray[originArrayPosition + (i * 3)] = destByteArray[(i * 4)];
                            originByteArray[originArrayPosition + (i * 3) + 1] = destByteArray[(i * 4) + 1];
                            originByteArray[originArrayPosition + (i * 3) + 2] = destByteArray[(i * 4) + 2];
                        }
                        originArrayPosition += rowTotalBytes;
                        croppedBitmap.Y--;
                    }
                }
            }
        }

        /// <summary>
        /// Draws page.VB, sized to pi.P and oriented by pi.R, into an SPE cropped to Q clipped to
        /// P, on the element's dispatcher thread. Returns null when VB is not a UIElement.
        /// </summary>
        private static SPE RenderVisual(ImGearVectorPage page, ZX pi)
        {
            if (!(page.VB is UIElement)) { return null; }
            UIElement uie = page.VB as UIElement;
            Func<SPE> work =
                delegate ()
                {
                    Size renderSize = new Size(pi.P.Width, pi.P.Height);
                    renderSize = GetOrientedSize(pi.R, renderSize);
                    Rect renederRect = new Rect(new Point(0, 0), renderSize);
                    Rectangle rectTemp = new Rectangle();
                    rectTemp.Stretch = System.Windows.Media.Stretch.Fill;
                    // A VisualBrush paints uie without re-parenting it, and Stretch.Fill scales
                    // that painting to the rectangle's oriented size.
                    rectTemp.Fill = new VisualBrush(uie);
                    rectTemp.RenderTransform = CreateOrientationTransform(pi.R, renderSize);
                    rectTemp.Clip = new RectangleGeometry(renederRect);
                    rectTemp.Width = renderSize.Width;
                    rectTemp.Height = renderSize.Height;
                    rectTemp.Measure(renderSize);
                    rectTemp.Arrange(renederRect);
                    rectTemp.UpdateLayout(); // important for drawing visual
                    // When P starts before Q, a shift of P minus Q is appended. For example,
                    // P.Left 0 and Q.Left 100 give -100, so the content at Q's left edge lands at
                    // x 0 of the cropped result.
                    if (pi.P.Left < pi.Q.Left)
                    {
                        (rectTemp.RenderTransform as TransformGroup).Children.Add(new TranslateTransform(pi.P.Left - pi.Q.Left, 0));
                    }
                    if (pi.P.Top < pi.Q.Top)
                    {
                        (rectTemp.RenderTransform as TransformGroup).Children.Add(new TranslateTransform(0, pi.P.Top - pi.Q.Top));
                    }

                    ImGearRectangle imGearRectangle = new ImGearRectangle(pi.Q);
                    bool unneeded = imGearRectangle.Intersect(pi.P);
                    SPE k = new SPE(imGearRectangle.Width, imGearRectangle.Height);
                    k.F(rectTemp, null);
                    // Freezing makes the bitmap read-only and usable from threads other than the
                    // one that drew it, which matters when the work ran on uie's dispatcher thread
                    // rather than the caller's.
                    k.C.Freeze();
                    return k;
                };
            if (!uie.Dispatcher.CheckAccess()) // CheckAccess returns true if you're on the dispatcher thread
            {
                return ZQE.Invoke(uie.Dispatcher, true, System.Windows.Threading.DispatcherPriority.Normal, work) as SPE;
            }
            return work();
        }
        /// <summary>
        /// Copies rendered row j into raster row j, top-down, reading four bytes per source pixel;
        /// the raster's bit depth decides whether 4 or 3 bytes are written per pixel.
        /// </summary>
        private static void CopyToRasterPage(ImGearRasterPage page, SPE visual)
        {
            int width = visual.C.PixelWidth;
            int height = visual.C.PixelHeight;
            byte[] destByteArray = new byte[width * 4];
            switch (page.DIB.BitDepth)
            {
                case 32:
                    var croppedBitmapRGBA = new Int32Rect(0, 0, width, 1);
                    for (var j = 0; j < height; j++)
                    {
                        ImGearArrayRef arrRef = page.DIB.GetRaster(j);
                        byte[] bytes = (byte[])arrRef.Content;
                        int pos = arrRef.Offset;
                        visual.C.CopyPixels(croppedBitmapRGBA, destByteArray, width * 4, 0);
                        for (int i = 0; i < width; i++)
                        {

                            // The first three bytes are written in reverse order and the fourth is
                            // kept as it is; the other depths do the same but drop the fourth.
                            bytes[pos + (i * 4) + 2] = destByteArray[(i * 4)];
                            bytes[pos + (i * 4) + 1] = destByteArray[(i * 4) + 1];
                            bytes[pos + (i * 4) + 0] = destByteArray[(i * 4) + 2];
                            bytes[pos + (i * 4) + 3] = destByteArray[(i * 4) + 3];
                        }
                        croppedBitmapRGBA.Y += 1;
                    }
                    break;
                default:
                    var croppedBitmapRGB = new Int32Rect(0, 0, width, 1);
                    for (var j = 0; j < height; j++)
                    {
                        ImGearArrayRef arrRef = page.DIB.GetRaster(j);
                        byte[] bytes = (byte[])arrRef.Content;
                        int pos = arrRef.Offset;
                        visual.C.CopyPixels(croppedBitmapRGB, destByteArray, width * 4, 0);
                        for (int i = 0; i < width; i++)
                        {

                            bytes[pos + (i * 3) + 2] = destByteArray[(i * 4)];
                            bytes[pos + (i * 3) + 1] = destByteArray[(i * 4) + 1];
                            bytes[pos + (i * 3) + 0] = destByteArray[(i * 4) + 2];
                        }
                        croppedBitmapRGB.Y = croppedBitmapRGB.Y + 1;
                    }
                    break;
            }

        }
        /// <summary>
        /// Exactly the four modes that CreateOrientationTransform rotates by 90 or 270 degrees swap
        /// width and height, so an 800 by 600 target renders as 600 by 800.
        /// </summary>
        private static System.Windows.Size GetOrientedSize(ImGearOrientationModes orientation, System.Windows.Size size)
        {
            switch (orientation)
            {
                case ImGearOrientationModes.IG_ORIENTATION_VERTICAL_TOP_RIGHT:
                case ImGearOrientationModes.IG_ORIENTATION_DIAGONAL_BOTTOM_LEFT:
                case ImGearOrientationModes.IG_ORIENTATION_VERTICAL_BOTTOM_RIGHT:
                case ImGearOrientationModes.IG_ORIENTATION_DIAGONAL_TOP_LEFT:
                    return new System.Windows.Size(size.Height, size.Width);
                default:
                    return size;
            }
        }

        /// <summary>
        /// Maps each orientation to flips and an angle of 90 or 270. TOP_LEFT and any unlisted mode
        /// give an empty group, which is the identity, and no mode uses 180.
        /// </summary>
        private static TransformGroup CreateOrientationTransform(ImGearOrientationModes orientation, System.Windows.Size size)
        {
            bool flipHorizontal = false;
            bool flipVertical = false;
            double angle = 0.0;
            switch (orientation)
            {
                case ImGearOrientationModes.IG_ORIENTATION_VERTICAL_TOP_RIGHT:
                    flipHorizontal = true;
                    angle = 270.0;
                    break;
                case ImGearOrientationModes.IG_ORIENTATION_VERTICAL_BOTTOM_RIGHT:
                    angle = 90.0;
                    break;
                case ImGearOrientationModes.IG_ORIENTATION_TOP_RIGHT:
                    flipHorizontal = true;
                    break;
                case ImGearOrientationModes.IG_ORIENTATION_BOTTOM_RIGHT:
                    flipHorizontal = true;
                    flipVertical = true;
                    break;
                case ImGearOrientationModes.IG_ORIENTATION_DIAGONAL_TOP_LEFT:
                    flipHorizontal = true;
                    angle = 90.0;
                    break;
                case ImGearOrientationModes.IG_ORIENTATION_DIAGONAL_BOTTOM_LEFT:
                    angle = 270.0;
                    break;
                case ImGearOrientationModes.IG_ORIENTATION_BOTTOM_LEFT:
                    flipVertical = true;
                    break;
                default:
                    break;
            }
            return CreateTransform(flipHorizontal, flipVertical, angle, size.Width, size.Height);
        }

        /// <summary>
        /// Children of a TransformGroup apply in order, so flips come before rotation. Each flip is
        /// followed by a shift that brings content back into the positive range: flipping x sends 0
        /// to width and width to 0.
        /// </summary>
        private static TransformGroup CreateTransform(bool flipHorizontal, bool flipVertical, double angle, double width, double height)
        {
            // Only 90, 180 and 270 after the modulo add a rotation. 450 becomes 90, while -90
            // stays -90 and adds none.
            double num = angle % 360.0;
            TransformGroup transformGroup = new TransformGroup();
            if (flipHorizontal)
            {
                transformGroup.Children.Add(new ScaleTransform(-1.0, 1.0));
                transformGroup.Children.Add(new TranslateTransform(width, 0.0));
            }
            if (flipVertical)
            {
                transformGroup.Children.Add(new ScaleTransform(1.0, -1.0));
                transformGroup.Children.Add(new TranslateTransform(0.0, height));
            }
            // Rotating 90 degrees about the origin sends (x, y) to (-y, x). The shift by height
            // moves y in 0..height to x in 0..height; 270 does the same with width.
            if (num == 90.0)
            {
                transformGroup.Children.Add(new RotateTransform(90.0));
                transformGroup.Children.Add(new TranslateTransform(height, 0.0));
            }
            if (num == 180.0)
            {
                transformGroup.Children.Add(new RotateTransform(180.0, width / 2.0, height / 2.0));
            }
            if (num == 270.0)
            {
                transformGroup.Children.Add(new RotateTransform(270.0));
                transformGroup.Children.Add(new TranslateTransform(0.0, width));
            }
            return transformGroup;
        }
        /// <summary>
        /// Returns the smallest power of ten, up to 10^9, that makes the value an integer within
        /// 0.0001. If none does, or the scaled value passes the int range, it throws
        /// too-many-decimal-places. For example, 72.25 gives 100.
        /// </summary>
        private static int GetResolutionScale(double value)
        {
            double num = 1.0;
            int num2 = 10;
            double num3 = 0.0001;
            int i;
            for (i = 0; i < num2; i++)
            {
                // Only a fraction just above a whole number passes, since the test is the value
                // minus its floor. A value slightly below one, such as 299.99999, needs further
                // powers of ten.
                if (value * num - Math.Floor(value * num) < num3)
                {
                    break;
                }
                num *= 10.0;
            }
            if (i >= num2 || value * num > int.MaxValue)
            {
                ImGearException.ThrowError(ImGearErrorCodes.IG_ERROR_TOO_MANY_DECIMAL_PLACES, KRE.B(356), (int)value);
            }
            return (int)num;
        }
    }
}
