using System;
using AnnotationConversion;
using ImageGear.ART.XML;
using ImageGear.Core;
using ImageGear.Display;

namespace ImageGear.ART {
  /// <summary>
  /// <para>Describes a static text mark that renders text on each page in the same position. </para>
  /// </summary>
  /// 
  /// <remarks>
  /// <para>The ImGearARTTypedText class implements a static text mark that renders text on each 
  /// page in the same position. You can use the ImGearARTTypedText class to display captions 
  /// and titles.<br/><br/>
  /// 
  /// Clicking a text mark selects it.</para>
  /// 
  /// <para>Annotation Functionalities:</para>
  /// 
  /// <para>For more details on annotation and Annotation Mark Types namespace, refer to 
  /// ImGearARTMark class and ImGearARTMarkCollection class. For derived classes, refer to their 
  /// documentation.</para>
  /// 
  /// <para><b>Documentation Links:</b><br></br>
  /// Start Here: <a  href="core-learning-annotations.html">ImageGear .NET Class Library: How Do I...?: Annotate an Image</a> <br></br>
  /// Examples: ARTAnnotation Sample <br></br>
  /// ImageGear .NET Online Help: <a  href="class_image_gear_1_1_a_r_t_1_1_image_gear_a_r_t_typed_text.html#example">ImageGearARTTypedText Class Documentation: Examples</a> <br></br>
  /// More Help: ART XML Reference <br></br>
  /// More Help: Annotation Common Properties <br></br>
  /// More Help: Common Properties
  /// </para>
  /// 
  /// <para><b>To add a typed text programmatically:</b></para>
  /// <code language="C#">
  /// ImGearARTTypedText typedText = new 
  ///   ImGearARTTypedText(new ImGearRectangle(100, 50, 0, 0), "ImageGear",
  ///   ImGearColors.ImGearBlue);
  ///   artLayer.Marks.Add(typedText);
  /// </code>
  /// 
  /// </remarks>
  /// 
  public class ImGearARTTypedText : ImGearARTMark {

    /// <summary>
    /// Every public member forwards its state to this shared text element, so the mark holds no
    /// copy of its own text, bounds or font.
    /// </summary>
    internal ImGearARTText TextElement;

    #region Internal
    /// <summary>
    /// Used when a mark is rebuilt from stored mark data, so the padding rule below has to match
    /// the public constructors or loaded marks would lay out differently from new ones.
    /// </summary>
    internal ImGearARTTypedText(MarkData mark) {
      TextElement = new ImGearARTText(mark);
      // Legacy appearance keeps a 3-pixel inset on the left and top only; otherwise the text sits
      // flush to the bounds.
      if (IsLegacyAppearanceModeEnabled) {
        TextElement.Padding = new ImGearARTThickness(3, 3, 0, 0);
      } else {
        TextElement.Padding = new ImGearARTThickness(0);
      }
    }
    #endregion

    #region Public

    /// <summary>
    /// Initializes a new instance of the ImGearARTTypedText class.
    /// </summary>
    /// 
    /// <param name="rect">
    /// <para>An IImGearRectangle object that provides location and bounds information.</para>
    ///         
    /// <para>All coordinates are in logical pixels. Logical pixels are
    /// the pixels you see on your screen when viewing the image at 100% zoom.</para>
    /// </param>
    /// 
    /// <param name="text">
    /// <para>The mark's text.</para>
    /// </param>
    /// 
    /// <param name="textColor">
    /// <para>An IImGearRGBQuad object that provides information about the typed
    /// text mark's text color.</para>
    /// </param>
    /// 
    /// <remarks>
    /// <para>By default, the mark's font is set to Times New Roman and its font size is
    /// set to 24pt. You can use the FontName and FontSize properties to change these
    /// default settings.</para>
    /// 
    /// <para>Note: This constructor uses DPI of 96 to calculate the default font size in pixels.</para>
    /// 
    /// <para><b>To add a typed text programmatically using the three-argument constructor :</b></para>
    /// <code language="C#">
    /// ImGearARTTypedText typedText = new
    ///   ImGearARTTypedText(new ImGearRectangle(100, 50, 0, 0), "ImageGear",
    ///   ImGearColors.ImGearBlue);
    ///   artLayer.Marks.Add(typedText);
    /// </code>
    /// </remarks>
    /// 
    public ImGearARTTypedText( IImGearRectangle rect , string text , IImGearRGBQuad textColor ) {
      // Padding is set after the element exists because it lives on the element, not on the mark.
      TextElement = new ImGearARTText( rect , text , textColor );
      if( IsLegacyAppearanceModeEnabled ){
        TextElement.Padding = new ImGearARTThickness( 3 , 3 , 0 , 0 );
      }else{
        TextElement.Padding = new ImGearARTThickness( 0 );
      }
    }
    
    /// <summary>
    /// Initializes a new instance of the ImGearARTTypedText class.
    /// </summary>
    /// 
    /// <param name="rect">
    /// <para>An IImGearRectangle object that provides location and bounds information.</para>
    ///         
    /// <para>All coordinates are in logical pixels. Logical pixels are
    /// the pixels you see on your screen when viewing the image at 100% zoom.</para>
    /// </param>
    /// 
    /// <param name="text">
    /// <para>The mark's text.</para>
    /// </param>
    /// 
    /// <param name="textColor">
    /// <para>An ImGearColor structure that provides information about the typed text
    /// mark's text color.</para>
    /// </param>
    /// 
    /// <param name="fontName">
    /// <para>The FontName property affects the mark's text rendering.</para>
    /// 
    /// <para>The font name is used to match the language to the desired
    /// font style.</para>
    /// 
    /// <para>You can use any font name that is available on your computer.</para>
    /// </param>
    /// 
    /// <param name="fontSize">
    /// <para>The FontSize property affects the mark's text rendering.</para>
    /// 
    /// <para>To have the mark's text font size sized relative to the zoom factor
    /// used to display the mark on the screen (i.e. the larger the zoom factor, the larger
    /// the font size; conversely, the smaller the zoom factor, the smaller the font size),
    /// set the font size in pixels.</para>
    /// 
    /// <para>The font size used to print the mark on a printer will use the DPI settings
    /// of the printer to convert pixels to printer points (e.g. 120 DPI printer would have the
    /// typed text font enlarged by 120 / 96).</para>
    /// 
    /// <para>To have the mark's text font sized relative to a specific DPI,
    /// set the font size in points. ImageGear supports the
    /// <a  href="http://en.wikipedia.org/wiki/Postscript_point">Desktop Publishing Point</a> (which is distinct from
    /// the <a  href="http://en.wikipedia.org/wiki/Typographic_points">typographic point</a>). This is the desired
    /// way to size text for printing documents, such as business forms, so that
    /// how text appears will be independent of zoom factors or printer DPIs.</para>
    /// </param>
    /// 
    /// <param name="fontStyle">
    /// <para>The FontStyleART property affects the mark's text rendering.</para>
    /// </param>
    /// 
    /// <remarks>
    /// <para><para><b>To add a typed text programmatically using the six-argument constructor:</b></para>
    /// <code language="C#">
    /// ImGearARTTypedText typedText = new
    ///   ImGearARTTypedText(new ImGearRectangle(100, 50, 0, 0), "ImageGear",
    ///   ImGearColors.ImGearBlue, "Arial", 10.0f, ImGearARTFontStyles.REGULAR);
    ///   artLayer.Marks.Add(typedText);
    /// </code> </para>
    /// </remarks>
    /// 
    public ImGearARTTypedText(IImGearRectangle rect, string text, IImGearRGBQuad textColor , string fontName, float fontSize, ImGearARTFontStyles fontStyle)
    {
        // Passes -1, nulls, false and 255 for the options this mark does not expose; only
        // rectangle, text, colour and the three font values come from the caller.
        TextElement = new ImGearARTText(rect, text, textColor,ImGearARTTextType.DIRECT_TEXT, -1, null, null, false, 255, fontName, fontSize, fontStyle, null, null);
        // Same padding rule as the other constructors, so the constructor a caller picks never
        // changes layout.
        if (IsLegacyAppearanceModeEnabled)
        {
            TextElement.Padding = new ImGearARTThickness(3, 3, 0, 0);
        }
        else
        {
            TextElement.Padding = new ImGearARTThickness(0);
        }
    }

    /// <summary>
    ///  Describes how the mark can be selected by the AnnotationMouseController. 
    /// </summary>
    public override ImGearARTSelectionType SelectionType {
      get {
        // Every getter checks View rights first, so an unviewable mark throws or refuses before
        // revealing any state.
        CheckAccess( ImGearARTAccessRights.View );
        return TextElement.SelectionType;
      }
    }

    /// <summary>
    /// Gets or sets user-defined data associated with the mark. 
    /// </summary>
    public override object UserData {
      get {
        CheckAccess( ImGearARTAccessRights.View );
        return TextElement.UserData;
      }
      set {
        // Setters need Edit rights, while position needs Move and size needs Resize, so a mark can
        // be locked in place yet still editable.
        CheckAccess( ImGearARTAccessRights.Edit );
        // A write of an unchanged value is ignored, so no change event fires for a no-op
        // assignment.
        if( TextElement.UserData != value ) {
          // The old value is read back through the View-checked getter, so this setter also needs
          // View rights in addition to Edit.
          object temp = UserData;
          TextElement.UserData = value;
          // The event carries both old and new values so listeners such as history can undo the
          // change.
          OnPropertyChanged( StringTable.GetString( 1 ), temp, value );
        }
      }
    }
    
    /// <summary>
    /// <para>Determines whether the mark is visible.</para> 
    /// </summary>
    /// 
    /// <remarks>
    /// <para>The mark is visible if the Visible property is set to true. The mark 
    /// is invisible if the Visible property is set to false.</para>
    /// </remarks>
    /// 
    public override bool Visible {
      get {
        CheckAccess( ImGearARTAccessRights.View );
        return TextElement.Visible;
      }
      set {
        CheckAccess( ImGearARTAccessRights.Edit );
        // Reference or value inequality decides whether an event fires; equal values raise
        // nothing.
        if( TextElement.Visible != value ) {
          bool temp = TextElement.Visible;
          TextElement.Visible = value;
          OnPropertyChanged( StringTable.GetString( 114 ), temp, value );
        }
      }
    }
    
    /// <summary>
    /// <para>Gets the type of each mark object.</para>
    /// </summary>
    /// 
    /// <returns>
    /// <para>The method, Type, for the ImGearARTTypedText mark object returns an 
    /// enumeration identifier of ImGearARTMarkType.TYPED_TEXT. See the 
    /// ImGearARTMarkType
    /// enumeration for more information.</para>
    /// </returns>
    /// 
    public override ImGearARTMarkType Type {
      get {
        CheckAccess( ImGearARTAccessRights.View );
        return ImGearARTMarkType.TYPED_TEXT;
      }
    }
    
    /// <summary>
    /// <para>Gets or sets the mark's text.</para>
    /// </summary>
    /// 
    /// <remarks>
    /// <para>To test whether text fits within the bounds of the mark, refer to the
    /// ImGearARTTypedText.GetOverflowedTextLength method. If the text does not fit
    /// inside the bounds of the mark, the extra text will not be visible to the user.
    /// The extra text is normally visible in the markup as it extends beyond the
    /// border of the mark.</para>
    /// </remarks>
    /// 
    public string Text {
      get {
        CheckAccess( ImGearARTAccessRights.View );
        return TextElement.Text;
      }
      set {
        CheckAccess( ImGearARTAccessRights.Edit );
        // String comparison is by value, so assigning an equal string raises no change event.
        if( TextElement.Text != value ) {
          string temp = TextElement.Text;
          TextElement.Text = value;
          OnPropertyChanged( StringTable.GetString( 745 ), temp, value );
        }
      }
    }

    /// <summary>
    /// <para>Gets or sets a value that specifies the text color of the typed text
    /// mark.</para>
    /// </summary>
    /// 
    /// <remarks>
    /// <para>The TextColor property specifies the color of the text used to render the
    /// mark.</para>
    /// </remarks>
    /// 
    public IImGearRGBQuad TextColor {
      get {
        CheckAccess( ImGearARTAccessRights.View );
        return TextElement.TextColor;
      }
      set {
        CheckAccess( ImGearARTAccessRights.Edit );
        // Colour is compared with the interface's != operator, which is reference comparison
        // unless the concrete type overloads it, so an equal but distinct colour object can still
        // raise an event.
        if( TextElement.TextColor != value ) {
          IImGearRGBQuad temp = TextElement.TextColor;
          TextElement.TextColor = value;
          OnPropertyChanged( StringTable.GetString( 726 ), temp, value );
        }
      }
    }
    
    /// <summary>
    /// <para>Gets or sets the x-coordinate of the upper-left corner of the bounding box that defines the
    /// mark's current location.</para>
    /// </summary>
    /// 
    /// <remarks>
    /// <para>The location is relative to the upper-left corner of the image page, 
    /// as measured in logical pixels.</para>
    /// 
    /// <para>All coordinates are in logical pixels. Logical pixels are the pixels you see on your 
    /// screen when viewing the image at 100% zoom.</para>
    /// </remarks>
    /// 
    public int X {
      get {
        CheckAccess( ImGearARTAccessRights.View );
        return TextElement.X;
      }
      set {
        // Moving the mark needs Move rights rather than Edit, the same right as the Move method
        // below.
        CheckAccess( ImGearARTAccessRights.Move );
        if( TextElement.X != value ) {
          int temp = TextElement.X;
          TextElement.X = value;
          OnPropertyChanged( StringTable.GetString( 611 ), temp, value );
        }
      }
    }
    
    /// <summary>
    /// <para>Gets or sets the y-coordinate of the upper-left corner of the bounding box that defines the
    /// mark's current location.</para>
    /// </summary>
    /// 
    /// <remarks>
    /// <para>The location is relative to the upper-left corner of the image page, 
    /// as measured in logical pixels.</para>
    /// 
    /// <para>All coordinates are in logical pixels. Logical pixels are the pixels you see on your 
    /// screen when viewing the image at 100% zoom.</para>
    /// </remarks>
    /// 
    public int Y {
      get {
        CheckAccess( ImGearARTAccessRights.View );
        return TextElement.Y;
      }
      set {
        CheckAccess( ImGearARTAccessRights.Move );
        if( TextElement.Y != value ) {
          int temp = TextElement.Y;
          TextElement.Y = value;
          OnPropertyChanged( StringTable.GetString( 614 ), temp, value );
        }
      }
    }
    
    /// <summary>
    /// <para>Gets or sets the width of the mark's current bounding box.</para>
    /// </summary>
    /// 
    /// <remarks>
    /// <para>All coordinates are in logical pixels. Logical pixels are the pixels you see on your 
    /// screen when viewing the image at 100% zoom.</para>
    /// </remarks>
    /// 
    public int Width {
      get {
        CheckAccess( ImGearARTAccessRights.View );
        return TextElement.Width;
      }
      set {
        // Changing size needs Resize rights; X and Y need Move, so Scale needs both.
        CheckAccess( ImGearARTAccessRights.Resize );
        if( TextElement.Width != value ) {
          int temp = TextElement.Width;
          TextElement.Width = value;
          OnPropertyChanged( StringTable.GetString( 197 ), temp, value );
        }
      }
    }
    
    /// <summary>
    /// <para>Gets or sets the height of the mark's current bounding box.</para>
    /// </summary>
    /// 
    /// <remarks>
    /// <para>All coordinates are in logical pixels. Logical pixels are the pixels you see on your 
    /// screen when viewing the image at 100% zoom.</para>
    /// </remarks>
    /// 
    public int Height {
      get {
        CheckAccess( ImGearARTAccessRights.View );
        return TextElement.Height;
      }
      set {
        CheckAccess( ImGearARTAccessRights.Resize );
        if( TextElement.Height != value ) {
          int temp = TextElement.Height;
          TextElement.Height = value;
          OnPropertyChanged( StringTable.GetString( 617 ), temp, value );
        }
      }
    }

    /// <summary>
    /// <para>Gets a copy of the ImageGear rectangle structure that defines the 
    /// bounding box of the mark.</para>
    /// </summary>
    /// 
    /// <remarks>
    /// <para>All coordinates are in logical pixels. Logical pixels are the pixels you see on your 
    /// screen when viewing the image at 100% zoom.</para>
    /// </remarks>
    /// 
    public override ImGearRectangle Bounds {
      get {
        CheckAccess( ImGearARTAccessRights.View );
        return TextElement.Bounds;
      }
    }
    
    /// <summary>
    /// <para>Gets or sets a value that specifies the font name used to display the mark's
    /// text.</para>
    /// </summary>
    /// 
    /// <remarks>
    /// <para>Font name is used to match the language to the desired font style.</para>
    /// 
    /// <para>You can use any font name that is available on your computer.</para>
    /// 
    /// <para>An ImGearARTException will be thrown if an empty string is used to specify the font name.</para>
    /// </remarks>
    /// 
    public string FontName {
      get {
        CheckAccess( ImGearARTAccessRights.View );
        return TextElement.FontName;
      }
      set {
        CheckAccess( ImGearARTAccessRights.Edit );
        // Per the documented contract the element rejects an empty font name with an exception;
        // that happens after the comparison, so no event is raised for a rejected value.
        if( TextElement.FontName != value ) {
          string temp = TextElement.FontName;
          TextElement.FontName = value;
          OnPropertyChanged( StringTable.GetString( 412 ), temp, value );
        }
      }
    }
    
    /// <summary>
    /// <para>Gets or sets a value that specifies the font size used to display the
    /// mark's text.</para>
    /// </summary>
    /// 
    /// <remarks>
    /// <para>To have the mark's text font size sized relative to the zoom factor
    /// used to display the mark on the screen (i.e. the larger the zoom factor, the larger
    /// the font size; conversely, the smaller the zoom factor, the smaller the font size), set
    /// the font size in pixels.</para>
    /// 
    /// <para>The font size used to print the mark on a printer will use the DPI settings
    /// of the printer to convert pixels to printer points (e.g. 120 DPI printer would have the
    /// typed text font enlarged by 120 / 96).</para>
    /// 
    /// <para>To have the mark's text font sized relative to a specific DPI,
    /// set the font size in points. ImageGear supports the
    /// <a  href="http://en.wikipedia.org/wiki/Postscript_point">Desktop Publishing Point</a> (which is distinct from
    /// the <a  href="http://en.wikipedia.org/wiki/Typographic_points">typographic point</a>). This is the desired
    /// way to size text for printing documents, such as business forms, so that
    /// how text appears will be independent of zoom factors or printer DPIs.</para>
    /// 
    /// <para>An ImGearARTException will be thrown if the font size is not greater than zero.</para>
    /// </remarks>
    /// 
    public float FontSize {
      get {
        CheckAccess( ImGearARTAccessRights.View );
        return TextElement.FontSize;
      }
      set {
        CheckAccess( ImGearARTAccessRights.Edit );
        // Exact float comparison: a value that differs only by rounding still counts as a change
        // and raises an event.
        if( TextElement.FontSize != value ) {
          float temp = TextElement.FontSize;
          TextElement.FontSize = value;
          OnPropertyChanged( StringTable.GetString( 429 ), temp, value );
        }
      }
    }
    
    /// <summary>
    /// <para>Gets or sets the font style used to display the mark's text.</para>
    /// </summary>
    /// 
    public ImGearARTFontStyles FontStyleART {
      get {
        CheckAccess( ImGearARTAccessRights.View );
        return TextElement.FontStyleART;
      }
      set {
        CheckAccess( ImGearARTAccessRights.Edit );
        if( TextElement.FontStyleART != value ) {
          ImGearARTFontStyles temp = TextElement.FontStyleART;
          TextElement.FontStyleART = value;
          OnPropertyChanged( StringTable.GetString( 446 ), temp, value );
        }
      }
    }
    
    /// <summary>
    /// <para>Gets or sets a value that specifies whether the mark's font size is scaled
    /// from pixels to points by the printer's resolution when the mark is printed.</para>
    /// </summary>
    /// 
    /// <remarks>
    /// <para>To have the mark's text font size sized relative to the zoom factor
    /// used to display the mark on the screen (i.e. the larger the zoom factor, the larger
    /// the font size; conversely, the smaller the zoom factor, the smaller the font size), set
    /// FontDisablePPM to false and set the font size in pixels (Pixels Per Point is disabled).</para>
    /// 
    /// <para>To have the mark's text font sized relative to a specific DPI,
    /// set FontDisablePPM to true and set the font size in points (Pixels Per Point is enabled).
    /// ImageGear supports the
    /// <a  href="http://en.wikipedia.org/wiki/Postscript_point">Desktop Publishing Point</a> (which is distinct from
    /// the <a  href="http://en.wikipedia.org/wiki/Typographic_points">typographic point</a>). This is the desired
    /// way to size text for printing documents, such as business forms, so that
    /// how text appears will be independent of zoom factors or printer DPIs.</para>
    /// </remarks>
    /// 
    public bool FontDisablePPM {
      get {
        CheckAccess( ImGearARTAccessRights.View );
        return TextElement.FontDisablePPM;
      }
      set {
        CheckAccess( ImGearARTAccessRights.Edit );
        if( TextElement.FontDisablePPM != value ) {
          bool temp = TextElement.FontDisablePPM;
          TextElement.FontDisablePPM = value;
          OnPropertyChanged( StringTable.GetString( 471 ) , temp , value );
        }
      }
    }
    #endregion
    #region Internals
    /// <summary>
    /// Persistence, storage, drawing, refresh and load hooks all delegate straight to the text
    /// element, which owns the data.
    /// </summary>
    internal override void SaveData( MarkData data ) {
      TextElement.SaveData( data );
    }
    
    internal override object GetStorageValue() {
      return TextElement.GetStorageValue();
    }
    
    internal override void Draw( ViewState viewState , System.Drawing.Graphics gdi ) {
      TextElement.Draw( viewState , gdi );
    }

    internal override void Refresh() {
      TextElement.Refresh();
    }

    internal override void Attach( LoadEventsHolder holder ) {
      TextElement.Attach( holder );
    }
    #endregion
  
    #region Internal Functions
    /// <summary>
    /// The mark's type is fixed by the class, so there is nothing to initialise from a type value.
    /// </summary>
    internal override void InitializeType( ImGearARTMarkType type ) {
      //do nothing
    }
    #endregion
  
#region Public Functions
    
    /// <summary>
    /// <para>Moves the annotation mark relative to its current position.</para>
    /// </summary>
    /// 
    /// <param name="offsetX">
    /// <para>The amount, in logical pixels, to move the annotation mark in the x direction.
    /// You can move the annotation mark in the x direction by specifying a positive or
    /// negative value in logical pixels.</para>
    /// </param>
    /// 
    /// <param name="offsetY">
    /// <para>The amount, in logical pixels, to move the annotation mark in the y direction.
    /// You can move the annotation mark in the y direction by specifying a positive or
    /// negative value in logical pixels.</para>
    /// </param>
    /// 
    /// <remarks>
    /// <para>The x and y coordinates of each point in the annotation mark will be
    /// increased by the specified x and y offsets.</para>
    /// </remarks>
    /// 
    public override void Move( int offsetX , int offsetY ) {
      // Only Move rights are checked here; the element moves directly, so the X and Y setters and
      // their per-value events are bypassed.
      CheckAccess( ImGearARTAccessRights.Move );
      TextElement.Move(offsetX , offsetY);
      // A zero offset on an axis raises no event for that axis; these events carry only the
      // property name, not old and new values.
      if( offsetX != 0 ){
        OnPropertyChanged( StringTable.GetString( 611 ) );
      }
      if( offsetY != 0 ){
        OnPropertyChanged( StringTable.GetString( 614 ) );
      }
      // Always fires, even for a (0, 0) move.
      OnMarkMoved( offsetX , offsetY );
    }
    
    /// <summary>
    /// <para>Rotates the mark relative to a specified value.</para>
    /// </summary>
    /// 
    /// <param name="center">
    /// <para>An IImGearPoint object that contains the point around which the mark is
    /// rotated. All rotations are clockwise around this point.</para>
    /// </param>
    /// 
    /// <param name="rotationAngle">
    /// <para>The ImGearRotationValues enumeration specifies the angle of rotation, in
    /// degrees.</para>
    /// </param>
    /// 
    public override void Rotate( ImGearPoint center , ImGearRotationValues rotationAngle ) {
      // No access check is made here, unlike Move; rotation and flip go straight to the element.
      TextElement.Rotate( center , rotationAngle );
      OnMarkRotated( center , rotationAngle );
    }
    
    /// <summary>
    /// <para>Flips the mark relative to a specified value.</para>
    /// </summary>
    /// 
    /// <param name="center">
    /// <para>An IImGearPoint object that contains the point around which the mark is
    /// flipped. You can perform horizontal or vertical flip along this point.</para>
    /// </param>
    /// 
    /// <param name="flipMode">
    /// <para>The ImGearFlipModes enumeration specifies the flip mode.</para>
    /// </param>
    /// 
    public override void Flip( ImGearPoint center , ImGearFlipModes flipMode ) {
      TextElement.Flip( center , flipMode );
      OnMarkFlipped( center , flipMode );
    }
    
    /// <summary>
    /// <para>Scales the annotation mark by a specified amount.</para>
    /// </summary>
    /// 
    /// <param name="scaleX">
    /// <para>The amount to scale the annotation mark in the x direction.</para>
    /// </param>
    /// 
    /// <param name="scaleY">
    /// <para>The amount to scale the annotation mark in the y direction.</para>
    /// </param>
    /// 
    public override void Scale( double scaleX , double scaleY ) {
      // Grouping the steps below lets history treat the whole scale as one change; only the call
      // that actually started a group ends it, so a scale inside an outer group leaves that group
      // open.
      bool groupingStarted = TryBeginGroupingHistory();
      try {
        // Bounds are captured once before any setter runs, so later setters cannot shift the
        // rectangle being scaled.
        var tbounds = TextElement.Bounds;
        tbounds = ImGearARTMark.ScaleRectangle(tbounds, scaleX, scaleY);
        // Going through the public setters means Move and Resize rights are checked and each changed
        // side raises its own event inside the group.
        X = tbounds.Left;
        Y = tbounds.Top;
        Width = tbounds.Width;
        Height = tbounds.Height;

        // The font scales with the box so text keeps its proportion to the bounds; the FontSize
        // setter needs Edit rights, so scaling a mark without Edit throws midway after position and
        // size already changed.
        FontSize = ImGearARTMark.ScaleSize(TextElement.FontSize, scaleX, scaleY);
      } finally {
        // Ending the group only when this call began it keeps nested grouping balanced.
        if( groupingStarted ){
          TryEndGroupingHistory();
        }
      }
      // Raised after the group closes, so listeners see the finished state.
      OnMarkScaled( scaleX, scaleY);
    }
    
    /// <summary>
    /// <para>Retrieves the bounding box of the mark, which includes the mark and anything
    /// surrounding it that would be affected by a re-draw of the image view at
    /// the current zoom.</para>
    /// </summary>
    /// 
    /// <param name="pageDisplay">
    /// <para>An IImGearPageDisplay object that contains information on the criteria used to create
    /// the image page display. For example, the zoom factor and whether the image
    /// display is window-sized.</para>
    /// </param>
    /// 
    /// <returns>
    /// <para>An ImGearRectangle that is the mark's screen bounds, at the current
    /// zoom.</para>
    /// </returns>
    /// 
    /// <remarks>
    /// <para>The Bounds property gets the bounding rectangle of the mark in logical pixels. If
    /// the mark does not have a regular shape such as an ellipse, polygon, or rectangle, you
    /// must use the GetRenderBounds method to get the true bounding rectangle to prevent screen
    /// repaint issues.</para>
    /// </remarks>
    /// 
    public override ImGearRectangle GetRenderBounds( IImGearPageDisplay pageDisplay ) {
      return TextElement.GetRenderBounds( pageDisplay );
    }
    
    /// <summary>
    /// <para>Places the typed text mark in Edit mode, which displays a text-editing tool in 
    /// a text box.</para>
    /// </summary>
    /// 
    /// <param name="pageView">
    /// <para>An IImGearScrollableView object that contains display and page information.</para>
    /// </param>
    /// 
    /// <param name="pageDisplay">
    /// <para>The ImGearPageDisplay object  whose BeginDisplayOperation method is invoked.</para>
    /// </param>
    /// 
    /// <returns>
    /// <para>Returns true if the mark's edit control is present and is updated
    /// successfully; otherwise, returns false.</para>
    /// </returns>
    /// 
    /// <remarks>
    /// <para> An ImGearARTException exception will be thrown if the method is
    /// not invoked within
    /// the context of ImGearPageDisplay.BeginDisplayOperation and
    /// ImGearPageDisplay.EndDisplayOperation.</para>
    /// 
    /// <para>If BeginEdit is called for a text mark, you must call the EndEdit
    /// method after you finish editing the text. EndEdit will call
    /// the PropertyChanged event for the text.</para>
    /// 
    /// <para><b>To use BeginEdit on a typed text:</b></para>
    /// <code language="C#">
    /// bool status = typedText.BeginEdit(_myImGearScrollableView,
    ///   _myImGearScrollableView.PageDisplay);
    /// typedText.EndEdit(_myImGearScrollableView);
    /// </code> 
    /// </remarks>
    /// 
    public bool BeginEdit( IImGearScrollableView pageView , ImGearPageDisplay pageDisplay ) {
      // Only the Edit right is checked here; the display-operation precondition is enforced inside
      // the element.
      CheckAccess( ImGearARTAccessRights.Edit );
      return TextElement.BeginEdit( pageView , pageDisplay );
    }
    
    /// <summary>
    /// <para>Ends the Edit action on the typed text mark. </para>
    /// </summary>
    /// 
    /// <param name="pageView">
    /// <para>An IImGearScrollableView object that contains display and page information.</para>
    /// </param>
    /// 
    /// <remarks>
    /// <para>If BeginEdit is called for a typed text mark, you must call the EndEdit
    /// method after you finish editing the text. EndEdit will call
    /// the PropertyChanged event for the typed text.</para>
    /// </remarks>
    /// 
    public void EndEdit( IImGearScrollableView pageView ) {
      CheckAccess( ImGearARTAccessRights.Edit );
      // The text is captured before ending the edit, because the element replaces it with the
      // edited text.
      var  oldText = TextElement.Text;
      TextElement.EndEdit( pageView );
      // Unlike the Text setter, this event fires even when the text is unchanged.
      OnPropertyChanged( StringTable.GetString( 745 ) , oldText , TextElement.Text );
    }

    /// <summary>
    /// <para>Calculates the size the mark needs to fit its text.</para>
    /// </summary>
    /// 
    /// <param name="pageView">
    /// <para>An IImGearScrollableView object that contains display and page information.</para>
    /// </param>
    /// 
    /// <param name="pageDisplay">
    /// <para>An IImGearPageDisplay object that contains the display settings.</para>
    /// </param>
    /// 
    /// <param name="autoFitMode">
    /// <para>The ImGearARTTextAutoFitMode enumeration that specifies how the size is fitted.</para>
    /// </param>
    /// 
    /// <returns>
    /// <para>The calculated size of the mark.</para>
    /// </returns>
    /// 
    public ImGearSize GetAutoFitSize( IImGearScrollableView pageView , IImGearPageDisplay pageDisplay , ImGearARTTextAutoFitMode autoFitMode ) {
      // Sizing and overflow depend on the view and display, so they are delegated with those
      // passed through rather than computed from logical bounds alone.
      return TextElement.GetAutoFitSize( pageView , pageDisplay , autoFitMode );
    }

    /// <summary>
    /// <para>Gets the length of the text that does not fit within the bounds of the mark.</para>
    /// </summary>
    /// 
    /// <param name="pageView">
    /// <para>An IImGearScrollableView object that contains display and page information.</para>
    /// </param>
    /// 
    /// <param name="pageDisplay">
    /// <para>An IImGearPageDisplay object that contains the display settings.</para>
    /// </param>
    /// 
    /// <returns>
    /// <para>The length of the overflowed text.</para>
    /// </returns>
    /// 
    public int GetOverflowedTextLength( IImGearScrollableView pageView , IImGearPageDisplay pageDisplay ) {
      return TextElement.GetOverflowedTextLength( pageView , pageDisplay );
    }
    #endregion
  }
}
