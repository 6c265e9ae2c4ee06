using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ImageGear.ART;
using ImageGear.Display;

namespace ImageGear.Windows.Controls
{
    /// <summary>
    /// The part of PageView that its other partial files use under their short names: the
    /// fields behind the commands, the property notifiers, the annotation helpers and the
    /// state flags, and the small helpers they call. Where PageView.cs holds the same value under
    /// its long name, the short name reads and writes that field.
    /// </summary>
    public partial class PageView
    {
        #region Template part names

        private const String B = ElementHorizontalScrollBarName;
        private const String C = ElementVerticalScrollBarName;

        #endregion

        #region State kept under PageView.cs's names

        private PageView S { get { return pageViewMagnifier; } set { pageViewMagnifier = value; } }
        private ContextMenu T { get { return contextMenu; } set { contextMenu = value; } }
        // Mouse press point and whether a rectangle zoom is being drawn.
        private Point Q { get { return startUpMousePoint; } set { startUpMousePoint = value; } }
        private Boolean P { get { return clicking; } set { clicking = value; } }
        // Hand pan: whether it runs, the scroll position and the point it started from.
        private Boolean BE { get { return scrollHandPan; } set { scrollHandPan = value; } }
        private ImGearScrollInfo CE { get { return scrollInfo; } set { scrollInfo = value; } }
        private Point DE { get { return scrollMousePoint; } set { scrollMousePoint = value; } }
        private ImGearUpdateMode FE { get { return updateMode; } set { updateMode = value; } }
        private ScrollBarIncrement VD { get { return horizontalSmallChange; } set { horizontalSmallChange = value; } }
        private ScrollBarIncrement WD { get { return horizontalLargeChange; } set { horizontalLargeChange = value; } }
        private ScrollBarIncrement XD { get { return verticalSmallChange; } set { verticalSmallChange = value; } }
        private ScrollBarIncrement YD { get { return verticalLargeChange; } set { verticalLargeChange = value; } }

        #endregion

        #region Event handlers kept under PageView.cs's names

        private EventHandler KD { get { return UpdatedEvent; } set { UpdatedEvent = value; } }
        private EventHandler MD { get { return PageScrolledEvent; } set { PageScrolledEvent = value; } }
        private ImGearScrollChangedEventHandler ND { get { return ScrollChangedEvent; } set { ScrollChangedEvent = value; } }
        private ImGearARTMarkEventHandler OD { get { return MarkCreatedEvent; } set { MarkCreatedEvent = value; } }
        private ImGearARTMarkEventHandler PD;
        private ImGearARTMarkEventHandler QD { get { return MarkRemovedEvent; } set { MarkRemovedEvent = value; } }
        private ImGearARTMarkEventHandler RD { get { return MarkSelectedEvent; } set { MarkSelectedEvent = value; } }
        private ImGearARTMarkEventHandler SD { get { return MarkUpdatedEvent; } set { MarkUpdatedEvent = value; } }
        private EventHandler TD;
        private ImGearMarkCreatingEventHandler UD { get { return MarkCreatingEvent; } set { MarkCreatingEvent = value; } }
        private EventHandler<FileOpeningEventArgs> ZD { get { return FileOpeningEvent; } set { FileOpeningEvent = value; } }
        private EventHandler<FileOpenedEventArgs> AE { get { return FileOpenedEvent; } set { FileOpenedEvent = value; } }

        #endregion

        #region Flags

        // The current mouse point (its X and Y are set one by one, so it is a field).
        private Point R = new Point();
        // Whether the display may enable the horizontal and vertical scroll bar.
        private Boolean F = true;
        private Boolean G = true;
        // A redraw of the page, a redraw of the annotations is queued; the in-progress mark is
        // redrawn as layout only.
        private Boolean H = false;
        private Boolean I = false;
        private Boolean K = false;
        // Whether annotations are available, and whether that has been worked out.
        private Boolean N = false;
        private Boolean O = false;
        // The context menu commands have been updated.
        private Boolean V = false;

        #endregion

        #region Annotation helpers

        // The view's face to the annotation helpers, the mark controller, the menu handler of
        // the mark under the context menu, and the display that draws the mark in progress.
        private global::A.VDF L = null;
        private global::A.KEF M = null;
        private global::A.MarkMenuHandler U = null;
        private ImGearPresentationPageDisplay J = null;

        #endregion

        #region Commands

        private ImGearDelegateCommand W = null;
        private ImGearDelegateCommand X = null;
        private ImGearDelegateCommand Y = null;
        private ImGearDelegateCommand Z = null;
        private ImGearDelegateCommand AB = null;
        private ImGearDelegateCommand BB = null;
        private ImGearDelegateCommand CB = null;
        private ImGearDelegateCommand DB = null;
        private ImGearDelegateCommand EB = null;
        private ImGearDelegateCommand FB = null;
        private ImGearDelegateCommand GB = null;
        private ImGearDelegateCommand HB = null;
        private ImGearDelegateCommand IB = null;
        private ImGearDelegateCommand JB = null;
        private ImGearDelegateCommand KB = null;
        private ImGearDelegateCommand LB = null;
        private ImGearDelegateCommand MB = null;
        private ImGearDelegateCommand NB = null;
        private ImGearDelegateCommand OB = null;
        private ImGearDelegateCommand PB = null;
        private ImGearDelegateCommand QB = null;
        private ImGearDelegateCommand RB = null;
        private ImGearDelegateCommand SB = null;
        private ImGearDelegateCommand TB = null;
        private ImGearDelegateCommand UB = null;

        #endregion

        #region Property notifiers

        private PropChangeNotifier m_ARTPageBoundsBinding = null;
        private PropChangeNotifier m_ARTPageBoundsBottomBinding = null;
        private PropChangeNotifier m_ARTPageBoundsLeftBinding = null;
        private PropChangeNotifier m_ARTPageBoundsPropNotifier = null;
        private PropChangeNotifier m_ARTPageBoundsRightBinding = null;
        private PropChangeNotifier m_ARTPageBoundsTopBinding = null;
        private PropChangeNotifier m_ARTPageInfoChangedNotifier = null;
        private PropChangeNotifier m_ARTPageOrientationBinding = null;
        private PropChangeNotifier m_ARTPageOrientationValueBinding = null;
        private PropChangeNotifier m_ARTPageStartIndexBinding = null;
        private PropChangeNotifier m_AntiAliasingMethodPropNotifier = null;
        private PropChangeNotifier m_AntiAliasingThresholdPropNotifier = null;
        private PropChangeNotifier m_BackgroundChangedNotifier = null;
        private PropChangeNotifier m_BackgroundPropNotifier = null;
        private PropChangeNotifier m_ColorAntiAliasingMethodPropNotifier = null;
        private PropChangeNotifier m_DICOMDisplaySummaryLUTPropNotifier = null;
        private PropChangeNotifier m_DICOMPropNotifier = null;
        private PropChangeNotifier m_DashPropNotifier = null;
        private PropChangeNotifier m_DisplayPropNotifier = null;
        private PropChangeNotifier m_InputBindingPropNotifier = null;
        private PropChangeNotifier m_LayoutAlignmentHorizontalPropNotifier = null;
        private PropChangeNotifier m_LayoutAlignmentVerticalPropNotifier = null;
        private PropChangeNotifier m_LayoutAspectRatioFixedPropNotifier = null;
        private PropChangeNotifier m_LayoutAspectRatioValuePropNotifier = null;
        private PropChangeNotifier m_LayoutClipRectangleBottomPropNotifier = null;
        private PropChangeNotifier m_LayoutClipRectangleLeftPropNotifier = null;
        private PropChangeNotifier m_LayoutClipRectangleRightPropNotifier = null;
        private PropChangeNotifier m_LayoutClipRectangleTopPropNotifier = null;
        private PropChangeNotifier m_LayoutDeviceRectangleBottomNotifier = null;
        private PropChangeNotifier m_LayoutDeviceRectangleLeftPropNotifier = null;
        private PropChangeNotifier m_LayoutDeviceRectangleRightPropNotifier = null;
        private PropChangeNotifier m_LayoutDeviceRectangleTopPropNotifier = null;
        private PropChangeNotifier m_LayoutFitModePropNotifier = null;
        private PropChangeNotifier m_LayoutImageRectangleBottomPropNotifier = null;
        private PropChangeNotifier m_LayoutImageRectangleLeftPropNotifier = null;
        private PropChangeNotifier m_LayoutImageRectangleRightPropNotifier = null;
        private PropChangeNotifier m_LayoutImageRectangleTopPropNotifier = null;
        private PropChangeNotifier m_LayoutUseImageResolutionPropNotifier = null;
        private PropChangeNotifier m_OrientationPropNotifier = null;

        #endregion

        #region Helpers

        /// <summary>
        /// After a zoom the scroll extents change: both scroll bars take the display's new
        /// scroll information.
        /// </summary>
        private void OnScrollChanged()
        {
            if (Display == null)
                return;
            ImGearScrollInfo info = Display.GetScrollInfo(this);
            OnScrollChanged(new ImGearScrollChangedEventArgs(ImGearScrollChangeType.SetScrollInfo, ImGearScrollBarType.Horizontal, info, true, true));
            OnScrollChanged(new ImGearScrollChangedEventArgs(ImGearScrollChangeType.SetScrollInfo, ImGearScrollBarType.Vertical, info, true, true));
        }

        /// <summary>
        /// The layout's and the input bindings' changes are followed by their property notifiers,
        /// which OnDisplayChanged creates; the display has no other layout or input events.
        /// </summary>
        private void BindLayoutEvents()
        {
        }

        private void BindInputEvents()
        {
        }

        /// <summary>
        /// Turns a command parameter into a non-negative number, -1 when it is none.
        /// </summary>
        internal int SF(object parameter)
        {
            return ConvertAndValidateZoomPercent(parameter);
        }

        /// <summary>
        /// Clears a menu item's check before its state is worked out.
        /// </summary>
        internal void PF(ref MenuItem item)
        {
            item.IsChecked = false;
        }

        /// <summary>
        /// Sets a copied context menu item's check from the display state.
        /// </summary>
        internal void RF(ref MenuItem item)
        {
            SetMenuItemState(ref item);
        }

        #endregion
    }
}
