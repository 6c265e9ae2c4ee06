namespace GalraNo.ServiceManager.Console.Dialogs
{
    partial class HydrateLocalRepositoryForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.gradientPanel1 = new GalraNo.Controls.WinForms.Panels.GradientPanel();
            this.lblStatus = new System.Windows.Forms.Label();
            this.picIcon = new System.Windows.Forms.PictureBox();
            this.pbrProgress = new System.Windows.Forms.ProgressBar();
            this.lblTitle = new System.Windows.Forms.Label();
            this.lbl_stepsStatus = new System.Windows.Forms.Label();
            this.gradientPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picIcon)).BeginInit();
            this.SuspendLayout();
            // 
            // gradientPanel1
            // 
            this.gradientPanel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.gradientPanel1.ColorBegin = System.Drawing.Color.White;
            this.gradientPanel1.ColorEnd = System.Drawing.Color.FromArgb(192, 211, 243);
            this.gradientPanel1.Controls.Add(this.lbl_stepsStatus);
            this.gradientPanel1.Controls.Add(this.lblStatus);
            this.gradientPanel1.Controls.Add(this.picIcon);
            this.gradientPanel1.Controls.Add(this.pbrProgress);
            this.gradientPanel1.Controls.Add(this.lblTitle);
            this.gradientPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gradientPanel1.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.gradientPanel1.Location = new System.Drawing.Point(0, 0);
            this.gradientPanel1.MatchParentSize = false;
            this.gradientPanel1.Name = "gradientPanel1";
            this.gradientPanel1.NGBorderBeginColor = System.Drawing.Color.Black;
            this.gradientPanel1.NGBorderWidth = 1;
            this.gradientPanel1.RoundedEdgeRadius = 0;
            this.gradientPanel1.Size = new System.Drawing.Size(480, 130);
            this.gradientPanel1.SpectRelIntensities = "0.0, 0.4, 0.5, 0.6, 1.0";
            this.gradientPanel1.SpectRelPositions = "0.0, 0.4, 0.5, 0.6, 1.0";
            this.gradientPanel1.TabIndex = 10;
            this.gradientPanel1.UseWaitCursor = true;
            // 
            // lblStatus
            // 
            this.lblStatus.BackColor = System.Drawing.Color.Transparent;
            this.lblStatus.Font = new System.Drawing.Font("Verdana", 9.75F);
            this.lblStatus.Location = new System.Drawing.Point(66, 43);
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new System.Drawing.Size(400, 20);
            this.lblStatus.TabIndex = 12;
            this.lblStatus.Text = "Status";
            this.lblStatus.UseWaitCursor = true;
            // 
            // picIcon
            // 
            this.picIcon.BackColor = System.Drawing.Color.Transparent;
            this.picIcon.Image = GalraNo.ServiceManager.Console.Properties.Resources.refresh_48x48;
            this.picIcon.Location = new System.Drawing.Point(13, 14);
            this.picIcon.Name = "picIcon";
            this.picIcon.Size = new System.Drawing.Size(48, 48);
            this.picIcon.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.picIcon.TabIndex = 11;
            this.picIcon.TabStop = false;
            this.picIcon.UseWaitCursor = true;
            // 
            // pbrProgress
            // 
            this.pbrProgress.Location = new System.Drawing.Point(13, 78);
            this.pbrProgress.Name = "pbrProgress";
            this.pbrProgress.Size = new System.Drawing.Size(453, 25);
            this.pbrProgress.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
            this.pbrProgress.TabIndex = 10;
            this.pbrProgress.UseWaitCursor = true;
            // 
            // lblTitle
            // 
            this.lblTitle.BackColor = System.Drawing.Color.Transparent;
            this.lblTitle.Font = new System.Drawing.Font("Verdana", 9.75F);
            this.lblTitle.Location = new System.Drawing.Point(66, 14);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(400, 20);
            this.lblTitle.TabIndex = 13;
            this.lblTitle.Text = "Title";
            this.lblTitle.UseWaitCursor = true;
            // 
            // lbl_stepsStatus
            // 
            this.lbl_stepsStatus.AutoSize = true;
            this.lbl_stepsStatus.BackColor = System.Drawing.Color.Transparent;
            this.lbl_stepsStatus.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbl_stepsStatus.Location = new System.Drawing.Point(14, 107);
            this.lbl_stepsStatus.Name = "lbl_stepsStatus";
            this.lbl_stepsStatus.Size = new System.Drawing.Size(39, 13);
            this.lbl_stepsStatus.TabIndex = 14;
            this.lbl_stepsStatus.Text = "Steps";
            this.lbl_stepsStatus.UseWaitCursor = true;
            // 
            // HydrateLocalRepositoryForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(480, 130);
            this.ControlBox = false;
            this.Controls.Add(this.gradientPanel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "HydrateLocalRepositoryForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Updating Local Repository";
            this.UseWaitCursor = true;
            this.Load += new System.EventHandler(this.HidrateLocalRepositoryForm_Load);
            this.gradientPanel1.ResumeLayout(false);
            this.gradientPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picIcon)).EndInit();
            this.ResumeLayout(false);
        }

        private GalraNo.Controls.WinForms.Panels.GradientPanel gradientPanel1;
        private System.Windows.Forms.Label lblStatus;
        internal System.Windows.Forms.PictureBox picIcon;
        private System.Windows.Forms.ProgressBar pbrProgress;
        private System.Windows.Forms.Label lblTitle;
        private System.Windows.Forms.Label lbl_stepsStatus;
    }
}
