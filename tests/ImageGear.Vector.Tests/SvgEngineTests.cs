using System;
using System.IO;
using System.Net;
using System.Text;
using System.Xml;
using SharpVectors.Net;
using Xunit;

namespace ImageGear.Vector.Tests
{
    /// <summary>
    /// The SVG engine's own request for data URIs, which carry embedded documents and images.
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
    }
}
