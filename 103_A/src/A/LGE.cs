namespace A
{
	/// <summary>
	/// An animated enumeration of the SVG DOM, such as an element's units: D is its value.
	/// </summary>
	internal interface LGE
	{
		ushort D { get; }
	}
}
