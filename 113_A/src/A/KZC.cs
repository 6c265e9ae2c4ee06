using System;

namespace A
{
    /// <summary>
    /// The way to process a comment.
    /// </summary>
    [Flags]
    internal enum KZC
    {
        /// <summary>
        /// Do not do any processing.
        /// </summary>
        None = 0,

        /// <summary>
        /// Render a short comment.
        /// </summary>
        RenderShortComment = 1,
    }
}
