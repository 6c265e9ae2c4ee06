/*
 * Converts metadata both ways between WPF BitmapMetadata and the ImGear metadata tree by looking
 * up each entry in ExchangeTable, which pairs a container format and query name with an ImGear
 * format type and tag id. Reading walks every query of a BitmapMetadata, turns nested blocks into
 * subtrees by recursion and values into leaves. Writing walks a tree and issues SetQuery calls,
 * recursing into folders with the query path extended. For TIFF, reading regroups the top-level
 * nodes into IPTC folders by record, and writing first flattens those folders back, converting the
 * record-number value between two big-endian bytes and a short. ExchangeTable starts empty; with
 * no entries, reading still builds nodes under placeholder entries and writing skips every node.
 */
using System.Collections.Generic;
using ImageGear.Core.WPFIntegration;
using ImageGear.Formats;
using ImageGear.Core;
using System.Windows.Media.Imaging;
using System.Windows;

namespace ImageGear.Core.WPFIntegration
{
    internal class ImGearMetadataProcessor
    {
        /// <summary>
        /// Both FindExchangeEntry overloads search this list front to back, so when two entries
        /// match, the earlier one wins. FormatSourceName holds the container format in both
        /// directions: the BitmapMetadata format when reading, and the destination format when
        /// writing.
        /// </summary>
        internal List<ImGearMetadataExchange> ExchangeTable;

        public ImGearMetadataProcessor()
        {
            ExchangeTable = new List<ImGearMetadataExchange>();
        }

        /// <summary>
        /// Appends to destMeta one node per query name that BitmapMetadata enumerates, in
        /// enumeration order, and keeps the children destMeta already has. Each nested block
        /// recurses back here, so the TIFF regrouping below runs at every level whose own Format is
        /// TIFF, not only at the root.
        /// </summary>
        public void ReadMetadataFromBitmap(System.Windows.Media.Imaging.BitmapMetadata metadata, ImGearMetadataTree destMeta)
        {
            foreach (string location in metadata)
            {
                string query = location;
                ReadMetadataNode(metadata, query, destMeta);
            }

            //As we put different metadata types to the same tag, we may need the adjust the tree structure
            //so we got all the cild items of one type in one tree, 
            //otherwise we may lose such data.
            if (metadata.Format.CompareTo(ImGearFormatsNames.TIFF) == 0)
            {
                ReformatTiffTree(destMeta);
            }
        }

        private void ReadMetadataNode(BitmapMetadata metadata, string query, ImGearMetadataTree destMeta)
        {
            // A query whose value reads as null adds nothing to the tree.
            object readValue = (object)metadata.GetQuery(query);
            if (readValue == null)
                return;

            //find appropriate format and tag
            ImGearMetadataExchange exchange = FindExchangeEntry(metadata.Format, query);

            if (exchange == null) //unknown format type, we got it from tag
            {
                int tag = 0;
                // For IPTC queries the tag number is the text left after removing IPTC_PREFIX and
                // DATA. Int32.Parse throws FormatException if anything else remains, and that
                // exception is not caught here. Other unmatched queries keep tag 0.
                if (query.Contains(ImGearFormatsNames.IPTC_INFO)) //IPTC different tags are hierary to IPTC directory
                {
                    string token = query;
                    token = token.Replace(ImGearFormatsNames.IPTC_PREFIX, "");
                    token = token.Replace(ImGearFormatsNames.DATA, "");
                    tag = System.Int32.Parse(token);
                }

                // The placeholder entry is built from the parsed tag, with its other fields zero,
                // empty or false.
                exchange = new ImGearMetadataExchange(0, tag, "", "", "", false); 
            }

            // Nested metadata blocks become subtrees and any other value becomes a leaf. For a
            // leaf, the native type is taken before a BitmapMetadataBlob is unwrapped, so blob
            // values are always tagged arrayOfBytesType whatever GetBlobValue returns.
            if (readValue is BitmapMetadata)
            {
                // The subtree takes its type and tag from the exchange entry and is filled by the
                // recursion before it is appended.
                ImGearMetadataTree subTree = new ImGearMetadataTree(exchange.TagDestType, exchange.TagDestId);

                // Recursive call for metadata folders.
                ReadMetadataFromBitmap((BitmapMetadata)readValue, subTree);
                destMeta.Children.Add(subTree);
            }
            else
            {
                //recognize native type
                ImGearNativeDataTypes nativeType = GetNativeTypes(readValue);

                //XMP/MD value comes as BitmapMetadataBlob type, use special path to get data
                //in native type
                if (readValue is System.Windows.Media.Imaging.BitmapMetadataBlob)
                    readValue = ((System.Windows.Media.Imaging.BitmapMetadataBlob)readValue).GetBlobValue();

                //add this leaf into tree
                destMeta.Children.Add(new ImGearMetadataLeaf(exchange.TagDestType, exchange.TagDestId, readValue, nativeType, exchange.IsPropertyItem));
            }
        }

        /// <summary>
        /// Rebuilds destMeta so that its only children are IPTC folders, one per distinct record
        /// tag from GetIPTCRecordByFormat, in the order each tag is first met. Each original child
        /// is cloned into the folder for its format. Nodes whose format is outside that switch all
        /// share the UnknownTag folder.
        /// </summary>
        private void ReformatTiffTree(ImGearMetadataTree destMeta)
        {
            ImGearMetadataTree newMeta = new ImGearMetadataTree(ImGearMetadataFormats.ROOT, 0);

            //make sure we have all IPTC tags in IPTC folder
            foreach (ImGearMetadataNode node in destMeta.Children)
            {
                int newTag = (int)GetIPTCRecordByFormat(node.Format);

                ImGearMetadataTree iptcMeta = null;
                // Folders are looked up by record tag, so a later node of the same format reuses
                // the folder made for the first one.
                iptcMeta = (ImGearMetadataTree)newMeta.Children.LookUp(newTag);
                if (iptcMeta == null)
                {
                    iptcMeta = new ImGearMetadataTree(ImGearMetadataFormats.IPTC, newTag);
                    newMeta.Children.Add(iptcMeta);
                }

                // The record-number leaf (IPTC3, tag 0) must hold a byte array of at least two
                // bytes, read big-endian. It is cast to a leaf and changed in place before
                // cloning, so both the clone and the original carry the short. The short cast
                // wraps values above 32767, so bytes {128, 0} give -32768.
                if ((node.Tag == 0) && (node.Format == ImGearMetadataFormats.IPTC3))
                {
                    //fix record number, convert it to ushort
                    short[] newValue = new short[1];
                    byte[] b = (byte[])((ImGearMetadataLeaf)node).Data;
                    // Example: bytes {1, 2} give 2 + 1 * 256 = 258.
                    newValue[0] = (short)(b[1] + b[0] * 256);
                    ((ImGearMetadataLeaf)node).Data = newValue;
                    ((ImGearMetadataLeaf)node).NativeType = ImGearNativeDataTypes.ushortType;
                }

                iptcMeta.Children.Add((ImGearMetadataNode)node.Clone());
            }

            //clear tree
            destMeta.Children.Clear();
            // Folders are moved one at a time from the front of newMeta, each removed there before
            // it is added to destMeta, which keeps their first-met order.
            int datasetCount = newMeta.Children.Count;

            //refill tree
            for (int i = 0; i < datasetCount; i++)
            {
                ImGearMetadataTree node = (ImGearMetadataTree)newMeta.Children[0];
                newMeta.Children.RemoveAt(0);
                destMeta.Children.Add(node);
            }
        }

        /// <summary>
        /// Maps an IPTC-related metadata format to the record tag used as its folder id; any other
        /// format gives UnknownTag.
        /// </summary>
        private ImGearIPTCRecordTags GetIPTCRecordByFormat(ImGearMetadataFormats format)
        {
            switch (format)
            {
                case ImGearMetadataFormats.IPTC3:
                    return ImGearIPTCRecordTags.RecordNumberData;
                case ImGearMetadataFormats.IPTC2:
                    return ImGearIPTCRecordTags.Information;
                case ImGearMetadataFormats.ID:
                    return ImGearIPTCRecordTags.Digital;
                case ImGearMetadataFormats.PR:
                    return ImGearIPTCRecordTags.PreObject;
                case ImGearMetadataFormats.OD:
                    return ImGearIPTCRecordTags.ObjectData;
                case ImGearMetadataFormats.POD:
                    return ImGearIPTCRecordTags.PostObject;
                default:
                    return ImGearIPTCRecordTags.UnknownTag;
            }
        }

        /// <summary>
        /// Inverse of ReformatTiffTree, used before writing TIFF. Replaces the children of destMeta
        /// with clones of every child of its IPTC-format folders, in order, and drops top-level
        /// leaves and folders of any other format. The tree is changed in place, so the caller's
        /// tree stays flattened after writing.
        /// </summary>
        private void FixIPTCRecordTypes(ImGearMetadataTree destMeta)
        {
            ImGearMetadataTree newMeta = new ImGearMetadataTree(ImGearMetadataFormats.ROOT, 0);

            //make sure we have all IPTC tags in IPTC folder
            foreach (ImGearMetadataNode node in destMeta.Children)
            {
                //check every folder
                if(node is ImGearMetadataTree)
                {
                    if(node.Format == ImGearMetadataFormats.IPTC)
                    {
                        //find RecordNumberData node
                        foreach (ImGearMetadataNode node1 in ((ImGearMetadataTree)node).Children)
                        {
                            // Here the record-number leaf must hold a short array, as
                            // ReformatTiffTree leaves it, and it is turned back into two
                            // big-endian bytes before cloning.
                            if ((node1.Tag == 0) && (node1.Format == ImGearMetadataFormats.IPTC3))
                            {
                                //fix record number, convert it back to byte[]
                                short[] b = (short[])((ImGearMetadataLeaf)node1).Data;
                                byte[] newValue = new byte[2];
                                // Example: 258 gives a low byte of 258 % 256 = 2 and a high byte
                                // of 258 >> 8 = 1.
                                newValue[1] = (byte)(b[0] % 256);                                
                                newValue[0] = (byte)(b[0] >> 8);
                                ((ImGearMetadataLeaf)node1).Data = newValue;
                            }

                            newMeta.Children.Add((ImGearMetadataNode)node1.Clone());
                        }
                    }
                }
            }

            //clear tree
            destMeta.Children.Clear();
            // Uses the same front-removal move as ReformatTiffTree, but here the moved nodes are
            // the flattened datasets rather than folders.
            int datasetCount = newMeta.Children.Count;

            //refill tree
            for (int i = 0; i < datasetCount; i++)
            {
                ImGearMetadataNode node = (ImGearMetadataNode)newMeta.Children[0];
                newMeta.Children.RemoveAt(0);
                destMeta.Children.Add(node);
            }
        }

        /// <summary>
        /// Writes each child of srcTree under destQuery, where destFormat is the container format
        /// used to match exchange entries at this level; nodes without an entry are skipped. For
        /// TIFF, the tree is first flattened in place, and this happens again at any nested level
        /// whose FormatDestName is TIFF.
        /// </summary>
        public void WriteMetadataToBitmap(System.Windows.Media.Imaging.BitmapMetadata destMetadata,
            string destQuery, string destFormat, ImGearMetadataTree srcTree)
        {
            if (destFormat.CompareTo(ImGearFormatsNames.TIFF) == 0)
            {
                FixIPTCRecordTypes(srcTree);
            }

            foreach (ImGearMetadataNode node in srcTree.Children)
            {
                //find entry and do not add nodes w/o xmp analog
                ImGearMetadataExchange exchange = FindExchangeEntry(destFormat, node.Format, node.Tag);

                if (exchange != null)
                {
                    string fullDestQuery = destQuery;

                    // TagDestName is appended as it is, with no separator added between the two
                    // parts.
                    fullDestQuery += exchange.TagDestName;

                    //if tree - process it, else - just add it
                    if (node is ImGearMetadataTree)
                    {
                        //Tree could be empty, but we must fill it up
                        BitmapMetadata folderBitmapData = new BitmapMetadata(exchange.FormatDestName);

                        // A failure to set the folder is ignored. Its children are still written
                        // beneath fullDestQuery, with the entry's FormatDestName as their
                        // container format.
                        try
                        {
                            destMetadata.SetQuery(fullDestQuery, folderBitmapData);
                        }
                        catch (System.Exception exp)
                        {
                            string msg = exp.Message;
                        }

                        //Recursive call for Metadata folders.
                        WriteMetadataToBitmap(destMetadata, fullDestQuery, exchange.FormatDestName, (ImGearMetadataTree)node);
                    }
                    else if (node is ImGearMetadataLeaf) //Metadata fild
                    {
                        // On failure null is written at the query instead. An exception from that
                        // second SetQuery is ignored.
                        try
                        {
                            //ignore settings for MD and XMP
                            if (!exchange.IsPropertyItem)
                                destMetadata.SetQuery(fullDestQuery, ((ImGearMetadataLeaf)node).Data);
                        }
                        catch(System.Exception exp)
                        {
                            string msg = exp.Message;

                            try
                            {
                                destMetadata.SetQuery(fullDestQuery, null);
                            }
                            catch (System.Exception)
                            {
                            }
                        }
                    };
                }
            }
        }

        /// <summary>
        /// Lookup for reading: matches the container format and a TagDestName equal to the whole
        /// query string, both compared case-sensitively. Returns null when nothing matches.
        /// </summary>
        private ImGearMetadataExchange FindExchangeEntry(string format, string query)
        {
            foreach (ImGearMetadataExchange entry in ExchangeTable)
            {
                if (format.Equals(entry.FormatSourceName) && query.Equals(entry.TagDestName))
                    return entry;
            }

            return null;
        }

        /// <summary>
        /// Lookup for writing: matches the node's tag and format type against TagDestId and
        /// TagDestType among the entries for destFormat. Null means the node has no counterpart in
        /// that format.
        /// </summary>
        internal ImGearMetadataExchange FindExchangeEntry(string destFormat, ImGearMetadataFormats srcFormat, int tagId)
        {
            foreach (ImGearMetadataExchange entry in ExchangeTable)
            {
                //Match MetadataFolder Type only if they are in the same Format family
                // To avoid collision with "Format-Specific" Metadata Folder types.
                if ((entry.TagDestId == tagId) && (entry.FormatSourceName.Equals(destFormat)) && (entry.TagDestType == srcFormat))
                {
                    return entry;
                }
            }

            return null;
        }

        /// <summary>
        /// Maps the runtime type of a read value to an ImGear native type. Any other type, such as
        /// long, double or a ushort array, gives unknowType.
        /// </summary>
        protected internal static ImGearNativeDataTypes GetNativeTypes(object data)
        {
            if (data is System.String)
                return ImGearNativeDataTypes.stringType;
            else if (data is System.UInt16)
                return ImGearNativeDataTypes.ushortType;
            else if (data is System.UInt32)
                return ImGearNativeDataTypes.uintType;
            else if (data is System.Int16)
                return ImGearNativeDataTypes.shortType;
            else if (data is System.Int32)
                return ImGearNativeDataTypes.intType;
            else if (data is System.Byte[])
                return ImGearNativeDataTypes.arrayOfBytesType;
            else if (data is System.Single)
                return ImGearNativeDataTypes.floatType;
            else if (data is System.Windows.Media.Imaging.BitmapMetadataBlob)
                return ImGearNativeDataTypes.arrayOfBytesType;
            else
                return ImGearNativeDataTypes.unknowType;
            
        }
    }
}
