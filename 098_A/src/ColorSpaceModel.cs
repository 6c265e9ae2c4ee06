/*
 * Picks and builds the color space model object for a color space ID. Create first normalizes the
 * ID. While color profiles are enabled, it tries FM-backed models for two IDs, then falls back to
 * a fixed per-ID default from CreateDefault, and finally to the NONE model. The overload taking a
 * profile reuses a profiled model only when EB accepts that profile. Otherwise it asks FM.CB, and
 * if that gives nothing it defers to the one-argument Create.
 */
using ImageGear.Core;

namespace A
{
    /// <summary>
    /// Base for models that pass false as the second base constructor argument, whereas
    /// SharedColorSpaceModel passes true.
    /// </summary>
    internal abstract class ColorSpaceModel : NL
    {
        public ColorSpaceModel(ImGearColorSpaceIDs colorSpaceId)
            : base(colorSpaceId, false)
        {

        }
        static ColorSpaceModel()
        {
        }
        public static NL Create(ImGearColorSpaceIDs colorSpaceId)
        {
            // Keeps only the low 8 bits, so an ID of 0x102 becomes 2; the four RGBA-style IDs
            // below replace this value with their own.
            int id = (int)(colorSpaceId) & 255;
            switch (colorSpaceId)
            {
                case ImGearColorSpaceIDs.RGBA:
                case ImGearColorSpaceIDs.RGBPA:
                case ImGearColorSpaceIDs.RGBAEx:
                case ImGearColorSpaceIDs.RGBPAEx:
                    // For these four IDs only the 1024 bit is cleared and any other high bits are
                    // kept, so the result is not limited to 0–255.
                    id = ((int)colorSpaceId) & ~1024;
                    break;
                default:
                    break;
            }
            NL result = null;
            // Only with profiles enabled are IDs 6 and 9 sent to FM; any other ID, or null from
            // both attempts, leaves result null for the default path below.
            if (ImGearColorProfileManager.EnableProfiles)
            {
                switch (id)
                {
                    case 6:
                        result = ColorSpaceModel.GetProfiled(ImGearColorSpaceIDs.LAB);
                        // GetProfiled has no LAB case and returns null for it, so LAB always
                        // reaches FM.DB here.
                        if (result == null)
                        {
                            result = FM.DB(ImGearColorSpaceIDs.LAB);
                        }
                        break;
                    case 9:
                        result = ColorSpaceModel.GetProfiled(ImGearColorSpaceIDs.CMYK);
                        if (result == null)
                        {
                            result = FM.DB(ImGearColorSpaceIDs.CMYK);
                        }
                        break;
                }
            }
            if (result == null)
            {
                // The cast ID must equal one of CreateDefault's listed values to get a model;
                // anything unlisted comes back null.
                result = ColorSpaceModel.CreateDefault((ImGearColorSpaceIDs)(id));
                if (result == null)
                {
                    // The NONE case always constructs a QL, so Create never returns null.
                    result = ColorSpaceModel.CreateDefault(ImGearColorSpaceIDs.NONE);
                }
            }
            return result;
        }
        public static NL Create(ImGearColorSpaceIDs colorSpaceId, ImGearColorProfile profile)
        {
            // With profiles disabled or no profile given, the result is exactly that of the
            // one-argument Create.
            if (!ImGearColorProfileManager.EnableProfiles || profile == null)
            {
                return ColorSpaceModel.Create(colorSpaceId);
            }
            int id = (int)(colorSpaceId) & 255;
            switch (colorSpaceId)
            {
                case ImGearColorSpaceIDs.RGBA:
                case ImGearColorSpaceIDs.RGBPA:
                case ImGearColorSpaceIDs.RGBAEx:
                case ImGearColorSpaceIDs.RGBPAEx:
                    id = ((int)colorSpaceId) & ~1024;
                    break;
                default:
                    break;
            }
            // Only RGB, CMYK, RGBA and RGBPA can yield a candidate here, and the cast below
            // expects that candidate to be an FM.
            NL result = ColorSpaceModel.GetProfiled((ImGearColorSpaceIDs)(id));
            if (result != null)
            {
                FM profiled = (FM)(result);
                // An existing model is reused only when EB accepts this profile; otherwise a new
                // one is built from the profile.
                if (profiled.EB(profile))
                {
                    return profiled;
                }
            }
            result = FM.CB((ImGearColorSpaceIDs)(id), profile);
            if (result == null)
            {
                // Passes the original, unnormalized ID, which Create normalizes again itself.
                return ColorSpaceModel.Create(colorSpaceId);
            }
            return result;
        }

        private static NL CreateDefault(ImGearColorSpaceIDs colorSpaceId)
        {
            ImGearColorSpaceIDs id = colorSpaceId;
            switch (id)
            {
                case ImGearColorSpaceIDs.NONE:
                {
                    return new QL();
                }
                case ImGearColorSpaceIDs.RGB:
                {
                    return new RL();
                }
                case ImGearColorSpaceIDs.RGBA:
                {
                    return new SL();
                }
                case ImGearColorSpaceIDs.RGBPA:
                {
                    return new TL();
                }
                case ImGearColorSpaceIDs.Gy:
                {
                    return new UL();
                }
                case ImGearColorSpaceIDs.IHS:
                {
                    return new WL();
                }
                case ImGearColorSpaceIDs.HLS:
                {
                    return new CM();
                }
                case ImGearColorSpaceIDs.LAB:
                {
                    return new DM();
                }
                case ImGearColorSpaceIDs.YIQ:
                {
                    return new ZL();
                }
                case ImGearColorSpaceIDs.CMYK:
                {
                    return new BM();
                }
                case ImGearColorSpaceIDs.CMY:
                {
                    return new AM();
                }
                case ImGearColorSpaceIDs.YCbCr:
                {
                    return new YL();
                }
                case ImGearColorSpaceIDs.YUV:
                {
                    return new XL();
                }
                case ImGearColorSpaceIDs.I:
                default:
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Returns FM.DB's result for the four listed IDs and null for every other ID, LAB
        /// included.
        /// </summary>
        private static NL GetProfiled(ImGearColorSpaceIDs colorSpaceId)
        {
            ImGearColorSpaceIDs id = colorSpaceId;
            switch (id)
            {
                case ImGearColorSpaceIDs.RGB:
                {
                    return FM.DB(ImGearColorSpaceIDs.RGB);
                }
                case ImGearColorSpaceIDs.CMYK:
                {
                    return FM.DB(ImGearColorSpaceIDs.CMYK);
                }
                case ImGearColorSpaceIDs.RGBA:
                {
                    return FM.DB(ImGearColorSpaceIDs.RGBA);
                }
                case ImGearColorSpaceIDs.RGBPA:
                {
                    return FM.DB(ImGearColorSpaceIDs.RGBPA);
                }
                default:
                {
                    return null;
                }
            }
        }
    }
}
