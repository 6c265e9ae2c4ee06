using ImageGear.Formats.Common;

namespace A {
    /// <summary>
    /// This is the base class for the various compression types
    /// </summary>
    abstract class PTB : GQ {
        /// <summary>
        /// When set, each finished byte is written through the VJ.A table instead of as built, so
        /// bit order can be swapped per byte without changing how codes are packed.
        /// </summary>
        protected bool swapBits;
        protected bool convertTransitions;
        protected FH writer;
        /// <summary>
        /// This is the current byte we are building to write
        /// </summary>
        protected byte currentByte;
        /// <summary>
        /// This is the number of bits left in currentByte.
        /// </summary>
        protected byte bitsLeft;
        /// <summary>
        /// This is a temporary array that holds the converted transition values.
        /// </summary>
        protected int[] transitionBuffer;

        /// <summary>
        /// Called once before a page's rows; implementations reset the bit buffer and any reference
        /// line.
        /// </summary>
        public abstract void Q();
        public abstract void R(bool writeTerminator);
        public abstract void R();
        /// <summary>
        /// Encodes one row whose transitions array holds its used length at index 0 and transition
        /// positions from index 1, ending with a position equal to width.
        /// </summary>
        public abstract void S(FH output, int[] transitions, int width, bool isLastRow);

        /// <summary>
        /// Constructor, most of the types need the FH object to write out the data, whether they handle the bits or not
        /// </summary>
        public PTB(FH writer, bool swapBits, bool convertTransitions, int width) {
            this.writer = writer;
            this.swapBits = swapBits;
            this.convertTransitions = convertTransitions;
            // Only allocated when conversion is on; otherwise the caller's transitions are encoded
            // directly.
            transitionBuffer = this.convertTransitions ? WN.V(width) : null;
        }

        /// <summary>
        /// Sets values to the starting position.
        /// </summary>
        protected void ResetBits() {
            currentByte = 0;
            bitsLeft = 8;
        }
        
        /// <summary>
        /// Determines if we need to perform a bit swap when writing the byte out
        /// </summary>
        protected void WriteByte() {
            if (swapBits) {
                // The table lookup maps the built byte to its swapped form; the built byte itself
                // is never changed before writing.
                writer.XB(VJ.A[currentByte]);
            } else {
                writer.XB(currentByte);
            }
            // Callers must set bitsLeft again after this, since only currentByte is cleared here.
            currentByte = 0;
        }

        /// <summary>
        /// Writes the current byte to the file if it holds any bits.
        /// </summary>
        protected void FlushByte() {
            // A full 8 means nothing is pending, so an empty byte is never emitted.
            if (bitsLeft < 8) {
                WriteByte();
                bitsLeft = 8;
            }
        }

        /// <summary>
        /// Walks the current row's changes against the reference row, choosing per step between
        /// pass, vertical and horizontal codes. Each branch returns as soon as the coded position
        /// reaches width, so both rows must end with a transition equal to width.
        /// </summary>
        protected void EncodeTwoDimensional(int[] current, int[] reference, int width) {
            int count = 0;
            int b1 = current[1];
            int b2;
            int b = reference[1];
            int b1r = reference[2];
            int i = 1;
            int j = 1;
            int k = 1;
            while (true) {
                if (b1r >= b1) {
                    int delta = b - b1;
                    // Vertical codes only cover a distance of -3 to +3 between the two changes;
                    // anything wider falls back to horizontal mode with two run lengths.
                    if (-3 > delta || delta > 3) {
                        b2 = current[k + 1];
                        WriteBits((byte)IAC.G[1], (byte)IAC.G[0]);
                        // The parity of k tells whether the first run of the pair is white or
                        // black, so the J and K tables swap roles.
                        if (k % 2 != 0) {
                            WriteRunLength(b1 - count, IAC.J);
                            WriteRunLength(b2 - b1, IAC.K);
                        } else {
                            WriteRunLength(b1 - count, IAC.K);
                            WriteRunLength(b2 - b1, IAC.J);
                        }
                        count = b2;
                        if (count == width) {
                            return;
                        }
                        k = k + 2;
                        b1 = current[k];
                    } else {
                        // delta + 3 shifts the range -3..3 to table rows 0..6.
                        WriteBits((byte)IAC.I[delta + 3, 1], (byte)IAC.I[delta + 3, 0]);
                        count = b1;
                        if (count == width) {
                            return;
                        }
                        b1 = current[++k];
                    }
                    while (reference[i] <= count) {
                        i++;
                    }
                    // Keeps j on a reference change of the same colour as the next change in the
                    // current row.
                    if (((i - k) % 2) != 0) {
                        j = i + 1;
                    } else {
                        j = i;
                    }
                } else {
                    // Pass mode: the reference pair ends before the current change, so the
                    // position jumps to b1r and j moves past that pair.
                    WriteBits((byte)IAC.H[1], (byte)IAC.H[0]);
                    count = b1r;
                    if (count == width) {
                        return;
                    }
                    i = j = j + 2;
                }
                b = reference[j];
                b1r = reference[j + 1];
            }
        }

        /// <summary>
        /// Splits a run into makeup codes and one terminating code. For example, 3000 takes row
        /// 0x67 once and subtracts that row's length, and any remaining 64 or more uses row 0x3f +
        /// (run &gt;&gt; 6), as with 130 giving row 0x41, before the remainder's own row.
        /// </summary>
        protected void WriteRunLength(int runLength, short[,] codes) {
            int index;
            while (runLength >= 0xa40) {
                index = 0x67;
                WriteBits((byte)codes[index, 1], (byte)codes[index, 0]);
                runLength -= codes[index, 2];
            }
            if (runLength >= 0x40) {
                index = 0x3f + (runLength >> 6);
                WriteBits((byte)codes[index, 1], (byte)codes[index, 0]);
                runLength -= codes[index, 2];
            }
            index = runLength;
            WriteBits((byte)codes[index, 1], (byte)codes[index, 0]);
        }

        /// <summary>
        /// Codes longer than 8 bits are treated as leading zero bits followed by the low 8 bits of
        /// code, so 12 with code 1 gives eleven zeros then a one. Passing bitsLeft + n as length
        /// therefore pads to a byte boundary first.
        /// </summary>
        protected void WriteBits(byte code, byte length) {
            byte zeroBits;
            if (length <= 8) {
                zeroBits = 0;
            } else {
                zeroBits = (byte)(length - 8);
                length = 8;
            }
            while (zeroBits > 0) {
                if (zeroBits < bitsLeft) {
                    bitsLeft = (byte)(bitsLeft - zeroBits);
                    break;
                }
                zeroBits -= bitsLeft;
                WriteByte();
                bitsLeft = 8;
            }
            // A code that exactly fills the byte takes the else path and writes the byte at once.
            if(length < bitsLeft) {
                currentByte |= (byte)(code << (bitsLeft - length));
                bitsLeft -= length;
            } else {
                currentByte |= (byte)(code >> (length - bitsLeft));
                length -= bitsLeft;
                WriteByte();
                bitsLeft = (byte)(8 - length);
                currentByte |= (byte)(code << bitsLeft);
            }
        }

        /// <summary>
        /// Pads the data to the next byte boundary.
        /// </summary>
        protected void AlignToByte() {
            // Pad bits are the zeros already in currentByte.
            if (bitsLeft < 8) {
                WriteByte();
                bitsLeft = 8;
            }
        }
    }
}
