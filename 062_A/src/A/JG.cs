namespace A
{
  using System;
  using System.Runtime.InteropServices;

  /// <summary>
  /// The entry points of the native barcode engine that WorkerLoader extracts and loads; the
  /// engine's error codes (9000 and up) go to ErrorHandler.
  /// </summary>
  internal static class JG
  {
    private const string Engine = "Drarivan.BarcodeXpress7.Common.7.0.11.0.ssm";

    [DllImport(Engine, EntryPoint = "BarcodeCreate")]
    internal static extern int TD(out IntPtr handle);

    [DllImport(Engine, EntryPoint = "BarcodeDestroy")]
    internal static extern int UD(IntPtr handle);

    [DllImport(Engine, EntryPoint = "BarcodeSetArea")]
    internal static extern int VD(IntPtr handle, int left, int top, int width, int height);

    [DllImport(Engine, EntryPoint = "BarcodeSetText", CharSet = CharSet.Ansi)]
    internal static extern int WD(IntPtr handle, string text);

    [DllImport(Engine, EntryPoint = "BarcodeWrite")]
    internal static extern int XD(IntPtr handle, byte[] image, int width, int height, int stride);

    [DllImport(Engine, EntryPoint = "BarcodeGetKind")]
    internal static extern int YD(IntPtr handle, out int kind);

    [DllImport(Engine, EntryPoint = "BarcodeSetKind")]
    internal static extern int ZD(IntPtr handle, EG kind);

    [DllImport(Engine, EntryPoint = "BarcodeGetMode")]
    internal static extern int AE(IntPtr handle, out int mode);

    [DllImport(Engine, EntryPoint = "BarcodeSetMode")]
    internal static extern int BE(IntPtr handle, FG mode);

    [DllImport(Engine, EntryPoint = "BarcodeSetType")]
    internal static extern int CE(IntPtr handle, int type);

    [DllImport(Engine, EntryPoint = "DataMatrixSetRows")]
    internal static extern int FE(IntPtr handle, int rows);

    [DllImport(Engine, EntryPoint = "DataMatrixSetColumns")]
    internal static extern int GE(IntPtr handle, int columns);

    [DllImport(Engine, EntryPoint = "DataMatrixGetRows")]
    internal static extern int ME(IntPtr handle, out int rows);

    [DllImport(Engine, EntryPoint = "DataMatrixGetColumns")]
    internal static extern int NE(IntPtr handle, out int columns);
  }
}
