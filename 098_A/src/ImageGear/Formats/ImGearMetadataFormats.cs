namespace ImageGear.Formats
{
    /// <summary>The metadata formats a metadata node belongs to.</summary>
    public enum ImGearMetadataFormats
    {
        UNKNOWN = 0,
        Unrecognized = UNKNOWN,
        ROOT,
        // TIFF is numbered as the TIFF filter's own trees name it (20).
        TIFF = 20,
        TIFF_FIRST_IFD = 3,
        TIFF_IFD,
        TIF_8BIM,
        // The EXIF, GPS and interoperability directories are numbered as the format filters
        // name them (1100 to 1102): a directory read is tagged with its format's number.
        EXIF = 1100,
        EXIF_EXIF_IFD = 7,
        EXIF_GPSTIFF_IFD,
        EXIF_GPSIFD_IFD,
        EXIF_INTEROP_IFD,
        EXIF_EXIF_MAKERNOTE_CASIO,
        EXIF_EXIF_MAKERNOTE_MICROSOFT,
        EXIFGPS = 1101,
        EXIFInterop = 1102,
        XMP = 15,
        IPTC,
        IPTCEnvelopeRecord,
        IPTCApplicationRecord,
        IPTCPhotoRecord,
        // Off 20, which is TIFF's number.
        Photoshop = 61,
        // Numbered as the TIFF writer names a JPEG page's trees (46).
        JPEG = 46,
        JPEG_JPEG_COMP = 22,
        JFIF,
        SPIFF,
        PNG,
        PNGTag,
        PNGChunk,
        GIF,
        mftGif87a,
        BMP,
        DICOM,
        DICOMDatasetElementGroup,
        PDF,
        PS,
        PSD,
        JPEG2K,
        JPX,
        RAS,
        PBM,
        XBM,
        CLP,
        XPS,
        CineonDPX,
        // Numbered as the camera raw filters' trees name it (1300).
        CAMERA_RAW = 1300,
        IG_MDF_SCI_CT = 45,
        // Off 46, which is JPEG's number.
        GRFormatsSGIMagic = 21,
        Options = 47,
        ART,
        // The formats of the IPTC record trees and of the Pre-ObjectData Descriptor datasets
        // (ImageGear.Formats.IPTC).
        IPTCRecord,
        IPTCPrenObjectDescritorData,
        // The TIFF filter's own trees: plain and FRX (fax) directories, Adobe APP13 resources,
        // JPEG-in-TIFF tables, and the IPTC records 7 to 9.
        TIF_STD,
        TIF_FRX,
        // The name the TIFF writer checks the GPS directory's tree by.
        TIF_FRX_PAGES = EXIFGPS,
        AdobeAPP13 = 54,
        Enhanced_TIFF,
        IptcRecord7C,
        IptcRecord8C,
        IptcRecord9C,
        IptcC = IPTC,
        IptcRecord1C = IPTCEnvelopeRecord,
        IptcRecord2C = IPTCApplicationRecord,
        IptcRecord3C = IPTCPhotoRecord,
        Unknown = UNKNOWN,
        IPTCNewsPhotoRecord = IPTCPhotoRecord,
        IPTCPreObjectDataRecord = IptcRecord7C,
        IPTCObjectDataRecord = IptcRecord8C,
        IPTCPostObjectDataRecord = IptcRecord9C,
        // The core properties of an Office Open XML package.
        OfficeOpenXML = IptcRecord9C + 1,
        // The metadata of an HD Photo (Windows Media Photo) file.
        WMP = OfficeOpenXML + 1,
    }
}
