using System;

namespace ImageGear.ART.NotateXpress.Xml
{
	public enum PenFillStyle
	{
		Invert = 0,
		Opaque = 1,
		Translucent = 2
	}
}
