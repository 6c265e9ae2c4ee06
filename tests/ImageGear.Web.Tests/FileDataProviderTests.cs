using System;
using System.Collections.Specialized;
using System.IO;
using System.Text;
using ImageGear.Web.DataProviders;
using Xunit;

namespace ImageGear.Web.Tests
{
    // The file provider as the imageGear configuration section sets it up. Its setting names come
    // from the encrypted string table, so they are known here by their entry numbers: 21114 is the
    // image folder and 30129 the annotation file name format.
    public class FileDataProviderTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "igweb-" + Guid.NewGuid().ToString("N"));
        private readonly FileImageDataProvider provider = new FileImageDataProvider();

        public FileDataProviderTests()
        {
            Directory.CreateDirectory(folder);
            provider.Initialize("files", new NameValueCollection { { "21114", folder }, { "30129", "{0}.art.xml" } });
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        [Fact]
        public void ImageAndAnnotationsSavedLoadBack()
        {
            byte[] image = { 0x49, 0x49, 0x2A, 0x00, 1, 2, 3 };
            using (ImageDocumentDataConnection document = provider.OpenImageData().OpenDocument("page.tif", null))
            {
                document.Create(new MemoryStream(image));
            }
            byte[] art = Encoding.UTF8.GetBytes("<ArtDocument><ArtPage /></ArtDocument>");
            using (ArtDocumentDataConnection document = provider.OpenArtData().OpenDocument("page.tif"))
            {
                document.Write(new MemoryStream(art));
            }

            using (ImageDocumentDataConnection document = provider.OpenImageData().OpenDocument("page.tif", null))
            {
                Assert.Equal(image, ((MemoryStream)document.Read()).ToArray());
            }
            using (ArtDocumentDataConnection document = provider.OpenArtData().OpenDocument("page.tif"))
            {
                Assert.Equal(art, ((MemoryStream)document.Read()).ToArray());
            }
            Assert.True(File.Exists(Path.Combine(folder, "page.tif.art.xml")));
        }

        [Fact]
        public void DocumentOutsideTheFolderIsRefused()
        {
            using (ImageDocumentDataConnection document = provider.OpenImageData().OpenDocument(Path.Combine("..", "page.tif"), null))
            {
                Assert.Throws<ArgumentException>(() => document.Read());
            }
        }
    }
}
