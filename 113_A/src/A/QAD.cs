namespace A
{
  /// <summary>
  /// This class represents document state.
  /// </summary>
  internal class QAD
  {
    private double A;
    private bool B;

    /// <summary>
    /// Initializes a new instance of the <see cref="QAD" /> class.
    /// </summary>
    public QAD(double A, bool B)
    {
      Value = A;
      IsDirectFormatting = B;
    }

    /// <summary>
    /// Gets or sets the value.
    /// </summary>
    public double Value
    {
      get
      {
        return A;
      }
      set
      {
        A = value;
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether this instance is direct formatting.
    /// </summary>
    public bool IsDirectFormatting
    {
      get
      {
        return B;
      }
      set
      {
        B = value;
      }
    }

    /// <summary>
    /// Combines the two states.
    /// </summary>
    public static QAD C(QAD A, QAD B)
    {
      // A null side yields the other one; if both are null the result is null.
      if (A == null)
      {
        return B;
      }

      if (B == null)
      {
        return A;
      }

      // B wins when both are direct or when A is not direct; A wins only when A is direct and B is
      // not.
      if (A.IsDirectFormatting && B.IsDirectFormatting)
      {
        return B;
      }
      else if (!A.IsDirectFormatting)
      {
        return B;
      }

      return A;
    }
  }
} // A namespace
