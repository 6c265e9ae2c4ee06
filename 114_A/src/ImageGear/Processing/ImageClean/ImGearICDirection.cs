namespace ImageGear.Processing.ImageClean
{
    /// <summary>
    /// Direction to search for the start/end of an area to remove.
    /// </summary>
    /// <seealso cref="ImGearImageCleanFunctions.RemoveEnclosedAreas"/>
    /// <unmanaged group="Black_Border_Cleaning_Functions">
    /// <include doc="UnmanagedDocDefines.xml" path="Doc/Members/Member[@MemberName='enum_ImGearICDirection']/*"/>
    /// </unmanaged>
    public enum ImGearICDirection : int
    {
        /// <summary>
        /// Searches horizontally from the outside of the image toward the inside of the image to find the start or end of an area to remove.
        /// </summary>
        HORIZONTAL = 1,

        /// <summary>
        /// Searches vertically from the outside of the image toward the inside of the image to find the start or end of an area to remove.
        /// </summary>
        VERTICAL = 2
    }
}
