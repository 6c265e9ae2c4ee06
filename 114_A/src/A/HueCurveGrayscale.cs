/*
 * Turns an image into grey levels whose brightness depends on hue. A curve is resampled to one
 * entry per possible hue value and a clone is converted to HLS. Each pixel's intensity is placed
 * between two bounds derived from its lightness and saturation, at the curve value for its hue.
 * The page itself is converted to a single intensity channel, overwritten row by row from the
 * clone, and finally converted back to its starting colour space.
 */
namespace A
{
	using ImageGear.Core;
	using ImageGear.Processing;
	using System;
	using System.Runtime.CompilerServices;

	internal class HueCurveGrayscale
	{
		private double[] hueCurve;

		public HueCurveGrayscale(ImGearRasterPage image, double[] curve)
		{
            // The table has 2^BitsPerChannel entries, for example 256 for 8-bit samples, so any
            // hue sample can index it directly.
            this.hueCurve = this.ResampleCurve(curve, 1 << image.DIB.BitsPerChannel);
            ImGearRasterPage imageHSL = (ImGearRasterPage)image.Clone();
            ImGearColorSpaceIDs originalColorSpace = image.DIB.ColorSpace.Value;
            ImGearRasterProcessing.ConvertColorSpace(imageHSL, new ImGearColorSpace(ImGearColorSpaceIDs.HLS));
            ImGearRasterProcessing.ConvertColorSpace(image, new ImGearColorSpace(ImGearColorSpaceIDs.I), false);
            int width = image.DIB.Width;
            for (int i = 0; i < image.DIB.Height; i++)
            {
                Array content = image.DIB.GetRaster(i).Content;
                Array hslContent = imageHSL.DIB.GetRaster(i).Content;
                int offset = image.DIB.GetRaster(i).Offset;
                int hslOffset = imageHSL.DIB.GetRaster(i).Offset;
                // Byte rows use the 8-bit overload; any other row is treated as 16-bit samples.
                if (content is byte[])
                {
                    for (int j = 0; j < width; j++)
                    {
                        ((byte[])content)[offset + j] = this.ToIntensity((byte[])hslContent, hslOffset + j * 3);
                    }
                    continue;
                }
                for (int k = 0; k < width; k++)
                {
                    ((ushort[])content)[offset + k] = this.ToIntensity((ushort[])hslContent, hslOffset + k * 3);
                }
            }
            ImGearRasterProcessing.ConvertColorSpace(image, new ImGearColorSpace(originalColorSpace));
        }

		public double[] ResampleCurve(double[] curve, int count)
		{
			int segments = curve.Length - 1;
			// step is how many output entries each curve segment spans; with a 3-point curve and
			// count 256, step is 128, so entry 200 lands at position 1.5625 and blends curve[1]
			// and curve[2] at 0.5625.
			double step = count * 1f / segments;
			double[] table = new double[count];
			for (int i = 0; i < count; i++)
			{
				double position = (double)i / step;
				int index = (int)position;
				double fraction = position - (double)((int)position);
				table[i] = curve[index] + (curve[index + 1] - curve[index]) * fraction;
			}
			return table;
		}

        public byte ToIntensity(byte[] hsl, int index)
        {
            double lightness = hsl[index + 1] / 255f;
            double saturation = hsl[index + 2] / 255f;
            // Channel order is hue, lightness, saturation; with lightness 0.25 and saturation 0.5,
            // high and low are 0.375 and 0.125, so the output is 0.125 + 0.25 times the curve
            // value.
            double high = (((lightness <= 0.5) ? lightness * (1.0 + saturation) : ((lightness + saturation) - lightness * saturation)));
            double low = 2.0 * lightness - high;
            return (byte)((low + (high - low) * this.hueCurve[(int)hsl[index]]) * 255.0);
        }


        public ushort ToIntensity(ushort[] hsl, int index)
		{
			double lightness = hsl[index + 1] / 65535f;
			double saturation = hsl[index + 2] / 65535f;
			double high = (lightness <= 0.5) ? (lightness * (1.0 + saturation)) : (lightness + saturation - lightness * saturation);
			double low = 2.0 * lightness - high;
			return (ushort)((low + (high - low) * this.hueCurve[(int)hsl[index]]) * 65535.0);
		}
	}
}
