/*
 * Wraps an Open XML CategoryAxis for chart layout. The constructor passes its id, position,
 * scaling and tick-label position to OfcChartAxis and loads its text properties and title. Load
 * reads the axis properties and measures every category label against the full chart width.
 * CalculateScale then gives one tick per category of the longest series, adjusts for the crossing
 * axis's cross-between mode, and for a horizontal axis measures the labels again with a tighter
 * width. The text for a tick comes from the first series with a non-empty category value at that
 * index.
 */
using System;

namespace Drarivan.ImagXpressSdk.OverlayProcess.Shapes
{
    internal class OfcCategoryAxis : OfcChartAxis
    {
        private static readonly char[] s_WordSeparators = new char[] { ' ' };

        private readonly DocumentFormat.OpenXml.Drawing.Charts.CategoryAxis m_CategoryAxis;
        private double m_MaxWordWidth;

        public OfcCategoryAxis(DocumentFormat.OpenXml.Drawing.Charts.CategoryAxis categoryAxis, OfcPlotArea plotArea, OfcChart chart)
            : base(OfcAxisType.Category, (uint)categoryAxis.AxisId.Val, plotArea, chart, categoryAxis.AxisPosition.Val.Value, categoryAxis.Scaling, categoryAxis.TickLabelPosition.Val.Value)
        {
            m_CategoryAxis = categoryAxis;
            Load(m_CategoryAxis.TextProperties);
            Load(m_CategoryAxis.Title);
        }

        public override bool IsDeleted
        {
            get
            {
                // With no Delete element the axis counts as not deleted.
                if (m_CategoryAxis.Delete != null)
                {
                    return (bool)m_CategoryAxis.Delete.Val;
                }

                return false;
            }
        }

        public override double LabelDistance
        {
            // LabelOffset acts as a percentage of LabelMargin added on top. Example: margin 5 and
            // offset 100 give 5 + 5 * 100 / 100 = 10.
            get { return LabelMargin + LabelMargin * LabelOffset / 100.0; }
        }

        public override void Load()
        {
            LoadAxisProperties(m_CategoryAxis);
            MeasureLabels(Chart.BoundingBox.Width);
        }

        public override void CalculateScale()
        {
            base.CalculateScale();
            // The tick count is the largest PointCount over all series, so a series with fewer
            // points does not shrink the axis.
            MajorTickCount = 0;
            foreach (OfcChartSeries series in SeriesList)
            {
                MajorTickCount = Math.Max(MajorTickCount, series.PointCount);
            }

            if (CrossingAxis.CrossType == DocumentFormat.OpenXml.Drawing.Charts.CrossBetweenValues.MidpointCategory)
            {
                // With MidpointCategory, 4 points give 3 ticks, and the subtraction never goes
                // below 0. Any other mode keeps 4 ticks and shifts values by half a step.
                MajorTickCount = Math.Max(0, MajorTickCount - 1);
            }
            else
            {
                ValueOffset = 0.5;
            }

            MajorTickStep = AxisLength / MajorTickCount;
            MinValue = 0.0;
            MaxValue = MajorTickCount;
            LabelStep = LabelSkip > 0 ? LabelSkip : 1.0;
            if (!IsVertical)
            {
                // Labels wrap to the tick spacing, but never narrower than the longest single word
                // and never wider than the widest label. Example: label width 80 and word width 30
                // with step 50 give 50, and with step 20 give 30.
                double maxWidth = Math.Min(LabelWidth, Math.Max(m_MaxWordWidth, MajorTickStep));
                MeasureLabels(maxWidth);
            }
        }

        public override void LoadTickMarks()
        {
            base.LoadTickMarks();
            LoadMajorTickMark(m_CategoryAxis.MajorTickMark);
            LoadMinorTickMark(m_CategoryAxis.MinorTickMark, false);
        }

        protected override string GetLabelText(double value)
        {
            // Math.Round with no mode rounds halves to even, so 2.5 gives index 2 and 3.5 gives
            // index 4.
            int index = (int)Math.Round(value, 0);
            foreach (OfcChartSeries series in SeriesList)
            {
                if (series.CategoryAxisValues != null)
                {
                    string text = series.CategoryAxisValues.GetValue(index);
                    if (!string.IsNullOrEmpty(text))
                    {
                        return text;
                    }
                }
            }

            return string.Empty;
        }

        private void MeasureLabels(double maxWidth)
        {
            if (TickLabelPosition == DocumentFormat.OpenXml.Drawing.Charts.TickLabelPositionValues.None)
            {
                return;
            }

            OfcTextMeasurer measurer = new OfcTextMeasurer(Chart);
            m_MaxWordWidth = 0.0;
            LabelWidth = 0.0;
            foreach (OfcChartSeries series in SeriesList)
            {
                if (series.CategoryAxisValues == null)
                {
                    continue;
                }

                for (int index = 0; index < series.CategoryAxisValues.Count; index++)
                {
                    string text = series.CategoryAxisValues.GetValue(index);
                    if (string.IsNullOrEmpty(text))
                    {
                        continue;
                    }

                    OfcBoundingBox size = measurer.MeasureText(text, Paragraph ?? Chart.Paragraph, maxWidth);
                    LabelWidth = Math.Max(size.Width, LabelWidth);
                    LabelHeight = Math.Max(size.Height, LabelHeight);

                    // Words are split on spaces only, and empty entries are dropped, so repeated
                    // spaces add no zero-width words.
                    string[] words = text.Split(s_WordSeparators, StringSplitOptions.RemoveEmptyEntries);
                    foreach (string word in words)
                    {
                        size = measurer.MeasureText(word, Paragraph ?? Chart.Paragraph, maxWidth);
                        m_MaxWordWidth = Math.Max(size.Width, m_MaxWordWidth);
                    }
                }
            }
        }
    }
}
