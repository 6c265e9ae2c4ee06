namespace A
{
    /// <summary>
    /// Transfer Syntax Info.
    /// </summary>
    internal struct TransferSyntaxInfo
    {
        /// Transfer Syntax.
        public ImageGear.Formats.DICOM.ImGearDICOMTransferSyntaxes TransferSyntax;

        /// Transfer Syntax byte order.
        public XY ByteOrder;

        /// True if Explicit Value Representation.
        public bool IsExplicitVR;

        /// Transfer Syntax compression.
        public ImageGear.Formats.ImGearCompressions Compression;

        /// <summary>
        /// Constructor.
        /// </summary>
        public TransferSyntaxInfo(ImageGear.Formats.DICOM.ImGearDICOMTransferSyntaxes transferSyntax, XY byteOrder, bool isExplicitVR, ImageGear.Formats.ImGearCompressions compression)
        {
            // No validation; the table rows are the only source of these values, so a wrong byte
            // order or explicit flag there changes how every element of that syntax is read.
            this.TransferSyntax = transferSyntax;
            this.ByteOrder = byteOrder;
            // Only DEFAULT, IMPLICIT_VR_LE and the UNKNOWN fallback set this to false in the
            // table.
            this.IsExplicitVR = isExplicitVR;
            // Several rows use NONE even for encoded syntaxes such as JPEG_LS, JPIP, MPEG and the
            // MIME and XML entries, so NONE here does not by itself mean the pixel data is raw.
            this.Compression = compression;
        }
    }
}
