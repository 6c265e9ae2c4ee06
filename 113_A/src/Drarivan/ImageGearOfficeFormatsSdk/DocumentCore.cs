/*
 * Opens a WordprocessingML package from a stream, builds style, numbering and section data from
 * it, and lays its body out into XML page documents for rendering. Load copies the input into an
 * in-memory stream and opens the package. It then clears the previous state, reads the settings
 * and the final section, builds the numbering instances and builds the styles, in that order.
 * Layout resets per-layout state, creates the first page at the requested size and walks the body
 * blocks, handing each to a paragraph, table or content-control loader. Those loaders call back
 * here for styles, numbering, theme fonts and colours, headers, footers and new pages. Page size,
 * margins and header or footer parts are read once from the package and shared by every page;
 * package sizes are twentieths of a point and are turned into points and then pixels.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Media;
using System.Xml;
using System.Xml.Linq;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using Color = System.Windows.Media.Color;
using Style = DocumentFormat.OpenXml.Wordprocessing.Style;

namespace Drarivan.ImageGearOfficeFormatsSdk
{
    /// <summary>
    /// The core owns both the opened package and the memory stream under it, so callers must
    /// dispose it. Clone produces a separate core over the stream returned by MakeClone.
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Impossible to reduce the number of types to which it is coupled.")]
    internal class DocumentCore : IDisposable, ICloneable
    {
        /// <summary>
        /// Set once the dispose logic has run, so a second Dispose call or the finalizer does
        /// nothing.
        /// </summary>
        private bool _disposed;
        /// <summary>
        /// The open package reads from this stream, so it must stay open while WordDocument is in
        /// use; both Load and Dispose release the package before the stream.
        /// </summary>
        private ManagedMemoryStream _memoryStream;
        /// <summary>
        /// Pages built by the current layout. The last entry is the page the loaders are filling,
        /// and NewEmptyPage appends to this list.
        /// </summary>
        private List<Page> _pages;
        /// <summary>
        /// Page size fixed by the first page of the last layout, after defaults and validation.
        /// NewEmptyPage reuses it for every following page.
        /// </summary>
        private Size _size;
        /// <summary>
        /// Style infos built by Initialize, keyed by style id string.
        /// </summary>
        private ResourceDictionary _resources;
        /// <summary>
        /// Numbering instance infos built by InitializeNumberingDefinitionsPart, keyed by numbering
        /// instance id.
        /// </summary>
        private ResourceDictionary _tableResources;
        /// <summary>
        /// Values read from the package: page size, margins, header and footer parts, theme colour
        /// mapping, and the even/odd and first-page header switches.
        /// </summary>
        private InternalDocumentProperties _defaultDocumentProperties;
        /// <summary>
        /// Properties supplied by the caller. Its PageSize holds an explicit layout size in pixels,
        /// or null when the package size or the default size applies.
        /// </summary>
        private ExternalDocumentProperties _documentProperties;
        private WordprocessingDocument _document;
        private bool _isEditable;
        private OpenXmlFileInfo _fileinfo;
        private DocumentCoreDefaultProperties _defaults;
        private DocumentFormatter _formatter;
        private DocumentNumberer _numberer;
        private ShapeTypeStorage _shapeTypeStorage;
        /// <summary>
        /// Part whose content is currently being loaded. It is the main document part after each
        /// new page, and a header or footer part after GetHeader or GetFooter.
        /// </summary>
        private OpenXmlPart _activePart;
        private DocumentFieldCode _currentFieldCode;
        /// <summary>
        /// One-based number of the newest page, set by NewPage before the page-level loaders run.
        /// </summary>
        private int _currentPageNumber;

        /// <summary>
        /// Every collection and helper is created here, so the properties are usable before Load.
        /// Methods that read WordDocument expect a loaded package.
        /// </summary>
        public DocumentCore()
        {
            _pages = new List<Page>();
            _resources = new ResourceDictionary();
            _tableResources = new ResourceDictionary();
            _defaults = new DocumentCoreDefaultProperties();
            _defaultDocumentProperties = new InternalDocumentProperties();
            _documentProperties = new ExternalDocumentProperties();
            _formatter = new DocumentFormatter(this);
            _numberer = new DocumentNumberer();
            _shapeTypeStorage = new ShapeTypeStorage();
            _currentFieldCode = new DocumentFieldCode();
        }

        #region Fields/Properties

        /// <summary>
        /// Null before a successful Load, after Dispose, and when opening a new package throws.
        /// </summary>
        public WordprocessingDocument WordDocument
        {
            get { return _document; }
            private set { _document = value; }
        }

        /// <summary>
        /// Matches the mode the package was opened with, because it is assigned inside the Open
        /// call.
        /// </summary>
        public bool IsEditable
        {
            get { return _isEditable; }
            private set { _isEditable = value; }
        }

        public OpenXmlFileInfo FileInfo
        {
            get { return _fileinfo; }
            private set { _fileinfo = value; }
        }

        public DocumentCoreDefaultProperties Defaults
        {
            get { return _defaults; }
            private set { _defaults = value; }
        }

        public DocumentFormatter Formatter
        {
            get { return _formatter; }
            private set { _formatter = value; }
        }

        public DocumentNumberer Numberer
        {
            get { return _numberer; }
            private set { _numberer = value; }
        }

        public ShapeTypeStorage ShapeTypeStorage
        {
            get { return _shapeTypeStorage; }
            private set { _shapeTypeStorage = value; }
        }

        public OpenXmlPart ActivePart
        {
            get { return _activePart; }
            private set { _activePart = value; }
        }

        public DocumentFieldCode CurrentFieldCode
        {
            get { return _currentFieldCode; }
            private set { _currentFieldCode = value; }
        }

        /// <summary>
        /// Read by GetHeader and GetFooter to choose the part for the current page.
        /// </summary>
        public int CurrentPageNumber
        {
            get { return _currentPageNumber; }
            private set { _currentPageNumber = value; }
        }

        /// <summary>
        /// Gets the page size used for the layout.
        /// </summary>
        public Size DocumentPageSize
        {
            get
            {
                // An explicit size passed to Layout wins, and it is already in pixels.
                if (_documentProperties.PageSize != null)
                {
                    return new Size(_documentProperties.PageSize.First, _documentProperties.PageSize.Second);
                }

                // Otherwise start from the built-in default and replace both dimensions when the
                // section gives a width and height. For example, a width of 12240 becomes 612
                // points and then 612 × PointToPixel.
                Size size = Defaults.PageSize;
                if (_defaultDocumentProperties.PageSize != null &&
                    _defaultDocumentProperties.PageSize.Width != null &&
                    _defaultDocumentProperties.PageSize.Width.HasValue &&
                    _defaultDocumentProperties.PageSize.Height != null &&
                    _defaultDocumentProperties.PageSize.Height.HasValue)
                {
                    size.Width = _defaultDocumentProperties.PageSize.Width.Value / 20 * NumericConverter.PointToPixel;
                    size.Height = _defaultDocumentProperties.PageSize.Height.Value / 20 * NumericConverter.PointToPixel;
                }

                return size;
            }
        }

        #endregion

        /// <summary>
        /// The check is delegated to DocumentQuickAnalyzer, and its answer is returned as is.
        /// </summary>
        public static bool HasValidDocumentContent(Stream stream)
        {
            DocumentQuickAnalyzer quickAnalyzer = new DocumentQuickAnalyzer(stream);
            return quickAnalyzer.AnalyzeDocumentStream();
        }

        /// <summary>
        /// Gets brush for document page background.
        /// </summary>
        /// <param name="page">Page with oobject.</param>
        /// <returns>New object.</returns>
        public static Brush GetDocumentBackground(Page page)
        {
            // NewPage always puts the Background element first in the page shape; a page whose
            // first child is anything else gets plain white.
            Background background = page.RootElement.FirstChild as Background;
            if (background == null)
            {
                return new SolidColorBrush(Color.FromRgb(255, 255, 255));
            }

            XmlAttribute colorAttr = background.Attributes.GetNamedItem(Schema.xml_fill) as XmlAttribute;
            Color color;

            // A missing or empty fill attribute also falls back to white. Otherwise
            // NumericConverter turns the hex string into a colour.
            if (colorAttr == null || string.IsNullOrEmpty(colorAttr.Value))
            {
                color = Color.FromRgb(255, 255, 255);
            }
            else
            {
                color = NumericConverter.HexToColor(colorAttr.Value);
            }

            return new SolidColorBrush(color);
        }

        /// <summary>
        /// Clone.
        /// </summary>
        /// <returns>New object.</returns>
        object ICloneable.Clone()
        {
            // The interface call returns the same typed clone as the public Clone method.
            return Clone();
        }

        /// <summary>
        /// Clone.
        /// </summary>
        /// <returns>New object.</returns>
        [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification = "No need to dispose the clone.")]
        public DocumentCore Clone()
        {
            // A core with no loaded document clones to a fresh, empty core.
            DocumentCore clone = new DocumentCore();

            if (WordDocument != null)
            {
                // The clone's package is opened over the stream from MakeClone with the same
                // editability. The assignment inside the call sets IsEditable and passes the same
                // value.
                clone._memoryStream = _memoryStream.MakeClone();
                clone.WordDocument = WordprocessingDocument.Open(
                    clone._memoryStream.Stream, clone.IsEditable = this.IsEditable);
                clone.FileInfo = FileInfo.Clone();
                // Load's initialisation order is replayed, passing this core's external properties
                // so an explicit page size and background carry over. ClearData is not needed
                // because the new core's dictionaries start empty.
                clone.SetExternalProperties(this._documentProperties);
                clone.InitializeNumberingDefinitionsPart();
                clone.Initialize();
            }

            return clone;
        }

        /// <summary>
        /// Loads document using passed stream.
        /// </summary>
        /// <param name="stream">Input stream with data.</param>
        /// <param name="editable">Forbids or enables document changes.</param>
        /// <param name="properties">Document properties.</param>
        /// <returns>true if document is loaded, otherwise false.</returns>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "It is by design, any thrown exception means incorrect WordprocessingML package.")]
        public bool Load(Stream stream, bool editable, ExternalDocumentProperties properties)
        {
            // A null stream is rejected before anything is released, so the previous document
            // stays loaded.
            if (stream == null)
            {
                return false;
            }

            try
            {
                // The previous package and its stream are released first. If a later step in this
                // block throws, false is returned and the previous package is gone.
                if (WordDocument != null)
                {
                    WordDocument.Dispose();
                    WordDocument = null;
                }

                if (_memoryStream != null)
                {
                    _memoryStream.Dispose();
                    _memoryStream = null;
                }

                // The input is wrapped in a ManagedMemoryStream, and the package is opened over
                // that wrapper's stream instead of the caller's stream.
                _memoryStream = new ManagedMemoryStream(stream, false);
                WordDocument = WordprocessingDocument.Open(_memoryStream.Stream, IsEditable = editable);
                // FileInfo is built from the caller's original stream, not from the memory stream.
                FileInfo = new OpenXmlFileInfo(stream);
            }
            catch (System.Exception)
            {
                return false;
            }

            // Exceptions from these steps are not caught, unlike those from opening. The steps run
            // in this order: ClearData empties the style and numbering dictionaries before they
            // are refilled, then settings and section data are read, then numbering, then styles.
            this.ClearData();

            this.SetExternalProperties(properties);
            this.InitializeNumberingDefinitionsPart();
            this.Initialize();
            return true;
        }

        /// <summary>
        /// Layouts document to given size.
        /// </summary>
        /// <param name="size">Page size.</param>
        /// <returns>Array of pages.</returns>
        public Page[] Layout(Size size)
        {
            // With no loaded package there is nothing to lay out, and null is returned rather than
            // an empty array.
            if (WordDocument == null)
            {
                return null;
            }

            // Layout can be repeated with other sizes. ResetData drops the previous pages and
            // per-layout caches but keeps the styles and numbering built by Load.
            this.ResetData();

            Formatter.BeginLayout();
            // The first page sets and validates the document page size and stores it for later
            // pages. It throws IGWordPaginationException when the requested size is too small.
            this._pages.Add(this.NewPage(size, true));
            Page[] preview = this.LoadDocumentContent();
            // The formatter is disposed after each layout, and BeginLayout is called again at the
            // start of the next one.
            Formatter.Dispose();

            return preview;
        }

        #region Support methods

        /// <summary>
        /// Gets named constant theme font.
        /// </summary>
        /// <param name="themeFont">Theme font name.</param>
        /// <returns>Font name.</returns>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Impossible to reduce the complexity, this code is easy to understand.")]
        public string GetThemeFont(ThemeFontValues themeFont)
        {
            // Returns null when the package has no theme part or the theme has no font scheme.
            // WordDocument is dereferenced directly, so a package must be loaded.
            ThemePart themePart = WordDocument.MainDocumentPart.ThemePart;
            if (themePart == null || themePart.Theme == null ||
                themePart.Theme.ThemeElements == null || themePart.Theme.ThemeElements.FontScheme == null)
            {
                return null;
            }

            switch (themeFont)
            {
                // The Ascii and HighAnsi slots both resolve to the Latin typeface. Bidi uses the
                // complex-script typeface and EastAsia the East Asian one, each taken from the
                // minor or major font. A font element with no typeface value also gives null.
                case ThemeFontValues.MinorAscii:
                case ThemeFontValues.MinorHighAnsi:
                    if (themePart.Theme.ThemeElements.FontScheme.MinorFont != null &&
                        themePart.Theme.ThemeElements.FontScheme.MinorFont.LatinFont != null)
                    {
                        return themePart.Theme.ThemeElements.FontScheme.MinorFont.LatinFont.Typeface.HasValue
                            ? themePart.Theme.ThemeElements.FontScheme.MinorFont.LatinFont.Typeface : null;
                    }

                    break;

                case ThemeFontValues.MajorAscii:
                case ThemeFontValues.MajorHighAnsi:
                    if (themePart.Theme.ThemeElements.FontScheme.MajorFont != null &&
                        themePart.Theme.ThemeElements.FontScheme.MajorFont.LatinFont != null)
                    {
                        return themePart.Theme.ThemeElements.FontScheme.MajorFont.LatinFont.Typeface.HasValue
                            ? themePart.Theme.ThemeElements.FontScheme.MajorFont.LatinFont.Typeface : null;
                    }
                    break;

                case ThemeFontValues.MinorBidi:
                    if (themePart.Theme.ThemeElements.FontScheme.MinorFont != null &&
                        themePart.Theme.ThemeElements.FontScheme.MinorFont.ComplexScriptFont != null)
                    {
                        return themePart.Theme.ThemeElements.FontScheme.MinorFont.ComplexScriptFont.Typeface.HasValue
                            ? themePart.Theme.ThemeElements.FontScheme.MinorFont.ComplexScriptFont.Typeface : null;
                    }

                    break;

                case ThemeFontValues.MajorBidi:
                    if (themePart.Theme.ThemeElements.FontScheme.MajorFont != null &&
                        themePart.Theme.ThemeElements.FontScheme.MajorFont.ComplexScriptFont != null)
                    {
                        return themePart.Theme.ThemeElements.FontScheme.MajorFont.ComplexScriptFont.Typeface.HasValue
                            ? themePart.Theme.ThemeElements.FontScheme.MajorFont.ComplexScriptFont.Typeface : null;
                    }

                    break;

                case ThemeFontValues.MinorEastAsia:
                    if (themePart.Theme.ThemeElements.FontScheme.MinorFont != null &&
                        themePart.Theme.ThemeElements.FontScheme.MinorFont.EastAsianFont != null)
                    {
                        return themePart.Theme.ThemeElements.FontScheme.MinorFont.EastAsianFont.Typeface.HasValue
                            ? themePart.Theme.ThemeElements.FontScheme.MinorFont.EastAsianFont.Typeface : null;
                    }

                    break;

                case ThemeFontValues.MajorEastAsia:
                    if (themePart.Theme.ThemeElements.FontScheme.MajorFont != null &&
                        themePart.Theme.ThemeElements.FontScheme.MajorFont.EastAsianFont != null)
                    {
                        return themePart.Theme.ThemeElements.FontScheme.MajorFont.EastAsianFont.Typeface.HasValue
                            ? themePart.Theme.ThemeElements.FontScheme.MajorFont.EastAsianFont.Typeface : null;
                    }

                    break;
            }

            // Other theme font values, and cases whose font element is missing, fall through to
            // null.
            return null;
        }

        /// <summary>
        /// Gets Style object by style id.
        /// </summary>
        /// <param name="id">Style identifier.</param>
        /// <returns>Style object.</returns>
        public StyleInfo GetStyle(string id)
        {
            // A copy is returned, so callers can change the result without altering the cached
            // style. An unknown id gives null.
            StyleInfo str = _resources[id] as StyleInfo;
            if (str == null)
            {
                return null;
            }

            return str.Clone();
        }

        /// <summary>
        /// Gets NumberingInstance object by number instance id and level.
        /// </summary>
        /// <param name="id">Numbering instance identifier.</param>
        /// <param name="level">Numbering level.</param>
        /// <returns>NumberingInstance object.</returns>
        public NumberingInstanceInfo GetNumberingInstanceRef(int id, int level)
        {
            // The instance is looked up by its numbering id and then asked for its item at the
            // given level. An id whose abstract definition was not found was never stored and
            // gives null.
            NumberingInstanceInfo ins = _tableResources[id] as NumberingInstanceInfo;
            if (ins == null)
            {
                return null;
            }

            return ins.GetNumberingItem(level);
        }

        /// <summary>
        /// Gets specified theme color.
        /// </summary>
        /// <param name="color">type ThemeColorValues.</param>
        /// <returns>type ThemeColorValues.</returns>
        public ThemeColorValues GetRemappedThemeColor(ThemeColorValues color)
        {
            // With no mapping from the settings part, the colour is returned unchanged.
            if (this._defaultDocumentProperties.ColorSchemeMapping == null)
            {
                return color;
            }

            // Linear search in which the first pair whose source equals the colour wins. For
            // example, with a pair (Background1, Light1), Background1 comes back as Light1.
            for (int i = 0; i < this._defaultDocumentProperties.ColorSchemeMapping.Count; i++)
            {
                if (color == this._defaultDocumentProperties.ColorSchemeMapping[i].First)
                {
                    return this._defaultDocumentProperties.ColorSchemeMapping[i].Second;
                }
            }

            return color;
        }

        /// <summary>
        /// Evaluates text flow direction rule.
        /// </summary>
        /// <param name="info">WordprocessingML object.</param>
        /// <returns>Flow direction value.</returns>
        public FlowDirection EvaluateFlowDirection(StyleInfo info)
        {
            // Starts from the default direction; CheckRule may replace it through ref when the
            // style carries the flow direction rule.
            FlowDirection direction = Defaults.FlowDirection;

            if (info != null)
            {
                info.CheckRule(ParagraphStyleInfo.FlowDirectionRule, ref direction);
            }

            return direction;
        }

        /// <summary>
        /// Gets header part of the current page.
        /// </summary>
        /// <param name="areaHeight">Area height.</param>
        /// <returns>Part object.</returns>
        public Header GetHeader(out double areaHeight)
        {
            // areaHeight stays 0 when this page has no header part, or when the header distance in
            // the margins is missing or not positive.
            areaHeight = 0;
            // InternalDocumentProperties chooses the part from the current page number.
            HeaderPart part = _defaultDocumentProperties.GetHeaderPart(CurrentPageNumber);
            if (part == null)
            {
                return null;
            }

            if (_defaultDocumentProperties.PageMargin != null && _defaultDocumentProperties.PageMargin.Header != null &&
                _defaultDocumentProperties.PageMargin.Header.HasValue)
            {
                // Converts twentieths of a point to pixels. For example, a distance of 720 becomes
                // 36 points and then 36 × PointToPixel.
                double val = _defaultDocumentProperties.PageMargin.Header.Value / 20 * NumericConverter.PointToPixel;
                if (val > 0)
                {
                    areaHeight = val;
                }
            }

            // ActivePart points at the header part until the next NewPage sets it back to the main
            // document part.
            ActivePart = part;
            return part.Header;
        }

        /// <summary>
        /// Gets footer part of the current page.
        /// </summary>
        /// <param name="areaHeight">Footer area height.</param>
        /// <returns>Part object.</returns>
        public Footer GetFooter(out double areaHeight)
        {
            // Works like GetHeader, using the footer part and the footer distance.
            areaHeight = 0;
            FooterPart part = _defaultDocumentProperties.GetFooterPart(CurrentPageNumber);
            if (part == null)
            {
                return null;
            }

            if (_defaultDocumentProperties.PageMargin != null && _defaultDocumentProperties.PageMargin.Footer != null &&
                _defaultDocumentProperties.PageMargin.Footer.HasValue)
            {
                double val = _defaultDocumentProperties.PageMargin.Footer.Value / 20 * NumericConverter.PointToPixel;
                if (val > 0)
                {
                    areaHeight = val;
                }
            }

            ActivePart = part;
            return part.Footer;
        }

        /// <summary>
        /// Creates a new empty page.
        /// </summary>
        /// <returns>Empty page.</returns>
        public Page NewEmptyPage()
        {
            // Reuses the size fixed by the first page of the current layout, without revalidating
            // it or changing the document page size. Appending the page makes it the target of
            // further loading.
            Page page = this.NewPage(_size, false);
            _pages.Add(page);

            return page;
        }

        /// <summary>
        /// Initializes default styles, fonts and table styles.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Impossible to reduce the complexity, this code is easy to understand.")]
        [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Impossible to reduce the number of types to which it is coupled.")]
        private void Initialize()
        {
            // With no styles part, no style infos are built and Defaults keeps its built-in
            // values.
            StyleDefinitionsPart doc = WordDocument.MainDocumentPart.StyleDefinitionsPart;
            if (doc == null || doc.Styles == null)
            {
                return;
            }

            // BasedOn links are collected and resolved after the loop, because a base style may
            // appear after the style that names it.
            List<Common.Pair<StyleInfo, string>> updateInheritance = new List<Common.Pair<StyleInfo, string>>();

            foreach (OpenXmlElement element in doc.Styles)
            {
                // The document defaults set the base paragraph and run styles that Defaults
                // provides to the loaders.
                DocDefaults docDefaults = element as DocDefaults;
                if (docDefaults != null)
                {
                    ParagraphPropertiesDefault paragraphPropertiesDefault = docDefaults.ParagraphPropertiesDefault;
                    if (paragraphPropertiesDefault != null && paragraphPropertiesDefault.ParagraphPropertiesBaseStyle != null)
                    {
                        Defaults.ParagraphStyle = ParagraphStyleInfo.Create(paragraphPropertiesDefault.ParagraphPropertiesBaseStyle, this);
                    }

                    RunPropertiesDefault runPropertiesDefault = docDefaults.RunPropertiesDefault;
                    if (runPropertiesDefault != null && runPropertiesDefault.RunPropertiesBaseStyle != null)
                    {
                        Defaults.RunStyle = RunStyleInfo.Create(runPropertiesDefault.RunPropertiesBaseStyle, this);
                    }
                }
                else
                {
                    Style style = element as Style;

                    if (style != null)
                    {
                        // A style flagged as default records its id for its type; types other than
                        // these four are not recorded.
                        if (style.Default != null && style.Default.Value)
                        {
                            switch (style.Type.Value)
                            {
                                case StyleValues.Table:
                                    Defaults.TableStyleId = style.StyleId.Value;
                                    break;
                                case StyleValues.Paragraph:
                                    Defaults.ParagraphStyleId = style.StyleId.Value;
                                    break;
                                case StyleValues.Numbering:
                                    Defaults.NumberingStyleId = style.StyleId.Value;
                                    break;
                                case StyleValues.Character:
                                    Defaults.RunStyleId = style.StyleId.Value;
                                    break;
                            }
                        }

                        // Each property group present becomes a StyleInfo, and StyleInfo.Join
                        // merges them into the running result, which starts at null. The order is
                        // table, table row, table cell, paragraph, run.
                        StyleInfo result = null;

                        if (style.StyleTableProperties != null)
                        {
                            result = TableStyleInfo.Create(style.StyleTableProperties, this);
                        }

                        if (style.TableStyleConditionalFormattingTableRowProperties != null)
                        {
                            result = StyleInfo.Join(
                                result, TableRowStyleInfo.Create(style.TableStyleConditionalFormattingTableRowProperties), this);
                        }

                        if (style.StyleTableCellProperties != null)
                        {
                            result = StyleInfo.Join(
                                result, TableCellStyleInfo.Create(style.StyleTableCellProperties, this), this);
                        }

                        if (style.StyleParagraphProperties != null)
                        {
                            result = StyleInfo.Join(
                                result, ParagraphStyleInfo.Create(style.StyleParagraphProperties, this), this);
                        }

                        if (style.StyleRunProperties != null)
                        {
                            result = StyleInfo.Join(
                                result, RunStyleInfo.Create(style.StyleRunProperties, this), this);
                        }

                        // A style with none of these groups still gets a plain StyleInfo, so it
                        // can be found by id and can serve as a base.
                        if (result == null)
                        {
                            result = new StyleInfo(style);
                        }

                        // Id and type are set on the merged result whichever group created it.
                        result.Id = style.StyleId.Value;

                        result.OpenXmlStyleType = style.Type.Value;

                        this._resources.Add(style.StyleId.Value, result);

                        BasedOn basedOn = style.BasedOn;
                        if (basedOn != null && basedOn.Val != null && basedOn.Val.HasValue)
                        {
                            updateInheritance.Add(new Common.Pair<StyleInfo, string>(result, basedOn.Val.Value));
                        }
                    }
                }
            }

            // Each pending link receives a copy of its base style from GetStyle. A basedOn id that
            // names no style leaves BasedOn unset.
            if (updateInheritance.Count != 0)
            {
                foreach (Common.Pair<StyleInfo, string> i in updateInheritance)
                {
                    StyleInfo inheritance = this.GetStyle(i.Second);
                    if (inheritance != null)
                    {
                        i.First.BasedOn = inheritance;
                    }
                }
            }
        }

        /// <summary>
        /// Initializes numbering definition part.
        /// </summary>
        private void InitializeNumberingDefinitionsPart()
        {
            // With no numbering part, the dictionary stays empty and every numbering lookup
            // returns null.
            NumberingDefinitionsPart doc = WordDocument.MainDocumentPart.NumberingDefinitionsPart;

            if (doc == null || doc.Numbering == null)
            {
                return;
            }

            // The first pass collects each numbering instance that names an abstract definition;
            // instances without an abstractNumId value are skipped.
            List<Common.Pair<NumberingInstance, int>> updateInheritance = new List<Common.Pair<NumberingInstance, int>>();

            foreach (OpenXmlElement element in doc.Numbering.Elements())
            {
                NumberingInstance numberInsance = element as NumberingInstance;
                if (numberInsance != null && numberInsance.AbstractNumId != null)
                {
                    if (numberInsance.AbstractNumId.Val != null && numberInsance.AbstractNumId.Val.HasValue)
                    {
                        updateInheritance.Add(new Common.Pair<NumberingInstance, int>(numberInsance, numberInsance.AbstractNumId.Val.Value));
                    }
                }
            }

            // The second pass pairs each instance with the first abstract definition whose id
            // matches, rescanning all elements for each instance. For example, instance 3 naming
            // abstract 0 is stored under key 3 together with abstract 0.
            foreach (Common.Pair<NumberingInstance, int> pair in updateInheritance)
            {
                foreach (OpenXmlElement element in doc.Numbering.Elements())
                {
                    AbstractNum abstractNum = element as AbstractNum;
                    if (abstractNum != null)
                    {
                        if (abstractNum.AbstractNumberId != null)
                        {
                            if (abstractNum.AbstractNumberId.Value == pair.Second)
                            {
                                _tableResources.Add(pair.First.NumberID.Value, new NumberingInstanceInfo(pair.First, abstractNum));
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Initializes document properties with default document document.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Impossible to reduce the complexity, this code is easy to understand.")]
        [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Impossible to reduce the number of types to which it is coupled.")]
        private void SetExternalProperties(ExternalDocumentProperties properties)
        {
            // Counts recognised settings so the scan stops after three: the default tab stop, the
            // colour scheme mapping and the even/odd headers switch.
            int count = 0;

            // The tab stop and the even/odd switch are reset first, so they take their defaults
            // when the settings part does not set them.
            OpenXmlAttributeProperties.DefaultTabStop = this.Defaults.TabStopSize;
            _defaultDocumentProperties.EvenOddPageHeaderFooterOn = false;

            DocumentSettingsPart doc = WordDocument.MainDocumentPart.DocumentSettingsPart;
            if (doc != null)
            {
                if (doc.Settings != null)
                {
                    foreach (OpenXmlElement element in doc.Settings.Elements())
                    {
                        if (3 == count)
                        {
                            break;
                        }

                        DefaultTabStop defaultTabStop = element as DefaultTabStop;
                        if (defaultTabStop != null)
                        {
                            if (defaultTabStop.Val != null && defaultTabStop.Val.HasValue)
                            {
                                if (defaultTabStop.Val.Value > 0)
                                {
                                    // Converts twentieths of a point to pixels in floating point,
                                    // so 720 becomes 36 points times PointToPixel. Zero keeps the
                                    // default.
                                    OpenXmlAttributeProperties.DefaultTabStop = defaultTabStop.Val.Value / 20d * NumericConverter.PointToPixel;
                                }
                            }

                            count++;
                        }
                        else
                        {
                            ColorSchemeMapping colorMapping = element as ColorSchemeMapping;
                            if (colorMapping != null)
                            {
                                this.UpdateColorSchemeMapping(colorMapping);
                                count++;
                            }
                            else
                            {
                                EvenAndOddHeaders eo = element as EvenAndOddHeaders;
                                if (eo != null)
                                {
                                    // An element with no val attribute counts as on, following the
                                    // WordprocessingML on/off default.
                                    this._defaultDocumentProperties.EvenOddPageHeaderFooterOn =
                                        eo.Val == null || eo.Val.Value;
                                    count++;
                                }
                            }
                        }
                    }
                }
            }

            // A null argument keeps the properties already held, from the constructor or an
            // earlier call.
            if (properties != null)
            {
                _documentProperties = properties;
            }

            // Section properties that are the body's last child describe the final section.
            // Otherwise the first section properties element found directly in the body is used.
            // If there is none, the page size, margins and header and footer parts are left as
            // they were.
            SectionProperties section = WordDocument.MainDocumentPart.Document.Body.LastChild as SectionProperties;
            if (section == null)
            {
                foreach (OpenXmlElement element in WordDocument.MainDocumentPart.Document.Body.Elements())
                {
                    section = element as SectionProperties;
                    if (section != null)
                    {
                        break;
                    }
                }

                if (section == null)
                {
                    return;
                }
            }

            // Reset before the section is read, so a section without titlePg means no separate
            // first-page header and footer.
            _defaultDocumentProperties.DifferentFirstPageHeaderFooterOn = false;

            foreach (OpenXmlElement item in section.Elements())
            {
                PageSize pageSize = item as PageSize;
                if (pageSize != null)
                {
                    _defaultDocumentProperties.PageSize = pageSize;
                    continue;
                }

                PageMargin pageMargin = item as PageMargin;
                if (pageMargin != null)
                {
                    _defaultDocumentProperties.PageMargin = pageMargin;
                    continue;
                }

                HeaderReference header = item as HeaderReference;
                if (header != null)
                {
                    // The reference is resolved through the main part's relationship id. A
                    // reference that does not lead to a header part is skipped.
                    HeaderPart part = WordDocument.MainDocumentPart.GetPartById(header.Id) as HeaderPart;
                    if (part == null)
                    {
                        continue;
                    }

                    // A missing type counts as the default header, and a later reference of the
                    // same type replaces an earlier one.
                    switch (header.Type != null ? header.Type.Value : HeaderFooterValues.Default)
                    {
                        case HeaderFooterValues.First:
                            _defaultDocumentProperties.FirstPageHeader = part;
                            break;
                        case HeaderFooterValues.Even:
                            _defaultDocumentProperties.EvenPageHeader = part;
                            break;
                        default:
                            _defaultDocumentProperties.PageHeader = part;
                            break;
                    }

                    continue;
                }

                FooterReference footer = item as FooterReference;
                if (footer != null)
                {
                    // Footer references follow the same rules as header references.
                    FooterPart part = WordDocument.MainDocumentPart.GetPartById(footer.Id) as FooterPart;
                    if (part == null)
                    {
                        continue;
                    }

                    switch (footer.Type != null ? footer.Type.Value : HeaderFooterValues.Default)
                    {
                        case HeaderFooterValues.First:
                            _defaultDocumentProperties.FirstPageFooter = part;
                            break;
                        case HeaderFooterValues.Even:
                            _defaultDocumentProperties.EvenPageFooter = part;
                            break;
                        default:
                            _defaultDocumentProperties.PageFooter = part;
                            break;
                    }

                    continue;
                }

                TitlePage titlePage = item as TitlePage;
                if (titlePage != null)
                {
                    // As with EvenAndOddHeaders, a titlePg with no val counts as on.
                    _defaultDocumentProperties.DifferentFirstPageHeaderFooterOn =
                        titlePage.Val == null || titlePage.Val.Value;

                    continue;
                }
            }
        }

        /// <summary>
        /// Loads document content, header, footer, footnotes, endnotes.
        /// </summary>
        /// <returns>Array of pages.</returns>
        private Page[] LoadDocumentContent()
        {
            // Carries the previous block's paragraph style to the next loader. A table resets it,
            // a content control passes on the PrevInfo it reports, and other body elements leave
            // it unchanged.
            ParagraphStyleInfo prevInfo = null;

            foreach (OpenXmlElement element in WordDocument.MainDocumentPart.Document.Body.Elements())
            {
                // Always loads into the newest page, because loaders may append pages through
                // NewEmptyPage.
                Page page = _pages[_pages.Count - 1];

                // The page's content area width is the width available to each block.
                double docWidth = page.VisualHandler.ContentArea.Width;

                Paragraph paragraph = element as Paragraph;
                // The page background is the first child of the page shape. Otherwise the loaders
                // receive null.
                Background background = page.RootElement.FirstChild as Background;
                if (paragraph != null)
                {
                    prevInfo = ParagraphStyleInfo.LoadContent(
                        paragraph,
                        prevInfo,
                        background,
                        docWidth,
                        null,
                        this);
                    continue;
                }

                Table table = element as Table;
                if (table != null)
                {
                    TableStyleInfo.LoadContent(
                        table, prevInfo, docWidth, background, null, this);
                    prevInfo = null;
                    continue;
                }

                SdtBlock sdt = element as SdtBlock;
                if (sdt != null)
                {
                    SdtBlockInfo sdtInfo = SdtBlockInfo.LoadContent(
                        sdt,
                        prevInfo,
                        background,
                        docWidth,
                        null,
                        this);
                    prevInfo = sdtInfo != null ? sdtInfo.PrevInfo : null;
                }
            }

            // After all blocks are placed, the text layout of every page is updated once.
            Page[] result = _pages.ToArray();
            if (result != null)
            {
                foreach (Page page in result)
                {
                    TextLayout.Update(page.RootElement);
                }
            }

            return result;
        }

        /// <summary>
        /// Creates new empty page.
        /// </summary>
        /// <param name="size">Requested page size.</param>
        /// <param name="setDocPageSize">Whether the document page size is set from this page.</param>
        /// <returns>Page object.</returns>
        [SuppressMessage("Microsoft.Maintainability", "CA1505:AvoidUnmaintainableCode", Justification = "This is easily mainatainable.")]
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Impossible to reduce the complexity, this code is easy to understand.")]
        [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Impossible to reduce the number of types to which it is coupled.")]
        private Page NewPage(Size size, bool setDocPageSize)
        {
            // The margin area stays null when the section has no margins, and then the size check
            // adds nothing for margins.
            MarginThickness area = null;

            double val;
            if (_defaultDocumentProperties.PageMargin != null)
            {
                area = new MarginThickness();

                if (_defaultDocumentProperties.PageMargin.Left != null && _defaultDocumentProperties.PageMargin.Left.HasValue)
                {
                    // Each margin is converted from twentieths of a point; for example, 1440 gives
                    // 72 points and then 72 × PointToPixel. Zero or negative values keep the
                    // MarginThickness default.
                    val = _defaultDocumentProperties.PageMargin.Left.Value / 20 * NumericConverter.PointToPixel;
                    if (val > 0)
                    {
                        area.Left = val;
                    }
                }

                if (_defaultDocumentProperties.PageMargin.Top != null && _defaultDocumentProperties.PageMargin.Top.HasValue)
                {
                    val = _defaultDocumentProperties.PageMargin.Top.Value / 20 * NumericConverter.PointToPixel;
                    if (val > 0)
                    {
                        area.Top = val;
                    }
                }

                if (_defaultDocumentProperties.PageMargin.Right != null && _defaultDocumentProperties.PageMargin.Right.HasValue)
                {
                    val = _defaultDocumentProperties.PageMargin.Right.Value / 20 * NumericConverter.PointToPixel;
                    if (val > 0)
                    {
                        area.Right = val;
                    }
                }

                if (_defaultDocumentProperties.PageMargin.Bottom != null && _defaultDocumentProperties.PageMargin.Bottom.HasValue)
                {
                    val = _defaultDocumentProperties.PageMargin.Bottom.Value / 20 * NumericConverter.PointToPixel;
                    if (val > 0)
                    {
                        area.Bottom = val;
                    }
                }

                if (_defaultDocumentProperties.PageMargin.Gutter != null && _defaultDocumentProperties.PageMargin.Gutter.HasValue)
                {
                    val = _defaultDocumentProperties.PageMargin.Gutter.Value / 20 * NumericConverter.PointToPixel;
                    if (val > 0)
                    {
                        area.Gutter = val;
                    }
                }
            }

            // Only the first page of a layout sets the document size; pages from NewEmptyPage
            // reuse the stored size.
            if (setDocPageSize)
            {
                // An empty or zero requested size means the section's page size, or the built-in
                // default when the section has none. It also clears any explicit size, so
                // DocumentPageSize falls back in the same way.
                if (size.IsEmpty || size.Width == 0 || size.Height == 0)
                {
                    size = Defaults.PageSize;
                    _documentProperties.PageSize = null;
                    if (_defaultDocumentProperties.PageSize != null &&
                        _defaultDocumentProperties.PageSize.Width != null &&
                        _defaultDocumentProperties.PageSize.Width.HasValue &&
                        _defaultDocumentProperties.PageSize.Height != null &&
                        _defaultDocumentProperties.PageSize.Height.HasValue)
                    {
                        size.Width = _defaultDocumentProperties.PageSize.Width.Value / 20 * NumericConverter.PointToPixel;
                        size.Height = _defaultDocumentProperties.PageSize.Height.Value / 20 * NumericConverter.PointToPixel;
                    }
                }
                else
                {
                    // An explicit size must at least hold the measured text Formatter.Text[5] plus
                    // the left and right, and top and bottom, margins. Otherwise a pagination
                    // exception is thrown with the required width or height formatted into its
                    // message.
                    TextSize minimumArea = Formatter.MeasureString(null, Formatter.Text[5], null);

                    if (area != null)
                    {
                        minimumArea.Width += area.Left + area.Right;
                        minimumArea.Height += area.Top + area.Bottom;
                    }

                    if (size.Width < minimumArea.Width)
                    {
                        throw new WordExceptions.IGWordPaginationException(string.Format(
                            System.Globalization.CultureInfo.CurrentCulture, Formatter.Text[6], minimumArea.Width));
                    }

                    if (size.Height < minimumArea.Height)
                    {
                        throw new WordExceptions.IGWordPaginationException(string.Format(
                            System.Globalization.CultureInfo.CurrentCulture, Formatter.Text[7], minimumArea.Height));
                    }

                    // The explicit size is kept, so DocumentPageSize returns it until the next
                    // layout.
                    _documentProperties.PageSize = new Common.Pair<double, double>(size.Width, size.Height);
                }

                // Stored for NewEmptyPage in both branches, after defaults or validation.
                _size = size;
            }

            // The visual handler takes whole pixels, so fractions are cut off; 816.7 becomes 816.
            VisualHandler handler = new VisualHandler(
                (long)size.Width, (long)size.Height, null);
            handler.MarginArea = area;

            Page page = new Page(handler);
            page.IsEmpty = true;

            // The page is an XML document made of a declaration and a page element that carries
            // cx, cy and a viewBox covering the full size.
            page.AppendChild(page.CreateXmlDeclaration("1.0", null, "yes"));

            PageShape pageShape = page.CreateElement(string.Empty, Schema.xml_page, Schema.pml_ns) as PageShape;
            RawField pageDouble = new RawField(Schema.xml_cx, pageShape, UPoint.Double, string.Empty);
            pageDouble.Double = size.Width;
            XmlAttribute cx = page.CreateAttribute(pageDouble.Name);
            cx.Value = pageDouble.Value;
            cx = pageShape.Attributes.Append(cx);

            RawField paheDouble1 = new RawField(Schema.xml_cy, pageShape, UPoint.Zero, string.Empty);
            paheDouble1.Double = size.Height;
            XmlAttribute cy = page.CreateAttribute(paheDouble1.Name);
            cy.Value = paheDouble1.Value;
            cy = pageShape.Attributes.Append(cy);

            XmlAttribute viewBox = page.CreateAttribute(Schema.svg_viewBox);
            // Invariant culture keeps a dot as the decimal separator; 816 by 1056 gives "0 0 816
            // 1056".
            viewBox.Value = String.Format(System.Globalization.CultureInfo.InvariantCulture, "0 0 {0} {1}", size.Width, size.Height);
            viewBox = pageShape.Attributes.Append(viewBox);

            // The background rectangle copies the page's cx and cy. It is filled with the caller's
            // background colour or the system window colour. It must stay the first child, because
            // the loaders and GetDocumentBackground read FirstChild.
            Background background = page.CreateElement(string.Empty, Schema.xml_background, Schema.pml_ns) as Background;
            XmlAttribute attr = page.CreateAttribute(Schema.xml_x);
            attr.Value = string.Empty;
            attr = background.Attributes.Append(attr);

            attr = page.CreateAttribute(Schema.xml_y);
            attr.Value = string.Empty;
            attr = background.Attributes.Append(attr);

            attr = page.CreateAttribute(Schema.xml_cx);
            attr.Value = cx.Value;
            attr = background.Attributes.Append(attr);

            attr = page.CreateAttribute(Schema.xml_cy);
            attr.Value = cy.Value;
            attr = background.Attributes.Append(attr);

            attr = page.CreateAttribute(Schema.xml_fill);
            attr.Value = NumericConverter.ColorToHex(
                _documentProperties.Background.HasValue ?
                _documentProperties.Background.Value : SystemColors.WindowColor, false);
            attr = background.Attributes.Append(attr);

            attr = page.CreateAttribute(Schema.xml_useShapeAttrib);
            attr.Value = Schema.svg_use_slim_box;
            attr = background.Attributes.Append(attr);

            pageShape.AppendChild(background);

            page.AppendChild(pageShape);

            // The new page is not in the list yet, so Count + 1 is its number: 3 when two pages
            // exist. It is set before the page-level loaders run so they see that number.
            _currentPageNumber = _pages.Count + 1;
            shapeType shape = shapeType.LoadContent(page, this);
            PageBorder.LoadContent(page, this);

            // The page-level loaders may switch the active part; body content loading continues in
            // the main document part.
            _activePart = WordDocument.MainDocumentPart;

            return page;
        }

        /// <summary>
        /// Updates color scheme mapping.
        /// </summary>
        /// <param name="colorMapping">Mapping object.</param>
        private void UpdateColorSchemeMapping(ColorSchemeMapping colorMapping)
        {
            List<Common.Pair<ThemeColorValues, ThemeColorValues>> mapping =
                new List<Common.Pair<ThemeColorValues, ThemeColorValues>>();

            // Each public property declared on the mapping element and typed as a colour-scheme
            // index is read by reflection. The property name gives the source theme colour and its
            // value the target, both parsed case-insensitively as ThemeColorValues.
            Type type = colorMapping.GetType();
            PropertyInfo[] properties = type.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly);
            foreach (PropertyInfo info in properties)
            {
                if (info.PropertyType != typeof(EnumValue<ColorSchemeIndexValues>))
                {
                    continue;
                }

                EnumValue<ColorSchemeIndexValues> val = info.GetValue(colorMapping, null) as EnumValue<ColorSchemeIndexValues>;
                if (val == null)
                {
                    continue;
                }

                // Names or values with no matching theme colour are skipped instead of failing the
                // load.
                try
                {
                    ThemeColorValues source = (ThemeColorValues)Enum.Parse(
                        typeof(ThemeColorValues), info.Name, true);

                    ThemeColorValues target = (ThemeColorValues)Enum.Parse(
                        typeof(ThemeColorValues), val.Value.ToString(), true);

                    mapping.Add(new Common.Pair<ThemeColorValues, ThemeColorValues>(source, target));
                }
                catch (ArgumentException)
                {
                    continue;
                }
                catch (OverflowException)
                {
                    continue;
                }
            }

            // An element with no usable pair leaves any earlier mapping in place.
            if (mapping.Count != 0)
            {
                _defaultDocumentProperties.ColorSchemeMapping = mapping;
            }
        }

        /// <summary>
        /// Clears data.
        /// </summary>
        private void ClearData()
        {
            // Full reset for a newly loaded package: static loader caches, footnotes and endnotes,
            // last used numbering, shape types, the field code, and new style and numbering
            // dictionaries.
            ParagraphStyleInfo.Clear(true);
            TableStyleInfo.Clear();
            SdtBlockInfo.Clear();
            InternalSectionPage.ClearData();

            _defaults.ClearFootnotesAndEndnotes();
            _numberer.ClearLastUsedNumbering();
            _shapeTypeStorage.ClearData();
            _currentFieldCode.Clear();
            _resources = new ResourceDictionary();
            _tableResources = new ResourceDictionary();
        }

        /// <summary>
        /// Resets data usually before document relayouting.
        /// </summary>
        private void ResetData()
        {
            // Lighter reset before each layout: static loader caches, pages and numberer data.
            // Styles and numbering definitions built by Load stay.
            ParagraphStyleInfo.Clear(true);
            TableStyleInfo.Clear();
            SdtBlockInfo.Clear();
            InternalSectionPage.ClearData();

            _pages.Clear();
            _numberer.ClearData(true);
        }

        /// <summary>
        /// Cleanups unmanaged resources.
        /// </summary>
        /// <param name="disposing">true to relase all resources; otherwise, false.</param>
        private void Dispose(bool disposing)
        {
            // Managed objects are released only on an explicit Dispose, while the memory stream is
            // released on both paths.
            if (!_disposed)
            {
                if (disposing)
                {
                    if (WordDocument != null)
                    {
                        WordDocument.Dispose();
                        WordDocument = null;
                    }

                    _resources = null;
                    _tableResources = null;
                    // The formatter is disposed here as well as at the end of each layout.
                    _formatter.Dispose();
                    _formatter = null;
                    _defaults = null;
                    _defaultDocumentProperties = null;
                }

                if (_memoryStream != null)
                {
                    _memoryStream.Dispose();
                    _memoryStream = null;
                }

                _disposed = true;
            }
        }

        #endregion

        #region IDisposable implementation

        /// <summary>
        /// Finalizes object.
        /// </summary>
        ~DocumentCore()
        {
            // On the finalizer path, only the memory stream is released.
            Dispose(false);
        }

        /// <summary>
        /// Releases all resources used by this object.
        /// </summary>
        public void Dispose()
        {
            // The finalizer is suppressed because everything has already been released.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
