namespace ImageGear.Display
{
	/// <summary>
	/// Whether a display smooths a colour page, by converting it, as it scales it down.
	/// </summary>
	public enum ImGearColorAliasModes
	{
		ImGearColorAliasNone,
		ImGearColorAliasColorConversion,
		// The names the WPF page view (118) uses.
		IG_COLOR_AA_NONE = ImGearColorAliasNone,
		UseOptimalColorWithAntialiasing = ImGearColorAliasColorConversion
	}
}
