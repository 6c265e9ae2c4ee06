using System.IO;
using A;
using ImageGear.Core;
using ImageGear.Evaluation;
using ImageGear.Formats;
using ImageGear.Formats.PDF;
using Xunit;

namespace ImageGear.PDF.Tests
{
    /// <summary>
    /// The PDF filter on the stand-in engine (stubs/PdfNative), registered directly as
    /// ImGearPDF.CreatePDFFormat does after its licence check, and used through ImGearFileFormats
    /// as the image processor (004) does; saving runs in evaluation.
    /// </summary>
    public class PdfFormatTests
    {
        static PdfFormatTests()
        {
            ImGearEvaluationManager.Mode = ImGearEvaluationMode.Watermark;
            ImGearEvaluationManager.Initialize();
            ImGearFileFormats.Filters.Insert(0, FMD.QNB());
            ImGearPDF.Initialize();
        }

        private static ImGearRasterPage MakePage(int width, int height, byte red, byte green, byte blue)
        {
            ImGearRasterPage page = new ImGearRasterPage(width, height, new ImGearColorSpace(ImGearColorSpaceIDs.RGB), new[] { 8, 8, 8 }, true);
            for (int y = 0; y < height; y++)
            {
                ImGearArrayRef row = page.DIB.GetRaster(y);
                for (int x = 0; x < width; x++)
                {
                    ((byte[])row.Content)[row.Offset + 3 * x] = red;
                    ((byte[])row.Content)[row.Offset + 3 * x + 1] = green;
                    ((byte[])row.Content)[row.Offset + 3 * x + 2] = blue;
                }
            }
            return page;
        }

        private static MemoryStream SavePdf(ImGearPage page)
        {
            MemoryStream pdf = new MemoryStream();
            ImGearFileFormats.SavePage(page, pdf, 0, ImGearSavingModes.OVERWRITE, ImGearSavingFormats.PDF);
            pdf.Position = 0;
            return pdf;
        }

        [Fact]
        public void PageMadeInCodeIsSavedAsPdfCountedAndLoaded()
        {
            MemoryStream pdf = SavePdf(MakePage(40, 20, 200, 30, 10));

            Assert.Equal("%PDF-", System.Text.Encoding.ASCII.GetString(pdf.ToArray(), 0, 5));
            Assert.Equal(ImGearFormats.PDF, ImGearFileFormats.Detect(pdf).ID);
            Assert.Equal(1, ImGearFileFormats.GetPageCount(pdf, null));
            ImGearPDFPage page = (ImGearPDFPage)ImGearFileFormats.LoadPage(pdf, 0);
            ImGearPDFFixedRect box = page.JC.MediaBox;
            Assert.Equal(40, ImGearPDF.FixedRoundToInt(box.Right - box.Left));
            Assert.Equal(20, ImGearPDF.FixedRoundToInt(box.Top - box.Bottom));
        }

        [Fact]
        public void LoadedPageRasterizesToTheSavedPixels()
        {
            ImGearPDFPage page = (ImGearPDFPage)ImGearFileFormats.LoadPage(SavePdf(MakePage(40, 20, 200, 30, 10)), 0);

            ImGearRasterPage raster = page.Rasterize(24, 144, 144);

            Assert.Equal(80, raster.DIB.Width);
            Assert.Equal(40, raster.DIB.Height);
            ImGearArrayRef row = raster.DIB.GetRaster(1);
            Assert.Equal(new byte[] { 200, 30, 10 }, new[] { ((byte[])row.Content)[row.Offset + 3], ((byte[])row.Content)[row.Offset + 4], ((byte[])row.Content)[row.Offset + 5] });
        }

        [Fact]
        public void DocumentIsSavedPageAfterPageIntoOnePdf()
        {
            ImGearDocument document = new ImGearDocument();
            document.Pages.Add(MakePage(40, 20, 200, 30, 10));
            document.Pages.Add(MakePage(10, 30, 0, 0, 255));
            MemoryStream pdf = new MemoryStream();

            ImGearFileFormats.SaveDocument(document, pdf, 0, ImGearSavingModes.OVERWRITE, ImGearSavingFormats.PDF, null);

            pdf.Position = 0;
            ImGearDocument loaded = ImGearFileFormats.LoadDocument(pdf, 0, -1);
            Assert.Equal(2, loaded.Pages.Count);
            ImGearPDFFixedRect second = ((ImGearPDFPage)loaded.Pages[1]).JC.MediaBox;
            Assert.Equal(30, ImGearPDF.FixedRoundToInt(second.Top - second.Bottom));
        }

        [Fact]
        public void PageContentHoldsTheSavedImage()
        {
            ImGearPDFPage page = (ImGearPDFPage)ImGearFileFormats.LoadPage(SavePdf(MakePage(6, 2, 1, 2, 3)), 0);

            ImGearPDEContent content = page.JC.WZ();

            Assert.Equal(1, content.ElementCount);
            ImGearPDEImage image = (ImGearPDEImage)content.GetElement(0);
            Assert.Equal(6, image.GetAttributes().Width);
            Assert.Equal(new byte[] { 1, 2, 3 }, new[] { image.GetData()[0], image.GetData()[1], image.GetData()[2] });
        }

        [Fact]
        public void TextElementAddedToPageContentIsReadBackAndSaved()
        {
            ImGearPDFPage page = (ImGearPDFPage)ImGearFileFormats.LoadPage(SavePdf(MakePage(200, 50, 255, 255, 255)), 0);
            ImGearPDEFontAttrs attrs = new ImGearPDEFontAttrs();
            attrs.Name = new ImGearPDFAtom("Helvetica");
            attrs.Type = new ImGearPDFAtom("Type1");
            ImGearPDEFont font = new ImGearPDEFont(attrs, 0, 0xFF, null, null, null, null, 0, 0, 0);
            ImGearPDFFixedMatrix matrix = new ImGearPDFFixedMatrix { A = ImGearPDF.IntToFixed(12), D = ImGearPDF.IntToFixed(12), H = ImGearPDF.IntToFixed(10), V = ImGearPDF.IntToFixed(20) };
            ImGearPDEText text = new ImGearPDEText();
            text.Add(ImGearPDETextFlags.RUN, 0, "Hello", font, new ImGearPDEGraphicState(), null, matrix);
            ImGearPDEContent content = page.JC.WZ();

            content.AddElement(0, text);

            ImGearPDEText read = (ImGearPDEText)content.GetElement(1);
            Assert.Equal("Hello", read.GetText(ImGearPDETextFlags.RUN, 0));
            Assert.Equal("l", read.GetText(ImGearPDETextFlags.CHAR, 3));
            ImGearPDFFixedRect bounds = read.GetBBox(ImGearPDETextFlags.RUN, 0);
            Assert.Equal(30, ImGearPDF.FixedRoundToInt(bounds.Right - bounds.Left));
            Assert.Contains("(Hello) Tj", System.Text.Encoding.ASCII.GetString(SavePdf(page).ToArray()));
        }

        [Fact]
        public void FaxCompressionGetsItsFilterAndParameterDictionary()
        {
            ImGearPDFDocument document = new ImGearPDFDocument();
            ImGearPDEFilterSpec filter = new ImGearPDEFilterSpec();

            ImGearPDFBasDict parameters = document.FB.JS(ref filter, ImGearCompressions.CCITT_G3, MakePage(8, 2, 0, 0, 0).DIB, 1);

            Assert.Equal(JRD.B(22240), filter.Name.String);
            Assert.Same(parameters, filter.DecodeParams);
            Assert.True(parameters.Known(new ImGearPDFAtom(JRD.B(22269))));
            Assert.True(parameters.Known(new ImGearPDFAtom(JRD.B(22272))));
            Assert.False(parameters.Known(new ImGearPDFAtom(JRD.B(22287))));
        }

        [Fact]
        public void PreflightReportsTheMissingOutputIntentAndMetadata()
        {
            ImGearPDFDocument document = new ImGearPDFDocument();
            document.FB.VT(0, MakePage(4, 4, 9, 9, 9), ImGearCompressions.NONE, ImGearPDFTextEncoding.NONE, false, 0, 0, ImGearColorSpaceIDs.NONE);

            ImGearPDFPreflightReport report = new ImGearPDFPreflight(document).VerifyCompliance(ImGearPDFPreflightProfile.PDFA_1B_2005, 0, 1);

            Assert.Equal(ImGearPDFPreflightReportCodes.INCOMPLIANT_DOCUMENT, report.Code);
            Assert.Contains(report.Records, record => record.Code == ImGearPDFPreflightReportCodes.INCOMPLIANT_METADATA);
            Assert.Contains(report.Records, record => record.Code == ImGearPDFPreflightReportCodes.INCOMPLIANT_PAGE
                && record.Records[0].Code == ImGearPDFPreflightReportCodes.INCOMPLIANT_OUTPUT_INTENT);
            Assert.NotEqual(ImGearPDFPreflightStatusCode.Fixed, report.Status);
        }

        [Fact]
        public void CreatingThePdfFormatWithoutAKeyIsRefused()
        {
            ImGearException refused = Assert.Throws<ImGearException>(() => ImGearPDF.CreatePDFFormat());
            Assert.Equal(ImGearErrorCodes.PRODUCT_NOT_LICENSED, refused.ErrorCode);
        }
    }
}
