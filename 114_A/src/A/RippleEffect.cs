/*
 * Warps an image with a pattern chosen by ripple style. Four styles each generate a one-channel
 * 16-bit map and run it through DisplacementWarp with scale 1 and no offset. BOTH_X and BOTH_Y
 * instead configure a WaveWarp with linear ramps. Any other pattern returns the source unchanged.
 */
using System;
using ImageGear.Core;
using ImageGear.Processing;

namespace A
{
	internal class RippleEffect
	{
		public RippleEffect()
		{
		}

		public static ImGearDIB Apply(ImGearDIB source, float amplitude, int width, int height, ImGearRipplePattern pattern, float smoothing, bool invert, IImGearRectangle region)
		{
			// DOWN uses CreateBlocksMap, LEFT uses CreateDiamondMap, RIGHT uses CreatePyramidMap
			// and UP uses CreateFrameMap. Each runs through UG for an EP source and through VG
			// otherwise.
			switch (pattern)
			{
			case ImGearRipplePattern.DOWN:
			{
				DisplacementWarp blocksWarp = new DisplacementWarp(source, CreateBlocksMap(width, height), amplitude, 1f, 0, 0, smoothing, invert, region);
				if (source is EP)
				{
					return blocksWarp.UG();
				}
				return blocksWarp.VG();
			}
			case ImGearRipplePattern.LEFT:
			{
				DisplacementWarp diamondWarp = new DisplacementWarp(source, CreateDiamondMap(width, height), amplitude, 1f, 0, 0, smoothing, invert, region);
				if (source is EP)
				{
					return diamondWarp.UG();
				}
				return diamondWarp.VG();
			}
			case ImGearRipplePattern.RIGHT:
			{
				DisplacementWarp pyramidWarp = new DisplacementWarp(source, CreatePyramidMap(width, height), amplitude, 1f, 0, 0, smoothing, invert, region);
				if (source is EP)
				{
					return pyramidWarp.UG();
				}
				return pyramidWarp.VG();
			}
			case ImGearRipplePattern.UP:
			{
				DisplacementWarp frameWarp = new DisplacementWarp(source, CreateFrameMap(width, height), amplitude, 1f, 0, 0, smoothing, invert, region);
				if (source is EP)
				{
					return frameWarp.UG();
				}
				return frameWarp.VG();
			}
			case ImGearRipplePattern.BOTH_X:
			case ImGearRipplePattern.BOTH_Y:
			{
				// The ramp lengths equal the periods passed to Configure, so the resampler returns
				// them unchanged and one cycle spans the image width and height. Invert reverses
				// the ramps instead of reaching the warp, and BOTH_Y differs from BOTH_X only by a
				// 45-degree rotation.
				WaveWarp waveWarp = new WaveWarp(source, null, smoothing, null);
				float[] xProfile = CreateRamp(width, invert);
				float[] yProfile = CreateRamp(height, invert);
				float angle = 0f;
				if (pattern == ImGearRipplePattern.BOTH_Y)
				{
					angle = 45f;
				}
				waveWarp.Configure(amplitude, xProfile, yProfile, width, 0, height, 0, angle);
				if (source is EP)
				{
					return waveWarp.UG();
				}
				return waveWarp.VG();
			}
			default:
				return source;
			}
		}

		/// <summary>
		/// Returns length evenly spaced values from -1 toward 1, or from 1 toward -1 when
		/// descending, never reaching the far end. Length 4 gives -1, -0.5, 0, 0.5.
		/// </summary>
		private static float[] CreateRamp(int length, bool descending)
		{
			float[] array = new float[length];
			float step;
			float value;
			if (descending)
			{
				step = -2f / (float)length;
				value = 1f;
			}
			else
			{
				step = 2f / (float)length;
				value = -1f;
			}
			for (int i = 0; i < length; i++)
			{
				array[i] = value;
				value += step;
			}
			return array;
		}

		private static ImGearDIB CreateDiamondMap(int width, int height)
		{
			if ((width & 1) != 0)
			{
				width++;
			}
			if ((height & 1) != 0)
			{
				height++;
			}
			int[] channelDepths = new int[1] { 16 };
			EP map = (EP)ImGearDIB.M(width, height, new ImGearColorSpace(ImGearColorSpaceIDs.I), channelDepths, true);
			ushort[] pixels = (ushort[])map.A;
			// Odd sizes are first rounded up to even so the map splits into equal quadrants. Each
			// top-left quadrant value is row·65536/height + column·65536/width, written to its
			// four mirrored positions. Corners are 0 and values rise toward the centre; a 4×4
			// map's top-left quadrant is 0, 16384 / 16384, 32768.
			double rowStep = 65536.0 / (double)height;
			double rowValue = 0.0;
			for (int row = 0; row < height / 2; row++)
			{
				int topLeft = map.S(row);
				int topRight = topLeft + width - 1;
				int bottomLeft = map.S(height - row - 1);
				int bottomRight = bottomLeft + width - 1;
				int middle = topLeft + width / 2;
				double columnStep = 65536.0 / (double)width;
				double columnValue = 0.0;
				while (topLeft < middle)
				{
					pixels[topLeft] = (pixels[topRight] = (pixels[bottomLeft] = (pixels[bottomRight] = (ushort)(rowValue + columnValue + 0.5))));
					topLeft++;
					topRight--;
					bottomLeft++;
					bottomRight--;
					columnValue += columnStep;
				}
				rowValue += rowStep;
			}
			return map;
		}

		private static ImGearDIB CreatePyramidMap(int width, int height)
		{
			if ((width & 1) != 0)
			{
				width++;
			}
			if ((height & 1) != 0)
			{
				height++;
			}
			int[] channelDepths = new int[1] { 16 };
			EP map = (EP)ImGearDIB.M(width, height, new ImGearColorSpace(ImGearColorSpaceIDs.I), channelDepths, true);
			ushort[] pixels = (ushort[])map.A;
			// Steps are doubled so a value climbs from 0 to about 65536 by the middle. Each
			// top-half row, copied to its mirror row, takes the row value inside a band that
			// narrows by width/height per row. Outside the band it takes a column value that rises
			// to the middle and then falls. For a 4×4 map, row 0 is all 0 and row 1 reads 0,
			// 32768, 32768, 32768.
			double rowStep = 65536.0 / (double)height * 2.0;
			double columnStep = 65536.0 / (double)width * 2.0;
			double aspect = (double)width / (double)height;
			double rowValue = 0.0;
			double innerStart = 0.0;
			double innerEnd = (double)height * aspect;
			for (int row = 0; row < height / 2; row++)
			{
				int top = map.S(row);
				int bottom = map.S(height - row - 1);
				int end = top + width;
				int middle = top + width / 2;
				double columnValue = 0.0;
				double column = 0.0;
				while (top < end)
				{
					if (column < innerStart || column > innerEnd)
					{
						pixels[top] = (pixels[bottom] = (ushort)(columnValue + 0.5));
					}
					else
					{
						pixels[top] = (pixels[bottom] = (ushort)(rowValue + 0.5));
					}
					if (top < middle)
					{
						columnValue += columnStep;
					}
					else
					{
						columnValue -= columnStep;
					}
					top++;
					bottom++;
					column += 1.0;
				}
				rowValue += rowStep;
				innerStart += aspect;
				innerEnd -= aspect;
			}
			return map;
		}

		private static ImGearDIB CreateFrameMap(int width, int height)
		{
			if ((width & 1) != 0)
			{
				width++;
			}
			if ((height & 1) != 0)
			{
				height++;
			}
			int[] channelDepths = new int[1] { 16 };
			EP map = (EP)ImGearDIB.M(width, height, new ImGearColorSpace(ImGearColorSpaceIDs.I), channelDepths, true);
			ushort[] pixels = (ushort[])map.A;
			int stride = map.P();
			// Up to ten rings, and never more than half the smaller side, are drawn from the edge
			// inward, each ring's four sides set to one level. The outer ring gets border × 3276,
			// and each ring inward gets 3276 less, so border 10 runs from 32760 down to 3276.
			// Pixels inside the innermost ring are not written here.
			int border = Math.Min(10, Math.Min(width / 2, height / 2));
			int level = border * 3276;
			int levelStep = 3276;
			for (int i = 0; i < border; i++)
			{
				int top = map.S(i) + i;
				int bottom = map.S(height - i - 1) + i;
				int end = top + width - 2 * i;
				while (top < end)
				{
					pixels[top] = (pixels[bottom] = (ushort)level);
					top++;
					bottom++;
				}
				top = map.S(i) + i;
				int right = map.S(i) + (width - i - 1);
				end = top + (height - 2 * i) * stride;
				while (top < end)
				{
					pixels[top] = (pixels[right] = (ushort)level);
					top += stride;
					right += stride;
				}
				level -= levelStep;
			}
			return map;
		}

		private static ImGearDIB CreateBlocksMap(int width, int height)
		{
			int[] channelDepths = new int[1] { 16 };
			EP map = (EP)ImGearDIB.M(width, height, new ImGearColorSpace(ImGearColorSpaceIDs.I), channelDepths, true);
			// Marked unsigned, so DisplacementWarp centres these 16-bit samples on 32767.
			map.Signed = false;
			// Unlike the other maps, the size is used as given. The settings are 5×5 rectangular
			// cells with 2-pixel borders at full value 65535, irregularity 20 and opacity 1. They
			// are passed to PKE.B, after which LK.H runs on the map.
			ImGearMosaicCellParams cellParams = new ImGearMosaicCellParams();
			ImGearMosaicBorderParams borderParams = new ImGearMosaicBorderParams();
			cellParams.Width = 5;
			cellParams.Height = 5;
			cellParams.Type = ImGearMosaicType.RECTANGLE;
			borderParams.Width = 2;
			borderParams.Height = 2;
			borderParams.Irregularity = 20;
			borderParams.Color = new ImGearPixel(1, 16);
			borderParams.Color[0] = 65535;
			borderParams.Opacity = 1f;
			PKE.B(map, null, cellParams, borderParams, null, 5.0, 0, 1, null);
			LK.H(map, 3, 0, 1, null);
			return map;
		}
	}
}
