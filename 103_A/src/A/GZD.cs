namespace A
{
	/// <summary>
	/// An animated value of a component transfer function of the SVG DOM. No caller uses a member of it.
	/// </summary>
	internal interface GZD
	{
	}
}
