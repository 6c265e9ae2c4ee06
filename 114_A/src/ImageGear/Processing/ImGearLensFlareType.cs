namespace ImageGear.Processing
{
	/// <summary>The lens whose flare LensFlare draws.</summary>
	public enum ImGearLensFlareType
	{
		FixedFocusLens,
		SingleLens35,
		SoftFocus,
		SpecialLens
	}
}
