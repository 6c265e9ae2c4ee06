namespace A
{
	/// <summary>
	/// The direction a length of the SVG DOM is measured in, for percentages: A vertical (the
	/// viewport's height), B horizontal (its width), C neither (its normalised diagonal).
	/// </summary>
	internal enum KDE
	{
		A,
		B,
		C
	}
}
