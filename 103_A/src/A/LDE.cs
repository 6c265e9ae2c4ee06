namespace A
{
	/// <summary>
	/// Where a length of the SVG DOM (NDE) takes its text from: A the element's computed style, B its
	/// attribute, C a value handed in.
	/// </summary>
	internal enum LDE
	{
		A,
		B,
		C
	}
}
