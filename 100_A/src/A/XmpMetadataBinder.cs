/*
 * Converts an XMP packet between XML and an ImGearMetadataTree, and finds or replaces the XMP
 * subtree inside the metadata trees of several image and document formats. Parse walks the XML
 * with nested ReadSubtree readers: ParseElement descends to the element named by KBC.B(437),
 * ImportDescription handles each description, and ImportProperty, ParseValue, ParseArray and
 * ParseArrayItems build property, value, struct and array nodes. A NamespaceStack of prefix/URI
 * pairs is shared down the recursion, grown as declarations are met and shrunk or copied so they
 * stay scoped. ToXmpData runs the other way through WriteXmpMeta, WriteSchema, WriteProperty and
 * WritePropertyContents. GetXmpTree and SetXmpTree switch on the root format, and the Copy and
 * Update helpers store TIFF and EXIF values as XMP properties.
 */
using System;
using System.IO;
using System.Xml;
using ImageGear.Core;
using ImageGear.Formats;

namespace A
{
	/// <summary>
	/// Every member is static and the constructor is private, so no instance state exists; state
	/// travels in arguments, chiefly NamespaceStack objects created per call.
	/// </summary>
	internal class XmpMetadataBinder
	{
		/// <summary>
		/// Tag values compared with node Tag fields: JpegApp1Tag selects the JPEG segment trees
		/// searched for XMP, and the two GIF tags select extension nodes at the root and inside
		/// image nodes.
		/// </summary>
		private const int JpegApp1Tag = 0xFFE1;
		private const int GifApplicationExtensionTag = 0xFF;
		private const int GifImageTag = 0xFFF;
		/// <summary>
		/// The three Uuid tags are shared by the JPEG 2000 and JPX paths: the box node, its id leaf
		/// and its XMP data node.
		/// </summary>
		private const int UuidBoxTag = 28;
		private const int UuidIdTag = 29;
		private const int UuidDataTag = 31;

		private XmpMetadataBinder() { }

		/// <summary>
		/// Sixteen bytes stored as the IM_UINT8 id leaf of every box built by SetUuidXmp;
		/// FindUuidXmp does not compare against them and picks boxes by tag alone.
		/// </summary>
		internal static byte[] XmpUuid =
			{
				0xbe, 0x7a, 0xcf, 0xcb,
				0x97, 0xa9, 0x42, 0xe8,
				0x9c, 0x71, 0x99, 0x94,
				0x91, 0xe3, 0xaf, 0xac
			};

		/// <summary>
		/// 	<para>XMP read test.</para>
		/// </summary>
		public static void Scan
			(Stream stream)
		{
			// With default settings the XmlReader leaves the caller's stream open when it is
			// disposed.
			using(XmlReader reader = XmlReader.Create(
				stream))
			{
				ScanNodes(reader);
			}
		}

		/// <summary>
		/// Top-level loop: each start element goes to ScanElement, which reads on until it meets an
		/// end element, after which this loop continues.
		/// </summary>
		private static void ScanNodes
			(XmlReader reader)
		{
			while(reader.Read())
			{
				switch(reader.NodeType)
				{
				case XmlNodeType.Element:
					ScanElement(reader);
					break;
				case XmlNodeType.EndElement : 
					break;
				}
			}
		}

		/// <summary>
		/// Visits the element's attributes first, then reads forward, recursing into child elements
		/// and stopping once an end element has been read.
		/// </summary>
		private static void ScanElement
			(XmlReader reader)
		{
			bool endReached = false;

			ScanAttributes(reader);
			while(reader.Read() & !endReached)
			{
				switch(reader.NodeType)
				{
				case XmlNodeType.Element:
					ScanElement(reader);
					break;
				case XmlNodeType.EndElement:
					endReached = true;
					break;
				default:
					break;
				}
			}
		}

		private static void ScanAttributes
			(XmlReader reader)
		{
			if(reader.HasAttributes)
			{
				// MoveToElement at the end puts the reader back on the element, so the next Read
				// in ScanElement continues from it and not from an attribute.
				reader.MoveToFirstAttribute();
				bool more;

				do
				{
					ScanAttribute(reader);
					more = reader.MoveToNextAttribute();
				}
				while(more);

				reader.MoveToElement();
			}
		}

		private static void ScanAttribute
			(XmlReader reader)
		{
		}

		/// <summary>
		/// 	<para>Parse XMPDATA to ImGearMetadataTree</para>
		/// </summary>
		/// <param name="stream">	<para>Read stream containing XMPDATA.</para>
		/// </param>
		/// <returns>	<para>ImGearMetadataTree</para>
		/// </returns>
		public static ImGearMetadataTree Parse
			(Stream stream)
		{
			// The tree is created outside the try, so when parsing fails the caller still gets
			// whatever was built before the error.
			ImGearMetadataTree result =
				new ImGearMetadataTree();

			// Shared scope of in-scope prefix/URI pairs; each level adds its own declarations and
			// removes them again before returning.
			NamespaceStack nsStack = new NamespaceStack();

			try
			{
				using(XmlReader reader =
					XmlReader.Create(stream))
				{
					// The reader is passed unpositioned because ParseElement performs the first
					// Read itself.
					ParseElement(reader, result, nsStack);
				}
			}
			catch(ImGearException exception)
			{
				// The failure goes to ImGearWarning.D with the exception message appended to the
				// KBC.B(276) text and is not rethrown; other exception types propagate.
				ImGearWarning.D(ImGearErrorCodes.IM_ERROR_METADATA_XMP, KBC.B( 276) + exception.Message);
			}
			catch(XmlException exception)
			{
				ImGearWarning.D(ImGearErrorCodes.IM_ERROR_METADATA_XMP, KBC.B( 276) + exception.Message);
			}

			return result;
		}

		/// <summary>
		/// Acts only when the reader sits on an attribute whose name starts with the KBC.B(333)
		/// text; the rest of the name becomes the prefix and the attribute value the URI.
		/// </summary>
		private static void CollectNamespace
			(XmlReader reader, NamespaceStack nsList)
		{
			if(reader.NodeType == XmlNodeType.Attribute)
			{
				if(reader.Name.StartsWith(KBC.B( 333)))
				{
					nsList.Add(new PrefixUri(reader.Name.Substring(KBC.B( 333).Length), reader.Value));
				}
			}
		}

		/// <summary>
		/// Recursive descent: each level skips to the next element, and unless it is the one named
		/// by KBC.B(437) it wraps that element in a subtree reader and recurses into it. Once that
		/// element is found, its descriptions are imported one after another into the same tree.
		/// </summary>
		private static void ParseElement
			(XmlReader reader, ImGearMetadataTree tree, NamespaceStack nsStack)
		{
			// from this node, look for the RDF part
			NamespaceStack added = new NamespaceStack();
			// Skips non-element nodes such as declarations, whitespace and processing
			// instructions, offering each one to CollectNamespace.
			while(reader.Read() && reader.NodeType != XmlNodeType.Element)
			{
				CollectNamespace(reader, added);
			}

			// Reaching end of input without any element raises an ImGearException, which Parse
			// catches and turns into a warning.
			if(reader.EOF)
			{
				ImGearException.ThrowError(ImGearErrorCodes.IM_ERROR_METADATA_XMP, KBC.B( 346));
			}

			// Pushed before recursing so deeper levels can resolve these prefixes; they are
			// removed again at the end of this call.
			nsStack.AddRange(added);

			if(reader.Name == KBC.B( 437))
			{
				// The subtree reader is limited to this element; its first Read positions on the
				// element, and ImportDescription is repeated until its trailing Read reports the
				// end of the subtree.
				using(XmlReader rdfReader = reader.ReadSubtree())
				{
					rdfReader.Read();

					bool more = false;
					do
					{
						more = ImportDescription(rdfReader, tree, nsStack);
					} while (more);
				}
			}
			else
			{
				using(XmlReader subReader = reader.ReadSubtree())
				{
					// The first Read lands on the current element, so the recursive call starts by
					// looking for the first element inside it.
					subReader.Read();
					ParseElement(subReader, tree, nsStack);
				}
			}

			// List.Remove takes out the first equal pair, which restores the stack to its state on
			// entry when deeper levels have cleaned up after themselves.
			foreach(PrefixUri ns in added)
			{
				nsStack.Remove(ns);
			}
		}

		/// <summary>
		/// Advances to the next element named by KBC.B(452), turns its attributes into namespaces
		/// or simple properties, imports its child content as properties, and returns one more Read
		/// so the caller's loop knows whether input remains.
		/// </summary>
		private static bool ImportDescription
			(XmlReader reader, ImGearMetadataTree tree, NamespaceStack nsStack)
		{
			NamespaceStack added = new NamespaceStack();

			bool more = true;

			// move forward to the "rdf:Description" element
			for(; more && reader.Name != KBC.B( 452); more = reader.Read())
			{
				CollectNamespace(reader, added);
			}

			if(more)
			{
				nsStack.AddRange(added);

				// process the "rdf:Description" node
				if(reader.HasAttributes)
				{
					reader.MoveToFirstAttribute();
					bool moreAttributes;
					do
					{
						// The KBC.B(483) attribute is skipped, and attributes starting with the
						// KBC.B(333) text are pushed directly onto nsStack as declarations.
						if(reader.Name == KBC.B( 483))
						{
							// rdf:about is ignored
						}
						else if(reader.Name.StartsWith(KBC.B( 333)))
						{
							string prefix = reader.Name.Substring(KBC.B( 333).Length);
							string uri = reader.Value;
							nsStack.Add(new PrefixUri(prefix, uri));
						}
						else
						{
							// Any other attribute becomes a property only when its prefix resolves
							// on the stack; unprefixed attributes and unknown prefixes are
							// dropped.
							string name = reader.Name;
							string prefix = GetPrefix(name);
							string ns = nsStack.Find(prefix);

							if(ns != null)
							{
								AddAttributeValue(tree, name, reader.Value, nsStack);
							}
						}
						moreAttributes = reader.MoveToNextAttribute();
					}while(moreAttributes);

					// Back on the element node so the following reads start from the element and
					// not from its last attribute.
					reader.MoveToElement();
				}

				// import children recursively
				while(more && reader.NodeType != XmlNodeType.Element)
				{
					more = reader.Read();
				}
				if(more)
				{
					using(XmlReader subReader = reader.ReadSubtree())
					{
						subReader.Read();
						bool moreProperties;
						do
						{
							moreProperties = ImportProperty(subReader, tree, nsStack);
						} while (moreProperties);
					}
				}

				// clean up the namespaces that are added from the tag's attributes
				foreach(PrefixUri ns in added)
				{
					nsStack.Remove(ns);
				}
			}

			// This extra Read moves past the processed element, and its result drives the do-while
			// loop in ParseElement.
			return reader.Read();
		}

		/// <summary>
		///		Create tree if not exist
		/// </summary>
		private static ImGearMetadataTree GetPropertyNode
			(ImGearMetadataTree parent, string name, NamespaceStack nsStack)
		{
			string prefix = GetPrefix(name);
			string uri = nsStack.Find(prefix);
			if(uri == null)
				return null;

			ImGearMetadataTree schema = null;
			// Schemas are matched by URI and not by prefix, so two prefixes bound to the same URI
			// share one schema node.
			for(int i = 0; i < parent.Children.Count; ++i)
			{
				if(parent.Children[i].Name == uri)
				{
					schema = parent.Children[i] as ImGearMetadataTree;
					break;
				}
			}

			// A missing schema is built by CreateSchema and appended to parent, so later
			// properties with the same URI reuse it.
			if(schema == null)
			{
				schema = CreateSchema(prefix, uri);
				parent.Children.Add(schema);
			}

			ImGearMetadataTree properties = schema.Children.M(ImGearXMPTagIDs.PROPERTIES);
			properties.Children.Remove(name);

			ImGearMetadataTree property = new ImGearMetadataTree(ImGearMetadataFormats.XMP, (int) ImGearXMPTagIDs.PROPERTY, name);
			properties.Children.Add(property);
			return property;
		}

		/// <summary>
		/// Builds a SCHEMA node named by the URI with an empty PROPERTIES child, an empty-string
		/// ABOUT leaf and a NAMESPACE subtree for the prefix and URI; WriteSchema later reads the
		/// NAMESPACE entry and the PROPERTIES node back.
		/// </summary>
		private static ImGearMetadataTree CreateSchema
			(string prefix, string uri)
		{
			// Tag is a namespace name
			ImGearMetadataTree schema = new ImGearMetadataTree(ImGearMetadataFormats.XMP, (int) ImGearXMPTagIDs.SCHEMA, uri);

			ImGearMetadataTree properties = new ImGearMetadataTree(ImGearMetadataFormats.XMP, (int) ImGearXMPTagIDs.PROPERTIES);
			schema.Children.Add(properties);

			ImGearMetadataLeaf about = new ImGearMetadataLeaf(ImGearMetadataFormats.XMP, (int) ImGearXMPTagIDs.ABOUT, string.Empty, ImGearNativeDataTypes.IM_STRING, false);
			int index = schema.Children.AddOrdered(about);

			AddNamespace(schema, prefix, uri);
			return schema;
		}

		/// <summary>
		///		Create XMP URI and PREFIX subTree structure;
		/// </summary>
		/// <param name="tree">		The tree that receives the namespace
		/// </param>
		/// <param name="prefix">		Prefix of the namespace
		/// </param>
		/// <param name="uri">		URI of the namespace
		/// </param>
		internal static void AddNamespace
			(ImGearMetadataTree tree, string prefix, string uri)
		{
			ImGearMetadataTree ns = new ImGearMetadataTree(ImGearMetadataFormats.XMP, (int) ImGearXMPTagIDs.NAMESPACE);
			int nsIndex = tree.Children.AddOrdered(ns);
			ImGearMetadataLeaf leaf = new ImGearMetadataLeaf(ImGearMetadataFormats.XMP, (int) ImGearXMPTagIDs.NAMESPACE_PREFIX, prefix, ImGearNativeDataTypes.IM_STRING, false);
			int prefixIndex = ns.Children.AddOrdered(leaf);

			leaf = new ImGearMetadataLeaf(ImGearMetadataFormats.XMP, (int) ImGearXMPTagIDs.NAMESPACE_URI, uri, ImGearNativeDataTypes.IM_STRING, false);
			int uriIndex = ns.Children.AddOrdered(leaf);
		}

		/// <summary>
		///		Create value for a specific namespace;
		/// </summary>
		/// <param name="tree">		The tree holding the namespace schemas
		/// </param>
		/// <param name="name">		The full name of the current leaf
		/// </param>
		/// <param name="value">		The value of the current leaf
		/// </param>
		/// <param name="nsStack">	The stack that contains the known namespaces
		/// </param>
		private static void AddAttributeValue
			(ImGearMetadataTree tree, string name, string value, NamespaceStack nsStack)
		{
			ImGearMetadataTree property = GetPropertyNode(tree, name, nsStack);

			if(property != null)
			{
				ImGearMetadataLeaf leaf = new ImGearMetadataLeaf(ImGearMetadataFormats.XMP, (int) ImGearXMPTagIDs.VALUE, value, ImGearNativeDataTypes.IM_STRING, false);
				property.Children.Add(leaf);
			}
		}

		/// <summary>
		/// Handles a struct field written as an attribute: the field's namespace is recorded on
		/// tree (the property node) if missing, then a PROPERTY child with one VALUE leaf is
		/// appended to the STRUCT node.
		/// </summary>
		private static void AddStructField
			(ImGearMetadataTree tree, ImGearMetadataTree parent, string name, string value, NamespaceStack nsStack)
		{
			EnsureNamespace(tree, name, nsStack);

			ImGearMetadataTree subTree = new ImGearMetadataTree(
				ImGearMetadataFormats.XMP, (int) ImGearXMPTagIDs.PROPERTY, name);
			int ui = parent.Children.Add(subTree);
			ImGearMetadataLeaf leaf = new ImGearMetadataLeaf(
				ImGearMetadataFormats.XMP, (int) ImGearXMPTagIDs.VALUE, value, ImGearNativeDataTypes.IM_STRING, false);
			int ui2 = subTree.Children.Add(leaf);
		}

		/// <summary>
		/// Skips to the next element, builds its property node and parses its value through a
		/// subtree reader limited to that element. The trailing Read lets the caller's loop stop at
		/// the end of its own subtree.
		/// </summary>
		private static bool ImportProperty
			(XmlReader reader, ImGearMetadataTree tree, NamespaceStack nsStack)
		{
			bool found = true;
			for(; found && reader.NodeType != XmlNodeType.Element; found = reader.Read())
			{
			}

			if(found)
			{
				ImGearMetadataTree property = GetPropertyNode(tree, reader.Name, nsStack);

				// When the prefix cannot be resolved the element is not imported; the trailing
				// Read still moves the reader on.
				if(property != null)
				{
					using(XmlReader subTree = reader.ReadSubtree())
					{
						ParseValue(subTree, property, nsStack);
					}
				}
			}
			return reader.Read();
		}

		/// <summary>
		/// Works like ImportProperty, but the PROPERTY node is appended straight to structTree
		/// instead of going through a schema, and its namespace is recorded on parent. A field
		/// whose prefix cannot be resolved is still imported, only without a namespace entry.
		/// </summary>
		private static bool ImportStructField
			(XmlReader reader,
			 ImGearMetadataTree parent, ImGearMetadataTree structTree, NamespaceStack nsStack)
		{
			bool found = true;
			for(; found && reader.NodeType != XmlNodeType.Element; found = reader.Read())
			{
			}

			if(found)
			{
				String name = reader.Name;
				EnsureNamespace(parent, name, nsStack);

				ImGearMetadataTree node = new ImGearMetadataTree(
					ImGearMetadataFormats.XMP, (int) ImGearXMPTagIDs.PROPERTY, reader.Name);
				int idx = structTree.Children.Add(node);

				using(XmlReader newReader = reader.ReadSubtree())
				{
					ParseValue(newReader, node, nsStack);
				}
			}

			return reader.Read();
		}

		/// <summary>
		/// Adds a NAMESPACE entry for the name's prefix to tree unless an entry with the same URI
		/// is already there; a missing or unknown prefix adds nothing. WritePropertyContents later
		/// writes these entries as declarations on the property element.
		/// </summary>
		private static void EnsureNamespace
			(ImGearMetadataTree tree, string name, NamespaceStack nsStack)
		{
			string prefix = GetPrefix(name);
			string uri = nsStack.Find(prefix);

			// import the ns info
			if(uri != null)
			{
				if(FindNamespace(tree, uri) == null)
				{
					AddNamespace(tree, prefix, uri);
				}
			}
		}

		/// <summary>
		/// Scans direct children only and returns the first NAMESPACE subtree whose URI leaf, as
		/// given by Children.L, holds a string equal to uri, or null.
		/// </summary>
		private static ImGearMetadataTree FindNamespace(ImGearMetadataTree tree, string uri)
		{
			ImGearMetadataTree result = null;
			for(int i = 0; i < tree.Children.Count; ++i)
			{
				if(tree.Children[i].Tag == (int) ImGearXMPTagIDs.NAMESPACE)
				{
					if(tree.Children[i] is ImGearMetadataTree)
					{
						ImGearMetadataTree ns = tree.Children[i] as ImGearMetadataTree;
						ImGearMetadataLeaf leaf = ns.Children.L(ImGearXMPTagIDs.NAMESPACE_URI);

						if(leaf.Data as string == uri)
						{
							result = ns;
							break;
						}
					}
				}
			}

			return result;
		}

		/// <summary>
		///		Checks whether the struct holds an rdf:value field
		/// </summary>
		private static bool HasRdfValue(ImGearMetadataTree node)
		{
			bool result = false;

			int i = 0;
			while(i < node.Children.Count && !result)
			{
				if(node.Children[i] is ImGearMetadataTree)
				{
					if(node.Children[i].Name == KBC.B( 502))
					{
						result = true;
						break;
					}
				}

				i += 1;
			}

			return result;
		}

		/// <summary>
		///		Turns a struct that holds an rdf:value field into a qualified value:
		///		the value goes to the parent, the other fields become qualifiers.
		/// </summary>
		private static ImGearMetadataTree ConvertToQualifiedValue(ImGearMetadataTree node)
		{
			if(node.Tag == (int) ImGearXMPTagIDs.STRUCT)
			{
				ImGearMetadataTree tree = new ImGearMetadataTree(
					ImGearMetadataFormats.XMP, (int) ImGearXMPTagIDs.QUALIFIED_VALUE);

				int i = 0;
				ImGearMetadataLeaf valueLeaf = null;
				for(i = 0; i < node.Children.Count; i++)
				{
					if((node.Children[i] is ImGearMetadataTree) == false)
					{
						continue;
					}
					if(node.Children[i].Name == KBC.B( 502))
					{
						valueLeaf = (node.Children[i] as ImGearMetadataTree).Children.L(ImGearXMPTagIDs.VALUE);
						break;
					}
				}

				ImGearMetadataTree parent = node.Parent as ImGearMetadataTree;
				// copy the value to the parent
				parent.Children.Add(valueLeaf.Clone());

				// all other fields become qualifiers
				for(i = 0; i < node.Children.Count; ++i)
				{
					if(node.Children[i].Name != KBC.B( 502))
					{
						// The tag is changed on the original child before cloning, so the clone
						// carries QUALIFIER; the original goes away with the struct.
						node.Children[i].Tag = (int) ImGearXMPTagIDs.QUALIFIER;
						tree.Children.Add(node.Children[i].Clone());
					}
				}

				// remove the rdf namespace entry
				for(i = 0; i < parent.Children.Count; ++i)
				{
					// Only NAMESPACE subtrees are examined, and the first one whose prefix leaf
					// equals KBC.B(521) is removed.
					if(!(parent.Children[i] is ImGearMetadataTree && parent.Children[i].Tag == (int) ImGearXMPTagIDs.NAMESPACE))
					{
						continue;
					}
					valueLeaf = (parent.Children[i] as ImGearMetadataTree).Children.L(ImGearXMPTagIDs.NAMESPACE_PREFIX);

					if(valueLeaf.Data as string == KBC.B( 521))
					{
						parent.Children.Remove(parent.Children[i]);
						break;
					}
				}

				// replace the struct
				parent.Children.Remove(node);

				// Appended after the copied value leaf, so the parent holds the value first and
				// the qualifiers after it, the order WritePropertyContents expects when it wraps
				// the value.
				int j = parent.Children.Add(tree);

				return tree;
			}

			return node;				
		}

		/// <summary>
		/// Parses the content of one property or array item element into parent. Attributes come
		/// first: a KBC.B(528) attribute with the value KBC.B(555) marks element content as struct
		/// fields, declarations go to a local stack copy, KBC.B(572) sets a language, and other
		/// resolvable prefixed attributes become STRUCT fields. The first element or text child
		/// then decides the value: element content becomes struct fields or an array, text becomes
		/// a VALUE leaf, and with neither an empty VALUE leaf is added.
		/// </summary>
		private static void ParseValue
			(XmlReader reader, ImGearMetadataTree parent, NamespaceStack nsStack)
		{
			// Positions the subtree reader on the property element itself so that its attributes
			// can be read.
			reader.Read();

			bool isResource = false;
			ImGearMetadataTree structTree = null;
			string lang = null;
			// A copy, so declarations on this element stay local and need no removal when the
			// method returns.
			NamespaceStack localStack = nsStack.Copy();

			if(reader.HasAttributes)
			{
				bool more = reader.MoveToFirstAttribute();

				do
				{
					if(reader.Name == KBC.B( 528) && reader.Value == KBC.B( 555))
					{
						isResource = true;
					}
					else
					{
						// After being pushed, a declaration still goes on to the language check
						// and the field lookup below.
						if(reader.Name.StartsWith(KBC.B( 333)))
						{
							string prefix = reader.Name.Substring(KBC.B( 333).Length);
							string uri = reader.Value;
							localStack.Add(new PrefixUri(prefix, uri));
						}

						if(reader.Name == KBC.B( 572))
						{
							lang = reader.Value;
						}
						else
						{
							String name = reader.Name;
							string prefix = GetPrefix(name);
							string ns = localStack.Find(prefix);

							if(ns != null)
							{
								// The STRUCT node is created only on the first resolvable field,
								// so an element without such attributes gets none.
								if(structTree == null)
								{
									structTree = new ImGearMetadataTree(
										ImGearMetadataFormats.XMP,
										(int) ImGearXMPTagIDs.STRUCT);
									parent.Children.Add(structTree);
								}
								// parent is passed as the tree that receives the namespace entry
								// for the field.
								AddStructField(parent, structTree, name, reader.Value, localStack);
							}
						}
					}
					more = reader.MoveToNextAttribute();
				}
				while(more);

				reader.MoveToElement();
			}

			bool done = false;
			// Reads up to the first element or text child; done ends the loop once one of them has
			// been handled, and other node types fall through the switch.
			while(reader.Read() && !done)
			{
				switch(reader.NodeType)
				{
					case XmlNodeType.Element:
						// process contents
						if(isResource)
						{
							// A STRUCT already made for attribute fields is reused, so attribute
							// fields and element fields end up in one struct.
							if(structTree == null)
							{
								structTree = new ImGearMetadataTree(ImGearMetadataFormats.XMP, (int) ImGearXMPTagIDs.STRUCT);
								int ui = parent.Children.Add(structTree);
							}

							bool moreFields;
							// ImportStructField repeats until its trailing Read reports the end of
							// this subtree, so every later element becomes a field.
							do
							{
								moreFields = ImportStructField(reader, parent, structTree, localStack);
							}while(moreFields);

							// A struct that contains the KBC.B(502) field is replaced by a
							// QUALIFIED_VALUE node, and the value moves up to parent.
							if(HasRdfValue(structTree))
							{
								structTree = ConvertToQualifiedValue(structTree);
							}
						}
						else
						{
							using(XmlReader arrayReader = reader.ReadSubtree())
							{
								// Arrays are parsed with the local stack, so namespaces declared
								// on this element are seen inside the array.
								ParseArray(arrayReader, parent, localStack);
							}
						}
						done = true;
						break;

					case XmlNodeType.Text:
						// The language leaf goes in before the VALUE leaf; WriteArray later reads
						// XML_LANG from the item node to write it back as an attribute.
						if(lang != null)
						{
							ImGearMetadataLeaf langLeaf = new ImGearMetadataLeaf(ImGearMetadataFormats.XMP, (int) ImGearXMPTagIDs.XML_LANG, lang, ImGearNativeDataTypes.IM_STRING, false);
							parent.Children.Add(langLeaf);
						}

						ImGearMetadataLeaf info = new ImGearMetadataLeaf(ImGearMetadataFormats.XMP, (int) ImGearXMPTagIDs.VALUE, reader.Value, ImGearNativeDataTypes.IM_STRING, false);
						int k5 = parent.Children.Add(info);
						// process text
						done = true;

						break;
				}
			}


			// Reached when the element had neither element nor text content, as with an empty
			// element, so that such a property still carries a VALUE leaf.
			if(!done)
			{
				// add an empty value;
				ImGearMetadataLeaf emptyLeaf = new ImGearMetadataLeaf(
					ImGearMetadataFormats.XMP, (int) ImGearXMPTagIDs.VALUE, string.Empty, ImGearNativeDataTypes.IM_STRING, false);
				parent.Children.Add(emptyLeaf);
			}
		}

		/// <summary>
		/// Maps the name of the container element to ALT, SEQ or BAG through the KBC.B(589),
		/// KBC.B(604) and KBC.B(619) strings; any other name adds nothing to parent. Items are read
		/// through a further subtree limited to the container.
		/// </summary>
		private static void ParseArray
			(XmlReader reader, ImGearMetadataTree parent, NamespaceStack nsStack)
		{
			bool found = false;
			int tag = 0;
			// The subtree reader starts unpositioned, so this Read lands on the container element
			// itself.
			reader.Read();

			string name = reader.Name;
			if(name == KBC.B( 589))
			{
				found = true;
				tag = (int) ImGearXMPTagIDs.ALT;
			}
			else if(name == KBC.B( 604))
			{
				found = true;
				tag = (int) ImGearXMPTagIDs.SEQ;
			}
			else if(name == KBC.B( 619))
			{
				found = true;
				tag = (int) ImGearXMPTagIDs.BAG;
			}

			if(found)
			{
				ImGearMetadataTree arrayTree = new ImGearMetadataTree(ImGearMetadataFormats.XMP, tag);
				parent.Children.Add(arrayTree);

				using(XmlReader itemsReader = reader.ReadSubtree())
				{
					ParseArrayItems(itemsReader, arrayTree, nsStack);
				}
			}
		}

		/// <summary>
		/// The subtree's first node is the container element. Each later element named by
		/// KBC.B(634) becomes an LI subtree of parent whose content is parsed by ParseValue; other
		/// elements are passed over.
		/// </summary>
		private static void ParseArrayItems
			(XmlReader reader, ImGearMetadataTree parent, NamespaceStack nsStack)
		{
			// skip the first element
			reader.Skip();

			while(reader.Read())
			{
				// move to the next element
				while(reader.NodeType != XmlNodeType.Element && reader.Read())
				{
				}

				if(reader.Name == KBC.B( 634))
				{
					ImGearMetadataTree subTree = new ImGearMetadataTree(ImGearMetadataFormats.XMP, (int) ImGearXMPTagIDs.LI);
					int idx = parent.Children.Add(subTree);

					// Once the subtree reader is disposed, the outer reader sits on the item's end
					// element, or on the element itself if it was empty, so the next Read
					// continues with the following sibling.
					using(XmlReader itemReader = reader.ReadSubtree())
					{
						ParseValue(itemReader, subTree, nsStack);
					}
				}
			}
		}

		/// <summary>
		///		Create xmpData from root node
		/// </summary>
		/// <param name="node">	Root ImGearMetadataTree
		/// </param>
		/// <returns>	dumped xmpdata
		/// </returns>
		public static byte[] ToXmpData
			(ImGearMetadataTree node)
		{
			return ToXmpData(node, true);
		}

		/// <summary>
		/// 	<para>XMPDATA generation</para>
		/// 	<para>Generate XMPDATA data(byte[]) from ImGearMetadataTree.</para>
		/// </summary>
		/// <param name="node">				<para>ImGearMetadataTree for conversion to XMPDATA.</para>
		/// </param>
		/// <param name="includePI">		<para>Whether to write XML File Header.</para>
		/// </param>
		/// <returns>	<para>generated byte array.</para>
		/// </returns>
		public static byte[] ToXmpData
			(ImGearMetadataTree node, bool includePI)
		{
			byte[] result = null;

			try
			{
				using(MemoryStream mem =
					new MemoryStream())
				{
					// create xml writer settings
					XmlWriterSettings settings = new XmlWriterSettings();

					// indenting generates blank space between element blocks
					settings.OmitXmlDeclaration = true;
					// With OmitXmlDeclaration set, the processing instructions written by
					// WriteXmpMeta are the only header in the output.
					settings.Indent = true;

					using(XmlWriter writer =
						XmlWriter.Create(mem, settings))
					{
						// The writer is flushed and disposed before the stream is read back, so
						// every byte is in memory by then.
						WriteXmpMeta(writer, node, includePI);
						writer.Flush();
					}

					// Remove BOM from the encoded byte[], if present.
					mem.Seek(0, SeekOrigin.Begin);

					// Compares the first three bytes with the UTF-8 byte order mark EF BB BF; when
					// they match, the rest is read from offset 3. Example: 120 written bytes that
					// start with the mark give a 117-byte result.
					byte[] bom = new byte[3];
					int nRead = mem.Read(bom, 0, 3);
					if (bom[0] == 0xef && bom[1] == 0xbb && bom[2] == 0xbf)
					{
						long length = mem.Seek(0, SeekOrigin.End) - 3;
						long position = mem.Seek(3, SeekOrigin.Begin);

						result = new byte[length];
						mem.Read(result, 0, (int) length);
					}
					else
					{
						// ToArray returns the whole buffer regardless of the current position, so
						// output without the mark is returned unchanged.
						result = mem.ToArray();
					}
				}
			}
			catch(ImGearException exception)
			{
				ImGearWarning.D(ImGearErrorCodes.IM_ERROR_METADATA_XMP, KBC.B( 647) + exception.Message);
			}
			catch(XmlException exception)
			{
				ImGearWarning.D(ImGearErrorCodes.IM_ERROR_METADATA_XMP, KBC.B( 647) + exception.Message);
			}

			return result;
		}

		private static void WriteXmpMeta(XmlWriter writer, ImGearMetadataTree root, bool includePI)
		{
			if(includePI)
			{
				// The instruction data places the U+FEFF character between two KBC.B strings;
				// written as UTF-8 it becomes EF BB BF inside the instruction, which the check in
				// ToXmpData leaves alone because it only looks at the first three bytes.
				writer.WriteProcessingInstruction(KBC.B( 704), KBC.B( 719) + '\uFEFF' + KBC.B( 734));
			}

			// Two nested start elements enclose every schema; the two WriteEndElement calls below
			// close them in reverse order.
			writer.WriteStartElement(KBC.B( 797), KBC.B( 800), KBC.B( 815));

			writer.WriteStartElement(KBC.B( 521), KBC.B( 844), KBC.B( 851));

			int i;
			// Only SCHEMA subtrees are written, each through WriteSchema; leaves and other tags
			// among root's children are skipped.
			for(i = 0; i < root.Children.Count; ++i)
			{
				ImGearMetadataTree tree = root.Children[i] as ImGearMetadataTree;
				if(tree != null && tree.Tag == (int) ImGearXMPTagIDs.SCHEMA)
				{
					WriteSchema(writer, tree);
				}
			}

			// And, end the elements in the reverse sequence
			writer.WriteEndElement();
			writer.WriteEndElement();

			if(includePI)
			{
				writer.WriteProcessingInstruction(KBC.B( 704), KBC.B( 938));
			}
		}

		/// <summary>
		/// Writes one description element per schema with an empty KBC.B(976) attribute, declares
		/// each of the schema's NAMESPACE entries and pushes it onto a fresh stack, then writes
		/// each PROPERTY under PROPERTIES using the prefix bound to the schema's URI. When no
		/// prefix is found for the URI, the element is written with no properties.
		/// </summary>
		private static void WriteSchema
			(XmlWriter writer, ImGearMetadataTree schema)
		{
			writer.WriteStartElement(KBC.B( 521), KBC.B( 953), KBC.B( 851));
			writer.WriteAttributeString(KBC.B( 521), KBC.B( 976), KBC.B( 851), string.Empty);


			NamespaceStack nsStack = new NamespaceStack();

			int i;
			for(i = 0; i < schema.Children.Count; ++i)
			{

				if((schema.Children[i].Tag == (int) ImGearXMPTagIDs.NAMESPACE) && (schema.Children[i] is ImGearMetadataTree))
				{
					ImGearMetadataTree child = schema.Children[i] as ImGearMetadataTree;
					PrefixUri ns = GetPrefixUri(child);
					// A null prefix marks an incomplete entry, which is neither declared nor
					// pushed.
					if(ns.Prefix != null)
					{
						nsStack.Add(ns);
						writer.WriteAttributeString(KBC.B( 987), ns.Prefix, null, ns.Uri);
					}
				}

			}

			string uri = schema.Name;
			// The schema's Name holds its URI, and FindPrefix maps it back to a prefix from the
			// schema's own namespace entries.
			string prefix = FindPrefix(schema, uri);
			if(uri != null && prefix != null)
			{
				ImGearMetadataTree properties = schema.Children.M(ImGearXMPTagIDs.PROPERTIES);
				if(properties != null)
				{
					for(i = 0; i < properties.Children.Count; ++i)
					{
						if ((properties.Children[i].Tag == (int) ImGearXMPTagIDs.PROPERTY)
                            && (properties.Children[i] is ImGearMetadataTree))
						{
							ImGearMetadataTree child = properties.Children[i] as ImGearMetadataTree;
							WriteProperty(writer, child, prefix, uri, nsStack);
						}
					}
				}
			}

			writer.WriteEndElement();
		}

		/// <summary>
		/// Returns a filled pair only when both leaves exist and hold strings; otherwise it returns
		/// a default struct with a null Prefix, which callers test for.
		/// </summary>
		private static PrefixUri GetPrefixUri(ImGearMetadataTree node)
		{
			string prefix = null;
			ImGearMetadataLeaf prefixLeaf = node.Children.L(ImGearXMPTagIDs.NAMESPACE_PREFIX);
			if(prefixLeaf != null)
			{
				prefix = prefixLeaf.Data as string;
			}

			string uri = null;
			ImGearMetadataLeaf uriLeaf = node.Children.L(ImGearXMPTagIDs.NAMESPACE_URI);
			if(uriLeaf != null)
			{
				uri = uriLeaf.Data as string;
			}

			if(prefix != null && uri != null)
			{
				return new PrefixUri(prefix, uri);
			}

			return new PrefixUri();
		}

		/// <summary>
		/// Returns the text before the first colon, or null when there is no colon or the name
		/// starts with one. Example: dc:title gives dc, while :x and title both give null.
		/// </summary>
		private static string GetPrefix
			(string name)
		{
			int i = name.IndexOf(':');
			if(i <= 0)
			{
				return null;
			}

			return name.Substring(0, i);	
		}

		/// <summary>
		/// Uses the schema's prefix and URI when the name starts with that prefix and a colon;
		/// otherwise it resolves the name's own prefix on nsStack and writes nothing if the prefix
		/// is unknown. Example: prefix dc and name dc:title give the local name title in the schema
		/// URI.
		/// </summary>
		private static void WriteProperty
			(XmlWriter writer, ImGearMetadataTree node,
			 string prefix, string uri, NamespaceStack nsStack)
		{
			string name = node.Name;
			string ownPrefix, ownUri;

			if(name.IndexOf(prefix + ":") != 0)
			{
				ownPrefix = GetPrefix(name);
				ownUri = nsStack.Find(ownPrefix);
				if(ownUri == null)
				{
					return;
				}
				prefix = ownPrefix;
				uri = ownUri;
			}

			// Strips the prefix and its colon, so the element is written with only the local name
			// plus an explicit prefix and URI.
			string localName = name.Substring(prefix.Length+1);
			writer.WriteStartElement(prefix, localName, uri);
			WritePropertyContents(writer, node, nsStack);
			writer.WriteEndElement();
		}

		/// <summary>
		/// Walks the children in order until one of them writes the main content: an array, a
		/// struct or qualified value, or a plain VALUE leaf ends the loop. NAMESPACE children are
		/// written as declarations and pushed onto a copy of the stack, so they apply only inside
		/// this property. A node with no children leaves the element empty.
		/// </summary>
		private static void WritePropertyContents
			(XmlWriter writer, ImGearMetadataTree node,
			 NamespaceStack nsStack)
		{
			if(node.Children.Count == 0)
			{
				return;
			}

			bool hadWritten = false;
			NamespaceStack saveNS = nsStack.Copy();
			for(int i = 0; i < node.Children.Count && !hadWritten; ++i)
			{
				ImGearMetadataNode childnode = node.Children[i];
				if(childnode is ImGearMetadataTree)
				{
					// XmlWriter accepts attributes only before an element's content, so NAMESPACE
					// entries are expected to come ahead of value children in the node's order.
					if(childnode.Tag == (int) ImGearXMPTagIDs.NAMESPACE)
					{
						PrefixUri attr = GetPrefixUri(childnode as ImGearMetadataTree);
						if(attr.Prefix != null)
						{
							writer.WriteAttributeString(KBC.B( 987), attr.Prefix, null, attr.Uri);
							// When the node also has a QUALIFIED_VALUE child, the KBC.B(998)
							// attribute with the value KBC.B(555) is written together with the
							// declaration.
							if(node.Children.M(ImGearXMPTagIDs.QUALIFIED_VALUE) != null)
							{
								writer.WriteAttributeString(KBC.B( 521), KBC.B( 998), null, KBC.B( 555));
							}
							saveNS.Add(attr);
						}
						continue;
					}

					ImGearMetadataTree subnode = childnode as ImGearMetadataTree;
					switch(subnode.Tag)
					{
						case (int) ImGearXMPTagIDs.ALT:
						case (int) ImGearXMPTagIDs.SEQ:
						case (int) ImGearXMPTagIDs.BAG:
							WriteArray(writer, subnode, saveNS);
							hadWritten = true;
							break;
						case (int) ImGearXMPTagIDs.STRUCT:
						case (int) ImGearXMPTagIDs.QUALIFIED_VALUE:
						{
							// STRUCT nodes get the KBC.B(998) attribute here; for QUALIFIED_VALUE
							// that attribute is written only by the namespace branch above.
							if(subnode.Tag != (int) ImGearXMPTagIDs.QUALIFIED_VALUE)
							{
								writer.WriteAttributeString(KBC.B( 521), KBC.B( 998), KBC.B( 851), KBC.B( 555));
							}

							if(subnode.Children.Count > 0)
							{
								// The first child's prefix and its URI from saveNS become the
								// defaults for every field in WriteQualifiers; fields with another
								// prefix are resolved again inside WriteProperty.
								ImGearMetadataNode firstChild = subnode.Children[0];
								string name = firstChild.Name;
								string prefix = GetPrefix(name);
								string value = saveNS.Find(prefix);

								WriteQualifiers(writer, subnode, prefix, value, saveNS);
							}
							hadWritten = true;
							break;
						}
					}
				}
				else if(childnode is ImGearMetadataLeaf && childnode.Tag == (int) ImGearXMPTagIDs.VALUE)
				{
					// A VALUE leaf next to a QUALIFIED_VALUE node is wrapped in an element named
					// by KBC.B(1017) and does not end the loop, so the qualifiers after it are
					// still written; a plain VALUE leaf is written as text and ends the loop.
					if(((childnode.Parent as ImGearMetadataTree).Children.M((int) ImGearXMPTagIDs.QUALIFIED_VALUE)) != null)
					{
						writer.WriteStartElement(KBC.B( 521), KBC.B( 1017), KBC.B( 851));
						WriteLeafText(writer, childnode as ImGearMetadataLeaf);
						writer.WriteEndElement();
					}
					else
					{
						WriteLeafText(writer, childnode as ImGearMetadataLeaf);
						hadWritten = true;
					}
				}
			}
		}

		private static void WriteLeafText(XmlWriter writer, ImGearMetadataLeaf leaf)
		{
			// only string values are written
			if(leaf.Data is string)
			{
				writer.WriteString(leaf.Data as string);
			}
		}

		/// <summary>
		/// Maps ALT, SEQ and BAG to container element names and writes one item element per LI
		/// subtree child, with an optional language attribute taken from its XML_LANG leaf; the
		/// item content is written by WritePropertyContents. Any other tag returns without writing
		/// anything.
		/// </summary>
		private static void WriteArray
			(XmlWriter writer, ImGearMetadataTree node,
			 NamespaceStack nsStack)
		{
			string s = node.Tag == (int) ImGearXMPTagIDs.ALT ? KBC.B( 1042) :
				(node.Tag == (int) ImGearXMPTagIDs.SEQ ? KBC.B( 1035) : node.Tag == (int) ImGearXMPTagIDs.BAG ? KBC.B( 1028) : null);

			if(s == null)
			{
				return;
			}
			writer.WriteStartElement(KBC.B( 521), s, KBC.B( 851));

			int i;
			for(i = 0; i < node.Children.Count; ++i)
			{
				//<rdf:li>
				if(node.Children[i].Tag == (int) ImGearXMPTagIDs.LI)
				{
					if(node.Children[i] is ImGearMetadataTree)
					{
						ImGearMetadataTree child = node.Children[i] as ImGearMetadataTree;
						writer.WriteStartElement(KBC.B( 521), KBC.B( 1049), KBC.B( 851));
						
						ImGearMetadataLeaf xmlAttr = child.Children.L(ImGearXMPTagIDs.XML_LANG);
						if(xmlAttr != null)
						{
							string data = xmlAttr.Data as string;
							if(data != null)
							{
								writer.WriteAttributeString(KBC.B( 1054), KBC.B( 1061), null, data);
							}
						}

						WritePropertyContents(writer, child, nsStack);
						writer.WriteEndElement();
					}
				}
			}

			writer.WriteEndElement();
		}

		/// <summary>
		/// Writes every PROPERTY or QUALIFIER subtree child through WriteProperty, all with the
		/// same default prefix and URI; leaves and other tags are skipped.
		/// </summary>
		private static void WriteQualifiers
			(XmlWriter writer, ImGearMetadataTree node, string prefix, string uri, NamespaceStack nsStack)
		{
			int i;
			for(i = 0; i < node.Children.Count; ++i)
			{
				if(node.Children[i].Tag == (int) ImGearXMPTagIDs.PROPERTY
				   || node.Children[i].Tag == (int) ImGearXMPTagIDs.QUALIFIER)
				{
					if(node.Children[i] is ImGearMetadataTree)
					{
						WriteProperty(writer, node.Children[i] as ImGearMetadataTree, prefix, uri, nsStack);
					}
				}
			}
		}

		/// <summary>
		/// Returns the prefix of the first direct NAMESPACE entry whose URI leaf matches, or null
		/// when nothing matches or the matching entry has no prefix leaf.
		/// </summary>
		internal static string FindPrefix(ImGearMetadataTree tree, string uri)
		{
			string result = null;
			for(int i = 0; i < tree.Children.Count; ++i)
			{
				if(tree.Children[i].Tag == (int) ImGearXMPTagIDs.NAMESPACE)
				{
					if(tree.Children[i] is ImGearMetadataTree)
					{
						ImGearMetadataTree ns = (ImGearMetadataTree) tree.Children[i];
						ImGearMetadataLeaf leaf = ns.Children.L(ImGearXMPTagIDs.NAMESPACE_URI);

						if(leaf.Data as string == uri)
						{
							leaf = ns.Children.L(ImGearXMPTagIDs.NAMESPACE_PREFIX);
							if(leaf == null)
							{
								break;
							}
							result = leaf.Data as string;
							break;
						}
					}
				}
			}
			return result;
		}

		/// <summary>
		///		Find XMPDATA element in JPEG metadata
		/// </summary>
		private static ImGearMetadataTree FindJpegXmp(ImGearMetadataHead head)
		{
			ImGearMetadataTree result = null;

			ImGearMetadataTree root =
				head.Child as ImGearMetadataTree;

			if(root != null)
			{
				foreach(ImGearMetadataNode node in root.Children)
				{
					if(node.Tag == JpegApp1Tag && node is ImGearMetadataTree)
					{
						ImGearMetadataTree appTree =
							(ImGearMetadataTree) node;

						result = appTree.Children.M(ImGearJPEGTagIDs.XMP);
						if(result != null)
						{
							break;
						}
					}
				}
			}

			return result;
		}

		/// <summary>
		/// Applies the application-extension checks to a GIFX chunk in PNG metadata, using the PNG
		/// tag ids for the identifier, the authentication code and the text.
		/// </summary>
		private static ImGearMetadataTree FindGifxXmp(ImGearMetadataTree chunk)
		{
			return FindApplicationXmp(chunk, ImGearPNGTagIDs.GIFX_APPLICATION_IDENTIFIER, ImGearPNGTagIDs.GIFX_AUTHENTICATION_CODE, ImGearPNGTagIDs.ITXT_TEXT);
		}

		/// <summary>
		/// Accepts the node only when the identifier leaf is an IM_STRING string equal to
		/// KBC.B(1070) and the authentication leaf is an IM_UINT8 byte array of exactly three bytes
		/// equal to those SetGifXmp writes; only then is dataTag looked up. Any failed check gives
		/// null.
		/// </summary>
		private static ImGearMetadataTree FindApplicationXmp(ImGearMetadataTree tree, System.Enum idTag, System.Enum authTag, System.Enum dataTag)
		{
			ImGearMetadataTree result = null;

			ImGearMetadataLeaf idLeaf = tree.Children.L(idTag);

			if(idLeaf != null)
			{
				if(idLeaf.NativeType is ImGearNativeDataTypes && (ImGearNativeDataTypes) idLeaf.NativeType == ImGearNativeDataTypes.IM_STRING && idLeaf.Data is string)
				{
					if((string) idLeaf.Data == KBC.B( 1070))
					{
						ImGearMetadataLeaf authLeaf =
							tree.Children.L(authTag);

						if(authLeaf != null && authLeaf.NativeType is ImGearNativeDataTypes && (ImGearNativeDataTypes) authLeaf.NativeType == ImGearNativeDataTypes.IM_UINT8 && authLeaf.Data is byte[])
						{
							byte[] code =
								(byte[]) authLeaf.Data;

							if((code.Length == 3) && (code[0] == 0x58) && (code[1] == 0x4d) && (code[2] == 0x50))
							{
								result = tree.Children.M(dataTag);
							}
						}
					}
				}
			}
			return result;
		}

		/// <summary>
		///		Find XMPDATA element in PNG metadata
		/// </summary>
		private static ImGearMetadataTree FindPngXmp(ImGearMetadataHead head)
		{
			ImGearMetadataTree result = null;

			ImGearMetadataTree root =
				head.Child as ImGearMetadataTree;

			if(root != null && root.Format == ImGearMetadataFormats.PNG)
			{
				foreach(ImGearMetadataNode node in root.Children)
				{
					if(node is ImGearMetadataTree)
					{
						if(node.Tag == (int) ImGearPNGTagIDs.ITXT)
						{
							ImGearMetadataTree chunk = (ImGearMetadataTree) node;

							result = chunk.Children.M(ImGearPNGTagIDs.ITXT_TEXT);

							// A chunk that gives null does not end the search; later chunks are
							// still tried.
							if(result == null)
							{
								continue;
							}
							break;
						}

						if(node.Tag == (int) ImGearPNGTagIDs.GIFX)
						{
							result = FindGifxXmp((ImGearMetadataTree) node);
							if(result != null)
							{
								break;
							}
						}
					}
				}
			}

			return result;
		}

		internal static ImGearMetadataTree FindGifApplicationXmp(ImGearMetadataTree extension)
		{
			return FindApplicationXmp(extension, ImGearGIFTagIDs.APPLICATION_IDENTIFIER, ImGearGIFTagIDs.AUTHENTICATION_CODE, ImGearGIFTagIDs.APPLICATION_DATA);
		}

		/// <summary>
		///		Find XMPDATA element in GIF metadata
		/// </summary>
		private static ImGearMetadataTree FindGifXmp(ImGearMetadataHead head)
		{
			ImGearMetadataTree result = null;

			ImGearMetadataTree root =
				head.Child as ImGearMetadataTree;

			if(root != null && root.Format == ImGearMetadataFormats.GIF)
			{
				foreach(ImGearMetadataNode node in root.Children)
				{
					if((node.Tag == GifApplicationExtensionTag) && (node is ImGearMetadataTree))
					{
						result = FindGifApplicationXmp((ImGearMetadataTree) node);
					}
					else if((node.Tag == GifImageTag)
                        && (node is ImGearMetadataTree))
					{
						foreach(ImGearMetadataNode child in ((ImGearMetadataTree) node).Children)
						{
							if((child.Tag == GifApplicationExtensionTag) && (child is ImGearMetadataTree))
							{
								result = FindGifApplicationXmp((ImGearMetadataTree) child);
								if(result != null)
									break;
							}
						}
					}

					if(result != null)
						break;
				}
			}

			return result;
		}

		/// <summary>
		/// Returns what Children.M gives for dataTag from the first root child tagged boxTag where
		/// the result is not null, but only when the root has the requested format.
		/// </summary>
		private static ImGearMetadataTree FindUuidXmp
			(ImGearMetadataHead head, ImGearMetadataFormats format, int boxTag, int dataTag)
		{
			ImGearMetadataTree result =
				null;
			ImGearMetadataTree root =
				head.Child as ImGearMetadataTree;

			if ((root != null) && (root.Format == format) )
			{
				foreach (ImGearMetadataNode node in root.Children)
				{
					if((node is ImGearMetadataTree) && (node.Tag == boxTag))
					{
						ImGearMetadataTree box =
							(ImGearMetadataTree) node;

						if (box != null) 
						{
							result = box.Children.M(dataTag);
							if(result != null)
							{
								break;
							}
						}

					}
				}
			}
			return result;

		}

		/// <summary>
		/// The JPEG 2000 and JPX lookups differ only in the format the root must have.
		/// </summary>
		private static ImGearMetadataTree FindJpeg2kXmp(ImGearMetadataHead head)
		{
			return
				FindUuidXmp(head, 
					ImGearMetadataFormats.JPEG2K, 
					UuidBoxTag, 
					UuidDataTag);
		}

		private static ImGearMetadataTree FindJpxXmp(ImGearMetadataHead head)
		{
			return
				FindUuidXmp(head, 
					ImGearMetadataFormats.JPX, 
					UuidBoxTag, 
					UuidDataTag);
		}

		/// <summary>
		///		Get XMPDATA ImGearMetadataTree from General Metadata ImGearMetadataTree
		/// </summary>
		/// <param name="head">		General metadata
		/// </param>
		internal static ImGearMetadataTree GetXmpTree
			(ImGearMetadataHead head)
		{
			if(head == null || head.Child == null)
			{
				return null;
			}

			ImGearMetadataTree xmptree = null;
			switch(head.Child.Format)
			{
				case ImGearMetadataFormats.PDF:
					xmptree = head.JC(new System.Enum[] { ImGearPDFTagIDs.XMP }) as ImGearMetadataTree;
					break;

				case ImGearMetadataFormats.PS:
					xmptree = head.JC(new System.Enum[] { ImGearPSTagIDs.XMP }) as ImGearMetadataTree;
					break;

				case ImGearMetadataFormats.TIF:
					xmptree = head.JC(new System.Enum[] { ImGearTIFTagIDs.XMP }) as ImGearMetadataTree;
					break;

				case ImGearMetadataFormats.PSD:
					xmptree = head.JC(new System.Enum[] { ImGearPSDTagIDs.IMAGE_RESOURCES, ImGearPSDTagIDs.XMP_METADATA, ImGearPSDTagIDs.RESOURCE_DATA }) as ImGearMetadataTree;
					break;

				case ImGearMetadataFormats.JPG:
					xmptree = FindJpegXmp(head);
					break;

				case ImGearMetadataFormats.PNG:
					xmptree = FindPngXmp(head);
					break;

				case ImGearMetadataFormats.GIF:
					xmptree = FindGifXmp(head);
					break;

				case ImGearMetadataFormats.JPEG2K:
					xmptree = FindJpeg2kXmp(head);
					break;

				case ImGearMetadataFormats.JPX:
					xmptree = FindJpxXmp(head);
					break;
			}

			return xmptree;
		}

		/// <summary>
		/// Removes the chunk that now holds XMP, then appends a new ITXT chunk with a keyword, a
		/// zero compression flag and method, and empty language and translated-keyword leaves,
		/// followed by xmpTree as its text.
		/// </summary>
		private static void SetPngXmp(ImGearMetadataHead head, ImGearMetadataTree xmpTree)
		{
			ImGearMetadataTree chunk = FindPngXmp(head);

			// destroy the old chunk
			if(chunk != null && chunk.Parent != null)
			{
				// The found node's parent is removed from its own parent, which takes the whole
				// old chunk out of the root.
				if(chunk.Parent.Parent != null)
				{
					((ImGearMetadataTree) chunk.Parent.Parent).Children.Remove(chunk.Parent);
				}
			}

			// create a new chunk
			chunk =
				new ImGearMetadataTree(ImGearMetadataFormats.PNG, (int) ImGearPNGTagIDs.ITXT);

			int F = ((ImGearMetadataTree) head.Child).Children.Add(chunk);

			// keyword
			ImGearMetadataLeaf leaf = new ImGearMetadataLeaf(ImGearMetadataFormats.PNG, (int) ImGearPNGTagIDs.ITXT_KEYWORD, KBC.B( 1087), ImGearNativeDataTypes.IM_STRING, false);
			chunk.Children.Add(leaf);

			// The compression flag is set to 0 with method 0.
			leaf = new ImGearMetadataLeaf(ImGearMetadataFormats.PNG, (int) ImGearPNGTagIDs.ITXT_COMPRESSION_FLAG, (byte) 0, ImGearNativeDataTypes.IM_UINT8, false);
			int j30 = chunk.Children.Add(leaf);

			leaf = new ImGearMetadataLeaf(ImGearMetadataFormats.PNG, (int) ImGearPNGTagIDs.ITXT_COMPRESSION_METHOD, (byte) 0, ImGearNativeDataTypes.IM_UINT8, false);
			int j31 = chunk.Children.Add(leaf);

			leaf = new ImGearMetadataLeaf(ImGearMetadataFormats.PNG, (int) ImGearPNGTagIDs.ITXT_LANGUAGE_TAG, string.Empty,
				ImGearNativeDataTypes.IM_STRING, false);
			int j32 = chunk.Children.Add(leaf);

			leaf = new ImGearMetadataLeaf(ImGearMetadataFormats.PNG, (int) ImGearPNGTagIDs.ITXT_TRANSLATED_KEYWORD, string.Empty,
				ImGearNativeDataTypes.IM_STRING, false);
			int j33 = chunk.Children.Add(leaf);

			// The caller's tree is changed in place: its format, tag and name are rewritten before
			// it is attached.
			xmpTree.Format = ImGearMetadataFormats.PNG;
			xmpTree.Tag = (int) ImGearPNGTagIDs.ITXT_TEXT;
			xmpTree.Name = KBC.B( 1122);
			chunk.Children.Add(xmpTree);
		}

		/// <summary>
		/// Uses the same replace pattern for GIF: the old extension holding XMP is removed, and a
		/// new extension is appended with an identifier, a three-byte authentication code and the
		/// retagged xmpTree. These values match what FindApplicationXmp checks, so GetXmpTree finds
		/// the new data again.
		/// </summary>
		private static void SetGifXmp(ImGearMetadataHead head, ImGearMetadataTree xmpTree)
		{
			ImGearMetadataTree extension = FindGifXmp(head);

			if(extension != null)
			{
				if(extension.Parent != null)
				{
					if(extension.Parent.Parent != null)
					{
						((ImGearMetadataTree) extension.Parent.Parent).Children.Remove(extension.Parent);
					}
				}
			}

			extension =
				new ImGearMetadataTree(ImGearMetadataFormats.GIF, GifApplicationExtensionTag);

			((ImGearMetadataTree) head.Child).Children.Add(extension);

			ImGearMetadataLeaf leaf =
				new ImGearMetadataLeaf(ImGearMetadataFormats.GIF, (int) ImGearGIFTagIDs.APPLICATION_IDENTIFIER, KBC.B( 1070), ImGearNativeDataTypes.IM_STRING, true);

			int F = extension.Children.Add(leaf);

			leaf = new ImGearMetadataLeaf(ImGearMetadataFormats.GIF, (int) ImGearGIFTagIDs.AUTHENTICATION_CODE, new byte[]{0x58, 0x4d, 0x50}, ImGearNativeDataTypes.IM_UINT8, true);
			int F2 = extension.Children.Add(leaf);

			xmpTree.Format = ImGearMetadataFormats.GIF;
			xmpTree.Tag = (int) ImGearGIFTagIDs.APPLICATION_DATA;
			xmpTree.Name = KBC.B( 1122);
			int F3 = extension.Children.Add(xmpTree);
		}

		/// <summary>
		/// Removes the box found by FindUuidXmp, then appends a new box holding an XmpUuid id leaf
		/// and the retagged xmpTree.
		/// </summary>
		private static void SetUuidXmp
			(ImGearMetadataHead head, ImGearMetadataTree xmpTree,
			 ImGearMetadataFormats format, int boxTag, int idTag,
			 int dataTag)
		{
			ImGearMetadataTree box = FindUuidXmp(head, format, boxTag, dataTag);

			if(box != null)
			{
				((ImGearMetadataTree) box.Parent.Parent).Children.Remove(box.Parent);
			}

			box = new ImGearMetadataTree(format, boxTag);

			int F = ((ImGearMetadataTree) head.Child).Children.Add(box);

			ImGearMetadataLeaf leaf = new ImGearMetadataLeaf(
				format, idTag, XmpUuid, ImGearNativeDataTypes.IM_UINT8, true);
			box.Children.Add(leaf);

			xmpTree.Format = format;
			xmpTree.Tag = dataTag;
			xmpTree.Name = KBC.B( 1122);
			box.Children.Add(xmpTree);
		}

		private static void SetJpeg2kXmp
			(ImGearMetadataHead head, ImGearMetadataTree xmpTree)
		{
			SetUuidXmp(head, xmpTree, ImGearMetadataFormats.JPEG2K, UuidBoxTag, UuidIdTag, UuidDataTag);
		}

		private static void SetJpxXmp
			(ImGearMetadataHead head, ImGearMetadataTree xmpTree)
		{
			SetUuidXmp(head, xmpTree, ImGearMetadataFormats.JPX, UuidBoxTag, UuidIdTag, UuidDataTag);
		}

		/// <summary>
		/// 	<para>Update ImGearMetadataTree of XMP information</para>
		/// </summary>
		/// <param name="head">	<para>Metadata to change.</para>
		/// </param>
		/// <param name="xmpTree">	<para>New XMP information.</para>
		/// </param>
		internal static void SetXmpTree
			(ImGearMetadataHead head, ImGearMetadataTree xmpTree)
		{
			if(head.Child == null)
			{
				ImGearException.ThrowError(ImGearErrorCodes.IM_ERROR_ITEM_NOT_FOUND, KBC.B( 196));
			}

			ImGearMetadataTree root = (ImGearMetadataTree) head.Child;

			switch(head.Child.Format)
			{
				case ImGearMetadataFormats.TIF:
				{
					root.Children.Remove((int) ImGearTIFTagIDs.XMP);

					if(xmpTree != null)
					{
						xmpTree.Format = ImGearMetadataFormats.TIF;
						xmpTree.Tag = (int) ImGearTIFTagIDs.XMP;

						root.Children.AddOrdered(xmpTree);
					}
					break;
				}
				case ImGearMetadataFormats.PDF:
				{
					root.Children.Remove((int) ImGearPDFTagIDs.XMP);

					if(xmpTree != null)
					{
						xmpTree.Format = ImGearMetadataFormats.PDF;
						xmpTree.Tag = (int) ImGearPDFTagIDs.XMP;

						int idx = root.Children.AddOrdered(xmpTree);
					}
					break;
				}
				case ImGearMetadataFormats.PS:
				{
					root.Children.Remove((int) ImGearPSTagIDs.XMP);

					if(xmpTree != null)
					{
						xmpTree.Format = ImGearMetadataFormats.PS;
						xmpTree.Tag = (int) ImGearPSTagIDs.XMP;

						root.Children.AddOrdered(xmpTree);
					}
					break;
				}
				case ImGearMetadataFormats.PSD:
				{
					// The replacement happens one level down, in the node obtained through root.L
					// with the two BQ path entries.
					ImGearMetadataTree psdResource = root.L(new BQ[]
						{
							new BQ(ImGearMetadataFormats.PSD, ImGearPSDTagIDs.IMAGE_RESOURCES),
							new BQ(ImGearMetadataFormats.PSD, ImGearPSDTagIDs.XMP_METADATA, KBC.B( 1122))
						});

					psdResource.Children.Remove((int) ImGearPSDTagIDs.RESOURCE_DATA);

					if(xmpTree != null)
					{
						xmpTree.Format = ImGearMetadataFormats.PSD;
						xmpTree.Tag = (int) ImGearPSDTagIDs.RESOURCE_DATA;

						int idx = psdResource.Children.AddOrdered(xmpTree);
					}
					break;
				}
				case ImGearMetadataFormats.JPG:
				{
					ImGearMetadataTree jpgTree
						= head.Child as ImGearMetadataTree;

					// Only the first segment that passes both checks is removed, and its whole
					// subtree goes with it, including anything stored beside the XMP.
					ImGearMetadataTree foundTree = null;
					for (int i = 0; i < jpgTree.Children.Count; ++i)
					{
						if(jpgTree.Children[i].Tag != JpegApp1Tag)
							continue;

						if(jpgTree.Children[i] is ImGearMetadataTree == false)
							continue;

						ImGearMetadataTree appTree = jpgTree.Children[i] as ImGearMetadataTree;
						if(appTree.Children.M(ImGearJPEGTagIDs.XMP) != null)
						{
							foundTree = appTree;
							break;
						}
					}

					if(foundTree != null)
						root.Children.Remove(foundTree);

					if(xmpTree != null)
					{
						ImGearMetadataTree newAppTree = new ImGearMetadataTree(
							ImGearMetadataFormats.JPG, JpegApp1Tag);

						root.Children.AddOrdered(newAppTree);

						// The new segment gets an APP_ID leaf built from KBC.B(1129) ahead of the
						// XMP tree.
						string strXmpMarker = KBC.B( 1129);
						ImGearMetadataLeaf appLeaf = new ImGearMetadataLeaf(
							ImGearMetadataFormats.JPG, (int) ImGearJPEGTagIDs.APP_ID, strXmpMarker, ImGearNativeDataTypes.IM_STRING, true);

						newAppTree.Children.Add(appLeaf);

						xmpTree.Format = ImGearMetadataFormats.JPG;
						xmpTree.Tag = (int) ImGearJPEGTagIDs.XMP;

						int idx = newAppTree.Children.AddOrdered(xmpTree);
					}

					break;
				}
				case ImGearMetadataFormats.PNG:
				{
					SetPngXmp(head, xmpTree);
					break;
				}
				case ImGearMetadataFormats.GIF:
					SetGifXmp(head, xmpTree);
					break;
				case ImGearMetadataFormats.JPEG2K:
					SetJpeg2kXmp(head, xmpTree);
					break;
				case ImGearMetadataFormats.JPX:
					SetJpxXmp(head, xmpTree);
					break;
			}
		}

		/// <summary>
		///		Remove a property node.
		/// </summary>
		/// <param name="parent">	The ImGearMetadataTree to look up
		/// </param>
		/// <param name="schemaString">	NameSpace
		/// </param>
		/// <param name="propString">	PropertyName in that NameSpace
		/// </param>
		internal static void RemoveProperty
			(ImGearMetadataTree parent, string schemaString, string propString)
		{
			string schemaP = string.Format(KBC.B( 1186), schemaString, propString);
			parent.Children.Remove(schemaP);
		}

		/// <summary>
		///		Set value for a specified item
		/// </summary>
		/// <param name="rootTree">	The ImGearMetadataTree to look up
		/// </param>
		/// <param name="schemaString">	NameSpace
		/// </param>
		/// <param name="propString">	PropertyName in that NameSpace
		/// </param>
		/// <param name="newValue">	The new value for the specified item
		/// </param>
		internal static void SetProperty
			(ImGearMetadataTree rootTree, string schemaString, string propString, string newValue)
		{
			string schemaPath = string.Format(KBC.B( 1186), schemaString, propString);

			ImGearMetadataTree xmpTree = rootTree.Children.M(schemaPath);

			// not existed, create a new property
			if(xmpTree == null)
			{
				xmpTree = new ImGearMetadataTree(ImGearMetadataFormats.XMP, (int) ImGearXMPTagIDs.PROPERTY, schemaPath);
				rootTree.Children.Add(xmpTree);
			}

			int ui = xmpTree.Children.P(new ImGearMetadataLeaf(ImGearMetadataFormats.XMP, (int) ImGearXMPTagIDs.VALUE, newValue, ImGearNativeDataTypes.IM_STRING, false));
		}

		/// <summary>
		///		Set an array value for a specified item
		/// </summary>
		/// <param name="rootTree">	The ImGearMetadataTree to look up
		/// </param>
		/// <param name="schemaString">	NameSpace
		/// </param>
		/// <param name="propString">	PropertyName in that NameSpace
		/// </param>
		/// <param name="newValue">	The new values for the specified item
		/// </param>
		/// <param name="type">	The array kind
		/// </param>
		internal static void SetArrayProperty
			(ImGearMetadataTree rootTree, string schemaString, string propString, System.Array newValue, ImGearXMPTagIDs type)
		{
			string schemaPath = string.Format(KBC.B( 1186), schemaString, propString);

			ImGearMetadataTree xmpTree = rootTree.Children.M(schemaPath);

			// not existed, create a new property
			if(xmpTree == null)
			{
				xmpTree = new ImGearMetadataTree(
					ImGearMetadataFormats.XMP, (int) ImGearXMPTagIDs.PROPERTY, schemaPath);
				rootTree.Children.Add(xmpTree);
			}

			xmpTree.Children.Clear();

			ImGearMetadataTree bagTree = new ImGearMetadataTree(ImGearMetadataFormats.XMP, (int) type);
			xmpTree.Children.Add(bagTree);
			int i;
			for(i = 0; i < newValue.Length; ++i)
			{
				ImGearMetadataTree child = new ImGearMetadataTree(ImGearMetadataFormats.XMP, (int) ImGearXMPTagIDs.LI);
				bagTree.Children.Add(child);
				child.Children.Add(new ImGearMetadataLeaf(ImGearMetadataFormats.XMP, (int) ImGearXMPTagIDs.VALUE, newValue.GetValue(i).ToString(), ImGearNativeDataTypes.IM_STRING, false));
			}
		}

		/// <summary>
		/// A missing leaf or null data removes the property; otherwise the data's ToString text is
		/// stored through SetProperty.
		/// </summary>
		internal static void CopyTagValue
			(ImGearMetadataTree source, ImGearMetadataTree target,
			 System.Enum tag, string schemaString, string propString)
		{
			ImGearMetadataLeaf leaf = source.Children.L(tag);
			if(leaf == null || leaf.Data == null)
			{
				RemoveProperty(target, schemaString, propString);
				return;
			}

			SetProperty(target, schemaString, propString, leaf.Data.ToString());
		}

		/// <summary>
		/// Data that is not an array removes the property rather than storing a single value.
		/// </summary>
		internal static void CopyTagArray
			(ImGearMetadataTree source, ImGearMetadataTree target,
			 System.Enum tag, string schemaString, string propString, ImGearXMPTagIDs type)
		{
			ImGearMetadataLeaf leaf = source.Children.L(tag);
			if(leaf == null || !(leaf.Data is System.Array))
			{
				RemoveProperty(target, schemaString, propString);
				return;
			}

			SetArrayProperty(target, schemaString, propString, leaf.Data as System.Array, type);
		}

		/// <summary>
		///		Store the MIME type of the given format in the tree
		/// </summary>
		internal static void SetMimeType(ImGearMetadataTree tree, ImGearFormats format)
		{
			ImGearMetadataNodeList sub =
				tree.Children;

			string[] subpath = new string[]{KBC.B( 1201), KBC.B( 1266), KBC.B( 1287), KBC.B( 1306)};
			ImGearMetadataLeaf subLeaf =
				sub.LookUpLeaf(subpath) ;
			if(null != subLeaf)
			{
				IImGearFormat filter = ImGearFileFormats.Filters.Get(format);
				string filterMime = filter.MIMEType;
				subLeaf.Data = (filterMime == null) ? string.Empty : filterMime;
			}
		}

		/// <summary>
		///		Store the MIME type of the metadata's format in the tree
		/// </summary>
		internal static void SetMimeType(ImGearMetadataTree tree, ImGearMetadataHead head)
		{
			if(head == null || head.Child == null)
			{
				return;
			}

			ImGearFormats fmt = 0;
			switch(head.Child.Format)
			{
				case ImGearMetadataFormats.TIF :
					fmt = ImGearFormats.TIF;
					break;

				case ImGearMetadataFormats.JPG :
					fmt = ImGearFormats.JPG;
					break;

				case ImGearMetadataFormats.PNG :
					fmt = ImGearFormats.PNG;
					break;

				case ImGearMetadataFormats.GIF :
					fmt = ImGearFormats.GIF;
					break;

				case ImGearMetadataFormats.PDF :
					fmt = ImGearFormats.PDF;
					break;

				case ImGearMetadataFormats.PS :
					fmt = ImGearFormats.PS;
					break;

				case ImGearMetadataFormats.PSD :
					fmt = ImGearFormats.PSD;
					break;

				case ImGearMetadataFormats.JPEG2K :
					fmt = ImGearFormats.JPEG2K;
					break;

				case ImGearMetadataFormats.JPX :
					fmt = ImGearFormats.JPX;
					break;
			}

			if (fmt != 0) { SetMimeType(tree, fmt); }
		}

		/// <summary>
		/// Runs only when Children.M gives a schema for KBC.B(1317) and that schema gives a
		/// PROPERTIES node. Each TIFF tag is then copied as a single value, or as a SEQ array for
		/// bits per sample and YCbCr subsampling, and tags missing from tiffTree remove their
		/// property.
		/// </summary>
		internal static void CopyTiffProperties(ImGearMetadataTree xmpTree, ImGearMetadataTree tiffTree)
		{
			ImGearMetadataTree schema = xmpTree.Children.M(KBC.B( 1317));

			if(schema == null)
			{
				return;
			}

			ImGearMetadataTree properties = schema.Children.M(ImGearXMPTagIDs.PROPERTIES);

			if(properties == null)
			{
				return;
			}

			CopyTagValue(tiffTree, properties, ImGearTIFTagIDs.IMAGE_WIDTH, KBC.B( 1376), KBC.B( 1385));
			CopyTagValue(tiffTree, properties, ImGearTIFTagIDs.IMAGE_LENGTH, KBC.B( 1376), KBC.B( 1406));
			CopyTagArray(tiffTree, properties, ImGearTIFTagIDs.BITS_PER_SAMPLE, KBC.B( 1376), KBC.B( 1429), ImGearXMPTagIDs.SEQ);
			CopyTagValue(tiffTree, properties, ImGearTIFTagIDs.COMPRESSION, KBC.B( 1376), KBC.B( 1456));
			CopyTagValue(tiffTree, properties, ImGearTIFTagIDs.PHOTOMETRIC_INTERPRETATION, KBC.B( 1376), KBC.B( 1479));
			CopyTagValue(tiffTree, properties, ImGearTIFTagIDs.SAMPLES_PER_PIXEL, KBC.B( 1376), KBC.B( 1530));
			CopyTagValue(tiffTree, properties, ImGearTIFTagIDs.PLANAR_CONFIGURATION, KBC.B( 1376), KBC.B( 1561));
			CopyTagValue(tiffTree, properties, ImGearTIFTagIDs.X_RESOLUTION, KBC.B( 1376), KBC.B( 1600));
			CopyTagValue(tiffTree, properties, ImGearTIFTagIDs.Y_RESOLUTION, KBC.B( 1376), KBC.B( 1623));
			CopyTagValue(tiffTree, properties, ImGearTIFTagIDs.RESOLUTION_UNIT, KBC.B( 1376), KBC.B( 1646));
			CopyTagArray(tiffTree, properties, ImGearTIFTagIDs.YCBCR_SUBSAMPLING, KBC.B( 1376), KBC.B( 1675), ImGearXMPTagIDs.SEQ);
			CopyTagValue(tiffTree, properties, ImGearTIFTagIDs.YCBCR_POSITIONING, KBC.B( 1376), KBC.B( 1708));
		}

		/// <summary>
		/// Copies only when the head's child is a TIF tree; any other format is ignored.
		/// </summary>
		internal static void CopyTiffProperties(ImGearMetadataTree xmpTree, ImGearMetadataHead head)
		{
			if(head != null)
			{
				if(head.Child != null && head.Child.Format == ImGearMetadataFormats.TIF && head.Child is ImGearMetadataTree)
				{
					CopyTiffProperties(xmpTree, (ImGearMetadataTree) head.Child);
				}
			}
		}

		/// <summary>
		/// Runs only when Children.M gives a schema for KBC.B(1741) that has a PROPERTIES node;
		/// three EXIF tags are copied as values and the components configuration as a SEQ array.
		/// </summary>
		internal static void CopyExifProperties(ImGearMetadataTree xmpTree, ImGearMetadataTree exifTree)
		{
			ImGearMetadataTree schema = xmpTree.Children.M(KBC.B( 1741));

			if(schema == null)
			{
				return;
			}

			ImGearMetadataTree properties = schema.Children.M(ImGearXMPTagIDs.PROPERTIES);

			if(properties == null)
			{
				return;
			}

			CopyTagValue(exifTree, properties, ImGearEXIFTagIDs.COLOR_SPACE, KBC.B( 1800), KBC.B( 1809));
			CopyTagValue(exifTree, properties, ImGearEXIFTagIDs.PIXEL_X_DIMENSION, KBC.B( 1800), KBC.B( 1830));
			CopyTagValue(exifTree, properties, ImGearEXIFTagIDs.PIXEL_Y_DIMENSION, KBC.B( 1800), KBC.B( 1861));
			CopyTagArray(exifTree, properties, ImGearEXIFTagIDs.COMPONENTS_CONFIGURATION, KBC.B( 1800), KBC.B( 1892), ImGearXMPTagIDs.SEQ);
		}

		/// <summary>
		/// Copies only when ZRB.CB returns a tree for head.
		/// </summary>
		internal static void CopyExifProperties(ImGearMetadataTree xmpTree, ImGearMetadataHead head)
		{
			ImGearMetadataTree exifTree = ZRB.CB(head);

			if(exifTree != null)
			{
				CopyExifProperties(xmpTree, exifTree);
			}
		}

		/// <summary>
		/// Clears the schema's properties, creating the node if it is missing, then writes the
		/// width and height of page.DIB, the info.C array as a SEQ together with its length, and a
		/// fixed 8 under KBC.B(1456). Nothing changes when the schema is absent.
		/// </summary>
		private static void UpdateTiffProperties
			(ImGearMetadataTree xmpTree, ImGearPage page, RBB info)
		{
			ImGearMetadataTree schema = xmpTree.Children.M(KBC.B( 1317));

			if(schema != null)
			{
				ImGearMetadataTree properties =
					schema.Children.M(ImGearXMPTagIDs.PROPERTIES);

				if(properties == null)
				{
					properties = new ImGearMetadataTree(ImGearMetadataFormats.XMP, (int) ImGearXMPTagIDs.PROPERTIES);
					schema.Children.Add(properties);
				}
				properties.Children.Clear();

				SetProperty(properties, KBC.B( 1376), KBC.B( 1385), (page.DIB.Width).ToString());
				SetProperty(properties, KBC.B( 1376), KBC.B( 1939), (page.DIB.Height).ToString());
				SetArrayProperty(properties, KBC.B( 1376), KBC.B( 1429), info.C, ImGearXMPTagIDs.SEQ);
				SetProperty(properties, KBC.B( 1376), KBC.B( 1530), (info.C.Length).ToString());
				SetProperty(properties, KBC.B( 1376), KBC.B( 1456), (8).ToString());
			}
		}

		/// <summary>
		/// Clears the EXIF schema's properties, creating the node if it is missing, and writes the
		/// DIB's width and height; nothing changes when the schema is absent.
		/// </summary>
		private static void UpdateExifProperties(ImGearMetadataTree xmpTree, ImGearPage page)
		{
			ImGearMetadataTree schema = xmpTree.Children.M(KBC.B( 1741));

			if(schema != null)
			{
				ImGearMetadataTree properties = schema.Children.M(ImGearXMPTagIDs.PROPERTIES);

				if(properties == null)
				{
					properties = new ImGearMetadataTree(ImGearMetadataFormats.XMP, (int) ImGearXMPTagIDs.PROPERTIES);
					int ui = schema.Children.Add(properties);
				}
				properties.Children.Clear();

				SetProperty(properties, KBC.B( 1800), KBC.B( 1830), page.DIB.Width.ToString());
				SetProperty(properties, KBC.B( 1800), KBC.B( 1861), page.DIB.Height.ToString());
			}
		}

		/// <summary>
		/// The TIFF values are written first, then the EXIF values; each step touches only its own
		/// schema.
		/// </summary>
		internal static void UpdateImageProperties
			(ImGearMetadataTree xmpTree, ImGearPage page, RBB info)
		{
			UpdateTiffProperties(xmpTree, page, info);
			UpdateExifProperties(xmpTree, page);
		}

		/// <summary>
		/// Being a value type, default(PrefixUri) has a null Prefix and Uri, which GetPrefixUri
		/// returns for incomplete entries; List.Remove compares pairs field by field through
		/// ValueType.Equals.
		/// </summary>
		private struct PrefixUri
		{
			public string Prefix;
			public string Uri;

			public PrefixUri(string prefix, string uri)
			{
				this.Prefix = prefix;
				this.Uri = uri;
			}
		}

		/// <summary>
		/// A list used as a scope stack: entries are appended as declarations are met and removed
		/// when leaving, or a Copy is taken so that no removal is needed.
		/// </summary>
		private class NamespaceStack : System.Collections.Generic.List<PrefixUri>
		{
			public NamespaceStack()
			{
			}

			/// <summary>
			/// Searches from the front, so an earlier binding of a prefix wins over a later one;
			/// returns null when the prefix is absent.
			/// </summary>
			public string Find(string prefix)
			{
				string result = null;
				for(int i = 0; i < Count; i++)
				{
					if(this[i].Prefix == prefix)
					{
						result = this[i].Uri;
						break;
					}
				}
				return result;
			}

			/// <summary>
			/// PrefixUri is a struct, so the copy holds independent pairs, and adding to or
			/// removing from one list leaves the other unchanged.
			/// </summary>
			public NamespaceStack Copy()
			{
				NamespaceStack copy = new NamespaceStack();
				foreach(PrefixUri item in this)
				{
					copy.Add(item);
				}
				return copy;
			}
		}
	}
}
