namespace A
{
	/// <summary>
	/// An animated preserve-aspect-ratio value of the SVG DOM. No caller uses a member of it.
	/// </summary>
	internal interface BUD
	{
	}
}
