using System;
using ImageGear.Formats;

namespace ImageGear.Core
{
    /// <summary>A metadata node that holds further nodes.</summary>
    [Serializable]
    public class ImGearMetadataTree : ImGearMetadataNode
    {
        private ImGearMetadataNodeList children;

        /// <summary>The typed view (ImageGear.Formats.XMP) last made over this tree, kept so that repeated gets give the same object.</summary>
        [NonSerialized]
        internal object T;

        public ImGearMetadataTree()
            : this(ImGearMetadataFormats.UNKNOWN, 0, null)
        {
        }

        public ImGearMetadataTree(ImGearMetadataFormats format, int tag)
            : this(format, tag, null)
        {
        }

        public ImGearMetadataTree(ImGearMetadataFormats format, int tag, string name)
            : base(format, tag, name)
        {
            children = new ImGearMetadataNodeList(this);
        }

        public ImGearMetadataNodeList Children
        {
            get { return children; }
        }

        /// <summary>The first child, or null; setting it puts the node first, in place of the old one.</summary>
        public ImGearMetadataNode Child
        {
            get { return children.Count == 0 ? null : children[0]; }
            set
            {
                if (children.Count != 0)
                {
                    children.Remove(children[0]);
                }
                if (value != null)
                {
                    children.Insert(0, value);
                }
            }
        }

        /// <summary>The data of the leaf child with the given tag, or null.</summary>
        public object GetTag(object tag)
        {
            ImGearMetadataLeaf leaf = children.L(tag);
            return leaf == null ? null : leaf.Data;
        }

        /// <summary>Sets the data of the leaf child with the given tag, adding the leaf if there is none.</summary>
        public void SetTag(ImGearMetadataFormats format, object tag, object value)
        {
            ImGearMetadataLeaf leaf = children.L(tag);
            ImGearNativeDataTypes type = value is string || value is string[] ? ImGearNativeDataTypes.ASCII
                : value is byte[] ? ImGearNativeDataTypes.BYTE
                : value is ushort[] || value is short[] ? ImGearNativeDataTypes.SHORT
                : ImGearNativeDataTypes.LONG;
            if (leaf == null)
            {
                children.AddOrdered(new ImGearMetadataLeaf(format, Convert.ToInt32(tag), value, type, true));
            }
            else
            {
                leaf.Data = value;
                leaf.NativeType = type;
            }
        }

        public string GetTagAsString(object tag)
        {
            return GetTag(tag) as string;
        }

        public void SetTagAsString(ImGearMetadataFormats format, object tag, string value)
        {
            SetTag(format, tag, value);
        }

        public byte[] GetTagAsBytes(object tag)
        {
            return GetTag(tag) as byte[];
        }

        public void SetTagAsBytes(ImGearMetadataFormats format, object tag, byte[] value)
        {
            SetTag(format, tag, value);
        }

        public uint[] GetTagAsUInt32Array(object tag)
        {
            return GetTag(tag) as uint[];
        }

        public void SetTagAsUInt32Array(ImGearMetadataFormats format, object tag, uint[] value)
        {
            SetTag(format, tag, value);
        }

        public string[] GetTagAsStringArray(object tag)
        {
            return GetTag(tag) as string[];
        }

        public void SetTagAsStringArray(ImGearMetadataFormats format, object tag, string[] value)
        {
            SetTag(format, tag, value);
        }

        // The typed forms the EXIF GPS and Interop views (ImageGear.Formats.EXIF) read and write
        // their tags in; a tag that is missing, or holds another type, reads as null.
        internal string GetString(object tag) { return GetTag(tag) as string; }

        internal void SetString(ImGearMetadataFormats format, object tag, string value) { SetTag(format, tag, value); }

        internal byte[] GetUByteArray(object tag) { return GetTag(tag) as byte[]; }

        internal void SetUByteArray(ImGearMetadataFormats format, object tag, byte[] value) { SetTag(format, tag, value); }

        internal ushort? GetUShort(object tag) { return GetTag(tag) as ushort?; }

        internal void SetUShort(ImGearMetadataFormats format, object tag, ushort? value) { SetTag(format, tag, value); }

        internal ImGearRationalUInt? GetULong(object tag) { return GetTag(tag) as ImGearRationalUInt?; }

        internal void SetULong(ImGearMetadataFormats format, object tag, ImGearRationalUInt? value) { SetTag(format, tag, value); }

        internal ImGearRationalUInt[] GetULongArray(object tag) { return GetTag(tag) as ImGearRationalUInt[]; }

        internal void SetULongArray(ImGearMetadataFormats format, object tag, ImGearRationalUInt[] value) { SetTag(format, tag, value); }

        /// <summary>The tree at the end of a path of child trees, each made when it is missing.</summary>
        public ImGearMetadataTree L(A.HL[] path)
        {
            ImGearMetadataTree tree = this;
            foreach (A.HL step in path)
            {
                ImGearMetadataTree child = null;
                foreach (ImGearMetadataNode node in tree.Children)
                {
                    if (node is ImGearMetadataTree && node.Tag == step.B && (step.C == null || step.C == node.Name))
                    {
                        child = (ImGearMetadataTree)node;
                        break;
                    }
                }
                if (child == null)
                {
                    child = new ImGearMetadataTree(step.A, step.B, step.C);
                    tree.Children.AddOrdered(child);
                }
                tree = child;
            }
            return tree;
        }

        /// <summary>A deep copy: every child is cloned into the new tree.</summary>
        public override object Clone()
        {
            ImGearMetadataTree tree = (ImGearMetadataTree)MemberwiseClone();
            tree.Parent = null;
            tree.T = null;
            tree.children = new ImGearMetadataNodeList(tree);
            foreach (ImGearMetadataNode child in children)
            {
                tree.children.Add((ImGearMetadataNode)child.Clone());
            }
            return tree;
        }
    }

    /// <summary>The root of a page's metadata: one tree for each format the page carries.</summary>
    [Serializable]
    public class ImGearMetadataHead : ImGearMetadataTree
    {
        public ImGearMetadataHead()
            : base(ImGearMetadataFormats.ROOT, 0, null)
        {
        }

        /// <summary>The root of metadata read from a file of the given format.</summary>
        public ImGearMetadataHead(ImGearMetadataFormats format)
            : base(format, 0, null)
        {
        }

        private ImGearMetadataCommon common = new ImGearMetadataCommon();

        /// <summary>The metadata common to all formats.</summary>
        public ImGearMetadataCommon Common
        {
            get { return common; }
        }

        /// <summary>The node at the end of a path of tags, followed down from the format's tree (Child); null when a step is missing.</summary>
        public ImGearMetadataNode JC(params object[] path)
        {
            ImGearMetadataNode node = Child;
            foreach (object tag in path)
            {
                ImGearMetadataTree tree = node as ImGearMetadataTree;
                node = tree == null ? null : tree.Children.LookUp(tag);
            }
            return node;
        }
    }
}
