using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Media.Imaging;
using A;
using AnnotationConversion;
using ImageGear.ART;
using ImageGear.Core;

namespace ImageGear.Display
{
	/// <summary>
	/// The annotation controller of the WPF presentation display: the annotation page draws and
	/// hit-tests its marks (and their selection handles) on a GDI+ bitmap of the device's size,
	/// which is laid on the WPF surface as the annotation layer. (The given WPF drawing of the
	/// marks, ArtMarkRenderer over GI, goes through the mark dispatcher EPE and the converters RC
	/// and HD, which are not built yet.)
	/// </summary>
	internal class ImGearPresentationAnnotationController : ImGearAnnotationController
	{
		/// <summary>
		/// The name of the surface layer the annotations are drawn in.
		/// </summary>
		private const string LayerName = "ImGearAnnotations";

		public override int HitTest(ImGearDoublePoint devicePoint, IImGearScrollableView pageView, ImGearPageDisplay pageDisplay, ImGearRenderDevice device, int offsetLeft, int offsetTop, bool isTransparent, double deviceScaleFactor)
		{
			ImGearARTPage artPage = pageDisplay.ArtPage as ImGearARTPage;
			if (artPage == null)
				return -1;
			using (Bitmap bitmap = new Bitmap(1, 1))
			using (Graphics graphics = Graphics.FromImage(bitmap))
			{
				ImGearPoint point = new ImGearPoint((int)Math.Round(devicePoint.X / deviceScaleFactor), (int)Math.Round(devicePoint.Y / deviceScaleFactor));
				return artPage.HitTest(point, ViewOf(pageView, device), pageDisplay, graphics, offsetLeft, offsetTop);
			}
		}

		/// <summary>
		/// The hints are the selection handles, which belong to their marks: a hit on them is a hit
		/// on the mark.
		/// </summary>
		public override int HitTestHints(ImGearDoublePoint devicePoint, IImGearScrollableView pageView, ImGearPageDisplay pageDisplay, ImGearRenderDevice device, int offsetLeft, int offsetTop, bool isTransparent, double deviceScaleFactor)
		{
			return HitTest(devicePoint, pageView, pageDisplay, device, offsetLeft, offsetTop, isTransparent, deviceScaleFactor);
		}

		public override void DrawAnnotations(IImGearScrollableView pageView, ImGearPageDisplay pageDisplay, ImGearRenderDevice device, int offsetLeft, int offsetTop, bool export, ImGearDisplayScaleSettings scaleSettings, double scaleFactor, bool isTransparent, double deviceScaleFactor)
		{
			ImGearARTPage artPage = pageDisplay.ArtPage as ImGearARTPage;
			WpfSurfaceBase surface = device as WpfSurfaceBase;
			ImGearRectangle area = device.BitmapRectangle;
			if (artPage == null || surface == null || area.IsEmpty())
				return;
			using (Bitmap bitmap = new Bitmap(area.Width, area.Height, PixelFormat.Format32bppArgb))
			{
				using (Graphics graphics = Graphics.FromImage(bitmap))
				{
					// The marks are drawn at the device's scale over a clear layer, so the page shows
					// through.
					graphics.ScaleTransform((float)(scaleFactor == 0 ? 1 : scaleFactor), (float)(scaleFactor == 0 ? 1 : scaleFactor));
					IImGearScrollableView view = ViewOf(pageView, device);
					artPage.RenderMarks(view, pageDisplay, new DrawContext(graphics, view), offsetLeft, offsetTop, area.Width, area.Height, false, null, -1);
				}
				BitmapImage layer = new BitmapImage();
				using (MemoryStream stream = new MemoryStream())
				{
					bitmap.Save(stream, ImageFormat.Png);
					stream.Position = 0;
					layer.BeginInit();
					layer.CacheOption = BitmapCacheOption.OnLoad;
					layer.StreamSource = stream;
					layer.EndInit();
				}
				surface.R(layer, null, scaleSettings, area, LayerName);
			}
		}

		/// <summary>
		/// The view the marks are placed in: the page view, or with none (an export), the
		/// device's drawing area.
		/// </summary>
		private static IImGearScrollableView ViewOf(IImGearScrollableView pageView, ImGearRenderDevice device)
		{
			return pageView != null ? pageView : new ImGearPageDisplay.FixedView(device.BitmapRectangle);
		}

		/// <summary>
		/// The selection handles are drawn with their marks (DrawAnnotations), over each selected
		/// mark; there is nothing more to draw.
		/// </summary>
		public override void DrawAnnotationHints(IImGearScrollableView pageView, ImGearPageDisplay pageDisplay, ImGearRenderDevice device, int offsetLeft, int offsetTop, bool export, ImGearDisplayScaleSettings scaleSettings, double scaleFactor, bool isTransparent, double deviceScaleFactor)
		{
		}
	}
}
