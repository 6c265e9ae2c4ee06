/*
 * Precomputes integer tables mapping destination columns (I) and rows (J) to source offsets,
 * rebuilding each only when the matching rectangle size changes.
 */
using ImageGear.Core;
using ImageGear.Processing;

namespace A
{
	internal class EI : DI
	{
		#region Fields
		public int[] I;
		public int[] J;
		#endregion


		#region Constructors
		public EI(ImGearDIB dib) : base(dib, ImGearInterpolations.NONE) {}
		protected EI(ImGearDIB dib, ImGearInterpolations interpolation, ZX context, AY settings) : base(dib, interpolation, context, settings) { }
		#endregion


		#region Public Methods
		public override void W(IImGearRectangle sourceRect, IImGearRectangle destRect, IImGearRectangle clipRect, ImGearInterpolationOptions options)
		{
			// The stored rectangles must be compared before they are overwritten below, or a size
			// change would never be noticed.
			if ((base.E.Width != sourceRect.Width) || (base.F.Width != destRect.Width))
			{
				I = BB(destRect.Width, sourceRect.Width);
			}

			if ((base.E.Height != sourceRect.Height) || (base.F.Height != destRect.Height))
			{
				J = BB(destRect.Height, sourceRect.Height);
			}

			base.E.CopyFrom(sourceRect);
			base.F.CopyFrom(destRect);
			base.G.CopyFrom(clipRect);
		}

		internal static int[] BB(int count, int range)
		{
			// Entry i holds i*range/count rounded down, across count+1 entries; count 4 and range
			// 2 give 0,0,1,1,2. Summing in a long keeps i*range from overflowing int.
			int[] array = new int[count + 1];
			long i = 0L;
			long num2 = 0L;
			while (i <= count)
			{
				array[i] = (int) (num2 / count);
				i++;
				num2 += range;
			}

			return array;
		}
		#endregion
	}
}
