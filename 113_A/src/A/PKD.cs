/*
 * Turns a WordprocessingML border definition into a fixed record of width, spacing, style and
 * color, and draws or removes the matching edge element on a rectangle. Q reads the border
 * attributes: the width comes from the size and style, and the color from the document theme or
 * the explicit color. R computes the edge's centre line outside the rectangle, finds or creates
 * the keyed KBD for that edge and hands it to X, which picks the stroke pattern for the style.
 * Styles whose two lines differ add a second KBD keyed with a suffix, which R also removes when
 * the border disappears. S and T rank and choose between two competing borders.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media;
using ImageGear.Formats.Office.Wordprocessing;
using Wordprocessing = DocumentFormat.OpenXml.Wordprocessing;
using System.Windows;

namespace A
{
    /// <summary>
    /// Instances are built only through Q or U, so the brush is either null or a SolidColorBrush,
    /// which X, Y and Z rely on when they cast it.
    /// </summary>
    internal class PKD : ICloneable
    {
        private const String A = "_split";
        private const Int32 B = 6;

        /// <summary>
        /// These four fields are assigned only in the constructor and no member changes them
        /// afterwards, so an instance never changes once created.
        /// </summary>
        private Brush C = null;
        private Double D = 0.0;
        private Double E = 0.0;
        private Wordprocessing.BorderValues F = Wordprocessing.BorderValues.None;

        private PKD(Brush A, Double B, Double C, Wordprocessing.BorderValues D)
        {
            this.C = A;
            this.D = B;
            this.E = C;
            this.F = D;
        }

        /// <summary>
        /// Border color.
        /// </summary>
        public Brush H
        {
            get {
                return this.C;
            }
        }

        /// <summary>
        /// Border width.
        /// </summary>
        public Double I
        {
            get {
                return this.D;
            }
        }

        /// <summary>
        /// Which area of space taken by a border, considering all shape modifications.
        /// </summary>
        public Double J
        {
            // Derived from the style so that R can extend an adjacent edge across this border's
            // full thickness. For width 3: Double gives 9, Triple 15, a small gap 3 + 2 = 5, a
            // medium gap 6, and any unlisted style just 3.
            get {
                switch (this.L)
                {
                    case Wordprocessing.BorderValues.Double:
                        return this.D * 3d;
                    case Wordprocessing.BorderValues.Triple:
                        return this.D * 5d;
                    case Wordprocessing.BorderValues.ThinThickSmallGap:
                    case Wordprocessing.BorderValues.ThickThinSmallGap:
                        return this.D + (this.D / 3d) * 2d;
                    case Wordprocessing.BorderValues.ThinThickMediumGap:
                    case Wordprocessing.BorderValues.ThickThinMediumGap:
                        return this.D * 2d;
                    case Wordprocessing.BorderValues.ThinThickLargeGap:
                    case Wordprocessing.BorderValues.ThickThinLargeGap:
                        // Sum of the full width, the gap N and the thin part O. Width 6 gives 6 +
                        // 2 + 1 = 9, and width 3 gives 3 + 2 + 1 = 6 because of the minimums in N
                        // and O.
                        return this.D + this.N + this.O;
                    case Wordprocessing.BorderValues.Wave:
                    case Wordprocessing.BorderValues.DoubleWave:
                        // A fixed 6 plus the stroke width divided by √2, the same whether one or
                        // two waves are drawn; width 2 gives about 7.41.
                        return 6.0d + this.D / Math.Sqrt(2d);
                    default:
                        return this.D;
                }
            }
        }

        /// <summary>
        /// Border spacing.
        /// </summary>
        public Double K
        {
            get {
                return this.E;
            }
        }

        /// <summary>
        /// Border style.
        /// </summary>
        public Wordprocessing.BorderValues L
        {
            get {
                return this.F;
            }
        }

        /// <summary>
        /// Is a border inexistent or hidden?
        /// </summary>
        public Boolean M
        {
            // Both None and Nil count as absent; Q also produces Nil when the style attribute is
            // missing.
            get {
                return this.F == Wordprocessing.BorderValues.None || this.F == Wordprocessing.BorderValues.Nil;
            }
        }

        /// <summary>
        /// Line width for the large-gap styles: one third of the border width, but at least 2.
        /// Other styles return the full width. Y and Z assign it to the main KBD.
        /// </summary>
        private Double N
        {
            get {
                switch (this.L)
                {
                    case Wordprocessing.BorderValues.ThinThickLargeGap:
                    case Wordprocessing.BorderValues.ThickThinLargeGap:
                        return Math.Max(2.0, this.D / 3d);
                    default:
                        return this.D;
                }
            }
        }

        /// <summary>
        /// Companion line width for the large-gap styles: one sixth of the width, but at least 1,
        /// so width 12 gives 2 and width 3 gives 1.
        /// </summary>
        private Double O
        {
            get {
                switch (this.L)
                {
                    case Wordprocessing.BorderValues.ThinThickLargeGap:
                    case Wordprocessing.BorderValues.ThickThinLargeGap:
                        return Math.Max(1.0, this.D / 6d);
                    default:
                        return this.D;
                }
            }
        }

        /// <summary>
        /// True for a null reference as well as a hidden style, so callers can test an optional
        /// border in one call.
        /// </summary>
        public static Boolean P(PKD A)
        {
            return A == null || A.M;
        }

        /// <summary>
        /// Creates the record from a BorderType. None, Nil or a missing style return early with a
        /// null brush and zero width and spacing, so the theme part of B is never read for them.
        /// </summary>
        public static PKD Q(Wordprocessing.BorderType A, WordCore B)
        {
            // A missing style attribute is read as Nil and so yields a hidden border.
            Wordprocessing.BorderValues a = A.Val != null && A.Val.HasValue ? A.Val.Value : Wordprocessing.BorderValues.Nil;
            if (a == Wordprocessing.BorderValues.Nil || a == Wordprocessing.BorderValues.None)
                return new PKD(null, 0d, 0d, a);

            Double b, c;
            // Width and spacing come back through the out parameters of the private overload; the
            // returned brush is null when no color resolves.
            Brush d = PKD.Q(A, B, out b, out c);

            return new PKD(d, b, c, a);
        }

        public static void R(PKD A, IGBorderEdgeType B, JSD C, JSD D, RZC E, String F, List<CQC> G, PKD H, PKD I)
        {
            // Each prefix and edge pair gives its own key, and both the lookup and the creation
            // call below use it.
            String a = F + B.ToString();

            // With D given, C is replaced by D's parent node; a parent that is not a JSD makes C
            // null.
            if (D != null)
                C = D.ParentNode as JSD;

            // b is null when CQC.YF with parent C and key a yields nothing; both the hide branch
            // and the create branch below depend on that.
            KBD b = CQC.YF<KBD>(C, WLD.B(680), a);

            if (PKD.P(A))
            {
                if (b != null)
                {
                    C.RemoveChild(b.BindingElement);
                    if (G != null) {
                        G.Remove(b);
                    }
                    // The companion is keyed with the same WLD.B(1808) suffix that Y and Z use,
                    // and it is looked for only when the main element was found.
                    b = CQC.YF<KBD>(C, WLD.B(680), a + WLD.B(1808));
                    if (b != null) {
                        C.RemoveChild(b.BindingElement);
                        if (G != null) {
                            G.Remove(b);
                        }
                    }
                }

                return;
            }

            Double c, d, e, f;

            // Half the stroke width places the line's centre outside the rectangle so the stroke's
            // inner edge touches it: width 2 at E.X = 100 puts the left line at x = 99, spanning
            // 98 to 100.
            Double g = A.I / 2.0;
            IGBorderEdgeType h = B;

            switch (h)
            {
                // Left: x is constant and the line runs from the rectangle's top to its bottom
                // before the neighbour extensions.
                case IGBorderEdgeType.Left:
                    c = e = E.X - g;
                    d = E.Y;
                    f = E.Y + E.Height;
                    // Extending by the neighbours' J values lets this edge reach across their full
                    // thickness at the corners. For example, a Double neighbour H of width 1 moves
                    // the start back by 3.
                    if (H != null) {
                        d -= H.J;
                    }
                    if (I != null) {
                        f += I.J;
                    }

                    break;
                // Top: y is constant and the line runs from the left side to the right side.
                case IGBorderEdgeType.Top:
                    c = E.X;
                    d = f = E.Y - g;
                    e = E.X + E.Width;
                    if (H != null) {
                        c -= H.J;
                    }
                    if (I != null) {
                        e += I.J;
                    }

                    break;
                case IGBorderEdgeType.Right:
                    c = e = E.X + E.Width + g;
                    d = E.Y;
                    f = E.Y + E.Height;
                    if (H != null) {
                        d -= H.J;
                    }
                    if (I != null) {
                        f += I.J;
                    }

                    break;
                // Any edge value other than Left, Top and Right is handled as the bottom edge.
                default:
                    c = E.X;
                    d = f = E.Y + E.Height + g;
                    e = E.X + E.Width;
                    if (H != null) {
                        c -= H.J;
                    }
                    if (I != null) {
                        e += I.J;
                    }

                    break;
            }

            // Created only when the lookup found nothing. With an owner D the call passes true as
            // its third argument; otherwise the parent C is used.
            if (b == null)
            {
                b = D != null ? KBD.GH(D, a, true) : KBD.GH(C, a);
                if (G != null)
                    G.Add(b);
            }

            // X and its helpers make their ME and XK calls between this TK and the closing UK on
            // the same element.
            b.TK();

            A.X(c, d, e, f, b, B, G);

            b.UK();
        }

        /// <summary>
        /// Orders two non-null borders, returning -1, 0 or 1. A hidden border ranks below any
        /// visible one, and two hidden borders are equal.
        /// </summary>
        public static Int32 S(PKD A, PKD B)
        {
            if (A.M || B.M)
            {
                if (!A.M || !B.M)
                {
                    if (B.M)
                        return 1;

                    return -1;
                }
                return 0;
            }

            // Visible borders are then ordered by the numeric order of the style enumeration.
            if (A.F < B.F)
                return -1;
            if (A.F > B.F)
                return 1;

            // A brush that is not a SolidColorBrush, including a null one, makes A rank higher
            // before B's brush is even checked.
            if (!(A.H is SolidColorBrush a))
                return 1;
            if (!(B.H is SolidColorBrush b))
                return -1;

            if (a.Color == b.Color)
                return 0;

            // Colors compare by R + B + 2G first. Red (255,0,0) and blue (0,0,255) both give 255,
            // so the next test decides: B + 2G gives 0 against 255, and red ranks lower.
            Int32 c = a.Color.R + a.Color.B + 2 * a.Color.G;
            Int32 d = b.Color.R + b.Color.B + 2 * b.Color.G;
            if (c < d)
                return -1;
            if (c > d)
                return 1;

            c = a.Color.B + 2 * a.Color.G;
            d = b.Color.B + 2 * b.Color.G;
            if (c < d)
                return -1;
            if (c > d)
                return 1;

            // Once R + B + 2G and B + 2G both match, R is already equal, so comparing green alone
            // also settles blue.
            c = a.Color.G;
            d = b.Color.G;
            if (c < d)
                return -1;
            if (c > d)
                return 1;

            return 0;
        }

        /// <summary>
        /// Returns B whenever it is visible, otherwise A. When A is null, B is returned as is, even
        /// if it is null or hidden.
        /// </summary>
        public static PKD T(PKD A, PKD B)
        {
            if (A != null)
            {
                if (PKD.P(B))
                    return A;

                return B;
            }

            return B;
        }

        /// <summary>
        /// Copy holding the same brush instance, width, spacing and style; ICloneable.Clone returns
        /// it.
        /// </summary>
        public PKD U()
        {
            return new PKD(this.H, this.I, this.K, this.L);
        }

        #region ICloneable implementation
        Object ICloneable.Clone()
        {
            return this.U();
        }
        #endregion

        /// <summary>
        /// Fills width C and spacing D, both 0 when their attributes are absent. Returns a
        /// SolidColorBrush, or null when neither a theme color nor an explicit color resolves.
        /// </summary>
        private static Brush Q(Wordprocessing.BorderType A, WordCore B, out Double C, out Double D)
        {
            C = 0.0;
            D = 0.0;
            Brush a = null;

            if (A.Val != null)
            {
                if (A.Val.HasValue)
                    C = V(A);
            }
            // Spacing is the Space attribute times the JDD.B factor; unlike the width, it does not
            // depend on the style.
            if (A.Space != null)
            {
                if (A.Space.HasValue)
                    D = A.Space.Value * JDD.B;
            }

            Boolean b = false;
            Color c = new Color();

            // A theme color takes precedence over the explicit Color attribute. It needs the main
            // document part's theme to have a color scheme.
            if (A.ThemeColor != null)
            {
                if (A.ThemeColor.HasValue)
                {
                    DocumentFormat.OpenXml.Packaging.ThemePart d = B.WordDocument.MainDocumentPart.ThemePart;
                    if (d != null && d.Theme != null)
                    {
                        if (d.Theme.ThemeElements != null)
                        {
                            if (d.Theme.ThemeElements.ColorScheme != null)
                            {
                                Wordprocessing.ThemeColorValues e = B.DB(A.ThemeColor.Value);

                                foreach (DocumentFormat.OpenXml.OpenXmlElement f in d.Theme.ThemeElements.ColorScheme.Elements())
                                {
                                    DocumentFormat.OpenXml.Drawing.Color2Type g = f as DocumentFormat.OpenXml.Drawing.Color2Type;
                                    // Scheme entries are matched by mapping their local element
                                    // name through JVC.D and comparing the result with the value
                                    // B.DB gives for the attribute.
                                    if (g != null && JVC.D(g.LocalName) == e)
                                    {
                                        // A matching entry without an RGB hex value stops the
                                        // search with b still false, so the explicit Color
                                        // attribute is used instead.
                                        if (g.RgbColorModelHex == null)
                                            break;
                                        if (g.RgbColorModelHex.Val == null)
                                            break;
                                        if (!g.RgbColorModelHex.Val.HasValue)
                                            break;

                                        b = true;

                                        // The hex value is combined with the optional ThemeShade
                                        // and ThemeTint attributes.
                                        c = YHD.D(g.RgbColorModelHex.Val, A.ThemeShade, A.ThemeTint);

                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            if (!b)
            {
                if (A.Color != null)
                {
                    if (A.Color.HasValue)
                    {
                        // A value equal to UTC.A is resolved through JDD.I(null); any other value
                        // is passed to JDD.I as text.
                        if (String.CompareOrdinal(A.Color.Value, UTC.A) != 0)
                        {
                            c = JDD.I(A.Color.Value);
                        }
                        else
                        {
                            c = JDD.I(null);
                        }

                        b = true;
                    }
                }
            }

            // With no color found, no brush is made, and X, Y and Z then leave the element's color
            // as it was.
            if (b)
                a = new SolidColorBrush(c);

            return a;
        }

        /// <summary>
        /// Width from the Size attribute. Val must have a value, which the caller checks before
        /// calling.
        /// </summary>
        private static Double V(Wordprocessing.BorderType A)
        {
            Double a = 0;

            switch (A.Val.Value)
            {
                case Wordprocessing.BorderValues.Single:
                case Wordprocessing.BorderValues.Thick:
                case Wordprocessing.BorderValues.Double:
                case Wordprocessing.BorderValues.Dotted:
                case Wordprocessing.BorderValues.Dashed:
                case Wordprocessing.BorderValues.DotDash:
                case Wordprocessing.BorderValues.DotDotDash:
                case Wordprocessing.BorderValues.Triple:
                case Wordprocessing.BorderValues.ThinThickSmallGap:
                case Wordprocessing.BorderValues.ThickThinSmallGap:
                case Wordprocessing.BorderValues.ThinThickThinSmallGap:
                case Wordprocessing.BorderValues.ThinThickMediumGap:
                case Wordprocessing.BorderValues.ThickThinMediumGap:
                case Wordprocessing.BorderValues.ThinThickThinMediumGap:
                case Wordprocessing.BorderValues.ThinThickLargeGap:
                case Wordprocessing.BorderValues.ThickThinLargeGap:
                case Wordprocessing.BorderValues.ThinThickThinLargeGap:
                case Wordprocessing.BorderValues.Wave:
                case Wordprocessing.BorderValues.DoubleWave:
                case Wordprocessing.BorderValues.DashSmallGap:
                case Wordprocessing.BorderValues.DashDotStroked:
                case Wordprocessing.BorderValues.ThreeDEmboss:
                case Wordprocessing.BorderValues.ThreeDEngrave:
                    // For line styles, Size goes through JDD.L with 2.0 and 96.0. The result is
                    // divided by 8, because WordprocessingML gives line border sizes in eighths of
                    // a point, and then scaled by JDD.B.
                    if (A.Size != null && A.Size.HasValue)
                        a = JDD.L(2.0, A.Size.Value, 96.0) / 8d * JDD.B;
                    break;
                case Wordprocessing.BorderValues.None:
                case Wordprocessing.BorderValues.Nil:
                    break;
                // Every other non-empty style, such as the art borders whose size WordprocessingML
                // gives in whole points, uses JDD.L with 1.0 and 31.0 and no division.
                default:
                    if (A.Size != null)
                    {
                        if (A.Size.HasValue)
                            a = JDD.L(1.0, A.Size.Value, 31.0) * JDD.B;
                    }

                    break;
            }

            return a;
        }

        /// <summary>
        /// Moves a horizontal or vertical segment outward from the rectangle by E. Left and Top
        /// subtract, Right and the bottom add, and the end coordinate on that axis is set equal to
        /// the start. For Left at x = 99 with E = 4, both x values become 95.
        /// </summary>
        private static void W(ref Double A, ref Double B, ref Double C, ref Double D, Double E, IGBorderEdgeType F)
        {
            IGBorderEdgeType a = F;

            switch (a)
            {
                case IGBorderEdgeType.Left:
                    A = A - E;
                    C = A;
                    break;
                case IGBorderEdgeType.Top:
                    B = B - E;
                    D = B;
                    break;
                case IGBorderEdgeType.Right:
                    A = A + E;
                    C = A;
                    break;
                default:
                    B = B + E;
                    D = B;
                    break;
            }
        }

        /// <summary>
        /// Strokes the segment (A,B)-(C,D) on E in this border's style. It sets color and width and
        /// calls ME with the start once. Then, by style, it adds the end with XK, sets a pattern
        /// string SK, draws parallel copies via W, or hands off to Y, Z or AB.
        /// </summary>
        private void X(Double A, Double B, Double C, Double D, KBD E, IGBorderEdgeType F, List<CQC> G)
        {
            // The cast holds because Q only ever builds SolidColorBrush instances.
            if (this.H != null)
            {
                SolidColorBrush a = this.H as SolidColorBrush;
                E.RF = a.Color;
            }
            // A zero width leaves E's width as it was.
            if (this.I > 0.0)
            {
                E.QF = this.I;
            }

            // Every drawing style starts from this point; the multi-line styles then move away
            // from it with W.
            E.ME(A, B, true);

            Wordprocessing.BorderValues b = this.L;

            switch (b)
            {
                case Wordprocessing.BorderValues.Single:
                case Wordprocessing.BorderValues.Thick:
                    {
                        E.XK(C, D, true);

                        break;
                    }
                case Wordprocessing.BorderValues.DashDotStroked:
                    {
                        E.XK(C, D, true);

                        break;
                    }
                // Dash values use the width rounded half away from zero: width 1.5 rounds to 2,
                // giving 8 and 8.
                case Wordprocessing.BorderValues.Dashed:
                    {
                        E.XK(C, D, true);
                        Double c = Math.Round(this.I, MidpointRounding.AwayFromZero);
                        E.SK = String.Format(System.Globalization.CultureInfo.InvariantCulture, WLD.B(1821), (c * 4), (c * 4));

                        break;
                    }
                // The first value is the same as for Dashed, but the second is the rounded width
                // itself, so width 1.5 gives 8 and 2.
                case Wordprocessing.BorderValues.DashSmallGap:
                    {
                        E.XK(C, D, true);
                        Double c = Math.Round(this.I, MidpointRounding.AwayFromZero);
                        E.SK = String.Format(System.Globalization.CultureInfo.InvariantCulture, WLD.B(1821), (c * 4), c);

                        break;
                    }
                // The rounded width is scaled by 3, so width 1 passes 3, 3, 6.6 and 3.
                case Wordprocessing.BorderValues.DotDash:
                    {
                        E.XK(C, D, true);
                        Double c = Math.Round(this.I, MidpointRounding.AwayFromZero) * 3d;
                        E.SK = String.Format(System.Globalization.CultureInfo.InvariantCulture, WLD.B(1838), c, c, (c * 2.2), c);

                        break;
                    }
                // The rounded width is scaled by 2, so width 1 passes 2, 2, 2, 2, 6 and 2.
                case Wordprocessing.BorderValues.DotDotDash:
                    {
                        E.XK(C, D, true);
                        Double c = Math.Round(this.I, MidpointRounding.AwayFromZero) * 2d;
                        E.SK = String.Format(System.Globalization.CultureInfo.InvariantCulture, WLD.B(1875), c, c, c, c, c * 3d, c);

                        break;
                    }
                case Wordprocessing.BorderValues.Dotted:
                    {
                        E.XK(C, D, true);
                        Double c = Math.Round(this.I, MidpointRounding.AwayFromZero);
                        E.SK = String.Format(System.Globalization.CultureInfo.InvariantCulture, WLD.B(1821), c, c);

                        break;
                    }
                // A second line of the same width, its centre 2 widths further out, leaves a gap
                // of one width; the total matches J's 3 widths.
                case Wordprocessing.BorderValues.Double:
                    {
                        E.XK(C, D, true);
                        PKD.W(ref A, ref B, ref C, ref D, this.I * 2d, F);
                        E.ME(A, B, true);
                        E.XK(C, D, true);

                        break;
                    }
                // Two waves of amplitude 1, the second shifted 3 outward by W, with TK called
                // again before AB draws.
                case Wordprocessing.BorderValues.DoubleWave:
                    {
                        E.TK();
                        this.AB(A, B, C, D, 1d, E, F);
                        PKD.W(ref A, ref B, ref C, ref D, 3d, F);
                        this.AB(A, B, C, D, 1d, E, F);

                        break;
                    }
                // Thick-then-thin styles go to Y with a gap equal to the full width for large
                // gaps, half of it for medium and a third for small.
                case Wordprocessing.BorderValues.ThickThinLargeGap:
                    {
                        this.Y(A, B, C, D, this.I, E, F, G);

                        break;
                    }
                case Wordprocessing.BorderValues.ThickThinMediumGap:
                    {
                        this.Y(A, B, C, D, this.I / 2d, E, F, G);

                        break;
                    }
                case Wordprocessing.BorderValues.ThickThinSmallGap:
                    {
                        this.Y(A, B, C, D, this.I / 3d, E, F, G);

                        break;
                    }
                // Thin-then-thick styles go to Z with the same gap values.
                case Wordprocessing.BorderValues.ThinThickLargeGap:
                    {
                        this.Z(A, B, C, D, this.I, E, F, G);

                        break;
                    }
                case Wordprocessing.BorderValues.ThinThickMediumGap:
                    {
                        this.Z(A, B, C, D, this.I / 2d, E, F, G);

                        break;
                    }
                case Wordprocessing.BorderValues.ThinThickSmallGap:
                    {
                        this.Z(A, B, C, D, this.I / 3d, E, F, G);

                        break;
                    }
                // These styles, like the 3D ones below, are drawn as one plain segment.
                case Wordprocessing.BorderValues.ThinThickThinSmallGap:
                case Wordprocessing.BorderValues.ThinThickThinMediumGap:
                case Wordprocessing.BorderValues.ThinThickThinLargeGap:
                    {
                        E.XK(C, D, true);

                        break;
                    }
                case Wordprocessing.BorderValues.ThreeDEmboss:
                case Wordprocessing.BorderValues.ThreeDEngrave:
                    {
                        E.XK(C, D, true);

                        break;
                    }
                // Three lines of the same width, each pass moving 2 widths further out. The
                // centres sit at 0, 2 and 4 widths, spanning J's 5 widths.
                case Wordprocessing.BorderValues.Triple:
                    {
                        E.XK(C, D, true);
                        for (Int32 g = 0; g < 2; g++)
                        {
                            PKD.W(ref A, ref B, ref C, ref D, this.I * 2d, F);
                            E.ME(A, B, true);
                            E.XK(C, D, true);
                        }

                        break;
                    }
                case Wordprocessing.BorderValues.Wave:
                    {
                        E.TK();
                        this.AB(A, B, C, D, 3d, E, F);

                        break;
                    }
                // Other styles, including the art borders, end after the start point with no XK
                // call.
                default:
                    {
                        return;
                    }
            }
        }

        /// <summary>
        /// Draws a thick-then-thin pair. F keeps the main line, and a companion KBD keyed with F.OF
        /// plus the WLD.B(1808) suffix gets width E and the shifted copy. A gap E equal to the full
        /// width marks the large-gap style, where N and O replace the widths.
        /// </summary>
        private void Y(Double A, Double B, Double C, Double D, Double E, KBD F, IGBorderEdgeType G, List<CQC> H)
        {
            // The companion is created under F's owner when there is one, otherwise under the
            // parent of F's binding element. It is added to H so R can later remove it.
            KBD a = F.OwnerElement != null ? KBD.GH(F.OwnerElement, F.OF + WLD.B(1808), true) : KBD.GH(F.BindingElement.ParentNode as JSD, F.OF + WLD.B(1808));
            if (H != null) {
                H.Add(a);
            }

            // Large gap: F is restarted with TK and given width N; for width 6 that is 2, and the
            // companion later gets 1 (O).
            if (E == this.I)
            {
                Double b = this.N;
                Double c = this.O;

                F.TK();
                F.QF = b;
                IGBorderEdgeType d = G;

                switch (d)
                {
                    case IGBorderEdgeType.Left:
                        {
                            A = A + b / 2d;
                            C = A;
                            F.ME(A, B, true);
                            F.XK(C, D, true);

                            // For width 6, the companion centre ends 6 - 0.5 + 1 = 6.5 to the left
                            // of F's shifted centre.
                            A = A - (E - c / 2 + b / 2d);
                            C = A;

                            break;
                        }
                    case IGBorderEdgeType.Top:
                        {
                            B = B + c + b / 2d;
                            D = B;
                            F.ME(A, B, true);
                            F.XK(C, D, true);

                            B = B - (E + c / 2d + b / 2d);
                            D = B;

                            break;
                        }
                    case IGBorderEdgeType.Right:
                        {
                            A = A + E;
                            C = A;
                            F.ME(A, B, true);
                            F.XK(C, D, true);

                            A = A - (E + c / 2d + b / 2d);
                            C = A;

                            break;
                        }
                    default:
                        {
                            B = B + E;
                            D = B;
                            F.ME(A, B, true);
                            F.XK(C, D, true);

                            B = B - (E + c / 2d + b / 2d);
                            D = B;

                            break;
                        }
                }

                // From here on, the companion's width is the thin value O.
                E = c;
            }
            else
            {
                IGBorderEdgeType d = G;

                switch (d)
                {
                    case IGBorderEdgeType.Left:
                        {
                            F.XK(C, D, true);
                            // With width 3 and a small gap of 1, the companion moves 2 - 0.5 + 1.5
                            // = 3 left of the main line's centre.
                            A = A - (E * 2d - E / 2d + this.I / 2d);
                            C = A;

                            break;
                        }
                    case IGBorderEdgeType.Top:
                        {
                            F.XK(C, D, true);
                            B = B - (E * 2d - E / 2d + this.I / 2d);
                            D = B;

                            break;
                        }
                    case IGBorderEdgeType.Right:
                        {
                            A = A + E * 2d;
                            F.TK();
                            F.ME(A, B, true);
                            F.XK(A, D, true);

                            A = A - (E + E * 2d);
                            C = A;

                            break;
                        }
                    default:
                        {
                            B = B + E * 2d;
                            F.TK();
                            F.ME(A, B, true);
                            F.XK(C, B, true);

                            B = B - (E + E * 2d);
                            D = B;

                            break;
                        }
                }
            }

            // The companion is always restarted and drawn with its own color and width E, between
            // TK and UK.
            a.TK();
            a.ME(A, B, true);
            a.XK(C, D, true);
            if (this.H != null)
            {
                SolidColorBrush b = this.H as SolidColorBrush;
                a.RF = b.Color;
            }
            a.QF = E;
            a.UK();
        }

        /// <summary>
        /// Thin-then-thick counterpart of Y. The companion segment (b,c)-(d,e) is computed and
        /// drawn first with width E, then F is restarted with TK and redrawn at the moved A to D.
        /// </summary>
        private void Z(Double A, Double B, Double C, Double D, Double E, KBD F, IGBorderEdgeType G, List<CQC> H)
        {
            KBD a = F.OwnerElement != null ? KBD.GH(F.OwnerElement, F.OF + WLD.B(1808), true) : KBD.GH(F.BindingElement.ParentNode as JSD, F.OF + WLD.B(1808));
            if (H != null) {
                H.Add(a);
            }

            Double b, c, d, e, f, g;

            // Large gap: as in Y, F gets width N and the companion gets width O.
            if (E == this.I)
            {
                f = this.N;
                g = this.O;

                IGBorderEdgeType h = G;
                switch (h)
                {
                    case IGBorderEdgeType.Left:
                        {
                            // For width 6 on Left, N is 2 and O is 1. The companion centre sits at
                            // A + 3 - 0.5, and F moves by 3 - 1 - 6 - 1 = -5.
                            b = d = A + this.I / 2d - g / 2d;
                            c = B;
                            e = D;
                            A = A + (this.I / 2d - g - E - f / 2d);
                            C = A;

                            break;
                        }
                    case IGBorderEdgeType.Top:
                        {
                            b = A;
                            d = C;
                            c = e = B + this.I / 2d - g / 2d;
                            B = B + (this.I / 2d - g - E - f / 2d);
                            D = B;

                            break;
                        }
                    case IGBorderEdgeType.Right:
                        {
                            b = d = A + E - g / 2d;
                            c = B;
                            e = D;
                            A = A - f / 2d;
                            C = A;

                            break;
                        }
                    default:
                        {
                            b = A;
                            d = C;
                            c = e = B + E - g / 2d;
                            B = B - (g + f / 2d);
                            D = B;

                            break;
                        }
                }

                F.QF = f;
                E = g;
            }
            else
            {
                // Medium and small gaps: F keeps width I. On Left and Top it moves 2 gaps outward,
                // while the companion sits I/2 - E/2 from the old centre, towards the rectangle.
                IGBorderEdgeType h = G;
                switch (h)
                {
                    case IGBorderEdgeType.Left:
                        {
                            b = d = A + this.I / 2d - E / 2d;
                            c = B;
                            e = D;
                            A = A - E * 2d;
                            C = A;

                            break;
                        }
                    case IGBorderEdgeType.Top:
                        {
                            b = A;
                            d = C;
                            c = e = B + this.I / 2d - E / 2d;
                            B = B - E * 2d;
                            D = B;

                            break;
                        }
                    case IGBorderEdgeType.Right:
                        {
                            // Right and the bottom leave F in place and put the companion I/2 +
                            // 1.5E beyond the old centre: width 3 with a gap of 1 gives 3.
                            b = d = A + this.I / 2d + E + E / 2;
                            c = B;
                            e = D;

                            break;
                        }
                    default:
                        {
                            b = A;
                            d = C;
                            c = e = B + this.I / 2d + E + E / 2;

                            break;
                        }
                }
            }

            // The companion gets its own color and width E and is closed with UK before F is
            // touched again.
            a.TK();
            a.ME(b, c, true);
            a.XK(d, e, true);
            if (this.H != null)
            {
                SolidColorBrush h = this.H as SolidColorBrush;
                a.RF = h.Color;
            }
            a.QF = E;
            a.UK();

            // F gets TK again, then its possibly moved start and end, after the companion is
            // finished.
            F.TK();
            F.ME(A, B, true);
            F.XK(C, D, true);
        }

        /// <summary>
        /// Draws a zigzag wave of amplitude E along the segment on F, using half the border width
        /// as the stroke width. The line is first shifted E outward. It returns without drawing
        /// when a single step of E already passes the segment's end.
        /// </summary>
        private void AB(Double A, Double B, Double C, Double D, Double E, KBD F, IGBorderEdgeType G)
        {
            Double a, b;

            switch (G)
            {
                case IGBorderEdgeType.Left:
                    {
                        A = A - E;
                        C = A;
                        a = A + E;
                        b = B + E;
                        if (b > D)
                            return;

                        break;
                    }
                case IGBorderEdgeType.Top:
                    {
                        B = B - E;
                        D = B;
                        a = A + E;
                        b = B + E;
                        if (a > C)
                            return;

                        break;
                    }
                case IGBorderEdgeType.Right:
                    {
                        A = A + E;
                        C = A;
                        a = A - E;
                        b = B + E;
                        if (b > D)
                            return;

                        break;
                    }
                default:
                    {
                        B = B + E;
                        D = B;
                        a = A + E;
                        b = B - E;
                        if (a > C)
                            return;

                        break;
                    }
            }

            // Each vertex gets the offset e = (I/2)/(2√2) added to both coordinates. d = 2E is
            // both the step along the edge and the sideways swing.
            Double c = this.I / 2;
            Double d = E * 2d;
            Double e = c / (2d * Math.Sqrt(2d));

            Boolean f = true;

            Boolean g = true;

            F.QF = c;
            F.UF = null;
            F.ME(A, B, true);
            F.XK(a + e, b + e, true);

            // Each pass steps d along the edge and swings d sideways in alternating directions.
            // For Left with E = 3, running from y 0 to 20, the vertices fall at y 3, 9 and 15; the
            // next step to 21 is clamped to 20, with the last step shortened to 5.
            while (g)
            {
                switch (G)
                {
                    case IGBorderEdgeType.Left:
                        {
                            b = b + d;
                            // Clamping keeps the final vertex exactly on the end and ends the
                            // loop. The shortened d also shrinks the last sideways swing.
                            if (b > D)
                            {
                                b = b - d;
                                d = D - b;
                                b = D;
                                g = false;
                            }
                            // f flips after each vertex, so the swing alternates; on Left the
                            // first swing goes towards smaller x.
                            a = a + (f ? -d : d);
                            break;
                        }
                    case IGBorderEdgeType.Top:
                        {
                            a = a + d;
                            if (a > C)
                            {
                                a = a - d;
                                d = C - a;
                                a = C;
                                g = false;
                            }
                            b = b + (f ? -d : d);
                            break;
                        }
                    case IGBorderEdgeType.Right:
                        {
                            b = b + d;
                            if (b > D)
                            {
                                b = b - d;
                                d = D - b;
                                b = D;
                                g = false;
                            }
                            a = a + (f ? d : -d);
                            break;
                        }
                    default:
                        {
                            a = a + d;
                            if (a > C)
                            {
                                a = a - d;
                                d = C - a;
                                a = C;
                                g = false;
                            }
                            b = b + (f ? d : -d);
                            break;
                        }
                }

                // The first vertex before the loop and each vertex here get the same e offset, so
                // the whole wave shifts diagonally by e.
                F.XK(a + e, b + e, true);

                f = !f;
            }
        }
    }
}
