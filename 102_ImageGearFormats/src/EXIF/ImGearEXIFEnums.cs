namespace ImageGear.Formats.EXIF
{
  /// <summary>
  /// The EXIF ColorSpace tag value, held as the number the EXIF specification gives it.
  /// </summary>
  public enum ImGearEXIFColorSpace : ushort
  {
  }

  /// <summary>
  /// The EXIF ContrastMode tag value, held as the number the EXIF specification gives it.
  /// </summary>
  public enum ImGearEXIFContrastMode : ushort
  {
  }

  /// <summary>
  /// The EXIF CustomRendered tag value, held as the number the EXIF specification gives it.
  /// </summary>
  public enum ImGearEXIFCustomRendered : ushort
  {
  }

  /// <summary>
  /// The EXIF ExposureMode tag value, held as the number the EXIF specification gives it.
  /// </summary>
  public enum ImGearEXIFExposureMode : ushort
  {
  }

  /// <summary>
  /// The EXIF ExposureProgram tag value, held as the number the EXIF specification gives it.
  /// </summary>
  public enum ImGearEXIFExposureProgram : ushort
  {
  }

  /// <summary>
  /// The EXIF FileSource tag value, held as the number the EXIF specification gives it.
  /// </summary>
  public enum ImGearEXIFFileSource : ushort
  {
  }

  /// <summary>
  /// The EXIF GainControl tag value, held as the number the EXIF specification gives it.
  /// </summary>
  public enum ImGearEXIFGainControl : ushort
  {
  }

  /// <summary>
  /// The EXIF LightSource tag value, held as the number the EXIF specification gives it.
  /// </summary>
  public enum ImGearEXIFLightSource : ushort
  {
  }

  /// <summary>
  /// The EXIF MeteringMode tag value, held as the number the EXIF specification gives it.
  /// </summary>
  public enum ImGearEXIFMeteringMode : ushort
  {
  }

  /// <summary>
  /// The EXIF SaturationMode tag value, held as the number the EXIF specification gives it.
  /// </summary>
  public enum ImGearEXIFSaturationMode : ushort
  {
  }

  /// <summary>
  /// The EXIF SceneCaptureType tag value, held as the number the EXIF specification gives it.
  /// </summary>
  public enum ImGearEXIFSceneCaptureType : ushort
  {
  }

  /// <summary>
  /// The EXIF SceneType tag value, held as the number the EXIF specification gives it.
  /// </summary>
  public enum ImGearEXIFSceneType : ushort
  {
  }

  /// <summary>
  /// The EXIF SensingMethod tag value, held as the number the EXIF specification gives it.
  /// </summary>
  public enum ImGearEXIFSensingMethod : ushort
  {
  }

  /// <summary>
  /// The EXIF SharpnessMode tag value, held as the number the EXIF specification gives it.
  /// </summary>
  public enum ImGearEXIFSharpnessMode : ushort
  {
  }

  /// <summary>
  /// The EXIF SubjectDistanceRange tag value, held as the number the EXIF specification gives it.
  /// </summary>
  public enum ImGearEXIFSubjectDistanceRange : ushort
  {
  }

  /// <summary>
  /// The EXIF WhiteBalanceMode tag value, held as the number the EXIF specification gives it.
  /// </summary>
  public enum ImGearEXIFWhiteBalanceMode : ushort
  {
  }

  /// <summary>
  /// The EXIF FlashMode tag value, held as the number the EXIF specification gives it.
  /// </summary>
  public enum ImGearEXIFFlashMode : ushort
  {
  }

  /// <summary>
  /// The EXIF FlashReturn tag value, held as the number the EXIF specification gives it.
  /// </summary>
  public enum ImGearEXIFFlashReturn : ushort
  {
  }
}
