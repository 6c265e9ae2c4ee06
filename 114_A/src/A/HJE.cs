using System;
using ImageGear.Core;

namespace A
{
	/// <summary>
	/// Base of the warps: each pixel of the rectangle takes the source pixel at the coordinates
	/// that TG gives for its row. Coordinates outside the image take the background pixel, or the
	/// nearest edge pixel without one. With smoothing, the subclasses pass their displacements
	/// through EC and GC (down each column) and DC and FC (along the row).
	/// </summary>
	internal abstract class HJE : NL
	{
		protected ImGearDIB FB;

		private ImGearPixel background;

		/// <summary>True when the displacements are smoothed.</summary>
		protected bool HC;

		/// <summary>True when the displacements are turned round.</summary>
		protected bool CC;

		protected Smoother EC;

		protected Smoother DC;

		protected Smoother GC;

		protected Smoother FC;

		public HJE(ImGearDIB source, ImGearPixel background, float smoothing, bool invert, IImGearRectangle region)
			: base(source, region)
		{
			FB = source;
			this.background = background;
			CC = invert;
			HC = smoothing > 0f;
			EC = new Smoother(smoothing, source.Width);
			DC = new Smoother(smoothing, 1);
			GC = new Smoother(smoothing, source.Width);
			FC = new Smoother(smoothing, 1);
		}

		/// <summary>Fills targetX and targetY, from column A to E, with the source coordinates of the row's pixels.</summary>
		public abstract void TG(int row, int[] targetX, int[] targetY);

		/// <summary>Warps a fixed-point DIB in place and returns it.</summary>
		public virtual ImGearDIB UG()
		{
			return Warp();
		}

		/// <summary>Warps any other DIB in place and returns it.</summary>
		public ImGearDIB VG()
		{
			return Warp();
		}

		private ImGearDIB Warp()
		{
			ImGearDIB source = (ImGearDIB)FB.Clone();
			int width = FB.Width;
			int height = FB.Height;
			int[] targetX = new int[width];
			int[] targetY = new int[width];
			for (int row = B; row <= F; row++)
			{
				DC.Reset();
				FC.Reset();
				TG(row, targetX, targetY);
				for (int x = A; x <= E; x++)
				{
					int sx = targetX[x];
					int sy = targetY[x];
					if (sx < 0 || sy < 0 || sx >= width || sy >= height)
					{
						if (background != null)
						{
							FB.UpdatePixelFrom(x, row, background);
							continue;
						}
						sx = Math.Min(Math.Max(sx, 0), width - 1);
						sy = Math.Min(Math.Max(sy, 0), height - 1);
					}
					FB.UpdatePixelFrom(x, row, source.GetPixelCopy(sx, sy));
				}
			}
			return FB;
		}

		/// <summary>
		/// A first-order smoothing filter with one state a lane: each value moves the state toward
		/// it by 1 / (1 + smoothing), and the state is returned.
		/// </summary>
		protected sealed class Smoother
		{
			private readonly double weight;

			private readonly double[] state;

			private readonly bool[] started;

			public Smoother(float smoothing, int lanes)
			{
				weight = 1.0 / (1.0 + Math.Max(smoothing, 0f));
				state = new double[lanes];
				started = new bool[lanes];
			}

			public double G(double value, int lane)
			{
				if (!started[lane])
				{
					started[lane] = true;
					state[lane] = value;
				}
				else
				{
					state[lane] += weight * (value - state[lane]);
				}
				return state[lane];
			}

			public void Reset()
			{
				Array.Clear(started, 0, started.Length);
			}
		}
	}
}
