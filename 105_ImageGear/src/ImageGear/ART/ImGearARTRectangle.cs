using System;
using System.ComponentModel;
using System.Drawing;
using AnnotationConversion;
using ImageGear.ART.XML;
using ImageGear.Core;
using ImageGear.Display;

namespace ImageGear.ART
{
    /// <summary>
    /// The ImGearARTRectangle is a <see cref="ImageGear.ART.ImGearARTMark"/> class that represents 
    /// a rectangle annotation.  You can set a border style and fill color.
    /// </summary>
    /// 
    /// <include file='..\docs.xml' path='docs/halpha1/class[@name="ImGearARTRectangle"]/*'></include>
    /// 
    public class ImGearARTRectangle : ImGearARTMark, IImGearARTRectangle
    {
        /// <summary>
        /// Every instance starts with a fresh stored record. The constructor that takes XML
        /// replaces it with the given record instead.
        /// </summary>
        private ImGearARTRectangleXML markXml = ArtPageConverter.CreateXmlRectangleMark();

        internal ImGearARTRectangle(ImGearARTRectangleXML xml)
            : base(ImGearARTMarkType.RECTANGLE)
        {
            // Adopts the given record by reference, so later edits write straight into it.
            markXml = xml;
        }

        /// <summary>
        /// Builds the mark from older stored data. The stored mark kind decides whether the colour
        /// becomes the fill or the border.
        /// </summary>
        internal ImGearARTRectangle(MarkData data)
            : base(ImGearARTMarkType.RECTANGLE)
        {
            markXml.Bounds = ArtPageConverter.XmlRectFromRectangle(data.Bounds);

            // Any other stored kind leaves both fill and border unset. Only the bounds and the
            // opacity or highlighter flag are then applied.
            switch ((ImGearARTMarkType)data.Type)
            {
                case ImGearARTMarkType.FILLED_RECTANGLE:
                    FillColor = data.Color;
                    break;

                case ImGearARTMarkType.HOLLOW_RECTANGLE:
                    // Only the hollow kind produces a border. Its width, style and colour come
                    // from the stored data.
                    markXml.Border = ArtPageConverter.CreateXmlLineStyled(data.Width, data.Style, data.Color);
                    break;

                case ImGearARTMarkType.REDACTION:
                    FillColor = data.Color;
                    break;

                case ImGearARTMarkType.HIGHLIGHTER:
                    FillColor = data.Color;
                    break;
            }

            // In legacy mode the stored flag means "highlighter". Otherwise a nonzero flag means
            // reduced opacity, set to the shared default value.
            if (IsLegacyAppearanceModeEnabled)
            {
                IsHighlighter = (data.Opacity != 0);
            }
            else
            {
                if (data.Opacity != 0)
                {
                    Opacity = MarkData.HighlighterOpacity;
                }
            }
        }

        /// <summary>
        /// Constructs an ImGearARTRectangle object.
        /// </summary>
        /// <param name="rect">A rectangle that defines the object's boundaries.</param>
        /// <param name="fillColor">The object's opaque fill color.</param>
        public ImGearARTRectangle(IImGearRectangle rect, IImGearRGBQuad fillColor)
            : base(ImGearARTMarkType.RECTANGLE)
        {
            markXml.Bounds = ArtPageConverter.XmlRectFromRectangle(rect);
            markXml.FillColor = ArtPageConverter.XmlRgbFromQuad(fillColor);
        }

        /// <summary>
        /// Constructs an ImGearARTRectangle object.
        /// </summary>
        /// <param name="rect">A rectangle that defines the object's boundaries.</param>
        /// <param name="borderColor">The color of the border.</param>
        /// <param name="borderStyle">The border's style.</param>
        /// <param name="borderWidth">The width of the border, in pixels.</param>
        public ImGearARTRectangle(IImGearRectangle rect,
                                  IImGearRGBQuad borderColor,
                                  ImGearARTPenStyle borderStyle,
                                  int borderWidth)
            : base(ImGearARTMarkType.RECTANGLE)
        {
            markXml.Bounds = ArtPageConverter.XmlRectFromRectangle(rect);
            markXml.Border = ArtPageConverter.CreateXmlLineStyled(borderWidth, (int)borderStyle, borderColor);
        }

        /// <summary>
        /// Constructs an ImGearARTRectangle object.
        /// </summary>
        /// <param name="rect">A rectangle that defines the object's boundaries.</param>
        /// <param name="fillColor">The object's fill color.</param>
        /// <param name="borderColor">The color of the border.</param>
        /// <param name="borderStyle">The border's style.</param>
        /// <param name="borderWidth">The width of the border, in pixels.</param>
        /// <param name="opacity">The transparency of the rectangle.  The
        /// lower the value, the more transparent the rectangle.  Valid values
        /// are 0-255.</param>
        public ImGearARTRectangle(IImGearRectangle rect,
                                  IImGearRGBQuad fillColor,
                                  IImGearRGBQuad borderColor,
                                  ImGearARTPenStyle borderStyle,
                                  int borderWidth,
                                  int opacity)
            : base(ImGearARTMarkType.RECTANGLE)
        {
            markXml.Bounds = ArtPageConverter.XmlRectFromRectangle(rect);
            markXml.FillColor = ArtPageConverter.XmlRgbFromQuad(fillColor);
            markXml.Border = ArtPageConverter.CreateXmlLineStyled(borderWidth, (int)borderStyle, borderColor);
            markXml.Opacity = opacity;
        }

        /// <summary>
        /// The x position of the rectangle.
        /// </summary>
        public int X
        {
            get
            {
                CheckAccess(ImGearARTAccessRights.View);
                return markXml.Bounds.X;
            }

            set
            {
                CheckAccess(ImGearARTAccessRights.Move);
                if (markXml.Bounds.X != value)
                {
                    // The old value is read through the getter before the store changes, so the
                    // change event can report it.
                    var oldValue = X;
                    markXml.Bounds.X = value;
                    OnPropertyChanged("X", oldValue, value);
                }
            }
        }

        /// <summary>
        /// The y position of the rectangle.
        /// </summary>
        public int Y
        {
            get
            {
                CheckAccess(ImGearARTAccessRights.View);
                return markXml.Bounds.Y;
            }

            set
            {
                CheckAccess(ImGearARTAccessRights.Move);
                if (markXml.Bounds.Y != value)
                {
                    var oldValue = Y;
                    markXml.Bounds.Y = value;
                    OnPropertyChanged("Y", oldValue, value);
                }
            }
        }

        /// <summary>
        /// The width of the rectangle.  If the width is set
        /// too small, the rectangle is not displayed.
        /// </summary>
        public int Width
        {
            get
            {
                CheckAccess(ImGearARTAccessRights.View);
                return markXml.Bounds.Width;
            }

            set
            {
                CheckAccess(ImGearARTAccessRights.Resize);
                if (markXml.Bounds.Width != value)
                {
                    var oldValue = Width;
                    markXml.Bounds.Width = value;
                    OnPropertyChanged("Width", oldValue, value);
                }
            }
        }

        /// <summary>
        /// The height of the rectangle.  If the height is set
        /// too small, the rectangle is not displayed.
        /// </summary>
        public int Height
        {
            get
            {
                CheckAccess(ImGearARTAccessRights.View);
                return markXml.Bounds.Height;
            }

            set
            {
                CheckAccess(ImGearARTAccessRights.Resize);
                if (markXml.Bounds.Height != value)
                {
                    var oldValue = Height;
                    markXml.Bounds.Height = value;
                    OnPropertyChanged("Height", oldValue, value);
                }
            }
        }

        /// <summary>
        /// Whether the mark is visible.
        /// </summary>
        /// <remarks>
        /// It's rarely a good idea to set this property to <b>false</b>, except maybe
        /// temporarily.  Typically, you should remove the mark from the artwork collection
        /// using <see cref="ImGearARTMarkCollection.Remove"/>, or use
        /// the <see cref="ImGearARTMarkCollection.RemoveAt"/> method to remove the mark.
        /// </remarks>
        public override bool Visible
        {
            get
            {
                CheckAccess(ImGearARTAccessRights.View);
                return markXml.Mark.Visible;
            }

            set
            {
                CheckAccess(ImGearARTAccessRights.Edit);
                if (markXml.Mark.Visible != value)
                {
                    var oldValue = Visible;
                    markXml.Mark.Visible = value;
                    OnPropertyChanged("Visible", oldValue, value);
                }
            }
        }

        /// <summary>
        /// The type of mark the instance represents.
        /// </summary>
        /// <remarks>
        /// This property is read-only and is not the same as <see cref="ImGearARTMarkCollection.Type"/>.
        /// </remarks>
        public override ImGearARTMarkType Type
        {
            get
            {
                CheckAccess(ImGearARTAccessRights.View);
                return (ImGearARTMarkType)markXml.Mark.Type;
            }
        }

        /// <summary>
        /// The rectangle that defines the mark's boundaries.
        /// </summary>
        /// <remarks>
        /// This property is read-only.  You can, however, use the <see cref="X"/>,
        /// <see cref="Y"/>, <see cref="ImGearARTRectangle.Width"/>, and
        /// <see cref="ImGearARTRectangle.Height"/> properties to set the rectangle's boundaries.
        /// </remarks>
        public override ImGearRectangle Bounds
        {
            get
            {
                CheckAccess(ImGearARTAccessRights.View);
                // A new rectangle is built on every call, so changing the returned object does not
                // move the mark.
                return new ImGearRectangle(X, Y, Width, Height);
            }
        }

        /// <summary>
        /// The type of selection marker used when the object is selected.
        /// <para>This property is read-only.</para>
        /// </summary>
        public override ImGearARTSelectionType SelectionType
        {
            get
            {
                CheckAccess(ImGearARTAccessRights.View);
                return ImGearARTSelectionType.Rectangle;
            }
        }

        /// <summary>
        /// Specifies whether the rectangle is transparent or not.
        /// </summary>
        public bool IsHighlighter
        {
            get
            {
                CheckAccess(ImGearARTAccessRights.View);
                return markXml.IsHighlighter;
            }

            set
            {
                CheckAccess(ImGearARTAccessRights.Edit);
                if (markXml.IsHighlighter != value)
                {
                    var oldValue = IsHighlighter;
                    markXml.IsHighlighter = value;
                    OnPropertyChanged("IsHighlighter", oldValue, value);
                }
            }
        }

        /// <summary>
        /// The color used for the object fill.
        /// </summary>
        public IImGearRGBQuad FillColor
        {
            get
            {
                CheckAccess(ImGearARTAccessRights.View);
                return ArtPageConverter.RgbQuadFromXml(markXml.FillColor);
            }

            set
            {
                CheckAccess(ImGearARTAccessRights.Edit);
                var fillColor = ArtPageConverter.XmlRgbFromQuad(value);
                // The new colour is compared to the stored one by reference, as in the border's
                // Color setter.
                if (!ReferenceEquals(markXml.FillColor, fillColor))
                {
                    var oldValue = FillColor;
                    markXml.FillColor = fillColor;
                    OnPropertyChanged("FillColor", oldValue, value);
                }
            }
        }

        /// <summary>
        /// The border of the rectangle.
        /// </summary>
        public ImGearARTBorder Border
        {
            get
            {
                CheckAccess(ImGearARTAccessRights.View);
                // A new border wrapper is made on every call and subscribed to, so edits through
                // it are reported by this mark. Each read adds another pair of subscriptions on
                // that wrapper.
                var border = ArtPageConverter.BorderFromXml(markXml.Border);
                if (border != null)
                {
                    border.PropertyChanged += OnBorderPropertyChanged;
                    border.ARTPropertyChanged += OnBorderArtPropertyChanged;
                }
                return border;
            }

            set
            {
                CheckAccess(ImGearARTAccessRights.Edit);
                if (value != null)
                {
                    // The change is detected by sharing of the underlying record, not by equal
                    // width, style or colour.
                    if (!ReferenceEquals(markXml.Border, value.XmlLine))
                    {
                        // The old wrapper is taken before the record is replaced, so it still
                        // reflects the old border.
                        ImGearARTBorder oldValue = Border;
                        markXml.Border = value.XmlLine;
                        OnPropertyChanged("Border", oldValue, value);
                    }
                }
                else
                {
                    // Setting null clears the border only if one exists. Clearing a mark that has
                    // no border raises no event.
                    if (markXml.Border != null)
                    {
                        ImGearARTBorder border = Border;
                        markXml.Border = null;
                        OnPropertyChanged("Border", border, value);
                    }
                }
            }
        }

        private void OnBorderPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A wrapper obtained earlier can outlive a border replacement. Its changes are passed
            // on only while it still shares the current record.
            if (ReferenceEquals(((ImGearARTBorder)sender).XmlLine, markXml.Border))
            {
                OnPropertyChanged("Border");
            }
        }

        private void OnBorderArtPropertyChanged(object sender, ImGearARTPropertyChangedEventArgs e)
        {
            if (ReferenceEquals(((ImGearARTBorder)sender).XmlLine, markXml.Border))
            {
                // The border's property name is prefixed with "Border/", so listeners can tell
                // nested changes from the mark's own properties.
                OnPropertyChanged("Border/" + e.PropertyName, e.OldPropertyValue, e.NewPropertyValue);
            }
        }

        /// <summary>
        /// The opacity of the fill color.  
        /// </summary>
        public int Opacity
        {
            get
            {
                CheckAccess(ImGearARTAccessRights.View);
                return markXml.Opacity;
            }

            set
            {
                CheckAccess(ImGearARTAccessRights.Edit);
                if (markXml.Opacity != value)
                {
                    var oldValue = Opacity;
                    markXml.Opacity = value;
                    OnPropertyChanged("Opacity", oldValue, value);
                }
            }
        }

        internal override void SaveData(MarkData data)
        {
            data.Bounds = ArtPageConverter.RectangleFromXml(markXml.Bounds);
            // Border is re-read on each access, so each line here builds another wrapper over the
            // same record.
            if (Border != null)
            {
                data.Color = new ImGearRGBQuad(Border.Color);
                data.Width = Border.Width;
                data.Style = (int)Border.Style;
            }

            // When a fill exists, its colour overwrites the border colour written just above,
            // because the older format keeps only one colour.
            if (FillColor != null)
            {
                data.Color = new ImGearRGBQuad(FillColor);
            }

            if (IsLegacyAppearanceModeEnabled == false)
            {
                // Only opacity below 255 sets the flag. A fully opaque mark leaves the field as it
                // was passed in.
                if (Opacity < 255)
                {
                    data.Opacity = 1;
                }
            }
            else
            {
                data.Opacity = (IsHighlighter) ? 1 : 0;
            }
        }

        internal ImGearARTRectangleXML GetXml()
        {
            return markXml;
        }

        internal override object GetStorageValue()
        {
            return GetXml();
        }

        internal override void Draw(ViewState state, Graphics graphics)
        {
            Point point = new Point();
            var rect = new ImGearRectangle(Bounds);
            var clippedRect = ToDisplayRectangle(state.Owner, point, rect);

            // One pixel larger than the mark - to clear up after drawing
            int earserSize = 1;
            if (Border != null)
            {
                if (Border.Color != null)
                {
                    earserSize = state.Owner.ToPixelLength(Border.Width);
                }   
            }
            
            // Check that we're within the display boundries.
            if (state.Handle != -1)
            {
                if (state.Bounds != null)
                {
                    Rectangle tempRectangle = GetPaddedBounds(state);
                    if (!tempRectangle.IntersectsWith(new Rectangle(state.Bounds.Left, state.Bounds.Top, state.Bounds.Width, state.Bounds.Height)))
                    {
                        return;
                    }
                }
            }

            // Highlighter blending is skipped when the fill mode is white, and the shape is then
            // drawn directly.
            if (IsHighlighter && state.FillModeSetting != ViewState.FillMode.White)
            {
                Rectangle markBounds = GetPaddedBounds(state);

                // clip Bitmap to the display bounds, since the bitmap can be extra large
                if (state.Handle != -1 && state.Bounds != null)
                {
                    Rectangle displayBounds = new Rectangle(state.Bounds.Left, state.Bounds.Top, state.Bounds.Width, state.Bounds.Height);
                    markBounds.Intersect(displayBounds);

                    // make clippedRect relative to the clipped bounds
                    clippedRect.Offset(-markBounds.Left, -markBounds.Top);
                }
                else
                {
                    // Without display bounds, the bitmap starts one eraser width above and to the
                    // left of the shape. The shape is drawn at that inset. For example, with an
                    // eraser of 3 and a shape at (100, 50), the bitmap starts at (97, 47) and the
                    // shape at (3, 3).
                    markBounds.X = clippedRect.Left - earserSize;
                    markBounds.Y = clippedRect.Top - earserSize;
                    clippedRect.X = earserSize;
                    clippedRect.Y = earserSize;
                }

                using (Bitmap backBitmap = new Bitmap(markBounds.Width, markBounds.Height))
                {
                    using (Graphics backBitmapOverlayGraphics = Graphics.FromImage(backBitmap))
                    {
                        DrawShape(clippedRect, state, backBitmapOverlayGraphics);
                        Bitmap redactedBackBitmap = null;
                        // The shape is drawn onto the bitmap first, then blended with the
                        // background by the mask renderer. The result is copied into the padded
                        // bounds.
                        using (GdiMaskRenderer renderer = new GdiMaskRenderer(state.Handler, markBounds, state.DisplayBackground))
                        {
                            redactedBackBitmap = renderer.ApplyMask(backBitmap);
                        }
                        // The masked bitmap comes from the renderer, and it is disposed here once
                        // drawn.
                        using (redactedBackBitmap)
                        {
                            graphics.DrawImage(
                                redactedBackBitmap,
                                markBounds,
                                0,
                                0,
                                redactedBackBitmap.Width,
                                redactedBackBitmap.Height,
                                GraphicsUnit.Pixel);
                        }
                    }
                }
            }
            else
            {
                DrawShape(clippedRect, state, graphics);
            }
        }

        private void DrawShape(Rectangle bounds, ViewState state, Graphics graphics)
        {
            Rectangle rect = bounds;
            // A highlighter draws at full opacity, because transparency comes from the mask blend
            // rather than from alpha.
            int opacity = IsHighlighter ? 255 : markXml.Opacity;
            if (FillColor != null)
            {
                Color fillColor = state.ResolveColor(
                    opacity,
                    FillColor.Red,
                    FillColor.Green,
                    FillColor.Blue);
                using (SolidBrush brushColor = new SolidBrush(fillColor))
                {
                    graphics.FillRectangle(brushColor, rect);
                }
            }
           
            if (Border != null)
            {
                if (Border.Color != null)
                {
                    // The border width is converted to display units, so the stroke scales with
                    // the view.
                    float Width = state.Owner.ToPixelLength(Border.Width);
                    Color borderColor = state.ResolveColor(
                        opacity,
                        Border.Color.Red,
                        Border.Color.Green,
                        Border.Color.Blue);

                    using (Pen borderColorAndWidth = new Pen(borderColor, Width))
                    {
                        ImGearARTBorder.ApplyDashStyle(borderColorAndWidth, Border.Style);
                        graphics.DrawRectangle(borderColorAndWidth, rect);
                    }
                }
            }
        }

        private Rectangle GetPaddedBounds(ViewState state)
        {
            var rectangle = state.Owner.ToScreenRectangle(Bounds);
            // Padding is the border width, or 1 with no border, on every side. For example, a
            // 10×10 rectangle with a 2-unit border becomes 14×14 once converted.
            int tempWidth = (Border == null ? 1 : Border.Width);
            tempWidth = state.Owner.ToPixelLength(tempWidth);
            return new Rectangle(rectangle.Left - tempWidth, rectangle.Top - tempWidth, rectangle.Width + 2 * tempWidth, rectangle.Height + 2 * tempWidth);
        }

        private static Rectangle ToDisplayRectangle(ViewTransform transform, Point offset, ImGearRectangle rectangle)
        {
            var rect = transform.ToScreenRectangle(rectangle);
            rect.X = rect.X - offset.X;
            rect.Y = rect.Y - offset.Y;
            return rect;
        }

        internal override void Draw(MarkVisitor visitor, MarkBase mark, UnitConverter converter)
        {
            if (visitor != null)
            {
                visitor.Visit(this, mark, converter);
            }
        }

        internal override void InitializeType(ImGearARTMarkType type)
        {
            markXml.Mark.Type = (int)type;
        }

        /// <summary>
        /// Moves the mark the specified number of pixels horizontally and vertically.
        /// </summary>
        /// <param name="offsetX">How many pixels to move the mark horizontally.</param>
        /// <param name="offsetY">How many pixels to move the mark vertically.</param>
        public override void Move(int offsetX, int offsetY)
        {
            CheckAccess(ImGearARTAccessRights.Move);
            // These undo and redo flags are read but not used by the move.
            bool canUndo = CanUndo();
            X += offsetX;
            Y += offsetY;
            bool canRedo = CanRedo();
            OnMarkMoved(offsetX, offsetY);
        }

        /// <summary>
        /// Rotates the mark's boundaries.
        /// </summary>
        /// <remarks>
        /// This method does not rotate the mark itself, rather, it only rotates the mark's boundaries.
        /// Most marks are rectangles, so rotating them doesn't have any meaning. Text marks, however,
        /// are bitmaps based on a font and using a text string. This method only rotates the mark's
        /// boundary rectangle, not the text itself. If you rotate the mark's boundary rectangle, you
        /// may want to call the derived class's method that rotates the text itself as well.
        /// <para>Use the <see cref="ImageGear.ART.ImGearARTMarkCollection.RotateAll"/> method to rotate all
        /// the marks in a collection.</para>
        /// </remarks>
        /// <param name="center">The center of the rotation effect.</param>
        /// <param name="rotationAngle">The rotation angle in degrees.</param>
        public override void Rotate(ImGearPoint center, ImGearRotationValues rotationAngle)
        {
            // The rotation starts from the stored bounds. Each property setter then raises its own
            // change event.
            var rect = ArtPageConverter.RectangleFromXml(markXml.Bounds);
            rect = RotateRectangle(center, rect, rotationAngle);
            bool canUndo = CanUndo();
            X = rect.Left;
            Y = rect.Top;
            Width = rect.Width;
            Height = rect.Height;
            bool canRedo = CanRedo();
            OnMarkRotated(center, rotationAngle);
        }

        /// <summary>
        /// Horizontally and/or vertically flips the mark's boundaries.
        /// </summary>
        /// <remarks>
        /// This method does not flip the mark itself, rather, it only flips the mark's boundaries.
        /// Most marks are rectangles, so flipping them doesn't have any meaning. Text marks, however,
        /// are bitmaps based on a font and using a text string. This method only flips the mark's
        /// boundary rectangle, not the text itself. If you flip the mark's boundary rectangle, you
        /// may want to call the derived class's method that flips the text itself as well.
        /// <para>Use the <see cref="ImageGear.ART.ImGearARTMarkCollection.FlipAll"/> method to flip all
        /// the marks in a collection.</para>
        /// </remarks>
        /// <param name="center">The center of the flip effect.</param>
        /// <param name="flipMode">Specifies if the flip is horizontal, vertical, or both.</param>
        public override void Flip(ImGearPoint center, ImGearFlipModes flipMode)
        {
            var rect = ArtPageConverter.RectangleFromXml(markXml.Bounds);
            rect = FlipRectangle(center, rect, flipMode);
            bool canUndo = CanUndo();
            X = rect.Left;
            Y = rect.Top;
            Width = rect.Width;
            Height = rect.Height;
            bool canRedo = CanRedo();
            OnMarkFlipped(center, flipMode);
        }

        /// <summary>
        /// Scales the mark's boundaries horizontally and/or vertically.
        /// </summary>
        /// <remarks>
        /// This method does not scale the mark itself, rather, it only scales the mark's boundaries.
        /// Most marks are rectangles, so scaling them does not have any meaning. Text marks, however,
        /// are bitmaps based on a font and using a text string. This method only scales the mark's
        /// boundary rectangle, not the text itself. If you scale the mark's boundary rectangle, you
        /// may want to call the derived class's method that scales the text itself as well.
        /// <para>Use the <see cref="ImageGear.ART.ImGearARTMarkCollection.ScaleAll"/> method to scale all
        /// the marks in a collection.</para>
        /// </remarks>
        /// <param name="scaleX">The horizontal scale factor.</param>
        /// <param name="scaleY">The vertical scale factor.</param>
        public override void Scale(double scaleX, double scaleY)
        {
            // Groups the four bounds changes and the border width change into one undo step. The
            // group is ended only if this call began it.
            bool grouping = TryBeginGroupingHistory();
            var rect = ArtPageConverter.RectangleFromXml(markXml.Bounds);
            rect = ScaleRectangle(rect, scaleX, scaleY);
            X = rect.Left;
            Y = rect.Top;
            Width = rect.Width;
            Height = rect.Height;
            if (markXml.Border != null)
            {
                // The border width is scaled with rounding up, which keeps a thin border from
                // shrinking to zero.
                Border.Width = ScaleSizeCeiling(markXml.Border.Width, scaleX, scaleY);
            }
            if (grouping)
            {
                bool ended = TryEndGroupingHistory();
            }
            OnMarkScaled(scaleX, scaleY);
        }

        /// <summary>
        /// The boundaries of the render area.
        /// </summary>
        /// 
        /// <include file='..\docs.xml' path='docs/halpha1/method[@name="GetRenderBounds(ImGearPageDisplay)"]/*'></include>
        /// 
        public override ImGearRectangle GetRenderBounds(IImGearPageDisplay pageDisplay)
        {
            AnnotationGeometry bounder = new AnnotationGeometry(pageDisplay);
            if (FillColor != null || Border != null)
            {
                // Pads by half the border width plus one, because the stroke straddles the edge.
                // For example, a 6-unit border pads by 4. With no border colour there is no
                // padding.
                int epsilon = (Border != null && Border.Color != null) ? (bounder.ScaleToPageResolution(Border.Width) / 2 + 1) : 0;
                bounder.AddPoint(new ImGearPoint(X - epsilon, Y - epsilon));
                bounder.AddPoint(new ImGearPoint(X + Width + epsilon, Y + Height + epsilon));
            }
            bounder.AddSelectionOutline(SelectionType, SelectionPoints, 4, Bounds, 4);
            return bounder.GetBounds();
        }

        internal override void Refresh()
        {
            if (markXml != null)
            {
                if (markXml.Mark != null)
                {
                    // User data and attributes are written into the stored mark, so the record
                    // holds current values before it is stored.
                    markXml.Mark.UserData = SerializeUserData();
                    SaveAttributes(markXml.Mark);
                }
            }
        }

        internal override void Attach(LoadEventsHolder holder)
        {
            // Clears the cached user data first. Only non-empty stored data is reloaded; the
            // attributes are loaded either way.
            userDataValue = null;
            if (markXml != null && markXml.Mark != null)
            {
                if (markXml.Mark.UserData != null && markXml.Mark.UserData.Length > 0)
                {
                    SetUserDataText(markXml.Mark.UserData);
                }
                LoadAttributes(markXml.Mark);
            }
        }
    }
}
