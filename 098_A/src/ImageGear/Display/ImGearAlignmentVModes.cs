using System;

namespace ImageGear.Display
{
	/// <summary>
	/// Vertical alignment of a page, or of text, in its rectangle.
	/// </summary>
	public enum ImGearAlignmentVModes
	{
		TOP,
		CENTER,
		BOTTOM
	}
}
