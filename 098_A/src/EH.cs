using System;

namespace A
{
    /// <summary>Per-depth sample ranges and angle conversions used by the colour converters.</summary>
    internal static class EH
    {
        /// <summary>The largest sample of each depth 0 to 32: 2^depth - 1.</summary>
        public static readonly uint[] C;

        /// <summary>The middle of each depth's range, 2^(depth-1), used to store signed channels.</summary>
        public static readonly uint[] D;

        static EH()
        {
            C = new uint[33];
            D = new uint[33];
            for (int depth = 1; depth <= 32; depth++)
            {
                C[depth] = (uint)((1UL << depth) - 1);
                D[depth] = 1U << (depth - 1);
            }
        }

        /// <summary>value divided by divisor, rounded up: the bytes that hold value bits when divisor is 8.</summary>
        public static int F(int value, int divisor)
        {
            return (value + divisor - 1) / divisor;
        }

        /// <summary>Degrees to radians.</summary>
        public static double H(double degrees)
        {
            return degrees * Math.PI / 180.0;
        }

        /// <summary>Radians to degrees in 0 to 360.</summary>
        public static double I(double radians)
        {
            double degrees = radians * 180.0 / Math.PI;
            return degrees < 0 ? degrees + 360.0 : degrees;
        }
    }
}
