namespace ImageGear.Windows.Controls
{
    /// <summary>
    /// The annotator's resource strings' entries.
    /// </summary>
    internal enum ImGearARTStringId
    {
        ImGearARTStringIdCustomController
    }

    /// <summary>
    /// The annotator's resource strings. Their resource is hidden and not part of this build, so an
    /// entry is known only by its number, which is what GetString returns.
    /// </summary>
    internal static class ImGearARTRes
    {
        internal static string GetString(ImGearARTStringId id)
        {
            return ((int)id).ToString(System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
