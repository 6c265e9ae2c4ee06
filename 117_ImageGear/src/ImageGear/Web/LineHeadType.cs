namespace ImageGear.Web
{
  /// <summary>
  /// The type of line head used in a line end pen.
  /// </summary>  
  public enum LineHeadType
  {
    /// <summary>
    /// Starts a pointer-arrowhead-ended line, overriding solid or
    /// open ended starts.
    /// </summary>
    /// <remarks>
    /// Not supported in all marks.
    /// </remarks>
    Pointer,

    /// <summary>
    /// Draws a solid-arrowhead-ended line.
    /// </summary>
    /// <remarks>
    /// Not supported in all marks.
    /// </remarks>
    Solid,

    /// <summary>
    /// Draws an open-arrowhead-ended line.
    /// </summary>
    /// <remarks>
    /// Note that the pointer arrow will overrride this style
    /// if both are specified.
    /// </remarks>
    Open,

    /// <summary>
    /// Draws a slanted arrowhead at the start of the line.
    /// </summary>
    Pointer_Solid,
    
    /// <summary>
    /// Draws no arrowheads at either end of the line.
    /// </summary>
    None,
  }
}
