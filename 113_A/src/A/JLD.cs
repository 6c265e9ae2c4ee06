using System;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Drawing.Charts;
using DocumentFormat.OpenXml.Drawing;
using System.Globalization;

namespace A
{
  /// <summary>
  /// Represents one value axis (also known as Y axis) of a chart.
  /// </summary>
  internal class JLD : SHD
  {
    /// <summary>
    /// The underlying DOM representation of the axis
    /// </summary>
    private readonly DocumentFormat.OpenXml.Drawing.Charts.ValueAxis axisElement;

    public JLD(DocumentFormat.OpenXml.Drawing.Charts.ValueAxis valueAxis, NAD drawing, GRC chart) :
      base(TVC.B, valueAxis.AxisId.Val, drawing, chart, valueAxis.AxisPosition.Val, valueAxis.Scaling, valueAxis.TickLabelPosition.Val)
    {
      axisElement = valueAxis;
      PE(axisElement.TextProperties);
      PE(axisElement.Title);
    }

    /// <summary>
    /// Gets whether this axis is deleted.
    /// </summary>
    public override bool QE
    {
      get
      {
        if (axisElement.Delete != null)
        {
          return axisElement.Delete.Val;
        }
        return false;
      }
    }

    /// <summary>
    /// Calculates the boundaries of this axis
    /// </summary>
    public override void PE()
    {
      CI(axisElement);

      // The crossing point is shifted down by one only when it is set and positive; zero, negative
      // or missing values pass through unchanged.
      if (CrossesAt > 0 && CrossesAt.HasValue)
      {
        // The crossesAt value is interpreted wrong and need to be changed
        // to get the good result.
        CrossesAt = CrossesAt.HasValue ? (double?)CrossesAt.Value - 1 : null;
      }

      // Order matters: the step is derived from the data range, and the range is then widened or
      // snapped using that step, so swapping these calls changes both.
      CalculateValueRange();
      CalculateStep();
      AdjustValueRange();

      // Evaluate Axis Label Sizes
      if (TickLabelPosition != TickLabelPositionValues.None)
      {
        ERC builder = new ERC(GG);
        // On a log scale each tick multiplies by the base, so MinValue must be above zero or this
        // loop never advances past it.
        for (double tickValue = MinValue; tickValue <= MaxValue; )
        {
          OTD mes = builder.DF(UE(tickValue), Paragraph ?? GG.Paragraph);
          LabelWidth = Math.Max(LabelWidth, mes.H);
          LabelHeight = Math.Max(LabelHeight, mes.I);

          if (LogBase > 0)
            tickValue *= LogBase;
          else
            tickValue += LabelStep;
        }
      }
    }

    public override void SE()
    {
      base.SE();
      if (LogBase > 0)
      {
        // The tick count is the number of powers of the base spanned, e.g. base 10 from 1 to 1000
        // gives 3 ticks.
        double maxLog = Math.Log(MaxValue, LogBase) - Math.Log(MinValue, LogBase);
        MajorTickCount = (int)Math.Round(maxLog, 0);
        MajorTickStep = QH / maxLog;
      }
      else
      {
        // Linear ticks per step, truncated; for example a range of 0 to 25 with step 10 gives 2.
        MajorTickCount = (int)((MaxValue - MinValue) / Step);
        MajorTickStep = Step * QH / (MaxValue - MinValue);
      }
    }

    /// <summary>
    /// Generates marks of the axis
    /// </summary>
    public override void TE()
    {
      base.TE();

      DI(axisElement.MajorTickMark);
      EI(axisElement.MinorTickMark, false);
      EI(axisElement.MinorTickMark, true);
    }

    protected override string UE(double value)
    {
      if (PH)
        return Math.Round(value * 100) + WLD.B(8661);

      return value.ToString(CultureInfo.InvariantCulture);
    }

    private void CalculateValueRange()
    {
      // Seeded with the opposite extremes so the first plot area always replaces them; if none
      // contributes, they stay put and the fallback below applies.
      MinValue = double.MaxValue;
      MaxValue = double.MinValue;

      // Per axis specific settings
      foreach (var plotArea in RH)
      {
        CTC info = plotArea.ValueAxisValues;
        if (info == null)
        {
          info = IsVertical ? plotArea.VerticalValues : plotArea.HorizontalValues;
        }

        if (LogBase > 0)
          MinValue = Math.Min(info.MinPositiveValue, MinValue);
        else
          MinValue = Math.Min(info.MinValue, MinValue);

        MaxValue = Math.Max(info.MaxValue, MaxValue);
      }

      // Both sentinels still in place means no plot area supplied values, so a 0 to 1 range is
      // used.
      if (MaxValue <= double.MinValue && MinValue >= double.MaxValue)
      // Set normal values when they were not determined
      {
        MaxValue = 1;
        MinValue = 0;
      }

      // A log axis starts at 1 or below but never at zero or a negative value; a linear axis
      // always includes zero.
      if (LogBase > 0)
        MinValue = MinValue <= 0 ? 1 : Math.Min(1, MinValue);
      else
        MinValue = Math.Min(0, MinValue);
    }

    /// <summary>
    /// Calculates major units and labels count and step
    /// </summary>
    private void CalculateStep()
    {
      // An explicit major unit wins; on a log scale it also raises the base when the unit is
      // larger.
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
        Step = 1;
        // Not less than 3 steps
        double length = MaxValue - MinValue;
        // Scales the step by powers of ten until the range spans about 4.8 to 48 steps; e.g. a
        // range of 250 becomes step 10 with length 25.
        while (length > 47.619)
        {
          Step *= 10;
          length /= 10;
        }
        while (length > 0 && length < 4.762)
        {
          Step /= 10;
          length *= 10;
        }

        // Increase the step so the axis labels would fit between themselves
        if (IsVertical && length > 19.0476) // 4 * 48 / 10 = 19.2
          Step *= 5;
        else if (!IsVertical && length > 23.8) // 4 * 60 / 10 = 24.0 a bit more is left to fit more of the labels
          Step *= 10;
        else if (length > 9.5238) // 4 * 24 / 10 = 9.6
          Step *= 2;
        else if (!IsVertical && length > 2.38) // 4*6 / 10 = 2.4, fit 3 labels before they are stacked
          Step *= 2;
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
        // The top is raised to the next whole power of the base above the span, e.g. base 10, min
        // 1, max 500 gives 1 + 1000.
        MaxValue = MinValue + Math.Pow(LogBase, Math.Ceiling(Math.Log(MaxValue - MinValue, LogBase)));
        if (MinValue < 1)
          MinValue = Math.Pow(LogBase, Math.Floor(Math.Log(MinValue, LogBase)));
      }
      else
      {
        // The range is widened to a whole number of steps only when it is linear and not percent.
        if (MaxAxisValue > MaxValue && !PH)
          MaxValue = MinValue + Math.Ceiling((MaxValue - MinValue + Step / 2) / Step) * Step;

        // With only a fixed maximum, the minimum is found by stepping down from it, so ticks line
        // up with the maximum.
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
