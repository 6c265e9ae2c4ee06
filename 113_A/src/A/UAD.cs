namespace A
{
  using System;
  using System.Collections.Generic;
  using System.Windows;
  using DocumentFormat.OpenXml.Spreadsheet;

  /// <summary>
  /// Represents class that stores info about single spreadsheet row.
  /// </summary>
  internal class UAD
  {
    private GXC A;
    private uint B;
    private bool C;
    private uint D;
    private double E;
    private List<NRC> F;

    internal UAD()
    {
      Cells = new List<NRC>();
    }

    /// <summary>
    /// Gets parenting worksheet.
    /// </summary>
    /// <value>Parenting worksheet.</value>
    internal GXC Parent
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
    /// Gets index of row.
    /// </summary>
    /// <value> Index of row.</value>
    internal uint Index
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
    /// Gets value indicating whether this instance has custom format.
    /// </summary>
    /// <value><c>true</c> if this instance has custom format; otherwise,
    ///    <c>false</c>.</value>
    internal bool HasCustomFormat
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
    /// Gets index of style that is applied to cell.
    /// </summary>
    /// <value>Index of style that is applied to cell.</value>
    internal uint StyleIndex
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

    /// <summary>
    /// Gets height of this row.
    /// </summary>
    /// <value>The height of the row.</value>
    internal double Height
    {
      get
      {
        return E;
      }

      private set
      {
        E = value;
      }
    }

    /// <summary>
    /// Gets the cells.
    /// </summary>
    /// <value>The cells.</value>
    internal List<NRC> Cells
    {
      get
      {
        return F;
      }

      private set
      {
        F = value;
      }
    }

    /// <returns>Returns object representing Empty row (with empty cells).</returns>
    internal static UAD G(uint A, UAD B, MZC C, GXC D)
    {
      UAD E = new UAD();
      E.Parent = D;
      E.Index = A;
      E.Height = D.Settings.DefaultRowHeight;
      OIE F = C.SvgDocument;
      // The cursor X is saved so it can be restored after the cells advance it, letting the next
      // row start from the same column.
      double G = F.TN.N.X;

      for (uint i = C.BeginColumn; i <= C.EndColumn; i++)
      {
        NRC H = NRC.IG(i, E, D, D.Parent, C.L);

        if (H != null)
        {
          E.Cells.Add(H);
        }
      }

      F.TN.N.X = G;
      // Moves the cursor down by this row's height so the next row is placed below it.
      F.TN.N.Y += E.Height;

      return E;
    }

    /// <returns>Returns single parsed row.</returns>
    internal static UAD G(Row A, UAD B, MZC C, GXC D)
    {
      // A hidden row yields null and leaves the cursor untouched, so the next row takes its place.
      bool E = A.Hidden == null ? false : (A.Hidden.HasValue ? A.Hidden.Value : false);

      if (E)
      {
        return null;
      }

      UAD F = new UAD();
      F.Parent = D;
      F.Index = (uint)(A.RowIndex == null ? 0 : (A.RowIndex.HasValue ? A.RowIndex.Value : 0));
      F.HasCustomFormat = A.CustomFormat == null ? false : (A.CustomFormat.HasValue ? A.CustomFormat.Value : false);
      F.StyleIndex = (uint)(A.StyleIndex == null ? 0 : (A.StyleIndex.HasValue ? A.StyleIndex.Value : 0));

      F.Height = D.Settings.DefaultRowHeight;

      if (A.Height != null)
      {
        if (A.Height.HasValue)
        {
          // The stored height is converted with the XAD.B factor; rows with no height keep the
          // worksheet default.
          F.Height = A.Height.Value * XAD.B;
        }
      }

      OIE G = C.SvgDocument;

      if (D.Settings.RightToLeft)
      {
        // Right to left, layout starts at the right side of the sheet, less D.V.
        G.TN.N.X = D.S.Width - D.V;
      }

      double H = G.TN.N.X;
      Cell I = null;
      uint J = 0;

      // Finds the first real cell at or after BeginColumn; if none exists J stays 0 and every
      // column gets an empty cell.
      foreach (Cell K in A.Elements<Cell>())
      {
        NTC L = new NTC(K.CellReference.Value);

        if (L.G >= C.BeginColumn)
        {
          I = K;
          J = L.G;
          break;
        }
      }

      for (uint i = C.BeginColumn; i <= C.EndColumn; i++)
      {
        // Column numbers come from cell references and start at 1, so J = 0 never matches and
        // means "no cell left".
        if (i == J)
        {
          NRC M = NRC.IG(I, F, C, D, D.Parent, C.L);

          if (M != null)
          {
            F.Cells.Add(M);
          }

          // Moves to the next Cell sibling; cells must be in column order, or columns the walk has
          // already passed are skipped.
          I = I.NextSibling<Cell>();
          J = 0;

          if (I != null)
          {
            J = new NTC(I.CellReference.Value).G;
          }
        }
        else
        {
          NRC N = NRC.IG(i, F, D, D.Parent, C.L);

          if (N != null)
          {
            F.Cells.Add(N);
          }
        }
      }

      G.TN.N.X = H;
      G.TN.N.Y += F.Height;

      return F;
    }

    /// <summary>
    /// Peforms text align (like in MS Excel, where texts automatically shift
    /// to empty near cells).
    /// </summary>
    internal void H()
    {
      for (int i = 0; i < Cells.Count; i++)
      {
        NRC A = Cells[i];

        // Only cells flagged by FG take part; text spreads outward until it reaches a cell flagged
        // BG.
        if (A.FG)
        {
          OTD C = A.UD;
          GWC D = A.Content;
          TextAlignment E = TextAlignment.Left;

          bool F = A.Content.Style.V(GWC.QC, ref E);

          if (E == TextAlignment.Right || E == TextAlignment.Center)
          {
            // For right or centre alignment the text grows leftward, taking whole neighbouring
            // cells until it reaches the left edge of the text rectangle C.
            for (int j = i - 1; j >= 0; j--)
            {
              NRC K = Cells[j];

              if (K.BG)
              {
                break;
              }

              D.BoundingBox.F = K.BoundingBox.F;
              D.BoundingBox.H += K.BoundingBox.H;
              K.Border.Right.S = true;
              // The shared edge on both sides is marked with S so the border between merged cells
              // is treated differently.
              Cells[j + 1].Border.Left.S = true;

              // A cell already claimed on the left keeps its first owner; the rightward pass below
              // always overwrites.
              if (K.MasterCell == null)
              {
                K.MasterCell = A;
              }

              if (D.BoundingBox.F <= C.F)
              {
                break;
              }
            }
          }

          if (E == TextAlignment.Left || E == TextAlignment.Center)
          {
            for (int j = i + 1; j < Cells.Count; j++)
            {
              NRC K = Cells[j];
              // i is moved forward so the outer loop resumes after the cells just absorbed and
              // does not rescan them.
              i = j - 1;

              if (K.BG)
              {
                break;
              }

              D.BoundingBox.H += K.BoundingBox.H;
              K.Border.Left.S = true;
              Cells[j - 1].Border.Right.S = true;

              K.MasterCell = A;

              // Stops once the right edge of the content reaches the right edge of the text, e.g.
              // F=0, H=40 covers a text ending at 35.
              if (D.BoundingBox.F + D.BoundingBox.H >= C.F + C.H)
              {
                break;
              }
            }
          }
        }
      }
    }
  }
} // A namespace
