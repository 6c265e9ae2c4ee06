/*
 * Adapts a straight ruler mark to a property grid. Every property is a pass-through: the getter
 * reads the mark, and the setter writes the mark and then calls the inherited OnPropertyChanged.
 * Attributes only group, label and declare ranges. The measurement unit is stored as the mark's
 * label. Setting it also derives the mark's aspect numerators and denominators from the unit and
 * the resolution of the page's image. That setter therefore needs the page passed to the
 * constructor to have a DIB.
 */
using System.Windows.Media;
using System.ComponentModel;
using System.Collections.Generic;
using ImageGear.Core;
using System.ComponentModel.Design;
using ImageGear.Display;

namespace ImageGear.ART.Windows.Controls.MarkPropertyGrid
{
    internal sealed class PropertyWrapperRuler : ArtMarkPropertyWrapper
    {
        /// <summary>
        /// Typed view of the mark also held untyped by the base wrapper.
        /// </summary>
        private ImGearARTRuler mark;

        /// <summary>
        /// Maps a label string to a unit. Only the MeasurementUnits getter reads it.
        /// </summary>
        private MeasurementUnitCollection measurementUnits;

        /// <summary>
        /// A mark of another type makes the cast throw InvalidCastException. The page is kept for
        /// the resolution that the unit setter reads.
        /// </summary>
        public PropertyWrapperRuler(ImGearARTMark mark, ImGearPage page)
        {
            this.page = page;
            untypedMark = mark;
            this.mark = (ImGearARTRuler)mark;

            MarkTypeName = "Ruler";

            measurementUnits = new MeasurementUnitCollection();
        }

        #region General

        /// <summary>
        /// The grid is offered 0 to 255, but the setter forwards any int.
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
        /// Colour conversion in both directions uses helpers inherited from the base wrapper.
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

        #region Ruler

        /// <summary>
        /// Start and end tick lengths are separate values, each declared 0 to 100 and not checked.
        /// </summary>
        [CategoryAttribute("Ruler")]
        [DisplayName("Start Line Length")]
        [MinMaxValue(0, 100)]
        public int StartLineLength
        {
            get
            {
                return mark.StartLineLength;
            }
            set
            {
                mark.StartLineLength = value;
                OnPropertyChanged();
            }
        }

        [CategoryAttribute("Ruler")]
        [DisplayName("End Line Length")]
        [MinMaxValue(0, 100)]
        public int EndLineLength
        {
            get
            {
                return mark.EndLineLength;
            }
            set
            {
                mark.EndLineLength = value;
                OnPropertyChanged();
            }
        }

        [CategoryAttribute("Ruler")]
        [DisplayName("Measurement Units")]
        public ImGearARTMeasurementUnit MeasurementUnits
        {
            get
            {
                // Every "%d " is stripped before the lookup, so "%d cm" is looked up as "cm".
                string label = mark.Label;
                label = label.Replace("%d ", "");
                // An unrecognised label makes the indexer throw KeyNotFoundException. The catch
                // turns that into Inch for display and leaves the mark's label as it was.
                try
                {
                    return measurementUnits[label];
                }
                catch (KeyNotFoundException)
                {
                    return ImGearARTMeasurementUnit.Inch;
                }
            }
            set
            {
                // The label becomes just the abbreviation. The getter can only read it back if the
                // collection uses abbreviations as keys.
                mark.Label = value.Abbreviation;

                // Order matters: Resolution and Unit go in before Apply, and the aspect values are
                // read only after it. Without an image on the page, reading the resolution fails
                // before anything else is written except the label.
                MeasurementUnitConverter measurementUnitConverter = new MeasurementUnitConverter();

                measurementUnitConverter.Resolution = page.DIB.ImageResolution;
                measurementUnitConverter.Unit = value;

                measurementUnitConverter.Apply();

                // The mark's previous aspect values for both axes are replaced by the converter's
                // results.
                mark.AspectNumeratorX   = measurementUnitConverter.AspectNumeratorX;
                mark.AspectDenominatorX = measurementUnitConverter.AspectDenominatorX;
                mark.AspectNumeratorY   = measurementUnitConverter.AspectNumeratorY;
                mark.AspectDenominatorY = measurementUnitConverter.AspectDenominatorY;

                // One notification after the label and all four aspect values are updated.
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Precision is declared 0 to 10 and forwarded unchecked.
        /// </summary>
        [CategoryAttribute("Ruler")]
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
        /// Declared 0.1 to 300; the setter does not enforce it.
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
                // Tests just the Bold bit, ignoring every other style flag.
                return (mark.FontStyleART & ImGearARTFontStyles.Bold) == ImGearARTFontStyles.Bold;
            }
            set
            {
                // OR sets the bit and AND with its complement clears it: Bold|Underline with bold
                // cleared leaves Underline.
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
                // Same set and clear pattern as bold, for Italic.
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
                // Same set and clear pattern, for Underline.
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
