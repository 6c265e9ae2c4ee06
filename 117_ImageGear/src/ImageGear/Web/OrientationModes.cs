namespace ImageGear.Web
{
  /// <summary>
  /// Defines the origin and direction of the x and y
  /// axis of an image as it is displayed.
  /// </summary>
  /// <remarks>
  /// These orientations are used during transformations such
  /// as rotation to enable image information to preserve its
  /// rendered top, left. Transformations are typically reperformed
  /// with each screen refresh. Metadata, file formatting, comments
  /// are normally unaffected. 
  /// </remarks>
  public enum OrientationModes
  {
    /// <summary>
    /// Coordinate (0,0) is at the Top Left corner of a displayed
    /// image. X increases to the right and y increases to the bottom.
    /// </summary>
    /// <remarks>
    /// This is the classic view the makers of some scanners
    /// consider to be 'normal' orientation.
    /// </remarks>
    Top_Left = 1,

    /// <summary>
    /// Coordinate (0,0) is at the Top Right corner of a displayed
    /// image. X increases to the left rather than the right
    /// and y increases to the bottom.
    /// </summary>
    /// <remarks>
    /// This mode is a mirror image of left-to-right of <see cref="Top_Left"/>.
    /// </remarks>
    Top_Right,

    /// <summary>
    /// Coordinate (0,0) is at the Bottom Right corner of a displayed
    /// image. X increases to the left and y increases to the top of the
    /// screen.
    /// </summary>
    /// <remarks>
    /// This is an upside down version of <see cref="Top_Left"/>.
    /// </remarks>
    Bottom_Right,

    /// <summary>
    /// Coordinate (0,0) is at the Bottom Left corner of a displayed
    /// image. X increases to the right and y increases to the up the
    /// screen.
    /// </summary>
    /// <remarks>
    /// This mode is a mirror image of up-and-down of <see cref="Top_Left"/>.
    /// </remarks>
    Bottom_Left,

    /// <summary>
    /// Coordinate (0,0) is at the Left of a displayed
    /// image. X increases to the left of the screen
    /// and y increases to the top.
    /// </summary>
    /// <remarks>
    /// This images appear as if you were looking at
    /// the display 90 degrees right clockwise.
    /// </remarks>
    Left_Top,

    /// <summary>
    /// Coordinate (0,0) is at the Right corner of a displayed
    /// image. X increases to the left of the screen 
    /// and y increases to the bottom.
    /// </summary>
    /// <remarks>
    /// This images appear as if you were looking at
    /// the display 90 degrees left counter-clockwise.
    /// </remarks>
    Right_Top,

    /// <summary>
    /// Coordinate (0,0) is at the Left corner of a displayed
    /// image. X increases to the left of the screen 
    /// and y increases to the bottom.
    /// </summary>
    /// <remarks>
    /// This is a mirror image of image displaed 90 degrees left
    /// counter-clockwise of <seealso cref="Right_Top"/>.
    /// </remarks>
    Right_Bottom,

    /// <summary>
    /// Coordinate (0,0) is at the Left corner of a displayed
    /// image. X increases to the left of the screen 
    /// and y increases to the top..
    /// </summary>
    /// <remarks>
    /// This is a mirror image of image displaed 90 degrees right
    /// clockwise of <seealso cref="Left_Top"/>.
    /// </remarks>
    Left_Bottom,
  }
}
