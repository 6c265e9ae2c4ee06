namespace A
{
	/// <summary>
	/// How a textPath spaces its glyphs (YME.XO): A exact, B auto.
	/// </summary>
	internal enum AZD : ushort
	{
		A = 2,
		B = 1
	}
}
