/*
 * Keeps a fixed table that pairs each listed DICOM transfer syntax with its byte order (an XY
 * member), whether its value representation is explicit, and the compression the table assigns to
 * it, and answers lookups against that table. Both Find overloads return a copy of one table row.
 * The enum overload scans Items in order, and the UID overload turns the UID into an enum through
 * TransferSyntaxTools.UidToId and then reuses that enum scan. A value the table does not list does
 * not make the scan throw; it falls back to the UNKNOWN row, which must stay the last element of
 * Items for that fallback to hold.
 */
using System;
using ImageGear.Formats;
using ImageGear.Formats.DICOM;

namespace A
{
    /// <summary>
    /// Transfer Syntaxes Info.
    /// </summary>
    internal class TransferSyntaxInfos
    {
        /// Transfer Syntaxes Info.
        public static TransferSyntaxInfo[] Items = new TransferSyntaxInfo[]
        {
            new TransferSyntaxInfo(ImGearDICOMTransferSyntaxes.DEFAULT, XY.A, false, ImGearCompressions.NONE),
            new TransferSyntaxInfo(ImGearDICOMTransferSyntaxes.IMPLICIT_VR_LE, XY.A, false, ImGearCompressions.NONE),
            new TransferSyntaxInfo(ImGearDICOMTransferSyntaxes.EXPLICIT_VR_LE, XY.A, true, ImGearCompressions.NONE),
            new TransferSyntaxInfo(ImGearDICOMTransferSyntaxes.EXPLICIT_VR_BE, XY.B, true, ImGearCompressions.NONE),
            new TransferSyntaxInfo(ImGearDICOMTransferSyntaxes.RLE, XY.A, true, ImGearCompressions.RLE),
            new TransferSyntaxInfo(ImGearDICOMTransferSyntaxes.JPEG_BASELINE_PR_1, XY.A, true, ImGearCompressions.JPEG),
            new TransferSyntaxInfo(ImGearDICOMTransferSyntaxes.JPEG_LOSSY, XY.A, true, ImGearCompressions.JPEG),
            new TransferSyntaxInfo(ImGearDICOMTransferSyntaxes.JPEG_EXTENDED_PR_2_4, XY.A, true, ImGearCompressions.JPEG),
            new TransferSyntaxInfo(ImGearDICOMTransferSyntaxes.JPEG_EXTENDED_PR_3_5, XY.A, true, ImGearCompressions.JPEG),
            new TransferSyntaxInfo(ImGearDICOMTransferSyntaxes.JPEG_SPECTRAL_NONH_PR_6_8, XY.A, true, ImGearCompressions.JPEG),
            new TransferSyntaxInfo(ImGearDICOMTransferSyntaxes.JPEG_SPECTRAL_NONH_PR_7_9, XY.A, true, ImGearCompressions.JPEG),
            new TransferSyntaxInfo(ImGearDICOMTransferSyntaxes.JPEG_FULL_PROG_NONH_PR_10_12, XY.A, true, ImGearCompressions.JPEG),
            new TransferSyntaxInfo(ImGearDICOMTransferSyntaxes.JPEG_FULL_PROG_NONH_PR_11_13, XY.A, true, ImGearCompressions.JPEG),
            new TransferSyntaxInfo(ImGearDICOMTransferSyntaxes.JPEG_LOSSLESS_NONH_PR_14, XY.A, true, ImGearCompressions.JPEG),
            new TransferSyntaxInfo(ImGearDICOMTransferSyntaxes.JPEG_LOSSLESS, XY.A, true, ImGearCompressions.JPEG),
            new TransferSyntaxInfo(ImGearDICOMTransferSyntaxes.JPEG_LOSSLESS_NONH_PR_15, XY.A, true, ImGearCompressions.JPEG),
            new TransferSyntaxInfo(ImGearDICOMTransferSyntaxes.JPEG_EXTENDED_HIER_PR_16_18, XY.A, true, ImGearCompressions.JPEG),
            new TransferSyntaxInfo(ImGearDICOMTransferSyntaxes.JPEG_EXTENDED_HIER_PR_17_19, XY.A, true, ImGearCompressions.JPEG),
            new TransferSyntaxInfo(ImGearDICOMTransferSyntaxes.JPEG_SPECTRAL_HIER_PR_20_22, XY.A, true, ImGearCompressions.JPEG),
            new TransferSyntaxInfo(ImGearDICOMTransferSyntaxes.JPEG_SPECTRAL_HIER_PR_21_23, XY.A, true, ImGearCompressions.JPEG),
            new TransferSyntaxInfo(ImGearDICOMTransferSyntaxes.JPEG_FULL_PROG_HIER_PR_24_26, XY.A, true, ImGearCompressions.JPEG),
            new TransferSyntaxInfo(ImGearDICOMTransferSyntaxes.JPEG_FULL_PROG_HIER_PR_25_27, XY.A, true, ImGearCompressions.JPEG),
            new TransferSyntaxInfo(ImGearDICOMTransferSyntaxes.JPEG_LOSSLESS_HIER_PR_28, XY.A, true, ImGearCompressions.JPEG),
            new TransferSyntaxInfo(ImGearDICOMTransferSyntaxes.JPEG_LOSSLESS_HIER_PR_29, XY.A, true, ImGearCompressions.JPEG),
            new TransferSyntaxInfo(ImGearDICOMTransferSyntaxes.JPEG_LOSSLESS_NONH_FIRSTORDER_PR_14, XY.A, true, ImGearCompressions.JPEG),
            new TransferSyntaxInfo(ImGearDICOMTransferSyntaxes.JPEG_LS_LOSSLESS, XY.A, true, ImGearCompressions.NONE),
            new TransferSyntaxInfo(ImGearDICOMTransferSyntaxes.JPEG_LS_LOSSY, XY.A, true, ImGearCompressions.NONE),
            new TransferSyntaxInfo(ImGearDICOMTransferSyntaxes.JPEG_2K_LOSSLESS_ONLY, XY.A, true, ImGearCompressions.JPEG_2000),
            new TransferSyntaxInfo(ImGearDICOMTransferSyntaxes.JPEG_2K, XY.A, true, ImGearCompressions.JPEG_2000),
            new TransferSyntaxInfo(ImGearDICOMTransferSyntaxes.JPEG_2000_PART_2_MULTI_COMPONENT_IMAGE_COMPRESSION_Lossless_Only, XY.A, true, ImGearCompressions.JPEG_2000),
            new TransferSyntaxInfo(ImGearDICOMTransferSyntaxes.JPEG_2000_PART_2_MULTI_COMPONENT_IMAGE_COMPRESSION, XY.A, true, ImGearCompressions.JPEG_2000),
            new TransferSyntaxInfo(ImGearDICOMTransferSyntaxes.JPIP_REFERENCED, XY.A, true, ImGearCompressions.NONE),
            new TransferSyntaxInfo(ImGearDICOMTransferSyntaxes.JPIP_REFERENCED_DEFLATE, XY.A, true, ImGearCompressions.NONE),
            new TransferSyntaxInfo(ImGearDICOMTransferSyntaxes.MPEG2_MAIN_PROFILE, XY.A, true, ImGearCompressions.NONE),
            new TransferSyntaxInfo(ImGearDICOMTransferSyntaxes.MPEG2_MAIN_PROFILE_HIGH_LEVEL, XY.A, true, ImGearCompressions.NONE),
            new TransferSyntaxInfo(ImGearDICOMTransferSyntaxes.MPEG4_AVC_H264_HIGH_PROFILE_LEVEL_4_1, XY.A, true, ImGearCompressions.NONE),
            new TransferSyntaxInfo(ImGearDICOMTransferSyntaxes.MPEG4_AVC_H264_BD_COMPATIBLE_HIGH_PROFILE_LEVEL_4_1, XY.A, true, ImGearCompressions.NONE),
            new TransferSyntaxInfo(ImGearDICOMTransferSyntaxes.RFC_2557_MIME_ENCAPSULATION, XY.A, true, ImGearCompressions.NONE),
            new TransferSyntaxInfo(ImGearDICOMTransferSyntaxes.XML, XY.A, true, ImGearCompressions.NONE),

            // Unknown
            new TransferSyntaxInfo(ImGearDICOMTransferSyntaxes.UNKNOWN, XY.A, false, ImGearCompressions.NONE)
        };

        /// <summary>
        /// Find Transfer Syntax Info by Transfer Syntax Enum
        /// </summary>
        public static TransferSyntaxInfo Find(ImageGear.Formats.DICOM.ImGearDICOMTransferSyntaxes transferSyntax)
        {
            // Scans every row in table order and returns the first whose TransferSyntax equals the
            // argument, so row order decides the result if a value is ever listed twice; DEFAULT,
            // as the first row, is reached on the first pass.
            foreach (TransferSyntaxInfo info in TransferSyntaxInfos.Items)
            {
                // Plain enum equality: an integer cast to the enum that matches no listed member
                // finds nothing here and drops through to the fallback below.
                if (info.TransferSyntax == transferSyntax)
                {
                    // TransferSyntaxInfo is a struct, so the caller gets a copy; changing its
                    // fields leaves the shared row in Items untouched.
                    return info;
                }
            }

            // No row matched, so the last element is returned instead of an exception. That row is
            // UNKNOWN with XY.A, implicit VR and no compression, so callers detect a miss by
            // checking TransferSyntax against UNKNOWN. Passing UNKNOWN itself reaches the same row
            // through the loop. Adding rows after it would silently change what every miss
            // returns.
            return TransferSyntaxInfos.Items[TransferSyntaxInfos.Items.Length - 1];
        }

        /// <summary>
        /// Find Transfer Syntax Info by Transfer Syntax UID
        /// </summary>
        public static TransferSyntaxInfo Find(string uid)
        {
            // The UID is resolved to a TransferSyntaxEntry through TransferSyntaxTools.UidToId, and
            // its Syntax member is then looked up by enum, so any UID that does not map to a listed
            // syntax ends at the same UNKNOWN fallback as the enum overload.
            TransferSyntaxEntry syntax = TransferSyntaxTools.UidToId(uid);
            // Routing through the enum overload keeps the table as the one place where syntax
            // properties live, so a UID lookup and an enum lookup that resolve to the same syntax
            // yield identical rows.
            return TransferSyntaxInfos.Find(syntax.Syntax);
        }
    }
}
