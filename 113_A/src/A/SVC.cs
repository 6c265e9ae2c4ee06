namespace A
{
    using System;
    using System.Globalization;
    using System.Windows;
    using System.Windows.Media;
    using DocumentFormat.OpenXml;
    using DocumentFormat.OpenXml.Drawing;
    using DocumentFormat.OpenXml.Drawing.Charts;
    using DocumentFormat.OpenXml.Packaging;
    using Color = System.Windows.Media.Color;
    using Index = DocumentFormat.OpenXml.Drawing.Charts.Index;
    using Paragraph = DocumentFormat.OpenXml.Drawing.Paragraph;

    /// <summary>
    /// One series of a sheet's chart group: its values, name, marker and data labels. Written from
    /// its callers and its twins, the slide chart engine's series MLD and another version's
    /// OfficeDataSeries, on the chart frame UXC.
    /// </summary>
    internal class SVC : JSC
    {
        /// <summary>
        /// Fallback palette, used when the theme gives no colour for the series accent.
        /// </summary>
        private static readonly Color[] DefaultColors = new Color[] { Colors.Blue, Colors.Red, Colors.Green, Colors.Purple, Colors.DarkCyan, Colors.Peru };

        private readonly UWC labelStyle;
        private ChartShapeProperties labelShapeProperties;
        private bool showLabels;
        private CTC labelValues;
        private string labelFormat;

        public SVC(OpenXmlCompositeElement element, ChartGroup parent)
            : base(parent.Parent.Parent.OwnerDocument, parent.Parent.Parent.Document)
        {
            Parent = parent;
            LabelPos = Parent.LabelPosition;
            // Labels start from the chart's paragraph style.
            labelStyle = IF.ParagraphStyle.Duplicate();

            foreach (OpenXmlElement child in element.Elements())
            {
                ChartShapeProperties shapeProperties = child as ChartShapeProperties;
                if (shapeProperties != null)
                {
                    JE(shapeProperties);
                    continue;
                }
                Index index = child as Index;
                if (index != null)
                {
                    // A missing index value counts as 0, which also numbers the default name.
                    Index = (uint)(index.Val ?? 0);
                    continue;
                }
                SeriesText name = child as SeriesText;
                if (name != null)
                {
                    Name = GetSeriesName(name);
                    continue;
                }
                Values values = child as Values;
                if (values != null)
                {
                    labelValues = new CTC(values);
                    // Values feed both the labels and the vertical axis; y values read later
                    // replace the vertical values and label source but keep ValueAxisValues.
                    ValueAxisValues = new CTC(values);
                    VerticalValues = ValueAxisValues;
                    continue;
                }
                CategoryAxisData categories = child as CategoryAxisData;
                if (categories != null)
                {
                    CategoryAxisValues = new DTC(categories);
                    HorizontalValues = CategoryAxisValues;
                    continue;
                }
                YValues yValues = child as YValues;
                if (yValues != null)
                {
                    labelValues = new CTC(yValues);
                    VerticalValues = new CTC(yValues);
                    continue;
                }
                XValues xValues = child as XValues;
                if (xValues != null)
                {
                    HorizontalValues = new DTC(xValues);
                    continue;
                }
                Marker marker = child as Marker;
                if (marker != null)
                {
                    Marker = marker;
                    continue;
                }
                DataLabels labels = child as DataLabels;
                if (labels != null)
                {
                    ReadDataLabels(labels);
                }
            }
            // An unnamed series is numbered from one, as its twin OfficeDataSeries names it.
            if (Name == null)
                Name = "Series" + (Index + 1);
        }

        public ChartGroup Parent { get; private set; }

        /// <summary>
        /// The chart frame the series draws in.
        /// </summary>
        public UXC IF
        {
            get { return Parent.Parent.Parent; }
        }

        public uint Index { get; private set; }

        public string Name { get; private set; }

        public CTC ValueAxisValues { get; private set; }

        public CTC CategoryAxisValues { get; private set; }

        public CTC VerticalValues { get; private set; }

        public CTC HorizontalValues { get; private set; }

        /// <summary>
        /// The point count: the longer of the two value lists; a list that is not there counts as
        /// zero.
        /// </summary>
        public int JF
        {
            get { return Math.Max(HorizontalValues != null ? HorizontalValues.F : 0, VerticalValues != null ? VerticalValues.F : 0); }
        }

        public Marker Marker { get; private set; }

        public double LabelWidth { get; set; }

        public double LabelHeight { get; set; }

        /// <summary>
        /// Whether the values are shown as data labels.
        /// </summary>
        public bool KF
        {
            get { return showLabels; }
        }

        public DataLabelPositionValues LabelPos { get; private set; }

        public Paragraph Paragraph { get; private set; }

        /// <summary>
        /// The series colour: one of the theme's six accents in turn, lightened toward white by
        /// the index modulo 30 over 30.
        /// </summary>
        public static Color LF(uint index, WSC theme)
        {
            Color2Type color = theme.GetColor((SchemeColorValues)(4 + index % 6));
            Color? themeColor = new XGD(color).F(theme);
            Color baseColor = themeColor.HasValue ? themeColor.Value : DefaultColors[index % DefaultColors.Length];
            double x = index % 30 / 30.0;
            return Color.FromArgb(baseColor.A, (byte)((255 - baseColor.R) * x + baseColor.R), (byte)((255 - baseColor.G) * x + baseColor.G), (byte)((255 - baseColor.B) * x + baseColor.B));
        }

        public override ImagePart IE(string relId)
        {
            return IF.IE(relId);
        }

        /// <summary>
        /// The series line: no fill, the chart's default width unless the line style gives one.
        /// </summary>
        public YUC MF(JSD parent)
        {
            YUC path = YUC.AG(parent, Name);
            path.CF = null;
            path.DF = null;
            path.ZE = IF.Defaults.LineWidth;
            if (LineStyle != null)
            {
                if (LineStyle.Width > 0)
                    path.ZE = LineStyle.Width * XAD.B;
                path.BF = LineStyle.T();
                Color? pen = LineStyle.L(Document);
                // A style with no colour still draws in the series colour, unless it says there is
                // no fill, in which case no pen is used.
                path.AF = pen.HasValue ? pen.Value : (LineStyle.IsNoFill ? null : new Color?(LF()));
            }
            else
                path.AF = LF();
            return path;
        }

        /// <summary>
        /// The series shape: with the line style only, the line of MF; else filled by the fill
        /// style (or the series colour), outlined only when a line style is given.
        /// </summary>
        public YUC MF(JSD parent, bool lineOnly)
        {
            if (lineOnly)
                return MF(parent);
            YUC path = YUC.AG(parent, Name);
            path.CF = null;
            path.DF = null;
            path.ZE = 0;
            if (FillStyle != null)
                if (FillStyle.P)
                    VE(path);
                else
                {
                    // A gradient is built with empty bounds and used when there is one; otherwise
                    // a solid colour is taken from the fill.
                    GradientBrush gradient = FillStyle.M(Document, Rect.Empty, 0.0) as GradientBrush;
                    if (gradient != null)
                        path.DF = gradient;
                    else
                    {
                        Color? fill = FillStyle.L(Document);
                        path.CF = fill.HasValue ? fill.Value : (FillStyle.IsNoFill ? null : new Color?(LF()));
                    }
                }
            else
                path.CF = LF();
            if (LineStyle != null)
            {
                if (LineStyle.Width > 0)
                    path.ZE = LineStyle.Width * XAD.B;
                path.BF = LineStyle.T();
                Color? pen = LineStyle.L(Document);
                path.AF = pen.HasValue ? pen.Value : (LineStyle.IsNoFill ? null : new Color?(LF()));
            }
            return path;
        }

        /// <summary>
        /// The label of one point, or null when labels are off or the point has no value.
        /// </summary>
        public XYC NF(int index)
        {
            if (!showLabels)
                return null;
            double? value = labelValues.Values[index];
            if (!value.HasValue)
                return null;
            // A missing format code makes ToString use the general format.
            string text = value.Value.ToString(string.Equals(labelFormat, "General", StringComparison.OrdinalIgnoreCase) ? null : labelFormat, CultureInfo.InvariantCulture);
            // The first box only measures the text; the second is the one returned, sized to that
            // measure plus half a unit of width.
            OTD size = new XYC(IF).VG(text, Paragraph ?? IF.Paragraph, IF.PE.H);

            XYC label = new XYC(IF);
            label.PE.F = Parent.Parent.PlotArea.InitialRect.F;
            label.PE.G = Parent.Parent.PlotArea.InitialRect.G;
            label.PE.H = size.H + 0.5;
            label.PE.I = size.I;

            label.JE(labelShapeProperties);
            label.JE(text, Paragraph ?? IF.Paragraph, labelStyle);
            return label;
        }

        private static string GetSeriesName(SeriesText text)
        {
            if (text.StringReference != null)
            {
                string[] values = DTC.P(text.StringReference.StringCache);
                // Takes the first cached string as the series name.
                if (values != null)
                    return values[0];
            }
            return string.Empty;
        }

        private void ReadDataLabels(DataLabels labels)
        {
            foreach (OpenXmlElement child in labels.Elements())
            {
                ChartShapeProperties shapeProperties = child as ChartShapeProperties;
                if (shapeProperties != null)
                {
                    labelShapeProperties = shapeProperties;
                    continue;
                }
                TextProperties textProperties = child as TextProperties;
                if (textProperties != null)
                {
                    ReadLabelText(textProperties);
                    continue;
                }
                NumberingFormat format = child as NumberingFormat;
                if (format != null)
                {
                    if (format.FormatCode != null)
                        labelFormat = format.FormatCode;
                    continue;
                }
                DataLabelPosition position = child as DataLabelPosition;
                if (position != null)
                {
                    if (position.Val != null)
                        LabelPos = position.Val;
                    continue;
                }
                ShowValue show = child as ShowValue;
                if (show != null)
                {
                    // A missing value in the show-value element turns labels on.
                    showLabels = show.Val ?? true;
                }
            }
        }

        private void ReadLabelText(TextProperties properties)
        {
            foreach (OpenXmlElement child in properties.Elements())
            {
                if (child is BodyProperties)
                    continue;
                // Only the first paragraph is kept; list styles and body properties are ignored.
                if (!(child is ListStyle) && Paragraph == null)
                {
                    Paragraph paragraph = child as Paragraph;
                    if (paragraph != null)
                        Paragraph = paragraph;
                }
            }
        }

        private Color LF()
        {
            return LF(Index, Document);
        }
    }
}
