using System.Collections.Generic;
using System.Windows.Media;

namespace A
{
    /// <summary>
    /// The borders of a PowerPoint paragraph, the style value of XHD.EC: each edge, null when not
    /// drawn, has a line width M, a space N to the text and a colour.
    /// </summary>
    internal class WHD
    {
        public Edge Left { get; set; }

        public Edge Top { get; set; }

        public Edge Right { get; set; }

        public Edge Bottom { get; set; }

        /// <summary>
        /// True when both sets of borders have the same edges.
        /// </summary>
        public static bool M(WHD first, WHD second)
        {
            if (first == null || second == null)
                return first == second;

            return Edge.Same(first.Left, second.Left) && Edge.Same(first.Top, second.Top)
                && Edge.Same(first.Right, second.Right) && Edge.Same(first.Bottom, second.Bottom);
        }

        /// <summary>
        /// Widens rect by each edge's width and space, so the borders are drawn outside the text.
        /// </summary>
        public void M(OTD rect)
        {
            if (Left != null)
            {
                rect.F -= Left.M + Left.N;
                rect.H += Left.M + Left.N;
            }

            if (Top != null)
            {
                rect.G -= Top.M + Top.N;
                rect.I += Top.M + Top.N;
            }

            if (Right != null)
                rect.H += Right.M + Right.N;

            if (Bottom != null)
                rect.I += Bottom.M + Bottom.N;
        }

        /// <summary>
        /// Draws each edge of border as a line along rect, added to the paragraph's content.
        /// </summary>
        public static void K(WHD border, XHD paragraph, OTD rect, List<KRC> content)
        {
            if (border == null)
                return;

            AddLine(border.Top, paragraph, content, rect.F, rect.G, rect.F + rect.H, rect.G);
            AddLine(border.Bottom, paragraph, content, rect.F, rect.G + rect.I, rect.F + rect.H, rect.G + rect.I);
            AddLine(border.Left, paragraph, content, rect.F, rect.G, rect.F, rect.G + rect.I);
            AddLine(border.Right, paragraph, content, rect.F + rect.H, rect.G, rect.F + rect.H, rect.G + rect.I);
        }

        private static void AddLine(Edge edge, XHD paragraph, List<KRC> content, double x1, double y1, double x2, double y2)
        {
            if (edge == null || edge.M <= 0)
                return;

            WED line = WED.GE(paragraph.BindingElement, null, false);
            line.HD = edge.Color;
            line.GD = edge.M;
            line.UE();
            line.XC(x1, y1, true);
            line.XE(x2, y2, true);
            line.VE();
            line.UC();
            content.Add(line);
        }

        /// <summary>
        /// One edge of the borders.
        /// </summary>
        internal class Edge
        {
            public double M { get; set; }

            public double N { get; set; }

            public Color Color { get; set; }

            public static bool Same(Edge first, Edge second)
            {
                if (first == null || second == null)
                    return first == second;

                return first.M == second.M && first.N == second.N && first.Color == second.Color;
            }
        }
    }
}
