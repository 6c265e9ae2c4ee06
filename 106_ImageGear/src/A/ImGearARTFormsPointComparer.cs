/*
 * Orders ImGearPoint values by X and breaks ties by Y. Equal points compare as 0.
 */
namespace A {
using ImageGear.Core;
using System.Collections;

internal class ImGearARTFormsPointComparer : IComparer {
    // Methods
    public ImGearARTFormsPointComparer() {
    }

    /// <summary>
    /// Example: comparing (1,5) with (1,2) ties on X, so Y decides and the result is 1.
    /// </summary>
    int IComparer.Compare(object x, object y) {
        ImGearPoint first = (ImGearPoint)x;
        ImGearPoint second = (ImGearPoint)y;
        if (first.X < second.X) {
            return -1;
        }
        if (first.X > second.X) {
            return 1;
        }
        if (first.Y < second.Y) {
            return -1;
        }
        if (first.Y > second.Y) {
            return 1;
        }
        return 0;
    }
}
}
