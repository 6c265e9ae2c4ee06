namespace ImageGear.Web
{
  /// <summary>
  /// Identifies the stroke style used by an annotation mark or by the
  /// imaging library.
  /// </summary>
  /// <remarks>
  /// The styles are based on Windows styles but include the undocumented
  /// PDF pen styles.
  /// </remarks>
  public enum PenStyle
  {
    /// <summary>
    /// A very fine solid line.
    /// </summary>
    Solid,

    /// <summary>
    /// A broken line up to 17 pixels long with single pixel gaps
    /// between each dash. Style a Windows OS <see langword="PS.Dash"/>.
    /// </summary>
    Dash,

    /// <summary>
    /// A 7-line dashed series of up to seven one pixel dots each
    /// separated by one pixel and a 5-pixel dash no easier than
    /// 17 pixels apart. Style is the same as Windows OS <see langword="PS.Dot"/>.
    /// </summary>
    Dot,

    /// <summary>
    /// A dash-pattern alternating between dots and dashes as described
    /// above with <see cref="PenStyle.Dash"/> and <see cref="PenStyle.Dot"/>.
    /// </summary>
    /// <remarks>
    /// Style same as Windows <see langword="PS.DashDot"/>.
    /// </remarks>
    DashDot,

    /// <summary>
    /// A line which prints as a long dash followed by a double series of
    /// dots, for no more than six full sequences, each pattern distance
    /// no greater than 17 pixels apart. 
    /// </summary>
    /// <remarks>
    /// Style same as Windows OS <see langword="PS.DashDotDot"/>.
    /// </remarks>
    DashDotDot,

    /// <summary>
    /// The undocumented PDF Dash1 style.
    /// </summary>
    PdfDash1,

    /// <summary>
    /// The undocumented PDF Dash2 style.
    /// </summary>
    PdfDash2,

    /// <summary>
    /// The undocumented PDF Dash3 style.
    /// </summary>
    PdfDash3,

    /// <summary>
    /// The undocumented PDF Dash4 style.
    /// </summary>
    PdfDash4,

    /// <summary>
    /// The undocumented PDF Dash5 style.
    /// </summary>
    PdfDash5,

    /// <summary>
    /// The undocumented PDF Dash6 style.
    /// </summary>
    PdfDash6,
  }
}
