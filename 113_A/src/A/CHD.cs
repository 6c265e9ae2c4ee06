namespace A
{
    /// <summary>
    /// This enum defines the default shapes for the Lines category.
    /// </summary>
    internal enum CHD
    {
        /// <summary>
        /// Straight connector.
        /// </summary>
        StraightConnector1 = 0,

        /// <summary>
        /// Bent connector with two segments.
        /// </summary>
        BentConnector2 = 1,

        /// <summary>
        /// Bent connector with three segments.
        /// </summary>
        BentConnector3 = 2,

        /// <summary>
        /// Bent connector with four segments.
        /// </summary>
        BentConnector4 = 3,
    }
}
