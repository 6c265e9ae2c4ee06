namespace ImageGear.Recognition
{
    public sealed partial class ImGearRecPage
    {
        public void CreatePDFPage(
          ImageGear.Formats.PDF.ImGearPDFDocument outputDocument,
          ImGearRecPDFOutputOptions options)
        {
            A.CXE.BC(this, outputDocument, null, options);
        }

        public void PopulatePDFPage(
          ImageGear.Formats.PDF.ImGearPDFDocument outputDocument,
          ImageGear.Formats.PDF.ImGearPDFPage outputPage,
          ImGearRecPDFOutputOptions options)
        {
            A.CXE.BC(this, outputDocument, outputPage, options);
        }
    }
}
