/*
 * Parses XMP packets (RDF/XML) from a stream into an ImGearMetadataTree, writes such a tree back
 * out as XMP bytes, and finds, replaces or removes the XMP subtree inside the metadata tree of a
 * TIFF, PDF, PS, Photoshop, JPEG, PNG, GIF, SPIFF or DPX file. Reading runs O → ReadGlobals →
 * ReadDescription → ReadProperty → ReadNode, and ReadNode recurses through ReadContainer,
 * ReadListItems and ReadStructField for arrays and structs. Namespace prefixes travel as a
 * NameSpaceList used as a scope stack: each level pushes the declarations it sees and removes them
 * afterwards, and ReadNode works on a copy. The tree built has one NameSpace child per namespace
 * URI, each holding an Alias tree of Li properties and a NameSpaceDecl prefix/URI pair; GB →
 * WritePacket → WriteNameSpace walks that same shape to emit XML. The remaining internal helpers
 * copy TIFF, EXIF and file-format values into the matching XMP properties.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using ImageGear.Core;
using A;
namespace ImageGear.Formats
{
    /// <summary>
    /// Holds only static members; the private constructor below blocks instances, so all state
    /// lives in the trees and readers passed in.
    /// </summary>
    internal class HSB
    {
        /// <summary>
        /// One prefix-to-URI binding, such as key "dc" with the URI from xmlns:dc. As a struct it
        /// gets field-by-field equality, so List.Remove in the pop loops removes a pair only when
        /// both key and value match.
        /// </summary>
        struct NameSpacePair
        {
            public string Key;
            public string Value;
            public NameSpacePair(string key, string value)
            {
                Key = key;
                Value = value;
            }
        }
        /// <summary>
        /// Ordered list of bindings used as a scope stack. Readers append declarations on entry and
        /// remove the same pairs on exit, so its contents at any point are the bindings visible at
        /// that depth.
        /// </summary>
        class NameSpaceList : List<NameSpacePair>
        {
            public NameSpaceList()
            { }
            /// <summary>
            /// Scans from index 0 and returns the URI of the first pair whose key matches, or null
            /// when none does. Because the scan starts at the front, a prefix bound twice resolves
            /// to the earlier binding. Passing null, which GetPrefix returns for unprefixed names,
            /// matches nothing, since every stored key is the substring after "xmlns:" and so is
            /// never null.
            /// </summary>
            public string Find(string key)
            {
                string value = null;

                for (int i = 0; i < Count; i++)
                {
                    NameSpacePair pair = this[i];
                    if (pair.Key == key)
                    {
                        value = this[i].Value;
                        break;
                    }
                }

                return value;
            }

            /// <summary>
            /// Shallow copy: the pairs are structs, so later Add or Remove calls on the copy leave
            /// this list unchanged. ReadNode and WritePropertyContent rely on this to add
            /// element-local declarations without leaking them to siblings.
            /// </summary>
            public NameSpaceList Copy()
            {
                NameSpaceList other = new NameSpaceList();
                foreach (NameSpacePair pair in this)
                {
                    other.Add(pair);
                }
                return other;
            }
        }
        const string RdfNamespace = "http://www.w3.org/1999/02/22-rdf-syntax-ns#";
        const string RdfPrefix = "rdf";
        const string RdfName = "RDF";
        const string DescriptionName = "Description";
        const string XmlPrefix = "xml";
        const string XmlnsPrefix = "xmlns";
        /// <summary>
        /// Name given to the XMP packet node whenever a Set…Xmp method or GC stores a tree into a
        /// format's metadata.
        /// </summary>
        const string XmpDataName = "XMP Data";
        private HSB()
        { }
        /// <summary>
        /// Byte table written as the file-ID leaf of the SPIFF and DPX blocks built in SetBlockXmp.
        /// </summary>
        internal static byte[] H = new byte[] { 0xBE, 0x7A, 0xCF, 0xCB, 0x97, 0xa9, 0x42, 0xE8, 0x9C, 0x71, 0x99, 0x94, 0x91, 0xE3, 0xAF, 0xAC };
        /// <summary>
        /// Starting to read of a XMP data block is here
        /// </summary>
        /// <param name="stream"></param>
        public static void I(Stream stream)
        {
            // XmlReader.Create over a stream with default settings leaves the stream open, so
            // disposing the reader here does not close the caller's stream.
            using (XmlReader reader = XmlReader.Create(stream))
            {
                // Traverses the whole document; nothing is built or returned.
                WalkNodes(reader);
            }
        }
        /// <summary>
        ///  Make a pass over the node hierarchy with no action
        /// </summary>
        /// <param name="reader"></param>
        private static void WalkNodes(XmlReader reader)
        {
            // Each top-level element goes to WalkElement, which reads on past that element's
            // children before control returns here.
            while (reader.Read())
            {
                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:
                        WalkElement(reader);
                        break;
                    case XmlNodeType.EndElement:
                        break;
                    default:
                        break;
                }
            }
        }
        /// <summary>
        /// recurse entries and attributes in the elements node tree
        /// </summary>
        /// <param name="reader"></param>
        private static void WalkElement(XmlReader reader)
        {
            bool endElement = false;

            // Attributes are visited first, while the reader still sits on the element's start
            // tag.
            PrintElement(reader);

            while (reader.Read() & !endElement)
            {
                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:
                        // Nested elements recurse, so the EndElement that sets the flag below
                        // belongs to this element and not to a child.
                        WalkElement(reader);
                        break;
                    case XmlNodeType.EndElement:
                        endElement = true;
                        break;
                }
            }
        }
        private static void PrintElement(XmlReader reader)
        {
            // Attribute traversal moves the reader off the element node; MoveToElement afterwards
            // puts it back so the caller's next Read continues from the element.
            if (reader.HasAttributes)
            {
                reader.MoveToFirstAttribute();
                bool hasNext;
                do
                {
                    PrintAttribute(reader);
                    hasNext = reader.MoveToNextAttribute();
                } while (hasNext);

                bool status = reader.MoveToElement();
            }
        }

        private static void PrintAttribute(XmlReader reader)
        {
        }

        private static void SkipToEnd(XmlReader reader)
        {
            bool read;
            do
            {
                read = reader.Read();
            } while (read);
        }
        /// <summary>
        /// Get the meta data from the stream
        /// </summary>
        /// <param name="stream"></param>
        public static ImGearMetadataTree O(Stream stream)
        {
            // The tree is returned even when parsing fails: an ImGearException or XmlException
            // message, prefixed with "XMP: ", goes to ImGearWarning.D with ERR_FILE_CORRUPTED, and
            // any properties built before the failure stay in the result.
            ImGearMetadataTree meta = new ImGearMetadataTree();
            // Starts empty; the descent below adds namespace bindings as it meets them.
            NameSpaceList globals = new NameSpaceList();
            try
            {
                using (XmlReader reader = XmlReader.Create(stream))
                {
                    ReadGlobals(reader, meta, globals);
                }
            }
            catch (ImGearException exc)
            {
                ImGearWarning.D(ImGearErrorCodes.ERR_FILE_CORRUPTED, "XMP: " + exc.Message);
            }
            catch (XmlException exc)
            {
                ImGearWarning.D(ImGearErrorCodes.ERR_FILE_CORRUPTED, "XMP: " + exc.Message);
            }
            return meta;
        }

        /// <summary>
        /// Adds a binding only when the reader is positioned on an attribute node whose name starts
        /// with "xmlns:". For xmlns:xmp="…" the key is "xmp", the text after the colon, and the
        /// value is the attribute's URI.
        /// </summary>
        private static void CollectNameSpace(XmlReader reader, NameSpaceList attributesList)
        {
            if (reader.NodeType == XmlNodeType.Attribute)
            {
                if (reader.Name.StartsWith("xmlns:"))
                {
                    attributesList.Add(new NameSpacePair(reader.Name.Substring("xmlns:".Length), reader.Value));
                }
            }
        }

        /// <summary>
        /// Finds the rdf:RDF element by descending through wrapper elements. It first skips
        /// non-element nodes such as a declaration, processing instructions or whitespace. If the
        /// first element is rdf:RDF, every rdf:Description under it is read; otherwise the method
        /// recurses into that element's subtree. For &lt;x:xmpmeta&gt;&lt;rdf:RDF&gt;…, the first
        /// call lands on x:xmpmeta and the recursive call finds rdf:RDF.
        /// </summary>
        private static void ReadGlobals(XmlReader reader, ImGearMetadataTree itemTree, NameSpaceList attributesList)
        {
            NameSpaceList postAttributes = new NameSpaceList();

            while (reader.Read() && reader.NodeType != XmlNodeType.Element)
            {
                CollectNameSpace(reader, postAttributes);
            }
            // Reaching end of input without an element means no XMP body; the ImGearException
            // raised here is caught in O.
            if (reader.EOF)
            {
                //Below is case for test files with errors
                ImGearException.ThrowError(ImGearErrorCodes.ERR_FILE_CORRUPTED, "Can't load XMP globals.");
            }
            // Bindings found above become visible to everything read below this level until the
            // pop loop at the end.
            attributesList.AddRange(postAttributes);

            // Matches the literal qualified name, so the element is recognised only when its
            // prefix is exactly "rdf".
            if (reader.Name == "rdf:RDF")
            {
                // Go up one stream level for RDF elements
                using (XmlReader tmpReader = reader.ReadSubtree())
                {
                    // A subtree reader starts before its root, so this Read positions it on
                    // rdf:RDF itself. ReadDescription then returns true while nodes remain, and
                    // the loop reads one description per pass.
                    bool status = tmpReader.Read();
                    while (ReadDescription(tmpReader, itemTree, attributesList)) ;
                }
            }
            else
            {
                // Disposing a subtree reader leaves the parent reader on the end tag of that
                // element, so both branches leave the caller's reader just past the element they
                // consumed.
                using (XmlReader subReader = reader.ReadSubtree())
                {
                    // This Read lands on the wrapper element itself; the recursive call's own skip
                    // loop then moves past it to the first element inside.
                    subReader.Read();
                    ReadGlobals(subReader, itemTree, attributesList);
                }
            }

            // pop our local variables off the evolving attributeList stack
            foreach (NameSpacePair fr in postAttributes)
            {
                // Removes the same pairs added at 195, restoring the list to what the caller
                // passed in.
                attributesList.Remove(fr);
            }
        }

        private static void ReadRdf(XmlReader reader, ImGearMetadataTree itemTree, NameSpaceList attributesList)
        {
            bool result = false;
            do
            {
                result = reader.Read();
                if (!result) break;
            } while (reader.Name != "rdf:RDF");

            if (!result)
            {
                //Below is case for test files with errors
                ImGearException.ThrowError(ImGearErrorCodes.ERR_FILE_CORRUPTED, "Can't load XMP globals.");
            }

            // Go up one stream level for RDF elements
            using (XmlReader tmpReader = reader.ReadSubtree())
            {
                tmpReader.Read();
                bool status;
                do
                {
                    status = ReadDescription(tmpReader, itemTree, attributesList);
                } while (status);
            }
        }

        /// <summary>
        /// Reads one rdf:Description and returns reader.Read(), which is false once the enclosing
        /// subtree is exhausted, so the caller's loop stops there. It advances node by node until
        /// the reader's name is rdf:Description. If the input runs out first, nothing is added and
        /// the final Read reports the end.
        /// </summary>
        private static bool ReadDescription(XmlReader reader, ImGearMetadataTree itemTree, NameSpaceList attributesList)
        {
            // Maintain a list for variables as we recurse
            NameSpaceList postAttributes = new NameSpaceList();

            // peek till we get to where we want to be
            bool read = true;
            while (read && reader.Name != "rdf:Description")
            {
                // Bindings collected while peeking are pushed only when a Description is actually
                // found.
                CollectNameSpace(reader, postAttributes);
                read = reader.Read();
            }
            if (read) // Have rdf:Description element
            {
                // These pairs are removed again at 317. The xmlns: declarations on the Description
                // element itself, added at 282, are not in postAttributes and so stay in
                // attributesList after this method returns.
                attributesList.AddRange(postAttributes);

                // check all the elements attributes to Add to the chain
                string nameSpace = null;
                string prefix = null;

                // Attributes on the Description are properties in attribute form. For
                // xmp:Rating="3" with xmp already bound, AddAttributeValue creates an Li named
                // "xmp:Rating" holding a Value leaf "3". Attributes are handled in document order,
                // so a property attribute that comes before its own xmlns: declaration is dropped
                // because its prefix is not yet known.
                if (reader.HasAttributes)
                {
                    reader.MoveToFirstAttribute();
                    do
                    {
                        if (reader.Name == "rdf:about")
                        {
                            // the subject is not kept
                        }
                        else if (reader.Name.StartsWith("xmlns:"))
                        {
                            prefix = reader.Name.Substring("xmlns:".Length);
                            nameSpace = reader.Value;
                            attributesList.Add(new NameSpacePair(prefix, nameSpace));
                        }
                        else
                        {
                            string name = reader.Name;
                            // GetPrefix gives null for unprefixed names, and Find(null) matches
                            // nothing, so unprefixed attributes are ignored.
                            string reduced = GetPrefix(name);
                            // only check names we might know
                            if (attributesList.Find(reduced) != null)
                            {
                                // can generate multiple meta tags per call
                                AddAttributeValue(itemTree, name, reader.Value, attributesList);
                            }
                        }
                    } while (reader.MoveToNextAttribute());
                    // Returns from the attribute nodes to the element so the Read calls below move
                    // through its content.
                    bool status = reader.MoveToElement();
                }

                // Skips the text and whitespace between the Description start tag and its first
                // property element.
                while (read && reader.NodeType != XmlNodeType.Element)
                {
                    read = reader.Read();
                }
                // The subtree covers the first property element only; ReadProperty returns
                // reader.Read() on the subtree reader, so the loop stops when that element's
                // subtree is done.
                if (read)
                    using (XmlReader tmpReader = reader.ReadSubtree())
                    {
                        // Positions the subtree reader on the property element before ReadProperty
                        // inspects it.
                        bool status = tmpReader.Read(); // peek to see
                        bool status2;
                        do
                        {
                            status2 = ReadProperty(tmpReader, itemTree, attributesList);
                        } while (status2);
                    }

                // pop our local variables off the evolving attributesList stack
                foreach (NameSpacePair fr in postAttributes)
                {
                    bool status = attributesList.Remove(fr);
                }
            }
            // Steps past the current node so the caller's next call starts its search from fresh
            // input.
            return reader.Read();
        }
        /// <summary>
        /// Gets or creates the Li node for one property and returns it, or returns null when the
        /// name's prefix has no binding in scope. The prefix resolves to a URI; the root child
        /// whose Name equals that URI is reused, or CreateNameSpace builds one. Any existing entry
        /// under the same name is removed before the new Li is added, so a property read twice
        /// keeps only its last value. Example: "dc:title" with dc bound gives an Li named
        /// "dc:title" inside the dc namespace's Alias tree.
        /// </summary>
        private static ImGearMetadataTree AddProperty(ImGearMetadataTree itemTree, string name, NameSpaceList attributesList)
        {
            string key = GetPrefix(name);
            string nameSpaceValue = attributesList.Find(key);
            if (nameSpaceValue == null)
                return null; // Attribute not wanted

            // Have the nameSpace URI if still here
            ImGearMetadataTree nameSapceTree = null;
            // Namespace trees are matched by URI, not by prefix, so two prefixes bound to one URI
            // share a namespace tree.
            for (int ndx = 0; ndx < itemTree.Children.Count; ndx++)
            {
                if (itemTree.Children[ndx].Name == nameSpaceValue)
                {
                    nameSapceTree = itemTree.Children[ndx] as ImGearMetadataTree;
                    break;
                }
            }
            if (nameSapceTree == null)
            {
                // The namespace tree records the prefix seen at the first property; later
                // properties with a different prefix for the same URI reuse it.
                nameSapceTree = CreateNameSpace(key, nameSpaceValue);
                itemTree.Children.Add(nameSapceTree);
            }
            // CreateNameSpace always adds an Alias child, and the writer reads properties only
            // from there, which is why new properties go under it.
            ImGearMetadataTree itemsTree = nameSapceTree.Children.M(ImGearXMPTagIDs.Alias);
            itemsTree.Children.Remove(name);
            ImGearMetadataTree li = new ImGearMetadataTree(ImGearMetadataFormats.XMP, (int)ImGearXMPTagIDs.Li, name);
            int attribIndx = itemsTree.Children.Add(li);
            return li;
        }
        /// <summary>
        /// Builds the per-namespace tree WriteNameSpace expects: Name set to the URI, an Alias tree
        /// for properties, an empty-string DefaultValue leaf, and a NameSpaceDecl from U. The
        /// writer's QB looks up that NameSpaceDecl to map the tree's URI name back to a prefix.
        /// </summary>
        private static ImGearMetadataTree CreateNameSpace(string key, string nameSpaceValue)
        {
            ImGearMetadataTree nameSpace = new ImGearMetadataTree(ImGearMetadataFormats.XMP, (int)ImGearXMPTagIDs.NameSpace, nameSpaceValue);
            ImGearMetadataTree items = new ImGearMetadataTree(ImGearMetadataFormats.XMP, (int)ImGearXMPTagIDs.Alias);
            nameSpace.Children.Add(items);
            ImGearMetadataLeaf data = new ImGearMetadataLeaf(ImGearMetadataFormats.XMP, (int)ImGearXMPTagIDs.DefaultValue, "", ImGearNativeDataTypes.STRING, false);
            int attribIndx = nameSpace.Children.AddOrdered(data);

            // Without this declaration, QB would find no prefix for the URI and WriteNameSpace
            // would emit none of this namespace's properties.
            U(nameSpace, key, nameSpaceValue);

            return nameSpace;
        }

        /// <summary>
        /// Add data to the metadata tree
        /// </summary>
        /// <param name="itemTree"></param>
        /// <param name="wellKnown"></param>
        /// <param name="url"></param>
        internal static void U(ImGearMetadataTree itemTree, string wellKnown, string url)
        {
            ImGearMetadataTree nameSapceDecl = new ImGearMetadataTree(ImGearMetadataFormats.XMP, (int)ImGearXMPTagIDs.NameSpaceDecl);
            int index = itemTree.Children.AddOrdered(nameSapceDecl);

            ImGearMetadataLeaf prefix = new ImGearMetadataLeaf(ImGearMetadataFormats.XMP, (int)ImGearXMPTagIDs.NameSpacePrefix, wellKnown, ImGearNativeDataTypes.STRING, false);
            nameSapceDecl.Children.AddOrdered(prefix);

            prefix = new ImGearMetadataLeaf(ImGearMetadataFormats.XMP, (int)ImGearXMPTagIDs.NameSpaceURI, url, ImGearNativeDataTypes.STRING, false);
            index = nameSapceDecl.Children.AddOrdered(prefix);
        }

        /// <summary>
        /// A simple attribute-form property: the raw attribute text becomes a single Value leaf
        /// under the new Li. When the prefix is unbound, AddProperty returns null and nothing is
        /// added.
        /// </summary>
        private static void AddAttributeValue(ImGearMetadataTree itemTree, string name, string readValue, NameSpaceList nsObjects)
        {
            ImGearMetadataTree li = AddProperty(itemTree, name, nsObjects);
            if (li != null)
            {
                ImGearMetadataLeaf value = new ImGearMetadataLeaf(ImGearMetadataFormats.XMP, (int)ImGearXMPTagIDs.Value, readValue, ImGearNativeDataTypes.STRING, false);
                int attribIndx = li.Children.Add(value);
            }
        }

        /// <summary>
        /// Adds one field of a struct written as attributes on a property element. EnsureNameSpace
        /// records the field's namespace on itemTree, the property's own Li, so the writer can
        /// declare it there. The field itself becomes an Li holding a Value leaf inside the Struct
        /// tree.
        /// </summary>
        private static void AddAltItem(ImGearMetadataTree itemTree, ImGearMetadataTree unorderedAltArray, string name, string readValue, NameSpaceList attributesList)
        {
            EnsureNameSpace(itemTree, name, attributesList);
            ImGearMetadataTree li = new ImGearMetadataTree(ImGearMetadataFormats.XMP, (int)ImGearXMPTagIDs.Li, name);
            unorderedAltArray.Children.Add(li);

            ImGearMetadataLeaf data = new ImGearMetadataLeaf(ImGearMetadataFormats.XMP, (int)ImGearXMPTagIDs.Value, readValue, ImGearNativeDataTypes.STRING, false);
            li.Children.Add(data);
        }
        /// <summary>
        /// Reads one property element under a Description. Nodes before the next element are
        /// skipped; the element's name decides the namespace through AddProperty, and ReadNode
        /// fills the new Li from a subtree reader. Elements with an unbound prefix get no Li and
        /// their value is not read. The return value works as in ReadDescription: false ends the
        /// caller's loop.
        /// </summary>
        private static bool ReadProperty(XmlReader reader, ImGearMetadataTree itemTree, NameSpaceList attributesList)
        {
            // peek till we get to where we want to be
            bool read = true;
            while (read && reader.NodeType != XmlNodeType.Element)
            {
                // read past any intermediate as we don't need them here
                read = reader.Read();
            }
            if (read) // Have a Element element
            {
                ImGearMetadataTree li = AddProperty(itemTree, reader.Name, attributesList);
                if (li != null)
                {
                    // Disposing the subtree reader moves this reader to the element's end tag, so
                    // the Read below continues after the whole property.
                    using (XmlReader tmpReader = reader.ReadSubtree())
                    {
                        ReadNode(tmpReader, li, attributesList);
                    }
                }
            }
            return reader.Read();
        }
        /// <summary>
        /// Reads one field of a parseType="Resource" struct. Unlike ReadProperty it adds the field
        /// whether or not its prefix is bound; EnsureNameSpace only records a declaration when the
        /// prefix is known. Each field becomes an Li, named with the element's qualified name,
        /// inside the Struct tree, and its value is read by ReadNode.
        /// </summary>
        private static bool ReadStructField(XmlReader reader, ImGearMetadataTree itemTree, ImGearMetadataTree unorderedAltArray, NameSpaceList attributesList)
        {
            // peek till we get to where we want to be
            bool read = true;
            while (read && reader.NodeType != XmlNodeType.Element)
            {
                // read past any intermediate as we don't need them here
                read = reader.Read();
            }
            if (read) // Have a Element element
            {
                string name = reader.Name;
                EnsureNameSpace(itemTree, name, attributesList);

                ImGearMetadataTree li = new ImGearMetadataTree(ImGearMetadataFormats.XMP, (int)ImGearXMPTagIDs.Li, reader.Name);
                unorderedAltArray.Children.Add(li);

                using (XmlReader tmpReader = reader.ReadSubtree())
                {
                    ReadNode(tmpReader, li, attributesList);
                }
            }
            return reader.Read();
        }

        /// <summary>
        /// ensure name ready for output
        /// </summary>
        /// <param name="itemTree"></param>
        /// <param name="name"></param>
        /// <param name="nsObjects"></param>
        private static void EnsureNameSpace(ImGearMetadataTree itemTree, string name, NameSpaceList nsObjects)
        {
            string reduced = GetPrefix(name);
            string nameSpace = nsObjects.Find(reduced);
            if (nameSpace != null) // only check names we might know
            {
                ImGearMetadataTree rdfBag = FindNameSpaceDecl(itemTree, nameSpace);
                if (rdfBag == null)
                    U(itemTree, reduced, nameSpace);
            }
        }

        /// <summary>
        /// Returns the first NameSpaceDecl child whose NameSpaceURI leaf equals value, or null when
        /// there is none. The comparison is on the URI only, so a decl with a different prefix for
        /// the same URI counts as present.
        /// </summary>
        private static ImGearMetadataTree FindNameSpaceDecl(ImGearMetadataTree itemTree, string value)
        {
            ImGearMetadataTree rdfBag = null;
            int ndx = 0;
            while (ndx < itemTree.Children.Count)
            {
                if (itemTree.Children[ndx].Tag == (int)ImGearXMPTagIDs.NameSpaceDecl)
                {
                    if (itemTree.Children[ndx] is ImGearMetadataTree)
                    {
                        ImGearMetadataTree nsItem = itemTree.Children[ndx] as ImGearMetadataTree;
                        ImGearMetadataLeaf nsValue = nsItem.Children.L(ImGearXMPTagIDs.NameSpaceURI);
                        if ((nsValue.Data as string) == value)
                        {
                            rdfBag = nsItem;
                            break;
                        }
                    }
                }
                ndx++;
            }
            return rdfBag;
        }
        /// <summary>
        /// True when any direct subtree child is named "rdf:li". ReadNode uses this to decide
        /// whether a freshly read struct should become a LangAlt.
        /// </summary>
        private static bool HasListItem(ImGearMetadataTree listItemTree)
        {
            bool found = false;
            int ndx = 0;
            while (ndx < listItemTree.Children.Count && !found)
            {
                if (listItemTree.Children[ndx] is ImGearMetadataTree)
                {
                    if (listItemTree.Children[ndx].Name == "rdf:li")
                    {
                        found = true;
                        break;
                    }
                }
                ndx++;
            }
            return found;
        }
        /// <summary>
        /// Reshapes a Struct that holds rdf:li fields into a LangAlt tree on the same parent; any
        /// other tag is returned untouched. A clone of the first rdf:li field's Value leaf is added
        /// to the parent directly. Every field not named rdf:li is retagged AltItem and cloned into
        /// the new tree. The parent's NameSpaceDecl with prefix "rdf", recorded when
        /// EnsureNameSpace saw the rdf:li field, is removed. Finally the Struct is swapped for the
        /// new tree. The Value leaf is added before the LangAlt, so WritePropertyContent meets it
        /// first and writes it as rdf:value ahead of the fields.
        /// </summary>
        private static ImGearMetadataTree ConvertToLangAlt(ImGearMetadataTree rdfAltTree)
        {
            if (rdfAltTree.Tag == (int)ImGearXMPTagIDs.Struct)
            {
                ImGearMetadataTree setTree = new ImGearMetadataTree(ImGearMetadataFormats.XMP, (int)ImGearXMPTagIDs.LangAlt);
                ImGearMetadataLeaf litItem = null;

                for (int ndx = 0; ndx < rdfAltTree.Children.Count; ndx++)
                {
                    if (rdfAltTree.Children[ndx] is ImGearMetadataTree)
                    {
                        if (rdfAltTree.Children[ndx].Name == "rdf:li")
                        {
                            // Only the first rdf:li contributes a value; the loop stops there.
                            litItem = (rdfAltTree.Children[ndx] as ImGearMetadataTree).Children.L(ImGearXMPTagIDs.Value);
                            break;
                        }
                    }
                }
                ImGearMetadataTree parent = rdfAltTree.Parent as ImGearMetadataTree;
                parent.Children.Add((ImGearMetadataNode)litItem.Clone());
                for (int ndx = 0; ndx < rdfAltTree.Children.Count; ndx++)
                {
                    if (rdfAltTree.Children[ndx].Name != "rdf:li")
                    {
                        // The retag is done on the original child before cloning, so the clone
                        // carries AltItem, which WriteAltItems accepts alongside Li.
                        rdfAltTree.Children[ndx].Tag = (int)ImGearXMPTagIDs.AltItem;
                        setTree.Children.Add((ImGearMetadataNode)rdfAltTree.Children[ndx].Clone());
                    }
                }
                for (int ndx = 0; ndx < parent.Children.Count; ndx++)
                {
                    if (parent.Children[ndx] is ImGearMetadataTree)
                    {
                        if (parent.Children[ndx].Tag == (int)ImGearXMPTagIDs.NameSpaceDecl)
                        {
                            litItem = (parent.Children[ndx] as ImGearMetadataTree).Children.L(ImGearXMPTagIDs.NameSpacePrefix);
                            if ((litItem.Data as string) == "rdf")
                            {
                                parent.Children.Remove(parent.Children[ndx]);
                                break;
                            }
                        }
                    }
                }
                // Removal happens after every copy is made; the new tree is appended last, after
                // the Value leaf added at 525.
                parent.Children.Remove(rdfAltTree);
                parent.Children.Add(setTree);

                return setTree;
            }
            else
            {
                return rdfAltTree;
            }
        }
        /// <summary>
        /// Decode Description node to XMP
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="itemTree"></param>
        /// <param name="curr"></param>
        private static void ReadNode(XmlReader reader, ImGearMetadataTree itemTree, NameSpaceList curr)
        {
            // Set by rdf:parseType="Resource"; selects struct reading for the first child element.
            bool isUltraChildElement = false;
            // Created lazily and shared by struct fields from attributes and from child elements,
            // so one property gets at most one Struct tree in this method.
            ImGearMetadataTree rdfAlt = null;
            // Holds the xml:lang value until a text node arrives; it is used only in the Text
            // case.
            string rdfDesc = null;
            // Declarations on this element must not leak to siblings, so they go into a copy of
            // the caller's scope.
            NameSpaceList local = curr.Copy();

            // first item is element desc. Need the text of the element; next line is that text
            reader.Read();

            if (reader.HasAttributes)
            {
                reader.MoveToFirstAttribute();
                do
                {
                    if (reader.Name == "rdf:parseType")
                    {
                        // Only an attribute named "rdf:parseType" with the value "Resource" switches
                        // on struct reading. 'continue' skips the remaining checks for that
                        // attribute.
                        if (reader.Value == "Resource")
                        {
                            isUltraChildElement = true;
                            continue;
                        }
                    }
                    if (reader.Name.StartsWith("xmlns:"))
                    {
                        // now add it to our namespace dictionary
                        string prefix = reader.Name.Substring("xmlns:".Length);
                        string nameSpace = reader.Value;
                        // Added before the prefix check below, so a property attribute that
                        // follows its xmlns: declaration on the same element is recognised.
                        local.Add(new NameSpacePair(prefix, nameSpace));
                    }

                    // xml:lang is consumed here and never treated as a struct field.
                    if (reader.Name == "xml:lang")
                    {
                        rdfDesc = reader.Value;
                        continue;
                    }

                    string attribName = reader.Name;
                    string reduced = GetPrefix(attribName);

                    // check if we know this domain
                    if (local.Find(reduced) != null)
                    {

                        // The first known-prefix attribute creates the Struct, so an element with
                        // only unknown attributes produces no Struct.
                        if (rdfAlt == null)
                        {
                            rdfAlt = new ImGearMetadataTree(ImGearMetadataFormats.XMP, (int)ImGearXMPTagIDs.Struct);
                            itemTree.Children.Add(rdfAlt);
                        }
                        AddAltItem(itemTree, rdfAlt, attribName, reader.Value, local);
                    }

                    // else ignore the 'useless' attribute for now
                } while (reader.MoveToNextAttribute());
                // Back on the element so the Read loop below walks its children instead of more
                // attributes.
                bool status = reader.MoveToElement();
            }

            bool stop = false;
            while (reader.Read() && !stop) // move to first child element of description
            {
                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:
                        {
                            // In struct mode the reader is on the first field element, and
                            // ReadStructField reads fields until the subtree ends. Afterwards a
                            // struct holding rdf:li fields is converted to LangAlt.
                            if (isUltraChildElement)
                            {
                                // recurse any child nodes of rdf:Description
                                if (rdfAlt == null)
                                {
                                    rdfAlt = new ImGearMetadataTree(ImGearMetadataFormats.XMP, (int)ImGearXMPTagIDs.Struct);
                                    itemTree.Children.Add(rdfAlt);
                                }
                                while (ReadStructField(reader, itemTree, rdfAlt, local)) ;
                                // adjust any rdf:Alt to rdf:Language

                                if (HasListItem(rdfAlt))
                                {
                                    rdfAlt = ConvertToLangAlt(rdfAlt);
                                }
                            }
                            else
                            {
                                // Without parseType the first child element is taken as an array
                                // container; ReadContainer ignores names other than rdf:Alt,
                                // rdf:Bag and rdf:Seq, so any other child yields no content.
                                using (XmlReader tmpReader = reader.ReadSubtree())
                                {
                                    // 'local' is passed, so declarations made on this element are
                                    // in scope inside the container.
                                    ReadContainer(tmpReader, itemTree, local);
                                }
                            }
                            // Only the first child element is examined; setting stop ends the
                            // loop, so later siblings are not read here.
                            stop = true;
                            break;
                        }
                    case XmlNodeType.Text:
                        {
                            // The language leaf is added before the value so WriteContainer finds
                            // it under the same ListItem when writing xml:lang.
                            if (rdfDesc != null)
                            {
                                ImGearMetadataLeaf v = new ImGearMetadataLeaf(ImGearMetadataFormats.XMP, (int)ImGearXMPTagIDs.AltItemLocation, rdfDesc, ImGearNativeDataTypes.STRING, false);
                                itemTree.Children.Add(v);
                            }

                            ImGearMetadataLeaf value = new ImGearMetadataLeaf(ImGearMetadataFormats.XMP, (int)ImGearXMPTagIDs.Value, reader.Value, ImGearNativeDataTypes.STRING, false);
                            int setIndex = itemTree.Children.Add(value);
                            stop = true;
                            break;
                        }
                }
            }
            // Reached for an empty element or one with only whitespace or comments. The empty
            // Value leaf keeps such a property present, and the writer emits it as an empty
            // element.
            if (!stop)
            {
                ImGearMetadataLeaf value = new ImGearMetadataLeaf(ImGearMetadataFormats.XMP, (int)ImGearXMPTagIDs.Value, string.Empty, ImGearNativeDataTypes.STRING, false);
                int setIndex = itemTree.Children.Add(value);
            }
        }

        /// <summary>
        /// The rdf:Alt, rdf:Bag and rdf:Seq nodes define the kind of array that follows.
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="itemTree"></param>
        /// <param name="curr"></param>
        private static void ReadContainer(XmlReader reader, ImGearMetadataTree itemTree, NameSpaceList curr)
        {
            bool isCall = false;
            int index = 0;

            // peek at this node
            reader.Read();

            switch (reader.Name)
            {
                case "rdf:Alt": // alternative strings ie. translations
                    {
                        isCall = true;
                        index = (int)ImGearXMPTagIDs.Alt;
                        break;
                    }
                case "rdf:Bag": // loose values, no order imposed
                    {
                        isCall = true;
                        index = (int)ImGearXMPTagIDs.Bag;
                        break;
                    }
                case "rdf:Seq": // ordered list
                    {
                        isCall = true;
                        index = (int)ImGearXMPTagIDs.Seq;
                        break;
                    }
            }
            if (isCall)
            {
                ImGearMetadataTree rdfIndexTypeTree = new ImGearMetadataTree(ImGearMetadataFormats.XMP, index);
                int indx = itemTree.Children.Add(rdfIndexTypeTree);
                using (XmlReader tmpReader = reader.ReadSubtree())
                {
                    ReadListItems(tmpReader, rdfIndexTypeTree, curr);
                }
            }
        }
        /// <summary>
        /// Adds one ListItem tree per rdf:li element and fills it with ReadNode. Other elements are
        /// passed over, though their contents are still visited by the outer loop. Example:
        /// &lt;rdf:Bag&gt;&lt;rdf:li&gt;a&lt;/rdf:li&gt;&lt;rdf:li&gt;b&lt;/rdf:li&gt;&lt;/rdf:Bag&gt;
        /// gives two ListItem trees with Value leaves "a" and "b".
        /// </summary>
        private static void ReadListItems(XmlReader reader, ImGearMetadataTree itemTree, NameSpaceList curr)
        {
            // skip the <rdf:Alt/Bag/Seq> element
            reader.Skip();

            while (reader.Read())
            {
                // find a <rdf:li> if any
                while (reader.NodeType != XmlNodeType.Element && reader.Read()) ;
                switch (reader.Name)
                {
                    case "rdf:li":
                        {
                            ImGearMetadataTree item = new ImGearMetadataTree(ImGearMetadataFormats.XMP, (int)ImGearXMPTagIDs.ListItem);
                            int listIndex = itemTree.Children.Add(item);

                            // Each li gets its own subtree reader so ReadNode cannot read past the
                            // item; disposing it leaves this reader on the li's end tag.
                            using (XmlReader tmpReader = reader.ReadSubtree())
                            {
                                ReadNode(tmpReader, item, curr);
                            }
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// Create a string of the XMP packet for storage.
        /// </summary>
        /// <param name="tree">
        /// The XMP metadata tree to write
        /// </param>
        /// <returns>
        /// The Binary XMP packet
        /// </returns>
        public static byte[] GB(ImGearMetadataTree tree)
        {
            // The default keeps the xpacket wrapper.
            return GB(tree, true);
        }

        /// <summary>
        /// Create a string of the XMP packet for storage.
        /// </summary>
        /// <param name="tree">
        /// The XMP metadata tree to write
        /// </param>
        /// <param name="useBOM">
        /// Creates a Binary XMP packet with or without the xpacket wrapper
        /// </param>
        /// <returns>
        /// The Binary XMP packet
        /// </returns>
        public static byte[] GB(ImGearMetadataTree tree, bool useBOM)
        {
            byte[] results = null;
            try
            {
                // set up a string
                using (MemoryStream stream = new MemoryStream())
                {
                    // No Encoding is set, so XmlWriterSettings uses its default UTF-8 encoding,
                    // which writes a three-byte preamble that is stripped below.
                    XmlWriterSettings settings = new XmlWriterSettings();
                    settings.OmitXmlDeclaration = true;
                    settings.Indent = true;
                    // Create an XmlWriter over the stream
                    using (XmlWriter writer = XmlWriter.Create(stream, settings))
                    {
                        // The flush ensures every byte has reached the memory stream before it is
                        // rewound and read.
                        WritePacket(writer, tree, useBOM);
                        writer.Flush();
                    }
                    // Rewinds to inspect the first three bytes for the UTF-8 preamble.
                    long startPos = stream.Seek(0, SeekOrigin.Begin);
                    byte[] buffer = new byte[3];

                    int got = stream.Read(buffer, 0, 3);
                    // Only the very start is checked. The U+FEFF character inside the xpacket
                    // begin attribute sits after "<?xpacket" and stays in the output.
                    if (buffer[0] == 0xEF && buffer[1] == 0xBB && buffer[2] == 0xBF)
                    {
                        // Payload length is total length minus the three preamble bytes: a
                        // 120-byte stream gives a 117-byte result copied from offset 3.
                        long length = stream.Seek(0, SeekOrigin.End) - 3;
                        stream.Seek(3, SeekOrigin.Begin);
                        results = new byte[length];
                        stream.Read(results, 0, (int)length);
                    }
                    else
                    {
                        // Without a preamble the whole buffer is returned as written.
                        results = stream.ToArray();
                    }
                }
            }
            catch (ImGearException exc)
            {
                ImGearWarning.D(ImGearErrorCodes.ERR_FILE_CORRUPTED, "Xmp: " + exc.Message);
            }
            catch (XmlException exc)
            {
                ImGearWarning.D(ImGearErrorCodes.ERR_FILE_CORRUPTED, "Xmp: " + exc.Message);
            }
            return results;
        }

        /// <summary>
        /// Emits x:xmpmeta and rdf:RDF around one rdf:Description per NameSpace-tagged subtree
        /// child of the root. Leaves and other tags at the root are not written. With useBOM set,
        /// the output is wrapped in begin and end xpacket processing instructions; the begin one
        /// carries a U+FEFF character in its begin attribute.
        /// </summary>
        private static void WritePacket(XmlWriter writer, ImGearMetadataTree tree, bool useBOM)
        {
            if (useBOM)
            {
                writer.WriteProcessingInstruction("xpacket", "begin=\"" + '\xFEFF' + "\" id=\"W5M0MpCehiHzreSzNTczkc9d\"");
            }
            writer.WriteStartElement("x", "xmpmeta", "adobe:ns:meta/");
            writer.WriteStartElement("rdf", "RDF", "http://www.w3.org/1999/02/22-rdf-syntax-ns#");

            for (int ndx = 0; ndx < tree.Children.Count; ndx++)
            {
                ImGearMetadataTree item = tree.Children[ndx] as ImGearMetadataTree;
                if (item != null && item.Tag == (int)ImGearXMPTagIDs.NameSpace)
                {
                    WriteNameSpace(writer, item);
                }
            }
            // Closes rdf:RDF and then x:xmpmeta, in reverse order of opening, before the closing
            // xpacket instruction is written outside them.
            writer.WriteEndElement();
            writer.WriteEndElement();
            if (useBOM)
            {
                writer.WriteProcessingInstruction("xpacket", "end=\"r\"");
            }
        }
        /// <summary>
        /// Writes one namespace tree as an rdf:Description with an empty rdf:about. Every complete
        /// NameSpaceDecl child becomes an xmlns attribute and is pushed to local, so properties can
        /// resolve other prefixes. The tree's Name, a URI, is mapped back to a prefix through QB.
        /// If no decl carries that URI, the Description is still written, but empty of properties.
        /// </summary>
        private static void WriteNameSpace(XmlWriter writer, ImGearMetadataTree itemTree)
        {
            writer.WriteStartElement("rdf", "Description", "http://www.w3.org/1999/02/22-rdf-syntax-ns#");
            writer.WriteAttributeString("rdf", "about", "http://www.w3.org/1999/02/22-rdf-syntax-ns#", "");

            NameSpaceList local = new NameSpaceList();

            for (int ndx = 0; ndx < itemTree.Children.Count; ndx++)
            {
                // Declarations must all be written before any property element, because the
                // XmlWriter accepts attributes only while the Description start tag is still open.
                if (itemTree.Children[ndx].Tag == (int)ImGearXMPTagIDs.NameSpaceDecl)
                {
                    if (itemTree.Children[ndx] is ImGearMetadataTree)
                    {
                        ImGearMetadataTree item = itemTree.Children[ndx] as ImGearMetadataTree;
                        NameSpacePair pair = ReadNameSpaceDecl(item);

                        if (pair.Key != null)
                        {
                            local.Add(pair);
                            // This attribute is not displayable
                            writer.WriteAttributeString("xmlns", pair.Key, null, pair.Value);
                        }
                    }
                }
            }
            string idxString = itemTree.Name;
            // QB returns null when no decl carries this URI, which turns off property output
            // below.
            string prefix = QB(itemTree, idxString);
            if (idxString != null && prefix != null)
            {
                //  Write out our data items
                ImGearMetadataTree bag = itemTree.Children.M(ImGearXMPTagIDs.Alias);
                if (bag != null)
                {
                    for (int ndx = 0; ndx < bag.Children.Count; ndx++)
                    {
                        // Only Li-tagged subtree entries in the Alias tree are properties;
                        // anything else there is skipped.
                        if (bag.Children[ndx].Tag == (int)ImGearXMPTagIDs.Li)
                        {
                            if (bag.Children[ndx] is ImGearMetadataTree)
                            {
                                WriteProperty(writer, bag.Children[ndx] as ImGearMetadataTree, prefix, idxString, local);
                            }
                        }
                    }
                }
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Returns the decl's prefix and URI, or default(NameSpacePair) with a null Key when either
        /// leaf is missing or not a string. Callers test Key for null to skip incomplete decls.
        /// </summary>
        private static NameSpacePair ReadNameSpaceDecl(ImGearMetadataTree attribsField)
        {
            string key = null;
            ImGearMetadataLeaf prefixLeaf = attribsField.Children.L(ImGearXMPTagIDs.NameSpacePrefix);
            if (prefixLeaf != null)
            {
                key = prefixLeaf.Data as string;
            }

            string value = null;
            ImGearMetadataLeaf uRLLeaf = attribsField.Children.L(ImGearXMPTagIDs.NameSpaceURI);
            if (uRLLeaf != null)
            {
                value = uRLLeaf.Data as string;
            }

            if (key != null && value != null)
            {
                return new NameSpacePair(key, value);
            }

            return default(NameSpacePair);
        }
        /// <summary>
        /// Returns the text before the first colon: "dc:title" gives "dc". A name without a colon
        /// (index -1) or starting with one (index 0) gives null, which Find never matches.
        /// </summary>
        private static string GetPrefix(string attribName)
        {
            int index = attribName.IndexOf(':');
            if (index <= 0)
            {
                return null; // no prefix before ':'
            }
            return attribName.Substring(0, index);
        }
        /// <summary>
        /// Writes one Li as an element named by its qualified name. When the name does not start
        /// with the given prefix, its own prefix is looked up in local and the item is skipped if
        /// that fails. Example: prefix "dc", name "dc:title" gives local name "title" (the
        /// Substring skips prefix and colon) in the dc namespace.
        /// </summary>
        private static void WriteProperty(XmlWriter writer, ImGearMetadataTree item, string prefix, string nameSpace, NameSpaceList local)
        {
            string name = item.Name;
            if (name.IndexOf(prefix) != 0)
            {
                string reduced = GetPrefix(name);
                string found = local.Find(reduced);
                if (found == null)
                {
                    return; // bogus or unknown item
                }
                prefix = reduced;
                nameSpace = found;
            }
            string nonPrefixName = name.Substring(prefix.Length + 1);

            writer.WriteStartElement(prefix, nonPrefixName, nameSpace);

            // Element content, including any xmlns or rdf:parseType attributes, comes from
            // WritePropertyContent while the start tag is still open.
            WritePropertyContent(writer, item, local);

            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes the children of a property or list item, in child order, until some data has been
        /// written. NameSpaceDecl children become xmlns attributes and extend a copied scope. An
        /// Alt, Bag or Seq child becomes an RDF container. A Struct becomes
        /// rdf:parseType="Resource" plus its fields, and a LangAlt becomes its fields alone. A
        /// Value leaf becomes text, or an rdf:value element when a LangAlt sibling exists. Because
        /// attributes can only be added before content, decl children have to come before value or
        /// container children. A tree with no children leaves the element empty.
        /// </summary>
        private static void WritePropertyContent(XmlWriter writer, ImGearMetadataTree item, NameSpaceList local)
        {
            if (item.Children.Count == 0)
            {
                return; // node is empty
            }
            bool doWriteData = false;
            // Decls written on this element apply to its contents only, so they extend a copy and
            // not the caller's scope.
            NameSpaceList local2 = local.Copy();
            for (int ndx = 0; ndx < item.Children.Count && !doWriteData; ndx++)
            {
                ImGearMetadataNode child = item.Children[ndx];
                if (child is ImGearMetadataTree)
                {
                    if (child.Tag == (int)ImGearXMPTagIDs.NameSpaceDecl)
                    {
                        NameSpacePair pair = ReadNameSpaceDecl(child as ImGearMetadataTree);
                        // An incomplete decl writes nothing and does not end the loop.
                        if (pair.Key == null)
                        {
                            continue; // internal structure not recognized here
                        }
                        writer.WriteAttributeString("xmlns", pair.Key, null, pair.Value);

                        // When the item also holds a LangAlt, every written decl is followed by an
                        // rdf:parseType="Resource" attribute on the same element.
                        if (item.Children.M(ImGearXMPTagIDs.LangAlt) != null)
                        {
                            writer.WriteAttributeString("rdf", "parseType", null, "Resource");
                        }
                        local2.Add(pair);
                    }
                    else
                    {
                        // have element to write
                        ImGearMetadataTree etree = child as ImGearMetadataTree;
                        switch (etree.Tag)
                        {
                            case (int)ImGearXMPTagIDs.Alt:
                            case (int)ImGearXMPTagIDs.Bag:
                            case (int)ImGearXMPTagIDs.Seq:
                                {
                                    WriteContainer(writer, etree, local2);
                                    doWriteData = true;
                                    break;
                                }
                            case (int)ImGearXMPTagIDs.Struct:
                            case (int)ImGearXMPTagIDs.LangAlt:
                                {
                                    if (etree.Tag != (int)ImGearXMPTagIDs.LangAlt)
                                        writer.WriteAttributeString("rdf", "parseType", "http://www.w3.org/1999/02/22-rdf-syntax-ns#", "Resource");
                                    // The first field's prefix and URI are taken as the defaults
                                    // for all fields; WriteProperty resolves any field with
                                    // another prefix through local2.
                                    if (etree.Children.Count > 0)
                                    {
                                        ImGearMetadataNode child1 = etree.Children[0];
                                        string idxString = child1.Name;
                                        string prefix = GetPrefix(idxString);
                                        string nameSpace = local2.Find(prefix);
                                        WriteAltItems(writer, etree, prefix, nameSpace, local2);
                                    }

                                    // A struct or LangAlt ends the loop, so only one such child is
                                    // written per item.
                                    doWriteData = true;
                                    break;
                                }
                            default:
                                break;
                        }
                    }
                }
                else if (child is ImGearMetadataLeaf)
                {
                    if (child.Tag == (int)ImGearXMPTagIDs.Value)
                    {
                        ImGearMetadataNode parent = child.Parent;
                        ImGearMetadataTree tree = parent as ImGearMetadataTree;
                        ImGearMetadataTree node = tree.Children.M((int)ImGearXMPTagIDs.LangAlt);
                        // In the LangAlt shape the Value leaf added by ConvertToLangAlt is written
                        // as an rdf:value element and the loop continues on to the fields; in any
                        // other case the text is the whole content and the loop stops.
                        if (node != null)
                        {
                            writer.WriteStartElement("rdf", "value", "http://www.w3.org/1999/02/22-rdf-syntax-ns#");
                            WriteLeafText(writer, child as ImGearMetadataLeaf);
                            writer.WriteEndElement();
                        }
                        else
                        {
                            WriteLeafText(writer, child as ImGearMetadataLeaf);
                            doWriteData = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Only string data is written; a leaf holding any other type contributes no text.
        /// </summary>
        private static void WriteLeafText(XmlWriter writer, ImGearMetadataLeaf itemTree)
        {
            if (itemTree.Data is string)
                writer.WriteString((string)itemTree.Data);
        }

        /// <summary>
        /// Writes an rdf:Alt, rdf:Bag or rdf:Seq element and one rdf:li per ListItem subtree child,
        /// mirroring ReadContainer and ReadListItems. A string AltItemLocation leaf becomes the
        /// li's xml:lang, and the li's content is written recursively. Any other tag writes nothing
        /// at all.
        /// </summary>
        private static void WriteContainer(XmlWriter writer, ImGearMetadataTree itemTree, NameSpaceList local)
        {
            string indexElement = itemTree.Tag == (int)ImGearXMPTagIDs.Alt ? "Alt" :
                               itemTree.Tag == (int)ImGearXMPTagIDs.Bag ? "Bag" :
                                   itemTree.Tag == (int)ImGearXMPTagIDs.Seq ? "Seq" : null;
            if (indexElement == null)
                return;

            writer.WriteStartElement("rdf", indexElement, "http://www.w3.org/1999/02/22-rdf-syntax-ns#");

            for (int ndx = 0; ndx < itemTree.Children.Count; ndx++)
            {
                if (itemTree.Children[ndx].Tag == (int)ImGearXMPTagIDs.ListItem)
                {
                    if (itemTree.Children[ndx] is ImGearMetadataTree)
                    {
                        ImGearMetadataTree item = itemTree.Children[ndx] as ImGearMetadataTree;
                        writer.WriteStartElement("rdf", "li", "http://www.w3.org/1999/02/22-rdf-syntax-ns#");
                        ImGearMetadataLeaf itemChild = item.Children.L(ImGearXMPTagIDs.AltItemLocation);
                        if (itemChild != null)
                        {
                            string dataAsString = itemChild.Data as string;
                            if (dataAsString != null)
                            {
                                writer.WriteAttributeString("xml", "lang", null, dataAsString);
                            }
                        }
                        WritePropertyContent(writer, item, local);
                        writer.WriteEndElement();
                    }
                }
            }
            writer.WriteEndElement();
        }
        /// <summary>
        /// Writes each Li or AltItem subtree child as a property element. Li comes from
        /// ReadStructField and AltItem from ConvertToLangAlt, so both struct and LangAlt fields
        /// pass through here.
        /// </summary>
        private static void WriteAltItems(XmlWriter writer, ImGearMetadataTree itemTree, string idx, string nameSpace, NameSpaceList local)
        {
            for (int ndx = 0; ndx < itemTree.Children.Count; ndx++)
            {
                if (itemTree.Children[ndx].Tag == (int)ImGearXMPTagIDs.Li || itemTree.Children[ndx].Tag == (int)ImGearXMPTagIDs.AltItem)
                {
                    if (itemTree.Children[ndx] is ImGearMetadataTree)
                    {
                        WriteProperty(writer, itemTree.Children[ndx] as ImGearMetadataTree, idx, nameSpace, local);
                    }
                }
            }
        }
        /// <summary>
        /// Returns the prefix of the first NameSpaceDecl child whose URI leaf equals idx. The
        /// result is null when no decl matches or the matching decl has no prefix leaf.
        /// WriteNameSpace relies on it to turn a namespace tree's URI name into the element prefix.
        /// </summary>
        internal static string QB(ImGearMetadataTree itemTree, string idx)
        {
            string prefix = null;
            int ndx = 0;
            while (ndx < itemTree.Children.Count)
            {
                if (itemTree.Children[ndx].Tag == (int)ImGearXMPTagIDs.NameSpaceDecl)
                {
                    if (itemTree.Children[ndx] is ImGearMetadataTree)
                    {
                        ImGearMetadataTree nsItem = (ImGearMetadataTree)itemTree.Children[ndx];
                        ImGearMetadataLeaf nsValue = nsItem.Children.L(ImGearXMPTagIDs.NameSpaceURI);
                        if ((nsValue.Data as string) == idx)
                        {
                            nsValue = nsItem.Children.L(ImGearXMPTagIDs.NameSpacePrefix);
                            if (nsValue == null)
                                break;
                            prefix = nsValue.Data as string;
                            break;
                        }
                    }
                }
                ndx++;
            }
            return prefix;
        }
        /// <summary>
        /// Get the XMP packet held in a JPEG APP1 marker
        /// </summary>
        /// <param name="head"></param>
        private static ImGearMetadataTree FindJpegXmp(ImGearMetadataHead head)
        {
            ImGearMetadataTree node = null;
            if (head.Child is ImGearMetadataTree)
            {
                ImGearMetadataTree packetArray = head.Child as ImGearMetadataTree;
                foreach (ImGearMetadataNode app in packetArray.Children)
                {
                    if (app.Tag == 0xFFE1 && app is ImGearMetadataTree)
                    {
                        ImGearMetadataTree app1 = (ImGearMetadataTree)app;
                        node = app1.Children.M(ImGearJPEGTagIDs.XMP);
                        if (node != null)
                            break;
                    }
                }
            }
            return node;
        }

        private static ImGearMetadataTree FindPngGifxXmp(ImGearMetadataTree item)
        {
            return FindApplicationXmp(item, ImGearPNGTagIDs.gIFxIdentifier, ImGearPNGTagIDs.gIFxAuthenticationCode, ImGearPNGTagIDs.XMPPacket);
        }

        /// <summary>
        /// Applies the checks for an application block carrying XMP. The identifier leaf must be a
        /// STRING holding the XMP identifier text shown below. The keyword leaf must be BYTE data
        /// of exactly three bytes with the letters tested below. Only then is the child tagged
        /// xmlPack returned; a failed check returns null.
        /// </summary>
        private static ImGearMetadataTree FindApplicationXmp(ImGearMetadataTree item, Enum xml, Enum keyword, Enum xmlPack)
        {
            ImGearMetadataTree node = null;
            ImGearMetadataLeaf itemNode = item.Children.L(xml);
            if (itemNode != null)
            {
                if ((itemNode.NativeType is ImGearNativeDataTypes) && ((ImGearNativeDataTypes)itemNode.NativeType == ImGearNativeDataTypes.STRING))
                {
                    if ((itemNode.Data is string) && ((string)itemNode.Data == "XML:com.adobe.xmp"))
                    {
                        ImGearMetadataLeaf kw = item.Children.L(keyword);
                        if ((kw != null) && (kw.NativeType is ImGearNativeDataTypes) && ((ImGearNativeDataTypes)kw.NativeType == ImGearNativeDataTypes.BYTE))
                        {
                            if (kw.Data is byte[])
                            {
                                byte[] buffer = (byte[])kw.Data;
                                if ((buffer.Length == 3) && (buffer[0] == (byte)'X') && (buffer[1] == (byte)'M') && (buffer[2] == (byte)'P'))
                                {
                                    node = item.Children.M(xmlPack);
                                }
                            }
                        }
                    }
                }
            }

            return node;
        }
        /// <summary>
        /// Searches a PNG tree for an XMP packet, stopping at the first match: either an iTXt chunk
        /// with an XMPPacket child, or a gIFx chunk that passes FindApplicationXmp. An iTXt chunk
        /// without a packet does not stop the search. Any other format returns null.
        /// </summary>
        private static ImGearMetadataTree FindPngXmp(ImGearMetadataHead head)
        {
            //Get the XMP chunk for the PNG file format
            ImGearMetadataTree node = null;
            ImGearMetadataTree packetArray = head.Child as ImGearMetadataTree;
            if (packetArray != null)
            {
                if (packetArray.Format == ImGearMetadataFormats.PNG)
                {
                    foreach (ImGearMetadataNode chunk in packetArray.Children)
                    {
                        if (chunk is ImGearMetadataTree)
                        {
                            if (chunk.Tag == (int)ImGearPNGChunkIDs.iTXt)
                            {
                                node = (ImGearMetadataTree)chunk;
                                node = node.Children.M(ImGearPNGTagIDs.XMPPacket);
                                if (node == null)
                                    continue;
                                break;
                            }
                            else if (chunk.Tag == (int)ImGearPNGChunkIDs.gIFx)
                            {
                                node = FindPngGifxXmp((ImGearMetadataTree)chunk);
                                if (node != null)
                                    break;
                            }
                        }
                    }
                }
            }
            return node;
        }

        /// <summary>
        /// The GIF application-block variant of FindApplicationXmp, using the GIF tag IDs.
        /// </summary>
        internal static ImGearMetadataTree VB(ImGearMetadataTree item)
        {
            return FindApplicationXmp(item, ImGearGIFTagIDs.XML, ImGearGIFTagIDs.Keyword, ImGearGIFTagIDs.XMPPacket);
        }

        /// <summary>
        /// Searches a GIF tree for XMP in a top-level SimpleAppDataBlock or in one nested inside an
        /// AppDataBlockExt, and returns the first hit. Because the check at 1245 follows both
        /// branches, a top-level block that fails VB does not stop the search.
        /// </summary>
        private static ImGearMetadataTree FindGifXmp(ImGearMetadataHead head)
        {
            //Get the XMP chunk for the GIF file format
            ImGearMetadataTree node = null;
            ImGearMetadataTree subNode; // look deeper
            ImGearMetadataTree packetArray = head.Child as ImGearMetadataTree;
            if (packetArray != null)
            {
                if (packetArray.Format == ImGearMetadataFormats.GIF)
                {
                    foreach (ImGearMetadataNode chunk in packetArray.Children)
                    {
                        if ((chunk.Tag == (int)ImGearGIFChunkIDs.SimpleAppDataBlock) && (chunk is ImGearMetadataTree))
                        {
                            node = VB((ImGearMetadataTree)chunk);
                        }
                        else if ((chunk.Tag == (int)ImGearGIFChunkIDs.AppDataBlockExt) && (chunk is ImGearMetadataTree))
                        {
                            subNode = (ImGearMetadataTree)chunk;
                            foreach (ImGearMetadataNode app in subNode.Children)
                            {
                                if (app.Tag == (int)ImGearGIFChunkIDs.SimpleAppDataBlock)
                                {
                                    if (app is ImGearMetadataTree)
                                    {
                                        node = VB((ImGearMetadataTree)app);
                                        if (node != null)
                                            break;
                                    }
                                }
                            }
                        }
                        if (node != null)
                            break;  // out of outer for loop
                    }
                }
            }
            return node;
        }

        /// <summary>
        /// Shared search for formats that keep XMP in a tagged block: returns the xmpTag child of
        /// the first xmpBlock subtree that has one. It returns null when head.Child is not a tree
        /// of the given format.
        /// </summary>
        private static ImGearMetadataTree FindBlockXmp(ImGearMetadataHead head, ImGearMetadataFormats format, int xmpBlock, int xmpTag)
        {
            ImGearMetadataTree node = null;
            ImGearMetadataTree packetArray = head.Child as ImGearMetadataTree;
            if ((packetArray != null) && (packetArray.Format == format))
            {
                foreach (ImGearMetadataNode chunk in packetArray.Children)
                {
                    if ((chunk is ImGearMetadataTree) && (chunk.Tag == xmpBlock))
                    {
                        ImGearMetadataTree chunkTree = (ImGearMetadataTree)chunk;
                        if (chunkTree != null)
                        {
                            node = chunkTree.Children.M(xmpTag);
                            if (node != null)
                                break;
                        }
                    }
                }
            }
            return node;
        }
        private static ImGearMetadataTree FindSpiffXmp(ImGearMetadataHead head)
        {
            return FindBlockXmp(head, ImGearMetadataFormats.SPIFF, (int)ImGearSPIFFChunkIDs.Sequence, (int)ImGearSPIFFTagIDs.SequenceXMP);
        }
        private static ImGearMetadataTree FindDpxXmp(ImGearMetadataHead head)
        {
            return FindBlockXmp(head, ImGearMetadataFormats.CineonDPX, (int)ImGearDPXRasterStructureIDs.RasterStructure, (int)ImGearDPXRasterStructureTagIDs.MetaDataSpecialCharacteristics);
        }
        /// <summary>
        /// Returns the XMP subtree stored in a file's metadata, chosen by the metadata format of
        /// head.Child, or null for a null head, a head with no child, a format not listed, or no
        /// packet. For PDF, PS, TIFF and Photoshop the result of head.JC is cast with "as", so a
        /// node that is not a tree also gives null.
        /// </summary>
        internal static ImGearMetadataTree AC(ImGearMetadataHead head)
        {
            if ((head == null) || (head.Child == null))
                return null;

            ImGearMetadataTree xmp = null;
            switch (head.Child.Format)
            {
                case ImGearMetadataFormats.PDF:
                    {
                        xmp = head.JC(ImGearPDFTagIDs.XMP) as ImGearMetadataTree;
                        break;
                    }
                case ImGearMetadataFormats.PS:
                    {
                        xmp = head.JC(ImGearPSTagIDs.XMP) as ImGearMetadataTree;
                        break;
                    }
                case ImGearMetadataFormats.TIFF:
                    {
                        xmp = head.JC(ImGearTIFTagIDs.XMP) as ImGearMetadataTree;
                        break;
                    }
                case ImGearMetadataFormats.Photoshop:
                    {
                        xmp = head.JC(ImGearPSDTagIDs.XMPThumbnail, ImGearPSDTagIDs.XMPPacket, ImGearPSDTagIDs.Alias) as ImGearMetadataTree;
                        break;
                    }
                case ImGearMetadataFormats.JPEG:
                    {
                        xmp = FindJpegXmp(head);
                        break;
                    }
                case ImGearMetadataFormats.PNG:
                    {
                        xmp = FindPngXmp(head);
                        break;
                    }
                case ImGearMetadataFormats.GIF:
                    {
                        xmp = FindGifXmp(head);
                        break;
                    }
                case ImGearMetadataFormats.SPIFF:
                    {
                        xmp = FindSpiffXmp(head);
                        break;
                    }
                case ImGearMetadataFormats.CineonDPX:
                    {
                        xmp = FindDpxXmp(head);
                        break;
                    }
                default:
                    break;
            }
            return xmp;
        }
        /// <summary>
        /// Replaces the PNG XMP packet. A packet found by FindPngXmp is removed along with its
        /// whole parent chunk. A new iTXt chunk is then appended with identifier, keyword,
        /// compression, language and second-keyword leaves, and the given tree is retagged as its
        /// XMPPacket and named "XMP Data". The iTXt form is the one FindPngXmp's first branch finds
        /// again. The caller's tree is modified in place.
        /// </summary>
        private static void SetPngXmp(ImGearMetadataHead head, ImGearMetadataTree tree)
        {
            ImGearMetadataTree old = FindPngXmp(head);
            if (old != null)
            {
                // The parent and grandparent checks keep removal from running on a packet that is
                // not attached under a chunk.
                if (old.Parent != null)
                {
                    if (old.Parent.Parent != null)
                    {
                        ((ImGearMetadataTree)old.Parent.Parent).Children.Remove(old.Parent);
                    }
                }
            }
            old = new ImGearMetadataTree(ImGearMetadataFormats.PNG, (int)ImGearPNGChunkIDs.iTXt);
            int attrIndex = ((ImGearMetadataTree)head.Child).Children.Add(old);
            ImGearMetadataLeaf data = new ImGearMetadataLeaf(ImGearMetadataFormats.PNG, (int)ImGearPNGTagIDs.XML, "XML:com.adobe.xmp", ImGearNativeDataTypes.STRING, false);
            attrIndex = old.Children.Add(data);
            data = new ImGearMetadataLeaf(ImGearMetadataFormats.PNG, (int)ImGearPNGTagIDs.Keyword, (byte)1, ImGearNativeDataTypes.BYTE, false);
            attrIndex = old.Children.Add(data);
            data = new ImGearMetadataLeaf(ImGearMetadataFormats.PNG, (int)ImGearPNGTagIDs.Compresses, (byte)0, ImGearNativeDataTypes.BYTE, false);
            attrIndex = old.Children.Add(data);
            data = new ImGearMetadataLeaf(ImGearMetadataFormats.PNG, (int)ImGearPNGTagIDs.Language, string.Empty, ImGearNativeDataTypes.STRING, false);
            attrIndex = old.Children.Add(data);
            data = new ImGearMetadataLeaf(ImGearMetadataFormats.PNG, (int)ImGearPNGTagIDs.Keyword2, string.Empty, ImGearNativeDataTypes.STRING, false);
            attrIndex = old.Children.Add(data);
            tree.Format = ImGearMetadataFormats.PNG;
            tree.Tag = (int)ImGearPNGTagIDs.XMPPacket;
            tree.Name = XmpDataName;
            attrIndex = old.Children.Add(tree);
        }
        /// <summary>
        /// Replaces the GIF XMP packet the same way: the old packet's parent block is removed, and
        /// a new SimpleAppDataBlock is appended. Its identifier and keyword bytes are the ones VB
        /// tests for, so AC finds the new packet again. The given tree becomes the block's
        /// XMPPacket child.
        /// </summary>
        private static void SetGifXmp(ImGearMetadataHead head, ImGearMetadataTree tree)
        {
            ImGearMetadataTree old = FindGifXmp(head);
            if ((old != null) && (old.Parent != null))
            {
                if (old.Parent.Parent != null)
                {
                    ((ImGearMetadataTree)(old.Parent.Parent)).Children.Remove(old.Parent);
                }
            }
            old = new ImGearMetadataTree(ImGearMetadataFormats.GIF, (int)ImGearGIFChunkIDs.SimpleAppDataBlock);
            int attrIndex = ((ImGearMetadataTree)head.Child).Children.Add(old);
            ImGearMetadataLeaf data = new ImGearMetadataLeaf(ImGearMetadataFormats.GIF, (int)ImGearGIFTagIDs.XML, "XML:com.adobe.xmp", ImGearNativeDataTypes.STRING, true);
            old.Children.Add(data);
            data = new ImGearMetadataLeaf(ImGearMetadataFormats.GIF, (int)ImGearGIFTagIDs.Keyword, new byte[3] { 0x58, 0x4D, 0x50 }, ImGearNativeDataTypes.BYTE, true);
            attrIndex = old.Children.Add(data);
            tree.Format = ImGearMetadataFormats.GIF;
            tree.Tag = (int)ImGearGIFTagIDs.XMPPacket;
            tree.Name = XmpDataName;
            attrIndex = old.Children.Add(tree);
        }
        /// <summary>
        /// Replaces the XMP block for SPIFF or DPX. An existing block holding xmpTag is removed
        /// through the packet's grandparent, and a new block is appended with the file-ID leaf set
        /// to H and the given tree as its xmpTag child. The caller's tree is retagged and renamed
        /// in place.
        /// </summary>
        private static void SetBlockXmp(ImGearMetadataHead head, ImGearMetadataTree tree, ImGearMetadataFormats format, int xmpBlock, int fileIDTag, int xmpTag)
        {
            ImGearMetadataTree old = FindBlockXmp(head, format, xmpBlock, xmpTag);
            if (old != null)
            {
                ((ImGearMetadataTree)old.Parent.Parent).Children.Remove(old.Parent);
            }
            old = new ImGearMetadataTree(format, xmpBlock);
            int attrIndex = ((ImGearMetadataTree)head.Child).Children.Add(old);
            ImGearMetadataLeaf data = new ImGearMetadataLeaf(format, fileIDTag, HSB.H, ImGearNativeDataTypes.BYTE, true);
            old.Children.Add(data);
            tree.Format = format;
            tree.Tag = xmpTag;
            tree.Name = XmpDataName;
            old.Children.Add(tree);
        }

        private static void SetSpiffXmp(ImGearMetadataHead head, ImGearMetadataTree tree)
        {
            SetBlockXmp(head, tree, ImGearMetadataFormats.SPIFF, (int)ImGearSPIFFChunkIDs.Sequence, (int)ImGearSPIFFTagIDs.SequenceFileID, (int)ImGearSPIFFTagIDs.SequenceXMP);
        }
        private static void SetDpxXmp(ImGearMetadataHead head, ImGearMetadataTree tree)
        {
            SetBlockXmp(head, tree, ImGearMetadataFormats.CineonDPX, (int)ImGearDPXRasterStructureIDs.RasterStructure, (int)ImGearDPXRasterStructureTagIDs.MetaDataFileID, (int)ImGearDPXRasterStructureTagIDs.MetaDataSpecialCharacteristics);
        }

        /// <summary>
        /// Stores tree as the file's XMP, or for TIFF, PDF, PS, Photoshop and JPEG removes it when
        /// tree is null. Any packet already there is removed first, so at most one remains
        /// afterwards. The tree's Format and Tag are overwritten to the target format's XMP
        /// identifiers. A head with no child raises UNEXPECTED_ERROR through
        /// ImGearException.ThrowError, and the cast below expects head.Child to be a tree. Formats
        /// not listed are left unchanged.
        /// </summary>
        internal static void GC(ImGearMetadataHead head, ImGearMetadataTree tree)
        {
            if (head.Child == null)
                ImGearException.ThrowError(ImGearErrorCodes.UNEXPECTED_ERROR, "Processing null to save as XMP");
            ImGearMetadataTree block = (ImGearMetadataTree)head.Child;
            int fieldIndex;
            switch (head.Child.Format)
            {
                case ImGearMetadataFormats.TIFF:
                    {
                        block.Children.Remove((int)ImGearTIFTagIDs.XMP);
                        if (tree != null)
                        {
                            tree.Format = ImGearMetadataFormats.TIFF;
                            tree.Tag = (int)ImGearTIFTagIDs.XMP;
                            block.Children.AddOrdered(tree);
                        }
                        break;
                    }
                case ImGearMetadataFormats.PDF:
                    {
                        block.Children.Remove((int)ImGearPDFTagIDs.XMP);
                        if (tree != null)
                        {
                            tree.Format = ImGearMetadataFormats.PDF;
                            tree.Tag = (int)ImGearPDFTagIDs.XMP;
                            block.Children.AddOrdered(tree);
                        }
                        break;
                    }
                case ImGearMetadataFormats.PS:
                    {
                        block.Children.Remove((int)ImGearPSTagIDs.XMP);
                        if (tree != null)
                        {
                            tree.Format = ImGearMetadataFormats.PS;
                            tree.Tag = (int)ImGearPSTagIDs.XMP;
                            block.Children.AddOrdered(tree);
                        }
                        break;
                    }
                case ImGearMetadataFormats.Photoshop:
                    {
                        // The Photoshop packet lives under a nested path built from XMPThumbnail
                        // and XMPPacket; only its Alias child is replaced.
                        ImGearMetadataTree oldField1 = block.L(new HL[]
                        {
                            new HL(ImGearMetadataFormats.Photoshop, ImGearPSDTagIDs.XMPThumbnail),
                            new HL(ImGearMetadataFormats.Photoshop, ImGearPSDTagIDs.XMPPacket, XmpDataName)
                        });
                        oldField1.Children.Remove((int)ImGearPSDTagIDs.Alias);
                        if (tree != null)
                        {
                            tree.Format = ImGearMetadataFormats.Photoshop;
                            tree.Tag = (int)ImGearPSDTagIDs.Alias;

                            fieldIndex = oldField1.Children.AddOrdered(tree);
                        }
                        break;
                    }
                case ImGearMetadataFormats.JPEG:
                    {
                        ImGearMetadataTree appBlock1 = head.Child as ImGearMetadataTree;
                        ImGearMetadataTree prevXMP = null;
                        int i = 0;
                        // Finds the first APP1 chunk that contains an XMP child. The whole chunk
                        // is removed, not just the packet, because a fresh APP1 with its own
                        // header leaf is built below.
                        while (i < appBlock1.Children.Count)
                        {
                            if (appBlock1.Children[i].Tag == 0xFFE1)
                            {
                                if (appBlock1.Children[i] is ImGearMetadataTree)
                                {
                                    ImGearMetadataTree chunk = appBlock1.Children[i] as ImGearMetadataTree;
                                    ImGearMetadataTree field = chunk.Children.M(ImGearJPEGTagIDs.XMP);
                                    if (field != null)
                                    {
                                        prevXMP = chunk;
                                        break;
                                    }
                                }
                            }
                            i++;
                        }
                        if (prevXMP != null)
                        {
                            block.Children.Remove(prevXMP);
                        }

                        if (tree != null)
                        {
                            // The new APP1 holds the identifier header leaf followed by the
                            // packet, matching what FindJpegXmp searches for.
                            ImGearMetadataTree item = new ImGearMetadataTree(ImGearMetadataFormats.JPEG, 0xFFE1);

                            block.Children.AddOrdered(item);
                            string XMLString = "XML:com.adobe.xmp";
                            ImGearMetadataLeaf leaf = new ImGearMetadataLeaf(ImGearMetadataFormats.JPEG, (int)ImGearJPEGTagIDs.XMPHeader, XMLString, ImGearNativeDataTypes.STRING, true);
                            item.Children.Add(leaf);
                            tree.Format = ImGearMetadataFormats.JPEG;
                            tree.Tag = (int)ImGearJPEGTagIDs.XMP;
                            int packetIndex = item.Children.AddOrdered(tree);
                        }
                        break;
                    }
                case ImGearMetadataFormats.PNG:
                    {
                        SetPngXmp(head, tree);
                        break;
                    }
                case ImGearMetadataFormats.GIF:
                    {
                        //Store the XMP chunk for the GIF file format
                        SetGifXmp(head, tree);
                        break;
                    }
                case ImGearMetadataFormats.SPIFF:
                    {
                        SetSpiffXmp(head, tree);
                        break;
                    }
                case ImGearMetadataFormats.CineonDPX:
                    {
                        SetDpxXmp(head, tree);
                        break;
                    }
                default:
                    break;
            }
        }

        /// <summary>
        /// Removes the child named "key:wK"; with key "a" and wK "b" the name is "a:b".
        /// </summary>
        internal static void HC(ImGearMetadataTree xAttribs, string key, string wK)
        {
            string name = string.Format("{0}:{1}", key, wK);
            xAttribs.Children.Remove(name);
        }

        /// <summary>
        /// Gets or creates the Li named "key:wK" under xAttribs, then passes it a string Value leaf
        /// holding name through Children.P.
        /// </summary>
        internal static void IC(ImGearMetadataTree xAttribs, string key, string wK, string name)
        {
            string nameSpace = string.Format("{0}:{1}", key, wK);
            ImGearMetadataTree nameTree = xAttribs.Children.M(nameSpace);
            if (nameTree == null)
            {
                nameTree = new ImGearMetadataTree(ImGearMetadataFormats.XMP, (int)ImGearXMPTagIDs.Li, nameSpace);
                int index = xAttribs.Children.Add(nameTree);
            }
            nameTree.Children.P(new ImGearMetadataLeaf(ImGearMetadataFormats.XMP, (int)ImGearXMPTagIDs.Value, name, ImGearNativeDataTypes.STRING, false));
        }

        /// <summary>
        /// Sets the property "key:wK" to an array value. The Li is found or created, all its
        /// children are cleared, and a container tree tagged with bag is added. That container gets
        /// one ListItem per element, holding the element's ToString text. An int array {8, 8, 8}
        /// with Bag gives a Bag of three ListItems with Value "8"; an empty array leaves the Bag
        /// empty.
        /// </summary>
        internal static void JC(ImGearMetadataTree xAttribs, string key, string wK, System.Array array, ImGearXMPTagIDs bag)
        {
            string nameSpace = string.Format("{0}:{1}", key, wK);
            ImGearMetadataTree nameTree = xAttribs.Children.M(nameSpace);
            if (nameTree == null)
            {
                nameTree = new ImGearMetadataTree(ImGearMetadataFormats.XMP, (int)ImGearXMPTagIDs.Li, nameSpace);
                xAttribs.Children.Add(nameTree);
            }
            nameTree.Children.Clear();
            ImGearMetadataTree item = new ImGearMetadataTree(ImGearMetadataFormats.XMP, (int)bag);
            int index = nameTree.Children.Add(item);
            for (int indx = 0; indx < array.Length; indx++)
            {
                ImGearMetadataTree altItem = new ImGearMetadataTree(ImGearMetadataFormats.XMP, (int)ImGearXMPTagIDs.ListItem);
                item.Children.Add(altItem);
                altItem.Children.Add(new ImGearMetadataLeaf(ImGearMetadataFormats.XMP, (int)ImGearXMPTagIDs.Value, array.GetValue(indx).ToString(), ImGearNativeDataTypes.STRING, false));
            }
        }
        /// <summary>
        /// Copies one scalar tag into an XMP property: when the tag's leaf is missing or its data
        /// is null, the property is removed; otherwise it is set to the data's ToString text.
        /// </summary>
        internal static void KC(ImGearMetadataTree tree, ImGearMetadataTree xAttribs, Enum tag, string key, string wK)
        {
            ImGearMetadataLeaf leaf = tree.Children.L(tag);
            if ((leaf == null) || (leaf.Data == null))
            {
                HC(xAttribs, key, wK);
            }
            else
            {
                IC(xAttribs, key, wK, leaf.Data.ToString());
            }
        }
        /// <summary>
        /// Array counterpart of KC: the property is removed unless the tag's leaf holds a
        /// System.Array, which JC then writes as a container of the given kind.
        /// </summary>
        internal static void LC(ImGearMetadataTree tree, ImGearMetadataTree xAttribs, Enum tag, string key, string wK, ImGearXMPTagIDs bag)
        {
            ImGearMetadataLeaf leaf = tree.Children.L(tag);
            if ((leaf == null) || !(leaf.Data is System.Array))
            {
                HC(xAttribs, key, wK);
            }
            else
            {
                JC(xAttribs, key, wK, leaf.Data as System.Array, bag);
            }
        }
        /// <summary>
        /// Writes the MIME type of 'format' into the value of the dc:format property, when the
        /// tree holds one. A filter with no MIME type stores "" instead of null.
        /// </summary>
        internal static void MC(ImGearMetadataTree xAttribs, ImGearFormats format)
        {
            // Point to the format entry and set it to the MIME type of the file format
            ImGearMetadataNodeList fields = xAttribs.Children;
            ImGearMetadataTree formatTree = fields.M("http://purl.org/dc/elements/1.1/", ImGearXMPTagIDs.Alias, "dc:format");
            ImGearMetadataLeaf leaf = (formatTree != null) ? formatTree.Children.L(ImGearXMPTagIDs.Value) : null;
            if (leaf != null)
            {
                IImGearFormat filter = ImGearFileFormats.Filters.Get(format);
                string mimeType = filter.MIMEType;
                leaf.Data = (mimeType ?? "");
            }
        }
        /// <summary>
        /// Maps the metadata format of head.Child to a file format and updates dc:format through
        /// the overload above. Photoshop maps to PSD. A null head, a null child, or any unlisted
        /// format leaves xAttribs unchanged.
        /// </summary>
        internal static void MC(ImGearMetadataTree xAttribs, ImGearMetadataHead head)
        {
            if (head != null)
            {
                if (head.Child != null)
                {
                    ImGearFormats fmt = ImGearFormats.UNKNOWN;
                    switch (head.Child.Format)
                    {
                        case ImGearMetadataFormats.TIFF:
                            {
                                fmt = ImGearFormats.TIFF;
                                break;
                            }
                        case ImGearMetadataFormats.JPEG:
                            fmt = ImGearFormats.JPEG;
                            break;
                        case ImGearMetadataFormats.PNG:
                            fmt = ImGearFormats.PNG;
                            break;
                        case ImGearMetadataFormats.GIF:
                            fmt = ImGearFormats.GIF;
                            break;
                        case ImGearMetadataFormats.PDF:
                            {
                                fmt = ImGearFormats.PDF;
                                break;
                            }
                        case ImGearMetadataFormats.PS:
                            {
                                fmt = ImGearFormats.PS;
                                break;
                            }
                        case ImGearMetadataFormats.Photoshop:
                            fmt = ImGearFormats.PSD;
                            break;
                        case ImGearMetadataFormats.SPIFF:
                            fmt = ImGearFormats.SPIFF;
                            break;
                        case ImGearMetadataFormats.CineonDPX:
                            fmt = ImGearFormats.CineonDPX;
                            break;
                        default:
                            break;
                    }
                    if (fmt != ImGearFormats.UNKNOWN)
                        MC(xAttribs, fmt);
                }
            }
        }
        /// <summary>
        /// Copies TIFF tag values into the TIFF properties of the XMP tree. Each listed tag either
        /// sets or removes its property, so the XMP side ends up matching the tag tree for these
        /// tags. BitsPerSample and YCbCrSubSampling are written as Bags. Nothing changes unless
        /// both the TIFF attribute tree and its Alias child already exist.
        /// </summary>
        internal static void NC(ImGearMetadataTree xAttribs, ImGearMetadataTree tree)
        {
            ImGearMetadataTree tiffAttribs = xAttribs.Children.M(ImGearTIFDTagConstants.PSSRTiff);
            if (tiffAttribs == null)
                return; // want tiff attribs

            ImGearMetadataTree tags = tiffAttribs.Children.M(ImGearXMPTagIDs.Alias);
            if (tags == null)
                return;   // want for the tiff tags - empty bag

            KC(tree, tags, ImGearTIFTagIDs.IMAGE_WIDTH, ImGearTIFDTagConstants.TiffExifUrn, ImGearTIFDTagConstants.TIFFImageWidth);

            KC(tree, tags, ImGearTIFTagIDs.IMAGE_LENGTH, ImGearTIFDTagConstants.TiffExifUrn, ImGearTIFDTagConstants.TIFFImageLength);

            LC(tree, tags, ImGearTIFTagIDs.BITS_PER_SAMPLE, ImGearTIFDTagConstants.TiffExifUrn, ImGearTIFDTagConstants.TIFFBitsPerSample, ImGearXMPTagIDs.Bag);

            KC(tree, tags, ImGearTIFTagIDs.COMPRESSION, ImGearTIFDTagConstants.TiffExifUrn, ImGearTIFDTagConstants.TIFFCompression);

            KC(tree, tags, ImGearTIFTagIDs.PHOTOMETRIC_INTERPRETATION, ImGearTIFDTagConstants.TiffExifUrn, ImGearTIFDTagConstants.TIFFPhotometric);

            KC(tree, tags, ImGearTIFTagIDs.SAMPLES_PER_PIXEL, ImGearTIFDTagConstants.TiffExifUrn, ImGearTIFDTagConstants.TIFFSamplesPerPixel);

            KC(tree, tags, ImGearTIFTagIDs.PLANAR_CONFIGURATION, ImGearTIFDTagConstants.TiffExifUrn, ImGearTIFDTagConstants.TIFFPlanarConfiguration);

            KC(tree, tags, ImGearTIFTagIDs.X_RESOLUTION, ImGearTIFDTagConstants.TiffExifUrn, ImGearTIFDTagConstants.TIFFXResolution);

            KC(tree, tags, ImGearTIFTagIDs.Y_RESOLUTION, ImGearTIFDTagConstants.TiffExifUrn, ImGearTIFDTagConstants.TIFFYResolution);

            KC(tree, tags, ImGearTIFTagIDs.RESOLUTION_UNIT, ImGearTIFDTagConstants.TiffExifUrn, ImGearTIFDTagConstants.TIFFResolutionUnit);

            LC(tree, tags, ImGearTIFTagIDs.YCBCR_SUBSAMPLING, ImGearTIFDTagConstants.TiffExifUrn, ImGearTIFDTagConstants.TIFFYCbCrSubSampling, ImGearXMPTagIDs.Bag);

            KC(tree, tags, ImGearTIFTagIDs.YCBCR_POSITIONING, ImGearTIFDTagConstants.TiffExifUrn, ImGearTIFDTagConstants.TIFFYCbCrPositioning);
        }
        /// <summary>
        /// Runs the copy only when head.Child is a TIFF-format tree; other formats leave xAttribs
        /// untouched.
        /// </summary>
        internal static void NC(ImGearMetadataTree xAttribs, ImGearMetadataHead head)
        {
            if (head != null)
            {
                if ((head.Child != null) && (head.Child.Format == ImGearMetadataFormats.TIFF))
                {
                    if (head.Child is ImGearMetadataTree)
                        NC(xAttribs, (ImGearMetadataTree)head.Child);
                }
            }
        }
        /// <summary>
        /// EXIF counterpart of the TIFF copy: color space and pixel dimensions as scalars,
        /// ComponentsConfiguration as a Bag. Each property is set or removed to match the tag tree,
        /// and nothing changes when the EXIF attribute tree or its Alias child is missing.
        /// </summary>
        internal static void OC(ImGearMetadataTree xAttribs, ImGearMetadataTree tree)
        {
            ImGearMetadataTree exiftTree = xAttribs.Children.M(ImGearEXIFDTagConstants.PSSRExif);
            if (exiftTree == null)
                return; // want exif attribs

            ImGearMetadataTree xValues = exiftTree.Children.M(ImGearXMPTagIDs.Alias);
            if (xValues == null)
                return;   // want for the  tags - empty bag

            KC(tree, xValues, ImGearEXIFTagIDs.ColorSpace, ImGearEXIFDTagConstants.TagEXIFHeader, ImGearEXIFDTagConstants.EXIFColorSpace);

            KC(tree, xValues, ImGearEXIFTagIDs.PixelXDimension, ImGearEXIFDTagConstants.TagEXIFHeader, ImGearEXIFDTagConstants.EXIFPixelXDimension);

            KC(tree, xValues, ImGearEXIFTagIDs.PixelYDimension, ImGearEXIFDTagConstants.TagEXIFHeader, ImGearEXIFDTagConstants.EXIFPixelYDimension);

            LC(tree, xValues, ImGearEXIFTagIDs.ComponentsConfiguration, ImGearEXIFDTagConstants.TagEXIFHeader, ImGearEXIFDTagConstants.EXIFComponentsConfiguration, ImGearXMPTagIDs.Bag);
        }
        internal static void OC(ImGearMetadataTree xAttribs, ImGearMetadataHead head)
        {
            // Nothing changes when XVB.CB yields null.
            ImGearMetadataTree tree = XVB.CB(head);
            if (tree != null)
                OC(xAttribs, tree);
        }

        /// <summary>
        /// Rebuilds the TIFF properties from page data. The Alias tree is created when missing and
        /// then cleared, so only the five properties written below remain. Width and height come
        /// from the page's DIB. fx.C fills the BitsPerSample bag, and its Length is written as
        /// SamplesPerPixel. Compression is always written as "8". Nothing happens when the TIFF
        /// attribute tree is absent.
        /// </summary>
        private static void SetTiffAttributes(ImGearMetadataTree xAttribs, ImGearPage source, FX fx)
        {
            ImGearMetadataTree tiffAttribs = xAttribs.Children.M(ImGearTIFDTagConstants.PSSRTiff);
            if (tiffAttribs != null)
            {
                ImGearMetadataTree xValues = tiffAttribs.Children.M(ImGearXMPTagIDs.Alias);
                if (xValues == null)
                {
                    xValues = new ImGearMetadataTree(ImGearMetadataFormats.XMP, (int)ImGearXMPTagIDs.Alias);
                    int znd = tiffAttribs.Children.Add(xValues);
                }
                xValues.Children.Clear();

                IC(xValues, ImGearTIFDTagConstants.TiffExifUrn, ImGearTIFDTagConstants.TIFFImageWidth, source.DIB.Width.ToString());

                IC(xValues, ImGearTIFDTagConstants.TiffExifUrn, ImGearTIFDTagConstants.TIFFImageLength, source.DIB.Height.ToString());

                JC(xValues, ImGearTIFDTagConstants.TiffExifUrn, ImGearTIFDTagConstants.TIFFBitsPerSample, fx.C, ImGearXMPTagIDs.Bag);

                IC(xValues, ImGearTIFDTagConstants.TiffExifUrn, ImGearTIFDTagConstants.TIFFSamplesPerPixel, fx.C.Length.ToString());

                IC(xValues, ImGearTIFDTagConstants.TiffExifUrn, ImGearTIFDTagConstants.TIFFCompression, 8.ToString());
            }
        }

        /// <summary>
        /// Rebuilds the EXIF properties the same way: the Alias tree is created if needed, cleared,
        /// and given only the pixel X and Y dimensions from the DIB width and height.
        /// </summary>
        private static void SetExifAttributes(ImGearMetadataTree xAttribs, ImGearPage source)
        {
            ImGearMetadataTree exifAttribs = xAttribs.Children.M(ImGearEXIFDTagConstants.PSSRExif);
            if (exifAttribs != null)
            {
                ImGearMetadataTree xValues = exifAttribs.Children.M(ImGearXMPTagIDs.Alias);
                if (xValues == null)
                {
                    xValues = new ImGearMetadataTree(ImGearMetadataFormats.XMP, (int)ImGearXMPTagIDs.Alias);
                    exifAttribs.Children.Add(xValues);
                }
                xValues.Children.Clear();

                IC(xValues, ImGearEXIFDTagConstants.TagEXIFHeader, ImGearEXIFDTagConstants.EXIFPixelXDimension, source.DIB.Width.ToString());
                IC(xValues, ImGearEXIFDTagConstants.TagEXIFHeader, ImGearEXIFDTagConstants.EXIFPixelYDimension, source.DIB.Height.ToString());
            }
        }
        /// <summary>
        /// Updates the TIFF properties and then the EXIF properties from the page; each step runs
        /// only when its namespace tree exists in xAttribs.
        /// </summary>
        internal static void RC(ImGearMetadataTree xAttribs, ImGearPage source, FX fx)
        {
            SetTiffAttributes(xAttribs, source, fx);
            SetExifAttributes(xAttribs, source);
        }
    }
}
