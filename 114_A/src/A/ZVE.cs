/*
 * Builds a DC table for an elliptical area whose radii are radiusX and radiusY, each clamped to at
 * least 0, and sets BC to the larger one. Entries are scale·sqrt(1 + factor·t²) for positive
 * curvature, and 2 minus that otherwise; both tend to 1 at the outer end. TG stretches the shorter
 * axis to the longer radius before taking the length. UG scales both coordinates, and VG reports
 * ±(radius − 1) for each axis.
 */
using System;
using ImageGear.Core;

namespace A
{
	internal class ZVE : MVE
	{
		protected double SC;

		protected double TC;

		public ZVE(SK image, ImGearPoint center, float curvature, int radiusX, int radiusY, bool flag, ImGearPixel fillPixel, int first, int second, IImGearRectangle region)
			: base(image, center, 0, flag, fillPixel, first, second, region)
		{
			SC = radiusX;
			TC = radiusY;
			if (SC < 0.0)
			{
				SC = 0.0;
			}
			if (TC < 0.0)
			{
				TC = 0.0;
			}
			float absCurvature = ((curvature < 0f) ? (-curvature) : curvature);
			BC = ((SC > TC) ? ((int)SC) : ((int)TC));
			// When both radii are 0, BC is 0 and DC is not allocated.
			if (BC > 0)
			{
				double step = 1.0 / (double)BC;
				DC = new double[BC];
				double normalized = Math.Sqrt(absCurvature) / (double)BC;
				// factor works out to 4·curvature²/BC⁴. A curvature of 0 gives factor 0 and scale
				// 1, so every entry is 1.
				double factor = 4.0 * normalized * normalized * normalized * normalized;
				double scale = 1.0 / Math.Sqrt(1.0 + factor);
				if (curvature > 0f)
				{
					int i = 0;
					double offset = 0.0;
					for (; i < BC; i++)
					{
						DC[i] = scale * Math.Sqrt(1.0 + factor * offset * offset);
						offset += step;
					}
				}
				else
				{
					int i = 0;
					double offset = step;
					for (; i < BC; i++)
					{
						DC[i] = 2.0 - scale * Math.Sqrt(1.0 + factor * offset * offset);
						offset += step;
					}
				}
			}
		}

		public override double TG(int x, int y)
		{
			// For example, radiusX 50 and radiusY 25 give TG(10, 10) = sqrt(100 + 20²) ≈ 22.4.
			if (SC > TC)
			{
				double scaledY = (double)y * SC / TC;
				return Math.Sqrt(x * x + scaledY * scaledY);
			}
			double scaledX = (double)x * TC / SC;
			return Math.Sqrt(scaledX * scaledX + y * y);
		}

		public override void UG(double factor, int x, int y, out double resultX, out double resultY)
		{
			resultY = (double)y * factor;
			resultX = (double)x * factor;
		}

		public override void VG(out int minX, out int maxX, out int minY, out int maxY)
		{
			minX = (int)(-SC + 1.0);
			maxX = (int)(SC - 1.0);
			minY = (int)(-TC + 1.0);
			maxY = (int)(TC - 1.0);
		}
	}
}
