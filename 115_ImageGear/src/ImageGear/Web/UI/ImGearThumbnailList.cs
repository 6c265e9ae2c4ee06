/*
 * Renders an ASP.NET AJAX data-bound control that shows a list of document or page thumbnails and
 * carries the user's page selection across postbacks. PerformDataBinding turns each data item into
 * a WidthHeight entry in m_DocMaxWidthHeights. At render time, GenerateClientScript turns those
 * entries into dt markup inside a startup script that fills the list on the client. Alongside it,
 * GetScriptDescriptors passes the display settings and the resolved image service URL to the
 * client ThumbnailList component. The client writes its state as JSON into a hidden field that
 * OnPreRender registers under ClientListStateKey; on postback LoadPostData reads that field and
 * LoadClientListState adds the chosen pages to SelectedPages, which page-level rendering uses to
 * mark entries as selected. Outside design mode the page must contain a ScriptManager.
 */
namespace ImageGear.Web.UI
{
	using System;
	using System.ComponentModel;
	using System.Drawing.Design;
	using System.Web.UI;
	using System.Collections;
	using System.Collections.Generic;
	using System.Collections.Specialized;
	using System.Collections.ObjectModel;
	using System.Text;
	using System.Web;
	using System.Web.UI.Design;
	using System.Web.UI.WebControls;
	using System.Web.Script.Serialization;
	using System.Drawing;
	using System.Drawing.Imaging;
	using System.Reflection;
	using System.ServiceModel;
	using System.ServiceModel.Web;
	using System.ServiceModel.Channels;
	using System.Globalization;
	using ImageGear.Web.Services;

	/// <summary>
	/// This control enables the display a collection of images with enhanced rendering and server-logic information processing.
	/// </summary>
	#pragma warning disable 1591
	[ToolboxBitmap(typeof(ImGearThumbnailList), "ImGearThumbnailList.ico")]
	[ToolboxData("<{0}:ImGearThumbnailList runat=server Width=\"149px\" Height=\"600px\" ></{0}:ImGearThumbnailList>")]
	#pragma warning restore 1591
	[Designer("ImageGear.Web.UI.ViewerDesigner,ImageGear21.Web")]	
	public class ImGearThumbnailList : DataBoundControl, IScriptControl, INamingContainer, IPostBackDataHandler
	{
		/// <summary>
		/// Name of the data item property read as the document identifier. It starts empty, in
		/// which case binding only traces a message and every item is added without an identifier.
		/// </summary>
		private string m_DocumentIdentifierField = string.Empty;
        private string m_DocumentCaptionField ;
        private string m_PageCaptionField;
        private string m_PageNoField;
        private bool m_IncludeAllPages;
        private string m_ImageServicePath;
        private string m_pageViewClientId;
        private Dictionary<string, object> m_clientListState;
        private ImGearArtDataServices m_artdatServices;
        private ClientDebugErrorLevel m_clientDebugErrorLevel;
        private ImGearThumbnailLayout m_Layout;
        private ImGearDataBindingType m_DataBindingType;
        /// <summary>
        /// Bound entries, one per data item that reaches the end of the binding loop.
        /// PerformDataBinding rebuilds the list, and RenderContents and GenerateClientScript read
        /// it. Nothing in this class persists the list, so it holds data only in a request where
        /// binding ran on this instance.
        /// </summary>
        private List<WidthHeight> m_DocMaxWidthHeights = new List<WidthHeight>();
        /// <summary>
        /// Pages the client reported as selected. LoadClientListState appends to this collection,
        /// and page-level GenerateClientScript matches entries against it.
        /// </summary>
        private Collection<ImGearSelectionPage> m_SelectedPages = new Collection<ImGearSelectionPage>() ;
        private ImGearThumbnailSelectionMode m_ThumbnailSelMode = ImGearThumbnailSelectionMode.Single;
        private string m_ThumbnailCaptionFormat;
        private int m_ThumbnailHeight;
        private int m_ThumbnailWidth;
        private string m_ThumbnailSelectedBGColor;
        private string m_ThumbnailBGColor;
        private string m_ThumbnailBorderColor;
        private bool m_UseDefStyling = true;
        private int m_XSpacing;
        private int m_YSpacing;
        private int m_ThumbnailBorderWidth;
        private string m_OnPropertyChanged;
        private string m_OnPageSelectionChanged;
        private string m_OnMouseUp;
        private string m_OnMouseMove;
        private string m_OnMouseDown;
        private string m_OnPageAddFailed;
        private bool m_clientDebug;

        /// <summary>
        /// Raw hidden-field value from the last LoadPostData call, kept to decide whether the
        /// posted state changed. It starts as the empty string, so on a first post any value other
        /// than the empty string, including a missing one, counts as a change.
        /// </summary>
        private string m_ClientListStateValue = string.Empty;

        /// <summary>
        /// Initializes a new instance of the ImGearThumbnailList class.
        /// </summary>
        #pragma warning disable 1591
        [EditorBrowsable(EditorBrowsableState.Never)]
		#pragma warning restore 1591
        public ImGearThumbnailList() : base()
		{
			// Runtime defaults. ImageServicePath starts at Constants.DefaultWCFServicePath rather
			// than the empty string its DefaultValue attribute names, so URL resolution in
			// GetScriptDescriptors starts from that path unless the page sets another.
			this.ImageServicePath = Constants.DefaultWCFServicePath;
			this.ArtDataServiceOption = ImGearArtDataServices.ArtDataService;
			this.IncludeAllPages = true;
			this.ThumbnailWidth  = 124;
			this.ThumbnailHeight = 140;
            this.ThumbnailBorderWidth = 2;
            this.ThumbnailBorderColor = ConstantsWeb.ControlDefaultBorderColor;
            this.XSpacing = 4;
            this.YSpacing = 4;
            this.ThumbnailBackgroundColor = ConstantsWeb.ControlDefaultBgColor;
            this.ThumbnailSelectedBackgroundColor = ConstantsWeb.ControlDefaultSelBgColor;
            // The caption format starts as an empty string, so a freshly built control never hands
            // null to the client descriptor.
            if (m_ThumbnailCaptionFormat == null)
            {
                m_ThumbnailCaptionFormat = "";
            }

            // The requesting user agent is traced only when HttpContext.Current is set, a tracer
            // instance exists and Information level is enabled. Each of the three checks guards
            // the next call.
            if (HttpContext.Current != null)
            {
                if (Tracing.GetInstance() != null)
                {
                    if (Tracing.GetInstance().IsTracingEnabled(System.Diagnostics.SourceLevels.Information))
                    {
                        string logMessage = string.Format(CultureInfo.InvariantCulture, ConstantsWeb.StartTagsWithUAMsg, this.Context.Request.UserAgent);
                        Tracing.GetInstance().TraceInformation(logMessage);
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the field containing document identifiers for data binding.
        /// </summary>
        /// <value>Returns the field name.</value>
        [Category("ImGearThumbnailList Properties")]
        [Description("This property refers to the data binding field .")]
        [Browsable(true)]
		public string DocumentIdentifierField
		{
			get
			{
                return m_DocumentIdentifierField;
			}
			set
			{
                m_DocumentIdentifierField = value;
			}
		}

        /// <summary>
        /// Gets or sets document caption field for data binding.
        /// </summary>
        /// <value>Returns the field name.</value>
        [Browsable(true)]
        [Category("ImGearThumbnailList Properties")]
        [Description("Gets or sets document caption field for data binding.")]
		public string DocumentCaptionField
		{
			get
			{
                return m_DocumentCaptionField;
			}
			set
			{
                 // Stored as given. Both binding modes read this field, and a caption that is
                 // missing or fails to load leaves the entry without a _DCAP attribute.
                 m_DocumentCaptionField = value;
			}
		}

        /// <summary>
        /// Gets or sets the field containing page captions for data binding.
        /// </summary>
        /// <value>Returns the field name.</value>
        [DefaultValue("")]
        [Browsable(true)]
        [Category("ImGearThumbnailList Properties")]
        [Description("Gets or sets page caption field for data binding.")]
		public string PageCaptionField
		{
			get
			{
                return m_PageCaptionField;
			}
			set
			{
                m_PageCaptionField = value;
			}
		}
        /// <summary>
        /// Gets or sets the page number of a multipage document to be displayed. Page numbers are zero based, where zero represents the first page.
        /// </summary>
        /// <returns>Returns the page number.</returns>
        [DefaultValue("")]
        [Description("The page number of a multipage document to be displayed. A single page document has a value zero(0).")]
        [Browsable(true)]
        [Category("ImGearThumbnailList Properties")]
		public string PageNumberField
		{
			get
			{
                return m_PageNoField;
			}
			set
			{
                // Only page-level binding reads this field. A value from it is kept as a string
                // and is parsed to an integer only at render time.
                m_PageNoField = value;
			}
		}
        /// <summary>
        /// Boolean value representing whether or not HighSpeed ImageViewer should display all pages in the collection.
        /// </summary>
        /// <value>
        /// Default value of this property is true.
        /// If this value is true ImageViewer displays all the pages. If this value is false, ImageViewer displays the selected pages.
        /// </value>
        /// <remarks>
        /// Default value of this property is "true".
        /// If this value is "true" ImageViewer displays all the pages. If this value is "false", ImageViewer displays the selected pages.
        /// </remarks>
        [Browsable(true)]
        [Category("ImgearThumbnailList Properties")]
        [DefaultValue(true)]
        [Description("Gets a collection of ImGearSelectionPage objects.")]
		public bool IncludeAllPages
		{
			get
			{
                return m_IncludeAllPages;
			}
			set
			{
                m_IncludeAllPages  = value;
			}
		}
        /// <summary>
        /// Gets the collection of pages selected on the client.
        /// </summary>
        /// <value>Returns the collection of selected pages</value>
        /// <remarks>
        /// Pages are zero based (the first page has value 0, the second has value 1).
        /// </remarks>
        [Category("ImGearThumbnailList Properties")]
        [Description(" Gets or sets comma separated string containing pages required to be selected at startup.")]
        [Browsable(false)]
        public Collection<ImGearSelectionPage> SelectedPages
        {
            // The getter returns the same collection instance each time, so callers can add or
            // remove items directly. Postback parsing also appends to this instance.
            get { return m_SelectedPages; }
        }

        /// <summary>
        /// Gets or sets the selection behavior for the thumbnails in the ImGearThumbnailList control. 
        /// </summary>
        /// <value>Returns the ImGearThumbnailSelectionMode enum value</value>
        [Category("ImGearThumbnailList Properties")]
        [Browsable(true)]
        [DefaultValue(ImGearThumbnailSelectionMode.Single)]
        [Description(" Gets or sets the selection behavior for the thumbnails in the ImGearThumbnailList control.")]
        public ImGearThumbnailSelectionMode ThumbnailSelectionMode
        {
            get
            {
                return m_ThumbnailSelMode;
            }
            set
            {
                // The check relies on the enum's numeric order. Any value from Single to Multiple
                // inclusive is accepted, and a value cast from an integer outside that range
                // throws ArgumentOutOfRangeException, leaving the previous mode in place.
                if (value >= ImGearThumbnailSelectionMode.Single && value <= ImGearThumbnailSelectionMode.Multiple)
                {
                    m_ThumbnailSelMode = value;
                }
                else
                {
                    throw new ArgumentOutOfRangeException(Constants.ExceptionPropertyOutOfRange, Constants.Arg_ClientSelModeMUSTBESingle);
                }
            }
        }
        /// <summary>
        /// Gets or sets RESTful WCF image service path.
        /// </summary>
        /// <remarks>
        /// For a default connection to a RESTful WCF image service, leave this property empty. Specify a file base path to connect locally to files.
        /// </remarks>
        /// <value>Returns the image service path.</value>
        [Description("Gets or sets RESTful WCF image service path.")]
        [Category("ImGearThumbnailList Properties")]
        [DefaultValue("")]
        [Browsable(true)]
        public string ImageServicePath
        {
            get
            {
                return m_ImageServicePath;
            }
            set
            {
                // Stored as given. GetScriptDescriptors later overwrites it with the resolved
                // service URL, so reading it after render returns that URL rather than the
                // configured path.
                m_ImageServicePath = value;
            }
        }
        /// <summary>
        /// gets or sets PageView control Id where the thumbnail image when selected will be displayed.
        /// </summary>
        /// <value>Returns the PageView control client ID</value>
        [Browsable(true)]
        [Description("gets or sets PageView control Id where the thumbnail image when selected will be displayed.")]
        [DefaultValue("")]
        [Category("ImGearThumbnailList Properties")]
        public string PageViewClientId
        {
            get
            {
                return m_pageViewClientId;
            }
            set
            {
                m_pageViewClientId = value;
            }
        }

        /// <summary>
        /// Gets or sets the thumbnails layout required in the ImGearThumbnailList control. 
        /// </summary>
        /// <value>Returns the ImGearThumbnailLayout enum value</value>
        [Description("Gets or sets the thumbnails layout required in the ImGearThumbnailList control.")]
        [Category("ImGearThumbnailList Properties")]
        [DefaultValue(ImGearThumbnailLayout.VerticalScrollDirection)]
        [Browsable(true)]
        public ImGearThumbnailLayout Layout
        {
            get
            {
                return m_Layout;
            }
            set
            {
                // The same numeric range check as ThumbnailSelectionMode applies, bounded by
                // VerticalScrollDirection and HorizontalScrollDirection. Out-of-range casts throw
                // and the field keeps its old value.
                if (value >= ImGearThumbnailLayout.VerticalScrollDirection && value <= ImGearThumbnailLayout.HorizontalScrollDirection)
                {
                    m_Layout = value;
                }
                else
                {
                    throw new ArgumentOutOfRangeException(Constants.ExceptionPropertyOutOfRange, Constants.Arg_ClientLayoutMUSTBEGreedy);
                }
            }
        }
        /// <summary>
        /// Gets or sets the data binding type. This property indicates whether the binding is done at the document level or at the page level.
        /// </summary>
        /// <value>returns ImGearDataBindingType enum value</value>
        [DefaultValue(ImGearDataBindingType.Document)]
        [Category("ImGearThumbnailList Properties")]
        [Browsable(true)]
        [Description("Gets or sets the data binding type.")]
        public ImGearDataBindingType DataBindingType
        {
            get
            {
                return m_DataBindingType;
            }
            set
            {
                // Values outside the Document to Page range throw. Document keeps only identifier
                // and caption per item; Page makes PerformDataBinding read the page number and
                // page caption fields as well.
                if (value >= ImGearDataBindingType.Document && value <= ImGearDataBindingType.Page)
                {
                    m_DataBindingType = value;
                }
                else
                {
                    throw new ArgumentOutOfRangeException(Constants.ExceptionPropertyOutOfRange, Constants.Arg_ClientBindingTYPEMUSTBEDocument);
                }
            }
        }

        /// <summary>
        /// Gets or sets an enumeration value representing options for displaying and/or saving annotations.
        /// </summary>
        [DefaultValue(ImGearArtDataServices.ArtDataService)]
        [Category("ImGearThumbnailList Properties")]
        [Description("An enumeration value representing options for displaying and/or saving annotations.")]
        [Browsable(true)]
        public ImGearArtDataServices ArtDataServiceOption
        {
            get
            {
                return m_artdatServices;
            }
            set
            {
                m_artdatServices = value;
            }
        }

        /// <summary>
        /// Gets or sets the thumbnail caption format.
        /// </summary>
        /// <value>Returns the thumbnailcaption format text</value>
        [DefaultValue("{DC}:{PC} {P#}")]
        [Description("Gets or sets the thumbnail caption format.")]
        [Browsable(true)]
        [Category("ImGearThumbnailList Properties")]
        public string ThumbnailCaptionFormat
        {
            get
            {
                return m_ThumbnailCaptionFormat;
            }
            set
            {
               // Null is accepted here. GetScriptDescriptors replaces a null value with an empty
               // string before sending it to the client.
               m_ThumbnailCaptionFormat = value ;
            }
        }
        /// <summary>
        /// Gets or sets the thumbnail height.
        /// </summary>
        /// <value>Returns the thumbnail height</value>
        [Description("Gets or sets the thumbnail height.")]
        [Browsable(true)]
        [DefaultValue(140)]
        [Category("ImGearThumbnailList Properties")]
        public int ThumbnailHeight
        {
            get
            {
                return m_ThumbnailHeight;
            }
            set
            {
                m_ThumbnailHeight = value ;
            }
        }
        /// <summary>
        /// Gets or sets the thumbnail width.
        /// </summary>
        /// <value>Returns the thumbnail width</value>
        [Category("ImGearThumbnailList Properties")]
        [Description("Gets or sets the thumbnail width.")]
        [Browsable(true)]
        [DefaultValue(124)]
        public int ThumbnailWidth
        {
            get
            {
                return m_ThumbnailWidth;
            }
            set
            {
                m_ThumbnailWidth = value ;
            }
        }
        /// <summary>
        /// Gets or sets the background color of selected thumbnails.
        /// </summary>
        /// <value>Returns the thumbnail selected background color</value>
        [Category("ImGearThumbnailList Properties")]
        [Description("Gets or sets the thumbnail width.")]
        [Browsable(true)]
        [DefaultValue("gray")]
        public string ThumbnailSelectedBackgroundColor
        {
            get
            {
                return m_ThumbnailSelectedBGColor;
            }
            set
            {
                m_ThumbnailSelectedBGColor = value ;
            }
        }

        /// <summary>
        /// Gets or sets the background color of thumbnails.
        /// </summary>
        /// <value>Returns the thumbnail background color</value>
        [Category("ImGearThumbnailList Properties")]
        [Description("Gets or sets the thumbnail width.")]
        [Browsable(true)]
        [DefaultValue("gray")]
        public string ThumbnailBackgroundColor
        {
            get
            {
                return m_ThumbnailBGColor;
            }
            set
            {
                m_ThumbnailBGColor = value ;
            }
        }
        /// <summary>
        /// Gets or sets the default CSS layout for the ImGearThumbnailList control.
        /// </summary>
        /// <value>returns true if the default styling has to be used, else returns false</value>
        [Description("Gets or sets the default CSS layout for the ImGearThumbnailList control.")]
        [Browsable(true)]
        [Category("ImGearThumbnailList Properties")]
        [DefaultValue(true)]
        public bool UseDefaultStyling
        {
            get
            {
              return m_UseDefStyling;
            }
            set
            {
               m_UseDefStyling = value ;
            }
        }
        /// <summary>
        /// Gets or sets a value in pixel units (CSS px) indicating the horizontal space between thumbnail items.
        /// </summary>
        /// <value>returns the horizontal spacing value</value>
        [Description("Gets or sets a value in pixel units (CSS px) indicating the horizontal space between thumbnail items.")]
        [Browsable(true)]
        [DefaultValue(4)]
        [Category("ImGearThumbnailList Properties")]
        public int XSpacing
        {
            get
            {
                return m_XSpacing;
            }
            set
            {
                m_XSpacing = value ;
            }
        }
        /// <summary>
        ///  Gets or sets a value in pixel units (CSS px) indicating the vertical space between thumbnail items.
        /// </summary>
        /// <value>returns the vertical spacing value</value>
        [Description(" Gets or sets a value in pixel units (CSS px) indicating the vertical space between thumbnail items.")]
        [Browsable(true)]
        [DefaultValue(4)]
        [Category("ImGearThumbnailList Properties")]
        public int YSpacing
        {
            get
            {
                return m_YSpacing;
            }
            set
            {
                m_YSpacing = value ;
            }
        }
        /// <summary>
        ///  Gets or sets a value in pixel units (CSS px) indicating the space to the right of a thumbnail cell.
        /// </summary>
        /// <value>returns the thumbnail border width</value>
        [Description(" Gets or sets a value in pixel units (CSS px) indicating the space to the right of a thumbnail cell.")]
        [Browsable(true)]
        [DefaultValue(2)]
        [Category("ImGearThumbnailList Properties")]
        public int ThumbnailBorderWidth
        {
            get
            {
                return m_ThumbnailBorderWidth;
            }
            set
            {
                m_ThumbnailBorderWidth = value ;
            }
        }
        /// <summary>
        ///  Gets or sets thumbnail border color for the default case.
        /// </summary>
        /// <value>Returns the ImGearThumbnailList border color</value>
        [Description(" Gets or sets thumbnail border color for the default case.")]
        [Browsable(true)]
        [Category("ThumbnailList Properties")]
        [DefaultValue("#000000")]
        public string ThumbnailBorderColor
        {
            get
            {
                return m_ThumbnailBorderColor;
            }
            set
            {
                m_ThumbnailBorderColor = value ;
            }
        }
        /// <summary>
        /// A method to receive a call to the propertyChanged event.
        /// </summary>
        /// <value>Returns the method name</value>
        [Description("A user defined Javascript event handler to receive a call to the propertyChanged event.")]
        [DefaultValue("")]
        [Category("Client ImGearThumbnailList Control Events")]
        public string OnPropertyChanged
        {
            get
            {
                return m_OnPropertyChanged;
            }
            set
            {
                m_OnPropertyChanged = value;
            }
        }
        /// <summary>
        /// A method to receive a call to the pageSelectionChanged event.
        /// </summary>
        /// <value>Returns the method name</value>
        [Description("Gets or sets user defined Javascript event handler to receive a call to the client pageSelectionChanged event.")]
        [DefaultValue("")]
        [Category("ImGearThumbnailList Client Events")]
        public string OnPageSelectionChanged
        {
            get
            {
                return m_OnPageSelectionChanged;
            }
            set
            {
                m_OnPageSelectionChanged = value;
            }
        }

        /// <summary>
        /// A user defined Javascript event handler to reive a call to the Client mouseUp Event.
        /// </summary>
        /// <value>Returns the method name</value>
        [Category("Client ImGearThumbnailList Control Events")]
        [DefaultValue("")]
        [Description("A ser defined Javascript event handler to receive a call to the Client mouseUp Event.")]
        public string OnMouseUp
        {
            get
            {
                return m_OnMouseUp;
            }
            set
            {
                m_OnMouseUp = value;
            }
        }
        /// <summary>
        /// A user defined Javascript event handler to reive a call to the Client mouseMove Event.
        /// </summary>
        /// <value>Returns the method name</value>
        [DefaultValue("")]
        [Category("Client ImGearThumbnailList Control Events")]
        [Description("A user defined Javascript event handler to receive a call to the Client mouseMove Event.")]
        public string OnMouseMove
        {
            get
            {
                return m_OnMouseMove;
            }
            set
            {
                m_OnMouseMove = value;
            }
        }
        /// <summary>
        /// A user defined Javascript event handler to reive a call to the Client mouseDown Event.
        /// </summary>
        /// <value>Returns the method name</value>
        [Category("Client ImGearThumbnailList Control Events")]
        [DefaultValue("")]
        [Description("A user defined Javascript event handler to receive a call to the Client mouseDown Event.")]
        public string OnMouseDown
        {
            get
            {
                return m_OnMouseDown;
            }
            set
            {
                m_OnMouseDown = value;
            }
        }
        /// <summary>
        /// A user defined Javascript event handler to reive a call to the Client addPageFailed Event.
        /// </summary>
        /// <value>Returns the method name</value>
        [DefaultValue("")]
        [Category("Client ImGearThumbnailList Control Events")]
        [Description("A user defined Javascript event handler to receive a call to the Client addPageFailed Event.")]
        public string OnPageAddFailed
        {
            get
            {
                return m_OnPageAddFailed;
            }
            set
            {
                // This handler name is used in two places: as the client pageaddfailed event in
                // GetScriptDescriptors, and as the _FPAE attribute on every document-mode entry
                // when it is not empty.
                m_OnPageAddFailed = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether client side error logging is enabled.
        /// </summary>
        [DefaultValue(false)]
        [Browsable(true)]
        [Category("Clientside Error logging Properties")]
        [Description("Gets or sets a value indicating whether client side error logging is enabled.")]
        public bool ClientDebug
        {
            get
            {
                return m_clientDebug;
            }
            set
            {
                m_clientDebug = value;
            }
        }
        /// <summary>
        /// An enumeration value representing the amount of information the Client ImGearThumbnailList control will log.
        /// </summary>
        [DefaultValue(ClientDebugErrorLevel.Production)]
        [Browsable(true)]
        [Description("An enumeration value representing the amount of information the Client ImGearThumbnailList control will log.")]
        [Category("Clientside Error logging Properties")]
        public ClientDebugErrorLevel ClientDebugErrorLevel
        {
            get
            {
                return m_clientDebugErrorLevel;
            }
            set
            {
                // Only the three named levels are accepted. Unlike the range checks above, each
                // value is tested explicitly, so any other integer cast to the enum throws before
                // the field changes.
                if (value != ClientDebugErrorLevel.Production && value != ClientDebugErrorLevel.Development && value != ClientDebugErrorLevel.Detailed)
                {
                    throw new ArgumentOutOfRangeException(Constants.ExceptionPropertyOutOfRange, Constants.Arg_ClientDbgLevelInValid);
                }
                m_clientDebugErrorLevel = value;
            }
        }

        /// <summary>
        /// Gets the client list state.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected Dictionary<string, object> ClientListState
        {
            get
            {
                // The dictionary is created on first access, so readers get an empty dictionary
                // before any postback state is loaded. LoadClientListState replaces the instance
                // with the deserialized one.
                if (this.m_clientListState == null)
                {
                    this.m_clientListState = new Dictionary<string, object>();
                }
                return this.m_clientListState;
            }
        }

        #pragma warning disable 1591
        [EditorBrowsable(EditorBrowsableState.Never)]
		protected override HtmlTextWriterTag TagKey
		{
			get
			{
				// The control's outer element is a div. RenderContents writes a second, sized div
				// inside it.
				return HtmlTextWriterTag.Div;
			}
		}
		#pragma warning restore 1591

        #pragma warning disable 1591
        [EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		#pragma warning restore 1591
		protected string ClientListStateKey
		{
			get
			{
				// Name of the hidden field that carries the client state. OnPreRender registers
				// it, GetScriptDescriptors passes it to the client as clientListStateKey, and
				// LoadPostData reads it back from the posted form.
				return ClientID + "_ImageViewerStateData";
			}
		}

        #pragma warning disable 1591
        [EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		#pragma warning restore 1591
		protected override void PerformDataBinding(IEnumerable dataSource)
		{
			base.PerformDataBinding(dataSource);

			// The field names are read once before the loop. Each data item is then queried by
			// these names through DataBinder.GetPropertyValue, which returns the property value
			// formatted as a string.
			string docIdField = DocumentIdentifierField;
			string pageNoField = PageNumberField;
			string pageCaptionField = PageCaptionField;
            string documentCaptionField = DocumentCaptionField;

			// A null data source leaves the entries from any earlier binding untouched. Only a
			// non-null source clears the list and rebuilds it.
			if (dataSource != null)
			{
                // A missing identifier field is only traced. Binding continues, and every item is
                // added without a document identifier.
                if (string.IsNullOrEmpty(docIdField))
				{
                    if (Tracing.GetInstance() != null)
                    {
                        if (Tracing.GetInstance().IsTracingEnabled(System.Diagnostics.SourceLevels.Information))
                        {
                            string logMessage = string.Format(CultureInfo.InvariantCulture, Constants.DocIDPhysPathDynLog);
                            Tracing.GetInstance().TraceInformation(logMessage);
                        }
                    }
				}
				this.m_DocMaxWidthHeights.Clear();

				foreach (object obj in dataSource)
				{
					WidthHeight wh = new WidthHeight();
					// In design mode the items are enumerated but none is added, so the designer
					// renders without thumbnails.
					if (!this.DesignMode)
					{
                        // The identifier lookup is not wrapped in a try block, unlike the caption
                        // and page lookups below. A data item that lacks the named property
                        // therefore ends binding with the exception that DataBinder throws.
                        if (!string.IsNullOrEmpty(docIdField) && !string.IsNullOrEmpty(DataBinder.GetPropertyValue(obj, docIdField, null)))
						{
                            wh.DocumentIdentifier = DataBinder.GetPropertyValue(obj, docIdField, null);
						}
						else
						{
						    if (Tracing.GetInstance() != null)
                            {
                                if (Tracing.GetInstance().IsTracingEnabled(System.Diagnostics.SourceLevels.Information))
                                {
                                    string logMessage = string.Format(CultureInfo.InvariantCulture, Constants.DocIDIsNull);
                                    Tracing.GetInstance().TraceInformation(logMessage);
                                }
                            }
						}
						// Document binding keeps only the identifier and the optional caption.
						// Page number and page caption stay unset here, and GenerateClientScript
						// writes fixed values for them in this mode.
						if (this.DataBindingType == ImGearDataBindingType.Document)
						{
                            if (!string.IsNullOrEmpty(documentCaptionField))
							{
                                // A caption lookup that throws, for instance for a property the
                                // item lacks, yields an empty caption instead of ending the
                                // binding. An empty value leaves the caption unset.
                                try
                                {
                                    if (!string.IsNullOrEmpty(DataBinder.GetPropertyValue(obj, documentCaptionField, null)))
                                    {
                                        wh.DocumentCaption = DataBinder.GetPropertyValue(obj, documentCaptionField, null);
                                    }
                                }
                                catch (Exception)
                                {
                                    wh.DocumentCaption = "";
                                }

							}
                        }
                        else if (this.DataBindingType == ImGearDataBindingType.Page)
						{
                            if (!string.IsNullOrEmpty(documentCaptionField))
                            {
                                try
                                {
                                    if (!string.IsNullOrEmpty(DataBinder.GetPropertyValue(obj, documentCaptionField, null)))
                                    {
                                        wh.DocumentCaption = DataBinder.GetPropertyValue(obj, documentCaptionField, null);
                                    }
                                }
                                catch (Exception)
                                {
                                    wh.DocumentCaption = "";
                                }
                            }


							// The page number defaults to the string "0" when no field is
							// configured, the value is empty, or the lookup throws. For example,
							// an item whose page property is "3" gives "3", and one whose property
							// is empty gives "0".
							if (!string.IsNullOrEmpty(pageNoField))
							{
                                try
                                {
                                    if (!string.IsNullOrEmpty(DataBinder.GetPropertyValue(obj, pageNoField, null)))
                                    {
                                        wh.PageNumber = DataBinder.GetPropertyValue(obj, pageNoField, null);
                                    }
                                    else
                                    {
                                        wh.PageNumber = "0";
                                    }
                                }
                                catch (Exception)
                                {
                                    wh.PageNumber = "0";
                                }
							}
							else
							{
								wh.PageNumber = "0";
							}									

							// Page captions fall back to the empty string, so every page-level
							// entry has a non-null caption for its _PGCAP attribute.
							if (!string.IsNullOrEmpty(pageCaptionField))
							{
                                try
                                {
                                    if (!string.IsNullOrEmpty(DataBinder.GetPropertyValue(obj, pageCaptionField, null)))
                                    {
                                        wh.PageCaption = DataBinder.GetPropertyValue(obj, pageCaptionField, null);
                                    }
                                }
                                catch (Exception)
                                {
                                    wh.PageCaption = "";
                                }
							}
							else
							{
								wh.PageCaption = "";
							}
						}
						
						// Every item that reaches this line is added, including one without a
						// document identifier. In page mode, GenerateClientScript writes no
						// opening tag for such an entry.
						this.m_DocMaxWidthHeights.Add(wh);
					}
				}
			}
		}
        
        #pragma warning disable 1591
        [EditorBrowsable(EditorBrowsableState.Never)]
		#pragma warning restore 1591
        public virtual void RaisePostDataChangedEvent()
        { }

        #pragma warning disable 1591
        [EditorBrowsable(EditorBrowsableState.Never)]
		#pragma warning restore 1591
        public virtual bool LoadPostData(string postDataKey, NameValueCollection postCollection)
        {
            string thumbnailListID = this.ClientID.ToString() + "_ImageViewerStateData";
            string stateKeyValue = this.Context.Request.Form[this.ClientID.ToString() + "_ImageViewerStateData"];
            // A missing or empty value, or one that equals Constants.NullStr after lowering,
            // leaves SelectedPages unchanged. Any other value is parsed as JSON by
            // LoadClientListState.
            string tmpState = postCollection[ClientListStateKey];
            if (!string.IsNullOrEmpty(tmpState))
            {
                if (!tmpState.ToLower().Equals(Constants.NullStr))
                {
               LoadClientListState(postCollection[ClientListStateKey]);
          }
            }
            string previousState = m_ClientListStateValue;
            // Change detection reads the field named by postDataKey plus the same suffix and
            // compares it with the value stored by the previous call. A different value is stored
            // and true is returned; an equal value returns false.
            string postValue = postCollection[postDataKey  + "_ImageViewerStateData"];

            if ((previousState == null ) || (!previousState.Equals(postValue)))
            {
                m_ClientListStateValue = postValue;
                return true;
            }

            return false;

        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        internal string GetJSPageSelection()
        {
            StringBuilder sb = new StringBuilder();

            int count = this.m_DocMaxWidthHeights.Count;
            StringBuilder sbFormPost = sb.Append("<script type='text/javascript'>");
            return sb.ToString();
        }

        #pragma warning disable 1591
        [EditorBrowsable(EditorBrowsableState.Never)]
		protected virtual IEnumerable<ScriptDescriptor> GetScriptDescriptors()
		{
            // The descriptor asks the client to create a component of type
            // ImageGear.Web.UI.ThumbnailList attached to the element with this control's ClientID.
            // That type has to come from one of the scripts listed in GetScriptReferences.
            ScriptControlDescriptor descriptor = new ScriptControlDescriptor("ImageGear.Web.UI.ThumbnailList", this.ClientID);
            ScriptDescriptor[] descriptorList = new ScriptDescriptor[] { descriptor };

            // Default service URL: Constants.RESTfulSuffix resolved as a relative reference
            // against the current request URL. It is kept only when ImageServicePath is empty.
            Uri baseUrl = new Uri(HttpContext.Current.Request.Url, Constants.RESTfulSuffix);
            string absoluteUri = baseUrl.AbsoluteUri;
            // There are three outcomes. A path that does not start with the file-based prefix,
            // ends with the RESTful suffix and starts with one of the two RESTful prefixes goes
            // through ResolveUrl. Any other non-empty path, file-based ones included, goes to
            // PageView.GetServiceAbsoluteUrl. An empty path keeps the request-based default.
            if (!this.ImageServicePath.StartsWith(Constants.FileBasedPathPrefix, StringComparison.Ordinal) && this.ImageServicePath.EndsWith(Constants.RESTfulSuffix, StringComparison.OrdinalIgnoreCase))
            {
                if (this.ImageServicePath.StartsWith(Constants.RESTfulPathPrefix, StringComparison.OrdinalIgnoreCase) || this.ImageServicePath.StartsWith(Constants.RESTfulPath, StringComparison.OrdinalIgnoreCase))
                {
                    absoluteUri = this.ResolveUrl(this.ImageServicePath);
                }
                else
                {
                    absoluteUri = PageView.GetServiceAbsoluteUrl(this.ImageServicePath);
                }
            }
            else
            {
                if (!string.IsNullOrEmpty(this.ImageServicePath))
                {
                    absoluteUri = PageView.GetServiceAbsoluteUrl(this.ImageServicePath);
                }
            }

            // The resolved URL is written back into ImageServicePath. RenderContents registers the
            // descriptors before calling GenerateClientScript, so the _SP attributes in the
            // generated markup carry this resolved value, and a later call here starts from it
            // rather than from the configured path.
            this.ImageServicePath = absoluteUri;
            descriptor.AddProperty("pageViewClientId", this.PageViewClientId);
			descriptor.AddProperty("clientDebug", this.ClientDebug);
			descriptor.AddProperty("clientDebugErrorLevel", this.ClientDebugErrorLevel);
			descriptor.AddProperty("useDefaultStyling", this.UseDefaultStyling);
			descriptor.AddProperty("layout", this.Layout);
			descriptor.AddProperty("thumbnailSelectionMode", this.ThumbnailSelectionMode);
            // This repeats the constructor's null replacement, because the setter accepts null
            // after construction.
            if (this.ThumbnailCaptionFormat == null)
            {
                 this.ThumbnailCaptionFormat ="";
            }
			descriptor.AddProperty("thumbnailCaptionFormat", this.ThumbnailCaptionFormat);
			descriptor.AddProperty("thumbnailBorderColor", this.ThumbnailBorderColor);
			descriptor.AddProperty("thumbnailBorderWidth", this.ThumbnailBorderWidth);
			descriptor.AddProperty("thumbnailWidth", this.ThumbnailWidth);
			descriptor.AddProperty("thumbnailHeight", this.ThumbnailHeight);
			descriptor.AddProperty("xSpacing", this.XSpacing);
			descriptor.AddProperty("ySpacing", this.YSpacing);
			descriptor.AddProperty("backgroundColor", this.ThumbnailBackgroundColor);
			descriptor.AddProperty("selectedBackgroundColor", this.ThumbnailSelectedBackgroundColor);
			descriptor.AddProperty("ArtDataServices", this.ArtDataServiceOption);
			// Each client event is wired only when its handler string is not null. The string is
			// passed unchanged as the client-side handler.
			if (this.OnMouseDown != null)
			{
				descriptor.AddEvent("mousedown", this.OnMouseDown);
			}
			if (this.OnMouseUp != null)
			{
				descriptor.AddEvent("mouseup", this.OnMouseUp);
			}

			if (this.OnPropertyChanged != null)
			{
				descriptor.AddEvent("propertychanged", this.OnPropertyChanged);
			}
			if (this.OnPageAddFailed != null)
			{
				descriptor.AddEvent("pageaddfailed", OnPageAddFailed);
			}
			if (this.OnPageSelectionChanged != null)
			{
				descriptor.AddEvent("pageselectionchanged", this.OnPageSelectionChanged);
			}
			// The client receives the hidden field name so that it can write its JSON state where
			// LoadPostData will look for it.
			descriptor.AddProperty("clientListStateKey", ClientListStateKey);
			return descriptorList;
		}
		#pragma warning restore 1591


        #pragma warning disable 1591
        [EditorBrowsable(EditorBrowsableState.Never)]
		protected virtual IEnumerable<ScriptReference> GetScriptReferences()
		{

          // The scripts are yielded in this order, each as a resource of the assembly that defines
          // the runtime type. For a derived class, the resources are therefore looked up in the
          // derived class's assembly.
          yield return new ScriptReference(Constants.ClientLibraryPath, this.GetType().Assembly.FullName);
          yield return new ScriptReference(Constants.UtilitiesPath, this.GetType().Assembly.FullName);
          yield return new ScriptReference(Constants.UnifiedEventManagerPath, this.GetType().Assembly.FullName);

          yield return new ScriptReference(Constants.BrowserDetectPath, this.GetType().Assembly.FullName);
          yield return new ScriptReference(Constants.ThumbnailListPath, this.GetType().Assembly.FullName);

		}
		#pragma warning restore 1591

        /// <summary>
        /// These explicit interface members forward to the protected virtual methods, so derived
        /// controls can override the lists while ScriptManager still calls through IScriptControl.
        /// </summary>
        IEnumerable<ScriptReference> IScriptControl.GetScriptReferences()
        {
            return GetScriptReferences();
        }

        IEnumerable<ScriptDescriptor> IScriptControl.GetScriptDescriptors()
        {
            return GetScriptDescriptors();
        }

        #pragma warning disable 1591
        [EditorBrowsable(EditorBrowsableState.Never)]
		protected void LoadClientListState(string fieldsValue)
		{
			// JavaScriptSerializer yields JSON objects as Dictionary<string, object> and arrays as
			// object[], which the casts below depend on. For example,
			// {"DocIDs":[{"DID":"t","PGN":2}]} adds one ImGearSelectionPage whose PageNumber is 2,
			// with its identifier taken from A.EncodingUtility.DecodeUrlToken applied to "t".
			JavaScriptSerializer serializer = new JavaScriptSerializer();
			this.m_clientListState = serializer.DeserializeObject(fieldsValue) as Dictionary<string, object>;
            IDictionaryEnumerator enumerator = (IDictionaryEnumerator) this.m_clientListState.GetEnumerator();
            while (enumerator.MoveNext())
            {
                // Only the DocIDs key is read here. Other keys stay in the dictionary and remain
                // visible through ClientListState.
                if (((string)enumerator.Key).Equals("DocIDs"))
                {
                    int count = 0;
                    object[] docs = (object[])enumerator.Value;
                    foreach (Dictionary<string,object> doc in docs)
                    {
                       IDictionaryEnumerator  docEnum=(IDictionaryEnumerator )doc.GetEnumerator();
                       ImGearSelectionPage spage = new ImGearSelectionPage();
                         // Each key of a selection entry is visited once, and DID and PGN are then
                         // read from the dictionary by name. An entry missing either key leaves
                         // that property as the new ImGearSelectionPage set it.
                         while (docEnum.MoveNext())
                         {
                             if (((string)docEnum.Key).Equals("DID"))
                             {
                                 spage.DocumentIdentifier= A.EncodingUtility.DecodeUrlToken((string)doc["DID"]);
                             }else if(((string)docEnum.Key).Equals("PGN"))
                             {
                                 // Convert.ToInt32 accepts the int or decimal the serializer
                                 // produces for a JSON number, and it also parses a numeric
                                 // string.
                                 spage.PageNumber = Convert.ToInt32(doc["PGN"]);
                             }
                         }
                        // Entries are appended without clearing SelectedPages first, and one is
                        // added per array element even when the element has neither key.
                        SelectedPages.Add(spage);
                    }
                }
            }
		}

        #pragma warning disable 1591
        [EditorBrowsable(EditorBrowsableState.Never)]
		#pragma warning restore 1591
        protected override void OnInit(EventArgs e)
        {

            base.OnInit(e);

            // RegisterRequiresPostBack makes ASP.NET call LoadPostData on every postback even
            // though no posted field is named after the control's UniqueID. This is how the hidden
            // state field gets read.
            this.Page.RegisterRequiresPostBack(this);
        }

        #pragma warning disable 1591
        [EditorBrowsable(EditorBrowsableState.Never)]
		#pragma warning restore 1591
        protected override void OnPreRender(EventArgs e)
		{
			if (!this.DesignMode)
			{
				// Outside design mode a ScriptManager is required. Without one, the page fails
				// here with HttpException before anything renders.
				ScriptManager current = ScriptManager.GetCurrent(this.Page);
				if (current == null)
				{
					throw new HttpException(Constants.ExceptionScriptManager);
				}

				// Registering the control in PreRender lets ScriptManager emit its script
				// references. The descriptors are registered later, in RenderContents.
				current.RegisterScriptControl<ImGearThumbnailList>(this);
				// The hidden field is registered with an empty initial value on every render. The
				// client fills it, and LoadPostData reads it on the next postback.
				ScriptManager.RegisterHiddenField(this, this.ClientListStateKey, string.Empty);
			}

			base.OnPreRender(e);
        }

        #pragma warning disable 1591
        [EditorBrowsable(EditorBrowsableState.Never)]
		#pragma warning restore 1591
        protected override void RenderContents(HtmlTextWriter writer)
        {
            if (!this.DesignMode)
            {
                ScriptManager current = ScriptManager.GetCurrent(this.Page);
                if (current != null)
                {
                    // ScriptManager gathers the descriptors at this point through
                    // GetScriptDescriptors. This call is what rewrites ImageServicePath before
                    // GenerateClientScript reads it below.
                    current.RegisterScriptDescriptors(this);
                }
            }
            int docCount;

            // Nothing is written when there is no current HTTP context. Otherwise a div carrying
            // the control's Width and Height as attributes wraps the output.
            if ((HttpContext.Current != null))
            {
                writer.AddAttribute(HtmlTextWriterAttribute.Width, Width.ToString());
                writer.AddAttribute(HtmlTextWriterAttribute.Height, Height.ToString());
                writer.RenderBeginTag(HtmlTextWriterTag.Div);
                docCount = m_DocMaxWidthHeights.Count;
                if (!string.IsNullOrEmpty(DocumentIdentifierField))
                {
                    // With an identifier field set, a noscript element containing an empty img
                    // element is written inside the sized div.
                    writer.RenderBeginTag(HtmlTextWriterTag.Noscript);
                    Uri uri;

                    if (HttpContext.Current != null)
                    {
                        uri = new Uri(HttpContext.Current.Request.Url, Constants.RESTfulSuffix);
                        string absoluteUri = uri.AbsoluteUri;
                    }
                    else
                    {
                        this.ResolveUrl(Constants.DefaultWCFServicePath);
                    }

                    if (!this.ImageServicePath.StartsWith(Constants.FileBasedPathPrefix, StringComparison.Ordinal) && this.ImageServicePath.EndsWith(Constants.RESTfulSuffix, StringComparison.OrdinalIgnoreCase))
                    {
                        if (this.ImageServicePath.StartsWith(Constants.RESTfulPathPrefix, StringComparison.OrdinalIgnoreCase) || this.ImageServicePath.StartsWith(Constants.RESTfulPath, StringComparison.OrdinalIgnoreCase))
                        {
                            string absoluteUri = this.ResolveUrl(this.ImageServicePath);
                        }
                        else
                        {
                            string absoluteUri = PageView.GetServiceAbsoluteUrl(this.ImageServicePath);
                        }
                    }
                    else if (!string.IsNullOrEmpty(this.ImageServicePath))
                    {
                        PageView.GetServiceAbsoluteUrl(this.ImageServicePath);
                    }
                    writer.RenderBeginTag(HtmlTextWriterTag.Img);
                    writer.RenderEndTag();
                    writer.RenderEndTag();
                }

                // Thumbnail markup is not written to the writer. GenerateClientScript registers it
                // as a startup script, and only when binding produced at least one entry.
                if (this.m_DocMaxWidthHeights.Count > 0)
                {
                    if ((HttpContext.Current != null))
                    {
                        this.GenerateClientScript();
                    }
                }
                writer.RenderEndTag();

                // Child controls render after the sized div is closed, still inside the outer div.
                base.RenderContents(writer);

            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        private void GenerateClientScript()
        {
            // contentScript collects one dt element per entry. Each entry, including a page-mode
            // entry without an identifier, is followed by the text "</dt>", then ClientID and an
            // underscore.
            string contentScript = "";

           
            int docCount;
            if (this.m_DocMaxWidthHeights.Count > 0)
            {
                // DataBindingType is read at render time, while the page-level fields were filled
                // according to its value during binding. Keeping it unchanged between the two
                // steps keeps the attributes and the stored data in step.
                if (this.DataBindingType == ImGearDataBindingType.Document)
                {
                    for (docCount = 0; docCount < this.m_DocMaxWidthHeights.Count; docCount++)
                    {
                        WidthHeight widthHeight = this.m_DocMaxWidthHeights[docCount];
                        if (this.IncludeAllPages)
                        {
                            // Document mode always writes page "0" and an empty page caption, with
                            // _SP set to the already resolved service path. For example, a
                            // document "a.tif" yields an opening tag beginning _D="a.tif" _P="0".
                            contentScript = contentScript + "<dt _D=\"" + EncodeClientAttributeValue(widthHeight.DocumentIdentifier) + ("\" _P=\"" + "0" + "\" _SP=\"" + EncodeClientAttributeValue(this.ImageServicePath) + ("\" _PGCAP=\"" + "" + "\" "));
                        }
                        else
                        {
                            contentScript = contentScript + "<dt _D=\"" + EncodeClientAttributeValue(widthHeight.DocumentIdentifier) + ("\" _P=\"" + "0" + "\" _SP=\"" + EncodeClientAttributeValue(this.ImageServicePath) + ("\" _PGCAP=\"" + "" + "\" "));
                        }
                        if (!string.IsNullOrEmpty(this.OnPageAddFailed))
                        {
                            // When set, the add-failed handler name is repeated on each document
                            // entry as _FPAE.
                            contentScript = contentScript + " _FPAE=\"" + EncodeClientAttributeValue(this.OnPageAddFailed) + "\" ";
                        }
                        // _DCAP is written only for a non-empty caption, so the client sees no
                        // attribute rather than an empty one.
                        if (!string.IsNullOrEmpty(widthHeight.DocumentCaption))
                        {
                            contentScript = contentScript + "_DCAP=\"" + EncodeClientAttributeValue(widthHeight.DocumentCaption) + "\"";
                        }
                        contentScript = contentScript + ">";
                        contentScript = contentScript + "</dt>" + this.ClientID + "_";

                    }
                }
                else if (this.DataBindingType == ImGearDataBindingType.Page)
                {

                    // pageNoInt and foundID are declared outside the loop. foundID is reset to
                    // false after every match so that one selected entry does not mark the
                    // following entries as selected. An entry whose page number fails to parse
                    // is never matched against the selection.
                    string pageNum = "" ;
                    int pageNoInt = 0 ;
                    bool foundID = false;
                    for (docCount = 0; docCount < this.m_DocMaxWidthHeights.Count; docCount++)
                    {
                        pageNum = "";
                        bool pageNoParsed = false;
                        WidthHeight widthHeight = this.m_DocMaxWidthHeights[docCount];
                        // Page mode writes an opening tag only for entries that carry a document
                        // identifier. Entries without one get only the trailing text appended
                        // after this if/else.
                        if (!string.IsNullOrEmpty(widthHeight.DocumentIdentifier))
                        {
                            // With no page number, pageNum stays empty, so _P is written empty and
                            // the entry is never matched against the selection.
                            if (!string.IsNullOrEmpty(widthHeight.PageNumber))
                            {
                                pageNum = widthHeight.PageNumber;
                                try
                                {
                                    // Surrounding whitespace is trimmed, so " 3 " parses to 3. A
                                    // non-numeric value such as "x" throws, is traced, and leaves
                                    // pageNoParsed false, while pageNum still carries the raw text
                                    // into _P.
                                    pageNoInt = Convert.ToInt32(pageNum.Trim());
                                    pageNoParsed = true;
                                }
                                catch (Exception ex)
                                {
                                    if (Tracing.GetInstance() != null)
                                    {
                                        if (Tracing.GetInstance().IsTracingEnabled(System.Diagnostics.SourceLevels.Information))
                                        {
                                            string logMessage = string.Format(CultureInfo.InvariantCulture, "Exception raised" +ex.Message);
                                            Tracing.GetInstance().TraceInformation(logMessage);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                if (Tracing.GetInstance() != null)
                                {
                                    if (Tracing.GetInstance().IsTracingEnabled(System.Diagnostics.SourceLevels.Information))
                                    {
                                        string logMessage = string.Format(CultureInfo.InvariantCulture, "Page Number is null -unreachable code");
                                        Tracing.GetInstance().TraceInformation(logMessage);
                                    }
                                }
                            }

                            // The selection loop stops at the first match. foundID is set only
                            // inside this loop and is reset once the selected tag has been
                            // written.
                            if (this.SelectedPages.Count > 0)
                            {
                                foreach (ImGearSelectionPage sp in this.SelectedPages)
                                {
                                    ImGearSelectionPage page = sp;
                                    // An entry is selected when both its identifier, compared with
                                    // case-sensitive string Equals, and its parsed page number
                                    // match one selection. For example, selection ("a.tif", 2)
                                    // marks the entry with identifier "a.tif" and page "2", but
                                    // not the same identifier with page "3".
                                    if (page.DocumentIdentifier.Equals(widthHeight.DocumentIdentifier))
                                    {
                                        if (pageNoParsed && page.PageNumber == pageNoInt)
                                        {
                                            foundID = true;
                                            break;
                                        }
                                    }
                                }
                            }
                            if (foundID)
                            {
                                // Selected and unselected entries carry the same attributes, with
                                // _GD="1" and the raw page string in _P. Only the selected branch
                                // adds class="dt-selected".
                                contentScript = contentScript + "<dt _D=\"" + EncodeClientAttributeValue(widthHeight.DocumentIdentifier) + ("\" _GD=\"" + "1" + "\" _SP=\"") + EncodeClientAttributeValue(this.ImageServicePath) + "\" ";
                                contentScript = contentScript + "_P=\"" + EncodeClientAttributeValue(pageNum) + "\" ";

                                contentScript = contentScript + " _PGCAP=\"" + EncodeClientAttributeValue(widthHeight.PageCaption) + "\" ";
                                contentScript = contentScript + "class=\"dt-selected\" ";
                                foundID = false;

                            }
                            else
                            {
                                contentScript = contentScript + "<dt _D=\"" + EncodeClientAttributeValue(widthHeight.DocumentIdentifier) + ("\" _GD=\"" + "1" + "\" _SP=\"") + EncodeClientAttributeValue(this.ImageServicePath) + "\" ";
                                contentScript = contentScript + "_P=\"" + EncodeClientAttributeValue(pageNum) + "\" ";
                                contentScript = contentScript + " _PGCAP=\"" + EncodeClientAttributeValue(widthHeight.PageCaption) + "\" ";
                            }
                            if (!string.IsNullOrEmpty(widthHeight.DocumentCaption))
                            {
                                contentScript = contentScript + "_DCAP=\"" + EncodeClientAttributeValue(widthHeight.DocumentCaption) + "\"";
                            }
                            // This closes the opening tag; the dt element has no content of its
                            // own.
                            contentScript = contentScript + ">";
                        }
                        else
                        {
                            if (Tracing.GetInstance() != null)
                            {
                                if (Tracing.GetInstance().IsTracingEnabled(System.Diagnostics.SourceLevels.Information))
                                {
                                    string logMessage = string.Format(CultureInfo.InvariantCulture, "Document Id is null unreachable code");
                                    Tracing.GetInstance().TraceInformation(logMessage);
                                }
                            }
                        }
                        contentScript = contentScript + "</dt>" + this.ClientID + "_";
                    }
                }
            }


            // A new GUID for each call gives the script variables, the target element id and the
            // startup-script key a shared suffix, so registrations from separate calls use
            // different keys.
            Guid guidKey = Guid.NewGuid();
            string suffix = guidKey.ToString("N");
            // Double quotes in the markup are escaped so that it fits inside a JavaScript string
            // literal; attribute values hold no raw quotes, because encoding already turned them
            // into entities. The script finds the element with id ThumbnailListID plus the suffix
            // and sets its innerHTML to a div with that same id wrapping the markup. On an
            // exception, it writes the message into an element with _exceptionName appended to
            // that id, if one exists.
            string scriptBlock1 = "(function() {    var suffix=\"" + suffix + ("\";    var html=\"" + contentScript.Replace("\"", "\\\"")) + ("\";    var imageDivID=\"ThumbnailListID" + suffix) +
                                  "\";    var thumbnailsHTML=\"<div id='\"+imageDivID+\"'>\"+html+\"</div>\";" +
                                  "    var myError2; try{ var el = document.getElementById(imageDivID);el.innerHTML=thumbnailsHTML}catch(ex){ myError2= \"myError2: \" + ex.message; var el = document.getElementById(imageDivID + \"_exceptionName\"); if(el) {el.innerHTML=myError2;} } }());";
            // After the self-invoking function, the block also declares thumbnailListSuffix at the
            // top level of the script, holding the same suffix.
            string scriptBlock2 = "    var thumbnailListSuffix=\"" + suffix + "\" ";
            string scriptBlock3 = scriptBlock1 + " " + scriptBlock2;
            // The startup script is registered under typeof(string) and the suffixed key. Passing
            // true for addScriptTags makes ScriptManager wrap the block in a script element.
            ScriptManager.RegisterStartupScript(this, typeof(string), "ThumbnailListClient" + suffix, scriptBlock3, true);

        }

        private static string EncodeClientAttributeValue(string value)
        {
            // HTML attribute encoding runs first and JavaScript string encoding second, because
            // the value ends up as an attribute inside a JavaScript string literal. For example,
            // C:\x keeps its backslash through the first step and becomes C:\\x in the second,
            // which the literal turns back into C:\x; a quote in a caption becomes &quot;.
            return HttpUtility.JavaScriptStringEncode(HttpUtility.HtmlAttributeEncode(value));
        }
       
    }
}
