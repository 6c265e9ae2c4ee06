namespace A
{
    using System;

    /// <summary>
    /// The spacing before (Top) and after (Bottom) a PowerPoint paragraph, the style value of XHD.DC
    /// (the twin of ZFD, which serves the spreadsheet paragraphs).
    /// </summary>
    internal class JZC
    {
        public JZC()
        {
            this.Top = new AHD();
            this.Bottom = new AHD();
        }

        public AHD Top { get; private set; }

        public AHD Bottom { get; private set; }

        /// <summary>
        /// Works out the vertical gap between two paragraphs. currentParagraph may be null, but
        /// nextParagraph is always dereferenced.
        /// </summary>
        public static double E(XHD currentParagraph, XHD nextParagraph, PowerPointCore measurer)
        {
            JZC currentSpacing = null;
            JZC nextSpacing = null;
            WHD currentBorders = null;
            WHD nextBorders = null;
            YXC currentStyle = null;
            YXC nextStyle = null;
            if (currentParagraph != null)
            {
                if (currentParagraph.Style != null)
                {
                    currentStyle = currentParagraph.Style;
                    currentStyle.Z<JZC>(XHD.DC, ref currentSpacing);
                    currentStyle.Z<WHD>(XHD.EC, ref currentBorders);
                }
            }
            if (nextParagraph.Style != null)
            {
                nextStyle = nextParagraph.Style;
                nextStyle.Z<JZC>(XHD.DC, ref nextSpacing);
                nextStyle.Z<WHD>(XHD.EC, ref nextBorders);
            }
            double spacing = 0.0;
            // Borders of the current paragraph count only when it has inlines.
            if (currentBorders != null && currentParagraph.Inlines.Count > 0)
            {
                // When both paragraphs share a style and their borders match, the line between
                // them is drawn once. The next paragraph's top and the current paragraph's bottom
                // are dropped.
                if (currentStyle != null && nextStyle != null && currentStyle.Id == nextStyle.Id && WHD.M(currentBorders, nextBorders))
                {
                    if (currentBorders.Top != null && nextBorders.Top != null)
                    {
                        nextBorders.Top = null;
                    }

                    if (currentBorders.Bottom != null && nextBorders.Bottom != null)
                    {
                        currentBorders.Bottom = null;
                    }
                }

                if (currentBorders.Bottom != null)
                {
                    // A border adds its M and N together. For example, M = 1 and N = 2 adds 3.
                    spacing += currentBorders.Bottom.M + currentBorders.Bottom.N;
                }
            }

            if (nextBorders != null && nextBorders.Top != null)
            {
                spacing += nextBorders.Top.M + nextBorders.Top.N;
            }
            // With no bottom spacing or type A, the gap is taken from the next paragraph's top
            // spacing alone.
            if (currentSpacing == null || (currentSpacing.Bottom.SpacingType) == ZGD.A)
            {
                if (nextSpacing == null || (nextSpacing.Top.SpacingType) == ZGD.A || (nextSpacing.Top.SpacingType) == ZGD.D)
                {
                    return spacing;
                }
                if (nextSpacing.Top.SpacingType == ZGD.B)
                {
                    return spacing + nextSpacing.Top.Value;
                }
                // Here the first line of the next paragraph is measured and its height is used as
                // the gap.
                VJD metrics = new VJD();
                metrics.FirstLineHeight = 0.0;
                measurer.Formatter.G(nextParagraph, metrics, measurer);
                return spacing + metrics.FirstLineHeight.Value;
            }
            else if ((currentSpacing.Bottom.SpacingType) == ZGD.D)
            {
                if (nextSpacing == null || (nextSpacing.Top.SpacingType) == ZGD.A || (nextSpacing.Top.SpacingType) == ZGD.D)
                {
                    return spacing + currentParagraph.LastLineHeight;
                }
                if ((nextSpacing.Top.SpacingType) == ZGD.B && nextSpacing.Top.Value != 0.0)
                {
                    return spacing + nextSpacing.Top.Value;
                }
                VJD metrics2 = new VJD();
                metrics2.FirstLineHeight = 0.0;
                measurer.Formatter.G(nextParagraph, metrics2, measurer);
                return spacing + metrics2.FirstLineHeight.Value;
            }
            else
            {
                // Contextual spacing applies only between paragraphs of the same style.
                bool isContextualSpacing;
                if (currentStyle != null && nextStyle != null && currentStyle.Id == nextStyle.Id)
                {
                    isContextualSpacing = currentStyle.IsContextualSpacing;
                }
                else
                {
                    isContextualSpacing = false;
                }
                if ((currentSpacing.Bottom.SpacingType) == ZGD.B)
                {
                    double nextLineSpacing;
                    if (nextSpacing == null || (nextSpacing.Top.SpacingType) == ZGD.A)
                    {
                        if (isContextualSpacing)
                        {
                            return spacing;
                        }
                        return spacing + currentSpacing.Bottom.Value;
                    }
                    else if ((nextSpacing.Top.SpacingType) == ZGD.D)
                    {
                        if (currentSpacing.Bottom.Value != 0.0)
                        {
                            if (isContextualSpacing)
                            {
                                return spacing;
                            }
                            return spacing + currentSpacing.Bottom.Value;
                        }
                        else
                        {
                            VJD metrics3 = new VJD();
                            metrics3.FirstLineHeight = 0.0;
                            measurer.Formatter.G(nextParagraph, metrics3, measurer);
                            if (isContextualSpacing)
                            {
                                // Contextual spacing uses the difference instead of the larger
                                // value. For example, 12 and 10 give 2 instead of 12.
                                return spacing + Math.Abs(currentSpacing.Bottom.Value - metrics3.FirstLineHeight.Value);
                            }
                            return spacing + Math.Max(currentSpacing.Bottom.Value, metrics3.FirstLineHeight.Value);
                        }
                    }
                    else if ((nextSpacing.Top.SpacingType) == ZGD.B)
                    {
                        if (isContextualSpacing)
                        {
                            return spacing + Math.Abs(currentSpacing.Bottom.Value - nextSpacing.Top.Value);
                        }
                        return spacing + Math.Max(currentSpacing.Bottom.Value, nextSpacing.Top.Value);
                    }
                    else
                    {
                        VJD metrics4 = new VJD();
                        metrics4.FirstLineHeight = 0.0;
                        measurer.Formatter.G(nextParagraph, metrics4, measurer);
                        // The top value multiplies the first line height here. For example, 1.5 ×
                        // 12 = 18.
                        nextLineSpacing = nextSpacing.Top.Value * metrics4.FirstLineHeight.Value;
                        if (isContextualSpacing)
                        {
                            return spacing + Math.Abs(currentSpacing.Bottom.Value - nextLineSpacing);
                        }
                        return spacing + Math.Max(currentSpacing.Bottom.Value, nextLineSpacing);
                    }
                }
                else
                {
                    if (nextSpacing == null || (nextSpacing.Top.SpacingType) == ZGD.A || (nextSpacing.Top.SpacingType) == ZGD.D)
                    {
                        if (isContextualSpacing)
                        {
                            return spacing;
                        }
                        return spacing + currentParagraph.LastLineHeight;
                    }
                    else if ((nextSpacing.Top.SpacingType) == ZGD.B)
                    {
                        if (isContextualSpacing)
                        {
                            return spacing + Math.Abs(currentParagraph.LastLineHeight - nextSpacing.Top.Value);
                        }
                        return spacing + Math.Max(currentParagraph.LastLineHeight, nextSpacing.Top.Value);
                    }
                    else
                    {
                        VJD metrics5 = new VJD();
                        metrics5.FirstLineHeight = 0.0;
                        measurer.Formatter.G(nextParagraph, metrics5, measurer);
                        double nextLineSpacing2 = nextSpacing.Top.Value * metrics5.FirstLineHeight.Value;
                        if (isContextualSpacing)
                        {
                            return spacing + Math.Abs(currentParagraph.LastLineHeight - nextLineSpacing2);
                        }
                        return spacing + Math.Max(currentParagraph.LastLineHeight, nextLineSpacing2);
                    }
                }
            }
        }
    }
}
