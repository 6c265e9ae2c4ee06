namespace A
{
    using System.Windows;
    using System.Windows.Media.TextFormatting;

    /// <summary>
    /// The typography of a Word text run (SpecificTextProperties.TypographyProperties): kerning and small capitals, as
    /// the run's style carries them; every other feature keeps the value WPF text formatting takes
    /// by default. X reads the style and tells whether it gives any of them. (The text run's twin
    /// TextRun, under another version's names, sets these properties as TypographyProperties.)
    /// </summary>
    internal class CFD : TextRunTypographyProperties
    {
        /// <summary>
        /// The smallest font size, in half points, that is kerned (w:kern).
        /// </summary>
        public static readonly DependencyProperty KerningProperty = DependencyProperty.Register("Kerning", typeof(uint), typeof(CFD), new PropertyMetadata(0u));

        public static readonly DependencyProperty CapitalsProperty = DependencyProperty.Register("Capitals", typeof(FontCapitals), typeof(CFD), new PropertyMetadata(FontCapitals.Normal));

        /// <summary>
        /// All capitals (w:caps), which the run applies to its text rather than to the typography.
        /// </summary>
        public static readonly DependencyProperty IsCapsProperty = DependencyProperty.Register("IsCaps", typeof(bool), typeof(CFD), new PropertyMetadata(false));

        private bool kerning;
        private FontCapitals capitals = FontCapitals.Normal;

        /// <summary>
        /// Takes the kerning and capitals the style gives; true when it gives either.
        /// </summary>
        public bool X(DGD style)
        {
            uint kerningSize = 0;
            bool hasKerning = style.Y<uint>(KerningProperty, ref kerningSize);
            if (hasKerning)
            {
                // The run is kerned when its size, in points (DQC.K is in JDD.B units a point),
                // reaches the threshold, given in half points.
                double size = SpecificTextProperties.GetDefaultFontSize(style);
                style.Y<double>(DQC.K, ref size);
                kerning = kerningSize > 0 && size / JDD.B >= kerningSize / 2.0;
            }

            bool hasCapitals = style.Y<FontCapitals>(CapitalsProperty, ref capitals);
            return hasKerning || hasCapitals;
        }

        public override FontCapitals Capitals
        {
            get { return capitals; }
        }

        public override bool Kerning
        {
            get { return kerning; }
        }

        public override int AnnotationAlternates
        {
            get { return 0; }
        }

        public override bool CapitalSpacing
        {
            get { return false; }
        }

        public override bool CaseSensitiveForms
        {
            get { return false; }
        }

        public override bool ContextualAlternates
        {
            get { return true; }
        }

        public override bool ContextualLigatures
        {
            get { return true; }
        }

        public override int ContextualSwashes
        {
            get { return 0; }
        }

        public override bool DiscretionaryLigatures
        {
            get { return false; }
        }

        public override bool EastAsianExpertForms
        {
            get { return false; }
        }

        public override FontEastAsianLanguage EastAsianLanguage
        {
            get { return FontEastAsianLanguage.Normal; }
        }

        public override FontEastAsianWidths EastAsianWidths
        {
            get { return FontEastAsianWidths.Normal; }
        }

        public override FontFraction Fraction
        {
            get { return FontFraction.Normal; }
        }

        public override bool HistoricalForms
        {
            get { return false; }
        }

        public override bool HistoricalLigatures
        {
            get { return false; }
        }

        public override bool MathematicalGreek
        {
            get { return false; }
        }

        public override FontNumeralAlignment NumeralAlignment
        {
            get { return FontNumeralAlignment.Normal; }
        }

        public override FontNumeralStyle NumeralStyle
        {
            get { return FontNumeralStyle.Normal; }
        }

        public override bool SlashedZero
        {
            get { return false; }
        }

        public override bool StandardLigatures
        {
            get { return true; }
        }

        public override int StandardSwashes
        {
            get { return 0; }
        }

        public override int StylisticAlternates
        {
            get { return 0; }
        }

        public override bool StylisticSet1
        {
            get { return false; }
        }

        public override bool StylisticSet10
        {
            get { return false; }
        }

        public override bool StylisticSet11
        {
            get { return false; }
        }

        public override bool StylisticSet12
        {
            get { return false; }
        }

        public override bool StylisticSet13
        {
            get { return false; }
        }

        public override bool StylisticSet14
        {
            get { return false; }
        }

        public override bool StylisticSet15
        {
            get { return false; }
        }

        public override bool StylisticSet16
        {
            get { return false; }
        }

        public override bool StylisticSet17
        {
            get { return false; }
        }

        public override bool StylisticSet18
        {
            get { return false; }
        }

        public override bool StylisticSet19
        {
            get { return false; }
        }

        public override bool StylisticSet2
        {
            get { return false; }
        }

        public override bool StylisticSet20
        {
            get { return false; }
        }

        public override bool StylisticSet3
        {
            get { return false; }
        }

        public override bool StylisticSet4
        {
            get { return false; }
        }

        public override bool StylisticSet5
        {
            get { return false; }
        }

        public override bool StylisticSet6
        {
            get { return false; }
        }

        public override bool StylisticSet7
        {
            get { return false; }
        }

        public override bool StylisticSet8
        {
            get { return false; }
        }

        public override bool StylisticSet9
        {
            get { return false; }
        }

        public override FontVariants Variants
        {
            get { return FontVariants.Normal; }
        }
    }
}
