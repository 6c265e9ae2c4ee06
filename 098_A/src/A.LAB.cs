/*
 * Converts source pixels into display bytes through an NL converter. The LAB subclasses are picked
 * by depth and normalize samples into a byte buffer. PAB copies one byte per pixel. QAB reorders
 * RGBA pixels into BGRA, undoing premultiplication, and QAB.H reports which color spaces it
 * handles. In LAB, V prepares the converter for a row, and U then converts a single pixel into the
 * target using PixelBuffer and the optional H and E stages.
 */
#region Using Directives

using ImageGear.Core;

#endregion

namespace A
{
	#region LAB

	/// <summary>
	/// Converter for direct color models.
	/// </summary>
	internal abstract class LAB : ZZ
	{
		protected NL Converter;
		protected uint[] ChannelDivisors;
		protected uint[] ChannelOffsets;
		protected byte[] PixelBuffer;
		/// <summary>
		/// The converter choice is the same as in KAB: NL.T for signed images without D, otherwise
		/// NL.U with the profile.
		/// </summary>
		public LAB(SK image, ImGearColorProfile profile, ImGearLUT lut, ImGearMultichannelLUT multichannelLut, ImGearDisplayChannels displayChannels, VG.RG filter)
			: base(image, lut, multichannelLut, displayChannels, filter)
		{
			// PixelBuffer holds one byte per B, and the RCB helpers supply divisors and offsets
			// from the channel depths.
			PixelBuffer = new byte[this.B];
			ChannelDivisors = RCB.D(image.ChannelDepths);
			ChannelOffsets = RCB.E(image.ChannelDepths);

			if (image.Signed && this.D == null)
				Converter = NL.T(image.ColorSpace.Value, filter == null ? null : filter.D);
			else
				Converter = NL.U(image.ColorSpace.Value, profile, image.Width, image.ChannelCount, filter == null ? null : filter.D);
		}

		/// <summary>
		/// Z exposes the same array that U later hands to S, so anything written through it is what
		/// gets converted.
		/// </summary>
		public byte[] Z
		{
			get { return PixelBuffer; }
		}

		/// <summary>
		/// The converter is only called if it is not null.
		/// </summary>
		public override void V(int row)
		{
			if (Converter != null)
				Converter.Q(row);
		}

		/// <summary>
		/// This object is passed to R together with the row start, B, row and column. S then reads
		/// PixelBuffer from index 0 into the target.
		/// </summary>
		public override void U(byte[] target, int offset, int row, int column)
		{
			Converter.R(this, row * this.A, this.B, row, column);
			Converter.S(PixelBuffer, 0, target, offset);

			if (H != null)
				H.F(PixelBuffer, 0, target, offset);
			// The LUTs map blue, green and red at offset, offset+1 and offset+2.
			if (E != null) {
				target[offset] = (byte)E.BlueLUT[target[offset]];
				target[offset + 1] = (byte)E.GreenLUT[target[offset + 1]];
				target[offset + 2] = (byte)E.RedLUT[target[offset + 2]];
			}
		}

		/// <summary>
		/// Unlike DAB.X, there is no gray branch. Only the depth decides, and depths other than 8,
		/// 16 or 32 throw.
		/// </summary>
		public static LAB X(SK image, ImGearColorProfile profile, ImGearLUT lut, ImGearMultichannelLUT multichannelLut, ImGearDisplayChannels displayChannels, VG.RG filter)
		{
			int depth = OP.G(OP.M(image.ChannelDepths));

			switch (depth) {
				case 8:
					return new MAB(image, profile, lut, multichannelLut, displayChannels, filter);
				case 16:
					return new NAB(image, profile, lut, multichannelLut, displayChannels, filter);
				case 32:
					return new OAB(image, profile, lut, multichannelLut, displayChannels, filter);
				default:
					ImGearException.ThrowError(ImGearErrorCodes.PARAMETER_HAS_INVALID_VALUE, QDB.B(48063), OP.M(image.ChannelDepths));
					return null;
			}
		}

		/// <summary>
		/// W is public here, so code outside the class hierarchy can ask for PixelBuffer to be
		/// refilled.
		/// </summary>
		public abstract void W(int pixelOffset);
	}

	#endregion

	#region MAB

	/// <summary>
	/// Converter for true color 8-bit images.
	/// </summary>
	internal class MAB : LAB
	{
		private byte[] data;

		public MAB(SK image, ImGearColorProfile profile, ImGearLUT lut, ImGearMultichannelLUT multichannelLut, ImGearDisplayChannels displayChannels, VG.RG filter)
			: base(image, profile, lut, multichannelLut, displayChannels, filter)
		{
			data = (byte[])image.A;
		}

		public override void W(int pixelOffset)
		{
			// Sample i is scaled as (value * 255 + offset) / divisor, or looked up in D, and
			// stored in slot i.
			for (int i = 0; i < this.B; i++)
				if (D == null)
					PixelBuffer[i] = Y((uint)(255 * data[pixelOffset++] + (int)ChannelOffsets[i]) / ChannelDivisors[i]);
				else
					PixelBuffer[i] = (byte)D[data[pixelOffset++]];
		}
	}

	#endregion

	#region NAB

	/// <summary>
	/// Converter for true color 16-bit images.
	/// </summary>
	internal class NAB : LAB
	{
		private short[] data;
		private bool isSigned;

		public NAB(SK image, ImGearColorProfile profile, ImGearLUT lut, ImGearMultichannelLUT multichannelLut, ImGearDisplayChannels displayChannels, VG.RG filter)
			: base(image, profile, lut, multichannelLut, displayChannels, filter)
		{
			data = (short[])image.A;
			isSigned = image.Signed;
		}

		public override void W(int pixelOffset)
		{
			// Without D the sample is read as unsigned. With D, signed images index by the signed
			// value.
			for (int i = 0; i < this.B; i++)
				if (D == null)
					PixelBuffer[i] = Y((uint)(255 * (ushort)data[pixelOffset++] + (int)ChannelOffsets[i]) / ChannelDivisors[i]);
				else
					PixelBuffer[i] = (byte)D[isSigned ? data[pixelOffset++] : (ushort)data[pixelOffset++]];
		}
	}

	#endregion

	#region OAB

	/// <summary>
	/// Converter for true color 32-bit images.
	/// </summary>
	internal class OAB : LAB
	{
		private int[] data;
		private bool isSigned;

		// True for gray images deeper than 16 bits; their lookup index is taken as a long.
		private bool isWideGray;

		public OAB(SK image, ImGearColorProfile profile, ImGearLUT lut, ImGearMultichannelLUT multichannelLut, ImGearDisplayChannels displayChannels, VG.RG filter)
			: base(image, profile, lut, multichannelLut, displayChannels, filter)
		{
			data = (int[])image.A;
			isSigned = image.Signed;
			// Unlike DAB, this is an equality test after ColorMask, so only an exact gray value
			// counts, and only above 16 bits.
			isWideGray = ((image.ColorSpace.Value & ImGearColorSpaceIDs.ColorMask) == ImGearColorSpaceIDs.Gy && image.BitDepth > 16 ? true : false);
		}

		public override void W(int pixelOffset)
		{
			// Three paths exist: scaling in ulong when D is null, a long index for wide gray, or a
			// direct int index otherwise.
			for (int i = 0; i < this.B; i++)
				if (D == null)
					PixelBuffer[i] = Y((255ul * (ulong)(uint)data[pixelOffset++] + (ulong)ChannelOffsets[i]) / ChannelDivisors[i]);
				else if (isWideGray) {
					// Example: a raw -1 indexes D at -1 when signed and at 4,294,967,295 when
					// unsigned.
					if (isSigned)
						PixelBuffer[i] = (byte)D[(long)data[pixelOffset++]];
					else
						PixelBuffer[i] = (byte)D[(long)(uint)data[pixelOffset++]];
				} else
					PixelBuffer[i] = (byte)D[data[pixelOffset++]];
		}
	}

	#endregion

	#region PAB

	/// <summary>
	/// Converter for multichannel 8-bit images.
	/// </summary>
	internal class PAB : ZZ
	{
		private byte[] data;

		public PAB(SK image, ImGearColorProfile profile, ImGearLUT lut, ImGearMultichannelLUT multichannelLut, ImGearDisplayChannels displayChannels, VG.RG filter) : base(image, lut, multichannelLut, displayChannels, filter)
		{
			data = (byte[])image.A;
		}

		public override void V(int row)
		{
		}

		/// <summary>
		/// The single byte at row times A plus column times B is copied to the target. V does
		/// nothing, because there is no per-row state.
		/// </summary>
		public override void U(byte[] target, int offset, int row, int column)
		{
			target[offset] = data[row * this.A + column * this.B];
		}
	}

	#endregion

	#region QAB

	/// <summary>
	/// Color converter for RGB images with an alpha channel. Output is always BGRA.
	/// </summary>
	internal class QAB
	{
		private byte[] data;

		private ImGearRGBLUT colorLut;
		private ImGearLUT grayLut;
		private ImGearColorSpace colorSpace;
		private int rowStride;
		private int channelCount;

		/// <summary>
		/// The lut argument is stored and then overwritten a few lines below. Only the checks that
		/// follow decide grayLut.
		/// </summary>
		public QAB(SK image, ImGearLUT lut, ImGearMultichannelLUT multichannelLut, ImGearDisplayChannels displayChannels, VG.RG filter)
		{
			data = (byte[])image.A;
			colorSpace = image.ColorSpace;
			grayLut = lut;
			rowStride = image.P();
			channelCount = image.ChannelCount;

			// Set the gray scale LUT only if its input and output depths are 8 bits and input
			// depth matches the data's depth
			grayLut = null;
			// The LUT must be a full or linear LUT, its input depth must equal the image bit
			// depth, and its output must be 8 bits.
			if (lut != null && (lut is ImGearFullLUT || lut is ImGearLinearLUT) && lut.InputDepth == image.BitDepth && lut.OutputDepth == 8)
				grayLut = lut;

			// Set the color LUT only if all of its channels are 8 bits
			colorLut = null;
			if (multichannelLut != null && multichannelLut is ImGearRGBLUT) {
				ImGearRGBLUT rgb = (ImGearRGBLUT)multichannelLut;
				// All three channel LUTs must be present and map 8 bits to 8 bits. Otherwise no
				// color LUT is applied at all.
				if (rgb.BlueLUT != null && rgb.BlueLUT.InputDepth == 8 && rgb.BlueLUT.OutputDepth == 8 && rgb.GreenLUT != null && rgb.GreenLUT.InputDepth == 8 && rgb.GreenLUT.OutputDepth == 8 && rgb.RedLUT != null && rgb.RedLUT.InputDepth == 8 && rgb.RedLUT.OutputDepth == 8)
					colorLut = rgb;
			}
		}

		/// <summary>
		/// The pixel is found at row times rowStride plus column times channelCount. Four bytes are
		/// written as blue, green, red, alpha.
		/// </summary>
		public void G(byte[] target, int offset, int row, int column)
		{
			int pixelOffset = row * rowStride + column * channelCount;

			switch (colorSpace.Value) {
				case ImGearColorSpaceIDs.RGBA:
				case ImGearColorSpaceIDs.RGBAEx:
					target[offset + 3] = data[pixelOffset + 3];
					target[offset + 2] = data[pixelOffset];
					target[offset + 1] = data[pixelOffset + 1];
					target[offset] = data[pixelOffset + 2];
					break;
				case ImGearColorSpaceIDs.RGBPA:
				case ImGearColorSpaceIDs.RGBPAEx:
					byte alpha = data[pixelOffset + 3];

					// Alpha 0 is copied straight through, which also avoids dividing by zero
					// below.
					if (alpha == 255 || alpha == 0) {
						target[offset + 2] = data[pixelOffset];
						target[offset + 1] = data[pixelOffset + 1];
						target[offset] = data[pixelOffset + 2];
					} else {
						// Example: alpha 128 gives a multiplier of about 1.992, so a stored red of
						// 64 becomes 127 after truncation.
						double alphaMultiplier = 255d / alpha;

						target[offset + 2] = (byte)(alphaMultiplier * data[pixelOffset]);
						target[offset + 1] = (byte)(alphaMultiplier * data[pixelOffset + 1]);
						target[offset] = (byte)(alphaMultiplier * data[pixelOffset + 2]);
					}

					target[offset + 3] = alpha;
					break;
				// Any other color space leaves the target untouched and skips both LUTs.
				default:
					return;
			}

			// The gray LUT is applied to all four bytes, including alpha.
			if (grayLut != null) {
				target[offset] = (byte)grayLut[target[offset]];
				target[offset + 1] = (byte)grayLut[target[offset + 1]];
				target[offset + 2] = (byte)grayLut[target[offset + 2]];
				target[offset + 3] = (byte)grayLut[target[offset + 3]];
			}

			// Only the color bytes pass through the RGB LUT. Alpha is left as it is.
			if (colorLut != null) {
				target[offset] = (byte)colorLut.BlueLUT[target[offset]];
				target[offset + 1] = (byte)colorLut.GreenLUT[target[offset + 1]];
				target[offset + 2] = (byte)colorLut.RedLUT[target[offset + 2]];
			}
		}

		/// <summary>
		/// Returns true only for the four color spaces that G converts.
		/// </summary>
		public static bool H(ImGearColorSpace colorSpace)
		{
			switch (colorSpace.Value) {
				case ImGearColorSpaceIDs.RGBA:
				case ImGearColorSpaceIDs.RGBPA:
				case ImGearColorSpaceIDs.RGBAEx:
				case ImGearColorSpaceIDs.RGBPAEx:
					return true;
			}
			return false;
		}
	}

	#endregion
}
