using System;

namespace ImageGear.ART
{
	public enum ImGearARTSelectionType
	{
		POINTLIST = 0,
		PointList = 1,
		Rectangle = 2,
		// The names the WPF mark renderers and hit testers (053) use.
		ARTST_POINTS = PointList,
		ARTST_RECTANGLE = Rectangle
	}
}
