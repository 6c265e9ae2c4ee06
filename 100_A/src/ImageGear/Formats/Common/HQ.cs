namespace ImageGear.Formats.Common
{
	/// <summary>The ways a fax encoder codes rows.</summary>
	internal enum HQ
	{
		/// <summary>Modified Huffman runs, no end-of-line codes (TIFF compression 2).</summary>
		CcittRle = 1,

		/// <summary>Group 3 one-dimensional.</summary>
		Group3OneD = 2,

		/// <summary>Group 3 one-dimensional, each end of line ending on a byte boundary.</summary>
		Group3OneDAligned = 3,

		/// <summary>Group 3 two-dimensional.</summary>
		Group3TwoD = 4,

		/// <summary>Group 3 one-dimensional, the page starting with an end of line.</summary>
		Group3OneDWithLeadingEol = 5,
	}
}
