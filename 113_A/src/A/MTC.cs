/*
 * Lays out and measures paragraphs with the WPF TextFormatter. F formats a paragraph line by line
 * within its bounding-box width and writes positions, sizes and metrics back onto its text runs
 * and inline objects. G fills in only the line heights and min/max widths that the caller
 * requested. H measures one unwrapped line of a single run or of plain text. F and G read text
 * through the shared DDD source, while H has its own PLD source and formatter. E must run before
 * any of these because it creates both formatters. Each loop resolves line spacing with a trial
 * line, then formats the real line and carries its TextLineBreak forward.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.TextFormatting;
using System.Xml;
using A;
using LineSpacingRuleValues = DocumentFormat.OpenXml.Wordprocessing.LineSpacingRuleValues;
using VerticalTextAlignmentValues = DocumentFormat.OpenXml.Wordprocessing.VerticalTextAlignmentValues;

namespace A
{
   /// <summary>
   /// Provides layout and measure methods for OpenXML format content.
   /// </summary>
   /// <remarks>
   /// <para>This class measures and formats supplied OpenXML format content according supplied parameters using the <see cref="TextFormatter"/> class.</para>
   /// </remarks>
   internal class MTC : IDisposable
   {
      /// <summary>
      /// Text source for F and G; its Formatter is pointed at the paragraph being laid out before
      /// any FormatLine call.
      /// </summary>
      private DDD source;

      /// <summary>
      /// Text source used only by H, which sets its TextBlock to the run being measured.
      /// </summary>
      private PLD measureSource;
      
      /// <summary>
      /// Formatter for F and G; stays null until E is called.
      /// </summary>
      private TextFormatter formatter;
      
      /// <summary>
      /// Formatter used only by H, so measuring a single run does not share a formatter with
      /// paragraph layout.
      /// </summary>
      private TextFormatter measureFormatter;

      ///<summary>
      ///Constructor
      ///</summary>
      public MTC(PowerPointCore document)
      {
         // Both sources wrap the same document; the formatters are not created here, so E must run
         // before F, G or H.
         this.source = new DDD(document);
         this.measureSource = new PLD(document);
      }

      ///<summary>
      ///Initialize
      ///</summary>
      public void E()
      {
         this.formatter = TextFormatter.Create();
         this.measureFormatter = TextFormatter.Create();
      }

      ///<summary>
      ///Dispose objects
      ///</summary>
      public void Dispose()
      {
         // E creates both formatters together, so checking one covers both; the fields are nulled
         // afterwards, so a second Dispose does nothing.
         if (formatter != null)
         {
            this.formatter.Dispose();
            this.measureFormatter.Dispose();
            this.formatter = null;
            this.measureFormatter = null;
         }
         
         System.GC.SuppressFinalize(this);
      }
      
      /// <summary>
      /// Formats the lines of a paragraph and positions its text runs and inline objects.
      /// </summary>
      /// <param name="paragraph">Paragraph to format</param>
      /// <param name="document">Document defaults and settings</param>
      /// <remarks>
      /// <para>This method processes input content according to supplied parameters
      /// using the <see cref="TextFormatter"/> object.</para>
      /// </remarks>
      public void F(XHD paragraph, PowerPointCore document)
      {
         // Style may be null; every style lookup below is guarded, and the document defaults are
         // used when it is missing.
         YXC style = paragraph.Style;
         // F takes flow direction from document.GetEffectiveFlowDirection, while G and H read it
         // from the style key XHD.YB.
         FlowDirection flowDirection = document.GetEffectiveFlowDirection(style);
         // Starts as the full box width and is narrowed by the indents; each narrowed value is
         // also written back into BoundingBox.H.
         double width = paragraph.BoundingBox.H;
         bool isLeftToRight = flowDirection == FlowDirection.LeftToRight;

         // ZF is the paragraph's text length; zero takes the empty-paragraph path, which measures
         // one placeholder line instead of formatting content.
         int textLength = paragraph.ZF;

         JUC indentation = null;

         if (textLength == 0)
         {
            if (style != null)
            {
               // In the empty case, indentation is the only paragraph property read from the
               // style.
               style.Z<JUC>(XHD.BC, ref indentation);

               FormattingSetter inheritedProperty = style.Y(BWC.M);

               if (inheritedProperty != null)
               {
                  FormattingSetter paragraphProperty = style.Y(XHD.IC);

                  if (paragraphProperty != null)
                  {
                     // When the XHD.IC setter is direct formatting but the BWC.M setter is not,
                     // the BWC.M setter is passed to style.W with false before the line is
                     // measured.
                     if (paragraphProperty.IsDirectFormatting && (!inheritedProperty.IsDirectFormatting))
                     {
                        style.W(inheritedProperty, false);
                     }
                  }
               }
            }

            // Calculate single line metrics
            paragraph.FirstLineMetrics = H(null, WLD.B(8257), style, document);

            if (indentation != null)
            {
               // Example: box F=100 and H=400, with left indent 20 and right indent 10, gives
               // width 370; in left-to-right flow F becomes 120, while in right-to-left flow F
               // stays at 100.
               if (indentation.Left != null)
               {
                  width -= indentation.Left.Value;
                  
                  paragraph.BoundingBox.H = width;
                  
                  if (isLeftToRight)
                  {
                     paragraph.BoundingBox.F += indentation.Left.Value;
                  }
               }

               if (indentation.Right != null)
               {
                  width -= indentation.Right.Value;
                  
                  paragraph.BoundingBox.H = width;
                  
                  // In right-to-left flow the right indent is the start side; the narrowed width
                  // already moves the start edge, so the box's left edge stays.
               }
            }

            // The start of the line is the box's left edge in left-to-right flow and its right
            // edge (F plus width) in right-to-left flow.
            paragraph.FirstLineMetrics.Start = isLeftToRight ? paragraph.BoundingBox.F : paragraph.BoundingBox.F + width;

            // An empty paragraph is exactly one line high, so its box height and last-line height
            // both take the measured height.
            paragraph.LastLineHeight = paragraph.BoundingBox.I = paragraph.FirstLineMetrics.Height;
         }
         else
         {
            // Aggregate property values according to OpenXML model
            TextAlignment alignment = document.Defaults.Justification;
            // Defaults come from the document and are overridden below only by values that the
            // style holds.
            LineSpacingRuleValues lineSpacingRule = document.Defaults.LineSpacingRule;
            // Baseline is the default, so the vertical offset falls to line.Baseline unless the
            // style chooses Top, Center or Bottom.
            VerticalTextAlignmentValues verticalAlignment = VerticalTextAlignmentValues.Baseline;
            // Stays null without a style; it is handed to inline objects when they are drawn.
            List<FWC.EWC> tabs = null;
            // Zero means that no line-height adjustment is made in the loop.
            double lineSpacing = 0.0;
            // Start edge of every line: the left edge in left-to-right flow and the right edge in
            // right-to-left flow, where distances are subtracted from it.
            double lineStart = isLeftToRight ? paragraph.BoundingBox.F : (paragraph.BoundingBox.F + width);
            // Moves down by each committed line's height.
            double lineTop = paragraph.BoundingBox.G;

            if (style != null)
            {
               style.Z<TextAlignment>(XHD.AC, ref alignment);
               style.Z<LineSpacingRuleValues>(XHD.GC, ref lineSpacingRule);
               style.Z<VerticalTextAlignmentValues>(XHD.ZB, ref verticalAlignment);
               style.Z<JUC>(XHD.BC, ref indentation);
               style.Z<double>(XHD.FC, ref lineSpacing);
            
               tabs = style.ParagraphTabs;

               // FWC.ME receives the tabs with the line start as it was before the indents below
               // shift it.
               FWC.ME(tabs, lineStart, isLeftToRight);
            }

            #region Indents
            
            // Handed to UJD; a negative value is a hanging indent.
            double firstLineIndent = 0.0;

            if (indentation != null)
            {
               if (indentation.Left != null)
               {
                  width -= indentation.Left.Value;
                  
                  paragraph.BoundingBox.H = width;
                  
                  if (isLeftToRight)
                  {
                     // In left-to-right flow the start edge and the box's left edge both move
                     // right by the left indent.
                     lineStart += indentation.Left.Value;
                  
                     paragraph.BoundingBox.F = lineStart;
                  }
               }

               if (indentation.Right != null)
               {
                  width -= indentation.Right.Value;
                  
                  paragraph.BoundingBox.H = width;
                  
                  // In right-to-left flow the start edge is the right edge, so the right indent
                  // pulls it left.
                  if (!isLeftToRight)
                  {
                     lineStart -= indentation.Right.Value;
                  }
               }

               if (indentation.FirstLine != null)
               {
                  firstLineIndent = indentation.FirstLine.Value;
                  
                  // Hanging firstline indentation in relation to left indentation
                  if (firstLineIndent < 0.0)
                  {
                     // A negative first-line indent widens the box by its size and, in
                     // left-to-right flow, moves the box's left edge back. Example: F=100, H=400,
                     // left 36, first line -18 gives width 382 and F=118, while lineStart stays at
                     // 136.
                     width -= firstLineIndent;

                     paragraph.BoundingBox.H = width;

                     if (isLeftToRight)
                     {
                        paragraph.BoundingBox.F += firstLineIndent;
                     }
                  }
               }
            }
            #endregion // Indents

            // Cleared after the first line is committed; a re-formatted first line still counts as
            // first.
            bool isFirstLine = true;
            // Set when an inline object is positioned during a pass, so the same line is formatted
            // again instead of being committed.
            bool reformatLine = false;
            bool hasFixedPosition = false;

            int position = 0;
            TextLineBreak lineBreak = null;
            TextRunBounds baselineBounds = null;

            // The source must point at this paragraph before FormatLine reads runs from it.
            this.source.Formatter = paragraph;

            // Built once and then changed per line through J, K and L instead of being rebuilt.
            UJD paragraphProperties = new UJD(flowDirection, alignment, isFirstLine, false, new DCD(null, document), TextWrapping.Wrap, lineSpacing, firstLineIndent, 0.0);

            // Each pass formats the line at position; position moves only when no inline object
            // was placed in that pass.
            while (position < textLength)
            {
               #region Test & modify line height
               
               // AtLeast formats a trial line with J(0) to get its natural height and raises the
               // value only if that height is smaller. Example: natural 14 with minimum 18 gives
               // J(18), while natural 20 stays at J(0).
               if (lineSpacing != 0)
               {
                  switch (lineSpacingRule)
                  {
                     case LineSpacingRuleValues.AtLeast:
                     {
                        paragraphProperties.J(0.0);

                        using (TextLine line = formatter.FormatLine(source, position, width, paragraphProperties, lineBreak))
                        {
                           if (line.Height < lineSpacing)
                           {
                              paragraphProperties.J(lineSpacing);
                           }
                        }
                        
                        break;
                     }
                     // Auto treats lineSpacing as a multiplier of the natural height. 1.0 needs no
                     // trial line, and 1.5 with a natural height of 16 gives J(24).
                     case LineSpacingRuleValues.Auto:
                     {
                        paragraphProperties.J(0.0);
                        
                        if (lineSpacing != 1.0)
                        {
                           using (TextLine line = formatter.FormatLine(source, position, width, paragraphProperties, lineBreak))
                           {
                              paragraphProperties.J(line.Height * lineSpacing);
                           }
                        }
                        
                        break;
                     }
                  }
               }
               #endregion // Test & modify line height

               if (!isFirstLine)
               {
                  // Runs once, on the first line after the first: the first-line flag is cleared
                  // and K is set to 0, so later lines do not get the first-line indent.
                  if (paragraphProperties.FirstLineInParagraph)
                  {
                     paragraphProperties.L(false);

                     paragraphProperties.K(0);
                  }
               }

               // Text line formatting main method call
               using (TextLine line = this.formatter.FormatLine(
                  this.source, position, Math.Max(0.0, width), paragraphProperties, lineBreak))
               {
                  double verticalOffset;

                  // verticalOffset is the distance from the line top to the point that runs are
                  // placed at: TextHeight for Top, half the height for Center, full height for
                  // Bottom, and the baseline otherwise.
                  switch (verticalAlignment)
                  {
                     case VerticalTextAlignmentValues.Top:
                     {
                        verticalOffset = line.TextHeight;
                        break;
                     }
                     case VerticalTextAlignmentValues.Center:
                     {
                        verticalOffset = (line.Height / 2.0);
                        break;
                     }
                     case VerticalTextAlignmentValues.Bottom:
                     {
                        verticalOffset = line.Height;
                        break;
                     }
                     default:
                     {
                        verticalOffset = line.Baseline;
                        break;
                     }
                  }

                  // Reset on every pass so that a re-formatted line is committed unless another
                  // inline object is placed.
                  reformatLine = false;
                  
                  // Line advance; it can drop below line.Height when a fixed-size inline object
                  // sits on the line.
                  double lineHeight = line.Height;
                  double underlineOffset;
                  double underlineThickness;
                  double distance;
                  double inlineStart;
                  
                  IList<TextSpan<TextRun>> spans = line.GetTextRunSpans();

                  // One underline offset and thickness is shared by every run on the line;
                  // baselineBounds is later used for superscript and subscript runs.
                  MTC.GetUnderlineMetrics(spans, line, out underlineOffset, out underlineThickness, out baselineBounds);

                  foreach (var span in spans)
                  {
                     #region Inline text
                     VFD textRun = span.Value as VFD;
                  
                     if (textRun != null)
                     {
                        // Formatting has already been done for this run
                        if (textRun.Run.IsFormatted)
                           continue;
                     
                        // Distance from the start edge to the run's first character.
                        distance = line.GetDistanceFromCharacterHit(new CharacterHit(textRun.Run.Position, 0));
                     
                        IList<TextBounds> bounds = line.GetTextBounds(textRun.Run.Position, span.Length);

                        // Only the first bounds entry and its first run bounds are used.
                        Rect runRect = bounds[0].Rectangle;
                        Rect textRect = bounds[0].TextRunBounds[0].Rectangle;

                        // Justified runs for which NF() is true get a position for each character,
                        // because justification spreads the gaps between characters.
                        if (alignment == TextAlignment.Justify && textRun.Run.NF())
                        {
                           // Linebreak in middle of run
                           if (textRun.Run.Content.Count > span.Length)
                           {
                              // Content past span.Length belongs to a later line; OF receives the
                              // count on this line and the count left over.
                              textRun.Run.OF(span.Length, textRun.Run.Content.Count - span.Length);
                           }

                           // In right-to-left flow the left edge is start minus distance minus run
                           // width.
                           textRun.Run.BoundingBox.F = (isLeftToRight ? lineStart + distance : lineStart - distance - runRect.Width);

                           for (int index = 0; index < textRun.Run.Content.Count; index++)
                           {
                              if (isLeftToRight)
                              {
                                 textRun.Run.Content[index].QC = lineStart + line.GetDistanceFromCharacterHit(new CharacterHit(textRun.Run.Position + index, 0));
                              }
                              else
                              {
                                 var charBounds = line.GetTextBounds(textRun.Run.Position + index, 1);

                                 // Example: lineStart 500, a character distance of 30 and a
                                 // character width of 8 give a left edge of 462.
                                 textRun.Run.Content[index].QC = lineStart - line.GetDistanceFromCharacterHit(new CharacterHit(textRun.Run.Position + index, 0)) - charBounds[0].Rectangle.Width;
                              }

                              // Every character shares the run's vertical reference point.
                              textRun.Run.Content[index].RC = lineTop + verticalOffset;
                           }
                        }
                        else // Row doesn't include justified text
                        {
                           // Without justification, the run's QC and its box's left edge take the
                           // same value.
                           textRun.Run.QC = textRun.Run.BoundingBox.F = isLeftToRight ? lineStart + distance : lineStart - distance - runRect.Width;
                        }

                        // The top is set to the vertical-alignment reference point, not to the
                        // line top.
                        textRun.Run.RC = textRun.Run.BoundingBox.G = lineTop + verticalOffset;
                        textRun.Run.BoundingBox.H = runRect.Width;
                        
                        // A superscript or subscript run takes its Y and height from the first
                        // baseline-aligned run on the line; without one, a superscript's Y is made
                        // non-negative.
                        if (textRun.Properties.BaselineAlignment != BaselineAlignment.Baseline)
                        {
                           if (baselineBounds == null)
                           {
                              if (textRun.Properties.BaselineAlignment == BaselineAlignment.Superscript)
                              {
                                 textRect.Y = Math.Abs(textRect.Y);
                              }
                           }
                           else
                           {
                              textRect.Y = baselineBounds.Rectangle.Y;
                              textRect.Height = baselineBounds.Rectangle.Height;
                           }
                        }
                        
                        if (isFirstLine)
                        {
                           // First-line metrics are recorded from the first run or object placed
                           // on the first line, and only while they are still null.
                           if (paragraph.FirstLineMetrics == null)
                           {
                              paragraph.FirstLineMetrics = new EDD(line, lineHeight, (isLeftToRight ? (lineStart + distance) : (lineStart - distance)));
                           }
                        }
                        
                        // Height comes from the glyph rectangle, while the width above comes from
                        // the whole run rectangle.
                        textRun.Run.BoundingBox.I = textRect.Height;
                        textRun.Run.Metrics = new LTC(verticalOffset, textRect.Top, underlineOffset, underlineThickness, line, textRun.Properties);
                        
                        // TC runs after Metrics is set; the run is then marked so that later
                        // passes skip it.
                        textRun.Run.TC();
                        textRun.Run.IsFormatted = true;
                     }
                     #endregion // Inline text
                     else
                     {
                        #region Inline object
                        KTC inlineRun = span.Value as KTC;
                     
                        if (inlineRun != null && !inlineRun.Inline.IsFormatted)
                        {
                           // On first sight the object is drawn and the span loop stops; the line
                           // is formatted again with the object in place, and on that pass its
                           // metrics are recorded.
                           if (!inlineRun.IsPositioned)
                           {
                              // A fixed-position object has zero distance, is drawn at the
                              // paragraph top instead of the line top, and is marked hidden.
                              hasFixedPosition = inlineRun.Inline.HasFixedPosition;

                              distance = (hasFixedPosition ? 0.0 : line.GetDistanceFromCharacterHit(new CharacterHit(inlineRun.Inline.Position, 0)));
                              
                              inlineStart = (isLeftToRight ? lineStart + distance : lineStart - distance);
                              
                              double lineOrigin = lineStart;

                              // Width left on the line from the object to the end edge. Example:
                              // lineStart 100, width 400 and inlineStart 160 give 340 in
                              // left-to-right flow.
                              inlineRun.Draw(inlineStart, (hasFixedPosition ? paragraph.BoundingBox.G : lineTop), verticalOffset, lineOrigin,
                                 (isLeftToRight ? (lineStart + width - inlineStart) : (width - (lineStart - inlineStart))), flowDirection, tabs, document);

                              inlineRun.IsPositioned = true;
                              inlineRun.IsHidden = hasFixedPosition; 

                              reformatLine = true;
                              // Spans after the object are handled on the re-formatted pass.
                              break;
                           }

                           // A fixed-size object cannot make the line advance taller than its text
                           // height.
                           if (inlineRun.Inline.HasFixedSize)
                           {
                              if (lineHeight > line.TextHeight)
                                 lineHeight = line.TextHeight;
                           }
                           
                           if (isFirstLine)
                           {
                              if (paragraph.FirstLineMetrics == null)
                              {
                                 paragraph.FirstLineMetrics = new EDD(line, lineHeight, (isLeftToRight ? (inlineRun.Inline.BoundingBox.F) : (inlineRun.Inline.BoundingBox.F + inlineRun.Inline.BoundingBox.H)));
                              }
                           }
                           
                           // Inline objects get an offset of 0 and the line top, whereas text runs
                           // get the alignment offset and the glyph top.
                           inlineRun.Inline.Metrics = new LTC(0, lineTop, underlineOffset, underlineThickness, line, inlineRun.Properties);
                           
                           inlineRun.Inline.TC();
                           inlineRun.Inline.IsFormatted = true;
                        }
                        #endregion // Inline object
                     }
                  }
                  
                  // The line is formatted again at the same position and with the same break
                  // state.
                  if (reformatLine)
                  {
                     continue;
                  }

                  // Committing the line moves the next line down and adds its height to the
                  // paragraph box.
                  lineTop += lineHeight;
                  paragraph.BoundingBox.I += lineHeight;
                  paragraph.LastLineHeight = lineHeight;

                  position += line.Length;

                  // The break state is passed into the next FormatLine so that the following line
                  // continues where this one ended.
                  lineBreak = line.GetTextLineBreak();
                  isFirstLine = false;
               }
            }
         }
      }

      /// <summary>
      ///    Measures the lines of a paragraph.
      /// </summary>
      /// <param name="paragraph">Paragraph to measure.</param>
      /// <param name="measures">Requested measures, filled in by this method</param>
      /// <param name="document">Document defaults and settings</param>
      public void G(XHD paragraph, VJD measures, PowerPointCore document)
      {
         // Also receives the style value XHD.FC when the paragraph has text.
         double lineSpacing = 0;
         int textLength = paragraph.ZF;

         // An empty paragraph reports zero widths, and every requested height is one placeholder
         // line's height from H.
         if (textLength == 0)
         {
            lineSpacing = H(null, WLD.B(8257), paragraph.Style, document).Height;

            // A VJD field that is null was not requested and is left untouched, here and in the
            // loop below.
            if (measures.MinWidth != null)
            {
               measures.MinWidth = 0.0;
            }

            if (measures.MaxWidth != null)
            {
               measures.MaxWidth = 0.0;
            }

            if (measures.MaxLineHeight != null)
            {
               measures.MaxLineHeight = lineSpacing;
            }

            if (measures.FirstLineHeight != null)
            {
               measures.FirstLineHeight = lineSpacing;
            }

            if (measures.LastLineHeight != null)
            {
               measures.LastLineHeight = lineSpacing;
            }

            return;
         }

         FlowDirection flowDirection = document.Defaults.FlowDirection;
         TextAlignment alignment = document.Defaults.Justification;
         LineSpacingRuleValues lineSpacingRule = document.Defaults.LineSpacingRule;
         YXC style = paragraph.Style;

         if (style != null)
         {
            style.Z<FlowDirection>(XHD.YB, ref flowDirection);
            style.Z<TextAlignment>(XHD.AC, ref alignment);
            style.Z<LineSpacingRuleValues>(XHD.GC, ref lineSpacingRule);
            style.Z<double>(XHD.FC, ref lineSpacing);
         }

         bool isFirstLine = true;
         bool minMaxMeasured = false;
         // G does not apply indents, so lines are measured against the full box width.
         double width = paragraph.BoundingBox.H;
         int position = 0;
         TextLineBreak lineBreak = null;

         this.source.Formatter = paragraph;

         // The first-line indent is passed as 0 here, unlike in F.
         UJD paragraphProperties = new UJD(flowDirection, alignment, isFirstLine, false, new DCD(null, document), TextWrapping.Wrap, lineSpacing, 0.0, 0.0);

         while (position < textLength)
         {
            if (lineSpacing != 0)
            {
               switch (lineSpacingRule)
               {
                  case LineSpacingRuleValues.AtLeast:
                  {
                     paragraphProperties.J(0.0);

                     using (TextLine line = this.formatter.FormatLine(this.source, position, width, paragraphProperties, lineBreak))
                     {
                        if (line.Height < lineSpacing)
                        {
                           paragraphProperties.J(lineSpacing);
                        }
                     }

                     break;
                  }
                  // Unlike F and H, this path makes a trial line even for 1.0, which sets J to the
                  // natural height.
                  case LineSpacingRuleValues.Auto:
                  {
                     paragraphProperties.J(0.0);

                     using (TextLine line = this.formatter.FormatLine(this.source, position, width, paragraphProperties, lineBreak))
                     {
                        paragraphProperties.J(line.Height * lineSpacing);
                     }

                     break;
                  }
               }
            }
            #region Test for min and max width

            // Min and max widths are computed once, from position 0, over the whole paragraph.
            if (!minMaxMeasured)
            {
               if (measures.MinWidth != null || measures.MaxWidth != null)
               {
                  minMaxMeasured = true;

                  MinMaxParagraphWidth minMax = this.formatter.FormatMinMaxParagraphWidth(this.source, 0, paragraphProperties);

                  if (measures.MinWidth != null)
                  {
                     measures.MinWidth = minMax.MinWidth;
                  }

                  if (measures.MaxWidth != null)
                  {
                     measures.MaxWidth = minMax.MaxWidth;
                  }
               }
            }
            #endregion

            using (TextLine line = this.formatter.FormatLine(this.source, position, width, paragraphProperties, lineBreak))
            {
               #region Test min and max line heights

               if (measures.MaxLineHeight != null)
               {
                  // Only grows, so the result is the larger of the caller's starting value and the
                  // tallest line.
                  if (line.Height > (double)measures.MaxLineHeight)
                  {
                     measures.MaxLineHeight = line.Height;
                  }
               }

               if (measures.LastLineHeight != null)
               {
                  // Overwritten on every line, so the last line's height remains.
                  measures.LastLineHeight = line.Height;
               }
               #endregion

               position += line.Length;

               lineBreak = line.GetTextLineBreak();

               if (isFirstLine)
               {
                  if (measures.FirstLineHeight != null)
                  {
                     measures.FirstLineHeight = line.Height;

                     // When only the first-line height (and perhaps the widths, already computed
                     // on this pass) is requested, measuring stops after one line.
                     if (measures.LastLineHeight == null && measures.MaxLineHeight == null)
                     {
                        break;
                     }
                  }

                  isFirstLine = false;
               }
            }
         }
      }
      
      /// <summary>
      /// Measures a single line of text and returns its metrics.
      /// </summary>
      /// <param name="run">Run to measure, or null to measure the given text</param>
      /// <param name="text">Text used when no run is given</param>
      /// <param name="style">Style used when no run is given</param>
      /// <param name="document">Document defaults and settings</param>
      public EDD H(VHD run, string text, YXC style, PowerPointCore document)
      {
         // True when the caller passed a run; its box and metrics are then updated from the
         // measured line.
         bool updateRun = true;
         
         if (run == null)
         {
            // Empty model
            run = VHD.GE((OIE)null, text, style);
            // The temporary run is built from the text and style with a null OIE; only the metrics
            // are returned.
            updateRun = false;
         }

         // Default formatting
         FlowDirection flowDirection = document.Defaults.FlowDirection;
         TextAlignment alignment = document.Defaults.Justification;
         LineSpacingRuleValues lineSpacingRule = document.Defaults.LineSpacingRule;
         double lineSpacing = 0.0;
         
         // Measuring uses the width of document.EffectivePageSize with NoWrap, so the text lays out as a single
         // line whenever it fits.
         double width = document.EffectivePageSize.Width;

         // Aggregate properties input
         if (run.Style != null)
         {
            // Same style keys as G; indents and vertical alignment are not read here.
            run.Style.Z<FlowDirection>(XHD.YB, ref flowDirection);
            run.Style.Z<TextAlignment>(XHD.AC, ref alignment);
            run.Style.Z<LineSpacingRuleValues>(XHD.GC, ref lineSpacingRule);
            run.Style.Z<double>(XHD.FC, ref lineSpacing);
         }

         // Replaced on each line, so the last line's metrics are returned; stays null when the
         // run's text is empty.
         EDD metrics = null;
         int position = 0;
         TextLineBreak lineBreak = null;

         this.measureSource.TextBlock = run;
         
         // NoWrap makes the text lay out as one line unless it has explicit breaks.
         UJD paragraphProperties = new UJD(flowDirection, alignment, false, false, new DCD(null, document), TextWrapping.NoWrap, lineSpacing, 0.0, 0.0);

         while (position < run.Text.Length)
         {
            // Modify line height
            if (lineSpacing != 0)
            {
               switch (lineSpacingRule)
               {
                  case LineSpacingRuleValues.AtLeast:
                  {
                     paragraphProperties.J(0.0);

                     using (TextLine line = this.measureFormatter.FormatLine(this.measureSource, position, width, paragraphProperties, lineBreak))
                     {
                        if (line.Height < lineSpacing)
                        {
                           paragraphProperties.J(lineSpacing);
                        }
                     }

                     break;
                  }
                  case LineSpacingRuleValues.Auto:
                  {
                     paragraphProperties.J(0);

                     if (lineSpacing != 1.0)
                     {
                        using (TextLine line = this.measureFormatter.FormatLine(this.measureSource, position, width, paragraphProperties, lineBreak))
                        {
                           paragraphProperties.J(line.Height * lineSpacing);
                        }
                     }

                     break;
                  }
               }
            }

            using (TextLine line = this.measureFormatter.FormatLine(
               this.measureSource, position, width, paragraphProperties, lineBreak))
            {
               // Start is 0 because a measured run has no position on a page.
               metrics = new EDD(line, line.Height, 0);

               position += line.Length;
               lineBreak = line.GetTextLineBreak();
               
               if (updateRun)
               {
                  // Aggregate up state of newly created Run model metrics
                  run.Position = 0;

                  TextRunBounds baselineBounds = null;
                  
                  double underlineOffset;
                  double underlineThickness;

                  IList<TextSpan<TextRun>> spans = line.GetTextRunSpans();

                  MTC.GetUnderlineMetrics(spans, line, out underlineOffset, out underlineThickness, out baselineBounds);

                  foreach (TextSpan<TextRun> span in spans)
                  {
                     VFD textRun = span.Value as VFD;

                     if (textRun != null)
                     {
                        // Only the span belonging to the measured run is updated, and the search
                        // stops at the first match.
                        if (textRun.Run == run)
                        {
                           IList<TextBounds> bounds = line.GetTextBounds(textRun.Run.Position, span.Length);

                           Rect textRect = bounds[0].TextRunBounds[0].Rectangle;

                           textRun.Run.BoundingBox.H = bounds[0].Rectangle.Width;
                           textRun.Run.BoundingBox.I = textRect.Height;
                           // A vertical offset of 0 is used, because measuring places the run on
                           // no line.
                           textRun.Run.Metrics = new LTC(0, textRect.Top, underlineOffset, underlineThickness, line, textRun.Properties);
                           textRun.Run.TC();

                           break; 
                        }
                     }
                  }
               }
            }
         }

         return metrics;
      }
      
      /// <summary>
      /// Gets max underline offset and its related metadata
      /// </summary>
      /// <param name="spans">Text run spans of the line</param>
      /// <param name="line">TextLine.</param>
      /// <param name="underlineOffset">Maximum underline offset</param>
      /// <param name="underlineThickness">Underline thickness</param>
      /// <param name="baselineBounds">Bounds of the first baseline aligned text run</param>
      private static void GetUnderlineMetrics(IList<TextSpan<TextRun>> spans, TextLine line, out double underlineOffset, out double underlineThickness, out TextRunBounds baselineBounds)
      {
         // These defaults stand when no span has properties or a non-zero underline offset.
         underlineThickness = 1.0;
         baselineBounds = null;

         // NegativeInfinity marks that no offset has been found yet.
         double maxOffset = double.NegativeInfinity;

         foreach (TextSpan<TextRun> span in spans)
         {
            if (span.Value.Properties != null)
            {
               // Offset is the em size times the absolute underline position, so 20 × 0.1 gives 2;
               // the thickness is taken from the span with the largest offset.
               double offset = span.Value.Properties.FontRenderingEmSize * Math.Abs(span.Value.Properties.Typeface.UnderlinePosition);

               if (offset != 0)
               {
                  if (offset > maxOffset)
                  {
                     maxOffset = offset;
                     underlineThickness = span.Value.Properties.FontRenderingEmSize * span.Value.Properties.Typeface.UnderlineThickness;
                  }
               }

               // Records the bounds of the first baseline-aligned text run, using the first bounds
               // entry only.
               if (baselineBounds == null)
               {
                  VFD textRun = span.Value as VFD;

                  if (textRun != null)
                  {
                     if (textRun.Properties.BaselineAlignment == BaselineAlignment.Baseline)
                     {
                        IList<TextBounds> bounds = line.GetTextBounds(textRun.Run.Position, span.Length);

                        baselineBounds = bounds[0].TextRunBounds[0];
                     }
                  }
               }
            }
         }

         // Lines whose spans all have zero offsets, or no properties, report 0.
         underlineOffset = maxOffset != double.NegativeInfinity ? maxOffset : 0.0;
      }
   }
}
