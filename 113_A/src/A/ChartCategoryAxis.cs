namespace A
{
    using System;
    using DocumentFormat.OpenXml.Drawing.Charts;

    /// <summary>
    /// The category axis of a sheet's chart (VVC of kind TVC.A): labels are indexed by category
    /// position, and the tick count comes from the largest point count among the bound series.
    /// Written from its caller, the plot area CED, and its twin in the slide chart engine (THD).
    /// </summary>
    internal class ChartCategoryAxis : VVC
    {
        private static readonly char[] WordSeparators = new[] { ' ' };

        private readonly CategoryAxis axis;

        private double maxWordWidth;

        public ChartCategoryAxis(CategoryAxis axis, CED plotArea, AZC chartArea)
            : base(TVC.A, axis.AxisId.Val, plotArea, chartArea, axis.AxisPosition.Val, axis.Scaling, axis.TickLabelPosition.Val)
        {
            this.axis = axis;
            JE(axis.TextProperties);
            JE(axis.Title);
        }

        public override bool KE
        {
            get { return axis.Delete != null && axis.Delete.Val; }
        }

        /// <summary>
        /// The label gap, padded by the label offset in percent.
        /// </summary>
        public override double LE
        {
            get { return VF + VF * LabelOffset / 100; }
        }

        public override void JE()
        {
            GG(axis);
            MeasureLabels(SF.PE.H);
        }

        public override void ME()
        {
            base.ME();
            MajorTickCount = 0;
            foreach (SVC series in UF)
            {
                MajorTickCount = Math.Max(MajorTickCount, series.JF);
            }
            // With midpoint crossing the ticks fall between categories, so there is one fewer tick
            // than categories; otherwise labels sit half a step in, in the middle of each category.
            if (CrossingAxis.CrossType == CrossBetweenValues.MidpointCategory)
            {
                MajorTickCount = Math.Max(0, MajorTickCount - 1);
            }
            else
            {
                ValueOffset = 0.5;
            }
            MajorTickStep = (MajorTickCount > 0) ? TF / MajorTickCount : TF;
            MinValue = 0;
            MaxValue = MajorTickCount;
            LabelStep = (LabelSkip > 0) ? LabelSkip : 1;
            if (!IsVertical)
            {
                // Labels are measured again at a narrower width so they wrap, never narrower than
                // the widest word.
                double width = Math.Min(LabelWidth, Math.Max(maxWordWidth, MajorTickStep));
                MeasureLabels(width);
            }
        }

        public override void NE()
        {
            base.NE();
            HG(axis.MajorTickMark);
            IG(axis.MinorTickMark, false);
        }

        protected override string OE(double value)
        {
            // The value is rounded to the nearest category index; the first series with a label
            // there gives the text.
            int index = (int)Math.Round(value, 0);
            foreach (SVC series in UF)
            {
                if (series.CategoryAxisValues != null)
                {
                    string text = series.CategoryAxisValues.H(index);
                    if (!string.IsNullOrEmpty(text))
                    {
                        return text;
                    }
                }
            }
            return string.Empty;
        }

        private void MeasureLabels(double lineWidth)
        {
            if (TickLabelPosition == TickLabelPositionValues.None)
            {
                return;
            }
            XYC measurement = new XYC(SF);
            maxWordWidth = 0;
            LabelWidth = 0;

            foreach (SVC series in UF)
            {
                if (series.CategoryAxisValues == null)
                {
                    continue;
                }
                for (int i = 0; i < series.CategoryAxisValues.F; i++)
                {
                    string text = series.CategoryAxisValues.H(i);
                    if (string.IsNullOrEmpty(text))
                    {
                        continue;
                    }
                    OTD size = measurement.VG(text, Paragraph ?? SF.Paragraph, lineWidth);
                    LabelWidth = Math.Max(size.H, LabelWidth);
                    LabelHeight = Math.Max(size.I, LabelHeight);
                    foreach (string word in text.Split(WordSeparators, StringSplitOptions.RemoveEmptyEntries))
                    {
                        OTD wordSize = measurement.VG(word, Paragraph ?? SF.Paragraph, lineWidth);
                        maxWordWidth = Math.Max(wordSize.H, maxWordWidth);
                    }
                }
            }
        }
    }
}
