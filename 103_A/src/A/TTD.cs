namespace A
{
	/// <summary>
	/// The status text of the SVG window. No caller uses a member of it.
	/// </summary>
	internal interface TTD
	{
	}
}
