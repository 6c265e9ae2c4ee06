using System;

namespace A
{
    /// <summary>
    /// Represents the rendering engine flags.
    /// </summary>
    [Flags]
    internal enum IKD
    {
        /// <summary>
        /// Nothing.
        /// </summary>
        None,

        /// <summary>
        /// Render spans as vertical text.
        /// </summary>
        RenderSpanAsVerticalText
    }
}
