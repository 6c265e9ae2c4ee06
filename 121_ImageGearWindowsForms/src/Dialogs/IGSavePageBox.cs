namespace ImageGear.Windows.Forms
{
	using System;
	using System.Windows.Forms;
	using ImageGear.Core;
	using ImageGear.Formats;

	/// <summary>
	/// Asks for the file (a local path or a URL), the page index, the saving mode and the format
	/// to save a page with.
	/// </summary>
	internal class IGSavePageBox : IGDialogBox
	{
		private readonly TextBox path = new TextBox();
		private readonly NumericUpDown pageNumber = new NumericUpDown { Minimum = 0, Maximum = int.MaxValue };
		private readonly ComboBox savingMode = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
		private readonly ComboBox format = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
		private readonly IGSavingFormat[] formats;

		/// <summary>
		/// The options the page is saved with.
		/// </summary>
		internal ImGearSaveOptions saveOptions = new ImGearSaveOptions();

		public IGSavePageBox(ImGearPage page)
			: base("Save Page", true)
		{
			formats = IGSavingFormat.GetAvailable(page, false, ImGearRasterConversionModes.STANDARD);
			AddRow("File or URL", path);
			AddRow("Page", pageNumber);
			AddRow("Saving mode", savingMode);
			IGControlHelper.FillWithEnumValues(savingMode, typeof(ImGearSavingModes));
			AddRow("Format", format);
			foreach (IGSavingFormat savingFormat in formats)
				format.Items.Add(savingFormat.Filter.Split('|')[0]);
			if (formats.Length > 0)
				format.SelectedIndex = 0;
		}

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

		public ImGearSavingModes SavingMode
		{
			get { return (ImGearSavingModes)savingMode.SelectedItem; }
		}

		public ImGearSavingFormats SavingFormat
		{
			get { return formats[format.SelectedIndex].ID; }
		}

		protected override bool Accept()
		{
			return path.Text.Length > 0 && format.SelectedIndex >= 0;
		}
	} // class IGSavePageBox
} // namespace ImageGear.Windows.Forms
