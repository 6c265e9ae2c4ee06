/*
 * Looks up column visibility and width from a list of column descriptions, each covering an
 * inclusive index range, and sums widths over a run of columns. Each lookup takes the first
 * description whose range contains the column, so when ranges overlap the earlier entry wins.
 */
using System.Collections.Generic;

namespace A
{
    /// <summary>
    /// List of column descriptions.
    /// </summary>
    internal class TID : List<VAD>
    {
        private GXC sheet;

        internal TID(GXC sheet)
        {
            this.sheet = sheet;
        }

        /// <summary>
        /// Returns false when no description covers the column.
        /// </summary>
        internal bool B(uint column)
        {
            bool hidden = false;
            foreach (VAD description in this)
            {
                if (column < description.MinimumIndex) continue;
                if (column > description.MaximumIndex) continue;
                hidden = description.IsHidden;
                break;
            }
            return hidden;
        }

        /// <summary>
        /// The width is the matched description's Width, or 0 if that description is hidden. When
        /// nothing matches, it is the sheet's DefaultColumnWidth, or 0 if no sheet was given. The
        /// result is that width times GXC.DB, so a width of 10 gives 10 × GXC.DB.
        /// </summary>
        internal double C(uint column)
        {
            VAD found = null;

            foreach (VAD description in this)
            {
                if (column < description.MinimumIndex) continue;
                if (column > description.MaximumIndex) continue;
                found = description;
                break;
            }

            double width = 0;
            if (null != found)
            {
                if (!found.IsHidden)
                {
                    width = found.Width;
                }
            }
            else if (null != this.sheet)
            {
                width = this.sheet.Settings.DefaultColumnWidth;
            }
            return (width * GXC.DB);
        }

        /// <summary>
        /// Sums C over firstColumn through lastColumn inclusive. Hidden columns add 0, and
        /// firstColumn greater than lastColumn returns 0.
        /// </summary>
        internal double C(uint firstColumn, uint lastColumn)
        {
            double total = 0;
            for (uint column = firstColumn; column <= lastColumn; column++)
            {
                total += C(column);
            }
            return total;
        }
    }
}
