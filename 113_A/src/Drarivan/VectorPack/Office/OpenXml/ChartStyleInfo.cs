/*
 * Maps a chart style number to a line width, which stays 2.25 until SetStyle receives a present
 * Val.
 */
using DocumentFormat.OpenXml.Drawing.Charts;

namespace Drarivan.VectorPack.Office.OpenXml
{
    class ChartStyleInfo
    {
        public ChartStyleInfo()
        {
            LineWidth = 2.25;
        }

        public double LineWidth { get; private set; }

        public void SetStyle(Style style)
        {
            if (style != null && style.Val != null && style.Val.HasValue)
            {
                SetStyle(style.Val.Value);
            }
        }

        /// <summary>
        /// Values 1–8 give 2.25 and 25–31 give 5.25; every other byte, including 0 and 9–24, gives
        /// 3.75. Both float literals are exact in double.
        /// </summary>
        private void SetStyle(byte value)
        {
            if (value >= 1 && value <= 8)
            {
                LineWidth = 2.25f;
            }
            else if (value >= 25 && value < 32)
            {
                LineWidth = 5.25f;
            }
            else
            {
                LineWidth = 3.75;
            }
        }
    }
}
