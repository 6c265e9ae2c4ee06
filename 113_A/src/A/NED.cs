namespace A
{
    /// <summary>
    /// Represents the position of a tick mark or label.
    /// </summary>
    internal enum NED
    {
        /// <summary>
        /// Axis cross at the inside edge of the chart area.
        /// </summary>
        CrossAtInsideEdge,

        /// <summary>
        /// Axis cross the middle of the chart area.
        /// </summary>
        CrossAtMiddle,

        /// <summary>
        /// Axis cross at the outside edge of the chart area.
        /// </summary>
        CorssAtOutsideEdge,

        /// <summary>
        /// Do not display ticks mark or tick labels.
        /// </summary>
        CrossShowNone
    }
}
