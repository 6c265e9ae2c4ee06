/*
 * Exposes annotation marks (text, popup text, curve and point) to a property grid as flat,
 * categorized properties, plus a text box that can block clipboard use. Each wrapper's constructor
 * stores the resolution and the untyped mark in base fields and casts the mark to its concrete
 * type. Every property getter reads straight from the mark, and every setter writes to it and then
 * calls OnPropertyChanged. Optional parts of a mark (border, callout, callout line, pin) are
 * backed by a local object that is either the mark's own part or a default, so edits survive while
 * the part is hidden and a visibility toggle attaches or detaches that object.
 */
using ArtMarks = ImageGear.ART;
using ImageGear.Windows.Controls;
using System.ComponentModel;
using System;

namespace ImageGear.Windows.Controls.MarkPropertyGrid
{
    #region PropertyWrapperText

    /// <summary>
    /// Wraps a text mark, which is the richest case here: besides plain fields it manages four
    /// optional parts (border, callout, callout line and pin), each shadowed by a field so that its
    /// settings can be edited even while the mark does not show it.
    /// </summary>
    internal sealed class PropertyWrapperText : ArtMarkPropertyWrapper
    {
        /// <summary>
        /// Typed view of the same mark the base class holds as untypedMark; every property below
        /// goes through this field.
        /// </summary>
        ArtMarks.ImGearARTText mark;
        /// <summary>
        /// Pin settings kept while the pin may be detached; PinVisibility attaches or removes this
        /// object.
        /// </summary>
        ArtMarks.ImGearARTPin pin;
        /// <summary>
        /// Callout settings kept while the callout may be detached; CalloutVisible attaches or
        /// removes this object.
        /// </summary>
        ArtMarks.ImGearARTCallout callout;
        /// <summary>
        /// Line of the callout, kept separately because it can be hidden independently of the
        /// callout and exists even when the mark has no callout.
        /// </summary>
        ArtMarks.ImGearARTBorder calloutborder;

        /// <summary>
        /// Fills every shadow field before any property is read, so getters like BorderColor or
        /// PinColor never see a null part even on a mark that has none.
        /// </summary>
        public PropertyWrapperText(ArtMarks.ImGearARTMark mark, Core.IImGearResolution res)
        {
            this.resolution = res;
            this.untypedMark = mark;

            resolution = res;
            untypedMark = mark;

            // The direct cast throws InvalidCastException if the caller passes a mark that is not
            // an ImGearARTText, so the factory choosing this wrapper must match it to the mark
            // type.
            this.mark = (ArtMarks.ImGearARTText)mark;
            MarkTypeName = Strings.ART001;

            // Starts from the mark's own border; if it has one, edits below act on that object,
            // otherwise a default is built that the mark only receives once BorderVisible is set
            // to true.
            this.border = this.mark.Border;

            if (border == null)
            {
                // Default border is solid with width 1; building it does not attach it to the
                // mark.
                border = new ArtMarks.ImGearARTBorder(new Core.ImGearRGBQuad(0, 0, 0), 1, ArtMarks.ImGearARTPenStyle.Solid);
            }

            this.callout = this.mark.Callout;

            if (callout == null)
            {
                // Default callout is sized from the mark's bounds: width equals the box width and
                // height is one and a half times the box height, so a 200 by 80 box gets a 200 by
                // 120 callout. It stays detached until CalloutVisible is set.
                callout = new ArtMarks.ImGearARTCallout(ArtMarks.ImGearARTCalloutType.Left, this.mark.Bounds.Width, this.mark.Bounds.Height * 3 / 2);
            }

            this.pin = this.mark.Pin;

            if (pin == null)
            {
                // Default pin with TopLeft alignment; like the other defaults it is only held
                // locally until PinVisibility is turned on.
                pin = new ArtMarks.ImGearARTPin(new Core.ImGearRGBQuad(200, 200, 0), ArtMarks.ImGearARTPinAlignment.TopLeft);
            }

            // The callout line is taken only from a callout the mark really has; a default callout
            // built above carries no line of its own here.
            this.calloutborder = null;

            if (this.mark.Callout != null)
            {
                this.calloutborder = this.mark.Callout.Line;
            }

            if (calloutborder == null)
            {
                // Fallback solid width-1 line used when the mark has no callout or its callout has
                // no line.
                calloutborder = new ArtMarks.ImGearARTBorder(new Core.ImGearRGBQuad(0, 0, 0), 1, ArtMarks.ImGearARTPenStyle.Solid);
            }
        }

        /// <summary>
        /// Edits the shadow border and pushes it to the mark only while a border is shown; while
        /// hidden, the new color waits in the local object and appears when BorderVisible becomes
        /// true. BorderStyle and BorderWidth below follow the same pattern.
        /// </summary>
        [Category("Border")]
        [DisplayName("Color")]
        public System.Windows.Media.Color BorderColor
        {
            get { return ToWPFColor(border.Color); }
            set
            {
                // ToImGearColor's result is cast to the ImageGear color interface expected by the
                // border.
                border.Color = (Core.IImGearRGBQuad)ToImGearColor(value);
                if (mark.Border != null)
                    mark.Border = border;
                OnPropertyChanged();
            }
        }

        [Category("Border")]
        [DisplayName("Style")]
        public ArtMarks.ImGearARTPenStyle BorderStyle
        {
            get { return border.Style; }
            set
            {
                border.Style = value;
                if (mark.Border != null)
                    mark.Border = border;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// The 0 to 10 range is only declared by the attribute; the setter itself passes any
        /// integer through unchecked.
        /// </summary>
        [Category("Border")]
        [DisplayName("Width")]
        [MinMaxValue(0, 10)]
        public int BorderWidth
        {
            get { return border.Width; }
            set
            {
                border.Width = value;
                if (mark.Border != null)
                    mark.Border = border;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Visibility is not a flag on the mark but the presence of its Border: false detaches it,
        /// true attaches the shadow border only if none is attached, so an existing border is never
        /// replaced.
        /// </summary>
        [Category("Border")]
        [DisplayName("Visibility")]
        public bool BorderVisible
        {
            get { return (mark.Border != null); }
            set
            {
                if (value == false)
                    mark.Border = null;
                else if (mark.Border == null)
                    mark.Border = border;
                OnPropertyChanged();
            }
        }

        [Category("General")]
        [DisplayName("Visibility")]
        public bool Visibility { get { return mark.Visible; } set { mark.Visible = value; OnPropertyChanged(); } }

        [Category("General")]
        [DisplayName("Fill Color")]
        public System.Windows.Media.Color FillColor
        {
            get
            {
                return ToWPFColor(mark.FillColor);
            }
            set

            {
                mark.FillColor = (Core.IImGearRGBQuad)ToImGearColor(value);
                OnPropertyChanged();
            }
        }

        [Category("General")]
        [DisplayName("Text Color")]
        public System.Windows.Media.Color TextColor
        {
            get
            {
                return ToWPFColor(mark.TextColor);
            }
            set

            {
                mark.TextColor = (Core.IImGearRGBQuad)ToImGearColor(value);
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Opacity is declared as 0 to 255 by the attribute; the setter forwards the value without
        /// clamping.
        /// </summary>
        [Category("General")]
        [DisplayName("Opacity")]
        [MinMaxValue(0, 255)]
        public int Opacity { get { return mark.Opacity; } set { mark.Opacity = value; OnPropertyChanged(); } }

        [Category("General")]
        [DisplayName("Orientation")]
        public Core.ImGearOrientationModes Orientation { get { return mark.Orientation; } set { mark.Orientation = value; OnPropertyChanged(); } }

        [Category("General")]
        [DisplayName("Shading")]
        public bool Shading { get { return mark.BorderShading; } set { mark.BorderShading = value; OnPropertyChanged(); } }

        [Category("General")]
        [DisplayName("Text Opacity")]
        [MinMaxValue(0, 255)]
        public int TextOpacity { get { return mark.TextOpacity; } set { mark.TextOpacity = value; OnPropertyChanged(); } }
        /// <summary>
        /// Changing the type switches the mark between plain text and a file-based source, which
        /// decides whether Text or FileName is the readable property. Nothing is raised when the
        /// value is unchanged.
        /// </summary>
        [Category("General")]
        [DisplayName("Type")]
        public ArtMarks.ImGearARTTextType TextType
        {
            get { return mark.TextType; }
            set
            {
                if (mark.TextType != value)
                {
                    mark.TextType = value;
                    // Raises the change with a fixed name from Strings rather than the default
                    // call, so listeners are told about a specific property instead of TextType
                    // itself.
                    OnPropertyChanged(Strings.ART021);
                }
            }
        }
        /// <summary>
        /// Text and FileName split on TextType: this getter throws NotImplementedException unless
        /// the type is Text, while FileName throws exactly when it is Text, so for any type one of
        /// the two reads and the other throws.
        /// </summary>
        [Category("General")]
        [DisplayName("Text")]
        public string Text
        {
            get
            {
                if (mark.TextType != ArtMarks.ImGearARTTextType.Text)
                    throw new NotImplementedException();
                // Returns ActualText for reading while the setter writes Text, so what is read
                // back may differ from what was last written.
                return mark.ActualText;
            }
            set
            {
                // The setter does not check TextType, unlike FileName's setter, so assigning here
                // on a file-type mark overwrites the stored file name.
                mark.Text = value;
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// Shares the mark's Text field with the Text property; here it holds a file name and is
        /// edited through the FileNameEditor named in the attribute.
        /// </summary>
        [Category("General")]
        [DisplayName("File Name")]
        [Editor("ImageGear.Windows.Controls.MarkPropertyGrid.FileNameEditor")]
        public string FileName
        {
            get
            {
                if (mark.TextType == ArtMarks.ImGearARTTextType.Text)
                    throw new NotImplementedException();
                return mark.Text;
            }
            set
            {
                // Writing a file name is refused with NotImplementedException while the mark is
                // plain text, so a caller must set TextType first.
                if (mark.TextType == ArtMarks.ImGearARTTextType.Text)
                    throw new NotImplementedException();
                mark.Text = value;
                OnPropertyChanged();
            }
        }
        [Category("General")]
        [DisplayName("Auto Size")]
        public bool AutoSize { get { return mark.AutoSize; } set { mark.AutoSize = value; OnPropertyChanged(); } }
        /// <summary>
        /// Reads only the left padding, but writes a new ImGearARTThickness built from the single
        /// value, so a mark with unequal sides shows its left value and loses the other sides on
        /// the first edit.
        /// </summary>
        [Category("General")]
        [DisplayName("Padding")]
        [MinMaxValue(0, 100)]
        public int Padding { get { return mark.Padding.Left; } set { mark.Padding = new ImageGear.ART.ImGearARTThickness(value); OnPropertyChanged(); } }
        [Category("General")]
        [DisplayName("Alignment, Horizontal")]
        public Display.ImGearAlignmentHModes AlignmentH { get { return mark.AlignmentH; } set { mark.AlignmentH = value; OnPropertyChanged(); } }
        [Category("General")]
        [DisplayName("Alignment, Vertical")]
        public Display.ImGearAlignmentVModes AlignmentV { get { return mark.AlignmentV; } set { mark.AlignmentV = value; OnPropertyChanged(); } }
        [Category("General")]
        [DisplayName("Text Trimming")]
        public ArtMarks.ImGearARTTextTrimming TextTrimming { get { return mark.TextTrimming; } set { mark.TextTrimming = value; OnPropertyChanged(); } }
        /// <summary>
        /// Changes the shadow callout's type and hands it back to the mark only while a callout is
        /// attached; otherwise the type is kept for the next time the callout is shown.
        /// </summary>
        [Category("Callout")]
        [DisplayName("Type")]
        public ArtMarks.ImGearARTCalloutType CalloutType { get { return callout.Type; } set { callout.Type = value; if (mark.Callout != null) mark.Callout = callout; OnPropertyChanged(); } }
        /// <summary>
        /// Presence of a callout on the mark is the visibility; true attaches the shadow callout
        /// only if none exists, false removes whatever is attached.
        /// </summary>
        [Category("Callout")]
        [DisplayName("Visibility")]
        public bool CalloutVisible
        {
            get { return (mark.Callout != null); }
            set
            {
                if (value == false)
                {
                    if (mark.Callout != null)
                        mark.Callout = null;
                }
                else if (mark.Callout == null)
                    mark.Callout = callout;
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// Pushes the shadow line to the mark only when the mark has a callout and that callout
        /// already shows a line; in every other case the edit is stored locally. Style and width
        /// below use the same two checks.
        /// </summary>
        [Category("Callout")]
        [DisplayName("Border, Color")]
        public System.Windows.Media.Color CalloutBorderColor
        {
            get { return ToWPFColor(calloutborder.Color); }
            set
            {
                calloutborder.Color = (Core.IImGearRGBQuad)ToImGearColor(value);
                if (mark.Callout != null)
                {
                    if (mark.Callout.Line != null)
                        mark.Callout.Line = calloutborder;
                }
                OnPropertyChanged();
            }
        }

        [Category("Callout")]
        [DisplayName("Border, Style")]
        public ArtMarks.ImGearARTPenStyle CalloutBorderStyle
        {
            get { return calloutborder.Style; }
            set
            {
                calloutborder.Style = value;
                if (mark.Callout != null)
                {
                    if (mark.Callout.Line != null)
                        mark.Callout.Line = calloutborder;
                }
                OnPropertyChanged();
            }
        }
        [Category("Callout")]
        [DisplayName("Border, Width")]
        [MinMaxValue(0, 10)]
        public int CalloutBorderWidth
        {
            get { return calloutborder.Width; }
            set
            {
                calloutborder.Width = value;
                if (mark.Callout != null)
                {
                    if (mark.Callout.Line != null)
                        mark.Callout.Line = calloutborder;
                }
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// Reports false whenever the mark has no callout, because a line cannot show without one.
        /// </summary>
        [Category("Callout")]
        [DisplayName("Border, Visibility")]
        public bool CalloutBorderVisible
        {
            get
            {
                if (mark.Callout != null)
                    return (mark.Callout.Line != null);
                return false;
            }
            set
            {
                // Hiding clears the line of the attached callout; with no callout there is nothing
                // to hide, so the call only raises the change.
                if (value == false)
                {
                    if (mark.Callout != null)
                        mark.Callout.Line = null;
                }
                else
                {
                    // Showing attaches the shadow line only to a callout the mark already has; if
                    // the callout is hidden, setting this to true changes nothing on the mark.
                    if (mark.Callout != null)
                    {
                        if (mark.Callout.Line == null)
                            mark.Callout.Line = calloutborder;
                    }
                }
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// Maps between the pin's alignment value and a display enum by position in the
        /// PinAlignments array: the getter casts the array index of the current alignment, and the
        /// setter uses the enum value as an index. The enum order must match the array order; an
        /// alignment missing from the array makes IndexOf return -1, and an out-of-range enum value
        /// makes the setter throw.
        /// </summary>
        [Category("Pin")]
        [DisplayName("Alignment")]
        public ArtMarkPropertyWrapper.ReadableImGearARTPinAlignment PinAlignment { get { return (ArtMarkPropertyWrapper.ReadableImGearARTPinAlignment)System.Array.IndexOf(PinAlignments, pin.Alignment); } set { pin.Alignment = PinAlignments[(int)value]; if (mark.Pin != null) mark.Pin = pin; OnPropertyChanged(); } }
        /// <summary>
        /// Same deferred-write pattern as the border: the shadow pin is reassigned to the mark only
        /// while a pin is attached.
        /// </summary>
        [Category("Pin")]
        [DisplayName("Color")]
        public System.Windows.Media.Color PinColor
        {
            get { return ToWPFColor(pin.Color); }
            set
            {
                pin.Color = (Core.IImGearRGBQuad)ToImGearColor(value);
                if (mark.Pin != null)
                    mark.Pin = pin;
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// Pin presence doubles as visibility; true attaches the shadow pin only when none is
        /// present, false removes the attached one.
        /// </summary>
        [Category("Pin")]
        [DisplayName("Visibility")]
        public bool PinVisibility
        {
            get { return (mark.Pin != null); }
            set
            {
                if (value == false)
                {
                    if (mark.Pin != null)
                        mark.Pin = null;
                }
                else if (mark.Pin == null)
                    mark.Pin = pin;
                OnPropertyChanged();
            }
        }
        [Category("Font")]
        [DisplayName("Name")]
        public string FontName { get { return mark.FontName; } set { mark.FontName = value; OnPropertyChanged(); } }
        /// <summary>
        /// The declared range starts at 0.1 rather than 0; the setter forwards any float unchecked.
        /// </summary>
        [Category("Font")]
        [DisplayName("Size")]
        [MinMaxValue(0.1, 300)]
        public float FontSize { get { return mark.FontSize; } set { mark.FontSize = value; OnPropertyChanged(); } }
        /// <summary>
        /// Each font style property reads or flips a single bit of the FontStyleART flags, leaving
        /// the others alone.
        /// </summary>
        [Category("Font")]
        [DisplayName("Style, Bold")]
        public bool StyleBoldFont
        {
            get { return (mark.FontStyleART & ImageGear.ART.ImGearARTFontStyles.Bold) == ImageGear.ART.ImGearARTFontStyles.Bold; }
            set
            {
                // Setting ORs the Bold bit in and clearing ANDs with its complement, so a mark
                // with Bold and Italic keeps Italic when Bold is switched off.
                if (value == true) mark.FontStyleART |= ImageGear.ART.ImGearARTFontStyles.Bold;
                else mark.FontStyleART &= ~ImageGear.ART.ImGearARTFontStyles.Bold;
                OnPropertyChanged();
            }
        }
        [Category("Font")]
        [DisplayName("Style, Italic")]
        public bool StyleItalicFont
        {
            get { return (mark.FontStyleART & ImageGear.ART.ImGearARTFontStyles.Italic) == ImageGear.ART.ImGearARTFontStyles.Italic; }
            set
            {
                if (value == true) mark.FontStyleART |= ImageGear.ART.ImGearARTFontStyles.Italic;
                else mark.FontStyleART &= ~ImageGear.ART.ImGearARTFontStyles.Italic;
                OnPropertyChanged();
            }
        }
        [Category("Font")]
        [DisplayName("Style, Underline")]
        public bool StyleUnderlineFont
        {
            get { return (mark.FontStyleART & ImageGear.ART.ImGearARTFontStyles.Underline) == ImageGear.ART.ImGearARTFontStyles.Underline; }
            set
            {
                if (value == true) mark.FontStyleART |= ImageGear.ART.ImGearARTFontStyles.Underline;
                else mark.FontStyleART &= ~ImageGear.ART.ImGearARTFontStyles.Underline;
                OnPropertyChanged();
            }
        }
    }
    #endregion PropertyWrapperText

    #region PropertyWrapperPopupText

    /// <summary>
    /// Wraps a popup text mark with the same border and text handling as PropertyWrapperText but
    /// without callout, pin or shading properties, so only the border needs a shadow object.
    /// </summary>
    internal sealed class PropertyWrapperPopupText : ArtMarkPropertyWrapper
    {
        ArtMarks.ImGearARTPopupText mark;

        public PropertyWrapperPopupText(ArtMarks.ImGearARTMark mark, Core.IImGearResolution res)
        {
            this.resolution = res;
            this.untypedMark = mark;

            resolution = res;
            untypedMark = mark;

            // The cast throws InvalidCastException unless the mark is an ImGearARTPopupText.
            this.mark = (ArtMarks.ImGearARTPopupText)mark;
            MarkTypeName = Strings.ART001;

            // Uses the mark's own border when present, else a solid width-1 default that is
            // attached only through BorderVisible.
            this.border = this.mark.Border;

            if (border == null)
            {
                border = new ArtMarks.ImGearARTBorder(new Core.ImGearRGBQuad(0, 0, 0), 1, ArtMarks.ImGearARTPenStyle.Solid);
            }
        }

        /// <summary>
        /// The edited border reaches the mark only while one is attached; hidden edits wait in the
        /// shadow object.
        /// </summary>
        [Category("Border")]
        [DisplayName("Color")]
        public System.Windows.Media.Color BorderColor
        {
            get { return ToWPFColor(border.Color); }
            set
            {
                border.Color = (Core.IImGearRGBQuad)ToImGearColor(value);
                if (mark.Border != null)
                    mark.Border = border;
                OnPropertyChanged();
            }
        }

        [Category("Border")]
        [DisplayName("Style")]
        public ArtMarks.ImGearARTPenStyle BorderStyle
        {
            get { return border.Style; }
            set
            {
                border.Style = value;
                if (mark.Border != null)
                    mark.Border = border;
                OnPropertyChanged();
            }
        }

        [Category("Border")]
        [DisplayName("Width")]
        [MinMaxValue(0, 10)]
        public int BorderWidth
        {
            get { return border.Width; }
            set
            {
                border.Width = value;
                if (mark.Border != null)
                    mark.Border = border;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Border presence is the visibility; true never replaces an existing border, false always
        /// detaches it.
        /// </summary>
        [Category("Border")]
        [DisplayName("Visibility")]
        public bool BorderVisible
        {
            get { return (mark.Border != null); }
            set
            {
                if (value == false)
                    mark.Border = null;
                else if (mark.Border == null)
                    mark.Border = border;
                OnPropertyChanged();
            }
        }

        [Category("General")]
        [DisplayName("Visibility")]
        public bool Visibility { get { return mark.Visible; } set { mark.Visible = value; OnPropertyChanged(); } }

        [Category("General")]
        [DisplayName("Fill Color")]
        public System.Windows.Media.Color FillColor
        {
            get
            {
                return ToWPFColor(mark.FillColor);
            }
            set

            {
                mark.FillColor = (Core.IImGearRGBQuad)ToImGearColor(value);
                OnPropertyChanged();
            }
        }

        [Category("General")]
        [DisplayName("Text Color")]
        public System.Windows.Media.Color TextColor
        {
            get
            {
                return ToWPFColor(mark.TextColor);
            }
            set

            {
                mark.TextColor = (Core.IImGearRGBQuad)ToImGearColor(value);
                OnPropertyChanged();
            }
        }

        [Category("General")]
        [DisplayName("Opacity")]
        [MinMaxValue(0, 255)]
        public int Opacity { get { return mark.Opacity; } set { mark.Opacity = value; OnPropertyChanged(); } }

        [Category("General")]
        [DisplayName("Orientation")]
        public Core.ImGearOrientationModes Orientation { get { return mark.Orientation; } set { mark.Orientation = value; OnPropertyChanged(); } }

        [Category("General")]
        [DisplayName("Text Opacity")]
        [MinMaxValue(0, 255)]
        public int TextOpacity { get { return mark.TextOpacity; } set { mark.TextOpacity = value; OnPropertyChanged(); } }

        /// <summary>
        /// Switches which of Text and FileName can be read; no notification is raised when the
        /// value does not change.
        /// </summary>
        [Category("General")]
        [DisplayName("Type")]
        public ArtMarks.ImGearARTTextType TextType
        {
            get { return mark.TextType; }
            set
            {
                if (mark.TextType != value)
                {
                    mark.TextType = value;
                    OnPropertyChanged(Strings.ART021);
                }
            }
        }
        /// <summary>
        /// Readable only for plain-text marks; the getter throws NotImplementedException for any
        /// other TextType, and the setter writes Text without that check.
        /// </summary>
        [Category("General")]
        [DisplayName("Text")]
        public string Text
        {
            get
            {
                if (mark.TextType != ArtMarks.ImGearARTTextType.Text)
                    throw new NotImplementedException();
                return mark.ActualText;
            }
            set
            {
                mark.Text = value;
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// Mirror of Text for file-based marks: both accessors throw while TextType is Text.
        /// </summary>
        [Category("General")]
        [DisplayName("File Name")]
        [Editor("ImageGear.Windows.Controls.MarkPropertyGrid.FileNameEditor")]
        public string FileName
        {
            get
            {
                if (mark.TextType == ArtMarks.ImGearARTTextType.Text)
                    throw new NotImplementedException();
                return mark.Text;
            }
            set
            {
                if (mark.TextType == ArtMarks.ImGearARTTextType.Text)
                    throw new NotImplementedException();
                mark.Text = value;
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// Shows only the left padding and replaces the whole padding with a thickness built from
        /// one number on every write.
        /// </summary>
        [Category("General")]
        [DisplayName("Padding")]
        [MinMaxValue(0, 100)]
        public int Padding { get { return mark.Padding.Left; } set { mark.Padding = new ImageGear.ART.ImGearARTThickness(value); OnPropertyChanged(); } }
        [Category("General")]
        [DisplayName("Auto Size")]
        public bool AutoSize { get { return mark.AutoSize; } set { mark.AutoSize = value; OnPropertyChanged(); } }
        [Category("General")]
        [DisplayName("Alignment, Horizontal")]
        public Display.ImGearAlignmentHModes AlignmentH { get { return mark.AlignmentH; } set { mark.AlignmentH = value; OnPropertyChanged(); } }
        [Category("General")]
        [DisplayName("Alignment, Vertical")]
        public Display.ImGearAlignmentVModes AlignmentV { get { return mark.AlignmentV; } set { mark.AlignmentV = value; OnPropertyChanged(); } }
        [Category("General")]
        [DisplayName("Text Trimming")]
        public ArtMarks.ImGearARTTextTrimming TextTrimming { get { return mark.TextTrimming; } set { mark.TextTrimming = value; OnPropertyChanged(); } }
        [Category("Font")]
        [DisplayName("Name")]
        public string FontName { get { return mark.FontName; } set { mark.FontName = value; OnPropertyChanged(); } }
        [Category("Font")]
        [DisplayName("Size")]
        [MinMaxValue(0.1, 300)]
        public float FontSize { get { return mark.FontSize; } set { mark.FontSize = value; OnPropertyChanged(); } }
        /// <summary>
        /// Font style properties toggle one flag bit each, as in the text wrapper.
        /// </summary>
        [Category("Font")]
        [DisplayName("Style, Bold")]
        public bool StyleBoldFont
        {
            get { return (mark.FontStyleART & ImageGear.ART.ImGearARTFontStyles.Bold) == ImageGear.ART.ImGearARTFontStyles.Bold; }
            set
            {
                if (value == true) mark.FontStyleART |= ImageGear.ART.ImGearARTFontStyles.Bold;
                else mark.FontStyleART &= ~ImageGear.ART.ImGearARTFontStyles.Bold;
                OnPropertyChanged();
            }
        }
        [Category("Font")]
        [DisplayName("Style, Italic")]
        public bool StyleItalicFont
        {
            get { return (mark.FontStyleART & ImageGear.ART.ImGearARTFontStyles.Italic) == ImageGear.ART.ImGearARTFontStyles.Italic; }
            set
            {
                if (value == true) mark.FontStyleART |= ImageGear.ART.ImGearARTFontStyles.Italic;
                else mark.FontStyleART &= ~ImageGear.ART.ImGearARTFontStyles.Italic;
                OnPropertyChanged();
            }
        }
        [Category("Font")]
        [DisplayName("Style, Underline")]
        public bool StyleUnderlineFont
        {
            get { return (mark.FontStyleART & ImageGear.ART.ImGearARTFontStyles.Underline) == ImageGear.ART.ImGearARTFontStyles.Underline; }
            set
            {
                if (value == true) mark.FontStyleART |= ImageGear.ART.ImGearARTFontStyles.Underline;
                else mark.FontStyleART &= ~ImageGear.ART.ImGearARTFontStyles.Underline;
                OnPropertyChanged();
            }
        }
    }
    #endregion PropertyWrapperPopupText

    #region PropertyWrapperCurve

    /// <summary>
    /// Wraps a curve mark; it has no optional parts, so every property forwards straight to the
    /// mark with no shadow objects.
    /// </summary>
    internal sealed class PropertyWrapperCurve : ArtMarkPropertyWrapper
    {
        ArtMarks.ImGearARTCurve mark;

        public PropertyWrapperCurve(ArtMarks.ImGearARTMark mark, Core.IImGearResolution res)
        {
            this.resolution = res;
            this.untypedMark = mark;

            // The cast throws InvalidCastException unless the mark is an ImGearARTCurve.
            this.mark = (ArtMarks.ImGearARTCurve)mark;
            MarkTypeName = Strings.ART008;
        }

        /// <summary>
        /// Declared range 0 to 255; the value is forwarded unchecked.
        /// </summary>
        [Category("General")]
        [MinMaxValue(0, 255)]
        public int Opacity { get { return mark.Opacity; } set { mark.Opacity = value; OnPropertyChanged(); } }

        [Category("General")]
        [DisplayName("Color")]
        public System.Windows.Media.Color Color
        {
            get
            {
                return ToWPFColor(mark.Color);
            }
            set
            {

                mark.Color = (Core.IImGearRGBQuad)ToImGearColor(value);
                OnPropertyChanged();
            }
        }

        [Category("General")]
        [DisplayName("Style")]
        public ArtMarks.ImGearARTPenStyle Style { get { return mark.Style; } set { mark.Style = value; OnPropertyChanged(); } }

        /// <summary>
        /// Line width is declared as 0 to 20; nothing here enforces it.
        /// </summary>
        [Category("General")]
        [MinMaxValue(0, 20)]
        public int Width { get { return mark.Width; } set { mark.Width = value; OnPropertyChanged(); } }

        /// <summary>
        /// Tension is a float declared from -3 to 3, the only property in this file whose range
        /// allows negative values.
        /// </summary>
        [Category("General")]
        [MinMaxValue(-3, 3)]
        public float Tension { get { return mark.Tension; } set { mark.Tension = value; OnPropertyChanged(); } }

        [Category("General")]
        [DisplayName("Visibility")]
        public bool Visibility { get { return mark.Visible; } set { mark.Visible = value; OnPropertyChanged(); } }

        [Category("General")]
        [DisplayName("Cap Style")]
        public ArtMarks.ImGearARTCapStyle CapStyle { get { return mark.CapStyle; } set { mark.CapStyle = value; OnPropertyChanged(); } }
    }

    #endregion PropertyWrapperCurve

    #region PropertyWrapperPoint

    /// <summary>
    /// Wraps a point mark with just color, opacity, visibility and width, all forwarded directly to
    /// the mark.
    /// </summary>
    internal sealed class PropertyWrapperPoint : ArtMarkPropertyWrapper
    {
        ArtMarks.ImGearARTPoint mark;

        public PropertyWrapperPoint(ArtMarks.ImGearARTMark point, Core.IImGearResolution res)
        {
            this.resolution = res;
            this.untypedMark = point;

            // The cast throws InvalidCastException unless the mark is an ImGearARTPoint.
            this.mark = (ArtMarks.ImGearARTPoint)point;
            MarkTypeName = Strings.ART013;
        }

        [Category("General")]
        [DisplayName("Color")]
        public System.Windows.Media.Color Color
        {
            get
            {
                return ToWPFColor(mark.Color);
            }
            set
            {

                mark.Color = (Core.IImGearRGBQuad)ToImGearColor(value);
                OnPropertyChanged();
            }
        }

        [Category("General")]
        [DisplayName("Opacity")]
        [MinMaxValue(0, 255)]
        public int Opacity { get { return mark.Opacity; } set { mark.Opacity = value; OnPropertyChanged(); } }
        [Category("General")]
        [DisplayName("Visibility")]
        public bool Visibility { get { return mark.Visible; } set { mark.Visible = value; OnPropertyChanged(); } }
        /// <summary>
        /// Point width is declared as 0 to 40 and forwarded without checks.
        /// </summary>
        [Category("General")]
        [MinMaxValue(0, 40)]
        public int Width { get { return mark.Width; } set { mark.Width = value; OnPropertyChanged(); } }
    }

    #endregion PropertyWrapperPoint

}
namespace ImageGear.Windows.Controls
{

    /// <summary>
    /// Text box that, when built with clipboard use disallowed, strips its context menu and
    /// attaches command bindings for copy, paste and cut that report themselves unavailable.
    /// </summary>
    class RestrictedTextBox : System.Windows.Controls.TextBox
    {

        /// <summary>
        /// Fixed at construction; nothing changes it afterwards, so the restriction cannot be
        /// switched on a live box.
        /// </summary>
        bool allowClipboard;


        /// <summary>
        /// The restriction is applied on Loaded rather than here, so it takes effect only once the
        /// control enters the visual tree.
        /// </summary>
        public RestrictedTextBox(bool allowClipboard)
        {
            this.allowClipboard = allowClipboard;
            this.Loaded += new System.Windows.RoutedEventHandler(ArtTextBox_Loaded);
        }

        /// <summary>
        /// Does nothing when clipboard use is allowed. Loaded can be raised again if the box is
        /// removed and re-added, and each time three more bindings are added.
        /// </summary>
        protected void ArtTextBox_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!this.allowClipboard)
            {
                // Setting ContextMenu to null removes the right-click menu that would otherwise
                // expose the clipboard commands.
                this.ContextMenu = null;

                // Each binding pairs a CanExecute handler that reports false with an Executed
                // handler that does nothing, both marking the event handled so it does not route
                // further. The returned indexes are not used.
                int i = CommandBindings.Add(new System.Windows.Input.CommandBinding(
                  System.Windows.Input.ApplicationCommands.Copy, 
                  CommandBinding_Executed, 
                  CommandBinding_CanNotExecute));
                
                int j = CommandBindings.Add(new System.Windows.Input.CommandBinding(
                  System.Windows.Input.ApplicationCommands.Paste, 
                  CommandBinding_Executed, 
                  CommandBinding_CanNotExecute));
              
                int k = CommandBindings.Add(new System.Windows.Input.CommandBinding(
                  System.Windows.Input.ApplicationCommands.Cut, 
                  CommandBinding_Executed, 
                  CommandBinding_CanNotExecute));
            }
        }

        /// <summary>
        /// Marking the query handled with CanExecute false stops the routed query from travelling
        /// on to other bindings.
        /// </summary>
        protected void CommandBinding_CanNotExecute(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;
            e.Handled = true;
        }

        /// <summary>
        /// Swallows the command without any action, in case it is executed despite being reported
        /// unavailable.
        /// </summary>
        protected void CommandBinding_Executed(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            e.Handled = true;
        }
    }
}
