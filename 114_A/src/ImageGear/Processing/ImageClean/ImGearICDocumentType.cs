namespace ImageGear.Processing.ImageClean
{
    /// <summary>
    /// Types of documents for measuring border removal.
    /// </summary>
    /// <seealso cref="ImGearImageCleanFunctions.MeasureBorderRemovalRect"/>
    /// <unmanaged group="Black_Border_Cleaning_Functions">
    /// <include doc="UnmanagedDocDefines.xml" path="Doc/Members/Member[@MemberName='enum_ImGearICDocumentType']/*"/>
    /// </unmanaged>
    public enum ImGearICDocumentType : int
    {
        /// <summary>
        /// Standard document type.
        /// </summary>
        STANDARD = 1,

        /// <summary>
        /// Left-aligned document type.
        /// </summary>
        LEFT_ALIGNED = 2,

        /// <summary>
        /// Right-aligned document type.
        /// </summary>
        RIGHT_ALIGNED = 3
    }
}
