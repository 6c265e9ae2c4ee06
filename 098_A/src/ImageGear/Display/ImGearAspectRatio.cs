using System;
using ImageGear.Core;

namespace ImageGear.Display
{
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

		// Whether the ratio is kept (the WPF page view copies it between displays).
		public bool Fixed { get; set; } = true;
	}
}
