using System;
using System.Drawing;
using System.Drawing.Text;
using System.IO;
using System.Text;
using A;
using ImageGear.Core;
using ImageGear.Evaluation;
using ImageGear.Formats;
using ImageGear.Formats.PDF;
using Xunit;

namespace ImageGear.Recognition.Tests
{
    /// <summary>
    /// No key is made for the engine's licence (a licence file embedded in the component, not part
    /// of this build) nor for the OCR and formatted-output licences that Recognize and
    /// CreateDocument check, so the tests start behind them: the engine is started as
    /// ImGearRecognition starts it after its licence, a page is recognised as Recognize does after
    /// its check (zones, progress, statistics), and a document is made as CreateDocument makes it.
    /// </summary>
    public class RecognitionTests
    {
        [Fact]
        public void RecognisesThePageAndWritesItsText()
        {
            StartEvaluation();
            Assert.Equal(0, NativeMethods.kRecInit("", ""));
            using (ImGearRecognition recognition = new ImGearRecognition())
            using (ImGearRecPage page = recognition.ImportPage(MakeTextPage("HELLO WORLD")))
            {
                ImGearException refused = Assert.Throws<ImGearException>(() => page.Recognize());
                Assert.Equal(ImGearErrorCodes.IG_ERROR_LICENSING, refused.ErrorCode);

                int percent = -1;
                recognition.Progress += (sender, e) => percent = e.Percent;
                Recognize(recognition, page);

                Assert.Equal(100, percent);
                Assert.Equal(1, page.Zones.Count);
                Assert.Equal(10, page.Statistics.CharCount);
                StringBuilder text = new StringBuilder();
                foreach (ImGearRecLetter letter in page.GetLetters())
                {
                    text.Append(letter.Code);
                }
                Assert.Equal("HELLO WORLD", text.ToString());

                string file = Path.GetTempFileName();
                recognition.OutputManager.WriteDirectText(page, file);
                Assert.Equal("HELLO WORLD", File.ReadAllText(file).Trim());
                File.Delete(file);
            }
        }

        [Fact]
        public void WritesTheRecognisedPageAsASearchablePdfPage()
        {
            StartEvaluation();
            Assert.Equal(0, NativeMethods.kRecInit("", ""));
            ImGearPDF.Initialize();
            using (ImGearRecognition recognition = new ImGearRecognition())
            using (ImGearRecPage page = recognition.ImportPage(MakeTextPage("SEARCHABLE")))
            using (ImGearPDFDocument document = new ImGearPDFDocument())
            {
                Recognize(recognition, page);

                page.CreatePDFPage(document, null);

                Assert.Single(document.Pages);
                MemoryStream pdf = new MemoryStream();
                document.Save(pdf, ImGearSavingFormats.PDF, 0, 0, 1, ImGearSavingModes.OVERWRITE);
                string written = Encoding.ASCII.GetString(pdf.ToArray());
                Assert.Contains("(SEARCHABLE) Tj", written);
                Assert.Contains("3 Tr", written);
                Assert.Contains("/Im", written);
            }
        }

        [Fact]
        public void WritesRecognisedPagesAsADocument()
        {
            StartEvaluation();
            Assert.Equal(0, NativeMethods.RecInitPlus("", ""));
            using (ImGearRecognition recognition = new ImGearRecognition())
            {
                ImGearRecOutputManager output = recognition.OutputManager;
                ImGearException refused = Assert.Throws<ImGearException>(() => output.CreateDocument(null));
                Assert.Equal(ImGearErrorCodes.IG_ERROR_LICENSE, refused.ErrorCode);

                string dataFile = Path.GetTempFileName(), file = Path.GetTempFileName();
                IntPtr handle;
                RecUtils.CheckError(NativeMethods.RecCreateDoc(output.Handle.Value, dataFile, out handle, 0));
                using (ImGearRecDocument document = new ImGearRecDocument(output.Handle, handle, dataFile, true))
                {
                    foreach (string words in new[] { "FIRST PAGE", "SECOND PAGE" })
                    {
                        ImGearRecPage page = recognition.ImportPage(MakeTextPage(words));
                        Recognize(recognition, page);
                        document.InsertPage(page, 0);
                    }
                    document.MovePage(0, 1);
                    output.Format = output.Formats[0].Name;
                    output.WriteDocument(document, file);
                }
                Assert.Equal(new[] { "FIRST PAGE", "SECOND PAGE" }, Array.ConvertAll(File.ReadAllText(file).Split('\f'), page => page.Trim()));
                File.Delete(file);
            }
        }

        [Fact]
        public void DocumentWhoseDataFileCannotBeDeletedIsClosedOnce()
        {
            StartEvaluation();
            Assert.Equal(0, NativeMethods.RecInitPlus("", ""));
            using (ImGearRecognition recognition = new ImGearRecognition())
            {
                // A folder stands at the data file's path, so the delete after the close throws.
                string dataFile = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
                IntPtr handle;
                RecUtils.CheckError(NativeMethods.RecCreateDoc(recognition.OutputManager.Handle.Value, dataFile, out handle, 0));
                ImGearRecDocument document = new ImGearRecDocument(recognition.OutputManager.Handle, handle, dataFile, true);

                Assert.Throws<UnauthorizedAccessException>(() => document.Dispose());
                Assert.Equal(IntPtr.Zero, document.R);
                Directory.Delete(dataFile);
            }
        }

        [Fact]
        public void RefusesToStartWithoutALicence()
        {
            ImGearLicense.D(null);
            ImGearException error = Assert.Throws<ImGearException>(() => new ImGearRecognition());
            Assert.Equal(ImGearErrorCodes.PRODUCT_NOT_LICENSED, error.ErrorCode);
        }

        private static void StartEvaluation()
        {
            ImGearEvaluationManager.Mode = ImGearEvaluationMode.Watermark;
            ImGearEvaluationManager.Initialize();
        }

        /// <summary>What ImGearRecPage.Recognize does after its licence check.</summary>
        private static void Recognize(ImGearRecognition recognition, ImGearRecPage page)
        {
            page.Zones.WriteZones();
            recognition.SetCallback(true);
            int result = NativeMethods.kRecRecognize(recognition.Handle.Value, page.EC, IntPtr.Zero);
            recognition.SetCallback(false);
            RecUtils.CheckError(result);
            page.Zones.ReadZones();
            page.Statistics.IC();
        }

        /// <summary>A bitonal 300 dpi page with the text in black on white.</summary>
        private static ImGearRasterPage MakeTextPage(string text)
        {
            using (Bitmap bitmap = new Bitmap(900, 160))
            {
                using (Graphics graphics = Graphics.FromImage(bitmap))
                using (Font font = new Font(FontFamily.GenericSansSerif, 48, FontStyle.Regular, GraphicsUnit.Pixel))
                {
                    graphics.Clear(Color.White);
                    graphics.TextRenderingHint = TextRenderingHint.SingleBitPerPixelGridFit;
                    graphics.DrawString(text, font, Brushes.Black, 40, 50);
                }
                ImGearRasterPage page = new ImGearRasterPage(bitmap.Width, bitmap.Height, new ImGearColorSpace(ImGearColorSpaceIDs.I), new[] { 1 }, true);
                page.DIB.ImageResolution = new ImGearResolution(300, 1, 300, 1, ImGearResolutionUnits.INCHES);
                for (int y = 0; y < bitmap.Height; y++)
                {
                    int[] row = (int[])page.DIB.GetRaster(y).Content;
                    for (int x = 0; x < bitmap.Width; x++)
                    {
                        row[x] = bitmap.GetPixel(x, y).GetBrightness() > 0.5f ? 1 : 0;
                    }
                }
                return page;
            }
        }
    }
}
