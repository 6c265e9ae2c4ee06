using System;

namespace ImageGear.ART.NotateXpress.Xml
{
	public enum BackStyle
	{
		Opaque = 0,
		Translucent = 1,
		Transparent = 2
	}
}
