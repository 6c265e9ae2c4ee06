using System;

namespace ImageGear.Display
{
	/// <summary>
	/// What a page display changes on a scroll bar of its view.
	/// </summary>
	public enum ImGearScrollChangeType
	{
		Enabled,
		Update,
		Visibility,
		EnableScrollBar = Enabled,
		SetScrollInfo = Update,
		ShowScrollBar = Visibility
	}
}
