using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Text;
using System.ServiceModel.Web;

using System.Web.Hosting;
using System.IO;
using System.ServiceModel;

namespace A
{
    /// <summary>
    /// Writes the service output to a destination stream and gives
    /// access to the current WCF request and response context.
    /// </summary>
    internal class KZE
    {

        /// <summary>
        /// Hold the output stream
        /// </summary>
        private Stream _outputStream;

        /// <summary>
        /// Constructor that writes to a new memory stream.
        /// </summary>
        internal KZE()
        {
            // The parameterless form buffers all output in memory. The caller reads it back
            // through OutputStream.
            _outputStream = new System.IO.MemoryStream();
        }

        /// <summary>
        /// Constructor that writes to the given stream.
        /// <param name="inStream">Stream object to write to. </param>
        /// </summary>
        internal KZE(Stream inStream)
        {
            // The stream is kept as given and never disposed here. The caller owns its lifetime.
            _outputStream = inStream;
        }

        /// <summary>
        /// The Virtual Path for the service.
        /// </summary>
        internal static string ApplicationVirtualPath
        {
            get { return HostingEnvironment.ApplicationVirtualPath; }
        }

        /// <summary>
        /// The Physical Path for the service
        /// </summary>
        internal static string ApplicationPhysicalPath
        {
            get { return HostingEnvironment.ApplicationPhysicalPath; }
        }

        /// <summary>
        /// The base URI of the current request.
        /// </summary>
        internal static string RootUrl
        {
            get { return GetRootUrl(); }
        }

        /// <summary>
        /// The full URI of the current request.
        /// </summary>
        internal static string HostName
        {
            get { return GetRequestUrl(); }
        }

        /// <summary>
        /// The current WebOperationContext
        /// </summary>
        internal static WebOperationContext WebOperationContext
        {
            // This needs a live WCF operation. Outside a service call, Current is null and the
            // static accessors below that dereference it throw.
            get { return WebOperationContext.Current; }
        }

        /// <summary>
        /// The outgoing response of the current call.
        /// </summary>
        internal static OutgoingWebResponseContext WebResponseContext
        {
            // This throws NullReferenceException when called outside a WCF operation, because
            // Current is null.
            get { return WebOperationContext.Current.OutgoingResponse; }
        }


        /// <summary>
        /// Wrapper for the OutgoingWebResponseContext ContentType
        /// </summary>
        internal string ContentType
        {
            get
            {
                // The getter and setter both act on the current call's response, not on
                // per-instance state. Two instances in one call share this value.
                WebOperationContext context = WebOperationContext.Current;
                string outputType = context.OutgoingResponse.ContentType;
                return outputType;
            }
            set
            {
                WebOperationContext context = WebOperationContext.Current;
                context.OutgoingResponse.ContentType = value;
            }
        }

        /// <summary>
        /// The output stream.
        /// </summary>
        internal Stream OutputStream
        {
            get { return _outputStream; }
            set { _outputStream = value; }
        }

        /// <summary>
        /// Maps a virtual path to a physical path.
        /// </summary>
        /// <param name="path">The virtual path.</param>
        /// <returns>The physical path.</returns>
        internal static string MapPath(string path)
        {
            // This resolves against the hosting application, so it only gives a physical path when
            // running under ASP.NET hosting.
            string s = HostingEnvironment.MapPath(
            path);
            return s;
        }

        /// <summary>
        /// 
        /// Get a query parameter of the current request.
        /// 
        /// </summary>
        /// <param name="parameter">
        /// Parameter name, e.g. brightness.
        /// </param>
        /// <returns>
        /// Strig value of the parameter, e.g. "45"
        /// </returns>
        internal static string GetQueryParameter(string parameter)
        {
            // set up the URI Match for this invocation.
            UriTemplateMatch match = null;
            // This is read outside the try, so the null-reference failure when there is no context
            // can reach the later dereference inside the try.
            WebOperationContext context = WebOperationContext.Current;

            string value = null;
            try
            {
                // The catch below turns a missing context, a missing template match or other
                // failures into a null result. A null return therefore does not tell the caller
                // which one occurred.
                match = context.IncomingRequest.UriTemplateMatch;
                NameValueCollection output = match.QueryParameters;
                if (output != null)
                {
                    // The parameter name is looked up in a NameValueCollection. A missing name
                    // gives null, and a repeated name gives the values joined by commas.
                    value = output[parameter];
                }
            }
            catch
            {
                // eat the failure
            }

            return value;
        }


        /// <summary>
        /// Write a string to the Output 
        /// </summary>
        /// <param name="writeBuffer"></param>
        internal void Write(string writeBuffer)
        {
            // Text is always written as UTF-8 with no byte order mark. Clients must decode it as
            // UTF-8.
            byte[] bytes = System.Text.Encoding.UTF8.GetBytes(writeBuffer);
            this._outputStream.Write(bytes, 0, bytes.Length);
        }

        /// <summary>
        /// Write a block of bytes to the Output 
        /// </summary>
        /// <param name="writeBuffer">
        /// The byte array
        /// </param>
        internal void Write(byte[] writeBuffer)
        {
            this._outputStream.Write(writeBuffer, 0, writeBuffer.Length);
        }

        /// <summary>
        /// Write a block of bytes indicating a specific length.
        /// </summary>
        /// <param name="writeBuffer">
        /// Byte array to write
        /// </param>
        /// <param name="offset">
        /// Offset into the byte array to write.
        /// </param>
        /// <param name="writeLength">
        /// Length of the byte array to write
        /// </param>
        internal void Write(byte[] writeBuffer, int offset, int writeLength)
        {
            this._outputStream.Write(writeBuffer, offset, writeLength);
        }

        /// <summary>
        /// write a stream to the output
        /// </summary>
        /// <param name="writeBuffer">
        /// A Stream class.
        /// </param>
        internal void Write(Stream writeBuffer)
        {
            // This copies from the source's current position to its end. The caller must rewind
            // the source first if needed.
            writeBuffer.CopyTo(_outputStream);
        }


        /// <summary>
        /// Obtains the base URI of the current REST call.
        /// </summary>
        /// <returns>
        /// the Rooturi 
        /// </returns>
        private static string GetRootUrl()
        {
            // set up the URI Match for this invocation.
            UriTemplateMatch match = null;
            WebOperationContext context = 
                WebOperationContext.Current;
            string target = null;

            // This dereference is outside the try, so having no WCF context throws here rather
            // than returning null.
            match = context.IncomingRequest.UriTemplateMatch;
            try
            {
                if (match != null)
                {
                    // BaseUri is the service base address, not the operation path. Compare with
                    // GetRequestUrl, which returns the full request.
                    target = match.BaseUri.AbsoluteUri;
                }

            }
            catch
            {
                // eat the failure
            }

            return target;

        }

        /// <summary>
        /// Obtains the request URI of the current WCF call.
        /// </summary>
        /// <returns>
        /// A string representing the WCF API path.
        /// </returns>
        private static string GetRequestUrl()
        {
            // set up the URI Match for this invocation.
            UriTemplateMatch match = null;
            WebOperationContext context = WebOperationContext.Current;
            string target = null;

            // As in GetRootUrl, a missing context throws here because this line is outside the
            // try.
            match = context.IncomingRequest.UriTemplateMatch;
            try
            {
                if (match != null)
                {
                    // RequestUri includes the path and query string of the call.
                    target = match.RequestUri.AbsoluteUri;
                }

            }
            catch
            {
                // eat the failure
            }

            return target;
        }


    }
}
