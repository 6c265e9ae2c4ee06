using System;
using ImageGear.Core;

namespace ImageGear.Display
{
	/// <summary>
	/// Where and how a page display lays the page out: device and clip rectangles, fit mode,
	/// alignment and aspect ratio.
	/// </summary>
	public class ImGearLayout : IImGearLayout
	{
		public ImGearLayout()
		{
			DeviceRect = new ImGearRectangle();
			ClipRect = new ImGearRectangle();
			ImageRect = new ImGearRectangle();
			Alignment = new ImGearAlignment();
			AspectRatio = new ImGearAspectRatio();
			FitMode = ImGearFitModes.FIT_TO_WINDOW;
			UseImageResolution = true;
		}

		public ImGearRectangle DeviceRect { get; set; }

		public ImGearRectangle ClipRect { get; set; }

		/// <summary>The area of the image shown (a presentation state's displayed area).</summary>
		public ImGearRectangle ImageRect { get; set; }

		public ImGearAlignment Alignment { get; set; }

		public ImGearAspectRatio AspectRatio { get; set; }

		public ImGearFitModes FitMode { get; set; }

		public bool UseImageResolution { get; set; }
	}
}
