using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using System.Windows;
using System.Windows.Media;
using ADW = DocumentFormat.OpenXml.Drawing;
using Color = System.Windows.Media.Color;

namespace A
{
    /// <summary>
    /// Static class with no fields; each method works only from its arguments and the theme part
    /// reached through the PowerPointCore argument.
    /// </summary>
    internal static class YHD
    {
        /// <summary>
        /// Creates and returns a <see cref="Brush"/> object that renders a specified WordML color and saves it to specified setter collection.
        /// </summary>
        /// <param name="c">Source <see cref="DocumentFormat.OpenXml.Wordprocessing.Color"/> element.</param>
        /// <param name="setters">Setter collection.</param>
        /// <param name="o">WordML-to-XAML conversion options.</param>
        /// <returns>A <see cref="Brush"/> object.</returns>
        [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Impossible to reduce the number of types to which it is coupled.")]
        public static Brush A(DocumentFormat.OpenXml.Wordprocessing.Color c, YXC setters, PowerPointCore o)
        {
            // brush stays null until one of the two setter-adding paths assigns it inside the
            // Create call, so the returned brush is the same instance stored in the setter.
            SolidColorBrush brush = null;

            // default(Color) has all four channels zero, which is fully transparent black; it
            // reaches the result when Val is the sentinel or when neither the theme nor Val yields
            // a color.
            Color color = default(Color);
            if (c.Val != null && c.Val.HasValue)
            {
                // The sentinel check runs before any theme lookup, so a matching Val overrides a
                // ThemeColor on the same element.
                if (0 == string.CompareOrdinal(c.Val.Value, AXC.A))
                {
                    // Before adding, this passes the result of setters.Y for BWC.Q to setters.W
                    // with false; the new setter is then created with a third argument of true,
                    // unlike the ordinary path at the end of the method.
                    setters.W(setters.Y(BWC.Q), false);
                    setters.Setters.Add(FormattingSetter.Create(BWC.Q, brush = new SolidColorBrush(color), true));

                    return brush;
                }
            }

            bool valFromTheme = false;
            // ThemeColor is consulted only when the theme part, its ThemeElements and its
            // ColorScheme all exist; a missing link anywhere leaves valFromTheme false and falls
            // back to Val.
            if (c.ThemeColor != null && c.ThemeColor.HasValue)
            {
                ThemePart thePart = o.PresentationDocument.PresentationPart.ThemePart;
                if (thePart != null && thePart.Theme != null)
                {
                    if (thePart.Theme.ThemeElements != null)
                    {
                        if (thePart.Theme.ThemeElements.ColorScheme != null)
                        {
                            // get value from theme
                            // w:themeColor -> line, fillcolor, strokecolor, color
                            ThemeColorValues colorValue = o.GetMappedThemeColor(c.ThemeColor.Value);

                            // Each scheme child's local name is translated through G and compared
                            // with the mapped request. For example, a child named accent1 yields
                            // Accent1 and matches a request mapped to Accent1. The first match
                            // ends the loop.
                            foreach (DocumentFormat.OpenXml.OpenXmlElement colorMember in thePart.Theme.ThemeElements.ColorScheme.Elements())
                            {
                                DocumentFormat.OpenXml.Drawing.Color2Type theme2Color = colorMember as DocumentFormat.OpenXml.Drawing.Color2Type;
                                if (theme2Color != null)
                                {
                                    if (G(theme2Color.LocalName) == colorValue)
                                    {
                                        // A matching entry without a hex RGB value stops the
                                        // search, for example one defined only by a system color.
                                        // valFromTheme stays false, so Val decides the color
                                        // instead.
                                        if (theme2Color.RgbColorModelHex == null || theme2Color.RgbColorModelHex.Val == null || !theme2Color.RgbColorModelHex.Val.HasValue)
                                        {
                                            break;
                                        }

                                        valFromTheme = true;
                                        // The theme hex is adjusted by D using this element's
                                        // ThemeShade and ThemeTint; see D for the arithmetic.
                                        color = D(theme2Color.RgbColorModelHex.Val, c.ThemeShade, c.ThemeTint);
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            if (!valFromTheme)
            {
                // With no theme color and no Val, a brush of the transparent default color is
                // returned and no setter is added, so the caller gets a brush while the collection
                // stays unchanged.
                if (c.Val == null || !c.Val.HasValue)
                {
                    return new SolidColorBrush(color);
                }

                // Val is parsed only when the theme supplied nothing.
                color = TSC.ColorFromString(c.Val.Value);
            }

            // Ordinary path: a BWC.Q setter is added with Add rather than replacing an existing
            // entry, and the brush is returned.
            setters.Setters.Add(FormattingSetter.Create(BWC.Q, brush = new SolidColorBrush(color)));

            return brush;
        }

        /// <summary>
        /// Creates a <see cref="Brush"/> object that renders a specified WordML shading and saves it to specified setter collection.
        /// </summary>
        /// <param name="c">Source <see cref="Shading"/> element.</param>
        /// <param name="setters">Setter collection.</param>
        /// <param name="o">WordML-to-XAML conversion options.</param>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Impossible to reduce the complexity, this code is easy to understand.")]
        [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Impossible to reduce the number of types to which it is coupled.")]
        public static void B<TTarget>(Shading c, YXC setters, PowerPointCore o)  where TTarget:BWC
        {
            // Background half: valFromComplexFill records whether backColor holds a usable color,
            // taken from the theme fill, the Fill attribute or a system color fallback.
            bool valFromComplexFill = false;
            // backSysColor is captured from the matched theme entry so that a Fill equal to AXC.A
            // can fall back to it further down.
            ADW.SystemColor backSysColor = null;
            Color backColor = default(Color);
            // ThemeFill, together with ThemeFillShade and ThemeFillTint, drives the background,
            // behind the same chain of null checks on the theme part as in A.
            if (c.ThemeFill != null && c.ThemeFill.HasValue)
            {
                // get complex fill color from theme
                // w:themeFill -> shd
                ThemePart thePart = o.PresentationDocument.PresentationPart.ThemePart;
                if (thePart != null)
                {
                    if (thePart.Theme != null)
                    {
                        if (thePart.Theme.ThemeElements != null)
                        {
                            if (thePart.Theme.ThemeElements.ColorScheme != null)
                            {
                                // The requested fill name is mapped by the conversion options
                                // before it is compared with the scheme entries.
                                ThemeColorValues colorValue = o.GetMappedThemeColor(c.ThemeFill.Value);

                                foreach (DocumentFormat.OpenXml.OpenXmlElement colorMember in thePart.Theme.ThemeElements.ColorScheme.Elements())
                                {
                                    DocumentFormat.OpenXml.Drawing.Color2Type theme2Color = colorMember as DocumentFormat.OpenXml.Drawing.Color2Type;
                                    if (theme2Color != null)
                                    {
                                        if (G(theme2Color.LocalName) == colorValue)
                                        {
                                            // Unlike A, a matched entry that lacks a hex value
                                            // does not break out before its system color is read;
                                            // both are examined before the break.
                                            if (theme2Color.RgbColorModelHex != null && theme2Color.RgbColorModelHex.Val != null && theme2Color.RgbColorModelHex.Val.HasValue)
                                            {
                                                valFromComplexFill = true;
                                                backColor = D(theme2Color.RgbColorModelHex.Val, c.ThemeFillShade, c.ThemeFillTint);
                                            }

                                            if (theme2Color.SystemColor != null && theme2Color.SystemColor.Val != null)
                                            {
                                                backSysColor = theme2Color.SystemColor;
                                            }

                                            // The first matching scheme entry ends the search,
                                            // whether or not it supplied a color.
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Fill is read only when the theme yielded no hex color, so a theme fill always wins
            // over a literal fill.
            if (!valFromComplexFill)
            {
                if (c.Fill != null && c.Fill.HasValue)
                {
                    // A literal Fill other than AXC.A is parsed directly; a Fill equal to AXC.A
                    // turns to the theme system color instead.
                    if (0 != string.CompareOrdinal(c.Fill.Value, AXC.A))
                    {
                        backColor = TSC.ColorFromString(c.Fill.Value);
                        valFromComplexFill = true;
                    }
                    else if (backSysColor != null)
                    {
                        // H sets valFromComplexFill to false when the system color has no mapping,
                        // so no background is emitted. If the Fill attribute is absent, a captured
                        // system color is never used.
                        backColor = H(backSysColor.Val.Value, out valFromComplexFill);
                    }
                }
            }

            // Foreground half: mirrors the background half using ThemeColor, ThemeShade, ThemeTint
            // and the Color attribute.
            ADW.SystemColor foreSysColor = null;
            bool valFromComplexFillColor = false;
            Color foreColor = default(Color);
            if (c.ThemeColor != null && c.ThemeColor.HasValue)
            {
                // get complex fill color from theme
                // w:themeColor -> line, color
                ThemePart thePart = o.PresentationDocument.PresentationPart.ThemePart;
                if (thePart != null)
                {
                    if (thePart.Theme != null)
                    {
                        if (thePart.Theme.ThemeElements != null)
                        {
                            if (thePart.Theme.ThemeElements.ColorScheme != null)
                            {
                                ThemeColorValues colorValue = o.GetMappedThemeColor(c.ThemeColor.Value);

                                foreach (DocumentFormat.OpenXml.OpenXmlElement colorMember in thePart.Theme.ThemeElements.ColorScheme.Elements())
                                {
                                    DocumentFormat.OpenXml.Drawing.Color2Type theme2Color = colorMember as DocumentFormat.OpenXml.Drawing.Color2Type;
                                    // The type test and the name match are combined into one
                                    // condition here; the effect is the same as the nested form in
                                    // the background half.
                                    if (theme2Color != null && G(theme2Color.LocalName) == colorValue)
                                    {
                                        // The three nested checks together require a present hex
                                        // value before foreColor is set.
                                        if (theme2Color.RgbColorModelHex != null)
                                        {
                                            if (theme2Color.RgbColorModelHex.Val != null)
                                            {
                                                if (theme2Color.RgbColorModelHex.Val.HasValue)
                                                {
                                                    valFromComplexFillColor = true;
                                                    foreColor = D(theme2Color.RgbColorModelHex.Val, c.ThemeShade, c.ThemeTint);
                                                }
                                            }
                                        }

                                        if (theme2Color.SystemColor != null && theme2Color.SystemColor.Val != null)
                                        {
                                            foreSysColor = theme2Color.SystemColor;
                                        }

                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // The Color attribute is read only when the theme gave no foreground hex.
            if (!valFromComplexFillColor)
            {
                if (c.Color != null)
                {
                    if (c.Color.HasValue)
                    {
                        if (0 != string.CompareOrdinal(c.Color.Value, AXC.A))
                        {
                            foreColor = TSC.ColorFromString(c.Color.Value);
                            valFromComplexFillColor = true;
                        }
                        else if (foreSysColor != null)
                        {
                            // A Color equal to AXC.A falls back to the theme system color through
                            // H; an unmapped system color leaves the foreground unset.
                            foreColor = H(foreSysColor.Val.Value, out valFromComplexFillColor);
                        }
                    }
                }
            }

            // With an explicit pattern, only Nil and Clear (background) and Solid (foreground)
            // produce a brush. Any other pattern value emits nothing, discarding both computed
            // colors.
            if (c.Val != null && c.Val.HasValue)
            {
                Brush brush = null;
                switch (c.Val.Value)
                {
                    // flat
                    case ShadingPatternValues.Nil:
                    case ShadingPatternValues.Clear:
                        // Nil and Clear show the background color alone; when no background was
                        // resolved, no setter is added.
                        if (valFromComplexFill)
                        {
                            brush = new SolidColorBrush(backColor);
                        }

                        break;

                    // foreground color
                    case ShadingPatternValues.Solid:
                        // Solid paints the foreground color over everything. For example, with
                        // Val=Solid, Color resolving to red and Fill to white, the brush is red
                        // and the fill is ignored.
                        if (valFromComplexFillColor)
                        {
                            brush = new SolidColorBrush(foreColor);
                        }

                        break;
                }

                if (brush != null)
                {
                    // The setter targets TTarget on BWC.K and is always appended. C replaces an
                    // existing setter of this property and target type, so a later highlight
                    // overrides shading. If this method runs after C, a second entry is added
                    // instead.
                    setters.Setters.Add(FormattingSetter.Create<TTarget>(BWC.K, brush));
                }
            }
            else            
            {
                // Without a pattern attribute, the background is applied when known and the
                // foreground is never used.
                if (valFromComplexFill)
                {
                    setters.Setters.Add(FormattingSetter.Create<TTarget>(BWC.K, new SolidColorBrush(backColor)));
                }
            }
        }

        /// <summary>
        /// Creates a <see cref="Brush"/> object that renders a specified WordML highlight and saves it to specified setter collection.
        /// </summary>
        /// <param name="c">Source <see cref="Highlight"/> element.</param>
        /// <param name="setters">Setter collection.</param>
        public static void C<TTarget>(Highlight c, YXC setters)  where TTarget : BWC
        {
            // A highlight with no value leaves the collection untouched.
            if (c.Val == null || !c.Val.HasValue)
            {
                return;
            }

            // Alpha is fixed at 0xFF, so every highlight is opaque; the switch sets only R, G and
            // B.
            Color brushColor = default(Color);
            brushColor.A = 0xFF;
            bool valid = true;
            switch (c.Val.Value)
            {
                case HighlightColorValues.Black:
                    brushColor.R = 0x00;
                    brushColor.G = 0x00;
                    brushColor.B = 0x00;
                    break;
                case HighlightColorValues.Blue:
                    brushColor.R = 0x00;
                    brushColor.G = 0x00;
                    brushColor.B = 0xFF;
                    break;
                case HighlightColorValues.Cyan:
                    brushColor.R = 0x00;
                    brushColor.G = 0xFF;
                    brushColor.B = 0xFF;
                    break;
                case HighlightColorValues.Green:
                    brushColor.R = 0x00;
                    brushColor.G = 0xFF;
                    brushColor.B = 0x00;
                    break;
                case HighlightColorValues.Magenta:
                    brushColor.R = 0xFF;
                    brushColor.G = 0x00;
                    brushColor.B = 0xFF;
                    break;
                case HighlightColorValues.Red:
                    brushColor.R = 0xFF;
                    brushColor.G = 0x00;
                    brushColor.B = 0x00;
                    break;
                case HighlightColorValues.Yellow:
                    brushColor.R = 0xFF;
                    brushColor.G = 0xFF;
                    brushColor.B = 0x00;
                    break;
                case HighlightColorValues.White:
                    brushColor.R = 0xFF;
                    brushColor.G = 0xFF;
                    brushColor.B = 0xFF;
                    break;
                // The dark variants are not uniform: DarkBlue, DarkCyan and DarkRed use 0x8B,
                // DarkGreen uses 0x64, and DarkMagenta and DarkYellow use 0x80.
                case HighlightColorValues.DarkBlue:
                    brushColor.R = 0x00;
                    brushColor.G = 0x00;
                    brushColor.B = 0x8B;
                    break;
                case HighlightColorValues.DarkCyan:
                    brushColor.R = 0x00;
                    brushColor.G = 0x8B;
                    brushColor.B = 0x8B;
                    break;
                case HighlightColorValues.DarkGreen:
                    brushColor.R = 0x00;
                    brushColor.G = 0x64;
                    brushColor.B = 0x00;
                    break;
                case HighlightColorValues.DarkMagenta:
                    brushColor.R = 0x80;
                    brushColor.G = 0x00;
                    brushColor.B = 0x80;
                    break;
                case HighlightColorValues.DarkRed:
                    brushColor.R = 0x8B;
                    brushColor.G = 0x00;
                    brushColor.B = 0x00;
                    break;
                case HighlightColorValues.DarkYellow:
                    brushColor.R = 0x80;
                    brushColor.G = 0x80;
                    brushColor.B = 0x00;
                    break;
                // DarkGray at 0xA9 is lighter than the other dark variants, and LightGray at 0xD3
                // is lighter still.
                case HighlightColorValues.DarkGray:
                    brushColor.R = 0xA9;
                    brushColor.G = 0xA9;
                    brushColor.B = 0xA9;
                    break;
                case HighlightColorValues.LightGray:
                    brushColor.R = 0xD3;
                    brushColor.G = 0xD3;
                    brushColor.B = 0xD3;
                    break;
                // Any other value, including None, leaves valid false, so no brush is written and
                // an existing background setter stays as it was.
                default:
                    valid = false;
                    break;
            }

            if (valid)
            {
                SolidColorBrush brush = new SolidColorBrush(brushColor);
                // Linear scan for an existing background setter aimed at TTarget; only the first
                // match is changed. Every entry is cast to FormattingSetter, so a collection
                // holding any other setter type throws InvalidCastException here.
                for (int index = 0; index < setters.Setters.Count; ++index)
                {
                    FormattingSetter setter = (FormattingSetter)setters.Setters[index];
                    // The match is by property name, not by property identity, so any property
                    // sharing BWC.K's name qualifies.
                    if (setter.Property.Name == BWC.K.Name)
                    {
                        if (setter.TargetType == typeof(TTarget))
                        {
                            setter.Value = brush;
                            return;
                        }
                    }
                }

                // A new setter is appended only when no matching one was found.
                setters.Setters.Add(FormattingSetter.Create<TTarget>(BWC.K, brush));
            }
        }

        /// <summary>
        /// Creates and returns a <see cref="Brush"/> object that renders a specified WordML color.
        /// </summary>
        /// <param name="val">String representation of <see cref="DocumentFormat.OpenXml.Wordprocessing.Color"/>.</param>
        /// <param name="themeColor"><see cref="DocumentFormat.OpenXml.Wordprocessing.Color"/> value from theme.</param>
        /// <param name="themeShade">Hex value of shade to be applied to <paramref name="themeColor"/>.</param>
        /// <param name="themeTint">Hex value of tint to be applied to <paramref name="themeColor"/>.</param>
        /// <param name="currentColor">Graphical foreground at a point in the document reading flow.</param>
        /// <returns>A <see cref="Brush"/> object.</returns>
        public static Brush A(DocumentFormat.OpenXml.StringValue val, DocumentFormat.OpenXml.EnumValue<DocumentFormat.OpenXml.Wordprocessing.ThemeColorValues> themeColor, DocumentFormat.OpenXml.StringValue themeShade, DocumentFormat.OpenXml.StringValue themeTint, SolidColorBrush currentColor, PowerPointCore o)
        {
            // Sentinel handling comes first: a val equal to AXC.A yields the current foreground's
            // RGB, or black when there is none, and themeColor is ignored.
            if (val != null)
            {
                if (0 == string.CompareOrdinal(val, AXC.A))
                {
                    if (currentColor != null)
                    {
                        Color c = currentColor.Color;
                        // Color.FromRgb forces alpha to 0xFF, so the brush is opaque even if
                        // currentColor was translucent. For example, (A=0x80, R=0x10, G=0x20,
                        // B=0x30) becomes (0xFF, 0x10, 0x20, 0x30).
                        return new SolidColorBrush(Color.FromRgb(c.R, currentColor.Color.G, currentColor.Color.B));
                    }
                    else
                    {
                        return new SolidColorBrush(Color.FromRgb(0x00, 0x00, 0x00));
                    }
                }
            }

            // Unlike the element overload, this one adds no setter and returns a new brush on each
            // call.
            bool valFromTheme = false;
            Color color = default(Color);
            // themeColor is checked only for null; its mapped value is then compared through G
            // exactly as in the element overload.
            if (themeColor != null)
            {
                ThemePart thePart = o.PresentationDocument.PresentationPart.ThemePart;
                if (thePart != null)
                {
                    if (thePart.Theme != null)
                    {
                        if (thePart.Theme.ThemeElements != null)
                        {
                            if (thePart.Theme.ThemeElements.ColorScheme != null)
                            {
                                // get value from theme
                                // w:themeColor -> line, fillcolor, strokecolor
                                themeColor = o.GetMappedThemeColor(themeColor);

                                foreach (DocumentFormat.OpenXml.OpenXmlElement colorMember in thePart.Theme.ThemeElements.ColorScheme.Elements())
                                {
                                    DocumentFormat.OpenXml.Drawing.Color2Type theme2Color = colorMember as DocumentFormat.OpenXml.Drawing.Color2Type;
                                    if (theme2Color != null)
                                    {
                                        if (G(theme2Color.LocalName) == themeColor.Value)
                                        {
                                            // Either missing hex level ends the search without a
                                            // theme color, leaving val to decide.
                                            if (theme2Color.RgbColorModelHex == null)
                                            {
                                                break;
                                            }

                                            if (theme2Color.RgbColorModelHex.Val == null || !theme2Color.RgbColorModelHex.Val.HasValue)
                                            {
                                                break;
                                            }

                                            valFromTheme = true;
                                            color = YHD.D(theme2Color.RgbColorModelHex.Val, themeShade, themeTint);
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            if (!valFromTheme)
            {
                // With no val and no theme match, the result is the same as for the sentinel: the
                // current foreground's RGB, or opaque black.
                if (val == null)
                {
                    // to black
                    if (currentColor != null)
                    {
                        Color c = currentColor.Color;
                        return new SolidColorBrush(Color.FromRgb(c.R, currentColor.Color.G, currentColor.Color.B));
                    }
                    else
                    {
                        return new SolidColorBrush(Color.FromRgb(0x00, 0x00, 0x00));
                    }
                }

                // val is parsed only when the theme gave nothing.
                color = TSC.ColorFromString(val);
            }

            return new SolidColorBrush(color);
        }

        /// <summary>
        /// Returns hex color that corresponds to the source one transformed with specified shade and tint.
        /// </summary>
        /// <param name="sourceColor">Source color.</param>
        /// <param name="themeShade">Hex value of shade to be applied to <paramref name="sourceColor"/>.</param>
        /// <param name="themeTint">Hex value of tint to be applied to <paramref name="sourceColor"/>.</param>
        /// <returns>Hex color value.</returns>
        public static Color D(DocumentFormat.OpenXml.HexBinaryValue sourceColor, DocumentFormat.OpenXml.StringValue themeShade, DocumentFormat.OpenXml.StringValue themeTint)
        {
            // The hex source is parsed first. Shade is applied before tint, and each step converts
            // RGB to HSL and back.
            Color retVal = TSC.ColorFromString(sourceColor.Value);

            if (themeShade != null)
            {
                if (themeShade.HasValue)
                {
                    // The shade hex is read as a byte fraction: "BF" is 191, and 191/255 ≈ 0.749,
                    // so V is scaled to about three quarters. "FF" leaves V unchanged and "00"
                    // drives it to zero. Convert.ToUInt32 throws FormatException on text that is
                    // not hex.
                    double shadeValInPercentage = Convert.ToUInt32(themeShade.Value, 16) / 255.0;
                    TSC.SSC hslColor = TSC.RGBToHSL(retVal);
                    hslColor.V = hslColor.V * shadeValInPercentage;
                    retVal = TSC.HSLToRGB(hslColor);
                }
            }

            if (themeTint != null)
            {
                if (themeTint.HasValue)
                {
                    // The tint hex is read the same way: "99" is 153, and 153/255 = 0.6.
                    double tintValInPercentage = Convert.ToUInt32(themeTint.Value, 16) / 255.0;
                    TSC.SSC hslColor = TSC.RGBToHSL(retVal);
                    hslColor.Normalize(false);
                    // With a factor of 0.6, V becomes 0.6·V + 0.4, moving V 40% of the way toward
                    // 1. A factor of 1 leaves V unchanged and 0 sets it to 1.0. The blend is
                    // computed between Normalize(false) and Normalize(true).
                    hslColor.V = hslColor.V * tintValInPercentage + (1.0 - tintValInPercentage);
                    hslColor.Normalize(true);
                    retVal = TSC.HSLToRGB(hslColor);
                }
            }

            return retVal;
        }

        public static Color E(Color sourseColor, double valInPercentage)
        {
            // Same shade arithmetic as D, but the factor arrives as a fraction; 0.75 scales V by
            // three quarters. No Normalize calls surround it.
            TSC.SSC hslColor = TSC.RGBToHSL(sourseColor);
            hslColor.V = hslColor.V * valInPercentage;
            return TSC.HSLToRGB(hslColor);
        }

        public static Color F(Color sourseColor, double valInPercentage)
        {
            // Same tint arithmetic as D with a ready fraction; for example, 0.25 gives 0.25·V +
            // 0.75.
            TSC.SSC hslColor = TSC.RGBToHSL(sourseColor);
            hslColor.Normalize(false);
            hslColor.V = hslColor.V * valInPercentage + (1.0 - valInPercentage);
            hslColor.Normalize(true);
            return TSC.HSLToRGB(hslColor);
        }

        /// <summary>
        /// Converts representation of <see cref="DocumentFormat.OpenXml.StringValue"/> to <see cref="DocumentFormat.OpenXml.Wordprocessing.ThemeColorValues"/> value.
        /// </summary>
        /// <param name="value">String representation of <see cref="DocumentFormat.OpenXml.Wordprocessing.Color"/>.</param>
        /// <returns><see cref="DocumentFormat.OpenXml.Wordprocessing.ThemeColorValues"/> value.</returns>
        [SuppressMessage("Microsoft.Globalization", "CA1308:NormalizeStringsToUppercase", Justification = "Lower case corresponds to WordML specification.")]
        public static DocumentFormat.OpenXml.Wordprocessing.ThemeColorValues G(string value)
        {
            // None is returned for any name that neither the switch nor Enum.Parse recognises.
            ThemeColorValues themeColor = ThemeColorValues.None;
            // value must be non-null, because ToLowerInvariant is called on it. Matching ignores
            // case, so "Accent3" and "ACCENT3" both reach Accent3.
            string lowerCase = value.ToLowerInvariant();
            switch (lowerCase)
            {
                // Short scheme names and long WordprocessingML names are both accepted: dk1, dark1
                // and text1 map to Dark1, and lt1 and background1 map to Light1.
                case "dark1":
                case "dk1":
                case "text1":
                    themeColor = ThemeColorValues.Dark1;
                    break;
                case "lt1":
                case "background1":
                    themeColor = ThemeColorValues.Light1;
                    break;
                case "dark2":
                case "dk2":
                case "text2":
                    themeColor = ThemeColorValues.Dark2;
                    break;
                case "lt2":
                case "background2":
                    themeColor = ThemeColorValues.Light2;
                    break;
                case "accent1":
                    themeColor = ThemeColorValues.Accent1;
                    break;
                case "accent2":
                    themeColor = ThemeColorValues.Accent2;
                    break;
                case "accent3":
                    themeColor = ThemeColorValues.Accent3;
                    break;
                case "accent4":
                    themeColor = ThemeColorValues.Accent4;
                    break;
                case "accent5":
                    themeColor = ThemeColorValues.Accent5;
                    break;
                case "accent6":
                    themeColor = ThemeColorValues.Accent6;
                    break;
                case "hlink":
                case "hyperlink":
                    themeColor = ThemeColorValues.Hyperlink;
                    break;
                case "fhlin":
                case "followedhyperlink":
                    themeColor = ThemeColorValues.FollowedHyperlink;
                    break;
                // The short names tx1, tx2, bg1 and bg2 map to their own Text and Background
                // members, whereas text1 and background1 map to Dark1 and Light1.
                case "tx1":
                    themeColor = ThemeColorValues.Text1;
                    break;
                case "tx2":
                    themeColor = ThemeColorValues.Text2;
                    break;
                case "bg1":
                    themeColor = ThemeColorValues.Background1;
                    break;
                case "bg2":
                    themeColor = ThemeColorValues.Background2;
                    break;
                default:
                    // The fallback parses the original text ignoring case. The three caught
                    // exceptions are swallowed, so an unparsable name yields None.
                    try
                    {
                        Type t = typeof(ThemeColorValues);
                        object o = Enum.Parse(t, value, true);
                        themeColor = (ThemeColorValues)o;
                    }
                    catch (System.ArgumentException)
                    {
                    }
                    catch (System.OverflowException)
                    {
                    }
                    catch (System.InvalidCastException)
                    {
                    }

                    break;
                }
            return themeColor;
        }

        /// <summary>
        /// Converts representation of <see cref="ADW.SystemColorValues"/> to its corresponding <see cref="Color"/> value.
        /// </summary>
        /// <param name="systemColorValue"><see cref="ADW.SystemColorValues"/> value.</param>
        /// <returns>A <see cref="Nullable{T}"/> of <see cref="Color"/> that is corresponded to the <see cref="ADW.SystemColorValues"/> value.</returns>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Impossible to reduce the complexity, this code is easy to understand.")]
        public static Color? H(ADW.SystemColorValues systemColorValue)
        {
            // Each listed value maps to a WPF SystemColors property, which reflects the system
            // settings when read; values not listed fall through to null.
            switch (systemColorValue)
            {
                case DocumentFormat.OpenXml.Drawing.SystemColorValues.ActiveBorder:
                    return SystemColors.ActiveBorderColor;
                case DocumentFormat.OpenXml.Drawing.SystemColorValues.ActiveCaption:
                    return SystemColors.ActiveCaptionColor;
                case DocumentFormat.OpenXml.Drawing.SystemColorValues.ApplicationWorkspace:
                    return SystemColors.AppWorkspaceColor;
                case DocumentFormat.OpenXml.Drawing.SystemColorValues.Background:
                    return SystemColors.DesktopColor;
                case DocumentFormat.OpenXml.Drawing.SystemColorValues.ButtonFace:
                    return SystemColors.ControlColor;
                case DocumentFormat.OpenXml.Drawing.SystemColorValues.ButtonHighlight:
                    return SystemColors.ControlLightColor;
                case DocumentFormat.OpenXml.Drawing.SystemColorValues.ButtonShadow:
                    return SystemColors.ControlDarkColor;
                case DocumentFormat.OpenXml.Drawing.SystemColorValues.ButtonText:
                    return SystemColors.ControlTextColor;
                case DocumentFormat.OpenXml.Drawing.SystemColorValues.CaptionText:
                    return SystemColors.ActiveCaptionTextColor;
                case DocumentFormat.OpenXml.Drawing.SystemColorValues.GradientActiveCaption:
                    return SystemColors.GradientActiveCaptionColor;
                case DocumentFormat.OpenXml.Drawing.SystemColorValues.GradientInactiveCaption:
                    return SystemColors.GradientInactiveCaptionColor;
                case DocumentFormat.OpenXml.Drawing.SystemColorValues.GrayText:
                    return SystemColors.GrayTextColor;
                case DocumentFormat.OpenXml.Drawing.SystemColorValues.Highlight:
                    return SystemColors.HighlightColor;
                case DocumentFormat.OpenXml.Drawing.SystemColorValues.HighlightText:
                    return SystemColors.HighlightTextColor;
                case DocumentFormat.OpenXml.Drawing.SystemColorValues.HotLight:
                    return SystemColors.HotTrackColor;
                case DocumentFormat.OpenXml.Drawing.SystemColorValues.InactiveBorder:
                    return SystemColors.InactiveBorderColor;
                case DocumentFormat.OpenXml.Drawing.SystemColorValues.InactiveCaption:
                    return SystemColors.InactiveCaptionColor;
                case DocumentFormat.OpenXml.Drawing.SystemColorValues.InactiveCaptionText:
                    return SystemColors.InactiveCaptionTextColor;
                case DocumentFormat.OpenXml.Drawing.SystemColorValues.InfoBack:
                    return SystemColors.InfoColor;
                case DocumentFormat.OpenXml.Drawing.SystemColorValues.InfoText:
                    return SystemColors.InfoTextColor;
                case DocumentFormat.OpenXml.Drawing.SystemColorValues.Menu:
                    return SystemColors.MenuColor;
                case DocumentFormat.OpenXml.Drawing.SystemColorValues.MenuBar:
                    return SystemColors.MenuBarColor;
                case DocumentFormat.OpenXml.Drawing.SystemColorValues.MenuHighlight:
                    return SystemColors.MenuHighlightColor;
                case DocumentFormat.OpenXml.Drawing.SystemColorValues.MenuText:
                    return SystemColors.MenuTextColor;
                case DocumentFormat.OpenXml.Drawing.SystemColorValues.ScrollBar:
                    return SystemColors.ScrollBarColor;
                case DocumentFormat.OpenXml.Drawing.SystemColorValues.ThreeDDarkShadow:
                    // ThreeDDarkShadow shares ControlDarkColor with ButtonShadow, and ThreeDLight
                    // shares ControlLightColor with ButtonHighlight.
                    return SystemColors.ControlDarkColor;
                case DocumentFormat.OpenXml.Drawing.SystemColorValues.ThreeDLight:
                    return SystemColors.ControlLightColor;
                case DocumentFormat.OpenXml.Drawing.SystemColorValues.Window:
                    // Window returns the fixed Colors.White rather than a system color.
                    return Colors.White;
                case DocumentFormat.OpenXml.Drawing.SystemColorValues.WindowFrame:
                    return SystemColors.WindowFrameColor;
                case DocumentFormat.OpenXml.Drawing.SystemColorValues.WindowText:
                    return SystemColors.WindowTextColor;
            }

            return null;
        }

        public static Color H(ADW.SystemColorValues systemColorValue, out bool hasValue)
        {
            // Adapter for callers that need a flag: an unmapped value gives default(Color), with
            // all channels zero, and hasValue false.
            var result = H(systemColorValue);
            if (!result.HasValue)
            {
                hasValue = false;
                return default(Color);
            }

            hasValue = true;
            return result.Value;
        }

        /// <summary>
        /// Converts representation of <see cref="ADW.PresetColorValues"/> to its corresponding <see cref="Color"/> value.
        /// </summary>
        /// <param name="systemColorValue"><see cref="ADW.PresetColorValues"/> value.</param>
        /// <returns>A <see cref="Nullable{T}"/> of <see cref="Color"/> that is corresponded to the <see cref="ADW.PresetColorValues"/> value.</returns>
        public static Color? I(ADW.PresetColorValues systemColorValue)
        {
            try
            {
                // Looks up a public static Colors property whose name equals the enum member's
                // ToString, matched case-sensitively. When none exists, GetProperty returns null
                // and the GetValue call throws, which the catch turns into null.
                PropertyInfo p = typeof(System.Windows.Media.Colors).GetProperty(systemColorValue.ToString());
                return (Color)p.GetValue(null, null);
            }
            catch
            {
                return null;
            }
        }

        public static Color I(ADW.PresetColorValues systemColorValue, out bool hasValue)
        {
            // Same flag adapter as the H overload, applied to preset colors.
            var result = I(systemColorValue);
            if (!result.HasValue)
            {
                hasValue = false;
                return default(Color);
            }

            hasValue = true;
            return result.Value;
        }

        public static Color J(ADW.RgbColorModelPercentage color)
        {
            // Each channel portion is divided by 100000, so 50000 becomes 0.5 and 100000 becomes
            // 1.0 in scRGB.
            return Color.FromScRgb(100.0f, (int)color.RedPortion / 100000.0f, (int)color.GreenPortion / 100000.0f, (int)color.BluePortion / 100000.0f);
        }

        public static Color J(ADW.RgbColorModelHex color)
        {
            // The hex form goes through the same parser used for literal attribute colors.
            return TSC.ColorFromString(color.Val);
        }

        /// <summary>
        /// Fields left unset in the source become 0. LumValue is the only input for F, the field
        /// that D, E and F scale. The hue in 60000ths of a degree and the saturation and luminance
        /// in thousandths of a percent are brought to the 0..255 scale that HSLToRGB expects.
        /// </summary>
        public static Color J(ADW.HslColor color)
        {
            TSC.SSC hsl = new TSC.SSC();
            // The hue from TSC.Deg is rescaled from a 360 range to 255; a Deg result of 120 gives
            // 85.
            hsl.H = color.HueValue != null ? TSC.Deg(color.HueValue.Value) / 360.0 * 255.0 : 0;
            // For example, a SatValue of 50000 gives 50000 / 100000 · 255 = 127.5.
            hsl.S = color.SatValue != null ? color.SatValue.Value / 100000.0 * 255.0 : 0;
            // For example, a LumValue of 100000 gives 255 and 25000 gives 63.75.
            hsl.V = color.LumValue != null ? color.LumValue.Value / 100000.0 * 255.0 : 0;
            return TSC.HSLToRGB(hsl);
        }
    }
}
