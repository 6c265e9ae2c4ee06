namespace ImageGear.Formats
{
    /// <summary>
    /// The entry of the advanced formats: checks the licence, then adds this assembly's format
    /// filters to both filter lists, as ImGearCommonFormats does for the common formats.
    /// </summary>
    public sealed class ImGearAdvancedFormats
    {
        private ImGearAdvancedFormats()
        {
        }

        public static void Initialize()
        {
            ImageGear.Core.ImGearLicense.I(ImageGear.Internal.LicenseComponent.Formats, "ImGearAdvancedFormats");
            AddFilters(ImGearFileFormats.Filters);
            AddFilters(ImGearFileFormats.M);
        }

        private static void AddFilters(ImGearFileFilters filters)
        {
            filters.Add(new global::A.IGB());
            filters.Add(new global::A.PbmFormat());
            filters.Add(new global::A.SgiFormat());
            filters.Add(new global::A.ScitexCtFormat());
            filters.Add(new global::A.JIB());
            filters.Add(new global::A.ImgFormat());
            filters.Add(new global::A.PsdFormat());
            filters.Add(new global::A.PsbFormat());
            filters.Add(new global::A.ModcaFormat());
        }
    }
}
