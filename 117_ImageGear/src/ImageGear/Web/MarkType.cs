namespace ImageGear.Web
{
  /// <summary>
  /// This enumeration contains each type of annotation mark object.
  /// </summary>
  public enum MarkType
  {
  /// <summary>
  /// Selection of existing marks.
  /// </summary>
  Select,

  /// <summary>
  /// Allows any number of single pixel lines, each line at an angle
  /// to its neighbor if needed to define a line at any angle or
  /// vertical and horizontal right angle lines.
  /// </summary>
  Line = 3,

  /// <summary>
  /// A set of interconnected lines with dimensions measured by
  /// default in inches and/or centimeters. Dimensions are set to
  /// lengths between each set or lines.
  /// </summary>
  Polyline = 502,

  /// <summary>
  /// Allows Rectangles which are multi-pixel boxes in shape where the
  /// users drags the rectangle to any size. No constrained rectangle
  /// drawing is defined at this time.
  /// </summary>
  Rectangle = 600,

  /// <summary>
  /// An elliptic mark type allows a circle or ellispe to be defined in
  /// a rectangle to whose side this is defined as a tangent.
  /// </summary>
  /// <remarks>
  /// Ellipses may have their boundaries defined by 'pens', which are multi-pixel
  /// width lines of a variety of styles. No constrained ellispe drawing is defined
  /// at this time.
  /// </remarks>
  Ellipse = 601,

  /// <summary>
  /// Places a marking using points and a line knitting
  /// together each point in the order they were drawn.
  /// </summary>
  /// <remarks>
  /// The polygon mark is useful for highlighting a particular knitted
  /// association of points of particular interest to the users.
  /// </remarks>
  Polygon = 604,

  /// <summary>
  /// Allows a bitmapped comment to be positioned on an image.
  /// </summary>
  Text = 605,

  /// <summary>
  /// An image oriented mark place a "rubber stamp" image on another image.
  /// </summary>
  Image = 606,
  }
}
