namespace A
{
  /// <summary>
  /// The mode of a barcode handle, as the engine reports it.
  /// </summary>
  internal enum FG
  {
    A = 0,
    B = 1
  }
}
