namespace A
{
	/// <summary>
	/// The Kodak camera filter, which no file holds: only its raw image, which the loader WOB reads,
	/// is here, with the members WOB reads.
	/// </summary>
	internal partial class XPB
	{
		internal class VPB : CameraRawCodec.VMB
		{
			/// <summary>The packing variant.</summary>
			public CameraRawCodec.LMB GF;
			/// <summary>Whether the data are Huffman coded.</summary>
			public bool GN;
			/// <summary>The TIFF compression number.</summary>
			public int CG;
			/// <summary>The linearisation curve.</summary>
			public short[] BG;
		}
	}
}
