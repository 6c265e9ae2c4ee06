/*
 * Radial form of the VVE table: depth is clamped to the range 1 − BC through BC − 1, and DC gets
 * count circular-arc factors. BC then becomes count. TG is the Euclidean length of (x, y), and UG
 * scales both coordinates by the factor it receives.
 */
using System;
using ImageGear.Core;

namespace A
{
	internal class XVE : MVE
	{
		public XVE(SK image, ImGearPoint center, int radius, int depth, bool flag, ImGearPixel fillPixel, int first, int second, IImGearRectangle region)
			: base(image, center, radius, flag, fillPixel, first, second, region)
		{
			// The clamp keeps magnitude below BC, so count never exceeds BC.
			if (depth >= BC)
			{
				depth = BC - 1;
			}
			else if (depth <= -BC)
			{
				depth = 1 - BC;
			}
			int magnitude = ((depth < 0) ? (-depth) : depth);
			// For example, BC 10 and depth −4 give magnitude 4 and count (int)(8 + 0.5) = 8. A
			// depth of 0 gives count 0, no DC, and BC 0.
			int count = (int)Math.Sqrt((double)(magnitude * (2 * BC - magnitude)) + 0.5);
			if (count > 0)
			{
				double step = 1.0 / (double)BC;
				double ratio = (double)count / (double)BC;
				DC = new double[count];
				if (depth > 0)
				{
					DC[0] = 0.0;
					double scale = (double)count / (1.0 - Math.Sqrt(1.0 - ratio * ratio));
					int i = 1;
					double offset = step;
					for (; i < count; i++)
					{
						DC[i] = (1.0 - Math.Sqrt(1.0 - offset * offset)) * scale / (double)i;
						offset += step;
					}
				}
				else
				{
					double scale = 1.0 / Math.Sqrt(1.0 - ratio * ratio);
					int i = 0;
					double offset = 0.0;
					for (; i < count; i++)
					{
						DC[i] = Math.Sqrt(1.0 - offset * offset) * scale;
						offset += step;
					}
				}
			}
			BC = count;
		}

		public override double TG(int x, int y)
		{
			return Math.Sqrt((double)(x * x + y * y));
		}

		public override void UG(double factor, int x, int y, out double resultX, out double resultY)
		{
			resultY = (double)y * factor;
			resultX = (double)x * factor;
		}
	}
}
