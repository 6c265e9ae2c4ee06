using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace A
{
    internal class OUC : List<FPC>
    {
        public OUC()
        {
        }

        /// <summary>
        /// Returns the first range whose H accepts the cell's reference, or null if none does. When
        /// ranges overlap, list order decides which one wins.
        /// </summary>
        internal FPC A(NRC cell)
        {
            FPC match = null;

            foreach (FPC candidate in this)
            {
                FPC range = candidate;

                if (range.H(cell.Reference.I))
                {
                    match = range;
                    break;
                }
            }

            return match;
        }
    }
}
