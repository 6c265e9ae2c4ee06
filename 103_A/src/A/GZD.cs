namespace A
{
	/// <summary>
	/// A CSS value of the SVG engine (ZAE is one; a colour's components and a rect's sides are
	/// such values): EB is its text.
	/// </summary>
	internal interface GZD
	{
		string EB { get; }
	}
}
