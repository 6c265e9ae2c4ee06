namespace A
{
	/// <summary>
	/// An animated rectangle of the SVG DOM, such as a viewBox: C its base value, D its animated one.
	/// </summary>
	internal interface BZD
	{
		OJE C { get; }

		OJE D { get; }
	}
}
