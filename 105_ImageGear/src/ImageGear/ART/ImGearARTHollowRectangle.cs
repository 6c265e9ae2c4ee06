using System;
using System.Drawing;
using ImageGear.Core;
using ImageGear.Display;
using AnnotationConversion;

namespace ImageGear.ART
{
    /// <summary>
    /// This class represents a rectangle that is not filled. It draws just a border.
    /// </summary>
    public class ImGearARTHollowRectangle : ImGearARTMark
	{
		/// <summary>
		/// All state lives in this wrapped rectangle; the properties below forward to it with
		/// access checks and change notifications.
		/// </summary>
		internal ImGearARTRectangle Rectangle;

		internal ImGearARTHollowRectangle(MarkData data) : base()
		{
			Rectangle = new ImGearARTRectangle(data);
		}

        public ImGearARTHollowRectangle(IImGearRectangle rect, ImGearRGBQuad borderColor)
        {
            // This overload always draws a solid one-pixel border.
            Rectangle = new ImGearARTRectangle(rect, borderColor, ImGearARTPenStyle.SOLID, 1);
        }

        public ImGearARTHollowRectangle(IImGearRectangle rect, ImGearRGBQuad borderColor, int borderWidth, bool isHighlighted)
        {
            Rectangle = new ImGearARTRectangle(rect, borderColor, ImGearARTPenStyle.SOLID, borderWidth);

            // Highlighting is stored as partial opacity unless legacy appearance is on, in which
            // case opacity stays 255 and the highlighter flag is used instead.
            Rectangle.Opacity = isHighlighted ? (IsLegacyAppearanceModeEnabled ? 255 : MarkData.HighlighterOpacity) : 255;

            // In legacy mode the highlighter flag follows isHighlighted.
            if (IsLegacyAppearanceModeEnabled)
            {
                Rectangle.IsHighlighter = isHighlighted;
            }
        }

		/// <overloads>
		///This property gets the selection type for this mark (rectangle, polygon, freehand, etc.).
		/// </overloads>
		/// 
		/// <summary>
		/// Retrieves the selection type for this mark.
		/// </summary>
		public override ImGearARTSelectionType SelectionType 
		{
			get 
			{
				CheckAccess(ImGearARTAccessRights.View);
				return Rectangle.SelectionType;
			}
		}

		/// <overloads>
		/// This property gets or sets data associated with the mark object.
		/// </overloads>
		/// 
		/// <summary>
		/// Retrieves or sets data associated with the mark object.
		/// </summary>
		public override object UserData 
		{
			get 
			{
				CheckAccess(ImGearARTAccessRights.View);
				return Rectangle.UserData;
			}
			set 
			{
				CheckAccess(ImGearARTAccessRights.Edit);
				if (Rectangle.UserData != value) 
				{
					// Read through the property, so View rights are also required to change
					// UserData.
					object oldValue = UserData;
                    
					Rectangle.UserData = value;
					OnPropertyChanged(StringTable.GetString(1), oldValue, value);
				}
			}
		}

		/// <overloads>
		/// This property gets or sets the X-axis coordinate of the mark, in pixels
		/// (the horizontal position of the mark).
		/// </overloads>
		/// 
		/// <summary>
		/// Retrieves or sets the X-axis coordinate of the mark, in pixels.
		/// </summary>
		public int X 
		{
			get 
			{
				CheckAccess(ImGearARTAccessRights.View);
				return Rectangle.X;
			}
			set 
			{
				CheckAccess(ImGearARTAccessRights.Move);
				if (Rectangle.X != value) 
				{
                    int oldValue = Rectangle.X;

					Rectangle.X = value;
					OnPropertyChanged(StringTable.GetString(611), oldValue, value);
				}
			}
		}

		/// <overloads>
		/// This property gets or sets the Y-axis coordinate of the mark, in pixels
		/// (the vertical position of the mark).
		/// </overloads>
		/// 
		/// <summary>
		/// Retrieves or sets the Y-axis coordinate of the mark, in pixels.
		/// </summary>
		public int Y 
		{
			get 
			{
				CheckAccess(ImGearARTAccessRights.View);
				return Rectangle.Y;
			}
			set 
			{
				CheckAccess(ImGearARTAccessRights.Move);
				if (Rectangle.Y != value) 
				{
                    int oldValue = Rectangle.Y;

					Rectangle.Y = value;
					OnPropertyChanged(StringTable.GetString(614), oldValue, value);
				}
			}
		}

		/// <overloads>
		/// This property gets or sets the width, in pixels, of the hollow rectangle.
		/// </overloads>
		/// 
		/// <summary>
		/// Retrieves or sets the width, in pixels, of the hollow rectangle.
		/// </summary>
		public int Width 
		{
			get 
			{
				CheckAccess(ImGearARTAccessRights.View);
				return Rectangle.Width;
			}
			set 
			{
				CheckAccess(ImGearARTAccessRights.Resize);
				if (Rectangle.Width != value) 
				{
                    int oldValue = Rectangle.Width;

					Rectangle.Width = value;
					OnPropertyChanged(StringTable.GetString(197), oldValue, value);
				}
			}
		}

		/// <overloads>
		/// This property gets or sets the height, in pixels, of the hollow rectangle.
		/// </overloads>
		/// 
		/// <summary>
		/// Retrieves or sets the height, in pixels, of the hollow rectangle.
		/// </summary>
		public int Height 
		{
			get 
			{
				CheckAccess(ImGearARTAccessRights.View);
				return Rectangle.Height;
			}
			set 
			{
				CheckAccess(ImGearARTAccessRights.Resize);
				if (Rectangle.Height != value) 
				{
                    int oldValue = Rectangle.Height;
					
					Rectangle.Height = value;
					OnPropertyChanged(StringTable.GetString(617), oldValue, value);
				}
			}
		}

		/// <overloads>
		/// This property gets or sets a value indicating whether the mark is visible.
		/// </overloads>
		/// 
		/// <summary>
		/// Retrieves or sets a value indicating whether the mark is visible.
		/// </summary>
		public override bool  Visible
		{
			get 
			{
				CheckAccess(ImGearARTAccessRights.View);
				return Rectangle.Visible;
			}
			set 
			{
				CheckAccess(ImGearARTAccessRights.Edit);
				if (Rectangle.Visible != value) 
				{
                    bool oldValue = Rectangle.Visible;
					
					Rectangle.Visible = value;
					OnPropertyChanged(StringTable.GetString(114), oldValue, value);
				}
			}
		}

		/// <overloads>
		/// This gets the mark type.
		/// </overloads>
		/// 
		/// <summary>
		/// Get the mark type.
		/// </summary>
		/// <value>
		/// Type of the mark is <see cref="ImGearARTMarkType.HOLLOW_RECTANGLE"/>.
		/// </value>
		public override ImGearARTMarkType Type 
		{
			get 
			{
				CheckAccess(ImGearARTAccessRights.View);
				return ImGearARTMarkType.HOLLOW_RECTANGLE;
			}
		}

		/// <overloads>
		/// This gets the bounding rectangle for this mark.
		/// </overloads>
		/// 
		/// <summary>
		/// Obtains the bounding rectangle for this mark.
		/// </summary>
		public override ImGearRectangle Bounds 
		{
			get 
			{
				CheckAccess(ImGearARTAccessRights.View);
				return Rectangle.Bounds;
			}
		}

		/// <overloads>
		/// This property gets or sets the border color for the hollow rectangle.
		/// </overloads>
		/// 
		/// <summary>
		/// Gets or sets the border color for the hollow rectangle.
		/// </summary>
		public IImGearRGBQuad BorderColor 
		{
			get 
			{
				CheckAccess(ImGearARTAccessRights.View);
				return Rectangle.Border.Color;
			}
			set 
			{
				CheckAccess(ImGearARTAccessRights.Edit);
				// Compares color objects by reference, so an equal color in a new object still
				// counts as a change.
				if(Rectangle.Border.Color != value) 
				{
                    IImGearRGBQuad oldValue = Rectangle.Border.Color;

					Rectangle.Border.Color = value;
					OnPropertyChanged(StringTable.GetString(1954), oldValue, value);
				}
			}
		}

		/// <overloads>
		/// This property gets or sets the border width for the hollow rectangle.
		/// </overloads>
		/// 
		/// <summary>
		/// Gets or sets the border width for the hollow rectangle.
        /// Border width is measured in pixels.
		/// </summary>
		public int BorderWidth 
		{
			get 
			{
				CheckAccess(ImGearARTAccessRights.View);
				return Rectangle.Border.Width;
			}
			set 
			{
				CheckAccess(ImGearARTAccessRights.Edit);
				if (Rectangle.Border.Width != value) 
				{
                    int oldValue = Rectangle.Border.Width;

					Rectangle.Border.Width = value;
					OnPropertyChanged(StringTable.GetString(1977), oldValue, value);
				}
			}
		}


		/// <overloads>
		/// This property tells if hollowrectangle is on highlight mode.
		/// </overloads>
		/// 
		/// <summary>
		/// Gets or sets if the mark is highlighted.
		/// </summary>
		public bool Highlight
		{
			get 
			{
                CheckAccess(ImGearARTAccessRights.View);
                // What counts as highlighted depends on the appearance mode: the highlighter flag
                // in legacy mode, otherwise any opacity below 255.
                if (IsLegacyAppearanceModeEnabled)
                {
                    return Rectangle.IsHighlighter;
                }
                else
                {
                    return Rectangle.Opacity < 255;
                }
			}
			set 
			{
				CheckAccess(ImGearARTAccessRights.Edit);
				if (IsLegacyAppearanceModeEnabled)
				{
					if (Rectangle.IsHighlighter != value) 
					{
						bool oldValue = Rectangle.IsHighlighter;
						Rectangle.IsHighlighter = value;
						OnPropertyChanged(StringTable.GetString(1436), oldValue, value);
					}
				}
				else
				{
					// In non-legacy mode only two opacities are written: MarkData.EB when
					// highlighted, 255 otherwise.
					int opacity = (value ? MarkData.HighlighterOpacity : 255);
					// Compared on the stored opacity, so an opacity already below 255 but not
					// equal to MarkData.EB is rewritten even when the mark already reads as
					// highlighted.
					if (Rectangle.Opacity != opacity)
					{
						// The old value is derived from opacity so the notification reports
						// booleans, matching the legacy branch.
						bool oldValue = (Rectangle.Opacity < 255);
						Rectangle.Opacity = opacity;
						OnPropertyChanged(StringTable.GetString(1436), oldValue, value);
					}
				}
			}
		}


		internal override void SaveData(MarkData data)
		{
            Rectangle.SaveData(data);
		}

		internal override object GetStorageValue()
		{
			return Rectangle.GetStorageValue();
		}

		internal override void Draw(ViewState viewState, System.Drawing.Graphics graphics)
		{
			Rectangle.Draw(viewState, graphics);
		}

		/// <summary>
		/// Intentionally empty; the mark type is fixed to HOLLOW_RECTANGLE.
		/// </summary>
		internal override void InitializeType(ImGearARTMarkType type)
		{
		}

		/// <overloads>
		/// This method moves the mark the specified horizontal and vertical distance. 
		/// </overloads>
		/// 
		/// <summary>
		/// Moves the mark by the specified horizontal and vertical distance. 
		/// </summary>
		/// <param name="offsetX">Horizontal offset.</param>
		/// <param name="offsetY">Vertical offset.</param>
		public override void Move(int offsetX, int offsetY) 
		{
			CheckAccess(ImGearARTAccessRights.Move);
            Rectangle.Move(offsetX, offsetY);
            // Only the moved axes report a property change; the moved event is always raised.
            if (offsetX != 0)
            {
                OnPropertyChanged(StringTable.GetString(611));
			}
            if (offsetY != 0)
            {
                OnPropertyChanged(StringTable.GetString(614));
            }
            OnMarkMoved(offsetX, offsetY);
		}

		/// <summary>
		/// Rotates the mark around the specified rotation center by the specified angle.
		/// </summary>
		/// <param name="center">Center position.</param>
		/// <param name="rotationAngle">The rotation angle.</param>
		public override void Rotate(ImGearPoint center, ImGearRotationValues rotationAngle) 
		{
            Rectangle.Rotate(center, rotationAngle);
			OnMarkRotated(center, rotationAngle);
		}

		/// <overloads>
		/// This method flips the mark.
		/// </overloads>
		/// 
		/// <summary>
		/// Flips the mark around the assigned axis .
		/// </summary>
		/// <param name="center">Center position.</param>
		/// <param name="flipMode">Determines the axis that the mark should be flipped about.</param>
		public override void Flip(ImGearPoint center, ImGearFlipModes flipMode) 
		{
            Rectangle.Flip(center, flipMode);
			OnMarkFlipped(center, flipMode);
		}

		/// <summary>
		/// Scales the mark by the specified factor.
		/// </summary>
		/// <param name="scaleX">Horizontal scaling factor.</param>
		/// <param name="scaleY">Vertical scaling factor.</param>
		public override void Scale(double scaleX, double scaleY) 
		{
            // Groups the bounds and border-width writes into one undo step when grouping was not
            // already on.
            bool historyGrouped = TryBeginGroupingHistory();

			ImGearRectangle rect = Rectangle.Bounds;

			rect = ImGearARTMark.ScaleRectangle(rect, scaleX, scaleY);

			this.X = rect.Left;
			this.Y = rect.Top;
			this.Width = rect.Width;
			this.Height = rect.Height;

			// The border width is scaled too and rounded up, so a thin border does not shrink to
			// zero width.
			if (Rectangle.Border != null)
				BorderWidth = ImGearARTMark.ScaleSizeCeiling(Rectangle.Border.Width, scaleX, scaleY);

            // Ends grouping only if this call started it.
            if (historyGrouped)
            {
                TryEndGroupingHistory();
            }

			OnMarkScaled(scaleX, scaleY);
		}

		/// <summary>
		/// Obtains the bounding rectangle for this mark as rendered.
		/// </summary>
		/// <param name="pageDisplay">IImGearPageDisplay associated with target display canvas.</param>
		/// <returns>Bounding rectangle.</returns>
		public override ImGearRectangle GetRenderBounds(IImGearPageDisplay pageDisplay) 
		{
			return Rectangle.GetRenderBounds(pageDisplay);
		}

		internal override void Refresh()
		{
			Rectangle.Refresh();
		}

		internal override void Attach(LoadEventsHolder holder)
		{
			Rectangle.Attach(holder);
		}
	}
}
