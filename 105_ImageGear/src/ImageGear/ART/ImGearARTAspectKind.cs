using System;

namespace ImageGear.ART
{
	public enum ImGearARTAspectKind
	{
		Absolute = 0,
		Other = 1,
		Real = 2,
		Relative = 3,
		SourceDPI = 4,
		// The names the WPF mark renderers and hit testers (053) use.
		ImGearARTAspectKindPhysical = Real,
		Mark = Real
	}
}
