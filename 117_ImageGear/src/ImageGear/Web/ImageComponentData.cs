/*
 * Carries the settings for one image request on top of the data kept by its base class, such as
 * scale, crop box, quality, page, output format and a set of query options. The constructor fills
 * in defaults through Initialize, and the properties are plain read-write wrappers over private
 * fields. BuildTempFilename turns the current action and its parameters into a file path, so
 * requests that differ in action, quality, scale or crop get different names. ConvertStringToList
 * is a static helper that splits a delimited string into its non-empty tokens.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.IO;
using System.Drawing;

namespace ImageGear.Web
{
    public class ImageComponentData : PegasusComponentData
    {
        /// <summary>
        /// Read only when Action is ScaleCrop, where its left, top, width and height go into the
        /// temp file name.
        /// </summary>
        private RectangleF _imageCropBox;
        private Size _imageDimensions;
        /// <summary>
        /// Defaults to 1 and is added to the temp file name only for Scale and ScaleCrop.
        /// </summary>
        private double _imageScale;
        private int _imageBitDepth;
        private SizeF _imageRes;
        private string _imageFormat;
        private string _igContentType;
        private int _pageIndex;
        /// <summary>
        /// Defaults to 50 and is added to the temp file name for every action except
        /// QueryAttribute.
        /// </summary>
        private int _imageQuality;
        private bool _isVector;
        private Size _imageThumbnail;
        private ImageAction _action;
        private NameValueCollection _queryOptions;

        public ImageComponentData()
            : base()
        {
            Initialize();
        }

        #region Public Properties

        public bool IsVectorOutput
        {
            get { return _isVector; }
            set { _isVector = value; }
        }

        public Size ImageThumbnail
        {
            get { return _imageThumbnail; }
            set { _imageThumbnail = value; }
        }

        public int ImageQuality
        {
            get { return _imageQuality; }
            set { _imageQuality = value; }
        }

        public int PageIndex
        {
            get { return _pageIndex; }
            set { _pageIndex = value; }

        }

        public string IgContentType
        {
            get { return _igContentType; }
            set { _igContentType = value; }
        }

        public string ImageFormat
        {
            get { return _imageFormat; }
            set { _imageFormat = value; }
        }

        public SizeF ImageResolution
        {
            get { return _imageRes; }
            set { _imageRes = value; }
        }

        public int ImageBitDepth
        {
            get { return _imageBitDepth; }
            set { _imageBitDepth = value; }
        }

        public ImageAction Action
        {
            get { return _action; }
            set { _action = value; }
        }

        public RectangleF ImageCropBox
        {
            get { return _imageCropBox; }

            set { _imageCropBox = value; }

        }
        public Size ImageDimensions
        {
            get { return _imageDimensions; }

            set { _imageDimensions = value; }

        }


        public double ImageScale
        {
            get { return _imageScale; }

            set { _imageScale = value; }

        }

        public NameValueCollection QueryOptions
        {
            get { return _queryOptions; }
            set { _queryOptions = value; }
        }

        #endregion

        #region Helper Methods
        /// <summary>
        /// Splits on spaces, commas, parentheses, colons and braces and keeps only non-empty
        /// tokens, because neighbouring separators yield empty strings. For example "(a, b)" splits
        /// into "", "a", "", "b", "" and returns a list holding a and b. A null input throws at
        /// Split.
        /// </summary>
        internal static List<string> ConvertStringToList(string stringToConvert)
        {
            List<string> listStrings = null;
            char[] cArr = new char[] { ' ', ',', '(', ')', ':', '{', '}' };
            string[] vals = stringToConvert.Split(cArr);

            if (vals.Length < 1)
            {
                return null;
            }

            listStrings = new List<string>(1);

            string s;

            foreach (string val in vals)
            {
                if (!string.IsNullOrEmpty(val))
                {
                    if (val.Contains('{'))
                    {
                        if (val.Length > 1)
                        {
                            s = val.Replace(mtRDF.StringValue(30868), string.Empty);
                            listStrings.Add(s);
                        }
                    }
                    else if (val.Contains('}'))
                    {
                        if (val.Length > 1)
                        {
                            s = val.Replace(mtRDF.StringValue(30871), string.Empty);
                            listStrings.Add(s);
                        }
                    }
                    else
                    {
                        listStrings.Add(val);
                    }
                }
            }

            return listStrings;
        }

        internal string BuildTempFilename()
        {
            string name;
            // When a processed URL with a path exists, the name is built under the current
            // directory plus DirectoryTemp from that file's base name. The parts are joined by
            // plain concatenation, so DirectoryTemp must carry its own separators.
            if (this.ImageProcessedUrl != null && this.ImageProcessedUrl.AbsolutePath.Length > 0)
            {
                name = Directory.GetCurrentDirectory().ToString(CultureInfo.InvariantCulture) + this.DirectoryTemp
                    + Path.GetFileNameWithoutExtension(this.ImageProcessedUrl.AbsolutePath);
            }
            else
            {
                // Otherwise the name goes in the system temp folder after a fixed prefix. It uses
                // the request file's base name or, with no request path, a new GUID, which makes
                // the name different on each call.
                name = Path.GetTempPath() + mtRDF.StringValue(30874);

                if (this.ImageRequestUrl != null && this.ImageRequestUrl.AbsolutePath.Length > 0)
                {
                    name += Path.GetFileNameWithoutExtension(this.ImageRequestUrl.AbsolutePath);
                }
                else
                {
                    name += Guid.NewGuid().ToString();
                }
            }

            // Action is appended by its enum name, and numbers use the invariant culture so a
            // scale of 0.5 is written with a dot in any locale. For example, action Scale with
            // quality 50 and scale 0.5 gives base, separator, "Scale", "-50", separator, "0.5".
            name = name + mtRDF.StringValue(30881) + this.Action;

            if (this.Action != ImageAction.QueryAttribute)
            {
                name = name + '-' + this.ImageQuality.ToString(CultureInfo.InvariantCulture);
            }

            if (this.Action == ImageAction.Scale || Action == ImageAction.ScaleCrop)
            {
                name = name + mtRDF.StringValue(30881) + this.ImageScale.ToString(CultureInfo.InvariantCulture);
            }

            if (this.Action == ImageAction.ScaleCrop)
            {
                name = name + mtRDF.StringValue(30881) + this.ImageCropBox.Left.ToString(CultureInfo.InvariantCulture);
                name = name + mtRDF.StringValue(30881) + this.ImageCropBox.Top.ToString(CultureInfo.InvariantCulture);
                name = name + mtRDF.StringValue(30881) + this.ImageCropBox.Width.ToString(CultureInfo.InvariantCulture);
                name = name + mtRDF.StringValue(30881) + this.ImageCropBox.Height.ToString(CultureInfo.InvariantCulture);
            }

            // The extension comes only from the processed URL, so names built in the temp folder
            // branch have none.
            if (this.ImageProcessedUrl != null && this.ImageProcessedUrl.AbsolutePath != null)
            {
                if (this.ImageProcessedUrl.AbsolutePath.Length > 0)
                {
                    name = name + Path.GetExtension(this.ImageProcessedUrl.AbsolutePath);
                }
            }

            return name;
        }
        #endregion

        #region initialization
        /// <summary>
        /// Sets the defaults that BuildTempFilename reads: scale 1, quality 50, no vector output
        /// and an empty options collection. Format and content type both start from the same string
        /// entry.
        /// </summary>
        void Initialize()
        {
            _imageScale = 1;
            _imageQuality = 50;
            _imageFormat = mtRDF.StringValue(30884);
            _igContentType = mtRDF.StringValue(30884);
            _isVector = false;
            _queryOptions = new NameValueCollection();
        }
        #endregion
    }
}
