namespace A
{
    using System;
    using System.IO;
    using System.Security.Permissions;
    using System.Windows;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;
    using System.Xml;

    using ImageGear.Core;
    using ImageGear.Formats;

    /// <summary>
    /// The SVG format filter (ImGearSVG.CreateSvgFormat): one page, read through the SVG engine and
    /// drawn through its WPF converter (MZD) into a 32-bit RGBA raster page at the drawing's size.
    /// A stream holds SVG when the engine makes its root an svg element (FTD); the element names are
    /// string-table entries, so a file that names its root in plain text is not detected. Saving is
    /// refused, as no file holds an SVG writer.
    /// </summary>
    internal sealed class SvgFormat : GY
    {
        private sealed class Options : CY
        {
        }

        internal SvgFormat()
        {
            this.A = ImGearFormats.SVG;
            this.B = "svg";
            this.C = "Scalable Vector Graphics";
            this.D = "image/svg+xml";
        }

        public override CY MO()
        {
            return new Options();
        }

        public override int TN(FH stream, CY options)
        {
            return 1;
        }

        [PermissionSet(SecurityAction.Assert, Name = "FullTrust")]
        public override bool GO(FH stream)
        {
            long position = stream.PB;
            try
            {
                XmlReaderSettings settings = new XmlReaderSettings();
                settings.DtdProcessing = DtdProcessing.Ignore;
                settings.XmlResolver = null;
                using (XmlReader reader = XmlReader.Create(new NonClosing(stream.OB), settings))
                {
                    reader.MoveToContent();
                    YEE document = new YEE();
                    return document.CreateElement(reader.Prefix, reader.LocalName, reader.NamespaceURI) is FTD;
                }
            }
            catch (XmlException)
            {
                return false;
            }
            finally
            {
                stream.PB = position;
            }
        }

        [PermissionSet(SecurityAction.Assert, Name = "FullTrust")]
        public override ImGearPage HO(FH stream, int pageIndex, IW progress, CY options)
        {
            return this.IO(stream, pageIndex, progress, options);
        }

        [PermissionSet(SecurityAction.Assert, Name = "FullTrust")]
        public override ImGearRasterPage IO(FH stream, int pageIndex, IW progress, CY options)
        {
            if (pageIndex != 0)
            {
                ImGearException.ThrowError(ImGearErrorCodes.INVALID_PARAM);
            }
            DrawingGroup drawing = new MZD(new RJE()).Read(new NonClosing(stream.OB));
            if (drawing == null || drawing.Bounds.IsEmpty)
            {
                ImGearException.ThrowError(ImGearErrorCodes.FileReadError);
            }
            Rect bounds = drawing.Bounds;
            int width = Math.Max(1, (int)Math.Ceiling(bounds.Right));
            int height = Math.Max(1, (int)Math.Ceiling(bounds.Bottom));
            DrawingVisual visual = new DrawingVisual();
            using (DrawingContext context = visual.RenderOpen())
            {
                context.DrawDrawing(drawing);
            }
            RenderTargetBitmap bitmap = new RenderTargetBitmap(width, height, 96, 96, PixelFormats.Pbgra32);
            bitmap.Render(visual);
            byte[] pixels = new byte[width * height * 4];
            new FormatConvertedBitmap(bitmap, PixelFormats.Bgra32, null, 0).CopyPixels(pixels, width * 4, 0);
            ImGearRasterPage page = new ImGearRasterPage(width, height, new ImGearColorSpace(ImGearColorSpaceIDs.RGB | ImGearColorSpaceIDs.Alpha), new[] { 8, 8, 8, 8 }, true);
            for (int y = 0; y < height; y++)
            {
                ImGearArrayRef row = page.DIB.GetRaster(y);
                byte[] content = (byte[])row.Content;
                for (int x = 0; x < width; x++)
                {
                    int source = (y * width + x) * 4;
                    int target = row.Offset + x * 4;
                    // BGRA as WPF gives it, RGBA as the page holds it.
                    content[target] = pixels[source + 2];
                    content[target + 1] = pixels[source + 1];
                    content[target + 2] = pixels[source];
                    content[target + 3] = pixels[source + 3];
                }
            }
            return page;
        }

        public override ImGearDocument JO(FH stream, int firstPage, int lastPage, IW progress, CY options)
        {
            ImGearDocument document = new ImGearDocument();
            document.Pages.Add(this.HO(stream, 0, progress, options));
            return document;
        }

        public override bool ZN(ImGearPage page, ImGearCompressions compression, ImGearSaveOptions saveOptions)
        {
            return false;
        }

        public override void KO(ImGearPage page, FH stream, int pageIndex, ImGearCompressions compression,
            ImGearSavingModes savingMode, ImGearSaveOptions saveOptions, CY options)
        {
            ImGearException.ThrowError(ImGearErrorCodes.NotSupported);
        }

        public override void LO(ImGearDocument document, FH stream, int pageIndex, ImGearCompressions compression,
            ImGearSavingModes savingMode, ImGearSaveOptions saveOptions, CY options)
        {
            ImGearException.ThrowError(ImGearErrorCodes.NotSupported);
        }

        public override ImGearMetadataHead CO(FH stream, ImGearLoadOptions loadOptions)
        {
            return new ImGearMetadataHead();
        }

        public override void EO(FH source, FH target, ImGearMetadataHead metadata)
        {
            ImGearException.ThrowError(ImGearErrorCodes.NotSupported);
        }

        /// <summary>
        /// The filter's stream as the readers see it: closing a reader leaves it open for the
        /// registry.
        /// </summary>
        private sealed class NonClosing : Stream
        {
            private Stream inner;

            public NonClosing(Stream inner)
            {
                this.inner = inner;
            }

            public override bool CanRead { get { return this.inner.CanRead; } }

            public override bool CanSeek { get { return this.inner.CanSeek; } }

            public override bool CanWrite { get { return false; } }

            public override long Length { get { return this.inner.Length; } }

            public override long Position { get { return this.inner.Position; } set { this.inner.Position = value; } }

            public override void Flush()
            {
            }

            public override int Read(byte[] buffer, int offset, int count)
            {
                return this.inner.Read(buffer, offset, count);
            }

            public override long Seek(long offset, SeekOrigin origin)
            {
                return this.inner.Seek(offset, origin);
            }

            public override void SetLength(long value)
            {
                throw new NotSupportedException();
            }

            public override void Write(byte[] buffer, int offset, int count)
            {
                throw new NotSupportedException();
            }
        }
    }
}
