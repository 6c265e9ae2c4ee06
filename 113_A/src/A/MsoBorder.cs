using System;
using System.Collections.Generic;
using System.Windows;

namespace A
{
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;

    /// <summary>The MS Office border.</summary>
    internal class MsoBorder : ICloneable
    {
        private const string ParagraphBorderElementName = "pBdr";
        private DocumentFormat.OpenXml.Spreadsheet.Border openXmlBorder;

        /// <summary>The left border (if any).</summary>
        private XPC left;

        /// <summary>The top border (if any).</summary>
        private XPC top;

        /// <summary>The right border (if any).</summary>
        private XPC right;

        /// <summary>The bottom border (if any).</summary>
        private XPC bottom;

        /// <summary>The between border (currently unsupported).</summary>
        private XPC between;

        /// <summary>The bar border (currently unsupported).</summary>
        private XPC bar;

        /// <summary>Initializes a new instance of the <see cref="MsoBorder"/> class.</summary>
        /// <param name="border">The source Open XML border.</param>
        /// <param name="left">The left border (if any).</param>
        /// <param name="top">The top border (if any).</param>
        /// <param name="right">The right border (if any).</param>
        /// <param name="bottom">The bottom border (if any).</param>
        /// <param name="between">The between border (currently unsupported).</param>
        /// <param name="bar">The bar border (currently unsupported).</param>
        private MsoBorder(DocumentFormat.OpenXml.Spreadsheet.Border border, XPC left, XPC top, XPC right, XPC bottom, XPC between, XPC bar)
        {
            this.OpenXmlBorder = border;
            this.Left = left;
            this.Top = top;
            this.Right = right;
            this.Bottom = bottom;
            this.Between = between;
            this.Bar = bar;
        }

        /// <summary>Gets or sets the source MS border.</summary>
        public DocumentFormat.OpenXml.Spreadsheet.Border OpenXmlBorder
        {
            get
            {
                return this.openXmlBorder;
            }

            private set
            {
                this.openXmlBorder = value;
            }
        }

        /// <summary>Gets or sets the left MS border.</summary>
        public XPC Left
        {
            get
            {
                return this.left;
            }

            set
            {
                this.left = value;
            }
        }

        /// <summary>Gets or sets the top MS border.</summary>
        public XPC Top
        {
            get
            {
                return this.top;
            }

            set
            {
                this.top = value;
            }
        }

        /// <summary>Gets or sets the right MS border.</summary>
        public XPC Right
        {
            get
            {
                return this.right;
            }

            set
            {
                this.right = value;
            }
        }

        /// <summary>Gets or sets the bottom MS border.</summary>
        public XPC Bottom
        {
            get
            {
                return this.bottom;
            }

            set
            {
                this.bottom = value;
            }
        }

        /// <summary>Gets or sets the between MS border.</summary>
        public XPC Between
        {
            get
            {
                return this.between;
            }

            set
            {
                this.between = value;
            }
        }

        /// <summary>Gets or sets the bar MS border.</summary>
        public XPC Bar
        {
            get
            {
                return this.bar;
            }

            set
            {
                this.bar = value;
            }
        }

        /// <summary>Directly sets the border.</summary>
        /// <param name="border">The MS border.</param>
        /// <param name="style">The rendering element.</param>
        /// <param name="properties">The properties of the parent layout. Contains possibly subsituted fonts and cached measurements.</param>
        public static void Apply(DocumentFormat.OpenXml.Spreadsheet.Border border, LPC style, ExcelCore properties)
        {
            // Only the four outer edges are read from the Open XML border. Between and bar stay
            // null here.
            var result = new MsoBorder(border, null, null, null, null, null, null);
            if (border.LeftBorder != null)
            {
                result.left = XPC.V(border.LeftBorder, properties);
            }

            if (border.TopBorder != null)
            {
                result.top = XPC.V(border.TopBorder, properties);
            }

            if (border.RightBorder != null)
            {
                result.right = XPC.V(border.RightBorder, properties);
            }

            if (border.BottomBorder != null)
            {
                result.bottom = XPC.V(border.BottomBorder, properties);
            }

            // The edges are attached to the style as a setter value keyed by GWC.HB rather than
            // returned to the caller.
            style.Setters.Add(XFD.G(GWC.HB, result));
        }

        /// <summary>Sets the border.</summary>
        /// <param name="border">The MS border.</param>
        /// <param name="block">The rendering element.</param>
        /// <param name="box">The boundary box of the element.</param>
        /// <param name="vectors">A collection to add the new vectors to.</param>
        public static void Render(MsoBorder border, GWC block, OTD box, List<OPC> vectors)
        {
            // This is the binding element of the block's first inline, or null when the block has
            // no inlines. Every edge receives it.
            var firstInline = block.Inlines.Count > 0 ? block.Inlines[0].BindingElement as JSD : null;

            // The stylesheet path is built from the block before the null check, so it is
            // evaluated even when there is no border to draw.
            var stylesheetPath = block.XE + (WLD.B(24501));
            // A null border draws nothing and adds no vectors.
            if (border == null)
            {
                return;
            }

            // Each edge gets its two perpendicular edges as neighbours: left and right get top and
            // bottom, top and bottom get left and right. Vectors are appended in the order left,
            // top, right, bottom.
            XPC.W(border.Left, ImageGear.Formats.Office.Spreadsheets.IGBorderEdgeType.Left, block.BindingElement, firstInline, box, stylesheetPath, vectors, border.Top, border.Bottom, null, null);
            XPC.W(border.Top, ImageGear.Formats.Office.Spreadsheets.IGBorderEdgeType.Top, block.BindingElement, firstInline, box, stylesheetPath, vectors, border.Left, border.Right, null, null);
            XPC.W(border.Right, ImageGear.Formats.Office.Spreadsheets.IGBorderEdgeType.Right, block.BindingElement, firstInline, box, stylesheetPath, vectors, border.Top, border.Bottom, null, null);
            XPC.W(border.Bottom, ImageGear.Formats.Office.Spreadsheets.IGBorderEdgeType.Bottom, block.BindingElement, firstInline, box, stylesheetPath, vectors, border.Left, border.Right, null, null);
        }

        /// <summary>Merges two borders edge by edge.</summary>
        /// <param name="merged">The border of the merged cell.</param>
        /// <param name="content">The border of the content cell.</param>
        /// <returns>The border in effect.</returns>
        public static MsoBorder Merge(MsoBorder merged, MsoBorder content)
        {
            // If either border is null, the other border is returned as it is, not a copy. So a
            // border that exists only on the merged cell is kept when the content border is
            // null.
            if (merged == null || content == null)
            {
                return content ?? merged;
            }

            // Per edge, an edge present on one side only wins. When both are present, an edge
            // whose Q is false beats one whose Q is true. When both Q are false, the larger L wins
            // and ties go to content. When both Q are true, content wins. For example, merged L 3
            // against content L 2 keeps merged, and 2 against 2 keeps content.
            XPC left = null;
            if (merged.Left != null)
            {
                if (content.Left != null)
                {
                    if (!merged.Left.Q && content.Left.Q)
                    {
                        left = merged.Left;
                    }
                    else if (merged.Left.Q && !content.Left.Q)
                    {
                        left = content.Left;
                    }
                    else if (!merged.Left.Q && !content.Left.Q)
                    {
                        if (merged.Left.L > content.Left.L)
                        {
                            left = merged.Left;
                        }
                        else
                        {
                            left = content.Left;
                        }
                    }
                    else
                    {
                        left = content.Left;
                    }
                }
                else if (content.Left == null)
                {
                    left = merged.Left;
                }
            }
            else if (content.Left != null)
            {
                left = content.Left;
            }

            // Same rule as the left edge, applied to the top edges.
            XPC top = null;
            if (merged.Top != null)
            {
                if (content.Top != null)
                {
                    if (!merged.Top.Q && content.Top.Q)
                    {
                        top = merged.Top;
                    }
                    else if (merged.Top.Q && !content.Top.Q)
                    {
                        top = content.Top;
                    }
                    else if (!merged.Top.Q && !content.Top.Q)
                    {
                        if (merged.Top.L > content.Top.L)
                        {
                            top = merged.Top;
                        }
                        else
                        {
                            top = content.Top;
                        }
                    }
                    else
                    {
                        top = content.Top;
                    }
                }
                else if (content.Top == null)
                {
                    top = merged.Top;
                }
            }
            else if (content.Top != null)
            {
                top = content.Top;
            }

            // Same rule as the left edge, applied to the right edges.
            XPC right = null;
            if (merged.Right != null)
            {
                if (content.Right != null)
                {
                    if (!merged.Right.Q && content.Right.Q)
                    {
                        right = merged.Right;
                    }
                    else if (merged.Right.Q && !content.Right.Q)
                    {
                        right = content.Right;
                    }
                    else if (!merged.Right.Q && !content.Right.Q)
                    {
                        if (merged.Right.L > content.Right.L)
                        {
                            right = merged.Right;
                        }
                        else
                        {
                            right = content.Right;
                        }
                    }
                    else
                    {
                        right = content.Right;
                    }
                }
                else if (content.Right == null)
                {
                    right = merged.Right;
                }
            }
            else if (content.Right != null)
            {
                right = content.Right;
            }

            // Same rule as the left edge, applied to the bottom edges.
            XPC bottom = null;
            if (merged.Bottom != null)
            {
                if (content.Bottom != null)
                {
                    if (!merged.Bottom.Q && content.Bottom.Q)
                    {
                        bottom = merged.Bottom;
                    }
                    else if (merged.Bottom.Q && !content.Bottom.Q)
                    {
                        bottom = content.Bottom;
                    }
                    else if (!merged.Bottom.Q && !content.Bottom.Q)
                    {
                        if (merged.Bottom.L > content.Bottom.L)
                        {
                            bottom = merged.Bottom;
                        }
                        else
                        {
                            bottom = content.Bottom;
                        }
                    }
                    else
                    {
                        bottom = content.Bottom;
                    }
                }
                else if (content.Bottom == null)
                {
                    bottom = merged.Bottom;
                }
            }
            else if (content.Bottom != null)
            {
                bottom = content.Bottom;
            }

            // The result keeps the content cell's Open XML border and drops between and bar. The
            // edge objects are shared with the inputs, not cloned, so changing one changes the
            // source border too.
            return new MsoBorder(content.OpenXmlBorder, left, top, right, bottom, null, null);
        }

        /// <summary>Determines whether both of the specified borders are present.</summary>
        /// <param name="first">The first border.</param>
        /// <param name="second">The second border.</param>
        /// <returns>True if neither border is null.</returns>
        public static bool HasDifferences(MsoBorder first, MsoBorder second)
        {
            // Only null-ness is checked here. Two present borders count as different regardless of
            // their edges.
            if (first == null || second == null)
            {
                return false;
            }

            return true;
        }

        /// <summary>Applies the border widths on to the offsets of the given box.</summary>
        /// <param name="box">The boundary box with any current interior padding or border offsets.</param>
        public void ApplyOffsets(OTD box)
        {
            // Left and top move the box origin outward by the edge width and also grow the extent.
            // Right and bottom only grow the extent. Example: left N 1 and right N 2 lower F by 1
            // and raise H by 3. The box is changed in place, so calling this twice applies the
            // widths twice.
            if (this.Left != null)
            {
                box.F -= this.Left.N; // Left X
                box.H += this.Left.N; // Right total length
            }

            if (this.Top != null)
            {
                box.G -= this.Top.N; // Top Y
                box.I += this.Top.N; // Bottom total length
            }

            if (this.Right != null)
            {
                box.H += this.Right.N; // Right total length
            }

            if (this.Bottom != null)
            {
                box.I += this.Bottom.N; // Bottom total length
            }
        }

        /// <summary>Clones this border.</summary>
        /// <returns>An exact copy of this <see cref="MsoBorder"/>.</returns>
        public MsoBorder Clone()
        {
            // Edges are deep-copied through Y. The Open XML border is shared between the original
            // and the copy.
            var left = this.Left != null ? this.Left.Y() : null;
            var top = this.Top != null ? this.Top.Y() : null;
            var right = this.Right != null ? this.Right.Y() : null;
            var bottom = this.Bottom != null ? this.Bottom.Y() : null;
            var between = this.Between != null ? this.Between.Y() : null;
            var bar = this.Bar != null ? this.Bar.Y() : null;
            return new MsoBorder(this.OpenXmlBorder, left, top, right, bottom, between, bar);
        }

        /// <summary>Clones this border.</summary>
        /// <returns>An exact copy of this <see cref="MsoBorder"/>.</returns>
        object ICloneable.Clone()
        {
            // Explicit interface form, so ICloneable callers get the same copy as the typed Clone.
            return this.Clone();
        }
    }
}
