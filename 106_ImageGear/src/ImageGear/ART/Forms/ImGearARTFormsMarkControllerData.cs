using System;
using System.Windows.Forms;

namespace ImageGear.ART.Forms
{
  /// <summary>
  /// Type of mark resizing.
  /// </summary>
  public enum ImGearARTFormsResizeType
  {
    /// <summary>
    /// West resizing.
    /// </summary>
    West,
    /// <summary>
    /// East resizing.
    /// </summary>
    East, 
    /// <summary>
    /// North resizing.
    /// </summary>
    North, 
    /// <summary>
    /// South resizing.
    /// </summary>
    South, 
    /// <summary>
    /// North-West resizing.
    /// </summary>
    NorthWest, 
    /// <summary>
    /// South-West resizing.
    /// </summary>
    SouthWest,
    /// <summary>
    /// North-East resizing.
    /// </summary>
    NorthEast, 
    /// <summary>
    /// South-East resizing.
    /// </summary>
    SouthEast, 
    /// <summary>
    /// Point resizing.
    /// </summary>
    Point
  };

  /// <summary>
  /// Represents the mark controller data used by motility methods to move and/or resize a mark.
  /// </summary>
  public class ImGearARTFormsMarkControllerData
  {
    /// <summary>
    /// Set once by the constructor and not replaced afterwards, since the setter is private.
    /// </summary>
    private ImGearARTForms annotator;
    /// <summary>
    /// Defaults to Point resizing with no selected point (-1), so a fresh instance refers to no
    /// handle.
    /// </summary>
    private ImGearARTFormsResizeType resizeType = ImGearARTFormsResizeType.Point;
    /// <summary>
    /// Controllers treat -1 as "no vertex or callout handle hit". The text controller then falls
    /// back to rectangle resizing.
    /// </summary>
    private int pointId = -1;
    /// <summary>
    /// Tolerance used when testing whether the mouse is near a point. Defaults to 2.
    /// </summary>
    private int clickPrecision = 2;
    private Cursor cursor = Cursors.Arrow;
    private object customData;

    #region Constructors
    /// <summary>
    /// Only ART Forms creates these. The custom data is stored as given and never inspected here.
    /// </summary>
    internal ImGearARTFormsMarkControllerData(ImGearARTForms annotator, object customData)
    {
      Annotator = annotator;
      CustomData = customData;
    }
    #endregion

    #region Public Properties
    public ImGearARTForms Annotator
    {
      get
      {
        return annotator;
      }
      private set
      {
        annotator = value;
      }
    }
    
    /// <summary>
    /// Return or specify the type of resizing.
    /// </summary>
    public ImGearARTFormsResizeType ResizeType
    {
      get { return resizeType; }
      set { resizeType = value; }
    }

    /// <summary>
    /// Return or specify the point id.
    /// </summary>
    public int PointId
    {
      get { return pointId; }
      set { pointId = value; }
    }

    /// <summary>
    /// Return or specify the click precision.
    /// </summary>
    public int ClickPrecision
    {
      get { return clickPrecision; }
      set { clickPrecision = value; }
    }


    /// <summary>
    /// Return or specify the mouse cursor.
    /// </summary>
    public Cursor Cursor
    {
      get { return cursor; }
      set { cursor = value; }
    }

    /// <summary>
    /// Return or specify the custom data used to ART Forms.
    /// </summary>
    public object CustomData
    {
      get { return customData; }
      set { customData = value; }
    }
   #endregion
  }
}
