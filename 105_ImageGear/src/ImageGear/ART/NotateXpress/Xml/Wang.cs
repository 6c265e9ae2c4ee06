using System;

namespace ImageGear.ART.NotateXpress.Xml
{
	public enum Wang
	{
		Text,
		TextAttachNote,
		TextFromFile,
		TextStamp
	}
}
