#pragma warning disable 0108
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Resources;
using System.Windows.Threading;

using ImageGear.Core;
using ImageGear.Display;
using ImageGear.Formats;
using ImageGear.ART;


//! <summary>
//! The ImageGear WPF Controls namespace contains the custom WPF render controls, annotation 
//! (mark) rendering and interface services, WPF Mouse Tools, and other special purpose controls that 
//! were designed specifically to support ImageGear image and annotation rendering and user interface 
//! needs.
//! </summary>
namespace ImageGear.Windows.Controls
{
	//! <summary>
	//! Displays an image and its annotations.
	//! </summary>
	//! <remarks>
	//! ImGearPageView is a WPF user control that is used to display an image or image sequence and annotations.
	//! You must provide the image by setting the Page or Display properties.
	//! <para>
	//! The top level Toolkit namespace object, ImGear, can be used to license the toolkit and to specify the 
	//! location of the ImageGear DLLs so that they can be loaded dynamically.
	//! </para>
	//! <para>
	//! ImGearPageView can only be instantiated once per page.  You can, however, display the same page 
	//! multiple times by setting the Page or Display properties of additional ImGearPageView objects to the 
	//! same ImGearPage which contains the image.
	//! After instantiating an ImGearPageView object and setting the Page properties (at a minimum), you 
	//! can bind the object to your window or panel using WPF methods and call the ImGearPageView.Update 
	//! method to display the page.  For example, you can call the ImGearPageView.Update method (or If 
	//! ImGearPageView.UpdateMode property is ImGearUpdateMode.Immediate, you don't need to call the
	//! ImGearPageView.Update method) from the SelectionChanged event from an ImGearMouseToolSelectObject 
	//! object.
	//! </para>
	//! <para>
	//! ImGearPageView objects support multiple scaling modes that enable you to display an image at its 
	//! native size, fit the width or height of the image to the window (with or without scroll bars), 
	//! fit the image proportionally to the width or the height, scale the image up or down so that it fits
	//! the window, zoom (scale) by a percentage of the actual size, or zoom (scale) by factor related to
	//! pixels per inch.  Each of these scaling features are controlled by properties available from
	//! ImGearPageView objects.
	//! </para> 
	//! <para> 
	//! ImGearPageView objects fully support annotations (including annotation mouse tools, object selection 
	//! and manipulation, gestures, and groups) in addition to image rendering.
	//! </para>
	//! </remarks>
	//!
	//!  <example>
	//! <para>This example demonstrates how to set up an ImGearPageView object. 
	//! For full examples see the ImageGear for .NET Sample Browser.</para>
	//! <h4>C#</h4>
	//! -\source cs PageViewExample1.cs
	//! 
	//! <h4> Visual Basic </h4>
	//! -\source vb PageViewExample1.vb
	//! </example>
	public partial class PageView : Control, IImGearScrollableView, IImGearCommandManager
	{
		#region ImageGear.Controls.PageView (.Net only)

		#region methods
		private void ImGearPageView_KeyDown(object sender, KeyEventArgs e)
		{
			if (MouseTool == ImGearMouseTool.SelectMark)
			{
				if (AnnotationsAreAvailable())
				{
					// If annotation access is denied, modifier tracking is skipped silently, but
					// keyboard navigation below still runs.
					try
					{
						// handle shift keys
						if ((Key.LeftShift == e.Key) || (Key.RightShift == e.Key))
						{
							SetShiftKeyPressed(true);
						}

						// handle ctrl keys
						if ((Key.LeftCtrl == e.Key) || (Key.RightCtrl == e.Key))
						{
							SetControlKeyPressed(true);
						}
					}
					catch (ImageGear.ART.ImGearARTAccessDeniedException)
					{
					}
				}
			}


			// Handle navigation
			if (!e.Handled)
			{
				// This reads the live keyboard state, not the Ctrl flag tracked for mark
				// selection.
				bool Ctrl = ((int)Keyboard.Modifiers & (int)ModifierKeys.Control) == (int)ModifierKeys.Control;
				Orientation orient = Orientation.Vertical;
				// ThumbTrack serves as "no navigation key". Any other key leaves it unchanged and
				// skips the scroll below.
				ScrollEventType evnt = ScrollEventType.ThumbTrack;
				switch (e.Key)
				{
					case Key.Up:
						evnt = ScrollEventType.SmallDecrement;
						break;
					case Key.Down:
						evnt = ScrollEventType.SmallIncrement;
						break;
					case Key.Left:
						orient = Orientation.Horizontal;
						evnt = ScrollEventType.SmallDecrement;
						break;
					case Key.Right:
						orient = Orientation.Horizontal;
						evnt = ScrollEventType.SmallIncrement;
						break;
					case Key.PageUp:
						evnt = ScrollEventType.LargeDecrement;
						break;
					case Key.PageDown:
						evnt = ScrollEventType.LargeIncrement;
						break;
					case Key.Home:
						// Plain Home and End scroll horizontally to the first or last column. With
						// Ctrl they scroll vertically to the top or bottom.
						if (!Ctrl)
						{
							orient = Orientation.Horizontal;
						}
						evnt = ScrollEventType.First;
						break;
					case Key.End:
						if (!Ctrl)
						{
							orient = Orientation.Horizontal;
						}
						evnt = ScrollEventType.Last;
						break;
					default:
						break;
				}

				if (ScrollEventType.ThumbTrack != evnt)
				{
					ScrollBar element;
					double val;
					if (Orientation.Horizontal == orient)
					{
						element = ElementHorizontalScrollBar;
						val = GetInterestedValue(element, evnt);
						// A ScrollBar raises Scroll only on user interaction, so after setting
						// Value the handler is called directly to move the view.
						ElementHorizontalScrollBar.Value = val;
						ElementHorizontalScrollBar_Scroll(ElementHorizontalScrollBar, new ScrollEventArgs(evnt, val));
					}
					else
					{
						element = ElementVerticalScrollBar;
						val = GetInterestedValue(element, evnt);
						ElementVerticalScrollBar.Value = val;
						ElementVerticalScrollBar_Scroll(ElementVerticalScrollBar, new ScrollEventArgs(evnt, val));
					}
					// Marking the key handled stops any further handling of a scroll key.
					e.Handled = true;
				}
			}
		}

		private void ImGearPageView_KeyUp(object sender, KeyEventArgs e)
		{

			// Releases are tracked under the same conditions as presses in KeyDown.
			if (MouseTool == ImGearMouseTool.SelectMark)
			{
				if (AnnotationsAreAvailable())
				{
					try
					{
						// handle shift keys
						if ((Key.LeftShift == e.Key) || (Key.RightShift == e.Key))
						{
							SetShiftKeyPressed(false);
						}
						// handle ctrl keys
						if ((Key.LeftCtrl == e.Key) || (Key.RightCtrl == e.Key))
						{
							SetControlKeyPressed(false);
						}
					}
					catch (ImageGear.ART.ImGearARTAccessDeniedException)
					{
					}
				}
			}
		}

		/// <summary>
		/// Returns the scroll bar value after a step, clamped to the bar's range. For example,
		/// Value 95 with LargeChange 10 and Maximum 100 gives 100, and Value 3 with SmallChange 5
		/// and Minimum 0 gives 0.
		/// </summary>
		static double GetInterestedValue(ScrollBar Scroller, ScrollEventType evnt)
		{
			double returnValue = Scroller.Value;
			switch (evnt)
			{
				case ScrollEventType.LargeDecrement:
					returnValue -= Scroller.LargeChange;
					break;
				case ScrollEventType.LargeIncrement:
					returnValue += Scroller.LargeChange;
					break;
				case ScrollEventType.SmallDecrement:
					returnValue -= Scroller.SmallChange;
					break;
				case ScrollEventType.SmallIncrement:
					returnValue += Scroller.SmallChange;
					break;
				case ScrollEventType.First:
					returnValue = Scroller.Minimum;
					break;
				case ScrollEventType.Last:
					returnValue = Scroller.Maximum;
					break;
				case ScrollEventType.ThumbPosition:
				case ScrollEventType.ThumbTrack:
				default:
					break;
			}

			returnValue = Math.Max(Math.Min(returnValue, Scroller.Maximum), Scroller.Minimum);
			return returnValue;
		}

		private void ImGearPageView_SizeChanged(object sender, SizeChangedEventArgs e)
		{
			// Both canvases are sized to the client rectangle, then a layout-only redraw follows.
			ImGearRectangle rect = ClientRectangle;
			if (null != ElementCanvas)
			{
				ElementCanvas.Width = rect.Width;
				ElementCanvas.Height = rect.Height;
			}
			if (null != ElementInProgressMarkCanvas)
			{
				ElementInProgressMarkCanvas.Width = rect.Width;
				ElementInProgressMarkCanvas.Height = rect.Height;
			}
			Update(true);
		}

		private void ElementHorizontalScrollBar_Scroll(object sender, ScrollEventArgs e)
		{
			if (null != Display)
			{
				// The cast truncates fractional positions, so 12.7 is passed as 12.
				Display.HandleScroll(this, ImGearScrollBarType.Horizontal, (int)e.NewValue);
			}
		}

		private void ElementVerticalScrollBar_Scroll(object sender, ScrollEventArgs e)
		{
			if (null != Display)
			{
				Display.HandleScroll(this, ImGearScrollBarType.Vertical, (int)e.NewValue);
			}
		}
		#endregion

		#region image methods
		//! <summary>
		//! Gets or sets whether the ImGearPageView control responds immediately to changes in the image.
		//! </summary>
		//!
		//! <value>
		//! An ImGearUpdateMode object that specifies whether the ImGearPageView responds immediately to changes
		//! in the image or whether it may wait for an explicit Update call.
		//! </value>
		//! <remarks>
		//! Specifies whether the ImGearPageView control responds immediately to changes in the image or whether it
		//! may wait for an explicit Update call. If ImGearUpdateMode.Automatic, then the ImGearPageView control
		//! responds immediately to changes in the image.
		//! If UpdateMode is ImGearUpdateMode.Automatic, changes in the layout will update the display. If 
		//! you make a change to the image that you want reflected in the display, however, AND you want
		//! it reflected in the display immediately, you must call ImGearPageView.Update.
		//! If UpdateMode is ImGearUpdateMode.Manual, you must call ImGearPageView.Update to refresh the display.
		//! </remarks>
		public ImGearUpdateMode UpdateMode
		{
			get
			{
				return FE;
			}
			set
			{
				FE = value;
			}
		}

		/// <summary>
		/// Only Automatic mode redraws on request. In Manual mode nothing happens until Update is
		/// called.
		/// </summary>
		void TI()
		{
			if (ImGearUpdateMode.Automatic == UpdateMode)
			{
				Update();
			}
		}
		void UI(bool updateLayoutOnly)
		{
			if (ImGearUpdateMode.Automatic == UpdateMode)
			{
				UpdateAnnotations(updateLayoutOnly);
			}
		}
		//! <summary>
		//! Updates the canvas by rendering the displayed page and its annotations.
		//! </summary>
		//! <remarks>
		//! Schedules a redraw of the page represented by the Display property, using the current
		//! image and annotation scale settings.
		//! </remarks>
		public void Update()
		{
			// Update() always asks for a full content redraw, not just the layout.
			Update(false);
		}

		//! <summary>
		//! Updates the canvas by rendering the displayed page and its annotations.
		//! </summary>
		//! <remarks>
		//! Schedules a redraw of the page represented by the Display property. If updateLayoutOnly is false,
		//! the scale settings are told to render the content again rather than only its layout.
		//! </remarks>
		public void Update(bool updateLayoutOnly)
		{
			// Only a full request changes the flag. Update(true) leaves it alone, so it never
			// downgrades a full redraw that is already requested.
			if (!updateLayoutOnly)
			{
				if (this.ImageScaleSettings is ImGearWpfDisplayScaleSettings)
				{
					(this.ImageScaleSettings as ImGearWpfDisplayScaleSettings).UpdateLayoutOnly = updateLayoutOnly;
				}
				if (this.AnnotationScaleSettings is ImGearWpfDisplayScaleSettings)
				{
					(this.AnnotationScaleSettings as ImGearWpfDisplayScaleSettings).UpdateLayoutOnly = updateLayoutOnly;
				}
			}

			if (null != Display)
			{
				Display.HandleUpdate(this);
			}

			// H marks a redraw already queued on the dispatcher, so repeated calls before it runs
			// produce a single UpdateImage pass. HandleUpdate above still runs on every call.
			bool update = H;
			if (!update)
			{
				if (null != this.Display)
				{
					H = true;
					DispatcherOperation op = base.Dispatcher.BeginInvoke(DispatcherPriority.Render, new Action<object>(UpdateImage), this);
				}
			}
		}

		private void UpdateImage(object args)
		{
			// The flag is cleared before drawing, so a request made during or after this pass
			// queues a new one instead of being dropped.
			H = false;
			if (null != Display)
			{
				if (null != ElementCanvas)
				{

					ImGearRenderSettings renderSettings = new ImGearRenderSettings();
					renderSettings.DrawImage = true;
					renderSettings.DrawAnnotations = true;
					renderSettings.ImageScaleSettings = ImageScaleSettings;
					renderSettings.AnnotationScaleSettings = AnnotationScaleSettings;

					// The handle size and in-progress marks are applied only when the page has
					// annotations and they can be used.
					if ((null != Display.ARTPage) && AnnotationsAreAvailable())
					{
						SetMouseToolSettings(ref renderSettings);
						renderSettings.UpdateInProgressMarks = true;
					}
					this.Display.DrawToCanvas(this, ElementCanvas, renderSettings);
				}
			}
			// After each pass the shared scale settings fall back to layout-only, so the next pass
			// redraws only the layout unless Update(false) asks for full content again.
			if (this.ImageScaleSettings is ImGearWpfDisplayScaleSettings)
			{
				(this.ImageScaleSettings as ImGearWpfDisplayScaleSettings).UpdateLayoutOnly = true;
			}
			if (this.AnnotationScaleSettings is ImGearWpfDisplayScaleSettings)
			{
				(this.AnnotationScaleSettings as ImGearWpfDisplayScaleSettings).UpdateLayoutOnly = true;
			}

			// KD is raised at the end of every pass, even when there was no Display or canvas to
			// draw.
			if (null != KD)
			{
				// notify subscribers when update is complete
				KD(this, new EventArgs());
			}
		}

		/// <summary>
		/// The handle size is left unchanged when there are no mouse tool or annotation settings.
		/// </summary>
		private void SetMouseToolSettings(ref ImGearRenderSettings renderSettings)
		{
			// set active handle size to inprogress drawing marks
			if (null != MouseToolSettings)
			{
				if (null != MouseToolSettings.Annotation)
				{
					renderSettings.ActiveHandleSize = MouseToolSettings.Annotation.HandleSize;
				}
			}
		}
		#endregion

		#region annotation methods
		internal ImGearARTPage GetDisplayArtPage()
		{
			// Returns null when there is no overlay display, or when that display has no inner
			// display.
			if ((null == J) || (null == J.InternalUseOnly()))
			{
				return null;
			}
			else
			{
				// only do this if presentation display is ImGearPageDisplay
				return (ImGearARTPage)(((ImGearPageDisplay)J.InternalUseOnly()).ARTPage);
			}
		}

		//! <summary>
		//! Gets or sets the mark currently in progress.  Set this property to null to remove the mark from display.
		//! </summary>
		//!
		//! <value>
		//! An ImGearARTMark object that specifies the mark currently in progress. Set this property to null to
		//! remove the mark from display.
		//! </value>
		//! <remarks>
		//! Gets or sets the mark currently in progress.  Set this property to null to remove the mark from display.
		//! </remarks>
		public ImGearARTMark InProgressMark
		{
			get
			{
				ImGearARTMark result = null;
				if (!AnnotationsAreAvailable())
				{
					return result;
				}

				if (null != GetDisplayArtPage())
				{
					// Index 0 is the single in-progress mark the setter adds, or nothing if the
					// page is empty.
					result = GetDisplayArtPage().MarkGet(0);
				}
				return result;
			}
			set
			{
				if (!AnnotationsAreAvailable())
				{
					return;
				}

				if (null != GetDisplayArtPage())
				{
					// always remove all marks
					GetDisplayArtPage().RemoveMarks();
					if (null != value)
					{
						GetDisplayArtPage().AddMark(value, ImGearARTCoordinatesType.Image);
					}
					UpdateInProgressMark(true);
				}
			}
		}

		internal void UpdateInProgressMark(bool updateLayoutOnly)
		{
			if (null != J)
			{
				// K is false only for a full request with WPF annotation scale settings. In every
				// other case the in-progress mark is redrawn as layout only.
				K = true;
				if (!updateLayoutOnly && this.AnnotationScaleSettings is ImGearWpfDisplayScaleSettings)
				{
					K = updateLayoutOnly;
				}
				// No pending flag is checked here, so each call queues its own in-progress redraw.
				DispatcherOperation op = base.Dispatcher.BeginInvoke(DispatcherPriority.Render, new Action<object>(UpdateInProgressMarkImage), this);
			}
		}

		private void UpdateInProgressMarkImage(object args)
		{
			I = false;
			if (null !=  J)
			{
				ImGearRenderSettings renderSettings = new ImGearRenderSettings();
				renderSettings.DrawImage = false;
				renderSettings.ImageScaleSettings = new ImGearNativeDisplayScaleSettings();
				renderSettings.DrawAnnotations = true;
				renderSettings.AnnotationScaleSettings = AnnotationScaleSettings;

				// The caller's UpdateLayoutOnly value is saved and put back afterwards, so K
				// affects only this draw and not the main canvas passes.
				bool layoutOnly = true;
				if (renderSettings.AnnotationScaleSettings is ImGearWpfDisplayScaleSettings)
				{
					layoutOnly = (renderSettings.AnnotationScaleSettings as ImGearWpfDisplayScaleSettings).UpdateLayoutOnly;
					(renderSettings.AnnotationScaleSettings as ImGearWpfDisplayScaleSettings).UpdateLayoutOnly = K;
				}

				// The overlay display takes the main display's page, layout, orientation, zoom and
				// scroll, so the in-progress mark lines up with the page drawn underneath.
				J.Page = this.Display.Page;

				// update layout
				J.Layout.Alignment.Horizontal = this.Display.Layout.Alignment.Horizontal;
				J.Layout.Alignment.Vertical = this.Display.Layout.Alignment.Vertical;
				J.Layout.AspectRatio.Fixed = this.Display.Layout.AspectRatio.Fixed;
				J.Layout.AspectRatio.Value = this.Display.Layout.AspectRatio.Value;
				J.Layout.ClipRect.Bottom = this.Display.Layout.ClipRect.Bottom;
				J.Layout.ClipRect.Right = this.Display.Layout.ClipRect.Right;
				J.Layout.ClipRect.Top = this.Display.Layout.ClipRect.Top;
				J.Layout.ClipRect.Left = this.Display.Layout.ClipRect.Left;
				J.Layout.DeviceRect.Bottom = this.Display.Layout.DeviceRect.Bottom;
				J.Layout.DeviceRect.Right = this.Display.Layout.DeviceRect.Right;
				J.Layout.DeviceRect.Top = this.Display.Layout.DeviceRect.Top;
				J.Layout.DeviceRect.Left = this.Display.Layout.DeviceRect.Left;
				J.Layout.ImageRect.Bottom = this.Display.Layout.ImageRect.Bottom;
				J.Layout.ImageRect.Right = this.Display.Layout.ImageRect.Right;
				J.Layout.ImageRect.Top = this.Display.Layout.ImageRect.Top;
				J.Layout.ImageRect.Left = this.Display.Layout.ImageRect.Left;
				J.Layout.FitMode = this.Display.Layout.FitMode;
				J.Orientation.Value = this.Display.Orientation.Value;
				(((ImGearPageDisplay)J.InternalUseOnly()).ARTPage as ImGearARTPage).Orientation.Value = (this.Display.ARTPage as ImGearARTPage).Orientation.Value;
				// update zoom
				J.UpdateZoomFrom(this.Display.GetZoomInfo(this));

				// update scroll
				J.UpdateScrollFrom(this, this.Display.GetScrollInfo(this));

				// draw to canvas
				J.DrawToCanvas(this, ElementInProgressMarkCanvas, renderSettings);
				if (this.AnnotationScaleSettings is ImGearWpfDisplayScaleSettings)
				{
					(this.AnnotationScaleSettings as ImGearWpfDisplayScaleSettings).UpdateLayoutOnly = layoutOnly;
				}
			}
		}

		public void UpdateAnnotations(bool updateLayoutOnly)
		{
			if (!updateLayoutOnly)
			{
				if (this.AnnotationScaleSettings is ImGearWpfDisplayScaleSettings)
				{
					(this.AnnotationScaleSettings as ImGearWpfDisplayScaleSettings).UpdateLayoutOnly = updateLayoutOnly;
				}
			}
			bool update = I;
			if (!update)
			{
				if (null != this.Display)
				{
					I = true;
					DispatcherOperation op = base.Dispatcher.BeginInvoke(DispatcherPriority.Render, new Action<object>(UpdateAnnotationsImage), this);
				}
			}
		}

		private void UpdateAnnotationsImage(object args)
		{
			I = false;
			if (null != Display)
			{
				ImGearRenderSettings renderSettings = new ImGearRenderSettings();
				renderSettings.DrawImage = false;
				renderSettings.ImageScaleSettings = new ImGearNativeDisplayScaleSettings();
				renderSettings.DrawAnnotations = true;
				renderSettings.AnnotationScaleSettings = AnnotationScaleSettings;
				
				if (null != Display.ARTPage)
				{
					if (AnnotationsAreAvailable())
					{
						// set active handle size for marks in progress
						SetMouseToolSettings(ref renderSettings);
						renderSettings.UpdateInProgressMarks = true;
					}
				}

				// draw to canvas
				Display.DrawToCanvas(this, ElementCanvas, renderSettings);

				// As in UpdateImage, the annotation settings go back to layout-only once the
				// annotations are drawn.
				if (this.AnnotationScaleSettings is ImGearWpfDisplayScaleSettings)
				{
					(this.AnnotationScaleSettings as ImGearWpfDisplayScaleSettings).UpdateLayoutOnly = true;
				}
			}
		}
		#endregion
		#endregion
	}

}
