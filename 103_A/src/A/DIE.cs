namespace A
{
	/// <summary>
	/// An animated length list of the SVG DOM. No caller uses a member of it.
	/// </summary>
	internal interface DIE
	{
	}
}
