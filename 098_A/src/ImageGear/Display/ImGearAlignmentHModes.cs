using System;

namespace ImageGear.Display
{
	/// <summary>
	/// Horizontal alignment of a page, or of text, in its rectangle.
	/// </summary>
	public enum ImGearAlignmentHModes
	{
		LEFT,
		CENTER,
		RIGHT,
		Left = LEFT,
		Center = CENTER,
		Right = RIGHT
	}
}
