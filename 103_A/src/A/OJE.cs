namespace A
{
	/// <summary>
	/// A rendered node, the result of rendering an element. No caller uses a member of it.
	/// </summary>
	internal interface OJE
	{
	}
}
