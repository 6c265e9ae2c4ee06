namespace A
{
  using System.Collections.Generic;
  using DocumentFormat.OpenXml.Spreadsheet;
  using DocumentFormat.OpenXml.Packaging;

  /// <summary>
  /// This class represents some worksheet options (header&amp;footer, etc.).
  /// </summary>
  internal class TAD
  {
    private FirstHeader A;
    private FirstFooter B;
    private OddHeader C;
    private OddFooter D;
    private EvenHeader E;
    private EvenFooter F;
    private bool G;
    private bool H;
    private bool I;
    private bool J;
    private List<SAD> K;

    /// <summary>
    /// Initializes a new instance of the <see cref="TAD" /> class.
    /// </summary>
    public TAD()
    {
      L();
    }

    /// <summary>
    /// Gets or sets the first header.
    /// </summary>
    public FirstHeader FirstHeader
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
    /// Gets or sets the first footer.
    /// </summary>
    public FirstFooter FirstFooter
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
    /// Gets or sets the odd header.
    /// </summary>
    public OddHeader OddHeader
    {
      get
      {
        return C;
      }
      set
      {
        C = value;
      }
    }

    /// <summary>
    /// Gets or sets the odd footer.
    /// </summary>
    public OddFooter OddFooter
    {
      get
      {
        return D;
      }
      set
      {
        D = value;
      }
    }

    /// <summary>
    /// Gets or sets the even header.
    /// </summary>
    public EvenHeader EvenHeader
    {
      get
      {
        return E;
      }
      set
      {
        E = value;
      }
    }

    /// <summary>
    /// Gets or sets the even footer.
    /// </summary>
    public EvenFooter EvenFooter
    {
      get
      {
        return F;
      }
      set
      {
        F = value;
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether [different first].
    /// </summary>
    public bool DifferentFirst
    {
      get
      {
        return G;
      }
      set
      {
        G = value;
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether [different odd even].
    /// </summary>
    public bool DifferentOddEven
    {
      get
      {
        return H;
      }
      set
      {
        H = value;
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether [scale with document].
    /// </summary>
    public bool ScaleWithDoc
    {
      get
      {
        return I;
      }
      set
      {
        I = value;
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether [align with margins].
    /// </summary>
    public bool AlignWithMargins
    {
      get
      {
        return J;
      }
      set
      {
        J = value;
      }
    }

    /// <summary>
    /// Gets the images.
    /// </summary>
    public List<SAD> Images
    {
      get
      {
        return K;
      }
      private set
      {
        K = value;
      }
    }

    /// <summary>
    /// Sets all properties to their default values.
    /// </summary>
    public void L()
    {
      FirstHeader = null;
      FirstFooter = null;
      OddHeader = null;
      OddFooter = null;
      EvenHeader = null;
      EvenFooter = null;
      // Both alignment flags default to true, while the "different" flags default to false.
      AlignWithMargins = true;
      ScaleWithDoc = true;
      DifferentFirst = false;
      DifferentOddEven = false;
      // A new list is created here, so clearing also drops every image added before.
      Images = new List<SAD>();
    }

    /// <summary>
    /// Gets the header type, how it should print out.
    /// </summary>
    public XstringType M(int A)
    {
      // Page 1 uses the first header only when DifferentFirst is set; if that header is null the
      // result is null.
      if (A == 1 && DifferentFirst)
      {
        return FirstHeader;
      }
      else if ((A % 2) == 0)
      {
        if (DifferentOddEven)
        {
          return EvenHeader;
        }
        else
        {
          return OddHeader;
        }
      }

      // Odd pages, and page 1 without DifferentFirst, fall back to the odd header.
      return OddHeader;
    }

    /// <summary>
    /// Gets the footer type, how it should print out.
    /// </summary>
    public XstringType N(int A)
    {
      // Same page rules as M: page 1 without DifferentFirst drops through to the odd footer.
      if (A == 1)
      {
        if (DifferentFirst)
        {
          return FirstFooter;
        }
      }
      else if ((A % 2) == 0)
      {
        if (DifferentOddEven)
        {
          return EvenFooter;
        }
        else
        {
          return OddFooter;
        }
      }

      return OddFooter;
    }

    /// <summary>
    /// This class represents image class.
    /// </summary>
    internal class SAD
    {
      private ImagePart A;
      private string B;
      private double C;
      private double D;
      private string E;
      private int F;
      private int G;
      private int H;
      private int I;

      /// <summary>
      /// Initializes a new instance of the <see cref="SAD" /> class.
      /// </summary>
      public SAD()
      {
      }

      /// <summary>
      /// Gets or sets the image PART.
      /// </summary>
      public ImagePart ImgPart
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
      /// Gets or sets the placement of image.
      /// </summary>
      public string ImgPlace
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
      /// Gets or sets the width of image.
      /// </summary>
      public double ImgWidth
      {
        get
        {
          return C;
        }
        set
        {
          C = value;
        }
      }

      /// <summary>
      /// Gets or sets the height of image.
      /// </summary>
      public double ImgHeight
      {
        get
        {
          return D;
        }
        set
        {
          D = value;
        }
      }

      /// <summary>
      /// Gets or sets the title of image.
      /// </summary>
      public string ImgTitle
      {
        get
        {
          return E;
        }
        set
        {
          E = value;
        }
      }

      /// <summary>
      /// Gets or sets the crop top value of image.
      /// </summary>
      public int ImgCropTop
      {
        get
        {
          return F;
        }
        set
        {
          F = value;
        }
      }

      /// <summary>
      /// Gets or sets the crop bottom value of image.
      /// </summary>
      public int ImgCropBottom
      {
        get
        {
          return G;
        }
        set
        {
          G = value;
        }
      }

      /// <summary>
      /// Gets or sets the crop left value of image.
      /// </summary>
      public int ImgCropLeft
      {
        get
        {
          return H;
        }
        set
        {
          H = value;
        }
      }

      /// <summary>
      /// Gets or sets the crop right value of image.
      /// </summary>
      public int ImgCropRight
      {
        get
        {
          return I;
        }
        set
        {
          I = value;
        }
      }
    }
  }
} // A namespace
