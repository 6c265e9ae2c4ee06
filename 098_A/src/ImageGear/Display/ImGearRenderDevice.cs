using System;
using ImageGear.Core;

namespace ImageGear.Display
{
	/// <summary>
	/// A device a page display draws on: its drawing area, and the background fill the display
	/// asks of it.
	/// </summary>
	public abstract class ImGearRenderDevice
	{
		/// <summary>
		/// The drawing area of the device, in device pixels (Right and Bottom inclusive).
		/// </summary>
		public abstract ImGearRectangle BitmapRectangle { get; }

		/// <summary>
		/// Fills a rectangle of the device with a colour.
		/// </summary>
		public abstract void FillRectangle(ImGearRGBQuad color, ImGearRectangle rect);

		/// <summary>
		/// The ticket of the draw the device is for and the count of its redraws, handed on to the
		/// renderer with each draw.
		/// </summary>
		public long TicketToNotify { get; set; }

		public long RedrawCounter { get; set; }
	}
}
