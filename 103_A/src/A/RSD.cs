namespace A
{
	/// <summary>
	/// An SVG element that carries language attributes; the element interfaces list it. No caller uses a member of it.
	/// </summary>
	internal interface RSD
	{
	}
}
