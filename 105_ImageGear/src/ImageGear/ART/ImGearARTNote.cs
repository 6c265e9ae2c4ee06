using System;
using System.Drawing;
using System.Drawing.Drawing2D;


using ImageGear.Core;
using ImageGear.Display;

using AnnotationConversion;

using ImageGear.ART.XML;

namespace ImageGear.ART
{
    /// <summary>
    /// Defines the ImGearARTNote class. The ImGearARTNote class provides methods and properties
    /// for adding a note to a document. A note differs from a <see cref="ImGearARTText"/> in that
    /// when loaded into the viewer the note is closed and the user must open it in order to
    /// view the note's text.
    /// </summary>
    public class ImGearARTNote : ImGearARTMark
    {
        //---------------------------------------------------------------------
        #region ImGearARTNote
        //---------------------------------------------------------------------

        internal ImGearARTText TextElement;
        /// <summary>
        /// Builds the note from loaded legacy mark data; all state lives in the wrapped text mark,
        /// so every property below reads and writes through TextElement.
        /// </summary>
        internal ImGearARTNote(MarkData value)
                        :base()
        {
            // create text mark...
            TextElement = new ImGearARTText(value);

            // provide a little room between the text and the edges
            // (NOTE: The text is scaled to be twice as big so this
            // does not work out to be a big gap (e.g. 2 - will just put one
            // pixel on each side of the text.
            if (ImGearART.IsLegacyAppearanceModeEnabled)  // AppearanceMode  
            {
                // Legacy appearance keeps two units of padding on each side; the modern mode uses
                // none, so a note's text sits flush against its border.
                TextElement.Padding = new ImGearARTThickness(2, 2, 2, 2);
            }
            else
            {
                TextElement.Padding = new ImGearARTThickness(0);
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ImGearARTNote"/> class.
        /// </summary>
        /// <param name="rect">The rectangle containing the note.</param>
        /// <param name="text">The note's text.</param>
        /// <param name="textColor">The color of the note's text.</param>
        /// <param name="fillColor">The color in which to fill the note.</param>
        public ImGearARTNote(IImGearRectangle rect, string text, IImGearRGBQuad textColor, IImGearRGBQuad fillColor)
        {

            // create text mark...
            TextElement = new ImGearARTText(rect,        // Area of mark
                                       text,        // Text string
                                       textColor);  // Text color

            // The public constructors differ from the MarkData one here: they add a fill, a
            // one-unit solid black border and border shading, while loaded notes take whatever the
            // stored data carries.
            TextElement.FillColor = fillColor;
            TextElement.Border = new ImGearARTBorder(new ImGearRGBQuad(0, 0, 0),
                                              1,
                                              ImGearARTPenStyle.SOLID);
            TextElement.BorderShading = true;

            // provide a little room between the text and the edges
            // (NOTE: The text is scaled to be twice as big so this
            // does not work out to be a big gap (e.g. 2 - will just put one
            // pixel on each side of the text.
            if (ImGearART.IsLegacyAppearanceModeEnabled)  // AppearanceMode  
            {
                TextElement.Padding = new ImGearARTThickness(2, 2, 2, 2);
            }
            else
            {
                TextElement.Padding = new ImGearARTThickness(0);
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ImGearARTNote"/> class.
        /// </summary>
        /// <param name="rect">The rectangle containing the note.</param>
        /// <param name="text">The note's text.</param>
        /// <param name="textColor">The color of the note's text.</param>
        /// <param name="fillColor">The color in which to fill the note.</param>
        /// <param name="fontName">The note's font name.</param>
        /// <param name="fontSize">The note's font size.</param>
        /// <param name="fontStyle">Font style. Should be from ImGearARTFontStyle.</param>
        public ImGearARTNote(IImGearRectangle rect, string text, IImGearRGBQuad textColor, IImGearRGBQuad fillColor, string fontName, float fontSize, ImGearARTFontStyles fontStyle)
        {
            // create text mark...
            TextElement = new ImGearARTText(rect,        // Area of mark
                                       text,        // Text string
                                       textColor,   // Text color
                                       ImGearARTTextType.DIRECT_TEXT,
                                       -1,
                                       fillColor,
                                       new ImGearARTBorder(new ImGearRGBQuad(0, 0, 0),
                                              1,
                                              ImGearARTPenStyle.SOLID),
                                       true,
                                       255,
                                       fontName,
                                       fontSize,
                                       fontStyle,
                                       (ImGearARTPin)null,
                                       (ImGearARTCallout)null);
            // provide a little room between the text and the edges
            // (NOTE: The text is scaled to be twice as big so this
            // does not work out to be a big gap (e.g. 2 - will just put one
            // pixel on each side of the text.
            if (ImGearART.IsLegacyAppearanceModeEnabled)  // AppearanceMode  
            {
                // Same padding rule as the other constructors, applied after the full text-mark
                // constructor so it overrides any padding that constructor set.
                TextElement.Padding = new ImGearARTThickness(2, 2, 2, 2);
            }
            else
            {
                TextElement.Padding = new ImGearARTThickness(0);
            }
        }


        /// <summary>
        /// Gets the current selection type.
        /// </summary>
        /// <value>always 'rectangle'.</value>
        public override ImGearARTSelectionType SelectionType
        {
            get
            {
                // Check access rights
                CheckAccess(ImGearARTAccessRights.View);

                // The note has no selection shape of its own and reports whatever the wrapped text
                // mark uses.
                return TextElement.SelectionType;
            }
        }

        /// <summary>
        /// Pass through the user data to the Mark object
        /// </summary>
        public override object UserData
        {
            get
            {
                // Check access rights
                CheckAccess(ImGearARTAccessRights.View);
                return TextElement.UserData;
            }
            set
            {
                // Check access rights
                CheckAccess(ImGearARTAccessRights.Edit);

                // Compares by reference, so an equal but distinct object still counts as a change
                // and raises a notification.
                if (TextElement.UserData != value)
                {
                    // Reads through the public getter, so this needs View rights as well as the
                    // Edit rights checked above.
                    object oVal = UserData;
                    TextElement.UserData = value;

                    // Notify the page that the user data has been changed
                    OnPropertyChanged("UserData", oVal, value);
                }
            }
        }

        public override bool Visible
        {
            get
            {
                // Check access rights
                CheckAccess(ImGearARTAccessRights.View);

                return TextElement.Visible;
            }
            set
            {
                // Check access rights
                CheckAccess(ImGearARTAccessRights.Edit);

                if (TextElement.Visible != value)
                {
                    // Save the old value
                    bool oldVal = TextElement.Visible;

                    // Set the new value
                    TextElement.Visible = value;

                    // Notify the page that the visibility has been changed
                    OnPropertyChanged("Visible", oldVal, value);
                }
            }
        }

        public override ImGearARTMarkType Type
        {
            get
            {
                // Check access rights
                CheckAccess(ImGearARTAccessRights.View);

                // The type is fixed regardless of what the text mark reports, which keeps
                // InitializeType a no-op consistent with this getter.
                return ImGearARTMarkType.ATTACH_A_NOTE;
            }
        }

        /// <summary>
        /// Pass through the Text property to the text mark
        /// </summary>
        public string Text
        {
            get
            {
                // Check access rights
                CheckAccess(ImGearARTAccessRights.View);

                return TextElement.Text;
            }
            set
            {
                // Check access rights
                CheckAccess(ImGearARTAccessRights.Edit);

                // Only a real change raises PropertyChanged; assigning the same text is silent.
                if (TextElement.Text != value)
                {
                    // Save the old value
                    string sOldVal = TextElement.Text;

                    // Set the new value
                    TextElement.Text = value;

                    // Notify the page that the text has been changed
                    OnPropertyChanged("Text", sOldVal, value);
                }
            }
        }

        /// <summary>
        /// Pass through the text color property to the text mark
        /// </summary>
        public IImGearRGBQuad TextColor
        {
            get
            {
                // Check access rights
                CheckAccess(ImGearARTAccessRights.View);

                return TextElement.TextColor;
            }
            set
            {
                // Check access rights
                CheckAccess(ImGearARTAccessRights.Edit);

                // Reference comparison on the colour interface: two quads with the same channels
                // are still treated as different.
                if (TextElement.TextColor != value)
                {
                    // Save the old value
                    IImGearRGBQuad iOldVal = TextElement.TextColor;

                    // Set the new property
                    TextElement.TextColor = value;

                    // Notify the page that the text color has been changed
                    OnPropertyChanged("TextColor", iOldVal, value);
                }
            }
        }

        public int X
        {
            get
            {
                // Check access rights
                CheckAccess(ImGearARTAccessRights.View);

                return TextElement.X;
            }
            // Position changes need Move rights, while Width and Height below need Resize rights.
            set
            {
                // Check access rights
                CheckAccess(ImGearARTAccessRights.Move);

                if (TextElement.X != value)
                {
                    // Save the old value
                    int iOldVal = TextElement.X;

                    // Set the new property
                    TextElement.X = value;

                    // Notify the page that the position has been changed
                    OnPropertyChanged("X", iOldVal, value);
                }
            }
        }

        public int Y
        {
            get
            {
                // Check access rights
                CheckAccess(ImGearARTAccessRights.View);

                return TextElement.Y;
            }
            set
            {
                // Check access rights
                CheckAccess(ImGearARTAccessRights.Move);

                if (TextElement.Y != value)
                {
                    // Save the old value
                    int iOldVal = TextElement.Y;

                    // Set the new property
                    TextElement.Y = value;

                    // Notify the page that the position has been changed
                    OnPropertyChanged("Y", iOldVal, value);
                }
            }
        }

        public int Width
        {
            get
            {
                // Check access rights
                CheckAccess(ImGearARTAccessRights.View);

                return TextElement.Width;
            }
            set
            {
                // Check access rights
                CheckAccess(ImGearARTAccessRights.Resize);

                if (TextElement.Width != value)
                {
                    // Save the old value
                    int iOldVal = TextElement.Width;

                    // Set the new property
                    TextElement.Width = value;

                    // Notify the page that the size has been changed
                    OnPropertyChanged("Width", iOldVal, value);
                }
            }
        }

        public int Height
        {
            get
            {
                // Check access rights
                CheckAccess(ImGearARTAccessRights.View);

                return TextElement.Height;
            }
            set
            {
                // Check access rights
                CheckAccess(ImGearARTAccessRights.Resize);

                if (TextElement.Height != value)
                {
                    // Save the old value
                    int iOldVal = TextElement.Height;

                    // Set the new property
                    TextElement.Height = value;

                    // Notify the page that the size has been changed
                    OnPropertyChanged("Height", iOldVal, value);
                }
            }
        }

        /// <summary>
        /// Gets the rectangle that defines mark's dimensions.
        /// This property extend ImGearARTMark's members implementation.
        /// </summary>
        /// <value>The rectangle that encloses the note.</value>
        public override ImGearRectangle Bounds
        {
            get
            {
                // Check access rights
                CheckAccess(ImGearARTAccessRights.View);

                return TextElement.Bounds;
            }
        }

        /// <summary>
        /// Gets or sets the background color of the note.
        /// This property extend ImGearARTMark's members implementation.
        /// </summary>
        public IImGearRGBQuad FillColor
        {
            get
            {
                // Check access rights
                CheckAccess(ImGearARTAccessRights.View);

                return TextElement.FillColor;
            }
            set
            {
                // Check access rights
                CheckAccess(ImGearARTAccessRights.Edit);

                if (TextElement.FillColor != value)
                {
                    // Save the old value
                    IImGearRGBQuad iOldColor = TextElement.FillColor;

                    // Set the new fill color
                    TextElement.FillColor = value;

                    // Notify the page that the fill color has been changed
                    OnPropertyChanged("FillColor", iOldColor, value);
                }
            }
        }

        public string FontName
        {
            get
            {
                // Check access rights
                CheckAccess(ImGearARTAccessRights.View);

                return TextElement.FontName;
            }
            set
            {
                // Check access rights
                CheckAccess(ImGearARTAccessRights.Edit);

                if (TextElement.FontName != value)
                {
                    // Save the old value
                    string sOldVal = TextElement.FontName;

                    // Set the new property
                    TextElement.FontName = value;

                    // Notify the page that the font name has been changed
                    OnPropertyChanged("FontName", sOldVal, value);
                }
            }
        }

        /// <summary>
        /// Font height in printers points, a point is equal to 1/72 of an inch
        /// </summary>
        public float FontSize
        {
            get
            {
                // Check access rights
                CheckAccess(ImGearARTAccessRights.View);

                return TextElement.FontSize;
            }
            set
            {
                // Check access rights
                CheckAccess(ImGearARTAccessRights.Edit);

                // Exact float comparison; a size that differs only by rounding still counts as a
                // change.
                if (TextElement.FontSize != value)
                {
                    // Save the old value
                    float fOldVal = TextElement.FontSize;

                    // Set the new property
                    TextElement.FontSize = value;

                    // Notify the page that the font size has been changed
                    OnPropertyChanged("FontSize", fOldVal, value);
                }
            }
        }

        /// <summary>
        /// Font style. Should be from ImGearARTFontStyle.
        /// </summary>
        public ImGearARTFontStyles FontStyleART
        {
            get
            {
                // Check access rights
                CheckAccess(ImGearARTAccessRights.View);

                return TextElement.FontStyleART;
            }
            set
            {
                // Check access rights
                CheckAccess(ImGearARTAccessRights.Edit);

                // The local is named oldItalic but holds the whole previous style flags value, not
                // only italic.
                if (TextElement.FontStyleART != value)
                {
                    // Save the old value
                    ImGearARTFontStyles oldItalic = TextElement.FontStyleART;

                    // Set the new property
                    TextElement.FontStyleART = value;

                    // Notify the page that the font style has been changed
                    OnPropertyChanged("FontStyleART", oldItalic, value);
                }
            }
        }

        public bool FontDisablePPM
        {
            get
            {
                // Check access rights
                CheckAccess(ImGearARTAccessRights.View);

                return TextElement.FontDisablePPM;
            }
            set
            {
                // Check access rights
                CheckAccess(ImGearARTAccessRights.Edit);

                if (TextElement.FontDisablePPM != value)
                {
                    // Save the old value
                    bool oldVal = TextElement.FontDisablePPM;

                    // Set the new property
                    TextElement.FontDisablePPM = value;

                    // Notify the page that the setting has been changed
                    OnPropertyChanged("FontDisablePPM", oldVal, value);
                }
            }
        }

        /// <summary>
        /// Saving, storage, drawing and bounds all delegate to the text mark, so a note persists
        /// and renders exactly as its text element does.
        /// </summary>
        internal override void SaveData(MarkData value)
        {
            TextElement.SaveData(value);
        }

        internal override object GetStorageValue()
        {
            return TextElement.GetStorageValue();
        }

        internal override void Draw(ViewState pPainter, System.Drawing.Graphics g)
        {
            TextElement.Draw(pPainter, g);
        }

        /// <summary>
        /// Intentionally empty: the note's type is always ATTACH_A_NOTE, so a type passed in is
        /// ignored.
        /// </summary>
        internal override void InitializeType(ImGearARTMarkType value)
        {
            // Do not allow user to change the mark type since there
            // is only 1 type of attach note
        }


        /// <summary>
        /// Pass through the move operation to the text mark
        /// </summary>
        /// <param name="offsetX">The x-coordinate offset.</param>
        /// <param name="offsetY">The y-coordinate offset.</param>
        public override void Move(int offsetX, int offsetY)
        {
            // Check access permissions
            CheckAccess(ImGearARTAccessRights.Move);

            // The text mark moves itself; X and Y changes are reported afterwards without old and
            // new values, and only for axes that actually moved.
            TextElement.Move(offsetX, offsetY);
            
            if (offsetX != 0)
                OnPropertyChanged("X");
            
            if (offsetY != 0)
                OnPropertyChanged("Y");

            // Notify the page that the mark has been moved
            OnMarkMoved(offsetX, offsetY);
        }     

        /// <summary>
        /// Pass through the rotate operation to the text mark
        /// </summary>
        /// <param name="center">The point about which to rotate.</param>
        /// <param name="rotationAngle">The angle of the rotation.</param>
        public override void Rotate(ImGearPoint center, ImGearRotationValues rotationAngle)
        {
            // Check access permissions
            CheckAccess(ImGearARTAccessRights.Edit);

            TextElement.Rotate(center, rotationAngle);
            
            // Notify the page that the mark has been rotated
            OnMarkRotated(center, rotationAngle);
        }

        /// <summary>
        /// Pass through the flip operation to the text mark
        /// </summary>
        /// <param name="center">The point about which to flip.</param>
        /// <param name="flipMode">The way the mark is flipped.</param>
        public override void Flip(ImGearPoint center, ImGearFlipModes flipMode)
        {
            TextElement.Flip(center, flipMode);

            // Notify the page that the mark has been flipped
            OnMarkFlipped(center, flipMode);
        }

        /// <summary>
        /// Specifies the Scale implementation in the inherited class ImGearARTNote.
        /// </summary>
        /// <param name="scaleX">Corresponds to the Horizontal Scale factor by which to scale the Mark.</param>
        /// <param name="scaleY">Corresponds to the Vertical Scale factor by which to scale the Mark.</param>
        public override void Scale(double scaleX, double scaleY)
        {
            // Scaling sets four geometry properties and the font size one by one; grouping makes
            // them a single history step. The group is closed only if this call opened it, so
            // nested scaling inside an outer group does not end that group early.
            bool changed = TryBeginGroupingHistory();

            // Now calculate the new text location and font size

            ImGearRectangle r = TextElement.Bounds;
            // Bounds are scaled first and then written through the note's own setters so each
            // change is recorded and notified.
            r = ImGearARTMark.ScaleRectangle(r, scaleX, scaleY);
            X = r.Left;
            Y = r.Top;
            Width = r.Width;
            Height = r.Height;

            // The font scales with the box so text keeps its proportions, e.g. scaling by 2 in
            // both directions roughly doubles a 12-point font.
            FontSize = ImGearARTMark.ScaleSize(TextElement.FontSize, scaleX, scaleY);

            if (changed)
                TryEndGroupingHistory();

            // Notify the page that the mark has been scaled
            OnMarkScaled(scaleX, scaleY);
        }

        /// <summary>
        /// Get the total bounds of all the pixels that are used to draw this mark.
        /// This extends the ImGearARTMark.GetRenderBounds implementation.
        /// </summary>
        /// <param name="pageDisplay">The page display to draw the mark on - must not be null.</param>
        public override ImGearRectangle GetRenderBounds(IImGearPageDisplay pageDisplay)
        {
            return (TextElement.GetRenderBounds(pageDisplay));
        }

        /// <summary>
        /// Get the minimum size that the text will fit into.
        /// </summary>
        /// <param name="pageView">The page display to draw the mark on - must not be null.</param>
        /// <param name="pageDisplay">The page display to draw the mark on - must not be null.</param>
        /// <param name="autoFitMode">The auto-fit mode.</param>
        public ImGearSize GetAutoFitSize(IImGearScrollableView pageView, IImGearPageDisplay pageDisplay, ImGearARTTextAutoFitMode autoFitMode)
        {
            return (TextElement.GetAutoFitSize(pageView, pageDisplay, autoFitMode));
        }

        /// <summary>
        /// Returns the length of the text in the margin.
        /// </summary>
        /// <param name="pageView">The scrollable page that the text is being rendered to.</param>
        /// <param name="pageDisplay">The page display that the text is being rendered to.</param>
        /// <returns>The length of the overflowed text.</returns>
        public int GetOverflowedTextLength(IImGearScrollableView pageView, IImGearPageDisplay pageDisplay)
        {
            return TextElement.GetOverflowedTextLength(pageView, pageDisplay);
        }

        internal override void Refresh()
        {

            TextElement.Refresh();
        }

        internal override void Attach(LoadEventsHolder value)
        {
            TextElement.Attach(value);

        }

        /// <summary>
        /// Enters text edit mode if not already in this mode.
        /// </summary>
        /// <param name="pageView">The ImGearPageView that the text is rendered to.</param>
        /// <param name="pageDisplay">The ImGearPageDisplay that the text is rendered to.</param>
        public bool BeginEdit(IImGearScrollableView pageView, ImGearPageDisplay pageDisplay)
        {
             // Check access permissions
            CheckAccess(ImGearARTAccessRights.Edit);

            return TextElement.BeginEdit(pageView, pageDisplay);
        }

        /// <summary>
        /// Leaves text edit mode. 
        /// </summary>
        /// <param name="pageView">The ImGearPageView that the text is rendered to.</param>
        public void EndEdit(IImGearScrollableView pageView)
        {
             // Check access permissions
            CheckAccess(ImGearARTAccessRights.Edit);

            // The text is captured before ending the edit because the edit session may commit new
            // text; the notification is raised even if the text did not change.
            string sOldVal = TextElement.Text;
            TextElement.EndEdit(pageView);
            OnPropertyChanged("Text", sOldVal, TextElement.Text);
        }

        //-------------------------------------------------
        #endregion
        //-------------------------------------------------
    }
}
