namespace A
{
	/// <summary>
	/// A preserveAspectRatio value of the SVG DOM: E its alignment, F meet or slice, G the
	/// translation and scale that fit a viewBox into a viewport.
	/// </summary>
	internal interface PWD
	{
		DKE E { get; set; }

		VLE F { get; set; }

		double[] G(HME A, HME B);
	}
}
