using System;

namespace ImageGear.ART
{
	public enum ImGearARTTextTrimming
	{
		None,
		Character,
		Word,
		EllipsisCharacter,
		EllipsisWord,
		EllipsisPath
	}
}
