namespace A
{
	/// <summary>
	/// An animated string of the SVG engine's DOM: C is its base value, D its animated value.
	/// </summary>
	internal interface PJE
	{
		string C { get; set; }

		string D { get; }
	}
}
