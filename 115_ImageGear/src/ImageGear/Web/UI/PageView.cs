/*
 * Implements an ASP.NET script control that renders a div and hands a client-side viewer its
 * settings, and keeps that viewer's state across postbacks. On each request the validated server
 * properties are sent to the client through GetScriptDescriptors, and GetScriptReferences picks
 * the script resources. RenderContents writes a noscript image fallback and calls Init_2, which
 * registers a startup script carrying the state string that RenderJson builds, including
 * annotation XML read through ArtConnection. On postback, the RegisterRequiresPostBack call in
 * OnInit makes LoadPostData run. LoadPostData passes the hidden field registered in OnPreRender to
 * LoadClientViewerState, which copies the values back into properties and, in ReadWrite mode,
 * writes the posted markup XML. The ClientViewerState dictionary is shared: it is filled from the
 * post and then cleared and rebuilt by RenderJson.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Text;
using System.Web;
using System.Web.Script.Serialization;
using System.Web.UI;
using System.Web.UI.HtmlControls;

using ImageGear.Web.Services;


namespace ImageGear.Web.UI
{
    /// <summary>
    /// The Web PageView control is a web control that renders multipage documents 
    /// such as FAX, TIFF, PS, PDF(requires optional extra classes), GIF, APNG, WMF (with optional extra classes), EMF (with optional extra classes), and VIFF (Khoros file formats). 
    /// Users interact with the PageView control to view, navigate the document, mark up the image and change the magnification from client side using JavaScript.
    /// </summary>
    [ToolboxData("<{0}:PageView runat=server Width=\"300px\" Height=\"300px\"></{0}:PageView>")]
    [ToolboxBitmap(typeof(PageView), "PageView.ico")]
    [Designer(@"ImageGear.Web.UI.ViewerDesigner,ImageGear21.Web")]
    public class PageView : ScriptControl, INamingContainer, IPostBackDataHandler
    {
        #region local variables
        #region C# variables
        /// <summary>
        /// The current viewer state.
        /// </summary>
        private Dictionary<string, Object> clientViewerState;
        /// <summary>
        /// Last value of the posted state field seen by LoadPostData, used to decide whether it
        /// reports a change; it starts as an empty string rather than null.
        /// </summary>
        private string postValue = string.Empty;
        /// <summary>
        /// Flying Magnifier magnification. Value between 1.5 and 8.0.
        /// </summary>
        private double magnifierMagnification;
        /// <summary>
        /// Flying Magnifier width. Value between 25 and 500.
        /// </summary>
        private int magnifierWidth;
        /// <summary>
        /// Flying Magnifier height. Value between 25 and 500.
        /// </summary>
        private int magnifierHeight;
        /// <summary>
        /// Client side mouse tool.
        /// </summary>
        private MouseTool mouseTool;
        /// <summary>
        /// Fit type.
        /// </summary>
        private FitType imageFitType;
        /// <summary>
        /// Presentation quality. Value between 0 (poor) and 100 (best).
        /// </summary>
        private int presentationQuality;
        /// <summary>
        /// Scroll bars.
        /// </summary>
        private ScrollBars scrollBars;
        /// <summary>
        /// Viewing rectangle.
        /// </summary>
        private RectangleF paintRectangle;
        /// <summary>
        /// Rotation value.
        /// </summary>
        private Rotation viewRotationDegreesClockwise;
        /// <summary>
        /// ArtEnableOption value. Options for displaying and/or saving annotations.
        /// </summary>
        private ArtEnableOption artEnableMode;
        /// <summary>
        /// Client log level.
        /// </summary>
        private ClientDebugErrorLevel clientDebugLevel;
        /// <summary>
        /// The Markups XML.
        /// </summary>
        private string markupsXml;
        #endregion
        #region VB.NET variables
        /// <summary>
        /// Identifies the image file path or database field value to ViewerControl.
        /// </summary>
        private string m_currentDocumentIdentifier;
        /// <summary>
        /// The current page number.
        /// </summary>
        private int m_currentPageNumber;
        /// <summary>
        /// The URL of ImageGearService.svc
        /// </summary>
        private string m_imageHandlerUrl;
        /// <summary>
        /// True if the image is displayed mirrored.
        /// </summary>
        private bool m_mirror;
        /// <summary>
        /// True if context menu is enabled.
        /// </summary>
        private bool enableContextMenu;
        /// <summary>
        /// The vector formats rendering.
        /// </summary>
        private VectorFormatsRendering vectorFormatsRendering;
        #endregion
        #endregion

        #region ctor
        /// <summary>
        /// The ctor.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public PageView()
            : base()
        {
            // These defaults match the DefaultValue attributes of the matching properties. The
            // magnifier fields stay at 0 here, which is outside their valid ranges, so their
            // getters return 3.0, 250 and 150 until a setter is called.
            mouseTool = MouseTool.RectangleZoom;
            scrollBars = ScrollBars.Auto;
            imageFitType = FitType.FullWidth;
            m_imageHandlerUrl = "/ImageGearService.svc";
            presentationQuality = 50;
            m_currentDocumentIdentifier = string.Empty;
            artEnableMode = ArtEnableOption.ReadWrite;
            enableContextMenu = true;
            vectorFormatsRendering = VectorFormatsRendering.SVG;
            // Outside a request there is no Context to read the user agent from, so a fixed 226 by
            // 254 size is applied and the tracing below is skipped.
            if (HttpContext.Current == null)
            {
                Height = 226;
                Width = 254;
                return;
            }
            // Within a request only a size that is still empty gets the default, so dimensions
            // already present on the control are kept.
            if (Height.IsEmpty) Height = 226;
            if (Width.IsEmpty) Width = 254;
            // User agent and browser capability details are logged only when the tracer exists and
            // information level is enabled; both messages are formatted with strings fetched by
            // index from A.YBF.B.
            if (Tracing.D() != null)
            {
                if (Tracing.D().K(SourceLevels.Information))
                {
                    Tracing.D().I(string.Format(CultureInfo.InvariantCulture, A.YBF.B(5722), this.Context.Request.UserAgent));
                    HttpBrowserCapabilities browser = this.Context.Request.Browser;
                    Tracing.D().I(String.Format(CultureInfo.InvariantCulture, A.YBF.B(5791),
                           browser.Browser,
                           browser.EcmaScriptVersion,
                           browser.Crawler));
                }
            }
        }
        #endregion ctor

        #region VB.NET properties
        /// <summary>
        /// Gets or sets the current document identifier.
        /// </summary>
        [Browsable(true)]
        [Category("PageView Properties")]
        [Description("Refers to the image file path or database field value.")]
        public string DocumentIdentifier
        {
            // Holds the raw identifier; URLs and client state use EncodedDocumentIdentifier
            // instead, and LoadClientViewerState sets this by decoding the posted token.
            get { return this.m_currentDocumentIdentifier; }
            set { this.m_currentDocumentIdentifier = value; }
        }

        /// <summary>
        /// Gets an encoded DocumentIdentifier value.
        /// </summary>
        [Category("PageView Properties")]
        [Browsable(true)]
        [Description("A read only encoded DocumentIdentifier value.")]
        public string EncodedDocumentIdentifier
        {
            get
            {
                // Null and empty both yield null rather than an encoded empty token, so callers
                // that build URLs check DocumentIdentifier first.
                if (!String.IsNullOrEmpty(this.DocumentIdentifier))
                {
                    return A.EncodingUtility.EncodeUrlToken(DocumentIdentifier);
                }

                return null;
            }
        }

        /// <summary>
        ///Gets or sets the page number to display.
        /// </summary>
        [Category("PageView Properties")]
        [Browsable(true)]
        [Description("The page number of a multipage document to be displayed. A single page document has a value zero.")]
        [DefaultValue(0)]
        public int PageNumber
        {
            // No range check is applied here; the value is sent to the client, used in the image
            // URL and passed to ArtConnection reads and writes.
            get { return m_currentPageNumber; }
            set { m_currentPageNumber = value; }
        }

        /// <summary>
        /// Gets or sets the absolute URL to the ImageGearService.svc.
        /// </summary>
        [Category("PageView Properties")]
        [Browsable(true)]
        [DefaultValue("")]
        [Description("A string containing a fully qualified URL (absolute URL) to the Image Service (ImageGearService.svc). A relative URL is not recommended.")]
        public string ImageHandlerUrl
        {
            // Raw value only; GetScriptDescriptors and RenderContents turn it into an absolute URL
            // at render time.
            get { return this.m_imageHandlerUrl; }
            set { this.m_imageHandlerUrl = value; }
        }

        /// <summary>
        /// Gets or sets the magnification; default is 3. 
        /// </summary>
        [Category("PageView Properties")]
        [Browsable(true)]
        [DefaultValue(3.0)]
        [Description("Magnification of the flying magnifier. The value should be in the range 1.5 to 8.0.")]
        public double MagnifierMagnification
        {
            get
            {
                // An out-of-range stored value, including the unset 0 from construction, is
                // overwritten with 3.0 and returned, so the getter can change state.
                if (this.magnifierMagnification >= 1.5 && this.magnifierMagnification <= 8.0)
                {
                    return this.magnifierMagnification;
                }
                else
                {
                    this.magnifierMagnification = 3.0;
                    return this.magnifierMagnification;
                }
            }

            set
            {


                // Bounds are inclusive: 1.5 and 8.0 are accepted, while 1.49 throws and leaves the
                // old value in place.
                if (value < 1.5d || value > 8.0d)
                {
                    throw new ArgumentOutOfRangeException("value", "The value must be in the range 1.5 to 8.0.");
                }

                this.magnifierMagnification = value;
            }
        }

        /// <summary>
        /// Gets or sets Flying Magnifier width (pixels); default is 250.
        /// </summary>
        [Category("PageView Properties")]
        [Browsable(true)]
        [DefaultValue(250)]
        [Description("Flying magnifier width in window pixels in the range between 25 and 500")]
        public int MagnifierWidth
        {
            get
            {
                // Unlike the magnification and height getters, this fallback returns 250 without
                // writing it back to the field.
                if (this.magnifierWidth >= 25 && this.magnifierWidth <= 500)
                {
                    return this.magnifierWidth;
                }
                else
                {
                    return 250;
                }
            }

            set
            {

                // Inclusive range: 25 and 500 are stored, while 24 or 501 throw
                // ArgumentOutOfRangeException.
                if (value < 25 || value > 500)
                {
                    throw new ArgumentOutOfRangeException("value", "The value must be in the range 25 to 500.");
                }

                this.magnifierWidth = value;
            }
        }

        /// <summary>
        /// Gets or sets Flying Magnifier height (pixels); default is 150.
        /// </summary>
        [Category("PageView Properties")]
        [Browsable(true)]
        [DefaultValue(150)]
        [Description("Flying magnifier height in window pixels in the range between 25 and 500.")]
        public int MagnifierHeight
        {
            get
            {
                // An unset or out-of-range height is replaced in the field by 150 before being
                // returned.
                if (this.magnifierHeight >= 25 && this.magnifierHeight <= 500)
                {
                    return this.magnifierHeight;
                }
                else
                {
                    this.magnifierHeight = 150;
                    return this.magnifierHeight;
                }
            }

            set
            {

                if (value < 25 || value > 500)
                {
                    throw new ArgumentOutOfRangeException("value", "The value must be in the range 25 to 500.");
                }

                this.magnifierHeight = value;
            }
        }

        /// <summary>
        /// Gets or sets MouseTool.
        /// </summary>
        [Category("PageView Properties")]
        [Browsable(true)]
        [DefaultValue(MouseTool.RectangleZoom)]
        [Description("An enumeration value which represents the behavior of the left mouse button.")]
        public MouseTool MouseTool
        {
            get
            {
                return this.mouseTool;
            }

            set
            {
                // Validation is by numeric value, so any integer from 0 through 13 cast to
                // MouseTool is accepted whether or not it names a member.
                if (!((int)value >= 0 && (int)value <= 13))
                {
                    throw new ArgumentOutOfRangeException("value", "The value must be one of the enumeration values.");
                }

                this.mouseTool = value;
            }
        }

        /// <summary>
        /// Gets or sets FitType.
        /// </summary>        
        [Category("PageView Properties")]
        [Browsable(true)]
        [DefaultValue(FitType.FullWidth)]
        [Description("An enumeration value which represents the initial Fit Type for the image to be displayed in the Viewer control.")]
        public FitType ImageFitType
        {
            get
            {
                return this.imageFitType;
            }

            set
            {
                // The enumeration's zero value is allowed in addition to the five named members;
                // any other cast integer throws.
                if (value != FitType.FullHeight && value != FitType.OneToOne && value != default(FitType) &&
                    value != FitType.FullWidth && value != FitType.Rectangle && value != FitType.ActualSize)
                {
                    throw new ArgumentOutOfRangeException("value", "The value must be one of the enumeration values.");
                }

                this.imageFitType = value;
            }
        }

        /// <summary>
        /// Gets or sets PresentationQuality; default is 50.
        /// </summary>
        [Category("PageView Properties")]
        [Browsable(true)]
        [DefaultValue(50)]
        [Description("An integer value ranging between 0 and 100 (0=poor quality)")]
        public int PresentationQuality
        {
            get
            {
                // An out-of-range stored value is reset to 50 in the field and returned.
                if (this.presentationQuality >= 0 && this.presentationQuality <= 100)
                {
                    return this.presentationQuality;
                }
                else
                {
                    this.presentationQuality = 50;
                    return this.presentationQuality;

                }
            }

            set
            {
                if (value < 0 || value > 100)
                {
                    throw new ArgumentOutOfRangeException("value", "The value must be in the range 0 to 100.");
                }

                this.presentationQuality = value;
            }
        }

        /// <summary>
        /// Gets or sets ScrollBars; default is Auto.
        /// </summary>
        [Category("PageView Properties")]
        [Browsable(true)]
        [DefaultValue(ScrollBars.Auto)]
        [Description("The type of scroll bars to display in the Viewer control.")]
        public ScrollBars ScrollBars
        {
            get
            {
                return this.scrollBars;
            }

            set
            {
                // Only three members are accepted; other cast values throw.
                if (value != ScrollBars.Auto && value != ScrollBars.Both && value != ScrollBars.None)
                {
                    throw new ArgumentOutOfRangeException("value", "The value must be one of the enumeration values.");
                }

                this.scrollBars = value;
            }
        }

        /// <summary>
        /// Gets or sets the viewing rectangle.
        /// </summary>
        [Category("PageView Properties")]
        [Browsable(true)]
        [DefaultValue(typeof(System.Drawing.RectangleF), @"0, 0, 0, 0")]
        [Description("The PageView Rectangle coordinates for display.")]
        [EditorBrowsable(EditorBrowsableState.Always)]
        public RectangleF ViewRectangle
        {
            get
            {
                return this.paintRectangle;
            }

            set
            {
                // The float rectangle is mirrored into VRect as decimals for RenderJson, with
                // VRect created on first use. A NaN or infinite coordinate makes the decimal cast
                // throw OverflowException after paintRectangle has already been updated.
                this.paintRectangle = value;
                if (this.VRect == null)
                    this.VRect = new A.SBF();
                this.VRect.X = (decimal)value.X;
                this.VRect.Y = (decimal)value.Y;
                this.VRect.Width = (decimal)value.Width;
                this.VRect.Height = (decimal)value.Height;
            }
        }

        /// <summary>
        /// Gets or sets ViewRotationDegreesClockwise.
        /// </summary>
        [Category("PageView Properties")]
        [Browsable(true)]
        [DefaultValue(Rotation.RotateNone)]
        [Description("This property enables you to provide rotation angle for viewing image in the PageView Control.")]
        public Rotation ViewRotationDegreesClockwise
        {
            get
            {
                return this.viewRotationDegreesClockwise;
            }

            set
            {

                // Only the four quarter-turn members are accepted; any other cast value throws.
                if (value != Rotation.Rotate270 && value != Rotation.Rotate180 && value != Rotation.Rotate90 && value != Rotation.RotateNone)
                {
                    throw new ArgumentOutOfRangeException("value", "The value must be one of the enumeration values.");
                }

                this.viewRotationDegreesClockwise = value;
            }
        }

        /// <summary>
        /// Gets or sets ViewMirror; default is false. 
        /// </summary>
        [Category("PageView Properties")]
        [Browsable(true)]
        [DefaultValue(false)]
        [Description("Gets or sets a value indicating whether Image mirror setting is required.")]
        public bool ViewMirror
        {
            get
            {
                return m_mirror;
            }

            set
            {
                m_mirror = value;
            }
        }

        /// <summary>
        /// Gets or sets ArtEnableMode.
        /// </summary>
        [Category("PageView Properties")]
        [Browsable(true)]
        [DefaultValue(ArtEnableOption.ReadWrite)]
        [Description("An enumeration value representing options for displaying and/or saving annotations.")]
        public ArtEnableOption ArtEnableMode
        {
            get
            {
                return this.artEnableMode;
            }

            set
            {
                // Not validated. This mode decides which scripts load, whether ClientArtEnable is
                // sent, whether RenderJson reads markup and whether LoadClientViewerState writes
                // it.
                this.artEnableMode = value;
            }
        }


        /// <summary>
        /// Gets or sets a value indicating whether the context menu is enabled or not.
        /// </summary>
        /// <value><c>true</c> if Context Menu is enabled; otherwise, <c>false</c>.</value>
        [Category("PageView Properties")]
        [Browsable(true)]
        [DefaultValue(true)]
        [Description("Gets or sets a value indicating wheter control context menu is visibile.")]
        public Boolean IsContextMenuEnabled
        {
            get
            {
                return enableContextMenu;
            }

            set
            {
                // Also sent as the contextMenu descriptor property and included in the client
                // state string.
                enableContextMenu = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating the way of vector format image rendering.
        /// </summary>
        [Category("PageView Properties")]
        [Browsable(true)]
        [DefaultValue(VectorFormatsRendering.SVG)]
        [Description("Gets or sets a value indicating the way of vector format images rendering.")]
        public VectorFormatsRendering VectorFormatsRendering
        {
            get
            {
                return this.vectorFormatsRendering;
            }

            set
            {
                // RenderJson sends 'Raster' only for the Raster member and 'SVG' for every other
                // value.
                this.vectorFormatsRendering = value;
            }
        }
        #endregion

        #region Client events
        /// <summary>
        /// Gets or sets OnPropertyChanged.
        /// </summary>
        [Category("Client PageView Control Events")]
        [Description("A user defined Javascript event handler to receive a call to the propertyChanged event.")]
        public string OnPropertyChanged { get; set; }

        /// <summary>
        /// Gets or sets OnPageOpening.
        /// </summary>
        [Category("Client PageView Control Events")]
        [Description("A user defined Javascript event handler to receive a call to the Client imageOpening Event.")]
        public string OnPageOpening { get; set; }

        /// <summary>
        /// Gets or sets OnPageOpened.
        /// </summary>
        [Category("Client PageView Control Events")]
        [Description("A user defined Javascript event handler to receive a call to the Client pageOpened Event.")]
        public string OnPageOpened { get; set; }

        /// <summary>
        /// Gets or sets OnPageOpenFailed.
        /// </summary>
        [Category("Client PageView Control Events")]
        [Description("A user defined Javascript event handler to receive a call to the Client pageOpenFailed Event.")]
        public string OnPageOpenFailed { get; set; }

        /// <summary>
        /// Gets or sets OnArtPageOpenFailed.
        /// </summary>
        [Category("Client PageView Control Events")]
        [Description("A user defined Javascript event handler to receive a call to the Client artPageOpenFailed Event.")]
        public string OnArtPageOpenFailed { get; set; }

        /// <summary>
        /// Gets or sets OnPageClosed.
        /// </summary>
        [Category("Client PageView Control Events")]
        [Description("A user defined Javascript event handler to receive a call to the Client imageClosed Event.")]
        public string OnPageClosed { get; set; }

        /// <summary>
        /// Gets or sets OnMouseDown.
        /// </summary>
        [Category("Client PageView Control Events")]
        [Description("A user defined Javascript event handler to receive a call to the Client mouseDown Event.")]
        public string OnMouseDown { get; set; }

        /// <summary>
        /// Gets or sets OnMouseUp.
        /// </summary>
        [Category("Client PageView Control Events")]
        [Description("A ser defined Javascript event handler to receive a call to the Client mouseUp Event.")]
        public string OnMouseUp { get; set; }

        /// <summary>
        /// Gets or sets OnMouseMove.
        /// </summary>
        [Category("Client PageView Control Events")]
        [Description("A user defined Javascript event handler to receive a call to the Client mouseMove Event.")]
        public string OnMouseMove { get; set; }

        /// <summary>
        /// Gets or sets OnMarkCreating.
        /// </summary>
        [Category("Client PageView Control Events")]
        [Description("A user defined Javascript event handler to receive the Client markCreating Event.")]
        public string OnMarkCreating { get; set; }

        /// <summary>
        /// Gets or sets OnMarkAdded.
        /// </summary>
        [Category("Client PageView Control Events")]
        [Description("A user defined Javascript event handler to receive the Client markAdded Event.")]
        public string OnMarkAdded { get; set; }

        /// <summary>
        /// Gets or sets OnMarkChanged.
        /// </summary>
        [Category("Client PageView Control Events")]
        [Description("A user defined Javascript event handler to receive the Client markChanged Event.")]
        public string OnMarkChanged { get; set; }

        /// <summary>
        /// Gets or sets OnMarkRemoved.
        /// </summary>
        [Category("Client PageView Control Events")]
        [Description("A user defined Javascript event handler to receive the Client markRemoved Event.")]
        public string OnMarkRemoved { get; set; }

        /// <summary>
        /// Gets or sets OnMarkReordered.
        /// </summary>
        [Category("Client PageView Control Events")]
        [Description("A user defined Javascript event handler to receive the Client markReordered Event.")]
        public string OnMarkReordered { get; set; }

        /// <summary>
        /// Gets or sets OnMarkSelectionChanged.
        /// </summary>
        [Category("Client PageView Control Events")]
        [Description("A user defined Javascript event handler to receive the Client markSelectionChanged Event.")]
        public string OnMarkSelectionChanged { get; set; }

        /// <summary>
        /// Gets or sets OnContextMenu.
        /// </summary>
        [Category("Client PageView Control Events")]
        [Description("A user defined Javascript event handler to receive the Client contextMenu Event.")]
        public string OnContextMenu { get; set; }

        /// <summary>
        /// Gets or sets OnMarksLoaded.
        /// </summary>
        [Category("Client PageView Control Events")]
        [Description("A user defined Javascript event handler to receive the Client marksLoaded Event.")]
        public string OnMarksLoaded { get; set; }
        #endregion Client events

        #region C# properties
        /// <summary>
        /// Internal usage only.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        internal A.SBF VRect { get; set; }

        /// <summary>
        /// Gets the client viewer state that is serialized and persisted on the client.
        /// </summary>
        /// <value>The client viewer state.</value>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected Dictionary<string, Object> ClientViewerState
        {
            get
            {
                // Created lazily, so the dictionary is never null for LoadClientViewerState or
                // RenderJson.
                if (this.clientViewerState == null)
                {
                    this.clientViewerState = new Dictionary<string, Object>();
                }
                return this.clientViewerState;
            }
        }

        /// <summary>
        /// Gets the key of the hidden field holding the client viewer state.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected string ClientViewerStateKey
        {
            get
            {
                // One name links the server and the browser: it names the hidden field registered
                // in OnPreRender, is sent to the client as clientViewerStateKey and is the field
                // LoadPostData reads. For a ClientID of Viewer1 it is Viewer1_clientviewerstate.
                return this.ClientID + "_clientviewerstate";
            }
        }

        /// <summary>
        /// Gets the tag key for the ScriptControl's outer element.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected override HtmlTextWriterTag TagKey
        {
            get
            {
                // The control's outer element is a div; RenderContents nests a second div inside
                // it.
                return System.Web.UI.HtmlTextWriterTag.Div;
            }
        }

        /// <summary>
        /// Gets or sets ClientDebug.
        /// </summary>
        [Category("Clientside Error logging Properties")]
        [Browsable(true)]
        [DefaultValue(false)]
        [Description("Gets or sets a value indicating whether the Client side error logging is enabled.")]
        public Boolean ClientDebug { get; set; }

        /// <summary>
        /// Gets or sets the client debug error level.
        /// </summary>
        [Category("Clientside Error logging Properties")]
        [Browsable(true)]
        [DefaultValue(ClientDebugErrorLevel.Production)]
        [Description("An enumeration value representing the amount of information the Client PageView control will log.")]
        public ClientDebugErrorLevel ClientDebugErrorLevel
        {
            get
            {
                return this.clientDebugLevel;
            }
            set
            {
                // Only the three named levels are stored; any other cast value throws.
                switch (value)
                {
                    case ClientDebugErrorLevel.Development:
                    case ClientDebugErrorLevel.Detailed:
                    case ClientDebugErrorLevel.Production:
                        this.clientDebugLevel = value;
                        break;
                    default:
                        throw new ArgumentOutOfRangeException("value", "The value must be one of the enumeration values.");
                }
            }
        }
        #endregion

        #region IPostBackDataHandler interface
        /// <summary>
        /// Raises a change event in response to a control state change that occurred between the previous and current posts to the server
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public virtual void RaisePostDataChangedEvent()
        {
            // Does nothing, but here only for interface compliance
        }

        /// <summary>
        /// Processes post data for a Web server control.
        /// </summary>
        /// <returns>
        /// true if the Web server control's state changed as a result of the post back; otherwise, false.
        /// </returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public virtual bool LoadPostData(string postDataKey, System.Collections.Specialized.NameValueCollection postCollection)
        {
            string formKey = (this.ClientID.ToString() + "_clientviewerstate");
            string s = this.Context.Request.Form[this.ClientID.ToString() + "_clientviewerstate"];

            // Only a non-empty state field is parsed, so the empty value that OnPreRender
            // registers leaves all properties as configured.
            if (!string.IsNullOrEmpty(postCollection[ClientViewerStateKey]))
            {
                this.LoadClientViewerState(postCollection[ClientViewerStateKey]);
            }

            // Change detection compares the field named from postDataKey with the value stored
            // from the previous call. Because a null newValue never equals the old value, a
            // missing field also reports a change and stores null.
            string oldValue = postValue;
            string newValue = postCollection[postDataKey + "_clientviewerstate"];
            if (oldValue == null || !oldValue.Equals(newValue))
            {
                postValue = newValue;
                return true;
            }
            return false;
        }
        #endregion

        /// <summary>
        /// Gets the service absolute URL for dediciated ImageGear handler.
        /// </summary>
        internal static string GetServiceAbsoluteUrl(string path)
        {
            string absoluteUrl;
            absoluteUrl = HttpContext.Current.Request.Url.Scheme +
            Uri.SchemeDelimiter +
            HttpContext.Current.Request.Url.Host +
            ":" +
            HttpContext.Current.Request.Url.Port;
            // appRoot is the application's virtual path, mapPath is the physical folder of the
            // site root and appPhysRoot is the application's physical folder.
            var appRoot = HttpRuntime.AppDomainAppVirtualPath;
            var mapPath = HttpContext.Current.Server.MapPath("/");
            var appPhysRoot = HttpContext.Current.Request.PhysicalApplicationPath;
            // A path not starting with '~' is taken relative to the application's physical folder:
            // leading slashes are trimmed and GetFullPath resolves any .. segments. If the result
            // no longer contains the site-root folder, an HttpException with status 500 is thrown.
            // Callers pass non-empty strings, since path[0] needs at least one character.
            if (path[0] != '~')
            {
                path = System.IO.Path.Combine(appPhysRoot, path.TrimStart('/'));
                path = System.IO.Path.GetFullPath(path);
                if (!path.Contains(mapPath))
                    throw new HttpException(500, "The Header value is Invalid; the absolute request path is outside the application directory.");

            }
            else if (!path.Contains(appRoot))
            {
                path = HttpContext.Current.Server.MapPath(path);
                path = System.IO.Path.GetFullPath(path);
                if (!path.Contains(mapPath))
                    throw new HttpException(500, "The Header value is Invalid; the absolute request path is outside the application directory.");

            }
            else
            {
                // The path contains the virtual app root, so it is mapped to a physical path
                // without the containment check.
                path = HttpContext.Current.Server.MapPath(path);

            }
            path = path.Replace(mapPath, appRoot);
            path = path.Replace("\\", "/");
            absoluteUrl = absoluteUrl + path;

            return absoluteUrl;
        }

        #region System.Web.UI.Control overrides
        #region Web.UI.ScriptControl overrides
        /// <summary>
        /// Gets a collection of ScriptDescriptor objects that represent ECMAScript (JavaScript) client components.
        /// </summary>
        /// <returns>An Object that provides script descriptors for the server control.</returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected override IEnumerable<ScriptDescriptor> GetScriptDescriptors()
        {
            //Handle the client part of PageView Control
            ScriptControlDescriptor descriptor = new ScriptControlDescriptor("ImageGear.Web.UI.ClientScripts.PageView", this.ClientID);
            // The array holds the same descriptor object that is filled in below, so the
            // properties and events added later are still returned.
            IEnumerable<ScriptDescriptor> descriptors = new ScriptDescriptor[] { descriptor };
            // The fallback resolves ImageGearService.svc against the current request URL, so it
            // sits in the same virtual folder as the requesting page; it is kept only when
            // ImageHandlerUrl is empty.
            Uri uri = new Uri(HttpContext.Current.Request.Url, "ImageGearService.svc");

            var finalHandlerUrl = uri.AbsoluteUri;

            // A value that does not start with "/" and ends with ImageGearService.svc goes through
            // ResolveUrl when it has an http or https prefix, and through GetServiceAbsoluteUrl
            // otherwise. Any other non-empty value, including the default /ImageGearService.svc,
            // goes through GetServiceAbsoluteUrl. RenderContents repeats this logic, so a change
            // must be made in both places.
            if ((!ImageHandlerUrl.StartsWith("/", StringComparison.Ordinal)) && (ImageHandlerUrl.EndsWith("ImageGearService.svc", StringComparison.OrdinalIgnoreCase)))
            {
                if (ImageHandlerUrl.StartsWith("https://", StringComparison.OrdinalIgnoreCase) ||
                    ImageHandlerUrl.StartsWith("http://", StringComparison.OrdinalIgnoreCase))
                {
                    finalHandlerUrl = this.ResolveUrl(ImageHandlerUrl);
                }
                else
                {
                    finalHandlerUrl = GetServiceAbsoluteUrl(ImageHandlerUrl);
                }
            }
            else
            {
                if (!string.IsNullOrEmpty(ImageHandlerUrl))
                {
                    finalHandlerUrl = GetServiceAbsoluteUrl(ImageHandlerUrl);
                }
            }
            descriptor.AddProperty("imageHandlerUrl", finalHandlerUrl);


            descriptor.AddProperty("scrollBars", this.ScrollBars);
            descriptor.AddProperty("presentationQuality", PresentationQuality);
            descriptor.AddProperty("mouseTool", this.MouseTool);
            // The magnifier and quality values are read through their getters, so unset or
            // out-of-range fields reach the client as 150, 250, 3.0 and 50.
            descriptor.AddProperty("magnifierHeight", MagnifierHeight);
            descriptor.AddProperty("magnifierWidth", MagnifierWidth);
            descriptor.AddProperty("magnifierMagnification", MagnifierMagnification);
            descriptor.AddProperty("clientViewerStateKey", ClientViewerStateKey);
            descriptor.AddProperty("clientDebug", ClientDebug);
            descriptor.AddProperty("clientDebugErrorLevel", this.ClientDebugErrorLevel);
            descriptor.AddProperty("contextMenu", IsContextMenuEnabled);
            descriptor.AddProperty("vectorFormatsRendering", this.VectorFormatsRendering);

            // The flag is sent only in ReadWrite mode; in other modes no ClientArtEnable property
            // is added here.
            if (ArtEnableMode == ArtEnableOption.ReadWrite)
            {
                descriptor.AddProperty("ClientArtEnable", true);
            }

            // Each client handler is attached only when its property is non-null, so an empty
            // string still registers an event with an empty handler name.
            if (OnPageOpening != null)
            {
                descriptor.AddEvent("pageOpening", OnPageOpening);
            }
            if (OnPageOpened != null)
            {
                descriptor.AddEvent("pageOpened", OnPageOpened);
            }
            if (OnPageClosed != null)
            {
                descriptor.AddEvent("pageClosed", OnPageClosed);
            }
            if (OnPageOpenFailed != null)
            {
                descriptor.AddEvent("pageOpenFailed", OnPageOpenFailed);
            }
            if (OnArtPageOpenFailed != null)
            {
                descriptor.AddEvent("artPageOpenFailed", OnArtPageOpenFailed);
            }


            if (OnMouseDown != null)
            {
                descriptor.AddEvent("mouseDown", OnMouseDown);
            }
            if (OnMouseUp != null)
            {
                descriptor.AddEvent("mouseUp", OnMouseUp);
            }
            if (OnMouseMove != null)
            {
                descriptor.AddEvent("mouseMove", OnMouseMove);
            }

            if (OnPropertyChanged != null)
            {
                descriptor.AddEvent("propertyChanged", OnPropertyChanged);
            }
            if (OnMarkCreating != null)
            {
                descriptor.AddEvent("markCreating", OnMarkCreating);
            }
            if (OnMarkAdded != null)
            {
                descriptor.AddEvent("markAdded", OnMarkAdded);
            }
            if (OnMarkChanged != null)
            {
                descriptor.AddEvent("markChanged", OnMarkChanged);
            }
            if (OnMarkRemoved != null)
            {
                descriptor.AddEvent("markRemoved", OnMarkRemoved);
            }
            if (OnMarkReordered != null)
            {
                descriptor.AddEvent("markReordered", OnMarkReordered);
            }
            if (OnMarksLoaded != null)
            {
                descriptor.AddEvent("marksLoaded", OnMarksLoaded);
            }
            if (OnMarkSelectionChanged != null)
            {
                descriptor.AddEvent("markSelectionChanged", OnMarkSelectionChanged);
            }
            if (OnContextMenu != null)
            {
                descriptor.AddEvent("contextMenu", OnContextMenu);
            }

            return descriptors;
        }

        /// <summary>
        /// Gets a collection of ScriptReference objects that define script resources that the control requires.
        /// </summary>
        /// <returns>An Object that provides script references for the server control.</returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected override IEnumerable<ScriptReference> GetScriptReferences()
        {

            // The viewer and preset-mark scripts are always loaded from resources embedded in this
            // assembly. The art-loading script is added only for the ReadOnly and ReadWrite modes,
            // the same modes in which RenderJson reads markup.
            yield return new ScriptReference("ImageGear.Web.UI.ClientScripts.PageView.js", this.GetType().Assembly.FullName);
            yield return new ScriptReference("ImageGear.Web.UI.ClientScripts.PresetMarks.js", this.GetType().Assembly.FullName);
            if (this.ArtEnableMode == ArtEnableOption.ReadOnly || this.ArtEnableMode == ArtEnableOption.ReadWrite)
            {
                yield return new ScriptReference("ImageGear.Web.UI.ClientScripts.LoadArtMarks.js", this.GetType().Assembly.FullName);
            }
        }

        /// <summary>
        /// Loads the viewer state posted by the client.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected void LoadClientViewerState(string fields)
        {
            // The posted text must be a JSON object. Any other JSON makes the as cast produce
            // null, and the enumerator call on the next line then throws.
            JavaScriptSerializer jss = new JavaScriptSerializer();
            Dictionary<string, object> clientViewerState = jss.DeserializeObject(fields) as Dictionary<string, object>;
            System.Collections.IDictionaryEnumerator enumerator = clientViewerState.GetEnumerator();

            while (enumerator.MoveNext())
            {
                // Every posted key, recognized or not, is copied into ClientViewerState;
                // recognized keys also go through the property setters, so an out-of-range posted
                // value throws ArgumentOutOfRangeException.
                this.ClientViewerState[enumerator.Key as string] = enumerator.Value;
                if (((String)enumerator.Key).Equals("currentDocumentIdentifier"))
                {
                    // The client echoes the encoded token it was given, so decoding restores the
                    // raw identifier that RenderJson encoded.
                    this.DocumentIdentifier = A.EncodingUtility.DecodeUrlToken(((String)this.ClientViewerState["currentDocumentIdentifier"]));
                }
                else if (((String)enumerator.Key).Equals("enableContextMenu"))
                {
                    this.IsContextMenuEnabled = (Boolean)enumerator.Value;
                }
                else if (((String)enumerator.Key).Equals("vectorFormatsRendering"))
                {
                    // Unboxing works only when the serializer produced an integer for this value;
                    // a string or fractional number throws InvalidCastException.
                    this.VectorFormatsRendering = (VectorFormatsRendering)enumerator.Value;
                }
                else if (((String)enumerator.Key).Equals("currentPageNumber"))
                {
                    // A page number that was not deserialized as an int throws
                    // InvalidCastException here.
                    this.PageNumber = (Int32)this.ClientViewerState["currentPageNumber"];
                }
                else if (((String)enumerator.Key).Equals("imageFitType"))
                {
                    this.ImageFitType = (FitType)this.ClientViewerState["imageFitType"];
                }
                else if (((String)enumerator.Key).Equals("viewRotationDegreesClockwise"))
                {
                    this.ViewRotationDegreesClockwise = (Rotation)this.ClientViewerState["viewRotationDegreesClockwise"];
                }
                else if (((String)enumerator.Key).Equals("viewMirror"))
                {
                    this.ViewMirror = (Boolean)this.ClientViewerState["viewMirror"];
                }
                else if (((String)enumerator.Key).Equals("clientMarksXML"))
                {
                    // The decoded markup is always stored in the field, but it is written to
                    // storage only in ReadWrite mode.
                    markupsXml = A.EncodingUtility.DecodeUrlToken(this.ClientViewerState["clientMarksXML"].ToString());

                    // DocumentIdentifier and PageNumber are read as they stand at this point in
                    // the loop. Whether they hold posted or configured values depends on whether
                    // their keys were handled before clientMarksXML.
                    if (this.artEnableMode == ArtEnableOption.ReadWrite)
                    {
                        try
                        {
                            // The unencoded identifier is split into parts: element 1 opens the
                            // ArtConnection and element 0 with the page number selects what is
                            // written. Any failure is only traced, so the postback goes on without
                            // saving.
                            string[] parsedID = Web.ImGearService.UnencodeIdentifier(this.DocumentIdentifier, false);
                            using (ArtConnection intern = new ArtConnection(parsedID[1]))
                            {
                                intern.Write(parsedID[0], PageNumber, markupsXml);
                            }
                        }
                        catch (Exception ex)
                        {
                            Tracing.D().F(-4, "Art save exception" + ex.Message);
                        }
                    }
                }
            }
            // The rectangle is applied after the loop from its x, y, width and height members,
            // using invariant culture. Assigning through ViewRectangle also refreshes VRect, and a
            // missing member throws KeyNotFoundException.
            if (this.ClientViewerState.ContainsKey("paintRectangle"))
            {
                var vr = this.ClientViewerState["paintRectangle"] as Dictionary<string, object>;
                float vrX = Convert.ToSingle(vr["x"], CultureInfo.InvariantCulture);
                float vrY = Convert.ToSingle(vr["y"], CultureInfo.InvariantCulture);
                float vrW = Convert.ToSingle(vr["width"], CultureInfo.InvariantCulture);
                float vrH = Convert.ToSingle(vr["height"], CultureInfo.InvariantCulture);
                this.ViewRectangle = new RectangleF(vrX, vrY, vrW, vrH);
            }
        }
        #endregion

        /// <summary>
        /// Called by the ASP.NET page framework to notify server controls that use composition-based implementation to create any child controls they contain in preparation for posting back or rendering.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected override void OnInit(EventArgs e)
        {
            // Registering for postback data makes the page call LoadPostData on every postback,
            // even though no form field is named exactly after this control.
            base.OnInit(e);

            this.Page.RegisterRequiresPostBack(this);
        }

        /// <summary>
        /// Raises the System.Web.UI.Control.PreRender event.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected override void OnPreRender(System.EventArgs e)
        {
            // A shared stylesheet link is added only when the page has a server-side head.
            // Matching on the fixed ID PresetMarksStyle stops several viewers on one page from
            // adding it more than once.
            if (HttpContext.Current != null && this.Page.Header != null)
            {
                HtmlLink link = new HtmlLink();
                link.ID = "PresetMarksStyle";
                link.Href = this.Page.ClientScript.GetWebResourceUrl(this.GetType(), "ImageGear.Web.UI.ClientScripts.PresetAnnotationsStyle.css");
                link.Attributes.Add("rel", "stylesheet");
                link.Attributes.Add("type", "text/css");
                Boolean foundLink = false;
                foreach (Control ctrl in this.Page.Header.Controls)
                {
                    if (ctrl.ID == link.ID)
                    {
                        foundLink = true;
                        break;
                    }
                }
                if (!foundLink)
                {
                    // Inserting at index 0 places the preset-mark styles before the other head
                    // content, so later page styles can override them.
                    this.Page.Header.Controls.AddAt(0, link);
                }
            }
            // Registro el estado del cliente para poder persistir contra un PostBack "solicitado" por un control distinto
            ScriptManager.RegisterHiddenField(this, this.ClientViewerStateKey, String.Empty);
            // Continuo con el flujo normal...
            base.OnPreRender(e);
        }

        /// <summary>
        /// Override the renderizacion of the control. Add the noscript navigate.
        /// </summary>
        /// <param name="writer">The HtmlTextWriter.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected override void RenderContents(HtmlTextWriter writer)
        {
            // Nothing at all is written outside a request, not even child controls.
            if (HttpContext.Current != null)
            {
                // The inner div repeats the control's width and height as HTML attributes.
                writer.AddAttribute(HtmlTextWriterAttribute.Width, this.Width.ToString());
                writer.AddAttribute(HtmlTextWriterAttribute.Height, this.Height.ToString());
                writer.RenderBeginTag(HtmlTextWriterTag.Div);
                // The noscript fallback is written only for a set identifier, because the image
                // URL embeds the encoded identifier.
                if (!String.IsNullOrEmpty(this.DocumentIdentifier))
                {
                    // Noscript support: only if a DocumentIdentifier is assigned.
                    writer.RenderBeginTag(HtmlTextWriterTag.Noscript);
                    string absoluteUrl = "ImageGearService.svc";
                    if (HttpContext.Current != null)
                    {
                        Uri uri = new Uri(HttpContext.Current.Request.Url, "ImageGearService.svc");
                        absoluteUrl = uri.AbsoluteUri;
                    }
                    else
                    {
                        absoluteUrl = this.ResolveUrl("ImageGearService.svc");
                    }
                    // This is the same handler URL resolution used in GetScriptDescriptors, so
                    // both produce the same service address.
                    if ((!ImageHandlerUrl.StartsWith("/", StringComparison.Ordinal)) && (ImageHandlerUrl.EndsWith("ImageGearService.svc", StringComparison.OrdinalIgnoreCase)))
                    {
                        if (ImageHandlerUrl.StartsWith("https://", StringComparison.OrdinalIgnoreCase) ||
                            ImageHandlerUrl.StartsWith("http://", StringComparison.OrdinalIgnoreCase))
                        {
                            absoluteUrl = this.ResolveUrl(ImageHandlerUrl);
                        }
                        else
                        {
                            absoluteUrl = GetServiceAbsoluteUrl(ImageHandlerUrl);
                        }
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(ImageHandlerUrl))
                        {
                            absoluteUrl = GetServiceAbsoluteUrl(ImageHandlerUrl);
                        }
                    }
                    writer.AddAttribute(HtmlTextWriterAttribute.Src, absoluteUrl + "/imagecontent/" + this.EncodedDocumentIdentifier + "/" + this.PageNumber.ToString(CultureInfo.InvariantCulture) + "/image.png");
                    writer.RenderBeginTag(HtmlTextWriterTag.Img);
                    writer.RenderEndTag();
                    writer.RenderEndTag();
                }

                // The startup script carrying the state is registered only when there is a
                // document to show.
                if (!String.IsNullOrEmpty(this.DocumentIdentifier))
                {
                    if (HttpContext.Current != null)
                    {
                        Init_2();
                    }
                }

                writer.RenderEndTag();
                writer.ToString();
                // Child controls render after the inner div has been closed.
                base.RenderContents(writer);
            }
        }
        #endregion

        #region C# internal methods
        /// <summary>
        /// Init_2, when HttpContext is not null.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        private void Init_2()
        {
            //Renderiza el codigo JS del control en el cliente.
            string viewerState = RenderJson();
            // A fresh GUID in the 32-digit "N" form names the script variable and the registration
            // key, so each call registers a distinct script instead of being ignored as a
            // duplicate.
            Guid timestampID = Guid.NewGuid();
            String viewerStateKey = timestampID.ToString("N");
            // JavaScriptStringEncode escapes quotes and backslashes in the state string so that it
            // cannot end the single-quoted literal passed to mu._encodeProperty.
            string dynamicPropertiesJS = "mu._encodeProperty('./IncludeResources/" + this.ClientID + "/" + HttpUtility.JavaScriptStringEncode(viewerState) + "')";
            string stateScript = "var " + viewerStateKey + "= " + dynamicPropertiesJS + "; _dataChange('_clientviewerstate_" + viewerStateKey + "');";
            string handlerCode = "mu_handler_code_" + viewerStateKey + "();";
            string startupScript = stateScript + " " + handlerCode;
            // The final true makes ScriptManager wrap the code in script tags.
            ScriptManager.RegisterStartupScript(this, typeof(string), "registerScripts" + "_" + viewerStateKey, startupScript, true);
        }

        /// <summary>
        /// Renderiza el codigo JS del control en el cliente.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        private string RenderJson()
        {
            // The dictionary may still hold posted values from LoadClientViewerState, and Add
            // throws on duplicate keys, so it is emptied before being refilled.
            if (ClientViewerState.Count != 0)
                this.ClientViewerState.Clear();
            this.ClientViewerState.Add("enableContextMenu", this.IsContextMenuEnabled);
            this.ClientViewerState.Add("vectorFormatsRendering", this.VectorFormatsRendering);
            this.ClientViewerState.Add("currentDocumentIdentifier", this.EncodedDocumentIdentifier);
            this.ClientViewerState.Add("currentPageNumber", this.PageNumber);
            this.ClientViewerState.Add("imageFitType", this.ImageFitType);

            StringBuilder markupsJS = new StringBuilder();
            // The output is a single-quoted object literal listing entries with Type and v
            // members. Each segment starts with "}," to close the previous entry, and the "}" at
            // the end closes the last one.
            markupsJS.Append("{'draw':[");
            // The encoded identifier is placed between single quotes without further escaping.
            markupsJS.Append("{'Type':'currentDocumentIdentifier','v':'").Append(this.ClientViewerState["currentDocumentIdentifier"]);
            markupsJS.Append("'},{'Type':'currentPageNumber','v':").Append(this.ClientViewerState["currentPageNumber"]);
            // Lower-casing turns True or False into the script literals true and false.
            markupsJS.Append("},{'Type':'contextMenu','v':").Append(this.ClientViewerState["enableContextMenu"].ToString().ToLower());

            markupsJS.Append("},");
            // Only the Raster member produces 'Raster'; any other value is written as 'SVG'.
            if ((VectorFormatsRendering)this.ClientViewerState["vectorFormatsRendering"] == VectorFormatsRendering.Raster)
            {
                markupsJS.Append("{'Type':'vectorFormatsRendering','v':").Append("'Raster'");
            }
            else
            {
                markupsJS.Append("{'Type':'vectorFormatsRendering','v':").Append("'SVG'");
            }
            markupsJS.Append("},");

            // The fit type is sent as its underlying integer, in invariant culture.
            markupsJS.Append("{'Type':'imageFitType','v':").Append(((Int32)this.ClientViewerState["imageFitType"]).ToString(CultureInfo.InvariantCulture));

            // The rectangle entry is written only when VRect exists and at least one of its four
            // values is nonzero; the scale-1 decimal built here equals zero. For ViewRectangle
            // (10, 20, 300, 200) this appends 'x':10,'y':20,'width':300,'height':200.
            if (this.VRect != null)
            {
                if ((decimal.Compare(this.VRect.X, new decimal(0, 0, 0, false, 1)) != 0) ||
                        (decimal.Compare(this.VRect.Y, new decimal(0, 0, 0, false, 1)) != 0) ||
                        (decimal.Compare(this.VRect.Width, new decimal(0, 0, 0, false, 1)) != 0) ||
                        (decimal.Compare(this.VRect.Height, new decimal(0, 0, 0, false, 1)) != 0))
                {
                    markupsJS.Append("},{'Type':'paintRectangle','v':{");
                    markupsJS.AppendFormat(CultureInfo.InvariantCulture, "'x':{0},'y':{1}", this.VRect.X, this.VRect.Y);
                    markupsJS.AppendFormat(CultureInfo.InvariantCulture, ",'width':{0},'height':{1}", this.VRect.Width, this.VRect.Height);
                    markupsJS.Append("}");
                }
            }

            // Rotation is sent as its underlying integer.
            this.ClientViewerState.Add("viewRotationDegreesClockwise", this.ViewRotationDegreesClockwise);
            markupsJS.Append("},{'Type':'viewRotationDegreesClockwise','v':");
            markupsJS.Append(((Int32)this.ClientViewerState["viewRotationDegreesClockwise"]).ToString(CultureInfo.InvariantCulture));

            this.ClientViewerState.Add("viewMirror", this.ViewMirror);
            markupsJS.Append("},{'Type':'viewMirror','v':");
            // The mirror flag is written as a bare true or false literal.
            if (!this.ViewMirror)
                markupsJS.Append("false");
            else markupsJS.Append("true");

            // Obtiene el Art de la imagen si esta asi especificado
            if (this.ArtEnableMode == ArtEnableOption.ReadOnly || this.ArtEnableMode == ArtEnableOption.ReadWrite)
            {
                // The identifier is split the same way as in LoadClientViewerState, and the markup
                // for the current page is read and appended as the output of QuoteString. On
                // success ClientArtEnable is true and artToRead carries the markup. On any failure
                // ClientArtEnable is false, the escaped exception message goes into Source and the
                // error is traced, so rendering continues.
                try
                {
                    string markupsXml;
                    string[] parsedID = Web.ImGearService.UnencodeIdentifier(this.DocumentIdentifier, false);
                    using (ArtConnection connection = new ArtConnection(parsedID[1]))
                    {
                        markupsXml = connection.Read(parsedID[0], this.PageNumber);
                    }
                    var cData = A.EncodingUtility.QuoteString(markupsXml);

                    markupsJS.Append("},{'Type':'ClientArtEnable','v':true},{'Type':'artToRead','v':");
                    markupsJS.Append(cData);
                }

                catch (Exception ex)
                {
                    markupsJS.Append("},{'Type':'ClientArtEnable','v':false,'Source':");
                    markupsJS.Append("'");
                    markupsJS.Append(HttpUtility.JavaScriptStringEncode(ex.Message));
                    markupsJS.Append("'");
                    Tracing.D().F(-4, "Art exception" + ex.Message);
                }
            }
            // This brace closes the last entry appended above.
            markupsJS.Append("}");

            return markupsJS.ToString();
        }
        #endregion
    }
}
