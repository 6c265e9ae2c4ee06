namespace ImageGear.ART.Windows.Controls
{
	using System.Windows;
    using System.Windows.Controls;
	using System.Windows.Input;

	using System;

	using ImageGear.Core;
	using ImageGear.Windows.Controls;

    [Obsolete("This class will be removed from the public API in a future release. The annotation user interface can now be accessed directly through the PageView control by referencing the ImageGear.Windows.Controls.Art.dll assembly.")]
    public class Annotator
	{
		private AnnotatorSettings settings = new AnnotatorSettings();
		private Processor processor;
		private Mode mode;
		private ImGearARTMarkType tool;
		private ImageGear.Windows.Controls.PageView pageView;

		private bool isAggregateSelect;

        /// <summary>
        /// Unlike the public constructor, this one leaves the PageView's context menu in place and
        /// attaches a property editor.
        /// </summary>
        internal Annotator(PageView pageView, IMarkEditor propertyEditor)
        {
            if (pageView == null)
            {
                ImGearException.ThrowError(ImGearErrorCodes.imDataError, "PageView control should not be null.");
            }

            this.pageView = pageView;
            // Input starts with an EditProcessor, but the mode field is not set, so Mode reports
            // the enum's default value until it is assigned.
            this.processor = new EditProcessor(this);
            // Passing null as the old view only subscribes, because nothing is attached yet.
            SubscribeForEvents(null, pageView);

            Editor = propertyEditor;
        }

        [Obsolete("This class will be removed from the public API in a future release. The annotation user interface can now be accessed directly through the PageView control by referencing the ImageGear.Windows.Controls.Art.dll assembly.")]
        /// <summary>
        /// Initializes a new instance of the Annotator class.
        /// </summary>
        /// <param name="pageView">The PageView control for which to create an Annotator instance.</param>
        public Annotator(ImageGear.Windows.Controls.PageView pageView)
		{
            if (pageView == null)
            {
                ImGearException.ThrowError(ImGearErrorCodes.imDataError, "PageView control should not be null.");
            }

			this.pageView = pageView;
            this.pageView.ContextMenu = null;
			this.processor = new EditProcessor(this);
			SubscribeForEvents(null, pageView);
            Editor = null;
		}

		
		

        internal IMarkEditor Editor
        {
            get;
            set;
        }

        // Events
		/// <summary>
		/// Occurs when the user presses the left mouse button inside the Annotator control.
		/// </summary>
		public event ArtMouseButtonEventHandler MouseLeftButtonDown;

		/// <summary>
		/// Occurs when the user releases the left mouse button inside the Annotator control.
		/// </summary>
		public event ArtMouseButtonEventHandler MouseLeftButtonUp;

		/// <summary>
		/// Occurs when the user presses the right mouse button inside the Annotator control.
		/// </summary>
		public event ArtMouseButtonEventHandler MouseRightButtonDown;

		/// <summary>
		/// Occurs when the user releases the right mouse button inside the Annotator control.
		/// </summary>
		public event ArtMouseButtonEventHandler MouseRightButtonUp;

		/// <summary>
		/// Occurs when the user moves the mouse inside the Annotator control.
		/// </summary>
		public event ArtMouseEventHandler MouseMove;

		/// <summary>
		/// Occurs before mark is about to be created. 
		/// </summary>
		public event PreCreateMarkEventHandler PreCreateMark;

		/// <summary>
		/// Occurs before mark is about to be deleted.
		/// </summary>
		public event PreDeleteMarkEventHandler PreDeleteMark;

		/// <summary>
		/// Occurs when mark is about to be modified.
		/// </summary>
		public event ModifyMarkEventHandler ModifyMark;
		
		/// <summary>
		/// Gets or sets the Annotator's settings.
		/// </summary>
		public AnnotatorSettings Settings
		{
			get
			{
				return this.settings;
			}

			set
			{
				this.settings = value;
			}
		}

		/// <summary>
		/// Gets or sets the annotator's mode. 
		/// </summary>
		public Mode Mode
		{
			get
			{
				return mode;
			}

			set
			{
				// Setting the mode always replaces the processor, even when the value is
				// unchanged. The old processor is stopped first, so any drag in progress ends. A
				// value not handled below leaves the stopped processor in place.
				mode = value;
				processor.Stop();

                switch (mode)
                {
                    case Mode.Edit:
                        processor = new EditProcessor(this);
                        break;

                    case Mode.Run:
                        processor = new RunProcessor(this);
                        // Run and View clear the selection and redraw annotations. Edit keeps the
                        // current selection.
                        SelectMark(null, false);
                        if (pageView != null)
                        {
                            pageView.UpdateAnnotations(true);
                        }
                        break;

                    case Mode.View:
                        processor = new ViewProcessor(this);
                        SelectMark(null, false);
                        if (pageView != null)
                        {
                            pageView.UpdateAnnotations(true);
                        }
                        break;
                }
			}
		}

		/// <summary>
		/// Gets or sets the current mark type.
		/// </summary>
		public virtual ImGearARTMarkType Tool
		{
			get
			{
				return tool;
			}

			set
			{
				tool = value;
			}
		}

		/// <summary>
		/// Gets or sets the PageView control associated with this instance of the Annotator class.
		/// </summary>
		public PageView PageView
		{
			get
			{
				return pageView;
			}

			set
			{
                // The old view is detached and the new one attached. Null only detaches. The
                // processor is not recreated here.
                PageView oldPageView = pageView;
                pageView = value;
                SubscribeForEvents(oldPageView, pageView);
			}
		}

		/// <summary>
		/// True while Shift is held on the focused PageView. Right-button presses and releases
		/// reset it.
		/// </summary>
		internal bool IsAggregateSelect
		{
			get
			{
				return isAggregateSelect;
			}
		}

		internal void HandlePreCreateMarkEvent(PreCreateMarkEventArgs args)
		{
            if (this.PreCreateMark != null)
            {
                PreCreateMark(this, args);
            }
		}

		internal void HandlePreDeleteMarkEvent(PreDeleteMarkEventArgs args)
		{
			if (this.PreDeleteMark != null)
            {
				PreDeleteMark(this, args);
            }
		}

		internal void FireModifyEvent(EventArgs args)
		{
			// Arguments of any other type are ignored without raising the event.
			if ((args is ModifyMarkEventArgs) && this.ModifyMark != null)
            {
				this.ModifyMark(this, (ModifyMarkEventArgs)args);
            }

		}

        /// <summary>
        /// Null clears the whole selection. Otherwise the mark is added to the selection. Without a
        /// display or ART page, this returns before touching the editor.
        /// </summary>
        internal void SelectMark(ImGearARTMark markToSelect, bool checkForMultipleSelection)
		{
			if (this.PageView == null || this.PageView.Display == null || this.PageView.Display.ARTPage == null)
				return;

			ImGearARTPage artPage = this.PageView.Display.ARTPage as ImGearARTPage;

			if (markToSelect == null)
			{
				artPage.SelectMarks(false);
			}
			else
			{
				artPage.MarkSelect(markToSelect, true);
			}
			
			if(markToSelect != null && checkForMultipleSelection == true)
			{
				// For example, Shift-selecting a second mark gives a count of 2, so the editor
				// shows no mark. It shows a mark only when exactly one is selected.
				int count = 0;
                foreach (ImGearARTMark mark in artPage)
				{
					if (artPage.MarkIsSelected(mark))
					{
						count++;
					}
				}

				if (this.Editor != null)
				{
					if (count > 1 || count == 0)
					{
                        this.Editor.Mark = null;
					}
					else
					{
                        this.Editor.Mark = markToSelect;
					}
				}
			}
			else
			{
                // Without the multiple-selection check, the editor gets the mark even if other
                // marks stay selected.
                if (this.Editor != null)
                {
                    this.Editor.Mark = markToSelect;
                }
			}
            // The editor gets the current PageView on every call, including when its mark was set
            // to null.
            if (this.Editor != null)
            {
                this.Editor.PageView = PageView;
            }
		}	
	
		/// <summary>
		/// These handlers listen on the PageView, so Shift is only seen while it has keyboard
		/// focus. That is why the view is focused on subscribe and on each press.
		/// </summary>
		private void Annotator_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.LeftShift || e.Key == Key.RightShift)
				this.isAggregateSelect = true;
		}

		private void Annotator_KeyUp(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.LeftShift || e.Key == Key.RightShift)
				this.isAggregateSelect = false;
		}

		private void Annotator_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			Point p = e.GetPosition(PageView);
			// The processor handles the press before subscribers run, so the hit test they receive
			// reflects the page after processing.
			MouseDown(p.X, p.Y, false);
			FireMouseButtonEvent(sender, e, MouseLeftButtonDown);
		}

		private void Annotator_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			Point p = e.GetPosition(PageView);
			MouseUp(p.X, p.Y, false);
			FireMouseButtonEvent(sender, e, MouseLeftButtonUp);
		}

		private void Annotator_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
		{
			Point p = e.GetPosition(PageView);
			// A right click ends aggregate selection even if Shift is still held.
			this.isAggregateSelect = false;
			MouseDown(p.X, p.Y, true);
			FireMouseButtonEvent(sender, e, MouseRightButtonDown);
		}

		private void Annotator_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
		{
			Point p = e.GetPosition(PageView);
			this.isAggregateSelect = false;
			MouseUp(p.X, p.Y, true);
			FireMouseButtonEvent(sender, e, MouseRightButtonUp);
		}

		private void Annotator_MouseMove(object sender, MouseEventArgs e)
		{
			Point p = e.GetPosition(PageView);
			OnMouseMove(p.X, p.Y);
			FireMouseMoveEvent(sender, e);
		}

		/// <summary>
		/// Each handler is removed from the old view before it is added to the new one. Reassigning
		/// the same view therefore does not subscribe twice.
		/// </summary>
		private void SubscribeForEvents(PageView oldView, PageView newView)
		{
			if(oldView != null)
			{
				oldView.KeyDown -= Annotator_KeyDown;
                oldView.KeyUp -= Annotator_KeyUp;
                oldView.MouseLeftButtonDown -= Annotator_MouseLeftButtonDown;
                oldView.MouseLeftButtonUp -= Annotator_MouseLeftButtonUp;
                oldView.MouseRightButtonUp -= Annotator_MouseRightButtonUp;
                oldView.MouseRightButtonDown -= Annotator_MouseRightButtonDown;
                oldView.MouseMove -= Annotator_MouseMove;
			}
			
			if (newView != null)
			{
				newView.KeyDown += Annotator_KeyDown;
                newView.KeyUp += Annotator_KeyUp;
                newView.MouseLeftButtonDown += Annotator_MouseLeftButtonDown;
                newView.MouseLeftButtonUp += Annotator_MouseLeftButtonUp;
                newView.MouseRightButtonUp += Annotator_MouseRightButtonUp;
                newView.MouseRightButtonDown += Annotator_MouseRightButtonDown;
                newView.MouseMove += Annotator_MouseMove;

				newView.Focus();
			}   
		}

        private void FireMouseButtonEvent(object sender, MouseButtonEventArgs e, ArtMouseButtonEventHandler handler)
        {
			// Hit testing runs only when someone subscribed. A negative index means no mark is
			// under the pointer, and the handler gets a null mark.
			if(handler != null)
			{
				Point p = e.GetPosition(PageView);
				int index = processor.HitTest(p.X, p.Y);
				ImGearARTMark mark = null;
				if (index >= 0)
				{
					mark = processor.Page.MarkGet(index);
				}

				handler(sender, new ArtMouseButtonEventArgs(mark, e));
			}
		}

		private void FireMouseMoveEvent(object sender, MouseEventArgs e)
		{
			if (this.MouseMove != null)
			{
				Point p = e.GetPosition(PageView);
				int index = processor.HitTest(p.X, p.Y);
				ImGearARTMark mark = null;
				if (index >= 0)
				{
					mark = processor.Page.MarkGet(index);
				}

				this.MouseMove(sender, new ArtMouseEventArgs(mark, e));
			}
		}

        private void MouseDown(double pointX, double pointY, bool isRightButton)
		{
    		// Focus is taken before the guards, so Shift tracking works even when the press is
    		// ignored.
    		PageView.Focus();

			// A press is dropped silently unless there is a processor with a PageView, a page and
			// a display.
			if (processor == null)
                {
                    return;
                }	
				
			if (processor.PageView == null || processor.Page == null)
                {
                    return;
                }
            if (processor.PageView.Display == null)
                {
                    return;
                } 
			
            processor.MouseDown(pointX, pointY, isRightButton);
		}

        private void MouseUp(double pointX, double pointY, bool isRightButton)
		{
			// These are the same guards as MouseDown, without taking focus.
			if (processor == null)
				return;			
			if (processor.PageView == null || processor.Page == null)
				return;
            if (processor.PageView.Display == null)
                return;
			
            processor.MouseUp(pointX, pointY, isRightButton);
		}

        private void OnMouseMove(double pointX, double pointY)
		{
			if (processor == null)
				return;			
			if (processor.PageView == null || processor.Page == null)
				return;
            if (processor.PageView.Display == null)
                return;
			
            processor.MouseMove(pointX, pointY);
		}

		// Events delegates
		/// <summary>
		/// Represents the method that handles the MouseLeftButtonDown, MouseLeftButtonUp, MouseRightButtonDown, MouseRightButtonUp events of the Annotator class.
		/// </summary>
		/// <param name="sender">Contains a reference to the Annotator instance that raised the event.</param>
		/// <param name="e">The event arguments.</param>
		public delegate void ArtMouseButtonEventHandler(object sender, ArtMouseButtonEventArgs e);

		/// <summary>
		/// Represents the method that handles the MouseMove events of the Annotator class.
		/// </summary>
		/// <param name="sender">Contains a reference to the Annotator instance that raised the event.</param>
		/// <param name="e">The event arguments.</param>
		public delegate void ArtMouseEventHandler(object sender, ArtMouseEventArgs e);

		/// <summary>
		/// Represents the method that handles the ModifyMark events of the Annotator class.
		/// </summary>
		/// <param name="sender">Contains a reference to the Annotator instance that raised the event.</param>
		/// <param name="e">Contains information about the ModifyMark event.</param>
		public delegate void ModifyMarkEventHandler(object sender, ModifyMarkEventArgs e);

		/// <summary>
		/// Represents the method that handles the PreCreateMark event of the Annotator class.
		/// </summary>
		/// <param name="sender">Contains a reference to the Annotator instance that raised the event.</param>
		/// <param name="e">Contains information about the PreCreateMark event.</param>
        public delegate void PreCreateMarkEventHandler(object sender, PreCreateMarkEventArgs e);

		/// <summary>
		/// Represents the method that handles the PreDeleteMark event of the Annotator class.
		/// </summary>
		/// <param name="sender">Contains a reference to the Annotator instance that raised the event.</param>
		/// <param name="e">Contains information about the PreDeleteMark event.</param>
		public delegate void PreDeleteMarkEventHandler(object sender, PreDeleteMarkEventArgs e);
	}
}
