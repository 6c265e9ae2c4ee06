namespace A
{
	/// <summary>
	/// The units of a filter or mask region: A not given, B the user space, C the object's bounding
	/// box.
	/// </summary>
	internal enum DGE : ushort
	{
		A,
		B,
		C
	}
}
