/*
 * Re-targets an image's white point. Pixel values are turned into linear light with the sRGB
 * decoding curve, then multiplied by one 3x3 matrix. That matrix chains RGB-to-XYZ, the two LT.H
 * matrices built from a fixed reference white and the given whites, and the way back to RGB, and
 * the result is re-encoded with the sRGB curve. All work runs inside the constructor, which edits
 * the page in place. The lookup tables are rebuilt on each call and applied to raster 0's content.
 */
namespace A
{
	using ImageGear.Core;
	using ImageGear.Processing;
	using System;
	using System.Runtime.CompilerServices;

	internal class ChromaticAdaptation
	{
		public ChromaticAdaptation(ImGearRasterPage image, ImGearDoublePoint sourceWhite, ImGearDoublePoint targetWhite)
		{
			this.Adapt(image, sourceWhite, targetWhite);
		}

		private static ushort[] EncodeTable16()
        {
            // The curve 1.055*(i/65536)^(1/2.4)*65536 is folded into scale*i^(1/2.4), so scale is
            // 1.055*65536^(7/12); the subtracted 3604.48 is 0.055*65536.
            double scale = 1.055 * Math.Pow(65536.0, 0.5833333333333333333);
			ushort[] table = new ushort[65536];
			int i;
			// Inputs below 65536*0.0031308 (about 205.2), that is 0 to 205, use the linear
			// segment; for example 100 maps to 1292.
			for (i = 0; i < 65536.0 * 0.0031308; i++)
			{
				table[i] = (ushort)((double)i * 12.92 + 0.5);
			}
			while (i < 65536)
			{
				table[i] = (ushort)Math.Min(65535.0, scale * Math.Pow((double)i, 0.4166666666666666666) - 3604.48 + 0.5);
				i++;
			}
			return table;
		}

		private static ushort[] DecodeTable16()
		{
			ushort[] table = new ushort[65536];
			int i;
			// The linear segment covers inputs below round(12.92*65535*0.0031308), which is 2651.
			for (i = 0; i < (int)Math.Round(12.92 * 65535.0 * 0.0031308); i++)
			{
				table[i] = (ushort)((double)i / 12.92 + 0.5);
			}
			while (i < 65536)
			{
				table[i] = (ushort)Math.Min(65535.0, Math.Pow(((double)i / 65536.0 + 0.055) / 1.055, 2.4) * 65536.0 + 0.5);
				i++;
			}
			return table;
		}

		private static byte[] EncodeTable8()
		{
            double scale = 1.055 * Math.Pow(256.0, 0.58333333333333333);
			byte[] table = new byte[256];
			int i;
			// round(255*0.0031308) is 1, so only entry 0 uses the linear segment; the 14.08
			// subtracted below is 0.055*256.
			for (i = 0; i < (int)Math.Round(255.0 * 0.0031308); i++)
			{
				table[i] = (byte)((double)i * 12.92 + 0.5);
			}
			while (i < 256)
			{
				table[i] = (byte)Math.Min(255.0, scale * Math.Pow((double)i, 0.4166666666666666666) - 14.08 + 0.5);
				i++;
			}
			return table;
		}

		private static byte[] DecodeTable8()
		{
			byte[] table = new byte[256];
			int i;
			// Inputs below 256*0.04045 (about 10.4), that is 0 to 10, are divided by 12.92; for
			// example 10 becomes 1.
			for (i = 0; i < 256.0 * 0.04045; i++)
			{
				table[i] = (byte)((double)i / 12.92 + 0.5);
			}
			while (i < 256)
			{
				table[i] = (byte)Math.Min(255.0, Math.Pow(((double)i / 256.0 + 0.055) / 1.055, 2.4) * 256.0 + 0.5);
				i++;
			}
			return table;
		}

		private void ApplyTable(ImGearRasterPage image, byte[] table)
		{
			// Every element of raster 0's Content array is replaced through the table in place;
			// the cast throws if the array is not byte-typed, so the overload must match the
			// page's sample type.
			byte[] content = (byte[])image.DIB.GetRaster(0).Content;
			int length = content.Length;
			for (int i = 0; i < length; i++)
			{
				content[i] = table[(int)content[i]];
			}
		}

		private void ApplyTable(ImGearRasterPage image, ushort[] table)
		{
			ushort[] content = (ushort[])image.DIB.GetRaster(0).Content;
			int length = content.Length;
			for (int i = 0; i < length; i++)
			{
				content[i] = table[(int)content[i]];
			}
		}

		private void Adapt(ImGearRasterPage image, ImGearDoublePoint sourceWhite, ImGearDoublePoint targetWhite)
		{
			ImGearDoublePoint referenceWhite = new ImGearDoublePoint(0.3457, 0.3585);
			IGDoubleMatrix toReference = LT.H(referenceWhite, sourceWhite);
			IGDoubleMatrix fromReference = LT.H(targetWhite, referenceWhite);
			double[,] rgbToXyz = new double[,]
			{
				{
					0.4361,
					0.3851,
					0.1431
				},
				{
					0.2225,
					0.7169,
					0.0606
				},
				{
					0.0139,
					0.0971,
					0.7141
				}
			};
			IGDoubleMatrix rgbToXyzMatrix = new IGDoubleMatrix(rgbToXyz);
			IGDoubleMatrix xyzToRgbMatrix = rgbToXyzMatrix.PseudoInverse();
			// Read right to left: RGB to XYZ, then toReference, then fromReference, then back to
			// RGB through the pseudo-inverse of the first matrix.
			IGDoubleMatrix transform = xyzToRgbMatrix * fromReference * toReference * rgbToXyzMatrix;
			// A 24-bit page takes the 8-bit tables and every other depth the 16-bit ones, so the
			// same test must choose both the decode and the encode tables.
			if (image.DIB.BitDepth == 24)
			{
				this.ApplyTable(image, ChromaticAdaptation.DecodeTable8());
			}
			else
			{
				this.ApplyTable(image, ChromaticAdaptation.DecodeTable16());
			}
			// The conversion runs between decode and encode so the matrix acts on linear values.
			ImGearRasterProcessing.ConvertColorSpace(image, new ImGearColorSpace(ImGearColorSpaceIDs.RGB), transform.GetValues());
			if (image.DIB.BitDepth == 24)
			{
				this.ApplyTable(image, ChromaticAdaptation.EncodeTable8());
				return;
			}
			this.ApplyTable(image, ChromaticAdaptation.EncodeTable16());
		}
	}
}
