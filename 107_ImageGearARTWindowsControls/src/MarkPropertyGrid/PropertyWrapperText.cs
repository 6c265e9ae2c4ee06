/*
 * Adapts a text mark to a property grid, covering its border, general text settings, callout, pin
 * and font. The border, callout, callout line and pin are optional parts the mark may lack, so the
 * constructor keeps a local object for each. It takes that object from the mark when present and
 * otherwise builds one with defaults. Style edits always change the local object and reach the
 * mark only when the mark already has that part. The Visibility properties either attach the local
 * object or set the mark's part to null, so edits made while a part is hidden are kept for when it
 * is shown. Text and FileName depend on TextType and throw when used in the wrong mode.
 */
using System.ComponentModel;
using System.Windows.Media;
using ImageGear.Core;
using System.ComponentModel.Design;
using System;
using ImageGear.Display;

namespace ImageGear.ART.Windows.Controls.MarkPropertyGrid
{
    /// <summary>
    /// The border field comes from the base wrapper; pin, callout and calloutborder are this
    /// class's own held objects.
    /// </summary>
    internal sealed class PropertyWrapperText : ArtMarkPropertyWrapper
    {
        private ImGearARTText mark;

        /// <summary>
        /// Pin settings held even while the mark has no pin; PinVisibility decides whether the mark
        /// uses this object.
        /// </summary>
        private ImGearARTPin pin;

        /// <summary>
        /// Callout settings held even while the mark has no callout; CalloutVisible attaches or
        /// detaches it.
        /// </summary>
        private ImGearARTCallout callout;

        /// <summary>
        /// Line for the callout, held apart from callout so its settings survive hiding the callout
        /// or its line.
        /// </summary>
        private ImGearARTBorder calloutborder;

        /// <summary>
        /// A mark of another type makes the cast throw InvalidCastException. After the constructor
        /// returns, none of border, callout, pin or calloutborder is null, which lets the getters
        /// read them without checks.
        /// </summary>
        public PropertyWrapperText(ImGearARTMark mark, ImGearPage page)
        {
            this.page = page;
            untypedMark = mark;
            this.mark = (ImGearARTText)mark;

            MarkTypeName = "Text";

            border = this.mark.Border;

            // With no border on the mark, a solid black border of width 1 is built but not
            // attached; mark.Border stays null until BorderVisible is set to true.
            if (border == null)
            {
                border = new ImGearARTBorder(new ImGearRGBQuad(0, 0, 0), 1, ImGearARTPenStyle.Solid);
            }

            callout = this.mark.Callout;

            if (callout == null)
            {
                // The default callout is as wide as the mark and half again as tall: a 100 by 40
                // mark gives a 100 by 60 callout. Height*3 is computed before dividing by 2.
                callout = new ImGearARTCallout(ImGearARTCalloutType.Top, this.mark.Bounds.Width, this.mark.Bounds.Height * 3 / 2);
            }

            pin = this.mark.Pin;

            if (pin == null)
            {
                // Default pin at left top with a fixed colour. It is attached only when
                // PinVisibility turns on.
                pin = new ImGearARTPin(new ImGearRGBQuad(200, 200, 0), ImGearARTPinAlignment.LeftTop);
            }

            calloutborder = null;

            // The line can only be taken from a callout the mark already has. When there is none,
            // the newly built callout's line is not read, and a separate default line is made
            // below.
            if ((this.mark.Callout != null))
            {
                calloutborder = this.mark.Callout.Line;
            }

            // Also covers a callout that exists but has no line.
            if (calloutborder == null)
            {
                calloutborder = new ImGearARTBorder(new ImGearRGBQuad(0, 0, 0), 1, ImGearARTPenStyle.Solid);
            }
        }

        #region Border

        [DisplayName("Color")]
        [CategoryAttribute("Border")]
        public Color BorderColor
        {
            get
            {
                return ToWPFColor(border.Color);
            }
            // The held border is changed first and handed to the mark only if the mark shows a
            // border, so editing a hidden border does not make it visible.
            set
            {
                border.Color = ToImGearColor(value);
                if (mark.Border != null)
                {
                    mark.Border = border;
                }
                OnPropertyChanged();
            }
        }
        [DisplayName("Style")]
        [CategoryAttribute("Border")]
        public ImGearARTPenStyle BorderStyle
        {
            get
            {
                return border.Style;
            }
            set
            {
                border.Style = value;
                if (mark.Border != null)
                {
                    mark.Border = border;
                }
                OnPropertyChanged();
            }
        }
        [DisplayName("Width")]
        [CategoryAttribute("Border")]
        [MinMaxValue(0, 10)]
        public int BorderWidth
        {
            get
            {
                return border.Width;
            }
            set
            {
                border.Width = value;
                if (mark.Border != null)
                {
                    mark.Border = border;
                }
                OnPropertyChanged();
            }
        }
        [DisplayName("Visibility")]
        [CategoryAttribute("Border")]
        public bool BorderVisible
        {
            // Visibility is derived from whether the mark has a border; it is not stored
            // separately.
            get
            {
                return mark.Border != null;
            }
            set
            {
                // Hiding sets the mark's border to null while the held border keeps its settings.
                // Showing reattaches the held border, and showing when a border is already present
                // changes nothing.
                if (!value)
                {
                    mark.Border = null;
                }
                else if (mark.Border == null)
                {
                    mark.Border = border;
                }

                OnPropertyChanged();
            }
        }
        #endregion

        #region General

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
        /// <summary>
        /// Fill colour, converted both ways by inherited helpers.
        /// </summary>
        [DisplayName("Fill Color")]
        [CategoryAttribute("General")]
        public Color FillColor
        {
            get
            {
                return ToWPFColor(mark.FillColor);
            }
            set
            {
                mark.FillColor = ToImGearColor(value);
                OnPropertyChanged();
            }
        }
        [DisplayName("Text Color")]
        [CategoryAttribute("General")]
        public Color TextColor
        {
            get
            {
                return ToWPFColor(mark.TextColor);
            }
            set
            {
                mark.TextColor = ToImGearColor(value);
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// Opacity of the whole mark, declared 0 to 255; TextOpacity below is a separate value.
        /// </summary>
        [DisplayName("Opacity")]
        [CategoryAttribute("General")]
        [MinMaxValue(0, 255)]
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
        [DisplayName("Orientation")]
        [CategoryAttribute("General")]
        public ImGearOrientationModes Orientation
        {
            get
            {
                return mark.Orientation;
            }
            set
            {
                mark.Orientation = value;
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// The grid's Shading maps to the mark's BorderShading flag.
        /// </summary>
        [DisplayName("Shading")]
        [CategoryAttribute("General")]
        public bool Shading
        {
            get
            {
                return mark.BorderShading;
            }
            set
            {
                mark.BorderShading = value;
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// Text opacity, declared 0 to 255 and not checked here.
        /// </summary>
        [DisplayName("Text Opacity")]
        [CategoryAttribute("General")]
        [MinMaxValue(0, 255)]
        public int TextOpacity
        {
            get
            {
                return mark.TextOpacity;
            }
            set
            {
                mark.TextOpacity = value;
                OnPropertyChanged();
            }
        }
        [DisplayName("Type")]
        [CategoryAttribute("General")]
        public ImGearARTTextType TextType
        {
            get
            {
                return mark.TextType;
            }
            set
            {
                // Assigns and notifies only when the type actually changes, naming the property
                // explicitly; selecting the same type again does nothing.
                if (mark.TextType != value)
                {
                    mark.TextType = value;
                    OnPropertyChanged("TextType");
                }
            }
        }
        [DisplayName("Text")]
        [CategoryAttribute("General")]
        public string Text
        {
            get
            {
                // Readable only in Text mode, and then it returns ActualText rather than the raw
                // Text. The setter writes Text with no mode check.
                if (mark.TextType != ImGearARTTextType.Text)
                {
                    throw new NotImplementedException();
                }

                return mark.ActualText;
            }
            set
            {
                mark.Text = value;
                OnPropertyChanged();
            }
        }
        [DisplayName("File Name")]
        [CategoryAttribute("General")]
        [Editor("ImageGear.ART.Windows.Controls.MarkPropertyGrid.FileNameEditor")]
        public string FileName
        {
            get
            {
                if (mark.TextType == ImGearARTTextType.Text)
                {
                    throw new NotImplementedException();
                }

                return mark.Text;
            }
            set
            {
                if (mark.TextType == ImGearARTTextType.Text)
                {
                    throw new NotImplementedException();
                }

                mark.Text = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Horizontal alignment, passed straight to the mark.
        /// </summary>
        [DisplayName("Alignment, Horizontal")]
        [CategoryAttribute("General")]
        public ImGearAlignmentHModes AlignmentH
        {
            get
            {
                return mark.AlignmentH;
            }
            set
            {
                mark.AlignmentH = value;
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// Vertical alignment, passed straight to the mark.
        /// </summary>
        [DisplayName("Alignment, Vertical")]
        [CategoryAttribute("General")]
        public ImGearAlignmentVModes AlignmentV
        {
            get
            {
                return mark.AlignmentV;
            }
            set
            {
                mark.AlignmentV = value;
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// Trimming mode, stored on the mark unchanged.
        /// </summary>
        [DisplayName("Text Trimming")]
        [CategoryAttribute("General")]
        public ImGearARTTextTrimming TextTrimming
        {
            get
            {
                return mark.TextTrimming;
            }
            set
            {
                mark.TextTrimming = value;
                OnPropertyChanged();
            }
        }
        #endregion

        #region Callout

        [DisplayName("Type")]
        [CategoryAttribute("Callout")]
        public ImGearARTCalloutType CalloutType
        {
            get
            {
                return callout.Type;
            }
            set
            {
                // Same write-back rule as the border: edits to a hidden callout stay in the held
                // callout until it is shown.
                callout.Type = value;
                if (mark.Callout != null)
                {
                    mark.Callout = callout;
                }
                OnPropertyChanged();
            }
        }
        [CategoryAttribute("Callout")]
        [DisplayName("Visibility")]
        public bool CalloutVisible
        {
            get
            {
                return mark.Callout != null;
            }
            set
            {
                // Hiding sets the mark's callout to null and leaves calloutborder untouched.
                // Showing attaches the held callout as it stands.
                if (!value)
                {
                    if (mark.Callout != null)
                    {
                        mark.Callout = null;
                    }
                }
                else if (mark.Callout == null)
                {
                    mark.Callout = callout;
                }
                OnPropertyChanged();
            }
        }
        [CategoryAttribute("Callout")]
        [DisplayName("Border, Color")]
        public Color CalloutBorderColor
        {
            get
            {
                return ToWPFColor(calloutborder.Color);
            }
            set
            {
                calloutborder.Color = ToImGearColor(value);
                // Written back only when the mark has both a callout and a line; otherwise the
                // change waits in calloutborder.
                if ((mark.Callout != null) && (mark.Callout.Line != null))
                {
                    mark.Callout.Line = calloutborder;
                }
                OnPropertyChanged();
            }
        }
        [CategoryAttribute("Callout")]
        [DisplayName("Border, Style")]
        public ImGearARTPenStyle CalloutBorderStyle
        {
            get
            {
                return calloutborder.Style;
            }
            set
            {
                calloutborder.Style = value;
                // Same guard as the colour: a missing callout or line keeps the new style local.
                if ((mark.Callout != null) && (mark.Callout.Line != null))
                {
                    mark.Callout.Line = calloutborder;
                }
                OnPropertyChanged();
            }
        }
        [CategoryAttribute("Callout")]
        [DisplayName("Border, Width")]
        [MinMaxValue(0, 10)]
        public int CalloutBorderWidth
        {
            get
            {
                return calloutborder.Width;
            }
            set
            {
                calloutborder.Width = value;
                // Width is declared 0 to 10. It reaches the mark only when a callout line is
                // showing.
                if ((mark.Callout != null) && (mark.Callout.Line != null))
                {
                    mark.Callout.Line = calloutborder;
                }
                OnPropertyChanged();
            }
        }
        [DisplayName("Border, Visibility")]
        [CategoryAttribute("Callout")]
        public bool CalloutBorderVisible
        {
            get
            {
                // True only when both the callout and its line exist, so a hidden callout always
                // reads as having no line.
                return (mark.Callout != null) && (mark.Callout.Line != null);
            }
            set
            {
                // Hiding clears the line only if there is a callout. Showing works only when a
                // callout is present without a line, so turning the line on while the callout is
                // hidden does nothing.
                if (!value)
                {
                    if (mark.Callout != null)
                    {
                        mark.Callout.Line = null;
                    }
                }
                else if ((mark.Callout != null) && (mark.Callout.Line == null))
                {
                    mark.Callout.Line = calloutborder;
                }
                OnPropertyChanged();
            }
        }

        #endregion

        #region Pin

        // The readable names in their order, mapped by name onto the ART values.
        static readonly ImGearARTPinAlignment[] pinAlignments = { ImGearARTPinAlignment.LEFT_TOP, ImGearARTPinAlignment.LEFT_BOTTOM, ImGearARTPinAlignment.RIGHT_TOP, ImGearARTPinAlignment.RIGHT_BOTTON };

        /// <summary>
        /// The readable enum value is a position in pinAlignments: an alignment equal to the third
        /// element reads as 2. IndexOf returns -1 for an alignment not in the array, and that -1 is
        /// cast as is.
        /// </summary>
        [CategoryAttribute("Pin")]
        [DisplayName("Alignment")]
        public ReadableImGearARTPinAlignment PinAlignment
        {
            get
            {
                return (ReadableImGearARTPinAlignment)Array.IndexOf(pinAlignments, pin.Alignment);
            }
            set
            {
                // The value indexes the four-entry array, so anything outside 0 to 3 throws
                // IndexOutOfRangeException. The mark receives the pin only if it already shows
                // one.
                pin.Alignment = pinAlignments[(int)value];
                if (mark.Pin != null)
                {
                    mark.Pin = pin;
                }
                OnPropertyChanged();
            }
        }
        [DisplayName("Visibility")]
        [CategoryAttribute("Pin")]
        public bool PinVisibility
        {
            get
            {
                return mark.Pin != null;
            }
            set
            {
                // Hiding sets the mark's pin to null and keeps the held pin. Showing attaches the
                // held pin only when the mark has none.
                if (!value)
                {
                    if (mark.Pin != null)
                    {
                        mark.Pin = null;
                    }
                }
                else if (mark.Pin == null)
                {
                    mark.Pin = pin;
                }
                OnPropertyChanged();
            }
        }

        #endregion

        #region Font

        [DisplayName("Name")]
        [CategoryAttribute("Font")]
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
        /// Declared 0.1 to 300 for the grid; not enforced in the setter.
        /// </summary>
        [DisplayName("Size")]
        [CategoryAttribute("Font")]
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
        [DisplayName("Style, Bold")]
        [CategoryAttribute("Font")]
        public bool StyleBoldFont
        {
            get
            {
                // Tests only the Bold bit, ignoring other style flags.
                return (mark.FontStyleART & ImGearARTFontStyles.Bold) == ImGearARTFontStyles.Bold;
            }
            set
            {
                // OR sets and AND with the complement clears, keeping other bits: Bold|Italic with
                // bold cleared becomes Italic.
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
        [DisplayName("Style, Italic")]
        [CategoryAttribute("Font")]
        public bool StyleItalicFont
        {
            get
            {
                // Single-bit test for Italic.
                return (mark.FontStyleART & ImGearARTFontStyles.Italic) == ImGearARTFontStyles.Italic;
            }
            set
            {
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
        [DisplayName("Style, Underline")]
        [CategoryAttribute("Font")]
        public bool StyleUnderlineFont
        {
            get
            {
                return (mark.FontStyleART & ImGearARTFontStyles.Underline) == ImGearARTFontStyles.Underline;
            }
            set
            {
                // Same set and clear pattern, for Underline only.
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

    }
}
