using System;

namespace ImageGear.ART
{
	public enum ImGearARTSaveType
	{
		LEGACY = 0,
		WANG = 1,
		XML = 2
	}
}
