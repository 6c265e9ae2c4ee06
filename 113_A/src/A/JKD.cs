using System;

namespace A
{
    /// <summary>
    /// Represents the compatibility options.
    /// </summary>
    [Flags]
    internal enum JKD
    {
        /// <summary>
        /// Nothing.
        /// </summary>
        None = 0,

        /// <summary>
        /// Don't adjust the font line spacing.
        /// </summary>
        DontAdjustLineFontSpacing = 1,

        /// <summary>
        /// Don't always ignore the font height.
        /// </summary>
        DontAlwaysIgnoreFontHeight = 2,

        /// <summary>
        /// Skip the character spacing compensation.
        /// </summary>
        SkipCharacterSpacingCompensation = 4
    }
}
