namespace A
{
	/// <summary>
	/// The kind of a rule of the SVG engine's CSS (HTD.V): B a style rule.
	/// </summary>
	internal enum PXD : ushort
	{
		A,
		B
	}
}
