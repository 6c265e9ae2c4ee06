/*
 * Decodes raw camera sensor data from an FH stream into the rasters of an ImGearRasterPage.
 * Constructing WOB runs SelectLoader, which switches on Info.TE.C and, for some model IDs, on
 * flags of the info object, then binds one of the public decoding methods to the delegate D;
 * invoking D fills the page. Each decoding method either unpacks samples inline or builds a nested
 * loader class that carries the same stream, DIB and info, and writes rows through GetRaster. The
 * nested QNB, RNB and SNB types supply Huffman trees and bit reading, WNB routes some formats
 * through the TIFF filter, and TOB holds shared code tables.
 */
namespace A
{
    /// <summary>
    /// Serves one decode of one page. The fields are set once in the constructor. Every decoding
    /// method takes no arguments and reads these fields through the private properties, which is
    /// how all of them fit the single NOB signature that D holds.
    /// </summary>
    internal class WOB
    {
        /// <summary>
        /// The same instance is handed to every nested loader. SelectLoader may set its FC for one
        /// model ID during construction, so that setting is already in place before D runs.
        /// </summary>
        private FH stream;
        private ImageGear.Core.ImGearRasterPage page;
        private CameraRawCodec.VMB rawInfo;
        public delegate void NOB();
        /// <summary>
        /// SelectLoader assigns this. A model ID that falls to the default case leaves it null, and
        /// invoking it then throws NullReferenceException.
        /// </summary>
        public WOB.NOB D;

        /// <summary>
        /// Stores the three inputs before calling SelectLoader, because the selection reads Info
        /// and, for one model ID, writes stream.FC. D is therefore chosen by the time the
        /// constructor returns.
        /// </summary>
        public WOB(FH stream, CameraRawCodec.VMB info, ImageGear.Core.ImGearRasterPage page)
        {
            this.stream = stream;
            this.rawInfo = info;
            this.page = page;
            this.SelectLoader();
        }

        private CameraRawCodec.CameraModelIDs ModelId
        {
            get
            {
                return rawInfo.TE.C;
            }
        }

        private CameraRawCodec.VMB Info
        {
            get
            {
                return rawInfo;
            }
        }

        /// <summary>
        /// Recasts page.DIB to SK on every access. The decoding methods then cast that to ImGearDIB
        /// to call GetRaster, so the page must carry a DIB of type SK.
        /// </summary>
        private SK Dib
        {
            get
            {
                return (SK)this.page.DIB;
            }
        }

        private ImageGear.Core.ImGearRasterPage Page
        {
            get
            {
                return page;
            }
        }

        private FH Stream
        {
            get
            {
                return this.stream;
            }
        }

        /// <summary>
        /// Decodes through HuffmanLoader with a table built inline here instead of one from TOB.A.
        /// SelectLoader binds this method for a single model ID, and HuffmanLoader's constructor
        /// checks for that same ID to choose the Predicted sample mapper.
        /// </summary>
        public void J()
        {
            // QNB reads bytes 0 to 15 of a table as counts of codes per bit length and the bytes
            // from index 16 onward as the symbols, so this literal must follow that split.
            byte[] table = new byte[]{0,2,3,1,1,1,1,1,1,2,0,0,0,0,0,0,3,4,2,5,1,6,0,7,8,9,10,11,12};
            WOB.HuffmanLoader loader = new WOB.HuffmanLoader(Stream, Dib, Info, table);
            loader.Load();
        }

        /// <summary>
        /// EncryptedLoader's constructor already reads key material from the stream, so creating it
        /// is part of the decode, not just setup. Load takes the page rather than Dib because it
        /// fetches the DIB itself.
        /// </summary>
        public void K()
        {
            WOB.EncryptedLoader loader = new WOB.EncryptedLoader(Stream, Info);
            loader.Load(Page);
        }

        /// <summary>
        /// Decodes the embedded image via LoadEmbeddedPage and spreads it across Dib. Each embedded
        /// row lands on every rowStep-th Dib row, and the rows in between are not written here.
        /// When Info.JE is 12 or less, samples pass through the BG curve of the info cast to MQB;
        /// otherwise they are copied unchanged.
        /// </summary>
        public void L()
        {
            ImageGear.Core.ImGearRasterPage embedded = LoadEmbeddedPage();
            // Samples are masked with 4095 before indexing, so the curve must hold at least 4096
            // entries. With more than 12 bits per sample no curve is used, and the null test in
            // the inner loop copies samples as they are.
            short[] curve = Info.JE <= 12 ? ((RawCanon.MQB)Info).BG : null;
            // Integer division gives the scale between Dib and the embedded image; for example,
            // Info.FE 2000 over an embedded height of 1000 yields rowStep 2. An embedded height
            // above Info.FE yields 0, and the row-loop bound then divides by zero and throws.
            int rowStep = Info.FE / ((ImageGear.Core.ImGearPage)embedded).DIB.Height;
            int colStep = Info.GE / ((ImageGear.Core.ImGearPage)embedded).DIB.Width;
            // Runs Info.FE / rowStep times, which equals the embedded height when that height
            // divides Info.FE evenly. The target row is row * rowStep.
            for (int row = 0; row < Info.FE / rowStep; row++)
            {
                ImageGear.Core.ImGearArrayRef target = ((ImageGear.Core.ImGearDIB)Dib).GetRaster(row * rowStep);
                short[] targetData = (short[])target.Content;
                ImageGear.Core.ImGearArrayRef source = ((ImageGear.Core.ImGearPage)embedded).DIB.GetRaster(row);
                short[] sourceData = (short[])source.Content;
                int left = target.Offset;
                int sourceLeft = source.Offset;
                // right starts n = Info.GE / colStep samples after left, and sourceRight starts n
                // after sourceLeft. The two writes per step therefore copy, in order, the first 2n
                // embedded samples of the row into the first 2n target samples. With Info.GE 4000
                // and an embedded width of 2000, colStep is 2, n is 2000 and 4000 samples are
                // copied.
                int right = target.Offset + Info.GE / colStep;
                int sourceRight = source.Offset + Info.GE / colStep;
                for (int col = 0; col < Info.GE / colStep; col++)
                {
                    // The cast to int followed by & 4095 keeps the curve index in 0..4095 even for
                    // negative shorts; for example, -1 becomes 4095.
                    targetData[left++] = curve == null ? sourceData[sourceLeft++] : curve[(int)sourceData[sourceLeft++] & 4095];
                    targetData[right++] = curve == null ? sourceData[sourceRight++] : curve[(int)sourceData[sourceRight++] & 4095];
                }
            }
        }

        /// <summary>
        /// Reassembles Dib from an embedded image stored slice by slice. There are OG.A slices of
        /// width OG.B, followed by one last slice of width OG.C. Each slice holds all Info.FE rows
        /// of its column band before the next slice begins.
        /// </summary>
        public void M()
        {
            ImageGear.Core.ImGearRasterPage embedded = LoadEmbeddedPage();
            // Only raster 0 is fetched. The copy below indexes its Content far past the first row,
            // so this relies on that array holding the whole embedded image.
            ImageGear.Core.ImGearArrayRef sourceRef = ((ImageGear.Core.ImGearPage)embedded).DIB.GetRaster(0);
            short[] source = (short[])sourceRef.Content;
            RawCanon.LQB slices = ((RawCanon.MQB)Info).OG;
            // Without slice information the layout is unknown, so the method stops with
            // ERR_UNSUPPORTED through ImGearException.ThrowError.
            if (slices == null)
            {
                ImageGear.Core.ImGearException.ThrowError(ImageGear.Core.ImGearErrorCodes.ERR_UNSUPPORTED, XRB.B(2093));
            }

            int sourcePos = 0;
            int column = 0;
            // sliceCount is OG.A + 1 because the last, differently sized slice is not counted in
            // OG.A.
            for (int sliceCount = slices.A + 1, slice = 0; slice < sliceCount; slice++)
            {
                // Example with OG.A 2, OG.B 1728 and OG.C 1904: the slices cover target columns
                // 0–1727, 1728–3455 and 3456–5359.
                int width = slice < slices.A ? slices.B : slices.C;
                int pos = sourcePos;
                for (int row = 0; row < Info.FE; row++)
                {
                    ImageGear.Core.ImGearArrayRef target = ((ImageGear.Core.ImGearDIB)Dib).GetRaster(row);
                    short[] targetData = (short[])target.Content;
                    int targetPos = target.Offset + column;
                    // pos walks the source sequentially, width samples per row. After the row loop
                    // it equals sourcePos + width * Info.FE, which is exactly where the next slice
                    // begins.
                    System.Array.Copy(source, pos, targetData, targetPos, width);
                    pos += width;
                }

                // In the example above, the second slice starts at source index 1728 * Info.FE.
                sourcePos += width * Info.FE;
                column += width;
            }
        }

        /// <summary>
        /// Handles a sliced embedded image whose samples are grouped in blocks of SG lines, then
        /// converts each three-sample pixel to RGB in place. Phase one copies slices into Dib.
        /// Phase two sign-extends and interpolates the two chroma samples. Phase three applies one
        /// of two colour formulas, chosen by comparing TG with a constant, then scales by PG and
        /// clamps.
        /// </summary>
        public void N()
        {
            ImageGear.Core.ImGearRasterPage embedded = LoadEmbeddedPage();
            RawCanon.MQB canon = (RawCanon.MQB)Info;
            RawCanon.LQB slices = canon.OG;
            if (slices == null)
            {
                ImageGear.Core.ImGearException.ThrowError(ImageGear.Core.ImGearErrorCodes.ERR_UNSUPPORTED, XRB.B(2093));
            }

            int column = 0;
            int sliceCount = slices.A + 1;
            int sourceColumn = 0;
            // The embedded DIB's P() value is the limit at which sourceColumn wraps back to 0 and
            // the read moves down SG source rows.
            int sourceRowLength = ((object)((ImageGear.Core.ImGearPage)embedded).DIB as SK).P();
            int sourceRow = 0;
            for (int slice = 0; slice < sliceCount; slice++)
            {
                int width = slice < slices.A ? slices.B : slices.C;
                // A slice width is turned into a pixel count by width * 2 / (RG * SG + 2). For
                // example, width 1728 with RG 2 and SG 2 gives 3456 / 6 = 576.
                int blockSize = canon.RG * canon.SG + 2;
                width = width * 2 / blockSize;
                // count is the number of samples copied per line, pixels times Dib's channel
                // count. It is also how far both the target and source columns advance.
                int count = width * ((ImageGear.Core.ImGearDIB)Dib).ChannelCount;
                // Each iteration moves a group of SG lines. The same sourceColumn range is copied
                // for every line in the group, from source rows sourceRow + line.
                for (int row = 0; row < Info.FE; row += canon.SG)
                {
                    for (int line = 0; line < canon.SG; line++)
                    {
                        ImageGear.Core.ImGearArrayRef source = ((ImageGear.Core.ImGearPage)embedded).DIB.GetRaster(sourceRow + line);
                        short[] sourceData = (short[])source.Content;
                        ImageGear.Core.ImGearArrayRef target = ((ImageGear.Core.ImGearDIB)Dib).GetRaster(row + line);
                        short[] targetData = (short[])target.Content;
                        int targetPos = target.Offset + column;
                        System.Array.Copy(sourceData, source.Offset + sourceColumn, targetData, targetPos, count);
                    }

                    sourceColumn += count;
                    // Equality is tested, so the source row length must be a whole multiple of the
                    // counts copied for the wrap to take place.
                    if (sourceColumn == sourceRowLength)
                    {
                        sourceColumn = 0;
                        sourceRow += canon.SG;
                    }
                }

                column += count;
            }

            int[] rgb = new int[3];
            int[] whiteBalance = canon.PG;
            // offset is used later only in the branch for TG at or above the constant. For
            // example, RG 2 and SG 1 give 4, which becomes 8 when TG equals the constant and (4 +
            // 1) << 2 = 20 otherwise.
            short offset = (short)(canon.RG + (canon.SG << 1));
            if (canon.TG == 2147484184u)
            {
                offset <<= 1;
            }
            else
            {
                offset = (short)((offset + 1) << 2);
            }

            for (int row = 0; row < ((ImageGear.Core.ImGearDIB)Dib).Height; row++)
            {
                ImageGear.Core.ImGearArrayRef target = ((ImageGear.Core.ImGearDIB)Dib).GetRaster(row);
                short[] data = (short[])target.Content;
                int pos = target.Offset;
                // Steps over pixel pairs. pos advances by 6, two pixels of three samples each, so
                // only even pixels carry their own chroma samples.
                for (int col = 0; col < ((ImageGear.Core.ImGearDIB)Dib).Width; col += 2)
                {
                    // Shifting the short left by 2 and arithmetically right by 2 sign-extends its
                    // low 14 bits. For example, 0x3FFF becomes (short)0xFFFC = -4, then -1.
                    data[pos + 1] = (short)((short)(data[pos + 1] << 2) >> 2);
                    data[pos + 2] = (short)((short)(data[pos + 2] << 2) >> 2);
                    pos += 6;
                }

                pos = target.Offset + 3;
                // Each chroma sample of an odd pixel becomes the mean of the even neighbours three
                // samples before and after. The loop stops before the last pixel because that
                // pixel has no right neighbour.
                for (int col = 1; col < ((ImageGear.Core.ImGearDIB)Dib).Width - 1; col += 2)
                {
                    data[pos + 1] = (short)(ushort)((data[pos - 3 + 1] + data[pos + 3 + 1]) / 2);
                    data[pos + 2] = (short)(ushort)((data[pos - 3 + 2] + data[pos + 3 + 2]) / 2);
                    pos += 6;
                }

                // With an even width W, the loop leaves pos on the last pixel, W - 1, which copies
                // chroma from its left neighbour. For W = 4 the loop runs once, for pixel 1, and
                // pos ends at offset 9, which is pixel 3.
                data[pos + 1] = (short)(ushort)data[pos - 3 + 1];
                data[pos + 2] = (short)(ushort)data[pos - 3 + 2];
                pos = target.Offset;
                for (int col = 0; col < ((ImageGear.Core.ImGearDIB)Dib).Width; col++)
                {
                    // For TG below the constant, the first formula uses the chroma samples as they
                    // are, with a 512 bias. Otherwise the chroma samples are first rescaled with
                    // offset and then combined with fixed-point weights over 2^14.
                    if (canon.TG < 2147484184u)
                    {
                        rgb[0] = data[pos] + data[pos + 2] - 512;
                        rgb[2] = data[pos] + data[pos + 1] - 512;
                        rgb[1] = ((data[pos] << 12) - data[pos + 1] * 778 - (data[pos + 2] << 11) >> 12) - 512;
                    }
                    else
                    {
                        // These writes change data before rgb is computed. rgb is filled
                        // completely before the channel loop overwrites the three samples, so no
                        // formula reads an already converted value.
                        data[pos + 1] = (short)((data[pos + 1] << 2) + offset);
                        data[pos + 2] = (short)((data[pos + 2] << 2) + offset);
                        rgb[0] = data[pos] + ((200 * data[pos + 1] + 22929 * data[pos + 2]) >> 14);
                        rgb[1] = data[pos] + ((-5640 * data[pos + 1] - 11751 * data[pos + 2]) >> 14);
                        rgb[2] = data[pos] + ((29040 * data[pos + 1] - 101 * data[pos + 2]) >> 14);
                    }

                    for (int channel = 0; channel < 3; channel++)
                    {
                        // Each channel is scaled by its PG entry in 10-bit fixed point and clamped
                        // to 0..65535. For example, rgb 1000 with a PG entry of 1024 stays 1000,
                        // and a negative result becomes 0.
                        data[pos + channel] = (short)((ushort)System.Math.Max(0, System.Math.Min((rgb[channel] * whiteBalance[channel]) >> 10, 65535)));
                    }

                    pos += 3;
                }
            }
        }

        /// <summary>
        /// Copies the embedded image one-to-one: Info.GE samples from each of the first Info.FE
        /// embedded rows go into the same Dib row, so the embedded page must be at least that
        /// large.
        /// </summary>
        public void O()
        {
            ImageGear.Core.ImGearRasterPage embedded = LoadEmbeddedPage();
            for (int row = 0; row < Info.FE; row++)
            {
                ImageGear.Core.ImGearArrayRef target = ((ImageGear.Core.ImGearDIB)Dib).GetRaster(row);
                short[] targetData = (short[])target.Content;
                ImageGear.Core.ImGearArrayRef source = ((ImageGear.Core.ImGearPage)embedded).DIB.GetRaster(row);
                short[] sourceData = (short[])source.Content;
                int targetPos = target.Offset;
                int sourcePos = source.Offset;
                for (int col = 0; col < Info.GE; col++)
                {
                    targetData[targetPos++] = sourceData[sourcePos++];
                }
            }
        }

        /// <summary>
        /// Rebuilds Dib from an embedded image that holds four quarter-size parts. Let H be the
        /// embedded height. Embedded row r fills the left half of Dib rows 2r and 2r + 1, from its
        /// first and second half. Embedded row r + H/2 fills the right halves of the same two rows.
        /// </summary>
        public void P()
        {
            ImageGear.Core.ImGearRasterPage embedded = LoadEmbeddedPage();
            // The Offset of raster 1 is used as the row stride, which holds when raster 0 starts
            // at offset 0 in a shared Content array. Writes at targetPos + targetStride then reach
            // row 2r + 1 through row 2r's array.
            int targetStride = ((ImageGear.Core.ImGearDIB)Dib).GetRaster(1).Offset;
            int sourceStride = ((ImageGear.Core.ImGearPage)embedded).DIB.GetRaster(1).Offset;
            for (int row = 0; row < Info.FE / 2; row++)
            {
                ImageGear.Core.ImGearArrayRef target = ((ImageGear.Core.ImGearDIB)Dib).GetRaster(row * 2);
                short[] targetData = (short[])target.Content;
                ImageGear.Core.ImGearArrayRef source = ((ImageGear.Core.ImGearPage)embedded).DIB.GetRaster(row);
                short[] sourceData = (short[])source.Content;
                int targetPos = target.Offset;
                int sourcePos = source.Offset;
                for (int col = 0; col < Info.GE / 2; col++)
                {
                    targetData[targetPos + col] = sourceData[sourcePos + col];
                    // sourceStride / 2 points to the second half of the embedded row. With both
                    // strides 8, embedded samples 4–7 go to Dib row 2r + 1, columns 0–3.
                    targetData[targetPos + col + targetStride] = sourceData[sourcePos + col + sourceStride / 2];
                }
            }

            for (int row = 0; row < Info.FE / 2; row++)
            {
                ImageGear.Core.ImGearArrayRef target = ((ImageGear.Core.ImGearDIB)Dib).GetRaster(row * 2);
                short[] targetData = (short[])target.Content;
                // The second pass reads the lower half of the embedded image, starting at its
                // middle row.
                ImageGear.Core.ImGearArrayRef source = ((ImageGear.Core.ImGearPage)embedded).DIB.GetRaster(row + ((ImageGear.Core.ImGearPage)embedded).DIB.Height / 2);
                short[] sourceData = (short[])source.Content;
                int targetPos = target.Offset;
                int sourcePos = source.Offset;
                for (int col = 0; col < Info.GE / 2; col++)
                {
                    // targetStride / 2 shifts these writes into the right half of the Dib row and
                    // of the row below.
                    targetData[targetPos + col + targetStride / 2] = sourceData[sourcePos + col];
                    targetData[targetPos + col + targetStride + targetStride / 2] = sourceData[sourcePos + col + sourceStride / 2];
                }
            }
        }

        /// <summary>
        /// Gets the CameraRaw filter and issues SB with Info.LE both before OO reads the header and
        /// again before QO. The new page's image is allocated before QO receives it. L, M, N, O and
        /// P all start from the page returned here. The filter is cast to KY, so the registered
        /// filter must be of that type.
        /// </summary>
        private ImageGear.Core.ImGearRasterPage LoadEmbeddedPage()
        {
            KY filter = (KY)ImageGear.Formats.ImGearFileFormats.Filters.Get(ImageGear.Formats.ImGearFormats.CameraRaw);
            Stream.SB((long)Info.LE, EZ.A);
            HY header = filter.OO(Stream, 0, false, ((KY)filter).MO());
            ImageGear.Core.ImGearRasterPage embedded = filter.RO(header);
            Stream.SB((long)Info.LE, EZ.A);
            ((ImageGear.Core.ImGearPage)embedded).DIB.AllocateImage();
            filter.QO(embedded, Stream, header);
            return embedded;
        }

        /// <summary>
        /// LosslessJpegLoader reads its own Huffman header from the stream at Info.LE before
        /// decoding.
        /// </summary>
        public void R()
        {
            WOB.LosslessJpegLoader loader = new WOB.LosslessJpegLoader(Stream, Dib, Info);
            loader.Load();
        }

        /// <summary>
        /// S and T build the same PhaseOneLoader. SelectLoader picks S when JC is below 3 and T
        /// otherwise.
        /// </summary>
        public void S()
        {
            WOB.PhaseOneLoader loader = new WOB.PhaseOneLoader(Stream, Dib, Info);
            loader.LoadUnpacked();
        }

        public void T()
        {
            WOB.PhaseOneLoader loader = new WOB.PhaseOneLoader(Stream, Dib, Info);
            loader.LoadCompressed();
        }

        /// <summary>
        /// Reads Info.GE samples per row directly into each Dib row with VB after one SB to
        /// Info.LE. No unpacking or predictor is involved.
        /// </summary>
        public void U()
        {
            Stream.SB((long)Info.LE, EZ.A);
            for (int row = 0; row < Info.FE; row++)
            {
                ImageGear.Core.ImGearArrayRef target = ((ImageGear.Core.ImGearDIB)Dib).GetRaster(row);
                short[] data = (short[])target.Content;
                Stream.VB(data, target.Offset, Info.GE);
            }
        }

        /// <summary>
        /// Decodes an adaptive bit-length scheme with two independent states, one per column
        /// parity, reset at the start of every row. Each sample's bit count comes from the previous
        /// magnitude of its parity. The residual is built from a sign bit, two low bits, a
        /// unary-coded high part and a variable tail. The result is added to a prediction from
        /// already decoded samples two columns left and two rows up.
        /// </summary>
        public void V()
        {
            // Per parity p: [p,0] is the last magnitude, and [p,1] is a running value added to
            // each residual. [p,2] counts consecutive magnitudes of 16 or less; while it is below
            // 3, two extra bits are added to the field width.
            int[,] state = new int[2, 3];
            int predicted, diff, bits, sign, low, high, nonZero, left, up, upLeft;
            int rowLength = Dib.P();
            int parity = 0;
            short[] current = new short[rowLength];
            short[] previous = new short[rowLength];
            short[] beforePrevious = new short[rowLength];
            WOB.SNB reader = new WOB.SNB(Stream);
            global::A.BN.O(current, (short)0);
            // SB is passed Info.LE + 7 before the first read.
            Stream.SB((long)(Info.LE + 7), EZ.A);
            for (int row = 0; row < Info.FE; row++)
            {
                // The row buffers rotate before each row so that beforePrevious holds the row two
                // above: at row 2 it receives row 0, and at row 3 it receives row 1. current is
                // not cleared, but every position read from it in this row has already been
                // rewritten.
                if (row > 1)
                {
                    System.Array.Copy(previous, beforePrevious, rowLength);
                    System.Array.Copy(current, previous, rowLength);
                }
                else if (row > 0)
                {
                    System.Array.Copy(current, previous, rowLength);
                }

                System.Array.Copy(current, previous, rowLength);
                for (int s = 0; s < state.GetLength(0); s++)
                {
                    for (int t = 0; t < state.GetLength(1); t++)
                    {
                        state[s, t] = 0;
                    }
                }

                ImageGear.Core.ImGearArrayRef target = ((ImageGear.Core.ImGearDIB)Dib).GetRaster(row);
                short[] data = (short[])target.Content;
                for (int col = 0; col < Info.GE; col++)
                {
                    parity = col & 1;
                    nonZero = 2 * (state[parity, 2] < 3 ? 1 : 0);
                    bits = 2 + nonZero;
                    // bits starts at 2 plus the two extra bits and grows until [p,0] >> (bits +
                    // nonZero) is zero. For example, [p,0] = 40 with nonZero 0 stops at bits 6,
                    // since 40 >> 6 is 0; with nonZero 2 it stops at bits 4.
                    for (; state[parity, 0] >> bits + nonZero > 0; bits++)
                    {
                    }

                    // sign is 0 or -1. The XOR with -1 further down turns a magnitude m into -m -
                    // 1.
                    sign = (int)reader.I(1) * -1;
                    low = (int)reader.I(2);
                    high = 0;
                    // Counts up to 12 leading zero bits as the high part. Reaching 12 switches to
                    // an explicit field of 16 - bits bits, shifted right by one.
                    for (; high < 12; high++)
                    {
                        if (reader.I(1) > 0)
                        {
                            break;
                        }
                    }

                    if (high == 12)
                    {
                        high = (int)reader.I(16 - bits) >> 1;
                    }

                    // The new magnitude is high shifted above a bits-wide tail. It is stored
                    // before diff is formed, so the next same-parity sample sizes its fields from
                    // it.
                    state[parity, 0] = (high << bits) | (int)reader.I(bits);
                    // diff adds the running [p,1]. For example, magnitude 5 with sign -1 and [p,1]
                    // 0 gives -6.
                    diff = (int)((state[parity, 0] ^ sign) + state[parity, 1]);
                    // [p,1] is replaced by (3 * diff + [p,1]) >> 5; for example, diff 32 with an
                    // old value of 0 gives 3.
                    state[parity, 1] = (((diff * 3) + state[parity, 1]) >> 5);
                    state[parity, 2] = state[parity, 0] > 16 ? 0 : state[parity, 2] + 1;
                    // The first two rows and columns lack the neighbours the full predictor needs.
                    // The top-left 2x2 predicts 0, the rest of rows 0–1 use the sample two to the
                    // left, and columns 0–1 use the sample two rows up.
                    if (row < 2 && col < 2)
                    {
                        predicted = 0;
                    }
                    else if (row < 2)
                    {
                        predicted = current[col - 2];
                    }
                    else if (col < 2)
                    {
                        predicted = beforePrevious[col];
                    }
                    else
                    {
                        left = current[col - 2];
                        up = beforePrevious[col];
                        upLeft = beforePrevious[col - 2];
                        // When upLeft lies strictly between left and up, the prediction is their
                        // average, or left + up - upLeft if either differs from upLeft by more
                        // than 32. Otherwise the prediction is whichever of left and up is further
                        // from upLeft.
                        if ((left < upLeft && upLeft < up) || (up < upLeft && upLeft < left))
                        {
                            if (System.Math.Abs(left - upLeft) > 32 || System.Math.Abs(up - upLeft) > 32)
                            {
                                predicted = left + up - upLeft;
                            }
                            else
                            {
                                predicted = (left + up) >> 1;
                            }
                        }
                        else
                        {
                            predicted = System.Math.Abs(left - upLeft) > System.Math.Abs(up - upLeft) ? left : up;
                        }
                    }

                    // The sample is predicted + (diff * 4 | low); for example, predicted 100, diff
                    // 3 and low 1 give 100 + 13 = 113. The same value goes to current so later
                    // predictions can use it.
                    data[target.Offset + col] = current[col] = (short)(predicted + ((diff << 2) | low));
                }
            }
        }

        /// <summary>
        /// Decodes rows of 14-column blocks read from a 128-bit BitBufferReader. Columns 0 and 1 of
        /// a block carry 12-bit start values. Every later column adds an 8-bit difference to the
        /// predictor of its parity, scaled by a shift that is re-read every third column.
        /// </summary>
        public void W()
        {
            int position;
            int diff;
            int shift = 0;
            int[] predictors = new int[2];
            int[] started = new int[2];
            // Rounds Info.GE up to a multiple of 14, for example 3000 to 3010, so every block is
            // decoded fully. Samples past Info.GE are read but not stored.
            int paddedWidth = (Info.GE + 13) / 14 * 14;
            // Each block consumes 2·12 + 4·2 + 12·8 = 128 bits, exactly one 16-byte buffer of the
            // reader, so every block begins on a fresh refill.
            WOB.BitBufferReader reader = new WOB.BitBufferReader(this.stream, Info.LE);
            for (int row = 0; row < Info.FE; row++)
            {
                ImageGear.Core.ImGearArrayRef target = ((ImageGear.Core.ImGearDIB)Dib).GetRaster(row);
                short[] data = (short[])target.Content;
                for (int col = 0; col < paddedWidth; col++)
                {
                    // position & 1 equals col & 1 because 14 is even, so choosing the predictor by
                    // block position and storing it by column agree.
                    if ((position = col % 14) < 2)
                    {
                        started[position] = predictors[position] = (int)reader.Read(12);
                    }
                    else
                    {
                        if ((position % 3) == 2)
                        {
                            // A 2-bit code c gives shift 4 >> (3 - c), that is 0, 1, 2 or 4 for c
                            // = 0..3. The code is read at positions 2, 5, 8 and 11, and each one
                            // covers the next three columns.
                            shift = 4 >> (int)(3 - reader.Read(2));
                        }

                        diff = (int)reader.Read(8);
                        // A zero difference leaves the predictor unchanged, so the column repeats
                        // the previous same-parity value.
                        if (diff > 0)
                        {
                            // The predictor is first lowered by 128 << shift. When that goes
                            // negative, or shift is 4, only its low shift bits are kept; none are
                            // kept when shift is 0.
                            if ((predictors[position & 1] -= 128 << shift) < 0 || shift == 4)
                            {
                                predictors[position & 1] &= ~(-1 << shift);
                            }

                            // Until a nonzero start value exists for that parity, the difference
                            // is added unscaled. Afterwards it is shifted by shift, and started is
                            // set so that later differences are scaled.
                            predictors[position & 1] += started[position & 1] > 0 ? diff << shift : diff;
                            started[position & 1] = 1;
                        }
                    }

                    if (col < Info.GE)
                    {
                        data[target.Offset + col] = (short)predictors[col & 1];
                    }
                }
            }
        }

        /// <summary>
        /// Unpacks two 12-bit samples from each 3 bytes, with one unused byte after every 15. A row
        /// of Info.GE samples therefore occupies Info.GE * 16 / 10 bytes; for example, 3000 samples
        /// take 4800 bytes.
        /// </summary>
        public void X()
        {
            int rowBytes = Info.GE * 16 / 10;
            byte[] buffer = new byte[rowBytes];
            Stream.SB((long)Info.LE, EZ.A);
            for (int row = 0; row < Info.FE; row++)
            {
                Stream.VB(buffer, 0, rowBytes);
                ImageGear.Core.ImGearArrayRef target = ((ImageGear.Core.ImGearDIB)Dib).GetRaster(row);
                short[] data = (short[])target.Content;
                int pos = 0;
                for (int col = 0; col < Info.GE; col += 2)
                {
                    // pos visits 0, 3, 6, 9 and 12, then 15, which is skipped to 16. This keeps
                    // five sample pairs per 16-byte group, matching the 16/10 row size.
                    if ((pos & 15) == 15)
                    {
                        ++pos;
                    }

                    // From bytes b0, b1 and b2, the first sample is b0 plus the low nibble of b1
                    // times 256. The second sample is b2 * 16 plus the high nibble of b1.
                    data[target.Offset + col] = (short)((buffer[pos + 1] << 8 | buffer[pos]) & 4095);
                    data[target.Offset + col + 1] = (short)((buffer[pos + 2] << 4 | buffer[pos + 1] >> 4) & 4095);
                    pos += 3;
                }
            }
        }

        /// <summary>
        /// WNB picks a header reader and post-processing for the model in its constructor, then
        /// decodes through the TIFF filter.
        /// </summary>
        public void Y()
        {
            WOB.WNB loader = new WOB.WNB(Info);
            loader.O(Stream, Page);
        }

        public void Z()
        {
            WOB.CurveCompressedLoader loader = new WOB.CurveCompressedLoader(Stream, Info, Page);
            loader.Load(Page);
        }

        /// <summary>
        /// ColumnDiffLoader decodes column by column from the right and writes whole columns into
        /// the page.
        /// </summary>
        public void AB()
        {
            WOB.ColumnDiffLoader loader = new WOB.ColumnDiffLoader(Stream, Info);
            loader.Load(Stream, Page);
        }

        /// <summary>
        /// Chooses the TOB.A table from HF.D when Info is a JNB, and table 0 otherwise.
        /// HuffmanLoader.Load may later switch to the table at HF.D + 1, so TOB.A must hold that
        /// entry too.
        /// </summary>
        public void BB()
        {
            int tableIndex = 0;
            if (Info is LNB.JNB)
            {
                tableIndex = ((LNB.JNB)Info).HF.D;
            }

            byte[] table = WOB.TOB.A[tableIndex];
            WOB.HuffmanLoader loader = new WOB.HuffmanLoader(Stream, Dib, Info, table);
            loader.Load();
        }

        /// <summary>
        /// PlanarLoader builds a new DIB and hands it to the page instead of filling Dib.
        /// </summary>
        public void CB()
        {
            WOB.PlanarLoader loader = new WOB.PlanarLoader(Stream, page, Info);
            loader.Load();
        }

        public void DB()
        {
            WOB.BlockLoader loader = new WOB.BlockLoader(Stream, Dib, Info);
            loader.Load();
        }

        /// <summary>
        /// UnpackedLoader copies 16-bit samples row by row, skipping a border given by HE and IE.
        /// </summary>
        public void EB()
        {
            WOB.UnpackedLoader loader = new WOB.UnpackedLoader(Stream, Dib, Info);
            loader.Load();
        }

        /// <summary>
        /// EightBitLoader widens one byte per sample through an identity curve.
        /// </summary>
        public void FB()
        {
            WOB.EightBitLoader loader = new WOB.EightBitLoader(Stream, Dib, Info);
            loader.Load();
        }

        /// <summary>
        /// PackedLoader picks its row mapping, preparation, padding filter and unpacking from the
        /// model.
        /// </summary>
        public void GB()
        {
            WOB.PackedLoader loader = new WOB.PackedLoader(Stream, Dib, Info);
            loader.Load();
        }

        /// <summary>
        /// Decodes 14-column blocks from a RingBitReader. Both parity predictors restart at every
        /// block. Each predictor is seeded from an 8-bit value plus a 4-bit tail, and after that
        /// receives 8-bit differences scaled by a shift re-read every third column, as in W.
        /// </summary>
        public void HB()
        {
            int position;
            int diff;
            int shift = 0;
            int[] predictors = new int[2];
            int[] started = new int[2];
            WOB.RingBitReader reader = new WOB.RingBitReader(this.stream, Info.LE);
            for (int row = 0; row < Info.FE; row++)
            {
                ImageGear.Core.ImGearArrayRef target = ((ImageGear.Core.ImGearDIB)Dib).GetRaster(row);
                short[] data = (short[])target.Content;
                for (int col = 0; col < Info.GE; col++)
                {
                    position = col % 14;
                    // Resetting at position 0 makes every block decodable on its own. started 0
                    // marks a parity still waiting for its seed.
                    if (position == 0)
                    {
                        predictors[0] = predictors[1] = started[0] = started[1] = 0;
                    }

                    if ((position % 3) == 2)
                    {
                        shift = 4 >> (int)(3 - reader.Read(2));
                    }

                    // Once seeded, a nonzero difference lowers the predictor by 128 << shift. The
                    // predictor is then masked to its low shift bits if it went negative or shift
                    // is 4, and diff << shift is added.
                    if (started[position & 1] != 0)
                    {
                        diff = (int)reader.Read(8);
                        if (diff != 0)
                        {
                            predictors[position & 1] -= 128 << shift;
                            if (predictors[position & 1] < 0 || shift == 4)
                            {
                                predictors[position & 1] &= ~(-1 << shift);
                            }

                            predictors[position & 1] += diff << shift;
                        }
                    }
                    else
                    {
                        // Seeding reads 8 bits; the predictor becomes those bits shifted up 4 plus
                        // a 4-bit tail, so 0x12 and 0x5 give 0x125 = 293. A zero seed sets
                        // nothing, and the next same-parity column tries again. Positions 12 and
                        // 13 are the exception and set the predictor anyway.
                        started[position & 1] = (int)reader.Read(8);
                        if (started[position & 1] != 0 || position > 11)
                        {
                            predictors[position & 1] = (started[position & 1] << 4) | (int)reader.Read(4);
                        }
                    }

                    // A column whose parity has not been seeded stores the predictor's current
                    // value, which is 0 after the block reset.
                    data[target.Offset + col] = (short)predictors[col & 1];
                }
            }
        }

        public void IB()
        {
            WOB.BlockDiffLoader loader = new WOB.BlockDiffLoader(Stream, Dib, Info);
            loader.Load();
        }

        public void JB()
        {
            WOB.BlockDiffColorLoader loader = new WOB.BlockDiffColorLoader(Stream, Dib, Info);
            loader.Load();
        }

        public void KB()
        {
        }

        /// <summary>
        /// Returns true only when GF equals LMB.D and the model ID is not the single one it
        /// excludes.
        /// </summary>
        private bool IsSplitNikonRaw()
        {
            LNB.JNB nikon = (LNB.JNB)Info;
            if (nikon.GF != CameraRawCodec.LMB.D)
            {
                return false;
            }

            if (Info.TE.C != CameraRawCodec.CameraModelIDs.NIKON_D100)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Scatters rows stored along diagonals into Dib's raster 0, used as one flat array with
        /// Dib.P() as the stride. After an SB of (JG * LG + IG) * 2 with EZ.B, KG stored lines of
        /// LG samples are read. For each line, index runs over GG &lt;&lt; ZN samples, mapped to
        /// row and column by one of two diagonal formulas chosen by HG.
        /// </summary>
        public void MB()
        {
            Stream.SB((long)Info.LE, EZ.A);
            ImageGear.Core.ImGearArrayRef target = ((ImageGear.Core.ImGearDIB)Dib).GetRaster(0);
            FQB.CQB fuji = (FQB.CQB)Info;
            short[] data = (short[])target.Content;
            // Each stored line is LG 16-bit samples, so rowBytes is LG * 2. BN.C converts the line
            // with the byte order chosen below.
            int rowBytes = fuji.LG * 2;
            int stride = Dib.P();
            int row = 0;
            int col = 0;
            XY byteOrder = XY.A;
            if (fuji.TE.C == CameraRawCodec.CameraModelIDs.FUJI_FINEPIX_S2PRO)
            {
                byteOrder = XY.B;
            }

            Stream.SB((long)((fuji.JG * fuji.LG + fuji.IG) * 2), EZ.B);
            for (int line = 0; line < fuji.KG; line++)
            {
                // A line is read only when RB accepts PB + rowBytes. Otherwise nothing is read or
                // written for that line.
                if (Stream.RB(Stream.PB + rowBytes))
                {
                    byte[] buffer = Stream.PC(rowBytes);
                    short[] samples = BN.C(fuji.LG, buffer, 0, byteOrder);
                    for (int index = 0; index < fuji.GG << fuji.ZN; index++)
                    {
                        if (fuji.HG > 0)
                        {
                            row = fuji.GG - 1 - index + (line >> 1);
                            col = index + (line + 1 >> 1);
                        }
                        else
                        {
                            row = fuji.GG - 1 + line - (index >> 1);
                            col = line + (index + 1 >> 1);
                        }

                        // Writes whose flat index reaches data.Length are dropped.
                        if ((row * stride + col) < data.Length)
                        {
                            data[row * stride + col] = samples[index];
                        }
                    }
                }
            }

            // For this one model ID the page is rotated 90 degrees with EXPAND afterwards. It is
            // the same ID that switched the byte order to XY.B above.
            if (fuji.TE.C == CameraRawCodec.CameraModelIDs.FUJI_FINEPIX_S2PRO)
            {
                ImageGear.Processing.ImGearProcessing.Rotate((ImageGear.Core.ImGearPage)Page, 90d, ImageGear.Processing.ImGearRotationModes.EXPAND, null);
            }
        }

        private void LoadBlockHuffman()
        {
            WOB.BlockHuffmanLoader loader = new WOB.BlockHuffmanLoader(Stream, Page, Info);
            loader.Load();
        }

        /// <summary>
        /// Reads 1120-byte records, unpacks each into 896 samples of 10 bits, and writes them into
        /// even rows first and then odd rows. Reading stops early when RB rejects the next 1120
        /// bytes, and the method returns with the rows written so far.
        /// </summary>
        public void OB()
        {
            // SB is called with the fixed value 26 rather than Info.LE.
            this.stream.SB(26L, EZ.A);
            byte[] buffer = new byte[1120];
            // 896 = 1120 / 10 * 8: every 10-byte group yields eight samples, so the array holds
            // one whole record.
            ushort[] samples = new ushort[896];
            int line = 0;
            int row = 0;
            while (line < this.rawInfo.DE)
            {
                if (!this.stream.RB(this.stream.PB + 1120L))
                {
                    return;
                }

                buffer = this.stream.PC(1120);
                int source = 0;
                int col = 0;
                while (col < this.rawInfo.GE && source < buffer.Length)
                {
                    // In each 10-byte group, bytes 0 and 2–8 give the high 8 bits of the eight
                    // samples, while bytes 1 and 9 each hold four 2-bit low parts. For example,
                    // sample 0 is byte 0 * 4 plus the top two bits of byte 1.
                    samples[col] = (ushort)((buffer[source] << 2) + (buffer[source + 1] >> 6));
                    samples[col + 1] = (ushort)((buffer[source + 2] << 2) + ((buffer[source + 1] >> 4) & 3));
                    samples[col + 2] = (ushort)((buffer[source + 3] << 2) + ((buffer[source + 1] >> 2) & 3));
                    samples[col + 3] = (ushort)((buffer[source + 4] << 2) + ((buffer[source + 1] >> 0) & 3));
                    samples[col + 4] = (ushort)((buffer[source + 5] << 2) + ((buffer[source + 9] >> 0) & 3));
                    samples[col + 5] = (ushort)((buffer[source + 6] << 2) + ((buffer[source + 9] >> 2) & 3));
                    samples[col + 6] = (ushort)((buffer[source + 7] << 2) + ((buffer[source + 9] >> 4) & 3));
                    samples[col + 7] = (ushort)((buffer[source + 8] << 2) + ((buffer[source + 9] >> 6) & 3));
                    source += 10;
                    col += 8;
                }

                ImageGear.Core.ImGearArrayRef target = ((ImageGear.Core.ImGearDIB)this.Dib).GetRaster(row);
                short[] data = (short[])target.Content;
                for (int index = 0; index < this.rawInfo.GE && index < samples.Length; index++)
                {
                    data[target.Offset + index] = (short)samples[index];
                }

                // Rows advance by 2 and wrap to 1 once past Info.DE. With DE 5, the records fill
                // rows 0, 2, 4, 1, 3.
                row += 2;
                if (row > this.rawInfo.DE)
                {
                    row = 1;
                }

                line++;
            }
        }

        /// <summary>
        /// Unpacks Info.JE-bit samples, most significant bit first, from 16-bit words converted
        /// with XY.A. bitBuffer and bitCount persist across rows while wordIndex restarts. A row
        /// whose bit length is not a multiple of 16 therefore carries leftover bits into the next
        /// row's first sample.
        /// </summary>
        public void PB()
        {
            int bitsPerSample = rawInfo.JE;
            // The row size in words is Info.GE * Info.JE / 16; for example, 3000 samples of 10
            // bits give 1875 words, which is 3750 bytes.
            int wordCount = rawInfo.GE * bitsPerSample / 16;
            byte[] buffer = new byte[wordCount * 2];
            short[] words;
            int wordIndex = 0;
            int bitCount = 0;
            int bitBuffer = 0;
            short value;
            int mask = 0;
            // Builds a mask of JE one bits, for example 1023 for 10.
            for (int bit = 0; bit < bitsPerSample; bit++)
            {
                mask = mask * 2 + 1;
            }

            for (int row = 0; row < rawInfo.FE; row++)
            {
                if (!Stream.RB(Stream.PB + wordCount * 2))
                {
                    return;
                }

                Stream.VB(buffer, 0, buffer.Length);
                words = BN.C(wordCount, buffer, 0, XY.A);
                wordIndex = 0;
                ImageGear.Core.ImGearArrayRef target = ((ImageGear.Core.ImGearDIB)Dib).GetRaster(row);
                short[] data = (short[])target.Content;
                for (int col = 0; col < rawInfo.GE; col++)
                {
                    // At most one word is added per sample, so JE must not exceed 16. As new words
                    // arrive, bits older than the bitCount still unread are shifted out of the
                    // int's top.
                    if (bitCount < bitsPerSample)
                    {
                        bitCount += 16;
                        bitBuffer = (bitBuffer << 16) + (ushort)words[wordIndex];
                        wordIndex++;
                    }

                    bitCount -= bitsPerSample;
                    // bitCount drops by JE and the JE bits above it are taken. For example, with
                    // 22 bits held and JE 10, bitCount becomes 12 and bits 12–21 are taken.
                    value = (short)((bitBuffer >> bitCount) & mask);
                    data[target.Offset + col] = value;
                }
            }
        }

        /// <summary>
        /// Same unpacking as PB, with the bit width fixed at 10 and the mask at 1023.
        /// </summary>
        public void QB()
        {
            int wordCount = rawInfo.GE * 10 / 16;
            byte[] buffer = new byte[wordCount * 2];
            short[] words;
            int wordIndex = 0;
            int bitCount = 0;
            int bitBuffer = 0;
            {
                short value;
                for (int row = 0; row < rawInfo.FE; row++)
                {
                    if (!Stream.RB(Stream.PB + wordCount * 2))
                    {
                        return;
                    }

                    Stream.VB(buffer, 0, buffer.Length);
                    words = BN.C(wordCount, buffer, 0, XY.A);
                    wordIndex = 0;
                    ImageGear.Core.ImGearArrayRef target = ((ImageGear.Core.ImGearDIB)Dib).GetRaster(row);
                    short[] data = (short[])target.Content;
                    for (int col = 0; col < rawInfo.GE; col++)
                    {
                        if (bitCount < 10)
                        {
                            bitCount += 16;
                            bitBuffer = (bitBuffer << 16) + (ushort)words[wordIndex];
                            wordIndex++;
                        }

                        bitCount -= 10;
                        value = (short)((bitBuffer >> bitCount) & 1023);
                        data[target.Offset + col] = value;
                    }
                }
            }
        }

        /// <summary>
        /// Starts after an SB to 26 and reads rows of Info.GE 10-bit samples, packed eight to every
        /// 10 bytes in a layout different from OB's. Reading stops early when RB rejects the next
        /// row.
        /// </summary>
        public void RB()
        {
            Stream.SB(26L, EZ.A);
            int rowBytes = rawInfo.GE * 10 / 8;
            byte[] buffer = new byte[rowBytes];
            // 1552 caps the samples decoded per row, and the loop also stops when fewer than 10
            // bytes remain.
            ushort[] samples = new ushort[1552];
            for (int row = 0; row < rawInfo.DE; row++)
            {
                if (!Stream.RB(Stream.PB + rowBytes))
                {
                    return;
                }

                buffer = Stream.PC(rowBytes);
                int source = 0;
                int col = 0;
                while (col < rawInfo.GE && col + 8 <= samples.Length && source + 10 <= buffer.Length)
                {
                    // Here the shifts overlap. Sample 0 is byte 1 * 4 plus the top two bits of
                    // byte 0, but sample 3 is byte 2 * 256 plus byte 5, so higher bits spill over.
                    samples[col] = (ushort)((buffer[source + 1] << 2) + (buffer[source] >> 6));
                    samples[col + 1] = (ushort)((buffer[source] << 4) + (buffer[source + 3] >> 4));
                    samples[col + 2] = (ushort)((buffer[source + 3] << 6) + (buffer[source + 2] >> 2));
                    samples[col + 3] = (ushort)((buffer[source + 2] << 8) + buffer[source + 5]);
                    samples[col + 4] = (ushort)((buffer[source + 4] << 2) + (buffer[source + 7] >> 6));
                    samples[col + 5] = (ushort)((buffer[source + 7] << 4) + (buffer[source + 6] >> 4));
                    samples[col + 6] = (ushort)((buffer[source + 6] << 6) + (buffer[source + 9] >> 2));
                    samples[col + 7] = (ushort)((buffer[source + 9] << 8) + buffer[source + 8]);
                    source += 10;
                    col += 8;
                }

                ImageGear.Core.ImGearArrayRef target = ((ImageGear.Core.ImGearDIB)Dib).GetRaster(row);
                short[] data = (short[])target.Content;
                for (int index = 0; index < rawInfo.GE && index < samples.Length; index++)
                {
                    // The & 1023 drops the extra high bits that the overlapping shifts above
                    // produce.
                    data[target.Offset + index] = (short)(samples[index] & 1023);
                }
            }
        }

        /// <summary>
        /// Maps Info.TE.C to a decoding method, stores it in D and returns immediately after each
        /// assignment. Several cases cast Info to a specific info type and test a flag on it; an
        /// Info of another type there throws InvalidCastException. Models outside all cases leave D
        /// unset.
        /// </summary>
        private void SelectLoader()
        {
            CameraRawCodec.CameraModelIDs model = Info.TE.C;
            switch (model)
            {
            case CameraRawCodec.CameraModelIDs.HASSELBLAD_CFV:
            case CameraRawCodec.CameraModelIDs.HASSELBLAD_H3D:
            case CameraRawCodec.CameraModelIDs.HASSELBLAD_H4D:
                // A non-null PreviewData selects the EB path; otherwise the R decoder is used.
                if (((RawHasselblad.RawImage)Info).PreviewData != null)
                {
                    D = new WOB.NOB(EB);
                }
                else
                {
                    D = new WOB.NOB(R);
                }

                return;
            case CameraRawCodec.CameraModelIDs.OLYMPUS_C5050Z:
            case CameraRawCodec.CameraModelIDs.OLYMPUS_C740UZ:
            case CameraRawCodec.CameraModelIDs.OLYMPUS_C770UZ:
            case CameraRawCodec.CameraModelIDs.OLYMPUS_C5060WZ:
            case CameraRawCodec.CameraModelIDs.OLYMPUS_C8080WZ:
            case CameraRawCodec.CameraModelIDs.OLYMPUS_C7070WZ:
            case CameraRawCodec.CameraModelIDs.OLYMPUS_C70Z_C7000Z:
            case CameraRawCodec.CameraModelIDs.OLYMPUS_SP350:
            case CameraRawCodec.CameraModelIDs.OLYMPUS_SP500UZ:
            case CameraRawCodec.CameraModelIDs.OLYMPUS_SP510UZ:
            case CameraRawCodec.CameraModelIDs.OLYMPUS_SP550UZ:
            case CameraRawCodec.CameraModelIDs.OLYMPUS_SP560UZ:
                D = new WOB.NOB(GB);
                return;
            case CameraRawCodec.CameraModelIDs.OLYMPUS_E1:
            case CameraRawCodec.CameraModelIDs.OLYMPUS_E10:
            case CameraRawCodec.CameraModelIDs.OLYMPUS_E20:
            case CameraRawCodec.CameraModelIDs.OLYMPUS_E400:
                D = new WOB.NOB(Y);
                return;
            case CameraRawCodec.CameraModelIDs.OLYMPUS_E500:
                D = new WOB.NOB(X);
                return;
            case CameraRawCodec.CameraModelIDs.OLYMPUS_E300:
            case CameraRawCodec.CameraModelIDs.OLYMPUS_E330:
                // The MN flag on the MNB info decides between the WNB path Y and the 12-bit
                // unpacker X.
                if (((PNB.MNB)Info).MN)
                {
                    D = new WOB.NOB(Y);
                }
                else
                {
                    D = new WOB.NOB(X);
                }

                return;
            case CameraRawCodec.CameraModelIDs.OLYMPUS_E420:
            case CameraRawCodec.CameraModelIDs.OLYMPUS_E450:
            case CameraRawCodec.CameraModelIDs.OLYMPUS_E520:
            case CameraRawCodec.CameraModelIDs.OLYMPUS_EP1:
            case CameraRawCodec.CameraModelIDs.OLYMPUS_EPL1:
            case CameraRawCodec.CameraModelIDs.OLYMPUS_E3:
            case CameraRawCodec.CameraModelIDs.OLYMPUS_E410:
            case CameraRawCodec.CameraModelIDs.OLYMPUS_E510:
                D = new WOB.NOB(V);
                return;
            case CameraRawCodec.CameraModelIDs.PENTAX_ISTD:
                D = new WOB.NOB(U);
                return;
            case CameraRawCodec.CameraModelIDs.PENTAX_ISTDS:
            case CameraRawCodec.CameraModelIDs.PENTAX_ISTDS2:
            case CameraRawCodec.CameraModelIDs.PENTAX_ISTDL2:
            case CameraRawCodec.CameraModelIDs.PENTAX_K100D:
            case CameraRawCodec.CameraModelIDs.PENTAX_K110D:
            case CameraRawCodec.CameraModelIDs.SAMSUNG_GX1S:
            case CameraRawCodec.CameraModelIDs.PENTAX_ISTDL:
                D = new WOB.NOB(Y);
                return;
            case CameraRawCodec.CameraModelIDs.PENTAX_K10D:
                D = new WOB.NOB(J);
                return;
            case CameraRawCodec.CameraModelIDs.KODAK_DCS760M:
            case CameraRawCodec.CameraModelIDs.KODAK_P850:
            case CameraRawCodec.CameraModelIDs.KODAK_P880:
            case CameraRawCodec.CameraModelIDs.KODAK_DCS760C:
            case CameraRawCodec.CameraModelIDs.KODAK_DCS_Pro_14n:
            case CameraRawCodec.CameraModelIDs.KODAK_DCS_Pro_14nx:
            case CameraRawCodec.CameraModelIDs.KODAK_DCS_Pro_SLRc:
            case CameraRawCodec.CameraModelIDs.KODAK_DCS_Pro_SLRn:
            case CameraRawCodec.CameraModelIDs.KODAK_DCS720X:
                // GF equal to LMB.B chooses the Huffman path BB when GN is set and the packed path
                // GB otherwise. For other GF values, CG selects IB when it equals 32803 and JB
                // otherwise.
                XPB.VPB kodak = (XPB.VPB)Info;
                if (kodak.GF == CameraRawCodec.LMB.B)
                {
                    if (kodak.GN)
                    {
                        D = new WOB.NOB(BB);
                    }
                    else
                    {
                        D = new WOB.NOB(GB);
                    }
                }
                else if (kodak.CG == 32803)
                {
                    D = new WOB.NOB(IB);
                }
                else
                {
                    D = new WOB.NOB(JB);
                }

                return;
            case CameraRawCodec.CameraModelIDs.NIKON_D1:
            case CameraRawCodec.CameraModelIDs.NIKON_D1H:
            case CameraRawCodec.CameraModelIDs.NIKON_D1X:
            case CameraRawCodec.CameraModelIDs.NIKON_D100:
            case CameraRawCodec.CameraModelIDs.NIKON_D2H:
            case CameraRawCodec.CameraModelIDs.NIKON_D200:
            case CameraRawCodec.CameraModelIDs.NIKON_E5000:
            case CameraRawCodec.CameraModelIDs.NIKON_E5400:
            case CameraRawCodec.CameraModelIDs.NIKON_E5700:
            case CameraRawCodec.CameraModelIDs.NIKON_E8700:
            case CameraRawCodec.CameraModelIDs.NIKON_E8800:
            case CameraRawCodec.CameraModelIDs.NIKON_D40:
            case CameraRawCodec.CameraModelIDs.NIKON_D40X:
            case CameraRawCodec.CameraModelIDs.NIKON_D50:
            case CameraRawCodec.CameraModelIDs.NIKON_D70:
            case CameraRawCodec.CameraModelIDs.NIKON_D80:
            case CameraRawCodec.CameraModelIDs.NIKON_D3:
            case CameraRawCodec.CameraModelIDs.NIKON_D300:
            case CameraRawCodec.CameraModelIDs.NIKON_D2X:
            case CameraRawCodec.CameraModelIDs.NIKON_E8400:
            case CameraRawCodec.CameraModelIDs.NIKON_D60:
            case CameraRawCodec.CameraModelIDs.NIKON_D3X:
            case CameraRawCodec.CameraModelIDs.NIKON_D300S:
            case CameraRawCodec.CameraModelIDs.NIKON_D90:
            case CameraRawCodec.CameraModelIDs.NIKON_D700:
            case CameraRawCodec.CameraModelIDs.NIKON_D3000:
            case CameraRawCodec.CameraModelIDs.NIKON_D5000:
                // GN chooses Huffman decoding with BB. Without it, JE above 12 goes to EB and
                // anything else goes to the packed reader GB.
                if (((LNB.JNB)Info).GN)
                {
                    D = new WOB.NOB(BB);
                }
                else if (((LNB.JNB)Info).JE > 12)
                {
                    D = new WOB.NOB(EB);
                }
                else
                {
                    D = new WOB.NOB(GB);
                }

                return;
            case CameraRawCodec.CameraModelIDs.MINOLTA_DIMAGE_A1:
            case CameraRawCodec.CameraModelIDs.MINOLTA_DIMAGE_A2:
            case CameraRawCodec.CameraModelIDs.MINOLTA_DIMAGE_5D:
            case CameraRawCodec.CameraModelIDs.MINOLTA_DIMAGE_7D_or_ALPHA:
                D = new WOB.NOB(GB);
                return;
            case CameraRawCodec.CameraModelIDs.MINOLTA_DIMAGE_5:
            case CameraRawCodec.CameraModelIDs.MINOLTA_DIMAGE_7:
            case CameraRawCodec.CameraModelIDs.MINOLTA_DIMAGE_7Hi:
                D = new WOB.NOB(Y);
                return;
            case CameraRawCodec.CameraModelIDs.SONY_DSC_F828:
            case CameraRawCodec.CameraModelIDs.SONY_DSC_V3:
                D = new WOB.NOB(K);
                return;
            case CameraRawCodec.CameraModelIDs.SONY_DSC_R1:
                D = new WOB.NOB(Y);
                return;
            case CameraRawCodec.CameraModelIDs.SONY_DSLR_A100:
            case CameraRawCodec.CameraModelIDs.SONY_DSLR_A200:
            case CameraRawCodec.CameraModelIDs.SONY_DSLR_A230:
            case CameraRawCodec.CameraModelIDs.SONY_DSLR_A300:
            case CameraRawCodec.CameraModelIDs.SONY_DSLR_A330:
            case CameraRawCodec.CameraModelIDs.SONY_DSLR_A350:
                D = new WOB.NOB(AB);
                return;
            case CameraRawCodec.CameraModelIDs.SONY_DSLR_A550:
            case CameraRawCodec.CameraModelIDs.SONY_DSLR_A900:
            case CameraRawCodec.CameraModelIDs.SONY_NEX_3:
            case CameraRawCodec.CameraModelIDs.SONY_NEX_5:
            case CameraRawCodec.CameraModelIDs.SONY_DSLR_A700:
                D = new WOB.NOB(Z);
                return;
            case CameraRawCodec.CameraModelIDs.FUJI_FINEPIX_F700:
            case CameraRawCodec.CameraModelIDs.FUJI_FINEPIX_F710:
            case CameraRawCodec.CameraModelIDs.FUJI_FINEPIX_E550:
            case CameraRawCodec.CameraModelIDs.FUJI_FINEPIX_E900:
            case CameraRawCodec.CameraModelIDs.FUJI_FINEPIX_S2PRO:
            case CameraRawCodec.CameraModelIDs.FUJI_FINEPIX_S20PRO:
            case CameraRawCodec.CameraModelIDs.FUJI_FINEPIX_S3PRO:
            case CameraRawCodec.CameraModelIDs.FUJI_FINEPIX_S5PRO:
            case CameraRawCodec.CameraModelIDs.FUJI_FINEPIX_S5000:
            case CameraRawCodec.CameraModelIDs.FUJI_FINEPIX_S5200:
            case CameraRawCodec.CameraModelIDs.FUJI_FINEPIX_S5600:
            case CameraRawCodec.CameraModelIDs.FUJI_FINEPIX_S6000fd:
            case CameraRawCodec.CameraModelIDs.FUJI_FINEPIX_S6500fd:
            case CameraRawCodec.CameraModelIDs.FUJI_FINEPIX_S7000:
            case CameraRawCodec.CameraModelIDs.FUJI_FINEPIX_S9000:
            case CameraRawCodec.CameraModelIDs.FUJI_FINEPIX_S9100:
            case CameraRawCodec.CameraModelIDs.FUJI_FINEPIX_S9500:
            case CameraRawCodec.CameraModelIDs.FUJI_FINEPIX_S9600:
            case CameraRawCodec.CameraModelIDs.FUJI_FINEPIX_S100FS:
                D = new WOB.NOB(MB);
                return;
            case CameraRawCodec.CameraModelIDs.FUJI_FINEPIX_S200EXR:
                D = new WOB.NOB(DB);
                return;
            case CameraRawCodec.CameraModelIDs.FUJI_FINEPIX_S5100:
            case CameraRawCodec.CameraModelIDs.FUJI_FINEPIX_S5500:
                D = new WOB.NOB(Y);
                return;
            case CameraRawCodec.CameraModelIDs.FUJI_FINEPIX_HS10HS11:
                D = new WOB.NOB(GB);
                return;
            case CameraRawCodec.CameraModelIDs.CANON_EOS_1D:
            case CameraRawCodec.CameraModelIDs.CANON_EOS_1DS:
            case CameraRawCodec.CameraModelIDs.CANON_EOS_D2000C:
                D = new WOB.NOB(L);
                return;
            case CameraRawCodec.CameraModelIDs.CANON_EOS_1DMarkII:
            case CameraRawCodec.CameraModelIDs.CANON_EOS_20D:
                D = new WOB.NOB(O);
                return;
            case CameraRawCodec.CameraModelIDs.CANON_EOS_1DMarkIV:
            case CameraRawCodec.CameraModelIDs.CANON_EOS_1DsMarkII:
            case CameraRawCodec.CameraModelIDs.CANON_EOS_7D:
            case CameraRawCodec.CameraModelIDs.CANON_EOS_5DMarkII:
            case CameraRawCodec.CameraModelIDs.CANON_EOS_50D:
            case CameraRawCodec.CameraModelIDs.CANON_EOS_550D:
            case CameraRawCodec.CameraModelIDs.CANON_EOS_1DsMarkIII:
            case CameraRawCodec.CameraModelIDs.CANON_EOS_40D:
            case CameraRawCodec.CameraModelIDs.CANON_POWERSHOT_G9:
            case CameraRawCodec.CameraModelIDs.CANON_EOS_450D:
            case CameraRawCodec.CameraModelIDs.CANON_EOS_500D:
            case CameraRawCodec.CameraModelIDs.CANON_EOS_1000D:
            case CameraRawCodec.CameraModelIDs.CANON_EOS_K215:
            case CameraRawCodec.CameraModelIDs.CANON_EOS_K236:
            case CameraRawCodec.CameraModelIDs.CANON_POWERSHOT_G10:
            case CameraRawCodec.CameraModelIDs.CANON_POWERSHOT_G11:
            case CameraRawCodec.CameraModelIDs.CANON_POWERSHOT_S90:
            case CameraRawCodec.CameraModelIDs.CANON_POWERSHOT_SX1_IS:
                // QG selects N, with its block grouping and colour conversion, over M's plain
                // slice copy.
                if (((RawCanon.MQB)Info).QG)
                {
                    D = new WOB.NOB(N);
                }
                else
                {
                    D = new WOB.NOB(M);
                }

                return;
            case CameraRawCodec.CameraModelIDs.CANON_EOS_1DX:
            case CameraRawCodec.CameraModelIDs.CANON_EOS_5D:
            case CameraRawCodec.CameraModelIDs.CANON_EOS_30D:
            case CameraRawCodec.CameraModelIDs.CANON_EOS_350D_DIGITAL:
            case CameraRawCodec.CameraModelIDs.CANON_EOS_KISS_DIGITAL_N:
            case CameraRawCodec.CameraModelIDs.CANON_EOS_DIGITAL_REBEL_XT:
            case CameraRawCodec.CameraModelIDs.CANON_EOS_DIGITAL_REBEL_XTi:
            case CameraRawCodec.CameraModelIDs.CANON_EOS_1DMarkIIN:
                D = new WOB.NOB(P);
                return;
            case CameraRawCodec.CameraModelIDs.CANON_EOS_1DMarkIII:
                // Same QG test, but without it this model uses P's four-part layout instead of M.
                if (((RawCanon.MQB)Info).QG)
                {
                    D = new WOB.NOB(N);
                }
                else
                {
                    D = new WOB.NOB(P);
                }

                return;
            case CameraRawCodec.CameraModelIDs.CANON_EOS_10D:
            case CameraRawCodec.CameraModelIDs.CANON_EOS_D30:
            case CameraRawCodec.CameraModelIDs.CANON_EOS_D60:
            case CameraRawCodec.CameraModelIDs.CANON_POWERSHOT_G1:
            case CameraRawCodec.CameraModelIDs.CANON_POWERSHOT_G2:
            case CameraRawCodec.CameraModelIDs.CANON_POWERSHOT_G3:
            case CameraRawCodec.CameraModelIDs.CANON_POWERSHOT_G5:
            case CameraRawCodec.CameraModelIDs.CANON_POWERSHOT_G6:
            case CameraRawCodec.CameraModelIDs.CANON_POWERSHOT_PRO1:
            case CameraRawCodec.CameraModelIDs.CANON_POWERSHOT_PRO90IS:
            case CameraRawCodec.CameraModelIDs.CANON_POWERSHOT_S30:
            case CameraRawCodec.CameraModelIDs.CANON_POWERSHOT_S40:
            case CameraRawCodec.CameraModelIDs.CANON_POWERSHOT_S45:
            case CameraRawCodec.CameraModelIDs.CANON_POWERSHOT_S50:
            case CameraRawCodec.CameraModelIDs.CANON_POWERSHOT_S60:
            case CameraRawCodec.CameraModelIDs.CANON_POWERSHOT_S70:
            case CameraRawCodec.CameraModelIDs.CANON_EOS_300D_DIGITAL:
                D = new WOB.NOB(LoadBlockHuffman);
                return;
            case CameraRawCodec.CameraModelIDs.CANON_POWERSHOT_600:
                D = new WOB.NOB(OB);
                return;
            case CameraRawCodec.CameraModelIDs.CANON_POWERSHOT_A5:
            case CameraRawCodec.CameraModelIDs.CANON_POWERSHOT_PRO70:
            case CameraRawCodec.CameraModelIDs.CANON_POWERSHOT_A50:
            case CameraRawCodec.CameraModelIDs.CANON_POWERSHOT_A5Zoom:
                D = new WOB.NOB(RB);
                return;
            case CameraRawCodec.CameraModelIDs.CANON_POWERSHOT_A460:
            case CameraRawCodec.CameraModelIDs.CANON_POWERSHOT_A610:
            case CameraRawCodec.CameraModelIDs.CANON_POWERSHOT_A620:
            case CameraRawCodec.CameraModelIDs.CANON_POWERSHOT_A630:
            case CameraRawCodec.CameraModelIDs.CANON_POWERSHOT_A640:
            case CameraRawCodec.CameraModelIDs.CANON_POWERSHOT_A720:
            case CameraRawCodec.CameraModelIDs.CANON_POWERSHOT_S2_IS:
            case CameraRawCodec.CameraModelIDs.CANON_POWERSHOT_S3_IS:
                D = new WOB.NOB(QB);
                return;
            case CameraRawCodec.CameraModelIDs.CANON_POWERSHOT_A470:
            case CameraRawCodec.CameraModelIDs.CANON_POWERSHOT_A530:
            case CameraRawCodec.CameraModelIDs.CANON_POWERSHOT_A650:
            case CameraRawCodec.CameraModelIDs.CANON_POWERSHOT_SD300:
            case CameraRawCodec.CameraModelIDs.CANON_POWERSHOT_SX110IS:
                D = new WOB.NOB(PB);
                return;
            case CameraRawCodec.CameraModelIDs.LEICA_DIGILUX2:
                D = new WOB.NOB(Y);
                return;
            case CameraRawCodec.CameraModelIDs.PANASONIC_DMC_FZ30:
            case CameraRawCodec.CameraModelIDs.PANASONIC_DMC_FZ50:
            case CameraRawCodec.CameraModelIDs.PANASONIC_DMC_L1:
            case CameraRawCodec.CameraModelIDs.PANASONIC_DMC_LX1:
            case CameraRawCodec.CameraModelIDs.PANASONIC_DMC_LX2:
                D = new WOB.NOB(Y);
                return;
            case CameraRawCodec.CameraModelIDs.PANASONIC_DMC_FZ18:
            case CameraRawCodec.CameraModelIDs.PANASONIC_DMC_FZ8:
                D = new WOB.NOB(X);
                return;
            case CameraRawCodec.CameraModelIDs.PANASONIC_DMC_L10:
                D = new WOB.NOB(W);
                return;
            case CameraRawCodec.CameraModelIDs.PANASONIC_DMC_FX150:
            case CameraRawCodec.CameraModelIDs.PANASONIC_DMC_FZ28:
            case CameraRawCodec.CameraModelIDs.PANASONIC_DMC_FZ35:
            case CameraRawCodec.CameraModelIDs.PANASONIC_DMC_FZ38:
            case CameraRawCodec.CameraModelIDs.PANASONIC_DMC_G1:
            case CameraRawCodec.CameraModelIDs.PANASONIC_DMC_GH1:
            case CameraRawCodec.CameraModelIDs.PANASONIC_DMC_G2:
            case CameraRawCodec.CameraModelIDs.PANASONIC_DMC_LX3:
                D = new WOB.NOB(HB);
                return;
            case CameraRawCodec.CameraModelIDs.LEAF_DCB2:
            case CameraRawCodec.CameraModelIDs.LEAF_3024x1944:
            case CameraRawCodec.CameraModelIDs.LEAF_VOLARE:
            case CameraRawCodec.CameraModelIDs.LEAF_CANTARE:
                D = new WOB.NOB(CB);
                return;
            case CameraRawCodec.CameraModelIDs.LEAF_CATCHLIGHT:
                D = new WOB.NOB(EB);
                return;
            case CameraRawCodec.CameraModelIDs.LEAF_VALEO6:
            case CameraRawCodec.CameraModelIDs.LEAF_VALEO11:
            case CameraRawCodec.CameraModelIDs.LEAF_VALEO22:
            case CameraRawCodec.CameraModelIDs.LEAF_VALEO17:
            case CameraRawCodec.CameraModelIDs.LEAF_CMOST:
                D = new WOB.NOB(Y);
                return;
            case CameraRawCodec.CameraModelIDs.LEAF_APTUS_17:
            case CameraRawCodec.CameraModelIDs.LEAF_APTUS_22:
            case CameraRawCodec.CameraModelIDs.LEAF_APTUS_54S:
            case CameraRawCodec.CameraModelIDs.LEAF_APTUS_65:
            case CameraRawCodec.CameraModelIDs.LEAF_APTUS_65S:
            case CameraRawCodec.CameraModelIDs.LEAF_APTUS_75:
            case CameraRawCodec.CameraModelIDs.LEAF_APTUS_75S:
            case CameraRawCodec.CameraModelIDs.LEAF_AFI_7:
                HPB.FPB leaf = (HPB.FPB)rawInfo;
                // GF of 0 or 1 goes through WNB via Y; any other value copies the embedded image
                // with O.
                if (leaf.GF == 0 || leaf.GF == 1)
                {
                    D = new WOB.NOB(Y);
                }
                else
                {
                    D = new WOB.NOB(O);
                }

                return;
            case CameraRawCodec.CameraModelIDs.MAMIYA_ZD:
                D = new WOB.NOB(GB);
                return;
            case CameraRawCodec.CameraModelIDs.AVT_F_080C:
            case CameraRawCodec.CameraModelIDs.AVT_F_145C:
            case CameraRawCodec.CameraModelIDs.AVT_F_510C:
                D = new WOB.NOB(FB);
                return;
            case CameraRawCodec.CameraModelIDs.AVT_F_510C_unpacked:
            case CameraRawCodec.CameraModelIDs.AVT_F_810C:
                D = new WOB.NOB(EB);
                return;
            case CameraRawCodec.CameraModelIDs.CASIO_EX_P505:
            case CameraRawCodec.CameraModelIDs.CASIO_EX_P600:
            case CameraRawCodec.CameraModelIDs.CASIO_EX_P700:
            case CameraRawCodec.CameraModelIDs.CASIO_EX_S100:
            case CameraRawCodec.CameraModelIDs.CASIO_EX_Z50:
            case CameraRawCodec.CameraModelIDs.CASIO_EX_Z55:
            case CameraRawCodec.CameraModelIDs.CASIO_QV_R41:
            case CameraRawCodec.CameraModelIDs.CASIO_QV_R51:
                D = new WOB.NOB(GB);
                return;
            case CameraRawCodec.CameraModelIDs.CASIO_QV_4000:
                // This is the only case that changes the stream itself, setting FC to XY.B before
                // EB reads the samples.
                this.stream.FC = XY.B;
                D = new WOB.NOB(EB);
                return;
            case CameraRawCodec.CameraModelIDs.IMACON:
                D = new WOB.NOB(EB);
                return;
            case CameraRawCodec.CameraModelIDs.PHASEONE_H10:
            case CameraRawCodec.CameraModelIDs.PHASEONE_H20:
            case CameraRawCodec.CameraModelIDs.PHASEONE_H25:
            case CameraRawCodec.CameraModelIDs.PHASEONE_LIGHTPHASE:
            case CameraRawCodec.CameraModelIDs.PHASEONE_P20:
            case CameraRawCodec.CameraModelIDs.PHASEONE_P25:
            case CameraRawCodec.CameraModelIDs.PHASEONE_P30:
            case CameraRawCodec.CameraModelIDs.PHASEONE_P40PLUS:
            case CameraRawCodec.CameraModelIDs.PHASEONE_P45PLUS:
            case CameraRawCodec.CameraModelIDs.PHASEONE_P65PLUS:
                // JC below 3 selects the unpacked reader S; otherwise the compressed reader T is
                // used.
                if (((KPB.IPB)Info).JC < 3)
                {
                    D = new WOB.NOB(S);
                }
                else
                {
                    D = new WOB.NOB(T);
                }

                return;
            // Unlisted models leave D as it was, which is null for a freshly built WOB.
            default:
                return;
            }
        }

        /// <summary>
        /// A binary tree node for Huffman decoding. Inner nodes have both children, E for bit 0 and
        /// F for bit 1, and leaves carry the decoded value in D. Decoders test only E to tell an
        /// inner node from a leaf.
        /// </summary>
        internal class QNB
        {
            private WOB.QNB left;
            private WOB.QNB right;
            private int value;

            /// <summary>
            /// Used only for child nodes while building, so every child starts empty with value 0.
            /// </summary>
            private QNB()
            {
                this.Reset();
            }

            public QNB(byte[] A)
            {
                this.Reset();
                this.Build(this, A);
            }

            public int D
            {
                get
                {
                    return value;
                }

                set
                {
                    this.value = value;
                }
            }

            public WOB.QNB E
            {
                get
                {
                    return this.left;
                }

                set
                {
                    this.left = value;
                }
            }

            public WOB.QNB F
            {
                get
                {
                    return right;
                }

                set
                {
                    right = value;
                }
            }

            private void Reset()
            {
                value = 0;
                right = null;
                this.left = null;
            }

            /// <summary>
            /// Builds a canonical code tree from a table whose bytes 0–15 count codes of lengths
            /// 1–16 and whose bytes from index 16 on list the symbols. index is the next symbol to
            /// place; summing counts until the total exceeds index gives that symbol's code length.
            /// A node shallower than that length gets two children, filled left first. A node at
            /// that depth becomes a leaf taking table[16 + index].
            /// </summary>
            private void Build(WOB.QNB node, byte[] table, ref int index, int depth)
            {
                int total;
                int length;
                total = length = 0;
                // Example with counts 0, 1, 2 for lengths 1–3: symbol 0 has length 2 and becomes
                // leaf 00. Symbols 1 and 2 have length 3 and take 010 and 011, since left subtrees
                // fill first. The root's right child finds no symbol left and stays an empty leaf.
                while (total <= index && length < 16)
                {
                    total += table[length++];
                }

                // When every symbol is already placed, the total never exceeds index. The node is
                // then left childless with D 0, and a decoder reaching it takes 0 as the leaf
                // value.
                if (total > index)
                {
                    if (depth < length)
                    {
                        node.E = new WOB.QNB();
                        this.Build(node.E, table, ref index, depth + 1);
                        node.F = new WOB.QNB();
                        this.Build(node.F, table, ref index, depth + 1);
                    }
                    else
                    {
                        int symbolOffset = 16;
                        int position;
                        int current;
                        index = (current = index) + 1;
                        position = symbolOffset + current;
                        // A table shorter than its counts claim yields 0 for the missing symbols
                        // instead of an index error.
                        if (position < table.Length)
                        {
                            node.D = table[position];
                        }
                        else
                        {
                            node.D = 0;
                        }
                    }
                }
            }

            private void Build(WOB.QNB node, byte[] table)
            {
                int index = 0;
                this.Build(node, table, ref index, 0);
            }
        }

        /// <summary>
        /// Pairs a QNB tree with an SNB bit reader over the stream and decodes one signed
        /// difference per call. E swaps the tree while keeping the reader's position.
        /// </summary>
        internal class RNB
        {
            private WOB.QNB tree;
            private WOB.SNB reader;

            public RNB(FH stream, byte[] table)
            {
                this.tree = new WOB.QNB(table);
                this.reader = new WOB.SNB(stream);
            }

            /// <summary>
            /// Walks the tree one bit at a time, then reads as many bits as the leaf value says and
            /// sign-extends: a value whose top bit is clear becomes value - 2^length + 1. With
            /// length 3, bits 010 give 2 - 8 + 1 = -5, 101 stays 5, and length 0 gives 0. Negative
            /// results come back as wrapped uint values, which callers add into ushort predictors,
            /// so the wrap cancels.
            /// </summary>
            public uint C()
            {
                uint value;
                int length;
                WOB.QNB node = this.tree;
                while (node.E != null)
                {
                    if (this.reader.I(1) == 0)
                    {
                        node = node.E;
                    }
                    else
                    {
                        node = node.F;
                    }
                }

                length = node.D;
                value = this.reader.I(length);
                if ((value & (1 << length - 1)) == 0)
                {
                    value = (uint)(value - (1 << (int)length) + 1);
                }

                return value;
            }

            /// <summary>
            /// Like C, but the leaf packs the length in its low 4 bits and a shift in its high 4.
            /// Only length - shift bits are read, then a 1 is appended and the result is shifted.
            /// For example, length 5, shift 2 and bits 101 give ((5 &lt;&lt; 1) + 1) &lt;&lt; 2
            /// &gt;&gt; 1 = 22, which keeps its sign since bit 4 is set. With shift 0 this reduces
            /// to the plain read.
            /// </summary>
            public uint D()
            {
                uint value;
                int length;
                int shift;
                WOB.QNB node = this.tree;
                while (node.E != null)
                {
                    if (this.reader.I(1) == 0)
                    {
                        node = node.E;
                    }
                    else
                    {
                        node = node.F;
                    }
                }

                length = node.D & 15;
                shift = node.D >> 4;
                value = ((this.reader.I(length - shift) << 1) + 1) << shift >> 1;
                if ((value & (1 << length - 1)) == 0)
                {
                    value = (uint)(value - (1 << (int)length) + 1);
                }

                return value;
            }

            /// <summary>
            /// Replaces only the tree. The reader and its buffered bits stay, so decoding continues
            /// at the same bit position.
            /// </summary>
            public void E(byte[] A)
            {
                this.tree = new WOB.QNB(A);
            }
        }

        /// <summary>
        /// Reads a stream most significant bit first, through a 4096-byte chunk and a 32-bit buffer
        /// that Fill keeps topped up to at least 25 bits. Optionally, the byte following each 255
        /// byte is skipped. Past the end of the stream it supplies zero bytes instead of failing.
        /// </summary>
        internal class SNB
        {
            private const int BitWidth = 32;
            private const int ChunkSize = 4096;
            private FH source;
            /// <summary>
            /// -1 means no chunk is loaded yet, and -2 that no bytes were left at the last refill;
            /// any other value indexes chunk.
            /// </summary>
            private int position = -1;
            private byte[] chunk;
            private uint bitBuffer;
            private int bitCount;
            private bool skipStuffedBytes;

            public SNB(FH stream)
            {
                this.skipStuffedBytes = false;
                this.source = stream;
                this.Reset();
            }

            public SNB(FH stream, bool skipStuffedBytes)
            {
                this.skipStuffedBytes = skipStuffedBytes;
                this.source = stream;
                this.Reset();
            }

            /// <summary>
            /// Returns the next A bits as an unsigned value. A can be at most 25, since Fill only
            /// guarantees that many, and A of 0 returns 0 without touching the buffer. Shifting
            /// left by 32 - bitCount puts the oldest unread bit at bit 31, and shifting right by 32
            /// - A keeps A bits; for example, bitCount 28 and A 3 give the bits at positions 27–25.
            /// </summary>
            public uint I(int A)
            {
                if (A == 0)
                {
                    return 0;
                }

                if (bitCount == 0)
                {
                    this.Fill();
                }

                uint value = (uint)((bitBuffer << (BitWidth - bitCount)) >> (BitWidth - A));
                bitCount -= A;
                // Refilling right after each read keeps at least 25 bits ready for the next call.
                this.Fill();
                return value;
            }

            /// <summary>
            /// Loads up to 4096 bytes with PC. When RB rejects a full chunk, the length shrinks to
            /// QB - PB, and a zero length sets position -2 so that NextByte returns 0 from then on.
            /// </summary>
            private void FillChunk()
            {
                long length = (long)ChunkSize;
                if (source.RB(source.PB + length))
                {
                    position = 0;
                }
                else
                {
                    global::A.BN.O(chunk, (byte)0);
                    length = source.QB - source.PB;
                    if (length == 0)
                    {
                        position = -2;
                    }
                    else
                    {
                        position = 0;
                    }
                }

                chunk = source.PC((int)length);
            }

            private byte NextByte()
            {
                byte value = 0;
                // After a short final chunk, position stops at chunk.Length and never reaches
                // 4096, so no refill happens. The length check below then yields 0 for every
                // further byte.
                if (position == -1 || position == ChunkSize)
                {
                    this.FillChunk();
                }

                if (position != -2 && chunk.Length > position)
                {
                    byte[] data = chunk;
                    int current;
                    position = (current = position) + 1;
                    value = data[current];
                }

                return value;
            }

            /// <summary>
            /// Shifts whole bytes in at the bottom until at least 25 bits are held. At most 24 bits
            /// are held before each shift, so the kept bits fit in 32 and only consumed bits fall
            /// off the top.
            /// </summary>
            private void Fill()
            {
                while (bitCount < 25)
                {
                    byte value = this.NextByte();
                    bitBuffer = (uint)((bitBuffer << 8) + value);
                    // In stuffed mode the byte after a 255 is read and discarded. The 255 itself
                    // still enters the buffer and counts as 8 bits.
                    if (value == 255 && skipStuffedBytes)
                    {
                        this.NextByte();
                    }

                    bitCount += 8;
                }
            }

            /// <summary>
            /// Drops all buffered bits and refills from the following bytes.
            /// </summary>
            public void M()
            {
                this.bitBuffer = 0;
                this.bitCount = 0;
                this.Fill();
            }

            private void Reset()
            {
                this.position = -1;
            }
        }

        /// <summary>
        /// Decodes through the TIFF filter. The constructor chooses, per model ID, a delegate that
        /// builds or reads a TIFF header, and optionally a byte order for the stream and a
        /// channel-depth change for afterwards; O runs them in that order. Every model ID that
        /// SelectLoader sends to Y has a case here, so readHeader is set on that path.
        /// </summary>
        internal class WNB
        {
            private delegate XY ByteOrderProvider();
            private delegate void PageProcessor(ImageGear.Core.ImGearRasterPage page);
            private delegate void HeaderReader(FH Stream);
            private KY tiffFilter;
            private HY header;
            private CameraRawCodec.VMB rawInfo;
            private WOB.WNB.HeaderReader readHeader;
            private WOB.WNB.PageProcessor postProcess;
            private WOB.WNB.ByteOrderProvider byteOrder;

            public WNB(CameraRawCodec.VMB info)
            {
                rawInfo = info;
                // The filter is cast to GTB on retrieval, and the header readers later cast OO's
                // result to GTB.WSB to change its fields.
                this.tiffFilter = (GTB)ImageGear.Formats.ImGearFileFormats.Filters.Get(ImageGear.Formats.ImGearFormats.TIFF);
                CameraRawCodec.CameraModelIDs model = rawInfo.TE.C;
                switch (model)
                {
                case CameraRawCodec.CameraModelIDs.FUJI_FINEPIX_S5100:
                case CameraRawCodec.CameraModelIDs.FUJI_FINEPIX_S5500:
                    byteOrder = new WOB.WNB.ByteOrderProvider(this.LittleEndian);
                    readHeader = new WOB.WNB.HeaderReader(this.CreateUncompressedHeader);
                    return;
                case CameraRawCodec.CameraModelIDs.LEAF_VALEO6:
                case CameraRawCodec.CameraModelIDs.LEAF_VALEO11:
                case CameraRawCodec.CameraModelIDs.LEAF_VALEO22:
                case CameraRawCodec.CameraModelIDs.LEAF_VALEO17:
                case CameraRawCodec.CameraModelIDs.LEAF_APTUS_17:
                case CameraRawCodec.CameraModelIDs.LEAF_APTUS_22:
                case CameraRawCodec.CameraModelIDs.LEAF_APTUS_54S:
                case CameraRawCodec.CameraModelIDs.LEAF_APTUS_65:
                case CameraRawCodec.CameraModelIDs.LEAF_APTUS_65S:
                case CameraRawCodec.CameraModelIDs.LEAF_APTUS_75:
                case CameraRawCodec.CameraModelIDs.LEAF_APTUS_75S:
                case CameraRawCodec.CameraModelIDs.LEAF_AFI_7:
                case CameraRawCodec.CameraModelIDs.LEAF_CMOST:
                    readHeader = new WOB.WNB.HeaderReader(this.ReadLeafHeader);
                    return;
                case CameraRawCodec.CameraModelIDs.LEICA_DIGILUX2:
                case CameraRawCodec.CameraModelIDs.NIKON_D300:
                case CameraRawCodec.CameraModelIDs.PANASONIC_DMC_FZ30:
                case CameraRawCodec.CameraModelIDs.PANASONIC_DMC_FZ50:
                case CameraRawCodec.CameraModelIDs.PANASONIC_DMC_L1:
                case CameraRawCodec.CameraModelIDs.PANASONIC_DMC_LX1:
                case CameraRawCodec.CameraModelIDs.PANASONIC_DMC_LX2:
                    readHeader = new WOB.WNB.HeaderReader(this.CreateUncompressedHeader);
                    postProcess = new WOB.WNB.PageProcessor(this.ChangeDepth);
                    return;
                case CameraRawCodec.CameraModelIDs.MINOLTA_DIMAGE_5:
                case CameraRawCodec.CameraModelIDs.MINOLTA_DIMAGE_7:
                case CameraRawCodec.CameraModelIDs.MINOLTA_DIMAGE_7Hi:
                    readHeader = new WOB.WNB.HeaderReader(this.CreateUncompressedHeader);
                    postProcess = new WOB.WNB.PageProcessor(this.ChangeDepthScaled);
                    return;
                case CameraRawCodec.CameraModelIDs.OLYMPUS_E1:
                case CameraRawCodec.CameraModelIDs.OLYMPUS_E10:
                case CameraRawCodec.CameraModelIDs.OLYMPUS_E20:
                case CameraRawCodec.CameraModelIDs.OLYMPUS_E400:
                case CameraRawCodec.CameraModelIDs.OLYMPUS_E300:
                case CameraRawCodec.CameraModelIDs.OLYMPUS_E330:
                    readHeader = new WOB.WNB.HeaderReader(this.ReadTiffHeader);
                    postProcess = new WOB.WNB.PageProcessor(this.ChangeDepth);
                    return;
                case CameraRawCodec.CameraModelIDs.PENTAX_ISTD:
                case CameraRawCodec.CameraModelIDs.PENTAX_ISTDS:
                case CameraRawCodec.CameraModelIDs.PENTAX_ISTDS2:
                case CameraRawCodec.CameraModelIDs.PENTAX_ISTDL2:
                case CameraRawCodec.CameraModelIDs.PENTAX_K100D:
                case CameraRawCodec.CameraModelIDs.PENTAX_K110D:
                case CameraRawCodec.CameraModelIDs.SAMSUNG_GX1S:
                case CameraRawCodec.CameraModelIDs.PENTAX_ISTDL:
                    readHeader = new WOB.WNB.HeaderReader(this.ReadPentaxHeader);
                    postProcess = new WOB.WNB.PageProcessor(this.ChangeDepthScaled);
                    return;
                case CameraRawCodec.CameraModelIDs.SONY_DSC_R1:
                    readHeader = new WOB.WNB.HeaderReader(this.CreateUncompressedHeader);
                    byteOrder = new WOB.WNB.ByteOrderProvider(this.BigEndian);
                    return;
                default:
                    return;
                }
            }

            private XY BigEndian()
            {
                return XY.B;
            }

            private XY LittleEndian()
            {
                return XY.A;
            }

            /// <summary>
            /// Converts channel depths to Info.JE through
            /// ImGearRasterProcessing.ChangeChannelDepths with its last argument true. ChangeDepth
            /// differs only by passing false.
            /// </summary>
            private void ChangeDepthScaled(ImageGear.Core.ImGearRasterPage page)
            {
                ImageGear.Core.ImGearRasterPage target = page;
                int[] depths = new int[1];
                depths[0] = rawInfo.JE;
                ImageGear.Processing.ImGearRasterProcessing.ChangeChannelDepths(target, depths, true);
            }

            private void ChangeDepth(ImageGear.Core.ImGearRasterPage page)
            {
                ImageGear.Core.ImGearRasterPage target = page;
                int[] depths = new int[1];
                depths[0] = rawInfo.JE;
                ImageGear.Processing.ImGearRasterProcessing.ChangeChannelDepths(target, depths, false);
            }

            /// <summary>
            /// Parses a TIFF header from WL's metadata child with ID 20, then sets YH to false and
            /// VH to LSB value 1. If that child is missing or is not an ImGearMetadataTree, header
            /// stays null and O raises ERR_UNSUPPORTED.
            /// </summary>
            private void ReadLeafHeader(FH stream)
            {
                ImageGear.Core.ImGearMetadataNode node = rawInfo.WL.Children.LookUp(20);
                if (node != null)
                {
                    if (node is ImageGear.Core.ImGearMetadataTree)
                    {
                        DY metadata = new DY { A = new ImageGear.Core.ImGearMetadataHead(ImageGear.Formats.ImGearMetadataFormats.TIFF) { Child = node } };
                        header = this.tiffFilter.OO(stream, 0, false, ((KY)this.tiffFilter).MO(), metadata, new ImageGear.Formats.ImGearLoadOptions());
                        GTB.WSB tiffHeader = (GTB.WSB)header;
                        tiffHeader.YH = false;
                        tiffHeader.VH = (GTB.LSB)1;
                    }
                }
            }

            /// <summary>
            /// The same parse, without changing the header afterwards.
            /// </summary>
            private void ReadTiffHeader(FH stream)
            {
                ImageGear.Core.ImGearMetadataNode node = rawInfo.WL.Children.LookUp(20);
                if (node != null && node is ImageGear.Core.ImGearMetadataTree)
                {
                    DY metadata = new DY { A = new ImageGear.Core.ImGearMetadataHead(ImageGear.Formats.ImGearMetadataFormats.TIFF) { Child = node } };
                    header = this.tiffFilter.OO(stream, 0, false, ((KY)this.tiffFilter).MO(), metadata, new ImageGear.Formats.ImGearLoadOptions());
                }
            }

            /// <summary>
            /// Parses the ID-20 metadata like ReadTiffHeader. It then sets JE[0] to 16 for one
            /// model ID and sets compression to Uncompressed for all others.
            /// </summary>
            private void ReadPentaxHeader(FH stream)
            {
                ImageGear.Core.ImGearMetadataNode node = rawInfo.WL.Children.LookUp(20);
                if (node != null)
                {
                    if (node is ImageGear.Core.ImGearMetadataTree)
                    {
                        DY metadata = new DY { A = new ImageGear.Core.ImGearMetadataHead(ImageGear.Formats.ImGearMetadataFormats.TIFF) { Child = node } };
                        GTB.WSB tiffHeader = (GTB.WSB)this.tiffFilter.OO(stream, 0, false, ((KY)this.tiffFilter).MO(), metadata, new ImageGear.Formats.ImGearLoadOptions());
                        if (rawInfo.TE.C == CameraRawCodec.CameraModelIDs.PENTAX_ISTD)
                        {
                            tiffHeader.JE[0] = 16;
                        }
                        else
                        {
                            tiffHeader.VG = ImageGear.Formats.TIF.ImGearTIFFCompression.Uncompressed;
                        }

                        header = tiffHeader;
                    }
                }
            }

            /// <summary>
            /// Builds a header from Info alone instead of parsing one. Info.FE goes into L and SH,
            /// Info.GE into K, compression is Uncompressed, JE is {16}, QH is 1 and GH is
            /// {Info.LE}. Six model IDs also get MIN_IS_BLACK photometric interpretation.
            /// </summary>
            private void CreateUncompressedHeader(FH stream)
            {
                GTB.WSB tiffHeader = new GTB.WSB();
                tiffHeader.L = rawInfo.FE;
                tiffHeader.K = rawInfo.GE;
                tiffHeader.VG = ImageGear.Formats.TIF.ImGearTIFFCompression.Uncompressed;
                GTB.WSB depthTarget = tiffHeader;
                int[] depths = new int[1];
                depths[0] = 16;
                depthTarget.JE = depths;
                tiffHeader.QH = 1;
                GTB.WSB offsetTarget = tiffHeader;
                int[] offsets = new int[1];
                offsets[0] = rawInfo.LE;
                offsetTarget.GH = offsets;
                tiffHeader.SH = tiffHeader.L;
                if (rawInfo.TE.C == CameraRawCodec.CameraModelIDs.MINOLTA_DIMAGE_5
            || rawInfo.TE.C == CameraRawCodec.CameraModelIDs.MINOLTA_DIMAGE_7
            || rawInfo.TE.C == CameraRawCodec.CameraModelIDs.MINOLTA_DIMAGE_7Hi
            || rawInfo.TE.C == CameraRawCodec.CameraModelIDs.SONY_DSC_R1
            || rawInfo.TE.C == CameraRawCodec.CameraModelIDs.FUJI_FINEPIX_S5100
            || rawInfo.TE.C == CameraRawCodec.CameraModelIDs.FUJI_FINEPIX_S5500)
                {
                    tiffHeader.RH = ImageGear.Formats.ImGearPhotoInterpretations.MIN_IS_BLACK;
                }

                header = tiffHeader;
            }

            /// <summary>
            /// Order matters here. The header is read first, the byte order is applied to the
            /// stream before QO decodes, and post-processing runs on the filled page. A null header
            /// raises ERR_UNSUPPORTED through ImGearException.ThrowError.
            /// </summary>
            public void O(FH A, ImageGear.Core.ImGearRasterPage B)
            {
                readHeader(A);
                if (byteOrder != null)
                {
                    A.FC = byteOrder();
                }

                if (this.header != null)
                {
                    this.tiffFilter.QO(B, A, this.header);
                }
                else
                {
                    ImageGear.Core.ImGearException.ThrowError(ImageGear.Core.ImGearErrorCodes.ERR_UNSUPPORTED, XRB.B(2170));
                }

                if (postProcess != null)
                {
                    postProcess(B);
                }
            }
        }

        /// <summary>
        /// Reads strip-organised 16-bit data into a new DIB and installs it as page.YB, so the
        /// page's original DIB is not the one filled.
        /// </summary>
        private class PlanarLoader
        {
            private FH stream;
            private ImageGear.Core.ImGearRasterPage page;
            private SK dib;
            private HPB.FPB leaf;

            public PlanarLoader(FH stream, ImageGear.Core.ImGearRasterPage page, CameraRawCodec.VMB info)
            {
                this.stream = stream;
                this.page = page;
                this.dib = (SK)this.page.DIB;
                leaf = (HPB.FPB)info;
            }

            /// <summary>
            /// When TE.E is MMB.A, the output keeps Dib's colour space and depths, is EE by DE in
            /// size, interleaves KE planes, and crops HE rows and IE columns. Otherwise a single
            /// 16-bit grey plane of GE by FE is made without cropping.
            /// </summary>
            public void Load()
            {
                int planes = leaf.KE;
                ImageGear.Core.ImGearDIB target;
                int top = leaf.HE;
                int left = leaf.IE;
                int height = leaf.DE;
                int width = leaf.EE;
                if (leaf.TE.E == CameraRawCodec.MMB.A)
                {
                    target = ImageGear.Core.ImGearDIB.M(width, height, ((ImageGear.Core.ImGearDIB)dib).ColorSpace, ((ImageGear.Core.ImGearDIB)dib).ChannelDepths, true);
                }
                else
                {
                    planes = 1;
                    top = left = 0;
                    height = leaf.FE;
                    width = leaf.GE;
                    int newWidth = width;
                    int newHeight = height;
                    ImageGear.Core.ImGearColorSpace colorSpace = new ImageGear.Core.ImGearColorSpace(ImageGear.Core.ImGearColorSpaceIDs.Gy);
                    int[] depths = new int[1];
                    depths[0] = 16;
                    target = ImageGear.Core.ImGearDIB.M(newWidth, newHeight, colorSpace, depths, true);
                }

                // stripIndex is not reset between planes, so PF must list one entry per QF rows
                // for every plane in turn.
                int stripIndex = 0;
                short[] line = new short[leaf.GE];
                for (int plane = 0; plane < planes; plane++)
                {
                    for (int row = 0; row < leaf.FE; row++)
                    {
                        // At the start of each QF-row strip, SB moves to the next PF entry; with
                        // QF 64, rows 0, 64 and 128 each begin a new strip.
                        if (row % leaf.QF == 0)
                        {
                            this.stream.SB((long)leaf.PF[stripIndex++], EZ.A);
                        }

                        // A full line of GE samples is read for every row, including rows outside
                        // the crop, so the reads stay in step with the file.
                        this.stream.VB(line, 0, line.Length);
                        if (row >= top && row < height + top)
                        {
                            ImageGear.Core.ImGearArrayRef targetRef = target.GetRaster(row - top);
                            short[] data = (short[])targetRef.Content;
                            for (int col = 0; col < width; col++)
                            {
                                // Interleaves planes: sample col of plane p goes to col * planes +
                                // p, so with 3 planes, col 2 of plane 1 lands at 7.
                                data[targetRef.Offset + col * planes + plane] = line[col + left];
                            }
                        }
                    }
                }

                page.YB = target;
            }
        }

        /// <summary>
        /// Reads Info.GE * Info.FE samples with one VB call into raster 0's array, which must hold
        /// all rows back to back.
        /// </summary>
        private class BlockLoader
        {
            private FH stream;
            private SK dib;
            private CameraRawCodec.VMB rawInfo;

            public BlockLoader(FH stream, SK dib, CameraRawCodec.VMB info)
            {
                this.stream = stream;
                this.dib = dib;
                this.rawInfo = info;
            }

            public void Load()
            {
                this.stream.SB((long)rawInfo.LE, EZ.A);
                // Only this model ID sets FC to XY.A before the read.
                if (rawInfo.TE.C == CameraRawCodec.CameraModelIDs.FUJI_FINEPIX_S200EXR)
                {
                    this.stream.FC = XY.A;
                }

                FH source = this.stream;
                ImageGear.Core.ImGearArrayRef target = ((ImageGear.Core.ImGearDIB)dib).GetRaster(0);
                source.VB((short[])target.Content, 0, rawInfo.GE * rawInfo.FE);
            }
        }

        /// <summary>
        /// Reads Info.EE samples per row for Info.DE rows from a frame Info.GE samples wide. It
        /// skips HE rows and IE samples at the start, and the unread part of each row.
        /// </summary>
        private class UnpackedLoader
        {
            private FH stream;
            private SK dib;
            private CameraRawCodec.VMB rawInfo;

            public UnpackedLoader(FH stream, SK dib, CameraRawCodec.VMB info)
            {
                this.stream = stream;
                this.dib = dib;
                this.rawInfo = info;
            }

            public void Load()
            {
                this.stream.SB((long)rawInfo.LE, EZ.A);
                // Skips 2 * (HE * GE + IE) bytes, which is HE full rows plus IE samples of two
                // bytes each; HE 2, GE 4000 and IE 10 skip 16020 bytes.
                this.stream.SB((long)(2 * (rawInfo.HE * rawInfo.GE + rawInfo.IE)), EZ.B);
                // An IOException from any read ends loading and leaves the rows filled so far in
                // place.
                try
                {
                    for (int row = 0; row < rawInfo.DE; row++)
                    {
                        ImageGear.Core.ImGearArrayRef target = ((ImageGear.Core.ImGearDIB)dib).GetRaster(row);
                        short[] data = (short[])target.Content;
                        this.stream.VB(data, target.Offset, rawInfo.EE);
                        // Skips the GE - IE - EE samples left in this row plus the IE lead of the
                        // next one, GE - EE samples in total; for GE 4000 and EE 3950 that is 100
                        // bytes.
                        this.stream.SB((long)((rawInfo.GE - rawInfo.EE) * 2), EZ.B);
                    }
                }
                catch (System.IO.IOException)
                {
                }
            }
        }

        /// <summary>
        /// Reads one byte per sample for Info.FE rows of Info.GE. Each byte is stored through a
        /// 256-entry identity curve, into byte or short rasters depending on Dib's depth.
        /// </summary>
        private class EightBitLoader
        {
            private FH stream;
            private SK dib;
            private CameraRawCodec.VMB rawInfo;

            public EightBitLoader(FH stream, SK dib, CameraRawCodec.VMB info)
            {
                this.stream = stream;
                this.dib = dib;
                this.rawInfo = info;
            }

            /// <summary>
            /// Depths below 9 bits mean the raster's Content is a byte array; deeper rasters are
            /// written as short arrays.
            /// </summary>
            private void SetSample(ImageGear.Core.ImGearArrayRef target, short value, int index)
            {
                byte[] bytes;
                if (((ImageGear.Core.ImGearDIB)this.dib).ChannelDepths[0] < 9)
                {
                    bytes = (byte[])target.Content;
                    bytes[target.Offset + index] = (byte)value;
                    return;
                }

                short[] words = (short[])target.Content;
                words[target.Offset + index] = value;
            }

            public void Load()
            {
                // SB receives HE * GE with EZ.A, one byte per skipped sample; Info.LE is not
                // added.
                this.stream.SB((long)(rawInfo.HE * rawInfo.GE), EZ.A);
                byte[] line = new byte[rawInfo.GE];
                // The curve maps each byte to itself, so samples keep their values; an IOException
                // ends loading quietly.
                short[] curve = new short[256];
                for (int index = 0; index < 256; index++)
                {
                    curve[index] = (short)index;
                }

                try
                {
                    for (int row = 0; row < rawInfo.FE; row++)
                    {
                        ImageGear.Core.ImGearArrayRef target = ((ImageGear.Core.ImGearDIB)dib).GetRaster(row);
                        this.stream.VB(line, 0, line.Length);
                        for (int col = 0; col < rawInfo.GE; col++)
                        {
                            SetSample(target, curve[(int)line[col]], col);
                        }
                    }
                }
                catch (System.IO.IOException)
                {
                }
            }
        }

        /// <summary>
        /// Unpacks rows of 12-bit packed samples whose handling varies by model through four
        /// delegates. mapRow turns the read order into a destination row, and prepareRow can
        /// reposition before a row. filterBuffer can rewrite the bytes read, and finishRow can skip
        /// padding after the row.
        /// </summary>
        private class PackedLoader
        {
            public delegate void BufferFilter(ref byte[] buffer);
            public delegate int RowMapper(int irow);
            public delegate void RowPreparer(int row);
            public delegate void RowFinisher();
            private int rowWidth;
            private FH stream;
            private SK dib;
            private CameraRawCodec.VMB rawInfo;
            public WOB.PackedLoader.RowFinisher finishRow;
            public WOB.PackedLoader.RowPreparer prepareRow;
            public WOB.PackedLoader.RowMapper mapRow;
            public WOB.PackedLoader.BufferFilter filterBuffer;

            public PackedLoader(FH stream, SK dib, CameraRawCodec.VMB info)
            {
                this.dib = dib;
                this.stream = stream;
                this.rawInfo = info;
                int width;
                // Two model IDs use GE as the row width; all others use EE.
                if (this.rawInfo.TE.C != CameraRawCodec.CameraModelIDs.NIKON_D100 && this.rawInfo.TE.C != CameraRawCodec.CameraModelIDs.NIKON_D3)
                {
                    width = info.EE;
                }
                else
                {
                    width = info.GE;
                }

                this.rowWidth = width;
                // filterBuffer defaults to the no-op KeepBuffer. It is swapped later only for JNB
                // info whose GF equals LMB.D.
                this.filterBuffer = new WOB.PackedLoader.BufferFilter(this.KeepBuffer);
                CameraRawCodec.CameraModelIDs model = this.rawInfo.TE.C;
                switch (model)
                {
                case CameraRawCodec.CameraModelIDs.KODAK_P850:
                case CameraRawCodec.CameraModelIDs.KODAK_P880:
                case CameraRawCodec.CameraModelIDs.KODAK_DCS760C:
                case CameraRawCodec.CameraModelIDs.KODAK_DCS_Pro_14n:
                case CameraRawCodec.CameraModelIDs.KODAK_DCS_Pro_14nx:
                case CameraRawCodec.CameraModelIDs.KODAK_DCS_Pro_SLRc:
                case CameraRawCodec.CameraModelIDs.KODAK_DCS_Pro_SLRn:
                case CameraRawCodec.CameraModelIDs.KODAK_DCS720X:
                case CameraRawCodec.CameraModelIDs.MINOLTA_DIMAGE_A1:
                case CameraRawCodec.CameraModelIDs.MINOLTA_DIMAGE_A2:
                case CameraRawCodec.CameraModelIDs.MINOLTA_DIMAGE_5D:
                case CameraRawCodec.CameraModelIDs.MINOLTA_DIMAGE_7D_or_ALPHA:
                case CameraRawCodec.CameraModelIDs.MAMIYA_ZD:
                case CameraRawCodec.CameraModelIDs.CASIO_EX_P505:
                    this.prepareRow = new WOB.PackedLoader.RowPreparer(this.NoPrepare);
                    this.mapRow = new WOB.PackedLoader.RowMapper(this.SameRow);
                    return;
                case CameraRawCodec.CameraModelIDs.OLYMPUS_C5050Z:
                case CameraRawCodec.CameraModelIDs.OLYMPUS_C740UZ:
                case CameraRawCodec.CameraModelIDs.OLYMPUS_C770UZ:
                case CameraRawCodec.CameraModelIDs.OLYMPUS_C5060WZ:
                case CameraRawCodec.CameraModelIDs.OLYMPUS_C8080WZ:
                case CameraRawCodec.CameraModelIDs.OLYMPUS_C7070WZ:
                case CameraRawCodec.CameraModelIDs.OLYMPUS_C70Z_C7000Z:
                case CameraRawCodec.CameraModelIDs.OLYMPUS_SP350:
                case CameraRawCodec.CameraModelIDs.OLYMPUS_SP500UZ:
                case CameraRawCodec.CameraModelIDs.OLYMPUS_SP510UZ:
                case CameraRawCodec.CameraModelIDs.OLYMPUS_SP550UZ:
                case CameraRawCodec.CameraModelIDs.OLYMPUS_SP560UZ:
                    this.prepareRow = new WOB.PackedLoader.RowPreparer(this.SeekInterlaced);
                    this.mapRow = new WOB.PackedLoader.RowMapper(this.InterlacedRow);
                    return;
                case CameraRawCodec.CameraModelIDs.CASIO_EX_P600:
                case CameraRawCodec.CameraModelIDs.CASIO_EX_P700:
                case CameraRawCodec.CameraModelIDs.CASIO_EX_S100:
                case CameraRawCodec.CameraModelIDs.CASIO_EX_Z50:
                case CameraRawCodec.CameraModelIDs.CASIO_EX_Z55:
                case CameraRawCodec.CameraModelIDs.CASIO_QV_R41:
                case CameraRawCodec.CameraModelIDs.CASIO_QV_R51:
                    this.prepareRow = new WOB.PackedLoader.RowPreparer(this.NoPrepare);
                    this.mapRow = new WOB.PackedLoader.RowMapper(this.SameRow);
                    this.finishRow = new WOB.PackedLoader.RowFinisher(this.SkipPadding);
                    return;
                }

                // For models not listed in the switch, JNB info with HN set reads interlaced rows,
                // and everything else maps rows one to one. prepareRow and finishRow stay null on
                // this path, which Load checks for.
                if (this.rawInfo is LNB.JNB)
                {
                    if (((LNB.JNB)this.rawInfo).HN)
                    {
                        this.mapRow = new WOB.PackedLoader.RowMapper(this.InterlacedRow);
                    }
                    else
                    {
                        this.mapRow = new WOB.PackedLoader.RowMapper(this.SameRow);
                    }
                }
                else
                {
                    this.mapRow = new WOB.PackedLoader.RowMapper(this.SameRow);
                }

                if (this.rawInfo is LNB.JNB)
                {
                    if (((LNB.JNB)this.rawInfo).GF == CameraRawCodec.LMB.D)
                    {
                        this.filterBuffer = new WOB.PackedLoader.BufferFilter(this.RemovePadding);
                    }
                }
            }

            public void KeepBuffer(ref byte[] buffer)
            {
            }

            /// <summary>
            /// Removes one byte out of every 16 by moving each run of 15 bytes down. The array
            /// keeps its length, and its tail keeps stale bytes. With rowWidth 3000, RowBytes reads
            /// 4800 bytes, which is 300 groups of 16, leaving 4500 packed bytes.
            /// </summary>
            public void RemovePadding(ref byte[] buffer)
            {
                int target = 0;
                int source = 0;
                while (source < buffer.Length)
                {
                    // Math.Min keeps each copy count within the array measured from target.
                    System.Array.Copy(buffer, source, buffer, target, System.Math.Max(0, System.Math.Min(15, buffer.Length - target)));
                    source += 16;
                    target += 15;
                }
            }

            public int SameRow(int row)
            {
                return row;
            }

            public int InterlacedRow(int row)
            {
                return row * 2 % rawInfo.DE + row / (rawInfo.DE / 2);
            }

            public void NoPrepare(int row)
            {
            }

            /// <summary>
            /// Only mapped rows 0 and 1 reposition. Row 0 goes to Info.LE. Row 1 goes to Info.LE
            /// plus EE * DE * 3 / 4 rounded up to a multiple of 2048 by the &amp; -2048 on the
            /// negated value, so 5000 becomes 6144. With InterlacedRow, row 1 is reached at line DE
            /// / 2.
            /// </summary>
            public void SeekInterlaced(int row)
            {
                if (row < 2)
                {
                    stream.SB((long)(rawInfo.LE - row * (-rawInfo.EE * rawInfo.DE * 3 / 4 & -2048)), EZ.A);
                }
            }

            /// <summary>
            /// Skips GE - (EE + IE) * 3 / 2 bytes after each row when that is positive; for
            /// example, GE 3200, EE 2048 and IE 0 skip 128.
            /// </summary>
            public void SkipPadding()
            {
                long padding = (long)(rawInfo.GE - (rawInfo.EE + rawInfo.IE) * 3 / 2);
                if (padding > 0)
                {
                    stream.SB(padding, EZ.B);
                }
            }

            /// <summary>
            /// Bytes for rowWidth 12-bit samples, rounded up: rowWidth * 3 / 2 plus rowWidth * 3 %
            /// 2. So 5 samples need 7 + 1 = 8 bytes, and 4 samples need 6.
            /// </summary>
            private int PackedRowBytes
            {
                get
                {
                    return rowWidth * 3 / 2 + rowWidth * 3 % 2;
                }
            }

            /// <summary>
            /// Adds rowWidth / 10 bytes for JNB info whose GF equals LMB.D; these are the bytes
            /// RemovePadding later squeezes out.
            /// </summary>
            public int RowBytes()
            {
                int bytes = this.PackedRowBytes;
                if (rawInfo is LNB.JNB)
                {
                    LNB.JNB nikon = (LNB.JNB)rawInfo;
                    if (nikon.GF == CameraRawCodec.LMB.D)
                    {
                        bytes += rowWidth / 10;
                    }
                }

                return bytes;
            }

            /// <summary>
            /// Reads Info.DE rows of RowBytes bytes starting from Info.LE. The three model IDs
            /// tested below get the inline unpacker, and all others use WN.BB. An IOException ends
            /// loading and keeps the rows written so far.
            /// </summary>
            public void Load()
            {
                int row = 0;
                stream.SB((long)rawInfo.LE, EZ.A);
                int rowBytes = RowBytes();
                try
                {
                    for (int line = 0; line < rawInfo.DE; line++)
                    {
                        row = mapRow(line);
                        ImageGear.Core.ImGearArrayRef target = ((ImageGear.Core.ImGearDIB)dib).GetRaster(row);
                        if (prepareRow != null)
                        {
                            // prepareRow receives the mapped row, not the read counter.
                            prepareRow(row);
                        }

                        byte[] buffer = stream.PC(rowBytes);
                        filterBuffer(ref buffer);
                        if (rawInfo.TE.C != CameraRawCodec.CameraModelIDs.OLYMPUS_C770UZ
                    && rawInfo.TE.C != CameraRawCodec.CameraModelIDs.FUJI_FINEPIX_HS10HS11
                    && rawInfo.TE.C != CameraRawCodec.CameraModelIDs.OLYMPUS_C740UZ)
                        {
                            WN.BB(buffer, 0, (short[])target.Content, target.Offset, rowWidth);
                        }
                        else
                        {
                            // The inline unpacker loads 32-bit words whose first byte is least
                            // significant, shifting earlier words up. It takes 12 bits at a time
                            // from the top of the unread part.
                            int bytePos = 0;
                            int sampleBits = 12;
                            int available = 0;
                            int wordBits = 32;
                            ulong value;
                            ulong bitBuffer = 0;
                            for (int col = 0; col < rowWidth; col++)
                            {
                                available -= sampleBits;
                                while (available < 0)
                                {
                                    bitBuffer <<= wordBits;
                                    for (int shift = 0; shift < wordBits; shift += 8)
                                    {
                                        byte next = buffer[bytePos++];
                                        bitBuffer = bitBuffer | ((ulong)next << shift);
                                    }

                                    available += wordBits;
                                }

                                // The shifts keep the 12 bits just above the available unread low
                                // bits. For the first sample, one word is loaded and available
                                // goes from -12 to 20, so bits 20–31 are taken; the second sample
                                // takes bits 8–19. The third loads another word, available becomes
                                // 28, and bits 28–39 take the old word's low 8 bits and the new
                                // word's top 4.
                                value = ((bitBuffer << (64 - sampleBits - available)) >> (64 - sampleBits));
                                ((short[])target.Content)[target.Offset + col] = (short)value;
                            }
                        }

                        if (finishRow != null)
                        {
                            finishRow();
                        }
                    }
                }
                catch (System.IO.IOException)
                {
                }
            }
        }

        /// <summary>
        /// Decodes rows of Info.EE samples in blocks of up to 256 columns. Each block begins with
        /// 4-bit code lengths, two per byte. If any length is above 12, the block is re-read as raw
        /// 12-bit data; otherwise each sample is a variable-length signed difference added to the
        /// predictor of its parity. Output runs sequentially through raster 0's array, mapped
        /// through BG where possible.
        /// </summary>
        private class BlockDiffLoader
        {
            private FH stream;
            private SK dib;
            private XPB.VPB kodak;

            public BlockDiffLoader(FH stream, SK dib, CameraRawCodec.VMB info)
            {
                this.dib = dib;
                this.stream = stream;
                this.kodak = info as XPB.VPB;
            }

            public void Load()
            {
                int row = 0;
                byte value;
                byte[] bitLengths = new byte[256];
                ushort count, index;
                ushort bitCount = 0;
                ushort[] predictors = new ushort[2];
                uint raw = 0;
                long blockStart;
                long bitBuffer = (long)0;
                int sample;
                // output is indexed from 0 with a running counter, so rows are assumed to lie back
                // to back, Info.EE samples each.
                short[] output = ((ImageGear.Core.ImGearDIB)dib).GetRaster(0).Content as short[];
                int outputPos = 0;
                ushort[] rawWords = new ushort[6];
                this.stream.SB((long)kodak.LE, EZ.A);
                try
                {
                    for (; row < kodak.DE; row++)
                    {
                        for (int col = 0; col < kodak.EE; col++)
                        {
                            if ((col & 255) == 0)
                            {
                                // count is the number of columns left, capped at 256. The last
                                // block of a row can be shorter; for example, EE 3012 leaves 196.
                                count = (ushort)(kodak.EE - col);
                                if (count > 256)
                                {
                                    count = 256;
                                }

                                blockStart = this.stream.PB;
                                index = 0;
                                raw = 0;
                                // One byte supplies the lengths of two columns, low nibble first.
                                // A length above 12 sets raw, and the second nibble is then not
                                // stored; raw data does not use lengths.
                                for (; index < count; index += 2)
                                {
                                    value = this.stream.UB();
                                    if ((bitLengths[index] = (byte)(value & 0xf)) <= 12)
                                    {
                                        if ((bitLengths[index + 1] = (byte)(value >> 4)) <= 12)
                                        {
                                            continue;
                                        }
                                    }

                                    raw = 1;
                                }

                                predictors[0] = predictors[1] = 0;
                                bitCount = 0;
                                bitBuffer = 0;
                                // When count % 8 is 4, two bytes are preloaded as 16 bits, first
                                // byte high. A 196-column block qualifies, since 196 % 8 = 4.
                                if ((count % 8) == 4)
                                {
                                    value = this.stream.UB();
                                    bitBuffer = value << 8;
                                    value = this.stream.UB();
                                    bitBuffer += value;
                                    bitCount = 16;
                                }

                                // Raw blocks go back to the block start, so the length bytes are
                                // read again as part of the raw words.
                                if (raw != (uint)0)
                                {
                                    this.stream.SB(blockStart, EZ.A);
                                }
                            }

                            if (raw != (uint)0)
                            {
                                // Each group of eight raw columns uses six 16-bit words. Columns
                                // 2–7 are the words' low 12 bits. Columns 0 and 1 are assembled
                                // from the top nibbles of words 0, 2, 4 and of words 1, 3, 5.
                                switch (col & 7)
                                {
                                case 0:
                                    index = 0;
                                    while (index < 6)
                                    {
                                        rawWords[index] = (ushort)this.stream.HC();
                                        ++index;
                                    }

                                    sample = ((rawWords[0] >> 12) << 8) | ((rawWords[2] >> 12) << 4) | (rawWords[4] >> 12);
                                    break;
                                case 1:
                                    sample = ((rawWords[1] >> 12) << 8) | ((rawWords[3] >> 12) << 4) | (rawWords[5] >> 12);
                                    break;
                                default:
                                    sample = rawWords[(col & 7) - 2] & 4095;
                                    break;
                                }
                            }
                            else
                            {
                                count = bitLengths[col & 255];
                                if (bitCount < count)
                                {
                                    index = 0;
                                    while (index < 32)
                                    {
                                        value = this.stream.UB();
                                        // Four bytes are added above the held bits with shifts of
                                        // bitCount + 8, + 0, + 24 and + 16 (index ^ 8). Each byte
                                        // pair thus enters as a 16-bit value with its first byte
                                        // high, and the earlier pair ends up lower.
                                        bitBuffer += (long)value << (int)(bitCount + (index ^ 8));
                                        index += 8;
                                    }

                                    bitCount += 32;
                                }

                                // Takes the low count bits, then sign-extends: a clear top bit
                                // means value - (2^count - 1), so count 3 with 010 gives -5. A
                                // count of 0 yields 0.
                                sample = (int)(bitBuffer & (65535 >> (16 - count)));
                                bitBuffer >>= count;
                                bitCount -= count;
                                if ((sample & (1 << (int)(count - 1))) == 0)
                                {
                                    sample -= (1 << (int)count) - 1;
                                }

                                // predictors are ushort, so negative differences wrap and the sum
                                // stays in 0..65535, which also makes the result usable as an
                                // index into BG.
                                predictors[col & 1] += (ushort)sample;
                                sample = predictors[col & 1];
                            }

                            // Values at or beyond BG's length are stored unmapped.
                            if (sample < kodak.BG.Length)
                            {
                                output[outputPos++] = kodak.BG[sample];
                            }
                            else
                            {
                                output[outputPos++] = (short)sample;
                            }
                        }
                    }
                }
                catch (System.IO.IOException)
                {
                }
            }
        }

        /// <summary>
        /// Decodes colour data in 2x2 pixel blocks, two rows at a time. Each block carries four
        /// luma differences and two chroma differences, decoded like BlockDiffLoader's, with
        /// lengths reloaded every 128 columns. Pixels are assembled as three channels in rowBuffer,
        /// which is then copied into Dib for each row pair.
        /// </summary>
        private class BlockDiffColorLoader
        {
            private FH stream;
            private SK dib;
            private XPB.VPB kodak;

            public BlockDiffColorLoader(FH stream, SK dib, CameraRawCodec.VMB info)
            {
                this.dib = dib;
                this.stream = stream;
                this.kodak = info as XPB.VPB;
            }

            public void Load()
            {
                // rowBuffer holds EE * 12 shorts. Every block writes into it relative to
                // blockStart, which stays 0.
                short[] rowBuffer = new short[kodak.EE * 12];
                int rowStart = 0;
                int blockStart = 0;
                byte value;
                byte[] bitLengths = new byte[384];
                int row, col, count;
                int bitCount = 0;
                long bitBuffer = 0L;
                int index;
                int lengthIndex = 0;
                int component, diff;
                int chromaB = 0;
                int chromaR = 0;
                int[] diffs = new int[6];
                int[] luma = new int[4];
                int[] rgb = new int[3];
                this.stream.SB((long)kodak.LE, EZ.A);
                int target;
                int width = ((ImageGear.Core.ImGearDIB)dib).Width;
                {
                    int height = ((ImageGear.Core.ImGearDIB)dib).Height;
                    for (row = 0; row < height; row += 2)
                    {
                        for (col = 0; col < width; col += 2)
                        {
                            blockStart = rowStart;
                            // Every 128 columns, which is 64 blocks, a new set of 4-bit lengths is
                            // read, and the predictors and bit buffer restart.
                            if ((col & 127) == 0)
                            {
                                // count is (width - col + 1) * 3 rounded down to a multiple of 4
                                // and capped at 384. For example, width 3000 at col 2944 gives 57
                                // * 3 = 171, rounded down to 168.
                                count = (width - col + 1) * 3 & -4;
                                if (count > 384)
                                {
                                    count = 384;
                                }

                                index = 0;
                                // Two lengths come from each byte, low nibble first, so count / 2
                                // bytes are read.
                                while (index < count)
                                {
                                    value = this.stream.UB();
                                    bitLengths[index++] = (byte)(value & 0xf);
                                    bitLengths[index++] = (byte)(value >> 4);
                                }

                                bitBuffer = 0L;
                                luma[1] = luma[3] = 0;
                                chromaR = chromaB = 0;
                                bitCount = lengthIndex = 0;
                                // As in BlockDiffLoader, a count whose remainder mod 8 is 4
                                // preloads two bytes.
                                if ((count % 8) == 4)
                                {
                                    value = this.stream.UB();
                                    bitBuffer = value << 8;
                                    value = this.stream.UB();
                                    bitBuffer += value;
                                    bitCount = 16;
                                }
                            }

                            for (component = 0; component < 6; component++)
                            {
                                // The six lengths a block uses come from bitLengths in order.
                                // lengthIndex is reset only at the 128-column boundary.
                                count = bitLengths[lengthIndex++];
                                if (bitCount < count)
                                {
                                    index = 0;
                                    while (index < 32)
                                    {
                                        value = this.stream.UB();
                                        bitBuffer += (long)value << (bitCount + (index ^ 8));
                                        index += 8;
                                    }

                                    bitCount += 32;
                                }

                                diff = (int)(bitBuffer & (65535 >> (16 - count)));
                                bitBuffer >>= count;
                                bitCount -= count;
                                if ((diff & (1 << count - 1)) == 0)
                                {
                                    diff -= (1 << count) - 1;
                                }

                                diffs[component] = diff;
                            }

                            // Luma chains within the block and from the previous block: the top
                            // pair continues from the previous luma[1], and the bottom pair from
                            // the previous luma[3]. Chroma differences accumulate across blocks.
                            luma[0] = diffs[0] + luma[1];
                            luma[1] = diffs[1] + luma[0];
                            luma[2] = diffs[2] + luma[3];
                            luma[3] = diffs[3] + luma[2];
                            chromaB += diffs[4];
                            chromaR += diffs[5];
                            for (index = 0; index < 4; index++)
                            {
                                // Indexes 0 and 1 are the top-left and top-right pixels. Indexes 2
                                // and 3 are the bottom pair, one row of width * 3 later. Each
                                // pixel occupies three consecutive shorts.
                                target = blockStart + (index >> 1) * width * 3 + (col + (index & 1)) * 3;
                                rgb[0] = luma[index] + chromaR;
                                rgb[1] = luma[index];
                                rgb[2] = luma[index] + chromaB;
                                value = 0;
                                while (value < 3)
                                {
                                    // A channel that comes out zero or negative is not written, so
                                    // rowBuffer keeps the value from an earlier block there.
                                    // Positive values below BG's length go through BG.
                                    if (rgb[value] > 0)
                                    {
                                        if (rgb[value] < kodak.BG.Length)
                                        {
                                            rowBuffer[target + value] = kodak.BG[rgb[value]];
                                        }
                                        else
                                        {
                                            rowBuffer[target + value] = (short)rgb[value];
                                        }
                                    }
                                    ++value;
                                }
                            }
                        }

                        int offset = ((ImageGear.Core.ImGearDIB)dib).GetRaster(row).Offset;
                        short[] data = (short[])((ImageGear.Core.ImGearDIB)dib).GetRaster(row).Content;
                        // Rows from DE - 2 on are not copied. Otherwise EE * 12 entries go into
                        // Dib's array, starting at this row's Offset.
                        if (row < kodak.DE - 2)
                        {
                            for (int pos = 0; pos < kodak.EE * 12; pos++)
                            {
                                data[pos + offset] = rowBuffer[pos];
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Decodes Huffman-coded differences with RNB and keeps two kinds of predictors. Columns 0
        /// and 1 of a row continue from stored per-row-parity values, and later columns add to a
        /// horizontal predictor of their column parity. Delegates select the difference reader and
        /// the mapping from predictor to stored sample.
        /// </summary>
        private class HuffmanLoader
        {
            private delegate uint DiffReader(int col, int row, ref ushort[] hpred);
            private delegate short SampleMapper(int col, short diff, ushort[] hpred);
            private FH stream;
            private SK dib;
            private CameraRawCodec.VMB rawInfo;
            private WOB.RNB decoder;
            private WOB.HuffmanLoader.SampleMapper mapSample;
            private short[] curve;
            private WOB.HuffmanLoader.DiffReader readDiff;
            private ushort[] verticalPredictors = new ushort[4];

            /// <summary>
            /// One model ID maps samples straight from the predictor. JNB info instead uses HF's
            /// curve and predictor array and the shift-aware reader. For any other info, mapSample
            /// stays null.
            /// </summary>
            public HuffmanLoader(FH stream, SK dib, CameraRawCodec.VMB info, byte[] table)
            {
                this.dib = dib;
                this.stream = stream;
                this.rawInfo = info;
                this.decoder = new WOB.RNB(this.stream, table);
                this.readDiff = new WOB.HuffmanLoader.DiffReader(this.ReadDiff);
                if (this.rawInfo.TE.C == CameraRawCodec.CameraModelIDs.PENTAX_K10D)
                {
                    this.mapSample = new WOB.HuffmanLoader.SampleMapper(this.Predicted);
                }
                else if (this.rawInfo is LNB.JNB)
                {
                    LNB.JNB nikon = (LNB.JNB)this.rawInfo;
                    curve = nikon.HF.C;
                    // The array is shared with HF, not copied, so decoding updates HF.B in place.
                    verticalPredictors = nikon.HF.B;
                    this.mapSample = new WOB.HuffmanLoader.SampleMapper(this.MapThroughCurve);
                    readDiff = new WOB.HuffmanLoader.DiffReader(this.ReadNikonDiff);
                }
            }

            /// <summary>
            /// Applies the difference from RNB.C. For columns 0 and 1, the running value sits in
            /// verticalPredictors at 2 * (row &amp; 1) + (col &amp; 1); row 3, col 1 uses entry 3.
            /// Each such column thus continues from the same-parity row two above, and its value
            /// also seeds hpred for the rest of the row.
            /// </summary>
            private uint ReadDiff(int col, int row, ref ushort[] hpred)
            {
                int index;
                uint diff = decoder.C();
                if (col < 2)
                {
                    index = 2 * (row & 1) + (col & 1);
                    verticalPredictors[index] = (ushort)(verticalPredictors[index] + diff);
                    hpred[col] = verticalPredictors[index];
                }
                else
                {
                    hpred[col & 1] = (ushort)(hpred[col & 1] + diff);
                }

                return diff;
            }

            /// <summary>
            /// Same scheme with RNB.D; here the vertical index is (row &amp; 1) * 2 + col.
            /// </summary>
            private uint ReadNikonDiff(int col, int row, ref ushort[] hpred)
            {
                uint diff = decoder.D();
                if (col < 2)
                {
                    hpred[col] = verticalPredictors[(row & 1) * 2 + col] = (ushort)(verticalPredictors[(row & 1) * 2 + col] + diff);
                }
                else
                {
                    hpred[col & 1] = (ushort)(hpred[col & 1] + diff);
                }

                return diff;
            }

            private short Predicted(int col, short diff, ushort[] hpred)
            {
                return (short)hpred[col & 1];
            }

            /// <summary>
            /// Reads the predictor as a short and clamps it to the curve. Negative values, meaning
            /// predictors of 32768 and above, give curve[0], and values past the end give the last
            /// entry.
            /// </summary>
            private short MapThroughCurve(int col, short diff, ushort[] hpred)
            {
                diff = (short)hpred[col & 1];
                if (diff < 0)
                {
                    return curve[0];
                }

                if (diff >= curve.Length)
                {
                    return curve[curve.Length - 1];
                }

                return curve[(int)diff];
            }

            /// <summary>
            /// Reads Info.DE rows of Info.GE columns starting from Info.LE. Columns at EE and
            /// beyond are decoded but not stored, so the bitstream and predictors still advance
            /// through them.
            /// </summary>
            public void Load()
            {
                LNB.JNB nikon = this.rawInfo is LNB.JNB ? (LNB.JNB)this.rawInfo : null;
                ushort[] hpred;
                hpred = new ushort[2];
                uint diff = 0;
                int col = 0;
                int row = 0;
                this.stream.SB((long)rawInfo.LE, EZ.A);
                for (row = 0; row < rawInfo.DE; row++)
                {
                    // At row HF.A, when HF.A is positive, the decoder switches to TOB.A[HF.D + 1]
                    // and continues from the same bit position.
                    if (nikon != null && nikon.HF.A > 0 && nikon.HF.A == row)
                    {
                        decoder.E(WOB.TOB.A[nikon.HF.D + 1]);
                    }

                    ImageGear.Core.ImGearArrayRef target = ((ImageGear.Core.ImGearDIB)dib).GetRaster(row);
                    for (col = 0; col < rawInfo.GE; col++)
                    {
                        diff = readDiff(col, row, ref hpred);
                        if (col < rawInfo.EE)
                        {
                            ((short[])target.Content)[target.Offset + col] = mapSample(col, (short)diff, hpred);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reads a Huffman header through PZB and builds a direct lookup table from its first code
        /// table. It then decodes pairs of columns: two code lengths first, then two signed
        /// differences added to per-half predictors that restart at 32768 on every row.
        /// </summary>
        private class LosslessJpegLoader
        {
            private FH stream;
            private SK dib;
            private CameraRawCodec.VMB rawInfo;
            private ulong bitBuffer;
            private int bitCount;

            public LosslessJpegLoader(FH stream, SK dib, CameraRawCodec.VMB info)
            {
                this.stream = stream;
                this.dib = dib;
                this.rawInfo = info;
            }

            public void Load()
            {
                KY filter = (KY)ImageGear.Formats.ImGearFileFormats.Filters.Get(ImageGear.Formats.ImGearFormats.CameraRaw);
                this.stream.SB((long)rawInfo.LE, EZ.A);
                PZB.HZB header = new PZB().V(this.stream, new PZB.BYB());
                int maxLength;
                ushort[] lookup = BuildLookup(header, out maxLength);
                int[] predictors = new int[2];
                int[] lengths = new int[2];
                // FC is set after the header has been read, so XY.A applies only to the sample
                // data.
                this.stream.FC = XY.A;
                {
                    int diff;
                    // Rows start at -HE. The leading rows are decoded, so the bitstream stays in
                    // step, but not stored.
                    for (int row = -rawInfo.HE; row < rawInfo.DE; row++)
                    {
                        ImageGear.Core.ImGearArrayRef target = ((ImageGear.Core.ImGearDIB)dib).GetRaster(row + rawInfo.HE);
                        short[] data = (short[])target.Content;
                        predictors[0] = predictors[1] = 32768;
                        // Columns likewise start at -IE and advance in pairs up to GE - IE.
                        for (int col = -rawInfo.IE; col < rawInfo.GE - rawInfo.IE; col += 2)
                        {
                            lengths[0] = (int)ReadBits(maxLength, lookup);
                            lengths[1] = (int)ReadBits(maxLength, lookup);
                            for (int half = 0; half < 2; half++)
                            {
                                diff = (int)ReadBits(lengths[half], null);
                                if ((diff & 1 << lengths[half] - 1) == 0)
                                {
                                    diff -= (1 << lengths[half]) - 1;
                                }

                                // A difference of 65535 after sign handling is replaced by -32768.
                                if (diff == 65535)
                                {
                                    diff = -32768;
                                }

                                predictors[half] += diff;
                                // Casting col + half to uint turns negative columns into huge
                                // values, so one comparison with EE rejects both the leading
                                // columns and those past EE.
                                if (row >= 0 && (long)((uint)(col + half)) < rawInfo.EE)
                                {
                                    data[target.Offset + col + half + rawInfo.IE] = (short)predictors[half];
                                }
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// count -1 clears the buffer, and 0 returns 0. Otherwise one 32-bit refill from
            /// stream.JC() is made when fewer than count bits are held, which covers any count up
            /// to 32. With a lookup table, the call peeks count bits, consumes only the code length
            /// in the entry's high byte, and returns the symbol in its low byte.
            /// </summary>
            private uint ReadBits(int count, ushort[] lookup)
            {
                if (count == -1)
                {
                    bitBuffer = (ulong)0;
                    bitCount = 0;
                    return (uint)bitBuffer;
                }

                if (count == 0)
                {
                    return 0;
                }

                if (bitCount < count)
                {
                    bitBuffer = (bitBuffer << 32) | (uint)this.stream.JC();
                    bitCount += 32;
                }

                // Peeks the count bits just below the oldest unread bit; with 40 bits held and
                // count 12, these are bits 39 down to 28.
                uint value = (uint)(bitBuffer << 64 - bitCount >> 64 - count);
                if (lookup != null)
                {
                    bitCount -= lookup[value] >> 8;
                    return (uint)(lookup[value] & 255);
                }

                bitCount -= count;
                return value;
            }

            /// <summary>
            /// Builds a table indexed by the next maxLength bits. maxLength is one more than the
            /// highest index with a nonzero count, i.e. the longest code length. Each symbol of
            /// length L fills 2^(maxLength - L) consecutive entries holding L &lt;&lt; 8 | symbol,
            /// in order of length.
            /// </summary>
            private ushort[] BuildLookup(PZB.HZB header, out int maxLength)
            {
                int[] counts = header.C.Q[0].B;
                byte[][] symbols = header.C.Q[0].C;
                maxLength = counts.Length - 1;
                while (maxLength > 0 && counts[maxLength] == 0)
                {
                    maxLength = maxLength - 1;
                }

                maxLength = maxLength + 1;
                ushort[] lookup = new ushort[1 << maxLength];
                int position;
                int length;
                position = length = 1;
                for (; length <= maxLength; length++)
                {
                    // Example: counts 0, 2, 1 for lengths 1–3 give maxLength 3. The two length-2
                    // symbols fill entries 0–1 and 2–3, the length-3 symbol fills entry 4, and
                    // entries 5–7 stay zero.
                    for (int symbol = 0; symbol < counts[length - 1]; symbol++)
                    {
                        for (int repeat = 0; repeat < 1 << maxLength - length; repeat++)
                        {
                            // Counts that would overfill the table stop writing at its end.
                            if (position <= 1 << maxLength)
                            {
                                lookup[position - 1] = (ushort)(length << 8 | symbols[length - 1][symbol]);
                                position++;
                            }
                        }
                    }
                }

                return lookup;
            }
        }

        /// <summary>
        /// Reads two sensor layouts. In the raw one, pairs of samples are descrambled with XOR keys
        /// and a bit mask. In the compressed one, each row starts at its own offset and holds
        /// variable-length differences in groups of eight columns.
        /// </summary>
        private class PhaseOneLoader
        {
            private FH stream;
            private SK dib;
            private KPB.IPB phaseOne;
            private ulong bitBuffer;
            private int bitCount;

            public PhaseOneLoader(FH stream, SK dib, CameraRawCodec.VMB info)
            {
                this.stream = stream;
                this.dib = dib;
                this.phaseOne = info as KPB.IPB;
            }

            public void LoadUnpacked()
            {
                int first, second;
                // The mask is one of two constants, chosen by JC.
                ushort mask = (ushort)(phaseOne.JC == 1 ? 21845 : 4948);
                this.stream.SB((long)(phaseOne.HE * phaseOne.GE * 2), EZ.A);
                short[] line = new short[phaseOne.GE];
                for (int row = 0; row < phaseOne.DE; row++)
                {
                    ImageGear.Core.ImGearArrayRef target = ((ImageGear.Core.ImGearDIB)dib).GetRaster(row + phaseOne.HE);
                    short[] data = (short[])target.Content;
                    this.stream.VB(line, 0, line.Length);
                    for (int col = 0; col < phaseOne.GE; col += 2)
                    {
                        // Each pair is XORed with TF and UF. Bits where mask is 1 then stay, and
                        // the other bits are swapped between the two samples; with a mask of
                        // 0x00FF, 0x1234 and 0xABCD would become 0xAB34 and 0x12CD.
                        first = line[col] ^ phaseOne.TF;
                        second = line[col + 1] ^ phaseOne.UF;
                        line[col] = (short)((first & mask) | (second & ~mask));
                        line[col + 1] = (short)((second & mask) | (first & ~mask));
                    }

                    // Only EE samples from column IE on are stored, into raster row + HE.
                    for (int col = 0; col < phaseOne.EE; col++)
                    {
                        data[target.Offset + col + phaseOne.IE] = line[col + phaseOne.IE];
                    }
                }
            }

            /// <summary>
            /// Reads each row from its PF offset, with bit reading restarted per row. Lengths come
            /// in pairs for every eight columns from a short prefix code. A length of 14 marks a
            /// raw 16-bit value, and columns from GE &amp; -8 onward are always raw. JC 5
            /// additionally maps small results through a square-law curve.
            /// </summary>
            public void LoadCompressed()
            {
                int[] lengthTable = new int[]{
            0x8, 0x7, 0x6, 0x9, 0xb, 0xa, 0x5, 0xc, 0xe,
            0xd
        };
                int[] predictors = new int[2];
                int[] lengths = new int[2];
                short[] squareCurve = new short[256];
                int index;
                for (index = 0; index < 256; index++)
                {
                    // Entries are index² / 3.969 rounded to the nearest integer; for example, 10
                    // gives 25.
                    squareCurve[index] = (short)((index * index / 3.969) + 0.5);
                }
                short[] line = new short[phaseOne.GE];
                for (int row = 0; row < phaseOne.FE; row++)
                {
                    ImageGear.Core.ImGearArrayRef target = ((ImageGear.Core.ImGearDIB)dib).GetRaster(row);
                    short[] data = (short[])target.Content;
                    // SB goes to PF[row] and ReadBits(-1) clears the buffered bits, so each row
                    // decodes independently of the one before.
                    stream.SB((long)phaseOne.PF[row], EZ.A);
                    this.ReadBits(-1);
                    predictors[0] = predictors[1] = 0;
                    int col, half, zeros;
                    for (col = 0; col < phaseOne.GE; col++)
                    {
                        // Columns from GE & -8 onward, for example from 4000 when GE is 4004, use
                        // length 14 and are read raw.
                        if (col >= (phaseOne.GE & -8))
                        {
                            lengths[0] = lengths[1] = 14;
                        }
                        else if ((col & 7) == 0)
                        {
                            half = 0;
                            while (half < 2)
                            {
                                zeros = 0;
                                // Up to five zero bits are counted. With z zeros and z > 0, the
                                // length is lengthTable[(z - 1) * 2 + next bit]. A leading 1 bit,
                                // z = 0, keeps the previous length, which carries over between
                                // groups and rows since lengths is never reset.
                                while (zeros < 5 && this.ReadBits(1) == 0)
                                {
                                    zeros++;
                                }

                                if (zeros-- != 0)
                                {
                                    lengths[half] = lengthTable[zeros * 2 + (long)this.ReadBits(1)];
                                }

                                half++;
                            }
                        }

                        if ((half = lengths[col & 1]) == 14)
                        {
                            predictors[col & 1] = (int)this.ReadBits(16);
                            line[col] = (short)predictors[col & 1];
                        }
                        else
                        {
                            // A length n adds value + 1 - 2^(n - 1); n 3 maps 0..7 to -3..4.
                            predictors[col & 1] += (int)((long)(this.ReadBits(half) + 1) - (1 << half - 1));
                            line[col] = (short)predictors[col & 1];
                        }

                        // The curve applies only with JC 5 and values below 256.
                        if (phaseOne.JC == 5 && line[col] < 256)
                        {
                            line[col] = squareCurve[line[col]];
                        }
                    }

                    int pos, value;
                    // Rows are stored only when row > HE and row - HE < DE, and the write goes to
                    // GetRaster(row).
                    if (row > phaseOne.HE && row - phaseOne.HE < phaseOne.DE)
                    {
                        for (pos = 0; pos < phaseOne.EE; pos++)
                        {
                            // Each stored sample is the decoded value times 4 minus VF, plus
                            // WF[row] or WF[row + 1] depending on whether the column is below XF.
                            // Results of 0 or less are not written.
                            value = (line[pos + phaseOne.IE] << 2) - phaseOne.VF;
                            if (phaseOne.WF != null)
                            {
                                value += phaseOne.WF[row + (pos < phaseOne.XF ? 0 : 1)];
                            }

                            if (value > 0)
                            {
                                data[target.Offset + pos + phaseOne.IE] = (short)value;
                            }
                        }
                    }
                }
            }

            private uint ReadBits(int count)
            {
                if (count == -1)
                {
                    bitBuffer = (ulong)0;
                    bitCount = 0;
                    return 0;
                }

                if (count == 0)
                {
                    return 0;
                }

                if (bitCount < count)
                {
                    bitBuffer = (bitBuffer << 32) | (uint)this.stream.JC();
                    bitCount += 32;
                }

                uint value = (uint)(bitBuffer << 64 - bitCount >> 64 - count);
                bitCount -= count;
                return value;
            }
        }

        /// <summary>
        /// Sets up a decryptor from key material at fixed file offsets during construction. Load
        /// then decrypts each row of 16-bit samples before copying them into the page.
        /// </summary>
        private class EncryptedLoader
        {
            private const int KeyTableOffset = 200896;
            private const int KeyOffset = 164600;
            private const int KeyLength = 40;
            private ImageGear.Formats.CameraRaw.RawSony.Sr2Decryptor decryptor;
            private CameraRawCodec.VMB rawInfo;
            private FH stream;

            public EncryptedLoader(FH stream, CameraRawCodec.VMB info)
            {
                this.stream = stream;
                rawInfo = info;
                int keyIndex = 0;
                byte[] key = null;
                // keyIndex, read as one byte, scales the following SB call by 4 (minus 1). FC is
                // set to XY.B before JC supplies the decryptor's constructor argument.
                this.stream.SB((long)KeyTableOffset, EZ.A);
                keyIndex = this.stream.UB();
                this.stream.SB((long)(keyIndex * 4 - 1), EZ.B);
                this.stream.FC = XY.B;
                decryptor = new ImageGear.Formats.CameraRaw.RawSony.Sr2Decryptor(this.stream.JC());
                this.stream.SB((long)KeyOffset, EZ.A);
                key = this.stream.PC(KeyLength);
                decryptor.Decrypt(ref key, 10, true);
                // index runs 25, 24, 23, 22, so key bytes 25 down to 22 are folded into Key, each
                // shifted in below the earlier ones.
                int index = 26;
                while (index-- > 22)
                {
                    decryptor.Key = (decryptor.Key << 8) | key[index];
                }
            }

            public void Load(ImageGear.Core.ImGearRasterPage page)
            {
                SK dib = (SK)page.DIB;
                byte[] buffer = null;
                short[] samples = null;
                stream.SB((long)rawInfo.LE, EZ.A);
                for (int row = 0; row < rawInfo.FE; row++)
                {
                    ImageGear.Core.ImGearArrayRef target = ((ImageGear.Core.ImGearDIB)dib).GetRaster(row);
                    short[] data = (short[])target.Content;
                    buffer = stream.PC(rawInfo.GE * 2);
                    // Each row is GE * 2 bytes decrypted as GE / 2 units. The last argument is
                    // true only for row 0.
                    decryptor.Decrypt(ref buffer, rawInfo.GE / 2, row == 0);
                    // The decrypted bytes become GE shorts through BN.C with XY.B.
                    samples = BN.C(rawInfo.GE, buffer, 0, XY.B);
                    System.Array.Copy(samples, 0, data, target.Offset, rawInfo.GE);
                }
            }
        }

        /// <summary>
        /// Holds 16 bytes, 128 bits, and reads them downward from the top with a bit position that
        /// wraps modulo 128. A new block is read whenever the position is 0 before a read.
        /// </summary>
        private class BitBufferReader
        {
            private FH stream;
            private byte[] buffer;
            private byte position;
            private const int BufferSize = 16;

            public BitBufferReader(FH stream, int offset)
            {
                this.stream = stream;
                this.buffer = new byte[WOB.BitBufferReader.BufferSize];
                this.position = 0;
                this.stream.SB((long)offset, EZ.A);
            }

            public int Read(int count)
            {
                if (this.position == 0)
                {
                    this.stream.VB(this.buffer, 0, WOB.BitBufferReader.BufferSize);
                }

                // The position drops by count first. The first 12-bit read of a block therefore
                // starts at 116 and takes bytes 15 and 14 shifted right by 4, which is the top 12
                // bits of the block with byte 0 lowest.
                this.position = (byte)(this.position - count & 127);
                int value = ((this.buffer[(this.position >> 3) + 1] << 8 | this.buffer[this.position >> 3]) >> (this.position & 7)) & ~(-1 << count);
                return value;
            }
        }

        /// <summary>
        /// Decodes rows either from 16-byte blocks of 16 pixels, mapped through a piecewise-linear
        /// curve, or as plain 12-bit pairs. The constructor chooses between them from JE and
        /// whether Curve exists.
        /// </summary>
        private class CurveCompressedLoader
        {
            public delegate void RowDecoder(short[] Raster, int RasterOffset);
            private SK dib;
            private byte[] buffer;
            private int rowLength;
            private short[] curve;
            private ImageGear.Formats.CameraRaw.RawSony.SonyReadPage sonyInfo;
            private FH stream;
            private WOB.CurveCompressedLoader.RowDecoder decodeRow;

            public CurveCompressedLoader(FH stream, CameraRawCodec.VMB info, ImageGear.Core.ImGearPage page)
            {
                sonyInfo = info as ImageGear.Formats.CameraRaw.RawSony.SonyReadPage;
                this.stream = stream;
                this.dib = (SK)page.DIB;
                // rowLength is the row size in bytes, GE * JE / 8. buffer has two spare bytes, so
                // the two-byte reads near the end of a row stay inside it.
                this.rowLength = sonyInfo.GE * sonyInfo.JE >> 3;
                this.buffer = new byte[2 + this.rowLength];
                // Only 8-bit data with a curve uses the block decoder; everything else is unpacked
                // as 12-bit pairs.
                if (sonyInfo.JE == 8)
                {
                    if (sonyInfo.Curve != null)
                    {
                        this.BuildCurve();
                        decodeRow = new WOB.CurveCompressedLoader.RowDecoder(this.DecodeCompressedRow);
                        return;
                    }
                }

                decodeRow = new WOB.CurveCompressedLoader.RowDecoder(this.DecodeUnpackedRow);
            }

            /// <summary>
            /// Each 16-byte block holds a 32-bit header with an 11-bit max, an 11-bit min and two
            /// 4-bit indexes saying where they go. Fourteen 7-bit values follow from bit 30: 30 +
            /// 14 * 7 = 128 bits. The values are scaled by shift, offset by min and capped at 2047.
            /// </summary>
            public void DecodeCompressedRow(short[] raster, int rasterOffset)
            {
                int bits, max, min, maxIndex, minIndex, shift, index, bitPos;
                short[] pixels = new short[16];
                int bytePos = 0;
                int col = 0;
                while (col < sonyInfo.GE - 30)
                {
                    bits = global::A.BN.E(1, this.buffer, bytePos, XY.A)[0];
                    max = 2047 & bits;
                    min = 2047 & (bits >> 11);
                    maxIndex = 15 & (bits >> 22);
                    minIndex = 15 & (bits >> 26);
                    shift = 0;
                    // shift is the smallest value from 0 to 4 for which 128 << shift exceeds max -
                    // min, stopping at 4; a range of 300 gives 2.
                    while (shift < 4 && (128 << shift) <= max - min)
                    {
                        shift++;
                    }

                    bitPos = 30;
                    for (index = 0; index < 16; index++)
                    {
                        if (index == maxIndex)
                        {
                            pixels[index] = (short)max;
                        }
                        else if (index == minIndex)
                        {
                            pixels[index] = (short)min;
                        }
                        else
                        {
                            // Two bytes are read with BN.C starting at byte bitPos / 8, and the 7
                            // bits at bitPos % 8 are extracted.
                            short word = global::A.BN.C(1, this.buffer, bytePos + (bitPos >> 3), XY.A)[0];
                            pixels[index] = (short)(((word >> (bitPos & 7) & 127) << shift) + min);
                            if (pixels[index] > 2047)
                            {
                                pixels[index] = 2047;
                            }

                            bitPos += 7;
                        }
                    }

                    // A block's 16 pixels go to every second column, each as the curve entry at
                    // pixel * 2, halved.
                    for (index = 0; index < 16; index++)
                    {
                        raster[rasterOffset + col] = (short)(curve[pixels[index] << 1] >> 1);
                        col += 2;
                    }

                    // After a block, col is 32 past its start. An even result steps back to the
                    // odd column, so blocks write 0, 2, …, 30, then 1, 3, …, 31; after the odd
                    // block col becomes 32 for the next pair.
                    col -= (short)((col & 1) > 0 ? 1 : 31);
                    bytePos += 16;
                }
            }

            /// <summary>
            /// Two 12-bit samples come from every three bytes, as in X but without skipped bytes.
            /// </summary>
            public void DecodeUnpackedRow(short[] raster, int rasterOffset)
            {
                int col = 0;
                int pos = 0;
                while (col < sonyInfo.GE)
                {
                    raster[rasterOffset + col++] = (short)((this.buffer[pos + 1] << 8 | this.buffer[pos]) & 4095);
                    raster[rasterOffset + col++] = (short)((this.buffer[pos + 2] << 4 | this.buffer[pos + 1] >> 4) & 4095);
                    pos += 3;
                }
            }

            /// <summary>
            /// Builds a 16384-entry curve of five linear segments. Between Curve[s] and Curve[s +
            /// 1] each step adds 2^s, so the slopes are 1, 2, 4, 8 and 16. For example, Curve
            /// starting 0, 3, 5 gives entries 1–3 = 1, 2, 3 and entries 4–5 = 5, 7. Curve needs six
            /// entries, and entries past Curve[5] stay 0.
            /// </summary>
            private void BuildCurve()
            {
                this.curve = new short[16384];
                for (int segment = 0; segment < 5; segment++)
                {
                    for (int index = System.Math.Max(1, sonyInfo.Curve[segment] + 1); index <= sonyInfo.Curve[segment + 1] && index < curve.Length; index++)
                    {
                        curve[index] = (short)(curve[index - 1] + (1 << segment));
                    }
                }
            }

            /// <summary>
            /// Reads rowLength bytes per row, after an SB to LE, and decodes them with the chosen
            /// delegate straight into the row.
            /// </summary>
            public void Load(ImageGear.Core.ImGearRasterPage page)
            {
                this.stream.SB((long)sonyInfo.LE, EZ.A);
                for (int row = 0; row < sonyInfo.FE; row++)
                {
                    this.stream.VB(this.buffer, 0, this.rowLength);
                    global::A.BN.O(buffer, rowLength - 1, rowLength - buffer.Length, (byte)0);
                    ImageGear.Core.ImGearArrayRef target = ((ImageGear.Core.ImGearDIB)this.dib).GetRaster(row);
                    short[] data = (short[])target.Content;
                    decodeRow(data, target.Offset);
                }
            }
        }

        /// <summary>
        /// Decodes data stored column by column, from the last column to the first, with one
        /// running value carried through the whole image.
        /// </summary>
        private class ColumnDiffLoader
        {
            private WOB.SNB reader;
            private CameraRawCodec.VMB rawInfo;

            public ColumnDiffLoader(FH stream, CameraRawCodec.VMB info)
            {
                this.rawInfo = info;
                this.reader = new WOB.SNB(stream);
            }

            public void Load(FH stream, ImageGear.Core.ImGearRasterPage page)
            {
                SK dib = (SK)page.DIB;
                int length, diff;
                int value = 0;
                // A one-column pixel array of FE rows is reused for every column and pushed into
                // the page with UpdateColumnFrom.
                ImageGear.Core.ImGearPixelArray column = new ImageGear.Core.ImGearPixelArray(this.rawInfo.FE, 1, this.rawInfo.JE);
                short[] samples = (short[])column.A;
                stream.SB((long)this.rawInfo.LE, EZ.A);
                for (int col = this.rawInfo.GE - 1; col >= 0; col--)
                {
                    // With an even FE, rows go 0, 2, …, FE - 2, then row FE is turned into 1 and
                    // the odd rows follow; the bound FE + 1 lets the loop reach FE. For FE 4 the
                    // order is 0, 2, 1, 3.
                    for (int row = 0; row < this.rawInfo.FE + 1; row += 2)
                    {
                        if (row == this.rawInfo.FE)
                        {
                            row = 1;
                        }

                        // A 2-bit code v gives length 4 - v. Length 3 followed by a 1 bit means
                        // length 0, and length 4 grows by one for each 0 bit, up to 17.
                        length = 4 - (int)this.reader.I(2);
                        if (length == 3 && this.reader.I(1) > 0)
                        {
                            length = 0;
                        }

                        if (length == 4)
                        {
                            while (length < 17 && this.reader.I(1) == 0)
                            {
                                length++;
                            }
                        }

                        diff = (int)this.reader.I(length);
                        if ((diff & 1 << length - 1) == 0)
                        {
                            diff -= (1 << length) - 1;
                        }

                        // value is never reset, so each difference continues from the previous
                        // sample in this order, across columns too.
                        value += diff;
                        samples[row] = (short)value;
                    }

                    ((ImageGear.Core.ImGearDIB)dib).UpdateColumnFrom(col, 0, column);
                }
            }
        }

        /// <summary>
        /// Code tables in the layout QNB.Build expects. BB indexes them with HF.D, and
        /// HuffmanLoader.Load with HF.D + 1.
        /// </summary>
        internal class TOB
        {
            public static byte[][] A = new byte[][]{
        new byte[]{0, 1, 5, 1, 1, 1, 1, 1, 1, 2, 0, 0, 0, 0, 0, 0, 5, 4, 3, 6, 2, 7, 1, 0, 8, 9, 0xb, 0xa,
        0xc},
        new byte[]{0, 1, 5, 1, 1, 1, 1, 1, 1, 2, 0, 0, 0, 0, 0, 0, 0x39, 0x5a, 0x38, 0x27, 0x16, 0x5, 4, 3,
        2, 1, 0, 0xb, 0xc, 0xc},
        new byte[]{0, 1, 4, 2, 3, 1, 2, 0, 0, 0, 0, 0, 0, 0, 0, 0, 5, 4, 6, 3, 7, 2, 8, 1, 9, 0, 0xa, 0xb,
        0xc},
        new byte[]{0, 1, 4, 3, 1, 1, 1, 1, 1, 2, 0, 0, 0, 0, 0, 0, 5, 6, 4, 7, 8, 3, 9, 2, 1, 0, 0xa, 0xb,
        0xc, 0xd, 0xe},
        new byte[]{0, 1, 5, 1, 1, 1, 1, 1, 1, 1, 2, 0, 0, 0, 0, 0, 8, 0x5c, 0x4b, 0x3a, 0x29, 7, 6, 5, 4, 3,
        2, 1, 0, 0xd, 0xe},
        new byte[]{0, 1, 4, 2, 2, 3, 1, 2, 0, 0, 0, 0, 0, 0, 0, 0, 7, 6, 8, 5, 9, 4, 0xa, 3, 0xb, 0xc, 2,
        0, 1, 0xd, 0xe}
    };
        }

        /// <summary>
        /// Reads a 16384-byte buffer as 131072 bits, downward like BitBufferReader but larger, with
        /// its bytes permuted by an XOR on the byte index. The buffer is loaded in two parts: the
        /// first 8184 bytes from the stream go into the region from 8200, and the next 8200 go into
        /// the start.
        /// </summary>
        private class RingBitReader
        {
            private const int BufferSize = 16384;
            private const int SplitOffset = 8200;
            private FH stream;
            private byte[] buffer;
            private int bitPosition;

            public RingBitReader(FH stream, int offset)
            {
                this.stream = stream;
                buffer = new byte[WOB.RingBitReader.BufferSize];
                bitPosition = 0;
                this.stream.SB((long)offset, EZ.A);
            }

            public int Read(int count)
            {
                if (bitPosition == 0)
                {
                    stream.VB(buffer, SplitOffset, WOB.RingBitReader.BufferSize - SplitOffset);
                    stream.VB(buffer, 0, SplitOffset);
                }

                // The position drops by count modulo 131072; returning to 0 triggers the next
                // load.
                bitPosition = bitPosition - count & 131071;
                // The XOR with 16368 makes reading proceed through 16-byte groups in ascending
                // order, each from its top byte down. The first 8-bit read lands at (131064 >> 3)
                // ^ 16368 = 15, the sixteenth at 0, and the seventeenth at 31.
                int index = bitPosition >> 3 ^ 16368;
                byte low = buffer[index];
                // The neighbour byte is taken as 0 at the buffer's end.
                byte high = index + 1 < WOB.RingBitReader.BufferSize ? buffer[index + 1] : (byte)0;
                return (low | high << 8) >> (bitPosition & 7) & ~(-1 << count);
            }
        }

        /// <summary>
        /// Decodes 8-row bands as runs of 64-value blocks. Each block uses a first-symbol tree and
        /// a run/length tree, with differences chained between blocks and within rows. Optionally,
        /// two extra low bits per sample are read from a separate region. The start of the main
        /// data depends on DetectLowBits.
        /// </summary>
        private class BlockHuffmanLoader
        {
            private FH stream;
            private SK dib;
            private GRB.ARB crwInfo;
            private WOB.QNB firstTree;
            private WOB.QNB secondTree;
            private int lowBits = 1;

            public BlockHuffmanLoader(FH stream, ImageGear.Core.ImGearRasterPage page, CameraRawCodec.VMB info)
            {
                this.stream = stream;
                this.dib = (SK)page.DIB;
                this.crwInfo = (GRB.ARB)info;
                this.lowBits = this.DetectLowBits();
                this.BuildTrees();
            }

            /// <summary>
            /// Scans bytes 540 to 16382 of the file's first 16384. A 255 followed by a nonzero byte
            /// returns 1 at once. If every 255 seen is followed by 0, the result is 0; with no 255
            /// at all it stays 1.
            /// </summary>
            private int DetectLowBits()
            {
                int result = 1;
                this.stream.SB(0, EZ.A);
                byte[] header = this.stream.PC(16384);
                for (int index = 540; index < 16383; index++)
                {
                    if (header[index] == 255)
                    {
                        if (header[index + 1] > 0)
                        {
                            return 1;
                        }
                        else
                        {
                            result = 0;
                        }
                    }
                }

                return result;
            }

            /// <summary>
            /// Copies the chosen 29-byte and 180-byte rows out of the 2D arrays so that QNB can
            /// build trees from plain byte arrays.
            /// </summary>
            public void BuildTrees()
            {
                byte[,] firstTables = new byte[,]{{ 0, 1, 4, 2, 3, 1, 2, 0, 0,
            0, 0, 0, 0, 0, 0, 0, 4, 3, 5, 6, 2, 7, 1, 8, 9, 0,
            0xa, 0xb, 0xff }, { 0, 2, 2, 3, 1, 1, 1, 1, 2, 0, 0, 0, 0, 0, 0, 0,
            3, 2, 4, 1, 5, 0, 6, 7, 9, 8, 0xa, 0xb, 0xff }, { 0, 0, 6, 3, 1,
            1, 2, 0, 0, 0, 0, 0, 0, 0, 0, 0, 6, 5, 7, 4, 8, 3, 9, 2, 0, 0xa,
            1, 0xb, 0xff }};
                byte[,] secondTables = new byte[,]{
                {
                    0, 2, 2, 2, 1, 4, 2, 1, 2, 5, 1, 1, 0, 0, 0, 139, 3, 4, 2, 5, 1, 6, 7, 8, 18, 19, 17, 20, 9, 21,
                    34, 0, 33, 22, 10, 240, 35, 23, 36, 49, 50, 24, 25, 51, 37, 65, 52, 66, 53, 81, 54, 55, 56, 41,
                    121, 38, 26, 57, 86, 87, 40, 39, 82, 85, 88, 67, 118, 89, 119, 84, 97, 249, 113, 120, 117, 150,
                    151, 73, 183, 83, 215, 116, 182, 152, 71, 72, 149, 105, 153, 145, 250, 184, 104, 181, 185, 214,
                    247, 216, 103, 70, 69, 148, 137, 248, 129, 213, 246, 180, 136, 177, 42, 68, 114, 217, 135, 102,
                    212, 245, 58, 167, 115, 169, 168, 134, 98, 199, 101, 200, 201, 161, 244, 209, 233, 90, 146, 133,
                    166, 231, 147, 232, 193, 198, 122, 100, 225, 74, 106, 230, 179, 241, 211, 165, 138, 178, 154, 186,
                    132, 164, 99, 229, 197, 243, 210, 196, 130, 170, 218, 228, 242, 202, 131, 163, 162, 195, 234, 194,
                    226, 227, 255, 255
                },
                {
                    0, 2, 2, 1, 4, 1, 4, 1, 3, 3, 1, 0, 0, 0, 0, 140, 2, 3, 1, 4, 5, 18, 17, 6, 19, 7, 8, 20, 34, 9,
                    33, 0, 35, 21, 49, 50, 10, 22, 240, 36, 51, 65, 66, 25, 23, 37, 24, 81, 52, 67, 82, 41, 53, 97,
                    57, 113, 98, 54, 83, 38, 56, 26, 55, 129, 39, 145, 121, 85, 69, 40, 114, 89, 161, 177, 68, 105,
                    84, 88, 209, 250, 87, 225, 241, 185, 73, 71, 99, 106, 249, 86, 70, 168, 42, 74, 120, 153, 58, 117,
                    116, 134, 101, 193, 118, 182, 150, 214, 137, 133, 201, 245, 149, 180, 199, 247, 138, 151, 184, 115,
                    183, 216, 217, 135, 167, 122, 72, 130, 132, 234, 244, 166, 197, 90, 148, 164, 198, 146, 195, 104,
                    181, 200, 228, 229, 230, 233, 162, 163, 227, 194, 102, 103, 147, 170, 212, 213, 231, 248, 136, 154,
                    215, 119, 196, 100, 226, 152, 165, 202, 218, 232, 243, 246, 169, 178, 179, 242, 210, 131, 186, 211,
                    255, 255
                },
                {
                    0, 0, 6, 2, 1, 3, 3, 2, 5, 1, 2, 2, 8, 10, 0, 117, 4, 5, 3, 6, 2, 7, 1, 8, 9, 18, 19, 20, 17, 21,
                    10, 22, 23, 240, 0, 34, 33, 24, 35, 25, 36, 50, 49, 37, 51, 56, 55, 52, 53, 54, 57, 121, 87, 88,
                    89, 40, 86, 120, 39, 65, 41, 119, 38, 66, 118, 153, 26, 85, 152, 151, 249, 72, 84, 150, 137, 71,
                    183, 73, 250, 117, 104, 182, 103, 105, 185, 184, 216, 82, 215, 136, 181, 116, 81, 70, 217, 248, 58,
                    214, 135, 69, 122, 149, 213, 246, 134, 180, 169, 148, 83, 42, 168, 67, 245, 247, 212, 102, 167, 90,
                    68, 138, 201, 232, 200, 231, 154, 106, 115, 74, 97, 199, 244, 198, 101, 233, 114, 230, 113, 145,
                    147, 166, 218, 146, 133, 98, 243, 197, 178, 164, 132, 186, 100, 165, 179, 210, 129, 229, 211, 170,
                    196, 202, 242, 177, 228, 209, 131, 99, 234, 195, 226, 130, 241, 163, 194, 161, 193, 227, 162, 225,
                    255, 255
                }
            };
                // NH picks one of three table sets, with values above 2 clamped to 2.
                int tableIndex = this.crwInfo.NH;
                if (tableIndex > 2)
                {
                    tableIndex = 2;
                }

                int index;
                byte[] first = new byte[29];
                byte[] second = new byte[180];
                index = 0;
                while (index < first.Length)
                {
                    first[index] = firstTables[tableIndex, index];
                    index++;
                }

                index = 0;
                while (index < second.Length)
                {
                    second[index] = secondTables[tableIndex, index];
                    index++;
                }

                secondTree = new WOB.QNB(second);
                firstTree = new WOB.QNB(first);
            }

            /// <summary>
            /// block holds one band of GE * 8 samples, filled in order by GE &gt;&gt; 3 blocks of
            /// 64 values.
            /// </summary>
            public void Load()
            {
                int[] coefficients = new int[64];
                short[] block = new short[crwInfo.GE * 8];
                int length, symbol, diff;
                int carry = 0;
                int index, column, bit;
                int pixelCount = 0;
                int[] bases = new int[2];
                // The main data starts at 540 plus FE * GE / 4 bytes when lowBits is 1, which is
                // the size of the region holding 2 bits for every sample read below, and at 540
                // otherwise.
                this.stream.SB((long)(540 + lowBits * crwInfo.FE * crwInfo.GE / 4), EZ.A);
                // Stuffed-byte mode discards the byte after each 255.
                WOB.SNB reader = new WOB.SNB(this.stream, true);
                for (int row = 0; row < crwInfo.FE; row += 8)
                {
                    WOB.QNB node;
                    for (column = 0; column < (crwInfo.GE >> 3); column++)
                    {
                        global::A.BN.O(coefficients, 0);
                        node = firstTree;
                        index = 0;
                        // Up to 64 values are decoded per block. The first symbol comes from
                        // firstTree and every later one from secondTree. Symbol 0 after the first
                        // ends the block, and 255 only advances index. Any other symbol skips
                        // positions by its high nibble and reads its low nibble of bits as a
                        // signed value.
                        while (index < 64)
                        {
                            while (node.E != null)
                            {
                                bit = (int)reader.I(1);
                                if (bit == 0)
                                {
                                    node = node.E;
                                }
                                else
                                {
                                    node = node.F;
                                }
                            }

                            symbol = node.D;
                            node = secondTree;
                            if (symbol == 0 && index > 0)
                            {
                                break;
                            }

                            if (symbol != 255)
                            {
                                index += symbol >> 4;
                                length = symbol & 15;
                                if (length != 0)
                                {
                                    diff = (int)reader.I(length);
                                    if ((diff & 1 << length - 1) == 0)
                                    {
                                        diff -= (1 << length) - 1;
                                    }

                                    if (index < 64)
                                    {
                                        coefficients[index] = diff;
                                    }
                                }
                            }

                            index++;
                        }

                        // coefficients[0] is chained through carry from the previous block, so
                        // each block's first value is relative to the last one.
                        coefficients[0] += carry;
                        carry = coefficients[0];
                        index = 0;
                        while (index < 64)
                        {
                            // pixelCount runs over the whole image, so bases return to 512 at the
                            // start of every GE samples in block order. Each value adds to the
                            // base of its index parity.
                            if (pixelCount++ % crwInfo.GE == 0)
                            {
                                bases[0] = bases[1] = 512;
                            }

                            bases[index & 1] += coefficients[index];
                            block[(column << 6) + index] = (short)bases[index & 1];
                            index++;
                        }
                    }

                    long savedPosition;
                    short position;
                    byte lowByte;
                    int shift;
                    int value;
                    // For each band, GE * 2 bytes at 26 + row * GE / 4 each give four 2-bit
                    // fields, lowest first, covering all GE * 8 samples. The new value is the old
                    // value * 4 + field, so 100 with field 2 gives 402. The stream position saved
                    // from PB is restored afterwards, so the main bitstream continues where it
                    // was.
                    if (lowBits > 0)
                    {
                        savedPosition = this.stream.PB;
                        this.stream.SB((long)(26 + row * crwInfo.GE / 4), EZ.A);
                        position = 0;
                        index = 0;
                        while (index < crwInfo.GE * 2)
                        {
                            lowByte = this.stream.UB();
                            shift = 0;
                            while (shift < 8)
                            {
                                value = (block[(int)position] << 2) + (lowByte >> shift & 3);
                                // For rows of exactly 2672 samples, values under 512 are raised by
                                // 2.
                                if (crwInfo.GE == 2672 && value < 512)
                                {
                                    value += 2;
                                }

                                block[(int)position] = (short)value;
                                shift += 2;
                                position++;
                            }

                            index++;
                        }

                        this.stream.SB(savedPosition, EZ.A);
                    }

                    int targetRow;
                    ImageGear.Core.ImGearArrayRef target;
                    int col;
                    // Copies up to eight rows of the band, skipping rows past FE. An exception
                    // from a single write is swallowed, and that sample is left unchanged.
                    for (int line = 0; line < 8; line++)
                    {
                        targetRow = row + line;
                        if (targetRow < crwInfo.FE)
                        {
                            target = ((ImageGear.Core.ImGearDIB)dib).GetRaster(targetRow);
                            for (col = 0; col < crwInfo.GE; col++)
                            {
                                try
                                {
                                    ((short[])(target.Content))[target.Offset + col] = block[line * crwInfo.GE + col];
                                }
                                catch
                                {
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
