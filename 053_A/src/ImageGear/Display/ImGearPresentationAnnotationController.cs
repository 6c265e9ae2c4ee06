using A;
using ImageGear.ART;
using ImageGear.Core;

namespace ImageGear.Display
{
	/// <summary>
	/// The annotation controller of the WPF presentation display: the display's calls go to the
	/// mark drawing and hit testing of ArtMarkRenderer (the annotation page's marks, then the
	/// display's own as hints), whose marks are drawn by the WPF mark visitor EPE, which this
	/// controller registers with the ART part (ImGearARTPage.Defaults). The device is the WPF
	/// surface; the scale factor sizes the selection handles, and none are drawn at 0.
	/// </summary>
	internal class ImGearPresentationAnnotationController : ArtMarkRenderer
	{
		public ImGearPresentationAnnotationController()
		{
			ImGearARTPage.Defaults = new EPE();
		}

		public override int HitTest(ImGearDoublePoint devicePoint, IImGearScrollableView pageView, ImGearPageDisplay pageDisplay, ImGearRenderDevice device, int offsetLeft, int offsetTop, bool isTransparent, double deviceScaleFactor)
		{
			return C(devicePoint, pageView, pageDisplay, device as IP, offsetLeft, offsetTop, isTransparent, deviceScaleFactor);
		}

		public override int HitTestHints(ImGearDoublePoint devicePoint, IImGearScrollableView pageView, ImGearPageDisplay pageDisplay, ImGearRenderDevice device, int offsetLeft, int offsetTop, bool isTransparent, double deviceScaleFactor)
		{
			return D(devicePoint, pageView, pageDisplay, device as IP, offsetLeft, offsetTop, isTransparent, deviceScaleFactor);
		}

		public override void DrawAnnotations(IImGearScrollableView pageView, ImGearPageDisplay pageDisplay, ImGearRenderDevice device, int offsetLeft, int offsetTop, bool export, ImGearDisplayScaleSettings scaleSettings, double scaleFactor, bool isTransparent, double deviceScaleFactor)
		{
			A(pageView, pageDisplay, device as IP, offsetLeft, offsetTop, export, scaleSettings, scaleFactor, isTransparent, deviceScaleFactor);
		}

		public override void DrawAnnotationHints(IImGearScrollableView pageView, ImGearPageDisplay pageDisplay, ImGearRenderDevice device, int offsetLeft, int offsetTop, bool export, ImGearDisplayScaleSettings scaleSettings, double scaleFactor, bool isTransparent, double deviceScaleFactor)
		{
			B(pageView, pageDisplay, device as IP, offsetLeft, offsetTop, export, scaleSettings, scaleFactor, isTransparent, deviceScaleFactor);
		}
	}
}
