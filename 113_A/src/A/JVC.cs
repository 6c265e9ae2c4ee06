/*
 * Turns WordprocessingML color, shading and highlight settings into WPF brushes, which are either
 * added as setters to a DGD style or returned to the caller. The color and shading methods share
 * one lookup pattern. They pass the requested theme color through the DB method of the WordCore
 * argument and walk the theme's color scheme. Each Color2Type element is matched by handing its
 * element name to D, and a match yields its hex RGB through YHD.D with the shade and tint. When no
 * theme entry supplies a color they fall back to the literal value parsed by JDD.I, or for shading
 * to a system color through E. D keeps a static name table built on its first call and reused
 * afterwards, while F compares brushes, G reads a named WPF color by reflection and H turns a
 * percentage pattern into its number.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Windows;
using System.Windows.Media;

namespace A {

#pragma warning disable CA1724

    /// <summary>
    /// A static set of methods to manipulate colors.
    /// </summary>
    internal static class JVC {

        /// <summary>
        /// Lookup of lower case theme color names, filled on first use.
        /// </summary>
        private static Dictionary<string, DocumentFormat.OpenXml.Wordprocessing.ThemeColorValues> themeColorNames;

        /// <summary>
        /// Gets a SolidColorBrush based on the parameters passed.
        /// </summary>
        /// <param name="color">The text color to base the brush on.</param>
        /// <param name="style">Corresponding style (in this case TextBlock).</param>
        /// <param name="implementationClass">Conversion from FlowDocument to Presentation.</param>
        /// <returns>A SolidColorBrush based on the parameters passed.</returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Impossible to reduce the number of types to which it is coupled.")]
        public static Brush A(DocumentFormat.OpenXml.Wordprocessing.Color color, DGD style, WordCore implementationClass) {
            // brush stays null until a setter is built; both the early branch and the final branch
            // assign it inline while adding the setter, so the returned brush is the same object
            // the style holds.
            Brush brush = null;
            // col starts as the default Color, with all four channels zero, so any path that never
            // assigns col produces a brush of that zero color.
            var col = new System.Windows.Media.Color();

            // When the value equals UTC.A, neither the theme nor the literal parsing runs.
            // Whatever style.X returns for DQC.O is passed to style.V with false. A setter holding
            // a brush of the still-zero col is then added with a third argument of true, which the
            // other setter in this method does not pass.
            if (color.Val != null && color.Val.HasValue && string.CompareOrdinal(color.Val.Value, UTC.A) == 0) {
                style.V(style.X(DQC.O), false);
                style.Setters.Add(BHD.F(DQC.O, brush = new System.Windows.Media.SolidColorBrush(col), true));
                // Returning here skips the theme lookup entirely, so a theme color on the same
                // element has no effect in this case.
                return brush;
            }

            // themeColorFound decides between the theme RGB and the literal value further down; it
            // becomes true only when a matching scheme entry also carries a hex value.
            bool themeColorFound = false;
            if (color.ThemeColor != null && color.ThemeColor.HasValue) {
                // The package may have no ThemePart, or the theme may lack elements or a color
                // scheme; the null checks then skip the lookup and the literal value decides.
                var themePart = implementationClass.WordDocument.MainDocumentPart.ThemePart;
                if (themePart?.Theme != null && themePart.Theme.ThemeElements != null) {
                    if (themePart.Theme.ThemeElements.ColorScheme != null) {
                        // The requested theme value is passed through DB once, before the loop, so
                        // every scheme entry is compared against that same result.
                        var themeColor = implementationClass.DB(color.ThemeColor.Value);
                        // Scheme children are visited in document order; the as-cast turns any
                        // child that is not a Color2Type into null, which the next check skips,
                        // and the first entry whose name D turns into the same value wins.
                        foreach (var element in themePart.Theme.ThemeElements.ColorScheme.Elements()) {
                            var encoding = element as DocumentFormat.OpenXml.Drawing.Color2Type;
                            if (encoding != null) {
                                if (D(encoding.LocalName) == themeColor) {
                                    // A matching entry without a hex value stops the search with
                                    // themeColorFound still false, so the literal value is used
                                    // instead; this method never looks at a system color on the
                                    // entry.
                                    if (encoding.RgbColorModelHex == null || encoding.RgbColorModelHex.Val == null || !encoding.RgbColorModelHex.Val.HasValue)
                                        break;
                                    themeColorFound = true;
                                    // YHD.D receives the hex value together with the element's
                                    // ThemeShade and ThemeTint, and its result, not the raw hex,
                                    // becomes the color.
                                    col = YHD.D(encoding.RgbColorModelHex.Val, color.ThemeShade, color.ThemeTint);
                                    break;
                                }
                            }
                        }
                    }
                }
            }

            // No theme color was found. If there is no literal value either, a brush of the zero
            // col is returned and no setter is added to the style; this is the only path here that
            // leaves the style unchanged.
            if (themeColorFound == false) {
                if (color.Val == null || !color.Val.HasValue)
                    return new System.Windows.Media.SolidColorBrush(col);

                // JDD.I parses the literal value; this runs only when the theme produced no color,
                // so a theme color takes priority over Val.
                col = JDD.I(color.Val.Value);
            }

            // The setter is added rather than replacing an existing one, and the same brush is
            // returned to the caller.
            style.Setters.Add(BHD.F(DQC.O, brush = new System.Windows.Media.SolidColorBrush(col)));
            return brush;
        }

        /// <summary>
        /// Sets or adds a background brush in the provided style based on the shading provided in the parameters.
        /// </summary>
        /// <typeparam name="T">The type bound for the TargetType of the style.</typeparam>
        /// <param name="shading">The shading element which defines the background.</param>
        /// <param name="style">The style to be modified or added to.</param>
        /// <param name="b">Conversion from general classes to OpenXml ones.</param>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Impossible to reduce the complexity, this code is easy to understand.")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Impossible to reduce the number of types to which it is coupled.")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1505:AvoidUnmaintainableCode", Justification = "This is easily mainatainable.")]
        public static void B<T>(DocumentFormat.OpenXml.Wordprocessing.Shading shading, DGD style, WordCore b) where T : DQC {
            // Two separate colors are resolved: backCol, the fill behind the pattern, and col, the
            // pattern's foreground. fillFound and colorFound record whether each was actually
            // supplied, because the pattern step below treats a missing color differently from a
            // found one.
            bool fillFound = false;
            // systemColor holds the system color of the matched theme entry; it is used only as a
            // fallback when the literal value equals UTC.A.
            DocumentFormat.OpenXml.Drawing.SystemColor systemColor = null;

            var backCol = new System.Windows.Media.Color();
            // First pass for the fill: the theme fill, searched in the theme color scheme the same
            // way A searches for the text color.
            if (shading.ThemeFill != null) {
                if (shading.ThemeFill.HasValue) {
                    // find corresponding brush
                    var themePart = b.WordDocument.MainDocumentPart.ThemePart;
                    if (themePart != null && themePart.Theme != null) {
                        if (themePart.Theme.ThemeElements != null) {
                            if (themePart.Theme.ThemeElements.ColorScheme != null) {
                                // ThemeFill goes through DB before the loop and is compared with
                                // each entry's name after that name passes through D.
                                var themeFill = b.DB(shading.ThemeFill.Value);
                                foreach (var element in themePart.Theme.ThemeElements.ColorScheme.Elements()) {
                                    var encoding = element as DocumentFormat.OpenXml.Drawing.Color2Type;
                                    if (encoding != null) {
                                        // On a match, the hex value gives backCol when present,
                                        // and a system color on the same entry is remembered
                                        // separately. The loop ends in both cases, so only the
                                        // first matching entry is ever examined.
                                        if (D(encoding.LocalName) == themeFill) {
                                            if (encoding.RgbColorModelHex != null && encoding.RgbColorModelHex.Val != null) {
                                                if (encoding.RgbColorModelHex.Val.HasValue) {
                                                    fillFound = true;
                                                    // ThemeFillShade and ThemeFillTint, not the
                                                    // foreground's ThemeShade and ThemeTint, are applied
                                                    // to the fill.
                                                    backCol = YHD.D(encoding.RgbColorModelHex.Val, shading.ThemeFillShade, shading.ThemeFillTint);
                                                }
                                            }

                                            // An entry with both a hex value and a system color
                                            // keeps both, but the system color is then ignored
                                            // because fillFound is already true.
                                            if (encoding.SystemColor == null || encoding.SystemColor.Val == null)
                                                break;

                                            systemColor = encoding.SystemColor;
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Second pass for the fill, reached only when the theme gave no hex value. A Fill
            // other than UTC.A is parsed by JDD.I. A Fill equal to UTC.A falls back to the theme
            // entry's system color, and with no such color backCol stays zero and fillFound false.
            if (!fillFound) {
                // find corresponding brush
                if (shading.Fill != null) {
                    if (shading.Fill.HasValue) {
                        // The comparison is ordinal, so only an exact, case-sensitive match with
                        // UTC.A takes the system color route.
                        if (string.CompareOrdinal(shading.Fill.Value, UTC.A) != 0) {
                            backCol = JDD.I(shading.Fill.Value);
                            // fillFound is set so the pattern step treats the parsed color as a
                            // real fill, even if it happens to be white.
                            fillFound = true;
                        }
                        else if (systemColor != null) {
                            // E sets fillFound itself, so a system color with no mapping leaves
                            // fillFound false and backCol zero.
                            backCol = E(systemColor.Val.Value, out fillFound);
                        }
                    }
                }
            }

            // systemColor is cleared before the foreground lookup, so a system color found for the
            // fill cannot become the foreground fallback.
            systemColor = null;
            bool colorFound = false;
            var col = new System.Windows.Media.Color();
            // The same search, now for the foreground. The theme color is tried first with
            // ThemeShade and ThemeTint, then the literal Color value, then the system color when
            // Color equals UTC.A.
            if (shading.ThemeColor != null) {
                if (shading.ThemeColor.HasValue) {
                    var themePart = b.WordDocument.MainDocumentPart.ThemePart;
                    if (themePart != null && themePart.Theme != null) {
                        if (themePart.Theme.ThemeElements != null && themePart.Theme.ThemeElements.ColorScheme != null) {
                            // As for the fill, ThemeColor is passed through DB once and compared
                            // with each Color2Type entry's name through D.
                            var themeColor = b.DB(shading.ThemeColor.Value);
                            foreach (var element in themePart.Theme.ThemeElements.ColorScheme.Elements()) {
                                var encoding = element as DocumentFormat.OpenXml.Drawing.Color2Type;
                                if (encoding != null) {
                                    if (D(encoding.LocalName) == themeColor) {
                                        if (encoding.RgbColorModelHex != null && encoding.RgbColorModelHex.Val != null) {
                                            if (encoding.RgbColorModelHex.Val.HasValue) {
                                                colorFound = true;
                                                col = YHD.D(encoding.RgbColorModelHex.Val, shading.ThemeShade, shading.ThemeTint);
                                            }
                                        }

                                        // As in the fill search, the first matching entry ends the
                                        // loop, and its system color is kept only for the UTC.A
                                        // fallback below.
                                        if (encoding.SystemColor == null || encoding.SystemColor.Val == null)
                                            break;

                                        systemColor = encoding.SystemColor;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Reached only when the theme supplied no hex value for the foreground; a literal
            // color other than UTC.A wins and sets colorFound.
            if (!colorFound) {
                if (shading.Color != null && shading.Color.HasValue) {
                    if (string.CompareOrdinal(shading.Color.Value, UTC.A) != 0) {
                        col = JDD.I(shading.Color.Value);
                        colorFound = true;
                    }
                    else if (systemColor != null) {
                        // E reports through colorFound whether the system color had a mapping,
                        // leaving col zero when it did not.
                        col = E(systemColor.Val.Value, out colorFound);
                    }
                }
            }

            // With a pattern value, the pattern decides which of the two colors, if any, becomes
            // the background; without one, only a found fill is applied, by the last branch of
            // this method.
            if (shading.Val != null && shading.Val.HasValue) {
                // brush is set only by the Nil, Clear and Solid cases, and percent stays 0 except
                // for the percentage patterns.
                System.Windows.Media.SolidColorBrush brush = null;
                byte percent = 0;

                // valEnum stays Nil for the Nil, Clear and Solid cases and for unlisted patterns;
                // the code below reads that as "no pattern brush wanted".
                var valEnum = DocumentFormat.OpenXml.Wordprocessing.ShadingPatternValues.Nil;
                switch (shading.Val.Value) {
                    // fills
                    case DocumentFormat.OpenXml.Wordprocessing.ShadingPatternValues.Nil:
                    // Nil and Clear use only the fill; if no fill was found, brush stays null and,
                    // because valEnum is still Nil, nothing is added.
                    case DocumentFormat.OpenXml.Wordprocessing.ShadingPatternValues.Clear:
                        if (fillFound) {
                            brush = new System.Windows.Media.SolidColorBrush(backCol);
                        }

                        break;
                    // Solid uses only the foreground color; a missing foreground likewise leaves
                    // the style unchanged.
                    case DocumentFormat.OpenXml.Wordprocessing.ShadingPatternValues.Solid:
                        if (colorFound) {
                            brush = new System.Windows.Media.SolidColorBrush(col);
                        }

                        break;
                    // patterns
                    case DocumentFormat.OpenXml.Wordprocessing.ShadingPatternValues.Percent5:
                    // Percentage patterns keep their value in valEnum and their number in percent.
                    case DocumentFormat.OpenXml.Wordprocessing.ShadingPatternValues.Percent10:
                    case DocumentFormat.OpenXml.Wordprocessing.ShadingPatternValues.Percent12:
                    case DocumentFormat.OpenXml.Wordprocessing.ShadingPatternValues.Percent15:
                    case DocumentFormat.OpenXml.Wordprocessing.ShadingPatternValues.Percent20:
                    case DocumentFormat.OpenXml.Wordprocessing.ShadingPatternValues.Percent25:
                    case DocumentFormat.OpenXml.Wordprocessing.ShadingPatternValues.Percent30:
                    case DocumentFormat.OpenXml.Wordprocessing.ShadingPatternValues.Percent35:
                    case DocumentFormat.OpenXml.Wordprocessing.ShadingPatternValues.Percent37:
                    case DocumentFormat.OpenXml.Wordprocessing.ShadingPatternValues.Percent40:
                    case DocumentFormat.OpenXml.Wordprocessing.ShadingPatternValues.Percent45:
                    case DocumentFormat.OpenXml.Wordprocessing.ShadingPatternValues.Percent50:
                    case DocumentFormat.OpenXml.Wordprocessing.ShadingPatternValues.Percent55:
                    case DocumentFormat.OpenXml.Wordprocessing.ShadingPatternValues.Percent60:
                    case DocumentFormat.OpenXml.Wordprocessing.ShadingPatternValues.Percent62:
                    case DocumentFormat.OpenXml.Wordprocessing.ShadingPatternValues.Percent65:
                    case DocumentFormat.OpenXml.Wordprocessing.ShadingPatternValues.Percent70:
                    case DocumentFormat.OpenXml.Wordprocessing.ShadingPatternValues.Percent75:
                    case DocumentFormat.OpenXml.Wordprocessing.ShadingPatternValues.Percent80:
                    case DocumentFormat.OpenXml.Wordprocessing.ShadingPatternValues.Percent85:
                    case DocumentFormat.OpenXml.Wordprocessing.ShadingPatternValues.Percent87:
                    case DocumentFormat.OpenXml.Wordprocessing.ShadingPatternValues.Percent90:
                    case DocumentFormat.OpenXml.Wordprocessing.ShadingPatternValues.Percent95:
                        valEnum = shading.Val.Value;
                        // H returns the number in the member's name, for example 37 for Percent37,
                        // which later becomes 0.37.
                        percent = H(shading.Val.Value);
                        break;
                    // other patterns
                    case DocumentFormat.OpenXml.Wordprocessing.ShadingPatternValues.HorizontalStripe:
                    // Stripe and cross patterns keep valEnum but leave percent at 0, so they
                    // always end in the CachedColors branch below.
                    case DocumentFormat.OpenXml.Wordprocessing.ShadingPatternValues.VerticalStripe:
                    case DocumentFormat.OpenXml.Wordprocessing.ShadingPatternValues.ReverseDiagonalStripe:
                    case DocumentFormat.OpenXml.Wordprocessing.ShadingPatternValues.DiagonalStripe:
                    case DocumentFormat.OpenXml.Wordprocessing.ShadingPatternValues.HorizontalCross:
                    case DocumentFormat.OpenXml.Wordprocessing.ShadingPatternValues.DiagonalCross:
                    case DocumentFormat.OpenXml.Wordprocessing.ShadingPatternValues.ThinHorizontalStripe:
                    case DocumentFormat.OpenXml.Wordprocessing.ShadingPatternValues.ThinVerticalStripe:
                    case DocumentFormat.OpenXml.Wordprocessing.ShadingPatternValues.ThinReverseDiagonalStripe:
                    case DocumentFormat.OpenXml.Wordprocessing.ShadingPatternValues.ThinDiagonalStripe:
                    case DocumentFormat.OpenXml.Wordprocessing.ShadingPatternValues.ThinHorizontalCross:
                    case DocumentFormat.OpenXml.Wordprocessing.ShadingPatternValues.ThinDiagonalCross:
                        valEnum = shading.Val.Value;
                        break;
                    // Any other pattern value leaves both brush and valEnum unset. No background
                    // is added then, even when a fill was found, because the fill-only branch at
                    // the end belongs to the outer else.
                    default:
                        break;
                }

                // Only brushes from the Nil, Clear and Solid cases reach this branch, and they
                // become the DQC.H setter directly.
                if (brush != null) {
                    style.Setters.Add(BHD.F<T>(DQC.H, brush));
                }
                else if (valEnum != DocumentFormat.OpenXml.Wordprocessing.ShadingPatternValues.Nil) {
                    // support Word default values
                    if (fillFound == false) {
                        // A pattern with no found fill is drawn over white.
                        backCol = System.Windows.Media.Colors.White;
                    }

                    if (colorFound == false) {
                        // A missing foreground becomes black when the fill was also missing, or
                        // GHD.J of the fill when the fill was found. So a pattern with neither
                        // color given ends up with white behind black.
                        col = fillFound ? GHD.J(backCol) : System.Windows.Media.Colors.Black;
                    }

                    // Example: Percent25 with neither color given gives white and black, so GHD.K
                    // receives white, black and 0.25, and the result is set as a solid DQC.H
                    // brush. The same pattern over a found yellow fill fails the white test and
                    // gets a CachedColors instead.
                    if (percent != 0 && backCol == System.Windows.Media.Colors.White && col == System.Windows.Media.Colors.Black) {
                        brush = new System.Windows.Media.SolidColorBrush(GHD.K(backCol, col, percent / 100.0d));
                        style.Setters.Add(BHD.F<T>(DQC.H, brush));
                    }
                    else {
                        // Non-percentage patterns, and percentage patterns whose colours are not
                        // the plain white/black pair, get a CachedColors built from both colours and the
                        // pattern kind. It is set through DQC.I, not DQC.H.
                        style.Setters.Add(BHD.F<T>(DQC.I, new CachedColors(backCol, col, valEnum)));
                    }
                }
            }
            else if (fillFound) {
                // Reached only when the shading has no pattern value; a found fill becomes a solid
                // DQC.H brush, and any foreground resolved above is not used.
                style.Setters.Add(BHD.F<T>(DQC.H, new System.Windows.Media.SolidColorBrush(backCol)));
            }
        }

        /// <summary>
        /// Sets or adds a background brush in the provided style based on the highlight provided in the parameters.
        /// </summary>
        /// <typeparam name="T">The type bound for the TargetType of the style.</typeparam>
        /// <param name="highlight">The highlight element which defines the background.</param>
        /// <param name="style">The style to be modified or added to.</param>
        public static void C<T>(DocumentFormat.OpenXml.Wordprocessing.Highlight highlight, DGD style) where T : DQC {
            // A highlight without a value changes nothing in the style.
            if (highlight.Val == null || !highlight.Val.HasValue) {
                return;
            }

            // colorFound starts true and only the default case clears it. Each highlight value
            // listed below yields a color, and a value without a case leaves the style untouched.
            bool colorFound = true;
            System.Windows.Media.Color color = new System.Windows.Media.Color();
            // Alpha is set once before the switch, so every case produces an opaque color and only
            // R, G and B vary.
            color.A = 255;
            switch (highlight.Val.Value) {
                case DocumentFormat.OpenXml.Wordprocessing.HighlightColorValues.Black:
                    color.R = 0;
                    color.G = 0;
                    color.B = 0;
                    break;
                case DocumentFormat.OpenXml.Wordprocessing.HighlightColorValues.Blue:
                    color.R = 0;
                    color.G = 0;
                    color.B = 255;
                    break;
                case DocumentFormat.OpenXml.Wordprocessing.HighlightColorValues.Cyan:
                    color.R = 0;
                    color.G = 255;
                    color.B = 255;
                    break;
                case DocumentFormat.OpenXml.Wordprocessing.HighlightColorValues.Green:
                    color.R = 0;
                    color.G = 255;
                    color.B = 0;
                    break;
                case DocumentFormat.OpenXml.Wordprocessing.HighlightColorValues.Magenta:
                    color.R = 255;
                    color.G = 0;
                    color.B = 255;
                    break;
                case DocumentFormat.OpenXml.Wordprocessing.HighlightColorValues.Red:
                    color.R = 255;
                    color.G = 0;
                    color.B = 0;
                    break;
                case DocumentFormat.OpenXml.Wordprocessing.HighlightColorValues.Yellow:
                    color.R = 255;
                    color.G = 255;
                    color.B = 0;
                    break;
                case DocumentFormat.OpenXml.Wordprocessing.HighlightColorValues.White:
                    color.R = 255;
                    color.G = 255;
                    color.B = 255;
                    break;
                // The dark shades do not share one intensity: DarkBlue, DarkCyan and DarkRed use
                // 139, DarkGreen uses 100, and DarkMagenta and DarkYellow use 128.
                case DocumentFormat.OpenXml.Wordprocessing.HighlightColorValues.DarkBlue:
                    color.R = 0;
                    color.G = 0;
                    color.B = 139;
                    break;
                case DocumentFormat.OpenXml.Wordprocessing.HighlightColorValues.DarkCyan:
                    color.R = 0;
                    color.G = 139;
                    color.B = 139;
                    break;
                case DocumentFormat.OpenXml.Wordprocessing.HighlightColorValues.DarkGreen:
                    color.R = 0;
                    color.G = 100;
                    color.B = 0;
                    break;
                case DocumentFormat.OpenXml.Wordprocessing.HighlightColorValues.DarkMagenta:
                    color.R = 128;
                    color.G = 0;
                    color.B = 128;
                    break;
                case DocumentFormat.OpenXml.Wordprocessing.HighlightColorValues.DarkRed:
                    color.R = 139;
                    color.G = 0;
                    color.B = 0;
                    break;
                case DocumentFormat.OpenXml.Wordprocessing.HighlightColorValues.DarkYellow:
                    color.R = 128;
                    color.G = 128;
                    color.B = 0;
                    break;
                case DocumentFormat.OpenXml.Wordprocessing.HighlightColorValues.DarkGray:
                    color.R = 169;
                    color.G = 169;
                    color.B = 169;
                    break;
                case DocumentFormat.OpenXml.Wordprocessing.HighlightColorValues.LightGray:
                    color.R = 211;
                    color.G = 211;
                    color.B = 211;
                    break;
                default:
                    colorFound = false;
                    break;
            }

            if (colorFound) {
                System.Windows.Media.SolidColorBrush brush = new System.Windows.Media.SolidColorBrush(color);
                // Unlike B, which always adds, this replaces the value of the first setter for
                // DQC.H and T. A later highlight therefore overwrites an earlier DQC.H setter for
                // the same target type instead of stacking on it. Every entry in Setters must be a
                // BHD, or the cast throws.
                for (int i = 0; i < style.Setters.Count; i++) {
                    var setter = (BHD)style.Setters[i];
                    // The match compares the property's Name and requires an exact TargetType, so
                    // a setter whose TargetType is a base or derived type of T is not replaced.
                    if (setter.Property.Name == DQC.H.Name && setter.TargetType == typeof(T)) {
                        setter.Value = brush;
                        return;
                    }
                }

                // With no matching setter, the brush is appended as a new setter for T.
                style.Setters.Add(BHD.F<T>(DQC.H, brush));
            }
        }

        /// <summary>
        /// Gets the brush out of the data specified. Searches the theme if needed.
        /// </summary>
        /// <param name="val">The value in string format representing a color.</param>
        /// <param name="themeColor">The theme color to be searched for if val is not specified.</param>
        /// <param name="themeShade">The theme shade.</param>
        /// <param name="themeTint">The theme tint.</param>
        /// <param name="automaticColor">The brush to be returned if val is "auto" and cannot be found in the theme.</param>
        /// <param name="implementationClass">Conversion between implementation classes and all others.</param>
        /// <returns>A brush with the passed in parameters.</returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Impossible to reduce the complexity, this code is easy to understand.")]
        public static Brush A(DocumentFormat.OpenXml.StringValue val, DocumentFormat.OpenXml.EnumValue<DocumentFormat.OpenXml.Wordprocessing.ThemeColorValues> themeColor, DocumentFormat.OpenXml.StringValue themeShade, DocumentFormat.OpenXml.StringValue themeTint, SolidColorBrush automaticColor, WordCore implementationClass)  {
            // A value equal to UTC.A short-circuits everything, including the theme. The result
            // copies the red, green and blue of automaticColor, or is black when no automaticColor
            // is given. Color.FromRgb makes it fully opaque whatever automaticColor's alpha was.
            if (val != null) {
                if (string.CompareOrdinal(val, UTC.A) == 0) {
                    if (automaticColor != null) {
                        var parsedCol = automaticColor.Color;
                        return new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(parsedCol.R, automaticColor.Color.G, automaticColor.Color.B));
                    }
                    else {
                        return new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(0, 0, 0));
                    }
                }
            }

            // The theme search works as in the first overload, except that themeColor arrives as
            // an EnumValue and is replaced by DB's result before the loop.
            bool themeColorFound = false;
            var col = new System.Windows.Media.Color();
            if (themeColor != null) {
                // A missing ThemePart, theme, element list or color scheme leaves themeColorFound
                // false, so the value or the automatic color decides.
                var themePart = implementationClass.WordDocument.MainDocumentPart.ThemePart;
                if (themePart?.Theme != null) {
                    if (themePart.Theme.ThemeElements != null) {
                        if (themePart.Theme.ThemeElements.ColorScheme != null) {
                            themeColor = implementationClass.DB(themeColor);
                            foreach (var element in themePart.Theme.ThemeElements.ColorScheme.Elements()) {
                                var encoding = element as DocumentFormat.OpenXml.Drawing.Color2Type;
                                if (encoding != null) {
                                    if (D(encoding.LocalName) == themeColor.Value) {
                                        // A matching entry without a hex value ends the search
                                        // with no theme color, as in the first overload.
                                        if (encoding.RgbColorModelHex == null || encoding.RgbColorModelHex.Val == null || !encoding.RgbColorModelHex.Val.HasValue)
                                            break;
                                        themeColorFound = true;
                                        // themeShade and themeTint come straight from the caller
                                        // and are passed to YHD.D with the hex value.
                                        col = YHD.D(encoding.RgbColorModelHex.Val, themeShade, themeTint);
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // No theme color was found. A missing value falls back to the same automatic-or-black
            // brush as the UTC.A case; otherwise JDD.I parses the value. A theme color thus wins
            // over a literal value but not over UTC.A.
            if (themeColorFound == false) {
                if (val == null) {
                    if (automaticColor != null) {
                        var parsedCol = automaticColor.Color;
                        return new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(parsedCol.R, automaticColor.Color.G, automaticColor.Color.B));
                    }
                    else {
                        return new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(0, 0, 0));
                    }
                }

                col = JDD.I(val);
            }

            // Unlike the first overload, this touches no style; the caller decides where the brush
            // goes.
            return new System.Windows.Media.SolidColorBrush(col);
        }

        /// <summary>
        /// Converts a string value to a ThemeColorValues enum value.
        /// </summary>
        /// <param name="themeColor">The theme color name.</param>
        /// <returns>The appropriate ThemeColorValues enum equivalent of the string input, ThemeColorValues.None in case of failture.</returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Globalization", "CA1308:NormalizeStringsToUppercase", Justification = "Lower case corresponds to WordML specification.")]
        public static DocumentFormat.OpenXml.Wordprocessing.ThemeColorValues D(string themeColor) {
            // The lower-cased name is tried against the cached table first, then by a
            // case-insensitive Enum.Parse; a name neither step recognizes gives None.
            var returnVal = DocumentFormat.OpenXml.Wordprocessing.ThemeColorValues.None;

            // The table is built on the first call and stored in the static field, so later calls
            // reuse it. Several entries lead to the same value, for example three to Text1 and two
            // to Dark1.
            if (themeColorNames == null) {
                // The capacity of 28 equals the number of entries added below.
                var names = new Dictionary<string, DocumentFormat.OpenXml.Wordprocessing.ThemeColorValues>(28);
                names.Add(WLD.B(16662), DocumentFormat.OpenXml.Wordprocessing.ThemeColorValues.Dark1);
                names.Add(WLD.B(16669), DocumentFormat.OpenXml.Wordprocessing.ThemeColorValues.Dark1);
                names.Add(WLD.B(16680), DocumentFormat.OpenXml.Wordprocessing.ThemeColorValues.Light1);
                names.Add(WLD.B(16687), DocumentFormat.OpenXml.Wordprocessing.ThemeColorValues.Light1);
                names.Add(WLD.B(16700), DocumentFormat.OpenXml.Wordprocessing.ThemeColorValues.Dark2);
                names.Add(WLD.B(16707), DocumentFormat.OpenXml.Wordprocessing.ThemeColorValues.Dark2);
                names.Add(WLD.B(16718), DocumentFormat.OpenXml.Wordprocessing.ThemeColorValues.Light2);
                names.Add(WLD.B(16725), DocumentFormat.OpenXml.Wordprocessing.ThemeColorValues.Light2);
                names.Add(WLD.B(16738), DocumentFormat.OpenXml.Wordprocessing.ThemeColorValues.Accent1);
                names.Add(WLD.B(16753), DocumentFormat.OpenXml.Wordprocessing.ThemeColorValues.Accent2);
                names.Add(WLD.B(16768), DocumentFormat.OpenXml.Wordprocessing.ThemeColorValues.Accent3);
                names.Add(WLD.B(16783), DocumentFormat.OpenXml.Wordprocessing.ThemeColorValues.Accent4);
                names.Add(WLD.B(16798), DocumentFormat.OpenXml.Wordprocessing.ThemeColorValues.Accent5);
                names.Add(WLD.B(16813), DocumentFormat.OpenXml.Wordprocessing.ThemeColorValues.Accent6);
                names.Add(WLD.B(16828), DocumentFormat.OpenXml.Wordprocessing.ThemeColorValues.Hyperlink);
                names.Add(WLD.B(16839), DocumentFormat.OpenXml.Wordprocessing.ThemeColorValues.Hyperlink);
                names.Add(WLD.B(16858), DocumentFormat.OpenXml.Wordprocessing.ThemeColorValues.FollowedHyperlink);
                names.Add(WLD.B(16875), DocumentFormat.OpenXml.Wordprocessing.ThemeColorValues.FollowedHyperlink);
                names.Add(WLD.B(16910), DocumentFormat.OpenXml.Wordprocessing.ThemeColorValues.Background1);
                names.Add(WLD.B(16917), DocumentFormat.OpenXml.Wordprocessing.ThemeColorValues.Background1);
                names.Add(WLD.B(11576), DocumentFormat.OpenXml.Wordprocessing.ThemeColorValues.Text1);
                names.Add(WLD.B(16940), DocumentFormat.OpenXml.Wordprocessing.ThemeColorValues.Text1);
                names.Add(WLD.B(16949), DocumentFormat.OpenXml.Wordprocessing.ThemeColorValues.Text1);
                names.Add(WLD.B(16960), DocumentFormat.OpenXml.Wordprocessing.ThemeColorValues.Background2);
                names.Add(WLD.B(16967), DocumentFormat.OpenXml.Wordprocessing.ThemeColorValues.Background2);
                names.Add(WLD.B(11638), DocumentFormat.OpenXml.Wordprocessing.ThemeColorValues.Text2);
                names.Add(WLD.B(16990), DocumentFormat.OpenXml.Wordprocessing.ThemeColorValues.Text2);
                names.Add(WLD.B(16999), DocumentFormat.OpenXml.Wordprocessing.ThemeColorValues.Text2);
                // The finished dictionary is stored in a single assignment after all of its
                // entries are added.
                themeColorNames = names;
            }

            DocumentFormat.OpenXml.Wordprocessing.ThemeColorValues namedValue;
            // Keys are compared ordinally after ToLowerInvariant, so the table keys must be lower
            // case to match, while the input's casing does not matter.
            if (themeColorNames.TryGetValue(themeColor.ToLowerInvariant(), out namedValue)) {
                return namedValue;
            }

            try {
                // Enum.Parse with ignoreCase true covers names absent from the table; it also
                // accepts a numeric string, which becomes the enum value of that number.
                returnVal = (DocumentFormat.OpenXml.Wordprocessing.ThemeColorValues)Enum.Parse(typeof(DocumentFormat.OpenXml.Wordprocessing.ThemeColorValues), themeColor, true);
            }
            catch (ArgumentException) {
            }
            catch (OverflowException) {
            }
            catch (InvalidCastException) {
            }

            // Holds the parsed member, or None when any of the three caught exceptions was thrown.
            return returnVal;
        }

        /// <summary>
        /// Gets a System.Windows.Media.Color from a DocumentFormat.OpenXml.Drawing.SystemColorValues value.
        /// </summary>
        /// <param name="sysVal">An object of type DocumentFormat.OpenXml.Drawing.SystemColorValues to be converted to a color.</param>
        /// <param name="colorParsed">Determines whether a valid color was provided.</param>
        /// <returns>A System.Windows.Media.Color representing the parameter passed in.</returns>
        public static System.Windows.Media.Color E(DocumentFormat.OpenXml.Drawing.SystemColorValues sysVal, out bool colorParsed) {
            // Wraps the nullable overload. colorParsed is true exactly when a mapping exists;
            // otherwise the zero Color comes back with colorParsed false, which lets B keep
            // fillFound or colorFound false.
            var convert = E(sysVal);
            if (convert.HasValue) {
                colorParsed = true;
                return convert.Value;
            }
            else {
                colorParsed = false;
                return new System.Windows.Media.Color();
            }
        }

        /// <summary>
        /// Gets a System.Windows.Media.Color from a DocumentFormat.OpenXml.Drawing.SystemColorValues value.
        /// </summary>
        /// <param name="sysVal">An object of type DocumentFormat.OpenXml.Drawing.SystemColorValues to be converted to a color.</param>
        /// <returns>A System.Windows.Media.Color representing the parameter passed in.</returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Impossible to reduce the complexity, this code is easy to understand.")]
        public static System.Windows.Media.Color? E(DocumentFormat.OpenXml.Drawing.SystemColorValues sysVal) {
            // Each listed system color maps to the WPF SystemColors value of the running machine,
            // so results can differ between systems. ButtonShadow and ThreeDDarkShadow share
            // ControlDarkColor, ButtonHighlight and ThreeDLight share ControlLightColor, and a
            // value with no case returns null.
            switch (sysVal) {
                case DocumentFormat.OpenXml.Drawing.SystemColorValues.ActiveBorder:
                    return System.Windows.SystemColors.ActiveBorderColor;
                case DocumentFormat.OpenXml.Drawing.SystemColorValues.ActiveCaption:
                    return System.Windows.SystemColors.ActiveCaptionColor;
                case DocumentFormat.OpenXml.Drawing.SystemColorValues.ApplicationWorkspace:
                    return System.Windows.SystemColors.AppWorkspaceColor;
                case DocumentFormat.OpenXml.Drawing.SystemColorValues.Background:
                    return System.Windows.SystemColors.DesktopColor;
                case DocumentFormat.OpenXml.Drawing.SystemColorValues.ButtonFace:
                    return System.Windows.SystemColors.ControlColor;
                case DocumentFormat.OpenXml.Drawing.SystemColorValues.ButtonHighlight:
                    return System.Windows.SystemColors.ControlLightColor;
                case DocumentFormat.OpenXml.Drawing.SystemColorValues.ButtonShadow:
                    return System.Windows.SystemColors.ControlDarkColor;
                case DocumentFormat.OpenXml.Drawing.SystemColorValues.ButtonText:
                    return System.Windows.SystemColors.ControlTextColor;
                case DocumentFormat.OpenXml.Drawing.SystemColorValues.CaptionText:
                    return System.Windows.SystemColors.ActiveCaptionTextColor;
                case DocumentFormat.OpenXml.Drawing.SystemColorValues.GradientActiveCaption:
                    return System.Windows.SystemColors.GradientActiveCaptionColor;
                case DocumentFormat.OpenXml.Drawing.SystemColorValues.GradientInactiveCaption:
                    return System.Windows.SystemColors.GradientInactiveCaptionColor;
                case DocumentFormat.OpenXml.Drawing.SystemColorValues.GrayText:
                    return System.Windows.SystemColors.GrayTextColor;
                case DocumentFormat.OpenXml.Drawing.SystemColorValues.Highlight:
                    return System.Windows.SystemColors.HighlightColor;
                case DocumentFormat.OpenXml.Drawing.SystemColorValues.HighlightText:
                    return System.Windows.SystemColors.HighlightTextColor;
                case DocumentFormat.OpenXml.Drawing.SystemColorValues.HotLight:
                    return System.Windows.SystemColors.HotTrackColor;
                case DocumentFormat.OpenXml.Drawing.SystemColorValues.InactiveBorder:
                    return System.Windows.SystemColors.InactiveBorderColor;
                case DocumentFormat.OpenXml.Drawing.SystemColorValues.InactiveCaption:
                    return System.Windows.SystemColors.InactiveCaptionColor;
                case DocumentFormat.OpenXml.Drawing.SystemColorValues.InactiveCaptionText:
                    return System.Windows.SystemColors.InactiveCaptionTextColor;
                case DocumentFormat.OpenXml.Drawing.SystemColorValues.InfoBack:
                    return System.Windows.SystemColors.InfoColor;
                case DocumentFormat.OpenXml.Drawing.SystemColorValues.InfoText:
                    return System.Windows.SystemColors.InfoTextColor;
                case DocumentFormat.OpenXml.Drawing.SystemColorValues.Menu:
                    return System.Windows.SystemColors.MenuColor;
                case DocumentFormat.OpenXml.Drawing.SystemColorValues.MenuBar:
                    return System.Windows.SystemColors.MenuBarColor;
                case DocumentFormat.OpenXml.Drawing.SystemColorValues.MenuHighlight:
                    return System.Windows.SystemColors.MenuHighlightColor;
                case DocumentFormat.OpenXml.Drawing.SystemColorValues.MenuText:
                    return System.Windows.SystemColors.MenuTextColor;
                case DocumentFormat.OpenXml.Drawing.SystemColorValues.ScrollBar:
                    return System.Windows.SystemColors.ScrollBarColor;
                case DocumentFormat.OpenXml.Drawing.SystemColorValues.ThreeDDarkShadow:
                    return System.Windows.SystemColors.ControlDarkColor;
                case DocumentFormat.OpenXml.Drawing.SystemColorValues.ThreeDLight:
                    return System.Windows.SystemColors.ControlLightColor;
                case DocumentFormat.OpenXml.Drawing.SystemColorValues.Window:
                    return System.Windows.SystemColors.WindowColor;
                case DocumentFormat.OpenXml.Drawing.SystemColorValues.WindowFrame:
                    return System.Windows.SystemColors.WindowFrameColor;
                case DocumentFormat.OpenXml.Drawing.SystemColorValues.WindowText:
                    return System.Windows.SystemColors.WindowTextColor;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Determines whether 2 brushes are the same.
        /// </summary>
        /// <param name="x">The first brush in comparison.</param>
        /// <param name="y">The second brush in comparison.</param>
        /// <returns>True if the brushes x and y have the same apperance, false otherwise.</returns>
        public static bool F(Brush x, Brush y) {
            // Nulls are handled first: two nulls count as equal and exactly one null as different,
            // so the string comparison below never sees a null.
            if (x is null && y is null) {
                // both brushes null
                return true;
            }
            else if (x is null || y is null) {
                // one brush null
                return false;
            }

            // Equality rests on the invariant-culture string form alone; two separate
            // SolidColorBrush instances of the same color give the same string and count as equal.
            if (x.ToString(CultureInfo.InvariantCulture) != y.ToString(CultureInfo.InvariantCulture)) {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Gets a color from a PresetColorValues. The color returned does not have alpha 255.
        /// </summary>
        /// <param name="colorPropertyName">The PresetColorValues to convert to a color.</param>
        /// <returns>A color from a PresetColorValues.</returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "It is by design, any thrown exception means missing of a color.")]
        public static System.Windows.Media.Color? G(DocumentFormat.OpenXml.Drawing.PresetColorValues colorPropertyName) {
            try {
                // The enum member's name is looked up as a static property of
                // System.Windows.Media.Colors. When no property has that name, GetProperty returns
                // null and the call below throws. The catch turns that failure, or any other, into
                // null.
                PropertyInfo prop = typeof(System.Windows.Media.Colors).GetProperty(colorPropertyName.ToString());
                return (System.Windows.Media.Color)prop.GetValue(null, null);
            }
            catch {
                return null;
            }
        }

        // Converts a percentage shading pattern to its percentage value.
        private static byte H(DocumentFormat.OpenXml.Wordprocessing.ShadingPatternValues enumVal) {
            // Only the percentage members have cases; every other pattern leaves value at 0, which
            // B reads as "not a percentage pattern".
            byte value = 0;
            // Each number is the percentage in the member's name, for example Percent62 gives 62,
            // and B divides it by 100 before use.
            switch (enumVal) {
                case DocumentFormat.OpenXml.Wordprocessing.ShadingPatternValues.Percent5:
                    value = 5;
                    break;
                case DocumentFormat.OpenXml.Wordprocessing.ShadingPatternValues.Percent10:
                    value = 10;
                    break;
                case DocumentFormat.OpenXml.Wordprocessing.ShadingPatternValues.Percent12:
                    value = 12;
                    break;
                case DocumentFormat.OpenXml.Wordprocessing.ShadingPatternValues.Percent15:
                    value = 15;
                    break;
                case DocumentFormat.OpenXml.Wordprocessing.ShadingPatternValues.Percent20:
                    value = 20;
                    break;
                case DocumentFormat.OpenXml.Wordprocessing.ShadingPatternValues.Percent25:
                    value = 25;
                    break;
                case DocumentFormat.OpenXml.Wordprocessing.ShadingPatternValues.Percent30:
                    value = 30;
                    break;
                case DocumentFormat.OpenXml.Wordprocessing.ShadingPatternValues.Percent35:
                    value = 35;
                    break;
                case DocumentFormat.OpenXml.Wordprocessing.ShadingPatternValues.Percent37:
                    value = 37;
                    break;
                case DocumentFormat.OpenXml.Wordprocessing.ShadingPatternValues.Percent40:
                    value = 40;
                    break;
                case DocumentFormat.OpenXml.Wordprocessing.ShadingPatternValues.Percent45:
                    value = 45;
                    break;
                case DocumentFormat.OpenXml.Wordprocessing.ShadingPatternValues.Percent50:
                    value = 50;
                    break;
                case DocumentFormat.OpenXml.Wordprocessing.ShadingPatternValues.Percent55:
                    value = 55;
                    break;
                case DocumentFormat.OpenXml.Wordprocessing.ShadingPatternValues.Percent60:
                    value = 60;
                    break;
                case DocumentFormat.OpenXml.Wordprocessing.ShadingPatternValues.Percent62:
                    value = 62;
                    break;
                case DocumentFormat.OpenXml.Wordprocessing.ShadingPatternValues.Percent65:
                    value = 65;
                    break;
                case DocumentFormat.OpenXml.Wordprocessing.ShadingPatternValues.Percent70:
                    value = 70;
                    break;
                case DocumentFormat.OpenXml.Wordprocessing.ShadingPatternValues.Percent75:
                    value = 75;
                    break;
                case DocumentFormat.OpenXml.Wordprocessing.ShadingPatternValues.Percent80:
                    value = 80;
                    break;
                case DocumentFormat.OpenXml.Wordprocessing.ShadingPatternValues.Percent85:
                    value = 85;
                    break;
                case DocumentFormat.OpenXml.Wordprocessing.ShadingPatternValues.Percent87:
                    value = 87;
                    break;
                case DocumentFormat.OpenXml.Wordprocessing.ShadingPatternValues.Percent90:
                    value = 90;
                    break;
                case DocumentFormat.OpenXml.Wordprocessing.ShadingPatternValues.Percent95:
                    value = 95;
                    break;
            }

            return value;
        }
    }

#pragma warning restore CA1724
}
