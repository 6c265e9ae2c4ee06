using System;
using System.Net;

namespace SharpVectors.Net
{
	/// <summary>
	/// The request through which the SVG engine fetches a resource that a document refers to (a
	/// linked style sheet): it hands the address to the request that WebRequest has registered for
	/// its scheme.
	/// </summary>
	internal sealed class ExtendedHttpWebRequest : WebRequest
	{
		private readonly Uri requestUri;

		public ExtendedHttpWebRequest(Uri uri)
		{
			this.requestUri = uri;
		}

		public override Uri RequestUri
		{
			get
			{
				return this.requestUri;
			}
		}

		public override WebResponse GetResponse()
		{
			return WebRequest.Create(this.requestUri).GetResponse();
		}
	}
}
