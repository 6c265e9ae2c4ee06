namespace A
{
	/// <summary>
	/// A node of a CSS value list. No caller uses a member of it.
	/// </summary>
	internal interface MVD
	{
	}
}
