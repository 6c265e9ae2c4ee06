/*
 * Encodes rows in pairs, the first one-dimensionally and the second two-dimensionally against it.
 * Each row is preceded by an end-of-line code whose last bit tags which coding follows, and for
 * modes other than Group3TwoD that code is padded to end on a byte boundary. R ends a strip: it
 * counts down rowsRemaining, writes six tagged end-of-line codes when the count reaches zero, then
 * pads and restarts the pairing. A count of -1 is never decremented, so it never gets the
 * terminator.
 */
using System;
using ImageGear.Formats.Common;
using A; 

namespace A {
    class STB : PTB {
        private const int RowsPerGroup = 2;
        private int rowInGroup;
        private HQ compression;
        private int[] referenceLine;
        private int lineWidth;
        /// <summary>
        /// Keep track of the number of rows that we encode
        /// </summary>
        private int rowsRemaining;

        public STB(FH writer, HQ compression, bool swapBits, bool convertTransitions, int width, int rowCount):base(writer, swapBits, convertTransitions, width) {
            rowsRemaining = rowCount;
            this.compression = compression;
            lineWidth = width;
            referenceLine = WN.V(width);
        }

        public override void Q() {
            WN.Q(referenceLine, lineWidth);
            ResetBits();
        }

        public override void R() {
            bool flag = false;
            if (rowsRemaining != -1) {
                rowsRemaining--;
                if (rowsRemaining == 0) {
                    flag = true;
                }
            }
            if (flag) {
                for (int i = 0; i < 6; i++) {
                    WriteBits(3, 13);
                }
            }
            FlushByte();
            rowInGroup = 0;
        }

        public override void R(bool writeTerminator) {
        }

        public override void S(FH output, int[] transitions, int width, bool isLastRow) {
            if (transitions == null) {
                // A null row is coded as all 0xFF bytes; the stride rounds width up to whole
                // 32-bit words, so width 100 gives 131 >> 3 = 16 bytes.
                int stride = (width + 0x1f) >> 3 & -4;
                byte[] src = new byte[stride];
                BN.O(src, 0xff);
                transitions = WN.O(width);
                WN.R(src, 0, transitions, width);
                transitions = WN.U(transitions, 0, width);
            }
            if (convertTransitions) {
                XZB.X(transitions, transitionBuffer);
                transitions = transitionBuffer;
            }
            if (rowInGroup == 0) {
                if (compression == HQ.Group3TwoD) {
                    WriteBits(3, 13);
                } else {
                    // Writes bitsLeft + 9 zeros then 00000011, so the one ends on a byte boundary
                    // and the tag opens the next byte; with bitsLeft 3 that is 20 bits: 18 zeros,
                    // the one, then the tag.
                    WriteBits(3, (byte)(bitsLeft + 17));
                }
                EncodeOneDimensional(transitions, width, compression, false);
            } else {
                if (compression == HQ.Group3TwoD) {
                    WriteBits(2, 13);
                } else {
                    WriteBits(2, (byte)(bitsLeft + 17));
                }
                EncodeTwoDimensional(transitions, referenceLine, width);
            }
            System.Array.Copy(transitions, 0, referenceLine, 0, transitions[0]);
            // rowInGroup cycles 0, 1, 0, so rows alternate one- and two-dimensional coding until R
            // resets it.
            rowInGroup++;
            if (rowInGroup == 2) {
                rowInGroup = 0;
            }
        }

        /// <summary>
        /// Run lengths alternate between IAC.J and IAC.K, starting with J from position 0; for
        /// width 10 and transitions 3, 7, 10 it writes 3, 4 and 3.
        /// </summary>
        protected void EncodeOneDimensional(int[] transitions, int width, HQ mode, bool isLastRow) {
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
