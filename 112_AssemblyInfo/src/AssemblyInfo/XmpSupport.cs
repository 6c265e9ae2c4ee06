using System;
using System.IO;
using System.Text;
using System.Xml;
using ImageGear.Core;
using ImageGear.Formats;

namespace AssemblyInfo
{
    /// <summary>
    /// The XMP packets of the JPEG 2000 files (in UUID boxes): an XML packet read into a metadata
    /// tree of format XMP (an element a tree, an attribute or text a leaf, each named as in the
    /// packet) and written back, with the page's properties merged into it before a save.
    /// </summary>
    internal static class XmpSupport
    {
        /// <summary>The UUID of the box that holds an XMP packet.</summary>
        internal static readonly byte[] XmpUuid = { 0xBE, 0x7A, 0xCF, 0xCB, 0x97, 0xA9, 0x42, 0xE8, 0x9C, 0x71, 0x99, 0x94, 0x91, 0xE3, 0xAF, 0xAC };

        private const string RdfDescription = "rdf:Description";

        public static ImGearMetadataTree Parse(Stream stream)
        {
            XmlDocument document = new XmlDocument();
            document.Load(stream);
            return ReadElement(document.DocumentElement);
        }

        private static ImGearMetadataTree ReadElement(XmlElement element)
        {
            ImGearMetadataTree tree = new ImGearMetadataTree(ImGearMetadataFormats.XMP, 0, element.Name);
            foreach (XmlAttribute attribute in element.Attributes)
            {
                tree.Children.Add(new ImGearMetadataLeaf(ImGearMetadataFormats.XMP, 0, attribute.Value, ImGearNativeDataTypes.ASCII, false, "@" + attribute.Name));
            }
            foreach (XmlNode node in element.ChildNodes)
            {
                if (node is XmlElement)
                {
                    tree.Children.Add(ReadElement((XmlElement)node));
                }
                else if (node is XmlText)
                {
                    tree.Children.Add(new ImGearMetadataLeaf(ImGearMetadataFormats.XMP, 0, node.Value, ImGearNativeDataTypes.ASCII, false, null));
                }
            }
            return tree;
        }

        public static byte[] Serialize(ImGearMetadataTree xmp)
        {
            MemoryStream stream = new MemoryStream();
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Encoding = new UTF8Encoding(false);
            settings.OmitXmlDeclaration = true;
            using (XmlWriter writer = XmlWriter.Create(stream, settings))
            {
                WriteTree(writer, xmp);
            }
            return stream.ToArray();
        }

        private static void WriteTree(XmlWriter writer, ImGearMetadataTree tree)
        {
            string name = tree.Name;
            int colon = name.IndexOf(':');
            string ns = null;
            if (colon > 0)
            {
                ns = FindNamespace(tree, name.Substring(0, colon));
                writer.WriteStartElement(name.Substring(0, colon), name.Substring(colon + 1), ns ?? string.Empty);
            }
            else
            {
                writer.WriteStartElement(name, FindNamespace(tree, null) ?? string.Empty);
            }
            foreach (ImGearMetadataNode node in tree.Children)
            {
                ImGearMetadataLeaf leaf = node as ImGearMetadataLeaf;
                if (leaf != null && leaf.Name != null && leaf.Name.StartsWith("@"))
                {
                    string attribute = leaf.Name.Substring(1);
                    if (attribute.StartsWith("xmlns"))
                    {
                        continue;
                    }
                    int split = attribute.IndexOf(':');
                    if (split > 0)
                    {
                        writer.WriteAttributeString(attribute.Substring(0, split), attribute.Substring(split + 1), FindNamespace(tree, attribute.Substring(0, split)), Convert.ToString(leaf.Data));
                    }
                    else
                    {
                        writer.WriteAttributeString(attribute, Convert.ToString(leaf.Data));
                    }
                }
            }
            foreach (ImGearMetadataNode node in tree.Children)
            {
                if (node is ImGearMetadataTree)
                {
                    WriteTree(writer, (ImGearMetadataTree)node);
                }
                else if (node.Name == null)
                {
                    writer.WriteString(Convert.ToString(((ImGearMetadataLeaf)node).Data));
                }
            }
            writer.WriteEndElement();
        }

        /// <summary>The URI a prefix (null: the default) is declared with on the tree or a parent.</summary>
        private static string FindNamespace(ImGearMetadataTree tree, string prefix)
        {
            string declaration = prefix == null ? "@xmlns" : "@xmlns:" + prefix;
            for (ImGearMetadataTree node = tree; node != null; node = node.Parent)
            {
                foreach (ImGearMetadataNode child in node.Children)
                {
                    if (child is ImGearMetadataLeaf && child.Name == declaration)
                    {
                        return Convert.ToString(((ImGearMetadataLeaf)child).Data);
                    }
                }
            }
            return null;
        }

        /// <summary>The XMP tree under the metadata, or null.</summary>
        public static ImGearMetadataTree FindTree(ImGearMetadataTree metadata)
        {
            foreach (ImGearMetadataNode node in metadata.Children)
            {
                ImGearMetadataTree tree = node as ImGearMetadataTree;
                if (tree != null)
                {
                    ImGearMetadataTree found = tree.Format == ImGearMetadataFormats.XMP ? tree : FindTree(tree);
                    if (found != null)
                    {
                        return found;
                    }
                }
            }
            return null;
        }

        /// <summary>Sets the packet's dc:format to the MIME type of the file format.</summary>
        public static void SetFileFormat(ImGearMetadataTree xmp, ImGearFormats format)
        {
            SetProperty(xmp, "dc:format", format == ImGearFormats.JPX ? "image/jpx" : "image/jp2");
        }

        /// <summary>Copies the named leaves of the page's own metadata root into the packet.</summary>
        public static void MergeMetadata(ImGearMetadataTree xmp, ImGearMetadataHead metadata)
        {
            ImGearMetadataTree root = metadata.Child as ImGearMetadataTree;
            if (root != null && root.Format != ImGearMetadataFormats.XMP)
            {
                MergeLeaves(xmp, root);
            }
        }

        /// <summary>Copies the named leaves of the trees below the page's own metadata root into the packet.</summary>
        public static void MergeMetadataExtended(ImGearMetadataTree xmp, ImGearMetadataHead metadata)
        {
            ImGearMetadataTree root = metadata.Child as ImGearMetadataTree;
            if (root == null || root.Format == ImGearMetadataFormats.XMP)
            {
                return;
            }
            foreach (ImGearMetadataNode node in root.Children)
            {
                ImGearMetadataTree tree = node as ImGearMetadataTree;
                if (tree != null && tree.Format != ImGearMetadataFormats.XMP)
                {
                    MergeLeaves(xmp, tree);
                }
            }
        }

        private static void MergeLeaves(ImGearMetadataTree xmp, ImGearMetadataTree tree)
        {
            foreach (ImGearMetadataNode node in tree.Children)
            {
                ImGearMetadataLeaf leaf = node as ImGearMetadataLeaf;
                if (leaf != null && leaf.Name != null && leaf.Name.IndexOf(':') > 0 && leaf.Data != null)
                {
                    SetProperty(xmp, leaf.Name, Convert.ToString(leaf.Data));
                }
            }
        }

        /// <summary>Sets the page's size and depth as the packet's tiff:ImageWidth, tiff:ImageLength and tiff:BitsPerSample.</summary>
        public static void MergePageProperties(ImGearMetadataTree xmp, ImGearRasterPage page, PageSaveContext context)
        {
            SetProperty(xmp, "tiff:ImageWidth", page.DIB.Width.ToString());
            SetProperty(xmp, "tiff:ImageLength", page.DIB.Height.ToString());
            SetProperty(xmp, "tiff:BitsPerSample", page.DIB.ChannelDepths[0].ToString());
        }

        /// <summary>Sets a property of the first rdf:Description as an attribute of that name.</summary>
        private static void SetProperty(ImGearMetadataTree xmp, string name, string value)
        {
            ImGearMetadataTree description = FindElement(xmp, RdfDescription) ?? xmp;
            foreach (ImGearMetadataNode node in description.Children)
            {
                if (node is ImGearMetadataLeaf && node.Name == "@" + name)
                {
                    ((ImGearMetadataLeaf)node).Data = value;
                    return;
                }
            }
            description.Children.Add(new ImGearMetadataLeaf(ImGearMetadataFormats.XMP, 0, value, ImGearNativeDataTypes.ASCII, false, "@" + name));
        }

        private static ImGearMetadataTree FindElement(ImGearMetadataTree tree, string name)
        {
            if (tree.Name == name)
            {
                return tree;
            }
            foreach (ImGearMetadataNode node in tree.Children)
            {
                ImGearMetadataTree child = node as ImGearMetadataTree;
                ImGearMetadataTree found = child == null ? null : FindElement(child, name);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }
    }
}
