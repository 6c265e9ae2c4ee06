namespace A
{
	/// <summary>
	/// A rectangle of the SVG DOM (HME is one): H its width, I its height.
	/// </summary>
	internal interface OJE
	{
		double H { get; }

		double I { get; }
	}
}
