namespace Drarivan.ImageGearPresentationForWeb
{
    using A;

    internal partial class WED
    {
        /// <summary>
        /// A straight line to the end point; its commands are those of YUC's line step, the path
        /// of the spreadsheet pages.
        /// </summary>
        private partial class RED
        {
            public RED(double pStartX, double pStartY, double pEndX, double pEndY, bool pRelative)
                : base(pRelative ? WLD.B(8688) : WLD.B(3550), pStartX, pStartY, pEndX, pEndY)
            {
            }
        }
    }
}
