namespace A
{
	/// <summary>
	/// How a textPath lays its glyphs along the path (YME.WO): A align, B stretch.
	/// </summary>
	internal enum HXD : ushort
	{
		A = 1,
		B = 2
	}
}
