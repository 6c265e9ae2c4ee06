namespace A
{
	/// <summary>
	/// The view that a user-interface event of the SVG engine's DOM comes from; the events only
	/// carry it.
	/// </summary>
	internal interface HOE
	{
	}
}
