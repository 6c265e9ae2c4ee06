using System.Collections.Generic;
using System.IO;
using AnnotationConversion;
using ImageGear.ART;
using ImageGear.Core;
using ImageGear.Formats;
using Xunit;

namespace ImageGear.ART.Tests
{
    /// <summary>
    /// Annotation pages built the way ImGearARTPage.AddMark builds them after its licence check
    /// (no licence can be had here), saved and loaded through ImGearART, and burned into a page.
    /// </summary>
    public class ArtPageTests
    {
        static ArtPageTests()
        {
            ImGearARTCustomController.RegisterCustomMark("NoteMark", typeof(NoteMark));
        }

        private static ImGearARTPage MakePage()
        {
            ImGearARTPage page = new ImGearARTPage();
            Add(page, new ImGearARTRectangle(new ImGearRectangle(10, 5, 8, 6), new ImGearRGBQuad(255, 0, 0)));
            Add(page, new ImGearARTLine(new ImGearPoint(2, 20), new ImGearPoint(30, 20), new ImGearRGBQuad(0, 0, 255)));
            return page;
        }

        private static void Add(ImGearARTPage page, ImGearARTMark mark)
        {
            page.AddToGroupByName(new MarkEntry(mark, ImGearARTCoordinatesType.IMAGE_COORD, page.NextMarkId()), "Marks");
        }

        private static void AssertSameMarks(ImGearARTPage expected, ImGearARTPage actual)
        {
            Assert.Equal(expected.MarkCount, actual.MarkCount);
            ImGearARTRectangle rectangle = (ImGearARTRectangle)actual.MarkGet(0);
            Assert.Equal(ImGearARTMarkType.RECTANGLE, rectangle.Type);
            Assert.Equal(new[] { 10, 5, 8, 6 }, new[] { rectangle.Bounds.Left, rectangle.Bounds.Top, rectangle.Bounds.Width, rectangle.Bounds.Height });
            Assert.Equal(255, rectangle.FillColor.Red);
            Assert.Equal(0, rectangle.FillColor.Green);
            ImGearARTLine line = (ImGearARTLine)actual.MarkGet(1);
            Assert.Equal(30, line.EndPoint.X);
            Assert.Equal(255, line.Color.Blue);
        }

        private static ImGearARTPage RoundTrip(ImGearARTPage page, ImGearARTSaveType type)
        {
            MemoryStream stream = new MemoryStream();
            ImGearART.SavePage(page, stream, 0, ImGearSavingModes.OVERWRITE, type);
            stream.Position = 0;
            return ImGearART.LoadPage(stream, 0);
        }

        [Fact]
        public void MarksSavedAsXmlLoadBackEqual()
        {
            ImGearARTPage page = MakePage();
            AssertSameMarks(page, RoundTrip(page, ImGearARTSaveType.XML));
        }

        [Fact]
        public void MarksSavedInTheBinaryFormatLoadBackEqual()
        {
            ImGearARTPage page = MakePage();
            AssertSameMarks(page, RoundTrip(page, ImGearARTSaveType.LEGACY));
        }

        /// <summary>A custom mark as a library user writes one, registered under its user type: its text goes into its user data on save and is read from it after a load.</summary>
        private class NoteMark : ImGearARTCustomMark
        {
            private string text;

            public string Text
            {
                get { return text ?? UserData as string; }
                set { text = value; }
            }

            public NoteMark(IDictionary<string, string> userDataAttributes)
                : base(userDataAttributes)
            {
            }

            public override string UserType
            {
                get { return "NoteMark"; }
            }

            public override ImGearRectangle Bounds
            {
                get { return new ImGearRectangle(0, 0, 10, 10); }
            }

            protected override void SavePropertiesToUserData()
            {
                UserData = Text;
            }
        }

        [Fact]
        public void CustomMarkLoadsBackWithItsLatestPropertiesAndVisibility()
        {
            ImGearARTPage page = new ImGearARTPage();
            NoteMark mark = new NoteMark(null);
            Add(page, mark);
            mark.Text = "Checked";
            mark.Visible = false;

            ImGearARTMark back = RoundTrip(page, ImGearARTSaveType.XML).MarkGet(0);

            Assert.Equal("Checked", Assert.IsType<NoteMark>(back).Text);
            Assert.False(back.Visible);
        }

        [Fact]
        public void PointMarkWithoutUserDataLoadsBackWithItsAttributes()
        {
            ImGearARTPage page = new ImGearARTPage();
            ImGearARTPoint point = new ImGearARTPoint(new ImGearPoint(5, 5), new ImGearRGBQuad(255, 0, 0));
            point.UserDataAttributes["Reviewer"] = "Ann";
            Add(page, point);

            ImGearARTMark back = RoundTrip(page, ImGearARTSaveType.XML).MarkGet(0);

            Assert.Equal("Ann", back.UserDataAttributes["Reviewer"]);
        }

        [Fact]
        public void StatisticsReportEachPointChangeOnce()
        {
            ImGearARTPolyline polyline = new ImGearARTPolyline(
                new[] { new ImGearPoint(0, 0), new ImGearPoint(10, 0), new ImGearPoint(10, 10) }, new ImGearRGBQuad(0, 0, 255));
            int lengthNotices = 0;
            polyline.Statistics.PropertyChanged += (sender, e) => { if (e.PropertyName == "Length") lengthNotices++; };

            polyline.SetPoint(2, new ImGearPoint(10, 20));

            Assert.Equal(1, lengthNotices);
        }

        [Fact]
        public void RulerMeasuresTheSameOnACentimetreResolution()
        {
            ImGearARTPage page = new ImGearARTPage();
            page.AspectKind = ImGearARTAspectKind.Other;
            ImGearARTRuler ruler = new ImGearARTRuler(new ImGearPoint(0, 0), new ImGearPoint(300, 0), new ImGearRGBQuad(0, 0, 0));
            ruler.AspectNumeratorX = ruler.AspectDenominatorX = ruler.AspectNumeratorY = ruler.AspectDenominatorY = 1;
            Add(page, ruler);

            page.Resolution = new ImGearResolution(300, 1, 300, 1, ImGearResolutionUnits.INCHES);
            double perInch = ruler.Length;
            page.Resolution = new ImGearResolution(11811, 100, 11811, 100, ImGearResolutionUnits.CENTIMETERS);

            Assert.Equal(perInch, ruler.Length, 4);
        }

        [Fact]
        public void ClearingThePageBoundsLeavesNone()
        {
            ImGearARTPage page = new ImGearARTPage();
            page.Bounds = new ImGearRectangle(0, 0, 40, 30);

            page.Bounds = null;

            Assert.Null(page.Bounds);
        }

        [Fact]
        public void LegacyAnnotationXmlLoadsAsMarks()
        {
            string xml = "<?xml version=\"1.0\"?><NotateXpressAnnotations Version=\"1\"><Page><Layer><LayerName>Review</LayerName>"
                + "<Rectangle PenColor=\"FF0000\" PenWidth=\"2\" FillColor=\"00FF00\"><ItemName>r</ItemName>"
                + "<BoundingRectangle><Point X=\"10\" Y=\"10\"/><Point X=\"50\" Y=\"40\"/></BoundingRectangle></Rectangle></Layer></Page></NotateXpressAnnotations>";

            ImGearARTPage page = ImGearART.LoadPage(new MemoryStream(System.Text.Encoding.UTF8.GetBytes(xml)), 0);

            Assert.Equal(1, page.MarkCount);
            ImGearARTRectangle rectangle = (ImGearARTRectangle)page.MarkGet(0);
            Assert.Equal(new[] { 10, 10, 50, 40 }, new[] { rectangle.Bounds.Left, rectangle.Bounds.Top, rectangle.Bounds.Right, rectangle.Bounds.Bottom });
            Assert.Equal(255, rectangle.FillColor.Green);
        }

        [Fact]
        public void LegacyAnnotationLayerNamedWithBracesLoads()
        {
            string xml = "<?xml version=\"1.0\"?><NotateXpressAnnotations Version=\"1\"><Page><Layer><LayerName>{Review}</LayerName>"
                + "<Rectangle PenColor=\"FF0000\" PenWidth=\"2\" FillColor=\"00FF00\"><ItemName>r</ItemName>"
                + "<BoundingRectangle><Point X=\"10\" Y=\"10\"/><Point X=\"50\" Y=\"40\"/></BoundingRectangle></Rectangle></Layer></Page></NotateXpressAnnotations>";

            ImGearARTPage page = ImGearART.LoadPage(new MemoryStream(System.Text.Encoding.UTF8.GetBytes(xml)), 0);

            Assert.Equal(1, page.MarkCount);
            Assert.StartsWith("{Review}", page.MarkGet(0).ParentGroup.Name);
        }

        [Fact]
        public void BurnInPaintsTheMarksIntoANewPage()
        {
            ImGearRasterPage image = new ImGearRasterPage(40, 30, new ImGearColorSpace(ImGearColorSpaceIDs.RGB), new[] { 8, 8, 8 }, true);
            ImGearPixel white = new ImGearPixel(3, 8);
            white[0] = white[1] = white[2] = 255;
            for (int y = 0; y < 30; y++)
                for (int x = 0; x < 40; x++)
                    image.DIB.UpdatePixelFrom(x, y, white);

            ImGearPage burned = ImGearART.BurnIn(image, MakePage(), ImGearARTBurnInOptions.ALL, null);

            ImGearPixel inside = burned.DIB.GetPixelCopy(12, 8);
            Assert.Equal(new[] { 255, 0, 0 }, new[] { inside[0], inside[1], inside[2] });
            ImGearPixel onLine = burned.DIB.GetPixelCopy(25, 20);
            Assert.Equal(new[] { 0, 0, 255 }, new[] { onLine[0], onLine[1], onLine[2] });
            ImGearPixel outside = burned.DIB.GetPixelCopy(35, 2);
            Assert.Equal(new[] { 255, 255, 255 }, new[] { outside[0], outside[1], outside[2] });
            Assert.Equal(255, image.DIB.GetPixelCopy(12, 8)[1]);
        }

        [Fact]
        public void ReplacingAGroupByIndexSwapsItsMarksOnThePage()
        {
            ImGearARTPage page = MakePage();
            ImGearARTPage other = new ImGearARTPage();
            Add(other, new ImGearARTRectangle(new ImGearRectangle(30, 20, 6, 6), new ImGearRGBQuad(0, 255, 0)));
            page.GroupArray[0] = other.GroupArray[0].Clone();

            ImGearARTPage back = RoundTrip(page, ImGearARTSaveType.LEGACY);

            Assert.Equal(1, back.MarkCount);
            Assert.Equal(255, ((ImGearARTRectangle)back.MarkGet(0)).FillColor.Green);
        }

        [Fact]
        public void WithoutALicenceMarksAreNotAdded()
        {
            ImGearARTPage page = new ImGearARTPage();
            ImGearARTMark mark = new ImGearARTRectangle(new ImGearRectangle(0, 0, 4, 4), new ImGearRGBQuad(255, 0, 0));
            ImGearException refused = Assert.Throws<ImGearException>(() => page.AddMark(mark, ImGearARTCoordinatesType.IMAGE_COORD));
            Assert.Equal(ImGearErrorCodes.PRODUCT_NOT_LICENSED, refused.ErrorCode);
            Assert.Throws<ImGearException>(() => new ImGearARTTextStamp(new ImGearRectangle(0, 0, 40, 10), "Signed", new ImGearRGBQuad(255, 0, 0)));
            Assert.Equal(0, page.MarkCount);
        }
    }
}
