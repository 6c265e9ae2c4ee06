namespace A
{
	/// <summary>
	/// A transform list of the SVG DOM (RAE is one): H the number of its transforms.
	/// </summary>
	internal interface QAE
	{
		uint H { get; }
	}
}
