/*
 * Encodes every row one-dimensionally as alternating run lengths, then ends it as the compression
 * mode requires: with a 12-bit end-of-line code, with padding to a byte, or with a byte-aligned
 * end-of-line code that the last row may skip. Q resets the bit buffer and may write a leading
 * code. R(bool) optionally writes six end-of-line codes and then pads the final byte.
 */
using ImageGear.Formats.Common;
using A;

namespace A {
    class TTB : PTB {
        private HQ compression;
        private bool writeLeadingEol;
        private bool skipLastEol;

        public TTB(FH writer, bool swapBits, bool convertTransitions, int width, HQ compression, bool writeLeadingEol, bool skipLastEol) : base(writer, swapBits, convertTransitions, width) {
            this.compression = compression;
            this.writeLeadingEol = writeLeadingEol;
            this.skipLastEol = skipLastEol;
        }

        public override void Q() {
            ResetBits();
            if (compression == HQ.Group3OneDWithLeadingEol) {
                WriteBits(1, 12);
            } else if (compression != HQ.CcittRle && writeLeadingEol) {
                // Writes fifteen zero bits and a one.
                WriteBits(1, 16);
            }
        }

        public override void R() {
        }

        public override void R(bool writeTerminator) {
            if (writeTerminator) {
                switch (compression) {
                    case HQ.Group3OneD:
                    case HQ.Group3OneDWithLeadingEol: {
                            for (int i = 0; i < 6; i++) {
                                WriteBits(1, 12);
                            }
                            break;
                        }
                    case HQ.Group3OneDAligned: {
                            for (int i = 0; i < 6; i++) {
                                // Each of these codes is 31 zero bits followed by a one.
                                WriteBits(1, 32);
                            }
                            break;
                        }
                    default:
                        break;
                }
            }
            // Pads with zero bits only if the current byte already holds bits.
            FlushByte();
        }

        public override void S(FH output, int[] transitions, int width, bool isLastRow) {
            if (convertTransitions) {
                XZB.X(transitions, transitionBuffer);
                transitions = transitionBuffer;
            }
            // The end-of-line code is dropped only for the last row, and only when skipLastEol was
            // set.
            EncodeOneDimensional(transitions, width, compression, skipLastEol && isLastRow);
        }

        private void EncodeOneDimensional(int[] transitions, int width, HQ mode, bool omitEol) {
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
            switch (mode) {
                case HQ.Group3OneD:
                case HQ.Group3OneDWithLeadingEol:
                    WriteBits(1, 12);
                    return;
                case HQ.CcittRle:
                    // Rows under CcittRle carry no end-of-line code; each row starts on a fresh
                    // byte.
                    AlignToByte();
                    return;
                case HQ.Group3OneDAligned:
                    if (!omitEol) {
                        // Writes bitsLeft + 8 zeros then 00000001, so the code ends exactly on a
                        // byte boundary; with bitsLeft 5, the current byte is finished with zeros,
                        // a zero byte follows, and then 0x01.
                        WriteBits(1, (byte)(bitsLeft + 16));
                    }
                    return;
                default:
                    return;
            }
        }
    }
}
