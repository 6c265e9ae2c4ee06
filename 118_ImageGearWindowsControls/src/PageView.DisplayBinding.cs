/*
 * Keeps a PageView wired to whichever page display its Display property holds. When that property
 * changes, the static callback detaches the view's scroll, zoom, LUT and annotation-mark handlers
 * from the old display and its ART page. For an ImGearPageDisplay behind the new value, it
 * re-attaches those handlers, replaces its PropChangeNotifier fields, and sets two-way bindings
 * between the view's dependency properties and the display's orientation, anti-aliasing, layout
 * and resampling settings. When view access is allowed, it also binds the ART page bounds,
 * orientation and start index. UnsubscribeEvents and BindDisplayEvents both detach each handler
 * before attaching it, so repeated display changes do not stack duplicate subscriptions. The
 * callback ends with one call to Update once all wiring points at the new display.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using ImageGear.Display;
using ImageGear.ART;
using ImageGear.Formats;
using System.Windows.Controls.Primitives;
using System.Dynamic;

namespace ImageGear.Windows.Controls
{
    public partial class PageView : System.Windows.Controls.Control, IImGearScrollableView, IImGearCommandManager
    {
        /// <summary>
        /// Property-changed callback for the Display value. Being static, it keeps all state on the
        /// PageView passed in as d. The steps run in a fixed order: release old subscriptions, stop
        /// on a null new value, resolve the internal display, decide view access, re-subscribe,
        /// rebuild notifiers and bindings, and finally refresh.
        /// </summary>
        private static void OnDisplayChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Guard for a null sender, since nothing below can run without a PageView to act on.
            if (d == null)
                return;
            // Hard cast: the callback expects to be registered only for PageView, and any other
            // sender type would throw here.
            PageView pageView = (PageView)d;
            // Called before the checks on the old and new values, so it runs on every display
            // change, including one that clears Display.
            pageView.OnRequerySuggested(EventArgs.Empty);
            // Cleanup of the old display happens even when the new value is null, so a view whose
            // Display is cleared stops receiving events from the display it used to show.
            if (e.OldValue != null)
            {
                // The old value is taken as an ImGearPresentationPageDisplay. Removing a handler
                // that was never added leaves a C# event unchanged, so these lines run whether or
                // not the old display was ever subscribed.
                ImGearPresentationPageDisplay oldDisplay = (ImGearPresentationPageDisplay)e.OldValue;
                // These four handlers are the same ones UnsubscribeEvents attaches to Display, so
                // the old display stops driving this view's scroll, zoom and LUT reactions.
                oldDisplay.PageScrolled -= pageView.Display_PageScrolled;
                oldDisplay.ScrollChanged -= pageView.Display_ScrollChanged;
                oldDisplay.PageZoomed -= pageView.Display_PageZoomed;
                oldDisplay.LUTUpdated -= pageView.Display_LUTUpdated;
                // The as cast yields null for a missing ART page or one of another type; in that
                // case the mark handlers are left as they are.
                ImGearARTPage oldPage = oldDisplay.ARTPage as ImGearARTPage;
                if (oldPage != null)
                {
                    // Each new delegate wraps the same instance method on the same pageView, and
                    // delegate equality compares target and method. Removal therefore finds the
                    // handler BindDisplayEvents attached earlier, even though a fresh delegate
                    // object is built here.
                    oldPage.MarkChanged -= new ImGearARTMarkEventHandler(pageView.PageView_MarkChanged);
                    oldPage.MarkAdded -= new ImGearARTMarkEventHandler(pageView.PageView_MarkAdded);
                    oldPage.MarkRemoved -= new ImGearARTMarkEventHandler(pageView.PageView_MarkRemoved);
                    oldPage.MarkZOrderChanged -= new ImGearARTMarkEventHandler(pageView.PageView_MarkZOrderChanged);
                    oldPage.MarkSelectionChanged -= new ImGearARTMarkEventHandler(pageView.PageView_MarkSelectionChanged);
                }
            }
            // A cleared Display ends here, after the old subscriptions are gone. No notifiers or
            // bindings are rebuilt, and Update is not called.
            if (e.NewValue == null)
                return;
            // The bindings below need the internal ImGearPageDisplay behind the presentation
            // display, which is reached through InternalUseOnly.
            ImGearPageDisplay display = null;
            // Reads pageView.Display rather than e.NewValue. If the internal object is any other
            // type, the method returns after the old display has been released, so the view gets
            // no new subscriptions, notifiers or bindings.
            if (pageView.Display.InternalUseOnly() is ImGearPageDisplay)
                display = (ImGearPageDisplay)pageView.Display.InternalUseOnly();
            else
                return;
            // View access defaults to allowed. It is turned off only when the display has an
            // ImGearARTPage whose AccessController denies the View right. For example, a display
            // with no ART page, or a page with no AccessController, keeps true, and the ART bound
            // bindings further down are created.
            bool isViewAllowed = true;
            // display is already known to be non-null after the type check above, so the real
            // tests are whether an ART page exists and whether it is an ImGearARTPage.
            if ((display != null) && (display.ARTPage != null) && (display.ARTPage is ImGearARTPage))
            {
                ImGearARTPage pg = (ImGearARTPage)display.ARTPage;
                // A page without an AccessController imposes no restriction, so isViewAllowed
                // stays true.
                if (pg.AccessController != null)
                    isViewAllowed = pg.AccessController.IsAccessAllowed(ImGearARTAccessRights.View);
            }
            // Although it detaches first, this call also re-attaches the scroll, zoom and LUT
            // handlers to the current Display and binds display, layout and input events. It is
            // therefore the step that subscribes the view to the new display.
            pageView.UnsubscribeEvents();
            // Each notifier field follows the same pattern: call RemoveValueChanged on the
            // instance about to be replaced, create a new PropChangeNotifier for one named
            // property, then hook a handler. Notifiers built on pageView.Display watch the
            // display; those built on pageView watch the view's own properties.
            if (pageView.m_DisplayPropNotifier != null)
                pageView.m_DisplayPropNotifier.RemoveValueChanged();
            // The Display notifier uses notifier_PageValueChanged, a handler separate from the
            // generic notifier_ValueChanged.
            pageView.m_DisplayPropNotifier = new PropChangeNotifier(pageView.Display, "Display");
            pageView.m_DisplayPropNotifier.ValueChanged += new EventHandler(pageView.notifier_PageValueChanged);
            // ARTPageBounds is watched on Display here, and its changes go to
            // notifier_ARTPageValueChanged. A second watcher, on the view's own ARTPageBounds, is
            // set up inside the view-access block below.
            if (pageView.m_ARTPageBoundsPropNotifier != null)
                pageView.m_ARTPageBoundsPropNotifier.RemoveValueChanged();
            pageView.m_ARTPageBoundsPropNotifier = new PropChangeNotifier(pageView.Display, "ARTPageBounds");
            pageView.m_ARTPageBoundsPropNotifier.ValueChanged += new EventHandler(pageView.notifier_ARTPageValueChanged);
            if (pageView.m_BackgroundPropNotifier != null)
                pageView.m_BackgroundPropNotifier.RemoveValueChanged();
            // Background on the display uses the generic handler.
            pageView.m_BackgroundPropNotifier = new PropChangeNotifier(pageView.Display, "Background");
            pageView.m_BackgroundPropNotifier.ValueChanged += new EventHandler(pageView.notifier_ValueChanged);
            if (pageView.m_DashPropNotifier != null)
                pageView.m_DashPropNotifier.RemoveValueChanged();
            // The Dash notifier routes to notifier_DicomValueChanged rather than the generic
            // handler.
            pageView.m_DashPropNotifier = new PropChangeNotifier(pageView.Display, "Dash");
            pageView.m_DashPropNotifier.ValueChanged += new EventHandler(pageView.notifier_DicomValueChanged);
            if (pageView.m_DICOMPropNotifier != null)
                pageView.m_DICOMPropNotifier.RemoveValueChanged();
            // From here on, most notifiers are created on the view itself; this one watches the
            // view's DICOM property rather than a display property.
            pageView.m_DICOMPropNotifier = new PropChangeNotifier(pageView, "DICOM");
            pageView.m_DICOMPropNotifier.ValueChanged += new EventHandler(pageView.notifier_ValueChanged);
            // Every binding in this method has one shape. The source is the internal display or
            // one of its sub-objects, the path is a single property name on that source, the mode
            // is TwoWay so a change on either side reaches the other, and the target is a PageView
            // dependency property.
            Binding myBinding = new Binding();
            myBinding.Source = display;
            myBinding.Path = new System.Windows.PropertyPath("Orientation");
            myBinding.Mode = BindingMode.TwoWay;
            // ClearValue drops the binding or local value left from the previous display before
            // the new binding is attached, so the property starts tracking the new source.
            pageView.ClearValue(PageView.OrientationValueProperty);
            BindingExpressionBase be = BindingOperations.SetBinding(pageView, PageView.OrientationValueProperty, myBinding);
            if (pageView.m_OrientationPropNotifier != null)
                pageView.m_OrientationPropNotifier.RemoveValueChanged();
            // Watches the view's Orientation property, a different name from the OrientationValue
            // property bound just above.
            pageView.m_OrientationPropNotifier = new PropChangeNotifier(pageView, "Orientation");
            pageView.m_OrientationPropNotifier.ValueChanged += new EventHandler(pageView.notifier_ValueChanged);
            // Binding dependency properties to ImGearPageDisplay properties
            // AntiAliasingMethod <-> ImGearPageDisplay.AntiAliasing.Method
            Binding myBindingAntiAliasingMethod = new Binding();
            // The source is the display.AntiAliasing object itself, so the path names only Method.
            // If the display later swaps in a different AntiAliasing object, this binding stays on
            // the instance read here until the callback runs again.
            myBindingAntiAliasingMethod.Source = display.AntiAliasing;
            myBindingAntiAliasingMethod.Path = new System.Windows.PropertyPath("Method");
            myBindingAntiAliasingMethod.Mode = BindingMode.TwoWay;
            pageView.ClearValue(PageView.AntiAliasingMethodProperty);
            BindingExpressionBase antiAliasingMethodBe = BindingOperations.SetBinding(pageView, PageView.AntiAliasingMethodProperty, myBindingAntiAliasingMethod);
            if (pageView.m_AntiAliasingMethodPropNotifier != null)
                pageView.m_AntiAliasingMethodPropNotifier.RemoveValueChanged();
            pageView.m_AntiAliasingMethodPropNotifier = new PropChangeNotifier(pageView, "AntiAliasingMethod");
            // AntiAliasingMethod is the only anti-aliasing setting whose notifier goes to
            // notifier_DisplaySummaryLUTValueChanged instead of the generic handler.
            pageView.m_AntiAliasingMethodPropNotifier.ValueChanged += new EventHandler(pageView.notifier_DisplaySummaryLUTValueChanged);
            // DICOMDisplaySummaryLUT <-> ImGearPageDisplay.DICOMDisplaySummaryLUT
            Binding myBindingDICOMDisplaySummaryLUT = new Binding();
            // Bound directly on display, like Orientation, so the path is a single property name
            // and follows the display's current value.
            myBindingDICOMDisplaySummaryLUT.Source = display;
            myBindingDICOMDisplaySummaryLUT.Path = new System.Windows.PropertyPath("DICOMDisplaySummaryLUT");
            myBindingDICOMDisplaySummaryLUT.Mode = BindingMode.TwoWay;
            pageView.ClearValue(PageView.DICOMDisplaySummaryLUTProperty);
            BindingExpressionBase antiDICOMDisplaySummaryLUTMethodBe = BindingOperations.SetBinding(pageView, PageView.DICOMDisplaySummaryLUTProperty, myBindingDICOMDisplaySummaryLUT);
            if (pageView.m_DICOMDisplaySummaryLUTPropNotifier != null)
                pageView.m_DICOMDisplaySummaryLUTPropNotifier.RemoveValueChanged();
            pageView.m_DICOMDisplaySummaryLUTPropNotifier = new PropChangeNotifier(pageView, "DICOMDisplaySummaryLUT");
            // The summary LUT notifier uses the generic handler, even though the anti-aliasing
            // method notifier above is the one routed to the summary LUT handler.
            pageView.m_DICOMDisplaySummaryLUTPropNotifier.ValueChanged += new EventHandler(pageView.notifier_ValueChanged);
            // AntiAliasingThreshold <-> ImGearPageDisplay.AntiAliasing.Threshold
            Binding myBindingAntiAliasingThreshold = new Binding();
            // Threshold binds to the same AntiAliasing instance as Method above, so both settings
            // follow one object.
            myBindingAntiAliasingThreshold.Source = display.AntiAliasing;
            myBindingAntiAliasingThreshold.Path = new System.Windows.PropertyPath("Threshold");
            myBindingAntiAliasingThreshold.Mode = BindingMode.TwoWay;
            pageView.ClearValue(PageView.AntiAliasingThresholdProperty);
            BindingExpressionBase antiAliasingThresholdBe = BindingOperations.SetBinding(pageView, PageView.AntiAliasingThresholdProperty, myBindingAntiAliasingThreshold);
            if (pageView.m_AntiAliasingThresholdPropNotifier != null)
                pageView.m_AntiAliasingThresholdPropNotifier.RemoveValueChanged();
            pageView.m_AntiAliasingThresholdPropNotifier = new PropChangeNotifier(pageView, "AntiAliasingThreshold");
            pageView.m_AntiAliasingThresholdPropNotifier.ValueChanged += new EventHandler(pageView.notifier_ValueChanged);
            // ColorAntiAliasingMethod <-> ImGearPageDisplay.ColorAntiAliasing.Method
            Binding myBindingColorAntiAliasingMethod = new Binding();
            // Color anti-aliasing has its own settings object, separate from display.AntiAliasing,
            // with its own Method.
            myBindingColorAntiAliasingMethod.Source = display.ColorAntiAliasing;
            myBindingColorAntiAliasingMethod.Path = new System.Windows.PropertyPath("Method");
            myBindingColorAntiAliasingMethod.Mode = BindingMode.TwoWay;
            pageView.ClearValue(PageView.ColorAntiAliasingMethodProperty);
            BindingExpressionBase colorAntiAliasingMethodBe = BindingOperations.SetBinding(pageView, PageView.ColorAntiAliasingMethodProperty, myBindingColorAntiAliasingMethod);
            if (pageView.m_ColorAntiAliasingMethodPropNotifier != null)
                pageView.m_ColorAntiAliasingMethodPropNotifier.RemoveValueChanged();
            pageView.m_ColorAntiAliasingMethodPropNotifier = new PropChangeNotifier(pageView, "ColorAntiAliasingMethod");
            pageView.m_ColorAntiAliasingMethodPropNotifier.ValueChanged += new EventHandler(pageView.notifier_ValueChanged);
            // LayoutFitMode <-> ImGearPageDisplay.Layout.Mode
            Binding myBindingLayoutFitMode = new Binding();
            // The layout bindings start here. Each reads display.Layout, or its Alignment,
            // AspectRatio, ClipRect, DeviceRect or ImageRect sub-object, once at this point and
            // keeps that instance as its source.
            myBindingLayoutFitMode.Source = display.Layout;
            myBindingLayoutFitMode.Path = new System.Windows.PropertyPath("Mode");
            myBindingLayoutFitMode.Mode = BindingMode.TwoWay;
            pageView.ClearValue(PageView.LayoutFitModeProperty);
            BindingOperations.SetBinding(pageView, PageView.LayoutFitModeProperty, myBindingLayoutFitMode);
            if (pageView.m_LayoutFitModePropNotifier != null)
                pageView.m_LayoutFitModePropNotifier.RemoveValueChanged();
            pageView.m_LayoutFitModePropNotifier = new PropChangeNotifier(pageView, "LayoutFitMode");
            pageView.m_LayoutFitModePropNotifier.ValueChanged += new EventHandler(pageView.notifier_ValueChanged);
            // LayoutUseImageResolution <-> ImGearPageDisplay.Layout.UseImageResolution
            Binding myBindingLayoutUseImageResolution = new Binding();
            // UseImageResolution shares the Layout source with Mode.
            myBindingLayoutUseImageResolution.Source = display.Layout;
            myBindingLayoutUseImageResolution.Path = new System.Windows.PropertyPath("UseImageResolution");
            myBindingLayoutUseImageResolution.Mode = BindingMode.TwoWay;
            pageView.ClearValue(PageView.LayoutUseImageResolutionProperty);
            BindingOperations.SetBinding(pageView, PageView.LayoutUseImageResolutionProperty, myBindingLayoutUseImageResolution);
            if (pageView.m_LayoutUseImageResolutionPropNotifier != null)
                pageView.m_LayoutUseImageResolutionPropNotifier.RemoveValueChanged();
            pageView.m_LayoutUseImageResolutionPropNotifier = new PropChangeNotifier(pageView, "LayoutUseImageResolution");
            pageView.m_LayoutUseImageResolutionPropNotifier.ValueChanged += new EventHandler(pageView.notifier_ValueChanged);
            // LayoutAlignmentHorizontal <-> ImGearPageDisplay.Layout.Alignment.Horizontal
            Binding myBindingLayoutAlignmentHorizontal = new Binding();
            // Horizontal here and Vertical below share the same Alignment instance as their
            // source.
            myBindingLayoutAlignmentHorizontal.Source = display.Layout.Alignment;
            myBindingLayoutAlignmentHorizontal.Path = new System.Windows.PropertyPath("Horizontal");
            myBindingLayoutAlignmentHorizontal.Mode = BindingMode.TwoWay;
            pageView.ClearValue(PageView.LayoutAlignmentHorizontalProperty);
            BindingExpressionBase layoutAlignmentHorizontalBe = BindingOperations.SetBinding(pageView, PageView.LayoutAlignmentHorizontalProperty, myBindingLayoutAlignmentHorizontal);
            if (pageView.m_LayoutAlignmentHorizontalPropNotifier != null)
                pageView.m_LayoutAlignmentHorizontalPropNotifier.RemoveValueChanged();
            pageView.m_LayoutAlignmentHorizontalPropNotifier = new PropChangeNotifier(pageView, "LayoutAlignmentHorizontal");
            pageView.m_LayoutAlignmentHorizontalPropNotifier.ValueChanged += new EventHandler(pageView.notifier_ValueChanged);
            // LayoutAlignmentVertical <-> ImGearPageDisplay.Layout.Alignment.Vertical
            Binding myBindingLayoutAlignmentVertical = new Binding();
            myBindingLayoutAlignmentVertical.Source = display.Layout.Alignment;
            myBindingLayoutAlignmentVertical.Path = new System.Windows.PropertyPath("Vertical");
            myBindingLayoutAlignmentVertical.Mode = BindingMode.TwoWay;
            pageView.ClearValue(PageView.LayoutAlignmentVerticalProperty);
            BindingOperations.SetBinding(pageView, PageView.LayoutAlignmentVerticalProperty, myBindingLayoutAlignmentVertical);
            if (pageView.m_LayoutAlignmentVerticalPropNotifier != null)
                pageView.m_LayoutAlignmentVerticalPropNotifier.RemoveValueChanged();
            pageView.m_LayoutAlignmentVerticalPropNotifier = new PropChangeNotifier(pageView, "LayoutAlignmentVertical");
            pageView.m_LayoutAlignmentVerticalPropNotifier.ValueChanged += new EventHandler(pageView.notifier_ValueChanged);
            // LayoutAspectRatioFixed <-> ImGearPageDisplay.Layout.AspectRatio.Fixed
            Binding myBindingLayoutAspectRatioFixed = new Binding();
            // Fixed here and Value below share the same AspectRatio instance.
            myBindingLayoutAspectRatioFixed.Source = display.Layout.AspectRatio;
            myBindingLayoutAspectRatioFixed.Path = new System.Windows.PropertyPath("Fixed");
            myBindingLayoutAspectRatioFixed.Mode = BindingMode.TwoWay;
            pageView.ClearValue(PageView.LayoutAspectRatioFixedProperty);
            BindingOperations.SetBinding(pageView, PageView.LayoutAspectRatioFixedProperty, myBindingLayoutAspectRatioFixed);
            if (pageView.m_LayoutAspectRatioFixedPropNotifier != null)
                pageView.m_LayoutAspectRatioFixedPropNotifier.RemoveValueChanged();
            pageView.m_LayoutAspectRatioFixedPropNotifier = new PropChangeNotifier(pageView, "LayoutAspectRatioFixed");
            pageView.m_LayoutAspectRatioFixedPropNotifier.ValueChanged += new EventHandler(pageView.notifier_ValueChanged);
            // LayoutAspectRatioValue <-> ImGearPageDisplay.Layout.AspectRatio.Value
            Binding myBindingLayoutAspectRatioValue = new Binding();
            myBindingLayoutAspectRatioValue.Source = display.Layout.AspectRatio;
            myBindingLayoutAspectRatioValue.Path = new System.Windows.PropertyPath("Value");
            myBindingLayoutAspectRatioValue.Mode = BindingMode.TwoWay;
            pageView.ClearValue(PageView.LayoutAspectRatioValueProperty);
            BindingExpressionBase layoutAspectRatioValueBe = BindingOperations.SetBinding(pageView, PageView.LayoutAspectRatioValueProperty, myBindingLayoutAspectRatioValue);
            if (pageView.m_LayoutAspectRatioValuePropNotifier != null)
                pageView.m_LayoutAspectRatioValuePropNotifier.RemoveValueChanged();
            pageView.m_LayoutAspectRatioValuePropNotifier = new PropChangeNotifier(pageView, "LayoutAspectRatioValue");
            pageView.m_LayoutAspectRatioValuePropNotifier.ValueChanged += new EventHandler(pageView.notifier_ValueChanged);
            // LayoutClipRectangleBottom <-> ImGearPageDisplay.Layout.ClipRect.Bottom
            Binding myBindingLayoutClipRectangleBottom = new Binding();
            // Each rectangle is split into four bindings, Bottom, Left, Right and Top, each mapped
            // to its own view property and notifier, so each edge updates independently of the
            // others.
            myBindingLayoutClipRectangleBottom.Source = display.Layout.ClipRect;
            myBindingLayoutClipRectangleBottom.Path = new System.Windows.PropertyPath("Bottom");
            myBindingLayoutClipRectangleBottom.Mode = BindingMode.TwoWay;
            pageView.ClearValue(PageView.LayoutClipRectangleBottomProperty);
            BindingOperations.SetBinding(pageView, PageView.LayoutClipRectangleBottomProperty, myBindingLayoutClipRectangleBottom);
            if (pageView.m_LayoutClipRectangleBottomPropNotifier != null)
                pageView.m_LayoutClipRectangleBottomPropNotifier.RemoveValueChanged();
            pageView.m_LayoutClipRectangleBottomPropNotifier = new PropChangeNotifier(pageView, "LayoutClipRectangleBottom");
            pageView.m_LayoutClipRectangleBottomPropNotifier.ValueChanged += new EventHandler(pageView.notifier_ValueChanged);
            // LayoutClipRectangleLeft <-> ImGearPageDisplay.Layout.ClipRect.Left
            Binding myBindingLayoutClipRectangleLeft = new Binding();
            myBindingLayoutClipRectangleLeft.Source = display.Layout.ClipRect;
            myBindingLayoutClipRectangleLeft.Path = new System.Windows.PropertyPath("Left");
            myBindingLayoutClipRectangleLeft.Mode = BindingMode.TwoWay;
            pageView.ClearValue(PageView.LayoutClipRectangleLeftProperty);
            BindingExpressionBase LayoutClipRectangleLeftBe = BindingOperations.SetBinding(pageView, PageView.LayoutClipRectangleLeftProperty, myBindingLayoutClipRectangleLeft);
            if (pageView.m_LayoutClipRectangleLeftPropNotifier != null)
                pageView.m_LayoutClipRectangleLeftPropNotifier.RemoveValueChanged();
            pageView.m_LayoutClipRectangleLeftPropNotifier = new PropChangeNotifier(pageView, "LayoutClipRectangleLeft");
            pageView.m_LayoutClipRectangleLeftPropNotifier.ValueChanged += new EventHandler(pageView.notifier_ValueChanged);
            // LayoutClipRectangleRight <-> ImGearPageDisplay.Layout.ClipRect.Right
            Binding myBindingLayoutClipRectangleRight = new Binding();
            myBindingLayoutClipRectangleRight.Source = display.Layout.ClipRect;
            myBindingLayoutClipRectangleRight.Path = new System.Windows.PropertyPath("Right");
            myBindingLayoutClipRectangleRight.Mode = BindingMode.TwoWay;
            pageView.ClearValue(PageView.LayoutClipRectangleRightProperty);
            BindingOperations.SetBinding(pageView, PageView.LayoutClipRectangleRightProperty, myBindingLayoutClipRectangleRight);
            if (pageView.m_LayoutClipRectangleRightPropNotifier != null)
                pageView.m_LayoutClipRectangleRightPropNotifier.RemoveValueChanged();
            pageView.m_LayoutClipRectangleRightPropNotifier = new PropChangeNotifier(pageView, "LayoutClipRectangleRight");
            pageView.m_LayoutClipRectangleRightPropNotifier.ValueChanged += new EventHandler(pageView.notifier_ValueChanged);
            // LayoutClipRectangleTop <-> ImGearPageDisplay.Layout.ClipRect.Top
            Binding myBindingLayoutClipRectangleTop = new Binding();
            myBindingLayoutClipRectangleTop.Source = display.Layout.ClipRect;
            myBindingLayoutClipRectangleTop.Path = new System.Windows.PropertyPath("Top");
            myBindingLayoutClipRectangleTop.Mode = BindingMode.TwoWay;
            pageView.ClearValue(PageView.LayoutClipRectangleTopProperty);
            BindingOperations.SetBinding(pageView, PageView.LayoutClipRectangleTopProperty, myBindingLayoutClipRectangleTop);
            if (pageView.m_LayoutClipRectangleTopPropNotifier != null)
                pageView.m_LayoutClipRectangleTopPropNotifier.RemoveValueChanged();
            pageView.m_LayoutClipRectangleTopPropNotifier = new PropChangeNotifier(pageView, "LayoutClipRectangleTop");
            pageView.m_LayoutClipRectangleTopPropNotifier.ValueChanged += new EventHandler(pageView.notifier_ValueChanged);
            // LayoutDeviceRectangleBottom <-> ImGearPageDisplay.Layout.DeviceRect.Bottom
            Binding myBindingLayoutDeviceRectangleBottom = new Binding();
            // The same four-edge pattern, applied to display.Layout.DeviceRect.
            myBindingLayoutDeviceRectangleBottom.Source = display.Layout.DeviceRect;
            myBindingLayoutDeviceRectangleBottom.Path = new System.Windows.PropertyPath("Bottom");
            myBindingLayoutDeviceRectangleBottom.Mode = BindingMode.TwoWay;
            pageView.ClearValue(PageView.LayoutDeviceRectangleBottomProperty);
            BindingOperations.SetBinding(pageView, PageView.LayoutDeviceRectangleBottomProperty, myBindingLayoutDeviceRectangleBottom);
            if (pageView.m_LayoutDeviceRectangleBottomNotifier != null)
                pageView.m_LayoutDeviceRectangleBottomNotifier.RemoveValueChanged();
            pageView.m_LayoutDeviceRectangleBottomNotifier = new PropChangeNotifier(pageView, "LayoutDeviceRectangleBottom");
            pageView.m_LayoutDeviceRectangleBottomNotifier.ValueChanged += new EventHandler(pageView.notifier_ValueChanged);
            // LayoutDeviceRectangleLeft <-> ImGearPageDisplay.Layout.DeviceRect.Left
            Binding myBindingLayoutDeviceRectangleLeft = new Binding();
            myBindingLayoutDeviceRectangleLeft.Source = display.Layout.DeviceRect;
            myBindingLayoutDeviceRectangleLeft.Path = new System.Windows.PropertyPath("Left");
            myBindingLayoutDeviceRectangleLeft.Mode = BindingMode.TwoWay;
            pageView.ClearValue(PageView.LayoutDeviceRectangleLeftProperty);
            BindingOperations.SetBinding(pageView, PageView.LayoutDeviceRectangleLeftProperty, myBindingLayoutDeviceRectangleLeft);
            if (pageView.m_LayoutDeviceRectangleLeftPropNotifier != null)
                pageView.m_LayoutDeviceRectangleLeftPropNotifier.RemoveValueChanged();
            pageView.m_LayoutDeviceRectangleLeftPropNotifier = new PropChangeNotifier(pageView, "LayoutDeviceRectangleLeft");
            pageView.m_LayoutDeviceRectangleLeftPropNotifier.ValueChanged += new EventHandler(pageView.notifier_ValueChanged);
            // LayoutDeviceRectangleRight <-> ImGearPageDisplay.Layout.DeviceRect.Right
            Binding myBindingLayoutDeviceRectangleRight = new Binding();
            myBindingLayoutDeviceRectangleRight.Source = display.Layout.DeviceRect;
            myBindingLayoutDeviceRectangleRight.Path = new System.Windows.PropertyPath("Right");
            myBindingLayoutDeviceRectangleRight.Mode = BindingMode.TwoWay;
            pageView.ClearValue(PageView.LayoutDeviceRectangleRightProperty);
            BindingOperations.SetBinding(pageView, PageView.LayoutDeviceRectangleRightProperty, myBindingLayoutDeviceRectangleRight);
            if (pageView.m_LayoutDeviceRectangleRightPropNotifier != null)
                pageView.m_LayoutDeviceRectangleRightPropNotifier.RemoveValueChanged();
            pageView.m_LayoutDeviceRectangleRightPropNotifier = new PropChangeNotifier(pageView, "LayoutDeviceRectangleRight");
            pageView.m_LayoutDeviceRectangleRightPropNotifier.ValueChanged += new EventHandler(pageView.notifier_ValueChanged);
            // LayoutDeviceRectangleTop <-> ImGearPageDisplay.Layout.DeviceRect.Top
            Binding myBindingLayoutDeviceRectangleTop = new Binding();
            myBindingLayoutDeviceRectangleTop.Source = display.Layout.DeviceRect;
            myBindingLayoutDeviceRectangleTop.Path = new System.Windows.PropertyPath("Top");
            myBindingLayoutDeviceRectangleTop.Mode = BindingMode.TwoWay;
            pageView.ClearValue(PageView.LayoutDeviceRectangleTopProperty);
            BindingOperations.SetBinding(pageView, PageView.LayoutDeviceRectangleTopProperty, myBindingLayoutDeviceRectangleTop);
            if (pageView.m_LayoutDeviceRectangleTopPropNotifier != null)
                pageView.m_LayoutDeviceRectangleTopPropNotifier.RemoveValueChanged();
            pageView.m_LayoutDeviceRectangleTopPropNotifier = new PropChangeNotifier(pageView, "LayoutDeviceRectangleTop");
            pageView.m_LayoutDeviceRectangleTopPropNotifier.ValueChanged += new EventHandler(pageView.notifier_ValueChanged);
            // LayoutImageRectangleBottom <-> ImGearPageDisplay.Layout.ImageRect.Bottom
            Binding myBindingLayoutImageRectangleBottom = new Binding();
            // The same four-edge pattern, applied to display.Layout.ImageRect.
            myBindingLayoutImageRectangleBottom.Source = display.Layout.ImageRect;
            myBindingLayoutImageRectangleBottom.Path = new System.Windows.PropertyPath("Bottom");
            myBindingLayoutImageRectangleBottom.Mode = BindingMode.TwoWay;
            pageView.ClearValue(PageView.LayoutImageRectangleBottomProperty);
            BindingOperations.SetBinding(pageView, PageView.LayoutImageRectangleBottomProperty, myBindingLayoutImageRectangleBottom);
            if (pageView.m_LayoutImageRectangleBottomPropNotifier != null)
                pageView.m_LayoutImageRectangleBottomPropNotifier.RemoveValueChanged();
            pageView.m_LayoutImageRectangleBottomPropNotifier = new PropChangeNotifier(pageView, "LayoutImageRectangleBottom");
            pageView.m_LayoutImageRectangleBottomPropNotifier.ValueChanged += new EventHandler(pageView.notifier_ValueChanged);
            // LayoutImageRectangleLeft <-> ImGearPageDisplay.Layout.ImageRect.Left
            Binding myBindingLayoutImageRectangleLeft = new Binding();
            myBindingLayoutImageRectangleLeft.Source = display.Layout.ImageRect;
            myBindingLayoutImageRectangleLeft.Path = new System.Windows.PropertyPath("Left");
            myBindingLayoutImageRectangleLeft.Mode = BindingMode.TwoWay;
            pageView.ClearValue(PageView.LayoutImageRectangleLeftProperty);
            BindingExpressionBase LayoutImageRectangleLeftBe = BindingOperations.SetBinding(pageView, PageView.LayoutImageRectangleLeftProperty, myBindingLayoutImageRectangleLeft);
            if (pageView.m_LayoutImageRectangleLeftPropNotifier != null)
                pageView.m_LayoutImageRectangleLeftPropNotifier.RemoveValueChanged();
            pageView.m_LayoutImageRectangleLeftPropNotifier = new PropChangeNotifier(pageView, "LayoutImageRectangleLeft");
            pageView.m_LayoutImageRectangleLeftPropNotifier.ValueChanged += new EventHandler(pageView.notifier_ValueChanged);
            // LayoutImageRectangleRight <-> ImGearPageDisplay.Layout.ImageRect.Right
            Binding myBindingLayoutImageRectangleRight = new Binding();
            myBindingLayoutImageRectangleRight.Source = display.Layout.ImageRect;
            myBindingLayoutImageRectangleRight.Path = new System.Windows.PropertyPath("Right");
            myBindingLayoutImageRectangleRight.Mode = BindingMode.TwoWay;
            pageView.ClearValue(PageView.LayoutImageRectangleRightProperty);
            BindingExpressionBase layoutImageRectangleRightBe = BindingOperations.SetBinding(pageView, PageView.LayoutImageRectangleRightProperty, myBindingLayoutImageRectangleRight);
            if (pageView.m_LayoutImageRectangleRightPropNotifier != null)
                pageView.m_LayoutImageRectangleRightPropNotifier.RemoveValueChanged();
            pageView.m_LayoutImageRectangleRightPropNotifier = new PropChangeNotifier(pageView, "LayoutImageRectangleRight");
            pageView.m_LayoutImageRectangleRightPropNotifier.ValueChanged += new EventHandler(pageView.notifier_ValueChanged);
            // LayoutImageRectangleTop <-> ImGearPageDisplay.Layout.ImageRect.Top
            Binding myBindingLayoutImageRectangleTop = new Binding();
            myBindingLayoutImageRectangleTop.Source = display.Layout.ImageRect;
            myBindingLayoutImageRectangleTop.Path = new System.Windows.PropertyPath("Top");
            myBindingLayoutImageRectangleTop.Mode = BindingMode.TwoWay;
            pageView.ClearValue(PageView.LayoutImageRectangleTopProperty);
            BindingExpressionBase layoutImageRectangleTopBe = BindingOperations.SetBinding(pageView, PageView.LayoutImageRectangleTopProperty, myBindingLayoutImageRectangleTop);
            if (pageView.m_LayoutImageRectangleTopPropNotifier != null)
                pageView.m_LayoutImageRectangleTopPropNotifier.RemoveValueChanged();
            pageView.m_LayoutImageRectangleTopPropNotifier = new PropChangeNotifier(pageView, "LayoutImageRectangleTop");
            pageView.m_LayoutImageRectangleTopPropNotifier.ValueChanged += new EventHandler(pageView.notifier_ValueChanged);
            // Resampling <-> ImGearPageDisplay.Resampling.Method
            Binding myBindingResamplingMethod = new Binding();
            // Resampling gets a binding but no notifier, so a change to it raises none of the
            // notifier handlers wired in this method.
            myBindingResamplingMethod.Source = display.Resampling;
            myBindingResamplingMethod.Path = new System.Windows.PropertyPath("Method");
            myBindingResamplingMethod.Mode = BindingMode.TwoWay;
            pageView.ClearValue(PageView.ResamplingProperty);
            BindingOperations.SetBinding(pageView, PageView.ResamplingProperty, myBindingResamplingMethod);
            // The ART page bindings exist only when view access is allowed. When access is denied,
            // the block is skipped, and the ART bound properties and their notifier fields keep
            // whatever they held from the previous display.
            if (isViewAllowed)
            {
                // Inside this block each notifier is created before its binding, the reverse of
                // the order used for the earlier pairs.
                if (pageView.m_ARTPageBoundsBinding != null)
                    pageView.m_ARTPageBoundsBinding.RemoveValueChanged();
                // Watches the view's own ARTPageBounds. This is distinct from
                // m_ARTPageBoundsPropNotifier, which watches the same name on Display.
                pageView.m_ARTPageBoundsBinding = new PropChangeNotifier(pageView, "ARTPageBounds");
                pageView.m_ARTPageBoundsBinding.ValueChanged += new EventHandler(pageView.notifier_ValueChanged);

                Binding myBindingARTPageBounds = new Binding();
                // The whole bounds value is bound here, and its four edges are bound below as
                // separate display properties, each with its own notifier.
                myBindingARTPageBounds.Source = display;
                myBindingARTPageBounds.Path = new System.Windows.PropertyPath("ARTPageBounds");
                myBindingARTPageBounds.Mode = BindingMode.TwoWay;
                pageView.ClearValue(PageView.ARTPageBoundsProperty);
                BindingExpressionBase be_ARTPageBounds = BindingOperations.SetBinding(pageView, PageView.ARTPageBoundsProperty, myBindingARTPageBounds);

                if (pageView.m_ARTPageBoundsBottomBinding != null)
                    pageView.m_ARTPageBoundsBottomBinding.RemoveValueChanged();
                pageView.m_ARTPageBoundsBottomBinding = new PropChangeNotifier(pageView, "ARTPageBoundsBottom");
                pageView.m_ARTPageBoundsBottomBinding.ValueChanged += new EventHandler(pageView.notifier_ValueChanged);

                Binding myBindingARTRectBottom = new Binding();
                myBindingARTRectBottom.Source = display;
                myBindingARTRectBottom.Path = new System.Windows.PropertyPath("ARTPageBoundsBottom");
                myBindingARTRectBottom.Mode = BindingMode.TwoWay;
                pageView.ClearValue(PageView.ARTPageBoundsBottomProperty);
                BindingExpressionBase be1 = BindingOperations.SetBinding(pageView, PageView.ARTPageBoundsBottomProperty, myBindingARTRectBottom);

                if (pageView.m_ARTPageBoundsLeftBinding != null)
                    pageView.m_ARTPageBoundsLeftBinding.RemoveValueChanged();
                pageView.m_ARTPageBoundsLeftBinding = new PropChangeNotifier(pageView, "ARTPageBoundsLeft");
                pageView.m_ARTPageBoundsLeftBinding.ValueChanged += new EventHandler(pageView.notifier_ValueChanged);

                Binding myBindingARTPageBoundsLeft = new Binding();
                myBindingARTPageBoundsLeft.Source = display;
                myBindingARTPageBoundsLeft.Path = new System.Windows.PropertyPath("ARTPageBoundsLeft");
                myBindingARTPageBoundsLeft.Mode = BindingMode.TwoWay;
                pageView.ClearValue(PageView.ARTPageBoundsLeftProperty);
                BindingExpressionBase be_ARTPageBoundsLeft = BindingOperations.SetBinding(pageView, PageView.ARTPageBoundsLeftProperty, myBindingARTPageBoundsLeft);

                if (pageView.m_ARTPageBoundsRightBinding != null)
                    pageView.m_ARTPageBoundsRightBinding.RemoveValueChanged();
                pageView.m_ARTPageBoundsRightBinding = new PropChangeNotifier(pageView, "ARTPageBoundsRight");
                pageView.m_ARTPageBoundsRightBinding.ValueChanged += new EventHandler(pageView.notifier_ValueChanged);

                Binding myBindingARTPageBoundsRight = new Binding();
                myBindingARTPageBoundsRight.Source = display;
                myBindingARTPageBoundsRight.Path = new System.Windows.PropertyPath("ARTPageBoundsRight");
                myBindingARTPageBoundsRight.Mode = BindingMode.TwoWay;
                pageView.ClearValue(PageView.ARTPageBoundsRightProperty);
                BindingExpressionBase be_ARTPageBoundsRight = BindingOperations.SetBinding(pageView, PageView.ARTPageBoundsRightProperty, myBindingARTPageBoundsRight);

                if (pageView.m_ARTPageBoundsTopBinding != null)
                    pageView.m_ARTPageBoundsTopBinding.RemoveValueChanged();
                pageView.m_ARTPageBoundsTopBinding = new PropChangeNotifier(pageView, "ARTPageBoundsTop");
                pageView.m_ARTPageBoundsTopBinding.ValueChanged += new EventHandler(pageView.notifier_ValueChanged);

                Binding myBindingARTPageBoundsTop = new Binding();
                myBindingARTPageBoundsTop.Source = display;
                myBindingARTPageBoundsTop.Path = new System.Windows.PropertyPath("ARTPageBoundsTop");
                myBindingARTPageBoundsTop.Mode = BindingMode.TwoWay;
                pageView.ClearValue(PageView.ARTPageBoundsTopProperty);
                BindingExpressionBase be_ARTPageBoundsTop = BindingOperations.SetBinding(pageView, PageView.ARTPageBoundsTopProperty, myBindingARTPageBoundsTop);

                // The ART page orientation is bound twice, as ARTPageOrientation and as
                // ARTPageOrientationValue, and each has its own notifier.
                if (pageView.m_ARTPageOrientationBinding != null)
                    pageView.m_ARTPageOrientationBinding.RemoveValueChanged();
                pageView.m_ARTPageOrientationBinding = new PropChangeNotifier(pageView, "ARTPageOrientation");
                pageView.m_ARTPageOrientationBinding.ValueChanged += new EventHandler(pageView.notifier_ValueChanged);

                Binding myBindingARTPageOrientation = new Binding();
                myBindingARTPageOrientation.Source = display;
                myBindingARTPageOrientation.Path = new System.Windows.PropertyPath("ARTPageOrientation");
                myBindingARTPageOrientation.Mode = BindingMode.TwoWay;
                pageView.ClearValue(PageView.ARTPageOrientationProperty);
                BindingOperations.SetBinding(pageView, PageView.ARTPageOrientationProperty, myBindingARTPageOrientation);

                if (pageView.m_ARTPageOrientationValueBinding != null)
                    pageView.m_ARTPageOrientationValueBinding.RemoveValueChanged();
                pageView.m_ARTPageOrientationValueBinding = new PropChangeNotifier(pageView, "ARTPageOrientationValue");
                pageView.m_ARTPageOrientationValueBinding.ValueChanged += new EventHandler(pageView.notifier_ValueChanged);

                Binding myBindingARTPageOrientationValue = new Binding();
                myBindingARTPageOrientationValue.Source = display;
                myBindingARTPageOrientationValue.Path = new System.Windows.PropertyPath("ARTPageOrientationValue");
                myBindingARTPageOrientationValue.Mode = BindingMode.TwoWay;
                pageView.ClearValue(PageView.ARTPageOrientationValueProperty);
                BindingExpressionBase myBindingARTPageOrientationValueBe = BindingOperations.SetBinding(pageView, PageView.ARTPageOrientationValueProperty, myBindingARTPageOrientationValue);

                // ARTPageStartIndex is the last of the access-guarded bindings.
                if (pageView.m_ARTPageStartIndexBinding != null)
                    pageView.m_ARTPageStartIndexBinding.RemoveValueChanged();
                pageView.m_ARTPageStartIndexBinding = new PropChangeNotifier(pageView, "ARTPageStartIndex");
                pageView.m_ARTPageStartIndexBinding.ValueChanged += new EventHandler(pageView.notifier_ValueChanged);

                Binding myBindingARTPageStartIndex = new Binding();
                myBindingARTPageStartIndex.Source = display;
                myBindingARTPageStartIndex.Path = new System.Windows.PropertyPath("ARTPageStartIndex");
                myBindingARTPageStartIndex.Mode = BindingMode.TwoWay;
                pageView.ClearValue(PageView.ARTPageStartIndexProperty);
                BindingOperations.SetBinding(pageView, PageView.ARTPageStartIndexProperty, myBindingARTPageStartIndex);
            }

            // Bind notifiers
            if (pageView.m_InputBindingPropNotifier != null)
                pageView.m_InputBindingPropNotifier.RemoveValueChanged();
            // These three notifiers watch Display properties and are rebuilt whether or not view
            // access is allowed.
            pageView.m_InputBindingPropNotifier = new PropChangeNotifier(pageView.Display, "InputBindings");
            pageView.m_InputBindingPropNotifier.ValueChanged += new EventHandler(pageView.notifier_ValueChanged);
            if (pageView.m_BackgroundChangedNotifier != null)
                pageView.m_BackgroundChangedNotifier.RemoveValueChanged();
            // BackgroundChanged is watched separately from the Background notifier set up earlier,
            // and both use the generic handler.
            pageView.m_BackgroundChangedNotifier = new PropChangeNotifier(pageView.Display, "BackgroundChanged");
            pageView.m_BackgroundChangedNotifier.ValueChanged += new EventHandler(pageView.notifier_ValueChanged);
            if (pageView.m_ARTPageInfoChangedNotifier != null)
                pageView.m_ARTPageInfoChangedNotifier.RemoveValueChanged();
            // ARTPageInfoChanged is watched on Display even when the ART bindings above were
            // skipped.
            pageView.m_ARTPageInfoChangedNotifier = new PropChangeNotifier(pageView.Display, "ARTPageInfoChanged");
            pageView.m_ARTPageInfoChangedNotifier.ValueChanged += new EventHandler(pageView.notifier_ValueChanged);

            // Refreshes the view once all subscriptions, notifiers and bindings point at the new
            // display.
            pageView.Update();
        }

        /// <summary>
        /// Detaches and then re-attaches the four display event handlers on the current Display,
        /// then runs BindDisplayEvents, BindLayoutEvents and BindInputEvents. Removing before
        /// adding means a second call on the same display leaves each handler attached once rather
        /// than twice.
        /// </summary>
        private void UnsubscribeEvents()
        {
            // With no Display there is nothing to detach or attach, and the three Bind calls are
            // skipped as well; BindDisplayEvents would otherwise read Display.ARTPage.
            if (Display == null) return;
            Display.PageScrolled -= Display_PageScrolled;
            Display.ScrollChanged -= Display_ScrollChanged;
            Display.PageZoomed -= Display_PageZoomed;
            Display.LUTUpdated -= Display_LUTUpdated;

            // Re-attached right after removal; this is what subscribes the view to a newly
            // assigned display.
            Display.PageScrolled += Display_PageScrolled;
            Display.ScrollChanged += Display_ScrollChanged;
            Display.PageZoomed += Display_PageZoomed;
            Display.LUTUpdated += Display_LUTUpdated;
            // BindDisplayEvents covers the annotation-mark events of the ART page.
            BindDisplayEvents();
            BindLayoutEvents();
            BindInputEvents();
        }

        /// <summary>
        /// Forwards the display's scroll change, with its arguments unchanged, to OnScrollChanged.
        /// </summary>
        private void Display_ScrollChanged(object sender, ImGearScrollChangedEventArgs e)
        {
            OnScrollChanged(e);
        }

        /// <summary>
        /// Subscribes the five annotation-mark handlers to the ART page of the current Display.
        /// Each handler is detached first, so a repeat call does not add it twice.
        /// </summary>
        private void BindDisplayEvents()
        {
            // With no ART page there are no mark events to follow. Otherwise the page must be an
            // ImGearARTPage, because the hard casts below throw on any other type, unlike the as
            // cast used for the old page.
            if (Display.ARTPage == null) return;
            ((ImGearARTPage)Display.ARTPage).MarkChanged -= new ImGearARTMarkEventHandler(PageView_MarkChanged);
            ((ImGearARTPage)Display.ARTPage).MarkAdded -= new ImGearARTMarkEventHandler(PageView_MarkAdded);
            ((ImGearARTPage)Display.ARTPage).MarkRemoved -= new ImGearARTMarkEventHandler(PageView_MarkRemoved);
            ((ImGearARTPage)Display.ARTPage).MarkZOrderChanged -= new ImGearARTMarkEventHandler(PageView_MarkZOrderChanged);
            ((ImGearARTPage)Display.ARTPage).MarkSelectionChanged -= new ImGearARTMarkEventHandler(PageView_MarkSelectionChanged);

            ((ImGearARTPage)Display.ARTPage).MarkChanged += new ImGearARTMarkEventHandler(PageView_MarkChanged);
            ((ImGearARTPage)Display.ARTPage).MarkAdded += new ImGearARTMarkEventHandler(PageView_MarkAdded);
            ((ImGearARTPage)Display.ARTPage).MarkRemoved += new ImGearARTMarkEventHandler(PageView_MarkRemoved);
            ((ImGearARTPage)Display.ARTPage).MarkZOrderChanged += new ImGearARTMarkEventHandler(PageView_MarkZOrderChanged);
            ((ImGearARTPage)Display.ARTPage).MarkSelectionChanged += new ImGearARTMarkEventHandler(PageView_MarkSelectionChanged);
        }
    }
}
