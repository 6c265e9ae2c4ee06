/*
 * Supplies WPF TextRunProperties for a run from a DGD overlay. The constructor fills every field
 * with a default, returns early when the overlay is null, and otherwise reads size, baseline,
 * foreground, decorations, the typeface parts and typography from the overlay. The overridden
 * getters only return those fields, so the object does not change after it is built.
 * GetDefaultFontSize supplies the size when the overlay has none.
 */
namespace A
{
    using System.Globalization;
    using System.Windows;
    using System.Windows.Media;
    using System.Windows.Media.TextFormatting;

    /// <summary>
    /// Text run properties built from a style overlay. Every value starts at a default, and the
    /// overlay replaces only the entries it contains. (SpecificTextProperties under another
    /// version's names: A is A, B B and FontSize GetDefaultFontSize.)
    /// </summary>
    internal class SpecificTextProperties : TextRunProperties
    {
        /// <summary>
        /// Default typeface with normal style, weight and stretch; the family name comes from
        /// WLD.B.
        /// </summary>
        public static readonly Typeface A = new Typeface(
                new FontFamily(WLD.B(1498)),
            FontStyles.Normal,
            FontWeights.Normal,
            FontStretches.Normal);

        /// <summary>
        /// Fallback em size shared by the constructor and GetDefaultFontSize.
        /// </summary>
        public static readonly double B = 10d * JDD.B;
        private Brush backgroundBrush;
        private BaselineAlignment baseLineAlignment;
        private CultureInfo culture;
        private double fontRenderingEmSize;
        private Brush foregroundBrush;
        private TextDecorationCollection textDecorations;
        private Typeface typeface;
        private CFD textTypography;

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1805:DoNotInitializeUnnecessarily", Justification = "Initialization is needed to avoid a warning treated as error.")]
        public SpecificTextProperties(DGD styleOverlay)
        {
            this.backgroundBrush = null;
            this.baseLineAlignment = BaselineAlignment.Baseline;
            // Used only without an overlay; otherwise it is replaced by the overlay's P value.
            this.culture = CultureInfo.CurrentUICulture;
            this.fontRenderingEmSize = B;
            this.foregroundBrush = Brushes.Black;
            this.textDecorations = new TextDecorationCollection();
            this.typeface = A;

            // [MC-45] Add support for typography feature
            this.textTypography = null;

            // A null overlay leaves every default in place, including null typography, so the base
            // class typography is used.
            if (null == styleOverlay)
            {
                return;
            }

            this.culture = styleOverlay.P;
            // When the overlay has no DQC.K size, the fallback can still come from the paragraph
            // properties, via GetDefaultFontSize.
            if (!styleOverlay.Y<double>(DQC.K, ref this.fontRenderingEmSize))
            {
                this.fontRenderingEmSize = GetDefaultFontSize(styleOverlay);
            }

            // Baseline, foreground and decorations are read by ref straight into the fields just
            // initialised.
            bool hasBaseLine = styleOverlay.Y<BaselineAlignment>(FQC.S, ref this.baseLineAlignment);
            bool hasForeground = styleOverlay.Y<Brush>(DQC.O, ref this.foregroundBrush);
            bool hasTextDecoration = styleOverlay.Y<TextDecorationCollection>(FQC.T, ref this.textDecorations);
            bool hasTypeface = false;
            // Seeding the four parts from the default typeface lets a partial overlay combine with
            // it: an overlay giving only a bold weight yields the default family in bold.
            FontFamily family = this.typeface.FontFamily;
            FontStretch stretch = this.typeface.Stretch;
            FontStyle style = this.typeface.Style;
            FontWeight weight = this.typeface.Weight;
            // DQC.J is tried first. LXC.XC is read only when the overlay's Open XML style is
            // exactly ParagraphProperties, since the check compares types rather than accepting
            // subclasses.
            if (styleOverlay.Y<FontFamily>(DQC.J, ref family))
            {
                hasTypeface = true;
            }
            else if (null != styleOverlay.OpenXmlStyle)
            {
                if (styleOverlay.OpenXmlStyle.GetType() == typeof(DocumentFormat.OpenXml.Wordprocessing.ParagraphProperties))
                {
                     if (styleOverlay.Y<FontFamily>(LXC.XC, ref family))
                     {
                         hasTypeface = true;
                     }
                }
            }

            if (styleOverlay.Y<FontStretch>(DQC.L, ref stretch))
            {
                hasTypeface = true;
            }

            if (styleOverlay.Y<FontStyle>(DQC.M, ref style))
            {
                hasTypeface = true;
            }

            if (styleOverlay.Y<FontWeight>(DQC.N, ref weight))
            {
                hasTypeface = true;
            }

            // The typeface is rebuilt only when at least one part was found; otherwise the shared
            // static default instance is kept.
            if (hasTypeface)
            {
                typeface = new Typeface(family, style, weight, stretch);
            }

            // [MC-45] Add support for typography feature
            CFD textTypography = new CFD();

            // A fresh CFD is kept only when its X call on the overlay returns true; otherwise the
            // field stays null.
            if (textTypography.X(styleOverlay))
            {
                this.textTypography = textTypography;
            }
        }

        public override Brush BackgroundBrush
        {
            get
            {
                return this.backgroundBrush;
            }
        }

        public override BaselineAlignment BaselineAlignment
        {
            get
            {
                return this.baseLineAlignment;
            }
        }

        public override CultureInfo CultureInfo
        {
            get
            {
                return this.culture;
            }
        }

        /// <summary>
        /// Hinting uses the same size as rendering.
        /// </summary>
        public override double FontHintingEmSize
        {
            get
            {
                return this.fontRenderingEmSize;
            }
        }

        public override double FontRenderingEmSize
        {
            get
            {
                return this.fontRenderingEmSize;
            }
        }

        public override Brush ForegroundBrush
        {
            get
            {
                return this.foregroundBrush;
            }
        }

        public override TextDecorationCollection TextDecorations
        {
            get
            {
                return this.textDecorations;
            }
        }

        public override TextEffectCollection TextEffects
        {
            get
            {
                return null;
            }
        }

        public override Typeface Typeface
        {
            get
            {
                return this.typeface;
            }
        }

        // [MC-45] Add support for typography feature
        public override TextRunTypographyProperties TypographyProperties
        {
            get
            {
                // Falls back to the base implementation when no typography was taken from the
                // overlay.
                return this.textTypography ?? base.TypographyProperties;
            }
        }

        /// <summary>
        /// Returns B unless the overlay's Open XML style is exactly ParagraphProperties and it
        /// holds an LXC.YC entry, in which case that value is used.
        /// </summary>
        public static double GetDefaultFontSize(DGD styleOverlay)
        {
            double value = B;
            if (styleOverlay.OpenXmlStyle != null)
            {
                if (styleOverlay.OpenXmlStyle.GetType() == typeof(DocumentFormat.OpenXml.Wordprocessing.ParagraphProperties))
                {
                    styleOverlay.Y<double>(LXC.YC, ref value);
                }
            }

            return value;
        }
    }
}
