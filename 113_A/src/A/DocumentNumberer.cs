namespace A
{
    using System.Collections.Generic;

    /// <summary>
    /// Numbers the list paragraphs of a Word layout (WordCore.Numberer): H gives a laid-out paragraph its
    /// list marker. The items of one numbering instance at one level are counted in one list node
    /// ListNode from the level's start value; an item of a lower level starts the deeper levels again,
    /// and a new node hangs under the last item of the level above it. No file holds this class
    /// (DocumentCore, another version's WordCore, calls it DocumentNumberer); written from its callers,
    /// the list node ListNode, the marker ParagraphMarker and the numbering style MYC.NumberingStyle
    /// gives (its ListNode.A start value, ListNode.B marker and its numbering MYC).
    /// </summary>
    internal class DocumentNumberer
    {
        private readonly Dictionary<int, SortedList<int, ListNode>> lists = new Dictionary<int, SortedList<int, ListNode>>();

        public void H(LXC paragraph, DGD listStyle, WordCore document)
        {
            MYC numbering = listStyle.NumberingStyle;
            if (numbering == null)
            {
                return;
            }

            int level = numbering.CurrentLevelIndex < 0 ? 0 : numbering.CurrentLevelIndex;
            SortedList<int, ListNode> levels;
            if (!lists.TryGetValue(numbering.NumberID, out levels))
            {
                levels = new SortedList<int, ListNode>();
                lists.Add(numbering.NumberID, levels);
            }

            // Deeper levels start again after an item of this level.
            while (levels.Count > 0 && levels.Keys[levels.Count - 1] > level)
            {
                levels.RemoveAt(levels.Count - 1);
            }

            ListNode node;
            if (!levels.TryGetValue(level, out node))
            {
                ListNode parent = levels.Count > 0 ? levels.Values[levels.Count - 1] : null;
                node = new ListNode(level, parent != null ? parent.LastItem : null);
                node.ParagraphStyle = listStyle;
                levels.Add(level, node);
            }

            ParagraphMarker.Create(node, paragraph, document);
        }

        /// <summary>
        /// Forgets the lists, so a new layout numbers from the start.
        /// </summary>
        public void Clear()
        {
            lists.Clear();
        }
    }
}
