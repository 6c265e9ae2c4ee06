using System;
using System.Collections;

namespace ImageGear.Core
{
    /// <summary>
    /// The children of a metadata tree. A node added here gets the tree as its parent; a node is
    /// found by its tag or by its name.
    /// </summary>
    [Serializable]
    public class ImGearMetadataNodeList : IEnumerable
    {
        private readonly ArrayList nodes = new ArrayList();
        private readonly ImGearMetadataTree owner;

        internal ImGearMetadataNodeList(ImGearMetadataTree owner)
        {
            this.owner = owner;
        }

        public int Count
        {
            get { return nodes.Count; }
        }

        public ImGearMetadataNode this[int index]
        {
            get { return (ImGearMetadataNode)nodes[index]; }
            set
            {
                value.Parent = owner;
                nodes[index] = value;
            }
        }

        public int Add(ImGearMetadataNode node)
        {
            node.Parent = owner;
            return nodes.Add(node);
        }

        /// <summary>Puts node in place of the first child with its tag, or adds it when there is none; returns its index.</summary>
        public int P(ImGearMetadataNode node)
        {
            for (int index = 0; index < nodes.Count; index++)
            {
                if (this[index].Tag == node.Tag)
                {
                    RemoveAt(index);
                    Insert(index, node);
                    return index;
                }
            }
            return Add(node);
        }

        /// <summary>Adds node before the first child with a greater tag.</summary>
        public int AddOrdered(ImGearMetadataNode node)
        {
            int index = 0;
            while (index < nodes.Count && this[index].Tag <= node.Tag)
            {
                index++;
            }
            Insert(index, node);
            return index;
        }

        /// <summary>Puts the children in the order of their tags, as AddOrdered would have added them.</summary>
        public void Sort()
        {
            ArrayList sorted = new ArrayList(nodes);
            nodes.Clear();
            foreach (ImGearMetadataNode node in sorted)
            {
                AddOrdered(node);
            }
        }

        public void Insert(int index, ImGearMetadataNode node)
        {
            node.Parent = owner;
            nodes.Insert(index, node);
        }

        public bool Contains(ImGearMetadataNode node)
        {
            return nodes.Contains(node);
        }

        public int IndexOf(ImGearMetadataNode node)
        {
            return nodes.IndexOf(node);
        }

        public void Remove(ImGearMetadataNode node)
        {
            if (nodes.Contains(node))
            {
                nodes.Remove(node);
                node.Parent = null;
            }
        }

        /// <summary>Removes the first child with the given tag or name.</summary>
        public void Remove(object tag)
        {
            ImGearMetadataNode node = LookUp(tag);
            if (node != null)
            {
                Remove(node);
            }
        }

        public void RemoveAt(int index)
        {
            this[index].Parent = null;
            nodes.RemoveAt(index);
        }

        public void Clear()
        {
            foreach (ImGearMetadataNode node in nodes)
            {
                node.Parent = null;
            }
            nodes.Clear();
        }

        /// <summary>
        /// The first child with the given tag, or with the given name when tag is a string; null
        /// when there is none.
        /// </summary>
        public ImGearMetadataNode LookUp(object tag)
        {
            string name = tag as string;
            int number = name == null ? Convert.ToInt32(tag) : 0;
            foreach (ImGearMetadataNode node in nodes)
            {
                if (name != null ? name == node.Name : number == node.Tag)
                {
                    return node;
                }
            }
            return null;
        }

        /// <summary>The first leaf child with the given tag or name.</summary>
        public ImGearMetadataLeaf LookUpLeaf(object tag)
        {
            return LookUp(tag) as ImGearMetadataLeaf;
        }

        /// <summary>The first tree child with the given tag or name.</summary>
        public ImGearMetadataTree LookUpTree(object tag)
        {
            return LookUp(tag) as ImGearMetadataTree;
        }

        /// <summary>LookUpLeaf, by the name the format modules call it.</summary>
        public ImGearMetadataLeaf L(object tag)
        {
            return LookUpLeaf(tag);
        }

        /// <summary>LookUpTree, by the name the format modules call it.</summary>
        public ImGearMetadataTree M(object tag)
        {
            return LookUpTree(tag);
        }

        /// <summary>The tree at the end of a path of tags given as one array, or null when one is missing.</summary>
        public ImGearMetadataTree M(Enum[] path)
        {
            ImGearMetadataTree tree = LookUpTree(path[0]);
            for (int i = 1; i < path.Length && tree != null; i++)
            {
                tree = tree.Children.LookUpTree(path[i]);
            }
            return tree;
        }

        /// <summary>The node at the end of a path of tags, down the trees from here, or null when one is missing.</summary>
        public ImGearMetadataNode LookUp(Enum[] path)
        {
            return LookUpPath(path);
        }

        /// <summary>The leaf at the end of a path of names, down the trees from here, or null when one is missing.</summary>
        public ImGearMetadataLeaf LookUpLeaf(string[] path)
        {
            return LookUpPath(path) as ImGearMetadataLeaf;
        }

        private ImGearMetadataNode LookUpPath(IEnumerable path)
        {
            ImGearMetadataNode node = null;
            ImGearMetadataNodeList list = this;
            foreach (object tag in path)
            {
                node = list == null ? null : list.LookUp((object)tag);
                if (node == null)
                {
                    return null;
                }
                list = node is ImGearMetadataTree ? ((ImGearMetadataTree)node).Children : null;
            }
            return node;
        }

        /// <summary>The tree at the end of a path of tags from tag, or null when one is missing.</summary>
        public ImGearMetadataTree M(object tag, params object[] path)
        {
            ImGearMetadataTree tree = LookUpTree(tag);
            for (int i = 0; i < path.Length && tree != null; i++)
            {
                tree = tree.Children.LookUpTree(path[i]);
            }
            return tree;
        }

        public IEnumerator GetEnumerator()
        {
            return nodes.GetEnumerator();
        }
    }
}
