namespace ImageGear.Display
{
	/// <summary>
	/// How a display resamples a page it scales.
	/// </summary>
	public enum ImGearResampleModes
	{
		ImGearResampleNone,
		IG_RESAMPLE_NEAREST_NEIGHBOR,
		ImGearResampleAreaMap,
		UseResampling
	}
}
