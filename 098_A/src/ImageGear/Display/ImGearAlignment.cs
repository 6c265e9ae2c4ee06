using System;
using ImageGear.Core;

namespace ImageGear.Display
{
	/// <summary>
	/// Horizontal and vertical alignment of the page in the device rectangle.
	/// </summary>
	public class ImGearAlignment
	{
		public ImGearAlignmentHModes Horizontal { get; set; }

		public ImGearAlignmentVModes Vertical { get; set; }
	}
}
