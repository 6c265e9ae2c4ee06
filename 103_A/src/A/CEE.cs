namespace A
{
	/// <summary>
	/// How an SVG element takes part in rendering (NSD.JF): B a shape or other drawn element, E a
	/// container, F an element drawn only where it is referenced (a pattern), H an element that is
	/// not drawn at all.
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
