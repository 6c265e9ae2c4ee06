namespace A
{
	/// <summary>
	/// A drawing the converters cache per URI (CXD). No caller uses a member of it.
	/// </summary>
	internal interface PHE
	{
	}
}
