using System;
using System.Collections.Generic;
using System.Windows;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Wordprocessing;
using ImageGear.Formats.Office.Wordprocessing;


namespace A
{
    /// <summary>
    /// The four outer borders of a table cell, plus the inner horizontal and vertical borders that
    /// can stand in for them through L. (TableCellBorders under another version's names: Set is
    /// Convert, GetValue is Merge, SetBorders K, ApplyInnerBorder L, NullifyBorders M, CreateCopy N;
    /// its edges are the Word map's borders PKD, its style DGD, its cell KWC.)
    /// </summary>
    internal class DID : ICloneable
    {
        #region Constants
        private const string TableCellBorderStyleName = "tcBorder";
        #endregion //Constants

        #region Fields
        private PKD left;
        private PKD top;
        private PKD right;
        private PKD bottom;
        private PKD innerHorizontal;
        private PKD innerVertical;
        #endregion //Fields

        #region Constructors
        public DID()
        {
        }
        #endregion

        #region Properties
        public PKD Left
        {
            get { return left; }
            set { left = value; }
        }

        public PKD Top
        {
            get { return top; }
            set { top = value; }
        }

        public PKD Right
        {
            get { return right; }
            set { right = value; }
        }

        public PKD Bottom
        {
            get { return bottom; }
            set { bottom = bottom = value; }
        }
        #endregion //Properties

        #region Methods
        /// <summary>
        /// Get borders for cell using OpenXml data
        /// </summary>
        /// <param name="borderData">Data from OpenXml document describigng borders</param>
        /// <param name="style">Style which receives the borders</param>
        /// <param name="flowDirection">Display flow</param>
        /// <param name="table">Formatting table </param>
        public static void Convert(DocumentFormat.OpenXml.Wordprocessing.TableCellBorders borderData, DGD style, FlowDirection flowDirection, WordCore table)
        {
            // Start and end borders are read after left and right, so they override them when both
            // are given.
            DID borders = new DID();

            if (borderData.LeftBorder != null)
                borders.Left = PKD.Q(borderData.LeftBorder, table);
            if (borderData.TopBorder != null)
                borders.Top = PKD.Q(borderData.TopBorder, table);
            if (borderData.RightBorder != null)
                borders.Right = PKD.Q(borderData.RightBorder, table);
            if (borderData.BottomBorder != null)
                borders.Bottom = PKD.Q(borderData.BottomBorder, table);
            if (borderData.InsideHorizontalBorder != null)
                borders.innerHorizontal = PKD.Q(borderData.InsideHorizontalBorder, table);
            if (borderData.InsideVerticalBorder != null)
                borders.innerVertical = PKD.Q(borderData.InsideVerticalBorder, table);
            if (borderData.StartBorder != null)
            {
                // In a right-to-left layout the start border is drawn on the right and the end
                // border on the left.
                if (flowDirection == FlowDirection.LeftToRight)
                    borders.Left = PKD.Q(borderData.StartBorder, table);
                else
                    borders.Right = PKD.Q(borderData.StartBorder, table);
            }
            if (borderData.EndBorder != null)
            {
                if (flowDirection == FlowDirection.LeftToRight)
                    borders.Right = PKD.Q(borderData.EndBorder, table);
                else
                    borders.Left = PKD.Q(borderData.EndBorder, table);
            }
            BHD setter = style.X(KWC.VB);
            // An existing borders setter is merged with the new borders through GetValue instead
            // of being replaced.
            if (setter == null)
            {
                style.Setters.Add(BHD.F(KWC.VB, borders));
                return;
            }
            setter.Value = Merge(setter, BHD.F(KWC.VB, borders)).Value;
        }

        /// <summary>
        /// Merges two border setters side by side; when either value is not a DID, a
        /// copy of the other setter is returned unchanged.
        /// </summary>
        public static BHD Merge(BHD first, BHD second)
        {
            DID firstData = first.Value as DID;
            if (firstData == null)
                return second.G();
            DID secondData = second.Value as DID;
            if (secondData == null)
                return first.G();
            DID borders = new DID();
            borders.Left = PKD.T(firstData.Left, secondData.Left);
            borders.Top = PKD.T(firstData.Top, secondData.Top);
            borders.Right = PKD.T(firstData.Right, secondData.Right);
            borders.Bottom = PKD.T(firstData.Bottom, secondData.Bottom);
            borders.innerHorizontal = PKD.T(firstData.innerHorizontal, secondData.innerHorizontal);
            borders.innerVertical = PKD.T(firstData.innerVertical, secondData.innerVertical);
            return BHD.F(KWC.VB, borders);
        }

        public static void K(DID borderData, KWC flags, RZC state, List<CQC> DeferredBorders)
        {
            // With no border data all four edges are cleared with the clear-element style.
            if (borderData == null)
            {
                PKD.R(null, IGBorderEdgeType.Left, flags.BindingElement, null, state, WLD.B(24501), DeferredBorders, null, null);
                PKD.R(null, IGBorderEdgeType.Top, flags.BindingElement, null, state, WLD.B(24501), DeferredBorders, null, null);
                PKD.R(null, IGBorderEdgeType.Right, flags.BindingElement, null, state, WLD.B(24501), DeferredBorders, null, null);
                PKD.R(null, IGBorderEdgeType.Bottom, flags.BindingElement, null, state, WLD.B(24501), DeferredBorders, null, null);
                return;
            }

            PKD topBorder = borderData.Top;
            // A missing top border takes the bottom border of the cell above at the same column
            // index, unless that border is null or none.
            if (topBorder == null)
            {
                if (flags.Parent.Previous != null)
                {
                    LYC space = flags.Parent.Previous as LYC;
                    KWC upInnerFlags = space.FK(flags.TI);
                    if (upInnerFlags != null)
                    {
                        if (upInnerFlags.Border != null)
                        {
                            if (!PKD.P(upInnerFlags.Border.Bottom))
                                topBorder = upInnerFlags.Border.Bottom;
                        }
                    }
                }
            }
            else if (flags.Previous == null)
            {
                if (flags.Parent.Previous == null)
                    topBorder = null;
            }

            // The resolved top and the bottom border are passed to the left edge as its
            // neighbours; the top edge gets the left and right borders.
            PKD.R(borderData.Left, IGBorderEdgeType.Left, flags.BindingElement, null, state, WLD.B(24501), DeferredBorders, topBorder, borderData.Bottom);
            PKD.R(borderData.Top, IGBorderEdgeType.Top, flags.BindingElement, null, state, WLD.B(24501), DeferredBorders, borderData.Left, borderData.Right);
            PKD.R(borderData.Right, IGBorderEdgeType.Right, flags.BindingElement, null, state, WLD.B(24501), DeferredBorders, null, borderData.Bottom);
            PKD.R(borderData.Bottom, IGBorderEdgeType.Bottom, flags.BindingElement, null, state, WLD.B(24501), DeferredBorders, null, null);
        }

        /// <summary>
        /// Replaces the border on the requested side by the matching inner border, if that one is set.
        /// </summary>
        /// <param name="edge">specifies the side of border.</param>
        public void L(IGBorderEdgeType edge)
        {
            switch (edge)
            {
                case IGBorderEdgeType.Left:
                    // Replacement happens only when the inner border is set and not none, so an
                    // unset inner border never clears an outer border.
                    if (!PKD.P(innerVertical))
                        Left = innerVertical;
                    break;
                case IGBorderEdgeType.Top:
                    if (!PKD.P(innerHorizontal))
                        Top = innerHorizontal;
                    break;
                case IGBorderEdgeType.Right:
                    if (!PKD.P(innerVertical))
                        Right = innerVertical;
                    break;
                case IGBorderEdgeType.Bottom:
                    if (!PKD.P(innerHorizontal))
                        Bottom = innerHorizontal;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Removes borders on requested side.
        /// </summary>
        /// <param name="vertical">Erases left and right borders.</param>
        public void M(bool vertical)
        {
            if (vertical)
            {
                Left = null;
                Right = null;
            }
            else
            {
                Top = null;
                Bottom = null;
            }
        }

        /// <summary>
        /// A shallow copy: the new object shares the same PKD instances, so changing
        /// one of them shows in both.
        /// </summary>
        public DID N()
        {
            DID new_border = new DID();
            new_border.Left = Left;
            new_border.Top = Top;
            new_border.Right = Right;
            new_border.Bottom = Bottom;
            new_border.innerHorizontal = innerHorizontal;
            new_border.innerVertical = innerVertical;
            return new_border;
        }

        #region ICloneable Members

        object ICloneable.Clone()
        {
            return N();
        }

        #endregion
        #endregion
    }
}
