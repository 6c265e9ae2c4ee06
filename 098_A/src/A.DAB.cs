/*
 * Turns one source pixel into three output bytes in blue, green, red order by blending its color
 * with a background color according to its alpha. DAB.X picks a subclass from the gray flag of the
 * color space and from the depth that OP derives from the channel depths. Each subclass fills the
 * shared PixelBuffer through W, and DAB.U then blends and writes the bytes. KAB takes a separate
 * path: per-row and per-pixel work is handed to an NL converter.
 */
#region Using Directives

using System;
using ImageGear.Core;

#endregion

namespace A
{
	#region DAB

	/// <summary>
	/// Converter for images with an alpha channel; the color is blended with a background color.
	/// </summary>
	internal abstract class DAB : ZZ
	{
		/// <summary>
		/// Divisor for each channel to convert it into an 8-bit representation.
		/// </summary>
		protected uint[] ChannelDivisors;

		/// <summary>
		/// Rounding constant for each channel to convert it into an 8-bit representation.
		/// </summary>
		protected uint[] ChannelOffsets;

		/// <summary>
		/// Temporary buffer containing RGB, alpha and extra channels.
		/// </summary>
		protected byte[] PixelBuffer;

		/// <summary>
		/// Extra channel count.
		/// </summary>
		protected int ExtraChannelCount;

		/// <summary>
		/// True if the source color space is premultiplied.
		/// </summary>
		protected bool IsPremultiplied;

		/// <summary>
		/// Background color the pixels are blended with.
		/// </summary>
		protected IImGearRGBQuad Background;

		/// <summary>
		/// True if the source color space is gray.
		/// </summary>
		protected bool IsGray;

		/// <summary>
		/// Each channel gets a divisor and a rounding offset, both taken from the EH tables at that
		/// channel's bit depth. Later, W uses them to bring a sample of any depth to the 0 to 255
		/// range.
		/// </summary>
		public DAB(SK image, ImGearLUT lut, ImGearMultichannelLUT multichannelLut, IImGearRGBQuad background, ImGearDisplayChannels displayChannels) : base(image, lut, multichannelLut, displayChannels, null)
		{
			int[] channelDepths = image.ChannelDepths;

			ChannelDivisors = new uint[image.ChannelCount];
			ChannelOffsets = new uint[image.ChannelCount];

			ExtraChannelCount = image.ColorSpace.GetExtraChannelCount(image.ChannelCount);
			// Slots 0 to 2 hold red, green and blue, slot 3 holds alpha, and the extra channels
			// follow from slot 4.
			PixelBuffer = new byte[4 + ExtraChannelCount];

			// The loop bound is B, not ChannelDivisors.Length. Each entry is chosen by the depth
			// of its own channel, so channels of mixed depth get their own scaling.
			for (int channel = 0; channel < this.B; channel++) {
				ChannelDivisors[channel] = EH.C[channelDepths[channel]];
				ChannelOffsets[channel] = EH.D[channelDepths[channel]];
			}

			Background = background;
			IsPremultiplied = image.ColorSpace.IsPremultiplied;
			// This is a bit test. Any color space value with the Gy bit set counts as gray,
			// including values that carry other bits too.
			IsGray = !((image.ColorSpace.Value & ImGearColorSpaceIDs.Gy) == 0);
		}

		/// <summary>
		/// W must run first because it refreshes PixelBuffer for the addressed pixel. The pixel's
		/// offset is row times A plus column times B.
		/// </summary>
		public override void U(byte[] target, int offset, int row, int column)
		{
			W(row * this.A + column * this.B);

			// For a premultiplied source the color is already scaled by alpha, so it keeps full
			// weight. Example, non-premultiplied: alpha 128, red 200, background red 0 gives
			// (128*200 + 127*0)/255 = 100. Premultiplied: red 100, alpha 128, background red 255
			// gives (255*100 + 127*255)/255 = 227.
			uint sourceWeight = (IsPremultiplied ? 255u : PixelBuffer[3]);
			uint backgroundWeight = 255u - PixelBuffer[3];

			// PixelBuffer holds red at slot 0, so it is written last. This gives blue, green, red
			// order in the target.
			target[offset++] = Y((sourceWeight * PixelBuffer[2] + backgroundWeight * Background.Blue) / 255u);
			target[offset++] = Y((sourceWeight * PixelBuffer[1] + backgroundWeight * Background.Green) / 255u);
			target[offset++] = Y((sourceWeight * PixelBuffer[0] + backgroundWeight * Background.Red) / 255u);

			// offset - 3 points back at the first of the three bytes just written. Gray sources
			// pass start index 2, others pass 0.
			if (H != null)
				H.F(PixelBuffer, (IsGray ? 2 : 0), target, offset - 3);
			if (E != null) {
				// C# evaluates the left-hand index before the right-hand side, so each line
				// decrements offset once and then reads and writes that same byte. Red, at
				// offset+2, gets RedLUT first, then green, then blue.
				target[--offset] = (byte)E.RedLUT[target[offset]];
				target[--offset] = (byte)E.GreenLUT[target[offset]];
				target[--offset] = (byte)E.BlueLUT[target[offset]];
			}
		}

		/// <summary>
		/// Gray color spaces at depth 8, 16 or 32 get EAB, FAB or GAB. Every other case falls
		/// through to the color switch, and that switch throws on any depth other than 8, 16 or 32.
		/// </summary>
		public static DAB X(SK image, ImGearLUT lut, ImGearMultichannelLUT multichannelLut, IImGearRGBQuad background, ImGearDisplayChannels displayChannels)
		{
			int depth = OP.G(OP.M(image.ChannelDepths));

			if ((image.ColorSpace.Value & ImGearColorSpaceIDs.Gy) != 0) {
				switch (depth) {
					case 8:
						return new EAB(image, lut, multichannelLut, background, displayChannels);
					case 16:
						return new FAB(image, lut, multichannelLut, background, displayChannels);
					case 32:
						return new GAB(image, lut, multichannelLut, background, displayChannels);
				}
			}
			switch (depth) {
				case 8:
					return new HAB(image, lut, multichannelLut, background, displayChannels);
				case 16:
					return new IAB(image, lut, multichannelLut, background, displayChannels);
				case 32:
					return new JAB(image, lut, multichannelLut, background, displayChannels);
				default:
					// The return null after it is reached only if ThrowError returns.
					ImGearException.ThrowError(ImGearErrorCodes.PARAMETER_HAS_INVALID_VALUE, QDB.B(48063), OP.M(image.ChannelDepths));
					return null;
			}
		}

		/// <summary>
		/// Implementations fill PixelBuffer with the 0 to 255 values of the pixel that starts at
		/// pixelOffset in the source array.
		/// </summary>
		protected abstract void W(int pixelOffset);
	}

	#endregion

	#region EAB

	/// <summary>
	/// Converter for 8-bit gray pixels with alpha and extra channels.
	/// </summary>
	internal class EAB : DAB
	{
		private byte[] data;

		public EAB(SK image, ImGearLUT lut, ImGearMultichannelLUT multichannelLut, IImGearRGBQuad background, ImGearDisplayChannels displayChannels) : base(image, lut, multichannelLut, background, displayChannels)
		{
			data = (byte[])image.A;
		}

		protected override void W(int pixelOffset)
		{
			if (D == null) {
				// Sample scaling is (value * 255 + offset) / divisor, passed through Y. The gray
				// sample is copied into all three color slots, the next sample is alpha, and the
				// extra channels follow.
				PixelBuffer[0] = PixelBuffer[1] = PixelBuffer[2] = Y((uint)(data[pixelOffset] * 255 + (int)ChannelOffsets[0]) / ChannelDivisors[0]);
				PixelBuffer[3] = Y((uint)(data[1 + pixelOffset] * 255 + (int)ChannelOffsets[1]) / ChannelDivisors[1]);
				for (int i = 0; i < ExtraChannelCount; i++)
					PixelBuffer[4 + i] = Y((uint)(data[2 + i + pixelOffset] * 255 + (int)ChannelOffsets[i + 2]) / ChannelDivisors[i + 2]);
			} else {
				// When D is set, each raw byte indexes D directly instead of being scaled.
				PixelBuffer[0] = PixelBuffer[1] = PixelBuffer[2] = (byte)D[data[pixelOffset]];
				PixelBuffer[3] = (byte)D[data[pixelOffset + 1]];
				for (int i = 0; i < ExtraChannelCount; i++)
					PixelBuffer[4 + i] = (byte)D[data[pixelOffset + 2 + i]];
			}
		}
	}

	#endregion

	#region FAB

	/// <summary>
	/// Converter for 16-bit gray pixels with alpha and extra channels.
	/// </summary>
	internal class FAB : DAB
	{
		private short[] data;
		private bool isSigned;

		public FAB(SK image, ImGearLUT lut, ImGearMultichannelLUT multichannelLut, IImGearRGBQuad background, ImGearDisplayChannels displayChannels)
			: base(image, lut, multichannelLut, background, displayChannels)
		{
			data = (short[])image.A;
			isSigned = image.Signed;
		}

		protected override void W(int pixelOffset)
		{
			if (D == null) {
				// Casting to ushort reads the 16-bit sample as unsigned. The largest product,
				// 65535 * 255 = 16,711,425, still fits in an int.
				PixelBuffer[0] = PixelBuffer[1] = PixelBuffer[2] = Y((uint)((ushort)data[pixelOffset] * 255 + (int)ChannelOffsets[0]) / ChannelDivisors[0]);
				PixelBuffer[3] = Y((uint)((ushort)data[1 + pixelOffset] * 255 + (int)ChannelOffsets[1]) / ChannelDivisors[1]);
				for (int i = 0; i < ExtraChannelCount; i++)
					PixelBuffer[4 + i] = Y((uint)((ushort)data[2 + i + pixelOffset] * 255 + (int)ChannelOffsets[i + 2]) / ChannelDivisors[i + 2]);
			} else {
				// Signed data indexes D with its signed value. A raw 0xFFFF gives index -1 rather
				// than 65535.
				PixelBuffer[0] = PixelBuffer[1] = PixelBuffer[2] = (byte)D[isSigned ? data[pixelOffset] : (ushort)data[pixelOffset]];
				PixelBuffer[3] = (byte)D[isSigned ? data[pixelOffset + 1] : (ushort)data[pixelOffset + 1]];
				for (int i = 0; i < ExtraChannelCount; i++)
					PixelBuffer[4 + i] = (byte)D[isSigned ? data[pixelOffset + 2 + i] : (ushort)data[pixelOffset + 2 + i]];
			}
		}
	}

	#endregion

	#region GAB

	/// <summary>
	/// Converter for 32-bit gray pixels with alpha and extra channels.
	/// </summary>
	internal class GAB : DAB
	{
		private int[] data;

		public GAB(SK image, ImGearLUT lut, ImGearMultichannelLUT multichannelLut, IImGearRGBQuad background, ImGearDisplayChannels displayChannels)
			: base(image, lut, multichannelLut, background, displayChannels)
		{
			data = (int[])image.A;
		}

		protected override void W(int pixelOffset)
		{
			if (D == null) {
				// The multiply is done in ulong because 4,294,967,295 * 255 would overflow a
				// 32-bit uint.
				PixelBuffer[0] = PixelBuffer[1] = PixelBuffer[2] = Y(((uint)data[pixelOffset] * 255ul + ChannelOffsets[0]) / ChannelDivisors[0]);
				PixelBuffer[3] = Y(((uint)data[1 + pixelOffset] * 255ul + ChannelOffsets[1]) / ChannelDivisors[1]);
				for (int i = 0; i < ExtraChannelCount; i++)
					PixelBuffer[4 + i] = Y(((uint)data[2 + i + pixelOffset] * 255ul + ChannelOffsets[i + 2]) / ChannelDivisors[i + 2]);
			} else {
				// The int sample indexes D as is, whether or not the image is signed.
				PixelBuffer[0] = PixelBuffer[1] = PixelBuffer[2] = (byte)D[data[pixelOffset]];
				PixelBuffer[3] = (byte)D[data[pixelOffset + 1]];
				for (int i = 0; i < ExtraChannelCount; i++)
					PixelBuffer[4 + i] = (byte)D[data[pixelOffset + 2 + i]];
			}
		}
	}

	#endregion

	#region HAB

	/// <summary>
	/// Converter for 8-bit color pixels with alpha.
	/// </summary>
	internal class HAB : DAB
	{
		private byte[] data;

		public HAB(SK image, ImGearLUT lut, ImGearMultichannelLUT multichannelLut, IImGearRGBQuad background, ImGearDisplayChannels displayChannels)
			: base(image, lut, multichannelLut, background, displayChannels)
		{
			data = (byte[])image.A;
		}

		protected override void W(int pixelOffset)
		{
			// B consecutive samples are read, and sample i lands in slot i. The order of
			// PixelBuffer therefore follows the source channel order.
			for (int i = 0; i < this.B; i++)
				if (D == null)
					PixelBuffer[i] = Y((uint)(255 * data[pixelOffset++] + (int)ChannelOffsets[i]) / ChannelDivisors[i]);
				else
					PixelBuffer[i] = (byte)D[data[pixelOffset++]];
		}
	}

	#endregion

	#region IAB

	/// <summary>
	/// Converter for 16-bit color pixels with alpha.
	/// </summary>
	internal class IAB : DAB
	{
		private short[] data;
		private bool isSigned;

		public IAB(SK image, ImGearLUT lut, ImGearMultichannelLUT multichannelLut, IImGearRGBQuad background, ImGearDisplayChannels displayChannels) : base(image, lut, multichannelLut, background, displayChannels)
		{
			data = (short[])image.A;
			isSigned = image.Signed;
		}

		protected override void W(int pixelOffset)
		{
			// As in HAB, but the D index keeps the sign only for signed images.
			for (int i = 0; i < this.B; i++)
				if (D == null)
					PixelBuffer[i] = Y((uint)(255 * (ushort)data[pixelOffset++] + (int)ChannelOffsets[i]) / ChannelDivisors[i]);
				else
					PixelBuffer[i] = (byte)D[isSigned ? data[pixelOffset++] : (ushort)data[pixelOffset++]];
		}
	}

	#endregion

	#region JAB

	/// <summary>
	/// Converter for 32-bit color pixels with alpha.
	/// </summary>
	internal class JAB : DAB
	{
		private int[] data;

		public JAB(SK image, ImGearLUT lut, ImGearMultichannelLUT multichannelLut, IImGearRGBQuad background, ImGearDisplayChannels displayChannels) : base(image, lut, multichannelLut, background, displayChannels)
		{
			data = (int[])image.A;
		}

		protected override void W(int pixelOffset)
		{
			// The 32-bit sample is widened through uint to ulong, so values above int.MaxValue
			// scale as unsigned.
			for (int i = 0; i < this.B; i++)
				if (D == null)
					PixelBuffer[i] = Y((255ul * (ulong)(uint)data[pixelOffset++] + (ulong)ChannelOffsets[i]) / ChannelDivisors[i]);
				else
					PixelBuffer[i] = (byte)D[data[pixelOffset++]];
		}
	}

	#endregion

	#region KAB

	/// <summary>
	/// Converter for direct color models.
	/// </summary>
	internal class KAB : ZZ
	{
		private NL converter;
		private byte[] data;

		/// <summary>
		/// Signed images without D get NL.T. All other images get NL.U, which also receives the
		/// color profile, the width and the channel count. In both cases a filter passes its D
		/// along, and a missing filter passes null.
		/// </summary>
		public KAB(SK image, ImGearColorProfile profile, ImGearLUT lut, ImGearMultichannelLUT multichannelLut, ImGearDisplayChannels displayChannels, VG.RG filter)
			: base(image, lut, multichannelLut, displayChannels, filter)
		{
			data = (byte[])image.A;
			if (image.Signed && this.D == null)
				converter = NL.T(image.ColorSpace.Value, filter == null ? null : filter.D);
			else
				converter = NL.U(image.ColorSpace.Value, profile, image.Width, image.ChannelCount, filter == null ? null : filter.D);
		}

		/// <summary>
		/// Forwards the row to the converter before that row's pixels are converted.
		/// </summary>
		public override void V(int row)
		{
			converter.Q(row);
		}

		/// <summary>
		/// R and then S run on the raw source array at the pixel offset. After that H, D and E each
		/// rewrite the three output bytes in place, in that order.
		/// </summary>
		public override void U(byte[] target, int offset, int row, int column)
		{
			int pixelOffset = row * this.A + column * this.B;
			converter.R(data, pixelOffset, row, column);
			converter.S(data, pixelOffset, target, offset);

			if (H != null)
				H.F(data, row * this.A + column * this.B, target, offset);
			// Here D maps the converted output bytes. This differs from DAB, where D maps the raw
			// source samples.
			if (this.D != null) {
				target[offset] = (byte)this.D[target[offset]];
				target[offset + 1] = (byte)this.D[target[offset + 1]];
				target[offset + 2] = (byte)this.D[target[offset + 2]];
			}
			if (E != null) {
				target[offset] = (byte)E.BlueLUT[target[offset]];
				target[offset + 1] = (byte)E.GreenLUT[target[offset + 1]];
				target[offset + 2] = (byte)E.RedLUT[target[offset + 2]];
			}
		}
	}

	#endregion
}
