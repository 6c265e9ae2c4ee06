namespace A
{
	/// <summary>
	/// An animated length of a gradient or filter region of the SVG DOM. No caller uses a member of it.
	/// </summary>
	internal interface GVD
	{
	}
}
