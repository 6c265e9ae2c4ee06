/*
 * Warps the whole image into the quadrilateral given by four corner points, writing into a new SK
 * of the same size that SH returns. For each destination pixel, SH inverts the bilinear map whose
 * parameters (0,0), (1,0), (0,1) and (1,1) land on corner1 through corner4. It then copies the
 * nearest source pixel at (u,v) scaled to the image size. Pixels with no inverse inside the unit
 * square receive the fill channel values instead.
 */
using System;
using ImageGear.Core;

namespace A
{
	internal class TVE : OL
	{
		protected SK Z;

		protected ImGearPoint NC;

		protected ImGearPoint OC;

		protected ImGearPoint PC;

		protected ImGearPoint QC;

		protected ImGearPixel FC;

		public TVE(SK image, ImGearPoint corner1, ImGearPoint corner2, ImGearPoint corner3, ImGearPoint corner4, ImGearPixel fillPixel, int first, int second, IImGearRectangle region)
			: base(image, first, second, region)
		{
			Z = image;
			NC = corner1;
			OC = corner2;
			PC = corner3;
			QC = corner4;
			// K is lowered to the fill pixel's channel count when that count is not larger; a null
			// fill leaves K as the base set it.
			if (fillPixel != null && fillPixel.ChannelCount <= K)
			{
				K = fillPixel.ChannelCount;
			}
			FC = fillPixel;
		}

		public SK SH()
		{
			int width = Z.Width;
			int height = Z.Height;
			// SH writes only into this new SK and returns it, so callers must use the return value
			// rather than the input.
			SK result = new SK(width, height, Z.ColorSpace, Z.ChannelDepths, true);
			ImGearDIB.N(result, Z);
			int x;
			int y;
			double u = 0.0;
			double v = 0.0;
			int bitsPerChannel = Z.BitsPerChannel;
			byte[] destBytes = null;
			byte[] srcBytes = null;
			short[] destShorts = null;
			short[] srcShorts = null;
			int[] destInts = null;
			int[] srcInts = null;
			// Z.A and result.A are cast to byte, short or int arrays according to the bits per
			// channel.
			switch (bitsPerChannel)
			{
			case 8:
				srcBytes = (byte[])Z.A;
				destBytes = (byte[])result.A;
				break;
			case 16:
				srcShorts = (short[])Z.A;
				destShorts = (short[])result.A;
				break;
			case 32:
				srcInts = (int[])Z.A;
				destInts = (int[])result.A;
				break;
			}
			// With rel = corner1 − pixel, the map is rel = u·edge + v·side − u·v·cross, so corner1
			// through corner4 correspond to (u,v) = (0,0), (1,0), (0,1) and (1,1).
			int edgeX = NC.X - OC.X;
			int edgeY = NC.Y - OC.Y;
			int sideX = NC.X - PC.X;
			int sideY = NC.Y - PC.Y;
			int crossX = NC.X - OC.X - PC.X + QC.X;
			int crossY = NC.Y - OC.Y - PC.Y + QC.Y;
			// Eliminating u from the x and y equations leaves quadA·v² + quadB·v + quadC = 0.
			// quadA depends only on the corners, so it is computed once.
			int quadA = sideY * crossX - sideX * crossY;
			int quadBase = sideY * edgeX - sideX * edgeY;
			// Fill channels stay 0 when fillPixel is null.
			int[] fillValues = new int[I];
			for (int i = 0; FC != null && i < I; i++)
			{
				fillValues[i] = FC[i];
			}
			for (y = 0; y < height; y++)
			{
				int destOffset = result.S(y);
				int relY = NC.Y - y;
				// rowTerm and rowConst hold the parts of quadB and quadC that depend only on the
				// row.
				int rowTerm = relY * crossX + quadBase;
				int rowConst = relY * edgeX;
				for (x = 0; x < width; x++)
				{
					bool outside = false;
					int relX = NC.X - x;
					int quadB = -(rowTerm - relX * crossY);
					int quadC = rowConst - relX * edgeY;
					// For a parallelogram, cross is 0 and so quadA is 0, which makes the equation
					// linear. If quadB is also 0 there is no single v, and the pixel takes the
					// fill.
					if (quadA == 0)
					{
						if (quadB == 0)
						{
							outside = true;
						}
						else
						{
							v = (double)(-quadC) / (double)quadB;
						}
					}
					else
					{
						// A negative discriminant means there is no real v, so the pixel takes the
						// fill.
						double discriminant = (double)quadB * (double)quadB - 4.0 * (double)quadA * (double)quadC;
						if (discriminant >= 0.0)
						{
							double root = Math.Sqrt(discriminant);
							v = ((double)(-quadB) + root) / ((double)quadA * 2.0);
							// The '+' root is tried first, and the '−' root is used only when the
							// first falls outside [0,1]; the range check below applies to
							// whichever root was kept.
							if (v < 0.0 || v > 1.0)
							{
								v = ((double)(-quadB) - root) / ((double)quadA * 2.0);
							}
						}
						else
						{
							outside = true;
						}
					}
					if (!outside && v >= 0.0 && v <= 1.0)
					{
						u = ((double)relX - v * (double)sideX) / ((double)edgeX - v * (double)crossX);
						if (u >= 0.0 && u <= 1.0)
						{
							// This is nearest-neighbour sampling; for example, width 101 and u =
							// 0.304 give srcX = (int)(30.4 + 0.5) = 30.
							int srcX = (int)((double)(width - 1) * u + 0.5);
							int srcY = (int)((double)(height - 1) * v + 0.5);
							int srcOffset = Z.S(srcY) + srcX * I;
							switch (bitsPerChannel)
							{
							case 8:
								for (int i = 0; i < I; i++)
								{
									destBytes[destOffset++] = srcBytes[srcOffset++];
								}
								break;
							case 16:
								for (int i = 0; i < I; i++)
								{
									destShorts[destOffset++] = srcShorts[srcOffset++];
								}
								break;
							case 32:
								for (int i = 0; i < I; i++)
								{
									destInts[destOffset++] = srcInts[srcOffset++];
								}
								break;
							}
						}
						else
						{
							outside = true;
						}
					}
					else
					{
						outside = true;
					}
					// Both the copy branch and the fill branch advance destOffset by exactly I,
					// which keeps it in step with x across the row.
					if (outside)
					{
						switch (bitsPerChannel)
						{
						case 8:
							for (int i = 0; i < I; i++)
							{
								destBytes[destOffset++] = (byte)fillValues[i];
							}
							break;
						case 16:
							for (int i = 0; i < I; i++)
							{
								destShorts[destOffset++] = (short)fillValues[i];
							}
							break;
						case 32:
							for (int i = 0; i < I; i++)
							{
								destInts[destOffset++] = fillValues[i];
							}
							break;
						}
					}
				}
			}
			return result;
		}
	}
}
