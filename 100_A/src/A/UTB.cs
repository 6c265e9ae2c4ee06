/*
 * Encodes image rows as alternating runs between changing positions, adding line and end codes
 * chosen by the QX mode. Q starts output, S encodes one row's changes, and R(true) writes the
 * mode's closing codes before V finishes; the plain R() does nothing.
 */
namespace A
{
    using ImageGear.Utilities;

    internal class UTB : QTB
    {
        QX mode;
        bool writeEol;
        bool canSkipEol;
        public UTB(
            XZ stream, bool invert, bool align, int width, QX mode, bool writeEol, bool canSkipEol)
            : base(stream, invert, align, width)
        {
            this.mode = mode;
            this.writeEol = writeEol;
            this.canSkipEol = canSkipEol;
        }

        public override void Q()
        {
            T();
            // Mode E writes Y(1, 12) whatever writeEol says; every other mode except D writes Y(1,
            // 16) only when writeEol is set.
            if (mode == QX.E) {
                Y(1, 12);
                return;
            }
            if (mode != QX.D && writeEol) {
                Y(1, 16);
            }
        }

        public override void R()
        {
        }

        public override void R(bool finish)
        {
            // Only when finish is set: modes A and E make six Y(1, 12) calls, B makes six Y(1, 32)
            // calls, and other modes add nothing before V runs.
            if (finish) {
                switch (mode) {
                case QX.A:
                case QX.E:
                    for (int k = 0; k < 6; k++) {
                        Y(1, 12);
                    }
                    break;
                case QX.B:
                    for (int k = 0; k < 6; k++) {
                        Y(1, 32);
                    }
                    break;
                }
            }
            V();
        }

        public override void S(XZ stream, int[] changes, int width, bool skipEol)
        {
            // When the base's B flag is set, TXB.X converts the changes into the F buffer, and
            // that buffer is encoded instead.
            if (this.B) {
                TXB.X(changes, F);
                changes = F;
            }
            // A row's end code may be skipped only when both the constructor and the caller allow
            // it.
            EncodeRow(changes, width, mode, canSkipEol && skipEol);
        }

        /// <summary>
        /// Encodes the changing elements of one row.
        /// </summary>
        void EncodeRow(int[] changes, int width, QX rowMode, bool skipEol)
        {
            int i = 1; //changes[0] is always 0
            int prevChange = 0, diff = 0;
            // Runs alternate between the VTB.J and VTB.K tables, and the array must reach width or
            // the index runs past its end. For width 10 and changes 0, 3, 7, 10, runs 3 (J), 4 (K)
            // and 3 (J) are written.
            while (true) {
                diff = changes[i] - prevChange;
                X(diff, VTB.J);
                if (changes[i] == width)
                    break;
                prevChange = changes[i++];
                diff = changes[i] - prevChange;
                X(diff, VTB.K);
                if (changes[i] == width)
                    break;
                prevChange = changes[i++];
            }

            // Row terminator by mode: A and E write Y(1, 12), D calls Z, and B writes Y(1, E + 16)
            // unless skipEol; other values add nothing.
            switch (rowMode) {
            case QX.A:
                Y(1, 12);
                break;
            case QX.E:
                Y(1, 12);
                break;
            case QX.D:
                Z();
                break;
            case QX.B:
                if (!skipEol) {
                    Y(1, (byte)(E + 16));
                }
                break;
            }
        }

    }
}
