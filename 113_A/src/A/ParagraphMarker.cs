/*
 * Attaches a numbering marker to a ListNode paragraph. The private constructor means markers come
 * only from Create, which takes the marker text from the paragraph's H, records an index, appends
 * the marker to the paragraph's items and then applies the given style to the text.
 */
namespace A
{
    using System;
    using System.Windows;

    internal class ParagraphMarker
    {
        private ListNode root;
        private SRC numberingText;
        private int index;

        private ParagraphMarker()
        {
        }

        public ListNode Root
        {
            get
            {
                return this.root;
            }

            private set
            {
                this.root = value;
            }
        }

        public SRC Marker
        {
            get
            {
                return this.numberingText;
            }

            private set
            {
                this.numberingText = value;
            }
        }

        public int Index
        {
            get
            {
                return this.index;
            }

            private set
            {
                this.index = value;
            }
        }

        public static void Create(ListNode paragraph, LXC style, WordCore hintingSize)
        {
            ParagraphMarker marker = new ParagraphMarker();
            marker.Root = paragraph;
            // The marker is handed to L before its Index is set, so L sees an index of 0.
            marker.Marker = paragraph.H.L(marker);
            // Computed before the append: 3 existing items and a G of 2 give an index of 5.
            marker.Index = paragraph.Items.Count + paragraph.G;

            // add marker to paragraph
            marker.Root.Items.Add(marker);

            // apply style to text marker
            marker.Marker.M(style, null, hintingSize);
        }
    }
}
