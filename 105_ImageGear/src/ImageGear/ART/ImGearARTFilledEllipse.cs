using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Soap;

using ImageGear.Display;
using ImageGear.Core;
using AnnotationConversion;

namespace ImageGear.ART
{
	/// <summary>
	/// Represents the filled ellipse object.
	/// </summary>
	public class ImGearARTFilledEllipse : ImGearARTMark
	{
		/// <summary>
		/// Wrapped ellipse holding the bounds, color and opacity; public members check access
		/// rights and forward to it.
		/// </summary>
		internal ImGearARTEllipse ellipse;

        /// <summary>
        /// Used when rebuilding a mark from saved layout data; no access check or event is raised
        /// here.
        /// </summary>
        internal ImGearARTFilledEllipse(MarkData markData)
        {
            ellipse = new ImGearARTEllipse(markData);
        }

		#region Constructors
        /// <overloads>
        /// Initializes a new instance of the ImGearARTFilledEllipse class.
        /// </overloads>
        /// 
		/// <summary>
		///  Initializes a new instance of the ImGearARTFilledEllipse class.
		/// </summary>
		/// 
		///<param name="rect">The rectangular bounds of the ellipse object.</param>
		///<param name="fillColor">Represents the RGB structure that defines the ellipse fill color.</param>
		public ImGearARTFilledEllipse(IImGearRectangle rect, 
                                      IImGearRGBQuad fillColor)
		{
            ellipse = new ImGearARTEllipse(rect, fillColor);
		}

		/// <summary>
		///  Initializes a new instance of the ImGearARTFilledEllipse class.
		/// </summary>
		/// 
		///<param name="rect">The rectangular bounds of the ellipse object.</param>
		///<param name="fillColor">Represents the RGB structure that defines the ellipse fill color.</param>
		///<param name="isHighlighted">Represents the Boolean ellipse highlight state.</param>
		public ImGearARTFilledEllipse(IImGearRectangle rect,
                                      IImGearRGBQuad fillColor, 
                                      bool isHighlighted)
		{
            ellipse = new ImGearARTEllipse(rect, fillColor);
            // Same highlight rule as the filled polygon: reduced opacity in the current mode, the
            // highlighter flag in legacy mode.
            ellipse.Opacity = (isHighlighted && !IsLegacyAppearanceModeEnabled
					? MarkData.HighlighterOpacity
					: 255);
            if (IsLegacyAppearanceModeEnabled) ellipse.IsHighlighter = isHighlighted;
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

                return ellipse.SelectionType;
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

                return ellipse.UserData;
			}

			set
			{
                CheckAccess(ImGearARTAccessRights.Edit);

                // Reference comparison: assigning the same object again raises no event.
                if (ellipse.UserData != value)
                {
                    object oldUserData = UserData;
                    ellipse.UserData = value;

				    OnPropertyChanged( StringTable.GetString(1), oldUserData, value );
                }
			}
		}

		/// <summary>
		/// Gets or sets the x coordinate of the ellipse bounding rectangle.
		/// </summary>
		public int X
		{
			get
			{
				CheckAccess(ImGearARTAccessRights.View);

                return ellipse.X;
			}

			set
			{
				// Changing the position needs Move access, while Width and Height need Resize.
				CheckAccess(ImGearARTAccessRights.Move);

				if (ellipse.X != value)
				{
					int oldX = ellipse.X;
  
                    ellipse.X = value;

					OnPropertyChanged( StringTable.GetString(611),
						oldX,
						value );

				}
			}
		}

		/// <summary>
		/// Gets or sets the y coordinate of the ellipse bounding rectangle.
		/// </summary>
		public int Y
		{
			get
			{
				CheckAccess(ImGearARTAccessRights.View);

                return ellipse.Y;
			}

			set
			{
				CheckAccess(ImGearARTAccessRights.Move);

				if (ellipse.Y != value)
				{
					int oldY = ellipse.Y;

                    ellipse.Y = value;

					OnPropertyChanged( StringTable.GetString(614),
						oldY,
						value );
				}
			}
		}

		/// <summary>
		/// Gets or sets the width of the ellipse bounding rectangle.
		/// </summary>
		public int Width
		{
			get
			{
				CheckAccess(ImGearARTAccessRights.View);

                return ellipse.Width;
			}

			set
			{
				CheckAccess(ImGearARTAccessRights.Resize);

                if (ellipse.Width != value)
				{
                    int oldWidth = ellipse.Width;

                    ellipse.Width = value;

					OnPropertyChanged(StringTable.GetString(197),
						oldWidth,
						value );
				}
			}
		}

		/// <summary>
		/// Gets or sets the height of the ellipse bounding rectangle.
		/// </summary>
		public int Height
		{
			get
			{
				CheckAccess(ImGearARTAccessRights.View);

                return ellipse.Height;
			}

			set
			{
				CheckAccess(ImGearARTAccessRights.Resize);

                if (ellipse.Height != value)
				{
                    int oldHeight = ellipse.Height;

                    ellipse.Height = value;

					OnPropertyChanged(StringTable.GetString(617),
						oldHeight,
						value );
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

                return ellipse.Visible;
			}

			set
			{
				// This setter checks Edit access, like the polygon's Visible setter.
				CheckAccess(ImGearARTAccessRights.Edit);

                if (ellipse.Visible != value)
				{
					bool oldVisible = ellipse.Visible;

                    ellipse.Visible = value;

                    OnPropertyChanged(StringTable.GetString(114), 
						oldVisible, 
						value );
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

                return ImGearARTMarkType.FILLED_ELLIPSE;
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

                return ellipse.Bounds;
			}
		}

		/// <summary>
		/// Retrieves or sets the fill color for the mark.
		/// </summary>
		public IImGearRGBQuad FillColor
		{
			get
			{
				CheckAccess(ImGearARTAccessRights.View);

                return ellipse.FillColor;
			}

			set
			{
				CheckAccess(ImGearARTAccessRights.Edit);

                if (ellipse.FillColor != value)
				{
                    IImGearRGBQuad oldFillColor = ellipse.FillColor;

                    ellipse.FillColor = value;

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
                CheckAccess( ImGearARTAccessRights.View );
	            return IsLegacyAppearanceModeEnabled
					? ellipse.IsHighlighter
					: ellipse.Opacity < 255;
            }

            set
            {
                CheckAccess( ImGearARTAccessRights.Edit );

                if (IsLegacyAppearanceModeEnabled)
                {
                    if ( ellipse.IsHighlighter != value )
                    {
						bool oldIsHighlighter = ellipse.IsHighlighter;

                        ellipse.IsHighlighter = value;

                        OnPropertyChanged( StringTable.GetString(1436),
                                           oldIsHighlighter,
                                           value 
                            );
                    }
                }
                else
                {
	                // Comparing opacity values makes a repeated set of the same highlight state
	                // silent.
	                int opacity = value ? MarkData.HighlighterOpacity : 255;
					if ( ellipse.Opacity != opacity )
					{
						bool oldIsHighlighter = ellipse.Opacity < 255;

                        ellipse.Opacity = opacity;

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
            ellipse.SaveData(markData);
		}
        internal override object GetStorageValue()
		{
            return ellipse.GetStorageValue();
        }
        internal override void Draw(ViewState viewState, Graphics g)
        {
            ellipse.Draw(viewState, g);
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


            ellipse.Move(offsetX, offsetY);

            // Only the coordinates that actually moved raise a PropertyChanged event; a zero
            // offset in both raises only the moved event.
            if (offsetX != 0)
                OnPropertyChanged(StringTable.GetString(611));

            if (offsetY != 0)
                OnPropertyChanged(StringTable.GetString(614));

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
            ellipse.Rotate(center, rotationAngle);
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
            ellipse.Flip(center, flipMode);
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
            // Grouping lets the four property changes below be undone as one step; it is ended
            // only if this call began it.
            bool groupingStarted = TryBeginGroupingHistory();
            ImGearRectangle rect = ellipse.Bounds;

            // The scaled rectangle is computed once from the bounds before any of the property
            // setters change them.
            rect = ImGearARTMark.ScaleRectangle(rect, scaleX, scaleY);

            // Assigned through the public properties, so Move access is needed for X and Y, Resize
            // for Width and Height, and each change raises its own event.
            X = rect.Left;
            Y = rect.Top;

            Width = rect.Width;
            Height = rect.Height;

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
            return ellipse.GetRenderBounds(pageDisplay);
        }
        #endregion

        #region Private Internal Members
        internal override void Refresh()
        {
            ellipse.Refresh();
        }

        internal override void Attach(LoadEventsHolder holder)
        {
            ellipse.Attach(holder);
        }
        #endregion
    }
}
