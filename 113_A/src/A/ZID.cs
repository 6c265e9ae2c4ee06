/*
 * Builds ZID drawing records from a worksheet's drawings part and later places their content onto
 * pages. G walks the anchor children once and sends absolute, one-cell and two-cell anchors to
 * separate builders. Each builder works out a begin and end cell and a bounds OTD, asks HID.JE for
 * the ESC content, and hands the record to sheet.EB, dropping anchors with missing position data
 * or null content. H runs per page: it keeps the drawings in sheet.Drawings whose cell range
 * overlaps the page, shifts each copied element by the page offset and appends it to page.L.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.TextFormatting;
using DocumentFormat.OpenXml.Packaging;

namespace A
{
    /// <summary>
    /// Only the anchor builders below create instances, through the private constructor, and each
    /// checks that content is non-null first, so every ZID they register holds an ESC.
    /// </summary>
    internal class ZID
    {
        /// <summary>
        /// Cell range of the drawing, which H tests against the page range. Values read by
        /// ReadMarker are one-based because it adds 1 to the marker ids.
        /// </summary>
        private uint beginColumn;
        private uint beginRow;
        private uint endColumn;
        private uint endRow;
        /// <summary>
        /// Position and size computed by the anchor builders; in AddTwoCellAnchor this is the
        /// unrotated and unswapped rectangle.
        /// </summary>
        private OTD boundingBox;
        private ESC content;

        private ZID(uint beginColumn, uint beginRow, uint endColumn, uint endRow, ESC content, OTD boundingBox)
        {
            BeginColumn = beginColumn;
            BeginRow = beginRow;
            EndColumn = endColumn;
            EndRow = endRow;
            Content = content;
            BoundingBox = boundingBox;
        }

        public uint BeginColumn
        {
            get
            {
                return this.beginColumn;
            }
            private set
            {
                this.beginColumn = value;
            }
        }

        public uint BeginRow
        {
            get
            {
                return this.beginRow;
            }
            private set
            {
                this.beginRow = value;
            }
        }

        public uint EndColumn
        {
            get
            {
                return this.endColumn;
            }

            private set
            {
                this.endColumn = value;
            }
        }

        public uint EndRow
        {
            get
            {
                return this.endRow;
            }

            private set
            {
                this.endRow = value;
            }
        }

        public OTD BoundingBox
        {
            get
            {
                return this.boundingBox;
            }

            private set
            {
                this.boundingBox = value;
            }
        }

        public ESC Content
        {
            get
            {
                return this.content;
            }

            private set
            {
                this.content = value;
            }
        }

        /// <summary>
        /// Entry point for loading; a null drawings part means the sheet has no drawings, and the
        /// true/false result of LoadWorksheetDrawing is ignored here.
        /// </summary>
        public static void G(DrawingsPart drawingsPart, GXC sheet)
        {
            if (drawingsPart == null)
            {
                return;
            }
            LoadWorksheetDrawing(drawingsPart.WorksheetDrawing, sheet);
        }

        /// <summary>
        /// Does nothing when the sheet has no drawings. The rectangle passed to OTC.AG starts at
        /// sheet.T and sheet.U, the same values AddAbsoluteAnchor adds to its positions.
        /// </summary>
        public static void H(MZC page, GXC sheet)
        {
            if (sheet.Drawings == null || sheet.Drawings.Count == 0)
            {
                return;
            }
            OTD endCell = sheet.HB(page.EndColumn, page.EndRow);
            // JB is asked for the span from cell 1,1 up to the cell before the page start; every
            // element is shifted back by this amount.
            Size offset = sheet.JB(1, 1, page.BeginColumn - 1, page.BeginRow - 1);
            double left = sheet.T;
            double top = sheet.U;
            // Right and bottom limits come from the page's end cell minus that same offset, so the
            // limits and the shifted elements use the same origin.
            double right = endCell.F - offset.Width;
            double bottom = endCell.G - offset.Height;
            foreach (ZID drawing in sheet.Drawings)
            {
                // Closed-interval overlap test on both axes; for example, a drawing in columns 3
                // to 5 and a page in columns 5 to 10 overlap because 3 <= 10 and 5 >= 5.
                if (drawing.BeginColumn <= page.EndColumn && drawing.EndColumn >= page.BeginColumn && drawing.BeginRow <= page.EndRow && drawing.EndRow >= page.BeginRow)
                {
                    // The stored Content is passed through XD with this page's SvgDocument, and a
                    // result that is not an ESC is skipped.
                    ESC element = drawing.Content.XD(page.SvgDocument) as ESC;
                    if (element != null)
                    {
                        element.BE(-offset.Width, -offset.Height);
                        // OG is set only when the shifted bounding box crosses any of the four
                        // limits; drawings fully inside keep their existing OG.
                        if (element.BoundingBox.F < left || element.BoundingBox.G < top || element.BoundingBox.F + element.BoundingBox.H > right || element.BoundingBox.G + element.BoundingBox.I > bottom)
                        {
                            element.OG = OTC.AG(page.SvgDocument, null, new OTD(left, top, right - left, bottom - top), null);
                        }
                        // YD runs before the binding element is appended to the page.
                        element.YD();
                        page.L.AppendChild(element.BindingElement);
                    }
                }
            }
        }

        /// <summary>
        /// Returns false only when there is no WorksheetDrawing. Children other than the three
        /// anchor kinds are ignored.
        /// </summary>
        private static bool LoadWorksheetDrawing(DocumentFormat.OpenXml.Drawing.Spreadsheet.WorksheetDrawing worksheetDrawing, GXC sheet)
        {
            if (worksheetDrawing == null)
            {
                return false;
            }
            // One context from sheet.CB(Size.Empty) is shared by every anchor in this drawing.
            OIE context = sheet.CB(Size.Empty);
            foreach (DocumentFormat.OpenXml.OpenXmlElement child in worksheetDrawing.Elements())
            {
                DocumentFormat.OpenXml.Drawing.Spreadsheet.AbsoluteAnchor absoluteAnchor = child as DocumentFormat.OpenXml.Drawing.Spreadsheet.AbsoluteAnchor;
                if (absoluteAnchor != null)
                {
                    AddAbsoluteAnchor(absoluteAnchor, sheet, context);
                    continue;
                }
                DocumentFormat.OpenXml.Drawing.Spreadsheet.OneCellAnchor oneCellAnchor = child as DocumentFormat.OpenXml.Drawing.Spreadsheet.OneCellAnchor;
                if (oneCellAnchor != null)
                {
                    AddOneCellAnchor(oneCellAnchor, sheet, context);
                    continue;
                }
                DocumentFormat.OpenXml.Drawing.Spreadsheet.TwoCellAnchor twoCellAnchor = child as DocumentFormat.OpenXml.Drawing.Spreadsheet.TwoCellAnchor;
                if (twoCellAnchor != null)
                {
                    AddTwoCellAnchor(twoCellAnchor, sheet, context);
                }
            }
            return true;
        }

        /// <summary>
        /// Absolute anchors give position and extent directly; any missing X, Y, Cx or Cy drops the
        /// anchor.
        /// </summary>
        private static void AddAbsoluteAnchor(DocumentFormat.OpenXml.Drawing.Spreadsheet.AbsoluteAnchor anchor, GXC sheet, OIE context)
        {
            DocumentFormat.OpenXml.Drawing.Spreadsheet.Position position = anchor.Position;
            DocumentFormat.OpenXml.Drawing.Spreadsheet.Extent extent = anchor.Extent;
            if (position == null || position.X == null || position.Y == null || extent == null || extent.Cx == null || extent.Cy == null)
            {
                return;
            }
            // Cx and Cy are integers, so this is integer division before the conversion to double:
            // 19050 gives 2, and 20000 also gives 2.
            double width = extent.Cx.Value / 9525L;
            double height = extent.Cy.Value / 9525L;
            Point topLeft = new Point(position.X.Value / 9525L, position.Y.Value / 9525L);
            uint beginColumn = 1;
            uint beginRow = 1;
            uint endColumn = 1;
            uint endRow = 1;
            double beginColumnOffset = 0;
            double beginRowOffset = 0;
            double endColumnOffset = 0;
            double endRowOffset = 0;
            // IB receives the top-left and bottom-right points before the sheet.T and sheet.U
            // shift below, so the cell lookup uses unshifted coordinates.
            sheet.IB(topLeft.X, topLeft.Y, out beginColumn, out beginColumnOffset, out beginRow, out beginRowOffset);
            Point bottomRight = new Point(topLeft.X + width, topLeft.Y + height);
            sheet.IB(bottomRight.X, bottomRight.Y, out endColumn, out endColumnOffset, out endRow, out endRowOffset);
            // The shift is applied only to the point given to HID.JE and stored as bounds.
            topLeft.X += sheet.T;
            topLeft.Y += sheet.U;
            ESC content = HID.JE(anchor, sheet, context, null, new OTD(topLeft.X, topLeft.Y, width, height));
            if (content == null)
            {
                return;
            }
            OTD bounds = new OTD(topLeft.X, topLeft.Y, width, height);
            sheet.EB(new ZID(beginColumn, beginRow, endColumn, endRow, content, bounds));
        }

        /// <summary>
        /// One-cell anchors take their start from a marker and their size from the extent; a
        /// missing marker or extent size drops the anchor.
        /// </summary>
        private static void AddOneCellAnchor(DocumentFormat.OpenXml.Drawing.Spreadsheet.OneCellAnchor anchor, GXC sheet, OIE context)
        {
            DocumentFormat.OpenXml.Drawing.Spreadsheet.MarkerType fromMarker = anchor.FromMarker;
            DocumentFormat.OpenXml.Drawing.Spreadsheet.Extent extent = anchor.Extent;
            if (fromMarker == null || extent == null || extent.Cx == null || extent.Cy == null)
            {
                return;
            }
            double width = extent.Cx.Value / 9525L;
            double height = extent.Cy.Value / 9525L;
            uint beginColumn = 1;
            uint beginRow = 1;
            uint endColumn = 1;
            uint endRow = 1;
            double columnOffset = 0;
            double rowOffset = 0;
            double endColumnOffset = 0;
            double endRowOffset = 0;
            ReadMarker(fromMarker, ref beginColumn, ref columnOffset, ref beginRow, ref rowOffset);
            // The marker's cell from sheet.HB plus the marker offsets gives the drawing's
            // top-left; the extent then gives the bottom-right point passed to IB.
            OTD cell = sheet.HB(beginColumn, beginRow);
            cell.X += columnOffset;
            cell.Y += rowOffset;
            Point bottomRight = new Point(cell.X + width, cell.Y + height);
            sheet.IB(bottomRight.X, bottomRight.Y, out endColumn, out endColumnOffset, out endRow, out endRowOffset);
            ESC content = HID.JE(anchor, sheet, context, null, new OTD(cell.X, cell.Y, width, height));
            if (content == null)
            {
                return;
            }
            OTD bounds = new OTD(cell.X, cell.Y, width, height);
            sheet.EB(new ZID(beginColumn, beginRow, endColumn, endRow, content, bounds));
        }

        /// <summary>
        /// Two-cell anchors need both markers. The size is the distance between the two adjusted
        /// corners.
        /// </summary>
        private static void AddTwoCellAnchor(DocumentFormat.OpenXml.Drawing.Spreadsheet.TwoCellAnchor anchor, GXC sheet, OIE context)
        {
            DocumentFormat.OpenXml.Drawing.Spreadsheet.MarkerType fromMarker = anchor.FromMarker;
            DocumentFormat.OpenXml.Drawing.Spreadsheet.MarkerType toMarker = anchor.ToMarker;
            if (fromMarker == null || toMarker == null)
            {
                return;
            }

            uint beginColumn = 1;
            uint beginRow = 1;
            uint endColumn = 1;
            uint endRow = 1;
            double beginColumnOffset = 0;
            double beginRowOffset = 0;
            double endColumnOffset = 0;
            double endRowOffset = 0;
            ReadMarker(fromMarker, ref beginColumn, ref beginColumnOffset, ref beginRow, ref beginRowOffset);
            ReadMarker(toMarker, ref endColumn, ref endColumnOffset, ref endRow, ref endRowOffset);
            OTD beginCell = sheet.HB(beginColumn, beginRow);
            OTD endCell = sheet.HB(endColumn, endRow);
            // With EditAs absent or TwoCell, a marker offset is added only when
            // ColumnDescriptions.B or KB returns false for that column or row. With any other
            // EditAs value, all four offsets are added.
            if (anchor.EditAs == null || !anchor.EditAs.HasValue || anchor.EditAs.Value == DocumentFormat.OpenXml.Drawing.Spreadsheet.EditAsValues.TwoCell)
            {
                if (!sheet.ColumnDescriptions.B(beginColumn))
                {
                    beginCell.X += beginColumnOffset;
                }
                if (!sheet.ColumnDescriptions.B(endColumn))
                {
                    endCell.X += endColumnOffset;
                }
                if (!sheet.KB(beginRow))
                {
                    beginCell.Y += beginRowOffset;
                }
                if (!sheet.KB(endRow))
                {
                    endCell.Y += endRowOffset;
                }
            }
            else
            {
                beginCell.X += beginColumnOffset;
                beginCell.Y += beginRowOffset;
                endCell.X += endColumnOffset;
                endCell.Y += endRowOffset;
            }

            // Math.Abs keeps width and height non-negative even when the end corner lies before
            // the begin corner.
            double width = Math.Abs(endCell.X - beginCell.X);
            double height = Math.Abs(endCell.Y - beginCell.Y);
            OTD contentBounds = new OTD(beginCell.X, beginCell.Y, width, height);
            // For a quarter turn, HID.JE gets the rectangle with width and height swapped about
            // its centre, while the stored bounds keep the unswapped size.
            double rotation = GetRotation(anchor);
            if (IsQuarterTurned(rotation))
            {
                contentBounds = SwapDimensions(contentBounds);
            }
            ESC content = HID.JE(anchor, sheet, context, null, contentBounds);
            if (content == null)
            {
                return;
            }
            // The ZID keeps the marker's end cell, while EB also receives lastColumn and lastRow.
            // These equal the marker end unless the rotation exceeds 0.1, in which case IB
            // recomputes them from the bottom-right of a rotated copy made with O and WDD.R.
            uint lastColumn = endColumn;
            uint lastRow = endRow;
            OTD bounds = new OTD(beginCell.X, beginCell.Y, width, height);
            if (Math.Abs(rotation) > 0.1)
            {
                OTD rotatedBounds = bounds.O();
                new WDD(rotation, null, null).R(rotatedBounds);
                sheet.IB(rotatedBounds.X + rotatedBounds.Width, rotatedBounds.Y + rotatedBounds.Height, out lastColumn, out endColumnOffset, out lastRow, out endRowOffset);
            }

            sheet.EB(new ZID(beginColumn, beginRow, endColumn, endRow, content, bounds), lastColumn, lastRow);
        }

        /// <summary>
        /// Marker ids are zero-based in the file and become one-based here, so "3" becomes 4.
        /// Offsets are divided by 9525 as doubles, so fractions are kept, unlike the extent
        /// division above. A null or empty field leaves the caller's value unchanged.
        /// </summary>
        private static void ReadMarker(DocumentFormat.OpenXml.Drawing.Spreadsheet.MarkerType marker, ref uint column, ref double columnOffset, ref uint row, ref double rowOffset)
        {
            if (marker.ColumnId != null && !string.IsNullOrEmpty(marker.ColumnId.Text) && uint.TryParse(marker.ColumnId.Text, out column))
            {
                column += 1;
            }
            if (marker.ColumnOffset != null && !string.IsNullOrEmpty(marker.ColumnOffset.Text) && double.TryParse(marker.ColumnOffset.Text, out columnOffset))
            {
                columnOffset /= 9525;
            }
            if (marker.RowId != null && !string.IsNullOrEmpty(marker.RowId.Text) && uint.TryParse(marker.RowId.Text, out row))
            {
                row += 1;
            }
            if (marker.RowOffset != null && !string.IsNullOrEmpty(marker.RowOffset.Text) && double.TryParse(marker.RowOffset.Text, out rowOffset))
            {
                rowOffset /= 9525;
            }
        }

        /// <summary>
        /// The angle is first brought into the range 0 to 360 by whole turns, so -90 becomes 270
        /// and 450 becomes 90.
        /// </summary>
        private static bool IsQuarterTurned(double angle)
        {
            while (angle < 0)
            {
                angle += 360;
            }
            while (angle >= 360)
            {
                angle -= 360;
            }
            // True for 45 up to 135 and 225 up to 315; for example 90 and 270 are true, while 30,
            // 135 and 180 are false.
            if (angle >= 45 && angle < 135 || angle >= 225 && angle < 315)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the rotation of the first direct Shape or GroupShape child that has one,
        /// converted by XAD.D, or 0 when none has one.
        /// </summary>
        private static double GetRotation(DocumentFormat.OpenXml.OpenXmlCompositeElement anchor)
        {
            foreach (DocumentFormat.OpenXml.OpenXmlElement child in anchor.ChildElements)
            {
                DocumentFormat.OpenXml.Drawing.Spreadsheet.Shape shape = child as DocumentFormat.OpenXml.Drawing.Spreadsheet.Shape;
                if (shape != null)
                {
                    // A shape with no rotation does not end the search; the loop moves on to the
                    // next child.
                    if (shape.ShapeProperties == null || shape.ShapeProperties.Transform2D == null || shape.ShapeProperties.Transform2D.Rotation == null || !shape.ShapeProperties.Transform2D.Rotation.HasValue)
                    {
                        continue;
                    }
                    return XAD.D(shape.ShapeProperties.Transform2D.Rotation.Value);
                }
                DocumentFormat.OpenXml.Drawing.Spreadsheet.GroupShape groupShape = child as DocumentFormat.OpenXml.Drawing.Spreadsheet.GroupShape;
                if (groupShape == null)
                {
                    continue;
                }
                if (groupShape.GroupShapeProperties != null && groupShape.GroupShapeProperties.TransformGroup != null && groupShape.GroupShapeProperties.TransformGroup.Rotation != null && groupShape.GroupShapeProperties.TransformGroup.Rotation.HasValue)
                {
                    return XAD.D(groupShape.GroupShapeProperties.TransformGroup.Rotation.Value);
                }
            }
            return 0;
        }

        /// <summary>
        /// Exchanges width and height while keeping the centre fixed. For X 10, Y 20, width 100 and
        /// height 40, the centre is 60, 40 and the result is X 40, Y -10, width 40, height 100.
        /// </summary>
        private static OTD SwapDimensions(OTD bounds)
        {
            if (bounds == null)
            {
                return null;
            }

            Point center = new Point(bounds.X + bounds.Width * 0.5, bounds.Y + bounds.Height * 0.5);
            return new OTD(center.X - bounds.Height * 0.5, center.Y - bounds.Width * 0.5, bounds.Height, bounds.Width);
        }
    }
}
