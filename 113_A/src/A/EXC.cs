/*
 * Builds and clones a section element that sits just before a given node of a page's document,
 * sized from the layout's page margins. IG asks the layout title for text for the page number,
 * creates a group element, inserts it and fills in its bounding box before calling the base class
 * QE. XD rebuilds the same element in another document, and VE passes the work to YGD.AG.
 */
#define TRACE
using DocumentFormat.OpenXml.Spreadsheet;
using ImageGear.Formats.Office.Spreadsheets;
using System.CodeDom.Compiler;
using System.Windows;
using System.Xml;

namespace A
{
	internal class EXC : DXC
	{
		private const string FB = "hdr";
		private EXC(JSD element)
			: base(element)
		{
		}

		public static EXC IG(MZC page, GXC layout)
		{
			// A null result means this page gets no section, so nothing is created or inserted.
			XstringType xstringType = layout.Title.M(page.PageNumber);
			if (xstringType == null)
			{
				return null;
			}
			JSD element = (object)((XmlDocument)page.SvgDocument).CreateElement(string.Empty, WLD.B(3127), WLD.B(1738)) as JSD;
			EXC header = new EXC(element);
			header.XE = WLD.B(14140);
			((XmlNode)(object)page.SvgDocument.SN).InsertBefore((XmlNode)(object)header.BindingElement, (XmlNode)(object)page.L);
			// Margins are scaled by 96. When AlignWithMargins is off or a side is unset, 72 is
			// used instead; for example, a left margin of 0.5 gives 48.
			double leftMargin = layout.Title.AlignWithMargins ? (layout.Settings.PageMargins.Left.HasValue ? (layout.Settings.PageMargins.Left.Value * 96.0) : 72.0) : 72.0;
			double rightMargin = layout.Title.AlignWithMargins ? (layout.Settings.PageMargins.Right.HasValue ? (layout.Settings.PageMargins.Right.Value * 96.0) : 72.0) : 72.0;
			OTD commonStretchedRectangle = page.SvgDocument.TN.O;
			header.BoundingBox.F = leftMargin;
			header.BoundingBox.G = (double)layout.Settings.PageMargins.Header * 96.0;
			header.BoundingBox.H = (page.SvgDocument.TN.L - leftMargin - rightMargin) / page.WorksheetScaleFactor;
			// Height runs from the header offset G down to the G edge of the document's O
			// rectangle.
			header.BoundingBox.I = commonStretchedRectangle.G - header.BoundingBox.G;
			header.QE(element, page, layout, xstringType);
			return header;
		}

		public override OPC XD(OIE document)
		{
			EXC copy = new EXC((object)((XmlDocument)(object)document).CreateElement(string.Empty, WLD.B(3127), WLD.B(1738)) as JSD);
			// Children whose copy is not a PPC are left out of the copy.
			foreach (PPC content in Content)
			{
				PPC contentCopy = content.XD(document) as PPC;
				if (contentCopy != null)
				{
					copy.Content.Add(contentCopy);
					((XmlNode)(object)copy.BindingElement).AppendChild((XmlNode)contentCopy.BindingElement);
				}
			}
			if (Style != null)
			{
				copy.Style = Style.O();
			}
			copy.XE = XE;
			copy.BoundingBox.F = BoundingBox.F;
			copy.BoundingBox.G = BoundingBox.G;
			copy.BoundingBox.H = BoundingBox.H;
			copy.BoundingBox.I = BoundingBox.I;
			return copy;
		}

		protected override LRC VE(DXC section, JSD element, IGTitleSection titleSection)
		{
			return YGD.AG(section as EXC, element, titleSection);
		}
	}
}
