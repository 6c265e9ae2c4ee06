/*
 * Lifts shadows and highlights by compositing. The page and two clones each get their own levels
 * stretch. Each clone then gets an alpha channel from a lookup on its own intensity, blurred with
 * blurRadius, and both clones are alpha-blended over the base page, shadow layer first. The shadow
 * mask is opaque at and below its threshold and fades toward bright values. The highlight mask
 * fades in from black and is opaque from its threshold up.
 */
namespace A
{
	using ImageGear.Core;
	using ImageGear.Processing;
	using System.Runtime.CompilerServices;

	internal class ShadowHighlightFilter
	{
		public ShadowHighlightFilter(ImGearRasterPage image, double shadowLow, double shadowHigh, double shadowThreshold, double highlightLow, double highlightHigh, double highlightThreshold, double baseLow, double baseHigh, double blurRadius)
		{
			// Clones are taken before the base stretch so each layer starts from the untouched
			// pixels.
			ImGearRasterPage shadowLayer = (ImGearRasterPage)image.Clone();
			ImGearRasterPage highlightLayer = (ImGearRasterPage)image.Clone();
			this.StretchLevels(image, baseLow, baseHigh);
			this.StretchLevels(shadowLayer, shadowLow, shadowHigh);
			this.StretchLevels(highlightLayer, highlightLow, highlightHigh);
            // Thresholds are fractions of 255; 0.5 becomes 127 after truncation.
            this.ApplyMask(shadowLayer, this.ShadowTable((byte)(255.0 * shadowThreshold)), blurRadius);
            this.ApplyMask(highlightLayer, this.HighlightTable((byte)(255.0 * highlightThreshold)), blurRadius);
            ImGearRasterProcessing.BlendWithAlpha(image, 0, 0, shadowLayer);
            ImGearRasterProcessing.BlendWithAlpha(image, 0, 0, highlightLayer);
        }

		private void StretchLevels(ImGearRasterPage image, double low, double high)
		{
			// With low 0.1 and high 0.9 the call passes 1.25 and -31.875.
			double scale = 255.0 / (high - low);
			ImGearRasterProcessing.AdjustContrast(image, 1.0 / (high - low), -low * scale, 1.0);
		}

		private void ApplyThresholdMask(ImGearRasterPage image, byte threshold)
		{
			double scale = 255f / threshold;
			ImGearRasterPage mask = (ImGearRasterPage)image.Clone();
			ImGearRasterProcessing.ConvertColorSpace(mask, new ImGearColorSpace(ImGearColorSpaceIDs.I));
			byte[] pixels = (byte[])mask.DIB.GetRaster(0).Content;
			int length = pixels.Length;
			for (int i = 0; i < length; i++)
			{
				if (pixels[i] < threshold)
				{
					pixels[i] = (byte)((double)pixels[i] * scale);
				}
				else
				{
					pixels[i] = byte.MaxValue;
				}
			}
			ImGearRasterProcessing.ConvertColorSpace(image, new ImGearColorSpace(ImGearColorSpaceIDs.RGBA));
			ImGearRasterProcessing.Smooth(mask, 4);
			ImGearRasterProcessing.UpdateChannelFrom(new ImGearChannelRef(image, 3), new ImGearChannelRef(mask, 0));
		}

		private void ApplyMask(ImGearRasterPage image, byte[] table, double blurRadius)
		{
			// The mask is cloned and reduced to intensity before the page gains its alpha channel,
			// so the alpha values come from the layer's colours.
			ImGearRasterPage mask = (ImGearRasterPage)image.Clone();
			ImGearRasterProcessing.ConvertColorSpace(mask, new ImGearColorSpace(ImGearColorSpaceIDs.I));
			byte[] pixels = (byte[])mask.DIB.GetRaster(0).Content;
			int length = pixels.Length;
			for (int i = 0; i < length; i++)
			{
				pixels[i] = table[(int)pixels[i]];
			}
			ImGearRasterProcessing.ConvertColorSpace(image, new ImGearColorSpace(ImGearColorSpaceIDs.RGBA));
			ImGearRasterProcessing.GaussianBlur(mask, blurRadius);
			// The blurred mask replaces channel 3, the alpha of the now RGBA page.
			ImGearRasterProcessing.UpdateChannelFrom(new ImGearChannelRef(image, 3), new ImGearChannelRef(mask, 0));
		}

		private byte[] ShadowTable(int threshold)
		{
			// With threshold 127, scale is 255/128; entry 191 gets 64 times about 1.99, which is
			// 127, and entry 255 gets 0.
			double scale = 255f / (255 - threshold);
			byte[] table = new byte[256];
			int length = table.Length;
			for (int i = 0; i < length; i++)
			{
				if (i > threshold)
				{
					table[i] = (byte)((double)(255 - i) * scale);
				}
				else
				{
					table[i] = byte.MaxValue;
				}
			}
			return table;
		}

		private byte[] HighlightTable(int threshold)
		{
			// Entries below the threshold rise linearly, for example 64 with threshold 127 gives
			// 128; the rest stay 255.
			double scale = 255f / threshold;
			byte[] table = new byte[256];
			int length = table.Length;
			for (int i = 0; i < length; i++)
			{
				if (i < threshold)
				{
					table[i] = (byte)((double)i * scale);
				}
				else
				{
					table[i] = byte.MaxValue;
				}
			}
			return table;
		}
	}
}
