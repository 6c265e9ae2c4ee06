namespace A
{
  using DocumentFormat.OpenXml.Spreadsheet;

  /// <summary>
  /// Desribes column and it's properties.
  /// </summary>
  internal class VAD
  {
    private uint A;
    private uint B;
    private double C;
    private bool D;

    /// <summary>
    /// Initializes a new instance of the <see cref="VAD" /> class.
    /// </summary>
    public VAD()
    {
    }

    /// <summary>
    /// Gets the minimum index.
    /// </summary>
    /// <value>The minimum index.</value>
    internal uint MinimumIndex
    {
      get
      {
        return A;
      }

      private set
      {
        A = value;
      }
    }

    /// <summary>
    /// Gets the maximum index.
    /// </summary>
    /// <value>The maximum index.</value>
    internal uint MaximumIndex
    {
      get
      {
        return B;
      }

      private set
      {
        B = value;
      }
    }

    /// <summary>
    /// Gets the width.
    /// </summary>
    /// <value>The width.</value>
    internal double Width
    {
      get
      {
        return C;
      }

      private set
      {
        C = value;
      }
    }

    /// <summary>
    /// Gets the is hidden.
    /// </summary>
    /// <value>The is hidden.</value>
    internal bool IsHidden
    {
      get
      {
        return D;
      }

      private set
      {
        D = value;
      }
    }

    /// <returns>Returns parsed Column.</returns>
    internal static VAD E(Column A, ExcelCore B)
    {
      VAD C = new VAD();

      if (A.Hidden != null)
      {
        if (A.Hidden.HasValue)
        {
          C.IsHidden = A.Hidden.Value;
        }
      }

      // Min and Max are read without a null check, so a column missing either one throws here.
      C.MinimumIndex = A.Min.Value;
      C.MaximumIndex = A.Max.Value;

      if (A.Width != null)
      {
        if (A.Width.HasValue)
        {
          // The raw width is converted with the sheet's maximum digit width; with no width given
          // it stays 0.
          C.Width = XAD.G(A.Width.Value, B.Settings.MaximumDigitWidth, false);
        }
      }
      return C;
    }
  }
} // A namespace
