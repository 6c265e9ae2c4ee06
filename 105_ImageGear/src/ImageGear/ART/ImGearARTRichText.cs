using System;
using ImageGear.ART.XML;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Drawing.Imaging;
using ImageGear.Core;
using ImageGear.Display;
using AnnotationConversion;

namespace ImageGear.ART
{
    /// <summary>
    /// Rich text mark.
    /// </summary>
    public class ImGearARTRichText : ImGearARTMark
    {
        private ImGearARTRichTextControl mRtControl = new ImGearARTRichTextControl();
        private bool mIsInEditMode;
        private string mOldRtfString = string.Empty;

        /// <summary>
        /// Builds the mark from its loaded XML, which becomes the control's backing store so every
        /// property reads and writes that same object.
        /// </summary>
        internal ImGearARTRichText(ImGearARTRichTextXML rtXML)
            : base(ImGearARTMarkType.RICH_TEXT)
        {
            mRtControl.RtfXml = rtXML;

            // A missing fill colour paints the control background white; the alpha of a stored
            // fill colour is ignored here.
            if (rtXML.FillColor != null)
            {
                mRtControl.BackColor = Color.FromArgb(
                    (int)rtXML.FillColor.Red, (int)rtXML.FillColor.Green, (int)rtXML.FillColor.Blue);
            }
            else
            {
                mRtControl.BackColor = Color.White;
            }

            // The stored RTF bytes are read as ASCII. If the control rejects the text, the mark
            // keeps an empty body instead of failing the load.
            try
            {
                if (rtXML.RTF != null)
                {
                    mRtControl.Rtf = Encoding.ASCII.GetString(rtXML.RTF);
                }
            }
            catch (ArgumentException)
            {
                return;
            }
        }

        /// <summary>
        /// Builds the mark from older mark data. Only the bounds and the RTF child are taken over,
        /// and the fill colour is left unset.
        /// </summary>
        internal ImGearARTRichText(MarkData oldMark)
            : base(ImGearARTMarkType.RICH_TEXT)
        {
            mRtControl.RtfXml.Bounds = ArtPageConverter.XmlRectFromRectangle(oldMark.Bounds);

            // If several RTF children are present, each accepted one overwrites the last, so the
            // last valid one wins. Invalid ones are skipped.
            foreach (NamedValue childData in oldMark.Values)
            {
                if (childData.Value is ByteBlockText)
                {
                    ByteBlockText rtData = (ByteBlockText)childData.Value;
                    try
                    {
                        mRtControl.Text = rtData.Text;
                    }
                    catch (ArgumentException)
                    {
                        continue;
                    }
                }
            }

            // In legacy appearance the background is forced to white, matching the FillColor
            // setter, which ignores changes in that mode.
            if (IsLegacyAppearanceModeEnabled)
            {
                mRtControl.BackColor = Color.White;
            }
        }

        public ImGearARTRichText(
            IImGearRectangle rect,
            string richText)
            : base(ImGearARTMarkType.RICH_TEXT)
        {
            mRtControl.RtfXml.Bounds = ArtPageConverter.XmlRectFromRectangle(rect);
            // Unlike the loading constructors, invalid RTF here is raised to the caller as an
            // invalid-parameter error.
            SetRtf(richText);

            if (IsLegacyAppearanceModeEnabled)
            {
                mRtControl.BackColor = Color.White;
            }
        }

        public ImGearARTRichText(
            IImGearRectangle rect,
            string richText,
            IImGearRGBQuad fillColor,
            ImGearARTBorder border,
            int opacity)
            : base(ImGearARTMarkType.RICH_TEXT)
        {
            mRtControl.RtfXml.Bounds = ArtPageConverter.XmlRectFromRectangle(rect);
            SetRtf(richText);
            // These assignments go through the public setters, so they check access and raise
            // property-change events during construction.
            FillColor = fillColor;
            Border = border;
            Opacity = opacity;

            // This runs after FillColor was assigned. In legacy mode that setter already returned
            // early, so the background ends up white either way.
            if (IsLegacyAppearanceModeEnabled)
            {
                mRtControl.BackColor = Color.White;
            }
        }
        
        /// <summary>
        /// Gets the selection type of the mark.
        /// </summary>
        /// <value>The <see cref="ImGearART.ImGearARTSelectionType"/> of the mark.</value>
        /// <remarks><para>This property returns the type of the mark based on the types enumerated in the <see cref="ImGearART.ImGearARTSelectionType"/>. 
        /// selection types. Some types of marks provide additional information about the type of mark available through additional 
        /// properties of the class.</para>
        /// </remarks>
        /// <seealso cref="ImGearARTMark.Type"/>
        public override ImGearARTSelectionType SelectionType
        {
            get
            {
                CheckAccess(ImGearARTAccessRights.View);
                return ImGearARTSelectionType.Rectangle;
            }
        }

        /// <summary>
        /// Gets or sets the x coordinate of the left top corner of the rectangle
        /// that frames the rich text.
        /// </summary>
        /// <value><para>An <b>int</b> specifying the coordinate in pixels 
        /// relative to the top left corner of the page.</para></value>
        public int X
        {
            get
            {
                CheckAccess(ImGearARTAccessRights.View);
                return mRtControl.RtfXml.Bounds.X;
            }
            set
            {
                CheckAccess(ImGearARTAccessRights.Move);
                // The event is raised only on a real change. Move, Rotate, Flip and Scale rely on
                // this when they set all four bounds.
                if (mRtControl.RtfXml.Bounds.X != value)
                {
                    int oldValue = X;
                    mRtControl.RtfXml.Bounds.X = value;
                    OnPropertyChanged("X", oldValue, value);
                }
            }
        }

        /// <summary>
        /// Gets or sets the y coordinate of the left top corner of the rectangle
        /// that frames the rich text.
        /// </summary>
        /// <value><para>An <b>int</b> specifying the y-coordinate in pixels 
        /// relative to the top left corner of the page.</para></value>
        public int Y
        {
            get
            {
                CheckAccess(ImGearARTAccessRights.View);
                return mRtControl.RtfXml.Bounds.Y;
            }
            set
            {
                CheckAccess(ImGearARTAccessRights.Move);
                if (mRtControl.RtfXml.Bounds.Y != value)
                {
                    int oldValue = Y;
                    mRtControl.RtfXml.Bounds.Y = value;
                    OnPropertyChanged("Y", oldValue, value);
                }
            }
        }

        /// <summary>
        /// Gets or sets the width of the rectangle that frames the rich text.
        /// </summary>
        /// <value><para>An <b>int</b> specifying the width in pixels of the rectangle.</para></value>
        public int Width
        {
            get
            {
                CheckAccess(ImGearARTAccessRights.View);
                return mRtControl.RtfXml.Bounds.Width;
            }
            set
            {
                CheckAccess(ImGearARTAccessRights.Resize);
                if (mRtControl.RtfXml.Bounds.Width != value)
                {
                    int oldValue = Width;
                    mRtControl.RtfXml.Bounds.Width = value;
                    OnPropertyChanged("Width", oldValue, value);
                }
            }
        }

        /// <summary>
        /// Gets or sets the height of the rectangle that frames the rich text.
        /// </summary>
        /// <value><para>An <b>int</b> specifying the height in pixels of the rectangle.</para></value>
        public int Height
        {
            get
            {
                CheckAccess(ImGearARTAccessRights.View);
                return (mRtControl.RtfXml.Bounds.Height);
            }
            set
            {
                CheckAccess(ImGearARTAccessRights.Resize);
                if (mRtControl.RtfXml.Bounds.Height != value)
                {
                    int oldValue = Height;
                    mRtControl.RtfXml.Bounds.Height = value;
                    OnPropertyChanged("Height", oldValue, value);
                }
            }
        }

        /// <summary>
        /// Gets or sets the <b>bool</b> that sets whether rich text should be visible or not.
        /// </summary>
        /// <value><para>If set to <b>true</b> then rich text is displayed otherwise
        /// rich text is not displayed.</para>
        /// </value>
        public override bool Visible
        {
            get
            {
                CheckAccess(ImGearARTAccessRights.View);
                return mRtControl.RtfXml.Mark.Visible;
            }
            set
            {
                CheckAccess(ImGearARTAccessRights.Edit);
                if (mRtControl.RtfXml.Mark.Visible != value)
                {
                    bool oldValue = Visible;
                    this.mRtControl.RtfXml.Mark.Visible = value;
                    OnPropertyChanged("Visible", oldValue, value);
                }
            }
        }

        /// <summary>
        /// Gets or sets the rich text string of the Rich Text mark.
        /// </summary>
        /// <value><para>A standard <see cref="string"/> that contains the text of the Rich Text mark.</para></value>
        public string Rtf
        {
            get
            {
                CheckAccess(ImGearARTAccessRights.View);
                // The control is created with the field and is never cleared in this class, so the
                // empty-string branch is only a fallback.
                if (mRtControl != null)
                {
                    return mRtControl.Rtf;
                }
                return "";
            }
            set
            {
                CheckAccess(ImGearARTAccessRights.Edit);
                // The comparison uses the current RTF as returned by the control, so a value that
                // the control normalises differently still counts as a change.
                if (mRtControl != null && mRtControl.Rtf != value)
                {
                    string oldValue = Rtf;
                    SetRtf(value);
                    OnPropertyChanged("Rtf", oldValue, value);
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
                return (ImGearARTMarkType)mRtControl.RtfXml.Mark.Type;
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
                return ArtPageConverter.RectangleFromXml(mRtControl.RtfXml.Bounds);
            }
        }

        /// <summary>
        /// Gets a <see cref="ImGearARTRichTextControl"/> object.
        /// </summary>
        /// <value>Returns a object of type <see cref="ImGearARTRichTextControl"/> that allows working with the TextBox control.</value>
        [Obsolete("This property's type depends on System.Windows.Forms and will be removed from the public API in a future release. Use Rtf property instead.")]
        public ImGearARTRichTextControl Control
        {
            get
            {
                CheckAccess(ImGearARTAccessRights.View);
                return mRtControl;
            }
        }

        /// <summary>
        /// Gets or sets the orientation of the mark.
        /// </summary>
        /// <value>An <see cref="ImageGear.Core.ImGearOrientationModes"/> value.</value>
        public ImGearOrientationModes Orientation
        {
            get
            {
                CheckAccess(ImGearARTAccessRights.View);
                return (ImGearOrientationModes)mRtControl.RtfXml.Orientation;
            }
            set
            {
                CheckAccess(ImGearARTAccessRights.Edit);
                if (mRtControl.RtfXml.Orientation != (int) value)
                {
                    ImGearOrientationModes oldValue = Orientation;
                    mRtControl.RtfXml.Orientation = (int)value;
                    OnPropertyChanged("Orientation", oldValue, value);
                }
            }
        }

        /// <summary>
        /// Gets or sets the opacity of the Rich Text mark.
        /// </summary>
        /// <value>An <b>int</b> specifying the opacity of the Rich Text mark.</value>
        public int Opacity
        {
            get
            {
                CheckAccess(ImGearARTAccessRights.View);
                return mRtControl.RtfXml.Opacity;
            }
            set
            {
                CheckAccess(ImGearARTAccessRights.Edit);
                if (mRtControl.RtfXml.Opacity != value)
                {
                    int oldValue = Opacity;
                    mRtControl.RtfXml.Opacity = value;
                    OnPropertyChanged("Opacity", oldValue, value);
                }
            }
        }

        /// <summary>
        /// Gets or sets the fill color of the Rich Text mark.
        /// </summary>
        /// <value>The IImGearRGBQuad object representing the non-transparent color within the text box.</value>
        public IImGearRGBQuad FillColor
        {
            get
            {
                CheckAccess(ImGearARTAccessRights.View);
                return ArtPageConverter.RgbQuadFromXml(mRtControl.RtfXml.FillColor);
            }
            set
            {
                CheckAccess(ImGearARTAccessRights.Edit);

                // In legacy appearance fill changes are silently dropped and no event is raised.
                if (IsLegacyAppearanceModeEnabled)
                {
                    return;
                }

                if (value != null)
                {
                    Color color = Color.FromArgb((int)value.Red, (int)value.Green, (int)value.Blue);
                    // Only the control's BackColor is compared and set here. Whether the XML fill
                    // colour follows is up to the control.
                    if (mRtControl.BackColor != color)
                    {
                        IImGearRGBQuad oldValue = FillColor;
                        this.mRtControl.BackColor = color;
                        OnPropertyChanged("FillColor", oldValue, value);
                    }
                }
                else
                {
                    // FillColor is nullable, and we support user explicitly setting to null
                    if (mRtControl.RtfXml.FillColor != null)
                    {
                        IImGearRGBQuad oldValue = FillColor;
                        mRtControl.RtfXml.FillColor = null;
                        mRtControl.BackColor = Color.White;
                        OnPropertyChanged("FillColor", oldValue, value);
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the border of the move rich text control border.
        /// </summary>
        /// <value>The border.</value>
        public ImGearARTBorder Border
        {
            // Each read returns a border object built from the stored XML line and wires its
            // change events back to this mark. Edits made on that object then surface as "Border"
            // changes.
            get
            {
                CheckAccess(ImGearARTAccessRights.View);
                ImGearARTBorder border = ArtPageConverter.BorderFromXml(mRtControl.RtfXml.Border);

                if (border != null)
                {
                    border.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(this.Border_PropertyChanged);
                    border.ARTPropertyChanged += new ARTPropertyChangedEventHandler(this.Border_ARTPropertyChanged);
                }

                return border;
            }
            set
            {
                CheckAccess(ImGearARTAccessRights.Edit);

                if (value != null)
                {
                    // This compares references, so assigning a different border object with equal
                    // settings still replaces the XML line and raises an event.
                    if (this.mRtControl.RtfXml.Border != value.XmlLine)
                    {
                        ImGearARTBorder oldBorder = Border;
                        this.mRtControl.RtfXml.Border = value.XmlLine;
                        OnPropertyChanged("Border", oldBorder, value);
                    }
                }
                else
                {
                    // Border is nullable, and we support user explicitly setting to null
                    if (mRtControl.RtfXml.Border != null)
                    {
                        ImGearARTBorder oldBorder = Border;
                        this.mRtControl.RtfXml.Border = null;
                        OnPropertyChanged("Border", oldBorder, value);
                    }
                }
            }
        }

        /// <summary>
        /// Handles the PropertyChanged event of the border control.
        /// </summary>
        /// <param name="sender">The sender that raised the event.</param>
        /// <param name="e">The event data.</param>
        private void Border_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only proceed if the change event is from the mRtControl.RtfXml.Border
            if (((ImGearARTBorder)sender).XmlLine == mRtControl.RtfXml.Border)
            {
                OnPropertyChanged("Border");
            }
        }

        /// <summary>
        /// Handles the ARTPropertyChanged event of the border control.
        /// </summary>
        /// <param name="sender">The sender that raised the event.</param>
        /// <param name="e">The event data.</param>
        private void Border_ARTPropertyChanged(object sender, ImGearARTPropertyChangedEventArgs e)
        {
            // Only proceed if the change event is from the mRtControl.RtfXml.Border
            if (((ImGearARTBorder)sender).XmlLine == mRtControl.RtfXml.Border)
            {
                OnPropertyChanged("Border." + e.PropertyName, e.OldPropertyValue, e.NewPropertyValue);
            }
        }

        #region Internal Methods

        /// <summary>
        /// Converts the mark to a structure that will be used when the ART is saved.
        /// </summary>
        /// <param name="markData">The structure that receives the mark data.</param>
        internal override void SaveData(MarkData markData)
        {
            // Old-format saving keeps only the bounds and the RTF. Fill, border, opacity and
            // orientation are not written.
            markData.Bounds = ArtPageConverter.RectangleFromXml(mRtControl.RtfXml.Bounds);

            ByteBlockText rt = new ByteBlockText();
            rt.Text = mRtControl.Text;

            markData.AddValue("RICH_TEXT", rt);
        }

        internal ImGearARTRichTextXML GetXmlData()
        {
            return mRtControl.RtfXml;
        }

        internal override object GetStorageValue()
        {
            return GetXmlData();
        }

        /// <summary>
        /// Renders the rich text mark in specified bounds.
        /// </summary>
        /// <param name="d">The view state used for rendering.</param>
        /// <param name="g">The <see cref="System.Drawing.Graphics"/> object used for rendering.</param>
        internal override void Draw(ViewState d, System.Drawing.Graphics g)
        {
            ImGearRectangle rectF = new ImGearRectangle(Bounds);
            Rectangle noResizeRect = d.Owner.ToScreenRectangle(rectF);
            // Origin of the current clip area in screen coordinates. Without clip bounds the
            // origin is (0,0) and no offset is applied.
            Point p = d.Bounds != null ? new Point(d.Bounds.Left, d.Bounds.Top) : new Point();

            // If this is in edit mode, do not render it.
            if (mIsInEditMode)
            {
                return;
            }

            // Skip rendering when the mark lies outside the clipping bounds.
            if (d.Handle != -1 && d.Bounds != null)
            {
                Rectangle reg = GetInflatedRenderBounds(d);
                if (reg.IntersectsWith(new Rectangle(d.Bounds.Left, d.Bounds.Top, d.Bounds.Width, d.Bounds.Height)) == false)
                {
                    return;
                }
            }

            // Take offsets into account, as we need the region aligned with coordinates
            noResizeRect.Offset(-p.X, -p.Y);

            // Determine size of rendition in memory
            ImGearOrientation combined = ImGearOrientation.Combine(d.Owner.Orientation, Orientation);

            int noResizeWidth, noResizeHeight;
            // For 90 or 270 degree orientations the unrotated image has width and height swapped.
            // For example, a 100x40 box is rendered as 40x100 and then rotated back.
            if (ImGearPageDisplay.TestWidthHeightSwapAlign(combined.Value))
            {
                noResizeWidth = rectF.Height;
                noResizeHeight = rectF.Width;
            }
            else
            {
                noResizeWidth = rectF.Width;
                noResizeHeight = rectF.Height;
            }

            Rectangle memRect = new Rectangle(0, 0, noResizeWidth, noResizeHeight);
            // Without page-pixel mapping the size is divided by the device zoom and then converted
            // by the owner. With it, the size is divided by the page-to-default DPI ratio and
            // clamped to at least 1 pixel. For example, width 600 at 300 dpi against a default of
            // 150 gives 300.
            if (ImGearART.DisablePPM)
            {
                // Apply zoom factor
                float zoom = d.Handler.GetGraphics().DpiX / IdentityCoordinateConverter.DefaultDpi;
                memRect.Width = Math.Max(1, d.Owner.ToPixelLength((int)(memRect.Width / zoom)));
                memRect.Height = Math.Max(1, d.Owner.ToPixelLength((int)(memRect.Height / zoom)));
            }
            else
            {
                // Apply resolution factor
                float resFactor = d.Owner.GetPageResolution() / PageCoordinateConverter.DefaultDpi;
                memRect.Width = Math.Max(1, (int)(memRect.Width / resFactor));
                memRect.Height = Math.Max(1, (int)(memRect.Height / resFactor));
            }

            // A zero size would make the Bitmap constructor throw. Both branches clamp
            // to 1.
            Bitmap memImg = new Bitmap(memRect.Width, memRect.Height, g);
            Graphics memGrf = Graphics.FromImage(memImg);
            ImageAttributes memAttr = null;
            try
            {

            // Need to pass the graphics a rectangle in which to draw.
            mRtControl.PrintToDevice(memGrf, memRect);

            // Perform rotation, if needed
            RotateFlipType flipType = ImGearPageDisplay.ConvertOrientToFlipType(combined.Value);
            memImg.RotateFlip(flipType);

            // Set some attributes
            memAttr = new ImageAttributes();
            ColorMatrix matrix = new ColorMatrix();
            matrix.Matrix00 = matrix.Matrix11 = matrix.Matrix22 = 1.0f;
            // Opacity is on a 0–255 scale and maps to alpha. For example, 128 gives about 0.50,
            // and 255 gives fully opaque.
            matrix.Matrix33 = (float)Opacity / (float)byte.MaxValue;
            matrix.Matrix44 = 1.0f;
            memAttr.SetColorMatrix(matrix, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);

            if (!IsLegacyAppearanceModeEnabled)
            {
                // Paint the background fill color.
                if (FillColor != null)
                {
                    // The fill is drawn directly onto the target before the text image, so the
                    // text sits on top of it.
                    Color fillColor = d.ResolveColor(mRtControl.RtfXml.Opacity,
                        (int)FillColor.Red,
                        (int)FillColor.Green,
                        (int)FillColor.Blue);
                    using (SolidBrush b = new SolidBrush(fillColor))
                    {
                        g.FillRectangle(b, noResizeRect);
                    }
                }
            }
            else if (!mIsInEditMode && d.FillModeSetting != ViewState.FillMode.White)
            {
                // In legacy mode, correct the image for a non-white display background.
                using (Bitmap memarizeBackground = new Bitmap(memImg, noResizeRect.Width, noResizeRect.Height))
                using (GdiMaskRenderer corrector = new GdiMaskRenderer(d.Handler, noResizeRect, d.DisplayBackground))
                {
                    // The original bitmap is freed before the reference is replaced by the masked
                    // image. The final Dispose then releases the new one.
                    memImg.Dispose();
                    memImg = corrector.ApplyMask(memarizeBackground);
                    memRect = new Rectangle(0, 0, memarizeBackground.Width, memarizeBackground.Height);
                }
            }

            // This draws the source region memRect stretched into the screen rectangle, with the
            // opacity matrix applied.
            g.DrawImage(memImg,
                noResizeRect,
                0, 0, memRect.Width, memRect.Height,
                GraphicsUnit.Pixel,
                memAttr);

            // Paint the border
            if (!IsLegacyAppearanceModeEnabled && Border != null && Border.Color != null)
            {
                Color color = d.ResolveColor(mRtControl.RtfXml.Opacity,
                    (int)Border.Color.Red, 
                    (int)Border.Color.Green, 
                    (int)Border.Color.Blue);

                // The border is drawn after the image so the text never covers it.
                float borderWidth = d.Owner.ToPixelLength(Border.Width);
                using (Pen borderPen = new Pen(color, borderWidth))
                {
                    ImGearARTBorder.ApplyDashStyle(borderPen, Border.Style);
                    g.DrawRectangle(borderPen, noResizeRect);
                }
            }
            }
            finally
            {
                if (memAttr != null)
                {
                    memAttr.Dispose();
                }
                memGrf.Dispose();
                memImg.Dispose();
            }

            // Update the live region
            mRtControl.Bounds = new Rectangle(noResizeRect.X, noResizeRect.Y, noResizeRect.Width, noResizeRect.Height);
        }

        /// <summary>
        /// Returns a rectangle inflated slightly to handle mark borders.
        /// </summary>
        /// <param name="d">The view state.</param>
        /// <returns>An inflated render bounds rectangle.</returns>
        private Rectangle GetInflatedRenderBounds(ViewState d)
        {
            Rectangle rect = d.Owner.ToScreenRectangle(Bounds);
            // With no border, a 1-unit margin is still added so edge pixels are not culled.
            int borderWidth = (Border == null) ? 1 : Border.Width;
            borderWidth = d.Owner.ToPixelLength(borderWidth);

            return new Rectangle(
                rect.Left - borderWidth,
                rect.Top - borderWidth,
                rect.Width + 2 * borderWidth,
                rect.Height + 2 * borderWidth);
        }

        /// <summary>
        /// Hit test a mark.
        /// </summary>
        /// <param name="testPoint">The test point.</param>
        /// <param name="d">The view state used to convert the point to page coordinates.</param>
        /// <param name="realOnly">if set to <c>true</c> then only test for real mark locations and ignore expanded hit test areas for smaller marks
        /// (such as pivot points, corner markers, etc.)</param>
        /// <returns>
        /// The hit test result.
        /// </returns>
        internal override ImGearARTMarkHitTest HitTestByRendering(ImGearPoint testPoint, ViewState d, bool realOnly)
        {
            ImGearPoint point = d.Owner.ToPagePoint(testPoint);
            // The hit test is a plain rectangle test in page coordinates and ignores orientation
            // and the border.
            if (Bounds.Contains(point))
            {
                return ImGearARTMarkHitTest.ONMARK;
            }

            return ImGearARTMarkHitTest.OUTSIDE;
        }

        /// <summary>
        /// Sets the type of mark. Used only by document.Load function... 
        /// do not call this function yourself.
        /// </summary>
        internal override void InitializeType(ImGearARTMarkType type)
        {
            mRtControl.RtfXml.Mark.Type = (int)type;
        }

        #endregion Internal Functions

        #region Transformations

        /// <summary>
        /// Transforms (moves) this object according to the X and Y distances passed in.
        /// </summary>
        /// <param name="offsetX">The amount to move in the X direction; can be positive or negative.</param>
        /// <param name="offsetY">The amount to move in the Y direction; can be positive or negative.</param>
        public override void Move(int offsetX, int offsetY)
        {
            CheckAccess(ImGearARTAccessRights.Move);
            this.mRtControl.RtfXml.Bounds.X += offsetX;
            this.mRtControl.RtfXml.Bounds.Y += offsetY;

            if (offsetX != 0)
            {
                this.OnPropertyChanged("X");
            }

            if (offsetY != 0)
            {
                this.OnPropertyChanged("Y");
            }
            this.OnMarkMoved(offsetX, offsetY);
        }

        /// <summary>
        /// Transforms (rotates) this object by the angle passed in. The center of rotation is specified
        /// in integral pixel coordinates.
        /// </summary>
        /// <param name="center">The rotation center, in page integral pixel coordinates.</param>
        /// <param name="rotationAngle">The amount to rotate. This angle is limited to some basic values.</param>
        public override void Rotate(ImGearPoint center, Core.ImGearRotationValues rotationAngle)
        {
            // Get the current bounding rect
            ImGearRectangle newImGearRectangle = ArtPageConverter.RectangleFromXml(mRtControl.RtfXml.Bounds);

            // Perform rotation on the bounding rect
            newImGearRectangle = RotateRectangle(center, newImGearRectangle, rotationAngle);

            // CanUndo and CanRedo bracket the individual property sets, so a rotation is recorded
            // as one step.
            CanUndo();

            // Set
            X = newImGearRectangle.Left;
            Y = newImGearRectangle.Top;
            Width = newImGearRectangle.Width;
            Height = newImGearRectangle.Height;
            // The bounds change and the orientation are both applied, so the text is drawn turned
            // along with its box.
            Orientation = CombineOrientation(
                (ImGearOrientationModes)mRtControl.RtfXml.Orientation,
                rotationAngle);

            CanRedo();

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
            // Get the current bounding rect
            ImGearRectangle newImGearRectangle = ArtPageConverter.RectangleFromXml(mRtControl.RtfXml.Bounds);

            // Perform flipping on the bounding rect
            newImGearRectangle = FlipRectangle(center, newImGearRectangle, flipMode);

            CanUndo();

            // Set
            X = newImGearRectangle.Left;
            Y = newImGearRectangle.Top;
            Width = newImGearRectangle.Width;
            Height = newImGearRectangle.Height;
            Orientation = CombineOrientation(
                (ImGearOrientationModes)mRtControl.RtfXml.Orientation,
                flipMode);

            CanRedo();

            // Trigger event
            OnMarkFlipped(center, flipMode);
        }

        /// <summary>
        /// Transforms (scales) this object by the scale factors passed in.
        /// </summary>
        /// <param name="scaleX">A positive <b>float</b> used to stretch or compress the object in the x-direction.</param>
        /// <param name="scaleY">A positive <b>float</b> used to stretch or compress the object in the y-direction.</param>
        public override void Scale(double scaleX, double scaleY)
        {
            // The individual property changes are grouped only if this call opened the group. A
            // group that is already open is left to its owner.
            bool b = TryBeginGroupingHistory();
            
            ImGearRectangle newImGearRectangle = ArtPageConverter.RectangleFromXml(mRtControl.RtfXml.Bounds);
            newImGearRectangle = ScaleRectangle(newImGearRectangle, scaleX, scaleY);
            X = newImGearRectangle.Left;
            Y = newImGearRectangle.Top;
            Width = newImGearRectangle.Width;
            Height = newImGearRectangle.Height;

            // The border width is rounded up after scaling, so a thin border does not collapse to
            // zero.
            if (mRtControl.RtfXml.Border != null) Border.Width = ScaleSizeCeiling(mRtControl.RtfXml.Border.Width, scaleX, scaleY);

            if (b)
            {
                bool b2 = TryEndGroupingHistory();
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
            AnnotationGeometry CoordConvert = new AnnotationGeometry(pageDisplay);

            int d;
            if (Border == null || Border.Color == null || Border.Width <= 0)
            {
                d = 0;
            }
            else
            {
                // Half the border width plus one covers a pen centred on the edge. For example,
                // width 5 gives a margin of 3.
                d = (Border.Width / 2) + 1;
            }

            CoordConvert.AddPoint(new ImGearPoint(X - d, Y - d));
            CoordConvert.AddPoint(new ImGearPoint(X + this.Width + d, Y + this.Height+ d));
            CoordConvert.AddSelectionOutline(this.SelectionType, this.SelectionPoints, 4, this.Bounds, 4);
            return CoordConvert.GetBounds();
        }

        #endregion Transformations

        #region MarkSerializable interface implementation

        /// <summary>
        /// Stores the serialized user data and the attributes into the mark XML.
        /// </summary>
        internal override void Refresh()
        {
            if (mRtControl.RtfXml != null && mRtControl.RtfXml.Mark != null)
            {
                mRtControl.RtfXml.Mark.UserData = SerializeUserData();
                SaveAttributes(mRtControl.RtfXml.Mark);
            }
        }

        /// <summary>
        /// Restores the user data and the attributes from the mark XML.
        /// </summary>
        /// <param name="p">The load events holder.</param>
        internal override void Attach(LoadEventsHolder p)
        {
            userDataValue = null;
            if (mRtControl.RtfXml != null)
            {
                // User data is read only when present, and userDataValue is cleared first so
                // stale data never survives a reload; the attributes are loaded either way.
                if (mRtControl.RtfXml.Mark != null && mRtControl.RtfXml.Mark.UserData != null && mRtControl.RtfXml.Mark.UserData.Length > 0)
                {
                    SetUserDataText(mRtControl.RtfXml.Mark.UserData);
                }
                if (mRtControl.RtfXml.Mark != null)
                {
                    LoadAttributes(mRtControl.RtfXml.Mark);
                }
            }
        }

        #endregion

        /// <summary>
        /// Starts editing mode.
        /// </summary>
        /// <param name="pageView">A <see cref="IImGearScrollableView"/> object.</param>
        /// <param name="pageDisplay">A <see cref="ImGearPageDisplay"/> object.</param>
        /// <returns><b>true</b> if everything is OK otherwise <b>false</b>.</returns>
        public bool BeginEdit(IImGearScrollableView pageView, ImGearPageDisplay pageDisplay)
        {
            CheckAccess(ImGearARTAccessRights.Edit);

            bool retVal = true;
            // The flag is set before the control is shown, so any redraw triggered by adding the
            // control skips painting the mark.
            mIsInEditMode = true;
            try
            {
                Graphics editGraph = ((UserControl)pageView).CreateGraphics();
                ViewTransform d = new PageCoordinateConverter(pageView, pageDisplay, (ImGearARTPage)pageDisplay.ARTPage, editGraph, 0, 0);
                Rectangle rectControl = d.ToScreenRectangle(Bounds);
                editGraph.Dispose();

                mRtControl.Bounds = rectControl;

                // Specify the scale
                mRtControl.ZoomFactor =
                    ((float)rectControl.Width) /
                    ((float)(Bounds.Width));

                // Make it visible 
                mRtControl.Visible = true;
                ((UserControl) pageView).Controls.Add(mRtControl);
                ((UserControl) pageView).Update();
                bool result = mRtControl.Focus();

                // Record the old RTF string
                mOldRtfString = Rtf;
            }
            catch (Exception)
            {
                retVal = false;
                // On failure the control is removed again and edit mode is cleared before false is
                // returned.
                EndEdit(pageView);
            }

            return retVal;
        }

        /// <summary>
        /// End edit mode.
        /// </summary>
        /// <param name="pageView">A <see cref="IImGearScrollableView"/> object.</param>
        public void EndEdit(IImGearScrollableView pageView)
        {
            CheckAccess(ImGearARTAccessRights.Edit);

            mIsInEditMode = false;
            mRtControl.Visible = false;
            ((UserControl)pageView).Controls.Remove(mRtControl);
            ((UserControl)pageView).Update();

            // Raise the event from the rich text control, as none of the
            // TextBox events are useful for detecting when we are done editing
            if (mOldRtfString != Rtf)
            {
                OnPropertyChanged("Rtf", mOldRtfString, Rtf);
                mOldRtfString = Rtf;
            }
        }

        /// <summary>
        /// Sets the RTF string.
        /// </summary>
        /// <param name="rtfString">A string specifying the RTF content.</param>
        private void SetRtf(string rtfString)
        {
            try
            {
                mRtControl.Rtf = rtfString;
            }
            catch (ArgumentException)
            {
                // The control throws ArgumentException for RTF it cannot parse. This is reported
                // as an invalid parameter.
                ImGearException.ThrowError(ImGearErrorCodes.INVALID_PARAM, "Invalid RTF: " + rtfString + ". Must be using ASCII encoding.");
            }
        }
    }
}
