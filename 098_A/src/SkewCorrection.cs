using System;
using System.Collections.Generic;
using ImageGear.Core;

namespace A
{
    /// <summary>
    /// Skew detection and correction of a bitonal DIB. The ink is the less frequent of the two
    /// values; the skew angle is the one whose sheared row profile of the ink is the most peaked,
    /// and the correction turns the image back by it around its centre.
    /// </summary>
    internal static class SkewCorrection
    {
        /// <summary>The largest skew, in degrees, that is looked for either way.</summary>
        private const double MaxAngle = 15.0;

        /// <summary>
        /// The skew of the ink lines in degrees: positive when they go down to the right, that is
        /// when a line through (x, y) runs on through (x + 1, y + tan(angle)).
        /// </summary>
        public static double FindAngle(WY image)
        {
            int ink = InkValue(image);
            List<int> xs = new List<int>();
            List<int> ys = new List<int>();
            for (int y = 0; y < image.Height; y++)
            {
                int[] row = image.F[y];
                for (int x = 0; x < image.Width; x++)
                {
                    if (row[x] == ink)
                    {
                        xs.Add(x);
                        ys.Add(y);
                    }
                }
            }
            if (xs.Count == 0)
            {
                return 0.0;
            }
            // A coarse pass over the whole range, then a fine one around its best angle.
            double best = Search(image, xs, ys, -MaxAngle, MaxAngle, 0.5, 0.0);
            return Search(image, xs, ys, best - 0.5, best + 0.5, 0.05, best);
        }

        /// <summary>A copy of image turned back by angle degrees (see FindAngle), the uncovered corners blank.</summary>
        public static WY Rotate(WY image, double angle)
        {
            int ink = InkValue(image);
            int blank = 1 - ink;
            WY result = (WY)image.Clone();
            double radians = angle * Math.PI / 180.0;
            double cos = Math.Cos(radians);
            double sin = Math.Sin(radians);
            double cx = (image.Width - 1) / 2.0;
            double cy = (image.Height - 1) / 2.0;
            for (int y = 0; y < image.Height; y++)
            {
                int[] row = result.F[y];
                for (int x = 0; x < image.Width; x++)
                {
                    int sx = (int)Math.Round(cx + (x - cx) * cos - (y - cy) * sin);
                    int sy = (int)Math.Round(cy + (x - cx) * sin + (y - cy) * cos);
                    row[x] = sx >= 0 && sy >= 0 && sx < image.Width && sy < image.Height ? image.F[sy][sx] : blank;
                }
            }
            return result;
        }

        private static int InkValue(WY image)
        {
            long ones = 0;
            for (int y = 0; y < image.Height; y++)
            {
                int[] row = image.F[y];
                for (int x = 0; x < image.Width; x++)
                {
                    ones += row[x];
                }
            }
            return ones * 2 <= (long)image.Width * image.Height ? 1 : 0;
        }

        private static double Search(WY image, List<int> xs, List<int> ys, double from, double to, double step, double start)
        {
            double best = start;
            double bestScore = -1.0;
            int extent = image.Width + image.Height;
            int[] bins = new int[image.Height + 2 * extent];
            for (double angle = from; angle <= to + step / 2; angle += step)
            {
                double slope = Math.Tan(angle * Math.PI / 180.0);
                Array.Clear(bins, 0, bins.Length);
                for (int i = 0; i < xs.Count; i++)
                {
                    bins[(int)Math.Round(ys[i] - xs[i] * slope) + extent]++;
                }
                double score = 0.0;
                foreach (int count in bins)
                {
                    score += (double)count * count;
                }
                if (score > bestScore)
                {
                    bestScore = score;
                    best = angle;
                }
            }
            return best;
        }
    }
}
