namespace ImageGear.Formats
{
    /// <summary>
    /// The XMP names of the TIFF properties: the namespace URI of the TIFF schema, its prefix, and
    /// the property names that the XMP binding copies from TIFF tags.
    /// </summary>
    public static class ImGearTIFDTagConstants
    {
        public const string PSSRTiff = "http://ns.adobe.com/tiff/1.0/";
        public const string TiffExifUrn = "tiff";
        public const string TIFFImageWidth = "ImageWidth";
        public const string TIFFImageLength = "ImageLength";
        public const string TIFFBitsPerSample = "BitsPerSample";
        public const string TIFFCompression = "Compression";
        public const string TIFFPhotometric = "PhotometricInterpretation";
        public const string TIFFSamplesPerPixel = "SamplesPerPixel";
        public const string TIFFPlanarConfiguration = "PlanarConfiguration";
        public const string TIFFXResolution = "XResolution";
        public const string TIFFYResolution = "YResolution";
        public const string TIFFResolutionUnit = "ResolutionUnit";
        public const string TIFFYCbCrSubSampling = "YCbCrSubSampling";
        public const string TIFFYCbCrPositioning = "YCbCrPositioning";
    }
}
