namespace ImageGear.Formats.PDF
{
    /// <summary>What names a font: its base name, its type (Type1, TrueType, ...) and its encoding.</summary>
    public class ImGearPDEFontAttrs
    {
        public ImGearPDFAtom Name = new ImGearPDFAtom();

        public ImGearPDFAtom Type = new ImGearPDFAtom();

        public ImGearPDFAtom Encoding = new ImGearPDFAtom();
    }
}
