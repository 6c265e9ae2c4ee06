namespace A
{
	/// <summary>
	/// A keyboard event of the SVG DOM (TDE). No caller uses a member of it.
	/// </summary>
	internal interface MBE
	{
	}
}
