namespace ImageGear.Formats
{
    /// <summary>
    /// The entry of the camera raw formats: checks the licence, then adds this assembly's format
    /// filters to both filter lists, as ImGearCommonFormats does for the common formats.
    /// </summary>
    public sealed class ImGearCameraRawFormats
    {
        private ImGearCameraRawFormats()
        {
        }

        public static void Initialize()
        {
            ImageGear.Core.ImGearLicense.I(ImageGear.Internal.LicenseComponent.Formats, "ImGearCameraRawFormats");
            AddFilters(ImGearFileFormats.Filters);
            AddFilters(ImGearFileFormats.M);
        }

        private static void AddFilters(ImGearFileFilters filters)
        {
            // The camera raw (DNG) filter reads through the TIFF filter of the common formats; the
            // Canon, Hasselblad, Pentax and Sony filters on the camera raw base follow.
            // ImGearPhaseOneFilter (another version's filter API) is left out of the build.
            filters.Add(new global::ImageGear.Formats.Common.UQB());
            filters.Add(new global::A.RawCanon());
            filters.Add(new global::A.RawHasselblad());
            filters.Add(new global::A.RawPentax());
            filters.Add(new global::ImageGear.Formats.CameraRaw.RawSony());
            //filters.Add(new global::ImageGear.Formats.ImGearPhaseOneFilter());
        }
    }
}
