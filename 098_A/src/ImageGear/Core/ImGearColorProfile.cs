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
    }
}
