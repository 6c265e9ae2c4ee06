namespace A
{
	/// <summary>
	/// A value a qualified name of the SVG DOM stands for (QualifiedName.Value). No caller uses a member of it.
	/// </summary>
	internal interface NVD
	{
	}
}
