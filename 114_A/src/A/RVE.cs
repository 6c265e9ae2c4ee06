/*
 * Fills the inherited DC table with a damped sine whose length is the rounded diagonal of C by D.
 * The constructor also caches the slope, its norm, and the sine and cosine of the angle. TG gives
 * a point's signed distance from the line y = slope·x, shifted up until it is non-negative. UG
 * moves the point by the value it receives along (sin, cos) of the angle.
 */
using System;
using ImageGear.Core;

namespace A
{
	internal class RVE : MVE
	{
		private double slope;

		private double slopeNorm;

		private bool isVertical;

		private double sinAngle;

		private double cosAngle;

		private double period;

		public RVE(SK image, float angle, float amplitude, float frequency, float phase, float damping, bool flag, ImGearPixel fillPixel, int first, int second, IImGearRectangle region)
			: base(image, new ImGearPoint(0, 0), 0, flag, fillPixel, first, second, region)
		{
			int width = base.C;
			int height = base.D;
			// For example, C = 300 and D = 400 give sqrt(250000) = 500.
			BC = (int)(Math.Sqrt((double)(width * width + height * height)) + 0.5);
			double step = 1.0 / (double)(BC - 1);
			DC = new double[BC];
			double angularFactor = 6.2831853071795862 * (double)frequency * (double)BC;
			amplitude *= 100f;
			damping *= BC;
			// Within 1e-6 of π/2 the tangent cannot be used, so isVertical is set and TG returns x
			// directly.
			double offset = angle - 1.5707963267948966;
			if (offset * offset < 1E-12)
			{
				slope = 1.0;
				slopeNorm = 1.0;
				isVertical = true;
			}
			else
			{
				slope = Math.Tan(angle);
				slopeNorm = Math.Sqrt(slope * slope + 1.0);
				isVertical = false;
			}
			// A frequency smaller than 1e-6 in size sets period to -1, so TG shifts negative
			// distances by BC instead of by 1/frequency.
			if ((double)(frequency * frequency) < 1E-12)
			{
				period = -1.0;
			}
			else
			{
				period = 1.0 / (double)frequency;
			}
			sinAngle = Math.Sin(angle);
			cosAngle = Math.Cos(angle);
			int index = 0;
			double position = 0.0;
			while (index < BC)
			{
				DC[index] = 0.0 + Math.Exp(-(double)damping * position) * Math.Sin((double)phase + angularFactor * position) * (double)amplitude;
				index++;
				position += step;
			}
		}

		public override double TG(int x, int y)
		{
			if (isVertical)
			{
				return (double)x;
			}
			double distance = ((double)y - slope * (double)x) / slopeNorm;
			if (period < 0.0)
			{
				while (distance < 0.0)
				{
					distance += (double)BC;
				}
			}
			else
			{
				while (distance < 0.0)
				{
					distance += period;
				}
			}
			return distance;
		}

		public override void UG(double distance, int x, int y, out double resultX, out double resultY)
		{
			resultX = (double)x + sinAngle * distance;
			resultY = (double)y + cosAngle * distance;
		}
	}
}
