namespace A
{
	/// <summary>
	/// An SVG element that carries the core attributes; the element interfaces list it. No caller uses a member of it.
	/// </summary>
	internal interface JSD
	{
	}
}
