namespace A
{
	/// <summary>
	/// The element FDE stands for. No caller uses a member of it.
	/// </summary>
	internal interface EDE
	{
	}
}
