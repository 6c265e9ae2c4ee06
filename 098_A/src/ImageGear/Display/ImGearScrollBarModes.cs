using System;

namespace ImageGear.Display
{
	/// <summary>
	/// How a page display shows a scroll bar of its view: when the page needs it, always, never
	/// (hidden or disabled), or not at all, leaving the bar to the view (detached).
	/// </summary>
	public enum ImGearScrollBarModes
	{
		Auto,
		AlwaysVisible,
		Hidden,
		Disabled,
		Detached,
		HIDE = Hidden,
		ImGearEnabled = AlwaysVisible,
		ImGearNone = Disabled
	}
}
