using System;

namespace ImageGear.Display
{
	/// <summary>
	/// How the area around the page is painted.
	/// </summary>
	public enum ImGearBackgroundModes
	{
		None,
		Solid
	}
}
