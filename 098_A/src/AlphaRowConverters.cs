/*
 * Carries the alpha channel of one row of pixels from a source buffer into a temporary buffer.
 * RAB.Z picks a handler from whether each color space has alpha and whether it is premultiplied. A
 * caller first passes the source row to V, which either stores the row (SAB) or copies it into a
 * buffer of its own and blends it (DBB). The caller then passes the target row to W, which writes
 * alpha values or copies them. T and U report the buffer and pixel count kept by V.
 */
#region Using Directives

using System;
using ImageGear.Core;

#endregion

namespace A
{
	#region RAB

	internal abstract class RAB
	{
		/// <summary>
		/// Used as the source or target offset when a handler has no channel on that side.
		/// </summary>
		protected static readonly int A = -1;
		protected readonly int B;
		protected readonly int C;
		protected readonly int D;
		protected readonly int E;

		/// <summary>
		/// B and D hold the source offset and stride, and C and E hold the target offset and
		/// stride, all counted in array elements.
		/// </summary>
		protected RAB(int sourceStride, int sourceOffset, int targetStride, int targetOffset)
		{
			B = sourceOffset;
			D = sourceStride;
			C = targetOffset;
			E = targetStride;
		}

		public abstract ImGearArrayRef T { get; }

		public abstract int U { get; }

		public abstract void V(ImGearArrayRef buffer, int count);

		public abstract void W(ImGearArrayRef buffer, int count);

		/// <summary>
		/// There are five outcomes: no alpha on either side gives a no-op, and alpha only in temp
		/// fills it with a constant. Alpha only in the source blends the color with the background,
		/// picking the premultiplied or straight variant. When both sides have alpha, the
		/// premultiplied flags decide between a plain copy, OBB and SBB.
		/// </summary>
		public static RAB Z(RM.QM format, ImGearColorSpace sourceSpace, int sourceStride, ImGearColorSpace tempSpace, int tempStride, ImageGear.Core.ImGearPixel background)
		{
			int sourceAlphaIndex = sourceSpace.AlphaIndex;
			int tempAlphaIndex = tempSpace.AlphaIndex;

			// Source does not have an alpha channel
			if (!sourceSpace.ContainsAlpha) {
				// Temp does not have an alpha channel
				if (!tempSpace.ContainsAlpha)
					// Source and Temp have no alpha channels
					return new UAB();

				// Temp has alpha channel, but source doesn't:
				return VAB.Z(format, tempStride, tempAlphaIndex, EH.C[format.B]);
			}

			// Source has an alpha channel...

			// If temp does not have an alpha channel
			if (!tempSpace.ContainsAlpha)
				return (sourceSpace.IsPremultiplied ? DBB.DB(format, sourceStride, sourceAlphaIndex, background) : DBB.CB(format, sourceStride, sourceAlphaIndex, background));

			// Else temp has an alpha channel
			if (tempSpace.IsPremultiplied) {
				// Source and temp are premultiplied
				if (sourceSpace.IsPremultiplied)
					return ZAB.Z(format, sourceStride, sourceAlphaIndex, tempStride, tempAlphaIndex);

				// Temp is premultiplied, source is not
				return OBB.A(format, sourceStride, sourceAlphaIndex, tempStride, tempAlphaIndex);
			}

			// Else temp is not premultiplied, but source is
			if (sourceSpace.IsPremultiplied)
				return SBB.A(format, sourceStride, sourceAlphaIndex, tempStride, tempAlphaIndex);

			// Else, neither is premultiplied, we can keep the original source alpha, and just copy
			return ZAB.Z(format, sourceStride, sourceAlphaIndex, tempStride, tempAlphaIndex);
		}
	}

	#endregion

	#region SAB

	internal abstract class SAB : RAB
	{
		/// <summary>
		/// F is the row reference, and G is its pixel count as given to V or as set by TAB.Refresh.
		/// </summary>
		protected ImGearArrayRef F;
		protected int G;

		protected SAB(int sourceStride, int sourceOffset, int targetStride, int targetOffset) : base(sourceStride, sourceOffset, targetStride, targetOffset)
		{
		}

		public override ImGearArrayRef T
		{
			get { return (F); }
		}

		public override int U
		{
			get { return (G); }
		}

		/// <summary>
		/// Only the reference and count are kept. Nothing is copied, so the source array must stay
		/// valid until W runs.
		/// </summary>
		public override void V(ImGearArrayRef buffer, int count)
		{
			F = buffer;
			G = count;
		}
	}

	#endregion

	#region TAB

	internal abstract class TAB : RAB
	{
		protected ImGearArrayRef F;
		protected int G;

		protected TAB(int sourceStride, int sourceOffset, int targetStride, int targetOffset) : base(sourceStride, sourceOffset, targetStride, targetOffset)
		{
		}

		public override ImGearArrayRef T
		{
			get { return (F); }
		}

		public override int U
		{
			get { return (G); }
		}

		public override void V(ImGearArrayRef buffer, int count)
		{
			Refresh(buffer, count);
		}

		/// <summary>
		/// A new array is made only when none exists yet or the pixel count changed. Otherwise the
		/// previous array is reused, and G is updated in the same call.
		/// </summary>
		private void Refresh(ImGearArrayRef buffer, int count)
		{
			if (F.Content == null || count != G)
				F = WN.L(WN.UN.B, WN.J(buffer.Content), D, G = count);
		}
	}

	#endregion

	#region UAB

	internal class UAB : SAB
	{
		/// <summary>
		/// Both offsets are A and both strides are 0, because there is no alpha on either side.
		/// </summary>
		public UAB() : base(0, RAB.A, 0, RAB.A)
		{
		}

		/// <summary>
		/// Does nothing, so the target is left unchanged.
		/// </summary>
		public override void W(ImGearArrayRef buffer, int count)
		{
		}
	}

	#endregion

	#region VAB

	internal abstract class VAB : SAB
	{
		protected uint H;

		/// <summary>
		/// There is no source channel, so the source stride is 0 and the offset is A. H is the
		/// constant alpha value that W writes.
		/// </summary>
		protected VAB(int targetStride, int targetOffset, uint value) : base(0, RAB.A, targetStride, targetOffset)
		{
			H = value;
		}

		/// <summary>
		/// RAB.Z passes the EH.C entry for format.B, the same table DAB uses for its channel
		/// divisors. Array types other than the three cases give null.
		/// </summary>
		public static RAB Z(RM.QM format, int stride, int alphaIndex, uint value)
		{
			SM.B(format);

			switch (format.A) {
				case WN.VN.B:
					return new WAB(stride, alphaIndex, value);
				case WN.VN.C:
					return new XAB(stride, alphaIndex, value);
				case WN.VN.D:
					return new YAB(stride, alphaIndex, value);
			}
			return null;
		}
	}

	#endregion

	#region WAB

	internal class WAB : VAB
	{
		public WAB(int targetStride, int targetOffset, uint value) : base(targetStride, targetOffset, value)
		{
		}

		public override void W(ImGearArrayRef buffer, int count)
		{
			byte[] values = (byte[])buffer.Content;
			int index = buffer.Offset + C;

			// Starting at buffer.Offset + C, H is written count times with a step of E. A count of
			// zero writes nothing.
			while ((count--) != 0) {
				values[index] = (byte)H;
				index += E;
			}
		}
	}

	#endregion

	#region XAB

	internal class XAB : VAB
	{
		public XAB(int targetStride, int targetOffset, uint value) : base(targetStride, targetOffset, value)
		{
		}

		public override void W(ImGearArrayRef buffer, int count)
		{
			short[] values = (short[])buffer.Content;
			int index = buffer.Offset + C;

			while ((count--) != 0) {
				// Only the low 16 bits of H are kept. For example, 65535 is stored as the short -1
				// and reads back as 65535 through ushort.
				values[index] = (short)(ushort)H;
				index += E;
			}
		}
	}

	#endregion

	#region YAB

	internal class YAB : VAB
	{
		public YAB(int targetStride, int targetOffset, uint value) : base(targetStride, targetOffset, value)
		{
		}

		public override void W(ImGearArrayRef buffer, int count)
		{
			int[] values = (int[])buffer.Content;
			int index = buffer.Offset + C;

			while ((count--) != 0) {
				values[index] = (int)H;
				index += E;
			}
		}
	}

	#endregion

	#region ZAB

	internal abstract class ZAB : SAB
	{
		public ZAB(int sourceStride, int sourceOffset, int targetStride, int targetOffset) : base(sourceStride, sourceOffset, targetStride, targetOffset)
		{
		}

		/// <summary>
		/// Used both when both sides are premultiplied and when neither is, because then the alpha
		/// values can be copied without change.
		/// </summary>
		public static ZAB Z(RM.QM format, int sourceStride, int sourceAlphaIndex, int targetStride, int targetAlphaIndex)
		{
			SM.B(format);

			switch (format.A) {
				case WN.VN.B:
					return new ABB(sourceStride, sourceAlphaIndex, targetStride, targetAlphaIndex);
				case WN.VN.C:
					return new BBB(sourceStride, sourceAlphaIndex, targetStride, targetAlphaIndex);
				case WN.VN.D:
					return new CBB(sourceStride, sourceAlphaIndex, targetStride, targetAlphaIndex);
			}
			return null;
		}
	}

	#endregion

	#region ABB

	internal class ABB : ZAB
	{
		public ABB(int sourceStride, int sourceOffset, int targetStride, int targetOffset) : base(sourceStride, sourceOffset, targetStride, targetOffset)
		{
		}

		public override void W(ImGearArrayRef buffer, int count)
		{
			// The count is capped at G, so no more pixels are copied than were stored through V.
			BB(F, D, this.B, buffer, E, C, System.Math.Min(G, count));
		}

		/// <summary>
		/// The source index starts at source.Offset + sourceOffset and moves by sourceStride. The
		/// target moves by targetStride, so the two buffers may have different pixel layouts.
		/// </summary>
		public static void BB(ImGearArrayRef source, int sourceStride, int sourceOffset, ImGearArrayRef target, int targetStride, int targetOffset, int count)
		{
			byte[] sourceValues = (byte[])source.Content;
			byte[] targetValues = (byte[])target.Content;
			int sourceIndex = source.Offset + sourceOffset;
			int targetIndex = target.Offset + targetOffset;

			// Copy one channel value per pixel
			while ((count--) != 0) {
				targetValues[targetIndex] = sourceValues[sourceIndex];
				targetIndex += targetStride;
				sourceIndex += sourceStride;
			}
		}
	}

	#endregion

	#region BBB

	internal class BBB : ZAB
	{
		public BBB(int sourceStride, int sourceOffset, int targetStride, int targetOffset) : base(sourceStride, sourceOffset, targetStride, targetOffset)
		{
		}

		public override void W(ImGearArrayRef buffer, int count)
		{
			BB(F, D, this.B, buffer, E, C, System.Math.Min(G, count));
		}

		public static void BB(ImGearArrayRef source, int sourceStride, int sourceOffset, ImGearArrayRef target, int targetStride, int targetOffset, int count)
		{
			short[] sourceValues = (short[])source.Content;
			short[] targetValues = (short[])target.Content;
			int sourceIndex = source.Offset + sourceOffset;
			int targetIndex = target.Offset + targetOffset;

			// Copy one channel value per pixel
			while ((count--) != 0) {
				targetValues[targetIndex] = sourceValues[sourceIndex];
				targetIndex += targetStride;
				sourceIndex += sourceStride;
			}
		}
	}

	#endregion

	#region CBB

	internal class CBB : ZAB
	{
		public CBB(int sourceStride, int sourceOffset, int targetStride, int targetOffset) : base(sourceStride, sourceOffset, targetStride, targetOffset)
		{
		}

		public override void W(ImGearArrayRef buffer, int count)
		{
			BB(F, D, this.B, buffer, E, C, System.Math.Min(G, count));
		}

		public static void BB(ImGearArrayRef source, int sourceStride, int sourceOffset, ImGearArrayRef target, int targetStride, int targetOffset, int count)
		{
			int[] sourceValues = (int[])source.Content;
			int[] targetValues = (int[])target.Content;
			int sourceIndex = source.Offset + sourceOffset;
			int targetIndex = target.Offset + targetOffset;

			// Copy one channel value per pixel
			while ((count--) != 0) {
				targetValues[targetIndex] = sourceValues[sourceIndex];
				targetIndex += targetStride;
				sourceIndex += sourceStride;
			}
		}
	}

	#endregion

	#region DBB

	internal abstract class DBB : TAB
	{
		protected readonly uint[] I;
		protected AL J;

		protected DBB(int stride, int alphaIndex, int depth, ImageGear.Core.ImGearPixel background) : base(stride, alphaIndex, 0, RAB.A)
		{
			I = new uint[this.B];
			if (background != null) {
				for (int i = 0; i < I.Length; i++)
					I[i] = (uint)background[i];
			}
			J = AL.I(depth);
		}

		/// <summary>
		/// The base call makes sure F has room for count pixels before X blends the source row into
		/// it.
		/// </summary>
		public override void V(ImGearArrayRef buffer, int count)
		{
			base.V(buffer, count);
			X(buffer);
		}

		/// <summary>
		/// Does nothing, because the blended row is already in F, available through T, once V
		/// returns.
		/// </summary>
		public override void W(ImGearArrayRef buffer, int count)
		{
		}

		/// <summary>
		/// RAB.Z calls CB for sources that are not premultiplied, which builds EBB, FBB or GBB.
		/// Other array types give null.
		/// </summary>
		public static DBB CB(RM.QM format, int stride, int alphaIndex, ImageGear.Core.ImGearPixel background)
		{
			SM.B(format);

			switch (format.A) {
				case WN.VN.B:
					return new EBB(stride, alphaIndex, format.B, background);
				case WN.VN.C:
					return new FBB(stride, alphaIndex, format.B, background);
				case WN.VN.D:
					return new GBB(stride, alphaIndex, format.B, background);
			}
			return null;
		}

		/// <summary>
		/// RAB.Z calls DB for premultiplied sources, which builds HBB, IBB or JBB.
		/// </summary>
		public static DBB DB(RM.QM format, int stride, int alphaIndex, ImageGear.Core.ImGearPixel background)
		{
			SM.B(format);

			switch (format.A) {
				case WN.VN.B:
					return new HBB(stride, alphaIndex, format.B, background);
				case WN.VN.C:
					return new IBB(stride, alphaIndex, format.B, background);
				case WN.VN.D:
					return new JBB(stride, alphaIndex, format.B, background);
			}
			return null;
		}

		protected abstract void X(ImGearArrayRef source);
	}

	#endregion

	#region EBB

	internal class EBB : DBB
	{
		public EBB(int stride, int alphaIndex, int depth, ImageGear.Core.ImGearPixel background) : base(stride, alphaIndex, depth, background)
		{
		}

		protected override void X(ImGearArrayRef source)
		{
			byte[] targetValues = (byte[])F.Content;
			byte[] sourceValues = (byte[])source.Content;

			// Example: with stride 4 and alpha index 3, channels 0 to 2 are blended and both
			// indexes then skip 1 more. Each pixel therefore advances by 4, and the alpha slot in
			// F is never written.
			int rowDiff = D - B;
			int rowT = F.Offset;
			int rowA = source.Offset;
			int rowC = G;

			while ((rowC--) != 0) {
				// Alpha is read before rowA moves, at the pixel's start plus the alpha index.
				uint alpha = sourceValues[rowA + B];

				for (int i = 0; i < B; i++)
					targetValues[rowT++] = (byte)J.E(sourceValues[rowA++], I[i], alpha);

				rowT += rowDiff;
				rowA += rowDiff;
			}
		}
	}

	#endregion

	#region FBB

	internal class FBB : DBB
	{
		public FBB(int stride, int alphaIndex, int depth, ImageGear.Core.ImGearPixel background) : base(stride, alphaIndex, depth, background)
		{
		}

		protected override void X(ImGearArrayRef source)
		{
			short[] targetValues = (short[])F.Content;
			short[] sourceValues = (short[])source.Content;

			int rowDiff = D - B;
			int rowT = F.Offset;
			int rowA = source.Offset;
			int rowC = G;

			while ((rowC--) != 0) {
				// 16-bit values are read as unsigned, so a stored -1 is alpha 65535.
				uint alpha = (ushort)sourceValues[rowA + B];

				for (int i = 0; i < B; i++)
					targetValues[rowT++] = (short)(ushort)J.E((ushort)sourceValues[rowA++], I[i], alpha);

				rowT += rowDiff;
				rowA += rowDiff;
			}
		}
	}

	#endregion

	#region GBB

	internal class GBB : DBB
	{
		public GBB(int stride, int alphaIndex, int depth, ImageGear.Core.ImGearPixel background) : base(stride, alphaIndex, depth, background)
		{
		}

		protected override void X(ImGearArrayRef source)
		{
			int[] targetValues = (int[])F.Content;
			int[] sourceValues = (int[])source.Content;

			int rowDiff = D - B;
			int rowT = F.Offset;
			int rowA = source.Offset;
			int rowC = G;

			while ((rowC--) != 0) {
				// 32-bit values go through uint before J.E, so negative ints act as large unsigned
				// values.
				uint alpha = (uint)sourceValues[rowA + B];

				for (int i = 0; i < B; i++)
					targetValues[rowT++] = (int)J.E((uint)sourceValues[rowA++], I[i], alpha);

				rowT += rowDiff;
				rowA += rowDiff;
			}
		}
	}

	#endregion

	#region HBB

	internal class HBB : DBB
	{
		public HBB(int stride, int alphaIndex, int depth, ImageGear.Core.ImGearPixel background) : base(stride, alphaIndex, depth, background)
		{
		}

		protected override void X(ImGearArrayRef source)
		{
			byte[] targetValues = (byte[])F.Content;
			byte[] sourceValues = (byte[])source.Content;

			int rowDiff = D - B;
			int rowT = F.Offset;
			int rowA = source.Offset;
			int rowC = G;

			while ((rowC--) != 0) {
				uint alpha = sourceValues[rowA + B];

				// Same walk as EBB, but J.F is used instead of J.E because DB builds this class
				// for premultiplied sources.
				for (int i = 0; i < B; i++)
					targetValues[rowT++] = (byte)J.F(sourceValues[rowA++], I[i], alpha);

				rowT += rowDiff;
				rowA += rowDiff;
			}
		}
	}

	#endregion

	#region IBB

	internal class IBB : DBB
	{
		public IBB(int stride, int alphaIndex, int depth, ImageGear.Core.ImGearPixel background) : base(stride, alphaIndex, depth, background)
		{
		}

		protected override void X(ImGearArrayRef source)
		{
			short[] targetValues = (short[])F.Content;
			short[] sourceValues = (short[])source.Content;

			int rowDiff = D - B;
			int rowT = F.Offset;
			int rowA = source.Offset;
			int rowC = G;

			while ((rowC--) != 0) {
				uint alpha = (ushort)sourceValues[rowA + B];

				for (int i = 0; i < B; i++)
					targetValues[rowT++] = (short)(ushort)J.F((ushort)sourceValues[rowA++], I[i], alpha);

				rowT += rowDiff;
				rowA += rowDiff;
			}
		}
	}

	#endregion
}
