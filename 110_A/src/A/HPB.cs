namespace A
{
	/// <summary>
	/// The Leaf camera filter, which no file holds: only its raw image, which the loader WOB reads,
	/// is here, with the members WOB reads.
	/// </summary>
	internal partial class HPB
	{
		internal class FPB : CameraRawCodec.VMB
		{
			/// <summary>The TIFF compression number.</summary>
			public int GF;
			/// <summary>The strip offsets.</summary>
			public int[] PF;
			/// <summary>The rows per strip.</summary>
			public int QF;
		}
	}
}
