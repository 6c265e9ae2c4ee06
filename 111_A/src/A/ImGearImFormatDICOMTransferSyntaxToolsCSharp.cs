/*
 * Keeps one static table that ties each supported DICOM transfer syntax enum value to a UID string
 * and a display name, and offers lookups in both directions over it. The static constructor fills
 * all 39 slots from the string table on first use of the class. IdToUid scans by enum value and
 * UidToId scans by UID text, and each returns the first matching row, so where two rows share a
 * UID the earlier one wins the reverse lookup. Values absent from the table fall back to a
 * string-table value or to an UNKNOWN entry.
 */
using System;
using ImageGear.Core;
using ImageGear.Formats;
using ImageGear.Formats.DICOM;

namespace A
{
    #region TransferSyntaxEntry Structure

    /// <summary>
    /// Holds one table row: the enum value, the UID text that UidToId compares ordinally, and a
    /// display name. A struct is copied on return, so a caller editing a returned entry leaves the
    /// table unchanged.
    /// </summary>
    internal struct TransferSyntaxEntry
    {
        public ImGearDICOMTransferSyntaxes Syntax;
        public string Uid;
        public string Name;

        public TransferSyntaxEntry(ImGearDICOMTransferSyntaxes syntax, string uid, string name)
        {
            this.Syntax = syntax;
            this.Uid = uid;
            this.Name = name;
        }
    }

    #endregion

    /// <summary>
    /// Transfer Syntax Tools is used to identify different transfer 
    /// syntaxes used in the read and write DICOM control paths.
    /// </summary>
    internal class TransferSyntaxTools
    {
        #region Attributes //--------------------------------------------------------

        /// <summary>
        /// Public and writable, so a replaced or edited array changes every later lookup. Both
        /// methods read this field directly.
        /// </summary>
        public static TransferSyntaxEntry[] Entries;

        #endregion

        #region Constructors //------------------------------------------------------

        // Static constructor - fills the transfer syntax table.

        static TransferSyntaxTools()
        {
            // The order matters. IdToUid and UidToId return the first match.
            Entries = new TransferSyntaxEntry[39];
            // Entry 0 is also what IdToUid returns for DEFAULT, since DEFAULT is rewritten to
            // IMPLICIT_VR_LE before the scan.
            Entries[0] = new TransferSyntaxEntry(ImGearDICOMTransferSyntaxes.IMPLICIT_VR_LE, StringTable.Get(209511), StringTable.Get(209546));
            Entries[1] = new TransferSyntaxEntry(ImGearDICOMTransferSyntaxes.EXPLICIT_VR_LE, StringTable.Get(209667), StringTable.Get(209706));
            Entries[2] = new TransferSyntaxEntry(ImGearDICOMTransferSyntaxes.DEFLATED_EXPLICIT_VR_LE, StringTable.Get(209831), StringTable.Get(209876));
            Entries[3] = new TransferSyntaxEntry(ImGearDICOMTransferSyntaxes.EXPLICIT_VR_BE, StringTable.Get(209945), StringTable.Get(209984));
            // Entries 4 and 5 are built from the same UID and name keys. IdToUid gives the same
            // UID for JPEG_BASELINE_PR_1 and JPEG_LOSSY. UidToId on that UID stops at entry 4, so
            // it returns JPEG_BASELINE_PR_1 and never JPEG_LOSSY.
            Entries[4] = new TransferSyntaxEntry(ImGearDICOMTransferSyntaxes.JPEG_BASELINE_PR_1, StringTable.Get(210029), StringTable.Get(210074));
            Entries[5] = new TransferSyntaxEntry(ImGearDICOMTransferSyntaxes.JPEG_LOSSY, StringTable.Get(210029), StringTable.Get(210074));
            Entries[6] = new TransferSyntaxEntry(ImGearDICOMTransferSyntaxes.JPEG_EXTENDED_PR_2_4, StringTable.Get(210254), StringTable.Get(210299));
            Entries[7] = new TransferSyntaxEntry(ImGearDICOMTransferSyntaxes.JPEG_EXTENDED_PR_3_5, StringTable.Get(210523), StringTable.Get(210568));
            Entries[8] = new TransferSyntaxEntry(ImGearDICOMTransferSyntaxes.JPEG_SPECTRAL_NONH_PR_6_8, StringTable.Get(210647), StringTable.Get(210692));
            Entries[9] = new TransferSyntaxEntry(ImGearDICOMTransferSyntaxes.JPEG_SPECTRAL_NONH_PR_7_9, StringTable.Get(210828), StringTable.Get(210873));
            Entries[10] = new TransferSyntaxEntry(ImGearDICOMTransferSyntaxes.JPEG_FULL_PROG_NONH_PR_10_12, StringTable.Get(211009), StringTable.Get(211054));
            Entries[11] = new TransferSyntaxEntry(ImGearDICOMTransferSyntaxes.JPEG_FULL_PROG_NONH_PR_11_13, StringTable.Get(211190), StringTable.Get(211235));
            // Entries 12 and 13 also share their keys, so a UID lookup yields
            // JPEG_LOSSLESS_NONH_PR_14 and never JPEG_LOSSLESS. Swapping the two rows would flip
            // which one UidToId returns.
            Entries[12] = new TransferSyntaxEntry(ImGearDICOMTransferSyntaxes.JPEG_LOSSLESS_NONH_PR_14, StringTable.Get(211371), StringTable.Get(211416));
            Entries[13] = new TransferSyntaxEntry(ImGearDICOMTransferSyntaxes.JPEG_LOSSLESS, StringTable.Get(211371), StringTable.Get(211416));
            Entries[14] = new TransferSyntaxEntry(ImGearDICOMTransferSyntaxes.JPEG_LOSSLESS_NONH_PR_15, StringTable.Get(211505), StringTable.Get(211550));
            Entries[15] = new TransferSyntaxEntry(ImGearDICOMTransferSyntaxes.JPEG_EXTENDED_HIER_PR_16_18, StringTable.Get(211659), StringTable.Get(211704));
            Entries[16] = new TransferSyntaxEntry(ImGearDICOMTransferSyntaxes.JPEG_EXTENDED_HIER_PR_17_19, StringTable.Get(211815), StringTable.Get(211860));
            Entries[17] = new TransferSyntaxEntry(ImGearDICOMTransferSyntaxes.JPEG_SPECTRAL_HIER_PR_20_22, StringTable.Get(211971), StringTable.Get(212016));
            Entries[18] = new TransferSyntaxEntry(ImGearDICOMTransferSyntaxes.JPEG_SPECTRAL_HIER_PR_21_23, StringTable.Get(212148), StringTable.Get(212193));
            Entries[19] = new TransferSyntaxEntry(ImGearDICOMTransferSyntaxes.JPEG_FULL_PROG_HIER_PR_24_26, StringTable.Get(212325), StringTable.Get(212370));
            Entries[20] = new TransferSyntaxEntry(ImGearDICOMTransferSyntaxes.JPEG_FULL_PROG_HIER_PR_25_27, StringTable.Get(212497), StringTable.Get(212542));
            Entries[21] = new TransferSyntaxEntry(ImGearDICOMTransferSyntaxes.JPEG_LOSSLESS_HIER_PR_28, StringTable.Get(212669), StringTable.Get(212714));
            Entries[22] = new TransferSyntaxEntry(ImGearDICOMTransferSyntaxes.JPEG_LOSSLESS_HIER_PR_29, StringTable.Get(212815), StringTable.Get(212860));
            Entries[23] = new TransferSyntaxEntry(ImGearDICOMTransferSyntaxes.JPEG_LOSSLESS_NONH_FIRSTORDER_PR_14,
                StringTable.Get(212961), StringTable.Get(213006));  // defaultly has it's own
            Entries[24] = new TransferSyntaxEntry(ImGearDICOMTransferSyntaxes.JPEG_LS_LOSSLESS, StringTable.Get(213306), StringTable.Get(213351));
            Entries[25] = new TransferSyntaxEntry(ImGearDICOMTransferSyntaxes.JPEG_LS_LOSSY, StringTable.Get(213420), StringTable.Get(213465));
            Entries[26] = new TransferSyntaxEntry(ImGearDICOMTransferSyntaxes.JPEG_2K_LOSSLESS_ONLY, StringTable.Get(213560), StringTable.Get(213605));
            Entries[27] = new TransferSyntaxEntry(ImGearDICOMTransferSyntaxes.JPEG_2K, StringTable.Get(213692), StringTable.Get(213737));
            Entries[28] = new TransferSyntaxEntry(ImGearDICOMTransferSyntaxes.JPEG_2000_PART_2_MULTI_COMPONENT_IMAGE_COMPRESSION_Lossless_Only,
                StringTable.Get(213792), StringTable.Get(213837));
            Entries[29] = new TransferSyntaxEntry(ImGearDICOMTransferSyntaxes.JPEG_2000_PART_2_MULTI_COMPONENT_IMAGE_COMPRESSION,
                StringTable.Get(213971), StringTable.Get(214016));
            Entries[30] = new TransferSyntaxEntry(ImGearDICOMTransferSyntaxes.JPIP_REFERENCED, StringTable.Get(214117), StringTable.Get(214162));
            Entries[31] = new TransferSyntaxEntry(ImGearDICOMTransferSyntaxes.JPIP_REFERENCED_DEFLATE, StringTable.Get(214193), StringTable.Get(214238));

            Entries[32] = new TransferSyntaxEntry(ImGearDICOMTransferSyntaxes.MPEG2_MAIN_PROFILE, StringTable.Get(214285), StringTable.Get(214332));
            Entries[33] = new TransferSyntaxEntry(ImGearDICOMTransferSyntaxes.MPEG2_MAIN_PROFILE_HIGH_LEVEL, StringTable.Get(214395), StringTable.Get(214442));
            Entries[34] = new TransferSyntaxEntry(ImGearDICOMTransferSyntaxes.MPEG4_AVC_H264_HIGH_PROFILE_LEVEL_4_1,
                StringTable.Get(214505), StringTable.Get(214552));
            Entries[35] = new TransferSyntaxEntry(ImGearDICOMTransferSyntaxes.MPEG4_AVC_H264_BD_COMPATIBLE_HIGH_PROFILE_LEVEL_4_1,
                StringTable.Get(214635), StringTable.Get(214682));
            Entries[36] = new TransferSyntaxEntry(ImGearDICOMTransferSyntaxes.RLE, StringTable.Get(214793), StringTable.Get(214832));
            Entries[37] = new TransferSyntaxEntry(ImGearDICOMTransferSyntaxes.RFC_2557_MIME_ENCAPSULATION,
                StringTable.Get(214857), StringTable.Get(214900));
            // This fills index 38, the last slot of the 39-element array, so a new syntax needs
            // the size raised first or its assignment throws IndexOutOfRangeException. An
            // exception from any StringTable.Get call here surfaces as a
            // TypeInitializationException, after which every use of the class throws again.
            Entries[38] = new TransferSyntaxEntry(ImGearDICOMTransferSyntaxes.XML, StringTable.Get(214955), StringTable.Get(214998));
        }

        #endregion

        #region Methods //-------------------------------------------------

        // Returns the UID of the given transfer syntax.

        public static string IdToUid(ImGearDICOMTransferSyntaxes syntax)
        {
            // DEFAULT has no row of its own. Without this remap it would fall through to the
            // fallback string instead of entry 0's UID.
            if (syntax == ImGearDICOMTransferSyntaxes.DEFAULT)
                syntax = ImGearDICOMTransferSyntaxes.IMPLICIT_VR_LE;

            // Each enum value appears in at most one row, so order does not change this result.
            // The cost is up to 39 comparisons.
            foreach (TransferSyntaxEntry entry in TransferSyntaxTools.Entries)
                if (syntax == entry.Syntax)
                {
                    // Found a match

                    return entry.Uid;

                }  // if

            // Reached for any enum with no row, such as UNKNOWN, AUTODETECT or PART_10. Callers
            // get this string-table value rather than null or an exception.
            return StringTable.Get(214957);

        }  // IdToUid


        // Example: result = TransferSyntaxTools.UidToId("1.2.840.10008.1.2.1");
        // Is a utility function that returns the transfer syntax entry for the UID.

        public static TransferSyntaxEntry UidToId(string uid)
        {
            // Trailing NULs and spaces are removed before matching.
            uid = uid.TrimEnd(new char[] { (char)0, ' ' });
            // NUL and space are trimmed in a single call, so they are removed in any mix and
            // order, for example a UID followed by a space and then a NUL. Leading padding is kept
            // and makes the match fail. A null uid throws NullReferenceException at that TrimEnd
            // call.
            foreach (TransferSyntaxEntry entry in TransferSyntaxTools.Entries)
            {
                // Ordinal comparison is exact, case-sensitive and culture-independent, so after
                // trimming the UID text must match the table character for character.
                if (String.Compare(uid, entry.Uid, StringComparison.Ordinal) == 0)
                {
                    // Found a match

                    return entry;

                }  // if
            }
            // An unknown UID returns an entry with the UNKNOWN syntax and empty strings, which
            // is not in the table.
            return new TransferSyntaxEntry(ImGearDICOMTransferSyntaxes.UNKNOWN, String.Empty, String.Empty);
        }  // UidToId

        #endregion
    }
}
