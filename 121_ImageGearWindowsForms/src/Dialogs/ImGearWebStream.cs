namespace ImageGear.Windows.Forms
{
	using System.IO;
	using System.Net;

	/// <summary>
	/// A seekable stream of a remote file: the response is read whole with the given account and
	/// proxy when the stream is made.
	/// </summary>
	internal class ImGearWebStream : MemoryStream
	{
		public ImGearWebStream(string url, NetworkCredential credentials, IWebProxy proxy)
		{
			WebRequest request = WebRequest.Create(url);
			request.Credentials = credentials;
			if (proxy != null)
				request.Proxy = proxy;
			using (WebResponse response = request.GetResponse())
			using (Stream stream = response.GetResponseStream())
			{
				stream.CopyTo(this);
			}
			this.Position = 0;
		}
	} // class ImGearWebStream
} // namespace ImageGear.Windows.Forms
