/*
 * Converts between DICOM photometric interpretation names and the library's enum through one
 * static table of 13 name–value pairs, built from the string table on first use of the class.
 * GetInterpretation matches text to an enum after stripping trailing padding, and GetName goes the
 * other way. Both scan the table in order, return on the first match and have their own fallbacks
 * for anything not found.
 */
using System;
using ImageGear.Core;
using ImageGear.Formats;
using ImageGear.Formats.DICOM;

namespace A
{
    #region PhotoInterpretationEntry Structure

    /// <summary>
    /// One table row: the enum value, and the exact text that GetInterpretation compares against
    /// and GetName returns.
    /// </summary>
    internal struct PhotoInterpretationEntry
    {
        public ImGearDICOMPhotoInterpretations Interpretation;
        public string Name;

        public PhotoInterpretationEntry(ImGearDICOMPhotoInterpretations interpretation, string name)
        {
            this.Name = name;
            this.Interpretation = interpretation;
        }
    }

    #endregion
    /// <summary>
    /// Returns the appropriate photomatric interpretation of a DICOM file based
    /// on the name.
    /// </summary>
    internal class PhotoInterpretationNames
    {
        static PhotoInterpretationNames()
        {
            // The array size must equal the number of rows assigned below. A fourteenth assignment
            // without raising it throws IndexOutOfRangeException during type initialization.
            Entries = new PhotoInterpretationEntry[13];
            Entries[0] = new PhotoInterpretationEntry(ImGearDICOMPhotoInterpretations.MONOCHROME1, StringTable.Get(209303));
            Entries[1] = new PhotoInterpretationEntry(ImGearDICOMPhotoInterpretations.MONOCHROME2, StringTable.Get(209326));
            Entries[2] = new PhotoInterpretationEntry(ImGearDICOMPhotoInterpretations.PALETTE_COLOR, StringTable.Get(209349));
            Entries[3] = new PhotoInterpretationEntry(ImGearDICOMPhotoInterpretations.RGB, StringTable.Get(209376));
            Entries[4] = new PhotoInterpretationEntry(ImGearDICOMPhotoInterpretations.HSV, StringTable.Get(209383));
            Entries[5] = new PhotoInterpretationEntry(ImGearDICOMPhotoInterpretations.ARGB, StringTable.Get(209390));
            Entries[6] = new PhotoInterpretationEntry(ImGearDICOMPhotoInterpretations.CMYK, StringTable.Get(209399));
            Entries[7] = new PhotoInterpretationEntry(ImGearDICOMPhotoInterpretations.YBR_FULL, StringTable.Get(209408));
            Entries[8] = new PhotoInterpretationEntry(ImGearDICOMPhotoInterpretations.YBR_FULL_422, StringTable.Get(209425));
            Entries[9] = new PhotoInterpretationEntry(ImGearDICOMPhotoInterpretations.YBR_PARTIAL_422, StringTable.Get(209450));
            Entries[10] = new PhotoInterpretationEntry(ImGearDICOMPhotoInterpretations.YBR_ICT, StringTable.Get(209481));
            Entries[11] = new PhotoInterpretationEntry(ImGearDICOMPhotoInterpretations.YBR_RCT, StringTable.Get(209496));
            // UNKNOWN has its own row, so GetName(UNKNOWN) returns this row's name rather than the
            // fallback string at the end of GetName.
            Entries[12] = new PhotoInterpretationEntry(ImGearDICOMPhotoInterpretations.UNKNOWN, StringTable.Get(12782));
        }
        #region Attributes //----------------------------------------------

        public static PhotoInterpretationEntry[] Entries;

        #endregion

        #region Methods //-------------------------------------------------

        /// <summary>
        /// A null name throws NullReferenceException at the first TrimEnd.
        /// </summary>
        public static ImGearDICOMPhotoInterpretations GetInterpretation(string name)
        {
            //DICOM Photometric Interpretation strings may have a trailing 0x20 for 
            //normal strings (the same waty II TIFF did), or a trailing \0 for odd-length
            //strings. We need to remove that.
            string str = name.TrimEnd();
            // TrimEnd() strips trailing whitespace, then this line strips trailing NULs. A name
            // with one trailing space, or one trailing NUL, is reduced to the bare text before
            // matching.
            str = str.TrimEnd(new char[] { (char)0 });
            foreach (PhotoInterpretationEntry entry in PhotoInterpretationNames.Entries)
            {
                // Ordinal comparison is case-sensitive, so a lowercase form of a table name does
                // not match and yields UNKNOWN.
                if (String.Compare(str, entry.Name, StringComparison.Ordinal) == 0)
                {
                    return entry.Interpretation;
                }
            }
            return ImGearDICOMPhotoInterpretations.UNKNOWN;
        }

        #endregion
        public static string GetName(ImGearDICOMPhotoInterpretations interpretation)
        {
            foreach (PhotoInterpretationEntry entry in PhotoInterpretationNames.Entries)
            {
                if (interpretation == entry.Interpretation)
                {
                    return entry.Name;
                }
            }
            // Reached only for enum values with no row, such as an integer cast to the enum.
            return StringTable.Get(209298);
        }
    }
}
