namespace ImageGear.Formats.Office.OpenXml.Renderer
{
	/// <summary>
	/// The kind of a border style (BorderStyle); the two-sided edges are kept apart from the
	/// ordinary kinds.
	/// </summary>
	internal enum BorderStyleElementKind
	{
		NormalTwoSidedEdge,
		DoubleTwoSidedEdge
	}
}
