using System;
using A;
using ImageGear.Core;

namespace ImageGear.Barcode
{
  /// <summary>
  /// The base of the barcode writers: it writes the text as a barcode into an area of a page.
  /// Each writer sets its symbology and its own parameters in LoadWriterParameters and reads what
  /// the engine created in GetWriterResults.
  /// </summary>
  public abstract class ImGearBarcodeWriterBase
  {
    private ImGearBarcode barcodeParent;
    private IntPtr barcodeId = IntPtr.Zero;
    private int workerBarcodeType;
    private string text = string.Empty;
    private ImGearRectangle area = new ImGearRectangle();

    /// <summary>
    /// Initializes a new instance of the <see cref="ImGearBarcodeWriterBase" /> class.
    /// </summary>
    /// <param name="barcodeParent">The barcode parent for this instance <see cref="ImGearBarcode" />.</param>
    protected ImGearBarcodeWriterBase(ImGearBarcode barcodeParent)
    {
      this.barcodeParent = barcodeParent;
    }

    #region public methods

    /// <summary>
    /// Gets or sets the text the barcode holds.
    /// </summary>
    public string Text
    {
      get { return this.text; }
      set { this.text = value; }
    }

    /// <summary>
    /// Gets or sets the area of the page the barcode is written into; it is cleared to the light
    /// colour and the symbol is drawn at its top left corner, as large as fits.
    /// </summary>
    public ImGearRectangle Area
    {
      get { return this.area; }
      set { this.area = value; }
    }

    /// <summary>
    /// Writes the barcode onto the page.
    /// </summary>
    /// <param name="page">The page the barcode is written onto.</param>
    public void Create(ImGearRasterPage page)
    {
      ImGearDIB dib = page.DIB;
      int retVal = JG.TD(out this.barcodeId);
      if (retVal != 0)
        ErrorHandler.RaiseException(retVal);
      try
      {
        this.LoadWriterParameters();
        byte[] image = new byte[dib.Width * dib.Height];
        for (int i = 0; i < image.Length; i++)
          image[i] = 255;
        retVal = JG.XD(this.barcodeId, image, dib.Width, dib.Height, dib.Width);
        if (retVal != 0)
          ErrorHandler.RaiseException(retVal);
        this.GetWriterResults();

        ImGearPixel dark = new ImGearPixel(dib.ChannelCount, dib.BitsPerChannel);
        ImGearPixel light = new ImGearPixel(dib.ChannelCount, dib.BitsPerChannel);
        for (int c = 0; c < dib.ChannelCount; c++)
          light[c] = (1 << dib.ChannelDepths[0]) - 1;
        for (int y = Math.Max(this.area.Top, 0); y <= Math.Min(this.area.Bottom, dib.Height - 1); y++)
          for (int x = Math.Max(this.area.Left, 0); x <= Math.Min(this.area.Right, dib.Width - 1); x++)
            dib.UpdatePixelFrom(x, y, image[y * dib.Width + x] == 0 ? dark : light);
      }
      finally
      {
        JG.UD(this.barcodeId);
        this.barcodeId = IntPtr.Zero;
      }
    }
    #endregion

    #region internal properties

    internal IntPtr BarcodeId
    {
      get { return this.barcodeId; }
    }

    internal int WorkerBarcodeType
    {
      get { return this.workerBarcodeType; }
      set { this.workerBarcodeType = value; }
    }
    #endregion

    #region protected internal methods

    /// <summary>
    /// Loads Writer Parameters: the symbology, the text and the area.
    /// </summary>
    protected internal virtual void LoadWriterParameters()
    {
      int retVal = JG.CE(this.barcodeId, this.workerBarcodeType);
      if (retVal != 0)
        ErrorHandler.RaiseException(retVal);
      BarcodeHandle handle = new BarcodeHandle(this.barcodeId);
      handle.SetText(this.text);
      handle.SetArea(this.area.Left, this.area.Top, this.area.Width, this.area.Height);
    }

    /// <summary>
    /// Gets Writer Results; the base has none of its own.
    /// </summary>
    protected internal virtual void GetWriterResults()
    {
    }
    #endregion
  }
}
