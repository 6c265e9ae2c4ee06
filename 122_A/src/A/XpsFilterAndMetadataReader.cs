/*
 * Implements an XPS format handler that recognises, counts, loads, thumbnails and saves XPS
 * documents through ImGearXPSDocument, and a mapper that converts WPF BitmapMetadata queries to
 * and from ImGear metadata trees. XPSFormat registers two integer control parameters with a
 * default of 96, and SDF reads them back by the same names when MO builds the options object.
 * Single-page load (HO) and single-page save (KO) are routed through the multi-page JO and LO
 * methods. WDF matches each query against its list of VDF mappings: B walks BitmapMetadata into a
 * tree, and G writes a tree back into BitmapMetadata. For the container format compared against
 * YEF.B(247), records are grouped into per-record subtrees on read and flattened again before
 * writing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;

using ImageGear.Core;
using ImageGear.Formats;
using ImageGear.WPF;
using ImageGear.WPF.XPS;
namespace A
{
    internal class XPSFormat : GY
    {
        /// <summary>
        /// The order matters: BP sets the format identity, then BQ adds the control parameters that
        /// MO later reads.
        /// </summary>
        public XPSFormat()
        {
            BP();
            BQ();
        }

        /// <summary>
        /// Both parameters start at 96 and are looked up by these same names in SDF.IF, so renaming
        /// one here without changing it there makes GetByName fail to find it.
        /// </summary>
        private void BQ()
        {
            ImGearControlParameter firstParameter = new ImGearControlParameter(YEF.B(1), 96);
            this.G.B(firstParameter);
            ImGearControlParameter secondParameter = new ImGearControlParameter(YEF.B(24), 96);
            this.G.B(secondParameter);
        }

        /// <summary>
        /// Takes a fresh snapshot of the current parameter values, so later changes to G do not
        /// alter options that were already returned.
        /// </summary>
        public override CY MO()
        {
            SDF options = SDF.IF(this.G);
            return options;
        }

        ~XPSFormat()
        {

        }

        public static IImGearFormat MNB()
        {
            return new XPSFormat();
        }

        /// <summary>
        /// Sets the format enum along with the three YEF.B values held by the base class for this
        /// format.
        /// </summary>
        private void BP()
        {
            this.A = ImGearFormats.XPS;
            {
                B = YEF.B(47);
                C = YEF.B(54);
                D = YEF.B(101);
            }
        }

        #region ImGearFormat
        /// <summary>
        /// Recognition only checks the first two bytes for the ZIP signature "PK", which every XPS
        /// package starts with, so any ZIP-based file is also accepted here.
        /// </summary>
        public override bool GO(FH stream)
        {
            bool result = true;
            byte firstByte;
            byte secondByte;
            {
                firstByte = stream.UB();
                secondByte = stream.UB();
            }
            if (firstByte == 'P' && secondByte == 'K')
            {
                stream.SB(0, 0);
            }
            else
            {
                result = false;
            }
            // SB(0, 0) is called again on both paths before returning, so callers find the stream
            // in the same state whether or not the check matched.
            stream.SB(0, 0);
            return result;
        }

        /// <summary>
        /// Counting is delegated entirely to ImGearXPSDocument on stream.OB, and the options are
        /// not consulted.
        /// </summary>
        public override int TN(FH stream, CY options)
        {
            int pageCount = 0;
            pageCount = ImGearXPSDocument.countPagesInStream((stream.OB));
            return pageCount;
        }

        public override ImGearRasterPage IO(FH stream, int pageIndex, IW loadOptions, CY options)
        {
            return ImGearXPSDocument.getThumbnailFromStream(stream.OB, pageIndex);
        }

        /// <summary>
        /// Loads a document holding only the requested page (first page pageIndex, count 1), so
        /// that page is always at index 0 of the loaded document.
        /// </summary>
        public override ImGearPage HO(FH stream, int pageIndex, IW loadOptions, CY options)
        {
            {
                using (ImGearXPSDocument document = (ImGearXPSDocument)JO(stream, pageIndex, 1, loadOptions, options))
                {
                    ImGearXPSPage page = (ImGearXPSPage)document.Pages[0];
                    return page;
                }
            }
        }

        /// <summary>
        /// Wraps the single page in a new one-page XPS document, sized from its DIB, and then
        /// reuses the document save path, so the savingMode rules in LO apply here as well.
        /// </summary>
        public override void KO(ImGearPage page, FH stream, int pageIndex, ImGearCompressions compression, ImGearSavingModes savingMode, ImGearSaveOptions saveOptions, CY options)
        {
            ImGearXPSDocument document = new ImGearXPSDocument();
            {
                document.InsertPage(0, page, page.DIB.Width, page.DIB.Height);
            }
            this.LO(document, stream, pageIndex, compression, savingMode, saveOptions, options);
        }

        public override ImGearDocument JO(FH stream, int firstPage, int pageCount, IW loadOptions, CY options)
        {
            ImGearXPSDocument document = null;
            {
                document = new ImGearXPSDocument(stream.OB, firstPage, pageCount);
            }
            return document;
        }

        /// <summary>
        /// An XPS page can only be written unchanged (Copy compression). Any other non-null page
        /// counts as savable unless it is a vector page. Any exception while checking means "cannot
        /// save".
        /// </summary>
        public override bool ZN(ImGearPage page, ImGearCompressions compression, ImGearSaveOptions saveOptions)
        {
            bool canSave = false;
            {
                try
                {
                    if (page is ImGearXPSPage)
                    {
                        if (compression == ImGearCompressions.Copy)
                            canSave = true;
                    }
                    else if (!(page is ImGearVectorPage) && page != null)
                    {
                        canSave = true;
                    }
                }
                catch (Exception) { }
            }
            return canSave;
        }

        /// <summary>
        /// Builds a source document, picks or loads a target depending on savingMode, merges the
        /// source pages into it, and writes the result to the stream.
        /// </summary>
        public override void LO(ImGearDocument document, FH stream, int pageIndex, ImGearCompressions compression, ImGearSavingModes savingMode, ImGearSaveOptions saveOptions, CY options)
        {
            {
                // Copy is turned into None before the compression is used further.
                if (compression == ImGearCompressions.Copy)
                    compression = ImGearCompressions.None;
                SDF xpsOptions = (SDF)options;
                ImGearXPSDocument targetDocument = null;
                // For every mode except Overwrite, the existing stream content is loaded as the
                // target, but only when GO recognises it as a ZIP package.
                if (savingMode != ImGearSavingModes.Overwrite)
                    if (this.GO((stream)))
                    {
                        targetDocument = new ImGearXPSDocument(stream.OB);
                    }
                ImGearXPSDocument sourceDocument = null;
                if (document is ImGearXPSDocument)
                {
                    sourceDocument = (ImGearXPSDocument)document;
                }
                else if (document != null)
                {
                    sourceDocument = ImGearXPSDocument.getBlankDocument();
                    for (int page = document.Pages.Count; page > 0; page--)
                    {
                        sourceDocument.InsertPage(0, document.Pages[page - 1], document.Pages[page - 1].DIB.Width, document.Pages[page - 1].DIB.Height);
                    }
                }
                else
                {
                    sourceDocument = ImGearXPSDocument.getBlankDocument();
                }
                {
                    switch (savingMode)
                    {
                        case ImGearSavingModes.Overwrite:
                            {
                                targetDocument = sourceDocument;
                                break;
                            }
                        // Append adds every source page after the existing target pages, in source
                        // order.
                        case ImGearSavingModes.Append:
                            {
                                for (int page = 0; page < sourceDocument.Pages.Count; page++)
                                {
                                    {
                                        targetDocument.Pages.Add(sourceDocument.Pages[page]);
                                    }
                                }
                                break;
                            }
                        // Insert puts source page k at pageIndex + k, so the block lands
                        // contiguously starting at pageIndex.
                        case ImGearSavingModes.Insert:
                            for (int page = 0; page < sourceDocument.Pages.Count; page++)
                            {
                                targetDocument.Pages.Insert(pageIndex + page, sourceDocument.Pages[page]);
                            }
                            break;
                        // Replace overwrites pages from pageIndex onward and appends any that run
                        // past the end: with a 4-page target, pageIndex 3 and 2 source pages, page
                        // 0 replaces index 3 and page 1 is appended as index 4.
                        case ImGearSavingModes.Replace:
                            for (int page = 0; page < sourceDocument.Pages.Count; page++)
                            {
                                if ((pageIndex + page) < targetDocument.Pages.Count)
                                {
                                    targetDocument.Pages[(pageIndex + page)] = sourceDocument.Pages[page];
                                }
                                else
                                {
                                    targetDocument.Pages.Add(sourceDocument.Pages[page]);
                                }
                            }
                            break;
                    }
                }
                // SB(0, 0) is called before saving, after the stream may already have been read by
                // GO and the target load above.
                stream.SB(0, 0);
                targetDocument.saveDocument(stream.OB);
            }
        }

        /// <summary>
        /// The document properties of the XPS package, as the document loaded with no pages holds them.
        /// </summary>
        public override ImGearMetadataHead CO(FH stream, ImGearLoadOptions loadOptions)
        {
            using (ImGearXPSDocument document = new ImGearXPSDocument(stream.OB, 0, 0))
            {
                return document.Metadata;
            }
        }

        /// <summary>
        /// Writing metadata to XPS is not supported, so this always raises NOT_SUPPORTED.
        /// </summary>
        public override void EO(FH source, FH target, ImGearMetadataHead metadata)
        {
            ImGearException.ThrowError(ImGearErrorCodes.NOT_SUPPORTED, YEF.B(1));
        }
        #endregion

        #region Nested Types
        /// <summary>
        /// Options object carrying the two integer control parameter values registered by BQ.
        /// </summary>
        internal class SDF : CY
        {
            public int RD;
            public int SD;
            public SDF() { }

            /// <summary>
            /// Casts each parameter Value straight to int, so a non-integer value stored under
            /// either name throws InvalidCastException here.
            /// </summary>
            internal static SDF IF(ImGearControlParameters parameters)
            {
                SDF options = new SDF();
                {
                    options.RD = (int)parameters.GetByName(YEF.B(1)).Value;
                    options.SD = (int)parameters.GetByName(YEF.B(24)).Value;
                }
                return options;
            }
        }
        #endregion
    }

    /// <summary>
    /// One mapping entry linking an ImGear metadata format and tag to a WIC container format, a
    /// query string, and the format used for a nested child block. It also carries a read-only
    /// flag.
    /// </summary>
    internal class VDF
    {
        private string containerFormat;
        private string queryName;
        private int tag;
        private string childFormat;
        private bool readOnly;
        private ImGearMetadataFormats metadataFormat;

        public VDF(ImGearMetadataFormats metadataFormat, int tag, string containerFormat, string queryName, string childFormat, bool readOnly)
        {
            {
                this.tag = tag;
                this.containerFormat = containerFormat;
                this.queryName = queryName;
                this.childFormat = childFormat;
                this.metadataFormat = metadataFormat;
                this.readOnly = readOnly;
            }
        }

        /// <summary>
        /// Mappings built with this overload are writable.
        /// </summary>
        public VDF(ImGearMetadataFormats metadataFormat, int tag, string containerFormat, string queryName, string childFormat) : this(metadataFormat, tag, containerFormat, queryName, childFormat, false)
        {
        }
        public string G
        {
            get
            {
                return this.containerFormat;
            }
        }

        public ImGearMetadataFormats H
        {
            get
            {
                return this.metadataFormat;
            }
        }

        public bool I
        {
            get
            {
                return this.readOnly;
            }
        }

        /// <summary>
        /// Returns the explicit query name when it is not empty. Otherwise it builds one as
        /// YEF.B(225) + tag + YEF.B(244), which is the same wrapping that ReadQuery strips off when
        /// it parses a tag.
        /// </summary>
        public string J
        {
            get
            {
                if (this.queryName != string.Empty)
                    return this.queryName;
                else
                {
                    string query = YEF.B(225);
                    {
                        query += this.tag.ToString();
                        query += YEF.B(244);
                    }
                    return query;
                }
            }
        }

        public int K
        {
            get
            {
                return this.tag;
            }
        }

        public string L
        {
            get
            {
                return this.childFormat;
            }
        }
    }
    /// <summary>
    /// Converts between BitmapMetadata and ImGear metadata trees, using the VDF entries in A to map
    /// query strings to formats and tags.
    /// </summary>
    internal class WDF
    {
        /// <summary>
        /// Both lookups return the first match in list order, so with duplicate entries the earlier
        /// one wins.
        /// </summary>
        internal List<VDF> A;
        public WDF()
        {
            A = new List<VDF>();
        }

        /// <summary>
        /// Enumerating BitmapMetadata yields its query strings, and each one adds one leaf or
        /// subtree to tree. Grouping runs only after all queries of this block have been read,
        /// because it rebuilds the whole child list.
        /// </summary>
        public void B(BitmapMetadata metadata, ImGearMetadataTree tree)
        {
            foreach (string query in metadata)
            {
                this.ReadQuery(metadata, query, tree);
            }
            if (metadata.Format.CompareTo(YEF.B(247)) == 0)
            {
                GroupIptcRecords(tree);
            }
        }

        private void ReadQuery(BitmapMetadata metadata, string query, ImGearMetadataTree tree)
        {
            {
                // Queries whose value is null are skipped, so they produce no node at all.
                object value = metadata.GetQuery(query);
                if (value == null)
                    return;
                VDF mapping = this.FindMapping(metadata.Format, query);
                // With no mapping, the node falls back to format Unknown. Its tag is parsed from
                // the query only if the query contains YEF.B(256), and is 0 otherwise. int.Parse
                // throws if what remains after stripping is not a whole number.
                if (mapping == null)
                {
                    int tag = 0;
                    if (query.Contains(YEF.B(256)))
                    {
                        string tagText = query;
                        {
                            tagText = tagText.Replace(YEF.B(225), "");
                            tagText = tagText.Replace(YEF.B(244), "");
                        }
                        tag = int.Parse(tagText);
                    }
                    mapping = new VDF(ImGearMetadataFormats.Unknown, tag, "", "", "", false);
                }
                // A nested metadata block becomes a subtree with the mapping's format and tag,
                // filled by recursing into B, and so grouped too if its own format matches.
                if (value is BitmapMetadata)
                {
                    {
                        ImGearMetadataTree childTree = new ImGearMetadataTree(mapping.H, mapping.K);
                        this.B((BitmapMetadata)value, childTree);
                        tree.Children.Add(childTree);
                    }
                    return;
                }
                // The native type is taken before a blob is unwrapped, so blob values are typed
                // Undefined while their data is stored as the blob's value.
                ImGearNativeDataTypes nativeType = WDF.I(value);
                if (value is BitmapMetadataBlob)
                {
                    {
                        value = ((BitmapMetadataBlob)value).GetBlobValue();
                    }
                }
                tree.Children.Add(new ImGearMetadataLeaf(mapping.H, mapping.K, value, nativeType, mapping.I));
            }
        }

        /// <summary>
        /// Regroups a flat list of datasets into one IPTC subtree per record, keyed by the record
        /// tag derived from each node's format.
        /// </summary>
        private void GroupIptcRecords(ImGearMetadataTree tree)
        {
            ImGearMetadataTree records = new ImGearMetadataTree(ImGearMetadataFormats.Unknown, 0);
            {
                foreach (ImGearMetadataNode node in tree.Children)
                {
                    int recordTag = (int)this.GetIptcRecordTag(node.Format);
                    ImGearMetadataTree record = null;
                    // Subtrees are created on first sight of a record tag, so record order follows
                    // the first dataset of each record.
                    record = (ImGearMetadataTree)records.Children.LookUp(recordTag);
                    if (record == null)
                    {
                        record = new ImGearMetadataTree(ImGearMetadataFormats.IPTC, recordTag);
                        records.Children.Add(record);
                    }
                    // The tag-0 application-record dataset holds a 2-byte big-endian version,
                    // which is turned into a one-element U16 array: bytes {0x00, 0x04} become 4.
                    // This changes the original leaf before it is cloned.
                    if (node.Tag == 0)
                    {
                        if (node.Format == ImGearMetadataFormats.IPTCApplicationRecord)
                        {
                            short[] recordVersion = new short[1];
                            byte[] versionBytes = (byte[])((ImGearMetadataLeaf)node).Data;
                            {
                                recordVersion[0] = (short)(versionBytes[1] + (versionBytes[0]) * 256);
                                ((ImGearMetadataLeaf)node).Data = recordVersion;
                                ((ImGearMetadataLeaf)node).NativeType = ImGearNativeDataTypes.U16;
                            }
                        }
                    }
                    record.Children.Add((ImGearMetadataNode)node.Clone());
                }
                // The loop always takes index 0 because each move removes that entry, which moves
                // records back into tree while keeping their order.
                tree.Children.Clear();
                for (int count = records.Children.Count, index = 0; index < count; index++)
                {
                    ImGearMetadataTree record = (ImGearMetadataTree)records.Children[0];
                    {
                        records.Children.RemoveAt(0);
                        tree.Children.Add(record);
                    }
                }
            }
        }

        /// <summary>
        /// Formats that are not one of the six IPTC record formats map to Unknown, so their
        /// datasets all collect under a single Unknown record subtree.
        /// </summary>
        private ImGearIPTCRecordTags GetIptcRecordTag(ImGearMetadataFormats format)
        {
            switch (format)
            {
                case ImGearMetadataFormats.IPTCApplicationRecord:
                    return ImGearIPTCRecordTags.ApplicationRecord;
                case ImGearMetadataFormats.IPTCEnvelopeRecord:
                    return ImGearIPTCRecordTags.EnvelopeRecord;
                case ImGearMetadataFormats.IPTCNewsPhotoRecord:
                    return ImGearIPTCRecordTags.NewsPhotoRecord;
                case ImGearMetadataFormats.IPTCPreObjectDataRecord:
                    return ImGearIPTCRecordTags.PreObjectDataRecord;
                case ImGearMetadataFormats.IPTCObjectDataRecord:
                    return ImGearIPTCRecordTags.ObjectDataRecord;
                case ImGearMetadataFormats.IPTCPostObjectDataRecord:
                    return ImGearIPTCRecordTags.PostObjectDataRecord;
            }

            return ImGearIPTCRecordTags.Unknown;
        }

        /// <summary>
        /// The inverse of GroupIptcRecords: it lifts the datasets of every IPTC subtree into one
        /// flat list. Children that are not IPTC subtrees are not copied back after the Clear.
        /// </summary>
        private void FlattenIptcRecords(ImGearMetadataTree tree)
        {
            ImGearMetadataTree datasets = new ImGearMetadataTree(ImGearMetadataFormats.Unknown, 0);
            {
                foreach (ImGearMetadataNode node in tree.Children)
                {
                    if (node is ImGearMetadataTree)
                        if (node.Format == ImGearMetadataFormats.IPTC)
                            foreach (ImGearMetadataNode dataset in ((ImGearMetadataTree)node).Children)
                            {
                                // This converts the record version back to 2 big-endian bytes: 4
                                // becomes {0x00, 0x04}, and 258 becomes {0x01, 0x02}.
                                if (dataset.Tag == 0)
                                    if (dataset.Format == ImGearMetadataFormats.IPTCApplicationRecord)
                                    {
                                        short[] recordVersion = (short[])((ImGearMetadataLeaf)dataset).Data;
                                        byte[] versionBytes = new byte[2];
                                        {
                                            versionBytes[1] = (byte)((recordVersion[0]) % 256);
                                            versionBytes[0] = (byte)((recordVersion[0]) >> 8);
                                            ((ImGearMetadataLeaf)dataset).Data = versionBytes;
                                        }
                                    }
                                datasets.Children.Add((ImGearMetadataNode)dataset.Clone());
                            }
                }
                tree.Children.Clear();
                for (int count = datasets.Children.Count, index = 0; index < count; index++)
                {
                    ImGearMetadataNode dataset = (ImGearMetadataNode)datasets.Children[0];
                    {
                        datasets.Children.RemoveAt(0);
                        tree.Children.Add(dataset);
                    }
                }
            }
        }

        /// <summary>
        /// Writes tree into metadata under parentQuery, building each full query as parentQuery +
        /// mapping.J. Flattening changes the caller's tree in place before the loop.
        /// </summary>
        public void G(BitmapMetadata metadata, string parentQuery, string containerFormat, ImGearMetadataTree tree)
        {
            if (containerFormat.CompareTo(YEF.B(247)) == 0)
            {
                FlattenIptcRecords(tree);
            }
            foreach (ImGearMetadataNode node in tree.Children)
            {
                {
                    VDF mapping = this.H(containerFormat, node.Format, node.Tag);
                    // Nodes without a mapping for this container, format and tag are skipped,
                    // together with any subtree below them.
                    if (mapping != null)
                    {
                        string query = parentQuery;
                        {
                            query += mapping.J;
                            if (node is ImGearMetadataTree)
                            {
                                // A nested block of the mapping's child format is created first,
                                // with failures ignored, and the recursion then writes into it
                                // using the child format as the container.
                                BitmapMetadata childMetadata = new BitmapMetadata(mapping.L);
                                {
                                    try
                                    {
                                        metadata.SetQuery(query, childMetadata);
                                    }
                                    catch (Exception)
                                    {
                                    }
                                }
                                this.G(metadata, query, mapping.L, (ImGearMetadataTree)node);
                            }
                            else if (node is ImGearMetadataLeaf)
                            {
                                {
                                    try
                                    {
                                        // Read-only mappings are never written. If a write fails,
                                        // the query is set to null as a fallback, and any failure
                                        // of that is ignored too.
                                        if (!mapping.I)
                                        {
                                            metadata.SetQuery(query, ((ImGearMetadataLeaf)node).Data);
                                        }
                                    }
                                    catch (Exception)
                                    {
                                        try
                                        {
                                            metadata.SetQuery(query, null);
                                        }
                                        catch (Exception)
                                        {
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Matches on both container format and full query text, so a mapping without an explicit
        /// query name matches only the query that J generates from its tag.
        /// </summary>
        private VDF FindMapping(string containerFormat, string query)
        {
            foreach (var mapping in this.A)
            {
                {
                    if (containerFormat.Equals(mapping.G))
                        if (query.Equals(mapping.J))
                            return mapping;
                }
            }
            return null;
        }

        /// <summary>
        /// Reverse lookup used when writing, which needs tag, container format and metadata format
        /// to match together.
        /// </summary>
        internal VDF H(string containerFormat, ImGearMetadataFormats format, int tag)
        {
            foreach (var mapping in this.A)
            {
                {
                    if (mapping.K == tag)
                    {
                        if (mapping.G.Equals(containerFormat))
                            if (mapping.H == format)
                                return mapping;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Maps the CLR type of a query value to an ImGear native type, checking in this order.
        /// Both byte arrays and blobs become Undefined, and any other type becomes Unknown.
        /// </summary>
        protected internal static ImGearNativeDataTypes I(object value)
        {
            {
                if (value is string)
                {
                    return ImGearNativeDataTypes.Char8;
                }
                else if (value is ushort)
                {
                    return ImGearNativeDataTypes.U16;
                }
                else if (value is uint)
                {
                    return ImGearNativeDataTypes.U32;
                }
                else if (value is short)
                {
                    return ImGearNativeDataTypes.S16;
                }
                else if (value is int)
                {
                    return ImGearNativeDataTypes.S32;
                }
                else if (value is byte[])
                {
                    return ImGearNativeDataTypes.Undefined;
                }
                else if (value is float)
                {
                    return ImGearNativeDataTypes.Float;
                }
                else if (value is BitmapMetadataBlob)
                {
                    return ImGearNativeDataTypes.Undefined;
                }
                return ImGearNativeDataTypes.Unknown;
            }
        }
    }
}
