/*
 * Holds the six edges of a spreadsheet cell border, each an XPC or null, together with the Open
 * XML Border element it was read from. L builds an instance from that element and stores it as a
 * setter on a style entry. M turns each edge into setters for a table style. N adjusts four
 * numeric fields of an OTD context by the edge sizes. J and K replace flagged edges, and O and
 * Clone produce a copy.
 */
namespace A
{
    using ImageGear.Formats.Office.Spreadsheets;
    using System;
    using System.Collections.Generic;

    internal class WFD : ICloneable
    {
        private const string CellBorderKey = "cBdr";

        private WFD(DocumentFormat.OpenXml.Spreadsheet.Border openXmlBorder, XPC left, XPC top, XPC right, XPC bottom, XPC diagonalDown, XPC diagonalUp)
        {
            this.OpenXmlBorder = openXmlBorder;
            this.Left = left;
            this.Top = top;
            this.Right = right;
            this.Bottom = bottom;
            this.DiagonalDown = diagonalDown;
            this.DiagonalUp = diagonalUp;
        }

        public DocumentFormat.OpenXml.Spreadsheet.Border OpenXmlBorder { get; private set; }

        public XPC Left { get; set; }

        public XPC Top { get; set; }

        public XPC Right { get; set; }

        public XPC Bottom { get; set; }

        public XPC DiagonalDown { get; set; }

        public XPC DiagonalUp { get; set; }

        /// <summary>
        /// Applies K to the four straight edges only, so the diagonal edges are never replaced
        /// here.
        /// </summary>
        public static void J(WFD border)
        {
            if (border != null)
            {
                K(border, IGBorderEdgeType.Left);
                K(border, IGBorderEdgeType.Top);
                K(border, IGBorderEdgeType.Right);
                K(border, IGBorderEdgeType.Bottom);
            }
        }

        /// <summary>
        /// An edge is filled only when the matching child element exists, and absent edges stay
        /// null. With the right-to-left setting on, the source's left edge becomes Right and its
        /// right edge becomes Left.
        /// </summary>
        public static void L(DocumentFormat.OpenXml.Spreadsheet.Border border, LPC stylePartEntry, GXC entityContext, ExcelCore measurer)
        {
            WFD wfd = new WFD(border, null, null, null, null, null, null);
            if (border.LeftBorder != null)
            {
                if (entityContext.Settings.RightToLeft)
                {
                    wfd.Right = XPC.V(border.LeftBorder, measurer);
                }
                else
                {
                    wfd.Left = XPC.V(border.LeftBorder, measurer);
                }
            }
            if (border.TopBorder != null)
            {
                wfd.Top = XPC.V(border.TopBorder, measurer);
            }
            if (border.RightBorder != null)
            {
                if (entityContext.Settings.RightToLeft)
                {
                    wfd.Left = XPC.V(border.RightBorder, measurer);
                }
                else
                {
                    wfd.Right = XPC.V(border.RightBorder, measurer);
                }
            }
            if (border.BottomBorder != null)
            {
                wfd.Bottom = XPC.V(border.BottomBorder, measurer);
            }
            // Both diagonals are built from the one DiagonalBorder element. A flag that is missing
            // or false leaves that diagonal null.
            if (((border.DiagonalDown != null) && border.DiagonalDown.HasValue) && border.DiagonalDown.Value)
            {
                wfd.DiagonalDown = XPC.V(border.DiagonalBorder, measurer);
            }
            if (((border.DiagonalUp != null) && border.DiagonalUp.HasValue) && border.DiagonalUp.Value)
            {
                wfd.DiagonalUp = XPC.V(border.DiagonalBorder, measurer);
            }
            // The result is not returned but stored as a setter keyed by NRC.HB on the style
            // entry.
            stylePartEntry.Setters.Add(XFD.G(NRC.HB, wfd));
        }

        public static void M(WFD border, NRC tableStyle, OTD context, List<OPC> setters, WFD outerRowBorders, WFD outerColumnBorders)
        {
            // Every setter name for this style starts with the table style's XE followed by a
            // fixed suffix.
            string namePrefix = tableStyle.XE + WLD.B(0x72dd);
            if (border != null)
            {
                // Each edge is passed with its two neighbouring edges. The left edge also gets Top
                // and Right from outerRowBorders, and the right edge gets Top and Left from
                // outerColumnBorders; these are null when those objects are absent. Both diagonals
                // use Left and Right as neighbours.
                XPC.W(border.Left, IGBorderEdgeType.Left, tableStyle.BindingElement, null, context, namePrefix, setters, border.Top, border.Bottom, (outerRowBorders != null) ? outerRowBorders.Top : null, (outerRowBorders != null) ? outerRowBorders.Right : null);
                XPC.W(border.Top, IGBorderEdgeType.Top, tableStyle.BindingElement, null, context, namePrefix, setters, border.Left, border.Right, null, null);
                XPC.W(border.Right, IGBorderEdgeType.Right, tableStyle.BindingElement, null, context, namePrefix, setters, border.Top, border.Bottom, (outerColumnBorders != null) ? outerColumnBorders.Top : null, (outerColumnBorders != null) ? outerColumnBorders.Left : null);
                XPC.W(border.Bottom, IGBorderEdgeType.Bottom, tableStyle.BindingElement, null, context, namePrefix, setters, border.Left, border.Right, null, null);
                XPC.W(border.DiagonalDown, IGBorderEdgeType.DiagonalDown, tableStyle.BindingElement, null, context, namePrefix, setters, border.Left, border.Right, null, null);
                XPC.W(border.DiagonalUp, IGBorderEdgeType.DiagonalUp, tableStyle.BindingElement, null, context, namePrefix, setters, border.Left, border.Right, null, null);
            }
        }

        /// <summary>
        /// Left and Top lower F and G by their N and add it to H and I. Right and Bottom only add
        /// to H and I. For example, Left.N = 1 and Right.N = 2 turn F = 10, H = 100 into F = 9, H =
        /// 103. Null and diagonal edges change nothing.
        /// </summary>
        public void N(OTD context)
        {
            if (this.Left != null)
            {
                context.F -= this.Left.N;
                context.H += this.Left.N;
            }
            if (this.Top != null)
            {
                context.G -= this.Top.N;
                context.I += this.Top.N;
            }
            if (this.Right != null)
            {
                context.H += this.Right.N;
            }
            if (this.Bottom != null)
            {
                context.I += this.Bottom.N;
            }
        }

        /// <summary>
        /// Handles only the four straight edges, so a diagonal edge type or a null border leaves
        /// everything unchanged. An edge whose Q is true is replaced by the object returned from
        /// the parameterless XPC.V().
        /// </summary>
        public static void K(WFD border, IGBorderEdgeType edgeType)
        {
            if (border != null)
            {
                switch (edgeType)
                {
                    case IGBorderEdgeType.Left:
                        if ((border.Left != null) && border.Left.Q)
                        {
                            border.Left = XPC.V();
                        }
                        break;

                    case IGBorderEdgeType.Top:
                        if ((border.Top != null) && border.Top.Q)
                        {
                            border.Top = XPC.V();
                        }
                        break;

                    case IGBorderEdgeType.Right:
                        if ((border.Right != null) && border.Right.Q)
                        {
                            border.Right = XPC.V();
                        }
                        break;

                    case IGBorderEdgeType.Bottom:
                        if ((border.Bottom != null) && border.Bottom.Q)
                        {
                            border.Bottom = XPC.V();
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Each non-null edge is replaced by the result of its Y method, and null edges stay null.
        /// The OpenXmlBorder reference itself is shared with the original.
        /// </summary>
        public WFD O()
        {
            XPC left = (this.Left != null) ? this.Left.Y() : null;
            XPC top = (this.Top != null) ? this.Top.Y() : null;
            XPC right = (this.Right != null) ? this.Right.Y() : null;
            XPC bottom = (this.Bottom != null) ? this.Bottom.Y() : null;
            XPC diagonalDown = (this.DiagonalDown != null) ? this.DiagonalDown.Y() : null;
            XPC diagonalUp = (this.DiagonalUp != null) ? this.DiagonalUp.Y() : null;
            return new WFD(this.OpenXmlBorder, left, top, right, bottom, diagonalDown, diagonalUp);
        }

        object ICloneable.Clone()
        {
            return this.O();
        }
    }
}
