/*
 * Blends rows of an image in place by adding quarter weights of source rows, and of copies offset
 * by filterRadius pixels, into a window of row slots. Process constructs the filter and calls
 * Apply once. The constructor prepares a row window and a one-row buffer from EYE using the
 * image's element type and channel count; Apply primes the window slots, then walks rows B to F,
 * writing slot 0 back to each row before the window shifts.
 */
using System;
using ImageGear.Core;
using ImageGear.FreqIP;

namespace A {
internal class RowBlendFilter : NL {
  private ImGearDIB sourceImage;
  private int filterRadius;
  private EYE rowWindow;
  private EYE rowBuffer;
  
  public RowBlendFilter(ImGearDIB image, int radius, IImGearRectangle rectangle) : base(image, rectangle) {
    sourceImage = image;
    filterRadius = radius;
    Type elementType = ((SK)image).A.GetType().GetElementType();
    rowWindow = new EYE();
    rowWindow.Initialize(this.C, filterRadius + 1, 0, elementType, image.ChannelCount);
    rowWindow.Clear();
    rowBuffer = new EYE();
    rowBuffer.Initialize(this.C, 1, rowWindow._raster.Length / 2, elementType, image.ChannelCount);
  }
  
  /// <summary>
  /// Adds a quarter of each source sample to the matching target sample in 13-bit fixed point, 8192
  /// being 1.0 and 2048 being 0.25; target 100 and source 40 give (819200 + 81920) &gt;&gt; 13 =
  /// 110.
  /// </summary>
  private void AccumulateRow(Array target, int targetIndex, Array source, int sourceIndex, int pixels) {
    // pixels counts whole pixels, so the loop covers pixels times channels samples, with source
    // and target advancing together.
    int end = targetIndex + pixels * sourceImage.ChannelCount;
    switch (sourceImage.BitsPerChannel) {
    case 8:
      if (sourceImage.Signed) {
		sbyte[] targetValues = (sbyte[]) target;
		sbyte[] sourceValues = (sbyte[]) source;
		while (targetIndex < end) {
	  		targetValues[targetIndex] = (sbyte) ((targetValues[targetIndex] * 8192 + sourceValues[sourceIndex] * 2048) >> 13);
		  	targetIndex++;
	  		sourceIndex++;
		}
      } else {
		byte[] targetValues = (byte[]) target;
		byte[] sourceValues = (byte[]) source;
		while (targetIndex < end) {
	  		targetValues[targetIndex] = (byte) ((targetValues[targetIndex] * 8192 + sourceValues[sourceIndex] * 2048) >> 13);
	  		targetIndex++;
	  		sourceIndex++;
		}
      }
      return;
    case 16:
      if (sourceImage.Signed) {
		short[] targetValues = (short[]) target;
		short[] sourceValues = (short[]) source;
		while (targetIndex < end) {
	  		targetValues[targetIndex] = (short) ((targetValues[targetIndex] * 8192 + sourceValues[sourceIndex] * 2048) >> 13);
	  		targetIndex++;
	  		sourceIndex++;
		}
      } else {
		ushort[] targetValues = (ushort[]) target;
		ushort[] sourceValues = (ushort[]) source;
		while (targetIndex < end) {
	  		targetValues[targetIndex] = (ushort) ((targetValues[targetIndex] * 8192 + sourceValues[sourceIndex] * 2048) >> 13);
	  		targetIndex++;
	  		sourceIndex++;
		}
      }
      return;
    case 32:
      if (sourceImage.Signed) {
		int[] targetValues = (int[]) target;
		int[] sourceValues = (int[]) source;
		while (targetIndex < end) {
	  		// 32-bit values are widened to 64 bits so the multiply by 8192 cannot overflow before
	  		// the shift.
	  		targetValues[targetIndex] = (int) (((long) targetValues[targetIndex] * 8192 + (long) sourceValues[sourceIndex] * 2048) >> 13);
	  		targetIndex++;
	  		sourceIndex++;
		}
      } else {
		uint[] targetValues = (uint[]) target;
		uint[] sourceValues = (uint[]) source;
		while (targetIndex < end) {
	  		targetValues[targetIndex] = (uint) ((long) (targetValues[targetIndex] * 8192UL + sourceValues[sourceIndex] * 2048UL) >> 13);
	  		targetIndex++;
	  		sourceIndex++;
		}
      }
      return;
    }
  }
  
  private void Apply() {
    // A radius below 1 leaves the image untouched.
    if (filterRadius < 1) {
      return;
    }
    // row is a reusable pixel array of C pixels that carries slot 0 back into the image.
    ImGearPixelArray row = sourceImage.GetRowCopy(this.A, 0, C);
    int windowSize = rowWindow._raster.Length;
    int channels = sourceImage.ChannelCount;
    rowBuffer.Add(sourceImage, this.A, 0);
    int half = rowWindow._raster.Length / 2;
    int index;
    int source;
    // Priming fills every slot but the last, taking row numbers from half upward and wrapping to
    // 0; with 4 slots, half is 2 and slots 0, 1 and 2 receive rows 2, 3 and 0.
    for (index = 0, source = half; index < windowSize - 1; index++, source++) {
      if (source >= windowSize) {
		source = 0;
      }
      rowBuffer.Add(sourceImage, this.A, source);
      AccumulateRow(rowWindow._raster[index], 0, rowBuffer._raster[0], 0, C);
      // Each row is added twice, once as loaded and once starting filterRadius pixels further
      // along, so the slot gains a quarter of each.
      AccumulateRow(rowWindow._raster[index], 0, rowBuffer._raster[0], filterRadius * channels, C);
    }
    for (index = this.B; index <= this.F; index++) {
      // Once index+half passes F no new row is loaded, and the buffer keeps the last row loaded.
      if (index + half <= this.F) {
		rowBuffer.Add(sourceImage, this.A, index + half);
      }
      AccumulateRow(rowWindow._raster[0], 0, rowBuffer._raster[0], 0, C);
      AccumulateRow(rowWindow._raster[0], 0, rowBuffer._raster[0], filterRadius * channels, C);
      // Besides slot 0, the last slot receives the same two quarter-weight additions.
      AccumulateRow(rowWindow._raster[windowSize - 1], 0, rowBuffer._raster[0], 0, C);
      AccumulateRow(rowWindow._raster[windowSize - 1], 0, rowBuffer._raster[0], filterRadius * channels, C);
      Array.Copy(rowWindow._raster[0], 0, row.A, 0, C * sourceImage.ChannelCount);
      sourceImage.UpdateRowFrom(this.A, index, row);
      // Clears the finished slot, and then Shift advances the window so slot 0 holds the next row.
      rowWindow.ClearRowAt(0);
      rowWindow.Shift();
    }
  }
  
  public static ImGearDIB Process(ImGearDIB image, int radius, IImGearRectangle rectangle) {
    RowBlendFilter filter = new RowBlendFilter(image, radius, rectangle);
    filter.Apply();
    return image;
  }
}
}
