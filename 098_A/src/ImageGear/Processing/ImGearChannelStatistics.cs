namespace ImageGear.Processing
{
    /// <summary>The smallest and largest sample of one channel of a page (CalculateStatistics).</summary>
    public class ImGearChannelStatistics
    {
        private long min;
        private long max;

        internal ImGearChannelStatistics(long min, long max)
        {
            this.min = min;
            this.max = max;
        }

        public int Min
        {
            get { return (int)min; }
        }

        public int Max
        {
            get { return (int)max; }
        }

        public long Min64
        {
            get { return min; }
        }

        public long Max64
        {
            get { return max; }
        }
    }
}
