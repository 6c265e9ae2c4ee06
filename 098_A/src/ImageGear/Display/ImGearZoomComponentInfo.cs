using System;

namespace ImageGear.Display
{
	/// <summary>
	/// The zoom of one direction: the scale of page pixels to device pixels, and whether it is
	/// fixed (else the layout's fit mode sets it).
	/// </summary>
	public struct ImGearZoomComponentInfo
	{
		public double Value { get; set; }

		public bool Fixed { get; set; }
	}
}
