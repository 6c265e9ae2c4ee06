using System;
using ImageGear.Core;

namespace ImageGear.Display
{
	/// <summary>
	/// The format a page display draws pixels in: the orientation a DIB's rows are drawn with and
	/// the pixel layout of the drawn bitmap, as the display renderer takes them.
	/// </summary>
	public class ImGearDisplayFormat
	{
		/// <summary>
		/// The orientation the rows of the DIB, from the strip at stripOffset, are drawn with: the
		/// DIB holds its rows top down, so it is the orientation asked for.
		/// </summary>
		public ImGearOrientationModes GetTrueValue(ImGearDIB dib, ImGearOrientationModes orientationMode, int stripOffset)
		{
			return orientationMode;
		}

		/// <summary>
		/// The pixel layout the bitmap is drawn in: the one asked for, or blue-green-red bytes
		/// (the display's 24-bit bitmaps) when none is.
		/// </summary>
		public ImGearColorSpaceIDs GetTrueValue(ImGearColorSpaceIDs pixelLayout)
		{
			return pixelLayout == ImGearColorSpaceIDs.NONE ? ImGearColorSpaceIDs.B8G8R8 : pixelLayout;
		}
	}
}
