using ImageGear.Barcode;
using ImageGear.Core;
using ImageGear.Evaluation;
using Xunit;

namespace ImageGear.Barcode.Tests
{
    public class DataMatrixWriterTests
    {
        [Fact]
        public void WritesTheSmallestSymbolIntoTheAreaAndRefusesTextTooLongForAFixedSize()
        {
            ImGearEvaluationManager.Mode = ImGearEvaluationMode.Watermark;
            ImGearEvaluationManager.Initialize();
            ImGearRasterPage page = new ImGearRasterPage(40, 40, new ImGearColorSpace(ImGearColorSpaceIDs.Gy), new[] { 8 }, true);
            using (ImGearBarcode barcode = new ImGearBarcode())
            {
                ImGearBarcodeWriterDataMatrix writer = new ImGearBarcodeWriterDataMatrix(barcode);
                writer.Text = "AB";
                writer.Area = new ImGearRectangle(2, 2, 32, 32);
                writer.Create(page);

                // 10 by 10 modules of 3 pixels: the solid left border, the dotted top one, the
                // bits of 'A' (01000001) from the first inner module, a light rest of the area.
                Assert.Equal(ImGearBarcodeDataMatrixSizes.Rows10Columns10, writer.RowsAndColumnsCreated);
                Assert.Equal(0, page.DIB.GetPixelCopy(2, 2)[0]);
                Assert.Equal(255, page.DIB.GetPixelCopy(5, 2)[0]);
                Assert.Equal(255, page.DIB.GetPixelCopy(5, 5)[0]);
                Assert.Equal(0, page.DIB.GetPixelCopy(8, 5)[0]);
                Assert.Equal(255, page.DIB.GetPixelCopy(33, 33)[0]);
                Assert.Equal(0, page.DIB.GetPixelCopy(1, 1)[0]);

                writer.RowsAndColumns = ImGearBarcodeDataMatrixSizes.Rows10Columns10;
                writer.Text = "ABCD";
                ImGearException error = Assert.Throws<ImGearException>(() => writer.Create(page));
                Assert.Equal(ImGearErrorCodes.errBarcodeRead, error.ErrorCode);
            }
        }
    }
}
