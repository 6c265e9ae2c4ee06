namespace A
{
	/// <summary>
	/// The Phase One camera filter, which only another version's filter API holds (ImGearPhaseOneFilter,
	/// left out: its PhaseOneData is this raw image): only the raw image, which the loader WOB reads, is
	/// here, with the members WOB reads.
	/// </summary>
	internal partial class KPB
	{
		internal class IPB : CameraRawCodec.VMB
		{
			/// <summary>The raw format number.</summary>
			public int JC;
			/// <summary>The row offsets.</summary>
			public int[] PF;
			/// <summary>The two words the unpacked data are masked with.</summary>
			public int TF;
			public int UF;
			/// <summary>The black level.</summary>
			public int VF;
			/// <summary>The black level of each row, for the left and the right half.</summary>
			public int[] WF;
			/// <summary>The column where the right half starts.</summary>
			public int XF;
		}
	}
}
