namespace A
{
	/// <summary>
	/// The pattern element (CJE). No caller uses a member of it.
	/// </summary>
	internal interface JGE
	{
	}
}
