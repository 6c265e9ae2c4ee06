using System;

namespace ImageGear.ART.NotateXpress.Xml
{
	public enum PenStyle
	{
		Dash = 0,
		DashDot = 1,
		DashDotDot = 2,
		Dot = 3,
		Solid = 4
	}
}
