namespace ImageGear.Processing.ImageClean
{
    /// <summary>
    /// Measurement units for measuring border removal.
    /// </summary>
    /// <seealso cref="ImGearImageCleanFunctions.MeasureBorderRemovalRect"/>
    /// <unmanaged group="Black_Border_Cleaning_Functions">
    /// <include doc="UnmanagedDocDefines.xml" path="Doc/Members/Member[@MemberName='enum_ImGearICUnits']/*"/>
    /// </unmanaged>
    public enum ImGearICUnits : int
    {
        /// <summary>
        /// Pixel region unit.
        /// </summary>
        PIXEL = 0,

        /// <summary>
        /// Inch.
        /// </summary>
        INCH = 1,

        /// <summary>
        /// Millimeter.
        /// </summary>
        MM = 2
    }
}
