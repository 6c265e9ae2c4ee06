/*
 * Converts one PDF page-content image into base64 image data, a transform string, an optional
 * base64 PNG mask and an identifier taken from the conversion context. Process is the single entry
 * point: it builds the placement matrix, loads any soft or position mask through SaveMask, then
 * picks one of three encodings. It can pass the encoded stream through, load the raw stream as an
 * image and save it as LZW TIFF, or render the image to a page and save it as LZW TIFF or PNG. The
 * filter checks clear and set the isAscii85 and isAsciiHex fields, which the stream readers later
 * use, so a check must run before the matching read. Images with no mask flags and no soft mask,
 * for which conversionContext.M.C already returns a result, skip encoding and take their
 * identifier from that result.
 */
using System;
using System.IO;
using ImageGear.Formats;
using ImageGear.Formats.PDF;
using ImageGear.Core;

namespace A
{
    /// <summary>
    /// The public getters expose what Process fills in, so they hold only defaults until Process
    /// has run.
    /// </summary>
    internal class CPD
    {
		ImGearPDEImage image;
		XOD imageStyle;
        SMD colorHelper;
        ImGearDoublePoint[] points = new ImGearDoublePoint[0];

        /// <summary>
        /// Supplies colorHelper at construction and the M member whose C and D results give
        /// ImageDataId.
        /// </summary>
        UPD conversionContext;

        /// <summary>
        /// Tested as a bit of the numeric image flags in GetSoftMaskPage; the attribute decode
        /// array is passed on only when this bit is set.
        /// </summary>
        const int DecodeArrayFlag = 8;

        public CPD(ImGearPDEImage image, XOD imageStyle, UPD conversionContext )
        {
            this.imageStyle = imageStyle;
            this.colorHelper = conversionContext.A.A;
            this.image = image;
            this.conversionContext = conversionContext;
            // Mask stays null unless LoadSoftMask or LoadMask finds a mask.
            this.Mask = null;
        }

		/// <summary>
		/// Only PdfImageHasFilter writes these, and it clears both first; GetImageBase64 and
		/// SaveCCITTImage read them to unwrap an ASCII-encoded stream, so the matching filter check
		/// has to run just before those reads.
		/// </summary>
		bool isAscii85;
		bool isAsciiHex;

        /// <summary>
        /// Set from the image's pixel width and height in Process; SavePng tests its area and M.D
        /// receives both sides.
        /// </summary>
        ImGearDoubleRectangle rectangle;
        public ImGearDoubleRectangle Rectangle
        {
            get { return this.rectangle; }
            set { this.rectangle = value; }
        }

        string imageType;
        public string ImageType
        {
            get { return this.imageType; }
            internal set { this.imageType = value; }
        }

        string transform;
		public string Transform
        {
            get { return this.transform; }
            internal set { this.transform = value; }
        }

        string imageDataId;
        public string ImageDataId
        {
            get { return this.imageDataId; }
            internal set { this.imageDataId = value; }
        }

        /// <summary>
        /// Filled by GetImageBase64, SaveCCITTImage or the page-save branch of Process and then
        /// handed to M.D; it stays null when conversion is skipped.
        /// </summary>
        string imageDataBase64;
        private string ImageDataBase64
        {
            get { return this.imageDataBase64; }
            set { this.imageDataBase64 = value; }
        }

        ZOD mask;
        public ZOD Mask
        {
            get { return this.mask; }
            internal set { this.mask = value; }
        }

        /// <summary>
        /// Fills Rectangle, Transform, Mask, ImageType, ImageDataBase64 and ImageDataId where its
        /// branch applies; ImageType and ImageDataBase64 stay unset on the skip path.
        /// </summary>
        public void Process()
        {
            ImGearPDEImageAttrs imageAttrs = this.image.GetAttributes();
			this.Rectangle = new ImGearDoubleRectangle(imageAttrs.Width, imageAttrs.Height);

            // Starts from the matrix that imageStyle.S returns; the four calls below are composed
            // onto it in order.
            double [,] flip = this.imageStyle.S();

            // Maps the image's own space to a unit square, then mirrors it vertically about its
            // middle. For a 200x100 image: scale by 0.005 and 0.01, shift by 50, flip Y, shift
            // back by 50. The half height is computed in floating point, so an odd height such as
            // 101 shifts by 50.5.
            flip = XOD.N(flip, 1.0 / imageAttrs.Width, 1.0 / imageAttrs.Height, true);
            flip = XOD.O(flip, 0, imageAttrs.Height / 2.0, true);
            flip = XOD.N(flip, 1.0, -1.0, true);
            flip = XOD.O(flip, 0, -imageAttrs.Height / 2.0, true);
            
			this.Transform = YQD.QB(flip);

            //
            // Get image and soft-mask data.
            //
            bool isMask = false;
            bool isMaskedByColor = false;
            // A MASK image is rendered with the fill color from GetMaskColor and always goes to
            // the PNG branch, never to pass-through or TIFF.
            if ((imageAttrs.Flags & ImGearPDEImageAttrFlags.MASK) != 0)
                isMask = true;

            // The soft mask is loaded before the position mask, so when both apply SaveMask runs
            // twice and the second result replaces the first in Mask.
            this.LoadSoftMask(imageAttrs);
            this.LoadMask(imageAttrs);

            if ((imageAttrs.Flags & ImGearPDEImageAttrFlags.MASKED_BY_COLOR) != 0)
                isMaskedByColor = true;

            bool  isConverted = true;
            // Encoding is skipped only for an image with none of the three mask flags, no soft
            // mask and a non-null IsMetaImage result; every other image is encoded below.
            if (!isMask && !isMaskedByColor && (imageAttrs.Flags & ImGearPDEImageAttrFlags.MASKED_BY_POSITION) == 0)
            {
                if (!this.image.HasSoftMask && this.IsMetaImage(this.image))
                {
                    isConverted = false;
                }
            }

			if(isConverted)
			{
				// IsImageDCT comes first in this condition, so it always runs here and leaves the
				// ASCII flags that GetImageBase64 then reads.
				if (this.IsImageDCT() && !isMask && !isMaskedByColor)
				{
					this.GetImageBase64(JRD.B(22046));
				}
				else
				{
					// IsImageCCITT is reached only when the PDFCCITT filter is registered; it
					// resets the ASCII flags that SaveCCITTImage uses.
					if (ImGearFileFormats.Filters.Contains(ImGearFormats.PDFCCITT) &&
                        this.IsImageCCITT() && !isMask && !isMaskedByColor)
					{
						this.SaveCCITTImage();
					}
					else
					{
						// For a non-mask image this is a default quad; it is passed to image.SH
						// together with the image.
						ImGearRGBQuad maskColor = this.GetMaskColor(isMask);
                        ImGearPage page = this.image.SH(maskColor);

						if (isMaskedByColor)
							page = this.GetApplyColorMask(page);

						using (MemoryStream imbase64Stream = new MemoryStream())
						{
							// LZW TIFF is used only for an unmasked page that
							// ConvertToFlateAccepted approves; mask and color-masked pages are
							// always written as PNG.
							if (!isMask && !isMaskedByColor && this.ConvertToFlateAccepted(page))
							{
								this.Save(page, imbase64Stream);
							}
							else
							{
								this.SavePng(page, imbase64Stream);
							}
							this.ImageDataBase64 = Convert.ToBase64String(imbase64Stream.ToArray());;
						}
					}
				}
			}


			string imageDataId = String.Empty;
			UPD.RPD msd;
			// Both branches take the identifier from msd.C; the encoded branch passes data, type
			// and size to M.D, while the other passes only the image to M.C.
			if (isConverted)
			{
                msd = this.conversionContext.M.D(this.image, this.ImageDataBase64, this.ImageType, this.Rectangle.Width, this.Rectangle.Height);
                imageDataId = msd.C;
            }
			else
			{
                msd = this.conversionContext.M.C(this.image);
                imageDataId = msd.C;
            }
			this.ImageDataId = imageDataId;
        }

        /// <summary>
        /// True when M.C returns non-null for the image; Process repeats the same call later to
        /// read the identifier.
        /// </summary>
        bool IsMetaImage(ImGearPDEImage image)
        {
            UPD.RPD md = this.conversionContext.M.C(image);
            return ( md != null ? true : false );
        }

        void SavePng(ImGearPage page, MemoryStream imbase64Stream )
        {
            this.ImageType = JRD.B(22053);
            ImGearSaveOptions saveOptions = new ImGearSaveOptions();
            // Pages under 64 pixels in area are saved without an embedded color profile: 7x9 = 63
            // skips it, while 8x8 = 64 keeps it.
            if (System.Math.Abs(this.Rectangle.Width * this.Rectangle.Height) < 64)
            {
                saveOptions.EmbedColorProfile = false;
            }
            ImGearFileFormats.SavePage(page, imbase64Stream, 0, ImGearSavingModes.SEQUENTIAL, ImGearSavingFormats.PNG, saveOptions );
        }

        /// <summary>
        /// Writes the page as LZW TIFF and records the type from JRD.B(22046), the same key the
        /// pass-through branch in Process uses.
        /// </summary>
        void Save(ImGearPage page, MemoryStream imbase64Stream)
        {
            this.ImageType = JRD.B(22046);
            ImGearFileFormats.SavePage(page, imbase64Stream, 0, ImGearSavingModes.SEQUENTIAL, ImGearSavingFormats.TIFFLZW);
        }

        void LoadMask(ImGearPDEImageAttrs imageAttrs )
        {
            // The mask stream from image.QH is disposed after its page has been saved by SaveMask.
            if ((imageAttrs.Flags & ImGearPDEImageAttrFlags.MASKED_BY_POSITION) != 0)
            {
                using (ImGearPDFBasStream pmask = this.image.QH())
                {
                    ImGearPage page = this.GetHardMaskPage(pmask);
                    this.SaveMask(page, imageAttrs.Width, imageAttrs.Height);
                }
            }        
        }

        void LoadSoftMask(ImGearPDEImageAttrs imageAttrs )
        {
            if (this.image.HasSoftMask)
            {
                using (ImGearPDEImage softMask = this.image.GetSoftMask())
                {
                    ImGearPage page = this.GetSoftMaskPage(softMask);
                    this.SaveMask(page, imageAttrs.Width, imageAttrs.Height);
                }
            }
        }

        /// <summary>
        /// Decodes a soft-mask image into a page: it reads the flags, optional decode array,
        /// optional color table and raw data, expands 1-bit gray data to 8 bits, then builds the
        /// page through ImGearPDEImage.TH.
        /// </summary>
        internal ImGearPage GetSoftMaskPage(ImGearPDEImage imageSoftMask)
        {
            bool force = false;
            ImGearPDEColorSpace colorSpace = imageSoftMask.GetColorSpace();
            ImGearPDEImageAttrs imageAttrs = imageSoftMask.GetAttributes();
            // With the MASK flag the color space is dropped, so componentCount falls back to 1 and
            // force is passed as true.
            if ((imageAttrs.Flags & ImGearPDEImageAttrFlags.MASK) != 0)
            {
                if (colorSpace != null)
                    colorSpace.Dispose();
                colorSpace = null;
                force = true;
            }

            int[] decodes = null;
            if (((int)imageAttrs.Flags & DecodeArrayFlag) > 0)
                decodes = imageAttrs.Decode;

            ImGearPDEFilterArray filterArray = imageSoftMask.GetFilterArray();

            byte[] cTable = null;
            if (colorSpace != null)
            {
                // A color table is read only for a color space whose name matches JRD.B(1047);
                // otherwise TH gets null.
                if (colorSpace.Name.String == JRD.B(1047))
                {
                    cTable = colorSpace.GetCTable();
                }
            }

            byte[] data = imageSoftMask.GetData();

            int componentCount = colorSpace != null ? colorSpace.ColorComponents : 1;
            int bitsPerComponent = imageAttrs.BitsPerComponent;

            // For 2- or 4-bit data ConvertTo8Bpp returns the same buffer and bitsPerComponent
            // keeps its value, so TH receives the original packing.
            if (bitsPerComponent < 8 && componentCount == 1) //since we have to expand we'll do this since only 1 bit is defined
            {
                data = this.ConvertTo8Bpp(data, imageAttrs, decodes);
                if (bitsPerComponent == 1)
                    bitsPerComponent = 8;
            }   
            byte[] imBuffer = data;
            ImGearPage page = ImGearPDEImage.TH(imageAttrs.Width,
			                                                  imageAttrs.Height,
			                                                  componentCount,
			                                                  bitsPerComponent,
			                                                  imBuffer,
			                                                  cTable,
			                                                  decodes,
			                                                  force,
			                                                  new ImGearRGBQuad() );

            // Disposed here unless the MASK branch already disposed it and set it to null.
            if (colorSpace != null) colorSpace.Dispose();
            return page;
        }

        /// <summary>
        /// Expands 1-bit rows, each padded to whole bytes, into one byte per pixel without row
        /// padding; any other depth returns the input array itself.
        /// </summary>
        byte[] ConvertTo8Bpp( byte[] buffer, ImGearPDEImageAttrs imageAttrs, int[] decodes )
        {
            if ( imageAttrs.BitsPerComponent == 1)
            {
                int white=1, black=0;
                if( decodes != null)
                {
                    // Decode entries are fixed-point values rounded to integers, then scaled by
                    // 255; with no decode array a set bit gives 255 and a clear bit 0, while a
                    // decode array of 1 then 0 reverses that to 0 and 255.
                    white = ImGearPDF.FixedRoundToInt(decodes[1]);
                    black = ImGearPDF.FixedRoundToInt(decodes[0]);
                }

                black = black * 255;
                white = white * 255;

                int width = imageAttrs.Width;
                int height = imageAttrs.Height;

                // Negative sizes, or a pixel count that would not fit in an int, throw because the
                // output array is sized and indexed with int.
                if (width < 0 || height < 0 || (long)width * height > int.MaxValue)
                    throw new InvalidDataException("Image dimensions are out of range.");

                // Each row takes (width + 7) / 8 bytes, so a 10x3 image needs 2 * 3 = 6 input
                // bytes.
                long requiredLength = (((long)width + 7) / 8) * height;
                if (buffer == null || buffer.LongLength < requiredLength)
                    throw new InvalidDataException("Image data is shorter than its dimensions require.");

                byte[] buffer8Bpp = new byte[width * height]; //not handling byte alignment - one byte per pixel - conversion        
                int bitIndex = 0;
                int ibStride = (int)(((long)width + 7) / 8);

                for (int row = 0; row < height; row++)
                {                    
                    int buffer8Row = row * width;
                    for (int x = 0; x < width; x++)
                    {
                        // Bits are read most significant first: for x = 9, byteIndex is 1 and
                        // bitValue is 6, which tests mask 0x40 in the row's second byte.
                        int byteIndex = x / 8;
                        int bitValue = 7 - (x % 8);
                        buffer8Bpp[buffer8Row + x] = (byte)(((buffer[bitIndex + byteIndex] & (1 << bitValue)) > 0) ? white : black);
                    }
                    // Steps by the padded stride, so unused low bits at the end of each input row
                    // are skipped.
                    bitIndex += ibStride;
                }  
                return buffer8Bpp;
            }
            else
            {
                return buffer;
            }
        }

        /// <summary>
        /// Returns a default quad unless the image is a mask with a graphic state holding a fill
        /// color, in which case the color comes from colorHelper.L.
        /// </summary>
        ImGearRGBQuad GetMaskColor(bool isMask)
        {
            ImGearRGBQuad maskColor = new ImGearRGBQuad();

            if (isMask)
            {
                if (this.image.HasGState)
                {
                    using (ImGearPDEGraphicState gstate = this.image.GetGState())
                    {
                        if (gstate.FillColorSpec != null)
                        {
                            string colorHex = this.colorHelper.L(gstate.FillColorSpec);
                            // Skips the first character and reads three two-digit hex pairs, so
                            // "#FF8000" gives 255, 128, 0; a string shorter than seven characters
                            // throws.
                            maskColor.Red = Byte.Parse(colorHex.Substring(1, 2), System.Globalization.NumberStyles.HexNumber);
                            maskColor.Green = Byte.Parse(colorHex.Substring(3, 2), System.Globalization.NumberStyles.HexNumber);
                            maskColor.Blue = Byte.Parse(colorHex.Substring(5, 2), System.Globalization.NumberStyles.HexNumber);
                        }
                    }
                }
            } 
            return maskColor;

        }

        /// <summary>
        /// Copies the still-encoded stream bytes, after removing any ASCII wrapper noted by the
        /// last filter check, into ImageDataBase64 with the given type.
        /// </summary>
        void GetImageBase64(string imageType)
        {
            //
            // Store DCT-filtered image data as base64 string.
            // 

            int dataLength = this.image.DataLength;

            // An XObject uses DataLength unless its dictionary holds an integer under the
            // JRD.B(14498) key, which then wins; an inline image uses EncodedLength.
            if (this.image.IsXObject)
            {
                ImGearPDFAtom length = new ImGearPDFAtom(JRD.B(14498));
                using (ImGearPDFBasDict dict = this.image.GetDictionary())
                {
                    if (dict.Known(length))
                    {
                        using (ImGearPDFBasObj tempLength = dict.Get(new ImGearPDFAtom(JRD.B(14498))))
                        {
                            if (tempLength.Type == ImGearPDFBasicType.INTEGER)
                                dataLength = ((ImGearPDFBasInt)tempLength).Value;
                        }
                    }
                }
            }
            else
            {
                dataLength = this.image.EncodedLength;
            }
            byte[] buffer;
            using (ImGearPDFStream imageStream = this.image.GetDataStream(ImGearPDEImageDataFlags.ENCODED))
            {
                buffer = imageStream.Read(dataLength, 1);
            }
            // When a wrapper flag is set the buffer is replaced by the result of APD.D or BPD.A on
            // its ASCII text.
            if (this.isAscii85)
                buffer = APD.D(System.Text.Encoding.ASCII.GetString(buffer));
            else if (this.isAsciiHex)
                buffer = BPD.A(System.Text.Encoding.ASCII.GetString(buffer));

            this.ImageType = imageType;
            this.ImageDataBase64 = Convert.ToBase64String(buffer);
        }

        /// <summary>
        /// Reads and unwraps the stream the same way as GetImageBase64, loads the bytes as a raster
        /// page and stores them re-saved through Save.
        /// </summary>
        void SaveCCITTImage()
        {
            //
            // Store CCITT-filtered image data as base64 string.
            // 

            int dataLength = this.image.DataLength;

            if (this.image.IsXObject)
            {
                ImGearPDFAtom length = new ImGearPDFAtom(JRD.B(14498));
                using (ImGearPDFBasDict dict = this.image.GetDictionary())
                {
                    if (dict.Known(length))
                    {
                        using (ImGearPDFBasObj tempLength = dict.Get(new ImGearPDFAtom(JRD.B(14498))))
                        {
                            if (tempLength.Type == ImGearPDFBasicType.INTEGER)
                                dataLength = ((ImGearPDFBasInt)tempLength).Value;
                        }
                    }
                }
            }
            else
            {
                dataLength = this.image.EncodedLength;
            }
            byte[] buffer;
            using (ImGearPDFStream imageStream = this.image.GetDataStream(ImGearPDEImageDataFlags.ENCODED))
            {
                buffer = imageStream.Read(dataLength, 1);
            }
            if (this.isAscii85)
                buffer = APD.D(System.Text.Encoding.ASCII.GetString(buffer));
            else if (this.isAsciiHex)
                buffer = BPD.A(System.Text.Encoding.ASCII.GetString(buffer));


            this.ImageType = JRD.B(22046);

            ImGearRasterPage tmpImage = null;
            using (MemoryStream tmpStream = new MemoryStream(buffer))
            {
                // Loads page 0 from the raw bytes; the cast throws if the loaded page is not a
                // raster page.
                tmpImage = (ImGearRasterPage)ImGearFileFormats.LoadPage(tmpStream, 0);
            }

            using (MemoryStream imbase64Stream = new MemoryStream())
            {
                this.Save(tmpImage, imbase64Stream);
                this.ImageDataBase64 = Convert.ToBase64String(imbase64Stream.ToArray());;
            }
        }

        ImGearPage GetApplyColorMask(ImGearPage img)
        {
            // Set all colors within the mask ranges to transparent
            int[] colorMask = this.image.GetColorMask();
            // Pixel tests below read this clone, taken before img is converted to RGB, while the
            // alpha writes go to img.
            ImGearPage savePage = img.Clone();
            ImGearColorSpace cs = new ImGearColorSpace(ImGearColorSpaceIDs.RGB_NOC);
            ImageGear.Processing.ImGearRasterProcessing.ConvertColorSpace((ImGearRasterPage)img, cs);
            for (int y = 0; y < savePage.DIB.Height; y++)
            {
                ImGearArrayRef raster = savePage.DIB.GetRaster(y);

                // Rows of 1- and 4-bit pages are left untouched; every other depth is tested pixel
                // by pixel.
                switch (savePage.DIB.BitDepth)
                {
                    case 1:
                        break;
                    case 4:
                        break;
                    default:
                        for (int x = 0; x < savePage.DIB.Width; x++)
                        {
                            ImGearPixel px = savePage.DIB.GetPixelCopy(x, y);
                            bool withinMask = true;

                            // colorMask holds a minimum and maximum per channel; with
                            // 0,10,0,10,0,10 a pixel 5,5,20 fails on its third channel and stays
                            // opaque.
                            for (int i = 0, j = System.Math.Min(savePage.DIB.ChannelCount, colorMask.Length / 2); i < j; i++)
                            {
                                if (px[i] < colorMask[i * 2] || px[i] > colorMask[i * 2 + 1])
                                {
                                    withinMask = false;
                                }
                            }
                            if (withinMask)
                            {
                                // A matching pixel gets channel 3 set to 0 in img, and img is what
                                // the method returns.
                                ImGearPixel maskPixel = img.DIB.GetPixelCopy(x, y);
                                maskPixel[3] = 0;
                                img.DIB.UpdatePixelFrom(x, y, maskPixel);
                            }
                        }

                        break;
                }
            }
            return img;
        }

        /// <summary>
        /// Builds a one-component, 1-bit page from the mask stream's bytes, with the width and
        /// height read from its dictionary and force set to true.
        /// </summary>
        ImGearPage GetHardMaskPage(ImGearPDFBasStream maskStream)
        {
            ImGearPage page = null;
            ImGearPDFBasDict dict = maskStream.Dict;
            try
            {
                // Each entry is cast to an integer object, so an entry of another type throws;
                // both objects are disposed after use.
                using (ImGearPDFBasInt w = (ImGearPDFBasInt)dict.Get(new ImGearPDFAtom(JRD.B(638))))
                {
                    using (ImGearPDFBasInt h = (ImGearPDFBasInt)dict.Get(new ImGearPDFAtom(JRD.B(649))))
                    {
                        int width = w.Value;
                        int height = h.Value;
                        byte[] buffer = maskStream.Value;
                        page = ImGearPDEImage.TH(w.Value,
                                                               h.Value,
                                                               1,
                                                               1,
                                                               buffer,
                                                               null,
                                                               null,
                                                               true,
                                                               new ImGearRGBQuad(0xFF));
                    }
                }
            }
            finally
            {
                // The dictionary is disposed in the finally block, even when a cast or the page
                // build throws.
                if (dict != null)
                {
                    dict.Dispose();
                }
            }
            return page;
        }

        /// <summary>
        /// Rejects single-channel, paletted or under-8-bit pages, and otherwise accepts when any
        /// filter on the source image matches one of four names.
        /// </summary>
        bool ConvertToFlateAccepted(ImGearPage image)
        {
            bool accepted = false;
            ImGearPDEFilterArray filterArray = this.image.GetFilterArray();

            if (image.DIB.ChannelCount == 1 || ((image.DIB.Palette != null) || image.DIB.ChannelDepths[0] < 8))
            {
                accepted = false; ;
            }
            else
            {
                for (int i = 0; i < filterArray.Count; i++)
                {
                    ImGearPDEFilterSpec filterSpec = filterArray.GetSpec(i);
                    ImGearPDFAtom name = filterSpec.Name;
                    filterSpec.C();
                    string nameString = name.String;

                    // The third and fourth names are the same ones IsImageDCT and IsImageCCITT
                    // look for.
                    if (nameString == JRD.B(22060) ||
                        nameString == JRD.B(22079) ||
                        nameString == JRD.B(22102) ||
                        nameString == JRD.B(22121))
                    {
                        accepted = true;
                        break;
                    }
                }
            }
            return accepted;
        }

        bool IsImageDCT()
        {
            return this.PdfImageHasFilter(JRD.B(22102));
        }

        bool IsImageCCITT()
        {
            return this.PdfImageHasFilter(JRD.B(22121));
        }

        /// <summary>
        /// True only when the image does not have 4 color components and has either the given
        /// filter alone, or an ASCII filter followed by the given filter.
        /// </summary>
        bool PdfImageHasFilter(string filterString)
        {
            bool isCCITT = true;
            this.isAsciiHex = false;
            this.isAscii85 = false;
            ImGearPDEFilterArray filterArray = this.image.GetFilterArray();
            ImGearPDEFilterSpec filterSpec = null;

            //
            // Check for CMYK data img.  ImageGear will do the convert.
            // 
            using (ImGearPDEColorSpace diColor = this.image.GetColorSpace())
            {
                // A 4-component color space returns false before any filter is read, with both
                // ASCII flags already cleared.
                if (diColor != null)
                {
                    if (diColor.ColorComponents == 4)
                        return false;
                }
            }

            // Zero filters or more than two always give false.
            if (filterArray.Count > 2 || filterArray.Count < 1)
            {
                 isCCITT = false;
            }
            else if (filterArray.Count == 1)
            {
                filterSpec = filterArray.GetSpec(0);
                ImGearPDFAtom name = filterSpec.Name;
                filterSpec.C();
                string nameString = name.String;
                if (nameString != filterString)
                {
                     isCCITT = false;
                }
            }
            else if (filterArray.Count == 2)
            {
                filterSpec = filterArray.GetSpec(0);
                ImGearPDFAtom asciiFilter = filterSpec.Name;
                filterSpec.C();
                string nameString = asciiFilter.String;

                // The first of two filters must match one of two ASCII names; its flag stays set
                // even when the second filter then fails the match.
                if (nameString == JRD.B(22140))
                {
                    this.isAsciiHex = true;
                }
                else if (nameString == JRD.B(22169))
                {
                    this.isAscii85 = true;
                }
                else
                {
                     isCCITT = false;
                }

                filterSpec = filterArray.GetSpec(1);
                ImGearPDFAtom filter = filterSpec.Name;
                filterSpec.C();
                nameString = filter.String;
                if (nameString != filterString)
                {
                     isCCITT = false;
                }
            }
            return isCCITT;
        }

        /// <summary>
        /// Encodes the mask page as PNG into a new ZOD, whose Width and Height come from the
        /// arguments, which callers take from the parent image, not from the mask page.
        /// </summary>
        void SaveMask(ImGearPage maskImage, int width, int height)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                ImGearFileFormats.SavePage(maskImage, ms, 0, ImGearSavingModes.SEQUENTIAL, ImGearSavingFormats.PNG);
                byte[] imbase64 = ms.ToArray();
                this.Mask = new ZOD();
                this.Mask.ImageBase64 = Convert.ToBase64String(imbase64);
                this.Mask.Width = width;
                this.Mask.Height = height;

            }
        }
    }
}
