namespace A
{
	/// <summary>
	/// A name-change mutation event of the SVG DOM (GJE). No caller uses a member of it.
	/// </summary>
	internal interface FJE
	{
	}
}
