using System;

namespace ImageGear.ART.NotateXpress.Xml
{
	public enum TextJustification
	{
		CenterJustify = 0,
		LeftJustify = 1,
		RightJustify = 2
	}
}
