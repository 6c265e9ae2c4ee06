namespace ImageGear.Windows.Forms
{
	using System.Windows.Forms;
	using ImageGear.Core;

	/// <summary>
	/// Shows a document's type and its pages.
	/// </summary>
	internal class IGDocumentInfoBox : IGDialogBox
	{
		public IGDocumentInfoBox(ImGearDocument document)
			: base("Document Info", false)
		{
			AddInfo("Type", document.GetType().Name);
			AddInfo("Pages", document.Pages.Count);
			ListBox pages = AddRow("Page list", new ListBox());
			for (int i = 0; i < document.Pages.Count; i++)
			{
				ImGearPage page = document.Pages[i];
				pages.Items.Add(i + ": " + page.GetType().Name + (page.DIB == null ? string.Empty : ", " + page.DIB.Width + "x" + page.DIB.Height + ", " + page.DIB.BitDepth + " bpp"));
			}
		}
	} // class IGDocumentInfoBox
} // namespace ImageGear.Windows.Forms
