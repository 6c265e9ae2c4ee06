/*
 * Builds a fixed-size dialog of eleven settings tabs and wires control change events to handlers.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ImageGear.ART.Forms
{
	public partial class ImGearARTPropertyDialog : System.Windows.Forms.Form
	{
        
		#region Wizard Template Code


		/// <summary>
		/// Layout and numeric-control initialization stay suspended until every property is set,
		/// then resume together.
		/// </summary>
		private void InitializeComponent()
		{
            this.TabControl1 = new System.Windows.Forms.TabControl();
            this.GeneralTab = new System.Windows.Forms.TabPage();
            this.Label16 = new System.Windows.Forms.Label();
            this.CBackgroundColorButton = new System.Windows.Forms.Button();
            this.AppearanceTab = new System.Windows.Forms.TabPage();
            this.BackgroundColorComboBox = new System.Windows.Forms.ComboBox();
            this.TextFileEdit = new System.Windows.Forms.TextBox();
            this.Label19 = new System.Windows.Forms.Label();
            this.ColorConversionComboBox = new System.Windows.Forms.ComboBox();
            this.Label18 = new System.Windows.Forms.Label();
            this.RenderQualityComboBox = new System.Windows.Forms.ComboBox();
            this.Label17 = new System.Windows.Forms.Label();
            this.Label15 = new System.Windows.Forms.Label();
            this.AlphaComboBox = new System.Windows.Forms.ComboBox();
            this.PageTab = new System.Windows.Forms.TabPage();
            this.Label34 = new System.Windows.Forms.Label();
            this.PSSComboBox = new System.Windows.Forms.ComboBox();
            this.Duplex = new System.Windows.Forms.CheckBox();
            this.ConnectionTab = new System.Windows.Forms.TabPage();
            this.ConnectionOptionFlag = new System.Windows.Forms.CheckBox();
            this.ConnectionOptionButton = new System.Windows.Forms.Button();
            this.ConnectionOptionLabel = new System.Windows.Forms.Label();
            this.HouseCombo = new System.Windows.Forms.ComboBox();
            this.HouseLabel = new System.Windows.Forms.Label();
            this.ReadyDetectTimeoutRetryFlag = new System.Windows.Forms.CheckBox();
            this.ReadyDetectTimeoutFlag = new System.Windows.Forms.CheckBox();
            this.ConnectionPort = new System.Windows.Forms.NumericUpDown();
            this.ConnectionPortLabel = new System.Windows.Forms.Label();
            this.ConnectionSpooler = new System.Windows.Forms.ComboBox();
            this.ConnectionSpoolerLabel = new System.Windows.Forms.Label();
            this.ProtocolTab = new System.Windows.Forms.TabPage();
            this.SecondValueLabel = new System.Windows.Forms.Label();
            this.FirstValueLabel = new System.Windows.Forms.Label();
            this.SecondValueCombo = new System.Windows.Forms.ComboBox();
            this.FirstValueCombo = new System.Windows.Forms.ComboBox();
            this.AlternateAccessFlag = new System.Windows.Forms.CheckBox();
            this.PollRegisterFlag = new System.Windows.Forms.CheckBox();
            this.Poll128kBlockOnlyFlag = new System.Windows.Forms.CheckBox();
            this.BlockModeFlag = new System.Windows.Forms.CheckBox();
            this.Poll32kBlockOnlyFlag = new System.Windows.Forms.CheckBox();
            this.PollBlockFlag = new System.Windows.Forms.CheckBox();
            this.RegisterReadTimeout = new System.Windows.Forms.NumericUpDown();
            this.RegisterReadTimeoutTime = new System.Windows.Forms.Label();
            this.RegisterReadTimeoutRetryLabel = new System.Windows.Forms.Label();
            this.ReadyDetectTimeoutTime = new System.Windows.Forms.Label();
            this.ReadyDetectTimeoutRetryLabel = new System.Windows.Forms.Label();
            this.ReadyDetectTimeout = new System.Windows.Forms.NumericUpDown();
            this.RegisterReadTimeoutRetry = new System.Windows.Forms.NumericUpDown();
            this.ReadyDetectTimeoutRetry = new System.Windows.Forms.NumericUpDown();
            this.DataLength = new System.Windows.Forms.ComboBox();
            this.DataMode = new System.Windows.Forms.ComboBox();
            this.DataLengthLabel = new System.Windows.Forms.Label();
            this.DataModeLabel = new System.Windows.Forms.Label();
            this.Port = new System.Windows.Forms.NumericUpDown();
            this.PortLabel = new System.Windows.Forms.Label();
            this.PrintSpooler = new System.Windows.Forms.ComboBox();
            this.PrintSpoolerIDLabel = new System.Windows.Forms.Label();
            this.TabPage2 = new System.Windows.Forms.TabPage();
            this.Label9 = new System.Windows.Forms.Label();
            this.RenderResolution = new System.Windows.Forms.NumericUpDown();
            this.TextRenderComboBox = new System.Windows.Forms.ComboBox();
            this.Bilevel = new System.Windows.Forms.CheckBox();
            this.TextInclude = new System.Windows.Forms.TextBox();
            this.BasicTab = new System.Windows.Forms.TabPage();
            this.ModeLabel = new System.Windows.Forms.Label();
            this.ModeCombo = new System.Windows.Forms.ComboBox();
            this.ResetOrientation = new System.Windows.Forms.CheckBox();
            this.RotateResultButton = new System.Windows.Forms.CheckBox();
            this.RotationAngleButton = new System.Windows.Forms.Button();
            this.RotationAngleLabel = new System.Windows.Forms.Label();
            this.IgnoreImageResolution = new System.Windows.Forms.CheckBox();
            this.IgnorePageResolution = new System.Windows.Forms.CheckBox();
            this.RotateFlag = new System.Windows.Forms.CheckBox();
            this.Label6 = new System.Windows.Forms.Label();
            this.RotateTrackBar = new System.Windows.Forms.TrackBar();
            this.ReduceColorsButton = new System.Windows.Forms.Button();
            this.Label8 = new System.Windows.Forms.Label();
            this.Option2Button = new System.Windows.Forms.Button();
            this.Option2Label = new System.Windows.Forms.Label();
            this.Option1Button = new System.Windows.Forms.Button();
            this.Option1Label = new System.Windows.Forms.Label();
            this.OSSwitchesTab = new System.Windows.Forms.TabPage();
            this.PollingTimeCombo = new System.Windows.Forms.ComboBox();
            this.PollingTimeLabel = new System.Windows.Forms.Label();
            this.EjectPauseBox = new System.Windows.Forms.NumericUpDown();
            this.EjectPauseLabel = new System.Windows.Forms.Label();
            this.AirVolumeNumeric = new System.Windows.Forms.NumericUpDown();
            this.AirVolumeLabel = new System.Windows.Forms.Label();
            this.AirCorrectorSpeedBox = new System.Windows.Forms.NumericUpDown();
            this.AirCorrectorSpeedLabel = new System.Windows.Forms.Label();
            this.PasswordTab = new System.Windows.Forms.TabPage();
            this.PasswordLabel = new System.Windows.Forms.Label();
            this.PasswordEdit = new System.Windows.Forms.TextBox();
            this.OtherTab = new System.Windows.Forms.TabPage();
            this.PSTemplateButton = new System.Windows.Forms.Button();
            this.PSBrowseButton = new System.Windows.Forms.Button();
            this.PSLabel = new System.Windows.Forms.Label();
            this.PSFilterEdit = new System.Windows.Forms.TextBox();
            this.PSFileSettingTab = new System.Windows.Forms.TabPage();
            this.PSFileSettingLabel = new System.Windows.Forms.Label();
            this.PSFileSettingCombo = new System.Windows.Forms.ComboBox();
            this.PSSettingValue5 = new System.Windows.Forms.TextBox();
            this.PSSettingValue4 = new System.Windows.Forms.TextBox();
            this.PSSettingValue1 = new System.Windows.Forms.TextBox();
            this.PSSettingValue2 = new System.Windows.Forms.TextBox();
            this.PSSettingValue3 = new System.Windows.Forms.TextBox();
            this.PSSettingLabel1 = new System.Windows.Forms.Label();
            this.PSSettingLabel5 = new System.Windows.Forms.Label();
            this.PSSettingLabel2 = new System.Windows.Forms.Label();
            this.PSSettingLabel4 = new System.Windows.Forms.Label();
            this.PSSettingLabel3 = new System.Windows.Forms.Label();
            this.CColorDialog = new System.Windows.Forms.ColorDialog();
            this.OKButton = new System.Windows.Forms.Button();
            this.PSFilterFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.FontDialog1 = new System.Windows.Forms.FontDialog();
            this.TabControl1.SuspendLayout();
            this.GeneralTab.SuspendLayout();
            this.AppearanceTab.SuspendLayout();
            this.PageTab.SuspendLayout();
            this.ConnectionTab.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ConnectionPort)).BeginInit();
            this.ProtocolTab.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.RegisterReadTimeout)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ReadyDetectTimeout)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.RegisterReadTimeoutRetry)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ReadyDetectTimeoutRetry)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.Port)).BeginInit();
            this.TabPage2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.RenderResolution)).BeginInit();
            this.BasicTab.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.RotateTrackBar)).BeginInit();
            this.OSSwitchesTab.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.EjectPauseBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.AirVolumeNumeric)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.AirCorrectorSpeedBox)).BeginInit();
            this.PasswordTab.SuspendLayout();
            this.OtherTab.SuspendLayout();
            this.PSFileSettingTab.SuspendLayout();
            this.SuspendLayout();
            // 
            // TabControl1
            // 
            this.TabControl1.Controls.Add(this.GeneralTab);
            this.TabControl1.Controls.Add(this.AppearanceTab);
            this.TabControl1.Controls.Add(this.PageTab);
            this.TabControl1.Controls.Add(this.ConnectionTab);
            this.TabControl1.Controls.Add(this.ProtocolTab);
            this.TabControl1.Controls.Add(this.TabPage2);
            this.TabControl1.Controls.Add(this.BasicTab);
            this.TabControl1.Controls.Add(this.OSSwitchesTab);
            this.TabControl1.Controls.Add(this.PasswordTab);
            this.TabControl1.Controls.Add(this.OtherTab);
            this.TabControl1.Controls.Add(this.PSFileSettingTab);
            this.TabControl1.Location = new System.Drawing.Point(8, 8);
            this.TabControl1.Name = "TabControl1";
            this.TabControl1.SelectedIndex = 0;
            this.TabControl1.Size = new System.Drawing.Size(344, 243);
            this.TabControl1.TabIndex = 0;
            // 
            // GeneralTab
            // 
            this.GeneralTab.Controls.Add(this.Label16);
            this.GeneralTab.Controls.Add(this.CBackgroundColorButton);
            this.GeneralTab.Location = new System.Drawing.Point(4, 22);
            this.GeneralTab.Name = "GeneralTab";
            this.GeneralTab.Size = new System.Drawing.Size(336, 217);
            this.GeneralTab.TabIndex = 4;
            this.GeneralTab.Text = "General";
            // 
            // Label16
            // 
            this.Label16.Location = new System.Drawing.Point(16, 24);
            this.Label16.Name = "Label16";
            this.Label16.Size = new System.Drawing.Size(96, 16);
            this.Label16.TabIndex = 1;
            this.Label16.Text = "Background Color";
            // 
            // CBackgroundColorButton
            // 
            this.CBackgroundColorButton.ForeColor = System.Drawing.SystemColors.ControlText;
            this.CBackgroundColorButton.Location = new System.Drawing.Point(112, 16);
            this.CBackgroundColorButton.Name = "CBackgroundColorButton";
            this.CBackgroundColorButton.Size = new System.Drawing.Size(32, 24);
            this.CBackgroundColorButton.TabIndex = 0;
            this.CBackgroundColorButton.Text = "...";
            this.CBackgroundColorButton.Click += new System.EventHandler(this.CBackgroundColorButton_Click);
            // 
            // AppearanceTab
            // 
            this.AppearanceTab.Controls.Add(this.BackgroundColorComboBox);
            this.AppearanceTab.Controls.Add(this.TextFileEdit);
            this.AppearanceTab.Controls.Add(this.Label19);
            this.AppearanceTab.Controls.Add(this.ColorConversionComboBox);
            this.AppearanceTab.Controls.Add(this.Label18);
            this.AppearanceTab.Controls.Add(this.RenderQualityComboBox);
            this.AppearanceTab.Controls.Add(this.Label17);
            this.AppearanceTab.Controls.Add(this.Label15);
            this.AppearanceTab.Controls.Add(this.AlphaComboBox);
            this.AppearanceTab.Location = new System.Drawing.Point(4, 22);
            this.AppearanceTab.Name = "AppearanceTab";
            this.AppearanceTab.Size = new System.Drawing.Size(336, 217);
            this.AppearanceTab.TabIndex = 6;
            this.AppearanceTab.Text = "Appearance";
            // 
            // BackgroundColorComboBox
            // 
            this.BackgroundColorComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.BackgroundColorComboBox.Location = new System.Drawing.Point(208, 16);
            this.BackgroundColorComboBox.Name = "BackgroundColorComboBox";
            this.BackgroundColorComboBox.Size = new System.Drawing.Size(72, 21);
            this.BackgroundColorComboBox.TabIndex = 10;
            this.BackgroundColorComboBox.SelectedIndexChanged += new System.EventHandler(this.BackgroundColorComboBox_SelectedIndexChanged);
            // 
            // TextFileEdit
            // 
            this.TextFileEdit.Location = new System.Drawing.Point(112, 112);
            this.TextFileEdit.Name = "TextFileEdit";
            this.TextFileEdit.Size = new System.Drawing.Size(80, 20);
            this.TextFileEdit.TabIndex = 9;
            this.TextFileEdit.TextChanged += new System.EventHandler(this.TextFileEdit_TextChanged);
            // 
            // Label19
            // 
            this.Label19.Location = new System.Drawing.Point(16, 120);
            this.Label19.Name = "Label19";
            this.Label19.Size = new System.Drawing.Size(96, 16);
            this.Label19.TabIndex = 8;
            this.Label19.Text = "TextInclude File";
            // 
            // ColorConversionComboBox
            // 
            this.ColorConversionComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ColorConversionComboBox.Location = new System.Drawing.Point(112, 80);
            this.ColorConversionComboBox.Name = "ColorConversionComboBox";
            this.ColorConversionComboBox.Size = new System.Drawing.Size(168, 21);
            this.ColorConversionComboBox.TabIndex = 7;
            this.ColorConversionComboBox.SelectedIndexChanged += new System.EventHandler(this.ColorConversionComboBox_SelectedIndexChanged);
            // 
            // Label18
            // 
            this.Label18.Location = new System.Drawing.Point(16, 88);
            this.Label18.Name = "Label18";
            this.Label18.Size = new System.Drawing.Size(96, 16);
            this.Label18.TabIndex = 6;
            this.Label18.Text = "Color Conversion";
            // 
            // RenderQualityComboBox
            // 
            this.RenderQualityComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.RenderQualityComboBox.Location = new System.Drawing.Point(112, 48);
            this.RenderQualityComboBox.Name = "RenderQualityComboBox";
            this.RenderQualityComboBox.Size = new System.Drawing.Size(168, 21);
            this.RenderQualityComboBox.TabIndex = 5;
            this.RenderQualityComboBox.SelectedIndexChanged += new System.EventHandler(this.RenderQualityComboBox_SelectedIndexChanged);
            // 
            // Label17
            // 
            this.Label17.Location = new System.Drawing.Point(16, 56);
            this.Label17.Name = "Label17";
            this.Label17.Size = new System.Drawing.Size(96, 16);
            this.Label17.TabIndex = 3;
            this.Label17.Text = "Render Quality";
            // 
            // Label15
            // 
            this.Label15.Location = new System.Drawing.Point(16, 24);
            this.Label15.Name = "Label15";
            this.Label15.Size = new System.Drawing.Size(96, 16);
            this.Label15.TabIndex = 2;
            this.Label15.Text = "Alpha";
            // 
            // AlphaComboBox
            // 
            this.AlphaComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.AlphaComboBox.Location = new System.Drawing.Point(112, 16);
            this.AlphaComboBox.Name = "AlphaComboBox";
            this.AlphaComboBox.Size = new System.Drawing.Size(88, 21);
            this.AlphaComboBox.TabIndex = 1;
            this.AlphaComboBox.SelectedIndexChanged += new System.EventHandler(this.AlphaComboBox_SelectedIndexChanged);
            // 
            // PageTab
            // 
            this.PageTab.Controls.Add(this.Label34);
            this.PageTab.Controls.Add(this.PSSComboBox);
            this.PageTab.Controls.Add(this.Duplex);
            this.PageTab.Location = new System.Drawing.Point(4, 22);
            this.PageTab.Name = "PageTab";
            this.PageTab.Size = new System.Drawing.Size(336, 217);
            this.PageTab.TabIndex = 9;
            this.PageTab.Text = "Page Settings";
            // 
            // Label34
            // 
            this.Label34.Location = new System.Drawing.Point(23, 47);
            this.Label34.Name = "Label34";
            this.Label34.Size = new System.Drawing.Size(96, 15);
            this.Label34.TabIndex = 4;
            this.Label34.Text = "Alpha";
            // 
            // PSSComboBox
            // 
            this.PSSComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.PSSComboBox.Location = new System.Drawing.Point(119, 40);
            this.PSSComboBox.Name = "PSSComboBox";
            this.PSSComboBox.Size = new System.Drawing.Size(144, 21);
            this.PSSComboBox.TabIndex = 3;
            this.PSSComboBox.SelectedIndexChanged += new System.EventHandler(this.PSSComboBox_SelectedIndexChanged);
            // 
            // Duplex
            // 
            this.Duplex.Location = new System.Drawing.Point(26, 18);
            this.Duplex.Name = "Duplex";
            this.Duplex.Size = new System.Drawing.Size(64, 17);
            this.Duplex.TabIndex = 1;
            this.Duplex.Text = "Duplex";
            this.Duplex.Visible = false;
            this.Duplex.CheckedChanged += new System.EventHandler(this.Duplex_CheckedChanged);
            // 
            // ConnectionTab
            // 
            this.ConnectionTab.Controls.Add(this.ConnectionOptionFlag);
            this.ConnectionTab.Controls.Add(this.ConnectionOptionButton);
            this.ConnectionTab.Controls.Add(this.ConnectionOptionLabel);
            this.ConnectionTab.Controls.Add(this.HouseCombo);
            this.ConnectionTab.Controls.Add(this.HouseLabel);
            this.ConnectionTab.Controls.Add(this.ReadyDetectTimeoutRetryFlag);
            this.ConnectionTab.Controls.Add(this.ReadyDetectTimeoutFlag);
            this.ConnectionTab.Controls.Add(this.ConnectionPort);
            this.ConnectionTab.Controls.Add(this.ConnectionPortLabel);
            this.ConnectionTab.Controls.Add(this.ConnectionSpooler);
            this.ConnectionTab.Controls.Add(this.ConnectionSpoolerLabel);
            this.ConnectionTab.Location = new System.Drawing.Point(4, 22);
            this.ConnectionTab.Name = "ConnectionTab";
            this.ConnectionTab.Size = new System.Drawing.Size(336, 217);
            this.ConnectionTab.TabIndex = 8;
            this.ConnectionTab.Text = "Connection";
            // 
            // ConnectionOptionFlag
            // 
            this.ConnectionOptionFlag.Location = new System.Drawing.Point(152, 144);
            this.ConnectionOptionFlag.Name = "ConnectionOptionFlag";
            this.ConnectionOptionFlag.Size = new System.Drawing.Size(96, 24);
            this.ConnectionOptionFlag.TabIndex = 34;
            this.ConnectionOptionFlag.Text = "Rotate Result";
            this.ConnectionOptionFlag.CheckedChanged += new System.EventHandler(this.ConnectionOptionFlag_CheckedChanged);
            // 
            // ConnectionOptionButton
            // 
            this.ConnectionOptionButton.Location = new System.Drawing.Point(112, 144);
            this.ConnectionOptionButton.Name = "ConnectionOptionButton";
            this.ConnectionOptionButton.Size = new System.Drawing.Size(24, 24);
            this.ConnectionOptionButton.TabIndex = 33;
            this.ConnectionOptionButton.Click += new System.EventHandler(this.ConnectionOptionButton_Click);
            // 
            // ConnectionOptionLabel
            // 
            this.ConnectionOptionLabel.Location = new System.Drawing.Point(16, 152);
            this.ConnectionOptionLabel.Name = "ConnectionOptionLabel";
            this.ConnectionOptionLabel.Size = new System.Drawing.Size(96, 16);
            this.ConnectionOptionLabel.TabIndex = 32;
            this.ConnectionOptionLabel.Text = "General Settings";
            // 
            // HouseCombo
            // 
            this.HouseCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.HouseCombo.Location = new System.Drawing.Point(112, 40);
            this.HouseCombo.Name = "HouseCombo";
            this.HouseCombo.Size = new System.Drawing.Size(160, 21);
            this.HouseCombo.TabIndex = 31;
            this.HouseCombo.SelectedIndexChanged += new System.EventHandler(this.HouseCombo_SelectedIndexChanged);
            // 
            // HouseLabel
            // 
            this.HouseLabel.Location = new System.Drawing.Point(16, 48);
            this.HouseLabel.Name = "HouseLabel";
            this.HouseLabel.Size = new System.Drawing.Size(96, 16);
            this.HouseLabel.TabIndex = 30;
            this.HouseLabel.Text = "House";
            // 
            // ReadyDetectTimeoutRetryFlag
            // 
            this.ReadyDetectTimeoutRetryFlag.Location = new System.Drawing.Point(168, 80);
            this.ReadyDetectTimeoutRetryFlag.Name = "ReadyDetectTimeoutRetryFlag";
            this.ReadyDetectTimeoutRetryFlag.Size = new System.Drawing.Size(72, 16);
            this.ReadyDetectTimeoutRetryFlag.TabIndex = 29;
            this.ReadyDetectTimeoutRetryFlag.Text = "Use Retry";
            this.ReadyDetectTimeoutRetryFlag.CheckedChanged += new System.EventHandler(this.ReadyDetectTimeoutRetryFlag_CheckedChanged);
            // 
            // ReadyDetectTimeoutFlag
            // 
            this.ReadyDetectTimeoutFlag.Location = new System.Drawing.Point(168, 16);
            this.ReadyDetectTimeoutFlag.Name = "ReadyDetectTimeoutFlag";
            this.ReadyDetectTimeoutFlag.Size = new System.Drawing.Size(80, 16);
            this.ReadyDetectTimeoutFlag.TabIndex = 28;
            this.ReadyDetectTimeoutFlag.Text = "Use Timeout";
            this.ReadyDetectTimeoutFlag.CheckedChanged += new System.EventHandler(this.ReadyDetectTimeoutFlag_CheckedChanged);
            // 
            // ConnectionPort
            // 
            this.ConnectionPort.Location = new System.Drawing.Point(112, 80);
            this.ConnectionPort.Name = "ConnectionPort";
            this.ConnectionPort.Size = new System.Drawing.Size(39, 20);
            this.ConnectionPort.TabIndex = 27;
            this.ConnectionPort.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.ConnectionPort.ValueChanged += new System.EventHandler(this.ConnectionPort_ValueChanged);
            // 
            // ConnectionPortLabel
            // 
            this.ConnectionPortLabel.Location = new System.Drawing.Point(16, 88);
            this.ConnectionPortLabel.Name = "ConnectionPortLabel";
            this.ConnectionPortLabel.Size = new System.Drawing.Size(96, 16);
            this.ConnectionPortLabel.TabIndex = 26;
            this.ConnectionPortLabel.Text = "Printer port";
            // 
            // ConnectionSpooler
            // 
            this.ConnectionSpooler.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ConnectionSpooler.Location = new System.Drawing.Point(112, 112);
            this.ConnectionSpooler.Name = "ConnectionSpooler";
            this.ConnectionSpooler.Size = new System.Drawing.Size(160, 21);
            this.ConnectionSpooler.TabIndex = 25;
            this.ConnectionSpooler.SelectedIndexChanged += new System.EventHandler(this.ConnectionSpooler_SelectedIndexChanged);
            // 
            // ConnectionSpoolerLabel
            // 
            this.ConnectionSpoolerLabel.Location = new System.Drawing.Point(16, 120);
            this.ConnectionSpoolerLabel.Name = "ConnectionSpoolerLabel";
            this.ConnectionSpoolerLabel.Size = new System.Drawing.Size(96, 16);
            this.ConnectionSpoolerLabel.TabIndex = 24;
            this.ConnectionSpoolerLabel.Text = "Print Spooler";
            // 
            // ProtocolTab
            // 
            this.ProtocolTab.Controls.Add(this.SecondValueLabel);
            this.ProtocolTab.Controls.Add(this.FirstValueLabel);
            this.ProtocolTab.Controls.Add(this.SecondValueCombo);
            this.ProtocolTab.Controls.Add(this.FirstValueCombo);
            this.ProtocolTab.Controls.Add(this.AlternateAccessFlag);
            this.ProtocolTab.Controls.Add(this.PollRegisterFlag);
            this.ProtocolTab.Controls.Add(this.Poll128kBlockOnlyFlag);
            this.ProtocolTab.Controls.Add(this.BlockModeFlag);
            this.ProtocolTab.Controls.Add(this.Poll32kBlockOnlyFlag);
            this.ProtocolTab.Controls.Add(this.PollBlockFlag);
            this.ProtocolTab.Controls.Add(this.RegisterReadTimeout);
            this.ProtocolTab.Controls.Add(this.RegisterReadTimeoutTime);
            this.ProtocolTab.Controls.Add(this.RegisterReadTimeoutRetryLabel);
            this.ProtocolTab.Controls.Add(this.ReadyDetectTimeoutTime);
            this.ProtocolTab.Controls.Add(this.ReadyDetectTimeoutRetryLabel);
            this.ProtocolTab.Controls.Add(this.ReadyDetectTimeout);
            this.ProtocolTab.Controls.Add(this.RegisterReadTimeoutRetry);
            this.ProtocolTab.Controls.Add(this.ReadyDetectTimeoutRetry);
            this.ProtocolTab.Controls.Add(this.DataLength);
            this.ProtocolTab.Controls.Add(this.DataMode);
            this.ProtocolTab.Controls.Add(this.DataLengthLabel);
            this.ProtocolTab.Controls.Add(this.DataModeLabel);
            this.ProtocolTab.Controls.Add(this.Port);
            this.ProtocolTab.Controls.Add(this.PortLabel);
            this.ProtocolTab.Controls.Add(this.PrintSpooler);
            this.ProtocolTab.Controls.Add(this.PrintSpoolerIDLabel);
            this.ProtocolTab.Location = new System.Drawing.Point(4, 22);
            this.ProtocolTab.Name = "ProtocolTab";
            this.ProtocolTab.Size = new System.Drawing.Size(336, 217);
            this.ProtocolTab.TabIndex = 0;
            this.ProtocolTab.Text = "Protocol";
            // 
            // SecondValueLabel
            // 
            this.SecondValueLabel.AutoSize = true;
            this.SecondValueLabel.Location = new System.Drawing.Point(209, 78);
            this.SecondValueLabel.Name = "SecondValueLabel";
            this.SecondValueLabel.Size = new System.Drawing.Size(26, 13);
            this.SecondValueLabel.TabIndex = 29;
            this.SecondValueLabel.Text = "Value 2";
            this.SecondValueLabel.Visible = false;
            // 
            // FirstValueLabel
            // 
            this.FirstValueLabel.AutoSize = true;
            this.FirstValueLabel.Location = new System.Drawing.Point(100, 78);
            this.FirstValueLabel.Name = "FirstValueLabel";
            this.FirstValueLabel.Size = new System.Drawing.Size(26, 13);
            this.FirstValueLabel.TabIndex = 28;
            this.FirstValueLabel.Text = "Value 1";
            this.FirstValueLabel.Visible = false;
            // 
            // SecondValueCombo
            // 
            this.SecondValueCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.SecondValueCombo.FormattingEnabled = true;
            this.SecondValueCombo.Location = new System.Drawing.Point(237, 75);
            this.SecondValueCombo.Name = "SecondValueCombo";
            this.SecondValueCombo.Size = new System.Drawing.Size(69, 21);
            this.SecondValueCombo.TabIndex = 27;
            this.SecondValueCombo.Visible = false;
            this.SecondValueCombo.SelectedIndexChanged += new System.EventHandler(this.SecondValueCombo_SelectedIndexChanged);
            // 
            // FirstValueCombo
            // 
            this.FirstValueCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.FirstValueCombo.FormattingEnabled = true;
            this.FirstValueCombo.Location = new System.Drawing.Point(127, 75);
            this.FirstValueCombo.Name = "FirstValueCombo";
            this.FirstValueCombo.Size = new System.Drawing.Size(73, 21);
            this.FirstValueCombo.TabIndex = 26;
            this.FirstValueCombo.Visible = false;
            this.FirstValueCombo.SelectedIndexChanged += new System.EventHandler(this.FirstValueCombo_SelectedIndexChanged);
            // 
            // AlternateAccessFlag
            // 
            this.AlternateAccessFlag.Location = new System.Drawing.Point(103, 108);
            this.AlternateAccessFlag.Name = "AlternateAccessFlag";
            this.AlternateAccessFlag.Size = new System.Drawing.Size(96, 16);
            this.AlternateAccessFlag.TabIndex = 25;
            this.AlternateAccessFlag.Text = "Alternate Access";
            this.AlternateAccessFlag.Visible = false;
            this.AlternateAccessFlag.CheckedChanged += new System.EventHandler(this.AlternateAccessFlag_CheckedChanged);
            // 
            // PollRegisterFlag
            // 
            this.PollRegisterFlag.AutoSize = true;
            this.PollRegisterFlag.Location = new System.Drawing.Point(103, 133);
            this.PollRegisterFlag.Name = "PollRegisterFlag";
            this.PollRegisterFlag.Size = new System.Drawing.Size(68, 17);
            this.PollRegisterFlag.TabIndex = 24;
            this.PollRegisterFlag.Text = "Poll House";
            this.PollRegisterFlag.UseVisualStyleBackColor = true;
            this.PollRegisterFlag.Visible = false;
            this.PollRegisterFlag.CheckedChanged += new System.EventHandler(this.PollRegisterFlag_CheckedChanged);
            // 
            // Poll128kBlockOnlyFlag
            // 
            this.Poll128kBlockOnlyFlag.Location = new System.Drawing.Point(223, 16);
            this.Poll128kBlockOnlyFlag.Name = "Poll128kBlockOnlyFlag";
            this.Poll128kBlockOnlyFlag.Size = new System.Drawing.Size(59, 16);
            this.Poll128kBlockOnlyFlag.TabIndex = 23;
            this.Poll128kBlockOnlyFlag.Text = "Poll 128k";
            this.Poll128kBlockOnlyFlag.CheckedChanged += new System.EventHandler(this.Poll128kBlockOnlyFlag_CheckedChanged);
            // 
            // BlockModeFlag
            // 
            this.BlockModeFlag.Location = new System.Drawing.Point(103, 108);
            this.BlockModeFlag.Name = "BlockModeFlag";
            this.BlockModeFlag.Size = new System.Drawing.Size(96, 16);
            this.BlockModeFlag.TabIndex = 22;
            this.BlockModeFlag.Text = "Block Mode";
            this.BlockModeFlag.Visible = false;
            this.BlockModeFlag.CheckedChanged += new System.EventHandler(this.BlockModeFlag_CheckedChanged);
            // 
            // Poll32kBlockOnlyFlag
            // 
            this.Poll32kBlockOnlyFlag.Location = new System.Drawing.Point(149, 16);
            this.Poll32kBlockOnlyFlag.Name = "Poll32kBlockOnlyFlag";
            this.Poll32kBlockOnlyFlag.Size = new System.Drawing.Size(80, 16);
            this.Poll32kBlockOnlyFlag.TabIndex = 21;
            this.Poll32kBlockOnlyFlag.Text = "Poll 32k";
            this.Poll32kBlockOnlyFlag.Visible = false;
            this.Poll32kBlockOnlyFlag.CheckedChanged += new System.EventHandler(this.Poll32kBlockOnlyFlag_CheckedChanged);
            // 
            // PollBlockFlag
            // 
            this.PollBlockFlag.Location = new System.Drawing.Point(153, 16);
            this.PollBlockFlag.Name = "PollBlockFlag";
            this.PollBlockFlag.Size = new System.Drawing.Size(64, 16);
            this.PollBlockFlag.TabIndex = 20;
            this.PollBlockFlag.Text = "Poll Block";
            this.PollBlockFlag.Visible = false;
            this.PollBlockFlag.CheckedChanged += new System.EventHandler(this.PollBlockFlag_CheckedChanged);
            // 
            // RegisterReadTimeout
            // 
            this.RegisterReadTimeout.Location = new System.Drawing.Point(223, 188);
            this.RegisterReadTimeout.Maximum = new decimal(new int[] {
            180,
            0,
            0,
            0});
            this.RegisterReadTimeout.Name = "RegisterReadTimeout";
            this.RegisterReadTimeout.Size = new System.Drawing.Size(40, 20);
            this.RegisterReadTimeout.TabIndex = 19;
            this.RegisterReadTimeout.Visible = false;
            this.RegisterReadTimeout.ValueChanged += new System.EventHandler(this.RegisterReadTimeout_ValueChanged);
            // 
            // RegisterReadTimeoutTime
            // 
            this.RegisterReadTimeoutTime.Location = new System.Drawing.Point(183, 188);
            this.RegisterReadTimeoutTime.Name = "RegisterReadTimeoutTime";
            this.RegisterReadTimeoutTime.Size = new System.Drawing.Size(40, 16);
            this.RegisterReadTimeoutTime.TabIndex = 18;
            this.RegisterReadTimeoutTime.Text = "sec";
            this.RegisterReadTimeoutTime.Visible = false;
            // 
            // RegisterReadTimeoutRetryLabel
            // 
            this.RegisterReadTimeoutRetryLabel.Location = new System.Drawing.Point(103, 188);
            this.RegisterReadTimeoutRetryLabel.Name = "RegisterReadTimeoutRetryLabel";
            this.RegisterReadTimeoutRetryLabel.Size = new System.Drawing.Size(32, 16);
            this.RegisterReadTimeoutRetryLabel.TabIndex = 17;
            this.RegisterReadTimeoutRetryLabel.Text = "retry";
            this.RegisterReadTimeoutRetryLabel.Visible = false;
            // 
            // ReadyDetectTimeoutTime
            // 
            this.ReadyDetectTimeoutTime.Location = new System.Drawing.Point(183, 132);
            this.ReadyDetectTimeoutTime.Name = "ReadyDetectTimeoutTime";
            this.ReadyDetectTimeoutTime.Size = new System.Drawing.Size(40, 16);
            this.ReadyDetectTimeoutTime.TabIndex = 16;
            this.ReadyDetectTimeoutTime.Text = "sec";
            this.ReadyDetectTimeoutTime.Visible = false;
            // 
            // ReadyDetectTimeoutRetryLabel
            // 
            this.ReadyDetectTimeoutRetryLabel.Location = new System.Drawing.Point(103, 132);
            this.ReadyDetectTimeoutRetryLabel.Name = "ReadyDetectTimeoutRetryLabel";
            this.ReadyDetectTimeoutRetryLabel.Size = new System.Drawing.Size(32, 16);
            this.ReadyDetectTimeoutRetryLabel.TabIndex = 15;
            this.ReadyDetectTimeoutRetryLabel.Text = "retry";
            this.ReadyDetectTimeoutRetryLabel.Visible = false;
            // 
            // ReadyDetectTimeout
            // 
            this.ReadyDetectTimeout.Location = new System.Drawing.Point(223, 132);
            this.ReadyDetectTimeout.Maximum = new decimal(new int[] {
            180,
            0,
            0,
            0});
            this.ReadyDetectTimeout.Name = "ReadyDetectTimeout";
            this.ReadyDetectTimeout.Size = new System.Drawing.Size(40, 20);
            this.ReadyDetectTimeout.TabIndex = 14;
            this.ReadyDetectTimeout.Visible = false;
            this.ReadyDetectTimeout.ValueChanged += new System.EventHandler(this.ReadyDetectTimeout_ValueChanged);
            // 
            // RegisterReadTimeoutRetry
            // 
            this.RegisterReadTimeoutRetry.Location = new System.Drawing.Point(135, 188);
            this.RegisterReadTimeoutRetry.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
            this.RegisterReadTimeoutRetry.Name = "RegisterReadTimeoutRetry";
            this.RegisterReadTimeoutRetry.Size = new System.Drawing.Size(40, 20);
            this.RegisterReadTimeoutRetry.TabIndex = 13;
            this.RegisterReadTimeoutRetry.Visible = false;
            this.RegisterReadTimeoutRetry.ValueChanged += new System.EventHandler(this.RegisterReadTimeoutRetry_ValueChanged);
            // 
            // ReadyDetectTimeoutRetry
            // 
            this.ReadyDetectTimeoutRetry.Location = new System.Drawing.Point(135, 132);
            this.ReadyDetectTimeoutRetry.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
            this.ReadyDetectTimeoutRetry.Name = "ReadyDetectTimeoutRetry";
            this.ReadyDetectTimeoutRetry.Size = new System.Drawing.Size(40, 20);
            this.ReadyDetectTimeoutRetry.TabIndex = 12;
            this.ReadyDetectTimeoutRetry.Visible = false;
            this.ReadyDetectTimeoutRetry.ValueChanged += new System.EventHandler(this.ReadyDetectTimeoutRetry_ValueChanged);
            // 
            // DataLength
            // 
            this.DataLength.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.DataLength.Location = new System.Drawing.Point(103, 164);
            this.DataLength.Name = "DataLength";
            this.DataLength.Size = new System.Drawing.Size(160, 21);
            this.DataLength.TabIndex = 9;
            this.DataLength.Visible = false;
            this.DataLength.SelectedIndexChanged += new System.EventHandler(this.DataSizeCombo_SelectedIndexChanged);
            // 
            // DataMode
            // 
            this.DataMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.DataMode.Location = new System.Drawing.Point(103, 108);
            this.DataMode.Name = "DataMode";
            this.DataMode.Size = new System.Drawing.Size(160, 21);
            this.DataMode.TabIndex = 8;
            this.DataMode.Visible = false;
            this.DataMode.SelectedIndexChanged += new System.EventHandler(this.DataModeCombo_SelectedIndexChanged);
            // 
            // DataLengthLabel
            // 
            this.DataLengthLabel.Location = new System.Drawing.Point(16, 164);
            this.DataLengthLabel.Name = "DataLengthLabel";
            this.DataLengthLabel.Size = new System.Drawing.Size(88, 16);
            this.DataLengthLabel.TabIndex = 7;
            this.DataLengthLabel.Text = "Data Length";
            this.DataLengthLabel.Visible = false;
            // 
            // DataModeLabel
            // 
            this.DataModeLabel.Location = new System.Drawing.Point(16, 116);
            this.DataModeLabel.Name = "DataModeLabel";
            this.DataModeLabel.Size = new System.Drawing.Size(88, 16);
            this.DataModeLabel.TabIndex = 6;
            this.DataModeLabel.Text = "Data Mode";
            this.DataModeLabel.Visible = false;
            // 
            // Port
            // 
            this.Port.Location = new System.Drawing.Point(103, 16);
            this.Port.Name = "Port";
            this.Port.Size = new System.Drawing.Size(40, 20);
            this.Port.TabIndex = 5;
            this.Port.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.Port.ValueChanged += new System.EventHandler(this.Port_ValueChanged);
            // 
            // PortLabel
            // 
            this.PortLabel.Location = new System.Drawing.Point(16, 24);
            this.PortLabel.Name = "PortLabel";
            this.PortLabel.Size = new System.Drawing.Size(96, 16);
            this.PortLabel.TabIndex = 0;
            this.PortLabel.Text = "Printer port";
            // 
            // PrintSpooler
            // 
            this.PrintSpooler.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.PrintSpooler.Location = new System.Drawing.Point(103, 48);
            this.PrintSpooler.Name = "PrintSpooler";
            this.PrintSpooler.Size = new System.Drawing.Size(160, 21);
            this.PrintSpooler.TabIndex = 1;
            this.PrintSpooler.SelectedIndexChanged += new System.EventHandler(this.PrintSpooler_SelectedIndexChanged);
            // 
            // PrintSpoolerIDLabel
            // 
            this.PrintSpoolerIDLabel.Location = new System.Drawing.Point(16, 56);
            this.PrintSpoolerIDLabel.Name = "PrintSpoolerIDLabel";
            this.PrintSpoolerIDLabel.Size = new System.Drawing.Size(96, 16);
            this.PrintSpoolerIDLabel.TabIndex = 0;
            this.PrintSpoolerIDLabel.Text = "Print Spooler";
            // 
            // TabPage2
            // 
            this.TabPage2.Controls.Add(this.Label9);
            this.TabPage2.Controls.Add(this.RenderResolution);
            this.TabPage2.Controls.Add(this.TextRenderComboBox);
            this.TabPage2.Controls.Add(this.Bilevel);
            this.TabPage2.Controls.Add(this.TextInclude);
            this.TabPage2.Location = new System.Drawing.Point(4, 22);
            this.TabPage2.Name = "TabPage2";
            this.TabPage2.Size = new System.Drawing.Size(336, 217);
            this.TabPage2.TabIndex = 2;
            this.TabPage2.Text = "Text";
            // 
            // Label9
            // 
            this.Label9.AutoSize = true;
            this.Label9.Location = new System.Drawing.Point(67, 163);
            this.Label9.Name = "Label9";
            this.Label9.Size = new System.Drawing.Size(46, 13);
            this.Label9.TabIndex = 3;
            this.Label9.Text = "Quality";
            this.Label9.Visible = false;
            // 
            // RenderResolution
            // 
            this.RenderResolution.Location = new System.Drawing.Point(114, 161);
            this.RenderResolution.Name = "RenderResolution";
            this.RenderResolution.Size = new System.Drawing.Size(51, 20);
            this.RenderResolution.TabIndex = 2;
            this.RenderResolution.Visible = false;
            this.RenderResolution.ValueChanged += new System.EventHandler(this.RenderResolution_ValueChanged);
            // 
            // TextRenderComboBox
            // 
            this.TextRenderComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.TextRenderComboBox.Location = new System.Drawing.Point(184, 160);
            this.TextRenderComboBox.Name = "TextRenderComboBox";
            this.TextRenderComboBox.Size = new System.Drawing.Size(144, 21);
            this.TextRenderComboBox.TabIndex = 2;
            this.TextRenderComboBox.Visible = false;
            this.TextRenderComboBox.SelectedIndexChanged += new System.EventHandler(this.TextRenderComboBox_SelectedIndexChanged);
            // 
            // Bilevel
            // 
            this.Bilevel.Checked = true;
            this.Bilevel.CheckState = System.Windows.Forms.CheckState.Checked;
            this.Bilevel.Location = new System.Drawing.Point(8, 162);
            this.Bilevel.Name = "Bilevel";
            this.Bilevel.Size = new System.Drawing.Size(56, 16);
            this.Bilevel.TabIndex = 1;
            this.Bilevel.Text = "Bilevel";
            this.Bilevel.CheckedChanged += new System.EventHandler(this.Bilevel_CheckedChanged);
            // 
            // TextInclude
            // 
            this.TextInclude.Location = new System.Drawing.Point(8, 10);
            this.TextInclude.Multiline = true;
            this.TextInclude.Name = "TextInclude";
            this.TextInclude.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.TextInclude.Size = new System.Drawing.Size(320, 144);
            this.TextInclude.TabIndex = 0;
            this.TextInclude.TextChanged += new System.EventHandler(this.TextInclude_TextChanged);
            // 
            // BasicTab
            // 
            this.BasicTab.Controls.Add(this.ResetOrientation);
            this.BasicTab.Controls.Add(this.RotateResultButton);
            this.BasicTab.Controls.Add(this.RotationAngleButton);
            this.BasicTab.Controls.Add(this.RotationAngleLabel);
            this.BasicTab.Controls.Add(this.IgnoreImageResolution);
            this.BasicTab.Controls.Add(this.IgnorePageResolution);
            this.BasicTab.Controls.Add(this.RotateFlag);
            this.BasicTab.Controls.Add(this.Label6);
            this.BasicTab.Controls.Add(this.RotateTrackBar);
            this.BasicTab.Controls.Add(this.ReduceColorsButton);
            this.BasicTab.Controls.Add(this.Label8);
            this.BasicTab.Controls.Add(this.Option2Button);
            this.BasicTab.Controls.Add(this.Option2Label);
            this.BasicTab.Controls.Add(this.Option1Button);
            this.BasicTab.Controls.Add(this.Option1Label);
            this.BasicTab.Controls.Add(this.ModeCombo);
            this.BasicTab.Controls.Add(this.ModeLabel);
            this.BasicTab.Location = new System.Drawing.Point(4, 22);
            this.BasicTab.Name = "BasicTab";
            this.BasicTab.Size = new System.Drawing.Size(336, 217);
            this.BasicTab.TabIndex = 1;
            this.BasicTab.Text = "General Settings";
            // 
            // ModeLabel
            // 
            this.ModeLabel.AutoSize = true;
            this.ModeLabel.Location = new System.Drawing.Point(16, 88);
            this.ModeLabel.Name = "ModeLabel";
            this.ModeLabel.Size = new System.Drawing.Size(44, 13);
            this.ModeLabel.TabIndex = 20;
            this.ModeLabel.Text = "Mode";
            this.ModeLabel.Visible = false;
            // 
            // ModeCombo
            // 
            this.ModeCombo.FormattingEnabled = true;
            this.ModeCombo.Items.AddRange(new object[] {
            "Mode 1",
            "Mode 2"});
            this.ModeCombo.Location = new System.Drawing.Point(61, 82);
            this.ModeCombo.Name = "ModeCombo";
            this.ModeCombo.Size = new System.Drawing.Size(75, 21);
            this.ModeCombo.TabIndex = 19;
            this.ModeCombo.Visible = false;
            this.ModeCombo.SelectedIndexChanged += new System.EventHandler(this.ModeCombo_SelectedIndexChanged);
            // 
            // ResetOrientation
            // 
            this.ResetOrientation.AutoSize = true;
            this.ResetOrientation.Location = new System.Drawing.Point(19, 187);
            this.ResetOrientation.Name = "ResetOrientation";
            this.ResetOrientation.Size = new System.Drawing.Size(67, 17);
            this.ResetOrientation.TabIndex = 18;
            this.ResetOrientation.Text = "Reset orientation";
            this.ResetOrientation.UseVisualStyleBackColor = true;
            this.ResetOrientation.Visible = false;
            this.ResetOrientation.CheckedChanged += new System.EventHandler(this.ResetOrientation_CheckedChanged);
            // 
            // RotateResultButton
            // 
            this.RotateResultButton.Location = new System.Drawing.Point(176, 120);
            this.RotateResultButton.Name = "RotateResultButton";
            this.RotateResultButton.Size = new System.Drawing.Size(80, 16);
            this.RotateResultButton.TabIndex = 17;
            this.RotateResultButton.Text = "Rotate Result";
            this.RotateResultButton.Visible = false;
            this.RotateResultButton.CheckedChanged += new System.EventHandler(this.RotateResult_CheckedChanged);
            // 
            // RotationAngleButton
            // 
            this.RotationAngleButton.Location = new System.Drawing.Point(112, 112);
            this.RotationAngleButton.Name = "RotationAngleButton";
            this.RotationAngleButton.Size = new System.Drawing.Size(24, 24);
            this.RotationAngleButton.TabIndex = 16;
            this.RotationAngleButton.Visible = false;
            this.RotationAngleButton.Click += new System.EventHandler(this.RotationAngleButton_Click);
            // 
            // RotationAngleLabel
            // 
            this.RotationAngleLabel.Location = new System.Drawing.Point(16, 120);
            this.RotationAngleLabel.Name = "RotationAngleLabel";
            this.RotationAngleLabel.Size = new System.Drawing.Size(96, 16);
            this.RotationAngleLabel.TabIndex = 15;
            this.RotationAngleLabel.Text = "Rotation Angle";
            this.RotationAngleLabel.Visible = false;
            // 
            // IgnoreImageResolution
            // 
            this.IgnoreImageResolution.Location = new System.Drawing.Point(176, 88);
            this.IgnoreImageResolution.Name = "IgnoreImageResolution";
            this.IgnoreImageResolution.Size = new System.Drawing.Size(80, 16);
            this.IgnoreImageResolution.TabIndex = 14;
            this.IgnoreImageResolution.Text = "Rotate Result";
            this.IgnoreImageResolution.Visible = false;
            this.IgnoreImageResolution.CheckedChanged += new System.EventHandler(this.IgnoreImageResolution_CheckedChanged);
            // 
            // IgnorePageResolution
            // 
            this.IgnorePageResolution.Location = new System.Drawing.Point(176, 56);
            this.IgnorePageResolution.Name = "IgnorePageResolution";
            this.IgnorePageResolution.Size = new System.Drawing.Size(88, 16);
            this.IgnorePageResolution.TabIndex = 13;
            this.IgnorePageResolution.Text = "Rotate Result";
            this.IgnorePageResolution.Visible = false;
            this.IgnorePageResolution.CheckedChanged += new System.EventHandler(this.IgnorePageResolution_CheckedChanged);
            // 
            // RotateFlag
            // 
            this.RotateFlag.Location = new System.Drawing.Point(176, 24);
            this.RotateFlag.Name = "RotateFlag";
            this.RotateFlag.Size = new System.Drawing.Size(80, 16);
            this.RotateFlag.TabIndex = 12;
            this.RotateFlag.Text = "Rotate Result";
            this.RotateFlag.Visible = false;
            this.RotateFlag.CheckedChanged += new System.EventHandler(this.RotateFlag_CheckedChanged);
            // 
            // Label6
            // 
            this.Label6.Location = new System.Drawing.Point(16, 152);
            this.Label6.Name = "Label6";
            this.Label6.Size = new System.Drawing.Size(96, 32);
            this.Label6.TabIndex = 11;
            this.Label6.Text = "Rotate if Possible";
            // 
            // RotateTrackBar
            // 
            this.RotateTrackBar.Location = new System.Drawing.Point(112, 144);
            this.RotateTrackBar.Name = "RotateTrackBar";
            this.RotateTrackBar.Size = new System.Drawing.Size(216, 45);
            this.RotateTrackBar.TabIndex = 10;
            this.RotateTrackBar.TickStyle = System.Windows.Forms.TickStyle.None;
            this.RotateTrackBar.ValueChanged += new System.EventHandler(this.RotateTrackBar_ValueChanged);
            // 
            // ReduceColorsButton
            // 
            this.ReduceColorsButton.Location = new System.Drawing.Point(112, 80);
            this.ReduceColorsButton.Name = "ReduceColorsButton";
            this.ReduceColorsButton.Size = new System.Drawing.Size(24, 24);
            this.ReduceColorsButton.TabIndex = 9;
            this.ReduceColorsButton.Click += new System.EventHandler(this.ReduceColorsButton_Click);
            // 
            // Label8
            // 
            this.Label8.Location = new System.Drawing.Point(16, 88);
            this.Label8.Name = "Label8";
            this.Label8.Size = new System.Drawing.Size(96, 16);
            this.Label8.TabIndex = 8;
            this.Label8.Text = "Reduce Colors";
            // 
            // Option2Button
            // 
            this.Option2Button.Location = new System.Drawing.Point(112, 48);
            this.Option2Button.Name = "Option2Button";
            this.Option2Button.Size = new System.Drawing.Size(24, 24);
            this.Option2Button.TabIndex = 7;
            this.Option2Button.Click += new System.EventHandler(this.Option2Button_Click);
            // 
            // Option2Label
            // 
            this.Option2Label.Location = new System.Drawing.Point(16, 56);
            this.Option2Label.Name = "Option2Label";
            this.Option2Label.Size = new System.Drawing.Size(96, 16);
            this.Option2Label.TabIndex = 6;
            this.Option2Label.Text = "Option 2";
            // 
            // Option1Button
            // 
            this.Option1Button.Location = new System.Drawing.Point(112, 16);
            this.Option1Button.Name = "Option1Button";
            this.Option1Button.Size = new System.Drawing.Size(24, 24);
            this.Option1Button.TabIndex = 5;
            this.Option1Button.Click += new System.EventHandler(this.Option1Button_Click);
            // 
            // Option1Label
            // 
            this.Option1Label.Location = new System.Drawing.Point(16, 24);
            this.Option1Label.Name = "Option1Label";
            this.Option1Label.Size = new System.Drawing.Size(96, 16);
            this.Option1Label.TabIndex = 4;
            this.Option1Label.Text = "Option 1";
            // 
            // OSSwitchesTab
            // 
            this.OSSwitchesTab.Controls.Add(this.PollingTimeCombo);
            this.OSSwitchesTab.Controls.Add(this.PollingTimeLabel);
            this.OSSwitchesTab.Controls.Add(this.EjectPauseBox);
            this.OSSwitchesTab.Controls.Add(this.EjectPauseLabel);
            this.OSSwitchesTab.Controls.Add(this.AirVolumeNumeric);
            this.OSSwitchesTab.Controls.Add(this.AirVolumeLabel);
            this.OSSwitchesTab.Controls.Add(this.AirCorrectorSpeedBox);
            this.OSSwitchesTab.Controls.Add(this.AirCorrectorSpeedLabel);
            this.OSSwitchesTab.Location = new System.Drawing.Point(4, 22);
            this.OSSwitchesTab.Name = "OSSwitchesTab";
            this.OSSwitchesTab.Size = new System.Drawing.Size(336, 217);
            this.OSSwitchesTab.TabIndex = 7;
            this.OSSwitchesTab.Text = "OS Switches";
            // 
            // PollingTimeCombo
            // 
            this.PollingTimeCombo.DropDownHeight = 150;
            this.PollingTimeCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.PollingTimeCombo.FormattingEnabled = true;
            this.PollingTimeCombo.IntegralHeight = false;
            this.PollingTimeCombo.Location = new System.Drawing.Point(121, 118);
            this.PollingTimeCombo.Name = "PollingTimeCombo";
            this.PollingTimeCombo.Size = new System.Drawing.Size(211, 21);
            this.PollingTimeCombo.TabIndex = 7;
            this.PollingTimeCombo.SelectedIndexChanged += new System.EventHandler(this.PollingTimeCombo_SelectedIndexChanged);
            // 
            // PollingTimeLabel
            // 
            this.PollingTimeLabel.AutoSize = true;
            this.PollingTimeLabel.Location = new System.Drawing.Point(16, 123);
            this.PollingTimeLabel.Name = "PollingTimeLabel";
            this.PollingTimeLabel.Size = new System.Drawing.Size(98, 13);
            this.PollingTimeLabel.TabIndex = 6;
            this.PollingTimeLabel.Text = "Polling Time";
            // 
            // EjectPauseBox
            // 
            this.EjectPauseBox.Location = new System.Drawing.Point(112, 80);
            this.EjectPauseBox.Maximum = new decimal(new int[] {
            500,
            0,
            0,
            0});
            this.EjectPauseBox.Name = "EjectPauseBox";
            this.EjectPauseBox.Size = new System.Drawing.Size(80, 20);
            this.EjectPauseBox.TabIndex = 5;
            this.EjectPauseBox.ValueChanged += new System.EventHandler(this.EjectPauseBox_ValueChanged);
            // 
            // EjectPauseLabel
            // 
            this.EjectPauseLabel.Location = new System.Drawing.Point(16, 88);
            this.EjectPauseLabel.Name = "EjectPauseLabel";
            this.EjectPauseLabel.Size = new System.Drawing.Size(96, 16);
            this.EjectPauseLabel.TabIndex = 4;
            this.EjectPauseLabel.Text = "EjectPauseTime";
            // 
            // AirVolumeNumeric
            // 
            this.AirVolumeNumeric.Location = new System.Drawing.Point(112, 48);
            this.AirVolumeNumeric.Maximum = new decimal(new int[] {
            500,
            0,
            0,
            0});
            this.AirVolumeNumeric.Name = "AirVolumeNumeric";
            this.AirVolumeNumeric.Size = new System.Drawing.Size(80, 20);
            this.AirVolumeNumeric.TabIndex = 3;
            this.AirVolumeNumeric.ValueChanged += new System.EventHandler(this.AirVolumeNumeric_ValueChanged);
            // 
            // AirVolumeLabel
            // 
            this.AirVolumeLabel.Location = new System.Drawing.Point(16, 56);
            this.AirVolumeLabel.Name = "AirVolumeLabel";
            this.AirVolumeLabel.Size = new System.Drawing.Size(96, 16);
            this.AirVolumeLabel.TabIndex = 2;
            this.AirVolumeLabel.Text = "Air Volume";
            // 
            // AirCorrectorSpeedBox
            // 
            this.AirCorrectorSpeedBox.Location = new System.Drawing.Point(112, 16);
            this.AirCorrectorSpeedBox.Name = "AirCorrectorSpeedBox";
            this.AirCorrectorSpeedBox.Size = new System.Drawing.Size(80, 20);
            this.AirCorrectorSpeedBox.TabIndex = 1;
            this.AirCorrectorSpeedBox.ValueChanged += new System.EventHandler(this.AirCorrectorSpeedBox_ValueChanged);
            // 
            // AirCorrectorSpeedLabel
            // 
            this.AirCorrectorSpeedLabel.Location = new System.Drawing.Point(16, 24);
            this.AirCorrectorSpeedLabel.Name = "AirCorrectorSpeedLabel";
            this.AirCorrectorSpeedLabel.Size = new System.Drawing.Size(96, 16);
            this.AirCorrectorSpeedLabel.TabIndex = 0;
            this.AirCorrectorSpeedLabel.Text = "Air Correction";
            // 
            // PasswordTab
            // 
            this.PasswordTab.Controls.Add(this.PasswordLabel);
            this.PasswordTab.Controls.Add(this.PasswordEdit);
            this.PasswordTab.Location = new System.Drawing.Point(4, 22);
            this.PasswordTab.Name = "PasswordTab";
            this.PasswordTab.Size = new System.Drawing.Size(336, 217);
            this.PasswordTab.TabIndex = 5;
            this.PasswordTab.Text = "Password";
            // 
            // PasswordLabel
            // 
            this.PasswordLabel.Location = new System.Drawing.Point(16, 24);
            this.PasswordLabel.Name = "PasswordLabel";
            this.PasswordLabel.Size = new System.Drawing.Size(96, 16);
            this.PasswordLabel.TabIndex = 1;
            this.PasswordLabel.Text = "Password";
            // 
            // PasswordEdit
            // 
            this.PasswordEdit.Location = new System.Drawing.Point(112, 16);
            this.PasswordEdit.Name = "PasswordEdit";
            this.PasswordEdit.PasswordChar = '*';
            this.PasswordEdit.Size = new System.Drawing.Size(208, 20);
            this.PasswordEdit.TabIndex = 0;
            this.PasswordEdit.TextChanged += new System.EventHandler(this.PasswordEdit_TextChanged);
            // 
            // OtherTab
            // 
            this.OtherTab.Controls.Add(this.PSTemplateButton);
            this.OtherTab.Controls.Add(this.PSBrowseButton);
            this.OtherTab.Controls.Add(this.PSLabel);
            this.OtherTab.Controls.Add(this.PSFilterEdit);
            this.OtherTab.Location = new System.Drawing.Point(4, 22);
            this.OtherTab.Name = "OtherTab";
            this.OtherTab.Size = new System.Drawing.Size(336, 217);
            this.OtherTab.TabIndex = 3;
            this.OtherTab.Text = "Other";
            // 
            // PSTemplateButton
            // 
            this.PSTemplateButton.Location = new System.Drawing.Point(16, 80);
            this.PSTemplateButton.Name = "PSTemplateButton";
            this.PSTemplateButton.Size = new System.Drawing.Size(64, 24);
            this.PSTemplateButton.TabIndex = 3;
            this.PSTemplateButton.Text = "Template";
            this.PSTemplateButton.Visible = false;
            this.PSTemplateButton.Click += new System.EventHandler(this.PSTemplateButton_Click);
            // 
            // PSBrowseButton
            // 
            this.PSBrowseButton.Location = new System.Drawing.Point(296, 48);
            this.PSBrowseButton.Name = "PSBrowseButton";
            this.PSBrowseButton.Size = new System.Drawing.Size(24, 24);
            this.PSBrowseButton.TabIndex = 2;
            this.PSBrowseButton.Text = "...";
            this.PSBrowseButton.Click += new System.EventHandler(this.PSBrowseButton_Click);
            // 
            // PSLabel
            // 
            this.PSLabel.Location = new System.Drawing.Point(16, 24);
            this.PSLabel.Name = "PSLabel";
            this.PSLabel.Size = new System.Drawing.Size(96, 16);
            this.PSLabel.TabIndex = 1;
            this.PSLabel.Text = "PostScript Filter";
            // 
            // PSFilterEdit
            // 
            this.PSFilterEdit.Location = new System.Drawing.Point(16, 48);
            this.PSFilterEdit.Name = "PSFilterEdit";
            this.PSFilterEdit.Size = new System.Drawing.Size(264, 20);
            this.PSFilterEdit.TabIndex = 0;
            this.PSFilterEdit.TextChanged += new System.EventHandler(this.PSFilterEdit_TextChanged);
            // 
            // PSFileSettingTab
            // 
            this.PSFileSettingTab.Controls.Add(this.PSFileSettingLabel);
            this.PSFileSettingTab.Controls.Add(this.PSFileSettingCombo);
            this.PSFileSettingTab.Controls.Add(this.PSSettingValue5);
            this.PSFileSettingTab.Controls.Add(this.PSSettingValue4);
            this.PSFileSettingTab.Controls.Add(this.PSSettingValue1);
            this.PSFileSettingTab.Controls.Add(this.PSSettingValue2);
            this.PSFileSettingTab.Controls.Add(this.PSSettingValue3);
            this.PSFileSettingTab.Controls.Add(this.PSSettingLabel1);
            this.PSFileSettingTab.Controls.Add(this.PSSettingLabel5);
            this.PSFileSettingTab.Controls.Add(this.PSSettingLabel2);
            this.PSFileSettingTab.Controls.Add(this.PSSettingLabel4);
            this.PSFileSettingTab.Controls.Add(this.PSSettingLabel3);
            this.PSFileSettingTab.Location = new System.Drawing.Point(4, 22);
            this.PSFileSettingTab.Name = "PSFileSettingTab";
            this.PSFileSettingTab.Padding = new System.Windows.Forms.Padding(3);
            this.PSFileSettingTab.Size = new System.Drawing.Size(336, 217);
            this.PSFileSettingTab.TabIndex = 10;
            this.PSFileSettingTab.Text = "PS Control File";
            this.PSFileSettingTab.UseVisualStyleBackColor = true;
            // 
            // PSFileSettingLabel
            // 
            this.PSFileSettingLabel.AutoSize = true;
            this.PSFileSettingLabel.Location = new System.Drawing.Point(19, 27);
            this.PSFileSettingLabel.Name = "PSFileSettingLabel";
            this.PSFileSettingLabel.Size = new System.Drawing.Size(96, 13);
            this.PSFileSettingLabel.TabIndex = 3;
            this.PSFileSettingLabel.Text = "PS file setting name";
            // 
            // PSFileSettingCombo
            // 
            this.PSFileSettingCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.PSFileSettingCombo.FormattingEnabled = true;
            this.PSFileSettingCombo.Location = new System.Drawing.Point(156, 24);
            this.PSFileSettingCombo.Name = "PSFileSettingCombo";
            this.PSFileSettingCombo.Size = new System.Drawing.Size(143, 21);
            this.PSFileSettingCombo.TabIndex = 2;
            this.PSFileSettingCombo.SelectedIndexChanged += new System.EventHandler(this.PSFileSettingCombo_SelectedIndexChanged);
            // 
            // PSSettingValue5
            // 
            this.PSSettingValue5.Location = new System.Drawing.Point(156, 155);
            this.PSSettingValue5.Name = "PSSettingValue5";
            this.PSSettingValue5.ReadOnly = true;
            this.PSSettingValue5.Size = new System.Drawing.Size(143, 20);
            this.PSSettingValue5.TabIndex = 1;
            // 
            // PSSettingValue4
            // 
            this.PSSettingValue4.Location = new System.Drawing.Point(156, 129);
            this.PSSettingValue4.Name = "PSSettingValue4";
            this.PSSettingValue4.ReadOnly = true;
            this.PSSettingValue4.Size = new System.Drawing.Size(143, 20);
            this.PSSettingValue4.TabIndex = 1;
            // 
            // PSSettingValue1
            // 
            this.PSSettingValue1.Location = new System.Drawing.Point(156, 51);
            this.PSSettingValue1.Name = "PSSettingValue1";
            this.PSSettingValue1.ReadOnly = true;
            this.PSSettingValue1.Size = new System.Drawing.Size(143, 20);
            this.PSSettingValue1.TabIndex = 1;
            // 
            // PSSettingValue2
            // 
            this.PSSettingValue2.Location = new System.Drawing.Point(156, 77);
            this.PSSettingValue2.Name = "PSSettingValue2";
            this.PSSettingValue2.ReadOnly = true;
            this.PSSettingValue2.Size = new System.Drawing.Size(143, 20);
            this.PSSettingValue2.TabIndex = 1;
            // 
            // PSSettingValue3
            // 
            this.PSSettingValue3.Location = new System.Drawing.Point(156, 103);
            this.PSSettingValue3.Name = "PSSettingValue3";
            this.PSSettingValue3.ReadOnly = true;
            this.PSSettingValue3.Size = new System.Drawing.Size(143, 20);
            this.PSSettingValue3.TabIndex = 1;
            // 
            // PSSettingLabel1
            // 
            this.PSSettingLabel1.AutoSize = true;
            this.PSSettingLabel1.Location = new System.Drawing.Point(19, 54);
            this.PSSettingLabel1.Name = "PSSettingLabel1";
            this.PSSettingLabel1.Size = new System.Drawing.Size(100, 13);
            this.PSSettingLabel1.TabIndex = 0;
            this.PSSettingLabel1.Text = "Setting 1";
            // 
            // PSSettingLabel5
            // 
            this.PSSettingLabel5.AutoSize = true;
            this.PSSettingLabel5.Location = new System.Drawing.Point(19, 158);
            this.PSSettingLabel5.Name = "PSSettingLabel5";
            this.PSSettingLabel5.Size = new System.Drawing.Size(43, 13);
            this.PSSettingLabel5.TabIndex = 0;
            this.PSSettingLabel5.Text = "Setting 5";
            // 
            // PSSettingLabel2
            // 
            this.PSSettingLabel2.AutoSize = true;
            this.PSSettingLabel2.Location = new System.Drawing.Point(19, 80);
            this.PSSettingLabel2.Name = "PSSettingLabel2";
            this.PSSettingLabel2.Size = new System.Drawing.Size(122, 13);
            this.PSSettingLabel2.TabIndex = 0;
            this.PSSettingLabel2.Text = "Setting 2";
            // 
            // PSSettingLabel4
            // 
            this.PSSettingLabel4.AutoSize = true;
            this.PSSettingLabel4.Location = new System.Drawing.Point(19, 132);
            this.PSSettingLabel4.Name = "PSSettingLabel4";
            this.PSSettingLabel4.Size = new System.Drawing.Size(54, 13);
            this.PSSettingLabel4.TabIndex = 0;
            this.PSSettingLabel4.Text = "Setting 4";
            // 
            // PSSettingLabel3
            // 
            this.PSSettingLabel3.AutoSize = true;
            this.PSSettingLabel3.Location = new System.Drawing.Point(19, 106);
            this.PSSettingLabel3.Name = "PSSettingLabel3";
            this.PSSettingLabel3.Size = new System.Drawing.Size(32, 13);
            this.PSSettingLabel3.TabIndex = 0;
            this.PSSettingLabel3.Text = "Setting 3";
            // 
            // OKButton
            // 
            this.OKButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.OKButton.Location = new System.Drawing.Point(280, 253);
            this.OKButton.Name = "OKButton";
            this.OKButton.Size = new System.Drawing.Size(64, 24);
            this.OKButton.TabIndex = 1;
            this.OKButton.Text = "OK";
            // 
            // ImGearARTPropertyDialog
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(356, 290);
            this.Controls.Add(this.OKButton);
            this.Controls.Add(this.TabControl1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ImGearARTPropertyDialog";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "ImageGear ART Property Dialog";
            this.TabControl1.ResumeLayout(false);
            this.GeneralTab.ResumeLayout(false);
            this.AppearanceTab.ResumeLayout(false);
            this.AppearanceTab.PerformLayout();
            this.PageTab.ResumeLayout(false);
            this.ConnectionTab.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.ConnectionPort)).EndInit();
            this.ProtocolTab.ResumeLayout(false);
            this.ProtocolTab.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.RegisterReadTimeout)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ReadyDetectTimeout)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.RegisterReadTimeoutRetry)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ReadyDetectTimeoutRetry)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.Port)).EndInit();
            this.TabPage2.ResumeLayout(false);
            this.TabPage2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.RenderResolution)).EndInit();
            this.BasicTab.ResumeLayout(false);
            this.BasicTab.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.RotateTrackBar)).EndInit();
            this.OSSwitchesTab.ResumeLayout(false);
            this.OSSwitchesTab.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.EjectPauseBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.AirVolumeNumeric)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.AirCorrectorSpeedBox)).EndInit();
            this.PasswordTab.ResumeLayout(false);
            this.PasswordTab.PerformLayout();
            this.OtherTab.ResumeLayout(false);
            this.OtherTab.PerformLayout();
            this.PSFileSettingTab.ResumeLayout(false);
            this.PSFileSettingTab.PerformLayout();
            this.ResumeLayout(false);

        }
		#endregion
	}
}
