using System;
using ImageGear.Core;
using ImageGear.Formats;
using ImageGear.Formats.DICOM;

namespace A
{
    #region TransferSyntaxEntry Structure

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

        public static TransferSyntaxEntry[] Entries;

        #endregion

        #region Constructors //------------------------------------------------------

        // Static constructor - fills the transfer syntax table.

        static TransferSyntaxTools()
        {
            // The order matters. IdToUid and UidToId return the first match, and UidToId falls
            // back to the last entry.
            Entries = new TransferSyntaxEntry[39];
            Entries[0] = new TransferSyntaxEntry(ImGearDICOMTransferSyntaxes.IMPLICIT_VR_LE, JFC.B(209511), JFC.B(209546));
            Entries[1] = new TransferSyntaxEntry(ImGearDICOMTransferSyntaxes.EXPLICIT_VR_LE, JFC.B(209667), JFC.B(209706));
            Entries[2] = new TransferSyntaxEntry(ImGearDICOMTransferSyntaxes.DEFLATED_EXPLICIT_VR_LE, JFC.B(209831), JFC.B(209876));
            Entries[3] = new TransferSyntaxEntry(ImGearDICOMTransferSyntaxes.EXPLICIT_VR_BE, JFC.B(209945), JFC.B(209984));
            Entries[4] = new TransferSyntaxEntry(ImGearDICOMTransferSyntaxes.JPEG_BASELINE_PR_1, JFC.B(210029), JFC.B(210074));
            // This shares its UID and name with entry 4, so a UID lookup always returns
            // JPEG_BASELINE_PR_1, never JPEG_LOSSY.
            Entries[5] = new TransferSyntaxEntry(ImGearDICOMTransferSyntaxes.JPEG_LOSSY, JFC.B(210029), JFC.B(210074));
            Entries[6] = new TransferSyntaxEntry(ImGearDICOMTransferSyntaxes.JPEG_EXTENDED_PR_2_4, JFC.B(210254), JFC.B(210299));
            Entries[7] = new TransferSyntaxEntry(ImGearDICOMTransferSyntaxes.JPEG_EXTENDED_PR_3_5, JFC.B(210523), JFC.B(210568));
            Entries[8] = new TransferSyntaxEntry(ImGearDICOMTransferSyntaxes.JPEG_SPECTRAL_NONH_PR_6_8, JFC.B(210647), JFC.B(210692));
            Entries[9] = new TransferSyntaxEntry(ImGearDICOMTransferSyntaxes.JPEG_SPECTRAL_NONH_PR_7_9, JFC.B(210828), JFC.B(210873));
            Entries[10] = new TransferSyntaxEntry(ImGearDICOMTransferSyntaxes.JPEG_FULL_PROG_NONH_PR_10_12, JFC.B(211009), JFC.B(211054));
            Entries[11] = new TransferSyntaxEntry(ImGearDICOMTransferSyntaxes.JPEG_FULL_PROG_NONH_PR_11_13, JFC.B(211190), JFC.B(211235));
            Entries[12] = new TransferSyntaxEntry(ImGearDICOMTransferSyntaxes.JPEG_LOSSLESS_NONH_PR_14, JFC.B(211371), JFC.B(211416));
            // This shares its UID and name with entry 12, so a UID lookup always returns
            // JPEG_LOSSLESS_NONH_PR_14.
            Entries[13] = new TransferSyntaxEntry(ImGearDICOMTransferSyntaxes.JPEG_LOSSLESS, JFC.B(211371), JFC.B(211416));
            Entries[14] = new TransferSyntaxEntry(ImGearDICOMTransferSyntaxes.JPEG_LOSSLESS_NONH_PR_15, JFC.B(211505), JFC.B(211550));
            Entries[15] = new TransferSyntaxEntry(ImGearDICOMTransferSyntaxes.JPEG_EXTENDED_HIER_PR_16_18, JFC.B(211659), JFC.B(211704));
            Entries[16] = new TransferSyntaxEntry(ImGearDICOMTransferSyntaxes.JPEG_EXTENDED_HIER_PR_17_19, JFC.B(211815), JFC.B(211860));
            Entries[17] = new TransferSyntaxEntry(ImGearDICOMTransferSyntaxes.JPEG_SPECTRAL_HIER_PR_20_22, JFC.B(211971), JFC.B(212016));
            Entries[18] = new TransferSyntaxEntry(ImGearDICOMTransferSyntaxes.JPEG_SPECTRAL_HIER_PR_21_23, JFC.B(212148), JFC.B(212193));
            Entries[19] = new TransferSyntaxEntry(ImGearDICOMTransferSyntaxes.JPEG_FULL_PROG_HIER_PR_24_26, JFC.B(212325), JFC.B(212370));
            Entries[20] = new TransferSyntaxEntry(ImGearDICOMTransferSyntaxes.JPEG_FULL_PROG_HIER_PR_25_27, JFC.B(212497), JFC.B(212542));
            Entries[21] = new TransferSyntaxEntry(ImGearDICOMTransferSyntaxes.JPEG_LOSSLESS_HIER_PR_28, JFC.B(212669), JFC.B(212714));
            Entries[22] = new TransferSyntaxEntry(ImGearDICOMTransferSyntaxes.JPEG_LOSSLESS_HIER_PR_29, JFC.B(212815), JFC.B(212860));
            Entries[23] = new TransferSyntaxEntry(ImGearDICOMTransferSyntaxes.JPEG_LOSSLESS_NONH_FIRSTORDER_PR_14,
                JFC.B(212961), JFC.B(213006));  // defaultly has it's own
            Entries[24] = new TransferSyntaxEntry(ImGearDICOMTransferSyntaxes.JPEG_LS_LOSSLESS, JFC.B(213306), JFC.B(213351));
            Entries[25] = new TransferSyntaxEntry(ImGearDICOMTransferSyntaxes.JPEG_LS_LOSSY, JFC.B(213420), JFC.B(213465));
            Entries[26] = new TransferSyntaxEntry(ImGearDICOMTransferSyntaxes.JPEG_2K_LOSSLESS_ONLY, JFC.B(213560), JFC.B(213605));
            Entries[27] = new TransferSyntaxEntry(ImGearDICOMTransferSyntaxes.JPEG_2K, JFC.B(213692), JFC.B(213737));
            Entries[28] = new TransferSyntaxEntry(ImGearDICOMTransferSyntaxes.JPEG_2000_PART_2_MULTI_COMPONENT_IMAGE_COMPRESSION_Lossless_Only,
                JFC.B(213792), JFC.B(213837));
            Entries[29] = new TransferSyntaxEntry(ImGearDICOMTransferSyntaxes.JPEG_2000_PART_2_MULTI_COMPONENT_IMAGE_COMPRESSION,
                JFC.B(213971), JFC.B(214016));
            Entries[30] = new TransferSyntaxEntry(ImGearDICOMTransferSyntaxes.JPIP_REFERENCED, JFC.B(214117), JFC.B(214162));
            Entries[31] = new TransferSyntaxEntry(ImGearDICOMTransferSyntaxes.JPIP_REFERENCED_DEFLATE, JFC.B(214193), JFC.B(214238));

            Entries[32] = new TransferSyntaxEntry(ImGearDICOMTransferSyntaxes.MPEG2_MAIN_PROFILE, JFC.B(214285), JFC.B(214332));
            Entries[33] = new TransferSyntaxEntry(ImGearDICOMTransferSyntaxes.MPEG2_MAIN_PROFILE_HIGH_LEVEL, JFC.B(214395), JFC.B(214442));
            Entries[34] = new TransferSyntaxEntry(ImGearDICOMTransferSyntaxes.MPEG4_AVC_H264_HIGH_PROFILE_LEVEL_4_1,
                JFC.B(214505), JFC.B(214552));
            Entries[35] = new TransferSyntaxEntry(ImGearDICOMTransferSyntaxes.MPEG4_AVC_H264_BD_COMPATIBLE_HIGH_PROFILE_LEVEL_4_1,
                JFC.B(214635), JFC.B(214682));
            Entries[36] = new TransferSyntaxEntry(ImGearDICOMTransferSyntaxes.RLE, JFC.B(214793), JFC.B(214832));
            Entries[37] = new TransferSyntaxEntry(ImGearDICOMTransferSyntaxes.RFC_2557_MIME_ENCAPSULATION,
                JFC.B(214857), JFC.B(214900));
            Entries[38] = new TransferSyntaxEntry(ImGearDICOMTransferSyntaxes.XML, JFC.B(214955), JFC.B(214998));
        }

        #endregion

        #region Methods //-------------------------------------------------

        // Returns the UID of the given transfer syntax.

        public static string IdToUid(ImGearDICOMTransferSyntaxes syntax)
        {
            // DEFAULT is not in the table, so it resolves to implicit VR little endian.
            if (syntax == ImGearDICOMTransferSyntaxes.DEFAULT)
                syntax = ImGearDICOMTransferSyntaxes.IMPLICIT_VR_LE;

            foreach (TransferSyntaxEntry entry in TransferSyntaxTools.Entries)
                if (syntax == entry.Syntax)
                {
                    // Found a match

                    return entry.Uid;

                }  // if

            // Syntaxes not found in the table give this fallback string.
            return JFC.B(214957);

        }  // IdToUid


        // Example: result = TransferSyntaxTools.UidToId("1.2.840.10008.1.2.1");
        // Is a utility function that returns the transfer syntax entry for the UID.

        public static TransferSyntaxEntry UidToId(string uid)
        {
            // Only trailing NULs are removed here, so a UID padded with spaces will not match.
            uid = uid.TrimEnd(new char[] { (char)0 });
            foreach (TransferSyntaxEntry entry in TransferSyntaxTools.Entries)
            {
                if (String.Compare(uid, entry.Uid, StringComparison.Ordinal) == 0)
                {
                    // Found a match

                    return entry;

                }  // if
            }
            // An unknown UID returns the XML entry, which is last, rather than null. Callers
            // cannot tell a true XML match from no match.
            return TransferSyntaxTools.Entries[TransferSyntaxTools.Entries.Length - 1];
        }  // UidToId

        #endregion
    }
}
