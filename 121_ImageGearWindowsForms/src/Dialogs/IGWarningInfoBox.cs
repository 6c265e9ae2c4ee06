namespace ImageGear.Windows.Forms
{
	using System.Windows.Forms;
	using ImageGear.Core;

	/// <summary>
	/// Lists the warnings gathered while pages were loaded and saved.
	/// </summary>
	internal class IGWarningInfoBox : IGDialogBox
	{
		private readonly ListBox warnings = new ListBox();

		public IGWarningInfoBox()
			: base("Warnings", false)
		{
			AddRow("Warnings", warnings);
		}

		public void AddWarning(ImGearWarning warning)
		{
			warnings.Items.Add(warning);
		}

		public void ClearWarnings()
		{
			warnings.Items.Clear();
		}
	} // class IGWarningInfoBox
} // namespace ImageGear.Windows.Forms
