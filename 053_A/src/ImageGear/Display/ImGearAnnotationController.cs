using ImageGear.Core;

namespace ImageGear.Display
{
	/// <summary>
	/// Draws the annotations of a page display on a device, and finds the annotation at a point
	/// of it. Hints are what a view shows over the annotations while they are edited.
	/// </summary>
	internal abstract class ImGearAnnotationController
	{
		/// <summary>
		/// The id of the annotation at the device point, or -1 when there is none.
		/// </summary>
		public abstract int HitTest(ImGearDoublePoint devicePoint, IImGearScrollableView pageView, ImGearPageDisplay pageDisplay, ImGearRenderDevice device, int offsetLeft, int offsetTop, bool isTransparent, double deviceScaleFactor);

		public abstract int HitTestHints(ImGearDoublePoint devicePoint, IImGearScrollableView pageView, ImGearPageDisplay pageDisplay, ImGearRenderDevice device, int offsetLeft, int offsetTop, bool isTransparent, double deviceScaleFactor);

		public abstract void DrawAnnotations(IImGearScrollableView pageView, ImGearPageDisplay pageDisplay, ImGearRenderDevice device, int offsetLeft, int offsetTop, bool export, ImGearDisplayScaleSettings scaleSettings, double scaleFactor, bool isTransparent, double deviceScaleFactor);

		public abstract void DrawAnnotationHints(IImGearScrollableView pageView, ImGearPageDisplay pageDisplay, ImGearRenderDevice device, int offsetLeft, int offsetTop, bool export, ImGearDisplayScaleSettings scaleSettings, double scaleFactor, bool isTransparent, double deviceScaleFactor);
	}
}
