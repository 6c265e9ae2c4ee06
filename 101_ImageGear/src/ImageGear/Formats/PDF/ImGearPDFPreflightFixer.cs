namespace ImageGear.Formats.PDF
{
    /// <summary>Repairs what a preflight report record found, in the document, for the conversion options.</summary>
    public abstract class ImGearPDFPreflightFixer
    {
        public abstract void Fix(ImGearPDFPreflightReport report, ImGearPDFDocument document, ImGearPDFPreflightConvertOptions options, int pageIndex);
    }
}
