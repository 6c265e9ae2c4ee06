/*
 * Builds the list of shared strings for a workbook from an OpenXml SharedStringTable, with one MPC
 * for each SharedStringItem, in document order.
 */
using System.Collections.Generic;

namespace A
{
    /// <summary>
    /// Shared string table used while parsing text in the source 
    /// document sheets.
    /// </summary>
    internal class WID : List<MPC>
    {
        public WID() : base()
        {
        }

        internal static WID A(DocumentFormat.OpenXml.Spreadsheet.SharedStringTable table, ExcelCore document)
        {
            WID strings = new WID();
            foreach (DocumentFormat.OpenXml.OpenXmlElement element in table.Elements())
            {
                DocumentFormat.OpenXml.Spreadsheet.SharedStringItem item = element as DocumentFormat.OpenXml.Spreadsheet.SharedStringItem;
                // Children that are not SharedStringItem are skipped and not counted, so list
                // positions follow the items alone.
                if (null == item) continue;

                MPC entry = MPC.F(item, document);
                strings.Add(entry);
            }
            return strings;
        }

        /// <summary>
        /// Empties the list so the same instance can be filled again.
        /// </summary>
        internal void B()
        {
            Clear();
        }
    }
}
