using System;
using System.Collections.Generic;
using DocumentFormat.OpenXml.Drawing;
using DocumentFormat.OpenXml.Drawing.Charts;
using DocumentFormat.OpenXml.Packaging;
using Vintasoft.Imaging.Office.Drawing;
using Vintasoft.Imaging.Utils;

namespace Vintasoft.Imaging.Office.FormatsInternal.OpenXml.Drawing.Charts
{
    /// <summary>
    /// Contains information about chart data-series.
    /// </summary>
    internal class OfficeDataSeries : OfficeChartElement
    {

        #region Static fields

        /// <summary>
        /// List of default colors.
        /// </summary>
        static readonly System.Windows.Media.Color[] _defaultColors =
            new System.Windows.Media.Color[] {
                System.Windows.Media.Colors.Blue, System.Windows.Media.Colors.Red, System.Windows.Media.Colors.Green,
                System.Windows.Media.Colors.Purple, System.Windows.Media.Colors.DarkCyan, System.Windows.Media.Colors.Peru };

        #endregion



        #region Static methods

        /// <summary>
        /// Calculates the color of data-series.
        /// </summary>
        /// <param name="seriesIndex">The data-series index.</param>
        /// <param name="document">The drawing document.</param>
        /// <returns>
        /// The data-series color.
        /// </returns>
        public static System.Windows.Media.Color CalculateColor(uint seriesIndex, DrawingDocument document)
        {
            // Picks one of the six theme accents in turn, so series 0 uses Accent1 and series 6
            // wraps back to Accent1. This relies on Accent1..Accent6 being consecutive enum
            // values.
            Color2Type color = document.Settings.GetColorScheme(SchemeColorValues.Accent1 + (int)(seriesIndex % 6));
            var solidColor = new SolidColorType(color);
            System.Windows.Media.Color? customColor = solidColor.GetValue(document);
            // When the theme gives no colour, the fixed palette is used with the same six-step
            // cycle, so the fallback matches the accent slot.
            System.Windows.Media.Color mediaColor = customColor ?? _defaultColors[seriesIndex % (uint)_defaultColors.Length];
            // Blend factor toward white grows with the index and resets every 30 series. This
            // keeps series that share an accent apart. Series 0 keeps its colour unchanged (factor
            // 0).
            double k_with = ((double)(seriesIndex % 30) / 30);
            // Each channel moves toward 255 by the factor, and the byte cast truncates. Example:
            // index 15 gives a factor of 0.5, so R=100 becomes 100+155*0.5=177.5, stored as 177.
            // Alpha is kept unchanged.
            return System.Windows.Media.Color.FromArgb
                (mediaColor.A,
                ((byte)(mediaColor.R + (255 - mediaColor.R) * k_with)),
                ((byte)(mediaColor.G + (255 - mediaColor.G) * k_with)),
                ((byte)(mediaColor.B + (255 - mediaColor.B) * k_with))
                );
        }

        #endregion



        #region Fields

        /// <summary>
        /// Data label text style.
        /// </summary>
        ParagraphDefinition _labelParagraph;

        /// <summary>
        /// Shape properties of data label.
        /// </summary>
        ChartShapeProperties _labelShapeProperties;

        /// <summary>
        /// Indicates that data values must be visualized on the chart.
        /// </summary>
        bool _show;
        /// <summary>
        /// Data values.
        /// </summary>
        ChartDataSource _values;
        /// <summary>
        /// Contains values.
        /// </summary>
        ChartDataSource _valueAxisValues;
        /// <summary>
        /// Contains categories.
        /// </summary>
        ChartDataSource _categoryAxisValues;
        /// <summary>
        /// Contains Y values.
        /// </summary>
        ChartDataSource _verticalValues;
        /// <summary>
        /// Contains X values.
        /// </summary>
        ChartDataSource _horizontalValues;
        /// <summary>
        /// Shape properties of data-series.
        /// </summary>
        Marker _marker;
        /// <summary>
        /// Template of data label.
        /// </summary>
        string _labelFormat;
        /// <summary>
        /// Position of data label.
        /// </summary>
        DataLabelPositionValues _labelPosition;
        /// <summary>
        /// Width of data label.
        /// </summary>
        double _labelWidth = 0;
        /// <summary>
        /// Height of data label.
        /// </summary>
        double _labelHeight = 0;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="OfficeDataSeries"/> class.
        /// </summary>
        /// <param name="root">XML element, that contains information about data-series.</param>
        /// <param name="parent">The parent object.</param>
        public OfficeDataSeries(DocumentFormat.OpenXml.OpenXmlCompositeElement root, ChartSeriesGroup parent)
            : base(parent.Parent.Parent.OwnerDocument, parent.Parent.Parent.Document)
        {
            this.Parent = parent;
            // Takes the group's label position as the default first. A position element read later
            // by Init overrides it, so this must run before Init.
            this.LabelPos = Parent.Position;
            // A default label paragraph definition is built from null properties. Labels always
            // have a base style, even without text properties.
            _labelParagraph = ChartDoc.ParagraphStyle.GetDefinition((TextParagraphPropertiesType)null);

            // Init reads the children in XML order, so later elements override values set by
            // earlier ones.
            Init(root);
        }
        #endregion



        #region Properties

        /// <summary>
        /// Gets the parent object.
        /// </summary>
        public ChartSeriesGroup Parent
        {
            get { return _parent; }
            private set { _parent = value; }
        }
        ChartSeriesGroup _parent;

        /// <summary>
        /// Gets the chart document container.
        /// </summary>
        public ChartDocument ChartDoc
        {
            get { return Parent.Parent.Parent; }
        }

        /// <summary>
        /// Gets the data-series index.
        /// </summary>
        public uint Index
        {
            get { return _index; }
            private set { _index = value; }
        }
        uint _index;

        /// <summary>
        /// Gets the name of data-series.
        /// </summary>
        public string Name
        {
            get { return _name; }
            private set { _name = value; }
        }
        string _name;


        /// <summary>
        /// Gets number data source that represents axis X.
        /// </summary>
        public ChartDataSource ValueAxisValues
        {
            get { return _valueAxisValues; }
            private set { _valueAxisValues = value; }
        }

        /// <summary>
        /// Gets number data source that represents axis Y.
        /// </summary>
        public ChartDataSource CategoryAxisValues
        {
            get { return _categoryAxisValues; }
            private set { _categoryAxisValues = value; }
        }

        /// <summary>
        /// Gets the number data source that represents axis Y.
        /// </summary>
        public ChartDataSource VerticalValues
        {
            get { return _verticalValues; }
            private set { _verticalValues = value; }
        }

        /// <summary>
        /// Gets the number data source that represents axis X.
        /// </summary>
        public ChartDataSource HorizontalValues
        {
            get { return _horizontalValues; }
            private set { _horizontalValues = value; }
        }

        /// <summary>
        /// Gets the number of data points in the series.
        /// </summary>
        public int PointCount
        {
            get
            {
                // A missing source counts as zero points. A series with only values or only
                // categories still reports its length.
                int hc = HorizontalValues != null ? HorizontalValues.Count : 0;
                int vc = VerticalValues != null ? VerticalValues.Count : 0;
                // Uses the longer of the two sources, so a caller walking the points may meet
                // indexes past the end of the shorter one.
                return Math.Max(hc, vc);
            }
        }

        /// <summary>
        /// Gets the shape properties of data-series.
        /// </summary>
        public Marker Marker
        {
            get { return _marker; }
            private set { _marker = value; }
        }

        /// <summary>
        /// Gets or sets the data-label width.
        /// </summary>
        public double LabelWidth
        {
            get { return _labelWidth; }
            set { _labelWidth = value; }
        }

        /// <summary>
        /// Gets or sets the data-label height.
        /// </summary>
        public double LabelHeight
        {
            get { return _labelHeight; }
            set { _labelHeight = value; }
        }

        /// <summary>
        /// Gets a value indicating that data values must be visualized on the chart.
        /// </summary>
        public bool IsLabelShow
        {
            get { return _show; }
        }

        /// <summary>
        /// Gets the default position of data labels.
        /// </summary>
        public DataLabelPositionValues LabelPos
        {
            get { return _labelPosition; }
            private set { _labelPosition = value; }
        }

        /// <summary>
        /// Gets the data label text style.
        /// </summary>
        public Paragraph Paragraph
        {
            get { return _paragraph; }
            private set { _paragraph = value; }
        }
        Paragraph _paragraph;

        #endregion



        #region Methods

        public override ImagePart GetImagePart(string id)
        {
            return ChartDoc.GetImagePart(id);
        }

        /// <summary>
        /// Generates the marker.
        /// </summary>
        /// <param name="container">The shape container.</param>
        /// <returns>
        /// Marker.
        /// </returns>
        public OfficeShape CreateMarker(OfficeShapeContainer container)
        {
            OfficeShape shp = OfficeShape.CreateSimpleShape(container, Name);
            // This overload draws the series as a line only, so both fill settings are cleared.
            shp.FillColor = null;

            shp.FillBrush = null;
            shp.LineWidth = ChartDoc.Defaults.LineWidth;
            if (LineStyle != null)
            {
                // A width of zero or less keeps the chart default. A positive width is in points
                // and is converted to view pixels.
                if (LineStyle.Width > 0)
                    shp.LineWidth = LineStyle.Width * PresentationContext.PointsToViewPixelFactor;
                shp.DashStyle = LineStyle.GetDashStyle();
                System.Windows.Media.Color? lineColor = LineStyle.GetValue(ChartDoc.Document);
                // Uses the explicit line colour if there is one. Otherwise it uses the computed
                // series colour, unless the line is marked no-fill; then the stroke stays null and
                // nothing is drawn.
                shp.StrokeColor = lineColor ?? ((!LineStyle.IsNoFill) ? CalculateColor(Index,ChartDoc.Document) : (System.Windows.Media.Color?)null);
            }
            else
                shp.StrokeColor = CalculateColor(Index, ChartDoc.Document);

            return shp;
        }


        /// <summary>
        /// Generates the marker.
        /// </summary>
        /// <param name="container">The shape container.</param>
        /// <param name="ifChart">A value indicating whether the simple marker must be generated.</param>
        /// <returns>
        /// Marker.
        /// </returns>
        public OfficeShape CreateMarker(OfficeShapeContainer container, bool ifChart)
        {
            // When true, only the line shape is returned and no fill is applied.
            if (ifChart)
                return CreateMarker(container);

            OfficeShape shp = OfficeShape.CreateSimpleShape(container, Name);
            shp.FillColor = null;
            shp.FillBrush = null;
            // The filled shape starts with no outline. A visible outline appears only if a line
            // style sets a positive width or colour.
            shp.LineWidth = 0;

            if (FillStyle != null)
            {
                if (FillStyle.IsNotDefined)
                    SetClearFill(shp);
                else
                {
                    // Tests for a gradient first, using an empty rectangle because no bounds are
                    // known yet. A solid fill comes back as a non-gradient brush and falls through
                    // to the colour path.
                    System.Windows.Media.GradientBrush gradientBrush =
                        FillStyle.GetValue(ChartDoc.Document, System.Windows.Rect.Empty, 0)
                        as System.Windows.Media.GradientBrush;
                    if (gradientBrush != null)
                    {
                        shp.FillBrush = gradientBrush;
                    }
                    else
                    {
                        System.Windows.Media.Color? fillColor = FillStyle.GetValue(ChartDoc.Document);
                        // Same fallback as for lines: explicit colour, else the series colour,
                        // else null for no-fill.
                        shp.FillColor = fillColor ??
                            ((!FillStyle.IsNoFill) ? CalculateColor(Index,ChartDoc.Document) : (System.Windows.Media.Color?)null);
                    }
                }
            }
            else
            {
                // With no fill style, the shape is filled with the computed series colour.
                shp.FillColor = CalculateColor(Index, ChartDoc.Document);
            }

            if (LineStyle != null)
            {
                if (LineStyle.Width > 0)
                    shp.LineWidth = LineStyle.Width * PresentationContext.PointsToViewPixelFactor;
                shp.DashStyle = LineStyle.GetDashStyle();
                System.Windows.Media.Color? lineColor = LineStyle.GetValue(ChartDoc.Document);
                shp.StrokeColor = lineColor ?? ((!LineStyle.IsNoFill) ? CalculateColor(Index, ChartDoc.Document) : (System.Windows.Media.Color?)null);
            }
            return shp;
        }

        /// <summary>
        /// Generates the marker.
        /// </summary>
        /// <param name="container">The shape container.</param>
        /// <param name="rc">Column rectangle.</param>
        /// <returns>
        /// Marker.
        /// </returns>
        public OfficeShape CreateMarker(OfficeShapeContainer container, System.Windows.Rect rc)
        {
            // Starts from the line-only shape, then replaces its fill.
            OfficeShape shpSeries = CreateMarker(container);
            if (FillStyle != null)
            {
                if (FillStyle.IsNotDefined)
                    SetClearFill(shpSeries);
                else
                    shpSeries.FillBrush = FillStyle.GetValue(ChartDoc.Document, rc, 0);
            }
            else
            {
                shpSeries.FillColor = CalculateColor(Index, ChartDoc.Document);
            }
            return shpSeries;
        }

        /// <summary>
        /// Generates the data-label.
        /// </summary>
        /// <param name="pId">Data point index.</param>
        /// <returns>
        /// Data-label.
        /// </returns>
        public Data.OfficeShape CreatePointLabel(int pId)
        {
            // Returns null when labels are turned off or the point has no value. Callers must
            // handle a null label.
            if (!IsLabelShow) return null;
            double? num = _values.Values[pId];
            if (!num.HasValue) return null;
            string txtLbl;

            // Invariant culture keeps the decimal separator independent of the machine's settings.
            // The format code comes from the file's numbering format, and null means the default
            // numeric format.
            txtLbl = num.Value.ToString(string.Equals(_labelFormat, "General", StringComparison.OrdinalIgnoreCase) ? null : _labelFormat, System.Globalization.CultureInfo.InvariantCulture);

            // This shape is used only to measure the text. Its advance and line height set the
            // size of the real label shape.
            Data.OfficeShape pntLbl = new Data.OfficeShape(ChartDoc);
            OfficeText spe = pntLbl.AddText(txtLbl, Paragraph ?? ChartDoc.Paragraph);
            Data.OfficeShape shpLbl = new Data.OfficeShape(ChartDoc);
            // The label is placed at the plot area's origin. The caller moves it to the point
            // according to the label position.
            shpLbl.Frame.BoundingBox.X = Parent.Parent.PlotArea.InitialRect.X;
            shpLbl.Frame.BoundingBox.Y = Parent.Parent.PlotArea.InitialRect.Y;
            // Half a unit is added to the measured width so the text is not clipped when it is
            // laid out again.
            shpLbl.Frame.BoundingBox.Width = spe.Advance + 0.5;
            shpLbl.Frame.BoundingBox.Height = spe.LineBoxAdvance;
            shpLbl.InitializeMarker(_labelShapeProperties);
            // The label's own paragraph takes priority; the chart-wide paragraph is the fallback.
            // The default definition from the constructor is passed as the base style.
            shpLbl.SetText(txtLbl, Paragraph ?? ChartDoc.Paragraph, _labelParagraph);
            return shpLbl;
        }

        /// <summary>
        /// Returns the data-series name from the series text.
        /// </summary>
        /// <param name="text">The series text.</param>
        /// <returns>
        /// The data-series name.
        /// </returns>
        private static string Parse(SeriesText text)
        {
            if (text.StringReference != null)
            {
                // The name is taken from the first cached string of the reference.
                string[] values = ChartCategoryDataSource.GetAllValues(text.StringReference.StringCache);
                if (values != null)
                    return values[0];
            }
            if (text.NumericValue != null)
                return text.NumericValue.Text;
            // Null is returned when there is no name, so the "SeriesN" default in Init is applied.
            return null;
        }

        /// <summary>
        /// Initializes object members.
        /// </summary>
        /// <param name="root">XML element, that contains information about data-series.</param>
        private void Init(DocumentFormat.OpenXml.OpenXmlCompositeElement root)
        {
            foreach (DocumentFormat.OpenXml.OpenXmlElement el in root.Elements())
            {
                if (el is ChartShapeProperties)
                {
                    // shape properties (marker)
                    InitializeMarker((ChartShapeProperties)el);
                    continue;
                }

                if (el is DocumentFormat.OpenXml.Drawing.Charts.Index)
                {
                    // A missing value becomes index 0. The index drives both the default colour
                    // and the default name.
                    Index = ((UnsignedIntegerType)el).Val ?? 0;
                    continue;
                }
                if (el is SeriesText)
                {
                    Name = Parse((SeriesText)el);
                    continue;
                }
                if (el is Values)
                {
                    // values for bar and pie charts
                    _values = new ChartDataSource((Values)el);
                    ValueAxisValues = new ChartDataSource((Values)el);
                    // The vertical values share the value axis instance, so PointCount sees the
                    // values of bar and pie charts.
                    VerticalValues = ValueAxisValues;
                    continue;
                }
                if (el is CategoryAxisData)
                {
                    // catagories for bar and pie charts
                    CategoryAxisValues = new ChartCategoryDataSource((CategoryAxisData)el);
                    // The horizontal values share the category instance, giving PointCount the
                    // category length.
                    HorizontalValues = CategoryAxisValues;
                    continue;
                }
                if (el is YValues)
                {
                    // values for XY chart
                    _values = new ChartDataSource((YValues)el);
                    VerticalValues = new ChartDataSource((YValues)el);
                    continue;
                }
                if (el is XValues)
                {
                    // values for XY chart
                    HorizontalValues = new ChartCategoryDataSource((XValues)el);
                    continue;
                }
                if (el is Marker)
                {
                    Marker = (Marker)el;
                    continue;
                }
                if (el is DataLabels)
                {
                    InitializeLabel((DataLabels)el);
                }
            }
            if (Name == null)
                Name = "Series" + (Index + 1);
        }

        /// <summary>
        /// Initializes the data-labels.
        /// </summary>
        /// <param name="root">XML element containing information about data-labels.</param>
        private void InitializeLabel(DataLabels root)
        {
            foreach (DocumentFormat.OpenXml.OpenXmlElement el in root.Elements())
            {
                if (el is ChartShapeProperties)
                {
                    _labelShapeProperties = (ChartShapeProperties)el;
                    continue;
                }
                if (el is TextProperties)
                {
                    RdInit((TextProperties)el);
                    continue;
                }
                if (el is NumberingFormat)
                {
                    NumberingFormat nf = (NumberingFormat)el;
                    if (nf.FormatCode != null)
                        _labelFormat = nf.FormatCode.Value;
                    continue;
                }
                if (el is DataLabelPosition)
                {
                    DataLabelPosition dlp = (DataLabelPosition)el;
                    if (dlp.Val != null)
                        _labelPosition = (DataLabelPositionValues)dlp.Val.Value;
                    continue;
                }
                if (el is ShowValue)
                {
                    // A show-value element without a value means labels stay hidden.
                    _show = ((BooleanType)el).Val ?? false;
                }
            }
        }

        /// <summary>
        /// Initializes the <see cref="Paragraph"/>.
        /// </summary>
        /// <param name="root">Specifies the root XML element.</param>
        private void RdInit(TextProperties root)
        {
            if (root == null)
                return;

            foreach (DocumentFormat.OpenXml.OpenXmlElement el in root.Elements())
            {
                var bodyProperties = el as BodyProperties;
                if (bodyProperties != null)
                {
                    // do nothing
                }
                else
                {
                    var listStyle = el as ListStyle;
                    if (listStyle != null)
                    {
                        // do nothing
                    }
                    else
                    {
                        // Only the first paragraph in the text properties is kept; later ones are
                        // ignored.
                        if (Paragraph == null)
                        {
                            var paragraph = el as Paragraph;
                            if (paragraph != null)
                            {
                                Paragraph = paragraph;
                            }
                        }
                    }
                }
            }
        }

        private System.Windows.Media.Color CalculateColor()
        {
            return CalculateColor(Index, ChartDoc.Document);
        }
        #endregion

    }
}
