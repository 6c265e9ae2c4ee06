using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using ImageGear.Formats.Office;
using Xunit;
using Spreadsheet = DocumentFormat.OpenXml.Spreadsheet;
using Wordprocessing = DocumentFormat.OpenXml.Wordprocessing;

namespace ImageGear.Formats.Tests
{
    // Mono can't load the Office cores' WPF types, so an Office load is followed through the code
    // (README); the filters' detection runs here.
    public class OfficeFormatTests
    {
        static OfficeFormatTests()
        {
            ImGearFileFormats.Filters.Add(ImGearOffice.CreateWordFormat());
            ImGearFileFormats.Filters.Add(ImGearOffice.CreateExcelFormat());
        }

        [Fact]
        public void WordAndExcelFilesAreDetectedByTheOfficeFiltersAndAZipOfNeitherIsNot()
        {
            MemoryStream docx = new MemoryStream();
            using (WordprocessingDocument word = WordprocessingDocument.Create(docx, WordprocessingDocumentType.Document))
            {
                word.AddMainDocumentPart().Document = new Wordprocessing.Document(new Wordprocessing.Body(new Wordprocessing.Paragraph(new Wordprocessing.Run(new Wordprocessing.Text("Hello")))));
            }
            MemoryStream xlsx = new MemoryStream();
            using (SpreadsheetDocument excel = SpreadsheetDocument.Create(xlsx, SpreadsheetDocumentType.Workbook))
            {
                excel.AddWorkbookPart().Workbook = new Spreadsheet.Workbook(new Spreadsheet.Sheets());
            }
            MemoryStream zip = new MemoryStream();
            using (System.IO.Compression.ZipArchive archive = new System.IO.Compression.ZipArchive(zip, System.IO.Compression.ZipArchiveMode.Create, true))
            {
                using (StreamWriter writer = new StreamWriter(archive.CreateEntry("readme.txt").Open()))
                    writer.Write("not an Office file");
            }

            docx.Position = 0;
            xlsx.Position = 0;
            zip.Position = 0;
            Assert.Equal(ImGearFormats.DOCX, ImGearFileFormats.Detect(docx).ID);
            Assert.Equal(ImGearFormats.XLSX, ImGearFileFormats.Detect(xlsx).ID);
            Assert.Null(ImGearFileFormats.Detect(zip));
        }

        [Fact]
        public async Task AChartValueAxisWhoseValuesAreAllZeroGetsAStepOfOne()
        {
            // The value axis takes its step from the data range (UXC.QG); all values equal give a
            // range of zero.
            MethodInfo step = typeof(ImGearOffice).Assembly.GetType("A.UXC").GetMethod("QG");
            Task<object> run = Task.Run(() => step.Invoke(null, new object[] { 0.0 }));
            Assert.Same(run, await Task.WhenAny(run, Task.Delay(10000)));
            Assert.Equal(1.0, (double)await run);
        }
    }
}
