using System;

namespace ImageGear.Windows.Forms
{
	/// <summary>
	/// Whether an ImGearScrollBarIncrement is in pixels or a part of the visible page.
	/// </summary>
	public enum ImGearScrollBarIncrementType
	{
		Absolute,
		Relative
	}
}
