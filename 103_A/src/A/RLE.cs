namespace A
{
	/// <summary>
	/// The type of a path segment, by the SVG DOM's numbering: S (19) the smooth quadratic curve
	/// given by offsets.
	/// </summary>
	internal enum RLE : ushort
	{
		S = 19
	}
}
