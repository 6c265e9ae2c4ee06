/*
 * Status strip with a message label, enterprise and practice labels and a clock; its progress bar
 * exists but is hidden at construction. A designer-made timer, enabled from the start, calls
 * OnTimer on each tick to write the current local time into the date label, while the string
 * properties read and write their labels' text directly.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace GalraNo.ServiceManager.Console.Controls {

	public partial class MainStatusStrip : StatusStrip {

		#region Constructors...

		public MainStatusStrip() : base() {
			InitializeComponent();

			_statusProgressBar.Visible = false;
		}

		#endregion

		#region Overridden Methods...
		/// <summary>
		/// Fills the whole client area with a vertical gradient; if drawing throws, the base
		/// background is painted instead.
		/// </summary>
		protected override void OnPaintBackground(PaintEventArgs e) {
			try {
				LinearGradientBrush gbrush = new LinearGradientBrush(this.ClientRectangle, ProfessionalColors.ToolStripGradientBegin,ProfessionalColors.ToolStripGradientEnd, LinearGradientMode.Vertical);
				e.Graphics.FillRectangle(gbrush, this.ClientRectangle);
				gbrush.Dispose();
			}
			catch (Exception ) {
				base.OnPaintBackground(e);
			}
		}
		#endregion

		#region Public Properties...

		public string Message {
			get { return _messageStatusLabel.Text; }
			set { _messageStatusLabel.Text = value; }
		}

		public DateTime DateTime {
			get { return DateTime.Now; }
		}

		public string Enterprise {
			get { return this._enterpriseStatusLabel.Text; }
			set { this._enterpriseStatusLabel.Text = value; }
		}

		public string Practice {
			get { return this._practiceStatusLabel.Text; }
			set { this._practiceStatusLabel.Text = value; }
		}

		#endregion

		#region Event Handlers...

		private void OnTimer(object sender, EventArgs e) {
			try {

				_dateTimeStatusLabel.Text = DateTime.ToString();
			}
			catch (Exception ) { }
		}
		#endregion

	}
}
