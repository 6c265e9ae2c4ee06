namespace ImageGear.Formats
{
    /// <summary>
    /// The XMP names of the EXIF properties: the namespace URI of the EXIF schema, its prefix, and
    /// the property names that the XMP binding copies from EXIF tags.
    /// </summary>
    public static class ImGearEXIFDTagConstants
    {
        public const string PSSRExif = "http://ns.adobe.com/exif/1.0/";
        public const string TagEXIFHeader = "exif";
        public const string EXIFColorSpace = "ColorSpace";
        public const string EXIFPixelXDimension = "PixelXDimension";
        public const string EXIFPixelYDimension = "PixelYDimension";
        public const string EXIFComponentsConfiguration = "ComponentsConfiguration";
    }
}
