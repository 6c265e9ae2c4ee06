/*
 * Writes an image strip by strip through one XZB coder. The constructor reads the compression kind
 * and rows per strip from the parameters and builds that coder. Each W call hands the next block
 * of rows to the coder's L, P or M method, chosen by compression kind. It then returns the row
 * where the next call should start.
 */
using ImageGear.Core;
using ImageGear.Formats;
using ImageGear.Formats.TIF;

namespace A
{
	// Group 3/4 strip codec
	internal class AUB : GTB.BTB
	{
		private ImGearDIB image;
		private GTB.SSB compression;
		private UJ coder;
		private int rowsPerStrip;
		private bool optionOne;
		private bool optionTwo;

		public AUB(ImGearDIB image, GTB.WSB parameters)
		{
			this.image = image;
			this.compression = parameters.EI;
			this.rowsPerStrip = parameters.SH;
			this.optionOne = false;
			this.optionTwo = false;

			// Bits are inverted whenever WH is anything other than OSB.A.
			bool invertBits = (parameters.WH != GTB.OSB.A);
			bool isNotMinIsWhite = (parameters.RH != ImGearPhotoInterpretations.MIN_IS_WHITE);
			this.coder = this.CreateCoder(invertBits, isNotMinIsWhite);
		}

		public override int W(FH stream, int startRow, int extra)
		{
			// The last strip may be short: with 100 image rows and 32 rows per strip, startRow 96
			// gives min(32, 4) = 4 rows.
			int rowCount = System.Math.Min(this.rowsPerStrip, this.image.Height - startRow);

			switch (this.compression)
			{
				// A, B and C all go through L and differ only in the boolean flag; D and E share
				// P.
				case GTB.SSB.A:
					this.coder.L(stream, 0, this.image, rowCount, startRow, true, this.optionOne, this.optionTwo);
					break;
				case GTB.SSB.B:
					this.coder.L(stream, 0, this.image, rowCount, startRow, false, this.optionOne, this.optionTwo);
					break;
				case GTB.SSB.C:
					this.coder.L(stream, 0, this.image, rowCount, startRow, false, this.optionOne, this.optionTwo);
					break;
				case GTB.SSB.D:
				case GTB.SSB.E:
					this.coder.P(stream, 0, this.image, rowCount, startRow);
					break;
				case GTB.SSB.F:
					this.coder.M(stream, 0, this.image, rowCount, startRow);
					break;
			}

			// In the example above this returns 100, the image height.
			return startRow + rowCount;
		}

		private UJ CreateCoder(bool invertBits, bool isNotMinIsWhite)
		{
			return new XZB(invertBits, isNotMinIsWhite);
		}
	}
}
