using System;

namespace A
{
    /// <summary>
    /// Represents the Text content formatting flags.
    /// </summary>
    [Flags]
    internal enum KYC
    {
        /// <summary>
        /// No special texting formatting.
        /// </summary>
        None = 0,

        /// <summary>
        /// Text flows from right to left, such as Hebrew, Farsi, or Arabic.
        /// </summary>
        RightToLeft = 1,

        /// <summary>
        /// Text contains both directions.
        /// </summary>
        BiDi = 2,
    }
}
