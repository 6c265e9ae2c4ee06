using System;
using System.Drawing;
using ImageGear.Core;
using ImageGear.ART;

namespace AnnotationConversion
{
	/// <summary>
	/// One mark record of the legacy binary annotation format: its ImGearARTMarkType value,
	/// bounds, colours, pen, the translucency flag, the font (a LOGFONT in X with its extra
	/// bytes in BB) and the named type-specific values.
	/// </summary>
	internal class MarkData
	{
		/// <summary>
		/// The opacity a mark whose translucency flag is set loads with.
		/// </summary>
		internal const int HighlighterOpacity = 127;

		public int Type;

		public ImGearRectangle Bounds = new ImGearRectangle();

		public ImGearRGBQuad Color;

		public ImGearRGBQuad FillColor;

		public ImGearRGBQuad TextColor;

		public int Width;

		public int Style;

		/// <summary>
		/// The translucency flag: non-zero for a mark drawn with less than full opacity.
		/// </summary>
		public int Opacity;

		public FC X = new FC();

		public byte[] BB = new byte[16];

		public NamedValueList Values = new NamedValueList();

		/// <summary>
		/// The raster page the annotations are loaded for, or null.
		/// </summary>
		public ImGearRasterPage RasterPage;

		public void AddValue(string name, SerialValue value)
		{
			Values.Add(new NamedValue(name, value));
		}
	}
}
