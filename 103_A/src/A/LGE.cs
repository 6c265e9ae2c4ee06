namespace A
{
	/// <summary>
	/// An animated enumeration of the SVG DOM, such as an element's units: C is its base value, D
	/// its animated value.
	/// </summary>
	internal interface LGE
	{
		ushort C { get; }

		ushort D { get; }
	}
}
