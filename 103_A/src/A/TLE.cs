namespace A
{
	/// <summary>
	/// The element BNE stands for. No caller uses a member of it.
	/// </summary>
	internal interface TLE
	{
	}
}
