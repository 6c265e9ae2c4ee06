using System;
using ImageGear.Core;

namespace ImageGear.Display
{
	/// <summary>
	/// What a page display works out before it draws: the part of the page drawn, the part of
	/// the device it shows in, the background and the orientation the page is drawn with.
	/// </summary>
	public struct DRAWAREAINFO
	{
		public ImGearRectangle visibleRect;

		public ImGearRectangle srcImageRect;

		public ImGearBackground background;

		public ImGearOrientation orientation;

		public ImGearOrientationModes orientationMode;

		public int stripOffset;

		public ImGearColorSpaceIDs pixelLayout;

		public void Init()
		{
			visibleRect = new ImGearRectangle();
			srcImageRect = new ImGearRectangle();
			background = new ImGearBackground();
			orientation = new ImGearOrientation();
			pixelLayout = ImGearColorSpaceIDs.B8G8R8;
		}
	}
}
