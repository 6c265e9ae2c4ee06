using System;
using ImageGear.Core;

namespace ImageGear.Display
{
	/// <summary>
	/// Where and how a page display lays the page out, as a display hands it out.
	/// </summary>
	public interface IImGearLayout
	{
		ImGearRectangle DeviceRect { get; set; }

		ImGearRectangle ClipRect { get; set; }

		ImGearRectangle ImageRect { get; set; }

		ImGearAlignment Alignment { get; set; }

		ImGearAspectRatio AspectRatio { get; set; }

		ImGearFitModes FitMode { get; set; }

		bool UseImageResolution { get; set; }
	}
}
