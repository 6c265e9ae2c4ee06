using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Windows;
using System.Xml;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Wordprocessing;
using ImageGear.Formats.Office.Wordprocessing;

namespace A
{
   // This class represents a single cell in a table.
   internal class KWC : DQC, JWC
   {
      // This is the name of the XML element that represents a table cell in the WordProcessingML tree.
      private const string ElementName = "tc";
      // This is the border assigned to the cell.  This variable will be null unless we specifically have assigned a border to this particular cell.
      private DID assignedBorder;
      // This is the table border exception associated with this cell.  This variable will be null unless we specifically have assigned a table border exception to this particular cell.
      private AFD assignedTableBorderException;
      // This is the margin assigned to the cell.  This is used internally to force the text for a cell to be placed within the border.  This variable will be null unless we specifically have assigned a margin to this particular cell.
      private ZED assignedMargin;
      private List<DQC> contentList;
      // This is the parent table row for this table cell.
      private LYC parentRow;
      private CellFlags cellFlags;
      private List<CQC> ownContentList;

      // This constructor is used to create a table cell out of nothing.
      // A is the XmlElement that backs the table cell that is being created.
      private KWC(JSD A)
      : base(A)
      {
         // A new cell starts with no parent, no flags and empty lists. UG then fills it in.
         this.Content = new List<DQC>();
         this.Parent = null;
         this.Flags = CellFlags.A;
         this.OwnContent = new List<CQC>();
      }

      // This is the dependency property used internally to hold the border assigned to the cell.
      public static readonly DependencyProperty VB = DependencyProperty.Register(WLD.B(8405), typeof(DID), typeof(KWC), new PropertyMetadata(null));
      // This is the dependency property used internally to force the text for a cell to be placed within the border.
      public static readonly DependencyProperty GC = DependencyProperty.Register(WLD.B(20727), typeof(ZED), typeof(KWC), new PropertyMetadata(null));
      // This is the dependency property used to hold the assigned value to specify how the text is to be aligned within the cell vertically.
      public static readonly DependencyProperty HC = DependencyProperty.Register(WLD.B(19452), typeof(TableVerticalAlignmentValues), typeof(KWC), new PropertyMetadata(TableVerticalAlignmentValues.Top));
      // This is the dependency property used to hold the assigned value to specify how this cell is merged (i.e., which cell, if any, this cell should be lumped in with).
      public static readonly DependencyProperty IC = DependencyProperty.Register(WLD.B(20748), typeof(IGTableCellVerticalMergeType), typeof(KWC), new PropertyMetadata(IGTableCellVerticalMergeType.None));
      // This is the dependency property used to hold the assigned value to specify how wide this cell is compared to the number of normal width cells it should be.  Normally, this value would be one, but, we also allow special cases where this is greater than one to state that this cell is wider than a normal cell by this factor.
      public static readonly DependencyProperty JC = DependencyProperty.Register(WLD.B(20783), typeof(int), typeof(KWC), new PropertyMetadata(1));
      // This is the dependency property used to hold the assigned value to specify how this cell should be laid out horizontally.  This property is technically ignored if the grid column size is present and the IgnoreCellWidth flag on the grid column size is true.
      public static readonly DependencyProperty BC = DependencyProperty.Register(WLD.B(20804), typeof(TableCellWidth), typeof(KWC), new PropertyMetadata(null));

      // This property gets and sets the border assigned to the cell.  This variable will be null unless we specifically have assigned a border to this particular cell.
      public DID Border
      {
         get
         {
            return this.assignedBorder;
         }

         private set
         {
            this.assignedBorder = value;
         }
      }

      // This property gets and sets the table border exception associated with this cell.  This variable will be null unless we specifically have assigned a table border exception to this particular cell.
      public AFD TableBorderException
      {
         get
         {
            return this.assignedTableBorderException;
         }

         private set
         {
            this.assignedTableBorderException = value;
         }
      }

      // This property gets and sets the margin assigned to the cell.  This is used internally to force the text for a cell to be placed within the border.  This variable will be null unless we specifically have assigned a margin to this particular cell.
      public ZED Margin
      {
         get
         {
            return this.assignedMargin;
         }

         private set
         {
            this.assignedMargin = value;
         }
      }

      // This property gets and sets the assigned value to specify how the text is to be aligned within the cell vertically.
      public TableVerticalAlignmentValues PI
      {
         get
         {
            return (TableVerticalAlignmentValues)GetValue(HC);
         }

         private set
         {
            SetValue(HC, value);
         }
      }

      // This property gets and sets the value to specify how this cell is merged (i.e., which cell, if any, this cell should be lumped in with).
      public IGTableCellVerticalMergeType QI
      {
         get
         {
            return (IGTableCellVerticalMergeType)GetValue(IC);
         }

         private set
         {
            SetValue(IC, value);
         }
      }

      // This property gets and sets the assigned value to specify how wide this cell is compared to the number of normal width cells it should be.  Normally, this value would be one, but, we also allow special cases where this is greater than one to state that this cell is wider than a normal cell by this factor.
      public int RI
      {
         get
         {
            return (int)GetValue(JC);
         }

         private set
         {
            SetValue(JC, value);
         }
      }

      // This property gets or sets the value to specify how this cell should be laid out horizontally.  This property is technically ignored if the grid column size is present and the IgnoreCellWidth flag on the grid column size is true.
      public TableCellWidth YH
      {
         get
         {
            return (TableCellWidth)GetValue(BC);
         }

         private set
         {
            SetValue(BC, value);
         }
      }

      // This property sets the specified custom style to be used when rendering this object into the WordProcessingML.
      public override DGD Style
      {
         set
         {
            base.Style = value;

            // Only the style entries that are actually present change the cell. Other values keep
            // their defaults or their earlier assignments.
            if (this.Style == null)
            {
               return;
            }

            DID border = null;
            if (this.Style.Y(KWC.VB, ref border))
            {
               this.Border = border;
            }

            AFD tableBorderException = null;
            if (this.Style.Y(TableView.VB, ref tableBorderException))
            {
               this.TableBorderException = tableBorderException;
            }

            ZED margin = null;
            if (this.Style.Y(KWC.GC, ref margin))
            {
               // The margin is kept only when at least one positive side remains.
               if (TrimMargin(margin))
               {
                  this.Margin = margin;
               }
            }

            TableVerticalAlignmentValues tableVerticalAlignmentValues = TableVerticalAlignmentValues.Top;
            if (this.Style.Y(KWC.HC, ref tableVerticalAlignmentValues))
            {
               this.PI = tableVerticalAlignmentValues;
            }

            // Merge type
            IGTableCellVerticalMergeType mergeType = IGTableCellVerticalMergeType.None;
            if (this.Style.Y(KWC.IC, ref mergeType))
            {
               this.QI = mergeType;
            }

            // Width factor
            int widthFactor = 1;
            if (this.Style.Y(KWC.JC, ref widthFactor))
            {
               this.RI = widthFactor;
            }

            // Table width
            TableCellWidth width = null;
            if (this.Style.Y(KWC.BC, ref width))
            {
               this.YH = width;
            }
         }
      }

      // This is a bounding box that is large enough to fully enclose this XML element.
      public override RZC CE
      {
         get
         {
            if (this.Content.Count == 0)
            {
               return base.CE;
            }

            // The result is the union of the content boxes. X and Y are the smallest values found,
            // Height runs down to the lowest bottom, and Width is the largest single width. For
            // example, boxes at Y 10 (height 5) and Y 20 (height 8) give Y 10 and Height 18.
            RZC result = new RZC(double.PositiveInfinity, double.PositiveInfinity, double.NegativeInfinity, 0.0);
            RZC bBox;
            double maxExtent = double.NegativeInfinity;
            double extent;
            foreach (DQC dqc in this.Content)
            {
               bBox = dqc.CE;

               if (bBox.X < result.X)
               {
                  result.X = bBox.X;
               }

               if (bBox.Y < result.Y)
               {
                  result.Y = bBox.Y;
               }

               if (bBox.Width > result.Width)
               {
                  result.Width = bBox.Width;
               }

               extent = bBox.Y + bBox.Height;

               if (extent > maxExtent)
               {
                  maxExtent = extent;
               }
            }

            result.Height = maxExtent - result.Y;

            return result;
         }
      }

      public override bool PE
      {
         get
         {
            // The cell counts as blank only when every item is blank. An empty cell counts as
            // blank.
            foreach (DQC element in this.Content)
            {
               if (!element.PE)
               {
                  return false;
               }
            }

            return true;
         }
      }

      public List<DQC> Content
      {
         get
         {
            return this.contentList;
         }

         private set
         {
            this.contentList = value;
         }
      }

      // This property gets and sets the parent table row for this table cell.
      public LYC Parent
      {
         get
         {
            return this.parentRow;
         }

         private set
         {
            this.parentRow = value;
         }
      }

      public CellFlags Flags
      {
         get
         {
            return this.cellFlags;
         }

         private set
         {
            this.cellFlags = value;
         }
      }

      // This is the maximum vertical extent to which content in this element goes.
      public double SI
      {
         get
         {
            int count = this.Content.Count;

            if (count == 0)
            {
               return this.OE;
            }

            // The last content item is taken as the lowest one, and the bottom margin is added
            // below it. An empty cell reports its own extent.
            RZC bBox = this.Content[count - 1].CE;
            double result = bBox.Y + bBox.Height;

            if (this.Margin != null)
            {
               if (this.Margin.Bottom.HasValue)
               {
                  result += this.Margin.Bottom.Value;
               }
            }

            return result;
         }
      }

      // This is the grid column within the table at which this cell starts.
      public int TI
      {
         get
         {
            int result = 0;
            // The start column is the sum of the spans of the cells before this one. For example,
            // cells spanning 1 and 2 put this cell at column 3.
            KWC chain = this.Previous as KWC;

            while (chain != null)
            {
               result += chain.RI;
               chain = chain.Previous as KWC;
            }

            return result;
         }
      }

      // This is the cell that starts the vertical merge this cell continues.
      public KWC UI
      {
         get
         {
            if (this.QI != IGTableCellVerticalMergeType.Continue)
            {
               return this;
            }

            // A Continue cell walks up the rows in its start column to the Restart cell. The
            // result is this cell when there is no row above. It is null when the chain reaches
            // the first row or a missing cell without finding a Restart.
            LYC chain = this.Parent.Previous as LYC;

            if (chain == null)
            {
               return this;
            }

            int column = this.TI;
            KWC result = chain.FK(column);

            while ((result != null) && (result.QI != IGTableCellVerticalMergeType.Restart))
            {
               chain = result.Parent.Previous as LYC;

               if (chain == null)
               {
                  result = null;

                  break;
               }

               result = chain.FK(column);
            }

            return result;
         }
      }

      private List<CQC> OwnContent
      {
         get
         {
            return this.ownContentList;
         }

         set
         {
            this.ownContentList = value;
         }
      }

      /// <summary>
      /// Full border widths J are removed from each side that has a real edge. Spacing K is not
      /// removed. With no border, this is the bounding box itself.
      /// </summary>
      private RZC InnerBounds
      {
         get
         {
            if (this.Border == null)
            {
               return this.BoundingBox;
            }

            RZC result = new RZC(this.BoundingBox.X, this.BoundingBox.Y, this.BoundingBox.Width, this.BoundingBox.Height);

            if (!PKD.P(this.Border.Left))
            {
               double width = this.Border.Left.J;
               result.X += width;
               result.Width -= width;
            }

            if (!PKD.P(this.Border.Right))
            {
               result.Width -= this.Border.Right.J;
            }

            if (!PKD.P(this.Border.Top))
            {
               double height = this.Border.Top.J;
               result.Y += height;
               result.Height -= height;
            }

            if (!PKD.P(this.Border.Bottom))
            {
               result.Height -= this.Border.Bottom.J;
            }

            return result;
         }
      }

      [
         SuppressMessage
         (
            "Microsoft.Maintainability",
            "CA1506:AvoidExcessiveClassCoupling",
            Justification = "Impossible to reduce the number of types to which it is coupled."
         ),
         SuppressMessage
         (
            "Microsoft.Maintainability",
            "CA1502:AvoidExcessiveComplexity",
            Justification = "Impossible to reduce the complexity, this code is easy to understand."
         )
      ]
      public static KWC UG(int A, DocumentFormat.OpenXml.Wordprocessing.TableCell B, double C, KWC D, TableView E, LYC F, DGD G, LKD H, WordCore I)
      {
         // We need to find the effective style for this cell by combining the style declared in the parent row (with the conditional formatting flags of the table)
         // with the style declared locally on the cell.

         // Style for cell
         DGD cell = F.Style;
         // The effective style combines the row's style with the cell's own properties. The
         // conditional flags of the table, read from the row style, choose which conditional
         // formats apply.
         PRC conditionalFlags;

         if (B.TableCellProperties != null)
         {
            conditionalFlags = null;
            F.Style.Y(TableView.ZB, ref conditionalFlags);

            // Parent
            cell = DGD.Q
            (
               cell,
               KWC.AI(B.TableCellProperties, (G == null) ? null : G.Id, H, conditionalFlags, I),
               I
            );
         }

         // Direction
         FlowDirection flow = I.EB(cell);

         // This is the XML document used when we are creating the table layout.
         OIE document = F.BindingElement.SP;
         // This is the XmlElement that will be used as the basis for the object we are creating to represent the cell being constructed.
         KWC result = new KWC(document.CreateElement(string.Empty, WLD.B(3127), WLD.B(1738)) as JSD);

         // The name is the fixed prefix followed by the cell index, written with the invariant
         // culture so the digits do not depend on the current culture.
         result.OF = WLD.B(20722) + Convert.ToString(A, CultureInfo.InvariantCulture);
         result.Parent = F;
         result.Style = cell;

         if (D != null)
         {
            result.Previous = D;
            D.Next = result;
         }

         // To determine the borders, we must know whether this cell is the last cell of its row and whether the row is the last row of the table.
         DocumentFormat.OpenXml.Wordprocessing.TableRow row = (B.Parent == null) ? null : B.Parent.NextSibling() as DocumentFormat.OpenXml.Wordprocessing.TableRow;
         DocumentFormat.OpenXml.Wordprocessing.TableCell next = B.NextSibling() as DocumentFormat.OpenXml.Wordprocessing.TableCell;

         // Borders must be resolved before the width is set and before the cursor moves. This is
         // because the half-widths of the border and the top spacing used below are read from the
         // result.
         result.ResolveBorders(row == null, next == null, E, flow);
         // This must be executed after we have had a chance to determine the information about what our borders are.
         result.SetWidth(E, C);

         // A is the cell index

         result.BoundingBox.X = document.TN.N.X;
         result.BoundingBox.Y = document.TN.N.Y;

         double maxWidth = result.BoundingBox.Width;
         bool leftMarginApplied = false;

         if (result.Margin != null)
         {
            if (result.Margin.Left.HasValue)
            {
               // A side margin is applied only when it fits within the remaining width, so
               // maxWidth never becomes negative. For example, with a width of 100, a 120 margin
               // is skipped and a 10 margin leaves 90.
               if (result.Margin.Left.Value < maxWidth)
               {
                  document.TN.N.X += result.Margin.Left.Value;
                  leftMarginApplied = true;
                  maxWidth -= result.Margin.Left.Value;
               }
            }

            if (result.Margin.Top.HasValue)
            {
               document.TN.N.Y += result.Margin.Top.Value;
            }

            if (result.Margin.Right.HasValue)
            {
               if (result.Margin.Right.Value < maxWidth)
               {
                  maxWidth -= result.Margin.Right.Value;
               }
            }
         }

         if (result.Border != null)
         {
            double vert;

            if (!PKD.P(result.Border.Top))
            {
               // A top border's spacing K plus its width J pushes the content down. The row height
               // grows only for the first cell that has a top border. The RowFlags.B flag keeps cells
               // in the same row from adding it again.
               vert = result.Border.Top.K + result.Border.Top.J;
               document.TN.N.Y += vert;

               if ((F.Flags & RowFlags.B) == 0)
               {
                  F.Height.Value += vert;
                  F.Flags |= RowFlags.B;
               }
            }

            if (!PKD.P(result.Border.Right))
            {
               // Only half of the right border is taken from the content width. The other half
               // belongs to the next cell's side of the shared edge.
               maxWidth -= (result.Border.Right.K + result.Border.Right.J) / 2.0;
            }

            // Only the first cell in a row gives up half of its left border. For later cells, the
            // left edge is the right edge of the previous cell, which has already been accounted
            // for.
            if (D == null)
            {
               if (!PKD.P(result.Border.Left))
               {
                  double horiz = (result.Border.Left.K + result.Border.Left.J) / 2.0;
                  document.TN.N.X += horiz;
                  maxWidth -= horiz;
               }
            }

            // Bottom has to be done later since we don't know yet how much more vertical space the cell may contain data for.
         }

         // Add this cell to the row.
         F.GI(result);

         // Do the cell content
         KWC.AddContent(B.Elements(), maxWidth, result, cell, I);

         // Account for the bottom spacing of the border on the last paragraph.
         if (result.Content.Count > 0)
         {
            LXC element = result.Content[result.Content.Count - 1] as LXC;

            if (element != null)
            {
               if (element.Style != null)
               {
                  EID paragraphBorder = null;
                  if (element.Style.Y(LXC.UC, ref paragraphBorder))
                  {
                     // The bottom border spacing of the last paragraph is not included in the
                     // paragraph's own box, so the cursor is moved by that amount before the cell
                     // height is measured.
                     if (paragraphBorder.Bottom.SpacingType == ZGD.B)
                     {
                        document.TN.N.Y += EID.E(element, null, I);
                     }
                  }
               }
            }
         }

         // The height is measured from the cursor. This means everything above that moved the
         // cursor downward counts toward the height.
         result.BoundingBox.Height = document.TN.N.Y - result.BoundingBox.Y;

         if (result.Margin != null)
         {
            if (result.Margin.Left.HasValue && leftMarginApplied)
            {
               // Need to undo our margin shift.
               document.TN.N.X -= result.Margin.Left.Value;
            }

            if (result.Margin.Bottom.HasValue)
            {
               result.BoundingBox.Height += result.Margin.Bottom.Value;
            }

            // Right was already accounted for
         }

         if (result.Border != null)
         {
            if (!PKD.P(result.Border.Bottom))
            {
               // A bottom border adds to the row height only once, guarded by the RowFlags.C flag. This
               // mirrors the top-border rule.
               double vert = result.Border.Bottom.K + result.Border.Bottom.J;
               result.BoundingBox.Height += vert;

               if ((F.Flags & RowFlags.C) == 0)
               {
                  F.Height.Value += vert;
                  F.Flags |= RowFlags.C;
               }
            }

            if (D == null)
            {
               if (!PKD.P(result.Border.Left))
               {
                  double horiz = (result.Border.Left.K + result.Border.Left.J) / 2.0;
                  document.TN.N.X -= horiz;
               }
            }
         }

         // Only unmerged cells are reconciled with the row height. A merged cell marks the row
         // with RowFlags.D instead, and its height is settled elsewhere.
         if (result.QI == IGTableCellVerticalMergeType.None)
         {
            if (result.BoundingBox.Height < F.Height.Value)
            {
               // In this case, we use the row's height as our own.
               result.BoundingBox.Height = F.Height.Value;
            }
            else if (result.BoundingBox.Height > F.Height.Value)
            {
               double excess = result.BoundingBox.Height - F.Height.Value;

               // Under rule RowHeightRule.Exact the row keeps its height. The content beyond it is cut off, and
               // the cell receives a spacer of exactly the excess height at the new cursor
               // position.
               if (F.Height.Rule == RowHeightRule.Exact)
               {
                  document.TN.N.Y -= excess;
                  RZC strut = new RZC(result.BoundingBox.X, document.TN.N.Y, result.BoundingBox.Width, excess);
                  FJD spacer = FJD.GH(result.BindingElement.SP, null, strut, WordCore.W(document));
                  result.KF(spacer, true);
                  result.BoundingBox.Height -= excess;
               }
               else
               {
                  // Otherwise the row grows to fit this cell. Every earlier unmerged cell grows by
                  // the same excess and is laid out again through XI. For example, with a row of
                  // 20 and this cell at 26, each earlier cell gains 6.
                  F.Height.Value = result.BoundingBox.Height;
                  KWC resizer = result.Previous as KWC;

                  while (resizer != null)
                  {
                     if (resizer.QI == IGTableCellVerticalMergeType.None)
                     {
                        resizer.XI(0.0, 0.0, 0.0, excess);
                     }

                     resizer = resizer.Previous as KWC;
                  }
               }
            }
         }
         else
         {
            F.Flags |= RowFlags.D;
         }

         // The cursor moves past the cell so the next cell starts at its right edge. IE then
         // applies the vertical alignment.
         document.TN.N.X += result.BoundingBox.Width;
         result.IE();

         return result;
      }

      [
         SuppressMessage
         (
            "Microsoft.Maintainability",
            "CA1502:AvoidExcessiveComplexity",
            Justification = "Impossible to reduce the complexity, this code is easy to understand."
         )
      ]
      public static void WI(KWC A, int B, KWC C, int D)
      {
         // Update the row containing each table cell to contain the replacement table cell instead of the original.
         LYC oldRow = A.Parent;
         LYC newRow = C.Parent;

         oldRow.Cells[B] = C;
         // The node before A is recorded before A is removed. C is later inserted after it, so C
         // takes A's exact position. If A was the first child, the previous sibling is null and
         // InsertAfter places C first.
         XmlNode aBookend = A.BindingElement.PreviousSibling;
         // Each cell is moved vertically by their difference in Y so that it takes the other's
         // position. For example, with A at Y 100 and C at Y 700, A moves by 600 and C by -600.
         double shiftUp = C.BoundingBox.Y - A.BoundingBox.Y;
         A.LE(0, shiftUp);
         C.LE(0, -shiftUp);

         XmlNode realNextInOldRow = oldRow.BindingElement.RemoveChild(A.BindingElement);

         KWC previousCell = A.Previous as KWC;
         KWC nextCell = A.Next as KWC;
         KWC newPreviousCell = C.Previous as KWC;
         KWC newNextCell = C.Next as KWC;

         A.Previous = newPreviousCell;
         A.Next = newNextCell;

         C.Previous = previousCell;
         C.Next = nextCell;

         if (previousCell != null)
         {
            previousCell.Next = C;
         }

         if (nextCell != null)
         {
            nextCell.Previous = C;
         }

         if (newPreviousCell != null)
         {
            newPreviousCell.Next = A;
         }

         if (newNextCell != null)
         {
            newNextCell.Previous = A;
         }

         // A was the start of a vertical merge in the old row, and that row now holds C. The
         // remaining Continue cells in the row become Restart cells and copy the border of their
         // old owner, so they can be drawn on their own.
         if (A.QI == IGTableCellVerticalMergeType.Restart)
         {
            // Because we've removed the cell that owned things in this column, we have to adjust who should own those things.
            A.PI = TableVerticalAlignmentValues.Top;
            previousCell = A.Previous as KWC;
            KWC newOwner;
            DID cellBorder;
            AFD cellBorderException;
            PKD border;

            while (previousCell != null)
            {
               newOwner = previousCell.UI ?? previousCell;

               if (previousCell.QI == IGTableCellVerticalMergeType.Continue)
               {
                  previousCell.QI = IGTableCellVerticalMergeType.Restart;
                  cellBorder = newOwner.Border;

                  if (cellBorder != null)
                  {
                     double ignored = previousCell.AJ(IGBorderEdgeType.Left, cellBorder.Left);
                     ignored = previousCell.AJ(IGBorderEdgeType.Top, cellBorder.Top);
                     ignored = previousCell.AJ(IGBorderEdgeType.Right, cellBorder.Right);

                     // The inherited bottom edge is applied only when the cell has no real bottom
                     // edge of its own, so a bottom edge it already has is kept.
                     if ((previousCell.Border == null) || (PKD.P(previousCell.Border.Bottom)))
                     {
                        ignored = previousCell.AJ(IGBorderEdgeType.Bottom, cellBorder.Bottom);
                     }
                  }
               }

               // The top edge is taken from the bottom of the owning cell above. If that cell has
               // only a placeholder bottom, the inside-horizontal edge of its exception, or of its
               // table, is used instead.
               newOwner = newOwner.GetCellAbove(true);

               if (newOwner != null)
               {
                  cellBorderException = newOwner.TableBorderException;

                  if (cellBorderException == null)
                  {
                     cellBorderException = newOwner.Parent.Parent.Border;
                  }

                  cellBorder = newOwner.Border;
                  border = (cellBorder == null || PKD.P(cellBorder.Bottom)) ? ((cellBorderException == null) ? null : cellBorderException.InsideH) : cellBorder.Bottom;
                  previousCell.AJ(IGBorderEdgeType.Top, border);
               }

               previousCell = previousCell.Previous as KWC;
            }

            nextCell = A.Next as KWC;

            while (nextCell != null)
            {
               newOwner = nextCell.UI ?? nextCell;

               if (nextCell.QI == IGTableCellVerticalMergeType.Continue)
               {
                  nextCell.QI = IGTableCellVerticalMergeType.Restart;
                  cellBorder = newOwner.Border;

                  if (cellBorder != null)
                  {
                     double ignored = nextCell.AJ(IGBorderEdgeType.Left, cellBorder.Left);
                     ignored = nextCell.AJ(IGBorderEdgeType.Top, cellBorder.Top);
                     ignored = nextCell.AJ(IGBorderEdgeType.Right, cellBorder.Right);

                     if ((nextCell.Border == null) || (PKD.P(nextCell.Border.Bottom)))
                     {
                        ignored = nextCell.AJ(IGBorderEdgeType.Bottom, cellBorder.Bottom);
                     }
                  }
               }

               newOwner = newOwner.GetCellAbove(true);

               if (newOwner != null)
               {
                  cellBorderException = (newOwner.TableBorderException == null) ? newOwner.Parent.Parent.Border : newOwner.TableBorderException;
                  cellBorder = newOwner.Border;
                  border = (cellBorder == null || PKD.P(cellBorder.Bottom)) ? ((cellBorderException == null) ? null : cellBorderException.InsideH) : cellBorder.Bottom;
                  double ignored = nextCell.AJ(IGBorderEdgeType.Top, border);
               }

               nextCell = nextCell.Next as KWC;
            }
         }

         newRow.Cells[D] = A;

         // Remove the old row cell from the tree and put the new one in its place.
         XmlNode realNextInNewRow = newRow.BindingElement.ReplaceChild(A.BindingElement, C.BindingElement);
         XmlNode ignoredNextInOldRow = oldRow.BindingElement.InsertAfter(C.BindingElement, aBookend);
      }

      public static DGD AI(DocumentFormat.OpenXml.Wordprocessing.StyleTableCellProperties A, WordCore B)
      {
         DGD result = new DGD(A);

         FlowDirection cellFlow = B.Defaults.FlowDirection;
         NoWrap noWrap = A.NoWrap;

         if (A.Shading != null)
         {
            result.GB<LXC>(A.Shading, B);
         }

         if (A.TableCellMargin != null)
         {
            KWC.AddMargin(result, A.TableCellMargin, cellFlow);
         }

         if (A.TableCellVerticalAlignment != null)
         {
            KWC.AddVerticalAlignment(result, A.TableCellVerticalAlignment);
         }

         return result;
      }

      [
         SuppressMessage
         (
            "Microsoft.Maintainability",
            "CA1502:AvoidExcessiveComplexity",
            Justification = "Impossible to reduce the complexity, this code is easy to understand."
         )
      ]
      public static DGD AI(DocumentFormat.OpenXml.Wordprocessing.TableCellProperties A, string B, LKD C, PRC D, WordCore E)
      {
         DGD result = new DGD(A);
         result.OpenXmlStyleType = StyleValues.Table;

         FlowDirection cellFlow = E.Defaults.FlowDirection;

         if (A.TextDirection != null)
         {
            if (A.TextDirection.Val != null)
            {
               TextDirectionValues direction = A.TextDirection.Val.Value;
            }
         }

         if (A.ConditionalFormatStyle != null)
         {
            DGD conditional = TableView.AI(A.ConditionalFormatStyle, B, C, D, E);

            if (conditional != null)
            {
               // A matching conditional format is merged over the cell's own style.
               result = DGD.Q(result, conditional, E);
               result.OpenXmlStyle = A;
            }
         }

         if (A.GridSpan != null)
         {
            if (A.GridSpan.Val != null)
            {
               // A span is recorded only when it is greater than 1, so a span of 1 or less keeps
               // the default of 1.
               if (A.GridSpan.Val.Value > 1)
               {
                  result.Setters.Add(BHD.F(KWC.JC, A.GridSpan.Val.Value));
               }
            }
         }

         HideMark hideMark = A.HideMark;
         HorizontalMerge mergeDefinition = A.HorizontalMerge;
         NoWrap noWrap = A.NoWrap;

         if (A.Shading != null)
         {
            result.GB<LXC>(A.Shading, E);
         }

         if (A.TableCellBorders != null)
         {
            result.IB(A.TableCellBorders, cellFlow, E);
         }

         TableCellFitText fitText = A.TableCellFitText;

         if (A.TableCellMargin != null)
         {
            KWC.AddMargin(result, A.TableCellMargin, cellFlow);
         }

         if (A.TableCellVerticalAlignment != null)
         {
            KWC.AddVerticalAlignment(result, A.TableCellVerticalAlignment);
         }

         if (A.TableCellWidth != null)
         {
            if (A.TableCellWidth.Width != null)
            {
               if (A.TableCellWidth.Width.HasValue)
               {
                  // A cell width is kept only when it is in twips or has no unit. Other unit types
                  // leave YH null, and SetWidth then uses the grid.
                  if (A.TableCellWidth.Type == null || !A.TableCellWidth.Type.HasValue)
                  {
                     result.Setters.Add(BHD.F(KWC.BC, A.TableCellWidth));
                  }
                  else
                  {
                     TableWidthUnitValues type = A.TableCellWidth.Type.Value;

                     if (type == TableWidthUnitValues.Dxa)
                     {
                        result.Setters.Add(BHD.F(KWC.BC, A.TableCellWidth));
                     }
                  }
               }
            }
         }

         if (A.VerticalMerge != null)
         {
            // Depending on the value that it notes, we put something different in the bag here.
            IGTableCellVerticalMergeType merge = IGTableCellVerticalMergeType.None;

            // A vMerge with no value is treated as Continue, and any value other than Restart is
            // also Continue.
            if ((A.VerticalMerge.Val == null) || (!A.VerticalMerge.Val.HasValue))
            {
               // Assume it is "continue"
               merge = IGTableCellVerticalMergeType.Continue;
            }
            else
            {
               merge = (A.VerticalMerge.Val.Value == MergedCellValues.Restart) ? IGTableCellVerticalMergeType.Restart : IGTableCellVerticalMergeType.Continue;
            }

            // if we're here because there is a vertical merge...
            if (merge != IGTableCellVerticalMergeType.None)
            {
               result.Setters.Add(BHD.F(KWC.IC, merge));
            }
         }

         return result;
      }

      public static DGD AI(DocumentFormat.OpenXml.Wordprocessing.TableStyleConditionalFormattingTableCellProperties A, WordCore B)
      {
         DGD result = new DGD(A);
         result.OpenXmlStyleType = StyleValues.Table;

         FlowDirection cellFlow = B.Defaults.FlowDirection;
         NoWrap noWrap = A.NoWrap;

         if (A.Shading != null)
         {
            result.GB<LXC>(A.Shading, B);
         }

         if (A.TableCellBorders != null)
         {
            result.IB(A.TableCellBorders, cellFlow, B);
         }

         if (A.TableCellMargin != null)
         {
            KWC.AddMargin(result, A.TableCellMargin, cellFlow);
         }

         if (A.TableCellVerticalAlignment != null)
         {
            KWC.AddVerticalAlignment(result, A.TableCellVerticalAlignment);
         }

         return result;
      }

      public override CQC GE(OIE A)
      {
         // The clone is built in document A and deep-copies the content, own content and style.
         // TableBorderException and Margin are not copied, so they stay null on the clone.
         KWC result = new KWC(A.CreateElement(string.Empty, WLD.B(3127), WLD.B(1738)) as JSD);

         foreach (DQC element in this.Content)
         {
            DQC duplicate = element.GE(A) as DQC;

            if (duplicate != null)
            {
               result.Content.Add(duplicate);
               result.BindingElement.AppendChild(duplicate.BindingElement);
            }
         }

         foreach (CQC element in this.OwnContent)
         {
            CQC duplicate = element.GE(A);

            if (duplicate != null)
            {
               result.KF(duplicate, true);
            }
         }

         if (this.Style != null)
         {
            result.Style = this.Style.S();
         }

         result.OF = this.OF;
         result.Flags = this.Flags;
         result.Border = (this.Border != null) ? this.Border.N() : null;
         result.BoundingBox.X = this.BoundingBox.X;
         result.BoundingBox.Y = this.BoundingBox.Y;
         result.BoundingBox.Width = this.BoundingBox.Width;
         result.BoundingBox.Height = this.BoundingBox.Height;

         return result;
      }

      public override void HE()
      {
         // Own content, such as the border strokes, is drawn first within the inner bounds. Nested
         // tables are re-laid out only when CellFlags.B marks that the cell holds one.
         DID.K(this.Border, this, this.InnerBounds, this.OwnContent);

         if ((this.Flags & CellFlags.B) != 0)
         {
            foreach (DQC element in this.Content)
            {
               DQC item = element;
               TableView table = item as TableView;

               if (table != null)
               {
                  table.IE();
               }
            }
         }
      }

      public override void IE()
      {
         // If there's no content, we're already done here...
         if (this.Content.Count == 0)
         {
            return;
         }

         if (PI != TableVerticalAlignmentValues.Top)
         {
            AlignContent(PI);
         }

         LayoutContent();
      }

      public override void LE(double A, double B)
      {
         base.LE(A, B);

         // Moving the cell also moves its content and own content, so the parts stay together.
         foreach (DQC element in this.Content)
         {
            element.LE(A, B);
         }

         if (this.OwnContent.Count != 0)
         {
            foreach (CQC content in this.OwnContent)
            {
               content.LE(A, B);
            }
         }
      }

      public override int QE(double A, bool B)
      {
         if (this.PI != TableVerticalAlignmentValues.Top)
         {
            // Splitting measures positions with the content at the top. The requested alignment is
            // restored before returning, and every other path through the method must do the same.
            this.AlignContent(TableVerticalAlignmentValues.Top);
         }

         // -1 => done, but set the top height to zero
         // 0 => nothing has been done yet, do not mod the bottom height for whatever triggered you to call this in the first place.
         // 1 => done, need to refit depending on the new value for the other piece
         int result = 1;

         DQC item = null;
         int i = 0;

         while (i < this.Content.Count)
         {
            item = this.Content[i];

            if (item.NG(OWC.B))
            {
               // A break marker stops the split. If the marker is the first item, the result is 0
               // when B is true and -1 otherwise. If an earlier item fit, the result is 0.
               result = (i == 0) ? (B ? 0 : -1) : 0;
               break;
            }

            result = item.QE(A, B);

            if (result != 1)
            {
               if (result == -1 && i != 0)
               {
                  // Someone other than the first item did this
                  result = 0;
               }

               break;
            }

            ++i;
         }

         // Again let's restore...
         if (this.PI != TableVerticalAlignmentValues.Top)
         {
            this.AlignContent(this.PI);
         }

         return result;
      }

      [
         SuppressMessage
         (
            "Microsoft.Maintainability",
            "CA1502:AvoidExcessiveComplexity",
            Justification = "Impossible to reduce the complexity, this code is easy to understand."
         )
      ]
      public override bool RE(DQC A, double B, out double C)
      {
         // RE splits this cell against its continuation cell at page bottom B. C is the vertical
         // offset to apply to the continuation's content. A return of true means the split was
         // done here.
         C = 0;
         KWC item = A as KWC;

         if (item == null)
         {
            // Developer should have called with one of this class's type
            return false;
         }

         // Both halves are clones with matching content. A different count or origin means they
         // are not a pair, so nothing is changed.
         if (this.Content.Count != item.Content.Count)
         {
            // Mismatch
            return false;
         }

         if (this.BoundingBox.X != item.BoundingBox.X || this.BoundingBox.Y != item.BoundingBox.Y)
         {
            // Not part of a matched chain
            return false;
         }

         if (this.PI != TableVerticalAlignmentValues.Top)
         {
            this.AlignContent(TableVerticalAlignmentValues.Top);
            item.AlignContent(TableVerticalAlignmentValues.Top);
         }

         DQC current;
         DQC currentItem;
         DQC lastBlank = null;
         DQC lastBlankItem = null;
         // This is the distance that the current content on this page extends past the bottom of the page.
         double bottomGap;

         double localBottomHeight;
         double this_localBottomHeight;
         double localTopGap;

         int i = 0;

         while (i < this.Content.Count)
         {
            current = this.Content[i];

            if (current.NG(OWC.B))
            {
               if (i == 0)
               {
                  // When a break marker is the first item, the whole cell moves on. OWC.E records
                  // that this half holds nothing, and the later items are removed from this half
                  // only.
                  this.TextFlags = this.TextFlags | OWC.E;
               }

               // Everything from here on goes.
               while (i < this.Content.Count)
               {
                  current = this.Content[i];
                  this.Content.RemoveAt(i);
                  current.BindingElement.ParentNode.RemoveChild(current.BindingElement);

                  // While the cell is flagged empty, its height is kept, so the empty half still
                  // takes the row's height.
                  if (!this.NG(OWC.E))
                  {
                     this.BoundingBox.Height -= current.BoundingBox.Height;
                  }
               }

               this.LayoutContent();

               return true;
            }

            currentItem = item.Content[i];
            localBottomHeight = current.BoundingBox.Height;
            this_localBottomHeight = currentItem.BoundingBox.Height;

            if (current.RE(currentItem, B, out C))
            {
               // The borders on the continuation row are made to match this row once the split
               // point is known. This includes merged neighbours on either side.
               this.MatchBorders(item, true);

               if (localBottomHeight > current.BoundingBox.Height)
               {
                  // Content simply lost bottom part.
                  localBottomHeight -= current.BoundingBox.Height;
               }
               else if (localBottomHeight == current.BoundingBox.Height && C == 0)
               {
                  // First item that simply has to move to the next page.
                  if (i == 0)
                  {
                     // The first item could not be split and had to move whole, so this half is
                     // emptied. The continuation keeps all content, realigned and laid out again.
                     this.TextFlags = this.TextFlags | OWC.E;
                     // Has to go.  Nothing else managed to fit.
                     while (i < this.Content.Count)
                     {
                        current = this.Content[i];
                        this.Content.RemoveAt(i);
                        current.BindingElement.ParentNode.RemoveChild(current.BindingElement);
                     }

                     if (item.PI != TableVerticalAlignmentValues.Top)
                     {
                        item.AlignContent(item.PI);
                     }

                     item.LayoutContent();

                     return true;
                  }
                  else if (current.NG(OWC.E))
                  {
                     localBottomHeight = 0;
                  }
               }

               // Possibly need to fix height for previously existing blank items in this table cell
               if (lastBlank != null)
               {
                  // Items flagged blank before the split point leave a gap between their bottom
                  // and the current item's top. That gap is taken from this half's height and from
                  // the offset C. Rounding to 12 digits prevents tiny floating differences from
                  // counting as a gap.
                  double requiredGap = System.Math.Round(lastBlank.OE, 12);

                  if (System.Math.Round(current.BoundingBox.Y, 12) > requiredGap)
                  {
                     requiredGap = current.BoundingBox.Y - requiredGap;
                     localBottomHeight += requiredGap;
                     C -= requiredGap;
                  }
               }

               this.BoundingBox.Height -= localBottomHeight;

               if (this_localBottomHeight > currentItem.BoundingBox.Height)
               {
                  this_localBottomHeight -= currentItem.BoundingBox.Height;
               }

               // Possibly need to fix height for previously existing blank items in the other cell's content
               if (lastBlankItem != null)
               {
                  // On the continuation side, the gap is measured from the cell's top to the
                  // bottom of the last blank item.
                  localTopGap = lastBlankItem.OE - item.BoundingBox.Y;
                  C -= localTopGap;

                  if (this_localBottomHeight == currentItem.BoundingBox.Height)
                  {
                     this_localBottomHeight = localTopGap;
                  }
                  else
                  {
                     this_localBottomHeight += localTopGap;
                  }
               }

               item.BoundingBox.Height -= this_localBottomHeight;

               // An item flagged blank stays at index i, so the loop below removes it together
               // with everything after it.
               if (!current.NG(OWC.E))
               {
                  ++i;
               }

               // Remove everything that follows.
               while (i < this.Content.Count)
               {
                  current = this.Content[i];
                  this.Content.RemoveAt(i);
                  this.BoundingBox.Height -= current.BoundingBox.Height;
                  current.BindingElement.ParentNode.RemoveChild(current.BindingElement);
               }

               // 0.5 is the tolerance for how far the content may extend past the page bottom. For
               // example, if OE is 720.3 and B is 720, the content is left alone. If OE is 722,
               // the height is trimmed by 2.
               bottomGap = this.OE - B;

               if ((bottomGap > 0.5) && (this.Content.Count != 0))
               {
                  current = this.Content[i = this.Content.Count - 1];

                  if (current.PE || (current.OE < B))
                  {
                     this.BoundingBox.Height -= bottomGap;
                     bottomGap = current.OE - B;

                     if (bottomGap > 0.5)
                     {
                        // A last item that is only partly past B is shortened. One that lies
                        // entirely below B is removed.
                        if (bottomGap < current.BoundingBox.Height)
                        {
                           current.BoundingBox.Height -= bottomGap;
                        }
                        else
                        {
                           this.Content.RemoveAt(i);
                           current.BindingElement.ParentNode.RemoveChild(current.BindingElement);
                        }
                     }
                     else
                     {
                        // Otherwise the cell's own bottom is trimmed down to its inner bottom
                        // edge.
                        bottomGap = this.OE - this.InnerBounds.H;

                        if (bottomGap > 0.5)
                        {
                           this.BoundingBox.Height -= bottomGap;
                        }
                     }
                  }
               }

               this.LayoutContent();

               if (item.Content.Count > 0)
               {
                  // Items flagged blank on the continuation came from the part that stayed on this
                  // page, so they are removed. The flag on the cell is cleared.
                  if (item.NG(OWC.E))
                  {
                     item.TextFlags &= ~OWC.E;

                     for (i = 0; i < item.Content.Count; ++i)
                     {
                        currentItem = item.Content[i];

                        if (currentItem.NG(OWC.E))
                        {
                           XmlNode realBlank = currentItem.BindingElement.ParentNode.RemoveChild(currentItem.BindingElement);
                           item.Content.RemoveAt(i--);
                        }
                     }
                  }

                  // The continuation's content is moved by the accumulated offset C so that it
                  // starts at the top of the new page.
                  if (C != 0)
                  {
                     foreach (DQC lBIC in item.Content)
                     {
                        lBIC.LE(0, C);
                     }
                  }

                  item.LayoutContent();
               }

               return true;
            }

            lastBlank = current;
            lastBlankItem = currentItem;

            // An item that fit completely on this page is marked blank in the continuation so that
            // it is later removed from there.
            currentItem.TextFlags |= OWC.E;
            item.TextFlags |= OWC.E;

            if (current.NG(OWC.F))
            {
               // Plug into parent.
               this.TextFlags = this.TextFlags | OWC.F;
            }

            ++i;
         }

         if (this.PI != TableVerticalAlignmentValues.Top)
         {
            this.AlignContent(this.PI);
            item.AlignContent(item.PI);
         }

         return false;
      }

      public override bool SE(OWC A)
      {
         DQC item;

         for (int i = 0; i < this.Content.Count; ++i)
         {
            item = this.Content[i];

            if (item.NG(A) && item.SE(A))
            {
               item.BindingElement.ParentNode.RemoveChild(item.BindingElement);
               this.Content.RemoveAt(i--);
            }
         }

         return true;
      }

      public override bool SE(double A, out double B)
      {
         B = 0;
         // Both values are rounded to 12 digits so that floating-point noise does not count. The
         // cell shrinks only when its bottom lies more than 1 unit below A. For example, with OE
         // 730 and A 720, gap is -10, the cell shrinks by 10 and B becomes 10.
         double gap = System.Math.Round(A, 12) - System.Math.Round(this.OE, 12);

         if (gap >= -1.0)
         {
            return false;
         }

         // We must adjust our height here.
         this.DJ();
         this.XI(0, 0, 0, gap);

         bool foundContent = false;

         {
            DQC current;

            for (int i = 0; i < this.Content.Count; ++i)
            {
               current = this.Content[i];

               if (!current.PE)
               {
                  foundContent = true;

                  if (current.SE(A, out B))
                  {
                     XmlNode realBlank = current.BindingElement.ParentNode.RemoveChild(current.BindingElement);
                     this.Content.RemoveAt(i--);
                  }
               }
            }
         }

         if (foundContent)
         {
            B = -gap;
         }

         // A cell that continues a vertical merge also shrinks its owning cell. B reports the
         // larger of the two height reductions.
         if (this.QI == IGTableCellVerticalMergeType.Continue)
         {
            KWC realParent = this.UI;

            if ((realParent != null) && (realParent != this))
            {
               // The owner is asked only when its bottom lies below A.
               if (realParent.OE > A)
               {
                  bool ignored = realParent.SE(A, out gap);

                  if (gap > B)
                  {
                     B = gap;
                  }
               }
            }
         }

         // This method always returns false, so the caller never removes the cell itself. Only its
         // inner items are removed.
         return false;
      }

      public void KF(CQC A, bool B)
      {
         if (B)
         {
            this.OwnContent.Add(A);
            this.BindingElement.AppendChild(A.BindingElement);
         }
         else
         {
            this.OwnContent.Insert(0, A);
            XmlNode ignored = this.BindingElement.PrependChild(A.BindingElement);
         }
      }

      public CQC LF(string A)
      {
         foreach (CQC element in this.OwnContent)
         {
            if (element.PF == A)
            {
               return element;
            }
         }

         return null;
      }

      public bool MF(CQC A)
      {
         foreach (CQC element in this.OwnContent)
         {
            CQC content = element;

            if (content == A)
            {
               this.OwnContent.Remove(content);
               this.BindingElement.RemoveChild(content.BindingElement);

               return true;
            }
         }

         return false;
      }

      /// <summary>
      /// A and C change the width, and B and D change the height (A and B shrink, C and D grow).
      /// Any own content that depends on the old size, such as border strokes, is discarded. IE
      /// then aligns the content and lays it out again.
      /// </summary>
      public void XI(double A, double B, double C, double D)
      {
         if (A != 0)
         {
            this.BoundingBox.Width -= A;
         }

         if (B != 0)
         {
            this.BoundingBox.Height -= B;
         }

         if (C != 0)
         {
            this.BoundingBox.Width += C;
         }

         if (D != 0)
         {
            this.BoundingBox.Height += D;
         }

         if (this.OwnContent.Count != 0)
         {
            foreach (CQC content in this.OwnContent)
            {
               XmlNode ignored = content.BindingElement.ParentNode.RemoveChild(content.BindingElement);
            }

            this.OwnContent.Clear();
         }

         this.IE();
      }

      public void YI()
      {
         if (this.Content.Count == 0)
         {
            return;
         }

         for (int i = 0; i < this.Content.Count; ++i)
         {
            // Each item is laid out again with no bounds, so it follows from its own placement.
            Content[i].NE(null);
         }
      }

      public void ZI(KWC A, LYC B)
      {
         // The cell is attached to row B after cell A, and A's forward link is updated to point to
         // it.
         this.Parent = B;
         this.Previous = A;

         if (A != null)
         {
            A.Next = this;
         }
      }

      // This function adjusts the border for the given edge to the specified value.
      public double AJ(IGBorderEdgeType A, PKD B)
      {
         // A null border with a null edge is a no-op and returns 0. Otherwise a border object is
         // created so the edge can be stored.
         if (this.Border == null)
         {
            if (B == null)
            {
               return 0;
            }
            else
            {
               this.Border = new DID();
            }
         }

         // Return anything about height change
         double result = 0;

         switch (A)
         {
            case IGBorderEdgeType.Left:
               this.Border.Left = B;

               break;

            case IGBorderEdgeType.Top:
               this.Border.Top = B;

               break;

            case IGBorderEdgeType.Right:
               this.Border.Right = B;

               break;

            case IGBorderEdgeType.Bottom:
               // Update table height if necessary
               if (!PKD.P(B))
               {
                  if ((this.Parent.Flags & RowFlags.C) == 0)
                  {
                     result = B.J + B.K;
                     this.Parent.Height.Value += result;
                     this.Parent.BoundingBox.Height += result;
                     this.Parent.Flags |= RowFlags.C;

                     // Adjust everyone in the row's height to be the same now
                     foreach (KWC cell in this.Parent.Cells)
                     {
                        cell.BoundingBox.Height += result;
                        cell.LayoutContent();
                     }

                     // Discount the bottom border being replaced
                     if (!PKD.P(this.Border.Bottom))
                     {
                        result -= this.Border.Bottom.J + this.Border.Bottom.K;
                     }
                  }
               }

               this.Border.Bottom = B;

               break;
         }

         return result;
      }

      public void BJ(IGTableCellVerticalMergeType A, DID B, AFD C)
      {
         // Update the merge information
         this.QI = A;

         // Update borders for the cells now so that it is correct when it comes to drawing time.
         PKD border;

         // Only the first cell takes the outer left edge. The right edge is the outer edge for the
         // last cell and the inside-vertical edge otherwise. The bottom edge likewise depends on
         // whether this is the last row.
         if (this.Previous == null)
         {
            DID cellBorder = B;
            // Update Left
            border = (cellBorder != null && !PKD.P(cellBorder.Left)) ? cellBorder.Left : (C == null) ? null : C.Left;
            this.AJ(IGBorderEdgeType.Left, border);
         }

         if (this.Next == null)
         {
            border = (B != null && !PKD.P(B.Right)) ? B.Right : (C != null) ? C.Right : null;
         }
         else
         {
            DID cellBorder = B;
            border = (cellBorder != null && !PKD.P(cellBorder.Right)) ? cellBorder.Right : (C == null) ? null : C.InsideV;
         }

         this.AJ(IGBorderEdgeType.Right, border);

         // Update bottom
         RowFlags oldFlags;

         if (this.Parent.Next == null)
         {
            DID cellBorder = B;
            border = (cellBorder != null && !PKD.P(cellBorder.Bottom)) ? cellBorder.Bottom : (C == null) ? null : C.Bottom;
         }
         else
         {
            DID cellBorder = B;
            border = (cellBorder != null && !PKD.P(cellBorder.Bottom)) ? cellBorder.Bottom : (C == null) ? null : C.InsideH;
         }

         oldFlags = this.Parent.Flags;
         // The row flags are set to RowFlags.C only for the bottom update, so AJ does not grow the row.
         // The original flags are then restored.
         this.Parent.Flags = RowFlags.C;

         double ignored = this.AJ(IGBorderEdgeType.Bottom, border);

         this.Parent.Flags = oldFlags;
      }

      /// <summary>
      /// The cell itself is skipped. Only siblings in both directions are resized, and a sibling is
      /// not re-laid out when its bottom already equals A.
      /// </summary>
      public void CJ(double A, IGTableCellVerticalMergeType? B)
      {
         // This will change the heights of the cells in the same row to be the same height.
         // The A parameter is the new height to which to set all of the cells.
         // The B parameter is the only type of cells whose heights we should match.  A NULL indicates we should match all cells.
         double delta;

         KWC chain = this.Previous as KWC;

         while (chain != null)
         {
            if (B.HasValue)
            {
               if (chain.QI != B.Value)
               {
                  chain = chain.Previous as KWC;
                  continue;
               }
            }

            // Delta is measured from the sibling's bottom. For example, if A is 500 and the
            // sibling's bottom is 480, the sibling grows by 20.
            delta = A - chain.OE;

            if (delta != 0)
            {
               chain.DJ();
               chain.XI(0, 0, 0, delta);
            }

            chain = chain.Previous as KWC;
         }

         chain = this.Next as KWC;

         while (chain != null)
         {
            if (!B.HasValue || (chain.QI == B.Value))
            {
               delta = A - chain.OE;

               if (delta != 0)
               {
                  chain.DJ();
                  chain.XI(0, 0, 0, delta);
               }
            }

            chain = chain.Next as KWC;
         }
      }

      public void DJ()
      {
         if (PI != TableVerticalAlignmentValues.Top)
         {
            AlignContent(TableVerticalAlignmentValues.Top);
         }
      }

      /// <summary>
      /// Each Continue cell in this row becomes a Restart cell and shares the border object of its
      /// owner. Siblings are also reset to top alignment, for example when a row starts a new page.
      /// </summary>
      public void EJ()
      {
         // This adjusts the borders on the cells and their type.
         if (this.QI == IGTableCellVerticalMergeType.Continue)
         {
            KWC source = this.UI;
            this.QI = IGTableCellVerticalMergeType.Restart;

            if (source != null)
            {
               // The owner's border object is shared, not copied, so later edits to either cell
               // affect both.
               this.Border = source.Border;
            }
         }

         KWC chain = this.Previous as KWC;

         while (chain != null)
         {
            chain.PI = TableVerticalAlignmentValues.Top;

            if (chain.QI == IGTableCellVerticalMergeType.Continue)
            {
               KWC source = chain.UI;
               chain.QI = IGTableCellVerticalMergeType.Restart;

               if (source != null)
               {
                  chain.Border = source.Border;
               }
            }

            chain = chain.Previous as KWC;
         }

         chain = this.Next as KWC;

         while (chain != null)
         {
            chain.PI = TableVerticalAlignmentValues.Top;

            if (chain.QI == IGTableCellVerticalMergeType.Continue)
            {
               KWC source = chain.UI;
               chain.QI = IGTableCellVerticalMergeType.Restart;

               if (source != null)
               {
                  chain.Border = source.Border;
               }
            }

            chain = chain.Next as KWC;
         }
      }

      [
         SuppressMessage
         (
            "Microsoft.Maintainability",
            "CA1502:AvoidExcessiveComplexity",
            Justification = "Impossible to reduce the complexity, this code is easy to understand."
         )
      ]
      private static void AddContent(IEnumerable<DocumentFormat.OpenXml.OpenXmlElement> elements, double maxWidth, KWC cell, DGD style, WordCore converter)
      {
         // We support paragraphs, nested tables and SDT blocks in a table cell.
         // This is the previous paragraph.
         LXC lastParagraph = null;

         // The cell's own properties element is skipped. Paragraphs chain through lastParagraph so
         // that each one can see the one before it.
         foreach (DocumentFormat.OpenXml.OpenXmlElement element in elements)
         {
            if (element is TableCellProperties)
            {
               continue;
            }

            DocumentFormat.OpenXml.Wordprocessing.Paragraph paragraphElement = element as DocumentFormat.OpenXml.Wordprocessing.Paragraph;

            if (paragraphElement != null)
            {
               cell.Content.Add(lastParagraph = LXC.UG(paragraphElement, lastParagraph, cell.BindingElement, maxWidth, style, converter));
               cell.TextFlags |= lastParagraph.TextFlags;
            }
            else
            {
               // Nested table.
               DocumentFormat.OpenXml.Wordprocessing.Table tableElement = element as DocumentFormat.OpenXml.Wordprocessing.Table;

               if (tableElement != null)
               {
                  TableView table = TableView.UG(tableElement, lastParagraph, maxWidth, cell.BindingElement, null, converter);

                  if (table != null)
                  {
                     cell.Content.Add(table);
                     cell.Flags |= CellFlags.B;
                  }

                  // This ensures that if a paragraph follows this table, it will be treated as a new paragraph.
                  lastParagraph = null;
               }
               else
               {
                  // Check to see if we have an SDT block here
                  DocumentFormat.OpenXml.Wordprocessing.SdtBlock sdtBlockElement = element as DocumentFormat.OpenXml.Wordprocessing.SdtBlock;

                  if (sdtBlockElement != null)
                  {
                     MCD sdtElement = MCD.UG(sdtBlockElement, lastParagraph, cell.BindingElement, maxWidth, style, converter);

                     if (sdtElement != null)
                     {
                        cell.Content.Add(sdtElement);
                        cell.TextFlags |= sdtElement.TextFlags;
                        lastParagraph = sdtElement.BL;
                     }
                  }
                  else
                  {
                     DocumentFormat.OpenXml.AlternateContent acElement = element as DocumentFormat.OpenXml.AlternateContent;

                     if (acElement != null)
                     {
                        // Alternate content is flattened by adding its chosen branch's children to
                        // the same cell through recursion.
                        DocumentFormat.OpenXml.OpenXmlCompositeElement paragraphs = CQC.ZF(acElement);

                        if (paragraphs != null)
                        {
                           KWC.AddContent(paragraphs.Elements(), maxWidth, cell, style, converter);
                        }
                     }
                  }
               }
            }
         }
      }

      private static void AddVerticalAlignment(DGD style, DocumentFormat.OpenXml.Wordprocessing.TableCellVerticalAlignment alignment)
      {
         if (alignment.Val != null)
         {
            if (alignment.Val.HasValue)
            {
               style.Setters.Add(BHD.F(KWC.HC, alignment.Val.Value));
            }
         }
      }

      [
         SuppressMessage
         (
            "Microsoft.Maintainability",
            "CA1502:AvoidExcessiveComplexity",
            Justification = "Impossible to reduce the complexity, this code is easy to understand."
         )
      ]
      private static void AddMargin(DGD style, DocumentFormat.OpenXml.Wordprocessing.TableCellMargin cellMargin, FlowDirection flow)
      {
         int overrideCount = 0;

         // The widths of these XML elements are given in twips (twentieths of a point).
         ZED margin = new ZED(0.0);

         if (cellMargin.LeftMargin != null)
         {
            if (cellMargin.LeftMargin.Width != null)
            {
               if (cellMargin.LeftMargin.Width.HasValue)
               {
                  // Widths with no unit are treated as twips, the same as Dxa. Other units are
                  // ignored.
                  if (cellMargin.LeftMargin.Type == null || cellMargin.LeftMargin.Type.Value == TableWidthUnitValues.Dxa)
                  {
                     // Twips divided by 20 gives points, and JDD.B converts points to layout
                     // units. For example, 144 twips is 7.2 points.
                     margin.Left = JDD.E(cellMargin.LeftMargin.Width) / 20.0 * JDD.B;
                     ++overrideCount;
                  }
               }
            }
         }

         if (cellMargin.StartMargin != null)
         {
            if (cellMargin.StartMargin.Width != null)
            {
               if (cellMargin.StartMargin.Width.HasValue)
               {
                  if (cellMargin.StartMargin.Type == null || cellMargin.StartMargin.Type.Value == TableWidthUnitValues.Dxa)
                  {
                     // Side margins are read in the order Left, Start, Right, End. In
                     // left-to-right flow, Start replaces Left and End replaces Right. In
                     // right-to-left flow, Start is replaced by an explicit Right, and End
                     // replaces Left.
                     ++overrideCount;

                     if (flow == FlowDirection.LeftToRight)
                     {
                        margin.Left = JDD.E(cellMargin.StartMargin.Width) / 20.0 * JDD.B;
                     }
                     else
                     {
                        margin.Right = JDD.E(cellMargin.StartMargin.Width) / 20.0 * JDD.B;
                     }
                  }
               }
            }
         }

         if (cellMargin.TopMargin != null)
         {
            if (cellMargin.TopMargin.Width != null)
            {
               if (cellMargin.TopMargin.Width.HasValue)
               {
                  if (cellMargin.TopMargin.Type == null || cellMargin.TopMargin.Type.Value == TableWidthUnitValues.Dxa)
                  {
                     margin.Top = JDD.E(cellMargin.TopMargin.Width) / 20.0 * JDD.B;
                     ++overrideCount;
                  }
               }
            }
         }

         if (cellMargin.RightMargin != null)
         {
            if (cellMargin.RightMargin.Width != null)
            {
               if (cellMargin.RightMargin.Width.HasValue)
               {
                  if (cellMargin.RightMargin.Type == null || cellMargin.RightMargin.Type.Value == TableWidthUnitValues.Dxa)
                  {
                     margin.Right = JDD.E(cellMargin.RightMargin.Width) / 20.0 * JDD.B;
                     ++overrideCount;
                  }
               }
            }
         }

         if (cellMargin.EndMargin != null)
         {
            if (cellMargin.EndMargin.Width != null)
            {
               if (cellMargin.EndMargin.Width.HasValue)
               {
                  if (cellMargin.EndMargin.Type == null || cellMargin.EndMargin.Type.Value == TableWidthUnitValues.Dxa)
                  {
                     ++overrideCount;

                     if (flow == FlowDirection.LeftToRight)
                     {
                        margin.Right = JDD.E(cellMargin.EndMargin.Width) / 20.0 * JDD.B;
                     }
                     else
                     {
                        margin.Left = JDD.E(cellMargin.EndMargin.Width) / 20.0 * JDD.B;
                     }
                  }
               }
            }
         }

         if (cellMargin.BottomMargin != null)
         {
            if (cellMargin.BottomMargin.Width != null)
            {
               if (cellMargin.BottomMargin.Width.HasValue)
               {
                  if (cellMargin.BottomMargin.Type == null || cellMargin.BottomMargin.Type.Value == TableWidthUnitValues.Dxa)
                  {
                     margin.Bottom = JDD.E(cellMargin.BottomMargin.Width) / 20.0 * JDD.B;
                     ++overrideCount;
                  }
               }
            }
         }

         // The margin is added to the style only when at least one side has a usable value.
         if (overrideCount != 0)
         {
            style.Setters.Add(BHD.F(KWC.GC, margin));
         }
      }

      /// <summary>
      /// Sides that are zero or negative are removed. False means no side is left, and the style
      /// setter then does not assign a margin.
      /// </summary>
      private static bool TrimMargin(ZED margin)
      {
         if (margin.Left.HasValue)
         {
            if (margin.Left.Value <= 0)
            {
               margin.Left = null;
            }
         }

         if (margin.Top.HasValue)
         {
            if (margin.Top.Value <= 0)
            {
               margin.Top = null;
            }
         }

         if (margin.Right.HasValue)
         {
            if (margin.Right.Value <= 0)
            {
               margin.Right = null;
            }
         }

         if (margin.Bottom.HasValue)
         {
            if (margin.Bottom.Value <= 0)
            {
               margin.Bottom = null;
            }
         }

         return (margin.Left.HasValue || margin.Top.HasValue || margin.Right.HasValue || margin.Bottom.HasValue);
      }

      // Given the maximum width that this cell can extend to and our style properties, I set the correct width for this cell in our own bounding box.
      private void SetWidth(TableView table, double maxWidth)
      {
         // A cell width in twips (or with no unit) is the starting width, and the grid can widen
         // it. Under autofit with IgnoreCellWidth, the width is capped by the grid's suggested
         // width for the span.
         if (YH != null)
         {
            if (YH.Type == null || !YH.Type.HasValue || YH.Type.Value == TableWidthUnitValues.Dxa)
            {
               BoundingBox.Width = JDD.E(YH.Width.Value) / 20.0 * JDD.B;

               if (table.ColumnGrid.Count > 0)
               {
                  int column = this.TI;

                  if (column < table.ColumnGrid.Count)
                  {
                     if (table.ColumnGrid[column] > BoundingBox.Width)
                     {
                        BoundingBox.Width = table.ColumnGrid[column];
                     }
                     else if (table.XH == IGTableLayoutType.Auto)
                     {
                        if (table.ColumnGrid.IgnoreCellWidth)
                        {
                           double suggestedWidth = table.ColumnGrid.GetColumnSum(column, RI);

                           if (suggestedWidth > 0)
                           {
                              if (BoundingBox.Width > suggestedWidth)
                              {
                                 BoundingBox.Width = suggestedWidth;
                              }
                           }
                        }
                     }
                  }

                  if (table.XH == IGTableLayoutType.Fixed)
                  {
                     // For a fixed layout whose columns are wider than the available width and end within the page,
                     // but past the region available for text, proportionally reduce the width of the cell.
                     double tableWidth = table.ColumnGrid.Sum;
                     double tableRight = table.BoundingBox.X + tableWidth;

                     // A fixed-layout table wider than the available width is scaled down, but
                     // only when it ends within TN.L and past F plus H. For example, with a grid
                     // of 600 and maxWidth of 480, each cell is scaled by 0.8.
                     if ((tableWidth > maxWidth) && (tableRight <= table.BindingElement.SP.TN.L))
                     {
                        OTD pageInformation = table.BindingElement.SP.TN.O;

                        if (tableRight > (pageInformation.F + pageInformation.H))
                        {
                           BoundingBox.Width *= maxWidth / tableWidth;
                        }
                     }
                  }
               }

               return;
            }
         }

         // Otherwise use the grid or the remaining space available
         if (table.ColumnGrid.Count == 0)
         {
            BoundingBox.Width = maxWidth;
         }
         else
         {
            int column = this.TI;

            // A cell beyond the last grid column takes the full remaining width.
            if (column >= table.ColumnGrid.Count)
            {
               BoundingBox.Width = maxWidth;
            }
            else
            {
               if (table.ColumnGrid[column] > 0)
               {
                  BoundingBox.Width = table.ColumnGrid[column];
               }
               else
               {
                  BoundingBox.Width = maxWidth / table.ColumnGrid.Count;
               }

               // A cell spanning RI columns adds the widths of the following grid columns, limited
               // to the end of the grid. For example, a span of 3 starting at column 1 adds
               // columns 2 and 3.
               if (RI > 1)
               {
                  for (int i = System.Math.Min(column + RI, table.ColumnGrid.Count), ci = column + 1; ci < i; ++ci)
                  {
                     BoundingBox.Width += table.ColumnGrid[ci];
                  }
               }
            }
         }
      }

      [
         SuppressMessage
         (
            "Microsoft.Maintainability",
            "CA1502:AvoidExcessiveComplexity",
            Justification = "Impossible to reduce the complexity, this code is easy to understand."
         ),
         SuppressMessage
         (
            "Microsoft.Maintainability",
            "CA1505:AvoidUnmaintainableCode",
            Justification = "This is easily mainatainable."
         )
      ]
      private void ResolveBorders(bool isLastRow, bool isLastCell, TableView table, FlowDirection flow)
      {
         /*
         * This method handles borders for the given cell.
         * isLastRow - Indicates whether we are on the last row of the table.
         * isLastCell - Indicates whether we are the last cell on the row.
         * table - This is the parent table containing us.
         * flow - The flow direction to apply to things.
         */

         // Work on a local copy because if we change anything we'll want to assign it to the actual backing border.
         DID localBorder;

         // Gather any information about who is over or to the left of the one we're about to create.
         KWC toLeft = this.Previous as KWC;
         // This is the row above ours.
         LYC aboveRow = this.Parent.Previous as LYC;
         // This is the table border exception that applies to us.
         AFD tableException = this.TableBorderException ?? table.Border;
         // When the cell has no border and no table border exception applies, the method returns
         // here and the cell keeps a null Border. Every caller that reads Border must therefore
         // handle null.
         bool borderChanged;

         if (this.Border == null)
         {
            if (tableException == null)
            {
               // Not gonna do any more work if there's nothing to lay out for this guy.
               return;
            }

            // A new border is built from the exception. It is assigned only if at least one edge
            // was actually taken, so a cell whose exception has only placeholder edges keeps a
            // null Border.
            borderChanged = false;
            localBorder = new DID();

            if (flow == FlowDirection.LeftToRight)
            {
               if (toLeft == null)
               {
                  // We're the first cell in the row.
                  if (!PKD.P(tableException.Left))
                  {
                     localBorder.Left = tableException.Left;
                     borderChanged = true;
                  }

                  if (isLastCell)
                  {
                     if (!PKD.P(tableException.Right))
                     {
                        localBorder.Right = tableException.Right;
                        borderChanged = true;
                     }
                  }
                  else
                  {
                     /* 
                     * We're not the last cell in the row.
                     * If the table border exceptions include information about the 'Inside-Vertical', assume that is what we want.
                     */
                     if (table.UH != 0)
                     {
                        if (!PKD.P(tableException.InsideV))
                        {
                           localBorder.Right = tableException.InsideV;
                           borderChanged = true;
                        }
                     }
                  }
               }
               else
               {
                  if (isLastCell)
                  {
                     if (!PKD.P(tableException.Right))
                     {
                        localBorder.Right = tableException.Right;
                        borderChanged = true;
                     }

                     // We also need to make sure that the border between us and our previous neighbor is set.
                     if ((table.UH != 0) || ((toLeft.Border == null) || (toLeft.Border.Right == null)))
                     {
                        if (!PKD.P(tableException.InsideV))
                        {
                           // The last cell also writes the inside-vertical edge onto the right
                           // side of its left neighbour. This way the edge between the two cells
                           // is always drawn on the left cell, whichever of them was built first.
                           double ignored = toLeft.AJ(IGBorderEdgeType.Right, tableException.InsideV);
                        }
                     }
                  }
                  else
                  {
                     // We're doing interior cells since we're neither the last nor the first cell in each row.
                     if (!PKD.P(tableException.InsideV))
                     {
                        if (toLeft.Border == null || toLeft.Border.Right == null)
                        {
                           // An interior cell fills its left neighbour's right edge only when that
                           // edge was never set. A border chosen explicitly on the neighbour is
                           // not overwritten.
                           double ignored = toLeft.AJ(IGBorderEdgeType.Right, tableException.InsideV);
                        }

                        if (table.UH != 0)
                        {
                           localBorder.Right = tableException.InsideV;
                           borderChanged = true;
                        }
                     }
                  }
               }
            }
            else
            {
               // Right to left mirrors everything happening above.
               if (toLeft == null)
               {
                  if (!PKD.P(tableException.Right))
                  {
                     localBorder.Right = tableException.Right;
                     borderChanged = true;
                  }

                  if (isLastCell)
                  {
                     if (!PKD.P(tableException.Left))
                     {
                        localBorder.Left = tableException.Left;
                        borderChanged = true;
                     }
                  }
                  else if (table.UH != 0)
                  {
                     if (!PKD.P(tableException.InsideV))
                     {
                        localBorder.Left = tableException.InsideV;
                        borderChanged = true;
                     }
                  }
               }
               else
               {
                  if (isLastCell)
                  {
                     if (!PKD.P(tableException.Left))
                     {
                        localBorder.Left = tableException.Left;
                        borderChanged = true;
                     }

                     // We also need to make sure that the border between us and our previous neighbor is set.
                     if ((table.UH != 0) || ((toLeft.Border == null) || (toLeft.Border.Left == null)))
                     {
                        if (!PKD.P(tableException.InsideV))
                        {
                           // In right-to-left flow the shared edge is kept on the neighbour's Left
                           // side, which mirrors the left-to-right rule above.
                           double ignored = toLeft.AJ(IGBorderEdgeType.Left, tableException.InsideV);
                        }
                     }
                  }
                  else
                  {
                     // We're doing interior cells since we're neither the last nor the first cell in each row.
                     if (!PKD.P(tableException.InsideV))
                     {
                        if (toLeft.Border == null || toLeft.Border.Left == null)
                        {
                           toLeft.AJ(IGBorderEdgeType.Left, tableException.InsideV);
                        }

                        if (table.UH != 0)
                        {
                           localBorder.Left = tableException.InsideV;
                           borderChanged = true;
                        }
                     }
                  }
               }
            }

            // Work on the rows now.  Right-to-left is a concept that applies only horizontally.
            if (isLastRow)
            {
               // We're last row.
               if (!PKD.P(tableException.Bottom))
               {
                  localBorder.Bottom = tableException.Bottom;
                  borderChanged = true;
               }
            }
            else
            {
               // We're in the middle somewhere.
               if (!PKD.P(tableException.InsideH))
               {
                  localBorder.Bottom = tableException.InsideH;
                  borderChanged = true;
               }
            }

            // See if we have anyone above us?
            if (aboveRow == null)
            {
               // We're the first row.
               if (!PKD.P(tableException.Top))
               {
                  localBorder.Top = tableException.Top;
                  borderChanged = true;
               }
            }
            else
            {
               // The cell spans RI grid columns, so each distinct cell above it across that span
               // receives the inside-horizontal edge as its bottom. newSource skips a wide cell
               // above that covers several of those columns, so it is only updated once.
               KWC chain;
               int column = this.TI;
               KWC newSource = null;

               for (int i = column; i < (column + this.RI); ++i)
               {
                  chain = aboveRow.FK(i);

                  if ((chain != null) && (chain != newSource))
                  {
                     newSource = chain;

                     if (chain.TableBorderException != null)
                     {
                        // An exception defined on the cell above takes precedence over this cell's
                        // own for the edge the two cells share.
                        tableException = chain.TableBorderException;
                     }

                     if ((table.UH != 0) || ((chain.Border == null) || (chain.Border.Bottom == null)))
                     {
                        if (!PKD.P(tableException.InsideH))
                        {
                           double ignored = chain.AJ(IGBorderEdgeType.Bottom, tableException.InsideH);
                        }
                     }
                  }
               }
            }

            if (borderChanged)
            {
               this.Border = localBorder;
            }
         }
         else
         {
            // When UH is nonzero, each missing side of an existing border is filled from the
            // exception. The neighbouring cells are left untouched.
            if (table.UH != 0)
            {
               // Plug the missing pieces of our border from the table border exception.
               if (tableException != null)
               {
                  if (flow == FlowDirection.LeftToRight)
                  {
                     if (toLeft == null)
                     {
                        if (this.Border.Left == null)
                        {
                           if (!PKD.P(tableException.Left))
                           {
                              this.Border.Left = tableException.Left;
                           }
                        }

                        if (isLastCell)
                        {
                           if (this.Border.Right == null)
                           {
                              if (!PKD.P(tableException.Right))
                              {
                                 this.Border.Right = tableException.Right;
                              }
                           }
                        }
                        else
                        {
                           if (this.Border.Right == null)
                           {
                              if (!PKD.P(tableException.InsideV))
                              {
                                 this.Border.Right = tableException.InsideV;
                              }
                           }
                        }
                     }
                     else
                     {
                        if (isLastCell)
                        {
                           if ((this.Border.Right == null) && (!PKD.P(tableException.Right)))
                           {
                              this.Border.Right = tableException.Right;
                           }
                        }
                        else
                        {
                           if (!PKD.P(tableException.InsideV))
                           {
                              if (this.Border.Left == null)
                              {
                                 this.Border.Left = tableException.InsideV;
                              }

                              if (this.Border.Right == null)
                              {
                                 this.Border.Right = tableException.InsideV;
                              }
                           }
                        }
                     }
                  }
                  else
                  {
                     if (toLeft == null)
                     {
                        if (this.Border.Right == null)
                        {
                           if (!PKD.P(tableException.Right))
                           {
                              this.Border.Right = tableException.Right;
                           }
                        }

                        if (isLastCell)
                        {
                           if (this.Border.Left == null)
                           {
                              if (!PKD.P(tableException.Left))
                              {
                                 this.Border.Left = tableException.Left;
                              }
                           }
                        }
                        else if (this.Border.Left == null)
                        {
                           if (!PKD.P(tableException.InsideV))
                           {
                              this.Border.Left = tableException.InsideV;
                           }
                        }
                     }
                     else
                     {
                        if (isLastCell)
                        {
                           if ((this.Border.Left == null) && (!PKD.P(tableException.Left)))
                           {
                              this.Border.Left = tableException.Left;
                           }
                        }
                        else
                        {
                           if (!PKD.P(tableException.InsideV))
                           {
                              if (this.Border.Left == null)
                              {
                                 this.Border.Left = tableException.InsideV;
                              }

                              if (this.Border.Right == null)
                              {
                                 this.Border.Right = tableException.InsideV;
                              }
                           }
                        }
                     }
                  }

                  // Don't bother updating the neighbors on top or bottom because they will plug into these again anyway when they call this method to handle their own borders.
                  if (aboveRow == null)
                  {
                     if (this.Border.Top == null)
                     {
                        if (!PKD.P(tableException.Top))
                        {
                           this.Border.Top = tableException.Top;
                        }
                     }

                     if (isLastRow)
                     {
                        if (this.Border.Bottom == null)
                        {
                           if (!PKD.P(tableException.Bottom))
                           {
                              this.Border.Bottom = tableException.Bottom;
                           }
                        }
                     }
                     else
                     {
                        if (!PKD.P(tableException.InsideH))
                        {
                           if (this.Border.Top == null)
                           {
                              this.Border.Top = tableException.InsideH;
                           }

                           if (this.Border.Bottom == null)
                           {
                              this.Border.Bottom = tableException.InsideH;
                           }
                        }
                     }
                  }
                  else
                  {
                     if (isLastRow)
                     {
                        if (this.Border.Bottom == null)
                        {
                           if (!PKD.P(tableException.Bottom))
                           {
                              this.Border.Bottom = tableException.Bottom;
                           }
                        }
                     }
                     else
                     {
                        if (!PKD.P(tableException.InsideH))
                        {
                           if (this.Border.Top == null)
                           {
                              this.Border.Top = tableException.InsideH;
                           }

                           if (this.Border.Bottom == null)
                           {
                              this.Border.Bottom = tableException.InsideH;
                           }
                        }
                     }
                  }
               }
            }
            else
            {
               // We've already got a border, and we're just plugging in missing pieces from the table exception.
               bool leftToRight = flow == FlowDirection.LeftToRight;
               // These are the items that correspond with horizontal information to be exchanged
               PKD previousBorder = null;
               // When UH is zero, the edge shared with the left neighbour is resolved between the
               // two cells. The winner is kept on the neighbour, and this cell's own side is
               // cleared.
               PKD thisBorder = null;
               double shift;

               if (toLeft == null)
               {
                  if (tableException != null)
                  {
                     if (leftToRight)
                     {
                        // We're the first cell in the row.
                        if (this.Border.Left == null)
                        {
                           if (!PKD.P(tableException.Left))
                           {
                              this.Border.Left = tableException.Left;
                           }
                        }
                     }
                     else
                     {
                        // Do the opposite mirroring of the previous rule
                        if (this.Border.Right == null)
                        {
                           if (!PKD.P(tableException.Right))
                           {
                              this.Border.Right = tableException.Right;
                           }
                        }
                     }
                  }
               }
               else
               {
                  if (leftToRight)
                  {
                     // L is called on the shared side before it is read, and again on the top
                     // before it is compared at 2786. Both calls must stay ahead of their reads.
                     this.Border.L(IGBorderEdgeType.Left);
                     previousBorder = toLeft.Border == null ? null : toLeft.Border.Right;
                     thisBorder = this.Border.Left;
                  }
                  else
                  {
                     this.Border.L(IGBorderEdgeType.Right);
                     previousBorder = toLeft.Border == null ? null : toLeft.Border.Left;
                     thisBorder = this.Border.Right;
                  }

                  if ((!PKD.P(previousBorder)) && (!PKD.P(thisBorder)))
                  {
                     // Since both us and the cell to our left have actual borders on the shared edge, the one that wins is placed on our neighbor.
                     if (PKD.S(previousBorder, thisBorder) == 1)
                     {
                        toLeft.AJ(leftToRight ? IGBorderEdgeType.Right : IGBorderEdgeType.Left, thisBorder);
                     }

                     shift = AJ(leftToRight ? IGBorderEdgeType.Left : IGBorderEdgeType.Right, null);
                  }
                  else
                  {
                     if (previousBorder == null && (!PKD.P(thisBorder)))
                     {
                        toLeft.AJ(leftToRight ? IGBorderEdgeType.Right : IGBorderEdgeType.Left, thisBorder);
                        AJ(leftToRight ? IGBorderEdgeType.Left : IGBorderEdgeType.Right, null);
                     }
                     else if (tableException != null && thisBorder == null)
                     {
                        // This branch applies when this cell has no edge and the neighbour has
                        // only a placeholder. The table's inside-vertical edge is then used as the
                        // shared edge.
                        if (PKD.P(previousBorder))
                        {
                           if (!PKD.P(tableException.InsideV))
                           {
                              shift = toLeft.AJ(leftToRight ? IGBorderEdgeType.Right : IGBorderEdgeType.Left, tableException.InsideV);
                           }
                        }
                     }
                  }
               }

               // See what we should do with the outer edge here
               if (isLastCell)
               {
                  if (tableException != null)
                  {
                     if (leftToRight)
                     {
                        if (this.Border.Right == null)
                        {
                           if (!PKD.P(tableException.Right))
                           {
                              this.Border.Right = tableException.Right;
                           }
                        }
                     }
                     else
                     {
                        if (this.Border.Left == null)
                        {
                           if (!PKD.P(tableException.Left))
                           {
                              this.Border.Left = tableException.Left;
                           }
                        }
                     }
                  }
               }

               // Now to see what we do with the top and bottom.
               // First, the top.
               if (aboveRow == null)
               {
                  if (tableException != null)
                  {
                     if (this.Border.Top == null)
                     {
                        if (!PKD.P(tableException.Top))
                        {
                           this.Border.Top = tableException.Top;
                        }
                     }
                  }
               }
               else
               {
                  KWC newSource = null;
                  int column = this.TI;
                  double thickness;

                  for (int i = column; i < (column + this.RI); ++i)
                  {
                     toLeft = aboveRow.FK(i);

                     if (toLeft != null && toLeft != newSource)
                     {
                        // Reset the thickness in case we don't find any previous cell with that border.
                        thickness = 0;

                        // Set this to the 'new' source just in case we loop around again because of a horizontal span.
                        newSource = toLeft;
                        previousBorder = toLeft.Border == null ? null : toLeft.Border.Bottom;

                        this.Border.L(IGBorderEdgeType.Top);

                        // The shared top edge is resolved against the bottom edge of each distinct
                        // cell above. The winning edge is moved onto that cell's bottom.
                        if (!PKD.P(previousBorder) && !PKD.P(this.Border.Top))
                        {
                           // See who wins the battle between us and the previous row cell for the same grid column
                           if (PKD.S(previousBorder, this.Border.Top) == 1)
                           {
                              thickness = toLeft.AJ(IGBorderEdgeType.Bottom, this.Border.Top);
                           }
                        }
                        else if (previousBorder == null)
                        {
                           if (!PKD.P(this.Border.Top))
                           {
                              thickness = toLeft.AJ(IGBorderEdgeType.Bottom, this.Border.Top);
                           }
                           else if (tableException != null)
                           {
                              if (!PKD.P(tableException.InsideH))
                              {
                                 thickness = toLeft.AJ(IGBorderEdgeType.Bottom, tableException.InsideH);
                              }
                           }
                        }
                        else if (PKD.P(previousBorder))
                        {
                           if (!PKD.P(this.Border.Top))
                           {
                              thickness = toLeft.AJ(IGBorderEdgeType.Bottom, this.Border.Top);
                           }
                        }

                        // If the thickness adjusted the vertical area, move things down accordingly.
                        if (thickness != 0)
                        {
                           this.Parent.BoundingBox.Y += thickness;
                           this.BindingElement.SP.TN.N.Y += thickness;
                           toLeft = this.Previous as KWC;

                           while (toLeft != null)
                           {
                              if (toLeft.QI != IGTableCellVerticalMergeType.Continue)
                              {
                                 toLeft.LE(0, thickness);
                              }

                              toLeft = toLeft.Previous as KWC;
                           }
                        }
                     }
                  }

                  // The cells above now carry the shared edge.
                  this.Border.Top = null;
               }

               // Now the bottom...
               if (isLastRow)
               {
                  if (tableException != null)
                  {
                     if (this.Border.Bottom == null)
                     {
                        if (!PKD.P(tableException.Bottom))
                        {
                           this.Border.Bottom = tableException.Bottom;
                        }
                     }
                  }
               }
            }
         }
      }

      // This function moves the content of the table cell vertically based on the alignment value passed in.
      // It is expected that the BoundingBox variable is correctly set before this call is made.
      private void AlignContent(TableVerticalAlignmentValues alignment)
      {
         // Alignment moves the content as a whole inside BoundingBox, so the box must already have
         // its final height.
         double shift = 0.0;
         RZC contentBounds = this.CE;
         DQC element;

         switch (alignment)
         {
            case TableVerticalAlignmentValues.Top:
               // Just put us at the top of our bounding box
               shift = System.Math.Round(this.BoundingBox.Y - contentBounds.Y, 12);

               if (this.Margin != null)
               {
                  if (this.Margin.Top.HasValue)
                  {
                     shift += this.Margin.Top.Value;
                  }
               }

               break;

            case TableVerticalAlignmentValues.Center:
               // For center alignment, the content is centred in the box. For example, with a box
               // at Y 100 and height 40, and content 20 high at Y 100, the shift is 10.
               shift = System.Math.Round((this.BoundingBox.Y - contentBounds.Y) + ((this.BoundingBox.Height - contentBounds.Height) / 2), 12);

               // When content taller than the box would be moved above the box top, the shift is
               // set to 0, which keeps the content top-aligned.
               if (shift < 0.0)
               {
                  if (this.Content.Count > 0)
                  {
                     if ((contentBounds.Y + shift) <= this.BoundingBox.Y)
                     {
                        shift = 0.0;
                     }
                  }
               }

               break;

            case TableVerticalAlignmentValues.Bottom:
               // For bottom alignment, the content bottom is placed at the box bottom less the
               // bottom margin.
               shift = System.Math.Round((this.BoundingBox.Y + this.BoundingBox.Height) - (contentBounds.Y + contentBounds.Height), 12);

               if (this.Margin != null)
               {
                  if (this.Margin.Bottom.HasValue)
                  {
                     shift -= this.Margin.Bottom.Value;
                  }
               }

               break;
         }

         if (shift != 0)
         {
            foreach (DQC item in this.Content)
            {
               element = item;
               element.LE(0, shift);
            }
         }
      }

      // This is to perform the usual layout we normally employ for elements that need it.
      private void LayoutContent()
      {
         // The first item is laid out within the inner bounds, meaning inside the borders. Later
         // items get null, so each follows from the item before it.
         for (int i = 0; i < this.Content.Count; ++i)
         {
            if (i == 0)
            {
               Content[i].NE(this.InnerBounds);
            }
            else
            {
               Content[i].NE(null);
            }
         }
      }

      // This will match the given cell's borders to those of the current cell, and optionally do the same for the neighbours in the row.
      private void MatchBorders(KWC other, bool recurse)
      {
         KWC sameDirection;
         KWC theirDirection;

         // Do the neighbours first, then do the rest
         if (recurse)
         {
            sameDirection = this.Previous as KWC;
            theirDirection = other.Previous as KWC;

            // Only match while both cells have a neighbour in this direction.
            while ((sameDirection != null) && (theirDirection != null))
            {
               sameDirection.MatchBorders(theirDirection, false);
               sameDirection = sameDirection.Previous as KWC;
               theirDirection = theirDirection.Previous as KWC;
            }

            sameDirection = this.Next as KWC;
            theirDirection = other.Next as KWC;

            while ((sameDirection != null) && (theirDirection != null))
            {
               sameDirection.MatchBorders(theirDirection, false);
               sameDirection = sameDirection.Next as KWC;
               theirDirection = theirDirection.Next as KWC;
            }
         }

         KWC parentKWC = this.UI ?? this;
         DID border = parentKWC.Border;

         if (border != null)
         {
            // A Continue cell on the other row becomes a Restart cell that takes this cell's merge
            // owner border, because its owner lies on the other side of the split.
            if (other.QI == IGTableCellVerticalMergeType.Continue)
            {
               other.QI = IGTableCellVerticalMergeType.Restart;
               double changeOfStuff = other.AJ(IGBorderEdgeType.Left, border.Left);
               changeOfStuff = other.AJ(IGBorderEdgeType.Top, border.Top);
               changeOfStuff = other.AJ(IGBorderEdgeType.Right, border.Right);

               if ((other.Border == null) || (PKD.P(other.Border.Bottom)))
               {
                  changeOfStuff = other.AJ(IGBorderEdgeType.Bottom, border.Bottom);
               }
            }
         }

         parentKWC = parentKWC.GetCellAbove(true);

         if (parentKWC == null)
         {
            return;
         }

         border = parentKWC.Border;
         // The other cell's top edge is the bottom of the owner above. If that bottom is only a
         // placeholder, the inside-horizontal edge is used instead.
         AFD tableBorderException = parentKWC.TableBorderException ?? parentKWC.Parent.Parent.Border;
         PKD bottom = ((border != null) && (!PKD.P(border.Bottom))) ? border.Bottom : ((tableBorderException == null) ? null : tableBorderException.InsideH);

         double changeOfThings = other.AJ(IGBorderEdgeType.Top, bottom);
      }

      private KWC GetCellAbove(bool resolveMerge)
      {
         // Find the cell above us using the starting column.
         LYC aboveRow = this.Parent.Previous as LYC;

         if (aboveRow == null)
         {
            return null;
         }

         int column = this.TI;
         KWC result = aboveRow.FK(column);

         // The cell above is found by this cell's starting grid column. When resolveMerge is true,
         // the result is that cell's merge owner, which can be null if the merge chain is broken.
         return ((result == null) || !resolveMerge) ? result : result.UI;
      }
   }
} //KWC
