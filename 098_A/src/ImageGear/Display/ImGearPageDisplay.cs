using System;
using System.Drawing;
using System.Drawing.Imaging;
using ImageGear.Core;

namespace ImageGear.Display
{
	/// <summary>
	/// Draws a raster page, and maps its coordinates, into a view: the page is fitted to the
	/// view's client area (or shown at its actual size) and aligned by the layout.
	/// </summary>
	public partial class ImGearPageDisplay : IImGearPageDisplay
	{
		private ImGearPage page;

		private ImGearAnnotationPage artPage;

		private ImGearLayout layout = new ImGearLayout();

		private ImGearBackground background = new ImGearBackground();

		private ImGearOrientation orientation = new ImGearOrientation();

		private ImGearScrollInfo scroll = new ImGearScrollInfo();

		private ImGearZoomInfo zoom = new ImGearZoomInfo();

		// The page as last shown by DrawEx, kept until the page, its orientation or an update
		// changes it.
		private Bitmap shown;

		private ImGearDIB shownDib;

		private ImGearOrientationModes shownOrientation;

		/// <summary>
		/// Asks the views of this display to show, enable or set their scroll bars.
		/// </summary>
		public event ImGearScrollChangedEventHandler ScrollChanged;

		public ImGearPageDisplay()
		{
		}

		public ImGearPageDisplay(ImGearPage page)
		{
			this.page = page;
		}

		public ImGearPageDisplay(ImGearPage page, ImGearAnnotationPage artPage)
			: this(page)
		{
			this.artPage = artPage;
		}

		public ImGearPageDisplay(ImGearPage page, bool internalUse)
			: this(page)
		{
			I = internalUse;
		}

		/// <summary>
		/// The flag the library's own off-screen displays (burn-in, image marks) are built with.
		/// </summary>
		internal bool I { get; set; }

		/// <summary>
		/// The flag value for a display made by the library for its own drawing.
		/// </summary>
		public static bool HB()
		{
			return true;
		}

		public ImGearPage Page
		{
			get { return page; }
			set { page = value; }
		}

		public ImGearAnnotationPage ARTPage
		{
			get { return artPage; }
			set { artPage = value; }
		}

		public ImGearLayout Layout
		{
			get { return layout; }
		}

		public ImGearBackground Background
		{
			get { return background; }
		}

		public IImGearAntiAlias AntiAliasing { get; private set; } = new ImGearAntiAlias();

		public IImGearColorAntiAlias ColorAntiAliasing { get; private set; } = new ImGearColorAntiAlias();

		public ImGearOrientation Orientation
		{
			get { return orientation; }
			set { orientation = value; }
		}

		IImGearOrientation IImGearPageDisplay.Orientation => orientation;

		IImGearLayout IImGearPageDisplay.Layout => layout;

		IImGearBackground IImGearPageDisplay.Background => background;

		public object InternalUseOnly()
		{
			return this;
		}

		/// <summary>
		/// Whether an orientation swaps width and height.
		/// </summary>
		public static bool IsTransposed(ImGearOrientationModes mode)
		{
			RotateFlipType type = GetRotateFlipType(mode);
			return type == RotateFlipType.Rotate90FlipNone || type == RotateFlipType.Rotate270FlipNone
				|| type == RotateFlipType.Rotate90FlipX || type == RotateFlipType.Rotate270FlipX;
		}

		/// <summary>
		/// The GDI+ rotation and flip that turn a page stored with the given orientation upright.
		/// </summary>
		public static RotateFlipType GetRotateFlipType(ImGearOrientationModes mode)
		{
			switch (mode)
			{
			case ImGearOrientationModes.TOP_RIGHT: return RotateFlipType.RotateNoneFlipX;
			case ImGearOrientationModes.BOTTOM_RIGHT: return RotateFlipType.Rotate180FlipNone;
			case ImGearOrientationModes.BOTTOM_LEFT: return RotateFlipType.RotateNoneFlipY;
			case ImGearOrientationModes.LEFT_TOP: return RotateFlipType.Rotate90FlipX;
			case ImGearOrientationModes.RIGHT_TOP: return RotateFlipType.Rotate90FlipNone;
			case ImGearOrientationModes.RIGHT_BOTTOM: return RotateFlipType.Rotate270FlipX;
			case ImGearOrientationModes.LEFT_BOTTOM: return RotateFlipType.Rotate270FlipNone;
			default: return RotateFlipType.RotateNoneFlipNone;
			}
		}

		public static bool ZB(ImGearOrientationModes mode) { return IsTransposed(mode); }

		public static bool DimensionsSwapped(ImGearOrientationModes mode) { return IsTransposed(mode); }

		public static bool TestWidthHeightSwapAlign(ImGearOrientationModes mode) { return IsTransposed(mode); }

		public static RotateFlipType AC(ImGearOrientationModes mode) { return GetRotateFlipType(mode); }

		public static RotateFlipType RotateFromOrient(ImGearOrientationModes mode) { return GetRotateFlipType(mode); }

		public static RotateFlipType ConvertOrientToFlipType(ImGearOrientationModes mode) { return GetRotateFlipType(mode); }

		/// <summary>
		/// The rectangle, in device coordinates, the page is drawn into within the client area.
		/// </summary>
		public ImGearRectangle GetDisplayRectangle(IImGearScrollableView view)
		{
			ImGearRectangle client = layout.DeviceRect != null && !layout.DeviceRect.IsEmpty() ? layout.DeviceRect : view.ClientRectangle;
			int width = page.DIB.Width;
			int height = page.DIB.Height;
			// A page turned by a quarter is shown with its width and height swapped.
			if (IsTransposed(orientation.Value))
			{
				width = page.DIB.Height;
				height = page.DIB.Width;
			}
			double scale = 1.0;
			if (layout.FitMode != ImGearFitModes.ActualSize)
			{
				double sx = (double)client.Width / width;
				double sy = (double)client.Height / height;
				scale = layout.FitMode == ImGearFitModes.FIT_TO_WIDTH ? sx : layout.FitMode == ImGearFitModes.FIT_TO_HEIGHT ? sy : Math.Min(sx, sy);
			}
			int w = (int)Math.Round(width * (zoom.Horizontal.Fixed ? zoom.Horizontal.Value : scale));
			int h = (int)Math.Round(height * (zoom.Vertical.Fixed ? zoom.Vertical.Value : scale));
			int left = client.Left;
			int top = client.Top;
			// A page wider or higher than the client area is scrolled; a smaller one is aligned.
			if (w > client.Width)
				left -= Math.Min(Math.Max(scroll.Horizontal.Pos, 0), w - client.Width);
			else if (layout.Alignment.Horizontal == ImGearAlignmentHModes.CENTER)
				left += (client.Width - w) / 2;
			else if (layout.Alignment.Horizontal == ImGearAlignmentHModes.RIGHT)
				left += client.Width - w;
			if (h > client.Height)
				top -= Math.Min(Math.Max(scroll.Vertical.Pos, 0), h - client.Height);
			else if (layout.Alignment.Vertical == ImGearAlignmentVModes.CENTER)
				top += (client.Height - h) / 2;
			else if (layout.Alignment.Vertical == ImGearAlignmentVModes.BOTTOM)
				top += client.Height - h;
			return new ImGearRectangle(left, top, w, h);
		}

		/// <summary>
		/// The zoom the page is shown at in the view; a direction that is not fixed has the scale
		/// the fit mode gives.
		/// </summary>
		public ImGearZoomInfo GetZoomInfo(IImGearScrollableView view)
		{
			ImGearRectangle rect = GetDisplayRectangle(view);
			bool transposed = IsTransposed(orientation.Value);
			return new ImGearZoomInfo((double)rect.Width / (transposed ? page.DIB.Height : page.DIB.Width), (double)rect.Height / (transposed ? page.DIB.Width : page.DIB.Height), zoom.Horizontal.Fixed, zoom.Vertical.Fixed);
		}

		/// <summary>
		/// Sets the zoom; the views show it after their next update.
		/// </summary>
		public void UpdateZoomFrom(ImGearZoomInfo zoomInfo)
		{
			zoom = new ImGearZoomInfo(zoomInfo.Horizontal.Value, zoomInfo.Vertical.Value, zoomInfo.Horizontal.Fixed, zoomInfo.Vertical.Fixed);
		}

		/// <summary>
		/// The scroll range, page, position and mode of each scroll bar of the view: the range is
		/// the page's width (height) in device pixels, the page is the client area's.
		/// </summary>
		public ImGearScrollInfo GetScrollInfo(IImGearScrollableView view)
		{
			ImGearScrollInfo info = new ImGearScrollInfo();
			info.Horizontal.Mode = scroll.Horizontal.Mode;
			info.Vertical.Mode = scroll.Vertical.Mode;
			info.Horizontal.Pos = scroll.Horizontal.Pos;
			info.Vertical.Pos = scroll.Vertical.Pos;
			if (page == null || page.DIB == null)
				return info;
			ImGearRectangle client = view.ClientRectangle;
			ImGearRectangle rect = GetDisplayRectangle(view);
			info.Horizontal.Max = rect.Width - 1;
			info.Horizontal.Page = client.Width;
			info.Horizontal.Pos = rect.Width > client.Width ? client.Left - rect.Left : 0;
			info.Vertical.Max = rect.Height - 1;
			info.Vertical.Page = client.Height;
			info.Vertical.Pos = rect.Height > client.Height ? client.Top - rect.Top : 0;
			return info;
		}

		/// <summary>
		/// Takes the positions and modes of the scroll information; the views show them after
		/// their next update.
		/// </summary>
		public void UpdateScrollFrom(IImGearScrollableView view, ImGearScrollInfo scrollInfo)
		{
			scroll.Horizontal = scrollInfo.Horizontal;
			scroll.Vertical = scrollInfo.Vertical;
		}

		/// <summary>
		/// Scrolls the page to the given position in device pixels.
		/// </summary>
		public ImGearScrollInfo ScrollTo(IImGearScrollableView view, int positionX, int positionY)
		{
			scroll.Horizontal.Pos = positionX;
			scroll.Vertical.Pos = positionY;
			HandleUpdate(view);
			return GetScrollInfo(view);
		}

		/// <summary>
		/// Takes the new position of a scroll bar the user moved, and has the view redraw.
		/// </summary>
		public void HandleScroll(IImGearScrollableView view, ImGearScrollBarType scrollBarType, int scrollValue)
		{
			if (scrollBarType == ImGearScrollBarType.Horizontal)
				scroll.Horizontal.Pos = scrollValue;
			else
				scroll.Vertical.Pos = scrollValue;
			OnScrollChanged(new ImGearScrollChangedEventArgs(ImGearScrollChangeType.Update, scrollBarType, GetScrollInfo(view), true, true));
			if (PageScrolled != null) PageScrolled(this, EventArgs.Empty);
		}

		/// <summary>
		/// Lays the page out in the view again: shows the scroll bars the page needs (or their
		/// modes ask for), enables them, and hands the view their scroll information.
		/// </summary>
		public void HandleUpdate(IImGearScrollableView view)
		{
			if (shown != null)
			{
				shown.Dispose();
				shown = null;
			}
			if (view == null || page == null || page.DIB == null)
				return;
			ImGearRectangle client = view.ClientRectangle;
			ImGearSize hBar = view.GetScrollBarDimensions(ImGearScrollBarType.Horizontal);
			ImGearSize vBar = view.GetScrollBarDimensions(ImGearScrollBarType.Vertical);
			// The whole area the bars and the page share.
			int fullWidth = client.Width + (view.IsScrollBarVisible(ImGearScrollBarType.Vertical) ? vBar.cX : 0);
			int fullHeight = client.Height + (view.IsScrollBarVisible(ImGearScrollBarType.Horizontal) ? hBar.cY : 0);
			ImGearRectangle full = new ImGearRectangle(client.Left, client.Top, fullWidth, fullHeight);
			ImGearRectangle rect = GetDisplayRectangle(new FixedView(full));
			bool needH = rect.Width > fullWidth;
			bool needV = rect.Height > fullHeight;
			if (needH && !needV)
				needV = rect.Height > fullHeight - hBar.cY;
			if (needV && !needH)
				needH = rect.Width > fullWidth - vBar.cX;
			ShowScrollBar(view, ImGearScrollBarType.Horizontal, scroll.Horizontal.Mode, needH);
			ShowScrollBar(view, ImGearScrollBarType.Vertical, scroll.Vertical.Mode, needV);
			ImGearScrollInfo info = GetScrollInfo(view);
			scroll.Horizontal.Pos = info.Horizontal.Pos;
			scroll.Vertical.Pos = info.Vertical.Pos;
			OnScrollChanged(new ImGearScrollChangedEventArgs(ImGearScrollChangeType.Enabled, ImGearScrollBarType.Horizontal, info, info.Horizontal.Max >= info.Horizontal.Page, false));
			OnScrollChanged(new ImGearScrollChangedEventArgs(ImGearScrollChangeType.Enabled, ImGearScrollBarType.Vertical, info, info.Vertical.Max >= info.Vertical.Page, false));
			OnScrollChanged(new ImGearScrollChangedEventArgs(ImGearScrollChangeType.Update, ImGearScrollBarType.Horizontal, info, true, false));
			OnScrollChanged(new ImGearScrollChangedEventArgs(ImGearScrollChangeType.Update, ImGearScrollBarType.Vertical, info, true, false));
		}

		private void ShowScrollBar(IImGearScrollableView view, ImGearScrollBarType scrollBarType, ImGearScrollBarModes mode, bool needed)
		{
			if (mode == ImGearScrollBarModes.Detached)
				return;
			bool visible = mode == ImGearScrollBarModes.AlwaysVisible || (mode == ImGearScrollBarModes.Auto && needed);
			OnScrollChanged(new ImGearScrollChangedEventArgs(ImGearScrollChangeType.Visibility, scrollBarType, null, visible, false));
		}

		protected virtual void OnScrollChanged(ImGearScrollChangedEventArgs e)
		{
			ImGearScrollChangedEventHandler handler = ScrollChanged;
			if (handler != null)
				handler(this, e);
		}

		/// <summary>
		/// A view of a given client area with no scroll bars, to lay the page out in.
		/// </summary>
		internal class FixedView : IImGearScrollableView
		{
			private readonly ImGearRectangle client;

			public FixedView(ImGearRectangle client) { this.client = client; }

			public void GetScrollParams(ImGearScrollBarType sbType, ref ImGearScrollInfo SI) { }

			public void SetScrollParams(ImGearScrollBarType sbType, ImGearScrollInfo SI, bool bReadraw) { }

			public bool IsScrollBarVisible(ImGearScrollBarType sbType) { return false; }

			public bool IsScrollBarEnabled(ImGearScrollBarType sbType) { return false; }

			public void ShowScrollBar(ImGearScrollBarType sbType, bool bState) { }

			public void EnableScrollBar(ImGearScrollBarType sbType, bool bState) { }

			public ImGearSize GetScrollBarDimensions(ImGearScrollBarType sbType) { return new ImGearSize(); }

			public ImGearRectangle ClientRectangle { get { return client; } }
		}

		/// <summary>
		/// Converts points (an array of IImGearPoint, such as ImGearPoint[]) between image and
		/// device coordinates of the given view, in place.
		/// </summary>
		public void ConvertCoordinates(IImGearScrollableView view, Graphics graphics, ImGearCoordConvModes mode, Array points)
		{
			ImGearRectangle rect = GetDisplayRectangle(view);
			bool transposed = IsTransposed(orientation.Value);
			double sx = (double)rect.Width / (transposed ? page.DIB.Height : page.DIB.Width);
			double sy = (double)rect.Height / (transposed ? page.DIB.Width : page.DIB.Height);
			for (int i = 0; i < points.Length; i++)
			{
				IImGearPoint point = (IImGearPoint)points.GetValue(i);
				if (point == null)
					continue;
				if (mode == ImGearCoordConvModes.IMAGE_TO_DEVICE || mode == ImGearCoordConvModes.IMAGE_TO_CLIENT)
				{
					Orient(point, true);
					point.X = rect.Left + (int)Math.Round(point.X * sx);
					point.Y = rect.Top + (int)Math.Round(point.Y * sy);
				}
				else
				{
					point.X = (int)Math.Round((point.X - rect.Left) / sx);
					point.Y = (int)Math.Round((point.Y - rect.Top) / sy);
					Orient(point, false);
				}
				// Points that are values are changed in a boxed copy, which goes back into the array.
				points.SetValue(point, i);
			}
		}

		/// <summary>
		/// Moves a point of the stored page to where the orientation shows it (forward), or back.
		/// </summary>
		private void Orient(IImGearPoint point, bool forward)
		{
			int w = page.DIB.Width - 1;
			int h = page.DIB.Height - 1;
			int x = point.X;
			int y = point.Y;
			switch (GetRotateFlipType(orientation.Value))
			{
			case RotateFlipType.RotateNoneFlipX: x = w - point.X; break;
			case RotateFlipType.Rotate180FlipNone: x = w - point.X; y = h - point.Y; break;
			case RotateFlipType.RotateNoneFlipY: y = h - point.Y; break;
			case RotateFlipType.Rotate90FlipX: x = point.Y; y = point.X; break;
			case RotateFlipType.Rotate90FlipNone:
				if (forward) { x = h - point.Y; y = point.X; } else { x = point.Y; y = h - point.X; }
				break;
			case RotateFlipType.Rotate270FlipNone:
				if (forward) { x = point.Y; y = w - point.X; } else { x = w - point.Y; y = point.X; }
				break;
			case RotateFlipType.Rotate270FlipX:
				if (forward) { x = h - point.Y; y = w - point.X; } else { x = w - point.Y; y = h - point.X; }
				break;
			}
			point.X = x;
			point.Y = y;
		}

		/// <summary>
		/// Converts a size between image and device coordinates of the given view.
		/// </summary>
		public Size MeasureSize(IImGearScrollableView view, Graphics graphics, ImGearCoordConvModes mode, IImGearSize size)
		{
			ImGearPoint[] points = { new ImGearPoint(0, 0), new ImGearPoint(size.cX, size.cY) };
			ConvertCoordinates(view, graphics, mode, points);
			return new Size(Math.Abs(points[1].X - points[0].X), Math.Abs(points[1].Y - points[0].Y));
		}

		/// <summary>
		/// Draws the page into the graphics of the view.
		/// </summary>
		public void Draw(IImGearScrollableView view, Graphics graphics)
		{
			if (page == null || page.DIB == null)
				return;
			ImGearRectangle rect = GetDisplayRectangle(view);
			using (Bitmap bitmap = ToBitmap(page.DIB))
			{
				bitmap.RotateFlip(GetRotateFlipType(orientation.Value));
				graphics.DrawImage(bitmap, new Rectangle(rect.Left, rect.Top, rect.Width, rect.Height));
			}
		}

		/// <summary>
		/// Draws the page into the graphics of the view, first filling the client area with the
		/// background colour when asked to. The page's bitmap is kept for the next draw until the
		/// view is updated (HandleUpdate).
		/// </summary>
		public void DrawEx(IImGearScrollableView view, Graphics graphics, bool drawBackground)
		{
			if (drawBackground)
			{
				ImGearRectangle client = view.ClientRectangle;
				using (SolidBrush brush = new SolidBrush(Color.FromArgb(background.Color.Red, background.Color.Green, background.Color.Blue)))
				{
					graphics.FillRectangle(brush, client.Left, client.Top, client.Width, client.Height);
				}
			}
			if (page == null || page.DIB == null)
				return;
			if (shown == null || shownDib != page.DIB || shownOrientation != orientation.Value)
			{
				if (shown != null)
					shown.Dispose();
				shown = ToBitmap(page.DIB);
				shown.RotateFlip(GetRotateFlipType(orientation.Value));
				shownDib = page.DIB;
				shownOrientation = orientation.Value;
			}
			ImGearRectangle rect = GetDisplayRectangle(view);
			graphics.DrawImage(shown, new Rectangle(rect.Left, rect.Top, rect.Width, rect.Height));
		}

		/// <summary>
		/// Draws the page for the annotation marks that show a page of their own (image marks,
		/// the popup icon) into their device rectangle, clipped to the clip rectangle when one is
		/// set. A raster page draws the same whether highlighted or not.
		/// </summary>
		internal void YC(IImGearScrollableView view, Graphics graphics, bool highlighted, bool interactive, int handle)
		{
			if (background.Mode == ImGearBackgroundModes.Solid)
			{
				using (SolidBrush brush = new SolidBrush(Color.FromArgb(background.Color.Red, background.Color.Green, background.Color.Blue)))
				{
					ImGearRectangle area = layout.DeviceRect;
					graphics.FillRectangle(brush, area.Left, area.Top, area.Width, area.Height);
				}
			}
			Region clip = graphics.Clip;
			ImGearRectangle clipRect = layout.ClipRect;
			if (clipRect != null && !clipRect.IsEmpty())
			{
				graphics.SetClip(new Rectangle(clipRect.Left, clipRect.Top, clipRect.Width, clipRect.Height));
			}
			Draw(view, graphics);
			graphics.Clip = clip;
		}

		/// <summary>
		/// Copies a DIB into a 24-bit GDI+ bitmap; grey and bitonal images are spread to RGB and
		/// palette images are looked up.
		/// </summary>
		internal static Bitmap ToBitmap(ImGearDIB dib)
		{
			Bitmap bitmap = new Bitmap(dib.Width, dib.Height, PixelFormat.Format24bppRgb);
			ImGearRGBQuad[] palette = dib.Palette;
			int shift = Math.Max(0, dib.ChannelDepths[0] - 8);
			int max = (1 << Math.Min(dib.ChannelDepths[0], 8)) - 1;
			for (int y = 0; y < dib.Height; y++)
			{
				for (int x = 0; x < dib.Width; x++)
				{
					ImGearPixel pixel = dib.GetPixelCopy(x, y);
					Color color;
					if (palette != null && palette.Length > 0)
					{
						ImGearRGBQuad q = palette[Math.Min(pixel[0], palette.Length - 1)];
						color = Color.FromArgb(q.Red, q.Green, q.Blue);
					}
					else if (dib.ChannelCount >= 3)
					{
						color = Color.FromArgb(pixel[0] >> shift, pixel[1] >> shift, pixel[2] >> shift);
					}
					else
					{
						int v = (pixel[0] >> shift) * 255 / max;
						color = Color.FromArgb(v, v, v);
					}
					bitmap.SetPixel(x, y, color);
				}
			}
			return bitmap;
		}
	}
}
