/*
 * Convolves each channel of a raster page with an integer kernel and writes the result back in
 * place. Convolve checks the image format, then for every channel copies that channel's samples
 * into a row-major double plane, hands it to ConvolvePlane, and writes the plane back, adding the
 * original samples when asked and clamping to the sample range. ConvolvePlane zero-pads plane and
 * kernel to a shared size, passes both through RYE.F, multiplies them as complex numbers, passes
 * the product back through RYE.F and crops a width by height window multiplied by scale. The one
 * plane array is reused for every channel.
 */
using System;
using ImageGear.Core;
using ImageGear.FreqIP;

namespace A {
internal class FftConvolution {
  public FftConvolution() {
  }
  /// <summary>
  /// kernel is read row-major as kernelWidth by kernelHeight values; scale multiplies every
  /// convolved sample; addSource adds the untouched source sample before clamping.
  /// </summary>
  internal static void Convolve(ImGearRasterPage page, int[] kernel, int kernelWidth, int kernelHeight, double scale, 
		  bool addSource) {
    ImGearDIB dib = ((ImGearPage) page).DIB as SK;
    int width = dib.Width;
    int height = dib.Height;
    int channelCount = dib.ChannelCount;
    int bitsPerChannel = dib.BitsPerChannel;
    int bitDepth = dib.BitDepth;
    ImGearColorSpace colorSpace = dib.ColorSpace;
    bool isGray = colorSpace.Value == ImGearColorSpaceIDs.I && channelCount == 1;
    if (isGray) {
      switch (bitDepth) {
	case 8:
	case 16:
	case 32:
	  break;
	default:
	  isGray = false;
	  break;
      }
    }
    // A non-gray image passes only when the low 8 bits of its color space value equal 1; otherwise
    // the error is thrown.
    if (!isGray && ((int) colorSpace.Value & 255) != 1) {
      ImGearException.ThrowError(ImGearErrorCodes.BAD_ADD_GRAYSCALE_SIGNED);
    }
    // Channel k starts at sample k of each row, since samples are interleaved by channel.
    int[] channelOffsets = new int[channelCount];
    for (int k = 0; k < channelCount; k++) {
      channelOffsets[k] = k;
    }
    // Holds one channel at a time, width*height samples in row-major order.
    double[] plane = new double[width * height];
    double value;
    // Results are clamped to [0, 2^bits - 1] for unsigned images and to [-2^(bits-1), 2^(bits-1) - 1]
    // for signed images. For 8 unsigned bits that range is 0 to 255.
    long maxValue = dib.Signed ? (1L << (bitsPerChannel - 1)) - 1 : (1L << bitsPerChannel) - 1;
    int minValue = dib.Signed ? (int) -(1L << (bitsPerChannel - 1)) : 0;
    int position = 0;
    ImGearArrayRef raster;
    for (int channel = 0; channel < channelCount; channel++) {
      int row, column;
      // position restarts so each channel fills the plane from index 0.
      position = 0;
      if (dib.Signed) {
		switch (bitsPerChannel) {
	  		case 8:
	    		for (row = 0; row < height; row++) {
	      			raster = dib.GetRaster(row);
	      			byte[] signedBytes = (byte[]) raster.Content;
	      			// The column index steps by channelCount over interleaved samples; with 3
	      			// channels, channel 1 reads samples 1, 4, 7 and so on below width*3.
	      			for (column = channelOffsets[channel]; column < width * channelCount; column += channelCount) {
						plane[position++] = (sbyte) signedBytes[raster.Offset + column];
	      			}
	    		}
	    		break;
	  		case 16:
	    		for (row = 0; row < height; row++) {
	      			raster = dib.GetRaster(row);
	      			short[] signedShorts = (short[]) raster.Content;
	      			for (column = channelOffsets[channel]; column < width * channelCount; column += channelCount) {
						plane[position++] = signedShorts[raster.Offset + column];
	      			}
	    		}
	    		break;
	  		case 32:
	    		for (row = 0; row < height; row++) {
	      			raster = dib.GetRaster(row);
	      			int[] signedInts = (int[]) raster.Content;
	      			for (column = channelOffsets[channel]; column < width * channelCount; column += channelCount) {
						plane[position++] = signedInts[raster.Offset + column];
	      			}
	    		}
	    		break;
		}
      } else {
		switch (bitsPerChannel) {
	  		case 8:
	    		for (row = 0; row < height; row++) {
	      			raster = dib.GetRaster(row);
	      			byte[] bytes = (byte[]) raster.Content;
	      			for (column = channelOffsets[channel]; column < width * channelCount; column += channelCount) {
						plane[position++] = bytes[raster.Offset + column];
	      			}
	    		}
	   		break;
	  		case 16:
	    		for (row = 0; row < height; row++) {
	      			raster = dib.GetRaster(row);
	      			short[] shorts = (short[]) raster.Content;
	      			for (column = channelOffsets[channel]; column < width * channelCount; column += channelCount) {
						// The ushort cast keeps 16-bit unsigned samples positive, so 0xFFFF reads
						// as 65535 rather than -1.
						plane[position++] = (ushort) shorts[raster.Offset + column];
	      			}
	    		}
	    		break;
	  		case 32:
	    		for (row = 0; row < height; row++) {
	      			raster = dib.GetRaster(row);
	      			int[] ints = (int[]) raster.Content;
	      			for (column = channelOffsets[channel]; column < width * channelCount; column += channelCount) {
						// Likewise the uint cast makes a stored -1 read as 4294967295.
						plane[position++] = (uint) ints[raster.Offset + column];
	      			}
	    		}
	    		break;
		}
      }
      ConvolvePlane(plane, width, height, kernel, kernelWidth, kernelHeight, scale);
      // Reset to walk the plane in the same order it was filled.
      position = 0;
      if (dib.Signed) {
		switch (bitsPerChannel) {
	  		case 8:
	    		for (row = 0; row < height; row++) {
	      			raster = dib.GetRaster(row);
	      			for (column = channelOffsets[channel]; column < width * channelCount; column += channelCount) {
						value = plane[position++];
		  				if (addSource) {
		    					value += ((sbyte[]) raster.Content)[raster.Offset + column];
		  				}
		  				// Example for unsigned 8 bits with addSource: a result of 200.7 plus
		  				// source 90 gives 290.7, clamped to 255; the final cast drops any fraction
		  				// toward zero, so 12.9 would store 12.
		  				value = value > maxValue ? maxValue : value < minValue ? minValue : value;
		  				((sbyte[]) raster.Content)[raster.Offset + column] = (sbyte) value;
	      			}
	    		}
	    		break;
	  		case 16:
	    		for (row = 0; row < height; row++) {
	      			raster = dib.GetRaster(row);
	      			for (column = channelOffsets[channel]; column < width * channelCount; column += channelCount) {
						value = plane[position++];
		  				if (addSource) {
		    					value += ((short[]) raster.Content)[raster.Offset + column];
		  				}
		  				value = value > maxValue ? maxValue : value < minValue ? minValue : value;
		  				((short[]) raster.Content)[raster.Offset + column] = (short) value;
	      			}
	    		}
	    		break;
	  		case 32:
	    		for (row = 0; row < height; row++) {
	      			raster = dib.GetRaster(row);
	      			for (column = channelOffsets[channel]; column < width * channelCount; column += channelCount) {
						value = plane[position++];
		  				if (addSource) {
		    					value += ((int[]) raster.Content)[raster.Offset + column];
		  				}
		  				value = value > maxValue ? maxValue : value < minValue ? minValue : value;
		  				((int[]) raster.Content)[raster.Offset + column] = (int) value;
	      			}
	    		}
	    		break;
		}
      } else {
		switch (bitsPerChannel) {
	  		case 8:
	    		for (row = 0; row < height; row++) {
	      			raster = dib.GetRaster(row);
	      			for (column = channelOffsets[channel]; column < width * channelCount; column += channelCount) {
						value = plane[position++];
		  				if (addSource) {
		    					value += ((byte[]) raster.Content)[raster.Offset + column];
		  				}
		  				value = value > maxValue ? maxValue : value < minValue ? minValue : value;
		  				((byte[]) raster.Content)[raster.Offset + column] = (byte) value;
	      			}
	    		}
	    		break;
	  		case 16:
	    		for (row = 0; row < height; row++) {
	      			raster = dib.GetRaster(row);
	      			for (column = channelOffsets[channel]; column < width * channelCount; column += channelCount) {
						value = plane[position++];
		  				if (addSource) {
		    					value += ((ushort[]) raster.Content)[raster.Offset + column];
		  				}
		  				value = value > maxValue ? maxValue : value < minValue ? minValue : value;
		  				((ushort[]) raster.Content)[raster.Offset + column] = (ushort) value;
	      			}
	    		}
	    		break;
	  		case 32:
	    		for (row = 0; row < height; row++) {
	      			raster = dib.GetRaster(row);
	      			for (column = channelOffsets[channel]; column < width * channelCount; column += channelCount) {
						value = plane[position++];
		  				if (addSource) {
		    					value += ((uint[]) raster.Content)[raster.Offset + column];
		  				}
		  				value = value > maxValue ? maxValue : value < minValue ? minValue : value;
		  				((uint[]) raster.Content)[raster.Offset + column] = (uint) value;
	      			}
	    		}
	    		break;
		}
      }
    }
  }
  
  /// <summary>
  /// Each padded array is (width+kernelWidth-1) columns by (height+kernelHeight-1) rows; a 100 by
  /// 50 plane with a 3 by 3 kernel gives 102 by 52, so size is 5304.
  /// </summary>
  private static void ConvolvePlane(double[] plane, int width, int height, int[] kernel, int kernelWidth, int kernelHeight, double scale) {
    int size = (height + kernelHeight - 1) * (width + kernelWidth - 1);
    int index = 0;
    int[] dimensions = new int[2];
    dimensions[0] = width + kernelWidth - 1;
    dimensions[1] = height + kernelHeight - 1;
    double[] planeReal = new double[size];
    double[] planeImaginary = new double[size];
    double[] kernelReal = new double[size];
    double[] kernelImaginary = new double[size];
    Array.Clear(planeReal, 0, size);
    Array.Clear(planeImaginary, 0, size);
    Array.Clear(kernelReal, 0, size);
    Array.Clear(kernelImaginary, 0, size);
    for (int y = 0; y < height; y++) {
      for (int x = 0; x < width; x++) {
		// The plane goes into the top-left corner with the padded row stride; the rest stays zero.
		planeReal[(width + kernelWidth - 1) * y + x] = plane[width * y + x];
      }
    }
    for (int y = 0; y < kernelHeight; y++) {
      for (int x = 0; x < kernelWidth; x++) {
		// The kernel uses the same padded stride, so it also sits at the top-left.
		kernelReal[(width + kernelWidth - 1) * y + x] = kernel[kernelWidth * y + x];
      }
    }
    // Both arrays are passed through RYE.F in place, input and output being the same arrays, with
    // PYE.A and unity scaling.
    RYE.F(planeReal, planeImaginary, planeReal, planeImaginary, PYE.A, ImGearFFTScalingMethods.UNITY, false, dimensions[0], dimensions[1]);
    RYE.F(kernelReal, kernelImaginary, kernelReal, kernelImaginary, PYE.A, ImGearFFTScalingMethods.UNITY, false, dimensions[0], dimensions[1]);
    for (int y = 0; y < height + kernelHeight - 1; y++) {
      for (int x = 0; x < width + kernelWidth - 1; x++) {
		index = (width + kernelWidth - 1) * y + x;
		// Complex product: the real part is held in a local because planeReal[index] is still
		// needed for the imaginary part on the next line.
		double real = planeReal[index] * kernelReal[index] - planeImaginary[index] * kernelImaginary[index];
		planeImaginary[index] = planeImaginary[index] * kernelReal[index] + kernelImaginary[index] * planeReal[index];
		planeReal[index] = real;
      }
    }
    // The product goes back through RYE.F with PYE.B and scaling by N; only the real part is read
    // afterwards.
    RYE.F(planeReal, planeImaginary, planeReal, planeImaginary, PYE.B, ImGearFFTScalingMethods.N, false, dimensions[0], dimensions[1]);
    index = 0;
    // The kept window starts (kernelHeight-1)/2 rows and (kernelWidth-1)/2 columns in; a 3 by 3
    // kernel gives 1 and 1, and a 4 by 4 kernel also gives 1 because integer division truncates.
    for (int y = (kernelHeight - 1) / 2; y < height + (kernelHeight - 1) / 2; y++) {
      for (int x = (kernelWidth - 1) / 2; x < width + (kernelWidth - 1) / 2; x++) {
		plane[index++] = planeReal[(width + kernelWidth - 1) * y + x] * scale;
      }
    }
  }
}
}
