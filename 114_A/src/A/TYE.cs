/*
 * Displaces pixels by a pattern image. Each output pixel reads the pattern at a tiled, scaled
 * position, uses the centred pattern value as strength and the central differences to its
 * neighbours as direction, and writes source coordinates of position plus difference times
 * strength. The constructor picks a typed array by bit depth and signedness, fixes bias and scale,
 * and precomputes column and row maps into the pattern. CH then fills one row of sourceX and
 * sourceY per call. A null pattern makes DH return Z untouched.
 */
using System;

using ImageGear.Core;

namespace A
{
	/* NO LOC */
	internal class TYE : GYE
	{
		private int patternWidth;
		private int patternHeight;
		private int patternStride;
		private int channelCount;
		private float scale;
		private int[ ] columnMap;
		private int[ ] rowMap;
		private byte[ ] bytes;
		private sbyte[ ] signedBytes;
		private ushort[ ] words;
		private short[ ] signedWords;
		private uint[ ] dwords;
		private int[ ] signedDwords;
		private System.Array pixels;
		private int bitsPerChannel;
		private bool isSigned;
		private int bias;

		public TYE(
			ImGearDIB image, 
			ImGearDIB pattern, 
			float amplitude, 
			float patternScale, 
			int offsetX, 
			int offsetY, 
			float smoothing, 
			bool invert, 
			IImGearRectangle roi
			) : base(image, null, smoothing, false, roi)
		{
			// With no pattern, pixels stays null, and DH checks for that.
			if (pattern == null)
				return;

			bitsPerChannel = pattern.BitsPerChannel;
			isSigned = pattern.Signed;
			// Unsigned data is centred by subtracting the bias in CH, so an 8-bit 255 becomes 128
			// and 0 becomes -127; signed data is used as it is.
			bias = 0;
			pixels = ((SK)pattern).A;
			switch (bitsPerChannel)
			{
				case 8:
					if (isSigned)
						signedBytes = (sbyte[ ])pixels;
					else
					{
						bytes = (byte[ ])pixels;
						bias = 0x7F;
					}
					break;
				case 16:
					if (isSigned)
						signedWords = (short[ ])pixels;
					else
					{
						words = (ushort[ ])pixels;
						bias = 0x7FFF;
					}
					break;
				case 32:
					if (isSigned)
						signedDwords = (int[ ])pixels;
					else
					{
						dwords = (uint[ ])pixels;
						bias = int.MaxValue;
					}
					break;
			}

			patternWidth = pattern.Width;
			patternHeight = pattern.Height;
			patternStride = ((SK)pattern).P();
			channelCount = pattern.ChannelCount;
			// With the division at the end of the constructor, scale becomes amplitude /
			// 2^(2·bits−8). A value and a difference each span about 2^bits, so their product
			// gives the same displacement range at any depth. At 8 bits, amplitude 1, a centred
			// 128 and a difference of 255 give 127.5.
			scale = amplitude / (1 << (pattern.BitsPerChannel - 8));
			columnMap = new int[image.Width];
			rowMap = new int[image.Height];

			int column = 0;
			int row = 0;
			// Starts at the first multiple of the pattern size at or past the offset, so column -
			// offsetX begins non-negative. With width 10 and offsetX 15, column starts at 20 and
			// image column 0 maps to pattern column 5.
			while (column < offsetX)
				column += patternWidth;
			while (row < offsetY)
				row += patternHeight;
			UE = invert;

			int index;
			for (index = 0; index < columnMap.Length; ++index, ++column)
				columnMap[index] = (int)(((column - offsetX) * patternScale) + 0.5) % patternWidth;
			for (index = 0; index < rowMap.Length; ++index, ++row)
				rowMap[index] = (int)(((row - offsetY) * patternScale) + 0.5) % patternHeight;
			scale /= 1L << pattern.BitsPerChannel;
		}

		public override ImGearDIB DH()
		{
			if (pixels == null)
				return Z;
			if (Z is SK)
				return base.DH();
			return base.EH();
		}

		public override void CH(int row, int[ ] sourceX, int[ ] sourceY)
		{
			int patternRow = rowMap[row];
			// Neighbour rows are clamped to the pattern, so at the top and bottom edges the
			// difference spans one row instead of two.
			int nextRow = patternRow + 1;
			int previousRow = patternRow - 1;
			if (previousRow < 0)
				previousRow = 0;
			if (nextRow >= patternHeight)
				nextRow = patternHeight - 1;

			// Offsets are in array elements, since they are added straight to array indexes. Each
			// pixel is channelCount elements wide, and only its first element is read.
			int rowStart = (patternRow * patternStride);
			int nextRowStart = (nextRow * patternStride);
			int previousRowStart = (previousRow * patternStride);

			int x, dx = 0, dy = 0;
			float strength = 0;

			for (x = this.A; x <= this.E; ++x)
			{
				int patternColumn = columnMap[x];
				int nextColumn = patternColumn + 1;
				int previousColumn = patternColumn - 1;
				if (previousColumn < 0)
					previousColumn = 0;
				if (nextColumn >= patternWidth)
					nextColumn = patternWidth - 1;

				if (bitsPerChannel == 8)
				{
					if (isSigned)
					{
						strength = signedBytes[rowStart + channelCount * patternColumn] * scale;
						dx = signedBytes[rowStart + channelCount * nextColumn] - signedBytes[rowStart + channelCount * previousColumn];
						dy = signedBytes[nextRowStart + channelCount * patternColumn] - signedBytes[previousRowStart + channelCount * patternColumn];
					}
					else
					{
						strength = (bytes[rowStart + channelCount * patternColumn] - bias) * scale;
						dx = bytes[rowStart + channelCount * nextColumn] - bytes[rowStart + channelCount * previousColumn];
						dy = bytes[nextRowStart + channelCount * patternColumn] - bytes[previousRowStart + channelCount * patternColumn];
					}
				}
				else if (bitsPerChannel == 16)
				{
					if (isSigned)
					{
						strength = signedWords[rowStart + channelCount * patternColumn] * scale;
						dx = signedWords[rowStart + channelCount * nextColumn] - signedWords[rowStart + channelCount * previousColumn];
						dy = signedWords[nextRowStart + channelCount * patternColumn] - signedWords[previousRowStart + channelCount * patternColumn];
					}
					else
					{
						strength = (words[rowStart + channelCount * patternColumn] - bias) * scale;
						dx = words[rowStart + channelCount * nextColumn] - words[rowStart + channelCount * previousColumn];
						dy = words[nextRowStart + channelCount * patternColumn] - words[previousRowStart + channelCount * patternColumn];
					}
				}
				else if (bitsPerChannel == 32)
				{
					if (isSigned)
					{
						strength = signedDwords[rowStart + channelCount * patternColumn] * scale;
						dx = signedDwords[rowStart + channelCount * nextColumn] - signedDwords[rowStart + channelCount * previousColumn];
						dy = signedDwords[nextRowStart + channelCount * patternColumn] - signedDwords[previousRowStart + channelCount * patternColumn];
					}
					else
					{
						strength = (dwords[rowStart + channelCount * patternColumn] - bias) * scale;
						// The uint subtraction wraps and the int cast restores the sign: 5 minus 7
						// gives 4294967294, read as -2. The strength line above subtracts an int
						// from a uint, which C# computes as long, so values below the bias go
						// negative.
						dx = (int)(dwords[rowStart + channelCount * nextColumn] - dwords[rowStart + channelCount * previousColumn]);
						dy = (int)(dwords[nextRowStart + channelCount * patternColumn] - dwords[previousRowStart + channelCount * patternColumn]);
					}
				}

				// Inverting flips the direction of the displacement but not its strength.
				if (UE)
				{
					dx = -dx;
					dy = -dy;
				}

				// With ZE set, each axis offset passes through two G calls, the first indexed by
				// column and the second by 0. Otherwise the raw offset is added and truncated
				// toward zero, so x 10 with offset 1.5 gives 11.
				if (ZE)
				{
					double filtered = WE.G(dx * strength, x);
					sourceX[x] = (int)VE.G(filtered, 0) + x;
					filtered = YE.G(dy * strength, x);
					sourceY[x] = (int)XE.G(filtered, 0) + row;
				}
				else
				{
					sourceX[x] = (int)(x + (dx * strength));
					sourceY[x] = (int)(row + (dy * strength));
				}
			}
		}

		public static ImGearDIB SJ(
			ImGearDIB image, 
			ImGearDIB pattern, 
			float amplitude, 
			float patternScale, 
			int offsetX, 
			int offsetY, 
			float smoothing, 
			bool invert, 
			IImGearRectangle roi
			)
		{
			TYE filter = new TYE(image, pattern, amplitude, patternScale, offsetX, offsetY, smoothing, invert, roi);
			// An SK image goes through the DH override; any other goes straight to EH.
			if (image is SK)
				return filter.DH();
			return filter.EH();
		}
	}
}
