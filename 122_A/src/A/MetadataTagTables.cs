/*
 * Builds fixed lookup tables of ZGF rows, one public static array per group, all created by static
 * field initializers the first time MetadataTagTables is touched. Every row is built from an
 * ImageGear metadata format constant, an integer tag number within that format, and three further
 * slots that hold either empty string literals or the result of VHF.B with an integer index; some
 * TIFF rows also pass a trailing true. The tables link to one another only by value: the fifth
 * slot of several rows repeats the VHF.B index that another table uses in its third slot, forming
 * chains such as TiffTags to ExifTags to MicrosoftMakerNoteTags. Nothing in this class reads the
 * tables, so their order and contents matter only to the code that consumes them.
 */
namespace A
{
	/// <summary>
	/// Serves only as a holder for the tables: apart from the constructor every member is a public
	/// static array, so callers reach them through the type name and never need an instance. C#
	/// runs static field initializers once, in textual order, before the first static member is
	/// used, so reading any one table builds all eight arrays, and every ZGF constructor and VHF.B
	/// call in them, at that moment. An exception thrown by any of those calls surfaces as a
	/// TypeInitializationException on that first access, and the type then stays unusable for the
	/// rest of the application domain.
	/// </summary>
	internal class MetadataTagTables
	{
		/// <summary>
		/// Empty constructor; an instance carries no state, because every table is static and
		/// shared by all instances and all callers.
		/// </summary>
		public MetadataTagTables()
		{
		}
		/// <summary>
		/// Holds 34 rows: twelve under TIFF_IFD, then eighteen under TIFF_FIRST_IFD, then four more
		/// under TIFF_IFD, so the rows are grouped by format and not sorted by tag number. The
		/// third slot is VHF.B(214) on every row. The trailing true appears on sixteen rows, tag
		/// 34675 and the 48xxx tags, while all other rows use the five-argument form. Five rows
		/// fill the fifth slot, and four of those repeat another table's third-slot index: 33723
		/// gives 255 (GpsTags), 34377 gives 264 (first InteropTags row), 34665 gives 271 (ExifTags)
		/// and 34853 gives 280 (CasioMakerNoteTags). Tag 51 is the only row with a non-empty fourth
		/// slot.
		/// </summary>
		public static ZGF[] TiffTags = new ZGF[]
		{
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.TIFF_IFD, 269, VHF.B(214), "", ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.TIFF_IFD, 270, VHF.B(214), "", ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.TIFF_IFD, 271, VHF.B(214), "", ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.TIFF_IFD, 272, VHF.B(214), "", ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.TIFF_IFD, 285, VHF.B(214), "", ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.TIFF_IFD, 297, VHF.B(214), "", ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.TIFF_IFD, 305, VHF.B(214), "", ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.TIFF_IFD, 306, VHF.B(214), "", ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.TIFF_IFD, 315, VHF.B(214), "", ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.TIFF_IFD, 316, VHF.B(214), "", ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.TIFF_IFD, 33432, VHF.B(214), "", ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.TIFF_IFD, 34675, VHF.B(214), "", "", true),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.TIFF_FIRST_IFD, 18249, VHF.B(214), "", ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.TIFF_FIRST_IFD, 18246, VHF.B(214), "", ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.TIFF_FIRST_IFD, 48258, VHF.B(214), "", "", true),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.TIFF_FIRST_IFD, 48129, VHF.B(214), "", "", true),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.TIFF_FIRST_IFD, 48130, VHF.B(214), "", "", true),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.TIFF_FIRST_IFD, 48131, VHF.B(214), "", "", true),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.TIFF_FIRST_IFD, 48132, VHF.B(214), "", "", true),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.TIFF_FIRST_IFD, 48256, VHF.B(214), "", "", true),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.TIFF_FIRST_IFD, 48257, VHF.B(214), "", "", true),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.TIFF_FIRST_IFD, 48258, VHF.B(214), "", "", true),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.TIFF_FIRST_IFD, 48259, VHF.B(214), "", "", true),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.TIFF_FIRST_IFD, 48320, VHF.B(214), "", "", true),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.TIFF_FIRST_IFD, 48321, VHF.B(214), "", "", true),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.TIFF_FIRST_IFD, 48322, VHF.B(214), "", "", true),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.TIFF_FIRST_IFD, 48323, VHF.B(214), "", "", true),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.TIFF_FIRST_IFD, 48324, VHF.B(214), "", "", true),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.TIFF_FIRST_IFD, 48325, VHF.B(214), "", "", true),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.TIFF_FIRST_IFD, 51, VHF.B(214), VHF.B(221), VHF.B(248)),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.TIFF_IFD, 33723, VHF.B(214), "", VHF.B(255)),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.TIFF_IFD, 34377, VHF.B(214), "", VHF.B(264)),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.TIFF_IFD, 34665, VHF.B(214), "", VHF.B(271)),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.TIFF_IFD, 34853, VHF.B(214), "", VHF.B(280))
		};
		/// <summary>
		/// Holds 58 rows, all under EXIF_EXIF_IFD, listed in strictly ascending tag order from
		/// 33434 to 59935, so a new row keeps that order only if placed by its number. The third
		/// slot is VHF.B(271) throughout, the same index that the TiffTags row for tag 34665
		/// carries in its fifth slot, which is how this table is tied to the TIFF rows. The fourth
		/// slot is always empty, and only tag 40965 fills the fifth slot, with VHF.B(287), the
		/// third-slot index of MicrosoftMakerNoteTags.
		/// </summary>
		public static ZGF[] ExifTags = new ZGF[]
		{
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.EXIF_EXIF_IFD, 33434, VHF.B(271), "", ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.EXIF_EXIF_IFD, 33437, VHF.B(271), "", ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.EXIF_EXIF_IFD, 34850, VHF.B(271), "", ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.EXIF_EXIF_IFD, 34852, VHF.B(271), "", ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.EXIF_EXIF_IFD, 34855, VHF.B(271), "", ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.EXIF_EXIF_IFD, 34856, VHF.B(271), "", ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.EXIF_EXIF_IFD, 36864, VHF.B(271), "", ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.EXIF_EXIF_IFD, 36867, VHF.B(271), "", ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.EXIF_EXIF_IFD, 36868, VHF.B(271), "", ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.EXIF_EXIF_IFD, 37121, VHF.B(271), "", ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.EXIF_EXIF_IFD, 37122, VHF.B(271), "", ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.EXIF_EXIF_IFD, 37377, VHF.B(271), "", ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.EXIF_EXIF_IFD, 37378, VHF.B(271), "", ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.EXIF_EXIF_IFD, 37379, VHF.B(271), "", ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.EXIF_EXIF_IFD, 37380, VHF.B(271), "", ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.EXIF_EXIF_IFD, 37381, VHF.B(271), "", ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.EXIF_EXIF_IFD, 37382, VHF.B(271), "", ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.EXIF_EXIF_IFD, 37383, VHF.B(271), "", ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.EXIF_EXIF_IFD, 37384, VHF.B(271), "", ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.EXIF_EXIF_IFD, 37385, VHF.B(271), "", ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.EXIF_EXIF_IFD, 37386, VHF.B(271), "", ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.EXIF_EXIF_IFD, 37396, VHF.B(271), "", ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.EXIF_EXIF_IFD, 37500, VHF.B(271), "", ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.EXIF_EXIF_IFD, 37510, VHF.B(271), "", ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.EXIF_EXIF_IFD, 37520, VHF.B(271), "", ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.EXIF_EXIF_IFD, 37521, VHF.B(271), "", ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.EXIF_EXIF_IFD, 37522, VHF.B(271), "", ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.EXIF_EXIF_IFD, 40960, VHF.B(271), "", ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.EXIF_EXIF_IFD, 40961, VHF.B(271), "", ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.EXIF_EXIF_IFD, 40962, VHF.B(271), "", ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.EXIF_EXIF_IFD, 40963, VHF.B(271), "", ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.EXIF_EXIF_IFD, 40964, VHF.B(271), "", ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.EXIF_EXIF_IFD, 40965, VHF.B(271), "", VHF.B(287)),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.EXIF_EXIF_IFD, 41483, VHF.B(271), "", ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.EXIF_EXIF_IFD, 41484, VHF.B(271), "", ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.EXIF_EXIF_IFD, 41486, VHF.B(271), "", ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.EXIF_EXIF_IFD, 41487, VHF.B(271), "", ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.EXIF_EXIF_IFD, 41488, VHF.B(271), "", ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.EXIF_EXIF_IFD, 41492, VHF.B(271), "", ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.EXIF_EXIF_IFD, 41493, VHF.B(271), "", ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.EXIF_EXIF_IFD, 41495, VHF.B(271), "", ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.EXIF_EXIF_IFD, 41728, VHF.B(271), "", ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.EXIF_EXIF_IFD, 41729, VHF.B(271), "", ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.EXIF_EXIF_IFD, 41730, VHF.B(271), "", ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.EXIF_EXIF_IFD, 41985, VHF.B(271), "", ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.EXIF_EXIF_IFD, 41986, VHF.B(271), "", ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.EXIF_EXIF_IFD, 41987, VHF.B(271), "", ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.EXIF_EXIF_IFD, 41988, VHF.B(271), "", ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.EXIF_EXIF_IFD, 41989, VHF.B(271), "", ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.EXIF_EXIF_IFD, 41990, VHF.B(271), "", ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.EXIF_EXIF_IFD, 41991, VHF.B(271), "", ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.EXIF_EXIF_IFD, 41992, VHF.B(271), "", ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.EXIF_EXIF_IFD, 41993, VHF.B(271), "", ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.EXIF_EXIF_IFD, 41994, VHF.B(271), "", ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.EXIF_EXIF_IFD, 41995, VHF.B(271), "", ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.EXIF_EXIF_IFD, 41996, VHF.B(271), "", ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.EXIF_EXIF_IFD, 42016, VHF.B(271), "", ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.EXIF_EXIF_IFD, 59935, VHF.B(271), "", "")
		};
		/// <summary>
		/// Holds five rows under EXIF_EXIF_MAKERNOTE_MICROSOFT with tags 1, 2, 4096, 4097 and 4098.
		/// Their shared third slot VHF.B(287) matches the fifth slot of the ExifTags row for tag
		/// 40965, the only row in the shown tables that points here. The fourth and fifth slots are
		/// empty on every row, so nothing chains further from this table.
		/// </summary>
		public static ZGF[] MicrosoftMakerNoteTags = new ZGF[]
		{
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.EXIF_EXIF_MAKERNOTE_MICROSOFT, 1, VHF.B(287), "", ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.EXIF_EXIF_MAKERNOTE_MICROSOFT, 2, VHF.B(287), "", ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.EXIF_EXIF_MAKERNOTE_MICROSOFT, 4096, VHF.B(287), "", ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.EXIF_EXIF_MAKERNOTE_MICROSOFT, 4097, VHF.B(287), "", ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.EXIF_EXIF_MAKERNOTE_MICROSOFT, 4098, VHF.B(287), "", "")
		};
		/// <summary>
		/// Holds 31 rows under EXIF_EXIF_MAKERNOTE_CASIO covering every tag from 0 to 30 with no
		/// gaps, so row index equals tag number: CasioMakerNoteTags[12] is tag 12. That holds only
		/// while the sequence stays unbroken and in order. The third slot VHF.B(280) matches the
		/// fifth slot of the TiffTags row for tag 34853; the fourth and fifth slots are always
		/// empty.
		/// </summary>
		public static ZGF[] CasioMakerNoteTags = new ZGF[]
		{
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.EXIF_EXIF_MAKERNOTE_CASIO, 0, VHF.B(280), "", ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.EXIF_EXIF_MAKERNOTE_CASIO, 1, VHF.B(280), "", ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.EXIF_EXIF_MAKERNOTE_CASIO, 2, VHF.B(280), "", ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.EXIF_EXIF_MAKERNOTE_CASIO, 3, VHF.B(280), "", ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.EXIF_EXIF_MAKERNOTE_CASIO, 4, VHF.B(280), "", ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.EXIF_EXIF_MAKERNOTE_CASIO, 5, VHF.B(280), "", ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.EXIF_EXIF_MAKERNOTE_CASIO, 6, VHF.B(280), "", ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.EXIF_EXIF_MAKERNOTE_CASIO, 7, VHF.B(280), "", ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.EXIF_EXIF_MAKERNOTE_CASIO, 8, VHF.B(280), "", ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.EXIF_EXIF_MAKERNOTE_CASIO, 9, VHF.B(280), "", ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.EXIF_EXIF_MAKERNOTE_CASIO, 10, VHF.B(280), "", ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.EXIF_EXIF_MAKERNOTE_CASIO, 11, VHF.B(280), "", ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.EXIF_EXIF_MAKERNOTE_CASIO, 12, VHF.B(280), "", ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.EXIF_EXIF_MAKERNOTE_CASIO, 13, VHF.B(280), "", ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.EXIF_EXIF_MAKERNOTE_CASIO, 14, VHF.B(280), "", ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.EXIF_EXIF_MAKERNOTE_CASIO, 15, VHF.B(280), "", ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.EXIF_EXIF_MAKERNOTE_CASIO, 16, VHF.B(280), "", ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.EXIF_EXIF_MAKERNOTE_CASIO, 17, VHF.B(280), "", ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.EXIF_EXIF_MAKERNOTE_CASIO, 18, VHF.B(280), "", ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.EXIF_EXIF_MAKERNOTE_CASIO, 19, VHF.B(280), "", ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.EXIF_EXIF_MAKERNOTE_CASIO, 20, VHF.B(280), "", ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.EXIF_EXIF_MAKERNOTE_CASIO, 21, VHF.B(280), "", ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.EXIF_EXIF_MAKERNOTE_CASIO, 22, VHF.B(280), "", ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.EXIF_EXIF_MAKERNOTE_CASIO, 23, VHF.B(280), "", ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.EXIF_EXIF_MAKERNOTE_CASIO, 24, VHF.B(280), "", ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.EXIF_EXIF_MAKERNOTE_CASIO, 25, VHF.B(280), "", ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.EXIF_EXIF_MAKERNOTE_CASIO, 26, VHF.B(280), "", ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.EXIF_EXIF_MAKERNOTE_CASIO, 27, VHF.B(280), "", ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.EXIF_EXIF_MAKERNOTE_CASIO, 28, VHF.B(280), "", ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.EXIF_EXIF_MAKERNOTE_CASIO, 29, VHF.B(280), "", ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.EXIF_EXIF_MAKERNOTE_CASIO, 30, VHF.B(280), "", "")
		};
		/// <summary>
		/// Holds 77 rows split by format: 14 under EXIF_GPSIFD_IFD, 57 under EXIF_GPSTIFF_IFD, 4
		/// under EXIF_GPSPanasonic_IFD, then one each under EXIF_GPSCasio_IFD and
		/// EXIF_GPSMicrosoft_IFD. Tag numbers restart in every format, so tag 10 appears four times
		/// and tag 0 twice, and only the pair of format and tag tells rows apart. The third slot is
		/// VHF.B(255) on every row, matching the fifth slot of TiffTags tag 33723 and of the second
		/// InteropTags row. Each row instead carries its own fourth-slot index, rising from 302 to
		/// 3772 in row order, and the fifth slot is always empty.
		/// </summary>
		public static ZGF[] GpsTags = new ZGF[]
		{
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.EXIF_GPSIFD_IFD, 0, VHF.B(255), VHF.B(302), ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.EXIF_GPSIFD_IFD, 5, VHF.B(255), VHF.B(343), ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.EXIF_GPSIFD_IFD, 20, VHF.B(255), VHF.B(380), ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.EXIF_GPSIFD_IFD, 22, VHF.B(255), VHF.B(417), ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.EXIF_GPSIFD_IFD, 30, VHF.B(255), VHF.B(470), ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.EXIF_GPSIFD_IFD, 40, VHF.B(255), VHF.B(521), ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.EXIF_GPSIFD_IFD, 50, VHF.B(255), VHF.B(566), ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.EXIF_GPSIFD_IFD, 60, VHF.B(255), VHF.B(605), ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.EXIF_GPSIFD_IFD, 70, VHF.B(255), VHF.B(654), ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.EXIF_GPSIFD_IFD, 80, VHF.B(255), VHF.B(687), ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.EXIF_GPSIFD_IFD, 90, VHF.B(255), VHF.B(720), ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.EXIF_GPSIFD_IFD, 100, VHF.B(255), VHF.B(773), ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.EXIF_GPSIFD_IFD, 120, VHF.B(255), VHF.B(794), ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.EXIF_GPSIFD_IFD, 122, VHF.B(255), VHF.B(837), ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.EXIF_GPSTIFF_IFD, 0, VHF.B(255), VHF.B(874), ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.EXIF_GPSTIFF_IFD, 3, VHF.B(255), VHF.B(917), ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.EXIF_GPSTIFF_IFD, 4, VHF.B(255), VHF.B(974), ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.EXIF_GPSTIFF_IFD, 5, VHF.B(255), VHF.B(1041), ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.EXIF_GPSTIFF_IFD, 7, VHF.B(255), VHF.B(1078), ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.EXIF_GPSTIFF_IFD, 8, VHF.B(255), VHF.B(1115), ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.EXIF_GPSTIFF_IFD, 10, VHF.B(255), VHF.B(1162), ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.EXIF_GPSTIFF_IFD, 12, VHF.B(255), VHF.B(1191), ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.EXIF_GPSTIFF_IFD, 15, VHF.B(255), VHF.B(1240), ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.EXIF_GPSTIFF_IFD, 20, VHF.B(255), VHF.B(1271), ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.EXIF_GPSTIFF_IFD, 22, VHF.B(255), VHF.B(1328), ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.EXIF_GPSTIFF_IFD, 25, VHF.B(255), VHF.B(1379), ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.EXIF_GPSTIFF_IFD, 26, VHF.B(255), VHF.B(1410), ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.EXIF_GPSTIFF_IFD, 27, VHF.B(255), VHF.B(1467), ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.EXIF_GPSTIFF_IFD, 30, VHF.B(255), VHF.B(1524), ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.EXIF_GPSTIFF_IFD, 35, VHF.B(255), VHF.B(1563), ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.EXIF_GPSTIFF_IFD, 37, VHF.B(255), VHF.B(1602), ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.EXIF_GPSTIFF_IFD, 38, VHF.B(255), VHF.B(1647), ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.EXIF_GPSTIFF_IFD, 40, VHF.B(255), VHF.B(1692), ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.EXIF_GPSTIFF_IFD, 42, VHF.B(255), VHF.B(1747), ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.EXIF_GPSTIFF_IFD, 45, VHF.B(255), VHF.B(1790), ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.EXIF_GPSTIFF_IFD, 47, VHF.B(255), VHF.B(1839), ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.EXIF_GPSTIFF_IFD, 50, VHF.B(255), VHF.B(1882), ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.EXIF_GPSTIFF_IFD, 55, VHF.B(255), VHF.B(1929), ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.EXIF_GPSTIFF_IFD, 60, VHF.B(255), VHF.B(1968), ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.EXIF_GPSTIFF_IFD, 62, VHF.B(255), VHF.B(2007), ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.EXIF_GPSTIFF_IFD, 63, VHF.B(255), VHF.B(2064), ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.EXIF_GPSTIFF_IFD, 65, VHF.B(255), VHF.B(2121), ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.EXIF_GPSTIFF_IFD, 70, VHF.B(255), VHF.B(2174), ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.EXIF_GPSTIFF_IFD, 75, VHF.B(255), VHF.B(2219), ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.EXIF_GPSTIFF_IFD, 80, VHF.B(255), VHF.B(2258), ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.EXIF_GPSTIFF_IFD, 85, VHF.B(255), VHF.B(2287), ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.EXIF_GPSTIFF_IFD, 90, VHF.B(255), VHF.B(2328), ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.EXIF_GPSTIFF_IFD, 92, VHF.B(255), VHF.B(2351), ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.EXIF_GPSTIFF_IFD, 95, VHF.B(255), VHF.B(2390), ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.EXIF_GPSTIFF_IFD, 100, VHF.B(255), VHF.B(2433), ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.EXIF_GPSTIFF_IFD, 101, VHF.B(255), VHF.B(2506), ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.EXIF_GPSTIFF_IFD, 103, VHF.B(255), VHF.B(2579), ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.EXIF_GPSTIFF_IFD, 105, VHF.B(255), VHF.B(2656), ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.EXIF_GPSTIFF_IFD, 110, VHF.B(255), VHF.B(2687), ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.EXIF_GPSTIFF_IFD, 115, VHF.B(255), VHF.B(2714), ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.EXIF_GPSTIFF_IFD, 116, VHF.B(255), VHF.B(2741), ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.EXIF_GPSTIFF_IFD, 118, VHF.B(255), VHF.B(2788), ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.EXIF_GPSTIFF_IFD, 120, VHF.B(255), VHF.B(2817), ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.EXIF_GPSTIFF_IFD, 122, VHF.B(255), VHF.B(2846), ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.EXIF_GPSTIFF_IFD, 125, VHF.B(255), VHF.B(2887), ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.EXIF_GPSTIFF_IFD, 130, VHF.B(255), VHF.B(2938), ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.EXIF_GPSTIFF_IFD, 131, VHF.B(255), VHF.B(2973), ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.EXIF_GPSTIFF_IFD, 135, VHF.B(255), VHF.B(3022), ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.EXIF_GPSTIFF_IFD, 150, VHF.B(255), VHF.B(3075), ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.EXIF_GPSTIFF_IFD, 151, VHF.B(255), VHF.B(3110), ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.EXIF_GPSTIFF_IFD, 152, VHF.B(255), VHF.B(3163), ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.EXIF_GPSTIFF_IFD, 153, VHF.B(255), VHF.B(3228), ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.EXIF_GPSTIFF_IFD, 154, VHF.B(255), VHF.B(3271), ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.EXIF_GPSTIFF_IFD, 200, VHF.B(255), VHF.B(3310), ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.EXIF_GPSTIFF_IFD, 201, VHF.B(255), VHF.B(3385), ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.EXIF_GPSTIFF_IFD, 202, VHF.B(255), VHF.B(3476), ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.EXIF_GPSPanasonic_IFD, 10, VHF.B(255), VHF.B(3537), ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.EXIF_GPSPanasonic_IFD, 20, VHF.B(255), VHF.B(3570), ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.EXIF_GPSPanasonic_IFD, 90, VHF.B(255), VHF.B(3617), ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.EXIF_GPSPanasonic_IFD, 95, VHF.B(255), VHF.B(3682), ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.EXIF_GPSCasio_IFD, 10, VHF.B(255), VHF.B(3743), ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.EXIF_GPSMicrosoft_IFD, 10, VHF.B(255), VHF.B(3772), "")
		};
		/// <summary>
		/// Holds three rows chained among themselves. The first row, EXIF_INTEROP_IFD tag 1028,
		/// takes VHF.B(264) as its third slot, the index the TiffTags row for tag 34377 puts in its
		/// fifth slot, and its own fifth slot VHF.B(3892) is the third slot of the other two rows.
		/// The second row shares format and tag 1028 with the first and differs only in its other
		/// slots, ending with VHF.B(255), which leads on to GpsTags. Any lookup keyed only on
		/// format and tag cannot tell these two rows apart. The third row sits under TIFF_FIRST_IFD
		/// with tag 53.
		/// </summary>
		public static ZGF[] InteropTags = new ZGF[]
		{
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.EXIF_INTEROP_IFD, 1028, VHF.B(264), VHF.B(3837), VHF.B(3892)),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.EXIF_INTEROP_IFD, 1028, VHF.B(3892), VHF.B(3909), VHF.B(255)),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.TIFF_FIRST_IFD, 53, VHF.B(3892), VHF.B(3932), "")
		};
		/// <summary>
		/// A zero-length array that stands for a group with no rows: its Length is 0 and a loop
		/// over it runs zero times, so callers can pass it wherever a table is expected without
		/// checking for null. Having no elements, it has nothing that can be overwritten, so the
		/// single static instance can be shared by every caller.
		/// </summary>
		public static ZGF[] EmptyTags = new ZGF[0];
		/// <summary>
		/// Holds 16 rows under JPEG_JPEG_COMP covering tags 64 through 79 with no gaps, so row i
		/// holds tag 64 + i: JpegTags[5] is tag 69. It is the only table whose third slot is the
		/// empty literal; the VHF.B index sits in the fourth slot instead, rising from 3961 to 4248
		/// in row order. The fifth slot is empty throughout, and no other table's fifth slot
		/// repeats an index used here, so no chain of matching slots reaches this table.
		/// </summary>
		public static ZGF[] JpegTags = new ZGF[]
		{
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.JPEG_JPEG_COMP, 64, "", VHF.B(3961), ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.JPEG_JPEG_COMP, 65, "", VHF.B(3978), ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.JPEG_JPEG_COMP, 66, "", VHF.B(4005), ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.JPEG_JPEG_COMP, 67, "", VHF.B(4028), ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.JPEG_JPEG_COMP, 68, "", VHF.B(4043), ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.JPEG_JPEG_COMP, 69, "", VHF.B(4058), ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.JPEG_JPEG_COMP, 70, "", VHF.B(4081), ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.JPEG_JPEG_COMP, 71, "", VHF.B(4102), ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.JPEG_JPEG_COMP, 72, "", VHF.B(4119), ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.JPEG_JPEG_COMP, 73, "", VHF.B(4136), ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.JPEG_JPEG_COMP, 74, "", VHF.B(4165), ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.JPEG_JPEG_COMP, 75, "", VHF.B(4188), ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.JPEG_JPEG_COMP, 76, "", VHF.B(4205), ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.JPEG_JPEG_COMP, 77, "", VHF.B(4222), ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.JPEG_JPEG_COMP, 78, "", VHF.B(4237), ""),
			new ZGF(ImageGear.Formats.ImGearMetadataFormats.JPEG_JPEG_COMP, 79, "", VHF.B(4248), "")
		};
	}
}
