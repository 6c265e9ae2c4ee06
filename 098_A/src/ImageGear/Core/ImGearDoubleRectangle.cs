using System;

namespace ImageGear.Core
{
	/// <summary>
	/// A rectangle of fractional device units: where a page is placed when it is drawn scaled.
	/// </summary>
	[Serializable]
	public class ImGearDoubleRectangle
	{
		public ImGearDoubleRectangle()
		{
		}

		public ImGearDoubleRectangle(double width, double height)
			: this(0, 0, width, height)
		{
		}

		public ImGearDoubleRectangle(double left, double top, double width, double height)
		{
			Left = left;
			Top = top;
			Width = width;
			Height = height;
		}

		public double Left { get; set; }

		public double Top { get; set; }

		public double Width { get; set; }

		public double Height { get; set; }
	}
}
