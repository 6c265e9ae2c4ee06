using System;

namespace A
{
    /// Value Representation Info.
    internal struct ValueRepresentationInfo
    {
        /// Value Representation Code.
        public string Code;

        /// <summary>
        /// Maximum Value Length: &lt; 0 - means non-applicable, == 0 - means undefined
        /// </summary>
        public int MaxLength;

        /// <summary>
        /// Value Length Storage Size: <see cref="TEC"/> enumeration
        /// </summary>
        public TEC LengthSize;

        /// <summary>
        /// Special Case: true if VRs needs to be Padded
        /// </summary>
        public bool NeedsPadding;

        /// Checking Property
        public bool IsString;

        /// Value Representation Enum
        public ImageGear.Formats.DICOM.ImGearDICOMValueRepresentations ValueRepresentation;

        /// Constructor with everything in it.
        public ValueRepresentationInfo(string code, int maxLength, TEC lengthSize, bool needsPadding, bool isString, ImageGear.Formats.DICOM.ImGearDICOMValueRepresentations valueRepresentation)
        {
            // Plain field copy; the constructor checks nothing, so a negative or zero MaxLength is
            // stored as given and its meaning follows the rule on MaxLength.
            this.Code = code;
            this.MaxLength = maxLength;
            this.LengthSize = lengthSize;
            this.NeedsPadding = needsPadding;
            this.IsString = isString;
            // This enum is the key used by the enum lookup, so two rows sharing a value make the
            // later one unreachable through that lookup.
            this.ValueRepresentation = valueRepresentation;
        }
    }
}
