namespace ImageGear.Web
{
	using System;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.Drawing;
    using System.Linq;

    /// <summary>
    ///   Class which encapsulates the server side component 
    ///   parameter data.  
    /// </summary>
    /// 
    public class ImageComponentData : PegasusComponentData 
    {
        /// 
        /// <summary>
        ///   Default constructor which initializes default property values 
        ///   and allocates member variables.
        /// </summary>
        /// 
        public ImageComponentData()
        {
            // Sets scale 1.0, quality 50, JPG source and content type, raster output and an empty
            // option collection, so a new instance never has a null QueryOptions.
            Default();
        }

        /// 
        /// <summary>
        ///   Returns the client's action request command value as an 
        ///   ImageAction enumeration value.
        /// </summary>
        /// 
        /// <remarks>
        ///   The client (browser) sets the acction request value to one of 
        ///   ImageAction's constants.
        /// </remarks>
        /// 
        /// <value>
        ///   An ImageAction enumeration constant specifying the requested 
        ///   action.  Default is ImageAction.DoNothing.
        /// </value>
        /// 
        /// <seealso cref="ImageAction"/>
        /// 
        public ImageAction Action
        {
            get { return m_ImageAction; }
            set { m_ImageAction = value; }
        }


        /// 
        /// <summary>
        /// Gets/Sets crop rectangle specified by the client.  The values 
        /// will be specified in pixel values.
        /// </summary>
        /// 
        public RectangleF ImageCropBox
        {
            get { return m_RectFImageCropBox; }
            set { m_RectFImageCropBox = value; }
        }

        /// 
        /// <summary>
        /// Gets the actual pixel resolution of the in-memory images.
        /// </summary>
        /// 
        public Size ImageDimensions
        {
            get { return m_SizeImageDimensions; }
            set { m_SizeImageDimensions = value; }
        }

        /// 
        /// <summary>
        /// Gets/Sets the scaling factor requested by the server.
        /// </summary>
        /// 
        /// <value>
        /// A double value representing the scaling factor.  Value is &lt; 1 if 
        /// scaling down and &gt; 1 if scaling up beyond the image's actual 
        /// pixel dimensions; a value of 1.0 results in the actual pixel dimensions to
        /// be used.  
        /// </value>
        /// 
        public double ImageScale
        {
            get { return m_dImageScale; }
            set { m_dImageScale = value; }
        }

        /// 
        /// <summary>
        ///   Collection of aggregated attribute query values from the 
        ///   IG control to be processed by the processing application.
        /// </summary>
        /// 
        public NameValueCollection QueryOptions
        {
            get { return m_nvcQueryOpts; }
            set { m_nvcQueryOpts = value; }
        }

        /// <summary>
        /// Splits an attribute query on spaces, commas, parentheses, colons and braces and returns
        /// the non-empty pieces in order. Example: "{width, height}" gives ["width", "height"].
        /// Throws on a null string.
        /// </summary>
        internal static List<string> W(string s)
        {
            List<string> ServerCheckValues;
            string[] strSplitValues;

            char[] delimiters = new char[] { 
				' ', 
				',', 
				'(', 
				')',
				':',
				'{',
				'}'
			}; 
            
			// Split always returns at least one element, so the length test below never returns
			// null and an empty input yields an empty list.
			strSplitValues = s.Split(delimiters);
            if (strSplitValues.Length < 1)
                return null;

            ServerCheckValues = new List<string>(1);
                
			string sTemp;
            foreach (string c in strSplitValues)
            {
                if(!string.IsNullOrEmpty(c))
                {                    
                    // Braces are split delimiters, so a piece never holds one here; these branches
                    // are kept for input where a brace could still stay attached.
                    if (c.Contains('{'))
                    {
                        if (c.Length > 1)
                        {
                            sTemp = c.Replace("{", string.Empty);
                            ServerCheckValues.Add(sTemp);
                        }
                    }
                    else if (c.Contains('}'))
                    {
                        if (c.Length > 1)
                        {
                            sTemp = c.Replace("}", string.Empty);
                            ServerCheckValues.Add(sTemp);                            
                        }
                    }
                    else
                    {
                        ServerCheckValues.Add(c);
                    }
                }
            }
            return ServerCheckValues;
        }

        /// <summary>
        /// Builds the cache file path for the processed result, so identical requests map to the
        /// same file and differing parameters to different files.
        /// </summary>
        internal string X()
        {
            string s;

            if (ImageProcessedUrl != null)
            {
                if (ImageProcessedUrl.AbsolutePath.Length != 0)
                {
                    // Uses the process's working directory, not the temp directory; DirectoryTemp
                    // is appended without a separator, so it must carry its own.
                    s = System.IO.Directory.GetCurrentDirectory()
                        .ToString(System.Globalization.CultureInfo.InvariantCulture)
                        + DirectoryTemp
                        + System.IO.Path.GetFileNameWithoutExtension(
                            ImageProcessedUrl.AbsolutePath);
                }
                else
                {
                    // No processed path: names the file after the requested image, or a fresh GUID
                    // when there is no usable request path, and a GUID name is never reused by a
                    // later request.
                    s = System.IO.Path.GetTempPath() + @"CachedData";
                    if (ImageRequestUrl != null)
                    {
                        if (ImageRequestUrl.AbsolutePath.Length != 0)
                        {
                            s += System.IO.Path.GetFileNameWithoutExtension(
                                ImageRequestUrl.AbsolutePath);
                        }
                        else
                        {
                            s += System.Guid.NewGuid().ToString();
                        }

                    }
                    else
                    {
                        s += System.Guid.NewGuid().ToString();
                    }
                }
            }
            else
            {
                s = System.IO.Path.GetTempPath() + @"CachedData";
                if (ImageRequestUrl != null)
                {
                    if (ImageRequestUrl.AbsolutePath.Length != 0)
                    {
                        s += System.IO.Path.GetFileNameWithoutExtension(
                            ImageRequestUrl.AbsolutePath);
                    }
                    else
                    {
                        s += System.Guid.NewGuid().ToString();
                    }
                }
                else
                {
                    s += System.Guid.NewGuid().ToString();
                }

            }

            // Each parameter that changes the output is appended. Example: Scale at quality 50 and
            // scale 0.5 gives "-Scale-50-0.5". Invariant culture keeps "0.5" from turning into
            // "0,5" on other server locales.
            s += @"-" + this.Action.ToString();
            // Attribute queries produce no image, so quality is left out of their names.
            if (this.Action != ImageAction.QueryAttribute)
                s += "-" + this.ImageQuality.ToString(System.Globalization.CultureInfo.InvariantCulture);
            if (this.PageIndex != 0)
                s += "-p" + this.PageIndex.ToString(System.Globalization.CultureInfo.InvariantCulture);
            if (this.Action == ImageAction.Scale ||
                        this.Action == ImageAction.ScaleCrop)
            {
                s += @"-" + this.ImageScale.ToString(
                    System.Globalization.CultureInfo.InvariantCulture);
            }
            // Crop values are appended in left, top, width, height order; changing this order
            // makes older cache files stop matching.
            if (this.Action == ImageAction.ScaleCrop)
            {
                s += @"-" + this.ImageCropBox.Left.ToString(
                    System.Globalization.CultureInfo.InvariantCulture);
                s += @"-" + this.ImageCropBox.Top.ToString(
                    System.Globalization.CultureInfo.InvariantCulture);
                s += @"-" + this.ImageCropBox.Width.ToString(
                    System.Globalization.CultureInfo.InvariantCulture);
                s += @"-" + this.ImageCropBox.Height.ToString(
                    System.Globalization.CultureInfo.InvariantCulture);
            }
            if (this.Action == ImageAction.Thumbnail)
            {
                s += @"-" + this.ImageThumbnail.Width.ToString(
                    System.Globalization.CultureInfo.InvariantCulture);
                s += @"-" + this.ImageThumbnail.Height.ToString(
                    System.Globalization.CultureInfo.InvariantCulture);
            }

            // Only the processed URL supplies an extension; names built from the request URL or a
            // GUID have none.
            if (ImageProcessedUrl != null &&
                ImageProcessedUrl.AbsolutePath != null)
            {
                if (ImageProcessedUrl.AbsolutePath.Length > 0)
                    s += System.IO.Path.GetExtension(
                        ImageProcessedUrl.AbsolutePath);
            }



            return s;
        }

        //
        // Private initialization and set/retreive interfaces
        //

        private void Default()
        {
            // The scale of 1.0 means the image keeps its actual pixel size.
            this.ImageScale = 1.0;
            this.ImageQuality = 50;
            this.ImageFormat = @"JPG";
            this.IgContentType = @"JPG";
            this.IsVectorOutput = false;

            this.QueryOptions = new NameValueCollection();
        }

        //
        //  Server-supplied information  (EXIT)
        //

        public bool IsVectorOutput
        {
            get { return m_bVectorOutput; }
            set { m_bVectorOutput = value; }
        }

        /// <summary>
        /// Gets the thumbnail resolution of the item passed in the request.
        /// </summary>
        public Size ImageThumbnail
        {
            get { return m_szThumb; }
            set { m_szThumb = value; }
        }

        public int ImageQuality
        {
            get { return m_nQuality; }
            set { m_nQuality = value; }
        }

        /// <summary>
        ///   Gets/Sets the page number within a multi-page image.
        /// </summary>
        public int PageIndex
        {
            get { return m_nPageIndex; }
            set { m_nPageIndex = value; }
        }

        //
        //  Server-supplied informatation (ENTRY)
        // 

        public string IgContentType
        {
            get { return m_sContentType; }
            set { m_sContentType = value; }
        }

        public string ImageFormat
        {
            get { return m_sSourceFormat; }
            set { m_sSourceFormat = value; }
        }

        public SizeF ImageResolution
        {
            get { return m_SFResolution; }
            set { m_SFResolution = value; }
        }

        public int ImageBitDepth
        {
            get { return m_nBitDepth; }
            set { m_nBitDepth = value; }
        }

        //
        // Private members
        //

        private RectangleF m_RectFImageCropBox;
        private Size m_SizeImageDimensions;
        private double m_dImageScale;
        private int m_nBitDepth;
        private SizeF m_SFResolution;
        private string m_sSourceFormat;
        private string m_sContentType;
        private int m_nPageIndex;
        private int m_nQuality;
        private bool m_bVectorOutput;
        Size m_szThumb;
        private ImageAction m_ImageAction;
        private System.Collections.Specialized.NameValueCollection m_nvcQueryOpts;
    }
}
