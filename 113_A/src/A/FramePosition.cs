/*
 * Converts a floating object's DrawingML anchor position in both directions, between its OpenXml
 * form and a pixel offset tagged with an XRC kind. CalculateX and CalculateY take either the
 * offset (EMUs divided by 9525) or a parsed alignment and resolve it against the RelativeFrom
 * reference, using layout values read through the frame's BindingElement.SP.TN and the paragraph
 * style. When overlap is requested they also clamp the result, and they return null when there is
 * neither an offset nor a readable alignment. SetFramePositionX and SetFramePositionY go the other
 * way, turning a pixel value or an alignment name into a HorizontalPosition or VerticalPosition
 * node with exactly one child: a PositionOffset or an alignment. All four methods are static and
 * share no state, and a FramePosition instance only carries the resulting value and kind. Defining
 * CODE_ANALYSIS keeps the SuppressMessage attributes below in the compiled output, since those
 * attributes are conditional on that symbol.
 */
#define CODE_ANALYSIS

using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Drawing.Wordprocessing;

namespace A
{
    /// <summary>
    /// Holds one axis of a computed object position: a pixel value and the XRC kind that names the
    /// reference it is measured from. CalculateX and CalculateY produce the instances.
    /// </summary>
    internal class FramePosition
    {
        /// <summary>
        /// Parsed case-insensitively from the text of a DrawingML horizontal alignment element.
        /// Inside this class its name hides the OpenXml HorizontalAlignment type, which is why
        /// SetFramePositionX spells that type out in full. Auto has no branch of its own in
        /// CalculateX and falls to the default paths.
        /// </summary>
        internal enum HorizontalAlignment { Left, Center, Right, Inside, Outside, Auto }

        /// <summary>
        /// Vertical counterpart of the enum above, parsed the same way by CalculateY. It likewise
        /// hides the OpenXml VerticalAlignment type within this class.
        /// </summary>
        internal enum VerticalAlignment { Top, Center, Bottom, Inside, Outside, Auto }

        /// <summary>
        /// Fixed inset that CalculateY applies for Inside and Outside alignment relative to the
        /// page. Inside lands this far below the top. Outside lands this far above the position
        /// that would put the object's bottom at K.
        /// </summary>
        public const int TAB_INSIDE_SPACE = 24;

        /// <summary>
        /// Backing store for Value; nothing else in the class reads it directly.
        /// </summary>
        private double offset;

        /// <summary>
        /// A zero offset measured from the page.
        /// </summary>
        public FramePosition()
            : this(0, XRC.Page)
        { }

        /// <summary>
        /// Always uses the Page kind, like the parameterless constructor.
        /// </summary>
        public FramePosition(double isX)
        {
            Value = isX;
            Kind = XRC.Page;
        }

        /// <summary>
        /// Used by both Calculate methods to pair the final offset with the kind chosen by the
        /// RelativeFrom branch.
        /// </summary>
        public FramePosition(double isX, XRC ieKind)
        {
            Value = isX;
            Kind = ieKind;
        }

        /// <summary>
        /// Offset in pixels. It can be negative, for example when an alignment shifts the object
        /// left of or above its anchor, or when right-to-left flow negates it.
        /// </summary>
        public double Value
        {
            get { return offset; }
            set { offset = value; }
        }

        /// <summary>
        /// Reference the value is measured from; IsAbsolute and IsMargin test it.
        /// </summary>
        public XRC Kind { get; set; }

        /// <summary>
        /// Only Page and Paragraph count as absolute; every other XRC value, Margin included,
        /// returns false. The Calculate methods use this to choose between clamping against the
        /// frame origin and clamping into a fixed range.
        /// </summary>
        public static bool IsAbsolute(XRC ieKind)
        {
            switch (ieKind)
            {
                case XRC.Page:
                case XRC.Paragraph:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// A null position is treated as not absolute instead of throwing.
        /// </summary>
        public static bool IsAbsolute(FramePosition isFraming)
        {
            return isFraming != null ? IsAbsolute(isFraming.Kind) : false;
        }

        /// <summary>
        /// True only for a non-null position whose kind is Margin; null gives false.
        /// </summary>
        public static bool IsMargin(FramePosition isFraming)
        {
            return isFraming != null ? isFraming.Kind == XRC.Margin : false;
        }

        /// <summary>
        /// Calculates the X offset of the object
        /// Designated for images inserting in MS Word
        /// </summary>
        /// <param name="isPosition">Object's Position Info as given by OpenXml parser</param>
        /// <param name="isObjectWidth">Width of the object in pixels</param>
        /// <param name="isOverlap">True if the images are overlapping, if this behavior is forced by user. False otherwise.</param>
        /// <param name="ieFramePr">Current running paragraph's Frame Properties</param>
        /// <param name="isStylePr">Current paragraph's style Frame Properties</param>
        /// <param name="isState">Current state. CurrentPageNumber is used.</param>
        /// <returns>Fixed new X offset of the object</returns>
        [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Impossible to reduce the number of types to which it is coupled.")]
        [SuppressMessage("Microsoft.Maintainability", "CA1505:AvoidUnmaintainableCode", Justification = "This is easily mainatainable.")]
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Impossible to reduce the complexity, this code is easy to understand.")]
        public static FramePosition CalculateX(HorizontalPosition isPosition, double isObjectWidth, bool isOverlap, LXC ieFramePr, DGD isStylePr, WordCore isState)
        {
            // Set only when the node carries an alignment instead of an offset. Later branches
            // test it for null to tell the two input forms apart.
            HorizontalAlignment? ieAlignmentLocation = null;
            double dx = 0;
            double dOffsetX = 0;

            // Check position horizontal offset in pixels
            if (isPosition.PositionOffset != null && !string.IsNullOrEmpty(isPosition.PositionOffset.Text))
            {
                // An explicit offset wins over an alignment when both are present. DrawingML
                // offsets are in EMUs, and 9525 EMUs make one pixel at 96 DPI, so a parsed value
                // of 952500 becomes dx = 100.
                dx = JDD.E(isPosition.PositionOffset.Text) / 9525d;
            }
            // Or position horizontal alignment
            else if (isPosition.HorizontalAlignment != null && !string.IsNullOrEmpty(isPosition.HorizontalAlignment.Text))
            {
                try
                {
                    // Parsing ignores case and surrounding spaces, so "center" and " Center " both
                    // give Center. Text that names no member throws ArgumentException.
                    ieAlignmentLocation = (HorizontalAlignment)Enum.Parse(typeof(HorizontalAlignment), isPosition.HorizontalAlignment.Text.Trim(), true);
                }
                catch (ArgumentException)
                {
                    // An unreadable alignment yields no position at all, so callers must handle a
                    // null result.
                    return null;
                }
            }
            else
            {
                // With neither a non-empty offset nor a non-empty alignment the result is also
                // null.
                return null;
            }

            // Stays Page when RelativeFrom is absent. In that case dx is just the raw offset, or
            // zero for an alignment, and no reference shift is applied.
            XRC ieKind = XRC.Page;
            // Flow direction comes from the state for this style. Several branches below mirror
            // the offset when it is right to left.
            bool bIsLeftToRight = isState.EB(isStylePr) == FlowDirection.LeftToRight;

            bool valid;

            // Calculate horizontal offset according to the Relative From Type
            if (isPosition.RelativeFrom != null && isPosition.RelativeFrom.HasValue)
            {
                // Read before the switch, so ieFramePr and its BindingElement chain must be
                // non-null whenever RelativeFrom is set. The L and M values on isPagePr are the
                // only page measurements the page and margin branches use.
                GIE isPagePr = ieFramePr.BindingElement.SP.TN;

                switch (isPosition.RelativeFrom.Value)
                {
                    case HorizontalRelativePositionValues.Character: // Text position
                        // Character-relative positions get the Paragraph kind, one of the two
                        // absolute kinds, so the overlap clamp measures them from the frame
                        // origin.
                        ieKind = XRC.Paragraph;

                        if (ieAlignmentLocation != null)
                        {
                            // Alignment makes the anchor the object's center or right edge. With a
                            // width of 200, Center gives dOffsetX = -100 and Right gives -200;
                            // Left and the other members leave 0.
                            switch (ieAlignmentLocation.Value)
                            {
                                case HorizontalAlignment.Center:
                                    dOffsetX = -(isObjectWidth / 2);
                                    break;
                                case HorizontalAlignment.Right:
                                    dOffsetX = -isObjectWidth;
                                    break;
                                default: // No offset
                                    break;
                            }
                        }
                        else // Offset follows the paragraph justification
                        {
                            // With an explicit offset, the shift follows the paragraph
                            // justification. eValue starts at the document default and is passed
                            // by reference to the style's Y call with LXC.RC; it keeps the default
                            // when there is no style.
                            TextAlignment eValue = isState.Defaults.Justification;
                            valid = isStylePr != null ? isStylePr.Y<TextAlignment>(LXC.RC, ref eValue) : false;

                            // With a bounding width of 600: left-to-right Right justification and
                            // right-to-left Left justification each add 600, and Center adds 300
                            // in either direction. The remaining cases add nothing.
                            switch (eValue)
                            {
                                case TextAlignment.Left:
                                    if (!bIsLeftToRight)
                                    {
                                        dOffsetX = ieFramePr.BoundingBox.Width;
                                    }
                                    break;
                                case TextAlignment.Right:
                                    if (bIsLeftToRight)
                                    {
                                        dOffsetX = ieFramePr.BoundingBox.Width;
                                    }
                                    break;
                                case TextAlignment.Center:
                                    dOffsetX = ieFramePr.BoundingBox.Width / 2;
                                    break;
                            }
                        }

                        break;
                    case HorizontalRelativePositionValues.Column: // Column
                        // Column positions are measured from the page origin, so the kind is Page
                        // and the overlap clamp treats them as absolute.
                        ieKind = XRC.Page;

                        // Without a style, the shift stays 0 and only the alignment or the offset
                        // decides dx.
                        if (isStylePr != null)
                        {
                            DGD ieNextStyle = isStylePr;

                            if (ieNextStyle.NumberingStyle != null)
                            {
                                // When the style has a numbering style, the lookup runs on the
                                // numbering style returned for the selected entry instead of on
                                // the paragraph style itself.
                                ieNextStyle = ieNextStyle.NumberingStyle.NumberingStyleWithSelectedFix(isStylePr.S(), isState);
                            }

                            MWC isMarginPr = null;
                            // isMarginPr is read only when Y reports success, and its Left only
                            // when that is non-null. A Left of 48 gives dOffsetX = -48.
                            valid = ieNextStyle.Y<MWC>(LXC.SC, ref isMarginPr);
                            if (valid)
                            {
                                if (isMarginPr.Left != null)
                                {
                                    dOffsetX = -isMarginPr.Left.Value;
                                }
                            }
                        }

                        // Alignment overrides parts of that shift. Left cancels it, while Center
                        // and Right place the object inside the bounding width and keep it.
                        // Example: with width 600, object 200 and Left 48, Center gives dx = 200
                        // and a final 152, and Right gives dx = 400 and a final 352.
                        if (ieAlignmentLocation != null)
                        {
                            switch (ieAlignmentLocation.Value)
                            {
                                case HorizontalAlignment.Left:
                                    dOffsetX = 0;
                                    break;
                                case HorizontalAlignment.Center:
                                    dx = Math.Abs(ieFramePr.BoundingBox.Width - isObjectWidth) / 2;
                                    break;
                                case HorizontalAlignment.Right:
                                    dx = Math.Abs(ieFramePr.BoundingBox.Width - isObjectWidth);
                                    break;
                            }
                        }
                        else if (!bIsLeftToRight)
                        {
                            // Without alignment, right-to-left flow mirrors only the explicit
                            // offset; the style shift keeps its sign.
                            dx = -dx;
                        }
                        break;
                    case HorizontalRelativePositionValues.Margin: // Margin
                        // Margin kind is not absolute, so when overlap applies the result is
                        // clamped into 0 to L minus the object width.
                        ieKind = XRC.Margin;

                        // Examples with M.Left = 96, bounding width 600 and object 200: Left gives
                        // 96, Center 96 + 200 = 296, Right and Outside 96 + 400 = 496, and Inside
                        // 96 through dx. Auto adds nothing.
                        if (ieAlignmentLocation != null)
                        {
                            switch (ieAlignmentLocation.Value)
                            {
                                case HorizontalAlignment.Left:
                                    dOffsetX = isPagePr.M.Left;
                                    break;
                                case HorizontalAlignment.Center:
                                    dx = isPagePr.M.Left;
                                    dOffsetX = Math.Abs(ieFramePr.BoundingBox.Width - isObjectWidth) / 2;
                                    break;
                                case HorizontalAlignment.Right:
                                    dx = isPagePr.M.Left;
                                    dOffsetX = Math.Abs(ieFramePr.BoundingBox.Width - isObjectWidth);
                                    break;
                                case HorizontalAlignment.Inside:
                                    dx = isPagePr.M.Left;
                                    break;
                                case HorizontalAlignment.Outside:
                                    dx = isPagePr.M.Left;
                                    dOffsetX = Math.Abs(ieFramePr.BoundingBox.Width - isObjectWidth);
                                    break;
                            }
                        }
                        else
                        {
                            // With an explicit offset, the result is the offset plus M.Left, and
                            // right-to-left flow negates both. An offset of 20 with M.Left 96
                            // gives 116 left to right and -116 right to left.
                            dOffsetX = isPagePr.M.Left;

                            if (!bIsLeftToRight)
                            {
                                dx = -dx;
                                dOffsetX = -dOffsetX;
                            }
                        }
                        break;
                    case HorizontalRelativePositionValues.Page: // Page
                        // Relative to the page, the kind is still Margin, and no flow mirroring is
                        // applied in this branch.
                        ieKind = XRC.Margin;

                        if (ieAlignmentLocation != null)
                        {
                            switch (ieAlignmentLocation.Value)
                            {
                                case HorizontalAlignment.Left:
                                    break;
                                case HorizontalAlignment.Center:
                                    // With L = 816 and a 200-wide object, Center gives (816 - 200)
                                    // / 2 = 308 and Right gives 616. Outside takes the same value
                                    // as Right, and an explicit offset is used unchanged.
                                    dOffsetX = (isPagePr.L - isObjectWidth) / 2;
                                    break;
                                case HorizontalAlignment.Right:
                                    dOffsetX = isPagePr.L - isObjectWidth;
                                    break;
                                case HorizontalAlignment.Outside:
                                    dOffsetX = isPagePr.L - isObjectWidth;
                                    break;
                                default:
                                    break;
                            }
                        }
                        break;
                    case HorizontalRelativePositionValues.LeftMargin: // Left margin
                        // Left-margin positions stay inside the band from 0 to M.Left.
                        ieKind = XRC.Margin;

                        if (ieAlignmentLocation != null)
                        {
                            switch (ieAlignmentLocation.Value)
                            {
                                case HorizontalAlignment.Left:
                                    break;
                                case HorizontalAlignment.Center:
                                    // With M.Left = 96 and a 40-wide object, Center gives (96 -
                                    // 40) / 2 = 28 and Right gives 96 - 40 = 56, so the object
                                    // ends at the band's edge.
                                    dx = (isPagePr.M.Left - isObjectWidth) / 2;
                                    break;
                                case HorizontalAlignment.Right:
                                    dx = isPagePr.M.Left;
                                    dOffsetX = -isObjectWidth;
                                    break;
                                default:
                                    break;
                            }
                        }
                        break;
                    case HorizontalRelativePositionValues.RightMargin: // Right margin
                        // Right-margin positions are expressed from the page start, using L and
                        // M.Right.
                        ieKind = XRC.Margin;

                        if (ieAlignmentLocation != null)
                        {
                            switch (ieAlignmentLocation.Value)
                            {
                                case HorizontalAlignment.Left:
                                    // With L = 816, M.Right = 96 and a 50-wide object: Left gives
                                    // 766 - 46 = 720, which equals L - M.Right; Center gives 766 -
                                    // 23 = 743; Right gives 766.
                                    dOffsetX = isPagePr.L - isObjectWidth;
                                    dx = -(isPagePr.M.Right - isObjectWidth);
                                    break;
                                case HorizontalAlignment.Center:
                                    dOffsetX = isPagePr.L - isObjectWidth;
                                    dx = -(isPagePr.M.Right - isObjectWidth) / 2;
                                    break;
                                case HorizontalAlignment.Right:
                                    dOffsetX = isPagePr.L - isObjectWidth;
                                    break;
                                default:
                                    break;
                            }
                        }
                        else
                        {
                            // An explicit offset is measured from L - M.Right, so an offset of 10
                            // with the values above gives 730.
                            dOffsetX = isPagePr.L - isPagePr.M.Right;
                        }
                        break;
                    case HorizontalRelativePositionValues.InsideMargin:
                        // Page parity decides which side counts. Odd page numbers use the M.Left
                        // band, even ones the band before L. The low-bit test also classifies
                        // negative numbers by their parity.
                        bool bIsOddPage = (isState.CurrentPageNumber & 1) == 1;
                        ieKind = XRC.Margin;

                        if (ieAlignmentLocation != null)
                        {
                            switch (ieAlignmentLocation.Value)
                            {
                                case HorizontalAlignment.Left:
                                    // On odd pages, Left gives 0 and Center gives (M.Left - width)
                                    // / 2. On even pages they reuse the right-margin formulas: L =
                                    // 816, M.Right = 96 and width 50 give 720 and 743.
                                    dOffsetX = bIsOddPage ? 0 : isPagePr.L - isObjectWidth;
                                    dx = bIsOddPage ? 0 : -(isPagePr.M.Right - isObjectWidth);
                                    break;
                                case HorizontalAlignment.Center:
                                    dOffsetX = bIsOddPage ? (isPagePr.M.Left - isObjectWidth) / 2 : isPagePr.L - isObjectWidth;
                                    dx = bIsOddPage ? 0 : -(isPagePr.M.Right - isObjectWidth) / 2;
                                    break;
                                case HorizontalAlignment.Right:
                                    // Right is placed through dx alone: M.Left - width on odd
                                    // pages, L - width on even ones.
                                    dx = bIsOddPage ? isPagePr.M.Left - isObjectWidth : isPagePr.L - isObjectWidth;
                                    break;
                                default:
                                    break;
                            }
                        }
                        else
                        {
                            // An explicit offset starts at M.Left on odd pages and at L - M.Right
                            // on even ones.
                            dOffsetX = bIsOddPage ? isPagePr.M.Left : isPagePr.L - isPagePr.M.Right;
                        }
                        break;
                    case HorizontalRelativePositionValues.OutsideMargin:
                        // Mirror image of the inside case: even page numbers take the M.Left band
                        // and odd ones the band before L. Each alignment uses the same formula as
                        // there.
                        bool bIsEvenPage = (isState.CurrentPageNumber & 1) == 0;
                        ieKind = XRC.Margin;

                        if (ieAlignmentLocation != null)
                        {
                            switch (ieAlignmentLocation.Value)
                            {
                                case HorizontalAlignment.Left:
                                    dOffsetX = bIsEvenPage ? 0 : isPagePr.L - isObjectWidth;
                                    dx = bIsEvenPage ? 0 : -(isPagePr.M.Right - isObjectWidth);
                                    break;
                                case HorizontalAlignment.Center:
                                    dOffsetX = bIsEvenPage ? (isPagePr.M.Left - isObjectWidth) / 2 : isPagePr.L - isObjectWidth;
                                    dx = bIsEvenPage ? 0 : -(isPagePr.M.Right - isObjectWidth) / 2;
                                    break;
                                case HorizontalAlignment.Right:
                                    dx = bIsEvenPage ? isPagePr.M.Left - isObjectWidth : isPagePr.L - isObjectWidth;
                                    break;
                                default:
                                    break;
                            }
                        }
                        else
                        {
                            dOffsetX = bIsEvenPage ? isPagePr.M.Left : isPagePr.L - isPagePr.M.Right;
                        }
                        break;
                }
            }

            // The reference shift and the offset are summed only here. That is why the column Left
            // case can cancel the shift by zeroing dOffsetX before this point.
            dx += dOffsetX;

            // Clamping runs only when overlap is forced and the frame returns true from NG with
            // OWC.J; otherwise the summed value is returned as is.
            if (isOverlap)
            {
                if (ieFramePr.NG(OWC.J))
                {
                    GIE isState2 = ieFramePr.BindingElement.SP.TN;

                    if (IsAbsolute(ieKind))
                    {
                        // For absolute kinds, the object's left edge is derived from N.X. Left to
                        // right it is N.X; right to left it is N.X plus the bounding width minus
                        // the object width, so the object hangs from the frame's far edge.
                        double r = bIsLeftToRight ? isState2.N.X : isState2.N.X + ieFramePr.BoundingBox.Width;

                        if (!bIsLeftToRight)
                        {
                            r -= isObjectWidth;
                        }

                        // lx and rx are the object's left and right edges, in the same space as
                        // N.X and L.
                        double lx = r + dx;
                        double rx = lx + isObjectWidth;

                        // Example: N.X = 50 and dx = -80 give lx = -30, so dx becomes -50 and the
                        // left edge lands on 0.
                        if (lx < 0)
                        {
                            dx -= lx;

                            // When that happens to a column position given by an explicit offset,
                            // the column shift dOffsetX is added again after the edge was pulled
                            // to 0.
                            if (ieAlignmentLocation == null)
                            {
                                HorizontalRelativePositionValues ppi = isPosition.RelativeFrom.Value;

                                switch (ppi)
                                {
                                    case HorizontalRelativePositionValues.Column:
                                        dx += dOffsetX;
                                        break;
                                    default:
                                        break;
                                }
                            }
                        }
                        else if (rx > isState2.L)
                        {
                            // When the object would pass the right limit L, the overshoot is
                            // subtracted.
                            dx -= rx - isState2.L;
                        }
                    }
                    else if (dx < 0)
                    {
                        // For the Margin kind, the value is clamped into 0 to L - width. A
                        // negative dx becomes 0, and with L = 816 and width 200 a dx of 700
                        // becomes 616.
                        dx = 0;
                    }
                    else if (dx + isObjectWidth > isState2.L)
                    {
                        dx = isState2.L - isObjectWidth;
                    }
                }
            }

            // The value is in pixels, and its kind tells callers whether it is absolute.
            return new FramePosition(dx, ieKind);
        }

        /// <summary>
        /// Calculates the Y offset of the object
        /// Designated for images inserting in MS Word
        /// </summary>
        /// <param name="isPosition">Object's Position Info as given by OpenXml parser</param>
        /// <param name="isObjectHeight">Height of the object in pixels</param>
        /// <param name="isOverlap">True if the images are overlapping, if this behavior is forced by user. False otherwise.</param>
        /// <param name="ieFramePr">Current running paragraph's Frame Properties</param>
        /// <param name="isStylePr">Current paragraph's style Frame Properties</param>
        /// <param name="isState">Current state</param>
        /// <returns>Fixed new Y offset of the object</returns>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Impossible to reduce the complexity, this code is easy to understand.")]
        [SuppressMessage("Microsoft.Maintainability", "CA1505:AvoidUnmaintainableCode", Justification = "This is easily mainatainable.")]
        public static FramePosition CalculateY(VerticalPosition isPosition, double isObjectHeight, bool isOverlap, LXC ieFramePr, DGD isStylePr, WordCore isState)
        {
            // Same two input forms as CalculateX: an offset in EMUs takes priority, otherwise an
            // alignment is parsed, and a missing or unreadable pair returns null.
            VerticalAlignment? ieAlignmentLocation = null;
            double dy = 0;
            double dOffsetY = 0;

            // Check position vertical offset in pixels
            if (isPosition.PositionOffset != null && !string.IsNullOrEmpty(isPosition.PositionOffset.Text))
            {
                // For example, 476250 EMUs become dy = 50.
                dy = JDD.E(isPosition.PositionOffset.Text) / 9525d;
            }
            // Or position vertical alignment
            else if (isPosition.VerticalAlignment != null && !string.IsNullOrEmpty(isPosition.VerticalAlignment.Text))
            {
                try
                {
                    // Case-insensitive and trimmed; a name that matches no member throws, and the
                    // method then returns null.
                    ieAlignmentLocation = (VerticalAlignment)Enum.Parse(typeof(VerticalAlignment), isPosition.VerticalAlignment.Text.Trim(), true);
                }
                catch (ArgumentException)
                {
                    return null;
                }
            }
            else
            {
                return null;
            }

            // Stays Page both for a missing RelativeFrom and for Paragraph-relative positions,
            // because that branch never changes it.
            XRC ieKind = XRC.Page;

            // Calculate vertical offset according to the Relative From Type
            if (isPosition.RelativeFrom != null && isPosition.RelativeFrom.HasValue)
            {
                // ieFramePr must be non-null whenever RelativeFrom is set. isState2 supplies M, K
                // and N, and isStatePr supplies I. This axis has no flow-direction mirroring.
                GIE isState2 = ieFramePr.BindingElement.SP.TN;
                OTD isStatePr = isState2.O;

                switch (isPosition.RelativeFrom.Value)
                {
                    case VerticalRelativePositionValues.Line: // Line
                        // Line-relative positions use the Paragraph kind. Center lifts the object
                        // by half its height, and Bottom and Outside by its full height: a height
                        // of 80 gives -40 and -80.
                        ieKind = XRC.Paragraph;

                        if (ieAlignmentLocation != null)
                        {
                            switch (ieAlignmentLocation.Value)
                            {
                                case VerticalAlignment.Center:
                                    dOffsetY = -(isObjectHeight / 2);
                                    break;
                                case VerticalAlignment.Bottom:
                                    dOffsetY = -isObjectHeight;
                                    break;
                                case VerticalAlignment.Outside:
                                    dOffsetY = -isObjectHeight;
                                    break;
                            }
                        }
                        break;
                    case VerticalRelativePositionValues.Paragraph: // Offset from previous paragraph
                        // Previous is used only when it is itself an LXC; otherwise null is passed
                        // in place of its style.
                        var previous = ieFramePr.Previous as LXC;
                        // The value EID.F computes from the current and previous styles is
                        // subtracted, so the object moves up by that amount. An explicit offset is
                        // then added on top, and alignment plays no part in this case.
                        dOffsetY = -EID.F(isStylePr, previous != null ? previous.Style : null, isState);
                        break;
                    case VerticalRelativePositionValues.Margin: // Margin
                        // Margin kind: when overlap applies, the result is clamped into 0 to K
                        // minus the height.
                        ieKind = XRC.Margin;

                        if (ieAlignmentLocation != null)
                        {
                            // With M.Top = 96, I = 864 and height 100: Top and Inside give 96,
                            // Center 96 + 382 = 478, and Bottom and Outside 96 + 764 = 860. An
                            // explicit offset is added to M.Top.
                            switch (ieAlignmentLocation.Value)
                            {
                                case VerticalAlignment.Top:
                                    dOffsetY = isState2.M.Top;
                                    break;
                                case VerticalAlignment.Center:
                                    dy = isState2.M.Top;
                                    dOffsetY = (isStatePr.I - isObjectHeight) / 2;
                                    break;
                                case VerticalAlignment.Bottom:
                                    dy = isState2.M.Top;
                                    dOffsetY = isStatePr.I - isObjectHeight;
                                    break;
                                case VerticalAlignment.Inside:
                                    dOffsetY = isState2.M.Top;
                                    break;
                                case VerticalAlignment.Outside:
                                    dy = isState2.M.Top;
                                    dOffsetY = isStatePr.I - isObjectHeight;
                                    break;
                                default:
                                    break;
                            }
                        }
                        else
                        {
                            dOffsetY = isState2.M.Top;
                        }
                        break;
                    case VerticalRelativePositionValues.Page: // Page
                        // Page-relative positions get the Margin kind, and an explicit offset is
                        // used unchanged.
                        ieKind = XRC.Margin;

                        if (ieAlignmentLocation != null)
                        {
                            switch (ieAlignmentLocation.Value)
                            {
                                // With K = 1056 and height 100: Center gives 478, Bottom 956,
                                // Inside 24, and Outside 1056 - 100 - 24 = 932.
                                case VerticalAlignment.Top:
                                    break;
                                case VerticalAlignment.Center:
                                    dOffsetY = (isState2.K - isObjectHeight) / 2;
                                    break;
                                case VerticalAlignment.Bottom:
                                    dOffsetY = isState2.K - isObjectHeight;
                                    break;
                                case VerticalAlignment.Inside:
                                    dOffsetY = TAB_INSIDE_SPACE;
                                    break;
                                case VerticalAlignment.Outside:
                                    dOffsetY = isState2.K - isObjectHeight - TAB_INSIDE_SPACE;
                                    break;
                                default:
                                    break;
                            }
                        }
                        break;
                    case VerticalRelativePositionValues.TopMargin: // Top margin
                        // Top-margin band from 0 to M.Top. With M.Top = 96 and height 40, Center
                        // gives 28, and Bottom and Outside give 56; Top and explicit offsets add
                        // nothing.
                        ieKind = XRC.Margin;

                        if (ieAlignmentLocation != null)
                        {
                            switch (ieAlignmentLocation.Value)
                            {
                                case VerticalAlignment.Top:
                                    break;
                                case VerticalAlignment.Center:
                                    dy = (isState2.M.Top - isObjectHeight) / 2;
                                    break;
                                case VerticalAlignment.Bottom:
                                    dy = isState2.M.Top;
                                    dOffsetY = -isObjectHeight;
                                    break;
                                case VerticalAlignment.Outside:
                                    dy = isState2.M.Top;
                                    dOffsetY = -isObjectHeight;
                                    break;
                                default:
                                    break;
                            }
                        }
                        break;
                    case VerticalRelativePositionValues.BottomMargin: // Bottom margin
                        // Bottom-margin positions start below M.Top + I. Top and Inside give that
                        // sum, Center adds half of M.Bottom minus the height, and Bottom and
                        // Outside give K - height. With M.Top 96, I 864, M.Bottom 96, K 1056 and
                        // height 40, these are 960, 988 and 1016.
                        ieKind = XRC.Margin;

                        if (ieAlignmentLocation != null)
                        {
                            switch (ieAlignmentLocation.Value)
                            {
                                case VerticalAlignment.Top:
                                    dy = isState2.M.Top;
                                    dOffsetY = isStatePr.I;
                                    break;
                                case VerticalAlignment.Center:
                                    dy = isState2.M.Top;
                                    dOffsetY = isStatePr.I + (isState2.M.Bottom - isObjectHeight) / 2;
                                    break;
                                case VerticalAlignment.Bottom:
                                    dy = isState2.K;
                                    dOffsetY = -isObjectHeight;
                                    break;
                                case VerticalAlignment.Inside:
                                    dy = isState2.M.Top;
                                    dOffsetY = isStatePr.I;
                                    break;
                                case VerticalAlignment.Outside:
                                    dy = isState2.K;
                                    dOffsetY = -isObjectHeight;
                                    break;
                                default:
                                    break;
                            }
                        }
                        else
                        {
                            // An explicit offset is measured from K - M.Bottom, here 1056 - 96 =
                            // 960 plus the offset.
                            dOffsetY = isState2.K - isState2.M.Bottom;
                        }
                        break;
                    case VerticalRelativePositionValues.InsideMargin: // Inside margin
                        // Inside margin uses the same formulas as the top-margin band, with no
                        // page-parity test, unlike the horizontal axis.
                        ieKind = XRC.Margin;

                        if (ieAlignmentLocation != null)
                        {
                            switch (ieAlignmentLocation.Value)
                            {
                                case VerticalAlignment.Top:
                                    break;
                                case VerticalAlignment.Center:
                                    dy = (isState2.M.Top - isObjectHeight) / 2;
                                    break;
                                case VerticalAlignment.Bottom:
                                    dy = isState2.M.Top;
                                    dOffsetY = -isObjectHeight;
                                    break;
                                case VerticalAlignment.Outside:
                                    dy = isState2.M.Top;
                                    dOffsetY = -isObjectHeight;
                                    break;
                                default:
                                    break;
                            }
                        }
                        break;
                    case VerticalRelativePositionValues.OutsideMargin: // Outside margin
                        // Outside margin uses the same formulas as the bottom-margin band,
                        // including K - M.Bottom for explicit offsets.
                        ieKind = XRC.Margin;

                        if (ieAlignmentLocation != null)
                        {
                            switch (ieAlignmentLocation.Value)
                            {
                                case VerticalAlignment.Top:
                                    dy = isState2.M.Top;
                                    dOffsetY = isStatePr.I;
                                    break;
                                case VerticalAlignment.Center:
                                    dy = isState2.M.Top;
                                    dOffsetY = isStatePr.I + (isState2.M.Bottom - isObjectHeight) / 2;
                                    break;
                                case VerticalAlignment.Bottom:
                                    dy = isState2.K;
                                    dOffsetY = -isObjectHeight;
                                    break;
                                case VerticalAlignment.Inside:
                                    dy = isState2.M.Top;
                                    dOffsetY = isStatePr.I;
                                    break;
                                case VerticalAlignment.Outside:
                                    dy = isState2.K;
                                    dOffsetY = -isObjectHeight;
                                    break;
                                default:
                                    break;
                            }
                        }
                        else
                        {
                            dOffsetY = isState2.K - isState2.M.Bottom;
                        }
                        break;
                }
            }

            // The reference shift and the offset are summed here, so Paragraph-relative positions
            // carry the negated EID.F value from this point on.
            dy += dOffsetY;

            // Both conditions are tested together; if either fails, the summed value is returned
            // unclamped.
            if (isOverlap && ieFramePr.NG(OWC.J))
            {
                GIE isState2 = ieFramePr.BindingElement.SP.TN;

                if (IsAbsolute(ieKind))
                {
                    // For absolute kinds, the top edge is N.Y + dy and the bottom edge adds the
                    // height. There is no right-to-left adjustment as in CalculateX.
                    double lx = isState2.N.Y + dy;
                    double rx = lx + isObjectHeight;

                    // Example: N.Y = 30 and dy = -50 give -20, so dy becomes -30 and the top lands
                    // on 0.
                    if (lx < 0)
                    {
                        dy -= lx;

                        if (ieAlignmentLocation == null)
                        {
                            // For a Paragraph-relative explicit offset, the shift dOffsetY is then
                            // added again, like the Column rule in CalculateX.
                            VerticalRelativePositionValues ppi = isPosition.RelativeFrom.Value;

                            switch (ppi)
                            {
                                case VerticalRelativePositionValues.Paragraph:
                                    dy += dOffsetY;
                                    break;
                                default:
                                    break;
                            }
                        }
                    }
                    else if (rx > isState2.K)
                    {
                        // An object whose bottom would pass K is raised by the overshoot. N.Y 900,
                        // dy 100 and height 100 give a bottom of 1100 against K 1056, so dy
                        // becomes 56.
                        dy -= rx - isState2.K;
                    }
                }
                else if (dy < 0)
                {
                    // Non-absolute kinds are clamped into 0 to K - height. A negative dy becomes
                    // 0, and with K 1056 and height 100 a dy of 1000 becomes 956.
                    dy = 0;
                }
                else if (dy + isObjectHeight > isState2.K)
                {
                    dy = isState2.K - isObjectHeight;
                }
            }

            // The pixel result is paired with the kind selected above.
            return new FramePosition(dy, ieKind);
        }

        /// <summary>
        /// Creates an object's Position node given relevant info from the object
        /// Designated for images inserting in MS Word
        /// </summary>
        /// <param name="isX">X Position of the object in pixels</param>
        /// <param name="isPixelsPerInch">Horizontal resolution units in pixels per inch</param>
        /// <param name="isHorizontalAlignment">Horizontal Alignment parameter</param>
        /// <param name="isHorizontalPositionType">Defines the Horizontal Position Type. Refers to the parent node to which it is relative to</param>
        /// <param name="isFramePr">Current frame properties to get the page layout information</param>
        /// <returns>OpenXml object representation of the Horizontal position</returns>
        [SuppressMessage("Microsoft.Globalization", "CA1308:NormalizeStringsToUppercase", Justification = "ONE MORE M$ NONSENSE.")]
        public static HorizontalPosition SetFramePositionX(double isX, double isPixelsPerInch, string isHorizontalAlignment, string isHorizontalPositionType, LXC isFramePr)
        {
            // Column is used when the type string is null, empty or unrecognised. Exactly one
            // child, an offset or an alignment, is appended before returning.
            var kpHorizontalPosition = new HorizontalPosition
            {
                RelativeFrom = HorizontalRelativePositionValues.Column // default
            };

            // The cast applies to isX before the multiplication, so fractions are dropped, and the
            // multiply and divide by 1000000 cancel: 10.7 pixels becomes 10 * 9525 = 95250 EMUs.
            // Invariant culture keeps the text free of culture-specific formatting.
            var lpPostionOffset = new PositionOffset
            {
                Text = Convert.ToString((long)isX * 1000000L * 9525L / 1000000L, CultureInfo.InvariantCulture)
            };

            // Type names are matched case-insensitively after trimming.
            if (!string.IsNullOrEmpty(isHorizontalPositionType))
            {
                switch (isHorizontalPositionType.ToUpperInvariant().Trim())
                {
                    case "CHARACTER":
                        kpHorizontalPosition.RelativeFrom = HorizontalRelativePositionValues.Character;
                        break;
                    case "MARGIN":
                        kpHorizontalPosition.RelativeFrom = HorizontalRelativePositionValues.Margin;

                        if (string.IsNullOrEmpty(isHorizontalAlignment) && isPixelsPerInch != 0)
                        {
                            // With no alignment and a non-zero resolution, the caller's isX is
                            // replaced by O.H times the resolution: 1.5 and 96 give 144 pixels and
                            // an offset text of 1371600. A zero resolution keeps the value from
                            // isX.
                            isX = isFramePr.BindingElement.SP.TN.O.H * isPixelsPerInch;
                            lpPostionOffset.Text = Convert.ToString((long)isX * 1000000L * 9525L / 1000000L, CultureInfo.InvariantCulture);
                        }
                        break;
                    case "PAGE":
                        kpHorizontalPosition.RelativeFrom = HorizontalRelativePositionValues.Page;

                        // The same replacement uses L, so with a non-zero resolution and no
                        // alignment, a page-relative offset never uses isX.
                        if (string.IsNullOrEmpty(isHorizontalAlignment) && isPixelsPerInch != 0)
                        {
                            isX = isFramePr.BindingElement.SP.TN.L * isPixelsPerInch;
                            lpPostionOffset.Text = Convert.ToString((long)isX * 1000000L * 9525L / 1000000L, CultureInfo.InvariantCulture);
                        }
                        break;
                    case "INSIDE":
                        // INSIDE maps to the left-margin reference and OUTSIDE to the right-margin
                        // one. Under the same conditions as above, M.Left or M.Right replaces isX.
                        kpHorizontalPosition.RelativeFrom = HorizontalRelativePositionValues.LeftMargin;

                        if (string.IsNullOrEmpty(isHorizontalAlignment) && isPixelsPerInch != 0)
                        {
                            isX = isFramePr.BindingElement.SP.TN.M.Left * isPixelsPerInch;
                            lpPostionOffset.Text = Convert.ToString((long)isX * 1000000L * 9525L / 1000000L, CultureInfo.InvariantCulture);
                        }
                        break;
                    case "OUTSIDE":
                        kpHorizontalPosition.RelativeFrom = HorizontalRelativePositionValues.RightMargin;

                        if (string.IsNullOrEmpty(isHorizontalAlignment) && isPixelsPerInch != 0)
                        {
                            isX = isFramePr.BindingElement.SP.TN.M.Right * isPixelsPerInch;
                            lpPostionOffset.Text = Convert.ToString((long)isX * 1000000L * 9525L / 1000000L, CultureInfo.InvariantCulture);
                        }
                        break;
                }
            }

            // Without an alignment, the offset is the only child.
            if (string.IsNullOrEmpty(isHorizontalAlignment))
            {
                kpHorizontalPosition.Append(lpPostionOffset);
                return kpHorizontalPosition;
            }
            // Only these five names become an alignment element. Any other text, LEFT included,
            // falls through and uses the offset from isX or its replacement.
            switch (isHorizontalAlignment.ToUpperInvariant().Trim())
            {
                case "RIGHT":
                case "CENTER":
                case "RIGHTMARGIN":
                case "OUTSIDE":
                case "INSIDE":
                    // The element text is the caller's string lowercased, so "Center" is written
                    // as "center". The fully qualified type name is needed because the nested enum
                    // hides the OpenXml type.
                    var halignment = new DocumentFormat.OpenXml.Drawing.Wordprocessing.HorizontalAlignment(isHorizontalAlignment.ToLowerInvariant());
                    kpHorizontalPosition.Append(halignment);
                    return kpHorizontalPosition;
            }

            kpHorizontalPosition.Append(lpPostionOffset);

            return kpHorizontalPosition;
        }

        /// <summary>
        /// Creates an object's Position node given relevant info from the object
        /// Designated for images inserting in MS Word
        /// </summary>
        /// <param name="isY">Y Position of the object in pixels</param>
        /// <param name="isPixelsPerInch">Vertical resolution units in pixels per inch</param>
        /// <param name="isVerticalAlignment">Vertical Alignment parameter</param>
        /// <param name="isVerticalPositionType">Defines the Vertical Position Type. Refers to the parent node to which it is relative to</param>
        /// <param name="isFramePr">Current frame properties to get the page layout information</param>
        /// <returns>OpenXml object representation of the Vertical position</returns>
        [SuppressMessage("Microsoft.Globalization", "CA1308:NormalizeStringsToUppercase", Justification = "ONE MORE M$ NONSENSE.")]
        public static VerticalPosition SetFramePositionY(double isY, double isPixelsPerInch, string isVerticalAlignment, string isVerticalPositionType, LXC isFramePr)
        {
            // Paragraph is the default reference when the type string is empty or unrecognised.
            var kpVerticalPosition = new VerticalPosition
            {
                RelativeFrom = VerticalRelativePositionValues.Paragraph // default
            };

            // Same truncating conversion as in SetFramePositionX: 20.9 pixels gives 20 * 9525 =
            // 190500.
            var lpPostionOffset = new PositionOffset
            {
                Text = Convert.ToString((long)isY * 1000000L * 9525L / 1000000L, CultureInfo.InvariantCulture)
            };

            // Type names are compared upper-cased and trimmed.
            if (!string.IsNullOrEmpty(isVerticalPositionType))
            {
                switch (isVerticalPositionType.ToUpperInvariant().Trim())
                {
                    case "PAGE":
                        kpVerticalPosition.RelativeFrom = VerticalRelativePositionValues.Page;

                        if (string.IsNullOrEmpty(isVerticalAlignment) && isPixelsPerInch != 0)
                        {
                            // With no alignment and a non-zero resolution, PAGE replaces isY with
                            // K times the resolution and MARGIN with O.I times it; a zero
                            // resolution keeps isY.
                            isY = isFramePr.BindingElement.SP.TN.K * isPixelsPerInch;
                            lpPostionOffset.Text = Convert.ToString((long)isY * 1000000L * 9525L / 1000000L, CultureInfo.InvariantCulture);
                        }
                        break;
                    case "MARGIN":
                        kpVerticalPosition.RelativeFrom = VerticalRelativePositionValues.Margin;

                        if (string.IsNullOrEmpty(isVerticalAlignment) && isPixelsPerInch != 0)
                        {
                            isY = isFramePr.BindingElement.SP.TN.O.I * isPixelsPerInch;
                            lpPostionOffset.Text = Convert.ToString((long)isY * 1000000L * 9525L / 1000000L, CultureInfo.InvariantCulture);
                        }
                        break;
                    case "LINE":
                        // LINE only changes the reference; the offset keeps isY.
                        kpVerticalPosition.RelativeFrom = VerticalRelativePositionValues.Line;
                        break;
                    case "INSIDE":
                        // INSIDE maps to the top-margin reference and OUTSIDE to the bottom-margin
                        // one. Under the same conditions, isY is replaced by M.Top or M.Bottom
                        // times the resolution.
                        kpVerticalPosition.RelativeFrom = VerticalRelativePositionValues.TopMargin;

                        if (string.IsNullOrEmpty(isVerticalAlignment) && isPixelsPerInch != 0)
                        {
                            isY = isFramePr.BindingElement.SP.TN.M.Top * isPixelsPerInch;
                            lpPostionOffset.Text = Convert.ToString((long)isY * 1000000L * 9525L / 1000000L, CultureInfo.InvariantCulture);
                        }
                        break;
                    case "OUTSIDE":
                        kpVerticalPosition.RelativeFrom = VerticalRelativePositionValues.BottomMargin;

                        if (string.IsNullOrEmpty(isVerticalAlignment) && isPixelsPerInch != 0)
                        {
                            isY = isFramePr.BindingElement.SP.TN.M.Bottom * isPixelsPerInch;
                            lpPostionOffset.Text = Convert.ToString((long)isY * 1000000L * 9525L / 1000000L, CultureInfo.InvariantCulture);
                        }
                        break;
                }
            }

            // With no alignment, only the offset is written.
            if (string.IsNullOrEmpty(isVerticalAlignment))
            {
                kpVerticalPosition.Append(lpPostionOffset);
                return kpVerticalPosition;
            }

            string sAlignment = isVerticalAlignment.ToUpperInvariant().Trim();
            // Five names produce an alignment element, one of them the string WLD.B(8984) returns.
            // Anything else, TOP included, falls back to the offset.
            if (sAlignment == "BOTTOM" || sAlignment == "CENTER" || sAlignment == WLD.B(8984) || sAlignment == "OUTSIDE" || sAlignment == "INSIDE")
            {
                // Written as the caller's string lowercased; the OpenXml type is fully qualified
                // for the same reason as in SetFramePositionX.
                var valignment = new DocumentFormat.OpenXml.Drawing.Wordprocessing.VerticalAlignment(isVerticalAlignment.ToLowerInvariant());
                kpVerticalPosition.Append(valignment);
                return kpVerticalPosition;
            }

            // Reached only for alignment names outside the accepted set; the alignment text is
            // dropped and the pixel offset stands in.
            kpVerticalPosition.Append(lpPostionOffset);

            return kpVerticalPosition;
        }
    }
}
