/*
 * Turns one PDE image into output data: a transform string, image bytes as Base64 with a type, an
 * id from the owner's image registry and an optional mask. N drives the work: it builds the
 * transform from the state matrix and stores any soft or position mask. It then either reuses a
 * registered image or produces data by copying the encoded stream, transcoding it, or decoding and
 * re-saving it, and finally registers or looks up the image through owner.M to set ImageDataId.
 * HasImageFilter sets the two text-filter flags that CopyEncodedData and TranscodeEncodedData
 * read, so one of the Can checks must run just before either of them. Masks are kept as PNG Base64
 * in a UQD.
 */
using ImageGear.Core;
using ImageGear.Formats;
using ImageGear.Formats.PDF;
using ImageGear.Processing;
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace A
{
    class XQD
    {
        private ImGearPDEImage image;
        private ZLD state;
        private MOD colorConverter;
        private DPD owner;
        /// <summary>
        /// Set by HasImageFilter when the first of two filters is one of the two recognised text
        /// filters. The encoded bytes are then read as ASCII text and decoded before use.
        /// </summary>
        private bool decodeTextFilterOne;
        private bool decodeTextFilterTwo;
        private ImGearDoubleRectangle rectangle;
        private string imageType;
        private string transform;
        private string imageDataId;
        private string imageDataBase64;
        private UQD mask;
        private ImGearDoublePoint[] points = new ImGearDoublePoint[0];

        /// <summary>
        /// The color converter comes from owner.A.A and is used only to turn a mask's fill color
        /// into RGB.
        /// </summary>
        public XQD(ImGearPDEImage image, ZLD state, DPD owner)
        {
            this.state = state;
            this.colorConverter = owner.A.A;
            this.image = image;
            this.owner = owner;
            this.Mask = null;
        }

        public ImGearDoubleRectangle Rectangle
        {
            get { return this.rectangle; }
            set { this.rectangle = value; }
        }

        public string ImageType
        {
            get { return this.imageType; }
            internal set { this.imageType = value; }
        }

        public string Transform
        {
            get { return this.transform; }
            internal set { this.transform = value; }
        }

        public string ImageDataId
        {
            get { return this.imageDataId; }
            internal set { this.imageDataId = value; }
        }

        private string ImageDataBase64
        {
            get { return this.imageDataBase64; }
            set { this.imageDataBase64 = value; }
        }

        public UQD Mask
        {
            get { return this.mask; }
            internal set { this.mask = value; }
        }

        public void N()
        {
            ImGearPDEImageAttrs attributes = this.image.GetAttributes();
            // The rectangle carries the pixel width and height. These later go to the registry and
            // decide whether a PNG keeps its color profile.
            this.Rectangle = new ImGearDoubleRectangle((double)attributes.Width, (double)attributes.Height);
            double[,] matrix = this.state.S();
            // The state matrix is first scaled by the reciprocal of the pixel size, so a 200 by
            // 100 image gets factors 0.005 and 0.01.
            matrix = ZLD.N(matrix, 1.0 / attributes.Width, 1.0 / attributes.Height, true);
            // The half height is computed in floating point, so for an odd height of 5 the flip
            // axis lies at 2.5.
            matrix = ZLD.O(matrix, 0.0, attributes.Height / 2.0, true);
            // Shifting by half the height, mirroring y with a factor of -1 and shifting back flips
            // the image vertically about that axis. For height 100 the shifts are 50 and -50.
            matrix = ZLD.N(matrix, 1.0, -1.0, true);
            matrix = ZLD.O(matrix, 0.0, -attributes.Height / 2.0, true);
            // KQD.QB turns the finished matrix into the string stored in Transform.
            this.Transform = KQD.QB(matrix);
            bool isMask = false;
            bool isColorMasked = false;
            if ((attributes.Flags & ImGearPDEImageAttrFlags.MASK) != 0)
            {
                isMask = true;
            }
            // Masks are extracted before the data decision, even when the image data itself is
            // reused. A position mask, extracted second, replaces a soft mask stored first.
            this.ExtractSoftMask(attributes);
            this.ExtractPositionMask(attributes);
            if ((attributes.Flags & ImGearPDEImageAttrFlags.MASKED_BY_COLOR) != 0)
            {
                isColorMasked = true;
            }
            bool needsData = true;
            // Data is skipped only for an image with no mask of any kind that the owner's registry
            // already knows; its existing entry then supplies the id.
            if (!isMask && !isColorMasked && (attributes.Flags & ImGearPDEImageAttrFlags.MASKED_BY_POSITION) == 0 && !this.image.HasSoftMask && this.IsImageRegistered(this.image))
            {
                needsData = false;
            }
            if (needsData)
            {
                // Mask and color-masked images skip both stream paths and are always decoded,
                // which is where the mask color and the color mask are applied. Transcoding is
                // tried only when the JPEG 2000 filter is loaded.
                if (this.CanCopyEncodedData() && !isMask && !isColorMasked)
                {
                    this.CopyEncodedData(JRD.B(29497));
                }
                else if (ImGearFileFormats.Filters.Contains(ImGearFormats.JPEG2K) && this.CanTranscodeEncodedData() && !isMask && !isColorMasked)
                {
                    this.TranscodeEncodedData();
                }
                else
                {
                    // GetMaskColor returns a zeroed color unless the image is a mask whose graphic
                    // state has a fill color.
                    ImGearRGBQuad maskColor = this.GetMaskColor(isMask);
                    ImGearPage page = this.image.ZM(maskColor);
                    if (isColorMasked)
                    {
                        page = this.ApplyColorMask(page);
                    }
                    using (MemoryStream memoryStream = new MemoryStream())
                    {
                        // Only an image with neither kind of mask may be saved as JPEG; the alpha
                        // written by ApplyColorMask always goes through SaveLossless.
                        if (!isMask && !isColorMasked && this.CanSaveCompressed(page))
                        {
                            this.SaveCompressed(page, memoryStream);
                        }
                        else
                        {
                            this.SaveLossless(page, memoryStream);
                        }
                        this.ImageDataBase64 = Convert.ToBase64String(memoryStream.ToArray());
                    }
                }
            }
            string id = string.Empty;
            if (needsData)
            {
                // D registers the new Base64 data with its type and size and returns the entry
                // holding the id. C only looks up an image already registered, which
                // IsImageRegistered confirmed before needsData was cleared.
                DPD.APD entry = this.owner.M.D(this.image, this.ImageDataBase64, this.ImageType, this.Rectangle.Width, this.Rectangle.Height);
                id = entry.C;
            }
            else
            {
                DPD.APD entry = this.owner.M.C(this.image);
                id = entry.C;
            }
            this.ImageDataId = id;
        }

        private bool IsImageRegistered(ImGearPDEImage source)
        {
            DPD.APD entry = this.owner.M.C(source);
            return entry != null;
        }

        private void SaveLossless(ImGearPage page, MemoryStream stream)
        {
            this.ImageType = JRD.B(26913);
            ImGearSaveOptions options = new ImGearSaveOptions();
            ImGearDoubleRectangle bounds = this.Rectangle;
            // Color profile embedding is turned off when width times height is under 64. A 7 by 9
            // image (63) goes without one, while an 8 by 8 image (64) keeps the option's default.
            if (Math.Abs(bounds.Width * this.Rectangle.Height) < 64.0)
            {
                options.EmbedColorProfile = false;
            }
            ImGearFileFormats.SavePage(page, stream, 0, ImGearSavingModes.OVERWRITE, ImGearSavingFormats.PNG, options);
        }

        private void SaveCompressed(ImGearPage page, MemoryStream stream)
        {
            this.ImageType = JRD.B(29497);
            // Saved as JPEG with default options, under the same JRD.B(29497) type that N passes
            // to CopyEncodedData.
            ImGearFileFormats.SavePage(page, stream, 0, ImGearSavingModes.OVERWRITE, ImGearSavingFormats.JPG);
        }

        private void ExtractPositionMask(ImGearPDEImageAttrs attributes)
        {
            if ((attributes.Flags & ImGearPDEImageAttrFlags.MASKED_BY_POSITION) != 0)
            {
                using (ImGearPDFBasStream maskStream = this.image.XM())
                {
                    // The mask page takes its size from the mask stream's own dictionary, while
                    // StoreMask records the base image's width and height.
                    ImGearPage maskPage = this.CreatePositionMaskPage(maskStream);
                    this.StoreMask(maskPage, attributes.Width, attributes.Height);
                }
            }
        }

        private void ExtractSoftMask(ImGearPDEImageAttrs attributes)
        {
            if (this.image.HasSoftMask)
            {
                using (ImGearPDEImage softMask = this.image.GetSoftMask())
                {
                    // The soft mask is decoded with T like any other PDE image and disposed once
                    // its page has been stored.
                    ImGearPage maskPage = this.T(softMask);
                    this.StoreMask(maskPage, attributes.Width, attributes.Height);
                }
            }
        }

        /// <summary>
        /// Decodes a PDE image's raw samples into a page. A mask image loses its color space, which
        /// is disposed at once, and is decoded as one component. The Decode array is passed on only
        /// when flag value 8 is set.
        /// </summary>
        internal ImGearPage T(ImGearPDEImage source)
        {
            bool isMask = false;
            ImGearPDEColorSpace colorSpace = source.GetColorSpace();
            ImGearPDEImageAttrs attributes = source.GetAttributes();
            if ((attributes.Flags & ImGearPDEImageAttrFlags.MASK) != 0)
            {
                if (colorSpace != null)
                {
                    colorSpace.Dispose();
                }
                colorSpace = null;
                isMask = true;
            }
            int[] decode = null;
            if (((int)attributes.Flags & 8) > 0)
            {
                decode = attributes.Decode;
            }
            byte[] colorTable = null;
            if (colorSpace != null)
            {
                // A color table is read only for a color space whose name matches JRD.B(4288);
                // every other space leaves it null.
                if (colorSpace.Name.String == JRD.B(4288))
                {
                    colorTable = colorSpace.GetCTable();
                }
            }
            byte[] data = source.GetData();
            // With no color space, which includes every mask image, the data is treated as
            // single-component.
            int components = colorSpace != null ? colorSpace.ColorComponents : 1;
            int bitsPerComponent = attributes.BitsPerComponent;
            // 1-bit single-component data is widened to 8 bits per sample before the page is
            // built. Other depths are passed on as they are.
            if (bitsPerComponent == 1 && components == 1)
            {
                data = this.ExpandOneBitSamples(data, attributes, decode);
                bitsPerComponent = 8;
            }
            ImGearPage page = ImGearPDEImage.AN(attributes.Width, attributes.Height, components, bitsPerComponent, data, colorTable, decode, isMask, default(ImGearRGBQuad));
            // The color space is disposed only after AN has built the page; for a mask it is
            // already null here.
            if (colorSpace != null)
            {
                colorSpace.Dispose();
            }
            return page;
        }

        /// <summary>
        /// Rows of packed bits start on byte boundaries, so the stride is (width + 7) / 8 and bits
        /// are read most significant first. For width 10 the stride is 2, and pixel 9 is bit 6 of
        /// the second byte in its row. The output holds one byte per pixel, width times height in
        /// all.
        /// </summary>
        private byte[] ExpandOneBitSamples(byte[] data, ImGearPDEImageAttrs attributes, int[] decode)
        {
            if (attributes.BitsPerComponent == 1)
            {
                int oneValue = 1;
                int zeroValue = 0;
                if (decode != null)
                {
                    // Decode entries are fixed-point values, rounded to integers and then scaled
                    // by 255. A Decode of 1 then 0 gives 0 for a set bit and 255 for a clear one;
                    // without Decode a set bit gives 255.
                    oneValue = ImGearPDF.FixedRoundToInt(decode[1]);
                    zeroValue = ImGearPDF.FixedRoundToInt(decode[0]);
                }
                zeroValue *= 255;
                oneValue *= 255;
                int width = attributes.Width;
                int height = attributes.Height;
                byte[] result = new byte[width * height];
                int sourceOffset = 0;
                int sourceStride = (width + 7) / 8;
                for (int y = 0; y < height; y++)
                {
                    int targetOffset = y * width;
                    for (int x = 0; x < width; x++)
                    {
                        int byteIndex = x / 8;
                        int bitIndex = 7 - x % 8;
                        result[targetOffset + x] = (byte)((data[sourceOffset + byteIndex] & 1 << bitIndex) > 0 ? oneValue : zeroValue);
                    }
                    sourceOffset += sourceStride;
                }
                return result;
            }
            // Depths other than 1 are returned unchanged; T calls this only for 1-bit data.
            return data;
        }

        private ImGearRGBQuad GetMaskColor(bool isMask)
        {
            ImGearRGBQuad color = default(ImGearRGBQuad);
            if (isMask)
            {
                if (this.image.HasGState)
                {
                    using (ImGearPDEGraphicState graphicState = this.image.GetGState())
                    {
                        if (graphicState.FillColorSpec != null)
                        {
                            // The converter returns a hex string whose first character is skipped
                            // and whose next six characters give red, green and blue, so "#FF8000"
                            // becomes 255, 128, 0. Without a graphic state or fill color, the
                            // color stays zero in every channel.
                            string hex = this.colorConverter.L(graphicState.FillColorSpec);
                            color.Red = byte.Parse(hex.Substring(1, 2), System.Globalization.NumberStyles.HexNumber, null);
                            color.Green = byte.Parse(hex.Substring(3, 2), System.Globalization.NumberStyles.HexNumber, null);
                            color.Blue = byte.Parse(hex.Substring(5, 2), System.Globalization.NumberStyles.HexNumber, null);
                        }
                    }
                }
            }
            return color;
        }

        private void CopyEncodedData(string type)
        {
            // The byte count starts as DataLength. An XObject overrides it with an integer found
            // under the JRD.B(18584) key of its dictionary, and any other image uses
            // EncodedLength.
            int length = this.image.DataLength;
            if (this.image.IsXObject)
            {
                ImGearPDFAtom lengthKey = new ImGearPDFAtom(JRD.B(18584));
                using (ImGearPDFBasDict dictionary = this.image.GetDictionary())
                {
                    if (dictionary.Known(lengthKey))
                    {
                        using (ImGearPDFBasObj lengthValue = dictionary.Get(new ImGearPDFAtom(JRD.B(18584))))
                        {
                            if (lengthValue.Type == ImGearPDFBasicType.INTEGER)
                            {
                                length = (lengthValue as ImGearPDFBasInt).Value;
                            }
                        }
                    }
                }
            }
            else
            {
                length = this.image.EncodedLength;
            }
            byte[] data;
            using (ImGearPDFStream dataStream = this.image.GetDataStream(ImGearPDEImageDataFlags.ENCODED))
            {
                data = dataStream.Read(length, 1);
            }
            // When HasImageFilter marked a text filter as the first of two, the bytes are read as
            // ASCII text and decoded by VQD.D or WQD.A.
            if (this.decodeTextFilterOne)
            {
                data = VQD.D(Encoding.ASCII.GetString(data));
            }
            else if (this.decodeTextFilterTwo)
            {
                data = WQD.A(Encoding.ASCII.GetString(data));
            }
            this.ImageType = type;
            this.ImageDataBase64 = Convert.ToBase64String(data);
        }

        /// <summary>
        /// Reads the encoded bytes the same way as CopyEncodedData, loads them through the file
        /// format filters as a raster page and re-encodes that page as JPEG.
        /// </summary>
        private void TranscodeEncodedData()
        {
            int length = this.image.DataLength;
            if (this.image.IsXObject)
            {
                ImGearPDFAtom lengthKey = new ImGearPDFAtom(JRD.B(18584));
                using (ImGearPDFBasDict dictionary = this.image.GetDictionary())
                {
                    if (dictionary.Known(lengthKey))
                    {
                        using (ImGearPDFBasObj lengthValue = dictionary.Get(new ImGearPDFAtom(JRD.B(18584))))
                        {
                            if (lengthValue.Type == ImGearPDFBasicType.INTEGER)
                            {
                                length = (lengthValue as ImGearPDFBasInt).Value;
                            }
                        }
                    }
                }
            }
            else
            {
                length = this.image.EncodedLength;
            }
            byte[] data;
            using (ImGearPDFStream dataStream = this.image.GetDataStream(ImGearPDEImageDataFlags.ENCODED))
            {
                data = dataStream.Read(length, 1);
            }
            if (this.decodeTextFilterOne)
            {
                data = VQD.D(Encoding.ASCII.GetString(data));
            }
            else if (this.decodeTextFilterTwo)
            {
                data = WQD.A(Encoding.ASCII.GetString(data));
            }
            // SaveCompressed sets the same type again when it runs.
            this.ImageType = JRD.B(29497);
            ImGearRasterPage page = null;
            using (MemoryStream input = new MemoryStream(data))
            {
                page = (ImGearRasterPage)ImGearFileFormats.LoadPage(input, 0);
            }
            using (MemoryStream output = new MemoryStream())
            {
                this.SaveCompressed(page, output);
                this.ImageDataBase64 = Convert.ToBase64String(output.ToArray());
            }
        }

        /// <summary>
        /// The color mask pairs a minimum and maximum per channel. A pixel becomes transparent only
        /// if each compared channel lies within its range, inclusive: with mask 0,10,0,10,0,10 a
        /// pixel 5,5,5 is cleared but 5,5,20 is not.
        /// </summary>
        private ImGearPage ApplyColorMask(ImGearPage page)
        {
            int[] colorMask = this.image.GetColorMask();
            // The clone keeps the source samples for testing, because page itself is converted to
            // RGB with alpha and its channel 3 is where transparency is written.
            ImGearPage original = page.Clone();
            ImGearColorSpace colorSpace = new ImGearColorSpace(ImGearColorSpaceIDs.RGB | ImGearColorSpaceIDs.ALPHA);
            ImGearRasterProcessing.ConvertColorSpace((ImGearRasterPage)page, colorSpace);
            for (int y = 0; y < original.DIB.Height; y++)
            {
                original.DIB.GetRaster(y);
                // Rows of 1-bit and 4-bit originals are skipped, so no pixel of such an image is
                // made transparent.
                switch (original.DIB.BitDepth)
                {
                    case 1:
                    case 4:
                        break;
                    default:
                        for (int x = 0; x < original.DIB.Width; x++)
                        {
                            ImGearPixel pixel = original.DIB.GetPixelCopy(x, y);
                            bool isMasked = true;
                            // Only as many channels are compared as both the pixel and the mask
                            // cover, so a mask with fewer pairs than channels ignores the extra
                            // channels.
                            int channels = Math.Min(original.DIB.ChannelCount, colorMask.Length / 2);
                            for (int channel = 0; channel < channels; channel++)
                            {
                                if (pixel[channel] < colorMask[channel * 2] || pixel[channel] > colorMask[channel * 2 + 1])
                                {
                                    isMasked = false;
                                }
                            }
                            if (isMasked)
                            {
                                ImGearPixel target = page.DIB.GetPixelCopy(x, y);
                                target[3] = 0;
                                page.DIB.UpdatePixelFrom(x, y, target);
                            }
                        }
                        break;
                }
            }
            return page;
        }

        private ImGearPage CreatePositionMaskPage(ImGearPDFBasStream maskStream)
        {
            ImGearPage page = null;
            using (ImGearPDFBasDict dictionary = maskStream.Dict)
            {
                // Width and height come from the JRD.B(286) and JRD.B(297) entries and are cast to
                // integer objects, so a non-integer entry makes the cast throw.
                using (ImGearPDFBasInt width = (ImGearPDFBasInt)dictionary.Get(new ImGearPDFAtom(JRD.B(286))))
                {
                    using (ImGearPDFBasInt height = (ImGearPDFBasInt)dictionary.Get(new ImGearPDFAtom(JRD.B(297))))
                    {
                        byte[] data = maskStream.Value;
                        // The raw stream bytes become a one-component, one-bit mask page with mask
                        // color ImGearRGBQuad(255).
                        page = ImGearPDEImage.AN(width.Value, height.Value, 1, 1, data, null, null, true, new ImGearRGBQuad(255));
                    }
                }
            }
            return page;
        }

        private bool CanSaveCompressed(ImGearPage page)
        {
            bool result = false;
            ImGearPDEFilterArray filters = this.image.GetFilterArray();
            // Single-channel, palette and sub-8-bit pages are always saved lossless. Other pages
            // qualify for JPEG only when some filter of the image matches one of four names.
            if (page.DIB.ChannelCount == 1 || page.DIB.Palette != null || page.DIB.ChannelDepths[0] < 8)
            {
                result = false;
            }
            else
            {
                for (int i = 0; i < filters.Count; i++)
                {
                    ImGearPDEFilterSpec spec = filters.GetSpec(i);
                    ImGearPDFAtom name = spec.Name;
                    spec.C();
                    string filterName = name.String;
                    if (filterName == JRD.B(21749) || filterName == JRD.B(2825) || filterName == JRD.B(21640) || filterName == JRD.B(21730))
                    {
                        result = true;
                        break;
                    }
                }
            }
            return result;
        }

        private bool CanCopyEncodedData()
        {
            return this.HasImageFilter(JRD.B(21640));
        }

        private bool CanTranscodeEncodedData()
        {
            return this.HasImageFilter(JRD.B(21730));
        }

        private bool HasImageFilter(string filterName)
        {
            // Each call resets both text flags and returns false at once for a four-component
            // color space. A single filter must equal filterName, and two filters must be a
            // recognised text filter followed by filterName. No filters, or more than two, give
            // false.
            bool result = true;
            this.decodeTextFilterTwo = false;
            this.decodeTextFilterOne = false;
            ImGearPDEFilterArray filters = this.image.GetFilterArray();
            ImGearPDEFilterSpec spec = null;
            using (ImGearPDEColorSpace colorSpace = this.image.GetColorSpace())
            {
                if (colorSpace != null && colorSpace.ColorComponents == 4)
                {
                    return false;
                }
            }
            ImGearPDFAtom name;
            if (filters.Count > 2 || filters.Count < 1)
            {
                result = false;
            }
            else if (filters.Count == 1)
            {
                spec = filters.GetSpec(0);
                name = spec.Name;
                spec.C();
                if (name.String != filterName)
                {
                    result = false;
                }
            }
            else if (filters.Count == 2)
            {
                spec = filters.GetSpec(0);
                name = spec.Name;
                spec.C();
                // The flag is set before the second filter is checked, so it can stay set even
                // when the result is false.
                if (name.String == JRD.B(21799))
                {
                    this.decodeTextFilterTwo = true;
                }
                else if (name.String == JRD.B(2798))
                {
                    this.decodeTextFilterOne = true;
                }
                else
                {
                    result = false;
                }
                spec = filters.GetSpec(1);
                name = spec.Name;
                spec.C();
                if (name.String != filterName)
                {
                    result = false;
                }
            }
            return result;
        }

        /// <summary>
        /// Each call replaces Mask with a new UQD holding the page as PNG Base64 and the size given
        /// by the caller, not the page's own size.
        /// </summary>
        private void StoreMask(ImGearPage page, int width, int height)
        {
            using (MemoryStream memoryStream = new MemoryStream())
            {
                ImGearFileFormats.SavePage(page, memoryStream, 0, ImGearSavingModes.OVERWRITE, ImGearSavingFormats.PNG);
                byte[] inArray = memoryStream.ToArray();
                this.Mask = new UQD();
                this.Mask.ImageBase64 = Convert.ToBase64String(inArray);
                this.Mask.Width = width;
                this.Mask.Height = height;
            }
        }
    }
}
