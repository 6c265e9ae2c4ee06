using System;
using System.Drawing;
using System.IO;
using System.ServiceModel;
using System.Text;
using GalraNo.Contract.ECL;
using GalraNo.Contract.ImageProcessor;
using GalraNo.Core;
using GalraNo.Data;
using GalraNo.iFX.Core;
using ImageGear.Core;
using ImageGear.Evaluation;
using ImageGear.Formats;
using ImageGear.Formats.PDF;
using Xunit;

namespace GalraNo.Engine.ImageProcessor.Tests
{
    /// <summary>
    /// The image processor's jobs behind the imaging licence: the evaluation module's own path (in
    /// watermark mode, which shows no dialog) registers the common formats; the PDF format, which
    /// refuses to be made without a licence even in evaluation, is made as CreatePDFFormat makes
    /// it after its check. JPEG 2000 is left out.
    /// </summary>
    public class ImageProcessorTests
    {
        static ImageProcessorTests()
        {
            ImGearEvaluationManager.Mode = ImGearEvaluationMode.Watermark;
            ImGearEvaluationManager.Initialize();
            ImGearCommonFormats.Initialize();
            var pdfFormat = (IImGearFormat)typeof(ImGearPDF).Assembly.GetType("A.FMD").GetMethod("QNB").Invoke(null, null);
            ImGearFileFormats.Filters.Insert(0, pdfFormat);
            ImGearPDF.Initialize();
        }

        /// <summary>A white RGB page saved as an LZW TIFF.</summary>
        private static MemoryStream MakeTiff(int width, int height)
        {
            var page = new ImGearRasterPage(width, height, new ImGearColorSpace(ImGearColorSpaceIDs.RGB), new[] { 8, 8, 8 }, true);
            for (int y = 0; y < height; y++)
            {
                ImGearArrayRef row = page.DIB.GetRaster(y);
                for (int i = 0; i < 3 * width; i++)
                {
                    ((byte[])row.Content)[row.Offset + i] = 255;
                }
            }
            var tiff = new MemoryStream();
            ImGearFileFormats.SavePage(page, tiff, 0, ImGearSavingModes.OVERWRITE, ImGearSavingFormats.TIF_LZW);
            tiff.Position = 0;
            return tiff;
        }

        private static bool StartsWith(Stream stream, string text)
        {
            var head = new byte[text.Length];
            stream.Read(head, 0, head.Length);
            stream.Position = 0;
            return Encoding.ASCII.GetString(head) == text;
        }

        [Fact]
        public void EhrAnnotationIsBurntIntoATiffPageSavedAsPdfAndJpg()
        {
            File.Delete("galrano.db");
            Guid imageId = Guid.NewGuid();
            // The stored blob: the "GALRANO" and GUID header that the processor strips, then the page.
            // BlueRectangle.xml is an annotation page as ImGearART saves it: a blue rectangle at (40,40), 60x30.
            byte[] blob = Encoding.ASCII.GetBytes("GALRANO" + Guid.NewGuid().ToString().ToUpperInvariant() + File.ReadAllText("BlueRectangle.xml"));
            using (var db = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
            {
                db.ExecuteNonQuery("INSERT INTO imaging_annotation (image_id, page_number, create_timestamp, annotation_blob) VALUES (@image_id, @page_number, @create_timestamp, @blob)",
                    new SmartParam("@image_id", imageId), new SmartParam("@page_number", 0), new SmartParam("@create_timestamp", DateTime.Now), new SmartParam("@blob", blob));
            }

            var processor = new ImageProcessor();
            EclConversionStreamOutput pdf = processor.ApplyEHRAnnotation(new EHRDocumentPageConversionInfo { EntityID = imageId, InputFileFormat = FileFormat.TIF, OutputFileFormat = FileFormat.PDF, PageNumber = 1, InputFileStream = MakeTiff(160, 100) });
            Assert.True(StartsWith(pdf.OutputStream, "%PDF"));

            EclConversionStreamOutput jpg = processor.ApplyEHRAnnotation(new EHRDocumentPageConversionInfo { EntityID = imageId, InputFileFormat = FileFormat.TIF, OutputFileFormat = FileFormat.JPG, PageNumber = 1, InputFileStream = MakeTiff(160, 100) });
            Assert.Equal(1, jpg.TotalPages);
            using (var image = new Bitmap(jpg.OutputStream))
            {
                Color marked = image.GetPixel(70, 55);
                Color plain = image.GetPixel(130, 80);
                Assert.True(marked.B > 200 && marked.R < 60, marked.ToString());
                Assert.True(plain.R > 200 && plain.B > 200, plain.ToString());
            }
        }

        [Fact]
        public void ConvertFormatTurnsATwoPageTiffIntoATwoPagePdfFile()
        {
            MemoryStream tiff = MakeTiff(200, 150);
            ImGearFileFormats.SavePage(ImGearFileFormats.LoadPage(MakeTiff(120, 90), 0), tiff, 1, ImGearSavingModes.APPEND, ImGearSavingFormats.TIF_LZW);
            tiff.Position = 0;
            ConversionOutput output = new ImageProcessor().ConvertFormat(new ConversionInfo { InputFormat = FileFormat.TIF, OutputFormat = FileFormat.PDF, InputFileStream = tiff });
            try
            {
                Assert.Equal(FileFormat.PDF, output.OutputFormat);
                using (FileStream file = File.OpenRead(output.OutputFilePath))
                {
                    Assert.True(StartsWith(file, "%PDF"));
                    Assert.Equal(2, ImGearFileFormats.GetPageCount(file, ImGearFormats.UNKNOWN));
                }
            }
            finally
            {
                File.Delete(output.OutputFilePath);
            }
        }

        [Fact]
        public void WordConversionStopsAtTheAsposeLicenceCheck()
        {
            var document = new MemoryStream(Encoding.UTF8.GetBytes("Note"));
            FaultException fault = Assert.Throws<FaultException>(() => new ImageProcessor().ConvertFormat(new ConversionInfo { InputFormat = FileFormat.DOC, OutputFormat = FileFormat.PDF, InputFileStream = document }));
            Assert.Contains("Aspose.Words.lic", fault.Message);
        }

        [Fact]
        public void RtfPageIsRenderedAsAJpegWithThePageCount()
        {
            var rtf = new MemoryStream(Encoding.ASCII.GetBytes("{\\rtf1\\ansi{\\fonttbl{\\f0 Arial;}}Page one\\par}"));
            EclConversionStreamOutput output = new ImageProcessor().ConvertDocumentPageToImage(new EHRDocumentPageConversionInfo { InputFileFormat = FileFormat.RTF, PageNumber = 1, InputFileStream = rtf });

            Assert.Equal(1, output.TotalPages);
            using (var image = new Bitmap(output.OutputStream))
            {
                Assert.Equal(System.Drawing.Imaging.ImageFormat.Jpeg.Guid, image.RawFormat.Guid);
            }
        }

        [Fact]
        public void DocumentTheTextControlCannotLoadFailsThePageConversion()
        {
            var processor = new ImageProcessor();
            Assert.ThrowsAny<Exception>(() => processor.ConvertDocumentPageToImage(new EHRDocumentPageConversionInfo { InputFileFormat = FileFormat.DOC, PageNumber = 1, InputFileStream = new MemoryStream(Encoding.UTF8.GetBytes("Note")) }));
            Assert.ThrowsAny<Exception>(() => processor.ConvertDocumentPageToRTF(new EHRDocumentPageConversionInfo { InputFileFormat = FileFormat.DOC, PageNumber = 1, InputFileStream = new MemoryStream(Encoding.UTF8.GetBytes("Note")) }));
        }

        /// <summary>A PDF converter whose first call fails, as when it crashes; later calls get a white page.</summary>
        [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
        public class CrashingConverter : IPDFConversion
        {
            public int Calls;

            public ngIGConversionDataReturn ConvertPdf(ngIGConversionData data)
            {
                if (Calls++ == 0)
                {
                    throw new FaultException("Converter crashed");
                }
                var jpg = new MemoryStream();
                using (var bitmap = new Bitmap(60, 40))
                {
                    bitmap.Save(jpg, System.Drawing.Imaging.ImageFormat.Jpeg);
                }
                jpg.Position = 0;
                return new ngIGConversionDataReturn { TotalPages = 1, jpg = jpg };
            }

            public void SigTerminate()
            {
            }
        }

        [Fact]
        public void PdfPageIsRetriedAfterTheConverterCrashed()
        {
            // The stored converter id names no running process, as after the converter crashed.
            typeof(ImageProcessor).GetField("PDFConverterPID", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, (uint)int.MaxValue);
            var converter = new CrashingConverter();
            using (var host = new ServiceHost(converter))
            {
                host.AddServiceEndpoint(typeof(IPDFConversion), new BasicHttpBinding(), "http://localhost:9010/PdfConversion");
                host.Open();
                EclConversionStreamOutput jpg = new ImageProcessor().ApplyEHRAnnotation(new EHRDocumentPageConversionInfo { EntityID = Guid.NewGuid(), InputFileFormat = FileFormat.PDF, OutputFileFormat = FileFormat.JPG, PageNumber = 1, InputFileStream = new MemoryStream(Encoding.ASCII.GetBytes("%PDF-1.4")) });
                Assert.Equal(2, converter.Calls);
                Assert.Equal(1, jpg.TotalPages);
            }
        }

        [Fact]
        public void TempFileHoldsTheStreamUnderTempFiles()
        {
            string path = new ImageProcessor().GetTempFilePath(new EHRDocumentPageConversionInfo { InputFileStream = new MemoryStream(new byte[] { 1, 2, 3 }) });
            try
            {
                Assert.Equal(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TempFiles"), Path.GetDirectoryName(path));
                Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(path));
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void ThumbnailIsASquareJpegDataUri()
        {
            var picture = new MemoryStream();
            using (var bitmap = new Bitmap(300, 200))
            {
                bitmap.Save(picture, System.Drawing.Imaging.ImageFormat.Png);
            }
            string thumbnail = new ImageProcessor().GetDocumentThumbnail(picture.ToArray());

            const string prefix = "data:image/jpg;base64,";
            Assert.StartsWith(prefix, thumbnail);
            using (var image = new Bitmap(new MemoryStream(Convert.FromBase64String(thumbnail.Substring(prefix.Length)))))
            {
                Assert.Equal(new Size(128, 128), image.Size);
            }
        }
    }
}
