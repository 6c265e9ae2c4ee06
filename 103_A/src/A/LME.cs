namespace A
{
	/// <summary>
	/// The media list of a style sheet (UDE.O). No caller uses a member of it.
	/// </summary>
	internal interface LME
	{
	}
}
