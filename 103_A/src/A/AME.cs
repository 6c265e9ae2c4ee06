namespace A
{
	/// <summary>
	/// The image format a converted drawing is saved in (MZD.Save): A BMP, B GIF, C JPEG, D PNG,
	/// E TIFF, F Windows Media Photo.
	/// </summary>
	internal enum AME
	{
		A,
		B,
		C,
		D,
		E,
		F
	}
}
