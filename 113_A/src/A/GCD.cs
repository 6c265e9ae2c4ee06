using System.Collections.Generic;

namespace A
{
    /// <summary>
    /// The area a floating element keeps free of text, written from its callers: an inline's box
    /// with its wrapping margin added (FQC.ZE), kept by the paragraphs it reaches down into
    /// (LXC.FloaterGaps), whose lines flow around it.
    /// </summary>
    internal class GCD : RZC
    {
        public GCD(double x, double y, double width, double height)
            : base(x, y, width, height)
        {
        }

        /// <summary>
        /// The gaps of the previous paragraph followed by those of this one; null when neither has
        /// any.
        /// </summary>
        public static List<GCD> R(List<GCD> previous, List<GCD> current)
        {
            if (previous == null)
            {
                return current;
            }

            List<GCD> gaps = new List<GCD>(previous);
            if (current != null)
            {
                gaps.AddRange(current);
            }

            return gaps;
        }
    }
}
