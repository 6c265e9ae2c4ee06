namespace A
{
	/// <summary>
	/// An SVG element that carries a class and a style; the element interfaces list it. No caller uses a member of it.
	/// </summary>
	internal interface SSD
	{
	}
}
