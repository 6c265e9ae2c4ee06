/*
 * Lays out the block-level content of a Word structured document tag (SdtBlock) as one container
 * element holding paragraphs, tables and nested containers, and splits that container across
 * pages. UG creates the container, fills it through AddElements, which recurses into nested blocks
 * and the chosen alternate content, and measures its height from the document's current position.
 * It stamps the container with an id from a thread-static counter and, under a UME parent, hands
 * it to SplitToPage. Splitting always works against a GE copy: the original keeps the leading
 * children, and the copy drops them and moves to the new page's top. ZH resets the counter, and
 * LE, ME and QE work through each child in turn.
 */
#define CODE_ANALYSIS

using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Wordprocessing;

namespace ImageGear.Formats.Office
{
    internal class MCD : DQC
    {
        private const string ElementName = "sdt";
        /// <summary>
        /// Thread-static, so each thread numbers its containers separately from zero; UG advances
        /// it once for every container it keeps, and ZH resets it only on the calling thread.
        /// </summary>
        [ThreadStatic, SuppressMessage("Microsoft.StyleCop.CSharp.NamingRules", "SA1306:FieldNamesMustBeginWithLowerCaseLetter", Justification = "Shut up.")]
        private static int Counter;

        /// <summary>
        /// Children in document order. RE and SplitToPage remove an entry and its binding element
        /// together, which keeps this list in step with the child elements of BindingElement.
        /// </summary>
        private List<DQC> contentList;

        /// <summary>
        /// Instances come only from UG and GE; the list starts empty, so PE is true until children
        /// are added.
        /// </summary>
        private MCD(JSD element) : base(element)
        {
            Content = new List<DQC>();
        }

        /// <summary>
        /// True when no children remain; SplitToPage uses it to stop splitting a continuation that
        /// has been emptied.
        /// </summary>
        public override bool PE
        {
            get
            {
                return Content.Count == 0;
            }
        }

        /// <summary>
        /// The last child when it is an LXC; null when the list is empty or the last child is a
        /// table or nested container. AddElements passes it on as the previous paragraph after a
        /// nested block.
        /// </summary>
        public LXC BL
        {
            get
            {
                if (Content.Count != 0)
                    return Content[Content.Count - 1] as LXC;
                return null;
            }
        }

        private List<DQC> Content
        {
            get { return contentList; }
            set { contentList = value; }
        }

        public static void ZH()
        {
            Counter = 0;
        }

        /// <summary>
        /// Returns null when the block has no content or none of its elements produce a child. The
        /// box starts at the document's current position TN.N, and its height is how far TN.N.Y
        /// moved while the children were laid out: starting at Y 100 and ending at 340 gives a
        /// height of 240. The returned item may be a later piece from SplitToPage rather than the
        /// first one.
        /// </summary>
        public static MCD UG(SdtBlock block, LXC previous, JSD parent, double width, DGD context, WordCore layout)
        {
            if (block.SdtContentBlock == null)
                return null;

            SdtContentBlock contentBlock = block.SdtContentBlock;
            OIE document = parent.SP;
            // The element is created detached and is appended to parent only after the content
            // check below, so a discarded block adds nothing to the tree.
            var element = ((System.Xml.XmlDocument)document).CreateElement(string.Empty, WLD.B(3127), WLD.B(1738)) as JSD;

            var result = new MCD(element);
            result.BoundingBox.Width = width;
            result.BoundingBox.X = document.TN.N.X;
            result.BoundingBox.Y = document.TN.N.Y;

            // Children attach to result.BindingElement, and their TextFlags are merged into result
            // as they are added.
            AddElements(contentBlock.Elements(), result, previous, width, context, layout);

            if (result.Content.Count == 0)
                return null;

            result.BoundingBox.Height = document.TN.N.Y - result.BoundingBox.Y;
            // The id is a fixed prefix followed by the counter in invariant digits; the counter
            // moves only for kept containers.
            result.OF = WLD.B(27443) + Convert.ToString(Counter++, CultureInfo.InvariantCulture);
            parent.AppendChild(result.BindingElement);

            // Page splitting happens only when the direct parent is a UME; a nested container is
            // split through its parent's RE call on it.
            if (parent as UME != null)
            {
                OTD page = document.TN.O;
                double limit = page.G + page.I;

                // Overflow past limit splits at the first overflowing or OWC.B child; otherwise
                // the loop looks for the first child carrying OWC.B or OWC.D.
                if (result.OE > limit)
                    result = result.SplitToPage(document, limit, layout, false);
                else
                {
                    DQC item;
                    for (int i = 0; i < result.Content.Count; i++)
                    {
                        item = result.Content[i];
                        if (item.NG(OWC.B))
                        {
                            result = result.SplitToPage(document, limit, layout, false);
                            break;
                        }
                        // An OWC.D child pushes the following child to the next page by giving it
                        // OWC.B, then splits. When it is the last child there is nothing to move,
                        // so only layout.HB is called. Example: children p0, p1 with OWC.D, and p2
                        // give p2 OWC.B and a split at index 2, unless an earlier child overflows.
                        if (item.NG(OWC.D))
                        {
                            if (i == result.Content.Count - 1)
                            {
                                layout.HB();
                                break;
                            }
                            result.Content[++i].TextFlags |= OWC.B;
                            result = result.SplitToPage(document, limit, layout, false);
                            break;
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Makes a deep copy in document: each child is copied through its own GE and attached in
        /// order, and a child whose copy is not a DQC is left out, so the copy can have fewer
        /// children. OF is copied as it is, so the copy shares the original's id and Counter does
        /// not move.
        /// </summary>
        public override CQC GE(OIE document)
        {
            var copy = new MCD(((System.Xml.XmlDocument)document).CreateElement(string.Empty, WLD.B(3127), WLD.B(1738)) as JSD);

            foreach (var item in Content)
            {
                var itemCopy = item.GE(document) as DQC;

                if (itemCopy != null)
                {
                    copy.Content.Add(itemCopy);
                    copy.BindingElement.AppendChild(itemCopy.BindingElement);
                }
            }

            if (Style != null)
                copy.Style = Style.S();

            copy.OF = OF;
            copy.BoundingBox.X = BoundingBox.X;
            copy.BoundingBox.Y = BoundingBox.Y;
            copy.BoundingBox.Width = BoundingBox.Width;
            copy.BoundingBox.Height = BoundingBox.Height;

            return copy;
        }

        /// <summary>
        /// Moves the box through the base class and moves each child by the same offset.
        /// </summary>
        public override void LE(double dx, double dy)
        {
            base.LE(dx, dy);

            foreach (var item in Content)
                item.LE(dx, dy);
        }

        /// <summary>
        /// Right-to-left placement becomes left-to-right by moving x left by the width, and the
        /// children are then placed LeftToRight. Children keep their offsets: moving the box from X
        /// 50 to 80 moves a child at 60 to 90.
        /// </summary>
        public override void ME(double x, double y, double C, double D, double E, System.Windows.FlowDirection flowDirection, WordCore layout)
        {
            if (flowDirection == System.Windows.FlowDirection.RightToLeft)
            {
                x -= BoundingBox.Width;
                flowDirection = System.Windows.FlowDirection.LeftToRight;
            }

            double offsetX = x - BoundingBox.X;
            double offsetY = y - BoundingBox.Y;
            BoundingBox.X = x;
            BoundingBox.Y = y;

            foreach (var item in Content)
                item.ME(item.BoundingBox.X + offsetX, item.BoundingBox.Y + offsetY, C, D, E, flowDirection, layout);
        }

        /// <summary>
        /// Returns 1 only when every child returns 1. A child with OWC.B stops the scan with 0, or
        /// with -1 when it is the first child and flag is false. A child's -1 passes through only
        /// for the first child and becomes 0 after it, so children returning 1 and then -1 give 0;
        /// other results pass through unchanged.
        /// </summary>
        public override int QE(double limit, bool flag)
        {
            int result = 1;
            DQC item;

            for (int i = 0; i < Content.Count; i++)
            {
                item = Content[i];

                if (item.NG(OWC.B))
                {
                    result = i != 0 || flag ? 0 : -1;
                    break;
                }

                result = item.QE(limit, flag);
                if (result != 1)
                {
                    if (result != -1 || i == 0)
                        break;
                    result = 0;
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Splits this block at limit against a copy. This keeps the leading children up to the
        /// overflowing one; the copy drops them and keeps the rest. delta is minus this block's
        /// remaining height and is added to the copy's height. Returns false when the shapes differ,
        /// nothing overflows or nothing is left for the copy.
        /// </summary>
        public override bool RE(DQC other, double limit, out double delta)
        {
            delta = 0.0;

            if (!(other is MCD continuation))
                return false;

            // Children are matched by index, so the copy must have the same count and origin, as a
            // fresh GE copy does.
            if (Content.Count != continuation.Content.Count || BoundingBox.X != continuation.BoundingBox.X || BoundingBox.Y != continuation.BoundingBox.Y)
                return false;

            for (int i = 0; i < Content.Count; i++)
            {
                var item = Content[i];
                double bottom = item.OE;

                // The split happens at the first child past limit or flagged OWC.B; the children
                // before it stay here whole.
                if (bottom > limit || item.NG(OWC.B))
                {
                    var otherItem = continuation.Content[i];
                    // The child splits against its own copy first; the delta it returns is
                    // replaced further down.
                    bool split = item.RE(otherItem, limit, out delta);

                    // j is the first child to remove from this block. With OWC.E on the child, the
                    // child itself is removed too and the link from the child before it is cut.
                    int j = i + 1;
                    item.Next = null;
                    if (item.NG(OWC.E))
                    {
                        --j;
                        if (item.Previous != null)
                            item.Previous.Next = null;
                    }

                    // Removing at j each time shifts the rest down, so the loop ends when
                    // everything from j on is gone; the height shrinks by each removed child's
                    // height.
                    while (j < Content.Count)
                    {
                        item = Content[j];
                        BoundingBox.Height -= item.BoundingBox.Height;
                        BindingElement.RemoveChild(item.BindingElement);
                        Content.RemoveAt(j);
                    }

                    IE();
                    // Example: a block 500 high that is trimmed to 320 gives a delta of -320, so
                    // the continuation's height below becomes 180.
                    delta = -BoundingBox.Height;

                    if (otherItem.NG(OWC.E))
                        ++i;
                    // i becomes the count of leading children to drop from the continuation; one
                    // more is dropped when the child moved entirely or when it could not be split,
                    // leaving its copy redundant.
                    int k = 0;

                    if (!split)
                        ++i;
                    // Removing at index 0 drops the first i children; with i at 2 and a successful
                    // split, the continuation keeps the copy of the split child as its first item.
                    while (i > 0)
                    {
                        continuation.BindingElement.RemoveChild(continuation.Content[k].BindingElement);
                        continuation.Content.RemoveAt(k);
                        --i;
                    }

                    if (continuation.Content.Count == 0)
                        return false;

                    item = continuation.Content[k];
                    // The new first child no longer links back to a child that stays in this
                    // block.
                    item.Previous = null;
                    continuation.BoundingBox.Height += delta;

                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Reports overflow as OE minus limit, so 820 against 800 gives 20. When there is overflow,
        /// RE trims this block against a fresh copy in the same document, and the result is true
        /// only when RE fails. The copy is attached nowhere, and RE's delta is discarded into
        /// bottom.
        /// </summary>
        public override bool SE(double limit, out double overflow)
        {
            double bottom = OE;

            if (bottom <= limit)
            {
                overflow = 0.0;
                return false;
            }

            overflow = bottom - limit;
            return !RE(GE(BindingElement.SP) as MCD, limit, out bottom);
        }

        /// <summary>
        /// Maps each Open XML element to a child and skips other element types. previous tracks the
        /// last paragraph: a nested block sets it to its BL, a table clears it, and a paragraph
        /// sets it to the new item, which may be null.
        /// </summary>
        private static void AddElements(IEnumerable<DocumentFormat.OpenXml.OpenXmlElement> elements, MCD target, LXC previous, double width, DGD context, WordCore layout)
        {
            foreach (var element in elements)
            {
                if (element is SdtBlock sdtBlock)
                {
                    var block = UG(sdtBlock, previous, target.BindingElement, width, context, layout);

                    if (block != null)
                    {
                        target.Content.Add(block);
                        // Child flags are ORed into the container, so flag checks made in UG and
                        // by a parent also see flags from nested children.
                        target.TextFlags |= block.TextFlags;
                        previous = block.BL;
                    }

                    continue;
                }

                if (element is Paragraph paragraph)
                {
                    previous = LXC.UG(paragraph, previous, target.BindingElement, width, context, layout);

                    if (previous != null)
                    {
                        target.Content.Add(previous);
                        target.TextFlags |= previous.TextFlags;
                    }

                    continue;
                }

                if (element is Table table)
                {
                    var tableItem = TableView.UG(table, previous, width, target.BindingElement, context, layout);

                    if (tableItem != null)
                    {
                        target.Content.Add(tableItem);
                        target.TextFlags |= tableItem.TextFlags;
                    }

                    previous = null;
                    continue;
                }

                if (element is AlternateContent alternateContent)
                {
                    // The chosen branch's elements go into the same target. previous is passed by
                    // value, so changes made inside the recursion are not seen by later siblings
                    // here.
                    var choice = CQC.ZF(alternateContent);

                    if (choice != null)
                        AddElements(choice.Elements(), target, previous, width, context, layout);
                    continue;
                }
            }
        }

        /// <summary>
        /// Splits at the first child past limit or flagged OWC.B. layout.HB supplies the document
        /// for the new page, a full GE copy is attached to its SN element, and the child splits
        /// against its copy. This block is then trimmed as in RE, and the copy drops the leading
        /// children and moves up to the page's O.G. Returns this when no child triggers a split or
        /// the copy ends up empty, and otherwise the piece on the last page reached.
        /// </summary>
        private MCD SplitToPage(OIE document, double limit, WordCore layout, bool isContinuation)
        {
            for (int i = 0; i < Content.Count; i++)
            {
                var item = Content[i];
                double bottom = item.OE;

                if (bottom > limit || item.NG(OWC.B))
                {
                    document = layout.HB();
                    // The copy is taken before trimming, so its indices match this block's
                    // children.
                    var next = GE(document) as MCD;

                    var pageElement = document.SN as JSD;
                    pageElement.AppendChild(next.BindingElement);
                    var nextItem = next.Content[i];
                    double shift = 0.0;
                    bool notSplit = !item.RE(nextItem, limit, out shift);
                    int j = i + 1;
                    item.Next = null;
                    if (item.NG(OWC.E))
                    {
                        --j;
                        if (item.Previous != null)
                            item.Previous.Next = null;
                    }

                    while (j < Content.Count)
                    {
                        item = Content[j];
                        BoundingBox.Height -= item.BoundingBox.Height;
                        BindingElement.RemoveChild(item.BindingElement);
                        Content.RemoveAt(j);
                    }

                    IE();

                    if (nextItem.NG(OWC.E))
                        ++i;
                    int k = 0;

                    if (notSplit)
                        ++i;
                    while (i > 0)
                    {
                        next.BindingElement.RemoveChild(next.Content[k].BindingElement);
                        next.Content.RemoveAt(k);
                        --i;
                    }

                    if (next.Content.Count == 0)
                        return this;

                    item = next.Content[k];
                    item.Previous = null;
                    // The copy's top becomes its first remaining child's top, and everything moves
                    // so that this top lands on O.G. A child at 700 with O.G at 50 gives a shift
                    // of -650, which moves the copy up by 650 and cuts its height by the same
                    // amount.
                    next.BoundingBox.Y = item.BoundingBox.Y;
                    shift = document.TN.O.G - next.BoundingBox.Y;
                    next.LE(0.0, shift);
                    next.BoundingBox.Height += shift;

                    // A copy still past limit splits again onto a further page. The exception is
                    // when this block is itself a continuation and now has no children; then the
                    // copy is returned as it is.
                    if (next.OE > limit)
                    {
                        if (isContinuation && PE)
                            return next;
                        return next.SplitToPage(document, limit, layout, true);
                    }
                    // Only the final piece advances the current position, by its height, so later
                    // content starts below it.
                    document.TN.N.Y += next.BoundingBox.Height;

                    return next;
                }
            }
            return this;
        }

    }
}
