namespace A
{
	/// <summary>
	/// The radial gradient element (BJE). No caller uses a member of it.
	/// </summary>
	internal interface AJE
	{
	}
}
