namespace A
{
	/// <summary>
	/// The kind of an SVG paint (SYD.OB): A unknown, B a colour, C a colour with an ICC colour, D
	/// none, E the current colour, then a paint server (J) or one with a fallback of none (F), the
	/// current colour (G), a colour (H) or a colour with an ICC colour (I).
	/// </summary>
	internal enum LOE
	{
		A,
		B,
		C,
		D,
		E,
		F,
		G,
		H,
		I,
		J
	}
}
