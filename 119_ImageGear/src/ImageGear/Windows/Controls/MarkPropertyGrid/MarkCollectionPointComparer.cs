/*
 * Orders points by X and then by Y for non-generic sorting, so (1,5) against (1,3) returns 1. Both
 * arguments must be ImGearDoublePoint or the cast throws, and a NaN coordinate compares as equal
 * on that axis.
 */
using System.Collections.Generic;
using System.Collections;
using ImageGear.Core;

namespace ImageGear.Windows.Controls.MarkPropertyGrid
{
    internal class MarkCollectionPointComparer: IComparer
    {
        public MarkCollectionPointComparer()
        { 
        }

        int IComparer.Compare(object x, object y)
        {
            ImGearDoublePoint p1 = (ImGearDoublePoint)x;
            ImGearDoublePoint p2 = (ImGearDoublePoint)y;
            if (p1.X < p2.X)
            {
                return -1;
            }
            if (p1.X > p2.X)
            {
                return 1;
            }
            if (p1.Y < p2.Y)
            {
                return -1;
            }
            if (p1.Y > p2.Y)
            {
                return 1;
            }
            return 0;
        }
    }
}
