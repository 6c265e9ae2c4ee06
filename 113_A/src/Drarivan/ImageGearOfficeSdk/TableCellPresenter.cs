/*
 * Builds the drawable element for one table cell. Create makes a fixed-position OED, then Layout
 * sizes it from the table grid and the cell's column and row spans. It applies the cell's
 * properties to its CellStyle, adds a background image or a filled rectangle, draws borders unless
 * the cell is a background cell, and finally lays out paragraphs with vertical anchoring. Children
 * are added in that order, so background comes before edges and text. _bodyProperties starts from
 * NLD.Create(null) and is loaded first from the cell properties, then from the text body.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Drawing;
using DocumentFormat.OpenXml.Packaging;
using System.Windows;
using Pegasus.Office.Presentation;

namespace Drarivan.ImageGearOfficeSdk
{
	class TableCellPresenter
	{
		OwnedTable _tableElement;
		CUC _context;
		TableStyleResolver _tablePresenter;
		OED _cellElement;
		OTD _gridSize;
		/// <summary>
		/// Passed to every paragraph in LayoutText and cleared before each layout; the capacity of
		/// 10 is only an initial size.
		/// </summary>
		IDictionary<int, JRC> _columnWidths = new Dictionary<int, JRC>(10);
		NLD _bodyProperties;

		/***********************************************************************/

		protected TableCellPresenter(OwnedTable tableElement, CUC context, TableStyleResolver tablePresenter)
		{
			_tableElement = tableElement;
			_context = context;
			_tablePresenter = tablePresenter;
			_cellElement = OED.GE(_context.O.SP, _context.K);
			_cellElement.HasFixedPosition = true;
			_bodyProperties = NLD.Create(null);
		}
		/// <summary>
		/// A null cell still returns the element, with its bounds unset and no children.
		/// </summary>
		public static OED Create(TableCell cell, int rowIndex, int columnIndex, TableStyleResolver tablePresenter, OwnedTable tableElement, CUC context, bool isBackgroundCell)
		{
			TableCellPresenter presenter = new TableCellPresenter(tableElement, context, tablePresenter);
			presenter.Layout(cell, rowIndex, columnIndex, isBackgroundCell);

			return presenter._cellElement;
		}

		/***********************************************************************/

		private void Layout(TableCell cell, int rowIndex, int columnIndex, bool isBackgroundCell)
		{
			if (cell == null)
				return;

			// A missing GridSpan or RowSpan counts as 1, so the cell covers only its own column or
			// row.
			int span = (cell.GridSpan != null) ? cell.GridSpan.Value : 1;
			int rowSpan = (cell.RowSpan != null) ? cell.RowSpan.Value : 1;
			double cellX;
			// The out values become the cell origin and the return values its size, as set on the
			// bounding box below.
			double cellWidth = _tableElement.GetSectionWidth(columnIndex, span, out cellX);
			double cellY;
			double cellHeight = _tableElement.GetSectionHeight(rowIndex, rowSpan, out cellY);

			_cellElement.BoundingBox.F = cellX;
			_cellElement.BoundingBox.G = cellY;
			_cellElement.BoundingBox.H = cellWidth;
			_cellElement.BoundingBox.I = cellHeight;
			// _gridSize keeps the cell rectangle that GetEdgeLine measures edges against.
			_gridSize = new OTD(cellX, cellY, cellWidth, cellHeight);

			CellStyle tablePresenter = _tablePresenter.GetCellStyle(columnIndex, rowIndex);

			// Cell properties are applied to the style before FillBackground and DrawEdges read
			// it, so this call must stay first.
			ApplyCellProperties(cell.TableCellProperties, tablePresenter);

			FillBackground(tablePresenter);

			if (!isBackgroundCell)
				DrawEdges(tablePresenter);

			LayoutText(cell.TextBody, tablePresenter);
		}
		private void ApplyCellProperties(TableCellProperties properties, CellStyle tablePresenter)
		{
			if (properties == null)
				return;

			_bodyProperties.LoadInstance(properties);
			tablePresenter.Apply(properties);
		}
		private void LayoutText(TextBody textBody, CellStyle tablePresenter)
		{
			if (textBody == null)
				return;

			// Loaded after the cell properties, so where both give a value, this load comes last.
			_bodyProperties.LoadInstance(textBody.BodyProperties);

			MJD styles = tablePresenter.ParaStyles.D(textBody.ListStyle);

			// The text origin is the cell's top-left corner moved in by the left and top insets.
			_cellElement.BindingElement.SP.TN.N.X = _cellElement.BoundingBox.F + _bodyProperties.Inset.Left;
			_cellElement.BindingElement.SP.TN.N.Y = _cellElement.BoundingBox.G + _bodyProperties.Inset.Top;

			// sumOfLines starts as the full cell height and is the space used for anchoring below.
			double sumOfLines = _cellElement.BoundingBox.I;
			_columnWidths.Clear();
			XHD prevPara = null;

			foreach (OpenXmlElement element in textBody.Elements())
			{
				Paragraph para = element as Paragraph;

				if (para != null)
				{
					// Each paragraph receives the previous one and the cell width minus both
					// insets, clamped at 0; width 100 with insets 7.2 and 7.2 gives 85.6.
					prevPara = XHD.KE(para, prevPara, _cellElement.BindingElement, Math.Max(0, (_cellElement.BoundingBox.H - (_bodyProperties.Inset.Left + _bodyProperties.Inset.Right))), styles, _bodyProperties, _context, _columnWidths);
					_cellElement.SE(prevPara);
				}
			}
			// For center or bottom anchoring, the paragraphs' combined vertical extent is measured
			// and every paragraph is shifted down by the same amount.
			if (_bodyProperties.Anchor != TextAnchoringTypeValues.Top)
			{
				double signPoint = double.MaxValue;
				double sign1Point = double.MinValue;

				foreach (KRC textBindingElement in _cellElement.QE)
				{
					if (textBindingElement is XHD)
					{
						signPoint = Math.Min(signPoint, textBindingElement.BoundingBox.G);
						sign1Point = Math.Max(sign1Point, textBindingElement.BoundingBox.G + textBindingElement.BoundingBox.I);
					}
				}
				// With no paragraphs this difference is negative infinity, but then no element is
				// moved.
				double actualLinesHeight = sign1Point - signPoint;
				double offset = 0;
				switch (_bodyProperties.Anchor)
				{
					case TextAnchoringTypeValues.Center:
						// Example: cell height 100, top and bottom insets 3.6 and text extent 40
						// give (100 - 7.2 - 40) / 2 = 26.4.
						offset = (sumOfLines - _bodyProperties.Inset.Top - _bodyProperties.Inset.Bottom - actualLinesHeight) / 2;
						break;
					case TextAnchoringTypeValues.Bottom:
						// The same free space without halving; 52.8 in the example above.
						offset = sumOfLines - _bodyProperties.Inset.Top - _bodyProperties.Inset.Bottom - actualLinesHeight;
						break;
					default:
						break;
				}
				// A negative offset, when text is taller than the cell, is still applied and moves
				// paragraphs up.
				if (offset != 0.0)
				{
					foreach (KRC subElement in _cellElement.QE)
					{
						if(subElement is XHD)
							subElement.WC(0, offset);
					}
				}
			}
		}
		private void FillBackground(CellStyle tablePresenter)
		{
			DocumentFormat.OpenXml.Packaging.ImagePart image = null;
			if (tablePresenter.Blip != null)
				image = _context.P(tablePresenter.Blip.Blip.Embed) as ImagePart;

			if (image != null)
			{
				// The image size is the cell size truncated to whole numbers.
				UGD imageElement = UGD.GE(_cellElement.BindingElement, image.GetStream(), (int)_cellElement.BoundingBox.H, (int)_cellElement.BoundingBox.I, tablePresenter.Blip, _context.K);

				if (imageElement != null)
				{
					imageElement.BoundingBox.F = _cellElement.BoundingBox.F;
					imageElement.BoundingBox.G = _cellElement.BoundingBox.G;
					imageElement.QC = _cellElement.BoundingBox.F;
					imageElement.RC = _cellElement.BoundingBox.G;

					_cellElement.SE(imageElement);
				}
			}
			else
			{
				RAD rectElement = RAD.GE(_cellElement.BindingElement.SP, null, _cellElement.BoundingBox, null);
				System.Windows.Rect rect = new System.Windows.Rect(_cellElement.BoundingBox.F, _cellElement.BoundingBox.G, _cellElement.BoundingBox.H, _cellElement.BoundingBox.I);
				rectElement.KD = tablePresenter.FillStyle.M(_context.L, rect, 0.0);

				_cellElement.SE(rectElement);
			}
		}
		private void DrawEdges(CellStyle tablePresenter)
		{
			// Each border in the style becomes a separate line element.
			foreach (KeyValuePair<ZXC, SCD> edge in tablePresenter.Borders)
				DrawEdge(edge.Value, edge.Key, tablePresenter);
		}
		private void DrawEdge(SCD edgeStyle, ZXC edge, CellStyle tablePresenter)
		{
			// The drawn width is the border width scaled by TSC.LeftRightRatio.
			double width = TSC.LeftRightRatio * edgeStyle.Width;

			double edgeStartX, edgeStartY, edgeEndX, edgeEndY;
			GetEdgeLine(edge, width, tablePresenter, out edgeStartX, out edgeStartY, out edgeEndX, out edgeEndY);

			WED edgeElement = WED.GE(_cellElement.BindingElement, WLD.B(22996));
			edgeElement.UE();
			edgeElement.XC(edgeStartX, edgeStartY, true);
			edgeElement.XE(edgeEndX, edgeEndY, true);
			edgeElement.VE();
			edgeElement.UC();
			edgeElement.GD = width;
			edgeElement.HD = edgeStyle.L(_context.L);
			edgeElement.ID = edgeStyle.T();

			_cellElement.SE(edgeElement);
		}
		private void GetEdgeLine(ZXC edge, double lineWidth, CellStyle tablePresenter, out double edgeStartX, out double edgeStartY, out double edgeEndX, out double edgeEndY)
		{
			// Half of each side's border width is how far an edge end is moved at a corner.
			double left = tablePresenter.GetBorderWidth(ZXC.A) / 2.0;
			double right = tablePresenter.GetBorderWidth(ZXC.B) / 2.0;
			double top = tablePresenter.GetBorderWidth(ZXC.C) / 2.0;
			double bottom = tablePresenter.GetBorderWidth(ZXC.D) / 2.0;
			double halfLineWidth = lineWidth / 2.0;

			switch (edge)
			{
				case ZXC.A: //left
					{
						edgeStartX = edgeEndX = _gridSize.F;
						edgeStartY = _gridSize.G + ((halfLineWidth >= top) ? -top : top);
						edgeEndY = _gridSize.G + _gridSize.I + ((halfLineWidth >= bottom) ? bottom : -bottom);
						break;
					}
				case ZXC.B: //right
					{
						edgeStartX = edgeEndX = _gridSize.F + _gridSize.H;
						edgeStartY = _gridSize.G + ((halfLineWidth >= top) ? -top : top);
						edgeEndY = _gridSize.G + _gridSize.I + ((halfLineWidth >= bottom) ? bottom : -bottom);
						break;
					}
				case ZXC.C: //top
					{
						edgeStartX = _gridSize.F + ((halfLineWidth >= left) ? -left : left);
						edgeEndX = _gridSize.F + _gridSize.H + ((halfLineWidth >= right) ? right : -right);
						edgeEndY = edgeStartY = _gridSize.G;
						break;
					}
				case ZXC.D: //bottom
					{
						edgeStartX = _gridSize.F + ((halfLineWidth >= left) ? -left : left);
						edgeEndX = _gridSize.F + _gridSize.H + ((halfLineWidth >= right) ? right : -right);

						edgeEndY = edgeStartY = _gridSize.G + _gridSize.I;
						break;
					}
				case ZXC.E: //diagonal
					{
						// Runs from the top-left corner to the bottom-right corner.
						edgeStartX = _gridSize.F;
						edgeEndX = _gridSize.F + _gridSize.H;
						edgeStartY = _gridSize.G;
						edgeEndY = _gridSize.G + _gridSize.I;
						break;
					}
				case ZXC.F:
					{
						// Runs from the bottom-left corner to the top-right corner.
						edgeStartX = _gridSize.F;
						edgeEndX = _gridSize.F + _gridSize.H;
						edgeStartY = _gridSize.G + _gridSize.I;
						edgeEndY = _gridSize.G;
						break;
					}
				default:
					{
						// Any other edge value becomes a zero-length line at the cell's top-left
						// corner.
						edgeStartX = edgeEndX = _gridSize.F;
						edgeStartY = edgeEndY = _gridSize.G;
						break;
					}
			}
		}
	}
}
