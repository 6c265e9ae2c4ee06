/*
 * Encodes rows as one group. The first row after Q is coded one-dimensionally between 13-bit
 * end-of-line codes, and every later row is coded two-dimensionally against the row before it,
 * which is held in referenceLine. R closes the data with six end-of-line codes and pads to a byte.
 * Q must come first, since it sets the bit counter and the first-row flag.
 */
using System;
using ImageGear.Formats.Common;
using A;

namespace A {
    class RTB : PTB {
        private int[] referenceLine;
        private int lineWidth;
        private bool isFirstRow;

        public RTB(FH writer, bool swapBits, bool convertTransitions, int width):base(writer, swapBits, convertTransitions, width) {
            lineWidth = width;
            referenceLine = WN.V(width);
        }

        public override void Q() {
            WN.Q(referenceLine, lineWidth);
            ResetBits();
            isFirstRow = true;
        }

        public override void R() {
            for (int i = 0; i < 6; i++) {
                WriteBits(3, 13);
            }
            FlushByte();
        }

        public override void R(bool writeTerminator) {
        }

        public override void S(FH output, int[] transitions, int width, bool isLastRow) {
            if (convertTransitions) {
                XZB.X(transitions, transitionBuffer);
                transitions = transitionBuffer;
            }
            if (isFirstRow) {
                // WriteBits(3, 13) gives eleven zeros, a one, then a 1 tag bit; WriteBits(2, 13)
                // below gives the same code with a 0 tag.
                WriteBits(3, 13);
                EncodeOneDimensional(transitions, width, false);
                WriteBits(2, 13);
                isFirstRow = false;
            } else {
                EncodeTwoDimensional(transitions, referenceLine, width);
            }
            // Element 0 of the row gives how many leading entries are copied to become the next
            // reference line.
            System.Array.Copy(transitions, 0, referenceLine, 0, transitions[0]);
        }

        private void EncodeOneDimensional(int[] transitions, int width, bool isLastRow) {
            int k = 1;
            int position = 0;
            while (true) {
                int runLength = transitions[k] - position;
                WriteRunLength(runLength, IAC.J);
                if (transitions[k] == width) {
                    break;
                }
                position = transitions[k++];
                runLength = transitions[k] - position;
                WriteRunLength(runLength, IAC.K);
                if (transitions[k] == width) {
                    break;
                }
                position = transitions[k++];
            }
        }
    }
}
