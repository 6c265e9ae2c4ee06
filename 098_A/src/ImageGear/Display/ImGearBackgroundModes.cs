using System;

namespace ImageGear.Display
{
	/// <summary>
	/// How the area around the page is painted.
	/// </summary>
	public enum ImGearBackgroundModes
	{
		None,
		Solid,
		// The names the WPF display tests the mode by: no fill, a fill around the page, a fill
		// of the page's own rectangle.
		Transparent = None,
		Opaque = Solid,
		Highlight = 2,
		// The names the WPF mark renderers (053) use.
		BM_NONE = None,
		igbmSingleColor = Solid
	}
}
