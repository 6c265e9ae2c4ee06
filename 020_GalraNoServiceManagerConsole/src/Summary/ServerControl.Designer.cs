namespace GalraNo.ServiceManager.Console.Summary
{
    partial class ServerControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ServerControl));
            this._diskProgressCtrl = new GalraNo.Controls.WinForms.Misc.NGProgressCtrl();
            this._cpuProgressCtrl = new GalraNo.Controls.WinForms.Misc.NGProgressCtrl();
            this._diagnosticsLabel = new GalraNo.Controls.WinForms.Labels.HotTrackLabel();
            this._logLabel = new GalraNo.Controls.WinForms.Labels.HotTrackLabel();
            this.gradientLabel4 = new GalraNo.Controls.WinForms.Labels.GradientLabel();
            this._attentionLabel = new System.Windows.Forms.Label();
            this._statusLabel = new System.Windows.Forms.Label();
            this._refreshLabel = new GalraNo.Controls.WinForms.Labels.HotTrackLabel();
            this._configureLabel = new GalraNo.Controls.WinForms.Labels.HotTrackLabel();
            this.gradientLabel5 = new GalraNo.Controls.WinForms.Labels.GradientLabel();
            this._serverNameLabel = new System.Windows.Forms.Label();
            this.pictureBox7 = new System.Windows.Forms.PictureBox();
            this.pictureBox8 = new System.Windows.Forms.PictureBox();
            this.pictureBox9 = new System.Windows.Forms.PictureBox();
            this.pictureBox10 = new System.Windows.Forms.PictureBox();
            this.pictureBox11 = new System.Windows.Forms.PictureBox();
            this._networkProgressCtrl = new GalraNo.Controls.WinForms.Misc.NGProgressCtrl();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            this._operatingSystemLabel = new System.Windows.Forms.Label();
            this._memoryProgressCtrl = new GalraNo.Controls.WinForms.Misc.NGProgressCtrl();
            this.pictureBox3 = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox7)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox8)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox9)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox10)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox11)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).BeginInit();
            this.SuspendLayout();
            // 
            // _diskProgressCtrl
            // 
            this._diskProgressCtrl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this._diskProgressCtrl.AutoStatusText = false;
            this._diskProgressCtrl.BackColor = System.Drawing.Color.Transparent;
            this._diskProgressCtrl.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._diskProgressCtrl.ColorBegin = System.Drawing.Color.WhiteSmoke;
            this._diskProgressCtrl.ColorEnd = System.Drawing.Color.Red;
            this._diskProgressCtrl.ColorSolid = System.Drawing.Color.Gainsboro;
            this._diskProgressCtrl.ForeColor = System.Drawing.Color.Black;
            this._diskProgressCtrl.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this._diskProgressCtrl.Location = new System.Drawing.Point(102, 239);
            this._diskProgressCtrl.Maximum = 100;
            this._diskProgressCtrl.Minimum = 0;
            this._diskProgressCtrl.Name = "_diskProgressCtrl";
            this._diskProgressCtrl.RotateStatusText = GalraNo.Controls.WinForms.Misc.PrgRotateText.None;
            this._diskProgressCtrl.SetGradientLocation = GalraNo.Controls.WinForms.Misc.BarOrBackGradient.Bar;
            this._diskProgressCtrl.Size = new System.Drawing.Size(292, 32);
            this._diskProgressCtrl.StatusText = "Disk Space 92%";
            this._diskProgressCtrl.TabIndex = 33;
            this._diskProgressCtrl.Text = "ngProgressCtrl2";
            this._diskProgressCtrl.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this._diskProgressCtrl.Value = 92;
            this._diskProgressCtrl.Vertical = false;
            // 
            // _cpuProgressCtrl
            // 
            this._cpuProgressCtrl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this._cpuProgressCtrl.AutoStatusText = false;
            this._cpuProgressCtrl.BackColor = System.Drawing.Color.Transparent;
            this._cpuProgressCtrl.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._cpuProgressCtrl.ColorBegin = System.Drawing.Color.WhiteSmoke;
            this._cpuProgressCtrl.ColorEnd = System.Drawing.Color.Red;
            this._cpuProgressCtrl.ColorSolid = System.Drawing.Color.Gainsboro;
            this._cpuProgressCtrl.ForeColor = System.Drawing.Color.Black;
            this._cpuProgressCtrl.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this._cpuProgressCtrl.Location = new System.Drawing.Point(102, 107);
            this._cpuProgressCtrl.Maximum = 100;
            this._cpuProgressCtrl.Minimum = 0;
            this._cpuProgressCtrl.Name = "_cpuProgressCtrl";
            this._cpuProgressCtrl.RotateStatusText = GalraNo.Controls.WinForms.Misc.PrgRotateText.None;
            this._cpuProgressCtrl.SetGradientLocation = GalraNo.Controls.WinForms.Misc.BarOrBackGradient.Bar;
            this._cpuProgressCtrl.Size = new System.Drawing.Size(292, 32);
            this._cpuProgressCtrl.StatusText = "CPU Usage 75%";
            this._cpuProgressCtrl.TabIndex = 32;
            this._cpuProgressCtrl.Text = "ngProgressCtrl1";
            this._cpuProgressCtrl.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this._cpuProgressCtrl.Value = 75;
            this._cpuProgressCtrl.Vertical = false;
            // 
            // _diagnosticsLabel
            // 
            this._diagnosticsLabel.BackColor = System.Drawing.Color.Transparent;
            this._diagnosticsLabel.ColorBegin = System.Drawing.Color.Transparent;
            this._diagnosticsLabel.ColorEnd = System.Drawing.Color.Transparent;
            this._diagnosticsLabel.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this._diagnosticsLabel.HotTrackBackColor = System.Drawing.Color.Empty;
            this._diagnosticsLabel.HotTrackBorderColor = System.Drawing.Color.Black;
            this._diagnosticsLabel.HotTrackBorderSize = 1;
            this._diagnosticsLabel.HotTrackBorderStyle = GalraNo.Controls.WinForms.Drawing.NGBorderStyles.Solid;
            this._diagnosticsLabel.HotTrackColorBegin = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(238)))), ((int)(((byte)(194)))));
            this._diagnosticsLabel.HotTrackColorEnd = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(192)))), ((int)(((byte)(111)))));
            this._diagnosticsLabel.Location = new System.Drawing.Point(227, 296);
            this._diagnosticsLabel.MatchParentSize = false;
            this._diagnosticsLabel.Name = "_diagnosticsLabel";
            this._diagnosticsLabel.NGBorderBeginColor = System.Drawing.Color.Black;
            this._diagnosticsLabel.NGBorderWidth = 1;
            this._diagnosticsLabel.ReadOnly = false;
            this._diagnosticsLabel.RoundedEdgeRadius = 0;
            this._diagnosticsLabel.Size = new System.Drawing.Size(71, 16);
            this._diagnosticsLabel.SpectRelIntensities = "0.0, 0.4, 0.5, 0.6, 1.0";
            this._diagnosticsLabel.SpectRelPositions = "0.0, 0.4, 0.5, 0.6, 1.0";
            this._diagnosticsLabel.SpectrumCentering = GalraNo.Controls.WinForms.Drawing.SpectrumTypes.Center;
            this._diagnosticsLabel.TabIndex = 31;
            this._diagnosticsLabel.Text = "Diagnostics...";
            this._diagnosticsLabel.WordWrap = true;
            this._diagnosticsLabel.Click += new System.EventHandler(this.OnDiagnosticClicked);
            // 
            // _logLabel
            // 
            this._logLabel.BackColor = System.Drawing.Color.Transparent;
            this._logLabel.ColorBegin = System.Drawing.Color.Transparent;
            this._logLabel.ColorEnd = System.Drawing.Color.Transparent;
            this._logLabel.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this._logLabel.HotTrackBackColor = System.Drawing.Color.Empty;
            this._logLabel.HotTrackBorderColor = System.Drawing.Color.Black;
            this._logLabel.HotTrackBorderSize = 1;
            this._logLabel.HotTrackBorderStyle = GalraNo.Controls.WinForms.Drawing.NGBorderStyles.Solid;
            this._logLabel.HotTrackColorBegin = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(238)))), ((int)(((byte)(194)))));
            this._logLabel.HotTrackColorEnd = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(192)))), ((int)(((byte)(111)))));
            this._logLabel.Location = new System.Drawing.Point(187, 296);
            this._logLabel.MatchParentSize = false;
            this._logLabel.Name = "_logLabel";
            this._logLabel.NGBorderBeginColor = System.Drawing.Color.Black;
            this._logLabel.NGBorderWidth = 1;
            this._logLabel.ReadOnly = false;
            this._logLabel.RoundedEdgeRadius = 0;
            this._logLabel.Size = new System.Drawing.Size(34, 16);
            this._logLabel.SpectRelIntensities = "0.0, 0.4, 0.5, 0.6, 1.0";
            this._logLabel.SpectRelPositions = "0.0, 0.4, 0.5, 0.6, 1.0";
            this._logLabel.SpectrumCentering = GalraNo.Controls.WinForms.Drawing.SpectrumTypes.Center;
            this._logLabel.TabIndex = 30;
            this._logLabel.Text = "Log...";
            this._logLabel.WordWrap = true;
            this._logLabel.Click += new System.EventHandler(this.OnLogClicked);
            // 
            // gradientLabel4
            // 
            this.gradientLabel4.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.gradientLabel4.ColorBegin = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(211)))), ((int)(((byte)(243)))));
            this.gradientLabel4.ColorEnd = System.Drawing.Color.Black;
            this.gradientLabel4.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.gradientLabel4.Location = new System.Drawing.Point(70, 287);
            this.gradientLabel4.MatchParentSize = false;
            this.gradientLabel4.Name = "gradientLabel4";
            this.gradientLabel4.NGBorderBeginColor = System.Drawing.Color.Black;
            this.gradientLabel4.NGBorderWidth = 1;
            this.gradientLabel4.RoundedEdgeRadius = 0;
            this.gradientLabel4.Size = new System.Drawing.Size(326, 3);
            this.gradientLabel4.SpectRelIntensities = "0.0, 0.4, 0.5, 0.6, 1.0";
            this.gradientLabel4.SpectRelPositions = "0.0, 0.4, 0.5, 0.6, 1.0";
            this.gradientLabel4.SpectrumCentering = GalraNo.Controls.WinForms.Drawing.SpectrumTypes.Center;
            this.gradientLabel4.TabIndex = 29;
            this.gradientLabel4.WordWrap = true;
            // 
            // _attentionLabel
            // 
            this._attentionLabel.AutoSize = true;
            this._attentionLabel.BackColor = System.Drawing.Color.Transparent;
            this._attentionLabel.Location = new System.Drawing.Point(99, 61);
            this._attentionLabel.Name = "_attentionLabel";
            this._attentionLabel.Size = new System.Drawing.Size(105, 13);
            this._attentionLabel.TabIndex = 26;
            this._attentionLabel.Text = "Attention Needed (3)";
            // 
            // _statusLabel
            // 
            this._statusLabel.AutoSize = true;
            this._statusLabel.BackColor = System.Drawing.Color.Transparent;
            this._statusLabel.Location = new System.Drawing.Point(99, 39);
            this._statusLabel.Name = "_statusLabel";
            this._statusLabel.Size = new System.Drawing.Size(47, 13);
            this._statusLabel.TabIndex = 25;
            this._statusLabel.Text = "Running";
            // 
            // _refreshLabel
            // 
            this._refreshLabel.BackColor = System.Drawing.Color.Transparent;
            this._refreshLabel.ColorBegin = System.Drawing.Color.Transparent;
            this._refreshLabel.ColorEnd = System.Drawing.Color.Transparent;
            this._refreshLabel.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this._refreshLabel.HotTrackBackColor = System.Drawing.Color.Empty;
            this._refreshLabel.HotTrackBorderColor = System.Drawing.Color.Black;
            this._refreshLabel.HotTrackBorderSize = 1;
            this._refreshLabel.HotTrackBorderStyle = GalraNo.Controls.WinForms.Drawing.NGBorderStyles.Solid;
            this._refreshLabel.HotTrackColorBegin = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(238)))), ((int)(((byte)(194)))));
            this._refreshLabel.HotTrackColorEnd = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(192)))), ((int)(((byte)(111)))));
            this._refreshLabel.Location = new System.Drawing.Point(70, 296);
            this._refreshLabel.MatchParentSize = false;
            this._refreshLabel.Name = "_refreshLabel";
            this._refreshLabel.NGBorderBeginColor = System.Drawing.Color.Black;
            this._refreshLabel.NGBorderWidth = 1;
            this._refreshLabel.ReadOnly = false;
            this._refreshLabel.RoundedEdgeRadius = 0;
            this._refreshLabel.Size = new System.Drawing.Size(44, 16);
            this._refreshLabel.SpectRelIntensities = "0.0, 0.4, 0.5, 0.6, 1.0";
            this._refreshLabel.SpectRelPositions = "0.0, 0.4, 0.5, 0.6, 1.0";
            this._refreshLabel.SpectrumCentering = GalraNo.Controls.WinForms.Drawing.SpectrumTypes.Center;
            this._refreshLabel.TabIndex = 24;
            this._refreshLabel.Text = "Refresh";
            this._refreshLabel.WordWrap = true;
            this._refreshLabel.Click += new System.EventHandler(this.OnRefreshClicked);
            // 
            // _configureLabel
            // 
            this._configureLabel.BackColor = System.Drawing.Color.Transparent;
            this._configureLabel.ColorBegin = System.Drawing.Color.Transparent;
            this._configureLabel.ColorEnd = System.Drawing.Color.Transparent;
            this._configureLabel.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this._configureLabel.HotTrackBackColor = System.Drawing.Color.Empty;
            this._configureLabel.HotTrackBorderColor = System.Drawing.Color.Black;
            this._configureLabel.HotTrackBorderSize = 1;
            this._configureLabel.HotTrackBorderStyle = GalraNo.Controls.WinForms.Drawing.NGBorderStyles.Solid;
            this._configureLabel.HotTrackColorBegin = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(238)))), ((int)(((byte)(194)))));
            this._configureLabel.HotTrackColorEnd = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(192)))), ((int)(((byte)(111)))));
            this._configureLabel.Location = new System.Drawing.Point(120, 296);
            this._configureLabel.MatchParentSize = false;
            this._configureLabel.Name = "_configureLabel";
            this._configureLabel.NGBorderBeginColor = System.Drawing.Color.Black;
            this._configureLabel.NGBorderWidth = 1;
            this._configureLabel.ReadOnly = false;
            this._configureLabel.RoundedEdgeRadius = 0;
            this._configureLabel.Size = new System.Drawing.Size(61, 16);
            this._configureLabel.SpectRelIntensities = "0.0, 0.4, 0.5, 0.6, 1.0";
            this._configureLabel.SpectRelPositions = "0.0, 0.4, 0.5, 0.6, 1.0";
            this._configureLabel.SpectrumCentering = GalraNo.Controls.WinForms.Drawing.SpectrumTypes.Center;
            this._configureLabel.TabIndex = 23;
            this._configureLabel.Text = "Configure...";
            this._configureLabel.WordWrap = true;
            this._configureLabel.Click += new System.EventHandler(this.OnConfigurationClicked);
            // 
            // gradientLabel5
            // 
            this.gradientLabel5.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.gradientLabel5.ColorBegin = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(211)))), ((int)(((byte)(243)))));
            this.gradientLabel5.ColorEnd = System.Drawing.Color.Black;
            this.gradientLabel5.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.gradientLabel5.Location = new System.Drawing.Point(68, 27);
            this.gradientLabel5.MatchParentSize = false;
            this.gradientLabel5.Name = "gradientLabel5";
            this.gradientLabel5.NGBorderBeginColor = System.Drawing.Color.Black;
            this.gradientLabel5.NGBorderWidth = 1;
            this.gradientLabel5.RoundedEdgeRadius = 0;
            this.gradientLabel5.Size = new System.Drawing.Size(326, 3);
            this.gradientLabel5.SpectRelIntensities = "0.0, 0.4, 0.5, 0.6, 1.0";
            this.gradientLabel5.SpectRelPositions = "0.0, 0.4, 0.5, 0.6, 1.0";
            this.gradientLabel5.SpectrumCentering = GalraNo.Controls.WinForms.Drawing.SpectrumTypes.Center;
            this.gradientLabel5.TabIndex = 16;
            this.gradientLabel5.WordWrap = true;
            // 
            // _serverNameLabel
            // 
            this._serverNameLabel.AutoSize = true;
            this._serverNameLabel.BackColor = System.Drawing.Color.Transparent;
            this._serverNameLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 15.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._serverNameLabel.Location = new System.Drawing.Point(63, 3);
            this._serverNameLabel.Name = "_serverNameLabel";
            this._serverNameLabel.Size = new System.Drawing.Size(123, 25);
            this._serverNameLabel.TabIndex = 1;
            this._serverNameLabel.Text = "lab-server.example";
            // 
            // pictureBox7
            // 
            this.pictureBox7.BackColor = System.Drawing.Color.Transparent;
            this.pictureBox7.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pictureBox7.BackgroundImage")));
            this.pictureBox7.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.pictureBox7.Location = new System.Drawing.Point(3, 3);
            this.pictureBox7.Name = "pictureBox7";
            this.pictureBox7.Size = new System.Drawing.Size(54, 62);
            this.pictureBox7.TabIndex = 21;
            this.pictureBox7.TabStop = false;
            // 
            // pictureBox8
            // 
            this.pictureBox8.BackColor = System.Drawing.Color.Transparent;
            this.pictureBox8.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox8.Image")));
            this.pictureBox8.Location = new System.Drawing.Point(71, 151);
            this.pictureBox8.Name = "pictureBox8";
            this.pictureBox8.Size = new System.Drawing.Size(21, 16);
            this.pictureBox8.TabIndex = 20;
            this.pictureBox8.TabStop = false;
            // 
            // pictureBox9
            // 
            this.pictureBox9.BackColor = System.Drawing.Color.Transparent;
            this.pictureBox9.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox9.Image")));
            this.pictureBox9.Location = new System.Drawing.Point(71, 107);
            this.pictureBox9.Name = "pictureBox9";
            this.pictureBox9.Size = new System.Drawing.Size(21, 16);
            this.pictureBox9.TabIndex = 19;
            this.pictureBox9.TabStop = false;
            // 
            // pictureBox10
            // 
            this.pictureBox10.BackColor = System.Drawing.Color.Transparent;
            this.pictureBox10.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox10.Image")));
            this.pictureBox10.Location = new System.Drawing.Point(71, 61);
            this.pictureBox10.Name = "pictureBox10";
            this.pictureBox10.Size = new System.Drawing.Size(21, 16);
            this.pictureBox10.TabIndex = 18;
            this.pictureBox10.TabStop = false;
            // 
            // pictureBox11
            // 
            this.pictureBox11.BackColor = System.Drawing.Color.Transparent;
            this.pictureBox11.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox11.Image")));
            this.pictureBox11.Location = new System.Drawing.Point(71, 39);
            this.pictureBox11.Name = "pictureBox11";
            this.pictureBox11.Size = new System.Drawing.Size(21, 16);
            this.pictureBox11.TabIndex = 17;
            this.pictureBox11.TabStop = false;
            // 
            // _networkProgressCtrl
            // 
            this._networkProgressCtrl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this._networkProgressCtrl.AutoStatusText = false;
            this._networkProgressCtrl.BackColor = System.Drawing.Color.Transparent;
            this._networkProgressCtrl.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._networkProgressCtrl.ColorBegin = System.Drawing.Color.WhiteSmoke;
            this._networkProgressCtrl.ColorEnd = System.Drawing.Color.Red;
            this._networkProgressCtrl.ColorSolid = System.Drawing.Color.Gainsboro;
            this._networkProgressCtrl.ForeColor = System.Drawing.Color.Black;
            this._networkProgressCtrl.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this._networkProgressCtrl.Location = new System.Drawing.Point(102, 195);
            this._networkProgressCtrl.Maximum = 100;
            this._networkProgressCtrl.Minimum = 0;
            this._networkProgressCtrl.Name = "_networkProgressCtrl";
            this._networkProgressCtrl.RotateStatusText = GalraNo.Controls.WinForms.Misc.PrgRotateText.None;
            this._networkProgressCtrl.SetGradientLocation = GalraNo.Controls.WinForms.Misc.BarOrBackGradient.Bar;
            this._networkProgressCtrl.Size = new System.Drawing.Size(292, 32);
            this._networkProgressCtrl.StatusText = "Network Utilization 10%";
            this._networkProgressCtrl.TabIndex = 36;
            this._networkProgressCtrl.Text = "ngProgressCtrl3";
            this._networkProgressCtrl.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this._networkProgressCtrl.Value = 10;
            this._networkProgressCtrl.Vertical = false;
            // 
            // pictureBox1
            // 
            this.pictureBox1.BackColor = System.Drawing.Color.Transparent;
            this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
            this.pictureBox1.Location = new System.Drawing.Point(71, 195);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(21, 16);
            this.pictureBox1.TabIndex = 34;
            this.pictureBox1.TabStop = false;
            // 
            // pictureBox2
            // 
            this.pictureBox2.BackColor = System.Drawing.Color.Transparent;
            this.pictureBox2.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox2.Image")));
            this.pictureBox2.Location = new System.Drawing.Point(71, 83);
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.Size = new System.Drawing.Size(21, 16);
            this.pictureBox2.TabIndex = 37;
            this.pictureBox2.TabStop = false;
            // 
            // _operatingSystemLabel
            // 
            this._operatingSystemLabel.AutoSize = true;
            this._operatingSystemLabel.BackColor = System.Drawing.Color.Transparent;
            this._operatingSystemLabel.Location = new System.Drawing.Point(99, 83);
            this._operatingSystemLabel.Name = "_operatingSystemLabel";
            this._operatingSystemLabel.Size = new System.Drawing.Size(97, 13);
            this._operatingSystemLabel.TabIndex = 39;
            this._operatingSystemLabel.Text = "Windows XP - SP3";
            // 
            // _memoryProgressCtrl
            // 
            this._memoryProgressCtrl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this._memoryProgressCtrl.AutoStatusText = false;
            this._memoryProgressCtrl.BackColor = System.Drawing.Color.Transparent;
            this._memoryProgressCtrl.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._memoryProgressCtrl.ColorBegin = System.Drawing.Color.WhiteSmoke;
            this._memoryProgressCtrl.ColorEnd = System.Drawing.Color.Red;
            this._memoryProgressCtrl.ColorSolid = System.Drawing.Color.Gainsboro;
            this._memoryProgressCtrl.ForeColor = System.Drawing.Color.Black;
            this._memoryProgressCtrl.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this._memoryProgressCtrl.Location = new System.Drawing.Point(102, 151);
            this._memoryProgressCtrl.Maximum = 100;
            this._memoryProgressCtrl.Minimum = 0;
            this._memoryProgressCtrl.Name = "_memoryProgressCtrl";
            this._memoryProgressCtrl.RotateStatusText = GalraNo.Controls.WinForms.Misc.PrgRotateText.None;
            this._memoryProgressCtrl.SetGradientLocation = GalraNo.Controls.WinForms.Misc.BarOrBackGradient.Bar;
            this._memoryProgressCtrl.Size = new System.Drawing.Size(292, 32);
            this._memoryProgressCtrl.StatusText = "Memory Usage 70%";
            this._memoryProgressCtrl.TabIndex = 40;
            this._memoryProgressCtrl.Text = "Memory Usage 70%";
            this._memoryProgressCtrl.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this._memoryProgressCtrl.Value = 70;
            this._memoryProgressCtrl.Vertical = false;
            // 
            // pictureBox3
            // 
            this.pictureBox3.BackColor = System.Drawing.Color.Transparent;
            this.pictureBox3.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox3.Image")));
            this.pictureBox3.Location = new System.Drawing.Point(71, 239);
            this.pictureBox3.Name = "pictureBox3";
            this.pictureBox3.Size = new System.Drawing.Size(21, 16);
            this.pictureBox3.TabIndex = 41;
            this.pictureBox3.TabStop = false;
            // 
            // ServerControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Controls.Add(this.pictureBox3);
            this.Controls.Add(this._memoryProgressCtrl);
            this.Controls.Add(this._operatingSystemLabel);
            this.Controls.Add(this.pictureBox2);
            this.Controls.Add(this._networkProgressCtrl);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this._diskProgressCtrl);
            this.Controls.Add(this._cpuProgressCtrl);
            this.Controls.Add(this.pictureBox7);
            this.Controls.Add(this._diagnosticsLabel);
            this.Controls.Add(this._serverNameLabel);
            this.Controls.Add(this._logLabel);
            this.Controls.Add(this.gradientLabel5);
            this.Controls.Add(this.gradientLabel4);
            this.Controls.Add(this.pictureBox11);
            this.Controls.Add(this.pictureBox10);
            this.Controls.Add(this.pictureBox9);
            this.Controls.Add(this._attentionLabel);
            this.Controls.Add(this.pictureBox8);
            this.Controls.Add(this._statusLabel);
            this.Controls.Add(this._configureLabel);
            this.Controls.Add(this._refreshLabel);
            this.Name = "ServerControl";
            this.Size = new System.Drawing.Size(405, 337);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox7)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox8)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox9)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox10)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox11)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private GalraNo.Controls.WinForms.Labels.HotTrackLabel _diagnosticsLabel;
        private GalraNo.Controls.WinForms.Labels.HotTrackLabel _logLabel;
        private GalraNo.Controls.WinForms.Labels.GradientLabel gradientLabel4;
        private System.Windows.Forms.Label _attentionLabel;
        private System.Windows.Forms.Label _statusLabel;
        private GalraNo.Controls.WinForms.Labels.HotTrackLabel _refreshLabel;
        private GalraNo.Controls.WinForms.Labels.HotTrackLabel _configureLabel;
        private System.Windows.Forms.PictureBox pictureBox7;
        private System.Windows.Forms.PictureBox pictureBox8;
        private System.Windows.Forms.PictureBox pictureBox9;
        private System.Windows.Forms.PictureBox pictureBox10;
        private System.Windows.Forms.PictureBox pictureBox11;
        private GalraNo.Controls.WinForms.Labels.GradientLabel gradientLabel5;
        private System.Windows.Forms.Label _serverNameLabel;
        private GalraNo.Controls.WinForms.Misc.NGProgressCtrl _cpuProgressCtrl;
        private GalraNo.Controls.WinForms.Misc.NGProgressCtrl _diskProgressCtrl;
        private GalraNo.Controls.WinForms.Misc.NGProgressCtrl _networkProgressCtrl;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.PictureBox pictureBox2;
        private System.Windows.Forms.Label _operatingSystemLabel;
        private GalraNo.Controls.WinForms.Misc.NGProgressCtrl _memoryProgressCtrl;
        private System.Windows.Forms.PictureBox pictureBox3;
    }
}
