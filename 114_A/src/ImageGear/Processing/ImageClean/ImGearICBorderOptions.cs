/*
 * Carries six public integer border options: the largest left, right, top and bottom border sizes,
 * plus the minimum line count and line width per block. The default constructor sets all six to
 * zero, and the other copies its arguments in order.
 */
namespace ImageGear.Processing.ImageClean
{
    public sealed class ImGearICBorderOptions
    {
        public int nLeftBorderSize;
        public int nRightBorderSize;
        public int nTopBorderSize;
        public int nBottomBorderSize;
        public int nMinLinesNum;
        public int nMinLineWidth;

        public ImGearICBorderOptions()
        {
            Initialize(0, 0, 0, 0, 0, 0);
        }

        public ImGearICBorderOptions(int maxLeftBorderSize, int maxRightBorderSize, int maxTopBorderSize,
            int maxBottomBorderSize, int minLineCountInBlock, int minLineWidthInBlock)
        {
            Initialize(maxLeftBorderSize, maxRightBorderSize, maxTopBorderSize, maxBottomBorderSize, minLineCountInBlock, minLineWidthInBlock);
        }

        /// <summary>
        /// Shared by both constructors; arguments map by position to left, right, top, bottom, line
        /// count and line width.
        /// </summary>
        void Initialize(int left, int right, int top, int bottom, int lines, int width)
        {
            this.nLeftBorderSize = left;
            this.nRightBorderSize = right;
            this.nTopBorderSize = top;
            this.nBottomBorderSize = bottom;
            this.nMinLinesNum = lines;
            this.nMinLineWidth = width;
        }
    }
}
