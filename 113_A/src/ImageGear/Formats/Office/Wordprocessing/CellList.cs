/*
 * Holds the widths of a table's grid columns and fits them to a printable area. ValidateCellWidth
 * reads the explicit widths of one TableRow's cells and compares them with the stored widths. It
 * may scale the stored widths in place and change the caller's widthToFit, so Sum and GetColumnSum
 * called afterwards return adjusted values. IgnoreCellWidth is only ever set to true, so once
 * raised it stays raised for this list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using DocumentFormat.OpenXml;
using Ap = DocumentFormat.OpenXml.ExtendedProperties;
using DocumentFormat.OpenXml.Wordprocessing;
namespace ImageGear.Formats.Office.Wordprocessing
{
    internal class CellList :List<double>
    {
        #region Constructors
        public CellList()
            : base()
        { }

        public CellList(IEnumerable<double> collection)
            : base(collection)
        { }
        #endregion //Constructors

        #region Properties
        /// <summary>
        /// Recomputed on every read; an empty list gives 0.
        /// </summary>
        public double Sum
        {
            get
            {
                double result = 0;
                foreach (double value in this)
                    result += value;
                return result;
            }
        }

        private bool ignoreCellWidth = false;
        public bool IgnoreCellWidth
        {
            get { return ignoreCellWidth; }
            private set { ignoreCellWidth = value; }
        }
        #endregion //Properties

        #region Methods
        /// <summary>
        /// For startColumn 2 and count 3 it adds entries 2, 3 and 4, stopping early at the end of
        /// the list. A count of 0 or 1 still returns the single entry at startColumn.
        /// </summary>
        public double GetColumnSum(int startColumn, int count)
        {
            if (count == 1)
                return this[startColumn];

            double sum = this[startColumn];
            int index = startColumn + 1;
            int toColumn = Math.Min(index + count - 1, this.Count);
            while (index < toColumn)
                sum += this[index++];
            return sum;
        }

        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Impossible to reduce the complexity, this code is easy to understand.")]
        public void ValidateCellWidth(TableRow row, ref double widthToFit, double curX, double pageLeft, double printingAreaLeft, double printingAreaWidth)
        {
            double rowWidth = this.Sum;

            // The whole row is shrunk first only when widthToFit, the current position (unless it
            // is 0) and the row's total width all run past printingAreaWidth from pageLeft.
            if ((pageLeft + widthToFit) > printingAreaWidth &&
                (curX == 0 || (pageLeft + curX) > printingAreaWidth) && pageLeft + rowWidth > printingAreaWidth)
            {
                widthToFit = printingAreaLeft - pageLeft;

                if (rowWidth > widthToFit)
                {
                    // For widths 100 and 200 with widthToFit 150, k is 0.5, giving 50 and 100 and
                    // a rowWidth of 150.
                    double k = widthToFit / rowWidth;

                    rowWidth = 0;
                    for (int i = 0; i < Count; ++i)
                    {
                        this[i] *= k;
                        rowWidth += this[i];
                    }
                }
            }
            int index;
            List<double> widths = new List<double>();

            // Builds one entry per grid column: a converted dxa width, or -1 as a marker when no
            // usable width is given. A cell spanning n columns adds n-1 zeros after it, and
            // elements other than TableCell add nothing.
            foreach (OpenXmlElement element in row.Elements())
            {
                TableCell cell = element as TableCell;
                if (cell != null)
                {
                    TableCellProperties cellProperties = cell.TableCellProperties;
                    if (cellProperties != null)
                    {
                        if (cellProperties.TableCellWidth != null && cellProperties.TableCellWidth.Width != null && cellProperties.TableCellWidth.Width.HasValue)
                        {
                            if (cellProperties.TableCellWidth.Type == null || !cellProperties.TableCellWidth.Type.HasValue)
                                widths.Add(JDD.E(cellProperties.TableCellWidth.Width.Value) / 20 * JDD.B);// By spec. the default type of a cell width is dxa
                            else
                            {
                                if (cellProperties.TableCellWidth.Type.Value == TableWidthUnitValues.Dxa)
                                    widths.Add(JDD.E(cellProperties.TableCellWidth.Width.Value) / 20 * JDD.B);
                                else
                                    widths.Add(-1);
                            }
                        }
                        else
                            widths.Add(-1);
                        index = 1;
                        if (cellProperties.GridSpan != null && cellProperties.GridSpan.Val != null)
                        {
                            if (cellProperties.GridSpan.Val.Value > 1)
                            {
                                index = cellProperties.GridSpan.Val.Value;
                            }
                        }
                        for (int i = 1; i < index; i++)
                        {
                            widths.Add(0);
                        }
                    }
                    else
                        widths.Add(-1);
                }                
            }

            int curCount = Count;

            // When the row covers fewer columns than the list holds, the uncovered trailing widths
            // leave rowWidth and only covered columns are compared and scaled below.
            if (widths.Count < curCount)
            {
                for (int i = curCount - 1; i >= widths.Count; i--)
                {
                    rowWidth -= this[i];
                }
                curCount = widths.Count;
            }

            double widthSum = 0;
            for (index = 0; index < curCount; ++index)
            {
                // A -1 marker takes the stored width, so such a cell neither adds to nor takes
                // from the comparison.
                if (widths[index] == -1)
                    widths[index] = this[index];
                widthSum += widths[index];
            }

            // Declared widths wider than the grid are kept if they fit the area. Otherwise the
            // grid widths are used instead, and they are scaled down only when they also overflow.
            if (widthSum > rowWidth)
            {
                if ((pageLeft + widthSum) <= printingAreaWidth)
                    return;
                IgnoreCellWidth = true;
                if ((pageLeft + rowWidth) <= printingAreaWidth)
                    return;

                widthToFit = printingAreaLeft - pageLeft;
                double k = widthToFit / rowWidth;
                for (index = 0; index < curCount; ++index)
                {
                    this[index] *= k;
                }
            }
            else if (Math.Round(widthSum, 12) == Math.Round(rowWidth, 12) && (pageLeft + rowWidth) > printingAreaWidth)
            {
                // The sums are compared after rounding to 12 decimal places, so tiny
                // floating-point differences from summation order count as equal.
                widthToFit = printingAreaLeft - pageLeft;
                double k = widthToFit / rowWidth;
                for (index = 0; index < curCount; ++index)
                {
                    this[index] *= k;
                }
                IgnoreCellWidth = true;
            }
        }
        #endregion
    }
}
