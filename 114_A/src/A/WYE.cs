/*
 * Produces ripple distortions by choosing a displacement filter from the ripple type. Four types
 * build a 16-bit pattern image of the given size and give it to TYE with patternScale 1 and zero
 * offsets. Triangle and rectangle instead give VYE linear ramps as wave shapes, with the size as
 * periods; the rectangle is rotated by 45 degrees. Each case runs DH for SK images and EH
 * otherwise.
 */
using ImageGear.Core;

using ImageGear.Processing;

namespace A
{
	/* NO LOC */
	internal class WYE
	{
		public WYE()
		{
		}

		public static ImGearDIB A(
			ImGearDIB image,
			float amplitude,
			int width,
			int height,
			ImGearRipplePattern pattern,
			float smoothing,
			bool invert,
			IImGearRectangle roi
			)
		{
			switch (pattern)
			{
				case ImGearRipplePattern.RIPPLE_SINE:
					TYE sine = new TYE(image, WYE.CreateMosaicPattern(width, height), amplitude, 1, 0, 0, smoothing, invert, roi);
					if (image is SK)
						return sine.DH();
					return sine.EH();
				case ImGearRipplePattern.RIPPLE_SAW1:
					TYE saw1 = new TYE(image, WYE.CreatePyramidPattern(width, height), amplitude, 1, 0, 0, smoothing, invert, roi);
					if (image is SK)
						return saw1.DH();
					return saw1.EH();
				case ImGearRipplePattern.RIPPLE_SAW2:
					TYE saw2 = new TYE(image, WYE.CreateSawPattern(width, height), amplitude, 1, 0, 0, smoothing, invert, roi);
					if (image is SK)
						return saw2.DH();
					return saw2.EH();
				case ImGearRipplePattern.RIPPLE_ROUND:
					TYE round = new TYE(image, WYE.CreateFramePattern(width, height), amplitude, 1, 0, 0, smoothing, invert, roi);
					if (image is SK)
						return round.DH();
					return round.EH();
				case ImGearRipplePattern.RIPPLE_TRIANGLE:
				case ImGearRipplePattern.RIPPLE_RECTANGLE:
					// Here invert sets only the ramp direction, because VYE takes no inversion
					// flag.
					float[ ] horizontal = CreateRamp(width, invert);
					float[ ] vertical = CreateRamp(height, invert);
					VYE rops = new VYE(image, null, smoothing, roi);
					rops.TJ(
						amplitude,
						horizontal,
						vertical,
						width,
						0,
						height,
						0,
						(pattern == ImGearRipplePattern.RIPPLE_TRIANGLE) ? 0 : 45
						);
					if (image is SK)
						return rops.DH();
					return rops.EH();
				// Unlisted types return the same image object, not a copy.
				default:
					return image;
			}
		}

		private static float[ ] CreateRamp(int length, bool descending)
		{
			// Creates a linear ramp over [-1, 1]: it starts at 1 and
			// descends when the flag is set, otherwise it starts at -1
			// and ascends.
			float step, value;
			if (descending) /* NO LOC */
			{
				step = -2.0f / length;
				value = 1;
			}
			else
			{
				step = 2.0f / length;
				value = -1;
			}

			float[ ] ramp = new float[length];
			// The ramp stops one step short of the far end: length 4 ascending gives -1, -0.5, 0
			// and 0.5. Length 0 gives an empty array.
			for (int index = 0; index < length; ++index)
			{
				ramp[index] = value;
				value += step;
			}
			return ramp;
		}

		/* NO LOC */
		private static ImGearDIB CreatePyramidPattern(int width, int height)
		{
			// Odd sizes are rounded up, so the four mirrored quadrants meet without a centre row
			// or column.
			if ((width & 0x01) != 0)
				++width;
			if ((height & 0x01) != 0)
				++height;

			int[ ] pf = { 16 };
			SK pattern = (SK)ImGearDIB.M(
				width,
				height,
				new ImGearColorSpace(ImGearColorSpaceIDs.RGB),
				pf,
				true
				);
			ushort[ ] pixels = (ushort[ ])pattern.A;

			double rowStep = 65536.0 / height;
			double rowValue = 0;
			int row;

			// Only the top half is walked. Each write sets four mirrored spots, moving inward from
			// the ends of row and of row height-1-row, so values grow toward the centre.
			for (row = 0; row < height / 2; ++row)
			{
				int left = pattern.S(row);
				int right = left + width - 1;
				int bottomLeft = pattern.S(height - row - 1);
				int bottomRight = bottomLeft + width - 1;
				int middle = left + (width >> 1);

				double columnStep = 65536.0 / width;
				double columnValue = 0;
				while (left < middle)
				{
					// The sum stays below 65536. For 4×4 both steps are 16384, giving 0 and 16384
					// on row 0 and 16384 and 32768 on row 1.
					pixels[left] = pixels[right] = pixels[bottomLeft] = pixels[bottomRight] = (ushort)(rowValue + columnValue + 0.5);
					++left;
					--right;
					++bottomLeft;
					--bottomRight;
					columnValue += columnStep;
				}
				rowValue += rowStep;
			}

			return pattern;
		}

		/* NO LOC */
		private static ImGearDIB CreateSawPattern(int width, int height)
		{
			if ((width & 0x01) != 0)
				++width;
			if ((height & 0x01) != 0)
				++height;

			int[ ] pf = { 16 };
			SK pattern = (SK)ImGearDIB.M(
				width,
				height,
				new ImGearColorSpace(ImGearColorSpaceIDs.RGB),
				pf,
				true //useInternalBuffers
				);
			ushort[ ] pixels = (ushort[ ])pattern.A;

			// Steps are doubled because each ramp covers only half the pattern.
			double rowStep = 65536.0 / height * 2;
			double columnStep = 65536.0 / width * 2;
			double aspect = (double)width / (double)height;
			double rowValue = 0;
			double low = 0;
			// low and high start at 0 and the full width and close in by aspect each row. Row r
			// takes the row ramp between them and the column ramp outside them. For 4×4, row 1 has
			// low 1 and high 3, so only column 0 is outside.
			double high = height * aspect;

			for (int row = 0; row < height / 2; ++row)
			{
				int top = pattern.S(row);
				int bottom = pattern.S(height - row - 1);
				int end = top + width;
				int middle = top + (width >> 1);

				double columnValue = 0;
				double column = 0;

				while (top < end)
				{
					if (column < low || column > high)
						pixels[top] = pixels[bottom] = (ushort)(columnValue + 0.5);
					else
						pixels[top] = pixels[bottom] = (ushort)(rowValue + 0.5);
					// columnValue rises up to the middle column and falls after it.
					if (top < middle)
						columnValue += columnStep;
					else
						columnValue -= columnStep;
					++top;
					++bottom;
					++column;
				}
				rowValue += rowStep;
				low += aspect;
				high -= aspect;
			}

			return pattern;
		}

		/* NO LOC */
		private static ImGearDIB CreateFramePattern(int width, int height)
		{
			if ((width & 0x01) != 0)
				++width;
			if ((height & 0x01) != 0)
				++height;

			int[ ] pf = { 16 };
			SK pattern = (SK)ImGearDIB.M(
				width,
				height,
				new ImGearColorSpace(ImGearColorSpaceIDs.RGB),
				pf,
				true //useInternalBuffers
				);
			ushort[ ] pixels = (ushort[ ])pattern.A;

			int stride = pattern.P();
			// At most 10 rings, and fewer when half the width or height is smaller.
			int border = System.Math.Min(10, System.Math.Min((width >> 1), (height >> 1)));

			// The outermost ring gets border steps and each ring further in gets one step less:
			// with border 10, ring 0 gets 10 steps and ring 9 gets one. Pixels inside the rings
			// are not written.
			int value = border * 0x0CCC;
			int step = 0x0CCC;
			int ring;
			int top, bottom;

			for (ring = 0; ring < border; ++ring)
			{
				// Each ring writes its top and bottom rows from column ring to width-ring-1, then
				// its left and right columns, moving by stride per row over height-2·ring rows.
				top = pattern.S(ring) + ring;
				bottom = pattern.S(height - ring - 1) + ring;
				int end = top + width - 2 * ring;
				while (top < end)
				{
					pixels[top] = pixels[bottom] = (ushort)value;
					++top;
					++bottom;
				}

				top = pattern.S(ring) + ring;
				int right = pattern.S(ring) + width - ring - 1;
				end = top + (height - 2 * ring) * stride;
				while (top < end)
				{
					pixels[top] = pixels[right] = (ushort)value;
					top += stride;
					right += stride;
				}
				value -= step;
			}
			return pattern;
		}

		// Create image of mosaic-square pattern for a mosaic-square filter
		private static ImGearDIB CreateMosaicPattern(int width, int height)
		{
			//create image to mosaic

			int[ ] BitsPerChannel = { 16 };
			SK mosaicImage = (SK)ImGearDIB.M(
				width,
				height,
				new ImGearColorSpace(ImGearColorSpaceIDs.RGB),
				BitsPerChannel,
				true //useInternalBuffers
				);
			// Marked unsigned, so TYE reads it as ushort and subtracts the 16-bit bias.
			mosaicImage.Signed = false;

			ImGearMosaicFillParams mosaicFill = new ImGearMosaicFillParams();
			ImGearMosaicCellParams mosaicCell = new ImGearMosaicCellParams();
			ImGearMosaicBorderParams mosaicBorder = new ImGearMosaicBorderParams();

			// Cell fill opacity is 0 and the border colour is the 16-bit maximum 65535 at opacity
			// 1. These objects go to PWE.B with 5.0, 0 and 1, and DCB.H then runs on the same
			// image with 3, 0 and 1.
			mosaicFill.Opacity = 0.0f;

			mosaicCell.Width = 5;
			mosaicCell.Height = 5;
			mosaicCell.Type = ImGearMosaicType.SQUARE;

			mosaicBorder.Width = 2;
			mosaicBorder.Height = 2;
			mosaicBorder.Irregularity = 20;
			mosaicBorder.Color = new ImGearPixel(1, 16);
			mosaicBorder.Color[0] = 65535;
			mosaicBorder.Opacity = 1;

			PWE.B(
				mosaicImage,
				null,
				mosaicCell,
				mosaicBorder,
				null,
				5.0,
				0,
				1,
				null
				);
			DCB.H(
				mosaicImage,
				3,
				0,
				1,
				null //roi
				);
			return mosaicImage;
		}
	}
}
