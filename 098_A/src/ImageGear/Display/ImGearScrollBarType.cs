using System;

namespace ImageGear.Display
{
	/// <summary>
	/// The scroll bar of a view that a scroll call means.
	/// </summary>
	public enum ImGearScrollBarType
	{
		Horizontal,
		Vertical,
		// The names the WPF page view (118) uses.
		ImGearScrollBarHorizontal = Horizontal,
		ImGearScrollBarVertical = Vertical
	}
}
