namespace A
{
	/// <summary>
	/// An animated integer of the SVG DOM. No caller uses a member of it.
	/// </summary>
	internal interface CZD
	{
	}
}
