using System;
using System.Drawing;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel.Web;
using System.Text;
using System.Web;
using ImageGear.Evaluation;
using Xunit;

namespace ImageGear.Web.Tests
{
    /// <summary>
    /// The service's routes, hosted on localhost, reading and storing documents through the file
    /// provider (at its default folder, whose name comes from the hidden string table) and lending
    /// each page request the image component named by the component path setting (App.config).
    /// </summary>
    public class ImGearServiceTests : IDisposable
    {
        private readonly string folder = Path.Combine(Environment.CurrentDirectory, "29697");
        private readonly string address;
        private readonly WebServiceHost host;

        static ImGearServiceTests()
        {
            // The annotation routes run behind the licence check, here on the evaluation module's
            // own path.
            ImGearEvaluationManager.Mode = ImGearEvaluationMode.Watermark;
            ImGearEvaluationManager.Initialize();
        }

        public ImGearServiceTests()
        {
            Directory.CreateDirectory(folder);
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            address = "http://localhost:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
            probe.Stop();
            host = new WebServiceHost(typeof(ImGearService), new Uri(address));
            host.Open();
        }

        public void Dispose()
        {
            host.Close();
            Directory.Delete(folder, true);
        }

        /// <summary>No key is a licence, so the component answers with its placeholder.</summary>
        [Fact]
        public void UnlicensedThePageRouteServesThePlaceholder()
        {
            File.WriteAllBytes(Path.Combine(folder, "page.tif"), new byte[] { 0x49, 0x49, 0x2A, 0x00 });
            string id = HttpServerUtility.UrlTokenEncode(Encoding.Unicode.GetBytes("page.tif"));
            byte[] body = new WebClient().DownloadData(address + "Page/" + id + "/0");
            using (Bitmap placeholder = new Bitmap(new MemoryStream(body)))
            {
                Assert.Equal(new Size(1024, 1280), placeholder.Size);
            }
        }

        [Fact]
        public void UploadedDocumentIsStoredUnderTheNameReturned()
        {
            WebClient client = new WebClient();
            client.Headers[HttpRequestHeader.ContentType] = "application/octet-stream";
            byte[] reply = client.UploadData(address + "Document", Encoding.ASCII.GetBytes(Convert.ToBase64String(new byte[] { 0x49, 0x49, 0x2A, 0x00 })));
            string name = Encoding.UTF8.GetString(reply);
            Assert.Equal(new byte[] { 0x49, 0x49, 0x2A, 0x00 }, File.ReadAllBytes(Path.Combine(folder, name)));
        }

        [Fact]
        public void AnnotationsSavedThroughTheServiceLoadBack()
        {
            string art = address + "Page/" + HttpServerUtility.UrlTokenEncode(Encoding.Unicode.GetBytes("page.tif")) + "/0/Art";
            WebClient client = new WebClient();
            client.Headers[HttpRequestHeader.ContentType] = "application/json";
            Assert.Equal("0", client.UploadString(art, "{\"m\":[{\"__type\":\"RectangleMark:#ImageGear.Web\",\"t\":600,\"v\":true,\"lc\":\"#ff0000\",\"ls\":0,\"lw\":2,\"o\":128,"
                + "\"r\":{\"x\":10,\"y\":20,\"width\":30,\"height\":40},\"fc\":\"#00ff00\",\"fv\":true,\"lv\":true}]}"));

            Assert.Equal("{\"m\":[{\"__type\":\"RectangleMark:#ImageGear.Web\",\"lc\":\"#ff0000\",\"ls\":0,\"lw\":2,\"mi\":\"0\",\"o\":128,"
                + "\"r\":{\"height\":40,\"width\":30,\"x\":10,\"y\":20},\"t\":600,\"v\":true,\"fc\":\"#00ff00\",\"fv\":true,\"lv\":true}]}",
                new WebClient().DownloadString(art));
        }

        /// <summary>The page view's own path: its marks as JSON, written and read through ArtConnection.</summary>
        [Fact]
        public void PageViewMarksSavedThroughArtConnectionReadBack()
        {
            string mark = "{\"c\":\"ImageGear.Web\",\"t\":601,\"mi\":\"0\",\"v\":true,\"lc\":\"#ff0000\",\"ls\":0,\"lw\":2,\"o\":128,"
                + "\"r\":{\"x\":10,\"y\":20,\"width\":30,\"height\":40},\"lv\":true,\"fc\":\"#00ff00\",\"fv\":true}";
            using (ImageGear.Web.UI.ArtConnection art = new ImageGear.Web.UI.ArtConnection())
            {
                art.Write("page.tif", 0, "{\"a\": [" + mark + "]}");
                Assert.Equal("{\"a\": [\n  " + mark + "\n]}", art.Read("page.tif", 0));
            }
        }

        /// <summary>The delete route removes a saved mark, and refuses (304) one that is not there.</summary>
        [Fact]
        public void DeletedMarkIsGoneAndAnUnknownOneIsRefused()
        {
            string art = address + "Page/" + HttpServerUtility.UrlTokenEncode(Encoding.Unicode.GetBytes("page.tif")) + "/0/Art";
            WebClient client = new WebClient();
            client.Headers[HttpRequestHeader.ContentType] = "application/json";
            client.UploadString(art, "{\"m\":[{\"__type\":\"LineMark:#ImageGear.Web\",\"t\":3,\"p\":[{\"x\":1,\"y\":2},{\"x\":3,\"y\":4}]}]}");

            Assert.Equal("0", new WebClient().UploadString(art + "/0", "DELETE", ""));
            WebException refused = Assert.Throws<WebException>(() => new WebClient().UploadString(art + "/5", "DELETE", ""));
            Assert.Equal(HttpStatusCode.NotModified, ((HttpWebResponse)refused.Response).StatusCode);
            Assert.Equal("{\"m\":[]}", new WebClient().DownloadString(art));
        }
    }
}
