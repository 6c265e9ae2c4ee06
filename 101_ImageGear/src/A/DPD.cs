/*
 * Converts a single PDF page into SVG-style output by walking the page's content elements and
 * handing paths, images, shadings and clips to the KQD writer held in field A. N is the entry
 * point. It records the page, walks the content through ProcessContent and finally passes the
 * shared registries (clip definitions, masks, cached images) to A before writing to the stream.
 * Text is never drawn directly. Text elements, and containers, groups and forms that TextBatch
 * accepts, are gathered into a scratch PDF document. When a non-matching element arrives or a
 * content list ends, that document is saved, reloaded and walked again with isRerendering set.
 * Form clips and transforms are kept on the L and G stacks, which must be pushed and popped in
 * pairs around each nested content walk.
 */
using ImageGear.Core;
using ImageGear.Formats;
using ImageGear.Formats.PDF;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;

namespace A
{
    /// <summary>
    /// Holds the state of one page conversion. The matrix stack G, the clip stack L, the scratch
    /// document and the isRerendering flag are all changed during the recursive walk, so one
    /// instance must not convert two pages at once.
    /// </summary>
    internal sealed class DPD
    {
        /// <summary>
        /// The page being converted, set by N and used as the first argument of every ZLD built
        /// here.
        /// </summary>
        internal ImGearPDFPage H;
        /// <summary>
        /// True while a saved-and-reloaded document is being walked. In that mode TEXT elements are
        /// dropped, batching is not attempted, ApplyClip skips its text round trip, and
        /// ProcessContent skips the A.A.J/K pair.
        /// </summary>
        private bool isRerendering;
        /// <summary>
        /// The document that pending batch elements are added to, or the blank document used by
        /// CreateSingleElementDocument. It is null whenever no batch is open, and both
        /// TextBatch.Flush and CreateSingleElementDocument set it back to null after use.
        /// </summary>
        private ImGearPDFDocument scratchDocument;
        internal KQD A = new KQD();  // 出力
        /// <summary>
        /// Passed to A.RB at the end of N.
        /// </summary>
        internal YQD B = new YQD();
        /// <summary>
        /// Maps the OuterXml of a clip element to the id that JB gave it, so identical markup is
        /// registered once.
        /// </summary>
        internal Dictionary<string, string> C = new Dictionary<string, string>();
        /// <summary>
        /// Maps each id from JB to its element, and is passed to A.UB when the page is finished.
        /// </summary>
        internal Dictionary<string, XmlElement> D = new Dictionary<string, XmlElement>();
        /// <summary>
        /// Maps a mask's ImageBase64 text to the id that RegisterMask gave it.
        /// </summary>
        internal Dictionary<string, string> E = new Dictionary<string, string>();
        /// <summary>
        /// Maps each mask id to its UQD, and is passed to A.XB when the page is finished.
        /// </summary>
        internal Dictionary<string, UQD> F = new Dictionary<string, UQD>();
        /// <summary>
        /// Stack of form matrices that are currently open. A FORM pushes its matrix before its
        /// content is walked and pops it afterwards, and each ZLD is built from ToArray() of this
        /// stack.
        /// </summary>
        internal Stack<ImGearPDFFixedMatrix> G = new Stack<ImGearPDFFixedMatrix>();
        /// <summary>
        /// Stack of clip rectangles in output coordinates for the forms that are open. Each entry
        /// is already intersected with the one below it, so Peek gives the effective clip.
        /// </summary>
        internal Stack<ImGearDoubleRectangle> L = new Stack<ImGearDoubleRectangle>();
        /// <summary>
        /// Recreated for each call to N. It works only with this instance's scratchDocument.
        /// </summary>
        private TextBatch textBatch;
        /// <summary>
        /// Image cache shared across the page; its dictionary is passed to A.WB.
        /// </summary>
        internal BPD M = new BPD();
        /// <summary>
        /// One cached image. A holds the raw image bytes, C holds the generated "ImageN" name, and
        /// B, D, E and F hold the two strings and two numbers that were given to BPD.D when the
        /// entry was created.
        /// </summary>
        internal class APD
        {
            internal byte[] A;
            internal string B;
            internal string C;
            internal string D;
            internal double E;
            internal double F;
        }
        /// <summary>
        /// Deduplicates images in two steps. Images are first bucketed by a key built from size,
        /// bit depth, flags and component count. Within a bucket they are then compared byte by
        /// byte, so only images with identical data share an entry.
        /// </summary>
        internal class BPD
        {
            /// <summary>
            /// Numbers new entries across all buckets. It only advances when an image is added, so
            /// the names run Image0, Image1 and so on, with no gaps.
            /// </summary>
            private int counter;
            /// <summary>
            /// Maps each GetKey string to every distinct image that has that key.
            /// </summary>
            internal Dictionary<string, List<APD>> A = new Dictionary<string, List<APD>>();
            /// <summary>
            /// Lookup only. Returns the cached entry whose bytes equal the source's data, or null
            /// when the key is unknown or no candidate matches; nothing is added.
            /// </summary>
            internal APD C(ImGearPDEImage source)
            {
                APD image = null;
                string hash = GetKey(source);
                if (this.A.ContainsKey(hash))
                {
                    List<APD> images = this.A[hash];
                    image = FindMatch(images, source);
                }
                return image;
            }

            /// <summary>
            /// Returns the cached entry for identical data if there is one. When an entry is
            /// reused, the four extra arguments are ignored and the stored values from the first
            /// call are kept.
            /// </summary>
            internal APD D(ImGearPDEImage source, string firstText, string secondText, double firstValue, double secondValue)
            {
                APD image = null;
                string hash = GetKey(source);
                if (!this.A.ContainsKey(hash))
                    this.A.Add(hash, new List<APD>());
                List<APD> images = this.A[hash];
                APD htmlImage = this.FindMatch(images, source);
                if (htmlImage == null)
                {
                    // A new entry keeps its own copy of the data bytes so later lookups can
                    // compare against it.
                    image = new APD();
                    image.A = source.GetData();
                    image.C = "Image" + this.counter++;
                    image.B = firstText;
                    image.D = secondText;
                    image.E = firstValue;
                    image.F = secondValue;
                    images.Add(image);
                }
                else
                    image = htmlImage;
                return image;
            }

            /// <summary>
            /// Linear scan that returns the first candidate whose byte array has the same length
            /// and every byte equal. A length mismatch skips a candidate without comparing bytes,
            /// and an empty list gives null.
            /// </summary>
            private APD FindMatch(List<APD> candidates, ImGearPDEImage source)
            {
                APD image = null;
                byte[] data = source.GetData();
                foreach (APD i in candidates)
                {
                    // Only same-length arrays are compared. image is set optimistically and
                    // cleared on the first differing byte, so a non-null value after the inner
                    // loop means a full match.
                    if (data.Length == i.A.Length)
                    {
                        image = i;
                        for (int j = 0; j < data.Length; j++)
                        {
                            if (data[j] != i.A[j])
                            {
                                image = null;
                                break;
                            }
                        }
                        if (image != null)
                            break;
                    }
                }
                return image;
            }

            /// <summary>
            /// Builds the bucket key from image attributes and the colour space's component count.
            /// For example, a 100 by 50 image with 8 bits per component and 3 colour components
            /// gives "100,50,8,&lt;flags&gt;,3". A missing colour space counts as 0 components.
            /// </summary>
            private string GetKey(ImGearPDEImage source)
            {
                ImGearPDEImageAttrs attrs = source.GetAttributes();
                ImGearPDEColorSpace cs = source.GetColorSpace();
                string key = string.Format("{0},{1},{2},{3},{4}", attrs.Width.ToString(), attrs.Height.ToString(), attrs.BitsPerComponent.ToString(), attrs.Flags.ToString(), (cs != null ? cs.ColorComponents : 0).ToString());
                // The colour space object is only needed for its component count, and it is
                // disposed here rather than kept.
                if (cs != null)
                    cs.Dispose();
                return key;
            }
        }
        /// <summary>
        /// Collects consecutive text-like elements into the owner's scratch document so they can be
        /// rendered as one reloaded document. A batch only holds elements whose AJ and WI values
        /// equal factorA and factorB. A different pair flushes the open batch first.
        /// </summary>
        internal class TextBatch
        {
            public TextBatch(DPD owner)
            {
                this.owner = owner;
            }
            /// <summary>
            /// Starts a batch if none is open and appends the element at the next index. The
            /// owner's A.W call made when the batch starts is balanced by A.X in Flush.
            /// </summary>
            public void Add(ImGearPDEElement element)
            {
                double nAJ = element.AJ;
                double nWI = element.WI;
                // A factor change closes the current batch. Flush clears scratchDocument, so the
                // block below then opens a new batch with the new factors.
                if ((nAJ != this.factorA) || (nWI != this.factorB))
                    this.Flush();
                // Opening a batch loads the blank document, keeps its first page's content open
                // for AddElement, and records this element's factors as the batch factors.
                if (this.owner.scratchDocument == null)
                {
                    this.owner.LoadBlankDocument();
                    ImGearPDFPage page = (ImGearPDFPage)this.owner.scratchDocument.Pages[0];
                    this.content = page.GetContent();
                    this.owner.A.W(element, "");
                    this.factorA = nAJ;
                    this.factorB = nWI;
                }
                // Elements are appended in arrival order, which keeps their original painting
                // order inside the batch.
                this.content.AddElement(this.nextIndex++, element);
            }
            /// <summary>
            /// Renders the open batch, if any. The content is written back to the scratch page, the
            /// document is saved as PDF to memory, and that copy is reloaded and walked through
            /// ProcessDocument with isRerendering set. Calling it with no open batch does nothing,
            /// so it can be called freely before any non-batched element.
            /// </summary>
            public void Flush()
            {
                if ((this.owner.scratchDocument != null))
                {
                    ImGearPDFPage page = (ImGearPDFPage)this.owner.scratchDocument.Pages[0];
                    // SetContent writes the added elements into the page before the save below.
                    // Without it the saved PDF would not contain them.
                    page.SetContent();
                    page.ReleaseContent();
                    if ((this.content != null))
                    {
                        this.content.Dispose();
                        this.content = null;
                    }
                    // The reloaded copy is independent of the scratch document, which is disposed
                    // and set to null before the walk. Nested Flush calls made during that walk
                    // therefore find no open batch and return at once.
                    using (MemoryStream stream = new MemoryStream())
                    {
                        ImGearFileFormats.SaveDocument(this.owner.scratchDocument, stream, 0, ImGearSavingModes.OVERWRITE, ImGearSavingFormats.PDF, null);
                        stream.Position = 0;
                        ImGearPDFDocument svgPage = (ImGearPDFDocument)ImGearFileFormats.LoadDocument(stream, 0, 1);
                        this.owner.scratchDocument.Dispose();
                        this.owner.scratchDocument = null;
                        // Called on the reloaded document's FB before it is walked.
                        svgPage.FB.VT();
                        // While this flag is set, ProcessContent drops TEXT elements and skips
                        // batching. It is cleared afterwards whatever its earlier value was.
                        this.owner.isRerendering = true;
                        this.owner.ProcessDocument(svgPage);
                        // Balances the A.W call made in Add when this batch was opened.
                        this.owner.A.X();
                        this.owner.isRerendering = false;
                        svgPage.Dispose();
                    }
                    // The next batch starts inserting at index 0 of a fresh blank page.
                    this.nextIndex = 0;
                }
            }
            /// <summary>
            /// Checks a container's, group's or form's content against the current batch factors,
            /// which are also used as the starting parent factors.
            /// </summary>
            public bool CanBatch(ImGearPDEContent list)
            {
                return this.CanBatchContent(list, this.factorA, this.factorB);
            }
            /// <summary>
            /// Only text and the three element kinds that hold nested content can go into a batch.
            /// A path, image or shading anywhere inside rejects the whole element.
            /// </summary>
            private bool IsBatchableType(ImGearPDEType type)
            {
                switch (type)
                {
                    case ImGearPDEType.TEXT:
                    case ImGearPDEType.CONTAINER:
                    case ImGearPDEType.GROUP:
                    case ImGearPDEType.FORM:
                        return true;
                }
                return false;
            }
            /// <summary>
            /// Recursively accepts a LIST only when every element is batchable and the running
            /// product of AJ and WI along the nesting equals the batch factors. Each nested list
            /// must itself contain text. A null, non-LIST or empty list gives false. For example,
            /// with batch factors 1 and 1, a child with AJ 0.5 gives a product of 0.5 and is
            /// rejected. Before the first batch both factors are 0, so for finite values every
            /// product is 0 and that check passes.
            /// </summary>
            private bool CanBatchContent(ImGearPDEContent list, double parentA, double parentB)
            {
                if (list == null)
                    return false;
                if (list.Type != ImGearPDEType.LIST)
                    return false;
                bool hasObj = false;
                // The first failing element returns false at once. Using blocks and the finally
                // clauses below dispose the element and its child content on those early returns.
                for (int i = 0; i < list.ElementCount; i++)
                {
                    using (ImGearPDEElement element = list.GetElement(i))
                    {
                        if (element != null)
                        {
                            ImGearPDEType type = element.Type;
                            if (!this.IsBatchableType(type))
                                return false;
                            // The factors are multiplied down the nesting, so a child's effective
                            // value includes all of its ancestors' values.
                            double mAJ = element.AJ * parentA;
                            double mWI = element.WI * parentB;
                            if ((mAJ != this.factorA) || (mWI != this.factorB))
                                return false;
                            if (type == ImGearPDEType.CONTAINER)
                            {
                                ImGearPDEContent child = ((ImGearPDEContainer)element).GetContent();
                                try
                                {
                                    bool flag = this.CanBatchContent(child, mAJ, mWI);
                                    if (!flag)
                                        return false;
                                }
                                finally
                                {
                                    if (child != null)
                                        child.Dispose();
                                }
                            }
                            else if (type == ImGearPDEType.FORM)
                            {
                                ImGearPDEContent child = ((ImGearPDEForm)element).GetContent();
                                try
                                {
                                    bool flag = this.CanBatchContent(child, mAJ, mWI);
                                    if (!flag)
                                        return false;
                                }
                                finally
                                {
                                    if (child != null)
                                        child.Dispose();
                                }
                            }
                            else if (type == ImGearPDEType.GROUP)
                            {
                                ImGearPDEContent child = ((ImGearPDEGroup)element).GetContent();
                                try
                                {
                                    bool flag = this.CanBatchContent(child, mAJ, mWI);
                                    if (!flag)
                                        return false;
                                }
                                finally
                                {
                                    if (child != null)
                                        child.Dispose();
                                }
                            }
                            else
                                hasObj = true;
                        }
                    }
                }
                // True only if this level has at least one TEXT element. A level holding only
                // nested lists fails even when those lists contain text.
                return hasObj;
            }
            private DPD owner;
            private ImGearPDEContent content;
            private double factorA;
            private double factorB;
            private int nextIndex;
        }
        public DPD()
        {
        }
        /// <summary>
        /// Converts page A and writes the result through FileStream B, using C as settings or a new
        /// AMD when it is null. Inside this method the parameters A, B and C hide the fields with
        /// the same names, so this.A, this.B and this.C must be used to reach the fields. It
        /// returns true on completion, and failures surface as exceptions rather than false.
        /// </summary>
        public bool N(ImGearPDFPage A, FileStream B, AMD C)
        {
            bool result = false;
            // Called on the writer before any state is set. It is paired with the A.Q call at the
            // end of this method.
            this.A.P();
            this.isRerendering = false;
            this.H = A;
            this.A.K = A;
            // Settings are optional. A new AMD is used when C is null.
            if (C == null)
                C = new AMD();
            ImGearRectangle cropRectangle = A.CropRectangle;
            // The crop box corners are mapped through a ZLD built from the page and the current
            // matrix stack. The mapped corners are then given to A.TB along with the settings.
            ZLD matrix = new ZLD(this.H, this.G.ToArray(), null);
            ImGearPDFFixedPoint fromPoint = new ImGearPDFFixedPoint(ImGearPDF.IntToFixed(cropRectangle.Left), ImGearPDF.IntToFixed(cropRectangle.Top));
            ImGearPDFFixedPoint toPoint = new ImGearPDFFixedPoint(ImGearPDF.IntToFixed(cropRectangle.Right), ImGearPDF.IntToFixed(cropRectangle.Bottom));
            this.textBatch = new TextBatch(this);
            ImGearDoublePoint from = matrix.D(fromPoint, false);
            ImGearDoublePoint to = matrix.D(toPoint, false);
            this.A.TB(C, from, to);
            // If the page yields content it is walked as elements. Otherwise the page is
            // rasterized and drawn as a single image.
            using (ImGearPDEContent content = A.GetContent())
                if (content != null)
                {
                    this.ProcessContent(null, content, A);
                    A.ReleaseContent();
                }
                else
                {
                    ImGearFormatParameters parameters = ImGearFileFormats.Filters.Get(ImGearFormats.PDF).Parameters;
                    int hRes = (int)parameters.GetByName("ImageResolutionH").Value;
                    int vRes = (int)parameters.GetByName("ImageResolutionV").Value;
                    // The PDF filter's resolution parameters are shared settings, so they are
                    // forced to 72 for the rasterization and restored in finally, even when
                    // Rasterize throws.
                    parameters.GetByName("ImageResolutionH").Value = 72;
                    parameters.GetByName("ImageResolutionV").Value = 72;
                    try
                    {
                        ImGearPage page = A.Rasterize();
                        this.A.NB(this.A.O, page, 0, 0);
                    }
                    catch (Exception)
                    {
                        // Any rasterization failure is reported as an unsupported document.
                        ImGearException.ThrowError(ImGearErrorCodes.IMG_ERR_DOCUMENT_NOT_SUPPORTED, JRD.B(22501));
                    }
                    finally
                    {
                        parameters.GetByName("ImageResolutionH").Value = hRes;
                        parameters.GetByName("ImageResolutionV").Value = vRes;
                    }
                }

            // After the walk, the registries filled during processing are handed to the writer:
            // clip definitions, masks, and the cached images from M. A.Z then receives the output
            // stream.
            this.A.RB(this.B);
            this.A.UB(this.D);
            this.A.XB(this.F);
            this.A.WB(M.A);
            this.A.Z(B);
            result = true;
            // Disposes any scratch document that is still held when the walk ends.
            if (this.scratchDocument != null)
                this.scratchDocument.Dispose();
            this.A.Q();
            return result;
        }
        /// <summary>
        /// Builds a rectangle clip definition from left, top, width and height. The numbers are
        /// formatted with the invariant culture so the decimal separator does not depend on the
        /// machine's locale. The definition is registered through JB, so equal rectangles share one
        /// id.
        /// </summary>
        private string CreateClipPath(ImGearDoubleRectangle bounds)
        {
            XmlElement svgElement = this.A.SvgDocument.CreateElement(JRD.B(404), this.A.SvgDocument.DocumentElement.NamespaceURI);
            XmlElement clipPath = this.A.SvgDocument.CreateElement(JRD.B(22552), this.A.SvgDocument.DocumentElement.NamespaceURI);
            clipPath.SetAttribute(JRD.B(509), bounds.Left.ToString(JRD.B(22496), System.Globalization.CultureInfo.InvariantCulture));
            clipPath.SetAttribute(JRD.B(512), bounds.Top.ToString(JRD.B(22496), System.Globalization.CultureInfo.InvariantCulture));
            clipPath.SetAttribute(JRD.B(22561), bounds.Width.ToString(JRD.B(22496), System.Globalization.CultureInfo.InvariantCulture));
            clipPath.SetAttribute(JRD.B(22572), bounds.Height.ToString(JRD.B(22496), System.Globalization.CultureInfo.InvariantCulture));
            svgElement.AppendChild(clipPath);
            return this.JB(svgElement);
        }
        /// <summary>
        /// Opens a clip for a form. The form's box is mapped into output space, put in order,
        /// intersected with the enclosing clip and pushed onto L. The caller must call PopClip
        /// after the form's content. The transform passed in must be the one before the form's own
        /// matrix is pushed onto G.
        /// </summary>
        private string PushFormClip(ImGearPDEForm form, ZLD transform)
        {
            ImGearDoubleRectangle bounds = this.TransformRect(form.GetBBox(), transform);
            // 反転して座標調整
            if (bounds.Bottom < bounds.Top)
            {
                double temp = bounds.Top;
                bounds.Top = bounds.Bottom;
                bounds.Bottom = temp;
            }
            if (bounds.Right < bounds.Left)
            {
                double temp = bounds.Left;
                bounds.Left = bounds.Right;
                bounds.Right = temp;
            }
            // クリッピング領域を計算する
            if (this.L.Count > 0)
            {
                // Intersecting with the current top means a nested form can never widen the area
                // set by an outer form.
                ImGearDoubleRectangle current = this.L.Peek();
                bounds = this.Intersect(bounds, current);
            }
            this.L.Push(bounds);
            return this.CreateClipPath(bounds);
        }
        /// <summary>
        /// Overlap test for rectangles whose edges are already in order. Touching edges count as
        /// overlapping. For example, a clip from x 0 to 100 and a box from x 100 to 150 intersect.
        /// </summary>
        private bool Intersects(ImGearDoubleRectangle first, ImGearDoubleRectangle second)
        {
            return !((first.Left > second.Right) || (first.Right < second.Left) || (first.Top > second.Bottom) || (first.Bottom < second.Top));
        }
        /// <summary>
        /// Balances PushFormClip; it must run once for each push so that Peek keeps giving the
        /// right clip.
        /// </summary>
        private void PopClip()
        {
            this.L.Pop();
        }
        /// <summary>
        /// Decides whether an element is walked at all. With no form clip open, or when the
        /// element's mapped box is empty, the element is kept. Otherwise its box, once put in
        /// order, must overlap the current clip.
        /// </summary>
        private bool IsVisible(ImGearPDEElement element, ZLD transform)
        {
            if (this.L.Count > 0)
            {
                // Only the Left/Top and Right/Bottom corners are mapped, so the box can come out
                // reversed. The swaps below put it back in order before the overlap test.
                ImGearDoubleRectangle bounds = this.TransformRect(element.GetBBox(), transform);
                if (bounds.IsEmpty())
                    return true;
                // 反転して座標調整
                if (bounds.Bottom < bounds.Top)
                {
                    double temp = bounds.Top;
                    bounds.Top = bounds.Bottom;
                    bounds.Bottom = temp;
                }
                if (bounds.Right < bounds.Left)
                {
                    double temp = bounds.Left;
                    bounds.Left = bounds.Right;
                    bounds.Right = temp;
                }
                ImGearDoubleRectangle clip = this.L.Peek();
                return this.Intersects(clip, bounds);
            }
            return true;
        }
        /// <summary>
        /// Walks one content list and sends each element to its handler. Nested containers, groups
        /// and forms recurse into this method. A.S/A.U at the start are balanced by A.Q/A.T in
        /// finally, so the writer's scopes stay balanced even when an element throws.
        /// </summary>
        private void ProcessContent(ImGearPDEElement parent, ImGearPDEContent content, ImGearPDFPage page)
        {
            // Captured on entry, so that the A.A.K call in finally matches whether A.A.J ran, even
            // if isRerendering changes during the walk.
            bool flag = !this.isRerendering;
            if (flag)
                this.A.A.J(content);
            this.A.S(content);
            this.A.U();
            try
            {
                // The identity matrix plus the current G stack gives the transform that is used
                // for visibility tests and form clips at this nesting level.
                ImGearPDFFixedMatrix mtx = new ImGearPDFFixedMatrix();
                mtx.A = (mtx.D = ImGearPDF.DoubleToFixed(1.0));
                ZLD baseMatrix = new ZLD(this.H, this.G.ToArray(), mtx);
                // Content内の各オブジェクトを走査
                for (int i = 0; i < content.ElementCount; i++)
                {
                    // Each element is disposed after it is handled. Handlers must not keep it past
                    // this block.
                    using (ImGearPDEElement element = content.GetElement(i))
                    {
                        // 要素がクリッピング領域にかぶっているか
                        if (!this.IsVisible(element, baseMatrix))
                            continue;

                        ImGearPDEType type = element.Type;
                        // A.D and A.E are reset for every element so that bounds from the previous
                        // element are never carried over.
                        this.A.D.Empty();
                        this.A.E = new ImGearDoublePoint(0, 0);
                        switch (type)
                        {
                            case ImGearPDEType.CONTAINER:
                                ImGearPDEContainer container = (ImGearPDEContainer)element;
                                using (ImGearPDEContent smaskContent = container.GetContent())
                                {
                                    // A container that passes CanBatch joins the open text batch.
                                    // Otherwise the batch is flushed first, so that earlier text
                                    // is drawn before the container, and the container is walked
                                    // as its own scope.
                                    if (!this.isRerendering && this.textBatch.CanBatch(smaskContent))
                                        this.textBatch.Add(element);
                                    else
                                    {
                                        this.textBatch.Flush();
                                        this.A.W(container, "");
                                        this.ProcessContent(element, smaskContent, page);
                                        this.A.X();
                                    }
                                }
                                break;
                            case ImGearPDEType.PATH:
                                this.textBatch.Flush();
                                // During a rerender, a path at index 0 of the reloaded content is
                                // skipped.
                                if ((this.isRerendering) && (i == 0))
                                    break;
                                ImGearPDEPath path = (ImGearPDEPath)element;
                                this.ProcessPath(path);
                                break;
                            case ImGearPDEType.IMAGE:
                                this.textBatch.Flush();
                                ImGearPDEImage image = (ImGearPDEImage)element;
                                this.ProcessImage(image);
                                break;
                            case ImGearPDEType.TEXT:
                                // Text is only batched on the first pass. During a rerender it is
                                // dropped here.
                                if (this.isRerendering)
                                    break;
                                this.textBatch.Add(element);
                                break;
                            case ImGearPDEType.FORM:
                                ImGearPDEForm form = (ImGearPDEForm)element;
                                using (ImGearPDEContent smaskContent = form.GetContent())
                                {
                                    if (!this.isRerendering && this.textBatch.CanBatch(smaskContent))
                                        this.textBatch.Add(element);
                                    else
                                    {
                                        this.textBatch.Flush();
                                        // The form's matrix is read before the form clip is
                                        // pushed. PushFormClip uses baseMatrix, which does not yet
                                        // include this form.
                                        ImGearPDFFixedMatrix matrix = form.QK();
                                        double[,] arrayMatrix = this.MatrixToArray(matrix);
                                        string transform = this.PushFormClip(form, baseMatrix);
                                        // The form matrix is pushed after the clip is computed and
                                        // before recursion, so elements inside the form are mapped
                                        // through it. The pop after the walk restores the parent's
                                        // stack.
                                        this.G.Push(matrix);
                                        this.A.W(form, transform);
                                        this.ProcessContent(form, smaskContent, page);
                                        this.A.X();
                                        this.PopClip();
                                        ImGearPDFFixedMatrix temp2 = this.G.Pop();
                                    }
                                }
                                break;
                            case ImGearPDEType.GROUP:
                                ImGearPDEGroup group = (ImGearPDEGroup)element;
                                using (ImGearPDEContent smaskContent = group.GetContent())
                                {
                                    if (!this.isRerendering && this.textBatch.CanBatch(smaskContent))
                                        this.textBatch.Add(element);
                                    else
                                    {
                                        this.textBatch.Flush();
                                        this.A.W(group, "");
                                        this.ProcessContent(element, smaskContent, page);
                                        this.A.X();
                                    }
                                }
                                break;
                            // Paths, images and shadings flush the batch before they are handled.
                            // Besides keeping painting order, this matters because ApplyClip can
                            // call CreateSingleElementDocument, which disposes any scratch
                            // document still held.
                            case ImGearPDEType.SHADING:
                                this.textBatch.Flush();
                                ImGearPDEShading shading = (ImGearPDEShading)element;
                                this.ProcessShading(parent, shading);
                                break;
                        }
                    }
                }
            }
            finally
            {
                // A batch never extends beyond the content list that opened it. Pending text is
                // drawn inside this list's writer scope before that scope closes.
                this.textBatch.Flush();
                this.A.Q();
                this.A.T();
                if (flag)
                    this.A.A.K();
            }
        }
        /// <summary>
        /// Lays out a PDF matrix as a 3 by 3 array in row-vector form: rows (a, b, 0), (c, d, 0)
        /// and (h, v, 1). For example, a pure translation by 10 and 20 gives a last row of 10, 20,
        /// 1. The 0,2 and 1,2 cells keep the zero the array starts with.
        /// </summary>
        private double[,] MatrixToArray(ImGearPDFFixedMatrix matrix)
        {
            double[,] array = new double[3, 3];
            array[0, 0] = ImGearPDF.FixedToDouble(matrix.A);
            array[0, 1] = ImGearPDF.FixedToDouble(matrix.B);
            array[1, 0] = ImGearPDF.FixedToDouble(matrix.C);
            array[1, 1] = ImGearPDF.FixedToDouble(matrix.D);
            array[2, 0] = ImGearPDF.FixedToDouble(matrix.H);
            array[2, 1] = ImGearPDF.FixedToDouble(matrix.V);
            array[2, 2] = 1.0;
            return array;
        }
        /// <summary>
        /// Maps a fixed-point rectangle through ZLD.P, using the array from transform.S(). A null
        /// rectangle gives the default rectangle.
        /// </summary>
        private ImGearDoubleRectangle TransformRect(ImGearPDFFixedRect rect, ZLD transform)
        {
            ImGearDoubleRectangle imGearDoubleRectangle = default(ImGearDoubleRectangle);
            if (rect != null)
            {
                double[,] array1 = transform.S();
                ImGearDoublePoint pt1 = new ImGearDoublePoint(ImGearPDF.FixedToDouble(rect.Left), ImGearPDF.FixedToDouble(rect.Top));
                ImGearDoublePoint pt2 = new ImGearDoublePoint(ImGearPDF.FixedToDouble(rect.Right), ImGearPDF.FixedToDouble(rect.Bottom));
                // Only two opposite corners are mapped. Under a flip the mapped rectangle can have
                // Left greater than Right or Top greater than Bottom, and callers put it back in
                // order where they need to.
                pt1 = ZLD.P(array1, pt1);
                pt2 = ZLD.P(array1, pt2);
                imGearDoubleRectangle.Left = pt1.X;
                imGearDoubleRectangle.Top = pt1.Y;
                imGearDoubleRectangle.Right = pt2.X;
                imGearDoubleRectangle.Bottom = pt2.Y;
            }
            return imGearDoubleRectangle;
        }
        /// <summary>
        /// Intersects the boxes of every clip element in PDF space and then maps the result through
        /// the transform. With no clip, or a clip with no elements, the intersection stays null and
        /// TransformRect returns the default rectangle.
        /// </summary>
        private ImGearDoubleRectangle GetClipBounds(ImGearPDEElement element, ZLD transform)
        {
            ImGearPDFFixedRect imGearPDFFixedRect = null;
            using (ImGearPDEClip clip = element.GetClip())
            {
                int num = clip != null ? clip.TJ : 0;
                if (num > 0)
                {
                    for (int i = 0; i < num; i++)
                    {
                        using (ImGearPDEElement pDEElement = clip.GetElement(i))
                        {
                            // The first pass has a null accumulator, so Intersect returns a copy
                            // of the first box. Each later box then narrows it.
                            imGearPDFFixedRect = this.Intersect(imGearPDFFixedRect, pDEElement.GetBBox());
                        }
                    }
                }
            }
            return this.TransformRect(imGearPDFFixedRect, transform);
        }
        /// <summary>
        /// Returns a new rectangle, so callers can change the result without touching the source.
        /// </summary>
        private ImGearPDFFixedRect CopyRect(ImGearPDFFixedRect rect)
        {
            ImGearPDFFixedRect result = new ImGearPDFFixedRect();
            result.Left = rect.Left;
            result.Top = rect.Top;
            result.Right = rect.Right;
            result.Bottom = rect.Bottom;
            return result;
        }

        /// <summary>
        /// Intersects two fixed-point rectangles without changing either one. If one is null, a
        /// copy of the other is returned, and if both are null the result is null. The second
        /// rectangle's edges are put in order. The first rectangle keeps its own orientation, so a
        /// reversed first rectangle stays reversed. Disjoint input gives Left greater than Right or
        /// Top greater than Bottom; no empty marker is produced.
        /// </summary>
        private ImGearPDFFixedRect Intersect(ImGearPDFFixedRect first, ImGearPDFFixedRect second)
        {
            if (first == null || second == null)
            {
                if (first != null)
                    return this.CopyRect(first);
                if (second != null)
                    return this.CopyRect(second);
                return null;
            }
            ImGearPDFFixedRect result = this.CopyRect(first);
            int xLeft, xRight, yTop, yBottom;
            if (second.Right > second.Left)
            {
                xLeft = second.Left;
                xRight = second.Right;
            }
            else
            {
                xLeft = second.Right;
                xRight = second.Left;
            }
            if (second.Bottom > second.Top)
            {
                yTop = second.Top;
                yBottom = second.Bottom;
            }
            else
            {
                yTop = second.Bottom;
                yBottom = second.Top;
            }
            // For example, a first rectangle with left 0, top 0, right 100, bottom 100 and a
            // second with left 50, top -20, right 150, bottom 80 give left 50, right 100, top 0,
            // bottom 80. When Right equals Left, the else branch handles the first rectangle as
            // reversed.
            if (result.Right > result.Left)
            {
                result.Left = Math.Max(result.Left, xLeft);
                result.Right = Math.Min(result.Right, xRight);
            }
            else
            {
                result.Right = Math.Max(result.Right, xLeft);
                result.Left = Math.Min(result.Left, xRight);
            }
            if (result.Bottom > result.Top)
            {
                result.Top = Math.Max(result.Top, yTop);
                result.Bottom = Math.Min(result.Bottom, yBottom);
            }
            else
            {
                result.Bottom = Math.Max(result.Bottom, yTop);
                result.Top = Math.Min(result.Top, yBottom);
            }
            return result;
        }
        /// <summary>
        /// The double-precision version of the fixed-point Intersect, with the same rules for
        /// orientation and disjoint input. The result starts as a copy of the first rectangle, so
        /// neither input is changed.
        /// </summary>
        private ImGearDoubleRectangle Intersect(ImGearDoubleRectangle first, ImGearDoubleRectangle second)
        {
            ImGearDoubleRectangle result = default(ImGearDoubleRectangle);
            result.CopyFrom(first);
            double xLeft, xRight, yTop, yBottom;
            if (second.Right > second.Left)
            {
                xLeft = second.Left;
                xRight = second.Right;
            }
            else
            {
                xLeft = second.Right;
                xRight = second.Left;
            }
            if (second.Bottom > second.Top)
            {
                yTop = second.Top;
                yBottom = second.Bottom;
            }
            else
            {
                yTop = second.Bottom;
                yBottom = second.Top;
            }
            if (result.Right > result.Left)
            {
                result.Left = Math.Max(result.Left, xLeft);
                result.Right = Math.Min(result.Right, xRight);
            }
            else
            {
                result.Right = Math.Max(result.Right, xLeft);
                result.Left = Math.Min(result.Left, xRight);
            }
            if (result.Bottom > result.Top)
            {
                result.Top = Math.Max(result.Top, yTop);
                result.Bottom = Math.Min(result.Bottom, yBottom);
            }
            else
            {
                result.Bottom = Math.Max(result.Bottom, yTop);
                result.Top = Math.Min(result.Top, yBottom);
            }
            return result;
        }
        /// <summary>
        /// Handles shadings whose object is a dictionary; any other object type is ignored.
        /// </summary>
        private void ProcessShading(ImGearPDEElement parent, ImGearPDEShading shading)
        {
            using (ImGearPDFBasObj shDict = shading.NL())
            {
                if (shDict is ImGearPDFBasDict)
                {
                    string clipPathName = "";
                    ImGearPDFFixedMatrix matrix = shading.GetMatrix();
                    ImGearPDFFixedMatrix mtxSave = new ImGearPDFFixedMatrix();
                    mtxSave.A = (mtxSave.D = ImGearPDF.DoubleToFixed(1.0));
                    // The clip and bounds are computed with G replaced by an empty stack, so
                    // accumulated form matrices are not applied to them. The saved stack is
                    // restored before A.FB, which receives the original stack.
                    Stack<ImGearPDFFixedMatrix> mtxStackSave = this.G;
                    this.G = new Stack<ImGearPDFFixedMatrix>();
                    ZLD mtxBBox = new ZLD(this.H, this.G.ToArray(), mtxSave);
                    // Inside a form, the form's clip defines the shading's area. Otherwise the
                    // shading's own clip is used.
                    ImGearPDEElement element = parent != null && parent is ImGearPDEForm ? parent : shading;
                    clipPathName = this.ApplyClip(element, mtxBBox);
                    //BBox
                    this.A.D = this.GetClipBounds(element, mtxBBox);
                    this.G = mtxStackSave;
                    // The smaller coordinates are used because the clip bounds can come out with
                    // either orientation. A.E thus gets the top-left corner of the area.
                    double left = Math.Min(this.A.D.Left, this.A.D.Right);
                    double top = Math.Min(this.A.D.Top, this.A.D.Bottom);
                    this.A.E = new ImGearDoublePoint(left, top);
                    this.A.FB(shDict, matrix, clipPathName, this.G.ToArray());
                }
            }
        }
        /// <summary>
        /// Renders one text element by copying it into its own document and walking that document
        /// in rerender mode. isRerendering is cleared afterwards whatever its earlier value was,
        /// and the temporary document is disposed here.
        /// </summary>
        private void ProcessText(ImGearPDEText text, ImGearPDFPage page)
        {
            ZLD bounds = new ZLD(H, G.ToArray(), text.GetMatrix());
            string clipPathName = this.ApplyClip(text, bounds);
            ImGearPDFDocument document = CreateSingleElementDocument(text);
            document.FB.VT();
            this.isRerendering = true;
            ProcessDocument(document);
            this.isRerendering = false;
            document.Dispose();
        }

        /// <summary>
        /// Walks the first page of a document with no parent element. The document must have at
        /// least one page.
        /// </summary>
        private void ProcessDocument(ImGearPDFDocument document)
        {
            ImGearPDFPage currPage = (ImGearPDFPage)document.Pages[0];
            using (ImGearPDEContent content = currPage.GetContent())
            {
                this.ProcessContent(null, content, currPage);
                currPage.ReleaseContent();
            }
        }
        /// <summary>
        /// Replaces scratchDocument with a one-page document loaded from embedded bytes. The old
        /// value is overwritten without being disposed, so callers only use this method when the
        /// field is null or after disposing it.
        /// </summary>
        private void LoadBlankDocument()
        {
            byte[] data = RND.small_transp_object;

            using (MemoryStream stream = new MemoryStream(data))
            {
                this.scratchDocument = (ImGearPDFDocument)ImGearFileFormats.LoadDocument(stream, 0, 1);
            }
        }
        /// <summary>
        /// Returns a new document holding the element inserted at index 0 of the blank page. The
        /// scratch document is used and then disposed, and the field is set to null. The caller
        /// owns and must dispose the returned document. Any open text batch is lost, which is why
        /// callers flush first.
        /// </summary>
        private ImGearPDFDocument CreateSingleElementDocument(ImGearPDEElement element)
        {
            if (this.scratchDocument != null)
                this.scratchDocument.Dispose();
            this.LoadBlankDocument();
            ImGearPDFPage d1 = (ImGearPDFPage)this.scratchDocument.Pages[0];
            // insert the element into the page's content object list
            using (ImGearPDEContent content = d1.GetContent())
            {
                // SetContent writes the inserted element into the page, so the save below includes
                // it.
                content.AddElement(0, element);
                bool set_content_ret = d1.SetContent();
                d1.ReleaseContent();
            }
            {
                ImGearPDFDocument result = null;
                using (MemoryStream stream = new MemoryStream())
                {
                    // Saving and reloading gives a document with no tie to the scratch document.
                    // That is what makes it possible to dispose the scratch document at once.
                    ImGearFileFormats.SaveDocument(this.scratchDocument, stream, 0, ImGearSavingModes.OVERWRITE, ImGearSavingFormats.PDF, null);
                    stream.Position = 0;
                    result = (ImGearPDFDocument)ImGearFileFormats.LoadDocument(stream, 0, 1);
                    this.scratchDocument.Dispose();
                    this.scratchDocument = null;
                }
                return result;
            }
        }
        /// <summary>
        /// Turns a path element into geometry text through ZOD. The element's clip is resolved, the
        /// bounds recorded, and everything is passed to A.AB together with the element's WI and AJ
        /// values.
        /// </summary>
        private void ProcessPath(ImGearPDEPath pathElement)
        {
            int[] path = pathElement.GetData();
            ImGearPDEPathOpFlags operation = pathElement.PaintOp;
            using (ImGearPDEGraphicState state = pathElement.GetGState())
            {
                ZLD element = new ZLD(this.H, this.G.ToArray(), pathElement.GetMatrix());
                ZOD geometry = new ZOD(path, element);
                // The same ZLD, built from the page, the matrix stack and the element matrix, is
                // used for the geometry, the clip and the anchor point below.
                string strPath = geometry.H();
                // clipPath
                string clipPathName = this.ApplyClip(pathElement, element);
                // A.D receives the untransformed bounding box in points, while A.E receives its
                // Left/Top corner mapped through the element transform. With no box, A.E is set to
                // the origin and A.D keeps the empty value set in ProcessContent.
                ImGearPDFFixedRect bbox = pathElement.GetBBox();
                if (bbox != null)
                {
                    this.A.D.Left = ImGearPDF.FixedToDouble(bbox.Left);
                    this.A.D.Top = ImGearPDF.FixedToDouble(bbox.Top);
                    this.A.D.Right = ImGearPDF.FixedToDouble(bbox.Right);
                    this.A.D.Bottom = ImGearPDF.FixedToDouble(bbox.Bottom);
                    this.A.E = element.D(new ImGearPDFFixedPoint(bbox.Left, bbox.Top), false);
                }
                else
                {
                    this.A.E.X = 0;
                    this.A.E.Y = 0;
                }
                this.A.AB(path, strPath, operation, state, clipPathName, pathElement.WI, pathElement.AJ, element);
            }
        }
        /// <summary>
        /// Builds an XQD for the image, resolves its clip and loads it through N, registers a
        /// non-empty mask, and passes it all to A.PB.
        /// </summary>
        private void ProcessImage(ImGearPDEImage imageElement)
        {
            ZLD element = new ZLD(this.H, this.G.ToArray(), imageElement.GetMatrix());
            XQD image = new XQD(imageElement, element, this);
            string clipPathName = this.ApplyClip(imageElement, element);
            bool isPush = false;
            try
            {
                using (ImGearPDFBasDict basDict = imageElement.GetDictionary())
                {
                    // A.V returns whether it opened a scope for the image dictionary. A.Q is
                    // called in finally only in that case, so the scopes stay balanced even if N
                    // throws.
                    isPush = this.A.V(basDict);
                }
                image.N();
            }
            finally
            {
                if (isPush)
                    this.A.Q();
            }

            string graphElement = string.Empty;
            // A mask is only registered when it has non-empty base64 data. Otherwise an empty name
            // is passed on.
            if (image.Mask != null)
            {
                if (image.Mask.ImageBase64 != null)
                {
                    if (image.Mask.ImageBase64 != string.Empty)
                        graphElement = this.RegisterMask(image.Mask);
                }
            }
            this.A.PB(image, clipPathName, graphElement);
        }
        /// <summary>
        /// Returns the id of the clip path for an element, or an empty string when the element has
        /// no clip elements. When the clip holds text and this is not a rerender, the element is
        /// first copied through a single-element document and FB.VT() is called on it. The clip is
        /// then read from that copy's element at index 1 instead.
        /// </summary>
        private string ApplyClip(ImGearPDEElement element, ZLD transform)
        {
            ImGearPDFDocument paintDoc = null;
            ImGearPDFPage firstPage = null;
            ImGearPDEElement objPaint = null;
            string clipPathName = string.Empty;

            try
            {
                if (!this.isRerendering)
                {
                    if (this.ClipHasText(element))
                    {
                        // This call disposes scratchDocument, so any open text batch must already
                        // have been flushed.
                        paintDoc = this.CreateSingleElementDocument(element);
                        paintDoc.FB.VT();
                        firstPage = (ImGearPDFPage)paintDoc.Pages[0];
                        using (ImGearPDEContent content = firstPage.GetContent())
                        {
                            // With only one element on the copied page, objPaint stays null,
                            // element becomes null below, and no clip name is produced.
                            if (content.ElementCount > 1)
                                objPaint = content.GetElement(1);
                        }
                        element = objPaint;
                    }
                }

                if (element != null)
                {
                    using (ImGearPDEClip clip = element.GetClip())
                    {
                        if (clip != null)
                        {
                            ImGearPDEClipType type = clip.C;
                            int num = 0;
                            num = clip.TJ;
                            if (num > 0)
                            {
                                // LMD builds the clip definitions from the clip. Only the name of
                                // the last clip path it creates is returned.
                                LMD applyClip = new LMD(this, clip);
                                applyClip.D();
                                clipPathName = applyClip.LastClipPathName;
                            }
                        }
                    }
                }
            }
            finally
            {
                // The element from the copied page is disposed first, then the page's content is
                // released, and then the page and the document that own it are disposed.
                if (objPaint != null)
                    objPaint.Dispose();
                if (firstPage != null)
                {
                    firstPage.ReleaseContent();
                    firstPage.Dispose();
                }
                if (paintDoc != null)
                    paintDoc.Dispose();
            }
            return clipPathName;
        }
        /// <summary>
        /// Reports whether any clip element is text. Containers and groups are searched through
        /// ContentHasText, and the loop stops at the first hit. Forms and other element types are
        /// not searched. An element without a clip gives false.
        /// </summary>
        private bool ClipHasText(ImGearPDEElement owner)
        {
            bool hasObj = false;
            using (ImGearPDEClip clip = owner.GetClip())
            {
                if (clip != null)
                {
                    ImGearPDEClipType type = clip.C;
                    int num = 0;
                    num = clip.TJ;
                    if (num > 0)
                    {
                        for (int i = 0; i < num; i++)
                        {
                            using (ImGearPDEElement element = clip.GetElement(i))
                            {
                                if (element.Type == ImGearPDEType.TEXT)
                                    return true;
                                if (element.Type == ImGearPDEType.CONTAINER)
                                {
                                    using (ImGearPDEContent content = ((ImGearPDEContainer)element).GetContent())
                                        hasObj = this.ContentHasText(content);
                                    if (hasObj)
                                        break;
                                }
                                else if (element.Type == ImGearPDEType.GROUP)
                                {
                                    using (ImGearPDEContent content = ((ImGearPDEGroup)element).GetContent())
                                        hasObj = this.ContentHasText(content);
                                    if (hasObj)
                                        break;
                                }
                            }
                        }
                    }
                    return hasObj;
                }
            }
            return false;
        }

        /// <summary>
        /// The content-list form of the same search: a TEXT element at any depth of nested
        /// containers or groups gives true, and an empty list gives false.
        /// </summary>
        private bool ContentHasText(ImGearPDEContent list)
        {
            bool hasObj = false;
            for (int i = 0; i < list.ElementCount; i++)
            {
                using (ImGearPDEElement element = list.GetElement(i))
                {
                    if (element.Type == ImGearPDEType.TEXT)
                        return true;
                    if (element.Type == ImGearPDEType.CONTAINER)
                    {
                        using (ImGearPDEContent content = ((ImGearPDEContainer)element).GetContent())
                            hasObj = this.ContentHasText(content);
                        if (hasObj)
                            break;
                    }
                    else if (element.Type == ImGearPDEType.GROUP)
                    {
                        using (ImGearPDEContent content = ((ImGearPDEGroup)element).GetContent())
                            hasObj = this.ContentHasText(content);
                        if (hasObj)
                            break;
                    }
                }
            }
            return hasObj;
        }
        /// <summary>
        /// Registers a clip element by its OuterXml text and returns its id. Identical markup
        /// returns the id from its first registration, and the element passed on that later call is
        /// not stored. Entries are never removed, so ids run prefix+0, prefix+1 and so on.
        /// </summary>
        internal string JB(XmlElement element)
        {
            string key = element.OuterXml;
            if (!this.C.ContainsKey(key))
            {
                string xlinkID = JRD.B(22585) + this.C.Count;
                this.C.Add(key, xlinkID);
                this.D.Add(xlinkID, element);
            }
            return this.C[key];
        }
        /// <summary>
        /// Registers a mask keyed by its base64 data, so masks with identical data share one id.
        /// Ids are numbered by the count of entries so far, and the first UQD given for a key is
        /// the one that is kept.
        /// </summary>
        private string RegisterMask(UQD mask)
        {
            if (!this.E.ContainsKey(mask.ImageBase64))
            {
                string xlinkID = JRD.B(22596) + this.E.Count;
                this.E.Add(mask.ImageBase64, xlinkID);
                this.F.Add(xlinkID, mask);
            }
            return this.E[mask.ImageBase64];
        }
        /// <summary>
        /// Returns a matrix that is emptied and then has its A and D entries set to fixed-point
        /// 1.0. Every rotation value takes that same assignment.
        /// </summary>
        internal static ImGearPDFFixedMatrix LB(ImGearPDFPage page, ImGearRectangle bounds)
        {
            ImGearPDFFixedMatrix result = new ImGearPDFFixedMatrix();
            result.Empty();
            switch (page.Rotation)
            {
                case ImGearRotationValues.Rotate0:
                case ImGearRotationValues.Rotate180:
                    result.A = (result.D = ImGearPDF.DoubleToFixed(1.0));
                    break;
                case ImGearRotationValues.Rotate90:
                default:
                    result.A = (result.D = ImGearPDF.DoubleToFixed(1.0));
                    break;
            }
            return result;
        }
    }
}
