/*
 * Holds fixed, public static lookup tables of metadata tag descriptors, grouped by metadata
 * format. Every entry is a VDF built from a format value, a numeric tag id, three string arguments
 * and, for some entries, a trailing true flag. The string arguments are either taken from YEF.B
 * with a numeric key or left as empty strings. The class has no logic of its own; other code reads
 * the arrays directly.
 */
namespace A
{
    using ImageGear.Core;
    using ImageGear.Formats;
    using ImageGear.Windows.Forms;

    internal class MetadataTagTables
    {
        /// <summary>
        /// The format constants are raw ImGearMetadataFormats values cast from integers, so each
        /// table can name its format without repeating the casts.
        /// </summary>
        private const ImGearMetadataFormats TiffFormat = (ImGearMetadataFormats)20;
        private const ImGearMetadataFormats HdPhotoFormat = (ImGearMetadataFormats)50;
        private const ImGearMetadataFormats GifExtensionsFormat = (ImGearMetadataFormats)63;
        private const ImGearMetadataFormats ExifIfdFormat = (ImGearMetadataFormats)1100;
        private const ImGearMetadataFormats GpsIfdFormat = (ImGearMetadataFormats)1101;
        private const ImGearMetadataFormats InteropIfdFormat = (ImGearMetadataFormats)1102;
        private const ImGearMetadataFormats IptcEnvelopeFormat = (ImGearMetadataFormats)1108;
        private const ImGearMetadataFormats IptcApplicationFormat = (ImGearMetadataFormats)1109;
        private const ImGearMetadataFormats IptcPreObjectFormat = (ImGearMetadataFormats)1111;
        private const ImGearMetadataFormats IptcObjectFormat = (ImGearMetadataFormats)1112;
        private const ImGearMetadataFormats IptcPostObjectFormat = (ImGearMetadataFormats)1113;
        private const ImGearMetadataFormats PhotoshopResourceFormat = (ImGearMetadataFormats)1121;

        /// <summary>
        /// Mixes entries under TiffFormat and HdPhotoFormat; some entries end with true. The last
        /// four entries under TiffFormat fill the third string argument from YEF.B, unlike the rest
        /// of this table. Order is kept as written, and one id appears twice under HdPhotoFormat
        /// with identical arguments.
        /// </summary>
        public static VDF[] RootTags = new VDF[] {
            new VDF(TiffFormat, 269, YEF.B(1947), "", ""),
            new VDF(TiffFormat, 270, YEF.B(1947), "", ""),
            new VDF(TiffFormat, 271, YEF.B(1947), "", ""),
            new VDF(TiffFormat, 272, YEF.B(1947), "", ""),
            new VDF(TiffFormat, 285, YEF.B(1947), "", ""),
            new VDF(TiffFormat, 297, YEF.B(1947), "", ""),
            new VDF(TiffFormat, 305, YEF.B(1947), "", ""),
            new VDF(TiffFormat, 306, YEF.B(1947), "", ""),
            new VDF(TiffFormat, 315, YEF.B(1947), "", ""),
            new VDF(TiffFormat, 316, YEF.B(1947), "", ""),
            new VDF(TiffFormat, 33432, YEF.B(1947), "", ""),
            new VDF(TiffFormat, 34675, YEF.B(1947), "", "", true),
            new VDF(HdPhotoFormat, 18249, YEF.B(1947), "", ""),
            new VDF(HdPhotoFormat, 18246, YEF.B(1947), "", ""),
            new VDF(HdPhotoFormat, 48258, YEF.B(1947), "", "", true),
            new VDF(HdPhotoFormat, 48129, YEF.B(1947), "", "", true),
            new VDF(HdPhotoFormat, 48130, YEF.B(1947), "", "", true),
            new VDF(HdPhotoFormat, 48131, YEF.B(1947), "", "", true),
            new VDF(HdPhotoFormat, 48132, YEF.B(1947), "", "", true),
            new VDF(HdPhotoFormat, 48256, YEF.B(1947), "", "", true),
            new VDF(HdPhotoFormat, 48257, YEF.B(1947), "", "", true),
            new VDF(HdPhotoFormat, 48258, YEF.B(1947), "", "", true),
            new VDF(HdPhotoFormat, 48259, YEF.B(1947), "", "", true),
            new VDF(HdPhotoFormat, 48320, YEF.B(1947), "", "", true),
            new VDF(HdPhotoFormat, 48321, YEF.B(1947), "", "", true),
            new VDF(HdPhotoFormat, 48322, YEF.B(1947), "", "", true),
            new VDF(HdPhotoFormat, 48323, YEF.B(1947), "", "", true),
            new VDF(HdPhotoFormat, 48324, YEF.B(1947), "", "", true),
            new VDF(HdPhotoFormat, 48325, YEF.B(1947), "", "", true),
            new VDF(HdPhotoFormat, 51, YEF.B(1947), YEF.B(1954), YEF.B(1981)),
            new VDF(TiffFormat, 33723, YEF.B(1947), "", YEF.B(247)),
            new VDF(TiffFormat, 34377, YEF.B(1947), "", YEF.B(1988)),
            new VDF(TiffFormat, 34665, YEF.B(1947), "", YEF.B(1995)),
            new VDF(TiffFormat, 34853, YEF.B(1947), "", YEF.B(2004))
        };
        /// <summary>
        /// Every entry uses ExifIfdFormat and the same first string key, and only one entry fills
        /// the third string argument.
        /// </summary>
        public static VDF[] ExifTags = new VDF[] {
            new VDF(ExifIfdFormat, 33434, YEF.B(1995), "", ""),
            new VDF(ExifIfdFormat, 33437, YEF.B(1995), "", ""),
            new VDF(ExifIfdFormat, 34850, YEF.B(1995), "", ""),
            new VDF(ExifIfdFormat, 34852, YEF.B(1995), "", ""),
            new VDF(ExifIfdFormat, 34855, YEF.B(1995), "", ""),
            new VDF(ExifIfdFormat, 34856, YEF.B(1995), "", ""),
            new VDF(ExifIfdFormat, 36864, YEF.B(1995), "", ""),
            new VDF(ExifIfdFormat, 36867, YEF.B(1995), "", ""),
            new VDF(ExifIfdFormat, 36868, YEF.B(1995), "", ""),
            new VDF(ExifIfdFormat, 37121, YEF.B(1995), "", ""),
            new VDF(ExifIfdFormat, 37122, YEF.B(1995), "", ""),
            new VDF(ExifIfdFormat, 37377, YEF.B(1995), "", ""),
            new VDF(ExifIfdFormat, 37378, YEF.B(1995), "", ""),
            new VDF(ExifIfdFormat, 37379, YEF.B(1995), "", ""),
            new VDF(ExifIfdFormat, 37380, YEF.B(1995), "", ""),
            new VDF(ExifIfdFormat, 37381, YEF.B(1995), "", ""),
            new VDF(ExifIfdFormat, 37382, YEF.B(1995), "", ""),
            new VDF(ExifIfdFormat, 37383, YEF.B(1995), "", ""),
            new VDF(ExifIfdFormat, 37384, YEF.B(1995), "", ""),
            new VDF(ExifIfdFormat, 37385, YEF.B(1995), "", ""),
            new VDF(ExifIfdFormat, 37386, YEF.B(1995), "", ""),
            new VDF(ExifIfdFormat, 37396, YEF.B(1995), "", ""),
            new VDF(ExifIfdFormat, 37500, YEF.B(1995), "", ""),
            new VDF(ExifIfdFormat, 37510, YEF.B(1995), "", ""),
            new VDF(ExifIfdFormat, 37520, YEF.B(1995), "", ""),
            new VDF(ExifIfdFormat, 37521, YEF.B(1995), "", ""),
            new VDF(ExifIfdFormat, 37522, YEF.B(1995), "", ""),
            new VDF(ExifIfdFormat, 40960, YEF.B(1995), "", ""),
            new VDF(ExifIfdFormat, 40961, YEF.B(1995), "", ""),
            new VDF(ExifIfdFormat, 40962, YEF.B(1995), "", ""),
            new VDF(ExifIfdFormat, 40963, YEF.B(1995), "", ""),
            new VDF(ExifIfdFormat, 40964, YEF.B(1995), "", ""),
            new VDF(ExifIfdFormat, 40965, YEF.B(1995), "", YEF.B(2011)),
            new VDF(ExifIfdFormat, 41483, YEF.B(1995), "", ""),
            new VDF(ExifIfdFormat, 41484, YEF.B(1995), "", ""),
            new VDF(ExifIfdFormat, 41486, YEF.B(1995), "", ""),
            new VDF(ExifIfdFormat, 41487, YEF.B(1995), "", ""),
            new VDF(ExifIfdFormat, 41488, YEF.B(1995), "", ""),
            new VDF(ExifIfdFormat, 41492, YEF.B(1995), "", ""),
            new VDF(ExifIfdFormat, 41493, YEF.B(1995), "", ""),
            new VDF(ExifIfdFormat, 41495, YEF.B(1995), "", ""),
            new VDF(ExifIfdFormat, 41728, YEF.B(1995), "", ""),
            new VDF(ExifIfdFormat, 41729, YEF.B(1995), "", ""),
            new VDF(ExifIfdFormat, 41730, YEF.B(1995), "", ""),
            new VDF(ExifIfdFormat, 41985, YEF.B(1995), "", ""),
            new VDF(ExifIfdFormat, 41986, YEF.B(1995), "", ""),
            new VDF(ExifIfdFormat, 41987, YEF.B(1995), "", ""),
            new VDF(ExifIfdFormat, 41988, YEF.B(1995), "", ""),
            new VDF(ExifIfdFormat, 41989, YEF.B(1995), "", ""),
            new VDF(ExifIfdFormat, 41990, YEF.B(1995), "", ""),
            new VDF(ExifIfdFormat, 41991, YEF.B(1995), "", ""),
            new VDF(ExifIfdFormat, 41992, YEF.B(1995), "", ""),
            new VDF(ExifIfdFormat, 41993, YEF.B(1995), "", ""),
            new VDF(ExifIfdFormat, 41994, YEF.B(1995), "", ""),
            new VDF(ExifIfdFormat, 41995, YEF.B(1995), "", ""),
            new VDF(ExifIfdFormat, 41996, YEF.B(1995), "", ""),
            new VDF(ExifIfdFormat, 42016, YEF.B(1995), "", ""),
            new VDF(ExifIfdFormat, 59935, YEF.B(1995), "", "")
        };
        /// <summary>
        /// Five entries, all under InteropIfdFormat and sharing one first string key; that key also
        /// appears as the third argument of one ExifTags entry.
        /// </summary>
        public static VDF[] InteropTags = new VDF[] {
            new VDF(InteropIfdFormat, 1, YEF.B(2011), "", ""),
            new VDF(InteropIfdFormat, 2, YEF.B(2011), "", ""),
            new VDF(InteropIfdFormat, 4096, YEF.B(2011), "", ""),
            new VDF(InteropIfdFormat, 4097, YEF.B(2011), "", ""),
            new VDF(InteropIfdFormat, 4098, YEF.B(2011), "", "")
        };
        /// <summary>
        /// Tag ids 0 to 30 in order under GpsIfdFormat, all with the same first string key; the
        /// final RootTags entry uses that key as its third argument.
        /// </summary>
        public static VDF[] GpsTags = new VDF[] {
            new VDF(GpsIfdFormat, 0, YEF.B(2004), "", ""),
            new VDF(GpsIfdFormat, 1, YEF.B(2004), "", ""),
            new VDF(GpsIfdFormat, 2, YEF.B(2004), "", ""),
            new VDF(GpsIfdFormat, 3, YEF.B(2004), "", ""),
            new VDF(GpsIfdFormat, 4, YEF.B(2004), "", ""),
            new VDF(GpsIfdFormat, 5, YEF.B(2004), "", ""),
            new VDF(GpsIfdFormat, 6, YEF.B(2004), "", ""),
            new VDF(GpsIfdFormat, 7, YEF.B(2004), "", ""),
            new VDF(GpsIfdFormat, 8, YEF.B(2004), "", ""),
            new VDF(GpsIfdFormat, 9, YEF.B(2004), "", ""),
            new VDF(GpsIfdFormat, 10, YEF.B(2004), "", ""),
            new VDF(GpsIfdFormat, 11, YEF.B(2004), "", ""),
            new VDF(GpsIfdFormat, 12, YEF.B(2004), "", ""),
            new VDF(GpsIfdFormat, 13, YEF.B(2004), "", ""),
            new VDF(GpsIfdFormat, 14, YEF.B(2004), "", ""),
            new VDF(GpsIfdFormat, 15, YEF.B(2004), "", ""),
            new VDF(GpsIfdFormat, 16, YEF.B(2004), "", ""),
            new VDF(GpsIfdFormat, 17, YEF.B(2004), "", ""),
            new VDF(GpsIfdFormat, 18, YEF.B(2004), "", ""),
            new VDF(GpsIfdFormat, 19, YEF.B(2004), "", ""),
            new VDF(GpsIfdFormat, 20, YEF.B(2004), "", ""),
            new VDF(GpsIfdFormat, 21, YEF.B(2004), "", ""),
            new VDF(GpsIfdFormat, 22, YEF.B(2004), "", ""),
            new VDF(GpsIfdFormat, 23, YEF.B(2004), "", ""),
            new VDF(GpsIfdFormat, 24, YEF.B(2004), "", ""),
            new VDF(GpsIfdFormat, 25, YEF.B(2004), "", ""),
            new VDF(GpsIfdFormat, 26, YEF.B(2004), "", ""),
            new VDF(GpsIfdFormat, 27, YEF.B(2004), "", ""),
            new VDF(GpsIfdFormat, 28, YEF.B(2004), "", ""),
            new VDF(GpsIfdFormat, 29, YEF.B(2004), "", ""),
            new VDF(GpsIfdFormat, 30, YEF.B(2004), "", "")
        };
        /// <summary>
        /// Spans five IPTC format values, from envelope through post-object. Every entry shares one
        /// first string key, and each has its own YEF.B key as the second string argument, so this
        /// is the only table that fills the second argument for all of its entries.
        /// </summary>
        public static VDF[] IptcTags = new VDF[] {
            new VDF(IptcEnvelopeFormat, 0, YEF.B(247), YEF.B(2026), ""),
            new VDF(IptcEnvelopeFormat, 5, YEF.B(247), YEF.B(2067), ""),
            new VDF(IptcEnvelopeFormat, 20, YEF.B(247), YEF.B(2104), ""),
            new VDF(IptcEnvelopeFormat, 22, YEF.B(247), YEF.B(2141), ""),
            new VDF(IptcEnvelopeFormat, 30, YEF.B(247), YEF.B(2194), ""),
            new VDF(IptcEnvelopeFormat, 40, YEF.B(247), YEF.B(2245), ""),
            new VDF(IptcEnvelopeFormat, 50, YEF.B(247), YEF.B(2290), ""),
            new VDF(IptcEnvelopeFormat, 60, YEF.B(247), YEF.B(2329), ""),
            new VDF(IptcEnvelopeFormat, 70, YEF.B(247), YEF.B(2378), ""),
            new VDF(IptcEnvelopeFormat, 80, YEF.B(247), YEF.B(2411), ""),
            new VDF(IptcEnvelopeFormat, 90, YEF.B(247), YEF.B(2444), ""),
            new VDF(IptcEnvelopeFormat, 100, YEF.B(247), YEF.B(2497), ""),
            new VDF(IptcEnvelopeFormat, 120, YEF.B(247), YEF.B(2518), ""),
            new VDF(IptcEnvelopeFormat, 122, YEF.B(247), YEF.B(2561), ""),
            new VDF(IptcApplicationFormat, 0, YEF.B(247), YEF.B(2598), ""),
            new VDF(IptcApplicationFormat, 3, YEF.B(247), YEF.B(2641), ""),
            new VDF(IptcApplicationFormat, 4, YEF.B(247), YEF.B(2698), ""),
            new VDF(IptcApplicationFormat, 5, YEF.B(247), YEF.B(2765), ""),
            new VDF(IptcApplicationFormat, 7, YEF.B(247), YEF.B(2802), ""),
            new VDF(IptcApplicationFormat, 8, YEF.B(247), YEF.B(2839), ""),
            new VDF(IptcApplicationFormat, 10, YEF.B(247), YEF.B(2886), ""),
            new VDF(IptcApplicationFormat, 12, YEF.B(247), YEF.B(2915), ""),
            new VDF(IptcApplicationFormat, 15, YEF.B(247), YEF.B(2964), ""),
            new VDF(IptcApplicationFormat, 20, YEF.B(247), YEF.B(2995), ""),
            new VDF(IptcApplicationFormat, 22, YEF.B(247), YEF.B(3052), ""),
            new VDF(IptcApplicationFormat, 25, YEF.B(247), YEF.B(3103), ""),
            new VDF(IptcApplicationFormat, 26, YEF.B(247), YEF.B(3134), ""),
            new VDF(IptcApplicationFormat, 27, YEF.B(247), YEF.B(3191), ""),
            new VDF(IptcApplicationFormat, 30, YEF.B(247), YEF.B(3248), ""),
            new VDF(IptcApplicationFormat, 35, YEF.B(247), YEF.B(3287), ""),
            new VDF(IptcApplicationFormat, 37, YEF.B(247), YEF.B(3326), ""),
            new VDF(IptcApplicationFormat, 38, YEF.B(247), YEF.B(3371), ""),
            new VDF(IptcApplicationFormat, 40, YEF.B(247), YEF.B(3416), ""),
            new VDF(IptcApplicationFormat, 42, YEF.B(247), YEF.B(3471), ""),
            new VDF(IptcApplicationFormat, 45, YEF.B(247), YEF.B(3514), ""),
            new VDF(IptcApplicationFormat, 47, YEF.B(247), YEF.B(3563), ""),
            new VDF(IptcApplicationFormat, 50, YEF.B(247), YEF.B(3606), ""),
            new VDF(IptcApplicationFormat, 55, YEF.B(247), YEF.B(3653), ""),
            new VDF(IptcApplicationFormat, 60, YEF.B(247), YEF.B(3692), ""),
            new VDF(IptcApplicationFormat, 62, YEF.B(247), YEF.B(3731), ""),
            new VDF(IptcApplicationFormat, 63, YEF.B(247), YEF.B(3788), ""),
            new VDF(IptcApplicationFormat, 65, YEF.B(247), YEF.B(3845), ""),
            new VDF(IptcApplicationFormat, 70, YEF.B(247), YEF.B(3898), ""),
            new VDF(IptcApplicationFormat, 75, YEF.B(247), YEF.B(3943), ""),
            new VDF(IptcApplicationFormat, 80, YEF.B(247), YEF.B(3982), ""),
            new VDF(IptcApplicationFormat, 85, YEF.B(247), YEF.B(4011), ""),
            new VDF(IptcApplicationFormat, 90, YEF.B(247), YEF.B(4052), ""),
            new VDF(IptcApplicationFormat, 92, YEF.B(247), YEF.B(4075), ""),
            new VDF(IptcApplicationFormat, 95, YEF.B(247), YEF.B(4114), ""),
            new VDF(IptcApplicationFormat, 100, YEF.B(247), YEF.B(4157), ""),
            new VDF(IptcApplicationFormat, 101, YEF.B(247), YEF.B(4230), ""),
            new VDF(IptcApplicationFormat, 103, YEF.B(247), YEF.B(4303), ""),
            new VDF(IptcApplicationFormat, 105, YEF.B(247), YEF.B(4380), ""),
            new VDF(IptcApplicationFormat, 110, YEF.B(247), YEF.B(4411), ""),
            new VDF(IptcApplicationFormat, 115, YEF.B(247), YEF.B(4438), ""),
            new VDF(IptcApplicationFormat, 116, YEF.B(247), YEF.B(4465), ""),
            new VDF(IptcApplicationFormat, 118, YEF.B(247), YEF.B(4512), ""),
            new VDF(IptcApplicationFormat, 120, YEF.B(247), YEF.B(4541), ""),
            new VDF(IptcApplicationFormat, 122, YEF.B(247), YEF.B(4570), ""),
            new VDF(IptcApplicationFormat, 125, YEF.B(247), YEF.B(4611), ""),
            new VDF(IptcApplicationFormat, 130, YEF.B(247), YEF.B(4662), ""),
            new VDF(IptcApplicationFormat, 131, YEF.B(247), YEF.B(4697), ""),
            new VDF(IptcApplicationFormat, 135, YEF.B(247), YEF.B(4746), ""),
            new VDF(IptcApplicationFormat, 150, YEF.B(247), YEF.B(4799), ""),
            new VDF(IptcApplicationFormat, 151, YEF.B(247), YEF.B(4834), ""),
            new VDF(IptcApplicationFormat, 152, YEF.B(247), YEF.B(4887), ""),
            new VDF(IptcApplicationFormat, 153, YEF.B(247), YEF.B(4952), ""),
            new VDF(IptcApplicationFormat, 154, YEF.B(247), YEF.B(4995), ""),
            new VDF(IptcApplicationFormat, 200, YEF.B(247), YEF.B(5034), ""),
            new VDF(IptcApplicationFormat, 201, YEF.B(247), YEF.B(5109), ""),
            new VDF(IptcApplicationFormat, 202, YEF.B(247), YEF.B(5200), ""),
            new VDF(IptcPreObjectFormat, 10, YEF.B(247), YEF.B(5261), ""),
            new VDF(IptcPreObjectFormat, 20, YEF.B(247), YEF.B(5294), ""),
            new VDF(IptcPreObjectFormat, 90, YEF.B(247), YEF.B(5341), ""),
            new VDF(IptcPreObjectFormat, 95, YEF.B(247), YEF.B(5406), ""),
            new VDF(IptcObjectFormat, 10, YEF.B(247), YEF.B(5467), ""),
            new VDF(IptcPostObjectFormat, 10, YEF.B(247), YEF.B(5496), "")
        };
        /// <summary>
        /// The first two entries share format and id 1028 but differ in all three string arguments;
        /// a lookup by format and id alone would see both.
        /// </summary>
        public static VDF[] ResourceTags = new VDF[] {
            new VDF(PhotoshopResourceFormat, 1028, YEF.B(1988), YEF.B(5561), YEF.B(5616)),
            new VDF(PhotoshopResourceFormat, 1028, YEF.B(5616), YEF.B(5633), YEF.B(247)),
            new VDF(HdPhotoFormat, 53, YEF.B(5616), YEF.B(5656), "")
        };
        /// <summary>
        /// Empty table for callers that need a table but have no tags to supply; it is shared,
        /// since it is static.
        /// </summary>
        public static VDF[] NoTags = new VDF[0];
        /// <summary>
        /// The only table whose first string argument is empty for every entry; all entries are
        /// under GifExtensionsFormat, with consecutive ids 64 to 79.
        /// </summary>
        public static VDF[] GifExtensionTags = new VDF[] {
            new VDF(GifExtensionsFormat, 64, "", YEF.B(5685), ""),
            new VDF(GifExtensionsFormat, 65, "", YEF.B(5702), ""),
            new VDF(GifExtensionsFormat, 66, "", YEF.B(5729), ""),
            new VDF(GifExtensionsFormat, 67, "", YEF.B(5752), ""),
            new VDF(GifExtensionsFormat, 68, "", YEF.B(5767), ""),
            new VDF(GifExtensionsFormat, 69, "", YEF.B(5782), ""),
            new VDF(GifExtensionsFormat, 70, "", YEF.B(5805), ""),
            new VDF(GifExtensionsFormat, 71, "", YEF.B(5826), ""),
            new VDF(GifExtensionsFormat, 72, "", YEF.B(5843), ""),
            new VDF(GifExtensionsFormat, 73, "", YEF.B(5860), ""),
            new VDF(GifExtensionsFormat, 74, "", YEF.B(5889), ""),
            new VDF(GifExtensionsFormat, 75, "", YEF.B(5912), ""),
            new VDF(GifExtensionsFormat, 76, "", YEF.B(5929), ""),
            new VDF(GifExtensionsFormat, 77, "", YEF.B(5946), ""),
            new VDF(GifExtensionsFormat, 78, "", YEF.B(273), ""),
            new VDF(GifExtensionsFormat, 79, "", YEF.B(5961), "")
        };

        public MetadataTagTables()
        {
        }
    }
}
