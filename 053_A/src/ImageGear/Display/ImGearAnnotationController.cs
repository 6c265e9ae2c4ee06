using ImageGear.Core;

namespace ImageGear.Display
{
	/// <summary>
	/// Draws the annotations of a page display on a device, and finds the annotation at a point
	/// of it: those of its annotation page, and the hints, the display's own annotations (a mark
	/// being drawn). The WPF controller (ImGearPresentationAnnotationController, over the mark
	/// drawing of ArtMarkRenderer, which derives from this class as GI) does the work.
	/// </summary>
	internal abstract class ImGearAnnotationController
	{
		/// <summary>
		/// The id of the annotation at the device point, or -1 when there is none.
		/// </summary>
		public virtual int HitTest(ImGearDoublePoint devicePoint, IImGearScrollableView pageView, ImGearPageDisplay pageDisplay, ImGearRenderDevice device, int offsetLeft, int offsetTop, bool isTransparent, double deviceScaleFactor)
		{
			return -1;
		}

		public virtual int HitTestHints(ImGearDoublePoint devicePoint, IImGearScrollableView pageView, ImGearPageDisplay pageDisplay, ImGearRenderDevice device, int offsetLeft, int offsetTop, bool isTransparent, double deviceScaleFactor)
		{
			return -1;
		}

		public virtual void DrawAnnotations(IImGearScrollableView pageView, ImGearPageDisplay pageDisplay, ImGearRenderDevice device, int offsetLeft, int offsetTop, bool export, ImGearDisplayScaleSettings scaleSettings, double scaleFactor, bool isTransparent, double deviceScaleFactor)
		{
		}

		public virtual void DrawAnnotationHints(IImGearScrollableView pageView, ImGearPageDisplay pageDisplay, ImGearRenderDevice device, int offsetLeft, int offsetTop, bool export, ImGearDisplayScaleSettings scaleSettings, double scaleFactor, bool isTransparent, double deviceScaleFactor)
		{
		}
	}
}
