using System;
using System.IO;
using ImageGear.Web.DataProviders;
using ImageGear.Web.UI;
using Xunit;

namespace ImageGear.Web.Tests
{
    /// <summary>
    /// The thumbnail view's annotation part of its start-up script, read through the provider that
    /// the identifier names (App.config); its fixed text comes from the hidden string table.
    /// </summary>
    public class ThumbnailViewTests
    {
        /// <summary>A provider whose annotation store has lost the file asked for.</summary>
        public class MissingArtProvider : ImageDataProvider
        {
            public override ArtDataConnection OpenArtData()
            {
                return new MissingArtConnection();
            }

            public override ImageDataConnection OpenImageData()
            {
                throw new NotSupportedException();
            }

            private class MissingArtConnection : ArtDataConnection
            {
                public override ArtDocumentDataConnection OpenDocument(string documentIdentifier)
                {
                    throw new FileNotFoundException("Could not find file \"" + documentIdentifier + "\".");
                }

                protected override void Closed()
                {
                }
            }
        }

        /// <summary>The failure's text reaches the script escaped, so no quote of it ends the string.</summary>
        [Fact]
        public void AFailedAnnotationReadIsReportedAsEscapedText()
        {
            ThumbnailView view = new ThumbnailView();
            view.DocumentIdentifier = "missing!O'Neil \"chest\".tif";

            string art = view.BuildArt();

            Assert.Contains("Neil", art);
            Assert.DoesNotMatch("(^|[^\\\\])[\"']", art);
        }
    }
}
