/*
 * Turns WordprocessingML paragraph spacing (the SpacingBetweenLines element) into ParagraphSpacing
 * values and style setters, and later uses those values to work out the vertical gap between two
 * neighbouring paragraphs. The first SetData reads one spacing element; the second merges a
 * previous and a current style's spacing into a third style. Both add a ParagraphSpacingProperty
 * setter holding a ParagraphSpacing and store the raw element back on the style as
 * ParagraphSpacing. AdjustStyle later reads that setter value back through TryGetValue, so the
 * setters must be in place before layout asks for a gap. CheckSpacingChange tests a style's raw
 * element for explicit values.
 */
using System;
using System.Windows;
using DocumentFormat.OpenXml.Wordprocessing;

namespace ImageGear.Formats.Office.Word
{
  /// <summary>
  /// Holds the space above (Top) and below (Bottom) a paragraph; each side has a SpacingType and a
  /// Value whose unit depends on that type: a plain distance for Points, a multiplier for
  /// LinesMulti, and for Auto a line-spacing value that is taken from Line where one is given.
  /// </summary>
  internal class ParagraphSpacing
  {
    /// <summary>
    /// Both sides are created at once, so code here can always write Top and Bottom members without
    /// a null check.
    /// </summary>
    public ParagraphSpacing()
    {
      Top = new ParagraphSpacingInfo();
      Bottom = new ParagraphSpacingInfo();
    }

    /// <summary>
    /// Space above the paragraph; the instance can be replaced only from inside this class.
    /// </summary>
    public ParagraphSpacingInfo Top
    {
      get;
      private set;
    }

    /// <summary>
    /// Space below the paragraph; the instance can be replaced only from inside this class.
    /// </summary>
    public ParagraphSpacingInfo Bottom
    {
      get;
      private set;
    }

    /// <summary>
    /// Builds spacing from a single spacing element and appends setters to newStyle: line rule and
    /// line spacing only when Line has a value, then the ParagraphSpacing itself. Unlike the
    /// merging overload, it does not pass existing entries to ToggleValue first.
    /// </summary>
    public static void SetData(SpacingBetweenLines sourceSpacings, ParagraphStyle newStyle)
    {
      ParagraphSpacing info = new ParagraphSpacing();

      // A missing AfterAutoSpacing counts as off, so explicit after-values are read in that case
      // too.
      if (sourceSpacings.AfterAutoSpacing == null || !sourceSpacings.AfterAutoSpacing.Value)
      {
        // Line-based spacing wins over a point value when both are present.
        if (sourceSpacings.AfterLines != null && sourceSpacings.AfterLines.HasValue)
        {
          // AfterLines is in hundredths of a line, so 150 becomes a multiplier of 1.5.
          info.Bottom.Value = Convert.ToDouble(sourceSpacings.AfterLines.Value) / 100;
          info.Bottom.SpacingType = SpacingType.LinesMulti;
        }
        else if (sourceSpacings.After != null && sourceSpacings.After.HasValue)
        {
          // The converted after-value is divided by 20 and scaled by PointFactor; the same formula
          // is used for every point-type value in this file.
          info.Bottom.Value = (UnitConverter.TwipsToUnit(sourceSpacings.After.Value) / 20) * UnitConverter.PointFactor;
          info.Bottom.SpacingType = SpacingType.Points;
        }
      }
      else
      {
        // With auto spacing on, Bottom is set to Auto only when the style is neither contextual
        // nor numbered; otherwise Bottom keeps the type and Value it was created with.
        if (!newStyle.IsContextualSpacing)
        {
          if (newStyle.NumberingStyle == null)
          {
            info.Bottom.SpacingType = SpacingType.Auto;
            if (sourceSpacings.Line != null && sourceSpacings.Line.HasValue)
            {
              info.Bottom.Value = (UnitConverter.TwipsToUnit(sourceSpacings.Line.Value) / 20) * UnitConverter.PointFactor;
            }
          }
        }
      }

      // Same rules as the Bottom side: explicit lines first, then points, and auto only for a
      // style that is neither contextual nor numbered.
      if (sourceSpacings.BeforeAutoSpacing == null || !sourceSpacings.BeforeAutoSpacing.Value)
      {
        if (sourceSpacings.BeforeLines != null && sourceSpacings.BeforeLines.HasValue)
        {
          info.Top.Value = Convert.ToDouble(sourceSpacings.BeforeLines.Value) / 100;
          info.Top.SpacingType = SpacingType.LinesMulti;
        }
        else if (sourceSpacings.Before != null && sourceSpacings.Before.HasValue)
        {
          info.Top.Value = (UnitConverter.TwipsToUnit(sourceSpacings.Before.Value) / 20) * UnitConverter.PointFactor;
          info.Top.SpacingType = SpacingType.Points;
        }
      }
      else
      {
        if (!newStyle.IsContextualSpacing)
        {
          if (newStyle.NumberingStyle == null)
          {
            info.Top.SpacingType = SpacingType.Auto;
            if (sourceSpacings.Line != null)
            {
              if (sourceSpacings.Line.HasValue)
              {
                info.Top.Value = (UnitConverter.TwipsToUnit(sourceSpacings.Line.Value) / 20) * UnitConverter.PointFactor;
              }
            }
          }
        }
      }

      // Line spacing setters are added only when Line has a value; LineRule alone is ignored.
      if (sourceSpacings.Line != null && sourceSpacings.Line.HasValue)
      {
        // A missing LineRule leaves the enum default, which the switch below handles like any rule
        // other than AtLeast or Exact.
        LineSpacingRuleValues lineRuleValues = default(LineSpacingRuleValues);
        if (sourceSpacings.LineRule != null)
        {
          if (sourceSpacings.LineRule.HasValue)
          {
            lineRuleValues = sourceSpacings.LineRule.Value;
          }
        }

        double lineSpacing;
        // AtLeast and Exact rules take Line as a distance and convert it like the other point
        // values; every other rule divides by 240 instead, giving a proportional value.
        switch (lineRuleValues)
        {
          case LineSpacingRuleValues.AtLeast:
          case LineSpacingRuleValues.Exact:
            lineSpacing = (UnitConverter.TwipsToUnit(sourceSpacings.Line.Value) / 20) * UnitConverter.PointFactor;
            break;
          default:
            lineSpacing = (UnitConverter.TwipsToUnit(sourceSpacings.Line.Value) / 240);
            break;
        }

        // The line rule and the computed spacing are stored as separate setters, so a reader needs
        // both to interpret the number.
        newStyle.Setters.Add(PropertySetters.BuildParagraphStyleSetter(Paragraph.LineSpacingRuleProperty, lineRuleValues));
        newStyle.Setters.Add(PropertySetters.BuildParagraphStyleSetter(Paragraph.LineSpacingProperty, lineSpacing));
      }

      // Added even when neither side was set, so the style always carries a ParagraphSpacing value
      // after this call.
      newStyle.Setters.Add(PropertySetters.BuildParagraphStyleSetter(Paragraph.ParagraphSpacingProperty, info));
      // Keeps the raw element so a later merge can read it back from this style.
      newStyle.ParagraphSpacing = sourceSpacings;
    }

    /// <summary>
    /// Merges spacing from previousStyle and currentStyle into newStyle, field by field, with
    /// current winning. It returns false when either style is null or the previous one has no
    /// spacing, and true when newStyle received merged spacing. For each side the auto flag is
    /// taken from current if it has a value, else from previous; when auto is off the order is
    /// current lines, previous lines, current points, previous points. A rebuilt
    /// SpacingBetweenLines records only the chosen fields.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Impossible to reduce the complexity, this code is easy to understand.")]
    public static bool SetData(ParagraphStyle previousStyle, ParagraphStyle currentStyle, ParagraphStyle newStyle)
    {
      // Nothing is written to newStyle in this case.
      if (previousStyle == null || currentStyle == null)
      {
        return false;
      }

      // With no previous spacing, current's raw element is copied over unchanged, but no setter is
      // added, and the call reports false.
      SpacingBetweenLines pSpacing = previousStyle.ParagraphSpacing;
      if (pSpacing == null)
      {
        newStyle.ParagraphSpacing = currentStyle.ParagraphSpacing;
        return false;
      }

      SpacingBetweenLines cSpacing = currentStyle.ParagraphSpacing;
      // With no current spacing, the previous element is applied whole through
      // SetParagraphSpacing.
      if (cSpacing == null)
      {
        newStyle.SetParagraphSpacing(pSpacing);
        return true;
      }

      ParagraphSpacing info = new ParagraphSpacing();
      SpacingBetweenLines spacing = new SpacingBetweenLines();
      // Current's explicit auto flag, true or false, overrides anything the previous style says
      // about the after side.
      if (cSpacing.AfterAutoSpacing != null && cSpacing.AfterAutoSpacing.HasValue)
      {
        spacing.AfterAutoSpacing = cSpacing.AfterAutoSpacing;
        if (cSpacing.AfterAutoSpacing.Value)
        {
          info.Bottom.SpacingType = SpacingType.Auto;
        }
        else if (cSpacing.AfterLines != null && cSpacing.AfterLines.HasValue)
        {
          info.Bottom.Value = Convert.ToDouble(cSpacing.AfterLines.Value) / 100;
          info.Bottom.SpacingType = SpacingType.LinesMulti;
          spacing.AfterLines = cSpacing.AfterLines;
        }
        else if (pSpacing.AfterLines != null && pSpacing.AfterLines.HasValue)
        {
          info.Bottom.Value = Convert.ToDouble(pSpacing.AfterLines.Value) / 100;
          info.Bottom.SpacingType = SpacingType.LinesMulti;
          spacing.AfterLines = pSpacing.AfterLines;
        }
        else if (cSpacing.After != null && cSpacing.After.HasValue)
        {
          info.Bottom.Value = (UnitConverter.TwipsToUnit(cSpacing.After.Value) / 20) * UnitConverter.PointFactor;
          info.Bottom.SpacingType = SpacingType.Points;
          spacing.After = cSpacing.After;
        }
        else if (pSpacing.After != null && pSpacing.After.HasValue)
        {
          info.Bottom.Value = (UnitConverter.TwipsToUnit(pSpacing.After.Value) / 20) * UnitConverter.PointFactor;
          info.Bottom.SpacingType = SpacingType.Points;
          spacing.After = pSpacing.After;
        }
      }
      else if (pSpacing.AfterAutoSpacing != null && pSpacing.AfterAutoSpacing.HasValue)
      {
        // Current has no auto flag here, so the previous flag decides; when it is off, explicit
        // values are still searched in the current-then-previous order.
        spacing.AfterAutoSpacing = pSpacing.AfterAutoSpacing;
        if (pSpacing.AfterAutoSpacing.Value)
        {
          info.Bottom.SpacingType = SpacingType.Auto;
        }
        else
        {
          if (cSpacing.AfterLines != null && cSpacing.AfterLines.HasValue)
          {
            info.Bottom.Value = Convert.ToDouble(cSpacing.AfterLines.Value) / 100;
            info.Bottom.SpacingType = SpacingType.LinesMulti;
            spacing.AfterLines = cSpacing.AfterLines;
          }
          else if (pSpacing.AfterLines != null && pSpacing.AfterLines.HasValue)
          {
            info.Bottom.Value = Convert.ToDouble(pSpacing.AfterLines.Value) / 100;
            info.Bottom.SpacingType = SpacingType.LinesMulti;
            spacing.AfterLines = pSpacing.AfterLines;
          }
          else if (cSpacing.After != null && cSpacing.After.HasValue)
          {
            info.Bottom.Value = (UnitConverter.TwipsToUnit(cSpacing.After.Value) / 20) * UnitConverter.PointFactor;
            info.Bottom.SpacingType = SpacingType.Points;
            spacing.After = cSpacing.After;
          }
          else if (pSpacing.After != null)
          {
            if (pSpacing.After.HasValue)
            {
              info.Bottom.Value = (UnitConverter.TwipsToUnit(pSpacing.After.Value) / 20) * UnitConverter.PointFactor;
              info.Bottom.SpacingType = SpacingType.Points;
              spacing.After = pSpacing.After;
            }
          }
        }
      }
      else if (cSpacing.AfterLines != null && cSpacing.AfterLines.HasValue)
      {
        // Neither style sets an after-auto flag, so the first explicit value found in the usual
        // order is used; if none exists Bottom stays as created.
        info.Bottom.Value = Convert.ToDouble(cSpacing.AfterLines.Value) / 100;
        info.Bottom.SpacingType = SpacingType.LinesMulti;
        spacing.AfterLines = cSpacing.AfterLines;
      }
      else if (pSpacing.AfterLines != null && pSpacing.AfterLines.HasValue)
      {
        info.Bottom.Value = Convert.ToDouble(pSpacing.AfterLines.Value) / 100;
        info.Bottom.SpacingType = SpacingType.LinesMulti;
        spacing.AfterLines = pSpacing.AfterLines;
      }
      else
      {
        if (cSpacing.After != null && cSpacing.After.HasValue)
        {
          info.Bottom.Value = (UnitConverter.TwipsToUnit(cSpacing.After.Value) / 20) * UnitConverter.PointFactor;
          info.Bottom.SpacingType = SpacingType.Points;
          spacing.After = cSpacing.After;
        }
        else if (pSpacing.After != null)
        {
          if (pSpacing.After.HasValue)
          {
            info.Bottom.Value = (UnitConverter.TwipsToUnit(pSpacing.After.Value) / 20) * UnitConverter.PointFactor;
            info.Bottom.SpacingType = SpacingType.Points;
            spacing.After = pSpacing.After;
          }
        }
      }

      // Same merge for the before side, with the flags, lines and point values swapped from After
      // to Before.
      if (cSpacing.BeforeAutoSpacing != null && cSpacing.BeforeAutoSpacing.HasValue)
      {
        spacing.BeforeAutoSpacing = cSpacing.BeforeAutoSpacing;
        if (cSpacing.BeforeAutoSpacing.Value)
        {
          info.Top.SpacingType = SpacingType.Auto;
        }
        else if (cSpacing.BeforeLines != null && cSpacing.BeforeLines.HasValue)
        {
          info.Top.Value = Convert.ToDouble(cSpacing.BeforeLines.Value) / 100;
          info.Top.SpacingType = SpacingType.LinesMulti;
          spacing.BeforeLines = cSpacing.BeforeLines;
        }
        else if (pSpacing.BeforeLines != null && pSpacing.BeforeLines.HasValue)
        {
          info.Top.Value = Convert.ToDouble(pSpacing.BeforeLines.Value) / 100;
          info.Top.SpacingType = SpacingType.LinesMulti;
          spacing.BeforeLines = pSpacing.BeforeLines;
        }
        else if (cSpacing.Before != null && cSpacing.Before.HasValue)
        {
          info.Top.Value = (UnitConverter.TwipsToUnit(cSpacing.Before.Value) / 20) * UnitConverter.PointFactor;
          info.Top.SpacingType = SpacingType.Points;
          spacing.Before = cSpacing.Before;
        }
        else if (pSpacing.Before != null && pSpacing.Before.HasValue)
        {
          info.Top.Value = (UnitConverter.TwipsToUnit(pSpacing.Before.Value) / 20) * UnitConverter.PointFactor;
          info.Top.SpacingType = SpacingType.Points;
          spacing.Before = pSpacing.Before;
        }
      }
      else if (pSpacing.BeforeAutoSpacing != null && pSpacing.BeforeAutoSpacing.HasValue)
      {
        spacing.BeforeAutoSpacing = pSpacing.BeforeAutoSpacing;
        if (pSpacing.BeforeAutoSpacing.Value)
        {
          info.Top.SpacingType = SpacingType.Auto;
        }
        else
        {
          if (cSpacing.BeforeLines != null && cSpacing.BeforeLines.HasValue)
          {
            info.Top.Value = Convert.ToDouble(cSpacing.BeforeLines.Value) / 100;
            info.Top.SpacingType = SpacingType.LinesMulti;
            spacing.BeforeLines = cSpacing.BeforeLines;
          }
          else if (pSpacing.BeforeLines != null && pSpacing.BeforeLines.HasValue)
          {
            info.Top.Value = Convert.ToDouble(pSpacing.BeforeLines.Value) / 100;
            info.Top.SpacingType = SpacingType.LinesMulti;
            spacing.BeforeLines = pSpacing.BeforeLines;
          }
          else if (cSpacing.Before != null && cSpacing.Before.HasValue)
          {
            info.Top.Value = (UnitConverter.TwipsToUnit(cSpacing.Before.Value) / 20) * UnitConverter.PointFactor;
            info.Top.SpacingType = SpacingType.Points;
            spacing.Before = cSpacing.Before;
          }
          else if (pSpacing.Before != null)
          {
            if (pSpacing.Before.HasValue)
            {
              info.Top.Value = (UnitConverter.TwipsToUnit(pSpacing.Before.Value) / 20) * UnitConverter.PointFactor;
              info.Top.SpacingType = SpacingType.Points;
              spacing.Before = pSpacing.Before;
            }
          }
        }
      }
      else if (cSpacing.BeforeLines != null && cSpacing.BeforeLines.HasValue)
      {
        info.Top.Value = Convert.ToDouble(cSpacing.BeforeLines.Value) / 100;
        info.Top.SpacingType = SpacingType.LinesMulti;
        spacing.BeforeLines = cSpacing.BeforeLines;
      }
      else
      {
        if (pSpacing.BeforeLines != null && pSpacing.BeforeLines.HasValue)
        {
          info.Top.Value = Convert.ToDouble(pSpacing.BeforeLines.Value) / 100;
          info.Top.SpacingType = SpacingType.LinesMulti;
          spacing.BeforeLines = pSpacing.BeforeLines;
        }
        else if (cSpacing.Before != null && cSpacing.Before.HasValue)
        {
          info.Top.Value = (UnitConverter.TwipsToUnit(cSpacing.Before.Value) / 20) * UnitConverter.PointFactor;
          info.Top.SpacingType = SpacingType.Points;
          spacing.Before = cSpacing.Before;
        }
        else if (pSpacing.Before != null)
        {
          if (pSpacing.Before.HasValue)
          {
            info.Top.Value = (UnitConverter.TwipsToUnit(pSpacing.Before.Value) / 20) * UnitConverter.PointFactor;
            info.Top.SpacingType = SpacingType.Points;
            spacing.Before = pSpacing.Before;
          }
        }
      }

      // Current's Line wins; previous's Line is used only when current has none. If neither has a
      // value, no line setters are added and Auto sides keep the Value they were created with.
      if (cSpacing.Line != null && cSpacing.Line.HasValue)
      {
        LineSpacingRuleValues lineRuleValues = default(LineSpacingRuleValues);
        if (cSpacing.LineRule != null)
        {
          if (cSpacing.LineRule.HasValue)
          {
            lineRuleValues = cSpacing.LineRule.Value;
          }
        }

        double lineSpacing;
        switch (lineRuleValues)
        {
          case LineSpacingRuleValues.AtLeast:
          case LineSpacingRuleValues.Exact:
            lineSpacing = (UnitConverter.TwipsToUnit(cSpacing.Line.Value) / 20) * UnitConverter.PointFactor;
            break;
          default:
            lineSpacing = (UnitConverter.TwipsToUnit(cSpacing.Line.Value) / 240);
            break;
        }

        // A side marked Auto takes the computed line spacing as its Value, which AdjustStyle does
        // not read for Auto sides but stores with the spacing.
        if (info.Top.SpacingType == SpacingType.Auto)
        {
          info.Top.Value = lineSpacing;
        }

        if (info.Bottom.SpacingType == SpacingType.Auto)
        {
          info.Bottom.Value = lineSpacing;
        }

        // The existing line-rule and line-spacing entries are passed to ToggleValue with false
        // before new setters are appended for the same properties.
        newStyle.ToggleValue(newStyle.GetIndex(Paragraph.LineSpacingRuleProperty), false);
        newStyle.ToggleValue(newStyle.GetIndex(Paragraph.LineSpacingProperty), false);
        newStyle.Setters.Add(PropertySetters.BuildParagraphStyleSetter(Paragraph.LineSpacingRuleProperty, lineRuleValues));
        newStyle.Setters.Add(PropertySetters.BuildParagraphStyleSetter(Paragraph.LineSpacingProperty, lineSpacing));
        spacing.Line = cSpacing.Line;
      }
      else if (pSpacing.Line != null && pSpacing.Line.HasValue)
      {
        LineSpacingRuleValues lineRuleValues = default(LineSpacingRuleValues);
        if (pSpacing.LineRule != null)
        {
          if (pSpacing.LineRule.HasValue)
          {
            lineRuleValues = pSpacing.LineRule.Value;
          }
        }

        double lineSpacing;
        switch (lineRuleValues)
        {
          case LineSpacingRuleValues.AtLeast:
          case LineSpacingRuleValues.Exact:
            lineSpacing = (UnitConverter.TwipsToUnit(pSpacing.Line.Value) / 20) * UnitConverter.PointFactor;
            break;
          default:
            lineSpacing = (UnitConverter.TwipsToUnit(pSpacing.Line.Value) / 240);
            break;
        }

        if (info.Top.SpacingType == SpacingType.Auto)
        {
          info.Top.Value = lineSpacing;
        }

        if (info.Bottom.SpacingType == SpacingType.Auto)
        {
          info.Bottom.Value = lineSpacing;
        }

        newStyle.ToggleValue(newStyle.GetIndex(Paragraph.LineSpacingRuleProperty), false);
        newStyle.ToggleValue(newStyle.GetIndex(Paragraph.LineSpacingProperty), false);
        newStyle.Setters.Add(PropertySetters.BuildParagraphStyleSetter(Paragraph.LineSpacingRuleProperty, lineRuleValues));
        newStyle.Setters.Add(PropertySetters.BuildParagraphStyleSetter(Paragraph.LineSpacingProperty, lineSpacing));
        spacing.Line = pSpacing.Line;
      }

      // The ParagraphSpacing entry is handled the same way, then the merged info is added whether
      // or not any side was set.
      newStyle.ToggleValue(newStyle.GetIndex(Paragraph.ParagraphSpacingProperty), false);
      newStyle.Setters.Add(PropertySetters.BuildParagraphStyleSetter(Paragraph.ParagraphSpacingProperty, info));
      // The rebuilt element, not either input, becomes newStyle's raw spacing, so a later merge
      // sees only the chosen fields.
      newStyle.ParagraphSpacing = spacing;
      return true;
    }

    //adjusts spacing depending on next and prev style if leading/ trailing are taken into account.
    public static double AdjustStyle(Paragraph p1, Paragraph p2, VisualLine vLine)
    {
      // p1 is the paragraph above and p2 the one below; either may be null, and so may each
      // style's setter values, which TryGetValue leaves null when absent. The result is the
      // SpaceWidth contributions plus one spacing amount chosen by the pair of spacing types.
      ParagraphSpacing prevSpacing = null;
      ParagraphSpacing nextSpacing = null;
      SpaceWidth prevLStyle = null;
      SpaceWidth nextFStyle = null;
      ParagraphStyle prevStyle = null;
      ParagraphStyle nextStyle = null;
      if (p1 != null)
      {
        if (p1.Style != null)
        {
          prevStyle = p1.Style;

          prevStyle.TryGetValue(Paragraph.ParagraphSpacingProperty, ref prevSpacing);
          prevStyle.TryGetValue(Paragraph.SpaceWidthProperty, ref prevLStyle);
        }
      }

      if (p2 != null && p2.Style != null)
      {
        nextStyle = p2.Style;

        nextStyle.TryGetValue(Paragraph.ParagraphSpacingProperty, ref nextSpacing);
        nextStyle.TryGetValue(Paragraph.SpaceWidthProperty, ref nextFStyle);
      }

      // The gap starts at zero and gathers the SpaceWidth parts before the spacing rules add their
      // share.
      double space = 0;

      // prevLStyle can be non-null only when p1 and its style exist, so prevStyle.Id below is
      // reached only with a style.
      if (prevLStyle != null)
      {
        if (nextStyle != null && prevStyle.Id == nextStyle.Id)
        {
          // For two paragraphs of the same style with equal SpaceWidth values, the shared edge is
          // counted only once.
          if (SpaceWidth.Equals(prevLStyle, nextFStyle))
          {
            if (prevLStyle.Top != null && nextFStyle.Top != null)
            {
              // Dropping the next paragraph's top part leaves the previous bottom part to supply
              // that edge.
              nextFStyle.Top = null;
            }

            if (prevLStyle.Bottom != null && nextFStyle.Bottom != null)
            {
              // When both have a bottom part, the previous one is cleared and its style entry is
              // removed from p1.
              prevLStyle.Bottom = null;
              p1.RemoveStyle(prevLStyle);
            }
          }
        }

        // Each counted part adds both its Value and its TopBottomMargins.
        if (prevLStyle.Bottom != null)
        {
          space += prevLStyle.Bottom.Value;
          space += prevLStyle.Bottom.TopBottomMargins;
        }
      }

      if (nextFStyle != null)
      {
        if (nextFStyle.Top != null)
        {
          space += nextFStyle.Top.Value;
          space += nextFStyle.Top.TopBottomMargins;
        }
      }

      // With no bottom spacing above, the gap depends only on the next paragraph's top spacing.
      if (prevSpacing == null || prevSpacing.Bottom.SpacingType == SpacingType.None)
      {
        if (nextSpacing == null || nextSpacing.Top.SpacingType == SpacingType.None)
        {
          return space;
        }
        else if (nextSpacing.Top.SpacingType == SpacingType.Points)
        {
          return (space + nextSpacing.Top.Value);
        }
        else
        {
          // Auto and line-multiple spacing need the next paragraph's first line height, so p2 is
          // measured by the formatter.
          var extra = new VerticalSizeInfo() { FirstLineHeight = 0 };
          var curStyle = p2.Style;
          // p2's style is removed during the measurement and restored right after, so the height
          // is taken without that style.
          p2.Style = null;
          vLine.Formatter.FormatParagraphHeight(p2, extra, vLine);

          p2.Style = curStyle;
          // Auto adds the measured height itself; line spacing multiplies it, so 0.5 times a 20
          // high first line adds 10.
          return (space + (nextSpacing.Top.SpacingType == SpacingType.Auto ? extra.FirstLineHeight.Value : nextSpacing.Top.Value * extra.FirstLineHeight.Value));
        }
      }

      // Contextual means both paragraphs share a style Id and that style either has contextual
      // spacing or both are numbered and numbering is contextual; in that case several branches
      // below add no spacing or only a difference.
      bool isContextual = prevStyle != null && nextStyle != null && prevStyle.Id == nextStyle.Id &&
          (prevStyle.IsContextualSpacing || (prevStyle.NumberingStyle != null && nextStyle.NumberingStyle != null && prevStyle.IsNumberingContextual));

      // prevSpacing is non-null from here on, since the null case returned above.
      if (prevSpacing.Bottom.SpacingType == SpacingType.Auto)
      {
        if (nextSpacing == null || nextSpacing.Top.SpacingType == SpacingType.None)
        {
          // An auto bottom with nothing below counts as the height of p1's last line.
          return space + p1.LastLineHeight;
        }
        else if (nextSpacing.Top.SpacingType == SpacingType.Auto)
        {
          // Auto above auto collapses to nothing in a contextual pair.
          if (isContextual)
          {
            return space;
          }

          return space + p1.LastLineHeight;
        }
        else if (nextSpacing.Top.SpacingType == SpacingType.Points && nextSpacing.Top.Value != 0)
        {
          return (space + nextSpacing.Top.Value);
        }
        else
        {
          // Reached for a zero point value or a line-multiple top; both add the first line height
          // measured without p2's style.
          var extra = new VerticalSizeInfo() { FirstLineHeight = 0 };
          var curStyle = p2.Style;
          p2.Style = null;
          vLine.Formatter.FormatParagraphHeight(p2, extra, vLine);
          p2.Style = curStyle;
          return (space + extra.FirstLineHeight.Value);
        }
      }

      // A point bottom is combined with the next top, usually by taking the larger of the two.
      if (prevSpacing.Bottom.SpacingType == SpacingType.Points)
      {
        if (nextSpacing == null || nextSpacing.Top.SpacingType == SpacingType.None)
        {
          if (isContextual)
          {
            return space;
          }

          return space + prevSpacing.Bottom.Value;
        }
        else if (nextSpacing.Top.SpacingType == SpacingType.Auto)
        {
          // A zero point bottom lets the measured first line height of p2 decide; here p2 keeps
          // its style while being measured.
          if (prevSpacing.Bottom.Value == 0)
          {
            var extra = new VerticalSizeInfo() { FirstLineHeight = 0 };
            vLine.Formatter.FormatParagraphHeight(p2, extra, vLine);
            // Contextual pairs add the absolute difference and others the larger value; with a
            // bottom of 0 and a height of 14 both give 14.
            return (space + (isContextual ? Math.Abs(prevSpacing.Bottom.Value - extra.FirstLineHeight.Value) : Math.Max(prevSpacing.Bottom.Value, extra.FirstLineHeight.Value)));
          }

          if (isContextual)
          {
            return space;
          }

          return space + prevSpacing.Bottom.Value;
        }
        else if (nextSpacing.Top.SpacingType == SpacingType.Points)
        {
          // For 12 below and 6 above, a normal pair adds 12 and a contextual pair adds 6.
          return (space + (isContextual ? Math.Abs(prevSpacing.Bottom.Value - nextSpacing.Top.Value) : Math.Max(prevSpacing.Bottom.Value, nextSpacing.Top.Value)));
        }
        else
        {
          var extra = new VerticalSizeInfo() { FirstLineHeight = 0 };
          vLine.Formatter.FormatParagraphHeight(p2, extra, vLine);
          var nextValue = nextSpacing.Top.Value * extra.FirstLineHeight.Value;
          return (space + (isContextual ? Math.Abs(prevSpacing.Bottom.Value - nextValue) : Math.Max(prevSpacing.Bottom.Value, nextValue)));
        }
      }
      else
      {
        // The remaining bottom types, line multiples among them, scale the bottom value by p1's
        // last line height.
        if (nextSpacing == null || nextSpacing.Top.SpacingType == SpacingType.None || nextSpacing.Top.SpacingType == SpacingType.Auto)
        {
          if (isContextual)
          {
            return space;
          }

          // A bottom of 1.5 with a last line height of 14 adds 21.
          return space + (prevSpacing.Bottom.Value * p1.LastLineHeight);
        }
        else if (nextSpacing.Top.SpacingType == SpacingType.Points)
        {
          // The scaled bottom is compared with the point top: 21 against 12 gives 21, or 9 in a
          // contextual pair.
          var prevValue = prevSpacing.Bottom.Value * p1.LastLineHeight;
          return (space + (isContextual ? Math.Abs(prevValue - nextSpacing.Top.Value) : Math.Max(prevValue, nextSpacing.Top.Value)));
        }
        else
        {
          var extra = new VerticalSizeInfo() { FirstLineHeight = 0 };
          vLine.Formatter.FormatParagraphHeight(p2, extra, vLine);
          var nextValue = nextSpacing.Top.Value * extra.FirstLineHeight.Value;
          // Both sides are scaled, the bottom by p1's last line and the top by p2's measured first
          // line, then combined as above.
          return (space + (isContextual ? Math.Abs(prevSpacing.Bottom.Value * p1.LastLineHeight - nextValue) : Math.Max(prevSpacing.Bottom.Value * p1.LastLineHeight, nextValue)));
        }
      }
    }

    /// <summary>
    /// Reports whether a style's raw spacing sets explicit after or before values while auto is off
    /// for that side, or a Line whose rule is Auto; a style without raw spacing gives false.
    /// </summary>
    public static bool CheckSpacingChange(ParagraphStyle style)
    {
      if (style.ParagraphSpacing == null)
      {
        return false;
      }

      // A missing auto flag counts as off, matching the first SetData.
      if (style.ParagraphSpacing.AfterAutoSpacing == null || !style.ParagraphSpacing.AfterAutoSpacing.Value)
      {
        if (style.ParagraphSpacing.AfterLines != null && style.ParagraphSpacing.AfterLines.HasValue ||
            style.ParagraphSpacing.After != null && style.ParagraphSpacing.After.HasValue)
        {
          return true;
        }
      }

      if (style.ParagraphSpacing.BeforeAutoSpacing == null || !style.ParagraphSpacing.BeforeAutoSpacing.Value)
      {
        if (style.ParagraphSpacing.BeforeLines != null && style.ParagraphSpacing.BeforeLines.HasValue ||
            style.ParagraphSpacing.Before != null && style.ParagraphSpacing.Before.HasValue)
        {
          return true;
        }
      }

      // The line check is reached only when neither side has an explicit value.
      if (style.ParagraphSpacing.Line != null)
      {
        if (style.ParagraphSpacing.Line.HasValue)
        {
          // A missing LineRule leaves the enum default, which counts only if it equals Auto.
          LineSpacingRuleValues lRule = default(LineSpacingRuleValues);
          if (style.ParagraphSpacing.LineRule != null && style.ParagraphSpacing.LineRule.HasValue)
          {
            lRule = style.ParagraphSpacing.LineRule.Value;
          }

          // A Line under any other rule does not count as a change.
          if (lRule == LineSpacingRuleValues.Auto)
          {
            return true;
          }
        }
      }

      return false;
    }
  }
}
