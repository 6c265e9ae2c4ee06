using System;
using ImageGear.Core;
using ImageGear.Display;
using AnnotationConversion;
using System.Xml.Serialization;

namespace ImageGear.ART
{
    /// <summary>
    /// The ImGearARTHollowEllipse class creates a hollow ellipse mark that can be added to an ImGearARTPage.
    /// </summary>
    public class ImGearARTHollowEllipse : ImGearARTMark
    {
        /// <summary>
        /// Every public member forwards to this ellipse, so it holds all geometry, border, opacity
        /// and user data; the wrapper only adds access checks and change notifications.
        /// </summary>
        internal ImGearARTEllipse Shape;

        /// <summary>
        /// Used when a mark is rebuilt from stored data, so no border color, width or highlight
        /// defaults are applied here.
        /// </summary>
        internal ImGearARTHollowEllipse(MarkData data)
        {
            this.Shape = new ImGearARTEllipse(data);
        }

        /// <summary>
        /// Instantiates and initializes a new instance of the ImGearARTHollowEllipse class.
        /// </summary>
        /// <param name="rect">
        /// An ImGearRectangle structure specifies the bounding rectangle of the ellipse.
        /// </param>
        /// <param name="borderColor">
        /// An ImGearRGBQuad structure specifies the border color of the ellipse.
        /// </param>
        public ImGearARTHollowEllipse(IImGearRectangle rect, IImGearRGBQuad borderColor)
        {
            // Defaults to a solid one-pixel border with no highlight and the shape's own opacity.
            this.Shape = new ImGearARTEllipse(rect, borderColor, ImGearARTPenStyle.SOLID, 1);
        }
        
        /// <summary>
        /// Instantiates and initializes a new instance of the ImGearARTHollowEllipse class.
        /// </summary>
        /// <param name="rect">
        /// An ImGearRectangle structure specifies the bounding rectangle of the ellipse.
        /// </param>
        /// <param name="borderColor">
        /// An ImGearRGBQuad structure specifies the border color of the ellipse.
        /// </param>
        /// <param name="borderWidth">
        /// The width in pixels of the border line of the ellipse.
        /// </param>
        /// <param name="isHighlighted">
        /// True if highlight attribute shall be set, false otherwise.
        /// </param>
        public ImGearARTHollowEllipse(IImGearRectangle rect, IImGearRGBQuad borderColor, int borderWidth, bool isHighlighted)
        {
            this.Shape = new ImGearARTEllipse(rect, borderColor, ImGearARTPenStyle.SOLID, borderWidth);
            // Outside legacy mode, highlighting is expressed purely as reduced opacity; in legacy
            // mode opacity stays at 255 and the separate highlighter flag carries it.
            this.Shape.Opacity = (isHighlighted && !IsLegacyAppearanceModeEnabled) ? MarkData.HighlighterOpacity : 255;
			if (IsLegacyAppearanceModeEnabled)
			{
				this.Shape.IsHighlighter = isHighlighted;
			}
        }

        /// <summary>
        /// Retrieves the selection type of the mark, this property is read only.
        /// </summary>
        public override ImGearARTSelectionType SelectionType
        {
            get
            {
                CheckAccess(ImGearARTAccessRights.View);

                return this.Shape.SelectionType;
            }
        }

        /// <summary>
        /// Gets or sets the X coordinate of the upper-left corner of the ellipse.
        /// </summary>
        public int X
        {
            get
            {
                CheckAccess(ImGearARTAccessRights.View);

                return Shape.X;
            }

            set
            {
                // Only Move rights allow changing position; reading needs View rights alone.
                CheckAccess(ImGearARTAccessRights.Move);

                // Assigning the current value is a no-op and raises no change notification.
                if (this.Shape.X != value)
                {
                    int oldValue = this.Shape.X;
                    Shape.X = value;
                    OnPropertyChanged("X", oldValue, value);
                }
            }
        }
        
        /// <summary>
        /// Gets or sets the Y coordinate of the upper-left corner of the ellipse.
        /// </summary>
        public int Y
        {
            get
            {
                CheckAccess(ImGearARTAccessRights.View);

                return Shape.Y;
            }

            set
            {
                CheckAccess(ImGearARTAccessRights.Move);

                if (this.Shape.Y != value)
                {
                    int oldValue = this.Shape.Y;
                    Shape.Y = value;
                    OnPropertyChanged("Y", oldValue, value);
                }
            }
        }

        /// <summary>
        /// Gets or sets the width of the ellipse.
        /// </summary>
        public int Width
        {
            get
            {
                CheckAccess(ImGearARTAccessRights.View);

                return Shape.Width;
            }

            set
            {
                // Size changes need Resize rights, separate from the Move rights used for
                // position.
                CheckAccess(ImGearARTAccessRights.Resize);

                if (this.Shape.Width != value)
                {
                    int oldValue = this.Shape.Width;
                    Shape.Width = value;
                    OnPropertyChanged("Width", oldValue, value);
                }
            }
        }

        /// <summary>
        /// Gets or sets the height of the ellipse.
        /// </summary>
        public int Height
        {
            get
            {
                CheckAccess(ImGearARTAccessRights.View);

                return Shape.Height;
            }

            set
            {
                CheckAccess(ImGearARTAccessRights.Resize);

                if (this.Shape.Height != value)
                {
                    int oldValue = this.Shape.Height;
                    Shape.Height = value;
                    OnPropertyChanged("Height", oldValue, value);
                }
            }
        }

        /// <summary>
        /// Gets or sets the true if mark is visible, otherwise False.
        /// </summary>
        public override bool Visible
        {
            get
            {
                CheckAccess(ImGearARTAccessRights.View);

                return this.Shape.Visible;
            }

            set
            {
                CheckAccess(ImGearARTAccessRights.Edit);

                if (this.Shape.Visible != value)
                {
                    bool oldValue = this.Shape.Visible;
                    Shape.Visible = value;
                    OnPropertyChanged("Visible", oldValue, value);
                }
            }
        }

        /// <summary>
        /// Gets the type of the mark (HOLLOW_ELLIPSE), this property is read only.
        /// </summary>
        public override ImGearARTMarkType Type
        {
            get
            {
                CheckAccess(ImGearARTAccessRights.View);

                return ImGearARTMarkType.HOLLOW_ELLIPSE;
            }
        }

        /// <summary>
        /// Gets the ImGearRectangle value that defines the bounding rectangle of the mark in logical coordinates, this property is read only.
        /// </summary>
        public override ImGearRectangle Bounds
        {
            get
            {
                CheckAccess(ImGearARTAccessRights.View);

                return Shape.Bounds;
            }
        }

        /// <summary>
        /// Gets or sets the ImGearRGBQuad value that defines the border color of the mark .
        /// </summary>
        public IImGearRGBQuad BorderColor
        {
            get
            {
                CheckAccess(ImGearARTAccessRights.View);

                return Shape.Border.Color;
            }

            set
            {
                CheckAccess(ImGearARTAccessRights.Edit);

                if (Shape.Border.Color != value)
                {
                    IImGearRGBQuad oldValue = Shape.Border.Color;
                    Shape.Border.Color = value;
                    OnPropertyChanged("BorderColor", oldValue, value);
                }
            }
        }

        /// <summary>
        /// The width in pixels of the border line of the ellipse.
        /// </summary>
        public int BorderWidth
        {
            get
            {
                CheckAccess(ImGearARTAccessRights.View);

                return Shape.Border.Width;
            }

            set
            {
                CheckAccess(ImGearARTAccessRights.Edit);

                if (this.Shape.Border.Width != value)
                {
                    int oldValue = this.Shape.Border.Width;
                    Shape.Border.Width = value;
                    OnPropertyChanged("BorderWidth", oldValue, value);
                }
            }
        }

        /// <summary>
        /// Gets or sets User defined data of any type to be stored into the ART document
        /// </summary>
        public override object UserData
        {
            get
            {
                CheckAccess(ImGearARTAccessRights.View);

                return Shape.UserData;
            }

            set
            {
                CheckAccess(ImGearARTAccessRights.Edit);

                if (Shape.UserData != value)
                {
                    // Read through the public getter, so this also demands View rights on top of
                    // the Edit check above.
                    object oldValue = this.UserData;
                    Shape.UserData = value;
                    OnPropertyChanged("UserData", oldValue, value);
                }
            }
        }

        /// <summary>
        /// Gets or sets whether the mark is drawn highlighted.
        /// </summary>
        public bool Highlight
        {
            get
            {
                CheckAccess(ImGearARTAccessRights.View);

                // The two modes store highlight differently, so reading must match the mode: any
                // opacity below 255 counts as highlighted outside legacy mode.
                return (IsLegacyAppearanceModeEnabled) ? Shape.IsHighlighter : (Shape.Opacity < 255);
            }

            set
            {
                CheckAccess(ImGearARTAccessRights.Edit);

                if (IsLegacyAppearanceModeEnabled)
                {
                    if (Shape.IsHighlighter != value)
                    {
                        bool oldValue = Shape.IsHighlighter;
                        Shape.IsHighlighter = value;
                        OnPropertyChanged("Highlight", oldValue, value);
                    }
                }
                else
                {
                    // Clearing the highlight restores full opacity, so any custom opacity below
                    // 255 is lost once Highlight is set to false.
                    int opacity = (value ? MarkData.HighlighterOpacity : 255);
                    if (Shape.Opacity != opacity)
                    {
                        // The old value is derived from opacity before it changes; a mark already
                        // at a custom opacity below 255 reports true here.
                        bool oldValue = Shape.Opacity < 255;
                        Shape.Opacity = opacity;
                        OnPropertyChanged("Highlight", oldValue, value);
                    }
                }
            }
        }

        internal override void SaveData(MarkData data)
        {
            Shape.SaveData(data);
        }

        internal override object GetStorageValue()
        {
            return Shape.GetStorageValue();
        }

        internal override void Draw(ViewState viewState, System.Drawing.Graphics graphic)
        {
            this.Shape.Draw(viewState, graphic);
        }

        /// <summary>
        /// Left empty because the mark type is fixed as HOLLOW_ELLIPSE.
        /// </summary>
        internal override void InitializeType(ImGearARTMarkType markType)
        {
        }

        /// <summary>
        /// The Move method moves the mark.
        /// </summary>
        /// <param name="offsetX">
        /// Specify horizontal offset by which the mark is moved.
        /// </param>
        /// <param name="offsetY">
        /// Specify vertical offset by which the mark is moved.
        /// </param>
        public override void Move(int offsetX, int offsetY)
        {
            CheckAccess(ImGearARTAccessRights.Move);

            this.Shape.Move(offsetX, offsetY);

            // Only axes that actually moved are reported, so a zero offset on one axis raises no
            // change for it.
            if (offsetX != 0) OnPropertyChanged("X");
            if (offsetY != 0) OnPropertyChanged("Y");
            
            // The move event fires even when both offsets are zero.
            OnMarkMoved(offsetX, offsetY);
        }

        /// <summary>
        /// Rotates mark by specified angle around specified point. Adjusts mark's location and size
        /// </summary>
        /// <param name="center">Point of rotation</param>
        /// <param name="rotationAngle">Multiple of 90 rotation angle</param>
        public override void Rotate(ImGearPoint center, ImGearRotationValues rotationAngle)
        {
            // No access check is made here, unlike Move; the rotation is applied regardless of
            // rights.
            this.Shape.Rotate(center, rotationAngle);

            OnMarkRotated(center, rotationAngle);
        }

        /// <summary>
        /// Flips mark horizontally or vertically. Adjusts mark's location and size
        /// </summary>
        /// <param name="center">Point of flip rotation</param>
        /// <param name="flipMode">Horizontal or Vertical flip mode</param>
        public override void Flip(ImGearPoint center, ImGearFlipModes flipMode)
        {
            this.Shape.Flip(center, flipMode);

            OnMarkFlipped(center, flipMode);
        }

        /// <summary>
        /// Scales mark by specified X and Y factors. Adjusts mark's location and size
        /// </summary>
        /// <param name="scaleX">Scaling factor for X-axis</param>
        /// <param name="scaleY">Scaling factor for Y-axis</param>
        public override void Scale(double scaleX, double scaleY)
        {
            // Groups the four geometry setters and the border change below into one history step,
            // so undo reverts the whole scale at once.
            bool needToNotifyPar = TryBeginGroupingHistory();
            
            ImGearRectangle markArea = Shape.Bounds;
            markArea = ImGearARTMark.ScaleRectangle(markArea, scaleX, scaleY);

            // Goes through the public setters so each change is access-checked and notified;
            // missing Move or Resize rights stop the scale part-way.
            this.X = markArea.Left;
            this.Y = markArea.Top;
            this.Width = markArea.Width;
            this.Height = markArea.Height;

            if (this.Shape.Border != null)
            {
                // Border width scales too, rounded up so a thin border does not vanish; for
                // example a width of 1 at factor 0.5 stays 1.
                this.BorderWidth = ImGearARTMark.ScaleSizeCeiling(this.Shape.Border.Width, scaleX, scaleY);
            }

            // History grouping is closed only when this call opened it; an outer group already in
            // progress is left for its owner to close.
            if (needToNotifyPar)
            {
                TryEndGroupingHistory();
            }

            OnMarkScaled(scaleX, scaleY);
        }

        /// <summary>
        /// Retrieves the bounds of the mark after any translations are applied, but prior to any other transformations. 
        /// </summary>
        /// <param name="pageDisplay">Specifies the page display instance to which the mark belongs.</param>
        /// <returns>The ImGearRectangle value that defines the bounding rectangle of the mark in logical coordinates.</returns>
        public override ImGearRectangle GetRenderBounds(IImGearPageDisplay pageDisplay)
        {
            return Shape.GetRenderBounds(pageDisplay);
        }

        internal override void Refresh()
        {
            this.Shape.Refresh();
        }

        internal override void Attach(LoadEventsHolder holder)
        {
            this.Shape.Attach(holder);
        }
    }
}
