/*
 * Compresses image rows into Deflate strips. The constructor picks a row fetcher from format.C[0]
 * and sizes rowBuffer from GTB.TAB's sample array, and stripSize covers settings.SH rows. AB
 * records the column window, plane and byte order, then calls CompressStrip. CompressStrip writes
 * a zlib header and hands stream.UC the static FillBuffer along with a StripContext that points
 * back at this TUB. Each fetcher copies one image row into the caller's buffer and lets AdvanceRow
 * move currentRow, which carries over between strips until BB resets it.
 */
using System;
using A;
using ImageGear.Core;

namespace A {
internal class TUB : GTB.ETB
{
    ImGearDIB image;
    GTB.WSB settings;
    int rowsPerStrip;
    bool isPlanar;
    int rowSize;
    int stripSize;
    int chunkSize;
    RowFetcher fetchRow;
    byte[] rowBuffer;
    XY byteOrder;
    int startColumn;
    int columnCount;
    int plane;
    int currentRow;
    public TUB(ImGearDIB image, GTB.WSB settings, EQ encoder, FX format)
    {
        this.image = image;
        this.settings = settings;
        this.rowsPerStrip = settings.SH;
        isPlanar = this.settings.VH == GTB.LSB.A;

        switch (format.C[0])
        {
            case 1: fetchRow = FetchBitonalRow; break;
            case 4: fetchRow = FetchNibbleRow; break;
            case 8: fetchRow = FetchByteRow; break;
            case 12: fetchRow = Fetch12BitRow; break;
            case 16: fetchRow = Fetch16BitRow; break;
        default:
            ImGearException.ThrowError(ImGearErrorCodes.IMG_INVALID_ARG);
                break;
        }
        // A short array is converted to bytes at twice its count, so 50 samples give a 100-byte
        // rowBuffer, and rowSize follows that length.
        Array samples = GTB.TAB(this.settings.II, this.image, this.settings.AI, this.settings.JE[0], this.settings.QH, isPlanar);
        if (samples is byte[])
            rowBuffer = (byte[])samples;
        else if (samples is short[])
            rowBuffer = BN.A(samples.Length * 2, (short[])samples, 0, byteOrder);
        rowSize = this.rowBuffer.Length;
        // For example, rowSize 100 and SH 16 give a stripSize of 1600 bytes.
        stripSize = rowSize * settings.SH;
    }
    /// <summary>
    /// currentRow moves only once the column window reaches the right edge. With width 100,
    /// startColumn 60 and columnCount 40, the sum 100 &gt;= 100 advances it. With startColumn 0 and
    /// columnCount 50 it stays, so the next window rereads the same rows.
    /// </summary>
    private void AdvanceRow(int imageRow, int stripRow)
    {
        if (startColumn + columnCount >= this.image.Width)
        {
            // Example with YH: currentRow 32, rowsPerStrip 16 and strip row 15 give imageRow 47,
            // so currentRow becomes 48.
            if (this.settings.YH)
            {
                // With this setting, rows are offset from the strip start, so the base row jumps
                // past the last row only at the end of the strip.
                if (stripRow == this.rowsPerStrip - 1)
                    currentRow = imageRow + 1;
            }
            else
                currentRow++;
        }
    }
    /// <summary>
    /// With settings.YH the strip row is added to currentRow. Rows at or past the image height are
    /// skipped, which leaves data untouched and currentRow unchanged. Every fetcher follows this
    /// shape.
    /// </summary>
    private int FetchBitonalRow(byte[] data, int offset, int size, int row)
    {
        int imageRow = currentRow;
        if (this.settings.YH)
            imageRow += row;
        if (imageRow < this.image.Height)
        {
            var region = this.settings.II.L(this.image, imageRow, startColumn, columnCount, this.settings.II);
            int[] words = (int[])region.Content;
            WN.S(words, this.rowBuffer, 0, this.rowBuffer.Length);
            GTB.DBB(this.settings, this.image, this.rowBuffer, row, byteOrder);
            Array.Copy(this.rowBuffer, 0, data, offset, this.rowBuffer.Length);
            AdvanceRow(imageRow, row);
        }
        return currentRow;
    }
    private int FetchNibbleRow(byte[] data, int offset, int size, int row)
    {
        int imageRow = currentRow;
        if (this.settings.YH)
            imageRow += row;
        if (imageRow < this.image.Height)
        {
            var region = this.settings.II.L(this.image, imageRow, startColumn, columnCount, this.settings.II);
            WN.FB((byte[])region.Content, region.Offset, this.rowBuffer, this.rowBuffer.Length, this.columnCount);
            GTB.ABB(this.settings, this.image, this.rowBuffer, imageRow, byteOrder, startColumn, columnCount);
            Array.Copy(this.rowBuffer, 0, data, offset, this.rowBuffer.Length);
            AdvanceRow(imageRow, row);
        }
        return currentRow;
    }
    private int Fetch12BitRow(byte[] data, int offset, int size, int row)
    {
        int imageRow = currentRow;
        if (this.settings.YH)
            imageRow += row;
        if (imageRow < this.image.Height)
        {
            var region = this.settings.II.L(this.image, imageRow, startColumn, columnCount, this.settings.II);
            short[] samples = (short[])region.Content;
            // Each row gets a new array from GTB.TAB. WN.CB packs columnCount * QH samples into
            // it, and rowBuffer.Length bytes of it are copied out.
            byte[] packed = (byte[])GTB.TAB(this.settings.II, this.image, this.settings.AI, this.settings.JE[0], this.settings.QH, isPlanar);
            WN.CB(samples, region.Offset, packed, packed.Length, columnCount * this.settings.QH);
            Array.Copy(packed, 0, data, offset, this.rowBuffer.Length);
            AdvanceRow(imageRow, row);
        }
        return currentRow;
    }
    private int Fetch16BitRow(byte[] data, int offset, int size, int row)
    {
        int imageRow = currentRow;
        if (this.settings.YH)
            imageRow += row;
        if (imageRow < this.image.Height)
        {
            var region = this.settings.II.L(this.image, imageRow, startColumn, columnCount, this.settings.II);
            short[] samples = (short[])region.Content;
            // Samples go straight into data low byte first, so 0x1234 becomes 0x34 then 0x12. The
            // loop stops at the sample count or at rowBuffer.Length bytes, whichever comes first.
            for (int i = 0, j = 0; i < columnCount * this.settings.II.C.Length && j < rowBuffer.Length; i++)
            {
                data[offset + (j++)] = (byte)(samples[region.Offset + i] & 0xFF);
                data[offset + (j++)] = (byte)((samples[region.Offset + i] >> 8) & 0xFF);
            }
            AdvanceRow(imageRow, row);
        }
        return currentRow;
    }
    private int FetchByteRow(byte[] data, int offset, int size, int row)
    {
        int imageRow = currentRow;
        if (this.settings.YH)
            imageRow += row;
        if (imageRow < this.image.Height)
        {
            if (isPlanar)
                GTB.YAB(this.settings, this.image, this.rowBuffer, imageRow, byteOrder, startColumn, columnCount, plane);
            else
                GTB.ABB(this.settings, this.image, this.rowBuffer, imageRow, byteOrder, startColumn, columnCount);
            Array.Copy(this.rowBuffer, 0, data, offset, this.rowBuffer.Length);
            AdvanceRow(imageRow, row);
        }
        return currentRow;
    }
    /// <summary>
    /// Static callback: it recovers this TUB from the StripContext held in output.N, lets its
    /// fetcher fill data for the given row, and always returns 0.
    /// </summary>
    static int FillBuffer(ref IVB.FVB output, int row, byte[] data, int offset, int size)
    {
        StripContext context = (StripContext)output.N;
        TUB owner = context.Owner;
        if (output != null)
            owner.fetchRow(data, offset, size, row);
        return 0;
    }
    private void CompressStrip(FH writer, int reserved, ref int start)
    {
        FH output = writer;
        int written = 0;
        ushort header = 0;
        IVB.HVB stream = new IVB.HVB();
        IVB.Z(ref stream, output, IVB.UUB.A, 6, IVB.VUB.A, 65536, 5);
        StripContext context;
        context = new StripContext();
        IVB.FVB sink = new IVB.FVB();

        context.Init(writer, this, stripSize, this.settings.II);


        stream.V = sink;
        stream.UC(rowSize, chunkSize, rowsPerStrip, columnCount, context, FillBuffer, null, 0);
        start = (int)stream.C.PB;
        // 0x78 declares Deflate with a 15-bit window, and 3 << 6 sets the level bits. Adding 31
        // minus the remainder makes the pair a multiple of 31: 0x78C0 is 30912, its remainder is
        // 5, so 26 is added, giving 0x78DA.
        header = (0x78 << 8) | (3 << 6);
        header += (ushort)(31 - header % 31);
        // The high byte goes first, so the strip begins 0x78, 0xDA, which QUB's BeginStrip
        // accepts.
        stream.NC((byte)(header >> 8));
        stream.NC((byte)(header & 0xFF));
        int result = IVB.MB(ref stream, stripSize, ref written);
        bool flushed = stream.OC(stream.V.O);
        long end = stream.C.PB;
        IVB.AB(ref stream);
        context.Release();
        stream.IC(null, null);
        stream.V = null;
    }

    private delegate int RowFetcher(byte[] lpData, int nOffset, int dwBufSize, int row);

    /// <summary>
    /// Carries the writer, the owning TUB, the strip size and the format to FillBuffer. Init always
    /// returns true.
    /// </summary>
    private struct StripContext
    {
        public FH Writer;
        public TUB Owner;
        public int Size;
        public FX Format;
        public bool Init(FH writer, TUB owner, int size, FX format)
        {
            this.Writer = writer;
            this.Owner = owner;
            this.Size = size;
            this.Format = format;
            return true;
        }
        public void Release()
        {
        }
    }

    /// <summary>
    /// Records the column window left and width and the channel, fixes chunkSize at 1000,
    /// compresses one strip, and returns the next image row.
    /// </summary>
    public override int AB(FH writer, int mode, int left, int width, int channel)
    {
        int start = 0;
        startColumn = left;
        columnCount = width;
        plane = channel;
        byteOrder = writer.FC;
        chunkSize = 1000;
        CompressStrip(writer, 0, ref start);
        return currentRow;
    }
    /// <summary>
    /// Resets currentRow so the next strip starts again at image row 0.
    /// </summary>
    public override void BB()
    {
        currentRow = 0;
    }
}
}
