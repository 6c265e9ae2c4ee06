namespace ImageGear.Windows.Forms
{
	using System;
	using System.Windows.Forms;

	/// <summary>
	/// Asks for a local file to load or save and the format to use: the path can be typed or
	/// browsed for, the format is picked from the list.
	/// </summary>
	internal class IGLocalFileBox : IGDialogBox
	{
		private readonly TextBox path = new TextBox();
		private readonly ComboBox format = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
		private readonly string[] filters;
		private readonly bool save;

		public IGLocalFileBox(IGLoadingFormat[] formats)
			: this(Array.ConvertAll(formats, f => f.Filter), false)
		{
		}

		public IGLocalFileBox(IGSavingFormat[] formats)
			: this(Array.ConvertAll(formats, f => f.Filter), true)
		{
		}

		public IGLocalFileBox(string[] filters, bool save)
			: base(save ? "Save File" : "Open File", true)
		{
			this.filters = filters;
			this.save = save;
			AddRow("File", path);
			Button browse = AddRow(string.Empty, new Button { Text = "&Browse..." });
			browse.Click += new EventHandler(this.browse_Click);
			AddRow("Format", format);
			foreach (string filter in filters)
				format.Items.Add(filter.Split('|')[0]);
			if (format.Items.Count > 0)
				format.SelectedIndex = 0;
		}

		/// <summary>
		/// The chosen file.
		/// </summary>
		public ImGearFile File
		{
			get { return new ImGearLocalFile(path.Text); }
		}

		/// <summary>
		/// The index of the chosen format in the list the box was made with.
		/// </summary>
		public int FormatIndex
		{
			get { return format.SelectedIndex; }
		}

		protected override bool Accept()
		{
			return path.Text.Length > 0 && (save || System.IO.File.Exists(path.Text));
		}

		private void browse_Click(object sender, EventArgs e)
		{
			using (FileDialog dialog = save ? (FileDialog)new SaveFileDialog() : new OpenFileDialog())
			{
				dialog.Filter = string.Join("|", filters);
				dialog.FilterIndex = format.SelectedIndex + 1;
				dialog.FileName = path.Text;
				if (DialogResult.OK == dialog.ShowDialog(this))
				{
					path.Text = dialog.FileName;
					format.SelectedIndex = dialog.FilterIndex - 1;
				}
			}
		}
	} // class IGLocalFileBox
} // namespace ImageGear.Windows.Forms
