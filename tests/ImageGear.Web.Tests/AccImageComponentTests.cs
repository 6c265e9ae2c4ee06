using System;
using System.Collections.Specialized;
using System.Drawing;
using System.IO;
using System.Reflection;
using ImageGear.Core;
using ImageGear.Evaluation;
using ImageGear.Formats;
using Xunit;

namespace ImageGear.Web.Tests
{
    /// <summary>
    /// The web imaging component as the service's component pool drives it. Behind the licence check
    /// (the evaluation module's own path, in watermark mode, registering the common formats, and the
    /// licensed flag the pool sets) it serves a page of a TIFF and its thumbnail.
    /// </summary>
    public class AccImageComponentTests
    {
        static AccImageComponentTests()
        {
            ImGearEvaluationManager.Mode = ImGearEvaluationMode.Watermark;
            ImGearEvaluationManager.Initialize();
            ImGearCommonFormats.Initialize();
        }

        private static ImageComponentData Request(ImageAction action)
        {
            ImGearRasterPage page = new ImGearRasterPage(40, 20, new ImGearColorSpace(ImGearColorSpaceIDs.RGB), new[] { 8, 8, 8 }, true);
            MemoryStream tiff = new MemoryStream();
            ImGearFileFormats.SavePage(page, tiff, 0, ImGearSavingModes.OVERWRITE, ImGearSavingFormats.TIF_LZW);
            tiff.Position = 0;
            ImageComponentData data = new ImageComponentData();
            data.Action = action;
            data.ImageQuality = 100;
            data.ImageThumbnail = new Size(10, 10);
            data.QueryOptions = new NameValueCollection();
            data.ImageSourceStream = tiff;
            data.ImageDestinationStream = new MemoryStream();
            return data;
        }

        private static Stream Serve(ImageAction action)
        {
            AccImageComponent component = new AccImageComponent();
            component.IsControlLicensed = true;
            component.ImageDataRequest = Request(action);
            Assert.Equal(0, component.PerformTask());
            Stream served = component.ImageDataRequest.ImageDestinationStream;
            served.Position = 0;
            return served;
        }

        [Fact]
        public void PageAndThumbnailOfATiffAreServed()
        {
            ImGearPage full = ImGearFileFormats.LoadPage(Serve(ImageAction.Full), 0);
            Assert.Equal(40, full.DIB.Width);
            Assert.Equal(20, full.DIB.Height);
            ImGearPage thumbnail = ImGearFileFormats.LoadPage(Serve(ImageAction.Thumbnail), 0);
            Assert.Equal(10, thumbnail.DIB.Width);
            Assert.Equal(5, thumbnail.DIB.Height);
        }

        /// <summary>Thumbnails of one image at two sizes are written under two file names.</summary>
        [Fact]
        public void ThumbnailsOfTwoSizesAreNamedApart()
        {
            MethodInfo fileName = typeof(ImageComponentData).GetMethod("X", BindingFlags.NonPublic | BindingFlags.Instance);
            ImageComponentData small = Request(ImageAction.Thumbnail);
            ImageComponentData large = Request(ImageAction.Thumbnail);
            small.ImageRequestUrl = large.ImageRequestUrl = new Uri("http://localhost/images/page.tif");
            large.ImageThumbnail = new Size(20, 20);
            Assert.NotEqual(fileName.Invoke(small, null), fileName.Invoke(large, null));
        }
    }
}
