namespace A
{
	/// <summary>
	/// The window an SVG document is shown in. No caller uses a member of it.
	/// </summary>
	internal interface IBE
	{
	}
}
