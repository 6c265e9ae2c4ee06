/*
 * Draws a lens-flare effect into an ImGearDIB by changing its channel values in place. IJ builds a
 * TWE over the source image and calls Render, which draws three things in order: the secondary
 * flares listed in settings.D, then the rings listed in settings.E, then the main flare from
 * settings.C. Each flare first builds a radial brightness profile or a ring colour gradient into
 * shared instance fields. A draw routine then walks the clipped bounding box and passes each
 * covered pixel to BlendPixel. BlendPixel picks a per-type blend from the colour space and bit
 * depth. PI fills four static preset parameter sets once.
 */
using System;

using ImageGear.Core;

namespace A
{
	/// <summary>
	/// Each instance serves one IJ call; profile and ringGradient are rebuilt for every flare, so
	/// one instance must not draw two flares at the same time.
	/// </summary>
	internal class TWE:NL
	{
		/// <summary>
		/// Preset parameter sets filled by PI; they stay null until PI has run.
		/// </summary>
		public static SWE SD = null;
		public static SWE TD = null;
		public static SWE UD = null;
		public static SWE VD = null;

		/// <summary>
		/// Colour-space id whose pixels BlendPixel blends directly in their own channel range;
		/// every other id goes through the PQ/QQ round trip.
		/// </summary>
		private const ImGearColorSpaceIDs RgbColorSpace = (ImGearColorSpaceIDs)1;

		/// <summary>
		/// Parameters for this run. C is the main flare, D the secondary flares, E the rings, F
		/// selects hexagons over discs, and A and B scale the glow size and overall brightness.
		/// </summary>
		private SWE settings;

		/// <summary>
		/// Light-source position given to IJ; every flare is placed on the line from here through
		/// the image middle.
		/// </summary>
		private int centerX;
		private int centerY;
		/// <summary>
		/// Half width and half height, taken as the image middle.
		/// </summary>
		private int midX;
		private int midY;
		/// <summary>
		/// One hundred times the half diagonal; every size factor in the parameters is multiplied
		/// by this.
		/// </summary>
		private int scale;
		/// <summary>
		/// Brightness by whole-pixel distance from a flare centre; its length minus one is the
		/// current flare radius.
		/// </summary>
		private double[] profile;

		/// <summary>
		/// Unit vector from the light source toward the image middle; hexagons and the hexagon-mode
		/// streaks are aligned to it.
		/// </summary>
		private double dirY;
		private double dirX;

		/// <summary>
		/// Rows of four values (three colour components and a weight) for the ring currently being
		/// drawn, indexed from the outer edge inward.
		/// </summary>
		private double[][] ringGradient;
		private SK image;

		/// <summary>
		/// Only the array matching the image's bit depth and signedness is set in the constructor;
		/// the others stay null.
		/// </summary>
		private sbyte [] sbytePixels;
		private byte [] bytePixels;
		private short [] shortPixels;
		private ushort [] ushortPixels;
		private int [] intPixels;
		private uint [] uintPixels;

		/// <summary>
		/// Per-channel limits for depths up to 16 bits, used by the non-converted Blend methods.
		/// </summary>
		private int [] maxValues;
		private int [] minValues;

		/// <summary>
		/// Per-channel limits for 32-bit images, kept in long so the full unsigned 32-bit range
		/// fits.
		/// </summary>
		private long [] longMaxValues;
		private long [] longMinValues;

		/// <summary>
		/// Key points for the ring gradient spline, spread evenly from the outer edge to the inner
		/// edge; the fourth value of each row becomes the blend weight.
		/// </summary>
		private static double[][] ringKeyColors = new double[][]
		{
			new double[] { 1.0, 0.0, 0.0, 0.0 },
			new double[] { 1.0, 0.2, 0.0, 1.0 },
			new double[] { 1.0, 0.8, 0.0, 1.0 },
			new double[] { 0.2, 0.8, 1.0, 1.0 },
			new double[] { 0.8, 0.0, 0.8, 0.0 },
			new double[] { 0.8, 0.0, 0.8, 0.0 }
		};

        /// <summary>
        /// Stores the parameters and derives the geometry, typed pixel array and channel limits
        /// that every draw method depends on.
        /// </summary>
        private TWE(ImGearDIB src, ImGearPoint center, SWE param,
            IImGearRectangle roi)
            : base(src, roi)
        {
			settings = param;
			centerX = center.X;
			centerY = center.Y;
			image = (SK)src;

			midX = ((ImGearDIB)image).Width / 2;
			midY = ((ImGearDIB)image).Height / 2;
			// Example: a 640x480 image gives midX 320 and midY 240, a half diagonal of 400, and
			// scale 40000. A size factor of 0.005 then means 200 pixels.
			scale = (int)(100.0 * Math.Sqrt(midX*midX + midY*midY));

			// Vector from the light source to the middle; for a source at (100,240) in that image
			// it is (220,0), so dirX is 1 and dirY is 0.
			double dx = midX - centerX;
			double dy = midY - centerY;
			double length = Math.Sqrt(dx*dx + dy*dy);
			// At the centre itself there is no direction, so the horizontal axis is used.
			if(length == 0.0)
			{
				dx = 1.0;
				length = 1.0;
			}
			dirY = (double)dy / length;
			dirX = (double)dx / length;

			// Picks the typed view of image.A that the matching Blend method writes into; depths
			// other than 8, 16 or 32 leave all six arrays null.
			switch(((ImGearDIB)image).BitsPerChannel)
			{
				case 8:

					if(((ImGearDIB)image).Signed)
						sbytePixels = (sbyte[])image.A;
					else
						bytePixels = (byte[])image.A;

					break;

				case 16:

					if(((ImGearDIB)image).Signed)
						shortPixels = (short[])image.A;
					else
						ushortPixels = (ushort[])image.A;

					break;

				case 32:

					if(((ImGearDIB)image).Signed)
						intPixels = (int[])image.A;
					else
						uintPixels = (uint[])image.A;

					break;
			}

			if(((ImGearDIB)image).BitsPerChannel <= 16)
			{
				maxValues = new int[((ImGearDIB)image).ChannelCount];
				minValues = new int[((ImGearDIB)image).ChannelCount];

				for(int channel=0; channel<maxValues.Length; channel++)
				{
					// Unsigned limit is 2^depth-1, for example 255 for 8 bits. When Signed, it is
					// halved and the minimum becomes -max-1, for example 127 and -128.
					maxValues[channel] = (1 << ((ImGearDIB)image).ChannelDepths[channel]) - 1;
					minValues[channel] = 0;

					if(((ImGearDIB)image).Signed)
					{
						maxValues[channel] /= 2;
						minValues[channel] = -maxValues[channel] - 1;
					}

					maxValues[channel] = (1 << ((ImGearDIB)image).ChannelDepths[channel]) - 1;
					minValues[channel] = 0;

					if(((ImGearDIB)image).Signed)
					{
						maxValues[channel] /= 2;
						minValues[channel] = -maxValues[channel] - 1;
					}
				}
			}
			else
			{
				longMaxValues = new long[((ImGearDIB)image).ChannelCount];
				longMinValues = new long[((ImGearDIB)image).ChannelCount];

				for(int channel=0; channel<longMaxValues.Length; channel++)
				{
					// 1L keeps a 32-bit depth from shifting an int, giving 4294967295 unsigned, or
					// 2147483647 and -2147483648 signed.
					longMaxValues[channel] = (1L << ((ImGearDIB)image).ChannelDepths[channel]) - 1;
					longMinValues[channel] = 0;

					if(((ImGearDIB)image).Signed)
					{
						longMaxValues[channel] /= 2;
						longMinValues[channel] = -longMaxValues[channel] - 1;
					}

					longMaxValues[channel] = (1L << ((ImGearDIB)image).ChannelDepths[channel]) - 1;
					longMinValues[channel] = 0;

					if(((ImGearDIB)image).Signed)
					{
						longMaxValues[channel] /= 2;
						longMinValues[channel] = -longMaxValues[channel] - 1;
					}
				}
			}
        }

		/// <summary>
		/// Creates the four presets only when SD is still null, so repeated calls keep the first
		/// objects. SWE fields A and B are not set here.
		/// </summary>
		public static void PI()
		{
			if(SD == null)
			{
				SD = new SWE();
				SD.C.A = new double[] { 1.0, 1.0, 1.0 };
				SD.C.B = 0.005;
				SD.C.C = 0.0;
				SD.C.D = 0.2;
				SD.C.E = 0.1;
				SD.C.F = 0.2;
				// Thirteen secondary flares for SD. In each QWE, A is the colour, B the size
				// factor, C the position along the flare line, D the base brightness, and E and F
				// the ramp amount and exponent used by BuildProfile.
				SD.D = new QWE[13];
				SD.D[0].A = new double[] { 1.0, 1.0, 0.0 };
				SD.D[0].B = 0.0002;
				SD.D[0].C = -0.1;
				SD.D[0].D = 0.005;
				SD.D[0].E = 0.05;
				SD.D[0].F = 2.0;
				SD.D[1].A = new double[] { 0.0, 0.0, 1.0 };
				SD.D[1].B = 0.0001;
				SD.D[1].C = 0.35;
				SD.D[1].D = 0.08;
				SD.D[1].E = 0.5;
				SD.D[1].F = 2.0;
				SD.D[2].A = new double[] { 0.0, 0.0, 1.0 };
				SD.D[2].B = 0.0005;
				SD.D[2].C = 0.50;
				SD.D[2].D = 0.04;
				SD.D[2].E = 0.003;
				SD.D[2].F = 3.0;
				SD.D[3].A = new double[] { 0.0, 0.0, 1.0 };
				SD.D[3].B = 0.0003;
				SD.D[3].C = 0.65;
				SD.D[3].D = 0.06;
				SD.D[3].E = 0.05;
				SD.D[3].F = 1.0;
				SD.D[4].A = new double[] { 0.0, 0.0, 1.0 };
				SD.D[4].B = 0.0005;
				SD.D[4].C = 0.75;
				SD.D[4].D = 0.4;
				SD.D[4].E = -0.2;
				SD.D[4].F = 2.0;
				SD.D[5].A = new double[] { 0.0, 1.0, 1.0 };
				SD.D[5].B = 0.0008;
				SD.D[5].C = 1.00;
				SD.D[5].D = 0.2;
				SD.D[5].E = -0.2;
				SD.D[5].F = 3.0;
				SD.D[6].A = new double[] { 0.0, 1.0, 1.0 };
				SD.D[6].B = 0.0005;
				SD.D[6].C = 1.25;
				SD.D[6].D = 0.3;
				SD.D[6].E = -0.5;
				SD.D[6].F = 4.0;
				SD.D[7].A = new double[] { 1.0, 1.0, 0.0 };
				SD.D[7].B = 0.0007;
				SD.D[7].C = 1.42;
				SD.D[7].D = 0.02;
				SD.D[7].E = 0.0002;
				SD.D[7].F = 3.0;
				SD.D[8].A = new double[] { 1.0, 1.0, 0.0 };
				SD.D[8].B = 0.0010;
				SD.D[8].C = 1.45;
				SD.D[8].D = 0.02;
				SD.D[8].E = 0.0002;
				SD.D[8].F = 3.0;
				SD.D[9].A = new double[] { 1.0, 1.0, 0.0 };
				SD.D[9].B = 0.0003;
				SD.D[9].C = 1.50;
				SD.D[9].D = 0.02;
				SD.D[9].E = 0.0040;
				SD.D[9].F = 3.0;
				SD.D[10].A = new double[] { 0.0, 1.0, 1.0 };
				SD.D[10].B = 0.0004;
				SD.D[10].C = 1.62;
				SD.D[10].D = 0.05;
				SD.D[10].E = 0.001;
				SD.D[10].F = 4.0;
				SD.D[11].A = new double[] { 0.0, 0.0, 1.0 };
				SD.D[11].B = 0.0004;
				SD.D[11].C = 1.64;
				SD.D[11].D = 0.8;
				SD.D[11].E = -0.5;
				SD.D[11].F = 0.5;
				SD.D[12].A = new double[] { 1.0, 1.0, 0.0 };
				SD.D[12].B = 0.0012;
				SD.D[12].C = 1.9;
				SD.D[12].D = 0.002;
				SD.D[12].E = 0.00001;
				SD.D[12].F = 4.0;
				// Three rings for SD. In each RWE, A is the outer radius factor, B the position
				// along the flare line, C the gradient width factor and D the brightness.
				SD.E = new RWE[3];
				SD.E[0].A = 0.0005;
				SD.E[0].B = 0.00;
				SD.E[0].C = 0.0005;
				SD.E[0].D = 0.2;
				SD.E[1].A = 0.0012;
				SD.E[1].B = 1.75;
				SD.E[1].C = 0.0003;
				SD.E[1].D = 0.03;
				SD.E[2].A = 0.0030;
				SD.E[2].B = 2.00;
				SD.E[2].C = 0.0006;
				SD.E[2].D = 0.05;
				SD.F = false;

				// TD differs from SD only in its main flare and its hexagon flag; it holds the
				// same D and E arrays as SD, so a change made to one preset's entries shows in the
				// other.
				TD = new SWE();
				TD.C.A = new double[] { 0.6, 1.0, 0.9 };
				TD.C.B = 0.005;
				TD.C.C = 0.0;
				TD.C.D = 0.2;
				TD.C.E = 0.1;
				TD.C.F = 3.0;
				TD.D = SD.D;
				TD.E = SD.E;
				TD.F = true;

				UD = new SWE();
				UD.C.A = new double[] { 1.0, 1.0, 1.0 };
				UD.C.B = 0.005;
				UD.C.C = 0.0;
				UD.C.D = 0.2;
				UD.C.E = 0.1;
				UD.C.F = 0.3;
				UD.D = new QWE[1];
				UD.D[0].A = new double[] { 1.0, 1.0, 1.0 };
				UD.D[0].B = 0.00001;
				UD.D[0].C = 0.0;
				UD.D[0].D = 0.0;
				UD.D[0].E = 0.004;
				UD.D[0].F = 3.0;
				UD.E = new RWE[1];
				UD.E[0].A = 0.011;
				UD.E[0].B = 0.0;
				UD.E[0].C = 0.003;
				UD.E[0].D = 0.2;

				VD = new SWE();
				VD.C.A = new double[] { 1.0, 0.9, 0.9 };
				VD.C.B = 0.01;
				VD.C.C = 0.0;
				VD.C.D = 0.2;
				VD.C.E = 0.1;
				VD.C.F = 3.0;
				VD.D = new QWE[5];
				VD.D[0].A = new double[] { 0.0, 0.0, 1.0 };
				VD.D[0].B = 0.0001;
				VD.D[0].C = 0.40;
				VD.D[0].D = 0.08;
				VD.D[0].E = 0.5;
				VD.D[0].F = 2.0;
				VD.D[1].A = new double[] { 0.0, 0.0, 1.0 };
				VD.D[1].B = 0.0005;
				VD.D[1].C = 0.50;
				VD.D[1].D = 0.04;
				VD.D[1].E = 0.003;
				VD.D[1].F = 3.0;
				VD.D[2].A = new double[] { 0.0, 0.0, 1.0 };
				VD.D[2].B = 0.0003;
				VD.D[2].C = 0.60;
				VD.D[2].D = 0.06;
				VD.D[2].E = 0.05;
				VD.D[2].F = 1.0;
				VD.D[3].A = new double[] { 0.0, 0.0, 1.0 };
				VD.D[3].B = 0.0004;
				VD.D[3].C = 1.64;
				VD.D[3].D = 0.8;
				VD.D[3].E = -0.4;
				VD.D[3].F = 0.5;
				VD.D[4].A = new double[] { 0.2, 1.0, 1.0 };
				VD.D[4].B = 0.003;
				VD.D[4].C = 1.9;
				VD.D[4].D = 0.2;
				VD.D[4].E = -0.008;
				VD.D[4].F = 1.0;
				VD.E = new RWE[1];
				VD.E[0].A = 0.002;
				VD.E[0].B = 1.9;
				VD.E[0].C = 0.0006;
				VD.E[0].D = 0.05;
			}
		}

		/// <summary>
		/// For signed data, the colour is mapped onto the full min..max span. Example with old
		/// -128, intensity 1, colour 1: 0 - 127 + 255 + 0.5 gives 128, which is clamped to 127. A
		/// channel is written only when the result exceeds the old value, so this can only
		/// brighten.
		/// </summary>
		private void BlendSByte(int offset, double intensity, double[] color)
		{
			double weight;

			if(intensity > 1.0)
				weight = 1.0;
			else
				weight = intensity;

			for(int channel=0; channel<3; channel++)
			{
				int value = (int)(
					sbytePixels[offset] * (1.0 - weight) - maxValues[channel] + (maxValues[channel] - minValues[channel])*color[channel]*intensity + 0.5
					);

				if(value > sbytePixels[offset])
				{
					if(value > maxValues[channel])
						value = maxValues[channel];
					else if(value < minValues[channel])
						value = minValues[channel];

					sbytePixels[offset] = (sbyte)value;
				}

				offset++;
			}
		}

		/// <summary>
		/// Blends three consecutive channels starting at offset. The weight is intensity capped at
		/// 1; the colour term uses the uncapped intensity, and 0.5 rounds. Example with old 100,
		/// intensity 0.5, colour 1: 50 + 127.5 + 0.5 gives 178, which is written. With intensity 0
		/// the result equals the old value, so nothing changes.
		/// </summary>
		private void BlendByte(int offset, double intensity, double[] color)
		{
			double weight;

			if(intensity > 1.0)
				weight = 1.0;
			else
				weight = intensity;

			for(int channel=0; channel<3; channel++)
			{
				int value = (int)(
					bytePixels[offset] * (1.0 - weight) + maxValues[channel]*color[channel]*intensity + 0.5
					);

				if(value > bytePixels[offset])
				{
					if(value > maxValues[channel])
						value = maxValues[channel];
					else if(value < 0)
						value = 0;

					bytePixels[offset] = (byte)value;
				}

				offset++;
			}
		}

		/// <summary>
		/// Same rule as BlendSByte over 16-bit signed limits.
		/// </summary>
		private void BlendShort(int offset, double intensity, double[] color)
		{
			double weight;

			if(intensity > 1.0)
				weight = 1.0;
			else
				weight = intensity;

			for(int channel=0; channel<3; channel++)
			{
				int value = (int)(
					shortPixels[offset] * (1.0 - weight) - maxValues[channel] + (maxValues[channel] - minValues[channel])*color[channel]*intensity + 0.5
					);

				if(value > shortPixels[offset])
				{
					if(value > maxValues[channel])
						value = maxValues[channel];
					else if(value < minValues[channel])
						value = minValues[channel];

					shortPixels[offset] = (short)value;
				}

				offset++;
			}
		}

		/// <summary>
		/// Same rule as BlendByte over 16-bit unsigned limits.
		/// </summary>
		private void BlendUShort(int offset, double intensity, double[] color)
		{
			double weight;

			if(intensity > 1.0)
				weight = 1.0;
			else
				weight = intensity;

			for(int channel=0; channel<3; channel++)
			{
				int value = (int)(
					ushortPixels[offset] * (1.0 - weight) + maxValues[channel]*color[channel]*intensity + 0.5
					);

				if(value > ushortPixels[offset])
				{
					if(value > maxValues[channel])
						value = maxValues[channel];
					else if(value < 0)
						value = 0;

					ushortPixels[offset] = (ushort)value;
				}

				offset++;
			}
		}

		/// <summary>
		/// Same signed rule in long arithmetic, so the 32-bit range and the sums above it do not
		/// overflow before clamping.
		/// </summary>
		private void BlendInt(int offset, double intensity, double[] color)
		{
			double weight;

			if(intensity > 1.0)
				weight = 1.0;
			else
				weight = intensity;

			for(int channel=0; channel<3; channel++)
			{
				long value = (long)(
					intPixels[offset] * (1.0 - weight) - longMaxValues[channel] + (longMaxValues[channel] - longMinValues[channel])*color[channel]*intensity + 0.5
					);

				if(value > intPixels[offset])
				{
					if(value > longMaxValues[channel])
						value = longMaxValues[channel];
					else if(value < longMinValues[channel])
						value = longMinValues[channel];

					intPixels[offset] = (int)value;
				}

				offset++;
			}
		}

		/// <summary>
		/// Same unsigned rule in long arithmetic, so values up to 4294967295 fit before clamping.
		/// </summary>
		private void BlendUInt(int offset, double intensity, double[] color)
		{
			double weight;

			if(intensity > 1.0)
				weight = 1.0;
			else
				weight = intensity;

			for(int channel=0; channel<3; channel++)
			{
				long value = (long)(
					uintPixels[offset] * (1.0 - weight) + longMaxValues[channel]*color[channel]*intensity + 0.5
					);

				if(value > uintPixels[offset])
				{
					if(value > longMaxValues[channel])
						value = longMaxValues[channel];
					else if(value < 0)
						value = 0;

					uintPixels[offset] = (uint)value;
				}

				offset++;
			}
		}

		/// <summary>
		/// Blends three bytes that PQ.A fills from bytePixels at offset against a fixed 0..255
		/// range, then gives them to PQ.B with the same array and offset.
		/// </summary>
		private void BlendConvertedByte(int offset, double intensity, double[] color)
		{
			byte [] rgb = new byte[3];

			PQ.A(bytePixels, offset, rgb);

			double weight;

			if(intensity > 1.0)
				weight = 1.0;
			else
				weight = intensity;

			for(int channel=0; channel<3; channel++)
			{
				int value = (int)(
					rgb[channel] * (1.0 - weight) + 255.0*color[channel]*intensity + 0.5
					);

				if(value > rgb[channel])
				{
					if(value > 255)
						value = 255;
					else if(value < 0)
						value = 0;

					rgb[channel] = (byte)value;
				}
			}

			PQ.B(rgb, bytePixels, offset);
		}

		/// <summary>
		/// 16-bit counterpart of BlendConvertedByte, using QQ and a fixed 0..65535 range.
		/// </summary>
		private void BlendConvertedUShort(int offset, double intensity, double[] color)
		{
			ushort [] rgb = new ushort[3];

			QQ.A(ushortPixels, offset, rgb);

			double weight;

			if(intensity > 1.0)
				weight = 1.0;
			else
				weight = intensity;

			for(int channel=0; channel<3; channel++)
			{
				int value = (int)(
					rgb[channel] * (1.0 - weight) + 65535.0*color[channel]*intensity + 0.5
					);

				if(value > rgb[channel])
				{
					if(value > 65535)
						value = 65535;
					else if(value < 0)
						value = 0;

					rgb[channel] = (ushort)value;
				}
			}

			QQ.B(rgb, ushortPixels, offset);
		}

		/// <summary>
		/// Dispatches on colour space first, then on bit depth; a non-RGB image of any depth other
		/// than 8 or 16 is left unchanged.
		/// </summary>
		private void BlendPixel(int offset, double intensity, double[] color)
		{
			switch(((ImGearDIB)image).ColorSpace.Value)
			{
				case RgbColorSpace:

					switch(((ImGearDIB)image).BitsPerChannel)
					{
						case 8:

							if(((ImGearDIB)image).Signed)
								BlendSByte(offset, intensity, color);
							else
								BlendByte(offset, intensity, color);

							break;

						case 16:

							if(((ImGearDIB)image).Signed)
								BlendShort(offset, intensity, color);
							else
								BlendUShort(offset, intensity, color);

							break;

						case 32:

							if(((ImGearDIB)image).Signed)
								BlendInt(offset, intensity, color);
							else
								BlendUInt(offset, intensity, color);

							break;
					}

					break;

				default:

					switch(((ImGearDIB)image).BitsPerChannel)
					{
						case 8:
							BlendConvertedByte(offset, intensity, color);
							break;

						case 16:
							BlendConvertedUShort(offset, intensity, color);
							break;

					}

					break;
			}
		}

		/// <summary>
		/// Fills the clipped box with every pixel within radius of (cx,cy), reading brightness from
		/// profile at the exact distance.
		/// </summary>
		private void DrawDisc(int left, int top, int right, int bottom, int cx, int cy, int radius, double[] color)
		{
			int channels = ((ImGearDIB)image).ChannelCount;

			for(int y=top; y<=bottom; y++)
			{
				// The offset starts from image.S(y) plus left*channels and steps one pixel per
				// column, so the box must already be clipped.
				int offset = image.S(y) + left*channels;

				for(int x=left; x<=right; x++)
				{
					int distSq = (x-cx)*(x-cx) + (y-cy)*(y-cy);

					if(distSq <= radius*radius)
					{
						double dist = Math.Sqrt(distSq);
						int lower = (int)dist;
						int upper = lower+1;
						double value;
						double fraction = dist - lower;

						// Example: distance 3.25 gives 0.75*profile[3] + 0.25*profile[4]. Near the
						// rim, the second term is dropped so brightness falls to zero at the edge,
						// and the index never passes radius.
						if(upper >= profile.Length-1)
							value = profile[lower]*(1.0 - fraction);
						else
							value = profile[lower]*(1.0 - fraction) + profile[upper]*fraction;

						BlendPixel(offset, value, color);
					}

					offset += channels;
				}
			}
		}

		/// <summary>
		/// Rebuilds profile for one flare; its radius also sets the drawn size, so it must run
		/// before the matching Draw call.
		/// </summary>
		private void BuildProfile(ref QWE flare, bool glow)
		{
			int i;

			if(glow)
			{
				double floor = 0.05;
				double peak = 1 + settings.A;
				int radius = (int)(scale * flare.B * settings.A);
				// The constants make profile[0] equal the peak and profile[radius] equal exactly
				// 0. The curve falls from 1+settings.A at the centre to nothing at the edge.
				double numerator = peak*(radius - floor*radius*radius)/(floor - peak);
				double denominator = numerator/peak;
				profile = new double[radius+1];
				profile[0] = peak;

				for(i = 1; i <= radius; i++)
				{
					profile[i] = (numerator + i)/(denominator + i*i) - floor;

					if(profile[i] < 0.0)
						profile[i] = 0.0;
				}
			}
			else
			{
				// Brightness is the base D plus E*(size*i/radius)^F, all times settings.B. At the
				// rim this adds E*size^F. For example, SD.D[0] with B 0.0002 gives size 2, and
				// 0.05*2^2 adds 0.2.
				double size = flare.B * 10000.0;
				int radius = (int)(scale * flare.B + 0.5);
				profile = new double[radius+1];

				double factor = flare.E * Math.Pow(size/radius, flare.F);

				for(i=0; i<=radius; i++)
				{
					// When the ramp is positive, the last three entries each take half of the
					// previous one, so the edge does not end at its brightest value.
					if(flare.E > 0.0 && i >= radius-3 && i > 1)
						profile[i] = profile[i-1]/2.0;
					else
						profile[i] = (flare.D + factor * Math.Pow(i, flare.F)) * settings.B;

					if(profile[i] < 0.0)
						profile[i] = 0.0;
				}
			}
		}

		/// <summary>
		/// Places a disc flare on the line from the light source through the middle; it uses the
		/// profile last built.
		/// </summary>
		private void DrawCircleFlare(ref QWE flare)
		{
			int offsetX, offsetY, cx, cy, radius, left, top, right, bottom;

			offsetX = centerX - midX;
			offsetY = centerY - midY;
			// C is 0 at the light source, 1 at the middle, and beyond 1 past it. Example: midX
			// 320, centerX 100, C 1.5 gives 320 + (-220)(-0.5) = 430.
			cx = (int)((double)midX + offsetX*(1.0 - flare.C));
			cy = (int)((double)midY + offsetY*(1.0 - flare.C));
			radius = profile.Length - 1;
			left = cx - radius;
			top = cy - radius;
			right = cx + radius;
			bottom = cy + radius;

			// Clamps the box to the base-class bounds, A..E across and B..F down, so DrawDisc
			// never leaves them.
			if(left < this.A)
				left = this.A;
			else if(left > E)
				left = E;

			if(top < B)
				top = B;
			else if(top > F)
				top = F;

			if(right < this.A)
				right = this.A;
			else if(right > E)
				right = E;

			if(bottom < B)
				bottom = B;
			else if(bottom > F)
				bottom = F;

			DrawDisc(left, top, right, bottom, cx, cy, radius, flare.A);
		}

		/// <summary>
		/// Hexagon whose two opposite corners lie on the flare axis, at distance radius from the
		/// centre.
		/// </summary>
		private void DrawHexagon(int left, int top, int right, int bottom, int cx, int cy, int radius, double[] color)
		{
			double slope = Math.Tan(Math.PI/6.0);
			double apothem = radius * Math.Cos(Math.PI/6.0);
			int channels = ((ImGearDIB)image).ChannelCount;

			for(int y=top; y<=bottom; y++)
			{
				for(int x=left, offset = image.S(y) + left*channels; x<=right; x++, offset += channels)
				{
					int dx = cx - x;
					int dy = cy - y;

					// across is the distance from the axis and along is the distance along it,
					// both folded to be non-negative by symmetry.
					double across = dx*dirY - dy*dirX;
					if(across < 0)
						across = -across;

					if(across > apothem)
						continue;

					double along = dx*dirX + dy*dirY;
					if(along < 0)
						along = -along;

					// The slanted edges run from the corner (radius, 0) to (radius/2, apothem);
					// every accepted point lies within radius of the centre, so the profile index
					// stays in range.
					if(along > radius - across*slope)
						continue;

					double value;
					double dist = Math.Sqrt(across*across + along*along);
					int lower = (int)dist;
					double fraction = dist - lower;
					int upper = lower+1;

					if(upper >= profile.Length-1)
						value = profile[lower]*(1.0 - fraction);
					else
						value = profile[lower]*(1.0 - fraction) + profile[upper]*fraction;

					BlendPixel(offset, value, color);
				}
			}
		}

		/// <summary>
		/// Hexagon counterpart of DrawCircleFlare, with the same placement and clamping.
		/// </summary>
		private void DrawHexagonFlare(ref QWE flare)
		{
			int offsetX, offsetY, cx, cy, radius, left, top, right, bottom;

			offsetX = centerX - midX;
			offsetY = centerY - midY;
			cx = (int)((double)midX + offsetX*(1.0 - flare.C));
			cy = (int)((double)midY + offsetY*(1.0 - flare.C));
			radius = profile.Length - 1;
			left = cx - radius;
			top = cy - radius;
			right = cx + radius;
			bottom = cy + radius;

			if(left < this.A)
				left = this.A;
			else if(left > E)
				left = E;

			if(top < B)
				top = B;
			else if(top > F)
				top = F;

			if(right < this.A)
				right = this.A;
			else if(right > E)
				right = E;

			if(bottom < B)
				bottom = B;
			else if(bottom > F)
				bottom = F;

			DrawHexagon(left, top, right, bottom, cx, cy, radius, flare.A);
		}

		/// <summary>
		/// Cubic spline through the key rows, computed separately for each of the four components.
		/// The slopes come from a tridiagonal system solved by a backward sweep and then a forward
		/// one, and each segment is evaluated as a cubic in t from 0 to 1. At least two keys are
		/// needed.
		/// </summary>
		private void InterpolateSpline(double[][] keys, double[][] result, int keyCount, int resultCount)
		{
			double[] slopes = new double[keyCount];
			double[] factors = new double[keyCount];
			double[] rhs = new double[keyCount];
			double t;
			double step = (double)(keyCount - 1)/(resultCount - 1);

			int k;

			for(int component=0; component<4; component++)
			{
				int index = 0;

				// The end rows use 2 on the diagonal and the interior rows use 4, with the right
				// side 3 times the key differences.
				factors[keyCount-1] = 0.5;
				rhs[keyCount-1] = 3.0*(keys[keyCount-1][component] - keys[keyCount-2][component])*factors[keyCount-1];
				k = keyCount - 2;
				while(k > 0)
				{
					factors[k] = 1.0/(4.0 - factors[k+1]);
					rhs[k] = (3.0*(keys[k+1][component] - keys[k-1][component]) - rhs[k+1])*factors[k];
					k--;
				}

				factors[0] = 1.0/(2.0 - factors[1]);
				rhs[0] = (3.0*(keys[1][component] - keys[0][component]) - rhs[1])*factors[0];
				slopes[0] = rhs[0];
				k = 1;
				while(k < keyCount)
				{
					slopes[k] = rhs[k] - slopes[k-1]*factors[k];
					k++;
				}

				t = 0.0;
				k = 0;
				while(k < keyCount - 1)
				{
					double delta = keys[k+1][component] - keys[k][component];
					double cubic = slopes[k+1] + slopes[k] - 2.0*delta;
					double quadratic = 3.0*delta - 2.0*slopes[k] - slopes[k+1];
					double linear = slopes[k];
					double constant = keys[k][component];

					// t carries over between segments, since t-- keeps the leftover. Example: 6
					// keys and 11 results give a step of 0.5, so two samples per segment plus the
					// final key. The 0.999999 cutoff stops drift from repeating a key.
					while(t < 0.999999)
					{
						double tSquared = t*t;
						result[index++][component] = cubic*tSquared*t + quadratic*tSquared + linear*t + constant;
						t += step;
					}

					t--;
					k++;
				}

				// The last result is set to the last key exactly rather than evaluated.
				result[index++][component] = keys[k][component];
			}
		}

		/// <summary>
		/// The gradient length is the ring width. Example: scale 40000 and C 0.0005 give 20 rows.
		/// </summary>
		private void BuildRingGradient(ref RWE ring)
		{
			int count = (int)((double)scale * ring.C + 0.5);
			ringGradient = new double[count][];

			for(int i=0; i<count; i++)
				ringGradient[i] = new double[4];

			InterpolateSpline(ringKeyColors, ringGradient, ringKeyColors.Length, count);
		}

		/// <summary>
		/// Draws nothing outside the base bounds.
		/// </summary>
		private void PlotPoint(int x, int y, double intensity, double[] color)
		{
			if(x < this.A || x > E || y < this.B || y > F)
				return;

			BlendPixel(image.S(y) + x*((ImGearDIB)image).ChannelCount, intensity, color);
		}

		/// <summary>
		/// Steps max(|dx|,|dy|) times, moving along each axis whenever its error total exceeds that
		/// count.
		/// </summary>
		private void DrawLine(int x1, int y1, int x2, int y2, double intensity, double[] color)
		{
			int errorX = 0, errorY = 0;
			int deltaX = x2 - x1;
			int deltaY = y2 - y1;

			int stepX = deltaX > 0 ? 1 : (deltaX == 0 ? 0 : -1);
			int stepY = deltaY > 0 ? 1 : (deltaY == 0 ? 0 : -1);

			if(deltaX < 0)
				deltaX = -deltaX;

			if(deltaY < 0)
				deltaY = -deltaY;

			int steps = deltaX > deltaY ? deltaX : deltaY;

			PlotPoint(x1, y1, intensity, color);

			int remaining = steps;

			while(remaining > 0)
			{
				errorX += deltaX;
				errorY += deltaY;

				if(errorX > steps)
				{
					errorX -= steps;
					x1 += stepX;
				}

				if(errorY > steps)
				{
					errorY -= steps;
					y1 += stepY;
				}

				// Points after the first must also lie within 0..C and 0..D, on top of the bounds
				// PlotPoint checks.
				if(y1 >= 0 && y1 < this.D && x1 >= 0 && x1 < this.C)
					PlotPoint(x1, y1, intensity, color);

				remaining--;
			}
		}

		/// <summary>
		/// Builds the glow profile first, because the streak length and the final disc or hexagon
		/// both use it.
		/// </summary>
		private void DrawMainFlare()
		{
			// The fixed seed gives the same streaks on every call.
			Random random = new Random(0);
			BuildProfile(ref settings.C, true);

			if(!settings.F)
			{
				int radius = profile.Length/2;
				int range;
				int angle = 0;

				while(angle <= 360)
				{
					// Near 0, 90, 180, 270 and 360 degrees the angle advances 1 or 2 degrees, and
					// elsewhere by up to 90, so streaks bunch along the axes. Each line crosses
					// the centre at 0.7 to 0.97 of half the profile length.
					range = (angle < 10 || (angle > 80 && angle < 100) || (angle > 170 && angle < 190) || (angle > 260 && angle < 280) || (angle > 350)) ? 2 : 90;
					angle += random.Next(range) + 1;
					double cos = Math.Cos(angle/180.0*3.14159);
					double sin = Math.Sin(angle/180.0*3.14159);
					double length = 0.7 + random.Next(10)*0.03;
					int x1 = (int)(centerX + radius*cos*length);
					int y1 = (int)(centerY + radius*sin*length);
					int x2 = (int)(centerX - radius*cos*length);
					int y2 = (int)(centerY - radius*sin*length);
					DrawLine(x1, y1, x2, y2, 0.05, settings.C.A);
				}

				DrawCircleFlare(ref settings.C);
			}
			else
			{
				int radius = profile.Length/2;
				double axis = Math.Atan2(dirY, dirX);

				for(int arm=1; arm<=3; arm++)
				{
					for(int k=-10; k<10; k++)
					{
						// Three arms at 60, 120 and 180 degrees from the flare axis, each jittered
						// by -0.1 to -0.01 radians. Each line passes through the centre, so
						// together they form six short rays of 20 lines each.
						double angle = axis + 3.14159/3.0*arm + (random.Next(10)*0.1 - 1.0)*0.1;
						double cos = Math.Cos(angle);
						double sin = Math.Sin(angle);
						double length = 0.2 + random.Next(10)*0.01;
						int x1 = (int)(centerX + radius*cos*length);
						int y1 = (int)(centerY + radius*sin*length);
						int x2 = (int)(centerX - radius*cos*length);
						int y2 = (int)(centerY - radius*sin*length);
						DrawLine(x1, y1, x2, y2, 0.05, settings.C.A);
					}
				}

				DrawHexagonFlare(ref settings.C);
			}
		}

		/// <summary>
		/// Draws pixels between inner and outer, coloured and weighted by the gradient row at that
		/// depth.
		/// </summary>
		private void DrawRing(int left, int top, int right, int bottom, int cx, int cy, int inner, int outer, double intensity)
		{
			int channels = ((ImGearDIB)image).ChannelCount;

			for(int y=top; y<=bottom; y++)
			{
				int offset = image.S(y) + left*channels;

				for(int x=left; x<=right; x++)
				{
					int distSq = (x-cx)*(x-cx) + (y-cy)*(y-cy);

					if(distSq <= outer*outer && distSq >= inner*inner)
					{
						// Index 0 is the outer edge and grows inward; because rounded distances
						// stay between inner and outer, it never passes ringGradient.Length-1.
						int index = outer - (int)(Math.Sqrt(distSq) + 0.5);
						BlendPixel(offset, intensity*ringGradient[index][3], ringGradient[index]);
					}

					offset += channels;
				}
			}
		}

		/// <summary>
		/// Example: scale 40000, A 0.0012 and a 12-row gradient give outer 48 and inner 37; inner
		/// is floored at 0 when the gradient is wider than the radius.
		/// </summary>
		private void DrawRingFlare(ref RWE ring)
		{
			int offsetX, offsetY, cx, cy, outer, inner, left, top, right, bottom;

			offsetX = centerX - midX;
			offsetY = centerY - midY;
			cx = (int)((double)midX + offsetX*(1.0 - ring.B));
			cy = (int)((double)midY + offsetY*(1.0 - ring.B));
			outer = (int)(scale*ring.A + 0.5);
			inner = outer - (ringGradient.Length-1);

			if(inner < 0)
				inner = 0;

			left = cx - outer;
			top = cy - outer;
			right = cx + outer;
			bottom = cy + outer;

			if(left < this.A)
				left = this.A;
			else if(left > E)
				left = E;

			if(top < B)
				top = B;
			else if(top > F)
				top = F;

			if(right < this.A)
				right = this.A;
			else if(right > E)
				right = E;

			if(bottom < B)
				bottom = B;
			else if(bottom > F)
				bottom = F;

			DrawRing(left, top, right, bottom, cx, cy, inner, outer, ring.D*settings.B);
		}

		/// <summary>
		/// Secondary flares and rings are skipped when their arrays are null. The main flare is
		/// drawn last, blending over everything else.
		/// </summary>
		private void Render()
		{
			if(settings.D != null)
			{
				for(int i=0; i<settings.D.Length; i++)
				{
					BuildProfile(ref settings.D[i], false);

					if(!settings.F)
						DrawCircleFlare(ref settings.D[i]);
					else
						DrawHexagonFlare(ref settings.D[i]);
				}
			}

			if(settings.E != null)
			{
				for(int i=0; i<settings.E.Length; i++)
				{
					BuildRingGradient(ref settings.E[i]);
					DrawRingFlare(ref settings.E[i]);
				}
			}

			DrawMainFlare();
		}

		/// <summary>
		/// Returns the same src it was given, after Render has written into the pixel arrays taken
		/// from it.
		/// </summary>
		public static ImGearDIB IJ(ImGearDIB src, ImGearPoint center, SWE param,
            IImGearRectangle roi)
		{
			TWE effect = new TWE(src, center, param, roi);
			effect.Render();
			return src;
		}
	}
}
