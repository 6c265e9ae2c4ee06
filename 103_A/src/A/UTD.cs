namespace A
{
	/// <summary>
	/// The style sheet list of the SVG window. No caller uses a member of it.
	/// </summary>
	internal interface UTD
	{
	}
}
