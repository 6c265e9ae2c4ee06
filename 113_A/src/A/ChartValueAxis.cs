namespace A
{
    using System;
    using System.Globalization;
    using DocumentFormat.OpenXml.Drawing.Charts;

    /// <summary>
    /// A value axis of a sheet's chart (VVC of kind TVC.B): its range and step from the bound
    /// series, its labels the values. Written from its caller, the plot area CED, and its twin in
    /// the slide chart engine (JLD); the step is the chart frame's UXC.QG.
    /// </summary>
    internal class ChartValueAxis : VVC
    {
        private readonly ValueAxis axis;

        public ChartValueAxis(ValueAxis axis, CED plotArea, AZC chartArea)
            : base(TVC.B, axis.AxisId.Val, plotArea, chartArea, axis.AxisPosition.Val, axis.Scaling, axis.TickLabelPosition.Val)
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
        /// Reads the axis, works out its range and step, and measures its labels.
        /// </summary>
        public override void JE()
        {
            GG(axis);

            // The crossing point is shifted down by one when it is set and positive.
            if (CrossesAt > 0 && CrossesAt.HasValue)
            {
                CrossesAt = CrossesAt.Value - 1;
            }

            // The step is derived from the data range, and the range is then widened or snapped
            // by that step.
            CalculateValueRange();
            CalculateStep();
            AdjustValueRange();

            if (TickLabelPosition != TickLabelPositionValues.None)
            {
                XYC measurement = new XYC(SF);
                // On a log scale each tick multiplies by the base.
                for (double tickValue = MinValue; tickValue <= MaxValue;)
                {
                    OTD size = measurement.VG(OE(tickValue), Paragraph ?? SF.Paragraph, SF.PE.H);
                    LabelWidth = Math.Max(LabelWidth, size.H);
                    LabelHeight = Math.Max(LabelHeight, size.I);

                    if (LogBase > 0)
                        tickValue *= LogBase;
                    else
                        tickValue += LabelStep;
                }
            }
        }

        public override void ME()
        {
            base.ME();
            if (LogBase > 0)
            {
                // The tick count is the number of powers of the base spanned.
                double maxLog = Math.Log(MaxValue, LogBase) - Math.Log(MinValue, LogBase);
                MajorTickCount = (int)Math.Round(maxLog, 0);
                MajorTickStep = TF / maxLog;
            }
            else
            {
                MajorTickCount = (int)((MaxValue - MinValue) / Step);
                MajorTickStep = Step * TF / (MaxValue - MinValue);
            }
        }

        public override void NE()
        {
            base.NE();
            HG(axis.MajorTickMark);
            IG(axis.MinorTickMark, false);
            IG(axis.MinorTickMark, true);
        }

        protected override string OE(double value)
        {
            if (RF)
                return Math.Round(value * 100) + WLD.B(8661);

            return value.ToString(CultureInfo.InvariantCulture);
        }

        private void CalculateValueRange()
        {
            MinValue = double.MaxValue;
            MaxValue = double.MinValue;

            foreach (SVC series in UF)
            {
                CTC values = series.ValueAxisValues;
                if (values == null)
                {
                    values = IsVertical ? series.VerticalValues : series.HorizontalValues;
                }

                if (LogBase > 0)
                    MinValue = Math.Min(values.MinPositiveValue, MinValue);
                else
                    MinValue = Math.Min(values.MinValue, MinValue);

                MaxValue = Math.Max(values.MaxValue, MaxValue);
            }

            // No series gave values: a 0 to 1 range.
            if (MaxValue <= double.MinValue && MinValue >= double.MaxValue)
            {
                MaxValue = 1;
                MinValue = 0;
            }

            // A log axis starts at 1 or below but above zero; a linear axis always includes zero.
            if (LogBase > 0)
                MinValue = MinValue <= 0 ? 1 : Math.Min(1, MinValue);
            else
                MinValue = Math.Min(0, MinValue);
        }

        private void CalculateStep()
        {
            // An explicit major unit wins; on a log scale it also raises the base.
            if (MajorUnit > 0)
            {
                Step = MajorUnit;
                if (LogBase > 0)
                {
                    LogBase = Math.Max(LogBase, MajorUnit);
                }
            }
            else
            {
                Step = UXC.QG(MaxValue - MinValue);
            }
            // Labels are placed at every major step.
            LabelStep = Step;
        }

        private void AdjustValueRange()
        {
            if (!double.IsNegativeInfinity(MinAxisValue))
            {
                MinValue = MinAxisValue;
            }

            if (!double.IsPositiveInfinity(MaxAxisValue))
            {
                MaxValue = MaxAxisValue;
            }

            if (LogBase > 0)
            {
                // The top is raised to the next whole power of the base above the span.
                MaxValue = MinValue + Math.Pow(LogBase, Math.Ceiling(Math.Log(MaxValue - MinValue, LogBase)));
                if (MinValue < 1)
                    MinValue = Math.Pow(LogBase, Math.Floor(Math.Log(MinValue, LogBase)));
            }
            else
            {
                // The range is widened to a whole number of steps only when it is linear and not
                // percent.
                if (MaxAxisValue > MaxValue && !RF)
                    MaxValue = MinValue + Math.Ceiling((MaxValue - MinValue + Step / 2) / Step) * Step;

                // With only a fixed maximum, the minimum is found by stepping down from it.
                if (double.IsNegativeInfinity(MinAxisValue) && !double.IsPositiveInfinity(MaxAxisValue))
                {
                    MaxValue = MaxAxisValue;
                    double i = MaxValue;
                    while (i > MinValue)
                        i -= Step;
                    MinValue = i;
                }
                else if (MinValue < 0)
                    MinValue = Math.Floor((MinValue - Step / 2) / Step) * Step;
            }
        }
    }
}
