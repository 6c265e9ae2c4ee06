/*
 * Builds and lays out a frame for one DrawingML paragraph and keeps its inline list in step with
 * the child nodes of its binding element. KE resolves the paragraph's level and style, turns each
 * child into an inline, and adds a placeholder run when there is no run, break or field. It then
 * formats the lines and advances a shared vertical cursor in the owning document by the top margin
 * and the paragraph height. Afterwards it drops the placeholder and empty runs, appends the frame,
 * and updates per-level bullet numbering. The static run style, run text and paragraph counter are
 * shared by every KE call until AE resets them.
 */
#pragma warning disable 1591, 1570
#region Using directives

using global::System;
using global::System.Collections.Generic;
using global::System.Diagnostics.CodeAnalysis;
using global::System.Globalization;
using global::System.Windows;
using global::System.Windows.Media;
using global::System.Windows.Media.TextFormatting;
using global::Drarivan.ImageGearOfficeSdk;

using Inlines = global::System.Collections.Generic.List<A.DWC>;
using OpenXml = global::DocumentFormat.OpenXml;
using Presentation = global::DocumentFormat.OpenXml.Presentation;
using W = global::DocumentFormat.OpenXml.Wordprocessing;
using Xml = global::System.Xml;
#endregion


namespace A
{
   /// <summary>
   /// Besides its ordered inlines, the frame keeps OwnContent: foreground frames, border pieces and
   /// bullets. These are shifted and repositioned together with the inlines.
   /// </summary>
   internal class XHD : BWC
   {
      /// <summary>
      /// Flow direction stored in a style. PC reads it to decide whether a bullet offset also moves
      /// the left edge.
      /// </summary>
      public static readonly DependencyProperty YB = DependencyProperty.Register(
            WLD.B(19425), typeof(FlowDirection), typeof(XHD), new PropertyMetadata(FlowDirection.LeftToRight));

      /// <summary>
      /// Vertical text alignment, defaulting to Baseline.
      /// </summary>
      public static readonly DependencyProperty ZB = DependencyProperty.Register(
            WLD.B(19452), typeof(OpenXml.Wordprocessing.VerticalTextAlignmentValues), typeof(XHD),
            new PropertyMetadata(W.VerticalTextAlignmentValues.Baseline));

      /// <summary>
      /// Text alignment, defaulting to Left.
      /// </summary>
      public static readonly DependencyProperty AC = DependencyProperty.Register(
            WLD.B(19487), typeof(TextAlignment), typeof(XHD), new PropertyMetadata(TextAlignment.Left));

      /// <summary>
      /// Holds a JUC block style. FG creates one and adds it to the style when none is set, then
      /// grows its FirstLine value.
      /// </summary>
      public static readonly DependencyProperty BC = DependencyProperty.Register(
            WLD.B(8492), typeof(JUC), typeof(XHD), new PropertyMetadata(null));

      /// <summary>
      /// Boolean property, default false.
      /// </summary>
      public static readonly DependencyProperty CC = DependencyProperty.Register(
            WLD.B(19514), typeof(bool), typeof(XHD), new PropertyMetadata(false));

      /// <summary>
      /// JZC-typed property, default null.
      /// </summary>
      public static readonly DependencyProperty DC = DependencyProperty.Register(
            WLD.B(19545), typeof(JZC), typeof(XHD), new PropertyMetadata(null));

      /// <summary>
      /// Border value. When a style sets it, PC widens the rectangle, TC draws the border through
      /// EG, and HasBackgroundOrBorder reports true.
      /// </summary>
      public static readonly DependencyProperty EC = DependencyProperty.Register(
            WLD.B(19560), typeof(WHD), typeof(XHD), new PropertyMetadata(null));

      /// <summary>
      /// Double property, default 0.0.
      /// </summary>
      public static readonly DependencyProperty FC = DependencyProperty.Register(
            WLD.B(19573), typeof(double), typeof(XHD), new PropertyMetadata(0.0));

      /// <summary>
      /// Line spacing rule, defaulting to Auto.
      /// </summary>
      public static readonly DependencyProperty GC = DependencyProperty.Register(
            WLD.B(19594), typeof(OpenXml.Wordprocessing.LineSpacingRuleValues), typeof(XHD),
            new PropertyMetadata(W.LineSpacingRuleValues.Auto));

      /// <summary>
      /// Font family, whose default is built from a looked-up family name.
      /// </summary>
      public static readonly DependencyProperty HC = DependencyProperty.Register(
            WLD.B(19625), typeof(FontFamily), typeof(XHD), new PropertyMetadata(new FontFamily(WLD.B(1498))));

      /// <summary>
      /// Double property with a default of 11.0 scaled by TSC.LeftRightRatio. KE checks whether a
      /// style sets it before merging in the shared run style.
      /// </summary>
      public static readonly DependencyProperty IC = DependencyProperty.Register(
            WLD.B(19672), typeof(double), typeof(XHD), new PropertyMetadata(11.0 * TSC.LeftRightRatio));

      private const string ParagraphElementName = "p";

      private const string ShadingElementName = "shd";

      /// <summary>
      /// Backing store for KF, shared by all instances and kept until AE clears it.
      /// </summary>
      private static YXC runStyle;

      /// <summary>
      /// Backing store for LF, shared by all instances and kept until AE clears it.
      /// </summary>
      private static string runText;

      [SuppressMessage("Microsoft.StyleCop.CSharp.NamingRules", "SA1306:FieldNamesMustBeginWithLowerCaseLetter", Justification = "Shut up.")]
      private static int paragraphCount;

      /// <summary>
      /// AG, BG, CG and DG change this list together with the binding element's children so both
      /// keep the same order.
      /// </summary>
      private System.Collections.Generic.List<DWC> inlines;

      /// <summary>
      /// Set from outside. FG reads its Start value to see whether a bullet overlaps the first
      /// line.
      /// </summary>
      private EDD firstLineMetrics;

      /// <summary>
      /// Added to the frame height in KE when the last inline is an EndOfLineElement.
      /// </summary>
      private double lastLineHeight;

      /// <summary>
      /// Elements drawn for the paragraph that are not inlines: the TC foreground frame, border
      /// parts added by WHD.K, and bullets added by FG.
      /// </summary>
      private System.Collections.Generic.List<KRC> ownContent;

      private JSD bindingElementSubstitution;

      /// <summary>
      /// Private, so frames are only created through KE. Each one starts with empty lists and no
      /// metrics.
      /// </summary>
      private XHD(JSD xml)
         : base(xml)
      {
         BindingElementSubstitution = null;

         Inlines = new System.Collections.Generic.List<DWC>();
         OwnContent = new System.Collections.Generic.List<KRC>();
         FirstLineMetrics = null;
         LastLineHeight = 0;
      }

      #region Public Static Properties - TextRun Content

      /// <summary>
      /// The getter returns S() of the stored style, or null when none is stored. The setter stores
      /// the value as given.
      /// </summary>
      public static YXC KF
      {
         get
         {
            return runStyle == null ? null : runStyle.S();
         }

         set
         {
            runStyle = value;
         }
      }

      public static string LF
      {
         get
         {
            return runText;
         }

         set
         {
            runText = value;
         }
      }

      #endregion

      #region Public Properties

      /// <summary>
      /// While a substitution is set, every append and remove in this class targets it instead of
      /// the base element.
      /// </summary>
      public override JSD BindingElement
      {
         get
         {
            return BindingElementSubstitution ?? base.BindingElement;
         }
      }

      public JSD BindingElementSubstitution
      {
         get
         {
            return bindingElementSubstitution;
         }

         set
         {
            bindingElementSubstitution = value;
         }
      }

      public Inlines Inlines
      {
         get
         {
            return inlines;
         }

         private set
         {
            inlines = value;
         }
      }

      /// <summary>
      /// Sums CD over all inlines; for example, inlines with CD 3 and 5 give 8, and an empty list
      /// gives 0.
      /// </summary>
      public int ZF
      {
         get
         {
            int length = 0;
            foreach (DWC run in Inlines)
            {
               length += run.CD;
            }

            return length;
         }
      }

      /// <summary>
      /// Falls back to the base rectangle when there are no inlines or no style. Otherwise it takes
      /// the bounding-box top of the first inline whose ED is false, then the smallest PC.G among
      /// the following non-ED inlines that share that top.
      /// </summary>
      public override OTD PC
      {
         get
         {
            if (Inlines.Count == 0 || (Style == null))
            {
               return base.PC;
            }

            double top = -1;
            double first = -1;
            foreach (DWC inline in Inlines)
            {
               if (!inline.ED)
               {
                  top = inline.BoundingBox.G;
                  first = inline.PC.G;
                  break;
               }
            }

            // Still -1 here means no inline with ED false was found.
            if (top == -1)
            {
               return base.PC;
            }

            // The scan stops at the first non-ED inline whose top differs, so only inlines sharing
            // the first top count.
            foreach (DWC inline in Inlines)
            {
               if (inline.ED)
               {
                  continue;
               }

               if (top != inline.BoundingBox.G)
               {
                  break;
               }

               OTD rectInline = inline.PC;
               if (rectInline.G < first)
               {
                  first = rectInline.G;
               }
            }

            var rect = new OTD(this.BoundingBox.F, first, this.BoundingBox.H, this.BoundingBox.I);

            LUC styleBulletDefinition = null;
            // With a bullet offset of 18 in left-to-right text, F drops by 18 and H grows by 18,
            // so the right edge stays put. In right-to-left text only H grows.
            if (Style.Z(QID.B, ref styleBulletDefinition) && styleBulletDefinition.Offset != 0)
            {
               FlowDirection flowDirection = FlowDirection.LeftToRight;
               Style.Z(YB, ref flowDirection);
               if (flowDirection == FlowDirection.LeftToRight)
               {
                  rect.F -= styleBulletDefinition.Offset;
               }

               rect.H += styleBulletDefinition.Offset;
            }

            WHD styleBorder = null;
            if (Style.Z(EC, ref styleBorder))
            {
               styleBorder.M(rect);
            }

            return rect;
         }
      }

      public EDD FirstLineMetrics
      {
         get
         {
            return firstLineMetrics;
         }

         set
         {
            firstLineMetrics = value;
         }
      }

      public double LastLineHeight
      {
         get
         {
            return lastLineHeight;
         }

         set
         {
            lastLineHeight = value;
         }
      }

      private System.Collections.Generic.List<KRC> OwnContent
      {
         get
         {
            return ownContent;
         }

         set
         {
            ownContent = value;
         }
      }

      #endregion

      #region TextRun Content

      /// <summary>
      /// Clears the shared run style, run text and counter. Call it before a new batch of
      /// paragraphs so ids restart and no earlier run style carries over.
      /// </summary>
      public static void AE()
      {
         XHD.KF = null;
         XHD.LF = null;

         paragraphCount = 0;
      }

      #endregion

      /// <summary>
      /// Same as the main overload, with parseTablePreview false.
      /// </summary>
      public static XHD KE(OpenXml.Drawing. Paragraph paragraph, XHD previous, JSD elementFrame, double maxWidth, MJD thisParagraphStyles, NLD thisParagraphBulletManager, CUC docSource, System.Collections.Generic.IDictionary<int, JRC> bulletItems)
      {
         return XHD.KE(paragraph, previous, elementFrame, maxWidth, thisParagraphStyles, thisParagraphBulletManager, docSource, bulletItems, false);
      }

      public static XHD KE(OpenXml.Drawing.Paragraph paragraph, XHD previous, JSD elementFrame, double maxWidth, MJD thisParagraphStyles, NLD thisParagraphBulletManager, CUC docSource, System.Collections.Generic.IDictionary<int, JRC> bulletItems, bool parseTablePreview)
      {
         // The level is 0 when the paragraph has no properties or they carry no Level.
         int paragraphLevel = 0;
         OpenXml.Drawing.ParagraphProperties paragraphProperties = paragraph.ParagraphProperties;
         if (paragraphProperties != null)
         {
            var level = paragraphProperties.Level;
            if (level == null)
            {
               level = 0;
            }

            paragraphLevel = level;
         }

         // The style for this level is merged with the paragraph's own properties. Passing
         // previous == null tells T whether this is the first paragraph.
         UWC localStyle = thisParagraphStyles.E(paragraphLevel).UpdatedWith(paragraphProperties);
         YXC paragraphStyle = new YXC();
         paragraphStyle.T(localStyle, thisParagraphBulletManager, previous == null, parseTablePreview);

         OIE bindingDoc = elementFrame.SP;
         // The new element is created in the same document as elementFrame, and the id is a
         // looked-up prefix plus the counter.
         var paragraphFrame = new XHD(bindingDoc.CreateElement(string.Empty, WLD.B(3127), WLD.B(1738)) as JSD);
         paragraphFrame.BoundingBox.H = maxWidth;
         paragraphFrame.FD = WLD.B(19415) + Convert.ToString(paragraphCount++, CultureInfo.InvariantCulture);

         // This stays true only if the paragraph has no Run, Break or Field child.
         bool createDefaultTextRun = true;
         EED runPropertiesEnumeratedEnd = null;
         List<VHD> emptyRunsToRemove = new List<VHD>();

         foreach (OpenXml.OpenXmlElement run in paragraph.Elements())
         {
            if (run is OpenXml.Drawing.ParagraphProperties)
            {
               continue;
            }

            var textRun = run as OpenXml.Drawing.Run;
            if (textRun != null)
            {
               VHD textRunFrame = VHD.KE(textRun, paragraphFrame, localStyle.RunStyle, thisParagraphBulletManager, docSource.K);
               // A run with null or empty text still gets a frame, but it is queued so CG removes
               // it once formatting is done.
               if (textRun.Text == null || string.IsNullOrEmpty(textRun.Text.Text))
               {
                  emptyRunsToRemove.Add(textRunFrame);
               }

               createDefaultTextRun = false;
               continue;
            }
            
            var runBreak = run as OpenXml.Drawing.Break;
            if (runBreak != null)
            {
               // A break becomes an EndOfLineElement added straight to Inlines, with no element
               // appended here.
               paragraphFrame.Inlines.Add(new EndOfLineElement());
               createDefaultTextRun = false;
               continue;
            }
            
            var runField = run as OpenXml.Drawing.Field;
            // Fields count as content, so no placeholder run is made, but they add no inline.
            if (runField != null)
            {
               createDefaultTextRun = false;
               continue;
            }

            var runPropertiesEnumerated = run as OpenXml.Drawing.EndParagraphRunProperties;
            if (runPropertiesEnumerated != null)
            {
               // MS Office 2010 "enumeratedRunPropertiesEnd" can sometimes be used as a default style for a paragraph.
               // Changed so that if a paragraph has "run(s)" (eg. a+t+/a+r+), the tags "enumeratedRunPropertiesEnd" is ignored,
               // Otherwise, these tags are expected to be used for a default style!!! (See Floral 14.pptx, Slide 2).
               runPropertiesEnumeratedEnd = localStyle.UpdatedWith(runPropertiesEnumerated);
            }
         }

         VHD defaultRun = null;
         // The placeholder text uses the end-paragraph run style when one was read, otherwise the
         // paragraph's run style, and no bullet manager. It is removed again after layout.
         if (createDefaultTextRun)
         {
            var runDefaultText = new OpenXml.Drawing.Run();
            runDefaultText.Text = new OpenXml.Drawing.Text(WLD.B(8327));
            defaultRun = VHD.KE(runDefaultText, paragraphFrame, runPropertiesEnumeratedEnd ?? localStyle.RunStyle, null, docSource.K);
         }

         VHD displayDefaultTextRun = null;
         if (paragraphStyle != null)
         {
            // Runs only when nothing was appended to the binding element. If the style sets
            // neither BWC.M nor IC and is a paragraph or character style, it is merged with the
            // shared VHD.KF style.
            if (paragraphFrame.BindingElement.ChildNodes.Count == 0)
            {
               if ((paragraphStyle.Y(BWC.M) == null) && (paragraphStyle.Y(IC) == null))
               {
                  if ((paragraphStyle.OpenXmlStyleType == OpenXml.Wordprocessing.StyleValues.Paragraph) ||
                     (paragraphStyle.OpenXmlStyleType == OpenXml.Wordprocessing.StyleValues.Character))
                  {
                     paragraphStyle = YXC.R(paragraphStyle, VHD.KF, docSource.K);
                  }
               }

               // A display run carrying the paragraph style is put first so the background or
               // border has a run to measure. It is removed once the height has been added.
               if (HasBackgroundOrBorder(paragraphStyle))
               {
                  paragraphFrame.BG(displayDefaultTextRun = VHD.GE(paragraphFrame, WLD.B(8327), paragraphStyle));
               }
            }

            paragraphFrame.Style = paragraphStyle;
         }

         // In right-to-left paragraphs, inlines with wrapping style D are moved to the end before
         // the inlines are linked.
         if (paragraphFrame.HE(KYC.RightToLeft))
         {
            paragraphFrame.MoveWrappedInlinesToEnd();
         }

         // Linking happens after any reordering so Next and Previous match the final order.
         paragraphFrame.LinkInlines();

         double presentationTop = bindingDoc.TN.N.Y;
         // The margin is 0 when there is a previous paragraph and the cursor still equals TN.O.G;
         // otherwise JZC.E computes it. For a cursor at 100 and a margin of 6, the frame top
         // becomes 106.
         double marginTop = previous != null && presentationTop == bindingDoc.TN.O.G ? 0 : JZC.E(previous, paragraphFrame, docSource.K);
         bindingDoc.TN.N.Y += marginTop; // add in the top margin between

         paragraphFrame.BoundingBox.F = bindingDoc.TN.N.X;
         paragraphFrame.BoundingBox.G = bindingDoc.TN.N.Y;

         // format the text lines
         docSource.K.Formatter.F(paragraphFrame, docSource.K);

         // just a little finesse -- on  aline where there is only an EOLChar, it won't have changed the height of the containing line. So do that here as a special case
         if (paragraphFrame.Inlines.Count > 1 && paragraphFrame.Inlines[paragraphFrame.Inlines.Count-1] is EndOfLineElement)
         {
            paragraphFrame.BoundingBox.I += paragraphFrame.LastLineHeight;
}
         // TC runs after formatting, so the PC rectangle it uses reflects the laid-out inlines.
         paragraphFrame.TC();

         // Moves the shared cursor below this paragraph; a top of 106 and a height of 40 leave it
         // at 146 for the next KE call.
         bindingDoc.TN.N.Y += paragraphFrame.BoundingBox.I; // add the height of the textblock

         if (displayDefaultTextRun != null)
         {
            // These removals come after the height was added, and CG does not change
            // BoundingBox.I, so the cursor advance includes the placeholders.
            bool bdefaultremoved = paragraphFrame.CG(displayDefaultTextRun);
         }

         if (defaultRun != null)
         {
            paragraphFrame.CG(defaultRun);
         }

         // Remove any runs which have empty text
         foreach (VHD runToRemove in emptyRunsToRemove)
         {
            paragraphFrame.CG(runToRemove);
      }

         // Appended after the placeholder and empty runs are gone.
         elementFrame.AppendChild(paragraphFrame.BindingElement); // add the textblock

         // Numbering is tracked only when the caller passes a dictionary.
         if (bulletItems != null)
         {
            // cache bullet information for later use
            ParseBullets(paragraph, bulletItems, paragraphLevel, paragraphFrame, createDefaultTextRun, localStyle, thisParagraphBulletManager, docSource);
         }

         return paragraphFrame;
      }

      /// <summary>
      /// Returns this frame itself.
      /// </summary>
      public override KRC SC(OIE doc)
      {
         return this;
      }

      /// <summary>
      /// Does nothing without a style. When the style sets a BWC.K brush, an RAD frame is built
      /// over PC with the first child as its reference. The new frame's element is appended only
      /// when there is no first child. Its FD tag lets YC find it later.
      /// </summary>
      public override void TC()
      {
         if (Style == null)
         {
            return;
         }

         Brush foreground = null;
         if (Style.Z<Brush, XHD>(BWC.K, ref foreground))
         {
            var elementForText = BindingElement.FirstChild as JSD;

            var fr = RAD.GE(BindingElement.SP, elementForText, PC, foreground);
            if (elementForText == null)
            {
               BindingElement.AppendChild(fr.BindingElement);
            }

            fr.FD = WLD.B(19418);
            OwnContent.Add(fr);
         }

         WHD styleBorder = null;
         if (Style.Z(EC, ref styleBorder))
         {
            EG(styleBorder);
         }
      }

      /// <summary>
      /// Shifts the base frame, then WD, then every inline and every owned element by the same
      /// delta.
      /// </summary>
      public override void WC(double deltaX, double deltaY)
      {
         base.WC(deltaX, deltaY);

         WD(deltaX, deltaY);

         foreach (DWC run in Inlines)
         {
            run.WC(deltaX, deltaY);
         }

         foreach (KRC line in OwnContent)
         {
            line.WC(deltaX, deltaY);
         }
      }

      /// <summary>
      /// The delta is measured from the old position before F and G are overwritten. Children are
      /// moved by the same amount, and each gets 0 as its overflow width.
      /// </summary>
      public override void XC(double left, double top, double overflowWidth, double overflowHeight, double actualScale, System.Windows.FlowDirection flowDirection, PowerPointCore contentSource)
      {
         double deltaX = left - BoundingBox.F;
         double deltaY = top - BoundingBox.G;

         BoundingBox.F = left;
         BoundingBox.G = top;

         foreach (DWC run in Inlines)
         {
            // A QC of -1 marks an inline with no position of its own, so its bounding-box F is
            // used instead.
            double X = run.QC;
            
            if (X == -1) // not positioned
            {
                X = run.BoundingBox.F;
        }

            run.XC(X + deltaX, run.BoundingBox.G + deltaY, 0, overflowHeight, actualScale, flowDirection, contentSource);
         }

         foreach (KRC line in OwnContent)
         {
            line.XC(line.BoundingBox.F + deltaX, line.BoundingBox.G + deltaY, 0, overflowHeight, actualScale, flowDirection, contentSource);
         }
      }

      /// <summary>
      /// Acts only on the first owned RAD carrying the TC tag. A null value removes it from
      /// OwnContent and from the document; otherwise each differing coordinate is copied into both
      /// its bounding box and QC, RC, OE or PE.
      /// </summary>
      public override void YC(OTD value)
      {
         foreach (KRC line in OwnContent)
         {
            var fr = line as RAD;
            if (fr != null)
            {
               if (fr.FD == WLD.B(19418))
               {
                  if (value == null)
                  {
                     OwnContent.Remove(fr);
                     fr.BindingElement.ParentNode.RemoveChild(fr.BindingElement);
                  }
                  else
                  {
                     if (value.F != fr.BoundingBox.F)
                     {
                        fr.QC = fr.BoundingBox.F = value.F;
                     }

                     if (value.G != fr.BoundingBox.G)
                     {
                        fr.RC = fr.BoundingBox.G = value.G;
                     }

                     if (value.H != fr.BoundingBox.H)
                     {
                        fr.OE = fr.BoundingBox.H = value.H;
                     }

                     if (value.I != fr.BoundingBox.I)
                     {
                        fr.PE = fr.BoundingBox.I = value.I;
                     }
                  }

                  // Leaving right after the match keeps the loop from moving on after OwnContent
                  // may have been changed.
                  break;
               }
            }
         }
      }

      /// <summary>
      /// Returns the text run that starts at the given character position. If the position falls inside a
      /// text run frame, that frame is split at the position. Past the end of the paragraph an
      /// end-of-paragraph run is returned.
      /// </summary>
      /// <param name="characterPosition">The character position within the paragraph.</param>
      /// <param name="contentSource">The content source used to build the run.</param>
      public TextRun DD(int characterPosition, PowerPointCore contentSource)
      {
         // With inline lengths 4 and 6, position 4 returns the second inline as it is. Position 7
         // ends the loop at 10, steps back to the second inline and splits off MF(6 - 3) = MF(3).
         // Position 10 returns an end of paragraph.
         int lengthSoFar = 0;
         int i = 0;
         for (; i < Inlines.Count; i++)
         {
            DWC inline = Inlines[i];
            if (lengthSoFar == characterPosition)
            {
               inline.Position = characterPosition;
               return inline.DD(contentSource);
            }
            else if (lengthSoFar > characterPosition)
            {
               // The position lies inside the previous inline, so the index steps back to it
               // before splitting.
               inline = Inlines[--i];

               VHD ft = inline as VHD;
               VHD trf = ft.MF(inline.CD - (lengthSoFar - characterPosition));

               // The split-off frame goes right after the original, both in the parent node and in
               // Inlines, so the two orders stay matched.
               var dre = inline.BindingElement.ParentNode.InsertAfter(trf.BindingElement, inline.BindingElement);
               Inlines.Insert(++i, trf);

               trf.Position = characterPosition;
               return trf.DD(contentSource);
            }

            lengthSoFar += inline.CD;
         }

         if (lengthSoFar > characterPosition)
         {
            DWC inline = Inlines[--i];

            VHD ft = inline as VHD;
            VHD trf = ft.MF(inline.CD - (lengthSoFar - characterPosition));

            var dre = inline.BindingElement.ParentNode.InsertAfter(trf.BindingElement, inline.BindingElement);
            Inlines.Insert(++i, trf);

            trf.Position = characterPosition;
            return trf.DD(contentSource);
         }
         else // the only possibility left is that we're extending this paragraph
         {
            return new TextEndOfParagraph(1);
         }
      }

      /// <summary>
      /// Appends to both lists; an inline with no element is only added to Inlines.
      /// </summary>
      public void AG(DWC inline)
      {
         if (inline.BindingElement != null)
         {
            BindingElement.AppendChild(inline.BindingElement);
         }

         Inlines.Add(inline);
      }

      /// <summary>
      /// Same as AG, but at the front of both.
      /// </summary>
      public void BG(DWC inline)
      {
         if (inline.BindingElement != null)
         {
            BindingElement.PrependChild(inline.BindingElement);
         }

         Inlines.Insert(0, inline);
      }

      /// <summary>
      /// Returns false and leaves the element alone if the inline is not in the list.
      /// </summary>
      public bool CG(DWC inline)
      {
         if (Inlines.Remove(inline))
         {
            if (inline.BindingElement != null)
            {
               var remove = BindingElement.RemoveChild(inline.BindingElement);
            }

            return true;
         }

         return false;
      }

      /// <summary>
      /// Removes the inline at the index and its element, if it has one.
      /// </summary>
      public void DG(int index)
      {
         var cp = Inlines[index];
         if (cp.BindingElement != null)
         {
            var remove = BindingElement.RemoveChild(cp.BindingElement);
         }

         Inlines.RemoveAt(index);
      }

      /// <summary>
      /// WHD.K gets this frame, its PC rectangle and OwnContent, which receives the border parts.
      /// </summary>
      public void EG(WHD border)
      {
         WHD.K(border, this, PC, OwnContent);
      }

      /// <summary>
      /// Applies only when the bullet is wider than its offset and a style exists. The bullet's
      /// trailing edge (F+H in left-to-right text, F otherwise) is compared with the first line's
      /// start.
      /// </summary>
      public void FG(KRC bullet, LUC bulletDefinition, PowerPointCore contentSource)
      {
         if (bullet.BoundingBox.H > bulletDefinition.Offset && (Style != null))
         {
            FlowDirection dir = contentSource.GetEffectiveFlowDirection(Style);
            bool leftToRight = dir == FlowDirection.LeftToRight;

            double value = leftToRight ? bullet.BoundingBox.F + bullet.BoundingBox.H : bullet.BoundingBox.F;

            // Example, left to right: F=10, H=20 and Start=25 give 30 > 25. The push is min(20, 8)
            // = 8, so newValue is 38 and the delta is 13, less any Left indent. FirstLine grows by
            // that, and the paragraph is reset and formatted again.
            if (leftToRight ? value > FirstLineMetrics.Start : value < FirstLineMetrics.Start)
            {
               double actualBulletOffset = bullet.BoundingBox.H;
               actualBulletOffset = actualBulletOffset > 8 ? 8 : actualBulletOffset;

               double newValue = value + (leftToRight ? actualBulletOffset : -actualBulletOffset);

               JUC blockStyle = null;
               Style.Z(BC, ref blockStyle);

               if (blockStyle == null)
               {
                  blockStyle = new JUC();
                  Style.Setters.Add(FormattingSetter.Create(BC, blockStyle));
               }

               double deltaFromCurrentFirstLine = Math.Abs(newValue - FirstLineMetrics.Start);
               if (leftToRight)
               {
                  if (blockStyle.Left != null)
                  {
                     deltaFromCurrentFirstLine -= blockStyle.Left.Value;
                  }
               }
               else
               {
                  if (blockStyle.Right != null)
                  {
                     deltaFromCurrentFirstLine -= blockStyle.Right.Value;
                  }
               }

               if (blockStyle.FirstLine == null)
               {
                  blockStyle.FirstLine = new QAD(0.0, true);
               }

               blockStyle.FirstLine.Value += deltaFromCurrentFirstLine;

               ResetFormatting();

               contentSource.Formatter.F(this, contentSource);
            }
         }

         // The bullet is owned and appended whether or not the indent changed.
         OwnContent.Add(bullet);
         BindingElement.AppendChild(bullet.BindingElement);
      }

      /// <summary>
      /// Keeps one counter per level. No bullet resets it to 0. A real bullet with StartIndex 3
      /// sets Index to 3 on first use and then adds 1 while the root stays 3; StartIndex 0 just
      /// adds 1.
      /// </summary>
      private static void ParseBullets(OpenXml.Drawing.Paragraph paragraph, System.Collections.Generic.IDictionary<int, JRC> bulletItems, int paragraphLevel, XHD paragraphFrame, bool addTextRunWithDefaultText, UWC localStyle, NLD thisParagraphBulletManager, CUC docSource)
      {
         JRC bulletItem;
         if (!bulletItems.TryGetValue(paragraphLevel, out bulletItem))
         {
            bulletItem = new JRC();
            bulletItems[paragraphLevel] = bulletItem;
         }

         if (!localStyle.BulletStyle.HasBullet)
         {
            bulletItem.Index = 0;
            bulletItem.IndexRoot = 0;
         }
         else if (!addTextRunWithDefaultText)
         {
            if (localStyle.BulletStyle.StartIndex > 0)
            {
               if (bulletItem.IndexRoot != localStyle.BulletStyle.StartIndex)
               {
                  bulletItem.Index = localStyle.BulletStyle.StartIndex;
               }
               else
               {
                  ++bulletItem.Index;
               }

               bulletItem.IndexRoot = localStyle.BulletStyle.StartIndex;
            }
            else
            {
               ++bulletItem.Index;
            }
         }

         // used as a default bullet for the next level!!
         bulletItems[paragraphLevel + 1] = new JRC();

         // use display bullet if the bullet is not a text run (check if the main style is capable of causing a bullet)
         if (!addTextRunWithDefaultText && localStyle.BulletStyle.HasBullet)
         {
            // The bullet style is built from the first run's properties plus the bullet style.
            OpenXml.Drawing.Run textRun = ExtractTextRun(paragraph);
            if (textRun != null)
            {
               EED bulletTextRunStyle = localStyle.RunStyle.W(textRun.RunProperties);
               bulletTextRunStyle.V(localStyle.BulletStyle);

               LUC bulletDefinition = new LUC();
               bulletDefinition.Style = ListMarkerStyle.K;
               // The offset is the negated indent, converted from EMU.
               bulletDefinition.Offset = TSC.EmuToDIPs(-localStyle.Indent);

               string bulletText;
               if (localStyle.BulletStyle.IsPicture)
               {
                  bulletDefinition.Style = ListMarkerStyle.R;
                  bulletText = localStyle.BulletStyle.PictureId;
               }
               else if (localStyle.BulletStyle.BulletChar != null)
               {
                  bulletText = localStyle.BulletStyle.BulletChar;
               }
               else
               {
                  // Auto numbering falls back to ArabicPlain and formats the current Index.
                  OpenXml.Drawing.TextAutoNumberSchemeValues? autoNumbering = localStyle.BulletStyle.AutoScheme;
                  ListMarkerStyle marker = LUC.I(autoNumbering ?? OpenXml.Drawing.TextAutoNumberSchemeValues.ArabicPlain);
                  bulletText = LUC.J(bulletItem.Index, marker);
               }

               YXC bulletStyle = new YXC();
               bulletStyle.T(bulletTextRunStyle, thisParagraphBulletManager);
               bulletDefinition.L(paragraphFrame, bulletStyle, bulletTextRunStyle, bulletText, docSource);
            }
         }
      }

      /// <summary>
      /// Returns the first Run child, or null when there is none.
      /// </summary>
      private static OpenXml.Drawing.Run ExtractTextRun(OpenXml.Drawing.Paragraph paragraph)
      {
         foreach(OpenXml.OpenXmlElement run in paragraph.Elements())
         {
            var textRun = run as OpenXml.Drawing.Run;
            if(textRun != null)
            {
               return textRun;
            }
         }

         return null;
      }

      /// <summary>
      /// True when the style sets either a BWC.K brush or an EC border.
      /// </summary>
      private static bool HasBackgroundOrBorder(YXC style)
      {
         Brush foreground = null;
         if (style.Z<Brush, XHD>(BWC.K, ref foreground))
         {
            return true;
         }

         WHD borders = null;
         if (style.Z(EC, ref borders))
         {
            return true;
         }

         return false;
      }

      /// <summary>
      /// Links neighbours both ways. The first inline's Previous and the last inline's Next are
      /// left unchanged.
      /// </summary>
      private void LinkInlines()
      {
         if (Inlines.Count == 0)
         {
            return;
         }

         DWC previous = null;
         foreach (DWC cur in Inlines)
         {
            if (previous != null)
            {
               previous.Next = cur;
               cur.Previous = previous;
            }

            previous = cur;
   }
      }

      /// <summary>
      /// Zeroes the height and marks every inline unformatted so the next formatter call lays them
      /// all out again. An empty list returns before the height is touched.
      /// </summary>
      private void ResetFormatting()
      {
         if (Inlines.Count == 0)
         {
            return;
   }

         BoundingBox.I = 0;
         foreach (DWC run in Inlines)
         {
            run.IsFormatted = false;
         }
      }

      /// <summary>
      /// Each matching inline is removed through DG, and i-- keeps the next item from being
      /// skipped. The removed inlines are then appended with AG in their original order, so their
      /// elements move to the end too.
      /// </summary>
      private void MoveWrappedInlinesToEnd()
      {
         Inlines runsToFront = null;

         int i = 0;

         while (i < Inlines.Count)
         {
            var item = Inlines[i] as OED;
            if (item != null)
            {
               ShapeWrapping ws = item.WrappingStyle;
               if (ws == ShapeWrapping.D)
               {
                  if (runsToFront == null)
                  {
                     runsToFront = new Inlines();
                  }

                  runsToFront.Add(item);
                  DG(i--);
               }
            }

            i++;
         }

         if (runsToFront != null)
         {
            foreach (DWC run in runsToFront)
            {
               AG(run);
            }
         }
      }
   }
}
