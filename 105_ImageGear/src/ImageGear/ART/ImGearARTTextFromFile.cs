using System;
using System.IO;
using System.Drawing;
using System.Xml.Serialization;

using ImageGear.Core;
using ImageGear.Display;

namespace ImageGear.ART
{
	/// <summary>
	/// Represents an annotation that is loaded from a .txt file at run time.
	/// </summary>
	/// <remarks>
	/// The string loaded from the .txt file is support to contain a number
	/// of newline ('\n') characters which NotateXpress interprets as new
	/// lines.
	/// </remarks>
	public class ImGearARTTextFromFile : ImGearARTMark{
		/// <summary>
		/// Every public member forwards to this wrapped text object. This class adds the
		/// access-rights checks and the property-change notifications on top of it.
		/// </summary>
		internal ImGearARTText InnerText;
	    
		/// <summary>
		/// This constructor builds the wrapped text from stored mark data. The text type and
		/// padding are set after construction, so they override whatever the stored data supplied.
		/// </summary>
		internal ImGearARTTextFromFile(AnnotationConversion.MarkData style):
			base(){
		    // The wrapped text must exist before anything else runs, because every other member of
		    // this class dereferences it.
		    InnerText = new ImGearARTText(style);
            // Forcing the file-name text type is what makes this mark read its text from a file
            // instead of using it inline.
            InnerText.TextType = ImGearARTTextType.FILE_NAME;
            // CS-10869-20071214
            // Overriding default Text Padding setting which is "inherited" from ImGearARTBorder
            if (IsLegacyAppearanceModeEnabled)
            {
                // In legacy appearance mode the padding is 2 on the first two sides and 0 on the
                // last two. Otherwise all four sides are 0. Either way, the padding the text
                // object would normally inherit is replaced.
                InnerText.Padding = new ImGearARTThickness(2, 2, 0, 0);
            }
            else
            {
                InnerText.Padding = new ImGearARTThickness(0);
            }
		}

		/// <summary>
		/// Initializes a new instance of the ImGearARTTextFromFile class using the default values.
		/// </summary>
		/// <param name="rect">An ImGearRectangle instance that specifies the bounding rectangle of the object within the page/image being annotated.</param>
		/// <param name="text">A string that specifies the placeholder text to display until the text is loaded from the string.</param>
		/// <param name="textColor">An ImGearRGBQuad instance that specifies the text color.</param>
		/// <remarks>
		/// This constructor creates a new instance of the class to which you specify the path and specify rect as the bounding rectangle.
		/// The remaining properties are set to their default values. Upon intstantiation, BackgroundColor is set to null, Border is set to null,
		/// Transparent property is set to true to show the background color, Opacity is set to 255, FontName is set to "Arial", 
		/// FontSize is set to 10, FontStyleART is set to ImGearARTFontStyles.Regular, and TextSource is set to ImGearTextSource.File.
		/// 
		/// Specifically, hyperlinks are not supported by ImGearART.
		/// </remarks>
		public ImGearARTTextFromFile(IImGearRectangle rect, string text, IImGearRGBQuad textColor)
		{
		    // This constructor uses the same setup as the other constructors. Only the way the
		    // wrapped text is created differs.
		    InnerText = new ImGearARTText(rect, text, textColor);
            InnerText.TextType = ImGearARTTextType.FILE_NAME;
            // CS-10869-20071214
            // Overriding default Text Padding setting which is "inherited" from ImGearARTBorder
            if (IsLegacyAppearanceModeEnabled)
            {
                InnerText.Padding = new ImGearARTThickness(2, 2, 0, 0);
            }
            else
            {
                InnerText.Padding = new ImGearARTThickness(0);
            }
		}

		/// <summary>
		/// Initializes a new instance of the ImGearARTTextFromFile class using the provided parameters.
		/// </summary>
		/// <param name="rect">An ImGearRectangle instance that specifies the bounding rectangle of the object within the page/image being annotated.</param>
		/// <param name="text">A string that specifies the placeholder text to display until the text is loaded from the string.</param>
		/// <param name="textColor">An ImGearRGBQuad instance that specifies the text color.</param>
		/// <param name="fontName">A string that specifies the font family of the text.</param>
		/// <param name="fontSize">A float value that specifies the font size of the text.</param>
		/// <param name="fontStyle">A ImGearARTFontStyles that specifies the font style of the text.</param>
		/// <remarks>
		/// This constructor creates a new instance of the class to which you specify the path and specify rect as the bounding rectangle. 
		/// You also specify values for the font name, font size, and font style properties. The remaining properties are set to their default values. 
		/// Upon intstantiation, BackgroundColor is set to null, Border is set to null, Transparent property is set to true to show the background color, Opacity is set to 255, and 
		/// TextSource is set to ImGearTextSource.File.
		///
		/// Hyperlinks are not supported by ImGearART.
		/// </remarks>
		public ImGearARTTextFromFile(IImGearRectangle rect, string text, IImGearRGBQuad textColor,string fontName, float fontSize, ImGearARTFontStyles fontStyle)
		{
			
		    // The text type is passed in here and then assigned again below. This keeps all three
		    // constructors ending with the same type and padding steps.
		    InnerText = new ImGearARTText(rect, text, textColor, ImGearARTTextType.FILE_NAME, -1, null, null, false, 255, fontName, fontSize, fontStyle, null,
		                              null);
            InnerText.TextType = ImGearARTTextType.FILE_NAME;
            // CS-10869-20071214
            // Overriding default Text Padding setting which is "inherited" from ImGearARTBorder
            if (IsLegacyAppearanceModeEnabled)
            {
                InnerText.Padding = new ImGearARTThickness(2, 2, 0, 0);
            }
            else
            {
                InnerText.Padding = new ImGearARTThickness(0);
            }
		}

		/// <summary>
		/// Gets the selection type for annotation.
		/// </summary>
		/// <value>An ImGearARTSelectionType.</value>
		/// <remarks>
		/// Annotations cannot be moved or resized. 
		/// 
		/// Annotations cannot be moved or resized.
		/// </remarks>
		public override ImGearARTSelectionType SelectionType{
			get{
			    // Every getter requires View rights. Setters require Edit, Move or Resize rights
			    // depending on the property, and the check runs before any value is compared.
			    CheckAccess(ImGearARTAccessRights.View);
				return InnerText.SelectionType;
			}
		}


		/// <summary>
		/// Gets or sets a user-defined value that is used to associate user data with an ImGearARTMark instance.
		/// </summary>
		/// <value>Depends on application. Can be null.
		/// </value>
		/// <remarks>
		/// This property associates user-defined data with an ImGearARTMark instance. Your application is responsible
		/// for releasing this memory.
		/// </remarks>
		public override object UserData{
			get{
			    CheckAccess(ImGearARTAccessRights.View);
				return InnerText.UserData;}
			set{
			    CheckAccess(ImGearARTAccessRights.Edit);
			    // A change notification is raised only when the value actually differs. Assigning
			    // the same value fires no event.
			    if (InnerText.UserData!=value)
			    {
			        // The old value is read through the public getter, which repeats the View
			        // rights check before the change is applied.
			        object oldValue=UserData;
			        InnerText.UserData=value;
					OnPropertyChanged(AnnotationConversion.StringTable.GetString(1), oldValue, value);
			    }
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the mark is visible.
		/// </summary>
		/// <value>true if the mark is visible; otherwise, false.</value>
		public override bool Visible{
			get
			{
			    CheckAccess(ImGearARTAccessRights.View);
				return InnerText.Visible;
			}
			set{
			    CheckAccess(ImGearARTAccessRights.Edit);
			    if (InnerText.Visible!=value)
			    {
			        bool oldValue=InnerText.Visible;
			        InnerText.Visible=value;
					OnPropertyChanged(AnnotationConversion.StringTable.GetString(114), oldValue, value);
			    }
			}
		}

		/// <summary>
		/// Returns TEXT_FROM_FILE enumaration member which specifies annotation type. 
		/// </summary>
		/// <value>An ImGearARTMarkType enumeration member of TEXT_FROM_FILE.</value>
		public override ImGearARTMarkType Type{
			get{
			    CheckAccess(ImGearARTAccessRights.View);
				return ImGearARTMarkType.TEXT_FROM_FILE;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating the text to be displayed until the text is loaded from the .txt file.
		/// </summary>
		/// <remarks>If no text is loaded from the file then the text specified by this property is displayed.</remarks>
		/// <value>String</value>
		public string Text{
			get{
			    CheckAccess(ImGearARTAccessRights.View);
				return InnerText.Text;
			}
			set{
			    CheckAccess(ImGearARTAccessRights.Edit);
			    // Each setter captures the old value before writing, so the notification can carry
			    // both the old and the new value.
			    if (InnerText.Text!=value)
			    {
			        string oldValue=InnerText.Text;
			        InnerText.Text=value;
			        OnPropertyChanged(AnnotationConversion.StringTable.GetString(745), oldValue, value);
			    }
			}
		}

		/// <summary>
		/// Gets or sets the color of the text.
		/// </summary>
		/// <value>An IImGearRGBQuad that specifies the color of the text.</value>
		public IImGearRGBQuad TextColor{
			get{
			    CheckAccess(ImGearARTAccessRights.View);
				return InnerText.TextColor;}
			set{
			    CheckAccess(ImGearARTAccessRights.Edit);
			    // This is a reference comparison on the interface. A different color instance with
			    // the same components still counts as a change.
			    if (InnerText.TextColor!=value)
			    {
			        IImGearRGBQuad oldValue=InnerText.TextColor;
			        InnerText.TextColor=value;
					OnPropertyChanged(AnnotationConversion.StringTable.GetString(726), oldValue, value);
			    }
			}
		}

		/// <summary>
		/// Gets or sets the x-coordinate of the upper-left corner of the object.
		/// </summary>
		/// <value>
		/// The x-coordinate of the upper-left corner of the object.
		/// </value>
		public int X{
			get{
			    CheckAccess(ImGearARTAccessRights.View);
				return InnerText.X;}
			set{
			    // Changing the position requires Move rights rather than Edit rights. This matches
			    // the check in Move below.
			    CheckAccess(ImGearARTAccessRights.Move);
			    if (InnerText.X!=value)
			    {
			        int oldValue=InnerText.X;
			        InnerText.X=value;
					OnPropertyChanged(AnnotationConversion.StringTable.GetString(611), oldValue, value);
			    }
			}
		}

		/// <summary>
		/// Gets or sets the y-coordinate of the upper-left corner of the object.
		/// </summary>
		/// <value>
		/// The y-coordinate of the upper-left corner of the object.
		/// </value>
		public int Y{
			get{
			    CheckAccess(ImGearARTAccessRights.View);
				return InnerText.Y; }
			set{
			    CheckAccess(ImGearARTAccessRights.Move);
			    if (InnerText.Y!=value)
			    {
			        int oldValue=InnerText.Y;
			        InnerText.Y=value;
					OnPropertyChanged(AnnotationConversion.StringTable.GetString(614), oldValue, value);
			    }
			}
		}

		/// <summary>
		/// Gets or sets the width of the object.
		/// </summary>
		/// <value>
		/// The width of the object.
		/// </value>
		public int Width{
			get{
			    CheckAccess(ImGearARTAccessRights.View);
				return InnerText.Width;}
			set{
			    // Changing the size requires Resize rights. Scale goes through these setters, so
			    // it needs both Move and Resize rights.
			    CheckAccess(ImGearARTAccessRights.Resize);
			    if(InnerText.Width!=value)
			    {
			        int oldValue=InnerText.Width;
			        InnerText.Width=value;
			        OnPropertyChanged(AnnotationConversion.StringTable.GetString(197), oldValue, value);
			    }
			}
		}
		

		/// <summary>
		/// Gets or sets the height of the object.
		/// </summary>
		/// <value>The height of the object.</value>
		public int Height{
			get{
			    CheckAccess(ImGearARTAccessRights.View);
				return InnerText.Height;
			}
			set{
			    CheckAccess(ImGearARTAccessRights.Resize);
			    if (InnerText.Height!=value)
			    {
			        int oldValue=InnerText.Height;
			        InnerText.Height=value;
					OnPropertyChanged(AnnotationConversion.StringTable.GetString(617), oldValue, value);
			    }
			}
		}

		/// <summary>
		/// Gets the rectangle that bounds this mark.
		/// </summary>
		/// <value>An ImGearRectangle instance that contains the left, right, top, and bottom coordinates of the object.</value>
		/// <remarks>
		///
		/// Read-only.
		/// 
		/// Annotations cannot be moved or resized. 
		/// </remarks>
		public override ImGearRectangle Bounds{
			get{
			    CheckAccess(ImGearARTAccessRights.View);
				return InnerText.Bounds;
			}
		}

		/// <summary>
		/// Gets or sets the name of the text font.
		/// </summary>
		/// <value>A string that specifies the name of the font.</value>
		public string FontName{
			get{
			    CheckAccess(ImGearARTAccessRights.View);
				return InnerText.FontName;
			}
			set{
			    CheckAccess(ImGearARTAccessRights.Edit);
			    if (InnerText.FontName!=value)
			    {
			        string oldValue=InnerText.FontName;
			        InnerText.FontName=value;
					OnPropertyChanged(AnnotationConversion.StringTable.GetString(412), oldValue, value);
			    }
			}
		}

		/// <summary>
		/// Gets or sets the size of the text font.
		/// </summary>
		/// <value>
		/// A type <see cref="float"/> containing the size of the font.
		/// </value>
		public float FontSize{
			get{
			    CheckAccess(ImGearARTAccessRights.View);
				return InnerText.FontSize;
			}
			set{
			    CheckAccess(ImGearARTAccessRights.Edit);
			    if (InnerText.FontSize!=value)
			    {
			        float oldValue=InnerText.FontSize;
			        InnerText.FontSize=value;
					OnPropertyChanged(AnnotationConversion.StringTable.GetString(429), oldValue, value);
			    }
			}
		}

		/// <summary>
		/// Gets the font's style.
		/// </summary>
		/// <value>ImGearARTFontStyles that specifies the font’s style (for example, regular, italic, bold, and so forth).</value>
		/// <remarks>This property has different behavior for different annotation types.</remarks>
		public ImGearARTFontStyles FontStyleART{
			get{
			    CheckAccess(ImGearARTAccessRights.View);
				return InnerText.FontStyleART;
			}
			set{
			    CheckAccess(ImGearARTAccessRights.Edit);
			    if (InnerText.FontStyleART!=value)
			    {
			        ImGearARTFontStyles oldValue=InnerText.FontStyleART;
			        InnerText.FontStyleART=value;
					OnPropertyChanged(AnnotationConversion.StringTable.GetString(446), oldValue, value);
			    }
			}
		}

		/// <summary>
		/// Gets or sets a value that specifies whether the displayed text scales to the pixel-per-metric value of the image.
		/// </summary>
		/// <value>
		/// true to enable font size adjustment; false to disable font size adjustment.
		/// </value>
		/// <remarks>
		/// When DisablePPM is set to false, the text is resized to the current zoom factor of the image. When DisablePPM is set to true, the text size does not change with zoom changes.
		/// 
		/// This property has different behavior for different annotation types.
		/// </remarks>
		public bool FontDisablePPM{
			get{
			    CheckAccess(ImGearARTAccessRights.View);
				return InnerText.FontDisablePPM;
			}
			set{
			    CheckAccess(ImGearARTAccessRights.Edit);
			    if (InnerText.FontDisablePPM!=value)
			    {
			        bool oldValue=InnerText.FontDisablePPM;
			        InnerText.FontDisablePPM=value;
					OnPropertyChanged(AnnotationConversion.StringTable.GetString(471), oldValue, value);
			    }
			}
		}
        ////////////////////////////////////////////////////////////////////////////////////////////
		////////////////////////////////////////INTERNAL METHODS////////////////////////////////////
		
		internal override void SaveData(AnnotationConversion.MarkData src)
		{
		    // Saving, storage, drawing, refreshing and attaching all go straight to the wrapped
		    // text. This mark adds no state of its own to them.
		    InnerText.SaveData(src);
		}

		internal override object GetStorageValue(){
			return InnerText.GetStorageValue();
		}

		internal override void Draw(AnnotationConversion.ViewState g, System.Drawing.Graphics graphics){
			InnerText.Draw(g, graphics);
		}

		internal override void InitializeType(ImGearARTMarkType markType){
		}

		/// <summary>Moves ImGearARTMark object</summary>
		/// <param name="offsetX">number of units by which mark will be moved along X axis</param>
		/// <param name="offsetY">number of units by which mark will be moved along Y axis</param>
		/// <remarks>Offsets actual position of ImGearARTMark to the amount specified by the parameters.</remarks>
		public override void Move(int offsetX,int offsetY){
		    // The wrapped text is moved before any notification, so handlers see the new position.
		    CheckAccess(ImGearARTAccessRights.Move);
			InnerText.Move(offsetX,offsetY);
			// A position-change notification is raised only for an axis that actually moved. Each
			// notification carries just the property name, without old or new values.
			if (offsetX != 0)
			{
				OnPropertyChanged(AnnotationConversion.StringTable.GetString(611));
			}
			if (offsetY != 0)
			{
				OnPropertyChanged(AnnotationConversion.StringTable.GetString(614));
			}
			// The move event is raised even when both offsets are zero.
			OnMarkMoved(offsetX,offsetY);
		}


		/// <summary>Rotates ImGearARTMark</summary>
		/// <param name="center">center of rotation</param>
		/// <param name="rotationAngle">rotation angle value one of ImGearRotationValues</param>
		/// <remarks>ImGearARTMark will be rotated relative to the specified center counter clockwise to the specified angle.</remarks>
		public override void Rotate(ImGearPoint center, ImGearRotationValues rotationAngle){
			// Rotation and flipping go straight to the wrapped text and then raise their event.
			// They do not check access rights and do not raise property-change notifications.
			InnerText.Rotate(center,rotationAngle);
			OnMarkRotated(center,rotationAngle);
        }

		/// <summary>Flips ImGearARTMark.</summary>
		/// <param name="center">center of flip</param>
		/// <param name="flipMode">flip mode, one of ImGearFlipModes</param>
		/// <remarks>ImGearARTMark will be flipped in the corresponding side.</remarks>
		public override void Flip(ImGearPoint center, ImGearFlipModes flipMode){
			InnerText.Flip(center,flipMode);
			OnMarkFlipped(center,flipMode);
        }

   		/// <summary>Scales ImGearARTMark.</summary>
		/// <param name="scaleX">scale coefficient along X axis</param>
		/// <param name="scaleY">scale coefficient along Y axis</param>
		/// <remarks>ImGearARTMark will be scaled to the specified coefficient along the axis.</remarks>
		public override void Scale(double scaleX, double scaleY){
			// The changes below are grouped into history so that the position, size and font-size
			// updates can be undone as one step. The group is closed only if this call opened it,
			// so an enclosing group that is already open stays open.
			bool needToUndo=TryBeginGroupingHistory();
			// The scaled rectangle is computed from the current bounds before any setter runs, so
			// the later assignments cannot affect the result.
			ImGearRectangle rect = InnerText.Bounds;
			rect = ScaleRectangle(rect,scaleX,scaleY);
			// These assignments go through the public setters, so each one checks access rights
			// and raises its own change notification inside the history group.
			try
			{
				this.X = rect.Left;
				this.Y = rect.Top;
				this.Width = rect.Width;
				this.Height = rect.Height;
				// The font size is scaled as well, so the text keeps its proportion to the box.
				this.FontSize = ScaleSize(InnerText.FontSize,scaleX,scaleY);
			}
			finally
			{
				if (needToUndo)
				{
					TryEndGroupingHistory();
				}
			}
   			// The scale event is raised only after the history group has been closed.
   			OnMarkScaled(scaleX, scaleY);
		}

		/// <summary>
		/// Returns the bounding rectangle in screen coordinate units.
		/// </summary>
		/// <param name="pageDisplay">An ImGearPageDisplay instance whose properties are adjusted to calculate the render bounds.</param>
		/// <returns>An ImGearRectangle instance that contains the left, right, top, and bottom coordinates in screen units.</returns>
		public override ImGearRectangle GetRenderBounds(IImGearPageDisplay pageDisplay)
		{
		    return InnerText.GetRenderBounds(pageDisplay);
		}
		
		/// <summary>
		/// Gets the required size of the annotation to fit all text.
		/// </summary>
		/// <param name="pageView">A ScrollableView instance.</param>
		/// <param name="pageDisplay">An ImGearPageDisplay instance that specifies the displayed page.</param>
		/// <param name="autoFitMode">A value of the ImGearARTTextAutoFitMode enumeration that specifies the type of text autofit being requested.</param>
		/// <remarks>
		/// This method returns default text bounding box if autoFitMode is set to none.
		///
		/// This method will return different results depending on whether the annotation is the active annotation or not.
		/// </remarks>
		/// <returns> An ImGearSize instance that contains the size of the bounding box required to fit the text.</returns>
		public ImGearSize GetAutoFitSize(IImGearScrollableView pageView, IImGearPageDisplay pageDisplay,ImGearARTTextAutoFitMode autoFitMode)
		{
			// The result depends on whether this mark is the active one, because the wrapped text
			// handles that case.
			return InnerText.GetAutoFitSize(pageView, pageDisplay,autoFitMode);
		}


		/// <summary>
		/// Gets the count of text characters that can not fit in annotation size.
		/// </summary>
		/// <param name="pageView">A ScrollableView instance.</param>
		/// <param name="pageDisplay">An ImGearPageDisplay instance that specifies the displayed page.</param>
		/// <returns>count of characters that did not fit in the bounding rectangle of the annotation.</returns>
		/// <remarks>
		/// This method will return different results depending on whether the annotation is the active annotation or not.
		/// </remarks>
		public int GetOverflowedTextLength(IImGearScrollableView pageView, IImGearPageDisplay pageDisplay)
		{
			return InnerText.GetOverflowedTextLength(pageView,pageDisplay);
		}

		internal override void Refresh(){
			InnerText.Refresh();
		}

		internal override void Attach(AnnotationConversion.LoadEventsHolder mark)
		{
			InnerText.Attach(mark);
		}


		/// <summary>
		/// Enables text-editing mode for an ImGearARTText instance on a specific page.
		/// </summary>
		/// <param name="pageView">A ScrollableView instance that specifies the control to use for text input.</param>
		/// <param name="pageDisplay">An ImGearPageDisplay instance that specifies the page on which to draw the text.</param>
		/// <returns>true if user change text and false if not.</returns>
		/// <remarks>
		/// The system calls this method automatically whenever the mouse pointer passes over an ImGearARTText object. 
		///
		/// pageView must be the same instance to which the ART object subscribes. Get ART object from image view by damage area handler.
		///
		/// BeginTextEditing creates an invisible TextBox control on top of the view. The normal methods and events for mouse and input are disabled for the duration of the edit, and the 
		/// mouse and keyboard are directed to the control. After the mouse pointer passes out of the object, EndTextEditing is automatically called.
		///
		/// The invisible TextBox control is sized to line up with the bounding rectangle of the object. Any changes to the text automatically expand the control to fit the text. When changing TextType to Memo, 
		/// you can use the smart box to expand the height of the control, and when TextType is set to Line, the control expands to fit the entire line's text width.
		///
		/// If the Text object has an associated Border and the Border.Mode value is not ImGearBorderMode.Draw, then the TextBox is sized and positioned to match the Border rectangle, not the Rectangle property value. When 
		/// the border mode is Draw, the text TextBox control still uses the Rectangle.
		///
		/// When the editing ends, the Text string is updated with the new value.
		/// </remarks>
		public bool BeginEdit(IImGearScrollableView pageView, ImGearPageDisplay pageDisplay)
		{
		    // Editing requires Edit rights. The check runs before the wrapped text starts the
		    // edit.
		    CheckAccess(ImGearARTAccessRights.Edit);
			return InnerText.BeginEdit(pageView,pageDisplay);
		}
        
		/// <summary>
		/// Ends the text-editing mode for an ImGearARTText instance and calls ArtControl.Update.
		/// </summary>
		/// <param name="pageView">A ScrollableView instance that specifies the control to use for text input.</param>
		/// <remarks>
		/// This method is called automatically when the mouse passes out of the ImGearARTText object.
		///
		/// pageView must be the same instance to which the ART object subscribes. Get ART object from image view by damage area handler.
		/// </remarks>
		public void EndEdit(IImGearScrollableView pageView){
		    // Ending an edit also requires Edit rights. Without them it fails even if an edit is
		    // under way.
		    CheckAccess(ImGearARTAccessRights.Edit);
		    InnerText.EndEdit(pageView);
		}
	}
}
