using System;
using ImageGear.Core;

namespace ImageGear.Display
{
	/// <summary>
	/// Where and how a page display lays the page out: device and clip rectangles, fit mode,
	/// alignment and aspect ratio.
	/// </summary>
	public class ImGearLayout
	{
		public ImGearLayout()
		{
			DeviceRect = new ImGearRectangle();
			ClipRect = new ImGearRectangle();
			Alignment = new ImGearAlignment();
			AspectRatio = new ImGearAspectRatio();
			FitMode = ImGearFitModes.FIT_TO_WINDOW;
			UseImageResolution = true;
		}

		public ImGearRectangle DeviceRect { get; set; }

		public ImGearRectangle ClipRect { get; set; }

		public ImGearAlignment Alignment { get; set; }

		public ImGearAspectRatio AspectRatio { get; set; }

		public ImGearFitModes FitMode { get; set; }

		public bool UseImageResolution { get; set; }
	}

	/// <summary>
	/// Horizontal and vertical alignment of the page in the device rectangle.
	/// </summary>
	public class ImGearAlignment
	{
		public ImGearAlignmentHModes Horizontal { get; set; }

		public ImGearAlignmentVModes Vertical { get; set; }
	}

	/// <summary>
	/// The width-to-height ratio applied to the page; 1 keeps it.
	/// </summary>
	public class ImGearAspectRatio
	{
		public ImGearAspectRatio()
		{
			Value = 1.0;
		}

		public double Value { get; set; }
	}

	/// <summary>
	/// The colour and mode of the area around the page.
	/// </summary>
	public class ImGearBackground
	{
		public ImGearBackground()
		{
			Color = new ImGearRGBQuad(255, 255, 255);
		}

		public ImGearRGBQuad Color { get; set; }

		public ImGearBackgroundModes Mode { get; set; }
	}
}
