using System;
using System.Drawing;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel.Web;
using System.Text;
using System.Web;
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
    }
}
