using System;

namespace ImageGear.ART.NotateXpress.Xml
{
	public enum Tool
	{
		NoTool,
		Pointer,
		Text,
		Rectangle,
		Ellipse,
		Line,
		Freehand,
		Polygon,
		Polyline,
		Stamp,
		Note,
		Button,
		Image,
		Ruler,
		BlockHighlight,
		Protractor
	}
}
