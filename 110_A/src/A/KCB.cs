using ImageGear.Core;
using ImageGear.Formats;
using ImageGear.Processing;

namespace A
{
	/// <summary>
	/// Demosaicing: turns the one-channel page of colour filter array samples into an RGB page of
	/// the same depth, filling the two colours each cell lacks by the method given.
	/// </summary>
	internal static class KCB
	{
		/// <summary>
		/// Demosaics page A. The pattern C repeats from the corner of the active area B; D is the
		/// green split of the sensor, which the bilinear method E does not need.
		/// </summary>
		public static void A(ImGearRasterPage A, ImGearRectangle B, ImGearCFAColor[,] C, int D, GCB E)
		{
			ImGearDIB source = A.DIB;
			int depth = source.ChannelDepths[0];
			ImGearDIB target = ImGearDIB.M(source.Width, source.Height, new ImGearColorSpace(ImGearColorSpaceIDs.RGB), new int[] { depth, depth, depth }, true);
			ImGearDIB.N(target, source);
			E.A(source, target, B.Left, B.Top, C);
			A.ProcessingResult = target;
		}
	}
}
