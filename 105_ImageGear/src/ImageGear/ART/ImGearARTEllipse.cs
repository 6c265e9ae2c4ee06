using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using SD = System.Drawing;
using ImageGear.Core;
using ImageGear.Formats;
using ImageGear.Display;

using ImageGear.ART.XML;

using AnnotationConversion;


namespace ImageGear.ART
{
    /// <summary>
    /// Defines the ImGearARTEllipse class. The ImGearARTEllipse class provides methods and properties
    /// for adding an ellipse to a document.
    /// </summary>
    public class ImGearARTEllipse : ImGearARTMark, IImGearARTEllipse
    {
        //---------------------------------------------------------------------
        #region ImGearARTEllipse
        //---------------------------------------------------------------------

        // XML object...
        private ImageGear.ART.XML.ImGearARTEllipseXML m_oEllipseXML = ArtPageConverter.CreateXmlEllipse();

        /// <summary>
        /// Wraps an existing XML ellipse from a loaded page; the default XML object created by the
        /// field initialiser is replaced.
        /// </summary>
        internal ImGearARTEllipse(ImageGear.ART.XML.ImGearARTEllipseXML value)
            : base(ImGearARTMarkType.ELLIPSE)
        {
            m_oEllipseXML = value;
        }

        /// <summary>
        /// Builds the ellipse from legacy mark data; F selects whether LB is the fill colour or the
        /// border colour.
        /// </summary>
        internal ImGearARTEllipse(MarkData value)
            : base(ImGearARTMarkType.ELLIPSE)
        {
            // initalize XML data...
            m_oEllipseXML.Bounds = ArtPageConverter.XmlRectFromRectangle(value.Bounds);

            // Mark types other than these two leave both fill and border unset.
            switch ((ImGearARTMarkType)value.Type)
            {
                case ImGearARTMarkType.FILLED_ELLIPSE:
                    {
                        // Goes through the public setter, so the Edit access check and a
                        // property-change notification happen during construction.
                        FillColor = value.Color;
                        break;
                    }

                case ImGearARTMarkType.HOLLOW_ELLIPSE:
                    {
                        m_oEllipseXML.Border = ArtPageConverter.CreateXmlLineStyled(value.Width, value.Style, value.Color);
                        break;
                    }
            }

            // Legacy mode stores highlighter state in S; the modern mode instead maps a non-zero S
            // to the default translucent opacity.
            if (ImGearART.IsLegacyAppearanceModeEnabled)  // AppearanceMode  
            {
                IsHighlighter = !(value.Opacity == 0);
            }
            else
            {
                if (value.Opacity != 0)
                {
                    Opacity = MarkData.HighlighterOpacity;
                }
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ImGearARTEllipse"/> class.
        /// </summary>
        /// <param name="rect">The rectangle that encloses the ellipse.</param>
        /// <param name="fillColor">The ellipse's background color.</param>
        public ImGearARTEllipse(IImGearRectangle rect, IImGearRGBQuad fillColor)
            :base(ImGearARTMarkType.ELLIPSE)
        {
            // initalize XML data...
            m_oEllipseXML.Bounds = ArtPageConverter.XmlRectFromRectangle(rect);
            m_oEllipseXML.FillColor = ArtPageConverter.XmlRgbFromQuad(fillColor);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ImGearARTEllipse"/> class.
        /// </summary>
        /// <param name="rect">The rectangle that encloses the ellipse.</param>
        /// <param name="borderColor">The border's color.</param>
        /// <param name="borderStyle">The border's style.</param>
        /// <param name="borderWidth">The border's width.</param>
        public ImGearARTEllipse(IImGearRectangle rect, IImGearRGBQuad borderColor, ImGearARTPenStyle borderStyle, int borderWidth)
            :base(ImGearARTMarkType.ELLIPSE)
        {
            // initalize XML data...
            m_oEllipseXML.Bounds = ArtPageConverter.XmlRectFromRectangle(rect);
            m_oEllipseXML.Border = ArtPageConverter.CreateXmlLineStyled(borderWidth, (int) borderStyle, borderColor);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ImGearARTEllipse"/> class.
        /// </summary>
        /// <param name="rect">The rectangle that encloses the ellipse.</param>
        /// <param name="fillColor">The ellipse's background color.</param>
        /// <param name="borderColor">The border's color.</param>
        /// <param name="borderStyle">The border's style.</param>
        /// <param name="borderWidth">The border's width.</param>
        /// <param name="opacity">The opacity of fillColor.</param>
        public ImGearARTEllipse(IImGearRectangle rect, IImGearRGBQuad fillColor, IImGearRGBQuad borderColor, ImGearARTPenStyle borderStyle, int borderWidth, int opacity)
            :base(ImGearARTMarkType.ELLIPSE)
        {
            // initalize XML data...
            m_oEllipseXML.Bounds = ArtPageConverter.XmlRectFromRectangle(rect);
            m_oEllipseXML.FillColor = ArtPageConverter.XmlRgbFromQuad(fillColor);
            m_oEllipseXML.Border = ArtPageConverter.CreateXmlLineStyled(borderWidth, (int) borderStyle, borderColor);
            // Opacity is taken as given; the property documents a range of 0 to 255, with 255
            // fully opaque.
            m_oEllipseXML.Opacity = opacity;
        }

        /// <summary>
        /// Gets or sets the rectangle area encompassing the ellipse, based on its top, left, height and width parameters. 
        /// </summary>
        public int X
        {
            get
            {
                // Check access rights
                CheckAccess(ImGearARTAccessRights.View);
        	return m_oEllipseXML.Bounds.X;
            }
            set
            {
                // Check access rights
                CheckAccess(ImGearARTAccessRights.Move);

                // Bounds are edited in place on the XML object, so the stored rectangle and these
                // properties always agree.
                if (m_oEllipseXML.Bounds.X != value)
                {
                    // Save the old value
                    int oldVal = X;

                    // Set the new value
    		    m_oEllipseXML.Bounds.X = value;

                    // Notify the page that the position has been changed
                    OnPropertyChanged("X", oldVal, value);
                }
            }
        }
        /// <summary>
        /// Gets or sets the rectangle area encompassing the ellipse, based on its top, left, height and width parameters. 
        /// </summary>
        public int Y
        {
            get
            {
                // Check access rights
                CheckAccess(ImGearARTAccessRights.View);

            	return m_oEllipseXML.Bounds.Y;
            }
            set
            {
                // Check access rights
                CheckAccess(ImGearARTAccessRights.Move);

                if (m_oEllipseXML.Bounds.Y != value)
                {
                    // Save the old value
                    int oldVal = Y;

                    // Set the new value
    		    m_oEllipseXML.Bounds.Y = value;

                    // Notify the page that the position has been changed
                    OnPropertyChanged("Y", oldVal, value);
                }
            }
        }
        /// <summary>
        /// Gets or sets the rectangle area encompassing the ellipse, based on its top, left, height and width parameters. 
        /// </summary>
        public int Width
        {
            get
            {
                // Check access rights
                CheckAccess(ImGearARTAccessRights.View);

            	return m_oEllipseXML.Bounds.Width;
            }
            set
            {
                // Check access rights
                CheckAccess(ImGearARTAccessRights.Resize);

                if (m_oEllipseXML.Bounds.Width != value)
                {
                    // Save the old value
                    int oldVal = Width;

                    // Set the new value
    		    m_oEllipseXML.Bounds.Width = value;

                    // Notify the page that the size has been changed
                    OnPropertyChanged("Width", oldVal, value);
                }
            }
        }

         /// <summary>
        /// Gets or sets the rectangle area encompassing the ellipse, based on its top, left, height and width parameters. 
        /// </summary>
        public int Height
        {
            get
            {
                // Check access rights
                CheckAccess(ImGearARTAccessRights.View);

            	return m_oEllipseXML.Bounds.Height;
            }
            set
            {
                // Check access rights
                CheckAccess(ImGearARTAccessRights.Resize);

                if (m_oEllipseXML.Bounds.Height != value)
                {
                    // Save the old value
                    int oldVal = Height;

                    // Set the new value
    		    m_oEllipseXML.Bounds.Height = value;

                    // Notify the page that the size has been changed
                    OnPropertyChanged("Height", oldVal, value);
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the ellipse should be displayed with the document.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if visible; otherwise, <c>false</c>.
        /// </value>
        public override bool Visible
        {
            get
            {
                // Check access rights
                CheckAccess(ImGearARTAccessRights.View);

                return m_oEllipseXML.Mark.Visible;
            }
            set
            {
                // Check access rights
                CheckAccess(ImGearARTAccessRights.Edit);

                if (m_oEllipseXML.Mark.Visible != value)
                {
                    // Save the old value
                    bool oldVal = Visible;

                    // Set the new value
                    m_oEllipseXML.Mark.Visible = value;

                    // Notify the page that the visibility has been changed
                    OnPropertyChanged("Visible", oldVal, value);
                }
            }
        }

        /// <summary>
        /// Gets the type of the mark.
        /// </summary>
        /// <value>The mark type.</value>
        public override ImGearARTMarkType Type
        {
            get
            {
                // Check access rights
                CheckAccess(ImGearARTAccessRights.View);

                return (ImGearARTMarkType)m_oEllipseXML.Mark.Type;
            }
        }

        /// <summary>
        /// Gets the rectangle that defines mark's dimensions.
        /// This property extend ImGearARTMark's members implementation.
        /// </summary>
        /// <value>The rectangle that encloses the ellipse.</value>
        public override ImGearRectangle Bounds
        {
            get
            {
                // Check access rights
                CheckAccess(ImGearARTAccessRights.View);

                // Built from the public getters, so each of the four reads repeats the View access
                // check.
                return new ImGearRectangle(X, Y, Width, Height);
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

                return ImGearARTSelectionType.Rectangle;
            }
        }

        /// <summary>
        /// Get or set if the filled ellipse is an ellipse or a highlighter
        /// </summary>
        public bool IsHighlighter
        {
            get
            {
                // Check access rights
                CheckAccess(ImGearARTAccessRights.View);

                return m_oEllipseXML.IsHighlighter;
            }
            set
            {
                // Check access rights
                CheckAccess(ImGearARTAccessRights.Edit);

                if (m_oEllipseXML.IsHighlighter != value)
                {
                    // Save the old value
                    bool oldVal = IsHighlighter;

                    // Set the new value
                    m_oEllipseXML.IsHighlighter = value;

                    // Notify the page that the status has been changed
                    OnPropertyChanged("IsHighlighting", oldVal, value);
                }
            }
        }

        /// <summary>
        /// Gets or sets the background color of the ellipse.
        /// This property extend ImGearARTMark's members implementation.
        /// </summary>
        public IImGearRGBQuad FillColor
        {
            get
            {
                // Check access rights
                CheckAccess(ImGearARTAccessRights.View);

                return ArtPageConverter.RgbQuadFromXml((m_oEllipseXML.FillColor as ImageGear.ART.XML.ImGearARTXMLrgb));
            }
            set
            {
                // Check access rights
                CheckAccess(ImGearARTAccessRights.Edit);

                // The colour is converted before storing; the check compares the colour values.
                ImageGear.ART.XML.ImGearARTXMLrgb newColor;
                newColor = ArtPageConverter.XmlRgbFromQuad(value);
                // Save the old value
                IImGearRGBQuad oldVal = FillColor;

                if (oldVal == null ? value != null : (value == null || oldVal.Red != value.Red || oldVal.Green != value.Green || oldVal.Blue != value.Blue))
                {
                    // Set the fill color
                    m_oEllipseXML.FillColor = newColor;

                    // Notify the page that the fill color has been changed
                    OnPropertyChanged("FillColor", oldVal, value);
                }
            }
        }

        /// <summary>
        /// Gets or sets the border parameters.
        /// This property extend ImGearARTMark's members implementation.
        /// </summary>
        public ImGearARTBorder Border
        {
            get
            {
                // Check access rights
                CheckAccess(ImGearARTAccessRights.View);

                ImGearARTBorder retVal;
                // A new border wrapper is built on every read; handlers are attached to each
                // wrapper so edits made through it are reported back by this mark.
                retVal = ArtPageConverter.BorderFromXml(m_oEllipseXML.Border);
                if (retVal != null)
                {
                    retVal.PropertyChanged += new PropertyChangedEventHandler(Border_PropertyChanged);
                    retVal.ARTPropertyChanged += new ARTPropertyChangedEventHandler(Border_ARTPropertyChanged);
                }

                return retVal;
            }
            set
            {
                // Check access rights
                CheckAccess(ImGearARTAccessRights.Edit);
                
                if (value != null)
                {
                    // Stores the wrapper's XML line itself, so later changes made through the same
                    // wrapper alter this ellipse directly.
                    if (m_oEllipseXML.Border != value.XmlLine)
                    {
                        // Store existing border value
                        ImGearARTBorder oldVal = Border;

                        // Set new border value
                        m_oEllipseXML.Border = value.XmlLine;

                        // Notify page that the mark's border setting has been changed
                        OnPropertyChanged("Border", oldVal, value);
                    }
                }
                else
                {
                    if (m_oEllipseXML.Border != null)
                    {
                        // Store existing border value
                        ImGearARTBorder oldVal = Border;

                        // Reset new border value
                        m_oEllipseXML.Border = null;

                        // Notify page that the mark's border setting has been changed
                        OnPropertyChanged("Border", oldVal, value);
                    }
                }
            
            }
        }
        private void Border_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Events from wrappers whose line is no longer this mark's border are ignored, so a
            // border replaced earlier stops raising notifications here.
            if (((ImGearARTBorder)sender).XmlLine == m_oEllipseXML.Border)
            {
                OnPropertyChanged("Border");
            }
        }
        private void Border_ARTPropertyChanged(object sender, ImGearARTPropertyChangedEventArgs e)
        {
            if (((ImGearARTBorder)sender).XmlLine == m_oEllipseXML.Border)
            {
                // Nested changes are reported with a Border. prefix, e.g. a width change arrives
                // as Border.Width.
                OnPropertyChanged("Border." + e.PropertyName, e.OldPropertyValue, e.NewPropertyValue);
            }
        }

        /// <summary>
        /// Gets or sets the opacity used to draw the ImGearARTMarkType.ELLIPSE
        /// </summary>
        /// <value>The opacity ranges from 0(almost completely transparent) to 255(completely opaque)/>.</value>
        public int Opacity
        {
            get
            {
                // Check access rights
                CheckAccess(ImGearARTAccessRights.View);

                return m_oEllipseXML.Opacity;
            }
            set
            {
                // Check access rights
                CheckAccess(ImGearARTAccessRights.Edit);

                if (m_oEllipseXML.Opacity != value)
                {
                    // Save the old value
                    int ioldVal = Opacity;
                    // Set the new value
                    m_oEllipseXML.Opacity = value;

                    // Notify the page that the opacity has been changed
                    OnPropertyChanged("Opacity", ioldVal, value);
                }
            }
        }

        /// <summary>
        /// Converts XML object to internal class.
        /// </summary>
        internal override void SaveData(MarkData value)
        {
            value.Bounds = ArtPageConverter.RectangleFromXml(m_oEllipseXML.Bounds);

            // LB is shared: if both a border and a fill exist, the fill colour written next
            // overwrites the border colour.
            if (Border != null)
            {
                value.Color = new ImGearRGBQuad(Border.Color);
                value.Width = Border.Width;
                value.Style = (int)Border.Style;
            }

            if (FillColor != null)
            {
                value.Color = new ImGearRGBQuad(FillColor);
            }

            if (ImGearART.IsLegacyAppearanceModeEnabled)  // AppearanceMode  
            {
                value.Opacity = IsHighlighter ? 1 : 0;
            }
            else
            {
                // Only opacity below 255 sets S; a fully opaque ellipse leaves S at whatever value
                // the caller's MarkData already held.
                if (Opacity < 255)
                {
                    value.Opacity = 1;
                }
            }
        }

        internal ImGearARTEllipseXML GetXml()
        {
            return m_oEllipseXML;
        }

        /// <summary>
        /// Return the XML data for copying.
        /// </summary>
        internal override object GetStorageValue()
        {
            return GetXml();
        }

        /// <summary>
        /// Paints ellipse artistic mark.
        /// </summary>
        internal override void Draw(ViewState pPainter, Graphics graphics)
        {
            Point location;
            location = new Point();
            ImGearRectangle r = new ImGearRectangle(Bounds);

            Rectangle dstRect = ToDeviceRectangle(pPainter.Owner, location, r);

            // Defaults to 1 when there is no coloured border so the highlighter bitmap still
            // leaves a one-pixel margin.
            int borderWidth = 1;
            if (Border != null)
            {
                if (Border.Color != null)
                {
                    borderWidth = pPainter.Owner.ToPixelLength(Border.Width);
                }
            }

            // A handle of -1 means no dirty rectangle is in effect; otherwise painting is skipped
            // when the mark, grown by its border, lies wholly outside the dirty area.
            if (pPainter.Handle != -1)
            {
                if (pPainter.Bounds != null)
                {
                    SD.Rectangle markBounds = GetPaintBounds(pPainter);
                    SD.Rectangle rectDirty = new SD.Rectangle(pPainter.Bounds.Left, pPainter.Bounds.Top,
                                                                   pPainter.Bounds.Width, pPainter.Bounds.Height);
                    if (!(markBounds.IntersectsWith(rectDirty)))
                    {
                        return;
                    }
                }
            }
            // A highlighter is painted into an off-screen bitmap and passed through a mask
            // renderer so it blends with the page background; with the white fill mode it is
            // painted directly instead.
            if (IsHighlighter && pPainter.FillModeSetting != ViewState.FillMode.White)
            {
                Rectangle shapeRect = GetPaintBounds(pPainter);

                if (pPainter.Handle != -1 && pPainter.Bounds != null)
                {
                        Rectangle rectDirty = new Rectangle(pPainter.Bounds.Left, pPainter.Bounds.Top,
                                                                    pPainter.Bounds.Width, pPainter.Bounds.Height);
                        // With a dirty area, the bitmap covers only the visible part, and the
                        // ellipse rectangle is shifted into bitmap coordinates. For example, a
                        // shape at 100,50 drawn into a dirty area starting at 120,60 draws at
                        // -20,-10.
                        shapeRect.Intersect(rectDirty);
                        dstRect.Offset(-shapeRect.Left, -shapeRect.Top);
                }
                else
                {
                    // Otherwise the bitmap is placed one border width above and left of the
                    // ellipse, and the ellipse is drawn at that same offset inside it so a thick
                    // border is not clipped.
                    shapeRect.X = dstRect.Left - borderWidth;
                    shapeRect.Y = dstRect.Top - borderWidth;
                    dstRect.X = borderWidth;
                    dstRect.Y = borderWidth;
                }

                // Bitmap throws if the clipped shape rectangle has zero width or height.
                using (Bitmap bitmap3 = new Bitmap(shapeRect.Width, shapeRect.Height))
                {
                    using (Graphics graph = SD.Graphics.FromImage(bitmap3))
                    {
                        Paint(dstRect, pPainter, graph);
                        Bitmap highlight = null;
                        using (GdiMaskRenderer highLighter = new GdiMaskRenderer(pPainter.Handler, shapeRect, pPainter.DisplayBackground))
                        {
                            highlight = highLighter.ApplyMask(bitmap3);

                        }
                        // The masked bitmap is created by ApplyMask and disposed here once drawn.
                        using(highlight) 
                        {
                             graphics.DrawImage(highlight, shapeRect, 0, 0, highlight.Width, highlight.Height, GraphicsUnit.Pixel);
                        }
                    }
                }
            }
            else
            {
                // Paint the mark
                Paint(dstRect, pPainter, graphics);
            }
        }


        private void Paint(Rectangle r, ViewState painter, Graphics graphics)
        {
            Rectangle iRect = r;
            // Highlighters always draw opaque into the bitmap; their translucency comes from the
            // mask step instead of the opacity value.
            int opacity = IsHighlighter ? 255 : m_oEllipseXML.Opacity;

            // Fill the ellipse with the background color
            if (FillColor != null)
            {
                System.Drawing.Color coFill = painter.ResolveColor(opacity, 
                                                (int)FillColor.Red, 
                                                (int)FillColor.Green, 
                                                (int)FillColor.Blue);
                // The brush and the border pen below are disposed after drawing.
                using (SolidBrush brhFill = new SolidBrush(coFill))
                {
                    graphics.FillEllipse(brhFill, iRect);
                }
            }
            // Draw the border
            if (this.Border != null)
            {
                if (this.Border.Color != null)
                {
                    float fWidth = painter.Owner.ToPixelLength(this.Border.Width);
                    System.Drawing.Color coBorder = 
                        painter.ResolveColor(opacity, (int)this.Border.Color.Red, (int)this.Border.Color.Green, (int)this.Border.Color.Blue);
                    using (Pen penBorder = new Pen(coBorder, fWidth))
                    {
                        // Set the border pen style
                        ImGearARTBorder.ApplyDashStyle(penBorder, this.Border.Style);
                        graphics.DrawEllipse(penBorder, iRect);
                    }
                }
            }
        }

       
        
        private Rectangle GetPaintBounds(ViewState painter)
        {
            Rectangle r2 = painter.Owner.ToScreenRectangle(Bounds);
            
            // The border width is counted even when the border has no colour, so paint bounds can
            // be larger than what is drawn.
            int borderWidth = this.Border == null ? 1 : this.Border.Width;
            borderWidth = painter.Owner.ToPixelLength(borderWidth);
            // Grows the device rectangle by one scaled border width on every side. For example, a
            // 10 by 20 rectangle at 5,5 with width 2 becomes 14 by 24 at 3,3.
            r2 = new Rectangle(r2.Left - borderWidth, r2.Top - borderWidth, r2.Width + 2 * borderWidth, r2.Height + 2 * borderWidth);

            return r2;
        }

        private static Rectangle ToDeviceRectangle(ViewTransform pdd, System.Drawing.Point origin, ImGearRectangle rect)
        {
            Rectangle r2 = pdd.ToScreenRectangle(rect);
            r2.X = r2.X - origin.X;
            r2.Y = r2.Y - origin.Y;

            return r2;
        }

        internal override void Draw(MarkVisitor pTransform, MarkBase pZoom, UnitConverter pOffset)
        {
            // Transform the mark to the display viewpoint
            if (pTransform != null)
            {
                pTransform.Visit(this, pZoom, pOffset);
            }
        }

        internal override ImGearARTMarkHitTest HitTestPoint(ImGearDoublePoint ppt, MarkBase pzoom, UnitConverter pOffset, bool hitSelectionHandle)
        {
            // Without page defaults the mark can never be hit.
            if (ImGearARTPage.Defaults != null)
                return ImGearARTPage.Defaults.HitTest(this, ppt, pzoom, pOffset, hitSelectionHandle);
            else
                return ImGearARTMarkHitTest.OUTSIDE;
        }

        internal override void InitializeType(ImGearARTMarkType value)
        {
            m_oEllipseXML.Mark.Type = (int)value;
        }

    /// <summary>
    /// Pass through the move operation to the XML mark
    /// </summary>
    /// <param name="offsetX">The x-coordinate offset.</param>
    /// <param name="offsetY">The y-coordinate offset.</param>
    public override void Move(int offsetX, int offsetY)
    {
        // Check access permissions
        CheckAccess(ImGearARTAccessRights.Move);

        // Move, Rotate and Flip use this pair instead of the grouping calls that Scale uses; the
        // result here is not used.
        bool changed = CanUndo();

        X = X + offsetX;
        Y = Y + offsetY;

        CanRedo();

        // Notify the page that the mark has been moved
        OnMarkMoved(offsetX, offsetY);
    }

    /// <summary>
    /// Pass through the rotate operation to the XML mark
    /// </summary>
    /// <param name="center">The point about which to rotate.</param>
    /// <param name="rotationAngle">The angle of the rotation.</param>
    public override void Rotate(ImGearPoint center, ImGearRotationValues rotationAngle)
    {
        ImGearRectangle r = ArtPageConverter.RectangleFromXml(m_oEllipseXML.Bounds);
        // Rotation is applied to the bounding box, so the ellipse stays axis-aligned and only its
        // box turns; for example, a quarter turn swaps width and height.
        r = ImGearARTMark.RotateRectangle(center, r, rotationAngle);

        bool changed = CanUndo();

        X = r.Left;
        Y = r.Top;
        Width = r.Width;
        Height = r.Height;

        CanRedo();

        // Notify the page that the mark has been rotated
        OnMarkRotated(center, rotationAngle);
    }

    /// <summary>
    /// Pass through the flip operation to the XML mark
    /// </summary>
    /// <param name="center">The point about which to flip.</param>
    /// <param name="flipMode">The way the mark is flipped.</param>
    public override void Flip(ImGearPoint center, ImGearFlipModes flipMode)
    {
        ImGearRectangle r = ArtPageConverter.RectangleFromXml(m_oEllipseXML.Bounds);
        r = ImGearARTMark.FlipRectangle(center, r, flipMode);

        bool changed = CanUndo();

        X = r.Left;
        Y = r.Top;
        Width = r.Width;
        Height = r.Height;

        bool v = CanRedo();

        // Notify the page that the mark has been flipped
        OnMarkFlipped(center, flipMode);
    }

    /// <summary>
    /// Specifies the Scale implementation in the inherited class ImGearARTEllipse.
    /// </summary>
    /// <param name="scaleX">Corresponds to the Horizontal Scale factor by which to scale the Mark.</param>
    /// <param name="scaleY">Corresponds to the Vertical Scale factor by which to scale the Mark.</param>
    public override void Scale(double scaleX, double scaleY)
    {
        bool changed = TryBeginGroupingHistory();

        ImGearRectangle r = ArtPageConverter.RectangleFromXml(m_oEllipseXML.Bounds);
        r = ImGearARTMark.ScaleRectangle(r, scaleX, scaleY);
        X = r.Left;
        Y = r.Top;
        Width = r.Width;
        Height = r.Height;

        if (m_oEllipseXML.Border != null)
        {
            // Rounds the scaled border width up so a thin border does not scale down to zero; this
            // is written through a new wrapper so its change event reaches this mark.
            Border.Width = ImGearARTMark.ScaleSizeCeiling(m_oEllipseXML.Border.Width, scaleX, scaleY);
        }

        if (changed)
            TryEndGroupingHistory();

        // Notify the page that the mark has been scaled
        OnMarkScaled(scaleX, scaleY);
    }

    /// <summary>
    /// Get the total bounds of all the pixels that are used to draw this mark.
    /// This extends the ImGearARTMarkk.GetRenderBounds implementation.
    /// </summary>
    /// <param name="pageDisplay">The page display to draw the mark on - must not be null.</param>
    public override ImGearRectangle GetRenderBounds(IImGearPageDisplay pageDisplay)
    {
        AnnotationGeometry oHelper = new AnnotationGeometry(pageDisplay);

        if ((this.FillColor != null) ||
            (this.Border != null))
        {
            int offset;

            if ((this.Border == null) || (this.Border.Color == null))
            {
                offset = 0;
            }
            else
            {
                // Half the border width on each side plus one pixel. For example, a width of 6
                // gives 4, which the step below raises to 6.
                offset = (oHelper.ScaleToPageResolution(this.Border.Width) / 2) + 1;
            }

            // fudge this a little...
            if (offset > 1)
            {
                // Offsets above 1 grow by half again, truncated, e.g. 4 becomes 6 and 3 becomes 4.
                offset += (int)(offset * 0.5);
            }

            oHelper.AddPoint(new ImGearPoint((this.X - offset), (this.Y - offset)));
            oHelper.AddPoint(new ImGearPoint((this.X + this.Width + offset), (this.Y + this.Height + offset)));
        }
        // Selection handles are always included, even for an ellipse with neither fill nor border.
        oHelper.AddSelectionOutline(this.SelectionType, this.SelectionPoints, 4, this.Bounds, 4);

        return (oHelper.GetBounds());
    }

    internal override void Refresh()
    {
        if ((m_oEllipseXML != null) && (m_oEllipseXML.Mark != null))
        {
            // User data is serialised into the XML before the attributes, so the stored mark holds
            // the current values before it is written out.
            m_oEllipseXML.Mark.UserData = SerializeUserData();

            // write the properties to the mark XML...
            SaveAttributes(m_oEllipseXML.Mark);
        }
    }

    internal override void Attach(LoadEventsHolder value)
    {
        // Cleared first so a mark loaded without user data does not keep an earlier value.
        userDataValue = null;
        
        if (m_oEllipseXML != null)
        {
            if (m_oEllipseXML.Mark != null)
            {
                if (m_oEllipseXML.Mark.UserData != null)
                {
                    // User data is read only when present and not empty; the attributes are
                    // loaded either way.
                    if (m_oEllipseXML.Mark.UserData.Length > 0)
                    {
                        // read from the user data...
                        SetUserDataText(m_oEllipseXML.Mark.UserData);
                    }
                }

                // read properties...
                LoadAttributes(m_oEllipseXML.Mark);
            }
        }
    }

    //-------------------------------------------------
    #endregion
    //-------------------------------------------------
}
}
