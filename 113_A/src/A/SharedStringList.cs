/*
 * Turns a workbook's SharedStringTable into a list of VED values, one for each SharedStringItem in
 * table order. Create converts each item with VED.F using the given context, and skips any child
 * that is not a SharedStringItem. Reset empties the list.
 */
using System.Collections.Generic;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Spreadsheet;

namespace A
{
    internal class SharedStringList : List<VED>
    {
        public SharedStringList() 
        {
            // empty constructor
        }

        /// <summary>
        /// List index i matches the i-th SharedStringItem child, because items are added in the
        /// order they appear.
        /// </summary>
        internal static SharedStringList Create(SharedStringTable table, FPC context)
        {
            SharedStringList list = new SharedStringList();

            OpenXmlElement element;
            foreach (var child in table.Elements())
            {
                element = child;
                SharedStringItem item = element as SharedStringItem;
                if (item != null)
                {
                    VED value = VED.F(item, context);
                    list.Add(value);
                }
            }

            return (list);
        }

        internal void Reset()
        {
            Clear();
        }
    }
}
