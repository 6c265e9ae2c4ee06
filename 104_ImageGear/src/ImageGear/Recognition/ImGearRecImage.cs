using System;
using System.Runtime.InteropServices;

using ImageGear.Core;
using CmnA = A;

namespace ImageGear.Recognition
{
    /// <summary>
    /// Represents an image inside the <see cref="ImGearRecPage"/> object.
    /// </summary>
    public sealed class ImGearRecImage : ImGearRecSettingsCollectionObjectBase
    {
        /// <summary>
        /// The engine context is kept so that every native call below can pass its handle, and the
        /// Page setter must run before any method that reads the current image, since they all go
        /// through that page.
        /// </summary>
        internal ImGearRecImage(A.NativeHandle recognitionContext)
        {
            this.Handle = recognitionContext;
        }

        internal ImGearRecPage Page
        {
            set
            {
                this.customPage = value;
            }
        }
        /// <summary>
        /// The cached fields below hold copies of the engine's image properties; they change only
        /// when UpdateImageProperties runs, so the getters can be stale after an engine call that
        /// does not refresh them.
        /// </summary>
        private ImGearRecPage customPage;
        private int imageWidth;
        private int imageHeight;
        private int imageXRes;
        private int imageYRes;
        private int imageBytesPerLine;
        private int imageBitsPerPixel;

        /// <summary>
        /// Reads the current image's properties from the engine and caches them, throwing on an
        /// engine error before any field is touched, so a failed read leaves the previous values in
        /// place.
        /// </summary>
        internal void UpdateImageProperties()
        {
            A.EAF currentImage = new A.EAF();

            int retval = A.NativeMethods.kRecGetImgInfo(this.Handle.Value, this.customPage.EC, ImageIndex.Current, ref currentImage);
            A.RecUtils.CheckError(retval);

            // The engine reports sizes as unsigned values; the casts assume they fit into an int.
            this.imageWidth = (int)currentImage.imageDimensions.x;
            this.imageHeight = (int)currentImage.imageDimensions.y;
            this.imageXRes = (int)currentImage.imageResolution.x;
            this.imageYRes = (int)currentImage.imageResolution.y;
            this.imageBytesPerLine = (int)currentImage.bytesPerLine;
            this.imageBitsPerPixel = currentImage.bitsPerPixel;
        }

        /// <summary>
        /// Gets the image width.
        /// </summary>
        /// <seealso cref="Height"/>
        /// <seealso cref="XRes"/>
        /// <seealso cref="YRes"/>
        /// <seealso cref="UpdateImageProperties"/>
        public int Width
        {
            get
            {
                return this.imageWidth;
            }
        }

        /// <summary>
        /// Gets the image height.
        /// </summary>
        /// <seealso cref="Width"/>
        /// <seealso cref="XRes"/>
        /// <seealso cref="YRes"/>
        /// <seealso cref="UpdateImageProperties"/>
        public int Height
        {
            get
            {
                return this.imageHeight;
            }
        }

        /// <summary>
        /// Gets the X resolution of the image in dots per inch (DPI).
        /// </summary>
        /// <seealso cref="Width"/>
        /// <seealso cref="Height"/>
        /// <seealso cref="YRes"/>
        /// <seealso cref="UpdateImageProperties"/>
        public int XRes
        {
            get
            {
                return this.imageXRes;
            }
        }

        /// <summary>
        /// Gets the Y resolution of the image in dots per inch (DPI).
        /// </summary>
        /// <seealso cref="Width"/>
        /// <seealso cref="Height"/>
        /// <seealso cref="XRes"/>
        /// <seealso cref="UpdateImageProperties"/>
        public int YRes
        {
            get
            {
                return this.imageYRes;
            }
        }

        /// <summary>
        /// Gets the number of bytes per image row as returned by <see cref="ImGearDIB.BytesPerLine"/>
        /// in the current image of the current page.
        /// </summary>
        /// <seealso cref="BitsPerPixel"/>
        /// <seealso cref="UpdateImageProperties"/>
        public int BytesPerLine
        {
            get
            {
                return this.imageBytesPerLine;
            }
        }

        /// <summary>
        /// Gets the number of bits per pixel as returns <see cref="ImGearDIB.BitsPerPixel"/>
        /// in the current image of the current page.
        /// </summary>
        /// <seealso cref="BytesPerLine"/>
        /// <seealso cref="UpdateImageProperties"/>
        public int BitsPerPixel
        {
            get
            {
                return this.imageBitsPerPixel;
            }
        }

        #region Core Methods
        /// <summary>
        /// Clears the image area defined by <paramref name="rect"/>.
        /// </summary>
        /// <param name="rect">The area to be cleared.</param>
        public void Clear(ImGearRectangle rect)
        {
            // The rectangle is converted into the engine's own rectangle layout before the call;
            // the image size does not change here, so the cached properties are not refreshed.
            NativeRect ffRect = new NativeRect();
            A.RecUtils.ToNativeRectangle(rect, ref ffRect);
            int retval = A.NativeMethods.kRecClearImgArea(this.Handle.Value, this.customPage.EC, ref ffRect);

            A.RecUtils.CheckError(retval);
        }

        /// <summary>
        /// Rotates the image by the slope angle.
        /// </summary>
        /// <param name="slope">Skew slope angle in hundredths. Pass 100 for 1-degree angle.</param>
        /// <seealso cref="DetectSkew"/>
        /// <seealso cref="Deskew3D"/>
        /// <seealso cref="ImGearRecSettingName.DeskewAllowRotateOnTilt"/>
        /// <seealso cref="ImGearRecSettingName.Deskew3DMapImageSize"/>
        public void Deskew(int slope)
        {
            // Zones are moved into the engine's image coordinates before the image is rotated and
            // brought back afterwards, so they follow the rotated image; the refresh at the end
            // picks up any change in size.
            this.customPage.Zones.WriteZones();
            int retval = A.NativeMethods.kRecDeskewImg(this.Handle.Value, this.customPage.EC, slope);

            A.RecUtils.CheckError(retval);
            this.customPage.Zones.ReadZones();
            this.UpdateImageProperties();
        }

        /// <summary>
        /// Deskews a photo of a page taken by a digital camera.
        /// </summary>
        /// <seealso cref="DetectSkew"/>
        /// <seealso cref="Deskew"/>
        /// <seealso cref="ImGearRecSettingName.Deskew3DMapImageSize"/>
        public void Deskew3D()
        {
            // Same bracketing as in Deskew: zones are aligned to the image before the transform
            // and realigned after it, then the cached size is reread.
            this.customPage.Zones.WriteZones();
            int retval = A.NativeMethods.kRec3DDeskewImg(this.Handle.Value, this.customPage.EC);

            A.RecUtils.CheckError(retval);
            this.customPage.Zones.ReadZones();
            this.UpdateImageProperties();
        }

        /// <summary>
        /// Detects whether the current image of the page is blank.
        /// </summary>
        public bool DetectBlankPage()
        {
            // The engine returns the result as an int flag, and any nonzero value counts as blank.
            int isBlank = 0;

            int retval = A.NativeMethods.kRecDetectBlankPage(this.Handle.Value, this.customPage.EC, out isBlank);

            A.RecUtils.CheckError(retval);
            return (isBlank != 0);
        }

        /// <summary>
        /// Despeckles the image.
        /// </summary>
        public void Despeckle()
        {
            int retval = A.NativeMethods.kRecDespeckleImg(this.Handle.Value, this.customPage.EC);

            A.RecUtils.CheckError(retval);
        }

        /// <summary>
        /// Detects the skew and the orientation of the image.
        /// </summary>
        /// <param name="slope">The skew angle in hundredths. Value 100 means a 1-degree angle.</param>
        /// <param name="orientation">Page (text) orientation mode.</param>
        /// <seealso cref="Deskew(int)"/>
        /// <seealso cref="Orient"/>
        public void DetectSkew(out int slope, out ImGearRecOrientationMode orientation)
        {
            // The slope uses the same hundredths-of-a-degree unit that Deskew takes, so a value of
            // 250 means 2.5 degrees and can be passed straight back.
            int retval = A.NativeMethods.kRecDetectImgSkew(this.Handle.Value, this.customPage.EC, out slope, out orientation);

            A.RecUtils.CheckError(retval);
        }

        /// <summary>
        /// The engine returns 256 entries of three bytes each in red, green, blue order; entry i is
        /// built from bytes 3i through 3i+2, so byte 30 is the red value of entry 10.
        /// </summary>
        internal ImGearRGBQuad[] GetDIBPalette()
        {
            byte[] bPalette = new byte[3 * 256];
            ImGearRGBQuad[] palette = new ImGearRGBQuad[256];

            int retval = A.NativeMethods.kRecGetImgPalette(this.Handle.Value, this.customPage.EC, ImageIndex.Current, bPalette);

            A.RecUtils.CheckError(retval);

            for (int i = 0; i < bPalette.Length; i += 3)
            {
                palette[i / 3].Red = bPalette[i];
                palette[i / 3].Green = bPalette[i + 1];
                palette[i / 3].Blue = bPalette[i + 2];
            }

            return palette;
        }
        #endregion Core Methods

        #region Export
        /// <summary>
        /// Transfers the current image and the current orientation from the Imaging Recognition API to the ImageGear Imaging Foundation Classes
        /// hierarchy and returns it in an <see cref="ImGearRasterPage"/> object.
        /// </summary>
        /// <returns>Returns the page containing the processed image. Not <see langword="null"/>.</returns>
        public ImGearRasterPage Export()
        {
            int retval;
            int paletteExists = 0;

            int[] bitsPerChannel;

            ImGearColorSpace imageColorSpace;

            // Only 1, 4, 8 and 24 bits per pixel are exported; every other depth throws. Eight-bit
            // images become palette images when the engine reports a palette and grayscale images
            // otherwise.
            switch (this.BitsPerPixel)
            {
                case 1:
                    bitsPerChannel = new int[1];
                    bitsPerChannel[0] = this.BitsPerPixel;
                    imageColorSpace = new ImGearColorSpace(ImGearColorSpaceIDs.I);
                    break;
                case 4:
                    bitsPerChannel = new int[1];
                    bitsPerChannel[0] = this.BitsPerPixel;
                    imageColorSpace = new ImGearColorSpace(ImGearColorSpaceIDs.Gy);
                    break;
                case 8:
                    bitsPerChannel = new int[1];
                    bitsPerChannel[0] = this.BitsPerPixel;

                    retval = A.NativeMethods.kRecIsImgPalette(this.Handle.Value, this.customPage.EC, ImageIndex.Current, out paletteExists);
                    A.RecUtils.CheckError(retval);

                    if (paletteExists != 0)
                    {
                        imageColorSpace = new ImGearColorSpace(ImGearColorSpaceIDs.I);
                    }
                    else
                    {
                        imageColorSpace = new ImGearColorSpace(ImGearColorSpaceIDs.Gy);
                    }
                    break;
                case 24:
                    bitsPerChannel = new int[] { 8, 8, 8 };
                    imageColorSpace = new ImGearColorSpace(ImGearColorSpaceIDs.RGB);
                    break;
                default:
                    ImGearException.ThrowError(ImGearErrorCodes.UNSUPPORTED_PIXELTYPE, CmnA.ABF.B(744), this.BitsPerPixel);
                    return null;
            }

            // The new page uses the cached Width, Height and resolution, so it reflects the last
            // UpdateImageProperties call.
            ImGearRasterPage page = new ImGearRasterPage(this.Width, this.Height, imageColorSpace, bitsPerChannel, true);
            page.DIB.ImageResolution.Units = ImGearResolutionUnits.INCHES;
            page.DIB.ImageResolution.XNumerator = this.XRes;
            page.DIB.ImageResolution.XDenominator = 1;
            page.DIB.ImageResolution.YNumerator = this.YRes;
            page.DIB.ImageResolution.YDenominator = 1;

            ImGearDIB retvalDIB;

            // A bitonal page gets a two-entry black-then-white palette, which the bit inversion of
            // each 1-bit row below matches.
            if (page.DIB is CmnA.WY) // it is a bitonal page
            {
                retvalDIB = page.DIB;
                retvalDIB.Palette = new ImGearRGBQuad[] { new ImGearRGBQuad(0), new ImGearRGBQuad(255) };
            }
            if (this.BitsPerPixel == 8 && paletteExists != 0)
            {
                page.DIB.Palette = GetDIBPalette();
            }

            ushort imageBufferSize;

            // This call starts the row transfer without a buffer and returns only the size of one
            // row; the rows are read in the loop below, and the finally block ends the transfer.
            retval = A.NativeMethods.kRecStartReadImg(this.Handle.Value,
                                this.customPage.EC,
                                ImageIndex.Current,
                                IntPtr.Zero,
                                ImGearRecOrientationMode.NO,
                                out imageBufferSize);

            A.RecUtils.CheckError(retval);

            IntPtr unmanagedMemoryToImage = IntPtr.Zero;
            try
            {
                // imageBufferSize is a ushort, so a single row can take at most 65535 bytes.
                unmanagedMemoryToImage = Marshal.AllocCoTaskMem((int)imageBufferSize);

                byte[] imageBuffer = new byte[imageBufferSize];
                byte[] expandedImageRow = imageBuffer;

                // Rows of 1 and 4 bits are widened to one byte per pixel in a separate buffer; for
                // 8 and 24 bits, expandedImageRow is the same array as imageBuffer.
                if (this.BitsPerPixel == 1 || this.BitsPerPixel == 4)
                {
                    expandedImageRow = new byte[this.Width * page.DIB.ChannelCount * (page.DIB.BitsPerChannel / 8)];
                }

                ImGearPixelArray pixelData = new ImGearPixelArray(page.DIB.Width, page.DIB.ChannelCount, page.DIB.BitsPerChannel);

                int y, x, c;
                int bytePtr;

                for (y = 0; y < this.Height; y++)
                {
                    // Each call fills the unmanaged buffer with the next row, so rows arrive
                    // strictly from top to bottom.
                    retval = A.NativeMethods.kRecReadImg(this.Handle.Value, unmanagedMemoryToImage);
                    A.RecUtils.CheckError(retval);

                    Marshal.Copy(unmanagedMemoryToImage, imageBuffer, 0, (int)imageBufferSize);

                    switch (this.BitsPerPixel)
                    {
                        case 1:
                            for (int z = 0; z < imageBuffer.Length; z++)
                            {
                                // Every bit of a 1-bit row is flipped before it is widened, so the
                                // pixel values match the black-then-white palette set above.
                                imageBuffer[z] = (byte)~imageBuffer[z];
                            }
                            CmnA.WN.Z(imageBuffer, 0, expandedImageRow, 0, this.Width);
                            break;
                        case 4:
                            CmnA.WN.EB(imageBuffer, 0, expandedImageRow, 0, this.Width);
                            break;
                        case 24:
                            // The 24-bit row is reordered in place, which is why it can be read
                            // straight from imageBuffer afterwards.
                            CmnA.WN.X(imageBuffer, 0, this.Width);
                            break;
                        default:
                            break;
                    }

                    bytePtr = 0;
                    // bytePtr advances once for each channel of each pixel; for RGB a width of 100
                    // reads 300 bytes.
                    for (x = 0; x < this.Width; x++)
                    {
                        for (c = 0; c < bitsPerChannel.Length; c++)
                        {
                            pixelData[x, c] = expandedImageRow[bytePtr++];
                        }
                    }

                    page.DIB.UpdateRowFrom(0, y, pixelData);
                }
            }
            finally
            {
                // The transfer is ended even when a row fails. The return code is not checked
                // here, so an error from the loop is the one that reaches the caller.
                retval = A.NativeMethods.kRecStopReadImg(this.Handle.Value);
                if (unmanagedMemoryToImage != IntPtr.Zero)
                {
                    Marshal.FreeCoTaskMem(unmanagedMemoryToImage);
                }
            }

            return page;
        }
        #endregion Export

        #region Updated Core Methods
        /// <summary>
        /// Inverts the current image in place.
        /// </summary>
        /// <param name="rect">The image area to invert.</param>
        public void Invert(ImGearRectangle rect)
        {
            NativeRect ffRect = new NativeRect();
            A.RecUtils.ToNativeRectangle(rect, ref ffRect);
            int retval = A.NativeMethods.kRecInvertImgArea(this.Handle.Value, this.customPage.EC, ref ffRect);

            A.RecUtils.CheckError(retval);
        }

        /// <summary>
        /// Inverts the current image.
        /// </summary>
        public void Invert()
        {
            // Passing IntPtr.Zero in place of a rectangle makes the engine invert the whole image.
            int retval = A.NativeMethods.kRecInvertImgArea(this.Handle.Value, this.customPage.EC, IntPtr.Zero);

            A.RecUtils.CheckError(retval);
        }

        /// <summary>
        /// Rotates the image by the specified value.
        /// </summary>
        /// <param name="orientation">The amount of the rotation.</param>
        public void Orient(ImGearRecOrientationMode orientation)
        {
            this.customPage.Zones.WriteZones();
            int retval = A.NativeMethods.kRecRotateImg(this.Handle.Value, this.customPage.EC, orientation);

            A.RecUtils.CheckError(retval);
            this.customPage.Zones.ReadZones();
            this.UpdateImageProperties();
        }

        /// <summary>
        /// Aligns selected zones according to the alignment rules for the page type.
        /// </summary>
        public void Preprocess()
        {
            this.customPage.Zones.WriteZones();
            int retval = A.NativeMethods.kRecPreprocessImg(this.Handle.Value, this.customPage.EC);

            A.RecUtils.CheckError(retval);
            this.customPage.Zones.ReadZones();
            this.UpdateImageProperties();
        }

        /// <summary>
        /// Makes the current image bitonal from a color or a grayscale image or changes the default bitonal image depending on the
        /// user-defined parameters.
        /// </summary>
        /// <param name="reductionMode">Conversion mode.</param>
        /// <param name="brightness">Adjusts image brightness.</param>
        /// <param name="threshold">Adjusts image contrast.</param>
        /// <param name="resolutionEnhancementMode">Defines whether image resolution enhancement is needed.</param>
        public void ReduceToBitonal(ImGearRecReductionMode reductionMode, int brightness, int threshold, ImGearRecResEnhancementMode resolutionEnhancementMode)
        {
            IntPtr newImage;

            // The return code of the reduction is overwritten by the next call without being
            // checked.
            int retval = A.NativeMethods.kRecConvertImg2BW(this.Handle.Value, this.customPage.EC, reductionMode, brightness, threshold, resolutionEnhancementMode, out newImage);

            A.EAF currentImage = new A.EAF();
            retval = A.NativeMethods.kRecGetImgInfo(this.Handle.Value, this.customPage.EC, ImageIndex.Current, ref currentImage);
            A.RecUtils.CheckError(retval);

            A.EAF newImageProperties = new A.EAF();
            retval = A.NativeMethods.kRecGetImgInfo(this.Handle.Value, newImage, ImageIndex.Current, ref newImageProperties);
            A.RecUtils.CheckError(retval);

            // The old image handle is released before the new one takes its place; if the release
            // fails, the page still points to the old handle.
            retval = A.NativeMethods.kRecFreeImg(this.customPage.EC);
            A.RecUtils.CheckError(retval);

            this.customPage.EC = newImage;

            if ((currentImage.imageDimensions.x != newImageProperties.imageDimensions.x) || (currentImage.imageDimensions.y != newImageProperties.imageDimensions.y))
            {
                // If the old image had a zero dimension, there is no scale to apply, so the zones
                // are dropped rather than divided by zero.
                if (currentImage.imageDimensions.x == 0 || currentImage.imageDimensions.y == 0)
                {
                    this.customPage.Zones.Clear();
                }
                else
                {
                    // calculate scaling factors
                    double xscale = ((double)newImageProperties.imageDimensions.x) / ((double)currentImage.imageDimensions.x);
                    double yscale = ((double)newImageProperties.imageDimensions.y) / ((double)currentImage.imageDimensions.y);

                    // scale zones
                    for (int i = 0; i < this.customPage.Zones.Count; i++)
                    {
                        ImGearRecZone zone = this.customPage.Zones[i];
                        // Zone edges are scaled and rounded to the nearest pixel; an edge at 1000
                        // with a scale of 0.5 becomes 500, and one at 333 becomes 167.
                        zone.Rect.Left = (int)((zone.Rect.Left * xscale) + 0.5);
                        zone.Rect.Right = (int)((zone.Rect.Right * xscale) + 0.5);
                        zone.Rect.Top = (int)((zone.Rect.Top * yscale) + 0.5);
                        zone.Rect.Bottom = (int)((zone.Rect.Bottom * yscale) + 0.5);
                    }
                }
            }
            // This call brings the zones into the engine's coordinates only, with no
            // AlignZonesToOR afterwards as the other transforms have.
            this.customPage.Zones.WriteZones();
            this.UpdateImageProperties();
        }

        /// <summary>
        /// Transforms a point from the current page image to the original page image or vice versa
        /// using the transformation parameters the Recognition engine maintains for the page.
        /// </summary>
        /// <param name="point">The point in the source image. It is replaced by the point in the
        /// destination image if the function succeeds. Pass as a reference. Not <see langword="null"/>.</param>
        /// <param name="fromCurrentToOriginal"><see langword="true"/> means that <paramref name="point"/> is in the
        /// current image coordinate system and will be transformed to the original image coordinate system.
        /// <see langword="false"/> means that <paramref name="point"/> is in the original image coordinate system
        /// and will be transformed to the current image coordinate system.</param>
        public void TransformPoint(ref ImGearPoint point, bool fromCurrentToOriginal)
        {
            A.DAF ffPoint = new A.DAF();
            // Negative coordinates wrap when cast to uint, so the point is expected to lie inside
            // the image.
            ffPoint.x = (uint)point.X;
            ffPoint.y = (uint)point.Y;

            ImageIndex sourceImage;
            ImageIndex destImage;
            if (fromCurrentToOriginal)
            {
                sourceImage = ImageIndex.Current;
                destImage = ImageIndex.Original;
            }
            else
            {
                sourceImage = ImageIndex.Original;
                destImage = ImageIndex.Current;
            }

            // The engine takes the destination before the source; the 1 marks a single point and
            // the 2 in TransformRectangle marks a pair of corners.
            int retval = A.NativeMethods.kRecTransformCoordinates(this.customPage.EC, destImage, sourceImage, 1, ref ffPoint);
            A.RecUtils.CheckError(retval);

            point.X = (int)ffPoint.x;
            point.Y = (int)ffPoint.y;
        }

        /// <summary>
        /// Transforms a rectangle from the current page image to the original page image or vice versa.
        /// </summary>
        /// <param name="rect">A rectangle in the source image. It is replaced by the rectangle in the
        /// destination image if the function succeeds. Pass as a reference. Not <see langword="null"/>.</param>
        /// <param name="fromCurrentToOriginal"><see langword="true"/> means that <paramref name="rect"/> is in the
        /// current image coordinate system and will be transformed to the original image coordinate system.
        /// <see langword="false"/> means that <paramref name="rect"/> is in the original image coordinate system
        /// and will be transformed to the current image coordinate system.</param>
        public void TransformRectangle(ref ImGearRectangle rect, bool fromCurrentToOriginal)
        {
            NativeRect ffRect = new NativeRect();
            A.RecUtils.ToNativeRectangle(rect, ref ffRect);

            ImageIndex sourceImage;
            ImageIndex destImage;
            if (fromCurrentToOriginal)
            {
                sourceImage = ImageIndex.Current;
                destImage = ImageIndex.Original;
            }
            else
            {
                sourceImage = ImageIndex.Original;
                destImage = ImageIndex.Current;
            }

            int retval = A.NativeMethods.kRecTransformCoordinates(this.customPage.EC, destImage, sourceImage, 2, ref ffRect);
            A.RecUtils.CheckError(retval);

            // It is possible that yStart is greater than yEnd, and xStart is greater than xEnd
            if (ffRect.Left > ffRect.Right)
            {
                int temp = ffRect.Left;
                ffRect.Left = ffRect.Right;
                ffRect.Right = temp;
            }

            if (ffRect.Top > ffRect.Bottom)
            {
                int temp = ffRect.Top;
                ffRect.Top = ffRect.Bottom;
                ffRect.Bottom = temp;
            }

            IImGearRectangle rectangle = new ImGearRectangle();
            A.RecUtils.FromNativeRectangle(ref ffRect, rectangle);
            rect.CopyFrom(rectangle);
        }
        #endregion Updated Core Methods
    }
}
