/*
 * Draws random integer offsets from a table shaped by a spread value, using one Random shared by
 * all instances.
 */
using System;

namespace A {
    internal class MYE {
        private int[] _oculator;
        private static Random _rnd;

        public MYE(double disturb) {
            int i;

            if ((disturb * disturb) > 1e-12) {
                // The table holds 1025 entries. The first 512 are distances at which a Gaussian
                // density with standard deviation disturb falls to evenly spaced levels below its
                // peak, the last 512 mirror them with a negative sign, and the middle entry is 0.
                // Every level stays below the peak, so the logarithm's argument is under 1 and the
                // root is real.
                _oculator = new int[1025];

                double norm = Math.Sqrt(6.283185307179586) * disturb;
                double step = 1d / norm / (_oculator.Length / 2 + 1);

                double cx = step;

                for (i = 0; i < _oculator.Length / 2; i++) {
                    _oculator[i] = (int)(Math.Sqrt(-2 * disturb * disturb * Math.Log(norm * cx)) + 0.5);
                    _oculator[_oculator.Length - 1 - i] = -_oculator[i];
                    cx += step;
                }

                _oculator[i] = 0;
            } else {
                // For a near-zero spread the table is a single 0, so every draw returns 0.
                _oculator = new int[1];
            }

            if (_rnd == null)
                _rnd = new Random();
        }

        static MYE() {
            _rnd = null;
        }

        /// <summary>
        /// Picks one table entry uniformly at random.
        /// </summary>
        public int GetDisturb() {
            return _oculator[_rnd.Next(_oculator.Length)];
        }
    }
}
