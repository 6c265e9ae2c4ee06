/*
 * Hosts one content control inside a hot-tracking panel beneath a header tool strip holding a
 * title and an expand/collapse button. Mouse movement over the hosted control and over the parent
 * is relayed to the panel as window messages; the parent subscription moves with each parent
 * change and is dropped on dispose. Double-clicking the header or pressing the button toggles
 * between header-only height and the saved height.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using GalraNo.Controls.WinForms.Panels;
using GalraNo.ServiceManager.Console.Properties;

namespace GalraNo.ServiceManager.Console.Controls {

    /// <summary>
    /// This class encompass another UserControl in a trasparent mode. It adds the chance to expand
    /// and colapse the content.
    /// </summary>
    public class SummaryContentControl : UserControl {

        #region Members

        private System.ComponentModel.IContainer components;
        private HotTrackPanel _contentPanel;
        private HeaderToolStrip headerToolStrip1;
        private ToolStripLabel _titleTsLabel;
        private ToolStripButton _expandTsButton;

        private Size _originalSize = Size.Empty;
        private Control _hookedParent;

        #endregion

        #region Constructor

        public SummaryContentControl() {
            InitializeComponent();
        }

        #endregion

        #region Layout

        /// <summary>
        /// Clears every child except the header strip, then, for a non-null control, hooks its
        /// mouse events and docks it to fill the panel; a null control leaves only the header. The
        /// title is set either way, and any failure is rethrown wrapped with the original as inner
        /// exception.
        /// </summary>
        public void AddContent(Control c, string title) {
            try {
                foreach (Control control in _contentPanel.Controls) {
                    if (!(control is HeaderToolStrip))
                        _contentPanel.Controls.Remove(control);
                }

                if (c != null) {
                    c.MouseEnter += OnContextMouseEnter;
                    c.MouseMove += OnContextMouseMove;
                    c.Dock = DockStyle.Fill;
                    _contentPanel.Controls.Add(c);
                    c.BringToFront();
                }

                Title = title;

            }
            catch (Exception ex) {
                throw new Exception("Fail to add content to control", ex);
            }
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Both content handlers hand the panel a bare mouse-move message so it reacts as if the
        /// pointer were over the panel itself.
        /// </summary>
        private void OnContextMouseEnter(object sender, EventArgs e) {
            try {

                Message msg = new Message();
                msg.Msg = 0x0200; // magic number for mouse move
                _contentPanel.ProcessWinMessage(msg);
            }
            catch (Exception) { }
        }

        private void OnContextMouseMove(object sender, MouseEventArgs e) {
            try {

                Message msg = new Message();
                msg.Msg = 0x0200; // magic number for mouse move
                _contentPanel.ProcessWinMessage(msg);
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Sends a different message code than the content handlers when the pointer moves over the
        /// parent.
        /// </summary>
        private void OnParentMouseMove(object sender, EventArgs e) {
            try {

                Message msg = new Message();
                msg.Msg = 0x02A3;
                _contentPanel.ProcessWinMessage(msg);
            }
            catch (Exception) { }
        }

        #endregion

        #region Properties

        public string Title {
            get { return _titleTsLabel.Text; }
            set { _titleTsLabel.Text = value; }
        }

        public HeaderToolStrip ToolStrip {
            get { return this.headerToolStrip1; }
        }

        #endregion

        #region Event Handlers
        private void OnControlLoad(object sender, EventArgs e) {
            try {
                HookParent(Parent);
                _originalSize = this.Size;
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Height equal to header height plus the panel's top and bottom padding counts as
        /// collapsed: with a 25-pixel header and 5-pixel padding that is 35, so a 35-high control
        /// grows back to the saved height, while any other height is saved first and the control
        /// shrinks to 35.
        /// </summary>
        private void OnToolStripDoubleClicked(object sender, EventArgs e) {
            try {
                if (Size.Height == (headerToolStrip1.Height + _contentPanel.Padding.Bottom + _contentPanel.Padding.Top)) {
                    Size = new Size(Width, _originalSize.Height);
                    _expandTsButton.Image = Resources.colapse_panel;
                }
                else {
                    _originalSize = this.Size;
                    Size = new Size(Width, headerToolStrip1.Height + _contentPanel.Padding.Bottom + _contentPanel.Padding.Top);
                    _expandTsButton.Image = Resources.expand_panel.ToBitmap();
                }
            }
            catch (Exception) { }
        }
        private void OnExpandButtonClicked(object sender, EventArgs e)
        {
            try
            {
                OnToolStripDoubleClicked(sender,e);   
            }
            catch (Exception)
            { }
        }
        #endregion

        #region Overridden Methods

        protected override void OnParentChanged(EventArgs e) {
            HookParent(Parent);
            base.OnParentChanged(e);
        }

        /// <summary>
        /// Detaches from the previous parent before attaching to the new one, so a parent change
        /// never leaves a duplicate or stale subscription; null only detaches.
        /// </summary>
        private void HookParent(Control parent) {
            if (_hookedParent != null)
                _hookedParent.MouseMove -= OnParentMouseMove;
            _hookedParent = parent;
            if (_hookedParent != null)
                _hookedParent.MouseMove += OnParentMouseMove;
        }

        protected override void Dispose(bool disposing) {
            if (disposing)
                HookParent(null);
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Designer

        private void InitializeComponent()
        {
            this._contentPanel = new HotTrackPanel();
            this.headerToolStrip1 = new GalraNo.ServiceManager.Console.Controls.HeaderToolStrip();
            this._titleTsLabel = new System.Windows.Forms.ToolStripLabel();
            this._expandTsButton = new System.Windows.Forms.ToolStripButton();
            this._contentPanel.SuspendLayout();
            this.headerToolStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // _contentPanel
            // 
            this._contentPanel.ColorBegin = System.Drawing.Color.Transparent;
            this._contentPanel.ColorEnd = System.Drawing.Color.Transparent;
            this._contentPanel.Controls.Add(this.headerToolStrip1);
            this._contentPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._contentPanel.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this._contentPanel.HotTrackBackColor = System.Drawing.Color.Empty;
            this._contentPanel.HotTrackBorderColor = System.Drawing.Color.Black;
            this._contentPanel.HotTrackBorderSize = 1;
            this._contentPanel.HotTrackBorderStyle = GalraNo.Controls.WinForms.Drawing.NGBorderStyles.Solid;
            this._contentPanel.HotTrackColorBegin = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(238)))), ((int)(((byte)(194)))));
            this._contentPanel.HotTrackColorEnd = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(192)))), ((int)(((byte)(111)))));
            this._contentPanel.Location = new System.Drawing.Point(0, 0);
            this._contentPanel.MatchParentSize = false;
            this._contentPanel.Name = "_contentPanel";
            this._contentPanel.NGBorderBeginColor = System.Drawing.Color.Black;
            this._contentPanel.NGBorderWidth = 1;
            this._contentPanel.Padding = new System.Windows.Forms.Padding(5);
            this._contentPanel.RoundedEdgeRadius = 0;
            this._contentPanel.Size = new System.Drawing.Size(471, 150);
            this._contentPanel.SpectRelIntensities = "0.0, 0.4, 0.5, 0.6, 1.0";
            this._contentPanel.SpectRelPositions = "0.0, 0.4, 0.5, 0.6, 1.0";
            this._contentPanel.TabIndex = 0;
            // 
            // headerToolStrip1
            // 
            this.headerToolStrip1.AutoSize = false;
            this.headerToolStrip1.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.headerToolStrip1.ForeColor = System.Drawing.Color.Black;
            this.headerToolStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.headerToolStrip1.HeaderStyle = GalraNo.ServiceManager.Console.Controls.AreaHeaderStyle.Small;
            this.headerToolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._titleTsLabel,
            this._expandTsButton});
            this.headerToolStrip1.Location = new System.Drawing.Point(5, 5);
            this.headerToolStrip1.Name = "headerToolStrip1";
            this.headerToolStrip1.Size = new System.Drawing.Size(461, 25);
            this.headerToolStrip1.TabIndex = 2;
            this.headerToolStrip1.Text = "headerToolStrip1";
            this.headerToolStrip1.DoubleClick += new System.EventHandler(this.OnToolStripDoubleClicked);
            // 
            // _titleTsLabel
            // 
            this._titleTsLabel.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._titleTsLabel.Name = "_titleTsLabel";
            this._titleTsLabel.Size = new System.Drawing.Size(33, 22);
            this._titleTsLabel.Text = "Title";
            // 
            // _expandTsButton
            // 
            this._expandTsButton.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this._expandTsButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this._expandTsButton.Image = global::GalraNo.ServiceManager.Console.Properties.Resources.colapse_panel;
            this._expandTsButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this._expandTsButton.Name = "_expandTsButton";
            this._expandTsButton.Size = new System.Drawing.Size(23, 22);
            this._expandTsButton.Text = "Expand/Colapse";
            this._expandTsButton.Click += new System.EventHandler(this.OnExpandButtonClicked);
            // 
            // SummaryContentControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this._contentPanel);
            this.Name = "SummaryContentControl";
            this.Size = new System.Drawing.Size(471, 150);
            this.Load += new System.EventHandler(this.OnControlLoad);
            this._contentPanel.ResumeLayout(false);
            this.headerToolStrip1.ResumeLayout(false);
            this.headerToolStrip1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
