using System;

namespace ImageGear.ART.NotateXpress.Xml
{
	public enum FontScaling
	{
		Normal,
		ResolutionY,
		ScaleToImage
	}
}
