namespace ImageGear.Display
{
	using ImageGear.Core;
	using ImageGear.ART;
	using System;
	using System.ComponentModel;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Data;
	using System.Windows.Media;
	using System.Windows.Media.Imaging;
	using ImGearPresentationBitmapDevice = A.WpfSurfaceBase;
	using ImGearPresentationDevice = A.CanvasSurface;
	using ImGearPresentationBitmapImageDevice = A.JPE;
	using OffscreenBitmapDevice = A.BitmapRenderTarget;
	using ImGearVectorDisplayArguments = A.GPE;

	/// <summary>
	/// Represents a layered wrapper around the display settings options applied to the underlying page.
	/// The ImGearPresentationPageDisplay class can be applied to a WPF image element to control the display of the 
	/// page settings of the element.
	/// </summary>
	public sealed class ImGearPresentationPageDisplay : DependencyObject, IImGearPageDisplay, ICloneable
	{
		#region Fields

		/// <summary>
		/// Set only on the temporary display that Export builds. When true, the drawing paths skip
		/// the ImGearLicense.DebugInject step, so exported pixels contain only the page and its
		/// annotations.
		/// </summary>
		private bool m_ExportMode = false;

		/// <summary>
		/// Static field, so one annotation controller is shared by all instances.
		/// </summary>
		private static ImGearAnnotationController m_AnnotationController;
		private ImGearPageDisplay m_PageDisplay;
		/// <summary>
		/// Multiplies the annotation scale factor and is passed to every hit test, so hit tests and
		/// drawn annotations use the same scale. The default of 1 means no extra scaling.
		/// </summary>
		private double m_DeviceScaleFactor = 1;
		/// <summary>
		/// Cached from the last DrawToDevice call that received settings. Later hit tests reuse it,
		/// so they follow the transparency of the most recent draw.
		/// </summary>
		private bool m_IsTransparent = false;

		/// <summary>Identifies the Page dependency property.</summary>
		public static readonly DependencyProperty PageProperty;
		/// <summary>Identifies the ARTPage dependency property.</summary>
		public static readonly DependencyProperty ARTPageProperty;
		/// <summary>Identifies the Channels dependency property.</summary>
		public static readonly DependencyProperty ChannelsProperty;
		/// <summary>Identifies the DICOMDisplaySettings dependency property.</summary>
		public static readonly DependencyProperty DICOMDisplaySettingsProperty;
		/// <summary>Identifies the LUT dependency property.</summary>
		public static readonly DependencyProperty LUTProperty;
		/// <summary>Identifies the Orientation dependency property.</summary>
		public static readonly DependencyProperty OrientationProperty;
		/// <summary>Identifies the Contrast dependency property.</summary>
		public static readonly DependencyProperty ContrastProperty;
		/// <summary>Identifies the Brightness dependency property.</summary>
		public static readonly DependencyProperty BrightnessProperty;
		/// <summary>Identifies the Gamma dependency property.</summary>
		public static readonly DependencyProperty GammaProperty;

		#endregion

		#region Static Constructor

		static ImGearPresentationPageDisplay()
		{
			PageProperty = DependencyProperty.Register("Page", typeof(ImGearPage), typeof(ImGearPresentationPageDisplay), new PropertyMetadata(null));
			ARTPageProperty = DependencyProperty.Register("ARTPage", typeof(ImGearAnnotationPage), typeof(ImGearPresentationPageDisplay), new PropertyMetadata(null));

			ChannelsProperty = DependencyProperty.Register("Channels", typeof(ImGearDisplayChannels), typeof(ImGearPresentationPageDisplay), new PropertyMetadata(null));
			DICOMDisplaySettingsProperty = DependencyProperty.Register("DICOMDisplaySettings", typeof(IImGearDICOMDisplaySettings), typeof(ImGearPresentationPageDisplay), new PropertyMetadata(null));
			LUTProperty = DependencyProperty.Register("LUT", typeof(ImGearMultichannelLUT), typeof(ImGearPresentationPageDisplay), new PropertyMetadata(null));
			OrientationProperty = DependencyProperty.Register("Orientation", typeof(IImGearOrientation), typeof(ImGearPresentationPageDisplay), new PropertyMetadata(null));
			ContrastProperty = DependencyProperty.Register("Contrast", typeof(double), typeof(ImGearPresentationPageDisplay), new PropertyMetadata(1.0));
			BrightnessProperty = DependencyProperty.Register("Brightness", typeof(double), typeof(ImGearPresentationPageDisplay), new PropertyMetadata(0.0));
			GammaProperty = DependencyProperty.Register("Gamma", typeof(double), typeof(ImGearPresentationPageDisplay), new PropertyMetadata(1.0));

			// This runs once per AppDomain, before any instance exists. It installs the WPF
			// annotation controller creator and the shared controller that every instance uses for
			// hit testing and annotation drawing.
			ImGearARTPage.ARTControllerCreator = new ImGearPresentationAnnotationControllerCreator();
			AnnotationController = new ImGearPresentationAnnotationController();

			ImGearPresentation.Initialize();
		}

		#endregion

		#region Constructor

		internal ImGearPresentationPageDisplay(ImGearPage page, string artData)
		{
			m_PageDisplay = new ImGearPageDisplay(page, artData);
			// Every constructor forces a transparent background. Opaque clearing happens only when
			// a caller later sets an opaque or highlight mode.
			m_PageDisplay.Background.Mode = ImGearBackgroundModes.Transparent;
			SetupBindings();
		}

		internal ImGearPresentationPageDisplay(ImGearPage page, bool internalUse)
		{
			m_PageDisplay = new ImGearPageDisplay(page, internalUse);
			m_PageDisplay.Background.Mode = ImGearBackgroundModes.Transparent;
			SetupBindings();
		}

		/// <overloads>
		/// <summary>
		/// Initializes a new instance of the ImGearPresentationPageDisplay class.
		/// </summary>
		/// </overloads>
		/// <summary>
		/// Initializes a new instance of the ImGearPresentationPageDisplay class based on the specified Page and
		/// annotation page.
		/// </summary>
		/// <param name="page">The page that the display operations apply to.</param>
		/// <param name="artPage">The annotation page to apply to the Page.</param>
		public ImGearPresentationPageDisplay(ImGearPage page, ImGearAnnotationPage artPage)
		{
			m_PageDisplay = new ImGearPageDisplay(page, artPage);
			m_PageDisplay.Background.Mode = ImGearBackgroundModes.Transparent;
			SetupBindings();
		}

		/// <summary>
		/// Initializes a new instance of the ImGearPresentationPageDisplay class based on the specified Page.
		/// </summary>
		/// <param name="page">The page that the display operations apply to.</param>
		public ImGearPresentationPageDisplay(ImGearPage page)
		{
			m_PageDisplay = new ImGearPageDisplay(page);
			m_PageDisplay.Background.Mode = ImGearBackgroundModes.Transparent;
			SetupBindings();
		}

		/// <summary>
		/// Initializes a new instance of the ImGearPresentationPageDisplay class with no specified page or ART.
		/// </summary>
		public ImGearPresentationPageDisplay()
		{
			m_PageDisplay = new ImGearPageDisplay();
			m_PageDisplay.Background.Mode = ImGearBackgroundModes.Transparent;
			SetupBindings();
		}

		internal ImGearPresentationPageDisplay(ImGearPageDisplay pageDisplay)
		{
			// A null argument falls back to an empty display, so the wrapper always has a non-null
			// m_PageDisplay to bind to.
			if (pageDisplay != null)
				m_PageDisplay = pageDisplay;
			else
				m_PageDisplay = new ImGearPageDisplay();

			m_PageDisplay.Background.Mode = ImGearBackgroundModes.Transparent;
			SetupBindings();

			// The bindings have already been created against m_PageDisplay, so the state copied
			// here reaches the dependency properties through those bindings. When pageDisplay is
			// non-null, m_PageDisplay is that same object, so each assignment writes a property's
			// value back onto itself.
			if (pageDisplay != null)
			{
				m_PageDisplay.ScrollState = pageDisplay.ScrollState;
				m_PageDisplay.Renderer = pageDisplay.Renderer;
				m_PageDisplay.ColorAntiAlias = pageDisplay.ColorAntiAlias;
				m_PageDisplay.DICOMSettings = pageDisplay.DICOMSettings;
				m_PageDisplay.State = pageDisplay.State;
				m_PageDisplay.ArtPage = pageDisplay.ArtPage;
				m_PageDisplay.CurrentPage = pageDisplay.CurrentPage;
				m_PageDisplay.ZoomState = pageDisplay.ZoomState;
				m_PageDisplay.Format = pageDisplay.Format;
				m_PageDisplay.ContrastInfo = pageDisplay.ContrastInfo;
				m_PageDisplay.LayoutState = pageDisplay.LayoutState;
				m_PageDisplay.ResampleState = pageDisplay.ResampleState;
				m_PageDisplay.AntiAliasState = pageDisplay.AntiAliasState;
			}
		}

		private void SetupBindings()
		{
			Binding pageBinding = new Binding();
			pageBinding.Source = m_PageDisplay;
			pageBinding.Path = new PropertyPath("Page");
			pageBinding.Mode = BindingMode.TwoWay;
			// ClearValue drops any local value before the binding is attached, so the property
			// reads through to m_PageDisplay rather than keeping a value set earlier.
			ClearValue(PageProperty);
			BindingExpressionBase expression = BindingOperations.SetBinding(this, PageProperty, pageBinding);

			Binding artPageBinding = new Binding();
			artPageBinding.Source = m_PageDisplay;
			artPageBinding.Path = new PropertyPath("ARTPage");
			artPageBinding.Mode = BindingMode.TwoWay;
			ClearValue(ARTPageProperty);
			BindingOperations.SetBinding(this, ARTPageProperty, artPageBinding);

			Binding lutBinding = new Binding();
			lutBinding.Source = m_PageDisplay;
			lutBinding.Path = new PropertyPath("LUT");
			lutBinding.Mode = BindingMode.TwoWay;
			ClearValue(LUTProperty);
			BindingOperations.SetBinding(this, LUTProperty, lutBinding);

			Binding dicomBinding = new Binding();
			dicomBinding.Source = m_PageDisplay;
			dicomBinding.Path = new PropertyPath("DICOMDisplaySettings");
			dicomBinding.Mode = BindingMode.TwoWay;
			ClearValue(DICOMDisplaySettingsProperty);
			BindingExpressionBase expression2 = BindingOperations.SetBinding(this, DICOMDisplaySettingsProperty, dicomBinding);

			Binding channelsBinding = new Binding();
			channelsBinding.Source = m_PageDisplay;
			channelsBinding.Path = new PropertyPath("Channels");
			// Channels is bound one way because this class exposes it as read-only; changes flow
			// only from m_PageDisplay to this object.
			channelsBinding.Mode = BindingMode.OneWay;
			ClearValue(ChannelsProperty);
			BindingExpressionBase expression3 = BindingOperations.SetBinding(this, ChannelsProperty, channelsBinding);

			Binding orientationBinding = new Binding();
			orientationBinding.Source = m_PageDisplay;
			orientationBinding.Path = new PropertyPath("Orientation");
			// Orientation is one way for the same reason as Channels: the wrapper has only a
			// getter, so nothing is written back to the source.
			orientationBinding.Mode = BindingMode.OneWay;
			ClearValue(OrientationProperty);
			BindingOperations.SetBinding(this, OrientationProperty, orientationBinding);

			Binding contrastBinding = new Binding();
			contrastBinding.Source = m_PageDisplay;
			contrastBinding.Path = new PropertyPath("Contrast");
			contrastBinding.Mode = BindingMode.TwoWay;
			ClearValue(ContrastProperty);
			BindingExpressionBase expression5 = BindingOperations.SetBinding(this, ContrastProperty, contrastBinding);

			Binding brightnessBinding = new Binding();
			brightnessBinding.Source = m_PageDisplay;
			brightnessBinding.Path = new PropertyPath("Brightness");
			brightnessBinding.Mode = BindingMode.TwoWay;
			ClearValue(BrightnessProperty);
			BindingExpressionBase expression7 = BindingOperations.SetBinding(this, BrightnessProperty, brightnessBinding);

			Binding gammaBinding = new Binding();
			gammaBinding.Source = m_PageDisplay;
			gammaBinding.Path = new PropertyPath("Gamma");
			gammaBinding.Mode = BindingMode.TwoWay;
			ClearValue(GammaProperty);
			BindingExpressionBase expression9 = BindingOperations.SetBinding(this, GammaProperty, gammaBinding);


			// Removing before adding keeps exactly one subscription per handler, so calling
			// SetupBindings again on the same wrapped display does not raise ScrollChanged or
			// PageScrolled twice.
			m_PageDisplay.PageScrolled -= m_PageDisplay_PageScrolled;
			m_PageDisplay.PageScrolled += m_PageDisplay_PageScrolled;

			m_PageDisplay.ScrollChanged -= m_PageDisplay_ScrollChanged;
			m_PageDisplay.ScrollChanged += m_PageDisplay_ScrollChanged;
		}

		private void m_PageDisplay_ScrollChanged(object sender, ImGearScrollChangedEventArgs e)
		{
			OnScrollChanged(e);
		}

		private void m_PageDisplay_PageScrolled(object sender, EventArgs e)
		{
#pragma warning disable CS0618 // Type or member is obsolete
			OnPageScrolled(e);
#pragma warning restore CS0618 // Type or member is obsolete
		}
		#endregion

		internal static ImGearAnnotationController AnnotationController
		{
			get{ return m_AnnotationController; }
			set{ m_AnnotationController=value; }
		}
		//Clone method
		/// <summary>
		/// Clones the ImGearPresentationPageDisplay object and its various modes.  The cloned object is not linked to the original object.
		/// </summary>
		/// <returns>A cloned instance of the ImGearPresentationPageDisplay object.</returns>
		public ImGearPresentationPageDisplay Clone()
		{
			// Builds a new wrapper with its own bindings and copies state into its private
			// display. The original and the clone then share no binding source.
			ImGearPresentationPageDisplay newclone = new ImGearPresentationPageDisplay();
			newclone.m_PageDisplay.CopyFrom(this.m_PageDisplay);
			return newclone;
		}

		//Drawing stuff
		//Draws the page to the device
		/// <summary>
		/// Draw the page to the specified canvas.
		/// </summary>
		/// <param name="pageView">The <see cref="IImGearScrollableView" /> object to use for the draw operations.</param>
		/// <param name="canvas">The <see cref="Canvas" /> object to draw to.  The height and width properties of canvas determine the size of the device on which ImageGear will draw the image.</param>
		public void DrawToCanvas(IImGearScrollableView pageView, Canvas canvas)
		{
			DrawToCanvas(pageView, canvas, null);
		}

		/// <summary>
		/// Draw the page to the specified a BitmapImage.
		/// </summary>
		/// <param name="pageView">The <see cref="IImGearScrollableView" /> object to use for the draw operations.</param>
		/// <param name="bitmapImage">The BitmapImage object to draw to.  The height and width properties of bitmap image determine the size of the device on which ImageGear will draw the image.</param>
		public void DrawToBitmapImage(IImGearScrollableView pageView, BitmapImage bitmapImage)
		{
			DrawToBitmapImage(pageView, bitmapImage, null);
		}

		/// <summary>
		/// Draw the page to the specified canvas.
		/// </summary>
		/// <param name="pageView">The <see cref="IImGearScrollableView" /> object to use for the draw operations.</param>
		/// <param name="canvas">The <see cref="Canvas" /> object to draw to.  The height and width properties of canvas determine the size of the device on which ImageGear will draw the image.</param>
		/// <param name="renderSettings">The <see cref="ImGearRenderSettings" /> to apply to this operation.  If null is specified, ImageGear uses the default settings.</param>
		public void DrawToCanvas(IImGearScrollableView pageView, Canvas canvas, ImGearRenderSettings renderSettings)
		{
			ImGearPresentationDevice device = new ImGearPresentationDevice(pageView, canvas);
			DrawToDevice(pageView, device, renderSettings, false);
		}

		/// <summary>
		/// Draw the page to the specified canvas.
		/// </summary>
		/// <param name="canvas">The <see cref="Canvas" /> object to draw to.  The height and width properties of canvas determine the size of the device on which ImageGear will draw the image.</param>
		/// <param name="renderSettings">The <see cref="ImGearRenderSettings" /> to apply to this operation.  If null is specified, ImageGear uses the default settings.</param>
		public void DrawToCanvas(Canvas canvas, ImGearRenderSettings renderSettings)
		{
			DrawToCanvas(null, canvas, renderSettings);
		}

		/// <summary>
		/// Draw the page to the specified a BitmapImage.
		/// </summary>
		/// <param name="pageView">The <see cref="IImGearScrollableView" /> object to use for the draw operations.</param>
		/// <param name="bitmapImage">The BitmapImage object to draw to.  The height and width properties of bitmapImage determine the size of the device on which ImageGear will draw the image.</param>
		/// <param name="settings">The <see cref="ImGearRenderSettings" /> to apply to this operation.  If null is specified, ImageGear uses the default settings.</param>
		public void DrawToBitmapImage(IImGearScrollableView pageView, BitmapImage bitmapImage, ImGearRenderSettings settings)
		{
			// Without a page view the rectangle stays default. The bitmap device then works from
			// its own size.
			ImGearRectangle dIBSelRect = new ImGearRectangle();
			if (pageView != null)
			{
				ImGearRectangle clientRectangle = pageView.ClientRectangle;
				dIBSelRect.Right = clientRectangle.Right;
				dIBSelRect.Bottom = pageView.ClientRectangle.Bottom;
			}
			ImGearPresentationBitmapImageDevice device = new ImGearPresentationBitmapImageDevice(dIBSelRect, bitmapImage);
			ImGearRasterPage page = DrawToDevice(pageView, device, settings, false);
		}

		/// <summary>
		/// Performs a hit test on the Annotation layer to determine if the specified point is in the boundary of one or more Annotation objects.
		/// </summary>
		/// <param name="devicePoint">The location on the Canvas to check.</param>
		/// <param name="pageView">The <see cref="IImGearScrollableView" /> object to use for hit testing.</param>
		/// <param name="context">The <see cref="Canvas" /> object to hit test against.  The height and width properties of canvas determine the size of the device on which ImageGear performs the hit test.</param>
		/// <param name="offsetLeft">Left offset (in pixels) of the image from the left edge of the Canvas window.</param>
		/// <param name="offsetTop">Top offset (in pixels) of the image from the top edge of the Canvas window.</param>
		/// <returns>Hit test results of the annotation layer in an enum mask.</returns>
		public int HitTestCanvas(ImGearDoublePoint devicePoint, IImGearScrollableView pageView, Canvas context, int offsetLeft, int offsetTop)
		{
			ImGearPresentationDevice m_RenderDevice = new ImGearPresentationDevice(pageView, context);
			return AnnotationController.HitTest(devicePoint, pageView, m_PageDisplay, ((ImGearRenderDevice)m_RenderDevice), offsetLeft, offsetTop, m_IsTransparent, m_DeviceScaleFactor);
		}

		internal int HitTestCanvasHints(ImGearDoublePoint devicePoint, IImGearScrollableView pageView, Canvas context, int offsetLeft, int offsetTop)
		{
			ImGearPresentationDevice renderDevice = new ImGearPresentationDevice(pageView, context);
			return AnnotationController.HitTestHints(devicePoint, pageView, m_PageDisplay, (ImGearRenderDevice)renderDevice, offsetLeft, offsetTop, m_IsTransparent, m_DeviceScaleFactor);
		}

		/// <summary>
		/// Scales a rectangle from 96-DPI device units to the target resolution. The width is
		/// truncated before scaling and Right/Bottom stay inclusive. Example: Left 10, Width 100,
		/// factor 2 gives Left 20, Right 20 + 200 - 1 = 219.
		/// </summary>
		private void AdjustRectangle(ref ImGearRectangle rect, Point devicePixelResolution)
		{
			double oldwidth = ((int)rect.Width) * devicePixelResolution.X;
			rect.Left = (int)(rect.Left * devicePixelResolution.X);
			// This uses the already-scaled Left, which is why the old width was captured before
			// Left was overwritten.
			rect.Right = (int)(rect.Left + oldwidth - 1);

			double oldheight = ((int)rect.Height) * devicePixelResolution.Y;
			rect.Top = (int)(rect.Top * devicePixelResolution.Y);
			rect.Bottom = (int)(rect.Top + oldheight - 1);
		}

		/// <summary>
		/// Returns a copy of rect; the scale settings and color space do not change the result.
		/// </summary>
		private ImGearRectangle GetBandRect(ImGearDisplayScaleSettings settings, IImGearRectangle rect, ImGearColorSpace colorspace)
		{
			return new ImGearRectangle(rect);
		}

		private void ClearBackground(ImGearPresentationBitmapDevice bitmapDevice)
		{
			if ((m_PageDisplay.State.BackgroundSettings.Mode & ImGearBackgroundModes.Opaque) != 0)
			{
				if (m_PageDisplay.CurrentPage.IsDisplayable())
				{
					bitmapDevice.T(m_PageDisplay.Background);
				}
			}
		}

		/// <summary>
		/// Opaque mode fills the area around the image, and Highlight mode fills the image's own
		/// offset rectangle. Both apply only to a displayable page, and both can run on the same
		/// draw.
		/// </summary>
		private void HightlightRasterImage(ImGearRenderDevice device, ref DRAWAREAINFO drawAreaInfo, ref ImGearRectangle dstImageRect, ref ImGearRectangle offsetRect)
		{
			if ((m_PageDisplay.State.BackgroundSettings.Mode & ImGearBackgroundModes.Opaque) != 0)
			{
				if (m_PageDisplay.CurrentPage.IsDisplayable())
				{
					m_PageDisplay.DrawBackground(device, drawAreaInfo, drawAreaInfo.background.Color, dstImageRect, offsetRect);
				}
			}

			if ((m_PageDisplay.State.BackgroundSettings.Mode & ImGearBackgroundModes.Highlight) != 0)
			{
				if (m_PageDisplay.CurrentPage.IsDisplayable())
				{
					m_PageDisplay.DrawBackground(device, drawAreaInfo.background.Color, offsetRect);
				}
			}
		}

		/// <summary>
		/// Renders a vector page into an off-screen DisplayBitmap and then blits it. If the page
		/// produced WPF content, that content is blitted instead and the bitmap is not used.
		/// </summary>
		private void DrawVectorData(IImGearScrollableView pageView, ImGearRenderDevice device, ImGearRenderSettings renderSettings, ref DRAWAREAINFO drawAreaInfo, ref Point devicePixelResolution, ref ImGearRectangle finalImageRect, ref ImGearRectangle newSelectRect, ref ImGearRectangle offsetRect)
		{
			if (renderSettings.DrawImage)
			{
				ImGearPresentationBitmapDevice bitmapDevice = device as ImGearPresentationBitmapDevice;
				ImGearOrientationModes orientationMode = 
					ImGearOrientation.Combine(
                        this.m_PageDisplay.State.Orientation,
                        this.m_PageDisplay.CurrentPage.Orientation).Value;

				ImGearVectorDisplayArguments displayArgs = new ImGearVectorDisplayArguments(device, finalImageRect, orientationMode);
				displayArgs.ScaleSettings = renderSettings.ImageScaleSettings;

				ImGearVectorPage vectorPage = this.m_PageDisplay.CurrentPage as ImGearVectorPage;

				// Holds the placement translation for the raster path. The scale that undoes
				// device resolution is added later, after the translation.
				System.Windows.Media.TransformGroup TransformGroup = new System.Windows.Media.TransformGroup();
				displayArgs.Depth = vectorPage.ColorDepth;

				// With a view, the source starts at 0,0 and takes the view's background. Without
				// one (export or bitmap), the whole device bitmap is the source over a white
				// background.
				if (pageView != null)
				{
					displayArgs.SrcRect.Left = 0;
					displayArgs.SrcRect.Top = 0;
					displayArgs.SrcRect.Right = newSelectRect.Right;
					displayArgs.SrcRect.Bottom = newSelectRect.Bottom;
					displayArgs.BackgroundRed = drawAreaInfo.background.Color.Red;
					displayArgs.BackgroundGreen = drawAreaInfo.background.Color.Green;
					displayArgs.BackgroundBlue = drawAreaInfo.background.Color.Blue;
					displayArgs.BackgroundMode = drawAreaInfo.background.Mode != ImGearBackgroundModes.Transparent;

					if (pageView is System.Windows.Forms.Control)
					{
						System.Windows.Forms.Control control = (System.Windows.Forms.Control)pageView;
						displayArgs.Hwnd = control.Handle;
					}

					if (this.m_PageDisplay.CurrentPage.IsDisplayable())
						TransformGroup.Children.Add(new TranslateTransform(offsetRect.Left, offsetRect.Top));
				}
				else
				{
					displayArgs.SrcRect.CopyFrom(device.BitmapRectangle);
					displayArgs.BackgroundRed = (Byte)0xFF;
					displayArgs.BackgroundGreen = (Byte)0xFF;
					displayArgs.BackgroundBlue = (Byte)0xFF;
					if (this.m_PageDisplay.CurrentPage.IsDisplayable())
						TransformGroup.Children.Add(new TranslateTransform(finalImageRect.Left, finalImageRect.Top));
				}

				int imageWidth;
				int imageHeight;
				// A displayable page sizes the off-screen canvas to the visible offset area;
				// otherwise the full source rectangle is used.
				if (this.m_PageDisplay.CurrentPage.IsDisplayable())
				{
					imageWidth = offsetRect.Width;
					imageHeight = offsetRect.Height;
				}
				else
				{
					imageWidth = displayArgs.SrcRect.Width;
					imageHeight = displayArgs.SrcRect.Height;
				}

				//Create the ImageGear raster canvas
				DisplayBitmap osDevice = new DisplayBitmap(imageWidth, imageHeight, displayArgs.Depth, this.m_PageDisplay.CurrentPage.DIB.Palette, (int)device.TicketToNotify, (int)device.RedrawCounter);

				displayArgs.Canvas = osDevice.Image;
				displayArgs.Pitch = osDevice.Pitch;

				vectorPage.DrawToImGearVectorDisplay(displayArgs);

				if (displayArgs.WpfContent != null)
				{
					// Uses WPF scale settings when the caller supplied them, otherwise defaults.
					ImGearWpfDisplayScaleSettings rmw = renderSettings.ImageScaleSettings is ImGearWpfDisplayScaleSettings ? (renderSettings.ImageScaleSettings as ImGearWpfDisplayScaleSettings) : new ImGearWpfDisplayScaleSettings();

					// when drawing the WPF content treat the transform differently
					Transform translation = ImGearPresentationBitmapDevice.DB(displayArgs.SupportedTransformModes, new ImGearRectangle(0, 0, (int)displayArgs.WpfContent.RenderSize.Width, (int)displayArgs.WpfContent.RenderSize.Height), new ImGearDoubleRectangle(finalImageRect.Left, finalImageRect.Top, finalImageRect.Width, finalImageRect.Height), rmw, new Point(1 / devicePixelResolution.X, 1 / devicePixelResolution.Y));

					UIElement wpfContent = displayArgs.WpfContent;
					if (!m_ExportMode)
					{
						ImGearLicense.DebugInit(false);
						wpfContent = ImGearLicense.DebugInject(wpfContent) as UIElement;
					}

					bitmapDevice.S(wpfContent, translation, rmw, newSelectRect, m_PageDisplay.Name);
					// WPF content replaces the raster result, so the off-screen bitmap path is
					// skipped.
					return;
				}
				else
				{

					BitmapSource result = bitmapDevice.V(osDevice.Image, m_PageDisplay.CurrentPage.Transparency);
					// This scale comes after the translation in the group, so the offset is
					// applied in device units before the downscale.
					TransformGroup.Children.Add(new ScaleTransform((1/devicePixelResolution.X), (1/devicePixelResolution.Y)));

					BitmapSource bitmapSource = result;
					if (!m_ExportMode)
					{
						ImGearLicense.DebugInit(false);
						bitmapSource = ImGearLicense.DebugInject(result, offsetRect, orientationMode) as BitmapSource;
					}

					bitmapDevice.R(bitmapSource, TransformGroup, new ImGearNativeDisplayScaleSettings(), newSelectRect, m_PageDisplay.Name);
				}
			}
		}

		/// <summary>
		/// Renders the raster DIB through the page renderer, applying the LUT, contrast and
		/// anti-alias, and blits the result. It always returns null.
		/// </summary>
		private ImGearRasterPage DrawRasterData(ImGearRenderDevice device, ImGearRenderSettings renderSettings, ref DRAWAREAINFO drawAreaInfo, ref ImGearRectangle pageImageRect, ref ImGearRectangle scaledImageRect, ref ImGearRectangle bandRect, ref ImGearRectangle clipRect, System.Windows.Media.Transform scaleTransform, bool export)
		{
			ImGearRasterPage newRasterPage = null;
			ImGearPresentationBitmapDevice bitmapDevice = device as ImGearPresentationBitmapDevice;
			
			ImGearRectangle newSelectRect1 = new ImGearRectangle();
			newSelectRect1.CopyFrom(drawAreaInfo.srcImageRect);


            // Clears strip data left over from a previous render so the renderer starts fresh.
            m_PageDisplay.Renderer.StripInfo = null;
			// Native scale settings render at the page and scaled sizes. Any other settings render
			// at band size and leave the scaling to the WPF transform.
			m_PageDisplay.Renderer.DrawToImGearPageDisplay(m_PageDisplay.CurrentPage.DIB, newSelectRect1, (renderSettings.ImageScaleSettings is ImGearNativeDisplayScaleSettings) ? pageImageRect : bandRect, (renderSettings.ImageScaleSettings is ImGearNativeDisplayScaleSettings) ? scaledImageRect : bandRect, this.m_PageDisplay.Format.GetTrueValue(this.m_PageDisplay.CurrentPage.DIB, drawAreaInfo.orientationMode, drawAreaInfo.stripOffset), this.m_PageDisplay.Format.GetTrueValue(drawAreaInfo.pixelLayout), (int)device.TicketToNotify, (int)device.RedrawCounter);
			ImGearLUT lut = null;
			if (this.m_PageDisplay.CurrentPage as ImGearRasterPage != null)
				lut = (this.m_PageDisplay.CurrentPage as ImGearRasterPage).InternalLUT;

			// When DICOM settings exist, their summary LUT overrides the page's internal LUT.
			if (this.m_PageDisplay.DICOMSettings != null)
				{
				lut = this.m_PageDisplay.DICOMSettings.DisplaySummaryLUT;
				}

			BitmapSource bitmap_source = null;
			// The threshold path is used only for 32-bit DIBs. For any other depth, or when it
			// yields nothing, bitmap_source stays null and the normal render below runs.
			if (m_PageDisplay.UseThreshold())
			{
				if (m_PageDisplay.CurrentPage.DIB.BitDepth == 32)
				{
                    DisplayBitmap set = ImGearDisplay.DrawThreshold(this.m_PageDisplay.Renderer, lut, this.m_PageDisplay.ContrastInfo, this.m_PageDisplay.ColorAntiAlias);

					if (set != null)
					{
						bool isScaled = renderSettings.ImageScaleSettings is ImGearNativeDisplayScaleSettings;
						OffscreenBitmapDevice offscreenDevice;
						if (isScaled)
							offscreenDevice = new OffscreenBitmapDevice(scaledImageRect.Width, scaledImageRect.Height);
						else
							offscreenDevice = new OffscreenBitmapDevice(bandRect.Width, bandRect.Height);

						offscreenDevice.Render(set.Image, set.YPosition, null);
						bitmap_source = offscreenDevice.Bitmap;
					}
				}
			}

			// This is the fallback render. An empty result leaves bitmap_source null, and it is
			// still passed to the blit.
			if (bitmap_source == null)
			{
                DisplayBitmap set = ImGearDisplay.DrawToImGearPageDisplay(this.m_PageDisplay.Renderer, lut, this.m_PageDisplay.ContrastInfo, drawAreaInfo.background.Color, this.m_PageDisplay.ColorAntiAlias, null);
				if (!set.IsEmpty())
					bitmap_source = bitmapDevice.V(set.Image, this.m_PageDisplay.CurrentPage.Transparency);
			}

            if (!m_ExportMode)
			{
				ImGearLicense.DebugInit(false);
				bitmap_source = ImGearLicense.DebugInject(bitmap_source) as BitmapSource;
			}

			bitmapDevice.R(bitmap_source, scaleTransform, renderSettings.ImageScaleSettings, clipRect, m_PageDisplay.Name);

			return newRasterPage;
		}

		/// <summary>
		/// The main draw sequence: compute sizes, rescale for native DPI, choose a clip, draw the
		/// background, then draw the image (vector or raster) and finally the annotations. A null
		/// or empty raster page instead clears to the background.
		/// </summary>
		private ImGearRasterPage DrawToDevice(IImGearScrollableView pageView, ImGearRenderDevice device, ImGearRenderSettings renderSettings, bool export)
		{
			// This is recorded before the defaults below are created, so a call with null settings
			// keeps the previous transparency for hit tests.
			if (renderSettings != null)
				m_IsTransparent = renderSettings.IsTransparent;

			var drawAreaInfo = new DRAWAREAINFO();
			drawAreaInfo.Init();

			ImGearRasterPage newRasterPage = null;
			ImGearPresentationBitmapDevice bitmapDevice = device as ImGearPresentationBitmapDevice;
			ImGearRectangle pageImageRect = new ImGearRectangle();
			ImGearRectangle finalImageRect = new ImGearRectangle();
			ImGearRectangle newSelectRect = new ImGearRectangle();
			ImGearRectangle offsetRect = new ImGearRectangle();
			ImGearRectangle scaledImageRect = new ImGearRectangle();
			
			if (renderSettings == null) renderSettings = new ImGearRenderSettings();
			bool isImageSet = false;

			// Only raster pages are checked for an empty DIB. Any other page type counts as having
			// an image.
			if (this.m_PageDisplay.CurrentPage as ImGearRasterPage != null)
				isImageSet = this.m_PageDisplay.CurrentPage.DIB.IsEmpty();

			if (this.m_PageDisplay.CurrentPage != null && !isImageSet)
			{
				bool doWhile = m_PageDisplay.ComputeSizes(this.m_PageDisplay.CurrentPage, pageView, null, device, ref drawAreaInfo, false, 0);
				// Nothing is drawn when no part of the page is visible, and the overlay is not
				// finalized either.
				if (!drawAreaInfo.visibleRect.IsEmpty())
				{
					m_PageDisplay.ComputeImageRectSizes(this.m_PageDisplay.CurrentPage, pageView, device, ref drawAreaInfo, ref pageImageRect, ref finalImageRect, ref newSelectRect, ref offsetRect, ref scaledImageRect);

					System.Windows.Point actualScaleFactor = new System.Windows.Point(1, 1);
					if (renderSettings.ImageScaleSettings != null && renderSettings.ImageScaleSettings is ImGearNativeDisplayScaleSettings)
					{
						ImGearNativeDisplayScaleSettings nativeScaleSettings = renderSettings.ImageScaleSettings as ImGearNativeDisplayScaleSettings;
						if (nativeScaleSettings.Resolution.Units != ImGearResolutionUnits.DotsPerInch)
							nativeScaleSettings.Resolution.ConvertUnits(ImGearResolutionUnits.DotsPerInch);
						// The resolution is converted to DPI and divided by the 96-DPI WPF unit.
						// Example: 300/1 DPI gives a factor of 300 / 96 = 3.125.
						actualScaleFactor.X = (((double)nativeScaleSettings.Resolution.XNumerator) / nativeScaleSettings.Resolution.XDenominator) / 96.0;
						actualScaleFactor.Y = (((double)nativeScaleSettings.Resolution.YNumerator) / nativeScaleSettings.Resolution.YDenominator) / 96.0;
						AdjustRectangle(ref pageImageRect, actualScaleFactor);
						AdjustRectangle(ref finalImageRect, actualScaleFactor);
						AdjustRectangle(ref newSelectRect, actualScaleFactor);
						AdjustRectangle(ref offsetRect, actualScaleFactor);
						AdjustRectangle(ref scaledImageRect, actualScaleFactor);
					}

					ImGearRectangle rect = new ImGearRectangle(drawAreaInfo.srcImageRect);

					var dstRect = (renderSettings.ImageScaleSettings is ImGearNativeDisplayScaleSettings) ? new ImGearDoubleRectangle(offsetRect.Left, offsetRect.Top, offsetRect.Width, offsetRect.Height) : new ImGearDoubleRectangle(finalImageRect.Left, finalImageRect.Top, finalImageRect.Width, finalImageRect.Height);
					ImGearRectangle clippingClientRect = new ImGearRectangle();
					// The layout's clip rectangle takes priority. After it comes the view's client
					// area, then the device bitmap.
					if (!Layout.ClipRect.IsEmpty ())
					{
						clippingClientRect.CopyFrom(Layout.ClipRect);
					}
					else if (pageView != null)
						clippingClientRect.CopyFrom(pageView.ClientRectangle);
					else
						clippingClientRect.CopyFrom(bitmapDevice.BitmapRectangle);


					if (!pageImageRect.IsEmpty())
					{
						HightlightRasterImage(device, ref drawAreaInfo, ref newSelectRect, ref offsetRect);

						// Only the direct base type is compared, so a vector page class that is
						// two or more levels down from ImGearVectorPage takes the raster branch.
						if (((object)this.m_PageDisplay.CurrentPage).GetType().BaseType == typeof(ImGearVectorPage))
						{
							DrawVectorData(pageView, device, renderSettings, ref drawAreaInfo, ref actualScaleFactor, ref finalImageRect, ref newSelectRect, ref offsetRect);
						}
						else if (renderSettings.DrawImage)
						{
							ImGearRectangle destImageRect = GetBandRect(renderSettings.ImageScaleSettings, rect, m_PageDisplay.CurrentPage.DIB.ColorSpace);

							System.Windows.Media.Transform scaleTransform = ImGearPresentationBitmapDevice.DB(drawAreaInfo.orientation.Value, destImageRect, dstRect, renderSettings.ImageScaleSettings, new System.Windows.Point(1 / actualScaleFactor.X, 1 / actualScaleFactor.Y));
							// A full re-render happens for native settings, or for WPF settings
							// that are not layout-only. A layout-only update re-applies the
							// transform to the existing content.
							if (renderSettings.ImageScaleSettings is ImGearNativeDisplayScaleSettings || renderSettings.ImageScaleSettings is ImGearWpfDisplayScaleSettings && !(renderSettings.ImageScaleSettings as ImGearWpfDisplayScaleSettings).UpdateLayoutOnly)
							{
								if (bitmapDevice != null)
									ClearBackground(bitmapDevice);
								DrawRasterData(device, renderSettings, ref drawAreaInfo, ref pageImageRect, ref scaledImageRect,
											   ref destImageRect, ref clippingClientRect, scaleTransform, false);
							}
							else
							{
								bitmapDevice.U(scaleTransform, clippingClientRect, m_PageDisplay.Name);
							}
						}

						if (renderSettings.DrawAnnotations)
						{
							// Threshold display suppresses annotations entirely, including
							// finalizing the overlay.
							if (!m_PageDisplay.UseThreshold())
							{
								if (this.m_PageDisplay.ArtPage != null || this.m_PageDisplay.ArtData != null)
								{
									// The annotation scale includes the device scale factor here.
									// The no-image branch below passes the plain rendering factor.
									DrawAnnotations(pageView, device, offsetRect.Left, offsetRect.Top, false, renderSettings.AnnotationScaleSettings, renderSettings.RenderingScaleFactor * m_DeviceScaleFactor, renderSettings.IsTransparent);
								}
								else
									bitmapDevice.X();
							}
						}
					}
				}
			}
			else
			{
				// Display the default background image if the valid image in the page doesn't exist
				if (renderSettings.DrawImage)
				{
					// Commit and the view update make the cleared background visible even when
					// there is no image to draw.
					bitmapDevice.T(m_PageDisplay.Background);
					bitmapDevice.Y();
					m_PageDisplay.UpdateView(pageView);
				}

				if (renderSettings.DrawAnnotations)
				{
					if (!m_PageDisplay.UseThreshold())
					{
						if (this.m_PageDisplay.ArtPage != null)
						{
							DrawAnnotations(pageView, device, 0, 0, false, renderSettings.AnnotationScaleSettings, renderSettings.RenderingScaleFactor, renderSettings.IsTransparent);
						}
						else
							bitmapDevice.X();
					}
				}
			}

			return newRasterPage;
		}

		/// <summary>
		/// Annotations are drawn only on presentation devices; other devices get nothing. Hints are
		/// drawn after the annotations, so they appear above them.
		/// </summary>
		private void DrawAnnotations(IImGearScrollableView pageView, ImGearRenderDevice device, int offsetLeft, int offsetTop, bool export, ImGearDisplayScaleSettings scaleSettings, double scaleFactor, bool isTransparent)
		{
			if (device is ImGearPresentationDevice)
			{
				AnnotationController.DrawAnnotations(pageView, m_PageDisplay, device, offsetLeft, offsetTop, export, scaleSettings, scaleFactor, isTransparent, m_DeviceScaleFactor);
				AnnotationController.DrawAnnotationHints(pageView, m_PageDisplay, device, offsetLeft, offsetTop, export, scaleSettings, 0, isTransparent, m_DeviceScaleFactor);
			}
		}

		/// <summary>
		/// Exports the current ImGearPresentationPageDisplay object to an <see cref="ImGearRasterPage"/>.
		/// </summary>
		/// <returns>The <see cref="ImGearRasterPage"/> object created by the export.</returns>
		public ImGearRasterPage Export()
		{
			int finalWidth = this.Page.DIB.Width;
			int finalHeight = this.Page.DIB.Height;
			int cDIB;
			int rDIB;
			// For rotations of 90 or 270 degrees, width and height are swapped to size the canvas.
			// The inverse transform undoes the orientation when the canvas is flattened.
			Transform invertedTransform = CalculateOrientationSize(finalWidth, finalHeight, this.Page.Orientation.Value, out cDIB, out rDIB);

			//Create a 1 to 1 image of the page: don't apply rotation
			Canvas canvas = new Canvas();
            // A brush with default values is used as the canvas background.
            canvas.Background = new SolidColorBrush();
			canvas.Width = cDIB;
			canvas.Height = rDIB;

			ImGearPresentationPageDisplay display = new ImGearPresentationPageDisplay();
			display.Page = this.Page;
			display.ARTPage = this.ARTPage;
			// AlwaysFit together with ignoring image resolution keeps the page the size of the
			// canvas, one pixel per DIB pixel.
			display.Layout.FitMode = ImGearFitModes.AlwaysFit;
			display.Layout.UseImageResolution = false;
			display.m_ExportMode = true;

			//Draw to the WPF canvas
			display.DrawToCanvas(null, canvas);

			//Convert the WPF canvas to a bitmap
			if (canvas.Children[0] is Image)
			{
				Image uiImage = canvas.Children[0] as Image;
				// The image is removed so that it becomes the target bitmap and the remaining
				// canvas children, the annotations, are blitted onto it.
				canvas.Children.Remove(uiImage);
				if (uiImage.Source is BitmapSource)
				{
					// invert the applied transform to get the original pixels
					OffscreenBitmapDevice bitmapDevice = new OffscreenBitmapDevice(uiImage.Source as BitmapSource);
					bitmapDevice.Render(canvas, invertedTransform);
					bitmapDevice.Release();
					ImGearRasterPage pg = bitmapDevice.ToRasterPage();

					//copy other important information from the page
					pg.DIB.ImageResolution = this.Page.DIB.ImageResolution;
					pg.Orientation.Value = this.Page.Orientation.Value;
					if (this.Page.Metadata.Child != null)
						pg.Metadata.Child = (ImGearMetadataNode)this.Page.Metadata.Child.Clone();

					return pg;
				}
			}
			else
			{
                UIElement uiImage = canvas.Children[0] as UIElement;
				Size uiSize = uiImage.RenderSize;
				Size bitmapSize = new Size(uiSize.Width, uiImage.RenderSize.Height);
				// Used when the content has not been laid out yet: zero render size falls back to
				// the DIB dimensions.
				if ((int)bitmapSize.Width == 0 && (int)bitmapSize.Height == 0)
				{
					bitmapSize.Width = Page.DIB.Width;
					bitmapSize.Height = Page.DIB.Height;
				}

				OffscreenBitmapDevice bitmapDevice = new OffscreenBitmapDevice((int)bitmapSize.Width, (int)bitmapSize.Height);
				bitmapDevice.Render(canvas, invertedTransform);
				bitmapDevice.Release();
				ImGearRasterPage pg = bitmapDevice.ToRasterPage();

				//copy other important information from the page
				pg.DIB.ImageResolution = this.Page.DIB.ImageResolution;
				pg.Orientation.Value = this.Page.Orientation.Value;
				if (this.Page.Metadata.Child != null)
					pg.Metadata.Child = (ImGearMetadataNode)this.Page.Metadata.Child.Clone();

				return pg;
			}

			return null;
		}

		/// <summary>
		/// The four non-rotating modes keep the dimensions; every other mode swaps them. Returns
		/// null when the inverse is not a Transform.
		/// </summary>
		private Transform CalculateOrientationSize(int width, int height, ImGearOrientationModes orientation, out int destWidth, out int destHeight)
		{
			switch (orientation)
			{
                case ImGearOrientationModes.Normal:
                    case ImGearOrientationModes.MirrorVertical:
                    case ImGearOrientationModes.MirrorHorizontal:
                    case ImGearOrientationModes.UpsideDown:
					destWidth = width;
					destHeight = height;
					break;
				default:
					destWidth = height;
					destHeight = width;
					break;
			}
			System.Windows.Media.Transform t = ImGearPresentationBitmapDevice.DB(orientation, new ImGearRectangle(width, height), new ImGearDoubleRectangle(destWidth, destHeight), new ImGearNativeDisplayScaleSettings(), new System.Windows.Point(1, 1));

			// invert the transform
			GeneralTransform invertedTransform = t.Inverse;
			if (invertedTransform is System.Windows.Media.Transform)
				return invertedTransform as System.Windows.Media.Transform;

			return null;
		}

		/// <summary>
		/// Converts a point or array of ImGearPoint/ImGearDoublePoint structures  to the client coordinate system of
		/// the rendering device.
		/// </summary>
		/// <param name="canvas">The <see cref="Canvas" /> object the image is rendered to.</param>
		/// <param name="mode">The point or array of points to be converted as an enumerated type mask.</param>
		/// <param name="array">The point or array of points to be converted, of type ImGearPoint or ImGearDoublePoint.</param>
		public void ConvertCoordinates(Canvas canvas, ImGearCoordConvModes mode, Array array)
		{
			// Other array types are ignored without error. Modes other than the two listed also do
			// nothing.
			if (array is ImGearPoint[] || array is ImGearDoublePoint[])
			{
				ImGearRenderDevice device = new ImGearPresentationDevice(null, canvas); // Only context is valid no windows control in WPF
				switch (mode)
				{
					case ImGearCoordConvModes.DeviceToImage:
						m_PageDisplay.ConvertCoordinatesDeviceToImage(null, device, array);
						break;
					case ImGearCoordConvModes.ImageToDevice:
						this.m_PageDisplay.ConvertCoordinatesImageToDevice(null, (ImGearRenderDevice)device, array);
						break;
				}
			}
		}

		/// <overloads>
		/// <summary>
		/// Converts the point or array of points to the client coordinate system of the rendering device.
		/// </summary>
		/// </overloads>
		/// <summary>
		/// Converts the point or array of points of type ImGearPoint using the specified Graphics object.
		/// </summary>
		/// <param name="pageView">The IImGearScrollableView object to use for coordinate conversion.</param>
		/// <param name="graphics">The Graphics object the image is rendered to.</param>
		/// <param name="mode">The point or array of points to be converted as an enumerated type mask.</param>
		/// <param name="array">The point or array of points to be converted, of type ImGearPoint.</param>
		public void ConvertCoordinates(IImGearScrollableView pageView, System.Drawing.Graphics graphics, ImGearCoordConvModes mode, Array array)
		{
			m_PageDisplay.ConvertCoordinates(pageView, graphics, mode, array);
		}

		/// <summary>
		/// Converts the point or array of points of type ImGearPoint to the client coordinate system of the rendering device.
		/// </summary>
		/// <param name="pageView">The <see cref="IImGearScrollableView" /> object to use for coordinate conversion.</param>
		/// <param name="mode">The point or array of points to be converted as an enumerated type mask.</param>
		/// <param name="array">The point or array of points to be converted, of type <see cref="ImGearPoint" />.</param>
		public void ConvertCoordinates(IImGearScrollableView pageView, ImGearCoordConvModes mode, Array array)
		{
			m_PageDisplay.ConvertCoordinates(pageView, mode, array);
		}

		#region public properties

		/// <summary>
		/// Gets the <see cref="IImGearAntiAlias"/> object to apply anti-aliasing to the image when it is drawn.
		/// </summary>
		public IImGearAntiAlias AntiAliasing
		{
			get
			{
				return m_PageDisplay.AntiAliasing;
			}
		}

		/// <summary>
		/// Gets the <see cref="IImGearColorAntiAlias"/> object to apply color anti-aliasing to the image when it is drawn.
		/// </summary>
		public IImGearColorAntiAlias ColorAntiAliasing
		{
			get
			{
				return m_PageDisplay.ColorAntiAliasing;
			}
		}

		/// <summary>
		/// Gets the <see cref="IImGearResample"/> object to apply resampling to the image when it is drawn.
		/// </summary>
		public IImGearResample Resampling
		{
			get
			{
				return m_PageDisplay.Resampling;
			}
		}

		/// <summary>
		/// Gets the <see cref="IImGearBackground"/> object to apply the background color to the surface that the image is drawn to.
		/// </summary>
		public IImGearBackground Background
		{
			get
			{
				return m_PageDisplay.Background;
			}
		}

		/// <summary>
		/// Gets the <see cref="IImGearLayout"/> object to apply the layout to the image when it is drawn.
		/// </summary>
		public IImGearLayout Layout
		{
			get
			{
				return m_PageDisplay.Layout;
			}
		}
		#endregion
		#region Dependency Property Clr wrappers

		/// <summary>
		/// Gets or sets the <see cref="ImGearPage"/> object to display.
		/// </summary>
		[Bindable(true)]
		public ImGearPage Page
		{
			get
			{
				return (ImGearPage)GetValue(PageProperty);
			}
			set
			{
				SetValue(PageProperty, value);
			}
		}

		/// <summary>
		/// Gets or sets the annotation page to apply to the image when it is drawn.
		/// </summary>
		[Bindable(true)]
		public ImGearAnnotationPage ARTPage
		{
			get
			{
				return (ImGearAnnotationPage)GetValue(ARTPageProperty);
			}
			set
			{
				SetValue(ARTPageProperty, value);
			}
		}

		/// <summary>
		/// Gets the <see cref="ImGearDisplayChannels"/> enumeration to specify the channel information
		/// to use when displaying the image.
		/// </summary>
		[Bindable(true)]
		public ImGearDisplayChannels Channels
		{
			get
			{
				return (ImGearDisplayChannels)GetValue(ChannelsProperty);
			}
		}

		/// <summary>
		/// Gets or sets the <see cref="IImGearDICOMDisplaySettings"/> object to use for imaging settings when
		/// displaying DICOM images.
		/// </summary>
		[Bindable(true)]
		public IImGearDICOMDisplaySettings DICOMDisplaySettings
		{
			get
			{
				return (IImGearDICOMDisplaySettings)GetValue(DICOMDisplaySettingsProperty);
			}
			set
			{
				SetValue(DICOMDisplaySettingsProperty, value);
			}
		}

		/// <summary>
		/// Gets or sets the <see cref="ImGearMultichannelLUT"/> object to apply the color lookup table to the image when it is drawn.
		/// </summary>
		[Bindable(true)]
		public ImGearMultichannelLUT LUT
		{
			get
			{
				return (ImGearMultichannelLUT)GetValue(LUTProperty);
			}
			set
			{
				SetValue(LUTProperty, value);
			}
		}

		/// <summary>
		/// Gets the <see cref="IImGearOrientation"/> object to apply the orientation settings to the page when it is drawn.
		/// </summary>
		[Bindable(true)]
		public IImGearOrientation Orientation
		{
			get
			{
				return (IImGearOrientation)GetValue(OrientationProperty);
			}
		}

		/// <summary>
		/// Gets or sets the value by which to adjust the contrast of the image.
		/// </summary>
		[Bindable(true)]
		public double Contrast
		{
			get
			{
				return (double)GetValue(ContrastProperty);
			}
			set
			{
				SetValue(ContrastProperty, value);
			}
		}

		/// <summary>
		/// Gets or sets the value by which to adjust the brightness of the image.
		/// </summary>
		[Bindable(true)]
		public double Brightness
		{
			get
			{
				return (double)GetValue(BrightnessProperty);
			}
			set
			{
				SetValue(BrightnessProperty, value);
			}
		}

		/// <summary>
		/// Gets or sets the value by which to adjust the gamma of the image.
		/// </summary>
		[Bindable(true)]
		public double Gamma
		{
			get
			{
				return (double)GetValue(GammaProperty);
			}
			set
			{
				SetValue(GammaProperty, value);
			}
		}

		#endregion

		//Paging and Zooming
		/// <summary>
		/// Gets the scroll information for the specified pageView.
		/// </summary>
		/// <param name="pageView">The <see cref="IImGearScrollableView" /> object to use for scrolling.</param>
		/// <returns>A <see cref="ImGearScrollInfo" /> object containing current scroll information for the specified pageview.</returns>
		public ImGearScrollInfo GetScrollInfo(IImGearScrollableView pageView)
		{
			return m_PageDisplay.GetScrollInfo(pageView);
		}

		/// <summary>
		/// Updates specified pageView to the specified scrollInfo text.
		/// </summary>
		/// <param name="pageView">The <see cref="IImGearScrollableView" /> object to receive the scroll information.</param>
		/// <param name="scrollInfo">A <see cref="ImGearScrollInfo" /> object containing the scroll information to apply to the  pageView.</param>
		public void UpdateScrollFrom(IImGearScrollableView pageView, ImGearScrollInfo scrollInfo)
		{
			m_PageDisplay.UpdateScrollFrom(pageView, scrollInfo);
		}

		/// <summary>
		/// Scrolls the pageView to the specified location.
		/// </summary>
		/// <param name="pageView">The <see cref="IImGearScrollableView" /> object to receive the scroll coordinates.</param>
		/// <param name="positionX">The horizontal scrollbar location.</param>
		/// <param name="positionY">The vertical scrollbar location.</param>
		/// <returns>A <see cref="ImGearScrollInfo" /> object containing the scroll information applied.</returns>
		public ImGearScrollInfo ScrollTo(IImGearScrollableView pageView, int positionX, int positionY)
		{
			ImGearScrollInfo scrollInfo = m_PageDisplay.ScrollTo(pageView, positionX, positionY);
			return scrollInfo;
		}

		/// <summary>
		/// Handles a scroll operation on the specified pageView.
		/// </summary>
		/// <param name="pageView">The <see cref="IImGearScrollableView" /> object with scroll information.</param>
		/// <param name="scrollBarType">The scroll bar type: code indicating the scroll bar type.</param>
		/// <param name="scrollValue">The scroll step direction for the scrolling operation.</param>
		public void HandleScroll(IImGearScrollableView pageView, ImGearScrollBarType scrollBarType, int scrollValue)
		{
			m_PageDisplay.HandleScroll(pageView, scrollBarType, scrollValue);
		}

		/// <summary>
		/// Forces the linked control, display, and the DataContext to update.
		/// </summary>
		/// <param name="pageView">The <see cref="IImGearScrollableView" /> object with the location to invalidate.  If pageView is null, the entire client area of the linked control is marked for redrawing</param>
		public void HandleUpdate(IImGearScrollableView pageView)
		{
			m_PageDisplay.HandleUpdate(pageView);
		}

		/// <summary>
		/// Updates image zoom state from the specified a zoomInfo.
		/// </summary>
		/// <param name="zoomInfo">A <see cref="ImGearZoomInfo" /> object that contains the information to apply.</param>
		public void UpdateZoomFrom(ImGearZoomInfo zoomInfo)
		{
			// The zoom event is raised after the state change, so handlers see the new zoom.
			m_PageDisplay.UpdateZoomFrom(zoomInfo);
			OnPageZoomed(EventArgs.Empty);
		}

		/// <summary>
		/// Adjusts the current image zoom state so that the specified rectangle fits into the client area of the image.
		/// </summary>
		/// <param name="pageView">The <see cref="IImGearScrollableView" /> object to use to zoom.</param>
		/// <param name="rect">The <see cref="ImGearRectangle" /> object to use to zoom.  Empty <see cref="ImGearRectangle" /> object removes any linking between the Image display and zoom state.</param>
		public void ZoomToRectangle(IImGearScrollableView pageView, ImGearRectangle rect)
		{
			m_PageDisplay.ZoomToRectangle(pageView, rect);
			OnPageZoomed(EventArgs.Empty);
		}

		/// <summary>
		/// Gets information about the current image zoom state.
		/// </summary>
		/// <param name="pageView">The <see cref="IImGearScrollableView" /> object to use for zooming.</param>
		/// <returns>A <see cref="ImGearZoomInfo" /> object that contains current image zoom state information.</returns>
		public ImGearZoomInfo GetZoomInfo(IImGearScrollableView pageView)
		{
			return m_PageDisplay.GetZoomInfo(pageView);
		}

		/// <summary>
		/// Updates the color lookup table data and contrast settings.
		/// </summary>
		/// <param name="colorLUT">The <see cref="ImGearMultichannelLUT" /> object that contains the current color lookup table.</param>
		/// <param name="contrastSettings">The <see cref="IImGearContrastSettings" /> setting to apply to this operation.</param>
		public void UpdateLUT(ImGearMultichannelLUT colorLUT, IImGearContrastSettings contrastSettings)
		{
			m_PageDisplay.UpdateLUT(colorLUT, contrastSettings);
			OnLUTUpdated(EventArgs.Empty);
		}

		#region (Private) Interface Implementation and Explicit Interface Members

		object ICloneable.Clone()
		{
			return this.Clone();
		}

		/// <summary>
		/// Returns the internal ImGearPageDisplay object for use with the internal API.
		/// </summary>
		/// <returns>An ImGearPageDisplay object</returns>
		public Object InternalUseOnly()
		{
			return this.m_PageDisplay;
		}

		internal double DeviceScaleFactor
		{
			get { return m_DeviceScaleFactor; }
			set { m_DeviceScaleFactor = value; }
		}
		#endregion

		// Events

		/// <summary>
		/// Raised whenever the LUT checksum changes.
		/// </summary>
		public event EventHandler LUTUpdated;

		/// <summary>
		/// Raised whenever the page zoom changes.
		/// </summary>
		public event EventHandler PageZoomed;

		/// <summary>
		/// Raised whenever the page scroll changes.
		/// </summary>
		[Obsolete ("Use the ScrollChanged event instead.")]
		public event EventHandler PageScrolled;

		/// <summary>
		/// Raised whenever the page pan changes.
		/// </summary>
		public event ImGearScrollChangedEventHandler ScrollChanged;

		//Events Handlers

		private void OnLUTUpdated(EventArgs e)
		{
			// These handlers are read once for the null check and again for the call; removing one
			// on another thread in between can leave a null delegate.
			if (LUTUpdated != null) LUTUpdated(this, e);
		}

		private void OnPageZoomed(EventArgs e)
		{
			if (PageZoomed != null) PageZoomed(this, e);
		}

		private void OnPageScrolled(EventArgs e)
		{
#pragma warning disable CS0618 // Type or member is obsolete
			if (PageScrolled != null) PageScrolled(this, e);
#pragma warning restore CS0618 // Type or member is obsolete
		}

		private void OnScrollChanged(ImGearScrollChangedEventArgs e)
		{
			if (ScrollChanged != null) ScrollChanged(this, e);
		}
	}
}
