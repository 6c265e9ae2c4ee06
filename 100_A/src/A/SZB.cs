using ImageGear.Core;
using ImageGear.Formats;

namespace A
{
	/// <summary>
	/// The maker-note parser of the EXIF reader (XVB): N is the node that stands for the maker
	/// note in the EXIF tree. No vendor layout is known to this build, so the note is kept as
	/// its raw bytes under the MakerNote tag.
	/// </summary>
	internal class SZB
	{
		public ImGearMetadataNode N;

		public SZB(object data, FH stream, int makerNoteOffset, int baseOffset)
		{
			N = new ImGearMetadataLeaf(ImGearMetadataFormats.EXIF_EXIF_IFD, (int)ImGearEXIFTagIDs.MAKER_NOTE, data, ImGearNativeDataTypes.UNDEFINED, true);
		}

		/// <summary>The formats of the sub-directories of maker notes and FRX directories.</summary>
		internal static class RZB
		{
			/// <summary>
			/// Returns the format of the sub-directory with the given tag under a directory of
			/// format A, or 0 when the tag names no directory of its own.
			/// </summary>
			public static ImGearMetadataFormats B(ImGearMetadataFormats A, int tag)
			{
				return 0;
			}
		}
	}
}
