namespace ImageGear.Barcode
{
  /// <summary>
  /// The DataMatrix symbol sizes: each value packs the rows in the high byte and the columns in
  /// the low byte (rows * 256 + columns).
  /// </summary>
  public enum ImGearBarcodeDataMatrixSizes
  {
    /// <summary>The smallest size that holds the text is picked when the barcode is written.</summary>
    AutoRowsAndColumns = 0,
    /// <summary>10 rows and 10 columns.</summary>
    Rows10Columns10 = 2570,
    /// <summary>12 rows and 12 columns.</summary>
    Rows12Columns12 = 3084,
    /// <summary>14 rows and 14 columns.</summary>
    Rows14Columns14 = 3598,
    /// <summary>16 rows and 16 columns.</summary>
    Rows16Columns16 = 4112,
    /// <summary>18 rows and 18 columns.</summary>
    Rows18Columns18 = 4626,
    /// <summary>20 rows and 20 columns.</summary>
    Rows20Columns20 = 5140,
    /// <summary>22 rows and 22 columns.</summary>
    Rows22Columns22 = 5654,
    /// <summary>24 rows and 24 columns.</summary>
    Rows24Columns24 = 6168,
    /// <summary>26 rows and 26 columns.</summary>
    Rows26Columns26 = 6682,
    /// <summary>32 rows and 32 columns.</summary>
    Rows32Columns32 = 8224,
    /// <summary>36 rows and 36 columns.</summary>
    Rows36Columns36 = 9252,
    /// <summary>40 rows and 40 columns.</summary>
    Rows40Columns40 = 10280,
    /// <summary>44 rows and 44 columns.</summary>
    Rows44Columns44 = 11308,
    /// <summary>48 rows and 48 columns.</summary>
    Rows48Columns48 = 12336,
    /// <summary>52 rows and 52 columns.</summary>
    Rows52Columns52 = 13364,
    /// <summary>64 rows and 64 columns.</summary>
    Rows64Columns64 = 16448,
    /// <summary>72 rows and 72 columns.</summary>
    Rows72Columns72 = 18504,
    /// <summary>80 rows and 80 columns.</summary>
    Rows80Columns80 = 20560,
    /// <summary>88 rows and 88 columns.</summary>
    Rows88Columns88 = 22616,
    /// <summary>96 rows and 96 columns.</summary>
    Rows96Columns96 = 24672,
    /// <summary>104 rows and 104 columns.</summary>
    Rows104Columns104 = 26728,
    /// <summary>120 rows and 120 columns.</summary>
    Rows120Columns120 = 30840,
    /// <summary>132 rows and 132 columns.</summary>
    Rows132Columns132 = 33924,
    /// <summary>144 rows and 144 columns.</summary>
    Rows144Columns144 = 37008,
    /// <summary>8 rows and 18 columns.</summary>
    Rows8Columns18 = 2066,
    /// <summary>8 rows and 32 columns.</summary>
    Rows8Columns32 = 2080,
    /// <summary>12 rows and 26 columns.</summary>
    Rows12Columns26 = 3098,
    /// <summary>12 rows and 36 columns.</summary>
    Rows12Columns36 = 3108,
    /// <summary>16 rows and 36 columns.</summary>
    Rows16Columns36 = 4132,
    /// <summary>16 rows and 48 columns.</summary>
    Rows16Columns48 = 4144,
  }
}
