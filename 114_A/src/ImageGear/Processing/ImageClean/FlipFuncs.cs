using A;
using ImageGear.Core;

namespace ImageGear.Processing.ImageClean
{
	internal static class FlipFuncs
	{
		/// <summary>Mirrors the bitonal dib in place: HORIZONTAL swaps left and right, VERTICAL top and bottom.</summary>
		public static void Flip(WY dib, ImGearFlipModes mode)
		{
			if (mode == ImGearFlipModes.HORIZONTAL)
			{
				for (int y = 0; y < dib.Height; y++)
				{
					System.Array.Reverse(dib.F[y]);
				}
			}
			else
			{
				System.Array.Reverse(dib.F);
			}
		}
	}
}
