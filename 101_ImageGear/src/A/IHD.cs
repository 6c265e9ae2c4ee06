/*
 * Checks the metadata stream of a PDF document under the PDFA_1B_2005 preflight profile, or under
 * the default profile, and reports every problem it finds as an Unfixable child of a single
 * INCOMPLIANT_METADATA record in the report. L is the entry point. ReadMetadata puts the raw
 * stream text in metadataText and a parsed ImGearMetadataTree in metadataTree, and text checks run
 * first. Tree checks run only when the text is well-formed XML and a tree was parsed. CheckTree
 * walks the tree first, filling shared state (extension schemas, unknown-namespace descriptions,
 * level flags) and list I, which CheckExtensionSchemas and CheckDocumentInfo then read, so this
 * order must hold. Nothing resets that state, so a second call to L adds to what the first call
 * collected.
 */
using System;
using System.Collections.Generic;
using System.Text;
using ImageGear.Formats;
using ImageGear.Formats.PDF;
using ImageGear.Core;
using System.IO;
using System.Xml;

namespace A
{
    internal sealed class IHD
    {
        /// <summary>
        /// Only stores its inputs and builds infoReader from the document; no checking happens
        /// until L is called.
        /// </summary>
        internal IHD(ImGearPDFDocument document, ImGearPDFPreflightReport report, ImGearPDFPreflightProfile profile)
        {
            this.document = document;
            this.report = report;
            this.profile = profile;
            this.infoReader = new PdfXmpMetadata(this.document);
        }

        /// <summary>
        /// Runs every check in a fixed order. For any other profile it returns at once and adds
        /// nothing to the report.
        /// </summary>
        public void L()
        {
            // default(ImGearPDFPreflightProfile) is the enum's zero value, so an unset profile is
            // checked the same way as PDFA_1B_2005.
            if (this.profile == default(ImGearPDFPreflightProfile) || this.profile == ImGearPDFPreflightProfile.PDFA_1B_2005)
            {
                // ReadMetadata also sets metadataText as a side effect, and the text checks below
                // depend on it. The cast assumes ReadMetadata returns a tree or null.
                this.metadataTree = (ImGearMetadataTree)ReadMetadata();

                // A missing tree is reported but does not stop the text checks that follow.
                if (this.metadataTree == null)
                {
                    AddError(ImGearPDFPreflightReportCodes.INCOMPLIANT_METADATA, LID.B(4236));
                }
                // Stays false for null or empty text, so a missing or empty metadata stream ends
                // in the not-well-formed error further down.
                bool isWellFormed = false;
                if (this.metadataText != null)
                {
                    if (this.metadataText.Length > 0)
                    {
                        // An ordinal substring test on the raw text, independent of the XML parse.
                        // A missing substring is reported, and the well-formedness test still runs
                        // afterwards.
                        if (this.metadataText.Contains(LID.B(4335)) == false)
                        {
                            AddError(ImGearPDFPreflightReportCodes.INCOMPLIANT_METADATA, LID.B(4350));
                        }
                        isWellFormed = IsWellFormedXml(this.metadataText);
                    }
                }

                if (isWellFormed == true)
                {
                    //All is ok in string code we check the ImGearMetadataTree... 
                    if (this.metadataTree != null)
                    {
                        //More general check
                        CheckTree(this.metadataTree, 0);

                        //Specific check in the PDF/A documentation
                        //Point 2.2
                        CheckExtensionSchemas();
                        //Point 2.3 and 2.4
                        CheckDocumentInfo();
                        //Point 3.1
                        CheckFirstLine();
                    }
                }
                else
                {
                    // Reached for malformed XML and also whenever metadataText is null or empty.
                    AddError(ImGearPDFPreflightReportCodes.INCOMPLIANT_METADATA, LID.B(4453));
                }
            }
        }

        /// <summary>
        /// Reads the text to its end with XmlReader and discards each node. Any exception thrown
        /// while reading, such as for a mismatched end tag, turns the result false. Only
        /// well-formedness is tested, not any schema.
        /// </summary>
        private bool IsWellFormedXml(string text)
        {
            bool result = true;
            XmlReader reader;
            using (reader = XmlReader.Create((TextReader)new StringReader(text)))
            {
                try
                {
                    while (reader.Read())
                    {
                    }
                }
                catch (Exception)
                {
                    result = false;
                }
            }

            return result;
        }

        /// <summary>
        /// Examines only the first line of metadataText. The line ends at the first '\n', at the
        /// first '\r' when there is no '\n', or is the whole text when neither occurs. For
        /// "ab\r\ncd", IndexOf('\n') is 3, so the line is "ab\r" with the '\r' kept. Called only
        /// after L found the text well-formed, which requires metadataText to be non-null.
        /// </summary>
        private void CheckFirstLine()
        {
            string str = metadataText;
            int num = str.IndexOf('\n');
            if (num < 0)
            {
                num = str.IndexOf('\r');
            }

            if (num >= 0)
            {
                str = str.Substring(0, num);
            }
            // Each of the two substrings adds its own error, so a single first line can produce
            // two errors.
            if (str.IndexOf(LID.B(4498)) >= 0)
            {
                AddError(ImGearPDFPreflightReportCodes.INCOMPLIANT_METADATA, LID.B(4509));
            }

            if (str.IndexOf(LID.B(4616)) >= 0)
            {
                AddError(ImGearPDFPreflightReportCodes.INCOMPLIANT_METADATA, LID.B(4633));
            }
        }

        private void CheckDocumentInfo()
        {
            foreach (string key in this.docInfoKeys)
            {
                CheckDocumentInfoEntry(key);
            }
            foreach (string key in this.I)
            {
                bool found = false;
                foreach (SchemaEntry schema in state.Schemas)
                {
                    foreach (SchemaProperty property in schema.Properties)
                    {
                        // A null Prefix or Name concatenates as empty text, so properties with
                        // missing fields are still compared without throwing.
                        string str = schema.Prefix + LID.B(4746) + property.Name;
                        if (str == key)
                        {
                            found = true;
                            break;
                        }
                    }

                    // The inner break leaves only the property loop; this one stops scanning the
                    // remaining schemas once a match is found.
                    if (found)
                    {
                        break;
                    }
                }

                if (!found)
                {
                    //Entry in DocuInfo but not in the Metadata
                    AddError(ImGearPDFPreflightReportCodes.INCOMPLIANT_METADATA, LID.B(4749) + key);
                }
            }
        }

        /// <summary>
        /// Checks one key. A null or empty value from document.FB.LT(key) is skipped, so absent
        /// entries are never reported. Otherwise infoReader must have the key and the two values
        /// must pass ValuesMatch. The two failures carry different message suffixes after the key.
        /// </summary>
        private void CheckDocumentInfoEntry(string key)
        {
            string infoValue = this.document.FB.LT(key);
            if (infoValue != null)
            {
                if (infoValue != string.Empty)
                {
                    string metadataValue;
                    bool found = this.infoReader.TryGetProperty(key, out metadataValue);
                    if (!found)
                    {
                        AddError(ImGearPDFPreflightReportCodes.INCOMPLIANT_METADATA, LID.B(4788) + key + LID.B(4827));
                    }
                    else
                    {
                        if (!ValuesMatch(key, infoValue, metadataValue))
                        {
                            AddError(ImGearPDFPreflightReportCodes.INCOMPLIANT_METADATA, LID.B(4788) + key + LID.B(4957));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// For the two keys LID.B(5028) and LID.B(5053), substrings are removed from both values
        /// before comparing: four from the document information value and three from the metadata
        /// value, two of them shared. Every other key needs an exact match. string == is ordinal
        /// and case-sensitive.
        /// </summary>
        private bool ValuesMatch(string key, string infoValue, string metadataValue)
        {
            if (key == LID.B(5028) || key == LID.B(5053))
            {
                // Replace removes every occurrence of each substring, not only the first one.
                infoValue = infoValue.Replace(LID.B(1492), "").Replace(LID.B(4746), "").Replace(LID.B(5068), "").Replace(LID.B(2543), "");
                metadataValue = metadataValue.Replace(LID.B(513), "").Replace(LID.B(4746), "").Replace(LID.B(2543), "");
                return (infoValue == metadataValue);
            }

            return infoValue == metadataValue;
        }

        /// <summary>
        /// Searches the direct children only. The first child whose Name matches wins, so later
        /// duplicates are never seen. Returns null when Children is null or empty. A null tree
        /// throws NullReferenceException, and callers that cast a leaf to ImGearMetadataTree first
        /// throw InvalidCastException, so callers must pass tree nodes.
        /// </summary>
        private ImGearMetadataNode FindChild(ImGearMetadataTree tree, string name)
        {
            ImGearMetadataNode result = null;
            if (tree.Children != null)
            {
                if (tree.Children.Count > 0)
                {
                    for (int i = 0; i < tree.Children.Count; i++)
                    {
                        if (tree.Children[i].Name == name)
                        {
                            result = tree.Children[i];
                            break;
                        }
                    }
                }
            }
            return (result);
        }

        /// <summary>
        /// A two-step lookup: first the child called name, then that child's LID.B(5071) child,
        /// whose Data is turned into text with ToString. Null at either step gives null, which the
        /// Read methods store as a missing field. Both casts throw InvalidCastException when a node
        /// is of the other kind.
        /// </summary>
        private string GetValue(ImGearMetadataNode node, string name)
        {
            ImGearMetadataTree child = (ImGearMetadataTree)FindChild((ImGearMetadataTree)node, name);
            if (child == null)
            {
                return null;
            }
            ImGearMetadataNode leaf = FindChild(child, LID.B(5071));
            if (leaf == null)
            {
                return null;
            }
            return (((ImGearMetadataLeaf)leaf).Data.ToString());
        }

        /// <summary>
        /// Works like the two-argument form but starts at node itself. A leaf node gives null
        /// instead of throwing.
        /// </summary>
        private string GetValue(ImGearMetadataNode node)
        {
            if (node is ImGearMetadataTree)
            {
                ImGearMetadataTree tree = (ImGearMetadataTree)node;                
                ImGearMetadataNode leaf = FindChild(tree, LID.B(5071));
                if (leaf == null)
                {
                    return null;
                }                
                return (((ImGearMetadataLeaf)leaf).Data.ToString());
            }

            return null;
        }

        /// <summary>
        /// Reads one item of a schema's property list into a SchemaProperty, taking its fields from
        /// the item's LID.B(5082) child.
        /// </summary>
        private SchemaProperty ReadProperty(ImGearMetadataNode node)
        {
            SchemaProperty property = new SchemaProperty();
            // The description child may be missing. The property is then returned with all fields
            // null, so each missing field is reported by CheckSchemaProperties.
            ImGearMetadataNode description = FindChild((ImGearMetadataTree)node, LID.B(5082));
            if (description == null)
            {
                return property;
            }

            // Each field is read on its own, so one missing value leaves only that field null.
            property.Name = GetValue(description, LID.B(5095));
            property.Value = GetValue(description, LID.B(5130));
            property.Type = GetValue(description, LID.B(5173));
            property.Category = GetValue(description, LID.B(5222));

            return property; 
        }

        /// <summary>
        /// Reads one field item of a value type from its LID.B(5082) child. That child must exist
        /// here, because FindChild throws on the null tree GetValue would cast it to.
        /// </summary>
        private FieldEntry ReadField(ImGearMetadataNode node)
        {
            FieldEntry field = new FieldEntry();
            ImGearMetadataNode description = FindChild((ImGearMetadataTree)node, LID.B(5082));

            field.Key = GetValue(description, LID.B(5267));
            field.Name = GetValue(description, LID.B(5267));
            field.Value = GetValue(description, LID.B(5296));

            return field; 
        }

        /// <summary>
        /// Reads a value type definition: Id, Name and Type from the LID.B(5082) child, then each
        /// list item under its LID.B(5446) child as a field. A missing fields node leaves Fields
        /// empty. CheckValueTypeFields then has nothing to check, and CheckQualifiers requires no
        /// qualifiers for it.
        /// </summary>
        private ValueTypeEntry ReadValueType(ImGearMetadataNode node)
        {
            ValueTypeEntry valueType = new ValueTypeEntry();
            ImGearMetadataNode description = FindChild((ImGearMetadataTree)node, LID.B(5082));

            valueType.Id = GetValue(description, LID.B(5335));
            valueType.Name = GetValue(description, LID.B(5362));
            valueType.Type = GetValue(description, LID.B(5405));

            ImGearMetadataNode fieldsNode = FindChild((ImGearMetadataTree)description, LID.B(5446));
            
            if (fieldsNode != null)
            {
                // If the fields node has no list child, list is null and the loop below reads no
                // fields.
                ImGearMetadataNode listNode = FindChild((ImGearMetadataTree)fieldsNode, LID.B(5475));
                ImGearMetadataTree list = listNode as ImGearMetadataTree;                
                for (int i = 0; list != null && i < list.Children.Count; i++)
                {
                    valueType.Fields.Add(ReadField(list.Children[i]));
                }
            }

            return valueType;
        }

        /// <summary>
        /// Builds one SchemaEntry from a schema list item. Schema and Prefix come from the
        /// LID.B(5082) child. The kind comes from the item itself, through its LID.B(5482) child
        /// and then that child's LID.B(5501) child. Properties and value types are lists under the
        /// description, and missing lists leave both collections empty.
        /// </summary>
        private SchemaEntry ReadSchema(ImGearMetadataNode node)
        {
            SchemaEntry schema = new SchemaEntry();

            ImGearMetadataNode description = FindChild((ImGearMetadataTree)node, LID.B(5082));            
            // A missing kind node or leaf leaves the kind null, which is reported as a wrong kind.
            ImGearMetadataNode kindNode = FindChild((ImGearMetadataTree)node, LID.B(5482));

            ImGearMetadataNode kindLeaf = kindNode == null ? null : FindChild((ImGearMetadataTree)kindNode, LID.B(5501));
            schema.Schema = GetValue(description, LID.B(5508));
            schema.Prefix = GetValue(description, LID.B(5555));
            schema.Kind = kindLeaf == null ? null : ((ImGearMetadataLeaf)kindLeaf).Data.ToString();
            ImGearMetadataNode propertiesNode = FindChild((ImGearMetadataTree)description, LID.B(5590));
            if (propertiesNode != null)
            {
                // Set whenever the properties node exists, even when it holds no list.
                schema.HasProperties = true;
                ImGearMetadataNode listNode = FindChild((ImGearMetadataTree)propertiesNode, LID.B(5475));
                ImGearMetadataTree list = listNode as ImGearMetadataTree;                
                for (int i = 0; list != null && i < list.Children.Count; i++)
                {
                    schema.Properties.Add(ReadProperty(list.Children[i]));
                }
            }

            ImGearMetadataNode valueTypesNode = FindChild((ImGearMetadataTree)description, LID.B(5629));
            if (valueTypesNode != null)
            {
                ImGearMetadataNode listNode = FindChild((ImGearMetadataTree)valueTypesNode, LID.B(5475));
                ImGearMetadataTree list = listNode as ImGearMetadataTree;                
                for (int i = 0; list != null && i < list.Children.Count; i++)
                {
                    schema.ValueTypes.Add(ReadValueType(list.Children[i]));
                }
            }

            return schema;
        }

        /// <summary>
        /// Descends three named levels, LID.B(5670), LID.B(5691) and LID.B(5734), setting one state
        /// flag for each level reached as a tree. CheckExtensionSchemas uses these flags to report
        /// which level is missing. A level that is missing or is a leaf stops the descent and
        /// leaves the later flags false.
        /// </summary>
        private void ReadSchemas(ImGearMetadataTree tree)
        {
            ImGearMetadataNode firstNode = FindChild(tree, LID.B(5670));
            if (firstNode != null)
            {
                if (firstNode is ImGearMetadataTree)
                {
                    state.FirstLevelFound = true;
                    ImGearMetadataNode secondNode = FindChild((ImGearMetadataTree)firstNode, LID.B(5691));
                    if (secondNode != null)
                    {
                        if (secondNode is ImGearMetadataTree)
                        {
                            state.SecondLevelFound = true;
                            ImGearMetadataNode thirdNode = FindChild((ImGearMetadataTree)secondNode, LID.B(5734));
                            if (thirdNode == null)
                            {
                                return;
                            }
                            else
                            {
                                if (thirdNode is ImGearMetadataTree)
                                {
                                    state.ThirdLevelFound = true;
                                    ImGearMetadataTree list = (ImGearMetadataTree)thirdNode;
                                    // Children are read in document order, and only those named
                                    // LID.B(5741) become schemas; all others are ignored.
                                    for (int i = 0; i < list.Children.Count; i++)
                                    {
                                        ImGearMetadataNode item = list.Children[i];

                                        if (item.Name == LID.B(5741))
                                        {
                                            state.Schemas.Add(ReadSchema(item));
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
        /// Returns true when name equals any of fifteen fixed strings, compared ordinally.
        /// CheckNode sends level-1 trees that fail this test to the extension schema path rather
        /// than to the knownProperties checks.
        /// </summary>
        private bool IsKnownNamespace(string name)
        {
            bool known = false;
            if (name == LID.B(5750))
                known = true;
            else if (name == LID.B(5813))
                known = true;
            else if (name == LID.B(5870))
                known = true;
            else if (name == LID.B(5941))
                known = true;
            else if (name == LID.B(6018))
                known = true;
            else if (name == LID.B(6081))
                known = true;
            else if (name == LID.B(6138))
                known = true;
            else if (name == LID.B(6203))
                known = true;
            else if (name == LID.B(6266))
                known = true;
            else if (name == LID.B(6333))
                known = true;
            else if (name == LID.B(6416))
                known = true;
            else if (name == LID.B(6485))
                known = true;
            else if (name == LID.B(6572))
                known = true;
            else if (name == LID.B(6631))
                known = true;
            else if (name == LID.B(6690))
                known = true;
            return known;
        }

        private void CheckProperty(ImGearMetadataNode node)
        {
            bool flag = false;
            foreach (string text in this.knownProperties)
            {
                // Splitting "a/b" gives ["a", "b"], and an entry with no '/' gives one element,
                // which is why array[1] is read only after the length check.
                string[] array = text.Split(new char[] { '/' });
                if (node.Name == array[0])
                {
                    flag = true;
                    if (array.Length > 1)
                    {
                        if (array[1] == LID.B(5475))
                        {
                            CheckListNode(node);//array
                            break;
                        }
                        if (array[1] == LID.B(5734))
                        {
                            CheckSequenceNode(node);//array
                            break;
                        }
                        if (array[1] == LID.B(6757))
                        {
                            CheckStructure(node);//array
                            break;
                        }
                        // An unrecognised kind leaves the loop without running any check.
                        if (!(array[1] == LID.B(5501)))
                        {
                            break;
                        }
                        CheckQualifiedValue(node);//array
                        break;
                    }
                    break;
                }
            }
            if (!flag)
            {
                // Names are not de-duplicated, so a name seen twice is added twice and, if no
                // extension schema defines it, reported twice.
                this.I.Add(node.Name);
            }
        }

        /// <summary>
        /// Checks each member of a structure with CheckProperty, which can call back here for
        /// nested structures, so the recursion depth follows the metadata nesting. Members come
        /// from the LID.B(5082) child, or from LID.B(5670) when that is absent. Leaf nodes and
        /// structures with neither child pass silently.
        /// </summary>
        private void CheckStructure(ImGearMetadataNode node)
        {
            if (node is ImGearMetadataTree)
            {
                ImGearMetadataTree tree = (ImGearMetadataTree)node;
                ImGearMetadataNode element = this.FindChild(tree, LID.B(5082));
                if (element == null)
                {
                    element = this.FindChild(tree, LID.B(5670));
                }
                if (element != null)
                {
                    // This cast throws InvalidCastException if the child found is a leaf.
                    ImGearMetadataTree tree2 = (ImGearMetadataTree)element;
                    if (tree2.Children != null && tree2.Children.Count > 0)
                    {
                        foreach (ImGearMetadataNode node2 in tree2.Children)
                        {
                            this.CheckProperty(node2);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Requires the node's value to contain at least one ':'. "x:y" splits into two parts and
        /// passes, while "xy" stays as one part and adds an error naming the node. A leaf node, or
        /// a tree without a value, is not reported, because GetValue returns null for it.
        /// </summary>
        private void CheckQualifiedValue(ImGearMetadataNode node)
        {
            string str = this.GetValue(node);
            if (str != null)
            {
                string[] strArray = str.Split(new char[] { ':' });
                if (strArray.Length == 1)
                {
                    AddError(ImGearPDFPreflightReportCodes.INCOMPLIANT_METADATA, LID.B(6780) + node.Name);
                }
            }
        }

        /// <summary>
        /// Requires a direct child named LID.B(5734). Because flag starts false, a leaf node is
        /// reported, and so is a tree that lacks that child.
        /// </summary>
        private void CheckSequenceNode(ImGearMetadataNode node)
        {
            bool flag = false;
            if (node is ImGearMetadataTree)
            {
                flag = false;
                ImGearMetadataTree tree = (ImGearMetadataTree)node;
                if (tree.Children != null && tree.Children.Count > 0)
                {
                    foreach (ImGearMetadataNode child in tree.Children)
                    {
                        if (child.Name == LID.B(5734))
                        {
                            flag = true;
                            break;
                        }
                    }
                }
            }
            if (!flag)
            {
                AddError(ImGearPDFPreflightReportCodes.INCOMPLIANT_METADATA, LID.B(6847) + node.Name);
            }
        }

        /// <summary>
        /// Requires a direct child named LID.B(5475). flag starts true and is cleared only for
        /// trees, so a leaf node passes without an error, unlike in CheckSequenceNode.
        /// </summary>
        private void CheckListNode(ImGearMetadataNode node)
        {
            bool flag = true;
            if (node is ImGearMetadataTree)
            {
                flag = false;
                ImGearMetadataTree tree = (ImGearMetadataTree)node;
                if (tree.Children != null && tree.Children.Count > 0)
                {
                    foreach (ImGearMetadataNode child in tree.Children)
                    {                        
                        if (child.Name == LID.B(5475))
                        {
                            flag = true;
                            break;
                        }
                    }
                }
            }
            if (!flag)
            {
                AddError(ImGearPDFPreflightReportCodes.INCOMPLIANT_METADATA, LID.B(6924) + node.Name);
            }
        }

        /// <summary>
        /// Records a top-level tree from an unknown namespace: its name, the tree itself for
        /// CheckQualifiers, and the names of the children under its LID.B(5670) child for
        /// CheckDescriptionEntries. Without that child, Entries stays empty and no entry errors can
        /// follow.
        /// </summary>
        private DescriptionEntry ReadDescription(ImGearMetadataTree tree)
        {
            DescriptionEntry description = new DescriptionEntry();
            description.Name = tree.Name;
            description.Tree = tree;
            ImGearMetadataNode entriesNode = this.FindChild(tree, LID.B(5670));
            if (entriesNode != null)
            {
                // This cast throws InvalidCastException if the LID.B(5670) child is a leaf.
                ImGearMetadataTree entries = (ImGearMetadataTree)entriesNode;

                if (entries.Children != null)
                {
                    if (entries.Children.Count > 0)
                    {
                        foreach (ImGearMetadataNode node in entries.Children)
                        {
                            description.Entries.Add(node.Name);
                        }
                    }
                }
            }
            return description;
        }

        /// <summary>
        /// Acts only at level 1, on the direct children of the root. A tree named LID.B(5941) is
        /// read for extension schemas. A tree with an unknown name is kept as a description, to be
        /// matched later against those schemas. A tree with a known name has each child of its
        /// LID.B(5670) child checked by CheckProperty.
        /// </summary>
        private void CheckNode(ImGearMetadataTree tree, int level)
        {
            //Check of the node representing the page
            if (tree.Name == LID.B(5941))
            {
                if (level == 1)
                {
                    ReadSchemas(tree);
                }
            }
            else
            {
                if (level == 1)
                {
                    // The entries of trees from unknown namespaces are never checked against
                    // knownProperties; CheckExtensionSchemas handles them instead.
                    if (IsKnownNamespace(tree.Name) == false)
                    {
                        DescriptionEntry description = ReadDescription(tree);
                        this.state.Descriptions.Add(description);
                    }
                    else
                    {
                        ImGearMetadataNode entriesNode = this.FindChild(tree, LID.B(5670));
                        if (entriesNode != null)
                        {
                            ImGearMetadataTree entries = (ImGearMetadataTree)entriesNode;

                            if (entries.Children != null)
                            {
                                if (entries.Children.Count > 0)
                                {
                                    foreach (ImGearMetadataNode node in entries.Children)
                                    {
                                        this.CheckProperty(node);
                                    }
                                }
                            }
                        }
                    }
                }               
            }            
        }

        /// <summary>
        /// A depth-first, pre-order walk over tree nodes; leaves are neither checked nor descended
        /// into. The root is level 0 and is not itself passed to CheckNode, so its children are
        /// level 1. Each child is checked before its own children are visited. Because CheckNode
        /// acts only at level 1, the deeper calls just walk the tree.
        /// </summary>
        private void CheckTree(ImGearMetadataTree tree, int level)
        {                        
            if (tree.Children != null)
            {
                if (tree.Children.Count > 0)
                {
                    for (int i = 0; i < tree.Children.Count; i++)
                    {
                        if (tree.Children[i] is ImGearMetadataTree)
                        {
                            this.CheckNode((ImGearMetadataTree)tree.Children[i], (level + 1));
                            CheckTree((ImGearMetadataTree)tree.Children[i], (level + 1));
                        }                        
                    }
                }
            }
        }

        /// <summary>
        /// Groups every error under one parent record: the first existing report record whose code
        /// is INCOMPLIANT_METADATA, or else a new one with message LID.B(7001). Each error becomes
        /// an Unfixable child appended to that parent in call order. The code parameter applies
        /// only to the child; the parent always carries INCOMPLIANT_METADATA.
        /// </summary>
        private void AddError(ImGearPDFPreflightReportCodes code, string message)
        {
            ImGearPDFPreflightReport record = new ImGearPDFPreflightReport(code, ImGearPDFPreflightStatusCode.Unfixable, message, 0);
            ImGearPDFPreflightReport item = null;
            if (this.report.Records != null)
            {
                foreach (ImGearPDFPreflightReport previous in this.report.Records)
                {
                    if (previous.Code == ImGearPDFPreflightReportCodes.INCOMPLIANT_METADATA)
                    {
                        item = previous;
                        break;
                    }
                }
            }
            if (item == null)
            {
                item = new ImGearPDFPreflightReport(ImGearPDFPreflightReportCodes.INCOMPLIANT_METADATA, ImGearPDFPreflightStatusCode.Unfixable, LID.B(7001), 0);
                // Inserted at index 0, so the metadata group comes before any records already
                // present. Later calls find it in the loop above and reuse it.
                this.report._recordsListInternal.Insert(0, item);
            }
            item._recordsListInternal.Add(record);
        }

        /// <summary>
        /// Each null field of each property adds its own error. A property read without a
        /// description child has all four fields null, so it adds four errors. A present category
        /// is resolved by CheckValueType as a top-level reference.
        /// </summary>
        private void CheckSchemaProperties(SchemaEntry schema)
        {
            foreach (SchemaProperty property in schema.Properties)
            {
                if (property.Name == null)
                {
                    //Entry without a name - Failed
                    AddError(ImGearPDFPreflightReportCodes.INCOMPLIANT_METADATA, LID.B(7052));
                }

                if (property.Value == null)
                {
                    //Entry without a value - Failed                    
                    AddError(ImGearPDFPreflightReportCodes.INCOMPLIANT_METADATA, LID.B(7171));
                }

                if (property.Type == null)
                {
                    //Entry without a type - Failed                    
                    AddError(ImGearPDFPreflightReportCodes.INCOMPLIANT_METADATA, LID.B(7298));
                }

                if (property.Category == null)
                {
                    //Entry without a category - Failed                    
                    AddError(ImGearPDFPreflightReportCodes.INCOMPLIANT_METADATA, LID.B(7432));
                }
                else
                {
                    //Check if the category is correct
                    CheckValueType(property.Category, schema, false);

                }
            }
        }

        /// <summary>
        /// Resolves a type name. Names in the fixed list below are accepted at once. Otherwise the
        /// first value type in schema.ValueTypes with a matching Id is used. A missing Name or Type
        /// is reported, and for a top-level reference its fields are checked as well. A name
        /// matching no Id adds an error whose message depends on isFieldReference.
        /// </summary>
        private void CheckValueType(string typeName, SchemaEntry schema, bool isFieldReference)
        {
            #region List of Strings do compare
            if (typeName == LID.B(7562))
                return;
            if (typeName == LID.B(7581))
                return;
            if (typeName == LID.B(7588))
                return;
            if (typeName == LID.B(5734))
                return;
            if (typeName == LID.B(7599))
                return;
            if (typeName == LID.B(7614))
                return;
            if (typeName == LID.B(7627))
                return;
            if (typeName == LID.B(7652))
                return;
            if (typeName == LID.B(7669))
                return;
            if (typeName == LID.B(7692))
                return;
            if (typeName == LID.B(7701))
                return;
            if (typeName == LID.B(7722))
                return;
            if (typeName == LID.B(7731))
                return;
            if (typeName == LID.B(7758))
                return;
            if (typeName == LID.B(7773))
                return;
            if (typeName == LID.B(7780))
                return;
            if (typeName == LID.B(7795))
                return;
            if (typeName == LID.B(7808))
                return;
            if (typeName == LID.B(7825))
                return;
            if (typeName == LID.B(7838))
                return;
            if (typeName == LID.B(7859))
                return;
            if (typeName == LID.B(7880))
                return;
            if (typeName == LID.B(7897))
                return;
            if (typeName == LID.B(7906))
                return;
            if (typeName == LID.B(7935))
                return;
            if (typeName == LID.B(6757))
                return;
            if (typeName == LID.B(5475))
                return;
            if (typeName == LID.B(7962))
                return;
            if (typeName == LID.B(7987))
                return;
            if (typeName == LID.B(8006))
                return;
            if (typeName == LID.B(8015))
                return;
            if (typeName == LID.B(8034))
                return;
            if (typeName == LID.B(8043))
                return;
            if (typeName == LID.B(8050))
                return;
            if (typeName == LID.B(5501))
                return;
            if (typeName == LID.B(8057))
                return;
            if (typeName == LID.B(8064))
                return;
            if (typeName == LID.B(8079))
                return;
            #endregion

            foreach (ValueTypeEntry valueType in schema.ValueTypes)
            {
                if (valueType.Id == typeName)
                {
                    if (valueType.Name == null)
                    {
                        if (isFieldReference == false)
                        {
                            //ArrayValue without a name - Failed                                                
                            AddError(ImGearPDFPreflightReportCodes.INCOMPLIANT_METADATA, LID.B(8090));
                        }
                        else
                        {
                            //ArrayValue without a name - Failed                                                
                            AddError(ImGearPDFPreflightReportCodes.INCOMPLIANT_METADATA, LID.B(8203));
                        }
                    }

                    if (valueType.Type == null)
                    {
                        if (isFieldReference == false)
                        {
                            //ArrayValue without a type - Failed                                                
                            AddError(ImGearPDFPreflightReportCodes.INCOMPLIANT_METADATA, LID.B(8359));
                        }
                        else
                        {
                            //ArrayValue without a type - Failed                                                
                            AddError(ImGearPDFPreflightReportCodes.INCOMPLIANT_METADATA, LID.B(8470));
                        }                        
                    }

                    // CheckValueTypeFields passes true, so a field naming a value type is resolved
                    // but its fields are not followed. Recursion therefore stops at depth two, and
                    // a value type that refers to itself cannot loop.
                    if (isFieldReference == false)
                    {
                        CheckValueTypeFields(valueType, schema);
                    }
                    
                    // Only the first value type with a matching Id is examined.
                    return;
                }
            }

            if (isFieldReference == true)
            {                
                AddError(ImGearPDFPreflightReportCodes.INCOMPLIANT_METADATA, LID.B(8624));
            }
            else
            {                
                AddError(ImGearPDFPreflightReportCodes.INCOMPLIANT_METADATA, LID.B(8725));
            }

        }

        /// <summary>
        /// Each field with a null Key, Name or Value adds its own error. A present Value must name
        /// either a built-in type or a value type of the same schema.
        /// </summary>
        private void CheckValueTypeFields(ValueTypeEntry valueType, SchemaEntry schema)
        {
            foreach (FieldEntry field in valueType.Fields)
            {
                if (field.Key == null)
                {
                    //Category without a key - Failed                    
                    AddError(ImGearPDFPreflightReportCodes.INCOMPLIANT_METADATA, LID.B(8832));
                }

                if (field.Name == null)
                {                    
                    AddError(ImGearPDFPreflightReportCodes.INCOMPLIANT_METADATA, LID.B(8990));
                }

                if (field.Value == null)
                {
                    //Category without a value - Failed                    
                    AddError(ImGearPDFPreflightReportCodes.INCOMPLIANT_METADATA, LID.B(9162));
                }
                else
                {
                    //Check if the reference to the Item is correct 
                    CheckValueType(field.Value, schema, true);
                }
            }
        }

        /// <summary>
        /// Runs only when CheckTree found at least one level-1 tree from an unknown namespace.
        /// Using the flags set by ReadSchemas, it reports just the first missing level of the
        /// schema container. When all levels exist, it pairs each description with a schema by
        /// name.
        /// </summary>
        private void CheckExtensionSchemas()
        {
            if (this.state.Descriptions.Count > 0)
            {
                if (state.FirstLevelFound)
                {
                    if (state.SecondLevelFound)
                    {
                        if (state.ThirdLevelFound)
                        {
                            //Point 2.2
                            //Compare every DocuInfo entry with its mirrored Metadata tag
                            for (int i = 0; i < state.Descriptions.Count; i++)
                            {
                                bool flag = false;
                                for (int j = 0; j < state.Schemas.Count; j++)
                                {
                                    // The first schema whose Schema equals the description name is
                                    // used; later schemas with the same name are ignored.
                                    if (state.Descriptions[i].Name == state.Schemas[j].Schema)
                                    {
                                        flag = true;
                                        // A kind other than LID.B(9330) adds an error and skips
                                        // the property, entry and qualifier checks for this
                                        // description.
                                        if (state.Schemas[j].Kind != LID.B(9330))
                                        {
                                            AddError(ImGearPDFPreflightReportCodes.INCOMPLIANT_METADATA, LID.B(9401));
                                            break;
                                        }
                                        // CheckSchemaProperties validates the schema's own
                                        // definition. The next two calls compare the description's
                                        // actual entries against that definition.
                                        CheckSchemaProperties(state.Schemas[j]);
                                        CheckDescriptionEntries(state.Descriptions[i], state.Schemas[j]);
                                        CheckQualifiers(state.Descriptions[i], state.Schemas[j]);
                                        break;
                                    }
                                }
                                // Adds one error for each description that no schema names.
                                if (!flag)
                                {
                                    AddError(ImGearPDFPreflightReportCodes.INCOMPLIANT_METADATA, LID.B(9498));
                                }
                            }
                        }
                        else
                        {
                            AddError(ImGearPDFPreflightReportCodes.INCOMPLIANT_METADATA, LID.B(9603));
                        }
                    }
                    else
                    {
                        AddError(ImGearPDFPreflightReportCodes.INCOMPLIANT_METADATA, LID.B(9751));
                    }
                }
                else
                {
                    AddError(ImGearPDFPreflightReportCodes.INCOMPLIANT_METADATA, LID.B(9868));
                }
            }
        }

        /// <summary>
        /// Every entry name under the description must equal Prefix + LID.B(4746) + Name for one of
        /// the schema's properties, and each unmatched entry adds an error naming it. If the schema
        /// has no properties, every entry fails.
        /// </summary>
        private void CheckDescriptionEntries(DescriptionEntry description, SchemaEntry schema)
        {
            foreach (string text1 in description.Entries)
            {
                bool flag = false;
                foreach (SchemaProperty property in schema.Properties)
                {
                    string str = schema.Prefix + LID.B(4746) + property.Name;

                    if (str == text1)
                    {
                        flag = true;
                        break;
                    }
                }

                if (flag == false)
                {
                    AddError(ImGearPDFPreflightReportCodes.INCOMPLIANT_METADATA, LID.B(10008) + text1);
                }
            }
        }

        /// <summary>
        /// Covers only properties whose category names a value type with at least one field. The
        /// matching entry is looked up in the description's LID.B(5670) child, and an entry with a
        /// LID.B(5071) child but no LID.B(5082) child adds an error. Entries that are absent are
        /// skipped, as are properties whose category is a built-in name or an unknown Id.
        /// </summary>
        private void CheckQualifiers(DescriptionEntry description, SchemaEntry schema)
        {
            ImGearMetadataTree pdfDocuInfo = (ImGearMetadataTree)FindChild(description.Tree, LID.B(5670));
            if (pdfDocuInfo != null)
            {                
                foreach (SchemaProperty property in schema.Properties)
                {
                    ValueTypeEntry valueType = schema.FindValueType(property.Category);                                        
                    if (valueType != null)
                    {
                        if (valueType.Fields.Count > 0)
                        {
                            string str = schema.Prefix + LID.B(4746) + property.Name;
                            // The entry is found by its full prefixed name, the same form that
                            // CheckDescriptionEntries matches.
                            ImGearMetadataTree entry = (ImGearMetadataTree)FindChild(pdfDocuInfo, str);
                            if (entry != null)
                            {
                                ImGearMetadataNode valueNode = FindChild(entry, LID.B(5071));
                                ImGearMetadataNode descriptionNode = FindChild(entry, LID.B(5082));
                                if (valueNode != null && descriptionNode == null)
                                {
                                    //Should contain qualifiers
                                    AddError(ImGearPDFPreflightReportCodes.INCOMPLIANT_METADATA, LID.B(10095));
                                }
                            }
                        }
                    }
                }         
            }
        }

        /// <summary>
        /// Fetches the stream stored under the LID.B(3642) key of the document root. A missing key,
        /// or a value that is not a stream, returns null and leaves metadataText null. Otherwise
        /// the bytes are decoded as UTF-8 into metadataText and also parsed by HSB.O into the tree
        /// returned to L.
        /// </summary>
        private ImGearMetadataNode ReadMetadata()
        {
            ImGearMetadataTree tree = null;
            ImGearPDFBasDict root = this.document.GetRoot();

            ImGearPDFBasStream metadataStream = null;
            ImGearPDFAtom key = new ImGearPDFAtom(LID.B(3642));

            // Known is checked first so Get runs only for a present key, and the as-cast turns a
            // value that is not a stream into null.
            if (root.Known(key))
            {                
                metadataStream = root.Get(key) as ImGearPDFBasStream;
            }
            if (metadataStream != null)
            {
                // A MemoryStream over the stream's bytes, opened read-only, so the single Read
                // below fills the whole buffer.
                using (Stream stream = new MemoryStream(metadataStream.Value, false))
                {
                    byte[] array2 = new byte[stream.Length];
                    stream.Read(array2, 0, (int)stream.Length);
                    // Read leaves the position at the end, so the stream is rewound before it is
                    // handed to HSB.O.
                    stream.Seek(0L, SeekOrigin.Begin);
                    // Set even for a zero-length stream, which gives an empty string that L treats
                    // as not well-formed.
                    this.metadataText = Encoding.UTF8.GetString(array2);                    
                    if (stream.Length > 0)
                    {
                        // Only a non-empty stream is parsed. An empty one leaves tree null, so L
                        // reports both a missing tree and malformed text for it.
                        tree = HSB.O(stream);
                        if (tree != null)
                        {
                            tree.Format = ImGearMetadataFormats.PDF;
                            tree.Tag = 14;
                        }
                    }
                }
            }
            return tree;
        }

        private ImGearPDFDocument document;
        private ImGearPDFPreflightReport report; //Results of the check
        private ImGearPDFPreflightProfile profile;
        /// <summary>
        /// Set by ReadMetadata; stays null when the document has no metadata stream.
        /// </summary>
        private string metadataText; //this is the string code
        /// <summary>
        /// Assigned in L from ReadMetadata; null when there is no stream or when parsing returned
        /// null.
        /// </summary>
        private ImGearMetadataTree metadataTree; //This is the Tree code
        /// <summary>
        /// Built from the document in the constructor; CheckDocumentInfoEntry looks keys up in it.
        /// </summary>
        private PdfXmpMetadata infoReader;
        /// <summary>
        /// Document information keys compared with the metadata. The last two are the keys whose
        /// values ValuesMatch normalises before comparing.
        /// </summary>
        private List<string> docInfoKeys = new List<string>(new string[] { 
            LID.B(10271),
            LID.B(10282),
            LID.B(10295),            
            LID.B(10310),            
            LID.B(3180),            
            LID.B(3659),            
            LID.B(5028),             
            LID.B(5053)});
        /// <summary>
        /// Property names accepted under the known namespaces, each optionally followed by '/' and
        /// a kind that CheckProperty uses to choose a structural check.
        /// </summary>
        private List<string> knownProperties = new List<string>(new string[] { 
            LID.B(10327),
            LID.B(10344),            
            LID.B(10373),            
            LID.B(10394),            
            LID.B(10423),
            LID.B(10446),            
            LID.B(10461),            
            LID.B(10490),
            LID.B(10509),            
            LID.B(10536),            
            LID.B(10559),            
            LID.B(10584),
            LID.B(10607),            
            LID.B(10626),            
            LID.B(10645),
            LID.B(10660),            
            LID.B(10685),            
            LID.B(10710),            
            LID.B(10739),
            LID.B(10770),            
            LID.B(10799),            
            LID.B(10828),            
            LID.B(10861),
            LID.B(10894),            
            LID.B(10917),            
            LID.B(10954),            
            LID.B(10973),
            LID.B(10998),            
            LID.B(11019),            
            LID.B(11048),            
            LID.B(11079),
            LID.B(11108),            
            LID.B(11137),            
            LID.B(11170),            
            LID.B(11195),
            LID.B(11218),            
            LID.B(11255),            
            LID.B(11274),            
            LID.B(11299),
            LID.B(11320),            
            LID.B(10394),            
            LID.B(10423),            
            LID.B(10446),
            LID.B(10461),            
            LID.B(10490),            
            LID.B(10509),            
            LID.B(10536),
            LID.B(10559),            
            LID.B(10584),            
            LID.B(10607),            
            LID.B(10626),
            LID.B(10645),            
            LID.B(11349),            
            LID.B(11408),            
            LID.B(11441),
            LID.B(11468),            
            LID.B(11501),            
            LID.B(11560),            
            LID.B(11587),
            LID.B(11616),            
            LID.B(11645),            
            LID.B(11686),            
            LID.B(11727),
            LID.B(11770),            
            LID.B(11801),            
            LID.B(11838),            
            LID.B(11861),
            LID.B(11898),            
            LID.B(11957),            
            LID.B(11990),            
            LID.B(12017),
            LID.B(12050),            
            LID.B(12109),            
            LID.B(12136),            
            LID.B(12165),
            LID.B(12194),            
            LID.B(12235),            
            LID.B(12276),            
            LID.B(12319),
            LID.B(12350),            
            LID.B(12379),            
            LID.B(12412),            
            LID.B(12449),
            LID.B(12476),            
            LID.B(12509),            
            LID.B(12550),            
            LID.B(12593),
            LID.B(12636),            
            LID.B(12669),            
            LID.B(12700),            
            LID.B(12741),
            LID.B(12786),            
            LID.B(12829),            
            LID.B(12862),            
            LID.B(12893),
            LID.B(12934),            
            LID.B(12979),            
            LID.B(13040),            
            LID.B(13073),
            LID.B(13114),            
            LID.B(13163),            
            LID.B(13206),            
            LID.B(13249),
            LID.B(13282),            
            LID.B(13315),            
            LID.B(13354),            
            LID.B(13397),
            LID.B(13428),            
            LID.B(13481),            
            LID.B(13526),            
            LID.B(13575),
            LID.B(13602),            
            LID.B(13645),            
            LID.B(13664),            
            LID.B(13685),
            LID.B(13712),            
            LID.B(13735),            
            LID.B(13764),            
            LID.B(13815),
            LID.B(13862),            
            LID.B(13899),            
            LID.B(13928),            
            LID.B(13963),
            LID.B(13996),            
            LID.B(14039),            
            LID.B(14076),            
            LID.B(14121),
            LID.B(14154),            
            LID.B(14185),            
            LID.B(14250),            
            LID.B(14313),
            LID.B(14348),            
            LID.B(14385),            
            LID.B(14418),            
            LID.B(14451),
            LID.B(14482),            
            LID.B(14505),            
            LID.B(14542),            
            LID.B(14571),
            LID.B(14606),            
            LID.B(14655),            
            LID.B(14704),            
            LID.B(14751),
            LID.B(14776),            
            LID.B(14799),            
            LID.B(14824),            
            LID.B(14853),
            LID.B(14880),            
            LID.B(14907),            
            LID.B(14934),            
            LID.B(14963),
            LID.B(14990),            
            LID.B(15015),            
            LID.B(15040),            
            LID.B(15079),
            LID.B(15102),            
            LID.B(15133),            
            LID.B(15178),            
            LID.B(15209),
            LID.B(15230),            
            LID.B(15265),            
            LID.B(15294),            
            LID.B(15317),
            LID.B(15346),            
            LID.B(15373),            
            LID.B(15404),            
            LID.B(15421),
            LID.B(15448),            
            LID.B(15483),            
            LID.B(15506),            
            LID.B(15543),
            LID.B(15584),            
            LID.B(15617),            
            LID.B(15658),            
            LID.B(15699),
            LID.B(15738),            
            LID.B(15779),            
            LID.B(15822),            
            LID.B(15849),
            LID.B(15890),            
            LID.B(15927)});
        /// <summary>
        /// Names of properties under known namespaces that matched no knownProperties entry.
        /// CheckProperty fills it, and CheckDocumentInfo then checks each name against the
        /// extension schemas.
        /// </summary>
        internal List<string> I = new List<string>();
        internal List<string> J = new List<string>();
        /// <summary>
        /// Filled while CheckTree runs and read by the later checks in L; it is never reset.
        /// </summary>
        private ExtensionState state = new ExtensionState();

        /// <summary>
        /// One property definition read from an extension schema. Any field is null when the
        /// metadata lacks it, and CheckSchemaProperties reports each null.
        /// </summary>
        internal class SchemaProperty
        {            
            internal string Name;
            
            internal string Value;
            
            internal string Type;
            
            /// <summary>
            /// A built-in type name or a value type Id in the same schema; CheckValueType and
            /// CheckQualifiers resolve it.
            /// </summary>
            internal string Category;
        }

        /// <summary>
        /// One field of a value type. Value names the field's type and is resolved by
        /// CheckValueType as a field reference.
        /// </summary>
        internal class FieldEntry
        {
            internal string Key;
            
            internal string Name;
            
            internal string Value;
        }

        /// <summary>
        /// A value type defined by a schema; property categories and field values refer to it by
        /// Id.
        /// </summary>
        internal class ValueTypeEntry
        {            
            internal string Id;
            
            internal string Name;

            internal string Type;
            
            internal List<FieldEntry> Fields = new List<FieldEntry>();
        }

        internal class SchemaEntry
        {
            
            /// <summary>
            /// A linear search by Id in which the first match wins; returns null when nothing
            /// matches. CheckQualifiers uses it, while CheckValueType does its own search.
            /// </summary>
            internal ValueTypeEntry FindValueType(string id)
            {
                foreach (ValueTypeEntry valueType in ValueTypes)
                {
                    if (valueType.Id == id)
                    {
                        return valueType;
                    }
                }
                return null;
            }

            /// <summary>
            /// Compared with DescriptionEntry.Name to pair a schema with a level-1 tree.
            /// </summary>
            internal string Schema;

            internal string Kind;
            
            /// <summary>
            /// Joined with LID.B(4746) and a property name to form the entry names that
            /// CheckDescriptionEntries and CheckDocumentInfo expect.
            /// </summary>
            internal string Prefix;

            internal bool HasProperties;
            
            internal List<SchemaProperty> Properties = new List<SchemaProperty>();
            
            internal List<ValueTypeEntry> ValueTypes = new List<ValueTypeEntry>();
        }

        /// <summary>
        /// A level-1 tree from an unknown namespace, collected by CheckNode through
        /// ReadDescription.
        /// </summary>
        internal class DescriptionEntry
        {
            internal string Name;
            
            internal ImGearMetadataTree Tree;
            
            internal List<string> Entries = new List<string>();
        }

        /// <summary>
        /// The three flags record how deep ReadSchemas got, and the two lists hold the schemas and
        /// descriptions that CheckExtensionSchemas pairs up.
        /// </summary>
        internal class ExtensionState
        {
            internal bool FirstLevelFound;
            
            internal bool SecondLevelFound;

            internal bool ThirdLevelFound;
            
            internal List<SchemaEntry> Schemas = new List<SchemaEntry>();
            
            internal List<DescriptionEntry> Descriptions = new List<DescriptionEntry>();
        }
    }
}
