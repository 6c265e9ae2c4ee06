using ImageGear.Core;

namespace ImageGear.Formats
{
    /// <summary>The file formats a filter reads or writes.</summary>
    public enum ImGearFormats
    {
        UNKNOWN = 0,
        None = UNKNOWN,
        BMP = 1,
        TIFF = 2,
        CLP = 3,
        GIF = 4,
        PNG = 5,
        RAS = 6,
        IMG = 7,
        PBM = 8,
        XBM = 9,
        SGI = 10,
        PSD = 11,
        PSB = 12,
        PDF = 13,
        SCI_CT = 14,
        PS = 15,
        JPEG2K = 16,
        JPX = 17,
        SVG = 19,
        CameraRaw = 20,
        CGM = 21,
        Vector = CGM,
        DWG = 22,
        DXF = 23,
        DGN = 24,
        DWF = 25,
        HPGL = 26,
        DOCX = 27,
        XLSX = 28,
        PPTX = 29,
        /// <summary>The names the Office filters (113) give their formats.</summary>
        Word = DOCX,
        Excel = XLSX,
        OfficeOpenXmlPowerPoint = PPTX,
        WMF = 30,
        HDPHOTO = 31,
        JBIG = 32,
        CCITT = 33,
        BiModal = 34,
        JBIG2 = 35,
        SPIFF = 36,
        CineonDPX = 37,
        DICOM = 45,
        JPEG = 46,
        PHASEONE = 51,
        XPS = 63,
        U3D = 66,
        JPEG2KPDF = 67,
    }

    /// <summary>How the pixels of a page are compressed in a file.</summary>
    public enum ImGearCompressions
    {
        NONE = 0,
        RLE = 1,
        CCITT_HUFFMAN = 2,
        // The name the IMG filter (099, ImgFormat) gives the run-length (modified Huffman) coding of G3.
        G3RLE = CCITT_HUFFMAN,
        CCITT_G3 = 3,
        CCITT_G3_2D = 4,
        CCITT_G4 = 5,
        LZW = 6,
        PACKBITS = 7,
        JPEG = 8,
        DEFLATE = 9,
        JBIG = 10,
        JBIG2 = 11,
        JPEG_2000 = 12,
        HUFFMAN = 13,
        AUTO = 14,
        FAX_BW = 15,
        FAX_GRAY = 16,
        ABIC_IOCA = 17,
        EXIFJPEG = 18,
        UNKNOWN = 19,
        Unknown = UNKNOWN,
        Undefined = UNKNOWN,
        ChromographRle = 20,
        None = NONE,
        // The page's own data written as it is, as a document page (XPS) is saved.
        Copy = 21,
        // HD Photo's own coding (YCoCg colour transform), as its filter reports it.
        WMP_Ycocg = 22,
    }

    /// <summary>
    /// The formats a page is saved in: the file format in the bits above 16 and the compression
    /// in the low bits.
    /// </summary>
    public enum ImGearSavingFormats
    {
        Unknown = 0,
        BMP = (int)ImGearFormats.BMP << 16 | (int)ImGearCompressions.NONE,
        TIF_UNCOMP = (int)ImGearFormats.TIFF << 16 | (int)ImGearCompressions.NONE,
        TIF_LZW = (int)ImGearFormats.TIFF << 16 | (int)ImGearCompressions.LZW,
        TIF_PACKED = (int)ImGearFormats.TIFF << 16 | (int)ImGearCompressions.PACKBITS,
        TIF_G4 = (int)ImGearFormats.TIFF << 16 | (int)ImGearCompressions.CCITT_G4,
        TIF_JPG = (int)ImGearFormats.TIFF << 16 | (int)ImGearCompressions.JPEG,
        TIF_DEFLATE = (int)ImGearFormats.TIFF << 16 | (int)ImGearCompressions.DEFLATE,
        JPG = (int)ImGearFormats.JPEG << 16 | (int)ImGearCompressions.JPEG,
        PNG = (int)ImGearFormats.PNG << 16 | (int)ImGearCompressions.DEFLATE,
        GIF = (int)ImGearFormats.GIF << 16 | (int)ImGearCompressions.LZW,
        PDF = (int)ImGearFormats.PDF << 16 | (int)ImGearCompressions.NONE,
        PS = (int)ImGearFormats.PS << 16 | (int)ImGearCompressions.NONE,
        DOC = (int)ImGearFormats.DOCX << 16 | (int)ImGearCompressions.NONE,
        PPTX = (int)ImGearFormats.PPTX << 16 | (int)ImGearCompressions.NONE,
        OFFICE_EXCEL = (int)ImGearFormats.XLSX << 16 | (int)ImGearCompressions.NONE,
        XPS = (int)ImGearFormats.XPS << 16 | (int)ImGearCompressions.NONE,
        SVG = (int)ImGearFormats.SVG << 16 | (int)ImGearCompressions.NONE,
        DICOM = (int)ImGearFormats.DICOM << 16 | (int)ImGearCompressions.NONE,
        JPEG2K = (int)ImGearFormats.JPEG2K << 16 | (int)ImGearCompressions.JPEG_2000,
        SingleWritePDF = (int)ImGearFormats.PDF << 16 | (int)ImGearCompressions.AUTO,
        SingleWriteJPEG2KPDF = (int)ImGearFormats.JPEG2KPDF << 16 | (int)ImGearCompressions.JPEG_2000,
    }

    /// <summary>What a save does with the pages already in the target stream.</summary>
    public enum ImGearSavingModes
    {
        OVERWRITE = 0,
        APPEND = 1,
        INSERT = 2,
        REPLACE = 3,
        Overwrite = OVERWRITE,
        Append = APPEND,
        Insert = INSERT,
        Replace = REPLACE,
    }

    /// <summary>How far a page's pixels may be converted to fit the format it is saved in.</summary>
    public enum ImGearRasterConversionModes
    {
        STANDARD = 0,
        NO_QUALITY_LOSS = 1,
        DIRECT_MATCH = 2,
        ANY = 3,
    }
}
