namespace ImageGear.Formats.PDF
{
    /// <summary>One filter of an image's data: its name and its decode and encode parameters.</summary>
    public class ImGearPDEFilterSpec
    {
        public ImGearPDFAtom Name;

        public ImGearPDFBasDict DecodeParams;

        public ImGearPDFBasDict EncodeParams;
    }
}
