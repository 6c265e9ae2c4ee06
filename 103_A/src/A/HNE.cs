namespace A
{
	/// <summary>
	/// The owner of a qualified name of the SVG DOM (QualifiedName.Owner). No caller uses a member of it.
	/// </summary>
	internal interface HNE
	{
	}
}
