using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Windows;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Wordprocessing;
using ImageGear.Core;
using W = ImageGear.Formats.Office.Wordprocessing;

namespace ImageGear.Formats.Office.Wordprocessing
{
  /// <summary>
  /// Table row.
  /// </summary>
  class LYC : DQC
  {
    private const String ElementName = "tr";

    private RuledValue height;
    private List<KWC> cells;
    private TableView parent;
    private RowFlags flags;

    /// <summary>
    /// Creates a table row bound to the given element.
    /// </summary>
    /// <param name="element">Bound element.</param>
    private LYC(JSD element) : base(element)
    {
      Height = new RuledValue();
      Cells = new List<KWC>();
      Parent = null;
      Flags = RowFlags.A;
    }// End of constructor.

    /// <summary>
    /// Height Dependency Property.
    /// </summary>
    public static readonly DependencyProperty HD = DependencyProperty.Register(WLD.B(23487), typeof(RuledValue), typeof(LYC), new PropertyMetadata(new RuledValue()));

    /// <summary>
    /// Table row height.
    /// </summary>
    public RuledValue Height
    {
      get
      {
        return height;
      }// End of get accessor.

      private set
      {
        height = value;
      }// End of set accessor.
    }// End of Height property.

    /// <summary>
    /// Cells in the table row.
    /// </summary>
    public List<KWC> Cells
    {
      get
      {
        return cells;
      }// End of get accessor.

      private set
      {
        cells = value;
      }// End of set accessor.
    }// End of Cells property.

    /// <summary>
    /// Owner.
    /// </summary>
    public TableView Parent
    {
      get
      {
        return parent;
      }// End of get accessor.

      private set
      {
        parent = value;
      }// End of set accessor.
    }// End of Parent property.

    /// <summary>
    /// Character flags of this row.
    /// </summary>
    public RowFlags Flags
    {
      get
      {
        return flags;
      }// End of get accessor.

      set
      {
        flags = value;
      }// End of set accessor.
    }// End of Flags property.

    /// <summary>
    /// Calculates the bottom of the tallest cell (NOT including multi-row restart cells)
    /// in the row while keeping within the heigth of the row.
    /// </summary>
    public Double SI
    {
      get
      {
        // Without flag D the row's own bottom is used. Otherwise restart cells are skipped,
        // because their content extends into later rows.
        if ((Flags & RowFlags.D) == 0)
        {
          return OE;
        }// End of if clause.

        Double height = -1;
        foreach (KWC cell in Cells)
        {
          switch (cell.QI)
          {
            case W.IGTableCellVerticalMergeType.Restart:
              continue;
          }// End of switch clause.

          RZC boundingBox = cell.CE;
          Double bottom = boundingBox.Y + boundingBox.Height;

          if (bottom > height)
          {
            height = bottom;
          }// End of if clause.
        }// End of loop.

        // If every cell is a restart, or the row has no cells, it falls back to the row's bottom.
        // The result never exceeds that bottom.
        if (height == -1)
        {
          return OE;
        }// End of if clause.

        return Math.Min(height, OE);
      }// End of get accessor.
    }// End of SI property.

    /// <summary>
    /// Row style.
    /// </summary>
    public override DGD Style
    {
      set
      {
        base.Style = value;
        if (Style == null)
        {
          return;
        }// End of if clause.

        RuledValue r = null;
        // The height is replaced only when the new style actually sets HD. A style without it
        // leaves the previous height in place.
        if (Style.Y(HD, ref r))
        {
          Height = r;
        }// End of if clause.
      }// End of set accessor.
    }// End of Style property.

    /// <summary>
    /// True if the row is empty (has no cells).
    /// </summary>
    public override Boolean PE { get { return Cells.Count == 0; } }

    /// <summary>
    /// Creates a table row given an XML element.
    /// </summary>
    /// <param name="element">XML element that describes the table row.</param>
    /// <param name="table">Value passed on to each cell.</param>
    /// <param name="previous">Previous row.</param>
    /// <param name="parent">Owning table.</param>
    /// <param name="tableStyle">Table style.</param>
    /// <param name="tableLook">Table look.</param>
    /// <param name="documentDefaults">Document defaults.</param>
    public static LYC UG(TableRow element, Double table, LYC previous, TableView parent, DGD tableStyle, LKD tableLook, WordCore documentDefaults)
    {
      DGD rowStyle = tableStyle.S();
      OIE document = parent.BindingElement.SP;
      LYC ret = new LYC(document.CreateElement(String.Empty, WLD.B(3127), WLD.B(1738)) as JSD);

      // The name suffix is the owning table's row count. GI below registers the row first, so each
      // row gets the next index in order.
      ret.OF = WLD.B(23482) + Convert.ToString(parent.Rows.Count, CultureInfo.InvariantCulture);
      ret.Parent = parent;
      if (previous != null)
      {
        ret.Previous = previous;
        previous.Next = ret;
      }// End of if clause.

      ret.BoundingBox.X = document.TN.N.X;
      ret.BoundingBox.Y = document.TN.N.Y;
      KWC prevCell = null;

      Int32 cellIndex = 0;
      Boolean firstCell = false;
      Double cellMaxHeight = 0;
      // The row is added to the table before any cell is built, because the cells receive the
      // table as their parent.
      parent.GI(ret);
      foreach (OpenXmlElement rowElement in element.Elements())
      {
        TableRowProperties currentRow = rowElement as TableRowProperties;
        if (currentRow != null)
        {
          rowStyle = DGD.Q(rowStyle, AI(currentRow, tableStyle, tableLook, documentDefaults), documentDefaults);
        }// End of if clause.

        else
        {
          TablePropertyExceptions exceptionTableLook = rowElement as TablePropertyExceptions;
          if (exceptionTableLook != null)
          {
            UInt16 exceptionFlags = 0;
            // A non-zero table-look value in the exceptions replaces the look for all the cells
            // that follow in this row.
            rowStyle = DGD.Q(rowStyle, AI(exceptionTableLook, out exceptionFlags, documentDefaults), documentDefaults);
            if (exceptionFlags != 0)
            {
              tableLook = new LKD(exceptionFlags);
            }// End of if clause.
          }// End of if clause.

          else
          {
            TableCell cell = rowElement as TableCell;
            if (cell != null)
            {
              if (!firstCell)
              {
                // The style collected from row properties and exceptions is applied once, at the
                // first cell. Properties that appear after the first cell do not reach it.
                ret.Style = rowStyle;
                firstCell = true;
              }// End of if clause.

              prevCell = KWC.UG(cellIndex++, cell, table, prevCell, parent, ret, tableStyle, tableLook, documentDefaults);
              // Building a cell moves the document cursor. Resetting it to the row top puts every
              // cell on the same baseline.
              document.TN.N.Y = ret.BoundingBox.Y;
              ret.BoundingBox.Width += prevCell.BoundingBox.Width;
              ret.TextFlags |= prevCell.TextFlags;
              // Only non-merged cells set the row height. Taller vertically merged cells feed
              // cellMaxHeight, which is used only if no plain cell gave a height.
              if (prevCell.QI == W.IGTableCellVerticalMergeType.None)
              {
                if (prevCell.BoundingBox.Height > ret.BoundingBox.Height)
                {
                  ret.BoundingBox.Height = prevCell.BoundingBox.Height;
                  continue;
                }// End of if clause.
              }// End of if clause.

              if (prevCell.BoundingBox.Height > cellMaxHeight)
              {
                cellMaxHeight = prevCell.BoundingBox.Height;
              }// End of if clause.
            }// End of if clause.
            else
            {
              SdtCell cntCell = rowElement as SdtCell;
              if (cntCell != null)
              {
                if (!firstCell)
                {
                  ret.Style = rowStyle;
                  firstCell = true;
                }// End of if clause.

                prevCell = SdtCellReader.ReadCell(cellIndex++, cntCell, table, prevCell, parent, ret, tableStyle, tableLook, documentDefaults);
                // The content-control cell builder can return null. Such elements are skipped but
                // still use up a cell index.
                if (prevCell != null)
                {
                  document.TN.N.Y = ret.BoundingBox.Y;
                  ret.BoundingBox.Width += prevCell.BoundingBox.Width;
                  ret.TextFlags |= prevCell.TextFlags;
                  if (prevCell.QI == W.IGTableCellVerticalMergeType.None)
                  {
                    if (prevCell.BoundingBox.Height > ret.BoundingBox.Height)
                    {
                      ret.BoundingBox.Height = prevCell.BoundingBox.Height;
                      continue;
                    }// End of if clause.
                  }// End of if clause.

                  if (prevCell.BoundingBox.Height > cellMaxHeight)
                  {
                    cellMaxHeight = prevCell.BoundingBox.Height;
                  }// End of if clause.
                }// End of if clause.
              }// End of if clause.
            }// End of else
          }// End of else
        }// End of else
      }// End of loop.

      if (ret.BoundingBox.Height == 0)
      {
        // A row that has only merged cells, or none, takes the tallest merged cell as both its box
        // height and its height value. With no cells this is zero.
        ret.BoundingBox.Height = ret.Height.Value = cellMaxHeight;
      }// End of if clause.

      // The cursor is left at the row bottom so the next row starts below this one.
      document.TN.N.Y = ret.BoundingBox.Y + ret.BoundingBox.Height;

      ret.Flags &= ~RowFlags.A;
      ret.Flags &= ~RowFlags.B;

      return ret;
    }// End of UG method

    public static DGD AI(TableStyleConditionalFormattingTableRowProperties element)
    {
      DGD ret = new DGD(element);
      foreach (OpenXmlElement elem in element.Elements())
      {
        TableCellSpacing cellSpacing = elem as TableCellSpacing;
        if (cellSpacing != null)
        {
          TableView.BI(ret, cellSpacing);
        }// End of if clause.
      }// End of loop.

      return ret;
    }// End of AI method

    /// <summary>
    /// Builds a style instance from the row properties.
    /// </summary>
    /// <param name="element">XML element that has the style properties.</param>
    /// <param name="tableStyle">Table style.</param>
    /// <param name="tableLook">Table look.</param>
    /// <param name="defaults">Document defaults.</param>
    /// <returns>Composite style instance.</returns>
    public static DGD AI(TableRowProperties element, DGD tableStyle, LKD tableLook, WordCore defaults)
    {
      DGD ret = new DGD(element);

      ret.OpenXmlStyleType = StyleValues.Table;
      foreach (OpenXmlElement elem in element.Elements())
      {
        ConditionalFormatStyle conditionalFormatStyle = elem as ConditionalFormatStyle;
        if (conditionalFormatStyle != null)
        {
          // Conditional formatting is resolved against the table style's id, or against no id if
          // there is no table style.
          DGD conditionalStyle = TableView.AI(conditionalFormatStyle, tableStyle != null ? tableStyle.Id : null, tableLook, (PRC)null, defaults);
          if (conditionalStyle != null)
          {
            ret = DGD.Q(ret, conditionalStyle, defaults);
          }
          continue;
        }// End of if clause.
        TableRowHeight height = elem as TableRowHeight;
        if (height != null)
        {
          ParseRowHeight(ret, height);
          continue;
        }// End of if clause.

        TableCellSpacing cellSpacing = elem as TableCellSpacing;
        if (cellSpacing != null)
        {
          TableView.BI(ret, cellSpacing);
          continue;
        }// End of if clause.
      }// End of loop.

      return ret;
    }// End of AI method

    /// <summary>
    /// Builds a style instance from the table property exceptions.
    /// </summary>
    /// <param name="element">XML element that has the style properties.</param>
    /// <param name="exceptionFlags">Table look flags.</param>
    /// <param name="defaults">Document defaults.</param>
    /// <returns>Composite style instance.</returns>
    public static DGD AI(TablePropertyExceptions element, out UInt16 exceptionFlags, WordCore defaults)
    {
      DGD ret = new DGD(element);

      ret.OpenXmlStyleType = StyleValues.Table;
      FlowDirection flowDirection = defaults.Defaults.FlowDirection;
      exceptionFlags = 0;

      if (element.Shading != null)
      {
        ret.GB<LXC>(element.Shading, defaults);
      }// End of if clause.

      if (element.TableBorders != null)
      {
        ret.IB(element.TableBorders, flowDirection, defaults);
      }// End of if clause.

      if (element.TableCellMarginDefault != null)
      {
        TableView.CI(ret, element.TableCellMarginDefault, flowDirection);
      }// End of if clause.

      if (element.TableCellSpacing != null)
      {
        TableView.BI(ret, element.TableCellSpacing);
      }// End of if clause.

      if (element.TableIndentation != null)
      {
        TableView.EI(ret, element.TableIndentation, flowDirection);
      }// End of if clause.

      if (element.TableJustification != null)
      {
        TableView.DI(ret, element.TableJustification);
      }// End of if clause.

      if (element.TableLook != null)
      {
        exceptionFlags = TableView.FI(element.TableLook);
      }// End of if clause.

      return ret;
    }// End of AI method

    public override CQC GE(OIE targetDocument)
    {
      LYC ret = new LYC(targetDocument.CreateElement(String.Empty, WLD.B(3127), WLD.B(1738)) as JSD);
      KWC previous = null;
      foreach (KWC cell in Cells)
      {
        KWC clone = cell.GE(targetDocument) as KWC;
        if (clone != null)
        {
          // Cells are relinked to the new row in their original order before they are added. Cells
          // that fail to clone are dropped, and the chain simply skips them.
          clone.ZI(previous, ret);

          ret.GI(clone);
          previous = clone;
        }// End of if clause.
      }// End of loop.

      if (Style != null)
      {
        ret.Style = Style.S();
      }// End of if clause.

      ret.OF = OF;
      ret.Flags = Flags;

      ret.Height.Rule = Height.Rule;
      ret.Height.Value = Height.Value;

      ret.BoundingBox.X = BoundingBox.X;
      ret.BoundingBox.Y = BoundingBox.Y;
      ret.BoundingBox.Width = BoundingBox.Width;
      ret.BoundingBox.Height = BoundingBox.Height;

      return ret;
    }// End of GE method

    public override void LE(Double deltaX, Double deltaY)
    {
      base.LE(deltaX, deltaY);

      foreach (KWC cell in Cells)
      {
        cell.LE(deltaX, deltaY);
      }// End of loop.
    }// End of LE method

    [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Impossible to reduce the complexity, this code is easy to understand.")]
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Impossible to reduce the number of types to which it is coupled.")]
    [SuppressMessage("Microsoft.Maintainability", "CA1505:AvoidUnmaintainableCode", Justification = "This is easily mainatainable.")]
    public override Boolean RE(DQC previousRow1, Double bottomMostElement, out Double deltaY)
    {
      deltaY = 0;
      LYC previousRow = previousRow1 as LYC;
      if (previousRow == null)
      {
        return false;
      }// End of if clause.

      // Pieces can only be joined when both rows have the same cell count and the same top-left
      // corner. The loop below indexes both Cells lists in parallel and relies on that.
      if (Cells.Count != previousRow.Cells.Count || (BoundingBox.X != previousRow.BoundingBox.X || BoundingBox.Y != previousRow.BoundingBox.Y))
      {
        return false;
      }// End of if clause.

      Int32 tallestCellIndex = -1;
      Int32 prevTallestCellIndex = -1;
      Int32 emptyContinues = 0;
      Int32 prevEmptyContinues = 0;

      Int32 mergesChecked = 0;
      Int32 nothingPairs = 0;

      Double[] cellDeltas = new Double[Cells.Count];

      Double bottom;
      Double tallestTop = OE;
      Double tallestBottom = Double.NegativeInfinity;
      Double prevTallestBottom = Double.NegativeInfinity;
      KWC cell;
      KWC prevCell;

      for (Int32 index = 0; index < Cells.Count; index++)
      {
        cell = Cells[index];
        prevCell = previousRow.Cells[index];

        Boolean isEmpty = cell.PE;
        if (isEmpty)
        {
          if (cell.QI == W.IGTableCellVerticalMergeType.Continue)
          {
            // An empty vertical-merge continuation whose bottom lies below the tallest top so far
            // counts as an empty continue on both sides. It is not merged, so its cellDeltas slot
            // stays zero.
            if (cell.OE > tallestTop)
            { // From a previous column's row insert.
              emptyContinues++;
              prevEmptyContinues++;
              continue;
            }// End of if clause.
          }// End of if clause.
        }// End of if clause.

        // cellDeltas[index] receives the cell's own vertical shift. Only the entry for the
        // previous row's tallest cell is returned later as deltaY.
        if (cell.RE(prevCell, bottomMostElement, out cellDeltas[index]))
        {
          mergesChecked++;
          if (cell.NG(OWC.E))
          {
            emptyContinues++;
          }// End of if clause.
          if (!cell.PE)
          {
            RZC bbox = cell.CE;
            bottom = bbox.Y + bbox.Height;
            if (bottom > tallestBottom)
            {
              tallestBottom = bottom;
              tallestCellIndex = index;
            }// End of if clause.
          }// End of if clause.
          else
          {// Empty cell but not a continue
            if (!isEmpty)
            {
              if (!cell.NG(OWC.E))
              {
                nothingPairs++;
              }// End of if clause.
            }// End of if clause.
          }// End of else

          if (!prevCell.PE)
          {
            RZC bbox = prevCell.CE;
            bottom = bbox.Y + bbox.Height;
            if (bottom > prevTallestBottom)
            {
              prevTallestBottom = bottom;
              prevTallestCellIndex = index;
            }// End of if clause.
          }// End of if clause.
        }// End of if clause.
        else
        {// No marging of text content
          if (cell.PE)
          {
            emptyContinues++;
          }// End of if clause.
          if (cell.NG(OWC.F))
          {
            TextFlags |= OWC.F;
          }// End of if clause.
          if (prevCell.NG(OWC.E))
          {
            prevEmptyContinues++;
          }// End of if clause.
        }// End of else
      }// End of loop.

      // This branch runs when every cell is an empty continuation, or when every cell merged and
      // each is either an empty continuation or empty on both sides. The row then holds nothing of
      // its own to lay out.
      if ((emptyContinues == Cells.Count) || (mergesChecked == Cells.Count && (emptyContinues + nothingPairs == Cells.Count)))
      {
        if (emptyContinues == Cells.Count)
        {
          if (mergesChecked == 0)
          {
            OTD mainDoc = BindingElement.SP.TN.O;
            if (NG(OWC.F) || (BoundingBox.Y == mainDoc.G && BoundingBox.Height > mainDoc.I))
            {
              previousRow.TextFlags |= OWC.E;

              LYC next = previousRow.Next as LYC;
              if (next != null)
              {
                if (!next.PE)
                {
                  next.Cells[0].EJ();
                }// End of if clause.
              }// End of if clause.

              return true;
            }// End of if clause.
          }// End of if clause.
        }// End of if clause.

        else
        {
          // A single-cell row whose previous piece has content counts as joined without flagging
          // this row.
          if (Cells.Count == 1 && prevTallestCellIndex != -1)
          {
            return true;
          }// End of if clause.
        }// End of if clause.

        if (prevEmptyContinues != 0)
        {
          Boolean tempThing = previousRow.SE(OWC.E);
        }// End of if clause.

        TextFlags |= OWC.E;
        if (previousRow.Next == null && (previousRow.Flags & RowFlags.D) != 0)
        {
          if (prevTallestCellIndex != -1)
          {
            prevCell = previousRow.Cells[prevTallestCellIndex];
            // This sets the previous row's height to the height of its tallest cell. It is written
            // as a delta so it matches the adjustment made further down.
            previousRow.BoundingBox.Height = previousRow.BoundingBox.Height + (prevCell.BoundingBox.Height - previousRow.BoundingBox.Height);
            prevCell.CJ(prevCell.OE, null);
          }// End of if clause.
        }// End of if clause.

        return true;
      }// End of if clause.

      if (tallestCellIndex != -1)
      {
        if (prevEmptyContinues != 0)
        {
          Boolean ret = previousRow.SE(OWC.E);
        }// End of if clause.
        cell = Cells[tallestCellIndex];

        // The row takes the height of its tallest merged cell. The delta can be negative and
        // shrink the row.
        Double deltaHeight = cell.BoundingBox.Height - BoundingBox.Height;
        BoundingBox.Height += deltaHeight;

        Double newTop = cell.OE;
        // The tallest cell's bottom is pulled back to tallestBottom only when it lies past the
        // page limit or past the content. The bottom margin is added only if the result still
        // stays within bottomMostElement.
        if (newTop > bottomMostElement || newTop > tallestBottom || OE < tallestBottom)
        {
          if (tallestBottom <= bottomMostElement)
          {
            newTop = tallestBottom;
            if (cell.Margin != null)
            {
              if (cell.Margin.Bottom != null)
              {
                if (newTop + cell.Margin.Bottom.Value <= bottomMostElement)
                {
                  newTop += cell.Margin.Bottom.Value;
                }// End of if clause.
              }// End of if clause.
            }// End of if clause.
            BoundingBox.Height = newTop - cell.BoundingBox.Y;
            deltaHeight = BoundingBox.Height - cell.BoundingBox.Height;

            cell.DJ();
            cell.XI(0, 0, 0, deltaHeight);
          }// End of if clause.
        }// End of if clause.

        // When the height rule is not RowHeightRule.Auto, the bottom is pushed down to the lowest SI of the
        // non-continuation cells. It never goes past bottomMostElement, and the extra distance
        // builds up in deltaY.
        if (Height.Rule != RowHeightRule.Auto && newTop < bottomMostElement)
        {
          foreach (KWC otherCell in Cells)
          {
            switch (otherCell.QI)
            {
              case W.IGTableCellVerticalMergeType.Continue:
                continue;
            }// End of switch clause.

            deltaHeight = otherCell.SI;
            if (deltaHeight > newTop && deltaHeight < bottomMostElement)
            {
              deltaY = deltaY + (deltaHeight - newTop);
              newTop = deltaHeight;
            }// End of if clause.
          }// End of loop.

          if (deltaY != 0)
          {
            cell.DJ();
            cell.XI(0, 0, 0, deltaY);
            BoundingBox.Height = cell.BoundingBox.Height;
          }// End of if clause.
        }// End of if clause.

        cell.CJ(newTop, W.IGTableCellVerticalMergeType.None);
        if (prevTallestCellIndex == -1)
        {
          // If no previous cell merged with content, the scan falls back to every previous cell.
          // If all of them are still below negative infinity, it falls back to the index of this
          // row's tallest cell. This keeps prevTallestCellIndex a valid index at the lookup below.
          for (Int32 index = 0; index < previousRow.Cells.Count; index++)
          {
            prevCell = previousRow.Cells[index];
            RZC bbox = prevCell.CE;
            bottom = bbox.Y + bbox.Height;
            if (bottom > prevTallestBottom)
            {
              prevTallestBottom = bottom;
              prevTallestCellIndex = index;
            }// End of if clause.
          }// End of loop.
          if (prevTallestCellIndex == -1)
          {
            prevTallestCellIndex = tallestCellIndex;
          }// End of if clause.
        }// End of if clause.
        prevCell = previousRow.Cells[prevTallestCellIndex];
        deltaHeight = prevCell.BoundingBox.Height - previousRow.BoundingBox.Height;
        previousRow.BoundingBox.Height = previousRow.BoundingBox.Height + deltaHeight;

        prevCell.EJ();
        prevCell.CJ(prevCell.OE, W.IGTableCellVerticalMergeType.None);

        // Rows after the previous piece move down by the same amount its height grew, so the
        // layout below stays consecutive.
        for (LYC previousLast = previousRow.Next as LYC; previousLast != null; previousLast = previousLast.Next as LYC)
        {
          previousLast.LE(0, deltaHeight);
        }// End of loop.

        deltaY = cellDeltas[prevTallestCellIndex];
        return true;
      }// End of if clause.

      if (prevEmptyContinues != 0)
      {
        // Every previous cell was an empty continuation. The previous row either ends the piece,
        // under the same page test as above, or each of its continuation cells is restarted with
        // this row's bottom border.
        if (prevEmptyContinues == previousRow.Cells.Count)
        {
          OTD doc = BindingElement.SP.TN.O;
          if (NG(OWC.F) || (BoundingBox.Y == doc.G && BoundingBox.Height > doc.I))
          {
            previousRow.TextFlags |= OWC.E;

            LYC next = previousRow.Next as LYC;
            if (next != null && !next.PE)
            {
              next.Cells[0].EJ();
            }// End of if clause.
            return true;
          }// End of if clause.

          for (Int32 index = 0; index < Cells.Count; index++)
          {
            cell = Cells[index].UI;
            if (cell != null)
            {
              prevCell = previousRow.Cells[index];

              DID borders = cell.Border;
              AFD borderExceptions = cell.TableBorderException ?? cell.Parent.Parent.Border;

              // A bottom border set on the cell wins over the table-level inside-horizontal
              // border. The exceptions come from the cell first and otherwise from the owning
              // table's border.
              PKD border = borders != null && !PKD.P(borders.Bottom) ? borders.Bottom : borderExceptions != null ? borderExceptions.InsideH : null;
              Double newHeight = prevCell.AJ(W.IGBorderEdgeType.Top, border);
              if (prevCell.QI == W.IGTableCellVerticalMergeType.Continue)
              {
                prevCell.BJ(W.IGTableCellVerticalMergeType.Restart, borders, borderExceptions);
              }// End of if clause.
            }// End of if clause.
          }// End of loop.
          TextFlags |= OWC.E;

          return true;
        }// End of if clause.

        Boolean temp = previousRow.SE(OWC.E);
      }// End of if clause.

      if (prevTallestCellIndex != -1)
      {
        Double smallestTop = Double.PositiveInfinity;
        // Despite the variable name, this picks the cell with the smallest bottom. That cell then
        // sets the row's bottom.
        for (Int32 index = 0; index < Cells.Count; index++)
        {
          cell = Cells[index];
          Double top = cell.OE;
          if (top < smallestTop)
          {
            smallestTop = top;
            tallestCellIndex = index;
          }// End of if clause.
        }// End of loop.

        if (tallestCellIndex != -1)
        {
          cell = Cells[tallestCellIndex];
          Double deltaHeight = cell.BoundingBox.Height - BoundingBox.Height;
          BoundingBox.Height += deltaHeight;

          Double newTop = cell.OE;
          if (newTop > bottomMostElement && smallestTop <= bottomMostElement)
          {
            newTop = smallestTop;
            if (cell.Margin != null)
            {
              if (cell.Margin.Bottom != null)
              {
                if (newTop + cell.Margin.Bottom.Value <= bottomMostElement)
                {
                  newTop += cell.Margin.Bottom.Value;
                }// End of if clause.
              }// End of if clause.
            }// End of if clause.
            // Both the row and the chosen cell are trimmed to end at the clipped bottom.
            BoundingBox.Height = cell.BoundingBox.Height = newTop - cell.BoundingBox.Y;
          }

          cell.CJ(newTop, W.IGTableCellVerticalMergeType.None);
          return true;
        }// End of if clause.
      }// End of if clause.

      return false;
    }// End of RE method

    public override Boolean SE(OWC flag)
    {
      foreach (KWC cell in Cells)
      {
        if (cell.NG(flag))
        {
          Boolean ret = cell.SE(flag);
        }// End of if clause.
      }// End of loop.

      return true;
    }// End of SE method

    public override Boolean SE(Double value, out Double deltaHeight)
    {
      deltaHeight = 0;
      Double oldHeight = OE;
      // A row that is too tall is clipped to the limit before its cells are, so the cells are
      // measured against the clipped height.
      if (oldHeight > value)
      {
        BoundingBox.Height -= oldHeight - value;
        oldHeight = value;
      }// End of if clause.

      Double delta = 0;
      foreach (KWC cell in Cells)
      {
        Boolean changed = cell.SE(oldHeight, out delta);
        if (delta > deltaHeight)
        {
          deltaHeight = delta;
        }// End of if clause.
      }// End of loop.

      // Exact-height rows never grow. Other rows grow to the limit only if some cell reported a
      // change, and the new height is added to every cell except continuations.
      if (Height.Rule != RowHeightRule.Exact && deltaHeight != 0)
      {
        if (oldHeight < value)
        {
          delta = value - oldHeight;
          BoundingBox.Height += delta;
          foreach (KWC cell in Cells)
          {
            switch (cell.QI)
            {
              case W.IGTableCellVerticalMergeType.Continue:
                continue;
            }// End of switch clause.

            cell.DJ();
            cell.XI(0, 0, 0, delta);
          }// End of loop.
        }// End of if clause.
      }// End of if clause.

      return false;
    }// End of SE method

    public void GI(KWC cell)
    {
      Cells.Add(cell);
      // The cell's element is added to the row element as well, so the element tree matches Cells.
      BindingElement.AppendChild(cell.BindingElement);
    }// End of GI method

    public KWC FK(Int32 cellStart)
    {
      Int32 realCurrent = 0;
      foreach (KWC cell in Cells)
      {
        if (realCurrent == cellStart)
        {
          return cell;
        }// End of if clause.

        // RI is the number of grid columns a cell spans. A start index that falls inside a span
        // returns the spanning cell, while an index exactly at a cell's start returns that cell.
        // An index past all the cells returns null.
        realCurrent += cell.RI;
        if (realCurrent > cellStart)
        {
          realCurrent -= cell.RI;
          return realCurrent < cellStart ? cell : null;
        }// End of if clause.
      }// End of loop.

      return null;
    }// End of FK method

    public void ZI(LYC previous, TableView parent)
    {
      Parent = parent;
      Previous = previous;
      if (previous != null)
      {
        previous.Next = this;
      }// End of if clause.
    }// End of ZI method

    /// <summary>
    /// Parses the table row height
    /// </summary>
    /// <param name="style">Merged style instance.</param>
    /// <param name="rowHeight">XML element that describes the table row height.</param>
    private static void ParseRowHeight(DGD style, DocumentFormat.OpenXml.Wordprocessing.TableRowHeight rowHeight)
    {
      if (rowHeight.Val != null)
      {
        // A zero height adds no setter, so the row keeps the RuledValue default from the HD metadata. Val
        // is unsigned, so this test only excludes zero.
        if (rowHeight.Val.Value > 0)
        {
          // Row heights are read in twentieths of a point; dividing by 20 gives points, and JDD.B
          // scales points to display units. For example, Val 360 gives 18 points before scaling.
          RuledValue h = new RuledValue(rowHeight.Val.Value / 20.0 * JDD.B);
          // Only AtLeast and Exact change the rule. Auto, or a missing type, keeps the rule that
          // RuledValue sets by default.
          if (rowHeight.HeightType != null && rowHeight.HeightType.HasValue == true)
          {
            switch (rowHeight.HeightType.Value)
            {
              case DocumentFormat.OpenXml.Wordprocessing.HeightRuleValues.AtLeast:
                h.Rule = RowHeightRule.AtLeast;
                break;

              case DocumentFormat.OpenXml.Wordprocessing.HeightRuleValues.Exact:
                h.Rule = RowHeightRule.Exact;
                break;
            }// End of switch clause.
          }// End of if clause.
          style.Setters.Add(BHD.F(HD, h));
        }// End of if clause.
      }// End of if clause.
    }// End of ParseRowHeight method
  }// End of LYC class
}// End of namespace
