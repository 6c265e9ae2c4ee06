namespace A
{
	/// <summary>
	/// The textPath element (YME). No caller uses a member of it.
	/// </summary>
	internal interface QKE
	{
	}
}
