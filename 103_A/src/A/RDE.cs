namespace A
{
	/// <summary>
	/// A text event of the SVG DOM (SDE). No caller uses a member of it.
	/// </summary>
	internal interface RDE
	{
	}
}
