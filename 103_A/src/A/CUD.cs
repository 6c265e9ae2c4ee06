namespace A
{
	/// <summary>
	/// An animated number of the SVG DOM: its base value (ODE's C) and its animated value (D). No caller uses a member of it.
	/// </summary>
	internal interface CUD
	{
	}
}
