using System;
using System.Collections.Generic;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Drawing.Charts;
using DocumentFormat.OpenXml.Drawing;

namespace A
{
  /// <summary>
  /// Represents a title for a chart or for an axis
  /// </summary>
  internal class KLD : ERC
  {
    /// <summary>
    /// Horizontal separation between an axis and its title
    /// </summary>
    public static double EG { get { return 8; } }

    /// <summary>
    /// List of paragraphs form the DOM represenation that correspond to the lines in the title
    /// </summary>
    private readonly List<DocumentFormat.OpenXml.Drawing.Paragraph> paragraphs = new List<DocumentFormat.OpenXml.Drawing.Paragraph>();

    /// <summary>
    /// Main  instance of this title style.
    /// </summary>
    private readonly MJD titleStyle;

    /// <summary>
    /// Reference to the chart that owns this title
    /// </summary>
    private readonly GRC ownerChart;

    /// <summary>
    /// The axis for this title if it is an axis title
    /// </summary>
    private readonly SHD titleAxis;

    /// <summary>
    /// Insets of the content of the title
    /// </summary>
    private readonly NLD insets;
    
    /// <summary>
    /// Manual position of the title container as it is defined in DOM representation
    /// </summary>
    private DocumentFormat.OpenXml.Drawing.Charts.ManualLayout manualLayout;

    /// <summary>
    /// Gets whether this title has any text laid out
    /// </summary>
    private bool hasText;

    /// <summary>
    /// Gets or sets whether this title overlaps plot area.
    /// </summary>
    public bool IsOverlapped
    {
      get { return isOverlapped; }
      private set { isOverlapped = value; }
    }

    /// <summary>
    /// Determines whether this title overlaps plot area.
    /// Usually the title can be placed on top of the plot area, so in most cases it makes sense to use the transparent style for it.
    /// </summary>
    private bool isOverlapped;

    public KLD(DocumentFormat.OpenXml.Drawing.Charts.Title title, GRC chart, SHD axis) :
      base(chart.Parent)
    {
      ownerChart = chart;
      titleAxis = axis;

      titleStyle = Parent.ParaStyles.D((DocumentFormat.OpenXml.Drawing.ListStyle)null);
      insets = new NLD(Parent.GF);
      UWC style = titleStyle.E(0);
      style.UpdateAttributes(new DocumentFormat.OpenXml.Drawing.ParagraphProperties()
      {
        Alignment = TextAlignmentTypeValues.Center
      });
      style.RunStyle.V(new DefaultRunProperties()
      {
        Bold = true,
        FontSize = 2160
      });
      // Reading comes last because it lays out text with the style and insets set up above.
      ReadTitle(title);
    }

    /// <summary>
    /// Generates boundary elements and text of the title
    /// </summary>
    public void TE()
    {
      DrawBoundary();

      // The text origin sits at the corner of the stored box, which holds the text only.
      WE.BindingElement.SP.TN.N.X = WE.BoundingBox.F;
      WE.BindingElement.SP.TN.N.Y = WE.BoundingBox.G;

      double maxTextWidth = VE.H;
      // Clamped to zero so the wrap width is never negative.
      maxTextWidth = Math.Max(0, maxTextWidth);

      XHD curLine = null;
      foreach (DocumentFormat.OpenXml.Drawing.Paragraph paragraph in paragraphs)
      {
        curLine = XHD.KE(paragraph, curLine, WE.BindingElement,
          maxTextWidth, titleStyle, insets, Parent.Framework, null, true);
        WE.SE(curLine);
      }
    }

    /// <summary>
    /// Fills properties that determine the position of the title.
    /// </summary>
    public void IG(OTD plotArea)
    {
      // Only axis titles can adjust their position
      if (titleAxis == null) return;

      // A manual layout already fixed the position; automatic placement would override it.
      if (manualLayout != null) return;

      double axisMargin = titleAxis.RE;

      switch (titleAxis.Position)
      {
        // Vertical 
        case AxisPositionValues.Left:
        case AxisPositionValues.Right:
          // Vertical titles are centered on the plot area height and placed beyond the axis
          // margin, the tick labels and the EG gap. The half-width and half-height terms account
          // for the box being rotated 90 degrees about its center.
          VE.G = plotArea.G + (plotArea.I - VE.I) / 2;
          double wHalf = VE.H / 2;
          double hHalf = VE.I / 2;
          if (titleAxis.Position == AxisPositionValues.Left)
            VE.F = plotArea.F - axisMargin - hHalf - titleAxis.LabelWidth - EG - wHalf;
          else
            VE.F = plotArea.F + plotArea.H + axisMargin + titleAxis.LabelWidth + EG + hHalf - wHalf;
          break;
        // Horizontal
        case AxisPositionValues.Bottom:
        case AxisPositionValues.Top:
          // Horizontal titles are centered on the plot area width and stacked above or below the
          // axis labels.
          VE.F = plotArea.F + (plotArea.H - VE.H) / 2;
          if (titleAxis.Position == AxisPositionValues.Top)
            VE.G = plotArea.G - axisMargin - VE.I - titleAxis.LabelHeight - EG;
          else
            VE.G = plotArea.G + plotArea.I + axisMargin + titleAxis.LabelHeight + EG;
          break;
      }
    }
    /// <summary>
    /// Extracts title information from its DOM representation.
    /// </summary>
    private void ReadTitle(DocumentFormat.OpenXml.Drawing.Charts.Title title)
    {
      DocumentFormat.OpenXml.Drawing.Charts.Layout layout = title.GetFirstChild<DocumentFormat.OpenXml.Drawing.Charts.Layout>();
      // The layout element is optional; without it manualLayout stays null and automatic placement
      // is used.
      manualLayout = layout == null ? null : layout.ManualLayout;

      foreach (OpenXmlElement element in title.Elements())
      {
        if (element is DocumentFormat.OpenXml.Drawing.Charts.Overlay)
        {
          IsOverlapped = ((DocumentFormat.OpenXml.Drawing.Charts.Overlay)element).Val ?? false;
        }
        else if (element is DocumentFormat.OpenXml.Drawing.Charts.ChartShapeProperties)
        {
          PE((DocumentFormat.OpenXml.Drawing.Charts.ChartShapeProperties)element);
        }
        else if (element is DocumentFormat.OpenXml.Drawing.Charts.TextProperties)
        {
          ReadTextBody((DocumentFormat.OpenXml.Drawing.Charts.TextProperties)element);
        }
        else if (element is DocumentFormat.OpenXml.Drawing.Charts.ChartText)
        {
          ReadChartText((DocumentFormat.OpenXml.Drawing.Charts.ChartText)element);
        }
      }

      // Create a default title text only if no text was found
      if (hasText) return;

      DocumentFormat.OpenXml.Drawing.Paragraph dummyValue = new DocumentFormat.OpenXml.Drawing.Paragraph();
      DocumentFormat.OpenXml.Drawing.Run runValue = dummyValue.AppendChild(CreateTitleRun());

      DocumentFormat.OpenXml.Drawing.Charts.RichText autoTitleText = new DocumentFormat.OpenXml.Drawing.Charts.RichText(dummyValue);
      ReadTextBody(autoTitleText);
    }

    /// <summary>
    /// Extracts title format information from the rich text DOM element.
    /// </summary>
    private void ReadTextBody(DocumentFormat.OpenXml.Drawing.Charts.TextBodyType textBodyType)
    {
      if (textBodyType == null)
        return;

      double titleWidth;
      // Chart titles may use up to 80% of the chart width; vertical axis titles take the axis
      // length as width because they are rotated.
      double titleHeight = Parent.WE.BoundingBox.I;
      OTD area;
      if (titleAxis == null)
      {
        area = Parent.WE.BoundingBox;
        titleWidth = area.H * 4 / 5;
      }
      else
      {
        area = titleAxis.WE.BoundingBox;

        if (titleAxis.IsVertical)
        {
          titleWidth = area.I;
          titleHeight = Parent.WE.BoundingBox.H * 0.1;
        }
        else
        {
          titleWidth = area.H;
          titleHeight = Parent.WE.BoundingBox.I * 0.2;
        }
      }

      OED textContainer = XE();

      // Format text
      XHD curLine = null;
      // Cleared so that reading a second text body replaces the lines instead of appending to
      // them.
      paragraphs.Clear();
      foreach (OpenXmlElement element in textBodyType.Elements())
      {
        if (element is DocumentFormat.OpenXml.Drawing.BodyProperties)
        {
          insets.LoadInstance((DocumentFormat.OpenXml.Drawing.BodyProperties)element);
          continue;
        }
        if (element is DocumentFormat.OpenXml.Drawing.ListStyle)
        {
          continue;
        }
        if (!(element is DocumentFormat.OpenXml.Drawing.Paragraph))
        {
          continue;
        }
        DocumentFormat.OpenXml.Drawing.Paragraph paragraph = (DocumentFormat.OpenXml.Drawing.Paragraph)element;
        bool hasRuns = false;
        foreach (OpenXmlElement runElement in paragraph.ChildElements)
        {
          if (runElement is DocumentFormat.OpenXml.Drawing.Run)
          {
            hasRuns = true;
            break;
          }
        }
        if (!hasRuns)
        {
          // A paragraph without runs gets the default title text so it still shows something.
          paragraph.AppendChild(CreateTitleRun());
        }
        paragraphs.Add(paragraph);

        curLine = XHD.KE(paragraph, curLine, textContainer.BindingElement,
          titleWidth, titleStyle, insets, Parent.Framework, null, true);

        textContainer.SE(curLine);
      }
      textContainer.UC();

      // calculate the offset of the text from the boundary starting from the left-most letter
      double startX = double.MaxValue;
      double width = 0;
      foreach (KRC textLine in textContainer.QE)
      {
        XHD headerLine = textLine as XHD;
        if (headerLine != null)
        {
          foreach (DWC run in headerLine.Inlines)
          {
            hasText = true;
            width = Math.Max(run.PC.F + run.PC.H, width);
            startX = Math.Min(run.PC.F, startX);
          }
        }
      }

      {
        if (hasText)
        {
          // The title box never grows past the available width or height, only shrinks to fit the
          // text.
          titleWidth = Math.Min(titleWidth, Math.Max(0, width - startX));
          titleHeight = Math.Min(textContainer.BoundingBox.I, titleHeight);

          double x = area.F + (area.H - titleWidth) / 2;
          double y = area.G + EG;

          OTD manYTD = ApplyManualLayout(x, y, titleWidth, titleHeight);

          if (manYTD != null)
          {
            x = manYTD.F;
            y = manYTD.G;
            titleWidth = manYTD.H;
            titleHeight = manYTD.I;
          }

          // The width gets 1% extra, which keeps the measured text from being wrapped again when
          // it is drawn.
          YE(x, y, titleWidth * 1.01, titleHeight);
        }
      }
    }

    private void ReadChartText(DocumentFormat.OpenXml.Drawing.Charts.ChartText chartText)
    {
      if (chartText == null)
        return;
      ReadTextBody(chartText.RichText);
    }

    /// <summary>
    /// Generates a DOM representation of the title including tags, position and format
    /// </summary>
    private void DrawBoundary()
    {
      // The stored bounding box holds the text only; the drawn frame adds the insets around it.
      OTD box = new OTD(WE.BoundingBox.F - insets.Inset.Left,
        WE.BoundingBox.G - insets.Inset.Top,
        WE.BoundingBox.H + insets.Inset.Left + insets.Inset.Right,
        WE.BoundingBox.I + insets.Inset.Top + insets.Inset.Bottom);

      RAD titleArea = RAD.GE(WE.BindingElement.SP, null, box, null);
      WE.SE(titleArea);

      if (titleAxis != null && titleAxis.IsVertical)
      {
        // Vertical axis titles are turned a quarter turn; the sign of the inset rotation picks the
        // direction.
        WE.RE(new ZJD(insets.RotationAngle > 0 ? 90 : -90));
      }

      if (FillStyle != null)
      {
        if (FillStyle.P)
          BF(titleArea);
        else
          titleArea.KD = FillStyle.M(Parent.Style, new System.Windows.Rect(box.F, box.G, box.H, box.I), 0);
      }

      if (LineStyle != null)
      {
        titleArea.GD = LineStyle.Width * TSC.LeftRightRatio;
        titleArea.HD = LineStyle.L(Parent.Style);
        titleArea.ID = LineStyle.T();
      }

    }

    /// <summary>
    /// Generates a single text run using text of the current axis/chart for the text of the run
    /// </summary>
    private DocumentFormat.OpenXml.Drawing.Run CreateTitleRun()
    {
      // Get title text
      string axisText = string.Empty;
      // A name is used only when the chart has exactly one entry in F; with two or more the text
      // is reset and the default wording is used.
      foreach (MLD axis in ownerChart.F)
      {
        // Values / Categories
        if (!string.IsNullOrEmpty(axisText))
        {
          axisText = string.Empty;
          break;
        }
        axisText = axis.Name;
      }

      if (string.IsNullOrEmpty(axisText))
      {
        // set default axis names
        axisText = titleAxis == null ? WLD.B(24277) : WLD.B(24256);
      }

      return new DocumentFormat.OpenXml.Drawing.Run() { Text = new DocumentFormat.OpenXml.Drawing.Text(axisText) };
    }

    /// <summary>
    /// Modifies the layout of the title box as it is defined in the manual layout DOM element
    /// </summary>
    private OTD ApplyManualLayout(double x, double y, double w, double h)
    {
      if (manualLayout == null)
        return null;

      if (manualLayout.Left != null)
      {
        // In factor mode the offset shifts the computed position by a fraction of the parent area;
        // in any other mode it is a fraction of the parent area measured from its origin.
        if (manualLayout.LeftMode != null && manualLayout.LeftMode.Val == LayoutModeValues.Factor)
          x = x + ownerChart.Parent.VE.H * manualLayout.Left.Val.Value;
        else
          x = ownerChart.Parent.VE.F + ownerChart.Parent.VE.H * manualLayout.Left.Val.Value;
      }
      if (manualLayout.Top != null)
      {
        if (manualLayout.TopMode != null && manualLayout.TopMode.Val == LayoutModeValues.Factor)
          y = y + ownerChart.Parent.VE.I * manualLayout.Top.Val.Value;
        else
          y = ownerChart.Parent.VE.G + ownerChart.Parent.VE.I * manualLayout.Top.Val.Value;
      }

      if (manualLayout.Width != null)
      {
        // Factor mode scales the computed size; otherwise the size is a fraction of the parent
        // area.
        if (manualLayout.WidthMode != null && manualLayout.WidthMode.Val == LayoutModeValues.Factor)
          w *= manualLayout.Width.Val.Value;
        else
          w = ownerChart.Parent.VE.H * manualLayout.Width.Val.Value;
      }
      if (manualLayout.Height != null)
      {
        if (manualLayout.HeightMode != null && manualLayout.HeightMode.Val == LayoutModeValues.Factor)
          h *= manualLayout.Height.Val.Value;
        else
          h = ownerChart.Parent.VE.I * manualLayout.Height.Val.Value;
      }

      // For rotated text the origin is moved by the opposite of the rotation shift, so the rotated
      // box lands where the layout asked.
      if (insets != null && insets.RotationAngle != 0)
      {
        BoundingBox org = new BoundingBox(x, y, w, h);

        new ZJD(insets.RotationAngle).R(org);
        x = x + x - org.X;
        y = y + y - org.Y;
      }

      return new OTD(x, y, w, h);
    }
  }
}
