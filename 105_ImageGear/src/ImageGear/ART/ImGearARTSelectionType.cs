using System;

namespace ImageGear.ART
{
	public enum ImGearARTSelectionType
	{
		POINTLIST = 0,
		PointList = 1,
		Rectangle = 2
	}
}
