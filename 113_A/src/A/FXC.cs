/*
 * Holds one sheet's page size, margins and ordering settings, and turns its content into numbered
 * pages and blank page documents. BB creates a sheet, registers it with the owner, sets its size
 * and calls X. X runs the Z hook, gets a grid of pages from LZC.K and numbers them in the order
 * chosen by PageOrder. T, U, V and W are margin hooks that are zero here; they feed R, the S
 * setter's minimum-size check and AB. CB and AB build a new document holding a root element, a
 * full-size white background and an empty content group.
 */
#define TRACE
using A;
using ImageGear.Formats.Office;
using ImageGear.Formats.Office.Spreadsheets;
using System.Collections.Generic;
using Drarivan.ImageGearOfficeSdk;
using System.Globalization;
using System.Windows;
using System.Windows.Media;
using System.Xml;

namespace A
{
	internal class FXC
	{
		/// <summary>
		/// Stays 0 by 0 until S is given a usable size.
		/// </summary>
		private Size pageSize;

		private ExcelCore parent;

		private int pagesCount;

		private int pagesRunLength;

		private QKD pageOrder;

		private bool usePrintArea;

		internal ExcelCore Parent
		{
			get
			{
				return parent;
			}
			private set
			{
				parent = value;
			}
		}

		internal int PagesCount
		{
			get
			{
				return pagesCount;
			}
			set
			{
				pagesCount = value;
			}
		}

		internal int PagesRunLength
		{
			get
			{
				return pagesRunLength;
			}
			set
			{
				pagesRunLength = value;
			}
		}

		internal QKD PageOrder
		{
			get
			{
				return pageOrder;
			}
			set
			{
				pageOrder = value;
			}
		}

		internal bool UsePrintArea
		{
			get
			{
				return usePrintArea;
			}
			set
			{
				usePrintArea = value;
			}
		}

		internal virtual Size R
		{
			get
			{
				Size size = S;
				// Gives S less the T and V margins across and the U and W margins down, so with
				// the zero defaults it equals S.
				return new Size(size.Width - T - V, S.Height - U - W);
			}
		}

		internal virtual Size S
		{
			get
			{
				return pageSize;
			}
			set
			{
				// Empty or zero sizes are ignored and the old size stays in place. Any other size
				// must hold at least the measured minimum plus the margins, or a pagination
				// exception is thrown.
				if (!value.IsEmpty && !(value.Width == 0.0) && !(value.Height == 0.0))
				{
					LineMetrics minimumSize = Parent.Formatter.J(null, WLD.B(8696), null);
					minimumSize.Width += T + V;
					minimumSize.Height += U + W;
					if (value.Width < minimumSize.Width)
					{
						throw new KVC.IGExcelPaginationException(string.Format(WLD.B(22329), minimumSize.Width));
					}
					if (value.Height < minimumSize.Height)
					{
						throw new KVC.IGExcelPaginationException(string.Format(WLD.B(22456), minimumSize.Height));
					}
					pageSize = value;
				}
			}
		}

		internal virtual double T => 0.0;

		internal virtual double U => 0.0;

		internal virtual double V => 0.0;

		internal virtual double W => 0.0;

		internal FXC(ExcelCore owner)
		{
			Parent = owner;
			PageOrder = QKD.A;
			UsePrintArea = false;
			PagesRunLength = 0;
		}

		internal static LZC[] BB(ExcelCore owner, Size size, bool useCustomSize)
		{
			FXC sheet = new FXC(owner);
			owner.Sheets.Add(sheet);
			if (useCustomSize)
			{
				// If the custom size is empty or zero, the setter ignores it and S keeps its
				// earlier value.
				sheet.S = size;
			}
			else
			{
				sheet.S = sheet.Parent.Defaults.PageSize;
			}
			return sheet.X(useCustomSize);
		}

		internal virtual LZC[] X(bool useCustomSize)
		{
			List<LZC> pages = new List<LZC>();
			Z();
			// When the grid is missing or its first list is empty, nothing is numbered and null is
			// returned; PagesCount then keeps its old value.
			List<List<LZC>> pageGrid = LZC.K(this, useCustomSize);
			if (pageGrid != null && pageGrid.Count > 0 && pageGrid[0].Count > 0)
			{
				// QKD.A walks every outer list for each inner index. With 2 outer lists of 3
				// pages, pageGrid[1][0] is page 2 and pageGrid[0][1] is page 3.
				if (PageOrder == QKD.A)
				{
					PagesRunLength = pageGrid.Count;
					for (int i = 0; i < pageGrid[0].Count; i++)
					{
						for (int j = 0; j < pageGrid.Count; j++)
						{
							LZC page = pageGrid[j][i];
							page.PageNumber = pageGrid.Count * i + j + 1;
							pages.Add(page);
						}
					}
				}
				else
				{
					// Otherwise each outer list is finished before the next. With the same 2 by 3
					// grid, pageGrid[0][2] is page 3 and pageGrid[1][0] is page 4. Indexing
					// assumes every inner list is as long as the first.
					PagesRunLength = pageGrid[0].Count;
					for (int k = 0; k < pageGrid.Count; k++)
					{
						for (int l = 0; l < pageGrid[0].Count; l++)
						{
							LZC page2 = pageGrid[k][l];
							page2.PageNumber = pageGrid[0].Count * k + l + 1;
							pages.Add(page2);
						}
					}
				}
				PagesCount = pages.Count;
				return pages.ToArray();
			}
			return null;
		}

		internal virtual void Y(LZC page)
		{
		}

		internal OIE CB(Size size)
		{
			OIE document = AB(size);
			OTD rectangle = document.TN.O;
			// Sets N's X to the left edge F of the new document's O rectangle.
			document.TN.N.X = rectangle.F;
			return document;
		}

		protected virtual void Z()
		{
		}

		protected virtual OIE AB(Size size)
		{
			NDE margins = null;
			// Margins are set only when falling back to S; a size given by the caller gets null
			// margins.
			if (size.IsEmpty || size.Width == 0.0 || size.Height == 0.0)
			{
				size = S;
				margins = new NDE();
				margins.Left = T;
				margins.Top = U;
				margins.Right = V;
				margins.Bottom = W;
			}
			HIE settings = new HIE(size.Width, size.Height, null);
			((GIE)settings).M = margins;
			OIE document = new OIE((GIE)settings);
			document.UQ = true;
			((XmlNode)document).AppendChild((XmlNode)((XmlDocument)document).CreateXmlDeclaration(WLD.B(22586), (string)null, WLD.B(22593)));
			UME root = (object)((XmlDocument)document).CreateElement(string.Empty, WLD.B(22600), WLD.B(1738)) as UME;
			// Each length takes its value in I, and the attribute text is read back from K.
			STD widthLength = new STD(WLD.B(14107), root, (PTD)1, WLD.B(22607));
			widthLength.I = size.Width;
			XmlAttribute widthAttribute = ((XmlDocument)document).CreateAttribute(widthLength.N);
			widthAttribute.Value = widthLength.K;
			((XmlNode)root).Attributes.Append(widthAttribute);
			STD heightLength = new STD(WLD.B(14118), root, (PTD)0, WLD.B(22607));
			heightLength.I = size.Height;
			XmlAttribute heightAttribute = ((XmlDocument)document).CreateAttribute(heightLength.N);
			heightAttribute.Value = heightLength.K;
			((XmlNode)root).Attributes.Append(heightAttribute);
			XmlAttribute viewBoxAttribute = ((XmlDocument)document).CreateAttribute(WLD.B(22614));
			// Invariant culture keeps a decimal point in the formatted sizes whatever the current
			// locale is.
			viewBoxAttribute.Value = string.Format(CultureInfo.InvariantCulture, WLD.B(7780), new object[2] { size.Width, size.Height });
			((XmlNode)root).Attributes.Append(viewBoxAttribute);
			JSD contentGroup = (object)((XmlDocument)document).CreateElement(string.Empty, WLD.B(3127), WLD.B(1738)) as JSD;
			XmlAttribute attribute = ((XmlDocument)document).CreateAttribute(WLD.B(680));
			attribute.Value = WLD.B(22629);
			((XmlNode)contentGroup).Attributes.Append(attribute);
			JSD background = (object)((XmlDocument)document).CreateElement(string.Empty, WLD.B(14131), WLD.B(1738)) as JSD;
			attribute = ((XmlDocument)document).CreateAttribute(WLD.B(674));
			attribute.Value = WLD.B(22607);
			((XmlNode)background).Attributes.Append(attribute);
			attribute = ((XmlDocument)document).CreateAttribute(WLD.B(677));
			attribute.Value = WLD.B(22607);
			((XmlNode)background).Attributes.Append(attribute);
			attribute = ((XmlDocument)document).CreateAttribute(WLD.B(14107));
			attribute.Value = widthAttribute.Value;
			((XmlNode)background).Attributes.Append(attribute);
			attribute = ((XmlDocument)document).CreateAttribute(WLD.B(14118));
			attribute.Value = heightAttribute.Value;
			((XmlNode)background).Attributes.Append(attribute);
			attribute = ((XmlDocument)document).CreateAttribute(WLD.B(799));
			// The background fill is white, with all three channels at 255.
			attribute.Value = XAD.N(Color.FromRgb(byte.MaxValue, byte.MaxValue, byte.MaxValue), false);
			((XmlNode)background).Attributes.Append(attribute);
			attribute = ((XmlDocument)document).CreateAttribute(WLD.B(710));
			attribute.Value = WLD.B(723);
			((XmlNode)background).Attributes.Append(attribute);
			((XmlNode)root).AppendChild((XmlNode)background);
			((XmlNode)root).AppendChild((XmlNode)contentGroup);
			((XmlNode)document).AppendChild((XmlNode)root);
			return document;
		}
	}
}
