/*
 * Decodes Deflate-compressed strips into an ImGearDIB row by row. The constructor picks a
 * row-store delegate from the first channel depth and sizes rowBuffer for one row, or for one
 * plane of a row when planar. Each W call takes the next offset from settings.TH, BeginStrip
 * checks the zlib header and opens an IVB stream, and then InflateRow, GTB.CBB and storeRow handle
 * each row in turn. stripIndex only moves forward, so strips are read in order.
 */
using ImageGear.Core;
using A;

namespace A {
internal class QUB : GTB.BTB
{
    private IVB.HVB stream;
    private byte[] rowBuffer;
    private GTB.RSB stripMode = GTB.RSB.A;
    private IVB codec = new IVB();
    GTB.WSB settings;
    ImGearDIB image;
    int rowsPerStrip;
    long stripOffset;
    FH reader;
    int stripIndex;
    int rowBytes;
    bool isPlanar;
    /// <summary>
    /// 1-bit rows are unpacked into an int array sized by WN.O for the image width, and WN.P's
    /// result replaces entry row of the WY bitmap's F.
    /// </summary>
    void StoreBitonalRow(ImGearDIB dib, int row, byte[] raster, int plane)
    {
        WY bitmap = (WY)dib;
        int[] words = WN.O(dib.Width);
        WN.R(raster, 0, words, dib.Width);
        bitmap.F[row] = WN.P(words);
    }
    /// <summary>
    /// Planar images go through GTB.BBB with the plane, and interleaved ones go through GTB.WAB
    /// over the whole raster.
    /// </summary>
    void StoreByteRow(ImGearDIB dib, int row, byte[] raster, int plane)
    {
        SK bitmap = (SK)dib;
        byte[] content = (byte[])dib.GetRaster(row).Content;
        if (isPlanar)
            GTB.BBB(this.settings, dib, raster, row, reader.FC, plane);
        else
            GTB.WAB(this.settings, dib, raster, 0, raster.Length, row, reader.FC);
    }
    void Store12BitRow(ImGearDIB dib, int row, byte[] raster, int plane)
    {
        SK bitmap = (SK)dib;
        short[] content = (short[])dib.GetRaster(row).Content;
        if (isPlanar)
            GTB.BBB(this.settings, dib, raster, row, reader.FC, plane);
        else
            GTB.WAB(this.settings, dib, raster, 0, raster.Length, row, reader.FC);
    }
    /// <summary>
    /// BN.C first turns the bytes into raster.Length / 2 shorts, so a 600-byte raster gives 300
    /// samples, before the same planar or interleaved routing.
    /// </summary>
    void Store16BitRow(ImGearDIB dib, int row, byte[] raster, int plane)
    {
        SK bitmap = (SK)dib;
        dib.GetRaster(row);
        if (isPlanar)
        {
            short[] samples = BN.C(raster.Length / 2, raster, 0, 0);
            GTB.BBB(this.settings, dib, samples, 0, raster.Length / 2, row, reader.FC, plane);
        }
        else
        {
            short[] samples = BN.C(raster.Length / 2, raster, 0, 0);
            GTB.WAB(this.settings, dib, samples, 0, raster.Length / 2, row, reader.FC);
        }
    }
    /// <summary>
    /// The low nibble of the first byte must be 8 (Deflate), and its high nibble plus 8 gives the
    /// window bits, so 0x78 gives 15. The second byte is read only to step past it.
    /// </summary>
    private void BeginStrip(FH source, long offset)
    {
        byte header = source.UB();
        byte flags = source.UB();
        int windowBits = 0;
        stream = new IVB.HVB();
        stream.A = IVB.UUB.C;
        if (((header & 0x0F) != 8))	// deflate is 8
            ImGearException.ThrowError(ImGearErrorCodes.IMG_INVALID_DECOMPRESSOR, $"Invalid Deflate header/data");
        else
        {
            windowBits = (header >> 4) + 8;
            stream.OB = offset;
        }
        int result = IVB.Z(ref stream, source, IVB.UUB.B, 0, (IVB.VUB)windowBits, 16384, 0);
    }
    /// <summary>
    /// When KB reports fewer bytes than a row, LB is called repeatedly, moving offset forward by
    /// each available count and rechecking the stream state, before a last LB reads the rest.
    /// </summary>
    private void InflateRow()
    {
        if (stream.A != IVB.UUB.B)
            ImGearException.ThrowError(ImGearErrorCodes.IMG_INVALID_DECOMPRESSOR, $"Invalid Deflate header/data");
        long length = rowBuffer.Length;
        long available = 0;
        long offset;
        byte[] buffer = rowBuffer;

        int result = IVB.KB(ref stream, length, ref available);
        if (available < length)
        {
            offset = 0;
            while (offset + available < length)
            {
                IVB.LB(ref stream, buffer, offset, length);
                offset += available;
                if (stream.A != IVB.UUB.B)
                    ImGearException.ThrowError(ImGearErrorCodes.IMG_INVALID_DECOMPRESSOR, $"Invalid Deflate header/data");
                result = IVB.KB(ref stream, length, ref available);
            }
            result = IVB.LB(ref stream, buffer, offset, length);
        }
        else
            result = IVB.LB(ref stream, buffer, 0, length);
    }
    /// <summary>
    /// Returns the row after the last one decoded: with rowsPerStrip 16, startRow 32 and height 40,
    /// it decodes rows 32 to 39 and returns 40.
    /// </summary>
    public override int W(FH source, int startRow, int plane)
    {
        stripOffset = this.settings.TH[stripIndex++];
        BeginStrip(source, stripOffset);
        int row = startRow;
        for (int count = 0; count < this.rowsPerStrip && row < this.image.Height; count++, row++)
        {
            InflateRow();
            GTB.CBB(this.settings, rowBuffer, 0, rowBuffer.Length);
            storeRow(this.image, row, rowBuffer, plane);
        }
        IVB.AB(ref stream);
        return row;
    }

    
    private delegate void RowStore(ImageGear.Core.ImGearDIB dib, int row, byte[] lp_raster, int plane);

    private RowStore storeRow;

    /// <summary>
    /// Any first channel depth other than 1, 4, 8, 12 or 16 throws IMG_INVALID_ARG.
    /// </summary>
    public QUB(ImGearDIB image, GTB.WSB settings, FH reader)
    {
        this.settings = settings;
        isPlanar = this.settings.VH == GTB.LSB.A;
        this.image = image;
        switch (this.image.ChannelDepths[0])
        {
            case 1:
                storeRow = StoreBitonalRow; break;
            case 4:
            case 8: storeRow = StoreByteRow; break;
            case 12: storeRow = Store12BitRow; break;
            case 16: storeRow = Store16BitRow; break;
            default:
                ImageGear.Core.ImGearException.ThrowError(ImageGear.Core.ImGearErrorCodes.IMG_INVALID_ARG, KBC.B(8337));
                break;
        }
        rowsPerStrip = settings.SH;
        this.reader = reader;
        stripMode = settings.FI;



        rowBytes = (int)EH.F(image.Width * settings.QH * settings.JE[0], 8);
        // Row bits are settings.K times BitDepth, divided by the channel count when planar,
        // rounded up to bytes: K 100 at 24 bits gives 300 bytes, or 100 bytes per plane with 3
        // channels.
        rowBuffer = new byte[(this.settings.K * this.image.BitDepth / (isPlanar ? this.image.ChannelCount : 1) + 7) >> 3];
    }
}
}
