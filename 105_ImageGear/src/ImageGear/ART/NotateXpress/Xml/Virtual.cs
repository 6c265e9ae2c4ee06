using System;

namespace ImageGear.ART.NotateXpress.Xml
{
	public enum Virtual
	{
		False,
		True
	}
}
