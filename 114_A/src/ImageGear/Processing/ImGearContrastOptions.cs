namespace ImageGear.Processing
{
	/// <summary>Options of the contrast effects.</summary>
	public class ImGearContrastOptions
	{
		/// <summary>When false (the default), a DICOM page's display settings are taken into its pixels first.</summary>
		public bool IgnoreDICOMDisplaySettings { get; set; }
	}
}
