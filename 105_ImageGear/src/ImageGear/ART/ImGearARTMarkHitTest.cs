using System;

namespace ImageGear.ART
{
	public enum ImGearARTMarkHitTest
	{
		OUTSIDE = 0,
		ONMARK = 1,
		// The names other versions of the renderers and hit testers use.
		None = OUTSIDE,
		Outside = OUTSIDE,
		ImGearARTMarkHitTestNone = OUTSIDE,
		ilhtNotFound = OUTSIDE,
		MarkContent = ONMARK,
		Inside = ONMARK,
		ImGearARTMarkHitTestEdge = ONMARK,
		ilhtFound = ONMARK,
		Fill = ONMARK,
		Interior = OUTSIDE,
		// The names the WPF mark renderers and hit testers (053) use.
		AMHT_INSIDE = ONMARK,
		// A hit on a handle of a selected mark.
		AMHT_MARKER = 2,
		// The name the WPF annotation controller (053) tests a hit by.
		Hit = ONMARK
	}
}
