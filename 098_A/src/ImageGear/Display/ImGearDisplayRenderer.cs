using System;
using ImageGear.Core;

namespace ImageGear.Display
{
	/// <summary>
	/// Holds what a page display draws next: a part of a DIB and the size to draw it at.
	/// ImGearDisplay turns it into pixels.
	/// </summary>
	public class ImGearDisplayRenderer
	{
		internal ImGearDIB Dib;

		internal ImGearRectangle SourceRect;

		internal ImGearRectangle DestinationRect;

		/// <summary>
		/// The strips of a render made in bands; null for a render in one piece.
		/// </summary>
		public object StripInfo { get; set; }

		/// <summary>
		/// Takes the part of the DIB (srcRect) to draw, the page's rectangle and the rectangle
		/// (its size) the part is drawn into.
		/// </summary>
		public void DrawToImGearPageDisplay(ImGearDIB dib, ImGearRectangle srcRect, ImGearRectangle pageRect, ImGearRectangle scaledRect)
		{
			Dib = dib;
			SourceRect = new ImGearRectangle(srcRect);
			DestinationRect = new ImGearRectangle(scaledRect);
		}

		/// <summary>
		/// The same, for a draw in the given orientation and pixel layout, on the device's ticket.
		/// </summary>
		public void DrawToImGearPageDisplay(ImGearDIB dib, ImGearRectangle srcRect, ImGearRectangle pageRect, ImGearRectangle scaledRect, ImGearOrientationModes orientationMode, ImGearColorSpaceIDs pixelLayout, int ticketToNotify, int redrawCounter)
		{
			DrawToImGearPageDisplay(dib, srcRect, pageRect, scaledRect);
		}
	}
}
