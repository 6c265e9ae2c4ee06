#pragma warning disable 1591

using System;
using ImageGear.Core;

namespace A
{
	/// <summary>
	/// Contains the high quality resampling algorithm.
	/// </summary>
	internal class CZ
	{
		/// <summary>
		/// A is the quality percent used when the constructor is given zero or less.
		/// </summary>
		public const int A = 50;
		public const int B = 256;
		public const int C = 1;
		public const int D = 4;
		public const int E = 2;
		public const int F = 8;

		// Source dib
		private SK sourceDib;
		// Interpreter of the source lines
		private BZ converter;
		// Value of one full weight
		private uint weightUnit;

		// The matrix that defines which part of the DIB goes into the app buffer.
		private int destinationTop;
		private int destinationHeight;
		private int destinationLeft;
		private int destinationWidth;

		// Size of the source part
		private int sourceWidth;
		private int sourceHeight;
		// Size of the virtual view
		private int viewWidth;
		private int viewHeight;

		// Buffer for one source line
		private byte[] lineBuffer;
		// Weights of the source lines for one destination line
		private int[] verticalWeights;
		// Number of source lines per one destination line
		private double verticalRatio;
		// Maximum number of lines that can intersect one destination line
		private int maxVerticalWeights;
		// Weights of the source pixels for all destination pixels
		private int[] horizontalWeights;
		// Pointer
		private PP weightPointer;
		// Number of source pixels per one destination pixel
		private double horizontalRatio;
		// Divisor normalizing the sum of the weights
		private int weightDivisor;
		// Value added for rounding before the division
		private int rounding;
		// Maximum number of values that can intersect one destination pixel
		private int maxHorizontalWeights;
		// Positions of the used source lines
		private int[] sourceLineOffsets;
		// The number of how many times the source line was repeated for vertical
		// magnification
		private int[] lineRepeatCounts;
		// Source x positions and counts of source pixels for every destination pixel
		private ImGearPoint[] pixelSpans;
		private ImGearRectangle sourceRectangle;
		private ImGearRectangle virtualViewRectangle;
		private ImGearRectangle destinationRectangle;
		// App dib x positions
		private int[] xPositions;
		// Source y positions
		private int[] yPositions;
		// Adjustment of quality
		private int qualityPercent;

		/// <summary>
		/// Constructor for the class.
		/// </summary>
		/// <param name="sourceDIB">The source</param>
		/// <param name="source">The part of the source that is transformed</param>
		/// <param name="virtualViewDestination">The destination that represents the virtual scrollable view where the source is transformed according 
		/// to the input parameters.</param>
		/// <param name="destination">The destination to be painted into.</param>
		/// <param name="quality">Percentage of the source lines used for one destination line; zero or less selects the default</param>
		/// <param name="lut">Lut to apply. This may be null and it doesn't disable other transformations</param>
		/// <param name="intent">ColorProfile to apply. This may be null and it doesn't disable other transformations</param>
		public CZ(ImGearDIB sourceDIB, ImGearRectangle source, ImGearRectangle virtualViewDestination, ImGearRectangle destination, int quality, ImGearLUT lut, ImGearColorProfile intent)
		{
			// Weights are fixed-point with 256 standing for one full source pixel or line, so a
			// pixel covered by half gets 128.
			weightUnit = 256;

			// Source dib
			this.sourceDib = (SK) sourceDIB;
			// This doesn't change, just an initialization
			this.converter = new BZ();
			this.converter.L(this.sourceDib, lut, intent);

			sourceRectangle = new ImGearRectangle(source);
			virtualViewRectangle = new ImGearRectangle(virtualViewDestination);
			destinationRectangle = new ImGearRectangle(destination);
			qualityPercent = quality;
			// Quality is kept in 1..100: zero or less becomes A, and anything above 100 becomes
			// 100. The cap keeps the number of sampled lines in RB, SB and TB from exceeding the
			// lines available.
			if (qualityPercent <= 0)
				qualityPercent = CZ.A;
			if (qualityPercent > 100)
				qualityPercent = 100;

			// This always holds, just working with different parts of the source
			xPositions = EI.BB(virtualViewDestination.Width, source.Width);
			yPositions = EI.BB(virtualViewDestination.Height, source.Height);

			// Source
			sourceWidth = sourceRectangle.Width;
			sourceHeight = sourceRectangle.Height;

			// Destination
			viewWidth = virtualViewRectangle.Width;
			viewHeight = virtualViewRectangle.Height;

			// Setting the ratios
			verticalRatio = (double) sourceHeight / (double) viewHeight;
			maxVerticalWeights = (int) (verticalRatio + 1 + 1);
			horizontalRatio = (double) sourceWidth / (double) viewWidth;

			// weightDivisor below is derived from weightUnit, so the unit is reset before it.
			NB();

			// This is the total weight one destination pixel collects. Vertical weights carry the
			// 256 unit and inner horizontal pixels count as 1, so ratios of 2.5 and 2.5 give 1600.
			weightDivisor = (int) (horizontalRatio * verticalRatio * weightUnit);

			// When N(0) is below 3, rounding is set to half the divisor; the final division
			// adds its own half. SB and TB also use a nonzero rounding to choose multiplying edge
			// sums before dividing them.
			if (this.converter.N(0) < 3)
				rounding = weightDivisor / 2;
			else
				rounding = 0;

			// Same bound as maxVerticalWeights, applied to each destination column.
			maxHorizontalWeights = (int) (horizontalRatio + 1 + 1);

			int i;
			// Length of a buffer for one src line
			int lineLength = LB();
			// Setting the buffer for the src line
			lineBuffer = new byte[lineLength];

			// Setting arrays of ints
			verticalWeights = new int[maxVerticalWeights];

			// The starting position for y
			destinationTop = destinationRectangle.Top;
			// Height that contains skip lines
			destinationHeight = destinationRectangle.Height;
			// The starting position for x
			destinationLeft = destinationRectangle.Left;
			// Width that contains skip pixels
			destinationWidth = destinationRectangle.Width;

			// Setting the weights arrays
			horizontalWeights = new int[maxHorizontalWeights * destinationWidth];

			// Setting the skip pixel destination
			pixelSpans = new ImGearPoint[destinationWidth];

			// Setting all values to zero
			for (i = 0; i < horizontalWeights.Length; i++)
				horizontalWeights[i] = 0;
			for (i = 0; i < pixelSpans.Length; i++)
				pixelSpans[i].X = pixelSpans[i].Y = 0;

			//Pointer heading to the first element in array - memory manupulation
			weightPointer = PP.P(horizontalWeights, 0);

			// Filling the arrays already 
			for (i = 0; i < destinationWidth; i++)
			{
				int j;
				int startX = 0;
				int endX = 0;
				int pixelCount = 0;
				// The factor that weight is multiplied by
				double mulFactor = 0;

				//Weights of this destination pixel
				weightPointer.D = maxHorizontalWeights * i;

				//Setting full weights
				for (j = 0; j < maxHorizontalWeights; j++)
					weightPointer.L(j, (int) weightUnit);

				//Calculating left position for first pixel
				mulFactor = i * horizontalRatio - (int) (i * horizontalRatio);
				// Calculating where destinations intersect the src line
				if (mulFactor == 0)
					mulFactor = 1;
				else
					mulFactor = 1 - mulFactor;
				weightPointer.L(0, (int) (mulFactor * weightUnit));

				//Calculating the Start X for this pixel
				startX = (int) (i * horizontalRatio);

				//Calculating the End X for this pixel
				if ((i + 1) * horizontalRatio - (int) ((i + 1) * horizontalRatio) > 0.00001)
					endX = ((int) ((i + 1) * horizontalRatio) + 1);
				else
					endX = ((int) ((i + 1) * horizontalRatio));

				// The last destination pixel can reach past the source part; the clamp keeps the
				// span inside it.
				if (endX > sourceWidth)
					endX = sourceWidth;

				//Calculating the integral ratio
				pixelCount = endX - startX;

				//Calculating right position for last pixel
				if ((i + 1) * horizontalRatio - (int) ((i + 1) * horizontalRatio) > 0.00001)
					mulFactor = (i + 1) * horizontalRatio - (int) ((i + 1) * horizontalRatio);
				else
					mulFactor = 1;

				// With pixelCount 1 this writes the same slot as the first weight, so only the end
				// fraction remains.
				weightPointer.L(pixelCount - 1,
					(int) (mulFactor * weightUnit));

				// X is an absolute source column, offset by the source part and by xPositions at
				// the first destination column. RB, SB and TB multiply it by the channel count to
				// index the line sums.
				pixelSpans[i].X = sourceRectangle.Left + startX + xPositions[destinationLeft];
				pixelSpans[i].Y = pixelCount;

				// Any pixels are left inside
				if (pixelCount < maxHorizontalWeights)
					weightPointer.L(pixelCount, 0);
			}

		}

		public int KB()
		{
			int length = converter.S();
			return length;
		}

		/// <summary>
		/// Get the length of the buffer.
		/// </summary>
		/// <returns>The length of the buffer for the line.</returns>
		public int LB()
		{
			// The length is S() times 8 over the sample size, the same for palette and non-palette
			// sources. For example, S() of 300 with 4-byte samples gives 600.
			int lineLength = converter.S();

			int divisor = 0;
			int multiplier = 0;

			// Source is not a palette image
			if (!converter.Q())
			{
				int sampleSize = converter.R();

				switch (sampleSize)
				{
					case 1: // 1 byte
						divisor = 1;
						multiplier = 8;
						break;
					case 2: // 2 bytes
						divisor = 2;
						multiplier = 8;
						break;
					case 4: // 4 bytes
						divisor = 4;
						multiplier = 8;
						break;
				}
			}
			else // Source is a palette image
			{
				switch (converter.R())
				{
					case 1: // 1 byte
						divisor = 1;
						multiplier = 8;
						break;
					case 2: // 2 bytes
						divisor = 2;
						multiplier = 8;
						break;
					case 4: // 4 bytes
						divisor = 4;
						multiplier = 8;
						break;
				}
			}
			return (lineLength * multiplier / divisor);
		}

		public BZ MB()
		{
			BZ result = converter;
			return result;
		}

		/// <summary>
		/// Resets the value of one full weight.
		/// </summary>
		public void NB()
		{
			// Setting one weight
			weightUnit = 256;
		}

		/// <summary>
		/// Gets the color space of the image produced from the given DIB.
		/// </summary>
		/// <param name="dib">The source DIB.</param>
		/// <returns>Gray or RGB color space.</returns>
		public static ImGearColorSpace OB(ImGearDIB dib)
		{
			// Output is gray for WY, for gray without alpha, and for indexed images of at most 8
			// bits whose palette is null or passes EL.E or EL.F. Everything else becomes RGB. PB
			// must make the same choice so the channel count matches.
			ImGearColorSpaceIDs targetColorSpace = ImGearColorSpaceIDs.NONE;
			if (dib is WY)
				targetColorSpace = ImGearColorSpaceIDs.Gy;
			else
			{
				// Masking keeps only the color-model bits, so other flags in the value cannot make
				// a case miss.
				switch (dib.ColorSpace.Value & ImGearColorSpaceIDs.ColorMask)
				{
					case ImGearColorSpaceIDs.Gy:
						if (dib.ColorSpace.ContainsAlpha)
							targetColorSpace = ImGearColorSpaceIDs.RGB;
						else
							targetColorSpace = ImGearColorSpaceIDs.Gy;
						break;
					case ImGearColorSpaceIDs.I:
						if (dib.ChannelDepths[0] <= 8)
						{
							if ((dib.Palette == null) || (EL.E(dib.Palette)) ||
								(EL.F(dib.Palette)))
							{
								targetColorSpace = ImGearColorSpaceIDs.Gy;
								// Leaves the switch, so the RGB assignment after the if is
								// skipped.
								break;
							}
						}
						targetColorSpace = ImGearColorSpaceIDs.RGB;
						break;
					default:
						targetColorSpace = ImGearColorSpaceIDs.RGB;
						break;
				}
			}

			return new ImGearColorSpace(targetColorSpace);
		}

		/// <summary>
		/// Returns channel depths for given DIB
		/// </summary>
		/// <param name="dib">The source DIB.</param>
		/// <returns>Depth of every target channel.</returns>
		public static int[] PB(ImGearDIB dib)
		{
			// Gray keeps channel depths above 8 bits, and every other result uses 8 bits per
			// channel. Channel counts are 1 for gray and 3 for RGB, matching OB.
			int targetBitsPerPixel = 0;
			int targetChannelCount = 0;

			if (dib is WY)
			{
				targetBitsPerPixel = 8;
				targetChannelCount = 1;
			}
			else
			{
				switch (dib.ColorSpace.Value & ImGearColorSpaceIDs.ColorMask)
				{
					case ImGearColorSpaceIDs.Gy:
						if (dib.ColorSpace.ContainsAlpha)
							targetChannelCount = 3;
						else
							targetChannelCount = 1;

						if (dib.ChannelDepths[0] > 8)
							targetBitsPerPixel = dib.ChannelDepths[0];
						else
							targetBitsPerPixel = 8;
						break;
					case ImGearColorSpaceIDs.I:
						targetBitsPerPixel = 8;
						if (dib.ChannelDepths[0] <= 8)
						{
							if ((dib.Palette == null) || (EL.E(dib.Palette)) ||
								(EL.F(dib.Palette)))
							{
								targetChannelCount = 1;
								break;
							}
						}
						targetChannelCount = 3;
						break;
					default:
						targetBitsPerPixel = 8;
						targetChannelCount = 3;
						break;
				}
			}
			int[] depths = new int[targetChannelCount];
			for (int i = 0; i < depths.Length; i++)

				depths[i] = targetBitsPerPixel;
			return depths;
		}

		/// <summary>
		/// Selects the proper function for interpretation
		/// </summary>
		/// <param name="destination">ImGear array reference of the destination</param>
		/// <param name="offsetX">Starting x offset (destination is not the ClipRectangle)</param>
		/// <param name="offsetY">Starting y offset (destination is not the ClipRectangle)</param>
		public void QB(ImGearArrayRef destination, int offsetX, int offsetY)
		{
			// Palette sources are resampled only when converter.E is set. Those sources, and
			// sample sizes other than 1, 2 and 4, leave the destination unchanged.
			if (converter.Q() == false || converter.E)
			{
				int sampleSize = converter.R();

				switch (sampleSize)
				{
					case 1:
						RB(destination, offsetX, offsetY);
						break;
					case 2:
						SB(destination, offsetX, offsetY);
						break;
					case 4:
						TB(destination, offsetX, offsetY);
						break;
				}
			}
		}

		/// <summary>
		/// Interprets a line of an image with 8 bit channels
		/// </summary>
		/// <param name="destination">ImGear array reference of the destination</param>
		/// <param name="offsetX">The starting xoffset</param>
		/// <param name="offsetY">The starting yoffset</param>
		public void RB(ImGearArrayRef destination, int offsetX, int offsetY)
		{
			int row;
			int x;
			int channels = converter.O();
			row = offsetY;

			bool isPalette = converter.Q();
			// One accumulator per value of the converted line. Each holds the vertically weighted
			// sum over the source lines of this row.
			ulong[] sums = new ulong[KB()];

			// Check whether it is in the right area
			if (row >= 0 && row < destinationHeight)
			{
				int firstLine, endLine;
				int lineCount;
				double fraction;
				int i;

				// Reset on each call because the previous row overwrote the edge weights.
				for (i = 0; i < maxVerticalWeights; i++) verticalWeights[i] = (int)weightUnit;

				fraction = row * verticalRatio - (int)(row * verticalRatio);
				if (fraction == 0) fraction = 1; else fraction = 1 - fraction;
				verticalWeights[0] = (int)(fraction * weightUnit);

				firstLine = (int)(row * verticalRatio);
				if ((row + 1) * verticalRatio - (int)((row + 1) * verticalRatio) > 0) endLine = (int)((row + 1) * verticalRatio) + 1;
				else endLine = (int)((row + 1) * verticalRatio);

				if (endLine > sourceHeight) endLine = sourceHeight;

				lineCount = endLine - firstLine;

				if ((row + 1) * verticalRatio - (int)((row + 1) * verticalRatio) > 0)
					fraction = (row + 1) * verticalRatio - (int)((row + 1) * verticalRatio);
				else fraction = 1;
				// With lineCount 1 this overwrites the first weight.
				verticalWeights[lineCount - 1] = (int)(fraction * weightUnit);

				BN.O(sums, 0UL);

				int valueCount;
				valueCount = channels * converter.T();

				// Setting the width of the scaled line
				int skip;
				int sampleCount;
				int number;
				int usedLines;

				// Origin
				skip = 0;

				// Destination
				number = lineCount;

				// Partly covered first and last lines are always read with their exact weights.
				// Only the full-weight lines between them, counted by number, are thinned by
				// quality. number is -1 when a single line is partial at both ends.
				if (verticalWeights[0] != weightUnit) { skip = 1; number--; }
				if (verticalWeights[lineCount - 1] != weightUnit) { number--; }

				usedLines = 0;

				// Settings the skip lines
				sourceLineOffsets = new int[lineCount];
				lineRepeatCounts = new int[lineCount];
				for (i = 0; i < lineRepeatCounts.Length; i++) lineRepeatCounts[i] = 1;
				int firstRepeated = 0;

				if (skip > 0) sourceLineOffsets[usedLines++] = 0;
				// When number is -1, skip equals lineCount, so the single line is not stored
				// twice.
				if (skip + Math.Max(0, number) < lineCount) sourceLineOffsets[usedLines++] = lineCount - 1;

				// Calculating which source position goes to destination position.
				if (number > 0)
				{
					firstRepeated = usedLines;
					// how many source lines are sampled
					sampleCount = (int)(number * qualityPercent / 100.0 + 0.5);
					if (sampleCount == 0)
						sampleCount = 1;

					int step;
					int toRepeat;

					// vertical magnification
					step = (int)((double)number / (double)sampleCount + 0.5);
					if (step == 0) step = 1;

					// How many destination pixels will be filled
					toRepeat = number / step;
					for (i = 0; i < toRepeat; i++)
					{
						sourceLineOffsets[firstRepeated + i] = skip + i * step;
						lineRepeatCounts[firstRepeated + i] = step;
					}
					// Leftover lines go to the last sample, so the repeat counts always add up to
					// number and the total weight still matches weightDivisor. toRepeat is at
					// least 1 because step never exceeds number, so i - 1 is a valid index.
					lineRepeatCounts[firstRepeated + (i - 1)] += number - toRepeat * step;

					usedLines += toRepeat;
				}
				else usedLines = lineCount;

				// This loops though all the used lines, including the skipped first and last lines
				for (i = 0; i < usedLines; i++)
				{
					//Calculating where the y position goes
					int sourceY = sourceRectangle.Top + yPositions[destinationTop] + firstLine + sourceLineOffsets[i];

					// Clamps to the last row of the converter's image so the final rows cannot
					// read past it.
					if (sourceY >= converter.A.Height) sourceY = converter.A.Height - 1;

					//Pointer pointing to the correct source line
					PP line = PP.P(converter.U(sourceY));
					// A sampled line stands in for the lines it skips, so its weight is multiplied
					// by its repeat count.
					ulong weight = (ulong)(verticalWeights[sourceLineOffsets[i]] * lineRepeatCounts[i]);

					// Calculating and setting the actual results
					for (int v = 0; v < valueCount; v++)
					{
						sums[v] += line.O(v, (byte)0) * weight;
					}
				}

				// Setting destination array
				PP target = PP.P(destination);

				ulong[] edgeSums, innerSums;
				edgeSums = new ulong[channels];
				innerSums = new ulong[channels];

				ImGearPoint[] spans = pixelSpans;
				int[] weights = horizontalWeights;
				weightPointer = PP.P(weights, 0);

				// filling all positions
				for (x = 0; x < destinationWidth; x++)
				{

					// Start of the weights
					int position;
					int start;
					int channel;

					// Setting zero values
					for (i = 0; i < edgeSums.Length; i++)
					{
						edgeSums[i] = 0;
						innerSums[i] = 0;
					}
					// At a ratio of exactly 1, each destination pixel takes one source pixel with
					// no edge fractions.
					if (horizontalRatio == 1)
					{
						position = 0;

						start = (spans[x].X + position) * channels;

						channel = 0;
						for (; channel < channels; channel++)
							innerSums[channel] += sums[start + channel];

					}
					else
					{
						//First weight pointing to the right area
						weightPointer.D = maxHorizontalWeights * x;

						// Filling the middle weights
						for (position = 1; position < spans[x].Y - 1; position++)
						{

							// Interior pixels get full horizontal weight, counted as 1.
							start = (spans[x].X + position) * channels;

							channel = 0;
							for (; channel < channels; channel++)
								innerSums[channel] += sums[start + channel];
						}

						// Filling the first pixel
						position = 0;

						start = (spans[x].X + position) * channels;

						channel = 0;
						// Edge pixels are scaled by weight / weightUnit; multiplying first keeps
						// the precision of the fraction.
						for (; channel < channels; channel++)
							edgeSums[channel] += (sums[start + channel] * (ulong)weightPointer.K(position)) / weightUnit;


						// Filling the last pixel
						position = spans[x].Y - 1;

						start = (spans[x].X + position) * channels;

						channel = 0;
						for (; channel < channels; channel++)
							edgeSums[channel] += (sums[start + channel] * (ulong)weightPointer.K(position)) / weightUnit;

					}
					// Combining the first and last pixels in edgeSums[] with the middle pixels in innerSums[]
					channel = 0;
					for (; channel < channels; channel++)
					{
						// Half the divisor rounds to nearest.
						ulong half = (ulong)(weightDivisor >> 1);
						ulong value = (edgeSums[channel] + innerSums[channel] + half) / (ulong)weightDivisor;

						// The truncated byte is written first and replaced by 255 when the value
						// overflowed. Palette indexes keep the truncated byte.
						target.F(channel, (byte)value);

						if (!isPalette && value > 255)
							target.F(channel, (byte)255);
					}

					// Output is packed, with channels values per destination pixel.
					target.D += channels;
				}
			}
		}

		/// <summary>
		/// Interprets a line of an image with 16 bit channels
		/// </summary>
		/// <param name="destination">ImGear array reference of the destination</param>
		/// <param name="offsetX">The starting xoffset</param>
		/// <param name="offsetY">The starting yoffset</param>
		public void SB(ImGearArrayRef destination, int offsetX, int offsetY)
		{
			// Same steps as RB for 16-bit values; only the edge scaling and the clamp differ.
			int row;
			int x;
			int channels = converter.O();
			row = offsetY;

			bool isPalette = converter.Q();
			ulong[] sums = new ulong[KB()];

			// Check whether it is in the right area
			if (row >= 0 && row < destinationHeight)
			{
				int firstLine, endLine;
				int lineCount;
				double fraction;
				int i;

				for (i = 0;
					i < maxVerticalWeights;
					i++) verticalWeights[i] = (int)weightUnit;

				fraction = row * verticalRatio - (int)(row * verticalRatio);
				if (fraction == 0) fraction = 1; else fraction = 1 - fraction;
				verticalWeights[0] = (int)(fraction * weightUnit);

				firstLine = (int)(row * verticalRatio);
				if ((row + 1) * verticalRatio - (int)((row + 1) * verticalRatio) > 0) endLine = (int)((row + 1) * verticalRatio) + 1;
				else endLine = (int)((row + 1) * verticalRatio);

				if (endLine > sourceHeight) endLine = sourceHeight;

				lineCount = endLine - firstLine;

				if ((row + 1) * verticalRatio - (int)((row + 1) * verticalRatio) > 0)
					fraction = (row + 1) * verticalRatio - (int)((row + 1) * verticalRatio);
				else fraction = 1;
				verticalWeights[lineCount - 1] = (int)(fraction * weightUnit);

				BN.O(sums, 0UL);

				int valueCount;
				valueCount = channels * converter.T();

				// Setting the width of the scaled line
				int skip;					//! The number of first skipped lines!
				int sampleCount;
				int number;
				int usedLines;

				// Origin
				skip = 0;

				// Destination
				number = lineCount;

				if (verticalWeights[0] != weightUnit) { skip = 1; number--; }		//! If the first and last lines are too small skips them
				if (verticalWeights[lineCount - 1] != weightUnit) { number--; }	//! Number of lines needed for further destination

				usedLines = 0;

				// Settings the skip lines
				sourceLineOffsets = new int[lineCount];
				lineRepeatCounts = new int[lineCount];
				for (i = 0; i < lineRepeatCounts.Length; i++) lineRepeatCounts[i] = 1;
				int firstRepeated = 0;

				if (skip > 0) sourceLineOffsets[usedLines++] = 0;
				if (skip + Math.Max(0, number) < lineCount) sourceLineOffsets[usedLines++] = lineCount - 1;

				// Calculating which source position goes to destination position.
				if (number > 0)
				{
					firstRepeated = usedLines;
					// how many source lines are sampled
					sampleCount = (int)(number * qualityPercent / 100.0 + 0.5);
					if (sampleCount == 0)
						sampleCount = 1;

					int step;
					int toRepeat;

					// vertical magnification
					step = (int)((double)number / (double)sampleCount + 0.5);
					if (step == 0) step = 1;

					// How many destination pixels will be filled
					toRepeat = number / step;
					for (i = 0; i < toRepeat; i++)
					{
						sourceLineOffsets[firstRepeated + i] = skip + i * step;
						lineRepeatCounts[firstRepeated + i] = step;
					}
					lineRepeatCounts[firstRepeated + (i - 1)] += number - toRepeat * step;

					usedLines += toRepeat;
				}
				else usedLines = lineCount;

				// This loops though all the used lines, including the skipped first and last lines
				for (i = 0; i < usedLines; i++)
				{
					//Calculating where the y position goes
					int sourceY = sourceRectangle.Top + yPositions[destinationTop] + firstLine + sourceLineOffsets[i];

					if (sourceY >= converter.A.Height) sourceY = converter.A.Height - 1;

					//Pointer pointing to the correct source line
					PP line = PP.P(converter.U(sourceY));
					ulong weight = (ulong)(verticalWeights[sourceLineOffsets[i]] * lineRepeatCounts[i]);

					// Calculating and setting the actual results
					for (int v = 0; v < valueCount; v++)
					{
						sums[v] += line.O(v, (ushort)0) * weight;
					}
				}

				//Setting destination array
				PP target = PP.P(destination);

				ulong[] edgeSums, innerSums;
				edgeSums = new ulong[channels];
				innerSums = new ulong[channels];

				ImGearPoint[] spans = pixelSpans;
				int[] weights = horizontalWeights;

				// filling all positions
				for (x = 0; x < destinationWidth; x++)
				{

					// Start of the weights
					int position;
					int start;
					int channel;

					// Setting zero values
					for (i = 0; i < edgeSums.Length; i++)
					{
						edgeSums[i] = 0;
						innerSums[i] = 0;
					}

					if (horizontalRatio == 1)
					{
						position = 0;

						start = (spans[x].X + position) * channels;

						channel = 0;
						for (; channel < channels; channel++)
							innerSums[channel] += sums[start + channel];
					}
					else
					{
						//First weight pointing to the right area
						weightPointer = PP.P(weights, maxHorizontalWeights * x);

						// Filling the middle weights
						for (position = 1; position < spans[x].Y - 1; position++)
						{

							start = (spans[x].X + position) * channels;

							channel = 0;
							for (; channel < channels; channel++)
								innerSums[channel] += sums[start + channel];
						}

						// Filling the first and last pixel
						position = 0;

						start = (spans[x].X + position) * channels;

						// With rounding, edge sums are multiplied before dividing by weightUnit.
						// Without it they are divided first, which drops the remainder below
						// weightUnit before the weight is applied.
						if (rounding > 0)
						{
							channel = 0;
							for (; channel < channels; channel++)
								edgeSums[channel] += (sums[start + channel] * (ulong)weightPointer.K(position)) / weightUnit;
						}
						else
						{
							channel = 0;
							for (; channel < channels; channel++)
								edgeSums[channel] += sums[start + channel] / weightUnit * (ulong)weightPointer.K(position);
						}

						position = spans[x].Y - 1;

						start = (spans[x].X + position) * channels;

						if (rounding > 0)
						{
							channel = 0;
							for (; channel < channels; channel++)
								edgeSums[channel] += (sums[start + channel] * (ulong)weightPointer.K(position)) / weightUnit;
						}
						else
						{
							channel = 0;
							for (; channel < channels; channel++)
								edgeSums[channel] += sums[start + channel] / weightUnit * (ulong)weightPointer.K(position);
						}

					}
					// Combining the first and last pixels in edgeSums[] with the middle pixels in innerSums[]
					channel = 0;
					for (; channel < channels; channel++)
					{
						ulong half = (ulong)(weightDivisor >> 1);
						ulong value = (edgeSums[channel] + innerSums[channel] + half) / (ulong)weightDivisor;

						target.F(channel, (ushort)value);

						// Values above 65535 are clamped for non-palette sources; palette values
						// keep the truncated 16 bits.
						if (!isPalette && value > 65535)
							target.F(channel, (ushort)65535);
					}

					target.D += channels;
				}
			}
		}

		/// <summary>
		/// Interprets a line of an image with 32 bit channels
		/// </summary>
		/// <param name="destination">ImGear array reference of the destination</param>
		/// <param name="offsetX">The starting xoffset</param>
		/// <param name="offsetY">The starting yoffset</param>
		public void TB(ImGearArrayRef destination, int offsetX, int offsetY)
		{
			// Same steps as SB for 32-bit values, with the edge weights read through I.
			int row;
			int x;
			int channels = converter.O();
			row = offsetY;

			bool isPalette = converter.Q();
			ulong[] sums = new ulong[KB()];

			// Check whether it is in the right area
			if (row >= 0 && row < destinationHeight)
			{
				int firstLine, endLine;
				int lineCount;
				double fraction;
				int i;

				for (i = 0;
					i < maxVerticalWeights;
					i++) verticalWeights[i] = (int)weightUnit;

				fraction = row * verticalRatio - (int)(row * verticalRatio);
				if (fraction == 0) fraction = 1; else fraction = 1 - fraction;
				verticalWeights[0] = (int)(fraction * weightUnit);

				firstLine = (int)(row * verticalRatio);
				if ((row + 1) * verticalRatio - (int)((row + 1) * verticalRatio) > 0) endLine = (int)((row + 1) * verticalRatio) + 1;
				else endLine = (int)((row + 1) * verticalRatio);

				if (endLine > sourceHeight) endLine = sourceHeight;

				lineCount = endLine - firstLine;

				if ((row + 1) * verticalRatio - (int)((row + 1) * verticalRatio) > 0)
					fraction = (row + 1) * verticalRatio - (int)((row + 1) * verticalRatio);
				else fraction = 1;
				verticalWeights[lineCount - 1] = (int)(fraction * weightUnit);

				BN.O(sums, 0UL);

				int valueCount;
				valueCount = channels * converter.T();

				// Setting the width of the scaled line
				int skip;
				int sampleCount;
				int number;
				int usedLines;

				// Origin
				skip = 0;

				// Destination
				number = lineCount;

				if (verticalWeights[0] != weightUnit) { skip = 1; number--; }
				if (verticalWeights[lineCount - 1] != weightUnit) { number--; }

				usedLines = 0;

				// Settings the skip lines
				sourceLineOffsets = new int[lineCount];
				lineRepeatCounts = new int[lineCount];
				for (i = 0; i < lineRepeatCounts.Length; i++) lineRepeatCounts[i] = 1;
				int firstRepeated = 0;

				if (skip > 0) sourceLineOffsets[usedLines++] = 0;
				if (skip + Math.Max(0, number) < lineCount) sourceLineOffsets[usedLines++] = lineCount - 1;

				// Calculating which source position goes to destination position.
				if (number > 0)
				{
					firstRepeated = usedLines;
					// how many source lines are sampled
					sampleCount = (int)(number * qualityPercent / 100.0 + 0.5);
					if (sampleCount == 0)
						sampleCount = 1;

					int step;
					int toRepeat;

					// vertical magnification
					step = (int)((double)number / (double)sampleCount + 0.5);
					if (step == 0) step = 1;

					// How many destination pixels will be filled
					toRepeat = number / step;
					for (i = 0; i < toRepeat; i++)
					{
						sourceLineOffsets[firstRepeated + i] = skip + i * step;
						lineRepeatCounts[firstRepeated + i] = step;
					}
					lineRepeatCounts[firstRepeated + (i - 1)] += number - toRepeat * step;

					usedLines += toRepeat;
				}
				else usedLines = lineCount;

				// This loops though all the used lines, including the skipped first and last lines
				for (i = 0; i < usedLines; i++)
				{
					//Calculating where the y position goes
					int sourceY = sourceRectangle.Top + yPositions[destinationTop] + firstLine + sourceLineOffsets[i];

					if (sourceY >= converter.A.Height) sourceY = converter.A.Height - 1;

					//Pointer pointing to the correct source line
					PP line = PP.P(converter.U(sourceY));
					ulong weight = (ulong)(verticalWeights[sourceLineOffsets[i]] * lineRepeatCounts[i]);

					// Calculating and setting the actual results
					for (int v = 0; v < valueCount; v++)
					{
						sums[v] += line.O(v, 0u) * weight;
					}
				}

				//Setting destination array
				PP target = PP.P(destination);

				ulong[] edgeSums, innerSums;
				edgeSums = new ulong[channels];
				innerSums = new ulong[channels];

				ImGearPoint[] spans = pixelSpans;
				int[] weights = horizontalWeights;

				// filling all positions
				for (x = 0; x < destinationWidth; x++)
				{

					// Start of the weights
					int position;
					int start;
					int channel;

					// Setting zero values
					for (i = 0; i < edgeSums.Length; i++)
					{
						edgeSums[i] = 0;
						innerSums[i] = 0;
					}

					if (horizontalRatio == 1)
					{
						position = 0;

						start = (spans[x].X + position) * channels;

						channel = 0;
						for (; channel < channels; channel++)
							innerSums[channel] += sums[start + channel];
					}
					else
					{
						//First weight pointing to the right area
						weightPointer = PP.P(weights, maxHorizontalWeights * x);

						// Filling the middle weights
						for (position = 1; position < spans[x].Y - 1; position++)
						{

							start = (spans[x].X + position) * channels;

							channel = 0;
							for (; channel < channels; channel++)
								innerSums[channel] += sums[start + channel];
						}

						// Filling the first and last pixel
						position = 0;

						start = (spans[x].X + position) * channels;

						if (rounding > 0)
						{
							channel = 0;
							for (; channel < channels; channel++)
								edgeSums[channel] += (sums[start + channel] * weightPointer.I(position)) / weightUnit;
						}
						else
						{
							channel = 0;
							for (; channel < channels; channel++)
								edgeSums[channel] += sums[start + channel] / weightUnit * weightPointer.I(position);
						}

						position = spans[x].Y - 1;

						start = (spans[x].X + position) * channels;

						if (rounding > 0)
						{
							channel = 0;
							for (; channel < channels; channel++)
								edgeSums[channel] += (sums[start + channel] * weightPointer.I(position)) / weightUnit;
						}
						else
						{
							channel = 0;
							for (; channel < channels; channel++)
								edgeSums[channel] += sums[start + channel] / weightUnit * weightPointer.I(position);
						}
					}
					// Combining the first and last pixels in edgeSums[] with the middle pixels in innerSums[]
					channel = 0;
					for (; channel < channels; channel++)
					{
						ulong half = (ulong)(weightDivisor >> 1);
						ulong value = (edgeSums[channel] + innerSums[channel] + half) / (ulong)weightDivisor;

						target.F(channel, (uint)value);

						// Non-palette values are clamped at uint.MaxValue.
						if (!isPalette && value > 4294967295)
							target.F(channel, uint.MaxValue);
					}

					target.D += channels;
				}
			}
		}

	}
}
