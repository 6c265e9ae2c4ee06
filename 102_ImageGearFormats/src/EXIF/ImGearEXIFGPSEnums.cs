namespace ImageGear.Formats.EXIF
{
  /// <summary>
  /// The hemisphere of a GPS latitude (EXIF "N" or "S").
  /// </summary>
  public enum ImGearEXIFGPSLatitudeReference
  {
    North,
    South,
  }

  /// <summary>
  /// The hemisphere of a GPS longitude (EXIF "E" or "W").
  /// </summary>
  public enum ImGearEXIFGPSLongitudeReference
  {
    East,
    West,
  }

  /// <summary>
  /// The unit of the GPS speed (EXIF "K", "M" or "N").
  /// </summary>
  public enum ImGearEXIFGPSSpeedReference
  {
    KiloMeterPerHour,
    MilesPerHour,
    Knots,
  }

  /// <summary>
  /// The unit of the GPS destination distance (EXIF "K", "M" or "N").
  /// </summary>
  public enum ImGearEXIFGPSDistanceReference
  {
    KiloMeter,
    MilesPerHour,
    Knots,
  }

  /// <summary>
  /// The reference of a GPS direction: true or magnetic north (EXIF "T" or "M").
  /// </summary>
  public enum ImGearEXIFGPSDirectionReference
  {
    Tru,
    Mag,
  }

  /// <summary>
  /// The status of the GPS receiver (EXIF "A" measurement in progress, "V" interoperability).
  /// </summary>
  public enum ImGearEXIFGPSStatus
  {
    Measurement,
    Invalidity,
  }

  /// <summary>
  /// The GPS measurement mode (EXIF "2" or "3").
  /// </summary>
  public enum ImGearEXIFGPSMeasureMode
  {
    TwoDimension,
    Dimension,
  }

  /// <summary>
  /// The reference altitude, stored as the EXIF number: 0 above sea level, 1 below.
  /// </summary>
  public enum ImGearEXIFGPSAltitudeReference : ushort
  {
    AboveSeaLevel = 0,
    BelowSeaLevel = 1,
  }

  /// <summary>
  /// Whether differential correction was applied, stored as the EXIF number.
  /// </summary>
  public enum ImGearEXIFGPSDifferential : ushort
  {
    WithoutCorrection = 0,
    CorrectionApplied = 1,
  }
}
