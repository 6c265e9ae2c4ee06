using System;

namespace A
{
    /// <summary>
    /// Service Object Pair Info.
    /// </summary>
    internal struct ServiceObjectPairInfo
    {
        /// Service Object Pairs.
        public ImageGear.Formats.DICOM.ImGearDICOMServiceObjectPairs ServiceObjectPair;

        /// SOP Class Name.
        public string ClassName;

        /// SOP Class Abbreviation.
        public string Abbreviation;

        /// <summary>
        /// Constructor.
        /// </summary>
        public ServiceObjectPairInfo(ImageGear.Formats.DICOM.ImGearDICOMServiceObjectPairs serviceObjectPair, string className, string abbreviation)
        {
            // Stores the enum and both strings as given, with no check for null or empty names.
            this.ServiceObjectPair = serviceObjectPair;
            this.ClassName = className;
            // A null abbreviation is kept as null.
            this.Abbreviation = abbreviation;
        }
    }
}
