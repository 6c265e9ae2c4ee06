using System;

namespace ImageGear.ART
{
	public enum ImGearARTCalloutType
	{
		LINE = 0,
		TRIANGLE = 1,
		/// <summary>The WPF mark property grid's default callout; no outline is drawn for it.</summary>
		Top = 2,
		/// <summary>The name the other version's property grid (119) gives the same default callout.</summary>
		Left = Top,
		// The names the WPF mark renderers and hit testers (053) use.
		Line = LINE,
		Triangle = TRIANGLE
	}
}
