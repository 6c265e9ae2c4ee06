using System;
using System.Drawing;
using System.Windows.Forms;
using ImageGear.Core;
using ImageGear.Display;
using ImageGear.ART.XML;
using AnnotationConversion;

namespace ImageGear.ART
{
    /// <summary>
    /// Class for Pin Up Text marks, which are defined as text drawn on a pin-colored background.
    /// </summary>
    public class ImGearARTPinUpText : ImGearARTMark
    {
        /// <summary>
        /// All state lives in this wrapped text mark. This class adds access checks and raises its
        /// own events under matching names.
        /// </summary>
        internal ImGearARTText TextMark;

        #region Constructors

        /// <summary>
        /// Creates a Pin Up Text mark from loaded mark data (internal use only).
        /// </summary>
        internal ImGearARTPinUpText(MarkData markData)
        {
            // A loaded mark keeps whatever pin the data carries. Only the public constructors set
            // a pin explicitly.
            TextMark = new ImGearARTText(markData);
            // Every pin-up mark forces the wrapped text mark into legacy appearance, whatever the
            // global setting.
            TextMark.ActualMarkType = ImGearARTText.AppearanceMode.Legacy;
        }

        /// <summary>
        /// The standard default ctor that sets/specifies the initial state of the mark.
        /// </summary>
        public ImGearARTPinUpText(
            IImGearRectangle rect,
            string text,
            IImGearRGBQuad textColor)
        {
            TextMark = new ImGearARTText(rect, text, textColor);
            TextMark.Pin = new ImGearARTPin(new ImGearRGBQuad(255, 255, 0)); // default yellow
            TextMark.ActualMarkType = ImGearARTText.AppearanceMode.Legacy;
        }

        /// <summary>
        /// A secondary ctor that sets/specifies the initial state of the mark. Use this constructor if you
        /// need to override defaults for the text color, font name, font size, font style, or pin color.
        /// </summary>
        public ImGearARTPinUpText(
            IImGearRectangle rect,
            string text,
            IImGearRGBQuad textColor,
            string fontName,
            float fontSize,
            ImGearARTFontStyles fontStyle,
            IImGearRGBQuad pinColor)
        {
            // The explicit text type and fixed -1, no fill, no border, opaque settings keep the
            // look the same as the simpler constructor, apart from the chosen font and pin.
            TextMark = new ImGearARTText(
                rect,
                text, 
                textColor,
                ImGearARTTextType.DIRECT_TEXT,
                -1,
                null, // fillColor
                null, // border
                false, // translucent
                255, // opacity
                fontName,
                fontSize,
                fontStyle,
                new ImGearARTPin(pinColor),
                null);
            TextMark.ActualMarkType = ImGearARTText.AppearanceMode.Legacy;
        }

        #endregion

        /// <summary>
        /// Gets the selection type of the mark.
        /// </summary>
        /// <value>The <see cref="ImGearART.ImGearARTSelectionType"/> of the mark.</value>
        /// <remarks><para>This property returns the type of the mark based on the types enumerated in the <see cref="ImGearART.ImGearARTSelectionType"/>. 
        /// selection types. Some types of marks provide additional information about the type of mark available through additional 
        /// properties of the class.</para>
        /// </remarks>
        public override ImGearARTSelectionType SelectionType
        {
            get
            {
                CheckAccess(ImGearARTAccessRights.View);
                return TextMark.SelectionType;
            }
        }

        #region Marker support (visible, x, y, width, height, text, textstyle)

        /// <summary>
        /// Gets or sets the <b>bool</b> that sets whether Pin Up Text should be visible or not.
        /// </summary>
        /// <value><para>If set to <b>true</b> then the Pin Up Text is displayed otherwise the
        /// Pin Up Text is not displayed.</para>
        /// </value>
        public override bool Visible
        {
            get
            {
                CheckAccess(ImGearARTAccessRights.View);
                return TextMark.Visible;
            }
            set
            {
                CheckAccess(ImGearARTAccessRights.Edit);
                if (TextMark.Visible != value)
                {
                    // The value is read from the wrapped mark, not through this class's getter, so
                    // only the Edit access check applies.
                    bool oldValue = TextMark.Visible;
                    TextMark.Visible = value;
                    OnPropertyChanged("Visible", oldValue, value);
                }
            }
        }

        /// <summary>
        /// Gets the type.
        /// </summary>
        /// <value>The type.</value>
        public override ImGearARTMarkType Type
        {
            get
            {
                CheckAccess(ImGearARTAccessRights.View);
                return ImGearARTMarkType.PIN_UP_TEXT;
            }
        }

        /// <summary>
        /// Get or sets the textual content of the Pin Up Text mark as a string.
        /// </summary>
        /// <value>A string representing the text of the mark.</value>
        public string Text
        {
            get
            {
                CheckAccess(ImGearARTAccessRights.View);
                return TextMark.Text;
            }
            set
            {
                CheckAccess(ImGearARTAccessRights.Edit);
                if (TextMark.Text != value)
                {
                    string oldValue = TextMark.Text;
                    TextMark.Text = value;
                    OnPropertyChanged("Text", oldValue, value);
                }
            }
        }

        /// <summary>
        /// Gets or sets the textual content color of the Pin Up Text mark as a color.
        /// </summary>
        /// <value>The color for the text of the Pin Up Text mark.</value>
        public IImGearRGBQuad TextColor
        {
            get
            {
                CheckAccess(ImGearARTAccessRights.View);
                return TextMark.TextColor;
            }
            set
            {
                CheckAccess(ImGearARTAccessRights.Edit);
                // This compares references, so an equal colour given as a new object still counts
                // as a change.
                if (TextMark.TextColor != value)
                {
                    IImGearRGBQuad oldValue = TextMark.TextColor;
                    TextMark.TextColor = value;
                    OnPropertyChanged("TextColor", oldValue, value);
                }
            }
        }

        /// <summary>
        /// Gets or sets the pin color property of the Pin Up Text Mark.
        /// </summary>
        /// <value>The pin color of the Pin Up Text mark.</value>
        /// <remarks><para>The default pin color is bright yellow (255, 255, 0).</para></remarks>
        public IImGearRGBQuad PinColor
        {
            get
            {
                CheckAccess(ImGearARTAccessRights.View);
                return TextMark.Pin.Color;
            }
            set
            {
                CheckAccess(ImGearARTAccessRights.Edit);
                // Pin is assumed non-null. All constructors shown create it, except the loading
                // one, which depends on the data.
                if (TextMark.Pin.Color != value)
                {
                    IImGearRGBQuad oldValue = TextMark.Pin.Color;
                    TextMark.Pin.Color = value;
                    OnPropertyChanged("PinColor", oldValue, value);
                }
            }
        }

        #endregion

        #region Transform State (x, y, width and height)

        /// <summary>
        /// Gets or sets the x coordinate value of the upper left corner of the Pin Up Text Marker bounds.
        /// </summary>
        /// <value>An <b>int</b> specifying the x coordinate in pixels 
        /// relative to the top left corner of the page.</value>
        public int X
        {
            get
            {
                CheckAccess(ImGearARTAccessRights.View);
                return TextMark.X;
            }
            set
            {
                CheckAccess(ImGearARTAccessRights.Move);
                if (TextMark.X != value)
                {
                    int oldValue = TextMark.X;
                    TextMark.X = value;
                    OnPropertyChanged("X", oldValue, value);
                }
            }
        }

        /// <summary>
        /// Gets or sets the y coordinate value of the upper left corner of the pin up text marker bounds.
        /// </summary>
        /// <value>An <b>int</b> specifying the y coordinate in pixels 
        /// relative to the top left corner of the page.</value>
        public int Y
        {
            get
            {
                CheckAccess(ImGearARTAccessRights.View);
                return TextMark.Y;
            }
            set
            {
                CheckAccess(ImGearARTAccessRights.Move);
                if (TextMark.Y != value)
                {
                    int oldValue = TextMark.Y;
                    TextMark.Y = value;
                    OnPropertyChanged("Y", oldValue, value);
                }
            }
        }

        /// <summary>
        /// Gets or sets the width of the Pin Up Text marker rectangle.
        /// </summary>
        /// <value>An <b>int</b> specifying the width in pixels of the rectangle.</value>
        public int Width
        {
            get
            {
                CheckAccess(ImGearARTAccessRights.View);
                return TextMark.Width;
            }
            set
            {
                CheckAccess(ImGearARTAccessRights.Resize);
                if (TextMark.Width != value)
                {
                    int oldValue = TextMark.Width;
                    TextMark.Width = value;
                    OnPropertyChanged("Width", oldValue, value);
                }
            }
        }

        /// <summary>
        /// Gets or sets the height of the text marker rectangle.
        /// </summary>
        /// <value>An <b>int</b> specifying the height in pixels of the rectangle.</value>
        public int Height
        {
            get
            {
                CheckAccess(ImGearARTAccessRights.View);
                return TextMark.Height;
            }
            set
            {
                CheckAccess(ImGearARTAccessRights.Resize);
                if (TextMark.Height != value)
                {
                    int oldValue = TextMark.Height;
                    TextMark.Height = value;
                    OnPropertyChanged("Height", oldValue, value);
                }
            }
        }

        /// <summary>
        /// Gets the mark's rectangular bounds in page coordinates, not including rotation.
        /// </summary>
        /// <value>An <see cref="ImageGear.Core.ImGearRectangle"/> structure that defines the bounding box of the 
        /// mark in page coordinates.</value>
        public override ImGearRectangle Bounds
        {
            get
            {
                CheckAccess(ImGearARTAccessRights.View);
                return TextMark.Bounds;
            }
        }

        #endregion

        #region Text properties

        /// <summary>
        /// Gets or sets the name of the font associated with the Pin Up Text mark text.
        /// </summary>
        /// <value>A <b>string</b> specifying the name of the font.</value>
        public string FontName
        {
            get
            {
                CheckAccess(ImGearARTAccessRights.View);
                return TextMark.FontName;
            }
            set
            {
                CheckAccess(ImGearARTAccessRights.Edit);
                if (TextMark.FontName != value)
                {
                    string oldValue = TextMark.FontName;
                    TextMark.FontName = value;
                    OnPropertyChanged("FontName", oldValue, value);
                }
            }
        }

        /// <summary>
        /// Gets or sets the size of the font associated with the Pin Up Text mark.
        /// </summary>
        /// <value>A <b>float</b> specifying the font size.</value>
        public float FontSize
        {
            get
            {
                CheckAccess(ImGearARTAccessRights.View);
                return TextMark.FontSize;
            }
            set
            {
                CheckAccess(ImGearARTAccessRights.Edit);
                if (TextMark.FontSize != value)
                {
                    float oldValue = TextMark.FontSize;
                    TextMark.FontSize = value;
                    OnPropertyChanged("FontSize", oldValue, value);
                }
            }
        }

        /// <summary>
        /// Gets or sets the font styles associated with the Pin Up Text mark text.
        /// </summary>
        /// <value>The <see cref="ImGearARTFontStyles"/> of the text.</value>
        public ImGearARTFontStyles FontStyleART
        {
            get
            {
                CheckAccess(ImGearARTAccessRights.View);
                return TextMark.FontStyleART;
            }
            set
            {
                CheckAccess(ImGearARTAccessRights.Edit);
                if (TextMark.FontStyleART != value)
                {
                    ImGearARTFontStyles oldValue = TextMark.FontStyleART;
                    TextMark.FontStyleART = value;
                    OnPropertyChanged("FontStyleART", oldValue, value);
                }
            }
        }

        /// <summary>
        /// Gets or sets whether the Pin Up Text is scaled according to the device resolution.
        /// </summary>
        /// <value>If this property is set to <b>false</b> and the page is displayed at Actual Size,
        /// the text is scaled according to the device resolution.</value>
        public bool FontDisablePPM
        {
            get
            {
                CheckAccess(ImGearARTAccessRights.View);
                return TextMark.FontDisablePPM;
            }
            set
            {
                CheckAccess(ImGearARTAccessRights.Edit);
                if (TextMark.FontDisablePPM != value)
                {
                    bool oldValue = TextMark.FontDisablePPM;
                    TextMark.FontDisablePPM = value;
                    OnPropertyChanged("FontDisablePPM", oldValue, value);
                }
            }
        }

        #endregion

        #region Internal Methods

        /// <summary>
        /// Converts the mark to a structure that will be used when the ART is saved.
        /// </summary>
        /// <param name="markData">The structure that receives the mark data.</param>
        internal override void SaveData(MarkData markData)
        {
            // Saving and storage are fully delegated, so the saved form is that of the wrapped
            // text mark.
            TextMark.SaveData(markData);
        }

        internal override object GetStorageValue()
        {
            return TextMark.GetStorageValue();
        }

        /// <summary>
        /// Renders the Pin Up Text mark in specified bounds.
        /// </summary>
        /// <param name="d">The view state used for rendering.</param>
        /// <param name="g">The <see cref="System.Drawing.Graphics"/> object used for rendering.</param>
        internal override void Draw(ViewState d, Graphics g)
        {
            // Set the Pin Up Text specific padding values
            if (IsLegacyAppearanceModeEnabled)
            {
                // Legacy appearance uses extra horizontal padding.
                int extraHorizontalPadding = 16;
                TextMark.Padding = new ImGearARTThickness(extraHorizontalPadding, 1, 1, 1);
            }
            else
            {
                TextMark.Padding = new ImGearARTThickness(0);
            }

            TextMark.Draw(d, g);
        }

        /// <summary>
        /// Sets the type of mark. Used only by document.Load function... 
        /// do not call this function yourself.
        /// </summary>
        internal override void InitializeType(ImGearARTMarkType type)
        {
            // Deliberately no-op in this mark class.
        }

        #endregion Internal Functions

        #region Transformations

        /// <summary>
        /// Transforms (moves) this object according to the X and Y distances passed in.
        /// </summary>
        /// <param name="offsetX">The amount to move in the
        /// X direction; can be positive or negative.</param>
        /// <param name="offsetY">The amount to move in the
        /// Y direction; can be positive or negative.</param>
        public override void Move(int offsetX, int offsetY)
        {
            // Note: no checking of page bounds is done
            CheckAccess(ImGearARTAccessRights.Move);

            // The wrapped mark may raise its own events. This class raises X and Y only for
            // non-zero offsets.
            TextMark.Move(offsetX, offsetY);

            if (offsetX != 0)
            {
                OnPropertyChanged("X");
            }

            if (offsetY != 0)
            {
                OnPropertyChanged("Y");
            }
            OnMarkMoved(offsetX, offsetY);
        }

        /// <summary>
        /// Transforms (rotates) this object by the angle passed in. The center of rotation is specified
        /// in integral pixel coordinates.
        /// </summary>
        /// <param name="center">The rotation center, in page integral page pixel coordinates.</param>
        /// <param name="rotationAngle">The amount to rotate. This angle is limited to some basic values.</param>
        public override void Rotate(ImGearPoint center, Core.ImGearRotationValues rotationAngle)
        {
            // Access checks and undo grouping are left to the wrapped mark. Only the outer event
            // is raised here.
            TextMark.Rotate(center, rotationAngle);

            // Trigger event
            OnMarkRotated(center, rotationAngle);
        }

        /// <summary>
        /// Transforms (flips) this object by the selected mode passed in. The center of flip/flop is specified
        /// in integral pixel coordinates.
        /// </summary>
        /// <param name="center">The center point, in page integral pixel coordinates.</param>
        /// <param name="flipMode">Flip horizontal, vertical, or both.</param>
        public override void Flip(ImGearPoint center, Core.ImGearFlipModes flipMode)
        {
            TextMark.Flip(center, flipMode);

            // Trigger event
            OnMarkFlipped(center, flipMode);
        }

        /// <summary>
        /// Transforms (scales) this object by the scale factors passed in.
        /// </summary>
        /// <param name="scaleX">A basic <b>float</b> used to stretch or compress the object in the x-direction.</param>
        /// <param name="scaleY">A basic <b>float</b> used to stretch or compress the object in the y-direction.</param>
        public override void Scale(double scaleX, double scaleY)
        {
            // Bounds and font size are scaled together so the text still fits the resized box, and
            // both are grouped into one history entry when this call opens the group.
            bool r = TryBeginGroupingHistory();
            
            // Get the current bounding rect
            ImGearRectangle newImGearRectangle = TextMark.Bounds;

            // Perform resize on the bounding rect
            newImGearRectangle = ScaleRectangle(newImGearRectangle, scaleX, scaleY);

            // Set fields from resulting bounds
            X = newImGearRectangle.Left;
            Y = newImGearRectangle.Top;
            Width = newImGearRectangle.Width;
            Height = newImGearRectangle.Height;

            // The font size is scaled without rounding up, unlike the rich text border width,
            // which is rounded up.
            FontSize = ScaleSize(TextMark.FontSize, scaleX, scaleY);

            if (r)
            {
                bool s = TryEndGroupingHistory();
            }

            // Trigger event
            OnMarkScaled(scaleX, scaleY);
        }

        /// <summary>
        /// Gets the mark's bounds in the output device coordinates. This is provided mainly for viewing software, 
        /// to enable it to invalidate only regions of the display. If the mark's shape is rotated beyond a basic 0/90/180/270 
        /// angle, the bounds returned will be inflated to be a superset of the possibly clipped rotated shape.
        /// </summary>
        /// <param name="pageDisplay">The auto-created page display component to use in the rendering.</param>
        /// <returns>The mark's rectangular bounds in the output device coordinates.</returns>
        public override ImGearRectangle GetRenderBounds(IImGearPageDisplay pageDisplay)
        {
            return TextMark.GetRenderBounds(pageDisplay);
        }

        #endregion Transformations

        #region MarkSerializable interface implementation

        /// <summary>
        /// Stores the mark state into its XML representation.
        /// </summary>
        internal override void Refresh()
        {
            TextMark.Refresh();
        }

        /// <summary>
        /// Restores the mark state from its XML representation.
        /// </summary>
        /// <param name="marker">The load events holder.</param>
        internal override void Attach(LoadEventsHolder marker)
        {
            TextMark.Attach(marker);
        }
        #endregion
    }
}
