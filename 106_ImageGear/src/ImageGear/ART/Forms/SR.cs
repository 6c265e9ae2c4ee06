namespace ImageGear.ART.Forms
{
    /// <summary>
    /// The accessor of this assembly's message resources. The resources are not part of this
    /// build, so an entry is known only by its name, which is what GetString returns.
    /// </summary>
    internal static class SR
    {
        internal const string IDS_cntDuplicateCustomController = "IDS_cntDuplicateCustomController";

        internal static string GetString(string name)
        {
            return name;
        }
    }
}
