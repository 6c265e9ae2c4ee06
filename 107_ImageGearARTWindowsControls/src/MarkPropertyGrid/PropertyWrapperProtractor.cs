/*
 * Adapts a protractor mark to a property grid. Each property reads from the wrapped mark; on write
 * it stores the value on the mark and then calls the inherited OnPropertyChanged. Attributes place
 * the properties under General, Protractor, Aspect ratio and Font and declare ranges, which the
 * setters do not check. Unlike the ruler wrappers, the four aspect values here are exposed
 * directly as independent numbers, so nothing keeps them in step with a unit or a page resolution.
 */
using System.Windows.Media;
using System.ComponentModel;
using ImageGear.Core;

namespace ImageGear.ART.Windows.Controls.MarkPropertyGrid
{
    /// <summary>
    /// Beyond the typed mark this class holds no state of its own; page and untypedMark belong to
    /// the base wrapper.
    /// </summary>
    internal sealed class PropertyWrapperProtractor : ArtMarkPropertyWrapper
    {
        /// <summary>
        /// Typed reference to the object also stored untyped in the base wrapper, so protractor
        /// members are reached directly.
        /// </summary>
        private ImGearARTProtractor mark;

        /// <summary>
        /// The cast makes any mark that is not a protractor throw InvalidCastException. Both
        /// references are set before any property can be read.
        /// </summary>
        public PropertyWrapperProtractor(ImGearARTMark mark, ImGearPage page)
        {
            this.page = page;
            untypedMark = mark;
            this.mark = (ImGearARTProtractor)mark;

            MarkTypeName = "Protractor";
        }

        #region General

        /// <summary>
        /// Declared 0 to 255 for the grid; the setter passes any int through.
        /// </summary>
        [MinMaxValue(0, 255)]
        [CategoryAttribute("General")]
        public int Opacity
        {
            get
            {
                return mark.Opacity;
            }
            set
            {
                mark.Opacity = value;
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// Colour is converted both ways between the mark's type and WPF Color by inherited
        /// helpers.
        /// </summary>
        [CategoryAttribute("General")]
        [DisplayName("Color")]
        public Color Color
        {
            get
            {
                return ToWPFColor(mark.Color);
            }
            set
            {
                mark.Color = ToImGearColor(value);
                OnPropertyChanged();
            }
        }
        [CategoryAttribute("General")]
        [DisplayName("Style")]
        public ImGearARTPenStyle Style
        {
            get
            {
                return mark.Style;
            }
            set
            {
                mark.Style = value;
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// Pen width, declared 0 to 10 and not checked in the setter.
        /// </summary>
        [CategoryAttribute("General")]
        [MinMaxValue(0, 10)]
        public int Width
        {
            get
            {
                return mark.Width;
            }
            set
            {
                mark.Width = value;
                OnPropertyChanged();
            }
        }
        [CategoryAttribute("General")]
        [DisplayName("Visibility")]
        public bool Visibility
        {
            get
            {
                return mark.Visible;
            }
            set
            {
                mark.Visible = value;
                OnPropertyChanged();
            }
        }

        #endregion

        #region Protractor

        /// <summary>
        /// Arc radius, declared 0 to 100 for the grid and handed to the mark unchanged.
        /// </summary>
        [CategoryAttribute("Protractor")]
        [DisplayName("Arc Radius")]
        [MinMaxValue(0, 100)]
        public int ArcRadius
        {
            get
            {
                return mark.ArcRadius;
            }
            set
            {
                mark.ArcRadius = value;
                OnPropertyChanged();
            }
        }

        #region Aspect ratio

        /// <summary>
        /// Each aspect value is written and notified on its own, so changing a ratio takes two
        /// edits, and the mark holds the mixed ratio in between. The declared range includes 0, and
        /// the setter passes it on as is.
        /// </summary>
        [CategoryAttribute("Aspect ratio")]
        [DisplayName("Aspect Denominator X")]
        [MinMaxValue(0, 100)]
        public int AspectDenominatorX
        {
            get
            {
                return mark.AspectDenominatorX;
            }
            set
            {
                mark.AspectDenominatorX = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Y denominator, edited independently of the X pair.
        /// </summary>
        [CategoryAttribute("Aspect ratio")]
        [DisplayName("Aspect Denominator Y")]
        [MinMaxValue(0, 100)]
        public int AspectDenominatorY
        {
            get
            {
                return mark.AspectDenominatorY;
            }
            set
            {
                mark.AspectDenominatorY = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// X numerator; together with the X denominator it forms the X ratio the mark uses.
        /// </summary>
        [CategoryAttribute("Aspect ratio")]
        [DisplayName("Aspect Numerator X")]
        [MinMaxValue(0, 100)]
        public int AspectNumeratorX
        {
            get
            {
                return mark.AspectNumeratorX;
            }
            set
            {
                mark.AspectNumeratorX = value;
                OnPropertyChanged();
            }
        }

        [CategoryAttribute("Aspect ratio")]
        [DisplayName("Aspect Numerator Y")]
        [MinMaxValue(0, 100)]
        public int AspectNumeratorY
        {
            get
            {
                return mark.AspectNumeratorY;
            }
            set
            {
                mark.AspectNumeratorY = value;
                OnPropertyChanged();
            }
        }

        #endregion

        /// <summary>
        /// Precision is declared 0 to 10 and passed to the mark unchanged.
        /// </summary>
        [CategoryAttribute("Protractor")]
        [DisplayName("Precision")]
        [MinMaxValue(0, 10)]
        public int Precision
        {
            get
            {
                return mark.Precision;
            }
            set
            {
                mark.Precision = value;
                OnPropertyChanged();
            }
        }

        #region Font

        /// <summary>
        /// The font name string, including an empty one, goes to the mark without a check.
        /// </summary>
        [CategoryAttribute("Font")]
        [DisplayName("Name")]
        public string FontName
        {
            get
            {
                return mark.FontName;
            }
            set
            {
                mark.FontName = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// The declared lower bound is 0.1, not 0; the setter itself does not check.
        /// </summary>
        [CategoryAttribute("Font")]
        [DisplayName("Size")]
        [MinMaxValue(0.1, 300)]
        public float FontSize
        {
            get
            {
                return mark.FontSize;
            }
            set
            {
                mark.FontSize = value;
                OnPropertyChanged();
            }
        }

        [CategoryAttribute("Font")]
        [DisplayName("Style, Bold")]
        public bool StyleBoldFont
        {
            get
            {
                // Only the Bold bit is tested, so other style bits do not affect the answer.
                return (mark.FontStyleART & ImGearARTFontStyles.Bold) == ImGearARTFontStyles.Bold;
            }
            set
            {
                // OR sets and AND with the complement clears, keeping other styles:
                // Italic|Underline with bold set becomes Bold|Italic|Underline.
                if (value)
                {
                    mark.FontStyleART |= ImGearARTFontStyles.Bold;
                }
                else
                {
                    mark.FontStyleART &= ~ImGearARTFontStyles.Bold;
                }
                OnPropertyChanged();
            }
        }

        [CategoryAttribute("Font")]
        [DisplayName("Style, Italic")]
        public bool StyleItalicFont
        {
            get
            {
                // Single-bit test for Italic.
                return (mark.FontStyleART & ImGearARTFontStyles.Italic) == ImGearARTFontStyles.Italic;
            }
            set
            {
                // Same set and clear pattern as bold, for the Italic bit.
                if (value)
                {
                    mark.FontStyleART |= ImGearARTFontStyles.Italic;
                }
                else
                {
                    mark.FontStyleART &= ~ImGearARTFontStyles.Italic;
                }
                OnPropertyChanged();
            }
        }

        [CategoryAttribute("Font")]
        [DisplayName("Style, Underline")]
        public bool StyleUnderlineFont
        {
            get
            {
                return (mark.FontStyleART & ImGearARTFontStyles.Underline) == ImGearARTFontStyles.Underline;
            }
            set
            {
                // Same set and clear pattern, for the Underline bit.
                if (value)
                {
                    mark.FontStyleART |= ImGearARTFontStyles.Underline;
                }
                else
                {
                    mark.FontStyleART &= ~ImGearARTFontStyles.Underline;
                }
                OnPropertyChanged();
            }
        }

        #endregion

        #endregion
    }
}
