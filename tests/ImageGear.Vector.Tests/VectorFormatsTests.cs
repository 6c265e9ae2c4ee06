using System.IO;
using A;
using ImageGear.Core;
using ImageGear.Evaluation;
using ImageGear.Formats;
using ImageGear.Formats.CAD;
using ImageGear.Formats.CGM;
using ImageGear.Formats.DGN;
using Xunit;

namespace ImageGear.Vector.Tests
{
    /// <summary>
    /// The vector filters: DGN and CGM through their factories (which check no licence), the others
    /// registered directly as their factories do after their licence checks.
    /// </summary>
    public class VectorFormatsTests
    {
        static VectorFormatsTests()
        {
            ImGearFileFormats.Filters.Add(ImGearDGN.CreateDGNFormat());
            ImGearFileFormats.Filters.Add(new RZD());
            ImGearFileFormats.Filters.Add(new U3DFormat());
            ImGearFileFormats.Filters.Add(ImGearCGM.CreateCGMFormat());
        }

        [Fact]
        public void DgnDesignHeaderIsDetectedAndOtherBytesAreNot()
        {
            // A 2D design file starts with the type-9 header element 08 09 FE 02 01 08.
            MemoryStream dgn = new MemoryStream(new byte[] { 8, 9, 254, 2, 1, 8, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0 });
            Assert.Equal(ImGearFormats.DGN, ImGearFileFormats.Detect(dgn).ID);

            MemoryStream other = new MemoryStream(new byte[] { 8, 9, 254, 3, 1, 8, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0 });
            IImGearFormat detected = ImGearFileFormats.Detect(other);
            Assert.True(detected == null || detected.ID != ImGearFormats.DGN);
        }

        /// <summary>A 2D design file: its 1536-byte type-9 header element, then one line element.</summary>
        private static MemoryStream MakeDgnWithOneLine(int x1, int y1, int x2, int y2)
        {
            MemoryStream stream = new MemoryStream();
            byte[] header = new byte[1536];
            header[0] = 8; header[1] = 9; header[2] = 254; header[3] = 2;
            stream.Write(header, 0, header.Length);
            // Level 1, type 3, 24 words follow: the 24-byte range, the display header, two points.
            stream.Write(new byte[] { 1, 3, 24, 0 }, 0, 4);
            stream.Write(new byte[24 + 8], 0, 32);
            foreach (int value in new[] { x1, y1, x2, y2 })
            {
                // Coordinates are 32-bit, high word first, each word low byte first.
                byte[] bytes = System.BitConverter.GetBytes(value);
                stream.Write(new[] { bytes[2], bytes[3], bytes[0], bytes[1] }, 0, 4);
            }
            stream.Position = 0;
            return stream;
        }

        [Fact]
        public void DgnLineLoadsAsVectorPageWhoseContentListsIt()
        {
            MemoryStream dgn = MakeDgnWithOneLine(100000, 200000, 400000, 600000);
            ImGearVectPage page = (ImGearVectPage)ImGearFileFormats.LoadPage(dgn, 0);

            ImGearVectorEntityCont content = ((ImGearVectorEntityBlock)page.VectorData.GetContent()).GetEntityCont();
            Assert.Equal(1, content.Count);
            ImGearVectorEntityEasyline line = (ImGearVectorEntityEasyline)content.GetEntity(0);
            Assert.Equal(ImGearVectEntities.EASYLINE, line.Type);
            Assert.Equal(1f, line.GetStartPoint().m_x);
            Assert.Equal(2f, line.GetStartPoint().m_y);
            Assert.Equal(4f, line.GetEndPoint().m_x);
            Assert.Equal(6f, line.GetEndPoint().m_y);
            // The page is 512 pixels wide (the default width) and as tall as the 3 by 4 extent asks.
            Assert.Equal(512, page.DIB.Width);
            Assert.Equal(683, page.DIB.Height);
        }

        [Fact]
        public void DgnElementMarkedDeletedIsNotLoaded()
        {
            MemoryStream dgn = MakeDgnWithOneLine(100000, 200000, 400000, 600000);
            // The high bit of the element's type byte marks it deleted.
            dgn.GetBuffer()[1537] |= 0x80;
            ImGearVectPage page = (ImGearVectPage)ImGearFileFormats.LoadPage(dgn, 0);

            ImGearVectorEntityCont content = ((ImGearVectorEntityBlock)page.VectorData.GetContent()).GetEntityCont();
            Assert.Equal(0, content.Count);
        }

        [Fact]
        public void DgnPageRasterizesItsLineOverTheBackground()
        {
            ImGearVectPage page = (ImGearVectPage)ImGearFileFormats.LoadPage(MakeDgnWithOneLine(100000, 200000, 400000, 600000), 0);
            ImGearRasterPage raster = page.Rasterize();

            Assert.Equal(512, raster.DIB.Width);
            Assert.Equal(683, raster.DIB.Height);
            // The line runs from the bottom left corner to the top right one, in DGN colour 0 (white).
            Assert.Equal(255, PixelRed(raster, 0, 682));
            Assert.Equal(255, PixelRed(raster, 511, 0));
            Assert.Equal(0, PixelRed(raster, 0, 0));
        }

        private static int PixelRed(ImGearRasterPage raster, int x, int y)
        {
            ImGearArrayRef row = raster.DIB.GetRaster(y);
            return raster.DIB.Palette[((byte[])row.Content)[row.Offset + x]].Red;
        }

        [Fact]
        public void DxfLineLoadsAsVectorPageWhoseContentListsIt()
        {
            string dxf = "0\nSECTION\n2\nENTITIES\n0\nLINE\n8\n0\n10\n1.5\n20\n2\n11\n7.5\n21\n5\n0\nENDSEC\n0\nEOF\n";
            MemoryStream stream = new MemoryStream(System.Text.Encoding.ASCII.GetBytes(dxf));
            Assert.Equal(ImGearFormats.DXF, ImGearFileFormats.Detect(stream).ID);

            stream.Position = 0;
            ImGearVectPage page = (ImGearVectPage)ImGearFileFormats.LoadPage(stream, 0);
            ImGearVectorEntityCont content = ((ImGearVectorEntityBlock)page.VectorData.GetContent()).GetEntityCont();
            Assert.Equal(1, content.Count);
            ImGearVectorEntityEasyline line = (ImGearVectorEntityEasyline)content.GetEntity(0);
            Assert.Equal(1.5f, line.GetStartPoint().m_x);
            Assert.Equal(5f, line.GetEndPoint().m_y);
            // 512 pixels wide, and as tall as the 6 by 3 extent asks.
            Assert.Equal(256, page.DIB.Height);
        }

        [Fact]
        public void DxfPageRasterizesItsLinesInTheirColours()
        {
            // A red line (colour 1) up the diagonal, and one in no named colour down the other.
            string dxf = "0\nSECTION\n2\nENTITIES\n0\nLINE\n8\n0\n62\n1\n10\n0\n20\n0\n11\n6\n21\n3\n"
                + "0\nLINE\n8\n0\n10\n0\n20\n3\n11\n6\n21\n0\n0\nENDSEC\n0\nEOF\n";
            ImGearVectPage page = (ImGearVectPage)ImGearFileFormats.LoadPage(new MemoryStream(System.Text.Encoding.ASCII.GetBytes(dxf)), 0);
            ImGearRasterPage raster = page.Rasterize();

            Assert.Equal(512, raster.DIB.Width);
            Assert.Equal(256, raster.DIB.Height);
            Assert.Equal(new byte[] { 255, 0, 0 }, Rgb(raster, 0, 255));
            Assert.Equal(new byte[] { 255, 255, 255 }, Rgb(raster, 0, 0));
            Assert.Equal(new byte[] { 0, 0, 0 }, Rgb(raster, 256, 10));
        }

        private static byte[] Rgb(ImGearRasterPage raster, int x, int y)
        {
            ImGearArrayRef row = raster.DIB.GetRaster(y);
            byte[] content = (byte[])row.Content;
            return new[] { content[row.Offset + 3 * x], content[row.Offset + 3 * x + 1], content[row.Offset + 3 * x + 2] };
        }


        [Fact]
        public void VectorPageSavesAsU3DAndItsSceneLoadFailsWithTheLibrarysReason()
        {
            // Saving passes the licence's save check through the evaluation module.
            ImGearEvaluationManager.Mode = ImGearEvaluationMode.Watermark;
            ImGearEvaluationManager.Initialize();
            ImGearVectPage page = (ImGearVectPage)ImGearFileFormats.LoadPage(MakeDgnWithOneLine(0, 0, 100000, 100000), 0);
            MemoryStream u3d = new MemoryStream();
            ImGearFileFormats.SavePage(page, u3d, 0, ImGearSavingModes.OVERWRITE, (ImGearSavingFormats)((int)ImGearFormats.U3D << 16));

            // The file starts with the U3D file header block.
            byte[] bytes = u3d.ToArray();
            Assert.Equal(new byte[] { 0x55, 0x33, 0x44, 0 }, new[] { bytes[0], bytes[1], bytes[2], bytes[3] });
            u3d.Position = 0;
            ImGearLoadOptions asU3D = new ImGearLoadOptions();
            asU3D.Format = ImGearFormats.U3D;
            ImGearException error = Assert.Throws<ImGearException>(() => ImGearFileFormats.LoadPage(u3d, 0, asU3D));
            Assert.Contains("not decoded", error.Message);
        }

        [Fact]
        public void VectorPageSavesAsMetafileAndLoadsBackWithItsLine()
        {
            ImGearEvaluationManager.Mode = ImGearEvaluationMode.Watermark;
            ImGearEvaluationManager.Initialize();
            ImGearVectPage page = (ImGearVectPage)ImGearFileFormats.LoadPage(MakeDgnWithOneLine(100000, 200000, 400000, 600000), 0);
            MemoryStream cgm = new MemoryStream();
            ImGearFileFormats.SavePage(page, cgm, 0, ImGearSavingModes.OVERWRITE, (ImGearSavingFormats)((int)ImGearFormats.CGM << 16));

            cgm.Position = 0;
            Assert.Equal(ImGearFormats.CGM, ImGearFileFormats.Detect(cgm).ID);
            cgm.Position = 0;
            ImGearVectPage loaded = (ImGearVectPage)ImGearFileFormats.LoadPage(cgm, 0);
            ImGearVectorEntityCont content = ((ImGearVectorEntityBlock)loaded.VectorData.GetContent()).GetEntityCont();
            Assert.Equal(1, content.Count);
            // The line comes back as a polyline, the metafile's own line element, with its two points.
            ImGearVectorVertexCont vertices = ((ImGearVectorEntityPolyline)content.GetEntity(0)).GetVertexCont();
            Assert.Equal(2, vertices.Count);
            Assert.Equal(4f, vertices.GetVertex(1).m_point.m_x);
            Assert.Equal(6f, vertices.GetVertex(1).m_point.m_y);
        }

        [Fact]
        public void MetafilePolygonTextAndCircleLoadAsEntities()
        {
            // Begin metafile, metafile version 1, begin picture, VDC extent 0,0 to 10,10, begin
            // picture body, a polygon of three points, the final text "Hi" at 5,5, a circle of
            // radius 2 about 5,5, end picture, end metafile.
            byte[] cgm =
            {
                0x00, 0x21, 0, 0, 0x10, 0x22, 0, 1, 0x00, 0x61, 0, 0,
                0x20, 0xC8, 0, 0, 0, 0, 0, 10, 0, 10, 0x00, 0x80,
                0x40, 0xEC, 0, 0, 0, 0, 0, 10, 0, 0, 0, 10, 0, 10,
                0x40, 0x89, 0, 5, 0, 5, 0, 1, 2, (byte)'H', (byte)'i', 0,
                0x41, 0x86, 0, 5, 0, 5, 0, 2,
                0x00, 0xA0, 0x00, 0x40,
            };
            ImGearVectPage page = (ImGearVectPage)ImGearFileFormats.LoadPage(new MemoryStream(cgm), 0);

            ImGearVectorEntityCont content = ((ImGearVectorEntityBlock)page.VectorData.GetContent()).GetEntityCont();
            ImGearVectorEntityPolylineEx polygon = (ImGearVectorEntityPolylineEx)content.GetEntity(0);
            Assert.Equal(1, polygon.ContourCount);
            // The contour is closed: its first point is repeated at its end.
            ImGearVectorVertexCont vertices = polygon.GetVertexCont();
            Assert.Equal(4, vertices.Count);
            Assert.Equal(0f, vertices.GetVertex(3).m_point.m_x);
            Assert.Equal(0f, vertices.GetVertex(3).m_point.m_y);
            ImGearVectorEntityText text = (ImGearVectorEntityText)content.GetEntity(1);
            Assert.Equal("Hi", text.GetTextObject(0).Text);
            Assert.Equal(2f, ((ImGearVectorEntityEllipse)content.GetEntity(2)).RadiusY);
        }

        [Fact]
        public void MetafileCircleInTwentyFourBitCoordinatesKeepsItsRadius()
        {
            // As above, with VDC integer precision 24 set in the picture body before a circle of
            // radius 300 about 5,5.
            byte[] cgm =
            {
                0x00, 0x21, 0, 0, 0x10, 0x22, 0, 1, 0x00, 0x61, 0, 0,
                0x20, 0xC8, 0, 0, 0, 0, 0x03, 0xE8, 0x03, 0xE8, 0x00, 0x80,
                0x30, 0x22, 0, 24,
                0x41, 0x89, 0, 0, 5, 0, 0, 5, 0, 0x01, 0x2C, 0,
                0x00, 0xA0, 0x00, 0x40,
            };
            ImGearVectPage page = (ImGearVectPage)ImGearFileFormats.LoadPage(new MemoryStream(cgm), 0);

            ImGearVectorEntityCont content = ((ImGearVectorEntityBlock)page.VectorData.GetContent()).GetEntityCont();
            Assert.Equal(300f, ((ImGearVectorEntityEllipse)content.GetEntity(0)).RadiusY);
        }

        [Fact]
        public void DxfFactoryRefusesWithoutLicence()
        {
            Assert.Throws<ImGearException>(() => ImGearCAD.CreateDXFFormat());
        }
    }
}
