namespace A
{
	/// <summary>
	/// A gradient element of the SVG DOM (BJE). No caller uses a member of it.
	/// </summary>
	internal interface FXD
	{
	}
}
