/*
 * Adapts a polyline ruler mark to a property grid. Each public property reads from the wrapped
 * mark; on write it stores the value on the mark and then calls the inherited OnPropertyChanged.
 * The Category, DisplayName and MinMaxValue attributes group, label and declare ranges for the
 * grid, but the setters pass values on without checking them. The measurement unit is the only
 * derived property: it is kept as the mark's label text. Choosing a unit also recomputes the
 * mark's four aspect values from the page's image resolution, so the page given to the constructor
 * must carry an image.
 */
using System.Windows.Media;
using System.ComponentModel;
using System.Collections.Generic;
using ImageGear.Core;
using System.ComponentModel.Design;
using System;
using ImageGear.Display;

namespace ImageGear.ART.Windows.Controls.MarkPropertyGrid
{
    internal sealed class PropertyWrapperPolyRuler : ArtMarkPropertyWrapper
    {
        /// <summary>
        /// Typed view of the same object the base wrapper holds in untypedMark, so ruler members
        /// are reached without a cast on every access.
        /// </summary>
        private ImGearARTPolyRuler mark;

        /// <summary>
        /// Maps a unit label string to a measurement unit. Only the MeasurementUnits getter reads
        /// it.
        /// </summary>
        private MeasurementUnitCollection measurementUnits;

        /// <summary>
        /// The cast makes any mark that is not a polyline ruler throw InvalidCastException here.
        /// The page is kept for its image resolution, which the MeasurementUnits setter reads.
        /// </summary>
        public PropertyWrapperPolyRuler(ImGearARTMark mark, ImGearPage page)
        {
            this.mark = (ImGearARTPolyRuler)mark;
            this.untypedMark = mark;

            MarkTypeName = "Polyline Ruler";

            this.page = page;

            measurementUnits = new MeasurementUnitCollection();
        }


        #region General

        /// <summary>
        /// The attribute offers 0 to 255 to the grid, but the setter passes any int to the mark
        /// unchanged.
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
        /// The mark's colour and the WPF Color the grid edits are converted both ways by helpers
        /// inherited from the base wrapper.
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
        /// Pen width, declared 0 to 10 for the grid and not checked in the setter.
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

        #region Ruler

        /// <summary>
        /// Start and end line lengths are independent, each declared 0 to 100 and passed through
        /// unchecked.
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
                // Every occurrence of the text "%d " is removed before the lookup, so a label of
                // "%d in" is looked up as "in".
                string label = mark.Label;
                
                label = label.Replace("%d ", "");
                // An unknown label makes the collection indexer throw KeyNotFoundException. It is
                // caught so the grid shows Inch instead of failing, and the mark's label is not
                // changed by this fallback.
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
                // Only the unit's abbreviation is stored as the label, with no "%d " prefix. The
                // getter reads it back through the collection, so a round trip works only while
                // the collection is keyed by those abbreviations.
                mark.Label = value.Abbreviation;

                // A new converter is built for each edit. Resolution and Unit must both be set
                // before Apply, because the aspect values copied below are read from the converter
                // afterwards. page.DIB must exist, or reading the resolution fails.
                MeasurementUnitConverter measurementUnitConverter = new MeasurementUnitConverter();

                measurementUnitConverter.Resolution = page.DIB.ImageResolution;
                measurementUnitConverter.Unit = value;

                measurementUnitConverter.Apply();

                // The numerator and denominator for both axes are copied from the converter,
                // replacing whatever aspect values the mark had before.
                mark.AspectNumeratorX   = measurementUnitConverter.AspectNumeratorX;
                mark.AspectDenominatorX = measurementUnitConverter.AspectDenominatorX;
                mark.AspectNumeratorY   = measurementUnitConverter.AspectNumeratorY;
                mark.AspectDenominatorY = measurementUnitConverter.AspectDenominatorY;

                // The single notification comes after the label and all four aspect values have
                // been written.
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Precision is declared 0 to 10 for the grid and handed to the mark as is.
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
        /// The declared range starts at 0.1, so the grid does not offer a zero size; the setter
        /// itself does not check.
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
                // Only the Bold bit of the style flags is tested, so other set styles do not
                // affect the result.
                return (mark.FontStyleART & ImGearARTFontStyles.Bold) == ImGearARTFontStyles.Bold;
            }
            set
            {
                // Setting ORs the bit in and clearing ANDs with its complement, so other styles
                // are kept: Bold|Italic with bold cleared becomes Italic.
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
                // Same single-bit test as bold, applied to Italic.
                return (mark.FontStyleART & ImGearARTFontStyles.Italic) == ImGearARTFontStyles.Italic;
            }
            set
            {
                // Same set and clear pattern as bold, for the Italic bit only.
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
                // Same set and clear pattern, for the Underline bit only.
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
