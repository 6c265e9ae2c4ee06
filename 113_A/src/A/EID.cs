/*
 * Turns Word paragraph spacing (OpenXML SpacingBetweenLines) into a two-sided EID record plus
 * line-rule and line-value setters on a DGD style. Later it reads those records back to measure
 * the vertical gap between paragraphs. C builds the record from one spacing element. D merges a
 * base style with direct formatting into a target style, with direct values winning field by
 * field. E and F read the stored record back through the LXC.UC key to compute the gap, and E also
 * adds border widths. Each side carries a SpacingType: B for an absolute amount, C for a multiple
 * of a line, D for auto spacing, and A handled like no spacing.
 */
using System;
using System.Windows;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Wordprocessing;

namespace A {
    /// <summary>
    /// Spacing above (Top) and below (Bottom) one paragraph. Because the constructor is private,
    /// instances come only from C and D, and they travel inside styles as the value of the LXC.UC
    /// setter.
    /// </summary>
    internal class EID {
        private AHD top;
        private AHD bottom;

        /// <summary>
        /// Both sides start as fresh AHD objects, so the methods below can assign Value and
        /// SpacingType without null checks; a side that no branch touches keeps AHD's own defaults.
        /// </summary>
        private EID() {
            Top = new AHD();
            Bottom = new AHD();
        }

        /// <summary>
        /// The setter is private, so only EID replaces the object, though callers can still change
        /// its fields.
        /// </summary>
        public AHD Top {
            get { return top; }
            private set { top = value; }
        }

        public AHD Bottom {
            get { return bottom; }
            private set { bottom = value; }
        }

        /// <summary>
        /// Converts one spacing element into an EID and adds it to style as the LXC.UC setter. When
        /// a Line is present it also adds the line rule (LXC.WC) and line value (LXC.VC). It then
        /// keeps the raw element in style.ParagraphSpacing, which D later reads as a base. It adds
        /// setters without passing older ones to V first, unlike D.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage(
            "Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity",
            Justification = "Impossible to reduce the complexity, this code is easy to understand.")]
        public static void C(SpacingBetweenLines spacing, DGD style) {
            var paragraphSpacing = new EID();

            // After spacing comes from explicit values unless auto-spacing is on; a null flag
            // counts as off. Lines win over the absolute After: AfterLines is in hundredths of a
            // line, so 150 becomes 1.5 with type C.
            if (spacing.AfterAutoSpacing == null || !spacing.AfterAutoSpacing.Value) {
                if (spacing.AfterLines != null && spacing.AfterLines.HasValue) {
                    paragraphSpacing.Bottom.Value = Convert.ToDouble(spacing.AfterLines.Value) / (double) 100;
                    paragraphSpacing.Bottom.SpacingType = ZGD.C;
                } else if (spacing.After != null && spacing.After.HasValue) {
                    // After is a twips string: JDD.E turns it into a number and /20 gives points,
                    // so "240" becomes 12 before the JDD.B factor is applied.
                    paragraphSpacing.Bottom.Value = JDD.E(spacing.After.Value) / 20 * JDD.B;
                    paragraphSpacing.Bottom.SpacingType = ZGD.B;
                }
            } else if (!style.IsContextualSpacing) {
                if (style.NumberingStyle == null) {
                    paragraphSpacing.Bottom.SpacingType = ZGD.D;
                    if (spacing.Line != null)
                        if (spacing.Line.HasValue)
                            paragraphSpacing.Bottom.Value = JDD.E(spacing.Line.Value) / 20 * JDD.B;
                }
            }

            // Before spacing follows exactly the rules used for after spacing, filling Top instead
            // of Bottom.
            if (spacing.BeforeAutoSpacing == null || !spacing.BeforeAutoSpacing.Value) {
                if (spacing.BeforeLines != null && spacing.BeforeLines.HasValue) {
                    paragraphSpacing.Top.Value = Convert.ToDouble(spacing.BeforeLines.Value) / 100;
                    paragraphSpacing.Top.SpacingType = ZGD.C;
                } else if (spacing.Before != null && spacing.Before.HasValue) {
                    paragraphSpacing.Top.Value = JDD.E(spacing.Before.Value) / 20 * JDD.B;
                    paragraphSpacing.Top.SpacingType = ZGD.B;
                }
            } else if (!style.IsContextualSpacing) {
                if (style.NumberingStyle == null) {
                    paragraphSpacing.Top.SpacingType = ZGD.D;
                    if (spacing.Line != null)
                        if (spacing.Line.HasValue)
                            paragraphSpacing.Top.Value = JDD.E(spacing.Line.Value) / 20 * JDD.B;
                }
            }

            // The conversion depends on the rule. Exact and AtLeast store an absolute height, as
            // After does. Auto, which is also used when LineRule is missing, stores a multiple of
            // single spacing at 240 twips per line, so Line "360" becomes 1.5.
            if (spacing.Line != null) {
                if (spacing.Line.HasValue) {
                    var lineRule = LineSpacingRuleValues.Auto;
                    if (spacing.LineRule != null)
                        if (spacing.LineRule.HasValue)
                            lineRule = spacing.LineRule.Value;

                    var value = lineRule == LineSpacingRuleValues.Exact || lineRule == LineSpacingRuleValues.AtLeast
                        ? (JDD.E(spacing.Line.Value) / 20) * JDD.B
                        : JDD.E(spacing.Line.Value) / 240;

                    // These two setters are added only when Line has a value, so a spacing element
                    // without Line leaves the style with no WC or VC setter from this call.
                    style.Setters.Add(BHD.F(LXC.WC, lineRule));
                    style.Setters.Add(BHD.F(LXC.VC, value));
                }
            }

            // The EID is added even when no branch set either side, so every style passed through
            // C carries a UC setter.
            style.Setters.Add(BHD.F(LXC.UC, paragraphSpacing));
            style.ParagraphSpacing = spacing;
        }

        /// <summary>
        /// Merges the spacing of baseStyle and directStyle into targetStyle and reports whether the
        /// target received merged or inherited spacing. If base has no spacing, the target takes
        /// direct's raw element with no setters, and the method returns false. If direct has none,
        /// base's element goes to targetStyle.EB, and it returns true. Otherwise each side and the
        /// line height are chosen field by field, and new UC, WC and VC setters plus a combined
        /// element are stored on the target.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage(
            "Microsoft.Maintainability", "CA1505:AvoidUnmaintainableCode",
            Justification = "This is easily mainatainable.")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage(
            "Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity",
            Justification = "Impossible to reduce the complexity, this code is easy to understand.")]
        public static bool D(DGD baseStyle, DGD directStyle, DGD targetStyle) {
            if (baseStyle == null || directStyle == null) // shouldn't happen, but just in case
                return false;

            var baseSpacing = baseStyle.ParagraphSpacing;
            // paragraph style (bottom)

            if (baseSpacing == null) {
                // directSpacing may be null here as well, and then the target's stored spacing
                // becomes null.
                targetStyle.ParagraphSpacing = directStyle.ParagraphSpacing;
                return false;
            }

            var directSpacing = directStyle.ParagraphSpacing;
            // paragraph direct style (top)

            if (directSpacing == null) {
                targetStyle.EB(baseSpacing);
                return true;
            }

            // spacing collects the computed values, and newSpace collects the OpenXML fields they
            // came from. The merged element therefore has the same shape that D reads from a base
            // style.
            var spacing = new EID();

            var newSpace = new SpacingBetweenLines();

            // The auto flag is taken from direct when present, otherwise from base. A true flag
            // makes the bottom type D with no value yet; the line section below fills it in. With
            // the flag false or absent, the search order is direct AfterLines, base AfterLines,
            // direct After, base After. A line count from either style therefore beats an absolute
            // amount: direct After "240" with base AfterLines 50 gives 0.5 lines of type C.
            if (directSpacing.AfterAutoSpacing != null && directSpacing.AfterAutoSpacing.HasValue) {
                newSpace.AfterAutoSpacing = directSpacing.AfterAutoSpacing;
                // Unlike C, auto spacing here does not depend on the style being contextual or
                // numbered.
                if (directSpacing.AfterAutoSpacing.Value)
                    spacing.Bottom.SpacingType = ZGD.D;
                else {
                    if (directSpacing.AfterLines != null && directSpacing.AfterLines.HasValue) {
                        spacing.Bottom.Value =
                            Convert.ToDouble(directSpacing.AfterLines.Value) / 100;
                        spacing.Bottom.SpacingType = ZGD.C;
                        newSpace.AfterLines = directSpacing.AfterLines;
                    } else if (baseSpacing.AfterLines != null && baseSpacing.AfterLines.HasValue) {
                        spacing.Bottom.Value =
                            Convert.ToDouble(baseSpacing.AfterLines.Value) / 100;
                        spacing.Bottom.SpacingType = ZGD.C;
                        newSpace.AfterLines = baseSpacing.AfterLines;
                    } else if (directSpacing.After != null && directSpacing.After.HasValue) {
                        spacing.Bottom.Value =
                            JDD.E(directSpacing.After.Value) / 20 * JDD.B;
                        spacing.Bottom.SpacingType = ZGD.B;
                        newSpace.After = directSpacing.After;
                    } else if (baseSpacing.After != null && baseSpacing.After.HasValue) {
                        spacing.Bottom.Value =
                            JDD.E(baseSpacing.After.Value) / 20 * JDD.B;
                        spacing.Bottom.SpacingType = ZGD.B;
                        newSpace.After = baseSpacing.After;
                    }
                }
            } else if (baseSpacing.AfterAutoSpacing != null && baseSpacing.AfterAutoSpacing.HasValue) {
                newSpace.AfterAutoSpacing = baseSpacing.AfterAutoSpacing;
                if (baseSpacing.AfterAutoSpacing.Value)
                    spacing.Bottom.SpacingType = ZGD.D;
                else {
                    if (directSpacing.AfterLines != null && directSpacing.AfterLines.HasValue) {
                        spacing.Bottom.Value =
                            Convert.ToDouble(directSpacing.AfterLines.Value) / 100;
                        spacing.Bottom.SpacingType = ZGD.C;
                        newSpace.AfterLines = directSpacing.AfterLines;
                    } else if (baseSpacing.AfterLines != null && baseSpacing.AfterLines.HasValue) {
                        spacing.Bottom.Value =
                            Convert.ToDouble(baseSpacing.AfterLines.Value) / 100;
                        spacing.Bottom.SpacingType = ZGD.C;
                        newSpace.AfterLines = baseSpacing.AfterLines;
                    } else if (directSpacing.After != null && directSpacing.After.HasValue) {
                        spacing.Bottom.Value =
                            JDD.E(directSpacing.After.Value) / 20 * JDD.B;
                        spacing.Bottom.SpacingType = ZGD.B;
                        newSpace.After = directSpacing.After;
                    } else if (baseSpacing.After != null && baseSpacing.After.HasValue) {
                        spacing.Bottom.Value =
                            JDD.E(baseSpacing.After.Value) / 20 * JDD.B;
                        spacing.Bottom.SpacingType = ZGD.B;
                        newSpace.After = baseSpacing.After;
                    }
                }
            } else {
                if (directSpacing.AfterLines != null && directSpacing.AfterLines.HasValue) {
                    spacing.Bottom.Value =
                        Convert.ToDouble(directSpacing.AfterLines.Value) / 100;
                    spacing.Bottom.SpacingType = ZGD.C;
                    newSpace.AfterLines = directSpacing.AfterLines;
                } else if (baseSpacing.AfterLines != null && baseSpacing.AfterLines.HasValue) {
                    spacing.Bottom.Value =
                        Convert.ToDouble(baseSpacing.AfterLines.Value) / 100;
                    spacing.Bottom.SpacingType = ZGD.C;
                    newSpace.AfterLines = baseSpacing.AfterLines;
                } else if (directSpacing.After != null && directSpacing.After.HasValue) {
                    spacing.Bottom.Value =
                        JDD.E(directSpacing.After.Value) / 20 * JDD.B;
                    spacing.Bottom.SpacingType = ZGD.B;
                    newSpace.After = directSpacing.After;
                } else if (baseSpacing.After != null && baseSpacing.After.HasValue) {
                    spacing.Bottom.Value =
                        JDD.E(baseSpacing.After.Value) / 20 * JDD.B;
                    spacing.Bottom.SpacingType = ZGD.B;
                    newSpace.After = baseSpacing.After;
                }
            }

            // Top is merged by the same rules as Bottom, using the Before fields.
            if (directSpacing.BeforeAutoSpacing != null && directSpacing.BeforeAutoSpacing.HasValue) {
                newSpace.BeforeAutoSpacing = directSpacing.BeforeAutoSpacing;
                if (directSpacing.BeforeAutoSpacing.Value) {
                    spacing.Top.SpacingType = ZGD.D;
                } else {
                    if (directSpacing.BeforeLines != null && directSpacing.BeforeLines.HasValue) {
                        spacing.Top.Value =
                            Convert.ToDouble(directSpacing.BeforeLines.Value) / 100;
                        spacing.Top.SpacingType = ZGD.C;
                        newSpace.BeforeLines = directSpacing.BeforeLines;
                    } else if (baseSpacing.BeforeLines != null && baseSpacing.BeforeLines.HasValue) {
                        spacing.Top.Value =
                            Convert.ToDouble(baseSpacing.BeforeLines.Value) / 100;
                        spacing.Top.SpacingType = ZGD.C;
                        newSpace.BeforeLines = baseSpacing.BeforeLines;
                    } else if (directSpacing.Before != null && directSpacing.Before.HasValue) {
                        spacing.Top.Value =
                            JDD.E(directSpacing.Before.Value) / 20 * JDD.B;
                        spacing.Top.SpacingType = ZGD.B;
                        newSpace.Before = directSpacing.Before;
                    } else if (baseSpacing.Before != null && baseSpacing.Before.HasValue) {
                        spacing.Top.Value =
                            JDD.E(baseSpacing.Before.Value) / 20 * JDD.B;
                        spacing.Top.SpacingType = ZGD.B;
                        newSpace.Before = baseSpacing.Before;
                    }
                }
            } else if (baseSpacing.BeforeAutoSpacing != null && baseSpacing.BeforeAutoSpacing.HasValue) {
                newSpace.BeforeAutoSpacing = baseSpacing.BeforeAutoSpacing;
                if (baseSpacing.BeforeAutoSpacing.Value)
                    spacing.Top.SpacingType = ZGD.D;
                else {
                    if (directSpacing.BeforeLines != null && directSpacing.BeforeLines.HasValue) {
                        spacing.Top.Value =
                            Convert.ToDouble(directSpacing.BeforeLines.Value) / 100;
                        spacing.Top.SpacingType = ZGD.C;
                        newSpace.BeforeLines = directSpacing.BeforeLines;
                    } else if (baseSpacing.BeforeLines != null && baseSpacing.BeforeLines.HasValue) {
                        spacing.Top.Value =
                            Convert.ToDouble(baseSpacing.BeforeLines.Value) / 100;
                        spacing.Top.SpacingType = ZGD.C;
                        newSpace.BeforeLines = baseSpacing.BeforeLines;
                    } else if (directSpacing.Before != null && directSpacing.Before.HasValue) {
                        spacing.Top.Value =
                            JDD.E(directSpacing.Before.Value) / 20 * JDD.B;
                        spacing.Top.SpacingType = ZGD.B;
                        newSpace.Before = directSpacing.Before;
                    } else if (baseSpacing.Before != null && baseSpacing.Before.HasValue) {
                        spacing.Top.Value =
                            JDD.E(baseSpacing.Before.Value) / 20 * JDD.B;
                        spacing.Top.SpacingType = ZGD.B;
                        newSpace.Before = baseSpacing.Before;
                    }
                }
            } else {
                if (directSpacing.BeforeLines != null && directSpacing.BeforeLines.HasValue) {
                    spacing.Top.Value =
                        Convert.ToDouble(directSpacing.BeforeLines.Value) / 100;
                    spacing.Top.SpacingType = ZGD.C;
                    newSpace.BeforeLines = directSpacing.BeforeLines;
                } else if (baseSpacing.BeforeLines != null && baseSpacing.BeforeLines.HasValue) {
                    spacing.Top.Value =
                        Convert.ToDouble(baseSpacing.BeforeLines.Value) / 100;
                    spacing.Top.SpacingType = ZGD.C;
                    newSpace.BeforeLines = baseSpacing.BeforeLines;
                } else if (directSpacing.Before != null && directSpacing.Before.HasValue) {
                    spacing.Top.Value =
                        JDD.E(directSpacing.Before.Value) / 20 * JDD.B;
                    spacing.Top.SpacingType = ZGD.B;
                    newSpace.Before = directSpacing.Before;
                } else if (baseSpacing.Before != null && baseSpacing.Before.HasValue) {
                    spacing.Top.Value =
                        JDD.E(baseSpacing.Before.Value) / 20 * JDD.B;
                    spacing.Top.SpacingType = ZGD.B;
                    newSpace.Before = baseSpacing.Before;
                }
            }

            // The line height comes from direct, otherwise from base, and LineRule is copied from
            // that same source, so rule and value always come from one style. The value is
            // converted as in C and is also stored on any side of type D. When neither style has
            // Line, sides of type D keep whatever Value their AHD already had.
            if (directSpacing.Line != null && directSpacing.Line.HasValue) {
                var lineRule = LineSpacingRuleValues.Auto;
                if (directSpacing.LineRule != null && directSpacing.LineRule.HasValue)
                    lineRule = directSpacing.LineRule.Value;
                var value = lineRule == LineSpacingRuleValues.Exact || lineRule == LineSpacingRuleValues.AtLeast
                    ? (JDD.E(directSpacing.Line.Value) / 20) * JDD.B
                    : JDD.E(directSpacing.Line.Value) / 240;
                if (spacing.Top.SpacingType == ZGD.D)
                    spacing.Top.Value = value;
                if (spacing.Bottom.SpacingType == ZGD.D)
                    spacing.Bottom.Value = value;
                // The target's current WC and VC setters, looked up with X, are handed to V before
                // the new ones are added.
                targetStyle.V(targetStyle.X(LXC.WC), false);
                targetStyle.V(targetStyle.X(LXC.VC), false);
                targetStyle.Setters.Add(BHD.F(LXC.WC, lineRule));
                targetStyle.Setters.Add(BHD.F(LXC.VC, value));
                newSpace.Line = directSpacing.Line;
                newSpace.LineRule = directSpacing.LineRule;
            } else if (baseSpacing.Line != null && baseSpacing.Line.HasValue) {
                var lineRule = LineSpacingRuleValues.Auto;
                if (baseSpacing.LineRule != null && baseSpacing.LineRule.HasValue)
                    lineRule = baseSpacing.LineRule.Value;
                var value = lineRule == LineSpacingRuleValues.Exact || lineRule == LineSpacingRuleValues.AtLeast
                    ? (JDD.E(baseSpacing.Line.Value) / 20) * JDD.B
                    : JDD.E(baseSpacing.Line.Value) / 240;
                if (spacing.Top.SpacingType == ZGD.D)
                    spacing.Top.Value = value;
                if (spacing.Bottom.SpacingType == ZGD.D)
                    spacing.Bottom.Value = value;
                targetStyle.V(targetStyle.X(LXC.WC), false);
                targetStyle.V(targetStyle.X(LXC.VC), false);
                targetStyle.Setters.Add(BHD.F(LXC.WC, lineRule));
                targetStyle.Setters.Add(BHD.F(LXC.VC, value));
                newSpace.Line = baseSpacing.Line;
                newSpace.LineRule = baseSpacing.LineRule;
            }

            // The UC setter is handled the same way. newSpace becomes the target's stored element
            // even when some of its fields stayed unset.
            targetStyle.V(targetStyle.X(LXC.UC), false);
            targetStyle.Setters.Add(BHD.F(LXC.UC, spacing));
            targetStyle.ParagraphSpacing = newSpace;
            return true;
        }

        /// <summary>
        /// Returns the vertical distance between paragraphs previous and next. It is the widths of
        /// the borders facing the gap plus spacing chosen from previous's bottom and next's top.
        /// Either paragraph may be null, and a missing style, a missing record or a side of type A
        /// counts as no spacing. Line-based spacing is scaled by previous.LastLineHeight for the
        /// bottom and by next's first line height, measured through layout.Formatter.K, for the
        /// top. It may change the border objects it reads and passes changed previous borders to
        /// previous.WJ.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage(
            "Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity",
            Justification = "Impossible to reduce the complexity, this code is easy to understand.")]
        public static double E(LXC previous, LXC next, WordCore layout) {
            // These remain null unless Y supplies a value for the key, which is how a paragraph
            // without spacing or borders is recognised below.
            EID previousSpacing = null, nextSpacing = null;
            BorderState previousBorders = null, nextBorders = null;
            var previousStyle = (DGD) null;
            var nextStyle = (DGD) null;

            if (previous != null)
                if (previous.Style != null) {
                    previousStyle = previous.Style;
                    previousStyle.Y(LXC.UC, ref previousSpacing);
                    previousStyle.Y(LXC.VB, ref previousBorders);
                }

            if (next != null)
                if (next.Style != null) {
                    nextStyle = next.Style;
                    nextStyle.Y(LXC.UC, ref nextSpacing);
                    nextStyle.Y(LXC.VB, ref nextBorders);
                }

            var result = (double) 0;

            // Consecutive paragraphs of one style whose borders BorderState.M accepts are merged.
            // Next's top border is dropped when previous also has a top border. Previous's bottom
            // border is dropped and written back with WJ when both have one. If the gap is then
            // left without any border, next's Between border becomes its top unless PKD.P returns
            // true for it.
            if (previousBorders != null && nextStyle != null)
                if (previousStyle.Id == nextStyle.Id)
                    if (BorderState.M(previousBorders, nextBorders)) {
                        if (previousBorders.Top != null)
                            if (nextBorders.Top != null)
                                nextBorders.Top = null;
                        if (previousBorders.Bottom != null && nextBorders.Bottom != null) {
                            previousBorders.Bottom = null;
                            previous.WJ(previousBorders);
                        }

                        if (previousBorders.Bottom == null && nextBorders.Top == null)
                            if (!PKD.P(nextBorders.Between))
                                nextBorders.Top = nextBorders.Between;
                    }

            // Each border facing the gap adds the sum of its J and K; for example, J 1 and K 2 on
            // both sides add 6.
            if (previousBorders != null)
                if (previousBorders.Bottom != null)
                    result += previousBorders.Bottom.J + previousBorders.Bottom.K;

            if (nextBorders != null)
                if (nextBorders.Top != null)
                    result += nextBorders.Top.J + nextBorders.Top.K;

            // Without bottom spacing on previous, only next's top counts. A missing, A or auto top
            // adds nothing, and a B top adds Top.Value. A C top adds Top.Value times next's first
            // line height, so 0.5 over a 20-high line adds 10.
            if (previousSpacing == null || previousSpacing.Bottom.SpacingType == ZGD.A) {
                if (nextSpacing == null || nextSpacing.Top.SpacingType == ZGD.A || nextSpacing.Top.SpacingType == ZGD.D)
                    return result;
                if (nextSpacing.Top.SpacingType == ZGD.B)
                    return result + nextSpacing.Top.Value;
                // The metrics start at zero height, so if K leaves FirstLineHeight unchanged the
                // scaled spacing adds nothing.
                var metrics = new STC();
                metrics.FirstLineHeight = 0;
                layout.Formatter.K(next, metrics);
                return result + nextSpacing.Top.Value * (double) metrics.FirstLineHeight;
            }

            // Contextual spacing only applies between paragraphs sharing a style Id, and it is on
            // when either of the two styles asks for it.
            var contextualSpacing = false;
            if (previousStyle != null && nextStyle != null) {
                if (previousStyle.Id == nextStyle.Id) {
                    if (previousStyle.IsContextualSpacing)
                        contextualSpacing = true;
                    else if (nextStyle.IsContextualSpacing)
                        contextualSpacing = true;
                }
            }

            // Previous has auto spacing below. Against no top spacing, the gap is
            // previous.LastLineHeight, except that a non-contextual pair whose numbering styles
            // share a NumberID gets none. A contextual pair here still gets the full height.
            if (previousSpacing.Bottom.SpacingType == ZGD.D) {
                if (nextSpacing == null || nextSpacing.Top.SpacingType == ZGD.A) {
                    if (!contextualSpacing && previousStyle != null && nextStyle != null) {
                        if ((previousStyle.NumberingStyle != null) && (nextStyle.NumberingStyle != null))
                            if (previousStyle.NumberingStyle.NumberID == nextStyle.NumberingStyle.NumberID)
                                return result;
                    }

                    return result + previous.LastLineHeight;
                }

                // Two auto sides also collapse to nothing when they share style Id and NumberID,
                // which is folded into contextualSpacing. Otherwise one LastLineHeight is added,
                // not two.
                if (nextSpacing.Top.SpacingType == ZGD.D) {
                    if (!contextualSpacing && previousStyle != null && nextStyle != null) {
                        if (previousStyle.Id == nextStyle.Id)
                            if (previousStyle.NumberingStyle != null)
                                if (nextStyle.NumberingStyle != null)
                                    if (previousStyle.NumberingStyle.NumberID == nextStyle.NumberingStyle.NumberID)
                                        contextualSpacing = true;
                    }

                    if (contextualSpacing)
                        return result;
                    return result + previous.LastLineHeight;
                }

                // A fixed top of zero falls through like a line-based top to next's measured first
                // line height, which is added without the line multiple.
                if (nextSpacing.Top.SpacingType == ZGD.B && nextSpacing.Top.Value != 0)
                    return result + nextSpacing.Top.Value;
                var metrics = new STC();
                metrics.FirstLineHeight = 0;
                layout.Formatter.K(next, metrics);
                return result + (double) metrics.FirstLineHeight;
            }

            // Previous has a fixed bottom; with no top on next it is added in full unless the pair
            // is contextual.
            if (previousSpacing.Bottom.SpacingType == ZGD.B) {
                if (nextSpacing == null || nextSpacing.Top.SpacingType == ZGD.A) {
                    if (contextualSpacing)
                        return result;
                    return result + previousSpacing.Bottom.Value;
                }

                // Against an auto top, a nonzero bottom stands alone. A zero bottom yields next's
                // first line height, since with one operand zero both the Abs and the Max form
                // reduce to that height.
                if (nextSpacing.Top.SpacingType == ZGD.D) {
                    if (previousSpacing.Bottom.Value != 0)
                    // 5390, docx example 1 added differential in Paragraph, 1 empty line, 1 normal line without spacing and 1 empty line again
                    {
                        if (contextualSpacing)
                            return result;
                        return result + previousSpacing.Bottom.Value;
                    }

                    var metrics = new STC();
                    metrics.FirstLineHeight = 0;
                    layout.Formatter.K(next, metrics);
                    return result + (contextualSpacing
                        ? Math.Abs(previousSpacing.Bottom.Value - (double) metrics.FirstLineHeight)
                        : Math.Max(previousSpacing.Bottom.Value, (double) metrics.FirstLineHeight));
                }

                // For fixed against fixed, overlapping spacing collapses to the larger value, so
                // 12 and 6 give 12, while contextual spacing leaves their difference, 6.
                if (nextSpacing.Top.SpacingType == ZGD.B)
                    return result + (contextualSpacing ? Math.Abs(previousSpacing.Bottom.Value - nextSpacing.Top.Value) : Math.Max(previousSpacing.Bottom.Value, nextSpacing.Top.Value));
                // A line-based top is first scaled by next's first line height, then compared with
                // the bottom the same way.
                var lineMetrics = new STC();
                lineMetrics.FirstLineHeight = 0;
                layout.Formatter.K(next, lineMetrics);
                var valueap = nextSpacing.Top.Value * (double) lineMetrics.FirstLineHeight;
                return result +
                       (contextualSpacing
                           ? Math.Abs(previousSpacing.Bottom.Value - valueap)
                           : Math.Max(previousSpacing.Bottom.Value, valueap));
            }

            // Any other bottom type is taken as a line count of previous.LastLineHeight, so 1.5
            // over 16 gives 24. Against a missing, A or auto top, that amount is added alone
            // unless the pair is contextual.
            if (nextSpacing == null || nextSpacing.Top.SpacingType == ZGD.A || nextSpacing.Top.SpacingType == ZGD.D) {
                if (contextualSpacing)
                    return result;
                return result + previousSpacing.Bottom.Value * previous.LastLineHeight;
            }

            // This compares the previous "after" lines against the next fixed "before".
            if (nextSpacing.Top.SpacingType == ZGD.B)
                return result + (contextualSpacing
                    ? Math.Abs(previousSpacing.Bottom.Value * previous.LastLineHeight - nextSpacing.Top.Value)
                    : Math.Max(previousSpacing.Bottom.Value * previous.LastLineHeight, nextSpacing.Top.Value));
            // When both sides are line-based, each is scaled by its own paragraph's line height
            // before Max or Abs is applied.
            var nextMetrics = new STC();
            nextMetrics.FirstLineHeight = 0;
            layout.Formatter.K(next, nextMetrics);
            var value = nextSpacing.Top.Value * (double) nextMetrics.FirstLineHeight;
            return result + (contextualSpacing
                       ? Math.Abs(previousSpacing.Bottom.Value * previous.LastLineHeight - value)
                       : Math.Max(previousSpacing.Bottom.Value * previous.LastLineHeight, value));
        }

        /// <summary>
        /// Works out the space to add above a paragraph of style when the preceding paragraph has
        /// previousStyle. It needs no laid-out paragraph, because line heights come from
        /// layout.Formatter.J measured for style with WLD.B(8257). Unlike E, it reads neither
        /// borders nor contextual spacing. After a fixed bottom it returns only the part of the top
        /// that exceeds that bottom, and a null style yields 0.
        /// </summary>
        public static double F(DGD style, DGD previousStyle, WordCore layout) {
            if (style == null)
                return 0;
            EID previousSpacing = null, spacing = null;
            if (previousStyle != null)
                previousStyle.Y(LXC.UC, ref previousSpacing);
            style.Y(LXC.UC, ref spacing);

            // With no bottom on the previous style, the top is returned as in E, a line-based top
            // scaled by the measured height.
            if (previousSpacing == null || previousSpacing.Bottom.SpacingType == ZGD.A) {
                if (spacing == null || spacing.Top.SpacingType == ZGD.A || spacing.Top.SpacingType == ZGD.D)
                    return 0;
                if (spacing.Top.SpacingType == ZGD.B)
                    return spacing.Top.Value;
                return spacing.Top.Value * layout.Formatter.J(null, WLD.B(8257), style).Height;
            }

            // After an auto bottom, only a fixed or line-based top adds space; the line-based case
            // returns one measured height without the multiple.
            if (previousSpacing.Bottom.SpacingType == ZGD.D) {
                if (spacing == null || spacing.Top.SpacingType == ZGD.A)
                    return 0;
                if (spacing.Top.SpacingType == ZGD.D)
                    return 0;
                if (spacing.Top.SpacingType == ZGD.B)
                    return spacing.Top.Value;
                return layout.Formatter.J(null, WLD.B(8257), style).Height;
            }

            // After a fixed bottom, the result is the top's excess over it: bottom 12 with top 18
            // gives 6, and with top 6 gives 0.
            if (previousSpacing.Bottom.SpacingType == ZGD.B) {
                if (spacing == null || spacing.Top.SpacingType == ZGD.A)
                    return 0;
                // An auto top after a zero bottom gives the measured height; after a nonzero
                // bottom it gives nothing.
                if (spacing.Top.SpacingType == ZGD.D) {
                    if (previousSpacing.Bottom.Value != 0)
                    // 5390, docx example 1 added differential in Paragraph, 1 empty line, 1 normal line without spacing and 1 empty line again
                        return 0;
                    return Math.Max(previousSpacing.Bottom.Value,
                               layout.Formatter.J(null, WLD.B(8257), style).Height) -
                           previousSpacing.Bottom.Value;
                }

                if (spacing.Top.SpacingType == ZGD.B)
                    return Math.Max(previousSpacing.Bottom.Value, spacing.Top.Value) - previousSpacing.Bottom.Value;
                return Math.Max(previousSpacing.Bottom.Value, spacing.Top.Value *
                                                  layout.Formatter.J(null, WLD.B(8257), style).Height) -
                       previousSpacing.Bottom.Value;
            }

            // For any other bottom type, only a fixed top counts and is returned in full; a
            // line-based top yields 0 here.
            if (spacing == null || spacing.Top.SpacingType == ZGD.A || spacing.Top.SpacingType == ZGD.D)
                return 0;
            if (spacing.Top.SpacingType == ZGD.B)
                return spacing.Top.Value;
            return 0;
        }
    }

    /// <summary>
    /// Holds only a public parameterless constructor and the nested exception type.
    /// </summary>
    internal class FID {
        public FID() { }

        /// <summary>
        /// A serializable ArgumentException subtype whose four constructors pass message, parameter
        /// name and inner exception unchanged to the matching base constructors.
        /// </summary>
        [Serializable]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1032:ImplementStandardExceptionConstructors",
             Justification = "Not necessary.")]

        internal class IGWordPaginationException : ArgumentException {
            public IGWordPaginationException(String message) : base(message) { }
            public IGWordPaginationException(String message, Exception innerException) : base(message, innerException) { }

            public IGWordPaginationException(String message, String paramName)
                : base(message, paramName) { }

            public IGWordPaginationException(String message, String paramName, Exception innerException)
                : base(message, paramName, innerException) { }

        }

    }
}
