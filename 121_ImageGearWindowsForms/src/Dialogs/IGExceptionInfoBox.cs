namespace ImageGear.Windows.Forms
{
	using System;
	using System.Windows.Forms;

	/// <summary>
	/// Shows an exception: its type, message and stack trace, with those of its inner exceptions.
	/// </summary>
	internal class IGExceptionInfoBox : IGDialogBox
	{
		public IGExceptionInfoBox(Exception exception)
			: base("Exception", false)
		{
			AddInfo("Type", exception.GetType().FullName);
			AddInfo("Message", exception.Message);
			AddRow("Details", new TextBox { Text = exception.ToString(), ReadOnly = true, Multiline = true, ScrollBars = ScrollBars.Both });
		}
	} // class IGExceptionInfoBox
} // namespace ImageGear.Windows.Forms
