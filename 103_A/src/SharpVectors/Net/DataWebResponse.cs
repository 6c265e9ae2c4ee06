using System;
using System.IO;
using System.Net;
using System.Text;

namespace SharpVectors.Net
{
	/// <summary>
	/// The response of a <see cref="DataWebRequest"/>: the content that a data URI
	/// (data:[media type][;base64],data) carries, decoded from base64 or from its %-escapes.
	/// </summary>
	internal sealed class DataWebResponse : WebResponse
	{
		private readonly Uri responseUri;

		private readonly string contentType;

		private readonly byte[] content;

		public DataWebResponse(Uri uri)
		{
			this.responseUri = uri;
			string text = uri.OriginalString;
			int start = text.IndexOf(':') + 1;
			int comma = text.IndexOf(',', start);
			if (start == 0 || comma < 0)
			{
				throw new WebException("Malformed data URI.", WebExceptionStatus.ProtocolError);
			}
			string header = text.Substring(start, comma - start);
			string data = text.Substring(comma + 1);
			bool base64 = header.EndsWith(";base64", StringComparison.OrdinalIgnoreCase);
			if (base64)
			{
				header = header.Substring(0, header.Length - 7);
			}
			// Without a media type the content is US-ASCII text, as the data URI scheme defines.
			this.contentType = header.Length == 0 || header[0] == ';' ? "text/plain" + header : header;
			if (base64)
			{
				this.content = Convert.FromBase64String(Uri.UnescapeDataString(data));
			}
			else
			{
				this.content = Encoding.UTF8.GetBytes(Uri.UnescapeDataString(data));
			}
		}

		public override string ContentType
		{
			get
			{
				return this.contentType;
			}
		}

		public override long ContentLength
		{
			get
			{
				return this.content.Length;
			}
		}

		public override Uri ResponseUri
		{
			get
			{
				return this.responseUri;
			}
		}

		public override Stream GetResponseStream()
		{
			return new MemoryStream(this.content, false);
		}
	}
}
