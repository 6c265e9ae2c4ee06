using System.Collections.Generic;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Drawing;

namespace Pegasus.Office.Presentation
{
    /// <summary> Collects the fill, border and text styles of a table cell. </summary>
    internal class CellStyle
    {
        #region Data

        private readonly PresentationContext _context;

        /// <summary>
        /// Holds at most one line style per border; later styles replace or merge with earlier
        /// ones.
        /// </summary>
        private readonly Dictionary<CellBorder, LineStyle> _borders = new Dictionary<CellBorder, LineStyle>(6);

        #endregion //Data

        #region Ctors

        /// <summary> Constructs a cell style with the theme defaults. </summary>
        /// <param name="context">  The presentation context. </param>
        public CellStyle(PresentationContext context)
        {
            _context = context;
            // The fill starts from the theme default, and later Apply calls change it in place.
            this.FillStyle = _context.Theme.GetDefaultFillStyle();
            this.ParaStyles = _context.Theme.GetTextStyles(TextStyleType.Other);
        }

        #endregion //Ctors

        #region Properties

        /// <summary> Gets the fill style. </summary>
        /// <value> The fill style. </value>
        public ImageFill FillStyle { get; private set; }

        /// <summary> Gets the image fill of the cell. </summary>
        /// <value> The image fill. </value>
        public BlipFill Blip { get; private set; }

        /// <summary> Gets the paragraph styles. </summary>
        /// <value> The paragraph styles. </value>
        public ParagraphStyles ParaStyles { get; private set; }

        /// <summary> Gets the cell borders. </summary>
        /// <value> The cell borders. </value>
        public IDictionary<CellBorder, LineStyle> Borders
        {
            get
            {
                return _borders;
            }
        }

        #endregion //Properties

        #region Methods

        /// <summary> Gets the width of a border. </summary>
        /// <param name="border">   The border. </param>
        /// <returns> The border width, or 0 if the border is not set. </returns>
        public double GetBorderWidth(CellBorder border)
        {
            LineStyle line;
            if (_borders.TryGetValue(border, out line))
                return UnitConverter.EmuToPixels * line.Width;

            return 0;
        }

        /// <summary> Applies a cell text style. </summary>
        /// <param name="style">    The text style. </param>
        public void Apply(TableCellTextStyle style)
        {
            if (style == null)
                return;

            // Merging keeps the earlier paragraph styles and layers this text style on top.
            this.ParaStyles = this.ParaStyles.Merge(style);
        }

        /// <summary> Applies a cell style. </summary>
        /// <param name="style">    The cell style. </param>
        public void Apply(TableCellStyle style)
        {
            if (style == null)
                return;

            // Borders are applied before fills; the borders of a cell style replace any earlier
            // style of the same border.
            ApplyBorders(style.TableCellBorders);

            foreach (var element in style.Elements())
            {
                FillProperties fillProperties = element as FillProperties;
                if (fillProperties != null)
                {
                    // Each fill present is applied in order, so if several are given, gradient
                    // beats solid and solid beats no fill.
                    if (fillProperties.NoFill != null)
                        this.FillStyle.SetFillProperty(fillProperties.NoFill);
                    if (fillProperties.SolidFill != null)
                        this.FillStyle.SetFillProperty(fillProperties.SolidFill);
                    if (fillProperties.GradientFill != null)
                        this.FillStyle.SetFillProperty(fillProperties.GradientFill);
                    // An image fill is only stored in Blip; FillStyle is left as it is.
                    if (fillProperties.BlipFill != null)
                        this.Blip = fillProperties.BlipFill;
                    continue;
                }

                FillReference fillReference = element as FillReference;
                if (fillReference != null)
                {
                    // A reference index replaces the whole fill style with the theme entry before
                    // the reference color is applied.
                    if (fillReference.Index != null)
                        this.FillStyle = _context.Theme.GetFillStyle(fillReference.Index.Value);

                    this.FillStyle.SetFillProperty(fillReference);
                }
            }
        }

        /// <summary> Applies cell properties. </summary>
        /// <param name="properties">   The cell properties. </param>
        public void Apply(TableCellProperties properties)
        {
            if (properties == null)
                return;

            // Cell properties merge into borders already set by styles instead of replacing them.
            ApplyBorders(properties);

            foreach (var element in properties.Elements())
            {
                NoFill noFill = element as NoFill;
                if (noFill != null)
                {
                    this.FillStyle.SetFillProperty(noFill);
                    continue;
                }

                SolidFill solidFill = element as SolidFill;
                if (solidFill != null)
                {
                    this.FillStyle.SetFillProperty(solidFill);
                    continue;
                }

                GradientFill gradientFill = element as GradientFill;
                if (gradientFill != null)
                {
                    this.FillStyle.SetFillProperty(gradientFill);
                    continue;
                }

                BlipFill blipFill = element as BlipFill;
                if (blipFill != null)
                    this.Blip = blipFill;
            }
        }

        /// <summary> Sets the borders of a cell style. </summary>
        /// <param name="borders">  The borders. </param>
        private void ApplyBorders(TableCellBorders borders)
        {
            if (borders == null)
                return;

            if (borders.LeftBorder != null)
                _borders[CellBorder.Left] = CreateLineStyle(borders.LeftBorder);
            if (borders.RightBorder != null)
                _borders[CellBorder.Right] = CreateLineStyle(borders.RightBorder);
            if (borders.TopBorder != null)
                _borders[CellBorder.Top] = CreateLineStyle(borders.TopBorder);
            if (borders.BottomBorder != null)
                _borders[CellBorder.Bottom] = CreateLineStyle(borders.BottomBorder);
            if (borders.TopLeftToBottomRightBorder != null)
                _borders[CellBorder.TopLeftToBottomRight] = CreateLineStyle(borders.TopLeftToBottomRightBorder);
            // The top-right to bottom-left diagonal is kept under the BottomLeftToTopRight key,
            // the same key the cell properties update.
            if (borders.TopRightToBottomLeftBorder != null)
                _borders[CellBorder.BottomLeftToTopRight] = CreateLineStyle(borders.TopRightToBottomLeftBorder);
        }

        /// <summary> Updates the borders from the line properties of a cell. </summary>
        /// <param name="properties">   The cell properties. </param>
        private void ApplyBorders(TableCellProperties properties)
        {
            if (properties == null)
                return;

            if (properties.LeftBorderLineProperties != null)
            {
                if (_borders.ContainsKey(CellBorder.Left))
                    _borders[CellBorder.Left].SetLineProperty(properties.LeftBorderLineProperties);
                else
                    _borders[CellBorder.Left] = new LineStyle(properties.LeftBorderLineProperties);
            }

            if (properties.RightBorderLineProperties != null)
            {
                if (_borders.ContainsKey(CellBorder.Right))
                    _borders[CellBorder.Right].SetLineProperty(properties.RightBorderLineProperties);
                else
                    _borders[CellBorder.Right] = new LineStyle(properties.RightBorderLineProperties);
            }

            if (properties.TopBorderLineProperties != null)
            {
                if (_borders.ContainsKey(CellBorder.Top))
                    _borders[CellBorder.Top].SetLineProperty(properties.TopBorderLineProperties);
                else
                    _borders[CellBorder.Top] = new LineStyle(properties.TopBorderLineProperties);
            }

            if (properties.BottomBorderLineProperties != null)
            {
                if (_borders.ContainsKey(CellBorder.Bottom))
                    _borders[CellBorder.Bottom].SetLineProperty(properties.BottomBorderLineProperties);
                else
                    _borders[CellBorder.Bottom] = new LineStyle(properties.BottomBorderLineProperties);
            }

            if (properties.TopLeftToBottomRightBorderLineProperties != null)
            {
                if (_borders.ContainsKey(CellBorder.TopLeftToBottomRight))
                    _borders[CellBorder.TopLeftToBottomRight].SetLineProperty(properties.TopLeftToBottomRightBorderLineProperties);
                else
                    _borders[CellBorder.TopLeftToBottomRight] = new LineStyle(properties.TopLeftToBottomRightBorderLineProperties);
            }

            if (properties.BottomLeftToTopRightBorderLineProperties != null)
            {
                if (_borders.ContainsKey(CellBorder.BottomLeftToTopRight))
                    _borders[CellBorder.BottomLeftToTopRight].SetLineProperty(properties.BottomLeftToTopRightBorderLineProperties);
                else
                    _borders[CellBorder.BottomLeftToTopRight] = new LineStyle(properties.BottomLeftToTopRightBorderLineProperties);
            }
        }

        /// <summary> Creates a line style for a border. </summary>
        /// <param name="style">    The border style. </param>
        /// <returns> The line style. </returns>
        private LineStyle CreateLineStyle(ThemeableLineStyleType style)
        {
            LineStyle line;
            if (style.LineReference != null && style.LineReference.Index != null)
            {
                // A theme line style is used as the base and the border's own outline is laid over
                // it.
                line = _context.Theme.GetLineStyle(style.LineReference.Index.Value);
                line.SetLineProperty(style.Outline);
            }
            else
            {
                line = new LineStyle(style.Outline);
            }

            return line;
        }

        #endregion //Methods
    }
}
