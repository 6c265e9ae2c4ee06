namespace A
{
	/// <summary>
	/// An SVG element that has a transform list (the transformable elements list it). No caller uses a member of it.
	/// </summary>
	internal interface PVD
	{
	}
}
