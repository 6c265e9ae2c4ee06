using System;
using System.Windows.Controls;
using System.Windows.Automation.Peers;
using System.Windows;
using System.Windows.Input;
using System.ComponentModel;
using ImageGear.Core;
using ImageGear.Display;
#pragma warning disable 0114

namespace ImageGear.Windows.Controls
{
    /// <summary>
    /// Represents a Windows Presentation Foundation (WPF) page view control that is an alternative to the standard PageElement object.
    /// <para>Applications use the <see cref="PageView" /> class as the sole view for a page object (<see cref="ImGearPage" /> or <see cref="ImGearPresentationPage" />).  <see cref="PageView" /> displays vector images and vector annotations at a given display resolution.</para>
    /// </summary>
    public partial class PageView : Control, ImageGear.Display.IImGearScrollableView, IImGearCommandManager
    {
        #region Events

        private void DICOMDisplaySettings_PropertyChanged()
        {
            if (Display.DICOMDisplaySettings == null)
                return;

            // Removing before adding keeps exactly one subscription, however many times this runs.
            // Without the removal, each call would add another handler and one LUT update would
            // trigger several redraws. Removal with a delegate that was never added does nothing,
            // so the first call is also fine.
            Display.DICOMDisplaySettings.DisplaySummaryLUTUpdated -= new EventHandler(DICOMDisplaySettings_DisplaySummaryLUTUpdated);
            Display.DICOMDisplaySettings.DisplaySummaryLUTUpdated += new EventHandler(DICOMDisplaySettings_DisplaySummaryLUTUpdated);

            // The summary LUT object can differ from the one seen last time the settings changed,
            // so its PropertyChanged subscription is refreshed on every settings change as well.
            DisplaySummaryLUTObject_PropertyChanged();
        }

        private void DisplaySummaryLUTObject_PropertyChanged()
        {
            // This is reached only when DICOMDisplaySettings is non-null. Both callers return
            // early on a null settings object, so only the LUT itself needs checking here.
            if (Display.DICOMDisplaySettings.DisplaySummaryLUT == null)
                return;

            // The same remove-then-add pattern as above keeps at most one handler on the current
            // LUT object, even when this runs after every DICOM or LUT value change.
            Display.DICOMDisplaySettings.DisplaySummaryLUT.PropertyChanged -= new PropertyChangedEventHandler(DisplaySummaryLUT_PropertyChanged);
            Display.DICOMDisplaySettings.DisplaySummaryLUT.PropertyChanged += new PropertyChangedEventHandler(DisplaySummaryLUT_PropertyChanged);
        }

        void DisplaySummaryLUT_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            TI();
        }

        private void Channels_PropertyChanged()
        {
            if (Display.Channels == null)
                return;

            // The remove-then-add pattern keeps a single collection-level handler when the page or
            // channel set is reattached more than once.
            Display.Channels.PropertyChanged -= new PropertyChangedEventHandler(Channels_PropertyChanged);
            Display.Channels.PropertyChanged += new PropertyChangedEventHandler(Channels_PropertyChanged);

            // Each channel in the current collection also gets a handler. Without this, a change
            // to a single channel would not trigger a redraw.
            Channel_PropertyChanged();
        }

        private void Channel_PropertyChanged()
        {
            if (Display.Channels == null)
                return;

            // Every channel is handled on each pass, because the collection may have gained
            // members since the last pass. Remove-then-add gives existing channels one handler
            // each and gives new ones their first.
            for (int i = 0; i < Display.Channels.Count; i++)
            {
                Display.Channels[i].PropertyChanged -= new PropertyChangedEventHandler(Channel_PropertyChanged);
                Display.Channels[i].PropertyChanged += new PropertyChangedEventHandler(Channel_PropertyChanged);
            }
        }

        private void Channel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            TI();
        }

        private void Channels_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A collection change can add channels. Channel handlers are reattached before the
            // redraw so that later per-channel changes also trigger a redraw.
            Channel_PropertyChanged();
            TI();
        }

        void PageView_MarkSelectionChanged(object sender, ART.ImGearARTMarkEventArgs e)
        {
            OnMarkSelectionChanged(e);
        }

        void PageView_MarkZOrderChanged(object sender, ART.ImGearARTMarkEventArgs e)
        {
            OnMarkZOrderChanged(e);
        }

        void PageView_MarkRemoved(object sender, ART.ImGearARTMarkEventArgs e)
        {
            // Adding or removing a mark changes what the mark commands can do. For example,
            // reordering needs more than one mark. Requerying first lets bound controls update
            // their enabled state before listeners of the mark event run.
            OnRequerySuggested(EventArgs.Empty);
            OnMarkRemoved(e);
        }

        void PageView_MarkChanged(object sender, ART.ImGearARTMarkEventArgs e)
        {
            OnMarkChanged(e);
        }

        void PageView_MarkAdded(object sender, ART.ImGearARTMarkEventArgs e)
        {
            OnRequerySuggested(EventArgs.Empty);
            OnMarkAdded(e);
        }

        void Display_PageZoomed(object sender, EventArgs e)
        {
            OnPageZoomed(e);
        }

        void Display_PageScrolled(object sender, EventArgs e)
        {
            OnPageScrolled(e);
        }

        void Display_LUTUpdated(object sender, EventArgs e)
        {
            TI();
        }

        void DICOMDisplaySettings_DisplaySummaryLUTUpdated(object sender, EventArgs e)
        {
            TI();
        }

        void notifier_ValueChanged(object sender, EventArgs e)
        {
            TI();
        }

        void notifier_ARTPageValueChanged(object sender, EventArgs e)
        {
            // A new annotation page changes whether the mark commands can execute, so their
            // CanExecute is requeried. After that the annotation state is refreshed and the view
            // redrawn.
            OnRequerySuggested(EventArgs.Empty);
            BindDisplayEvents();
            TI();
        }

        void notifier_PageValueChanged(object sender, EventArgs e)
        {
            // Mark editors are registered only when annotations are available for the new page.
            // Otherwise no editor registration is attempted.
            if (this.AnnotationsAreAvailable())
                RegisterMarkEditors();

            // Only an ImGearPageDisplay carries its own Channels. For any other display type there
            // is nothing to copy or subscribe to, and no redraw happens here.
            ImGearPageDisplay pageDisplay = this.Display.InternalUseOnly() as ImGearPageDisplay;
            if (pageDisplay == null)
                return;

            // Channels are copied onto the display through the ChannelsProperty dependency
            // property, so bindings on that property see the new channel set. The channel handlers
            // are then reattached to that set.
            if (pageDisplay.Channels != null)
                ((DependencyObject)this.Display).SetValue(ImGearPresentationPageDisplay.ChannelsProperty, pageDisplay.Channels);

            Channels_PropertyChanged();
            TI();
        }

        void notifier_DicomValueChanged(object sender, EventArgs e)
        {
            DICOMDisplaySettings_PropertyChanged();
            TI();
        }

        void notifier_DisplaySummaryLUTValueChanged(object sender, EventArgs e)
        {
            // With no DICOM settings there is no summary LUT to watch, and this path does not
            // redraw.
            if (Display.DICOMDisplaySettings == null)
                return;

            DisplaySummaryLUTObject_PropertyChanged();
            TI();
        }

        private void RegisterMarkEditors()
        {
            M.H();
        }

        private void UnregisterMarkEditors()
        {
            M.I();
        }
        #endregion Events

        #region ImGearScrollableView Member

        /// <summary>
        /// Gets the client rectangle, which is the area available for drawing not including the scroll bar area.
        /// </summary>
        public ImGearRectangle ClientRectangle
        {
            get
            {
                ImGearRectangle rect = new ImGearRectangle();
                rect.Top = 0;
                rect.Left = 0;
                // Edges are inclusive pixel indices, so the right edge is width minus one. For
                // example, a 400-wide control with a visible 17-wide vertical bar gives Right =
                // 399 - 17 = 382.
                rect.Right = (int)this.ActualWidth - 1;
                if (this.ElementVerticalScrollBar != null)
                {
                    if (this.ElementVerticalScrollBar.Visibility == Visibility.Visible)
                        rect.Right = rect.Right - (int)this.ElementVerticalScrollBar.Width;
                }
                // Bottom is computed the same way: height minus one, minus the horizontal bar
                // height when that bar is visible. A collapsed or hidden bar does not reduce the
                // area.
                rect.Bottom = (int)this.ActualHeight - 1;
                if (this.ElementHorizontalScrollBar != null)
                {
                    if (this.ElementHorizontalScrollBar.Visibility == Visibility.Visible)
                        rect.Bottom = rect.Bottom - (int)this.ElementHorizontalScrollBar.Height;
                }
                // The result is clamped at zero, so a control smaller than its scroll bars, or not
                // yet measured, never yields a negative edge.
                if (rect.Right < 0)
                    rect.Right = 0;
                if (rect.Bottom < 0)
                    rect.Bottom = 0;
                return rect;
            }
        }

        /// <summary>
        /// Sets the state of the specified scroll bar to show or hide it.
        /// </summary>
        /// <param name="scrollBarType">The scroll bar type that will be shown or hidden.</param>
        /// <param name="state">The state, which, if equal to true, then the scroll bar is shown; otherwise, if set to false, then the scroll bar is hidden.</param>
        public void EnableScrollBar(ImGearScrollBarType scrollBarType, bool state)
        {
            switch (scrollBarType)
            {
                case ImGearScrollBarType.ImGearScrollBarHorizontal:
                    if (this.ElementHorizontalScrollBar == null)
                        return;

                    // The flag is recorded before the bar is touched, because IsScrollBarEnabled
                    // combines it with the bar's own IsEnabled. Disabling sets IsEnabled to false
                    // directly. Enabling does not set IsEnabled here; it triggers Update instead.
                    F = state;
                    if (!state)
                        this.ElementHorizontalScrollBar.IsEnabled = state;
                    else
                        this.Update();
                    break;

                case ImGearScrollBarType.ImGearScrollBarVertical:
                    if (this.ElementVerticalScrollBar == null)
                        return;

                    G = state;
                    if (!state)
                        this.ElementVerticalScrollBar.IsEnabled = state;
                    else
                        this.Update();
                    break;

            }
        }

        /// <summary>
        /// Gets the dimensions of a specified scroll bar.
        /// </summary>
        /// <param name="scrollBarType">The scroll bar type to get its size.</param>
        /// <returns>An <see cref="ImGearSize" /> instance that represents this scroll bar's width and height.</returns>
        /// <remarks>This method enables you to determine the size of a scroll bar.</remarks>
        public ImGearSize GetScrollBarDimensions(ImGearScrollBarType scrollBarType)
        {
            ImGearSize size = new ImGearSize();
            switch (scrollBarType)
            {
                case ImGearScrollBarType.ImGearScrollBarHorizontal:
                    if (this.ElementHorizontalScrollBar != null)
                    {
                        size.cX = (int)this.ElementHorizontalScrollBar.Width;
                        size.cY = (int)this.ElementHorizontalScrollBar.Height;
                    }
                    break;

                case ImGearScrollBarType.ImGearScrollBarVertical:
                    if (this.ElementVerticalScrollBar != null)
                    {
                        size.cX = (int)this.ElementVerticalScrollBar.Width;
                        size.cY = (int)this.ElementVerticalScrollBar.Height;
                    }
                    break;
            }
            return size;
        }

        /// <summary>
        /// Gets the scroll parameters for the specified scroll bar.
        /// </summary>
        /// <param name="scrollBarType">The scroll bar type.  Note that only horizontal and vertical scroll bars are allowed.</param>
        /// <param name="scrollInfo">Return scroll bar values for the scroll bar.</param>
        /// <remarks>This method gets the scroll parameters for the specified scroll bar.  It can be used in conjunction with the SetParams method to control how ImGearPageView.ScrollCommand scrolls the associated displayed image when the user moves the scroll bar.</remarks>
        public void GetScrollParams(ImGearScrollBarType scrollBarType, ref ImGearScrollInfo scrollInfo)
        {
            switch (scrollBarType)
            {
                case ImGearScrollBarType.ImGearScrollBarHorizontal:
                    if (this.ElementHorizontalScrollBar == null)
                        return;

                    // A WPF ScrollBar's Maximum excludes the viewport, while this scroll model
                    // counts Max as the last scrollable unit. For example, Maximum 900 with
                    // ViewportSize 100 is reported as Max 999 and Page 100. This is the inverse of
                    // the mapping in SetScrollParams.
                    scrollInfo.Horizontal.Max = (int)(this.ElementHorizontalScrollBar.Maximum + this.ElementHorizontalScrollBar.ViewportSize - 1);
                    scrollInfo.Horizontal.Min = (int)this.ElementHorizontalScrollBar.Minimum;
                    scrollInfo.Horizontal.Pos = (int)this.ElementHorizontalScrollBar.Value;
                    scrollInfo.Horizontal.Page = (int)this.ElementHorizontalScrollBar.ViewportSize;
                    break;

                case ImGearScrollBarType.ImGearScrollBarVertical:
                    if (this.ElementVerticalScrollBar == null)
                        return;

                    scrollInfo.Vertical.Max = (int)(this.ElementVerticalScrollBar.Maximum + this.ElementVerticalScrollBar.ViewportSize - 1);
                    scrollInfo.Vertical.Min = (int)this.ElementVerticalScrollBar.Minimum;
                    scrollInfo.Vertical.Pos = (int)this.ElementVerticalScrollBar.Value;
                    scrollInfo.Vertical.Page = (int)this.ElementVerticalScrollBar.ViewportSize;
                    break;
            }
        }

        /// <summary>
        /// Gets whether a specified scroll bar is visible.
        /// </summary>
        /// <param name="scrollBarType">The scroll bar type to check.</param>
        /// <returns>A Boolean value that indicates whether the specified scroll bar is visible.  If a value of true is returned, the scroll bar is visible and in play.  If a value of false is returned, the scroll bar is hidden.</returns>
        public bool IsScrollBarVisible(ImGearScrollBarType scrollBarType)
        {
            // Any scroll bar type other than horizontal or vertical falls through and is reported
            // as not visible.
            bool state = false;
            switch (scrollBarType)
            {
                case ImGearScrollBarType.ImGearScrollBarHorizontal:
                    if (this.ElementHorizontalScrollBar == null)
                        return false;

                    state = (this.ElementHorizontalScrollBar.Visibility == System.Windows.Visibility.Visible);
                    break;

                case ImGearScrollBarType.ImGearScrollBarVertical:
                    if (this.ElementVerticalScrollBar == null)
                        return false;

                    state = (this.ElementVerticalScrollBar.Visibility == System.Windows.Visibility.Visible);
                    break;
            }
            return state;
        }

        /// <summary>
        /// Gets whether the specified scroll bar is enabled.  A value of true is returned when the specified scroll bar is in play and operational.
        /// </summary>
        /// <param name="scrollBarType">The scroll bar type.</param>
        /// <returns>A Boolean value that indicates whether the specified scroll bar is enabled.  A value of true is returned when the specified scroll bar is enabled; otherwise, a value of false is returned.</returns>
        public bool IsScrollBarEnabled(ImGearScrollBarType scrollBarType)
        {
            // A bar counts as enabled only when the control itself is enabled and EnableScrollBar
            // last set it on. Any other bar type returns false.
            bool state = false;
            switch (scrollBarType)
            {
                case ImGearScrollBarType.ImGearScrollBarHorizontal:
                    if (this.ElementHorizontalScrollBar == null)
                        return false;

                    state = (this.ElementHorizontalScrollBar.IsEnabled && F);
                    break;

                case ImGearScrollBarType.ImGearScrollBarVertical:
                    if (this.ElementVerticalScrollBar == null)
                        return false;

                    state = (this.ElementVerticalScrollBar.IsEnabled && G);
                    break;
            }
            return state;
        }

        /// <summary>
        /// Sets the scroll parameters for a specified scroll bar.
        /// </summary>
        /// <param name="scrollBarType">The scroll bar type.  Note that only horizontal and vertical scroll bars are allowed.</param>
        /// <param name="scrollInfo">The values to set as the scroll bar.</param>
        /// <param name="redraw">The redraw setting, which, if equal to true, then the image is redrawn; otherwise, if set to false, then the image is not redrawn.</param>
        public void SetScrollParams(ImGearScrollBarType scrollBarType, ImGearScrollInfo scrollInfo, bool redraw)
        {
            switch (scrollBarType)
            {
                case ImGearScrollBarType.ImGearScrollBarHorizontal:
                    if (this.ElementHorizontalScrollBar == null)
                        return;

                    // Value is assigned before Maximum and Minimum. WPF RangeBase coerces Value
                    // into the range that is current at that moment, so a position beyond the old
                    // range can be clamped before the new range is applied.
                    this.ElementHorizontalScrollBar.Value = scrollInfo.Horizontal.Pos;
                    // The inverse of GetScrollParams: Max 999 with Page 100 becomes Maximum 900,
                    // so the thumb's far edge reaches the last unit.
                    this.ElementHorizontalScrollBar.Maximum = scrollInfo.Horizontal.Max - scrollInfo.Horizontal.Page + 1;
                    this.ElementHorizontalScrollBar.Minimum = scrollInfo.Horizontal.Min;
                    this.ElementHorizontalScrollBar.SmallChange = VD.C(scrollInfo.Horizontal.Page);
                    this.ElementHorizontalScrollBar.LargeChange = WD.C(scrollInfo.Horizontal.Page);
                    this.ElementHorizontalScrollBar.ViewportSize = scrollInfo.Horizontal.Page;
                    break;

                case ImGearScrollBarType.ImGearScrollBarVertical:
                    if (this.ElementVerticalScrollBar == null)
                        return;

                    this.ElementVerticalScrollBar.Value = scrollInfo.Vertical.Pos;
                    this.ElementVerticalScrollBar.Maximum = scrollInfo.Vertical.Max - scrollInfo.Vertical.Page + 1;
                    this.ElementVerticalScrollBar.Minimum = scrollInfo.Vertical.Min;
                    this.ElementVerticalScrollBar.SmallChange = XD.C(scrollInfo.Vertical.Page);
                    this.ElementVerticalScrollBar.LargeChange = YD.C(scrollInfo.Vertical.Page);
                    this.ElementVerticalScrollBar.ViewportSize = scrollInfo.Vertical.Page;
                    break;
            }
            // The bar's values change either way. The page is redrawn only when redraw is true.
            if (redraw)
                this.Update(true);
        }

        /// <summary>
        /// Sets the state of the specified scroll bar to show it or hide it as needed.
        /// </summary>
        /// <param name="scrollBarType">The scroll bar type that will be shown or hidden.</param>
        /// <param name="state">The state, which, if equal to true, then the scroll bar is shown; otherwise, if set to false, then the scroll bar is hidden.</param>      
        [Obsolete("Use the ShowScrollBar(ImGearScrollBarType scrollBarType, ImGearScrollBarModes scrollMode) overload instead.")]
        public void ShowScrollBar(ImGearScrollBarType scrollBarType, bool state)
        {
            ImGearScrollInfo scrollInfo;

            switch (scrollBarType)
            {
                case ImGearScrollBarType.ImGearScrollBarHorizontal:
                    // A NaN height means the bar has no explicit size. The margin offsets below
                    // need a real number, so in that case nothing changes at all.
                    if (this.ElementHorizontalScrollBar == null || Double.IsNaN(this.ElementHorizontalScrollBar.Height))
                        return;

                    if (state)
                    {
                        this.ElementHorizontalScrollBar.Visibility = Visibility.Visible;

                        // The vertical bar gets a margin the height of the horizontal bar, on the
                        // side where the horizontal bar sits. This keeps the two bars from
                        // overlapping in the corner. Hiding the bar clears the margin.
                        if (this.ElementHorizontalScrollBar.VerticalAlignment == VerticalAlignment.Top)
                            this.ElementVerticalScrollBar.SetValue(FrameworkElement.MarginProperty, new Thickness(0, this.ElementHorizontalScrollBar.Height, 0, 0));
                        else
                            this.ElementVerticalScrollBar.SetValue(FrameworkElement.MarginProperty, new Thickness(0, 0, 0, this.ElementHorizontalScrollBar.Height));

                    }
                    else
                    {
                        this.ElementHorizontalScrollBar.Visibility = Visibility.Collapsed;
                        this.ElementVerticalScrollBar.SetValue(FrameworkElement.MarginProperty, new Thickness(0, 0, 0, 0));
                    }
                    // Mode is written back through the display so that its scroll state agrees
                    // with the bar's visibility. When Display is null, only the visual change
                    // applies.
                    if (this.Display != null)
                    {
                        scrollInfo = this.Display.GetScrollInfo(this);
                        scrollInfo.Horizontal.Mode = state ? ImGearScrollBarModes.ImGearEnabled : ImGearScrollBarModes.ImGearNone;
                        this.Display.UpdateScrollFrom(this, scrollInfo);
                    }
                    break;

                case ImGearScrollBarType.ImGearScrollBarVertical:
                    if (this.ElementVerticalScrollBar == null || Double.IsNaN(this.ElementVerticalScrollBar.Width))
                        return;

                    if (state)
                    {
                        this.ElementVerticalScrollBar.Visibility = Visibility.Visible;

                        if (this.ElementVerticalScrollBar.HorizontalAlignment == HorizontalAlignment.Left)
                            this.ElementHorizontalScrollBar.SetValue(FrameworkElement.MarginProperty, new Thickness(this.ElementVerticalScrollBar.Width, 0, 0, 0));
                        else
                            this.ElementHorizontalScrollBar.SetValue(FrameworkElement.MarginProperty, new Thickness(0, 0, this.ElementVerticalScrollBar.Width, 0));
                    }
                    else
                    {
                        this.ElementVerticalScrollBar.Visibility = Visibility.Collapsed;
                        this.ElementHorizontalScrollBar.SetValue(FrameworkElement.MarginProperty, new Thickness(0, 0, 0, 0));
                    }
                    if (this.Display != null)
                    {
                        scrollInfo = this.Display.GetScrollInfo(this);
                        scrollInfo.Vertical.Mode = state ? ImGearScrollBarModes.ImGearEnabled : ImGearScrollBarModes.ImGearNone;
                        this.Display.UpdateScrollFrom(this, scrollInfo);
                    }
                    break;
            }

            // Visibility changes alter the client area, so both canvases are resized to it before
            // the redraw. Without this, drawing would go under or stop short of the bars.
            ImGearRectangle rectangle = this.ClientRectangle;

            this.ElementCanvas.Width = rectangle.Width;
            this.ElementCanvas.Height = rectangle.Height;

            if (this.ElementInProgressMarkCanvas != null)
            {
                this.ElementInProgressMarkCanvas.Width = rectangle.Width;
                this.ElementInProgressMarkCanvas.Height = rectangle.Height;
            }
            Update(true);
        }

        /// <summary>
        /// Sets the visibility mode of the scroll bar.
        /// </summary>
        /// <param name="scrollBarType">The scroll bar type to set its visibility mode.</param>
        /// <param name="scrollMode">The <see cref="ImGearScrollBarModes" /> parameter that specifies the visibility mode of the scroll bar.</param>
        public void ShowScrollBar(ImGearScrollBarType scrollBarType, ImGearScrollBarModes scrollMode)
        {
            // Unlike the obsolete overload, this one neither checks the bars for null nor checks
            // for a NaN size. It expects both template bars to exist.
            ImGearScrollInfo scrollInfo;
            switch (scrollBarType)
            {
                case ImGearScrollBarType.ImGearScrollBarHorizontal:
                    switch (scrollMode)
                    {
                        case ImGearScrollBarModes.ImGearNone:
                            this.ElementHorizontalScrollBar.Visibility = Visibility.Collapsed;
                            this.ElementVerticalScrollBar.SetValue(FrameworkElement.MarginProperty, new Thickness(0, 0, 0, 0));
                            break;

                        // Enabled mode leaves visibility unchanged. Only the mode is passed to the
                        // display below, and any other mode shows the bar.
                        case ImGearScrollBarModes.ImGearEnabled:
                            break;

                        default:
                            this.ElementHorizontalScrollBar.Visibility = Visibility.Visible;

                            if (this.ElementHorizontalScrollBar.VerticalAlignment == VerticalAlignment.Top)
                                this.ElementVerticalScrollBar.SetValue(FrameworkElement.MarginProperty, new Thickness(0, this.ElementHorizontalScrollBar.Height, 0, 0));
                            else
                                this.ElementVerticalScrollBar.SetValue(FrameworkElement.MarginProperty, new Thickness(0, 0, 0, this.ElementHorizontalScrollBar.Height));

                            break;
                    }
                    if (this.Display != null)
                    {
                        scrollInfo = this.Display.GetScrollInfo(this);
                        scrollInfo.Horizontal.Mode = scrollMode;
                        this.Display.UpdateScrollFrom(this, scrollInfo);
                    }
                    break;

                case ImGearScrollBarType.ImGearScrollBarVertical:
                    switch (scrollMode)
                    {
                        case ImGearScrollBarModes.ImGearNone:
                            this.ElementVerticalScrollBar.Visibility = Visibility.Collapsed;
                            this.ElementHorizontalScrollBar.SetValue(FrameworkElement.MarginProperty, new Thickness(0, 0, 0, 0));
                            break;

                        case ImGearScrollBarModes.ImGearEnabled:
                            break;

                        default:
                            this.ElementVerticalScrollBar.Visibility = Visibility.Visible;

                            if (this.ElementVerticalScrollBar.HorizontalAlignment == System.Windows.HorizontalAlignment.Left)
                                this.ElementHorizontalScrollBar.SetValue(FrameworkElement.MarginProperty, new Thickness(this.ElementVerticalScrollBar.Width, 0, 0, 0));
                            else
                                this.ElementHorizontalScrollBar.SetValue(FrameworkElement.MarginProperty, new Thickness(0, 0, this.ElementVerticalScrollBar.Width, 0));
                            break;
                    }
                    if (this.Display != null)
                    {
                        scrollInfo = this.Display.GetScrollInfo(this);
                        scrollInfo.Vertical.Mode = scrollMode;
                        this.Display.UpdateScrollFrom(this, scrollInfo);
                    }
                    break;
            }
            ImGearRectangle rectangle = this.ClientRectangle;

            this.ElementCanvas.Width = rectangle.Width;
            this.ElementCanvas.Height = rectangle.Height;

            if (this.ElementInProgressMarkCanvas != null)
            {
                this.ElementInProgressMarkCanvas.Width = rectangle.Width;
                this.ElementInProgressMarkCanvas.Height = rectangle.Height;
            }
            Update(true);
        }
        #endregion ImGearScrollableView Member

        #region Command Implementation

        internal int ConvertAndValidateZoomPercent(object parameter)
        {
            // Strings are parsed with Int32.Parse, so a non-numeric string throws instead of
            // returning -1. Types other than Int32 or String give -1. Zero passes this check, and
            // callers decide whether zero is accepted.
            int percent = 1;
            if (!(parameter is Int32))
            {
                if (parameter is String)
                    percent = Int32.Parse((string)parameter);
                else
                    return -1;
            }
            else
                percent = (int)parameter;

            if (percent < 0)
                return -1;

            return percent;
        }

        private void Zoom(object state)
        {
            int percent = ConvertAndValidateZoomPercent(state);
            // Zero is rejected here as well as negatives. Zero percent would make the zoom factor
            // 0.
            if (percent <= 0)
                return;

            ImGearZoomInfo zoom = new ImGearZoomInfo();
            zoom.Horizontal.Fixed = true;
            zoom.Vertical.Fixed = true;
            // The percentage becomes a factor applied to both axes: 150 becomes 1.5. Marking both
            // axes Fixed keeps the zoom at this value instead of letting the fit mode replace it.
            zoom.Vertical.Value = zoom.Horizontal.Value = (percent / 100.0);
            this.Display.UpdateZoomFrom(zoom);
            this.Update();
        }

        private bool CanZoom(object state)
        {
            if (this.Display == null)
                return false;

            return true;
        }

        /// <summary>
        /// Gets the command that zooms out or in on the image a specified number of percentage points.
        /// </summary>
        /// <remarks>This command is used as the action to perform when the user zooms out or in on the image.  This command is a property and therefore can be bound in XAML to any property that can be bound to a WPF command object.</remarks>
        public ICommand ZoomCommand
        {
            get
            {
                if (W == null)
                    W = new ImGearDelegateCommand(new Action<object>(Zoom), new ImGearFunc<object, bool>(CanZoom), this);
                return W;
            }
        }

        private void SetFitMode(ImGearFitModes fitMode)
        {
            ImGearZoomInfo zoom = new ImGearZoomInfo();
            // Fixed zoom is cleared first, so the fit mode decides the zoom. A zoom previously set
            // by ZoomCommand would otherwise stay in effect.
            zoom.Horizontal.Fixed = false;
            zoom.Vertical.Fixed = false;
            this.Display.UpdateZoomFrom(zoom);

            // Only the four listed modes change Layout.FitMode. Any other value leaves the fit
            // mode unchanged, but fixed zoom has already been cleared.
            switch (fitMode)
            {
                case ImGearFitModes.ImGearNone:
                    this.Display.Layout.FitMode = ImGearFitModes.ImGearNone;
                    break;

                case ImGearFitModes.ImGearBestFit:
                    this.Display.Layout.FitMode = ImGearFitModes.ImGearBestFit;
                    break;

                case ImGearFitModes.ImGearFitToOverage:
                    this.Display.Layout.FitMode = ImGearFitModes.ImGearFitToOverage;
                    break;

                case ImGearFitModes.ImGearFitToShortage:
                    this.Display.Layout.FitMode = ImGearFitModes.ImGearFitToShortage;
                    break;
            }
            this.Update();
        }

        private void SetFitMode(object state)
        {
            // Parameters that are not ImGearFitModes are ignored. A plain integer from XAML does
            // nothing unless it has been converted to the enum.
            if (state is ImGearFitModes)
                SetFitMode((ImGearFitModes)state);
        }

        private bool CanSetFitMode(object state)
        {
            if (this.Display == null)
                return false;

            return true;
        }

        /// <summary>
        /// Gets the command that enables the user to select the best fit of the zoomed image and, in fitting the image, either fit to the overage or to the shortage.
        /// </summary>
        /// <remarks>This command is used as the action to perform when the user selects the best fit of the zoomed image and decides how to perform the fitting, either fit to the overage or to the shortage.  Possible values are 0 for none, 1 for best fit, 2 for fit to overage, and 3 for fit to shortage.  This command is a property and therefore can be bound in XAML to any property that can be bound to a WPF command object.</remarks>
        public ICommand SetFitModeCommand
        {
            get
            {
                if (X == null)
                    X = new ImGearDelegateCommand(new Action<object>(SetFitMode), new ImGearFunc<object, bool>(CanSetFitMode), this);
                return X;
            }
        }

        private void SetAntialias(object state)
        {
            // Only a boxed Boolean is acted on. A string such as "True" from XAML is ignored.
            if (!(state is Boolean))
                return;

            Boolean antialias = (Boolean)state;

            // Monochrome and color antialiasing are switched together, so the two methods always
            // match after this command.
            if (antialias)
            {
                this.Display.AntiAliasing.Method = ImGearAliasModes.ImGearAliasAuto;
                this.Display.ColorAntiAliasing.Method = ImGearColorAliasModes.ImGearColorAliasColorConversion;
            }
            else
            {
                this.Display.AntiAliasing.Method = ImGearAliasModes.ImGearAliasNone;
                this.Display.ColorAntiAliasing.Method = ImGearColorAliasModes.ImGearColorAliasNone;
            }
            this.Update();
        }

        private bool CanSetAntialias(object state)
        {
            if (this.Display == null)
                return false;

            return true;
        }

        /// <summary>
        /// Gets the command that displays an antialiased or non-antialiased image in the control.
        /// </summary>
        /// <remarks>This command is used as the action to perform when the user elects to view an antialiased or non-antialiased image.  Antialiasing allows curves and diagonal lines in an image to be smoothed, so that the objects appear crisper.  An image may be non-antialiased, for instance, if the image does not fit into the display area and the user elects to reduce the size of the image to fit.  This command is a property and therefore can be bound in XAML to any property that can be bound to a WPF command object.</remarks>
        public ICommand SetAntialiasCommand
        {
            get
            {
                if (Y == null)
                    Y = new ImGearDelegateCommand(new Action<object>(SetAntialias), new ImGearFunc<object, bool>(CanSetAntialias), this);
                return Y;
            }
        }

        private void SetResample(object state)
        {
            // As with antialiasing, only a boxed Boolean parameter has any effect.
            if (!(state is Boolean))
                return;

            Boolean resample = (Boolean)state;

            if (resample)
                this.Display.Resampling.Method = ImGearResampleModes.ImGearResampleAreaMap;
            else
                this.Display.Resampling.Method = ImGearResampleModes.ImGearResampleNone;

            this.Update();
        }

        private bool CanSetResample(object state)
        {
            if (this.Display == null)
                return false;

            return true;
        }

        /// <summary>
        /// Gets the command that sets the control to display the image resampled or non-resampled.
        /// </summary>
        /// <remarks>This command is used as the action to perform when the user elects to resample the displayed image, and thus resize the image to the current zoom factor.  This command is a property and therefore can be bound in XAML to any property that can be bound to a WPF command object.</remarks>
        public ICommand SetResampleCommand
        {
            get
            {
                if (Z == null)
                    Z = new ImGearDelegateCommand(new Action<object>(SetResample), new ImGearFunc<object, bool>(CanSetResample), this);

                return Z;
            }
        }

        private void SetImageGearScaling(object state)
        {
            // A new settings object replaces the current one and the parameter is ignored. Any
            // customized scale settings are lost.
            this.ImageScaleSettings = new ImGearNativeDisplayScaleSettings();
            this.Update();
        }

        private bool CanSetImageGearScalling(object state)
        {
            if (this.Display == null)
                return false;

            return true;
        }

        /// <summary>
        /// Gets the command that sets the scaling to ImageGear scaling, resulting in high-quality zooming.  This scaling method is slower than the native WPF scaling.
        /// </summary>
        /// <remarks>This command is used as the action to perform when the user elects the ImageGear scaling, which provides the sharpest zoom.  For more information about ImageGear scaling, refer to the Differences Between ImageGear Scaling and Native WPF Scalling topic in the User Guide.  This command is a property and therefore can be bound in XAML to any property that can be bound to a WPF command object.</remarks>
        public ICommand SetImageGearScalingCommand
        {
            get
            {
                if (AB == null)
                    AB = new ImGearDelegateCommand(new Action<object>(SetImageGearScaling), new ImGearFunc<object, bool>(CanSetImageGearScalling), this);

                return AB;
            }
        }

        private void SetWPFScaling(object state)
        {
            this.ImageScaleSettings = new ImGearWpfDisplayScaleSettings();
            this.Update();
        }

        private bool CanSetWPFScalling(object state)
        {
            if (this.Display == null)
                return false;

            return true;
        }

        /// <summary>
        /// Gets the command that sets the scaling to native  WPF scaling, which allows for fast zooming.  
        /// </summary>
        /// <remarks>This command is used as the action to perform when the user elects the native WPF scaling, which provides the fastest zoom.  Note that the zoom displayed with this command will sometimes be blurry.  For more information about native WPF scaling, refer to the Differences Between ImageGear Scaling and Native WPF Scalling topic in the User Guide.  This command is a property and therefore can be bound in XAML to any property that can be bound to a WPF command object.</remarks>
        public ICommand SetWPFScalingCommand
        {
            get
            {
                if (BB == null)
                    BB = new ImGearDelegateCommand(new Action<object>(SetWPFScaling), new ImGearFunc<object, bool>(CanSetWPFScalling), this);

                return BB;
            }
        }

        /// <summary>
        /// Gets the command that shows the window for a mark's properties.
        /// </summary>
        /// <remarks>This command is used as the action to perform when the user elects to show a mark's property window.  This command is a property and therefore can be bound in XAML to any property that can be bound to a WPF command object.</remarks>
        public ICommand ShowMarkPropertiesWindowCommand
        {
            get
            {
                if (CB == null)
                    CB = new ImGearDelegateCommand(new Action<object>(ShowMarkPropertiesWindow), new ImGearFunc<object, bool>(CanShowMarkPropertiesWindow), this);
                return CB;
            }
        }

        private void ShowMarkPropertiesWindow(object parameter)
        {
            if (this.T == null)
                return;

            if (this.AnnotationsAreAvailable())
            {
                // The properties window is placed at the screen position of the popup's top-left
                // corner.
                Point p = this.T.PointToScreen(new Point(0, 0));
                // Passing null means the mark is taken from the selection source below.
                ShowMarkPropertiesWindow(null, p);
            }
        }

        /// <summary>
        /// Shows the window for a specified mark's properties.
        /// </summary>
        /// <param name="mark">The <see cref="T:ImGearARTMark" /> mark to show in the property window.</param>
        /// <param name="position">The <see cref="T:Point" /> position for the window origin.</param>
        /// <remarks>This method encapsulates the functionality invoked when the user shows a mark's property window.</remarks>
        public void ShowMarkPropertiesWindow(ART.ImGearARTMark mark, Point position)
        {
            // A null mark falls back to the one provided by U, when U exists. If neither supplies
            // a mark, no window is shown.
            if (mark == null)
            {
                if (this.U != null)
                    mark = U.GetMark();
            }

            if (mark == null)
                return;

            IImGearMarkEditorWindow editorWindow = M.Q(mark);
            if (editorWindow == null)
                return;

            // For this editor type, the page's image resolution is passed on first. The editor can
            // then convert between page and display units for the mark.
            if (editorWindow is A.NEF)
                ((A.NEF)editorWindow).PageResolution = this.Display.Page.DIB.ImageResolution;

            if (editorWindow != null)
            {
                // The popup is closed before the editor opens, so both are not shown at the same
                // time.
                if (this.T != null)
                    this.T.IsOpen = false;
                editorWindow.Show(mark, new Point(position.X, position.Y));
            }
        }

        private bool CanShowMarkPropertiesWindow(object parameter)
        {
            if (this.Display == null || this.Display.ARTPage == null)
                return false;

            return true;
        }

        private void CutMark(object parameter)
        {
            if (this.AnnotationsAreAvailable())
                CutMark();
        }

        private void CutMark()
        {
            if (this.U != null)
                U.Cut();
        }

        private bool CanCutMark(object parameter)
        {
            if (this.Display == null || this.Display.ARTPage == null)
                return false;

            return true;
        }

        /// <summary>
        /// Gets the command that cuts a mark to the clipboard.
        /// </summary>
        /// <remarks>This command is used as the action to perform when the user elects to cut a mark to the clipboard.  This command is a property and therefore can be bound in XAML to any property that can be bound to a WPF command object.</remarks>
        public ICommand MarkCutCommand
        {
            get
            {
                if (DB == null)
                    DB = new ImGearDelegateCommand(new Action<object>(CutMark), new ImGearFunc<object, bool>(CanCutMark), this);
                return DB;
            }
        }

        private void CopyMark(object parameter)
        {
            if (this.AnnotationsAreAvailable())
                CopyMark();
        }

        private void CopyMark()
        {
            if (this.U != null)
                U.Copy();
        }

        private bool CanCopyMark(object parameter)
        {
            if (this.Display == null || this.Display.ARTPage == null)
                return false;

            return true;
        }

        /// <summary>
        /// Gets the command that copies a mark to the clipboard.
        /// </summary>
        /// <remarks>This command is used as the action to perform when the user elects to copy a mark to the clipboard.  This command is a property and therefore can be bound in XAML to any property that can be bound to a WPF command object.</remarks>
        public ICommand MarkCopyCommand
        {
            get
            {
                if (EB == null)	
                    EB = new ImGearDelegateCommand(new Action<object>(CopyMark), new ImGearFunc<object, bool>(CanCopyMark), this);
                return EB;
            }
        }

        private void PasteMark(object parameter)
        {
            if (this.AnnotationsAreAvailable())
                PasteMark();
        }

        private void PasteMark()
        {
            if (this.U != null)
                U.Paste();
        }

        private bool CanPasteMark(object parameter)
        {
            if (this.Display == null || this.Display.ARTPage == null)
                return false;

            // Paste stays disabled until V is true, even when an annotation page exists.
            if (this.V == false)
                return false;

            return true;
        }

        /// <summary>
        /// Gets the command that pastes a mark that was copied to the clipboard previously.
        /// </summary>
        /// <remarks>This command is used as the action to perform when the user elects to paste a mark that was copied to the clipboard previously.  This command is a property and therefore can be bound in XAML to any property that can be bound to a WPF command object.</remarks>
        public ICommand MarkPasteCommand
        {
            get
            {
                if (FB == null)
                    FB = new ImGearDelegateCommand(new Action<object>(PasteMark), new ImGearFunc<object, bool>(CanPasteMark), this);
                return FB;
            }
        }

        private void DeleteMark(object parameter)
        {
            if (this.AnnotationsAreAvailable())
                DeleteMark();
        }

        private void DeleteMark()
        {
            if (this.U != null)
                U.Delete();
        }

        private bool CanDeleteMark(object parameter)
        {
            if (this.Display == null || this.Display.ARTPage == null)
                return false;

            return true;
        }

        /// <summary>
        /// Gets the command that deletes a specified mark from the active control.
        /// </summary>
        /// <remarks>This command is used as the action to perform when the user elects to delete a mark.  This command is a property and therefore can be bound in XAML to any property that can be bound to a WPF command object.</remarks>
        public ICommand MarkDeleteCommand
        {
            get
            {
                if (GB == null)
                    GB = new ImGearDelegateCommand(new Action<object>(DeleteMark), new ImGearFunc<object, bool>(CanDeleteMark), this);
                return GB;
            }
        }

        private void BringMarkToFront(object parameter)
        {
            if (this.AnnotationsAreAvailable())
                BringMarkToFront();
        }

        private void BringMarkToFront()
        {
            if (this.U != null)
                this.U.BringToFront();
        }

        private bool CanBringMarkToFront(object parameter)
        {
            if (this.Display == null || this.Display.ARTPage == null)
                return false;

            // With zero or one mark, changing z-order has no effect, so the command is disabled.
            if (((ART.ImGearARTPage)this.Display.ARTPage).MarkCount <= 1)
                return false;

            return true;
        }

        /// <summary>
        /// Gets the command that brings a specified mark to the front.
        /// </summary>
        /// <remarks>This command is used as the action to perform when the user elects to bring a mark to the front.  This command is a property and therefore can be bound in XAML to any property that can be bound to a WPF command object.</remarks>
        public ICommand MarkBringToFrontCommand
        {
            get
            {
                if (HB == null)
                    HB = new ImGearDelegateCommand(new Action<object>(BringMarkToFront), new ImGearFunc<object, bool>(CanBringMarkToFront), this);
                return HB;
            }
        }

        private void SendMarkToBack(object parameter)
        {
            if (this.AnnotationsAreAvailable())
                SendMarkToBack();
        }

        private void SendMarkToBack()
        {
            if (this.U != null)
                this.U.SendToBack();
        }

        private bool CanSendMarkToBack(object parameter)
        {
            if (this.Display == null || this.Display.ARTPage == null)
                return false;

            // The same rule applies as for bring-to-front: reordering needs at least two marks.
            if (((ART.ImGearARTPage)this.Display.ARTPage).MarkCount <= 1)
                return false;

            return true;
        }

        /// <summary>
        /// Gets the command that brings a specified mark to the back.
        /// </summary>
        /// <remarks>This command is used as the action to perform when the user elects to bring a mark to the back.  This command is a property and therefore can be bound in XAML to any property that can be bound to a WPF command object.</remarks>
        public ICommand MarkSendToBackCommand
        {
            get
            {
                if (IB == null)
                    IB = new ImGearDelegateCommand(new Action<object>(SendMarkToBack), new ImGearFunc<object, bool>(CanSendMarkToBack), this);
                return IB;
            }
        }

        private void SelectMarkByIndex(object parameter)
        {
            // The index is parsed with the zoom-percent parser. It accepts an Int32 or a numeric
            // string, rejects negatives, and throws on a non-numeric string. Zero is a valid index
            // here.
            int index = ConvertAndValidateZoomPercent(parameter);

            if (index < 0)
                return;

            if (this.AnnotationsAreAvailable())
                SelectMarkByIndex(index);
        }

        private void SelectMarkByIndex(int index)
        {
            if (this.U != null)
                U.SetWidth(index);
        }

        private bool CanSelectMarkByIndex(object parameter)
        {
            if (this.Display == null || this.Display.ARTPage == null)
                return false;

            return true;
        }

        #endregion
    }
}
