namespace ImageGear.Windows.Controls.MarkPropertyGrid
{
    using ImageGear.ART;
    using ImageGear.Core;
    using System.ComponentModel;
    using System.Windows.Media;

    /// <summary>
    /// A wrapper around ImGearARTProtractor that reformats data for use in the MarkPropertyGrid.
    /// </summary>
    /// <remarks>
    /// This class currently only allows for setting the following properties of a Protractor mark:
    /// Opacity, Color, Style, Width, Visibility, CapStyle, JoinStyle, ArcRadius, AngleVisible, AspectRatioDenominatorX,
    /// AspectRatioDenominatorY, AspectRatioNumeratorX, AspectRatioNumeratorY, Precision, FontName, FontSize, Bold, Italic, 
    /// and Underline.
    /// </remarks>
    internal sealed class PropertyWrapperProtractor : ArtMarkPropertyWrapper
    {
        #region Private Variables

        /// <summary>
        /// The ImGearARTProtractor object wrapped by this class
        /// </summary>
        private ImGearARTProtractor mark;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the PropertyWrapperProtractor class.
        /// </summary>
        /// <param name="mark">The mark.</param>
        /// <param name="res">The resolution.</param>
        public PropertyWrapperProtractor(ImGearARTMark mark, IImGearResolution res)
        {
            // Stores the resolution and the untyped mark for the base class. The protractor has no
            // unit property, so no unit table is created.
            this.resolution = res;
            this.untypedMark = mark;
            // The cast throws InvalidCastException if the mark is not an ImGearARTProtractor.
            this.mark = (ImGearARTProtractor)mark;
            this.MarkTypeName = "Protractor";
        }

        #endregion

        #region Accessors

        /// <summary>
        /// Gets or sets the opacity (transparency) of the protractor mark, from 0 to 255.  The lower the value, the more transparent the protractor.
        /// </summary>
        [Category("General")]
        [ArtMarkPropertyWrapper.MinMaxValue(0, 255)]
        public int Opacity
        {
            get
            {
                return this.mark.Opacity;
            }

            set
            {
                // The attribute gives the range 0 to 255; the mark receives the value unchanged.
                this.mark.Opacity = value;
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets the color of the protractor mark.
        /// </summary>
        /// <value>
        /// The color.
        /// </value>
        [Category("General")]
        [DisplayName("Color")]
        public Color Color
        {
            get
            {
                return ArtMarkPropertyWrapper.ToWPFColor(this.mark.Color);
            }

            set
            {
                // Converted to the mark's color type; alpha is carried in the color, separately
                // from Opacity.
                this.mark.Color = ArtMarkPropertyWrapper.ToImGearColor(value);
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets the style of the pen used to draw the Protractor mark.
        /// <para>
        /// Setting <see cref="ImGearARTProtractor.Style">Style</see> to 
        /// ImGearARTPenStyle.Transparent and <see cref="ImGearARTProtractor.Color">Color</see> to an opaque color 
        /// will create a highlighter effect on the target image, much like a highlighter pen would on paper.  
        /// Changing the opacity of the mark will affect the rate of the highlighter effect on the target image, 
        /// from a lower alpha value allowing more transparency to a higher alpha value allowing less transparency.
        /// </para>
        /// </summary>
        [Category("General")]
        [DisplayName("Style")]
        public ImGearARTPenStyle Style
        {
            get
            {
                return this.mark.Style;
            }

            set
            {
                // This sets only the pen style; the highlighter effect also depends on Color and
                // Opacity.
                this.mark.Style = value;
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets the width of the mark.
        /// </summary>
        /// <value>
        /// The width.
        /// </value>
        [Category("General")]
        [ArtMarkPropertyWrapper.MinMaxValue(0, 10)]
        public int Width
        {
            get
            {
                return this.mark.Width;
            }

            set
            {
                // Applies to both arms and the arc. The 0 to 10 range comes from the attribute
                // only.
                this.mark.Width = value;
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this protractor mark is visible or invisible.
        /// </summary>
        [Category("General")]
        [DisplayName("Visibility")]
        public bool Visibility
        {
            get
            {
                return this.mark.Visible;
            }

            set
            {
                // Stored in the mark's Visible flag; the angle text is controlled separately by
                // AngleVisible.
                this.mark.Visible = value;
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets the cap style of the protractor mark.
        /// </summary>
        /// <value>
        /// The cap.
        /// </value>
        [DisplayName("Cap Style")]
        [Category("General")]
        public ImGearARTCapStyle CapStyle
        {
            get
            {
                return this.mark.CapStyle;
            }

            set
            {
                // The cap style applies to the free ends of the two arms.
                this.mark.CapStyle = value;
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets the join style of the protractor mark.
        /// </summary>
        /// <value>
        /// The cap.
        /// </value>
        [DisplayName("Join Style")]
        [Category("General")]
        public ImGearARTJoinStyle JoinStyle
        {
            get
            {
                return this.mark.JoinStyle;
            }

            set
            {
                // The join style applies at the vertex where the two arms meet.
                this.mark.JoinStyle = value;
                this.OnPropertyChanged();
            }
        }

        #region Protractor

        /// <summary>
        /// Gets or sets the radius, in pixels, of the visible arc of the Protractor mark.
        /// Increase this value to make the arc span over a larger distartnce between its two lines.  
        /// Decrease this value to make the arc span over a smaller distartnce between its two lines.
        /// </summary>
        [DisplayName("Arc Radius")]
        [Category("Protractor")]
        [ArtMarkPropertyWrapper.MinMaxValue(0, 100)]
        public int ArcRadius
        {
            get
            {
                return this.mark.ArcRadius;
            }

            set
            {
                // The value is in pixels; the attribute range is 0 to 100.
                this.mark.ArcRadius = value;
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the angle text measurement of this protractor mark is visible or invisible.
        /// </summary>
        [DisplayName("Label Visibility")]
        [Category("Protractor")]
        public bool AngleVisible
        {
            get
            {
                // Shown in the grid as AngleVisible but stored in the mark's IsLabelVisible flag.
                return this.mark.IsLabelVisible;
            }

            set
            {
                this.mark.IsLabelVisible = value;
                this.OnPropertyChanged();
            }
        }

        #endregion

        #region Aspect Ratio

        /// <summary>
        /// Gets or sets the denominator X component of the aspect ratio of this mark relative to the image's physical aspect.
        /// </summary>
        /// <value>
        /// The aspect ratio denominator X.
        /// </value>
        [ArtMarkPropertyWrapper.MinMaxValue(0, 100)]
        [Category("Aspect ratio")]
        [DisplayName("Aspect Denominator X")]
        public int AspectDenominatorX
        {
            get
            {
                // These four terms are edited directly here. The ruler wrappers instead derive
                // them from the chosen unit.
                return this.mark.AspectDenominatorX;
            }

            set
            {
                // The attribute range 0 to 100 includes 0; the value is passed through unchecked.
                this.mark.AspectDenominatorX = value;
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets the denominator Y component of the aspect ratio of this mark relative to the image's physical aspect.
        /// </summary>
        /// <value>
        /// The aspect ratio denominator Y.
        /// </value>
        [ArtMarkPropertyWrapper.MinMaxValue(0, 100)]
        [Category("Aspect ratio")]
        [DisplayName("Aspect Denominator Y")]
        public int AspectDenominatorY
        {
            get
            {
                return this.mark.AspectDenominatorY;
            }

            set
            {
                // Like AspectDenominatorX, the attribute range includes 0.
                this.mark.AspectDenominatorY = value;
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets the numerator X component of the aspect ratio of this mark relative to the image's physical aspect.
        /// </summary>
        /// <value>
        /// The aspect ratio numerator X.
        /// </value>
        [DisplayName("Aspect Numerator X")]
        [ArtMarkPropertyWrapper.MinMaxValue(0, 100)]
        [Category("Aspect ratio")]
        public int AspectNumeratorX
        {
            get
            {
                return this.mark.AspectNumeratorX;
            }

            set
            {
                // Only this one term changes; the other three aspect values are left as they are.
                this.mark.AspectNumeratorX = value;
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets the numerator Y component of the aspect ratio of this mark relative to the image's physical aspect.
        /// </summary>
        /// <value>
        /// The aspect ratio numerator Y.
        /// </value>
        [Category("Aspect ratio")]
        [ArtMarkPropertyWrapper.MinMaxValue(0, 100)]
        [DisplayName("Aspect Numerator Y")]
        public int AspectNumeratorY
        {
            get
            {
                return this.mark.AspectNumeratorY;
            }

            set
            {
                // Only this one term changes; the other three aspect values are left as they are.
                this.mark.AspectNumeratorY = value;
                this.OnPropertyChanged();
            }
        }

        #endregion

        /// <summary>
        /// Gets or sets the number of characters after the decimal that are included in the measurement data of the protractor mark.
        /// <para>
        /// The minimum value is 0 and the maximum is 10.
        /// </para>
        /// </summary>
        [DisplayName("Precision")]
        [Category("Protractor")]
        [ArtMarkPropertyWrapper.MinMaxValue(0, 10)]
        public int Precision
        {
            get
            {
                return this.mark.Precision;
            }

            set
            {
                // Sets the number of decimal places in the angle text; the attribute range is 0 to
                // 10.
                this.mark.Precision = value;
                this.OnPropertyChanged();
            }
        }

        #region Label Font

        /// <summary>
        /// Gets or sets the name of the font to be used by the mark.
        /// </summary>
        [DisplayName("Name")]
        [Category("Font")]
        public string FontName
        {
            get
            {
                return this.mark.FontName;
            }

            set
            {
                // The font name is passed to the mark as given.
                this.mark.FontName = value;
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets the size in points that the mark will use for this mark.
        /// </summary>
        /// <value>
        /// The size of the font.
        /// </value>
        [DisplayName("Size")]
        [ArtMarkPropertyWrapper.MinMaxValue(0.1, 300)]
        [Category("Font")]
        public float FontSize
        {
            get
            {
                return this.mark.FontSize;
            }

            set
            {
                // The size is in points; the attribute range is 0.1 to 300.
                this.mark.FontSize = value;
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the mark will use Bold font for this mark.
        /// </summary>
        [DisplayName("Style, Bold")]
        [Category("Font")]
        public bool StyleBoldFont
        {
            get
            {
                // Checks just the Bold bit of the combined style flags.
                return (this.mark.FontStyleART & ImGearARTFontStyles.Bold) == ImGearARTFontStyles.Bold;
            }

            set
            {
                if (value == true)
                {
                    // Sets only the Bold bit; Italic and Underline are kept.
                    this.mark.FontStyleART |= ImGearARTFontStyles.Bold;
                }
                else
                {
                    // Clears only the Bold bit.
                    this.mark.FontStyleART &= ~ImGearARTFontStyles.Bold;
                }

                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the mark will use Italic font for this mark.
        /// </summary>
        [DisplayName("Style, Italic")]
        [Category("Font")]
        public bool StyleItalicFont
        {
            get
            {
                // Checks just the Italic bit.
                return (this.mark.FontStyleART & ImGearARTFontStyles.Italic) == ImGearARTFontStyles.Italic;
            }

            set
            {
                if (value == true)
                {
                    // Sets only the Italic bit.
                    this.mark.FontStyleART |= ImGearARTFontStyles.Italic;
                }
                else
                {
                    // Clears only the Italic bit.
                    this.mark.FontStyleART &= ~ImGearARTFontStyles.Italic;
                }

                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the mark will use Underline font for this mark.
        /// </summary>
        [DisplayName("Style, Underline")]
        [Category("Font")]
        public bool StyleUnderlineFont
        {
            get
            {
                // Checks just the Underline bit.
                return (this.mark.FontStyleART & ImGearARTFontStyles.Underline) == ImGearARTFontStyles.Underline;
            }

            set
            {
                if (value == true)
                {
                    // Sets only the Underline bit.
                    this.mark.FontStyleART |= ImGearARTFontStyles.Underline;
                }
                else
                {
                    // Clears only the Underline bit.
                    this.mark.FontStyleART &= ~ImGearARTFontStyles.Underline;
                }

                this.OnPropertyChanged();
            }
        }

        #endregion

        #endregion
    }
}
