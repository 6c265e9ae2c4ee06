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
		Right = RIGHT,
		// The names the WPF mark renderers (053) use.
		AMAH_LEFT = LEFT,
		alignH_CENTER = CENTER,
		alignH_RIGHT = RIGHT,
		// The name the WPF page view (118) uses.
		IG_ALNHVIEW_CENTER = CENTER
	}
}
