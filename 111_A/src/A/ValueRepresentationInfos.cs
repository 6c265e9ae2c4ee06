/*
 * Holds a fixed table describing each DICOM value representation the code knows: its code string
 * from StringTable.Get, maximum value length, the TEC member for how its length is stored, whether
 * it is padded, whether it is text, and its ImageGear enum value. The code strings are fetched
 * once, when the static initializer first runs. Find by enum and Find by code both scan Items in
 * order and return a copy of the first matching row, falling back to the last row on a miss. The
 * Unknown property returns that same last row, so Count, Unknown and both Find overloads depend on
 * the catch-all row staying last.
 */
using System;

namespace A
{
    /// <summary>
    /// Value Representation Info
    /// </summary>
    internal class ValueRepresentationInfos
    {
        /// <summary>
        /// Value Representation Info list
        /// </summary>
        public static ValueRepresentationInfo[] Items = new ValueRepresentationInfo[]
        {
            new ValueRepresentationInfo(StringTable.Get(215023), 16, TEC.A, true, true, ImageGear.Formats.DICOM.ImGearDICOMValueRepresentations.ApplicationEntity ),
            new ValueRepresentationInfo(StringTable.Get(215028),  4, TEC.B, true, true, ImageGear.Formats.DICOM.ImGearDICOMValueRepresentations.AgeString ),
            new ValueRepresentationInfo(StringTable.Get(215033),  4, TEC.B, true, false, ImageGear.Formats.DICOM.ImGearDICOMValueRepresentations.AttributeTag ),
            new ValueRepresentationInfo(StringTable.Get(215038), 16, TEC.A, true , true, ImageGear.Formats.DICOM.ImGearDICOMValueRepresentations.CodeString ),
            new ValueRepresentationInfo(StringTable.Get(215043), 21, TEC.B, true, true, ImageGear.Formats.DICOM.ImGearDICOMValueRepresentations.Date ),
            new ValueRepresentationInfo(StringTable.Get(215048), 16, TEC.A, true, true, ImageGear.Formats.DICOM.ImGearDICOMValueRepresentations.DecimalString ),
            new ValueRepresentationInfo(StringTable.Get(215053), 53, TEC.A, true, true, ImageGear.Formats.DICOM.ImGearDICOMValueRepresentations.DateTime ),
            new ValueRepresentationInfo(StringTable.Get(215058), 4, TEC.B, true, false, ImageGear.Formats.DICOM.ImGearDICOMValueRepresentations.FloatingPointSingle ),
            new ValueRepresentationInfo(StringTable.Get(215063), 8, TEC.B, true, false, ImageGear.Formats.DICOM.ImGearDICOMValueRepresentations.FloatingPointDouble ),
            new ValueRepresentationInfo(StringTable.Get(215068), 12, TEC.A, true, true, ImageGear.Formats.DICOM.ImGearDICOMValueRepresentations.IntegerString ),
            new ValueRepresentationInfo(StringTable.Get(215073), 64, TEC.A, true, true, ImageGear.Formats.DICOM.ImGearDICOMValueRepresentations.LongString ),
            new ValueRepresentationInfo(StringTable.Get(215078), 10240, TEC.A, true, true, ImageGear.Formats.DICOM.ImGearDICOMValueRepresentations.LongText ),
            new ValueRepresentationInfo(StringTable.Get(215083), 0, TEC.E, false, false, ImageGear.Formats.DICOM.ImGearDICOMValueRepresentations.OtherByteString ),
            new ValueRepresentationInfo(StringTable.Get(215088), 0, TEC.E, false, false, ImageGear.Formats.DICOM.ImGearDICOMValueRepresentations.OtherWordString ),
            new ValueRepresentationInfo(StringTable.Get(215093), 64, TEC.A, true, true, ImageGear.Formats.DICOM.ImGearDICOMValueRepresentations.PersonName ),
            new ValueRepresentationInfo(StringTable.Get(215098), 16, TEC.A, true, true, ImageGear.Formats.DICOM.ImGearDICOMValueRepresentations.ShortString ),
            new ValueRepresentationInfo(StringTable.Get(215103), 4, TEC.B, true, false, ImageGear.Formats.DICOM.ImGearDICOMValueRepresentations.SignedLong ),
            new ValueRepresentationInfo(StringTable.Get(215108), 0, TEC.D, true, false, ImageGear.Formats.DICOM.ImGearDICOMValueRepresentations.SequenceOfItems ),
            new ValueRepresentationInfo(StringTable.Get(215113), 2, TEC.B, true, false, ImageGear.Formats.DICOM.ImGearDICOMValueRepresentations.SignedShort ),
            new ValueRepresentationInfo(StringTable.Get(215118), 1024, TEC.A, true, true, ImageGear.Formats.DICOM.ImGearDICOMValueRepresentations.ShortText ),
            new ValueRepresentationInfo(StringTable.Get(215123), 37, TEC.A, true, true, ImageGear.Formats.DICOM.ImGearDICOMValueRepresentations.Time ),
            new ValueRepresentationInfo(StringTable.Get(215128), 64, TEC.A, true, true, ImageGear.Formats.DICOM.ImGearDICOMValueRepresentations.UniqueIdentifier ),
            new ValueRepresentationInfo(StringTable.Get(215133), 4, TEC.B, false, false, ImageGear.Formats.DICOM.ImGearDICOMValueRepresentations.UnsignedLong ),
            new ValueRepresentationInfo(StringTable.Get(215138), 2, TEC.B, false, false, ImageGear.Formats.DICOM.ImGearDICOMValueRepresentations.UnsignedShort ),
            new ValueRepresentationInfo(StringTable.Get(215143), 0, TEC.E, false, false, ImageGear.Formats.DICOM.ImGearDICOMValueRepresentations.Unknown ),
            new ValueRepresentationInfo(StringTable.Get(215148), 0, TEC.E, false, true, ImageGear.Formats.DICOM.ImGearDICOMValueRepresentations.UnlimitedText ),
            new ValueRepresentationInfo(StringTable.Get(215153), 0, TEC.E, false, false, ImageGear.Formats.DICOM.ImGearDICOMValueRepresentations.OtherFloatString ),

            // Last => Unknown
            new ValueRepresentationInfo(StringTable.Get(215158), 0, TEC.D, true, false, ImageGear.Formats.DICOM.ImGearDICOMValueRepresentations.Unknown ),
        };

        /// <summary>
        /// Gets the count of all Value Representations supported in ImGear/DICOM
        /// </summary>
        public static int Count
        {
            // Counts the catch-all row too: with the 28 rows listed, Count is 28 and 27 rows
            // precede the catch-all.
            get
            {
                // Reads the array length on each call, so the value follows Items if the array is
                // replaced.
                return ValueRepresentationInfos.Items.Length;
            }
        }

        /// <summary>
        /// Gets pointer to unknown Value Representation info
        /// </summary>
        public static ValueRepresentationInfo Unknown
        {
            get
            {
                // With the current table this is Items[27]: MaxLength 0, TEC.D, padding on and not
                // a string. It is not the row Find(ImGearDICOMValueRepresentations.Unknown)
                // returns, because that search stops first at index 24, whose row has TEC.E and no
                // padding.
                return ValueRepresentationInfos.Items[ValueRepresentationInfos.Count - 1];
            }
        }

        /// <summary>
        /// Find Value Representation Info by Enum
        /// </summary>
        public static ValueRepresentationInfo Find(ImageGear.Formats.DICOM.ImGearDICOMValueRepresentations valueRepresentation)
        {
            // Starting from the last row means a miss needs no extra branch: if the loop never
            // breaks, the catch-all row is returned.
            ValueRepresentationInfo result = ValueRepresentationInfos.Items[ValueRepresentationInfos.Items.Length - 1];
            // First match wins; the Unknown enum value appears twice, and the later row is only
            // ever reached through the fallback or the Unknown property.
            foreach (ValueRepresentationInfo info in ValueRepresentationInfos.Items)
            {
                if (info.ValueRepresentation == valueRepresentation)
                {
                    // ValueRepresentationInfo is a struct, so this copies the row; editing the
                    // result does not change Items.
                    result = info;
                    // Stopping here keeps any later row with the same enum value from overwriting
                    // the first match.
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Find Value Representation Info by Code
        /// </summary>
        public static ValueRepresentationInfo Find(string code)
        {
            // Same fallback as the enum overload: a code not in the table, including one that
            // differs only in letter case, yields the last row.
            ValueRepresentationInfo result = ValueRepresentationInfos.Items[ValueRepresentationInfos.Items.Length - 1];
            foreach (ValueRepresentationInfo info in ValueRepresentationInfos.Items)
            {
                // Ordinal comparison matches char by char with no culture or case folding, so the
                // argument must equal the stored code exactly. string.Compare accepts null without
                // throwing, so a null code matches only a row whose Code is null and otherwise
                // ends at the fallback.
                if (string.Compare(code, info.Code, StringComparison.Ordinal) == 0)
                {
                    result = info;
                    // Breaking at the first equal code means a code listed twice resolves to its
                    // earlier row.
                    break;
                }
            }

            return result;
        }
    }
}
