using System;

namespace ImageGear.ART.NotateXpress.Xml
{
	public enum TextOrientation
	{
		Item0 = 0,
		Item1800 = 1,
		Item2700 = 2,
		Item900 = 3
	}
}
