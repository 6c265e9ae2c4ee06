namespace A
{
    using System.Collections.Generic;
    using DocumentFormat.OpenXml;
    using DocumentFormat.OpenXml.Drawing.Charts;
    using DocumentFormat.OpenXml.Packaging;

    /// <summary>
    /// The plot area of a sheet's chart: it insets the chart's bounds, collects the category and
    /// value axes by id, lays them out and draws the area's fill and outline. Written from its
    /// callers and its twin PlotAreaParsing (the slide chart engine's, on DRC), on the chart
    /// frame UXC.
    /// </summary>
    internal class CED : JSC
    {
        private readonly AZC chartArea;

        private readonly UXC parent;

        private ShapeProperties shapeProperties;

        /// <summary>
        /// Keyed by axis id. A duplicate id replaces the earlier axis.
        /// </summary>
        private readonly Dictionary<uint, VVC> axes = new Dictionary<uint, VVC>(2);

        public CED(PlotArea plotArea, AZC chartArea)
            : base(chartArea.Parent.OwnerDocument, chartArea.Parent.Document)
        {
            this.chartArea = chartArea;
            this.parent = chartArea.Parent;

            // An inset on every side, so lines are drawn with all their width.
            SE(parent.PE.F + WG, parent.PE.G + WG, parent.PE.H - 2 * WG, parent.PE.I - 2 * WG);

            this.InitialRect = new OTD(PE.F, PE.G, PE.H, PE.I);

            foreach (OpenXmlElement element in plotArea.Elements())
            {
                // The shape properties outline the whole plot area.
                ShapeProperties properties = element as ShapeProperties;
                if (properties != null)
                {
                    this.shapeProperties = properties;
                    continue;
                }

                CategoryAxis categoryAxis = element as CategoryAxis;
                if (categoryAxis != null)
                {
                    axes[categoryAxis.AxisId.Val] = new ChartCategoryAxis(categoryAxis, this, chartArea);
                    continue;
                }

                ValueAxis valueAxis = element as ValueAxis;
                if (valueAxis != null)
                {
                    axes[valueAxis.AxisId.Val] = new ChartValueAxis(valueAxis, this, chartArea);
                }
            }
        }

        /// <summary>
        /// The inset from the chart's bounds.
        /// </summary>
        public static double WG => 16;

        /// <summary>
        /// The outline width, or 0 when there is no line style.
        /// </summary>
        public double DH
        {
            get
            {
                if (LineStyle == null)
                {
                    return 0;
                }

                return LineStyle.Width * XAD.B;
            }
        }

        public OTD InitialRect { get; private set; }

        public UXC SF => this.parent;

        public ICollection<VVC> EH => axes.Values;

        public override ImagePart IE(string relId)
        {
            return this.parent.IE(relId);
        }

        /// <summary>
        /// Takes the given margins off the area (width and height are the right and bottom
        /// margins), then realigns the axes to the new bounds.
        /// </summary>
        public void Resize(double x, double y, double width, double height)
        {
            SE(x, y, PE.H - x - width, PE.I - y - height);

            InitialRect.F = PE.F;
            InitialRect.G = PE.G;
            InitialRect.H = PE.H;
            InitialRect.I = PE.I;

            foreach (VVC axis in this.EH)
            {
                axis.AG(QE.BoundingBox);
            }
        }

        /// <summary>
        /// Binds a chart group to the axis of the given id.
        /// </summary>
        public void HH(uint axisId, ChartGroup group)
        {
            VVC axis;
            if (this.axes.TryGetValue(axisId, out axis))
            {
                axis.DG(group);
            }
        }

        /// <summary>
        /// Orders the axes, measures them twice (the second time on the bounds the chart's layout
        /// gives), draws the area and then the axes and their titles.
        /// </summary>
        public void Render()
        {
            this.SetupDataOrder();

            OTD originalRect = new OTD(PE.F, PE.G, PE.H, PE.I);

            this.chartArea.Layout();
            this.MeasureAxes();

            PE.F = originalRect.F;
            PE.G = originalRect.G;
            PE.H = originalRect.H;
            PE.I = originalRect.I;

            this.chartArea.Layout();
            this.MeasureAxes();

            this.DrawArea();
            // The plot area is added to the chart before the axes and titles.
            this.parent.QE.QG(this.QE);

            this.DrawAxes();
        }

        private void MeasureAxes()
        {
            foreach (VVC axis in this.EH)
            {
                axis.ME();
            }
        }

        private void DrawAxes()
        {
            foreach (VVC axis in this.EH)
            {
                // The crossing axes are set by SetupDataOrder, which Render runs first.
                KJE crossing = axis.CrossingAxis.BG(axis.CrossesAt, false);
                axis.AG(crossing, this.InitialRect);
                axis.EG();
                // Deleted axes are neither drawn nor gridded.
                if (!axis.KE)
                {
                    axis.NE();
                    this.parent.QE.QG(axis.QE);
                    axis.YF();
                    if (axis.Title != null)
                    {
                        axis.Title.Render();
                        this.parent.QE.QG(axis.Title.QE);
                    }
                }
            }

            foreach (VVC axis in this.axes.Values)
            {
                if (!axis.KE)
                {
                    axis.ZF();
                }
            }
        }

        private void DrawArea()
        {
            if (this.shapeProperties == null)
            {
                return;
            }

            foreach (OpenXmlElement element in shapeProperties.Elements())
            {
                // Each child sets the fill or line style.
                this.UE(element);
            }

            OTC area = OTC.AG(QE.BindingElement.SP, (JSD)null, QE.BoundingBox, (System.Windows.Media.Brush)null);
            QE.QG(area);

            if (this.FillStyle != null)
            {
                if (FillStyle.P)
                {
                    VE(area);
                }
                else
                {
                    area.DF = FillStyle.M(Document, new System.Windows.Rect(QE.BoundingBox.F, QE.BoundingBox.G, QE.BoundingBox.H, QE.BoundingBox.I), 0);
                }
            }

            if (this.LineStyle != null)
            {
                area.ZE = LineStyle.Width * XAD.B;
                area.AF = LineStyle.L(Document);
                area.BF = LineStyle.T();
            }
        }

        private void SetupDataOrder()
        {
            foreach (VVC axis in this.axes.Values)
            {
                axis.JE();
                // Throws KeyNotFoundException if an axis names a crossing axis id that is not in
                // the plot area.
                axis.CrossingAxis = this.axes[axis.CrossingAxisId];
            }
        }
    }
}
