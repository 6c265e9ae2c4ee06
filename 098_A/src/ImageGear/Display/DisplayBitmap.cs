using System;
using ImageGear.Core;

namespace ImageGear.Display
{
	/// <summary>
	/// Pixels a display made: a 24-bit BMP file (Image) of the given rectangle, drawn at
	/// YPosition of the device.
	/// </summary>
	public class DisplayBitmap
	{
		public DisplayBitmap(byte[] image, ImGearRectangle rectangle)
		{
			Image = image;
			Rectangle = rectangle;
		}

		public byte[] Image { get; private set; }

		public ImGearRectangle Rectangle { get; private set; }

		public int YPosition { get; set; }

		public bool IsEmpty()
		{
			return Image == null || Rectangle.IsEmpty();
		}
	}
}
