namespace A
{
	/// <summary>
	/// The Olympus camera filter, which no file holds: only its raw image, which the loader WOB reads,
	/// is here, with the members WOB reads.
	/// </summary>
	internal partial class PNB
	{
		internal class MNB : CameraRawCodec.VMB
		{
			/// <summary>Whether the raw data are packed the way the older bodies pack them.</summary>
			public bool MN;
		}
	}
}
