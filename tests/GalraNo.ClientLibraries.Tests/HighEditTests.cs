using System;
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

        [Fact]
        public void InitializeReturnsFalseWhenTheEditorFailsAndNoEventSourceCanBeMade()
        {
            // With no display the editor window cannot be made, and an event log folder that
            // cannot be written stands for a process without the rights to make the event source.
            // Windowing starts once a domain, so the editor starts in a new one.
            var display = Environment.GetEnvironmentVariable("DISPLAY");
            Environment.SetEnvironmentVariable("DISPLAY", null);
            Environment.SetEnvironmentVariable("MONO_EVENTLOG_TYPE", "local:/proc/no-event-log");
            var domain = AppDomain.CreateDomain("HighEdit", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                domain.DoCallBack(InitializeInThisDomain);
                Assert.Equal(false, domain.GetData("initialized"));
            }
            finally
            {
                Environment.SetEnvironmentVariable("DISPLAY", display);
                Environment.SetEnvironmentVariable("MONO_EVENTLOG_TYPE", null);
                AppDomain.Unload(domain);
            }
        }

        private static void InitializeInThisDomain()
        {
            using (var control = new HighEditControl())
            {
                AppDomain.CurrentDomain.SetData("initialized", control.Initialize());
            }
        }
    }
}
