/*
 * Builds a semicolon-separated key:value string from the text-formatting values that this
 * element's Style reports. FRC registers eight dependency properties: two brushes, font family,
 * size, stretch, style, weight and a text-effect collection. ND asks Style.S about seven of them
 * through a ref argument and notes whether any was reported. It then writes one entry per value
 * that differs from its own local default.
 */
using DocumentFormat.OpenXml.Presentation;
using DocumentFormat.OpenXml;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.TextFormatting;
namespace A {
    internal abstract class FRC : PQC
    {
        public FRC(JJD A) : base(A)
        {
        }
        /// <summary>
        /// Registered dependency properties. The defaults in the metadata apply to the element, and
        /// they are separate from the local defaults ND starts from before querying Style.
        /// </summary>
        public static readonly DependencyProperty H = DependencyProperty.Register(WFD.B(2350), typeof(Brush), typeof(FRC), new PropertyMetadata(null));
        public static readonly DependencyProperty I = DependencyProperty.Register(WFD.B(2371), typeof(FontFamily), typeof(FRC), new PropertyMetadata(new FontFamily(WFD.B(7249))));
        public static readonly DependencyProperty J = DependencyProperty.Register(WFD.B(2392), typeof(double), typeof(FRC), new PropertyMetadata(11 * MDD.B));
        public static readonly DependencyProperty K = DependencyProperty.Register(WFD.B(2409), typeof(FontStretch), typeof(FRC), new PropertyMetadata(FontStretches.Normal));
        public static readonly DependencyProperty L = DependencyProperty.Register(WFD.B(2432), typeof(FontStyle), typeof(FRC), new PropertyMetadata(FontStyles.Normal));
        public static readonly DependencyProperty M = DependencyProperty.Register(WFD.B(2451), typeof(FontWeight), typeof(FRC), new PropertyMetadata(FontWeights.Normal));
        public static readonly DependencyProperty N = DependencyProperty.Register(WFD.B(2472), typeof(Brush), typeof(FRC), new PropertyMetadata(Brushes.Black));
        public static readonly DependencyProperty O = DependencyProperty.Register(WFD.B(2493), typeof(TextEffectCollection), typeof(FRC), new PropertyMetadata(null));
        public virtual string ND()
        {
            // hasStyle becomes true as soon as any Style.S call reports a value. If it stays
            // false, the method returns the empty string without building anything.
            bool hasStyle = false;
            FontFamily fontFamily = null;
            if (Style.S<FontFamily>(I, ref fontFamily)) {
                hasStyle = true;
            }
            // NegativeInfinity marks that no size was reported, because any real font size is a
            // finite number. The check below compares against this value rather than against zero.
            double fontSize = double.NegativeInfinity;
            if (Style.S<double>(J, ref fontSize)) {
                hasStyle = true;
            }
            // Stretch, style and weight start at Normal. A value that Style reports as Normal is
            // therefore treated like no value and is not written.
            FontStretch fontStretch = FontStretches.Normal;
            if (Style.S<FontStretch>(K, ref fontStretch)) {
                hasStyle = true;
            }
            FontStyle fontStyle = FontStyles.Normal;
            if (Style.S<FontStyle>(L, ref fontStyle)) {
                hasStyle = true;
            }
            FontWeight fontWeight = FontWeights.Normal;
            if (Style.S<FontWeight>(M, ref fontWeight)) {
                hasStyle = true;
            }
            Brush foreground = null;
            if (Style.S<Brush>(N, ref foreground)) {
                hasStyle = true;
            }
            TextEffectCollection textEffects = null;
            if (Style.S<TextEffectCollection>(O, ref textEffects)) {
                hasStyle = true;
            }
            // A result can still be empty when hasStyle is true. This happens when every reported
            // value equals its default, is null, or is a brush that is not a SolidColorBrush.
            string result = string.Empty;
            if (hasStyle) {
                string entry = string.Empty;
                SolidColorBrush solidBrush;
                // The family entry comes first and needs no leading separator because result is
                // still empty here. It is skipped when MDD.J yields an empty string.
                if (fontFamily != null) {
                    entry = MDD.J(fontFamily);
                    if (entry.Length > 0) {
                        result += WFD.B(2228) + ':' + entry;
                    }
                }
                if (fontSize != double.NegativeInfinity) {
                    // The size is rounded to six decimals and formatted with the invariant
                    // culture. For example, 12.3456789 becomes 12.345679, written with a dot as
                    // the decimal separator on every machine.
                    entry = WFD.B(2251) + ':' + string.Format(CultureInfo.InvariantCulture, WFD.B(2270), Math.Round(fontSize, 6));
                    // The separator is added only when an earlier entry exists. Without this check
                    // the string would start with ';' when no family is written.
                    if (result.Length > 0) {
                        result += ';';
                    }
                    result += entry;
                }
                if (fontStretch != FontStretches.Normal) {
                    entry = WFD.B(2281) + ':' + MDD.J(fontStretch);
                    if (result.Length > 0) {
                        result += ';';
                    }
                    result += entry;
                }
                if (fontStyle != FontStyles.Normal) {
                    entry = WFD.B(2306) + ':' + MDD.J(fontStyle);
                    if (result.Length > 0) {
                        result += ';';
                    }
                    result += entry;
                }
                if (fontWeight != FontWeights.Normal) {
                    entry = WFD.B(2327) + ':' + MDD.J(fontWeight);
                    if (result.Length > 0) {
                        result += ';';
                    }
                    result += entry;
                }
                // Only a solid brush can be written as a single colour. Gradient or image
                // foregrounds produce no entry.
                solidBrush = foreground as SolidColorBrush;
                if (solidBrush != null) {
                    entry = WFD.B(1649) + ':' + MDD.J(solidBrush.Color, false);
                    if (result.Length > 0) {
                        result += ';';
                    }
                    result += entry;
                }
            }
            return result;
        }
    }
}
