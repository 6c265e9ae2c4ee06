using ImageGear.Core;
using ImageGear.Formats;

namespace A
{
  internal class PsbFormat : PsdFormat
  {
    #region Constructor

    /// <summary>
    /// Constructor.
    /// </summary>
    public PsbFormat()
    {
    }
    #endregion

    #region Overrides

    /// <summary>
    /// Sets class properties</summary>
    internal override void FP()
    {
      A = ImGearFormats.PSB;
      // Extensions for the plain, PackBits-compressed and ZIP-compressed variants, in that order.
      B = "psd";
      C = "pspk";
      D = "pszp";
    }

    /// <summary>
    /// Determines if a specified file can be opened with this format.
    /// </summary>
    /// <param name="io">The IO system.</param>
    /// <returns>true if the file can be opened, false otherwise.</returns>
    public override bool GO(FH io)
    {
      var result = false;
      if (io.RB(4L))
      {
        var array = io.PC(6);
        // Header bytes 0-3 must be the "8BPS" signature. Byte 5 is the low byte of the two-byte
        // big-endian version field, and 2 marks the large document layout, so version 1 files are
        // not claimed by this format.
        if ((((((array[0] == '8') && (array[1] == 'B')) && (array[2] == 'P')) && 
          (array[3] == 'S')) && (array[5] == 2)))
        {
          result = true;
        }
      }
      return result;
    }

    /// <summary>
    /// Save a single image page to a file without changing the state of the internal array of pages.
    /// </summary>
    /// <param name="page">The image object to save the bitmap in.</param>
    /// <param name="io">The IO handle representing the destination of the saved bitmap.</param>
    /// <param name="pageNumber">The number of the page to save.</param>
    /// <param name="compression">Compression to save with.</param>
    /// <param name="savingMode">Saving mode of the format.</param>
    /// <param name="options">The options to use in saving the file.</param>
    /// <param name="progress">Object to provide progress status and cancellation capability while saving.</param>
    public override void BP(ImGearRasterPage page, FH io, int pageNumber, ImGearCompressions compression, ImGearSavingModes savingMode, 
      ImGearSaveOptions options, CY progress)
    {
      // The trailing 2 is the same value GO requires at header byte 5.
      XU(page, io, pageNumber, compression, savingMode, options, progress, 2);
    }

    #endregion
  }
}
