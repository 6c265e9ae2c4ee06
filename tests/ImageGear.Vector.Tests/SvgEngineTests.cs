using System;
using System.IO;
using System.Net;
using System.Text;
using System.Xml;
using A;
using SharpVectors.Net;
using Xunit;

namespace ImageGear.Vector.Tests
{
    /// <summary>
    /// The SVG engine: its DOM, and its own request for data URIs, which carry embedded documents
    /// and images. Element and attribute names are string-table entries (read through YOE).
    /// </summary>
    public class SvgEngineTests
    {
        [Fact]
        public void SvgInBase64DataUriIsReadAndMalformedUriIsRefused()
        {
            string svg = "<svg xmlns=\"http://www.w3.org/2000/svg\" width=\"4\"><rect width=\"2\" height=\"2\"/></svg>";
            Uri uri = new Uri("data:image/svg+xml;base64," + Convert.ToBase64String(Encoding.UTF8.GetBytes(svg)));

            WebResponse response = new DataWebRequest(uri).GetResponse();
            Assert.Equal("image/svg+xml", response.ContentType);
            XmlDocument document = new XmlDocument();
            using (Stream stream = response.GetResponseStream())
            {
                document.Load(stream);
            }
            Assert.Equal("svg", document.DocumentElement.LocalName);
            Assert.Equal("rect", document.DocumentElement.FirstChild.LocalName);

            Assert.Throws<WebException>(() => new DataWebRequest(new Uri("data:text/plain")).GetResponse());
        }

        [Fact]
        public void SvgDocumentReadsLengthsAgainstItsViewportAndStyleDeclarations()
        {
            YEE document = new YEE();
            FTD svg = (FTD)document.CreateElement("", YOE.B(152), YOE.B(4821));
            document.AppendChild(svg);
            svg.SetAttribute(YOE.B(1245), "2in");
            svg.SetAttribute(YOE.B(1265), "100");
            svg.SetAttribute(YOE.B(1349), "0 0 96 50");
            EAE rect = new EAE("", "rect", YOE.B(4821), document);
            svg.AppendChild(rect);
            rect.SetAttribute(YOE.B(1245), "50%");
            rect.SetAttribute("style", "fill: red; opacity: 0.5 !important");

            Assert.Equal(48.0, rect.HG.C.I, 6);
            rect.SetAttribute(YOE.B(1245), "1in");
            Assert.Equal(96.0, rect.HG.C.I, 6);
            Assert.Equal(2.0, svg.KQ.I, 6);
            Assert.Equal("0.5", rect.DQ("opacity"));
            Assert.Equal("red", rect.WE("").K("fill").EB);
        }

        [Fact]
        public void RgbColourComponentGivenAsANumberReadsBackAsAPercentage()
        {
            YWD colour = new YWD(51, 102, 255);

            Assert.Equal(20.0, ((ZAE)colour.D).UB(VIE.C), 6);
        }

        [Fact]
        public void TextEventInitialisedWithANamespaceTakesTheGivenType()
        {
            SDE textEvent = new SDE("http://www.w3.org/2001/xml-events", "textInput", true, true, null, "a");

            Assert.Equal("textInput", textEvent.I);
        }
    }
}
