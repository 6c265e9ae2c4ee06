/*
 * Lays out a chart's plot area inside its parent's bounds and draws its axes. The constructor
 * insets the bounds by EG on every side and remembers them as InitialRect. It also keeps the plot
 * area's shape properties and indexes the category and value axes by axis id. TE then runs a fixed
 * order: link each axis to its crossing axis, measure the axes in two passes from the same
 * starting bounds, draw the plot-area rectangle, attach WE to the parent, and finally position and
 * render the axes in KG.
 */
namespace Drarivan.ImagXpressOfficeSdk
{
    using System.Collections.Generic;
    using vA = DocumentFormat.OpenXml.Drawing;
    using vC = DocumentFormat.OpenXml;
    using vCS = DocumentFormat.OpenXml.Drawing.Charts;

    internal class NAD : DRC
    {
        #region fields

        private readonly GRC plotAreaParsing;

        private readonly LLD parent;
        private vCS.ShapeProperties myShape;

        /// <summary>
        /// Axes keyed by AxisId value; when an id repeats, the axis read last wins. HG exposes
        /// these values directly.
        /// </summary>
        private readonly Dictionary<uint, SHD> injectedAxisLookup = new Dictionary<uint, SHD>(2);
        private OTD myInitialRect;

        #endregion
        #region constructors
        public NAD(vCS.PlotArea plotArea, GRC plotArea2)
            : base(plotArea2.Parent.OwnerDocument, plotArea2.Parent.Document)
        {
            this.plotAreaParsing = plotArea2;
            this.parent = plotArea2.Parent;

            // take out a nice, healthy border to ensure lines are drawn with all their width..
            YE(parent.VE.F + EG, parent.VE.G + EG, parent.VE.H - 2 * EG, parent.VE.I - 2 * EG);

            // With parent bounds 0, 0, 400, 300, the inset gives 16, 16, 368, 268, which are
            // copied into a new OTD.
            this.InitialRect = new OTD(VE.F, VE.G, VE.H, VE.I);

            foreach (var arg in plotArea.Elements())
            {
                // Use the ShapeProperties as outline for the whole drawing area
                var sharpProperties = arg as vCS.ShapeProperties;
                if (sharpProperties != null)
                {
                    this.myShape = sharpProperties;
                    continue;
                }

                // Only category and value axes are collected; any other child besides the shape
                // properties is not read here.
                var catAx = arg as vCS.CategoryAxis;
                if (catAx != null)
                {
                    injectedAxisLookup[catAx.AxisId.Val] = new THD(catAx, this, plotArea2);
                    continue;
                }

                var valAx = arg as vCS.ValueAxis;
                if (valAx != null)
                {
                    injectedAxisLookup[valAx.AxisId.Val] = new JLD(valAx, this, plotArea2);
                }
            }

        }
        #endregion
        #region properties
        /// <summary>
        /// Leftover/cut off from x, y, width, height or available space. 
        /// </summary>
        public static double EG => 16;

        /// <summary>
        /// The outline width scaled by TSC.LeftRightRatio, or 0 when there is no line style.
        /// </summary>
        public double FG
        {
            get
            {
                if (LineStyle == null)
                {
                    return 0;
                }

                return LineStyle.Width * TSC.LeftRightRatio;
            }
        }
        public OTD InitialRect
        {
            get => this.myInitialRect;
            private set => this.myInitialRect = value;
        }
        public LLD GG => this.parent;

        public System.Collections.Generic.ICollection<SHD> HG => injectedAxisLookup.Values;
        #endregion
        #region methods
        public override DocumentFormat.OpenXml.Packaging.ImagePart OE(string embedId)
        {
            return this.parent.OE(embedId);
        }

        /// <summary>
        /// The arguments are evaluated before YE runs, so the new size is taken from the current
        /// one. With VE.H 368, x 20 and width 10, the new width is 338. InitialRect is then updated
        /// in place, and every axis receives the new bounds.
        /// </summary>
        public void IG(double x, double y, double width, double height)
        {
            //take away edge spacing
            YE(x, y, VE.H - x - width, VE.I - y - height);

            InitialRect.F = VE.F;
            InitialRect.G = VE.G;
            InitialRect.H = VE.H;
            InitialRect.I = VE.I;

            foreach (SHD item in this.HG)
            {
                item.IG(WE.BoundingBox);
            }
        }

        public void JG()
        {
            foreach (SHD item in this.HG)
            {
                item.SE();
            }
        }

        /// <summary>
        /// For each axis, the crossing point on its crossing axis fixes where it sits within
        /// InitialRect. Axes with QE set are positioned but are neither rendered nor attached to
        /// the parent.
        /// </summary>
        public void KG()
        {
            foreach (SHD item in this.HG)
            {
                KJE crossing = item.CrossingAxis.XH(item.CrossesAt, false);
                item.IG(crossing, this.InitialRect);
                item.AI();
                if (!item.QE)
                {
                    item.TE();
                    this.parent.WE.SE(item.WE);
                    item.VH();
                    if (item.Title != null)
                    {
                        item.Title.TE();
                        parent.WE.SE(item.Title.WE);
                    }
                }

            }

            // ReSharper disable once InconsistentNaming
            foreach (SHD otherSHD in this.injectedAxisLookup.Values)
            {
                // This loop starts only after the first one has positioned every axis.
                if (!otherSHD.QE)
                {
                    otherSHD.WH();
                }
            }
        }
        /// <summary>
        /// An axis id that was not collected is ignored.
        /// </summary>
        public void LG(uint axisId, GTC style)
        {
            if (this.injectedAxisLookup.TryGetValue(axisId, out var decorateAx))
            {
                decorateAx.ZH(style);
            }
        }

        public void TE()
        {
            // How do we know we will render Data in Y/Across? Set up state here, before rest of chart!
            this.SetupDataOrder();

            // VE is saved because the first pass may move it. Restoring it lets the second pass
            // start from the same bounds, with the axis attributes already parsed.
            OTD originalRect = new OTD(VE.F, VE.G, VE.H, VE.I);

            // Pre-parse axis attributes before use can calculate axis location
            this.plotAreaParsing.H();
            this.JG();

            // Restore axis location
            VE.F = originalRect.F;
            VE.G = originalRect.G;
            VE.H = originalRect.H;
            VE.I = originalRect.I;

            // Calculate axis location
            this.plotAreaParsing.H();
            this.JG();

            // Create any shapes which are be based on the overall PlotArea perimeter
            this.FixPlotArea();
            // The plot area's own element is attached before the axes, which KG adds to the parent
            // afterwards.
            this.parent.WE.SE(this.WE);

            this.KG();
        }

        private void FixPlotArea()
        {
            // Without shape properties, no plot-area rectangle is drawn.
            if (this.myShape == null)
            {
                return;
            }

            foreach (vC.OpenXmlElement arg in myShape.Elements())
            {
                bool funny = this.AF(arg, false);
            }

            // The rectangle matches WE's bounds and is added before its fill and line are set.
            RAD kp_PlotArea = RAD.GE(WE.BindingElement.SP, null, WE.BoundingBox, null);
            WE.SE(kp_PlotArea);

            if (this.FillStyle != null)
            {
                // When P is set, BF applies the fill; otherwise a brush is built from the parent's
                // style for the rectangle's bounds.
                if (FillStyle.P)
                {
                    BF(kp_PlotArea);
                }
                else
                {
                    kp_PlotArea.KD = FillStyle.M(parent.Style, new System.Windows.Rect(WE.BoundingBox.F, WE.BoundingBox.G, WE.BoundingBox.H, WE.BoundingBox.I), 0);
                }
            }

            if (this.LineStyle != null)
            {
                // Scaled the same way as FG.
                kp_PlotArea.GD = LineStyle.Width * TSC.LeftRightRatio;
                kp_PlotArea.HD = LineStyle.L(parent.Style);
                kp_PlotArea.ID = LineStyle.T();
            }

        }

        /// <summary>
        /// PE runs on each axis before its CrossingAxisId is read. That id must name an axis
        /// collected in the constructor, since the dictionary indexer throws for a missing key.
        /// </summary>
        private void SetupDataOrder()
        {
            foreach (SHD obj in this.injectedAxisLookup.Values)
            {
                obj.PE();
                obj.CrossingAxis = this.injectedAxisLookup[obj.CrossingAxisId];
            }
        }
        #endregion
    }
}
