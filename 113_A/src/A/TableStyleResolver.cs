/*
 * Works out the formatting of each table cell from table properties. Load, called once by Create,
 * turns the banding and first/last flags into a WBD bit set, stores the part styles of the
 * referenced or inline table style, and collects fill settings. GetCellStyle then builds a new
 * CellStyle for each cell by applying part styles in a fixed order, from whole table through bands
 * and edge rows and columns to corner cells. Rows and columns are 1-based, and the last ones equal
 * rowCount and columnCount.
 */
using System.Collections.Generic;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Drawing;
using Pegasus.Office.Presentation;

namespace A
{
	internal class TableStyleResolver
	{
		private readonly CUC context;

		/// <summary>
		/// Keyed by table part; the capacity of 13 matches the thirteen parts that SetPartStyles
		/// fills.
		/// </summary>
		private readonly IDictionary<XBD, TablePartStyleType> partStyles = new Dictionary<XBD, TablePartStyleType>(13);

		private readonly int columnCount;

		private readonly int rowCount;

		/// <summary>
		/// Bit set of WBD flags built by Load and tested by HasOption.
		/// </summary>
		private WBD options;

		private DZC fillStyle;

		private BlipFill blip;

		public DZC FillStyle
		{
			get
			{
				return fillStyle;
			}
			private set
			{
				fillStyle = value;
			}
		}

		public BlipFill Blip
		{
			get
			{
				return blip;
			}
			private set
			{
				blip = value;
			}
		}

		/// <summary>
		/// On its own this leaves no options and no part styles, and FillStyle holds the context's
		/// no-fill style; Create runs Load right after it.
		/// </summary>
		protected TableStyleResolver(CUC context, int columnCount, int rowCount)
		{
			this.context = context;
			this.columnCount = columnCount;
			this.rowCount = rowCount;
			FillStyle = this.context.L.GetNoFillStyle();
		}

		public static TableStyleResolver Create(TableProperties properties, CUC context, int columnCount, int rowCount)
		{
			TableStyleResolver resolver = new TableStyleResolver(context, columnCount, rowCount);
			resolver.Load(properties);
			return resolver;
		}

		/// <summary>
		/// Later parts are applied over earlier ones in this order: whole table, bands, edges, then
		/// corners. Column 1 and row 1 are first, and columnCount and rowCount are last.
		/// </summary>
		public CellStyle GetCellStyle(int column, int row)
		{
			CellStyle cellStyle = new CellStyle(context);
			ApplyPart(XBD.A, cellStyle);
			if (HasOption(WBD.B))
			{
				// Columns 1, 3, … take part C, and columns 2, 4, … take part E.
				if (column % 2 == 0)
				{
					ApplyPart(XBD.E, cellStyle);
				}
				else
				{
					ApplyPart(XBD.C, cellStyle);
				}
			}
			if (HasOption(WBD.C))
			{
				// Even rows take part B; odd rows take part D, except row 1, which gets no row
				// band.
				if (row % 2 == 0)
				{
					ApplyPart(XBD.B, cellStyle);
				}
				else if (row != 1)
				{
					ApplyPart(XBD.D, cellStyle);
				}
			}
			if (HasOption(WBD.D) && column == 1)
			{
				ApplyPart(XBD.F, cellStyle);
			}
			if (HasOption(WBD.E) && row == 1)
			{
				ApplyPart(XBD.G, cellStyle);
			}
			if (HasOption(WBD.F) && column == columnCount)
			{
				ApplyPart(XBD.H, cellStyle);
			}
			if (HasOption(WBD.G) && row == rowCount)
			{
				ApplyPart(XBD.I, cellStyle);
			}
			// HasOption needs every bit of the combined mask, so a corner part applies only when
			// both edge flags are on; e.g. with only WBD.D set, cell (1,1) gets part F but not K.
			if (HasOption(WBD.D | WBD.E) && column == 1 && row == 1)
			{
				ApplyPart(XBD.K, cellStyle);
			}
			if (HasOption(WBD.E | WBD.F) && column == columnCount && row == 1)
			{
				ApplyPart(XBD.J, cellStyle);
			}
			if (HasOption(WBD.D | WBD.G) && column == 1 && row == rowCount)
			{
				ApplyPart(XBD.M, cellStyle);
			}
			if (HasOption(WBD.F | WBD.G) && column == columnCount && row == rowCount)
			{
				ApplyPart(XBD.L, cellStyle);
			}
			return cellStyle;
		}

		/// <summary>
		/// True only when every bit in option is set, so a zero option always returns true.
		/// </summary>
		public bool HasOption(WBD option)
		{
			return (options & option) == option;
		}

		private void Load(TableProperties properties)
		{
			// Null properties leave no options and no part styles, so each cell gets only what a
			// new CellStyle holds, and FillStyle stays the no-fill style.
			if (properties == null)
			{
				return;
			}
			if (properties.BandColumn != null && properties.BandColumn.Value)
			{
				options |= WBD.B;
			}
			if (properties.BandRow != null && properties.BandRow.Value)
			{
				options |= WBD.C;
			}
			if (properties.FirstColumn != null && properties.FirstColumn.Value)
			{
				options |= WBD.D;
			}
			if (properties.FirstRow != null && properties.FirstRow.Value)
			{
				options |= WBD.E;
			}
			if (properties.LastColumn != null && properties.LastColumn.Value)
			{
				options |= WBD.F;
			}
			if (properties.LastRow != null && properties.LastRow.Value)
			{
				options |= WBD.G;
			}
			foreach (OpenXmlElement item in properties.Elements())
			{
				if (item is TableStyleId tableStyleId)
				{
					// An id with no matching style is skipped; any later TableStyleId or
					// TableStyle element overwrites all thirteen entries, so the last one wins.
					TableStyleType tableStyleType = context.K.GetTableStyle(tableStyleId.Text);
					if (tableStyleType != null)
					{
						SetPartStyles(tableStyleType);
					}
					continue;
				}
				if (item is TableStyle tableStyle)
				{
					SetPartStyles(tableStyle);
					continue;
				}
				if (item is NoFill noFill)
				{
					// Fill elements go to FillStyle in document order; a BlipFill is kept apart in
					// Blip, and the last one found replaces any earlier one.
					FillStyle.N(noFill);
					continue;
				}
				if (item is SolidFill solidFill)
				{
					FillStyle.N(solidFill);
					continue;
				}
				if (item is GradientFill gradientFill)
				{
					FillStyle.N(gradientFill);
					continue;
				}
				if (item is BlipFill blipFill)
				{
					Blip = blipFill;
				}
			}
		}

		private void SetPartStyles(TableStyleType style)
		{
			partStyles[XBD.A] = style.WholeTable;
			partStyles[XBD.B] = style.Band1Horizontal;
			partStyles[XBD.C] = style.Band1Vertical;
			partStyles[XBD.D] = style.Band2Horizontal;
			partStyles[XBD.E] = style.Band2Vertical;
			partStyles[XBD.F] = style.FirstColumn;
			partStyles[XBD.G] = style.FirstRow;
			partStyles[XBD.H] = style.LastColumn;
			partStyles[XBD.I] = style.LastRow;
			partStyles[XBD.J] = style.NortheastCell;
			partStyles[XBD.K] = style.NorthwestCell;
			partStyles[XBD.L] = style.SoutheastCell;
			partStyles[XBD.M] = style.SouthwestCell;
		}

		private void ApplyPart(XBD part, CellStyle cellStyle)
		{
			if (partStyles.TryGetValue(part, out var value))
			{
				ApplyPart(value, cellStyle);
			}
		}

		/// <summary>
		/// A missing or null part changes nothing; the cell style is applied before the text style.
		/// </summary>
		private void ApplyPart(TablePartStyleType partStyle, CellStyle cellStyle)
		{
			if (partStyle != null)
			{
				cellStyle.Apply(partStyle.TableCellStyle);
				cellStyle.Apply(partStyle.TableCellTextStyle);
			}
		}
	}
}
