/*
 * Renders one PDF page through the writer held in A. N resets the writer, walks the page's element
 * tree with RenderContent, and then hands the writer the collected clip elements, masks and image
 * records before writing to the output stream. Paths, images and shadings go straight to the
 * writer. Text, and containers, groups or forms that hold only text at matching SD/OD values, is
 * gathered by TPD onto a scratch PDF page, which is saved, reloaded and rendered again with
 * isRenderingBatch set. Form matrices and form clip rectangles live on the G and L stacks, which
 * are pushed and popped in pairs around each nested render, and clips, masks and images are
 * deduplicated so repeats share one id.
 */
using ImageGear.Core;
using ImageGear.Formats;
using ImageGear.Formats.PDF;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace A {
    /// <summary>
    /// N clears none of C, D, E, F or M, so clip, mask and image entries and their ids carry over
    /// if N is called again on the same instance, and the writer receives everything collected so
    /// far.
    /// </summary>
    sealed class UPD {
        public UPD() {
        }

        /// <summary>
        /// Record for one distinct image: A holds its raw data from GetData, C the id assigned by
        /// SPD.D, and B, D, E and F the path, MIME type, width and height passed to D.
        /// </summary>
        internal class RPD
        {
            internal byte[] A;
            internal string B;
            internal string C;
            internal string D;
            internal double E;
            internal double F;
        }

        /// <summary>
        /// Cache of images emitted while rendering. Images are grouped under a key built from their
        /// attributes, and within a group they are matched by comparing every byte, so identical
        /// pixel data ends up with a single RPD.
        /// </summary>
        internal class SPD
        {
            #region Data

            /// <summary>
            /// Numbers new records only; it never decreases, so each record created by D gets a
            /// distinct C.
            /// </summary>
            private int imageCounter;
            /// <summary>
            /// Key from GetImageKey mapped to every distinct image that shares those attributes.
            /// </summary>
            internal Dictionary<string, List<RPD>> A = new Dictionary<string, List<RPD>>();

            #endregion

            #region Methods

            /// <summary>
            /// Lookup only: returns the stored record whose bytes equal the image's data, or null
            /// when the key is absent or no candidate matches.
            /// </summary>
            internal RPD C(ImGearPDEImage image)
            {
                RPD match = null;
                string key = GetImageKey(image);

                if (this.A.ContainsKey(key)) {
                    List<RPD> candidates = this.A[key];
                    match = FindSame(candidates, image);
                }

                return match;
            }

            /// <summary>
            /// Add-or-get. When an identical image is already stored, that record is returned
            /// unchanged, even if path, mimeType, width or height differ from the stored ones.
            /// </summary>
            internal RPD D(ImGearPDEImage image, string path, string mimeType, double width, double height)
            {
                RPD result = null;
                string key = GetImageKey(image);

                // An empty list is created for a new key so FindSame and the later Add always have
                // a list to work on.
                if (!this.A.ContainsKey(key))
                    this.A.Add(key, new List<RPD>());

                List<RPD> candidates = this.A[key];
                RPD existing = this.FindSame(candidates, image);

                if (existing == null) {
                    result = new RPD();
                    result.A = image.GetData();
                    // The id is a fixed prefix plus the counter, so the third new image recorded
                    // gets the suffix 2.
                    result.C = JRD.B(27503) + (this.imageCounter++).ToString();
                    result.B = path;
                    result.D = mimeType;
                    result.E = width;
                    result.F = height;

                    candidates.Add(result);
                }
                else {
                    result = existing;
                }

                return result;
            }

            /// <summary>
            /// Returns the first candidate whose data has the same length and identical bytes; an
            /// empty list returns null.
            /// </summary>
            RPD FindSame(List<RPD> candidates, ImGearPDEImage image)
            {
                RPD match = null;
                byte[] data = image.GetData();

                foreach (RPD candidate in candidates) {
                    // Comparing lengths first keeps the index inside both arrays. The candidate is
                    // taken provisionally and dropped at the first byte that differs.
                    if (data.Length == candidate.A.Length) {
                        match = candidate;

                        for (int index = 0; index < data.Length; index++) {
                            if (data[index] != candidate.A[index]) {
                                match = null;
                                break;
                            }
                        }
                    }

                    // Stops at the first full match, so later duplicates in the list are never
                    // reached.
                    if (match != null)
                        break;
                }

                return match;
            }

            /// <summary>
            /// The key combines width, height, bits per component, flags and color component count
            /// (0 when there is no color space) through a format string. Images that differ in any
            /// of these are never compared byte by byte.
            /// </summary>
            string GetImageKey(ImGearPDEImage image)
            {
                ImGearPDEImageAttrs attributes = image.GetAttributes();
                ImGearPDEColorSpace colorSpace = image.GetColorSpace();
                string key = string.Format(JRD.B(27524), attributes.Width, attributes.Height, attributes.BitsPerComponent, attributes.Flags,
                    colorSpace != null ? colorSpace.ColorComponents : 0);

                // Only the component count is kept in the key, so the color space object is
                // released right after reading it.
                if (colorSpace != null)
                    colorSpace.Dispose();

                return key;
            }

            #endregion
        }

        /// <summary>
        /// Collects text, and elements whose content is only text, into the content of a scratch
        /// page and renders them as one unit when G is called. batchSD and batchOD hold the SD/OD
        /// of the element that opened the current batch, and elementCount is the insert position
        /// for the next element.
        /// </summary>
        internal class TPD
        {
            private UPD owner;
            private ImGearPDEContent batchContent;
            private double batchSD;
            private double batchOD;
            private int elementCount;

            public TPD(UPD owner)
            {
                this.owner = owner;
            }

            /// <summary>
            /// Adds an element to the current batch, flushing first when its SD or OD differs from
            /// the batch values. Example: with a batch at SD 1 and OD 1, an element with SD 2
            /// triggers G, which leaves batchDocument null, so a new batch opens with SD 2. Opening
            /// a batch calls A.W, which the A.X in G closes.
            /// </summary>
            public void F(ImGearPDEElement element)
            {
                double sd = element.SD;
                double od = element.OD;

                // When no batch is open, G returns at once, so comparing against values left from
                // an earlier batch does no harm.
                if (sd != batchSD || od != batchOD)
                    G();

                // A null batchDocument means no batch is open; the scratch template is loaded and
                // its first page's content becomes the target for added elements.
                if (owner.batchDocument == null) {
                    owner.LoadBatchDocument();
                    ImGearPDFPage page = (ImGearPDFPage)owner.batchDocument.Pages[0];
                    batchContent = page.GetContent();
                    owner.A.W(element, "");
                    batchSD = sd;
                    batchOD = od;
                }

                // Elements are inserted in arrival order, keeping the drawing order of the source
                // page.
                batchContent.AddElement(elementCount++, element);
            }

            /// <summary>
            /// Commits the batched elements, round-trips the scratch document through a PDF memory
            /// stream, and renders the reloaded first page with isRenderingBatch set. batchDocument
            /// is cleared before rendering, so the G calls that RenderContent makes during that
            /// render do nothing. With no batch open the method does nothing, which lets callers
            /// flush freely.
            /// </summary>
            public void G()
            {
                if (owner.batchDocument != null) {
                    ImGearPDFPage page = (ImGearPDFPage)owner.batchDocument.Pages[0];
                    // SetContent and ReleaseContent must come before saving, or the added elements
                    // would not reach the saved document.
                    bool contentSet = page.SetContent();
                    page.ReleaseContent();

                    if (batchContent != null) {
                        batchContent.Dispose();
                        batchContent = null;
                    }

                    ImGearPDFDocument reloaded = null;

                    using (MemoryStream stream = new MemoryStream()) {
                        ImGearFileFormats.SaveDocument(owner.batchDocument, stream, 0, ImGearSavingModes.OVERWRITE, ImGearSavingFormats.PDF, null);

                        stream.Position = 0;
                        reloaded = (ImGearPDFDocument)ImGearFileFormats.LoadDocument(stream, 0, 1);
                    }

                    // The scratch document is disposed and cleared before rendering; this also
                    // makes the next F open a fresh batch.
                    owner.batchDocument.Dispose();
                    owner.batchDocument = null;

                    reloaded.FB.CS();
                    // The flag is raised only around RenderFirstPage, so RenderContent neither
                    // batches text again nor calls A.A.J/K for this content. A.X closes the
                    // bracket opened by A.W when the batch started.
                    owner.isRenderingBatch = true;
                    owner.RenderFirstPage(reloaded);
                    owner.A.X();
                    owner.isRenderingBatch = false;
                    reloaded.Dispose();

                    // The next batch starts inserting at position 0 of its own scratch page.
                    elementCount = 0;
                }
            }

            /// <summary>
            /// Tells whether a container's, group's or form's content may join the batch, using the
            /// batch SD/OD as the starting factors.
            /// </summary>
            public bool H(ImGearPDEContent content)
            {
                return CanBatch(content, batchSD, batchOD);
            }

            private bool IsBatchable(ImGearPDEType type)
            {
                switch (type) {
                    case ImGearPDEType.TEXT:
                    case ImGearPDEType.CONTAINER:
                    case ImGearPDEType.GROUP:
                    case ImGearPDEType.FORM:
                        return true;
                    default:
                        return false;
                }
            }

            /// <summary>
            /// True only when every non-null element is text, container, group or form, each
            /// element's SD/OD times the factor equals the batch values, every nested content also
            /// passes, and at least one TEXT element sits directly in this content. Example:
            /// batchSD 2 with element SD 1 gives 2 and passes, while SD 1.5 gives 3 and fails.
            /// While batchSD and batchOD are still 0, every product is 0 and the check passes.
            /// </summary>
            private bool CanBatch(ImGearPDEContent content, double sdFactor, double odFactor)
            {
                // Null content cannot be batched, and only content whose Type is 0 is examined.
                if (content == null || content.Type != 0)
                    return false;

                bool hasText = false;

                for (int index = 0; index < content.ElementCount; index++) {
                    using (ImGearPDEElement element = content.GetElement(index)) {
                        if (element == null)
                            continue;

                        ImGearPDEType type = element.Type;

                        if (!IsBatchable(type))
                            return false;

                        // Products become the factors for nested content, so SD/OD values multiply
                        // down the tree.
                        double sd = element.SD * sdFactor;
                        double od = element.OD * odFactor;

                        if (sd != batchSD || od != batchOD)
                            return false;

                        if (type == ImGearPDEType.CONTAINER) {
                            using (ImGearPDEContent inner = (element as ImGearPDEContainer).GetContent()) {
                                if (!CanBatch(inner, sd, od))
                                    return false;
                            }

                            continue;
                        }

                        if (type == ImGearPDEType.FORM) {
                            using (ImGearPDEContent inner = (element as ImGearPDEForm).GetContent()) {
                                if (!CanBatch(inner, sd, od))
                                    return false;
                            }

                            continue;
                        }

                        if (type == ImGearPDEType.GROUP) {
                            using (ImGearPDEContent inner = (element as ImGearPDEGroup).GetContent()) {
                                if (!CanBatch(inner, sd, od))
                                    return false;
                            }

                            continue;
                        }

                        // Only a direct TEXT element sets hasText. Content holding nothing but
                        // containers, groups or forms, even if those contain text, returns false.
                        hasText = true;
                    }
                }

                return hasText;
            }
        }

        /// <summary>
        /// Page being rendered; every XOD built here starts from it.
        /// </summary>
        internal ImGearPDFPage H;
        /// <summary>
        /// True only while TPD.G renders a reloaded batch page.
        /// </summary>
        bool isRenderingBatch = false;
        private TPD textBatch;

        /// <summary>
        /// Writer that receives every drawing call and produces the output in N.
        /// </summary>
        internal YQD A = new YQD();
        /// <summary>
        /// Handed to A.RB once rendering ends.
        /// </summary>
        internal RND B = new RND();
        /// <summary>
        /// Clip markup (OuterXml) mapped to its id, used by JB to reuse ids.
        /// </summary>
        internal Dictionary<string, string> C = new Dictionary<string, string>();
        /// <summary>
        /// Clip id mapped to its element; handed to A.UB in N.
        /// </summary>
        internal Dictionary<string, XmlElement> D = new Dictionary<string, XmlElement>();
        /// <summary>
        /// Mask base64 text mapped to its id.
        /// </summary>
        internal Dictionary<string, string> E = new Dictionary<string, string>();
        /// <summary>
        /// Mask id mapped to its mask object; handed to A.XB in N.
        /// </summary>
        internal Dictionary<string, ZOD> F = new Dictionary<string, ZOD>();
        /// <summary>
        /// Matrices of the enclosing forms; ToArray lists them in pop order, innermost first.
        /// </summary>
        internal Stack<ImGearPDFFixedMatrix> G = new Stack<ImGearPDFFixedMatrix>();
        /// <summary>
        /// Clip rectangles of the enclosing forms, each already intersected with the one beneath
        /// it, so the top is the effective clip.
        /// </summary>
        internal Stack<ImGearDoubleRectangle>  L = new Stack<ImGearDoubleRectangle>();
        /// <summary>
        /// Image cache whose records are handed to A.WB in N.
        /// </summary>
        internal SPD M = new SPD();

        /// <summary>
        /// Scratch document of the open text batch, or null when none is open;
        /// CreateDocumentWithElement also uses it briefly.
        /// </summary>
        ImGearPDFDocument batchDocument;
        #region Methods

        /// <summary>
        /// Converts the page and writes the result to output. It returns true whenever it reaches
        /// the end; failures arrive as exceptions, including the INVALIDDATA error raised when
        /// rasterizing fails.
        /// </summary>
        public bool N(ImGearPDFPage page, FileStream output, JPD settings)
        {
            bool result = false;

            // The writer and the batch flag are reset for this page. G and L are not cleared here
            // and start empty only because the FORM branch pops everything it pushes.
            this.A.P();

            isRenderingBatch = false;

            H = page;
            this.A.K = page;

            // A null settings argument is replaced by a default JPD.
            if (settings == null)
                settings = new JPD();

            ImGearRectangle cropRect = page.CropRectangle;
            // The crop rectangle corners are mapped to output coordinates and passed to A.TB,
            // together with the settings, before any element is drawn.
            XOD pageTransform = new XOD(H, G.ToArray(), null);
            ImGearPDFFixedPoint topLeft = new ImGearPDFFixedPoint(ImGearPDF.IntToFixed(cropRect.Left), ImGearPDF.IntToFixed(cropRect.Top));
            ImGearPDFFixedPoint bottomRight = new ImGearPDFFixedPoint(ImGearPDF.IntToFixed(cropRect.Right), ImGearPDF.IntToFixed(cropRect.Bottom));
            textBatch = new TPD(this);

            ImGearDoublePoint start = pageTransform.D(topLeft, false);
            ImGearDoublePoint end = pageTransform.D(bottomRight, false);

            this.A.TB(settings, start, end);

            // A page with PDE content is walked element by element; parent is null at the top
            // level.
            using (ImGearPDEContent content = page.GetContent()) {
                if (content != null) {
                    this.RenderContent(null, content, page);
                    page.ReleaseContent();
                }
                else {
                    // Pages without PDE content fall back to a raster image. The PDF filter's two
                    // resolution parameters are forced to 72 during rasterization and restored in
                    // finally, so later loads see the previous values even if rasterizing throws.
                    ImGearFormatParameters parameters = ImGearFileFormats.Filters.Get(ImGearFormats.PDF).Parameters;
                    int savedResolutionX = (int)parameters.GetByName(JRD.B(266)).Value;
                    int savedResolutionY = (int)parameters.GetByName(JRD.B(289)).Value;

                    parameters.GetByName(JRD.B(266)).Value = 72;
                    parameters.GetByName(JRD.B(289)).Value = 72;

                    try {
                        ImGearPage raster = page.Rasterize();
                        this.A.NB(this.A.O, raster, 0, 0);
                    }
                    catch (Exception) {
                        // Any exception from rasterizing or drawing the raster is replaced by an
                        // INVALIDDATA error.
                        ImGearException.ThrowError(ImGearErrorCodes.INVALIDDATA, JRD.B(27430));
                    }
                    finally {
                        parameters.GetByName(JRD.B(266)).Value = savedResolutionX;
                        parameters.GetByName(JRD.B(289)).Value = savedResolutionY;
                    }
                }
            }

            // Collected state is handed over only after all elements are drawn: B, the clip
            // elements, the masks and the image records. Then the output is written.
            this.A.RB(this.B);
            this.A.UB(this.D);
            this.A.XB(this.F);
            this.A.WB(this.M.A);
            this.A.Z(output);
            result = true;

            // A batch document left open by the render is released before the writer's closing
            // call.
            if (batchDocument != null) {
                batchDocument.Dispose();
                batchDocument = null;
            }

            this.A.Q();

            return result;
        }

        /// <summary>
        /// Builds a clip element holding one rect with the rectangle's left, top, width and height,
        /// formatted with the invariant culture. It returns the id from JB, so an identical
        /// rectangle reuses the earlier id.
        /// </summary>
        string RegisterClipRectangle(ImGearDoubleRectangle rect)
        {
            XmlElement clipElement = this.A.SvgDocument.CreateElement(JRD.B(14780), this.A.SvgDocument.DocumentElement.NamespaceURI);
            XmlElement rectElement = this.A.SvgDocument.CreateElement(JRD.B(14850), this.A.SvgDocument.DocumentElement.NamespaceURI);
            rectElement.SetAttribute(JRD.B(15939), rect.Left.ToString(JRD.B(21143), System.Globalization.CultureInfo.InvariantCulture));
            rectElement.SetAttribute(JRD.B(15942), rect.Top.ToString(JRD.B(21143), System.Globalization.CultureInfo.InvariantCulture));
            rectElement.SetAttribute(JRD.B(15945), rect.Width.ToString(JRD.B(21143), System.Globalization.CultureInfo.InvariantCulture));
            rectElement.SetAttribute(JRD.B(15956), rect.Height.ToString(JRD.B(21143), System.Globalization.CultureInfo.InvariantCulture));
            clipElement.AppendChild(rectElement);

            return JB(clipElement);
        }
        /// <summary>
        /// Computes the form's clip in output coordinates, pushes it on L and returns its clip id;
        /// the caller must call PopFormClip once the nested content is rendered. Example: a
        /// transformed box with Left 200 and Right 50 is swapped to 50..200, and intersecting it
        /// with an outer clip of 0..100 gives 50..100.
        /// </summary>
        string PushFormClip(ImGearPDEForm form, XOD transform)
        {
            ImGearPDFFixedRect bbox = form.GetBBox();
            ImGearDoubleRectangle bounds = TransformRect(bbox, transform);

            // TransformRect can return flipped edges; the box is normalized so the intersection
            // and later Intersects tests see Left <= Right and Top <= Bottom.
            if (bounds.Bottom < bounds.Top) {
                double swap = bounds.Top;
                bounds.Top = bounds.Bottom;
                bounds.Bottom = swap;
            }

            if (bounds.Right < bounds.Left) {
                double swap = bounds.Left;
                bounds.Left = bounds.Right;
                bounds.Right = swap;
            }

            // Intersecting with the outer clip keeps each stack entry within all enclosing form
            // clips.
            if (L.Count > 0) {
                ImGearDoubleRectangle outer = L.Peek();
                bounds = IntersectRects(bounds, outer);
            }
            L.Push(bounds);

            return RegisterClipRectangle(bounds);
        }

        /// <summary>
        /// Separating-axis test on normalized rectangles. Edges that only touch count as
        /// intersecting, because the comparisons are strict. Example: first.Left 10 and
        /// second.Right 10 is not to the right, so the x ranges overlap.
        /// </summary>
        bool Intersects(ImGearDoubleRectangle first, ImGearDoubleRectangle second)
        {
            // Rectangle.IntersectsWith() doesn't work as expected because 
            // it returns true when 1 rectangle is totally inside other.
            // Make custom function to check intersection.
            bool rightOfSecond = first.Left > second.Right;

            bool leftOfSecond = first.Right < second.Left;

            bool belowSecond = first.Top > second.Bottom;

            bool aboveSecond = first.Bottom < second.Top;

            return !(rightOfSecond || leftOfSecond || belowSecond || aboveSecond);
        }

        /// <summary>
        /// Pairs with PushFormClip; the FORM branch calls it after the nested render and before
        /// popping G.
        /// </summary>
        void PopFormClip()
        {
            L.Pop();
        }

        /// <summary>
        /// An element is visible when no form clip is active. Otherwise its normalized, transformed
        /// box is tested against the top of L only, which is enough because each entry already
        /// includes its outer clips.
        /// </summary>
        bool IsVisible(ImGearPDEElement element, XOD transform)
        {
            if (L.Count > 0) {
                ImGearPDFFixedRect bbox = element.GetBBox();
                ImGearDoubleRectangle bounds = TransformRect(bbox, transform);

                // If the bounds are empty at this stage, that means the element is empty,
                // or at least that its bounding box is empty; so there is no point in drawing it,
                // since it doesn't contain any displayable visual item.
                // Therefore simply return true immediately.
                if (bounds.IsEmpty())
                    return true;

                if (bounds.Bottom < bounds.Top) {
                    double swap = bounds.Top;
                    bounds.Top = bounds.Bottom;
                    bounds.Bottom = swap;
                }

                if (bounds.Right < bounds.Left) {
                    double swap = bounds.Left;
                    bounds.Left = bounds.Right;
                    bounds.Right = swap;
                }

                ImGearDoubleRectangle outer = L.Peek();

                return Intersects(outer, bounds);
            }

            return true;
        }

        /// <summary>
        /// Renders each visible element of content in order and recurses into containers, groups
        /// and forms. Pending batched text is flushed before any element that is not batched, so
        /// earlier text is emitted before later content. Element types not listed in the switch are
        /// ignored.
        /// </summary>
        void RenderContent(ImGearPDEElement parent, ImGearPDEContent content, ImGearPDFPage page)
        {
            // Outside batch rendering this is true at every depth, so A.A.J/K bracket each content
            // walked in the normal pass, nested ones included.
            bool isTopLevel = !isRenderingBatch;

            if (isTopLevel)
                this.A.A.J(content);

            // A.S and A.U are paired with A.Q and A.T in finally, so the writer's per-content
            // state is undone even when an element throws.
            this.A.S(content);
            this.A.U();

            try {
                // The identity element matrix makes this transform carry only the page and the
                // enclosing form matrices; it is used for visibility and form clips.
                ImGearPDFFixedMatrix identity = new ImGearPDFFixedMatrix();
                identity.A = identity.D = ImGearPDF.DoubleToFixed(1);
                XOD transform = new XOD(H, G.ToArray(), identity);
                int index = 0;

                for (; index < content.ElementCount; index++) {
                    using (ImGearPDEElement element = content.GetElement(index)) {
                        // Invisible elements are skipped without flushing the batch.
                        if (!IsVisible(element, transform))
                            continue;

                        ImGearPDEType type = element.Type;

                        // A.D and A.E hold per-element bounds and origin for the writer; they are
                        // reset so values from the previous element never reach one that does not
                        // set them.
                        this.A.D.Empty();
                        this.A.E = new ImGearDoublePoint(0, 0);

                        switch (type) {
                            case ImGearPDEType.CONTAINER: {
                                    ImGearPDEContainer container = (ImGearPDEContainer)element;

                                    using (ImGearPDEContent inner = container.GetContent()) {
                                        // A container holding only batchable text joins the batch
                                        // as one element. Otherwise pending text is flushed first,
                                        // so it is drawn before this container.
                                        if (!this.isRenderingBatch && this.textBatch.H(inner)) {
                                            this.textBatch.F(element);
                                        }
                                        else {
                                            this.textBatch.G();
                                            this.A.W(container, "");
                                            this.RenderContent(element, inner, page);
                                            this.A.X();
                                        }
                                    }
                                }

                                break;
                            case ImGearPDEType.GROUP: {
                                    ImGearPDEGroup group = (ImGearPDEGroup)element;

                                    using (ImGearPDEContent inner = group.GetContent()) {
                                        if (!this.isRenderingBatch && this.textBatch.H(inner)) {
                                            this.textBatch.F(element);
                                        }
                                        else {
                                            this.textBatch.G();
                                            this.A.W(group, "");
                                            this.RenderContent(element, inner, page);
                                            this.A.X();
                                        }
                                    }
                                }

                                break;
                            case ImGearPDEType.PATH:
                                this.textBatch.G();

                                // During batch rendering, a path at position 0 of the content is
                                // not drawn; paths at other positions are drawn normally.
                                if (!this.isRenderingBatch || index != 0) {
                                    ImGearPDEPath path = (ImGearPDEPath)element;
                                    this.RenderPath(path);
                                }

                                break;
                            case ImGearPDEType.IMAGE: {
                                    this.textBatch.G();
                                    ImGearPDEImage image = (ImGearPDEImage)element;
                                    this.RenderImage(image);
                                }

                                break;
                            case ImGearPDEType.TEXT: {
                                    // Outside batch rendering, text always goes to the batch;
                                    // during batch rendering this method does not draw TEXT
                                    // elements.
                                    if (!this.isRenderingBatch) {
                                        this.textBatch.F(element);
                                    }
                                }

                                break;
                            case ImGearPDEType.FORM: {
                                    ImGearPDEForm form = (ImGearPDEForm)element;

                                    using (ImGearPDEContent inner = form.GetContent()) {
                                        if (!this.isRenderingBatch && this.textBatch.H(inner)) {
                                            this.textBatch.F(element);
                                        }
                                        else {
                                            this.textBatch.G();

                                            ImGearPDFFixedMatrix formMatrix = form.JF();
                                            ToMatrixArray(formMatrix);

                                            // The clip is computed with the enclosing transform
                                            // before the form matrix is pushed. The pops mirror
                                            // the pushes after A.X, leaving L and G as they were.
                                            string clipId = PushFormClip(form, transform);
                                            G.Push(formMatrix);
                                            this.A.W(form, clipId);
                                            this.RenderContent(form, inner, page);
                                            this.A.X();
                                            PopFormClip();
                                            G.Pop();
                                        }
                                    }
                                }

                                break;
                            case ImGearPDEType.SHADING:

                                this.textBatch.G();

                                ImGearPDEShading shading = (ImGearPDEShading)element;
                                this.RenderShading(parent, shading);

                                break;
                        }
                    }
                }
            }
            finally {
                // Text still pending at this level is flushed inside this content's bracket, then
                // the writer state set by S and U is undone.
                this.textBatch.G();
                this.A.Q();
                this.A.T();

                if (isTopLevel)
                    this.A.A.K();
            }
        }

        /// <summary>
        /// Lays the fixed-point matrix out as a 3x3 row-vector matrix, with the translation in the
        /// last row. Example: A = D = 1, H = 5, V = 7 gives rows [1,0,0], [0,1,0], [5,7,1].
        /// </summary>
        double[,] ToMatrixArray(ImGearPDFFixedMatrix matrix)
        {
            double[,] result = new double[3, 3];
            result[0, 0] = ImGearPDF.FixedToDouble(matrix.A);
            result[0, 1] = ImGearPDF.FixedToDouble(matrix.B);
            result[1, 0] = ImGearPDF.FixedToDouble(matrix.C);
            result[1, 1] = ImGearPDF.FixedToDouble(matrix.D);
            result[2, 0] = ImGearPDF.FixedToDouble(matrix.H);
            result[2, 1] = ImGearPDF.FixedToDouble(matrix.V);
            result[2, 2] = 1;

            return result;
        }

        /// <summary>
        /// Maps only the top-left and bottom-right corners, so a matrix that flips or rotates can
        /// leave Left &gt; Right or Top &gt; Bottom, which callers normalize. A null rect yields a
        /// new default rectangle.
        /// </summary>
        ImGearDoubleRectangle TransformRect(ImGearPDFFixedRect rect, XOD transform)
        {
            ImGearDoubleRectangle result = new ImGearDoubleRectangle();

            if (rect != null) {
                double[,] matrix = transform.S();
                ImGearDoublePoint topLeft = new ImGearDoublePoint(ImGearPDF.FixedToDouble(rect.Left), ImGearPDF.FixedToDouble(rect.Top));
                ImGearDoublePoint bottomRight = new ImGearDoublePoint(ImGearPDF.FixedToDouble(rect.Right), ImGearPDF.FixedToDouble(rect.Bottom));
                topLeft = XOD.P(matrix, topLeft);
                bottomRight = XOD.P(matrix, bottomRight);

                result.Left = topLeft.X;
                result.Top = topLeft.Y;
                result.Right = bottomRight.X;
                result.Bottom = bottomRight.Y;
            }

            return result;
        }

        /// <summary>
        /// Intersects the untransformed boxes of all clip elements and then transforms the result.
        /// With no clip, bounds stay null and TransformRect returns a default rectangle.
        /// </summary>
        ImGearDoubleRectangle GetClipBounds(ImGearPDEElement element, XOD transform)
        {
            ImGearPDFFixedRect bounds = null;
            using (ImGearPDEClip clip = element.GetClip()) {
                // ME is taken as the clip element count; a null clip counts as zero.
                int count = clip != null ? clip.ME : 0;
                if (count > 0) {
                    for (int index = 0; index < count; index++) {
                        using (ImGearPDEElement clipElement = clip.GetElement(index)) {
                            bounds = IntersectRects(bounds, clipElement.GetBBox());
                        }
                    }
                }
            }

            return this.TransformRect(bounds, transform);
        }

        ImGearPDFFixedRect CloneRect(ImGearPDFFixedRect rect)
        {
            ImGearPDFFixedRect copy = new ImGearPDFFixedRect();
            copy.Left = rect.Left;
            copy.Top = rect.Top;
            copy.Right = rect.Right;
            copy.Bottom = rect.Bottom;

            return copy;
        }

        /// <summary>
        /// Fixed-point intersection that keeps the orientation of first. When one side is null, a
        /// copy of the other is returned, and null when both are null. Example: first 0..100 and
        /// second 50..150 give 50..100. Disjoint ranges such as 0..10 and 20..30 give Left 20 and
        /// Right 10, an inverted result that nothing else flags.
        /// </summary>
        ImGearPDFFixedRect IntersectRects(ImGearPDFFixedRect first, ImGearPDFFixedRect second)
        {
            if (first == null || second == null) {
                if (first != null)
                    return CloneRect(first);

                if (second != null)
                    return CloneRect(second);

                return null;
            }
            else {
                ImGearPDFFixedRect result = CloneRect(first);
                int left, right;

                // Second is normalized into ordered bounds so only first's orientation matters.
                if (second.Right > second.Left) {
                    left = second.Left;
                    right = second.Right;
                }
                else {
                    left = second.Right;
                    right = second.Left;
                }

                int top, bottom;

                if (second.Bottom > second.Top) {
                    top = second.Top;
                    bottom = second.Bottom;
                }
                else {
                    top = second.Bottom;
                    bottom = second.Top;
                }

                // When first is stored reversed (Right <= Left), Right plays the minimum and Left
                // the maximum. Example: first Left 100, Right 0 with second 50..150 gives Right 50
                // and Left 100.
                if (result.Right > result.Left) {
                    result.Left = Math.Max(result.Left, left);
                    result.Right = Math.Min(result.Right, right);
                }
                else {
                    result.Right = Math.Max(result.Right, left);
                    result.Left = Math.Min(result.Left, right);
                }

                if (result.Bottom > result.Top) {
                    result.Top = Math.Max(result.Top, top);
                    result.Bottom = Math.Min(result.Bottom, bottom);
                }
                else {
                    result.Bottom = Math.Max(result.Bottom, top);
                    result.Top = Math.Min(result.Top, bottom);
                }

                return result;
            }
        }
        /// <summary>
        /// Same rules as the fixed-point overload, on doubles; first must not be null because it is
        /// copied directly.
        /// </summary>
        ImGearDoubleRectangle IntersectRects(ImGearDoubleRectangle first, ImGearDoubleRectangle second)
        {
            ImGearDoubleRectangle result = new ImGearDoubleRectangle();
            result.CopyFrom(first);

            double left, right;

            if (second.Right > second.Left) {
                left = second.Left;
                right = second.Right;
            }
            else {
                left = second.Right;
                right = second.Left;
            }

            double top, bottom;

            if (second.Bottom > second.Top) {
                top = second.Top;
                bottom = second.Bottom;
            }
            else {
                top = second.Bottom;
                bottom = second.Top;
            }

            if (result.Right > result.Left) {
                result.Left = Math.Max(result.Left, left);
                result.Right = Math.Min(result.Right, right);
            }
            else {
                result.Right = Math.Max(result.Right, left);
                result.Left = Math.Min(result.Left, right);
            }

            if (result.Bottom > result.Top) {
                result.Top = Math.Max(result.Top, top);
                result.Bottom = Math.Min(result.Bottom, bottom);
            }
            else {
                result.Bottom = Math.Max(result.Bottom, top);
                result.Top = Math.Min(result.Top, bottom);
            }

            return result;
        }

        /// <summary>
        /// Draws a shading only when its object is a dictionary. The clip path, clip bounds and
        /// origin are computed with the page transform alone, and the enclosing form matrices are
        /// passed to A.FB separately.
        /// </summary>
        void RenderShading(ImGearPDEElement parent, ImGearPDEShading shading)
        {
            using (ImGearPDFBasObj shadingObject = shading.GG()) {
                if (shadingObject is ImGearPDFBasDict) {
                    string clipId = "";

                    ImGearPDFFixedMatrix shadingMatrix = shading.GetMatrix();
                    ImGearPDFFixedMatrix identity = new ImGearPDFFixedMatrix();
                    identity.A = identity.D = ImGearPDF.DoubleToFixed(1);
                    // G is swapped for an empty stack while the clip is built and put back before
                    // A.FB reads it; an exception in between would leave the empty stack in place.
                    Stack<ImGearPDFFixedMatrix> savedMatrices = G;
                    G = new Stack<ImGearPDFFixedMatrix>();
                    XOD transform = new XOD(H, this.G.ToArray(), identity);

                    // Inside a form, the clip comes from the parent form rather than from the
                    // shading itself.
                    ImGearPDEElement clipSource = parent != null && parent is ImGearPDEForm ? parent : shading;
                    clipId = this.BuildClipPath(clipSource, transform);

                    this.A.D = GetClipBounds(clipSource, transform);
                    this.G = savedMatrices;

                    // The origin is the minimum corner regardless of orientation. Example: Left
                    // 300, Right 100, Top 50, Bottom 20 gives (100, 20).
                    double left = Math.Min(this.A.D.Left, this.A.D.Right);
                    double top = Math.Min(this.A.D.Top, this.A.D.Bottom);
                    this.A.E = new ImGearDoublePoint(left, top);

                    this.A.FB(shadingObject, shadingMatrix, clipId, G.ToArray());
                }
            }
        }

        /// <summary>
        /// Renders page 0 with no parent; used by TPD.G on the reloaded batch document.
        /// </summary>
        void RenderFirstPage(ImGearPDFDocument document)
        {
            ImGearPDFPage page = (ImGearPDFPage)document.Pages[0];

            using (ImGearPDEContent content = page.GetContent()) {
                this.RenderContent(null, content, page);
                page.ReleaseContent();
            }
        }

        /// <summary>
        /// Loads the template bytes from RQD.small_transp_object into batchDocument, replacing the
        /// reference without disposing any previous document; the stream is closed after loading.
        /// </summary>
        void LoadBatchDocument()
        {
            byte[] data = RQD.small_transp_object;
            MemoryStream stream = new MemoryStream(data);

            try {
                batchDocument = (ImGearPDFDocument)ImGearFileFormats.LoadDocument(stream, 0, 1);
            }
            finally {
                if (stream != null)
                    stream.Dispose();
            }
        }

        /// <summary>
        /// Puts element at position 0 of a fresh template page, round-trips it through a PDF memory
        /// stream, and returns the reloaded document, which the caller disposes. Every path that
        /// reaches it from RenderContent flushes the text batch first, so batchDocument is null on
        /// arrival there.
        /// </summary>
        ImGearPDFDocument CreateDocumentWithElement(ImGearPDEElement element)
        {
            if (batchDocument != null)
                batchDocument.Dispose();

            this.LoadBatchDocument();

            ImGearPDFPage page = (ImGearPDFPage)batchDocument.Pages[0];

            using (ImGearPDEContent content = page.GetContent()) {
                // The page content is committed with SetContent and released before saving, or the
                // added element would not be written.
                content.AddElement(0, element);
                bool contentSet = page.SetContent();
                page.ReleaseContent();
            }

            ImGearPDFDocument result = null;

            using (MemoryStream stream = new MemoryStream()) {
                ImGearFileFormats.SaveDocument(batchDocument, stream, 0, ImGearSavingModes.OVERWRITE, ImGearSavingFormats.PDF, null);

                stream.Position = 0;
                result = (ImGearPDFDocument)ImGearFileFormats.LoadDocument(stream, 0, 1);
            }

            // The template is discarded; only the reloaded copy is returned.
            batchDocument.Dispose();
            batchDocument = null;

            return result;
        }

        /// <summary>
        /// Builds the path's data string through the current transform, resolves its clip and fills
        /// A.D and A.E, then hands everything to A.AB with the paint operation and graphic state.
        /// </summary>
        void RenderPath(ImGearPDEPath path)
        {
            int[] data = path.GetData();
            ImGearPDEPathOpFlags paintOp = path.PaintOp;

            using (ImGearPDEGraphicState state = path.GetGState()) {
                XOD transform = new XOD(H, G.ToArray(), path.GetMatrix());
                VOD pathBuilder = new VOD(data, transform);
                string pathData = pathBuilder.H();
                string clipId = string.Empty;
                clipId = this.BuildClipPath(path, transform);

                ImGearPDFFixedRect bbox = path.GetBBox();

                // A.D receives the untransformed box, while A.E receives the transformed top-left
                // corner. Without a box, A.D stays as RenderContent emptied it.
                if (bbox != null) {
                    this.A.D.Left = ImGearPDF.FixedToDouble(bbox.Left);
                    this.A.D.Top = ImGearPDF.FixedToDouble(bbox.Top);
                    this.A.D.Right = ImGearPDF.FixedToDouble(bbox.Right);
                    this.A.D.Bottom = ImGearPDF.FixedToDouble(bbox.Bottom);
                    this.A.E = transform.D(new ImGearPDFFixedPoint(bbox.Left, bbox.Top), false);
                }
                else {
                    this.A.E.X = 0;
                    this.A.E.Y = 0;
                }

                this.A.AB(data, pathData, paintOp, state, clipId, path.OD, path.SD, transform);
            }
        }

        /// <summary>
        /// Converts the image through CPD, registers its mask when it has one, and passes the
        /// converter, clip id and mask id to A.PB.
        /// </summary>
        void RenderImage(ImGearPDEImage image)
        {
            XOD transform = new XOD(H, G.ToArray(), image.GetMatrix());
            CPD converter = new CPD(image, transform, this);
            string clipId = this.BuildClipPath(image, transform);
            bool stateApplied = false;

            // A.V applies state from the image dictionary, and A.Q undoes it only when V reported
            // success, even if converter.N throws.
            try
            {
                using (ImGearPDFBasDict dictionary = image.GetDictionary())
                {
                    stateApplied = this.A.V(dictionary);
                }

                converter.N();
            }
            finally
            {
                if (stateApplied)
                {
                    this.A.Q();
                }
            }

            string maskId = string.Empty;

            // A mask is registered only when its base64 text is non-empty; otherwise maskId stays
            // empty.
            if (converter.Mask != null)
            {
                if (converter.Mask.ImageBase64 != null && converter.Mask.ImageBase64 != string.Empty)
                {
                    maskId = this.RegisterMask(converter.Mask);
                }
            }

            this.A.PB(converter, clipId, maskId);
        }

        /// <summary>
        /// Returns the id of the element's clip path, or an empty string when there is no clip or
        /// no element to read it from.
        /// </summary>
        string BuildClipPath(ImGearPDEElement element, XOD transform)
        {
            ImGearPDFDocument document = null;
            ImGearPDFPage page = null;
            ImGearPDEElement copy = null;
            string clipId = string.Empty;

            try
            {
                // When the clip contains text, the element is rebuilt in a scratch document,
                // FB.CS() is applied, and the element at position 1 of the result is used instead.
                // If that page has fewer than two elements, element becomes null and no clip id is
                // produced.
                if (!this.isRenderingBatch && this.ClipContainsText(element))
                {
                    document = this.CreateDocumentWithElement(element);
                    document.FB.CS();
                    page = (ImGearPDFPage)document.Pages[0];

                    using (ImGearPDEContent content = page.GetContent())
                    {
                        if (content.ElementCount > 1)
                        {
                            copy = content.GetElement(1);
                        }
                    }

                    element = copy;
                }

                if (element != null)
                {
                    // The clip path is built only for a clip with at least one element; ZQD.D must
                    // run before LastClipPathName is read.
                    using (ImGearPDEClip clip = element.GetClip())
                    {
                        if (clip != null)
                        {
                            int count = 0;

                            count = clip.ME;

                            if (count > 0)
                            {
                                ZQD clipBuilder = new ZQD(this, clip);
                                clipBuilder.D();
                                clipId = clipBuilder.LastClipPathName;
                            }
                        }
                    }
                }
            }
            finally
            {
                // The copy, the page and the document are released in reverse order of creation,
                // even if building the clip throws.
                if (copy != null)
                {
                    copy.Dispose();
                }

                if (page != null)
                {
                    page.ReleaseContent();
                    page.Dispose();
                }

                if (document != null)
                {
                    document.Dispose();
                }
            }

            return clipId;
        }

        /// <summary>
        /// Looks for TEXT directly in the clip, or at any depth inside its containers and groups;
        /// forms are not searched. A null clip or one with no elements returns false.
        /// </summary>
        bool ClipContainsText(ImGearPDEElement element)
        {
            bool found = false;

            using (ImGearPDEClip clip = element.GetClip()) {
                if (clip != null) {
                    int count = 0;

                    count = clip.ME;

                    if (count > 0) {
                        for (int index = 0; index < count; index++) {
                            using (ImGearPDEElement clipElement = clip.GetElement(index)) {
                                if (clipElement.Type == ImGearPDEType.TEXT) {
                                    return true;
                                }
                                else if (clipElement.Type == ImGearPDEType.CONTAINER) {
                                    using (ImGearPDEContent inner = ((ImGearPDEContainer)clipElement).GetContent()) {
                                        found = this.ContentContainsText(inner);
                                    }

                                    if (found)
                                        break;
                                }
                                else if (clipElement.Type == ImGearPDEType.GROUP) {
                                    using (ImGearPDEContent inner = ((ImGearPDEGroup)clipElement).GetContent()) {
                                        found = this.ContentContainsText(inner);
                                    }

                                    if (found)
                                        break;
                                }
                            }
                        }
                    }

                    return found;
                }
            }

            return false;
        }

        /// <summary>
        /// Same search over a content tree: true at the first TEXT element found directly or inside
        /// nested containers and groups.
        /// </summary>
        bool ContentContainsText(ImGearPDEContent content)
        {
            bool found = false;

            for (int index = 0; index < content.ElementCount; index++) {
                using (ImGearPDEElement element = content.GetElement(index)) {
                    if (element.Type == ImGearPDEType.TEXT) {
                        return true;
                    }
                    else if (element.Type == ImGearPDEType.CONTAINER) {
                        using (ImGearPDEContent inner = ((ImGearPDEContainer)element).GetContent()) {
                            found = this.ContentContainsText(inner);
                        }

                        if (found)
                            break;
                    }
                    else if (element.Type == ImGearPDEType.GROUP) {
                        using (ImGearPDEContent inner = ((ImGearPDEGroup)element).GetContent()) {
                            found = this.ContentContainsText(inner);
                        }

                        if (found)
                            break;
                    }
                }
            }

            return found;
        }

        /// <summary>
        /// Returns one id per distinct clip markup. The first time markup is seen it gets the next
        /// id, and identical markup later returns the same id.
        /// </summary>
        internal string JB(XmlElement element)
        {
            string markup = element.OuterXml;

            if (!this.C.ContainsKey(markup)) {
                // Ids are sequential because C and D grow together; the third distinct markup gets
                // the suffix 2.
                string id = JRD.B(27481) + this.C.Count;
                this.C.Add(markup, id);
                this.D.Add(id, element);
            }

            return this.C[markup];
        }

        /// <summary>
        /// Same deduplication for masks, keyed on the base64 text, with ids numbered from the count
        /// of E.
        /// </summary>
        string RegisterMask(ZOD mask)
        {
            if (!this.E.ContainsKey(mask.ImageBase64)) {
                string id = JRD.B(27492) + this.E.Count;
                this.E.Add(mask.ImageBase64, id);
                this.F.Add(id, mask);
            }

            return this.E[mask.ImageBase64];
        }
        #endregion

        /// <summary>
        /// Returns a matrix cleared by Empty and then given A = D = 1 for every rotation value; all
        /// other entries are left as Empty set them.
        /// </summary>
        internal static ImGearPDFFixedMatrix LB(ImGearPDFPage page, ImGearRectangle rect)
        {
            ImGearPDFFixedMatrix matrix = new ImGearPDFFixedMatrix();
            matrix.Empty();
            switch (page.Rotation) {
                case ImGearRotationValues.ROT_0:
                case ImGearRotationValues.ROT_180:
                    matrix.A = ImGearPDF.DoubleToFixed(1);
                    matrix.D = ImGearPDF.DoubleToFixed(1);
                    break;

                default:
                    matrix.A = ImGearPDF.DoubleToFixed(1);
                    matrix.D = ImGearPDF.DoubleToFixed(1);
                    break;
            }

            return matrix;
        }
    }
}
