namespace A
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Reflection;
    using System.Windows;
    using DocumentFormat.OpenXml;
    using DocumentFormat.OpenXml.Packaging;
    using DocumentFormat.OpenXml.Wordprocessing;

    /// <summary>
    /// The Word document core that the Word filter (WordFormatFilter) and document (ImGearWordDocument) work
    /// on: it detects and opens a WordprocessingML package and reads the page size of its body
    /// section. (The layout members that the engine calls come with the engine's layout classes.)
    /// </summary>
    internal partial class WordCore : IDisposable
    {
        private bool disposed;
        private MemoryStream memoryStream;
        private EFD documentProperties;
        private PageSize sectionPageSize;
        private PageMargin sectionPageMargin;
        private HeaderPart pageHeader, firstPageHeader, evenPageHeader;
        private FooterPart pageFooter, firstPageFooter, evenPageFooter;
        private bool differentFirstPage;
        private bool evenAndOddHeaders;
        private List<CGD.AGD<ThemeColorValues, ThemeColorValues>> colorSchemeMapping;

        public WordCore()
        {
            Defaults = new CDD();
            ShapeTypeStorage = new CJD();
            documentProperties = new EFD();
        }

        public WordprocessingDocument WordDocument { get; private set; }

        public CDD Defaults { get; private set; }

        public CJD ShapeTypeStorage { get; private set; }

        /// <summary>
        /// The size (and, for a file, the path and name) of the stream the document was loaded
        /// from, which the file size field shows.
        /// </summary>
        public Drarivan.ImageGearOfficeSdk.StreamInfo FileInfo { get; private set; }

        /// <summary>
        /// The part whose relationships the content being laid out resolves against: the header or
        /// footer part while those are laid out.
        /// </summary>
        public OpenXmlPart ActivePart { get; private set; }

        /// <summary>
        /// The number of the page being laid out, from 1.
        /// </summary>
        public int CurrentPageNumber { get; private set; }

        /// <summary>
        /// The page size used for the layout, in pixels: the size passed in with the properties
        /// first, then the size of the body's section, then the default.
        /// </summary>
        public Size U
        {
            get
            {
                if (documentProperties.PageSize != null)
                {
                    return new Size(documentProperties.PageSize.First, documentProperties.PageSize.Second);
                }

                // The section gives twentieths of a point: a width of 12240 is 612 points, 816
                // pixels.
                Size size = Defaults.PageSize;
                if (sectionPageSize != null && sectionPageSize.Width != null && sectionPageSize.Width.HasValue &&
                    sectionPageSize.Height != null && sectionPageSize.Height.HasValue)
                {
                    size.Width = sectionPageSize.Width.Value / 20d * TSC.LeftRightRatio;
                    size.Height = sectionPageSize.Height.Value / 20d * TSC.LeftRightRatio;
                }

                return size;
            }
        }

        /// <summary>
        /// Whether the stream holds a WordprocessingML package with a document body. The stream
        /// is left at the position it had.
        /// </summary>
        public static bool V(Stream stream)
        {
            return HoldsPackage(stream, probe =>
            {
                using (WordprocessingDocument document = WordprocessingDocument.Open(probe, false))
                {
                    return document.MainDocumentPart != null && document.MainDocumentPart.Document != null &&
                        document.MainDocumentPart.Document.Body != null;
                }
            });
        }

        /// <summary>
        /// The package probe of the Word and Excel cores (V, ExcelCore.O): whether holds, which opens the
        /// stream as its kind of package, accepts it. The stream is left at the position it had.
        /// </summary>
        internal static bool HoldsPackage(Stream stream, Func<Stream, bool> holds)
        {
            if (stream == null || !stream.CanSeek)
            {
                return false;
            }

            long position = stream.Position;
            try
            {
                return holds(stream);
            }
            catch (Exception)
            {
                // Anything that can't be opened as such a package is not of its kind.
                return false;
            }
            finally
            {
                stream.Position = position;
            }
        }

        /// <summary>
        /// Loads the document from the stream, which is copied so that the package works on its
        /// own stream. False when the stream holds no WordprocessingML package.
        /// </summary>
        public bool Y(Stream stream, bool editable, EFD properties)
        {
            if (stream == null)
            {
                return false;
            }

            try
            {
                // Reloading releases the previous package and its stream.
                if (WordDocument != null)
                {
                    WordDocument.Dispose();
                }

                if (memoryStream != null)
                {
                    memoryStream.Dispose();
                }

                memoryStream = new MemoryStream();
                stream.CopyTo(memoryStream);
                memoryStream.Position = 0;
                WordDocument = WordprocessingDocument.Open(memoryStream, editable);
                FileInfo = new Drarivan.ImageGearOfficeSdk.StreamInfo(stream);
            }
            catch (Exception)
            {
                return false;
            }

            SetExternalProperties(properties);
            LoadStyles();
            return true;
        }

        /// <summary>
        /// A copy that opens its own copy of the package stream, so the two never share one open
        /// package.
        /// </summary>
        public WordCore X()
        {
            WordCore clone = new WordCore();
            if (WordDocument != null)
            {
                clone.memoryStream = new MemoryStream(memoryStream.ToArray());
                clone.WordDocument = WordprocessingDocument.Open(clone.memoryStream, false);
                clone.FileInfo = FileInfo != null ? FileInfo.Copy() : null;
                clone.SetExternalProperties(documentProperties);
                clone.LoadStyles();
            }

            return clone;
        }

        /// <summary>
        /// The typeface name the theme gives for a theme font: Ascii and HighAnsi take the Latin
        /// font, Bidi the complex-script font and EastAsia the east-Asian font. Null when the
        /// theme gives none.
        /// </summary>
        public string AB(ThemeFontValues themeFont)
        {
            ThemePart themePart = WordDocument.MainDocumentPart.ThemePart;
            if (themePart == null || themePart.Theme == null ||
                themePart.Theme.ThemeElements == null || themePart.Theme.ThemeElements.FontScheme == null)
            {
                return null;
            }

            DocumentFormat.OpenXml.Drawing.FontScheme fonts = themePart.Theme.ThemeElements.FontScheme;
            DocumentFormat.OpenXml.Drawing.FontCollectionType collection;
            switch (themeFont)
            {
                case ThemeFontValues.MinorAscii:
                case ThemeFontValues.MinorHighAnsi:
                case ThemeFontValues.MinorBidi:
                case ThemeFontValues.MinorEastAsia:
                    collection = fonts.MinorFont;
                    break;
                default:
                    collection = fonts.MajorFont;
                    break;
            }

            if (collection == null)
            {
                return null;
            }

            DocumentFormat.OpenXml.Drawing.TextFontType font;
            switch (themeFont)
            {
                case ThemeFontValues.MinorBidi:
                case ThemeFontValues.MajorBidi:
                    font = collection.ComplexScriptFont;
                    break;
                case ThemeFontValues.MinorEastAsia:
                case ThemeFontValues.MajorEastAsia:
                    font = collection.EastAsianFont;
                    break;
                default:
                    font = collection.LatinFont;
                    break;
            }

            return font != null && font.Typeface != null && font.Typeface.HasValue ? font.Typeface.Value : null;
        }

        /// <summary>
        /// The theme colour that the settings' colour map puts in place of the given one; the first
        /// matching pair wins and unmapped colours come back unchanged.
        /// </summary>
        public ThemeColorValues DB(ThemeColorValues color)
        {
            if (colorSchemeMapping != null)
            {
                foreach (CGD.AGD<ThemeColorValues, ThemeColorValues> pair in colorSchemeMapping)
                {
                    if (pair.First == color)
                    {
                        return pair.Second;
                    }
                }
            }

            return color;
        }

        /// <summary>
        /// The header of the current page, with the height of its area (the section's header
        /// margin in pixels, 0 when unset); the header part becomes the active part. Null when
        /// the page has no header.
        /// </summary>
        public Header FB(out double areaHeight)
        {
            HeaderPart part = SelectPart(pageHeader, firstPageHeader, evenPageHeader);
            areaHeight = part != null && sectionPageMargin != null ? MarginToPixels(sectionPageMargin.Header) : 0;
            if (part == null)
            {
                return null;
            }

            ActivePart = part;
            return part.Header;
        }

        /// <summary>
        /// The footer of the current page, as FB gives the header.
        /// </summary>
        public Footer GetFooter(out double areaHeight)
        {
            FooterPart part = SelectPart(pageFooter, firstPageFooter, evenPageFooter);
            areaHeight = part != null && sectionPageMargin != null ? MarginToPixels(sectionPageMargin.Footer) : 0;
            if (part == null)
            {
                return null;
            }

            ActivePart = part;
            return part.Footer;
        }

        public void Dispose()
        {
            if (disposed)
            {
                return;
            }

            disposed = true;
            if (WordDocument != null)
            {
                WordDocument.Dispose();
                WordDocument = null;
            }

            if (memoryStream != null)
            {
                memoryStream.Dispose();
                memoryStream = null;
            }
        }

        /// <summary>
        /// Takes the properties passed in and reads the page size of the body's section: its last
        /// child, or else the first section found in the body.
        /// </summary>
        /// <summary>
        /// Reads the document's numbering definitions and styles, which the layout uses (in
        /// WordCore.Layout.cs, with the layout engine).
        /// </summary>
        partial void LoadStyles();

        private void SetExternalProperties(EFD properties)
        {
            if (properties != null)
            {
                documentProperties = properties;
            }

            ReadSettings();
            sectionPageSize = null;
            sectionPageMargin = null;
            pageHeader = firstPageHeader = evenPageHeader = null;
            pageFooter = firstPageFooter = evenPageFooter = null;
            differentFirstPage = false;
            Body body = WordDocument.MainDocumentPart != null && WordDocument.MainDocumentPart.Document != null ?
                WordDocument.MainDocumentPart.Document.Body : null;
            if (body == null)
            {
                return;
            }

            SectionProperties section = body.LastChild as SectionProperties;
            if (section == null)
            {
                foreach (OpenXmlElement element in body.Elements())
                {
                    section = element as SectionProperties;
                    if (section != null)
                    {
                        break;
                    }
                }
            }

            if (section == null)
            {
                return;
            }

            sectionPageSize = section.GetFirstChild<PageSize>();
            sectionPageMargin = section.GetFirstChild<PageMargin>();
            // A missing type is the default header or footer; references to parts that can't be
            // resolved are skipped, and a later reference of one type replaces an earlier one.
            foreach (HeaderReference reference in section.Elements<HeaderReference>())
            {
                HeaderPart part = WordDocument.MainDocumentPart.GetPartById(reference.Id) as HeaderPart;
                HeaderFooterValues type = reference.Type != null ? reference.Type.Value : HeaderFooterValues.Default;
                if (part != null)
                {
                    if (type == HeaderFooterValues.First) firstPageHeader = part;
                    else if (type == HeaderFooterValues.Even) evenPageHeader = part;
                    else pageHeader = part;
                }
            }

            foreach (FooterReference reference in section.Elements<FooterReference>())
            {
                FooterPart part = WordDocument.MainDocumentPart.GetPartById(reference.Id) as FooterPart;
                HeaderFooterValues type = reference.Type != null ? reference.Type.Value : HeaderFooterValues.Default;
                if (part != null)
                {
                    if (type == HeaderFooterValues.First) firstPageFooter = part;
                    else if (type == HeaderFooterValues.Even) evenPageFooter = part;
                    else pageFooter = part;
                }
            }

            // A TitlePage element without a value means on.
            TitlePage titlePage = section.GetFirstChild<TitlePage>();
            differentFirstPage = titlePage != null && (titlePage.Val == null || titlePage.Val.Value);
        }

        /// <summary>
        /// Reads the document settings: the even and odd headers switch and the colour map.
        /// </summary>
        private void ReadSettings()
        {
            evenAndOddHeaders = false;
            colorSchemeMapping = null;
            DocumentSettingsPart part = WordDocument.MainDocumentPart != null ? WordDocument.MainDocumentPart.DocumentSettingsPart : null;
            if (part == null || part.Settings == null)
            {
                return;
            }

            // An EvenAndOddHeaders element without a value means on.
            EvenAndOddHeaders evenAndOdd = part.Settings.GetFirstChild<EvenAndOddHeaders>();
            evenAndOddHeaders = evenAndOdd != null && (evenAndOdd.Val == null || evenAndOdd.Val.Value);

            ColorSchemeMapping colorMapping = part.Settings.GetFirstChild<ColorSchemeMapping>();
            if (colorMapping == null)
            {
                return;
            }

            // Each mapping attribute is named for the source theme colour and holds the target;
            // names with no theme colour counterpart are skipped.
            List<CGD.AGD<ThemeColorValues, ThemeColorValues>> mapping = new List<CGD.AGD<ThemeColorValues, ThemeColorValues>>();
            foreach (PropertyInfo info in colorMapping.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
            {
                EnumValue<ColorSchemeIndexValues> value = info.PropertyType == typeof(EnumValue<ColorSchemeIndexValues>) ?
                    info.GetValue(colorMapping, null) as EnumValue<ColorSchemeIndexValues> : null;
                ThemeColorValues source, target;
                if (value != null && value.HasValue &&
                    Enum.TryParse(info.Name, true, out source) && Enum.TryParse(value.Value.ToString(), true, out target))
                {
                    mapping.Add(new CGD.AGD<ThemeColorValues, ThemeColorValues>(source, target));
                }
            }

            if (mapping.Count != 0)
            {
                colorSchemeMapping = mapping;
            }
        }

        /// <summary>
        /// The part for the current page: the first-page one on page 1 of a section with a title
        /// page, the even one on even pages when even and odd headers are on, else the default.
        /// </summary>
        private T SelectPart<T>(T defaultPart, T firstPart, T evenPart) where T : OpenXmlPart
        {
            if (differentFirstPage && CurrentPageNumber == 1)
            {
                return firstPart;
            }

            if (evenAndOddHeaders && (CurrentPageNumber & 1) == 0)
            {
                return evenPart;
            }

            return defaultPart;
        }

        /// <summary>
        /// A margin in twentieths of a point as pixels; 0 when unset or not positive.
        /// </summary>
        private static double MarginToPixels(UInt32Value margin)
        {
            double value = margin != null && margin.HasValue ? margin.Value / 20d * TSC.LeftRightRatio : 0;
            return value > 0 ? value : 0;
        }
    }
}
