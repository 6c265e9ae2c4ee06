/*
 * Encodes an image block by block, as strips or tiles, through a GQ coder chosen once in the
 * constructor from the compression kind. Each AB call resets the coder with Q. It then fetches
 * every row of the block through parameters.II and turns the row into colour changes with WN.U.
 * Each row goes to the coder's S, and the block is closed with an R call whose form depends on the
 * compression. The coder is built around the constructor's stream, while S also receives the
 * output passed to AB.
 */
using System;
using ImageGear.Core;
using ImageGear.Formats.TIF;
using ImageGear.Formats.Common;

namespace A
{
    // Group 3/4 strip codec
    internal class BUB : GTB.ETB
    {
        private GTB.WSB parameters;
        private ImGearDIB image;
        private GQ coder;
        private int rowsPerBlock;
        private int tileWidth;
        private bool isTiled;
        private FH stream;

        public BUB(ImGearDIB image, GTB.WSB parameters, FH stream) : base()
        {
            this.parameters = parameters;
            this.stream = stream;
            GTB.SSB compression = parameters.EI;
            bool hasOptions;
            bool optionEnabled;

            // Only B and C can set the fax options: hasOptions is true, and optionEnabled is the
            // negation of DI. For A and every other kind, both stay false.
            if (((compression == GTB.SSB.B) || (compression == GTB.SSB.C)))
            {
                hasOptions = true;

                if (!parameters.DI)
                {
                    optionEnabled = true;
                }
                else
                {
                    optionEnabled = false;
                }
            }
            else if (compression != GTB.SSB.A)
            {
                hasOptions = false;
                optionEnabled = false;
            }
            else
            {
                optionEnabled = false;
                hasOptions = optionEnabled;
            }

            bool invBits, alignBytes;
            invBits = (parameters.WH == GTB.OSB.A ? false : true);
            alignBytes = !parameters.MI;

            // A, B and C share the TTB fax coder with different HQ modes, F uses QTB, and D and E
            // use STB in Group3TwoD mode.
            switch (parameters.EI)
            {
                case GTB.SSB.A:
                    this.coder = CreateFaxCoder(this.stream, invBits, alignBytes, image.Width, HQ.CcittRle, hasOptions, optionEnabled);
                    break;
                case GTB.SSB.B:
                    this.coder = CreateFaxCoder(this.stream, invBits, alignBytes, image.Width, HQ.Group3OneD, hasOptions, optionEnabled);
                    break;
                case GTB.SSB.C:
                    this.coder = CreateFaxCoder(this.stream, invBits, alignBytes, image.Width, HQ.Group3OneDAligned, hasOptions, optionEnabled);
                    break;
                case GTB.SSB.F:
                    {
                        // For tiles (YH), lines are coded at the tile width AI rather than the
                        // image width.
                        int lineWidth = parameters.YH ? parameters.AI : image.Width;
                        this.coder = CreateStripCoder(this.stream, invBits, alignBytes, lineWidth);
                        break;
                    }
                case GTB.SSB.D:
                case GTB.SSB.E:
                    {
                        // STB gets -1 when BG.Y is set, otherwise the length of GH.
                        int byteCount = -1;

                        if (!this.parameters.BG.Y)
                        {
                            byteCount = parameters.GH.Length;
                        }

                        this.coder = CreateLengthLimitedCoder(this.stream, HQ.Group3TwoD, invBits, alignBytes, image.Width, byteCount);
                        break;
                    }
            }

            this.image = image;
            this.isTiled = parameters.YH;

            // A block is BI rows for tiles and SH rows for strips.
            if (this.isTiled)
            {
                this.rowsPerBlock = parameters.BI;
            }
            else
            {
                this.rowsPerBlock = parameters.SH;
            }

            this.tileWidth = parameters.AI;
        }


        public override int AB(FH output, int startRow, int startColumn, int width, int extra)
        {
            int row = startRow;
            int[] pixels;
            ImGearArrayRef rowRef;
            // rowCount counts only real image rows; the loop below still runs a full rowsPerBlock
            // times.
            int rowCount = System.Math.Min(this.rowsPerBlock, this.image.Height - startRow);

            // Tiles always count as partial. A strip is partial when fewer than rowsPerBlock rows
            // remain, e.g. height 100 with 32 rows per block and startRow 96. Only B and C pass
            // this flag on to R.
            bool isPartialBlock = ((!this.isTiled) ? (this.image.Height - startRow < this.rowsPerBlock) : true);
            // Q runs before the first row of every block, so no coder state is carried from the
            // previous block.
            this.coder.Q();

            for (int i = 0; i < this.rowsPerBlock; i++)
            {
                // Rows past the bottom repeat the last image row, padding a short block to
                // rowsPerBlock rows: with startRow 96 and height 100, rows 100 to 127 all reuse
                // row 99.
                if (row < this.image.Height)
                {
                    rowRef = this.parameters.II.L(this.image, row, startColumn, width, this.parameters.II);
                }
                else
                {
                    rowRef = this.parameters.II.L(this.image, this.image.Height - 1, startColumn, width, this.parameters.II);
                }

                pixels = (int[])rowRef.Content;

                // If the fetched content is null, WN.M supplies an array sized to the image width,
                // and the offset below falls back to 0.
                if (pixels == null)
                {
                    pixels = WN.M(this.image.Width);
                }

                // The coders take the row's colour changes, not its pixels.
                pixels = WN.U(pixels, rowRef.Content == null ? 0 : rowRef.Offset, width);

                if (!this.isTiled)
                {
                    // Strip rows are coded at the image width; the last argument is true only on
                    // the block's final iteration.
                    this.coder.S(output, pixels, this.image.Width, i == this.rowsPerBlock - 1);
                }
                else
                {
                    // A tile read narrower than tileWidth first has its change list passed through
                    // WN.W with tileWidth. Every tile row is then coded at tileWidth, whatever
                    // width was read.
                    if (width < this.tileWidth)
                    {
                        WN.W(pixels, this.tileWidth);
                    }

                    this.coder.S(output, pixels, this.tileWidth, i == this.rowsPerBlock - 1);
                }

                row++;
            }

            // A always ends with R(false), while B and C tell R whether the block was partial.
            switch (this.parameters.EI)
            {
                case GTB.SSB.A:
                    this.coder.R(false);
                    break;
                case GTB.SSB.B:
                case GTB.SSB.C:
                    this.coder.R(isPartialBlock);
                    break;
                case GTB.SSB.F:
                    this.coder.R();
                    break;
                case GTB.SSB.D:
                case GTB.SSB.E:
                    this.coder.R();
                    break;
            }

            // The result counts real rows, not padding: startRow 96 in a 100-row image returns
            // 100.
            return startRow + rowCount;
        }

        public override void BB()
        {
        }

        private GQ CreateStripCoder(FH output, bool invertBits, bool alignBytes, int lineWidth)
        {
            return new QTB(output, invertBits, alignBytes, lineWidth);
        }

        private GQ CreateRawStripCoder(FH output, bool invertBits, bool alignBytes, int lineWidth)
        {
            return new RTB(output, invertBits, alignBytes, lineWidth);
        }

        private GQ CreateLengthLimitedCoder(FH output, HQ mode, bool invertBits, bool alignBytes, int lineWidth, int byteCount)
        {
            return new STB(output, mode, invertBits, alignBytes, lineWidth, byteCount);
        }

        private GQ CreateFaxCoder(FH output, bool invertBits, bool alignBytes, int lineWidth, HQ mode, bool hasOptions, bool optionEnabled)
        {
            return new TTB(output, invertBits, alignBytes, lineWidth, mode, hasOptions, optionEnabled);
        }
    }
}
