namespace A
{
	/// <summary>
	/// The kind value of FDE.XL: C is the kind whose attribute names the referenced input.
	/// </summary>
	internal enum EGE : ushort
	{
		A,
		B,
		C
	}
}
