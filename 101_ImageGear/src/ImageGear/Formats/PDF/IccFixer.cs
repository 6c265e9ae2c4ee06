namespace ImageGear.Formats.PDF
{
    /// <summary>
    /// The fixer of the ICC, device colour space and output intent records of a preflight
    /// report. Rewriting the images into the output intent's colour space
    /// (ImGearPDFPreflightFixerCMYK) is not part of this build, so a record it is given stays as
    /// the preflight found it: its code is not set to CONFORMS.
    /// </summary>
    internal sealed class IccFixer : ImGearPDFPreflightFixer
    {
        public override void Fix(ImGearPDFPreflightReport report, ImGearPDFDocument document, ImGearPDFPreflightConvertOptions options, int pageIndex)
        {
        }
    }
}
