using System;
using System.Drawing;

using AnnotationConversion;

using ImGear = ImageGear;
using ImGearCore = ImageGear.Core;

namespace ImageGear.ART
{
#region ImGearARTFilledRectangle class

//****************************************************************************
// ImGearARTFilledRectangle class
//****************************************************************************

/// <summary>
/// Represents a filled rectangle mark.
/// </summary>

public class ImGearARTFilledRectangle : ImGearARTMark
{
	// Internal rectangle that contains all the implementation
	internal ImGearARTRectangle BaseRectangle;

	// constructor used to create the mark from stored mark data
	internal ImGearARTFilledRectangle(MarkData data)
	{
		// All state lives in the inner rectangle. This wrapper adds access checks and change
		// notification on top of it.
		BaseRectangle = new ImGearARTRectangle(data);
	}

#region Constructors

//****************************************************************************
// ImGearARTFilledRectangle constructor
//****************************************************************************

	/// <summary>
	/// Initializes a new instance of the ImGearARTFilledRectangle class.
	/// </summary>
	/// <param name="rect">Indicating the rectangle.</param>
	/// <param name="fillColor">Indicating the fill color.</param>
	/// 
	public ImGearARTFilledRectangle(ImGearCore.IImGearRectangle rect, ImGearCore.IImGearRGBQuad fillColor)
	{
		BaseRectangle = new ImGearARTRectangle(rect, fillColor);
	}

//****************************************************************************
// ImGearARTFilledRectangle constructor
//****************************************************************************

	/// <summary>
	/// Initializes a new instance of the ImGearARTFilledRectangle class.
	/// </summary>
	/// <param name="rect">Indicating the rectangle.</param>
	/// <param name="fillColor">Indicating the fill color.</param>
	/// <param name="isHighlighted"> bool </param>
	/// 
	public ImGearARTFilledRectangle(ImGearCore.IImGearRectangle rect, ImGearCore.IImGearRGBQuad fillColor, bool isHighlighted)
	{
		BaseRectangle = new ImGearARTRectangle(rect, fillColor);
		// In legacy mode highlighting is the IsHighlighter flag, and opacity is forced to full so
		// the two effects do not stack. In the other mode the flag is left as ImGearARTRectangle
		// sets it, and highlighting is expressed only as reduced opacity.
		if (IsLegacyAppearanceModeEnabled)
		{
			BaseRectangle.IsHighlighter = isHighlighted;
			BaseRectangle.Opacity = 255;
		}
		else
		{
			// Highlighting is shown as semi-transparent fill opacity. A non-highlighted mark is
			// fully opaque at 255.
			BaseRectangle.Opacity = isHighlighted ? MarkData.HighlighterOpacity : 255;
		}
	}
#endregion Constructors

#region Properties

//****************************************************************************
// SelectionType  property
//****************************************************************************

	/// <summary>
	/// Gets the mark selection type.
	/// </summary>
	/// 
	/// <returns> ImGearARTSelectionType </returns>
	/// 
	/// <remarks>
	/// The <see cref="ImGearARTMark.SelectionType"/> property is always read-only 
	/// and is always ART_SELECT_WITH_RESIZE, regardless of the access rights 
	/// set by <see cref="ImGearARTMark.AccessRights"/>.
	/// </remarks>

	public override ImGearARTSelectionType SelectionType
	{
		get
		{
			// Even read-only properties need View rights.
			CheckAccess(ImGearARTAccessRights.View);
			return BaseRectangle.SelectionType;
		}
	}

//****************************************************************************
// UserData  property
//****************************************************************************

	/// <summary>
	/// Gets or sets the user data.
	/// </summary>
	/// 
	/// <returns> object </returns>
	/// 
	/// <remarks>
	/// You can attach any arbitrary data to a mark. The data must be defined as 
	/// an object. There is no need to allocate memory for this data when you 
	/// allocate memory for the mark object, nor is there any need to free this 
	/// data when you free a page of marks. NOTE: When using UserData, you must 
	/// keep track of the original type of the object you set (e.g., if you set
	/// UserData to an int, when you perform a Get you must cast the object back 
	/// to an int. If you pass something that is not an object type to 
	/// <see cref="UserData" />, it will compile, but changes you make to the 
	/// variable (after you set it) will not be tracked with 
	/// <see cref="UserData " />. Rather, you must use: 
	/// <code>
	/// &lt;objectname&gt;.UserData = var;
	/// </code>
	///  whenever one of the UserData variables is changed.
	/// </remarks>

	public override object UserData
	{
		get
		{
			CheckAccess(ImGearARTAccessRights.View);
			return BaseRectangle.UserData;
		}
		set
		{
			CheckAccess(ImGearARTAccessRights.Edit);
			// Comparison is by reference, so assigning an equal but different object still counts
			// as a change and raises the event.
			if (BaseRectangle.UserData != value)
			{
				// keep the old value before changing it
				object oldValue = UserData;

				BaseRectangle.UserData = value;

				// raise property changed event
				OnPropertyChanged(ImGearARTProperty.UserData, oldValue, value);
			}
		}
	}

//****************************************************************************
// X  property
//****************************************************************************

	/// <summary>
	/// Gets or sets the x-coordinate of the top-left corner of the rectangle.
	/// </summary>
	/// 
	/// <returns> int </returns>

	public int X
	{
		get
		{
			CheckAccess(ImGearARTAccessRights.View);
			return BaseRectangle.X;
		}
		set
		{
			CheckAccess(ImGearARTAccessRights.Move);
			// The event fires only on a real change, so assigning the same X repeatedly is silent.
			if (BaseRectangle.X != value)
			{
				// keep the old value before changing it
				int oldValue = BaseRectangle.X;

				BaseRectangle.X = value;

				// raise property changed event
				OnPropertyChanged(ImGearARTProperty.X, oldValue, value);
			}
		}
	}

//****************************************************************************
// Y  property
//****************************************************************************

	/// <summary>
	/// Gets or sets the y-coordinate of the top-left corner of the rectangle.
	/// </summary>
	/// 
	/// <returns> int </returns>

	public int Y
	{
		get
		{
			CheckAccess(ImGearARTAccessRights.View);
			return BaseRectangle.Y;
		}
		set
		{
			CheckAccess(ImGearARTAccessRights.Move);
			if (BaseRectangle.Y != value)
			{
				// keep the old value before changing it
				int oldValue = BaseRectangle.Y;

				BaseRectangle.Y = value;

				// raise property changed event
				OnPropertyChanged(ImGearARTProperty.Y, oldValue, value);
			}
		}
	}

//****************************************************************************
// Width  property
//****************************************************************************

	/// <summary>
	/// Gets or sets the width of the rectangle.
	/// </summary>
	/// 
	/// <returns> int </returns>

	public int Width
	{
		get
		{
			CheckAccess(ImGearARTAccessRights.View);
			return BaseRectangle.Width;
		}
		set
		{
			// Size changes need Resize rights, while position changes need Move rights.
			CheckAccess(ImGearARTAccessRights.Resize);
			if (BaseRectangle.Width != value)
			{
				// keep the old value before changing it
				int oldValue = BaseRectangle.Width;

				BaseRectangle.Width = value;

				// raise property changed event
				OnPropertyChanged(ImGearARTProperty.Width, oldValue, value);
			}
		}
	}

//****************************************************************************
// Height  property
//****************************************************************************

	/// <summary>
	/// Gets or sets the height of the rectangle.
	/// </summary>
	/// 
	/// <returns> int </returns>

	public int Height
	{
		get
		{
			CheckAccess(ImGearARTAccessRights.View);
			return BaseRectangle.Height;
		}
		set
		{
			CheckAccess(ImGearARTAccessRights.Resize);
			if (BaseRectangle.Height != value)
			{
				// keep the old value before changing it
				int oldValue = BaseRectangle.Height;

				BaseRectangle.Height = value;

				// raise property changed event
				OnPropertyChanged(ImGearARTProperty.Height, oldValue, value);
			}
		}
	}

//****************************************************************************
// Visible  property
//****************************************************************************

	/// <summary>
	/// Gets or sets a value indicating whether the object is visible.
	/// </summary>
	/// 
	/// <returns> bool </returns>

	public override bool Visible
	{
		get
		{
			CheckAccess(ImGearARTAccessRights.View);
			return BaseRectangle.Visible;
		}
		set
		{
			CheckAccess(ImGearARTAccessRights.Edit);
			if (BaseRectangle.Visible != value)
			{
				// keep the old value before changing it
				bool oldValue = BaseRectangle.Visible;

				BaseRectangle.Visible = value;

				// raise property changed event
				OnPropertyChanged(ImGearARTProperty.Visible, oldValue, value);
			}
		}
	}

//****************************************************************************
// Type  property
//****************************************************************************

	/// <summary>
	/// Gets the mark type.
	/// </summary>
	/// 
	/// <returns> ImGearARTMarkType </returns>
	/// 
	/// <remarks>
	/// The <see cref="ImGearARTMark.Type"/> property is always read-only and
	/// is always ART_MARK_FILLED_RECTANGLE, regardless of the access rights 
	/// set by <see cref="ImGearARTMark.AccessRights"/>.
	/// </remarks>

	public override ImGearARTMarkType Type
	{
		get
		{
			CheckAccess(ImGearARTAccessRights.View);
			// The type is fixed here and does not come from the inner rectangle, which is why
			// InitializeType does nothing.
			return ImGearARTMarkType.FILLED_RECTANGLE;
		}
	}

//****************************************************************************
// Bounds  property
//****************************************************************************

	/// <summary>
	/// Gets the mark bounds.
	/// </summary>
	/// 
	/// <returns> ImGearRectangle </returns>
	/// 
	/// <remarks>
	/// For performance purposes, the bounds are the rectangle and not any other object or pen size, 
	/// for instance.  If the object does not know its bounds, or cannot determine bounds positively, 
	/// it sets these values to ART_CANNOT_DETERMINE_BOUNDS such that 
	/// <b>Left</b>, <b>Top</b>, <b>Right</b>, and <b>Bottom</b> are set to 
	/// <see cref="ImGearARTCommon.ART_CANNOT_DETERMINE_BOUNDS"/>.
	/// </remarks>

	public override ImGearCore.ImGearRectangle Bounds
	{
		get
		{
			CheckAccess(ImGearARTAccessRights.View);
			return BaseRectangle.Bounds;
		}
	}

//****************************************************************************
// FillColor  property
//****************************************************************************

	/// <summary>
	/// Gets or sets the inteior color of the rectangle.
	/// </summary>
	/// 
	/// <returns> ImGearCore.ImGearRGBQuad </returns>
	/// 

	public ImGear.Core.IImGearRGBQuad FillColor
	{
		get
		{
			CheckAccess(ImGearARTAccessRights.View);
			return BaseRectangle.FillColor;
		}
		set
		{
			CheckAccess(ImGearARTAccessRights.Edit);
			// FillColor is compared by reference to the interface, so a new quad with the same
			// channels still raises OpacityFillColor.
			if (BaseRectangle.FillColor != value)
			{
				// keep the old value before changing it
				ImGearCore.IImGearRGBQuad oldValue = BaseRectangle.FillColor;

				BaseRectangle.FillColor = value;

				// raise property changed event
				OnPropertyChanged(ImGearARTProperty.OpacityFillColor, oldValue, value);

			}
		}
	}

//****************************************************************************
// Highlight  property
//****************************************************************************

	/// <summary>
	/// Indicates whether mark should be rendered as highlighter pen ink
	/// or as transparent ink.
	/// </summary>
	/// 
	/// <returns> bool </returns>
	/// 
	/// <remarks>
	/// Semitransparent rendering is achieved by blending mark 
	/// colors with underlying image pixels. 
	/// <p>
	/// The default factor of the semitransparency provided by 
	/// this method is 25%.
	/// </p>
	/// <p>
	/// The depth of the underlying image (measured in bytes per 
	/// pixel) is considered when the semitransparency effect is 
	/// rendered. It is accounted for when a mark is drawn on a
	/// paletted interpretation, and doesn't affect the mark
	/// appearance rendered on a monochrome image.
	/// </p>
	/// </remarks>

	public bool Highlight
	{
		get
		{
			CheckAccess(ImGearARTAccessRights.View);
			// In legacy mode the IsHighlighter flag decides. In the other mode any opacity below
			// 255 counts as highlighted.
			return IsLegacyAppearanceModeEnabled ? BaseRectangle.IsHighlighter : BaseRectangle.Opacity < 255;
		}
		set
		{
			CheckAccess(ImGearARTAccessRights.Edit);
			if (IsLegacyAppearanceModeEnabled)
			{
				if (BaseRectangle.IsHighlighter != value)
				{
					// keep the old value before changing it
					bool oldvalue = BaseRectangle.IsHighlighter;

					BaseRectangle.IsHighlighter = value;

					// raise property changed event
					OnPropertyChanged(ImGearARTProperty.IsHighlighter, oldvalue, value);
				}
			}
			else
			{
				// Outside legacy mode, highlighting is stored as opacity, not as a flag.
				// MarkData.SemitransparencyOpacity means highlighted and 255 means opaque.
				var newOpacity = value? MarkData.HighlighterOpacity : 255;
				
				// The comparison is made on opacity, not on the bool. Setting true on a mark whose
				// opacity is below 255 but different from SemitransparencyOpacity still changes it
				// and raises the event.
				if (BaseRectangle.Opacity != newOpacity)
				{
					// The old value is taken from the opacity, the same way the getter works. A
					// mark whose opacity is below 255 for any reason counts as highlighted.
					var oldValue = BaseRectangle.Opacity < 255;
					BaseRectangle.Opacity = newOpacity;
					OnPropertyChanged(ImGearARTProperty.IsHighlighter, oldValue, value);
				}
			}
		}
	}

#endregion Properties

#region Operators

//****************************************************************************
// Internal Operations
//****************************************************************************

	// save data
	internal override void SaveData(MarkData data)
	{
		// Storage is delegated, so the saved data is the inner rectangle's own data.
		BaseRectangle.SaveData(data);
	}

    // read data
	internal override object GetStorageValue()
	{
		return BaseRectangle.GetStorageValue();
	}

	// draw rectangle mark
	internal override void Draw(ViewState state, Graphics graphics)
	{
		// Drawing is delegated without an access check, so even hidden marks reach the inner
		// rectangle's Draw, which decides what to do with them.
		BaseRectangle.Draw(state, graphics);
	}

	// the mark type is fixed
	internal override void InitializeType(ImGearARTMarkType type)
	{
	}


#endregion Internal Operations


#region Public Operations

//****************************************************************************
// Move
//****************************************************************************

	/// <summary>
	/// Moves the mark by the specified offset.
	/// </summary>
	/// 
	/// <param name="offsetX"> 
	/// Indicating the amount to move the mark horizontally 
	/// (a positive value indicates movement toward the right). 
	/// </param>
	/// <param name="offsetY"> 
	/// Indicating the amount to move the mark vertically 
	/// (a positive value indicates movement toward the bottom).  
	/// </param>
	/// 
	/// <remarks>
	/// If you are moving a wide mark over a large image and you are using a small window (such as in a thumbnail view), 
	/// you may need to use the <b>AreaUpdate...</b> methods to cause a refresh of the entire screen while the mark is being moved. 
	/// Otherwise, there will be portions of the mark that do not get updated on the screen, due to how the <b>Paint</b> method works.  
	/// In most cases, these portions are moved out of view and there is no visible problem. 
	/// </remarks>
	///
	/// <example>
	/// The following example gets the first mark on the image, and then moves that mark 
	/// by 10 pixels to the right and 25 pixels down.  The display is then updated.  Because the image in this case 
	/// is much larger than the screen, and because calling the <b>AreaUpdate...</b> methods is processor-intensive, 
	/// the entire screen is not updated: 
	/// <code>
	/// ImGearDisplayPageImGearDisplayPage= ( ImGearDisplayPage ) imGearMarkView1.DisplayPage;
	/// ImGearARTMarkCollection markCollection= imGearDisplayPage.InteractiveMarks;
	/// ImGearARTFilledRectangle rect= ( ImGearARTFilledRectangle ) markCollection.Item( 0 );
	/// BeforeMoveOrResize( );
	/// rect.Move( 10, 25 );  
	/// imGearDisplayPage.Update( ImGearUpdateFlags.UpdateComplete );
	/// AfterMoveOrResize( );
	/// </code>
	/// </example>

	public override void Move(int offsetX, int offsetY)
	{
		// Move changes position only, so it needs Move rights rather than Edit rights.
		CheckAccess(ImGearARTAccessRights.Move);
		BaseRectangle.Move(offsetX, offsetY);

		// A property event is raised only for an axis that actually moved. For example, Move(0, 5)
		// reports Y but not X. OnMarkMoved is raised on every call, even Move(0, 0).
		if (0 != offsetX)
		{
			// raise property changed event
			OnPropertyChanged(ImGearARTProperty.X);
		}
		if (0 != offsetY)
		{
			// raise property changed event
			OnPropertyChanged(ImGearARTProperty.Y);
		}
		OnMarkMoved(offsetX, offsetY);
	}

//****************************************************************************
// Rotate
//****************************************************************************

	/// <summary>
	/// Rotates the mark about the specified point.
	/// </summary>
	/// 
	/// <param name="center"> Indicating the point on the image around which to pivot the mark. </param>
	/// <param name="rotationAngle"> 
	/// Any multiple of 90 degrees, e.g., 0, 90, 180, 270, -90, -180, or -270. 
	/// </param>
	/// 
	/// <remarks>
	/// To rotate the rectangle about its own center, use the center of the rectangle for 
	/// the <i>center</i> parameter.  To obtain the center of the rectangle, use the 
	/// <b>Left</b> and <b>Right</b> properties of this class to determine horizontal 
	/// <see cref="ImGearCore.ImGearPoint.X"/>, and the <b>Top</b> and <b>Bottom</b> properties to determine 
	/// <see cref="ImGearCore.ImGearPoint.Y"/>.
	/// </remarks>

	public override void Rotate(ImGearCore.ImGearPoint center, ImGearCore.ImGearRotationValues rotationAngle)
	{
		// Rotate runs no access check of its own.
		BaseRectangle.Rotate(center, rotationAngle);

		// Observers are told about the rotation after the inner rectangle has already changed.
		OnMarkRotated(center, rotationAngle);
	}

//****************************************************************************
// Flip
//****************************************************************************

	/// <summary>
	/// Flips the mark.
	/// </summary>
	/// 
	/// <param name="center"> Indicating the point on the image around which to pivot the mark. </param>
	/// <param name="flipMode"> Indicating whether to flip horizontally or vertically. </param>
	/// 
	/// <remarks>
	/// To flip the rectangle about its own center, use the center of the rectangle for 
	/// the <i>pt</i> parameter.  To obtain the center of the rectangle, use the 
	/// <b>Left</b> and <b>Right</b> properties of this class to determine horizontal 
	/// <see cref="ImGearCore.ImGearPoint.X"/>, and the <b>Top</b> and <b>Bottom</b> properties to determine 
	/// <see cref="ImGearCore.ImGearPoint.Y"/>.
	/// </remarks>

	public override void Flip(ImGearCore.ImGearPoint center, ImGearCore.ImGearFlipModes flipMode)
	{
		// Flip also runs no access check of its own.
		BaseRectangle.Flip(center, flipMode);

		// Observers are told about the flip after the inner rectangle has already changed.
		OnMarkFlipped(center, flipMode);
	}

//****************************************************************************
// Scale
//****************************************************************************

	/// <summary>
	/// Changes the scale of the mark relative to the underlying image.
	/// </summary>
	/// 
	/// <param name="scaleX"> The scale factor to be applied in the x-direction. </param>
	/// <param name="scaleY"> The scale factor to be applied in the y-direction. </param>
	/// 
	/// <remarks>
	/// Use this method when performing an image resize to scale section marks by a specified factor.
	/// </remarks>

	public override void Scale(double scaleX, double scaleY)
	{
		// Scale sets four properties, one at a time. Grouping lets them be recorded as one history
		// step. The grouping is ended only when this call started it, so a group already opened by
		// a caller stays open.
		bool groupingStarted = TryBeginGroupingHistory();
		ImGearCore.ImGearRectangle newBounds = BaseRectangle.Bounds;
		try
		{

			// The new bounds are computed from the bounds read before any setter runs. Setting X
			// first moves the rectangle, so reading Bounds again after that would scale an already
			// shifted rectangle.
			newBounds = ScaleRectangle(newBounds, scaleX, scaleY);
			X		= newBounds.Left;
			Y		= newBounds.Top;
			Width	= newBounds.Width;
			Height	= newBounds.Height;
		}
		finally
		{
			
			// If a setter throws on an access check, the group started above is still ended.
			if (groupingStarted) TryEndGroupingHistory();
		}
			
		// notify observers of scale
		OnMarkScaled(scaleX, scaleY);
	}

//****************************************************************************
// GetRenderBounds
//****************************************************************************

	/// <summary>
	/// Gets the bounds of the filled rectangle as would be rendered.
	/// </summary>
	/// 
	/// <param name="pageDisplay"> page display context </param>
	/// 
	/// <returns> bounds of passed in filled rectangle. </returns>
	/// 
	/// <remarks>
	/// The rendering bounds are the rectangle rendered.
	/// </remarks>

	public override ImGearCore.ImGearRectangle GetRenderBounds(ImGear.Display.IImGearPageDisplay pageDisplay)
	{
		return BaseRectangle.GetRenderBounds(pageDisplay);
	}

//****************************************************************************
// Refresh
//****************************************************************************

	internal override void Refresh()
	{
		BaseRectangle.Refresh();
	}

//****************************************************************************
// Attach
//****************************************************************************

	internal override void Attach(LoadEventsHolder holder)
	{
		BaseRectangle.Attach(holder);
	}

#endregion Public Operations

}	// end of ImGearARTFilledRectangle class


#endregion

}	// end of namespace
