using System;
using ImageGear.Core;

namespace ImageGear.Display
{
	/// <summary>
	/// The colour and mode of the area around the page.
	/// </summary>
	public class ImGearBackground : IImGearBackground
	{
		public ImGearBackground()
		{
			Color = new ImGearRGBQuad(255, 255, 255);
		}

		public ImGearRGBQuad Color { get; set; }

		public ImGearBackgroundModes Mode { get; set; }
	}
}
