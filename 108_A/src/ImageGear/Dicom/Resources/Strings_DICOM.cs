namespace ImageGear.Dicom.Resources
{
    /// <summary>
    /// Accessor of the part's string resources. The resource file is not in the given code, so an
    /// entry is known only by its name: GetString gives the name back, as the hidden string table
    /// gives an entry's number.
    /// </summary>
    internal static class Strings_DICOM
    {
        internal const string MprVisualizerException = "MprVisualizerException";

        internal static string MprVisualizerTrackBarTooltip
        {
            get { return GetString("MprVisualizerTrackBarTooltip"); }
        }

        internal static string GetString(string name)
        {
            return name;
        }
    }
}
