namespace A
{
  using System.Xml;
  using System.Windows;
  using System.Windows.Media;

  /// <summary>
  /// Represents class that stores info about worksheet background.
  /// </summary>
  internal class RAD : KRC
  {
    private RAD(JSD A) : base(A)
    {
    }

    /// <summary>
    /// Gets or sets width (in pixels).
    /// </summary>
    public double OE
    {
      get
      {
        return ND<double>(WLD.B(14107));
      }
      set
      {
        OD<double>(WLD.B(14107), value);
      }
    }

    /// <summary>
    /// Gets or sets height (in pixels).
    /// </summary>
    public double PE
    {
      get
      {
        return ND<double>(WLD.B(14118));
      }
      set
      {
        OD<double>(WLD.B(14118), value);
      }
    }

    /// <summary>
    /// Adds Page Background on the page.
    /// </summary>
    /// <returns>Returns background rectangle.</returns>
    public static RAD GE(OIE A, JSD B, OTD C, Brush D)
    {
      // The background is created with an empty prefix and is inserted into the tree only when B
      // is given.
      RAD E = new RAD((A.CreateElement(string.Empty, WLD.B(14131), WLD.B(1738)) as JSD));

      E.QC = C.F;
      E.RC = C.G;
      E.OE = C.H;
      E.PE = C.I;
      E.KD = D;

      // The bounding box is filled from the same rectangle as the position and size, so both start
      // out in agreement.
      E.BoundingBox.F = C.F;
      E.BoundingBox.G = C.G;
      E.BoundingBox.H = C.H;
      E.BoundingBox.I = C.I;

      if (B != null)
      {
        // Inserted before B inside B's parent, so the background is drawn underneath B; B must
        // have a parent.
        XmlNode F = B.ParentNode.InsertBefore(E.BindingElement, (XmlNode)B);
      }

      return E;
    }

    /// <returns>Returns clone of the current object.</returns>
    public override KRC SC(OIE A)
    {
      RAD B = new RAD(A.CreateElement(string.Empty, WLD.B(14131), WLD.B(1738)) as JSD);
      // The clone is built in the document passed as A, which may differ from the one this element
      // belongs to.
      B.ZC(this);

      return B;
    }

    /// <summary>
    /// Sets horizontal and vertical shift.
    /// </summary>
    /// <param name="A">The distance, that element should be shifted horizontally.</param>
    /// <param name="B">The distance, that element should be shifted vertically.</param>
    public override void WC(double A, double B)
    {
      base.WC(A, B);

      // After the base shift moves the bounding box, the stored position is copied back from it so
      // the two stay in step.
      QC = BoundingBox.F;
      RC = BoundingBox.G;
    }

    /// <summary>
    /// Performs resize of the element with specified values.
    /// </summary>
    public override void XC(double A, double B, double C, double D, double E, FlowDirection F, PowerPointCore G)
    {
      if (F == FlowDirection.RightToLeft)
      {
        // Right to left, A is taken as the right edge, so the width is subtracted to get the left
        // edge the base call expects.
        A -= BoundingBox.H;
      }

      base.XC(A, B, C, D, E, F, G);
    }

    /// <summary>
    /// Inserts element in parenting element.
    /// </summary>
    public override void VC(XmlNode A, XmlNode B)
    {
      // With a null reference node the element is appended as the last child; otherwise it goes
      // before B.
      if (B != null)
      {
        A.InsertBefore(BindingElement, B);
      }
      else
      {
        XmlNode C = A.AppendChild(BindingElement);
      }
    }
  }
} // A namespace
