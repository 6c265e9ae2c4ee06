using System;

namespace ImageGear.ART
{
	public enum ImGearARTCalloutType
	{
		LINE = 0,
		TRIANGLE = 1,
		/// <summary>The WPF mark property grid's default callout; no outline is drawn for it.</summary>
		Top = 2
	}
}
