namespace ImageGear.Formats.XMP
{
    /// <summary>
    /// One field of an XMP structure: the field name without its prefix, and its text.
    /// </summary>
    internal class ImGearXMPKeyValue
    {
        internal string Key;
        internal string Value;

        internal ImGearXMPKeyValue(string key, string value)
        {
            Key = key;
            Value = value;
        }
    }
}
