namespace A
{
	/// <summary>
	/// The rect element (EAE). No caller uses a member of it.
	/// </summary>
	internal interface DAE
	{
	}
}
