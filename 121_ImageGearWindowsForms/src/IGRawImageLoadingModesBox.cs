/*
 * Lets the user pick one of three ways to load a raw camera image, shown as radio buttons in one
 * group. The constructor presets the choice, the OK and Cancel buttons close the dialog through
 * their DialogResult values, and the caller reads Choice afterwards. Choice both reads and sets
 * the checked radio button, so it always reflects what the user sees.
 */
namespace ImageGear.Windows.Forms
{
  using System;
  using System.Drawing;
  using System.ComponentModel;
  using System.Windows.Forms;

  /// <summary>
  /// Summary description for IGRawImageLoadingModesBox.
  /// </summary>
  internal class IGRawImageLoadingModesBox : System.Windows.Forms.Form
  {
    private System.Windows.Forms.GroupBox modesBox;
    private System.Windows.Forms.Label modesTitle;
    private System.Windows.Forms.RadioButton modeRegular;
    private System.Windows.Forms.RadioButton modeAdjust;
    private System.Windows.Forms.RadioButton modeRaw;
    private System.Windows.Forms.Button okay;
    private System.Windows.Forms.Button cancel;
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.Container components = null;

    /// <summary>
    /// Initializes controls on the form and sets initial loading mode.
    /// </summary>
    public IGRawImageLoadingModesBox(IGRawImageLoadingModes initialChoice)
    {
      //
      // Required for Windows Form Designer support
      //
      InitializeComponent();
      // Set after InitializeComponent so it replaces the designer's default of Regular.
      Choice = initialChoice;
    }

    /// <summary>
    /// Retrieves or alters current choice
    /// </summary>
    public IGRawImageLoadingModes Choice
    {
      get
      {
        // Buttons are tested in order, and when neither Regular nor Adjust is checked the result
        // is Raw.
        if (modeRegular.Checked)
          return IGRawImageLoadingModes.Regular;
        if (modeAdjust.Checked)
          return IGRawImageLoadingModes.Adjust;
        else // Raw mode
          return IGRawImageLoadingModes.Raw;
      }
      set
      {
        // Checking one button unchecks the others in the same group box. A value outside the three
        // cases leaves the current selection unchanged.
        switch (value)
        {
          case IGRawImageLoadingModes.Regular:
          {
            modeRegular.Checked = true;
            break;
          }
          case IGRawImageLoadingModes.Adjust:
          {
            modeAdjust.Checked = true;
            break;
          }
          case IGRawImageLoadingModes.Raw:
          {
            modeRaw.Checked = true;
            break;
          }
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
        if(components != null) components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Windows Form Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.modesBox = new System.Windows.Forms.GroupBox();
      this.modeRegular = new System.Windows.Forms.RadioButton();
      this.modesTitle = new System.Windows.Forms.Label();
      this.modeAdjust = new System.Windows.Forms.RadioButton();
      this.modeRaw = new System.Windows.Forms.RadioButton();
      this.cancel = new System.Windows.Forms.Button();
      this.okay = new System.Windows.Forms.Button();
      this.modesBox.SuspendLayout();
      this.SuspendLayout();
      // 
      // modesBox
      // 
      this.modesBox.Controls.Add(this.modeRegular);
      this.modesBox.Controls.Add(this.modesTitle);
      this.modesBox.Controls.Add(this.modeAdjust);
      this.modesBox.Controls.Add(this.modeRaw);
      this.modesBox.Location = new System.Drawing.Point(8, 8);
      this.modesBox.Name = "modesBox";
      this.modesBox.Size = new System.Drawing.Size(384, 152);
      this.modesBox.TabIndex = 0;
      this.modesBox.TabStop = false;
      this.modesBox.Text = "Loading modes";
      // 
      // modeRegular
      // 
      this.modeRegular.Checked = true;
      this.modeRegular.Location = new System.Drawing.Point(40, 48);
      this.modeRegular.Name = "modeRegular";
      this.modeRegular.Size = new System.Drawing.Size(208, 24);
      this.modeRegular.TabIndex = 1;
      this.modeRegular.TabStop = true;
      this.modeRegular.Text = "&Regular.";
      // 
      // modesTitle
      // 
      this.modesTitle.Location = new System.Drawing.Point(16, 24);
      this.modesTitle.Name = "modesTitle";
      this.modesTitle.Size = new System.Drawing.Size(360, 24);
      this.modesTitle.TabIndex = 0;
      this.modesTitle.Text = "Select the way how image must be loaded from following alternatives.";
      // 
      // modeAdjust
      // 
      this.modeAdjust.Location = new System.Drawing.Point(40, 80);
      this.modeAdjust.Name = "modeAdjust";
      this.modeAdjust.Size = new System.Drawing.Size(312, 24);
      this.modeAdjust.TabIndex = 2;
      this.modeAdjust.Text = "Let manually &adjust white balance and tone parameters.";
      // 
      // modeRaw
      // 
      this.modeRaw.Location = new System.Drawing.Point(40, 112);
      this.modeRaw.Name = "modeRaw";
      this.modeRaw.Size = new System.Drawing.Size(208, 24);
      this.modeRaw.TabIndex = 3;
      this.modeRaw.Text = "Load &unprocessed (raw) image.";
      // 
      // cancel
      // 
      this.cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.cancel.Location = new System.Drawing.Point(304, 176);
      this.cancel.Name = "cancel";
      this.cancel.Size = new System.Drawing.Size(75, 23);
      this.cancel.TabIndex = 2;
      this.cancel.Text = "&Cancel";
      // 
      // okay
      // 
      this.okay.DialogResult = System.Windows.Forms.DialogResult.OK;
      this.okay.Location = new System.Drawing.Point(216, 176);
      this.okay.Name = "okay";
      this.okay.Size = new System.Drawing.Size(75, 23);
      this.okay.TabIndex = 1;
      this.okay.Text = "&OK";
      this.okay.Click += new System.EventHandler(this.okay_Click);
      // 
      // IGRawImageLoadingModesBox
      // 
      this.AcceptButton = this.okay;
      this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
      this.CancelButton = this.cancel;
      this.ClientSize = new System.Drawing.Size(402, 207);
      this.Controls.Add(this.cancel);
      this.Controls.Add(this.modesBox);
      this.Controls.Add(this.okay);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "IGRawImageLoadingModesBox";
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
      this.Text = "Raw Image Loading Modes";
      this.modesBox.ResumeLayout(false);
      this.ResumeLayout(false);

    }
    #endregion

    private void okay_Click(object sender, System.EventArgs e)
    {

    }
  }
}
