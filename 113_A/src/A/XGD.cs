/*
 * Turns DrawingML color and fill elements from Open XML into WPF colors and brushes. Each instance
 * holds a base color or a scheme color slot, an optional gradient fill, and an ordered list of
 * color modifiers read from the color element's children. Constructors and the H overloads pick
 * the first color child present, in the order scheme, system, preset, RGB hex, RGB percentage,
 * HSL, and then parse that child's modifiers. F resolves a copy: it swaps in the theme's color for
 * a scheme slot and applies the modifiers. G builds a brush, trying the gradient first and falling
 * back to the resolved solid color. Each gradient stop is resolved through its own copy of this
 * instance, so the fill's slot and modifiers flow into every stop.
 */
namespace A
{
    using DocumentFormat.OpenXml;
    using DocumentFormat.OpenXml.Drawing;
    using DocumentFormat.OpenXml.Presentation;
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Media;
    using Color = System.Windows.Media.Color;
    using GradientStop = DocumentFormat.OpenXml.Drawing.GradientStop;
    using HslColor = DocumentFormat.OpenXml.Drawing.HslColor;
    using ColorType = DocumentFormat.OpenXml.Drawing.ColorType;

    /// <summary>
    /// F and G leave an instance unchanged, but the H overloads and ParseModifiers change it in
    /// place. Code that must keep an instance as it is copies it with E first, as F and
    /// CreateGradientBrush do.
    /// </summary>
    internal class XGD
    {
        /// <summary>
        /// This is the base color before modifiers. While it is null, ApplyModifiers returns null,
        /// so F yields no color and G yields no solid brush.
        /// </summary>
        private Color? color;
        /// <summary>
        /// Only the GradientFill constructor sets this, and copies carry it along. When it is
        /// non-null, G tries a gradient brush before any solid color.
        /// </summary>
        private GradientFill gradientFill;
        /// <summary>
        /// PhColor serves as the marker for "no scheme slot". F consults the theme only when this
        /// field holds some other value.
        /// </summary>
        private SchemeColorValues schemeColor = SchemeColorValues.PhColor;
        /// <summary>
        /// Entries are kept in document order, with values already converted by TSC.Pct or TSC.Deg.
        /// Order matters because ApplyModifiers applies them one after another, so a luminance
        /// modulation followed by an offset gives a different color than the reverse.
        /// </summary>
        private readonly List<KeyValuePair<ColorModifier, double>> modifiers = new List<KeyValuePair<ColorModifier, double>>(4);

        /// <summary>
        /// The empty state has no color, no gradient and the PhColor slot. F and G return null
        /// until H supplies a color.
        /// </summary>
        public XGD()
        {
        }

        /// <summary>
        /// The Color2Type overload of H has no scheme-color branch, so this constructor only ever
        /// sets a concrete color or nothing.
        /// </summary>
        public XGD(Color2Type color2)
        {
            H(color2);
        }

        /// <summary>
        /// Only the first child found in the fixed order is used. A null fill, or a fill with none
        /// of these children, leaves the empty state.
        /// </summary>
        public XGD(SolidFill solidFill)
        {
            if (solidFill == null)
            {
                return;
            }
            if (solidFill.SchemeColor != null)
            {
                // Unlike the H overloads, this stores the value even when it is PhColor. Since
                // PhColor is the default, that gives the same state as having no scheme color.
                schemeColor = (SchemeColorValues) solidFill.SchemeColor.Val;
                ParseModifiers(solidFill.SchemeColor);
                return;
            }
            if (solidFill.SystemColor != null)
            {
                color = YHD.H((SystemColorValues) solidFill.SystemColor.Val);
                ParseModifiers(solidFill.SystemColor);
                return;
            }
            if (solidFill.PresetColor != null)
            {
                color = YHD.I((PresetColorValues) solidFill.PresetColor.Val);
                ParseModifiers(solidFill.PresetColor);
                return;
            }
            if (solidFill.RgbColorModelHex != null)
            {
                // Hex, percentage and HSL inputs become a concrete color right away through YHD.J.
                // Their modifiers stay unapplied until F runs.
                color = new Color?(YHD.J(solidFill.RgbColorModelHex));
                ParseModifiers(solidFill.RgbColorModelHex);
                return;
            }
            if (solidFill.RgbColorModelPercentage != null)
            {
                color = new Color?(YHD.J(solidFill.RgbColorModelPercentage));
                ParseModifiers(solidFill.RgbColorModelPercentage);
                return;
            }
            if (solidFill.HslColor != null)
            {
                color = new Color?(YHD.J(solidFill.HslColor));
                ParseModifiers(solidFill.HslColor);
            }
        }

        /// <summary>
        /// Only the reference is kept. Stops and the linear or path element are read each time G
        /// builds a brush, so changes made to the element later show up in later brushes.
        /// </summary>
        public XGD(GradientFill gradient)
        {
            if (gradient == null)
            {
                return;
            }
            gradientFill = gradient;
        }

        /// <summary>
        /// This delegates to H, which ignores a PhColor scheme value, so the slot stays at its
        /// PhColor default in that case.
        /// </summary>
        public XGD(BackgroundStyleReference reference)
        {
            H(reference);
        }

        public XGD(StyleMatrixReferenceType reference)
        {
            H(reference);
        }

        /// <summary>
        /// A null argument leaves the empty state. A scheme value is only stored here and is turned
        /// into a color later, when F receives a theme.
        /// </summary>
        public XGD(SchemeColor scheme)
        {
            if (scheme != null)
            {
                schemeColor = (SchemeColorValues) scheme.Val;
                ParseModifiers(scheme);
            }
        }

        /// <summary>
        /// A system color is looked up through YHD.H, and a preset color in the next overload
        /// through YHD.I. The element's own modifiers are then appended.
        /// </summary>
        public XGD(SystemColor system)
        {
            if (system != null)
            {
                color = YHD.H((SystemColorValues) system.Val);
                ParseModifiers(system);
            }
        }

        public XGD(PresetColor preset)
        {
            if (preset != null)
            {
                color = YHD.I((PresetColorValues) preset.Val);
                ParseModifiers(preset);
            }
        }

        /// <summary>
        /// The single-element overloads from here to HSL differ only in which element they accept.
        /// Each one converts the color through YHD.J and appends the element's modifiers.
        /// </summary>
        public XGD(RgbColorModelHex hex)
        {
            if (hex != null)
            {
                color = new Color?(YHD.J(hex));
                ParseModifiers(hex);
            }
        }

        public XGD(RgbColorModelPercentage percentage)
        {
            if (percentage != null)
            {
                color = new Color?(YHD.J(percentage));
                ParseModifiers(percentage);
            }
        }

        public XGD(HslColor hsl)
        {
            if (hsl != null)
            {
                color = new Color?(YHD.J(hsl));
                ParseModifiers(hsl);
            }
        }

        /// <summary>
        /// This follows the same child order as the SolidFill constructor, and again stores a
        /// scheme value as given, PhColor included.
        /// </summary>
        public XGD(FontReference reference)
        {
            if (reference == null)
            {
                return;
            }
            if (reference.SchemeColor != null)
            {
                schemeColor = (SchemeColorValues) reference.SchemeColor.Val;
                ParseModifiers(reference.SchemeColor);
                return;
            }
            if (reference.SystemColor != null)
            {
                color = YHD.H((SystemColorValues) reference.SystemColor.Val);
                ParseModifiers(reference.SystemColor);
                return;
            }
            if (reference.PresetColor != null)
            {
                color = YHD.I((PresetColorValues) reference.PresetColor.Val);
                ParseModifiers(reference.PresetColor);
                return;
            }
            if (reference.RgbColorModelHex != null)
            {
                color = new Color?(YHD.J(reference.RgbColorModelHex));
                ParseModifiers(reference.RgbColorModelHex);
                return;
            }
            if (reference.RgbColorModelPercentage != null)
            {
                color = new Color?(YHD.J(reference.RgbColorModelPercentage));
                ParseModifiers(reference.RgbColorModelPercentage);
                return;
            }
            if (reference.HslColor != null)
            {
                color = new Color?(YHD.J(reference.HslColor));
                ParseModifiers(reference.HslColor);
            }
        }

        /// <summary>
        /// Like the SolidFill and FontReference constructors, only the first child present is used
        /// and the remaining ones are never examined.
        /// </summary>
        public XGD(ColorType colorType)
        {
            if (colorType == null)
            {
                return;
            }
            if (colorType.SchemeColor != null)
            {
                schemeColor = (SchemeColorValues) colorType.SchemeColor.Val;
                ParseModifiers(colorType.SchemeColor);
                return;
            }
            if (colorType.SystemColor != null)
            {
                color = YHD.H((SystemColorValues) colorType.SystemColor.Val);
                ParseModifiers(colorType.SystemColor);
                return;
            }
            if (colorType.PresetColor != null)
            {
                color = YHD.I((PresetColorValues) colorType.PresetColor.Val);
                ParseModifiers(colorType.PresetColor);
                return;
            }
            if (colorType.RgbColorModelHex != null)
            {
                color = new Color?(YHD.J(colorType.RgbColorModelHex));
                ParseModifiers(colorType.RgbColorModelHex);
                return;
            }
            if (colorType.RgbColorModelPercentage != null)
            {
                color = new Color?(YHD.J(colorType.RgbColorModelPercentage));
                ParseModifiers(colorType.RgbColorModelPercentage);
                return;
            }
            if (colorType.HslColor != null)
            {
                color = new Color?(YHD.J(colorType.HslColor));
                ParseModifiers(colorType.HslColor);
            }
        }

        /// <summary>
        /// The copy shares the same GradientFill object but gets its own modifier list. H calls on
        /// the copy can therefore append modifiers or change the color without touching the
        /// original.
        /// </summary>
        private XGD(XGD other)
        {
            schemeColor = other.schemeColor;
            color = other.color;
            gradientFill = other.gradientFill;
            modifiers = new List<KeyValuePair<ColorModifier, double>>(other.modifiers);
        }

        /// <summary>
        /// F and CreateGradientBrush use this copy so that resolution never changes the stored
        /// state of this instance.
        /// </summary>
        public XGD E()
        {
            return new XGD(this);
        }

        /// <summary>
        /// Resolution runs on a copy so the scheme color's RGB value, the theme's own modifiers and
        /// the modified color go to the copy, never to this instance. The same XGD can then be
        /// resolved again, against another theme too. With no theme, or while the scheme color is
        /// still PhColor, the stored color is used as it is.
        /// </summary>
        public Color? F(WSC theme)
        {
            XGD resolved = E();
            if ((schemeColor != SchemeColorValues.PhColor) &&
                (theme != null))
            {
                resolved.H(theme.GetColor(schemeColor));
            }
            // Modifiers run even when no theme is given or the slot is PhColor, so a concrete
            // color still gets its alpha, tint and other changes.
            return resolved.ApplyModifiers();
        }

        /// <summary>
        /// With Rect.Empty as bounds, a linear gradient uses box-relative coordinates. A rotation
        /// of 0 adds no rotation.
        /// </summary>
        public Brush G(WSC theme)
        {
            return G(theme, Rect.Empty, 0d);
        }

        public Brush G(WSC theme, Rect bounds, double rotation)
        {
            // A value of -1 for tint and shade means neither is applied, because G only applies
            // values of 0 or more.
            return G(theme, bounds, rotation, -1d, -1d);
        }

        /// <summary>
        /// The gradient is tried first. A null gradient brush falls through to the solid path: this
        /// happens with no resolvable stop, with no linear or path element, or with a path kind
        /// that is not handled. That fallback yields a color only if this instance also carries
        /// one.
        /// </summary>
        public Brush G(WSC theme, Rect bounds, double rotation, double tint, double shade)
        {
            Brush brush = null;
            if (gradientFill != null)
            {
                brush = CreateGradientBrush(theme, bounds, rotation);
            }
            if (brush == null)
            {
                Color? resolved = F(theme);
                if (resolved.HasValue)
                {
                    // Tint is applied before shade, and both come after all modifiers. A value of
                    // 0 counts and is applied: a tint of 0 turns each component c into c·0 + 1 − 0
                    // = 1 on ApplyTint's normalized scale.
                    if (tint >= 0)
                    {
                        resolved = new Color?(ApplyTint(resolved.Value, tint));
                    }
                    if (shade >= 0)
                    {
                        resolved = new Color?(ApplyShade(resolved.Value, shade));
                    }
                }
                // A missing color gives a null brush, not a transparent one, so callers must
                // handle null.
                brush = resolved.HasValue
                        ? new SolidColorBrush(resolved.Value)
                        : null;
            }
            return brush;
        }

        /// <summary>
        /// Only the base color is set, and schemeColor is left as it was. If the slot is not
        /// PhColor, F still replaces this value with the theme's color whenever a theme is passed.
        /// </summary>
        public void H(Color value)
        {
            color = new Color?(value);
        }

        /// <summary>
        /// This overlays a style reference onto the current state instead of resetting it. A
        /// non-scheme child replaces the color, and new modifiers are appended after any the
        /// instance already holds.
        /// </summary>
        public void H(StyleMatrixReferenceType reference)
        {
            if (reference == null)
            {
                return;
            }
            if (reference.SchemeColor != null)
            {
                // A PhColor value keeps the slot that was set earlier. The reference's modifiers
                // then apply on top of that earlier scheme color.
                if (reference.SchemeColor.Val != SchemeColorValues.PhColor)
                {
                    schemeColor = (SchemeColorValues) reference.SchemeColor.Val;
                }
                ParseModifiers(reference.SchemeColor);
                return;
            }
            if (reference.SystemColor != null)
            {
                color = YHD.H((SystemColorValues) reference.SystemColor.Val);
                ParseModifiers(reference.SystemColor);
                return;
            }
            if (reference.PresetColor != null)
            {
                color = YHD.I((PresetColorValues) reference.PresetColor.Val);
                ParseModifiers(reference.PresetColor);
                return;
            }
            if (reference.RgbColorModelHex != null)
            {
                color = new Color?(YHD.J(reference.RgbColorModelHex));
                ParseModifiers(reference.RgbColorModelHex);
                return;
            }
            if (reference.RgbColorModelPercentage != null)
            {
                color = new Color?(YHD.J(reference.RgbColorModelPercentage));
                ParseModifiers(reference.RgbColorModelPercentage);
                return;
            }
            if (reference.HslColor != null)
            {
                color = new Color?(YHD.J(reference.HslColor));
                ParseModifiers(reference.HslColor);
            }
        }

        /// <summary>
        /// The rules are the same as for the style matrix overload: PhColor keeps the existing
        /// slot, other children replace the color, and modifiers accumulate.
        /// </summary>
        public void H(BackgroundStyleReference reference)
        {
            if (reference == null)
            {
                return;
            }
            if (reference.SchemeColor != null)
            {
                if (reference.SchemeColor.Val != SchemeColorValues.PhColor)
                {
                    schemeColor = (SchemeColorValues) reference.SchemeColor.Val;
                }
                ParseModifiers(reference.SchemeColor);
                return;
            }
            if (reference.SystemColor != null)
            {
                color = YHD.H((SystemColorValues) reference.SystemColor.Val);
                ParseModifiers(reference.SystemColor);
                return;
            }
            if (reference.PresetColor != null)
            {
                color = YHD.I((PresetColorValues) reference.PresetColor.Val);
                ParseModifiers(reference.PresetColor);
                return;
            }
            if (reference.RgbColorModelHex != null)
            {
                color = new Color?(YHD.J(reference.RgbColorModelHex));
                ParseModifiers(reference.RgbColorModelHex);
                return;
            }
            if (reference.RgbColorModelPercentage != null)
            {
                color = new Color?(YHD.J(reference.RgbColorModelPercentage));
                ParseModifiers(reference.RgbColorModelPercentage);
                return;
            }
            if (reference.HslColor != null)
            {
                color = new Color?(YHD.J(reference.HslColor));
                ParseModifiers(reference.HslColor);
            }
        }

        /// <summary>
        /// CreateGradientBrush calls this on a copy of the fill's instance. A stop whose scheme
        /// value is PhColor therefore inherits the fill's slot, and the stop's own modifiers follow
        /// those the copy already carries.
        /// </summary>
        public void H(GradientStop stop)
        {
            if (stop == null)
            {
                return;
            }
            if (stop.SchemeColor != null)
            {
                if (stop.SchemeColor.Val != SchemeColorValues.PhColor)
                {
                    schemeColor = (SchemeColorValues) stop.SchemeColor.Val;
                }
                ParseModifiers(stop.SchemeColor);
                return;
            }
            if (stop.SystemColor != null)
            {
                color = YHD.H((SystemColorValues) stop.SystemColor.Val);
                ParseModifiers(stop.SystemColor);
                return;
            }
            if (stop.PresetColor != null)
            {
                color = YHD.I((PresetColorValues) stop.PresetColor.Val);
                ParseModifiers(stop.PresetColor);
                return;
            }
            if (stop.RgbColorModelHex != null)
            {
                color = new Color?(YHD.J(stop.RgbColorModelHex));
                ParseModifiers(stop.RgbColorModelHex);
                return;
            }
            if (stop.RgbColorModelPercentage != null)
            {
                color = new Color?(YHD.J(stop.RgbColorModelPercentage));
                ParseModifiers(stop.RgbColorModelPercentage);
                return;
            }
            if (stop.HslColor != null)
            {
                color = new Color?(YHD.J(stop.HslColor));
                ParseModifiers(stop.HslColor);
            }
        }

        /// <summary>
        /// Alpha is kept unchanged. Each color component is mapped through
        /// TSC.ComponentProcessingRGB, scaled by factor, limited to 0..255, and mapped back with
        /// TSC.ComponentProcessingRGBInv. For example, a factor of 0.5 halves each mapped component
        /// before the inverse mapping.
        /// </summary>
        private static Color ApplyShade(Color source, double factor)
        {
            double red = TSC.ComponentProcessingRGB(source.R);
            double green = TSC.ComponentProcessingRGB(source.G);
            double blue = TSC.ComponentProcessingRGB(source.B);
            red = Math.Max(0d, Math.Min(255d, red*factor));
            green = Math.Max(0d, Math.Min(255d, green*factor));
            blue = Math.Max(0d, Math.Min(255d, blue*factor));
            red = TSC.ComponentProcessingRGBInv(red);
            green = TSC.ComponentProcessingRGBInv(green);
            blue = TSC.ComponentProcessingRGBInv(blue);
            // The byte casts truncate toward zero; they do not round.
            return Color.FromArgb(source.A, (byte) red, (byte) green, (byte) blue);
        }

        /// <summary>
        /// Alpha is kept. On the normalized scale each mapped component becomes c·f + 1 − f, which
        /// pulls it toward 1 as f falls. For example, c = 0.2 with f = 0.6 gives 0.12 + 0.4 = 0.52,
        /// while f = 1 leaves c unchanged.
        /// </summary>
        private static Color ApplyTint(Color source, double factor)
        {
            double red = TSC.ComponentProcessingRGB(source.R);
            double green = TSC.ComponentProcessingRGB(source.G);
            double blue = TSC.ComponentProcessingRGB(source.B);
            red /= 255;
            green /= 255;
            blue /= 255;
            red = Math.Max(0, Math.Min(255, red*factor + 1 - factor));
            green = Math.Max(0, Math.Min(255, green*factor + 1 - factor));
            blue = Math.Max(0, Math.Min(255, blue*factor + 1 - factor));
            red *= 255;
            green *= 255;
            blue *= 255;
            red = TSC.ComponentProcessingRGBInv(red);
            green = TSC.ComponentProcessingRGBInv(green);
            blue = TSC.ComponentProcessingRGBInv(blue);
            return Color.FromArgb(source.A, (byte) red, (byte) green, (byte) blue);
        }

        /// <summary>
        /// Each color channel is mirrored around 255, so a red of 30 becomes 225. Alpha is
        /// untouched.
        /// </summary>
        private static Color Invert(Color source)
        {
            return
                Color.FromArgb(source.A, (byte) (255 - source.R), (byte) (255 - source.G),
                               (byte) (255 - source.B));
        }

        /// <summary>
        /// Each normalized component is raised to 0.45. A red of 64 is 0.251; 0.251^0.45 ≈ 0.537,
        /// which times 255 is about 136.9 and truncates to 136. Mid tones get lighter, while 0 and
        /// 255 stay fixed.
        /// </summary>
        private static Color ApplyGamma(Color source)
        {
            const double gamma = 0.45;
            double r = Math.Pow(source.R/255.0, gamma)*255;
            double g = Math.Pow(source.G/255.0, gamma)*255;
            double b = Math.Pow(source.B/255.0, gamma)*255;
            return Color.FromArgb(source.A, (byte) r, (byte) g, (byte) b);
        }

        /// <summary>
        /// The exponent here is 1/0.45 ≈ 2.22, which darkens mid tones. Taking 136 from the gamma
        /// example gives 0.533^2.22 ≈ 0.247, about 63.1, which truncates to 63. Because of
        /// truncation at each step, 64 does not come back after a round trip.
        /// </summary>
        private static Color ApplyInverseGamma(Color source)
        {
            const double gamma = 1/0.45;
            double r = Math.Pow(source.R/255.0, gamma)*255;
            double g = Math.Pow(source.G/255.0, gamma)*255;
            double b = Math.Pow(source.B/255.0, gamma)*255;
            return Color.FromArgb(source.A, (byte) r, (byte) g, (byte) b);
        }

        private static Color ToGray(Color source)
        {
            // This is a weighted sum of 21, 72 and 7 percent. For (100, 200, 50) it gives (2100 +
            // 14400 + 350) / 100 = 168.5, which becomes 168 on all three channels.
            double gray = (source.R*21 + source.G*72 + source.B*7)/100.0;
            return Color.FromArgb(source.A, (byte) gray, (byte) gray, (byte) gray);
        }

        /// <summary>
        /// The hue is turned half a turn, measured in degrees, while saturation and lightness are
        /// kept. Normalize(false) before the edit and Normalize(true) before converting back
        /// bracket it, just as in ApplyHslModifier.
        /// </summary>
        private static Color GetComplement(Color source)
        {
            TSC.SSC hsl = TSC.RGBToHSL(source);
            hsl.Normalize(false);
            double hue = hsl.H;
            hue *= 360;
            // With H treated as a fraction of a turn, 200° becomes 20° and 90° becomes 270°.
            double opposite = hue < 180 ? hue + 180 : hue - 180;
            hsl.H = opposite/360;
            hsl.Normalize(true);
            return TSC.HSLToRGB(hsl);
        }

        /// <summary>
        /// Only direct children are walked, in document order. Elements that match none of the
        /// modifier types are skipped. Every match ends with continue, so one element adds at most
        /// one entry. Repeated modifiers are all kept and all applied.
        /// </summary>
        private void ParseModifiers(OpenXmlCompositeElement parent)
        {
            foreach (OpenXmlElement element in parent.Elements())
            {
                Alpha alpha = element as Alpha;
                if (alpha != null)
                {
                    modifiers.Add(new KeyValuePair<ColorModifier, double>(ColorModifier.Alpha,
                                                                          TSC.Pct(alpha.Val.Value)));
                    continue;
                }
                AlphaModulation alphaModulation = element as AlphaModulation;
                if (alphaModulation != null)
                {
                    modifiers.Add(new KeyValuePair<ColorModifier, double>(ColorModifier.AlphaModulation,
                                                                          TSC.Pct(alphaModulation.Val.Value)));
                    continue;
                }
                AlphaOffset alphaOffset = element as AlphaOffset;
                if (alphaOffset != null)
                {
                    modifiers.Add(new KeyValuePair<ColorModifier, double>(ColorModifier.AlphaOffset,
                                                                          TSC.Pct(alphaOffset.Val.Value)));
                    continue;
                }
                Blue blue = element as Blue;
                if (blue != null)
                {
                    modifiers.Add(new KeyValuePair<ColorModifier, double>(ColorModifier.Blue,
                                                                          TSC.Pct(blue.Val.Value)));
                    continue;
                }
                BlueModulation blueModulation = element as BlueModulation;
                if (blueModulation != null)
                {
                    modifiers.Add(new KeyValuePair<ColorModifier, double>(ColorModifier.BlueModulation,
                                                                          TSC.Pct(blueModulation.Val.Value)));
                    continue;
                }
                BlueOffset blueOffset = element as BlueOffset;
                if (blueOffset != null)
                {
                    modifiers.Add(new KeyValuePair<ColorModifier, double>(ColorModifier.BlueOffset,
                                                                          TSC.Pct(blueOffset.Val.Value)));
                    continue;
                }
                Complement complement = element as Complement;
                if (complement != null)
                {
                    // Complement, Gamma, Gray, Inverse and InverseGamma carry no value. The stored
                    // 1 only fills the pair, and ApplyModifiers ignores it.
                    modifiers.Add(new KeyValuePair<ColorModifier, double>(ColorModifier.Complement, 1));
                    continue;
                }
                Gamma gamma = element as Gamma;
                if (gamma != null)
                {
                    modifiers.Add(new KeyValuePair<ColorModifier, double>(ColorModifier.Gamma, 1));
                    continue;
                }
                Gray gray = element as Gray;
                if (gray != null)
                {
                    modifiers.Add(new KeyValuePair<ColorModifier, double>(ColorModifier.Gray, 1));
                    continue;
                }
                Green green = element as Green;
                if (green != null)
                {
                    modifiers.Add(new KeyValuePair<ColorModifier, double>(ColorModifier.Green,
                                                                          TSC.Pct(green.Val.Value)));
                    continue;
                }
                GreenModulation greenModulation = element as GreenModulation;
                if (greenModulation != null)
                {
                    modifiers.Add(new KeyValuePair<ColorModifier, double>(ColorModifier.GreenModulation,
                                                                          TSC.Pct(greenModulation.Val.Value)));
                    continue;
                }
                GreenOffset greenOffset = element as GreenOffset;
                if (greenOffset != null)
                {
                    modifiers.Add(new KeyValuePair<ColorModifier, double>(ColorModifier.GreenOffset,
                                                                          TSC.Pct(greenOffset.Val.Value)));
                    continue;
                }
                Hue hue = element as Hue;
                if (hue != null)
                {
                    // Hue and HueOffset go through TSC.Deg instead of TSC.Pct, and
                    // ApplyHslModifier later divides them by 360.
                    modifiers.Add(new KeyValuePair<ColorModifier, double>(ColorModifier.Hue,
                                                                          TSC.Deg(hue.Val)));
                    continue;
                }
                HueModulation hueModulation = element as HueModulation;
                if (hueModulation != null)
                {
                    modifiers.Add(new KeyValuePair<ColorModifier, double>(ColorModifier.HueModulation,
                                                                          TSC.Pct(hueModulation.Val.Value)));
                    continue;
                }
                HueOffset hueOffset = element as HueOffset;
                if (hueOffset != null)
                {
                    modifiers.Add(new KeyValuePair<ColorModifier, double>(ColorModifier.HueOffset,
                                                                          TSC.Deg(hueOffset.Val)));
                    continue;
                }
                Inverse inverse = element as Inverse;
                if (inverse != null)
                {
                    modifiers.Add(new KeyValuePair<ColorModifier, double>(ColorModifier.Inverse, 1));
                    continue;
                }
                InverseGamma inverseGamma = element as InverseGamma;
                if (inverseGamma != null)
                {
                    modifiers.Add(new KeyValuePair<ColorModifier, double>(ColorModifier.InverseGamma, 1));
                    continue;
                }
                Luminance luminance = element as Luminance;
                if (luminance != null)
                {
                    modifiers.Add(new KeyValuePair<ColorModifier, double>(ColorModifier.Luminance,
                                                                          TSC.Pct(luminance.Val.Value)));
                    continue;
                }
                LuminanceModulation luminanceModulation = element as LuminanceModulation;
                if (luminanceModulation != null)
                {
                    modifiers.Add(new KeyValuePair<ColorModifier, double>(ColorModifier.LuminanceModulation,
                                                                          TSC.Pct(luminanceModulation.Val.Value)));
                    continue;
                }
                LuminanceOffset luminanceOffset = element as LuminanceOffset;
                if (luminanceOffset != null)
                {
                    modifiers.Add(new KeyValuePair<ColorModifier, double>(ColorModifier.LuminanceOffset,
                                                                          TSC.Pct(luminanceOffset.Val.Value)));
                    continue;
                }
                Red red = element as Red;
                if (red != null)
                {
                    modifiers.Add(new KeyValuePair<ColorModifier, double>(ColorModifier.Red,
                                                                          TSC.Pct(red.Val.Value)));
                    continue;
                }
                RedModulation redModulation = element as RedModulation;
                if (redModulation != null)
                {
                    modifiers.Add(new KeyValuePair<ColorModifier, double>(ColorModifier.RedModulation,
                                                                          TSC.Pct(redModulation.Val.Value)));
                    continue;
                }
                RedOffset redOffset = element as RedOffset;
                if (redOffset != null)
                {
                    modifiers.Add(new KeyValuePair<ColorModifier, double>(ColorModifier.RedOffset,
                                                                          TSC.Pct(redOffset.Val.Value)));
                    continue;
                }
                Saturation saturation = element as Saturation;
                if (saturation != null)
                {
                    modifiers.Add(new KeyValuePair<ColorModifier, double>(ColorModifier.Saturation,
                                                                          TSC.Pct(saturation.Val.Value)));
                    continue;
                }
                SaturationModulation saturationModulation = element as SaturationModulation;
                if (saturationModulation != null)
                {
                    modifiers.Add(new KeyValuePair<ColorModifier, double>(ColorModifier.SaturationModulation,
                                                                          TSC.Pct(saturationModulation.Val.Value)));
                    continue;
                }
                SaturationOffset saturationOffset = element as SaturationOffset;
                if (saturationOffset != null)
                {
                    modifiers.Add(new KeyValuePair<ColorModifier, double>(ColorModifier.SaturationOffset,
                                                                          TSC.Pct(saturationOffset.Val.Value)));
                    continue;
                }
                Shade shade = element as Shade;
                if (shade != null)
                {
                    modifiers.Add(new KeyValuePair<ColorModifier, double>(ColorModifier.Shade,
                                                                          TSC.Pct(shade.Val.Value)));
                    continue;
                }
                Tint tint = element as Tint;
                if (tint != null)
                {
                    modifiers.Add(new KeyValuePair<ColorModifier, double>(ColorModifier.Tint,
                                                                          TSC.Pct(tint.Val.Value)));
                }
            }
        }

        /// <summary>
        /// This makes two passes. Color modifiers run first, in list order, each acting on the
        /// current color. Alpha modifiers are set aside and run afterwards in their own relative
        /// order, so alpha is always set after every color change wherever it appeared in the
        /// document. The final color is also left in this instance's color field, which is why F
        /// calls this on a copy.
        /// </summary>
        private Color? ApplyModifiers()
        {
            if (!color.HasValue)
            {
                return null;
            }
            List<KeyValuePair<ColorModifier, double>> alphaModifiers =
                new List<KeyValuePair<ColorModifier, double>>(0);
            foreach (KeyValuePair<ColorModifier, double> modifier in modifiers)
            {
                if (!color.HasValue)
                {
                    break;
                }
                Color current = color.Value;
                switch (modifier.Key)
                {
                    case ColorModifier.Alpha:
                    case ColorModifier.AlphaModulation:
                    case ColorModifier.AlphaOffset:
                        alphaModifiers.Add(modifier);
                        break;
                    // Blue passes 255 to TSC.RGBbrightSV, BlueModulation passes the current blue,
                    // and BlueOffset uses TSC.RGBdarkSV on the current blue. Green and Red follow
                    // the same pattern with true as the last argument, while the alpha pass uses
                    // false.
                    case (ColorModifier.Blue):
                        color = new Color?(Color.FromArgb(current.A, current.R, current.G,
                                                          (byte)
                                                          TSC.RGBbrightSV(255, modifier.Value,
                                                                true)));
                        break;
                    case (ColorModifier.BlueModulation):
                        color = new Color?(Color.FromArgb(current.A, current.R, current.G,
                                                          (byte)
                                                          TSC.RGBbrightSV(current.B, modifier.Value,
                                                                true)));
                        break;
                    case (ColorModifier.BlueOffset):
                        color = new Color?(Color.FromArgb(current.A, current.R, current.G,
                                                          (byte)
                                                          TSC.RGBdarkSV(current.B, modifier.Value,
                                                                true)));
                        break;
                    case (ColorModifier.Complement):
                        color = new Color?(GetComplement(current));
                        break;
                    case (ColorModifier.Gamma):
                        color = new Color?(ApplyGamma(current));
                        break;
                    case (ColorModifier.Gray):
                        color = new Color?(ToGray(current));
                        break;
                    case (ColorModifier.Green):
                        color = new Color?(Color.FromArgb(current.A, current.R,
                                                          (byte)
                                                          TSC.RGBbrightSV(255, modifier.Value,
                                                                true), current.B));
                        break;
                    case (ColorModifier.GreenModulation):
                        color = new Color?(Color.FromArgb(current.A, current.R,
                                                          (byte)
                                                          TSC.RGBbrightSV(current.G, modifier.Value,
                                                                true), current.B));
                        break;
                    case (ColorModifier.GreenOffset):
                        color = new Color?(Color.FromArgb(current.A, current.R,
                                                          (byte)
                                                          TSC.RGBdarkSV(current.G, modifier.Value,
                                                                true), current.B));
                        break;
                    // Every hue, luminance and saturation modifier goes through ApplyHslModifier.
                    // That method reads and writes the color field itself, so current is not used
                    // here.
                    case (ColorModifier.Hue):
                    case (ColorModifier.HueModulation):
                    case (ColorModifier.HueOffset):
                    case (ColorModifier.Luminance):
                    case (ColorModifier.LuminanceModulation):
                    case (ColorModifier.LuminanceOffset):
                    case (ColorModifier.Saturation):
                    case (ColorModifier.SaturationModulation):
                    case (ColorModifier.SaturationOffset):
                        ApplyHslModifier(modifier.Key, modifier.Value);
                        break;
                    case (ColorModifier.Inverse):
                        color = new Color?(Invert(current));
                        break;
                    case (ColorModifier.InverseGamma):
                        color = new Color?(ApplyInverseGamma(current));
                        break;
                    case (ColorModifier.Red):
                        color = new Color?(Color.FromArgb(current.A,
                                                          (byte)
                                                          TSC.RGBbrightSV(255, modifier.Value,
                                                                true), current.G, current.B));
                        break;
                    case (ColorModifier.RedModulation):
                        color = new Color?(Color.FromArgb(current.A,
                                                          (byte)
                                                          TSC.RGBbrightSV(current.R, modifier.Value,
                                                                true), current.G, current.B));
                        break;
                    case (ColorModifier.RedOffset):
                        color = new Color?(Color.FromArgb(current.A,
                                                          (byte)
                                                          TSC.RGBdarkSV(current.R, modifier.Value,
                                                                true), current.G, current.B));
                        break;
                    case (ColorModifier.Shade):
                        color = new Color?(ApplyShade(current, modifier.Value));
                        break;
                    case (ColorModifier.Tint):
                        color = new Color?(ApplyTint(current, modifier.Value));
                        break;
                }
            }
            // In the alpha pass only channel A changes. Alpha takes 255 as its base,
            // AlphaModulation takes the current alpha, and AlphaOffset goes through TSC.RGBdarkSV.
            foreach (KeyValuePair<ColorModifier, double> modifier in alphaModifiers)
            {
                if (!color.HasValue)
                {
                    break;
                }
                Color current = color.Value;
                switch (modifier.Key)
                {
                    case (ColorModifier.Alpha):
                        color = new Color?(Color.FromArgb((byte)
                                                          TSC.RGBbrightSV(255, modifier.Value,
                                                                false), current.R,
                                                          current.G, current.B));
                        break;
                    case (ColorModifier.AlphaModulation):
                        color = new Color?(Color.FromArgb((byte)
                                                          TSC.RGBbrightSV(current.A, modifier.Value,
                                                                false), current.R,
                                                          current.G, current.B));
                        break;
                    case (ColorModifier.AlphaOffset):
                        color = new Color?(Color.FromArgb((byte)
                                                          TSC.RGBdarkSV(current.A, modifier.Value,
                                                                false), current.R,
                                                          current.G, current.B));
                        break;
                }
            }
            return color;
        }

        /// <summary>
        /// The color is converted to HSL, one component is changed, and the result is converted
        /// back. Hue values are given in degrees: Hue 120 sets H to 120/360 ≈ 0.333, HueOffset 90
        /// adds 0.25, and the modulations multiply. The luminance kinds edit V.
        /// </summary>
        private void ApplyHslModifier(ColorModifier kind, double value)
        {
            if (!color.HasValue)
            {
                return;
            }
            TSC.SSC hsl = TSC.RGBToHSL(color.Value);
            hsl.Normalize(false);
            switch (kind)
            {
                case (ColorModifier.Hue):
                    hsl.H = value/360;
                    break;
                case (ColorModifier.HueModulation):
                    hsl.H *= value;
                    break;
                case (ColorModifier.HueOffset):
                    hsl.H += value/360;
                    break;
                case (ColorModifier.Luminance):
                    hsl.V = value;
                    break;
                case (ColorModifier.LuminanceModulation):
                    hsl.V *= value;
                    break;
                case (ColorModifier.LuminanceOffset):
                    hsl.V += value;
                    break;
                case (ColorModifier.Saturation):
                    hsl.S = value;
                    break;
                case (ColorModifier.SaturationModulation):
                    hsl.S *= value;
                    break;
                case (ColorModifier.SaturationOffset):
                    hsl.S = hsl.S + value;
                    break;
                // Any other kind returns before the conversion back, so the color field is left as
                // it was.
                default:
                    return;
            }
            // The edited values pass through Normalize(true) before TSC.HSLToRGB, matching the
            // Normalize(false) call made after TSC.RGBToHSL.
            hsl.Normalize(true);
            color = new Color?(TSC.HSLToRGB(hsl));
        }

        /// <summary>
        /// A Color2Type has no scheme branch here, so a theme slot can never be set through this
        /// path. The order is system, preset, hex, percentage, HSL.
        /// </summary>
        private void H(Color2Type color2)
        {
            if (color2 == null)
            {
                return;
            }
            if (color2.SystemColor != null)
            {
                color = YHD.H((SystemColorValues) color2.SystemColor.Val);
                ParseModifiers(color2.SystemColor);
                return;
            }
            if (color2.PresetColor != null)
            {
                color = YHD.I((PresetColorValues) color2.PresetColor.Val);
                ParseModifiers(color2.PresetColor);
                return;
            }
            if (color2.RgbColorModelHex != null)
            {
                color = new Color?(YHD.J(color2.RgbColorModelHex));
                ParseModifiers(color2.RgbColorModelHex);
                return;
            }
            if (color2.RgbColorModelPercentage != null)
            {
                color = new Color?(YHD.J(color2.RgbColorModelPercentage));
                ParseModifiers(color2.RgbColorModelPercentage);
                return;
            }
            if (color2.HslColor != null)
            {
                color = new Color?(YHD.J(color2.HslColor));
                ParseModifiers(color2.HslColor);
            }
        }

        /// <summary>
        /// A list of WPF stops sorted by offset is built first, and then the gradient shape is
        /// chosen. Stops whose color resolves to null are dropped. If none remain, this returns
        /// null and G falls back to the solid color.
        /// </summary>
        private Brush CreateGradientBrush(WSC theme, Rect bounds, double rotation)
        {
            GradientStopCollection stops = new GradientStopCollection();
            if (gradientFill.GradientStopList != null)
            {
                foreach (OpenXmlElement child in gradientFill.GradientStopList)
                {
                    // Every child of the stop list is cast to GradientStop, and a child of any
                    // other type makes the cast throw InvalidCastException.
                    GradientStop stop = (GradientStop) child;
                    // Each stop starts from a copy of this instance, so the fill's own scheme slot
                    // and modifiers carry into every stop. The stop's own modifiers come after
                    // them.
                    XGD stopColor = E();
                    stopColor.H(stop);
                    Color? resolved = stopColor.F(theme);
                    if (resolved.HasValue)
                    {
                        System.Windows.Media.GradientStop mediaStop =
                            new System.Windows.Media.GradientStop();
                        mediaStop.Color = resolved.Value;
                        mediaStop.Offset = TSC.Pct(stop.Position.Value);
                        // This is an insertion sort. The new stop goes before the first stop with
                        // a strictly greater offset, otherwise at the end, so equal offsets keep
                        // document order. For example, adding 0.5 to [0, 0.5, 1] inserts it at
                        // index 2, after the existing 0.5.
                        int count = stops.Count;
                        for (int index = 0; index <= count; index++)
                        {
                            if (index == count)
                            {
                                stops.Add(mediaStop);
                            }
                            else
                            {
                                if (stops[index].Offset > mediaStop.Offset)
                                {
                                    stops.Insert(index, mediaStop);
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            if (stops.Count == 0)
            {
                return null;
            }
            Brush brush = null;
            // A later linear or path element overwrites an earlier result. If the fill has
            // neither, the result is null.
            foreach (OpenXmlElement element in gradientFill.Elements())
            {
                LinearGradientFill linear =
                    element as LinearGradientFill;
                if (linear != null)
                {
                    brush = CreateLinearBrush(linear, stops, bounds, rotation);
                    continue;
                }
                PathGradientFill path =
                    element as PathGradientFill;
                if (path != null)
                {
                    brush = CreatePathBrush(path, stops, bounds, rotation);
                }
            }
            return brush;
        }

        private Brush CreateLinearBrush(LinearGradientFill linear,
                                        GradientStopCollection stops, Rect bounds, double rotation)
        {
            Brush brush = null;
            // If the attribute is absent, the gradient rotates with the shape.
            bool rotateWithShape = true;
            if (gradientFill.RotateWithShape != null)
            {
                rotateWithShape = gradientFill.RotateWithShape.Value;
            }
            if (linear != null)
            {
                // The angle attribute is optional; an omitted angle is 0.
                double angle = linear.Angle != null ? TSC.Deg(linear.Angle.Value) : 0;
                // Only a positive rotation is added, and the sum is reduced by 360 once. For
                // example, an angle of 300 with a rotation of 90 gives 390, which becomes 30.
                if (rotateWithShape && (rotation > 0))
                {
                    angle = angle + rotation >= 360 ? angle + rotation - 360 : angle + rotation;
                }
                if (!bounds.IsEmpty)
                {
                    double startX;
                    double startY;
                    double endX;
                    double endY;
                    // The vector comes back as fractions of the box and is turned into absolute
                    // points. With bounds (10, 20, 100, 50), start X 0 and end X 1 give 10 and
                    // 110.
                    TSC.CalculationOfGradientVector(angle, bounds.Width, bounds.Height, out startX, out startY, out endX, out endY);
                    startX = bounds.X + startX*bounds.Width;
                    startY = bounds.Y + startY*bounds.Height;
                    endX = bounds.X + endX*bounds.Width;
                    endY = bounds.Y + endY*bounds.Height;
                    brush =
                        new LinearGradientBrush(stops, new System.Windows.Point(startX, startY),
                                                new System.Windows.Point(endX, endY))
                            {
                                MappingMode = BrushMappingMode.Absolute
                            };
                }
                else
                {
                    double startX;
                    double startY;
                    double endX;
                    double endY;
                    // Without bounds, the unit-box vector is used directly and WPF maps it onto
                    // whatever area the brush paints.
                    TSC.CalculationOfGradientVector(angle, out startX, out startY, out endX, out endY);
                    brush =
                        new LinearGradientBrush(stops, new System.Windows.Point(startX, startY),
                                                new System.Windows.Point(endX, endY))
                            {
                                MappingMode = BrushMappingMode.RelativeToBoundingBox
                            };
                }
            }
            return brush;
        }

        /// <summary>
        /// A Circle path gives a radial brush. Rectangle and Shape paths give a solid brush from
        /// the lowest-offset stop. A missing Path value or any other kind gives null.
        /// </summary>
        private Brush CreatePathBrush(PathGradientFill path,
                                      GradientStopCollection stops, Rect bounds, double rotation)
        {
            Brush brush = null;
            bool rotateWithShape = true;
            if (gradientFill.RotateWithShape != null)
            {
                rotateWithShape = gradientFill.RotateWithShape.Value;
            }
            if (path != null)
            {
                if (path.Path.HasValue)
                {
                    if (path.Path.Value == PathShadeValues.Circle)
                    {
                        RadialGradientBrush radial = new RadialGradientBrush(stops);
                        // Without FillToRectangle, the radial brush keeps the WPF defaults for its
                        // center and radii.
                        if (path.FillToRectangle != null)
                        {
                            double centerX = 0d;
                            double centerY = 0d;
                            double right = 1d;
                            double bottom = 1d;
                            // Only Left and Top are read, and they become the center. The right
                            // and bottom edges stay fixed at 1.
                            if (path.FillToRectangle.Left != null)
                            {
                                centerX =
                                    TSC.Pct(path.FillToRectangle.Left.Value);
                            }
                            if (path.FillToRectangle.Top != null)
                            {
                                centerY =
                                    TSC.Pct(path.FillToRectangle.Top.Value);
                            }
                            // The center is rotated about (0.5, 0.5) by the shape rotation. A
                            // rotation of 90° moves (1, 0.5) to (0.5, 1).
                            if (rotateWithShape && (rotation > 0))
                            {
                                double rotatedX =
                                    (Math.Cos(rotation*Math.PI/180d)*
                                     (centerX - 0.5)) -
                                    (Math.Sin(rotation*Math.PI/180d)*
                                     (centerY - 0.5)) + 0.5;
                                double rotatedY =
                                    (Math.Sin(rotation*Math.PI/180d)*
                                     (centerX - 0.5)) +
                                    (Math.Cos(rotation*Math.PI/180d)*
                                     (centerY - 0.5)) + 0.5;
                                centerX = rotatedX;
                                centerY = rotatedY;
                            }
                            // The radius reaches from the center to the farthest corner of the
                            // unit box. For a center of (0.3, 0.8), farX is 1 because 0.3 ≤ 0.7
                            // and farY is 0 because 0.8 > 0.2, so the radius is √(0.49 + 0.64) ≈
                            // 1.063 and the last stop lands on that corner.
                            double farX = centerX <= (right - centerX) ? right : 0d;
                            double farY = centerY <= (bottom - centerY) ? bottom : 0d;
                            double radius =
                                Math.Sqrt(Math.Pow(Math.Abs(centerX - farX), 2d) +
                                          Math.Pow(Math.Abs(centerY - farY), 2d));
                            double otherRadius = radius;
                            // The center and gradient origin are given the same point, so the
                            // gradient spreads evenly outward from that center.
                            radial.Center = new System.Windows.Point(centerX, centerY);
                            radial.GradientOrigin =
                                new System.Windows.Point(centerX, centerY);
                            radial.RadiusX = radial.RadiusY = Math.Max(radius, otherRadius);
                        }
                        brush = radial;
                    }
                    else
                    {
                        if (path.Path.Value == PathShadeValues.Rectangle)
                        {
                            // Since the stops are sorted, index 0 holds the stop with the lowest
                            // offset. All other stops are not used for these path kinds.
                            if (stops.Count > 0)
                            {
                                brush =
                                    new SolidColorBrush(stops[0].
                                                        Color);
                            }
                        }
                        else
                        {
                            if (path.Path.Value ==
                                PathShadeValues.Shape)
                            {
                                if (stops.Count > 0)
                                {
                                    brush =
                                        new SolidColorBrush(stops[0].
                                                            Color);
                                }
                            }
                        }
                    }
                }
            }
            return brush;
        }

        /// <summary>
        /// Declaration order does not affect how modifiers are applied. ApplyModifiers follows list
        /// order and moves the three alpha kinds to the end.
        /// </summary>
        private enum ColorModifier
        {
            Alpha,
            AlphaModulation,
            AlphaOffset,
            Blue,
            BlueModulation,
            BlueOffset,
            Complement,
            Gamma,
            Gray,
            Green,
            GreenModulation,
            GreenOffset,
            Hue,
            HueModulation,
            HueOffset,
            Inverse,
            InverseGamma,
            Luminance,
            LuminanceModulation,
            LuminanceOffset,
            Red,
            RedModulation,
            RedOffset,
            Saturation,
            SaturationModulation,
            SaturationOffset,
            Shade,
            Tint
        }
    }
}
