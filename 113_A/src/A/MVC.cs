#define CODE_ANALYSIS
using System;
using System.Globalization;
using System.Text;
using System.Windows;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Contracts;

namespace A
{
   internal class MVC
   {
   	public const string A = "nm";
      private const string Alphabet = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";
      /// <summary>
      /// Style starts as ListMarkerStyle.A, which makes L return at once. Alignment and Text have
      /// private setters used only here, so they stay Left and empty.
      /// </summary>
      public MVC()
      {
         Style = ListMarkerStyle.A;
         Alignment = TextAlignment.Left;
         Offset = 0.0;
         Text = string.Empty;
      }
      /// <summary>
      /// Thirteen values in descending order, including the subtractive steps 900, 400, 90, 40, 9
      /// and 4. ToRoman appends the RomanNumerals entry at the same index for each subtraction, so
      /// both arrays must keep the same length and order.
      /// </summary>
      private static int[] RomanValues = new int[] {
			1000,
			900,
			500,
			400,
			100,
			90,
			50,
			40,
			10,
			9,
			5,
			4,
			1};
      private static string[] RomanNumerals = new string[] {
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			""};
      private ListMarkerStyle style;
      private TextAlignment alignment;
      private double offset;
      private string text;
      public ListMarkerStyle Style
      {
         get { return style; }
         set { style = value; }
      }
      public TextAlignment Alignment
      {
         get { return alignment; }
         private set { alignment = value; }
      }
      /// <summary>
      /// L subtracts Offset from the first line's start in left-to-right text and adds it in
      /// right-to-left text.
      /// </summary>
      public double Offset
      {
         get { return offset; }
         set { offset = value; }
      }
      public string Text
      {
         get { return text; }
         private set { text = value; }
      }
      /// <summary>
      /// Maps an Open XML auto-number scheme to a label style; any scheme not listed falls back to
      /// ListMarkerStyle.K, which J formats as a plain number.
      /// </summary>
      public static ListMarkerStyle I(DocumentFormat.OpenXml.Drawing.TextAutoNumberSchemeValues scheme)
      {
         switch (scheme)
         {
            case DocumentFormat.OpenXml.Drawing.TextAutoNumberSchemeValues.AlphaLowerCharacterPeriod:
               return ListMarkerStyle.D;
            case DocumentFormat.OpenXml.Drawing.TextAutoNumberSchemeValues.AlphaLowerCharacterParenR:
               return ListMarkerStyle.C;
            case DocumentFormat.OpenXml.Drawing.TextAutoNumberSchemeValues.AlphaLowerCharacterParenBoth:
               return ListMarkerStyle.B;
            case DocumentFormat.OpenXml.Drawing.TextAutoNumberSchemeValues.AlphaUpperCharacterPeriod:
               return ListMarkerStyle.G;
            case DocumentFormat.OpenXml.Drawing.TextAutoNumberSchemeValues.AlphaUpperCharacterParenR:
               return ListMarkerStyle.F;
            case DocumentFormat.OpenXml.Drawing.TextAutoNumberSchemeValues.AlphaUpperCharacterParenBoth:
               return ListMarkerStyle.E;
            case DocumentFormat.OpenXml.Drawing.TextAutoNumberSchemeValues.RomanLowerCharacterPeriod:
               return ListMarkerStyle.N;
            case DocumentFormat.OpenXml.Drawing.TextAutoNumberSchemeValues.RomanLowerCharacterParenR:
               return ListMarkerStyle.M;
            case DocumentFormat.OpenXml.Drawing.TextAutoNumberSchemeValues.RomanLowerCharacterParenBoth:
               return ListMarkerStyle.L;
            case DocumentFormat.OpenXml.Drawing.TextAutoNumberSchemeValues.RomanUpperCharacterPeriod:
               return ListMarkerStyle.Q;
            case DocumentFormat.OpenXml.Drawing.TextAutoNumberSchemeValues.RomanUpperCharacterParenR:
               return ListMarkerStyle.P;
            case DocumentFormat.OpenXml.Drawing.TextAutoNumberSchemeValues.RomanUpperCharacterParenBoth:
               return ListMarkerStyle.O;
            case DocumentFormat.OpenXml.Drawing.TextAutoNumberSchemeValues.ArabicPeriod:
               return ListMarkerStyle.J;
            case DocumentFormat.OpenXml.Drawing.TextAutoNumberSchemeValues.ArabicParenR:
               return ListMarkerStyle.I;
            case DocumentFormat.OpenXml.Drawing.TextAutoNumberSchemeValues.ArabicParenBoth:
               return ListMarkerStyle.H;
            default:
               return ListMarkerStyle.K;
         }
      }
      /// <summary>
      /// Letter styles decrement number first because ToLetters is zero-based, so 1 gives a or A.
      /// Roman and arabic styles use number as given, and any other style, including K, falls to
      /// number.ToString(). Letter styles need number to be at least 1: 0 becomes -1, which C#
      /// splits into quotient 0 and remainder -1, an index outside the alphabet.
      /// </summary>
      public static string J(int number, ListMarkerStyle numberStyle)
      {
         switch (numberStyle)
         {
            case ListMarkerStyle.D:
               return ToLetters(--number, true) + "";
            case ListMarkerStyle.C:
               return ToLetters(--number, true) + "";
            case ListMarkerStyle.B:
               return "" + ToLetters(--number, true) + "";
            case ListMarkerStyle.G:
               return ToLetters(--number, false) + "";
            case ListMarkerStyle.F:
               return ToLetters(--number, false) + "";
            case ListMarkerStyle.E:
               return "" + ToLetters(--number, false) + "";
            case ListMarkerStyle.N:
               return ToRoman(number, true) + "";
            case ListMarkerStyle.M:
               return ToRoman(number, true) + "";
            case ListMarkerStyle.L:
               return "" + ToRoman(number, true) + "";
            case ListMarkerStyle.Q:
               return ToRoman(number, false) + "";
            case ListMarkerStyle.P:
               return ToRoman(number, false) + "";
            case ListMarkerStyle.O:
               return "" + ToRoman(number, false) + "";
            case ListMarkerStyle.J:
               return number + "";
            case ListMarkerStyle.I:
               return number + "";
            case ListMarkerStyle.H:
               return "" + number + "";
            default:
               return number.ToString();
         }
      }
      /// <summary>
      /// Scans from start while characters pass char.IsDigit, which accepts any Unicode decimal
      /// digit, and returns XAD.I of that run minus one. It returns -1 when start is at or past the
      /// end, when the first character is not a digit, or when XAD.I throws FormatException or
      /// OverflowException. For example, K("item12x", 4) takes "12" and returns XAD.I("12") - 1.
      /// </summary>
      public static int K(string value, int start)
      {
         int lastOffset = -1;
         for (int index = start; index < value.Length; index++)
         {
            if (!char.IsDigit(value[index]))
               break;
            // lastOffset is the last digit's position relative to start, so the run length is
            // lastOffset + 1.
            lastOffset = index - start;
         }
         if (lastOffset == -1)
            return -1;
         string digits = value.Substring(start, lastOffset + 1);
         try
         {
            return XAD.I(digits) - 1;
         }
         catch (FormatException)
         {
            return -1;
         }
         catch (OverflowException)
         {
            return -1;
         }
      }
      public void L(GWC paragraph, LPC properties, EED bulletFont, string bulletText, GXC context)
      {
         if (Style == ListMarkerStyle.A)
            return;
         ESC label = ESC.AG(paragraph.BindingElement.SP, "txt_lbl", context.Parent);
         LPC labelProperties;
         // Properties are taken, in order of priority, from the caller's properties, then the
         // paragraph style's O() result, then a new LPC(null) when the paragraph has no style.
         if (properties != null)
            labelProperties = properties;
         else
            labelProperties = paragraph.Style != null ? paragraph.Style.O() : new LPC(null);
         // With no bulletText, S is called here with the PPC.N value before the defaults below are
         // filled in, and again with PPC.O after them.
         if (bulletText == null)
            labelProperties.S(labelProperties.U(PPC.N), false);
         // For each of PPC.J, K, M and O whose U result is null, T is called with the paragraph;
         // only the PPC.O call passes true.
         if (labelProperties.U(PPC.J) == null)
            labelProperties.T<PPC>(paragraph, PPC.J, false);
         if (labelProperties.U(PPC.K) == null)
            labelProperties.T<PPC>(paragraph, PPC.K, false);
         if (labelProperties.U(PPC.M) == null)
            labelProperties.T<PPC>(paragraph, PPC.M, false);
         if (labelProperties.U(PPC.O) == null)
            labelProperties.T<PPC>(paragraph, PPC.O, true);
         FlowDirection direction = context.Parent.AB(labelProperties);
         bool leftToRight = direction == FlowDirection.LeftToRight;
         // For example, with Start 72 and Offset 18, x is 54 in left-to-right text and 90 in
         // right-to-left text.
         double x = leftToRight ? paragraph.FirstLineMetrics.Start - Offset : paragraph.FirstLineMetrics.Start + Offset;
         double y = paragraph.BoundingBox.G;
         double baseline = paragraph.FirstLineMetrics.MarkerBaseline;
         if (bulletText == null)
            labelProperties.S(labelProperties.U(PPC.O), false);
         OPC labelContent;
         // Picture labels pass bulletText to context.GB and need it to yield an ImagePart. The
         // picture is a square of the font size truncated to int, moved down to centre it on the
         // first line: a line height of 20 and a size of 12 add 4 to y.
         if (Style == ListMarkerStyle.R)
         {
            DocumentFormat.OpenXml.Packaging.ImagePart imagePart = context.GB(bulletText) as DocumentFormat.OpenXml.Packaging.ImagePart;
            int size = (int)bulletFont.FontSize;
            y += (paragraph.FirstLineMetrics.Height - size) / 2.0;
            MsoPicture picture = MsoPicture.Create(paragraph.BindingElement, imagePart.GetStream(), size, size, context.Parent);
            labelContent = picture;
         }
         else
            labelContent = OZC.AG(paragraph, bulletText, labelProperties);
         // The label is placed once at the unadjusted x and ZD is called. The switch then reads
         // label.BoundingBox.H as it stands after those calls and places the label again.
         label.QG(labelContent);
         label.CE(x, y, baseline, paragraph.BindingElement.SP.TN.O.F, paragraph.BindingElement.SP.TN.O.H, direction, context.Parent);
         label.ZD();
         // Center subtracts half of H in left-to-right text and adds it in right-to-left text.
         // Left adds H only in right-to-left text, and Right subtracts H only in left-to-right
         // text. Any other combination keeps the first placement.
         switch (Alignment)
         {
            case TextAlignment.Center:
               if (leftToRight)
                  label.CE(x - label.BoundingBox.H / 2, y, baseline, paragraph.BindingElement.SP.TN.O.F, paragraph.BindingElement.SP.TN.O.H, direction, context.Parent);
               else
                  label.CE(x + label.BoundingBox.H / 2, y, baseline, paragraph.BindingElement.SP.TN.O.F, paragraph.BindingElement.SP.TN.O.H, direction, context.Parent);
               break;
            case TextAlignment.Left:
               if (!leftToRight)
                  label.CE(x + label.BoundingBox.H, y, baseline, paragraph.BindingElement.SP.TN.O.F, paragraph.BindingElement.SP.TN.O.H, direction, context.Parent);
               break;
            case TextAlignment.Right:
               if (leftToRight)
                  label.CE(x - label.BoundingBox.H, y, baseline, paragraph.BindingElement.SP.TN.O.F, paragraph.BindingElement.SP.TN.O.H, direction, context.Parent);
               break;
         }
         // The placed label and this instance are passed to paragraph.ZH.
         paragraph.ZH(label, this, context.Parent);
      }
      /// <summary>
      /// Converts a zero-based number to bijective base 26. With q = number / 26 and r = number %
      /// 26, a q of 0 gives the single letter at r; otherwise the result is ToLetters(q - 1)
      /// followed by the letter at r. Worked: 0 gives A, 25 gives Z, 26 gives q 1 and r 0, hence
      /// AA, and 52 gives ToLetters(1) + A, hence BA. Lower case is applied per letter with the
      /// invariant culture.
      /// </summary>
      private static string ToLetters(int number, bool lowerCase)
      {
         string result = string.Empty;
         int quotient = number / "ABCDEFGHIJKLMNOPQRSTUVWXYZ".Length;
         int remainder = number % "ABCDEFGHIJKLMNOPQRSTUVWXYZ".Length;
         if (quotient == 0)
            return result + (lowerCase ? char.ToLower("ABCDEFGHIJKLMNOPQRSTUVWXYZ"[remainder], CultureInfo.InvariantCulture) : "ABCDEFGHIJKLMNOPQRSTUVWXYZ"[remainder]);
         else
            return ToLetters(quotient - 1, lowerCase) + ToLetters(remainder, lowerCase);
      }
      /// <summary>
      /// Zero returns early with a fixed string for each case, and values below 0 or above 3999
      /// come back as invariant-culture digits. Otherwise each RomanValues entry is subtracted as
      /// many times as it fits, appending the matching RomanNumerals entry each time; 1994, for
      /// example, takes 1000, 900, 90 and 4. Lower case lowers the whole built string with
      /// ToLowerInvariant.
      /// </summary>
      [SuppressMessage("Microsoft.Globalization", "CA1308:NormalizeStringsToUppercase", Justification = "ONE MORE M$ NONSENSE.")]
      private static string ToRoman(int number, bool lowerCase)
      {
         if (number == 0)
         {
            if (!lowerCase)
               return "";
            else
               return "";
         }
         if (number < 0 || number > 3999)
            return Convert.ToString(number, CultureInfo.InvariantCulture);
         StringBuilder builder = new StringBuilder();
         for (int index = 0; index < RomanValues.Length; index++)
         {
            while (number >= RomanValues[index])
            {
               number -= RomanValues[index];
               builder.Append(RomanNumerals[index]);
            }
         }
         if (!lowerCase)
            return builder.ToString();
         else
            return builder.ToString().ToLowerInvariant();
      }
   }
}
