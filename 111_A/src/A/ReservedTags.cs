/*
 * Holds a fixed static list of eighteen DICOM tag IDs (file meta information, pixel layout,
 * palette lookup tables and pixel data) and answers whether a given tag ID is in that list.
 */
using ImageGear.Core;
using ImageGear.Formats.DICOM;

namespace A
{
    /// <summary>
    /// Wraps one tag ID so the list is an array of entries rather than bare IDs.
    /// </summary>
    internal struct TagEntry
    {
        public ImGearDICOMTagsIDs TagId;
        public TagEntry(ImGearDICOMTagsIDs tagId)
        {
            this.TagId = tagId;
        }
    }
    internal class ReservedTags
    {
        public static TagEntry[] Entries = new TagEntry[] { new TagEntry(ImGearDICOMTagsIDs.FileMetaInformationVersion), new TagEntry(ImGearDICOMTagsIDs.TransferSyntaxUID), new TagEntry(ImGearDICOMTagsIDs.SamplesPerPixel), new TagEntry(ImGearDICOMTagsIDs.PhotometricInterpretation), new TagEntry(ImGearDICOMTagsIDs.Rows), new TagEntry(ImGearDICOMTagsIDs.Columns), new TagEntry(ImGearDICOMTagsIDs.BitsAllocated), new TagEntry(ImGearDICOMTagsIDs.BitsStored), new TagEntry(ImGearDICOMTagsIDs.HighBit), new TagEntry(ImGearDICOMTagsIDs.PixelRepresentation), new TagEntry(ImGearDICOMTagsIDs.PlanarConfiguration), new TagEntry(ImGearDICOMTagsIDs.RedPaletteColorLookupTableDescriptor), new TagEntry(ImGearDICOMTagsIDs.GreenPaletteColorLookupTableDescriptor), new TagEntry(ImGearDICOMTagsIDs.BluePaletteColorLookupTableDescriptor), new TagEntry(ImGearDICOMTagsIDs.RedPaletteColorLookupTableData), new TagEntry(ImGearDICOMTagsIDs.GreenPaletteColorLookupTableData), new TagEntry(ImGearDICOMTagsIDs.BluePaletteColorLookupTableData), new TagEntry(ImGearDICOMTagsIDs.PixelData) };
        /// <summary>
        /// Scans Entries in order and returns true on the first equal tag ID, false if none
        /// matches. Entries is read on every call, so changes to its elements show up in later
        /// results.
        /// </summary>
        internal static bool Contains(ImGearDICOMTagsIDs tagId)
        {
            for (int i = 0; i < ReservedTags.Entries.Length; i++)
            {
                if (ReservedTags.Entries[i].TagId == tagId)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
