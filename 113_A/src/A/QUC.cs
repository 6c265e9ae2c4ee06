/*
 * Supplies WPF text formatting with run properties built once from an LPC style. The constructor
 * fills every field with a default taken from the ExcelCore context or a constant, then lets the
 * style replace individual values through V. The overrides below only return these fields, so an
 * instance does not change after construction.
 */
#pragma warning disable 1591

using System.Globalization;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.TextFormatting;
using A;

namespace A
{
    internal class QUC : TextRunProperties
    {
        private Brush background;
        private BaselineAlignment baselineAlignment;
        private CultureInfo culture;
        private double emSize;
        private Brush foreground;
        private TextDecorationCollection decorations;
        private Typeface typeface;

        public QUC(LPC style, ExcelCore context)
        {
            this.background = null;
            this.baselineAlignment = context.Defaults.BaselineAlignment;
            this.culture = CultureInfo.CurrentUICulture;
            this.emSize = 11 * XAD.B;
            this.foreground = Brushes.Black;
            this.decorations = new TextDecorationCollection();
            this.typeface = context.Defaults.RegularTypeface;

            // A null style leaves every default in place.
            if (null != style)
            {
                // Each V call receives a field or local by ref and can overwrite the default in
                // place.
                bool hasSize = style.V<double>(PPC.K, ref this.emSize);
                bool hasBaseline = style.V<BaselineAlignment>(RPC.R, ref this.baselineAlignment);
                style.V<Brush>(PPC.O, ref this.foreground);
                style.V<TextDecorationCollection>(RPC.S, ref this.decorations);
                // The typeface is rebuilt only when at least one of the four typeface V calls
                // returns true. Parts not overridden keep the default typeface's values, so a
                // style that sets only a weight gets the default family, style and stretch with
                // that weight.
                bool flag = false;
                var family = this.typeface.FontFamily;
                var stretch = this.typeface.Stretch;
                var fontStyle = this.typeface.Style;
                var weight = this.typeface.Weight;

                if (style.V<FontFamily>(PPC.J, ref family))
                {
                    flag = true;
                }

                if (style.V<FontStretch>(PPC.L, ref stretch))
                {
                    flag = true;
                }

                if (style.V<FontStyle>(PPC.M, ref fontStyle))
                {
                    flag = true;
                }

                if (style.V<FontWeight>(PPC.N, ref weight))
                {
                    flag = true;
                }

                if (flag)
                {
                    this.typeface = new Typeface(family, fontStyle, weight, stretch);
                }
            }
        }

        public override Brush BackgroundBrush
        {
            get
            {
                return this.background;
            }
        }

        public override BaselineAlignment BaselineAlignment
        {
            get
            {
                return this.baselineAlignment;
            }
        }

        public override CultureInfo CultureInfo
        {
            get
            {
                return this.culture;
            }
        }

        public override double FontHintingEmSize
        {
            get
            {
                return this.emSize;
            }
        }

        /// <summary>
        /// Hinting and rendering both return the same em size.
        /// </summary>
        public override double FontRenderingEmSize
        {
            get
            {
                return this.emSize;
            }
        }

        public override Brush ForegroundBrush
        {
            get
            {
                return this.foreground;
            }
        }

        public override TextDecorationCollection TextDecorations
        {
            get
            {
                return this.decorations;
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
    }
}
