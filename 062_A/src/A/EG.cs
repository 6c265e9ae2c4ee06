namespace A
{
  /// <summary>
  /// The kind of a barcode handle, as the engine reports it (0, 1 or 2).
  /// </summary>
  internal enum EG
  {
    A = 0,
    B = 1,
    C = 2
  }
}
