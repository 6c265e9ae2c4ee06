namespace ImageGear.Windows.Forms
{
	using System;
	using System.Windows.Forms;
	using ImageGear.Formats;

	/// <summary>
	/// Asks for the file (a local path or a URL), the page and the format to load a page with.
	/// </summary>
	internal class IGLoadPageBox : IGDialogBox
	{
		private readonly TextBox path = new TextBox();
		private readonly NumericUpDown pageNumber = new NumericUpDown { Minimum = 0, Maximum = int.MaxValue };
		private readonly ComboBox format = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
		private readonly IGLoadingFormat[] formats = IGLoadingFormat.GetAvailable();

		public IGLoadPageBox()
			: base("Load Page", true)
		{
			AddRow("File or URL", path);
			AddRow("Page", pageNumber);
			AddRow("Format", format);
			foreach (IGLoadingFormat loadingFormat in formats)
				format.Items.Add(loadingFormat.Filter.Split('|')[0]);
			format.SelectedIndex = 0;
		}

		/// <summary>
		/// The chosen file: remote when it is given as a URL.
		/// </summary>
		public ImGearFile File
		{
			get
			{
				Uri uri;
				if (Uri.TryCreate(path.Text, UriKind.Absolute, out uri) && !uri.IsFile)
					return new ImGearRemoteFile(path.Text);
				return new ImGearLocalFile(path.Text);
			}
		}

		public int PageNumber
		{
			get { return (int)pageNumber.Value; }
		}

		/// <summary>
		/// The load options with the chosen format; All Files lets the format be detected.
		/// </summary>
		public ImGearLoadOptions Options
		{
			get { return new ImGearLoadOptions { Format = formats[format.SelectedIndex].ID }; }
		}

		protected override bool Accept()
		{
			return path.Text.Length > 0 && format.SelectedIndex >= 0;
		}
	} // class IGLoadPageBox
} // namespace ImageGear.Windows.Forms
