using System;
using ImageGear.Core;

namespace A
{
	/// <summary>
	/// Base of the warps about a center AC (the ripples, the cylinder, sphere and parabolic
	/// warps). For each pixel of the region, at x, y from AC, TG gives a distance; where it falls
	/// inside the table DC (BC entries), the entry there, read between its neighbours, goes to UG,
	/// which gives the point, again from AC, whose source pixel the pixel takes. Points outside the
	/// image take the fill pixel, or leave the pixel without one. With the flag the source is read
	/// between its four neighbours. first and second name the channels written (second -1: to the
	/// last).
	/// </summary>
	internal abstract class MVE : NL
	{
		protected ImGearPoint AC;

		protected int BC;

		protected double[] DC;

		private readonly SK image;

		private readonly bool interpolate;

		private readonly ImGearPixel fillPixel;

		private readonly int firstChannel;

		private readonly int lastChannel;

		public MVE(SK image, ImGearPoint center, int radius, bool flag, ImGearPixel fillPixel, int first, int second, IImGearRectangle region)
			: base(image, region)
		{
			this.image = image;
			AC = new ImGearPoint(center.X, center.Y);
			BC = radius;
			interpolate = flag;
			this.fillPixel = fillPixel;
			firstChannel = first;
			lastChannel = (second < 0) ? image.ChannelCount - 1 : second;
		}

		/// <summary>The distance of the point x, y (from AC) in the table: from AC by default.</summary>
		public virtual double TG(int x, int y)
		{
			return Math.Sqrt((double)x * x + (double)y * y);
		}

		/// <summary>The source point, from AC, of the point x, y for the table entry value.</summary>
		public abstract void UG(double value, int x, int y, out double resultX, out double resultY);

		/// <summary>The points, from AC, that the warp can reach: within BC by default.</summary>
		public virtual void VG(out int minX, out int maxX, out int minY, out int maxY)
		{
			minX = -BC + 1;
			maxX = BC - 1;
			minY = -BC + 1;
			maxY = BC - 1;
		}

		/// <summary>Warps the image in place.</summary>
		public void SH()
		{
			if (DC == null || DC.Length == 0)
			{
				return;
			}
			ImGearDIB source = (ImGearDIB)image.Clone();
			int minX, maxX, minY, maxY;
			VG(out minX, out maxX, out minY, out maxY);
			int left = Math.Max(A, AC.X + minX);
			int right = Math.Min(E, AC.X + maxX);
			int top = Math.Max(B, AC.Y + minY);
			int bottom = Math.Min(F, AC.Y + maxY);
			for (int row = top; row <= bottom; row++)
			{
				for (int column = left; column <= right; column++)
				{
					int x = column - AC.X;
					int y = row - AC.Y;
					double distance = TG(x, y);
					if (distance < 0.0 || distance > DC.Length - 1)
					{
						continue;
					}
					int lower = (int)distance;
					int upper = Math.Min(lower + 1, DC.Length - 1);
					double fraction = distance - lower;
					double value = DC[lower] * (1.0 - fraction) + DC[upper] * fraction;
					double sourceX, sourceY;
					UG(value, x, y, out sourceX, out sourceY);
					ImGearPixel pixel = Sample(source, sourceX + AC.X, sourceY + AC.Y);
					if (pixel == null)
					{
						continue;
					}
					ImGearPixel target = image.GetPixelCopy(column, row);
					for (int channel = firstChannel; channel <= lastChannel; channel++)
					{
						target[channel] = pixel[channel];
					}
					image.UpdatePixelFrom(column, row, target);
				}
			}
		}

		/// <summary>The source pixel at x, y: the nearest one, or read between four with the flag; the fill pixel (or null) outside.</summary>
		private ImGearPixel Sample(ImGearDIB source, double x, double y)
		{
			int width = source.Width;
			int height = source.Height;
			if (!interpolate)
			{
				int nearestX = (int)Math.Round(x);
				int nearestY = (int)Math.Round(y);
				if (nearestX < 0 || nearestY < 0 || nearestX >= width || nearestY >= height)
				{
					return fillPixel;
				}
				return source.GetPixelCopy(nearestX, nearestY);
			}
			if (x < 0.0 || y < 0.0 || x > width - 1 || y > height - 1)
			{
				return fillPixel;
			}
			int x0 = (int)x;
			int y0 = (int)y;
			int x1 = Math.Min(x0 + 1, width - 1);
			int y1 = Math.Min(y0 + 1, height - 1);
			double fx = x - x0;
			double fy = y - y0;
			ImGearPixel p00 = source.GetPixelCopy(x0, y0);
			ImGearPixel p10 = source.GetPixelCopy(x1, y0);
			ImGearPixel p01 = source.GetPixelCopy(x0, y1);
			ImGearPixel p11 = source.GetPixelCopy(x1, y1);
			ImGearPixel result = p00.Clone();
			for (int channel = 0; channel < result.ChannelCount; channel++)
			{
				double top = p00[channel] * (1.0 - fx) + p10[channel] * fx;
				double bottom = p01[channel] * (1.0 - fx) + p11[channel] * fx;
				result[channel] = (int)(top * (1.0 - fy) + bottom * fy + 0.5);
			}
			return result;
		}
	}
}
