/*
 * Reads a table cell wrapped in a content control. Run properties from the control's properties
 * are merged into the style, then the first TableCell inside the content is passed with that style
 * to KWC.UG.
 */
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Wordprocessing;
using ImageGear.Formats.Office.Wordprocessing;

namespace Atalasoft.ImageGear.Formats.Office
{
	/// <summary>
	/// Builds table cells that are wrapped in a content control.
	/// </summary>
	internal static class SdtCellReader
	{
		public static KWC ReadCell(int index, SdtCell sdtCell, double width, KWC previous, TableView table, LYC layout, DGD style, LKD settings, WordCore context)
		{
			SdtContentCell content = sdtCell.SdtContentCell;
			// Returns null when there is no content element, just as it does when the content
			// holds no TableCell.
			if (content == null)
			{
				return null;
			}

			// Every SdtProperties child is applied in document order, and each run-properties
			// block folds into the style that is passed along.
			foreach (OpenXmlElement child in sdtCell.Elements())
			{
				SdtProperties properties = child as SdtProperties;
				if (properties != null)
				{
					style = ApplyRunProperties(properties, style, context);
				}
			}

			// Only the first TableCell is read; any later ones are ignored.
			foreach (OpenXmlElement child in content.Elements())
			{
				TableCell cell = child as TableCell;
				if (cell != null)
				{
					return KWC.UG(index, cell, width, previous, table, layout, style, settings, context);
				}
			}
			return null;
		}

		private static DGD ApplyRunProperties(SdtProperties properties, DGD style, WordCore context)
		{
			foreach (OpenXmlElement child in properties.Elements())
			{
				RunProperties runProperties = child as RunProperties;
				if (runProperties != null)
				{
					style = DGD.Q(style, MKD.AI(runProperties, context, false), context);
				}
			}
			return style;
		}
	}
}
