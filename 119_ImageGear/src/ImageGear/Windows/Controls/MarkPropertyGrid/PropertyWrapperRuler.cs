namespace ImageGear.Windows.Controls.MarkPropertyGrid
{
    using ImageGear.ART;
    using ImageGear.Core;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Windows.Media;

    /// <summary>
    /// A wrapper around ImGearARTRuler that reformats data for use in the MarkPropertyGrid.
    /// </summary>
    /// <remarks>
    /// This class only allows for setting the following properties of a ruler mark:
    /// Opacity, Color, Style, Width, Visibility, CapStyle, StartLineLength, EndLineLength, MeasurementUnits, Precision, LabelVisible, FontName, FontSize, Bold, Italic, and Underline
    /// </remarks>
    internal sealed class PropertyWrapperRuler : ArtMarkPropertyWrapper
    {
        #region Private Variables

        /// <summary>
        /// The ImGearARTRuler object wrapped by this class
        /// </summary>
        private ImGearARTRuler mark;

        /// <summary>
        /// The measurement units
        /// </summary>
        private A.MeasurementUnitNames measurementUnits;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PropertyWrapperRuler"/> class.
        /// </summary>
        /// <param name="mark">The mark.</param>
        /// <param name="res">The resolution.</param>
        public PropertyWrapperRuler(ImGearARTMark mark, IImGearResolution res)
        {
            // Stores the resolution for the unit conversion in MeasurementUnits; the cast below
            // throws if the mark is not an ImGearARTRuler.
            this.resolution = res;
            this.untypedMark = mark;
            this.mark = (ImGearARTRuler)mark;
            this.MarkTypeName = "Ruler";
            // Each wrapper creates its own table, which is used to look up units by their
            // abbreviation in the label.
            this.measurementUnits = new A.MeasurementUnitNames();
        }

        #endregion

        #region Accessors

        #region General

        /// <summary>
        /// Gets or sets the opacity (transparency) of the ruler mark, from 0 to 255.  The lower the value, the more transparent the ruler.
        /// </summary>
        [Category("General")]
        [ArtMarkPropertyWrapper.MinMaxValue(0, 255)]
        public int Opacity
        {
            get
            {
                // Read directly from the mark, so changes made on the canvas show up the next time
                // the grid reads this.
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
        /// Gets or sets the color of the ruler mark.
        /// </summary>
        [DisplayName("Color")]
        [Category("General")]
        public Color Color
        {
            get
            {
                return ArtMarkPropertyWrapper.ToWPFColor(this.mark.Color);
            }

            set
            {
                // Converted to the mark's color type; alpha is carried along with the color,
                // separately from Opacity.
                this.mark.Color = ArtMarkPropertyWrapper.ToImGearColor(value);
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets the style of the pen used to draw the ruler mark.
        /// <para>
        /// Setting <see cref="ImGearARTRuler.Style">Style</see> to ImGearARTPenStyle.Transparent and <see cref="ImGearARTRuler.Color">Color</see> 
        /// to an opaque color (<see cref="ImGearRGBQuad.AOPA">ImGearRGBQuad.AOPA</see> == 255) will create a 
        /// highlighter effect on the target image, much like a highlighter pen would on paper.  Changing the opacity of the ruler mark will 
        /// affect the rate of the highlighter effect on the image, from a lower opacity allowing more transparency to a higher opacity 
        /// allowing less transparency.
        /// </para>
        /// </summary>
        [DisplayName("Style")]
        [Category("General")]
        public ImGearARTPenStyle Style
        {
            get
            {
                return this.mark.Style;
            }

            set
            {
                // The pen style and Color together decide the highlighter effect described above;
                // this setter changes only the style.
                this.mark.Style = value;
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets the width of the centerline of the ruler mark.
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
                // The 0 to 10 range comes only from the attribute.
                this.mark.Width = value;
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this ruler mark is visible or invisible.
        /// </summary>
        [DisplayName("Visibility")]
        [Category("General")]
        public bool Visibility
        {
            get
            {
                return this.mark.Visible;
            }

            set
            {
                // Exposed as Visibility but stored in the mark's Visible flag; the label has its
                // own flag, LabelVisible.
                this.mark.Visible = value;
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets the cap style of the ruler mark.
        /// </summary>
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
                this.mark.CapStyle = value;
                this.OnPropertyChanged();
            }
        }

        #endregion

        #region Ruler

        /// <summary>
        /// Gets or sets the length of the start line, in pixels.
        /// The length of the beginning segment is the number of pixels added to the beginning of the mark. 
        /// With respect to the image the mark is over, this value will be adjusted for the current resolution.
        /// <para>
        /// The start line defines where to mark the beginning of the measurement.  The length is specified 
        /// in pixels, so if the image is scaled by, say, 200%, then the start line will be 200% of the length 
        /// in pixels specified by the <see cref="ImGearARTRuler.StartLineLength">StartLineLength</see> property.
        /// </para>
        /// </summary>
        [Category("Ruler")]
        [DisplayName("Start Line Length")]
        [ArtMarkPropertyWrapper.MinMaxValue(0, 100)]
        public int StartLineLength
        {
            get
            {
                return this.mark.StartLineLength;
            }

            set
            {
                // The value is in pixels and is scaled with the view, so at 200% zoom a length of
                // 10 draws as 20.
                this.mark.StartLineLength = value;
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets the length of the end line, in pixels.
        /// The length of the ending line segment is the number of pixels added to the end of the mark. 
        /// With respect to the image the mark is over, this value will be adjusted for the current resolution.
        /// <para>
        /// The end line defines where to mark the end of the measurement.  The length is specified 
        /// in pixels, so if the image is scaled by, say, 200%, then the end line will be 200% of the length 
        /// in pixels specified by the EndLineLength property.
        /// </para>
        /// </summary>
        [DisplayName("End Line Length")]
        [Category("Ruler")]
        [ArtMarkPropertyWrapper.MinMaxValue(0, 100)]
        public int EndLineLength
        {
            get
            {
                return this.mark.EndLineLength;
            }

            set
            {
                // Independent of StartLineLength; both have the same 0 to 100 attribute range.
                this.mark.EndLineLength = value;
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets the mode of measurement in the ruler mark.  
        /// This also includes any units conversions required to change an existing mark from one unit to another.
        /// <see cref="ImGearARTMeasurementUnit">MeasurementUnits</see>
        /// </summary>
        [DisplayName("Measurement Units")]
        [Category("Ruler")]
        public ImGearARTMeasurementUnit MeasurementUnits
        {
            // The unit is not stored as a field. It is recovered from the label text, which the
            // setter fills with the unit's abbreviation.
            get
            {
                string labelHeader = this.mark.Label;
                // Removes a ": " separator so that a label such as "X: " becomes "X" before the
                // abbreviation lookup.
                labelHeader = labelHeader.Replace(": ", string.Empty);

                try
                {
                    return ArtMarkPropertyWrapper.GetMeasurementUnitByAbbr(labelHeader, this.measurementUnits);
                }
                catch (KeyNotFoundException)
                {
                    // Any label that does not match a known abbreviation, including an empty one,
                    // is reported as Inch. The mark itself is not changed.
                    return ImGearARTMeasurementUnit.Inch;
                }
            }

            set
            {
                // Writes the abbreviation into the label, which is what the getter reads back. Any
                // other label text is replaced.
                this.mark.Label = value.Abbreviation;

                // Works out the aspect ratio for the new unit from the resolution passed to the
                // constructor.
                var calcRes = new MeasurementAspectCalculator
                {
                    Resolution = this.resolution,
                    MeasurementUnit = value
                };
                calcRes.Calculate();

                // All four aspect terms are written together from one calculation, so the X and Y
                // ratios match the same unit.
                this.mark.AspectNumeratorX = calcRes.XNumerator;
                this.mark.AspectDenominatorX = calcRes.XDenominator;
                this.mark.AspectNumeratorY = calcRes.YNumerator;
                this.mark.AspectDenominatorY = calcRes.YDenominator;
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets the number of characters after the decimal that are included in the measurement data 
        /// of the ruler mark.
        /// <para>
        /// The minimum value is 0 and the maximum is 10.
        /// </para>
        /// </summary>
        /// <value>
        /// The precision.
        /// </value>
        [DisplayName("Precision")]
        [Category("Ruler")]
        [ArtMarkPropertyWrapper.MinMaxValue(0, 10)]
        public int Precision
        {
            get
            {
                return this.mark.Precision;
            }

            set
            {
                // Sets the number of decimal places in the measurement; the attribute limits it to
                // 0 to 10.
                this.mark.Precision = value;
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the label measurement data text of this ruler mark is visible or invisible. 
        /// This is turned on by default.
        /// </summary>
        [Category("Ruler")]
        [DisplayName("Label Visibility")]
        public bool LabelVisible
        {
            get
            {
                return this.mark.IsLabelVisible;
            }

            set
            {
                // Hides only the measurement text; the ruler line is still drawn.
                this.mark.IsLabelVisible = value;
                this.OnPropertyChanged();
            }
        }

        #endregion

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
                // The font name is passed to the mark as given, with no check against installed
                // fonts.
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
        [Category("Font")]
        [DisplayName("Size")]
        [ArtMarkPropertyWrapper.MinMaxValue(0.1, 300)]
        public float FontSize
        {
            get
            {
                return this.mark.FontSize;
            }

            set
            {
                // The size is in points. The attribute range starts at 0.1, so a size of 0 is not
                // offered.
                this.mark.FontSize = value;
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the mark will use Bold font for this mark.
        /// </summary>
        [Category("Font")]
        [DisplayName("Style, Bold")]
        public bool StyleBoldFont
        {
            get
            {
                // Checks just the Bold bit, so other style flags do not affect the result.
                return (this.mark.FontStyleART & ImGearARTFontStyles.Bold) == ImGearARTFontStyles.Bold;
            }

            set
            {
                if (value == true)
                {
                    // OR sets only the Bold bit and keeps Italic and Underline as they are.
                    this.mark.FontStyleART |= ImGearARTFontStyles.Bold;
                }
                else
                {
                    // AND with the complement clears only the Bold bit.
                    this.mark.FontStyleART &= ~ImGearARTFontStyles.Bold;
                }

                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the mark will use Italic font for this mark.
        /// </summary>
        [Category("Font")]
        [DisplayName("Style, Italic")]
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
                    // Sets only the Italic bit; the other flags are kept.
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
        [Category("Font")]
        [DisplayName("Style, Underline")]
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
                    // Sets only the Underline bit; the other flags are kept.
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
