using System;
using System.Drawing;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel.Web;
using System.Text;
using Xunit;

namespace ImageGear.Web.Tests
{
    /// <summary>
    /// The service's page route, hosted on localhost, reading the document through the file provider
    /// (at its default folder, whose name comes from the hidden string table) and lending the request
    /// the image component named by the component path setting (App.config). No key is a licence, so
    /// the component answers with its placeholder.
    /// </summary>
    public class ImGearServiceTests
    {
        [Fact]
        public void UnlicensedThePageRouteServesThePlaceholder()
        {
            string folder = Path.Combine(Environment.CurrentDirectory, "29697");
            Directory.CreateDirectory(folder);
            File.WriteAllBytes(Path.Combine(folder, "page.tif"), new byte[] { 0x49, 0x49, 0x2A, 0x00 });
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();

            WebServiceHost host = new WebServiceHost(typeof(ImGearService), new Uri("http://localhost:" + port + "/"));
            host.Open();
            try
            {
                string id = Convert.ToBase64String(Encoding.UTF8.GetBytes("page.tif"));
                byte[] body = new WebClient().DownloadData("http://localhost:" + port + "/Page/" + id + "/0");
                using (Bitmap placeholder = new Bitmap(new MemoryStream(body)))
                {
                    Assert.Equal(new Size(1024, 1280), placeholder.Size);
                }
            }
            finally
            {
                host.Close();
                Directory.Delete(folder, true);
            }
        }
    }
}
