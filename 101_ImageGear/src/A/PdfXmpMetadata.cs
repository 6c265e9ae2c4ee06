/*
 * Reads and writes named properties in a PDF document's XMP metadata tree. propertyPaths maps
 * keys, built from an index, a separator and a property name, to backslash-separated node paths.
 * Each operation tries the indexes 0, 1, 2… for a name until one is missing, splits each path, and
 * walks it from the tree FindMetadataRoot returns. TryGetProperty stops at the first path that
 * yields a value, while SetProperty writes every path and creates missing nodes. List nodes are
 * joined into one string on reading and split into items on writing.
 */
using System;
using System.Collections.Generic;
namespace A
{
	internal class PdfXmpMetadata
	{
		private Dictionary<string, string> propertyPaths;
		private ImageGear.Formats.PDF.ImGearPDFDocument document;
		/// <summary>
		/// Entries for one name must be numbered from 0 without gaps, because every lookup stops at
		/// the first missing index; Add throws on a duplicate key.
		/// </summary>
		internal PdfXmpMetadata(ImageGear.Formats.PDF.ImGearPDFDocument document)
		{
			this.document = document;
			this.propertyPaths = new Dictionary<string, string>();
			this.propertyPaths.Add(JRD.B(19023), JRD.B(19044));
			this.propertyPaths.Add(JRD.B(19161), JRD.B(19182));
			this.propertyPaths.Add(JRD.B(19299), JRD.B(19318));
			this.propertyPaths.Add(JRD.B(19439), JRD.B(19468));
			this.propertyPaths.Add(JRD.B(19589), JRD.B(19608));
			this.propertyPaths.Add(JRD.B(19731), JRD.B(19750));
			this.propertyPaths.Add(JRD.B(19871), JRD.B(19900));
			this.propertyPaths.Add(JRD.B(20021), JRD.B(20040));
			this.propertyPaths.Add(JRD.B(20163), JRD.B(20178));
			this.propertyPaths.Add(JRD.B(20314), JRD.B(20333));
			this.propertyPaths.Add(JRD.B(20481), JRD.B(20498));
			this.propertyPaths.Add(JRD.B(20638), JRD.B(20655));
			this.propertyPaths.Add(JRD.B(20795), JRD.B(20816));
			this.propertyPaths.Add(JRD.B(20956), JRD.B(20977));
		}
		/// <summary>
		/// For each of the four names, every mapped path is normalized in index order; the loop
		/// ends at the first index with no entry.
		/// </summary>
		internal void NormalizeProperties()
		{
			string[] array;
			var array2 = new string[4];
			array2[0] = JRD.B(7959);
			array2[1] = JRD.B(2644);
			array2[2] = JRD.B(2619);
			array2[3] = JRD.B(7944);
			array = array2;
			string[] array3 = array;
			foreach (string text in array3)
			{
				int num = 0;
				while (num < int.MaxValue)
				{
					string text2;
					if (!this.propertyPaths.TryGetValue(num.ToString() + JRD.B(1493) + text, out text2))
					{
						break;
					}
					string text3 = text2;
					char[] array4 = new char[1];
					array4[0] = '\\';
					string[] array5 = text3.Split(array4);
					this.NormalizeProperty(this.FindMetadataRoot(), array5, 0);
					num++;
				}
			}
		}
		/// <summary>
		/// Descends through tree nodes along path until it meets a leaf. That leaf is replaced by a
		/// new XMP ASCII leaf with the same Data and a tag from GetNodeTag, appended at the end of
		/// the children. A null tree or a missing segment leaves everything unchanged.
		/// </summary>
		private void NormalizeProperty(ImageGear.Core.ImGearMetadataTree tree, string[] path, int index)
		{
			if (tree == null)
			{
				return;
			}
			string text = path[index];
			ImageGear.Core.ImGearMetadataNode imGearMetadataNode = this.FindChild(tree, text);
			if (imGearMetadataNode == null)
			{
				return;
			}
			if (imGearMetadataNode is ImageGear.Core.ImGearMetadataTree)
			{
				this.NormalizeProperty((ImageGear.Core.ImGearMetadataTree)imGearMetadataNode, path, index + 1);
				return;
			}
			ImageGear.Core.ImGearMetadataLeaf imGearMetadataLeaf = new ImageGear.Core.ImGearMetadataLeaf(ImageGear.Formats.ImGearMetadataFormats.XMP, this.GetNodeTag(text), (imGearMetadataNode as ImageGear.Core.ImGearMetadataLeaf).Data, ImageGear.Formats.ImGearNativeDataTypes.ASCII, true, text);
			tree.Children.Remove(imGearMetadataNode);
			tree.Children.Add(imGearMetadataLeaf);
		}
		/// <summary>
		/// With no path yielding a value, value is the empty string and the result is false.
		/// </summary>
		internal bool TryGetProperty(string name, out string value)
		{
			int num = 0;
			for (;;)
			{
				string text = num.ToString() + JRD.B(1493) + name;
				if (!this.propertyPaths.ContainsKey(text))
				{
					break;
				}
				string text2 = this.propertyPaths[text];
				string text3 = text2;
				char[] array = new char[1];
				array[0] = '\\';
				string[] array2 = text3.Split(array);
				if (this.TryGetNodeValue(this.FindMetadataRoot(), array2, 0, out value))
				{
					return true;
				}
				num++;
			}
			value = string.Empty;
			return false;
		}
		/// <summary>
		/// Default metadata is installed when no root tree exists, so the walks below have
		/// somewhere to start.
		/// </summary>
		internal void SetProperty(string name, string value)
		{
			if (this.FindMetadataRoot() == null)
			{
				this.CreateDefaultMetadata();
			}
			int num = 0;
			for (;;)
			{
				string text = num.ToString() + JRD.B(1493) + name;
				if (!this.propertyPaths.ContainsKey(text))
				{
					break;
				}
				string text2 = this.propertyPaths[text];
				string text3 = text2;
				char[] array = new char[1];
				array[0] = '\\';
				string[] array2 = text3.Split(array);
				this.SetNodeValue(this.FindMetadataRoot(), array2, 0, value);
				num++;
			}
		}
		/// <summary>
		/// Searches only the direct children of document.Metadata.Child and returns null when no
		/// tree child has the matching name. It is called anew for each path, so a root installed
		/// by CreateDefaultMetadata is found.
		/// </summary>
		private ImageGear.Core.ImGearMetadataTree FindMetadataRoot()
		{
			int i = 0;
			while (i < (this.document.Metadata.Child as ImageGear.Core.ImGearMetadataTree).Children.Count)
			{
				ImageGear.Core.ImGearMetadataNode imGearMetadataNode = (this.document.Metadata.Child as ImageGear.Core.ImGearMetadataTree).Children[i];
				if (imGearMetadataNode is ImageGear.Core.ImGearMetadataTree)
				{
					if ((imGearMetadataNode as ImageGear.Core.ImGearMetadataTree).Name == JRD.B(18931))
					{
						return imGearMetadataNode as ImageGear.Core.ImGearMetadataTree;
					}
				}
				i++;
			}
			return null;
		}
		/// <summary>
		/// The metadata child of a freshly constructed document is cloned before that document is
		/// disposed, so the clone has to come first.
		/// </summary>
		private void CreateDefaultMetadata()
		{
			ImageGear.Formats.PDF.ImGearPDFDocument imGearPDFDocument = new ImageGear.Formats.PDF.ImGearPDFDocument();
			this.document.Metadata.Child = (ImageGear.Core.ImGearMetadataNode)imGearPDFDocument.Metadata.Child.Clone();
			imGearPDFDocument.Dispose();
		}
		private ImageGear.Core.ImGearMetadataNode FindChild(ImageGear.Core.ImGearMetadataTree tree, string name)
		{
			for (int i = 0; i < tree.Children.Count; i++)
			{
				ImageGear.Core.ImGearMetadataNode imGearMetadataNode = tree.Children[i];
				if (imGearMetadataNode.Name == name)
				{
					return imGearMetadataNode;
				}
			}
			return null;
		}
		/// <summary>
		/// A missing segment before the last is created as a tree, with a namespace child when
		/// CreateNamespaceNode returns one. The walk then continues into it through the tree branch
		/// below. A missing last segment becomes a new leaf holding value. If the parent of tree
		/// has tag 11, an extra tag-13 leaf is added ahead of it. An existing leaf just has its
		/// Data replaced.
		/// </summary>
		private void SetNodeValue(ImageGear.Core.ImGearMetadataTree tree, string[] path, int index, string value)
		{
			string text = path[index];
			ImageGear.Core.ImGearMetadataNode imGearMetadataNode = this.FindChild(tree, text);
			if (imGearMetadataNode == null)
			{
				if (index < path.GetLength(0) - 1)
				{
					imGearMetadataNode = new ImageGear.Core.ImGearMetadataTree();
					imGearMetadataNode.Tag = this.GetNodeTag(text);
					imGearMetadataNode.Name = text;
					ImageGear.Core.ImGearMetadataTree imGearMetadataTree = this.CreateNamespaceNode(text);
					if (imGearMetadataTree != null)
					{
						(imGearMetadataNode as ImageGear.Core.ImGearMetadataTree).Children.Add(imGearMetadataTree);
					}
					tree.Children.Add(imGearMetadataNode);
				}
				else
				{
					imGearMetadataNode = new ImageGear.Core.ImGearMetadataLeaf(ImageGear.Formats.ImGearMetadataFormats.TIFF, this.GetNodeTag(text), value, ImageGear.Formats.ImGearNativeDataTypes.ASCII, false, text);
					if (tree.Parent.Tag == 11)
					{
						ImageGear.Core.ImGearMetadataLeaf imGearMetadataLeaf = new ImageGear.Core.ImGearMetadataLeaf(ImageGear.Formats.ImGearMetadataFormats.TIFF, 13, JRD.B(18938), ImageGear.Formats.ImGearNativeDataTypes.ASCII, false, JRD.B(18957));
						tree.Children.Add(imGearMetadataLeaf);
					}
					tree.Children.Add(imGearMetadataNode);
					return;
				}
			}
			if (imGearMetadataNode is ImageGear.Core.ImGearMetadataTree)
			{
				// A tree with this one name holds a list, so the value is split into items instead
				// of the walk going deeper.
				if (text == JRD.B(8022))
				{
					this.SetListValues(imGearMetadataNode as ImageGear.Core.ImGearMetadataTree, value);
					return;
				}
				this.SetNodeValue(imGearMetadataNode as ImageGear.Core.ImGearMetadataTree, path, index + 1, value);
				return;
			}
			else
			{
				(imGearMetadataNode as ImageGear.Core.ImGearMetadataLeaf).Data = value;
			}
		}
		/// <summary>
		/// The four substring tests run in a fixed order and the first match picks both strings. A
		/// name matching none gives null, and the caller then adds no namespace child.
		/// </summary>
		private ImageGear.Core.ImGearMetadataTree CreateNamespaceNode(string name)
		{
			string text = string.Empty;
			string text2 = string.Empty;
			if (name.Contains(JRD.B(3681)))
			{
				text = JRD.B(3681);
				text2 = JRD.B(18966);
			}
			else
			{
				if (name.Contains(JRD.B(3738)))
				{
					text = JRD.B(3738);
					text2 = JRD.B(18973);
				}
				else
				{
					if (name.Contains(JRD.B(3350)))
					{
						text = JRD.B(3350);
						text2 = JRD.B(18978);
					}
					else
					{
						if (name.Contains(JRD.B(3413)))
						{
							text = JRD.B(3413);
							text2 = JRD.B(18989);
						}
					}
				}
			}
			if (text != string.Empty)
			{
				if (text2 != string.Empty)
				{
					var imGearMetadataTree = new ImageGear.Core.ImGearMetadataTree();
					imGearMetadataTree.Tag = 3;
					imGearMetadataTree.Format = ImageGear.Formats.ImGearMetadataFormats.XMP;
					imGearMetadataTree.Name = JRD.B(3082);
					var imGearMetadataLeaf = new ImageGear.Core.ImGearMetadataLeaf(ImageGear.Formats.ImGearMetadataFormats.XMP, 5, text, ImageGear.Formats.ImGearNativeDataTypes.ASCII, false, JRD.B(3101));
					var imGearMetadataLeaf2 = new ImageGear.Core.ImGearMetadataLeaf(ImageGear.Formats.ImGearMetadataFormats.XMP, 4, text2, ImageGear.Formats.ImGearNativeDataTypes.ASCII, false, JRD.B(18996));
					imGearMetadataTree.Children.Add(imGearMetadataLeaf);
					imGearMetadataTree.Children.Add(imGearMetadataLeaf2);
					return imGearMetadataTree;
				}
			}
			return null;
		}
		/// <summary>
		/// Replaces all children with one tag-9 container holding one tag-12 item tree, with a
		/// single leaf, per entry. "a, b;c" splits on comma, semicolon, colon and tab and is
		/// trimmed into items a, b and c; an empty value gives one empty item.
		/// </summary>
		private void SetListValues(ImageGear.Core.ImGearMetadataTree tree, string values)
		{
			tree.Children.Clear();
			var imGearMetadataNode = new ImageGear.Core.ImGearMetadataTree();
			imGearMetadataNode.Name = JRD.B(3334);
			imGearMetadataNode.Format = ImageGear.Formats.ImGearMetadataFormats.XMP;
			imGearMetadataNode.Tag = 9;
			tree.Children.Add(imGearMetadataNode);
			string[] array = values.Split(new char[]
			{
				',',
				';',
				':',
				'\t'
			});
			string[] array2 = array;
			foreach (string text in array2)
			{
				string text2 = text.Trim();
				ImageGear.Core.ImGearMetadataTree imGearMetadataTree = new ImageGear.Core.ImGearMetadataTree(ImageGear.Formats.ImGearMetadataFormats.XMP, 12, JRD.B(3341));
				imGearMetadataNode.Children.Add(imGearMetadataTree);
				ImageGear.Core.ImGearMetadataLeaf imGearMetadataLeaf = new ImageGear.Core.ImGearMetadataLeaf(ImageGear.Formats.ImGearMetadataFormats.XMP, this.GetNodeTag(JRD.B(2671)), text2, ImageGear.Formats.ImGearNativeDataTypes.ASCII, false, JRD.B(2671));
				imGearMetadataTree.Children.Add(imGearMetadataLeaf);
			}
		}
		/// <summary>
		/// Exact names are checked before the prefix test, so an exact match wins over the prefix.
		/// Every other name gets 7.
		/// </summary>
		private int GetNodeTag(string name)
		{
			if (name == JRD.B(2671))
			{
				return 8;
			}
			if (name == JRD.B(3334))
			{
				return 9;
			}
			if (name == JRD.B(3075))
			{
				return 10;
			}
			if (name == JRD.B(5181))
			{
				return 11;
			}
			if (name == JRD.B(3341))
			{
				return 12;
			}
			if (name == JRD.B(3270))
			{
				return 6;
			}
			if (name.IndexOf(JRD.B(19009)) == 0)
			{
				return 1;
			}
			return 7;
		}
		/// <summary>
		/// Treats the first child as the list container and appends each item's first leaf Data
		/// followed by a separator, skipping items with no children. A non-empty result loses its
		/// last two characters, where the final separator sits.
		/// </summary>
		private string JoinListValues(ImageGear.Core.ImGearMetadataTree tree)
		{
			string text = string.Empty;
			if (tree.Children != null)
			{
				if (tree.Children[0] != null)
				{
					foreach (ImageGear.Core.ImGearMetadataNode imGearMetadataNode in (tree.Children[0] as ImageGear.Core.ImGearMetadataTree).Children)
					{
						ImageGear.Core.ImGearMetadataNode imGearMetadataNode2 = imGearMetadataNode;
						if ((imGearMetadataNode2 as ImageGear.Core.ImGearMetadataTree).Children.Count > 0)
						{
							text += ((imGearMetadataNode2 as ImageGear.Core.ImGearMetadataTree).Children[0] as ImageGear.Core.ImGearMetadataLeaf).Data as string;
							text += JRD.B(19018);
						}
					}
					if (0 < text.Length)
					{
						text = text.Substring(0, text.Length - 2);
					}
				}
			}
			return text;
		}
		/// <summary>
		/// A leaf counts only at the last path index. An earlier leaf, a missing node or a null
		/// tree gives false and an empty value, and the list-node name returns the joined list at
		/// whatever depth it appears.
		/// </summary>
		private bool TryGetNodeValue(ImageGear.Core.ImGearMetadataTree tree, string[] path, int index, out string value)
		{
			if (tree != null)
			{
				string text = path[index];
				ImageGear.Core.ImGearMetadataNode imGearMetadataNode = this.FindChild(tree, text);
				if (imGearMetadataNode != null)
				{
					if (imGearMetadataNode is ImageGear.Core.ImGearMetadataTree)
					{
						if (text == JRD.B(8022))
						{
							value = this.JoinListValues(imGearMetadataNode as ImageGear.Core.ImGearMetadataTree);
							return true;
						}
						return this.TryGetNodeValue(imGearMetadataNode as ImageGear.Core.ImGearMetadataTree, path, index + 1, out value);
					}
					else if (index == path.GetLength(0) - 1)
					{
						value = (string)(imGearMetadataNode as ImageGear.Core.ImGearMetadataLeaf).Data;
						return true;
					}
				}
			}
			value = string.Empty;
			return false;
		}
	}
}
