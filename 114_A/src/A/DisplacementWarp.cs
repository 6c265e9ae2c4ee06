/*
 * Shifts source pixels by amounts read from a displacement map. The constructor picks a typed view
 * of the map's samples, builds column and row lookups that tile the map over the source, and folds
 * strength and bit depth into one factor. TG then treats, for each pixel, the map's central
 * difference as a direction and its centred sample as a weight. With no map, UG returns base.FB
 * unwarped.
 */
using System;
using ImageGear.Core;
using EP = A.SK;

namespace A
{
	internal class DisplacementWarp : HJE
	{
		private int mapWidth;

		private int mapHeight;

		private int mapStride;

		private int mapChannels;

		private float factor;

		private int[] columnLookup;

		private int[] rowLookup;

		private byte[] mapBytes;

		private sbyte[] mapSBytes;

		private ushort[] mapUShorts;

		private short[] mapShorts;

		private uint[] mapUInts;

		private int[] mapInts;

		private Array mapData;

		private int bitsPerChannel;

		private bool signed;

		private int zeroLevel;

		public DisplacementWarp(ImGearDIB source, ImGearDIB map, float strength, float scale, int offsetX, int offsetY, float smoothing, bool invert, IImGearRectangle region)
			: base(source, null, smoothing, false, region)
		{
			if (map != null)
			{
				bitsPerChannel = map.BitsPerChannel;
				signed = map.Signed;
				zeroLevel = 0;
				mapData = ((EP)map).A;
				// One typed array is set for each depth and signedness. Unsigned maps get a
				// zeroLevel near mid-range, so a mid sample gives zero weight. Any other depth
				// sets no array, and TG then leaves the weight and both gradients at zero.
				switch (bitsPerChannel)
				{
				case 8:
					if (signed)
					{
						mapSBytes = (sbyte[])mapData;
					}
					else
					{
						mapBytes = (byte[])mapData;
						zeroLevel = 127;
					}
					break;
				case 16:
					if (signed)
					{
						mapShorts = (short[])mapData;
					}
					else
					{
						mapUShorts = (ushort[])mapData;
						zeroLevel = 32767;
					}
					break;
				case 32:
					if (signed)
					{
						mapInts = (int[])mapData;
					}
					else
					{
						mapUInts = (uint[])mapData;
						zeroLevel = int.MaxValue;
					}
					break;
				}
				mapWidth = map.Width;
				mapHeight = map.Height;
				mapStride = ((EP)map).P();
				mapChannels = map.ChannelCount;
				// Strength is divided by 2^(bits-8) here and by 2^bits at the end. A full-range
				// sample times a full-range gradient then comes to about strength × 256 pixels at
				// any depth. An 8-bit map with strength 10 ends with a factor of 10/256 =
				// 0.0390625.
				factor = strength / (float)(1 << map.BitsPerChannel - 8);
				columnLookup = new int[source.Width];
				rowLookup = new int[source.Height];
				int mapX = 0;
				int mapY = 0;
				// mapX ends at the first multiple of mapWidth not below offsetX, or at 0 for a
				// non-positive offset, so mapX - offsetX is never negative before the modulo. With
				// mapWidth 100, offsetX 30 and scale 1, the first source column reads map column
				// 70.
				while (mapX < offsetX)
				{
					mapX += mapWidth;
				}
				while (mapY < offsetY)
				{
					mapY += mapHeight;
				}
				CC = invert;
				int i;
				for (i = 0; i < columnLookup.Length; i++)
				{
					columnLookup[i] = (int)((mapX - offsetX) * scale + 0.5) % mapWidth;
					mapX++;
				}
				i = 0;
				while (i < rowLookup.Length)
				{
					rowLookup[i] = (int)((mapY - offsetY) * scale + 0.5) % mapHeight;
					i++;
					mapY++;
				}
				factor /= 1L << map.BitsPerChannel;
			}
		}

		public override ImGearDIB UG()
		{
			if (mapData == null)
			{
				return base.FB;
			}
			if (base.FB is EP)
			{
				return base.UG();
			}
			return base.VG();
		}

		public override void TG(int row, int[] targetX, int[] targetY)
		{
			// Neighbour rows and columns are clamped to the map edges, so at map row 0 the
			// vertical gradient is row 1 minus row 0.
			int mapRow = rowLookup[row];
			int nextRow = mapRow + 1;
			int previousRow = mapRow - 1;
			if (previousRow < 0)
			{
				previousRow = 0;
			}
			if (nextRow >= mapHeight)
			{
				nextRow = mapHeight - 1;
			}
			int rowOffset = mapRow * mapStride;
			int nextRowOffset = nextRow * mapStride;
			int previousRowOffset = previousRow * mapStride;
			int gradientX = 0;
			int gradientY = 0;
			float weight = 0f;
			int x;
			for (x = this.A; x <= E; x++)
			{
				int mapColumn = columnLookup[x];
				int nextColumn = mapColumn + 1;
				int previousColumn = mapColumn - 1;
				if (previousColumn < 0)
				{
					previousColumn = 0;
				}
				if (nextColumn >= mapWidth)
				{
					nextColumn = mapWidth - 1;
				}
				// Only the first channel of each pixel is read, at the row offset plus mapChannels
				// times the column. For an unsigned 8-bit map with factor 0.0390625, a sample of
				// 200 and a horizontal difference of 20 give 73 × 0.0390625 × 20 ≈ 57.03, so
				// targetX becomes x + 57.
				if (bitsPerChannel == 8)
				{
					if (signed)
					{
						weight = (float)mapSBytes[rowOffset + mapChannels * mapColumn] * factor;
						gradientX = mapSBytes[rowOffset + mapChannels * nextColumn] - mapSBytes[rowOffset + mapChannels * previousColumn];
						gradientY = mapSBytes[nextRowOffset + mapChannels * mapColumn] - mapSBytes[previousRowOffset + mapChannels * mapColumn];
					}
					else
					{
						weight = (float)(mapBytes[rowOffset + mapChannels * mapColumn] - zeroLevel) * factor;
						gradientX = mapBytes[rowOffset + mapChannels * nextColumn] - mapBytes[rowOffset + mapChannels * previousColumn];
						gradientY = mapBytes[nextRowOffset + mapChannels * mapColumn] - mapBytes[previousRowOffset + mapChannels * mapColumn];
					}
				}
				else if (bitsPerChannel == 16)
				{
					if (signed)
					{
						weight = (float)mapShorts[rowOffset + mapChannels * mapColumn] * factor;
						gradientX = mapShorts[rowOffset + mapChannels * nextColumn] - mapShorts[rowOffset + mapChannels * previousColumn];
						gradientY = mapShorts[nextRowOffset + mapChannels * mapColumn] - mapShorts[previousRowOffset + mapChannels * mapColumn];
					}
					else
					{
						weight = (float)(mapUShorts[rowOffset + mapChannels * mapColumn] - zeroLevel) * factor;
						gradientX = mapUShorts[rowOffset + mapChannels * nextColumn] - mapUShorts[rowOffset + mapChannels * previousColumn];
						gradientY = mapUShorts[nextRowOffset + mapChannels * mapColumn] - mapUShorts[previousRowOffset + mapChannels * mapColumn];
					}
				}
				else if (bitsPerChannel == 32)
				{
					if (signed)
					{
						weight = (float)mapInts[rowOffset + mapChannels * mapColumn] * factor;
						gradientX = mapInts[rowOffset + mapChannels * nextColumn] - mapInts[rowOffset + mapChannels * previousColumn];
						gradientY = mapInts[nextRowOffset + mapChannels * mapColumn] - mapInts[previousRowOffset + mapChannels * mapColumn];
					}
					else
					{
						// Widening to long lets samples above int.MaxValue give positive weights.
						weight = (float)((long)mapUInts[rowOffset + mapChannels * mapColumn] - zeroLevel) * factor;
						gradientX = (int)(mapUInts[rowOffset + mapChannels * nextColumn] - mapUInts[rowOffset + mapChannels * previousColumn]);
						gradientY = (int)(mapUInts[nextRowOffset + mapChannels * mapColumn] - mapUInts[previousRowOffset + mapChannels * mapColumn]);
					}
				}
				// Invert reverses the direction by negating both gradients, while the weight keeps
				// its sign.
				if (CC)
				{
					gradientX = -gradientX;
					gradientY = -gradientY;
				}
				// With HC set, each offset passes through EC then DC for x, or GC then FC for y.
				// Otherwise it is added directly and the sum is truncated toward zero.
				if (HC)
				{
					double value = EC.G(gradientX * weight, x);
					targetX[x] = (int)DC.G(value, 0) + x;
					value = GC.G(gradientY * weight, x);
					targetY[x] = (int)FC.G(value, 0) + row;
				}
				else
				{
					targetX[x] = (int)((float)x + (float)gradientX * weight);
					targetY[x] = (int)((float)row + (float)gradientY * weight);
				}
			}
		}

		public static ImGearDIB Apply(ImGearDIB source, ImGearDIB map, float strength, float scale, int offsetX, int offsetY, float smoothing, bool invert, IImGearRectangle region)
		{
			DisplacementWarp warp = new DisplacementWarp(source, map, strength, scale, offsetX, offsetY, smoothing, invert, region);
			if (source is EP)
			{
				return warp.UG();
			}
			return warp.VG();
		}
	}
}
