/*
 * A list of cell ranges that can find which range holds a given cell.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace A
{
    internal class OUC : List<CellRangeReference>
    {
        public OUC()
        {
        }

        /// <summary>
        /// Returns the first range, in list order, whose Contains accepts cell.Reference.I, or null
        /// when none does.
        /// </summary>
        internal CellRangeReference A(NRC cell)
        {
            CellRangeReference match = null;

            foreach (CellRangeReference candidate in this)
            {
                CellRangeReference range = candidate;

                if (range.Contains(cell.Reference.I))
                {
                    match = range;
                    break;
                }
            }

            return match;
        }
    }
}
