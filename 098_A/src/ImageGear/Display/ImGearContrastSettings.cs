namespace ImageGear.Display
{
	/// <summary>
	/// The contrast settings an ImGearPageDisplay holds: no change by default.
	/// </summary>
	public class ImGearContrastSettings : IImGearContrastSettings
	{
		public double Contrast { get; set; } = 1.0;

		public double Brightness { get; set; }

		public double Gamma { get; set; } = 1.0;
	}
}
