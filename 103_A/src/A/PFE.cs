namespace A
{
	/// <summary>
	/// How an attribute changed in a mutation event (EJE.BD): A modified.
	/// </summary>
	internal enum PFE : ushort
	{
		A = 1
	}
}
