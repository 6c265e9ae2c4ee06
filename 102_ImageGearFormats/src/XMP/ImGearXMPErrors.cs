namespace ImageGear.Formats.XMP
{
    /// <summary>
    /// The messages of the errors the XMP schema views raise.
    /// </summary>
    internal static class ImGearXMPErrors
    {
        internal const string InvalidRootName = "Incorrect metadata tree name.";
    }
}
