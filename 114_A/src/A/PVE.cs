/*
 * Fills the inherited DC table with an exponentially damped sine, sampled at evenly spaced
 * positions from 0 to 1. The table length comes from the distance between AC and the farthest of
 * four corner points. UG adds the value it receives to both coordinates.
 */
using System;
using ImageGear.Core;

namespace A
{
	internal class PVE : MVE
	{
		public PVE(SK image, ImGearPoint center, float amplitude, float frequency, float phase, float damping, bool flag, ImGearPixel fillPixel, int first, int second, IImGearRectangle region)
			: base(image, center, 0, flag, fillPixel, first, second, region)
		{
			// These are the squared distances from AC to (A,B), (A,B+D-1), (A+C-1,B+D-1) and
			// (A+C-1,B); dx and dy carry over between neighbouring corners.
			int dx = AC.X - base.A;
			int dy = AC.Y - base.B;
			int topLeft = dx * dx + dy * dy;
			dy = AC.Y - (base.B + base.D - 1);
			int bottomLeft = dx * dx + dy * dy;
			dx = AC.X - (base.A + base.C - 1);
			int bottomRight = dx * dx + dy * dy;
			dy = AC.Y - base.B;
			int topRight = dx * dx + dy * dy;
			BC = topLeft;
			if (BC < bottomLeft)
			{
				BC = bottomLeft;
			}
			if (BC < bottomRight)
			{
				BC = bottomRight;
			}
			if (BC < topRight)
			{
				BC = topRight;
			}
			// This is the rounded root of the largest square; for example, 50 gives (int)(7.07 +
			// 0.5) = 7.
			BC = (int)(Math.Sqrt(BC) + 0.5);
			int index;
			double position;
			double step = 1.0 / (double)(BC - 1);
			DC = new double[BC];
			double angularFactor = 6.2831853071795862 * (double)frequency * (double)BC;
			amplitude *= 100f;
			damping *= BC;
			for (index = 0, position = 0.0; index < BC; index++)
			{
				DC[index] = Math.Exp((double)(-damping) * position) * Math.Sin((double)phase + position * angularFactor) * (double)amplitude;
				position += step;
			}
		}

		public override void UG(double distance, int x, int y, out double resultX, out double resultY)
		{
			resultX = (double)x + distance;
			resultY = (double)y + distance;
		}
	}
}
