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

		/// <summary>
		/// A white bitmap of the given size for a page to be drawn into (a vector page's draw):
		/// Image holds its BMP file, whose pixel rows, Pitch bytes each and bottom up, follow the
		/// 54-byte header. The depth, palette and draw ticket are the page's; the bitmap is 24-bit.
		/// </summary>
		public DisplayBitmap(int width, int height, int depth, ImGearRGBQuad[] palette, int ticketToNotify, int redrawCounter)
		{
			Pitch = (width * 3 + 3) & ~3;
			byte[] file = new byte[54 + Pitch * height];
			file[0] = (byte)'B';
			file[1] = (byte)'M';
			BitConverter.GetBytes(file.Length).CopyTo(file, 2);
			BitConverter.GetBytes(54).CopyTo(file, 10);
			BitConverter.GetBytes(40).CopyTo(file, 14);
			BitConverter.GetBytes(width).CopyTo(file, 18);
			BitConverter.GetBytes(height).CopyTo(file, 22);
			BitConverter.GetBytes((short)1).CopyTo(file, 26);
			BitConverter.GetBytes((short)24).CopyTo(file, 28);
			for (int i = 54; i < file.Length; i++)
				file[i] = 0xFF;
			Image = file;
			Rectangle = new ImGearRectangle(width, height);
		}

		public byte[] Image { get; private set; }

		/// <summary>
		/// The bytes of a pixel row of the bitmap made for a draw.
		/// </summary>
		public int Pitch { get; private set; }

		public ImGearRectangle Rectangle { get; private set; }

		public int YPosition { get; set; }

		public bool IsEmpty()
		{
			return Image == null || Rectangle.IsEmpty();
		}
	}
}
