using System;
using AnnotationConversion;
using ImageGear.ART.XML;
using ImageGear.Core;

namespace ImageGear.ART {
  /// <summary>
  /// <para>Holds information for a pin callout.</para>
  /// </summary>
  /// 
  /// <remarks>
  /// <para>Use an ImGearARTPin object in conjuntion with the 
  /// ImGearARTCallout class to create pin callouts. When rendered, the pin 
  /// callout mark will either be red, as defined by ImGearColors.ImGearRed, 
  /// or the color defined by its Pin property.</para>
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
  /// ImageGear .NET Online Help: <a  href="class_image_gear_1_1_a_r_t_1_1_image_gear_a_r_t_pin.html#example">ImageGearARTPin Class Documentation: Examples</a> <br></br>
  /// More Help: ART XML Reference <br></br>
  /// More Help: Annotation Common Properties <br></br>
  /// More Help: Common Properties
  /// </para>
  /// </remarks>
  /// 
  public class ImGearARTPin : System.ComponentModel.INotifyPropertyChanged{
    
    #region Internals
    /// <summary>
    /// The pin keeps its state only in this XML object, so reads and writes go through it with
    /// conversions each time.
    /// </summary>
    internal ImGearARTXMLpin XmlPin;
    #endregion
  
    #region Public
    
    /// <summary>
    /// Initializes a new instance of the ImGearARTPin class.
    /// </summary>
    /// 
    /// <param name="color">
    /// <para>An IImGearRGBQuad object that specifies the pin callout shape's color.</para>
    /// </param>
    /// 
    public ImGearARTPin( IImGearRGBQuad color ) {
      // Alignment 0 is the value used when no alignment is given.
      XmlPin = ArtPageConverter.CreateXmlPinAligned( 0, color );
    }
    
    /// <summary>
    /// Initializes a new instance of the ImGearARTPin class.
    /// </summary>
    /// 
    /// <param name="color">
    /// <para>An IImGearRGBQuad object that specifies the pin callout shape's color.</para>
    /// </param>
    /// 
    /// <param name="alignment">
    /// <para>The ImGearARTPinAlignment enumeration that specifies the alignment of the 
    /// pinned object on the callout line.</para>
    /// </param>
    /// 
    public ImGearARTPin( IImGearRGBQuad color , ImGearARTPinAlignment alignment ) {
      XmlPin = ArtPageConverter.CreateXmlPinAligned( (Int32)alignment , color );
    }
    
    /// <summary>
    /// Wraps an existing XML pin without copying it, so changes here are visible to whoever else
    /// holds that object.
    /// </summary>
    internal ImGearARTPin( ImGearARTXMLpin pin ) {
      XmlPin = pin;
    }
    #endregion
    #region Events
    
    /// <summary>
    /// Occurs when a property value changes.
    /// </summary>
    public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
    
    /// <summary>
    /// Occurs when a property value changes.
    /// </summary>
    public event ARTPropertyChangedEventHandler ARTPropertyChanged;
    
    protected void OnPropertyChanged(string name)
    {
      // Firing only with subscribers avoids a null delegate call; the handler is read twice, so a
      // concurrent unsubscribe between the check and the call is not guarded.
      if(PropertyChanged != null)
      {
        PropertyChanged.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(name));
      }
    }

    protected void OnPropertyChanged(string name, object oldValue, object newValue)
    {
      if (ARTPropertyChanged != null)
      {
        ARTPropertyChanged.Invoke(this, new ImGearARTPropertyChangedEventArgs(name, oldValue, newValue));
      }
    }
    #endregion
    #region Properties
    
    /// <summary>
    ///  Gets or sets the alignment of the pinned object on the callout line.
    /// </summary>
    public ImGearARTPinAlignment Alignment{
      get {
        return (ImGearARTPinAlignment) XmlPin.Alignment;
      }
      set {
        // Compared as integers because the XML stores the enum as Int32.
        if( XmlPin.Alignment != (Int32) value ){
          var temp = Alignment;
          XmlPin.Alignment = (Int32) value;
          // Both events fire: the standard one for data binding and the ART one carrying old and
          // new values.
          OnPropertyChanged( StringTable.GetString( 6492 ) );
          OnPropertyChanged( StringTable.GetString( 6492 ) , temp , value );
        }
      }
    }
    
    /// <summary>
    ///  Gets or sets an IImGearRGBQuad object that specifies the color used to 
    ///  outline the pin callout.
    /// </summary>
    public IImGearRGBQuad Color{
      get {
        return ArtPageConverter.RgbQuadFromXml(XmlPin.Color);
      }
      set {
        // The new colour is converted first so the comparison happens in the stored XML form;
        // values that differ only in ways the conversion drops raise no event.
        var tempPinColor = ArtPageConverter.XmlRgbFromQuad(value);
        if( XmlPin.Color != tempPinColor ) {
          // The old colour is rebuilt from the XML, so listeners get a fresh object, not the one
          // originally assigned.
          var temp = Color;
          XmlPin.Color = tempPinColor;
          OnPropertyChanged( StringTable.GetString( 186 ) );
          OnPropertyChanged( StringTable.GetString( 186 ) , temp , value );
        }
      }
    }
    #endregion
  }
}
