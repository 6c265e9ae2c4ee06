using System;

namespace ImageGear.Core
{
    /// <summary>
    /// An ICC colour profile, kept as its bytes. ColorSpace is read from the profile header's
    /// data colour space field (bytes 16 to 19).
    /// </summary>
    [Serializable]
    public class ImGearColorProfile
    {
        private readonly byte[] profileData;

        /// <summary>The profile's name, as a PNG iCCP chunk gives it.</summary>
        internal string C;

        public ImGearColorProfile(byte[] profileData)
        {
            this.profileData = profileData;
        }

        public byte[] ProfileData
        {
            get { return profileData; }
        }

        public ImGearColorSpaceIDs ColorSpace
        {
            get
            {
                if (profileData == null || profileData.Length < 20)
                {
                    return ImGearColorSpaceIDs.NONE;
                }
                switch (System.Text.Encoding.ASCII.GetString(profileData, 16, 4))
                {
                    case "RGB ":
                        return ImGearColorSpaceIDs.RGB;
                    case "GRAY":
                        return ImGearColorSpaceIDs.Gy;
                    case "CMYK":
                        return ImGearColorSpaceIDs.CMYK;
                    case "CMY ":
                        return ImGearColorSpaceIDs.CMY;
                    case "Lab ":
                        return ImGearColorSpaceIDs.LAB;
                    case "YCbr":
                        return ImGearColorSpaceIDs.YCbCr;
                    case "HLS ":
                        return ImGearColorSpaceIDs.HLS;
                    default:
                        return ImGearColorSpaceIDs.NONE;
                }
            }
        }
    }

    /// <summary>How colours outside the target's gamut are rendered in a profile conversion.</summary>
    public enum ImGearRenderingIntents
    {
        PERCEPTUAL = 0,
        RELATIVE_COLORIMETRIC = 1,
        SATURATION = 2,
        ABSOLUTE_COLORIMETRIC = 3,
    }

    /// <summary>
    /// Whether colour conversion goes through ICC profiles, and the profiles it uses for RGB and
    /// CMYK. Profiles are off until EnableProfiles is set.
    /// </summary>
    public sealed class ImGearColorProfileManager
    {
        private ImGearColorProfileManager()
        {
        }

        public static bool EnableProfiles { get; set; }

        public static ImGearColorProfile RgbProfile { get; set; }

        public static ImGearColorProfile CmykProfile { get; set; }

        /// <summary>The rendering intent profile conversions use.</summary>
        public static ImGearRenderingIntents RenderingIntent { get; set; }

        /// <summary>The profile for pixels of colorSpace: the RGB or CMYK profile, else none.</summary>
        internal static ImGearColorProfile E(ImGearColorSpace colorSpace)
        {
            switch (colorSpace.Color)
            {
                case ImGearColorSpaceIDs.RGB:
                    return RgbProfile;
                case ImGearColorSpaceIDs.CMYK:
                    return CmykProfile;
                default:
                    return null;
            }
        }

        /// <summary>The profile of a page: its own, else the one for its colour space.</summary>
        internal static ImGearColorProfile E(ImGearPage page)
        {
            ImGearRasterPage raster = page as ImGearRasterPage;
            if (raster != null && raster.ColorProfile != null)
            {
                return raster.ColorProfile;
            }
            return E(page.DIB.ColorSpace);
        }
    }
}
