namespace A
{
	/// <summary>
	/// The Nikon camera filter, which no file holds: only its raw image, which the loader WOB reads,
	/// is here, with the members WOB reads.
	/// </summary>
	internal partial class LNB
	{
		/// <summary>The Nikon compression record: the split row (A), the vertical predictors (B), the curve (C) and the Huffman table (D).</summary>
		internal class KNB
		{
			public int A;
			public ushort[] B;
			public short[] C;
			public int D;
		}

		internal class JNB : CameraRawCodec.VMB
		{
			/// <summary>Whether the data are Huffman coded.</summary>
			public bool GN;
			/// <summary>Whether the rows are interlaced.</summary>
			public bool HN;
			/// <summary>The packing variant.</summary>
			public CameraRawCodec.LMB GF;
			/// <summary>The compression record.</summary>
			public KNB HF;
		}
	}
}
