namespace A
{
	/// <summary>
	/// A style rule of the SVG engine's CSS (VDE). No caller uses a member of it.
	/// </summary>
	internal interface OXD
	{
	}
}
