/*
 * Encodes each row two-dimensionally against the previous row, which it keeps in referenceLine,
 * and ends the data with two end-of-line codes. Q must run before the first S, because the bit
 * counter stays at zero until ResetBits sets it to eight.
 */
using System;
using ImageGear.Formats.Common;

namespace A {
    /// <summary>
    /// Group 4 type
    /// </summary>
    class QTB : PTB {
        private int[] referenceLine;
        private int lineWidth;

        public QTB(FH writer, bool swapBits, bool convertTransitions, int width):base(writer, swapBits, convertTransitions, width) {
            lineWidth = width;
            referenceLine = WN.V(width);
        }

        public override void Q() {
            WN.Q(referenceLine, lineWidth);
            ResetBits();
        }

        /// <summary>
        /// Two 12-bit codes, each eleven zeros and a one, then padding to a byte.
        /// </summary>
        public override void R() {
            WriteBits(1, 12);
            WriteBits(1, 12);
            FlushByte();
        }

        public override void R(bool writeTerminator) {
        }

        public override void S(FH output, int[] transitions, int width, bool isLastRow) {
            if (convertTransitions) {
                XZB.X(transitions, transitionBuffer);
                transitions = transitionBuffer;
            }
            EncodeTwoDimensional(transitions, referenceLine, width);
            System.Array.Copy(transitions, 0, referenceLine, 0, transitions[0]);
        }
    }
}
