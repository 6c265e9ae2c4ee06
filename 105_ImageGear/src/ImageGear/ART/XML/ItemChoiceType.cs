using System;

namespace ImageGear.ART.XML
{
	public enum ItemChoiceType
	{
		AUDIO = 0,
		BUTTON = 1,
		CURVE = 2,
		CUSTOM = 3,
		ELLIPSE = 4,
		ENCRYPTION = 5,
		HOTSPOT = 6,
		IMAGE = 7,
		LINE = 8,
		POINT = 9,
		POLYGON = 10,
		POLYLINE = 11,
		POLYRULER = 12,
		POPUPTEXT = 13,
		PROTRACTOR = 14,
		RECTANGLE = 15,
		RESERVED = 16,
		RICH_TEXT = 17,
		RULER = 18,
		TEXT = 19
	}
}
