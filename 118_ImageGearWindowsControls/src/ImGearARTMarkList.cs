using System.Collections.Generic;
using ImageGear.ART;

namespace ImageGear.Windows.Controls
{
    /// <summary>
    /// A list of marks: the marks the page view's magnifier shows.
    /// </summary>
    internal class ImGearARTMarkList : List<ImGearARTMark>
    {
    }
}
