namespace ImageGear.Processing
{
	/// <summary>The viewer outlines NightVision offers.</summary>
	public enum ImGearNightVisionPresets
	{
		Binocular,
		ClassicRound,
		ClassicSquare,
		EuropeanRound,
		LEAEllipse,
		LEARectangle,
		UK
	}
}
