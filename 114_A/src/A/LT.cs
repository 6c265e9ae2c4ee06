using ImageGear.Core;

namespace A
{
	/// <summary>
	/// Chromatic adaptation between white points: H gives the XYZ matrix that takes colours seen
	/// under the source white (chromaticity x, y) to the destination white, scaling the cone
	/// responses of the Bradford transform.
	/// </summary>
	internal static class LT
	{
		private static readonly double[,] Bradford = new double[,]
		{
			{ 0.8951, 0.2664, -0.1614 },
			{ -0.7502, 1.7135, 0.0367 },
			{ 0.0389, -0.0685, 1.0296 }
		};

		public static IGDoubleMatrix H(ImGearDoublePoint destinationWhite, ImGearDoublePoint sourceWhite)
		{
			IGDoubleMatrix cone = new IGDoubleMatrix(Bradford);
			double[,] source = (cone * WhiteXYZ(sourceWhite)).GetValues();
			double[,] destination = (cone * WhiteXYZ(destinationWhite)).GetValues();
			double[,] scale = new double[3, 3];
			for (int i = 0; i < 3; i++)
			{
				scale[i, i] = destination[i, 0] / source[i, 0];
			}
			return cone.PseudoInverse() * new IGDoubleMatrix(scale) * cone;
		}

		/// <summary>The white of chromaticity x, y at luminance 1, as a column.</summary>
		private static IGDoubleMatrix WhiteXYZ(ImGearDoublePoint white)
		{
			return new IGDoubleMatrix(new double[,] { { white.X / white.Y }, { 1.0 }, { (1.0 - white.X - white.Y) / white.Y } });
		}
	}
}
