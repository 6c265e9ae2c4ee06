using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using ImageGear.Core;
using ImageGear.Display;

namespace ImageGear.Windows.Forms
{
	/// <summary>
	///		Summary description for PageView.
	/// </summary>
	public class ImGearPageView : System.Windows.Forms.UserControl, IImGearScrollableView
	{
		#region Events and Delegates

        /// <summary>
        /// the delegate type declaration that provides symmetry to the
        /// AfterDraw delegate reference (page.Draw).
        /// </summary>
        /// <param name="graphics">
        /// the canvas object.
        /// </param>
		public delegate void AfterDraw(System.Drawing.Graphics graphics);


        /// <summary>
        /// occurs after page contents are drawn
        /// </summary>
        public event EventHandler<ImGearAfterDrawEventArgs> AfterDrawEvent;

        /// <summary>
        /// The callback receives the current scroll info by ref. Whatever it leaves in it is
        /// applied to the display.
        /// </summary>
        public delegate void DelegatePageCalculate(ref ImGearScrollInfo scrollInfo);

		#endregion

        /// <summary>
        /// The Win32 key-down message. Only key-down messages are scrolled here.
        /// </summary>
        private const int WM_KEYDOWN = 256;

		System.ComponentModel.Container components = null;
		private System.Windows.Forms.HScrollBar horzScrollBar;
		private System.Windows.Forms.VScrollBar vertScrollBar;
		private ImageGear.Display.ImGearPageDisplay pageDisplay = null;

		private bool m_bPaintExceptionOccurred = false;
		private ImGearPageView.AfterDraw m_AfterDrawFunc = null;

		public void RegisterAfterDraw(ImGearPageView.AfterDraw callback)
		{
			// Replaces any earlier callback rather than adding to it. Passing null removes it.
			m_AfterDrawFunc = callback;
		}

		private bool m_bHorzScrollBarEnabled = true;
		private bool m_bVertScrollBarEnabled = true;

		private bool m_bOkToResetExceptionState = true;

		private object updateLock = new object();

		#region Properties

        /// <summary>
        /// Gets/sets the ImGearPageDisplay object that contains methods and
        /// properties that allow you to draw over the page (on the canvas).
        /// </summary>
		public ImGearPageDisplay Display
		{
			get 
			{ 
				return pageDisplay;
			}
			set
			{
				if (pageDisplay != null)
					pageDisplay.ScrollChanged -= new ImageGear.Display.ImGearScrollChangedEventHandler(pageDisplay_ScrollChanged);
				pageDisplay = value;
                if (pageDisplay != null)
                {
                    // Removing before adding keeps a single subscription when the same display is
                    // assigned more than once.
                    pageDisplay.ScrollChanged -= new ImageGear.Display.ImGearScrollChangedEventHandler(pageDisplay_ScrollChanged);
                    pageDisplay.ScrollChanged += new ImageGear.Display.ImGearScrollChangedEventHandler(pageDisplay_ScrollChanged);
                }
			}
		}

		/// <summary>
		/// Arrow steps are in scroll-position units and are applied only when BindArrowKeyScrolling
		/// is true.
		/// </summary>
		private int nVerticalArrowIncerment = 1;
		private int nHorizontalArrowIncrement = 1;
        private bool bBindArrowKeyScrolling = false;
        private ImGearScrollComponentInfo m_HorizontalScrollInfo;
        private ImGearScrollComponentInfo m_VerticalScrollInfo;
        private bool m_UseConfiguredScrollbarIncrements = false;

        /// <summary>
        /// gets/sets the number of pixels by which the vertical scroll bar is moved 
        /// when the up or down arrow keys are pressed
        /// </summary>
        public int VerticalArrowIncerment
		{
			get { return nVerticalArrowIncerment; }
			set { nVerticalArrowIncerment = value; }
		}

        /// <summary>
        /// gets/sets the number of pixels by which the horizontal scroll bar is moved
        /// when the left or right arrow keys are pressed
        /// </summary>
        public int HorizontalArrowIncerment
		{
			get { return nHorizontalArrowIncrement; }
			set { nHorizontalArrowIncrement = value; }
		}

        /// <summary>
        /// gets/sets whether navigation is bound to the arrow keys
        /// </summary>
        public bool BindArrowKeyScrolling
        {
            get { return bBindArrowKeyScrolling; }
            set { bBindArrowKeyScrolling = value; }
        }

        /// <summary>
        /// These defaults apply only while UseConfiguredScrollbarIncrements is true. Small steps
        /// default to 1.0 Absolute and large steps to 1.0 Relative.
        /// </summary>
        private ImGearScrollBarIncrement m_HorizontalSmallChange = new ImGearScrollBarIncrement(1.0, ImGearScrollBarIncrementType.Absolute);
        private ImGearScrollBarIncrement m_HorizontalLargeChange = new ImGearScrollBarIncrement(1.0, ImGearScrollBarIncrementType.Relative);
        private ImGearScrollBarIncrement m_VerticalSmallChange = new ImGearScrollBarIncrement(1.0, ImGearScrollBarIncrementType.Absolute);
        private ImGearScrollBarIncrement m_VerticalLargeChange = new ImGearScrollBarIncrement(1.0, ImGearScrollBarIncrementType.Relative);

        /// <summary>
        /// Gets the amount of individual dots/pixels  to move when the user uses the left or right arrows 
        /// to navigate the image or page.
        /// 
        /// For relative (the default behavior for smallchange) and refers to the percentage
        /// of the visible screen to move with a single click of the scrollbar arrows.
        /// 
        /// For absolute, changes refers to picture or image logical pixels. With logical pixels, changes might be 100
        /// dots for 100 pixels, 200 dots for 100 pixels, and so on. 
        /// </summary>
        public ImGearScrollBarIncrement HorizontalSmallChange
        {
            get { return m_HorizontalSmallChange; }
        }

        /// <summary>
        /// Gets the amount of individual dots/pixels  to move when the user uses the left or right scrollbar 
        /// to navigate the image or page.
        /// 
        /// For relative (the default behavior for largechange) and refers to the percentage
        /// of the visible screen to move with a single click of the scrollbar arrows.
        /// 
        /// For absolute, changes refers to picture or image logical pixels. With logical pixels, changes might be 100
        /// dots for 100 pixels, 200 dots for 100 pixels, and so on. 
        /// </summary>
        public ImGearScrollBarIncrement HorizontalLargeChange
        {
            get { return m_HorizontalLargeChange; }
        }

        /// <summary>
        /// Gets the amount of individual dots/pixels  to move when the user uses the up or down arrows 
        /// to navigate the image or page.
        /// 
        /// For relative (the default behavior for smallchange) and refers to the percentage
        /// of the visible screen to move with a single click of the scrollbar arrows.
        /// 
        /// For absolute, changes refers to picture or image logical pixels. With logical pixels, changes might be 100
        /// dots for 100 pixels, 200 dots for 100 pixels, and so on. 
        /// </summary>
        public ImGearScrollBarIncrement VerticalSmallChange
        {
            get { return m_VerticalSmallChange; }
        }

        /// <summary>
        /// Gets the amount of individual dots/pixels  to move when the user uses the up or down scrollbar 
        /// to navigate the image or page.
        /// 
        /// For relative (the default behavior for largechange) and refers to the percentage
        /// of the visible screen to move with a single click of the scrollbar arrows.
        /// 
        /// For absolute, changes refers to picture or image logical pixels. With logical pixels, changes might be 100
        /// dots for 100 pixels, 200 dots for 100 pixels, and so on. 
        /// </summary>
        public ImGearScrollBarIncrement VerticalLargeChange
        {
            get { return m_VerticalLargeChange; }
        }

        /// <summary>
        /// Gets/Sets the whether to use the members m_HorizontalSmallChange, m_HorizontalLargeChange,
        /// m_VerticalSmallChange and m_VerticalLargeChange instead of the current
        /// default behavior of updating the scrollbar logic based on current 
        /// parameters and/or image state.
        /// </summary>
        public bool UseConfiguredScrollbarIncrements
        {
            get
            {
                return m_UseConfiguredScrollbarIncrements;
            }
            set
            {
                m_UseConfiguredScrollbarIncrements = value;
            }
        }

        DelegatePageCalculate dNotifyPageUp;
        DelegatePageCalculate dNotifyPageDown;

        /// <summary>
        /// Gets/Sets the delegate notification variable for the page up logic. This variable should be set
        /// to your callback function for navigating up when you use the scroll tab.
        /// </summary>
        public DelegatePageCalculate NotifyPageUp
        {
            get { return dNotifyPageUp; }
            set { dNotifyPageUp = value; }
        }

        /// <summary>
        /// Gets/Sets the delegate notification variable for the page down logic. This variable should be set
        /// to your callback function for navigating down when you use the scroll tab.
        /// </summary>
        public DelegatePageCalculate NotifyPageDown
        {
            get { return dNotifyPageDown; }
            set { dNotifyPageDown = value; }
        }

        /// <summary>
        /// Binds arrow keys to correspond to corresponding scollbar behavior. For example, keyup increments the vert arrow
        /// incriment etc.
        /// </summary>
        /// <param name="msg">Message.</param>
        /// <param name="keyData">Key pressed.</param>
        /// <returns>Whether message succeeded or not.</returns>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			bool bReturn = false;
			if (WM_KEYDOWN == msg.Msg && pageDisplay != null)
			{
				// Every key is treated as handled unless a case below clears bReturn. Arrow keys
				// are therefore consumed even when BindArrowKeyScrolling is false, and never reach
				// base.ProcessCmdKey. keyData includes modifiers, so Shift+Left and similar
				// combinations fall to default.
				bReturn = true;
				ImGearScrollInfo scrollInfo;
                switch ( keyData )
				{
					case Keys.Left:
                        if (bBindArrowKeyScrolling)
                        {
                            scrollInfo = pageDisplay.GetScrollInfo(this);
                            // The position is moved by the configured step and handed back to the
                            // display. The result is not clamped here.
                            scrollInfo.Horizontal.Pos -= nHorizontalArrowIncrement;
                            pageDisplay.UpdateScrollFrom(this, scrollInfo);
                        }
						break;
					case Keys.Right:
                        if (bBindArrowKeyScrolling)
                        {
                            scrollInfo = pageDisplay.GetScrollInfo(this);
                            scrollInfo.Horizontal.Pos += nHorizontalArrowIncrement;
                            pageDisplay.UpdateScrollFrom(this, scrollInfo);
                        }
						break;
					case Keys.Up:
                        if (bBindArrowKeyScrolling)
                        {
                            scrollInfo = pageDisplay.GetScrollInfo(this);
                            scrollInfo.Vertical.Pos -= nVerticalArrowIncerment;
                            pageDisplay.UpdateScrollFrom(this, scrollInfo);
                        }
						break;
					case Keys.Down:
                        if (bBindArrowKeyScrolling)
                        {
                            scrollInfo = pageDisplay.GetScrollInfo(this);
                            scrollInfo.Vertical.Pos += nVerticalArrowIncerment;
                            pageDisplay.UpdateScrollFrom(this, scrollInfo);
                        }
						break;  
					case Keys.PageDown:
                        // Page keys pass on to base handling when no callback is set. Otherwise
                        // the callback edits a copy of the current scroll info, and that copy is
                        // applied.
                        if (NotifyPageDown != null)
                        {
                            scrollInfo = pageDisplay.GetScrollInfo(this);
                            dNotifyPageDown(ref scrollInfo);
                            pageDisplay.UpdateScrollFrom(this, scrollInfo);
                        }
                        else
                            bReturn = false;
                        break;
					case Keys.PageUp:
                        if (NotifyPageUp != null)
                        {
                            scrollInfo = pageDisplay.GetScrollInfo(this);
                            dNotifyPageUp(ref scrollInfo);
                            pageDisplay.UpdateScrollFrom(this, scrollInfo);

                        }
                        else
                            bReturn = false;
                        break;

					default:
						bReturn = false;
						break;
				}
			}

            // After handling a key, the display is refreshed and the control invalidated. Only
            // unhandled keys go to the base class.
            if (bReturn)
            {
                Update();
                return bReturn;
            }
            else
            {
                return base.ProcessCmdKey(ref msg, keyData);
            }
		}

        /// <summary>
        /// Gets or sets the page to be displayed and manipulated by the ImGearPageView object 
        /// (the drawing surface or canvas).
        /// </summary>
		public ImGearPage Page
		{
			get
			{
				if (pageDisplay == null)
					return null;

				return pageDisplay.Page;
			}
			set
			{
				if (pageDisplay == null)
				{
					// The first non-null page creates the display and subscribes to its scroll
					// changes. Assigning null while there is no display leaves the display null.
					if (value != null)
					{
						pageDisplay = 
							new ImGearPageDisplay(value);
						pageDisplay.ScrollChanged +=
							new ImGearScrollChangedEventHandler(pageDisplay_ScrollChanged);
					}
				}
				else
				{
					pageDisplay.Page = value;
				}
				// A paint exception is recorded in OnPaint. The next Page assignment clears the
				// flag and resets the control's state, so painting can resume with the new page.
				if (m_bPaintExceptionOccurred)
				{
					m_bPaintExceptionOccurred = false;
					ResetExceptionState();
				}
			}
		}

		private void ResetExceptionState()
		{
			if (!m_bOkToResetExceptionState) return;

			try
			{
				// Calls Control's non-public SetState by reflection, clearing the given state
				// flag. Any failure, such as a missing member or denied access, switches
				// m_bOkToResetExceptionState off, so later calls return at once instead of
				// retrying.
				typeof(Control).InvokeMember(
					"SetState",
					System.Reflection.BindingFlags.Instance | 
					System.Reflection.BindingFlags.InvokeMethod | 
					System.Reflection.BindingFlags.NonPublic, 
					null, 
					this, 
					new object[] { 0x00400000, false });

			}
			catch (Exception)
			{
				m_bOkToResetExceptionState = false;
			}
		}

		#endregion

        /// <summary>
        /// Create new ImGearPageView and call InitializeComponent().
        /// </summary>
		public ImGearPageView() 
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
            
			// This call provides smooth resizing when attacked to visual container.
			this.SetStyle(ControlStyles.ResizeRedraw, true);
            this.SetStyle(ControlStyles.Opaque, false);
            // The bars stay hidden until the display reports their visibility through
            // ScrollChanged.
            horzScrollBar.Visible = false;
            vertScrollBar.Visible = false;
		}

		private void pageDisplay_ScrollChanged(object sender, ImageGear.Display.ImGearScrollChangedEventArgs e)
		{
			switch (e.ScrollChangeType)
			{
				case ImageGear.Display.ImGearScrollChangeType.Enabled:
					switch (e.ScrollBarType)
					{
						case ImageGear.Display.ImGearScrollBarType.Horizontal:
						{
							// A bar disabled through EnableScrollBar stays disabled. Enabled
							// changes from the display are applied only while the control's own
							// flag allows them.
							if (m_bHorzScrollBarEnabled)
								horzScrollBar.Enabled = e.IsEnabled;
						}
							break;
						case ImageGear.Display.ImGearScrollBarType.Vertical:
						{
							if (m_bVertScrollBarEnabled)
								vertScrollBar.Enabled = e.IsEnabled;
						}
							break;
					}
					break;
				case ImageGear.Display.ImGearScrollChangeType.Update:
					((IImGearScrollableView)this).SetScrollParams(
						e.ScrollBarType, e.ScrollInformation, e.Redraw);
					break;
				case ImageGear.Display.ImGearScrollChangeType.Visibility:
					switch (e.ScrollBarType)
					{
						case ImageGear.Display.ImGearScrollBarType.Horizontal:
							horzScrollBar.Visible = e.IsVisible;
							break;
						case ImageGear.Display.ImGearScrollBarType.Vertical:
							vertScrollBar.Visible = e.IsVisible;
							break;
					}
					break;
			}
		}

		#region Component Designer generated code
		
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.horzScrollBar = new System.Windows.Forms.HScrollBar();
            this.vertScrollBar = new System.Windows.Forms.VScrollBar();
            this.SuspendLayout();
            // 
            // horzScrollBar
            // 
            this.horzScrollBar.Location = new System.Drawing.Point(0, 136);
            this.horzScrollBar.Name = "horzScrollBar";
            this.horzScrollBar.Size = new System.Drawing.Size(136, 16);
            this.horzScrollBar.TabIndex = 0;
            this.horzScrollBar.Resize += new System.EventHandler(this.ImGearPageView_Resize);
            this.horzScrollBar.Scroll += new System.Windows.Forms.ScrollEventHandler(this.sbHorz_Scroll);
            this.horzScrollBar.ValueChanged += new System.EventHandler(this.ImGearPageView_SBValueChanged);
            // 
            // vertScrollBar
            //  
            this.vertScrollBar.Location = new System.Drawing.Point(136, 0);
            this.vertScrollBar.Name = "vertScrollBar";
            this.vertScrollBar.Size = new System.Drawing.Size(16, 136);
            this.vertScrollBar.TabIndex = 1;
            this.vertScrollBar.Scroll += new System.Windows.Forms.ScrollEventHandler(this.sbVert_Scroll);
            this.vertScrollBar.ValueChanged += new System.EventHandler(this.ImGearPageView_SBValueChanged);
            // 
            // ImGearPageView
            // 
            this.Controls.Add(this.vertScrollBar);
            this.Controls.Add(this.horzScrollBar);
            this.Name = "ImGearPageView";
            this.Resize += new System.EventHandler(this.ImGearPageView_Resize);
            this.ResumeLayout(false);

        }
		#endregion
		#endregion


        /// <summary>
        /// Updates the window.  Use this method to update the window when page contents change.
        /// </summary>
        public void Update()
		{
			// Overlapping Update calls are serialized, so the display's update and the
			// invalidation happen as one step.
			lock(updateLock)
			{
				if (pageDisplay != null)
				{
					pageDisplay.HandleUpdate(this);
				}	
				Invalidate();
			}
		}

        /// <summary>
        /// Updates the window.  Use this method to update the window when page contents change.
        /// </summary>
        public void Update(IImGearRectangle updateRect)
        {
            lock (updateLock)
            {
                if (pageDisplay != null)
                {
                    pageDisplay.HandleUpdate(this);
                }
                // Only a rectangle with positive width and height narrows the repaint. A null or
                // empty rectangle invalidates the whole control.
                if (updateRect != null && updateRect.Width > 0 && updateRect.Height > 0)
                {
                    Invalidate(new Rectangle(updateRect.Left, updateRect.Top, updateRect.Width, updateRect.Height));
                }
                else
                {
                    Invalidate();
                }
            }
        }


        private void sbVert_Scroll(object sender, ScrollEventArgs e)
		{
			if (pageDisplay != null)
			{
				pageDisplay.HandleScroll(this, ImGearScrollBarType.Vertical, e.NewValue);
			}
		}

		private void sbHorz_Scroll(object sender, ScrollEventArgs e)
		{
			if (pageDisplay != null)
			{
				pageDisplay.HandleScroll(this, ImGearScrollBarType.Horizontal, e.NewValue);			
			}
		}

		#region Windows.Forms Event Handlers

		protected override void OnPaint(PaintEventArgs e)
		{

			try
			{
				if (pageDisplay != null)
				{
                    // With a display, the page covers the whole surface, so background erasing is
                    // turned off. Without one, Opaque is off and the background is filled
                    // explicitly.
                    this.SetStyle(ControlStyles.Opaque, true);
                    Rectangle rect = e.ClipRectangle;
                    if (!rect.IsEmpty)
					    e.Graphics.SetClip(rect);
                    
                    pageDisplay.DrawEx(this, e.Graphics, true);
                 
                    if (horzScrollBar.Visible && vertScrollBar.Visible)
                    {
                        System.Drawing.Size parentSize = this.Size;
                        System.Drawing.Size vScrollBarSize = this.vertScrollBar.Size;
                        System.Drawing.Size hScrollBarSize = this.horzScrollBar.Size;
                        int hScroll = hScrollBarSize.Height;
                        int vScroll = vScrollBarSize.Width;

                        using (SolidBrush brush = new SolidBrush(BackColor))
                            e.Graphics.FillRectangle(brush, hScrollBarSize.Width, vScrollBarSize.Height,
                                hScrollBarSize.Height, vScrollBarSize.Width);
                    }

                    // Callers draw last, on top of the page. The registered callback runs before
                    // AfterDrawEvent, and both get the same Graphics.
                    if (m_AfterDrawFunc != null)
                        m_AfterDrawFunc(e.Graphics);

                    if (AfterDrawEvent != null)
                        AfterDrawEvent(this, new ImGearAfterDrawEventArgs(e.Graphics));
                }
                else
                {
                    this.SetStyle(ControlStyles.Opaque, false);
                    using (SolidBrush brush = new SolidBrush(BackColor))
                        e.Graphics.FillRectangle(brush, 0, 0, Width, Height);
                    base.OnPaint(e);
                }
			}
			catch (Exception)
			{
				// Records the failure for the next Page assignment and then rethrows. The
				// exception is never swallowed here.
				m_bPaintExceptionOccurred = true;
				throw;
			}
		}

        private void ImGearPageView_SBValueChanged(object sender, System.EventArgs e)
        {
            // Scroll subscribers receive null event args from here.
            this.OnScroll(null);
        }

		private void ImGearPageView_Resize(object sender, System.EventArgs e)
		{      
            HandleResizeEvent(e);
		}
        private void HandleResizeEvent(System.EventArgs e)
		{
			// Get the parent's size
			System.Drawing.Size parentSize = this.Size;
			System.Drawing.Size vScrollBarSize = this.vertScrollBar.Size;
			System.Drawing.Size hScrollBarSize = this.horzScrollBar.Size;
			// A hidden bar takes no space from the other one. For example, with a 400x300 control
			// and 17-pixel bars, the horizontal bar sits at y 283 and is 383 wide, and the
			// vertical bar sits at x 383 and is 283 high.
			int hScroll = hScrollBarSize.Height;
			int vScroll = vScrollBarSize.Width;

			if (!horzScrollBar.Visible)
				hScroll = 0;
			if (!vertScrollBar.Visible)
				vScroll = 0;


            // horizontal 
            horzScrollBar.Location = new System.Drawing.Point(
                0,  // left
				parentSize.Height - hScrollBarSize.Height);                     // Top
			// Setting this size raises horzScrollBar.Resize, which is wired back to this handler.
			// The re-entry ends because the second pass assigns the same size.
			horzScrollBar.Size = new System.Drawing.Size(
				parentSize.Width - vScroll,         // Horizontal width
				hScrollBarSize.Height);             // height

             // vertical
			vertScrollBar.Location = new System.Drawing.Point(
				parentSize.Width - vertScrollBar.Width, // left
				0);     // top
            vertScrollBar.Size = new System.Drawing.Size(
				vertScrollBar.Width,                // Vertical width
				parentSize.Height - hScroll);	    // height

            // Raises Scroll after every relayout so listeners see the new geometry.
            this.ImGearPageView_SBValueChanged(this, e);
		}
		#endregion

        #region explicit interface implementations

        #region IImGearScrollableView Members
        bool IImGearScrollableView.IsScrollBarVisible(
            ImageGear.Display.ImGearScrollBarType scrollBarType)
        {
            bool bVisible = false;
            switch (scrollBarType)
            {
                case ImageGear.Display.ImGearScrollBarType.Horizontal:
                    bVisible = horzScrollBar.Visible;
                    break;
                case ImageGear.Display.ImGearScrollBarType.Vertical:
                    bVisible = vertScrollBar.Visible;
                    break;
            }
            return bVisible;
        }

        bool IImGearScrollableView.IsScrollBarEnabled(
            ImageGear.Display.ImGearScrollBarType scrollBarType)
        {
            bool bEnabled = false;
            switch (scrollBarType)
            {
                case ImageGear.Display.ImGearScrollBarType.Horizontal:
                    // A bar counts as enabled only when both the bar itself and the control's own
                    // flag are on.
                    bEnabled = (horzScrollBar.Enabled && m_bHorzScrollBarEnabled);
                    break;
                case ImageGear.Display.ImGearScrollBarType.Vertical:
                    bEnabled = (vertScrollBar.Enabled && m_bVertScrollBarEnabled);
                    break;
            }
            return bEnabled;
        }

        void IImGearScrollableView.ShowScrollBar(ImageGear.Display.ImGearScrollBarType scrollBarType, bool state)
        {
            switch (scrollBarType)
            {
                case ImageGear.Display.ImGearScrollBarType.Horizontal:
                    horzScrollBar.Visible = state;
                    if (Display != null)
                    {
                        ImGearScrollInfo scrollInfo = Display.GetScrollInfo(this);
                        // true maps to AlwaysVisible and false to Disabled, so the display's mode
                        // matches the bar's visibility.
                        scrollInfo.Horizontal.Mode =
                            state ?
                            ImGearScrollBarModes.AlwaysVisible :
                            ImGearScrollBarModes.Disabled;
                        Display.UpdateScrollFrom(this, scrollInfo);
                    }
                    break;
                case ImageGear.Display.ImGearScrollBarType.Vertical:
                    vertScrollBar.Visible = state;
                    if (Display != null)
                    {
                        ImGearScrollInfo scrollInfo = Display.GetScrollInfo(this);
                        scrollInfo.Vertical.Mode =
                            state ?
                            ImGearScrollBarModes.AlwaysVisible :
                            ImGearScrollBarModes.Disabled;
                        Display.UpdateScrollFrom(this, scrollInfo);
                    }
                    break;
            }
            Update();
            this.HandleResizeEvent(null);
        }

        public void ShowScrollBar(ImGearScrollBarType scrollBarType, ImGearScrollBarModes scrollMode)
        {
            switch (scrollBarType)
            {
                case ImGearScrollBarType.Horizontal:
                    // AlwaysVisible leaves the current visibility to the display. Any other mode
                    // shows the bar unless the mode is Disabled.
                    if (scrollMode != ImGearScrollBarModes.AlwaysVisible)
                        horzScrollBar.Visible = scrollMode != ImGearScrollBarModes.Disabled;
                    if (Display != null)
                    {
                        ImGearScrollInfo scrollInfo = Display.GetScrollInfo(this);
                        scrollInfo.Horizontal.Mode = scrollMode;
                        Display.UpdateScrollFrom(this, scrollInfo);
                    }
                    break;
                case ImGearScrollBarType.Vertical:
                    if (scrollMode != ImGearScrollBarModes.AlwaysVisible)
                        vertScrollBar.Visible = scrollMode != ImGearScrollBarModes.Disabled;
                    if (Display != null)
                    {
                        ImGearScrollInfo scrollInfo = Display.GetScrollInfo(this);
                        scrollInfo.Vertical.Mode = scrollMode;
                        Display.UpdateScrollFrom(this, scrollInfo);
                    }
                    break;
            }
            // Visibility may have changed, so the bars are laid out again after the display is
            // updated.
            Update();
            this.HandleResizeEvent(null);
        }

        public void EnableScrollBar(ImGearScrollBarType scrollBarType, bool state)
        {
            switch (scrollBarType)
            {
                case ImageGear.Display.ImGearScrollBarType.Horizontal:
                    // Disabling takes effect on the bar at once. Enabling only lifts the block:
                    // the bar's Enabled is set later by pageDisplay_ScrollChanged, and Update is
                    // called to refresh the display.
                    m_bHorzScrollBarEnabled = state;
                    // reset the scroll bar
                    if (!state)
                        horzScrollBar.Enabled = state;
                    else
                        this.Update();
                    break;
                case ImageGear.Display.ImGearScrollBarType.Vertical:
                    m_bVertScrollBarEnabled = state;
                    if (!state)
                        vertScrollBar.Enabled = state;
                    else
                        this.Update();
                    break;
            }
        }

        ImGearSize IImGearScrollableView.GetScrollBarDimensions(
            ImageGear.Display.ImGearScrollBarType scrollBarType)
        {
            // An unknown bar type reports a size of 0 x 0.
            System.Drawing.Size size = new Size(0, 0);
            switch (scrollBarType)
            {
                case ImageGear.Display.ImGearScrollBarType.Horizontal:
                    size = horzScrollBar.Size;
                    break;
                case ImageGear.Display.ImGearScrollBarType.Vertical:
                    size = vertScrollBar.Size;
                    break;
            }
            ImGearSize dims = new ImGearSize();
            dims.cX = size.Width;
            dims.cY = size.Height;
            return dims;
        }

        ImGearRectangle IImGearScrollableView.ClientRectangle
        {
            get

            {
                ImGearRectangle rect = new ImGearRectangle();

                System.Drawing.Size parentSize = this.Size;

                // Coordinates are inclusive, so Right is Width - 1. For example, a width of 500
                // with a visible 17-pixel vertical bar gives a Right of 482. Both edges are
                // clamped at 0 when the control is smaller than its bars.
                rect.Left = 0;
                rect.Top = 0;
                rect.Right = parentSize.Width - 1;
                rect.Bottom = parentSize.Height - 1;

                if (horzScrollBar.Visible)
                {
                    rect.Bottom -= horzScrollBar.Size.Height;
                }
                if (rect.Bottom < 0)
                {
                    rect.Bottom = 0;
                }

                if (vertScrollBar.Visible)
                {
                    rect.Right -= vertScrollBar.Size.Width;

                }
                if (rect.Right < 0)
                {
                    rect.Right = 0;
                }

                return rect;
            }
        }

        void IImGearScrollableView.SetScrollParams(
            ImageGear.Display.ImGearScrollBarType scrollBarType,
            ImageGear.Display.ImGearScrollInfo scrollInfo, bool redraw)
        {
            switch (scrollBarType)
            {
                case ImageGear.Display.ImGearScrollBarType.Horizontal:
                    {
                        if (!UseConfiguredScrollbarIncrements)
                        {
                            // Maximum, then Minimum, then Value, so Value is checked against the
                            // new range and not the old one. LargeChange follows the display's
                            // Page, and SmallChange is fixed at 1.
                            horzScrollBar.Maximum = scrollInfo.Horizontal.Max;
                            horzScrollBar.Minimum = scrollInfo.Horizontal.Min;
                            horzScrollBar.Value = scrollInfo.Horizontal.Pos;
                            horzScrollBar.LargeChange = scrollInfo.Horizontal.Page;
                            horzScrollBar.SmallChange = 1;

                        }
                        else
                        {
                            // The bar's own values are rescaled in this mode, so the display's
                            // unscaled info is kept here. GetScrollParams hands that back instead
                            // of reading the bar.
                            m_HorizontalScrollInfo = scrollInfo.Horizontal;
                            ImGearPageView.UpdateScrollBar(horzScrollBar,
                                                       m_HorizontalLargeChange, m_HorizontalSmallChange,
                                                       scrollInfo.Horizontal);
                        }


                    }
                    break;
                case ImageGear.Display.ImGearScrollBarType.Vertical:
                    {
                        if (!UseConfiguredScrollbarIncrements)
                        {

                            vertScrollBar.Maximum = scrollInfo.Vertical.Max;
                            vertScrollBar.Minimum = scrollInfo.Vertical.Min;
                            vertScrollBar.Value = scrollInfo.Vertical.Pos;
                            vertScrollBar.LargeChange = scrollInfo.Vertical.Page;
                            vertScrollBar.SmallChange = 1;
                        }
                        else
                        {
                            m_VerticalScrollInfo = scrollInfo.Vertical;
                            ImGearPageView.UpdateScrollBar(vertScrollBar,
                                                       m_VerticalLargeChange, m_VerticalSmallChange,
                                                       scrollInfo.Vertical);
                        }


                    }
                    break;
            }
            // Repaint is left to the display's request, so several parameter updates can share one
            // redraw.
            if (redraw)
                this.Invalidate();
        }

        void IImGearScrollableView.GetScrollParams(
            ImageGear.Display.ImGearScrollBarType scrollBarType,
            ref ImageGear.Display.ImGearScrollInfo scrollInfo)
        {
            switch (scrollBarType)
            {
                case ImageGear.Display.ImGearScrollBarType.Horizontal:
                    {
                        if (!UseConfiguredScrollbarIncrements)
                        {
                            scrollInfo.Horizontal.Max = horzScrollBar.Maximum;
                            scrollInfo.Horizontal.Min = horzScrollBar.Minimum;
                            scrollInfo.Horizontal.Pos = horzScrollBar.Value;
                            scrollInfo.Horizontal.Page = horzScrollBar.LargeChange;
                        }
                        else
                        {
                            // Returns the stored info unchanged. Before the first SetScrollParams
                            // in this mode, it is the field's default value.
                            scrollInfo.Horizontal = m_HorizontalScrollInfo;
                        }
                    }
                    break;
                case ImageGear.Display.ImGearScrollBarType.Vertical:
                    {
                        if (!UseConfiguredScrollbarIncrements)
                        {
                            scrollInfo.Vertical.Max = vertScrollBar.Maximum;
                            scrollInfo.Vertical.Min = vertScrollBar.Minimum;
                            scrollInfo.Vertical.Pos = vertScrollBar.Value;
                            scrollInfo.Vertical.Page = vertScrollBar.LargeChange;
                        }
                        else
                        {
                            scrollInfo.Vertical = m_VerticalScrollInfo;
                        }

                    }
                    break;
            }
        }

        /// <summary>
        /// Reshapes a scrollbar from the display's range using the configured increments. In
        /// Absolute mode the top is max = Max - Page + 1, and then LargeChange is added. For
        /// example, with Max 1000, Page 200 and a LargeChange of 50, max is 801 and Maximum becomes
        /// 851. In Relative mode the top is Max times the large increment's Value, truncated to
        /// int.
        /// </summary>
        private static void UpdateScrollBar(ScrollBar scrollBar,
                                             ImGearScrollBarIncrement largeIncrement,
                                             ImGearScrollBarIncrement smallIncrement,
                                             ImGearScrollComponentInfo scrollInfo)
        {
            bool bMaxIsIncrement = (largeIncrement.ValueType ==
                ImGearScrollBarIncrementType.Absolute);

            int max = scrollInfo.Max - scrollInfo.Page + 1;
            scrollBar.Maximum = bMaxIsIncrement ? max :
                (int)(scrollInfo.Max * largeIncrement.Value);
            scrollBar.Minimum = scrollInfo.Min;
            // Value must lie within Minimum..Maximum or the scrollbar throws, so the range is set
            // before it.
            scrollBar.Value = scrollInfo.Pos;
            scrollBar.LargeChange = (int)largeIncrement.GetScrollValue(scrollInfo.Page);
            scrollBar.SmallChange = (int)smallIncrement.GetScrollValue(scrollInfo.Page);

            if (bMaxIsIncrement)
            {
                scrollBar.Maximum += scrollBar.LargeChange;
            }

            // ScrollBar reports LargeChange capped to the range (Maximum - Minimum + 1), so
            // raising Maximum can raise the value read back. The loop runs until Maximum - max is
            // at least the current LargeChange.
            while (((scrollBar.Maximum - max)
                < scrollBar.LargeChange))
            {
                scrollBar.Maximum = scrollBar.LargeChange + max;
            }
            // Trims any excess so Maximum always ends at max + LargeChange or max + LargeChange +
            // 1. For example, Maximum 900 with max 801 and LargeChange 50 gives 900 - 48 = 852.
            if ((scrollBar.LargeChange + max)
                < (scrollBar.Maximum - 1))
            {
                max = scrollBar.Maximum - (scrollBar.LargeChange + max) - 1;
                scrollBar.Maximum = scrollBar.Maximum - max;
            }
        }

        #endregion
        #endregion
    }

    /// <summary>
    /// class that provides additional information to the AfterDrawEvent 
    /// </summary>
    public class ImGearAfterDrawEventArgs : EventArgs
    {
        private Graphics m_graphics;

        /// <summary>
        /// gets the drawing surface (the canvas).
        /// </summary>
        public Graphics graphics
        {
            get { return m_graphics;  }
        }

        /// <summary>
        /// Create a new ImGearAfterDrawEventArgs object.
        /// </summary>
        /// <param name="graphics">
        /// The graphics object that indicates the drawing surface.
        /// </param>
        public ImGearAfterDrawEventArgs( Graphics graphics)
        {
            m_graphics = graphics;

        }
    }//class ImGearAfterDrawEventArgs

}
