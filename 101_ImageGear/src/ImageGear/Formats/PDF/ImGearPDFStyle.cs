using System;
using System.Runtime.InteropServices;

namespace ImageGear.Formats.PDF
{
  /// <title>ImGearPDFStyle</title>
  ///
  /// <summary>
  /// This class provides information on the style of text on a PDF page.
  /// </summary>
  public sealed class ImGearPDFStyle : ImGearPDFObject
  {
    [DllImport("igPDF21nu.dll")]
    private static extern Int32 CPDStyle_GetFontSize(IntPtr style);

    /// <summary>
    /// The argument named size receives the style handle passed from UnmanagedDelete.
    /// </summary>
    [DllImport("igPDF21nu.dll")]
    private static extern void CPDStyle_Delete(IntPtr size);

    /// <summary>
    /// Wraps a handle obtained from CPDWord_GetCharStyle, which UnmanagedDelete frees through
    /// CPDStyle_Delete.
    /// </summary>
    internal ImGearPDFStyle(IntPtr ptr)
    {
      this.ptr = ptr;
    }

    /// <summary>
    /// Gets the font size value of a PDF style.
    /// </summary>
    public Int32 FontSize
    {
      get
      {
        // Stays 0 if the native call fails.
        int fontSize = 0;

        try
        {
          fontSize = CPDStyle_GetFontSize(ptr);
        }
        catch (Exception ex)
        {
          ExceptionHandle(ex);
        }

        return fontSize;
      }
    }

    /// <summary>
    /// Disposes ImGearPDFStyle data.
    /// </summary>
    internal override void UnmanagedDelete()
    {
      CPDStyle_Delete(ptr);
    }
  }
}
