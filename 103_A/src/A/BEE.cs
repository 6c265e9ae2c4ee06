namespace A
{
	/// <summary>
	/// An animated string of the SVG DOM: its base value (C) and animated value (D), as CNE gives them. No caller uses a member of it.
	/// </summary>
	internal interface BEE
	{
	}
}
