/*
 * Reads the XMP metadata stream of a PDF document and records each problem it finds as a child of
 * one INCOMPLIANT_METADATA record in a preflight report. L runs only for the PDFA_1B_2005 and None
 * profiles. ReadMetadata fills both the raw packet string and a metadata tree, and the string must
 * parse as XML before anything else runs. Walk then visits the tree once, filling the shared
 * extension state and the name list I. CheckExtensions, CheckInfoEntries and CheckPacketHeader
 * read that state afterwards, so they must follow Walk, and every finding goes through AddRecord.
 */
using ImageGear.Formats.PDF;
using ImageGear.Formats;
using ImageGear.Core;
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;

namespace A
{
    sealed class KND
    {

        /// <summary>
        /// One property read from an extension schema by ReadProperty. Each field holds the
        /// pdfuaid:part value found under a differently named child, and a null field means that
        /// lookup found nothing, which CheckSchemaProperties reports.
        /// </summary>
        internal class SchemaProperty
        {
            /// <summary>
            /// Read from the dc:rights child. Joined with the schema Prefix, it forms the
            /// "Prefix/Name" string that CheckInfoEntries, CheckUsedProperties and
            /// CheckPropertyValues match node names against.
            /// </summary>
            internal string Name;
            internal string Category;
            internal string Description;
            /// <summary>
            /// Read from the dc:description child. When present, CheckValueType and FindValueType
            /// look it up among the schema's ValueTypes by exact Type.
            /// </summary>
            internal string ValueType;
        }

        /// <summary>
        /// One field of a value type, built by ReadValueTypeField. Its three strings come from the
        /// same lookup, so they are all null or all equal.
        /// </summary>
        internal class ValueTypeField
        {
            internal string Name;
            internal string Description;
            internal string ValueType;
        }

        /// <summary>
        /// A value type declared by an extension schema. Type is the key that CheckValueType and
        /// FindValueType compare with a property's ValueType.
        /// </summary>
        internal class ValueTypeInfo
        {
            internal string Type;
            internal String NamespaceUri;
            internal string Prefix;
            /// <summary>
            /// Filled from the rdf:Seq under the Schema child of the value type's description. It
            /// is empty when either node is missing, and CheckPropertyValues then skips properties
            /// of this type.
            /// </summary>
            internal List<ValueTypeField> Fields = new List<ValueTypeField>();
        }

        /// <summary>
        /// One extension schema, built by ReadSchema from an rdf:Bag child of the extension's
        /// rdf:alt node.
        /// </summary>
        internal class SchemaInfo
        {
            /// <summary>
            /// CheckExtensions compares this with the name of each top-level node that uses a
            /// schema; the first schema with an equal value is the one checked.
            /// </summary>
            internal string NamespaceUri;
            /// <summary>
            /// Text of the rdf:attribute leaf under the schema node's rdf:type child.
            /// CheckExtensions checks properties only for a schema whose Kind is "amd".
            /// </summary>
            internal string Kind;
            /// <summary>
            /// Prefix of every "Prefix/Name" string built from this schema's properties. A null
            /// Prefix concatenates as empty, giving "/Name".
            /// </summary>
            internal string Prefix;
            /// <summary>
            /// Set when the description has an rdf:Bag child, even if no rdf:Seq follows and
            /// Properties stays empty.
            /// </summary>
            internal bool HasProperties = false;
            internal List<SchemaProperty> Properties = new List<SchemaProperty>();
            internal List<ValueTypeInfo> ValueTypes = new List<ValueTypeInfo>();
            /// <summary>
            /// Linear search that returns the first value type whose Type equals the argument under
            /// ordinal comparison, or null. A null argument matches a value type whose Type is also
            /// null.
            /// </summary>
            internal ValueTypeInfo FindValueType(string type)
            {
                foreach (ValueTypeInfo valueType in ValueTypes)
                {
                    if (valueType.Type == type)
                    {
                        return valueType;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// A level-one node whose name IsKnownSchema rejects. ReadUsage records it so that
        /// CheckExtensions can match it to a declared schema.
        /// </summary>
        internal class SchemaUsage
        {
            /// <summary>
            /// The node name, which CheckExtensions compares with SchemaInfo.NamespaceUri.
            /// </summary>
            internal string Name;
            /// <summary>
            /// Kept so that CheckPropertyValues can look up property nodes under this node's
            /// rdf:type child.
            /// </summary>
            internal ImGearMetadataTree Tree;
            /// <summary>
            /// Names of the children of the node's rdf:type child, in order. CheckUsedProperties
            /// needs each one to equal some "Prefix/Name" of the matched schema.
            /// </summary>
            internal List<string> PropertyNames = new List<string>();
        }

        /// <summary>
        /// Shared result of Walk. ReadExtension sets the three flags and adds schemas, ProcessNode
        /// adds usages, and CheckExtensions and CheckInfoEntries read all of them afterwards.
        /// </summary>
        internal class ExtensionState
        {
            /// <summary>
            /// Set when a level-one x:xmpmeta node has an rdf:type tree child. The flags are set
            /// level by level in one call and never cleared, so HasRdf implies HasXmpMeta and
            /// HasDescription implies HasRdf.
            /// </summary>
            internal bool HasXmpMeta = false;
            internal bool HasRdf = false;
            internal bool HasDescription = false;
            internal List<SchemaInfo> Schemas = new List<SchemaInfo>();
            internal List<SchemaUsage> Usages = new List<SchemaUsage>();
        }

        /// <summary>
        /// The document whose root dictionary ReadMetadata reads, and whose FB.NT supplies the
        /// values compared in CheckInfoEntry.
        /// </summary>
        ImGearPDFDocument document;
        /// <summary>
        /// Receives findings through AddRecord. Its Records list is searched for an existing parent
        /// record.
        /// </summary>
        ImGearPDFPreflightReport report;
        /// <summary>
        /// L does nothing unless this is PDFA_1B_2005 or None.
        /// </summary>
        ImGearPDFPreflightProfile profile;
        /// <summary>
        /// Raw packet text, decoded as UTF-8 by ReadMetadata. It stays null when the root has no
        /// Metadata stream, and L then records the packet as wrongly formed.
        /// </summary>
        string xmpPacket;
        /// <summary>
        /// Tree built from the same stream bytes. L walks it only when it is non-null and the
        /// packet parsed as XML.
        /// </summary>
        ImGearMetadataTree metadataTree;
        /// <summary>
        /// Built over the document in the constructor. CheckInfoEntry calls its D method with each
        /// key and compares the out value with the document-side value.
        /// </summary>
        UOD packetValues;
        /// <summary>
        /// Keys that CheckInfoEntries checks in this order. cropP:UserProperties and dc:date get
        /// the loose comparison in ValuesMatch; the rest must match exactly.
        /// </summary>
        List<string> infoKeys = new List<string> { "dc:rights", "dc:title", "dc:creator", "dc:contributor", "dc:description", "dc:subject", "cropP:UserProperties", "dc:date" };
        /// <summary>
        /// CheckNode splits each entry on '/' and reads only its first two segments. Every entry
        /// here starts with x:xmpmeta, so that is the only node name CheckNode treats as found.
        /// </summary>
        List<string> knownPaths = new List<string> { "x:xmpmeta/rdf:RDF/rdf:Description", "x:xmpmeta/rdf:RDF/rdf:Description/rdf:type", "x:xmpmeta/rdf:RDF/rdf:Description/rdf:type/rdf:Seq", "x:xmpmeta/rdf:RDF/rdf:Description/rdf:type/rdf:alt", 
            "x:xmpmeta/rdf:RDF/rdf:Description/rdf:type/rdf:Bag", "x:xmpmeta/rdf:RDF/rdf:Description/rdf:type/rdf:Nested", "x:xmpmeta/rdf:RDF/rdf:Description/xmp:Author",
            "x:xmpmeta/rdf:RDF/rdf:Description/xmp:Author/rdf:Seq", "x:xmpmeta/rdf:RDF/rdf:Description/xmp:Author/rdf:alt", "x:xmpmeta/rdf:RDF/rdf:Description/xmp:Author/rdf:Bag",
            "x:xmpmeta/rdf:RDF/rdf:Description/xmp:Author/rdf:Nested", "x:xmpmeta/rdf:RDF/rdf:Description/xmp:contributor", "x:xmpmeta/rdf:RDF/rdf:Description/xmp:contributor/rdf:Seq", 
"x:xmpmeta/rdf:RDF/rdf:Description/xmp:contributor/rdf:alt", "x:xmpmeta/rdf:RDF/rdf:Description/xmp:contributor/rdf:Bag", "x:xmpmeta/rdf:RDF/rdf:Description/xmp:contributor/rdf:Nested",
"x:xmpmeta/rdf:RDF/rdf:Description/xmp:coverage", "x:xmpmeta/rdf:RDF/rdf:Description/xmp:coverage/rdf:Seq", "x:xmpmeta/rdf:RDF/rdf:Description/xmp:coverage/rdf:alt", 
"x:xmpmeta/rdf:RDF/rdf:Description/xmp:coverage/rdf:Bag", "x:xmpmeta/rdf:RDF/rdf:Description/xmp:coverage/rdf:Nested", "x:xmpmeta/rdf:RDF/rdf:Description/xmp:creator", 
"x:xmpmeta/rdf:RDF/rdf:Description/xmp:creator/rdf:Seq", "x:xmpmeta/rdf:RDF/rdf:Description/xmp:creator/rdf:alt", "x:xmpmeta/rdf:RDF/rdf:Description/xmp:creator/rdf:Bag", 
"x:xmpmeta/rdf:RDF/rdf:Description/xmp:creator/rdf:Nested", "x:xmpmeta/rdf:RDF/rdf:Description/xmp:date", "x:xmpmeta/rdf:RDF/rdf:Description/xmp:date/rdf:Seq",
"x:xmpmeta/rdf:RDF/rdf:Description/xmp:date/rdf:alt", "x:xmpmeta/rdf:RDF/rdf:Description/xmp:date/rdf:Bag", "x:xmpmeta/rdf:RDF/rdf:Description/xmp:date/rdf:Nested",
"x:xmpmeta/rdf:RDF/rdf:Description/dc:format", "x:xmpmeta/rdf:RDF/rdf:Description/dc:format/rdf:Seq", "x:xmpmeta/rdf:RDF/rdf:Description/dc:format/rdf:alt", 
"x:xmpmeta/rdf:RDF/rdf:Description/dc:format/rdf:Bag", "x:xmpmeta/rdf:RDF/rdf:Description/dc:format/rdf:Nested", "x:xmpmeta/rdf:RDF/rdf:Description/dc:identifier",
"x:xmpmeta/rdf:RDF/rdf:Description/dc:identifier/rdf:Seq", "x:xmpmeta/rdf:RDF/rdf:Description/dc:identifier/rdf:Bag", "x:xmpmeta/rdf:RDF/rdf:Description/dc:identifier/rdf:alt",
"x:xmpmeta/rdf:RDF/rdf:Description/dc:identifier/rdf:Nested","x:xmpmeta/rdf:RDF/rdf:Description/dc:source", "x:xmpmeta/rdf:RDF/rdf:Description/dc:source/rdf:Seq",
"x:xmpmeta/rdf:RDF/rdf:Description/dc:source/rdf:alt", "x:xmpmeta/rdf:RDF/rdf:Description/dc:source/rdf:Bag", "x:xmpmeta/rdf:RDF/rdf:Description/dc:source/rdf:Nested",
"x:xmpmeta/rdf:RDF/rdf:Description/dc:title", "x:xmpmeta/rdf:RDF/rdf:Description/dc:title/rdf:Seq", "x:xmpmeta/rdf:RDF/rdf:Description/dc:title/rdf:alt", 
"x:xmpmeta/rdf:RDF/rdf:Description/dc:title/rdf:Bag", "x:xmpmeta/rdf:RDF/rdf:Description/dc:title/rdf:Nested", "x:xmpmeta/rdf:RDF/rdf:Description/dc:description",
"x:xmpmeta/rdf:RDF/rdf:Description/dc:description/rdf:Seq", "x:xmpmeta/rdf:RDF/rdf:Description/dc:description/rdf:Bag", "x:xmpmeta/rdf:RDF/rdf:Description/dc:description/rdf:alt",
"x:xmpmeta/rdf:RDF/rdf:Description/dc:description/rdf:Nested", "x:xmpmeta/rdf:RDF/rdf:Description/dc:rights", "x:xmpmeta/rdf:RDF/rdf:Description/dc:rights/rdf:Seq",
"x:xmpmeta/rdf:RDF/rdf:Description/dc:rights/rdf:alt", "x:xmpmeta/rdf:RDF/rdf:Description/dc:rights/rdf:Bag", "x:xmpmeta/rdf:RDF/rdf:Description/dc:rights/rdf:Nested", 
"x:xmpmeta/rdf:RDF/rdf:Description/dc:subject", "x:xmpmeta/rdf:RDF/rdf:Description/dc:subject/rdf:Seq", "x:xmpmeta/rdf:RDF/rdf:Description/dc:subject/rdf:alt",
"x:xmpmeta/rdf:RDF/rdf:Description/dc:subject/rdf:Bag", "x:xmpmeta/rdf:RDF/rdf:Description/dc:subject/rdf:Nested", "x:xmpmeta/rdf:RDF/rdf:Description/dc:language",
"x:xmpmeta/rdf:RDF/rdf:Description/dc:language/rdf:Seq", "x:xmpmeta/rdf:RDF/rdf:Description/dc:language/rdf:alt", "x:xmpmeta/rdf:RDF/rdf:Description/dc:language/rdf:Bag", 
"x:xmpmeta/rdf:RDF/rdf:Description/dc:language/rdf:Nested", "x:xmpmeta/rdf:RDF/rdf:Description/dc:publisher", "x:xmpmeta/rdf:RDF/rdf:Description/dc:publisher/rdf:Seq", 
"x:xmpmeta/rdf:RDF/rdf:Description/dc:publisher/rdf:alt", "x:xmpmeta/rdf:RDF/rdf:Description/dc:publisher/rdf:Bag", "x:xmpmeta/rdf:RDF/rdf:Description/dc:publisher/rdf:Nested",
"x:xmpmeta/rdf:RDF/rdf:Description/dc:relation", "x:xmpmeta/rdf:RDF/rdf:Description/dc:relation/rdf:Seq", "x:xmpmeta/rdf:RDF/rdf:Description/dc:relation/rdf:alt",
"x:xmpmeta/rdf:RDF/rdf:Description/dc:relation/rdf:Bag", "x:xmpmeta/rdf:RDF/rdf:Description/dc:relation/rdf:Nested", "x:xmpmeta/rdf:RDF/rdf:Description/dc:date",
"x:xmpmeta/rdf:RDF/rdf:Description/dc:date/rdf:Seq", "x:xmpmeta/rdf:RDF/rdf:Description/dc:date/rdf:alt", "x:xmpmeta/rdf:RDF/rdf:Description/dc:date/rdf:Bag",
"x:xmpmeta/rdf:RDF/rdf:Description/dc:date/rdf:Nested", "x:xmpmeta/rdf:RDF/rdf:Description/dc:creator", "x:xmpmeta/rdf:RDF/rdf:Description/dc:creator/rdf:Seq", 
"x:xmpmeta/rdf:RDF/rdf:Description/dc:creator/rdf:alt", "x:xmpmeta/rdf:RDF/rdf:Description/dc:creator/rdf:Bag", "x:xmpmeta/rdf:RDF/rdf:Description/dc:creator/rdf:Nested", 
"x:xmpmeta/rdf:RDF/rdf:Description/dc:type", "x:xmpmeta/rdf:RDF/rdf:Description/dc:type/rdf:Seq", "x:xmpmeta/rdf:RDF/rdf:Description/dc:type/rdf:alt",
"x:xmpmeta/rdf:RDF/rdf:Description/dc:type/rdf:Bag", "x:xmpmeta/rdf:RDF/rdf:Description/dc:type/rdf:Nested", "x:xmpmeta/rdf:RDF/rdf:Description/dc:contributor",
"x:xmpmeta/rdf:RDF/rdf:Description/dc:contributor/rdf:Seq", "x:xmpmeta/rdf:RDF/rdf:Description/dc:contributor/rdf:alt", "x:xmpmeta/rdf:RDF/rdf:Description/dc:contributor/rdf:Bag", 
"x:xmpmeta/rdf:RDF/rdf:Description/dc:contributor/rdf:Nested", "x:xmpmeta/rdf:RDF/rdf:Description/dc:coverage", "x:xmpmeta/rdf:RDF/rdf:Description/dc:coverage/rdf:Seq",
"x:xmpmeta/rdf:RDF/rdf:Description/dc:coverage/rdf:alt", "x:xmpmeta/rdf:RDF/rdf:Description/dc:coverage/rdf:Bag", "x:xmpmeta/rdf:RDF/rdf:Description/dc:coverage/rdf:Nested",
"x:xmpmeta/rdf:RDF/rdf:Description/dc:creator", "x:xmpmeta/rdf:RDF/rdf:Description/dc:creator/rdf:Nested", "x:xmpmeta/rdf:RDF/rdf:Description/dc:creator/rdf:Bag", 
"x:xmpmeta/rdf:RDF/rdf:Description/dc:creator/rdf:alt", "x:xmpmeta/rdf:RDF/rdf:Description/Title", "x:xmpmeta/rdf:RDF/rdf:Description/Title/rdf:Seq", 
"x:xmpmeta/rdf:RDF/rdf:Description/Title/rdf:alt", "x:xmpmeta/rdf:RDF/rdf:Description/Title/rdf:Bag", "x:xmpmeta/rdf:RDF/rdf:Description/Title/rdf:Nested" };



        /// <summary>
        /// Names of nodes that CheckNode did not find in knownPaths, in visit order and with
        /// repeats. CheckInfoEntries records each one that matches no "Prefix/Name" of any declared
        /// schema property.
        /// </summary>
        internal List<string> I = new List<string>();
        internal List<string> J = new List<string>();
        /// <summary>
        /// Filled during Walk and read by the checks that L runs after it.
        /// </summary>
        private ExtensionState extension = new ExtensionState();

        /// <summary>
        /// Only stores the arguments and builds the UOD over the document; no metadata is read
        /// until L runs.
        /// </summary>
        internal KND(ImGearPDFDocument document, ImGearPDFPreflightReport report, ImGearPDFPreflightProfile profile)
        {
            this.document = document;
            this.report = report;
            this.profile = profile;
            packetValues = new UOD(this.document);
        }

        public void L()
        {
            if (profile == ImGearPDFPreflightProfile.PDFA_1B_2005 || profile == ImGearPDFPreflightProfile.None)
            {

                // This call also sets xmpPacket, so the string tests below depend on it running
                // first.
                metadataTree = (ImGearMetadataTree)ReadMetadata();
                if (metadataTree == null)
                {
                    AddRecord(ImGearPDFPreflightReportCodes.INCOMPLIANT_METADATA, "xpak exists in file stream but metadata tree is null");
                }
                // Stays false for a missing or empty packet, so that case reaches the wrongly
                // formed record below.
                bool wellFormed = false;
                if (xmpPacket != null && xmpPacket.Length > 0)
                {
                    // This is a plain substring test on the raw text, so a match inside a comment
                    // or an attribute value also passes.
                    if (!xmpPacket.Contains("rdf:Description"))
                    {
                        AddRecord(ImGearPDFPreflightReportCodes.INCOMPLIANT_METADATA, "xpak exists with wrong value");
                    }
                    wellFormed = IsWellFormedXml(xmpPacket);
                }
                
                if (wellFormed)
                {
                    if (metadataTree != null)
                    {
                        // Level 0 is the root, so ProcessNode treats the root's direct children as
                        // level 1.
                        Walk(metadataTree, 0);
                        CheckExtensions();
                        CheckInfoEntries();
                        // Needs a non-null xmpPacket, which holds here because wellFormed is true
                        // only for a non-empty packet.
                        CheckPacketHeader();
                    }
                }
                else
                {
                    AddRecord(ImGearPDFPreflightReportCodes.INCOMPLIANT_METADATA, "wrongly formed xpak ");
                }
            }
        }

        /// <summary>
        /// Reads the whole text with a default XmlReader and returns false on any exception. An
        /// error anywhere in the text fails the test, not only one near the root, and reading stops
        /// at the first error.
        /// </summary>
        private bool IsWellFormedXml(string xml)
        {
     
            using (System.Xml.XmlReader reader = System.Xml.XmlReader.Create((TextReader)new StringReader(xml)))
            {
                try
                {
                    while (reader.Read())
                    {
                    }
                }
                catch (Exception)
                {
                    return false;
                }


            }
            return true;
        }
        /// <summary>
        /// Looks only at the first line of the packet: the text before the first '\n', or before
        /// the first '\r' when there is no '\n', or the whole packet when there is neither. For
        /// "&lt;?xpacket ...?&gt;\r\n&lt;x:xmpmeta ...&gt;" the first line is the xpacket header
        /// plus its '\r', so x:xmpmeta is not seen there. A one-line packet that holds x:xmpmeta
        /// gets a record.
        /// </summary>
        private void CheckPacketHeader()
        {


            string firstLine = xmpPacket;
            int lineEnd = firstLine.IndexOf('\n');
            if (lineEnd < 0)
            {
                lineEnd = firstLine.IndexOf('\r');
            }
           
            if (lineEnd >= 0)
            {
                firstLine = firstLine.Substring(0, lineEnd);
            }

            // The two substring tests are independent, so one line can add both records.
            if (firstLine.IndexOf("<?pdfaExtension") >= 0)
            {
                AddRecord(ImGearPDFPreflightReportCodes.INCOMPLIANT_METADATA, "must not have xpak");
            }
            if (firstLine.IndexOf("x:xmpmeta") >= 0)
            {
                AddRecord(ImGearPDFPreflightReportCodes.INCOMPLIANT_METADATA, "xpak contains adobe:ns:meta");
            }
        }

        private void CheckInfoEntries()
        {
            foreach (string key in infoKeys)
            {
                CheckInfoEntry(key);
            }
           
            foreach (string name in I)
            {
                bool isFoundAndContinue = false;
                foreach (SchemaInfo schema in extension.Schemas)
                {
                    foreach (SchemaProperty property in schema.Properties)
                    {

                        string path = schema.Prefix + "/" + property.Name;
                        if (path == name)
                        {
                            isFoundAndContinue = true;
                            break;
                        }

                    }
                    // isFoundAndContinue lets the inner break also end the loop over schemas.
                    if (isFoundAndContinue == true)
                    {
                        break;
                    }
                }
                if (!isFoundAndContinue)
                {
                    AddRecord(ImGearPDFPreflightReportCodes.INCOMPLIANT_METADATA, "uncompatible pdfuua information in xpak " + name);
                }
            }
        }

        /// <summary>
        /// Nothing is checked when FB.NT gives null or an empty string for the key. Otherwise, when
        /// D returns false the key gets one record and no comparison, and when D returns true the
        /// two values go through ValuesMatch.
        /// </summary>
        private void CheckInfoEntry(string key)
        {
            string infoValue = this.document.FB.NT(key);
            
            if (infoValue != null)
            {
                if (infoValue != string.Empty)
                {
                    string packetValue;
                    bool found = packetValues.D(key, out packetValue);
                    if (!found)
                    {
                        AddRecord(ImGearPDFPreflightReportCodes.INCOMPLIANT_METADATA, "metadata information : " + key + " does not exist in xpak");
                        return;
                    }
                    if (!ValuesMatch(key, infoValue, packetValue))
                    {
                        AddRecord(ImGearPDFPreflightReportCodes.INCOMPLIANT_METADATA, "metadata information : " + key + " not compatible with with xpak");
                    }


                }


            }

        }

        /// <summary>
        /// For cropP:UserProperties and dc:date, this removes spaces, '/', '\r' and '\n' from the
        /// document-side value. From the packet-side value it removes the exact text
        /// &lt;rdf:liparseType="Resource"&gt;, '/' and '\n', so spaces and '\r' stay there. It then
        /// compares the two. For example, "a b/c" and "a/bc" both become "abc" and match. Every
        /// other key needs an exact ordinal match, case included.
        /// </summary>
        private bool ValuesMatch(string key, string infoValue, string packetValue)
        {
            if (key == "cropP:UserProperties" || key == "dc:date")
            {
                infoValue = infoValue.Replace(" ", "").Replace("/", "").Replace("\r", "").Replace("\n", "");
                packetValue = packetValue.Replace("<rdf:liparseType=\"Resource\">", "").Replace("/", "").Replace("\n", "");
                return infoValue == packetValue;
            }
            else
            {
                return infoValue == packetValue;
            }
        }

        /// <summary>
        /// Returns the first direct child whose Name equals name exactly, or null when there are no
        /// children or none match. A later child with the same name is never returned. The tree
        /// argument must not be null, because its Children are read first.
        /// </summary>
        private ImGearMetadataNode FindChild(ImGearMetadataTree tree, string name)
        {
            ImGearMetadataNode child = null;
            if (tree.Children != null)
            {
                if (tree.Children.Count > 0)
                {
                    for (int i = 0; i < tree.Children.Count; i++)
                    {
                        if (tree.Children[i].Name == name)
                        {
                            child = tree.Children[i];
                            break;
                        }
                    }
                }
            }
            return child;
        }


        /// <summary>
        /// Works in two steps: it finds the child named name, then that child's pdfuaid:part child,
        /// and returns that node's Data as text whatever name was asked for. The named child must
        /// be a tree and pdfuaid:part must be a leaf, or a cast throws. A missing node at either
        /// step gives null.
        /// </summary>
        private string GetChildValue(ImGearMetadataNode node, string name)
        {
            // The node is cast to a tree without a check. A null node gives null without a
            // lookup. Callers pass the result of a FindChild on
            // "rdf:Description".
            ImGearMetadataTree child = node == null ? null : (ImGearMetadataTree)FindChild((ImGearMetadataTree)node, name);
            if (child == null)
            {
                return null;
            }
            ImGearMetadataNode leaf = FindChild(child, "pdfuaid:part");
            if (leaf == null)
            {
                return null;
            }
            return ((ImGearMetadataLeaf)leaf).Data.ToString();
        }

        /// <summary>
        /// Returns the text of the pdfuaid:part leaf under a tree node. A leaf node, or a tree
        /// without that child, gives null.
        /// </summary>
        private string GetValue(ImGearMetadataNode node)
        {
            if (node is ImGearMetadataTree)
            {
                ImGearMetadataTree tree = (ImGearMetadataTree)node;
                ImGearMetadataNode leaf = FindChild(tree, "pdfuaid:part");
                if (leaf == null)
                {
                    return null;
                }
                return ((ImGearMetadataLeaf)leaf).Data.ToString();
            }
            return null;
        }
        /// <summary>
        /// Each field is the pdfuaid:part value of one child of the item's rdf:Description: Name
        /// from dc:rights, Category from dc:title, Description from dc:creator and ValueType from
        /// dc:description. The item must be a tree. When it has no rdf:Description, every field is
        /// null and CheckSchemaProperties records four findings for it.
        /// </summary>
        private SchemaProperty ReadProperty(ImGearMetadataNode node)
        {
            SchemaProperty property = new SchemaProperty();
            ImGearMetadataNode description = FindChild((ImGearMetadataTree)node, "rdf:Description");
            property.Name = GetChildValue(description, "dc:rights");
            property.Category = GetChildValue(description, "dc:title");
            property.Description = GetChildValue(description, "dc:creator");
            property.ValueType = GetChildValue(description, "dc:description");
            return property;
        }

        /// <summary>
        /// All three fields read the same rdf:type lookup, so a field is either all null or one
        /// value three times. CheckValueTypeFields therefore records three findings for a missing
        /// value, or none, and in the second case passes that value to CheckValueType.
        /// </summary>
        private ValueTypeField ReadValueTypeField(ImGearMetadataNode node)
        {
            ValueTypeField field = new ValueTypeField();
            ImGearMetadataNode description = FindChild((ImGearMetadataTree)node, "rdf:Description");
            field.Name = GetChildValue(description, "rdf:type");
            field.Description = GetChildValue(description, "rdf:type");
            field.ValueType = GetChildValue(description, "rdf:type");
            return field;
        }

        /// <summary>
        /// Type, NamespaceUri and Prefix come from one rdf:type lookup, so when Type is set the
        /// other two equal it. The item must have an rdf:Description tree child, because the Schema
        /// lookup reads that node directly. Fields come from Schema/rdf:Seq in order; the loop
        /// reads none when rdf:Seq is missing or is a leaf.
        /// </summary>
        private ValueTypeInfo ReadValueType(ImGearMetadataNode node)
        {
            ValueTypeInfo valueType = new ValueTypeInfo();
            ImGearMetadataNode description = FindChild((ImGearMetadataTree)node, "rdf:Description");
            valueType.Type = GetChildValue(description, "rdf:type");
            valueType.NamespaceUri = GetChildValue(description, "rdf:type");
            valueType.Prefix = GetChildValue(description, "rdf:type");
            ImGearMetadataNode fieldsNode = FindChild((ImGearMetadataTree)description, "Schema");
            if (fieldsNode != null)
            {
                ImGearMetadataNode seqNode = FindChild((ImGearMetadataTree)fieldsNode, "rdf:Seq");
                ImGearMetadataTree seq = seqNode as ImGearMetadataTree;
                for (int i = 0; seq != null && i < seq.Children.Count; i++)
                {
                    valueType.Fields.Add(ReadValueTypeField(seq.Children[i]));
                }
            }
            return valueType;
        }

        /// <summary>
        /// Builds the schema from the item's rdf:Description: NamespaceUri and Prefix from its
        /// pdfuaid:about and pdfuaid:prefix children, properties from rdf:Bag/rdf:Seq and value
        /// types from rdf:alt/rdf:Seq. Kind alone is read from the item itself, through its
        /// rdf:type child. As in ReadValueType, the description must be present, because the Bag
        /// and alt lookups read it directly.
        /// </summary>
        private SchemaInfo ReadSchema(ImGearMetadataNode node)
        {
            SchemaInfo schema = new SchemaInfo();
            ImGearMetadataNode description = FindChild((ImGearMetadataTree)node, "rdf:Description");
            // A missing type or attribute leaves the kind null. A present attribute must be a
            // leaf, because the cast and Data read below run on it.
            ImGearMetadataNode typeNode = FindChild((ImGearMetadataTree)node, "rdf:type");
            ImGearMetadataNode attribute = typeNode == null ? null : FindChild((ImGearMetadataTree)typeNode, "rdf:attribute");
            schema.NamespaceUri = GetChildValue(description, "pdfuaid:about");
            schema.Prefix = GetChildValue(description, "pdfuaid:prefix");
            schema.Kind = attribute == null ? null : ((ImGearMetadataLeaf)attribute).Data.ToString();
            ImGearMetadataNode propertiesNode = FindChild((ImGearMetadataTree)description, "rdf:Bag");
            if (propertiesNode != null)
            {
                schema.HasProperties = true;
                ImGearMetadataNode propertiesSeqNode = FindChild((ImGearMetadataTree)propertiesNode, "rdf:Seq");
                // The "as" cast gives null when the inner sequence is missing or is a leaf. The
                // loop below then reads no items.
                ImGearMetadataTree propertiesSeq = propertiesSeqNode as ImGearMetadataTree;
                for (int i = 0; propertiesSeq != null && i < propertiesSeq.Children.Count; i++)
                {
                    schema.Properties.Add(ReadProperty(propertiesSeq.Children[i]));
                }
            }
            // Value types are read after properties, but nothing here links the two.
            // CheckValueType and FindValueType join them later by Type.
            ImGearMetadataNode valueTypesNode = FindChild((ImGearMetadataTree)description, "rdf:alt");
            if (valueTypesNode != null)
            {
                ImGearMetadataNode valueTypesSeqNode = FindChild((ImGearMetadataTree)valueTypesNode, "rdf:Seq");
                ImGearMetadataTree valueTypesSeq = valueTypesSeqNode as ImGearMetadataTree;
                for (int i = 0; valueTypesSeq != null && i < valueTypesSeq.Children.Count; i++)
                {
                    schema.ValueTypes.Add(ReadValueType(valueTypesSeq.Children[i]));
                }
            }
            return schema;
        }



        /// <summary>
        /// Called for each level-one x:xmpmeta node. It descends through rdf:type, then rdf:RDF,
        /// then rdf:alt, each of which must be a tree, and sets one flag per level. Every rdf:Bag
        /// child of the last node becomes a schema; other children are ignored. When several
        /// x:xmpmeta nodes are visited, the flags stay set and the schemas accumulate.
        /// </summary>
        private void ReadExtension(ImGearMetadataTree tree)
        {
            ImGearMetadataNode xmpMeta = FindChild(tree, "rdf:type"); 
            if (xmpMeta != null && xmpMeta is ImGearMetadataTree)
            {
                extension.HasXmpMeta = true;
                ImGearMetadataNode rdf = FindChild((ImGearMetadataTree)xmpMeta, "rdf:RDF");
                if (rdf != null && rdf is ImGearMetadataTree)
                {
                    extension.HasRdf = true;
                    ImGearMetadataNode descriptionNode = FindChild((ImGearMetadataTree)rdf, "rdf:alt");
                    if (descriptionNode == null)
                    {
                        return;
                    }
                    if (descriptionNode is ImGearMetadataTree)
                    {
                        extension.HasDescription = true;
                        ImGearMetadataTree description = (ImGearMetadataTree)descriptionNode;
                        for (int i = 0; i < description.Children.Count; i++)
                        {
                            ImGearMetadataNode child = description.Children[i];
                            if (child.Name == "rdf:Bag")
                            {
                                extension.Schemas.Add(ReadSchema(child));
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Exact, case-sensitive match against a fixed set of names. ProcessNode uses it to split
        /// level-one nodes into those whose rdf:type children go to CheckNode and those recorded as
        /// schema usages.
        /// </summary>
        private bool IsKnownSchema(string name)
        {
            bool known = false;
            if (name == "rdf:type")
            {
                known = true;
            }
            else if (name == "rdf:Seq")
            {
                known = true;
            }
            else if (name == "rdf:alt")
            {
                known = true;
            }
            else if (name == "x:xmpmeta")
            {
                known = true;
            }
            else if (name == "rdf:Nested")
            {
                known = true;
            }
            else if (name == "xmp:Author")
            {
                known = true;
            }
            else if (name == "dc:contributor")
            {
                known = true;
            }
            else if (name == "dc:coverage")
            {
                known = true;
            }
            else if (name == "dc:creator")
            {
                known = true;
            }
            else if (name == "dc:date")
            {
                known = true;
            }
            else if (name == "dc:format")
            {
                known = true;
            }
            else if (name == "dc:identifier")
            {
                known = true;
            }
            else if (name == "dc:source")
            {
                known = true;
            }
            else if (name == "dc:title")
            {
                known = true;
            }
            else if (name == "dc:description")
            {
                known = true;
            }
            return known;
        }

        /// <summary>
        /// A node counts as found when its name equals the first '/'-separated segment of a
        /// knownPaths entry. The loop stops at the first such entry, comparing its second segment
        /// with rdf:Seq, rdf:alt, rdf:Description and rdf:attribute to choose a further check. A
        /// node found in no entry has its name added to I, which CheckInfoEntries checks later. The
        /// only further descent is through CheckDescription, which calls CheckNode on
        /// grandchildren.
        /// </summary>
        private void CheckNode(ImGearMetadataNode node)
        {
            bool isFound = false;

            foreach (string path in knownPaths)
            {
                // Split runs for every entry on every call, so the cost grows with the size of
                // knownPaths times the number of nodes checked.
                string[] parts = path.Split('/');
                if (node.Name == parts[0])
                {
                    isFound = true;
                    // An entry with no '/' ends the search with no further check.
                    if (parts.Length <= 1)
                    {
                        break;
                    }
                    if(parts[1] == "rdf:Seq")
                    {
                        CheckSeq(node);
                    }
                    if (parts[1] == "rdf:alt")
                    {
                        CheckAlt(node);
                        break;
                    }
                    if (parts[1] == "rdf:Description")
                    {
                        CheckDescription(node);
                        break;
                    }
                    if (parts[1] == "rdf:attribute")
                    {
                        CheckQualifiedName(node);
                    }
                    break;
                }
                
            }
            if (!isFound)
            {
                I.Add(node.Name);
            }

        }
        /// <summary>
        /// Prefers an rdf:Description child and falls back to rdf:type. The chosen child must be a
        /// tree, or the cast throws, and each of its children goes through CheckNode. A leaf node,
        /// or one with neither child, is skipped without a record.
        /// </summary>
        private void CheckDescription(ImGearMetadataNode node)
        {
            if (node is ImGearMetadataTree)
            {
                ImGearMetadataTree tree = (ImGearMetadataTree)node;
                ImGearMetadataNode container = FindChild(tree, "rdf:Description");
                if (container == null)
                {
                    container = FindChild(tree, "rdf:type");
                }
                if (container != null)
                {
                    ImGearMetadataTree containerTree = (ImGearMetadataTree)container;
                    if (containerTree.Children != null)
                    {
                        if (containerTree.Children.Count > 0)
                        {
                            foreach (ImGearMetadataNode child in containerTree.Children)
                            {
                                CheckNode(child);
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Splits the node's pdfuaid:part text on ':' and records a finding when that gives one
        /// part. "abc" and an empty string each give one part and get a record, while "pdf:x"
        /// passes. A node without that value is not checked.
        /// </summary>
        private void CheckQualifiedName(ImGearMetadataNode node)
        {
                string value = GetValue(node);
                if (value != null)
                {
                    string[] parts = value.Split(':');
                    if (parts.Length == 1)
                    {
                        AddRecord(ImGearPDFPreflightReportCodes.INCOMPLIANT_METADATA, "wrong pdfua tag " + node.Name);
                    }
                }
            
        }
        /// <summary>
        /// Looks for a direct child named rdf:alt. A leaf node cannot have one, so unlike in
        /// CheckSeq it always gets a record here.
        /// </summary>
        private void CheckAlt(ImGearMetadataNode node)
        {
            bool found = false;
            if (node is ImGearMetadataTree)
            {
                found = false;
                ImGearMetadataTree tree = (ImGearMetadataTree)node;
                if (tree.Children != null)
                {
                    if (tree.Children.Count > 0)
                    {
                        foreach (ImGearMetadataNode child in tree.Children)
                        {
                            if (child.Name == "rdf:alt")
                            {
                                found = true;
                                break;
                            }
                        }
                    }
                }
            }
            if (!found)
            {
                AddRecord(ImGearPDFPreflightReportCodes.INCOMPLIANT_METADATA, "requires rdf:alt" + node.Name);
            }
        }

        /// <summary>
        /// found starts as true, so a leaf node passes without a record. Only a tree with no direct
        /// rdf:Seq child, including an empty tree, is reported.
        /// </summary>
        private void CheckSeq(ImGearMetadataNode node)
        {
            bool found = true;
            if (node is ImGearMetadataTree)
            {
                found = false;
                ImGearMetadataTree tree = (ImGearMetadataTree)node;
                if (tree.Children != null)
                {
                    if (tree.Children.Count > 0)
                    {
                        foreach (ImGearMetadataNode child in tree.Children)
                        {
                            if (child.Name == "rdf:Seq")
                            {
                                found = true;
                                break;
                            }
                        }
                    }
                }
            }
            if (!found)
            {
                AddRecord(ImGearPDFPreflightReportCodes.INCOMPLIANT_METADATA, "requires rdf:Seq" + node.Name);
            }
        }

        /// <summary>
        /// Records the node and the names of the children of its rdf:type child. Without rdf:type
        /// the name list is empty, so CheckUsedProperties has nothing to check; a leaf rdf:type
        /// makes the cast throw.
        /// </summary>
        private SchemaUsage ReadUsage(ImGearMetadataTree tree)
        {
            SchemaUsage usage = new SchemaUsage();
            usage.Name = tree.Name;
            usage.Tree = tree;
            ImGearMetadataNode container = FindChild(tree, "rdf:type");
            if (container != null)
            {
                ImGearMetadataTree containerTree = (ImGearMetadataTree)container;
                if (containerTree.Children != null)
                {
                    if (containerTree.Children.Count > 0)
                    {
                        foreach (ImGearMetadataNode child in containerTree.Children)
                        {
                            usage.PropertyNames.Add(child.Name);
                        }
                    }
                }
            }
            return usage;
        }

        /// <summary>
        /// Acts only on level-one nodes, the children of the root. x:xmpmeta goes to ReadExtension,
        /// names that IsKnownSchema rejects become usages, and for the rest each child of their
        /// rdf:type child goes to CheckNode. Walk also calls this method for deeper levels, but
        /// those calls change nothing.
        /// </summary>
        private void ProcessNode(ImGearMetadataTree tree, int level)
        {
            if (tree.Name == "x:xmpmeta" && level == 1)
            {
                ReadExtension(tree);
            }
            else
            {
                if (level == 1)
                {
                    if (!(IsKnownSchema(tree.Name)))
                    {
                        SchemaUsage usage = ReadUsage(tree);
                        extension.Usages.Add(usage);
                    }
                    else
                    {
                        ImGearMetadataNode container = FindChild(tree, "rdf:type");
                        if (container != null)
                        {
                            ImGearMetadataTree containerTree = (ImGearMetadataTree)container;
                            if (containerTree.Children != null)
                            {
                                if (containerTree.Children.Count > 0)
                                {
                                    foreach (ImGearMetadataNode child in containerTree.Children)
                                    {
                                        CheckNode(child);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Pre-order, depth-first walk. Each tree child gets ProcessNode at level + 1 before its
        /// own children are walked, and leaf children are skipped. Starting at level 0 on the root,
        /// the root's children are level 1, their children level 2, and so on; the recursion depth
        /// equals the tree's depth.
        /// </summary>
        private void Walk(ImGearMetadataTree tree, int level)
        {
            if (tree.Children != null)
            {
                if (tree.Children.Count > 0)
                {
                    for (int i = 0; i < tree.Children.Count; i++)
                    {

                        if (tree.Children[i] is ImGearMetadataTree)
                        {

                            ProcessNode((ImGearMetadataTree)tree.Children[i], level + 1);
                            Walk((ImGearMetadataTree)tree.Children[i], level + 1);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Each call builds one Unfixable child record holding the message and places it under a
        /// single parent, the first record in report.Records with the INCOMPLIANT_METADATA code.
        /// When none exists, a parent with a fixed summary message is created and inserted at index
        /// 0 of report.E, and the child goes into that parent's E.
        /// </summary>
        private void AddRecord(ImGearPDFPreflightReportCodes code, string message)
        {
            ImGearPDFPreflightReport record = new ImGearPDFPreflightReport(code, ImGearPDFPreflightStatusCode.Unfixable, message, 0);
            ImGearPDFPreflightReport parent = null;
            if (this.report.Records != null)
            {
                foreach (ImGearPDFPreflightReport existing in this.report.Records)
                {
                    if (existing.Code == ImGearPDFPreflightReportCodes.INCOMPLIANT_METADATA)
                    {
                        parent = existing;
                        break;
                    }
                }
            }
            if (parent == null)
            {
                parent = new ImGearPDFPreflightReport(ImGearPDFPreflightReportCodes.INCOMPLIANT_METADATA, ImGearPDFPreflightStatusCode.Unfixable, "xpak metadata not compatible with PDF metadata", 0);
                this.report.E.Insert(0, parent);
            }
            parent.E.Add(record);
        }

        /// <summary>
        /// Records one finding for each of the four fields that is null. A property with a
        /// ValueType goes on to CheckValueType with isField false, so the fields of its value type
        /// are checked too.
        /// </summary>
        private void CheckSchemaProperties(SchemaInfo schema)
        {
            foreach (SchemaProperty property in schema.Properties)
            {
                if (property.Name == null)
                {
                    AddRecord(ImGearPDFPreflightReportCodes.INCOMPLIANT_METADATA, "info pdfyuaid:about does not exist");
                }
                if (property.Category == null)
                {
                    AddRecord(ImGearPDFPreflightReportCodes.INCOMPLIANT_METADATA, "info pdfuaid:prefix does not exist");
                }
                if (property.Description == null)
                {
                    AddRecord(ImGearPDFPreflightReportCodes.INCOMPLIANT_METADATA, "info rdf:predicate does not exist");
                }
                if (property.ValueType == null)
                {
                    AddRecord(ImGearPDFPreflightReportCodes.INCOMPLIANT_METADATA, "info pdfyua:schema does not exist");
                }
                else
                {
                    CheckValueType(property.ValueType, schema, false);
                }
            }
        }

        /// <summary>
        /// Names in the list below are accepted with no lookup. Any other type must equal the Type
        /// of a value type in the same schema, or one record is added. When isField is false, a
        /// matched value type also has its fields checked, each through this method with isField
        /// true, and the check stops there. A value type that names itself in a field is therefore
        /// checked at most two levels deep and cannot recurse without end.
        /// </summary>
        private void CheckValueType(string type, SchemaInfo schema, bool isField)
        {
            if (type == "photoshop")
            {
                return;
            }
            if (type == "iX")
            {
                return;
            }
            if (type == "pdf")
            {
                return;
            }
            if (type == "rdf:alt")
            {
                return;
            }
            if (type == "xml")
            {
                return;
            }
            if (type == "pdfuaSchema")
            {
                return;
            }
            if (type == "pdfaExtension")
            {
                return;
            }
            if (type == "pdfaSchema")
            {
                return;
            }
            if (type == "pdfuaIdentification")
            {
                return;
            }
            if (type == "rdf")
            {
                return;
            }
            if (type == "Description")
            {
                return;
            }
            if (type == "pdfaid")
            {
                return;
            }
            if (type == "Alt")
            {
                return;
            }
            if (type == "Bag")
            {
                return;
            }
            if (type == "Seq")
            {
                return;
            }
            if (type == "about")
            {
                return;
            }
            if (type == "prefix")
            {
                return;
            }
            if (type == "schema")
            {
                return;
            }
            if (type == "part")
            {
                return;
            }
            if (type == "amd")
            {
                return;
            }
            if (type == "conformance")
            {
                return;
            }
            if (type == "li")
            {
                return;
            }
            if (type == "type")
            {
                return;
            }
            if (type == "predicate")
            {
                return;
            }
            if (type == "property")
            {
                return;
            }
            if (type == "rdf:Description")
            {
                return;
            }
            if (type == "rdf:Seq")
            {
                return;
            }
            if (type == "value")
            {
                return;
            }
            if (type == "TextType")
            {
                return;
            }
            if (type == "valueType")
            {
                return;
            }
            if (type == "GUID")
            {
                return;
            }
            if (type == "Extension")
            {
                return;
            }
            if (type == "Property")
            {
                return;
            }
            if (type == "ValueType")
            {
                return;
            }
            if (type == "rdf:attribute")
            {
                return;
            }
            // Only the first value type with an equal Type is used; a later one with the same Type
            // is never checked.
            foreach (ValueTypeInfo valueType in schema.ValueTypes)
            {
                if (valueType.Type == type)
                {
                    if (valueType.NamespaceUri == null)
                    {
                        if (!isField)
                        {
                            AddRecord(ImGearPDFPreflightReportCodes.INCOMPLIANT_METADATA, "info pdfyuaid:about does not exist for Schema");
                        }
                        else
                        {
                            AddRecord(ImGearPDFPreflightReportCodes.INCOMPLIANT_METADATA, "info pdfyuaid:about does not exist for Extensions");
                        }
                    }
                    if (valueType.Prefix == null)
                    {
                        if (!isField)
                        {
                            AddRecord(ImGearPDFPreflightReportCodes.INCOMPLIANT_METADATA, "info pdfyua:schema does not exist for Schema");
                        }
                        else
                        {
                            AddRecord(ImGearPDFPreflightReportCodes.INCOMPLIANT_METADATA, "info pdfyua:schema does not exist for Extensions");
                        }
                    }
                    if (isField == false)
                    {
                        CheckValueTypeFields(valueType, schema);
                    }
                    return;
                }
            }
            // isField only selects the wording of the message here.
            if (isField)
            {
                AddRecord(ImGearPDFPreflightReportCodes.INCOMPLIANT_METADATA, "info pdfyua in Extensions " + type + " with type bag does not exit before");
            }
            else
            {
                AddRecord(ImGearPDFPreflightReportCodes.INCOMPLIANT_METADATA, "info pdfyua in Schema " + type + " with type bag does not exit before");
            }
        }

        /// <summary>
        /// For each field, a null Name, Description or ValueType each adds a record. A non-null
        /// ValueType goes back to CheckValueType as a field.
        /// </summary>
        private void CheckValueTypeFields(ValueTypeInfo valueType, SchemaInfo schema)
        {
            foreach (ValueTypeField field in valueType.Fields)
            {
                if (field.Name == null)
                {
                    AddRecord(ImGearPDFPreflightReportCodes.INCOMPLIANT_METADATA, "info pdfyuaid:pdfuaProperty does not exist");
                }
                if (field.Description == null)
                {
                    AddRecord(ImGearPDFPreflightReportCodes.INCOMPLIANT_METADATA, "info pdfyuaid:valueType does not exist");
                }
                if (field.ValueType == null)
                {
                    AddRecord(ImGearPDFPreflightReportCodes.INCOMPLIANT_METADATA, "info pdfyuaid:value does not exist");
                }
                else
                {
                    CheckValueType(field.ValueType, schema, true);
                }
            }
        }

        /// <summary>
        /// Does nothing when no usages were collected. Otherwise the three flags are tested in
        /// nesting order, and only the first one missing is recorded, once, not once per usage.
        /// With all three set, each usage is matched to the first schema whose NamespaceUri equals
        /// its name. A matched schema whose Kind is not "amd" gets one record and no further
        /// checks, and a usage with no match gets one record.
        /// </summary>
        private void CheckExtensions()
        {
            if (extension.Usages.Count > 0)
            {
                if (extension.HasXmpMeta)
                {
                    if (extension.HasRdf)
                    {
                        if (extension.HasDescription)
                        {
                            for (int i = 0; i < extension.Usages.Count; i++)
                            {
                                bool found = false;
                                for (int j = 0; j < extension.Schemas.Count; j++)
                                {
                                    if (extension.Usages[i].Name == extension.Schemas[j].NamespaceUri)
                                    {
                                        found = true;
                                        if (extension.Schemas[j].Kind != "amd")
                                        {
                                            AddRecord(ImGearPDFPreflightReportCodes.INCOMPLIANT_METADATA, "xpak does not implement possible checks");
                                            break;
                                        }
                                        // The checks run in this order: the declarations first,
                                        // then the names used against them, then the values found
                                        // under each used property.
                                        CheckSchemaProperties(extension.Schemas[j]);
                                        CheckUsedProperties(extension.Usages[i], extension.Schemas[j]);
                                        CheckPropertyValues(extension.Usages[i], extension.Schemas[j]);
                                        break;
                                    }
                                }
                                if (!found)
                                {
                                    AddRecord(ImGearPDFPreflightReportCodes.INCOMPLIANT_METADATA, "pdf instance xpak does not exist");
                                }
                            }
                        }
                        else
                        {
                            AddRecord(ImGearPDFPreflightReportCodes.INCOMPLIANT_METADATA, "xpak does not include rdf:Bag tag");
                        }
                    }
                    else
                    {
                        AddRecord(ImGearPDFPreflightReportCodes.INCOMPLIANT_METADATA, "xpak does not include rdf:RDF tag");
                    }
                }
                else
                {
                    AddRecord(ImGearPDFPreflightReportCodes.INCOMPLIANT_METADATA, "xpak does not include x:xxmpmeta tag");
                }
            }
        }

        /// <summary>
        /// Each child name under the usage's rdf:type must equal Prefix + "/" + Name of some schema
        /// property. For Prefix "ex" with properties "A" and "B", the names "ex/A" and "ex/B" pass
        /// and "ex:A" gets a record.
        /// </summary>
        private void CheckUsedProperties(SchemaUsage usage, SchemaInfo schema)
        {
            foreach (string propertyName in usage.PropertyNames)
            {
                bool found = false;
                foreach (SchemaProperty property in schema.Properties)
                {
                    if (schema.Prefix + "/" + property.Name == propertyName)
                    {
                        found = true;
                        break;
                    }
                }
                if (!found)
                {
                    AddRecord(ImGearPDFPreflightReportCodes.INCOMPLIANT_METADATA, "pdfua not in metadata " + propertyName);
                }
            }

        }

        /// <summary>
        /// For each property whose value type exists and has fields, this finds the usage's child
        /// named Prefix + "/" + Name under rdf:type. It records a finding when that node has a
        /// pdfuaid:part child but no rdf:Description child. Both rdf:type and the property node
        /// must be trees or null, or a cast throws; a missing node skips the property.
        /// </summary>
        private void CheckPropertyValues(SchemaUsage usage, SchemaInfo schema)
        {
            ImGearMetadataTree container = (ImGearMetadataTree)FindChild(usage.Tree, "rdf:type");
            if (container != null)
            {
                foreach (SchemaProperty property in schema.Properties)
                {
                    // A property with a null ValueType passes null to FindValueType, which matches
                    // only a value type whose Type is also null.
                    ValueTypeInfo valueType = schema.FindValueType(property.ValueType);
                    if (valueType != null && valueType.Fields.Count > 0)
                    {
                        string path = schema.Prefix + "/" + property.Name;
                        ImGearMetadataTree propertyTree = (ImGearMetadataTree)FindChild(container, path);
                        if (propertyTree != null)
                        {
                            ImGearMetadataNode valueNode = FindChild(propertyTree, "pdfuaid:part");
                            ImGearMetadataNode descriptionNode = FindChild(propertyTree, "rdf:Description");
                            if (valueNode != null)
                            {
                                if (descriptionNode == null)
                                {
                                    AddRecord(ImGearPDFPreflightReportCodes.INCOMPLIANT_METADATA, "metadata ianfo should contain property or valueType element in rdf:type bag");
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Looks up the Metadata entry of the document's root dictionary, which is disposed when
        /// the lookup ends. When the entry is a stream, its Value bytes are decoded as UTF-8 into
        /// xmpPacket and, if non-empty, passed to HSB.O, whose result becomes the tree. An absent
        /// entry, or one that is not a stream, leaves xmpPacket unchanged and returns null.
        /// </summary>
        private ImGearMetadataNode ReadMetadata()

        {
            ImGearMetadataTree tree = null;

            using (ImGearPDFBasDict root = this.document.GetRoot())
            {
                ImGearPDFBasStream metadataStream = null;
                ImGearPDFAtom metadataKey = new ImGearPDFAtom("Metadata");
                if (root.Known(metadataKey))
                {
                    metadataStream = root.Get(metadataKey) as ImGearPDFBasStream;
                }
                if (metadataStream != null) //this contains xpak format
                {
                    // The MemoryStream wraps the stream's bytes and cannot be written.
                    using (Stream stream = new MemoryStream(metadataStream.Value, false))
                    {
                        byte[] data = new byte[stream.Length];
                        stream.Read(data, 0, (int)stream.Length);
                        // Reading moved the position to the end, so it is set back to zero before
                        // the same stream is passed to HSB.O.
                        stream.Seek(0L, SeekOrigin.Begin);
                        xmpPacket = Encoding.UTF8.GetString(data);
                        // An empty stream still sets xmpPacket to the empty string and leaves the
                        // tree null, so L records both the null tree and a wrongly formed packet.
                        if ((stream.Length > 0))
                        {
                            tree = HSB.O(stream);
                            if (tree != null)
                            {
                                tree.Format = ImGearMetadataFormats.XMP;
                                tree.Tag = 14;
                            }
                        }
                    }
                }
            }
            return tree;
        }
    }

}
