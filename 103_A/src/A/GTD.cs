namespace A
{
	/// <summary>
	/// A rule of the SVG engine's CSS that scripts may change (VDE). No caller uses a member of it.
	/// </summary>
	internal interface GTD
	{
	}
}
