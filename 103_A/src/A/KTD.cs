namespace A
{
	/// <summary>
	/// A style sheet read from an element's text (UEE makes one). No caller uses a member of it.
	/// </summary>
	internal interface KTD
	{
	}
}
