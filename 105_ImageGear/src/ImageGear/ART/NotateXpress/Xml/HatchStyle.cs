using System;

namespace ImageGear.ART.NotateXpress.Xml
{
	public enum HatchStyle
	{
		Horizontal,
		Vertical,
		ForwardDiagonal,
		BackwardDiagonal,
		Cross,
		DiagonalCross
	}
}
