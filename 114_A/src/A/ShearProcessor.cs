using System;
using ImageGear.Core;
using ImageGear.Processing;

namespace A {
internal class ShearProcessor {

  private double[] fractionalShifts;
  private int[] shifts;
  private ImGearDIB dib;
  private int start;
  private ImGearShearFillStyle fillStyle;
  private bool horizontal;
  private bool interpolate;

  private Array background;
  
  private int backgroundChannels;
  
  /// <summary>
  /// factors holds one factor per line starting at firstLine; rows picks rows over columns, and
  /// smooth chooses fractional shifts with blending.
  /// </summary>
  public ShearProcessor(ImGearDIB image, int firstLine, double[] factors, ImGearShearFillStyle style, bool smooth, 
		  bool rows, ImGearPixel backgroundPixel) {
    int index, lineLength, lineCount;
    int count = factors.Length;

    fillStyle = style;
    horizontal = rows;
    dib = image;
    interpolate = smooth;
    start = firstLine;
    // start is clamped to [0, lineCount - 1], and count is then cut so start + count stays within
    // the lines.
    if (start <= 0) {
      start = 0;
    }
    if (count < 0) {
      count = 0;
    }

    // A line runs along the shear direction: rows are width pixels long, columns height pixels.
    if (horizontal) {
      lineLength = dib.Width;
      lineCount = dib.Height;
    } else {
      lineCount = dib.Width;
      lineLength = dib.Height;
    }
    if (start >= lineCount) {
      start =  lineCount - 1;
    }
    if (start + count > lineCount) {
      count = lineCount -  start;
    }
    
    backgroundChannels = image.ChannelCount;

    if (style == ImGearShearFillStyle.BACKGROUND) {
      Byte zero = 0;
      Type elementType;
      // GP images are handled as byte data; other images take their element type from the SK pixel
      // array.
      if (image is GP) {
		elementType = zero.GetType();
      } else {
		elementType = ((SK)image).A.GetType().GetElementType();
      }
      backgroundChannels = image.ChannelCount;
      // The buffer is zeroed on creation, so it stays zero when no pixel is given or the pixel's
      // element type differs from the image's.
      background = Array.CreateInstance(elementType, lineLength * image.ChannelCount);
      if (backgroundPixel != null) {
		if (backgroundPixel.A.GetType().GetElementType() == elementType) {
	  		// Only as many channels as both have are copied per pixel; for a 3-channel image and a
	  		// 1-channel pixel, channels 1 and 2 of every background pixel stay zero.
	  		if (backgroundChannels > backgroundPixel.ChannelCount) {
	    		backgroundChannels = backgroundPixel.ChannelCount;
	  		}
	  		int offset = 0;
	  		for (index = 0; index < lineLength; index++) {
	    		Array.Copy(backgroundPixel.A, 0, background, offset, backgroundChannels);
	    		offset += image.ChannelCount;
	  		}
		}
      }
    }

    if (interpolate) {
      fractionalShifts = new double[count];
      for (index = 0; index < fractionalShifts.Length; index++) {
		double factor;
		// EXTEND clamps the factor to [-1, 1]; other styles keep only the fractional part, as the
		// cast truncates toward zero, so 2.5 gives 0.5 and -1.75 gives -0.75. Either way no shift
		// exceeds the line length.
		if (fillStyle == ImGearShearFillStyle.EXTEND) {
	  		if (factors[index] >= 1.0) {
	    		factor = 1.0;
	  		} else if (factors[index] <= -1.0) {
	    		factor = -1.0;
	  		} else {
	    		factor = factors[index];
	  		}
	} else {
	  		factor = factors[index] - (int) factors[index];
		}
		// The fraction is kept for blending: 0.25 on a 202-pixel line gives 50.5.
		fractionalShifts[index] = factor * (double) lineLength;
      }
    } else {
		shifts = new int[count];
		for (index = 0; index < shifts.Length; index++) {
	  		double factor;
	  		if (fillStyle == ImGearShearFillStyle.EXTEND) {
	    		if (factors[index] >= 1.0) {
	      			factor = 1.0;
	    		} else if (factors[index] <= -1.0) {
	      			factor = -1.0;
	    		} else {
	      			factor = factors[index];
	    		}
	  		} else {
	    		factor = factors[index] - (int) factors[index];
	  		}
	  		// Rounds half away from zero: 0.25 on a 202-pixel line gives 50.5 + 0.5, stored as 51,
	  		// and -0.25 gives -51.
	  		shifts[index] = (int) (factor > 0.0 ? factor * (double) lineLength  + 0.5: factor * (double) lineLength  - 0.5);
		}
	}
  }

  /// <summary>
  /// Positive shifts move pixels toward the end, negative toward the start, and the uncovered
  /// pixels are filled by style; shifting abcde by 2 copies ??abc, then WRAP gives deabc, NONE
  /// ababc and the default aaabc.
  /// </summary>
  private void ShiftLine(Array source, Array target, int length, int shift) {
    int index;
    int channels = dib.ChannelCount;
    if (shift > 0) {
      Array.Copy(source, 0, target, shift * channels, (length - shift) * channels);
      switch (fillStyle) {
      case ImGearShearFillStyle.WRAP:
	Array.Copy(source, (length - shift) * channels, target, 0, shift * channels);
	break;
      case ImGearShearFillStyle.NONE:
	// NONE puts the source's own first pixels back, as if those positions had not moved.
	Array.Copy(source, 0, target, 0, shift * channels);
	break;
      case ImGearShearFillStyle.BACKGROUND:
	Array.Copy(background, 0, target, 0, shift * channels);
	break;
      // Any other style, EXTEND included, repeats the line's first pixel into the gap.
      default:
	int offset = 0;
	for (index = 0; index < shift; index++) {
	  Array.Copy(source, 0, target, offset, channels);
	  offset += channels;
	}
	break;
      }
    } else {
      // A shift of 0 also comes here and copies the whole line with nothing to fill.
      shift = -shift;
      Array.Copy(source, shift * channels, target, 0, (length - shift) * channels);
      switch (fillStyle) {
      case ImGearShearFillStyle.WRAP:
	Array.Copy(source, 0, target, (length - shift) * channels, shift * channels);
	break;
      case ImGearShearFillStyle.NONE:
	Array.Copy(source, (length - shift) * channels, target, (length - shift) * channels, shift * channels);
	break;
      case ImGearShearFillStyle.BACKGROUND:
	Array.Copy(background, 0, target, (length - shift) * channels, shift * channels);
	break;
      // This repeats the line's last pixel into the gap at the right-hand end.
      default:
	int offset = (length - shift) * channels;
	for (index = 0; index < shift; index++) {
	  Array.Copy(source, (length - 1) * channels, target, offset, channels);
	  offset += channels;
	}
	break;
      }
    }
  }

  /// <summary>
  /// Each blend mixes target with other by weight, sample by sample over length pixels times
  /// channels; the cast truncates toward zero, so 0.75*10 + 0.25*13 = 10.75 stores 10.
  /// </summary>
  private void BlendSByte(sbyte[] target, sbyte[] other, int length, double weight) {
    length *= dib.ChannelCount;
    for (int index = 0; index< length; index++) {
      target[index] = (sbyte) (target[index] * (1.0 - weight)  + other[index] * weight);
    }
  }
  
  private void BlendByte(byte[] target, byte[] other, int length, double weight) {
    length *= dib.ChannelCount;
    for (int index = 0; index< length; index++) {
      target[index] = (byte) (target[index] * (1.0 - weight)  + other[index] * weight);
    }
  }
  
  private void BlendInt16(short[] target, short[] other, int length, double weight) {
    length *= dib.ChannelCount;
    for (int index = 0; index< length; index++) {
      target[index] = (short) (target[index] * (1.0 - weight)  + other[index] * weight);
    }
  }
  
  private void BlendUInt16(ushort[] target, ushort[] other, int length, double weight) {
    length *= dib.ChannelCount;
    for (int index = 0; index< length; index++) {
      target[index] = (ushort) (target[index] * (1.0 - weight)  + other[index] * weight);
    }
  }
  
  private void BlendInt32(int[] target, int[] other, int length, double weight) {
    length *= dib.ChannelCount;
    for (int index = 0; index< length; index++) {
      target[index] = (int) (target[index] * (1.0 - weight)  + other[index] * weight);
    }
  }
  
  private void BlendUInt32(uint[] target, uint[] other, int length, double weight) {
    length *= dib.ChannelCount;
    for (int index = 0; index< length; index++) {
      target[index] = (uint) (target[index] * (1.0 - weight)  + other[index] * weight);
    }
  }
  
  /// <summary>
  /// Dispatches on depth and signedness; at other depths nothing is blended and target keeps the
  /// whole-pixel shift.
  /// </summary>
  private void BlendLines(Array target, Array other, int length, double weight) {
    switch (dib.BitsPerChannel) {
    case 8:
      if (dib.Signed) {
	BlendSByte((sbyte[]) target, (sbyte[]) other, length, weight);
      } else {
	BlendByte((byte[]) target, (byte[]) other, length, weight);
      }
      return;
    case 16:
      if (dib.Signed) {
	BlendInt16((short[]) target, (short[]) other, length, weight);
      } else {
	BlendUInt16((ushort[]) target, (ushort[]) other, length, weight);
      }
      return;
    case 32:
      if (dib.Signed) {
	BlendInt32((int[]) target, (int[]) other, length, weight);
      } else {
	BlendUInt32((uint[]) target, (uint[]) other, length, weight);
      }
      return;
    }
  }
  
  /// <summary>
  /// Both output arrays are allocated once and reused for every row.
  /// </summary>
  private void ShearRows() {
    int index;
    int width = dib.Width;
    int channels = dib.ChannelCount;
    ImGearPixelArray line;
    ImGearPixelArray shifted = new ImGearPixelArray(width, channels, dib.BitsPerChannel);
    ImGearPixelArray nextShifted = new ImGearPixelArray(width, channels, dib.BitsPerChannel);
    int count = interpolate ? fractionalShifts.Length : shifts.Length;
    for (index = 0; index < count; index++) {
      line = dib.GetRowCopy(0, start + index, width);
      if (interpolate) {
		// A shift of 2.25 gives whole 2, nextShift 3 and weight 0.25, so the row is 75% shifted by
		// 2 and 25% by 3; -2.25 gives -2, -3 and 0.25.
		int whole = (int) fractionalShifts[index];
		int nextShift = fractionalShifts[index] > 0.0 ? whole + 1 : whole - 1;
		double weight = fractionalShifts[index] - whole;
		if (weight < 0.0) {
	  		weight = -weight;
		}
		// With EXTEND a factor of ±1 makes whole equal ±width, so nextShift would be one past the
		// line; the clamp keeps ShiftLine's copy lengths from going negative.
		if (fillStyle == ImGearShearFillStyle.EXTEND) {
			if (nextShift > width) {
	    		nextShift = width;
	  		} else if (nextShift < -width) {
	    		nextShift = -width;
	  		}
		}
		ShiftLine(line.A, shifted.A, width, whole);
		ShiftLine(line.A, nextShifted.A, width, nextShift);
		BlendLines(shifted.A, nextShifted.A, width, weight);
      } else {
		ShiftLine(line.A, shifted.A, width, shifts[index]);
      }
      // The result in shifted, blended or whole, replaces row start + index.
      dib.UpdateRowFrom(0, start + index, shifted);
    }
  }
  
  /// <summary>
  /// Mirrors ShearRows along columns, with height as the line length.
  /// </summary>
  private void ShearColumns() {
    int index;
    int height = dib.Height;
    int channels = dib.ChannelCount;
    ImGearPixelArray line;
    ImGearPixelArray shifted = new ImGearPixelArray(height, channels, dib.BitsPerChannel);
    ImGearPixelArray nextShifted = new ImGearPixelArray(height, channels, dib.BitsPerChannel);
    int count = interpolate ? fractionalShifts.Length : shifts.Length;
    for (index = 0; index < count; index++) {
      line = dib.GetColumnCopy(start + index, 0, height);
      if (interpolate) {
	int whole = (int) fractionalShifts[index];
	int nextShift = fractionalShifts[index] > 0.0 ? whole + 1 : whole - 1;
	double weight = fractionalShifts[index] - whole;
	if (weight < 0.0) {
	  weight = -weight;
	}
	if (fillStyle == ImGearShearFillStyle.EXTEND) {
	  if (nextShift > height) {
	    nextShift = height;
	  } else if (nextShift < -height) {
	    nextShift = -height;
	  }
	}
	ShiftLine(line.A, shifted.A, height, whole);
	ShiftLine(line.A, nextShifted.A, height, nextShift);
	BlendLines(shifted.A, nextShifted.A, height, weight);
      } else {
	ShiftLine(line.A, shifted.A, height, shifts[index]);
      }
      dib.UpdateColumnFrom(start + index, 0, shifted);
    }
  }
  
  private void Run() {
    if (horizontal) {
      ShearRows();
    } else {
      ShearColumns();
    }
  }
  
  public static ImGearDIB Shear(ImGearDIB image, double[] factors, ImGearShearFillStyle style, bool smooth,
		bool rows, ImGearPixel backgroundPixel) {
    ShearProcessor processor = new ShearProcessor(image, 0, factors, style, smooth, rows, backgroundPixel);
    processor.Run();
    return image;
  }
}
}
