using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Interop;
using System.Runtime.InteropServices;

using A;

namespace ImageGear.WPF.BitmapSourceConversion
{
	/// <summary>
	/// Contains helper methods to simplify conversion between ImageGear ImGearPage 
	/// and System.Windows.Media.Imaging.BitmapSource objects.
	/// </summary>
	public class ImGearBitmapSourceConverter
	{
		#region Private Fields

        // Format resolver.
        internal PixelFormatMap A;

		#endregion
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="ImGearBitmapSourceConverter"/> class.
		/// </summary>
		public ImGearBitmapSourceConverter()
		{
            // Init internal class.
            this.A = new PixelFormatMap();
		}

		#endregion
		#region Private & Internal Methods 

		/// <summary>
		/// Inits the channel bit depths.
		/// </summary>
		/// <param name="pixelFormat">The ImGear pixel format.</param>
		/// <returns></returns>
		private static int[] InitChannelBitDepths(AEF pixelFormat)
		{
			int[] channelBitDepths = new int[pixelFormat.B];
			for (int index = 0; index < pixelFormat.B; ++index)
			{
				channelBitDepths[index] = pixelFormat.C;
			}
			return channelBitDepths;

		}

		/// <summary>
		/// create ImGearPage from bitmapsource without  updating any of 
		/// raster pixels.
		/// </summary>
		/// <param name="bitmapSource">The bitmap source.</param>
		/// <returns></returns>
		internal ImageGear.Core.ImGearPage C(BitmapSource bitmapSource)
		{

            // Get bitmap source format
			AEF pixelFormat = this.A.ToImageType(bitmapSource.Format);
            
            ImageGear.Core.ImGearColorSpace colorSpace = new ImageGear.Core.ImGearColorSpace(pixelFormat.A);

			// init BPC array.
			int[] channelBitDepths = InitChannelBitDepths(pixelFormat);

			ImageGear.Core.ImGearRasterPage page = new ImageGear.Core.ImGearRasterPage(
                bitmapSource.PixelWidth, bitmapSource.PixelHeight, colorSpace, channelBitDepths, true);
			return page;
		}

		/// <summary>
		/// ImGearPageFromBitmapSource.
		/// </summary>
		/// <param name="bitmapSource">The bitmap source.</param>
		/// <returns></returns>
		public ImageGear.Core.ImGearPage ImGearPageFromBitmapSource(BitmapSource bitmapSource)
		{
			// Create ImGearPage.
			ImageGear.Core.ImGearPage page = this.C(bitmapSource);

			// Copy pixels from BitmapSource to  ImGearPage.
			if (page != null)
			{
				this.F(bitmapSource, page);
			}

			// Return the page.
			return page;
		}

		/// <summary>
		/// create ImGearRGBQuad array from BitmapPalette.
		/// </summary>
		/// <param name="bitmapPalette">bitmapSource Palette.</param>
		/// <returns></returns>
		private ImageGear.Core.ImGearRGBQuad[] CreateImGearPalette( BitmapPalette bitmapPalette)
		{
            ImageGear.Core.ImGearRGBQuad[] imGearPalette = new ImageGear.Core.ImGearRGBQuad[bitmapPalette.Colors.Count];

			for (int i = 0; i < bitmapPalette.Colors.Count; ++i)
			{
				imGearPalette[i].Red = bitmapPalette.Colors[i].R;
				imGearPalette[i].Green = bitmapPalette.Colors[i].G;
				imGearPalette[i].Blue = bitmapPalette.Colors[i].B;
				// The source alpha is kept in the Reserved field. CreateBitmapPalette does not
				// restore it and always uses opacity 255.
				imGearPalette[i].Reserved = bitmapPalette.Colors[i].A;
			}

			return imGearPalette;
		}

        /// <summary>
        /// create BitmapPalette from ImGearRGBQuad array.
        /// </summary>
        /// <param name="page">imGearPalette.</param>
        /// <returns></returns>
        private BitmapPalette CreateBitmapPalette(ImageGear.Core.ImGearPage page)
        {
            List<Color> colors = new List<Color>(0);

            for (int i = 0; i < page.DIB.Palette.GetLength(0); i++)
            {
                ImageGear.Core.ImGearRGBQuad color = page.DIB.Palette[i];
                // Alpha is forced to 255, so palettes built from a page are always fully opaque.
                colors.Add(Color.FromArgb(255, color.Red, color.Green, color.Blue));
            }

            BitmapPalette palette = new BitmapPalette(colors);

            return palette;
        }
		/// <summary>
		/// ImGearPageFromBitmapSource.
		/// </summary>
		/// <param name="bitmapSource">The bitmap source.</param>
		/// <param name="page">The page.</param>
		internal void F(BitmapSource bitmapSource, ImageGear.Core.ImGearPage page)
		{
			// Get bitmap pixel format settings
			PixelConverter bps = PixelConverter.FromPixelFormat(bitmapSource.Format, this.A);
			// Create row
			int stride = (bitmapSource.PixelWidth * bitmapSource.Format.BitsPerPixel + 31) & ~31;
			// The width in bits is rounded up to a multiple of 32 and then shifted down to bytes,
			// so every row is padded to a 4-byte boundary. For example, 10 pixels at 24 bpp is 240
			// bits, which rounds up to 256 bits, giving a stride of 32 bytes.
			stride >>= 3;
			
			// Get and update ImGear page palette. 
			if (bitmapSource.Palette != null)
			{
				// A source palette replaces the page palette before any rows are copied, so
				// indexed pixel values refer to these entries.
				page.DIB.Palette = this.CreateImGearPalette(bitmapSource.Palette);
			}

            // Allocate memory for src bitmap row
			ImageGear.Core.ImGearPixelArray srcRow = new ImageGear.Core.ImGearPixelArray(
                bitmapSource.PixelWidth, bitmapSource.Format.Masks.Count, bitmapSource.Format.BitsPerPixel / bitmapSource.Format.Masks.Count);

            // Allocate memory for dst image row
			ImageGear.Core.ImGearPixelArray dstRow = new ImageGear.Core.ImGearPixelArray(
                page.DIB.Width, page.DIB.ChannelCount, page.DIB.BitsPerChannel);

			for (int i = 0; i < bitmapSource.PixelHeight; i++)
			{
				// Copy the row of src bitmap
				bitmapSource.CopyPixels(new Int32Rect(0, i, page.DIB.Width, 1), srcRow.A, stride, 0);

				// Convert the src bitmap row according converting parameters to a row of the page
				bps.ConvertPixels(srcRow, dstRow, (uint)bitmapSource.PixelWidth);

				// Update a row of the image 
				page.DIB.UpdateRowFrom(0, i, dstRow);
			}

			// store resolution
            int xL = 96;
			int yL = 96;
			// A DPI of zero would give an unusable resolution, so the 96 DPI default is kept in
			// that case. Fractional DPI is truncated, so 72.5 becomes 72.
			if (bitmapSource.DpiX != 0.0)
			{
				xL = (int)bitmapSource.DpiX;
			}
			if (bitmapSource.DpiY != 0.0)
			{
				yL = (int)bitmapSource.DpiY;
			}

			// Create resolutions object
            ImageGear.Core.ImGearResolution res = new ImageGear.Core.ImGearResolution(xL, 1, yL, 1, ImageGear.Core.ImGearResolutionUnits.INCHES);

            // Set resolutions to image gear page
            page.DIB.ImageResolution = res;

			// Store channels
			ImageGear.Core.ImGearExtraChannelInfo[] imGearChannels = G(bitmapSource.Format);
            page.DIB.ExtraChannelInfo = imGearChannels;
		}

		/// <summary>
		/// Creates imgear channels.
		/// </summary>
		/// <param name="pixelFormat">The pixel format.</param>
		/// <returns></returns>
		internal static ImageGear.Core.ImGearExtraChannelInfo[] G(PixelFormat pixelFormat)
		{
			// Allocate channels
            ImageGear.Core.ImGearExtraChannelInfo[] channels = null;

			// Check if there are alpha channels
			if (pixelFormat.BitsPerPixel == 40 || pixelFormat.BitsPerPixel == 80)
			{
				// alpha channel
				channels = H(1);
			}

			return channels;
		}

		/// <summary>
		/// Initializes the image channels and mask.
		/// </summary>
		/// <param name="imageChannelCount">The image channel count.</param>
		/// <returns></returns>
		internal static ImageGear.Core.ImGearExtraChannelInfo[] H(int imageChannelCount)
		{
            ImageGear.Core.ImGearExtraChannelInfo[] channels = new ImageGear.Core.ImGearExtraChannelInfo[imageChannelCount];

			ImageGear.Core.ImGearColorSpace channel1colorspace = new ImageGear.Core.ImGearColorSpace(ImageGear.Core.ImGearColorSpaceIDs.Gy);
            ImageGear.Core.ImGearPixel channel1Pixel = new ImageGear.Core.ImGearPixel(3, 16);

			for (int index = 0; index < imageChannelCount; index++)
			{
				
				// The three components are written again on every pass, but the same pixel object
				// is passed to every channel created in this loop.
				channel1Pixel[0] = 65535;
				channel1Pixel[1] = 0;
				channel1Pixel[2] = 0; // blue - red mask channels

				channels[index] = new ImageGear.Core.ImGearMaskColorChannelInfo(ImageGear.Core.ImGearMaskChannelModes.BlackHides, channel1colorspace, channel1Pixel);
				(channels[index] as ImageGear.Core.ImGearMaskColorChannelInfo).Opacity = (50);

				// Channel names are numbered from 1, so the first channel gets the suffix "1".
				channels[index].Name = VHF.B(1) + (index + 1).ToString();
			}

			return channels;
		}

		
		/// <summary>
		/// Returns a bitmap source whose pixel format is one of the common formats.
		/// </summary>
		/// <param name="bitmapSource">The bitmap source.</param>
		/// <returns>
		/// Returns changed bitmap source according to the input format, if the format is one of 
		/// the common formats, the changed bitmap source is the original bitmapsource. 
		/// Otherwise the bitmap source is converted to the common format that the 
		/// format resolver selects for it.
		/// </returns>
		internal BitmapSource I(BitmapSource bitmapSource)
		{
			BitmapSource bitmap = null;
            PixelFormat pixelFormat = bitmapSource.Format;

			// If Bitmap is available just copy it this for most common pixel formats.
            if (this.A.IsSupported(pixelFormat))
			{
				bitmap = bitmapSource;
			}
			else // Must change the bitmap source according to common pixel format.
			{
                PixelFormat changedBitmapFormat = this.A.GetSupportedFormat(pixelFormat);

				// Allocate a new BitmapSource according to the selected BitmapSource.
				FormatConvertedBitmap newBitmap = new FormatConvertedBitmap();

				// BitmapSource objects can
				// be initialized in XAML or code. 
				newBitmap.BeginInit();

                newBitmap.Source = bitmapSource;

				// Set the new format 
				newBitmap.DestinationFormat = changedBitmapFormat;

                // EndInit must come after Source and DestinationFormat are set, because properties
                // cannot be changed once initialization has ended.
                newBitmap.EndInit();

				bitmap = newBitmap;
			}

			return bitmap;
		}

		#endregion
		#region Public Methods
		/// <summary>
		/// Create System.Windows.Media.Imaging.BitmapSource from ImageGear.Core.ImGearPage object. 
		/// </summary>
		/// <param name="page">The page.</param>
		/// <returns></returns>
		public BitmapSource BitmapSourceFromImGearPage(ImageGear.Core.ImGearPage page)
		{

            // get bitmap format
            AEF pixelFormatResolver = GetPixelFormatResolver(page);

            PixelFormat bitmapFormat = PixelFormats.Default;
            BitmapSource convertedBitmapSource = null;

            // An exactly matching resolver has been found.
            if (this.A.GetSupportedType(pixelFormatResolver) != null)
            {
                bitmapFormat = this.A.ToPixelFormat(this.A.GetSupportedType(pixelFormatResolver));
            }


            // Bitmap format identified.
            if (bitmapFormat != PixelFormats.Default)
            {
                // Calculate the size of the image and create a buffer
                // Get format converter
                PixelConverter f = PixelConverter.FromLayout(pixelFormatResolver, this.A);

                // Lower case of the bpp since we decouple the channel-bpp into masked bpp.
                int bpp = bitmapFormat.BitsPerPixel;

                uint lineStride = PixelConverter.CalculateStride((uint)bpp, (uint)page.DIB.Width);

                // Create memory stream with the line stride size
                MemoryStream bitmapDataMemoryStream = new MemoryStream((int)((ulong)lineStride * (ulong)page.DIB.Height));

                BinaryWriter writer = new BinaryWriter((System.IO.Stream)bitmapDataMemoryStream);

                // Alloc conversion parameters inputPixel, channel by channel from input pixel array, 
                // and outputPixel channel by channel for output pixel array.
                // type of channel, we call it "Type" here, is used to put the channel to acorrect place in the 
                // output pixel structure.
                ImageGear.Core.ImGearPixelArray srcRow = null;

                // Get the proper channel bitdepth
                int channelBitDepth = page.DIB.BitDepth;
                int bitDepth = channelBitDepth;
                if (bitDepth < 8)
                {
                    bitDepth = 8;
                }


                // The row buffer is sized to fill the whole padded stride, not just the page
                // width. For depths under 8 bits the divisor is raised to 8 so the element count
                // stays a byte count. For example, a 32-byte stride at 24 bpp gives 10 elements.
                srcRow = new ImageGear.Core.ImGearPixelArray((int)(lineStride * 8 / bitDepth), page.DIB.ChannelCount, page.DIB.BitsPerChannel);
                TypeCode type = TypeCode.Byte;

                // Iterate the image and get row after row from input bitmap and update output bitmap with 
                // the updated row. 
                for (int row = 0; row < page.DIB.Height; ++row)
                {
                    // Get the row of raw page
                    ImageGear.Core.ImGearPixelArray dstRow = page.DIB.GetRowCopy(0, row, page.DIB.Width);
                    // Convert the raw page to the destination row
                    f.ConvertPixels(dstRow, srcRow, (uint)page.DIB.Width);

                    {
                        Array srcDataArray = srcRow.A;

                        int bytesToWrite = (int)lineStride;
                        for (int i = 0; i < srcDataArray.Length; ++i)
                        {
                            // The element type is read once, from the first value of the first
                            // row, and reused for every later row. This assumes every row produced
                            // by the converter has the same array element type.
                            if (row == 0 && i == 0)
                            {
                                object pixelObject = srcDataArray.GetValue(i);

                                // Check the type of channel. 
                                type = System.Type.GetTypeCode(pixelObject.GetType());
                            }

                            // bytesToWrite tracks how much of the stride is still unfilled after
                            // each element. It can go negative if the converted row is wider than
                            // the stride, and in that case no padding is added.
                            switch (type)
                            {
                                case TypeCode.Byte:
                                    writer.Write((byte)srcDataArray.GetValue(i));
                                    bytesToWrite -= 1;
                                    break;
                                case TypeCode.UInt16:
                                    writer.Write((short)(System.UInt16)srcDataArray.GetValue(i));
                                    bytesToWrite -= 2;
                                    break;
                                default:
                                    writer.Write((int)srcDataArray.GetValue(i));
                                    bytesToWrite -= 4;
                                    break;
                            }
                        }

                        // If part of the row has left (e.g. if its quadro multiple)
                        if (bytesToWrite > 0)
                        {
                            // Zero bytes pad each row out to exactly lineStride. Without them,
                            // later rows would shift in the buffer that BitmapSource.Create reads
                            // with that stride.
                            for (int left = 0; left < bytesToWrite; ++left)
                            {
                                writer.Write((byte)0);
                            }
                        }
                    }

                } // for row

                // Write pixel data to output bitmap object.

                double dpiX = 96, dpiY = 96;
                ImageGear.Core.IImGearResolution resIM = page.DIB.ImageResolution;
                // The cast assumes the page resolution is the concrete ImGearResolution type. Any
                // other implementation throws InvalidCastException here.
                ImageGear.Core.ImGearResolution res = (ImageGear.Core.ImGearResolution)resIM;
                res.ConvertUnits(ImageGear.Core.ImGearResolutionUnits.INCHES);

                // A zero denominator is not treated as a fraction. The numerator alone is used as
                // the DPI, which avoids dividing by zero.
                if (res.XDenominator != 0)
                {
                    dpiX = (double)res.XNumerator / ((double)res.XDenominator);
                }
                else
                {
                    dpiX = res.XNumerator;
                }

                if (res.YDenominator != 0)
                {
                    dpiY = (double)res.YNumerator / ((double)res.YDenominator);
                }
                else
                {
                    dpiY = res.YNumerator;
                }

                BitmapPalette palette = null;
                if (page.DIB.Palette != null)
                {
                    palette = this.CreateBitmapPalette(page);
                }

                // GetBuffer returns the whole underlying array, which may be longer than the bytes
                // written. BitmapSource.Create reads only height times stride bytes from it.
                convertedBitmapSource = BitmapSource.Create(page.DIB.Width, page.DIB.Height,
                    dpiX, dpiY, bitmapFormat,
                    palette, bitmapDataMemoryStream.GetBuffer(), (int)lineStride);


            }

            
			return convertedBitmapSource;
		}

		/// <summary>
		/// Deduce Pixel format from page bpp, spp and color space
		/// </summary>
		/// <param name="page"></param>
        /// <returns></returns>
        private static AEF GetPixelFormatResolver(ImageGear.Core.ImGearPage page)
		{
			// Low-depth Black0 and White0 pages map to fixed resolvers of 1, 2 or 4 bits. Every
			// other combination falls through to a resolver built from the colour space, channel
			// count and bits per channel.
			if (page.DIB.ColorSpace.Value == ImageGear.Core.ImGearColorSpaceIDs.Gy )
			{
                if (page.DIB.BitDepth == 1)
                {
                    return PixelImageTypes.Gray1;
                }
                if (page.DIB.BitDepth == 2)
                {
                    return PixelImageTypes.Gray2;
                }
                if (page.DIB.BitDepth == 4)
                {
                    return PixelImageTypes.Gray4;
                }
			}
			else if (page.DIB.ColorSpace.Value == ImageGear.Core.ImGearColorSpaceIDs.I ) 
			{
                if (page.DIB.BitDepth == 1)
                {
                    return PixelImageTypes.Binary1;
                }
                if (page.DIB.BitDepth == 2)
                {
                    return PixelImageTypes.Binary2;
                }
                if (page.DIB.BitDepth == 4)
                {
                    return PixelImageTypes.Binary4;
                }
			}

			return new AEF(page.DIB.ColorSpace.Value, page.DIB.ChannelCount, page.DIB.BitsPerChannel);
		}
 
		/// <summary>
		/// Create BmpSource object from ImGearPage object. 
		/// </summary>
		/// <param name="page">The page.</param>
        /// <param name="thumbnailWidth">The thumbnail width.</param>
        /// <param name="thumbnailHeight">The thumbnail height.</param>
        /// <param name="color">The color.</param>
        /// <param name="ppmX">The PM x.</param>
        /// <param name="ppmY">The PM y.</param>
        /// <param name="interpolation">The interpolation.</param>
        /// <returns></returns>
        public BitmapSource ThumbnailFromImGearPage(ImageGear.Core.ImGearPage page, int thumbnailWidth, int thumbnailHeight, System.Windows.Media.Color color, int ppmX, int ppmY, ImageGear.Processing.ImGearInterpolationOptions interpolation)
        {
            // Convert System.Windows.Media.Color to System.Drawing color.
            System.Drawing.Color color1 = System.Drawing.Color.Empty;
            color1 = System.Drawing.Color.FromArgb((int)color.A, (int)color.R, (int)color.G, (int)color.B);

            // A null result means the page could not be rasterized, so it is passed on as null and
            // no conversion is attempted.
            System.Drawing.Bitmap thumbnailBitmap = CreateThumbnailBitmap(page, thumbnailWidth, thumbnailHeight, color1, ppmX, ppmY, interpolation);
            if (thumbnailBitmap == null)
            {
                return null;
            }
            BitmapSource bitmapSource;
            try
            {
                bitmapSource = this.BitmapSourceFromBitmap(thumbnailBitmap);
            }
            finally
            {
                thumbnailBitmap.Dispose();
            }

            return bitmapSource;
        }

		/// <summary>
		/// Gets the ImageSource from bitmap.
		/// </summary>
		/// <param name="bitmap">The bitmap.</param>
		/// <returns></returns>
		public BitmapSource BitmapSourceFromBitmap(System.Drawing.Bitmap bitmap)
		{
			// GetHbitmap creates a GDI handle that is released once the copy is made.
			IntPtr hBitmap = bitmap.GetHbitmap( );
			BitmapSource bitmapSource;
			try
			{
				bitmapSource = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(
					hBitmap, IntPtr.Zero, Int32Rect.Empty,
					System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions( ));
			}
			finally
			{
				DeleteObject(hBitmap);
			}

			return bitmapSource;
		}

		[DllImport("gdi32.dll")]
		private static extern bool DeleteObject(IntPtr hObject);
		#endregion

		#region Resize Methods

        /// <summary>
        /// Create thumbnail bitmap from page.
        /// </summary>
        /// <param name="page">The page.</param>
        /// <param name="thumbnailWidth">Width of the thumbnail.</param>
        /// <param name="thumbnailHeight">Height of the thumbnail.</param>
        /// <param name="color">The color.</param>
        /// <param name="ppmX">The PPM X.</param>
        /// <param name="ppmY">The PPM Y.</param>
        /// <param name="interpolation">The interpolation.</param>
        /// <returns></returns>
        private static System.Drawing.Bitmap CreateThumbnailBitmap(ImageGear.Core.ImGearPage page, int thumbnailWidth, int thumbnailHeight, System.Drawing.Color color, int ppmX, int ppmY, ImageGear.Processing.ImGearInterpolationOptions interpolation)
		{
            if (page is ImageGear.Core.ImGearVectorPage)
			{
                // A vector page is replaced by its rasterized copy, so the caller's page is left
                // unchanged.
                page = ((ImageGear.Core.ImGearVectorPage)page).Rasterize();
			}
			
			// Make sure page is rasterized.
            if ( ! (page is ImageGear.Core.ImGearRasterPage) )
			{
				return null;
			}

			int sourceWidth = page.DIB.Width;
			int sourceHeight = page.DIB.Height;

            ImageGear.Core.ImGearRectangle source;
            ImageGear.Core.ImGearRectangle destination;

			source = new ImageGear.Core.ImGearRectangle(sourceWidth, sourceHeight);
			destination = new ImageGear.Core.ImGearRectangle(sourceWidth, sourceHeight);
			// If either thumbnail size or either page size is not positive, the destination stays
			// at the full source size and no scaling happens.
			if (thumbnailWidth > 0 && thumbnailHeight > 0)
			{
				if (page.DIB.Width > 0)
				{
					if (page.DIB.Height > 0)
					{
						// The smaller of the two ratios keeps the aspect ratio and fits the image
						// inside the box. For example, a 1000 by 500 page into a 100 by 100 box
						// gives 0.1, which becomes 100 by 50.
						float resize = Math.Min((float)thumbnailWidth / page.DIB.Width , (float)thumbnailHeight / page.DIB.Height);
						int cx = (int)(page.DIB.Width * resize);
						if (cx < 1)
						{
							cx = 1;
						}
						int cy = (int)(page.DIB.Height * resize);
						
						if (cy < 1)
						{
							cy = 1;
						}

						// The destination is built from cx and cy, so each side is at least 1.
						destination = new ImageGear.Core.ImGearRectangle(cx, cy);
					}
				}
			}

            ImageGear.Core.ImGearRGBQuad backgroundColor;
			// Proper colors supplied.
			if (color != System.Drawing.Color.Empty)
			{
				backgroundColor = new ImageGear.Core.ImGearRGBQuad(color.R, color.G, color.B);
			}
			else // Color is empty
			{
				// Black
				backgroundColor = new ImageGear.Core.ImGearRGBQuad(0,0,0);
			}

			return ImageGear.Processing.ImGearRasterProcessing.Export(page as ImageGear.Core.ImGearRasterPage, source, destination, destination, interpolation, 
                backgroundColor, ppmX, ppmY); 
		}
		#endregion		
	}
}
