/*
 * Turns an image into JPEG segments and entropy-coded data, and reads and writes individual marker
 * segments. KD builds the list of pixel formats the encoder accepts from the BYB options and
 * passes it, with the page, to ACB.U. LD writes the header segments held in an HZB, and OD
 * prepares the headers and then sends the page to the baseline DCT coder SD or, when N is CYB.B,
 * to the lossless predictive coders PD (8-bit) and QD (12- and 16-bit). SD quantizes each block
 * with TD and then either writes it with UD or only counts its symbols with VD, depending on the
 * static flag C. PD and QD make a counting pass and a writing pass over the same samples and write
 * A, C's Huffman tables and E themselves, so LD leaves those out in lossless mode. RD and YD read
 * a Huffman table and decode one block with the same zigzag map D and sign rules, and the nested
 * EYB types read, write and length-patch segments, splitting an oversized AYB.GB segment into
 * 65000-byte chunks.
 */
using System;
using System.IO;
using ImageGear.Core;
using ImageGear.Formats;
using ImageGear.Formats.JPG;

namespace A
{
    internal partial class PZB
    {
        // JPEG Save functions
        public static FX KD(ImGearPage A, BYB B, bool C, ImGearSaveOptions D)
        {
            // Supported pixel formats
            System.Collections.ArrayList formats = new System.Collections.ArrayList();
            // Gray (I) and RGB at 8 bits are accepted for every option set; the branches below
            // only ever add to this list.
            formats.Add(new MX(ImGearColorSpaceIDs.I, 8, 0, null));
            formats.Add(new MX(ImGearColorSpaceIDs.RGB, 8, 0, null));

            // B.B equal to 1 adds 16-bit RGB and excludes the 12-bit pair, which is only added
            // when B.B is not 1 and B.I is set.
            if (B.B == 1)
            {
                formats.Add(new MX(ImGearColorSpaceIDs.RGB, 16, 0, null));
            }
            else if (B.I)
            {
                formats.Add(new MX(ImGearColorSpaceIDs.I, 12, 0, null));
                formats.Add(new MX(ImGearColorSpaceIDs.RGB, 12, 0, null));
            }

            // CMYK needs both B.G and B.B equal to 0, so when B.B is 1, setting G adds nothing.
            if (B.G && B.B == 0)
            {
                formats.Add(new MX(ImGearColorSpaceIDs.CMYK, 8, 0, null));
            }
            if (B.H)
            {
                // Gray with alpha is expressed by OR-ing the two color space flags into one MX
                // entry.
                formats.Add(new MX(ImGearColorSpaceIDs.I | ImGearColorSpaceIDs.Alpha, 8, 0, null));
            }

            // Call the encoding function
            FX.QBB encodingParams = new FX.QBB(D);
            // The save options seed the parameters; A and C are then set to the caller's flag and
            // the format list built above, before ACB.U runs.
            encodingParams.A = C;
            encodingParams.C = formats;
            FX result = ACB.U(A, encodingParams);
            return result;
        }

        // Write the header segments
        public static void LD(HZB A, FH B, ImGearMetadataHead C)
        {
            // Segments go out in a fixed order: F, G, L, every WYB in H, I, J, K, and last the A,
            // B, C, E group; each null slot is simply skipped.
            if (A.F != null)
            {
                A.F.SC(B);
            }
            if (A.G != null)
            {
                A.G.SC(B);
            }
            if (A.L != null)
            {
                A.L.SC(B);
            }
            if (A.H != null)
            {
                foreach (WYB segment in A.H)
                {
                    segment.SC(B);
                }
            }
            if (A.I != null)
            {
                A.I.SC(B);
            }
            if (A.J != null)
            {
                A.J.SC(B);
            }
            if (A.K != null)
            {
                A.K.SC(B);
            }
            // When N is CYB.B these four are not written here; PD and QD write A after their
            // counting pass and then C's tables and E, because the tables are built from the
            // counted statistics.
            if (A.N != CYB.B)
            {
                A.A.SC(B);
                A.B.SC(B);
                A.C.SC(B);
                A.E.SC(B);
            }
        }

        // Write a JPEG start marker
        private static void MD(FH A)
        {
            // 65496 is 0xFFD8, the JPEG start-of-image marker.
            A.XB((ushort)65496);
        }

        // Write a JPEG end marker
        private static void ND(FH A)
        {
            // 65497 is 0xFFD9, the JPEG end-of-image marker.
            A.XB((ushort)65497);
        }

        // Write JPEG image data
        public static void OD(HZB A, FH B, ImGearDIB C)
        {
            // A, E and C are set up in this order before any sample is coded; E.XC takes A.A as an
            // argument, so A.XC runs first.
            A.A.XC(A);
            A.E.XC(A.A, false);
            A.C.DD();

            // U is derived from the frame data A.A and the mode N through GB before the mode
            // switch below.
            A.U = GB(A.A, A.N);

            // N equal to 0 selects the baseline DCT path and N equal to CYB.B the lossless path;
            // any other mode value writes no image data here.
            if (A.N == 0)
            {
                IZB[] components = CB(A.A, A.N);
                SD(C, B, A, components);
            }
            else if (A.N == CYB.B)
            {
                IZB[] components = CB(A.A, A.N);

                // Precision 12 or 16 needs short line buffers and goes to QD; every other
                // precision goes to PD, which keeps samples in bytes.
                if (A.A.D == 16 || A.A.D == 12)
                {
                    QD(C, B, A, components);
                }
                else
                {
                    PD(C, B, A, components);
                }
            }
        }

        // Lossless encoding of 8-bit samples: the first pass gathers Huffman statistics, the second writes the scan
        private static void PD(ImGearDIB dib, FH stream, HZB header, IZB[] components)
        {
            int numComponents = header.E.G;
            OYB.NYB component;
            KYB.JYB dcTable;
            // Each component keeps two rows in one buffer of 2 × width entries: currentRow and
            // previousRow are 0 or 1 and swap after every image row, so currentPos points into the
            // row being coded and previousPos into the row above. rowStart is never assigned, so
            // positions start at 0 and width. The length-4 arrays hold per-component state, so at
            // most four components fit.
            int[] rowStart = new int[numComponents];
            long[] currentRow = new long[4];
            long[] previousRow = new long[4];
            JZB writer = new JZB(stream);
            // The predictor from E.X is used only for interior samples; first-row and first-column
            // samples use fixed predictors chosen below.
            MZB selectedPredictor = (MZB)header.E.X;
            bool[] pastFirstRow = new bool[4];
            bool[] pastFirstColumn = new bool[4];
            long[] currentPos = new long[4];
            long[] previousPos = new long[4];
            NZB[] lines = new NZB[4];
            // With point transform 0 the seed 1 << (precision - 1) is 128 for 8-bit data.
            byte pointTransform = 0;
            byte precision = header.A.D;

            // Pass 0 only tallies category counts into each DC table's K; pass 1 rebuilds the
            // codes from those counts and writes the scan, so both passes must visit samples in
            // the same order with the same predictors.
            for (int pass = 0; pass < 2; pass++)
            {
                if (pass == 1)
                {
                    // At the start of pass 1 every component's table is rebuilt from its counts (T
                    // then V) and written by FD, and only then is E written, so tables precede the
                    // scan data in the stream.
                    for (int c = 0; c < numComponents; c++)
                    {
                        component = header.E.H[c];
                        dcTable = header.C.Q[component.I];
                        dcTable.T();
                        dcTable.V();
                        header.C.FD(stream, c);
                    }
                    header.E.SC(stream);
                }

                for (int c = 0; c < numComponents; c++)
                {
                    currentRow[c] = 1L;
                    previousRow[c] = 0L;
                    pastFirstRow[c] = false;
                    currentPos[c] = rowStart[c];
                    previousPos[c] = rowStart[c] + dib.Width;
                }

                // Each pass allocates fresh two-row buffers and seeds index width, which serves as
                // the sample above the very first pixel, so that pixel is predicted from 1 <<
                // (precision - pointTransform - 1).
                for (int c = 0; c < numComponents; c++)
                {
                    pastFirstRow[c] = false;
                    currentPos[c] = rowStart[c];
                    previousPos[c] = rowStart[c] + dib.Width;
                    currentRow[c] = 0L;
                    previousRow[c] = 1L;
                    lines[c].A = new byte[dib.Width * 2];
                    lines[c].A[dib.Width] = (byte)(1 << precision - pointTransform - 1);
                }

                for (int c = 0; c < numComponents; c++)
                {
                    pastFirstRow[c] = false;
                    currentPos[c] = rowStart[c];
                    previousPos[c] = rowStart[c] + dib.Width;
                    currentRow[c] = 0L;
                    previousRow[c] = 1L;
                    lines[c].A[dib.Width] = (byte)(1 << precision - pointTransform - 1);
                }

                // Scan lines
                int y = 0;
                while (y < dib.Height)
                {
                    if (header.A.D == 16 || header.A.D == 12)
                    {
                        XC(dib, header, components, y);
                    }
                    else
                    {
                        YC(dib, header, components, y);
                    }

                    if (3 == numComponents)
                    {
                        for (int x = 0; x < dib.Width; x++)
                        {
                            for (int c = 0; c < numComponents; c++)
                            {
                                // H is cast to sbyte[] here; each sbyte is stored into the byte
                                // buffer with the same 8 bits, so 0x80 stays 128.
                                sbyte[] samples = (sbyte[])components[c].H;
                                lines[c].A[currentPos[c] + x] = (byte)samples[x];
                            }
                        }
                    }
                    else
                    {
                        for (int x = 0; x < dib.Width; x++)
                        {
                            sbyte[] samples = (sbyte[])components[0].H;
                            lines[0].A[currentPos[0] + x] = (byte)samples[x];
                        }
                    }

                    // pastFirstColumn is cleared every row so the first sample of each row takes
                    // the column-0 predictor.
                    for (int c = 0; c < numComponents; c++)
                    {
                        pastFirstColumn[c] = false;
                    }

                    int column = 0;
                    while (column < dib.Width)
                    {
                        for (int c = 0; c < numComponents; c++)
                        {
                            component = header.E.H[c];
                            dcTable = header.C.Q[component.I];

                            // Edge rules: the first sample of a row uses C (the sample above, or
                            // the seed on row 0), the rest of row 0 uses B (the left sample), and
                            // all later rows use the selected predictor once past column 0.
                            MZB predictor;
                            if (pastFirstRow[c])
                            {
                                if (pastFirstColumn[c])
                                {
                                    predictor = selectedPredictor;
                                }
                                else
                                {
                                    predictor = MZB.C;
                                    pastFirstColumn[c] = true;
                                }
                            }
                            else
                            {
                                if (pastFirstColumn[c])
                                {
                                    predictor = MZB.B;
                                }
                                else
                                {
                                    predictor = MZB.C;
                                    pastFirstColumn[c] = true;
                                }
                            }

                            long prediction = 0L;
                            byte[] line = lines[c].A;
                            // With left a, above b and upper-left c: A gives 0, B a, C b, D c, E a
                            // + b − c, F a + (b − c) >> 1, G b + (a − c) >> 1, H (a + b) >> 1,
                            // since >> binds after + and − in C#. For a 100, b 110, c 105, E gives
                            // 105 and H gives 105.
                            switch (predictor)
                            {
                                case MZB.A: prediction = 0L; break;
                                case MZB.B: prediction = line[currentPos[c] - 1L]; break;
                                case MZB.C: prediction = line[previousPos[c]]; break;
                                case MZB.D: prediction = line[previousPos[c] - 1L]; break;
                                case MZB.E: prediction = line[currentPos[c] - 1L] + line[previousPos[c]] - line[previousPos[c] - 1L]; break;
                                case MZB.F: prediction = line[currentPos[c] - 1L] + (line[previousPos[c]] - line[previousPos[c] - 1L] >> 1); break;
                                case MZB.G: prediction = line[previousPos[c]] + (line[currentPos[c] - 1L] - line[previousPos[c] - 1L] >> 1); break;
                                case MZB.H: prediction = line[currentPos[c] - 1L] + line[previousPos[c]] >> 1; break;
                            }
                            // The short cast keeps the residual in 16 bits; sample 90 with
                            // prediction 95 gives difference −5 and magnitude 5.
                            short difference = (short)(line[currentPos[c]] - prediction);
                            ushort magnitude = (difference >= 0) ? (ushort)difference : (ushort)(-difference);

                            // category is the bit length of magnitude, since each loop shifts one
                            // more zero into mask: magnitude 5 (101) loops three times, leaving
                            // mask 0xFFF8 and category 3, and magnitude 0 gives category 0.
                            int category = 0;
                            ushort mask = 65535;
                            while ((mask & magnitude) != 0)
                            {
                                category++;
                                mask <<= 1;
                            }
                            // The extra bits are the low category bits of the difference, or of
                            // difference − 1 when negative: +5 sends 101, and −5 sends −6 & 7,
                            // which is 010.
                            magnitude = (ushort)((difference >= 0 ? difference : difference - 1) & ~mask);

                            if (pass == 1)
                            {
                                writer.G(dcTable.I[category], dcTable.J[category]);
                                if ((category & 15) > 0)
                                {
                                    writer.G(category, magnitude);
                                }
                            }
                            else
                            {
                                // The counting pass writes nothing; it only tallies how often each
                                // category occurs.
                                dcTable.K[category]++;
                            }
                            currentPos[c]++;
                            previousPos[c]++;
                        }
                        column++;
                    }

                    // After each row the halves swap roles. With width 4, row 0 is coded at
                    // indices 0–3 and predicts from 4–7, and row 1 is coded at 4–7 and predicts
                    // from 0–3, the row just finished.
                    for (int c = 0; c < numComponents; c++)
                    {
                        currentRow[c] = (currentRow[c] + 1L) % 2L;
                        previousRow[c] = (previousRow[c] + 1L) % 2L;
                        currentPos[c] = currentRow[c] * dib.Width;
                        previousPos[c] = previousRow[c] * dib.Width;
                        pastFirstRow[c] = true;
                    }

                    y++;
                }
                // A is written once, after the counting pass, so the stream order is A, the
                // tables, E, then the coded data.
                if (pass == 0)
                {
                    header.A.SC(stream);
                }
            }

            // H is called once after both passes; only pass 1 handed bits to the writer.
            writer.H();
        }

        // Lossless encoding of 12- and 16-bit samples: the first pass gathers Huffman statistics, the second writes the scan
        private static void QD(ImGearDIB dib, FH stream, HZB header, IZB[] components)
        {
            // Same prediction and coding as PD but with short buffers; here the buffers are
            // allocated once, and counting and writing are two separate loops with the headers
            // written between them.
            int numComponents = header.E.G;
            OYB.NYB component;
            KYB.JYB dcTable;
            int[] rowStart = new int[numComponents];
            long[] currentRow = new long[4];
            long[] previousRow = new long[4];
            JZB writer = new JZB(stream);
            MZB selectedPredictor = (MZB)header.E.X;
            bool[] pastFirstRow = new bool[4];
            bool[] pastFirstColumn = new bool[4];
            long[] currentPos = new long[4];
            long[] previousPos = new long[4];
            OZB[] lines = new OZB[4];
            byte pointTransform = 0;
            byte precision = header.A.D;

            // For 16-bit data the seed 1 << 15 wraps to −32768 as a short and reads back as 32768
            // through the ushort casts below; for 12-bit data it is 2048.
            for (int c = 0; c < numComponents; c++)
            {
                pastFirstRow[c] = false;
                currentPos[c] = rowStart[c];
                previousPos[c] = rowStart[c] + dib.Width;
                currentRow[c] = 0L;
                previousRow[c] = 1L;
                lines[c].A = new short[dib.Width * 2];
                lines[c].A[dib.Width] = (short)(1 << precision - pointTransform - 1);
            }

            // Frequency count pass
            int y;
            for (y = 0; y < dib.Height; y++)
            {
                if (header.A.D == 16 || header.A.D == 12)
                {
                    XC(dib, header, components, y);
                }
                else
                {
                    YC(dib, header, components, y);
                }

                if (3 == numComponents)
                {
                    for (int x = 0; x < dib.Width; x++)
                    {
                        for (int c = 0; c < numComponents; c++)
                        {
                            short[] samples = (short[])components[c].H;
                            lines[c].A[currentPos[c] + x] = samples[x];
                        }
                    }
                }
                else
                {
                    for (int x = 0; x < dib.Width; x++)
                    {
                        short[] samples = (short[])components[0].H;
                        lines[0].A[currentPos[0] + x] = samples[x];
                    }
                }

                // rowStart is only ever 0, so the position resets before the coding pass restart
                // at 0 and width.
                for (int c = 0; c < numComponents; c++)
                {
                    rowStart[c] = 0;
                }
                for (int c = 0; c < numComponents; c++)
                {
                    pastFirstColumn[c] = false;
                }

                int column = 0;
                while (column < dib.Width)
                {
                    for (int c = 0; c < numComponents; c++)
                    {
                        component = header.E.H[c];
                        dcTable = header.C.Q[component.I];

                        MZB predictor;
                        if (pastFirstRow[c])
                        {
                            if (pastFirstColumn[c])
                            {
                                predictor = selectedPredictor;
                            }
                            else
                            {
                                predictor = MZB.C;
                                pastFirstColumn[c] = true;
                            }
                        }
                        else
                        {
                            if (pastFirstColumn[c])
                            {
                                predictor = MZB.B;
                            }
                            else
                            {
                                predictor = MZB.C;
                                pastFirstColumn[c] = true;
                            }
                        }

                        long prediction = 0L;
                        short[] line = lines[c].A;
                        switch (predictor)
                        {
                            case MZB.A: prediction = 0L; break;
                            // Neighbours are read through ushort casts, so samples above 32767,
                            // stored as negative shorts, predict as unsigned values.
                            case MZB.B: prediction = (ushort)line[currentPos[c] - 1L]; break;
                            case MZB.C: prediction = (ushort)line[previousPos[c]]; break;
                            case MZB.D: prediction = (ushort)line[previousPos[c] - 1L]; break;
                            case MZB.E: prediction = (ushort)line[currentPos[c] - 1L] + (ushort)line[previousPos[c]] - (ushort)line[previousPos[c] - 1L]; break;
                            case MZB.F: prediction = (ushort)line[currentPos[c] - 1L] + ((ushort)line[previousPos[c]] - (ushort)line[previousPos[c] - 1L] >> 1); break;
                            case MZB.G: prediction = (ushort)line[previousPos[c]] + ((ushort)line[currentPos[c] - 1L] - (ushort)line[previousPos[c] - 1L] >> 1); break;
                            case MZB.H: prediction = (ushort)line[currentPos[c] - 1L] + (ushort)line[previousPos[c]] >> 1; break;
                        }
                        // The short cast reduces the residual modulo 65536, so the result is the
                        // same whether the current sample is read signed or unsigned.
                        short difference = (short)(line[currentPos[c]] - prediction);
                        ushort magnitude = (difference >= 0) ? (ushort)difference : (ushort)(-difference);

                        // Counting needs only the category, so the extra bits are not computed in
                        // this pass.
                        int category = 0;
                        for (ushort mask = 65535; (mask & magnitude) != 0; mask <<= 1)
                        {
                            category++;
                        }
                        // These K counts are what T and V turn into codes after the loop.
                        dcTable.K[category]++;

                        currentPos[c]++;
                        previousPos[c]++;
                    }
                    column++;
                }

                for (int c = 0; c < numComponents; c++)
                {
                    currentRow[c] = (currentRow[c] + 1L) % 2L;
                    previousRow[c] = (previousRow[c] + 1L) % 2L;
                    currentPos[c] = currentRow[c] * dib.Width;
                    previousPos[c] = previousRow[c] * dib.Width;
                    pastFirstRow[c] = true;
                }
            }
            // After counting, A is written, then each component's table rebuilt from its counts,
            // then E.
            header.A.SC(stream);

            for (int c = 0; c < numComponents; c++)
            {
                component = header.E.H[c];
                dcTable = header.C.Q[component.I];
                dcTable.T();
                dcTable.V();
                header.C.FD(stream, c);
            }
            header.E.SC(stream);

            for (int c = 0; c < numComponents; c++)
            {
                currentRow[c] = 1L;
                previousRow[c] = 0L;
                pastFirstRow[c] = false;
                currentPos[c] = rowStart[c];
                previousPos[c] = rowStart[c] + dib.Width;
            }

            // Positions go back to their starting halves and index width is reseeded because
            // counting overwrote it with image samples; without this the first sample would be
            // predicted from a different value than the one counted.
            for (int c = 0; c < numComponents; c++)
            {
                pastFirstRow[c] = false;
                currentPos[c] = rowStart[c];
                previousPos[c] = rowStart[c] + dib.Width;
                currentRow[c] = 0L;
                previousRow[c] = 1L;
                lines[c].A[dib.Width] = (short)(1 << precision - pointTransform - 1);
            }

            // Scan encode
            for (y = 0; y < dib.Height; y++)
            {
                if (header.A.D == 16 || header.A.D == 12)
                {
                    XC(dib, header, components, y);
                }
                else
                {
                    YC(dib, header, components, y);
                }

                if (3 == numComponents)
                {
                    for (int x = 0; x < dib.Width; x++)
                    {
                        for (int c = 0; c < numComponents; c++)
                        {
                            short[] samples = (short[])components[c].H;
                            lines[c].A[currentPos[c] + x] = samples[x];
                        }
                    }
                }
                else
                {
                    for (int x = 0; x < dib.Width; x++)
                    {
                        short[] samples = (short[])components[0].H;
                        lines[0].A[currentPos[0] + x] = samples[x];
                    }
                }

                for (int c = 0; c < numComponents; c++)
                {
                    pastFirstColumn[c] = false;
                }

                // Coding walks the samples in the same order with the same predictor choices as
                // counting, so each category written here is one that was counted.
                for (int column = 0; column < dib.Width; column++)
                {
                    for (int c = 0; c < numComponents; c++)
                    {
                        component = header.E.H[c];
                        dcTable = header.C.Q[component.I];

                        MZB predictor;
                        if (pastFirstRow[c])
                        {
                            if (pastFirstColumn[c])
                            {
                                predictor = selectedPredictor;
                            }
                            else
                            {
                                predictor = MZB.C;
                                pastFirstColumn[c] = true;
                            }
                        }
                        else
                        {
                            if (pastFirstColumn[c])
                            {
                                predictor = MZB.B;
                            }
                            else
                            {
                                predictor = MZB.C;
                                pastFirstColumn[c] = true;
                            }
                        }

                        long prediction = 0L;
                        short[] line = lines[c].A;
                        switch (predictor)
                        {
                            case MZB.A: prediction = 0L; break;
                            case MZB.B: prediction = (ushort)line[currentPos[c] - 1L]; break;
                            case MZB.C: prediction = (ushort)line[previousPos[c]]; break;
                            case MZB.D: prediction = (ushort)line[previousPos[c] - 1L]; break;
                            case MZB.E: prediction = (ushort)line[currentPos[c] - 1L] + (ushort)line[previousPos[c]] - (ushort)line[previousPos[c] - 1L]; break;
                            case MZB.F: prediction = (ushort)line[currentPos[c] - 1L] + ((ushort)line[previousPos[c]] - (ushort)line[previousPos[c] - 1L] >> 1); break;
                            case MZB.G: prediction = (ushort)line[previousPos[c]] + ((ushort)line[currentPos[c] - 1L] - (ushort)line[previousPos[c] - 1L] >> 1); break;
                            case MZB.H: prediction = (ushort)line[currentPos[c] - 1L] + (ushort)line[previousPos[c]] >> 1; break;
                        }
                        short difference = (short)(line[currentPos[c]] - prediction);
                        ushort magnitude = (difference >= 0) ? (ushort)difference : (ushort)(-difference);

                        int category = 0;
                        ushort mask = 65535;
                        while ((mask & magnitude) != 0)
                        {
                            category++;
                            mask <<= 1;
                        }
                        // Extra bits as in PD: the low category bits of the difference, or of
                        // difference − 1 when negative.
                        magnitude = (ushort)((difference >= 0 ? difference : difference - 1) & ~mask);

                        writer.G(dcTable.I[category], dcTable.J[category]);
                        // Category 16 (difference −32768) has category & 15 equal to 0, so only
                        // its Huffman code is written.
                        if ((category & 15) > 0)
                        {
                            writer.G(category, magnitude);
                        }

                        currentPos[c]++;
                        previousPos[c]++;
                    }
                }

                for (int c = 0; c < numComponents; c++)
                {
                    currentRow[c] = (currentRow[c] + 1L) % 2L;
                    previousRow[c] = (previousRow[c] + 1L) % 2L;
                    currentPos[c] = currentRow[c] * dib.Width;
                    previousPos[c] = previousRow[c] * dib.Width;
                    pastFirstRow[c] = true;
                }
            }

            writer.H();
        }

        // Read a Huffman table definition
        public static KYB.JYB RD(FH A, byte B, int C)
        {
            // The class goes in the high nibble and the low four bits of C in the low nibble;
            // class 1 with C 2 gives 0x12.
            byte tableId = (byte)(B << 4 | C & 15);
            return RD(A, tableId);
        }

        public static KYB.JYB RD(FH A, byte B)
        {
            // Reading starts directly at the 16 code-length counts, so the stream must already be
            // past the table's class and id byte, which arrives as B.
            KYB.JYB table = new KYB.JYB();
            table.A = B;

            // Number of codes of each length
            for (int i = 0; i < 16; i++)
            {
                table.B[i] = A.UB();
            }

            // Symbols for each code length
            for (int i = 0; i < 16; i++)
            {
                // Lengths with a count of 0 leave C[i] null; YD checks for that null before
                // picking a symbol.
                if (table.B[i] > 0)
                {
                    table.C[i] = new byte[table.B[i]];
                    for (int j = 0; j < table.B[i]; j++)
                    {
                        table.C[i][j] = A.UB();
                    }
                }
            }

            return table;
        }

        // Baseline DCT encoding
        private static void SD(ImGearDIB dib, FH stream, HZB header, IZB[] components)
        {
            // restartCount counts MCUs since the last restart across the whole image, and offsets
            // holds each component's position within the current MCU row.
            int numComponents = header.E.G;
            int restartCount = 0;
            IZB data;
            OYB.NYB component;
            KYB.JYB dcTable, acTable;
            int[] quantTable;
            int[] block = new int[64];
            int[] workspace = new int[64];
            int lastNonZero;
            int[] offsets = new int[numComponents];
            JZB writer = new JZB(stream);

            int y = 0;
            while (y < dib.Height)
            {
                // Precision 12 or 16 fills the component rows through VC, any other through WC; y
                // then advances by E.BB rows per MCU row and x by E.AB columns per MCU.
                if (header.A.D == 12 || header.A.D == 16)
                {
                    VC(dib, header, components, y);
                }
                else
                {
                    WC(dib, header, components, y);
                }

                for (int c = 0; c < numComponents; c++)
                {
                    offsets[c] = 0;
                }

                int x = 0;
                while (x < dib.Width)
                {
                    // With interval DB, writer.E is called before every DB-th MCU after the first
                    // and all DC predictors reset to 0: with DB 4 that happens before MCUs 5, 9,
                    // 13 and so on.
                    if (header.D != null && header.D.DB != 0)
                    {
                        if (restartCount == header.D.DB)
                        {
                            restartCount = 0;
                            writer.E();
                            for (int c = 0; c < numComponents; c++)
                            {
                                header.E.H[c].H = 0;
                            }
                        }
                        restartCount++;
                    }

                    // Each component contributes component.F rows by component.E columns of blocks
                    // per MCU, row by row; block positions advance by data.C per column and data.D
                    // per row, and the component offset by data.E per MCU.
                    for (int c = 0; c < numComponents; c++)
                    {
                        data = components[c];
                        component = header.E.H[c];
                        dcTable = header.C.Q[component.I];
                        acTable = header.C.R[component.J];
                        quantTable = header.B.V[component.D].B;

                        int row = 0;
                        int rowOffset = 0;
                        while (row < component.F)
                        {
                            int col = 0;
                            int colOffset = 0;
                            while (col < component.E)
                            {
                                // data.K gets the block, H, the computed offset, data.F and
                                // workspace; TD then quantizes block in place and returns the last
                                // nonzero zigzag index.
                                data.K(block, data.H, offsets[c] + rowOffset + colOffset, data.F, workspace);
                                lastNonZero = TD(block, quantTable);

                                // When the static flag C is set, VD only counts symbols and the
                                // final flush is skipped; otherwise UD writes the block.
                                // component.H goes by reference as the DC predictor.
                                if (PZB.C)
                                {
                                    VD(stream, writer, block, ref component.H, dcTable, acTable, lastNonZero);
                                }
                                else
                                {
                                    UD(stream, writer, block, ref component.H, dcTable, acTable, lastNonZero);
                                }
                                col++;
                                colOffset += data.C;
                            }
                            row++;
                            rowOffset += data.D;
                        }
                        offsets[c] += data.E;
                    }
                    x += header.E.AB;
                }
                y += header.E.BB;
            }

            if (PZB.C)
            {
                return;
            }
            writer.H(); // Sync bits left if necessary
        }

        // Quantize coefficients
        private static int TD(int[] coefficients, int[] quantTable)
        {
            int index;
            int last = 0;

            // i walks zigzag order: D maps it to the coefficient's index in the block, while
            // quantTable is read by i, so the table is held in zigzag order.
            for (int i = 0; i < 64; i++)
            {
                index = PZB.D[i];
                if (coefficients[index] != 0)
                {
                    // Rounding is half away from zero because C# division truncates: 37 with step
                    // 10 gives 4, −37 gives −4 and 34 gives 3. Coefficients already 0 are left as
                    // they are.
                    if (coefficients[index] < 0)
                    {
                        coefficients[index] = (coefficients[index] - quantTable[i] / 2) / quantTable[i];
                    }
                    else
                    {
                        coefficients[index] = (coefficients[index] + quantTable[i] / 2) / quantTable[i];
                    }

                    // last becomes the largest zigzag index still nonzero after quantizing; 0
                    // comes back when no AC coefficient survives, even if the DC is 0 as well.
                    if (coefficients[index] != 0)
                    {
                        last = i;
                    }
                }
            }

            return last;
        }

        // Huffman-encode a block
        private static void UD(FH stream, JZB writer, int[] block, ref int lastDc, KYB.JYB dcTable, KYB.JYB acTable, int lastIndex)
        {
            // DC is coded as the difference from the previous DC held in lastDc, which is then
            // updated for the next block of that component.
            int diff = block[0] - lastDc;
            lastDc = block[0];

            int size;
            ushort bits;

            // size is read from R by magnitude; for a negative value bits holds value − 1, whose
            // low size bits are JPEG's extra bits for negatives, so −3 with size 2 sends 00.
            if (diff >= 0)
            {
                size = R[diff];
                bits = (ushort)diff;
            }
            else
            {
                size = R[(ushort)(-diff)];
                bits = (ushort)(diff - 1);
            }
            writer.G(dcTable.I[size], dcTable.J[size]); // Write huffman code
            if (size != 0)
            {
                writer.G(size, bits); // Write additional bits
            }

            int value;
            int symbol;
            int run = 0;

            // The loop stops at lastIndex, so trailing zeros are never visited; the end-of-block
            // symbol covers them.
            for (int k = 1; k <= lastIndex; ++k)
            {
                value = block[PZB.D[k]];
                // Sixteen zeros are sent as ZRL (0xF0) at the top of the next iteration, so a ZRL
                // only ever appears when a nonzero coefficient still follows.
                if (run == 16)
                {
                    writer.G(acTable.I[0xF0], acTable.J[0xF0]);
                    run = 0;
                }

                if (value != 0)
                {
                    if (value >= 0)
                    {
                        size = R[value];
                        bits = (ushort)value;
                    }
                    else
                    {
                        size = R[(ushort)(-value)];
                        bits = (ushort)(value - 1);
                    }

                    // Run goes in the high nibble and size in the low one: two zeros then a value
                    // of size 3 gives symbol 0x23.
                    symbol = (run << 4 | size);
                    writer.G(acTable.I[symbol], acTable.J[symbol]); // Write huffman code
                    if (size != 0)
                    {
                        writer.G(size, bits); // Write additional bits
                    }
                    run = 0;
                }
                else
                {
                    run++;
                }
            }

            // End of block is skipped only when coefficient 63 itself is nonzero.
            if (lastIndex < 63)
            {
                writer.G(acTable.I[0], acTable.J[0]);
            }
        }

        // Count frequency of Huffman coding
        private static void VD(FH stream, JZB writer, int[] block, ref int lastDc, KYB.JYB dcTable, KYB.JYB acTable, int lastIndex)
        {
            // Mirrors UD step for step but only increments K, so the counts match the symbols UD
            // later emits for the same blocks; lastDc still advances so the DC differences agree.
            int diff = block[0] - lastDc;
            lastDc = block[0];

            int size;
            if (diff >= 0)
            {
                size = R[diff];
            }
            else
            {
                size = R[(ushort)(-diff)];
            }
            dcTable.K[size]++;

            int value;
            int symbol;
            int run = 0;

            for (int k = 1; k <= lastIndex; ++k)
            {
                value = block[PZB.D[k]];
                if (run == 16)
                {
                    acTable.K[0xF0]++;
                    run = 0;
                }

                if (value != 0)
                {
                    if (value >= 0)
                    {
                        size = R[value];
                    }
                    else
                    {
                        size = R[(ushort)(-value)];
                    }

                    symbol = (run << 4 | size);
                    if (symbol < 256)
                    {
                        acTable.K[symbol]++;
                    }
                    run = 0;
                }
                else
                {
                    run++;
                }
            }

            if (lastIndex < 63)
            {
                acTable.K[0]++;
            }
        }

        /// <summary>
        /// Component c of the scan is paired with components[c], so both arrays must list
        /// components in the same order.
        /// </summary>
        private static void WD(HZB header, IZB[] components, int row)
        {
            int numComponents = header.E.G;
            IZB data;
            OYB.NYB component;

            for (int c = 0; c < numComponents; c++)
            {
                data = components[c];
                component = header.E.H[c];
                ZC(header, data, component.C, row);
            }
        }

        /// <summary>
        /// Copies stored component data from header.Q.A into the row buffers from CB one strip at a
        /// time and hands each strip to RC; each strip is A.K × 8 rows, so K 2 gives 16-row steps.
        /// </summary>
        private static void XD(SK image, HZB header)
        {
            int numComponents = header.A.G;
            int[] offsets = new int[numComponents];
            int rowsPerStep = header.A.K * 8;
            IZB[] components = CB(header.A, header.N);

            for (int c = 0; c < numComponents; c++)
            {
                offsets[c] = 0;
            }

            for (int y = 0; y < ((ImGearDIB)image).Height; y += rowsPerStep)
            {
                for (int c = 0; c < numComponents; c++)
                {
                    // Each copy fills the whole H buffer, so Q.A[c] must hold at least offsets[c]
                    // + H.Length elements.
                    Array.Copy((Array)header.Q.A[c], offsets[c], components[c].H, 0, components[c].H.Length);
                }
                RC(image, header, components, y);

                for (int c = 0; c < numComponents; c++)
                {
                    // Component 0 advances by its buffer length and the others by twice theirs:
                    // with 100-sample buffers, component 1 reads 0–99, then 200–299.
                    offsets[c] += (c == 0) ? components[c].H.Length : (components[c].H.Length * 2);
                }
            }
        }

        // Decode a Huffman-coded block
        private static void YD(FH stream, JZB reader, int[] block, ref int lastDc, KYB.JYB dcTable, KYB.JYB acTable, int[] quantTable)
        {
            // The value from reader.F(PZB.A) indexes the table's F to get a code length; 0xFF
            // there sends the search to lengths 12 through 16, stopping at the first where
            // reader.F(length) is at most E[length − 1].
            uint peek = reader.F(PZB.A);
            uint code;
            int length = dcTable.F[peek];

            // Code longer than the lookup covers
            if (length == 0xFF)
            {
                length = 12;
                while (length < 16)
                {
                    if (reader.F(length) <= dcTable.E[length - 1])
                    {
                        break;
                    }
                    length++;
                }
            }
            // The code minus D for its length is its index among codes of that length, which picks
            // the symbol from C when in range and 0 otherwise.
            code = reader.I(length);

            int value = (int)(code - dcTable.D[length - 1]);

            int symbol;
            if (dcTable.C[length - 1] != null && value < dcTable.B[length - 1])
            {
                symbol = dcTable.C[length - 1][value];
            }
            else
            {
                symbol = 0;
            }
            // A DC symbol is a size category, so only its low nibble counts.
            symbol &= 0xF;

            if (symbol != 0)
            {
                value = (int)reader.I(symbol);
                // A leading 0 bit marks a negative value, value + 1 − 2^size: size 3 with bits 010
                // gives 3 | −8, which is −5, undoing the encoders' −5 → 010.
                if ((value >> (symbol - 1)) == 0)
                {
                    value = (value + 1 | -1 << symbol);
                }
            }
            else
            {
                value = 0;
            }

            // The DC difference is added to the previous DC, and the result is dequantized with
            // the first table entry.
            lastDc = lastDc + value;
            block[0] = lastDc * quantTable[0];
            BN.O(block, 1, 63, 0);

            int position = 0;
            int run;

            for (int k = 1; k < 64; k++)
            {
                peek = reader.F(PZB.A);
                length = acTable.F[peek];

                // Code longer than the lookup covers
                if (length == 0xFF)
                {
                    length = 12;
                    while (length < 16)
                    {
                        if (reader.F(length) <= acTable.E[length - 1])
                        {
                            break;
                        }
                        length++;
                    }
                }

                code = reader.I(length);
                value = (int)(code - acTable.D[length - 1]);

                if (acTable.C[length - 1] != null && value < acTable.B[length - 1])
                {
                    symbol = acTable.C[length - 1][value];
                }
                else
                {
                    symbol = 0;
                }

                // Symbol 0, end of block or an unresolved code, ends the block and leaves the
                // remaining entries untouched.
                if (symbol == 0)
                {
                    break;
                }

                run = symbol >> 4; // Leading zero run
                symbol &= 0xF;

                if (symbol != 0)
                {
                    value = (int)reader.I(symbol);
                    if ((value >> (symbol - 1)) == 0)
                    {
                        value = (value + 1 | -1 << symbol);
                    }
                }
                else
                {
                    value = 0;
                }

                // position and k move together: run zeros are skipped and one coefficient placed,
                // so symbol 0x21 with bit 1 after position 3 sets block[D[6]] to quantTable[6].
                // ZRL (0xF0) has size 0, advances 16 and places nothing.
                position += run + 1;
                k += run;

                // The k < 64 guard stops a run that overshoots the block from indexing past D and
                // quantTable.
                if (k < 64 && value != 0)
                {
                    block[PZB.D[position]] = value * quantTable[position];
                }
            }
        }

        public class BYB
        {
            public int A;
            public int B;
            public int C;
            public ImGearDecimationTypes D;
            public bool E;

            public bool F = true;
            public bool G;
            public bool H;
            public bool I;
            public ImGearQuadComponentColorSpace J;

            public BYB() { }
            public BYB(NVB.LVB A)
            {
                this.A = A.OB;
                C = A.RB;
                B = A.QB;
                D = A.PB;
                E = A.HB;
                F = A.IB;
                G = A.SB;
                H = A.TB;
                I = A.UB;
                J = A.VB;
            }
        }

        // App segment
        public class FYB : EYB
        {
            public byte[] C;

            public FYB(AYB A, int B) : base(A, B) { }

            // Read
            public override void OC(FH A)
            {
                // B is the length field, which counts its own two bytes, so the payload is B − 2
                // bytes; a length of 2 or less gives an empty payload.
                if (B > 2)
                {
                    C = A.PC(B - 2);
                }
                else
                {
                    C = new byte[0];
                }
            }

            // Write
            public override void RC(FH A)
            {
                // Only the payload is written; SC writes the marker first and patches the length
                // afterwards.
                A.XB(C);
            }

            // Get metadata node
            public override ImGearMetadataNode PC()
            {
                ImGearMetadataNode node = null;

                // Any marker other than AYB.V becomes a byte leaf keyed by the marker value; an
                // AYB.V payload is parsed by WYB, and a clone of its node is returned.
                if (this.A != AYB.V)
                {
                    node = new ImGearMetadataLeaf(ImGearMetadataFormats.JPEG, (int)(ushort)this.A, C, ImGearNativeDataTypes.BYTE, false);
                }
                else
                {
                    WYB segment = new WYB(C);
                    node = (ImGearMetadataNode)segment.PC().Clone();
                }
                return node;
            }
        }

        // Frame header segment
        public partial class HYB : EYB, ICloneable
        {
            /// <summary>
            /// Field order follows what OC reads: D one byte, E and F two bytes each, G the
            /// component count and H one entry per component.
            /// </summary>
            public byte D;
            public ushort E;
            public ushort F;
            public byte G;
            public GYB[] H; // Component specifications
            public DYB I;
            public int J;
            public int K;
            public int L;

            public HYB(AYB A, int B) : base(A, B) { }

            public HYB(AYB A, int B, byte C, ushort D, ushort E, GYB[] F) : base(A, B)
            {
                this.D = C;
                this.E = D;
                this.F = E;
                // G is taken from the array length, so it matches H here.
                G = (byte)F.Length;
                H = F;
            }

            object ICloneable.Clone()
            {
                return WC();
            }

            /// <summary>
            /// The copy gets D through H, with each component copied through J; I, J, K and L are
            /// not copied and keep their defaults.
            /// </summary>
            public HYB WC()
            {
                HYB copy = new HYB(this.A, B);
                copy.D = D;
                copy.E = E;
                copy.F = F;
                copy.G = G;
                copy.H = new GYB[G];
                for (int p = 0; p < G; p++)
                {
                    copy.H[p] = H[p].J();
                }
                return copy;
            }

            public override void OC(FH A)
            {
                // Read order follows a JPEG frame header: precision, lines, samples per line,
                // component count, then three bytes per component.
                D = A.UB();
                E = (ushort)A.HC();
                F = (ushort)A.HC();
                G = A.UB();
                H = new GYB[G];
                for (int p = 0; p < G; p++)
                {
                    H[p].A = A.UB();
                    H[p].B = A.UB();
                    H[p].C = A.UB();
                }

                // A single-component frame has its second component byte set to 17 (0x11,
                // one-by-one sampling) whatever the file holds.
                if (G == 1)
                {
                    H[0].B = 17;
                }
            }
        }

        /// <summary>
        /// Base for marker segments: A is the marker and B the length field value, which counts the
        /// two length bytes but not the marker.
        /// </summary>
        public abstract class EYB
        {
            public AYB A;
            public int B;

            public abstract void OC(FH A);
            public abstract ImGearMetadataNode PC();
            public abstract void RC(FH A);

            public EYB(AYB A, int B)
            {
                this.A = A;
                this.B = B;
            }

            public virtual void QC(FH A, FH B, ImGearMetadataHead C)
            {
                // Copies a segment from A to B: the marker, then, when there is a payload, the
                // length and B − 2 bytes read from A; a length of 2 or less copies the marker
                // alone.
                B.XB((ushort)this.A);
                if (this.B > 2)
                {
                    B.XB((ushort)this.B);
                    B.XB(A.PC(this.B - 2));
                }
            }

            public void UC(FH A, FH B)
            {
                // Splits the whole of A into chunks of at most 65000 bytes, each written as marker
                // 65517 (0xFFED), a length of chunk + 16 and the fixed header bytes, then the
                // data. The do-while writes one segment even for empty input; 140000 bytes become
                // 65000, 65000 and 10000.
                byte[] segmentHeader = NQ.A(KBC.B(6989));

                int remaining = (int)A.QB;
                // A is rewound first because the chunks are read from its start.
                A.SB(0L, EZ.A);
                do
                {
                    int chunk = 65000;
                    if (remaining < chunk)
                    {
                        chunk = remaining;
                    }
                    B.XB((ushort)65517);
                    B.XB((ushort)(chunk + 16));
                    B.XB(segmentHeader);
                    B.XB(A.PC(chunk));
                    remaining -= chunk;
                } while (remaining > 0);
            }

            public virtual void SC(FH A)
            {
                FH segmentData = null;
                byte[] metaData = null;

                // The length is patched afterwards: a zero placeholder is written, RC writes the
                // body, and the measured size minus the two marker bytes is stored. A 100-byte
                // body measures 104 and stores 102.
                long start = A.PB;
                A.XB((ushort)this.A);
                A.XB((ushort)0);

                RC(A);

                long end = A.PB;
                long length = end - start;

                // An oversized AYB.GB segment is rewritten as chunks: its bytes after the first 18
                // (marker, length and 14 more) are read back, the stream returns to start, and UC
                // overwrites from there.
                if ((length > 65535L) && (this.A == AYB.GB))
                {
                    A.SB(start + 18L, EZ.A);
                    metaData = A.PC((int)length - 18);
                    segmentData = FH.CC(metaData, 0, metaData.Length, XY.B);

                    A.SB(start, EZ.A);
                    UC(segmentData, A);
                }
                else
                {
                    // Any other segment over 65535 bytes cannot fit its length in the 16-bit field
                    // and raises BUFFER_TOO_LARGE.
                    if (length > 65535L)
                    {
                        ImGearException.ThrowError(ImGearErrorCodes.BUFFER_TOO_LARGE, KBC.B(31890));
                    }
                    A.SB(start + 2L, EZ.A);
                    // B is updated to the stored length so the object matches what was written.
                    B = (int)length - 2;

                    A.XB((ushort)B);
                    // The stream returns to the segment end so the next segment follows it.
                    A.SB(end, EZ.A);
                }
            }

            /// <summary>
            /// Scans forward for the next marker: 0xFF followed by 0x00 or by another 0xFF is
            /// skipped, and the first 0xFF followed by anything else is returned as a 16-bit
            /// marker, so FF 00 FF D9 gives 0xFFD9. An IOException gives AYB.B instead.
            /// </summary>
            public static AYB VC(FH A)
            {
                AYB result;
                byte previous = 0;
                byte current = 0;
                bool found = false;
                try
                {
                    current = A.UB();
                    while (!found)
                    {
                        previous = current;

                        current = A.UB();
                        if (previous == byte.MaxValue)
                        {
                            switch (current)
                            {
                                case 0:
                                case byte.MaxValue:
                                    continue;
                                default:
                                    found = true;
                                    break;
                            }
                        }
                    }
                    result = (AYB)(ushort)(previous << 8 | current);
                }
                catch (IOException)
                {
                    result = AYB.B;
                }
                return result;
            }

            /// <summary>
            /// Same scan, but every byte read, the marker included, is also written to outBytes,
            /// whose position is then moved by −2 with EZ.B; after an IOException, AYB.B is
            /// returned and the bytes copied so far stay in outBytes.
            /// </summary>
            public static AYB VC(FH inBytes, FH outBytes)
            {
                AYB result;
                byte previous = 0;
                byte current = 0;
                bool found = false;
                try
                {
                    current = inBytes.UB();
                    outBytes.XB(current);
                    while (!found)
                    {
                        previous = current;
                        current = inBytes.UB();
                        outBytes.XB(current);
                        if (previous == byte.MaxValue && current != 0 && current != byte.MaxValue)
                        {
                            found = true;
                        }
                    }
                    result = (AYB)(ushort)(previous << 8 | current);
                    outBytes.SB(-2L, EZ.B);
                }
                catch (IOException)
                {
                    result = AYB.B;
                }
                return result;
            }
        }
    }
}
