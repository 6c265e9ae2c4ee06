namespace ImageGear.Display
{
	/// <summary>
	/// Whether a display smooths a bitonal page as it scales it down.
	/// </summary>
	public enum ImGearAliasModes
	{
		ImGearAliasNone,
		ImGearAliasAuto,
		// The names the WPF page view (118) uses.
		IG_AA_QUALITY_NORMAL = ImGearAliasAuto,
		UseAntialiasing = ImGearAliasAuto
	}
}
