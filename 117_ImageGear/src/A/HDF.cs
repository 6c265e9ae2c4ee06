/*
 * Wraps an output stream and offers static shortcuts to the hosting environment and to the current
 * WCF web operation context. The static members read application paths, the incoming request's
 * base URI, full URI and query parameters, and they depend on WebOperationContext.Current, which
 * is set per web operation. Each instance holds one output stream, either a fresh MemoryStream or
 * one the caller supplies, and the L overloads append text, bytes or another stream's content to
 * it. H reads and sets the content type on the current operation's response, not on the instance.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using System.ServiceModel.Web;
using System.Text;
using System.Web;
using System.Web.Hosting;

namespace A
{
    /// <summary>
    /// A class to wrap some useful functions for accessing HTTP.
    /// </summary>
    internal class HDF
    {
        //////////////////////////////////////////////////////////////////////////////
        // Internals
        //////////////////////////////////////////////////////////////////////////////
        #region --- Internals ---
        private Stream output = null;

        internal HDF()
        {
            output = new MemoryStream();
        }

        /// <summary>
        /// Writes go straight into the given stream; this class never disposes it.
        /// </summary>
        internal HDF(Stream stream)
        {
            this.output = stream;
        }
        #endregion

        //////////////////////////////////////////////////////////////////////////////
        // Statics
        //////////////////////////////////////////////////////////////////////////////
        #region --- Statics ---
        // Application
        internal static string B
        {
            get
            {
                // Comes from the hosting environment, so it is the same for every request to the
                // application.
                return HostingEnvironment.ApplicationVirtualPath;
            }
        }

        internal static string C
        {
            get
            {
                return HostingEnvironment.ApplicationPhysicalPath;
            }
        }

        // Request
        internal static string D
        {
            get
            {
                // Absolute base URI of the current request's UriTemplate match, or null when the
                // request matched no template.
                return GetBaseUri();
            }
        }

        internal static string E
        {
            get
            {
                // Absolute URI of the whole incoming request as seen by the template match, or
                // null when there is no match.
                return GetRequestUri();
            }
        }

        /// <summary>
        /// Context.
        /// </summary>
        internal static WebOperationContext F
        {
            get
            {
                // Null outside a WCF web operation, so members that dereference it throw there.
                return WebOperationContext.Current;
            }
        }

        /// <summary>
        /// Response context.
        /// </summary>
        internal static OutgoingWebResponseContext G
        {
            get
            {
                // Dereferences Current directly, so it throws when no web operation is in
                // progress.
                return WebOperationContext.Current.OutgoingResponse;
            }
        }
        #endregion

        #region --- Properties ---
        // Response

        /// <summary>
        /// MIME type.
        /// </summary>
        internal string H
        {
            get
            {
                // The value lives on the current operation's response, so every instance sees the
                // same content type during one request.
                WebOperationContext ctx = WebOperationContext.Current;
                string stringValue = ctx.OutgoingResponse.ContentType;
                return stringValue;                    
            }
            set
            {
                WebOperationContext ctx = WebOperationContext.Current;
                // Setting this changes the Content-Type header of the response being built for the
                // current operation.
                ctx.OutgoingResponse.ContentType = value;
            }
        }

        internal Stream I
        {
            get
            {
                return output;
            }

            set
            {
                output = value;
            }
        }
        #endregion

        //////////////////////////////////////////////////////////////////////////////
        // Methods
        //////////////////////////////////////////////////////////////////////////////
        #region --- Methods ---
        #region --- Methods (Statics) ---

        /// <summary>
        /// Convert a URL-style path to its corresponding local filesystem path.
        /// </summary>
        internal static string J(string virtualPath)
        {
            // Maps an application-relative virtual path, such as one starting with "~/", to the
            // physical path under the application's folder on disk.
            string path = HostingEnvironment.MapPath(virtualPath);
            return path;
        }

        /// <summary>
        /// Get a query parameter value given a parameter name from the incoming request.
        /// </summary>
        internal static string K(string name)
        {
            UriTemplateMatch match = null;
            WebOperationContext ctx = WebOperationContext.Current;
            string value = null;

            // Any failure, including a request with no UriTemplateMatch, is swallowed and gives
            // null, as does a parameter name that is absent from the query.
            try
            {
                match = ctx.IncomingRequest.UriTemplateMatch;
                NameValueCollection param = match.QueryParameters;
                if (param != null)
                {
                    value = param[name];
                }
            }
            catch
            {
            }

            return value;
        }
        #endregion

        #region --- Methods (Public) ---
        /// <summary>
        /// Write data to this output stream.
        /// </summary>
        internal void L(string text)
        {
            // UTF-8 without a byte order mark; for example "é" becomes the two bytes C3 A9.
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            this.output.Write(bytes, 0, bytes.Length);
        }

        /// <summary>
        /// Write data to this output stream.
        /// </summary>
        internal void L(byte[] data)
        {
            // Writes the whole array; use the overload with offset and count for a slice.
            this.output.Write(data, 0, data.Length);
        }

        /// <summary>
        /// Write data to this output stream.
        /// </summary>
        internal void L(byte[] data, int offset, int count)
        {
            this.output.Write(data, offset, count);
        }

        /// <summary>
        /// Write data to this output stream.
        /// </summary>
        internal void L(Stream source)
        {
            // Copies from the source's current position to its end; the source is neither rewound
            // first nor closed afterwards.
            source.CopyTo(this.output);
        }
        #endregion
        #endregion

        //////////////////////////////////////////////////////////////////////////////
        // Helpers
        //////////////////////////////////////////////////////////////////////////////
        #region --- Helpers ---
        #region --- Helpers (Statics) ---
        private static string GetBaseUri()
        {
            UriTemplateMatch match = null;
            WebOperationContext ctx = WebOperationContext.Current;
            string uri = null;

            // Only reading BaseUri sits inside the try, and a null match simply leaves the result
            // null.
            match = ctx.IncomingRequest.UriTemplateMatch;
            try
            {
                if (match != null) {
                    uri = match.BaseUri.AbsoluteUri;
                }
            }
            catch
            {
            }
            return uri;
        }

        private static string GetRequestUri()
        {
            UriTemplateMatch match = null;
            WebOperationContext ctx = WebOperationContext.Current;
            string uri = null;

            // Same pattern as GetBaseUri, but it returns the full request URI instead of the base.
            match = ctx.IncomingRequest.UriTemplateMatch;
            try
            {
                if (match != null) {
                    uri = match.RequestUri.AbsoluteUri;
                }
            }
            catch
            {
            }
            return uri;
        }
        #endregion
        #endregion
    }
}
