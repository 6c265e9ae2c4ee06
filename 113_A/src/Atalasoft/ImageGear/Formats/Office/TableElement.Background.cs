/*
 * Builds an 8 by 8 tile element that reproduces a table-cell shading pattern out of many small
 * solid-fill children. Create accepts only a CachedColors shading, creates the XML element through
 * the owning XmlDocument, sets both the bounding box and the tile size to 8 units and then calls
 * ApplyColors. ApplyColors adds one full-tile fill followed by single cells or short runs, each
 * through SolidFill. SolidFill moves a shared rectangle to a grid position and appends one child
 * built from it. The renderBackground flag that Create records is read later by the HF override,
 * which drops a Background child from a sibling when the flag is false.
 */
using System.Windows.Media;
using System.Xml;
using ShadingPatternValues = DocumentFormat.OpenXml.Wordprocessing.ShadingPatternValues;

namespace Atalasoft.ImageGear.Formats.Office
{
	/// <summary>
	/// A tile element whose children are solid fills laid out on the 8 by 8 grid that Create sets
	/// up; instances come from Create or from the IF and JF overrides.
	/// </summary>
	[System.Diagnostics.CodeAnalysis.SuppressMessage(
		"Microsoft.Maintainability",
		"CA1501:AvoidExcessiveInheritance",
		Justification = "This inheritance has a good maintainability - shut up.")]
	internal class Background : JQC
	{
		/// <summary>
		/// Set only in Create, so instances made through IF or JF keep false, and HF removes the
		/// sibling's Background for them.
		/// </summary>
		private bool _renderBackground;

		/// <summary>
		/// Protected, so code outside derived types gets instances only through Create, IF or JF.
		/// </summary>
		protected Background(JSD element)
			: base(element)
		{
		}

		/// <summary>
		/// Read with AG and written with BG under a string-table key rather than held in a field;
		/// Create assigns it one fixed table entry.
		/// </summary>
		public string FillStyle
		{
			get { return this.AG<string>(WLD.B(29265)); }
			set { this.BG<string>(WLD.B(29265), value); }
		}

		/// <summary>
		/// Create sets this and BoundingBox.Width to 8, the grid span that ApplyColors assumes when
		/// it uses coordinates 0 to 7.
		/// </summary>
		public double TileWidth
		{
			get { return this.AG<double>(WLD.B(14107)); }
			set { this.BG<double>(WLD.B(14107), value); }
		}

		/// <summary>
		/// Height counterpart of TileWidth, also 8 after Create, read and written under its own
		/// key.
		/// </summary>
		public double TileHeight
		{
			get { return this.AG<double>(WLD.B(14118)); }
			set { this.BG<double>(WLD.B(14118), value); }
		}

		/// <summary>
		/// Uses the same table entry that Create passes as the element name, so JF and Create
		/// produce elements with the same name.
		/// </summary>
		protected override string BF
		{
			get { return WLD.B(29290); }
		}

		/// <summary>
		/// Element name that IF uses for the root instance it builds.
		/// </summary>
		protected override string CF
		{
			get { return WLD.B(3255); }
		}

		protected override string DF
		{
			get { return WLD.B(799); }
		}

		/// <summary>
		/// Returns null when shading is not a CachedColors, and also when it is null. The bool from
		/// ApplyColors is not inspected, so a pattern with no case yields an element with no
		/// children.
		/// </summary>
		public static JQC Create(OIE document, CachedColorsShading shading, bool renderBackground)
		{
			Background result = null;
			CachedColors colors = shading as CachedColors;
			if (colors != null)
			{
				// The document is cast to XmlDocument to create the element, and the new element
				// is cast to JSD before it is wrapped.
				result = new Background(((XmlDocument)document).CreateElement(string.Empty, WLD.B(29290), WLD.B(1738)) as JSD);
				result.EE = 0;
				result.FE = 0;
				// Chained assignment: BoundingBox.Width gets 8 first and TileWidth then gets the
				// same 8. This gives the 8-unit grid whose cells ApplyColors addresses as 0 to 7.
				result.TileWidth = result.BoundingBox.Width = 8;
				result.TileHeight = result.BoundingBox.Height = 8;
				// Recorded for HF only; the flag does not change which cells ApplyColors adds.
				result._renderBackground = renderBackground;
				result.FillStyle = WLD.B(15584);
				// Runs last, after BoundingBox is 8 by 8, because every full-tile fill in
				// ApplyColors uses BoundingBox as its rectangle.
				result.ApplyColors(colors.Background, colors.Foreground, colors.Pattern);
			}
			return result;
		}

		/// <summary>
		/// When the flag is false, removes from sibling the element that sibling.YF returns for PF;
		/// when it is true, the sibling is left unchanged.
		/// </summary>
		protected override void HF(JQC sibling)
		{
			if (!_renderBackground)
			{
				sibling.Remove(sibling.YF<Background>(PF, null));
			}
		}

		/// <summary>
		/// Builds a new Background named by CF and flagged IsRoot. Its _renderBackground stays
		/// false and it gets no cells.
		/// </summary>
		protected override JQC IF(OIE document)
		{
			return new Background(((XmlDocument)document).CreateElement(string.Empty, CF, WLD.B(1738)) as JSD)
			{
				IsRoot = true
			};
		}

		/// <summary>
		/// Same as IF, but the element is named by BF and is not flagged as root.
		/// </summary>
		protected override JQC JF(OIE document)
		{
			return new Background(((XmlDocument)document).CreateElement(string.Empty, BF, WLD.B(1738)) as JSD);
		}

		/// <summary>
		/// Apply the background shading to our subordinate shape annotations.
		/// </summary>
		/// <param name="background">The background color</param>
		/// <param name="foreground">The foreground color</param>
		/// <param name="shading">The shading pattern</param>
		/// <returns>True if successful</returns>
		[System.Diagnostics.CodeAnalysis.SuppressMessage(
			"Microsoft.Maintainability",
			"CA1502:AvoidExcessiveComplexity",
			Justification = "Impossible to reduce the complexity, this code is easy to understand.")]
		[System.Diagnostics.CodeAnalysis.SuppressMessage(
			"Microsoft.Maintainability",
			"CA1505:AvoidUnmaintainableCode",
			Justification = "This is easily mainatainable.")]
		private bool ApplyColors(SolidColorBrush background, SolidColorBrush foreground, ShadingPatternValues shading)
		{
			// A one-unit cell at the origin. SolidFill only moves it, and several cases widen or
			// heighten it partway through, so later calls in the same case use the changed size.
			RZC localBounds = new RZC(0, 0, 1, 1);
			// Percent5 to Percent55 and the Thin and Vertical patterns fill the tile with the
			// background and then add foreground cells. Percent60 to Percent95, DiagonalCross,
			// DiagonalStripe, HorizontalCross, HorizontalStripe and ReverseDiagonalStripe do the
			// reverse: a foreground tile with background cells.
			switch (shading)
			{
				case ShadingPatternValues.Percent5:
					SolidFill(0, 0, BoundingBox, background);       // (0, 0 to  8,  8) (BACKGROUND)
					SolidFill(2, 1, localBounds, foreground);
					SolidFill(6, 5, localBounds, foreground);
					break;
				case ShadingPatternValues.Percent10:
					SolidFill(0, 0, BoundingBox, background);       // (0, 0 to  8,  8) (BACKGROUND)
					// Offsets 0 and 4 give the cells (6,1), (2,3), (6,5) and (2,7), which is 4 of
					// the 64 grid cells.
					for (int offset = 0; offset < 8; offset += 4)
					{
						SolidFill(6, 1 + offset, localBounds, foreground);
						SolidFill(2, 3 + offset, localBounds, foreground);
					}
					break;
				case ShadingPatternValues.Percent12:
					SolidFill(0, 0, BoundingBox, background);       // (0, 0 to  8,  8) (BACKGROUND)
					for (int offset = 0; offset < 8; offset += 4)
					{
						SolidFill(2, 1 + offset, localBounds, foreground);
						SolidFill(6, 3 + offset, localBounds, foreground);
					}
					break;
				case ShadingPatternValues.Percent15:
					SolidFill(0, 0, BoundingBox, background);       // (0, 0 to  8,  8) (BACKGROUND)
					for (int offset = 0; offset < 8; offset += 4)
					{
						SolidFill(6, offset, localBounds, foreground);
						SolidFill(2, 2 + offset, localBounds, foreground);
					}
					break;
				case ShadingPatternValues.Percent20:
					SolidFill(0, 0, BoundingBox, background);       // (0, 0 to  8,  8) (BACKGROUND)
					for (int offset = 0; offset < 8; offset += 4)
					{
						SolidFill(0, 1 + offset, localBounds, foreground);
						SolidFill(4, 1 + offset, localBounds, foreground);
						SolidFill(2, 3 + offset, localBounds, foreground);
						SolidFill(6, 3 + offset, localBounds, foreground);
					}
					break;
				case ShadingPatternValues.Percent25:
					SolidFill(0, 0, BoundingBox, background);       // (0, 0 to  8,  8) (BACKGROUND)
					// Offsets 0, 2, 4 and 6, with four cells each, give 16 of 64 cells. Columns 0
					// and 4 are filled on even rows and columns 2 and 6 on odd rows.
					for (int offset = 0; offset < 8; offset += 2)
					{
						SolidFill(0, offset, localBounds, foreground);
						SolidFill(4, offset, localBounds, foreground);
						SolidFill(2, 1 + offset, localBounds, foreground);
						SolidFill(6, 1 + offset, localBounds, foreground);
					}
					break;
				case ShadingPatternValues.Percent30:
					SolidFill(0, 0, BoundingBox, background);       // (0, 0 to  8,  8) (BACKGROUND)
					// The six-cell 4 by 4 block is stamped at (0,0), (4,0), (0,4) and (4,4), so 24
					// of 64 cells take the foreground.
					for (int yOffset = 0; yOffset < 8; yOffset += 4)
					{
						for (int xOffset = 0; xOffset < 8; xOffset += 4)
						{
							SolidFill(xOffset, yOffset, localBounds, foreground);
							SolidFill(2 + xOffset, yOffset, localBounds, foreground);
							SolidFill(1 + xOffset, 1 + yOffset, localBounds, foreground);
							SolidFill(xOffset, 2 + yOffset, localBounds, foreground);
							SolidFill(2 + xOffset, 2 + yOffset, localBounds, foreground);
							SolidFill(3 + xOffset, 3 + yOffset, localBounds, foreground);
						}
					}
					break;
				case ShadingPatternValues.Percent35:
					SolidFill(0, 0, BoundingBox, background);       // (0, 0 to  8,  8) (BACKGROUND)
					for (int yOffset = 0; yOffset < 8; yOffset += 4)
					{
						for (int xOffset = 0; xOffset < 8; xOffset += 4)
						{
							SolidFill(1 + xOffset, yOffset, localBounds, foreground);
							SolidFill(3 + xOffset, yOffset, localBounds, foreground);
							SolidFill(xOffset, 1 + yOffset, localBounds, foreground);
							SolidFill(2 + xOffset, 1 + yOffset, localBounds, foreground);
							SolidFill(1 + xOffset, 2 + yOffset, localBounds, foreground);
							SolidFill(xOffset, 3 + yOffset, localBounds, foreground);
							SolidFill(2 + xOffset, 3 + yOffset, localBounds, foreground);
						}
					}
					break;
				case ShadingPatternValues.Percent37:
					SolidFill(0, 0, BoundingBox, background);       // (0, 0 to  8,  8) (BACKGROUND)
					for (int yOffset = 0; yOffset < 8; yOffset += 4)
					{
						for (int xOffset = 0; xOffset < 8; xOffset += 4)
						{
							SolidFill(1 + xOffset, yOffset, localBounds, foreground);
							SolidFill(3 + xOffset, 2 + yOffset, localBounds, foreground);
							SolidFill(xOffset, 1 + yOffset, localBounds, foreground);
							SolidFill(2 + xOffset, 1 + yOffset, localBounds, foreground);
							SolidFill(1 + xOffset, 2 + yOffset, localBounds, foreground);
							SolidFill(xOffset, 3 + yOffset, localBounds, foreground);
							SolidFill(2 + xOffset, 3 + yOffset, localBounds, foreground);
						}
					}
					break;
				case ShadingPatternValues.Percent40:
					SolidFill(0, 0, BoundingBox, background);       // (0, 0 to  8,  8) (BACKGROUND)
					// Odd columns on rows 0 and 4 give 8 cells and even columns on every odd row
					// give 16. Columns 1, 3 and 5 on row 2 and columns 1, 5 and 7 on row 6 add 6
					// more, for 30 cells in all.
					for (int yOffset = 0; yOffset < 8; yOffset += 4)
					{
						for (int xOffset = 0; xOffset < 8; xOffset += 2)
						{
							SolidFill(1 + xOffset, yOffset, localBounds, foreground);
						}
					}
					for (int yOffset = 0; yOffset < 8; yOffset += 2)
					{
						for (int xOffset = 0; xOffset < 8; xOffset += 2)
						{
							SolidFill(xOffset, 1 + yOffset, localBounds, foreground);
						}
					}
					for (int x = 0; x < 6; x += 2)
					{
						SolidFill(1 + x, 2, localBounds, foreground);
					}
					SolidFill(1, 6, localBounds, foreground);
					SolidFill(5, 6, localBounds, foreground);
					SolidFill(7, 6, localBounds, foreground);
					break;
				case ShadingPatternValues.Percent45:
					SolidFill(0, 0, BoundingBox, background);       // (0, 0 to  8,  8) (BACKGROUND)
					// Same 30-cell layout as Percent40 shifted down one row: all even cells (16),
					// odd columns on rows 1 and 5 (8), then three cells each on rows 3 and 7.
					for (int y = 0; y < 8; y += 2)
					{
						for (int x = 0; x < 8; x += 2)
						{
							SolidFill(x, y, localBounds, foreground);
						}
					}
					for (int yOffset = 0; yOffset < 8; yOffset += 4)
					{
						for (int xOffset = 0; xOffset < 8; xOffset += 2)
						{
							SolidFill(1 + xOffset, 1 + yOffset, localBounds, foreground);
						}
					}
					for (int x = 0; x < 6; x += 2)
					{
						SolidFill(1 + x, 3, localBounds, foreground);
					}
					SolidFill(1, 7, localBounds, foreground);
					SolidFill(5, 7, localBounds, foreground);
					SolidFill(7, 7, localBounds, foreground);
					break;
				case ShadingPatternValues.Percent50:
					SolidFill(0, 0, BoundingBox, background);       // (0, 0 to  8,  8) (BACKGROUND)
					// The two 16-cell passes form a checkerboard of odd columns on even rows and
					// even columns on odd rows, 32 of 64 cells.
					for (int yOffset = 0; yOffset < 8; yOffset += 2)
					{
						for (int xOffset = 0; xOffset < 8; xOffset += 2)
						{
							SolidFill(1 + xOffset, yOffset, localBounds, foreground);
						}
					}
					for (int yOffset = 0; yOffset < 8; yOffset += 2)
					{
						for (int xOffset = 0; xOffset < 8; xOffset += 2)
						{
							SolidFill(xOffset, 1 + yOffset, localBounds, foreground);
						}
					}
					break;
				case ShadingPatternValues.Percent55:
					SolidFill(0, 0, BoundingBox, background);       // (0, 0 to  8,  8) (BACKGROUND)
					// The opposite checkerboard to Percent50, also 32 cells.
					for (int yOffset = 0; yOffset < 8; yOffset += 2)
					{
						for (int xOffset = 0; xOffset < 8; xOffset += 2)
						{
							SolidFill(xOffset, yOffset, localBounds, foreground);
						}
					}
					for (int yOffset = 0; yOffset < 8; yOffset += 2)
					{
						for (int xOffset = 0; xOffset < 8; xOffset += 2)
						{
							SolidFill(1 + xOffset, 1 + yOffset, localBounds, foreground);
						}
					}
					break;
				case ShadingPatternValues.Percent60:
					SolidFill(0, 0, BoundingBox, foreground);       // (0, 0 to  8,  8) (FOREGROUND)
					// Same 24-cell block layout as Percent30, but here those cells take the
					// background over a foreground tile, which leaves 40 foreground cells.
					for (int yOffset = 0; yOffset < 8; yOffset += 4)
					{
						for (int xOffset = 0; xOffset < 8; xOffset += 4)
						{
							SolidFill(xOffset, yOffset, localBounds, background);
							SolidFill(2 + xOffset, yOffset, localBounds, background);
							SolidFill(1 + xOffset, 1 + yOffset, localBounds, background);
							SolidFill(xOffset, 2 + yOffset, localBounds, background);
							SolidFill(2 + xOffset, 2 + yOffset, localBounds, background);
							SolidFill(3 + xOffset, 3 + yOffset, localBounds, background);
						}
					}
					break;
				case ShadingPatternValues.Percent62:
					SolidFill(0, 0, BoundingBox, foreground);       // (0, 0 to  8,  8) (FOREGROUND)
					for (int yOffset = 0; yOffset < 8; yOffset += 4)
					{
						for (int xOffset = 0; xOffset < 8; xOffset += 4)
						{
							SolidFill(xOffset, 1 + yOffset, localBounds, background);
							SolidFill(2 + xOffset, 1 + yOffset, localBounds, background);
							SolidFill(1 + xOffset, 2 + yOffset, localBounds, background);
							SolidFill(xOffset, 3 + yOffset, localBounds, background);
							SolidFill(2 + xOffset, 3 + yOffset, localBounds, background);
							SolidFill(3 + xOffset, yOffset, localBounds, background);
						}
					}
					break;
				case ShadingPatternValues.Percent65:
					SolidFill(0, 0, BoundingBox, foreground);       // (0, 0 to  8,  8) (FOREGROUND)
					for (int yOffset = 0; yOffset < 8; yOffset += 2)
					{
						for (int xOffset = 0; xOffset < 8; xOffset += 2)
						{
							SolidFill(xOffset, 1 + yOffset, localBounds, background);
						}
					}
					for (int yOffset = 0; yOffset < 8; yOffset += 4)
					{
						for (int xOffset = 0; xOffset < 8; xOffset += 4)
						{
							SolidFill(1 + xOffset, yOffset, localBounds, background);
						}
					}
					for (int yOffset = 0; yOffset < 8; yOffset += 4)
					{
						for (int xOffset = 0; xOffset < 8; xOffset += 4)
						{
							SolidFill(3 + xOffset, 2 + yOffset, localBounds, background);
						}
					}
					break;
				case ShadingPatternValues.Percent70:
					SolidFill(0, 0, BoundingBox, foreground);       // (0, 0 to  8,  8) (FOREGROUND)
					for (int yOffset = 0; yOffset < 8; yOffset += 2)
					{
						for (int xOffset = 0; xOffset < 8; xOffset += 4)
						{
							SolidFill(xOffset, yOffset, localBounds, background);
						}
					}
					for (int yOffset = 0; yOffset < 8; yOffset += 2)
					{
						for (int xOffset = 0; xOffset < 8; xOffset += 4)
						{
							SolidFill(2 + xOffset, 1 + yOffset, localBounds, background);
						}
					}
					break;
				case ShadingPatternValues.Percent75:
					SolidFill(0, 0, BoundingBox, foreground);       // (0, 0 to  8,  8) (FOREGROUND)
					for (int yOffset = 0; yOffset < 8; yOffset += 4)
					{
						for (int xOffset = 0; xOffset < 8; xOffset += 4)
						{
							SolidFill(xOffset, yOffset, localBounds, background);
						}
					}
					for (int yOffset = 0; yOffset < 8; yOffset += 4)
					{
						for (int xOffset = 0; xOffset < 8; xOffset += 4)
						{
							SolidFill(2 + xOffset, 2 + yOffset, localBounds, background);
						}
					}
					break;
				case ShadingPatternValues.Percent80:
					SolidFill(0, 0, BoundingBox, foreground);           // (0, 0 to  8,  8) (FOREGROUND)
					// Background cells go at (4,0), (4,4), (0,2) and (0,6), so only 4 of 64 cells
					// differ from the foreground.
					for (int offset = 0; offset < 8; offset += 4)
					{
						SolidFill(4, offset, localBounds, background);
					}
					for (int offset = 0; offset < 8; offset += 4)
					{
						SolidFill(0, 2 + offset, localBounds, background);
					}
					break;
				case ShadingPatternValues.Percent85:
					SolidFill(0, 0, BoundingBox, foreground);           // (0, 0 to  8,  8) (FOREGROUND)
					SolidFill(6, 0, localBounds, background);
					SolidFill(0, 2, localBounds, background);
					SolidFill(2, 4, localBounds, background);
					SolidFill(4, 6, localBounds, background);
					break;
				case ShadingPatternValues.Percent87:
					SolidFill(0, 0, BoundingBox, foreground);           // (0, 0 to  8,  8) (FOREGROUND)
					SolidFill(4, 0, localBounds, background);
					SolidFill(6, 2, localBounds, background);
					SolidFill(0, 4, localBounds, background);
					SolidFill(2, 6, localBounds, background);
					break;
				case ShadingPatternValues.Percent90:
					SolidFill(0, 0, BoundingBox, foreground);           // (0, 0 to  8,  8) (FOREGROUND)
					SolidFill(6, 0, localBounds, background);
					SolidFill(2, 4, localBounds, background);
					SolidFill(6, 7, localBounds, background);
					break;
				case ShadingPatternValues.Percent95:
					SolidFill(0, 0, BoundingBox, foreground);           // (0, 0 to  8,  8) (FOREGROUND)
					SolidFill(2, 0, localBounds, background);
					SolidFill(6, 4, localBounds, background);
					break;
				case ShadingPatternValues.DiagonalCross:
					SolidFill(0, 0, BoundingBox, foreground);           // (0, 0 to  8,  8) (FOREGROUND)
					// The first loop adds single cells in columns 0 and 7 on rows 0 and 4. After
					// the width doubles, each later cell spans two columns, so (3,0) covers
					// columns 3 and 4 and (1,2) covers columns 1 and 2.
					for (int offset = 0; offset < 8; offset += 4)
					{
						SolidFill(0, offset, localBounds, background);
						SolidFill(7, offset, localBounds, background);
					}
					localBounds.Width = localBounds.Width * 2;
					for (int offset = 0; offset < 8; offset += 4)
					{
						SolidFill(3, offset, localBounds, background);
						SolidFill(1, 2 + offset, localBounds, background);
						SolidFill(5, 2 + offset, localBounds, background);
					}
					break;
				case ShadingPatternValues.DiagonalStripe:
					SolidFill(0, 0, BoundingBox, foreground);           // (0, 0 to  8,  8) (FOREGROUND)
					for (int offset = 0; offset < 8; offset += 4)
					{
						SolidFill(0, 2 + offset, localBounds, background);
						SolidFill(7, 2 + offset, localBounds, background);
					}
					localBounds.Width = localBounds.Width * 2;
					SolidFill(2, 7, localBounds, background);
					// With two-wide cells, these loops place (1,0), (5,0), (0,1) and (4,1), then
					// (2,3), (6,3), (1,4), (5,4), (0,5) and (4,5), moving one column left per row.
					for (int row = 0, column = 1; row < 2; row++, column--)
					{
						SolidFill(column, row, localBounds, background);
						SolidFill(column + 4, row, localBounds, background);
					}
					for (int row = 3, column = 2; row < 6; row++, column--)
					{
						SolidFill(column, row, localBounds, background);
						SolidFill(column + 4, row, localBounds, background);
					}
					for (int offset = 2; offset < 8; offset += 4)
					{
						SolidFill(3, offset, localBounds, background);
					}
					SolidFill(6, 7, localBounds, background);
					break;
				case ShadingPatternValues.HorizontalCross:
					SolidFill(0, 0, BoundingBox, foreground);           // (0, 0 to  8,  8) (FOREGROUND)
					// A step of 7 visits only offsets 0 and 7, so this loop fills the four corner
					// cells.
					for (int offset = 0; offset < 8; offset += 7)
					{
						SolidFill(0, offset, localBounds, background);
						SolidFill(7, offset, localBounds, background);
					}
					localBounds.Width = localBounds.Width * 2;
					for (int offset = 0; offset < 8; offset += 7)
					{
						SolidFill(3, offset, localBounds, background);
					}
					// Halving restores width 1 before the height doubles, so (0,3) and (7,3) are
					// one column wide and two rows tall. The width then doubles again, giving 2 by
					// 2 blocks at (3,3), (1,1), (5,1), (1,5) and (5,5).
					localBounds.Width = localBounds.Width / 2;
					localBounds.Height = localBounds.Height * 2;
					for (int offset = 0; offset < 8; offset += 7)
					{
						SolidFill(offset, 3, localBounds, background);
					}
					localBounds.Width = localBounds.Width * 2;
					SolidFill(3, 3, localBounds, background);
					for (int yOffset = 0; yOffset < 8; yOffset += 4)
					{
						for (int xOffset = 0; xOffset < 8; xOffset += 4)
						{
							SolidFill(1 + xOffset, 1 + yOffset, localBounds, background);
						}
					}
					break;
				case ShadingPatternValues.HorizontalStripe:
					SolidFill(0, 0, BoundingBox, foreground);           // (0, 0 to  8,  8) (FOREGROUND)
					localBounds.Width = BoundingBox.Width;
					SolidFill(0, 0, localBounds, background);             // (0, 0 to  8,  1)
					SolidFill(0, 7, localBounds, background);             // (0, 7 to  8,  8)
					localBounds.Height = localBounds.Height * 2;
					SolidFill(0, 3, localBounds, background);             // (0, 3 to  8,  5)
					break;
				case ShadingPatternValues.ReverseDiagonalStripe:
					SolidFill(0, 0, BoundingBox, foreground);           // (0, 0 to  8,  8) (FOREGROUND)
					for (int offset = 0; offset < 8; offset += 4)
					{
						SolidFill(0, 2 + offset, localBounds, background);
						SolidFill(7, 2 + offset, localBounds, background);
					}
					localBounds.Width = localBounds.Width * 2;
					SolidFill(4, 7, localBounds, background);
					// Mirror of DiagonalStripe, with the column moving right: (1,0), (5,0), (2,1)
					// and (6,1), then (0,3), (4,3), (1,4), (5,4), (2,5) and (6,5).
					for (int row = 0, column = 1; row < 2; row++, column++)
					{
						SolidFill(column, row, localBounds, background);
						SolidFill(column + 4, row, localBounds, background);
					}
					for (int row = 3, column = 0; row < 6; row++, column++)
					{
						SolidFill(column, row, localBounds, background);
						SolidFill(column + 4, row, localBounds, background);
					}
					for (int offset = 2; offset < 8; offset += 4)
					{
						SolidFill(3, offset, localBounds, background);
					}
					SolidFill(0, 7, localBounds, background);
					break;
				case ShadingPatternValues.ThinDiagonalCross:
					SolidFill(0, 0, BoundingBox, background);       // (0, 0 to  8,  8) (BACKGROUND)
					for (int yOffset = 0; yOffset < 8; yOffset += 4)
					{
						for (int xOffset = 0; xOffset < 8; xOffset += 4)
						{
							SolidFill(1 + xOffset, yOffset, localBounds, foreground);
							SolidFill(3 + xOffset, yOffset, localBounds, foreground);
							SolidFill(2 + xOffset, 1 + yOffset, localBounds, foreground);
							SolidFill(1 + xOffset, 2 + yOffset, localBounds, foreground);
							SolidFill(3 + xOffset, 2 + yOffset, localBounds, foreground);
							SolidFill(xOffset, 3 + yOffset, localBounds, foreground);
						}
					}
					break;
				case ShadingPatternValues.ThinDiagonalStripe:
					SolidFill(0, 0, BoundingBox, background);       // (0, 0 to  8,  8) (BACKGROUND)
					for (int offset = 0; offset < 8; offset += 4)
					{
						SolidFill(offset, 0, localBounds, foreground);
					}
					// Starting at column 3 and stepping left, this loop covers rows 1 to 4. The
					// next loop restarts at column 3 on row 5, and each cell is paired with the
					// one four columns to its right.
					for (int row = 1, column = 3; row < 5; row++, column--)
					{
						SolidFill(column, row, localBounds, foreground);
						SolidFill(column + 4, row, localBounds, foreground);
					}
					for (int row = 5, column = 3; row < 8; row++, column--)
					{
						SolidFill(column, row, localBounds, foreground);
						SolidFill(column + 4, row, localBounds, foreground);
					}
					break;
				case ShadingPatternValues.ThinHorizontalCross:
					SolidFill(0, 0, BoundingBox, background);       // (0, 0 to  8,  8) (BACKGROUND)
					// Cells 1 wide and 3 tall at (2,0), (6,0), (2,4) and (6,4) cover rows 0 to 2
					// and 4 to 6. Height is then set back to 1, not halved, and width to the full
					// tile for rows 3 and 7.
					localBounds.Height = localBounds.Height * 3;
					for (int yOffset = 0; yOffset < 8; yOffset += 4)
					{
						for (int xOffset = 0; xOffset < 8; xOffset += 4)
						{
							SolidFill(2 + xOffset, yOffset, localBounds, foreground);
						}
					}
					localBounds.Width = BoundingBox.Width;
					localBounds.Height = 1;
					for (int offset = 3; offset < 8; offset += 4)
					{
						SolidFill(0, offset, localBounds, foreground);
					}
					break;
				case ShadingPatternValues.ThinHorizontalStripe:
					SolidFill(0, 0, BoundingBox, background);       // (0, 0 to  8,  8) (BACKGROUND)
					localBounds.Width = BoundingBox.Width;
					// Offsets 1 and 5 give two full-width foreground rows.
					for (int offset = 1; offset < 8; offset += 4)
					{
						SolidFill(0, offset, localBounds, foreground);
					}
					break;
				case ShadingPatternValues.ThinReverseDiagonalStripe:
					SolidFill(0, 0, BoundingBox, background);       // (0, 0 to  8,  8) (BACKGROUND)
					for (int offset = 3; offset < 8; offset += 4)
					{
						SolidFill(offset, 0, localBounds, foreground);
					}
					// Column steps right from 0 on rows 1 to 4 and restarts at 0 on row 5, each
					// cell paired with the one four columns to its right. This adds to (3,0) and
					// (7,0) from the loop above.
					for (int row = 1, column = 0; row < 5; row++, column++)
					{
						SolidFill(column, row, localBounds, foreground);
						SolidFill(column + 4, row, localBounds, foreground);
					}
					for (int row = 5, column = 0; row < 8; row++, column++)
					{
						SolidFill(column, row, localBounds, foreground);
						SolidFill(column + 4, row, localBounds, foreground);
					}
					break;
				case ShadingPatternValues.ThinVerticalStripe:
					SolidFill(0, 0, BoundingBox, background);               // (0, 0 to  8,  8)  (BACKGROUND)
					localBounds.Height = BoundingBox.Height;
					for (int offset = 2; offset < 8; offset += 4)
					{
						SolidFill(offset, 0, localBounds, foreground);           // (2, 0 to  3,  8)
					}
					break;
				case ShadingPatternValues.VerticalStripe:
					SolidFill(0, 0, BoundingBox, background);               // (0, 0 to  8,  8) (BACKGROUND)
					// Two-wide, full-height bands at columns 2 and 6, so the second band covers
					// columns 6 and 7.
					localBounds.Width = localBounds.Width * 2;
					localBounds.Height = BoundingBox.Height;
					for (int offset = 2; offset < 8; offset += 4)
					{
						SolidFill(offset, 0, localBounds, foreground);       // (2, 0 to  4,  8)
					}
					break;
				// Values with no case, such as Clear, Solid or Nil, return false and add no child
				// at all, not even the full-tile fill.
				default:
					return false;
			}
			return true;
		}

		/// <summary>
		/// Add a solid fill annotation with the specified bounds to this background.
		/// </summary>
		/// <param name="x">X</param>
		/// <param name="y">Y</param>
		/// <param name="localBounds">The bounds in our bitmap space</param>
		/// <param name="fill">The fill color</param>
		private void SolidFill(int x, int y, RZC localBounds, SolidColorBrush fill)
		{
			// Only the position is set here. Width and height are whatever the caller last put on
			// localBounds, which is why cases resize it between calls.
			localBounds.X = x;
			localBounds.Y = y;
			// Each call builds one new FJD through GH and appends it with Add, so a pattern's
			// child count equals the number of SolidFill calls in its case.
			FJD realElement = FJD.GH(BindingElement.SP, null, localBounds, fill);
			realElement.RF = null;
			Add(realElement);
		}
	}
}
