/*
 * Serves document pages as images, page attributes, uploads and annotation marks through a WCF
 * REST service that runs as one instance handling concurrent calls. Public route methods parse
 * path and query strings into numbers and pass them to the IgCommonPageAction overloads or to
 * ImageQueryProvider. Those fetch the source bytes through RetrieveImageStream and
 * ReadImageStream, borrow a processing component from GetIPHandle, run it and release it in a
 * finally block. Static fields shared by all requests hold the lazily created processing instance,
 * the component allocation counter and the cached control type. Failures are reported mainly
 * through HTTP status codes, fault headers and trace entries rather than thrown exceptions.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.Text;
using System.Threading;
using System.Configuration;
using System.Collections.Specialized;
using System.Globalization;
using System.Diagnostics;
using System.Net;
using System.Drawing;
using System.ServiceModel.Activation;
using System.Transactions;
using ImageGear.Core;
using ImageGear.Web.DataProviders;
using ImageGear.Web.UI;

//
//ImageGear Web Services
//This module provides the implementation of the ImageGear Web Services methods.
//They correspond to the interface, IImGearService.
//Each is named after an HTTP method and named after the type of the return value
//when appropriate.
//The main service methods are:
//  IgDocumentScaleCropPage
//  IgDocumentThumbnailPage
//  IgDocumentFullPage
//  UploadData (HTTP POST)
//  ImGearDocumentPageInformation
//  GetDocumentPageAnnotations (ArtInfo)
//  NewDocumentPageArtJson (HTTP POST)
//  SetDocumentPageArtJson (HTTP POST)
//  UpdateDocumentPageArtJson (HTTP POST)
//  DeleteDocumentPageArtJson (HTTP POST)
//

namespace ImageGear.Web
{
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)] //service shell instantiates ImGearService() singleton class object
    public partial class ImGearService : IImGearService
    {
        /// <summary>
        /// Divisor that turns the percent scale arguments of the GetDocument...Page routes into
        /// factors: a path value of 25 becomes 25 / 100 = 0.25, and 100 becomes 1.0, which the
        /// Scale overload treats as full size.
        /// </summary>
        private const double m_SCALE_FACTOR = 100;
        /// <summary>
        /// Shared allocation counter. GetIPHandle increments it atomically for each component
        /// request and passes the prior value on, and QueryServiceHost reads its parity to choose a
        /// host. It is reset to 0 when the processing instance is first created.
        /// </summary>
        private static long m_imageIndex = 0;
        /// <summary>
        /// Set to the processing singleton on the first GetIPHandle call. While it is null,
        /// initialization has not yet succeeded, so the next call enters the lock and tries again.
        /// </summary>
        private static DrarivanImage.ImageProcessing m_iprocess = null;
        /// <summary>
        /// Lock object for the one-time initialization in GetIPHandle. The service behavior makes
        /// one instance serve concurrent calls, so every static field here is shared by all
        /// requests at once.
        /// </summary>
        private static object m_syncRoot = new Object();
        /// <summary>
        /// Cached result of GetAllocateComponent. Unknown means the configuration has not been read
        /// yet; any other value is returned directly on later calls.
        /// </summary>
        private static ComponentControl m_controlType = ComponentControl.Unknown;
        #region Converters
        /// <summary>
        /// Parses in two passes: first with the invariant culture and any number style, then with
        /// the current culture and the default style. defaultValue is used only when both fail. For
        /// example "25" gives 25.0, while "abc", an empty string or null gives defaultValue.
        /// </summary>
        internal static double StringToDouble(string str, double defaultValue)
        {
            double dValue;
            if (!double.TryParse(str, NumberStyles.Any, CultureInfo.InvariantCulture, out dValue))
            {
                if (!double.TryParse(str, out dValue)) dValue = defaultValue;
            }
            return dValue;
        }

        /// <summary>
        /// Same two-pass parse with 0.0 as the fallback, so an unparsable or null string yields 0.
        /// </summary>
        internal static double StringToDouble(string str)
        {
            return StringToDouble(str, 0.0);
        }

        /// <summary>
        /// Float version of the same two-pass parse: the invariant culture with any style first,
        /// then the current culture, then defaultValue when both fail.
        /// </summary>
        internal static float StringToFloat(string str, float defaultValue)
        {
            float fValue;
            if (!float.TryParse(str, NumberStyles.Any, CultureInfo.InvariantCulture, out fValue))
            {
                if (!float.TryParse(str, out fValue)) fValue = defaultValue;
            }
            return fValue;
        }
        /// <summary>
        /// Falls back to 0.0f. The crop paths rely on this, so a missing or non-numeric crop value
        /// becomes 0 rather than an error.
        /// </summary>
        internal static float StringToFloat(string str)
        {
            return StringToFloat(str, 0.0f);
        }

        /// <summary>
        /// Upload decoding mode that the public UploadData picks from the upload-type setting. None
        /// means the setting matched no known type, and the upload is refused with 400 before any
        /// data is read.
        /// </summary>
        internal enum NCF
        {
            None = 0,
            isBase64,   //base 64 encoding used in upload
            isBinary,   //binary upload data
        }

        /// <summary>
        /// Splits a document identifier into the document name (element 0) and a provider token
        /// (element 1). When isEncoded is true, the path value is base64-decoded first, or the
        /// docid query parameter is used. When isEncoded is false, the text is split as given.
        /// Callers use element 1 to choose a data provider and fall back to the default provider
        /// setting when it is null or empty.
        /// </summary>
        public static string[] UnencodeIdentifier(string encodedDocumentIdentifier, bool isEncoded=true)
        {
            // Both slots start null. Any failure below is traced and the method returns whatever
            // was filled so far, so every caller must cope with a null name or token.
            string[] ret = new string[2] { null, null };
            try
            {
                string decoded=string.Empty;
                if( isEncoded)
                {
                    string top=ImageDataProviderManager.ParseToken;
                    // A one-character identifier equal to the default encoded identifier means the
                    // real id travels in the docid query parameter instead of the path segment.
                    if ( encodedDocumentIdentifier.Length == 1 &&
                         encodedDocumentIdentifier==WebPaths.Document_DefaultEncodedIdentifier )
                    {
                        var encStr = WebOperationContext.Current.IncomingRequest.UriTemplateMatch.QueryParameters["docid"];
                        if (!string.IsNullOrEmpty(encStr))
                        {
                            // The first character of docid is dropped in both branches. When docid
                            // begins with the parse token, the rest is base64-decoded; otherwise
                            // the rest is used as plain text. An empty docid leaves decoded empty,
                            // and both slots stay null.
                            if (encStr.StartsWith(top))
                                decoded = Base64EncodeDecode.Base64DecodeString(encStr.Substring(1));
                            else
                                decoded = encStr.Substring(1);
                        }
                    }
                    else
                        decoded = Base64EncodeDecode.Base64DecodeString(encodedDocumentIdentifier);
                }
                else
                    decoded = encodedDocumentIdentifier;

                // Splitting happens only when both the decoded text and the token are non-empty;
                // otherwise both result slots stay null.
                string topSep = ImageDataProviderManager.ParseToken;
                if (!string.IsNullOrEmpty(decoded) && !string.IsNullOrEmpty(topSep))
                {
                    // Ordinal search for the first occurrence of the token. Text after it becomes
                    // the document name and text before it becomes the provider token. With no
                    // token, the whole text is the name and element 1 stays null. For a decoded
                    // value of the form P<token>doc, element 0 is doc and element 1 is P.
                    int sepidx = decoded.IndexOf(topSep, StringComparison.Ordinal);
                    if (sepidx < 0)
                        ret[0] = decoded;
                    else
                    {
                        ret[0] = decoded.Substring(sepidx + topSep.Length);
                        ret[1] = decoded.Remove(sepidx);
                    }
                }
            }
            catch (Exception e)
            {
                // Exceptions from decoding or from reading the request context are logged, not
                // rethrown; the caller only sees the null slots.
                string sMsg = string.Format(CultureInfo.InvariantCulture, ImGearWebServicesRes.IDMsgDecodeFailedeDetail, encodedDocumentIdentifier, e.Message);
                ImGearWebServicesTrace.Instance.Write(TraceLevel.Error, sMsg);
            }
            return ret;
        }
        #endregion
        #region RESTful Service methods

        #region HTTP GET methods
        /// <summary>
        /// IgDocumentFullPage
        /// HTTP GET returns a request image page.
        /// Full or original image size.
        /// Three possible protocols:
        /// Example GET URI:
        /// http://<imHost>:<imPort>/Services/ImageGear.svc/IgDocumentFullPage/{encDocId}/{pageNum}
        /// 1. specify PNG full image request via URI:
        ///     http://<imHost>:<imPort>/Services/ImageGear.svc/IgDocumentFullPage/{encDocId}/{pageNum}
        /// 2. specify a JPEG full image request via URI:
        ///     http://<imHost>:<imPort>/Services/ImageGear.svc/IgDocumentFullPage/{encDocId}/{pageNum}?quality=50
        /// 3. specify a PNG full image request by query options:
        ///     http://<imHost>:<imPort>/Services/ImageGear.svc/IgDocumentFullPage/{encDocId}/{pageNum}?mimetype=image/png
        /// Query option 'action' addition is convenience for request tracing.
        ///     http://<imHost>:<imPort>/Services/ImageGear.svc/IgDocumentFullPage/{encDocId}/{pageNum}?mimetype=image/png&action=full
        /// </summary>
        /// <param name="encodedDocumentIdentifier"></param>
        /// <param name="pageNumber"></param>
        /// <returns></returns>
        public System.IO.Stream IgDocumentFullPage(string encodedDocumentIdentifier, string pageNumber)
        {
            // An empty or unparsable page number becomes 0, because TryParse writes 0 to its out
            // value on failure.
            int nPageNumber = 0;
            if (!string.IsNullOrEmpty(pageNumber)) int.TryParse(pageNumber, out nPageNumber);
            UriTemplateMatch match = null;
            WebOperationContext ctx = WebOperationContext.Current;
            //make sure UriTemplateMatch is not null OperateContractActionAttribute uses the same name
            //as IgDocumentScaleCropPage method.
            match = ctx.IncomingRequest.UriTemplateMatch;
            // Works on the request's own parsed query collection. Missing scale and quality get
            // the highest-value defaults so IgCommonPageAction finds them, while values the client
            // did send are kept.
            NameValueCollection queryOptions = match.QueryParameters;
            // The guard supplies an empty collection if the match carries none, so the defaults
            // below can still be added.
            if (queryOptions == null) queryOptions = new NameValueCollection();
            if( queryOptions[WebPaths.Argument_Scale]==null )
                queryOptions.Add(WebPaths.Argument_Scale, WebPaths.ArgumentCropHighestScaleFactorValue);
            if (queryOptions[WebPaths.Argument_Quality] == null)
                queryOptions.Add(WebPaths.Argument_Quality, WebPaths.ArgumentHighestQualityValue);
            // The action is always overwritten, so a client-supplied action value cannot change
            // what this route does. IgCommonPageAction then treats the request as Full or as Scale
            // depending on the scale value it finds.
            queryOptions[WebPaths.Argument_Action] = ImageAction.Full.ToString();
            System.IO.Stream ret = ImGearService.IgCommonPageAction(encodedDocumentIdentifier, nPageNumber, queryOptions);
            return ret;
        }

        /// <summary>
        /// IgDocumentThumbnailPage 
        /// HTTP GET returns a request image page in thumbnail size.
        /// Thumbnail sizes must be in args URI 'width', 'height'.
        /// Where offset x,y is 0,0.
        /// Aspect is maintained. Default output color is same as source color.
        /// Two possible protocols:
        /// Example GET URI:
        /// http://<imHost>:<imPort>/Services/ImageGear.svc/IgDocumentThumbnailPage/{encDocId}/{pageNum}?width=<w>&height=<h>        
        /// 1. specify PNG thumbnail-sized image request via URI:
        ///     http://<imHost>:<imPort>/Services/ImageGear.svc/IgDocumentThumbnailPage/{encDocId}/{pageNum}?width=20&height=10
        /// 2. specify a PNG thumbnail-sized image request by query options:
        ///     http://<imHost>:<imPort>/Services/ImageGear.svc/IgDocumentThumbnailPage/{encDocId}/{pageNum}?width=20&height=10&quality=90
        /// Query option 'action' addition is convenience for request tracing.
        ///     http://<imHost>:<imPort>/Services/ImageGear.svc/IgDocumentThumbnailPage/{encDocId}/{pageNum}?width=20&height=10&quality=90&action=thumbnail
        /// </summary>
        /// <param name="encodedDocumentIdentifier"></param>
        /// <param name="pageNumber"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <returns></returns>
        public System.IO.Stream IgDocumentThumbnailPage(string encodedDocumentIdentifier, string pageNumber, string width, string height)
        {
            // There is no empty check here, but TryParse on null or empty text also yields 0, so a
            // missing page number still becomes page 0.
            int nPageNumber = 0;
            int.TryParse(pageNumber, out nPageNumber);
            UriTemplateMatch match = null;
            WebOperationContext ctx = WebOperationContext.Current;
            //make sure UriTemplateMatch is not null OperateContractActionAttribute uses the same name
            //as IgDocumentScaleCropPage method.
            match = ctx.IncomingRequest.UriTemplateMatch;
            // Same default filling as IgDocumentFullPage: the client's scale and quality are kept,
            // and only missing ones are added.
            NameValueCollection queryOptions = match.QueryParameters;
            if (queryOptions == null) queryOptions = new NameValueCollection();
            if (queryOptions[WebPaths.Argument_Scale] == null)
                queryOptions.Add(WebPaths.Argument_Scale, WebPaths.ArgumentCropHighestScaleFactorValue);
            if (queryOptions[WebPaths.Argument_Quality] == null)
                queryOptions.Add(WebPaths.Argument_Quality, WebPaths.ArgumentHighestQualityValue);
            // The path width and height replace any query values of the same name.
            // IgCommonPageAction parses them as integers, so non-numeric text gives a 0 dimension
            // in the thumbnail size.
            queryOptions[WebPaths.Argument_Width] = width;
            queryOptions[WebPaths.Argument_Height] = height;
            // Forcing the Thumbnail action means IgCommonPageAction refuses the request with 403
            // when the query's mode is canned.
            queryOptions[WebPaths.Argument_Action] = ImageAction.Thumbnail.ToString();
            System.IO.Stream ret = ImGearService.IgCommonPageAction(encodedDocumentIdentifier, nPageNumber, queryOptions);
            return ret;
        }

        /// <summary>
        /// IgDocumentScaleCropPage
        /// HTTP GET returns a request image page cropped by aspect prior to scaling (width/height).
        /// Request is original, crop by percent composite argument 'x,y,width,height'
        /// and scale by percent argument 'scale'.
        /// Aspect is not maintained.  Default output color is same as source color.
        /// Two possible protocols:
        /// Example GET URI:
        /// http://<imHost>:<imPort>/Services/ImageGear.svc/IgDocumentScaleCropPage/{encDocId}/{pageNum}?scale=<scale>&x=<xoffset>&y=<yoffset>&width=<width>&height=<height>
        /// 1. specify PNG scale crop page image request via URI:
        ///     http://<imHost>:<imPort>/Services/ImageGear.svc/IgDocumentScaleCropPage/{encDocId}/{pageNum}?scale=25&x=0&y=0&width=50&height=50  
        /// 2. specify a PNG scale crop page image request by query options:
        ///     http://<imHost>:<imPort>/Services/ImageGear.svc/IgDocumentScaleCropPage/{encDocId}/{pageNum}?scale=25&x=0&y=0&width=50&height=50&quality=90  
        /// Query option 'action' addition is convenience for request tracing.
        ///     http://<imHost>:<imPort>/Services/ImageGear.svc/IgDocumentScaleCropPage/{encDocId}/{pageNum}?scale=25&x=0&y=0&width=50&height=50&quality=90&action=scalecrop  
        /// </summary>
        /// <param name="encodedDocumentIdentifier"></param>
        /// <param name="pageNumber"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <returns></returns>
        public System.IO.Stream IgDocumentScaleCropPage(string encodedDocumentIdentifier, string pageNumber, string x, string y, string width, string height)
        {
            int nPageNumber = 0;
            int.TryParse(pageNumber, out nPageNumber);
            UriTemplateMatch match = null;
            WebOperationContext ctx = WebOperationContext.Current;
            //make sure UriTemplateMatch is not null OperateContractActionAttribute uses the same name
            //as IgDocumentScaleCropPage method.
            match = ctx.IncomingRequest.UriTemplateMatch;
            // The query collection is completed the same way as in the other IgDocument routes
            // before the crop values are added.
            NameValueCollection queryOptions = match.QueryParameters;
            if (queryOptions == null) queryOptions = new NameValueCollection();
            if (queryOptions[WebPaths.Argument_Scale] == null)
                queryOptions.Add(WebPaths.Argument_Scale, WebPaths.ArgumentCropHighestScaleFactorValue);
            if (queryOptions[WebPaths.Argument_Quality] == null)
                queryOptions.Add(WebPaths.Argument_Quality, WebPaths.ArgumentHighestQualityValue);
            // The four crop values from the path overwrite any query values with the same names.
            // They are parsed as floats later and stored as a RectangleF in x, y, width, height
            // order.
            queryOptions[WebPaths.Argument_X] = x;
            queryOptions[WebPaths.Argument_Y] = y;
            queryOptions[WebPaths.Argument_Width] = width;
            queryOptions[WebPaths.Argument_Height] = height;
            // ScaleCrop requests are refused with 403 whenever the query's mode is canned,
            // whatever the scale or crop values.
            queryOptions[WebPaths.Argument_Action] = ImageAction.ScaleCrop.ToString();
            System.IO.Stream ret = ImGearService.IgCommonPageAction(encodedDocumentIdentifier, nPageNumber, queryOptions);
            return ret;
        }

        /// <summary>
        /// GetDocumentFullPage 
        /// HTTP GET returns a request image page.
        /// Full or original image size.
        /// Protocol:
        /// Example GET URI:
        /// http://<imHost>:<imPort>/ImageGear/Services/ImageGear.svc/GetDocumentFullPage/{encoded_docid}/{pageNum}/{quality}
        ///    http://<imHost>:<imPort>/ImageGear/Services/ImageGear.svc/GetDocumentFullPage/Lw/5/100
        /// </summary>
        /// <param name="encodedDocumentIdentifier"></param>
        /// <param name="pageNumber"></param>
        /// <param name="quality"></param>
        /// <returns></returns>
        public System.IO.Stream GetDocumentFullPage(string encodedDocumentIdentifier, string pageNumber, string quality)
        {
            // Quality starts at 1 when the segment is empty. A present but unparsable value
            // becomes 0, because TryParse writes 0 on failure. The same holds for the page number.
            int nPageNumber = 0;
            int nQuality = 1;
            if (!string.IsNullOrEmpty(pageNumber))
                int.TryParse(pageNumber, out nPageNumber);
            if (!string.IsNullOrEmpty(quality))
                int.TryParse(quality, out nQuality);
            //use overload for full image size
            System.IO.Stream ret = ImGearService.IgCommonPageAction(encodedDocumentIdentifier, nPageNumber, nQuality);
            return ret;
        }

        /// <summary>
        /// GetDocumentScalePage
        /// HTTP GET returns a request image page cropped by aspect prior to scaling.
        /// Full or original image size.
        /// Protocol:
        /// Example GET URI: scale factor of 25%:
        /// http://<imHost>:<imPort>/ImageGear/Services/ImageGear.svc/GetDocumentScalePage/{encoded_docid}/{pageNum}/{quality}/{Scale}
        ///    http://<imHost>:<imPort>/ImageGear/Services/ImageGear.svc/GetDocumentScalePage/Mw/5/100/25
        /// </summary>
        /// <param name="encodedDocumentIdentifier"></param>
        /// <param name="pageNumber"></param>
        /// <param name="scale"></param>
        /// <param name="quality"></param>
        /// <returns></returns>
        public System.IO.Stream GetDocumentScalePage(string encodedDocumentIdentifier, string pageNumber, string scale, string quality)
        {
            // Scale stays 0.0 when the segment is empty and becomes 1.0 when it fails to parse.
            // Both are divided by 100 below, so the overload receives 0.0 or 0.01.
            int nPageNumber = 0;
            int nQuality = 1;
            double scaleFactor = 0.0;
            if (!string.IsNullOrEmpty(pageNumber))
                int.TryParse(pageNumber, out nPageNumber);
            if (!string.IsNullOrEmpty(quality))
                int.TryParse(quality, out nQuality);
            if (!string.IsNullOrEmpty(scale))
            {
                scaleFactor = StringToDouble(scale, 1.0);
            }
            // Percent to factor: "25" gives 0.25 and "100" gives 1.0. In canned mode the Scale
            // overload accepts only 0.0 and 1.0, so only "0", "100" or an empty segment get
            // through there.
            scaleFactor = scaleFactor / m_SCALE_FACTOR;
            System.IO.Stream ret = ImGearService.IgCommonPageAction(encodedDocumentIdentifier, nPageNumber, nQuality,scaleFactor);
            return ret;
        }

        /// <summary>
        /// GetDocumentThumbnailPage 
        /// HTTP GET returns a request image page in thumbnail size.
        /// Thumbnail size arguments is URI. Scaled compose canvas is at 0,0.
        /// Aspect is maintained. Default output color is same as source color.
        /// Protocol:
        /// Example GET URI:
        /// http://<imHost>:<imPort>/ImageGear/Services/ImageGear.svc/GetDocumentThumbnailPage/{encoded_docid}/{pageNum}/{quality}/{Width}/{Height}
        ///    http://<imHost>:<imPort>/ImageGear/Services/ImageGear.svc/GetDocumentThumbnailPage/Mw/5/100/20/10
        /// </summary>
        /// <param name="encodedDocumentIdentifier"></param>
        /// <param name="pageNumber"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <returns></returns>
        public System.IO.Stream GetDocumentThumbnailPage(string encodedDocumentIdentifier, string pageNumber, string width, string height, string quality)
        {
            // Width and height stay 0 when they are missing or unparsable, and they go straight
            // into the thumbnail Size. Quality follows the same rule as in GetDocumentFullPage.
            int nPageNumber = 0;
            int nQuality = 1;
            int nWidth = 0;
            int nHeight = 0;
            if (!string.IsNullOrEmpty(pageNumber))
                int.TryParse(pageNumber, out nPageNumber);
            if (!string.IsNullOrEmpty(quality))
                int.TryParse(quality, out nQuality);
            if (!string.IsNullOrEmpty(width))
            {
                int.TryParse(width, out nWidth);
            }
            if (!string.IsNullOrEmpty(height))
            {
                int.TryParse(height, out nHeight);
            }
            // The thumbnail overload refuses the request with 403 in canned mode before it reads
            // any image.
            System.IO.Stream ret = ImGearService.IgCommonPageAction(encodedDocumentIdentifier,nPageNumber,nQuality,nWidth,nHeight);
            return ret;
        }

        /// <summary>
        /// GetDocumentScaleCropPage 
        /// HTTP GET returns a request image page cropped by aspect prior to scaling (width/height).
        /// Rectangle crop argument by percent ratio 'cropRect' is required.
        /// Request is original, crop by percent 'cropRect' and scale by percent argument 'scale'.
        /// Protocol:
        /// Example GET URI: scale factor of 25%, crop starting at 50% x,y for width,height 20%:
        /// http://<imHost>:<imPort>/ImageGear/Services/ImageGear.svc/GetDocumentScaleCropPage/{encoded_docid}/{pageNum}/{quality}/{Scale}
        ///    http://<imHost>:<imPort>/ImageGear/Services/ImageGear.svc/GetDocumentScaleCropPage/Mw/5/100/25/50/50/20/20
        /// </summary>
        /// <param name="encodedDocumentIdentifier"></param>
        /// <param name="pageNumber"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <returns></returns>
        public System.IO.Stream GetDocumentScaleCropPage(string encodedDocumentIdentifier, string pageNumber, string scale, string x, string y, string width, string height, string quality)
        {
            // Scale defaults to 1.0 here, unlike GetDocumentScalePage, so a missing scale reaches
            // the overload as 1.0 / 100 = 0.01. Missing crop values stay 0.
            int nPageNumber = 0;
            int nQuality = 1;
            double scaleFactor = 1.0;
            float fX = 0.0f;
            float fY = 0.0f;
            float fWidth = 0.0f;
            float fHeight = 0.0f;
            if (!string.IsNullOrEmpty(pageNumber))
                int.TryParse(pageNumber, out nPageNumber);
            if (!string.IsNullOrEmpty(quality))
                int.TryParse(quality, out nQuality);
            if (!string.IsNullOrEmpty(scale))
            {
                scaleFactor = StringToDouble(scale, 1);
            }
            if (!string.IsNullOrEmpty(width))
            {
                fWidth = StringToFloat(width);
            }
            if (!string.IsNullOrEmpty(height))
            {
                fHeight = StringToFloat(height);
            }
            if (!string.IsNullOrEmpty(x))
            {
                fX = StringToFloat(x);
            }
            if (!string.IsNullOrEmpty(y))
            {
                fY = StringToFloat(y);
            }
            // With scale "25", x "50", y "50", width "20" and height "20", the overload gets
            // factor 0.25 and RectangleF(50, 50, 20, 20). The overload takes width and height
            // before x and y, so the argument order in the call matters.
            scaleFactor = scaleFactor / m_SCALE_FACTOR;
            System.IO.Stream ret = ImGearService.IgCommonPageAction(encodedDocumentIdentifier,nPageNumber,nQuality,scaleFactor,fWidth,fHeight,fX,fY);
            return ret;
        }

        /// <summary>
        /// GetDocumentPageAttributes
        /// HTTP GET returns text attributes for an ImageGear document and page number as a Json object.
        /// Attritbute string is CR separated as returned from the image object.
        /// There are are a max number of attribute field.
        /// The image(x) and extents(x) are specified see ImageAttributes Json struct.
        /// ichain@0: width (image units)
        /// ichain@1: height (image units)
        /// ichain@2: xresolution
        /// ichain@3: yresolution
        /// ichain@4: bits per sample.
        /// ichain@5: number of pages in the document file (not the same as page count in UI).
        /// ichain@6: base64 encoding of {quality, scale, scratch} separated by ','
        ///       This is to convey edit attributes.
        /// ichain@7: extents left
        /// ichain@8: extents top
        /// ichain@9: extents right
        /// ichain@10: extents bottom x offset
        /// ichain@11: extents bottom y offset
        /// ichain@12: extents bottom x end
        /// ichain@13: extents bottom y end
        /// ichain@14: extents image width
        /// ichain@15: extents image height
        /// ichain@16: centered image extent left
        /// ichain@17: centered image extent top
        /// ichain@18: centered image extent right
        /// ichain@19: centered image extent bottom
        /// ichain@20: allow page delete
        /// ichain@21: allow page insert
        /// ichain@22: is raster
        /// ichain@23: is editable
        /// ichain@24: document page count
        /// ichain@25: drarivan reserved
        /// ichain@26: http response content type
        /// 
        /// Example GET URI:
        /// http://<imHost>:<imPort>/ImageGear/Services/mtImageGear.svc/GetDocumentPageAttributes/Lwcmc29kZXNrVGVzdC50aWY/4?maxWidth=500&maxHeight=900
        /// </summary>
        /// <param name="encodedDocumentIdentifier"></param>
        /// <param name="pageNumber"></param>
        /// <returns></returns>
        public ImageAttributes GetDocumentPageAttributes(string encodedDocumentIdentifier, string pageNumber)
        {
            // The identifier is decoded here only for log messages. ImageQueryProvider decodes it
            // again from the encoded form and reads the page.
            int nPageNumber = 0;
            ImageAttributes ret = null;
            string[] decodedIds = UnencodeIdentifier(encodedDocumentIdentifier);
            if (!string.IsNullOrEmpty(pageNumber))
                int.TryParse(pageNumber, out nPageNumber);
            List<string> attrs = null;
            try
            {
                // Fewer than ten entries counts as a failed query. The status becomes 410 Gone
                // unless RetrieveImageStream already set 404 for missing data, and the method
                // returns null. A null list is not logged here, since the lookup already traced
                // its own failure.
                attrs = ImGearService.ImageQueryProvider(encodedDocumentIdentifier,nPageNumber,true);
                if (attrs == null || attrs.Count < 10)
                {
                    if( WebOperationContext.Current.OutgoingResponse.StatusCode!=HttpStatusCode.NotFound)
                        WebOperationContext.Current.OutgoingResponse.StatusCode = HttpStatusCode.Gone;
                    if (attrs != null)
                    {
                        string msg = string.Format(CultureInfo.InvariantCulture, "Query Image Obejct {0} error length={1} page={2}",
                            decodedIds[0], attrs.Count, nPageNumber);
                        ImGearWebServicesTrace.Instance.Write(TraceLevel.Error, msg);
                    }
                    return ret;
                }
                // The entry at AttributesQM arrives with '?' as its separator and is rewritten to
                // use ',' before it is returned.
                if (!string.IsNullOrEmpty(attrs[(int)ImageAttributeID.AttributesQM]))
                    attrs[(int)ImageAttributeID.AttributesQM] = attrs[(int)ImageAttributeID.AttributesQM].Replace('?',',');
                // Only the first nine entries go into the response object. The entry at
                // HttpContentType sets the response Content-Type instead of becoming a field.
                ret = new ImageAttributes(attrs[0], attrs[1], attrs[2], attrs[3], attrs[4], attrs[5], attrs[6], attrs[7], attrs[8]);
                WebOperationContext.Current.OutgoingResponse.ContentType = attrs[(int)ImageAttributeID.HttpContentType];
                // Adds Age and Cache-Control headers; 300 is the cache value unless the response
                // cache setting overrides it.
                ImGearService.ImGearWebResponseHandler(300);
            }
            catch (Exception e)
            {
                // Any exception, including one from reading the attribute list, gives 500 and a
                // null body.
                string sMsg = string.Format(CultureInfo.InvariantCulture, ImGearWebServicesRes.IdMsgPageAttributesFailedServiceEx, decodedIds[0],nPageNumber, e.Message);
                ImGearWebServicesTrace.Instance.Write(TraceLevel.Error, sMsg);
                WebOperationContext.Current.OutgoingResponse.StatusCode = HttpStatusCode.InternalServerError;
            }
            return ret;
        }

        /// <summary>
        /// UploadData
        /// Interface for external layer.
        /// HTTP PUT services a client's request to save a data stream onto the server side
        /// storage layer bridging to the ImageDataProvider layer and configured provider.
        /// Returns an id value string for subsequent service requests with the service engine.
        /// Request content is 'application/octet-stream'
        /// The configured upload type selects how the uploaded data is decoded.
        /// Methods
        /// 'base64' - apply base64 decoding to the uploaded data
        /// Actions:
        /// Returns - A string representing the stored upload data, the new document id
        /// Uses -  to recall a specific document.
        /// </summary>
        /// <param name="dataStream"></param>
        /// <returns>id string</returns>
        public System.IO.Stream UploadData(System.IO.Stream dataStream)
        {
            // An empty setting or the null-type marker selects base64, the binary-type marker
            // selects raw bytes, and anything else leaves None, which is answered with 400.
            string upload = WebServiceSettings.GetValue(WebPaths.Document_UploadHeader);
            NCF content = NCF.None;
            if (string.IsNullOrEmpty(upload) || upload == WebPaths.Document_UploadNullType) 
                content = NCF.isBase64;
            else if (upload == WebPaths.Document_UploadIgBinaryType)
                content = NCF.isBinary;
            if (content != NCF.None)
            {
                // The provider name may be empty, in which case the internal UploadData uses the
                // manager's default provider. The read mode is passed through to OpenDocument
                // unchanged.
                string providerName = WebServiceSettings.GetValue(WebPaths.Document_OptDefaultProviderName);
                string documentMode = WebServiceSettings.GetValue(WebPaths.Document_ProviderReadMode);

                // The helper returns either the new document name or an error text, and it has
                // already set the HTTP status. Both are sent back as UTF-8 text.
                return ImGearService.StringToStream(UploadData(providerName, content, documentMode, dataStream));
            }
            WebOperationContext.Current.OutgoingResponse.StatusCode = HttpStatusCode.BadRequest;
            return ImGearService.StringToStream(WebPaths.Document_UploadBadArgument);
        }
        #endregion HTTP GET

        #region HTTP PUT methods
        #endregion HTTP PUT

        #region 'All Art' HTTP Object operations
        /// <summary>
        /// GetDocumentPageAnnotations 
        /// GET, NEW, SET, and DELETE HTTP method Art respectively
        /// When client is web page use intercepter to collapse POST verb overload with GET, PUT, and DELETE.
        /// Implementation supports {encodedIdentifier}{page} singleton realization and
        /// collection annotation set.  The has access considerations to address.
        /// </summary>
        /// <param name="encodedDocumentIdentifier"></param>
        /// <param name="pageNumber"></param>
        /// <returns></returns>
        public AnnotationArtPage GetDocumentPageAnnotations(string encodedDocumentIdentifier, string pageNumber)
        {
            // ids starts as the default identifier so the exception messages have something to
            // print even if decoding never ran.
            List<AnnotationMark> collection=null;
            string[] ids = {WebPaths.Document_DefaultEncodedIdentifier,null};
            int iPageNumber=0;
            try
            {
                // An unparsable page number skips the read entirely and leaves collection null.
                // The method still returns a page object whose m is null, with JSON content type
                // and cache headers.
                if (int.TryParse(pageNumber, out iPageNumber))
                {
                    ids = UnencodeIdentifier(encodedDocumentIdentifier);
                    // Marks are read through the provider named in the identifier; with no
                    // provider part, the configured default provider name is used.
                    string topToken = !string.IsNullOrEmpty(ids[1]) ? ids[1] : WebServiceSettings.GetValue(WebPaths.Document_OptDefaultProviderName);
                    ArtConnection art = new ArtConnection(topToken);
                    collection = art.ReadMarks(ids[0],iPageNumber);
                }
            }
            catch (ImGearException imException)
            {
                string sMsg = string.Format(CultureInfo.InvariantCulture, "Service document {0} exception error={1} {2}", ids[0], (imException.ErrorCode).ToString(), imException.Message);
                ImGearWebServicesTrace.Instance.Write(TraceLevel.Error, sMsg);
                ImGearService.ImGearWebFault(imException);
                WebOperationContext.Current.OutgoingResponse.StatusCode = HttpStatusCode.InternalServerError;
                return null;
            }
            catch (Exception e)
            {
                string sMsg = string.Format(CultureInfo.InvariantCulture, ImGearWebServicesRes.IDMsgGetAnnotationsException, e.Message);
                ImGearWebServicesTrace.Instance.Write(TraceLevel.Error, sMsg);
                ImGearService.ImGearWebFault(e);
                WebOperationContext.Current.OutgoingResponse.StatusCode = HttpStatusCode.InternalServerError;
                return null;
            }
            // Reached only on success, because both catch blocks return null with 500 before these
            // headers are set.
            WebOperationContext.Current.OutgoingResponse.ContentType = WebPaths.ContentJsonApplication;
            ImGearService.ImGearWebResponseHandler();
            // The mark list is returned as the m member of a page object, which is the same shape
            // NewDocumentPageArtJson accepts.
            AnnotationArtPage object1 = new AnnotationArtPage();
            object1.m = collection;
            return object1;
        }

        /// <summary>
        /// NewDocumentPageArtJson
        /// HTTP method POST
        /// </summary>
        /// <param name="encodedDocumentIdentifier"></param>
        /// <param name="pageNumber"></param>
        /// <param name="art"></param>
        /// <returns></returns>
        public int NewDocumentPageArtJson(string encodedDocumentIdentifier, string pageNumber, AnnotationArtPage art)
        {
            // -4 means nothing was written. It survives an unparsable page number and any caught
            // exception, and the final check then sets 304 Not Modified. That check runs after the
            // catch blocks, so a failure that set 500 ends with 304 as the status.
            int iRetVal = -4;
            string[] ids = {WebPaths.Document_DefaultEncodedIdentifier,null};
            int iPageNumber;
            try
            {
                iPageNumber = 0;
                if (int.TryParse(pageNumber, out iPageNumber))
                {
                    ids = UnencodeIdentifier(encodedDocumentIdentifier);
                    string topToken = !string.IsNullOrEmpty(ids[1]) ? ids[1] : WebServiceSettings.GetValue(WebPaths.Document_OptDefaultProviderName);
                    ArtConnection art1Conn = new ArtConnection(topToken);
                    // The whole posted list art.m is written for the page. The cast result becomes
                    // the response body, and a negative result also leads to 304.
                    iRetVal = (int)art1Conn.WriteMarks(ids[0],iPageNumber,art.m);
                }
            }
            catch (ImGearException imException)
            {
                string sMsg = string.Format(CultureInfo.InvariantCulture, "New Annotation document {0} exception error={1} {2}", ids[0], (imException.ErrorCode).ToString(), imException.Message);
                ImGearWebServicesTrace.Instance.Write(TraceLevel.Error, sMsg);
                ImGearService.ImGearWebFault(imException);
                WebOperationContext.Current.OutgoingResponse.StatusCode = HttpStatusCode.InternalServerError;
            }
            catch (Exception e)
            {
                string sMsg = string.Format(CultureInfo.InvariantCulture, ImGearWebServicesRes.IDMsgAnnotatePostedFailedExMsg, e.Message);
                ImGearWebServicesTrace.Instance.Write(TraceLevel.Error, sMsg);
                ImGearService.ImGearWebFault(e);
                WebOperationContext.Current.OutgoingResponse.StatusCode = HttpStatusCode.InternalServerError;
            }
            if (iRetVal < 0) WebOperationContext.Current.OutgoingResponse.StatusCode = HttpStatusCode.NotModified;
            return iRetVal;
        }

        /// <summary>
        /// SetDocumentPageArtJson
        /// HTTP method POST
        /// </summary>
        /// <param name="encodedDocumentIdentifier"></param>
        /// <param name="pageNumber"></param>
        /// <param name="art"></param>
        /// <returns></returns>
        public int SetDocumentPageArtJson(string encodedDocumentIdentifier, string pageNumber, AnnotationArtEdits art)
        {
            // Same -4 default as NewDocumentPageArtJson. Here the catch blocks add only fault
            // headers, so failures end with 304.
            int iRetVal = -4;
            string[] ids = {WebPaths.Document_DefaultEncodedIdentifier,null};
            int iPageNumber;
            try
            {
                iPageNumber = 0;
                if (int.TryParse(pageNumber, out iPageNumber))
                {
                    ids = UnencodeIdentifier(encodedDocumentIdentifier);
                    string topToken = !string.IsNullOrEmpty(ids[1]) ? ids[1] : WebServiceSettings.GetValue(WebPaths.Document_OptDefaultProviderName);
                    ArtConnection art1Conn = new ArtConnection(topToken);
                    List<int> deletes = null;
                    // Deletion identities are parsed from art.d in order. The first empty or
                    // non-integer Mi is logged and stops the loop, and the identities parsed
                    // before it are kept. For Mi values "3", "x", "5", the list is [3].
                    if (art.d != null && art.d.Count > 0)
                    {
                        deletes = new List<int>();
                        foreach (var m in art.d)
                        {
                            if (!string.IsNullOrEmpty(m.Mi))
                            {
                                int identity;
                                if (!int.TryParse(m.Mi, out identity))
                                {
                                    string msg = string.Format(CultureInfo.InvariantCulture, ImGearWebServicesRes.IDMsgDeleteValueBadIdentity, m.Mi.ToString());
                                    ImGearWebServicesTrace.Instance.Write(TraceLevel.Error, msg); 
                                    break;
                                }
                                deletes.Add(identity);
                            }
                            else
                            {
                                string msg = string.Format(CultureInfo.InvariantCulture, ImGearWebServicesRes.IDMsgDeleteValueBadIdentity);
                                ImGearWebServicesTrace.Instance.Write(TraceLevel.Error, msg); 
                                break;
                            }
                        }
                    }
                    // art.a, art.m and the parsed identities go to a single WriteMarks call.
                    // deletes stays null when art.d is null or empty.
                    iRetVal = (int)art1Conn.WriteMarks(ids[0],iPageNumber, art.a, art.m, deletes);
                }
            }
            catch (ImGearException imException)
            {
                string sMsg = string.Format(CultureInfo.InvariantCulture, "Updated Annotation document {0} exception error={1} {2}", ids[0], (imException.ErrorCode).ToString(), imException.Message);
                ImGearWebServicesTrace.Instance.Write(TraceLevel.Error, sMsg);
                ImGearService.ImGearWebFault(imException);
            }
            catch (Exception e)
            {
                string sMsg = string.Format(CultureInfo.InvariantCulture, ImGearWebServicesRes.IDMsgAnnotatePostedExceptionMsg, e.Message);
                ImGearWebServicesTrace.Instance.Write(TraceLevel.Error, sMsg);
                ImGearService.ImGearWebFault(e);
            }
            if (iRetVal < 0) WebOperationContext.Current.OutgoingResponse.StatusCode = HttpStatusCode.NotModified;
            return iRetVal;
        }

        /// <summary>
        /// UpdateDocumentPageArtJson
        /// HTTP method POST
        /// </summary>
        /// <param name="encodedDocumentIdentifier"></param>
        /// <param name="pageNumber"></param>
        /// <param name="identity"></param>
        /// <param name="art"></param>
        /// <returns></returns>
        public int UpdateDocumentPageArtJson(string encodedDocumentIdentifier, string pageNumber, string identity, SingleAnnotationMark art)
        {
            // Starts at 0, so an unparsable page number or a caught exception returns 0 without
            // setting 304. Only a negative WriteMarks result sets 304.
            int iRetVal = 0;
            string[] ids = {WebPaths.Document_DefaultEncodedIdentifier,null};
            int iPageNumber;
            try
            {
                iPageNumber = 0;
                if (int.TryParse(pageNumber, out iPageNumber))
                {
                    ids = UnencodeIdentifier(encodedDocumentIdentifier);
                    string topToken = !string.IsNullOrEmpty(ids[1]) ? ids[1] : WebServiceSettings.GetValue(WebPaths.Document_OptDefaultProviderName);
                    ArtConnection art1Conn = new ArtConnection(topToken);
                    // The single posted mark is wrapped in a one-item list and passed as the
                    // second list, with null for the first and third lists.
                    List<AnnotationMark> modifies = new List<AnnotationMark>();
                    modifies.Add(art.m);
                    iRetVal = (int)art1Conn.WriteMarks(ids[0],iPageNumber, null,modifies,null);
                }
            }
            catch (ImGearException imException)
            {
                string sMsg = string.Format(CultureInfo.InvariantCulture, "Update Annotation document {0} exception error={1} {2}", ids[0], (imException.ErrorCode).ToString(), imException.Message);
                ImGearWebServicesTrace.Instance.Write(TraceLevel.Error, sMsg);
                ImGearService.ImGearWebFault(imException);
            }
            catch (Exception e)
            {
                string sMsg = string.Format(CultureInfo.InvariantCulture, ImGearWebServicesRes.IDMsgAnnotatePutExMsg, e.Message);
                ImGearWebServicesTrace.Instance.Write(TraceLevel.Error, sMsg);
                ImGearService.ImGearWebFault(e);
            }
            if (iRetVal < 0) WebOperationContext.Current.OutgoingResponse.StatusCode = HttpStatusCode.NotModified;
            return iRetVal;
        }

        /// <summary>
        /// DeleteDocumentPageArtJson
        /// HTTP method POST
        /// </summary>
        /// <param name="encodedDocumentIdentifier"></param>
        /// <param name="pageNumber"></param>
        /// <param name="identity"></param>
        /// <returns></returns>
        public int DeleteDocumentPageArtJson(string encodedDocumentIdentifier, string pageNumber, string identity)
        {
            // Same 0 default as UpdateDocumentPageArtJson. A non-integer identity returns -1
            // without calling WriteMarks, which leads to 304.
            int iRetVal = 0;
            int iIdentity = 0;
            string[] ids = {WebPaths.Document_DefaultEncodedIdentifier,null};
            int iPageNumber;
            try
            {
                iPageNumber = 0;
                if (int.TryParse(pageNumber, out iPageNumber))
                {
                    ids = UnencodeIdentifier(encodedDocumentIdentifier);
                    string topToken = !string.IsNullOrEmpty(ids[1]) ? ids[1] : WebServiceSettings.GetValue(WebPaths.Document_OptDefaultProviderName);
                    ArtConnection art1Conn = new ArtConnection(topToken);
                    // The one identity is passed as a single-element delete list, with null for
                    // the other two lists.
                    List<int> deletes = new List<int>(1);
                    if (int.TryParse(identity, out iIdentity))
                    {
                        deletes.Add(iIdentity);
                        iRetVal = (int)art1Conn.WriteMarks(ids[0],iPageNumber, null, null, deletes); 
                    }
                    else
                    {
                        iRetVal = -1;
                    }
                }
            }
            catch (ImGearException imException)
            {
                string sMsg = string.Format(CultureInfo.InvariantCulture, "Delete Annotation document {0} exception error={1} {2}", ids[0], (imException.ErrorCode).ToString(), imException.Message);
                ImGearWebServicesTrace.Instance.Write(TraceLevel.Error, sMsg);
                ImGearService.ImGearWebFault(imException);
            }
            catch (Exception e)
            {
                string sMsg = string.Format(CultureInfo.InvariantCulture, ImGearWebServicesRes.IDMsgAnnotateDeleteExMsg, e.Message);
                ImGearWebServicesTrace.Instance.Write(TraceLevel.Error, sMsg);
                ImGearService.ImGearWebFault(e);
            }
            if (iRetVal < 0) WebOperationContext.Current.OutgoingResponse.StatusCode = HttpStatusCode.NotModified;
            return iRetVal;
        }
        #endregion

        #region DocumentInformation service call.
        /// <summary>
        /// Document Information class brings beaver type document information.
        /// Retrieve image page information
        /// </summary>
        /// <param name="documentIdentity"></param>
        /// <param name="pageNumber"></param>
        /// <returns></returns>
        public DocumentInformation ImGearDocumentPageInformation(string documentIdentity, int pageNumber)
        {
            // Reads the attributes with isEncoded false. documentIdentity is therefore split on
            // the parse token as given, without base64 decoding, and no HTTP status is set when
            // the document is missing.
            DocumentInformation documentInformation = new DocumentInformation();
            List<string> attrs = ImGearService.ImageQueryProvider(documentIdentity, pageNumber,false);
            if (attrs!=null)
            {
                // More than eight entries are needed. A null or shorter list falls through to the
                // exception at the end.
                if (attrs.Count > 8)
                {
                    // long.TryParse writes straight into the fields and leaves 0 when parsing
                    // fails. The resolutions instead fall back to 72.0 through StringToDouble.
                    long.TryParse(attrs[0], out documentInformation.imageWidth);
                    long.TryParse(attrs[1], out documentInformation.imageHeight);
                    documentInformation.imageXResolution = ImGearService.StringToDouble(attrs[2], 72.0);
                    documentInformation.imageYResolution = ImGearService.StringToDouble(attrs[3], 72.0);
                    long.TryParse(attrs[4],out documentInformation.imageBitDepth);
                    long.TryParse(attrs[5], out documentInformation.fileImageCount);
                    documentInformation.igContentType = string.Copy(attrs[6]);
                    // isRaster is true only when the entry equals Argument_True exactly.
                    documentInformation.isRaster = attrs[7] == WebPaths.Argument_True;
                    bool b = long.TryParse(attrs[8], out documentInformation.pageCount);
                    return documentInformation;
                }
            }
            // Thrown for a null or short attribute list. Exceptions from reading the source also
            // reach the caller, because ImageQueryProvider reads an unencoded source outside its
            // try block.
            throw new System.Exception("Requested image page attribute information is invalid: doc id = " + documentIdentity + " page = " + pageNumber.ToString(System.Globalization.CultureInfo.InvariantCulture));
        }
        #endregion
        #region Core Services Query

        /// <summary>
        /// ServiceQuery
        /// Returns the service host address for the client as a text stream.
        /// </summary>
        /// <param name="serviceInformation"></param>
        /// <returns></returns>
        public System.IO.Stream ServiceQuery(string serviceInformation)
        {
            return QueryServiceHost(serviceInformation);
        }
        #endregion Core Services Query
        #endregion RESTful Service methods

        #region IgCommonPageAction
        /// <summary>
        /// Stores an uploaded body as a new document and returns its generated name, or an error
        /// text on failure. It sets the HTTP status and the text/plain content type itself, so
        /// callers only wrap the returned string in a stream.
        /// </summary>
        internal static string UploadData(string providerName, NCF base64Decode, string documentMode, System.IO.Stream dataStream)
        {
            //the stream is usually in base64 encoding. Convert data into bytes and decode in place.
            string ret=string.Empty;
            // isDecodeToValidate is true only while format detection runs. This lets the catch
            // block tell a bad image (400) apart from other failures (500).
            bool isIgImageCheck = false;
            bool isDecodeToValidate = false;
            Stream content=null;
            try
            {
                //convert the stream to bytes
                byte[] contentBytes = CopyStreamToByteArray(dataStream);
                WebOperationContext.Current.OutgoingResponse.ContentType = WebPaths.ContentTextPlain;
                // A null array means reading the request body threw; the client gets 400 with the
                // message text as body.
                if (contentBytes == null)
                {
                    string sMsg = ImGearWebServicesRes.IDMsgDownLoadBytesBadStreamFailed;
                    WebOperationContext.Current.OutgoingResponse.StatusCode = HttpStatusCode.BadRequest;
                    WebOperationContext.Current.OutgoingResponse.ContentLength = sMsg.Length;
                    ImGearWebServicesTrace.Instance.Write(TraceLevel.Error, ImGearWebServicesRes.IDMsgDownLoadBytesBadBase64DecodeFailed + sMsg);
                    return sMsg;
                }
                else if (contentBytes.Length != WebOperationContext.Current.IncomingRequest.ContentLength)
                {
                    // The byte count must equal the request's Content-Length exactly. Any mismatch
                    // is answered with 411 Length Required before decoding.
                    string sMsg = ImGearWebServicesRes.IdMsgDownLoadBytesBadBase64Length;
                    WebOperationContext.Current.OutgoingResponse.StatusCode = HttpStatusCode.LengthRequired;
                    WebOperationContext.Current.OutgoingResponse.ContentLength = sMsg.Length;
                    ImGearWebServicesTrace.Instance.Write(TraceLevel.Error, ImGearWebServicesRes.IDMsgDownLoadBytesBadBase64DecodeFailed + sMsg);
                    return sMsg;
                }
                //base64 uploads are decoded before storing
                if (base64Decode == NCF.isBase64)
                    content = new System.IO.MemoryStream(Base64EncodeDecode.Base64DecodeData(contentBytes));
                else
                    content = new System.IO.MemoryStream(contentBytes);
                // From here on only the content stream holds the bytes that will be stored.
                contentBytes = null;

                // Format checking is opt-in. It runs only when the setting, lowercased, equals
                // Argument_True.
                string validateStream = ConfigurationManager.AppSettings[WebPaths.Document_OptCheckImageFileValidity];
                if (!string.IsNullOrEmpty(validateStream))
                    isIgImageCheck = (validateStream.ToLower(CultureInfo.InvariantCulture) == WebPaths.Argument_True);
                if (isIgImageCheck != false)
                {
                    // Detection reads from the content stream, which is why content is rewound
                    // before Create below. An UNKNOWN format is answered with 400 and the
                    // image-failure text, and nothing is stored.
                    isDecodeToValidate = true;
                    DrarivanImage.ImageProcessing processing = DrarivanImage.ImageProcessing.Instance;
                    // we want detect to have returned an non-zero ff=documentformat
                    if (Formats.ImGearFileFormats.Detect(content).ID == Formats.ImGearFormats.UNKNOWN)
                    {
                        WebOperationContext.Current.OutgoingResponse.StatusCode = HttpStatusCode.BadRequest;
                        ret = WebPaths.Document_UploadImageFailure;
                        return ret;
                    }
                    isDecodeToValidate = false;
                }
                // A configured provider name is looked up in the manager's provider collection;
                // otherwise the manager's default provider stores the upload.
                ImageDataProvider provider = null;
                if (!string.IsNullOrEmpty(providerName))
                {
                    provider = ImageDataProviderManager.Providers[providerName];
                }
                else
                {
                    provider = ImageDataProviderManager.Provider;
                }
                ImageDataConnection connection = provider.OpenImageData();
                // The document name is a fresh GUID string with no prefix or extension. It is the
                // id returned to the client.
                ret = CreateDocumentDocumentName(null, null);
                // Create runs inside a required transaction scope and only Complete marks it for
                // commit. If Create throws, the scope is disposed without Complete, so the ambient
                // transaction is not committed, and the catch below reports 500.
                using (ImageDocumentDataConnection doc = connection.OpenDocument(ret, documentMode))
                using (TransactionScope scope = new TransactionScope(TransactionScopeOption.Required))
                {
                    // Rewinding is needed because format detection may have left the position past
                    // the start of the data.
                    content.Seek(0, SeekOrigin.Begin);
                    doc.Create(content);
                    scope.Complete();
                    WebOperationContext.Current.OutgoingResponse.StatusCode = HttpStatusCode.OK;
                    ImGearWebServicesTrace.Instance.Write(TraceLevel.Info, ImGearWebServicesRes.IDMsgCheckUploadCreated + ret);
                }
            }
            catch (Exception e)
            {
                string sMsg = string.Format(System.Globalization.CultureInfo.InvariantCulture, "Upload Data Failed: {0}", e.Message);
                ImGearWebServicesTrace.Instance.Write(TraceLevel.Error, sMsg);
                // An exception before or after detection gives 500 with Document_UploadFailure;
                // one thrown during detection gives 400 with Document_UploadImageFailure.
                if (! isDecodeToValidate)
                {
                    WebOperationContext.Current.OutgoingResponse.StatusCode = HttpStatusCode.InternalServerError;
                    ret = WebPaths.Document_UploadFailure;
                }
                else 
                {
                    WebOperationContext.Current.OutgoingResponse.StatusCode = HttpStatusCode.BadRequest;
                    ret = WebPaths.Document_UploadImageFailure;
                }
            }
            return ret;
        }
        /// <summary>
        /// Query-option entry point for the IgDocument routes. It reads mode and action from the
        /// collection, fills an ImageComponentData with the action's settings, fetches the source
        /// image, runs a processing component and returns the output stream rewound to 0. It
        /// returns null when the request is refused or no source exists, and in both cases the
        /// status has already been set.
        /// </summary>
        internal static System.IO.Stream IgCommonPageAction(string encodedDocumentIdentifier,int pageNumber,
                                          NameValueCollection queryOptions)
        {
            // Defaults apply when the action matches no case. A quality that fails to parse
            // becomes 0, not 85, because TryParse writes 0.
            int imageQuality = 85;
            double imageScale = 1.0;
            ImageComponentData helper = new ImageComponentData();
            ComponentReference component = null;

            System.IO.Stream retStream = null;

            string mode = string.Empty;
            try
            {
                // A missing mode makes ToLower throw on null, and the catch turns that into the
                // copy mode.
                mode = queryOptions[WebPaths.Argument_Mode].ToLower();
            }
            catch
            {
                mode = WebPaths.ModeCopyValue;
            }

            // Action names are compared case-sensitively with the ImageAction member names. An
            // unknown action leaves the helper's action unset and keeps the defaults above.
            if (queryOptions[WebPaths.Argument_Action] != null)
            {
                switch (queryOptions[WebPaths.Argument_Action])
                {
                    case nameof(ImageAction.Full):
                        int.TryParse(queryOptions[WebPaths.Argument_Quality], out imageQuality);
                        imageScale = StringToDouble(queryOptions[WebPaths.Argument_Scale], 1.0);
                        // Scale 1.0 or 0.0 serves the page at full size. Any other scale becomes a
                        // Scale request, which canned mode refuses with 403.
                        if (imageScale == 1.0 || imageScale == 0.0)
                        {
                            helper.Action = ImageAction.Full;
                        }
                        else
                        {
                            if (mode == WebPaths.ModeCannedValue)
                            {
                                string sMsg = string.Format(CultureInfo.InvariantCulture, ImGearWebServicesRes.IDMsgCannedReqScaleDenied);
                                ImGearWebServicesTrace.Instance.Write(TraceLevel.Error, sMsg);
                                WebOperationContext.Current.OutgoingResponse.StatusCode = HttpStatusCode.Forbidden;
                                return null;
                            }
                            helper.Action = ImageAction.Scale;
                            break;
                        }
                        break;
                    case nameof(ImageAction.Thumbnail):
                        // Thumbnails are refused with 403 in canned mode before any value is
                        // parsed.
                        if (mode == WebPaths.ModeCannedValue)
                        {
                            string sMsg = string.Format(CultureInfo.InvariantCulture, ImGearWebServicesRes.IDMsgCannedReqScaleDeniedThumbnail);
                            ImGearWebServicesTrace.Instance.Write(TraceLevel.Error, sMsg);
                            WebOperationContext.Current.OutgoingResponse.StatusCode = HttpStatusCode.Forbidden;
                            return null;
                        }
                        int.TryParse(queryOptions[WebPaths.Argument_Quality], out imageQuality);
                        imageScale = StringToDouble(queryOptions[WebPaths.Argument_Scale], 1.0);
                        // An unparsable width or height becomes 0 in the thumbnail Size.
                        bool tv = int.TryParse(queryOptions[WebPaths.Argument_Width], out int iWidth);
                        int.TryParse(queryOptions[WebPaths.Argument_Height], out int iHeight);
                        helper.Action = ImageAction.Thumbnail;
                        helper.ImageThumbnail = new Size(iWidth, iHeight);
                        break;
                    case nameof(ImageAction.ScaleCrop):
                        if (mode == WebPaths.ModeCannedValue)
                        {
                            string sMsg = string.Format(CultureInfo.InvariantCulture, ImGearWebServicesRes.IDMsgCannedReqScaleDeniedCrop);
                            ImGearWebServicesTrace.Instance.Write(TraceLevel.Error, sMsg);
                            WebOperationContext.Current.OutgoingResponse.StatusCode = HttpStatusCode.Forbidden;
                            return null;
                        }
                        int.TryParse(queryOptions[WebPaths.Argument_Quality], out imageQuality);
                        imageScale = StringToDouble(queryOptions[WebPaths.Argument_Scale], 1.0);
                        // Missing or unparsable crop values become 0 through StringToFloat, and
                        // the box is stored in x, y, width, height order.
                        float x = ImGearService.StringToFloat(queryOptions[WebPaths.Argument_X]);
                        float y = ImGearService.StringToFloat(queryOptions[WebPaths.Argument_Y]);
                        float width = ImGearService.StringToFloat(queryOptions[WebPaths.Argument_Width]);
                        float height = ImGearService.StringToFloat(queryOptions[WebPaths.Argument_Height]);
                        helper.Action = ImageAction.ScaleCrop;
                        helper.ImageCropBox = new RectangleF(x, y, width, height);
                        break;
                } //end switch
            } //end action!=null
            // These settings are shared by every action, and the whole query collection is also
            // handed to the processing data.
            helper.PageIndex = pageNumber;
            helper.ImageQuality = imageQuality;
            helper.ImageScale = imageScale;
            helper.QueryOptions = queryOptions;

            // RetrieveImageStream has already set 400, 404 or 410 when it returns null, so
            // returning null here keeps that status.
            helper.ImageSourceStream = RetrieveImageStream(encodedDocumentIdentifier);
            // no source image stream exists NOT FOUND
            if (helper.ImageSourceStream == null)
            {
                return retStream;
            }
            // A fresh memory stream receives the processed output, and that stream becomes the
            // response body.
            helper.ImageDestinationStream = new System.IO.MemoryStream();

            //unified processing
            try
            {
                // A component is allocated per request for the configured control type. A null
                // component raises an HttpException, which the catch below turns into a 500
                // response.
                component = GetIPHandle(GetAllocateComponent());
                if (component == null)
                {
                    string msg = String.Format(CultureInfo.InvariantCulture,ImGearWebServicesRes.ExFaultReason0, GetAllocateComponent().ToString());
                    ImGearWebServicesTrace.Instance.Write(TraceLevel.Error, msg);
                    throw new System.Web.HttpException(500, msg);
                }
                // The component's thread identity is copied into this request's helper before the
                // helper replaces the component's processing data, so the component keeps its
                // identity.
                helper.ThreadIdentity = component._processingData.ThreadIdentity;
                component._processingData = helper;
                // The boolean result is not checked. The output is taken from the destination
                // stream and rewound, because the response body is written from the stream's
                // current position.
                bool retVal = component.DoImageProcessing();
                retStream = component._processingData.ImageDestinationStream;
                retStream.Seek(0, SeekOrigin.Begin);
                //Note: Content Types are always 'image/<type>'
                WebOperationContext.Current.OutgoingResponse.ContentType = component._processingData.HttpContentType;
                bool compressResponse;
                // Compression needs all four conditions: the setting parses as true, the mode is
                // canned, the output type equals the compressible type, and Accept-Encoding
                // mentions gzip in any letter case.
                if (bool.TryParse(ConfigurationManager.AppSettings[WebPaths.Document_OptCompressResponse], out compressResponse))
                {
                    if (compressResponse && mode == WebPaths.ModeCannedValue &&
                        component._processingData.HttpContentType == WebPaths.ContentCompressibleType)
                    {
                        string acceptEncoding = WebOperationContext.Current.IncomingRequest.Headers[WebPaths.Header_AcceptEncoding];
                        if (!string.IsNullOrEmpty(acceptEncoding) && acceptEncoding.ToLower().Contains(WebPaths.Encoding_GZip))
                        {
                            // The GZip stream leaves compressed open when it is disposed, so its
                            // flushed bytes can still be read after the inner using block. The
                            // compressed bytes then overwrite the start of retStream, and
                            // SetLength cuts off the rest. The same stream object is returned, now
                            // holding only the gzip data.
                            using (MemoryStream compressed = new MemoryStream())
                            {
                                using (GZipStream zip = new GZipStream(compressed, CompressionMode.Compress, true))
                                {
                                    retStream.Position = retStream.Length;
                                    retStream.WriteByte((byte)32);
                                    retStream.WriteByte((byte)32);
                                    retStream.Position = 0;
                                    retStream.CopyTo(zip);
                                }
                                compressed.Position = 0;
                                retStream.Position = 0;
                                compressed.CopyTo(retStream);
                                retStream.Position = 0;
                                retStream.SetLength(compressed.Length);
                            }
                            // Content-Encoding tells the client to decompress the body, and Vary
                            // on Accept-Encoding keeps HTTP caches from giving the gzip body to
                            // clients that did not ask for it.
                            WebOperationContext.Current.OutgoingResponse.Headers.Add(WebPaths.Header_ContentEncoding, WebPaths.Encoding_GZip);
                            WebOperationContext.Current.OutgoingResponse.Headers.Add(WebPaths.Header_Vary, WebPaths.Header_AcceptEncoding);
                        }
                    }
                }
                // Cache headers use 300 unless the response cache setting gives another age.
                ImGearWebResponseHandler(300);
            }
            catch (Exception e)
            {
                // Any processing failure, including a null component, gives 500. retStream may
                // already be set and is still returned.
                string sMsg = string.Format(CultureInfo.InvariantCulture, ImGearWebServicesRes.ExFaultReason1, e.Message);
                ImGearWebServicesTrace.Instance.Write(TraceLevel.Error, sMsg);
                WebOperationContext.Current.OutgoingResponse.StatusCode = HttpStatusCode.InternalServerError;
            }
            finally
            {
                // The component is released after every run, even a failed one. A failed release
                // changes the status to 500 although the stream is still returned.
                if (component != null)
                {
                    if (component.ReleaseComponent() != ErrorCode.Success)
                        WebOperationContext.Current.OutgoingResponse.StatusCode = HttpStatusCode.InternalServerError;
                }
            }
            return retStream;
        }

        /// <summary>
        /// Full-size overload used by GetDocumentFullPage. It has no mode check, no scale and no
        /// compression, and otherwise follows the same fetch, process and release sequence as the
        /// query-option overload.
        /// </summary>
        internal static System.IO.Stream IgCommonPageAction(string encodedDocumentIdentifier,int pageNumber,int quality)
        {
            ImageComponentData helper = new ImageComponentData();
            ComponentReference component = null;

            System.IO.Stream retStream = null;

            helper.Action = ImageAction.Full;
            helper.PageIndex = pageNumber;
            helper.ImageQuality = quality;

            helper.ImageSourceStream = RetrieveImageStream(encodedDocumentIdentifier);
            // no source image stream exists NOT FOUND
            if (helper.ImageSourceStream == null)
            {
                return retStream;
            }
            helper.ImageDestinationStream = new System.IO.MemoryStream();

            //unified processing
            try
            {
                component = GetIPHandle(GetAllocateComponent());
                if (component == null)
                {
                    string msg = String.Format(CultureInfo.InvariantCulture,ImGearWebServicesRes.ExFaultReason0, GetAllocateComponent().ToString());
                    ImGearWebServicesTrace.Instance.Write(TraceLevel.Error, msg);
                    throw new System.Web.HttpException(500, msg);
                }
                // As in the query-option overload, the thread identity is carried over before the
                // helper replaces the component's processing data.
                helper.ThreadIdentity = component._processingData.ThreadIdentity;
                component._processingData = helper;
                bool retVal = component.DoImageProcessing();
                retStream = component._processingData.ImageDestinationStream;
                long pos = retStream.Seek(0, SeekOrigin.Begin);
                //Note: Content Types are always 'image/<type>'
                WebOperationContext.Current.OutgoingResponse.ContentType = component._processingData.HttpContentType;
                ImGearWebResponseHandler(300);
            }
            catch (Exception e)
            {
                string sMsg = string.Format(CultureInfo.InvariantCulture, ImGearWebServicesRes.ExFaultReason1, e.Message);
                ImGearWebServicesTrace.Instance.Write(TraceLevel.Error, sMsg);
                WebOperationContext.Current.OutgoingResponse.StatusCode = HttpStatusCode.InternalServerError;
            }
            finally
            {
                if (component != null)
                {
                    if (component.ReleaseComponent() != ErrorCode.Success)
                        WebOperationContext.Current.OutgoingResponse.StatusCode = HttpStatusCode.InternalServerError;
                }
            }
            return retStream;
        }

        /// <summary>
        /// Scale overload used by GetDocumentScalePage. The source is fetched before the mode
        /// check, so a missing document gives 404 even when canned mode would refuse the scale.
        /// </summary>
        internal static System.IO.Stream IgCommonPageAction(string encodedDocumentIdentifier,int pageNumber,
             int quality, double scale)
        {
            System.IO.Stream retStream = null;
            ImageComponentData helper = new ImageComponentData();
            ComponentReference component = null;

            helper.Action = ImageAction.Scale;
            helper.PageIndex = pageNumber;
            helper.ImageQuality = quality;
            helper.ImageScale = scale;

            helper.ImageSourceStream = RetrieveImageStream(encodedDocumentIdentifier);
            // no source image stream exists NOT FOUND
            if (helper.ImageSourceStream == null)
            {
                return retStream;
            }

            // only does full scale and not scale + the canned request denies canned scale requests
            try
            {
                // The mode comes from service settings here, not from the query. In canned mode
                // only the factors 1.0 and 0.0 pass, so 0.25 is answered with 403. If reading the
                // mode throws, the check is skipped and processing continues.
                string mode = WebServiceSettings.GetValue(WebPaths.Argument_Mode).ToLower();
                if (mode == WebPaths.ModeCannedValue)
                {
                    //scale forbidden
                    if (scale != 1.0 && scale != 0.0)
                    {
                        string sMsg = string.Format(CultureInfo.InvariantCulture, ImGearWebServicesRes.IDMsgCannedReqScaleDenied);
                        ImGearWebServicesTrace.Instance.Write(TraceLevel.Error, sMsg);
                        WebOperationContext.Current.OutgoingResponse.StatusCode = HttpStatusCode.Forbidden;
                        return null;
                    }
                }
            }
            catch
            {}

            // The destination stream is created only after the request has passed the canned-mode
            // check.
            helper.ImageDestinationStream = new System.IO.MemoryStream();

            //unified processing
            try
            {
                component = GetIPHandle(GetAllocateComponent());
                if (component == null)
                {
                    string msg = String.Format(CultureInfo.InvariantCulture,ImGearWebServicesRes.ExFaultReason0, GetAllocateComponent().ToString());
                    ImGearWebServicesTrace.Instance.Write(TraceLevel.Error, msg);
                    throw new System.Web.HttpException(500, msg);
                }
                helper.ThreadIdentity = component._processingData.ThreadIdentity;
                component._processingData = helper;
                bool retVal = component.DoImageProcessing();
                retStream = component._processingData.ImageDestinationStream;
                long pos = retStream.Seek(0, SeekOrigin.Begin);
                //Note: Content Types are always 'image/<type>'
                WebOperationContext.Current.OutgoingResponse.ContentType = component._processingData.HttpContentType;
                ImGearWebResponseHandler(300);
            }
            catch (Exception e)
            {
                string sMsg = string.Format(CultureInfo.InvariantCulture, ImGearWebServicesRes.ExFaultReason1, e.Message);
                ImGearWebServicesTrace.Instance.Write(TraceLevel.Error, sMsg);
                WebOperationContext.Current.OutgoingResponse.StatusCode = HttpStatusCode.InternalServerError;
            }
            finally
            {
                if (component != null)
                {
                    if (component.ReleaseComponent() != ErrorCode.Success)
                        WebOperationContext.Current.OutgoingResponse.StatusCode = HttpStatusCode.InternalServerError;
                }
            }
            return retStream;
        }

        /// <summary>
        /// IgCommonService
        /// This is a hard coded expectation that width and height drive the sizing of the thumbnail.
        /// </summary>
        /// <param name="encodedDocumentIdentifier"></param>
        /// <param name="pageNumber"></param>
        /// <param name="quality"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <returns></returns>
        internal static System.IO.Stream IgCommonPageAction(string encodedDocumentIdentifier,int pageNumber,
             int quality, int width, int height)
        {
            System.IO.Stream retStream = null;
            ImageComponentData helper = new ImageComponentData();
            ComponentReference component = null;

            // Thumbnail overload used by GetDocumentThumbnailPage. Width and height become the
            // target Size, and missing values arrive as 0.
            helper.Action = ImageAction.Thumbnail;
            helper.PageIndex = pageNumber;
            helper.ImageQuality = quality;
            helper.ImageThumbnail = new Size(width,height);
            //only do thumbnail action if config enables that option
            try
            {
                // Here the canned-mode refusal comes before the source fetch, so a canned request
                // gets 403 whether or not the document exists. If reading the mode throws, the
                // check is skipped.
                string mode = WebServiceSettings.GetValue(WebPaths.Argument_Mode).ToLower();
                if (mode == WebPaths.ModeCannedValue)
                {
                    string sMsg = string.Format(CultureInfo.InvariantCulture, ImGearWebServicesRes.IDMsgCannedReqScaleDeniedThumbnail);
                    ImGearWebServicesTrace.Instance.Write(TraceLevel.Error, sMsg);
                    WebOperationContext.Current.OutgoingResponse.StatusCode = HttpStatusCode.Forbidden;
                    return null;
                }
            }
            catch
            {}

            helper.ImageSourceStream = RetrieveImageStream(encodedDocumentIdentifier);
            // no source image stream exists NOT FOUND
            if (helper.ImageSourceStream == null)
            {
                return retStream;
            }
            helper.ImageDestinationStream = new System.IO.MemoryStream();

            //unified processing
            try
            {
                component = GetIPHandle(GetAllocateComponent());
                if (component == null)
                {
                    string msg = String.Format(CultureInfo.InvariantCulture,ImGearWebServicesRes.ExFaultReason0, GetAllocateComponent().ToString());
                    ImGearWebServicesTrace.Instance.Write(TraceLevel.Error, msg);
                    throw new System.Web.HttpException(500, msg);
                }
                helper.ThreadIdentity = component._processingData.ThreadIdentity;

                component._processingData = helper;
                // As in the other overloads, the processing result is not checked and the
                // destination stream is returned.
                component.DoImageProcessing();
                retStream = component._processingData.ImageDestinationStream;
                retStream.Seek(0, SeekOrigin.Begin);
                //Note: Content Types are always 'image/<type>'
                WebOperationContext.Current.OutgoingResponse.ContentType = component._processingData.HttpContentType;
                ImGearWebResponseHandler(300);
            }
            catch (Exception e)
            {
                string sMsg = string.Format(CultureInfo.InvariantCulture, ImGearWebServicesRes.ExFaultReason1, e.Message);
                ImGearWebServicesTrace.Instance.Write(TraceLevel.Error, sMsg);
                WebOperationContext.Current.OutgoingResponse.StatusCode = HttpStatusCode.InternalServerError;
            }
            finally
            {
                if (component != null && component.ReleaseComponent() != ErrorCode.Success)
                    WebOperationContext.Current.OutgoingResponse.StatusCode = HttpStatusCode.InternalServerError;
            }
            return retStream;
        }

        /// <summary>
        /// IgCommonService
        /// Crops by the percent rectangle x, y, width, height and scales the result.
        /// Denied for canned requests.
        /// </summary>
        /// <param name="encodedDocumentIdentifier"></param>
        /// <param name="pageNumber"></param>
        /// <param name="quality"></param>
        /// <param name="scale"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        internal static System.IO.Stream IgCommonPageAction(string encodedDocumentIdentifier,int pageNumber,
             int quality, double scale, float width, float height, float x, float y)
        {
            System.IO.Stream retStream = null;
            ImageComponentData helper = new ImageComponentData();
            ComponentReference component = null;

            // Crop overload used by GetDocumentScaleCropPage. The parameters arrive as width,
            // height, x, y, but the box is built as x, y, width, height.
            helper.Action = ImageAction.ScaleCrop;
            helper.PageIndex = pageNumber;
            helper.ImageQuality = quality;
            helper.ImageScale = scale;
            helper.ImageCropBox = new RectangleF(x, y, width, height);
            // The source is fetched before the canned check. RetrieveImageStream may therefore set
            // 404 or 410 first, and the 403 below then replaces that status.
            helper.ImageSourceStream = RetrieveImageStream(encodedDocumentIdentifier);
            //crop is forbidden for canned requests
            try
            {
                // In canned mode every crop request is refused, whatever its scale or box.
                string mode = WebServiceSettings.GetValue(WebPaths.Argument_Mode).ToLower();
                if (mode == WebPaths.ModeCannedValue)
                {
                    string sMsg = string.Format(CultureInfo.InvariantCulture, ImGearWebServicesRes.IDMsgCannedReqScaleDeniedCrop);
                    ImGearWebServicesTrace.Instance.Write(TraceLevel.Error, sMsg);
                    WebOperationContext.Current.OutgoingResponse.StatusCode = HttpStatusCode.Forbidden;
                    return null;
                }
            }
            catch
            {}

            // no source image stream exists NOT FOUND
            if (helper.ImageSourceStream == null)
            {
                return retStream;
            }
            helper.ImageDestinationStream = new System.IO.MemoryStream();

            //unified processing
            try
            {
                component = GetIPHandle(GetAllocateComponent());
                if (component == null)
                {
                    string msg = String.Format(CultureInfo.InvariantCulture,ImGearWebServicesRes.ExFaultReason0, GetAllocateComponent().ToString());
                    ImGearWebServicesTrace.Instance.Write(TraceLevel.Error, msg);
                    throw new System.Web.HttpException(500, msg);
                }
                helper.ThreadIdentity = component._processingData.ThreadIdentity;
                component._processingData = helper;
                bool retVal = component.DoImageProcessing();
                retStream = component._processingData.ImageDestinationStream;
                long pos = retStream.Seek(0, SeekOrigin.Begin);
                //Note: Content Types are always 'image/<type>'
                WebOperationContext.Current.OutgoingResponse.ContentType = component._processingData.HttpContentType;
                ImGearWebResponseHandler(300);
            }
            catch (Exception e)
            {
                string sMsg = string.Format(CultureInfo.InvariantCulture, ImGearWebServicesRes.ExFaultReason1, e.Message);
                ImGearWebServicesTrace.Instance.Write(TraceLevel.Error, sMsg);
                WebOperationContext.Current.OutgoingResponse.StatusCode = HttpStatusCode.InternalServerError;
            }
            finally
            {
                if (component != null && component.ReleaseComponent() != ErrorCode.Success)
                    WebOperationContext.Current.OutgoingResponse.StatusCode = HttpStatusCode.InternalServerError;
            }
            return retStream;
        }

        /// <summary>
        /// RetrieveImageStream
        /// Decodes the document identifier, resolves its data provider and reads the document data.
        /// Sets NOT FOUND when no data exists.
        /// </summary>
        /// <param name="encodedDocument"></param>
        /// <returns></returns>
        internal static System.IO.Stream RetrieveImageStream(string encodedDocument)
        {
            System.IO.Stream retStream = null;
            // An empty identifier is answered with 400 without touching any provider.
            if (string.IsNullOrEmpty(encodedDocument))
            {
                string sMsg = string.Format(CultureInfo.InvariantCulture, ImGearWebServicesRes.IDMsgRetrieveEncodedDocurlBad);
                ImGearWebServicesTrace.Instance.Write(TraceLevel.Error, sMsg);
                WebOperationContext.Current.OutgoingResponse.StatusCode = HttpStatusCode.BadRequest;
                return retStream;
            }
            // Decoding swallows its own errors, so a bad identifier reaches ReadImageStream with
            // null slots, and any failure there lands in the catches below.
            try
            {
                // unencode the argument
                retStream = ReadImageStream(UnencodeIdentifier(encodedDocument));
            }
            catch (ImGearException imException)
            {
                // An ImGearException adds fault headers and is answered with 410 Gone.
                string sMsg = string.Format(CultureInfo.InvariantCulture, "Retreive Data Failed: doc= {0} error={1} {2}", encodedDocument, (imException.ErrorCode).ToString(), imException.Message);
                ImGearWebServicesTrace.Instance.Write(TraceLevel.Error, sMsg);
                ImGearService.ImGearWebFault(imException);
                WebOperationContext.Current.OutgoingResponse.StatusCode = HttpStatusCode.Gone;
                return null;
            }
            catch (Exception e)
            {
                // Other exceptions are only logged. retStream stays null, and the check below
                // answers 404.
                string sMsg = string.Format(CultureInfo.InvariantCulture, ImGearWebServicesRes.IDMsgRetrieveImageDataFailed, encodedDocument, e.Message);
                ImGearWebServicesTrace.Instance.Write(TraceLevel.Error, sMsg);
            }
            // A zero-length stream counts as missing, the same as null.
            if (retStream == null || retStream.Length <= 0)
            {
                WebOperationContext.Current.OutgoingResponse.StatusCode = HttpStatusCode.NotFound;
                return null;
            }
            return retStream;
        }

        /// <summary>
        /// Reads a document's image data from the provider its decoded identifier names, or from the
        /// default provider when it names none.
        /// </summary>
        private static System.IO.Stream ReadImageStream(string[] decodedIds)
        {
            // The provider token comes from the identifier, or else from the default provider
            // setting.
            System.IO.Stream retStream;
            string topToken = !string.IsNullOrEmpty(decodedIds[1]) ? decodedIds[1] : WebServiceSettings.GetValue(WebPaths.Document_OptDefaultProviderName);

            // With no token at all, the manager's default provider fetches the document by name.
            // Otherwise the named provider opens the document in the configured read mode and
            // reads it. Lookup and read errors reach the caller.
            if (string.IsNullOrEmpty(topToken))
            {
                retStream = ImageDataProviderManager.Provider.GetImage(decodedIds[0]);
            }
            else
            {
                ImageDataProvider provider = ImageDataProviderManager.Providers[topToken];
                ImageDataConnection connection = provider.OpenImageData();
                ImageDocumentDataConnection doc = connection.OpenDocument(decodedIds[0],WebServiceSettings.GetValue(WebPaths.Document_ProviderReadMode));
                retStream = doc.Read();
            }
            return retStream;
        }

        /// <summary>
        /// ImGearWebFault
        /// Set the platform appropriate ImageGear Exception fault headers for 'ig-fault-code' and 'ig-fault-reason'
        /// and the web response HTTP status code
        /// </summary>
        /// <param name="imex"></param>
        internal static void ImGearWebFault(ImageGear.Core.ImGearException imex)
        {
            // The fault code is the exception's ErrorCode, and the reason is the message wrapped
            // between two copies of the ExFaultReason0 resource.
            WebOperationContext.Current.OutgoingResponse.Headers.Add(WebPaths.Document_FaultCodeHeader, imex.ErrorCode.ToString());
            WebOperationContext.Current.OutgoingResponse.Headers.Add(WebPaths.Document_FaultReasonHeader, ImGearWebServicesRes.ExFaultReason0 + imex.Message + ImGearWebServicesRes.ExFaultReason0);
        }
        /// <summary>
        /// General exceptions have no error code, so the ExtResourceMode resource is sent as the
        /// fault code.
        /// </summary>
        internal static void ImGearWebFault(System.Exception ex)
        {
            WebOperationContext.Current.OutgoingResponse.Headers.Add(WebPaths.Document_FaultCodeHeader, ImGearWebServicesRes.ExtResourceMode);
            WebOperationContext.Current.OutgoingResponse.Headers.Add(WebPaths.Document_FaultReasonHeader, ImGearWebServicesRes.ExFaultReason0 + ex.Message + ImGearWebServicesRes.ExFaultReason0);
        }

        /// <summary>
        /// ImGearWebResponseHandler
        /// Sets the HTTP response 'Age' and 'Cache-Control' based on the configuration value.
        /// Configuration value is expected to be one of the following.
        /// true: uses the passed cache value.
        /// <number>: max age seconds (a value that is not a number uses 300).
        /// Without configuration the passed cache value selects the cache control.
        /// </summary>
        /// <param name="cacheSpecValue"></param>
        internal static void ImGearWebResponseHandler(int cacheSpecValue=0)
        {
            string preSpecValue;
            // The Age header is always added. Cache-Control depends on the ResponseCacheAge
            // setting when it is present, and on cacheSpecValue when it is not.
            string cacheControlValue = WebServiceSettings.GetValue(WebPaths.Argument_ResponseCacheAge);
            WebOperationContext.Current.OutgoingResponse.Headers.Add(HttpResponseHeader.Age, ImGearWebServicesRes.ExtResourceMode);
            if (!string.IsNullOrEmpty(cacheControlValue))
            {
                int iResponseCacheAge = 0;
                // A setting equal to Argument_True keeps iResponseCacheAge at 0, so the caller's
                // value is used. A non-numeric setting gives 300, and a number is used directly.
                // Example: setting "600" gives spec + 600 + suffix; setting "true" with a call of
                // 300 gives spec + 300 + suffix.
                if (cacheControlValue != WebPaths.Argument_True)
                {
                    if (!int.TryParse(cacheControlValue, out iResponseCacheAge))
                        iResponseCacheAge = 300;
                }
                // A configured number of zero or less also falls back to the caller's value.
                if (iResponseCacheAge > 0)
                {
                    preSpecValue = ImGearWebServicesRes.ResponseCacheControlSpec + iResponseCacheAge.ToString() + WebPaths.MaxAgeValueSuffix;
                }
                else
                {
                    preSpecValue = ImGearWebServicesRes.ResponseCacheControlSpec + cacheSpecValue.ToString() + WebPaths.MaxAgeValueSuffix;
                }
                WebOperationContext.Current.OutgoingResponse.Headers.Add(HttpResponseHeader.CacheControl, preSpecValue);
            }
            else
            {
                // Without a setting, the caller's value decides. 0, the default used by the
                // annotation read, selects the non-stale resource. Any other value, such as the
                // 300 the image routes pass, selects the max-age resource.
                if (cacheSpecValue == 0)
                {
                    preSpecValue = ImGearWebServicesRes.ResponseCacheControlSpec + cacheSpecValue.ToString() + ImGearWebServicesRes.ResponseCacheControlNonStale;
                    WebOperationContext.Current.OutgoingResponse.Headers.Add(HttpResponseHeader.CacheControl, preSpecValue);
                }
                else
                {
                    preSpecValue = ImGearWebServicesRes.ResponseCacheControlSpec + cacheSpecValue.ToString() + ImGearWebServicesRes.ResponseCacheControlMaxAgeValue;
                    WebOperationContext.Current.OutgoingResponse.Headers.Add(HttpResponseHeader.CacheControl, preSpecValue);
                }
            }
        }
        #endregion

        #region GetIPHandle
        /// <summary>
        /// Creates the processing instance once under double-checked locking, then allocates a
        /// component on every call. The outer null check avoids taking the lock once initialization
        /// has succeeded.
        /// </summary>
        internal static ComponentReference GetIPHandle(ComponentControl controlType)
        {
            string configValue;
            ComponentReference componentRef;
            if (m_iprocess == null)
            {
                lock (m_syncRoot)
                {
                    try
                    {
                        if (m_iprocess == null)
                        {
                            m_imageIndex = 0;
                            m_iprocess = DrarivanImage.ImageProcessing.Instance;
                            // When the multi-core setting is present, it sets the processing
                            // multiplier, and values below 1 become 1. An unparsable value leaves
                            // count at 0, which is logged but not applied.
                            configValue = ConfigurationManager.AppSettings[WebPaths.AttributeMultiCores];
                            if (configValue != null && configValue.Length > 0)
                            {
                                int count;
                                if (int.TryParse(configValue, out count))
                                {
                                    if (count < 1) count = 1;
                                    DrarivanImage.ImageProcessing.DrarivanMaxCountMultiplier = count;
                                }
                                if (ImGearWebServicesTrace.Instance != null)
                                {
                                    string textValue = string.Format(CultureInfo.InvariantCulture, ImGearWebServicesRes.ImGearWebServicesTraceInstanceWriteLog, count);
                                    ImGearWebServicesTrace.Instance.Write(TraceLevel.Info, textValue);
                                }
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        // Initialization errors are logged and swallowed. If Instance itself
                        // threw, m_iprocess stays null and the next call tries again.
                        if (ImGearWebServicesTrace.Instance != null)
                        {
                            string textValue = string.Format(CultureInfo.InvariantCulture, "Image processing initialization failed: {0}", e.Message);
                            ImGearWebServicesTrace.Instance.Write(TraceLevel.Error, textValue);
                        }
                    }
                }
            }
            // Interlocked.Increment returns the new value, so subtracting 1 gives each call a
            // distinct prior index: 0 for the first call and 1 for the second, even under
            // concurrency. The result may be null, and callers check it.
            componentRef = DrarivanImage.ImageProcessing.AllocateComponents(controlType, Interlocked.Increment(ref m_imageIndex) - 1);

            // overload allocates resources for thread when they has not yet been allocated
            return componentRef;
        }

        /// <summary>
        /// Reads the control setting once. Text containing the ImagXpress marker selects that
        /// control, and anything else, including a missing setting, selects DrarivanImage. The
        /// choice is cached for later calls.
        /// </summary>
        internal static ComponentControl GetAllocateComponent()
        {
            if (m_controlType != ComponentControl.Unknown)
                return m_controlType;
            string str = ConfigurationManager.AppSettings[WebPaths.Component_Control];
            if (!string.IsNullOrEmpty(str) && str.Contains(WebPaths.Component_ImagXpress))
            {
                m_controlType = ComponentControl.ImagXpress;
            }
            else
            {
                m_controlType = ComponentControl.DrarivanImage;
            }
            return m_controlType;
        }
        #endregion

        #region Utility Methods
        #region GetImageStream utility methods
        /// <summary>
        /// Returns the text's UTF-8 bytes in a new memory stream at position 0. It is used for the
        /// text bodies this service returns.
        /// </summary>
        internal static System.IO.Stream StringToStream(string text)
        {
            byte[] bytes = System.Text.Encoding.UTF8.GetBytes(text);
            return new System.IO.MemoryStream(bytes);
        }

        /// <summary>
        /// Builds a name from a GUID in its default hyphenated 36-character form, optionally after
        /// a prefix and before a separator plus extension. UploadData passes neither, so its names
        /// are the bare GUID.
        /// </summary>
        internal static string CreateDocumentDocumentName(string prefix = null, string extension = null)
        {
            string name = null;
            if (string.IsNullOrEmpty(prefix))
            {
                Guid id = Guid.NewGuid();
                name = id.ToString();
            }
            else
            {
                name = prefix + Guid.NewGuid().ToString();
            }
            if (!string.IsNullOrEmpty(extension))
                name = name + WebPaths.Document_NameSeparator + extension;
            return name;
        }

        /// <summary>
        /// Reads the whole stream in 64000-byte chunks until Read returns 0, then returns the
        /// collected bytes. Any read error returns null, which UploadData answers with 400.
        /// </summary>
        internal static byte[] CopyStreamToByteArray(Stream data)
        {
            byte[] wbuf;
            byte[] rbuf = new byte[64000];
            MemoryStream buffer = null;
            try
            {
                int nRead;
                buffer = new MemoryStream();
                while ((nRead = data.Read(rbuf, 0, rbuf.Length)) > 0)
                {
                    buffer.Write(rbuf, 0, nRead);
                }
                buffer.Seek(0, System.IO.SeekOrigin.Begin);
                wbuf = buffer.ToArray();
                buffer.Close();
            }
            catch
            {
                buffer.Close();
                wbuf = null;
            }
            return wbuf;
        }
        #endregion

        #region private methods
        /// <summary>
        /// Returns the site root's physical path joined with varPath, with every ';' replaced by
        /// '.'; for example "img;png" gives root + "img.png". An empty varPath, or an error while
        /// joining, gives null.
        /// </summary>
        private static string GetBaseReferencingPath(string varPath)
        {
            string rootvdir = null;
            //return an absolute path resolved at IIS6 or IIS7 default Application hosted app.
            rootvdir = System.Web.Hosting.HostingEnvironment.MapPath(WebPaths.V1_URI_Anchor_App);
            Configuration webConfig = ConfigurationManager.OpenExeConfiguration(rootvdir);
            ConfigurationSectionCollection colSection = webConfig.Sections;

            // mapping varpath to the IIS hosting vdir
            rootvdir = System.Web.Hosting.HostingEnvironment.MapPath(WebPaths.PathSeparator);
            if (!string.IsNullOrEmpty(varPath))
            {
                try
                {
                    // replace any ';' in the path with '.'
                    if (varPath.Contains(';'))
                        varPath = rootvdir + varPath.Replace(';', '.');
                    else
                        varPath = rootvdir + varPath;
                    return varPath;
                }
                catch(Exception e)
                {
                    string sMsg = string.Format(CultureInfo.InvariantCulture, ImGearWebServicesRes.IDMsgUnreferencedBase, varPath,e.Message );
                    ImGearWebServicesTrace.Instance.Write(TraceLevel.Error, sMsg);
                }
            }
            return null;
        }

        #region template method
        /// <summary>
        /// Runs a QueryAttribute pass on one page and returns its text entries, with the output
        /// content type appended as the last entry. It returns null when the source is missing or
        /// processing fails before the list is built.
        /// </summary>
        private static List<string> ImageQueryProvider(string encodedDocumentIdentifier, int pageNumber,bool isEncoded = true)
        {
            Stream retStream = null;
            ImageComponentData helper = new ImageComponentData();
            ComponentReference component = null;
            string imgAttributes = null;
            List<string> attrsRet = null;

            // With isEncoded true, the source comes through RetrieveImageStream, which sets HTTP
            // statuses. With false, it is read directly, and exceptions reach the caller because
            // this happens before the try block.
            helper.Action = ImageAction.QueryAttribute;
            helper.PageIndex = pageNumber;
            // External caller client is querying document ids
            if (isEncoded)
                helper.ImageSourceStream = RetrieveImageStream(encodedDocumentIdentifier);
            else
                helper.ImageSourceStream = ReadImageStream(UnencodeIdentifier(encodedDocumentIdentifier, false));
            // no source image stream exists NOT FOUND
            if (helper.ImageSourceStream == null)
            {
                string msg = string.Format(CultureInfo.InvariantCulture,ImGearWebServicesRes.IDMsgImageProviderNullSrcStream, 
                    Base64EncodeDecode.Base64DecodeString(encodedDocumentIdentifier),pageNumber.ToString());
                ImGearWebServicesTrace.Instance.Write(TraceLevel.Error, msg);
                return attrsRet;
            }

            helper.ImageDestinationStream = new System.IO.MemoryStream();
            //unified processing
            try
            {
                component = GetIPHandle(GetAllocateComponent());
                if (component == null)
                {
                    string msg = String.Format(CultureInfo.InvariantCulture,ImGearWebServicesRes.ExFaultReason0, GetAllocateComponent().ToString());
                    ImGearWebServicesTrace.Instance.Write(TraceLevel.Error, msg);
                    throw new System.Web.HttpException(500, msg);
                }
                helper.ThreadIdentity = component._processingData.ThreadIdentity;
                component._processingData = helper;
                bool retVal = component.DoImageProcessing();
                retStream = component._processingData.ImageDestinationStream;
                // The whole output is read into a byte array and decoded as ASCII before W turns
                // it into the list.
                byte[] attrRet = new byte[retStream.Length];
                retStream.Seek(0, System.IO.SeekOrigin.Begin);
                retStream.Read(attrRet, 0, (int)retStream.Length);
                retStream.Close();
                imgAttributes = ASCIIEncoding.ASCII.GetString(attrRet);
                attrsRet = ImageComponentData.W(imgAttributes);
                int halfArray = attrsRet.Count /2;
                for( int i=0; i < halfArray; i++)
                {
                    attrsRet.RemoveAt(i);
                }
                // content type is appended as the last element
                attrsRet.Add(component._processingData.HttpContentType);
            }
            catch (Exception e)
            {
                // On failure the list built so far, possibly null, is returned, and callers treat
                // a short or null list as an error.
                string sMsg = string.Format(CultureInfo.InvariantCulture, ImGearWebServicesRes.ExtResourceMode,e.Message);
                ImGearWebServicesTrace.Instance.Write(TraceLevel.Error, sMsg);
            }
            finally
            {
                if (component != null)
                {
                    if (component.ReleaseComponent() != ErrorCode.Success)
                        WebOperationContext.Current.OutgoingResponse.StatusCode = HttpStatusCode.InternalServerError;
                }
            }
            return attrsRet;
        }
        #endregion
        #endregion

        /// <summary>
        /// Picks a host URI. A non-empty argument while the stub reports hosting gives the net
        /// host. Otherwise the parity of the shared allocation counter chooses: odd gives the new
        /// host and even gives the default host. After three allocations, 3 % 2 = 1 selects the new
        /// host.
        /// </summary>
        private static System.IO.Stream QueryServiceHost(string serviceInformation)
        {
            string uriNewHost = V1.URI.V1_Svc_New_Host;
            string uriNetWS = V1.URI.V1_Svc_Net_Host;
            string uriHost = V1.URI.V1_Svc_Host;
            if (!string.IsNullOrEmpty(serviceInformation) && WebServiceStub.IsHosted())
            {
                return StringToStream(uriNetWS);
            }
            if (m_imageIndex % 2 > 0)
            {
                return StringToStream(uriNewHost);
            }
            return StringToStream(uriHost);
        }
        #endregion
    }
}
