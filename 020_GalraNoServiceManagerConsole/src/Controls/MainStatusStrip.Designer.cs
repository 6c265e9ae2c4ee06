using System.Windows.Forms;
using System.ComponentModel;

namespace GalraNo.ServiceManager.Console.Controls {

	partial class MainStatusStrip {

		#region Members

		private IContainer components;

		private ToolStripStatusLabel _messageStatusLabel;
		private ToolStripProgressBar _statusProgressBar;
		private ToolStripStatusLabel _enterpriseStatusLabel;
		private ToolStripStatusLabel _practiceStatusLabel;
		private ToolStripStatusLabel _dateTimeStatusLabel;
		private Timer _timer;
		#endregion

		#region Public Methods

		protected override void Dispose(bool disposing) {
			if (disposing && (this.components != null)) {
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		#endregion

		#region Design

		private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            this._messageStatusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this._statusProgressBar = new System.Windows.Forms.ToolStripProgressBar();
            this._enterpriseStatusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this._practiceStatusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this._dateTimeStatusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this._timer = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // _messageStatusLabel
            // 
            this._messageStatusLabel.AutoSize = false;
            this._messageStatusLabel.Name = "_messageStatusLabel";
            this._messageStatusLabel.Size = new System.Drawing.Size(71, 17);
            this._messageStatusLabel.Spring = true;
            this._messageStatusLabel.Text = "Ready";
            this._messageStatusLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this._messageStatusLabel.ToolTipText = "Status Message";
            // 
            // _statusProgressBar
            // 
            this._statusProgressBar.Name = "_statusProgressBar";
            this._statusProgressBar.Size = new System.Drawing.Size(100, 16);
            this._statusProgressBar.ToolTipText = "Progress";
            // 
            // _enterpriseStatusLabel
            // 
            this._enterpriseStatusLabel.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.All;
            this._enterpriseStatusLabel.BorderStyle = System.Windows.Forms.Border3DStyle.SunkenOuter;
            this._enterpriseStatusLabel.Name = "_enterpriseStatusLabel";
            this._enterpriseStatusLabel.Size = new System.Drawing.Size(4, 17);
            this._enterpriseStatusLabel.ToolTipText = "Current Enterprise";
            // 
            // _practiceStatusLabel
            // 
            this._practiceStatusLabel.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.All;
            this._practiceStatusLabel.BorderStyle = System.Windows.Forms.Border3DStyle.SunkenOuter;
            this._practiceStatusLabel.Name = "_practiceStatusLabel";
            this._practiceStatusLabel.Size = new System.Drawing.Size(4, 17);
            this._practiceStatusLabel.ToolTipText = "Current Practice";
            // 
            // _dateTimeStatusLabel
            // 
            this._dateTimeStatusLabel.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.All;
            this._dateTimeStatusLabel.BorderStyle = System.Windows.Forms.Border3DStyle.SunkenOuter;
            this._dateTimeStatusLabel.Name = "_dateTimeStatusLabel";
            this._dateTimeStatusLabel.Size = new System.Drawing.Size(4, 17);
            this._dateTimeStatusLabel.ToolTipText = "Current Date and Time";
            // 
            // _timer
            // 
            this._timer.Enabled = true;
            this._timer.Tick += new System.EventHandler(this.OnTimer);
            // 
            // MainStatusStrip
            // 
            this.AllowDrop = true;
            this.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._messageStatusLabel,
            this._statusProgressBar,
            this._enterpriseStatusLabel,
            this._practiceStatusLabel,
            this._dateTimeStatusLabel});
            this.RenderMode = System.Windows.Forms.ToolStripRenderMode.Professional;
            this.ShowItemToolTips = true;
            this.ResumeLayout(false);

		}

		#endregion

	}

}
