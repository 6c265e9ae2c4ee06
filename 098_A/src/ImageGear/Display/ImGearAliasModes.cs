namespace ImageGear.Display
{
	/// <summary>
	/// Whether a display smooths a bitonal page as it scales it down.
	/// </summary>
	public enum ImGearAliasModes
	{
		ImGearAliasNone,
		ImGearAliasAuto
	}
}
