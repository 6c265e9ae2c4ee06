namespace A
{
	/// <summary>
	/// The Canon CRW camera filter, which no file holds: only its raw image, which the loader WOB reads,
	/// is here, with the members WOB reads.
	/// </summary>
	internal partial class GRB
	{
		internal class ARB : CameraRawCodec.VMB
		{
			/// <summary>The decoding table number.</summary>
			public int NH;
		}
	}
}
