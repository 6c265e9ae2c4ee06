using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.Serialization;
using System.Collections.ObjectModel;
using System.Runtime.Serialization.Formatters.Soap;
using ImageGear.Display;
using ImageGear.Core;
using AnnotationConversion;

namespace ImageGear.ART
{
	/// <summary>
	/// Represents the filled polygon object.
	/// </summary>

	public class ImGearARTFilledPolygon : ImGearARTMark
	{
        /// <summary>
        /// fires when point added
        /// </summary>
        public event ImGearARTMarkPointEventHandler PointAdded;

        /// <summary>
        /// fires when point added
        /// </summary>
        /// <param name="e">Provides data for an ART Mark point event.</param>
        protected void OnPointAdded(ImGearARTMarkPointEventArgs e)
        {
            // Raises PointAdded only when at least one handler is attached; with no subscribers
            // the call does nothing.
            if (PointAdded != null) PointAdded(this, e);
        }


		/// <summary>
		/// fires when point changes
		/// </summary>
		public event ImGearARTMarkPointEventHandler PointChanged;

		/// <summary>
		/// fires when point changes
		/// </summary>
		/// <param name="e">Provides data for an ART Mark point event.</param>
		protected void OnPointChanged(ImGearARTMarkPointEventArgs e)
		{
			if (PointChanged != null) PointChanged(this, e);
		}

        /// <summary>
        /// fires when points removed
        /// </summary>
        public event ImGearARTMarkEventHandler PointsRemoved;

        /// <summary>
        /// fires when points removed
        /// </summary>
        /// <param name="e">Provides data for an ART Mark event.</param>
        protected void OnPointsRemoved(ImGearARTMarkEventArgs e)
        {
            if (PointsRemoved != null) PointsRemoved(this, e);
        }

		/// <summary>
		/// Wrapped polygon that holds the points, color, opacity and transforms; every public
		/// member here checks access rights and then forwards to it.
		/// </summary>
		internal ImGearARTPolygon polygon;

		#region Constructors

        /// <summary>
        /// Used when rebuilding a mark from saved layout data; no access check or event is raised
        /// here.
        /// </summary>
        internal ImGearARTFilledPolygon(MarkData markData)
        {
            polygon = new ImGearARTPolygon(markData);
        }

        /// <overloads>
        /// Initializes a new instance of the ImGearARTFilledPolygon class.
        /// </overloads>
        /// 
		/// <summary>
		///  Initializes a new instance of the ImGearARTFilledPolygon class.
		/// </summary>
		/// 
		///<param name="points">Represents the polygon points.</param>
		///<param name="fillColor">Represents the RGB structure that defines the polygon fill color.</param>
		public ImGearARTFilledPolygon(ImGearPoint[] points, IImGearRGBQuad fillColor)
		{
            polygon = new ImGearARTPolygon(points, fillColor);
		}

		/// <summary>
		///  Initializes a new instance of the ImGearARTFilledPolygon class.
		/// </summary>
		/// 
		///<param name="points">Represents the polygon points.</param>
		///<param name="fillColor">Represents the RGB structure that defines the polygon fill color.</param>
        ///<param name="isHighlighted">Represents the polygon highlight state.</param>
        public ImGearARTFilledPolygon(ImGearPoint[] points, IImGearRGBQuad fillColor, bool isHighlighted)
		{
            polygon = new ImGearARTPolygon(points, fillColor);
            // In the current appearance mode a highlight is expressed as reduced opacity, so a
            // non-highlighted mark is fully opaque at 255.
            polygon.Opacity = (isHighlighted && !IsLegacyAppearanceModeEnabled
				? MarkData.HighlighterOpacity
				: 255);

            // Legacy mode keeps the separate highlighter flag instead of opacity, so the opacity
            // above stays at 255 in that mode.
            if (IsLegacyAppearanceModeEnabled) polygon.IsHighlighter = isHighlighted;
		}

		#endregion
  
		#region Properties
		/// <summary>
		/// Gets the selection culler type.
		/// </summary>
		public override ImGearARTSelectionType SelectionType
		{
			get
			{
				CheckAccess(ImGearARTAccessRights.View);

                return polygon.SelectionType;
			}
		}

        /// <summary>
        /// Returns a collection of points that represent the filled polygon object.
        /// </summary>
        /// <remarks>
        /// Scale, Flip, and Rotate on the filled polygon mark do not change the actual
        /// collection of points which make up the mark, they manipulate the points through
        /// a matrix. When creating a custom selection culler make sure to call GetActualPoints
        /// to account for any transforms on the points prior to performing a hit testing and
        /// when returning the culler points make sure to use the Move method to actually remove
        /// any transform that was applied to the points in the case where the culler performs
        /// it's own flip, rotation, or scale implementation.
        /// </remarks>
        public override ReadOnlyCollection<ImGearPoint> SelectionPoints
        {
            get
            {
                CheckAccess(ImGearARTAccessRights.View);
                return polygon.SelectionPoints;
            }
        }



        /// <summary>
        /// Gets or sets a user defined object that represents any user information associated with an ART Mark.
        /// </summary>
        /// <remarks>
        /// <para>
        /// The type of the object stored in the UserData property must be <b>Serializable</b>
        /// (Visual Basic: 'must implement the 'ISerializable' interface) if a runtime exception
        /// is to be avoided when saving the document. This property supports serialization
        /// of float, double, short, int, long, bool, char, string, and decimal base types,
        /// as well as ImGear core types, and other objects marked as serializable, including
        /// but not limited to collections and dictionaries.
        /// </para>
        /// </remarks>
        /// <exception cref="System.Security.SecurityException">
        /// Exception is thrown when security access rights do not allow
        /// View access to this object. See <see cref="ImGearARTSecurity"/> 
        /// and <see cref="ImGearARTAccessRights"/> for more information.
        /// </exception>
        public override Object UserData
        {
			get
			{
				CheckAccess(ImGearARTAccessRights.View);

                return polygon.UserData;
			}

			set
			{
				CheckAccess(ImGearARTAccessRights.Edit);

                // Reference comparison: assigning the same object again raises no PropertyChanged
                // event.
                if (polygon.UserData != value)
                {
                    // Read through the property, which repeats the View access check before the
                    // old value is captured.
                    object oldUserData = UserData;
                    polygon.UserData = value;

				    OnPropertyChanged( StringTable.GetString(1), oldUserData, value );
                }
			}
		}

		/// <summary>
		/// Gets or sets a value indicating if an ART Mark is visible.
		/// </summary>
		public override bool Visible
		{
			get
			{
				CheckAccess(ImGearARTAccessRights.View);

                return polygon.Visible;
			}

			set
			{
				CheckAccess(ImGearARTAccessRights.Edit);

                if (polygon.Visible != value)
				{
					bool oldVisible = polygon.Visible;

					polygon.Visible = value;

                    OnPropertyChanged( StringTable.GetString(114), oldVisible, value );
				}
			}
		}

		/// <summary>
		/// Gets the ART Mark type.
		/// </summary>
		public override ImGearARTMarkType Type
		{
			get
			{
				CheckAccess( ImGearARTAccessRights.View );

                return ImGearARTMarkType.FILLED_POLYGON;
			}
		}

		/// <summary>
		/// Gets the ART Mark bounding rectangle.
		/// </summary>
		public override ImGearRectangle Bounds
		{
			get
			{
				CheckAccess(ImGearARTAccessRights.View);

                return polygon.Bounds;
			}
		}

		/// <summary>
		/// Gets a point at a specified index
		/// </summary>
		public ImGearPoint GetPoint(int index)
		{
			CheckAccess( ImGearARTAccessRights.View );

            return polygon.GetPoint(index);
		}

		/// <summary>
		/// Sets the value of the point at the specified index
		/// </summary>
		/// <param name="index">The point index.</param>
		/// <param name="point">The point to set at the specified index.</param>
		public void SetPoint(int index, ImGearPoint point)
		{
			CheckAccess( ImGearARTAccessRights.Resize );

            // The old point is read before the change so the PointChanged event can report both
            // values; an invalid index fails here before anything is modified.
            ImGearPoint oldPoint = polygon.GetPoint(index);

            polygon.SetPoint(index, point);

            // Requires Resize rather than Edit access, because moving one vertex reshapes the
            // mark.
            OnPointChanged(new PointChangedArgs(index, oldPoint, point, this));
		}
        
		/// <summary>
		/// Gets the points that represent the filled polygon object.
		/// </summary>
        /// <remarks>
        /// <para>
        /// This property is considered deprecated and will be removed from the
        /// public API in a future release.  Please use the <see cref="SelectionPoints"/>
        /// property instead.
        /// </para>
        /// <para>
        /// Scale, Flip, and Rotate on the filled polygon mark do not change the actual
        /// collection of points which make up the mark, they manipulate the points through
        /// a matrix. When creating a custom selection culler make sure to call GetActualPoints
        /// to account for any transforms on the points prior to performing a hit testing and
        /// when returning the culler points make sure to use the Move method to actually remove
        /// any transform that was applied to the points in the case where the culler performs
        /// it's own flip, rotation, or scale implementation.
        /// </para>
        /// </remarks>
		[Obsolete( "This property is deprecated and will be removed from the public API in a future release. Please use the ImGearARTFilledPolygon.SelectionPoints property instead." )]
		public ImGearPoint[] Points
		{
			get
			{
				CheckAccess( ImGearARTAccessRights.View );

                return polygon.Points;
			}
		}

		/// <summary>
		/// Adds the given point to the mark's collection of points.
		/// </summary>
		/// <param name="point"> ImGearPoint - point to add to the polygon</param>
		public void AddPoint(ImGearPoint point)
		{
			CheckAccess( ImGearARTAccessRights.Edit );

            polygon.AddPoint(point);

            // Adding a point requires Edit access; the event carries only the new point, not its
            // index.
            OnPointAdded( new ImGearARTMarkPointEventArgs( point, this ) );
		}

        /// <summary>
        /// Removes the given points from the mark's collection of points starting
        /// at the specified index.  If the index plus count exceeds the collection size
        /// and ArgumentOutOfRangeException will be thrown.  If there is only one point  
        /// remaining in the collection this function will fail.
        /// </summary>
        /// <param name="index">The starting index for point removal.</param>
        /// <param name="count">The number of points to remove.</param>
        public void RemovePoints(int index, int count)
        {
            // The removed points are copied first because they can no longer be read from the
            // polygon after removal, and the event reports them.
            CheckAccess(ImGearARTAccessRights.Edit);

            // Create a copy of the points that are being removed for event firing
            ImGearPoint[] points = new ImGearPoint[count];
            // A negative count makes the array allocation above throw; an index plus count past
            // the end throws from GetPoint before the polygon is changed.
            for(int i = 0; i < count; i++)
                points[i] = polygon.GetPoint(i+index);

            polygon.RemovePoints(index, count);

            OnPointsRemoved( new PointsRemovedArgs( index, points, this ) );
        }

		/// <summary>
		/// Gets or sets the number of points in the filled polygon.
		/// </summary>
        /// <remarks>
        /// <para>
        /// This property is considered deprecated and will be removed from the
        /// public API in a future release.  Please use the
        /// <see cref="SelectionPoints.Count"/> property instead.
        /// </para>
        /// </remarks>
		/// <exception cref="T:System.ArgumentOutOfRangeException">
		/// Attempt to set the NumberOfPoints in the filled polygon to a value less
		/// than two points.</exception>
		[Obsolete( "This property is deprecated and will be removed from the public API in a future release. Please use the ImGearARTFilledPolygon.SelectionPoints.Count property instead." )]
		public int NumberOfPoints
		{
			get
			{
				CheckAccess( ImGearARTAccessRights.View );

                return polygon.NumberOfPoints;
			}
			set
			{
				CheckAccess( ImGearARTAccessRights.Edit );


                // Setting the count raises no PropertyChanged event, unlike the other setters.
                polygon.NumberOfPoints = value;
			}
		}

		/// <summary>
		/// Retrieves or sets the fill color for the mark.
		/// </summary>
		public IImGearRGBQuad FillColor
		{
			get
			{
				CheckAccess( ImGearARTAccessRights.View );


                return polygon.FillColor;
			}

			set
			{
				CheckAccess( ImGearARTAccessRights.Edit );

				if (polygon.FillColor != value)
				{
                    IImGearRGBQuad oldFillColor = polygon.FillColor;

                    polygon.FillColor = value;

                    OnPropertyChanged(StringTable.GetString(707), 
						oldFillColor, 
						value );
				}
			}
		}

        /// <summary>
        /// Gets or sets if the mark is highlighted.
        /// </summary>
        public bool Highlight
        {
            get
            {
                CheckAccess( ImGearARTAccessRights.View);

	            // Legacy mode reads the highlighter flag; otherwise any opacity below 255 counts
	            // as highlighted.
	            return IsLegacyAppearanceModeEnabled
					? polygon.IsHighlighter
					: polygon.Opacity < 255;
            }

            set
            {
                CheckAccess( ImGearARTAccessRights.Edit );

	            if (IsLegacyAppearanceModeEnabled)
	            {
		            if ( polygon.IsHighlighter != value )
		            {
                        bool oldIsHighlighter = polygon.IsHighlighter;

			            polygon.IsHighlighter = value;

			            OnPropertyChanged( StringTable.GetString(1436),
			                               oldIsHighlighter,
			                               value 
			                );
		            }
	            }
	            else
	            {
		            // The new state is compared as an opacity value, so setting the state the mark
		            // already has raises no event.
		            int opacity = value ? MarkData.HighlighterOpacity : 255;
		            if ( polygon.Opacity != opacity )
		            {
			            // The old highlight state is derived from opacity before it is
			            // overwritten, so the event reports true to false or false to true.
			            bool oldIsHighlighter = polygon.Opacity < 255;

                        polygon.Opacity = opacity;

			            OnPropertyChanged( StringTable.GetString(1436),
			                               oldIsHighlighter,
			                               value 
			                );
		            }
	            }
            }
        }
		#endregion
        
		#region Methods
        internal override void SaveData(MarkData markData)
		{
            polygon.SaveData(markData);
		}
        internal override object GetStorageValue()
		{
            return polygon.GetStorageValue();
        }
        internal override void Draw(ViewState viewState, Graphics g)
        {
            polygon.Draw(viewState, g);
        }

		internal override void InitializeType(ImGearARTMarkType markType)
		{
		}

		/// <summary>
        /// Moves an ART Mark a specified offset in the X and Y direction.
		/// </summary>
		/// <param name="offsetX">The X move offset.</param>
		/// <param name="offsetY">The Y move offset.</param>
		public override void Move(int offsetX, int offsetY)
		{
			CheckAccess( ImGearARTAccessRights.Move );

            polygon.Move(offsetX, offsetY);

            // Raised without old and new values, since the change is an offset rather than a
            // single property value.
            OnPropertyChanged(StringTable.GetString(1455));
            OnMarkMoved(offsetX, offsetY);

		}

        /// <summary>
        /// Rotates an ART Mark. 
        /// </summary>
        /// <param name="center">
        /// <para>
        /// The center of rotation.
        /// </para>
        /// <para>
        /// The center parameter is relative to the top-left corner
        /// of the underlying image, meaning point (0,0) is the top-left corner
        /// of the image when the mark is in an Unrotated orientation.
        /// </para>
        /// </param>
        /// <param name="rotationAngle">The rotation angle.</param>
        public override void Rotate(ImGearPoint center, ImGearRotationValues rotationAngle)
        {
            // No access check here: rotation is forwarded directly, unlike Move.
            polygon.Rotate(center, rotationAngle);
            // Raise the mark rotated event after you complete the actual rotation
            OnMarkRotated(center, rotationAngle);
        }

        /// <summary>
        /// Flips an ART Mark.
        /// </summary>
        /// <param name="center">
        /// <para>
        /// The center of rotation.
        /// </para>
        /// <para>
        /// The center parameter is relative to the top-left corner
        /// of the underlying image, meaning point (0,0) is the top-left corner
        /// of the image when the mark is in an Unrotated orientation.
        /// </para>
        /// </param>
        /// <param name="flipMode">The flip mode.</param>
        public override void Flip(ImGearPoint center, ImGearFlipModes flipMode)
        {
            polygon.Flip(center, flipMode);
            // Raise the mark flipped event after you complete the actual flip
            OnMarkFlipped(center, flipMode);
        }

		/// <summary>
		/// Scales an ART Mark.
		/// </summary>
		/// <param name="scaleX">The X scale value.</param>
		/// <param name="scaleY">The Y scale value.</param>
		public override void Scale(double scaleX, double scaleY)
		{
            // Grouping is ended only if this call began it, so a Scale nested in an outer group
            // leaves that group open.
            bool groupingStarted = TryBeginGroupingHistory();

            // Each point goes through SetPoint, so every vertex needs Resize access and raises its
            // own PointChanged event.
            for (int i = 0; i < polygon.SelectionPoints.Count; i++)
                SetPoint(i, ImGearARTMark.ScalePoint(polygon.GetPoint(i), scaleX, scaleY));

            if (groupingStarted)
				TryEndGroupingHistory();

            // Raise the mark scaled event after you complete the actual scale
			OnMarkScaled(scaleX, scaleY);
		}

        /// <summary>
        /// Returns the bounding rectangle in image coordinates needed to fully
        /// render the mark using the specified <see cref="IImGearPageDisplay"/>.
        /// </summary>
        /// <param name="pageDisplay">
        /// The page display that will be rendered to, uses it's application
        /// defined orientation and resolution.
        /// </param>
        /// <returns>
        /// The bounding rectangle in image coordinates needed to fully render
        /// the mark with the specified <see cref="IImGearPageDisplay"/>.
        /// </returns>
        public override ImGearRectangle GetRenderBounds(IImGearPageDisplay pageDisplay)
        {
            return polygon.GetRenderBounds(pageDisplay);
        }
        #endregion

        #region Private Internal Members
        internal override void Refresh()
        {
            polygon.Refresh();
        }

        internal override void Attach(LoadEventsHolder holder)
        {
            polygon.Attach(holder);
        }
        #endregion
    }
}
