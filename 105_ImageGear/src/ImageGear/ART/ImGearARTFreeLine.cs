namespace ImageGear.ART {
    using System;
    using System.Drawing;
    using System.Collections.ObjectModel;
    
    using ImageGear.Core;
    using ImageGear.Display;
    using AnnotationConversion;
    
    /// <summary>
    /// Represents a freehand line annotation.
    /// </summary>
    public class ImGearARTFreeLine : ImGearARTMark {
        ////////////////////////////////////////////////////////////////////
        
        internal ImGearARTPolyline polyline;
        
        ////////////////////////////////////////////////////////////////////
        
        internal ImGearARTFreeLine(MarkData data) {
            polyline = new ImGearARTPolyline(data);
        }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="ImGearARTFreeLine"/> class.
        /// </summary>
        /// <param name="points">An array of ImGearPoint objects that are the end points of all line segments. You must specify at least two points if you want the freehand line to be clearly visible. The size of the array determines the number of points that make up this line. You can set this parameter to null. ImGearPoint is a struct that is defined in the ImageGear API. Therefore, be aware that if you decide to access the point array elements as objects later, then each one of them will be passed by value rather than by referance. Any changes you make to the content of the value in your application will not be carried over to the object in the array. To change a value in the array, set the value of the ImGearARTFreeLine object's Points property.</param>
        /// <param name="color">The color of this line.</param>
        public ImGearARTFreeLine(ImGearPoint[] points, IImGearRGBQuad color) {
            polyline = new ImGearARTPolyline(points, color);
        }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="ImGearARTFreeLine"/> class.
        /// </summary>
        /// <param name="points">An array of ImGearPoint objects that are the end points of all line segments. You must specify at least two points if you want the freehand line to be clearly visible. The size of the array determines the number of points that make up this line. You can set this parameter to null. ImGearPoint is a struct that is defined in the ImageGear API. Therefore, be aware that if you decide to access the point array elements as objects later, then each one of them will be passed by value rather than by referance. Any changes you make to the content of the value in your application will not be carried over to the object in the array. To change a value in the array, set the value of the ImGearARTFreeLine object's Points property.</param>
        /// <param name="color">The color of this line.</param>
        /// <param name="width">The thickness of the line.</param>
        /// <param name="isHighlighted">A flag indicating whether the freehand line is in Highlight mode. When a freehand line in the Highlight mode overlaps another freehand line that is also in the Highlight mode, only the top freehand line will be highlighted over the whole area. If one or both of these freehand lines are in the Normal mode, then the top Highlighted freehand line will mix its color with the color of the bottom freehand line in the area of overlap.</param>
        /// <param name="isClosed">A flag indicating whether the end point of the line is connected to the start point of the line.</param>
        public ImGearARTFreeLine(
            ImGearPoint[] points, 
            IImGearRGBQuad color, 
            int width, 
            bool isHighlighted,
            bool isClosed) {
            int opacity = (isHighlighted && !IsLegacyAppearanceModeEnabled) ? MarkData.HighlighterOpacity : 255;
            polyline = new ImGearARTPolyline(
                points, color, 
                ImGearARTPenStyle.SOLID, width, 
                opacity, isClosed);

            if (IsLegacyAppearanceModeEnabled)
            {
                polyline.IsHighlighter = isHighlighted;
            }
        }

        /// <summary>
        /// Occurs when a point is added to the <see cref="ImGearARTFreeLine"/> object
        /// </summary>
        public event ImGearARTMarkPointEventHandler PointAdded;
        protected void OnPointAdded(ImGearARTMarkPointEventArgs e) {
            if (PointAdded != null) {
                PointAdded(this, e);
            }
        }

        /// <summary>
        /// Occurs when a point in the <see cref="ImGearARTFreeLine"/> object changes
        /// </summary>
        public event ImGearARTMarkPointEventHandler PointChanged;
        protected void OnPointChanged(ImGearARTMarkPointEventArgs e) {
            if (PointChanged != null) {
                PointChanged(this, e);
            }
        }

        /// <summary>
        /// Occurs when points are removed from the <see cref="ImGearARTFreeLine"/> object
        /// </summary>
        public event ImGearARTMarkEventHandler PointsRemoved;
        protected void OnPointsRemoved(ImGearARTMarkEventArgs e) {
            if (PointsRemoved != null) {
                PointsRemoved(this, e);
            }
        }

		/// <summary>
		/// Gets the selection type of the ART mark.
		/// </summary>
        public override ImGearARTSelectionType SelectionType {
            get {
				CheckAccess(ImGearARTAccessRights.View);
                return polyline.SelectionType;
            }
        }

		/// <summary>
		/// A read-only collections of <see cref="ImGearPoint"/> structures that represents 
        /// the coordinates that must be passed to the <see cref="ImGearARTMark.Select(ImGearPoint)"/> or the <see cref="ImGearARTMark.Select(ImGearPoint, bool)"/> method 
        /// to select the ART mark.
		/// </summary>
		/// <remarks>
		/// You can use index operator to access element of the collection. For example, to get 
		/// the 2nd element of the collection, you can use <c>markCollection.SelectionPoints[1]</c>.
        /// In Visual Basic, you must use parenthesis instead of square brackets: <c>markCollection.SelectionPoints(1)</c>.
		/// </remarks>
        public override ReadOnlyCollection<ImGearPoint> SelectionPoints {
            get {
				CheckAccess(ImGearARTAccessRights.View);
                return polyline.SelectionPoints;
            }
        }

        /// <summary>
        /// Gets or sets an application-defined object associated with the ART mark.
        /// </summary>
        public override object UserData {
            get {
				CheckAccess(ImGearARTAccessRights.View);
                return polyline.UserData;
            }
            set {
				CheckAccess(ImGearARTAccessRights.Edit);
                if (polyline.UserData != value) {
                    object oldUserData = UserData;
                    polyline.UserData = value;
                    OnPropertyChanged(StringTable.GetString(1), oldUserData, value);
                }
            }
        }

        /// <summary>
        /// Specifies whether the ART mark is visible.
        /// </summary>
        public override bool Visible {
			get {
				CheckAccess(ImGearARTAccessRights.View);
				return polyline.Visible;
			}
			set {
				CheckAccess(ImGearARTAccessRights.Edit);
				if (polyline.Visible != value) {
					bool oldVisible = polyline.Visible;
					polyline.Visible = value;
					OnPropertyChanged
						(StringTable.GetString(114), oldVisible, value);
				}
			}
            
        }

        /// <summary>
        /// Gets the type of the ART mark, FreeLine.
        /// </summary>
        public override ImGearARTMarkType Type {
            get {
				CheckAccess(ImGearARTAccessRights.View);
                return ImGearARTMarkType.FREEHAND_LINE;
            }
        }

        /// <summary>
        /// Gets the enclosing rectangle of the ART mark object in image coordinates. If the RenderBounds property 
        /// of the Color structure is specified, then the enclosing rectangle is the special-effect rectangle with the 
        /// effects expanded to show the borders of the effects component of the annotation mark.
        /// </summary>
        public override ImGearRectangle Bounds {
            get {
                CheckAccess(ImGearARTAccessRights.View);
                return polyline.Bounds;
            }
        }

        /// <summary>
        /// Returns the point at the specified index in the points array. 
        /// </summary>
        /// <param name="index">Index of the point to return.</param>
        /// <returns>the point at the specified index in the points array.</returns>
        public ImGearPoint GetPoint(int index) {            
			CheckAccess(ImGearARTAccessRights.View);
            return polyline.GetPoint(index);
        }
        
        /// <summary>
        /// Sets the <see cref="ImGearPoint"/> in the points array. 
        /// </summary>
        /// <param name="index">Index of the point to change.</param>
        /// <param name="point">The point to set.</param>
        public void SetPoint(int index, ImGearPoint point) {            
			CheckAccess(ImGearARTAccessRights.Resize);
            ImGearPoint oldPoint = polyline.GetPoint(index);
            polyline.SetPoint(index, point);
            OnPointChanged(new PointChangedArgs(index, oldPoint, point, this));
        }
        
        /// <summary>
        /// Gets or sets an array of ImGearPoint objects that are the end points of all line segments. You must 
        /// specify at least two points if you want the freehand line to be clearly visible. Also, 
        /// observe the following rules when you specify the points to set up the freehand line: Set the 
        /// points as close to each other as possible to draw a smooth curve. The more points and the 
        /// smaller the distance between two neighboring points, the smoother the line is going to be. 
        /// Do not specify the points that exceed the size of the visible part of the destination image. You 
        /// can get the size of the visible part of the image by using the ImGearImage.GetDisplaySize method.
        /// To add and remove points, please use <see cref="AddPoint(ImGearPoint)"/> and <see cref="RemovePoints(int, int)"/>.
        /// </summary>
		[Obsolete("This property is deprecated and will be removed from the public API in a future release. " +
            "Please use the ImGearARTFreeLine.SelectionPoints property instead.")]
        public ImGearPoint[] Points {
            get { 
				CheckAccess(ImGearARTAccessRights.View);
                return polyline.Points;
            }
        }

		/// <summary>
		/// Adds the point at the end of the collection.
		/// </summary>
		/// <param name="point">Point to add.</param>
		/// <remarks>
        /// Use <see cref="SelectionPoints"/> property to access 
		/// the current collection of points. 
		/// </remarks>
		public void AddPoint(ImGearPoint point) {
			CheckAccess(ImGearARTAccessRights.Edit);
			polyline.AddPoint(point);
			OnPointAdded(new ImGearARTMarkPointEventArgs(point, this));
		}

		/// <summary>
		/// Removes points from the collection. 
		/// </summary>
		/// <param name="index">The zero-based index where removal should begin.</param>
		/// <param name="count">The number of points to remove.</param>
		public void RemovePoints(int index, int count) {            
			CheckAccess(ImGearARTAccessRights.Edit);
            ImGearPoint[] removedPoints = new ImGearPoint[count];

            for (int i = 0; i < count; i++) {
				removedPoints[i] = polyline.GetPoint(i + index);
			}

			polyline.RemovePoints(index, count);
			OnPointsRemoved(new PointsRemovedArgs(index, removedPoints, this));
		}

		/// <summary>
        /// Gets the number of points that make up the freehand line. 
		/// </summary>
		/// <remarks>
		/// <note type="caution">
		/// Making the array too big would slow down your application. We recommend setting the 
		/// number of points based on the <see cref="ImGearImage.GetDisplaySize()">size of the visible part of the image</see>. 
		/// </note>
		/// </remarks>
		[Obsolete("This property is deprecated and will be removed from the public API in a future release. " +
		    "Please use the ImGearARTFreeLine.SelectionPoints.Count property instead.")]        
		public int NumberOfPoints {
            get {
				CheckAccess(ImGearARTAccessRights.View);
                return polyline.NumberOfPoints;
            }
			set {
				CheckAccess(ImGearARTAccessRights.Edit);
                polyline.NumberOfPoints = value;
			}
            	
        }
        
        /// <summary>
        /// Gets the color of this mark.
        /// </summary>
        public IImGearRGBQuad Color {
            get {
                CheckAccess(ImGearARTAccessRights.View);
                return polyline.Color;
            }
            set {
                CheckAccess(ImGearARTAccessRights.Edit);
                if (polyline.Color != value) {
                    IImGearRGBQuad oldColor = polyline.Color;
                    polyline.Color = value;
                    OnPropertyChanged(StringTable.GetString(186), oldColor, value);
                }                
            }
        }
                
        /// <summary>
        /// Gets or sets the thickness of the freehand line. The unit of measure is one pixel. 
        /// The default value is 5.  
        /// </summary>
        public int Width {
            get {
                CheckAccess(ImGearARTAccessRights.View);
                return polyline.Width;
            }
            set {
                CheckAccess(ImGearARTAccessRights.Edit);
                if (polyline.Width != value) {
                    int oldWidth = polyline.Width;
                    polyline.Width = value;
                    OnPropertyChanged(StringTable.GetString(197), oldWidth, value);
                }                
            }
        }
                
        /// <summary>
        /// Gets or sets a flag indicating whether the freehand line is in the highlight mode. When a freehand  
        /// line in the highlight mode overlaps another freehand line also in the highlight mode, only 
        /// the top freehand line will be highlighted over the whole area. If one or both of these freehand 
        /// lines are in the normal mode, then the top freehand line will mix its color with the color
        /// of the bottom freehand line in the area of overlap.
        /// </summary>
        public bool Highlight {
            get {
                CheckAccess(ImGearARTAccessRights.View);
                if (IsLegacyAppearanceModeEnabled)
                {
                    return polyline.IsHighlighter;
                }
                return polyline.Opacity < 255;   
            }
            set {
                CheckAccess(ImGearARTAccessRights.Edit);

                if (IsLegacyAppearanceModeEnabled)
                {
                    if (polyline.IsHighlighter != value)
                    {
                        bool oldHighlight = polyline.IsHighlighter;
                        polyline.IsHighlighter = value;
                        OnPropertyChanged(StringTable.GetString(1436), oldHighlight, value);
                    }
                }
                else
                {
                    int opacity = value ? MarkData.HighlighterOpacity : 255;
                    if (polyline.Opacity != opacity)
                    {
                        bool oldHighlight = polyline.Opacity < 255;
                        polyline.Opacity = opacity;
                        OnPropertyChanged(StringTable.GetString(1436), oldHighlight, value);
                    }
                }
            }
        }
        
        /// <summary>
        /// Gets or sets a flag indicating whether the end point of the line is connected to the start 
        /// point of the line.
        /// </summary>
        public bool IsClosed {
            get {
                CheckAccess(ImGearARTAccessRights.View);
                return polyline.IsClosed;
            }
            set {
                CheckAccess(ImGearARTAccessRights.Edit);
                if (polyline.IsClosed != value) {
                    bool oldIsClosed = polyline.IsClosed;
                    polyline.IsClosed = value;
                    OnPropertyChanged(StringTable.GetString(4361), oldIsClosed, value);
                }                
            }
        }
        
        ////////////////////////////////////////////////////////////////////

        internal override void SaveData(MarkData other)
        {
            polyline.SaveData(other);
        }
        
        internal override object GetStorageValue()
        {
            return polyline.GetStorageValue();
        }

        internal override void Draw(ViewState html, Graphics g) {
            polyline.Draw(html, g);
        }

        internal override void InitializeType(ImGearARTMarkType base_type) {
        }

        /// <summary>
        /// Moves the ART mark in the horizontal and vertical directions. If the RenderBounds property 
        /// of the Color structure is specified, then the enclosing rectangle is the special-effect 
        /// rectangle with the effects expanded to show the borders of the effects component of the annotation mark.
        /// </summary>
        /// <param name="offsetX">The horizontal distance by which to move the ART mark. Positive values move the ART mark to the right.</param>
        /// <param name="offsetY">The vertical distance by which to move ART mark. Positive values move the ART mark towards the bottom of the page.</param>
        public override void Move(int offsetX, int offsetY) {  
            CheckAccess(ImGearARTAccessRights.Move);
            polyline.Move(offsetX, offsetY);
			OnPropertyChanged(StringTable.GetString(1455));
			OnMarkMoved(offsetX, offsetY);
        }
        
        /// <summary>
		/// Rotates the ART mark around the specified center by an integral multiple of 90 degrees, counterclockwise.
        /// </summary>
        /// <param name="center">The center round which to rotate the ART mark.</param>
		/// <param name="rotationAngle">The angle multiplier for rotation.</param>
		public override void Rotate(ImGearPoint center, ImGearRotationValues rotationAngle) {
			polyline.Rotate(center, rotationAngle);
			OnMarkRotated(center, rotationAngle);
		}
        
        /// <summary>
        /// Flips the ART mark around the specified center in the specified direction.
        /// </summary>
        /// <param name="center">The center round which to flip the ART mark.</param>
		/// <param name="flipMode">The direction of the flipping.</param>
        public override void Flip(ImGearPoint center, ImGearFlipModes flipMode) {
            polyline.Flip(center, flipMode);
			OnMarkFlipped(center, flipMode);
        }               
        
        /// <summary>
        /// Scales the ART mark in proportion to the specified ratios. 
        /// </summary>
        /// <param name="scaleX">A value larger than 1.0 scales the ART mark in the horizontal direction, a value less than 1.0 scales the line in the opposite direction.</param>
        /// <param name="scaleY">A value larger than 1.0 scales the ART mark in the vertical direction, a value less than 1.0 scales the line in the opposite direction.</param>
        public override void Scale(double scaleX, double scaleY) {
            bool hasBackup = TryBeginGroupingHistory();

            for (int i = 0; i < polyline.SelectionPoints.Count; i++) {
                SetPoint(i, ScalePoint(polyline.GetPoint(i), scaleX, scaleY));
            }
            	    
            Width = ScaleSizeCeiling(polyline.Width, scaleX, scaleY);
            	    
		    if (hasBackup) {
                bool r = TryEndGroupingHistory();
		    }
			    
			OnMarkScaled(scaleX, scaleY);
        }


        /// <summary>
        /// Gets the enclosing rectangle of the ART mark including composite effects, if any, in the coordinates of the 
        /// specified PageDisplay. This method differs from the ImGearARTMark.Bounds property, which 
        /// returns the enclosing rectangle of the highlighter border in image pixel coordinates.
        /// </summary>
        /// <param name="pageDisplay">The ImGearPageDisplay object whose coordinates will be used as a frame of reference when calculating the rectangle.</param>
        /// <returns>A rectangle with the effects expanded to show the borders of the effects component of the annotation mark in the coordinates of 
        /// the specified PageDisplay.</returns>
        public override ImGearRectangle GetRenderBounds(IImGearPageDisplay pageDisplay) {
            return polyline.GetRenderBounds(pageDisplay);
        }

        internal override void Refresh() {
            polyline.Refresh();
        }

        internal override void Attach(LoadEventsHolder group) {
            polyline.Attach(group);
        }
    }
}
