/*
 * Hosts content controls in a scrolling panel that fills this user control, and keeps one set of
 * layout settings for them: drag, resize, grid size, lock, show grid, snap and shadow. The
 * settings live in a ControlHelper and a shadow flag. Each property setter updates that store and
 * then copies the value to existing ContentControl children that have Options. AddContent and the
 * load handler copy the whole set to children as they arrive. Two arrange methods size and place
 * the children in a row or a column, based on the panel bounds, and most methods swallow
 * exceptions.
 */
namespace GalraNo.ServiceManager.Console.Controls
{
	using System;
	using System.Drawing;
	using System.Collections;
	using System.ComponentModel;
	using System.Windows.Forms;
	using GalraNo.Controls.WinForms.Common;

	public class ContentArea : System.Windows.Forms.UserControl
	{
		//=========================================================================
		public ContentArea()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			// _panel comes from its field initializer, so it already exists here. It is added
			// after InitializeComponent and brought to front, so it covers the designer's flow
			// panel, which is also hidden below.
			this.Controls.Add(_panel);
			_panel.Dock = DockStyle.Fill;
			_panel.AutoScroll = true;
			_panel.BackColor = Color.Transparent;
			_panel.BringToFront();
			_panel.Padding = new Padding(0);
			_mainFlowPanel.Visible = false;

			_panel.Scroll += new ScrollEventHandler(OnScroll);
			_panel.MouseClick += new MouseEventHandler(OnMouseClick);
			_panel.MouseMove += new MouseEventHandler(OnMouseMove);

			// _contentArea aliases _panel, and every content method works on this panel's Controls
			// rather than the user control's own.
			_contentArea = _panel;
			_contentArea.Paint += new PaintEventHandler(_contentArea_Paint);

			this.DoubleBuffered = true;
		}

		#region *** Event Handlers ***

		private void _contentArea_Paint(object sender, PaintEventArgs e)
		{
		}

		/// <summary>
		/// Applies the current settings to children already in the panel when the control loads;
		/// children added later get them from AddContent.
		/// </summary>
		private void OnLoad(object sender, EventArgs e)
		{
			try
			{				
				// set control options
				foreach (Control c in _contentArea.Controls)
				{
					SetControlOptions(c);					
				}				
			}
			catch (Exception) { }
		}

		private void OnScroll(object sender, ScrollEventArgs e)
		{
			try
			{
				this.Invalidate();
			}
			catch (Exception) { }
		}

		private void OnMouseClick(object sender, MouseEventArgs e)
		{
			try
			{
				// Calls the inherited UserControl.OnMouseClick, so a click on the panel raises
				// this control's MouseClick event, with coordinates still relative to the panel.
				OnMouseClick(e);
			}
			catch (Exception) { }
		}

		private void OnMouseMove(object sender, MouseEventArgs e)
		{
		}

		#endregion

		//=====================================================================
		#region *** Public Methods ***

		/// <summary>
		/// Add content to content area
		/// </summary>
		/// <param name="c"></param>
		public void AddContent(Control c)
		{
			try
			{
				// WinForms docks controls from the back of the z-order to the front, so docking to
				// Top and then bringing the control to front makes it dock last, below the content
				// added before it.
				c.Dock = DockStyle.Top;
				_contentArea.Controls.Add(c);
				c.BringToFront();
				SetControlOptions(c);
			}
			catch (Exception) { }
		}

		/// <summary>
		/// Remove content 
		/// </summary>
		/// <param name="c"></param>
		public void RemoveContent(Control c)
		{
			try
			{
				// The control is detached but not disposed, so the caller keeps ownership; Clear
				// below behaves the same way for all children.
				_contentArea.Controls.Remove(c);
			}
			catch (Exception) { }
		}

		/// <summary>
		/// Method for clearing all content area controls
		/// </summary>
		public void Clear()
		{
			try
			{
				_contentArea.Controls.Clear();
			}
			catch (Exception) { }
		}

		/// <summary>
		/// Method for updating the content area control options
		/// </summary>
		private void SetControlOptions()
		{
			try
			{
				if (_contentArea.Controls.Count == 0) return;

				// iterate through controls
				foreach (ContentControl c in _contentArea.Controls)
				{					
					SetControlOptions(c);					
				}
			}
			catch (Exception) { }
		}

		private void SetControlOptions(Control x)
		{
			try
			{
				// Only ContentControl children with non-null Options take settings. Any other
				// child is left untouched, including its shadow flag.
				if (!(x is ContentControl)) return;

				ContentControl c = (ContentControl)x;

				if (c.Options == null) return;

				// force drawing of shadows on or off in all panels
				c.DrawShadow = _bDrawShadow;

				c.Options.AllowDrag = _controlHelper.AllowDrag;
				c.Options.AllowResize = _controlHelper.AllowResize;
				c.Options.GridSize = _controlHelper.GridSize;
				c.Options.Lock = _controlHelper.Lock;
				c.Options.ShowDragGrid = _controlHelper.ShowDragGrid;
				c.Options.SnapToGrid = _controlHelper.SnapToGrid;
			}
			catch (Exception) { }
		}

		/// <summary>
        /// Arrange the content area vertically
		/// </summary>
		public void AutoArrangeVertically()
		{
			try
			{
				// Lays the children side by side in one row, each with the full panel height.
				int iControlCount = _contentArea.Controls.Count;

				if (iControlCount == 0) return;

				int 
					iMarginSize = 0, // must be >= 0
					iControlWidth, iControlHeight, 
					iX, iY;

				// Division binds before subtraction, so this is width minus margin/count, which is
				// the full width while the margin is 0.
				iControlWidth = _contentArea.Bounds.Width - iMarginSize / _contentArea.Controls.Count;
				iControlHeight = _contentArea.Bounds.Height - iMarginSize;
				
				// Equal integer share per child: 783 pixels over 3 children gives 261 each, at x =
				// 0, 261 and 522; any remainder pixels stay empty.
				iControlWidth = (iControlWidth/_contentArea.Controls.Count) - iMarginSize;
				iControlHeight = iControlHeight - iMarginSize;

				iX = iMarginSize;
				iY = iMarginSize;

				foreach (Control c in _contentArea.Controls)
				{
					// Clearing Dock lets the Width, Height and Location set below take effect;
					// otherwise the dock would size and place the control.
					c.Dock = DockStyle.None;
					// When AllowResize is false, the computed share is replaced by this child's
					// own size, so x advances by each child's own width.
					if (!AllowResize) 
					{
						iControlWidth = c.Width;
						iControlHeight = c.Height;
					}
					c.Width = iControlWidth;
					c.Height = iControlHeight;						

					c.Location = new Point(iX, iY);

					iX += iControlWidth;
				}
			}
			catch (Exception) { }				            
		}

		/// <summary>
		/// Arrange the content area horizontally
		/// </summary>
		public void AutoArrangeHorizontally()
		{
			try
			{
				int iControlCount = _contentArea.Controls.Count;

				if (iControlCount == 0) return;

				int 
					iMarginSize = 0, // must be >= 0
					iControlWidth, iControlHeight, 
					x, y;

				iControlWidth = _contentArea.Bounds.Width - iMarginSize;
				iControlHeight = _contentArea.Bounds.Height - iMarginSize / _contentArea.Controls.Count;

				iControlWidth = iControlWidth - iMarginSize;
				// Stacks the children in one column at full width: 652 pixels of height over 4
				// children gives 163 each, at y = 0, 163, 326 and 489.
				iControlHeight = (iControlHeight / _contentArea.Controls.Count) - iMarginSize;

				x = iMarginSize;
				y = iMarginSize;

				foreach (Control c in _contentArea.Controls)
				{
					// When AllowResize is false, each child keeps its own size and y advances by
					// its own height.
					if (!AllowResize) 
					{
						iControlWidth = c.Width;
						iControlHeight = c.Height;
					}

					c.Width = iControlWidth;
					c.Height = iControlHeight;						

					c.Location = new Point(x, y);

					y += iControlHeight;
				}
			}
			catch (Exception) { }	
		}
		#endregion

		//=========================================================================
        /// <summary>
        /// Getter for returning all the content area controls
        /// </summary>
		public Control[] ContentControls
		{
			get 
			{         
				// Returns null rather than an empty array when there are no children, so callers
				// must check for null.
				if (_contentArea.Controls.Count == 0) 
                    return null; 

				ArrayList list = new ArrayList();
				// The array is a snapshot, so later adds and removes do not change it.
				list.AddRange(_contentArea.Controls); 
				return ((Control[])list.ToArray(typeof(Control)));
			}
		}

		//=========================================================================		
		/// <summary>
		/// Setter and getter for allow drag
		/// </summary>
		public bool AllowDrag
		{
			get { return _controlHelper.AllowDrag; }
			set 
			{ 				
				// The value is stored first, so content added later picks it up through
				// SetControlOptions; the setters below follow the same pattern.
				_controlHelper.AllowDrag = value;
				if (_contentArea.Controls.Count == 0) return;

				foreach (Control c in _contentArea.Controls)
				{
					if (c is ContentControl && (c as ContentControl).Options != null)
						(c as ContentControl).Options.AllowDrag = _controlHelper.AllowDrag;
				}
			}
		}

		/// <summary>
		/// Setter and getter for GridSize
		/// </summary>
		public int GridSize
		{
			get { return _controlHelper.GridSize; }
			set 
			{ 
				_controlHelper.GridSize = value;
				if (_contentArea.Controls.Count == 0) return;				
			
				foreach (Control c in _contentArea.Controls)
				{
					if (c is ContentControl && (c as ContentControl).Options != null)
						(c as ContentControl).Options.GridSize = _controlHelper.GridSize;
				}
			}
		}

		/// <summary>
		/// Setter and getter for Lock
		/// </summary>
		public bool Lock
		{
			get { return _controlHelper.Lock; }
			set 
			{
				_controlHelper.Lock = value;

				if (_contentArea.Controls.Count == 0) return;

				foreach (Control c in _contentArea.Controls)
				{
					if (c is ContentControl && (c as ContentControl).Options != null)
						(c as ContentControl).Options.Lock = _controlHelper.Lock;
				}
			}
		}
		
		/// <summary>
		/// Setter and getter for ShowDragGrid
		/// </summary>
		public bool ShowDragGrid
		{
			get { return _controlHelper.ShowDragGrid; }
			set 
			{ 
				_controlHelper.ShowDragGrid = value;
				if (_contentArea.Controls.Count == 0) return;				
			
				foreach (Control c in _contentArea.Controls)
				{
					if (c is ContentControl && (c as ContentControl).Options != null)
						(c as ContentControl).Options.ShowDragGrid = _controlHelper.ShowDragGrid;
				}
			}
		}
		
		/// <summary>
		/// Setter and getter for SnapToGrid
		/// </summary>
		public bool SnapToGrid
		{
			get { return _controlHelper.SnapToGrid; }
			set 
			{ 
				_controlHelper.SnapToGrid = value;
				if (_contentArea.Controls.Count == 0) return;				
			
				foreach (Control c in _contentArea.Controls)
				{
					if (c is ContentControl && (c as ContentControl).Options != null)
						(c as ContentControl).Options.SnapToGrid = _controlHelper.SnapToGrid;
				}
			}
		}

		/// <summary>
		/// Setter and getter for DrawShadow
		/// </summary>
		public bool DrawShadow
		{
			get { return _bDrawShadow; }
			set
			{
				_bDrawShadow = value;
				if (_contentArea.Controls.Count == 0) return;

				foreach (Control c in _contentArea.Controls)
				{
					// A child with null Options is skipped here, matching SetControlOptions, even
					// though DrawShadow is set on the control itself.
					if (c is ContentControl && (c as ContentControl).Options != null)
						(c as ContentControl).DrawShadow = _bDrawShadow;
				}
			}
		}

		/// <summary>
		/// Setter and getter for AllowResize
		/// </summary>
		public bool AllowResize
		{
			get { return _controlHelper.AllowResize; }
			set
			{
				_controlHelper.AllowResize = value;
				if (_contentArea.Controls.Count == 0) return;

				foreach (Control c in _contentArea.Controls)
				{
					if (c is ContentControl && (c as ContentControl).Options != null)
						(c as ContentControl).Options.AllowResize = _controlHelper.AllowResize;
				}
			}
		}

		//* Clean up any resources being used.
		protected override void Dispose( bool disposing )
		{
			// Child controls, _panel among them, are disposed by the base Control.Dispose.
			if( disposing )
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}
		//=========================================================================	
		private Control _contentArea;
		/// <summary>
		/// The constructor, not InitializeComponent, adds and configures this panel.
		/// </summary>
		private System.Windows.Forms.Panel _panel = new System.Windows.Forms.Panel();
		/// <summary>
		/// Single store for the settings shared by all ContentControl children.
		/// </summary>
		private GalraNo.Controls.WinForms.Common.ControlHelper _controlHelper = new GalraNo.Controls.WinForms.Common.ControlHelper();
		private bool _bDrawShadow = true;

		//=========================================================================
		#region Component Designer generated code
		/// Required designer variable.
		private System.ComponentModel.IContainer components = null;
		/// <summary>
		/// The constructor hides this designer-created panel; content methods never add to it.
		/// </summary>
		private System.Windows.Forms.FlowLayoutPanel _mainFlowPanel;

		private void InitializeComponent()
		{
			this._mainFlowPanel = new System.Windows.Forms.FlowLayoutPanel();
			this.SuspendLayout();
			// 
			// _mainFlowPanel
			// 
			this._mainFlowPanel.AutoScroll = true;
			this._mainFlowPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this._mainFlowPanel.BackColor = System.Drawing.Color.Transparent;
			this._mainFlowPanel.Location = new System.Drawing.Point(0, 0);
			this._mainFlowPanel.Name = "_mainFlowPanel";
			this._mainFlowPanel.Size = new System.Drawing.Size(783, 652);
			this._mainFlowPanel.TabIndex = 0;
			this._mainFlowPanel.MouseMove += new System.Windows.Forms.MouseEventHandler(this.OnMouseMove);
			this._mainFlowPanel.Scroll += new System.Windows.Forms.ScrollEventHandler(this.OnScroll);
			this._mainFlowPanel.MouseClick += new System.Windows.Forms.MouseEventHandler(this.OnMouseClick);
			// 
			// ContentArea
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.White;
			this.Controls.Add(this._mainFlowPanel);
			this.Name = "ContentArea";
			this.Size = new System.Drawing.Size(783, 652);
			this.Load += new System.EventHandler(this.OnLoad);
			this.ResumeLayout(false);

		}

		#endregion
	}
}
