using A;
using ImageGear.Core;

namespace ImageGear.Processing.ImageClean
{
	internal static class ContrastFuncs
	{
		/// <summary>Inverts the pixels of dib inside rect (clipped to the DIB) in place; returns dib.</summary>
		public static ImGearDIB InvertRegion(WY dib, ImGearRectangle rect)
		{
			for (int y = System.Math.Max(0, rect.Top); y <= System.Math.Min(dib.Height - 1, rect.Bottom); y++)
			{
				int[] row = dib.F[y];
				for (int x = System.Math.Max(0, rect.Left); x <= System.Math.Min(dib.Width - 1, rect.Right); x++)
				{
					row[x] = 1 - row[x];
				}
			}
			return dib;
		}
	}
}
