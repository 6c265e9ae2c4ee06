namespace ImageGear.Formats.TIF
{
    /// <summary>
    /// The values of the TIFF Compression tag (259), as the TIFF specification and its registered
    /// extensions number them. JPEG is the older JPEG of TIFF 6.0 (tables in tags); JPEG_2 the
    /// JPEG-in-TIFF of TIFF technical note 2 (each strip a JPEG stream).
    /// </summary>
    public enum ImGearTIFFCompression : ushort
    {
        Uncompressed = 1,
        CCITT_1D = 2,
        GROUP_3 = 3,
        GROUP_4 = 4,
        LZW = 5,
        JPEG = 6,
        JPEG_2 = 7,
        Deflate = 8,
        Packbits = 32773,
        Thunderscan = 32809,
        DeflateObsolete = 32946,
        JBIG = 34661,
        // The IBM ABIC codings: private codes, read here only to name the compression.
        ABIC_BW = 34718,
        ABIC_GRAY = 34719,
        ABIC_IOCA = 34720,
    }
}
