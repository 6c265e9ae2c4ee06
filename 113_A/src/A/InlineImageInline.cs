/*
 * Two abstract base classes for inline content in a text layout. DQC, derived from CQC, registers
 * WPF dependency properties for text appearance, keeps a set of OWC flag bits, and turns the
 * styled font properties into one semicolon-separated string of name:value entries. FQC adds
 * layout state on top of that: position, line, metrics, wrapping and formatting flags, plus a list
 * of CQC decorations it owns. Decorations are added with QG, found by their OF value with RG, and
 * removed with SG or TG. Whenever a decoration is detached, its BindingElement node is taken out
 * of its parent node. Concrete subclasses must supply UE and VE.
 */
namespace A
{
    internal abstract class FQC : DQC, EQC
    {
        /// <summary>
        /// Registered with BaselineAlignment.Baseline as the default value, and owned by FQC rather
        /// than DQC.
        /// </summary>
        public static readonly System.Windows.DependencyProperty S = System.Windows.DependencyProperty.Register(WLD.B(1637), typeof(System.Windows.BaselineAlignment), typeof(FQC), new System.Windows.PropertyMetadata((object)System.Windows.BaselineAlignment.Baseline));
        /// <summary>
        /// Registered with no default value and no change callback, so an unset collection reads as
        /// null.
        /// </summary>
        public static readonly System.Windows.DependencyProperty T = System.Windows.DependencyProperty.Register(WLD.B(1672), typeof(System.Windows.TextDecorationCollection), typeof(FQC), new System.Windows.PropertyMetadata((System.Windows.PropertyChangedCallback)null));
        /// <summary>
        /// Both position and line are set to -1 by the constructor instead of being left at 0; no
        /// member here checks for that value.
        /// </summary>
        private int position;
        private int line;
        private YID metrics;
        /// <summary>
        /// Stays null until the first QG call creates it; every member here that reads it checks
        /// for null first.
        /// </summary>
        private System.Collections.Generic.List<CQC> decorations;
        private YZC wrapping;
        private bool isFormatted;
        private bool isHidden;
        private bool isFloater;
        private bool hasFixedSize;
        /// <summary>
        /// Metrics and Decorations are assigned null explicitly, so PG must not be read until
        /// Metrics has been set.
        /// </summary>
        public FQC(JSD owner) : base(owner)
        {
            Position = -1;
            Line = -1;
            Metrics = null;
            Decorations = null;
        }
        public int Position
        {
            get
            {
                return position;
            }
            set
            {
                position = value;
            }
        }
        public int Line
        {
            get
            {
                return line;
            }
            set
            {
                line = value;
            }
        }
        public YID Metrics
        {
            get
            {
                return metrics;
            }
            set
            {
                metrics = value;
            }
        }

        /// <summary>
        /// The setter is private, so only QG can create the list, but callers can still change the
        /// list that is returned.
        /// </summary>
        public System.Collections.Generic.List<CQC> Decorations
        {
            get
            {
                return decorations;
            }
            private set
            {
                decorations = value;
            }
        }

        public YZC Wrapping
        {
            get
            {
                return wrapping;
            }
            set
            {
                wrapping = value;
            }
        }
        /// <summary>
        /// Moves the box top by the gap between the two baselines. For example, Y=10,
        /// ActualBaseline=12 and Baseline=8 give 10-12+8=6. Unlike OE, there is no null check, so
        /// Metrics must already be assigned.
        /// </summary>
        public double PG
        {
            get
            {
                return BoundingBox.Y - Metrics.ActualBaseline + Metrics.Baseline;
            }
        }
        /// <summary>
        /// Starts from DQC's bottom edge (Y+Height) and pulls it up by ActualBaseline only when
        /// Metrics exists. For example, Y=10 and Height=20 give 30, and ActualBaseline=4 then gives
        /// 26. Without Metrics the result is just 30.
        /// </summary>
        public override double OE
        {
            get
            {
                double bottom = base.OE;
                if (Metrics != null)
                {
                    bottom -= Metrics.ActualBaseline;
                }
                return bottom;
            }
        }
        public virtual bool IsFormatted
        {
            get
            {
                return isFormatted;
            }
            set
            {
                isFormatted = value;
            }
        }
        public virtual bool IsHidden
        {
            get
            {
                return isHidden;
            }
            set
            {
                isHidden = value;
            }
        }
        public virtual bool IsFloater
        {
            get
            {
                return isFloater;
            }
            set
            {
                isFloater = value;
            }
        }
        public virtual bool HasFixedSize
        {
            get
            {
                return hasFixedSize;
            }
            set
            {
                hasFixedSize = value;
            }
        }
        public abstract int UE
        {
            get;
        }
        /// <summary>
        /// Returns false by default; subclasses may override it.
        /// </summary>
        public virtual bool WE
        {
            get
            {
                return false;
            }
        }
        /// <summary>
        /// XE and YE both default to XRC.A unless a subclass overrides them.
        /// </summary>
        public virtual XRC XE
        {
            get
            {
                return XRC.A;
            }
        }

        public virtual XRC YE
        {
            get
            {
                return XRC.A;
            }
        }

        /// <summary>
        /// Each subclass builds the WPF TextRun for this element.
        /// </summary>
        public abstract System.Windows.Media.TextFormatting.TextRun VE();

        /// <summary>
        /// Builds a new GCD from the bounding box's coordinates and passes that copy to
        /// Wrapping.Margin.E before returning it. Wrapping must be non-null.
        /// </summary>
        public virtual GCD ZE()
        {
            GCD bounds = new GCD(BoundingBox.X, BoundingBox.Y, BoundingBox.Width, BoundingBox.Height);
            Wrapping.Margin.E(bounds);
            return bounds;
        }

        /// <summary>
        /// Detaches the bound element of each decoration from whatever parent it has, but leaves
        /// the decorations in the list. TG, by contrast, also empties the list.
        /// </summary>
        public override void KE()
        {
            if (Decorations != null)
            {
                CQC decoration;
                using (System.Collections.Generic.List<CQC>.Enumerator enumerator = Decorations.GetEnumerator())
                {
                    while (enumerator.MoveNext())
                    {
                        decoration = enumerator.Current;
                        if (decoration.BindingElement != null)
                        {
                            if (decoration.BindingElement.ParentNode != null)
                            {
                                decoration.BindingElement.ParentNode.RemoveChild(decoration.BindingElement);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Creates the list on first use. Neither null nor duplicate entries are rejected, so the
        /// same decoration can be added twice.
        /// </summary>
        public void QG(CQC decoration)
        {
            if (Decorations == null)
            {
                Decorations = new System.Collections.Generic.List<CQC>();
            }
            Decorations.Add(decoration);
        }

        /// <summary>
        /// Runs a linear search that returns the first decoration whose OF equals name under
        /// ordinal string comparison. It returns null when the list is missing, empty or has no
        /// match.
        /// </summary>
        public CQC RG(string name)
        {
            if (Decorations == null || Decorations.Count == 0)
            {
                return null;
            }
            CQC decoration;
            using (System.Collections.Generic.List<CQC>.Enumerator enumerator = Decorations.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    decoration = enumerator.Current;
                    if (decoration.OF == name)
                    {
                        return decoration;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// List.Remove takes out only the first equal entry, so a duplicate added twice needs two
        /// calls. The result is true whenever something was removed, even if no node was detached.
        /// </summary>
        public bool SG(CQC decoration)
        {
            if (Decorations == null || Decorations.Count == 0)
            {
                return false;
            }
            if (Decorations.Remove(decoration))
            {
                // This element's own BindingElement is read without a null check. The decoration's
                // node is removed only when it shares the same parent node as this element.
                if (BindingElement.ParentNode != null)
                {
                    if (decoration.BindingElement != null)
                    {
                        if (decoration.BindingElement.ParentNode == BindingElement.ParentNode)
                        {
                            BindingElement.ParentNode.RemoveChild(decoration.BindingElement);
                        }
                    }
                }
                return true;
            }
            return false;
        }
        /// <summary>
        /// Detaches every bound decoration element, then clears the list. The list object itself is
        /// kept, so a later QG call reuses it.
        /// </summary>
        public void TG()
        {
            if (Decorations == null || Decorations.Count == 0)
            {
                return;
            }
            CQC decoration;
            using (System.Collections.Generic.List<CQC>.Enumerator enumerator=Decorations.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    decoration = enumerator.Current;
                    if (decoration.BindingElement != null)
                    {
                        if (decoration.BindingElement.ParentNode != null)
                        {
                            decoration.BindingElement.ParentNode.RemoveChild(decoration.BindingElement);
                        }
                    }
                }
            }
            Decorations.Clear();
        }
    }
    /// <summary>
    /// DQC holds the text-appearance properties and flag bits that FQC builds on.
    /// </summary>
    internal abstract class DQC : CQC
    {
        public static readonly System.Windows.DependencyProperty H = System.Windows.DependencyProperty.Register(WLD.B(1456), typeof(System.Windows.Media.Brush), typeof(DQC), new System.Windows.PropertyMetadata((System.Windows.PropertyChangedCallback)null));
        public static readonly System.Windows.DependencyProperty I = System.Windows.DependencyProperty.Register(WLD.B(2138), typeof(CachedColorsShading), typeof(DQC), new System.Windows.PropertyMetadata((System.Windows.PropertyChangedCallback)null));
        /// <summary>
        /// J defaults to the font family of SpecificTextProperties.A.
        /// </summary>
        public static readonly System.Windows.DependencyProperty J = System.Windows.DependencyProperty.Register(WLD.B(1477), typeof(System.Windows.Media.FontFamily), typeof(DQC), new System.Windows.PropertyMetadata((object)SpecificTextProperties.A.FontFamily));
        /// <summary>
        /// Font size defaults to SpecificTextProperties.B. TE uses negative infinity as its own marker for "not set",
        /// so that value is never written out.
        /// </summary>
        public static readonly System.Windows.DependencyProperty K = System.Windows.DependencyProperty.Register(WLD.B(1513), typeof(double), typeof(DQC), new System.Windows.PropertyMetadata((object)SpecificTextProperties.B));
        /// <summary>
        /// L, M and N default to the Normal stretch, style and weight. TE compares against those
        /// same values.
        /// </summary>
        public static readonly System.Windows.DependencyProperty L = System.Windows.DependencyProperty.Register(WLD.B(1530), typeof(System.Windows.FontStretch), typeof(DQC), new System.Windows.PropertyMetadata((object)System.Windows.FontStretches.Normal));
        public static readonly System.Windows.DependencyProperty M = System.Windows.DependencyProperty.Register(WLD.B(1553), typeof(System.Windows.FontStyle), typeof(DQC), new System.Windows.PropertyMetadata((object)System.Windows.FontStyles.Normal));
        public static readonly System.Windows.DependencyProperty N = System.Windows.DependencyProperty.Register(WLD.B(1572), typeof(System.Windows.FontWeight), typeof(DQC), new System.Windows.PropertyMetadata((object)System.Windows.FontWeights.Normal));
        /// <summary>
        /// O defaults to a black brush, and P has no default value.
        /// </summary>
        public static readonly System.Windows.DependencyProperty O = System.Windows.DependencyProperty.Register(WLD.B(1593), typeof(System.Windows.Media.Brush), typeof(DQC), new System.Windows.PropertyMetadata((object)System.Windows.Media.Brushes.Black));
        public static readonly System.Windows.DependencyProperty P = System.Windows.DependencyProperty.Register(WLD.B(1614), typeof(System.Windows.Media.TextEffectCollection), typeof(DQC), new System.Windows.PropertyMetadata((System.Windows.PropertyChangedCallback)null));
        /// <summary>
        /// Q is a boolean that defaults to false.
        /// </summary>
        public static readonly System.Windows.DependencyProperty Q = System.Windows.DependencyProperty.Register(WLD.B(2173), typeof(bool), typeof(DQC), new System.Windows.PropertyMetadata((object)false));
        /// <summary>
        /// Starts as OWC.A and is read and changed through NG and OG.
        /// </summary>
        private OWC textFlags;
        public DQC(JSD owner) : base(owner)
        {
            TextFlags = OWC.A;
        }
        public OWC TextFlags
        {
            get
            {
                return textFlags;
            }
            set
            {
                textFlags = value;
            }
        }
        /// <summary>
        /// Gives the bottom edge of the bounding box as Y+Height. FQC overrides it to subtract the
        /// actual baseline.
        /// </summary>
        public virtual double OE
        {
            get
            {
                return BoundingBox.Y + BoundingBox.Height;
            }
        }
        public virtual bool PE
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// The base version returns 1 whatever the width and force arguments are.
        /// </summary>
        public virtual int QE(double width, bool force)
        {
            return 1;
        }
        /// <summary>
        /// The base version sets result to 0 and returns false. The two SE overloads below follow
        /// the same pattern.
        /// </summary>
        public virtual bool RE(DQC other, double offset, out double result)
        {
            result = 0;
            return false;
        }
        public virtual bool SE(OWC flags)
        {
            return false;
        }

        public virtual bool SE(double offset, out double result)
        {
            result = 0;
            return false;
        }

        /// <summary>
        /// Each local keeps its initial value unless the Style.Y call on it changes it through ref.
        /// hasStyle becomes true as soon as any of those calls returns true, and if none does, the
        /// result stays empty.
        /// </summary>
        public virtual string TE()
        {
            bool hasStyle = false;
            System.Windows.Media.FontFamily fontFamily;
            fontFamily = null;
            if (Style.Y<System.Windows.Media.FontFamily>(J, ref fontFamily))
            {
                hasStyle = true;
            }
            double fontSize;
            fontSize = double.NegativeInfinity;
            if (Style.Y<double>(K, ref fontSize))
            {
                hasStyle = true;
            }
            System.Windows.FontStretch fontStretch;
            // Stretch, style and weight are written out only when they differ from Normal. A value
            // set explicitly to Normal is therefore left out.
            fontStretch = System.Windows.FontStretches.Normal;
            if (Style.Y<System.Windows.FontStretch>(L, ref fontStretch))
            {
                hasStyle = true;
            }
            System.Windows.FontStyle fontStyle;
            fontStyle = System.Windows.FontStyles.Normal;
            if (Style.Y<System.Windows.FontStyle>(M, ref fontStyle))
            {
                hasStyle = true;
            }
            System.Windows.FontWeight fontWeight;
            fontWeight = System.Windows.FontWeights.Normal;
            if (Style.Y<System.Windows.FontWeight>(N, ref fontWeight))
            {
                hasStyle = true;
            }
            System.Windows.Media.Brush foreground;
            foreground = null;
            if (Style.Y<System.Windows.Media.Brush>(O, ref foreground))
            {
                hasStyle = true;
            }
            System.Windows.Media.TextEffectCollection textEffects;
            textEffects = null;
            if (Style.Y<System.Windows.Media.TextEffectCollection>(P, ref textEffects))
            {
                hasStyle = true;
            }
            string result;
            result = string.Empty;
            if (hasStyle)
            {
                string part;
                part = string.Empty;
                if (fontFamily != null)
                {
                    part = JDD.J(fontFamily);
                    // The family entry is the only one added without a separator check because it
                    // always comes first. Every later entry adds a ';' only when result is already
                    // non-empty, so the string never starts with a separator.
                    if (part.Length > 0)
                    {
                        result = result + WLD.B(1334) + ':' + part;
                    }
                }
                if (fontSize != double.NegativeInfinity)
                {
                    // The size is rounded to six decimals and formatted with the invariant
                    // culture, so the output does not change with the current locale. For example,
                    // 10.1234567 is passed on as 10.123457.
                    part = WLD.B(1357) + ':' + string.Format(System.Globalization.CultureInfo.InvariantCulture, WLD.B(1376), (object)System.Math.Round(fontSize, 6));
                    if (result.Length > 0)
                    {
                        result += ';';
                    }
                    result += part;
                }
                if (fontStretch != System.Windows.FontStretches.Normal)
                {
                    part = WLD.B(1387) + ':' + JDD.J(fontStretch);
                    if (result.Length > 0)
                    {
                        result += ';';
                    }
                    result += part;
                }
                if (fontStyle != System.Windows.FontStyles.Normal)
                {
                    part = WLD.B(1412) + ':' + JDD.J(fontStyle);
                    if (result.Length > 0)
                    {
                        result += ';';
                    }
                    result += part;
                }
                if (fontWeight != System.Windows.FontWeights.Normal)
                {
                    part = WLD.B(1433) + ':' + JDD.J(fontWeight);
                    if (result.Length > 0)
                    {
                        result += ';';
                    }
                    result += part;
                }
                // Only a SolidColorBrush produces an entry; a foreground of any other brush type
                // adds nothing.
                if (foreground != null)
                {
                    System.Windows.Media.SolidColorBrush solidBrush;
                    solidBrush = (foreground as System.Windows.Media.SolidColorBrush);
                    if (solidBrush != null)
                    {
                        part = WLD.B(799) + ':' + JDD.J(solidBrush.Color, false);
                        if (result.Length > 0)
                        {
                            result += ';';
                        }
                        result += part;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Returns true if any bit of flag is set in TextFlags. For example, flags 0101 tested with
        /// 0110 overlap in one bit and give true.
        /// </summary>
        public bool NG(OWC flag)
        {
            return (TextFlags & flag) != 0;
        }

        /// <summary>
        /// Setting ORs the bits in, while clearing masks them out with the complement and leaves
        /// the other bits alone. For example, 0111 cleared with 0010 becomes 0101.
        /// </summary>
        public void OG(OWC flag, bool value)
        {
            if (value)
            {
                TextFlags |= flag;
            }
            else
            {
                TextFlags = (TextFlags & ~flag);
            }
        }
    }
}
