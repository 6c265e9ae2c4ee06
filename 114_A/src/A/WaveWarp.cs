/*
 * Displaces pixels with periodic offset tables. Configure must run before TG: it turns the x and y
 * profiles into per-phase offsets scaled by amplitude and sets up an optional rotation. TG then
 * looks up each pixel's offsets by position modulo the period and writes target coordinates for
 * one row. Apply performs both steps, then calls UG for an EP source and VG otherwise.
 */
using System;
using ImageGear.Core;
using EP = A.SK;

namespace A
{
	internal class WaveWarp : HJE
	{
		private double sinAngle;

		private double cosAngle;

		protected double[] xOffsets;

		protected double[] yOffsets;

		private int periodX;

		private int periodY;

		private int centerX;

		private int centerY;

		private bool rotated;

		public WaveWarp(ImGearDIB source, ImGearPixel background, float smoothing, IImGearRectangle region)
			: base(source, background, smoothing, false, region)
		{
		}

		public void Configure(float amplitude, float[] xProfile, float[] yProfile, int xPeriod, int xPhase, int yPeriod, int yPhase, float angle)
		{
			periodX = xPeriod;
			periodY = yPeriod;
			// Clamped periods size the tables, while the resamplers get the raw values. Because
			// ProfileResampler always produces at least two values, its output always has at least
			// periodX entries.
			if (periodX <= 0)
			{
				periodX = 1;
			}
			if (periodY <= 0)
			{
				periodY = 1;
			}
			// Phases are reduced modulo the period; a negative remainder is folded back into range.
			xPhase %= periodX;
			yPhase %= periodY;
			if (xPhase < 0)
			{
				xPhase += periodX;
			}
			if (yPhase < 0)
			{
				yPhase += periodY;
			}
			angle = (float)((double)angle * Math.PI / 180.0);
			// Rotation is used only when the angle exceeds about 0.001 radians in magnitude;
			// smaller angles take the straight path in TG.
			if ((double)(angle * angle) > 1E-06)
			{
				sinAngle = Math.Sin(angle);
				cosAngle = Math.Cos(angle);
				rotated = true;
			}
			else
			{
				sinAngle = 0.0;
				cosAngle = 1.0;
				rotated = false;
			}
			xOffsets = new double[periodX];
			yOffsets = new double[periodY];
			centerX = base.FB.Width / 2;
			centerY = base.FB.Height / 2;
			ProfileResampler xResampler = new ProfileResampler(xPeriod, xProfile);
			ProfileResampler yResampler = new ProfileResampler(yPeriod, yProfile);
			int i;
			// Slot i holds the profile sample at phase + i, wrapping at the period. With period 4
			// and phase 1, the slots hold samples 1, 2, 3, 0, each multiplied by amplitude.
			for (i = 0; i < xOffsets.Length; i++)
			{
				if (xPhase >= periodX)
				{
					xPhase = 0;
				}
				xOffsets[i] = (double)(xResampler.Values[xPhase] * amplitude);
				xPhase++;
			}
			i = 0;
			while (i < yOffsets.Length)
			{
				if (yPhase >= periodY)
				{
					yPhase = 0;
				}
				yOffsets[i] = (double)(yResampler.Values[yPhase] * amplitude);
				i++;
				yPhase++;
			}
		}

		public override void TG(int row, int[] targetX, int[] targetY)
		{
			if (rotated)
			{
				// The pixel is turned by the angle into (u, v), and offsets are picked at the
				// rounded u and v modulo the periods. After the offsets are added, the point is
				// turned back. The while loops fold negative remainders, because C# % keeps the
				// dividend's sign.
				for (int i = this.A; i <= E; i++)
				{
					double u = (double)i * cosAngle + (double)row * sinAngle;
					double v = (double)(-i) * sinAngle + (double)row * cosAngle;
					int xIndex = (int)(u + 0.5) % periodX;
					int yIndex = (int)(v + 0.5) % periodY;
					while (xIndex < 0)
					{
						xIndex += periodX;
					}
					while (yIndex < 0)
					{
						yIndex += periodY;
					}
					if (HC)
					{
						double value = EC.G(xOffsets[xIndex], i);
						u += DC.G(value, 0);
						value = GC.G(yOffsets[yIndex], i);
						v += FC.G(value, 0);
					}
					else
					{
						u += xOffsets[xIndex];
						v += yOffsets[yIndex];
					}
					targetX[i] = (int)(u * cosAngle - v * sinAngle);
					targetY[i] = (int)(u * sinAngle + v * cosAngle);
				}
				return;
			}
			// Unrotated, the horizontal offset depends only on the column and the vertical offset
			// only on the row, with each sum truncated toward zero.
			for (int j = this.A; j <= E; j++)
			{
				int xIndex = j % periodX;
				int yIndex = row % periodY;
				while (xIndex < 0)
				{
					xIndex += periodX;
				}
				while (yIndex < 0)
				{
					yIndex += periodY;
				}
				if (HC)
				{
					double value2 = EC.G(xOffsets[xIndex], j);
					targetX[j] = (int)DC.G(value2, 0) + j;
					value2 = GC.G(yOffsets[yIndex], j);
					targetY[j] = (int)FC.G(value2, 0) + row;
				}
				else
				{
					targetX[j] = (int)((double)j + xOffsets[xIndex]);
					targetY[j] = (int)((double)row + yOffsets[yIndex]);
				}
			}
		}

		public static ImGearDIB Apply(ImGearDIB source, float amplitude, float[] xProfile, float[] yProfile, int xPeriod, int xPhase, int yPeriod, int yPhase, float smoothing, float angle, IImGearRectangle region)
		{
			WaveWarp warp = new WaveWarp(source, null, smoothing, region);
			warp.Configure(amplitude, xProfile, yProfile, xPeriod, xPhase, yPeriod, yPhase, angle);
			if (source is EP)
			{
				return warp.UG();
			}
			return warp.VG();
		}
	}
}
