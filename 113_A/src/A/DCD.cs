#pragma warning disable 1591

using System.Globalization;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.TextFormatting;
using A;

namespace A
{
    /// <summary>
    /// Run properties for WPF text formatting, read from a PowerPoint text style (YXC) with the document defaults for
    /// anything the style leaves unset.
    /// </summary>
    internal class DCD : TextRunProperties
    {
        private Brush background;
        private BaselineAlignment baselineAlignment;
        private CultureInfo culture;
        private double emSize;
        private Brush foreground;
        private TextDecorationCollection decorations;
        private Typeface typeface;

        public DCD(YXC style, PowerPointCore context)
        {
            // Defaults are no background, the current UI culture, a size of 11 * TSC.LeftRightRatio, black text
            // and no decorations.
            this.background = null;
            this.baselineAlignment = context.Defaults.BaselineAlignment;
            this.culture = CultureInfo.CurrentUICulture;
            this.emSize = 11 * TSC.LeftRightRatio;
            this.foreground = Brushes.Black;
            this.decorations = new TextDecorationCollection();
            this.typeface = context.Defaults.RegularTypeface;

            if (null != style)
            {
                // Each Z call may overwrite the default through ref. A null style keeps all the
                // defaults.
                bool hasSize = style.Z<double>(BWC.M, ref this.emSize);
                bool hasBaseline = style.Z<BaselineAlignment>(DWC.T, ref this.baselineAlignment);
                style.Z<Brush>(BWC.Q, ref this.foreground);
                style.Z<TextDecorationCollection>(DWC.U, ref this.decorations);
                bool flag = false;
                var family = this.typeface.FontFamily;
                var stretch = this.typeface.Stretch;
                var fontStyle = this.typeface.Style;
                var weight = this.typeface.Weight;

                if (style.Z<FontFamily>(BWC.L, ref family))
                {
                    flag = true;
                }

                if (style.Z<FontStretch>(BWC.N, ref stretch))
                {
                    flag = true;
                }

                if (style.Z<FontStyle>(BWC.O, ref fontStyle))
                {
                    flag = true;
                }

                if (style.Z<FontWeight>(BWC.P, ref weight))
                {
                    flag = true;
                }

                // The typeface is rebuilt only when one of the four Z calls returned true. Parts
                // the style does not set keep the default typeface's values; for example, a weight
                // alone keeps the default family.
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

        /// <summary>
        /// Hinting and rendering use the same em size.
        /// </summary>
        public override double FontHintingEmSize
        {
            get
            {
                return this.emSize;
            }
        }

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
                // No text effects are applied to the run.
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
