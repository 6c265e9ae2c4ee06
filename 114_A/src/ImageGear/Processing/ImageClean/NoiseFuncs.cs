using A;
using ImageGear.Core;

namespace ImageGear.Processing.ImageClean
{
	internal static class NoiseFuncs
	{
		/// <summary>The number of ink specks on the bitonal page no wider and no taller than objectSize pixels.</summary>
		public static int CheckForNoise(ImGearRasterPage page, int objectSize)
		{
			Dashes specks = null;
			VectorFuncs.CreateDashes(ref specks);
			ModelFind.FindDashes((WY)page.DIB, ref specks, false, 0, 1);
			int count = 0;
			for (int i = 0; i < specks.Size; i++)
			{
				if (specks.Items[i].Right - specks.Items[i].Left < objectSize && specks.Items[i].Bottom - specks.Items[i].Top < objectSize)
				{
					count++;
				}
			}
			return count;
		}
	}
}
