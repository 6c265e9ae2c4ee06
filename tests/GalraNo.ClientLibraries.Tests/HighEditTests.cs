using System.IO;
using GalraNo.HighEdit;
using Xunit;

namespace GalraNo.ClientLibraries.Tests
{
    public class HighEditTests
    {
        [Fact]
        public void RichTextRoundTripsThroughAHighEditDocument()
        {
            var dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
            var rtf = @"{\rtf1 First page\page Second page\par}";
            File.WriteAllText(Path.Combine(dir, "in.rtf"), rtf);

            using (var control = new HighEditControl())
            {
                Assert.True(control.Initialize());
                Assert.True(control.LoadRichText(Path.Combine(dir, "in.rtf")));
                control.Paginate();
                Assert.True(control.SaveDocument(Path.Combine(dir, "doc.hek")));
                Assert.False(control.LoadDocument(Path.Combine(dir, "in.rtf")));
                Assert.True(control.LoadDocument(Path.Combine(dir, "doc.hek")));
                Assert.True(control.SaveRichText(Path.Combine(dir, "out.rtf")));
            }
            Assert.Equal(rtf, File.ReadAllText(Path.Combine(dir, "out.rtf")));
        }
    }
}
