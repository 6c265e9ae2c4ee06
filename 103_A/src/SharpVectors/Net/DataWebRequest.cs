/*
 * A WebRequest that keeps only its URI and answers with a DataWebResponse built from that URI.
 * RegisterPrefix installs a parameterless instance as the creator for one prefix, so each request
 * with that prefix goes through Create.
 */
using System;
using System.Net;

namespace SharpVectors.Net
{
	[Serializable]
	internal sealed class DataWebRequest : WebRequest, IWebRequestCreate
	{
		private Uri requestUri;

		private DataWebRequest()
		{
		}

		public DataWebRequest(Uri uri)
		{
			this.requestUri = uri;
		}

		public static bool RegisterPrefix()
		{
			return WebRequest.RegisterPrefix(global::A.YOE.B(21775), new DataWebRequest());
		}

		public override Uri RequestUri
		{
			get
			{
				return this.requestUri;
			}
		}

		public WebRequest Create(Uri uri)
		{
			return new DataWebRequest(uri);
		}

		public override WebResponse GetResponse()
		{
			return new DataWebResponse(this.RequestUri);
		}
	}
}
