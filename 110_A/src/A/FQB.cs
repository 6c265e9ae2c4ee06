namespace A
{
	/// <summary>
	/// The Fuji camera filter, which no file holds: only its raw image, which the loader WOB reads,
	/// is here, with the members WOB reads.
	/// </summary>
	internal partial class FQB
	{
		internal class CQB : CameraRawCodec.VMB
		{
			/// <summary>The width of the rotated sensor (GG), whether it is turned (HG), the left (IG) and top (JG) margins, the rows (KG) and row length (LG) of the raw data and the shift of the sensor layout (ZN).</summary>
			public int GG;
			public int HG;
			public int IG;
			public int JG;
			public int KG;
			public int LG;
			public int ZN;
		}
	}
}
