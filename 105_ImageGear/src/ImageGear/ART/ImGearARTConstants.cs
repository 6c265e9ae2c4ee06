using System;

namespace ImageGear.ART
{
    /// <summary>
    /// Names of the values that marks store in their legacy binary records.
    /// </summary>
    internal static class ImGearARTConstants
    {
        /// <summary>
        /// The point list of a poly mark.
        /// </summary>
        public const string EVENT_COMP_POINTS = "POINTS";
    }
}
