using System;

namespace ImageGear.Display
{
	/// <summary>
	/// The horizontal and vertical zoom of a page display.
	/// </summary>
	public class ImGearZoomInfo
	{
		public ImGearZoomComponentInfo Horizontal;

		public ImGearZoomComponentInfo Vertical;

		public ImGearZoomInfo()
			: this(1.0, 1.0, false, false)
		{
		}

		public ImGearZoomInfo(double horizontal, double vertical, bool fixedHorizontal, bool fixedVertical)
		{
			Horizontal.Value = horizontal;
			Horizontal.Fixed = fixedHorizontal;
			Vertical.Value = vertical;
			Vertical.Fixed = fixedVertical;
		}
	}
}
