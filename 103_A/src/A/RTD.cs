namespace A
{
	/// <summary>
	/// A path segment given by a relative offset: Q along x, R along y.
	/// </summary>
	internal interface RTD
	{
		double Q { get; set; }

		double R { get; set; }
	}
}
