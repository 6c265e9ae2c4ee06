#define CODE_ANALYSIS

#region Using Directives

using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Text;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.TextFormatting;
using DocumentFormat.OpenXml.Wordprocessing;
using TextAlignment = System.Windows.TextAlignment;

#endregion

namespace Drarivan.ImageGearProsSdk
{
   internal class NumberingAssist
   {
      #region Constants

      public const String MarkerName = "nm";
      private const String Alphabet = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";

      #endregion

      #region Public Constructors

      public NumberingAssist()
      {
         Style = NumberingStyle.Disc;
         Alignment = TextAlignment.Left;
         Offset = 0.0;
         Text = String.Empty;
         OwnerItem = null;
      }

      /// <summary>
      /// Text stays null when the level has no text value. ParseStyle then returns None, and
      /// GenerateContent draws nothing for it.
      /// </summary>
      public NumberingAssist(NumberingFormat numberingFormat, LevelText levelText, LevelJustification justification, double indentation)
      {
         if(null != levelText && null != levelText.Val && levelText.Val.HasValue)
         {
            Text = levelText.Val.Value;
         }

         Style = NumberingAssist.ParseStyle(numberingFormat, Text);

         if(null != justification && null != justification.Val && justification.Val.HasValue)
         {
            TextAlignment alignment = TextAlignment.Left;
            // Only Center and Right are mapped. Every other justification, and a missing one,
            // leaves Left.
            switch(justification.Val.Value)
            {
               case LevelJustificationValues.Center:
                  alignment = TextAlignment.Center;
                  break;
               case LevelJustificationValues.Right:
                  alignment = TextAlignment.Right;
                  break;
            }

            Alignment = alignment;
         }

         Offset = indentation;

         OwnerItem = null;
      }

      #endregion

      #region Public Properties

      public NumberingStyle Style { get; private set; }
      public TextAlignment Alignment { get; private set; }
      public double Offset { get; private set; }
      public String Text { get; private set; }
      public ListItem OwnerItem { get; private set; }

      #endregion

      #region Private Static Fields

      private static int[] ArrabicNumbers = { 1000, 900, 500, 400, 100, 90, 50, 40, 10, 9, 5, 4, 1 };
      private static string[] RomanLetters = { "M", "CM", "D", "CD", "C", "XC", "L", "XL", "X", "IX", "V", "IV", "I" };

      #endregion

      #region Public Methods

      public static string GetNumberingPlainText(int index, NumberingStyle style)
      {
         // The alpha converter is zero-based, so item 1 is passed as 0 and maps to the first
         // letter. Roman gets the one-based index unchanged.
         switch(style)
         {
            case NumberingStyle.LowerAlpha:
               return NumberingAssist.GetAlphaNumberingAsString(index - 1, true);
            case NumberingStyle.UpperAlpha:
               return NumberingAssist.GetAlphaNumberingAsString(index - 1, false);
            case NumberingStyle.LowerRoman:
               return NumberingAssist.GetRomanNumberingAsString(index, true);
            case NumberingStyle.UpperRoman:
               return NumberingAssist.GetRomanNumberingAsString(index, false);

            default:
               return NumberingAssist.GetFormattedNumbering(index, style);
         }
      }

      // Returns the zero-based value of the number that begins at the given offset, or -1 if there is none.
      public static int ParseNumericalValue(string text, int offset)
      {
         int endIndex = -1;
         
         for(int current = offset; current < text.Length; current++)
         {
            if(!char.IsDigit(text[current]))
            {
               break;
            }
            
            // endIndex holds the offset of the last digit relative to the start, so the substring
            // length is endIndex + 1.
            endIndex = current - offset;
         }

         if(endIndex == -1)
         {
            return -1;
         }

         string tid = text.Substring(offset, endIndex + 1);

         try
         {
            return Conversions.ToInt32(tid) - 1;
         }
         catch(FormatException)
         {
            return -1;
         }
         catch(OverflowException)
         {
            return -1;
         }
      }

      /// <summary>
      /// Each list item gets its own copy bound to it, because GetNumberingText reads OwnerItem.
      /// Instances from the constructors have a null OwnerItem.
      /// </summary>
      public NumberingAssist DishOffCopy(ListItem item)
      {
         NumberingAssist alternate = new NumberingAssist();
         alternate.Style = Style;
         alternate.Alignment = Alignment;
         alternate.Offset = Offset;
         alternate.Text = Text;
         alternate.OwnerItem = item;
         return alternate;
      }

      /// <summary>
      /// A null text means the marker is generated from the level text and the item's number. A
      /// non-null text is drawn as given.
      /// </summary>
      public void GenerateContent(ParagraphBox paragraph, string text, LayoutDocument doc)
      {
         if(NumberingStyle.None == Style)
            return;

         LineBox box = LineBox.Create(paragraph.BindingElement.Owner, StringResources.Get(8532));

         StyleSet paragraphStyle = null;
         if(paragraph.Style != null)
            paragraphStyle = paragraph.Style.GetStyle();
         else
            paragraphStyle = new StyleSet(null);

         // When the marker is generated, the language entry is reset so it does not follow the
         // paragraph.
         if(null == text)
         {
            paragraphStyle.SetValue(paragraphStyle.GetEntry(StyleKey.Lang), false);
         }
         // Inheritance only fills entries the style lacks. Values set explicitly on the style win
         // over the paragraph.
         if(null == paragraphStyle.GetEntry(StyleKey.Color))
         {
            paragraphStyle.InheritValue<StyleKey>(paragraph, StyleKey.Color, false);
         }
         if(null == paragraphStyle.GetEntry(StyleKey.Fontname))
         {
            paragraphStyle.InheritValue<StyleKey>(paragraph, StyleKey.Fontname, false);
         }
         if(null == paragraphStyle.GetEntry(StyleKey.Fontsize))
         {
            paragraphStyle.InheritValue<StyleKey>(paragraph, StyleKey.Fontsize, false);
         }
         if(null == paragraphStyle.GetEntry(StyleKey.FontStyle))
         {
            paragraphStyle.InheritValue<StyleKey>(paragraph, StyleKey.FontStyle, true);
         }

         // Create the object representing the number.
         FlowDirection directionality = doc.ResolveDirection(paragraphStyle);
         bool directionalityIsLeftToRight = directionality == FlowDirection.LeftToRight;
         // The marker sits Offset before the first-line start, on the side the text flows from.
         // Example: LTR, start 72, Offset 18 gives 54. RTL gives 90.
         double markerStart = directionalityIsLeftToRight ? paragraph.FirstLineMetrics.Start - Offset : paragraph.FirstLineMetrics.Start + Offset;
         double markerTop = paragraph.BoundingBox.Y;
         double markerBaseline = paragraph.FirstLineMetrics.MarkerBaseline;

         ShapeItem item = null;
         TextMetrics metrics = null;
         System.Windows.Media.Brush markerBrush = null;
         switch(Style)
         {
            case NumberingStyle.Square:
               {
                  markerBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(0, 0, 0));

                  // Bullet sizes are fractions of the measured height of a sample string in the
                  // paragraph font: square 1/5, circle 1/6, disc 1/8, hollow square 1/2. The top
                  // is lifted from the baseline by a multiple of that size so the shape sits on
                  // the text's body.
                  metrics = doc.Formatter.Measure(null, StringResources.Get(8257), paragraphStyle);
                  metrics.Height /= 5;
                  // Size and position this object according to the metrics of the style being used.
                  markerTop += paragraph.FirstLineMetrics.Baseline - 2 * metrics.Height;

                  item = RectangleItem.Create(paragraph.BindingElement.Owner, null, new DocumentRect(0, 0, metrics.Height, metrics.Height), markerBrush);
                  break;
               }

            case NumberingStyle.Circle:
               {
                  markerBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(0, 0, 0));

                  metrics = doc.Formatter.Measure(null, StringResources.Get(8257), paragraphStyle);
                  metrics.Height /= 6;

                  // Size and position this object according to the metrics of the style being used.
                  markerTop += paragraph.FirstLineMetrics.Baseline -
                              (2 * metrics.Height);

                  // Ellipses are shifted one diameter further along the text direction from
                  // markerStart. The rectangles are instead created at the origin and placed only
                  // by box.Position.
                  item = EllipseItem.Create(paragraph.BindingElement.Owner, null,
                                    directionalityIsLeftToRight ? markerStart + metrics.Height : markerStart - metrics.Height,
                                    markerTop, metrics.Height, metrics.Height);

                  item.OutlineColor = ((System.Windows.Media.SolidColorBrush)markerBrush).Color;
                  item.FillColor = null;
                  break;
               }

            case NumberingStyle.Disc:
               {
                  markerBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(0, 0, 0));

                  metrics = doc.Formatter.Measure(null, StringResources.Get(8257), paragraphStyle);
                  metrics.Height /= 8;

                  // Size and position this object according to the metrics of the style being used.
                  markerTop += paragraph.FirstLineMetrics.Baseline - 3 * metrics.Height;

                  item = EllipseItem.Create(paragraph.BindingElement.Owner, null,
                                    directionalityIsLeftToRight ? markerStart + metrics.Height : markerStart - metrics.Height,
                                    markerTop, metrics.Height, metrics.Height);

                  item.FillColor = ((System.Windows.Media.SolidColorBrush)markerBrush).Color;
                  break;
               }

            case NumberingStyle.HollowSquare:
               {
                  markerBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(0, 0, 0));

                  metrics = doc.Formatter.Measure(null, StringResources.Get(8257), paragraphStyle);
                  metrics.Height /= 2;

                  // Size and position this object according to the metrics of the style being used.
                  markerTop += paragraph.FirstLineMetrics.Baseline - metrics.Height;

                  item = RectangleItem.Create(paragraph.BindingElement.Owner, null, new DocumentRect(0, 0, metrics.Height, metrics.Height), null);
                  item.OutlineColor = ((System.Windows.Media.SolidColorBrush)markerBrush).Color;
                  break;
               }

            default:
               {
                  if(null == text)
                  {
                     paragraphStyle.SetValue(paragraphStyle.GetEntry(StyleKey.FontStyle), false);
                  }
                  string markerText = text;
                  if(null == text)
                  {
                     markerText = GetNumberingText(Text);
                  }
                  item = TextItem.Create(paragraph, markerText, paragraphStyle);
                  break;
               }
         }

         // Guards against a create call returning null, so no empty box is attached.
         if(null == item)
            return;

         BlockProperties blockProperties = paragraph.BindingElement.Owner.Settings.BlockProperties;

         // Place in location the same line as the beginning of the item it represents and for metrics
         // matching that item as well (if nothing was found above).
         box.Add(item);
         // The box is positioned and committed first so its width is known. The alignment step
         // below needs that width to re-place the marker.
         box.Position(markerStart, markerTop, markerBaseline, blockProperties.GaugeBaseline, blockProperties.GaugeHeight, directionality, doc);
         box.Commit();

         // Alignment is left by default, so if no values match, nothing happens.
         switch(Alignment)
         {
            case TextAlignment.Center:
               // Because the markerStart is moved as a result of the directionality changing, we need to account for this.
               if(directionalityIsLeftToRight)
               {
                  // Center shifts the box by half its width. Example: start 100, width 20 gives 90
                  // in LTR and 110 in RTL.
                  box.Position(markerStart - (box.BoundingBox.Width / 2), markerTop, markerBaseline, blockProperties.GaugeBaseline,
                                blockProperties.GaugeHeight, directionality, doc);
               }
               else
               {
                  box.Position(markerStart + (box.BoundingBox.Width / 2), markerTop, markerBaseline, blockProperties.GaugeBaseline,
                                blockProperties.GaugeHeight, directionality, doc);
               }
               break;
            case TextAlignment.Left:
               // Because the markerStart is moved as a result of the directionality changing, we need to account for this.
               if(!directionalityIsLeftToRight)
               {
                  // In RTL, markerStart is on the other edge of the box, so left alignment moves
                  // it by the full width.
                  box.Position(markerStart + box.BoundingBox.Width, markerTop, markerBaseline, blockProperties.GaugeBaseline, blockProperties.GaugeHeight,
                                directionality, doc);
               }
               break;
            case TextAlignment.Right:
               // Because the markerStart is moved as a result of the directionality changing, we need to account for this.
               if(directionalityIsLeftToRight)
               {
                  box.Position(markerStart - box.BoundingBox.Width, markerTop, markerBaseline, blockProperties.GaugeBaseline, blockProperties.GaugeHeight,
                                directionality, doc);
               }
               break;
         }

         paragraph.AttachMarker(box, this, doc);
      }

      #endregion

      #region Private Static Methods

      [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Impossible to reduce complexity.")]
      private static NumberingStyle ParseStyle(NumberingFormat numberingFormat, String levelText)
      {
         NumberingStyle res = NumberingStyle.None;

         // No format, format None or empty level text all yield None, which makes GenerateContent
         // return early.
         if(null == numberingFormat || null == numberingFormat.Val ||
            numberingFormat.Val.Value == NumberFormatValues.None || String.IsNullOrEmpty(levelText))
            return res;

         switch(numberingFormat.Val.Value)
         {
            // Bullets default to Disc. A literal "o" is a circle. Other single characters are
            // looked up in the table below, and longer strings stay Disc.
            case NumberFormatValues.Bullet:
               res = NumberingStyle.Disc;

               switch(levelText)
               {
                  case "o":
                     res = NumberingStyle.Circle;
                     break;
                  default:
                     if(1 == levelText.Length)
                     {
                        int ch = Convert.ToInt32(levelText[0]);
                        switch(ch)
                        {
                           case 0xF06E:
                           case 0xF0A0:
                           case 0xF0A7:
                              res = NumberingStyle.Square;
                              break;
                           case 0xF06F:
                           case 0xF070:
                           case 0xF071:
                           case 0xF072:
                           case 0xF07F:
                           case 0xF0A8:
                           case 0xF0F9:
                           case 0xF0FA:
                              res = NumberingStyle.HollowSquare;
                              break;
                           case 0xF06D:
                           case 0xF0A1:
                           case 0xF0A2:
                           case 0xF0A3:
                           case 0xF0A6:
                              res = NumberingStyle.Circle;
                              break;
                           default:
                              res = NumberingStyle.Disc;
                              break;
                        }
                     }
                     break;
               }
               break;
            case NumberFormatValues.Chicago:
               res = NumberingStyle.Chicago;
               break;
            case NumberFormatValues.Decimal:
               res = NumberingStyle.Decimal;
               break;
            case NumberFormatValues.DecimalFullWidth:
               res = NumberingStyle.DecimalFullWidth;
               break;
            case NumberFormatValues.DecimalFullWidth2:
               res = NumberingStyle.DecimalFullWidth2;
               break;
            case NumberFormatValues.DecimalHalfWidth:
               res = NumberingStyle.DecimalHalfWidth;
               break;
            case NumberFormatValues.DecimalEnclosedCircle:
            case NumberFormatValues.DecimalEnclosedCircleChinese:
               res = NumberingStyle.DecimalEnclosedCircle;
               break;
            case NumberFormatValues.DecimalEnclosedFullstop:
               res = NumberingStyle.DecimalEnclosedFullstop;
               break;
            case NumberFormatValues.DecimalEnclosedParen:
               res = NumberingStyle.DecimalEnclosedParen;
               break;
            case NumberFormatValues.DecimalZero:
               res = NumberingStyle.DecimalLeadingZero;
               break;
            case NumberFormatValues.Hex:
               res = NumberingStyle.Hex;
               break;
            case NumberFormatValues.LowerRoman:
               res = NumberingStyle.LowerRoman;
               break;
            case NumberFormatValues.UpperRoman:
               res = NumberingStyle.UpperRoman;
               break;
            case NumberFormatValues.LowerLetter:
               res = NumberingStyle.LowerAlpha;
               break;
            case NumberFormatValues.UpperLetter:
               res = NumberingStyle.UpperAlpha;
               break;
            case NumberFormatValues.RussianLower:
               res = NumberingStyle.RussianLower;
               break;
            case NumberFormatValues.RussianUpper:
               res = NumberingStyle.RussianUpper;
               break;
            case NumberFormatValues.NumberInDash:
               res = NumberingStyle.NumberInDash;
               break;
            // Formats with no mapping here are drawn as a disc rather than a number.
            default:
               res = NumberingStyle.Disc;
               break;
         }

         return res;
      }

      /// <summary>
      /// Bijective base-N over the letters in the resource string, where N is its length. When
      /// index is N or more, the quotient and the remainder are converted separately and joined.
      /// The quotient recursion is itself zero-based and uses the same letter table.
      /// </summary>
      private static string GetAlphaNumberingAsString(int index, bool isLowerCase)
      {
         string letters = StringResources.Get(8540);
         string result = string.Empty;
         int quotient = index / letters.Length;
         int remainder = index % letters.Length;

         if(0 == quotient)
         {
            // Only lowercasing is applied here, so the uppercase form is the letters exactly as
            // stored in the resource.
            return result + (isLowerCase ? char.ToLower(letters[remainder], CultureInfo.InvariantCulture) : letters[remainder]);
         }

         return GetAlphaNumberingAsString(quotient, isLowerCase) + GetAlphaNumberingAsString(remainder, isLowerCase);
      }

      [SuppressMessage("Microsoft.Globalization", "CA1308:NormalizeStringsToUppercase", Justification = "ONE MORE M$ NONSENSE.")]
      private static string GetRomanNumberingAsString(int index, bool isLowerCase)
      {
         if(0 == index)
         {
            return isLowerCase ? "." : "-";//this has no "ROME" equivalent, not a good solution
         }

         // Outside 1..3999 the greedy table cannot produce a numeral, so the plain decimal digits
         // are returned instead. Index 0 is handled above.
         if((index < 0) || (index > 3999))
         {
            return Convert.ToString(index, CultureInfo.InvariantCulture);
         }
         
         StringBuilder sb = new StringBuilder();
         int i = 0;
         // Greedy subtraction from the largest value downwards. The two arrays must stay parallel
         // and sorted in descending order. Example: 1994 gives M, CM, XC, IV, which is "MCMXCIV".
         while(i < ArrabicNumbers.Length)
         {
            for(; (index >= ArrabicNumbers[i]); index -= ArrabicNumbers[i])
            {
               sb.Append(RomanLetters[i]);
            }
            i++;
         }

         if(!isLowerCase)
         {
            return sb.ToString();
         }

         return sb.ToString().ToLowerInvariant();
      }

      private static string GetFormattedNumbering(int index, NumberingStyle style)
      {
         string format = null;
         switch(style)
         {
            case NumberingStyle.DecimalEnclosedFullstop:
               format = StringResources.Get(8599);
               break;
            case NumberingStyle.DecimalEnclosedCircle:
            case NumberingStyle.DecimalEnclosedParen:
               format = StringResources.Get(8608);
               break;
            case NumberingStyle.DecimalLeadingZero:
               format = StringResources.Get(8619);
               break;
            case NumberingStyle.Hex:
               format = StringResources.Get(8632);
               break;
            case NumberingStyle.NumberInDash:
               format = StringResources.Get(8643);
               break;
            default:
               format = StringResources.Get(8654);
               break;
         }

         // The index is formatted with the invariant culture so digit shapes do not depend on the
         // machine's locale.
         return string.Format(CultureInfo.InvariantCulture, format, index);
      }

      #endregion

      #region Private Methods

      // The level text may reference the numbers of this level and of its parent levels ("%1", "%2", ...).
      // A reference to the current level is replaced by the item's number and ends the search; a reference
      // to a parent level is replaced by the decimal number of the parent item.
      private string GetNumberingText(string levelText)
      {
         if(string.IsNullOrEmpty(levelText))
         {
            // With no level text the marker is just the item's number in this style. OwnerItem
            // must be set here, which holds only for copies made by DishOffCopy.
            return GetNumberingPlainText(OwnerItem.Index, Style);
         }

         bool replaced = false;
         // Strings are immutable and Replace returns a new string, so format can be rebuilt on
         // each pass without changing levelText.
         string format = (string)levelText.Clone();
         int start = format.IndexOf('%', 0);
         int numberIndex = 0;
         while(-1 != start)
         {
            numberIndex = ParseNumericalValue(format, start + 1);
            if(0 <= numberIndex)
            {
               // The "%n" token is turned into a format placeholder, and string.Format fills it in
               // just below.
               format = format.Replace(StringResources.Get(8661) + Convert.ToString(numberIndex + 1, CultureInfo.InvariantCulture), StringResources.Get(8654));
               if(numberIndex == OwnerItem.Root.Level)
               {
                  format = string.Format(CultureInfo.InvariantCulture, format, GetNumberingPlainText(OwnerItem.Index, Style));
                  replaced = true;
                  break;
               }
               if(numberIndex < OwnerItem.Root.Level)
               {
                  // Parent levels are always rendered as decimal, whatever this level's style is.
                  // The root's own Number is used when there is no parent item.
                  format = string.Format(CultureInfo.InvariantCulture, format,
                     GetNumberingPlainText(OwnerItem.Root.ParentItem != null ? OwnerItem.Root.ParentItem.Index : OwnerItem.Root.Number, NumberingStyle.Decimal));
                  replaced = true;
               }
            }
            // The next search starts after the old position because format may have shrunk or
            // grown after the replacement.
            start = format.IndexOf('%', start + 1);
         }

         if(!replaced)
         {
            return GetNumberingPlainText(OwnerItem.Index, Style);
         }

         return format;
      }

      #endregion
   }

   /// <summary>
   /// Represents an inline box as a single character in WPF text formatting, so the line formatter
   /// reserves room for it.
   /// </summary>
   internal class InlineObjectRun : TextEmbeddedObject
   {
      #region Culture information fields

      private CharacterBufferReference countDown;
      private InlineRunProperties properties;
      private InlineBox inline;
      private bool positioned;
      private bool hidden;

      #endregion

      #region Public Constructors

      public InlineObjectRun(InlineBox inline) : this(inline, true)
      {
      }

      private InlineObjectRun(InlineBox inline, bool useOurStyle)
      {
         this.Inline = inline;
         this.IsPositioned = false;
         this.IsHidden = false;

         // A one-character buffer reference that matches Length = 1.
         countDown = new CharacterBufferReference("\n", 0);

         if(useOurStyle)
         {
            properties = new InlineRunProperties(this.Inline.Style);
         }
      }

      #endregion

      #region Public Properties

      public InlineBox Inline
      {
         get { return inline; }
         private set { inline = value; }
      }

      public bool IsPositioned
      {
         get { return positioned; }
         set { positioned = value; }
      }

      public bool IsHidden
      {
         get { return hidden; }
         set { hidden = value; }
      }

      #endregion

      #region TextEmbeddedObject Implementation

      public override CharacterBufferReference CharacterBufferReference
      {
         get { return countDown; }
      }

      public override int Length
      {
         get { return 1; }
      }

      public override TextRunProperties Properties
      {
         get { return properties; }
      }

      public override LineBreakCondition BreakAfter
      {
         get { return LineBreakCondition.BreakPossible; }
      }

      public override LineBreakCondition BreakBefore
      {
         get { return LineBreakCondition.BreakPossible; }
      }

      public override bool HasFixedSize
      {
         get { return true; }
      }


      public override Rect ComputeBoundingBox(bool rightToLeft, bool sideways)
      {
         // Hidden runs and floaters report zero size, so they take no room in the line and are
         // laid out elsewhere.
         if(IsHidden || Inline.IsFloater)
         {
            return new Rect(Inline.BoundingBox.X, Inline.BoundingBox.Y,
                        0, 0);
         }
         else
         {
            return new Rect(Inline.BoundingBox.X, Inline.BoundingBox.Y,
                        Inline.BoundingBox.Width, Inline.BoundingBox.Height);
         }
      }

      public override void Draw(DrawingContext drawingContext, Point origin, bool rightToLeft, bool sideways)
      {
      }

      public override TextEmbeddedObjectMetrics Format(double remainingParagraphWidth)
      {
         if(IsHidden || Inline.IsFloater)
         {
            return new TextEmbeddedObjectMetrics(0, 0, 0);
         }
         else
         {
            return new TextEmbeddedObjectMetrics(Inline.BoundingBox.Width, Inline.BoundingBox.Height,
                                          Inline.BoundingBox.Height);
         }
      }

      #endregion

      /// <summary>
      /// Passes false so the copy shares this run's properties instead of building new ones from
      /// the new inline's style.
      /// </summary>
      public InlineObjectRun Clone(InlineBox inline)
      {
         InlineObjectRun alternate = new InlineObjectRun(inline, false);
         alternate.IsPositioned = this.IsPositioned;
         alternate.IsHidden = this.IsHidden;
         alternate.properties = this.properties;
         return alternate;
      }

      #region Column Work

      public void Position(double left, double top, double baseline, double gaugeBaseline, double gaugeHeight, FlowDirection paragraphDirection,
         TabStopCollection tabStops, IList<TextSpan<TextRun>> runSpans, TextLine textLine, ParagraphBox paragraph, LayoutDocument doc)
      {
         // Rich text needs the line context (tab stops, run spans, line and paragraph) set before
         // it is positioned.
         RichText richText = Inline as RichText;
         if(richText != null)
         {
            richText.CustomTabStops = tabStops;
            richText.RunSpans = runSpans;
            richText.TextLine = textLine;
            richText.Paragraph = paragraph;
         }
         Inline.Position(left, top, baseline, gaugeBaseline, gaugeHeight, paragraphDirection, doc);
      }

      #endregion
   }

   /// <summary>
   /// Holds the line values taken from the TextLine at construction. Later changes to the line are
   /// not reflected here.
   /// </summary>
   internal class FormattedLine
   {
      #region Fields

      #region Culture information fields

      private double actualBaseline;
      private double textTop;
      private double underlinePosition;
      private double underlineThickness;
      private TextRunProperties properties;
      private double baseline;
      private double markerBaseline;
      private double markerHeight;
      private double textBaseline;
      private double textHeight;

      #endregion

      #endregion

      #region Constructors

      #region Culture information constructors

      public FormattedLine(double actualBaseline, double textTop, double underlinePosition, double underlineThickness,
                           TextLine textLine, TextRunProperties properties)
      {
         ActualBaseline = actualBaseline;
         TextTop = textTop;
         UnderlinePosition = underlinePosition;
         UnderlineThickness = underlineThickness;
         Properties = properties;

         Baseline = textLine.Baseline;
         MarkerBaseline = textLine.MarkerBaseline;
         MarkerHeight = textLine.MarkerHeight;
         TextBaseline = textLine.TextBaseline;
         TextHeight = textLine.TextHeight;
      }

      #endregion

      #endregion

      #region Properties

      #region Culture information properties

      public double ActualBaseline
      {
         get { return this.actualBaseline; }
         private set { this.actualBaseline = value; }
      }

      public double TextTop
      {
         get { return textTop; }
         private set { textTop = value; }
      }

      public double UnderlinePosition
      {
         get { return underlinePosition; }
         private set { underlinePosition = value; }
      }

      public double UnderlineThickness
      {
         get { return underlineThickness; }
         private set { underlineThickness = value; }
      }

      public TextRunProperties Properties
      {
         get { return properties; }
         private set { properties = value; }
      }

      public double Baseline
      {
         get { return baseline; }
         private set { baseline = value; }
      }

      public double MarkerBaseline
      {
         get { return markerBaseline; }
         private set { markerBaseline = value; }
      }

      public double MarkerHeight
      {
         get { return markerHeight; }
         private set { markerHeight = value; }
      }

      public double TextBaseline
      {
         get { return textBaseline; }
         private set { textBaseline = value; }
      }

      public double TextHeight
      {
         get { return textHeight; }
         private set { textHeight = value; }
      }

      #endregion

      #endregion
   }

   internal static class ShapesWord
   {
      #region Public Methods

      /// <summary>
      /// The picture is registered as the shape-type source before its children are generated. A
      /// group replaces the source with itself before its own generator runs. Child types not
      /// listed here are skipped.
      /// </summary>
      public static void GenerateContent(Picture source, ParagraphBox paragraph, StyleSet flowProperties, LayoutDocument doc)
      {
         doc.ShapeTypeStorage.SetSource(source);

         foreach(DocumentFormat.OpenXml.OpenXmlElement child in source)
         {
            switch(child)
            {
               case DocumentFormat.OpenXml.Vml.Group groupProperty:
                  doc.ShapeTypeStorage.SetSource(groupProperty);
                  GroupShapeGenerator.GenerateContent(groupProperty, paragraph, flowProperties, doc);
                  break;

               case DocumentFormat.OpenXml.Vml.Line lineProperty:
                  LineShapeGenerator.GenerateContent(lineProperty, paragraph, flowProperties, doc);
                  break;

               case DocumentFormat.OpenXml.Vml.Rectangle rectangleProperty:
                  RectangleShapeGenerator.GenerateContent(rectangleProperty, paragraph, flowProperties, doc);
                  break;

               case DocumentFormat.OpenXml.Vml.RoundRectangle roundRectangleProperty:
                  RoundRectangleShapeGenerator.GenerateContent(roundRectangleProperty, paragraph, flowProperties, doc);
                  break;

               case DocumentFormat.OpenXml.Vml.Oval ovalSource:
                  OvalShapeGenerator.GenerateContent(ovalSource, paragraph, flowProperties, doc);
                  break;

               case DocumentFormat.OpenXml.Vml.Shape shapeSource:
                  ShapeGenerator.GenerateContent(shapeSource, paragraph, flowProperties, doc);
                  break;
            }
         }
      }

      #endregion
   }
}
