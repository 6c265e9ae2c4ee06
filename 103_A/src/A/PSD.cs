namespace A
{
	/// <summary>
	/// An SVG element that declares its external resources; the graphic element interfaces list it. No caller uses a member of it.
	/// </summary>
	internal interface PSD
	{
	}
}
