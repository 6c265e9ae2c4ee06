using System;
using ImageGear.Core;

namespace ImageGear.Display
{
	/// <summary>
	/// The members of the page display that the WPF presentation display (ImageGear.Display)
	/// draws and binds through: its settings under the names that display uses, and the sizes it
	/// works out before it draws on a device.
	/// </summary>
	public partial class ImGearPageDisplay
	{
		private IImGearResample resampling = new ImGearResample();

		private IImGearContrastSettings contrastInfo = new ImGearContrastSettings();

		private ImGearDisplayRenderer renderer = new ImGearDisplayRenderer();

		/// <summary>
		/// Raised when the page is scrolled.
		/// </summary>
		public event EventHandler PageScrolled;

		public ImGearPageDisplay(ImGearPage page, string artData)
			: this(page)
		{
			ArtData = artData;
		}

		/// <summary>
		/// The page drawn (Page).
		/// </summary>
		public ImGearPage CurrentPage
		{
			get { return page; }
			set { page = value; }
		}

		/// <summary>
		/// The annotation page drawn over the page (ARTPage).
		/// </summary>
		public ImGearAnnotationPage ArtPage
		{
			get { return artPage; }
			set { artPage = value; }
		}

		/// <summary>
		/// The annotations, as saved data, the display was made with.
		/// </summary>
		public string ArtData { get; set; }

		/// <summary>
		/// The name of the layer a device draws the page in.
		/// </summary>
		public string Name { get; set; }

		public IImGearResample Resampling
		{
			get { return resampling; }
		}

		public ImGearMultichannelLUT LUT { get; set; }

		public IImGearDICOMDisplaySettings DICOMSettings { get; set; }

		public IImGearDICOMDisplaySettings DICOMDisplaySettings
		{
			get { return DICOMSettings; }
			set { DICOMSettings = value; }
		}

		public ImGearDisplayChannels Channels { get; set; }

		public IImGearContrastSettings ContrastInfo
		{
			get { return contrastInfo; }
			set { contrastInfo = value; }
		}

		public double Contrast
		{
			get { return contrastInfo.Contrast; }
			set { contrastInfo.Contrast = value; }
		}

		public double Brightness
		{
			get { return contrastInfo.Brightness; }
			set { contrastInfo.Brightness = value; }
		}

		public double Gamma
		{
			get { return contrastInfo.Gamma; }
			set { contrastInfo.Gamma = value; }
		}

		public IImGearColorAntiAlias ColorAntiAlias
		{
			get { return ColorAntiAliasing; }
			set { ColorAntiAliasing = value; }
		}

		/// <summary>
		/// The background and orientation the page is drawn with.
		/// </summary>
		public ImGearPageDisplayState State
		{
			get { return new ImGearPageDisplayState { BackgroundSettings = background, Orientation = orientation }; }
			set { background = (ImGearBackground)value.BackgroundSettings; orientation = (ImGearOrientation)value.Orientation; }
		}

		/// <summary>
		/// The renderer that holds the part of the page to draw and the size to draw it at.
		/// </summary>
		public ImGearDisplayRenderer Renderer
		{
			get { return renderer; }
			set { renderer = value; }
		}

		/// <summary>
		/// Whether the page is shown as a threshold view: when an anti-alias threshold is set.
		/// </summary>
		public bool UseThreshold()
		{
			return AntiAliasing.Threshold > 0;
		}

		/// <summary>
		/// Takes the settings, page and annotations of another display.
		/// </summary>
		public void CopyFrom(ImGearPageDisplay other)
		{
			page = other.page;
			artPage = other.artPage;
			ArtData = other.ArtData;
			layout.DeviceRect = new ImGearRectangle(other.layout.DeviceRect);
			layout.ClipRect = new ImGearRectangle(other.layout.ClipRect);
			layout.Alignment = other.layout.Alignment;
			layout.AspectRatio = other.layout.AspectRatio;
			layout.FitMode = other.layout.FitMode;
			layout.UseImageResolution = other.layout.UseImageResolution;
			background.Color = other.background.Color;
			background.Mode = other.background.Mode;
			orientation = new ImGearOrientation(other.orientation.Value);
			UpdateZoomFrom(other.zoom);
			scroll.Horizontal = other.scroll.Horizontal;
			scroll.Vertical = other.scroll.Vertical;
			LUT = other.LUT;
			DICOMSettings = other.DICOMSettings;
			Contrast = other.Contrast;
			Brightness = other.Brightness;
			Gamma = other.Gamma;
			resampling.Method = other.resampling.Method;
			AntiAliasing.Method = other.AntiAliasing.Method;
			AntiAliasing.Threshold = other.AntiAliasing.Threshold;
			ColorAntiAliasing.Method = other.ColorAntiAliasing.Method;
		}

		/// <summary>
		/// Sets the colour lookup table and contrast the page is shown with.
		/// </summary>
		public void UpdateLUT(ImGearMultichannelLUT colorLUT, IImGearContrastSettings contrastSettings)
		{
			LUT = colorLUT;
			if (contrastSettings != null)
				contrastInfo = contrastSettings;
		}

		/// <summary>
		/// Zooms so that the rectangle of the page (device pixels at the current zoom) fills the
		/// client area, and scrolls to it; an empty rectangle lets the fit mode set the zoom again.
		/// </summary>
		public void ZoomToRectangle(IImGearScrollableView view, ImGearRectangle rect)
		{
			if (rect == null || rect.IsEmpty())
			{
				zoom = new ImGearZoomInfo(zoom.Horizontal.Value, zoom.Vertical.Value, false, false);
				HandleUpdate(view);
				return;
			}
			ImGearRectangle shownRect = GetDisplayRectangle(view);
			ImGearRectangle client = view.ClientRectangle;
			ImGearZoomInfo current = GetZoomInfo(view);
			double factor = Math.Min((double)client.Width / rect.Width, (double)client.Height / rect.Height);
			zoom = new ImGearZoomInfo(current.Horizontal.Value * factor, current.Vertical.Value * factor, true, true);
			scroll.Horizontal.Pos = (int)Math.Round((rect.Left - shownRect.Left) * factor);
			scroll.Vertical.Pos = (int)Math.Round((rect.Top - shownRect.Top) * factor);
			HandleUpdate(view);
		}

		/// <summary>
		/// Converts points between image and device coordinates of the view.
		/// </summary>
		public void ConvertCoordinates(IImGearScrollableView view, ImGearCoordConvModes mode, Array points)
		{
			ConvertCoordinates(view, null, mode, points);
		}

		public void ConvertCoordinatesDeviceToImage(IImGearScrollableView view, ImGearRenderDevice device, Array points)
		{
			ConvertCoordinates(ViewOf(view, device), null, ImGearCoordConvModes.DEVICE_TO_IMAGE, points);
		}

		public void ConvertCoordinatesImageToDevice(IImGearScrollableView view, ImGearRenderDevice device, Array points)
		{
			ConvertCoordinates(ViewOf(view, device), null, ImGearCoordConvModes.IMAGE_TO_DEVICE, points);
		}

		/// <summary>
		/// The view itself, or, with no view, the device's drawing area as one.
		/// </summary>
		private static IImGearScrollableView ViewOf(IImGearScrollableView view, ImGearRenderDevice device)
		{
			return view != null ? view : new FixedView(device.BitmapRectangle);
		}

		/// <summary>
		/// Lays the page out in the view again after a draw with no page.
		/// </summary>
		public void UpdateView(IImGearScrollableView view)
		{
			HandleUpdate(view);
		}

		/// <summary>
		/// Works out what a draw on the device shows: the whole page as the source, the part of
		/// the device it shows in, the background and the orientation. Returns whether any of the
		/// page is visible.
		/// </summary>
		public bool ComputeSizes(ImGearPage page, IImGearScrollableView view, object graphics, ImGearRenderDevice device, ref DRAWAREAINFO drawAreaInfo, bool export, int band)
		{
			IImGearScrollableView target = ViewOf(view, device);
			drawAreaInfo.srcImageRect = new ImGearRectangle(page.DIB.Width, page.DIB.Height);
			drawAreaInfo.background.Color = background.Color;
			drawAreaInfo.background.Mode = background.Mode;
			drawAreaInfo.orientation = ImGearOrientation.Combine(orientation, page.Orientation);
			drawAreaInfo.orientationMode = drawAreaInfo.orientation.Value;
			ImGearRectangle visible = GetDisplayRectangle(target);
			visible.Intersect(target.ClientRectangle);
			drawAreaInfo.visibleRect = visible;
			return !visible.IsEmpty();
		}

		/// <summary>
		/// The rectangles of a draw: the page in its own pixels, where it is drawn on the device,
		/// the device's client area, the visible part of the page on the device, and the page at
		/// the size it is drawn.
		/// </summary>
		public void ComputeImageRectSizes(ImGearPage page, IImGearScrollableView view, ImGearRenderDevice device, ref DRAWAREAINFO drawAreaInfo, ref ImGearRectangle pageImageRect, ref ImGearRectangle finalImageRect, ref ImGearRectangle newSelectRect, ref ImGearRectangle offsetRect, ref ImGearRectangle scaledImageRect)
		{
			IImGearScrollableView target = ViewOf(view, device);
			pageImageRect = new ImGearRectangle(page.DIB.Width, page.DIB.Height);
			finalImageRect = GetDisplayRectangle(target);
			newSelectRect = new ImGearRectangle(target.ClientRectangle);
			offsetRect = new ImGearRectangle(drawAreaInfo.visibleRect);
			scaledImageRect = new ImGearRectangle(finalImageRect.Width, finalImageRect.Height);
		}

		/// <summary>
		/// Fills the device around the page's rectangle with the colour.
		/// </summary>
		public void DrawBackground(ImGearRenderDevice device, DRAWAREAINFO drawAreaInfo, ImGearRGBQuad color, ImGearRectangle dstImageRect, ImGearRectangle offsetRect)
		{
			ImGearRectangle area = device.BitmapRectangle;
			device.FillRectangle(color, new ImGearRectangle(area.Left, area.Top, area.Width, offsetRect.Top - area.Top));
			device.FillRectangle(color, new ImGearRectangle(area.Left, offsetRect.Bottom + 1, area.Width, area.Bottom - offsetRect.Bottom));
			device.FillRectangle(color, new ImGearRectangle(area.Left, offsetRect.Top, offsetRect.Left - area.Left, offsetRect.Height));
			device.FillRectangle(color, new ImGearRectangle(offsetRect.Right + 1, offsetRect.Top, area.Right - offsetRect.Right, offsetRect.Height));
		}

		/// <summary>
		/// Fills the page's own rectangle on the device with the colour.
		/// </summary>
		public void DrawBackground(ImGearRenderDevice device, ImGearRGBQuad color, ImGearRectangle offsetRect)
		{
			device.FillRectangle(color, offsetRect);
		}
	}
}
