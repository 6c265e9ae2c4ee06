namespace ImageGear.Windows.Controls
{
    /// <summary>
    /// The public resource strings' entries used by the grid's number converters.
    /// </summary>
    internal enum ImGearPublicStringId
    {
        ImGearPublicStringIdFloatingPointFormat
    }

    /// <summary>
    /// The public resource strings. Their resource is hidden and not part of this build, so an entry
    /// is known only by its number, which is what GetString returns.
    /// </summary>
    internal static class ImGearPublicRes
    {
        internal static string GetString(ImGearPublicStringId id)
        {
            return ((int)id).ToString(System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
