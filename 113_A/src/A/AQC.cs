namespace A
{
    /// <summary>
    /// Represents specified node types for Order of shapes comparison.
    /// </summary>
    internal enum AQC
    {
        /// <summary>
        /// non visual shape
        /// </summary>
        NonVisualShape = 0,
        /// <summary>
        /// visual shape that contains itself
        /// </summary>
        VisualSelfContainedShape = 1,
        /// <summary>
        /// visual shape that contains itself without resetting the render position
        /// </summary>
        VisualContainSelfNotResetPositionShape = 2,
        /// <summary>
        /// visual shape
        /// </summary>
        VisualShape = 3,
        /// <summary>
        /// active x shape id
        /// </summary>
        ActiveXShapeId = 4,
        /// <summary>
        /// table
        /// </summary>
        Table = 5,
        /// <summary>
        /// table cell
        /// </summary>
        TableCell = 6,
        /// <summary>
        /// frame
        /// </summary>
        Frame = 7,
        /// <summary>
        /// shape tree time line
        /// </summary>
        ShapeTreeTimeLine = 8,
        /// <summary>
        /// render sheet
        /// </summary>
        RenderSheet = 9,
    }
}
