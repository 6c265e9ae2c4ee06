using System;
using System.Collections.Generic;
using System.Windows;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Wordprocessing;
using System.Windows.Media.TextFormatting;


namespace ImageGear.Formats.Office.Wordprocessing
{
    /// <summary>
    /// The four outer borders of a table cell, plus the inner horizontal and vertical borders that
    /// can stand in for them through ApplyInnerBorder.
    /// </summary>
    internal class TableCellBorders : ICloneable
    {
        #region Constants
        private const string TableCellBorderStyleName = "tcBorder";
        #endregion //Constants

        #region Fields
        private BorderProperties left;
        private BorderProperties top;
        private BorderProperties right;
        private BorderProperties bottom;
        private BorderProperties innerHorizontal;
        private BorderProperties innerVertical;
        #endregion //Fields

        #region Constructors
        public TableCellBorders()
        {
        }
        #endregion

        #region Properties
        public BorderProperties Left
        {
            get { return left; }
            set { left = value; }
        }

        public BorderProperties Top
        {
            get { return top; }
            set { top = value; }
        }

        public BorderProperties Right
        {
            get { return right; }
            set { right = value; }
        }

        public BorderProperties Bottom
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
        public static void Set(DocumentFormat.OpenXml.Wordprocessing.TableCellBorders borderData, TableStyle style, FlowDirection flowDirection, FormattingTable table)
        {
            // Start and end borders are read after left and right, so they override them when both
            // are given.
            TableCellBorders borders = new TableCellBorders();

            if (borderData.LeftBorder != null)
                borders.Left = BorderProperties.Get(borderData.LeftBorder, table);
            if (borderData.TopBorder != null)
                borders.Top = BorderProperties.Get(borderData.TopBorder, table);
            if (borderData.RightBorder != null)
                borders.Right = BorderProperties.Get(borderData.RightBorder, table);
            if (borderData.BottomBorder != null)
                borders.Bottom = BorderProperties.Get(borderData.BottomBorder, table);
            if (borderData.InsideHorizontalBorder != null)
                borders.innerHorizontal = BorderProperties.Get(borderData.InsideHorizontalBorder, table);
            if (borderData.InsideVerticalBorder != null)
                borders.innerVertical = BorderProperties.Get(borderData.InsideVerticalBorder, table);
            if (borderData.StartBorder != null)
            {
                // In a right-to-left layout the start border is drawn on the right and the end
                // border on the left.
                if (flowDirection == FlowDirection.LeftToRight)
                    borders.Left = BorderProperties.Get(borderData.StartBorder, table);
                else
                    borders.Right = BorderProperties.Get(borderData.StartBorder, table);
            }
            if (borderData.EndBorder != null)
            {
                if (flowDirection == FlowDirection.LeftToRight)
                    borders.Right = BorderProperties.Get(borderData.EndBorder, table);
                else
                    borders.Left = BorderProperties.Get(borderData.EndBorder, table);
            }
            Setter setter = style.Get(TableCellStyleProperties.Borders);
            // An existing borders setter is merged with the new borders through GetValue instead
            // of being replaced.
            if (setter == null)
            {
                style.Setters.Add(Setter.Get(TableCellStyleProperties.Borders, borders));
                return;
            }
            setter.Value = GetValue(setter, Setter.Get(TableCellStyleProperties.Borders, borders)).Value;
        }

        /// <summary>
        /// Merges two border setters side by side; when either value is not a TableCellBorders, a
        /// copy of the other setter is returned unchanged.
        /// </summary>
        public static Setter GetValue(Setter first, Setter second)
        {
            TableCellBorders firstData = first.Value as TableCellBorders;
            if (firstData == null)
                return second.GetCopy();
            TableCellBorders secondData = second.Value as TableCellBorders;
            if (secondData == null)
                return first.GetCopy();
            TableCellBorders borders = new TableCellBorders();
            borders.Left = BorderProperties.GetValue(firstData.Left, secondData.Left);
            borders.Top = BorderProperties.GetValue(firstData.Top, secondData.Top);
            borders.Right = BorderProperties.GetValue(firstData.Right, secondData.Right);
            borders.Bottom = BorderProperties.GetValue(firstData.Bottom, secondData.Bottom);
            borders.innerHorizontal = BorderProperties.GetValue(firstData.innerHorizontal, secondData.innerHorizontal);
            borders.innerVertical = BorderProperties.GetValue(firstData.innerVertical, secondData.innerVertical);
            return Setter.Get(TableCellStyleProperties.Borders, borders);
        }

        public static void SetBorders(TableCellBorders borderData, TableCellStyleProperties flags, RenderingState state, List<VObjType> DeferredBorders)
        {
            // With no border data all four edges are cleared with the clear-element style.
            if (borderData == null)
            {
                BorderProperties.SetTookenBorders(null, IGBorderEdgeType.Left, flags.BindingElement, null, state, WordprocessingValues.clearElementBorderStyleName, DeferredBorders, null, null);
                BorderProperties.SetTookenBorders(null, IGBorderEdgeType.Top, flags.BindingElement, null, state, WordprocessingValues.clearElementBorderStyleName, DeferredBorders, null, null);
                BorderProperties.SetTookenBorders(null, IGBorderEdgeType.Right, flags.BindingElement, null, state, WordprocessingValues.clearElementBorderStyleName, DeferredBorders, null, null);
                BorderProperties.SetTookenBorders(null, IGBorderEdgeType.Bottom, flags.BindingElement, null, state, WordprocessingValues.clearElementBorderStyleName, DeferredBorders, null, null);
                return;
            }

            BorderProperties topBorder = borderData.Top;
            // A missing top border takes the bottom border of the cell above at the same column
            // index, unless that border is null or none.
            if (topBorder == null)
            {
                if (flags.Parent.Previous != null)
                {
                    TableCellSpace space = flags.Parent.Previous as TableCellSpace;
                    TableCellStyleProperties upInnerFlags = space.GetInnerPropertiesByIndex(flags.ColumnIndex);
                    if (upInnerFlags != null)
                    {
                        if (upInnerFlags.Border != null)
                        {
                            if (!BorderProperties.IsNullOrNone(upInnerFlags.Border.Bottom))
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
            BorderProperties.SetTookenBorders(borderData.Left, IGBorderEdgeType.Left, flags.BindingElement, null, state, WordprocessingValues.clearElementBorderStyleName, DeferredBorders, topBorder, borderData.Bottom);
            BorderProperties.SetTookenBorders(borderData.Top, IGBorderEdgeType.Top, flags.BindingElement, null, state, WordprocessingValues.clearElementBorderStyleName, DeferredBorders, borderData.Left, borderData.Right);
            BorderProperties.SetTookenBorders(borderData.Right, IGBorderEdgeType.Right, flags.BindingElement, null, state, WordprocessingValues.clearElementBorderStyleName, DeferredBorders, null, borderData.Bottom);
            BorderProperties.SetTookenBorders(borderData.Bottom, IGBorderEdgeType.Bottom, flags.BindingElement, null, state, WordprocessingValues.clearElementBorderStyleName, DeferredBorders, null, null);
        }

        /// <summary>
        /// Replaces the border on the requested side by the matching inner border, if that one is set.
        /// </summary>
        /// <param name="edge">specifies the side of border.</param>
        public void ApplyInnerBorder(IGBorderEdgeType edge)
        {
            switch (edge)
            {
                case IGBorderEdgeType.Left:
                    // Replacement happens only when the inner border is set and not none, so an
                    // unset inner border never clears an outer border.
                    if (!BorderProperties.IsNullOrNone(innerVertical))
                        Left = innerVertical;
                    break;
                case IGBorderEdgeType.Top:
                    if (!BorderProperties.IsNullOrNone(innerHorizontal))
                        Top = innerHorizontal;
                    break;
                case IGBorderEdgeType.Right:
                    if (!BorderProperties.IsNullOrNone(innerVertical))
                        Right = innerVertical;
                    break;
                case IGBorderEdgeType.Bottom:
                    if (!BorderProperties.IsNullOrNone(innerHorizontal))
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
        public void NullifyBorders(bool vertical)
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
        /// A shallow copy: the new object shares the same BorderProperties instances, so changing
        /// one of them shows in both.
        /// </summary>
        public TableCellBorders CreateCopy()
        {
            TableCellBorders new_border = new TableCellBorders();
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
            return CreateCopy();
        }

        #endregion
        #endregion
    }
}
