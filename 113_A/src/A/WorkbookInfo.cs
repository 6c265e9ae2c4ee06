/*
 * Holds workbook-wide settings and the theme data used when drawing cells. Reset returns the plain
 * settings to defaults, while LoadFormatScheme, LoadFontScheme and LoadColorScheme fill the
 * theme's line styles, fills, fonts and scheme colors. Callers then read these through
 * GetLineStyle, GetFillStyle, GetDefaultFill and GetSchemeColor, which return Clone or Q results
 * of stored entries rather than the entries themselves. The getters depend on the matching Load
 * method having run first: the style lists and color dictionaries start empty.
 */
using System.CodeDom.Compiler;
using System;
using System.Collections.Generic;
using System.Windows.Media;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Drawing;
using DocumentFormat.OpenXml.Packaging;
using Color = System.Windows.Media.Color;
using Sheet = DocumentFormat.OpenXml.Spreadsheet.Sheet;

namespace A
{
    internal class WorkbookInfo
    {
        public WorkbookInfo()
        {
        }
        public uint ActiveSheetIndex { get; set; }
        public UID BaseDateCompatibility { get; set; }
        public List<XXC.VXC<ColorSchemeIndexValues, Color>> ColorSchemeMapping
        {
            get
            {
                return this.colorSchemeMapping;
            }
            set
            {
                this.colorSchemeMapping = value;
            }
        }
        public List<Color> CustomColors
        {
            get
            {
                return this.customColors;
            }
            set
            {
                this.customColors = value;
            }
        }
        public double DefaultColumnWidth
        {
            get
            {
                return this.defaultColumnWidth;
            }
            set
            {
                this.defaultColumnWidth = value;
            }
        }
        public double DefaultRowHeight
        {
            get
            {
                return this.defaultRowHeight;
            }
            set
            {
                this.defaultRowHeight = value;
            }
        }
        public double MaximumDigitWidth
        {
            get
            {
                return this.maximumDigitWidth;
            }
            set
            {
                this.maximumDigitWidth = value;
            }
        }
        public List<Sheet> SheetInformationList
        {
            get
            {
                return this.sheetInformationList;
            }
            set
            {
                this.sheetInformationList = value;
            }
        }
        public MajorFont MajorFont { get; private set; }
        public MinorFont MinorFont { get; private set; }
        /// <summary>
        /// Theme line styles, fills, fonts and the color dictionaries are not touched here, so they
        /// keep whatever the Load methods last put in them.
        /// </summary>
        public void Reset()
        {
            this.ActiveSheetIndex = 0U;
            this.BaseDateCompatibility = UID.B;
            this.SheetInformationList = null;
            this.ColorSchemeMapping = null;
            this.CustomColors = null;
            this.DefaultRowHeight = 20.0;
            this.DefaultColumnWidth = 64.0;
            this.MaximumDigitWidth = 7.0;
        }
        /// <summary>
        /// The index is 1-based and clamped into 1..Count, so 0 reads the first style and, with
        /// three styles loaded, 9 reads the third. With no styles loaded the clamp gives 0 and the
        /// lookup at -1 throws.
        /// </summary>
        public SCD GetLineStyle(uint index)
        {
            index = Math.Min(Math.Max(1U, index), (uint)this.lineStyles.Count);
            return this.lineStyles[(int)index - 1].Q();
        }
        /// <summary>
        /// One index covers two lists: 0 and 1000 mean the default fill, 1 to 999 pick a 1-based
        /// entry of fillStyles, and values above 1000 pick backgroundFillStyles after subtracting
        /// 1000. Indexes past the end are clamped to the last entry: with three fills, 5 reads
        /// fillStyles[2], and 1002 reads backgroundFillStyles[1]. An empty target list makes the
        /// clamped index 0 and the lookup throws.
        /// </summary>
        public DZC GetFillStyle(uint index)
        {
            if (index == 0U || index == 1000U)
            {
                return this.defaultFill.Clone();
            }
            if (index < 1000U)
            {
                index = Math.Min(index, (uint)this.fillStyles.Count);
                return this.fillStyles[(int)index - 1].Clone();
            }
            index = Math.Min(index - 1000U, (uint)this.backgroundFillStyles.Count);
            return this.backgroundFillStyles[(int)index - 1].Clone();
        }
        public DZC GetDefaultFill()
        {
            return this.defaultFill.Clone();
        }
        /// <summary>
        /// Returns null for any value LoadColorScheme did not set, which includes every value
        /// before it has run.
        /// </summary>
        public Color2Type GetSchemeColor(SchemeColorValues schemeColor)
        {
            Color2Type result;
            this.schemeColors.TryGetValue(schemeColor, out result);
            return result;
        }
        /// <summary>
        /// Appends to the three lists without clearing them, so each call adds after whatever is
        /// already there. XML order is kept, which is what lines the 1-based indexes of
        /// GetLineStyle and GetFillStyle up with positions in the theme's lists.
        /// </summary>
        internal void LoadFormatScheme(FormatScheme formatScheme, ThemePart themePart)
        {
            using (IEnumerator<DocumentFormat.OpenXml.OpenXmlElement> enumerator = formatScheme.LineStyleList.Elements().GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    DocumentFormat.OpenXml.OpenXmlElement openXmlElement = enumerator.Current;
                    // Only Outline children become line styles; any other element in the list is
                    // skipped, so later styles move down one index for each skipped element.
                    Outline outline = openXmlElement as Outline;
                    if (outline != null)
                        this.lineStyles.Add(new SCD(outline));
                }
            }
            using (IEnumerator<DocumentFormat.OpenXml.OpenXmlElement> enumerator2 = formatScheme.FillStyleList.Elements().GetEnumerator())
            {
                while (enumerator2.MoveNext())
                {
                    OpenXmlElement openXmlElement2 = enumerator2.Current;
                    // Every fill child is kept whatever its kind, and the theme part is passed
                    // along with it.
                    this.fillStyles.Add(new DZC(openXmlElement2, themePart));
                }
            }
            using (IEnumerator<OpenXmlElement> enumerator3 = formatScheme.BackgroundFillStyleList.Elements().GetEnumerator())
            {
                while (enumerator3.MoveNext())
                {
                    OpenXmlElement openXmlElement3 = enumerator3.Current;
                    this.backgroundFillStyles.Add(new DZC(openXmlElement3, themePart));
                }
            }
        }
        /// <summary>
        /// Keeps references to the scheme's font elements; the setters are private, so this is the
        /// only place they change.
        /// </summary>
        internal void LoadFontScheme(FontScheme fontScheme)
        {
            this.MajorFont = fontScheme.MajorFont;
            this.MinorFont = fontScheme.MinorFont;
        }
        internal void LoadColorScheme(ColorScheme colorScheme)
        {
            // Add throws on a key already present, so clearing first is what lets a color scheme
            // be loaded more than once.
            this.indexedColors.Clear();
            this.indexedColors.Add(ColorSchemeIndexValues.Accent1, colorScheme.Accent1Color);
            this.indexedColors.Add(ColorSchemeIndexValues.Accent2, colorScheme.Accent2Color);
            this.indexedColors.Add(ColorSchemeIndexValues.Accent3, colorScheme.Accent3Color);
            this.indexedColors.Add(ColorSchemeIndexValues.Accent4, colorScheme.Accent4Color);
            this.indexedColors.Add(ColorSchemeIndexValues.Accent5, colorScheme.Accent5Color);
            this.indexedColors.Add(ColorSchemeIndexValues.Accent6, colorScheme.Accent6Color);
            this.indexedColors.Add(ColorSchemeIndexValues.Dark1, colorScheme.Dark1Color);
            this.indexedColors.Add(ColorSchemeIndexValues.Dark2, colorScheme.Dark2Color);
            this.indexedColors.Add(ColorSchemeIndexValues.Light1, colorScheme.Light1Color);
            this.indexedColors.Add(ColorSchemeIndexValues.Light2, colorScheme.Light2Color);
            this.indexedColors.Add(ColorSchemeIndexValues.Hyperlink, colorScheme.Hyperlink);
            this.indexedColors.Add(ColorSchemeIndexValues.FollowedHyperlink, colorScheme.FollowedHyperlinkColor);
            // Scheme names are filled by looking up indexedColors, so this must follow the adds
            // above; a slot the color scheme left null stays null here too.
            this.schemeColors.Clear();
            this.schemeColors[SchemeColorValues.Accent1] = this.GetIndexedColor(ColorSchemeIndexValues.Accent1);
            this.schemeColors[SchemeColorValues.Accent2] = this.GetIndexedColor(ColorSchemeIndexValues.Accent2);
            this.schemeColors[SchemeColorValues.Accent3] = this.GetIndexedColor(ColorSchemeIndexValues.Accent3);
            this.schemeColors[SchemeColorValues.Accent4] = this.GetIndexedColor(ColorSchemeIndexValues.Accent4);
            this.schemeColors[SchemeColorValues.Accent5] = this.GetIndexedColor(ColorSchemeIndexValues.Accent5);
            this.schemeColors[SchemeColorValues.Accent6] = this.GetIndexedColor(ColorSchemeIndexValues.Accent6);
            this.schemeColors[SchemeColorValues.Dark1] = this.GetIndexedColor(ColorSchemeIndexValues.Dark1);
            this.schemeColors[SchemeColorValues.Dark2] = this.GetIndexedColor(ColorSchemeIndexValues.Dark2);
            this.schemeColors[SchemeColorValues.Light1] = this.GetIndexedColor(ColorSchemeIndexValues.Light1);
            this.schemeColors[SchemeColorValues.Light2] = this.GetIndexedColor(ColorSchemeIndexValues.Light2);
            this.schemeColors[SchemeColorValues.Hyperlink] = this.GetIndexedColor(ColorSchemeIndexValues.Hyperlink);
            this.schemeColors[SchemeColorValues.FollowedHyperlink] = this.GetIndexedColor(ColorSchemeIndexValues.FollowedHyperlink);
            // Background1 and Background2 reuse Light1 and Light2, and Text1 and Text2 reuse Dark1
            // and Dark2, giving sixteen entries in all.
            this.schemeColors[SchemeColorValues.Background1] = this.GetIndexedColor(ColorSchemeIndexValues.Light1);
            this.schemeColors[SchemeColorValues.Background2] = this.GetIndexedColor(ColorSchemeIndexValues.Light2);
            this.schemeColors[SchemeColorValues.Text1] = this.GetIndexedColor(ColorSchemeIndexValues.Dark1);
            this.schemeColors[SchemeColorValues.Text2] = this.GetIndexedColor(ColorSchemeIndexValues.Dark2);
        }
        private Color2Type GetIndexedColor(ColorSchemeIndexValues index)
        {
            Color2Type result;
            this.indexedColors.TryGetValue(index, out result);
            return result;
        }
        private readonly List<SCD> lineStyles = new List<SCD>(3);
        private readonly List<DZC> fillStyles = new List<DZC>(3);
        private readonly List<DZC> backgroundFillStyles = new List<DZC>(3);
        /// <summary>
        /// Shared default handed out for fill indexes 0 and 1000 and by GetDefaultFill, built with
        /// no picture fill or image part; callers receive Clone results of it, never this instance.
        /// </summary>
        private readonly DZC defaultFill = new DZC((BlipFill)null, (ImagePart)null);
        private readonly Dictionary<ColorSchemeIndexValues, Color2Type> indexedColors = new Dictionary<ColorSchemeIndexValues, Color2Type>(12);
        private readonly Dictionary<SchemeColorValues, Color2Type> schemeColors = new Dictionary<SchemeColorValues, Color2Type>(12);
        private List<XXC.VXC<ColorSchemeIndexValues, Color>> colorSchemeMapping;
        private List<Color> customColors;
        private double defaultColumnWidth;
        private double defaultRowHeight;
        private double maximumDigitWidth;
        private List<Sheet> sheetInformationList;
    }
}
