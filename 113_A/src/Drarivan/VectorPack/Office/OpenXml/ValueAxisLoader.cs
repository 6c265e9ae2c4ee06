/*
 * Computes the scale, ticks and label size of a numeric chart axis from an OpenXML ValueAxis.
 * Calculate finds the data range, picks a step and rounds the range to that step, in that order,
 * because each stage reads the MinValue, MaxValue and Step left by the one before; it then
 * measures the labels. Positon turns the range into tick counts and spacing. A positive LogBase
 * switches range finding, rounding, labels and tick spacing to a logarithmic scale.
 */
using DocumentFormat.OpenXml.Drawing.Charts;
using System;
using System.Globalization;
using System.Windows;
using WLD = A.SLD;

namespace Drarivan.VectorPack.Office.OpenXml
{
    class ValueAxisLoader : AxisProperties
    {
        private readonly ValueAxis _axis;
        /// <summary>
        /// The axis must carry AxisId, AxisPosition and TickLabelPosition, because their Val is
        /// read here without a null check.
        /// </summary>
        public ValueAxisLoader(ValueAxis axis, ChartDataCollection collection, RenderingState renderingState)
            : base(TickType.Value, (uint)axis.AxisId.Val, collection, renderingState, (AxisPositionValues)axis.AxisPosition.Val, axis.Scaling, (TickLabelPositionValues)axis.TickLabelPosition.Val)
        {
            _axis = axis;

            LoadTextProperties(_axis.TextProperties);
            LoadTitleProperties(_axis.Title);
        }

        public override bool Hidden
        {
            get
            {
                if (_axis.Delete != null)
                {
                    return _axis.Delete.Val;
                }

                return false;
            }
        }

        public override void Calculate()
        {
            SaveState(_axis);

            // check for disabled crossAt property
            if (CrossesAt > 0 && CrossesAt.HasValue)
            {
                // A positive CrossesAt is lowered by one, so 3 becomes 2; null, zero and negative
                // values are left as they are.
                CrossesAt = CrossesAt.HasValue ? CrossesAt.Value - 1 : (double?)null;
            }

            GetDataRange();
            CalculateMajorUnit();
            CalculateRange();


            // only measure the labels if they are displayed
            if (TickLabelPosition != TickLabelPositionValues.None)
            {
                ChartStringCollection strings = new ChartStringCollection(_renderingState);
                // Examples: linear 0 to 100 with a step of 20 measures six labels, and log base 10
                // from 1 to 1000 measures 1, 10, 100 and 1000. The largest width and height are
                // kept.
                for (double value = MinValue; value <= MaxValue; )
                {
                    ChartSizeInfo size = strings.Measure(FormatValue(value), Paragraph ?? _renderingState.Paragraph);
                    LabelWidth = Math.Max(LabelWidth, size.Width);
                    LabelHeight = Math.Max(LabelHeight, size.Height);

                    if (LogBase > 0)
                    {
                        value *= LogBase;
                    }
                    else
                    {
                        value += LabelStep;
                    }
                }
            }
        }

        public override void Positon()
        {
            base.Positon();

            // In the log case, Min 1, Max 1000 and base 10 give 3 ticks spaced FormatLength/3. In
            // the linear case, Min 0, Max 100 and Step 20 give 5 ticks spaced a fifth of
            // FormatLength.
            if (LogBase > 0)
            {
                double formatLogBase = Math.Log(MaxValue, LogBase) - Math.Log(MinValue, LogBase);
                MajorTickCount = (int)Math.Round(formatLogBase, 0);
                MajorTickStep = FormatLength / formatLogBase;
            }
            else
            {
                MajorTickCount = (int)((MaxValue - MinValue) / Step);
                MajorTickStep = (Step * FormatLength) / ((double)MaxValue - (double)MinValue);
            }
        }

        public override void Render()
        {
            base.Render();

            ConvertTickMarks(_axis.MajorTickMark);
            ConvertTickMarks(_axis.MinorTickMark, false);
            ConvertTickMarks(_axis.MinorTickMark, true);
        }

        private void GetDataRange()
        {
            // Starting from the opposite extremes lets the first source replace both bounds;
            // double.MinValue is the most negative double.
            MinValue = double.MaxValue;
            MaxValue = double.MinValue;

            // get the data range
            foreach (var dataSource in DataCollection)
            {
                var valuesValues = dataSource.ValueAxisValues;
                if (valuesValues == null)
                {
                    valuesValues = !IsVertical ? dataSource.HorizontalValues : dataSource.VerticalValues;
                }

                var dataValues = valuesValues;
                if (LogBase > 0)
                {
                    MinValue = Math.Min(dataValues.MinPositiveValue, MinValue);
                }
                else
                {
                    MinValue = Math.Min(dataValues.MinValue, MinValue);
                }
                MaxValue = Math.Max(dataValues.MaxValue, MaxValue);
            }

            // repair max range if broken
            if ((MaxValue <= double.MinValue) && (MinValue >= double.MaxValue))
            {
                // This case is reached when neither bound moved, as with an empty DataCollection,
                // and gives a range of 0 to 1.
                MaxValue = 1;
                MinValue = 0;
            }

            if (LogBase > 0)
            {
                // A log axis starts at 1 or lower and never at zero or a negative value; a linear
                // axis always includes zero.
                MinValue = MinValue <= 0 ? 1.0 : Math.Min(1.0, MinValue);
            }
            else
            {
                MinValue = Math.Min(0, MinValue);
            }
        }

        private void CalculateMajorUnit()
        {
            // use suggested MajorUnit
            if (MajorUnit > 0)
            {
                Step = MajorUnit;
                // A log axis takes the larger of its base and MajorUnit, so base 10 with a unit of
                // 100 becomes base 100.
                LogBase = LogBase > 0 ? Math.Max(LogBase, MajorUnit) : LogBase;
            }
            else
            {
                // standard defualt MajorUnit
                Step = 1.0f;
                // The loops below scale range into about 4.762 to 47.619 by powers of ten, and
                // Step changes with it. The range > 0 guard stops a zero range from looping
                // forever.
                double range = MaxValue - MinValue;

                // decide pwoer of tens division
                while (range > 47.619)
                {
                    Step *= 10.0f;
                    range /= 10.0f;
                }

                // for really small ranges, subtract power of tens
                while (range > 0 && range < 4.762)
                {
                    Step /= 10.0f;
                    range *= 10.0f;
                }

                // tweak as chart settings if needed
                if (IsVertical && range > 19.0476)
                {
                    // For example, a vertical range of 0 to 350 becomes Step 10 with range 35,
                    // which is above 19.0476, so Step becomes 50. A horizontal range of 0 to 12
                    // goes from Step 1 to Step 5.
                    Step *= 5.0f;
                }
                else if (!IsVertical && range > 23.8)
                {
                    Step *= 10.0f;
                }
                else if (range > 9.5238)
                {
                    Step = (Step < 1.0) ? Step * (IsVertical ? 1.0f : 2.0f) : Step * (IsVertical ? 2.0f : 5.0f);

                }
                else if (!IsVertical && range > 2.38)
                {
                    Step *= 2.0f;
                }
            }

            LabelStep = Step;
        }

        private void CalculateRange()
        {
            // round to full scale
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
                // Log example: Min 1, Max 350 and base 10 give ceil(log10 349) = 3, so Max becomes
                // 1001. A Min of 0.05 drops to 0.01.
                MaxValue = MinValue + Math.Pow(LogBase, Math.Ceiling(Math.Log(MaxValue - MinValue, LogBase)));
                if (MinValue < 1)
                {
                    MinValue = Math.Pow(LogBase, Math.Floor(Math.Log(MinValue, LogBase)));
                }
            }
            else
            {
                if ((MaxAxisValue > MaxValue) && !PercentageFormated)
                {
                    // A finite MaxAxisValue was already copied into MaxValue, so this rounds only
                    // an automatic maximum. With Min 0 and Step 50, Max 330 becomes 400 and Max
                    // 320 becomes 350.
                    MaxValue = MinValue + (Step * Math.Ceiling(((MaxValue - MinValue) + (Step / 2d)) / Step));
                }
                if (double.IsNegativeInfinity(MinAxisValue) && !double.IsPositiveInfinity(MaxAxisValue))
                {
                    MaxValue = MaxAxisValue;
                    double tempValue = MaxValue;
                    // Steps down from the fixed maximum until the value is at or below the data
                    // minimum. Max 90 with Step 20 and a minimum of -35 ends at -50.
                    while (tempValue > MinValue)
                    {
                        tempValue -= Step;
                    }

                    MinValue = tempValue;
                }
                else if (MinValue < 0.0f)
                {
                    // Pads by half a step and floors to a multiple of the step: Min -5 with Step
                    // 20 gives -20, and Min -30 gives -40.
                    MinValue = Math.Floor((MinValue - (Step / 2.0f)) / Step) * Step;
                }
            }
        }

        protected override string FormatValue(double value)
        {
            if (PercentageFormated)
            {
                // Math.Round rounds half to even by default, so 0.125 becomes 12 before the suffix
                // string is appended.
                return (Math.Round(value * 100) + WLD.B(8661));
            }

            return value.ToString(CultureInfo.InvariantCulture);
        }
    }
}
