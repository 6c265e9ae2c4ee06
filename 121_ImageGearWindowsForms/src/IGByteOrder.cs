namespace ImageGear.Windows.Forms
{
	/// <summary>
	/// The order of the bytes of a number read from a file header.
	/// </summary>
	internal enum IGByteOrder
	{
		LittleEndian,
		BigEndian,
		Intel = LittleEndian,
		Motorolla = BigEndian
	}
} // namespace ImageGear.Windows.Forms
