namespace ImageGear.Web.UI
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Drawing;
    using System.Globalization;
    using System.Text;
    using System.Resources;
    using System.Web;
    using System.Web.Script.Serialization;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;
    using ImageGear;
    using A;

    //ImageGear region **************ThumbnailView**************
    /// <summary>
    /// Provides the functionality to display a thumbnail of an image. It also syncrhorize the image displayed inside the asociated PageView control when selected.
    /// </summary>
    [
    ToolboxData("<{0}:ThumbnailView runat=server Width=\"140px\" Height=\"110px\" ></{0}:ThumbnailView>"),
    Designer("ImageGear.Web.UI.ViewerDesigner,ImageGear21.Web"),
    ToolboxBitmap(typeof(ThumbnailView), "ThumbnailView.ico"),
    ]
    public class ThumbnailView : ScriptControl, INamingContainer, IPostBackDataHandler
    {
        private const int LogLevelError = -4;

        private Dictionary<string, object> clientViewerState;
        private string myPostedValue = string.Empty;
        /// <summary>
        /// Default constructor
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public ThumbnailView()
        {
            this.ImageHandlerUrl = YBF.B(5677);
            ArtEnableMode = ArtEnableOption.ReadWrite;
    
            if (System.Web.HttpContext.Current == null)
            {
                return;
            }   
            if (Tracing.D() == null)
            {
                return;
            }
            if (!Tracing.D().K(System.Diagnostics.SourceLevels.Information))
            {
                return;
            }   
            string s = String.Format(System.Globalization.CultureInfo.InvariantCulture, YBF.B(6052), this.Context.Request.UserAgent);
            Tracing.D().I(s);
        }

        /// <summary>
        /// Specifies the document name of the image to be displayed in the asosciated PageView constrol.
        /// </summary>
        [
        Description("This property refers to the image file path or database field value."),
        Category("ThumbnailView Properties"),
        Browsable(true),
        ]
        public string DocumentIdentifier
        {
            get
            {
                return this.myDocumentIdentifier;
            }
            set
            {
                this.myDocumentIdentifier = value;
            }
        }
        private string myDocumentIdentifier;

        /// <summary>
        /// A read only encoded DocumentIdentifier value.
        /// </summary>
        [
        Description("A read only encoded DocumentIdentifier value."),
        Category("ThumbnailView Properties"),
        Browsable(true),
        ]
        public string EncodedDocumentIdentifier
        {
            get
            {
                if (!String.IsNullOrEmpty(DocumentIdentifier))
                    return EncodingUtility.EncodeUrlToken(DocumentIdentifier);
                return null;
            }
        }

        /// <summary>
        /// Specifies the 0 based offset page number of the multipage document whose thumbnail image to be displayed. A single page image has a PageNumber value of 0.
        /// </summary>
        [
        Description("The page number of a multipage document to be displayed. A single page document has a value zero(0)."),
        Category("ThumbnailView Properties"),
        DefaultValue(0),
        Browsable(true),
        ]
        public int PageNumber
        {
            get
            {
                return this.myPageNumber;
            }
            set
            {
                this.myPageNumber = value;
            }
        }
        private int myPageNumber;


        /// <summary>
        /// Gets or sets a value indicating whether this thumbnail is required to be displayed in the asosciated PageView window.
        /// </summary>
        [
        Description(" Gets or sets a value indicating whether this thumbnail is required to be displayed in the asosciated PageView window."),
        Category("ThumbnailView Properties"),
        DefaultValue(false),
        Browsable(true),
        ]
        public bool Selected
        {
            get
            {
                return this.mySelected;
            }
            set
            {
                this.mySelected = value;
            }
        }
        private bool mySelected;

        /// <summary>
        /// A fully qualified URL(absolute URL) to the Image Service (ImageGearService.svc). A relative URL is not recommended.
        /// </summary>
        [
        Description("A fully qualified URL(absolute URL) to the Image Service (ImageGearService.svc). A relative URL is not recommended."),
        Category("ThumbnailView Properties"),
        DefaultValue(""),
        Browsable(true),
        ]
        public string ImageHandlerUrl
        {
            get
            {
                return this.myImageHandlerUrl;
            }
            set
            {
                this.myImageHandlerUrl = value;
            }
        }
        private string myImageHandlerUrl;


        /// <summary>
        /// PageView control ID where the thumbnail image when selected will be displayed.
        /// </summary>
        [
        Description("PageView control ID where the thumbnail image when selected will be displayed."),
        Category("ThumbnailView Properties"),
        DefaultValue(""),
        Browsable(true),
        ]
        public string PageViewID
        {
            get
            {
                return this.myPageViewIDImageViewIDCombo;
            }
            set
            {
                this.myPageViewIDImageViewIDCombo = value;
            }
        }
        private string myPageViewIDImageViewIDCombo;

        /// <summary>
        ///  An enumeration value representing the mode for viewing, creating, editing and saving annotations.
        ///  </summary>
        [
        Description("An enumeration value representing options for displaying and/or saving annotations."),
        Category("ThumbnailView Properties"),
        DefaultValue(ArtEnableOption.ReadWrite),
        Browsable(true),
        ]
        public ArtEnableOption ArtEnableMode
        {
            get
            {
                return this.myArtEnableMode;
            }
            set
            {
                this.myArtEnableMode = value;
            }
        }
        private ArtEnableOption myArtEnableMode;



        /// <summary>
        /// A user defined Javascript event handler to receive a call to the PropertyChanged event.
        /// </summary>
        [Description("A user defined Javascript event handler to receive a call to the propertyChanged event.")]
        [Category("ThumbnailView Client Events")]
        public string OnPropertyChanged
        {
            get
            {
                return this.myClientPropertyChanged;
            }
            set
            {
                this.myClientPropertyChanged = value;
            }
        }
        private string myClientPropertyChanged;

        /// <summary>
        /// A user defined Javascript event handler to receive a call to the PageOpening event.
        /// </summary>
        [Description("A user defined Javascript event handler to receive a call to the Client pageOpening Event.")]
        [Category("ThumbnailView Client Events")]
        public string OnPageOpening
        {
            get
            {
                return this.myClientPageOpening;
            }
            set
            {
                this.myClientPageOpening = value;
            }
        }
        private string myClientPageOpening;

        /// <summary>
        /// A user defined Javascript event handler to receive a call to the PageOpened event.
        /// </summary>
        [Description("A user defined Javascript event handler to receive a call to the Client pageOpened Event.")]
        [Category("ThumbnailView Client Events")]
        public string OnPageOpened
        {
            get
            {
                return this.myClientPageOpened;
            }
            set
            {
                this.myClientPageOpened = value;
            }
        }
        private string myClientPageOpened;

        /// <summary>
        /// A user defined Javascript event handler to receive a call to the PageOpenFailed event.
        /// </summary>
        [Description("A user defined Javascript event handler to receive a call to the Client pageOpenFailed Event.")]
        [Category("ThumbnailView Client Events")]
        public string OnPageOpenFailed
        {
            get
            {
                return this.myClientPageOpenFailed;
            }
            set
            {
                this.myClientPageOpenFailed = value;
            }
        }
        private string myClientPageOpenFailed;
        /// <summary>
        /// A user defined Javascript event handler to receive a call to the ArtPageOpenFailed event.
        /// </summary>
        [Description("A user defined Javascript event handler to receive a call to the Client artPageOpenFailed Event.")]
        [Category("Client PageView Control Events")]
        public string OnArtPageOpenFailed
        {
            get
            {
                return this.myClientArtPageOpenFailed;
            }
            set
            {
                this.myClientArtPageOpenFailed = value;
            }
        }
        private string myClientArtPageOpenFailed;

        /// <summary>
        /// A user defined Javascript event handler to receive a call to the PageClosed event.
        /// </summary>
        [Description("A user defined Javascript event handler to receive a call to the Client pageClosed Event.")]
        [Category("ThumbnailView Client Events")]
        public string OnPageClosed
        {
            get
            {
                return this.myClientPageClosed;
            }
            set
            {
                this.myClientPageClosed = value;
            }
        }
        private string myClientPageClosed;

        /// <summary>
        /// A user defined Javascript event handler to receive a call to the MouseDown event.
        /// </summary>
        [Description("A user defined Javascript event handler to receive a call to the Client mouseDown Event.")]
        [Category("ThumbnailView Client Events")]
        public string OnMouseDown
        {
            get
            {
                return this.myClientMouseDown;
            }
            set
            {
                this.myClientMouseDown = value;
            }
        }
        private string myClientMouseDown;

        /// <summary>
        /// A user defined Javascript event handler to receive a call to the MouseUp event.
        /// </summary>
        [Description("A user defined Javascript event handler to receive a call to the Client mouseUp Event.")]
        [Category("ThumbnailView Client Events")]
        public string OnMouseUp
        {
            get
            {
                return this.myClientMouseUp;
            }
            set
            {
                this.myClientMouseUp = value;
            }
        }
        private string myClientMouseUp;

        /// <summary>
        /// A user defined Javascript event handler to receive a call to the MouseMove event.
        /// </summary>
        [Description("A user defined Javascript event handler to receive a call to the Client mouseMove Event.")]
        [Category("ThumbnailView Client Events")]
        public string OnMouseMove
        {
            get
            {
                return this.myClientMouseMove;
            }
            set
            {
                this.myClientMouseMove = value;
            }
        }
        private string myClientMouseMove;
        private bool myClientDebug;

        /// <summary>
        /// Gets or sets a value indicating whether client side error logging is enabled.
        /// </summary>
        [Description("Gets or sets a value indicating whether client side error logging is enabled.")]
        [Category("Clientside Error logging Properties")]
        [Browsable(true)]
        [DefaultValue(false)]
        public bool ClientDebug
        {
            get
            {
                return this.myClientDebug;
            }
            set
            {
                this.myClientDebug = value;
            }
        }
        private ClientDebugErrorLevel myClientDebugErrorLevel;

        /// <summary>
        /// An enumeration value representing the amount of information the Client PageView control will log.
        /// </summary>
        [Description("An enumeration value representing the amount of information the Client PageView control will log.")]
        [Category("Clientside Error logging Properties")]
        [Browsable(true)]
        [DefaultValue(ClientDebugErrorLevel.Production)]
        public ClientDebugErrorLevel ClientDebugErrorLevel
        {
            get
            {
                return this.myClientDebugErrorLevel;
            }
            set
            {
                if (value != ClientDebugErrorLevel.Production &&
                    value != ClientDebugErrorLevel.Development &&
                    value != ClientDebugErrorLevel.Detailed)
                {
                    throw new ArgumentOutOfRangeException(YBF.B(1279), YBF.B(2599));
                }
                this.myClientDebugErrorLevel = value;
            }
        }
        /// <summary>
        /// Provides access to the view state for the Web server control.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected Dictionary<string, object> ClientViewerState
        {
            get
            {
                if (this.clientViewerState == null)
                {
                    this.clientViewerState = new Dictionary<string, object>();
                }
                return this.clientViewerState;
            }
        }
        /// <summary>
        /// This member is not for public use.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected override HtmlTextWriterTag TagKey
        {
            get
            {
                return HtmlTextWriterTag.Div;
            }
        }
        /// <summary>
        /// This member is not for public use.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected string ClientViewerStateKey
        {
            get
            {
                return this.ClientID + YBF.B(2815);
            }
        }
        /// <summary>
        /// This member is not for public use.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public virtual void RaisePostDataChangedEvent()
        {
        }
        /// <summary>
        /// This member is not for public use.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public virtual bool LoadPostData(string postDataKey, NameValueCollection postCollection)
        {
            string c = Context.Request.Form[this.ClientID.ToString() + YBF.B(2815)];
            if (!String.IsNullOrEmpty(postCollection[ClientViewerStateKey]))
            {
                LoadClientViewerState(postCollection[ClientViewerStateKey]);
            }

            string s1 = myPostedValue;
            string s2 = postCollection[postDataKey + YBF.B(2815)];
            if (s1 == null || !s1.Equals(s2))
            {
                myPostedValue = s2;
                return true;
            }
            return false;
        }

        private string myArtContent;
        /// <summary>
        /// This member is not for public use.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        internal String BuildArt()
        {
            System.Text.StringBuilder sb = new StringBuilder();

            sb.Append(YBF.B(4916));
            sb.Append(EncodedDocumentIdentifier);
            sb.Append(YBF.B(4973));
            sb.Append(PageNumber.ToString(System.Globalization.CultureInfo.InvariantCulture));

            // Only retrieve the ARTInfo if our ReadAnnotationOption is enabled.
            if (ArtEnableMode == ArtEnableOption.ReadOnly ||
                ArtEnableMode == ArtEnableOption.ReadWrite)
            {
                string artContent;
                string artInfo;
                try
                {
                    // Retrieve the art from the business tier
                    string[] parsed = ImGearService.UnencodeIdentifier(DocumentIdentifier, false);
                    ArtConnection artConnection = new ArtConnection(parsed[1]);
                    try
                    {
                        artContent = artConnection.Read(parsed[0], PageNumber);
                    }
                    finally
                    {
                        if (artConnection != null)
                            ((IDisposable)artConnection).Dispose();
                    }
                    artInfo = EncodingUtility.QuoteString(artContent);
                    sb.Append(YBF.B(5509));
                    sb.Append(artInfo);
                }
                catch (Exception e)
                {
                    sb.Append(YBF.B(5536));
                    sb.Append(YBF.B(5565));
                    sb.Append(HttpUtility.JavaScriptStringEncode(e.Message));
                    sb.Append(YBF.B(5565));
                    Tracing.D().F(LogLevelError, YBF.B(5568) + e.Message);
                }
            }
            sb.Append(YBF.B(5400));

            return sb.ToString();

        }

        /// <summary>
        /// Returns the client control script descriptors to be registered to create an instance of the ImageGear View client object.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected override IEnumerable<ScriptDescriptor> GetScriptDescriptors()
        {
            ScriptControlDescriptor descriptor = new ScriptControlDescriptor(YBF.B(5941), this.ClientID);

            // PageView for IE does not support relative ImageHandlerUrl,
            // so we need to resolve it.
            string imageService = YBF.B(3114);
            Uri u = new Uri(System.Web.HttpContext.Current.Request.Url, YBF.B(3114));
            imageService = u.AbsoluteUri;
            if (!ImageHandlerUrl.StartsWith(YBF.B(2838), StringComparison.Ordinal) &&
                ImageHandlerUrl.EndsWith(YBF.B(3114), StringComparison.OrdinalIgnoreCase))
            {
                if (ImageHandlerUrl.StartsWith(YBF.B(3155), StringComparison.OrdinalIgnoreCase) ||
                    ImageHandlerUrl.StartsWith(YBF.B(3164), StringComparison.OrdinalIgnoreCase))
                {
                    imageService = this.ResolveUrl(ImageHandlerUrl);
                }
                else
                {
                    imageService = PageView.GetServiceAbsoluteUrl(ImageHandlerUrl);
                }
            }
            else if (!String.IsNullOrEmpty(this.ImageHandlerUrl))
            {
                imageService = PageView.GetServiceAbsoluteUrl(ImageHandlerUrl);
            }
            descriptor.AddProperty(YBF.B(3175), imageService);
            descriptor.AddProperty(YBF.B(6002), PageViewID);
            descriptor.AddProperty(YBF.B(3433), ClientDebug);
            descriptor.AddProperty(YBF.B(3444), ClientDebugErrorLevel);
            if (OnMouseDown != null) descriptor.AddEvent(YBF.B(3733), OnMouseDown);
            if (OnMouseUp != null) descriptor.AddEvent(YBF.B(3752), OnMouseUp);
            if (OnMouseMove != null) descriptor.AddEvent(YBF.B(3767), OnMouseMove);
            if (OnPropertyChanged != null) descriptor.AddEvent(YBF.B(3786), OnPropertyChanged);
            if (OnPageOpening != null) descriptor.AddEvent(YBF.B(3604), OnPageOpening);
            if (OnPageOpened != null) descriptor.AddEvent(YBF.B(3627), OnPageOpened);
            if (OnPageClosed != null) descriptor.AddEvent(YBF.B(3648), OnPageClosed);
            if (OnPageOpenFailed != null) descriptor.AddEvent(YBF.B(3669), OnPageOpenFailed);
            if (OnArtPageOpenFailed != null) descriptor.AddEvent(YBF.B(3698), OnArtPageOpenFailed);            
            descriptor.AddProperty(YBF.B(3390), ClientViewerStateKey);

            descriptor.AddProperty(YBF.B(6035), Selected);
            if (ArtEnableMode == ArtEnableOption.ReadWrite)
            {
                descriptor.AddProperty(YBF.B(3563), true);
            }
            else
            {
                descriptor.AddProperty(YBF.B(3563), false);
            }
            return new ScriptDescriptor[] { descriptor };
        }

        /// <summary>
        /// This member is not for public use.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected override IEnumerable<ScriptReference> GetScriptReferences()
        {
            yield return new ScriptReference(YBF.B(28218), this.GetType().Assembly.FullName);
            yield return new ScriptReference(YBF.B(28267), this.GetType().Assembly.FullName);
            yield return new ScriptReference(YBF.B(28332), this.GetType().Assembly.FullName);
        }

        /// <summary>
        /// This member is not for public use.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected void LoadClientViewerState(string fieldsValue)
        {
            JavaScriptSerializer javaScriptSerializer = new JavaScriptSerializer();
            Dictionary<string, object> keyValues = javaScriptSerializer.DeserializeObject(fieldsValue) as Dictionary<string, object>;
            if (keyValues.ContainsKey(YBF.B(4021)))
            {
                DocumentIdentifier = EncodingUtility.DecodeUrlToken(keyValues[YBF.B(4021)] as string);
            }
            if (keyValues.ContainsKey(YBF.B(4113)))
            {
                this.PageNumber = (int)keyValues[YBF.B(4113)];
            }
            if (keyValues.ContainsKey(YBF.B(6035)))
            {
                Selected = (bool)keyValues[YBF.B(6035)];
            }                   
            if (keyValues.ContainsKey(YBF.B(4235)))
            {
                myArtContent = EncodingUtility.DecodeUrlToken(keyValues[YBF.B(4235)].ToString());
                if (ArtEnableMode == ArtEnableOption.ReadWrite)
                {
                    try
                    {
                        // Update the art in the business tier
                        string[] parsed = ImGearService.UnencodeIdentifier(DocumentIdentifier, false);
                        ArtConnection artConnection = new ArtConnection(parsed[1]);
                        artConnection.Write(parsed[0], PageNumber, myArtContent);
                        artConnection.Close();
                    }
                    catch(Exception e)
                    {
                        Tracing.D().F(LogLevelError, YBF.B(4258) + e.Message);
                    }
                }
            }
        }
        /// <summary>
        /// This member is not for public use.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            this.Page.RegisterRequiresPostBack(this);
        }
        /// <summary>
        /// This member is not for public use.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected override void OnPreRender(EventArgs e)
        {
            if (HttpContext.Current != null && Page.Header != null)
            {
                HtmlLink link = new HtmlLink();
                link.ID = YBF.B(4428);
                link.Href = Page.ClientScript.GetWebResourceUrl(this.GetType(), YBF.B(4451));
                link.Attributes.Add(YBF.B(4510), YBF.B(4517));
                link.Attributes.Add(YBF.B(4538), YBF.B(4547));

                Control existing = null;
                foreach (Control c in Page.Header.Controls)
                {
                    if (c.ID == link.ID)
                    {
                       existing = c;
                        break;
                    }
                }
                if (existing == null)
                {
                    this.Page.Header.Controls.AddAt(0, link);
                }
            }

            ScriptManager.RegisterHiddenField(this, ClientViewerStateKey, string.Empty);

            base.OnPreRender(e);
        }
        /// <summary>
        /// This member is not for public use.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected override void RenderContents(HtmlTextWriter writer)
        {
            if (HttpContext.Current == null)
            {
                // outside Runtime environment in the designer
                // do no rendering
                return;
            }
            writer.AddAttribute(HtmlTextWriterAttribute.Width, this.Width.ToString());
            writer.AddAttribute(HtmlTextWriterAttribute.Height, this.Height.ToString());
            writer.RenderBeginTag(HtmlTextWriterTag.Div);


            if (!String.IsNullOrEmpty(DocumentIdentifier))
            {
                writer.RenderBeginTag(HtmlTextWriterTag.Noscript);
                
                // Display the fully qualified url to the image when Javascript is disabled.
                string imageService = YBF.B(3114);
                if (HttpContext.Current != null)
                {
                    Uri u = new Uri(HttpContext.Current.Request.Url, YBF.B(3114));
                    imageService = u.AbsoluteUri;
                }
                else
                {
                    imageService = this.ResolveUrl(YBF.B(3114));
                }

                // PageView for IE does not support relative ImageHandlerUrl,
                // so we need to resolve it.
                if (!ImageHandlerUrl.StartsWith(YBF.B(2838), StringComparison.Ordinal) &&
                    ImageHandlerUrl.EndsWith(YBF.B(3114), StringComparison.OrdinalIgnoreCase))
                {
                    if (ImageHandlerUrl.StartsWith(YBF.B(3155), StringComparison.OrdinalIgnoreCase) ||
                        ImageHandlerUrl.StartsWith(YBF.B(3164), StringComparison.OrdinalIgnoreCase))
                    {
                        imageService = this.ResolveUrl(ImageHandlerUrl);
                    }
                    else
                    {
                        imageService = PageView.GetServiceAbsoluteUrl(ImageHandlerUrl);
                    }
                }
                else if (!String.IsNullOrEmpty(this.ImageHandlerUrl))
                {
                    imageService = PageView.GetServiceAbsoluteUrl(ImageHandlerUrl);
                }
                
                writer.AddAttribute(HtmlTextWriterAttribute.Src, 
                                    imageService +
                                    YBF.B(4564) + 
                                    EncodedDocumentIdentifier + 
                                    YBF.B(3060) +
                                    PageNumber.ToString(System.Globalization.CultureInfo.InvariantCulture) +
                                    YBF.B(4577));
                writer.RenderBeginTag(HtmlTextWriterTag.Img);
                writer.RenderEndTag();
                writer.RenderEndTag();
            }
    
            // Call the Art Attribute builder if we are able to retrieve art and we are not in the Designer environment.
            if (!String.IsNullOrEmpty(DocumentIdentifier))
            {
                if(HttpContext.Current != null)
                {
                    this.RenderArtAttribute();
                }
            }

            writer.RenderEndTag();
            base.RenderContents(writer);

        }
        /// <summary>
        /// This member is not for public use.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        private void RenderArtAttribute()
        {
            string artContent = BuildArt();
            Guid g = System.Guid.NewGuid();
            string artIdentifier = g.ToString(YBF.B(4636));


            string clientWindowLoadArtInitFunction = YBF.B(4639) + this.ClientID + YBF.B(4654) + artContent + YBF.B(4679);
            string clientWindowLoadSetUpFunctionIdent = YBF.B(4686) + artIdentifier + YBF.B(4723) + clientWindowLoadArtInitFunction + YBF.B(4732) + artIdentifier + YBF.B(4809);
            string clientWindowLoadSetUpFunction = YBF.B(4820) + artIdentifier + YBF.B(4889);
            string clientWindowLoadSetUpFunctionToBeCalled = clientWindowLoadSetUpFunctionIdent + YBF.B(4894) + clientWindowLoadSetUpFunction;
            ScriptManager.RegisterStartupScript(this,
                                                typeof(string),
                                                YBF.B(4897) + artIdentifier,
                                                clientWindowLoadSetUpFunctionToBeCalled,
                                                true);
        }
    }
}
