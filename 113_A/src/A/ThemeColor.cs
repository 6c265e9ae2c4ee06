/*
 * Holds a DrawingML colour read from Open XML (a fixed colour, a scheme colour reference or a
 * gradient fill) together with the colour transforms found as its child elements, and turns it
 * into a WPF Color or Brush on demand. The constructors and Apply overloads fill four fields:
 * color, schemeColor, gradientFill and the ordered transforms list, which ReadTransforms only ever
 * appends to. Resolve works on a Clone, substitutes the scheme colour from cp.Settings unless the
 * reference is phClr, and then ApplyTransforms runs the non-alpha transforms in list order and the
 * alpha ones after them. ResolveBrush first tries a gradient brush built from per-stop clones and
 * falls back to a solid brush from Resolve, with optional tint and shade. Because resolving never
 * changes this instance, it can be resolved again.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using DOC = DocumentFormat.OpenXml.Drawing;
using Drarivan.ImageGearOfficeSdk;
namespace A {
    // a wrapper for a color, where the color itself may not be fully defined
    // until after parsing is complete
    // for clients:
    // call Resolve to take this representation into a System.Windows.Media.Color
#region Declaration
    internal class ThemeColor {
        /// <summary>
        /// One tag per colour transform child element that ReadTransforms recognises. The order of
        /// the tags here does not matter; what matters is the order of entries in the transforms
        /// list, which follows the document.
        /// </summary>
        private enum ColorTransform { Alpha, AlphaModulation, AlphaOffset, Blue, BlueModulation, BlueOffset,
                Complement, Gamma, Gray, Green, GreenModulation, GreenOffset, Hue, HueModulation, HueOffset,
                Inverse, InverseGamma, Luminance, LuminanceModulation, LuminanceOffset, Red, RedModulation,
                RedOffset, Saturation, SaturationModulation, SaturationOffset, Shade, Tint }
        /// <summary>
        /// The concrete colour once known. It stays null for a bare scheme reference or a gradient,
        /// and ApplyTransforms returns null while it is null, so ResolveBrush then builds no solid
        /// brush.
        /// </summary>
        private Nullable<Color> color;
        /// <summary>
        /// Any value other than phClr makes Resolve apply what cp.Settings.GetSchemeColor returns
        /// for it before the transforms run.
        /// </summary>
        private DOC.SchemeColorValues schemeColor = DOC.SchemeColorValues.PhColor; // "phClr" is default value
        /// <summary>
        /// Set only by the GradientFill constructor and carried over by Clone; when it is non-null,
        /// ResolveBrush tries CreateGradientBrush before anything else.
        /// </summary>
        private DOC.GradientFill gradientFill;
        /// <summary>
        /// Transform kind and value pairs in document order. A list is used because a transform may
        /// repeat and order changes the result. Entries are only ever added, so each constructor or
        /// Apply call that reads transforms stacks its entries after those already present. The
        /// capacity of 4 is only an initial size.
        /// </summary>
        private readonly List<KeyValuePair<ColorTransform, Double>> transforms = new List<KeyValuePair<ColorTransform, Double>>(4);
        /// <summary>
        /// Leaves color null and schemeColor at phClr, so Resolve returns null until Apply(Color)
        /// or another Apply overload supplies a colour.
        /// </summary>
        public ThemeColor() {
        }
        /// <summary>
        /// Goes through the private Apply(Color2Type), which has no scheme colour branch, so such a
        /// colour is always either concrete or absent.
        /// </summary>
        public ThemeColor(DOC.Color2Type t) {
            Apply(t);
        }
        /// <summary>
        /// Only the first present child is used, tested in the order scheme, system, preset, RGB
        /// hex, RGB percentage, HSL, and only that child's transforms are read. A null fill, or one
        /// with none of these children, leaves the instance empty.
        /// </summary>
        public ThemeColor(DOC.SolidFill f) {
            if (f == null) {
                return;
            }
            // A scheme child only records the reference, and the colour itself is looked up later
            // in Resolve. Unlike the public Apply overloads, this constructor stores a phClr value
            // as given.
            if (f.SchemeColor != null) {
                schemeColor = f.SchemeColor.Val;
                ReadTransforms(f.SchemeColor);
            } else if (f.SystemColor != null) {
                // A system colour prefers its lastClr attribute, converted through XAD.M, and
                // otherwise maps the system colour name through ColorHelper.
                if (f.SystemColor.LastColor != null) {
                    color = XAD.M(f.SystemColor.LastColor.Value);
                } else {
                    color = ColorHelper.GetColor(f.SystemColor.Val);
                }
                ReadTransforms(f.SystemColor);
            } else if (f.PresetColor != null) {
                color = ColorHelper.GetColor(f.PresetColor.Val);
                ReadTransforms(f.PresetColor);
            } else if (f.RgbColorModelHex != null) {
                color = ColorHelper.GetColor(f.RgbColorModelHex);
                ReadTransforms(f.RgbColorModelHex);
            } else if (f.RgbColorModelPercentage != null) {
                color = ColorHelper.GetColor(f.RgbColorModelPercentage);
                ReadTransforms(f.RgbColorModelPercentage);
            } else if (f.HslColor != null) {
                color = ColorHelper.GetColor(f.HslColor);
                ReadTransforms(f.HslColor);
            }
        }
        /// <summary>
        /// Only the element reference is kept, and its stops are read later in CreateGradientBrush.
        /// color stays null, so Resolve on this instance alone returns null and ResolveBrush relies
        /// on the gradient.
        /// </summary>
        public ThemeColor(DOC.GradientFill gradFill) {
            if (gradFill == null) {
                return;
            }
            gradientFill = gradFill;
        }
        /// <summary>
        /// Uses the public Apply overload, which keeps the default phClr when the reference's
        /// scheme child is itself phClr.
        /// </summary>
        public ThemeColor(DOC.StyleMatrixReferenceType s) {
            Apply(s);
        }
        /// <summary>
        /// Each single-element constructor here accepts null and then leaves the instance empty;
        /// otherwise it takes the element's colour and its transform children.
        /// </summary>
        public ThemeColor(DOC.SchemeColor s) {
            if (s != null) {
                schemeColor = s.Val;
                ReadTransforms(s);
            }
        }
        /// <summary>
        /// This constructor maps only the system colour name and ignores any lastClr attribute,
        /// unlike the system colour branch in the SolidFill constructor.
        /// </summary>
        public ThemeColor(DOC.SystemColor s) {
            if (s != null) {
                color = ColorHelper.GetColor(s.Val);
                ReadTransforms(s);
            }
        }
        public ThemeColor(DOC.PresetColor p) {
            if (p != null) {
                color = ColorHelper.GetColor(p.Val);
                ReadTransforms(p);
            }
        }
        public ThemeColor(DOC.RgbColorModelHex rgb) {
            if (rgb != null) {
                color = ColorHelper.GetColor(rgb);
                ReadTransforms(rgb);
            }
        }
        public ThemeColor(DOC.RgbColorModelPercentage rgbP) {
            if (rgbP != null) {
                color = ColorHelper.GetColor(rgbP);
                ReadTransforms(rgbP);
            }
        }
        public ThemeColor(DOC.HslColor hsl) {
            if (hsl != null) {
                color = ColorHelper.GetColor(hsl);
                ReadTransforms(hsl);
            }
        }
        /// <summary>
        /// Same child order and handling as the SolidFill constructor, applied to a font reference.
        /// </summary>
        public ThemeColor(DOC.FontReference fRef) {
            if (fRef == null) {
                return;
            }
            if (fRef.SchemeColor != null) {
                schemeColor = fRef.SchemeColor.Val;
                ReadTransforms(fRef.SchemeColor);
            } else if (fRef.SystemColor != null) {
                if (fRef.SystemColor.LastColor != null) {
                    color = XAD.M(fRef.SystemColor.LastColor.Value);
                } else {
                    color = ColorHelper.GetColor(fRef.SystemColor.Val);
                }
                ReadTransforms(fRef.SystemColor);
            } else if (fRef.PresetColor != null) {
                color = ColorHelper.GetColor(fRef.PresetColor.Val);
                ReadTransforms(fRef.PresetColor);
            } else if (fRef.RgbColorModelHex != null) {
                color = ColorHelper.GetColor(fRef.RgbColorModelHex);
                ReadTransforms(fRef.RgbColorModelHex);
            } else if (fRef.RgbColorModelPercentage != null) {
                color = ColorHelper.GetColor(fRef.RgbColorModelPercentage);
                ReadTransforms(fRef.RgbColorModelPercentage);
            } else if (fRef.HslColor != null) {
                color = ColorHelper.GetColor(fRef.HslColor);
                ReadTransforms(fRef.HslColor);
            }
        }
        /// <summary>
        /// Same child order and handling as the SolidFill constructor.
        /// </summary>
        public ThemeColor(DOC.ColorType ct) {
            if (ct == null) {
                return;
            }
            if (ct.SchemeColor != null) {
                schemeColor = ct.SchemeColor.Val;
                ReadTransforms(ct.SchemeColor);
            } else if (ct.SystemColor != null) {
                if (ct.SystemColor.LastColor != null) {
                    color = XAD.M(ct.SystemColor.LastColor.Value);
                } else {
                    color = ColorHelper.GetColor(ct.SystemColor.Val);
                }
                ReadTransforms(ct.SystemColor);
            } else if (ct.PresetColor != null) {
                color = ColorHelper.GetColor(ct.PresetColor.Val);
                ReadTransforms(ct.PresetColor);
            } else if (ct.RgbColorModelHex != null) {
                color = ColorHelper.GetColor(ct.RgbColorModelHex);
                ReadTransforms(ct.RgbColorModelHex);
            } else if (ct.RgbColorModelPercentage != null) {
                color = ColorHelper.GetColor(ct.RgbColorModelPercentage);
                ReadTransforms(ct.RgbColorModelPercentage);
            } else if (ct.HslColor != null) {
                color = ColorHelper.GetColor(ct.HslColor);
                ReadTransforms(ct.HslColor);
            }
        }
        /// <summary>
        /// Copies all four fields. The transforms are copied into a new list so that entries a
        /// clone appends do not reach the original; the gradient fill element itself is shared, not
        /// copied.
        /// </summary>
        private ThemeColor(ThemeColor o) {
            schemeColor = o.schemeColor;
            color = o.color;
            gradientFill = o.gradientFill;
            transforms = new List<KeyValuePair<ColorTransform, Double>>(o.transforms);
        }
        /// <summary>
        /// Resolve and CreateGradientBrush both work on clones, and that is what keeps resolving
        /// from changing this instance.
        /// </summary>
        public ThemeColor Clone() {
            return new ThemeColor(this);
        }
#endregion Declaration
        /// <summary>
        /// Scheme colours are looked up through cp.Settings.GetSchemeColor on a clone, so this instance keeps
        /// its scheme reference and transforms and can be resolved again against other settings.
        /// The placeholder value phClr is never looked up; it resolves from whatever colour is
        /// already set here, or to null when none is.
        /// </summary>
        public Nullable<Color> Resolve(ExcelCore cp) {
            ThemeColor resolved;
            // The clone already carries this instance's transforms, so they run after the scheme
            // colour has been put in place.
            if (schemeColor != DOC.SchemeColorValues.PhColor) {
                resolved = Clone();
                resolved.Apply(cp.Settings.GetSchemeColor(schemeColor));
            } else {
                // For phClr no lookup is made. A clone is still needed because ApplyTransforms
                // overwrites color on whatever instance runs it.
                resolved = Clone();
            }
            return resolved.ApplyTransforms();
        }
        /// <summary>
        /// With an empty rect, a linear gradient falls back to bounding-box mapping, and a rotation
        /// of 0 leaves gradient angles unrotated.
        /// </summary>
        public Brush ResolveBrush(ExcelCore cp) {
            return ResolveBrush(cp, Rect.Empty, 0.0);
        }
        public Brush ResolveBrush(ExcelCore cp, Rect r, double rotation) {
            // Passing -1 for tint and shade turns both off, because the five-argument overload
            // applies each one only when it is zero or more.
            return ResolveBrush(cp, r, rotation, -1.0, -1.0);
        }
        /// <summary>
        /// A gradient is tried first. If it gives null, for example when no stop resolves or the
        /// fill has neither a linear nor a path child, the solid colour from Resolve is used
        /// instead. Tint runs before shade, and both act on the already transformed colour. A
        /// colour that does not resolve gives a null brush.
        /// </summary>
        public Brush ResolveBrush(ExcelCore cp, Rect r, double rotation, double tint, double shade) {
            Brush b = null;
            if (gradientFill != null) {
                b = CreateGradientBrush(cp, r, rotation);
            }
            if (b == null) {
                Nullable<Color> c = Resolve(cp);
                if (c.HasValue) {
                    if (tint >= 0.0) {
                        c = ApplyTint(c.Value, tint);
                    }
                    if (shade >= 0.0) {
                        c = ApplyShade(c.Value, shade);
                    }
                }
                b = c.HasValue ? new SolidColorBrush(c.Value) : null;
            }
            return b;
        }
        /// <summary>
        /// Replaces only the concrete colour; schemeColor and the transforms list stay as they are.
        /// </summary>
        public void Apply(Color c) {
            color = c;
        }
        /// <summary>
        /// Uses the same child order as the constructors, but a phClr scheme child does not
        /// overwrite an earlier scheme choice, while its transforms are still appended. Calling it
        /// on an instance that already has transforms stacks the new ones after them.
        /// </summary>
        public void Apply(DOC.StyleMatrixReferenceType styleRef) {
            if (styleRef == null) {
                return;
            }
            if (styleRef.SchemeColor != null) {
                if (styleRef.SchemeColor.Val != DOC.SchemeColorValues.PhColor) {
                    schemeColor = styleRef.SchemeColor.Val;
                }
                ReadTransforms(styleRef.SchemeColor);
            } else if (styleRef.SystemColor != null) {
                if (styleRef.SystemColor.LastColor != null) {
                    color = XAD.M(styleRef.SystemColor.LastColor.Value);
                } else {
                    color = ColorHelper.GetColor(styleRef.SystemColor.Val);
                }
                ReadTransforms(styleRef.SystemColor);
            } else if (styleRef.PresetColor != null) {
                color = ColorHelper.GetColor(styleRef.PresetColor.Val);
                ReadTransforms(styleRef.PresetColor);
            } else if (styleRef.RgbColorModelHex != null) {
                color = ColorHelper.GetColor(styleRef.RgbColorModelHex);
                ReadTransforms(styleRef.RgbColorModelHex);
            } else if (styleRef.RgbColorModelPercentage != null) {
                color = ColorHelper.GetColor(styleRef.RgbColorModelPercentage);
                ReadTransforms(styleRef.RgbColorModelPercentage);
            } else if (styleRef.HslColor != null) {
                color = ColorHelper.GetColor(styleRef.HslColor);
                ReadTransforms(styleRef.HslColor);
            }
        }
        /// <summary>
        /// CreateGradientBrush calls this on a clone of the fill's own colour. A stop whose scheme
        /// child is phClr keeps the clone's scheme reference and colour, and the stop's transforms
        /// run after the clone's existing ones.
        /// </summary>
        public void Apply(DOC.GradientStop gs) {
            if (gs == null) {
                return;
            }
            if (gs.SchemeColor != null) {
                if (gs.SchemeColor.Val != DOC.SchemeColorValues.PhColor) {
                    schemeColor = gs.SchemeColor.Val;
                }
                ReadTransforms(gs.SchemeColor);
            } else if (gs.SystemColor != null) {
                if (gs.SystemColor.LastColor != null) {
                    color = XAD.M(gs.SystemColor.LastColor.Value);
                } else {
                    color = ColorHelper.GetColor(gs.SystemColor.Val);
                }
                ReadTransforms(gs.SystemColor);
            } else if (gs.PresetColor != null) {
                color = ColorHelper.GetColor(gs.PresetColor.Val);
                ReadTransforms(gs.PresetColor);
            } else if (gs.RgbColorModelHex != null) {
                color = ColorHelper.GetColor(gs.RgbColorModelHex);
                ReadTransforms(gs.RgbColorModelHex);
            } else if (gs.RgbColorModelPercentage != null) {
                color = ColorHelper.GetColor(gs.RgbColorModelPercentage);
                ReadTransforms(gs.RgbColorModelPercentage);
            } else if (gs.HslColor != null) {
                color = ColorHelper.GetColor(gs.HslColor);
                ReadTransforms(gs.HslColor);
            }
        }
        /// <summary>
        /// Multiplies each colour channel, after XAD.Q, by d and clamps it to 0 to 255 before XAD.R
        /// and the byte cast. Alpha is passed through unchanged.
        /// </summary>
        private static Color ApplyShade(Color c, double d) {
            double red = XAD.Q(c.R);
            double green = XAD.Q(c.G);
            double blue = XAD.Q(c.B);
            red = Math.Max(0, Math.Min(255, red * d));
            green = Math.Max(0, Math.Min(255, green * d));
            blue = Math.Max(0, Math.Min(255, blue * d));
            red = XAD.R(red);
            green = XAD.R(green);
            blue = XAD.R(blue);
            return Color.FromArgb(c.A, (byte)red, (byte)green, (byte)blue);
        }
        /// <summary>
        /// Scales each channel down by 255, blends it as c * t + (1 - t), then scales it back up.
        /// In the scaled value, t = 1 leaves the channel unchanged and t = 0 makes it 1, which
        /// scales back to 255 before XAD.R. Alpha is unchanged.
        /// </summary>
        private static Color ApplyTint(Color c, double t) {
            double red = XAD.Q(c.R);
            double green = XAD.Q(c.G);
            double blue = XAD.Q(c.B);
            red /= 255;
            green /= 255;
            blue /= 255;
            red = Math.Max(0, Math.Min(255, red * t + (1 - t)));
            green = Math.Max(0, Math.Min(255, green * t + (1 - t)));
            blue = Math.Max(0, Math.Min(255, blue * t + (1 - t)));
            red *= 255;
            green *= 255;
            blue *= 255;
            red = XAD.R(red);
            green = XAD.R(green);
            blue = XAD.R(blue);
            return Color.FromArgb(c.A, (byte)red, (byte)green, (byte)blue);
        }
        /// <summary>
        /// Each channel is mirrored within 0 to 255, so red 200 becomes 55. Alpha is kept.
        /// </summary>
        private static Color Invert(Color c) {
            return Color.FromArgb(c.A, (byte)(255 - c.R), (byte)(255 - c.G), (byte)(255 - c.B));
        }
        /// <summary>
        /// Raises each channel, taken as a fraction of 255, to the power 0.45 and scales it back,
        /// truncating on the byte cast. For example, red 64 gives 64 / 255 = 0.251, then 0.251 ^
        /// 0.45 ≈ 0.537, and times 255 ≈ 136.9, which is stored as 136.
        /// </summary>
        private static Color ApplyGamma(Color c) {
            double gamma = 0.45;
            double red = Math.Pow(c.R / 255.0, gamma) * 255.0;
            double green = Math.Pow(c.G / 255.0, gamma) * 255.0;
            double blue = Math.Pow(c.B / 255.0, gamma) * 255.0;
            return Color.FromArgb(c.A, (byte)red, (byte)green, (byte)blue);
        }
        /// <summary>
        /// The exponent is 1 / 0.45, the reverse of ApplyGamma, so mid and dark channels get
        /// darker. For example, 128 gives 0.502 ^ 2.222 ≈ 0.216, and times 255 ≈ 55.1, which is
        /// truncated to 55.
        /// </summary>
        private static Color ApplyInverseGamma(Color c) {
            double gamma = 2.2222222222222223;
            double red = Math.Pow(c.R / 255.0, gamma) * 255.0;
            double green = Math.Pow(c.G / 255.0, gamma) * 255.0;
            double blue = Math.Pow(c.B / 255.0, gamma) * 255.0;
            return Color.FromArgb(c.A, (byte)red, (byte)green, (byte)blue);
        }
        private static Color ToGray(Color c) {
            // These weights add up to 1, so pure white (255,255,255) stays 255.
            double gray = (c.R * 21 + c.G * 72 + c.B * 7) / 100.0;
            // For example, pure red (255, 0, 0) gives 255 * 21 / 100 = 53.55, which the byte cast
            // truncates to 53. Alpha is kept.
            return Color.FromArgb(c.A, (byte)gray, (byte)gray, (byte)gray);
        }
        /// <summary>
        /// Converts the colour through XAD.O, takes hsl.D times 360 as the hue in degrees, and
        /// moves it by half a turn: 300 becomes 120 and 90 becomes 270, so the result stays below
        /// 360. The change is made between the hsl.G(false) and hsl.G(true) calls, as in ApplyHsl.
        /// </summary>
        private static Color GetComplement(Color c) {
            XAD.WAD hsl = XAD.O(c);
            hsl.G(false);
            double hue = hsl.D;
            hue *= 360.0;
            double flipped = hue < 180.0 ? hue + 180.0 : hue - 180.0;
            hsl.D = flipped / 360.0;
            hsl.G(true);
            return XAD.P(hsl);
        }
        /// <summary>
        /// Walks the direct children in document order and appends one entry for each recognised
        /// transform, skipping any other child. Complement, Gamma, Gray, Inverse and InverseGamma
        /// carry no value, so 1.0 is stored and ApplyTransforms ignores it. Hue and HueOffset
        /// values go through XAD.D, and ApplyHsl divides them by 360; every other value goes
        /// through XAD.K.
        /// </summary>
        private void ReadTransforms(DocumentFormat.OpenXml.OpenXmlCompositeElement ce) {
            foreach (DocumentFormat.OpenXml.OpenXmlElement item in ce.Elements()) {
                var alpha = item as DOC.Alpha;
                if (alpha != null) {
                    transforms.Add(new KeyValuePair<ColorTransform, Double>(ColorTransform.Alpha, XAD.K(alpha.Val)));
                    continue;
                }
                var alphaModulation = item as DOC.AlphaModulation;
                if (alphaModulation != null) {
                    transforms.Add(new KeyValuePair<ColorTransform, Double>(ColorTransform.AlphaModulation, XAD.K(alphaModulation.Val)));
                    continue;
                }
                var alphaOffset = item as DOC.AlphaOffset;
                if (alphaOffset != null) {
                    transforms.Add(new KeyValuePair<ColorTransform, Double>(ColorTransform.AlphaOffset, XAD.K(alphaOffset.Val)));
                    continue;
                }
                var blue = item as DOC.Blue;
                if (blue != null) {
                    transforms.Add(new KeyValuePair<ColorTransform, Double>(ColorTransform.Blue, XAD.K(blue.Val)));
                    continue;
                }
                var blueModulation = item as DOC.BlueModulation;
                if (blueModulation != null) {
                    transforms.Add(new KeyValuePair<ColorTransform, Double>(ColorTransform.BlueModulation, XAD.K(blueModulation.Val)));
                    continue;
                }
                var blueOffset = item as DOC.BlueOffset;
                if (blueOffset != null) {
                    transforms.Add(new KeyValuePair<ColorTransform, Double>(ColorTransform.BlueOffset, XAD.K(blueOffset.Val)));
                    continue;
                }
                var complement = item as DOC.Complement;
                if (complement != null) {
                    transforms.Add(new KeyValuePair<ColorTransform, Double>(ColorTransform.Complement, 1.0));
                    continue;
                }
                var gamma = item as DOC.Gamma;
                if (gamma != null) {
                    transforms.Add(new KeyValuePair<ColorTransform, Double>(ColorTransform.Gamma, 1.0));
                    continue;
                }
                var gray = item as DOC.Gray;
                if (gray != null) {
                    transforms.Add(new KeyValuePair<ColorTransform, Double>(ColorTransform.Gray, 1.0));
                    continue;
                }
                var green = item as DOC.Green;
                if (green != null) {
                    transforms.Add(new KeyValuePair<ColorTransform, Double>(ColorTransform.Green, XAD.K(green.Val)));
                    continue;
                }
                var greenModulation = item as DOC.GreenModulation;
                if (greenModulation != null) {
                    transforms.Add(new KeyValuePair<ColorTransform, Double>(ColorTransform.GreenModulation, XAD.K(greenModulation.Val)));
                    continue;
                }
                var greenOffset = item as DOC.GreenOffset;
                if (greenOffset != null) {
                    transforms.Add(new KeyValuePair<ColorTransform, Double>(ColorTransform.GreenOffset, XAD.K(greenOffset.Val)));
                    continue;
                }
                var hue = item as DOC.Hue;
                if (hue != null) {
                    transforms.Add(new KeyValuePair<ColorTransform, Double>(ColorTransform.Hue, XAD.D(hue.Val)));
                    continue;
                }
                var hueModulation = item as DOC.HueModulation;
                if (hueModulation != null) {
                    transforms.Add(new KeyValuePair<ColorTransform, Double>(ColorTransform.HueModulation, XAD.K(hueModulation.Val)));
                    continue;
                }
                var hueOffset = item as DOC.HueOffset;
                if (hueOffset != null) {
                    transforms.Add(new KeyValuePair<ColorTransform, Double>(ColorTransform.HueOffset, XAD.D(hueOffset.Val)));
                    continue;
                }
                var inverse = item as DOC.Inverse;
                if (inverse != null) {
                    transforms.Add(new KeyValuePair<ColorTransform, Double>(ColorTransform.Inverse, 1.0));
                    continue;
                }
                var inverseGamma = item as DOC.InverseGamma;
                if (inverseGamma != null) {
                    transforms.Add(new KeyValuePair<ColorTransform, Double>(ColorTransform.InverseGamma, 1.0));
                    continue;
                }
                var luminance = item as DOC.Luminance;
                if (luminance != null) {
                    transforms.Add(new KeyValuePair<ColorTransform, Double>(ColorTransform.Luminance, XAD.K(luminance.Val)));
                    continue;
                }
                var luminanceModulation = item as DOC.LuminanceModulation;
                if (luminanceModulation != null) {
                    transforms.Add(new KeyValuePair<ColorTransform, Double>(ColorTransform.LuminanceModulation, XAD.K(luminanceModulation.Val)));
                    continue;
                }
                var luminanceOffset = item as DOC.LuminanceOffset;
                if (luminanceOffset != null) {
                    transforms.Add(new KeyValuePair<ColorTransform, Double>(ColorTransform.LuminanceOffset, XAD.K(luminanceOffset.Val)));
                    continue;
                }
                var red = item as DOC.Red;
                if (red != null) {
                    transforms.Add(new KeyValuePair<ColorTransform, Double>(ColorTransform.Red, XAD.K(red.Val)));
                    continue;
                }
                var redModulation = item as DOC.RedModulation;
                if (redModulation != null) {
                    transforms.Add(new KeyValuePair<ColorTransform, Double>(ColorTransform.RedModulation, XAD.K(redModulation.Val)));
                    continue;
                }
                var redOffset = item as DOC.RedOffset;
                if (redOffset != null) {
                    transforms.Add(new KeyValuePair<ColorTransform, Double>(ColorTransform.RedOffset, XAD.K(redOffset.Val)));
                    continue;
                }
                var saturation = item as DOC.Saturation;
                if (saturation != null) {
                    transforms.Add(new KeyValuePair<ColorTransform, Double>(ColorTransform.Saturation, XAD.K(saturation.Val)));
                    continue;
                }
                var saturationModulation = item as DOC.SaturationModulation;
                if (saturationModulation != null) {
                    transforms.Add(new KeyValuePair<ColorTransform, Double>(ColorTransform.SaturationModulation, XAD.K(saturationModulation.Val)));
                    continue;
                }
                var saturationOffset = item as DOC.SaturationOffset;
                if (saturationOffset != null) {
                    transforms.Add(new KeyValuePair<ColorTransform, Double>(ColorTransform.SaturationOffset, XAD.K(saturationOffset.Val)));
                    continue;
                }
                var shade = item as DOC.Shade;
                if (shade != null) {
                    transforms.Add(new KeyValuePair<ColorTransform, Double>(ColorTransform.Shade, XAD.K(shade.Val)));
                    continue;
                }
                var tint = item as DOC.Tint;
                if (tint != null) {
                    transforms.Add(new KeyValuePair<ColorTransform, Double>(ColorTransform.Tint, XAD.K(tint.Val)));
                    continue;
                }
            }
        }
        /// <summary>
        /// Works on color in place, which is why callers run it on a clone. Non-alpha transforms
        /// are applied one by one in list order, each reading the result of the one before. Alpha
        /// transforms are set aside and applied afterwards, still in their own relative order.
        /// </summary>
        private Nullable<Color> ApplyTransforms() {
            if (!color.HasValue) {
                return null;
            }
            var alphaTransforms = new List<KeyValuePair<ColorTransform, Double>>(0);
            foreach (var kvp in transforms) {    // do the transforms that do not operate exclusively on alpha
                if (!color.HasValue) {
                    break;
                }
                Color c = color.Value;
                switch (kvp.Key) {
                    case ColorTransform.Alpha:
                    case ColorTransform.AlphaModulation:
                    case ColorTransform.AlphaOffset:
                        // the alphas really need to be processed last
                        alphaTransforms.Add(kvp);
                        break;
                    // Blue, Green and Red pass 255 as the base to XAD.S, the Modulation cases pass
                    // the current channel, and the Offset cases use XAD.T. The other channels and
                    // alpha are carried over unchanged.
                    case ColorTransform.Blue:
                        color = Color.FromArgb(c.A, c.R, c.G, (byte)XAD.S(255.0, kvp.Value, true));
                        break;
                    case ColorTransform.BlueModulation:
                        color = Color.FromArgb(c.A, c.R, c.G, (byte)XAD.S(c.B, kvp.Value, true));
                        break;
                    case ColorTransform.BlueOffset:
                        color = Color.FromArgb(c.A, c.R, c.G, (byte)XAD.T(c.B, kvp.Value, true));
                        break;
                    case ColorTransform.Complement:
                        color = GetComplement(c);
                        break;
                    case ColorTransform.Gamma:
                        color = ApplyGamma(c);
                        break;
                    case ColorTransform.Gray:
                        color = ToGray(c);
                        break;
                    case ColorTransform.Green:
                        color = Color.FromArgb(c.A, c.R, (byte)XAD.S(255.0, kvp.Value, true), c.B);
                        break;
                    case ColorTransform.GreenModulation:
                        color = Color.FromArgb(c.A, c.R, (byte)XAD.S(c.G, kvp.Value, true), c.B);
                        break;
                    case ColorTransform.GreenOffset:
                        color = Color.FromArgb(c.A, c.R, (byte)XAD.T(c.G, kvp.Value, true), c.B);
                        break;
                    // All hue, saturation and luminance cases go through ApplyHsl, which converts
                    // the current colour, changes one component and converts back. Consecutive HSL
                    // transforms therefore each start from the RGB result of the previous one.
                    case ColorTransform.Hue:
                    case ColorTransform.HueModulation:
                    case ColorTransform.HueOffset:
                    case ColorTransform.Luminance:
                    case ColorTransform.LuminanceModulation:
                    case ColorTransform.LuminanceOffset:
                    case ColorTransform.Saturation:
                    case ColorTransform.SaturationModulation:
                    case ColorTransform.SaturationOffset:
                        ApplyHsl(kvp.Key, kvp.Value);
                        break;
                    case ColorTransform.Inverse:
                        color = Invert(c);
                        break;
                    case ColorTransform.InverseGamma:
                        color = ApplyInverseGamma(c);
                        break;
                    case ColorTransform.Red:
                        color = Color.FromArgb(c.A, (byte)XAD.S(255.0, kvp.Value, true), c.G, c.B);
                        break;
                    case ColorTransform.RedModulation:
                        color = Color.FromArgb(c.A, (byte)XAD.S(c.R, kvp.Value, true), c.G, c.B);
                        break;
                    case ColorTransform.RedOffset:
                        color = Color.FromArgb(c.A, (byte)XAD.T(c.R, kvp.Value, true), c.G, c.B);
                        break;
                    case ColorTransform.Shade:
                        color = ApplyShade(c, kvp.Value);
                        break;
                    case ColorTransform.Tint:
                        color = ApplyTint(c, kvp.Value);
                        break;
                }
            }
            foreach (var kvp in alphaTransforms) {    // do the alphas last
                if (!color.HasValue) {
                    break;
                }
                Color c = color.Value;
                switch (kvp.Key) {
                    // Alpha uses 255 as its base and AlphaModulation uses the current alpha, like
                    // the channel cases, but both pass false as the last argument to XAD.S and
                    // XAD.T. The colour channels are kept.
                    case ColorTransform.Alpha:
                        color = Color.FromArgb((byte)XAD.S(255.0, kvp.Value, false), c.R, c.G, c.B);
                        break;
                    case ColorTransform.AlphaModulation:
                        color = Color.FromArgb((byte)XAD.S(c.A, kvp.Value, false), c.R, c.G, c.B);
                        break;
                    case ColorTransform.AlphaOffset:
                        color = Color.FromArgb((byte)XAD.T(c.A, kvp.Value, false), c.R, c.G, c.B);
                        break;
                }
            }
            return color;
        }
        /// <summary>
        /// The luminance cases act on hsl.F, the saturation cases on hsl.E and the hue cases on
        /// hsl.D. Modulation then offset therefore differs from offset then modulation: with hsl.F
        /// at 0.4, a modulation of 0.5 followed by an offset of 0.1 gives 0.3, while the reverse
        /// order gives 0.25. An unlisted transform returns before G(true) and leaves color
        /// untouched.
        /// </summary>
        private void ApplyHsl(ColorTransform transform, Double value) {
            if (!color.HasValue) {
                return;
            }
            XAD.WAD hsl = XAD.O(color.Value);
            hsl.G(false);
            switch (transform) {
                case ColorTransform.Hue:
                    hsl.D = value / 360.0;
                    break;
                case ColorTransform.HueModulation:
                    hsl.D *= value;
                    break;
                case ColorTransform.HueOffset:
                    hsl.D = (hsl.D += (value / 360.0));
                    break;
                case ColorTransform.Luminance:
                    hsl.F = value;
                    break;
                case ColorTransform.LuminanceModulation:
                    hsl.F *= value;
                    break;
                case ColorTransform.LuminanceOffset:
                    hsl.F += value;
                    break;
                case ColorTransform.Saturation:
                    hsl.E = value;
                    break;
                case ColorTransform.SaturationModulation:
                    hsl.E *= value;
                    break;
                case ColorTransform.SaturationOffset:
                    hsl.E += value;
                    break;
                default:
                    return;
            }
            hsl.G(true);
            color = XAD.P(hsl);
        }
        /// <summary>
        /// Handles the same colour children as the SolidFill constructor except the scheme colour,
        /// and maps a system colour by name only, without lastClr.
        /// </summary>
        private void Apply(DOC.Color2Type ct) {
            if (ct == null) {
                return;
            }
            if (ct.SystemColor != null) {
                color = ColorHelper.GetColor(ct.SystemColor.Val);
                ReadTransforms(ct.SystemColor);
            } else if (ct.PresetColor != null) {
                color = ColorHelper.GetColor(ct.PresetColor.Val);
                ReadTransforms(ct.PresetColor);
            } else if (ct.RgbColorModelHex != null) {
                color = ColorHelper.GetColor(ct.RgbColorModelHex);
                ReadTransforms(ct.RgbColorModelHex);
            } else if (ct.RgbColorModelPercentage != null) {
                color = ColorHelper.GetColor(ct.RgbColorModelPercentage);
                ReadTransforms(ct.RgbColorModelPercentage);
            } else if (ct.HslColor != null) {
                color = ColorHelper.GetColor(ct.HslColor);
                ReadTransforms(ct.HslColor);
            }
        }
        /// <summary>
        /// Each stop is resolved on its own clone, so the fill's colour and transforms act as a
        /// base that the stop's Apply(GradientStop) builds on. Stops that resolve to null are
        /// dropped; if none are left, null is returned and ResolveBrush falls back to a solid
        /// colour.
        /// </summary>
        private Brush CreateGradientBrush(ExcelCore cp, Rect r, Double rotation) {
            // Resolve the GradientStops
            GradientStopCollection gsc = new GradientStopCollection();
            if (gradientFill.GradientStopList != null) {
                foreach (var item in gradientFill.GradientStopList) {
                    var gstop = (DOC.GradientStop)item;
                    var stopColor = Clone();
                    stopColor.Apply(gstop);

                    // Resolve on the clone looks up the stop's own scheme colour in cp.Settings,
                    // if the stop set one.
                    Nullable<Color> c = stopColor.Resolve(cp);
                    if (c.HasValue) {
                        // build a System GradientStop
                        var tstop = new GradientStop();
                        tstop.Color = c.Value;
                        // The offset comes from the stop's Position through XAD.K.
                        tstop.Offset = XAD.K(gstop.Position);

                        // insert the element in sorted order
                        int m = gsc.Count;
                        // Inserting before the first strictly larger offset keeps the collection
                        // sorted and keeps equal offsets in document order. Stops at 0.5, 0.2 and
                        // 0.5 end up as 0.2, then the first 0.5, then the second 0.5.
                        for (int i = 0; i <= m; ++i) {
                            if (i == m) {
                                gsc.Add(tstop);
                                break;
                            } else if (gsc[i].Offset > tstop.Offset) {
                                gsc.Insert(i, tstop);
                                break;
                            }
                        }
                    }
                }
            }
            if (gsc.Count == 0) {
                return null;    // no colors, no gradient
            }
            // Figure out what kind of fill to use
            Brush b = null;
            // Every linear or path child is converted and each one overwrites b, so the last such
            // child in the fill decides the brush. With neither kind of child, null is returned.
            foreach (var item in gradientFill) {
                var fillType = item as DOC.LinearGradientFill;
                if (fillType != null) {
                    b = CreateLinearBrush(fillType, gsc, r, rotation);
                    continue;
                }
                var pathGradientFill = item as DOC.PathGradientFill;
                if (pathGradientFill != null) {
                    b = CreatePathBrush(pathGradientFill, gsc, r, rotation);
                    continue;
                }
            }
            return b;
        }
        /// <summary>
        /// rotateWithShape defaults to true when the attribute is absent. The angle comes from the
        /// lin element's Angle through XAD.D, or is 0 when that is missing.
        /// </summary>
        private Brush CreateLinearBrush(DOC.LinearGradientFill linFill, GradientStopCollection gsc, Rect r, Double rotation) {
            Brush b = null;
            bool rotateWithShape = true;
            if (gradientFill.RotateWithShape != null) {
                rotateWithShape = gradientFill.RotateWithShape.Value;
            }
            if (linFill != null) {
                var angle = linFill.Angle != null ? XAD.D(linFill.Angle.Value) : 0.0;
                // take account shape rotation if applicable
                if (rotateWithShape && rotation > 0.0) {
                    // A positive shape rotation is added and wrapped once past 360, so an angle of
                    // 300 with a rotation of 90 becomes 30. A negative rotation is not applied.
                    angle = angle + rotation >= 360.0 ? angle + rotation - 360.0 : angle + rotation;
                }
                double startX, startY, endX, endY;
                // default to absolute mapping mode
                BrushMappingMode bmm = BrushMappingMode.Absolute;
                // we got a rect and can therefore give an absolute brush mapping
                if (!r.IsEmpty) {
                    // XAD.J's outputs are scaled by the rect size and moved by its origin, so they
                    // are used as fractions of the box. The points end up in absolute coordinates,
                    // which is why the mapping mode stays Absolute.
                    XAD.J(angle, r.Width, r.Height, out startX, out startY, out endX, out endY);
                    // translate the start and end to the rect
                    startX = r.X + startX * r.Width;
                    startY = r.Y + startY * r.Height;
                    endX = r.X + endX * r.Width;
                    endY = r.Y + endY * r.Height;
                } else {    // no Rect given, so use a bounding box, which is the default anyway
                    // Without a rect, the points are used as J gives them, and the brush maps them
                    // against the filled element's bounding box.
                    XAD.J(angle, out startX, out startY, out endX, out endY);
                    bmm = BrushMappingMode.RelativeToBoundingBox;
                }
                
                b = new LinearGradientBrush(gsc, new Point(startX, startY), new Point(endX, endY));
                ((LinearGradientBrush)b).MappingMode = bmm;
            }
            return b;
        }
        // this method resolves the effect of the path on the gradiation
        private Brush CreatePathBrush(DOC.PathGradientFill pathFill, GradientStopCollection gsc, Rect r, Double rotation) {
            Brush b = null;
            bool rotateWithShape = true;
            if (gradientFill.RotateWithShape != null) {
                rotateWithShape = gradientFill.RotateWithShape.Value;
            }
            if (pathFill != null) {
                if (pathFill.Path.HasValue && pathFill.Path.Value == DOC.PathShadeValues.Circle) {
                    // Without fillToRect, the brush keeps WPF's defaults: a centre and origin at
                    // (0.5, 0.5) and radii of 0.5, all relative to the bounding box.
                    RadialGradientBrush rgb = new RadialGradientBrush(gsc);
                    // You have to use the rectangle to calculate a proper polar center.
                    // Fortunately, PathGradienFill.FillToRectangle is there to give us this information.
                    if (pathFill.FillToRectangle != null) {
                        // Only the left and top edges of fillToRect are read, and that point
                        // becomes the gradient centre. Right and bottom stay at 1 and serve as the
                        // far edges in the radius calculation.
                        var left = 0.0;
                        var top = 0.0;
                        var right = 1.0;
                        var bottom = 1.0;
                        if (pathFill.FillToRectangle.Left != null) {
                            left = XAD.K(pathFill.FillToRectangle.Left.Value);
                        }
                        if (pathFill.FillToRectangle.Top != null) {
                            top = XAD.K(pathFill.FillToRectangle.Top.Value);
                        }
                        // rotate the entire rectangle if applicable
                        if (rotateWithShape && rotation > 0.0) {
                            // we can rotate about the center of the rectangle
                            // meaning that the rotatedRect is merely an offset from the center
                            var rotatedLeft = Math.Cos(rotation * Math.PI / 180.0) * (left - 0.5) - Math.Sin(rotation * Math.PI / 180.0) * (top - 0.5) + 0.5;
                            // rotatedLeft and rotatedTop rotate the point about (0.5, 0.5) by the
                            // shape rotation in degrees; for example, (0.5, 0) rotated by 90
                            // becomes (1, 0.5).
                            var rotatedTop = Math.Sin(rotation * Math.PI / 180.0) * (left - 0.5) + Math.Cos(rotation * Math.PI / 180.0) * (top - 0.5) + 0.5;
                            left = rotatedLeft;
                            top = rotatedTop;
                        }
                        //inside the square, so there are four corners, each of which is a candidate for the RadiusX
                        var upperLeft = left <= right - left ? right : 0.0;
                        var upperRight = top <= bottom - top ? bottom : 0.0;
                        var rectWidth = Math.Sqrt(Math.Pow(Math.Abs(left - upperLeft), 2.0) + Math.Pow(Math.Abs(top - upperRight), 2.0));
                        double height = rectWidth;

                        // Centre and origin are the same point, so the gradient radiates evenly
                        // from the fillToRect point, in bounding-box units because the mapping
                        // mode is left at its default.
                        rgb.Center = new Point(left, top);
                        rgb.GradientOrigin = new Point(left, top);
                        rgb.RadiusX = rgb.RadiusY = Math.Max(rectWidth, height);
                    }
                    b = rgb;
                } else if (pathFill.Path.HasValue && pathFill.Path.Value == DOC.PathShadeValues.Rectangle) {
                    // once again, WPF does not have a way to produce this gradation
                    // for now, I am passing back a solid color which is at least
                    // better than nothing
                    if (gsc.Count > 0) {
                        // gsc[0] is the stop with the lowest offset, because CreateGradientBrush
                        // inserts stops in sorted order and never returns an empty collection
                        // here.
                        b = new SolidColorBrush(gsc[0].Color);
                    }
                } else if (pathFill.Path.HasValue && pathFill.Path.Value == DOC.PathShadeValues.Shape) {
                    // same applies here as when PathShadeValues.Rectangle
                    if (gsc.Count > 0) {
                        b = new SolidColorBrush(gsc[0].Color);
                    }
                }
            }
            return b;
        }
    }
}
