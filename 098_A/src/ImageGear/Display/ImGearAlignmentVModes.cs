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
		BOTTOM,
		// The names the WPF mark renderers (053) use. Text set on its baseline sits at the bottom of its line.
		AMAV_BASELINE = BOTTOM,
		alignV_CENTER = CENTER,
		alignV_BOTTOM = BOTTOM,
		// The names the WPF page view (118) uses.
		Top = TOP,
		IG_ALNVVIEW_MIDDLE = CENTER
	}
}
