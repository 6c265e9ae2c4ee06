namespace A
{
    /// <summary>
    /// Represents flags for point location on a line.
    /// </summary>
    internal enum LID
    {
        /// <summary>
        /// Specifies that the visible line is bounded by the start and the end.
        /// </summary>
        StartToEnd = 0,

        /// <summary>
        /// Specifies that the visible line is bounded by the start.
        /// </summary>
        Start = 1,

        /// <summary>
        /// Specifies that the visible line is bounded by the end.
        /// </summary>
        End = 2,
    }
}
