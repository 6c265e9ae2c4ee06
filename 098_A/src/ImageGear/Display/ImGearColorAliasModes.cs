namespace ImageGear.Display
{
	/// <summary>
	/// Whether a display smooths a colour page, by converting it, as it scales it down.
	/// </summary>
	public enum ImGearColorAliasModes
	{
		ImGearColorAliasNone,
		ImGearColorAliasColorConversion
	}
}
