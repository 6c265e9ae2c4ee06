/*
 * Holds a fixed list of eighteen DICOM tag IDs covering file meta information, pixel layout,
 * palette lookup tables and pixel data, and answers whether a given tag is in it by linear search.
 * It also declares four enums whose members carry only numbered names.
 */
using ImageGear.Formats.DICOM;

namespace DicomSupport {
    /// <summary>
    /// Wraps one tag ID; foreach in Contains works on a copy of each entry.
    /// </summary>
    internal struct TagEntry {
        public ImageGear.Formats.DICOM.ImGearDICOMTagsIDs TagId;
        public TagEntry(ImageGear.Formats.DICOM.ImGearDICOMTagsIDs tagId) {
            this.TagId = tagId;
        }
    }

    internal class RequiredTags {
        /// <summary>
        /// Assigned once by the static constructor, which runs before the first access to the
        /// class, so Contains always sees a filled array.
        /// </summary>
        public static TagEntry[] Entries;
        static RequiredTags() {
            // The declared size 18 must equal the number of initializers, or compilation fails.
            RequiredTags.Entries = new TagEntry[18] {
                new TagEntry(ImGearDICOMTagsIDs.FileMetaInformationVersion), 
                new TagEntry(ImGearDICOMTagsIDs.TransferSyntaxUID), 
                new TagEntry(ImGearDICOMTagsIDs.SamplesPerPixel), 
                new TagEntry(ImGearDICOMTagsIDs.PhotometricInterpretation), 
                new TagEntry(ImGearDICOMTagsIDs.Rows), 
                new TagEntry(ImGearDICOMTagsIDs.Columns), 
                new TagEntry(ImGearDICOMTagsIDs.BitsAllocated), 
                new TagEntry(ImGearDICOMTagsIDs.BitsStored), 
                new TagEntry(ImGearDICOMTagsIDs.HighBit), 
                new TagEntry(ImGearDICOMTagsIDs.PixelRepresentation), 
                new TagEntry(ImGearDICOMTagsIDs.PlanarConfiguration), 
                new TagEntry(ImGearDICOMTagsIDs.RedPaletteColorLookupTableDescriptor), 
                new TagEntry(ImGearDICOMTagsIDs.GreenPaletteColorLookupTableDescriptor), 
                new TagEntry(ImGearDICOMTagsIDs.BluePaletteColorLookupTableDescriptor), 
                new TagEntry(ImGearDICOMTagsIDs.RedPaletteColorLookupTableData), 
                new TagEntry(ImGearDICOMTagsIDs.GreenPaletteColorLookupTableData), 
                new TagEntry(ImGearDICOMTagsIDs.BluePaletteColorLookupTableData), 
                new TagEntry(ImGearDICOMTagsIDs.PixelData)
            };
        }

        /// <summary>
        /// Compares entries in array order and returns on the first match; PixelData matches at the
        /// eighteenth comparison, and an unlisted tag returns false after all eighteen.
        /// </summary>
        public static bool Contains(ImGearDICOMTagsIDs tagId) {
            foreach (TagEntry entry in RequiredTags.Entries) {
                if (entry.TagId == tagId) {
                    return true;
                }
            }
            return false;
        }
    }

    /// <summary>
    /// Members take default values from zero in declaration order, so Mode2 is 2.
    /// </summary>
    internal enum DicomModeKind {
        Mode0,
        Mode1,
        Mode2
    }

    /// <summary>
    /// Stage0 through Stage4 are 0 through 4.
    /// </summary>
    internal enum DicomStageKind {
        Stage0,
        Stage1,
        Stage2,
        Stage3,
        Stage4
    }

    /// <summary>
    /// Level0 through Level2 are 0 through 2.
    /// </summary>
    internal enum DicomLevelKind {
        Level0,
        Level1,
        Level2
    }

    /// <summary>
    /// Step0 through Step3 are 0 through 3.
    /// </summary>
    internal enum DicomStepKind {
        Step0,
        Step1,
        Step2,
        Step3
    }
}
