/*
 * Base class for one chart group in a plot area. A subclass's ReadSeries registers series elements
 * through AddSeries and axis ids through AddAxis. Initialize then runs ReadSeries followed by
 * StackValues, so stacking sees every registered series. Series are held twice: in a list kept in
 * insertion order, which Series and SeriesIndices walk, and in a map keyed by each series' Index,
 * which SeriesCount and FindSeries use. PlotPoints turns items into points and hands them to the
 * parent's plot area.
 */
using System.Collections.Generic;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Drawing.Charts;

namespace A
{
    internal abstract class ChartGroup
    {
        /// <summary>
        /// Keyed by series Index. A second series with the same Index replaces the entry here while
        /// seriesList keeps both, so SeriesCount can be lower than the number of items Series
        /// yields.
        /// </summary>
        private readonly SortedList<uint, SVC> seriesByIndex = new SortedList<uint, SVC>(capacity: 4);
        private readonly List<SVC> seriesList = new List<SVC>(4);
        private readonly HashSet<uint> axisIds = new HashSet<uint>();

        private readonly ESC container;
        public abstract ChartGroupKind ChartKind { get; }
        private AZC parent;
        private bool showMarker;
        private GroupingValues seriesGrouping;
        public abstract DataLabelPositionValues LabelPosition { get; }
        public abstract void Prepare();
        public abstract void Render();
        protected abstract void ReadSeries();

        protected ChartGroup(AZC parent)
        {
            Parent = parent;
            // Standard makes StackValues return at once; subclasses change it through the
            // protected setter.
            SeriesGrouping = GroupingValues.Standard;
            // Resolved once from the parent's own Parent, so that object must already exist when
            // the group is built.
            this.container = Parent.Parent.RG();
        }

        public ESC Container
        {
            get
            {
                return this.container;
            }
        }
        public AZC Parent
        {
            get
            {
                return parent;
            }

            private set
            {
                parent = value;
            }
        }
        public System.Collections.Generic.IEnumerable<SVC> Series
        {
            get
            {
                foreach (SVC item in this.seriesList)
                {
                    yield return item;
                }

            }
        }

        public int SeriesCount
        {
            get
            {
                return this.seriesByIndex.Count;
            }
        }
        public bool IsPercentStacked
        {
            get
            {
                return SeriesGrouping == GroupingValues.PercentStacked;
            }
        }
        public bool ShowMarker
        {
            get
            {
                return showMarker;
            }
            protected set
            {
                showMarker = value;
            }
        }
        public GroupingValues SeriesGrouping
        {
            get
            {
                return seriesGrouping;
            }
            protected set
            {
                seriesGrouping = value;
            }
        }
        protected System.Collections.Generic.IEnumerable<uint> SeriesIndices
        {
            get
            {
                foreach (SVC item in this.seriesList)
                {
                    yield return item.Index;
                }

            }
        }

        public bool UsesAxis(uint axisId)
        {
            return axisIds.Contains(axisId);
        }

        protected SVC FindSeries(uint index)
        {
            SVC series;
            var found = this.seriesByIndex.TryGetValue(index, out series);
            return series;
        }

        protected void Initialize()
        {
            // ReadSeries must come first, because StackValues only works on the series that
            // AddSeries has registered by then.
            this.ReadSeries();
            this.StackValues();
        }

        protected void AddSeries(OpenXmlCompositeElement element)
        {
            if (element == null) { return; }
            var series = new SVC(element, this);
            this.seriesByIndex[series.Index] = series;
            this.seriesList.Add(series);
        }

        protected void AddAxis(AxisId axisId)
        {
            if (axisId == null) { return; }
            if (axisId.Val == null) { return; }
            // A repeated id leaves the set unchanged but is still passed to the plot area's HH
            // again.
            this.axisIds.Add(axisId.Val.Value);
            this.Parent.PlotArea.HH(axisId.Val.Value, this);
        }

        protected void PlotPoints(SVC series, System.Collections.Generic.IEnumerable<KJE> items)
        {
            var builder = new YKD(series);
            foreach (var item in items)
            {
                // Each point from the builder gets BE with InitialRect's F and G before QG
                // receives it; items with no points add nothing.
                System.Collections.Generic.ICollection<OPC> points = builder.NE(item, this.Parent.PlotArea.QE.BindingElement);
                if (points == null) { continue; }
                if (points.Count == 0) { continue; }
                foreach (OPC point in points)
                {
                    point.BE(this.Parent.PlotArea.InitialRect.F, this.Parent.PlotArea.InitialRect.G);
                    this.Parent.PlotArea.QE.QG(point);
                }
            }
        }

        private void StackValues()
        {
            if (this.SeriesGrouping == GroupingValues.Standard) { return; }
            // Largest F over series that have VerticalValues; 0 when none do, which leaves the
            // arrays below empty.
            int maxCount = 0;
            foreach (SVC item in this.Series)
            {
                if (item.VerticalValues == null) { continue; }
                maxCount = System.Math.Max(maxCount, item.VerticalValues.F);
            }

            double[] totals = null;
            // Totals are summed before any J call below. They add absolute values, so series
            // values 3 and -1 at position 0 give totals[0] = 4.
            if (this.SeriesGrouping == GroupingValues.PercentStacked)
            {
                totals = new double[maxCount];
                foreach (SVC item in this.Series)
                {
                    if (item.VerticalValues == null) { continue; }
                    for (int i = 0; i < item.VerticalValues.F; i++)
                    {
                        System.Nullable<double> value = item.VerticalValues.G(i);
                        if (!value.HasValue) { continue; }
                        totals[i] += System.Math.Abs(value.Value);
                    }
                }

            }
            if (this.ChartKind == ChartGroupKind.B)
            {
                // For kind B, each series that has VerticalValues and follows another such series,
                // in seriesList order, gets J with that earlier series' Values. A series without
                // VerticalValues is passed over without breaking the chain.
                System.Nullable<double>[] previous = null;
                foreach (uint index in this.SeriesIndices)
                {
                    SVC series = this.seriesByIndex[index];
                    if (previous != null && series.VerticalValues != null) { series.VerticalValues.J(previous); }
                    if (series.VerticalValues != null) { previous = series.VerticalValues.Values; }
                }
            }
            else if (ChartGroupKind.C == this.ChartKind)
            {
                if (SeriesGrouping == GroupingValues.Stacked || SeriesGrouping == GroupingValues.PercentStacked)
                {
                    // Separate arrays by sign. Each series receives them through J as the earlier
                    // series left them, then writes its own non-null values in.
                    var positive = new double[maxCount];
                    var negative = new double[maxCount];
                    foreach (uint index in this.SeriesIndices)
                    {
                        SVC series = this.seriesByIndex[index];
                        if (series.VerticalValues == null) { continue; }
                        if (series.VerticalValues.Values == null) { continue; }
                        series.VerticalValues.J(positive, negative);
                        for (int i = 0; i < maxCount && i < series.VerticalValues.Values.Length; i++)
                        {
                            System.Nullable<double> value = series.VerticalValues.Values[i];
                            if (!value.HasValue) { continue; }
                            // This is an assignment, not a sum: series [2, -1] then [5, -3] leave
                            // positive[0] at 5 and negative[1] at -3. Values are read after this
                            // series' J call, and positions past maxCount or the Values length are
                            // skipped.
                            if (value < .0d && value.HasValue) { negative[i] = value.Value; }
                            else { positive[i] = value.Value; }
                        }
                    }

                }
            }

            // Runs last, after any J calls, with totals taken from the values as they stood before
            // those calls.
            if (this.SeriesGrouping == GroupingValues.PercentStacked && totals != null)
            {
                foreach (SVC item in this.Series)
                {
                    if (item.VerticalValues == null) { continue; }
                    item.VerticalValues.K(totals);
                }
            }
        }
    }
}
