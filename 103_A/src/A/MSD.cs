namespace A
{
	/// <summary>
	/// An SVG element that can be styled; the element interfaces list it. No caller uses a member of it.
	/// </summary>
	internal interface MSD
	{
	}
}
