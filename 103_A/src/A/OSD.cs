namespace A
{
	/// <summary>
	/// An SVG element that can hold a conditional test; the graphic element interfaces list it. No caller uses a member of it.
	/// </summary>
	internal interface OSD
	{
	}
}
