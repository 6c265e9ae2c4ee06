/*
 * Shows an ImGearPresentationPageDisplay in a templated WPF control. Callers supply the display
 * through the Display dependency property or indirectly through Page, which creates a display when
 * none exists. The constructor subscribes the control to its own size, key, mouse and focus
 * events. The control template's canvases and scroll bars are kept in private fields behind
 * private properties. Setting MouseTool goes through OnMouseToolChanged into SetMouseTool, which
 * tears down any magnifier, swaps the cursor while keeping the pre-tool cursor in originalCursor,
 * and toggles IsHandPanEnabled. Setting AnnotationMode pushes the mode to the annotations
 * controller, and events are stored in delegate fields; OnPageZoomed raises PageZoomed on the
 * dispatcher thread.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

using ImageGear.ART;
using ImageGear.Core;
using ImageGear.Display;
using System.Windows.Threading;
using System.Windows.Interop;

namespace ImageGear.Windows.Controls
{
    /// <summary>
    /// This control displays a native ImGearPage with an optional ART Mark 
    /// object under mouse control.  It can be used as a scroll viewer.  It 
    /// is mostly a WPF representation of ImGearPageViewer in the Core Imaging
    /// Library.
    /// </summary>
    [TemplatePart(Name = ElementCanvasName, Type = typeof(Canvas))]
    [TemplatePart(Name = ElementInProgressMarkCanvasName, Type = typeof(Canvas))]
    [TemplatePart(Name = ElementVerticalScrollBarName, Type = typeof(ScrollBar))]
    [TemplatePart(Name = ElementHorizontalScrollBarName, Type = typeof(ScrollBar))]
    public partial class PageView : Control, IImGearScrollableView, IImGearCommandManager
    {
        #region " Private Constants "

        /// <summary>
        /// The TemplatePart attributes on the class refer to these four constants. A control
        /// template should name its two canvases and two scroll bars with exactly these strings so
        /// that tools reading the attributes see the same part names as the code.
        /// </summary>
        private const String ElementHorizontalScrollBarName = "HorizontalScrollBarElement";
        private const String ElementVerticalScrollBarName = "VerticalScrollBarElement";
        private const String ElementCanvasName = "CanvasElement";
        private const String ElementInProgressMarkCanvasName = "InProgressMarkCanvasElement";

        #endregion

        #region " Private Variables "

        /// <summary>
        /// State flags for mouse dragging and drag-and-drop; both start false, so a new control
        /// begins with no drag in progress.
        /// </summary>
        private Boolean                                     isDragging = false;
        private Boolean                                     dragAndDropOperationStarted = false;
        private ImGearPresentationPageDisplay               display = null;
        /// <summary>
        /// The global:: qualifier makes the type name resolve from the root namespace rather than
        /// from ImageGear.Windows.Controls or the imported namespaces. The field starts null.
        /// </summary>
        private global::A.KEF                               markController = null;
        private ImGearAnnotationsController                annotationsController = null;
        /// <summary>
        /// Unlike the other flags in this block, these three layout and view flags start as true,
        /// so a new control begins in the updating state and with a layout update pending for the
        /// next measure.
        /// </summary>
        private Boolean                                     updatingLayout = true;
        private Boolean                                     updatingView = true;
        private Boolean                                     updateLayoutOnNextMeasure = true;
        private Boolean                                     animating = false;
        private Boolean                                     hasBeenLoaded = false;
        private Boolean                                     mouseCaptured = false;
        /// <summary>
        /// Mouse positions are kept as WPF Points in device-independent units. Both start at the
        /// origin (0, 0), so reading them before any mouse input yields the top-left corner.
        /// </summary>
        private Point                                       currentMousePoint = new Point();
        /// <summary>
        /// Secondary PageView used by the Magnifier mouse tool. SetMouseTool creates it when that
        /// tool is chosen and detaches it and sets it back to null on every later tool change.
        /// </summary>
        private PageView                                    pageViewMagnifier = null;
        private ContextMenu                                 contextMenu = null;
        private ImGearARTMarkList                         magnifierMarkList = null;
        private Boolean                                     clicking = false;
        private Point                                       startUpMousePoint = new Point(0, 0);
        /// <summary>
        /// The zoom commands from 400 down to 20 are typed ImGearDelegateCommand. The smaller zooms
        /// and the editing and mark-drawing commands below are typed PageViewCommand. Every command
        /// field starts null.
        /// </summary>
        private ImGearDelegateCommand                       clearCommand = null;
        private ImGearDelegateCommand                       copyCommand = null;
        private ImGearDelegateCommand                       zoomToFitCommand = null;
        private ImGearDelegateCommand                       zoomToWidthCommand = null;
        private ImGearDelegateCommand                       zoomToHeightCommand = null;
        private ImGearDelegateCommand                       zoom400Command = null;
        private ImGearDelegateCommand                       zoom200Command = null;
        private ImGearDelegateCommand                       zoom150Command = null;
        private ImGearDelegateCommand                       zoom100Command = null;
        private ImGearDelegateCommand                       zoom95Command = null;
        private ImGearDelegateCommand                       zoom90Command = null;
        private ImGearDelegateCommand                       zoom85Command = null;
        private ImGearDelegateCommand                       zoom80Command = null;
        private ImGearDelegateCommand                       zoom75Command = null;
        private ImGearDelegateCommand                       zoom70Command = null;
        private ImGearDelegateCommand                       zoom65Command = null;
        private ImGearDelegateCommand                       zoom60Command = null;
        private ImGearDelegateCommand                       zoom55Command = null;
        private ImGearDelegateCommand                       zoom50Command = null;
        private ImGearDelegateCommand                       zoom45Command = null;
        private ImGearDelegateCommand                       zoom40Command = null;
        private ImGearDelegateCommand                       zoom35Command = null;
        private ImGearDelegateCommand                       zoom30Command = null;
        private ImGearDelegateCommand                       zoom25Command = null;
        private ImGearDelegateCommand                       zoom20Command = null;
        /// <summary>
        /// From here to the end of the list every command field is a PageViewCommand, covering the
        /// smallest zoom steps, clipboard actions, mark drawing tools, z-order changes and
        /// properties. All start null.
        /// </summary>
        private PageViewCommand                             zoom15Command = null;
        private PageViewCommand                             zoom10Command = null;
        private PageViewCommand                             zoom5Command = null;
        private PageViewCommand                             zoom1Command = null;
        private PageViewCommand                             cutCommand = null;
        private PageViewCommand                             pasteCommand = null;
        private PageViewCommand                             deleteGedCommand = null;
        private PageViewCommand                             lineCommand = null;
        private PageViewCommand                             straightLineCommand = null;
        private PageViewCommand                             rectangleCommand = null;
        private PageViewCommand                             squareCommand = null;
        private PageViewCommand                             ovalCommand = null;
        private PageViewCommand                             circleCommand = null;
        private PageViewCommand                             arrowCommand = null;
        private PageViewCommand                             textCommand = null;
        private PageViewCommand                             freehandPathCommand = null;
        private PageViewCommand                             straightPathCommand = null;
        private PageViewCommand                             plainPathCommand = null;
        private PageViewCommand                             polygonCommand = null;
        private PageViewCommand                             plainPolygonCommand = null;
        private PageViewCommand                             deleteCommand = null;
        private PageViewCommand                             rubberStampCommand = null;
        private PageViewCommand                             noteCommand = null;
        private PageViewCommand                             highlightCommand = null;
        private PageViewCommand                             hotspotCommand = null;
        private PageViewCommand                             imageCommand = null;
        private PageViewCommand                             rulerCommand = null;
        private PageViewCommand                             protractorCommand = null;
        private PageViewCommand                             calloutCommand = null;
        private PageViewCommand                             redactionCommand = null;
        private PageViewCommand                             filledRectangleCommand = null;
        private PageViewCommand                             filledSquareCommand = null;
        private PageViewCommand                             filledOvalCommand = null;
        private PageViewCommand                             filledCircleCommand = null;
        private PageViewCommand                             filledPolygonCommand = null;
        private PageViewCommand                             selectAllCommand = null;
        private PageViewCommand                             bringToFrontCommand = null;
        private PageViewCommand                             sendToBackCommand = null;
        private PageViewCommand                             propertiesCommand = null;
        // Used to bind the AntiAliasingMethod DependencyProperty
        private static readonly DependencyProperty          AntiAliasingMethodProperty = DependencyProperty.Register("AntiAliasingMethod", typeof(ImGearAliasModes), typeof(PageView), new PropertyMetadata(ImGearAliasModes.IG_AA_QUALITY_NORMAL));
        // Used to bind the AntiAliasingThreshold DependencyProperty
        private static readonly DependencyProperty          AntiAliasingThresholdProperty = DependencyProperty.Register("AntiAliasingThreshold", typeof(Int32), typeof(PageView), new PropertyMetadata(50));
        // Used to bind the ColorAntiAliasingMethod DependencyProperty
        private static readonly DependencyProperty          ColorAntiAliasingMethodProperty = DependencyProperty.Register("ColorAntiAliasingMethod", typeof(ImGearColorAliasModes), typeof(PageView), new PropertyMetadata(ImGearColorAliasModes.IG_COLOR_AA_NONE));
        // Used to bind the DICOMDisplaySummaryLUT DependencyProperty
        private static readonly DependencyProperty          DICOMDisplaySummaryLUTProperty = DependencyProperty.Register("DICOMDisplaySummaryLUT", typeof(ImGearLUT), typeof(PageView), new PropertyMetadata(null));
        // Used to bind the LayoutFitMode DependencyProperty
        private static readonly DependencyProperty          LayoutFitModeProperty = DependencyProperty.Register("LayoutFitMode", typeof(ImGearFitModes), typeof(PageView), new PropertyMetadata(ImGearFitModes.IG_FIT_ALLREGION));
        // Used to bind the LayoutUseImageResolution DependencyProperty
        private static readonly DependencyProperty          LayoutUseImageResolutionProperty = DependencyProperty.Register("LayoutUseImageResolution", typeof(Boolean), typeof(PageView), new PropertyMetadata(true));
        // Used to bind the LayoutAlignmentHorizontal DependencyProperty
        private static readonly DependencyProperty          LayoutAlignmentHorizontalProperty = DependencyProperty.Register("LayoutAlignmentHorizontal", typeof(ImGearAlignmentHModes), typeof(PageView), new PropertyMetadata(ImGearAlignmentHModes.IG_ALNHVIEW_CENTER));
        // Used to bind the LayoutAlignmentVertical DependencyProperty
        private static readonly DependencyProperty          LayoutAlignmentVerticalProperty = DependencyProperty.Register("LayoutAlignmentVertical", typeof(ImGearAlignmentVModes), typeof(PageView), new PropertyMetadata(ImGearAlignmentVModes.IG_ALNVVIEW_MIDDLE));
        // Used to bind the LayoutAspectRatioFixed DependencyProperty
        private static readonly DependencyProperty          LayoutAspectRatioFixedProperty = DependencyProperty.Register("LayoutAspectRatioFixed", typeof(Boolean), typeof(PageView), new PropertyMetadata(true));
        // Used to bind the LayoutAspectRatioValue DependencyProperty
        private static readonly DependencyProperty          LayoutAspectRatioValueProperty = DependencyProperty.Register("LayoutAspectRatioValue", typeof(Double), typeof(PageView), new PropertyMetadata(1.0));
        // Used to bind the LayoutClipRectangleBottom DependencyProperty
        private static readonly DependencyProperty          LayoutClipRectangleBottomProperty = DependencyProperty.Register("LayoutClipRectangleBottom", typeof(Int32), typeof(PageView), new PropertyMetadata(-1));
        // Used to bind the LayoutClipRectangleLeft DependencyProperty
        private static readonly DependencyProperty          LayoutClipRectangleLeftProperty = DependencyProperty.Register("LayoutClipRectangleLeft", typeof(Int32), typeof(PageView), new PropertyMetadata(0));
        // Used to bind the LayoutClipRectangleRight DependencyProperty
        private static readonly DependencyProperty          LayoutClipRectangleRightProperty = DependencyProperty.Register("LayoutClipRectangleRight", typeof(Int32), typeof(PageView), new PropertyMetadata(-1));
        // Used to bind the LayoutClipRectangleTop DependencyProperty
        private static readonly DependencyProperty          LayoutClipRectangleTopProperty = DependencyProperty.Register("LayoutClipRectangleTop", typeof(Int32), typeof(PageView), new PropertyMetadata(0));
        // Used to bind the LayoutDeviceRectangleBottom DependencyProperty
        private static readonly DependencyProperty          LayoutDeviceRectangleBottomProperty = DependencyProperty.Register("LayoutDeviceRectangleBottom", typeof(Int32), typeof(PageView), new PropertyMetadata(-1));
        // Used to bind the LayoutDeviceRectangleLeft DependencyProperty
        private static readonly DependencyProperty          LayoutDeviceRectangleLeftProperty = DependencyProperty.Register("LayoutDeviceRectangleLeft", typeof(Int32), typeof(PageView), new PropertyMetadata(0));
        // Used to bind the LayoutDeviceRectangleRight DependencyProperty
        private static readonly DependencyProperty          LayoutDeviceRectangleRightProperty = DependencyProperty.Register("LayoutDeviceRectangleRight", typeof(Int32), typeof(PageView), new PropertyMetadata(-1));
        // Used to bind the LayoutDeviceRectangleTop DependencyProperty
        private static readonly DependencyProperty          LayoutDeviceRectangleTopProperty = DependencyProperty.Register("LayoutDeviceRectangleTop", typeof(Int32), typeof(PageView), new PropertyMetadata(0));
        // Used to bind the LayoutImageRectangleBottom DependencyProperty
        private static readonly DependencyProperty          LayoutImageRectangleBottomProperty = DependencyProperty.Register("LayoutImageRectangleBottom", typeof(Int32), typeof(PageView), new PropertyMetadata(-1));
        // Used to bind the LayoutImageRectangleLeft DependencyProperty
        private static readonly DependencyProperty          LayoutImageRectangleLeftProperty = DependencyProperty.Register("LayoutImageRectangleLeft", typeof(Int32), typeof(PageView), new PropertyMetadata(0));
        // Used to bind the LayoutImageRectangleRight DependencyProperty
        private static readonly DependencyProperty          LayoutImageRectangleRightProperty = DependencyProperty.Register("LayoutImageRectangleRight", typeof(Int32), typeof(PageView), new PropertyMetadata(-1));
        // Used to bind the LayoutImageRectangleTop DependencyProperty
        private static readonly DependencyProperty          LayoutImageRectangleTopProperty = DependencyProperty.Register("LayoutImageRectangleTop", typeof(Int32), typeof(PageView), new PropertyMetadata(0));
        // Used to bind the Resampling DependencyProperty
        private static readonly DependencyProperty          ResamplingProperty = DependencyProperty.Register("Resampling", typeof(ImGearResampleModes), typeof(PageView), new PropertyMetadata(ImGearResampleModes.IG_RESAMPLE_NEAREST_NEIGHBOR));
        // Used to bind the Bounds DependencyProperty
        private static readonly DependencyProperty      ARTPageBoundsProperty = DependencyProperty.Register("ARTPageBounds", typeof(IImGearRectangle), typeof(PageView), new PropertyMetadata(null));
        // Used to bind the Top DependencyProperty
        private static readonly DependencyProperty      ARTPageBoundsTopProperty = DependencyProperty.Register("ARTPageBoundsTop", typeof(Int32), typeof(PageView), new PropertyMetadata(0));
        // Used to bind the Bottom DependencyProperty
        private static readonly DependencyProperty      ARTPageBoundsBottomProperty = DependencyProperty.Register("ARTPageBoundsBottom", typeof(Int32), typeof(PageView), new PropertyMetadata(-1));
        // Used to bind the Left DependencyProperty
        private static readonly DependencyProperty      ARTPageBoundsLeftProperty = DependencyProperty.Register("ARTPageBoundsLeft", typeof(Int32), typeof(PageView), new PropertyMetadata(0));
        // Used to bind the Right DependencyProperty
        private static readonly DependencyProperty      ARTPageBoundsRightProperty = DependencyProperty.Register("ARTPageBoundsRight", typeof(Int32), typeof(PageView), new PropertyMetadata(-1));
        // Used to bind the Orientation DependencyProperty
        private static readonly DependencyProperty      ARTPageOrientationProperty = DependencyProperty.Register("ARTPageOrientation", typeof(IImGearOrientation), typeof(PageView), new PropertyMetadata(null));
        // Used to bind the OrientationValue DependencyProperty
        private static readonly DependencyProperty      ARTPageOrientationValueProperty = DependencyProperty.Register("ARTPageOrientationValue", typeof(ImGearOrientationModes), typeof(PageView), new PropertyMetadata(ImGearOrientationModes.IG_ORIENT_TOP));
        // Used to bind the StartIndex DependencyProperty
        private static readonly DependencyProperty      ARTPageStartIndexProperty = DependencyProperty.Register("ARTPageStartIndex", typeof(Int32), typeof(PageView), new PropertyMetadata(0));
        // Used to bind the OrientationValue DependencyProperty
        private static readonly DependencyProperty      OrientationValueProperty = DependencyProperty.Register("OrientationValue", typeof(ImGearOrientationModes), typeof(PageView), new PropertyMetadata(ImGearOrientationModes.IG_ORIENT_TOP));

        #endregion

        #region " Public Dependency Properties "

        #region " Display "

        /// <summary>
        /// Identifies the ImGearPageView.Display dependency property.
        /// </summary>
        public static readonly DependencyProperty DisplayProperty = DependencyProperty.Register("Display", typeof(ImGearPresentationPageDisplay), typeof(PageView),
            new PropertyMetadata((ImGearPresentationPageDisplay)null,
            new PropertyChangedCallback(OnDisplayChanged)));
        #endregion

        #region " CustomMarkController "

        /// <summary>
        /// Identifies the ImGearPageView.CustomMarkController dependency property.
        /// </summary>
        public static readonly DependencyProperty CustomMarkControllerProperty = DependencyProperty.Register("CustomMarkController", typeof(String), typeof(PageView),
            new PropertyMetadata(""));
        #endregion    
    
        #region " MouseTool "

        /// <summary>
        /// Identifies the ImGearPageView.MouseTool dependency property.
        /// </summary>
        public static readonly DependencyProperty MouseToolProperty = DependencyProperty.Register("MouseTool", typeof(ImGearMouseTool), typeof(PageView),
            new PropertyMetadata(ImGearMouseTool.None,
            new PropertyChangedCallback(OnMouseToolChanged)));
        #endregion

        #region " AnnotationMode "

        /// <summary>
        /// Identifies the ImGearPageView.AnnotationMode dependency property.
        /// </summary>
        public static readonly DependencyProperty AnnotationModeProperty = DependencyProperty.Register("AnnotationMode", typeof(ImGearAnnotationMode), typeof(ImageGear.Windows.Controls.PageView),
            new PropertyMetadata(ImGearAnnotationMode.Edit,
            new PropertyChangedCallback(OnAnnotationModeChanged)));
        #endregion

        #region " MouseToolSettings "

        /// <summary>
        /// Identifies the ImGearPageView.MouseToolSettings dependency property.
        /// </summary>
        public static readonly DependencyProperty MouseToolSettingsProperty = DependencyProperty.Register("MouseToolSettings", typeof(ImGearMouseToolSettings), typeof(ImageGear.Windows.Controls.PageView),
            (PropertyMetadata)null);
        #endregion

        #region " DragDropOpen "

        /// <summary>
        /// Identifies the ImGearPageView.DragDropOpen dependency property.
        /// </summary>
        public static readonly DependencyProperty DragDropOpenProperty = DependencyProperty.Register("DragDropOpen", typeof(bool), typeof(ImageGear.Windows.Controls.PageView),
            new PropertyMetadata(false));
        #endregion

        #region " OpenImages "

        /// <summary>
        /// Identifies the ImGearPageView.OpenImages dependency property.
        /// </summary>
        public static readonly DependencyProperty OpenImagesProperty = DependencyProperty.Register("OpenImages", typeof(bool), typeof(ImageGear.Windows.Controls.PageView),
            new PropertyMetadata(true));
        #endregion

        #region " OpenAnnotations "

        /// <summary>
        /// Identifies the ImGearPageView.OpenAnnotations dependency property.
        /// </summary>
        public static readonly DependencyProperty OpenAnnotationsProperty = DependencyProperty.Register("OpenAnnotations", typeof(bool), typeof(ImageGear.Windows.Controls.PageView),
            new PropertyMetadata(false));
        #endregion

        #region " DefaultPageNumber "

        /// <summary>
        /// Identifies the ImGearPageView.DefaultPageNumber dependency property.
        /// </summary>
        public static readonly DependencyProperty DefaultPageNumberProperty = DependencyProperty.Register("DefaultPageNumber", typeof(int), typeof(ImageGear.Windows.Controls.PageView),
            new PropertyMetadata(0));
        #endregion

        #region " CreateNewPageDisplayForImage "

        /// <summary>
        /// Identifies the ImGearPageView.CreateNewPageDisplayForImage dependency property.
        /// </summary>
        public static readonly DependencyProperty CreateNewPageDisplayForImageProperty = DependencyProperty.Register("CreateNewPageDisplayForImage", typeof(bool), typeof(ImageGear.Windows.Controls.PageView),
            new PropertyMetadata(true));
        #endregion

        /// <summary>
        /// Identifies the ImGearPageView.OpenDocument dependency property.
        /// </summary>
        public static readonly DependencyProperty OpenDocumentProperty = DependencyProperty.Register("OpenDocument", typeof(bool), typeof(ImageGear.Windows.Controls.PageView),
            new PropertyMetadata(false));
        
        #region " IsHandPanEnabled "

        /// <summary>
        /// Identifies the ImGearPageView.IsHandPanEnabled dependency property.
        /// </summary>
        [Obsolete("Set the MouseTool property to HandPan instead.")]
        public static readonly DependencyProperty IsHandPanEnabledProperty = DependencyProperty.Register("IsHandPanEnabled", typeof(bool), typeof(PageView),
            new PropertyMetadata(false,
            new PropertyChangedCallback(OnIsHandPanEnabledChanged)));
        #endregion

        /// <summary>
        /// Backing delegates for the explicit event accessors further down. Subscribing goes
        /// through Delegate.Combine and unsubscribing through Delegate.Remove, so each field is
        /// null whenever no handler is attached. Any code that raises one of these events must
        /// check for null first, as OnPageZoomed does.
        /// </summary>
        private EventHandler UpdatedEvent;
        private EventHandler PageZoomedEvent;
        private EventHandler PageScrolledEvent;
        private ImGearScrollChangedEventHandler ScrollChangedEvent;
        private ImGearARTMarkEventHandler MarkCreatedEvent;
        private ImGearARTMarkEventHandler MarkUpdatedEvent;
        private ImGearARTMarkEventHandler MarkRemovedEvent;
        private ImGearARTMarkEventHandler MarkSelectedEvent;
        private ImGearARTMarkEventHandler MarkClickedEvent;
        private EventHandler MarksChangedEvent;
        private ImGearMarkCreatingEventHandler MarkCreatingEvent;
        private EventHandler<FileOpeningEventArgs> FileOpeningEvent;
        private EventHandler<FileOpenedEventArgs> FileOpenedEvent;

        /// <summary>
        /// Scroll and hand-pan state. scrollMousePoint starts at the origin and scrollHandPan
        /// starts false by default.
        /// </summary>
        private Boolean scrollHandPan;
        private ImGearScrollInfo scrollInfo;
        private Point scrollMousePoint = new Point();
        /// <summary>
        /// Cursor that was in effect before a mouse tool replaced it. SetMouseTool writes it only
        /// when leaving a state that was not one of the six cursor-changing tools. The default
        /// branch of SetMouseTool and UpdateAnnotationMode restore it. It starts null, so restoring
        /// it before anything was saved sets Cursor to null.
        /// </summary>
        private Cursor originalCursor = null;
        /// <summary>
        /// Horizontal and vertical steps start identical: a small step of 1.0 of type Absolute and
        /// a large step of 1.0 of type Relative. The two axes are held in separate fields so each
        /// can be changed without affecting the other.
        /// </summary>
        private ScrollBarIncrement horizontalSmallChange = new ScrollBarIncrement(1.0, ScrollBarIncrementType.Absolute);
        private ScrollBarIncrement horizontalLargeChange = new ScrollBarIncrement(1.0, ScrollBarIncrementType.Relative);
        private ScrollBarIncrement verticalSmallChange = new ScrollBarIncrement(1.0, ScrollBarIncrementType.Absolute);
        private ScrollBarIncrement verticalLargeChange = new ScrollBarIncrement(1.0, ScrollBarIncrementType.Relative);
        /// <summary>
        /// Identifies the ImGearPageView.IsMouseWheelScrollEnabled dependency property.
        /// </summary>
        public static readonly DependencyProperty IsMouseWheelScrollEnabledProperty = DependencyProperty.Register("IsMouseWheelScrollEnabled", typeof(bool), typeof(PageView),
            (PropertyMetadata)null);
        #endregion

        #region " Private Template Variables "

        /// <summary>
        /// Template element references, null until assigned. SetMouseTool also writes the scroll
        /// bar fields of the magnifier instance through the private properties. It gives them fresh
        /// ScrollBar objects and clears them again on teardown.
        /// </summary>
        private ImGearUpdateMode                        updateMode;
        private ScrollBar                               elementHorizontalScrollBar = null;
        private ScrollBar                               elementVerticalScrollBar = null;
        private Canvas                                  elementCanvas = null;
        private Canvas                                  elementInProgressMarkCanvas = null;

        #endregion

        #region " Static Constructor "

        /// <summary>
        /// Adds a DefaultStyleKeyProperty and OverrideMetadata for the PageViewer Class.
        /// </summary>
        static PageView()
        {
            // Overrides the default style key so WPF looks up the theme style keyed by
            // typeof(PageView). Without this, the control would fall back to the base Control
            // style and get none of the template parts named above.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(PageView), new FrameworkPropertyMetadata(typeof(PageView)));
        }

        #endregion

        #region " Public Constructor "

        /// <summary>
        /// Constructs a new ImGearPageView instance and sets some of the properties for the control.
        /// </summary>
        public PageView()
        {
            // Keeps the control in tab navigation so it can take keyboard focus. KeyDown and KeyUp
            // are routed to the focused element, so the key handlers below need focus to fire.
            this.IsTabStop = true;
            // The control subscribes to its own events, so these handlers share the control's
            // lifetime and need no unsubscribing. Each mouse and key event reaches the handlers
            // named here.
            this.SizeChanged += new SizeChangedEventHandler(ImGearPageView_SizeChanged);
            this.KeyDown += new KeyEventHandler(ImGearPageView_KeyDown);
            this.KeyUp += new KeyEventHandler(ImGearPageView_KeyUp);
            this.MouseDown += new MouseButtonEventHandler(PageView_MouseDown);
            this.MouseUp += new MouseButtonEventHandler(PageView_MouseUp);
            this.MouseMove += new MouseEventHandler(PageView_MouseMove);
            this.MouseLeave += new MouseEventHandler(PageView_MouseLeave);
            this.MouseEnter += new MouseEventHandler(PageView_MouseEnter);
            this.MouseWheel += new MouseWheelEventHandler(PageView_MouseWheel);            
            // IsMouseWheelScrollEnabled is registered with null metadata, so its default value is
            // default(bool), which is false. This assignment is what turns wheel scrolling on for
            // every new control.
            this.IsMouseWheelScrollEnabled = true;
            this.LostFocus += new RoutedEventHandler(PageView_LostFocus);
            // Sets DragDropOpen to false, the same value as its registered default. It is set
            // explicitly here, in the constructor, as a local value.
            this.DragDropOpen = false;
        }

        #endregion

        #region " Private Properties "

        /// <summary>
        /// Private wrappers around the template element fields. Because they are private to
        /// PageView rather than to an instance, SetMouseTool can set them on the separate magnifier
        /// PageView as well as on this one.
        /// </summary>
        private ScrollBar ElementHorizontalScrollBar
        {
            get { return elementHorizontalScrollBar; }
            set { elementHorizontalScrollBar = value; }
        }

        private ScrollBar ElementVerticalScrollBar
        {
            get { return elementVerticalScrollBar; }
            set { elementVerticalScrollBar = value; }
        }

        private Canvas ElementCanvas
        {
            get { return elementCanvas; }
            set { elementCanvas = value; }
        }

        private Canvas ElementInProgressMarkCanvas
        {
            get { return elementInProgressMarkCanvas; }
            set { elementInProgressMarkCanvas = value; }
        }

        #endregion

        #region " Public Properties "

        /// <summary>
        /// Gets a reference to the current canvas
        /// </summary>
        public Canvas Canvas
        {
            // Returns whatever ElementCanvas currently holds, which is null until the canvas field
            // has been assigned.
            get
            {
                return ElementCanvas;
            }
        }

        #region " ImageScaleSettings "
        /// <summary>
        /// The image scale settings start as native display scale settings, while annotation scale
        /// settings start as WPF display scale settings. Both setters store any value, including
        /// null, without checks.
        /// </summary>
        private ImGearDisplayScaleSettings scaleSettingsForImage = new ImGearNativeDisplayScaleSettings();

        /// <summary>
        /// Identifies the ImGearPageView.ImageScaleSettings property. The ScaleSettings
        /// properties are no longer represented by dependency properties since they should not be 
        /// data binded and needlessly clutter the control's metadata. There are DependencyProperties for
        /// ImageScaleSettings.Scale and ImageScaleSettings.ScaleForOneToOneZoom because they do
        /// get displayed in the Properties Grid. Data binding does not work well with the NotifyPropertyChanged
        /// event. We could have implemented this event to make these data bindable but this was impractical.
        /// </summary>
        public ImGearDisplayScaleSettings ImageScaleSettings
        {
            get { return scaleSettingsForImage; }
            set { scaleSettingsForImage = value; }
        }

        #endregion

        #region " AnnotationScaleSettings "
        private ImGearDisplayScaleSettings scaleSettingsForAnnotation = new ImGearWpfDisplayScaleSettings();
        /// <summary>
        /// Identifies the ImGearPageView.AnnotationScaleSettings property. The ScaleSettings
        /// properties are no longer represented by dependency properties since they should not be 
        /// data binded and needlessly clutter the control's metadata. There are DependencyProperties for
        /// ImageScaleSettings.Scale and ImageScaleSettings.ScaleForOneToOneZoom because they do
        /// get displayed in the Properties Grid. Data binding does not work well with the NotifyPropertyChanged
        /// event. We could have implemented this event to make these data bindable but this was impractical.
        /// </summary>
        public ImGearDisplayScaleSettings AnnotationScaleSettings
        {
            get { return scaleSettingsForAnnotation; }
            set { scaleSettingsForAnnotation = value; }
        }
        #endregion

        #region " Display "

        /// <summary>
        /// Gets or sets the ImGearPresentationPageDisplay associated with this ImGearPageView.
        /// </summary>
        [Bindable(true)]
        public ImGearPresentationPageDisplay Display
        {
            // Reads and writes go through the dependency property system. A change therefore runs
            // OnDisplayChanged, the callback registered with DisplayProperty.
            get { return (ImGearPresentationPageDisplay)GetValue(DisplayProperty); }
            set { SetValue(DisplayProperty, value); }
        }
        #endregion

        #region " Page "

        /// <summary>
        /// <para>Gets or sets the ImGearPage associated with this control.</para>
        /// </summary>
        /// <remarks>This particular property will not bind to the ImGearPageView.Page dependency
        /// property. This property merely sets the ImGearPage associated with the ImGearPresentationPageDisplay
        /// associated with this ImGearPageView. The ImGearPresentationPageDisplay already has a dependency property
        /// for the native ImGearPage so this property would be superfluous.</remarks>
        public ImGearPage Page
        {
            get
            {
                // With no display there is no page to report, so the getter returns null instead
                // of failing.
                if (this.Display == null)
                    return null;

                return this.Display.Page;
            }
            set
            {
                // Three cases. With no display and a non-null page, a new
                // ImGearPresentationPageDisplay is built around the page and assigned through
                // Display, so OnDisplayChanged runs. With no display and a null page, nothing
                // happens. With an existing display, its Page is replaced and the display object
                // itself is kept.
                if (this.Display == null)
                {
                    if (value != null)
                        this.Display = new ImGearPresentationPageDisplay(value);
                }
                else
                    this.Display.Page = value;
            }
        }
        #endregion

        #region " CustomMarkController "

        /// <summary>
        /// Gets or sets the name of the mark controller or a list of the mark controller names to use.
        /// </summary>
        public String CustomMarkController
        {
            get { return (String)GetValue(CustomMarkControllerProperty); }
            set { SetValue(CustomMarkControllerProperty, value); }
        }
        #endregion
               
        #region " MouseTool "

        /// <summary>
        /// Gets or sets the mouse tool currently being used (Hand pan/magnifier/etc.)
        /// </summary>
        public ImGearMouseTool MouseTool
        {
            // Typed wrapper over MouseToolProperty. Assigning a value different from the current
            // one runs OnMouseToolChanged.
            get { return (ImGearMouseTool)GetValue(MouseToolProperty); }
            set { SetValue(MouseToolProperty, value); }
        }

        /// <summary>
        /// Static change callback registered for MouseToolProperty. It works out whether the
        /// outgoing tool had already replaced the cursor, then hands the new tool to the instance
        /// method SetMouseTool.
        /// </summary>
        private static void OnMouseToolChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Bails out on a null sender or a null new value, so SetMouseTool is never reached in
            // those cases.
            if ((d == null) || (e.NewValue == null))
                return;

            // The current cursor is worth saving only if the old tool had not already replaced it.
            // For example, going from None to HandPan saves the user's cursor. Going from HandPan
            // to ZoomIn skips the save, so originalCursor still holds the pre-HandPan cursor.
            // Going from ZoomIn to None then restores that cursor rather than the HandPan cursor.
            Boolean saveCurrentCursor = true;
            if (e.OldValue != null && e.OldValue is ImGearMouseTool)
            {
				switch ((ImGearMouseTool)e.OldValue)
                {
                    case ImGearMouseTool.HandPan:
                    case ImGearMouseTool.Magnifier:
                    case ImGearMouseTool.RectangleZoom:
                    case ImGearMouseTool.Select:
                    case ImGearMouseTool.ZoomIn:
                    case ImGearMouseTool.ZoomOut:
                        saveCurrentCursor = false;
                        break;
                    default:
                        break;
                }
            }
            // The registered owner type is PageView, so the as-cast is expected to succeed here.
            if (e.NewValue is ImGearMouseTool)
            {
                PageView pageView = d as PageView;
                pageView.SetMouseTool((ImGearMouseTool)e.NewValue, saveCurrentCursor);
            }
        }

        /// <summary>
        /// Applies a mouse tool to this instance. It first dismantles any existing magnifier, then
        /// sets the cursor from MouseToolSettings and sets IsHandPanEnabled for the chosen tool.
        /// </summary>
        private void SetMouseTool(ImGearMouseTool newMouseTool, Boolean saveCurrentCursor)
        {
            // The teardown runs on every tool change, including Magnifier to Magnifier, so a fresh
            // magnifier view is built each time rather than reused.
            if (this.pageViewMagnifier != null)
            {
                // The magnifier is removed from the canvas only if the canvas exists and currently
                // contains it. This avoids a null reference when no template canvas is present.
                if (ElementCanvas != null && ElementCanvas.Children.Contains(this.pageViewMagnifier))
                {
                    ElementCanvas.Children.Remove(this.pageViewMagnifier);
                }
                // Removing a newly constructed delegate works because delegate equality compares
                // target and method, so this removes the handler that was added when the magnifier
                // was created.
                this.pageViewMagnifier.Loaded -= new RoutedEventHandler(pageView_Loaded);
                // Clearing Display and the scroll bars drops the magnifier's references to the
                // shared display and to its private ScrollBar objects before the field itself is
                // set to null.
                this.pageViewMagnifier.Display = null;
                this.pageViewMagnifier.ElementHorizontalScrollBar = null;
                this.pageViewMagnifier.ElementVerticalScrollBar = null;
                this.pageViewMagnifier = null;
            }
			switch (newMouseTool)
            {
                // HandPan is the only branch that sets IsHandPanEnabled to true. When
                // MouseToolSettings is null, the cursor is left unchanged, but the original cursor
                // is still saved if needed.
                case ImGearMouseTool.HandPan:
                    {
                        if (saveCurrentCursor)
                            this.originalCursor = this.Cursor;
                        if (MouseToolSettings != null)
                            this.Cursor = MouseToolSettings.HandPan.Cursor;
                        this.IsHandPanEnabled     = true;
                        break;
                    }
                // ZoomIn, ZoomOut, RectangleZoom and Select follow the same pattern. Each
                // optionally saves the cursor, takes its cursor from the matching
                // MouseToolSettings entry when settings exist, and turns hand panning off.
                case ImGearMouseTool.ZoomIn:
                    {
                        if (saveCurrentCursor)
                            this.originalCursor = this.Cursor;
                        if (MouseToolSettings != null)
                            this.Cursor = MouseToolSettings.ZoomIn.Cursor;
                        this.IsHandPanEnabled = false;
                        break;
                    }
                case ImGearMouseTool.ZoomOut:
                    {
                        if (saveCurrentCursor)
                            this.originalCursor = this.Cursor;
                        if (MouseToolSettings != null)
                            this.Cursor = MouseToolSettings.ZoomOut.Cursor;
                        this.IsHandPanEnabled = false;
                        break;
                    }
                // Besides setting the cursor, this branch builds a new PageView for the magnifier
                // and hooks its Loaded event to pageView_Loaded. It also gives the magnifier its
                // own ScrollBar objects, which are not added to any panel here.
                case ImGearMouseTool.Magnifier:
                    {
                        if (saveCurrentCursor)
                            this.originalCursor = this.Cursor;
                        if (MouseToolSettings != null)
                            this.Cursor = MouseToolSettings.Magnifier.Cursor;
                        this.IsHandPanEnabled = false;
                        this.pageViewMagnifier = new PageView();
                        this.pageViewMagnifier.Loaded += new RoutedEventHandler(pageView_Loaded);
                        this.pageViewMagnifier.ElementHorizontalScrollBar = new ScrollBar();
                        this.pageViewMagnifier.ElementVerticalScrollBar = new ScrollBar();
                        break;
                    }
                case ImGearMouseTool.RectangleZoom:
                    {
                        if (saveCurrentCursor)
                            this.originalCursor = this.Cursor;
                        if (MouseToolSettings != null)
                            this.Cursor = MouseToolSettings.RectangleZoom.Cursor;
                        this.IsHandPanEnabled = false;
                        break;
                    }
                case ImGearMouseTool.Select:
                    {
                        if (saveCurrentCursor)
                            this.originalCursor = this.Cursor;
                        if (MouseToolSettings != null)
                            this.Cursor = MouseToolSettings.Select.Cursor;
                        this.IsHandPanEnabled = false;
                        break;
                    }
                // Any other tool value, such as None, turns hand panning off and restores
                // originalCursor. That cursor is null if no tool ever saved one, so Cursor becomes
                // null in that case.
                default:
                    {
                        this.IsHandPanEnabled = false;
                        this.Cursor = this.originalCursor;
                        break;
                    }
            }
        }
        #endregion
        
        #region " AnnotationMode "

        /// <summary>
        /// Gets or sets the annotation mode (Edit/Run/View).
        /// </summary>
        public ImGearAnnotationMode AnnotationMode
        {
            // Typed wrapper over AnnotationModeProperty. The registered default is Edit, and any
            // change runs OnAnnotationModeChanged.
            get { return (ImGearAnnotationMode)GetValue(AnnotationModeProperty); }
            set { SetValue(AnnotationModeProperty, value); }
        }

        /// <summary>
        /// Static change callback for AnnotationModeProperty. It forwards the new mode to the
        /// instance, but only after AnnotationsAreAvailable confirms there is something to switch.
        /// </summary>
        private static void OnAnnotationModeChanged(DependencyObject d,
          DependencyPropertyChangedEventArgs e)
        {
            if ((d == null) || (e.NewValue == null))
                return;

            if (e.NewValue is ImGearAnnotationMode)
            {
                PageView pageView = d as PageView;
                // When annotations are not available, the callback does nothing. The dependency
                // property still holds the new mode, but the controller is not told about it.
                if (pageView.AnnotationsAreAvailable())
                {
                    // An ImGearARTAccessDeniedException from the mode switch is swallowed. WPF has
                    // already stored the new value before running this callback, so the property
                    // and the controller's actual mode can then differ.
                    try
                    {
                        pageView.UpdateAnnotationMode((ImGearAnnotationMode)e.NewValue);
                    }
                    catch (ImGearARTAccessDeniedException)
                    {
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Switches the annotations controller between edit, run and view modes. A value other than
        /// these three leaves the controller unchanged, although the cursor is still reset.
        /// </summary>
        private void UpdateAnnotationMode(ImGearAnnotationMode newAnnotationMode)
        {
            // Puts back the cursor saved before any mouse tool, so an active tool's cursor does
            // not remain visible after the annotation mode changes.
            this.Cursor = this.originalCursor;
			switch (newAnnotationMode)
            {
                case ImGearAnnotationMode.Edit:
                    {
                        this.annotationsController.SetEditMode();
                        break;
                    }
                case ImGearAnnotationMode.Run:
                    {
                        this.annotationsController.SetRunMode();
                        break;
                    }
                case ImGearAnnotationMode.View:
                    {
                        this.annotationsController.SetViewMode();
                        break;
                    }
                default:
                    break;
            }
        }
        #endregion

        #region " MouseToolSettings "

        /// <summary>
        /// Gets or sets the ImGearMouseToolSettings object used for customizing properties of mouse tools
        /// </summary>
        public ImGearMouseToolSettings MouseToolSettings
        {
            // MouseToolSettingsProperty is registered with null metadata, so the default is null.
            // SetMouseTool checks for null and keeps the current cursor when no settings are
            // supplied.
            get { return (ImGearMouseToolSettings)GetValue(MouseToolSettingsProperty); }
            set { SetValue(MouseToolSettingsProperty, value); }
        }
        #endregion

        #endregion

        #region " Public Events "

        /// <summary>
        /// Provides a method to provide code that will be executed, whenever control is updated.
        /// </summary>
        public event EventHandler Updated
        {
            // Delegate.Combine with a null field returns the new handler, so the first
            // subscription works. Delegate.Remove of the last handler returns null, which leaves
            // the event looking unsubscribed again.
            add { UpdatedEvent = (EventHandler)System.Delegate.Combine(UpdatedEvent, value); }
            remove { UpdatedEvent = (EventHandler)System.Delegate.Remove(UpdatedEvent, value); }
        }

        /// <summary>
        /// Occurs when a PageViewer is <see cref="ImGearPageView.Zoom"/> has changed. 
        /// </summary>
        public event EventHandler PageZoomed
        {
            // Same Combine and Remove pattern as Updated, applied to the PageZoomed backing field.
            add { PageZoomedEvent = (EventHandler)Delegate.Combine(PageZoomedEvent, value); }
            remove { PageZoomedEvent = (EventHandler)Delegate.Remove(PageZoomedEvent, value); }
        }
        /// <summary>
        /// This event is fired when a ImGearPageView is zoomed in or out.
        /// </summary>
        /// <param name="e"> A System.EventArgs that contains the Updated event information (probably EventArgs.Empty).</param>
        protected void OnPageZoomed(EventArgs e)
        {
            // CheckAccess is true only on the thread that owns the control's dispatcher. From any
            // other thread, the call is queued at Normal priority and retried on that thread. The
            // caller then returns before any handler has run.
            if (CheckAccess())
            {
                // Raises PageZoomed only when handlers are attached, because the backing field is
                // null otherwise.
                if (PageZoomedEvent != null)
                    PageZoomedEvent(this, e);

                // OnScrollChanged runs after the zoom handlers, on the dispatcher thread, whether
                // or not any handler was attached.
                OnScrollChanged();
            }
            else
                this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() => OnPageZoomed(e)));
        }

        /// <summary>
        /// [Obsolete] Occurs when the <see cref="ImGearPageView"/> is scrolled.
        /// </summary>
        /// <remarks><para>
        /// This method is obsolete, use the ImGearPageView.ScrollChanged
        /// event instead.
        /// </para></remarks>
        [Obsolete("Use the ScrollChanged event instead.")]
        public event EventHandler PageScrolled
        {
            // Kept for compatibility. The Obsolete attribute steers callers to ScrollChanged, but
            // subscriptions are still stored with the same Combine and Remove pattern.
            add { PageScrolledEvent = (EventHandler)Delegate.Combine(PageScrolledEvent, value); }
            remove { PageScrolledEvent = (EventHandler)Delegate.Remove(PageScrolledEvent, value); }
        }
        #endregion
    }
}
