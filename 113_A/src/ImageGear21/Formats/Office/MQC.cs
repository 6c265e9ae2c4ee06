/*
 * Turns a VML fill into a gradient element. NH builds a linear gradient from the fill's angle and
 * focus, and OH builds a radial one from its focus and focus position. Both get a sorted
 * offset-to-color table from PH before adding the stops, and the focus and direction decide
 * whether PH swaps the two end colors and their opacities. QH splits the "x,y" focus position
 * string. The IF and JF overrides create further instances for a given element, and only IF marks
 * its result as root.
 */
namespace ImageGear21.Formats.Office
{
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Media;
    using DocumentFormat.OpenXml;
    using DocumentFormat.OpenXml.Vml;
    using System.Diagnostics.CodeAnalysis;

    /// <summary>
    /// The fill effect.
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1501:AvoidExcessiveInheritance", Justification = "This inheritance has a good maintainability - shut up.")]
    internal class MQC : LQC
    {
        /// <summary>
        /// Private, so instances come only from this class's own methods: NH, OH, IF and JF.
        /// </summary>
        private MQC(JSD element)
            : base(element)
        {
        }

        /// <summary>
        /// Parses the specified fill element.
        /// </summary>
        /// <param name="fill">
        /// The fill element.
        /// </param>
        /// <param name="style">
        /// The shape style.
        /// </param>
        /// <param name="size">
        /// The shape size.
        /// </param>
        /// <param name="context">
        /// The vector context.
        /// </param>
        /// <returns>
        /// The fill brush.
        /// </returns>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Impossible to reduce the complexity, this code is easy to understand.")]
        public static JQC NH(Fill fill, Color? style, Size size, LXC context)
        {
            // Focus becomes a whole percentage, so a ZZC.G result of 0.5 gives 50 and -0.5 gives
            // -50. The comparisons below test these whole numbers.
            int focus = Convert.ToInt32(Math.Round(ZZC.G((string)fill.Focus, 0) * 100, 0));
            // A missing angle counts as 0, which the default branch turns into a vertical
            // top-to-bottom gradient.
            int angle = fill.Angle != null ? Convert.ToInt32(fill.Angle.Value) : 0;

            // Tells PH to swap the start and end colors and opacities; every branch of the switch
            // assigns it.
            bool isInverted;
            // Endpoints are fractions of the shape box. The named cases fix them directly: -135
            // runs from (0,0) to (1,1), and 270 runs from (1,0) to (0,0).
            double startX = 0, startY = 0, endX = 0, endY = 0;
            switch (angle)
            {
                case -135:
                    endX = 1;
                    endY = 1;
                    isInverted = focus == 0 || focus == 50;
                    break;

                case -90:
                case 90:
                    endX = 1;
                    isInverted = focus == 0 || focus == 50;
                    break;

                // -45 is the only case that inverts at focus 100 rather than 0; it runs from (1,0)
                // to (0,1).
                case -45:
                    startX = 1;
                    endY = 1;
                    isInverted = focus == 100 || focus == 50;
                    break;

                case 180:
                    startY = 1;
                    isInverted = focus == 0 || focus == 50;
                    break;

                case 270:
                    startX = 1;
                    isInverted = focus == 0 || focus == 50;
                    break;

                default:
                    // For an int angle, this test separates zero from nonzero values.
                    if (Math.Abs(angle) > 0.1)
                    {
                        // Positive angles are brought to at most 360 and then remapped. 30 becomes
                        // 60, 120 becomes 330, and 400 becomes 40 and then 50; exactly 360 is not
                        // reduced and maps to 90. Negative angles not matched above reach LQC.LH
                        // unchanged.
                        if (angle > 0)
                        {
                            if (angle > 360)
                            {
                                angle %= 360;
                            }

                            angle = angle < 90 ? (90 - angle) : (450 - angle);
                        }

                        // LQC.LH fills all four endpoints from the remapped angle and the shape
                        // size, replacing the zeros set above.
                        LQC.LH(angle, size.Width, size.Height, out startX, out startY, out endX, out endY);

                        isInverted = focus == 0 || focus == 50;
                    }
                    else
                    {
                        // A zero angle runs from (0,0) to (0,1) and inverts at focus 0 or -50
                        // instead of 50.
                        endY = 1;
                        isInverted = focus == 0 || focus == -50;
                    }

                    break;
            }

            // When isInverted is true, PH puts the fill's second color at stop 0.
            IDictionary<double, Color> colors = PH(fill, style, isInverted);
            MQC result = new MQC(context.BindingElement.SP.CreateElement(string.Empty, "linearGradient", WLD.B(1738)) as JSD);

            result.BG("x1", startX);
            result.BG("y1", startY);
            result.BG("x2", endX);
            result.BG("y2", endY);

            result.KH = "pad";

            // With focus at plus or minus 50 and only the two end stops, the gradient is mirrored.
            // The stop-0 color goes at 0 and 1 and the stop-1 color at 0.5, giving
            // start-end-start.
            if (Math.Abs(focus) == 50 && colors.Count == 2)
            {
                // The keys come from a SortedDictionary that always holds 0.0 and 1.0, so with two
                // entries keys[0] is 0.0 and keys[1] is 1.0.
                List<double> keys = new List<double>(colors.Keys);

                result.MH(0, colors[keys[0]]);
                result.MH(0.5, colors[keys[1]]);
                result.MH(1, colors[keys[0]]);
            }
            else
            {
                // Otherwise each stop is added at its own offset, in ascending order because the
                // dictionary is sorted.
                foreach (KeyValuePair<double, Color> color in colors)
                {
                    result.MH(color.Key, color.Value);
                }
            }

            result.EF(context, null);
            return result;
        }

        /// <summary>
        /// Parses the specified fill element.
        /// </summary>
        /// <param name="fill">
        /// The fill element.
        /// </param>
        /// <param name="style">
        /// The shape style.
        /// </param>
        /// <param name="context">
        /// The vector context.
        /// </param>
        /// <returns>
        /// The fill brush.
        /// </returns>
        public static JQC OH(Fill fill, Color? style, LXC context)
        {
            // Uses the same whole-percentage focus as NH; here focus 100 or -50 starts the
            // gradient inverted.
            int focus = Convert.ToInt32(Math.Round(ZZC.G((string)fill.Focus, 0) * 100, 0));
            bool isInverted = focus == 100 || focus == -50;
            double focusPositionX;
            double focusPositionY;
            // QH leaves both coordinates at 0 when the focus position is missing.
            QH((string)fill.FocusPosition, out focusPositionX, out focusPositionY);

            // The product of the coordinates, rounded to one decimal, flips the inversion when it
            // is 0 or 1. (0, 0.7) gives 0 and (1, 0.96) gives 1.0, so both flip; (0.5, 0.4) gives
            // 0.2 and does not. A missing focus position counts as (0,0), so it always flips.
            double focusPosition = Math.Round(focusPositionX * focusPositionY, 1);

            if (focusPosition == 0 || focusPosition == 1)
            {
                isInverted = !isInverted;
            }

            IDictionary<double, Color> colors = PH(fill, style, isInverted);
            MQC gradient = new MQC(context.BindingElement.SP.CreateElement(string.Empty, "radialGradient", WLD.B(1738)) as JSD);

            // The center gets the same focus coordinates as the focal point below.
            gradient.BG("cx", focusPositionX);
            gradient.BG("cy", focusPositionY);

            // The focal point is placed at the focus coordinates with a zero focal radius.
            // For example, (0.2, 0.6) gives fx 0.2, fy 0.6 and fr 0.
            gradient.BG("fx", focusPositionX);
            gradient.BG("fy", focusPositionY);
            gradient.BG("fr", 0);
            gradient.KH = "pad";

            // Unlike NH, there is no mirrored three-stop case: PH's stops are added as they are,
            // in ascending offset.
            foreach (KeyValuePair<double, Color> color in colors)
            {
                gradient.MH(color.Key, color.Value);
            }

            gradient.EF(context, null);
            return gradient;
        }

        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Impossible to reduce the complexity, this code is easy to understand.")]
        private static IDictionary<double, Color> PH(Fill fill, Color? defaultColor, bool isInverted)
        {
            // Sorted by offset so callers read stops in ascending order; offsets 0.0 and 1.0 are
            // always present.
            IDictionary<double, Color> result = new SortedDictionary<double, Color>();

            // When the fill has its own color, its ZZC.F result replaces the style color. The
            // start falls back to white when neither gives a color.
            if (fill.Color != null)
            {
                defaultColor = ZZC.F(fill.Color.Value);
            }

            Color startColor = defaultColor ?? Colors.White;
            // The second color defaults to the start color when Color2 is missing or ZZC.F gives
            // null, which yields a single-color fill.
            Color endColor = fill.Color2 != null ? ZZC.F(fill.Color2.Value) ?? startColor : startColor;

            double startOpacity;
            double endOpacity;
            // Inversion swaps the colors and also pairs Opacity2 with the start, so each opacity
            // stays with its own color.
            if (isInverted)
            {
                Color buffer = startColor;
                startColor = endColor;
                endColor = buffer;
                startOpacity = ZZC.H((string)fill.Opacity2);
                endOpacity = ZZC.H((string)fill.Opacity);
            }
            else
            {
                startOpacity = ZZC.H((string)fill.Opacity);
                endOpacity = ZZC.H((string)fill.Opacity2);
            }

            // Alpha is 255 times the opacity, truncated by the byte cast: 0.5 gives 127 and 1
            // gives 255.
            startColor.A = (byte)(255 * startOpacity);
            endColor.A = (byte)(255 * endOpacity);

            result[0.0] = startColor;
            result[1.0] = endColor;

            // Extra stops are read only when Colors is set. Each entry separated by ',' or ';'
            // must split on a single space into exactly a position and a color; otherwise it is
            // skipped.
            if (!string.IsNullOrEmpty(fill.Colors))
            {
                string[] colorParts = fill.Colors.Value.Split(new char[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries);

                foreach (string colorPart in colorParts)
                {
                    string[] data = colorPart.Split(' ');
                    if (data.Length == 2)
                    {
                        // Positions are rounded to two decimals, so 0.333 and 0.334 both land on
                        // 0.33 and the later entry wins. An entry at 0 or 1 replaces an end color,
                        // including its alpha.
                        double position = Math.Round(ZZC.G(data[0].Trim(), 0), 2);
                        Color? color = ZZC.F(data[1].Trim());

                        if (color != null)
                        {
                            result[position] = (Color)color;
                        }
                    }
                }

                // This runs only inside the Colors branch, so plain two-color fills keep their
                // alphas. When either end is translucent, every alpha is rebuilt from the opacity
                // difference and the offset. With start 1 and end 0.5, the difference is 0.5 and
                // the offset is 1 minus the key, giving 127 at 0, 63 at 0.5 and 0 at 1.
                if (startOpacity < 1 || endOpacity < 1)
                {
                    double opacityDifference = Math.Abs(startOpacity - endOpacity);
                    IDictionary<double, Color> adjustedColors = new SortedDictionary<double, Color>();

                    foreach (KeyValuePair<double, Color> color in result)
                    {
                        Color adjustedColor = color.Value;
                        double offset = startOpacity > endOpacity ? (1 - color.Key) : color.Key;

                        adjustedColor.A = (byte)(255 * opacityDifference * offset);
                        adjustedColors[color.Key] = adjustedColor;
                    }

                    result = adjustedColors;
                }
            }

            return result;
        }

        private static void QH(string focusPosition, out double x, out double y)
        {
            // Both coordinates default to 0. A string with no comma leaves y at 0, and parts after
            // the second are ignored.
            x = y = 0;
            if (string.IsNullOrEmpty(focusPosition))
            {
                return;
            }

            string[] data = focusPosition.Split(',');

            if (data.Length > 0)
            {
                x = ZZC.G(data[0].Trim(), 0);
            }

            if (data.Length > 1)
            {
                y = ZZC.G(data[1].Trim(), 0);
            }
        }

        /// <summary>
        /// Built like the gradient elements in NH and OH but with CF in place of the gradient name,
        /// and marked IsRoot; JF does the same with PF and leaves IsRoot unset.
        /// </summary>
        protected override JQC IF(OIE element)
        {
            return new MQC((element.CreateElement(string.Empty, CF, WLD.B(1738))) as JSD) { IsRoot = true };
        }

        protected override JQC JF(OIE element)
        {
            return new MQC(element.CreateElement(string.Empty, PF, WLD.B(1738)) as JSD);
        }
    }
}
