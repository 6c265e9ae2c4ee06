using System;
using ImageGear.Core;

namespace ImageGear.Display
{
	/// <summary>
	/// The colour and mode of the area around the page, as a display hands it out.
	/// </summary>
	public interface IImGearBackground
	{
		ImGearRGBQuad Color { get; set; }

		ImGearBackgroundModes Mode { get; set; }
	}
}
