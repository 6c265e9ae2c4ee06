using System;

namespace ImageGear.ART
{
	public enum ImGearARTAccess
	{
		UNLOCKED,
		LOCKED
	}
}
