namespace A
{
    /// <summary>
    /// Represents a location of a comment.
    /// </summary>
    internal enum JXC
    {
        /// <summary>
        /// Top-left corner.
        /// </summary>
        TopLeft = 0,

        /// <summary>
        /// Top-right corner.
        /// </summary>
        TopRight = 1,

        /// <summary>
        /// Bottom-left corner.
        /// </summary>
        BottomLeft = 2,

        /// <summary>
        /// Bottom-right corner.
        /// </summary>
        BottomRight = 3
    }
}
