/*
 * Stamps a rendered runtime component over images, but only while the license type is SDK, which
 * is the default; for any other type every RenderSignature overload returns its input unchanged.
 * Touch creates an instance and registers it with ImGearLicense. Raster pages and
 * GraphicsAttributes targets are rendered on a dedicated STA background thread that the caller
 * joins at once, so each call stays synchronous. Every path builds a RuntimeComponents or
 * BrightRuntimeComponents element and sizes and places it with ImgObjectsHelper. It then draws the
 * element into a PreviewSource through a VisualBrush-filled rectangle and merges the result into
 * the target.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Resources;
using System.Windows.Shapes;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.Threading;

using ImageGear.Core;

 namespace ImGearWPF
 {
    internal class RuntimeLicense : License
    {
		/// <summary>
		/// Set to SDK by the constructor; that value enables every rendering path and makes
		/// IsDesigner true.
		/// </summary>
		private LicenseTypes m_licenseType;
		/// <summary>
		/// Serializes only the construction of BrightRuntimeComponents, which can happen on several
		/// worker threads at once; the next lock does the same for RuntimeComponents.
		/// </summary>
		private readonly Object LockRenderingOverSthread = new Object();
        private readonly Object LockRenderingDesignPreview = new Object();

		public RuntimeLicense ()
		{
			m_licenseType = LicenseTypes.SDK;
		}
		
        public LicenseTypes LicenseType
		{
			set
			{
				m_licenseType = value;
			}
			get 
			{
				return m_licenseType;
			}
		}

        /// <summary>
        /// Each call hands a newly created instance, which starts as SDK, to ImGearLicense.Add.
        /// </summary>
        public static void Touch()
        {
            ImGearLicense.Add(new RuntimeLicense());
        }

        public override bool IsDesigner
        {
            get
            {
                return (LicenseType == LicenseTypes.SDK);
            }
        }

        public override void Unlock(bool locked)
        {
        }

        /// <summary>
        /// Non-raster pages come back untouched. A raster page is cloned so the caller's page is
        /// never drawn on. The colour space, masked with ColorSpaceMask, picks the path: RGB or BGR
        /// pages use the bright component and DrawForPreview, while any other space, for example
        /// grayscale, uses the transparency variant.
        /// </summary>
        public override ImGearPage RenderSignature(ImGearPage page)
        {
            if (LicenseType != LicenseTypes.SDK)
            {
                return page;
            }

            if (page is ImGearRasterPage)
            {
                ImGearRasterPage clone = page.Clone() as ImGearRasterPage;
                ImGearColorSpaceIDs colorSpace = (page.DIB.ColorSpace.Value & ImGearColorSpaceIDs.ColorSpaceMask);

                if (colorSpace == ImGearColorSpaceIDs.RGB ||
                    colorSpace == ImGearColorSpaceIDs.BGR)
                {
                    // WPF elements must be created on an STA thread; Join blocks until rendering
                    // finishes, and IsBackground keeps the worker from holding the process open.
                    Thread t = new Thread(new ParameterizedThreadStart(RenderSignatureForPreview));
                    t.SetApartmentState(ApartmentState.STA);
                    t.IsBackground = true;
                    t.Start(clone);
                    t.Join();
                }
                else
                {
                    Thread t = new Thread(new ParameterizedThreadStart(RenderSignatureForPreviewWithTransparency));
                    t.SetApartmentState(ApartmentState.STA);
                    t.IsBackground = true;
                    t.Start(clone);
                    t.Join();
                 }
                // The clone is the object passed to the worker, so it is what the worker drew on.
                return clone;
            }

            return page;
        }

        /// <summary>
        /// Runs on the caller's thread. A PreviewSource is drawn on in place and returned. A
        /// BitmapSource is wrapped, and wpfSource.Source is returned rather than the argument. A
        /// UIElement comes back inside a new Canvas. Any other type goes to
        /// ImGearException.ThrowError.
        /// </summary>
        public override object RenderSignature(object image)
        {
            if (LicenseType != LicenseTypes.SDK)
            {
                return image;
            }

            if (image is PreviewSource)
            {
                RenderSignatureForPreviewSource(image as PreviewSource);
                return image;
            }
            else if (image is BitmapSource)
            {
                PreviewSource wpfSource = new PreviewSource(image as BitmapSource);
                RenderSignatureForPreviewSource(wpfSource);
                return wpfSource.Source;
            }
            else if (image is UIElement)
            {
                return RenderSignatureForThumbnailThread(image as UIElement);
            }

            ImGearException.ThrowError(ImGearErrorCodes.CommonInvalidArgument, RDF.B(26202));
            return null;
        }

        /// <summary>
        /// A BitmapSource is drawn at the given region and orientation. For GraphicsAttributes the
        /// three arguments are packed into one helper because ParameterizedThreadStart passes a
        /// single object; the drawing goes into the attributes themselves, so the original object
        /// is returned.
        /// </summary>
        public override object RenderSignature(object image, ImGearRectangle region, ImGearOrientationModes orientation)
        {
            if (LicenseType != LicenseTypes.SDK)
            {
                return image;
            }


            if (image is BitmapSource)
            {
                PreviewSource wpfSource = new PreviewSource(image as BitmapSource);
                RenderSignatureForViewer(wpfSource, region, orientation);
                return wpfSource.Source;
            }
            else if (image is GraphicsAttributes)
            {
                GraphicsAttributesHelper helper = new GraphicsAttributesHelper(image as GraphicsAttributes, region, orientation);
                Thread t = new Thread(new ParameterizedThreadStart(RenderSignatureForViewerThread));
                t.SetApartmentState(ApartmentState.STA);
                t.IsBackground = true;
                t.Start(helper);
                t.Join();
                return image;
            }

            ImGearException.ThrowError(ImGearErrorCodes.CommonInvalidArgument, RDF.B(26202));
            return null;
        }

		/// <summary>
		/// Thread entry point; any argument that is not an ImGearRasterPage is ignored.
		/// </summary>
		private void RenderSignatureForPreview(object obj)
		{
			if (obj is ImGearRasterPage)
			{
				RenderSignatureForPreview(obj as ImGearRasterPage);
			}
		}

        /// <summary>
        /// The helper scales the component's design size to the page size at TopLeft. The component
        /// is drawn at (0,0) so it fills a preview of exactly that size, and the result is merged
        /// into the page at helper.Translate using the component's transparent and bright colours.
        /// </summary>
        private void RenderSignatureForPreview(ImGearRasterPage page)
        {
            BrightRuntimeComponents comp;
            lock (LockRenderingOverSthread)
            {
                comp = new BrightRuntimeComponents();
            }
            ImgObjectsHelper objhelper = new ImgObjectsHelper(comp.DesignWidth, comp.DesignHeight, 0, 0, page.DIB.Width, page.DIB.Height, ImGearOrientationModes.TopLeft);
            System.Windows.Size size = objhelper.Size;
            PreviewSource preview = new PreviewSource((int)size.Width, (int)objhelper.Size.Height);
            RenderingOverPreviewForWPF(preview, comp, objhelper, new ImGearPoint(0, 0));
            ImGearRasterPage resultPage = preview.GetRasterPage();
            ImGearDIBHelper.DrawForPreview(page, resultPage, comp.TransparentColor, comp.BrightColor, objhelper.Translate);
        }

        /// <summary>
        /// Covers the whole source: the region spans its full pixel size, with TopLeft orientation.
        /// </summary>
        private void RenderSignatureForPreviewSource(PreviewSource preview)
        {
            ImGearRectangle region = new ImGearRectangle(0, 0, preview.Source.PixelWidth, preview.Source.PixelHeight);
            RenderSignatureForViewer(preview, region, ImGearOrientationModes.TopLeft);
        }
        
 		private void RenderSignatureForPreviewWithTransparency(object obj)
		{
			if (obj is ImGearRasterPage)
			{
				RenderSignatureForPreviewWithTransparency(obj as ImGearRasterPage);
			}
		}

        /// <summary>
        /// Same sequence as the bright variant, but with RuntimeComponents and a merge that takes
        /// only the transparent colour.
        /// </summary>
        private void RenderSignatureForPreviewWithTransparency(ImGearRasterPage page)
        {
            RuntimeComponents comp;
            lock (LockRenderingDesignPreview)
            {
                comp = new RuntimeComponents();
            }
            ImgObjectsHelper objhelper = new ImgObjectsHelper(comp.DesignWidth, comp.DesignHeight, 0, 0,
                 page.DIB.Width, page.DIB.Height, ImGearOrientationModes.TopLeft);
            System.Windows.Size size = objhelper.Size;
            PreviewSource preview = new PreviewSource((int)size.Width, (int)objhelper.Size.Height);
            RenderingOverPreviewForWPF(preview, comp, objhelper, new ImGearPoint(0, 0));
            ImGearRasterPage resultPage1 = preview.GetRasterPage();
            ImGearDIBHelper.DrawForPreviewWithTransparency(page, resultPage1, comp.TransparentColor, objhelper.Translate);
        }

        private void RenderSignatureForViewerThread(object param)
        {
            if (param is GraphicsAttributesHelper)
            {
                GraphicsAttributesHelper helper = param as GraphicsAttributesHelper;
                RenderUIElementForViewer(helper.GA, helper.Region, helper.Orientation);
            }
        }

        /// <summary>
        /// Renders into an offscreen preview the size of the region with its origin at (0,0). It
        /// then copies the pixels into a GDI+ bitmap and draws that at the region's top-left corner
        /// on ga.
        /// </summary>
        private void RenderUIElementForViewer(GraphicsAttributes ga, ImGearRectangle region, ImGearOrientationModes orientation)
        {
            ImGearRectangle newRegion = new ImGearRectangle(0, 0, region.Width, region.Height);
            PreviewSource preview = new PreviewSource(region.Width, region.Height);
            RenderSignatureForViewer(preview, newRegion, orientation);
            // Subtracts 0.5, divides by 39.37 and truncates; for example, 3800 gives 3799.5 /
            // 39.37 ≈ 96.5, so 96.
            int resX = (int)((ga.ScreenResolutionX - 0.5) / 39.37);
            int resY = (int)((ga.ScreenResolutionY - 0.5) / 39.37);
            int width = (int)preview.Source.Width;
            int height = (int)preview.Source.Height;
            // A stride of 4 bytes per pixel matches Format32bppRgb, whose rows have no padding, so
            // one Marshal.Copy fills the locked bits row for row.
            byte[] buffer = new byte[width * 4 * height];
            preview.Source.CopyPixels(buffer, width * 4, 0);
            System.Drawing.Bitmap image = new System.Drawing.Bitmap(width, height, System.Drawing.Imaging.PixelFormat.Format32bppRgb);
            try
            {
                BitmapData bmpdata = image.LockBits(new System.Drawing.Rectangle(0, 0, width, height), ImageLockMode.WriteOnly,
                    System.Drawing.Imaging.PixelFormat.Format32bppRgb);
                Marshal.Copy(buffer, 0, bmpdata.Scan0, buffer.Length);
                image.UnlockBits(bmpdata);
                // Every black pixel becomes transparent, so those pixels of the copied preview do
                // not cover the target when drawn.
                image.MakeTransparent(System.Drawing.Color.Black);
                image.SetResolution(resX, resY);
                ga.DrawImage(image, region.Left, region.Top);
            }
            finally
            {
                // Runs even if locking or drawing throws, so the GDI+ bitmap is always released.
                if (image != null)
                {
                    ((IDisposable)image).Dispose();
                }
            }
        }

        /// <summary>
        /// The component is built before the null check, so a preview with no Source returns
        /// without drawing. When renderAt is at least as large as the source in both dimensions, it
        /// is moved to the origin with its size kept. For example, (10,20)-(110,220) on a 100×200
        /// source becomes (0,0)-(100,200).
        /// </summary>
        private void RenderSignatureForViewer(PreviewSource preview, ImGearRectangle renderAt, ImGearOrientationModes orientation)
        {
            RuntimeComponents comp;
            lock (LockRenderingDesignPreview)
            {
                comp = new RuntimeComponents();
            }

			if (preview.Source == null)
			{
				return;
			}
			
            if (renderAt.Width >= preview.Source.PixelWidth)
            {
                if (renderAt.Height >= preview.Source.PixelHeight)
                {
                    renderAt.Right -= renderAt.Left;
                    renderAt.Bottom -= renderAt.Top;
                    renderAt.Top = renderAt.Left = 0;
                }
            }

            ImgObjectsHelper helper = new ImgObjectsHelper(comp.DesignWidth, comp.DesignHeight, renderAt.Left,
                renderAt.Top, renderAt.Width, renderAt.Height, orientation);

            // Lock is called before the visual is drawn into the preview.
            preview.Lock();
            RenderingOverPreviewForWPF(preview, comp, helper);
        }

        /// <summary>
        /// Uses the helper's own Translate as the drawing offset.
        /// </summary>
        private void RenderingOverPreviewForWPF(PreviewSource ps, UIElement comp, ImgObjectsHelper helper)
        {
            RenderingOverPreviewForWPF(ps, comp, helper, helper.Translate);
        }
        
 		/// <summary>
 		/// The rectangle is filled with a VisualBrush of the component and carries the helper's
 		/// transform. It must be measured, arranged at the offset and laid out before DrawVisual,
 		/// because an element that was never arranged has no size to render.
 		/// </summary>
 		private void RenderingOverPreviewForWPF(PreviewSource ps, UIElement comp, ImgObjectsHelper helper, ImGearPoint Translate)
        {
            VisualBrush vb = new VisualBrush(comp);
            System.Windows.Rect rt = new System.Windows.Rect(Translate.X, Translate.Y, helper.Size.Width, helper.Size.Height);
            System.Windows.Shapes.Rectangle rect = new System.Windows.Shapes.Rectangle();
            rect.Stretch = Stretch.Fill;
            rect.Width = helper.Size.Width;
            rect.Height = helper.Size.Height;
            rect.Fill = vb;
            rect.RenderTransform = helper.Transform;
            rect.Measure(helper.Size);
            rect.Arrange(rt);
            rect.UpdateLayout();
            ps.DrawVisual(rect, null);
        }

        /// <summary>
        /// The component is added after the element, so the Canvas draws it on top. Only when the
        /// element is a Rectangle is the component scaled and moved to fit it; any other element
        /// gets the component at its default layout.
        /// </summary>
        private UIElement RenderSignatureForThumbnailThread(UIElement element)
        {
            RuntimeComponents comp;
            lock (LockRenderingDesignPreview)
            {
                comp = new RuntimeComponents();
            }
            Canvas canvas = new Canvas();
            canvas.Children.Add(element);
            canvas.Children.Add(comp);
            if (element is System.Windows.Shapes.Rectangle)
            {
                System.Windows.Shapes.Rectangle rect = element as System.Windows.Shapes.Rectangle;
                ImgObjectsHelper objhelper = new ImgObjectsHelper(comp.DesignWidth, comp.DesignHeight, 0, 0, (int)rect.Width, (int)rect.Height, ImGearOrientationModes.TopLeft);
                ScaleTransform scaleTransform = new ScaleTransform();
                scaleTransform.ScaleX = objhelper.ScaleValue;
                scaleTransform.ScaleY = objhelper.ScaleValue;

                TranslateTransform translateTransform = new TranslateTransform();

                translateTransform.X = objhelper.Translate.X;
                translateTransform.Y = objhelper.Translate.Y;

                // Scale comes before translate in the group, so the Translate offset is applied in
                // already-scaled output pixels.
                TransformGroup tg = new TransformGroup();
                tg.Children.Add(scaleTransform);
                tg.Children.Add(translateTransform);
                comp.RenderTransform = tg;

                comp.Measure(objhelper.Size);
                comp.Arrange(new System.Windows.Rect(0, 0, objhelper.Size.Width, objhelper.Size.Height));
                comp.UpdateLayout();
            }
            return canvas;
        }
	}
 }
