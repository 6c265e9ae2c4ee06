namespace ImageGear.Windows.Controls.MarkPropertyGrid
{
    using ImageGear.ART;
    using ImageGear.Core;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Windows.Media;

    /// <summary>
    /// A wrapper around ImGearARTPolyRuler that reformats data for use in the MarkPropertyGrid.
    /// </summary>
    /// <remarks>
    /// This class currently only allows for setting the following properties of a PolyRuler mark:
    /// Opacity Color, Style, Width, Visibility, CapStyle, JoinStyle, StarLineLength, EndLineLength, Precision, MeasurementUnits, LabelVisible,
    /// FontName, FontSize, Bold, Italic, Underline
    /// </remarks>
    internal sealed class PropertyWrapperPolyRuler : ArtMarkPropertyWrapper
    {
        #region Private Variables

        /// <summary>
        /// The ImGearARTPolyRuler object wrapped by this class
        /// </summary>
        private ImGearARTPolyRuler mark;

        /// <summary>
        /// The measurement units
        /// </summary>
        private A.MeasurementUnitNames measurementUnits;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PropertyWrapperPolyRuler" /> class.
        /// </summary>
        /// <param name="mark">The mark.</param>
        /// <param name="res">The resolution.</param>
        public PropertyWrapperPolyRuler(ImGearARTMark mark, IImGearResolution res)
        {
            // The cast happens before anything else is stored and throws if the mark is not an
            // ImGearARTPolyRuler. The order of the other assignments does not matter.
            this.mark = (ImGearARTPolyRuler)mark;
            this.untypedMark = mark;
            this.MarkTypeName = "PolyRuler";
            this.resolution = res;
            // Each wrapper has its own unit table, which is used to turn the label abbreviation
            // back into a unit.
            this.measurementUnits = new A.MeasurementUnitNames();
        }

        #endregion

        #region Accessors

        #region General

        /// <summary>
        /// Gets or sets the opacity (transparency) of the polyruler mark, from 0 to 255.  The lower the value, the more transparent the polyruler.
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
                // The attribute gives the range 0 to 255; the value is not clamped here.
                this.mark.Opacity = value;
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets the color of the polyrule mark.
        /// </summary>
        /// <value>
        /// The color.
        /// </value>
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
                // Converted to the mark's color type; alpha is carried in the color, separately
                // from Opacity.
                this.mark.Color = ArtMarkPropertyWrapper.ToImGearColor(value);
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets the style of the pen used to draw the PolyRuler mark.
        /// <para>
        /// Setting <see cref="ImGearARTPolyRuler.Style">Style</see> to 
        /// ImGearARTPenStyle.Transparent and <see cref="ImGearARTPolyRuler.Color">Color</see> to an opaque color 
        /// will create a highlighter effect on the target image, much like a highlighter pen would on paper.  
        /// Changing the opacity of the mark will affect the rate of the highlighter effect on the target image, 
        /// from a lower alpha value allowing more transparency to a higher alpha value allowing less transparency.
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
                // This sets only the pen style; the highlighter effect also depends on Color and
                // Opacity.
                this.mark.Style = value;
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets or the width of the centerline of the mark.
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
                // The 0 to 10 range comes from the attribute only.
                this.mark.Width = value;
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this polyruler mark is visible or invisible.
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
                // Stored in the mark's Visible flag; the label text is controlled separately by
                // LabelVisible.
                this.mark.Visible = value;
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets the line cap style of the polyruler mark.
        /// </summary>
        /// <value>
        /// The cap.
        /// </value>
        [Category("General")]
        [DisplayName("Cap Style")]
        public ImGearARTCapStyle CapStyle
        {
            get
            {
                return this.mark.CapStyle;
            }

            set
            {
                // The cap style applies to the open ends of the polyline.
                this.mark.CapStyle = value;
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets the line join style of the polyruler mark.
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
                // The join style applies where segments meet, which is why the single-segment
                // ruler has no such property.
                this.mark.JoinStyle = value;
                this.OnPropertyChanged();
            }
        }

        #endregion

        #region Ruler

        /// <summary>
        /// Gets or sets the length of the start line, in pixels. The length of the beginning segment is 
        /// the number of pixels added to the beginning of the mark. With respect to the image the mark is 
        /// over, this value will be adjusted for the current resolution.
        /// 
        /// <para>
        /// The start line defines where to mark the beginning of the measurement.  The length is specified 
        /// in pixels, so if the image is scaled by, say, 200%, then the start line will be 200% of the length 
        /// in pixels specified by the <see cref="ImGearARTPolyRuler.StartLineLength">StartLineLength</see> property.
        /// </para>
        /// </summary>
        [DisplayName("Start Line Length")]
        [Category("Ruler")]
        [ArtMarkPropertyWrapper.MinMaxValue(0, 100)]
        public int StartLineLength
        {
            get
            {
                return this.mark.StartLineLength;
            }

            set
            {
                // The value is in pixels and scales with the view, so at 200% zoom a length of 10
                // draws as 20.
                this.mark.StartLineLength = value;
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets the length of the end line, in pixels. The length of the end segment is 
        /// the number of pixels added to the end of the mark. With respect to the image the mark is 
        /// over, this value will be adjusted for the current resolution.
        /// 
        /// <para>
        /// The end line defines where to mark the end of the measurement.  The length is specified in 
        /// pixels, so if the image is scaled by, say, 200%, then the end line will be 200% of the length 
        /// in pixels specified by the <see cref="ImGearARTPolyRuler.EndLineLength">EndLineLength</see> property.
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
        /// Gets or sets the mode of measurement in the polyruler mark.  
        /// This also includes any units conversions required to change an existing mark from one unit to another.
        /// <see cref="ImGearARTMeasurementUnit">MeasurementUnits</see>
        /// </summary>
        [DisplayName("Measurement Units")]
        [Category("Ruler")]
        public ImGearARTMeasurementUnit MeasurementUnits
        {
            // The unit is recovered from the label text, which the setter fills with the unit's
            // abbreviation.
            get
            {
                string labelHeader = this.mark.Label;
                // Removes a ": " separator so that "X: " becomes "X" before the abbreviation
                // lookup.
                labelHeader = labelHeader.Replace(": ", string.Empty);

                try
                {
                    return ArtMarkPropertyWrapper.GetMeasurementUnitByAbbr(labelHeader, this.measurementUnits);
                }
                catch (KeyNotFoundException)
                {
                    // Any label with no matching abbreviation, including an empty one, reads as
                    // Inch without changing the mark.
                    return ImGearARTMeasurementUnit.Inch;
                }
            }

            set
            {
                // Replaces the label with the abbreviation so the getter can read the unit back.
                this.mark.Label = value.Abbreviation;

                // The aspect ratio for the new unit is derived from the resolution passed to the
                // constructor.
                var calcRes = new MeasurementAspectCalculator
                {
                    Resolution = this.resolution,
                    MeasurementUnit = value
                };
                calcRes.Calculate();

                // All four aspect terms come from one calculation, so X and Y stay consistent for
                // the same unit.
                mark.AspectNumeratorX = calcRes.XNumerator;
                mark.AspectDenominatorX = calcRes.XDenominator;
                mark.AspectNumeratorY = calcRes.YNumerator;
                mark.AspectDenominatorY = calcRes.YDenominator;
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets the number of characters after the decimal that are included in the measurement data of 
        /// the polyruler mark.
        /// <para>
        /// The minimum value is 0 and the maximum is 10.
        /// </para>
        /// </summary>
        [Category("Ruler")]
        [ArtMarkPropertyWrapper.MinMaxValue(0, 10)]
        [DisplayName("Precision")]
        public int Precision
        {
            get
            {
                return this.mark.Precision;
            }

            set
            {
                // Sets the number of decimal places in the measurement text; the attribute range
                // is 0 to 10.
                this.mark.Precision = value;
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the label measurement data text of this polyruler mark is visible or invisible. 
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
                // Hides only the measurement text; the segments are still drawn.
                this.mark.IsLabelVisible = value;
                this.OnPropertyChanged();
            }
        }

        #endregion

        #region Label Font

        /// <summary>
        /// Gets or sets the name of the font to be used by the mark.
        /// </summary>
        [Category("Font")]
        [DisplayName("Name")]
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
                // The size is in points; the attribute range is 0.1 to 300.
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
