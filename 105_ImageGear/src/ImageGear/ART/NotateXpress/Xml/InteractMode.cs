using System;

namespace ImageGear.ART.NotateXpress.Xml
{
	public enum InteractMode
	{
		Edit,
		Interactive
	}
}
