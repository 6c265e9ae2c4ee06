using System.Collections.Generic;

namespace ImageGear.Core
{
    /// <summary>
    /// A vendor's colour book: its colours by ID.
    /// </summary>
    public class ImGearColorBook
    {
        private readonly Dictionary<long, ImGearColorBookColor> colors = new Dictionary<long, ImGearColorBookColor>();

        /// <summary>Returns the colour with the given ID, or null when the book lacks it.</summary>
        public ImGearColorBookColor Get(long colorID)
        {
            ImGearColorBookColor color;
            return colors.TryGetValue(colorID, out color) ? color : null;
        }
    }
}
