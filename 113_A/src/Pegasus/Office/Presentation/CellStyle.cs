using System.Collections.Generic;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Drawing;

namespace Pegasus.Office.Presentation
{
    /// <summary> Collects the fill, border and text styles of a table cell. </summary>
    internal class CellStyle
    {
        #region Data

        private readonly CUC _context;

        /// <summary>
        /// Holds at most one line style per border; later styles replace or merge with earlier
        /// ones.
        /// </summary>
        private readonly Dictionary<ZXC, SCD> _borders = new Dictionary<ZXC, SCD>(6);

        #endregion //Data

        #region Ctors

        /// <summary> Constructs a cell style with the theme defaults. </summary>
        /// <param name="context">  The presentation context. </param>
        public CellStyle(CUC context)
        {
            _context = context;
            // The fill starts from the theme default, and later Apply calls change it in place.
            this.FillStyle = _context.L.GetNoFillStyle();
            this.ParaStyles = _context.L.GetListStyle(VSC.Other);
        }

        #endregion //Ctors

        #region Properties

        /// <summary> Gets the fill style. </summary>
        /// <value> The fill style. </value>
        public DZC FillStyle { get; private set; }

        /// <summary> Gets the image fill of the cell. </summary>
        /// <value> The image fill. </value>
        public BlipFill Blip { get; private set; }

        /// <summary> Gets the paragraph styles. </summary>
        /// <value> The paragraph styles. </value>
        public MJD ParaStyles { get; private set; }

        /// <summary> Gets the cell borders. </summary>
        /// <value> The cell borders. </value>
        public IDictionary<ZXC, SCD> Borders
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
        public double GetBorderWidth(ZXC border)
        {
            SCD line;
            if (_borders.TryGetValue(border, out line))
                return TSC.LeftRightRatio * line.Width;

            return 0;
        }

        /// <summary> Applies a cell text style. </summary>
        /// <param name="style">    The text style. </param>
        public void Apply(TableCellTextStyle style)
        {
            if (style == null)
                return;

            // Merging keeps the earlier paragraph styles and layers this text style on top.
            this.ParaStyles = this.ParaStyles.D(style);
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
                        this.FillStyle.N(fillProperties.NoFill);
                    if (fillProperties.SolidFill != null)
                        this.FillStyle.N(fillProperties.SolidFill);
                    if (fillProperties.GradientFill != null)
                        this.FillStyle.N(fillProperties.GradientFill);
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
                        this.FillStyle = _context.L.GetBackgroundOrFillStyle(fillReference.Index.Value);

                    this.FillStyle.N(fillReference);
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
                    this.FillStyle.N(noFill);
                    continue;
                }

                SolidFill solidFill = element as SolidFill;
                if (solidFill != null)
                {
                    this.FillStyle.N(solidFill);
                    continue;
                }

                GradientFill gradientFill = element as GradientFill;
                if (gradientFill != null)
                {
                    this.FillStyle.N(gradientFill);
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
                _borders[ZXC.A] = CreateLineStyle(borders.LeftBorder);
            if (borders.RightBorder != null)
                _borders[ZXC.B] = CreateLineStyle(borders.RightBorder);
            if (borders.TopBorder != null)
                _borders[ZXC.C] = CreateLineStyle(borders.TopBorder);
            if (borders.BottomBorder != null)
                _borders[ZXC.D] = CreateLineStyle(borders.BottomBorder);
            if (borders.TopLeftToBottomRightBorder != null)
                _borders[ZXC.E] = CreateLineStyle(borders.TopLeftToBottomRightBorder);
            // The top-right to bottom-left diagonal is kept under the BottomLeftToTopRight key,
            // the same key the cell properties update.
            if (borders.TopRightToBottomLeftBorder != null)
                _borders[ZXC.F] = CreateLineStyle(borders.TopRightToBottomLeftBorder);
        }

        /// <summary> Updates the borders from the line properties of a cell. </summary>
        /// <param name="properties">   The cell properties. </param>
        private void ApplyBorders(TableCellProperties properties)
        {
            if (properties == null)
                return;

            if (properties.LeftBorderLineProperties != null)
            {
                if (_borders.ContainsKey(ZXC.A))
                    _borders[ZXC.A].N(properties.LeftBorderLineProperties);
                else
                    _borders[ZXC.A] = new SCD(properties.LeftBorderLineProperties);
            }

            if (properties.RightBorderLineProperties != null)
            {
                if (_borders.ContainsKey(ZXC.B))
                    _borders[ZXC.B].N(properties.RightBorderLineProperties);
                else
                    _borders[ZXC.B] = new SCD(properties.RightBorderLineProperties);
            }

            if (properties.TopBorderLineProperties != null)
            {
                if (_borders.ContainsKey(ZXC.C))
                    _borders[ZXC.C].N(properties.TopBorderLineProperties);
                else
                    _borders[ZXC.C] = new SCD(properties.TopBorderLineProperties);
            }

            if (properties.BottomBorderLineProperties != null)
            {
                if (_borders.ContainsKey(ZXC.D))
                    _borders[ZXC.D].N(properties.BottomBorderLineProperties);
                else
                    _borders[ZXC.D] = new SCD(properties.BottomBorderLineProperties);
            }

            if (properties.TopLeftToBottomRightBorderLineProperties != null)
            {
                if (_borders.ContainsKey(ZXC.E))
                    _borders[ZXC.E].N(properties.TopLeftToBottomRightBorderLineProperties);
                else
                    _borders[ZXC.E] = new SCD(properties.TopLeftToBottomRightBorderLineProperties);
            }

            if (properties.BottomLeftToTopRightBorderLineProperties != null)
            {
                if (_borders.ContainsKey(ZXC.F))
                    _borders[ZXC.F].N(properties.BottomLeftToTopRightBorderLineProperties);
                else
                    _borders[ZXC.F] = new SCD(properties.BottomLeftToTopRightBorderLineProperties);
            }
        }

        /// <summary> Creates a line style for a border. </summary>
        /// <param name="style">    The border style. </param>
        /// <returns> The line style. </returns>
        private SCD CreateLineStyle(ThemeableLineStyleType style)
        {
            SCD line;
            if (style.LineReference != null && style.LineReference.Index != null)
            {
                // A theme line style is used as the base and the border's own outline is laid over
                // it.
                line = _context.L.GetLineStyle(style.LineReference.Index.Value);
                line.N(style.Outline);
            }
            else
            {
                line = new SCD(style.Outline);
            }

            return line;
        }

        #endregion //Methods
    }
}
