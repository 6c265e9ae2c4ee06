namespace Drarivan.ImageGearPresentationForWeb
{
    using System.Windows;
    using System.Windows.Media;

    internal partial class WED
    {
        /// <summary>
        /// An elliptical arc to the end point, measured on the WPF arc of the same radii, rotation
        /// and flags (as YUC's arc step does).
        /// </summary>
        private partial class VED
        {
            public VED(double pStartX, double pStartY, double pSizeWidth, double pSizeHeight, double pAngle, bool pIsLargeArc, bool pSweep, double pEndX, double pEndY, bool pRelative)
                // No file holds the string entries of the arc command (relative or absolute), as its
                // siblings have for theirs, so the arc is written without a command.
                : base(string.Empty, pStartX, pStartY, pEndX, pEndY, new ArcSegment(new Point(pEndX, pEndY), new Size(pSizeWidth, pSizeHeight), pAngle, pIsLargeArc, pSweep ? SweepDirection.Clockwise : SweepDirection.Counterclockwise, true))
            {
                mSizeWidth = pSizeWidth;
                mSizeHeight = pSizeHeight;
                mAngle = pAngle;
                mIsLargeArc = pIsLargeArc;
                mSweep = pSweep;
            }
        }
    }
}
