using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using A;
using DocumentFormat.OpenXml.Drawing;

namespace A
{
    using System.Text;
    using DocumentFormat.OpenXml.Packaging;

    /// <summary>
    /// Holds the settings of one list marker and turns a list number into marker text. A style of
    /// ListMarkerStyle.A means no marker is drawn.
    /// </summary>
    internal class LUC
    {
        public const string A = "nm";
        private const string Alphabet = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";
        private ListMarkerStyle numberingStyle;
        private TextAlignment alignment;
        private double offset;
        private string text;

        /// <summary>
        /// RomanValues and RomanNumerals are parallel tables: entry i of one pairs with entry i of
        /// the other. The values must stay in descending order because ToRoman subtracts greedily
        /// from the first entry down.
        /// </summary>
        private static int[] RomanValues = new int[] { 1000, 900, 500, 400, 100, 90, 50, 40, 10, 9, 5, 4, 1 };
        private static string[] RomanNumerals = new string[] { WLD.B(8664), WLD.B(8667), WLD.B(8672), WLD.B(8675), WLD.B(8680), WLD.B(8683), WLD.B(8688), WLD.B(8691), WLD.B(8696), WLD.B(8699), WLD.B(8704), WLD.B(8707), WLD.B(8712) };

        /// <summary>
        /// A new instance has Style A, so L draws nothing until Style is changed. Alignment and
        /// Text have private setters and are assigned only here, so they stay Left and empty.
        /// </summary>
        public LUC()
        {
            this.Style = ListMarkerStyle.A;
            this.Alignment = TextAlignment.Left;
            this.Offset = 0;
            this.Text = string.Empty;
        }

        public ListMarkerStyle Style
        {
            get
            {
                return this.numberingStyle;
            }

            set
            {
                this.numberingStyle = value;
            }
        }

        public TextAlignment Alignment
        {
            get
            {
                return this.alignment;
            }

            private set
            {
                this.alignment = value;
            }
        }

        /// <summary>
        /// L moves the marker by Offset away from the first line's Start: it subtracts Offset for
        /// left-to-right text and adds it for right-to-left.
        /// </summary>
        public double Offset
        {
            get
            {
                return this.offset;
            }

            set
            {
                this.offset = value;
            }
        }

        public string Text
        {
            get
            {
                return this.text;
            }

            private set
            {
                this.text = value;
            }
        }

        /// <summary>
        /// Any scheme not listed here maps to ListMarkerStyle.K.
        /// </summary>
        public static ListMarkerStyle I(TextAutoNumberSchemeValues scheme)
        {
            // Each of the five families (lower and upper alpha, lower and upper Roman, Arabic)
            // maps to three styles: one each for the Period, ParenR and ParenBoth schemes. J
            // switches on the same fifteen styles.
            switch (scheme)
            {
                case TextAutoNumberSchemeValues.AlphaLowerCharacterPeriod: return ListMarkerStyle.D;
                case TextAutoNumberSchemeValues.AlphaLowerCharacterParenR: return ListMarkerStyle.C;
                case TextAutoNumberSchemeValues.AlphaLowerCharacterParenBoth: return ListMarkerStyle.B;
                case TextAutoNumberSchemeValues.AlphaUpperCharacterPeriod: return ListMarkerStyle.G;
                case TextAutoNumberSchemeValues.AlphaUpperCharacterParenR: return ListMarkerStyle.F;
                case TextAutoNumberSchemeValues.AlphaUpperCharacterParenBoth: return ListMarkerStyle.E;
                case TextAutoNumberSchemeValues.RomanLowerCharacterPeriod: return ListMarkerStyle.N;
                case TextAutoNumberSchemeValues.RomanLowerCharacterParenR: return ListMarkerStyle.M;
                case TextAutoNumberSchemeValues.RomanLowerCharacterParenBoth: return ListMarkerStyle.L;
                case TextAutoNumberSchemeValues.RomanUpperCharacterPeriod: return ListMarkerStyle.Q;
                case TextAutoNumberSchemeValues.RomanUpperCharacterParenR: return ListMarkerStyle.P;
                case TextAutoNumberSchemeValues.RomanUpperCharacterParenBoth: return ListMarkerStyle.O;
                case TextAutoNumberSchemeValues.ArabicPeriod: return ListMarkerStyle.J;
                case TextAutoNumberSchemeValues.ArabicParenR: return ListMarkerStyle.I;
                case TextAutoNumberSchemeValues.ArabicParenBoth: return ListMarkerStyle.H;
            }

            return ListMarkerStyle.K;
        }

        public static string J(int number, ListMarkerStyle scheme)
        {
            switch (scheme)
            {
                // The alphabetic styles pass number minus one because ToAlphabetic is zero-based,
                // so number 1 gives the first character of its letter string. This means number
                // must be at least 1 here.
                case ListMarkerStyle.D: return LUC.ToAlphabetic(number -= 1, true) + WLD.B(8327);
                case ListMarkerStyle.C: return LUC.ToAlphabetic(number -= 1, true) + WLD.B(15578);
                case ListMarkerStyle.B: return WLD.B(15581) + LUC.ToAlphabetic(number -= 1, true) + WLD.B(15578);
                case ListMarkerStyle.G: return LUC.ToAlphabetic(number -= 1, false) + WLD.B(8327);
                case ListMarkerStyle.F: return LUC.ToAlphabetic(number -= 1, false) + WLD.B(15578);
                case ListMarkerStyle.E: return WLD.B(15581) + LUC.ToAlphabetic(number -= 1, false) + WLD.B(15578);
                // Roman styles pass number unchanged; ToRoman handles 0 and values outside 1 to
                // 3999 itself.
                case ListMarkerStyle.N: return LUC.ToRoman(number, true) + WLD.B(8327);
                case ListMarkerStyle.M: return LUC.ToRoman(number, true) + WLD.B(15578);
                case ListMarkerStyle.L: return WLD.B(15581) + LUC.ToRoman(number, true) + WLD.B(15578);
                case ListMarkerStyle.Q: return LUC.ToRoman(number, false) + WLD.B(8327);
                case ListMarkerStyle.P: return LUC.ToRoman(number, false) + WLD.B(15578);
                case ListMarkerStyle.O: return WLD.B(15581) + LUC.ToRoman(number, false) + WLD.B(15578);
                // Arabic styles concatenate the int directly, so its digits come from int's
                // default string conversion.
                case ListMarkerStyle.J: return number + WLD.B(8327);
                case ListMarkerStyle.I: return number + WLD.B(15578);
                case ListMarkerStyle.H: return WLD.B(15581) + number + WLD.B(15578);
                default: return number.ToString();
            }
        }

        /// <summary>
        /// Reads the run of digits that begins at start and returns TSC.StringToInt of those digits minus
        /// one. It returns -1 when value[start] is not a digit, when start is at or past the end,
        /// or when the digits fail to parse or overflow.
        /// </summary>
        public static int K(string value, int start)
        {
            // last holds the offset from start of the last digit seen, so it stays -1 unless
            // value[start] is a digit. For "x12)" with start 1, it ends at 1 and the substring is
            // "12". start must not be negative, or value[index] throws.
            int last = -1;
            int index;

            for (index = start; index < value.Length; index++)
            {
                if (!char.IsDigit(value[index]))
                {
                    break;
                }

                last = index - start;
            }

            if (-1 == last)
            {
                return -1;
            }

            string digits = value.Substring(start, last + 1);

            // Only FormatException and OverflowException become -1; any other exception from
            // TSC.StringToInt still reaches the caller.
            try
            {
                // For the digits "12" this returns 11.
                return (TSC.StringToInt(digits)) - 1;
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

        /// <summary>
        /// When style is given it is used as markerStyle itself, so the W and X calls below act on
        /// the caller's object. Otherwise the result of paragraph.Style.S() is used, or a new
        /// YXC(null) when the paragraph has no style.
        /// </summary>
        public void L(XHD paragraph, YXC style, EED properties, string bulletText, CUC context)
        {
            // Returns before any marker element is created or attached.
            if (ListMarkerStyle.A == this.Style)
            {
                return;
            }

            OED marker = OED.GE(paragraph.BindingElement.SP, WLD.B(8532), context.K);
            YXC markerStyle = (style == null) ? ((paragraph.Style != null) ? paragraph.Style.S() : new YXC(null)) : style;

            // This W call and the one after GetEffectiveFlowDirection run only for a null
            // bulletText. The BWC.Q call comes after the direction has been read from markerStyle.
            if (null == bulletText)
            {
                markerStyle.W(markerStyle.Y(BWC.P), false);
            }

            // Each of BWC.L, M, O and Q that markerStyle lacks is filled from paragraph through X,
            // and only Q passes true. Values already present are left untouched.
            if (markerStyle.Y(BWC.L) == null)
            {
                markerStyle.X(paragraph, BWC.L, false);
            }

            if (markerStyle.Y(BWC.M) == null)
            {
                markerStyle.X(paragraph, BWC.M, false);
            }

            if (markerStyle.Y(BWC.O) == null)
            {
                markerStyle.X(paragraph, BWC.O, false);
            }

            if (markerStyle.Y(BWC.Q) == null)
            {
                markerStyle.X(paragraph, BWC.Q, true);
            }

            FlowDirection direction = context.K.GetEffectiveFlowDirection(markerStyle);

            bool isLeftToRight = FlowDirection.LeftToRight == direction;
            // For example, with Start 72 and Offset 18, left is 54 for left-to-right text and 90
            // for right-to-left.
            double left = isLeftToRight ? (paragraph.FirstLineMetrics.Start - this.Offset) : (paragraph.FirstLineMetrics.Start + this.Offset);
            double top = paragraph.BoundingBox.G;
            double baseline = paragraph.FirstLineMetrics.MarkerBaseline;

            if (null == bulletText)
            {
                markerStyle.W(markerStyle.Y(BWC.Q), false);
            }

            // A ListMarkerStyle.R picture marker is a square whose side is the font size truncated to an int,
            // centred vertically in the first line. For example, a line height of 20 and font size
            // 12.5 give a side of 12 and move top down by 4.
            if (ListMarkerStyle.R == this.Style)
            {
                ImagePart image = context.P(bulletText) as ImagePart;
                int width = (int)properties.FontSize, height = (int)properties.FontSize;
                top += (paragraph.FirstLineMetrics.Height - width) / 2d;
                UGD picture = UGD.GE(paragraph.BindingElement, image.GetStream(), width, height, context.K);
                marker.SE(picture);
            }
            else
            {
                // Every style other than R uses bulletText as the label, even when bulletText is
                // null.
                VHD label = VHD.GE(paragraph, bulletText, markerStyle);
                marker.SE(label);
            }

            // The marker is first placed at the unadjusted left and UC is called. The alignment
            // cases below therefore read marker.BoundingBox.H only after that call.
            marker.XC(left, top, baseline, paragraph.BindingElement.SP.TN.O.F, paragraph.BindingElement.SP.TN.O.H, direction, context.K);
            marker.UC();

            // Center subtracts half of marker.BoundingBox.H from left for left-to-right and adds
            // it for right-to-left. Left adds H only for right-to-left, and Right subtracts H only
            // for left-to-right. With left 54 and H 10, Center gives 49 left-to-right and 59
            // right-to-left. Other alignments keep the first placement.
            switch (this.Alignment)
            {
                case TextAlignment.Center:
                    if (isLeftToRight)
                    {
                        marker.XC(left - marker.BoundingBox.H / 2d, top, baseline, paragraph.BindingElement.SP.TN.O.F, paragraph.BindingElement.SP.TN.O.H, direction, context.K);
                    }
                    else
                    {
                        marker.XC(left + marker.BoundingBox.H / 2d, top, baseline, paragraph.BindingElement.SP.TN.O.F, paragraph.BindingElement.SP.TN.O.H, direction, context.K);
                    }

                    break;

                case TextAlignment.Left:
                    if (!isLeftToRight)
                    {
                        marker.XC(left + marker.BoundingBox.H, top, baseline, paragraph.BindingElement.SP.TN.O.F, paragraph.BindingElement.SP.TN.O.H, direction, context.K);
                    }

                    break;

                case TextAlignment.Right:
                    if (isLeftToRight)
                    {
                        marker.XC(left - marker.BoundingBox.H, top, baseline, paragraph.BindingElement.SP.TN.O.F, paragraph.BindingElement.SP.TN.O.H, direction, context.K);
                    }

                    break;
            }

            // The marker is passed on, together with this instance, only after its final
            // placement.
            paragraph.FG(marker, this, context.K);
        }

        /// <summary>
        /// number must be zero or more, since a negative remainder would index before the first
        /// character. Values of at least the string length recurse on quotient minus one and
        /// remainder. For example, a number equal to the length gives the first character twice.
        /// </summary>
        private static string ToAlphabetic(int number, bool lowerCase)
        {
            string result = string.Empty;
            // With n as the length of WLD.B(8540), a number of 2n+3 gives quotient 2 and remainder
            // 3. The result is then the character at index 1 followed by the one at index 3.
            int quotient = number / WLD.B(8540).Length, remainder = number % WLD.B(8540).Length;

            if (0 == quotient)
            {
                // Lower case is applied per character with the invariant culture, so the current
                // culture does not affect the result.
                return result + (lowerCase ? char.ToLower(WLD.B(8540)[remainder], System.Globalization.CultureInfo.InvariantCulture) : WLD.B(8540)[remainder]);
            }

            return LUC.ToAlphabetic(quotient - 1, lowerCase) + LUC.ToAlphabetic(remainder, lowerCase);
        }

        [SuppressMessage("Microsoft.Globalization", "CA1308:NormalizeStringsToUppercase", Justification = "ONE MORE M$ NONSENSE.")]
        private static string ToRoman(int number, bool lowerCase)
        {
            // 0 is handled before the range test because the loop below would build an empty
            // string for it.
            if (0 == number)
            {
                return lowerCase ? WLD.B(8596) : WLD.B(8593);
            }

            // Negative numbers and numbers above 3999 come back as plain invariant-culture digits;
            // for example, 4000 gives "4000".
            if ((number < 0) || (number > 3999))
            {
                return Convert.ToString(number, System.Globalization.CultureInfo.InvariantCulture);
            }

            StringBuilder result = new StringBuilder();

            // Greedy subtraction over the descending tables: 1994 takes 1000, 900, 90 and 4,
            // appending the RomanNumerals entries at indexes 0, 1, 5 and 11.
            for (int index = 0; index < RomanValues.Length; index++)
            {
                while (number >= RomanValues[index])
                {
                    number -= RomanValues[index];
                    result.Append(RomanNumerals[index]);
                }
            }

            // Lower case is produced by lowering the whole built string with the invariant
            // culture.
            return lowerCase ? result.ToString().ToLowerInvariant() : result.ToString();
        }
    }
}
