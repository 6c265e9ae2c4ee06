/*
 * Decodes JPEG-style scans (lossless predictive in AD, sequential DCT in BD, progressive in CD
 * then DD) into per-component planes held in IZB.H. Each plane has a current line offset G and a
 * line pitch F, and the methods here read and change both as shared state. After each MCU row, RC
 * or SC pass those planes line by line through the state.T converter (QC is one such converter)
 * into dib rasters. ED, FD and GD share one Huffman lookup and sign-extension scheme, and HD
 * resynchronises on restart codes. On the save side, VC to YC fetch dib rows through state.S.K and
 * state.U into planes, and JD orders header setup, an optional first OD pass under the static flag
 * PZB.C, and the final OD pass.
 */
using System;
using ImageGear.Core;
using ImageGear.Formats;

namespace A
{
    internal partial class PZB
    {
        /// <summary>
        /// Converts one raster line from four signed sample planes into 4-byte interleaved pixels.
        /// components must have at least four entries, because planes 0 to 3 are read
        /// unconditionally. The destination step is components.Length bytes, so pixels are
        /// contiguous only with exactly four components. width bounds the loop, while height, row
        /// and transformFlag are not read.
        /// </summary>
        public static void QC(int width, int height, int row, PZB.IZB[] components, Array destination, int destinationOffset, int maxHorizontalSampling, bool transformFlag)
        {
            int count = components.Length;
            int first;
            int third;
            int second;
            int fourth;
            // destination must be a byte[]; any other array type makes this cast throw
            // InvalidCastException.
            byte[] destinationBytes = (byte[])destination;
            int offset0 = components[0].G;
            int offset1 = components[1].G;
            int offset2 = components[2].G;
            int offset3 = components[3].G;
            // Samples are stored centred on zero (-128..127), and the +128 below brings them back
            // to 0..255.
            sbyte[] plane0 = (sbyte[])components[0].H;
            sbyte[] plane1 = (sbyte[])components[1].H;
            sbyte[] plane2 = (sbyte[])components[2].H;
            sbyte[] plane3 = (sbyte[])components[3].H;
            // sampleCounters accumulates each component's horizontal factor A once per output
            // column. sampleIndices is that component's read position within its line, added to
            // its G offset.
            int[] sampleCounters = new int[count];
            int[] sampleIndices = new int[count];
            for (int index = 0; index < count; index++)
            {
                sampleCounters[index] = 0;
                sampleIndices[index] = 0;
            }
            int destinationIndex = 0;
            int column = 0;
            while (column < width)
            {
                // Plane 0 is added as a signed value, while planes 1 to 3 go through a byte cast
                // first; after inversion and the final byte truncation both give the same byte.
                // Example: sample -5 gives 123 and then 132 for plane 0; (byte)-5 = 251, +128 =
                // 379, 255 - 379 = -124, which truncates to 132 for the others.
                first = plane0[offset0 + sampleIndices[0]] + 128;
                second = (byte)plane1[offset1 + sampleIndices[1]] + 128;
                third = (byte)plane2[offset2 + sampleIndices[2]] + 128;
                fourth = (byte)plane3[offset3 + sampleIndices[3]] + 128;
                // Every channel is written inverted (255 minus the value) before being stored.
                fourth = 255 - fourth;
                first = 255 - first;
                second = 255 - second;
                third = 255 - third;
                destinationBytes[destinationOffset + destinationIndex] = (byte)first;
                destinationBytes[destinationOffset + destinationIndex + 1] = (byte)second;
                destinationBytes[destinationOffset + destinationIndex + 2] = (byte)third;
                destinationBytes[destinationOffset + destinationIndex + 3] = (byte)fourth;
                // Example: with maxHorizontalSampling 2, a component with A = 2 reaches 2 every
                // column and advances each time, while one with A = 1 advances every second
                // column, so each of its samples is used twice. The test is equality, so A must
                // divide maxHorizontalSampling for the counter to reset.
                for (int component = 0; component < count; component++)
                {
                    sampleCounters[component] += components[component].A;
                    if (sampleCounters[component] == maxHorizontalSampling)
                    {
                        sampleCounters[component] = 0;
                        sampleIndices[component]++;
                    }
                }
                column++;
                // The output advances by components.Length bytes even though exactly four bytes
                // are written per column.
                destinationIndex += count;
            }
        }

        /// <summary>
        /// Writes up to state.A.K * 8 dib rows starting at row (eight block lines scaled by the
        /// vertical factor K) from the component planes, stopping early at dib.Height. Each
        /// component's G is reset to 0 first, so the planes must hold just this MCU row starting at
        /// their first line. BD and DD call it once per decoded MCU row.
        /// </summary>
        private static void RC(SK dib, PZB.HZB state, PZB.IZB[] components, int row)
        {
            int endRow = row + state.A.K * 8;
            ImGearArrayRef rasterRef;
            Array content;
            int offset;
            int[] lineCounters = new int[components.Length];
            // The flag only reaches state.T; when that converter is QC it is ignored.
            bool transformFlag = state.N == PZB.CYB.B;
            for (int index = 0; index < components.Length; index++)
            {
                lineCounters[index] = 0;
                components[index].G = 0;
            }
            while (row < endRow && row < dib.Height)
            {
                rasterRef = dib.GetRaster(row);
                content = rasterRef.Content;
                offset = rasterRef.Offset;
                // state.T converts one output line; it receives the plane offsets held in
                // components[].G, the maximum horizontal factor J and the flag.
                state.T(dib.Width, dib.Height, row, components, content, offset, state.A.J, transformFlag);
                for (int component = 0; component < components.Length; component++)
                {
                    // A component with vertical factor B moves to its next stored line after K / B
                    // output rows. Example: K = 2, B = 1: the counter goes 1, then 2, resets, and
                    // G advances every second row, so each stored line serves two rows; with B = 2
                    // it advances every row.
                    lineCounters[component] += components[component].B;
                    if (lineCounters[component] == state.A.K)
                    {
                        lineCounters[component] = 0;
                        components[component].G += components[component].F;
                    }
                }
                row++;
            }
        }

        private static void SC(SK dib, PZB.HZB state, PZB.IZB[] components, int row)
        {
            int endRow = row + state.A.K;
            ImGearArrayRef rasterRef;
            Array content;
            int offset;
            int[] lineCounters = new int[components.Length];
            for (int index = 0; index < components.Length; index++)
            {
                lineCounters[index] = 0;
                // period uses the same max(2, B) rule as lineCounts in AD, so both index the same
                // ring of buffered lines.
                int period = System.Math.Max(2, components[index].B);
                // Full-height components (B == K) store one line per dib row, so row modulo period
                // selects it; the others store one line per K rows. Example: K = 2, B = 1, period
                // 2, row 6 gives 6 / 2 % 2 = 1, so G = F, the second ring line.
                if (components[index].B == state.A.K)
                {
                    components[index].G = row % period * components[index].F;
                }
                else
                {
                    components[index].G = row / state.A.K % period * components[index].F;
                }
            }
            while (row < endRow && row < dib.Height)
            {
                rasterRef = dib.GetRaster(row);
                content = rasterRef.Content;
                offset = rasterRef.Offset;
                // Here the flag passed to state.T is always true, whatever state.N holds.
                state.T(dib.Width, dib.Height, row, components, content, offset, state.A.J, true);
                for (int component = 0; component < components.Length; component++)
                {
                    lineCounters[component] += components[component].B;
                    if (lineCounters[component] == state.A.K)
                    {
                        lineCounters[component] = 0;
                        components[component].G += components[component].F;
                    }
                }
                row++;
            }
        }

        /// <summary>
        /// Returns the truncated mean of a blockWidth by blockHeight block of signed samples, with
        /// stride as the line pitch. Each sample is shifted to 0..255 before summing and the result
        /// is shifted back, so the average is taken on unsigned values. divisor is meant to be the
        /// block area; a zero divisor throws DivideByZeroException. Example: 2x2 samples 0,1,1,1
        /// give 128+129+129+129 = 515, 515 / 4 = 128, returned as 0.
        /// </summary>
        private static int TC(sbyte[] samples, int offset, int blockWidth, int blockHeight, int divisor, int stride)
        {
            int sum = 0;
            int line = 0;
            int lineOffset = 0;
            while (line < blockHeight)
            {
                for (int column = 0; column < blockWidth; column++)
                {
                    sum += samples[offset + lineOffset + column] + 128;
                }
                line++;
                lineOffset += stride;
            }
            sum /= divisor;
            return sum - 128;
        }

        /// <summary>
        /// Same block average as TC for 16-bit samples, summed as signed shorts without an offset.
        /// The integer division truncates toward zero, so negative sums round up.
        /// </summary>
        private static int UC(short[] samples, int offset, int blockWidth, int blockHeight, int divisor, int stride)
        {
            int sum = 0;
            int line = 0;
            int lineOffset = 0;
            while (line < blockHeight)
            {
                for (int column = 0; column < blockWidth; column++)
                {
                    sum += samples[offset + lineOffset + column];
                }
                line++;
                lineOffset += stride;
            }
            sum /= divisor;
            return sum;
        }

        /// <summary>
        /// Fills the 16-bit component planes for eight MCU rows (state.A.K * 8 dib rows) starting
        /// at row. For each MCU row it converts K dib lines through state.U into full-resolution
        /// planes from EB(state.A). It then copies those samples, or averages blocks of them, into
        /// each component according to its sampling factors A and B.
        /// </summary>
        private static void VC(ImGearDIB dib, PZB.HZB state, PZB.IZB[] components, int row)
        {
            int endRow = row + state.A.K * 8;
            ImGearArrayRef rasterRef;
            short[] array = null;
            int arrayOffset = 0;
            int typesCount = components.Length;
            int stepX, stepY, area;
            // fullComponents is created on each call, and its G offsets restart at 0 for every MCU
            // row. components' G offsets are reset only once, so each component plane collects all
            // eight MCU rows one after another.
            PZB.IZB[] fullComponents = EB(state.A);
            for (int component = 0; component < typesCount; component++)
            {
                components[component].G = 0;
            }
            while (row < endRow)
            {
                for (int component = 0; component < typesCount; component++)
                {
                    fullComponents[component].G = 0;
                }
                for (int line = 0; line < state.A.K; line++)
                {
                    // Past the bottom of the dib, the last fetched line stays in array and is
                    // converted again, so the final line is repeated to fill the MCU. If row is
                    // already at or beyond dib.Height, state.U receives a null array on its first
                    // call.
                    if (row + line < dib.Height)
                    {
                        rasterRef = state.S.K(dib, row + line, state.S);
                        array = (short[])rasterRef.Content;
                        arrayOffset = rasterRef.Offset;
                    }
                    // state.U writes one converted line into each fullComponents plane at its G
                    // offset, and G is then moved one line (F) further.
                    state.U(dib.Width, fullComponents, array, arrayOffset);
                    for (int component = 0; component < typesCount; component++)
                    {
                        fullComponents[component].G += fullComponents[component].F;
                    }
                }
                for (int component = 0; component < typesCount; component++)
                {
                    fullComponents[component].G = 0;
                    short[] target = (short[])components[component].H;
                    short[] source = (short[])fullComponents[component].H;
                    // stepX and stepY are how many full-resolution samples map to one component
                    // sample in each direction. Example: J = 2, K = 2 and a component with A = 1,
                    // B = 1 give stepX = 2, stepY = 2, area 4, so each stored sample is a UC
                    // average; a component with A = 2, B = 2 gets area 1 and is copied directly.
                    stepX = state.A.J / components[component].A;
                    stepY = state.A.K / components[component].B;
                    area = stepX * stepY;
                    int line = 0;
                    while (line < state.A.K)
                    {
                        int targetIndex = 0;
                        // Walks one full-resolution line in steps of stepX; the full plane's F
                        // serves as both its line length and its pitch.
                        for (int sourceIndex = 0; sourceIndex < fullComponents[component].F; sourceIndex += stepX)
                        {
                            if (area == 1)
                            {
                                target[components[component].G + targetIndex] = source[fullComponents[component].G + sourceIndex];
                            }
                            else
                            {
                                // UC reads stepY lines of stepX samples from the current source
                                // position, with the full plane's F as the line pitch.
                                int average = UC(source, fullComponents[component].G + sourceIndex, stepX, stepY, area, fullComponents[component].F);
                                target[components[component].G + targetIndex] = (short)average;
                            }
                            targetIndex++;
                        }
                        fullComponents[component].G += fullComponents[component].F;
                        components[component].G += components[component].F;
                        // The loop writes K / stepY component lines per MCU row, which is B lines
                        // for this component.
                        line += stepY;
                    }
                }
                row += state.A.K;
            }
        }

        /// <summary>
        /// 8-bit counterpart of VC. It uses the same walk over eight MCU rows, the same repetition
        /// of the last line past the bottom and the same sampling steps. It works on byte rasters
        /// and signed-byte planes and averages with TC.
        /// </summary>
        private static void WC(ImGearDIB dib, PZB.HZB state, PZB.IZB[] components, int row)
        {
            int endRow = row + state.A.K * 8;
            ImGearArrayRef rasterRef;
            byte[] array = null;
            int arrayOffset = 0;
            int typesCount = components.Length;
            int stepX, stepY, area;
            PZB.IZB[] fullComponents = EB(state.A);
            for (int component = 0; component < typesCount; component++)
            {
                components[component].G = 0;
            }
            while (row < endRow)
            {
                for (int component = 0; component < typesCount; component++)
                {
                    fullComponents[component].G = 0;
                }
                for (int line = 0; line < state.A.K; line++)
                {
                    if (row + line < dib.Height)
                    {
                        rasterRef = state.S.K(dib, row + line, state.S);
                        array = (byte[])rasterRef.Content;
                        arrayOffset = rasterRef.Offset;
                    }
                    state.U(dib.Width, fullComponents, array, arrayOffset);
                    for (int component = 0; component < typesCount; component++)
                    {
                        fullComponents[component].G += fullComponents[component].F;
                    }
                }
                for (int component = 0; component < typesCount; component++)
                {
                    fullComponents[component].G = 0;
                    sbyte[] target = (sbyte[])components[component].H;
                    sbyte[] source = (sbyte[])fullComponents[component].H;
                    stepX = state.A.J / components[component].A;
                    stepY = state.A.K / components[component].B;
                    area = stepX * stepY;
                    int line = 0;
                    while (line < state.A.K)
                    {
                        int targetIndex = 0;
                        for (int sourceIndex = 0; sourceIndex < fullComponents[component].F; sourceIndex += stepX)
                        {
                            if (area == 1)
                            {
                                target[components[component].G + targetIndex] = source[fullComponents[component].G + sourceIndex];
                            }
                            else
                            {
                                int average = TC(source, fullComponents[component].G + sourceIndex, stepX, stepY, area, fullComponents[component].F);
                                // TC returns a value within -128..127, so the sbyte cast keeps it
                                // unchanged.
                                target[components[component].G + targetIndex] = (sbyte)average;
                            }
                            targetIndex++;
                        }
                        fullComponents[component].G += fullComponents[component].F;
                        components[component].G += components[component].F;
                        line += stepY;
                    }
                }
                row += state.A.K;
            }
        }

        /// <summary>
        /// Converts K dib lines starting at row directly into the 16-bit component planes through
        /// state.U, with no averaging. Component G offsets are reset to 0 first, and state.U
        /// receives the same components array for every line. As in VC, a line past dib.Height
        /// reuses the last fetched raster.
        /// </summary>
        private static void XC(ImGearDIB dib, PZB.HZB state, PZB.IZB[] components, int row)
        {
            ImGearArrayRef rasterRef;
            short[] array = null;
            int arrayOffset = 0;
            int typesCount = components.Length;
            PZB.IZB[] fullComponents = EB(state.A);
            for (int component = 0; component < typesCount; component++)
            {
                components[component].G = 0;
            }
            for (int component = 0; component < typesCount; component++)
            {
                fullComponents[component].G = 0;
            }
            for (int line = 0; line < state.A.K; line++)
            {
                if (row + line < dib.Height)
                {
                    rasterRef = state.S.K(dib, row + line, state.S);
                    array = (short[])rasterRef.Content;
                    arrayOffset = rasterRef.Offset;
                }
                state.U(dib.Width, components, array, arrayOffset);
            }
        }

        /// <summary>
        /// 8-bit counterpart of XC: same line loop and bottom-edge repetition, but on byte rasters.
        /// </summary>
        private static void YC(ImGearDIB dib, PZB.HZB state, PZB.IZB[] components, int row)
        {
            ImGearArrayRef rasterRef;
            byte[] array = null;
            int arrayOffset = 0;
            int typesCount = components.Length;
            PZB.IZB[] fullComponents = EB(state.A);
            for (int component = 0; component < typesCount; component++)
            {
                components[component].G = 0;
            }
            for (int component = 0; component < typesCount; component++)
            {
                fullComponents[component].G = 0;
            }
            for (int line = 0; line < state.A.K; line++)
            {
                if (row + line < dib.Height)
                {
                    rasterRef = state.S.K(dib, row + line, state.S);
                    array = (byte[])rasterRef.Content;
                    arrayOffset = rasterRef.Offset;
                }
                state.U(dib.Width, components, array, arrayOffset);
            }
        }

        /// <summary>
        /// Copies one component buffer into state.Q.A[componentIndex] as block number blockIndex,
        /// each block taking component.F elements. Array.CopyTo throws if the destination is too
        /// short or its element type cannot take the values.
        /// </summary>
        private static void ZC(PZB.HZB state, PZB.IZB component, int componentIndex, int blockIndex)
        {
            int offset = blockIndex * component.F;
            component.H.CopyTo(state.Q.A[componentIndex], offset);
        }

        /// <summary>
        /// Decodes a lossless predictive scan into the component planes and emits each finished MCU
        /// row to the dib with SC. For every sample it Huffman-decodes a difference category, reads
        /// and sign-extends the extra bits, predicts from neighbours already decoded, and stores
        /// prediction + (difference &lt;&lt; point transform). Each plane acts as a ring of max(B,
        /// 2) lines, where currentLines is the line being written and previousLines the one above
        /// it.
        /// </summary>
        private static void AD(SK dib, FH stream, PZB.HZB state, PZB.IZB[] components)
        {
            int componentCount = state.E.G;
            int[] columnOffsets = new int[componentCount];
            PZB.JZB reader = new PZB.JZB(stream);
            int restartCounter = 0;
            // Only component 0's vertical factor decides whether the subsampled paths are used:
            // lastValues for left prediction and the changed above-prediction at the start of
            // rows.
            bool subsampled = components[0].B > 1;
            int[] lastValues = new int[4];
            // The scan's predictor selection (state.E.X) is used directly as the MZB mode, and
            // state.E.LD is the left shift applied to every difference.
            PZB.MZB predictor = (PZB.MZB)state.E.X;
            int pointTransform = state.E.LD;
            bool[] hasPreviousRow = new bool[4];
            bool[] hasPreviousColumn = new bool[4];
            int[] currentLines = new int[4];
            int[] previousLines = new int[4];
            int[] lineCounts = new int[4];
            for (int component = 0; component < componentCount; component++)
            {
                hasPreviousRow[component] = false;
                // Example: B = 1 gives a two-line ring with current 0 and previous 1; after each
                // MCU row they rotate to 1 and 0, so the line above is always kept.
                lineCounts[component] = System.Math.Max(components[component].B, 2);
                currentLines[component] = 0;
                previousLines[component] = lineCounts[component] - 1;
            }
            int[] currentRowOffsets = new int[4];
            int[] previousRowOffsets = new int[4];
            int y = 0;
            while (y < dib.Height)
            {
                // At each new MCU row the column offsets return to 0, and the first sample of each
                // component again uses the above prediction.
                for (int component = 0; component < componentCount; component++)
                {
                    columnOffsets[component] = 0;
                    hasPreviousColumn[component] = false;
                }
                int x = 0;
                while (x < dib.Width)
                {
                    // Restart handling runs only when a non-zero restart interval (state.D.DB) is
                    // set. After DB MCUs, HD must find a restart code before anything is reset;
                    // the counter increments either way.
                    if (state.D != null && state.D.DB != 0)
                    {
                        if (restartCounter == state.D.DB && HD(stream))
                        {
                            restartCounter = 0;
                            // reader.E is called at each restart before decoding resumes, and
                            // every scan component's predictor H goes back to 0.
                            reader.E();
                            for (int component = 0; component < componentCount; component++)
                            {
                                state.E.H[component].H = 0;
                                int position = columnOffsets[component] + previousLines[component] * components[component].F;
                                // The previous-line sample at the current column is seeded with 1
                                // << (D - 1): 128 for D = 8 (stored as sbyte -128, read back
                                // through a byte cast as 128) or 2048 for D = 12. Any prediction
                                // that reads the line above at this column then sees that value.
                                if (state.A.D == 8)
                                {
                                    components[component].H.SetValue((sbyte)(1 << state.A.D - 1), position);
                                }
                                else
                                {
                                    components[component].H.SetValue((short)(1 << state.A.D - 1), position);
                                }
                            }
                        }
                        restartCounter++;
                    }
                    for (int component = 0; component < componentCount; component++)
                    {
                        PZB.OYB.NYB scanComponent = state.E.H[component];
                        PZB.IZB target = components[component];
                        PZB.KYB.JYB table = state.C.Q[scanComponent.I];
                        int line = 0;
                        // Each MCU holds scanComponent.F lines of scanComponent.E samples for this
                        // component.
                        while (line < scanComponent.F)
                        {
                            currentRowOffsets[component] = columnOffsets[component] + currentLines[component] * target.F;
                            previousRowOffsets[component] = columnOffsets[component] + previousLines[component] * target.F;
                            int column = 0;
                            while (column < scanComponent.E)
                            {
                                uint lookup = reader.F(PZB.A);
                                int length = table.F[lookup];
                                if (length == 255)
                                {
                                    length = 12;
                                    while (length < 16 && (long)reader.F(length) > table.E[length - 1])
                                    {
                                        length++;
                                    }
                                }
                                uint code = reader.I(length);
                                int index = (int)((long)code - table.D[length - 1]);
                                int category;
                                if (table.C[length - 1] != null && index < table.B[length - 1])
                                {
                                    category = table.C[length - 1][index];
                                }
                                else
                                {
                                    category = 0;
                                }
                                int difference;
                                if (category == 16)
                                {
                                    difference = (int)reader.F(category);
                                    if (difference >> category - 1 == 0)
                                    {
                                        difference = (difference + 1 | -1 << category);
                                    }
                                    if (difference == -32768)
                                    {
                                        reader.I(category);
                                    }
                                    else
                                    {
                                        difference = -32768;
                                    }
                                }
                                else if (category != 0)
                                {
                                    // Sign extension: a leading 0 bit marks a negative value.
                                    // Example: category 3 with bits 010 = 2; 2 >> 2 == 0, so the
                                    // result is (2 + 1) | -8 = -5. Bits 110 = 6 stay 6.
                                    category &= 15;
                                    difference = (int)reader.I(category);
                                    if (difference >> category - 1 == 0)
                                    {
                                        difference = (difference + 1 | -1 << category);
                                    }
                                }
                                else
                                {
                                    difference = 0;
                                }
                                PZB.MZB mode;
                                // Mode choice: the first sample of each component in an MCU row
                                // uses C (same column, previous line). Later samples use the scan
                                // predictor once a previous line exists, or B (left neighbour) on
                                // the very first line of the image.
                                if (hasPreviousRow[component] || line > 0)
                                {
                                    if (hasPreviousColumn[component])
                                    {
                                        mode = predictor;
                                    }
                                    else
                                    {
                                        mode = PZB.MZB.C;
                                        hasPreviousColumn[component] = true;
                                    }
                                }
                                else if (hasPreviousColumn[component])
                                {
                                    mode = PZB.MZB.B;
                                }
                                else
                                {
                                    mode = PZB.MZB.C;
                                    hasPreviousColumn[component] = true;
                                }
                                int prediction = 0;
                                if (8 != state.A.D)
                                {
                                    short[] array = (short[])target.H;
                                    switch (mode)
                                    {
                                        case PZB.MZB.A:
                                            prediction = 0;
                                            break;
                                        case PZB.MZB.B:
                                            // With subsampling, the left neighbour comes from
                                            // lastValues, the last sample written for this
                                            // component, rather than from the buffer.
                                            if (subsampled)
                                            {
                                                prediction = lastValues[component];
                                            }
                                            else
                                            {
                                                // The ushort casts read stored shorts as unsigned,
                                                // so 16-bit samples above 32767 predict with their
                                                // true magnitude.
                                                prediction = (ushort)array[currentRowOffsets[component] + column - 1];
                                            }
                                            break;
                                        case PZB.MZB.C:
                                            // For component 0's first line at x == 0 in later MCU
                                            // rows under subsampling, the prediction reads the
                                            // current ring line at this column rather than the
                                            // previous line.
                                            if (subsampled && x == 0 && y > 0 && component == 0 && line == 0)
                                            {
                                                prediction = (ushort)array[currentRowOffsets[component] + column];
                                            }
                                            else
                                            {
                                                prediction = (ushort)array[previousRowOffsets[component] + column];
                                            }
                                            break;
                                        case PZB.MZB.D:
                                            prediction = (ushort)array[previousRowOffsets[component] - 1];
                                            break;
                                        case PZB.MZB.E:
                                            prediction = (ushort)array[currentRowOffsets[component] + column - 1] + (ushort)array[previousRowOffsets[component]] - (ushort)array[previousRowOffsets[component] + column - 1];
                                            break;
                                        case PZB.MZB.F:
                                            prediction = (ushort)array[currentRowOffsets[component] + column - 1] + ((ushort)array[previousRowOffsets[component]] - (ushort)array[previousRowOffsets[component] + column - 1] >> 1);
                                            break;
                                        case PZB.MZB.G:
                                            prediction = (ushort)array[previousRowOffsets[component]] + ((ushort)array[currentRowOffsets[component] + column - 1] - (ushort)array[previousRowOffsets[component] + column - 1] >> 1);
                                            break;
                                        case PZB.MZB.H:
                                            prediction = (ushort)array[currentRowOffsets[component] + column - 1] + (ushort)array[previousRowOffsets[component]] >> 1;
                                            break;
                                    }
                                    // The difference is scaled by the point transform before it is
                                    // added, and the sum is truncated to 16 bits. Example:
                                    // prediction 1000, difference -3, pointTransform 1 gives 994.
                                    array[currentRowOffsets[component] + column] = (short)(prediction + (difference << pointTransform));
                                    if (subsampled)
                                    {
                                        lastValues[component] = array[currentRowOffsets[component] + column];
                                    }
                                }
                                else
                                {
                                    sbyte[] samples = (sbyte[])target.H;
                                    switch (mode)
                                    {
                                        case PZB.MZB.A:
                                            prediction = 0;
                                            break;
                                        case PZB.MZB.B:
                                            // 8-bit samples are stored as sbyte, and the byte
                                            // casts read them back as 0..255.
                                            prediction = (byte)samples[currentRowOffsets[component] + column - 1];
                                            break;
                                        case PZB.MZB.C:
                                            prediction = (byte)samples[previousRowOffsets[component] + column];
                                            break;
                                        case PZB.MZB.D:
                                            prediction = samples[previousRowOffsets[component] - 1];
                                            break;
                                        case PZB.MZB.E:
                                            prediction = samples[currentRowOffsets[component] + column - 1] + samples[previousRowOffsets[component]] - samples[previousRowOffsets[component] + column - 1];
                                            break;
                                        case PZB.MZB.F:
                                            prediction = (byte)samples[currentRowOffsets[component] + column - 1] + ((byte)samples[previousRowOffsets[component] + column] - (byte)samples[previousRowOffsets[component] + column - 1] >> 1);
                                            break;
                                        case PZB.MZB.G:
                                            prediction = (byte)samples[previousRowOffsets[component]] + ((byte)samples[currentRowOffsets[component] + column - 1] - (byte)samples[previousRowOffsets[component] + column - 1] >> 1);
                                            break;
                                        case PZB.MZB.H:
                                            prediction = (byte)samples[currentRowOffsets[component] + column - 1] + (byte)samples[previousRowOffsets[component]] >> 1;
                                            break;
                                    }
                                    // The sbyte cast keeps the low 8 bits, so the stored value
                                    // wraps modulo 256.
                                    samples[currentRowOffsets[component] + column] = (sbyte)(prediction + (difference << pointTransform));
                                }
                                column++;
                            }
                            // Components with B > 1 keep several lines per MCU, so their ring
                            // rotates after every decoded line; components with B == 1 rotate once
                            // per MCU row, after the column loop.
                            if (components[component].B > 1)
                            {
                                currentLines[component] = (currentLines[component] + 1) % lineCounts[component];
                                previousLines[component] = (previousLines[component] + 1) % lineCounts[component];
                                hasPreviousRow[component] = true;
                            }
                            line++;
                        }
                        // This component's samples for the next MCU start scanComponent.E columns
                        // further on.
                        columnOffsets[component] += scanComponent.E;
                    }
                    x += state.A.J;
                }
                for (int component = 0; component < componentCount; component++)
                {
                    if (components[component].B == 1)
                    {
                        currentLines[component] = (currentLines[component] + 1) % lineCounts[component];
                        previousLines[component] = (previousLines[component] + 1) % lineCounts[component];
                        hasPreviousRow[component] = true;
                    }
                }
                // A full MCU row of all components is now decoded, and SC copies its K rows to the
                // dib before the ring lines are overwritten.
                PZB.SC(dib, state, components, y);
                y += state.A.K;
            }
        }

        /// <summary>
        /// Decodes a sequential DCT scan. For each MCU, every block of every scan component is
        /// Huffman-decoded and dequantized by ED into coefficients, and target.J then turns it into
        /// samples in the component plane. After each MCU row the planes go to RC, or to WD when
        /// state.O is set. Decoding also stops once reader.D drops below zero.
        /// </summary>
        private static void BD(SK dib, FH stream, PZB.HZB state, PZB.IZB[] components)
        {
            int componentCount = state.E.G;
            int restartCounter = 0;
            int[] columnOffsets = new int[componentCount];
            int[] coefficients = new int[64];
            PZB.JZB reader = new PZB.JZB(stream);
            int y = 0;
            while (y < dib.Height && reader.D >= 0)
            {
                for (int component = 0; component < componentCount; component++)
                {
                    columnOffsets[component] = 0;
                }
                int x = 0;
                while (x < dib.Width && reader.D >= 0)
                {
                    if (state.D != null && state.D.DB != 0)
                    {
                        // Same restart rule as in AD: after DB MCUs, a restart code found by HD
                        // resets the reader and each component's DC predictor.
                        if (restartCounter == state.D.DB && HD(stream))
                        {
                            restartCounter = 0;
                            reader.E();
                            for (int component = 0; component < componentCount; component++)
                            {
                                state.E.H[component].H = 0;
                            }
                        }
                        restartCounter++;
                    }
                    for (int component = 0; component < componentCount; component++)
                    {
                        PZB.IZB target = components[component];
                        PZB.OYB.NYB scanComponent = state.E.H[component];
                        PZB.KYB.JYB dcTable = state.C.Q[scanComponent.I];
                        PZB.KYB.JYB acTable = state.C.R[scanComponent.J];
                        int[] quantization = state.B.V[(int)scanComponent.D].B;
                        int blockRow = 0;
                        int rowOffset = 0;
                        while (blockRow < scanComponent.F)
                        {
                            int blockColumn = 0;
                            int columnOffset = 0;
                            while (blockColumn < scanComponent.E)
                            {
                                // A truncated stream raises EndOfStreamException inside ED. It is
                                // caught, so the block still goes to target.J with whatever ED had
                                // already stored in coefficients.
                                try
                                {
                                    PZB.ED(stream, reader, coefficients, ref scanComponent.H, dcTable, acTable, quantization);
                                }
                                catch (System.IO.EndOfStreamException)
                                {
                                }
                                // Block placement: columnOffsets moves by target.E per MCU,
                                // columnOffset by target.C per block across, and rowOffset by
                                // target.D per block down; target.F is the plane's line pitch.
                                target.J(coefficients, target.H, columnOffsets[component] + rowOffset + columnOffset, target.F);
                                blockColumn++;
                                columnOffset += target.C;
                            }
                            blockRow++;
                            rowOffset += target.D;
                        }
                        columnOffsets[component] += target.E;
                    }
                    // state.E.AB and state.E.BB are the MCU width and height in pixels, used to
                    // step x and y.
                    x += state.E.AB;
                }
                if (!state.O)
                {
                    RC(dib, state, components, y);
                }
                else
                {
                    WD(state, components, y);
                }
                y += state.E.BB;
            }
        }

        /// <summary>
        /// Runs one progressive scan over the image. Each block's stored coefficients are copied
        /// out of state.P, refined by FD and copied back, so each scan builds on the earlier ones.
        /// Nothing reaches the dib here; DD dequantizes and outputs once all scans are done.
        /// endOfBandRun carries an end-of-band run across blocks and MCUs and is cleared at
        /// restarts.
        /// </summary>
        private static void CD(SK dib, FH stream, PZB.HZB state)
        {
            int componentCount = state.E.G;
            int restartCounter = 0;
            int endOfBandRun = 0;
            int[] coefficients = new int[64];
            PZB.JZB reader = new PZB.JZB(stream);
            int y = 0;
            while (y < dib.Height)
            {
                for (int x = 0; x < dib.Width; x += state.E.AB)
                {
                    if (state.D != null && state.D.DB != 0)
                    {
                        if (restartCounter == state.D.DB && HD(stream))
                        {
                            restartCounter = 0;
                            reader.E();
                            for (int component = 0; component < componentCount; component++)
                            {
                                state.E.H[component].H = 0;
                            }
                            endOfBandRun = 0;
                        }
                        restartCounter++;
                    }
                    for (int component = 0; component < componentCount; component++)
                    {
                        PZB.OYB.NYB scanComponent = state.E.H[component];
                        int index = (int)scanComponent.C;
                        PZB.KYB.JYB dcTable = state.C.Q[scanComponent.I];
                        PZB.KYB.JYB acTable = state.C.R[scanComponent.J];
                        for (int blockRow = 0; blockRow < scanComponent.F; blockRow++)
                        {
                            for (int blockColumn = 0; blockColumn < scanComponent.E; blockColumn++)
                            {
                                // The block row index is the MCU row times blocks per MCU
                                // vertically, plus blockRow. Example: BB = 16, F = 2, y = 32,
                                // blockRow 1 gives 32 / 16 * 2 + 1 = 5; the column index is built
                                // the same way from x, AB and E.
                                Array.Copy(state.P.A[index], state.P.D(index, y / state.E.BB * scanComponent.F + blockRow, x / state.E.AB * scanComponent.E + blockColumn), coefficients, 0, 64);
                                PZB.FD(stream, reader, coefficients, ref scanComponent.H, dcTable, acTable, state.E, ref endOfBandRun);
                                Array.Copy(coefficients, 0, state.P.A[index], state.P.D(index, y / state.E.BB * scanComponent.F + blockRow, x / state.E.AB * scanComponent.E + blockColumn), 64);
                            }
                        }
                    }
                }
                y += state.E.BB;
            }
        }

        /// <summary>
        /// Final stage after the progressive scans. For each MCU it dequantizes each component's
        /// stored 64-coefficient blocks and converts them into the plane with target.J, then RC
        /// writes that MCU row. The MCU is J * 8 by K * 8 pixels, and each component has A by B
        /// blocks in it.
        /// </summary>
        private static void DD(SK dib, PZB.HZB state, PZB.IZB[] components)
        {
            int componentCount = state.A.G;
            int mcuHeight = state.A.K * 8;
            int mcuWidth = state.A.J * 8;
            int[] columnOffsets = new int[componentCount];
            int[] coefficients = new int[64];
            int y = 0;
            while (y < dib.Height)
            {
                for (int component = 0; component < componentCount; component++)
                {
                    columnOffsets[component] = 0;
                }
                for (int x = 0; x < dib.Width; x += mcuWidth)
                {
                    for (int component = 0; component < componentCount; component++)
                    {
                        PZB.IZB target = components[component];
                        int[] quantization = state.B.V[(int)state.A.H[component].C].B;
                        int blockRow = 0;
                        int rowOffset = 0;
                        while (blockRow < target.B)
                        {
                            int blockColumn = 0;
                            int columnOffset = 0;
                            while (blockColumn < target.A)
                            {
                                Array.Copy(state.P.A[component], state.P.D(component, y / mcuHeight * target.B + blockRow, x / mcuWidth * target.A + blockColumn), coefficients, 0, 64);
                                // quantization is indexed in table order, while coefficients are
                                // addressed through PZB.D, the same positions ED and FD use. The
                                // blocks in state.P stay unquantized because only the copy is
                                // scaled.
                                for (int index = 0; index < 64; index++)
                                {
                                    coefficients[PZB.D[index]] *= quantization[index];
                                }
                                target.J(coefficients, target.H, columnOffsets[component] + rowOffset + columnOffset, target.F);
                                blockColumn++;
                                columnOffset += target.C;
                            }
                            blockRow++;
                            rowOffset += target.D;
                        }
                        columnOffsets[component] += target.E;
                    }
                }
                PZB.RC(dib, state, components, y);
                y += mcuHeight;
            }
        }

        /// <summary>
        /// Decodes one sequential block. First a DC difference is added to the running predictor,
        /// the ref argument that restarts set to 0. Then run/size coded AC values are read until an
        /// end-of-block symbol or position 63. Values are dequantized as they are stored, and
        /// positions not coded keep the value written by the BN.O call on entries 1 to 63.
        /// </summary>
        private static void ED(FH stream, PZB.JZB reader, int[] coefficients, ref int predictor, PZB.KYB.JYB dcTable, PZB.KYB.JYB acTable, int[] quantization)
        {
            uint lookup = reader.F(PZB.A);
            int length = dcTable.F[lookup];
            if (length == 255)
            {
                length = 12;
                while (length < 16 && (long)reader.F(length) > dcTable.E[length - 1])
                {
                    length++;
                }
            }
            uint code = reader.I(length);
            int index = (int)((long)code - dcTable.D[length - 1]);
            int category;
            if (dcTable.C[length - 1] != null && index < dcTable.B[length - 1])
            {
                category = dcTable.C[length - 1][index];
            }
            else
            {
                category = 0;
            }
            // Only the low four bits of the DC symbol are used as the category.
            category &= 15;
            int value;
            if (category != 0)
            {
                value = (int)reader.I(category);
                if (value >> category - 1 == 0)
                {
                    value = (value + 1 | -1 << category);
                }
            }
            else
            {
                value = 0;
            }
            predictor += value;
            // Example: predictor 10, DC difference -2, quantization[0] 16 gives predictor 8 and
            // coefficients[0] 128.
            coefficients[0] = predictor * quantization[0];
            BN.O(coefficients, 1, 63, 0);
            int position = 0;
            int coefficient = 1;
            while (coefficient < 64)
            {
                lookup = reader.F(PZB.A);
                length = acTable.F[lookup];
                if (length == 255)
                {
                    length = 12;
                    while (length < 16 && (long)reader.F(length) > acTable.E[length - 1])
                    {
                        length++;
                    }
                }
                code = reader.I(length);
                index = (int)((long)code - acTable.D[length - 1]);
                if (acTable.C[length - 1] != null && index < acTable.B[length - 1])
                {
                    category = acTable.C[length - 1][index];
                }
                else
                {
                    category = 0;
                }
                // Symbol 0 ends the block, and all later coefficients keep the value set by BN.O.
                if (category == 0)
                {
                    break;
                }
                // The high nibble is the number of zero coefficients to skip and the low nibble
                // the bit size of the next value. Example: run 3, size 2 skips three positions and
                // reads two bits; run 15, size 0 gives value 0 and moves 16 positions.
                int run = category >> 4;
                category &= 15;
                if (category != 0)
                {
                    value = (int)reader.I(category);
                    if (value >> category - 1 == 0)
                    {
                        value = (value + 1 | -1 << category);
                    }
                }
                else
                {
                    value = 0;
                }
                // position and coefficient move together, and at the store both equal the index of
                // the new value. The bound check stops a run that overshoots 63 from writing.
                position += run + 1;
                coefficient += run;
                if (coefficient < 64)
                {
                    if (value != 0)
                    {
                        coefficients[PZB.D[position]] = value * quantization[position];
                    }
                }
                coefficient++;
            }
        }

        /// <summary>
        /// Applies one progressive scan to a block in place. With scan.KD == 0 it is a first pass:
        /// it clears the block when the band starts at 0, adds the DC difference to the ref
        /// predictor, and decodes AC values for positions scan.X to scan.Y, each shifted left by
        /// scan.LD. Otherwise it refines: DC gets one more bit, and AC positions get correction
        /// bits or new values. endOfBandRun counts further blocks with nothing left in this band.
        /// </summary>
        private static void FD(FH stream, PZB.JZB reader, int[] coefficients, ref int predictor, PZB.KYB.JYB dcTable, PZB.KYB.JYB acTable, PZB.OYB scan, ref int endOfBandRun)
        {
            int value;
            int position;
            int spectral;
            int run = 0;
            if (scan.KD == 0)
            {
                if (scan.X == 0)
                {
                    BN.O(coefficients, 0, 64, 0);
                }
                position = 0;
                if (scan.X == 0)
                {
                    // DC is stored unquantized here, and DD multiplies it by the quantization
                    // later.
                    value = GD(reader, ref run, ref endOfBandRun, dcTable, (int)scan.X);
                    value <<= (int)scan.LD;
                    predictor += value;
                    coefficients[0] = predictor;
                }
                if (scan.X > 1)
                {
                    spectral = (int)scan.X;
                }
                else
                {
                    spectral = 1;
                }
                position += spectral;
                // An active end-of-band run means this block has no AC data in the band: one block
                // of the run is used up and nothing is read.
                if (endOfBandRun > 0)
                {
                    endOfBandRun--;
                    return;
                }
                // The AC loop also runs when scan.X == 0 and scan.Y > 0, starting at position 1.
                while (spectral < 64 && spectral <= (int)scan.Y)
                {
                    value = GD(reader, ref run, ref endOfBandRun, acTable, (int)scan.X);
                    value <<= (int)scan.LD;
                    // GD has just started an end-of-band run that includes this block.
                    if (endOfBandRun > 0)
                    {
                        endOfBandRun--;
                        return;
                    }
                    position += run;
                    spectral += run;
                    if (spectral <= (int)scan.Y && spectral < 64)
                    {
                        coefficients[PZB.D[position]] = value;
                    }
                    spectral++;
                    position++;
                }
            }
            else
            {
                position = 0;
                if (scan.X == 0)
                {
                    // DC refinement: a single bit, shifted into place at bit scan.LD, is added to
                    // the existing value.
                    value = (int)reader.I(1);
                    value <<= (int)scan.LD;
                    coefficients[0] += value;
                    return;
                }
                spectral = (int)scan.X;
                position += spectral;
                int pending = 0;
                // The first symbol is read only when no end-of-band run is active. pending holds
                // its shifted value until run reaches 0 at a zero coefficient.
                if (endOfBandRun == 0)
                {
                    value = GD(reader, ref run, ref endOfBandRun, acTable, (int)scan.X);
                    value <<= (int)scan.LD;
                    pending = value;
                }
                while (spectral < 64 && spectral <= (int)scan.Y)
                {
                    if (endOfBandRun == 0)
                    {
                        // Already non-zero coefficients take a correction bit that moves them away
                        // from zero: it is added for positive values and subtracted for negative
                        // ones. Example: LD = 1, coefficient -4, bit 1 gives -6.
                        if (coefficients[PZB.D[position]] != 0)
                        {
                            value = (int)reader.I(1);
                            value <<= (int)scan.LD;
                            if (coefficients[PZB.D[position]] > 0)
                            {
                                coefficients[PZB.D[position]] += value;
                            }
                            else
                            {
                                coefficients[PZB.D[position]] -= value;
                            }
                        }
                        else if (run == 0)
                        {
                            // run counts the zero positions still to skip. At 0, this position
                            // gets pending, and the next symbol is decoded unless this was the
                            // band's last position.
                            if (coefficients[PZB.D[position]] == 0)
                            {
                                coefficients[PZB.D[position]] = pending;
                            }
                            if (spectral == (int)scan.Y)
                            {
                                break;
                            }
                            value = GD(reader, ref run, ref endOfBandRun, acTable, (int)scan.X);
                            value <<= (int)scan.LD;
                            pending = value;
                        }
                        else
                        {
                            run--;
                        }
                    }
                    else if (coefficients[PZB.D[position]] != 0)
                    {
                        // Inside an end-of-band run only non-zero coefficients are refined, and
                        // zero ones stay zero.
                        value = (int)reader.I(1);
                        value <<= (int)scan.LD;
                        if (coefficients[PZB.D[position]] > 0)
                        {
                            coefficients[PZB.D[position]] += value;
                        }
                        else
                        {
                            coefficients[PZB.D[position]] -= value;
                        }
                    }
                    spectral++;
                    position++;
                }
                // If an end-of-band run is active, it is decremented once for this block.
                if (endOfBandRun > 0)
                {
                    endOfBandRun--;
                }
            }
        }

        /// <summary>
        /// Decodes one Huffman symbol and its extra bits for the progressive path, using the same
        /// lookup as AD and ED. It sets run to the symbol's high nibble and returns the
        /// sign-extended value of low-nibble size. In an AC band (spectralStart &gt; 0) a size-0
        /// symbol is either run 15, returned as 0 with run left at 15, or an end-of-band run of (1
        /// &lt;&lt; run) plus run further bits, after which run is set to 0.
        /// </summary>
        private static int GD(PZB.JZB reader, ref int run, ref int endOfBandRun, PZB.KYB.JYB table, int spectralStart)
        {
            int result;
            uint lookup = reader.F(PZB.A);
            int length = table.F[lookup];
            if (length == 255)
            {
                length = 12;
                while (length < 16 && (long)reader.F(length) > table.E[length - 1])
                {
                    length++;
                }
            }
            uint code = reader.I(length);
            int index = (int)((long)code - table.D[length - 1]);
            int category;
            if (table.C[length - 1] != null && index < table.B[length - 1])
            {
                category = table.C[length - 1][index];
            }
            else
            {
                category = 0;
            }
            run = category >> 4;
            category &= 15;
            if (category != 0)
            {
                result = (int)reader.I(category);
                if (result >> category - 1 == 0)
                {
                    result = (result + 1 | -1 << category);
                }
            }
            else if (spectralStart > 0)
            {
                if (run == 15)
                {
                    result = 0;
                }
                else
                {
                    endOfBandRun = 0;
                    if (run > 0)
                    {
                        // Example: run 2 with bits 01 gives 1 | 4 = 5 blocks. The OR acts as an
                        // add because the read value is always below 1 << run.
                        endOfBandRun = (int)reader.I(run);
                    }
                    else
                    {
                        endOfBandRun = 0;
                    }
                    endOfBandRun |= 1 << run;
                    result = 0;
                    run = 0;
                }
            }
            else
            {
                // In the DC band (spectralStart 0), size 0 means a difference of 0.
                result = 0;
            }
            return result;
        }

        /// <summary>
        /// Scans forward from the current stream position, checking each adjacent byte pair for a
        /// two-byte value from 65488 to 65495. It stops once the position passes start + 50. On
        /// success the stream is left just after that pair; otherwise stream.SB(start, EZ.A)
        /// returns it to where it started, so the bit reader continues on the same bytes.
        /// </summary>
        private static bool HD(FH stream)
        {
            bool result = false;
            long start = stream.PB;
            byte current = stream.UB();
            while (!result && stream.PB < start + 50L)
            {
                byte previous = current;
                current = stream.UB();
                AYB marker = (AYB)((ushort)(previous << 8 | current));
                if ((ushort)marker >= 65488 && (ushort)marker <= 65495)
                {
                    result = true;
                }
            }
            if (!result)
            {
                stream.SB(start, EZ.A);
            }
            return result;
        }

        /// <summary>
        /// Wraps a bare DIB in a new ImGearRasterPage through its YB member and forwards to JD,
        /// which creates and disposes the encoder.
        /// </summary>
        public static void ID(ImGearDIB dib, FH stream, ImGearSaveOptions options, PZB.BYB parameters)
        {
            ImGearRasterPage imGearRasterPage = new ImGearRasterPage();
            imGearRasterPage.YB = dib;
            PZB.JD(imGearRasterPage, stream, options, parameters);
        }

        /// <summary>
        /// Creates an FX encoder with KD (third argument true), and the using block disposes it
        /// when the inner JD returns or throws.
        /// </summary>
        public static void JD(ImGearRasterPage page, FH stream, ImGearSaveOptions options, PZB.BYB parameters)
        {
            using (FX encoder = PZB.KD(page, parameters, true, options))
            {
                PZB.JD(page, stream, options, parameters, encoder);
            }
        }

        /// <summary>
        /// Writes the page to stream in a fixed order. HB, IB, GB and MB build the HZB state before
        /// anything is written; MD is called before the header call LD, and OD runs last, just
        /// before ND. When PZB.C is set, OD first runs once with the K counters of tables 0 and 1
        /// in both Q and R zeroed, and those tables are then rebuilt with T and U before headers
        /// are written.
        /// </summary>
        public static void JD(ImGearRasterPage page, FH stream, ImGearSaveOptions options, PZB.BYB parameters, FX encoder)
        {
            ImGearDIB dib = page.DIB;
            if (encoder == null)
            {
                // A null encoder is reported as an internal error through
                // ImGearException.ThrowError before any state is built.
                ImGearException.ThrowError(ImGearErrorCodes.ERROR_INTERNAL, KBC.B(95), 46, 0);
            }
            stream.FC = XY.B;
            PZB.HZB hzb = new PZB.HZB();
            ImGearRasterPage thumbnail = null;
            ImGearCompressions thumbnailCompression = ImGearCompressions.NONE;
            // Thumbnail settings apply only when options are given. KY.MP derives the thumbnail
            // page from options.Thumbnail, and a compressed thumbnail is tagged JPEG_2000,
            // otherwise NONE.
            if (options != null)
            {
                thumbnail = KY.MP(page, options.Thumbnail);
                if (!options.Thumbnail.Compressed)
                {
                    thumbnailCompression = ImGearCompressions.NONE;
                }
                else
                {
                    thumbnailCompression = ImGearCompressions.JPEG_2000;
                }
            }
            hzb.HB(page, thumbnail, thumbnailCompression, parameters);
            hzb.IB(page, thumbnail, thumbnailCompression, parameters);
            hzb.GB(page, encoder, parameters);
            hzb.MB(page.Metadata);
            PZB.MD(stream);
            // PZB.C is static, so every call shares it. It is set only for modes CYB.A or CYB.C
            // with precision above 8 bits. Example: 12-bit data in mode A sets it; 8-bit data
            // never does.
            bool optimizable = hzb.N == PZB.CYB.A || hzb.N == PZB.CYB.C;
            if (optimizable && (int)hzb.A.D > 8)
            {
                PZB.C = true;
            }
            else
            {
                PZB.C = false;
            }
            if (PZB.C)
            {
                // Indices 0 to 256 of the K counters of DC (Q) and AC (R) tables 0 and 1 are
                // cleared before the first OD, which runs with the flag set.
                for (int table = 0; table < 2; table++)
                {
                    for (int symbol = 0; symbol < 257; symbol++)
                    {
                        hzb.C.R[table].K[symbol] = 0u;
                        hzb.C.Q[table].K[symbol] = 0u;
                    }
                }
                PZB.OD(hzb, stream, dib);
                for (int table = 0; table < 2; table++)
                {
                    hzb.C.R[table].T();
                    hzb.C.R[table].U();
                    hzb.C.Q[table].T();
                    hzb.C.Q[table].U();
                }
                // Only table 1 is checked. If its AC counters sum to fewer than the number of scan
                // components, both its DC and AC entries are set to null, and LD and the final OD
                // see null there.
                for (int table = 1; table < 2; table++)
                {
                    uint total = 0u;
                    for (int symbol = 0; symbol < 257; symbol++)
                    {
                        total += hzb.C.R[table].K[symbol];
                    }
                    if (total < hzb.E.H.Length)
                    {
                        hzb.C.R[table] = null;
                        hzb.C.Q[table] = null;
                    }
                }
            }
            PZB.LD(hzb, stream, page.Metadata);
            // The flag is cleared before the final OD, so that pass runs with it off, unlike the
            // first.
            PZB.C = false;
            PZB.OD(hzb, stream, dib);
            PZB.ND(stream);
        }
    }
}
