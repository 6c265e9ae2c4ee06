namespace ImageGear.ART.Forms
{
  /// <summary>
  /// Area in which the user may interact with marks.
  /// </summary>
  public enum ImGearARTInteractionArea
  {
    /// <summary>
    /// The whole device area.
    /// </summary>
    Device = 0,
    /// <summary>
    /// The image area.
    /// </summary>
    Image = 1,
    /// <summary>
    /// No bounds.
    /// </summary>
    Unbound = 2
  };

  /// <summary>
  /// Annotation modes.
  /// </summary>
  public enum ImGearARTModes
  {
    /// <summary>
    /// Marks can be created and edited.
    /// </summary>
    EDIT = 0,
    /// <summary>
    /// Marks react to clicks.
    /// </summary>
    RUN = 1,
    /// <summary>
    /// Marks are only displayed.
    /// </summary>
    VIEW = 2
  };

  /// <summary>
  /// Reason of a mark modification.
  /// </summary>
  public enum ImGearARTModifyReason
  {
    /// <summary>
    /// Text was edited.
    /// </summary>
    TEXT_EDIT = 0,
    /// <summary>
    /// Rich text was edited.
    /// </summary>
    RTF_EDIT = 1,
    /// <summary>
    /// An attribute was changed.
    /// </summary>
    ATTRIBUTE_CHANGE = 2,
    /// <summary>
    /// The mark was moved.
    /// </summary>
    MOVE = 3,
    /// <summary>
    /// The mark was resized.
    /// </summary>
    RESIZE = 4
  };

  /// <summary>
  /// Tool bar modes.
  /// </summary>
  public enum ImGearARTToolBarModes
  {
    /// <summary>
    /// ART 3.0 tool bar.
    /// </summary>
    ART30 = 0,
    /// <summary>
    /// ART 2.0 tool bar.
    /// </summary>
    ART20 = 1
  };

  /// <summary>
  /// Internal progress of a mouse tracking operation, from Started through Moving, Resizing or
  /// Rotating to Finished.
  /// </summary>
  internal enum TrackingState
  {
    None = 0,
    Started = 1,
    Moving = 2,
    Resizing = 3,
    Rotating = 4,
    Finished = 5
  };
}
