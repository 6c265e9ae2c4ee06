/*
 * Displaces pixels along two periodic waves, optionally rotated. TJ must run before CH: it
 * resamples the caller's wave shapes to the requested periods, starts them at the phase, scales
 * them by amplitude into the OF and PF tables, and prepares the angle. CH then looks up each
 * column's offsets for one row and writes source coordinates. UJ builds the filter, calls TJ and
 * runs DH or EH depending on whether the image is SK.
 */
using System;

using ImageGear.Core;

namespace A
{
	/* NO LOC */
	internal class VYE : GYE
	{
		private double sinAngle;
		private double cosAngle;
		protected double[ ] OF;
		protected double[ ] PF;
		private int periodX;
		private int periodY;
		private int centerX;
		private int centerY;
		private bool rotated;

		public VYE(
			ImGearDIB image, 
			ImGearPixel fillColor, 
			float smoothing, 
			IImGearRectangle roi
			) : base(image, fillColor, smoothing, false, roi)
		{
		}

		public void TJ(
			float amplitude,
			float[ ] waveX,
			float[ ] waveY,
			int lengthX,
			int phaseX,
			int lengthY,
			int phaseY,
			float angle
			)
		{
			periodX = lengthX;
			periodY = lengthY;
			// Non-positive lengths fall back to a period of 1, so the modulo operations below
			// never divide by zero.
			if (periodX <= 0)
				periodX = 1;
			if (periodY <= 0)
				periodY = 1;
			phaseX %= periodX;
			phaseY %= periodY;

			angle = (float)(angle * Math.PI / 180.0);
			// Angles below about 0.001 radians in magnitude count as zero, and CH then takes the
			// unrotated path.
			if (angle * angle > 1e-6)
			{
				sinAngle = Math.Sin(angle);
				cosAngle = Math.Cos(angle);
				rotated = true;
			}
			else
			{
				sinAngle = 0;
				cosAngle = 1;
				rotated = false;
			}

			OF = new double[periodX];
			PF = new double[periodY];

			centerX = Z.Width / 2;
			centerY = Z.Height / 2;

			UYE horizontal = new UYE(lengthX, waveX);
			UYE vertical = new UYE(lengthY, waveY);

			int index;
			// Starting at the phase rotates the table: with period 4 and phase 1, OF holds wave
			// values 1, 2, 3 and 0, each times amplitude.
			for (index = 0; index < OF.Length; ++index)
			{
				if (phaseX >= periodX)
					phaseX = 0;
				OF[index] = horizontal.A[phaseX] * amplitude;
				++phaseX;
			}
			for (index = 0; index < PF.Length; ++index)
			{
				if (phaseY >= periodY)
					phaseY = 0;
				PF[index] = vertical.A[phaseY] * amplitude;
				++phaseY;
			}
		}

		public override void CH(int row, int[ ] sourceX, int[ ] sourceY)
		{
			if (rotated)
			{
				for (int x = this.A; x <= this.E; ++x)
				{
					// (u, v) is the pixel in the rotated wave frame. The offsets are added there
					// and the pair is rotated back, so zero offsets return the pixel itself apart
					// from truncation.
					double u = (x * cosAngle) + (row * sinAngle);
					double v = -x * sinAngle + (row * cosAngle);
					// The C# remainder keeps the sign of its left side, so negatives are wrapped
					// up: u = -2.7 rounds to -2, and -2 % 5 = -2 becomes 3.
					int waveX = (int)(u + 0.5) % periodX;
					int waveY = (int)(v + 0.5) % periodY;

					while (waveX < 0)
						waveX += periodX;
					while (waveY < 0)
						waveY += periodY;

					// With ZE set, the table values pass through two G calls per axis before they
					// are added.
					if (ZE)
					{
						double offset = WE.G(OF[waveX], x);
						u += VE.G(offset, 0);
						offset = YE.G(PF[waveY], x);
						v += XE.G(offset, 0);
					}
					else
					{
						u += OF[waveX];
						v += PF[waveY];
					}

					sourceX[x] = (int)((u * cosAngle) - (v * sinAngle));
					sourceY[x] = (int)((u * sinAngle) + (v * cosAngle));
				}
			}
			else
			{
				for (int x = this.A; x <= this.E; ++x)
				{
					int waveX = x % periodX;
					int waveY = row % periodY;

					while (waveX < 0)
						waveX += periodX;
					while (waveY < 0)
						waveY += periodY;

					if (ZE)
					{
						double offset = WE.G(OF[waveX], x);
						sourceX[x] = (int)VE.G(offset, 0) + x;
						offset = YE.G(PF[waveY], x);
						sourceY[x] = (int)XE.G(offset, 0) + row;
					}
					else
					{
						sourceX[x] = (int)(OF[waveX] + x);
						sourceY[x] = (int)(PF[waveY] + row);
					}
				}
			}
		}

		public static ImGearDIB UJ(
			ImGearDIB image, 
			float amplitude, 
			float[ ] waveX, 
			float[ ] waveY, 
			int lengthX, 
			int phaseX, 
			int lengthY, 
			int phaseY, 
			float smoothing, 
			float angle, 
			IImGearRectangle roi
			)
		{
			VYE filter = new VYE(image, null, smoothing, roi);
			filter.TJ(amplitude, waveX, waveY, lengthX, phaseX, lengthY, phaseY, angle);
			if (image is SK)
				return filter.DH();
			return filter.EH();
		}
	}
}
