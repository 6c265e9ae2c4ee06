namespace ImageGear.Formats.PDF
{
    /// <summary>An encoding of the system's, known by its name.</summary>
    public sealed class ImGearPDFSysEncoding
    {
        internal readonly ImGearPDFAtom Name;

        public ImGearPDFSysEncoding(ImGearPDFAtom name)
        {
            Name = name;
        }
    }
}
