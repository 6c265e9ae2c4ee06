#define CODE_ANALYSIS

namespace A
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.IO;
    using System.Linq;
    using System.Windows;
    using System.Windows.Automation.Peers;
    using System.Windows.Documents;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;
    using System.Windows.Media.TextFormatting;
    using System.Xml;
    using OpenXmlDrawing = DocumentFormat.OpenXml.Drawing;
    using OpenXmlElement = DocumentFormat.OpenXml.OpenXmlElement;

    /// <summary>
    /// Images that are rendered as children of another element. Images may be rendered inline with the
    /// parent's textual content, and flow right after the previous content to which they are appended.
    /// </summary>
    internal class MsoPicture : RPC
    {
        /// <summary>The image run of this element.</summary>
        private XID imageRun;

        /// <summary>The layout properties the image was created with.</summary>
        private ExcelCore layoutProperties;

        /// <summary>The pixel width of the original bitmap data.</summary>
        private int origWidth;

        /// <summary>The pixel height of the original bitmap data.</summary>
        private int origHeight;

        /// <summary>Initializes a new instance of the <see cref="MsoPicture"/> class.</summary>
        /// <param name="element">A MS Office format rendering element to append this child to.</param>
        private MsoPicture(JSD element)
            : base(element)
        {
        }

        /// <summary>Initializes a new instance of the <see cref="MsoPicture"/> class.</summary>
        /// <param name="element">A MS Office format rendering element to append this child to.</param>
        /// <param name="properties">The properties to create the image run with.</param>
        private MsoPicture(JSD element, ExcelCore properties)
            : base(element)
        {
            // The image run is created with this picture as its owner.
            this.imageRun = new XID(this, properties);
        }

        /// <summary>Initializes a new instance of the <see cref="MsoPicture"/> class.</summary>
        /// <param name="properties">The properties to create the image run with.</param>
        /// <param name="element">An XmlElement to append this child to.</param>
        /// <param name="createRun">True to create the image run, false to not.</param>
        private MsoPicture(ExcelCore properties, JSD element, bool createRun)
            : base(element)
        {
            // Only this constructor keeps the layout properties. XD passes them on when cloning,
            // so clones of pictures built by the other constructors carry null properties.
            this.layoutProperties = properties;
            // When createRun is false the caller must assign imageRun before setting
            // IsPositionedAndFormatted, because that setter dereferences the run.
            if (createRun)
            {
                this.imageRun = new XID(this, properties);
            }
        }

        /// <summary>Gets or sets a value indicating whether or not the position and formatting has been provided.</summary>
        public bool IsPositionedAndFormatted
        {
            get
            {
                return this.IsFormatted;
            }

            // Keeps the formatted flag on the element and the positioned flag on the image run in
            // step.
            set
            {
                this.IsFormatted = value;
                this.imageRun.IsPositioned = value;
            }
        }

        /// <summary>Gets a value indicating whether the length should scale if the font size scales.</summary>
        public override bool IE
        {
            get
            {
                // The picture's length scales when the font size scales.
                return true;
            }
        }

        /// <summary>Gets the length of this element, which is always 1.</summary>
        public override int GE
        {
            get
            {
                // The picture counts as a single position in the text flow.
                return 1;
            }
        }

        /// <summary>Gets or sets the original width of the image, in pixels.</summary>
        public int OrigWidth
        {
            get
            {
                return this.origWidth;
            }

            private set
            {
                this.origWidth = value;
            }
        }

        /// <summary>Gets or sets the original height of the image, in pixels.</summary>
        public int OrigHeight
        {
            get
            {
                return this.origHeight;
            }

            private set
            {
                this.origHeight = value;
            }
        }

        /// <summary>Creates an image from the given stream.</summary>
        /// <param name="element">The original element.</param>
        /// <param name="stream">A stream containing the image to load.</param>
        /// <param name="desiredWidth">The desired width in pixels (given it is not invalid).</param>
        /// <param name="desiredHeight">The desired height in pixels (given it is not invalid).</param>
        /// <param name="properties">The rendered properties.</param>
        /// <returns>An image.</returns>
        public static MsoPicture Create(JSD element, Stream stream, int desiredWidth, int desiredHeight, ExcelCore properties)
        {
            // Neither a source nor a fill rectangle is passed. There is no crop, and the desired
            // size is not applied, because size changes in the main overload are gated on a fill
            // rectangle.
            return Create(element, stream, desiredWidth, desiredHeight, (OpenXmlDrawing.SourceRectangle)null, (OpenXmlDrawing.FillRectangle)null, properties);
        }

        /// <summary>Creates an image from the given stream.</summary>
        /// <param name="element">The original element.</param>
        /// <param name="stream">A stream containing the image to load.</param>
        /// <param name="desiredWidth">The desired width in pixels (given it is not invalid).</param>
        /// <param name="desiredHeight">The desired height in pixels (given it is not invalid).</param>
        /// <param name="blipFill">The blip fill holding the source and fill rectangles.</param>
        /// <param name="properties">The rendered properties.</param>
        /// <returns>An image.</returns>
        public static MsoPicture Create(JSD element, Stream stream, int desiredWidth, int desiredHeight, OpenXmlDrawing.BlipFill blipFill, ExcelCore properties)
        {
            // The fill rectangle comes from the blip fill's first Stretch child, if any. A null
            // blip fill gives no crop and no fill.
            return Create(element, stream, desiredWidth, desiredHeight, blipFill != null ? blipFill.SourceRectangle : null, GetFillRectangle(blipFill), properties);
        }

        /// <summary>
        /// Creates an image from the given stream.
        /// </summary>
        /// <param name="element">The original element.</param>
        /// <param name="stream">A stream containing the image to load.</param>
        /// <param name="desiredWidth">The desired width in pixels (given it is not invalid).</param>
        /// <param name="desiredHeight">The desired height in pixels (given it is not invalid).</param>
        /// <param name="blipFill">The blip fill holding the source and fill rectangles.</param>
        /// <param name="properties">The rendered properties.</param>
        /// <returns>An image.</returns>
        public static MsoPicture Create(JSD element, Stream stream, int desiredWidth, int desiredHeight, DocumentFormat.OpenXml.Drawing.Spreadsheet.BlipFill blipFill, ExcelCore properties)
        {
            // Same as the drawing overload, for the spreadsheet form of the blip fill.
            return Create(element, stream, desiredWidth, desiredHeight, blipFill != null ? blipFill.SourceRectangle : null, GetFillRectangle(blipFill), properties);
        }

        /// <summary>Creates an image from the given stream.</summary>
        /// <param name="element">The original element.</param>
        /// <param name="stream">A stream containing the image to load.</param>
        /// <param name="desiredWidth">The desired width in pixels (given it is not invalid).</param>
        /// <param name="desiredHeight">The desired height in pixels (given it is not invalid).</param>
        /// <param name="sourceRectangle">The source rectangle (current this is the only adjustment element used).</param>
        /// <param name="fillRectangle">The fill rectangle.</param>
        /// <param name="properties">The rendered properties.</param>
        /// <returns>An image.</returns>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "It is by design, any thrown exception means unsupported image type.")]
        public static MsoPicture Create(JSD element, Stream stream, int desiredWidth, int desiredHeight, OpenXmlDrawing.SourceRectangle sourceRectangle, OpenXmlDrawing.FillRectangle fillRectangle, ExcelCore properties)
        {
            BitmapFrame frame = null;
            try
            {
                // Colour profiles are ignored on this path and pixel format is preserved. The
                // positioned overload below does not ignore profiles.
                var decoder = BitmapDecoder.Create(stream, BitmapCreateOptions.PreservePixelFormat | BitmapCreateOptions.IgnoreColorProfile, BitmapCacheOption.Default);

                if (decoder == null)
                {
                    return null; // Windows Presentation Foundation was unable to decode the image.
                }

                // Only the first frame of a multi-frame image is used.
                frame = decoder.Frames[0];
            }
            catch (NotSupportedException)
            {
                // The image format could not be determined, so try it as a metafile.
                frame = CreateBitmapFromMetafile(stream, desiredWidth, desiredHeight);

                if (frame == null)
                {
                    return null; // We're out of options.
                }
            }
            catch
            {
                return null; // We can't render it...
            }

            // The decoded pixel size is kept apart from the target size. Cropping is computed
            // against these original dimensions.
            var pixelWidth = frame.PixelWidth;
            var pixelHeight = frame.PixelHeight;

            // The frame's resolution is read before any re-encoding. For metafiles it is the
            // resolution set on the rendered bitmap.
            var dpiX = frame.DpiX;
            var dpiY = frame.DpiY;

            var targetWidth = pixelWidth;
            var targetHeight = pixelHeight;

            Double scaleX = 1;
            Double scaleY = 1;

            // The desired size is applied only when a fill rectangle exists. Example: a 200 px
            // wide frame with desired width 100 gives scaleX 0.5 and target width 100. Zero or
            // negative desired values leave that axis unchanged.
            if (fillRectangle != null)
            {
                if (desiredWidth > 0 && desiredWidth != targetWidth)
                {
                    scaleX = (Double)desiredWidth / targetWidth;
                    targetWidth = desiredWidth;
                }

                if (desiredHeight > 0 && desiredHeight != targetHeight)
                {
                    scaleY = (Double)desiredHeight / targetHeight;
                    targetHeight = desiredHeight;
                }
            }

            Byte[] bytes = null;
            MemoryStream buffer = null;

            BitmapEncoder encoder;

            try
            {
                buffer = new MemoryStream();
                // Everything is saved as PNG to keep transparency.
                encoder = new PngBitmapEncoder(); // We save everything to PNG to support transparency.
                encoder.Frames.Add(frame);
                // If PNG encoding throws, the frame is written as BMP, decoded again and then
                // PNG-encoded from that decoded frame. The buffer is then replaced by the new PNG
                // stream.
                try
                {
                    encoder.Save(buffer);
                }
                catch (Exception)
                {
                    encoder = new BmpBitmapEncoder();
                    encoder.Frames.Add(frame);
                    encoder.Save(buffer);

                    buffer.Seek(0, SeekOrigin.Begin);

                    var bmpDecoder = BitmapDecoder.Create(buffer, BitmapCreateOptions.IgnoreColorProfile, BitmapCacheOption.Default);

                    frame = bmpDecoder.Frames[0];

                    var pngBuffer = new MemoryStream();
                    encoder = new PngBitmapEncoder();
                    encoder.Frames.Add(frame);
                    encoder.Save(pngBuffer);

                    buffer.Dispose();
                    buffer = pngBuffer;
                }

                // Cropping uses the original pixel size, not the target size, because the source
                // rectangle is relative to the decoded image.
                var cropRectangle = GetCropRectangle(sourceRectangle, pixelWidth, pixelHeight); // Apply the source rectangle as substitute cropping, changing resolutions.
                if (cropRectangle != null)
                {
                    // When cropping, the target size takes the desired size even without a fill
                    // rectangle.
                    if (desiredWidth > 0 && desiredWidth != targetWidth)
                    {
                        targetWidth = desiredWidth;
                    }

                    if (desiredHeight > 0 && desiredHeight != targetHeight)
                    {
                        targetHeight = desiredHeight;
                    }

                    buffer.Seek(0, SeekOrigin.Begin);
                    var sourceImage = new BitmapImage();
                    sourceImage.BeginInit();
                    sourceImage.StreamSource = buffer;
                    sourceImage.EndInit();

                    var cropped = new CroppedBitmap(sourceImage, cropRectangle.Value);

                    // We use the unadjusted requested size as Word seems to compute
                    // the rescale based on the original requested size.
                    encoder = new PngBitmapEncoder();
                    encoder.Frames.Add(BitmapFrame.Create(cropped));

                    var croppedBuffer = new MemoryStream();
                    try
                    {
                        encoder.Save(croppedBuffer);

                        // The scale maps the cropped area onto the target size (the desired size
                        // where one is given) and replaces any scale from the fill step. Example:
                        // a crop 400 wide with desired width 100 gives scaleX 0.25.
                        scaleX = (Double)targetWidth / cropRectangle.Value.Width;
                        scaleY = (Double)targetHeight / cropRectangle.Value.Height;
                    }
                    catch
                    {
                        // The cropped buffer is disposed only on failure. On success it becomes
                        // the working buffer below.
                        croppedBuffer.Dispose();
                        throw;
                    }

                    buffer.Dispose();
                    buffer = croppedBuffer;
                }

                // Scaling is multiplied by the image's dpi relative to 96. Example: scaleX 0.25 at
                // 192 dpi becomes 0.5. A dpi of zero or less leaves the scale as it is.
                if (dpiX > 0)
                {
                    scaleX *= dpiX / 96.0; // Apply original resolution of image...
                }

                if (dpiY > 0)
                {
                    scaleY *= dpiY / 96.0;
                }

                // Perform transformation...
                if (Math.Abs(1 - scaleX) > 0.001 || Math.Abs(1 - scaleY) > 0.001)
                {
                    buffer.Seek(0, SeekOrigin.Begin);
                    var scaledSource = new BitmapImage();
                    scaledSource.BeginInit();
                    scaledSource.StreamSource = buffer;
                    scaledSource.EndInit();

                    var scaled = new TransformedBitmap(scaledSource, new ScaleTransform(scaleX, scaleY));

                    encoder = new PngBitmapEncoder();
                    encoder.Frames.Add(BitmapFrame.Create(scaled));

                    var scaledBuffer = new MemoryStream();
                    try
                    {
                        encoder.Save(scaledBuffer);

                        // The bytes are copied before the scaled buffer is disposed. The unscaled
                        // buffer is disposed in the outer finally.
                        bytes = scaledBuffer.ToArray();
                    }
                    finally
                    {
                        if (scaledBuffer != null)
                        {
                            scaledBuffer.Dispose();
                        }
                    }
                }
                else
                {
                    // With no scaling, the PNG (cropped or not) is returned as encoded.
                    bytes = buffer.ToArray();
                }
            }
            finally
            {
                // The working buffer is always disposed. The bytes were already copied out by this
                // point when no exception occurred.
                if (buffer != null)
                {
                    buffer.Dispose();
                }
            }

            // The PNG bytes are embedded inline as base64 with no line breaks.
            var base64 = Convert.ToBase64String(bytes, Base64FormattingOptions.None);

            // The new element is created in the same document that owns the source element.
            JSD imageElement = ((XmlDocument)element.SP).CreateElement(string.Empty, WLD.B(14147), WLD.B(1738)) as JSD;
            var picture = new MsoPicture(imageElement, properties);

            // The recorded original size is the decoded size, before any crop, scale or dpi
            // adjustment.
            picture.OrigWidth = pixelWidth;
            picture.OrigHeight = pixelHeight;

            // The bounding box takes the target size. After a dpi adjustment this can differ from
            // the pixel size of the encoded bitmap.
            picture.BoundingBox.H = targetWidth;
            picture.BoundingBox.I = targetHeight;
            if (fillRectangle != null)
            {
                // Fill insets are the target length times XAD.K of each attribute. Width and
                // height are what remains inside both insets. Example: target width 200 with left
                // 20 and right 30 gives a width of 150 at X 20.
                var posX = GetOffset(fillRectangle.Left, targetWidth, 0);
                var posY = GetOffset(fillRectangle.Top, targetHeight, 0);
                var rightOffset = GetOffset(fillRectangle.Right, targetWidth, 0);
                var bottomOffset = GetOffset(fillRectangle.Bottom, targetHeight, 0);
                picture.VD = posX;
                picture.WD = posY;
                picture.HF<double>(WLD.B(14107), targetWidth - posX - rightOffset);
                picture.HF<double>(WLD.B(14118), targetHeight - posY - bottomOffset);
            }
            else
            {
                // Without a fill rectangle the picture sits at its origin with the full target
                // size.
                picture.VD = 0;
                picture.WD = 0;

                picture.HF<int>(WLD.B(14107), targetWidth);
                picture.HF<int>(WLD.B(14118), targetHeight);
            }

            picture.HF<string>(WLD.B(24510), WLD.B(723));
            picture.HF<string>(WLD.B(1996), WLD.B(2017), WLD.B(14158) + base64);

            return picture;
        }

        /// <summary>Creates an image from the given stream.</summary>
        /// <param name="properties">The properties to create the image run with.</param>
        /// <param name="document">The document to use to create a new element owned by.</param>
        /// <param name="stream">A stream containing the image to load.</param>
        /// <param name="desiredWidth">The desired width in pixels (given it is not invalid).</param>
        /// <param name="desiredHeight">The desired height in pixels (given it is not invalid).</param>
        /// <param name="x">The absolute X position in points.</param>
        /// <param name="y">The absolute Y position in points.</param>
        /// <param name="sourceRectangle">The source rectangle (current this is the only adjustment element used).</param>
        /// <returns>An image.</returns>
        [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification = "Shut up.")]
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "It is by design, any thrown exception means unsupported image type.")]
        public static MsoPicture Create(ExcelCore properties, OIE document, Stream stream, int desiredWidth, int desiredHeight, double x, double y, OpenXmlDrawing.SourceRectangle sourceRectangle)
        {
            // This overload has no metafile fallback; any decode failure returns null. The desired
            // size always drives scaling here, whether or not a fill rectangle exists.
            BitmapFrame frame = null;

            try
            {
                var decoder = BitmapDecoder.Create(stream, BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.Default);

                if (decoder == null)
                {
                    return null; // Windows Presentation Foundation was unable to decode the image.
                }

                frame = decoder.Frames[0];
            }
            catch
            {
                return null; // We can't render it...
            }

            var targetWidth = frame.PixelWidth;
            var pixelWidth = targetWidth;

            var targetHeight = frame.PixelHeight;
            var pixelHeight = targetHeight;

            Double scaleX = 1;
            Double scaleY = 1;

            // Example: a 300 px frame with desired width 150 gives scaleX 0.5. Zero or negative
            // desired values leave that axis unscaled.
            if (desiredWidth > 0 && desiredWidth != targetWidth)
            {
                scaleX = (Double)desiredWidth / targetWidth;
                targetWidth = desiredWidth;
            }

            if (desiredHeight > 0 && desiredHeight != targetHeight)
            {
                scaleY = (Double)desiredHeight / targetHeight;
                targetHeight = desiredHeight;
            }

            Byte[] bytes = null;

            BitmapEncoder encoder = new PngBitmapEncoder(); // We save everything to PNG to support transparency.
            encoder.Frames.Add(frame);

            var buffer = new MemoryStream();
            try
            {
                // The first PNG save happens inside the try so the outer finally still extracts
                // and disposes whatever buffer is current.
                encoder.Save(buffer);

                var cropRectangle = GetCropRectangle(sourceRectangle, pixelWidth, pixelHeight); // Apply the source rectangle as substitute cropping, changing resolutions.
                if (cropRectangle != null)
                {
                    // Ownership of the new buffer passes to buffer. Setting croppedBuffer to null
                    // afterwards keeps the finally block from disposing it.
                    MemoryStream croppedBuffer = null;
                    try
                    {
                        buffer.Seek(0, SeekOrigin.Begin);
                        var sourceImage = new BitmapImage();
                        sourceImage.BeginInit();
                        sourceImage.StreamSource = buffer;
                        sourceImage.EndInit();

                        var cropped = new CroppedBitmap(sourceImage, cropRectangle.Value);

                        // We use the unadjusted requested size as Word seems to compute
                        // the rescale based on the original requested size.
                        encoder = new PngBitmapEncoder();
                        encoder.Frames.Add(BitmapFrame.Create(cropped));

                        // As in the other overload, the scale fits the crop into the target size
                        // and overrides the earlier scale. No dpi adjustment follows on this path.
                        scaleX = (Double)targetWidth / cropRectangle.Value.Width;
                        scaleY = (Double)targetHeight / cropRectangle.Value.Height;

                        croppedBuffer = new MemoryStream();
                        encoder.Save(croppedBuffer);
                        buffer.Dispose();
                        buffer = croppedBuffer;
                        croppedBuffer = null;
                    }
                    finally
                    {
                        if (croppedBuffer != null)
                        {
                            croppedBuffer.Dispose();
                        }
                    }
                }

                // Perform transformation...
                if (scaleX != 1 || scaleY != 1)
                {
                    // Same ownership handoff as the crop step: scaledBuffer becomes buffer, then
                    // is nulled so the finally block does not dispose it.
                    MemoryStream scaledBuffer = null;
                    try
                    {
                        buffer.Seek(0, SeekOrigin.Begin);
                        var sourceImage = new BitmapImage();
                        sourceImage.BeginInit();
                        sourceImage.StreamSource = buffer;
                        sourceImage.EndInit();

                        var scaled = new TransformedBitmap(sourceImage, new ScaleTransform(scaleX, scaleY));

                        encoder = new PngBitmapEncoder();
                        encoder.Frames.Add(BitmapFrame.Create(scaled));

                        scaledBuffer = new MemoryStream();
                        encoder.Save(scaledBuffer);
                        buffer.Dispose();
                        buffer = scaledBuffer;
                        scaledBuffer = null;
                    }
                    finally
                    {
                        if (scaledBuffer != null)
                        {
                            scaledBuffer.Dispose();
                        }
                    }
                }
            }
            finally
            {
                if (buffer != null)
                {
                    // The bytes are taken in the finally block from whichever buffer is current.
                    // An exception still propagates after the copy.
                    bytes = buffer.ToArray();
                    buffer.Dispose();
                }
            }

            // Only reached with bytes set, unless buffer was null, in which case nothing is
            // produced.
            if (bytes == null)
            {
                return null;
            }

            var base64 = Convert.ToBase64String(bytes, Base64FormattingOptions.None);

            JSD imageElement = ((XmlDocument)document).CreateElement(string.Empty, WLD.B(14147), WLD.B(1738)) as JSD;
            var picture = new MsoPicture(properties, imageElement, true);

            // The absolute position is written to the bounding box and then passed to BE, which
            // also syncs VD and WD to it.
            picture.BoundingBox.F = x;
            picture.BoundingBox.G = y;

            picture.BoundingBox.H = targetWidth;
            picture.BoundingBox.I = targetHeight;
            picture.BE(x, y);

            // The width and height attributes carry the target size in whole pixels.
            picture.HF<int>(WLD.B(14107), targetWidth);
            picture.HF<int>(WLD.B(14118), targetHeight);
            picture.HF<string>(WLD.B(1996), WLD.B(2017), WLD.B(14158) + base64);

            return picture;
        }

        /// <summary>Returns an existing fill rectangle for a given drawing element.</summary>
        /// <param name="element">A blip fill with a stretch element.</param>
        /// <returns>The fill rectangle, if it exists.</returns>
        public static OpenXmlDrawing.FillRectangle GetFillRectangle(DocumentFormat.OpenXml.OpenXmlCompositeElement element)
        {
            // Only the first Stretch child is used. Null is returned when there is no element, no
            // Stretch, or a Stretch with no fill rectangle.
            if (element != null)
            {
                foreach (OpenXmlElement child in element.Elements())
                {
                    var stretch = child as OpenXmlDrawing.Stretch;
                    if (stretch != null)
                    {
                        return stretch.FillRectangle;
                    }
                }
            }

            return null;
        }

        /// <summary>Returns an existing tile for a given drawing element.</summary>
        /// <param name="element">A blip fill with a tile element.</param>
        /// <returns>The tile, if it exists.</returns>
        public static OpenXmlDrawing.Tile GetTile(DocumentFormat.OpenXml.OpenXmlCompositeElement element)
        {
            // Returns the first Tile child, or null when there is no element or no Tile.
            if (element != null)
            {
                foreach (OpenXmlElement child in element.Elements())
                {
                    var tile = child as OpenXmlDrawing.Tile;
                    if (tile != null)
                    {
                        return tile;
                    }
                }
            }

            return null;
        }

        /// <summary>Applies properties of this image only instead of the whole inline.</summary>
        public override void YD()
        {
            // Without a style there is nothing to apply.
            if (this.Style == null)
            {
                return;
            }

            TextDecorationCollection decorations = null;
            // Only strikethrough and underline decorations have an effect. Other locations are
            // ignored.
            if (this.Style.V(RPC.S, ref decorations))
            {
                foreach (TextDecoration decoration in decorations)
                {
                    if (decoration.Location == TextDecorationLocation.Strikethrough)
                    {
                        NZC.C(this);
                    }
                    else if (decoration.Location == TextDecorationLocation.Underline)
                    {
                        NZC.B(this, decoration);
                    }
                }
            }
        }

        /// <summary>Clones the content.</summary>
        /// <param name="document">The document to use to create the new element.</param>
        /// <returns>The clone.</returns>
        public override OPC XD(OIE document)
        {
            JSD element = ((XmlDocument)document).CreateElement(string.Empty, WLD.B(14147), WLD.B(1738)) as JSD;

            // No run is created here because the source's run is copied and bound to the new
            // picture in the next step.
            var copy = new MsoPicture(this.layoutProperties, element, false);
            // The run must exist before IsPositionedAndFormatted is set, since that setter writes
            // to the run.
            copy.imageRun = this.imageRun.E(copy);
            copy.Position = this.Position;
            copy.Metrics = this.Metrics;
            copy.IsPositionedAndFormatted = this.IsPositionedAndFormatted;
            copy.IF(this);
            copy.IsPositionedAndFormatted = this.IsPositionedAndFormatted;

            if (this.Decorations != null)
            {
                foreach (OPC decoration in this.Decorations)
                {
                    // Decorations are cloned into the target document rather than shared with the
                    // source.
                    copy.VF(decoration.XD(document));
                }
            }

            return copy;
        }

        /// <summary>Sets the position of this object relative to its parent.</summary>
        /// <param name="x">The X coordinate to set this object to in the parent's coordinate space.</param>
        /// <param name="y">The Y coordinate to set this object to in the parent's coordinate space.</param>
        public override void BE(double x, double y)
        {
            // After the base positions the box, VD and WD are kept equal to its origin.
            base.BE(x, y);
            this.VD = this.BoundingBox.F;
            this.WD = this.BoundingBox.G;
        }

        /// <summary>Calculates the offsets of this element.</summary>
        /// <remarks>Over-ride for right-to-left rendering.</remarks>
        /// <param name="first">The first offset.</param>
        /// <param name="second">The second offset.</param>
        /// <param name="third">The third offset.</param>
        /// <param name="fourth">The fourth offset.</param>
        /// <param name="fifth">The fifth offset.</param>
        /// <param name="flowDirection">The text flow direction for left-to-right or right-to-left rendering.</param>
        /// <param name="properties">The properties of this or the parent layout, containing possibly subsituted fonts and cached measurements.</param>
        public override void CE(double first, double second, double third, double fourth, double fifth, FlowDirection flowDirection, ExcelCore properties)
        {
            // For right-to-left flow, the first offset moves left by the image width so the
            // picture ends at the given coordinate instead of starting there.
            if (flowDirection == FlowDirection.RightToLeft)
            {
                first -= this.BoundingBox.H;
            }

            base.CE(first, second, third, fourth, fifth, flowDirection, properties);
        }

        /// <summary>Gets the text run to use as the text or object to be rendered.</summary>
        /// <param name="properties">The properties of this or the parent layout, containing possibly subsituted fonts and cached measurements.</param>
        /// <returns>The content.</returns>
        public override TextRun HE(ExcelCore properties)
        {
            return this.imageRun;
        }

        /// <summary>
        /// Returns length times XAD.K of the value, or the default when the attribute is absent.
        /// </summary>
        private static Double GetOffset(DocumentFormat.OpenXml.Int32Value value, Int32 length, Double defaultValue)
        {
            if (value != null)
            {
                return length * XAD.K(value);
            }

            return defaultValue;
        }

        /// <summary>Converts bitmap rectangle offsets to an actual cropping rectangle.</summary>
        /// <param name="offsets">Cropping rectangle offsets.</param>
        /// <param name="width">The pixel width of the bitmap.</param>
        /// <param name="height">The pixel height of the bitmap.</param>
        /// <returns>The cropping rectangle, or null if there is no cropping.</returns>
        private static Int32Rect? GetCropRectangle(OpenXmlDrawing.RelativeRectangleType offsets, Int32 width, Int32 height)
        {
            // A missing source rectangle means no crop.
            if (offsets == null)
            {
                return null;
            }

            Int32 left = 0;
            Int32 top = 0;
            Int32 right = width;
            Int32 bottom = height;
            if (offsets.Left != null)
            {
                // Insets are fractions of the pixel size, truncated and clamped at zero. Example:
                // width 400 with left and right fractions of 0.25 gives left 100, right 300 and a
                // 200 px crop.
                left = Math.Max(0, (Int32)(width * XAD.K(offsets.Left)));
            }

            if (offsets.Top != null)
            {
                top = Math.Max(0, (Int32)(height * XAD.K(offsets.Top)));
            }

            if (offsets.Right != null)
            {
                right = Math.Max(0, width - (Int32)(width * XAD.K(offsets.Right)));
            }

            if (offsets.Bottom != null)
            {
                bottom = Math.Max(0, height - (Int32)(height * XAD.K(offsets.Bottom)));
            }

            // A rectangle covering the whole image counts as no crop, which avoids a needless
            // re-encode.
            if (left == 0 && top == 0 && right == width && bottom == height)
            {
                return null;
            }

            return new Int32Rect(left, top, right - left, bottom - top);
        }

        /// <summary>Creates a bitmap from the Windows MetaFile (EMF).</summary>
        /// <param name="stream">The file stream.</param>
        /// <param name="width">The minimum width of the bitmap.</param>
        /// <param name="height">The minimum height of the bitmap.</param>
        /// <returns>The bitmap, or null if it could not be created.</returns>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "It is by design, any thrown exception means unsupported image type.")]
        private static BitmapFrame CreateBitmapFromMetafile(Stream stream, Int32 width, Int32 height)
        {
            System.Drawing.Bitmap bitmap;

            try
            {
                // The stream is rewound because the earlier decode attempt has already read from
                // it.
                stream.Seek(0, SeekOrigin.Begin);

                using (var metafile = new System.Drawing.Imaging.Metafile(stream))
                {
                    // The bitmap is at least the requested size and grows to the metafile's size
                    // if that is larger.
                    bitmap = new System.Drawing.Bitmap(Math.Max(width, metafile.Size.Width), Math.Max(height, metafile.Size.Height));
                    try
                    {
                        // The metafile's resolution is copied so the caller's dpi scaling sees it.
                        bitmap.SetResolution(metafile.HorizontalResolution, metafile.VerticalResolution);

                        using (var graphics = System.Drawing.Graphics.FromImage(bitmap))
                        {
                            graphics.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
                            graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                            graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                            graphics.DrawImage(metafile, 0, 0, bitmap.Width, bitmap.Height);
                        }

                        // The HBITMAP contents are copied into a WPF bitmap source before the GDI+
                        // bitmap is disposed in the finally block.
                        return UGD.FrameFromBitmap(bitmap);
                    }
                    finally
                    {
                        if (bitmap != null)
                        {
                            bitmap.Dispose();
                        }
                    }
                }
            }
            catch
            {
                // Any failure while reading or drawing the metafile yields null, which the caller
                // treats as an unrenderable image.
                return null;
            }
        }
    }
}
