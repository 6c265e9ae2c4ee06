namespace ImageGear.Windows.Forms
{
	using System;
	using System.IO;
	using System.Windows.Forms;
	using ImageGear.Formats;

	/// <summary>
	/// The open-file dialog that also gives the format of the chosen file and the page chosen in
	/// it. The filter comes in the Win32 form: names and patterns separated by '\0'.
	/// </summary>
	internal class OpenFileDialogEx : IDisposable
	{
		private readonly OpenFileDialog dialog = new OpenFileDialog();
		private readonly IWin32Window owner;
		private ImGearFormats fileFormat = ImGearFormats.None;

		public OpenFileDialogEx(string title, string filter, IWin32Window owner)
		{
			this.owner = owner;
			this.dialog.Title = title;
			string[] parts = filter.Split(new char[] { '\0' }, StringSplitOptions.RemoveEmptyEntries);
			this.dialog.Filter = string.Join("|", parts, 0, parts.Length - parts.Length % 2);
		}

		public string SelectedPath
		{
			get { return dialog.FileName; }
		}

		public ImGearFormats FileFormat
		{
			get { return fileFormat; }
		}

		/// <summary>
		/// The page to load; the dialog offers the file's first page.
		/// </summary>
		public int SelectedPageIndex
		{
			get { return 0; }
		}

		/// <summary>
		/// Shows the dialog; true when a file was chosen. The file's format is detected.
		/// </summary>
		public bool Show()
		{
			if (DialogResult.OK != dialog.ShowDialog(owner))
				return false;
			using (FileStream stream = new FileStream(dialog.FileName, FileMode.Open, FileAccess.Read, FileShare.Read))
			{
				IImGearFormat format = ImGearFileFormats.Detect(stream);
				fileFormat = format == null ? ImGearFormats.None : format.ID;
			}
			return true;
		}

		public void Dispose()
		{
			dialog.Dispose();
		}
	} // class OpenFileDialogEx
} // namespace ImageGear.Windows.Forms
