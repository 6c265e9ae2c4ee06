namespace A
{
	/// <summary>
	/// How the renderers treat an SVG element (NSD.JF): A no particular way (the base), B a shape
	/// (rect), F a pattern, H the conditional and reference elements; a text renderer draws nothing
	/// for an element of kind E.
	/// </summary>
	internal enum CEE
	{
		A,
		B,
		C,
		D,
		E,
		F,
		G,
		H
	}
}
