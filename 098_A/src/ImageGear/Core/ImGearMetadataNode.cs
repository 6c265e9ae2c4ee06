using System;
using ImageGear.Formats;

namespace ImageGear.Core
{
    /// <summary>
    /// A node of a metadata tree: a tree of further nodes or a leaf with data. Format and Tag say
    /// what it is; Name is its text name where the format has one.
    /// </summary>
    [Serializable]
    public abstract class ImGearMetadataNode : ICloneable
    {
        private ImGearMetadataFormats format;
        private int tag;
        private string name;
        private ImGearMetadataTree parent;

        protected ImGearMetadataNode(ImGearMetadataFormats format, int tag, string name)
        {
            this.format = format;
            this.tag = tag;
            this.name = name;
        }

        public ImGearMetadataFormats Format
        {
            get { return format; }
            set { format = value; }
        }

        public int Tag
        {
            get { return tag; }
            set { tag = value; }
        }

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public ImGearMetadataTree Parent
        {
            get { return parent; }
            internal set { parent = value; }
        }

        public abstract object Clone();

        /// <summary>Points the node back at the tree it was taken from, once a removal has cleared its parent.</summary>
        public void J(ImGearMetadataTree tree)
        {
            parent = tree;
        }

        /// <summary>Takes the node out of its parent's children.</summary>
        public void K()
        {
            if (parent != null)
            {
                parent.Children.Remove(this);
            }
        }
    }
}
