namespace A
{
	using ImageGear.Core;
	using ImageGear.Processing;

	/// <summary>
	/// Decides which interpolation methods can be applied to a given ImGearDIB.
	/// </summary>
	/// <seealso cref="ImGearDIB"/>
	internal class InterpolationSupport
	{

		#region Private Constructors
		private InterpolationSupport()
		{
		}
		#endregion
		#region Public/Internal Methods

		/// <summary>
		/// Checks to see if this interpolation against the given page is supported.
		/// </summary>
		/// <param name="dib">The ImGearDIB being checked</param>
		/// <param name="width">Not used.</param>
		/// <param name="height">Not used.</param>
		/// <param name="options">The interpolation options; null is accepted.</param>
		/// <returns>True if it is supported, false otherwise.</returns>
		public static bool IsInterpolationSupported(ImGearDIB dib, int width, int height, ImGearInterpolationOptions options)
		{
			// Verify that the interpolation list is in place
			if (options == null) return true; // Assume anything with no options is OK
			
			switch (options.C)
			{
				case ImGearInterpolations.NONE:
					return true;
				case ImGearInterpolations.AVERAGE:
					if (dib.Palette != null) 
						if (!EL.E(dib.Palette)) 
							return EL.F(dib.Palette);
					return true;
				case ImGearInterpolations.BILINEAR:
					if (dib.Palette != null) 
						if (!EL.E(dib.Palette)) 
							return EL.F(dib.Palette);
					return true;
				case ImGearInterpolations.BICUBIC:
					if (dib.Palette != null) 
						if (!EL.E(dib.Palette)) 
							return EL.F(dib.Palette);
					return true;
				case ImGearInterpolations.NEAREST_NEIGHBOR:
					return true;
				default: return false;
			}
		}

		#endregion
	}
}
