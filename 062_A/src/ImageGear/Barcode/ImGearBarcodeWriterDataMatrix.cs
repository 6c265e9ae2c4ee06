using A;

namespace ImageGear.Barcode
{
  /// <summary>
  /// DataMatrix barcode writer
  /// </summary>
  public class ImGearBarcodeWriterDataMatrix : ImGearBarcodeWriterBase
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="ImGearBarcodeWriterDataMatrix" /> class.
    /// </summary>
    /// <param name="barcodeParent">The barcode parent for this instance <see cref="ImGearBarcode" />.</param>
    public ImGearBarcodeWriterDataMatrix(ImGearBarcode barcodeParent) :
      base(barcodeParent)
    {
      // -1 in both fields means automatic sizing; both the getter and LoadWriterParameters rely on
      // this marker.
      this.fRows = -1;
      this.fCols = -1;
      this.fRowsCols = new int[] { 0 };
    }
    #region public methods

    /// <summary>
    /// Sets or returns the requested row and column sizes specified in <see cref="ImGearBarcodeDataMatrixSizes" />. When setting, specify <see cref="ImGearBarcodeDataMatrixSizes.AutoRowsAndColumns" /> to let the Barcode library automatically pick the smallest size that will contain the input string.
    /// </summary>
    /// <value>A value from the <see cref="ImGearBarcodeDataMatrixSizes" /> enumeration.</value>
    public ImGearBarcodeDataMatrixSizes RowsAndColumns
    {
      get
      {
        // If either dimension is -1 the size is automatic, so the packed value is never built from
        // a negative half.
        if ((this.fRows == -1) || (this.fCols == -1))
          return ImGearBarcodeDataMatrixSizes.AutoRowsAndColumns;
        else
          return (ImGearBarcodeDataMatrixSizes)(this.fRows * 256 + this.fCols);
      }
      set
      {
        if (value != ImGearBarcodeDataMatrixSizes.AutoRowsAndColumns)
        {
          // The enum value packs rows in the high byte and columns in the low byte, e.g. 0x0C0C
          // (3084) gives 12 rows and 12 columns.
          this.fRows = (int)value / 256;
          this.fCols = (int)value % 256;
        }
        else
        {
          this.fRows = -1;
          this.fCols = -1;
        }
      }
    }

    /// <summary>
    /// Returns The row and column sizes used to write the barcode in <see cref="ImGearBarcodeDataMatrixSizes" />.
    /// </summary>
    /// <value>A value from the <see cref="ImGearBarcodeDataMatrixSizes" /> enumeration.</value>
    public ImGearBarcodeDataMatrixSizes RowsAndColumnsCreated
    {
      get
      {
        if ((this.fRowsCreated == -1) || (this.fColsCreated == -1))
          return ImGearBarcodeDataMatrixSizes.AutoRowsAndColumns;

        // The same rows*256+cols packing as RowsAndColumns, e.g. 16 rows and 16 columns give 4112.
        int size = this.fRowsCreated * 256 + this.fColsCreated;
        // A size the engine reports that has no enum member is returned as AutoRowsAndColumns
        // rather than cast to an undefined value.
        if (System.Enum.IsDefined(typeof(ImGearBarcodeDataMatrixSizes), size) == true)
          return (ImGearBarcodeDataMatrixSizes)size;
        else
          return ImGearBarcodeDataMatrixSizes.AutoRowsAndColumns;
      }
    }
    #endregion




    #region protected internal methods

    /// <summary>
    /// Loads Writer Parameters.
    /// </summary>
    protected internal override void LoadWriterParameters()
    {
      // The type code is set before the base call so that the base loads its parameters for this
      // symbology.
      base.WorkerBarcodeType = 4194304;
      base.LoadWriterParameters();
      // Rows are sent before columns; -1 in either one is passed through unchanged to request
      // automatic sizing.
      int retVal = JG.FE(base.BarcodeId, this.fRows);
      if (retVal != 0)
        ErrorHandler.RaiseException(retVal);
      retVal = JG.GE(base.BarcodeId, this.fCols);
      if (retVal != 0)
        ErrorHandler.RaiseException(retVal);
    }

    /// <summary>
    /// Gets Writer Results.
    /// </summary>
    protected internal override void GetWriterResults()
    {
      base.GetWriterResults();
      // The created sizes are read only after the base results, and a nonzero code raises through
      // ErrorHandler before the second read.
      int retVal = JG.NE(base.BarcodeId, out this.fColsCreated);
      if (retVal != 0)
        ErrorHandler.RaiseException(retVal);
      retVal = JG.ME(base.BarcodeId, out this.fRowsCreated);
      if (retVal != 0)
        ErrorHandler.RaiseException(retVal);
    }
    #endregion

    private int fRows;
    private int fCols;
    private int[] fRowsCols;
    private int fRowsCreated;
    private int fColsCreated;
  }
}
