namespace A
{
	/// <summary>
	/// An animated enumeration of the SVG DOM, such as an element's units. No caller uses a member of it.
	/// </summary>
	internal interface LGE
	{
	}
}
