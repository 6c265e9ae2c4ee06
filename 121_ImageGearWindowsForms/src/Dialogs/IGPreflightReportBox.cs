namespace ImageGear.Windows.Forms
{
	using System.Windows.Forms;
	using ImageGear.Formats.PDF;

	/// <summary>
	/// Shows a PDF preflight report against its profile as a tree of its records.
	/// </summary>
	internal class IGPreflightReportBox : IGDialogBox
	{
		public IGPreflightReportBox(ImGearPDFPreflightProfile profile, ImGearPDFPreflightReport report)
			: base("Preflight Report", false)
		{
			AddInfo("Profile", profile);
			TreeView tree = AddRow("Report", new TreeView());
			tree.Nodes.Add(MakeNode(report));
			tree.ExpandAll();
		}

		private static TreeNode MakeNode(ImGearPDFPreflightReport report)
		{
			TreeNode node = new TreeNode(report.Status + " " + report.Code + ": " + report.Description);
			if (report.Records != null)
			{
				foreach (ImGearPDFPreflightReport record in report.Records)
					node.Nodes.Add(MakeNode(record));
			}
			return node;
		}
	} // class IGPreflightReportBox
} // namespace ImageGear.Windows.Forms
