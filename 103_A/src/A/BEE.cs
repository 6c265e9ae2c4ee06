namespace A
{
	/// <summary>
	/// An animated transform list of the SVG DOM: its base value (C) and animated value (D), as CNE
	/// gives them.
	/// </summary>
	internal interface BEE
	{
		QAE C { get; }

		QAE D { get; }
	}
}
