/*
 * Opens an Open XML presentation from a stream and renders its slides as SVG-based OIE documents.
 * Load wraps the input in a QCD stream, strips a marker part from the package, and opens the
 * PresentationDocument. It then resets shared state, reads page count, slide size and default list
 * styles in Initialize, and collects table styles. Load or Clone must run before RenderPages or
 * RenderPage. Each page starts from an empty SVG slide built by CreateEmptySlide, and the
 * Formatter is started and disposed around each slide. The settings object supplies page size,
 * margin and color mapping overrides, and CreateEmptySlide writes the user page size back into it.
 */
#define CODE_ANALYSIS

using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Xml;
using ImageGear.Formats.Office;
using Drawing = DocumentFormat.OpenXml.Drawing;
using A14 = DocumentFormat.OpenXml.Office2010.Drawing;
using P = DocumentFormat.OpenXml.Presentation;
using Wordprocessing = DocumentFormat.OpenXml.Wordprocessing;

namespace A
{
    /// <summary>
    /// The MS Office core connector class.
    /// </summary>
    internal class PowerPointCore : IDisposable, ICloneable
    {
        #region Fields

        /// <summary>
        /// Keyed by table style id, ignoring case; LoadTableStyles fills it and GetTableStyle reads
        /// it.
        /// </summary>
        private readonly Dictionary<string, Drawing.TableStyleType> tableStyles = new Dictionary<string, Drawing.TableStyleType>(2, StringComparer.OrdinalIgnoreCase);
        private bool disposed;
        /// <summary>
        /// The PresentationDocument is opened on this wrapper's Stream, so the wrapper must stay
        /// alive as long as the document; Load and Dispose release it.
        /// </summary>
        private QCD stream;
        /// <summary>
        /// Reused by every RenderPages call, which clears it first and returns a copy as an array.
        /// </summary>
        private List<OIE> pages;
        /// <summary>
        /// Looked up by name in GetTextStyle; a missing entry or one of another type yields null.
        /// </summary>
        private System.Windows.ResourceDictionary textStyles;
        private System.Windows.ResourceDictionary textListStyles;
        /// <summary>
        /// Holds page size, page margin, user page size and color scheme overrides read by
        /// EffectivePageSize, CreateEmptySlide and GetMappedThemeColor.
        /// </summary>
        private PGeOfficeResourceInitializer settings;

        #endregion

        #region Simple properties

        /// <summary>
        /// The underlying <see cref="DocumentFormat.OpenXml.Packaging.PresentationDocument"/>.
        /// </summary>
        public DocumentFormat.OpenXml.Packaging.PresentationDocument PresentationDocument { get; private set; }

        /// <summary>
        /// Determines whether the file is editable.
        /// </summary>
        public bool IsEditable { get; private set; }

        /// <summary>
        /// The default inherit list style.
        /// </summary>
        public MJD InheritListStyle { get; private set; }

        /// <summary>
        /// The default list style
        /// </summary>
        public MJD DefaultListStyle { get; private set; }

        /// <summary>
        /// Gets the file information.
        /// </summary>
        public USC FileInfo { get; private set; }

        /// <summary>
        /// Gets the document's default values.
        /// </summary>
        public CDD Defaults { get; private set; }

        /// <summary>
        /// Gets the <see cref="MTC"/> object of this document
        /// </summary>
        public MTC Formatter { get; private set; }

        /// <summary>
        /// Gets the effective page size, considering all possible overrides.
        /// </summary>
        public System.Windows.Size EffectivePageSize
        {
            get
            {
                // A user page size wins over everything; CreateEmptySlide records it whenever a
                // slide is rendered with a non-empty size, so after rendering this usually returns
                // the slide size.
                if (this.settings.UserPageSize != null)
                    return new System.Windows.Size(this.settings.UserPageSize.First, this.settings.UserPageSize.Second);

                System.Windows.Size pageSize = this.Defaults.PageSize;
                // The settings page size replaces the default only when both width and height have
                // values.
                if (this.settings.PageSize != null && this.settings.PageSize.Width != null)
                {
                    if (this.settings.PageSize.Width.HasValue && this.settings.PageSize.Height != null && this.settings.PageSize.Height.HasValue)
                    {
                        // Settings values are divided by 20 and scaled by TSC.LeftRightRatio; for example a
                        // width of 14400 gives 720 times TSC.LeftRightRatio.
                        pageSize.Width = this.settings.PageSize.Width.Value / 20.0 * TSC.LeftRightRatio;
                        pageSize.Height = this.settings.PageSize.Height.Value / 20.0 * TSC.LeftRightRatio;
                    }
                }

                return pageSize;
            }
        }

        /// <summary>
        /// Gets the size of the slides.
        /// </summary>
        public System.Windows.Size SlideSize { get; private set; } = System.Windows.Size.Empty;

        /// <summary>
        /// Gets the number of pages.
        /// </summary>
        public int PageCount { get; private set; } = 0;

        #endregion

        #region Constructors and destructor

        /// <summary>
        /// Constructor: default.
        /// </summary>
        public PowerPointCore()
        {
            // Every collection and helper is created here, so a fresh instance can be loaded or
            // cloned into; PresentationDocument stays null until Load or Clone.
            this.pages = new List<OIE>();
            this.textStyles = new System.Windows.ResourceDictionary();
            this.textListStyles = new System.Windows.ResourceDictionary();
            this.Defaults = new CDD();
            this.settings = new PGeOfficeResourceInitializer();
            this.Formatter = new MTC(this);
        }

        /// <summary>
        /// Destructor.
        /// </summary>
        ~PowerPointCore()
        {
            // The finalizer passes false, so only the stream is released and the managed fields
            // are left alone.
            this.Dispose(false);
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Determines if the input X-stream is a supported MS Office document.
        /// </summary>
        public static bool IsValid(Stream inputStream)
        {
            // Validity is decided entirely by ITC.IsDocx on the given stream.
            ITC reader = new ITC(inputStream);
            return reader.IsDocx();
        }

        /// <summary>
        /// Return the total number of pages for the input X-stream.
        /// </summary>
        public static int NumberOfPages(Stream inputStream)
        {
            // A null stream gives -1, which callers can tell apart from an unreadable package,
            // which gives 0.
            if (inputStream == null)
                return -1;

            try
            {
                // The package is opened read-only and disposed after counting; a presentation with
                // no slide id list counts as 0 pages.
                using (DocumentFormat.OpenXml.Packaging.PresentationDocument document = DocumentFormat.OpenXml.Packaging.PresentationDocument.Open(inputStream, false))
                {
                    DocumentFormat.OpenXml.Packaging.PresentationPart presentationPart = document.PresentationPart;
                    DocumentFormat.OpenXml.Presentation.SlideIdList slideIdList = presentationPart.Presentation.SlideIdList;
                    return slideIdList != null ? slideIdList.ChildElements.Count : 0;
                }
            }
            catch (DocumentFormat.OpenXml.Packaging.OpenXmlPackageException)
            {
                return 0;
            }
            catch (FileFormatException)
            {
                return 0;
            }
        }

        /// <summary>
        /// Gets the background color of a rendered page.
        /// </summary>
        public static System.Windows.Media.Color GetBackgroundColor(OIE outputSn)
        {
            // White is returned when the first child of SN is not a JSD or lacks the fill
            // attribute.
            JSD svg = outputSn.SN.FirstChild as JSD;
            if (svg == null)
                return System.Windows.Media.Color.FromRgb(255, 255, 255); // WHITE color

            XmlAttribute fillAttribute = svg.Attributes.GetNamedItem(WLD.B(799)) as XmlAttribute;
            if (fillAttribute == null)
                return System.Windows.Media.Color.FromRgb(255, 255, 255); // WHITE color

            return TSC.ColorFromString(fillAttribute.Value);
        }

        /// <summary>
        /// Gets the effective text flow direction of a text container.
        /// </summary>
        /// <param name="textStyle">The text style of the text container. Null if not available in the presentation.</param>
        /// <returns>The direction of text flow.</returns>
        public System.Windows.FlowDirection GetEffectiveFlowDirection(YXC textStyle)
        {
            // Starts from the document default; textStyle.Z may overwrite it through ref, and its
            // bool result is not used, so a null style or a style without the value yields the
            // default.
            System.Windows.FlowDirection flowDirection = this.Defaults.FlowDirection;

            bool succeed = textStyle != null ? textStyle.Z(XHD.YB, ref flowDirection) : false;
            return flowDirection;
        }

        /// <summary>
        /// Gets the text style associated with this name.
        /// </summary>
        public YXC GetTextStyle(string name)
        {
            // A null is returned when the name is absent or maps to something other than a YXC;
            // otherwise the caller gets the copy made by S().
            YXC style = this.textStyles[name] as YXC;
            if (style == null)
                return null;

            return style.S() as YXC; // a deep-copy
        }

        /// <summary>
        /// Gets the text list style associated with this ID.
        /// </summary>
        public JTC GetTextListStyle(int id, int objType)
        {
            // The id is the dictionary key, and objType selects the level passed to ForLevel.
            JTC style = this.textListStyles[id] as JTC;
            if (style == null)
                return null;

            return style.ForLevel(objType) as JTC; // a deep-copy
        }

        /// <summary>
        /// Gets the table style type associated with this id 
        /// </summary>
        public Drawing.TableStyleType GetTableStyle(string id)
        {
            // TryGetValue leaves the result null for an unknown id; matching ignores case.
            Drawing.TableStyleType tableStyleType;
            this.tableStyles.TryGetValue(id, out tableStyleType);
            return tableStyleType;
        }

        /// <summary>
        /// Gets the heading font (major) or Text font (minor) for a document theme; returns null if the name is a
        /// concrete font.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Impossible to reduce the complexity, this code is easy to understand.")]
        public string GetThemeFont(Wordprocessing.ThemeFontValues fontName)
        {
            // Returns null for every value, which callers see the same way as a concrete font
            // name.
            return null;
        }

        /// <summary>
        /// Gets the mapped <see cref="Wordprocessing.ThemeColorValues" /> of a theme color.
        /// </summary>
        public DocumentFormat.OpenXml.Wordprocessing.ThemeColorValues GetMappedThemeColor(Wordprocessing.ThemeColorValues colorID)
        {
            // The first mapping pair whose First equals colorID wins; for example, a pair
            // (Accent1, Accent2) turns Accent1 into Accent2, and colors with no pair come back
            // unchanged.
            if (this.settings.ColorSchemeMapping == null)
                return colorID;

            foreach (var schemeMapping in this.settings.ColorSchemeMapping)
            {
                if (colorID == schemeMapping.First)
                    return schemeMapping.Second;
            }

            return colorID; // no overriding mapping
        }

        /// <summary>
        /// Frees all resouces.
        /// </summary>
        public void Dispose()
        {
            // Finalization is suppressed because everything the finalizer would release is already
            // freed here.
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        object ICloneable.Clone()
        {
            return this.Clone();
        }

        /// <summary>
        /// Clones the instance of <see cref="PowerPointCore"/>.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification = "No need to dispose the clone.")]
        public PowerPointCore Clone()
        {
            // Without a loaded document the clone is just a fresh, empty instance. The new
            // instance gets its own settings object, so page size, margin and color overrides of
            // this instance are not carried over.
            PowerPointCore newOfficeDocument = new PowerPointCore();
            if (this.PresentationDocument != null)
            {
                // The clone opens its own PresentationDocument on a stream from F(), so the two
                // instances do not share a package.
                newOfficeDocument.stream = this.stream.F();
                newOfficeDocument.PresentationDocument = DocumentFormat.OpenXml.Packaging.PresentationDocument.Open(newOfficeDocument.stream.Stream, newOfficeDocument.IsEditable = this.IsEditable);
                // Unlike Load, the clone skips RemoveMarkerPart and ResetGlobalState and goes
                // straight to Initialize and LoadTableStyles.
                newOfficeDocument.FileInfo = this.FileInfo.Clone();

                newOfficeDocument.Initialize();
                newOfficeDocument.LoadTableStyles();
            }
            return newOfficeDocument;
        }

        /// <summary>
        /// Sets the X-stream to be processed.
        /// </summary>
        public bool Load(Stream inputStream, bool isEditable)
        {
            // A null stream fails without touching the currently loaded document.
            if (inputStream == null)
                return false;

            try
            {
                // Any previous document and stream are released first. If opening then fails, this
                // instance is left with no document and Load returns false.
                if (this.PresentationDocument != null)
                {
                    this.PresentationDocument.Dispose(); // dispose existing doc
                    this.PresentationDocument = null;
                    this.PageCount = 0;
                }
                if (this.stream != null)
                {
                    this.stream.Dispose(); // dispose existing stream
                    this.stream = null;
                }

                this.stream = new QCD(inputStream, false);

                // The marker part is removed before PresentationDocument.Open, because
                // RemoveMarkerPart opens and closes its own read/write Package on the same stream.
                PowerPointCore.RemoveMarkerPart(this.stream.Stream);

                // IsEditable is assigned inside the call and the same value is passed as the open
                // mode.
                this.PresentationDocument = DocumentFormat.OpenXml.Packaging.PresentationDocument.Open(this.stream.Stream, this.IsEditable = isEditable);
                // File information is read from the caller's input stream, not from the wrapper.
                this.FileInfo = new USC(inputStream);
            }
            catch (DocumentFormat.OpenXml.Packaging.OpenXmlPackageException)
            {
                return false;
            }
            catch (FileFormatException)
            {
                return false;
            }
            catch (InvalidOperationException)
            {
                // This also covers RemoveMarkerPart, where GetPart on a missing part and
                // SingleOrDefault on several matching relationships throw
                // InvalidOperationException.
                return false;
            }

            // Runs only after a successful open. Initialize must precede rendering because it sets
            // PageCount, SlideSize and the list styles.
            this.ResetGlobalState();
            this.Initialize();
            this.LoadTableStyles();
            return true;
        }

        /// <summary>
        /// A batch method that creates multiple instances of <see cref="OIE"/> (containing an SVG document) that returns
        /// the array of instances.
        /// </summary>
        public OIE[] RenderPages(int startIndex, int count)
        {
            // Each call starts from an empty list.
            this.pages.Clear();

            // A negative start is clamped to 0, and the loop stops at PageCount; for example,
            // start 3 and count 5 with 5 pages renders pages 3 and 4, and a count of 0 or less
            // returns an empty array.
            if (startIndex < 0)
                startIndex = 0;

            for (int i = startIndex; i < startIndex + count; ++i)
            {
                if (i >= this.PageCount)
                    break;

                this.pages.Add(this.RenderPage(i));
            }
            return this.pages.ToArray();
        }

        /// <summary>
        /// A factory method that creates an instance of <see cref="OIE"/> (containing a SVG document) from a X-stream.
        /// </summary>
        /// <param name="indexOfSlide">Index of the slide.</param>
        public OIE RenderPage(int indexOfSlide)
        {
            // The empty slide uses SlideSize from Initialize. The same Formatter object serves
            // every page, bracketed by E() before the slide is drawn and Dispose() after.
            OIE outputSn = this.CreateEmptySlide(this.SlideSize);

            this.Formatter.E();
            this.RenderSlide(indexOfSlide, outputSn);
            this.Formatter.Dispose();

            return outputSn;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Releases all resources used by the <see cref="PowerPointCore"/> object.
        /// </summary>
        private void Dispose(bool isDisposing)
        {
            // The disposed flag makes repeated calls do nothing. Managed fields are cleared only
            // when called from Dispose(), and the stream is released on both paths.
            if (!this.disposed)
            {
                if (isDisposing)
                {
                    if (this.PresentationDocument != null)
                    {
                        this.PresentationDocument.Dispose();
                        this.PresentationDocument = null;
                    }

                    this.textStyles = null;
                    this.textListStyles = null;
                    this.Defaults = null;
                    this.settings = null;
                }

                if (this.stream != null)
                {
                    this.stream.Dispose(); // dispose stream
                    this.stream = null;
                }

                this.disposed = true;
            }
        }

        /// <summary>
        /// Resets the shared rendering state.
        /// </summary>
        private void ResetGlobalState()
        {
            // Called once per successful Load, before Initialize; it is a static call, so it does
            // not depend on this instance.
            MUC.AE();
        }

        /// <summary>
        /// Creates a SVG XML document for an empty slide.
        /// </summary>
        private OIE CreateEmptySlide(System.Windows.Size slideSize)
        {
            // An empty or zero-sized slide falls back to the default page size, which the settings
            // page size replaces when both dimensions have values, and the user page size is
            // cleared. Any other size is stored as the user page size, which EffectivePageSize
            // then returns; for example, 960 by 540 is stored as (960, 540).
            if (slideSize.IsEmpty || slideSize.Width == 0 || slideSize.Height == 0)
            {
                slideSize = this.Defaults.PageSize;
                this.settings.UserPageSize = null;

                if (this.settings.PageSize != null && this.settings.PageSize.Width != null && this.settings.PageSize.Width.HasValue && this.settings.PageSize.Height != null && this.settings.PageSize.Height.HasValue)
                {
                    slideSize.Width = this.settings.PageSize.Width.Value / 20.0 * TSC.LeftRightRatio;
                    slideSize.Height = this.settings.PageSize.Height.Value / 20.0 * TSC.LeftRightRatio;
                }
            }
            else
                this.settings.UserPageSize = new XXC.VXC<double, double>(slideSize.Width, slideSize.Height);

            // Margins exist only when settings provide them. Each side is divided by 20 and scaled
            // by TSC.LeftRightRatio, and zero or negative results leave that side as NDE sets it;
            // for example, a left value of 1440 becomes 72 times the ratio.
            NDE pageMargin = null;
            if (this.settings.PageMargin != null)
            {
                pageMargin = new NDE();

                if (this.settings.PageMargin.Left != null && this.settings.PageMargin.Left.HasValue)
                {
                    double value = this.settings.PageMargin.Left.Value / 20.0 * TSC.LeftRightRatio;
                    if (value > 0)
                        pageMargin.Left = value;
                }
                if (this.settings.PageMargin.Top != null && this.settings.PageMargin.Top.HasValue)
                {
                    double value = this.settings.PageMargin.Top.Value / 20.0 * TSC.LeftRightRatio;
                    if (value > 0)
                        pageMargin.Top = value;
                }
                if (this.settings.PageMargin.Right != null && this.settings.PageMargin.Right.HasValue)
                {
                    double value = this.settings.PageMargin.Right.Value / 20.0 * TSC.LeftRightRatio;
                    if (value > 0)
                        pageMargin.Right = value;
                }
                if (this.settings.PageMargin.Bottom != null && this.settings.PageMargin.Bottom.HasValue)
                {
                    double value = this.settings.PageMargin.Bottom.Value / 20.0 * TSC.LeftRightRatio;
                    if (value > 0)
                        pageMargin.Bottom = value;
                }
                if (this.settings.PageMargin.Gutter != null && this.settings.PageMargin.Gutter.HasValue)
                {
                    double value = this.settings.PageMargin.Gutter.Value / 20.0 * TSC.LeftRightRatio;
                    if (value > 0)
                        pageMargin.Gutter = value;
                }
            }
            // The page description carries the slide size and margins, and the OIE document is
            // built on it with UQ set.
            GIE fsd = new HIE(slideSize.Width, slideSize.Height, null);
            fsd.M = pageMargin;
            OIE newInstance = new OIE(fsd);
            newInstance.UQ = true;

            // The declaration is appended before the svg element so that it is the document's
            // first node.
            newInstance.AppendChild(newInstance.CreateXmlDeclaration(WLD.B(22586), null, WLD.B(22593)));
            UME svgElement = newInstance.CreateElement(string.Empty, WLD.B(22600), WLD.B(1738)) as UME;
            STD xAttribute = new STD(WLD.B(14107), svgElement, PTD.PageWidth, WLD.B(22607));
            xAttribute.I = slideSize.Width;
            XmlAttribute xAttr = newInstance.CreateAttribute(xAttribute.N);
            xAttr.Value = xAttribute.K;
            svgElement.Attributes.Append(xAttr);

            STD yAttribute = new STD(WLD.B(14118), svgElement, PTD.PageHeight, WLD.B(22607));
            yAttribute.I = slideSize.Height;
            XmlAttribute yAttr = newInstance.CreateAttribute(yAttribute.N);
            yAttr.Value = yAttribute.K;
            svgElement.Attributes.Append(yAttr);

            // Invariant culture keeps the decimal separator in the viewBox independent of the
            // current culture.
            XmlAttribute viewBoxAttr = newInstance.CreateAttribute(WLD.B(22614));
            viewBoxAttr.Value = string.Format(CultureInfo.InvariantCulture, WLD.B(7780), slideSize.Width, slideSize.Height);
            svgElement.Attributes.Append(viewBoxAttr);

            // The background rectangle takes the same width and height text as the svg element and
            // a white fill from TSC.StringFromColor.
            JSD backgroundRect = newInstance.CreateElement(string.Empty, WLD.B(14131), WLD.B(1738)) as JSD;
            XmlAttribute xRectAttr = newInstance.CreateAttribute(WLD.B(674));
            xRectAttr.Value = WLD.B(22607);
            backgroundRect.Attributes.Append(xRectAttr);
            XmlAttribute yRectAttr = newInstance.CreateAttribute(WLD.B(677));
            yRectAttr.Value = WLD.B(22607);
            var yAttrib = backgroundRect.Attributes.Append(yRectAttr);
            XmlAttribute widthRectAttr = newInstance.CreateAttribute(WLD.B(14107));
            widthRectAttr.Value = xAttr.Value;
            var rectWidth = backgroundRect.Attributes.Append(widthRectAttr);
            XmlAttribute heightRectAttr = newInstance.CreateAttribute(WLD.B(14118));
            heightRectAttr.Value = yAttr.Value;
            var rectHeight = backgroundRect.Attributes.Append(heightRectAttr);
            XmlAttribute fillAttr = newInstance.CreateAttribute(WLD.B(799));
            fillAttr.Value = TSC.StringFromColor(System.Windows.Media.Colors.White, false);
            var backgroundFill = backgroundRect.Attributes.Append(fillAttr);
            XmlAttribute strokeAttr = newInstance.CreateAttribute(WLD.B(710));
            strokeAttr.Value = WLD.B(723);
            var rectStyle = backgroundRect.Attributes.Append(strokeAttr);

            // The rectangle is appended before any slide content, so it is the svg element's first
            // child and is drawn beneath everything else.
            var backgroundRectNode = svgElement.AppendChild(backgroundRect);

            newInstance.AppendChild(svgElement);
            return newInstance;
        }

        /// <summary>
        /// Removes a marker part and its relationship from the package, if present.
        /// </summary>
        private static void RemoveMarkerPart(Stream stream)
        {
            // The package is opened read/write, so the stream must allow writing and seeking;
            // Close saves the deletions back into the stream.
            using (var package = Package.Open(stream, FileMode.Open, FileAccess.ReadWrite))
            {
                // check for marker part
                Uri markerUri = new Uri(WLD.B(32533), UriKind.Relative);
                if (package.PartExists(markerUri))
                {
                    // remove marker part relationship
                    Uri customPartUri = new Uri(WLD.B(32616), UriKind.RelativeOrAbsolute);
                    // GetPart throws when this part is absent, and Load turns that into a false
                    // result.
                    PackagePart xlPart = package.GetPart(customPartUri);
                    PackageRelationshipCollection relCol = xlPart.GetRelationships();
                    // Relationship types are compared ignoring case, and SingleOrDefault throws
                    // when more than one matches.
                    PackageRelationship rel = relCol.Where(r => r.RelationshipType.Equals(WLD.B(32659), StringComparison.OrdinalIgnoreCase)).SingleOrDefault();
                    if (rel != null)
                        xlPart.DeleteRelationship(rel.Id);

                    // delete marker part
                    package.DeletePart(markerUri);
                }

                package.Close();
            }
        }

        /// <summary>
        /// Collects table style information.
        /// </summary>
        private void LoadTableStyles()
        {
            // A presentation without a table styles part or style list leaves the dictionary as it
            // is.
            DocumentFormat.OpenXml.Packaging.TableStylesPart tableStylesPart = this.PresentationDocument.PresentationPart.TableStylesPart;
            if (tableStylesPart == null)
                return;

            DocumentFormat.OpenXml.Drawing.TableStyleList tableStyleList = tableStylesPart.TableStyleList;
            if (tableStyleList == null)
                return;

            foreach (DocumentFormat.OpenXml.OpenXmlElement tableStyle in tableStyleList)
            {
                DocumentFormat.OpenXml.Drawing.TableStyleEntry tableStyleEntry = tableStyle as DocumentFormat.OpenXml.Drawing.TableStyleEntry;

                if (tableStyleEntry != null)
                {
                    // An entry without a StyleId is stored under the empty string, and a later
                    // entry with the same id, in any case, replaces an earlier one.
                    string styleId = tableStyleEntry.StyleId != null ? tableStyleEntry.StyleId.Value : string.Empty;
                    this.tableStyles[styleId] = tableStyleEntry;
                }
            }
        }

        /// <summary>
        /// Initializes this instance of <see cref="PowerPointCore"/>.
        /// </summary>
        private void Initialize()
        {
            // PageCount counts every child of the slide id list, and RenderPages uses it as its
            // upper bound.
            DocumentFormat.OpenXml.Packaging.PresentationPart presentationPart = this.PresentationDocument.PresentationPart;
            DocumentFormat.OpenXml.Presentation.SlideIdList slideIdList = presentationPart.Presentation.SlideIdList;

            this.PageCount = slideIdList != null ? slideIdList.ChildElements.Count : 0;

            // get presentation slide size
            DocumentFormat.OpenXml.Presentation.SlideSize slideSize = presentationPart.Presentation.SlideSize;
            // Slide dimensions are stored as EMU values and converted by TSC.EmuToDIPs.
            double width = TSC.EmuToDIPs(slideSize.Cx);
            double height = TSC.EmuToDIPs(slideSize.Cy);
            this.SlideSize = new System.Windows.Size(width, height);

            // get presentation styles
            DocumentFormat.OpenXml.Presentation.DefaultTextStyle presentationStyle = presentationPart.Presentation.DefaultTextStyle;
            // Both list styles come from the same DefaultTextStyle; only the flag differs.
            this.InheritListStyle = new MJD(presentationStyle, false);
            this.DefaultListStyle = new MJD(presentationStyle, true); // for default list style

            // FWC.JE is set through the type name, so it is shared by every instance, and the
            // instance loaded last decides its value.
            FWC.JE = this.Defaults.TabStopSize;
        }

        /// <summary>
        /// Renders the slide at the specified index into the output document.
        /// </summary>
        private void RenderSlide(int indexOfSlide, OIE outputSn)
        {
            DocumentFormat.OpenXml.Packaging.PresentationPart presentationPart = this.PresentationDocument.PresentationPart;
            DocumentFormat.OpenXml.Presentation.SlideIdList slideIdList = presentationPart.Presentation.SlideIdList;
            if (slideIdList == null)
                return;

            // A child that is not a SlideId is rendered as nothing, so the page keeps only its
            // white background.
            DocumentFormat.OpenXml.Presentation.SlideId slideId = slideIdList.ChildElements.GetItem(indexOfSlide) as DocumentFormat.OpenXml.Presentation.SlideId;
            if (slideId == null)
                return;

            // The relationship id of the slide entry leads to the slide part, which CUC.Q draws
            // into the SN node of the output.
            DocumentFormat.OpenXml.Packaging.SlidePart slidePart = (DocumentFormat.OpenXml.Packaging.SlidePart)presentationPart.GetPartById(slideId.RelationshipId);
            if (slidePart != null)
                CUC.Q(slidePart, outputSn.SN as JSD, this);
        }

        #endregion
    }
}
