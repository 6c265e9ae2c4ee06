using System;

namespace ImageGear.Display
{
	/// <summary>
	/// The scroll bar of a view that a scroll call means.
	/// </summary>
	public enum ImGearScrollBarType
	{
		Horizontal,
		Vertical
	}
}
