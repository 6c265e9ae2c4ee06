/*
 * Shows one filter criterion as a row: its name in a label, its chosen value in an editable text
 * box, and a close image. Clicking the close image raises CloseClickedEvent with this control as
 * sender. The SearchCriteria property binds the row to a SearchCriteria object in both directions.
 */
namespace GalraNo.ServiceManager.Console.Controls
{
    using GalraNo.ServiceManager.Console.Common;

	public class FilterCriteriaControl : System.Windows.Forms.UserControl
	{
        public delegate void CloseClickedEventHandler(object sender, System.EventArgs e);

        public event CloseClickedEventHandler CloseClickedEvent;
		
		private System.ComponentModel.IContainer components = null;
        private GalraNo.Controls.WinForms.Labels.HotTrackLabel _nameLabel;
        private System.Windows.Forms.TextBox _valueTextBox;
        private System.Windows.Forms.PictureBox _closePictureBox;
        private SearchCriteria _searchCriteria;

		public FilterCriteriaControl()
		{
			InitializeComponent();

            // ToBitmap yields a new bitmap that this control owns, and Dispose frees it.
            _closePictureBox.Image = GalraNo.ServiceManager.Console.Properties.Resources.close.ToBitmap();
		}

        private void OnCloseClicked(object sender, System.EventArgs e)
        {
            try
            {
                // Raising is skipped when there are no subscribers, and exceptions thrown by
                // subscribers are swallowed.
                if (CloseClickedEvent != null)
                    CloseClickedEvent(this, System.EventArgs.Empty);
            }
            catch (System.Exception) { }
        }

        public SearchCriteria SearchCriteria
        {
            get
            {
                // Reading the property writes the text box contents into SelectedValue, so the
                // stored object is changed in place before it is returned.
                if (_searchCriteria != null)
                {
                    _searchCriteria.SelectedValue = _valueTextBox.Text;
                }
                return _searchCriteria;
            }
            set
            {
                _searchCriteria = value;
                // Setting null clears the reference but leaves the label and text box showing the
                // previous criterion.
                if (_searchCriteria != null)
                {
                    _nameLabel.Text = _searchCriteria.Name;
                    _valueTextBox.Text = _searchCriteria.SelectedValue;
                }

            }
        }

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(_closePictureBox != null && _closePictureBox.Image != null)
				{
					_closePictureBox.Image.Dispose();
				}
				if(components != null)
				{
					components.Dispose();
				}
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
            this._nameLabel = new GalraNo.Controls.WinForms.Labels.HotTrackLabel();
            this._valueTextBox = new System.Windows.Forms.TextBox();
            this._closePictureBox = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this._closePictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // _nameLabel
            // 
            this._nameLabel.AutoSize = true;
            this._nameLabel.BackColor = System.Drawing.Color.Transparent;
            this._nameLabel.ColorBegin = System.Drawing.Color.Empty;
            this._nameLabel.ColorEnd = System.Drawing.Color.Empty;
            this._nameLabel.Dock = System.Windows.Forms.DockStyle.Left;
            this._nameLabel.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this._nameLabel.HotTrackBackColor = System.Drawing.Color.Empty;
            this._nameLabel.HotTrackBorderColor = System.Drawing.Color.Black;
            this._nameLabel.HotTrackBorderSize = 1;
            this._nameLabel.HotTrackBorderStyle = GalraNo.Controls.WinForms.Drawing.NGBorderStyles.Empty;
            this._nameLabel.HotTrackColorBegin = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(238)))), ((int)(((byte)(194)))));
            this._nameLabel.HotTrackColorEnd = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(192)))), ((int)(((byte)(111)))));
            this._nameLabel.Location = new System.Drawing.Point(3, 3);
            this._nameLabel.Margin = new System.Windows.Forms.Padding(3);
            this._nameLabel.MatchParentSize = false;
            this._nameLabel.Name = "_nameLabel";
            this._nameLabel.NGBorderBeginColor = System.Drawing.Color.Black;
            this._nameLabel.NGBorderWidth = 1;
            this._nameLabel.Padding = new System.Windows.Forms.Padding(0, 3, 0, 0);
            this._nameLabel.ReadOnly = false;
            this._nameLabel.RoundedEdgeRadius = 0;
            this._nameLabel.Size = new System.Drawing.Size(82, 16);
            this._nameLabel.SpectRelIntensities = "0.0, 0.4, 0.5, 0.6, 1.0";
            this._nameLabel.SpectRelPositions = "0.0, 0.4, 0.5, 0.6, 1.0";
            this._nameLabel.SpectrumCentering = GalraNo.Controls.WinForms.Drawing.SpectrumTypes.MirrorWithCenterColor;
            this._nameLabel.TabIndex = 0;
            this._nameLabel.Text = "hotTrackLabel1";
            this._nameLabel.WordWrap = true;
            // 
            // _valueTextBox
            // 
            this._valueTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this._valueTextBox.Location = new System.Drawing.Point(85, 3);
            this._valueTextBox.Name = "_valueTextBox";
            this._valueTextBox.Size = new System.Drawing.Size(106, 20);
            this._valueTextBox.TabIndex = 1;
            // 
            // _closePictureBox
            // 
            this._closePictureBox.BackColor = System.Drawing.Color.Transparent;
            this._closePictureBox.Dock = System.Windows.Forms.DockStyle.Right;
            this._closePictureBox.Location = new System.Drawing.Point(191, 3);
            this._closePictureBox.Name = "_closePictureBox";
            this._closePictureBox.Size = new System.Drawing.Size(16, 20);
            this._closePictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this._closePictureBox.TabIndex = 2;
            this._closePictureBox.TabStop = false;
            this._closePictureBox.Click += new System.EventHandler(this.OnCloseClicked);
            // 
            // FilterCriteriaControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this._valueTextBox);
            this.Controls.Add(this._nameLabel);
            this.Controls.Add(this._closePictureBox);
            this.Name = "FilterCriteriaControl";
            this.Padding = new System.Windows.Forms.Padding(3);
            this.Size = new System.Drawing.Size(210, 26);
            ((System.ComponentModel.ISupportInitialize)(this._closePictureBox)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion
		
	}
}
