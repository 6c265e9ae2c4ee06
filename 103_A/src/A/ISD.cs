namespace A
{
	/// <summary>
	/// An SVG element as a node of the document's tree; the element interfaces list it. No caller uses a member of it.
	/// </summary>
	internal interface ISD
	{
	}
}
