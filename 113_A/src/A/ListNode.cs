namespace A
{
    using System.Collections.Generic;
    using System.Windows;

    /// <summary>
    /// One level of a numbered list: its items (the markers ParagraphMarker adds), the number G the
    /// next item takes and the numbering style H, both also dependency properties (A, B) a paragraph
    /// style may set. (ListNode under another version's names, moved out of InlineObjectRun.cs: its Number
    /// is G, its Style H, as ParagraphMarker calls them, its list item ParagraphMarker and its marker
    /// NumberingAssist the Word map's SRC.)
    /// </summary>
    internal class ListNode : DependencyObject
    {
        #region Private Fields

        private List<ParagraphMarker> items;
        private int level;
        private ListNode next;
        private ParagraphMarker parentItem;

        #endregion

        #region Constructors

        public ListNode(int level, ParagraphMarker parentItem)
        {
            this.Items = new List<ParagraphMarker>();
            this.Level = level;
            this.Next = null;
            this.ParentItem = parentItem;
        }

        #endregion

        #region Dependency Properties

        /// <summary>
        /// An unset number (G) reads as 1.
        /// </summary>
        public static readonly DependencyProperty A = DependencyProperty.Register("KJ.WKB.H",
            typeof(int), typeof(ListNode), new PropertyMetadata(1));

        /// <summary>
        /// The default value is a single SRC instance, shared by every node that never
        /// sets its style (H).
        /// </summary>
        public static readonly DependencyProperty B = DependencyProperty.Register("LWE.KJ.WKB.H",
            typeof(SRC), typeof(ListNode), new PropertyMetadata(new SRC()));

        #endregion

        #region Properties

        public int G
        {
            get { return (int)GetValue(A); }
            set { SetValue(A, value); }
        }

        public SRC H
        {
            get { return (SRC)GetValue(B); }
            set { SetValue(B, value); }
        }

        public List<ParagraphMarker> Items
        {
            get { return this.items; }
            private set { this.items = value; }
        }

        public int Level
        {
            get { return this.level; }
            private set { this.level = value; }
        }

        public ListNode Next
        {
            get { return this.next; }
            set { this.next = value; }
        }

        public ParagraphMarker ParentItem
        {
            get { return this.parentItem; }
            private set { this.parentItem = value; }
        }

        #endregion

        #region Read-Only Properties

        public ParagraphMarker LastItem
        {
            get { return (this.Items.Count > 0) ? this.Items[this.Items.Count - 1] : null; }
        }

        public int ItemCount
        {
            // Counts the items of this node and of every node chained through Next.
            get { return (null == this.Next) ? this.Items.Count : this.Items.Count + this.Next.ItemCount; }
        }

        #endregion

        #region Utility Methods

        /// <summary>
        /// Only values present in the style set are applied, and a null style set is ignored. Missing
        /// entries keep the node's current values.
        /// </summary>
        public DGD ParagraphStyle
        {
            set
            {
                if(null == value)
                    return;

                int magicNumber = 1;
                if(value.Y<int>(ListNode.A, ref magicNumber))
                {
                    this.G = magicNumber;
                }
                SRC numberingAssist = null;
                if(value.Y<SRC>(ListNode.B, ref numberingAssist))
                {
                    this.H = numberingAssist;
                }
            }
        }

        #endregion
    }
}
