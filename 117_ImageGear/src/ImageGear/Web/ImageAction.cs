namespace ImageGear.Web
{
  /// <summary>
  /// Contains an action that component must take.
  /// </summary>
  /// <remarks>
  /// This enumeration is only used in the ImageGear .NET Services for Pegasus. All other
  /// settings are integrated into the calling methods from <see cref="IImGearService"/>.
  /// </remarks>
  public enum ImageAction
  {
    /// <summary>
    /// Do nothing.
    /// </summary>
    DoNothing,

    /// <summary>
    /// Return the XML image attribute data set.
    /// </summary>
    QueryAttribute,

    /// <summary>
    /// Return the full image file.
    /// </summary>
    Full,

    /// <summary>
    /// Return a scaled image.
    /// </summary>
    Scale,

    /// <summary>
    /// Return a scaled and cropped image.
    /// </summary>
    ScaleCrop,

    /// <summary>
    /// Return a small thumbnail version of the image.
    /// </summary>
    Thumbnail,
  }
}
