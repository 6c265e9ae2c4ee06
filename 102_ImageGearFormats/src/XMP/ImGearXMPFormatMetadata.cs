/*
 * Reads and writes XMP schema properties kept in a metadata tree: simple values, arrays, language
 * alternatives and structures. Typed getters and setters turn values into text and go through the
 * namespace-based methods, which resolve a prefix with GetPrefix and then call the prefix-based
 * raw methods. Each property sits under a DESCRIPTION node and is keyed by a qualified name
 * formatted from prefix and name with MUD.B(1). Its content sits beneath it as a VALUE leaf, an
 * array node of LI items, or a STRUCTURE node of fields. Setters given null remove the property,
 * and getters return null when it is missing.
 */
using System;
using System.Globalization;
using ImageGear.Core;
using A;

namespace ImageGear.Formats.XMP
{
	/// <summary>
	/// Base class for the wrappers of XMP schemas stored in a metadata tree.
	/// </summary>
	public abstract class ImGearXMPFormatMetadata : ImGearFormatMetadata
	{
		#region Properties

		/// <summary>
		/// Gets the namespace URI of the schema.
		/// </summary>
		internal abstract string SchemaNamespace
		{
			// Serves as the namespace for every typed getter and setter, and as the case in which
			// GetPrefix falls back to SchemaPrefix.
			get;
		}

		/// <summary>
		/// Gets the default prefix of the schema.
		/// </summary>
		internal abstract string SchemaPrefix
		{
			// Returned by GetPrefix only when no prefix is found for SchemaNamespace, and written
			// into the namespace declaration of a new schema tree.
			get;
		}

		#endregion // Properties

		#region Constructors

		/// <summary>
		/// Initializes a new instance using the tree specified.
		/// </summary>
		/// <param name="metadataTree">
		/// The metadata tree from which the XMP Data will be read.
		/// </param>
		internal ImGearXMPFormatMetadata(ImGearMetadataTree metadataTree) :
			base(metadataTree)
		{
		}

		/// <summary>
		/// Initializes a new instance with an empty schema tree.
		/// </summary>
		protected ImGearXMPFormatMetadata() :
			base(new ImGearMetadataTree(ImGearMetadataFormats.XMP, (int)ImGearXMPTagIDs.SCHEMA))
		{
			// The abstract getters are called here, before any derived constructor body has run,
			// so overrides must not rely on derived instance fields set in that body. The AdobePDF
			// wrapper finds and checks its node by this Name, so the Name must equal
			// SchemaNamespace.
			I.Name = SchemaNamespace;
			// Declares the schema in a NAMESPACE node that holds a NAMESPACE_PREFIX leaf followed
			// by a NAMESPACE_URI leaf, the same shape AddNamespace builds.
			ImGearMetadataTree namespaceNode = new ImGearMetadataTree(ImGearMetadataFormats.XMP, (int)ImGearXMPTagIDs.NAMESPACE);
			I.Children.Add(namespaceNode);
			ImGearMetadataLeaf namespaceLeaf = new ImGearMetadataLeaf(ImGearMetadataFormats.XMP, (int)ImGearXMPTagIDs.NAMESPACE_PREFIX, SchemaPrefix, ImGearNativeDataTypes.STRING, false);
			namespaceNode.Children.Add(namespaceLeaf);
			namespaceLeaf = new ImGearMetadataLeaf(ImGearMetadataFormats.XMP, (int)ImGearXMPTagIDs.NAMESPACE_URI, SchemaNamespace, ImGearNativeDataTypes.STRING, false);
			namespaceNode.Children.Add(namespaceLeaf);
		}

		#endregion // Constructors

		#region Raw Values

		/// <summary>
		/// Gets the prefix used for a namespace URI.
		/// </summary>
		internal string GetPrefix(string namespaceUri)
		{
			// A prefix found by HSB.QB wins. The schema's own prefix is only a fallback for its
			// own namespace, so any other unresolved namespace yields null.
			string prefix = HSB.QB(I, namespaceUri);
			if (prefix == null)
			{
				if (namespaceUri == SchemaNamespace)
				{
					prefix = SchemaPrefix;
				}
			}
			return prefix;
		}

		internal string GetSimpleValue(string prefix, string name)
		{
			// Returns null when the property is missing, when it has no VALUE leaf, or when the
			// leaf data is not a string, so callers cannot tell these cases apart.
			ImGearMetadataTree propertyNode = FindPropertyNode(prefix, name);
			if (propertyNode == null)
			{
				return null;
			}
			ImGearMetadataLeaf valueLeaf = propertyNode.Children.L(ImGearXMPTagIDs.VALUE);
			if (valueLeaf != null)
			{
				return valueLeaf.Data as string;
			}
			return null;
		}

		internal void SetSimpleValue(string prefix, string name, string value)
		{
			// FindPropertyNode uses this same format, so reads and writes agree on the key under
			// DESCRIPTION.
			string qualifiedName = string.Format(MUD.B(1), prefix, name);
			ImGearMetadataTree descriptionNode = I.L(new HL[] { new HL(ImGearMetadataFormats.XMP, ImGearXMPTagIDs.DESCRIPTION) });
			// A null value only removes the property, and the method returns before any property
			// node is looked up.
			if (value == null)
			{
				descriptionNode.Children.Remove(qualifiedName);
				return;
			}
			ImGearMetadataTree propertyNode = descriptionNode.L(new HL[] { new HL(ImGearMetadataFormats.XMP, ImGearXMPTagIDs.PROPERTY, qualifiedName) });
			// An existing VALUE leaf is overwritten in place and keeps its position. Only a
			// missing leaf is inserted, with AddOrdered.
			ImGearMetadataLeaf valueLeaf = propertyNode.Children.L(ImGearXMPTagIDs.VALUE);
			if (valueLeaf == null)
			{
				valueLeaf = new ImGearMetadataLeaf(ImGearMetadataFormats.XMP, (int)ImGearXMPTagIDs.VALUE, string.Copy(value), ImGearNativeDataTypes.STRING, false);
				propertyNode.Children.AddOrdered(valueLeaf);
				return;
			}
			valueLeaf.Data = string.Copy(value);
		}

		/// <summary>
		/// Reads the VALUE text of each item in the array node of the requested type under the
		/// property.
		/// </summary>
		internal string[] GetArrayValues(string prefix, ImGearXMPTagIDs arrayType, string name)
		{
			ImGearMetadataTree propertyNode = FindPropertyNode(prefix, name);
			if (propertyNode == null)
			{
				return null;
			}
			// Only an array node of the requested type counts. A property stored as BAG yields
			// null when asked for SEQ, and GetStringSeqOrBag relies on this for its fallback.
			ImGearMetadataTree arrayNode = propertyNode.Children.M(arrayType);
			if (arrayNode == null)
			{
				return null;
			}
			// There is one slot per child of the array node, and items without a VALUE leaf leave
			// their slot null. For three items where the second has no value, the result is {a,
			// null, c}.
			string[] values = new string[arrayNode.Children.Count];
			for (int index = 0; index < arrayNode.Children.Count; index++)
			{
				ImGearMetadataTree itemNode = arrayNode.Children[index] as ImGearMetadataTree;
				ImGearMetadataLeaf valueLeaf = itemNode.Children.L(ImGearXMPTagIDs.VALUE);
				if (valueLeaf != null)
				{
					values[index] = string.Copy(valueLeaf.Data as string);
				}
			}
			return values;
		}

		/// <summary>
		/// Writes the whole list, in the order given, as one array node of the given type holding
		/// one LI item per value.
		/// </summary>
		internal void SetArrayValues(string prefix, ImGearXMPTagIDs arrayType, string name, string[] values)
		{
			string qualifiedName = string.Format(MUD.B(1), prefix, name);
			ImGearMetadataTree descriptionNode = I.L(new HL[] { new HL(ImGearMetadataFormats.XMP, ImGearXMPTagIDs.DESCRIPTION) });
			if (values == null)
			{
				descriptionNode.Children.Remove(qualifiedName);
				return;
			}
			ImGearMetadataTree propertyNode = descriptionNode.L(new HL[] { new HL(ImGearMetadataFormats.XMP, ImGearXMPTagIDs.PROPERTY, qualifiedName) });
			// Any existing array of this type is dropped and rebuilt, so a write replaces the list
			// rather than merging. An empty array writes an empty array node, which reads back as
			// a zero-length array, not as null.
			propertyNode.Children.Remove((int)arrayType);
			ImGearMetadataTree arrayNode = new ImGearMetadataTree(ImGearMetadataFormats.XMP, (int)arrayType);
			propertyNode.Children.Add(arrayNode);
			for (int index = 0; index < values.Length; index++)
			{
				ImGearMetadataTree itemNode = new ImGearMetadataTree(ImGearMetadataFormats.XMP, (int)ImGearXMPTagIDs.LI);
				arrayNode.Children.Add(itemNode);
				ImGearMetadataLeaf valueLeaf = new ImGearMetadataLeaf(ImGearMetadataFormats.XMP, (int)ImGearXMPTagIDs.VALUE, string.Copy(values[index]), ImGearNativeDataTypes.STRING, false);
				itemNode.Children.Add(valueLeaf);
			}
		}

		/// <summary>
		/// Reads each ALT item as a text and language pair, by tag, so the order of the leaves
		/// inside an item does not matter.
		/// </summary>
		internal LI[] GetLangAltValues(string prefix, string name)
		{
			ImGearMetadataTree propertyNode = FindPropertyNode(prefix, name);
			if (propertyNode == null)
			{
				return null;
			}
			ImGearMetadataTree altNode = propertyNode.Children.M(ImGearXMPTagIDs.ALT);
			if (altNode == null)
			{
				return null;
			}
			// LI is a value type here: each element starts out default, and missing
			// value or language leaves leave those fields null.
			LI[] values = new LI[altNode.Children.Count];
			for (int index = 0; index < altNode.Children.Count; index++)
			{
				ImGearMetadataTree itemNode = altNode.Children[index] as ImGearMetadataTree;
				ImGearMetadataLeaf valueLeaf = itemNode.Children.L(ImGearXMPTagIDs.VALUE);
				if (valueLeaf != null)
				{
					values[index].text = string.Copy(valueLeaf.Data as string);
				}
				ImGearMetadataLeaf languageLeaf = itemNode.Children.L(ImGearXMPTagIDs.LANG);
				if (languageLeaf != null)
				{
					values[index].lang = string.Copy(languageLeaf.Data as string);
				}
			}
			return values;
		}

		/// <summary>
		/// Null removes the property. Otherwise the whole ALT node is replaced with one LI item per
		/// entry, each holding a LANG leaf and then a VALUE leaf.
		/// </summary>
		internal void SetLangAltValues(string prefix, string name, LI[] values)
		{
			string qualifiedName = string.Format(MUD.B(1), prefix, name);
			ImGearMetadataTree descriptionNode = I.L(new HL[] { new HL(ImGearMetadataFormats.XMP, ImGearXMPTagIDs.DESCRIPTION) });
			if (values == null)
			{
				descriptionNode.Children.Remove(qualifiedName);
				return;
			}
			ImGearMetadataTree propertyNode = descriptionNode.L(new HL[] { new HL(ImGearMetadataFormats.XMP, ImGearXMPTagIDs.PROPERTY, qualifiedName) });
			propertyNode.Children.Remove((int)ImGearXMPTagIDs.ALT);
			ImGearMetadataTree altNode = new ImGearMetadataTree(ImGearMetadataFormats.XMP, (int)ImGearXMPTagIDs.ALT);
			propertyNode.Children.Add(altNode);
			for (int index = 0; index < values.Length; index++)
			{
				ImGearMetadataTree itemNode = new ImGearMetadataTree(ImGearMetadataFormats.XMP, (int)ImGearXMPTagIDs.LI);
				altNode.Children.Add(itemNode);
				ImGearMetadataLeaf languageLeaf = new ImGearMetadataLeaf(ImGearMetadataFormats.XMP, (int)ImGearXMPTagIDs.LANG, string.Copy(values[index].lang), ImGearNativeDataTypes.STRING, false);
				itemNode.Children.Add(languageLeaf);
				ImGearMetadataLeaf valueLeaf = new ImGearMetadataLeaf(ImGearMetadataFormats.XMP, (int)ImGearXMPTagIDs.VALUE, string.Copy(values[index].text), ImGearNativeDataTypes.STRING, false);
				itemNode.Children.Add(valueLeaf);
			}
		}

		/// <summary>
		/// Gets the prefix for a namespace: the one declared in the tree, else the schema's own
		/// prefix when the namespace or prefix given is the schema's; null otherwise.
		/// </summary>
		internal string GetNamespacePrefixValue(string namespaceUri)
		{
			string prefix = GetPrefix(namespaceUri);
			if (prefix == null && namespaceUri == SchemaPrefix)
			{
				prefix = SchemaPrefix;
			}
			return prefix;
		}

		/// <summary>
		/// Each namespace-based method resolves the prefix the same way before calling its raw
		/// counterpart, so a value written through one of them is found by the matching getter.
		/// </summary>
		internal string GetPropertyValue(string namespaceUri, string name)
		{
			string prefix = GetPrefix(namespaceUri);
			return GetSimpleValue(prefix, name);
		}

		internal void SetPropertyValue(string namespaceUri, string name, string value)
		{
			string prefix = GetPrefix(namespaceUri);
			SetSimpleValue(prefix, name, value);
		}

		internal string[] GetPropertyArray(string namespaceUri, ImGearXMPTagIDs arrayType, string name)
		{
			string prefix = GetPrefix(namespaceUri);
			return GetArrayValues(prefix, arrayType, name);
		}

		internal void SetPropertyArray(string namespaceUri, string name, ImGearXMPTagIDs arrayType, string[] values)
		{
			string prefix = GetPrefix(namespaceUri);
			SetArrayValues(prefix, arrayType, name, values);
		}

		internal LI[] GetPropertyLangAlt(string namespaceUri, string name)
		{
			string prefix = GetPrefix(namespaceUri);
			return GetLangAltValues(prefix, name);
		}

		internal void SetPropertyLangAlt(string namespaceUri, string name, LI[] values)
		{
			string prefix = GetPrefix(namespaceUri);
			SetLangAltValues(prefix, name, values);
		}

		#endregion // Raw Values

		#region Typed Values

		/// <summary>
		/// Each typed getter reads the raw text under SchemaNamespace and passes it to the type's
		/// parser, including null when the property is absent.
		/// </summary>
		internal ImGearXMPInteger GetInteger(string name)
		{
			string text = GetPropertyValue(SchemaNamespace, name);
			return ImGearXMPInteger.Parse(text);
		}

		internal void SetInteger(string name, ImGearXMPInteger value)
		{
			// A null value becomes null text, which SetPropertyValue turns into removal of the
			// property. The same holds for every typed setter below.
			string text = value == null ? null : value.Value.ToString();
			SetPropertyValue(SchemaNamespace, name, text);
		}

		internal ImGearXMPEnum<T> GetEnum<T>(string name) where T : struct, IComparable, IFormattable, IConvertible
		{
			string text = GetPropertyValue(SchemaNamespace, name);
			return ImGearXMPEnum<T>.Parse(text);
		}

		internal void SetEnum<T>(string name, ImGearXMPEnum<T> value) where T : struct, IComparable, IFormattable, IConvertible
		{
			// Enums are stored as their integer value, not their name. A member whose underlying
			// value is 2 is written as "2", and GetEnum parses that text back.
			string text = value == null ? null : Convert.ToInt32(value.Value).ToString();
			SetPropertyValue(SchemaNamespace, name, text);
		}

		internal ImGearXMPBoolean GetBoolean(string name)
		{
			string text = GetPropertyValue(SchemaNamespace, name);
			return ImGearXMPBoolean.Parse(text);
		}

		internal void SetBoolean(string name, ImGearXMPBoolean value)
		{
			string text = value == null ? null : value.Value.ToString();
			SetPropertyValue(SchemaNamespace, name, text);
		}

		internal ImGearXMPReal GetReal(string name)
		{
			string text = GetPropertyValue(SchemaNamespace, name);
			return ImGearXMPReal.Parse(text);
		}

		internal void SetReal(string name, ImGearXMPReal value)
		{
			// Written with the invariant culture, so 1.5 is stored as "1.5" whatever the current
			// culture's decimal separator is.
			string text = value == null ? null : value.Value.ToString(CultureInfo.InvariantCulture);
			SetPropertyValue(SchemaNamespace, name, text);
		}

		internal ImGearXMPDate GetDate(string name)
		{
			string text = GetPropertyValue(SchemaNamespace, name);
			return ImGearXMPDate.Parse(text);
		}

		internal void SetDate(string name, ImGearXMPDate value)
		{
			string text = value == null ? null : value.ToString();
			SetPropertyValue(SchemaNamespace, name, text);
		}

		internal ImGearXMPRational GetRational(string name)
		{
			string text = GetPropertyValue(SchemaNamespace, name);
			return ImGearXMPRational.ConvertProperty(text);
		}

		internal void SetRational(string name, ImGearXMPRational value)
		{
			string text = value == null ? null : value.Value.ToString();
			SetPropertyValue(SchemaNamespace, name, text);
		}

		internal ImGearXMPString GetString(string name)
		{
			string text = GetPropertyValue(SchemaNamespace, name);
			return ImGearXMPString.Parse(text);
		}

		internal void SetString(string name, ImGearXMPString value)
		{
			string text = value == null ? null : value.Value.ToString();
			SetPropertyValue(SchemaNamespace, name, text);
		}

		/// <summary>
		/// Gets a text property as an XMP value; null when it is not in the tree.
		/// </summary>
		internal ImGearXMPValue IB(string name)
		{
			// Reads through GetString, so the result is an ImGearXMPString whatever value type was
			// written with JB.
			return GetString(name);
		}

		/// <summary>
		/// Sets a property to the text of an XMP value; null removes the property.
		/// </summary>
		internal void JB(string name, ImGearXMPValue value)
		{
			// Uses the value's own ToString instead of a Value property, so any ImGearXMPValue
			// subtype can be stored as text.
			string text = value == null ? null : value.ToString();
			SetPropertyValue(SchemaNamespace, name, text);
		}

		internal ImGearXMPDimensions GetDimensions(string name)
		{
			// The fields use the prefix found for the MUD.B(16) namespace, or MUD.B(107) when none
			// is found. SetDimensions resolves the prefix the same way, so both sides agree on the
			// field names.
			string prefix = GetPrefix(SchemaNamespace);
			string dimensionsNamespace = MUD.B(16);
			string fieldPrefix = GetPrefix(dimensionsNamespace);
			if (fieldPrefix == null)
			{
				fieldPrefix = MUD.B(107);
			}
			ImGearXMPKeyValue[] fields = GetStructureFields(prefix, name, fieldPrefix);
			if (fields != null)
			{
				return new ImGearXMPDimensions(fields);
			}
			return null;
		}

		internal void SetDimensions(string name, ImGearXMPDimensions value)
		{
			// A null value gives null fields, which SetStructureFields turns into removal of the
			// property.
			ImGearXMPKeyValue[] fields = value == null ? null : value.GetKeyValues();
			string prefix = GetPrefix(SchemaNamespace);
			string dimensionsNamespace = MUD.B(16);
			string fieldPrefix = GetPrefix(dimensionsNamespace);
			if (fieldPrefix == null)
			{
				fieldPrefix = MUD.B(107);
			}
			SetStructureFields(prefix, name, fieldPrefix, MUD.B(16), fields);
		}

		#endregion // Typed Values

		#region Arrays

		/// <summary>
		/// Like the other array getters, this returns null when the property or its array node of
		/// this type is missing.
		/// </summary>
		internal ImGearXMPBag<ImGearXMPString> GetStringBag(string name)
		{
			string[] values = GetPropertyArray(SchemaNamespace, ImGearXMPTagIDs.BAG, name);
			if (values != null)
			{
				return new ImGearXMPBag<ImGearXMPString>(values);
			}
			return null;
		}

		/// <summary>
		/// A null bag removes the property. Otherwise the bag's items replace any existing BAG
		/// under it.
		/// </summary>
		internal void SetStringBag(string name, ImGearXMPBag<ImGearXMPString> value)
		{
			string[] values = value == null ? null : value.ToArray();
			SetPropertyArray(SchemaNamespace, name, ImGearXMPTagIDs.BAG, values);
		}

		internal ImGearXMPSeq<ImGearXMPString> GetStringSeq(string name)
		{
			string[] values = GetPropertyArray(SchemaNamespace, ImGearXMPTagIDs.SEQ, name);
			if (values != null)
			{
				return new ImGearXMPSeq<ImGearXMPString>(values);
			}
			return null;
		}

		/// <summary>
		/// Tries SEQ first and falls back to BAG, wrapping either one as a sequence, so SEQ wins
		/// when both exist under the property.
		/// </summary>
		internal ImGearXMPSeq<ImGearXMPString> GetStringSeqOrBag(string name)
		{
			string[] values = GetPropertyArray(SchemaNamespace, ImGearXMPTagIDs.SEQ, name);
			if (values == null)
			{
				values = GetPropertyArray(SchemaNamespace, ImGearXMPTagIDs.BAG, name);
			}
			if (values != null)
			{
				return new ImGearXMPSeq<ImGearXMPString>(values);
			}
			return null;
		}

		internal void SetStringSeq(string name, ImGearXMPSeq<ImGearXMPString> value)
		{
			string[] values = value == null ? null : value.ToArray();
			SetPropertyArray(SchemaNamespace, name, ImGearXMPTagIDs.SEQ, values);
		}

		/// <summary>
		/// Integer and rational sequences are read as SEQ strings, and converting each item is left
		/// to the ImGearXMPSeq constructor.
		/// </summary>
		internal ImGearXMPSeq<ImGearXMPInteger> GetIntegerSeq(string name)
		{
			string[] values = GetPropertyArray(SchemaNamespace, ImGearXMPTagIDs.SEQ, name);
			if (values != null)
			{
				return new ImGearXMPSeq<ImGearXMPInteger>(values);
			}
			return null;
		}

		internal void SetIntegerSeq(string name, ImGearXMPSeq<ImGearXMPInteger> value)
		{
			string[] values = value == null ? null : value.ToArray();
			SetPropertyArray(SchemaNamespace, name, ImGearXMPTagIDs.SEQ, values);
		}

		internal ImGearXMPSeq<ImGearXMPRational> GetRationalSeq(string name)
		{
			string[] values = GetPropertyArray(SchemaNamespace, ImGearXMPTagIDs.SEQ, name);
			if (values != null)
			{
				return new ImGearXMPSeq<ImGearXMPRational>(values);
			}
			return null;
		}

		internal void SetRationalSeq(string name, ImGearXMPSeq<ImGearXMPRational> value)
		{
			string[] values = value == null ? null : value.ToArray();
			SetPropertyArray(SchemaNamespace, name, ImGearXMPTagIDs.SEQ, values);
		}

		internal ImGearXMPAlt<ImGearXMPString> GetStringAlt(string name)
		{
			// A plain ALT read takes only the VALUE leaves, so any languages on the items are
			// dropped. GetLangAlt reads them.
			string[] values = GetPropertyArray(SchemaNamespace, ImGearXMPTagIDs.ALT, name);
			if (values != null)
			{
				return new ImGearXMPAlt<ImGearXMPString>(values);
			}
			return null;
		}

		internal void SetStringAlt(string name, ImGearXMPAlt<ImGearXMPString> value)
		{
			string[] values = value == null ? null : value.ToArray();
			SetPropertyArray(SchemaNamespace, name, ImGearXMPTagIDs.ALT, values);
		}

		internal ImGearXMPLangAlt GetLangAlt(string name)
		{
			LI[] values = GetPropertyLangAlt(SchemaNamespace, name);
			if (values != null)
			{
				return new ImGearXMPLangAlt(values);
			}
			return null;
		}

		/// <summary>
		/// A null value removes the property. Otherwise the pairs from GetLIs replace the whole ALT
		/// node.
		/// </summary>
		internal void SetLangAlt(string name, ImGearXMPLangAlt value)
		{
			LI[] values = value == null ? null : value.GetLIs();
			SetPropertyLangAlt(SchemaNamespace, name, values);
		}

		#endregion // Arrays

		#region Structures

		internal ImGearXMPSeq<T> GetStructureSeq<T>(string name, string fieldNamespace) where T : ImGearXMPStructure, new()
		{
			// Always returns a sequence, which is empty when the property or array is missing,
			// unlike the string getters that return null.
			ImGearXMPSeq<T> sequence = new ImGearXMPSeq<T>();
			ReadStructureArray<T>(sequence, ImGearXMPTagIDs.SEQ, name, fieldNamespace);
			return sequence;
		}

		internal ImGearXMPBag<T> GetStructureBag<T>(string name, string fieldNamespace) where T : ImGearXMPStructure, new()
		{
			ImGearXMPBag<T> bag = new ImGearXMPBag<T>();
			ReadStructureArray<T>(bag, ImGearXMPTagIDs.BAG, name, fieldNamespace);
			return bag;
		}

		internal void ReadStructureArray<T>(ImGearXMPArray<T> array, ImGearXMPTagIDs arrayType, string name, string fieldNamespace) where T : ImGearXMPStructure, new()
		{
			// The property is looked up with the schema's prefix, while the field prefix is
			// resolved separately for each item from fieldNamespace.
			ImGearMetadataTree propertyNode = FindPropertyNode(GetPrefix(SchemaNamespace), name);
			if (propertyNode == null)
			{
				return;
			}
			ImGearMetadataTree arrayNode = propertyNode.Children.M(arrayType);
			if (arrayNode == null)
			{
				return;
			}
			for (int index = 0; index < arrayNode.Children.Count; index++)
			{
				// Children that are not LI trees, and items without a STRUCTURE node, are skipped,
				// so malformed items are dropped instead of being added as empty structures.
				if (arrayNode.Children[index].Tag == (int)ImGearXMPTagIDs.LI)
				{
					if (arrayNode.Children[index] is ImGearMetadataTree)
					{
						ImGearMetadataTree itemNode = arrayNode.Children[index] as ImGearMetadataTree;
						// The field prefix is resolved for each item node rather than once for the
						// whole array.
						string fieldPrefix = HSB.QB(itemNode, fieldNamespace);
						ImGearMetadataTree structureNode = itemNode.Children.M(ImGearXMPTagIDs.STRUCTURE);
						if (structureNode != null)
						{
							T structure = ReadStructure<T>(structureNode, fieldPrefix);
							if (structure != null)
							{
								array.Add(structure);
							}
						}
					}
				}
			}
		}

		internal T ReadStructure<T>(ImGearMetadataTree structureNode, string fieldPrefix) where T : ImGearXMPStructure, new()
		{
			// T needs a parameterless constructor. The new instance gets its fields through
			// SetKeyValues, including any null entries left by ReadStructureFields.
			T structure = new T();
			ImGearXMPKeyValue[] fields = ReadStructureFields(structureNode, fieldPrefix);
			structure.SetKeyValues(fields);
			return structure;
		}

		/// <summary>
		/// Writes the sequence as SEQ under the schema's property. A null sequence removes the
		/// property.
		/// </summary>
		internal void SetStructureSeq<T>(string name, string fieldPrefix, string fieldNamespace, ImGearXMPSeq<T> value) where T : ImGearXMPStructure, new()
		{
			WriteStructureArray<T>(ImGearXMPTagIDs.SEQ, name, fieldPrefix, fieldNamespace, value);
		}

		internal void SetStructureBag<T>(string name, string fieldPrefix, string fieldNamespace, ImGearXMPBag<T> value) where T : ImGearXMPStructure, new()
		{
			WriteStructureArray<T>(ImGearXMPTagIDs.BAG, name, fieldPrefix, fieldNamespace, value);
		}

		internal void WriteStructureArray<T>(ImGearXMPTagIDs arrayType, string name, string fieldPrefix, string fieldNamespace, ImGearXMPArray<T> array) where T : ImGearXMPStructure, new()
		{
			// propertyNode stays null on the removal path, so the rebuild below runs only when an
			// array was given.
			ImGearMetadataTree propertyNode = null;
			string prefix = GetPrefix(SchemaNamespace);
			string qualifiedName = string.Format(MUD.B(1), prefix, name);
			if (array == null)
			{
				RemovePropertyNode(qualifiedName);
			}
			else
			{
				propertyNode = GetOrCreatePropertyNode(qualifiedName);
			}
			if (propertyNode != null)
			{
				// The old array of this type is replaced with a new one, so the write replaces all
				// items. Every LI item gets its structure from WriteStructureFields with the same
				// field prefix and namespace.
				propertyNode.Children.Remove((int)arrayType);
				ImGearMetadataTree arrayNode = new ImGearMetadataTree(ImGearMetadataFormats.XMP, (int)arrayType);
				propertyNode.Children.Add(arrayNode);
				for (int index = 0; index < array.Count; index++)
				{
					ImGearMetadataTree itemNode = new ImGearMetadataTree(ImGearMetadataFormats.XMP, (int)ImGearXMPTagIDs.LI);
					arrayNode.Children.Add(itemNode);
					T item = array[index];
					ImGearXMPKeyValue[] fields = item.GetKeyValues();
					WriteStructureFields(itemNode, fieldPrefix, fieldNamespace, fields);
				}
			}
		}

		#endregion // Structures

		#region Tree Helpers

		internal ImGearMetadataTree FindPropertyNode(string prefix, string name)
		{
			// Returns null without creating anything when DESCRIPTION is absent.
			ImGearMetadataTree descriptionNode = I.Children.M(ImGearXMPTagIDs.DESCRIPTION);
			if (descriptionNode == null)
			{
				return null;
			}
			string qualifiedName = string.Format(MUD.B(1), prefix, name);
			return descriptionNode.Children.M(qualifiedName);
		}

		internal ImGearMetadataTree GetOrCreatePropertyNode(string qualifiedName)
		{
			// The path names DESCRIPTION and then the PROPERTY node under its qualified name.
			HL[] path = new HL[2];
			path[0] = new HL(ImGearMetadataFormats.XMP, ImGearXMPTagIDs.DESCRIPTION);
			path[1] = new HL(ImGearMetadataFormats.XMP, ImGearXMPTagIDs.PROPERTY, qualifiedName);
			return I.L(path);
		}

		internal void RemovePropertyNode(string qualifiedName)
		{
			// With no DESCRIPTION node there is nothing to remove, and nothing is created.
			ImGearMetadataTree descriptionNode = I.Children.M(ImGearXMPTagIDs.DESCRIPTION);
			if (descriptionNode != null)
			{
				descriptionNode.Children.Remove(qualifiedName);
			}
		}

		/// <summary>
		/// Returns null when the property or its STRUCTURE node is missing. Otherwise it returns
		/// the fields as read by ReadStructureFields.
		/// </summary>
		internal ImGearXMPKeyValue[] GetStructureFields(string prefix, string name, string fieldPrefix)
		{
			ImGearMetadataTree propertyNode = FindPropertyNode(prefix, name);
			if (propertyNode == null)
			{
				return null;
			}
			ImGearMetadataTree structureNode = propertyNode.Children.M(ImGearXMPTagIDs.STRUCTURE);
			if (structureNode == null)
			{
				return null;
			}
			return ReadStructureFields(structureNode, fieldPrefix);
		}

		internal ImGearXMPKeyValue[] ReadStructureFields(ImGearMetadataTree structureNode, string fieldPrefix)
		{
			// There is one slot per child. Children that are not trees, whose name does not start
			// with fieldPrefix, or that lack a VALUE leaf leave null entries, so callers get gaps
			// rather than a shorter array.
			ImGearXMPKeyValue[] fields = new ImGearXMPKeyValue[structureNode.Children.Count];
			for (int index = 0; index < structureNode.Children.Count; index++)
			{
				ImGearMetadataTree fieldNode = structureNode.Children[index] as ImGearMetadataTree;
				if (fieldNode != null && fieldNode.Name.StartsWith(fieldPrefix))
				{
					// Drops the prefix and the one character after it. For a five-character
					// prefix, the field name starts at index 6.
					string fieldName = fieldNode.Name.Substring(fieldPrefix.Length + 1);
					ImGearMetadataLeaf valueLeaf = fieldNode.Children.L(ImGearXMPTagIDs.VALUE);
					if (valueLeaf != null)
					{
						fields[index] = new ImGearXMPKeyValue(fieldName, valueLeaf.Data as string);
					}
				}
			}
			return fields;
		}

		internal void SetStructureFields(string prefix, string name, string fieldPrefix, string fieldNamespace, ImGearXMPKeyValue[] fields)
		{
			string qualifiedName = string.Format(MUD.B(1), prefix, name);
			// A null field list only removes the property.
			if (fields == null)
			{
				RemovePropertyNode(qualifiedName);
				return;
			}
			// Unlike WriteStructureArray, the property node is removed and re-created rather than
			// reused, so older fields and any array content under it are discarded.
			ImGearMetadataTree descriptionNode = I.L(new HL[] { new HL(ImGearMetadataFormats.XMP, ImGearXMPTagIDs.DESCRIPTION) });
			descriptionNode.Children.Remove(qualifiedName);
			ImGearMetadataTree propertyNode = new ImGearMetadataTree(ImGearMetadataFormats.XMP, (int)ImGearXMPTagIDs.PROPERTY, qualifiedName);
			descriptionNode.Children.AddOrdered(propertyNode);
			WriteStructureFields(propertyNode, fieldPrefix, fieldNamespace, fields);
		}

		internal void WriteStructureFields(ImGearMetadataTree parentNode, string fieldPrefix, string fieldNamespace, ImGearXMPKeyValue[] fields)
		{
			HSB.U(parentNode, fieldPrefix, fieldNamespace);
			// A STRUCTURE node is added even when fields is null, so the property then holds a
			// structure with no fields.
			ImGearMetadataTree structureNode = new ImGearMetadataTree(ImGearMetadataFormats.XMP, (int)ImGearXMPTagIDs.STRUCTURE);
			parentNode.Children.Add(structureNode);
			if (fields != null)
			{
				for (int index = 0; index < fields.Length; index++)
				{
					// Each field becomes a PROPERTY node named from fieldPrefix and the key, the
					// same form that ReadStructureFields strips off again.
					string fieldName = string.Format(MUD.B(1), fieldPrefix, fields[index].Key);
					ImGearMetadataTree fieldNode = new ImGearMetadataTree(ImGearMetadataFormats.XMP, (int)ImGearXMPTagIDs.PROPERTY, fieldName);
					structureNode.Children.Add(fieldNode);
					ImGearMetadataLeaf valueLeaf = new ImGearMetadataLeaf(ImGearMetadataFormats.XMP, (int)ImGearXMPTagIDs.VALUE, string.Copy(fields[index].Value), ImGearNativeDataTypes.STRING, false);
					fieldNode.Children.Add(valueLeaf);
				}
			}
		}

		/// <summary>
		/// Adds a declaration in the same NAMESPACE shape the protected constructor builds.
		/// Existing declarations are not checked, so repeated calls add repeated nodes.
		/// </summary>
		internal void AddNamespace(string prefix, string namespaceUri)
		{
			ImGearMetadataTree namespaceNode = new ImGearMetadataTree(ImGearMetadataFormats.XMP, (int)ImGearXMPTagIDs.NAMESPACE);
			I.Children.AddOrdered(namespaceNode);
			ImGearMetadataLeaf namespaceLeaf = new ImGearMetadataLeaf(ImGearMetadataFormats.XMP, (int)ImGearXMPTagIDs.NAMESPACE_PREFIX, prefix, ImGearNativeDataTypes.STRING, false);
			namespaceNode.Children.Add(namespaceLeaf);
			namespaceLeaf = new ImGearMetadataLeaf(ImGearMetadataFormats.XMP, (int)ImGearXMPTagIDs.NAMESPACE_URI, namespaceUri, ImGearNativeDataTypes.STRING, false);
			namespaceNode.Children.Add(namespaceLeaf);
		}

		#endregion // Tree Helpers
	} // public abstract class ImGearXMPFormatMetadata : ImGearFormatMetadata
} // namespace ImageGear.Formats.XMP
