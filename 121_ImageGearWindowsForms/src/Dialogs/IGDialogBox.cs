namespace ImageGear.Windows.Forms
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;

	/// <summary>
	/// The plain layout the library's dialogs share: labelled rows, one under another, and the
	/// OK (and Cancel) buttons below them.
	/// </summary>
	internal class IGDialogBox : System.Windows.Forms.Form
	{
		private readonly TableLayoutPanel rows = new TableLayoutPanel();
		private readonly FlowLayoutPanel buttons = new FlowLayoutPanel();

		public IGDialogBox(string text, bool withCancel)
		{
			this.Text = text;
			this.FormBorderStyle = FormBorderStyle.Sizable;
			this.StartPosition = FormStartPosition.CenterParent;
			this.ShowInTaskbar = false;
			this.MinimizeBox = false;
			this.MaximizeBox = false;
			this.ClientSize = new Size(420, 300);
			this.rows.Dock = DockStyle.Fill;
			this.rows.ColumnCount = 2;
			this.rows.AutoScroll = true;
			this.rows.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
			this.rows.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
			this.buttons.Dock = DockStyle.Bottom;
			this.buttons.FlowDirection = FlowDirection.RightToLeft;
			this.buttons.Height = 36;
			if (withCancel)
			{
				Button cancel = new Button { Text = "&Cancel", DialogResult = DialogResult.Cancel };
				this.buttons.Controls.Add(cancel);
				this.CancelButton = cancel;
			}
			Button okay = new Button { Text = "&OK", DialogResult = DialogResult.OK };
			okay.Click += new EventHandler(this.okay_Click);
			this.buttons.Controls.Add(okay);
			this.AcceptButton = okay;
			if (!withCancel)
				this.CancelButton = okay;
			this.Controls.Add(this.rows);
			this.Controls.Add(this.buttons);
		}

		/// <summary>
		/// The title of the dialog.
		/// </summary>
		public string Title
		{
			get { return this.Text; }
			set { this.Text = value; }
		}

		/// <summary>
		/// Adds a row: the label, and the control filling the rest of the width.
		/// </summary>
		protected T AddRow<T>(string label, T control) where T : Control
		{
			TextBoxBase text = control as TextBoxBase;
			bool grows = (text != null && text.Multiline) || control is TreeView || control is ListBox || control is DataGridView;
			this.rows.RowStyles.Add(new RowStyle(grows ? SizeType.Percent : SizeType.AutoSize, 100F));
			this.rows.Controls.Add(new Label { Text = label, AutoSize = true, Anchor = AnchorStyles.Left });
			control.Dock = DockStyle.Fill;
			this.rows.Controls.Add(control);
			return control;
		}

		/// <summary>
		/// Adds a row of read-only text.
		/// </summary>
		protected void AddInfo(string label, object value)
		{
			AddRow(label, new TextBox { Text = value == null ? string.Empty : value.ToString(), ReadOnly = true });
		}

		/// <summary>
		/// Checks the values before the dialog closes with OK; a box that refuses them clears
		/// DialogResult.
		/// </summary>
		protected virtual bool Accept()
		{
			return true;
		}

		private void okay_Click(object sender, EventArgs e)
		{
			if (!Accept())
				this.DialogResult = DialogResult.None;
		}
	} // class IGDialogBox
} // namespace ImageGear.Windows.Forms
