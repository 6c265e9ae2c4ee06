using System;
using System.Collections.Generic;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Drawing;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Presentation;

namespace A
{
    /// <summary>
    /// The Slide Theme Color encapsulates the information about the theme of the slide.
    /// The theme includes definitions of backgrounds, line and fill styles, text styles, color schemes, font styles, and etc. 
    /// This class also provides the convenient methods for getting various items defined in the theme.
    /// </summary>
    internal class WSC
    {
        /// <summary>
        /// The owning drawing; it supplies the text validators that LoadStyles uses to build the
        /// list styles, so it must be set before any load call.
        /// </summary>
        private readonly PowerPointCore _drawing;

        /// <summary>
        /// Theme format schemes normally list three entries per style list; the capacity is only a
        /// hint and more or fewer entries are accepted.
        /// </summary>
        private readonly List<SCD> _lines = new List<SCD>(3);
        private readonly List<DZC> _fills = new List<DZC>(3);
        private readonly List<DZC> _backgrounds = new List<DZC>(3);
        /// <summary>
        /// Shared "no fill" style handed out by index 0 or 1000; callers always receive a clone, so
        /// this instance is never mutated.
        /// </summary>
        private readonly DZC _noFill = new DZC((DocumentFormat.OpenXml.Drawing.BlipFill)null, (ImagePart)null);

        /// <summary>
        /// Raw theme colours keyed by scheme slot (twelve slots: six accents, two darks, two lights
        /// and the two hyperlink colours).
        /// </summary>
        private readonly Dictionary<ColorSchemeIndexValues, Color2Type> _colorSchemeDefs = new Dictionary<ColorSchemeIndexValues, Color2Type>(12);

        /// <summary>
        /// Logical colour names mapped to theme colours; filled by LoadColorMap and patched by
        /// LoadColorOverride, so it depends on _colorSchemeDefs being loaded first.
        /// </summary>
        private readonly Dictionary<SchemeColorValues, Color2Type> _colorMappings = new Dictionary<SchemeColorValues, Color2Type>(17);

        private MJD _titleStyle, _bodyStyle, _otherStyle, _muteStyle;

        /// <summary>
        /// Constructor of the Slide Theme Color encapsulates the information about the theme of the slide.
        /// </summary>
        /// <param name="oldParent">The OOXMLLogicalDrawing as the parent container</param>
        public WSC(PowerPointCore oldParent)
        {
            if (oldParent == null)
            {
                throw new ArgumentNullException(WLD.B(11087));
            }
            _drawing = oldParent;
        }

        /// <summary>
        /// A theme that is not a slide's: the workbook (ExcelCore) gives its own theme's fonts, colours
        /// and styles to the text and shape styles that draw on it.
        /// </summary>
        protected WSC()
        {
        }

        /// <summary>
        /// Gets the major fonts of the theme.
        /// </summary>
        public MajorFont MajorFont
        { 
            get; 
            protected set;
        }

        /// <summary>
        /// Gets the minor fonts of the theme.
        /// </summary>
        public MinorFont MinorFont
        { 
            get; 
            protected set;
        }

        /// <summary>
        /// Loads the theme and the color map from the passed slide master object.
        /// </summary>
        /// <param name="slideMaster">The OOXML slide master part object [in].</param>
        public void LoadFromSlideMaterPart(SlideMasterPart slideMaster)
        {
            // A null master leaves every collection empty; GetLineStyle and the fill lookups then
            // fail on their index arithmetic, so callers must load a real master first.
            if (slideMaster == null) return;

            // Order matters: the theme fills _colorSchemeDefs, which LoadColorMap reads, and
            // LoadStyles passes this object on, so colours must exist before styles are built.
            LoadTheme(slideMaster.ThemePart.Theme);
            LoadColorMap(slideMaster.SlideMaster.ColorMap);
            LoadStyles(slideMaster.SlideMaster.TextStyles);
        }

        /// <summary>
        /// Loads a particular color map.
        /// </summary>
        /// <param name="overriding">The OOXML color passed in</param>
        public void LoadColorOverride(ColorMappingType overriding)
        {
            // Only the slots present in the override replace entries; every other mapping,
            // including Light1/2 and Dark1/2, keeps its master value.
            if (overriding == null) return;

            if (overriding.Background1 != null)
                _colorMappings[SchemeColorValues.Background1] = GetColor(overriding.Background1);
            if (overriding.Background2 != null)
                _colorMappings[SchemeColorValues.Background2] = GetColor(overriding.Background2);
            if (overriding.Text1 != null)
                _colorMappings[SchemeColorValues.Text1] = GetColor(overriding.Text1);
            if (overriding.Text2 != null)
                _colorMappings[SchemeColorValues.Text2] = GetColor(overriding.Text2);
            if (overriding.Hyperlink != null)
                _colorMappings[SchemeColorValues.Hyperlink] = GetColor(overriding.Hyperlink);
            if (overriding.FollowedHyperlink != null)
                _colorMappings[SchemeColorValues.FollowedHyperlink] = GetColor(overriding.FollowedHyperlink);
            if (overriding.Accent1 != null)
                _colorMappings[SchemeColorValues.Accent1] = GetColor(overriding.Accent1);
            if (overriding.Accent2 != null)
                _colorMappings[SchemeColorValues.Accent2] = GetColor(overriding.Accent2);
            if (overriding.Accent3 != null)
                _colorMappings[SchemeColorValues.Accent3] = GetColor(overriding.Accent3);
            if (overriding.Accent4 != null)
                _colorMappings[SchemeColorValues.Accent4] = GetColor(overriding.Accent4);
            if (overriding.Accent5 != null)
                _colorMappings[SchemeColorValues.Accent5] = GetColor(overriding.Accent5);
            if (overriding.Accent6 != null)
                _colorMappings[SchemeColorValues.Accent6] = GetColor(overriding.Accent6);
        }

        /// <summary>
        /// Gets a particular list style for a particular style type.
        /// </summary>
        /// <param name="type">A particular style type</param>
        /// <returns>A particular list style. For any type other than title, body or other, 
        /// the default list style is returned and may be NULL.</returns>
        public MJD GetListStyle(VSC type)
        {
            switch (type)
            {
                case VSC.Title:
                    return _titleStyle;
                case VSC.Body:
                    return _bodyStyle;
                case VSC.Other:
                    return _otherStyle;
                default:
                    return _muteStyle;
            }
        }

        /// <summary>
        /// Gets a line style for a particular value.
        /// </summary>
        /// <param name="index">Index of the particular line style desired [in].</param>
        /// <returns>Returns a particular line style.</returns>
        public SCD GetLineStyle(uint index)
        {
            // Clamps the index into 1..Count, so 0 selects the first style and anything past the
            // end selects the last. Example: with 3 styles, index 7 becomes 3. An empty list still
            // throws.
            index = Math.Min(Math.Max(1, index), (uint)_lines.Count);
            // Returns a clone so callers may modify the style without altering the theme's copy.
            return _lines[(int)index - 1].Q();
        }

        /// <summary>
        /// Gets a background style for a particular value.
        /// </summary>
        /// <param name="index">Index of the particular background style desired [in].</param>
        /// <returns>Returns a particular background style.</returns>
        public DZC GetBackgroundOrFillStyle(uint index)
        {
            // 0 and 1000 both mean "no fill"; indices 1..999 select fill styles and values above
            // 1000 select background styles.
            if (index == 0 || index == 1000)
            {
                return _noFill.Clone();
            }
            else if (index < 1000)
            {
                // Clamped only from above; index 0 has already been handled, so the lowest value
                // here is 1. Example: 5 with three fills becomes 3.
                index = Math.Min(index, (uint)_fills.Count);
                return _fills[(int)index - 1].Clone();
            }
            else
            {
                // Background indices are offset by 1000. Example: 1002 selects the second
                // background, and 1009 with three backgrounds selects the third.
                index = Math.Min(index - 1000, (uint)_backgrounds.Count);
                return _backgrounds[(int)index - 1].Clone();
            }
        }

        /// <summary>
        /// Gets no fill style
        /// </summary>
        /// <returns>Returns no fill style.</returns>
        public DZC GetNoFillStyle()
        {
            return _noFill.Clone();
        }

        /// <summary>
        /// Gets a color for a particular value.
        /// </summary>
        /// <param name="index">Index of the particular color desired [in].</param>
        /// <returns>Returns a particular color.</returns>
        public virtual Color2Type GetColor(SchemeColorValues index)
        {
            Color2Type result;
            // An unmapped name yields null rather than throwing.
            _colorMappings.TryGetValue(index, out result);
            return result;
        }

        /// <summary>
        /// Load the theme from the passed theme object.
        /// </summary>
        /// <param name="theme">The OOXML theme object [in].</param>
        private void LoadTheme(Theme theme)
        {
            ThemeElements themeElements = theme.ThemeElements;
            // Without theme elements the style lists stay empty, so later lookups by index will
            // fail.
            if (themeElements == null) return;

            LoadColorSchemeDef(themeElements.ColorScheme);
            this.MajorFont = themeElements.FontScheme.MajorFont;
            this.MinorFont = themeElements.FontScheme.MinorFont;
            LoadFormatScheme(themeElements.FormatScheme, theme.ThemePart);
        }

        /// <summary>
        /// Loads the format scheme.
        /// </summary>
        /// <param name="formatScheme">The OOXML format scheme to be loaded.</param>
        /// <param name="themePart">The theme part object of the OOXML package.</param>
        private void LoadFormatScheme(FormatScheme formatScheme, ThemePart themePart)
        {
            _lines.Clear();
            _fills.Clear();
            _backgrounds.Clear();
            LineStyleList lineStyleList = formatScheme.LineStyleList;
            // Non-outline children are skipped, so line indices count only outline entries.
            foreach (OpenXmlElement element in lineStyleList.Elements())
            {
                Outline outline = element as Outline;
                if (outline != null)
                {
                    _lines.Add(new SCD(outline));
                }
            }

            FillStyleList fillStyleList = formatScheme.FillStyleList;
            foreach (OpenXmlElement element in fillStyleList.Elements())
            {
                // Every child is kept, including non-fill elements, so fill indices match the
                // element positions in the list.
                _fills.Add(new DZC(element, themePart));
            }

            BackgroundFillStyleList backgroundStyleList = formatScheme.BackgroundFillStyleList;
            foreach (OpenXmlElement element in backgroundStyleList.Elements())
            {
                _backgrounds.Add(new DZC(element, themePart));
            }
        }

        /// <summary>
        /// Loads the theme color schema definition.
        /// </summary>
        /// <param name="colorDef">The OOXML color scheme definition passed in [in].</param>
        private void LoadColorSchemeDef(ColorScheme colorDef)
        {
            // Cleared first because Add throws on duplicate keys when a theme is loaded a second
            // time.
            _colorSchemeDefs.Clear();
            _colorSchemeDefs.Add(ColorSchemeIndexValues.Accent1, colorDef.Accent1Color);
            _colorSchemeDefs.Add(ColorSchemeIndexValues.Accent2, colorDef.Accent2Color);
            _colorSchemeDefs.Add(ColorSchemeIndexValues.Accent3, colorDef.Accent3Color);
            _colorSchemeDefs.Add(ColorSchemeIndexValues.Accent4, colorDef.Accent4Color);
            _colorSchemeDefs.Add(ColorSchemeIndexValues.Accent5, colorDef.Accent5Color);
            _colorSchemeDefs.Add(ColorSchemeIndexValues.Accent6, colorDef.Accent6Color);

            _colorSchemeDefs.Add(ColorSchemeIndexValues.Dark1, colorDef.Dark1Color);
            _colorSchemeDefs.Add(ColorSchemeIndexValues.Dark2, colorDef.Dark2Color);

            _colorSchemeDefs.Add(ColorSchemeIndexValues.Light1, colorDef.Light1Color);
            _colorSchemeDefs.Add(ColorSchemeIndexValues.Light2, colorDef.Light2Color);

            _colorSchemeDefs.Add(ColorSchemeIndexValues.Hyperlink, colorDef.Hyperlink);
            _colorSchemeDefs.Add(ColorSchemeIndexValues.FollowedHyperlink, colorDef.FollowedHyperlinkColor);
        }

        /// <summary>
        /// Loads the color map.
        /// </summary>
        /// <param name="map">The OOXML color map passed in [in].</param>
        private void LoadColorMap(DocumentFormat.OpenXml.Presentation.ColorMap map)
        {
            // Cleared so a reload starts from the master map alone; Add would otherwise throw on
            // repeated keys.
            _colorMappings.Clear();
            if (map.Background1 != null)
                _colorMappings.Add(SchemeColorValues.Background1, GetColor(map.Background1));
            if (map.Background2 != null)
                _colorMappings.Add(SchemeColorValues.Background2, GetColor(map.Background2));
            if (map.Text1 != null)
                _colorMappings.Add(SchemeColorValues.Text1, GetColor(map.Text1));
            if (map.Text2 != null)
                _colorMappings.Add(SchemeColorValues.Text2, GetColor(map.Text2));
            if (map.Hyperlink != null)
                _colorMappings.Add(SchemeColorValues.Hyperlink, GetColor(map.Hyperlink));
            if (map.FollowedHyperlink != null)
                _colorMappings.Add(SchemeColorValues.FollowedHyperlink, GetColor(map.FollowedHyperlink));
            if (map.Accent1 != null)
                _colorMappings.Add(SchemeColorValues.Accent1, GetColor(map.Accent1));
            if (map.Accent2 != null)
                _colorMappings.Add(SchemeColorValues.Accent2, GetColor(map.Accent2));
            if (map.Accent3 != null)
                _colorMappings.Add(SchemeColorValues.Accent3, GetColor(map.Accent3));
            if (map.Accent4 != null)
                _colorMappings.Add(SchemeColorValues.Accent4, GetColor(map.Accent4));
            if (map.Accent5 != null)
                _colorMappings.Add(SchemeColorValues.Accent5, GetColor(map.Accent5));
            if (map.Accent6 != null)
                _colorMappings.Add(SchemeColorValues.Accent6, GetColor(map.Accent6));

            // The light and dark slots are always mapped straight to the theme's own light and
            // dark colours, whatever the master map says.
            _colorMappings.Add(SchemeColorValues.Light1, GetColor(ColorSchemeIndexValues.Light1));
            _colorMappings.Add(SchemeColorValues.Light2, GetColor(ColorSchemeIndexValues.Light2));
            _colorMappings.Add(SchemeColorValues.Dark1, GetColor(ColorSchemeIndexValues.Dark1));
            _colorMappings.Add(SchemeColorValues.Dark2, GetColor(ColorSchemeIndexValues.Dark2));
        }

        /// <summary>
        /// Loads the list styles for various style types.
        /// </summary>
        /// <param name="styles">The OOXML text styles container [in].</param>
        private void LoadStyles(TextStyles styles)
        {
            _titleStyle = _drawing.InheritListStyle.D(styles.TitleStyle, this);
            _bodyStyle = _drawing.DefaultListStyle.D(styles.BodyStyle, this);
            _otherStyle = _drawing.InheritListStyle.D(styles.OtherStyle, this);
            // Passing null builds the fallback style that GetListStyle returns for unrecognised
            // types.
            _muteStyle = _drawing.InheritListStyle.D(null, this);
        }

        /// <summary>
        /// Gets a OOXML color definition for a particular color schema index.
        /// </summary>
        /// <param name="index">Index of the color schema definition desired [in].</param>
        /// <returns>Returns retrieved color definition.</returns>
        private Color2Type GetColor(ColorSchemeIndexValues index)
        {
            Color2Type result;
            bool success = _colorSchemeDefs.TryGetValue(index, out result);
            return result;
        }
    }
}
