namespace A
{
	/// <summary>
	/// An SVG element that sets up a viewport of its own (the root and pattern elements list it): MG
	/// is its viewBox.
	/// </summary>
	internal interface CTD
	{
		BZD MG { get; }
	}
}
