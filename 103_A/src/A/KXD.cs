namespace A
{
	/// <summary>
	/// A style sheet of the SVG document (UDE is one). No caller uses a member of it.
	/// </summary>
	internal interface KXD
	{
	}
}
