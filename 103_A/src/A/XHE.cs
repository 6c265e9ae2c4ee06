namespace A
{
	/// <summary>
	/// A run of text laid out at a text placement (TextPlacement.Items). No caller uses a member of it.
	/// </summary>
	internal interface XHE
	{
	}
}
