/*
 * Orders ImGearDoublePoint values for sorting by X first and then by Y, for use with non-generic
 * sorting methods that take an IComparer.
 */
using System.Collections;

using ImageGear.Core;
using ImageGear.Windows.Controls;

namespace ImageGear.ART.Windows.Controls
{
    // ImGearDoublePointComparer class
    /////////////////////////////////////////////////////////////////////////
    // Summary:
    //  the class is used for comparing two ImGearDoublePoint for sorting
    internal class ImGearDoublePointComparer : IComparer
    {
        #region IComparer Members


        /// <summary>
        /// For example, (1,5) against (1,2) has equal X, so Y decides and the result is 1. A NaN
        /// coordinate makes both of its comparisons false, so it counts as equal. The casts throw
        /// if an argument is of another type.
        /// </summary>
        int System.Collections.IComparer.Compare(object x, object y)
        {
            ImGearDoublePoint pt1 = (ImGearDoublePoint)x;
            ImGearDoublePoint pt2 = (ImGearDoublePoint)y;
            if (pt1.X < pt2.X) return -1;
            if (pt1.X > pt2.X) return 1;
            if (pt1.Y < pt2.Y) return -1;
            if (pt1.Y > pt2.Y) return 1;
            return 0;
        }

        #endregion
    }
}
