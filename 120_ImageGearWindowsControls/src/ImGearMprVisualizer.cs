/*
 * Hosts three linked orthogonal slice views (axial, coronal, sagittal) plus an oblique display,
 * and keeps them in step. The three controllers come from named template parts found in
 * OnApplyTemplate. Initialize loads one page collection into every controller found and then calls
 * SetDisplays, which links the current view's controller to the other views' displays and makes it
 * ActiveController. After that, a left click on a controller, or assigning ActiveController from
 * outside, runs a switch routine. The switch derives the new view's bounds and page range from the
 * line marking it in the current view, then calls SetDisplays again. The fields
 * m_collectionViewType, m_viewType, m_fullyLoaded and m_lastTime carry the loaded orientation, the
 * current view, the re-entry guard and the click timing between these calls.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

using ImageGear.Formats.DICOM;
using ImageGear.Core;
using ImageGear.Display;
using MimGearMprLinePair = ImageGear.Windows.Controls.ImGearMprLineMark;

namespace ImageGear.Windows.Controls
{
    /// <summary>
    /// Visualizer control for Multi-Planar DICOM images
    /// </summary>
    public class ImGearMprVisualizer : Control
    {
        /// <summary>
        /// Dependency property for ObliqueDisplay
        /// </summary>
        public static readonly DependencyProperty ObliqueDisplayProperty =
            DependencyProperty.Register(
            "ObliqueDisplay",
            typeof(ImGearPresentationPageDisplay),
            typeof(ImGearMprVisualizer),
            new PropertyMetadata(null));

        /// <summary>
        /// Dependency property for the <see cref="ActiveController"/>.
        /// </summary>
        /// <seealso cref="ActiveController"/>
        public static readonly DependencyProperty ActiveControllerProperty =
            DependencyProperty.Register(
            "ActiveController", 
            typeof(ImGearMprController), 
            typeof(ImGearMprVisualizer), 
            new PropertyMetadata(OnActiveControllerChanged));

        /// <summary>
        /// Dependency property for the <see cref="AxialController"/>
        /// </summary>
        /// <seealso cref="AxialController"/>
        public static readonly DependencyProperty AxialControllerProperty =
            DependencyProperty.Register(
            "AxialController",
            typeof(ImGearMprAxialController),
            typeof(ImGearMprVisualizer),
            new PropertyMetadata(null));

        /// <summary>
        /// Dependency property for the <see cref="CoronalController"/>
        /// </summary>
        /// <seealso cref="CoronalController"/>
        public static readonly DependencyProperty CoronalControllerProperty =
            DependencyProperty.Register(
            "CoronalController",
            typeof(ImGearMprCoronalController),
            typeof(ImGearMprVisualizer),
            new PropertyMetadata(null));

        /// <summary>
        /// Dependency property for the <see cref="SagittalController"/>
        /// </summary>
        /// <seealso cref="SagittalController"/>
        public static readonly DependencyProperty SagittalControllerProperty =
            DependencyProperty.Register(
            "SagittalController",
            typeof(ImGearMprSagittalController),
            typeof(ImGearMprVisualizer),
            new PropertyMetadata(null));

        /// <summary>
        /// Dependency property for Settings
        /// </summary>
        /// <seealso cref="Settings"/>
        public static readonly DependencyProperty SettingsProperty =
            DependencyProperty.Register(
            "Settings",
            typeof(ImGearMprSettings),
            typeof(ImGearMprVisualizer),
            new PropertyMetadata(null));

        /// <summary>
        /// Constructor
        /// </summary>
        static ImGearMprVisualizer()
        {
            // Makes WPF look up the default theme style keyed by this type. That style supplies
            // the template whose named parts OnApplyTemplate reads; without a matching style the
            // three controller properties stay null.
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(ImGearMprVisualizer),
                new FrameworkPropertyMetadata(typeof(ImGearMprVisualizer)));
        }

        /// <summary>
        /// Initializes a new instance of ImGearMprVisualizer.
        /// </summary>
        public ImGearMprVisualizer()
        {
            // Set default settings.
            SetValue(SettingsProperty, new ImGearMprSettings());

            /* VISUALIZER
             * Bug 47994 - this is a weird hack to prevent commonly occurring crash 
             * that happens when you double click the view to zoom or rotate
             */
            m_lastTime = DateTime.UtcNow;
        }
       
        /// <summary>
        /// Gets or sets the controller object that has focus.
        /// This change causes the line indicators on the all 3 types of views to update.
        /// It is user of ImGearMprVisualizer who must decide what mode of interaction be.
        /// To have normal interaction where Focus equals to mouse over,
        /// user code should change the focus in LostFocus/ GotFocus events of different MPR controllers.
        /// </summary>
        public ImGearMprController ActiveController
        {
            // The "as" cast turns any stored value that is not a controller into null. Setting the
            // property runs OnActiveControllerChanged, which switches views only after SetDisplays
            // has completed at least once.
            get { return GetValue(ActiveControllerProperty) as ImGearMprController; }
            set { SetValue(ActiveControllerProperty, value); }
        }

        /// <summary>
        /// Gets an Axial view controller.
        /// </summary>
        public ImGearMprAxialController AxialController
        {
            // There is no public setter; OnApplyTemplate fills this value. It is null before a
            // template is applied, or when the template has no part of that name and type.
            get { return GetValue(AxialControllerProperty) as ImGearMprAxialController; }
        }

        /// <summary>
        /// Gets a Coronal view controller.
        /// </summary>
        public ImGearMprCoronalController CoronalController
        {
            // Filled like AxialController, from the template part named "CoronalController".
            get { return GetValue(CoronalControllerProperty) as ImGearMprCoronalController; }
        }

        /// <summary>
        /// Gets a Sagittal view controller.
        /// </summary>
        public ImGearMprSagittalController SagittalController
        {
            // Filled like AxialController, from the template part named "SagittalController".
            get { return GetValue(SagittalControllerProperty) as ImGearMprSagittalController; }
        }

        /// <summary>
        /// Gets an Oblique view display. It doesn't have its own controller.
        /// </summary>
        public ImGearPresentationPageDisplay ObliqueDisplay
        {
            // Null until the first SetDisplays call creates the display. After that the same
            // instance is reused and handed to whichever controller is current.
            get { return GetValue(ObliqueDisplayProperty) as ImGearPresentationPageDisplay; }
        }
       
        /// <summary>
        /// Gets the Settings object.
        /// </summary>
        public ImGearMprSettings Settings
        {
            // The constructor gives this a fresh instance. The three settings handlers copy line
            // brushes into it whenever a controller's settings change.
            get { return GetValue(SettingsProperty) as ImGearMprSettings; }
        }

        /// <summary>
        /// Initializes the visualizer to show custom MPR views.
        /// User must enable the visualizer not to crash by setting its IsEnabled property to true.
        /// </summary>
        /// <param name="pageCollection">An image collection.</param>
        /// <param name="collectionViewType">Collection view type.</param>
        public void Initialize(ImGearDocumentPageArray pageCollection, ImGearMprViewType collectionViewType)
        {
            // A null collection is rejected before any controller state is touched, so a failed
            // call leaves the previous views intact.
            if (pageCollection == null)
                throw new ArgumentNullException("pageCollection");

            // The orientation the pages were acquired in. It stays fixed until the next
            // Initialize. The switch routines compare against it to tell a native view, served
            // straight from the pages, from a reconstructed one.
            m_collectionViewType = collectionViewType;

            // The current view starts equal to the native orientation and changes each time a
            // switch routine runs.
            m_viewType = collectionViewType;

            // Each controller block is skipped when its template part is missing. Italic text
            // marks the controller whose view matches the native orientation of the pages.
            if (AxialController != null)
            {
                AxialController.SetValue(Control.FontStyleProperty, m_collectionViewType == ImGearMprViewType.Axial ? FontStyles.Italic : FontStyles.Normal);

                // A display left from an earlier Initialize is first unlinked from the other
                // views, with its lines reset. Clearing InternalARTPage drops the page it held, so
                // nothing from the old collection stays shown before SetPages loads the new one.
                if (AxialController.PageDisplay != null)
                {
                    AxialController.SetValue(ImGearMprAxialController.CoronalDisplayProperty, null);
                    AxialController.ResetCoronalLine();
                    AxialController.SetValue(ImGearMprAxialController.SagittalDisplayProperty, null);
                    AxialController.ResetSagittalLine();
                    AxialController.SetValue(ImGearMprAxialController.ObliqueDisplayProperty, null);
                    AxialController.ResetObliqueLine();
                    ((ImGearPageDisplay)AxialController.PageDisplay.InternalUseOnly()).InternalARTPage = null;
                }

                // Every controller receives the same collection and the same view type, which at
                // this point equals the native orientation.
                AxialController.SetPages(pageCollection, m_viewType);
            }

            if (CoronalController != null)
            {
                // Same italic marking as the axial block. It tests m_viewType, which still equals
                // m_collectionViewType here.
                CoronalController.SetValue(Control.FontStyleProperty, m_viewType == ImGearMprViewType.Coronal ? FontStyles.Italic : FontStyles.Normal);

                if (CoronalController.PageDisplay != null)
                {
                    CoronalController.SetValue(ImGearMprCoronalController.AxialDisplayProperty, null);
                    CoronalController.ResetAxialLine();
                    CoronalController.SetValue(ImGearMprCoronalController.SagittalDisplayProperty, null);
                    CoronalController.ResetSagittalLine();
                    CoronalController.SetValue(ImGearMprCoronalController.ObliqueDisplayProperty, null);
                    CoronalController.ResetObliqueLine();
                    ((ImGearPageDisplay)CoronalController.PageDisplay.InternalUseOnly()).InternalARTPage = null;
                }

                // Loads the same collection and view type as the axial controller.
                CoronalController.SetPages(pageCollection, m_viewType);
            }

            if (SagittalController != null)
            {
                // Same italic marking for the sagittal controller.
                SagittalController.SetValue(Control.FontStyleProperty, m_collectionViewType == ImGearMprViewType.Sagittal ? FontStyles.Italic : FontStyles.Normal);

                if (SagittalController.PageDisplay != null)
                {
                    SagittalController.SetValue(ImGearMprSagittalController.AxialDisplayProperty, null);
                    SagittalController.ResetAxialLine();
                    SagittalController.SetValue(ImGearMprSagittalController.CoronalDisplayProperty, null);
                    SagittalController.ResetCoronalLine();
                    SagittalController.SetValue(ImGearMprSagittalController.ObliqueDisplayProperty, null);
                    SagittalController.ResetObliqueLine();
                    ((ImGearPageDisplay)SagittalController.PageDisplay.InternalUseOnly()).InternalARTPage = null;
                }

                // Loads the same collection and view type as the other controllers.
                SagittalController.SetPages(pageCollection, m_viewType);
            }

            // Creates any missing displays and links them for the native view. SetDisplays assigns
            // ActiveController while m_fullyLoaded is false, so that assignment does not start a
            // switch.
            SetDisplays();

            if (ActiveController != null)
            {
                // Middle of the page range, its start plus half its length. Min 0 and Max 99 give
                // 0 + (100 - 0) / 2 = 50. Min 10 and Max 19 give 10 + 5 = 15.
                int pageNumber = ActiveController.MinimumPageNumber + (ActiveController.MaximumPageNumber + 1 - ActiveController.MinimumPageNumber) / 2;
                // Clamps into [MinimumPageNumber, MaximumPageNumber], so the result is always a
                // valid page.
                pageNumber = Math.Min(Math.Max(pageNumber, ActiveController.MinimumPageNumber), ActiveController.MaximumPageNumber);

                // Setting a dependency property to its current value raises no change, so
                // NotifyPageChanged is called directly. This way dependent views still refresh
                // when the page happens to equal the middle page already.
                if (ActiveController.PageNumber != pageNumber)
                    ActiveController.PageNumber = pageNumber;
                else
                    ActiveController.NotifyPageChanged(pageNumber);
            }
        }

        /// <summary>
        /// Builds the visual tree for the ImGearMprVisualizer control
        /// when a new template is applied.  In this control, looks for template
        /// parts.
        /// </summary>
        public override void OnApplyTemplate()
        {
            // Runs the base template handling first, so GetTemplateChild can find the parts of the
            // newly applied template.
            base.OnApplyTemplate();

            // Need to reset when the template is applied again (because of the Theme change).
            SetValue(AxialControllerProperty, GetTemplateChild("AxialController") as ImGearMprAxialController);            
            // An "as" cast gives null for a missing part or one of the wrong type, and the blocks
            // below then skip that controller.
            SetValue(CoronalControllerProperty, GetTemplateChild("CoronalController") as ImGearMprCoronalController);
            SetValue(SagittalControllerProperty, GetTemplateChild("SagittalController") as ImGearMprSagittalController);

            if (AxialController != null)
            {
                // Left clicks on this controller reach switchAxial through the isFirstClick timing
                // check.
                AxialController.MouseLeftButtonDown += new MouseButtonEventHandler(AxialController_MouseLeftButtonDown);

                // Need to reset these only if template applied again
                AxialController.Settings.PropertyChanged += new PropertyChangedEventHandler(AxialSettings_PropertyChanged);
            }

            if (CoronalController != null)
            {
                // Left clicks reach switchCoronal through the same timing check.
                CoronalController.MouseLeftButtonDown += new MouseButtonEventHandler(CoronalController_MouseLeftButtonDown);

                // Need to reset these only if template applied again
                CoronalController.Settings.PropertyChanged += new PropertyChangedEventHandler(CoronalSettings_PropertyChanged);
            }

            if (SagittalController != null)
            {
                // Left clicks reach switchSagittal through the same timing check.
                SagittalController.MouseLeftButtonDown += new MouseButtonEventHandler(SagittalController_MouseLeftButtonDown);

                // Need to reset these only if template applied again
                SagittalController.Settings.PropertyChanged += new PropertyChangedEventHandler(SagittalSettings_PropertyChanged);
            }
        }
        
        #region PRIVATE

        /// <summary>
        /// Orientation of the loaded pages. Only Initialize sets it.
        /// </summary>
        private ImGearMprViewType m_collectionViewType;
        /// <summary>
        /// Orientation of the view now shown. Initialize and the three switch routines set it, and
        /// SetDisplays reads it to choose which controller to link.
        /// </summary>
        private ImGearMprViewType m_viewType;

        /// <summary>
        /// Time of the last left click seen on any of the three controllers. One shared value
        /// debounces clicks across all views.
        /// </summary>
        private DateTime m_lastTime;
        /// <summary>
        /// False while SetDisplays runs and before its first completion. OnActiveControllerChanged
        /// does nothing while it is false.
        /// </summary>
        private bool m_fullyLoaded;
                
        #region PUBLIC HELPER METHODS

        // When ActiveController changes, set the correct cursor for graphics.
        private static void OnActiveControllerChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Clearing ActiveController to null is ignored here, so no switch or cursor change
            // follows from it.
            if (d == null || e.NewValue == null)
                return;

            ImGearMprVisualizer v = d as ImGearMprVisualizer;

            // Guards against re-entry. SetDisplays assigns ActiveController itself, and a switch
            // started at that point would call SetDisplays again from inside it.
            if (!v.m_fullyLoaded)
                return;

            // Dispatches on the runtime type of the new controller. A controller that is none of
            // the three subclasses causes no switch.
            if (e.NewValue is ImGearMprController)
            {
                if (e.NewValue is ImGearMprAxialController)
                {
                    switchAxial(v);
                }
                else if (e.NewValue is ImGearMprCoronalController)
                {
                    switchCoronal(v);
                }
                else if (e.NewValue is ImGearMprSagittalController)
                {
                    switchSagittal(v);
                }
            }            
        }

        /// <summary>
        /// Makes the coronal view current and picks its page. For a coronal collection the pages
        /// are native, so it resets trims and takes the middle page; 120 pages give page 60.
        /// Otherwise it rebuilds the coronal bounds from the coronal line in the current view, and
        /// returns early if coronal is already current or no line exists.
        /// </summary>
        private static void switchCoronal(ImGearMprVisualizer v)
        {
            int pageNumber = 0;

            if (v.m_collectionViewType == ImGearMprViewType.Coronal)
            {
                // Only for the native orientation. Trims come from the pages themselves, and a
                // switch runs even when coronal is already current, which re-centres the view.
                v.CoronalController.SetStartEndPointsAndTrims();
                pageNumber = v.CoronalController.PageCount / 2;
            }
            else
            {
                if (v.m_viewType == ImGearMprViewType.Coronal)
                    return;

                if (v.m_viewType == ImGearMprViewType.Axial)
                {
                    // The coronal line drawn in the axial view fixes both the slice and the
                    // horizontal extent of the reconstructed coronal view.
                    MimGearMprLinePair fromAxial = v.AxialController.FindLine(IGMprViewType.Coronal);
                    if (fromAxial == null)
                        return;

                    // Page equals the axial Top plus the line's row. Axial Top 20 with a line at y
                    // 30 gives page 50.
                    pageNumber = v.AxialController.Top + fromAxial.StartPoint.Y;

                    // The coronal columns span the line's X extent, offset by the axial Left.
                    // Axial Left 10 with a line from x 0 to x 200 gives Left 10 and Right 210.
                    v.CoronalController.Left = v.AxialController.Left + fromAxial.StartPoint.X;
                    v.CoronalController.Right = v.AxialController.Left + fromAxial.EndPoint.X;
                    // The coronal rows span the axial page range. Right and Bottom work as
                    // exclusive ends, as the +1 here and the -1 below show; pages 0 to 99 give Top
                    // 0 and Bottom 100.
                    v.CoronalController.Top = v.AxialController.MinimumPageNumber;
                    v.CoronalController.Bottom = v.AxialController.MaximumPageNumber + 1;
                    // The coronal page range becomes the axial row range, Top through Bottom minus
                    // one.
                    v.CoronalController.SetValue(ImGearMprAxialController.MinimumPageNumberProperty, v.AxialController.Top);
                    v.CoronalController.SetValue(ImGearMprAxialController.MaximumPageNumberProperty, v.AxialController.Bottom - 1);
                }
                else if (v.m_viewType == ImGearMprViewType.Sagittal)
                {
                    // Here the coronal line drawn in the sagittal view gives the slice and the
                    // vertical extent.
                    MimGearMprLinePair fromSagittal = v.SagittalController.FindLine(IGMprViewType.Coronal);
                    if (fromSagittal == null)
                        return;

                    // Page equals the sagittal Left plus the line's column.
                    pageNumber = v.SagittalController.Left + fromSagittal.StartPoint.X;

                    // The coronal columns span the sagittal page range, with an exclusive end, and
                    // the rows span the line's Y extent.
                    v.CoronalController.Left = v.SagittalController.MinimumPageNumber;
                    v.CoronalController.Right = v.SagittalController.MaximumPageNumber + 1;
                    v.CoronalController.Top = v.SagittalController.Top + fromSagittal.StartPoint.Y;
                    v.CoronalController.Bottom = v.SagittalController.Top + fromSagittal.EndPoint.Y;
                    // The coronal page range becomes the sagittal column range, Left through Right
                    // minus one.
                    v.CoronalController.SetValue(ImGearMprSagittalController.MinimumPageNumberProperty, v.SagittalController.Left);
                    v.CoronalController.SetValue(ImGearMprSagittalController.MaximumPageNumberProperty, v.SagittalController.Right - 1);
                }
            }

            if (v.CoronalController != null)
            {
                // Sets the view type before SetDisplays, because SetDisplays reads it to link the
                // coronal controller and make it ActiveController.
                v.m_viewType = ImGearMprViewType.Coronal;
                v.SetDisplays();

                if (v.ActiveController != null)
                {
                    // Clamps the computed page into the active controller's range. With range 0 to
                    // 99, 150 becomes 99 and -5 becomes 0.
                    int nextPageNumber = Math.Min(Math.Max(pageNumber, v.ActiveController.MinimumPageNumber),
                        v.ActiveController.MaximumPageNumber);

                    // Calls NotifyPageChanged when the page is unchanged, so the linked views
                    // still refresh.
                    if (v.ActiveController.PageNumber != nextPageNumber)
                        v.ActiveController.PageNumber = nextPageNumber;
                    else
                        v.ActiveController.NotifyPageChanged(nextPageNumber);
                }
            }
        }
        /// <summary>
        /// Makes the axial view current and picks its page, mirroring switchCoronal. A native axial
        /// collection is re-centred on PageCount / 2. Otherwise the axial line in the coronal or
        /// sagittal view supplies the slice and bounds, and the routine returns early if axial is
        /// already current or the line is missing.
        /// </summary>
        private static void switchAxial(ImGearMprVisualizer v)
        {
            int pageNumber = 0;
            if (v.m_collectionViewType == ImGearMprViewType.Axial)
            {
                v.AxialController.SetStartEndPointsAndTrims();
                pageNumber = v.AxialController.PageCount / 2;
            }
            else
            {
                if (v.m_viewType == ImGearMprViewType.Axial)
                    return;

                if (v.m_viewType == ImGearMprViewType.Coronal)
                {
                    // The axial line drawn in the coronal view gives the slice from its row and
                    // the axial column extent from its X span.
                    MimGearMprLinePair fromCoronal = v.CoronalController.FindLine(IGMprViewType.Axial);
                    if (fromCoronal == null)
                        return;

                    // Page equals the coronal Top plus the line's row.
                    pageNumber = v.CoronalController.Top + fromCoronal.StartPoint.Y;

                    v.AxialController.Left = v.CoronalController.Left + fromCoronal.StartPoint.X;
                    v.AxialController.Right = v.CoronalController.Left + fromCoronal.EndPoint.X;
                    // The axial rows span the coronal page range, and the axial page range becomes
                    // the coronal row range.
                    v.AxialController.Top = v.CoronalController.MinimumPageNumber;
                    v.AxialController.Bottom = v.CoronalController.MaximumPageNumber + 1;
                    v.AxialController.SetValue(ImGearMprCoronalController.MinimumPageNumberProperty, v.CoronalController.Top);
                    v.AxialController.SetValue(ImGearMprCoronalController.MaximumPageNumberProperty, v.CoronalController.Bottom - 1);
                }
                else if (v.m_viewType == ImGearMprViewType.Sagittal)
                {
                    // The axial line drawn in the sagittal view. How its axes map depends on the
                    // native orientation, because the sagittal view's rows and columns are laid
                    // out differently for each orientation.
                    MimGearMprLinePair fromSagittal = v.SagittalController.FindLine(IGMprViewType.Axial);
                    if (fromSagittal == null)
                        return;


                    // For a coronal collection the line's Y, offset by the sagittal Left, gives
                    // the page, and its X span, offset by the sagittal Top, gives the axial rows.
                    if (v.m_collectionViewType == ImGearMprViewType.Coronal)
                    {
                        pageNumber = v.SagittalController.Left + fromSagittal.StartPoint.Y;

                        v.AxialController.Left = v.SagittalController.MinimumPageNumber;
                        v.AxialController.Right = v.SagittalController.MaximumPageNumber + 1;
                        v.AxialController.Top = v.SagittalController.Top + fromSagittal.StartPoint.X;
                        v.AxialController.Bottom = v.SagittalController.Top + fromSagittal.EndPoint.X;
                        v.AxialController.SetValue(ImGearMprSagittalController.MinimumPageNumberProperty, v.SagittalController.Left);
                        v.AxialController.SetValue(ImGearMprSagittalController.MaximumPageNumberProperty, v.SagittalController.Right - 1);
                    }
                    else // Sagittal
                    {
                        // Reached for a sagittal collection, since an axial collection takes the
                        // native branch above. Page equals the sagittal Top plus the line's row,
                        // and the axial rows come from the line's X span offset by the sagittal
                        // Left.
                        pageNumber = v.SagittalController.Top + fromSagittal.StartPoint.Y;

                        v.AxialController.Left = v.SagittalController.MinimumPageNumber;
                        v.AxialController.Right = v.SagittalController.MaximumPageNumber + 1;
                        v.AxialController.Top = v.SagittalController.Left + fromSagittal.StartPoint.X;
                        v.AxialController.Bottom = v.SagittalController.Left + fromSagittal.EndPoint.X;
                        // The axial page range becomes the sagittal row range, Top through Bottom
                        // minus one.
                        v.AxialController.SetValue(ImGearMprSagittalController.MinimumPageNumberProperty, v.SagittalController.Top);
                        v.AxialController.SetValue(ImGearMprSagittalController.MaximumPageNumberProperty, v.SagittalController.Bottom - 1);
                    }
                }
            }

            if (v.AxialController != null)
            {
                // Sets the view type before SetDisplays, which makes AxialController active.
                v.m_viewType = ImGearMprViewType.Axial;
                v.SetDisplays();

                if (v.ActiveController != null)
                {
                    // Same clamp as in switchCoronal: the page is kept inside the active
                    // controller's range.
                    int nextPageNumber = Math.Min(Math.Max(pageNumber, v.ActiveController.MinimumPageNumber),
                        v.ActiveController.MaximumPageNumber);

                    // Same refresh as in switchCoronal: NotifyPageChanged runs when the page does
                    // not change.
                    if (v.ActiveController.PageNumber != nextPageNumber)
                        v.ActiveController.PageNumber = nextPageNumber;
                    else
                        v.ActiveController.NotifyPageChanged(nextPageNumber);
                }
            }
        }
        /// <summary>
        /// Makes the sagittal view current and picks its page, mirroring the other switches. A
        /// native sagittal collection is re-centred on PageCount / 2. Otherwise the sagittal line
        /// in the axial or coronal view gives the slice from its column, and the bounds mapping
        /// depends on the native orientation.
        /// </summary>
        private static void switchSagittal(ImGearMprVisualizer v)
        {
            int pageNumber = 0;
            if (v.m_collectionViewType == ImGearMprViewType.Sagittal)
            {
                v.SagittalController.SetStartEndPointsAndTrims();
                pageNumber = v.SagittalController.PageCount / 2;
            }
            else
            {
                if (v.m_viewType == ImGearMprViewType.Sagittal)
                    return;

                if (v.m_viewType == ImGearMprViewType.Axial)
                {
                    // The sagittal line drawn in the axial view. Its column, offset by the axial
                    // Left, is the page for either orientation below.
                    MimGearMprLinePair fromAxial = v.AxialController.FindLine(IGMprViewType.Sagittal);
                    if (fromAxial == null)
                        return;

                    pageNumber = v.AxialController.Left + fromAxial.StartPoint.X;

                    // For a coronal collection the sagittal columns span the axial page range, and
                    // its rows span the line's Y extent.
                    if (v.m_collectionViewType == ImGearMprViewType.Coronal)
                    {
                        v.SagittalController.Left = v.AxialController.MinimumPageNumber;
                        v.SagittalController.Right = v.AxialController.MaximumPageNumber + 1;
                        v.SagittalController.Top = v.AxialController.Top + fromAxial.StartPoint.Y;
                        v.SagittalController.Bottom = v.AxialController.Top + fromAxial.EndPoint.Y;
                        v.SagittalController.SetValue(ImGearMprCoronalController.MinimumPageNumberProperty, v.AxialController.Left);
                        v.SagittalController.SetValue(ImGearMprCoronalController.MaximumPageNumberProperty, v.AxialController.Right - 1);
                    }
                    else // Axial
                    {
                        // Reached for an axial collection. The sagittal columns span the line's Y
                        // extent, and its rows span the axial page range.
                        v.SagittalController.Left = v.AxialController.Top + fromAxial.StartPoint.Y;
                        v.SagittalController.Right = v.AxialController.Top + fromAxial.EndPoint.Y;
                        v.SagittalController.Top = v.AxialController.MinimumPageNumber;
                        v.SagittalController.Bottom = v.AxialController.MaximumPageNumber + 1;
                        // In both orientations the sagittal page range becomes the axial column
                        // range, Left through Right minus one.
                        v.SagittalController.SetValue(ImGearMprCoronalController.MinimumPageNumberProperty, v.AxialController.Left);
                        v.SagittalController.SetValue(ImGearMprCoronalController.MaximumPageNumberProperty, v.AxialController.Right - 1);
                    }
                }
                else if (v.m_viewType == ImGearMprViewType.Coronal)
                {
                    // The sagittal line drawn in the coronal view. Its column, offset by the
                    // coronal Left, is the page.
                    MimGearMprLinePair fromCoronal = v.CoronalController.FindLine(IGMprViewType.Sagittal);
                    if (fromCoronal == null)
                        return;

                    pageNumber = v.CoronalController.Left + fromCoronal.StartPoint.X;

                    // For an axial collection the sagittal columns span the coronal page range,
                    // and its rows span the line's Y extent.
                    if (v.m_collectionViewType == ImGearMprViewType.Axial)
                    {
                        v.SagittalController.Left = v.CoronalController.MinimumPageNumber;
                        v.SagittalController.Right = v.CoronalController.MaximumPageNumber + 1;
                        v.SagittalController.Top = v.CoronalController.Top + fromCoronal.StartPoint.Y;
                        v.SagittalController.Bottom = v.CoronalController.Top + fromCoronal.EndPoint.Y;
                        v.SagittalController.SetValue(ImGearMprCoronalController.MinimumPageNumberProperty, v.CoronalController.Left);
                        v.SagittalController.SetValue(ImGearMprCoronalController.MaximumPageNumberProperty, v.CoronalController.Right - 1);
                    }
                    else // Coronal
                    {
                        // For a coronal collection the axes swap: columns follow the line's Y
                        // extent, and rows follow the coronal page range.
                        v.SagittalController.Left = v.CoronalController.Top + fromCoronal.StartPoint.Y;
                        v.SagittalController.Right = v.CoronalController.Top + fromCoronal.EndPoint.Y;
                        v.SagittalController.Top = v.CoronalController.MinimumPageNumber;
                        v.SagittalController.Bottom = v.CoronalController.MaximumPageNumber + 1;
                        v.SagittalController.SetValue(ImGearMprCoronalController.MinimumPageNumberProperty, v.CoronalController.Left);
                        v.SagittalController.SetValue(ImGearMprCoronalController.MaximumPageNumberProperty, v.CoronalController.Right - 1);
                    }
                }
            }

            if (v.SagittalController != null)
            {
                // Sets the view type before SetDisplays, which makes SagittalController active.
                v.m_viewType = ImGearMprViewType.Sagittal;
                v.SetDisplays();

                if (v.ActiveController != null)
                {
                    // Same clamp as in the other switches: the page is kept inside the active
                    // controller's range.
                    int nextPageNumber = Math.Min(Math.Max(pageNumber, v.ActiveController.MinimumPageNumber),
                        v.ActiveController.MaximumPageNumber);

                    // Same refresh as in the other switches: NotifyPageChanged runs when the page
                    // does not change.
                    if (v.ActiveController.PageNumber != nextPageNumber)
                        v.ActiveController.PageNumber = nextPageNumber;
                    else
                        v.ActiveController.NotifyPageChanged(nextPageNumber);
                }
            }
        }

        #endregion

        #region PRIVATE EVENT HANDLERS

        // Update the settings when controller setting was changed.
        void AxialSettings_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Any property change copies all four brushes, not only the one that changed. The
            // visualizer's Settings therefore mirrors whichever controller's settings changed
            // last.
            Settings.AxialLineBrush = AxialController.Settings.AxialLineBrush;
            Settings.CoronalLineBrush = AxialController.Settings.CoronalLineBrush;
            Settings.SagittalLineBrush = AxialController.Settings.SagittalLineBrush;
            Settings.ObliqueLineBrush = AxialController.Settings.ObliqueLineBrush;
        }

        // Update the settings when controller setting was changed.
        void CoronalSettings_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Same copy as the axial handler, taken from the coronal controller's settings.
            Settings.AxialLineBrush = CoronalController.Settings.AxialLineBrush;
            Settings.CoronalLineBrush = CoronalController.Settings.CoronalLineBrush;
            Settings.SagittalLineBrush = CoronalController.Settings.SagittalLineBrush;
            Settings.ObliqueLineBrush = CoronalController.Settings.ObliqueLineBrush;
        }

        // Update the settings when controller setting was changed.
        void SagittalSettings_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Same copy as the axial handler, taken from the sagittal controller's settings.
            Settings.AxialLineBrush = SagittalController.Settings.AxialLineBrush;
            Settings.CoronalLineBrush = SagittalController.Settings.CoronalLineBrush;
            Settings.SagittalLineBrush = SagittalController.Settings.SagittalLineBrush;
            Settings.ObliqueLineBrush = SagittalController.Settings.ObliqueLineBrush;
        }

        // Event handler to set the visualizer position controls properly.
        void SagittalController_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // A click arriving within 300 ms of the previous click on any controller is dropped,
            // so a double click starts at most one switch.
            if (isFirstClick())
            {
                switchSagittal(this);
            }
        }

        // Event handler to set the visualizer position controls properly.
        void CoronalController_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Same timing check as the sagittal handler, then the switch to coronal.
            if (isFirstClick())
            {
                switchCoronal(this);
            }
        }

        // Event handler to set the visualizer position controls properly.
        void AxialController_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Same timing check as the sagittal handler, then the switch to axial.
            if (isFirstClick())
            {
                switchAxial(this);
            }
        }

        #endregion

        /// <summary>
        /// The stored time is updated on every call, rejected or not. Clicks at 1000, 1250 and 1500
        /// ms after construction therefore pass, fail, then fail again, since each gap to the
        /// previous click is 250 ms.
        /// </summary>
        private bool isFirstClick()
        {
            /* VISUALIZER
             * this is a weird hack to prevent 47994 - commonly occurring crash 
             * that happens when you double click the view to zoom or rotate
             */
            DateTime tempLastTime = m_lastTime;
            // Saves the new time before the test, so the next call measures its gap from this
            // click even when this one is rejected.
            m_lastTime = DateTime.UtcNow;
            // Returns true only when more than 300 ms have passed since the previous click.
            // With the constructor's timestamp, a click within 300 ms of construction does not count.
            if ((m_lastTime - tempLastTime).TotalMilliseconds <= 300)
                return false;

            return true;
        }

        /// <summary>
        /// Sets the displays and position controls for current view, based on the current view type.
        /// </summary>
        private void SetDisplays()
        {
            // Cleared first so the ActiveController assignments below do not trigger switches. If
            // the design-mode check returns, it stays false, which keeps OnActiveControllerChanged
            // inactive in the designer.
            m_fullyLoaded = false;

            // Design mode returns before any displays are created or linked.
            if (DesignerProperties.GetIsInDesignMode(this))
                return;

            ImGearPresentationPageDisplay display;
            // A display is created only where one is missing, so displays survive repeated calls
            // and keep the pages SetPages gave them. New displays get a solid black background.
            if (AxialController != null)
            {
                if (AxialController.PageDisplay == null)
                {
                    display = new ImGearPresentationPageDisplay();
                    display.Background.Mode = ImGearBackgroundModes.Solid;
                    display.Background.Color = new ImGearRGBQuad(0, 0, 0);

                    AxialController.SetValue(ImGearMprAxialController.PageDisplayProperty, display);
                }
            }

            if (CoronalController != null)
            {
                // Same lazy creation for the coronal display.
                if (CoronalController.PageDisplay == null)
                {
                    display = new ImGearPresentationPageDisplay();
                    display.Background.Mode = ImGearBackgroundModes.Solid;
                    display.Background.Color = new ImGearRGBQuad(0, 0, 0);

                    CoronalController.SetValue(ImGearMprAxialController.PageDisplayProperty, display);
                }
            }

            if (SagittalController != null)
            {
                // Same lazy creation for the sagittal display.
                if (SagittalController.PageDisplay == null)
                {
                    display = new ImGearPresentationPageDisplay();
                    display.Background.Mode = ImGearBackgroundModes.Solid;
                    display.Background.Color = new ImGearRGBQuad(0, 0, 0);

                    SagittalController.SetValue(ImGearMprAxialController.PageDisplayProperty, display);
                }
            }

            // The visualizer owns the oblique display. It is created once and then handed to
            // whichever controller is current.
            if (ObliqueDisplay == null)
            {
                display = new ImGearPresentationPageDisplay();
                display.Background.Mode = ImGearBackgroundModes.Solid;
                display.Background.Color = new ImGearRGBQuad(0, 0, 0);

                this.SetValue(ObliqueDisplayProperty, display);
            }

            // Reset displays and lines
            if (AxialController != null)
            {
                // Every cross-link on every controller is cleared and every line reset before the
                // current one is linked. This ensures that controllers which are not current hold
                // no references to the other views' displays.
                AxialController.SetValue(ImGearMprAxialController.CoronalDisplayProperty, null);
                AxialController.SetValue(ImGearMprAxialController.SagittalDisplayProperty, null);
                AxialController.SetValue(ImGearMprAxialController.ObliqueDisplayProperty, null);

                AxialController.ResetCoronalLine();
                AxialController.ResetSagittalLine();
                AxialController.ResetObliqueLine();
            }

            if (CoronalController != null)
            {
                // Same unlinking and line reset for the coronal controller.
                CoronalController.SetValue(ImGearMprCoronalController.AxialDisplayProperty, null);
                CoronalController.SetValue(ImGearMprCoronalController.SagittalDisplayProperty, null);
                CoronalController.SetValue(ImGearMprCoronalController.ObliqueDisplayProperty, null);

                CoronalController.ResetAxialLine();
                CoronalController.ResetSagittalLine();
                CoronalController.ResetObliqueLine();
            }

            if (SagittalController != null)
            {
                // Same unlinking and line reset for the sagittal controller.
                SagittalController.SetValue(ImGearMprSagittalController.AxialDisplayProperty, null);
                SagittalController.SetValue(ImGearMprSagittalController.CoronalDisplayProperty, null);
                SagittalController.SetValue(ImGearMprSagittalController.ObliqueDisplayProperty, null);

                SagittalController.ResetAxialLine();
                SagittalController.ResetCoronalLine();
                SagittalController.ResetObliqueLine();
            }

            // Only the current view's controller receives the other views' displays and the
            // oblique display. Its lines are initialized after the displays are set, and
            // PrepareViews runs last.
            switch(m_viewType)
            {
                case ImGearMprViewType.Axial:
                    if (CoronalController != null)
                    {
                        // A missing coronal part leaves its display link null.
                        AxialController.SetValue(ImGearMprAxialController.CoronalDisplayProperty, CoronalController.PageDisplay);
                    }
                    if (SagittalController != null)
                    {
                        AxialController.SetValue(ImGearMprAxialController.SagittalDisplayProperty, SagittalController.PageDisplay);
                    }
                    AxialController.SetValue(ImGearMprAxialController.ObliqueDisplayProperty, ObliqueDisplay);

                    // Line initialization follows the display links above, since each line stands
                    // for one linked view.
                    AxialController.InitCoronalLine();
                    AxialController.InitSagittalLine();
                    AxialController.InitObliqueLine();
                    AxialController.PrepareViews();

                    // Runs OnActiveControllerChanged, which returns at once because m_fullyLoaded
                    // is still false.
                    ActiveController = AxialController;

                    break;
                
                case ImGearMprViewType.Coronal:
                    if (AxialController != null)
                    {
                        // A missing axial part leaves its display link null.
                        CoronalController.SetValue(ImGearMprCoronalController.AxialDisplayProperty, AxialController.PageDisplay);
                    }
                    if (SagittalController != null)
                    {
                        CoronalController.SetValue(ImGearMprCoronalController.SagittalDisplayProperty, SagittalController.PageDisplay);
                    }
                    CoronalController.SetValue(ImGearMprCoronalController.ObliqueDisplayProperty, ObliqueDisplay);

                    // Initializes the coronal view's lines after its display links are set.
                    CoronalController.InitAxialLine();
                    CoronalController.InitSagittalLine();
                    CoronalController.InitObliqueLine();
                    CoronalController.PrepareViews();

                    // As in the axial case, the property callback returns early at this point.
                    ActiveController = CoronalController;

                    break;

                case ImGearMprViewType.Sagittal:
                    if (AxialController != null)
                    {
                        // Mirrors the other cases for the sagittal view.
                        SagittalController.SetValue(ImGearMprSagittalController.AxialDisplayProperty, AxialController.PageDisplay);
                    }
                    if (CoronalController != null)
                    {
                        SagittalController.SetValue(ImGearMprSagittalController.CoronalDisplayProperty, CoronalController.PageDisplay);
                    }
                    SagittalController.SetValue(ImGearMprSagittalController.ObliqueDisplayProperty, ObliqueDisplay);

                    // Initializes the sagittal view's lines after its display links are set.
                    SagittalController.InitAxialLine();
                    SagittalController.InitCoronalLine();
                    SagittalController.InitObliqueLine();
                    SagittalController.PrepareViews();

                    // As in the other cases, the property callback returns early at this point.
                    ActiveController = SagittalController;

                    break;
                default:
                    // Any other view type leaves no active controller, so no cursors are set
                    // below.
                    ActiveController = null;
                    break;
            }

            // Set only after linking finishes. From here on, outside assignments to
            // ActiveController start switches.
            m_fullyLoaded = true;

            // Cursors are set only for a current view.
            if (ActiveController != null)
                SetCursors(ActiveController);
        }

        // Sets the cursors of all line indicators of the given controller.
        private void SetCursors(ImGearMprController controller)
        {
            // Looks up the line for each of the four view types on the given controller and passes
            // each one to SetLineCursor with true.
            MimGearMprLinePair line = controller.FindLine(IGMprViewType.Axial);
            controller.SetLineCursor(line, true);
            line = controller.FindLine(IGMprViewType.Coronal);
            controller.SetLineCursor(line, true);
            line = controller.FindLine(IGMprViewType.Sagittal);
            controller.SetLineCursor(line, true);
            line = controller.FindLine(IGMprViewType.Oblique);
            controller.SetLineCursor(line, true);
        }
        
        #endregion
    }
}
