namespace ImageGear.Recognition
{
	/// <summary>
	/// Enumeration - table/column decomposition method.
	/// </summary>
	public enum ImGearRecDecompositionMethod
	{
		/// <summary>Automatically determines a method.
		/// FAST is the first one that is attempted. 
		/// If this attempt does not successfully recognize the decomposition type, 
		/// then STANDARD is attempted.</summary>
		AUTO = 0,

		/// <summary>Legacy method.</summary>
		LEGACY = 1,

		/// <summary>Standard method.</summary>
		STANDARD = 2,

		/// <summary>Fast method.</summary>
		FAST = 3
    }
}
