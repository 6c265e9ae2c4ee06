using System;
using ImageGear.Core;
using ImageGear.Display;
using AnnotationConversion;

namespace ImageGear.ART
{
	/// <summary>
	/// This class represents an image's reference. It draws only a
	/// rectangle object which is a reference to external image.
	/// </summary>
	public class ImGearARTImageRef : ImGearARTMark 
	{

		/// <summary>
		/// All state lives in this wrapped image object; every property below forwards to it, with
		/// an access check first and a change notification after.
		/// </summary>
		internal ImGearARTImage Image;

		/// <summary>
		/// Builds the mark from stored mark data when loading.
		/// </summary>
		internal ImGearARTImageRef(MarkData data): base()
		{
            Image = new ImGearARTImage(data);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ImGearARTImageRef"/> class 
		/// with the specified rectangle.
		/// </summary>
		/// <param name="rect">Rectangle or region.</param>
		public ImGearARTImageRef(IImGearRectangle rect) : base()
		{
            Image = new ImGearARTImage(rect);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ImGearARTImageRef"/> class 
		/// with the specified rectangle and file name.
		/// </summary>
		/// <param name="rect">Rectangle or region.</param>
		/// <param name="fileName">FileName.</param>
		public ImGearARTImageRef(IImGearRectangle rect, string fileName) : base()
		{
            Image = new ImGearARTImage(rect, fileName);
		}

		/// <overloads>
		/// This property gets the selection type for this mark (rectangle, polygon, freehand, etc.).
		/// </overloads>
		/// 
		/// <summary>
		/// Retrieves the selection type for this mark.
		/// </summary>
		/// <value>
		/// The selection type for image reference is rectangle.
		/// </value>
		public override ImGearARTSelectionType SelectionType 
		{
			get 
			{
				// Even constant-valued getters check View rights, so a caller without View access
				// gets an exception rather than the value.
				CheckAccess(ImGearARTAccessRights.View);
				return ImGearARTSelectionType.Rectangle;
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
				return Image.UserData;
			}
			set 
			{
				CheckAccess(ImGearARTAccessRights.Edit);
				// Compares by reference for object values, so assigning an equal but distinct
				// object still counts as a change and raises the notification.
				if (this.Image.UserData != value) 
				{
					// Read through the property, so View rights are checked here as well as Edit;
					// a caller with Edit but not View access fails at this point, before anything
					// is changed.
					object oldValue = UserData;
                    
					Image.UserData = value;

					// The old value is captured before the write so the notification can report
					// both sides of the change.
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
				return Image.X;
			}
			set 
			{
				// Position changes need Move rights, not Edit; Width and Height need Resize
				// rights.
				CheckAccess(ImGearARTAccessRights.Move);
				// Setting the current value again is a no-op and raises no notification.
				if (Image.X != value) 
				{
                    int oldValue = Image.X;

					Image.X = value;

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
				return Image.Y;
			}
			set 
			{
				CheckAccess(ImGearARTAccessRights.Move);
				if (Image.Y != value) 
				{
                    int oldValue = Image.Y;

					Image.Y = value;

                    OnPropertyChanged(StringTable.GetString(614), oldValue, value);
				}
			}
		}

		/// <overloads>
		/// This property gets or sets the width, in pixels, of the image reference.
		/// </overloads>
		/// 
		/// <summary>
		/// Retrieves or sets the width, in pixels, of the image reference.
		/// </summary>
		public int Width 
		{
			get 
			{
				CheckAccess(ImGearARTAccessRights.View);
				return Image.Width;
			}
			set 
			{
				// Resize rights are checked before the value is compared, so even an unchanged
				// width throws when Resize is denied.
				CheckAccess(ImGearARTAccessRights.Resize);
				if (Image.Width != value) 
				{
                    int oldValue = Image.Width;

					Image.Width = value;

                    OnPropertyChanged(StringTable.GetString(197), oldValue, value);
                }
			}
		}

		/// <overloads>
		/// This property gets or sets the height, in pixels, of the image reference.
		/// </overloads>
		/// 
		/// <summary>
		/// Retrieves or sets the height, in pixels, of the image reference.
		/// </summary>
		public int Height 
		{
			get 
			{
				CheckAccess(ImGearARTAccessRights.View);
				return Image.Height;
			}
			set 
			{
				CheckAccess(ImGearARTAccessRights.Resize);
				if (Image.Height != value) 
				{
                    int oldValue = Image.Height;

					Image.Height = value;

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
		public override bool Visible
		{
			get 
			{
				CheckAccess(ImGearARTAccessRights.View);
				return Image.Visible;
			}
			set 
			{
				// Visibility is treated as an edit, not a move or a view change.
				CheckAccess(ImGearARTAccessRights.Edit);
				if (Image.Visible != value) 
				{
                    bool oldValue = Image.Visible;
					
					Image.Visible = value;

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
		/// Type of the mark is IMAGE_REFERENCE.
		/// </value>
		public override ImGearARTMarkType Type 
		{
			get 
			{
				CheckAccess(ImGearARTAccessRights.View);
				return ImGearARTMarkType.IMAGE_REFERENCE;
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
				return Image.Bounds;
			}
		}

		/// <overloads>
		/// This property gets or sets the file name for this image reference.
		/// </overloads>
		/// 
		/// <summary>
		/// Gets or sets the file name for this image reference.
		/// </summary>
		public string FileName
		{
			get 
			{
				CheckAccess(ImGearARTAccessRights.View);
				return Image.FileName;
			}
			set 
			{
				CheckAccess(ImGearARTAccessRights.Edit);
				// String comparison is by value, so a null-to-null or identical-text assignment
				// raises no notification.
				if (Image.FileName != value) 
				{
                    string oldValue = Image.FileName;

					Image.FileName = value;

                    OnPropertyChanged(StringTable.GetString(1226), oldValue, value);
                }
			}
		}

		/// <overloads>
		/// This property gets or sets the orientation mode that was applied to this mark.
		/// </overloads>
		/// 
		/// <summary>
		/// Gets or sets the orientation mode that was applied to this mark.
		/// </summary>
		public ImGearOrientationModes Orientation
		{
			get 
			{
                CheckAccess(ImGearARTAccessRights.View);
				return Image.Orientation;
			}
			set 
			{
				CheckAccess(ImGearARTAccessRights.Edit);
				if (Image.Orientation != value)
				{
                    ImGearOrientationModes oldValue = Image.Orientation;

					Image.Orientation = value;

                    OnPropertyChanged(StringTable.GetString(1243), oldValue, value);
                }
			}
		}

		/// <overloads>
		/// This property gets or sets the fit to cell mode that was applied to this mark.
		/// </overloads>
		/// 
		/// <summary>
		/// Gets or sets the fit to cell mode that was applied to this mark.
		/// </summary>
		public ImGearFitModes FitMode
		{
			get 
			{
                CheckAccess(ImGearARTAccessRights.View);
				return Image.FitMode;
			}
			set 
			{
                CheckAccess(ImGearARTAccessRights.Edit);
				if (Image.FitMode != value)
				{
					ImGearFitModes oldValue = Image.FitMode;

					Image.FitMode = value;

                    OnPropertyChanged(StringTable.GetString(1266), oldValue, value);
                }
			}
		}

		/// <overloads>
		/// This property gets or sets the horizontal alignment mode that is used.
		/// </overloads>
		/// 
		/// <summary>
		/// Gets or sets the horizontal alignment mode that is used.
		/// </summary>
		public ImGearAlignmentHModes AlignmentH
		{
			get 
			{
                CheckAccess(ImGearARTAccessRights.View);
				return Image.AlignmentH;
			}
			set 
			{
				CheckAccess(ImGearARTAccessRights.Edit);
				if (Image.AlignmentH != value)
				{
                    ImGearAlignmentHModes oldValue = Image.AlignmentH;

					Image.AlignmentH = value;

                    OnPropertyChanged(StringTable.GetString(1281), oldValue, value);
                }
			}
		}

		/// <overloads>
		/// This property gets or sets the vertical alignment mode that is used.
		/// </overloads>
		/// 
		/// <summary>
		/// Gets or sets the vertical alignment mode that is used.
		/// </summary>
		public ImGearAlignmentVModes AlignmentV
		{
			get 
			{
				CheckAccess(ImGearARTAccessRights.View);
				return Image.AlignmentV;
			}
			set 
			{
				CheckAccess(ImGearARTAccessRights.Edit);
				if (Image.AlignmentV != value)
				{
                    ImGearAlignmentVModes oldValue = Image.AlignmentV;

					Image.AlignmentV = value;

                    OnPropertyChanged(StringTable.GetString(1302), oldValue, value);
                }
			}
		}

		/// <overloads>
		/// This property gets or sets the aspect ratio that was applied to this mark.
		/// </overloads>
		/// 
		/// <summary>
		/// Gets or sets the aspect ratio that was applied to this mark.
		/// </summary>
		public double AspectRatio
		{
			get 
			{
				CheckAccess(ImGearARTAccessRights.View);
				return Image.AspectRatio;
			}
			set 
			{
				CheckAccess(ImGearARTAccessRights.Edit);
				// Exact floating-point comparison: a value that differs only by rounding still
				// counts as a change.
				if (Image.AspectRatio != value)
				{
                    double oldValue = Image.AspectRatio;

					Image.AspectRatio = value;

                    OnPropertyChanged(StringTable.GetString(1323), oldValue, value);
                }
			}
		}

		internal override void SaveData(MarkData data) 
		{
            Image.SaveData(data);
		}

		internal override object GetStorageValue()
		{
			return Image.GetStorageValue();
		}

		internal override void Draw(ViewState viewState, System.Drawing.Graphics graphics)
		{
			Image.Draw(viewState, graphics);
		}

		internal override ImGearARTMarkHitTest HitTestByRendering(ImGearPoint point, ViewState viewState, bool flag)
		{
			return Image.HitTestByRendering(point, viewState, flag);
		}

		/// <summary>
		/// Intentionally empty; the mark type is fixed to IMAGE_REFERENCE.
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
			// Checks Move rights once for the whole offset rather than going through the X and Y
			// setters.
			CheckAccess(ImGearARTAccessRights.Move);
            Image.Move(offsetX, offsetY);
            // Only the axes that actually moved report a change, so Move(0, 5) raises only the Y
            // notification; the moved event is raised even for a zero offset.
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
            // Rotating changes both the content and the position, so Edit and Move rights are checked.
            CheckAccess(ImGearARTAccessRights.Edit);
            CheckAccess(ImGearARTAccessRights.Move);
            Image.Rotate(center, rotationAngle);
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
            CheckAccess(ImGearARTAccessRights.Edit);
            CheckAccess(ImGearARTAccessRights.Move);
            Image.Flip(center, flipMode);
			OnMarkFlipped(center, flipMode);
		}

		/// <summary>
		/// Scales the mark by the specified factor.
		/// </summary>
		/// <param name="scaleX">Horizontal scaling factor.</param>
		/// <param name="scaleY">Vertical scaling factor.</param>
		public override void Scale(double scaleX, double scaleY) 
		{
            CheckAccess(ImGearARTAccessRights.Move);
            CheckAccess(ImGearARTAccessRights.Resize);
            // Four property writes follow; grouping makes them a single undo step when grouping
            // was not already on.
            bool historyGrouped = TryBeginGroupingHistory();
            try
            {

			// Scaling works on the bounds and is then applied through the public setters, so each
			// part is access-checked and raises its own notification.
			ImGearRectangle rect = Image.Bounds;

			rect = ImGearARTMark.ScaleRectangle(rect, scaleX, scaleY);

			// X and Y are set before Width and Height; Move and Resize rights were checked above,
			// so a denied right stops the scale before anything is changed.
			this.X = rect.Left;
			this.Y = rect.Top;
			this.Width = rect.Width;
			this.Height = rect.Height;
            }
            finally
            {
            // Only the call that began grouping ends it, so an outer grouping already in progress
            // is left open.
            if (historyGrouped)
            {
                TryEndGroupingHistory();
            }
            }

            // Raised after the history group is closed.
            OnMarkScaled(scaleX, scaleY);
		}


		/// <summary>
		/// Obtains the bounding rectangle for this mark as rendered.
		/// </summary>
		/// <param name="pageDisplay">IImGearPageDisplay associated with target display canvas.</param>
		/// <returns>Bounding rectangle.</returns>
		public override ImGearRectangle GetRenderBounds(IImGearPageDisplay pageDisplay) 
		{
			return Image.GetRenderBounds(pageDisplay);
		}

		internal override void Refresh()
		{
			Image.Refresh();
		}

		internal override void Attach(LoadEventsHolder holder)
		{
			Image.Attach(holder);
		}

	}

}
