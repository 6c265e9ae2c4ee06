using System;
using System.Drawing;
using System.Windows.Forms;

namespace GalraNo.ServiceManager.Console.Dialogs
{
    /// <summary>
    /// Asks for the folder of the local auto upgrade repository, typed or browsed to.
    /// </summary>
    public class FolderSelectionForm : Form
    {
        private Label _pathLabel;
        private TextBox _pathTextBox;
        private Button _browseButton;
        private Button _okButton;
        private Button _cancelButton;

        public FolderSelectionForm()
        {
            InitializeComponent();
        }

        public string SelectedPath
        {
            get { return _pathTextBox.Text.Trim(); }
            set { _pathTextBox.Text = value; }
        }

        private void OnBrowseClicked(object sender, EventArgs e)
        {
            using (FolderBrowserDialog dlg = new FolderBrowserDialog())
            {
                dlg.Description = _pathLabel.Text;
                dlg.SelectedPath = SelectedPath;
                if (dlg.ShowDialog(this) == DialogResult.OK)
                    SelectedPath = dlg.SelectedPath;
            }
        }

        private void OnPathChanged(object sender, EventArgs e)
        {
            _okButton.Enabled = SelectedPath.Length > 0;
        }

        private void InitializeComponent()
        {
            this._pathLabel = new Label();
            this._pathTextBox = new TextBox();
            this._browseButton = new Button();
            this._okButton = new Button();
            this._cancelButton = new Button();
            this.SuspendLayout();
            // 
            // _pathLabel
            // 
            this._pathLabel.AutoSize = true;
            this._pathLabel.Location = new Point(12, 15);
            this._pathLabel.Name = "_pathLabel";
            this._pathLabel.Text = "Local auto upgrade repository folder:";
            // 
            // _pathTextBox
            // 
            this._pathTextBox.Location = new Point(15, 35);
            this._pathTextBox.Name = "_pathTextBox";
            this._pathTextBox.Size = new Size(330, 20);
            this._pathTextBox.TabIndex = 0;
            this._pathTextBox.TextChanged += new EventHandler(this.OnPathChanged);
            // 
            // _browseButton
            // 
            this._browseButton.Location = new Point(351, 33);
            this._browseButton.Name = "_browseButton";
            this._browseButton.Size = new Size(75, 23);
            this._browseButton.TabIndex = 1;
            this._browseButton.Text = "Browse...";
            this._browseButton.Click += new EventHandler(this.OnBrowseClicked);
            // 
            // _okButton
            // 
            this._okButton.DialogResult = DialogResult.OK;
            this._okButton.Enabled = false;
            this._okButton.Location = new Point(270, 70);
            this._okButton.Name = "_okButton";
            this._okButton.Size = new Size(75, 23);
            this._okButton.TabIndex = 2;
            this._okButton.Text = "OK";
            // 
            // _cancelButton
            // 
            this._cancelButton.DialogResult = DialogResult.Cancel;
            this._cancelButton.Location = new Point(351, 70);
            this._cancelButton.Name = "_cancelButton";
            this._cancelButton.Size = new Size(75, 23);
            this._cancelButton.TabIndex = 3;
            this._cancelButton.Text = "Cancel";
            // 
            // FolderSelectionForm
            // 
            this.AcceptButton = this._okButton;
            this.CancelButton = this._cancelButton;
            this.ClientSize = new Size(440, 105);
            this.Controls.Add(this._pathLabel);
            this.Controls.Add(this._pathTextBox);
            this.Controls.Add(this._browseButton);
            this.Controls.Add(this._okButton);
            this.Controls.Add(this._cancelButton);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FolderSelectionForm";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Repository Location";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
