namespace A
{
    /// <summary>
    /// Represents a shape type.
    /// </summary>
    internal enum HKD
    {
        /// <summary>
        /// No special type.
        /// </summary>
        None,

        /// <summary>
        /// A shape for anchoring.
        /// </summary>
        Anchor,

        /// <summary>
        /// A shape for a line.
        /// </summary>
        Lines,
    }
}
