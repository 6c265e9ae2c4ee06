namespace ImageGear.Windows.Forms
{
	using System.Drawing;
	using System.Windows.Forms;
	using ImageGear.Core;

	/// <summary>
	/// Shows a page's metadata tree.
	/// </summary>
	internal class IGMetadataBox : IGDialogBox
	{
		public IGMetadataBox(ImGearMetadataHead metadata)
			: this(metadata, null)
		{
		}

		public IGMetadataBox(ImGearMetadataHead metadata, Font dataDisplayFont)
			: base("Metadata", false)
		{
			TreeView tree = AddRow("Metadata", new TreeView());
			if (dataDisplayFont != null)
				tree.Font = dataDisplayFont;
			if (metadata != null)
				tree.Nodes.Add(MakeNode(metadata));
		}

		private static TreeNode MakeNode(ImGearMetadataNode node)
		{
			ImGearMetadataLeaf leaf = node as ImGearMetadataLeaf;
			string name = string.IsNullOrEmpty(node.Name) ? node.Format + " " + node.Tag : node.Name;
			TreeNode treeNode = new TreeNode(leaf == null ? name : name + " = " + (leaf.Data is System.Array ? IGConverter.ArrayToString((System.Array)leaf.Data) : leaf.Data));
			ImGearMetadataTree tree = node as ImGearMetadataTree;
			if (tree != null)
			{
				foreach (ImGearMetadataNode child in tree.Children)
					treeNode.Nodes.Add(MakeNode(child));
			}
			return treeNode;
		}
	} // class IGMetadataBox
} // namespace ImageGear.Windows.Forms
