namespace A
{
	/// <summary>
	/// A smooth quadratic path segment given by offsets (ZME). No caller uses a member of it.
	/// </summary>
	internal interface EFE
	{
	}
}
