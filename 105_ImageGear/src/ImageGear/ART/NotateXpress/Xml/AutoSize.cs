using System;

namespace ImageGear.ART.NotateXpress.Xml
{
	public enum AutoSize
	{
		None,
		SizeToContents
	}
}
