/*
 * Builds a circular-arc DC table along one axis. position sets AC.Y when vertical is true and AC.X
 * otherwise, depth is clamped, and BC is replaced by the arc's half-chord count. TG returns |y| or
 * |x|, and UG scales only that same coordinate. VG spans ±(count − 1) on that axis and the full C
 * or D extent on the other.
 */
using System;
using ImageGear.Core;

namespace A
{
	internal class VVE : MVE
	{
		protected bool RC;

		public VVE(SK image, int position, int radius, int depth, bool vertical, bool flag, ImGearPixel fillPixel, int first, int second, IImGearRectangle region)
			: base(image, new ImGearPoint(0, 0), radius, flag, fillPixel, first, second, region)
		{
			if (vertical)
			{
				AC.Y = position;
			}
			else
			{
				AC.X = position;
			}
			RC = vertical;
			if (depth >= BC)
			{
				depth = BC - 1;
			}
			else if (depth <= -BC)
			{
				depth = 1 - BC;
			}
			int magnitude = ((depth < 0) ? (-depth) : depth);
			// This is the half-chord of a circle of radius BC at depth m, sqrt(m(2BC − m)); for
			// example, BC 10 and depth 4 give sqrt(64) = 8. A depth of 0 gives count 0 and leaves
			// DC unallocated.
			int count = (int)Math.Sqrt((double)(magnitude * (2 * BC - magnitude)) + 0.5);
			if (count > 0)
			{
				double step = 1.0 / (double)BC;
				double ratio = (double)count / (double)BC;
				DC = new double[count];
				// Both branches are scaled so that the formula, evaluated at index count, gives
				// exactly 1.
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
					DC[0] = scale;
					int i = 1;
					double offset = step;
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
			int distance = (RC ? y : x);
			if (distance < 0)
			{
				distance = -distance;
			}
			return distance;
		}

		public override void UG(double factor, int x, int y, out double resultX, out double resultY)
		{
			if (RC)
			{
				resultY = (double)y * factor;
				resultX = x;
			}
			else
			{
				resultY = y;
				resultX = (double)x * factor;
			}
		}

		public override void VG(out int minX, out int maxX, out int minY, out int maxY)
		{
			if (RC)
			{
				minX = 0;
				maxX = base.C - 1;
				minY = -BC + 1;
				maxY = BC - 1;
			}
			else
			{
				minX = -BC + 1;
				maxX = BC - 1;
				minY = 0;
				maxY = base.D - 1;
			}
		}
	}
}
