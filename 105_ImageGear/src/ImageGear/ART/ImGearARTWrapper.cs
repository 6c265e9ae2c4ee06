using System;

namespace ImageGear.ART
{
    /// <summary>
    /// Names of the drawing objects that marks store in their legacy binary records.
    /// </summary>
    internal static class ImGearARTWrapper
    {
        /// <summary>
        /// The point list of a curve mark.
        /// </summary>
        public const string ART_OBJECT_CURVE = "CURVE";
    }
}
