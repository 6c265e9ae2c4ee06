#define CODE_ANALYSIS

#region Using Directives

using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Text;
using System.Windows;
using DocumentFormat.OpenXml.Wordprocessing;
using Drarivan.ImageGearSdk;
using TextAlignment = System.Windows.TextAlignment;

#endregion

namespace A
{
   /// <summary>
   /// The numbering marker of a list paragraph (NumberingAssist under another map, moved out of
   /// InlineObjectRun.cs): J, L and M are its GetNumberingPlainText, DishOffCopy and GenerateContent.
   /// </summary>
   internal class SRC
   {
      #region Constants

      public const String MarkerName = "nm";
      private const String Alphabet = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";

      #endregion

      #region Public Constructors

      public SRC()
      {
         Style = RRC.Disc;
         Alignment = TextAlignment.Left;
         Offset = 0.0;
         Text = String.Empty;
         OwnerItem = null;
      }

      /// <summary>
      /// Text stays null when the level has no text value. ParseStyle then returns None, and
      /// GenerateContent draws nothing for it.
      /// </summary>
      public SRC(NumberingFormat numberingFormat, LevelText levelText, LevelJustification justification, double indentation)
      {
         if(null != levelText && null != levelText.Val && levelText.Val.HasValue)
         {
            Text = levelText.Val.Value;
         }

         Style = SRC.ParseStyle(numberingFormat, Text);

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

      public RRC Style { get; private set; }
      public TextAlignment Alignment { get; private set; }
      public double Offset { get; private set; }
      public String Text { get; private set; }
      public ParagraphMarker OwnerItem { get; private set; }

      #endregion

      #region Private Static Fields

      private static int[] ArrabicNumbers = { 1000, 900, 500, 400, 100, 90, 50, 40, 10, 9, 5, 4, 1 };
      private static string[] RomanLetters = { "M", "CM", "D", "CD", "C", "XC", "L", "XL", "X", "IX", "V", "IV", "I" };

      #endregion

      #region Public Methods

      public static string J(int index, RRC style)
      {
         // The alpha converter is zero-based, so item 1 is passed as 0 and maps to the first
         // letter. Roman gets the one-based index unchanged.
         switch(style)
         {
            case RRC.LowerAlpha:
               return SRC.GetAlphaNumberingAsString(index - 1, true);
            case RRC.UpperAlpha:
               return SRC.GetAlphaNumberingAsString(index - 1, false);
            case RRC.LowerRoman:
               return SRC.GetRomanNumberingAsString(index, true);
            case RRC.UpperRoman:
               return SRC.GetRomanNumberingAsString(index, false);

            default:
               return SRC.GetFormattedNumbering(index, style);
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
            return XAD.I(tid) - 1;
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
      public SRC L(ParagraphMarker item)
      {
         SRC alternate = new SRC();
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
      public void M(LXC paragraph, string text, WordCore doc)
      {
         if(RRC.None == Style)
            return;

         IQC box = IQC.GH(paragraph.BindingElement.SP, WLD.B(8532));

         DGD paragraphStyle = null;
         if(paragraph.Style != null)
            paragraphStyle = paragraph.Style.S();
         else
            paragraphStyle = new DGD(null);

         // When the marker is generated, the language entry is reset so it does not follow the
         // paragraph.
         if(null == text)
         {
            paragraphStyle.V(paragraphStyle.X(CQC.LanguageProperty), false);
         }
         // Inheritance only fills entries the style lacks. Values set explicitly on the style win
         // over the paragraph.
         if(null == paragraphStyle.X(DQC.O))
         {
            paragraphStyle.W<DQC>(paragraph, DQC.O, false);
         }
         if(null == paragraphStyle.X(DQC.J))
         {
            paragraphStyle.W<DQC>(paragraph, DQC.J, false);
         }
         if(null == paragraphStyle.X(DQC.K))
         {
            paragraphStyle.W<DQC>(paragraph, DQC.K, false);
         }
         if(null == paragraphStyle.X(DQC.M))
         {
            paragraphStyle.W<DQC>(paragraph, DQC.M, true);
         }

         // Create the object representing the number.
         FlowDirection directionality = doc.EB(paragraphStyle);
         bool directionalityIsLeftToRight = directionality == FlowDirection.LeftToRight;
         // The marker sits Offset before the first-line start, on the side the text flows from.
         // Example: LTR, start 72, Offset 18 gives 54. RTL gives 90.
         double markerStart = directionalityIsLeftToRight ? paragraph.FirstLineMetrics.Start - Offset : paragraph.FirstLineMetrics.Start + Offset;
         double markerTop = paragraph.BoundingBox.Y;
         double markerBaseline = paragraph.FirstLineMetrics.MarkerBaseline;

         CQC item = null;
         EDD metrics = null;
         System.Windows.Media.Brush markerBrush = null;
         switch(Style)
         {
            case RRC.Square:
               {
                  markerBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(0, 0, 0));

                  // Bullet sizes are fractions of the measured height of a sample string in the
                  // paragraph font: square 1/5, circle 1/6, disc 1/8, hollow square 1/2. The top
                  // is lifted from the baseline by a multiple of that size so the shape sits on
                  // the text's body.
                  metrics = doc.Formatter.J(null, WLD.B(8257), paragraphStyle);
                  metrics.Height /= 5;
                  // Size and position this object according to the metrics of the style being used.
                  markerTop += paragraph.FirstLineMetrics.Baseline - 2 * metrics.Height;

                  item = FJD.GH(paragraph.BindingElement.SP, null, new RZC(0, 0, metrics.Height, metrics.Height), markerBrush);
                  break;
               }

            case RRC.Circle:
               {
                  markerBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(0, 0, 0));

                  metrics = doc.Formatter.J(null, WLD.B(8257), paragraphStyle);
                  metrics.Height /= 6;

                  // Size and position this object according to the metrics of the style being used.
                  markerTop += paragraph.FirstLineMetrics.Baseline -
                              (2 * metrics.Height);

                  // Ellipses are shifted one diameter further along the text direction from
                  // markerStart. The rectangles are instead created at the origin and placed only
                  // by box.Position.
                  item = GJD.GH(paragraph.BindingElement.SP, null,
                                    directionalityIsLeftToRight ? markerStart + metrics.Height : markerStart - metrics.Height,
                                    markerTop, metrics.Height, metrics.Height);

                  item.RF = ((System.Windows.Media.SolidColorBrush)markerBrush).Color;
                  item.UF = null;
                  break;
               }

            case RRC.Disc:
               {
                  markerBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(0, 0, 0));

                  metrics = doc.Formatter.J(null, WLD.B(8257), paragraphStyle);
                  metrics.Height /= 8;

                  // Size and position this object according to the metrics of the style being used.
                  markerTop += paragraph.FirstLineMetrics.Baseline - 3 * metrics.Height;

                  item = GJD.GH(paragraph.BindingElement.SP, null,
                                    directionalityIsLeftToRight ? markerStart + metrics.Height : markerStart - metrics.Height,
                                    markerTop, metrics.Height, metrics.Height);

                  item.UF = ((System.Windows.Media.SolidColorBrush)markerBrush).Color;
                  break;
               }

            case RRC.HollowSquare:
               {
                  markerBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(0, 0, 0));

                  metrics = doc.Formatter.J(null, WLD.B(8257), paragraphStyle);
                  metrics.Height /= 2;

                  // Size and position this object according to the metrics of the style being used.
                  markerTop += paragraph.FirstLineMetrics.Baseline - metrics.Height;

                  item = FJD.GH(paragraph.BindingElement.SP, null, new RZC(0, 0, metrics.Height, metrics.Height), null);
                  item.RF = ((System.Windows.Media.SolidColorBrush)markerBrush).Color;
                  break;
               }

            default:
               {
                  if(null == text)
                  {
                     paragraphStyle.V(paragraphStyle.X(DQC.M), false);
                  }
                  string markerText = text;
                  if(null == text)
                  {
                     markerText = GetNumberingText(Text);
                  }
                  item = MKD.GH(paragraph, markerText, paragraphStyle);
                  break;
               }
         }

         // Guards against a create call returning null, so no empty box is attached.
         if(null == item)
            return;

         OTD blockProperties = paragraph.BindingElement.SP.TN.O;

         // Place in location the same line as the beginning of the item it represents and for metrics
         // matching that item as well (if nothing was found above).
         box.Add(item);
         // The box is positioned and committed first so its width is known. The alignment step
         // below needs that width to re-place the marker.
         box.ME(markerStart, markerTop, markerBaseline, blockProperties.F, blockProperties.H, directionality, doc);
         box.IE();

         // Alignment is left by default, so if no values match, nothing happens.
         switch(Alignment)
         {
            case TextAlignment.Center:
               // Because the markerStart is moved as a result of the directionality changing, we need to account for this.
               if(directionalityIsLeftToRight)
               {
                  // Center shifts the box by half its width. Example: start 100, width 20 gives 90
                  // in LTR and 110 in RTL.
                  box.ME(markerStart - (box.BoundingBox.Width / 2), markerTop, markerBaseline, blockProperties.F,
                                blockProperties.H, directionality, doc);
               }
               else
               {
                  box.ME(markerStart + (box.BoundingBox.Width / 2), markerTop, markerBaseline, blockProperties.F,
                                blockProperties.H, directionality, doc);
               }
               break;
            case TextAlignment.Left:
               // Because the markerStart is moved as a result of the directionality changing, we need to account for this.
               if(!directionalityIsLeftToRight)
               {
                  // In RTL, markerStart is on the other edge of the box, so left alignment moves
                  // it by the full width.
                  box.ME(markerStart + box.BoundingBox.Width, markerTop, markerBaseline, blockProperties.F, blockProperties.H,
                                directionality, doc);
               }
               break;
            case TextAlignment.Right:
               // Because the markerStart is moved as a result of the directionality changing, we need to account for this.
               if(directionalityIsLeftToRight)
               {
                  box.ME(markerStart - box.BoundingBox.Width, markerTop, markerBaseline, blockProperties.F, blockProperties.H,
                                directionality, doc);
               }
               break;
         }

         paragraph.XJ(box, this, doc);
      }

      #endregion

      #region Private Static Methods

      [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Impossible to reduce complexity.")]
      private static RRC ParseStyle(NumberingFormat numberingFormat, String levelText)
      {
         RRC res = RRC.None;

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
               res = RRC.Disc;

               switch(levelText)
               {
                  case "o":
                     res = RRC.Circle;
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
                              res = RRC.Square;
                              break;
                           case 0xF06F:
                           case 0xF070:
                           case 0xF071:
                           case 0xF072:
                           case 0xF07F:
                           case 0xF0A8:
                           case 0xF0F9:
                           case 0xF0FA:
                              res = RRC.HollowSquare;
                              break;
                           case 0xF06D:
                           case 0xF0A1:
                           case 0xF0A2:
                           case 0xF0A3:
                           case 0xF0A6:
                              res = RRC.Circle;
                              break;
                           default:
                              res = RRC.Disc;
                              break;
                        }
                     }
                     break;
               }
               break;
            case NumberFormatValues.Chicago:
               res = RRC.Chicago;
               break;
            case NumberFormatValues.Decimal:
               res = RRC.Decimal;
               break;
            case NumberFormatValues.DecimalFullWidth:
               res = RRC.DecimalFullWidth;
               break;
            case NumberFormatValues.DecimalFullWidth2:
               res = RRC.DecimalFullWidth2;
               break;
            case NumberFormatValues.DecimalHalfWidth:
               res = RRC.DecimalHalfWidth;
               break;
            case NumberFormatValues.DecimalEnclosedCircle:
            case NumberFormatValues.DecimalEnclosedCircleChinese:
               res = RRC.DecimalEnclosedCircle;
               break;
            case NumberFormatValues.DecimalEnclosedFullstop:
               res = RRC.DecimalEnclosedFullstop;
               break;
            case NumberFormatValues.DecimalEnclosedParen:
               res = RRC.DecimalEnclosedParen;
               break;
            case NumberFormatValues.DecimalZero:
               res = RRC.DecimalLeadingZero;
               break;
            case NumberFormatValues.Hex:
               res = RRC.Hex;
               break;
            case NumberFormatValues.LowerRoman:
               res = RRC.LowerRoman;
               break;
            case NumberFormatValues.UpperRoman:
               res = RRC.UpperRoman;
               break;
            case NumberFormatValues.LowerLetter:
               res = RRC.LowerAlpha;
               break;
            case NumberFormatValues.UpperLetter:
               res = RRC.UpperAlpha;
               break;
            case NumberFormatValues.RussianLower:
               res = RRC.RussianLower;
               break;
            case NumberFormatValues.RussianUpper:
               res = RRC.RussianUpper;
               break;
            case NumberFormatValues.NumberInDash:
               res = RRC.NumberInDash;
               break;
            // Formats with no mapping here are drawn as a disc rather than a number.
            default:
               res = RRC.Disc;
               break;
         }

         return res;
      }

      /// <summary>
      /// Bijective base-N over the letters in the resource string, where N is its length. When
      /// index is N or more, the quotient and the remainder are converted separately and joined.
      /// The quotient counts from one, so it is lowered by one for its recursion, which uses the
      /// same letter table.
      /// </summary>
      private static string GetAlphaNumberingAsString(int index, bool isLowerCase)
      {
         string letters = WLD.B(8540);
         string result = string.Empty;
         int quotient = index / letters.Length;
         int remainder = index % letters.Length;

         if(0 == quotient)
         {
            // Only lowercasing is applied here, so the uppercase form is the letters exactly as
            // stored in the resource.
            return result + (isLowerCase ? char.ToLower(letters[remainder], CultureInfo.InvariantCulture) : letters[remainder]);
         }

         return GetAlphaNumberingAsString(quotient - 1, isLowerCase) + GetAlphaNumberingAsString(remainder, isLowerCase);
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

      private static string GetFormattedNumbering(int index, RRC style)
      {
         string format = null;
         switch(style)
         {
            case RRC.DecimalEnclosedFullstop:
               format = WLD.B(8599);
               break;
            case RRC.DecimalEnclosedCircle:
            case RRC.DecimalEnclosedParen:
               format = WLD.B(8608);
               break;
            case RRC.DecimalLeadingZero:
               format = WLD.B(8619);
               break;
            case RRC.Hex:
               format = WLD.B(8632);
               break;
            case RRC.NumberInDash:
               format = WLD.B(8643);
               break;
            default:
               format = WLD.B(8654);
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
      // to a parent level is replaced by the decimal number of the ancestor item at that level.
      private string GetNumberingText(string levelText)
      {
         if(string.IsNullOrEmpty(levelText))
         {
            // With no level text the marker is just the item's number in this style. OwnerItem
            // must be set here, which holds only for copies made by DishOffCopy.
            return J(OwnerItem.Index, Style);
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
               format = format.Replace(WLD.B(8661) + Convert.ToString(numberIndex + 1, CultureInfo.InvariantCulture), WLD.B(8654));
               if(numberIndex == OwnerItem.Root.Level)
               {
                  format = string.Format(CultureInfo.InvariantCulture, format, J(OwnerItem.Index, Style));
                  replaced = true;
                  break;
               }
               if(numberIndex < OwnerItem.Root.Level)
               {
                  // Parent levels are always rendered as decimal, whatever this level's style is.
                  // The parent items are walked up to the one of the referenced level; the root's own
                  // Number is used when there is none.
                  ParagraphMarker parentItem = OwnerItem.Root.ParentItem;
                  while(parentItem != null && parentItem.Root.Level > numberIndex)
                  {
                     parentItem = parentItem.Root.ParentItem;
                  }
                  format = string.Format(CultureInfo.InvariantCulture, format,
                     J(parentItem != null ? parentItem.Index : OwnerItem.Root.G, RRC.Decimal));
                  replaced = true;
               }
            }
            // The next search starts after the old position because format may have shrunk or
            // grown after the replacement.
            start = format.IndexOf('%', start + 1);
         }

         if(!replaced)
         {
            return J(OwnerItem.Index, Style);
         }

         return format;
      }

      #endregion
   }
}
