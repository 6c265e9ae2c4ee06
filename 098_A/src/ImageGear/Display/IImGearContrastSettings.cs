namespace ImageGear.Display
{
	/// <summary>
	/// The contrast, brightness and gamma a display shows a page with.
	/// </summary>
	public interface IImGearContrastSettings
	{
		double Contrast { get; set; }

		double Brightness { get; set; }

		double Gamma { get; set; }
	}
}
