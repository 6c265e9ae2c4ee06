namespace A
{
    internal partial class YUC
    {
        /// <summary>
        /// The arc step's constructor that OH calls, with the flag of a relative end point.
        /// </summary>
        private partial class ArcToSegment
        {
            public ArcToSegment(double startX, double startY, double radiusX, double radiusY, double rotationAngle, bool isLargeArc, bool sweepFlag, double endX, double endY, bool relative)
                // No file holds the string entries of the arc command (relative or absolute), as
                // its siblings have for theirs, so the arc is written without a command (as WED's
                // arc step is).
                : this(string.Empty, startX, startY, radiusX, radiusY, rotationAngle, isLargeArc, sweepFlag, endX, endY)
            {
            }
        }
    }
}
