namespace A
{
	/// <summary>
	/// An SVG element that sets up a viewport of its own (the root and pattern elements list it). No caller uses a member of it.
	/// </summary>
	internal interface CTD
	{
	}
}
