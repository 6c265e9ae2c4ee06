/*
 * Exposes IPTC metadata as typed, nullable properties over a metadata tree whose children are
 * numbered records: 1 for the envelope datasets, 2 for the application datasets, 3 for the photo
 * datasets, and 7 and 9 for the datasets named by the Record7 and Record9 tag sets. Each getter
 * finds its record with GetSubTree and returns null when that record is absent. Each setter first
 * calls AddIPTCRecord for a non-null value so the record exists, then looks the record up and
 * writes the dataset. The internal PTH helpers convert between the forms the tree stores (strings,
 * string arrays, and byte, ushort and uint arrays) and the property types. They return null for
 * null input, and for most unusable input.
 */
using System;
using ImageGear.Core;

namespace ImageGear.Formats.IPTC
{
	/// <summary>
	/// Class containing metadata encapsulated in an IPTC format
	/// </summary>
	public class ImGearIPTCMetadata : ImGearFormatMetadata
	{
		#region ImGearIPTCMetadata Constructors ****************************************************
		#region ImGearIPTCMetadata.ImGearIPTCMetadata() ****************************************
		/// <summary>
		/// Initializes a new instance of the <see cref="ImGearIPTCMetadata"/> class
		/// </summary>
		public ImGearIPTCMetadata() : 
			base(new ImGearMetadataTree(ImGearMetadataFormats.IPTC, Convert.ToInt32(ImGearIPTCTags.LastTag)))
		{ }
		#endregion
		#region ImGearIPTCMetadata.ImGearIPTCMetadata(ImGearMetadataTree baseMetadata) **********
		/// <summary>
		/// Initializes a new instance of the <see cref="ImGearIPTCMetadata"/> class
		/// </summary>
		/// <param name="baseMetadata">A metadata tree from which this object will be created</param>
		internal ImGearIPTCMetadata(ImGearMetadataTree baseMetadata) : 
			base(baseMetadata)
		{ }
		#endregion
		#endregion
		#region ImGearIPTCMetadata.ModelVersion ****************************************************
		/// <summary>
		/// Gets/sets the IPTC Model Version.
		/// </summary>
		public ushort?	ModelVersion
		{
			// Record 1 holds the datasets of ImGearIPTCRecord1EnvDatasetTags. The model version is
			// kept as a ushort array, and PTHGetValue16 returns its first element, or null when
			// the tag data is missing, empty or not a ushort array.
			get
			{
				ImGearMetadataTree child;

				child = GetSubTree(1);
				// GetSubTree gives null when the tree has no child for record 1; the getter then
				// returns null without looking at any tag.
				if (child != null)
					return PTHGetValue16( child.GetTag(ImGearIPTCRecord1EnvDatasetTags.ModelVersion) );

				return null;
			}
			// A non-null value first makes sure record 1 exists. A null value skips that step, so
			// clearing a field on an object without record 1 never creates an empty record.
			set
			{
				ImGearMetadataTree child;

				if (value != null)
					AddIPTCRecord(1);

				// The lookup comes after AddIPTCRecord so that a record created on this call is
				// found. If null was assigned and record 1 is absent, child is null and the
				// assignment has no effect.
				child = GetSubTree(1);
				// PTHConvertValueToU16Array turns 5 into the one-element array {5} and null into
				// null; what SetTag does with a null array is left to the tree.
				if (child != null)
					child.SetTag(ImGearMetadataFormats.IPTCEnvelopeRecord, ImGearIPTCRecord1EnvDatasetTags.ModelVersion, PTHConvertValueToU16Array(value));
			}
		}
		#endregion
		#region ImGearIPTCMetadata.Destination *****************************************************
		/// <summary>
		/// Gets/sets the IPTC Destination.
		/// </summary>
		public string[]	Destination
		{
			// Destination is read as a whole string array rather than as one string; the getter
			// returns whatever array the tree gives, or null when record 1 is missing.
			get
			{
				ImGearMetadataTree child;

				child = GetSubTree(1);
				if (child != null)
					return child.GetTagAsStringArray(ImGearIPTCRecord1EnvDatasetTags.Destination);

				return null;
			}
			// The array is passed unchanged to SetTagAsStringArray in a single call, with the
			// envelope record format named in the first argument.
			set
			{
				if (value != null)
					AddIPTCRecord(1);

				ImGearMetadataTree child = GetSubTree(1);
				if (child != null)
					child.SetTagAsStringArray(ImGearMetadataFormats.IPTCEnvelopeRecord, ImGearIPTCRecord1EnvDatasetTags.Destination, value);
			}
		}
		#endregion
		#region ImGearIPTCMetadata.FileFormat ******************************************************
		/// <summary>
		/// Gets/sets the IPTC file format.
		/// If it is set it must be one of the elements of the ImGearIPTCFileFormatID enumeration.
		/// </summary>
		public ImGearIPTCFileFormatID? FileFormat
		{
			// The file format is stored as a 16-bit number and then typed as
			// ImGearIPTCFileFormatID.
			get
			{
				ImGearMetadataTree child;

				child = GetSubTree(1);
				if (child != null)
				{
					ushort? val = PTHGetValue16( child.GetTag(ImGearIPTCRecord1EnvDatasetTags.FileFormat) );
					// A present record without this dataset, or with data that is not a ushort
					// array, leaves val null, so the property reads null rather than a default
					// member.
					if (val == null)
						return null;
					// The cast does not check range: any stored ushort comes back typed as
					// ImGearIPTCFileFormatID, whether or not it names a member.
					return (ImGearIPTCFileFormatID)val;
				}

				return null;
			}
			// The rule in the summary, that the value be a member of ImGearIPTCFileFormatID, is
			// not checked here; whatever number the enum holds is written.
			set
			{
				if (value != null)
					AddIPTCRecord(1);

				ImGearMetadataTree child = GetSubTree(1);
				// The enum is converted to ushort? so that null stays null. A member whose numeric
				// value is 3 is stored as the one-element array {3}.
				if (child != null)
					child.SetTag(ImGearMetadataFormats.IPTCEnvelopeRecord, ImGearIPTCRecord1EnvDatasetTags.FileFormat, PTHConvertValueToU16Array( value == null ? null : (ushort?)value ));
			}
		}
		#endregion
		#region ImGearIPTCMetadata.FileFormatVersion ***********************************************
		/// <summary>
		/// Gets/sets the IPTC file format verion.
		/// If it is set it must have a 16-bit value. 
		/// </summary>
		public ushort?	FileFormatVersion
		{
			// Read the same way as ModelVersion: the first element of the ushort array stored
			// under FileFormatVersion.
			get
			{
				ImGearMetadataTree child;

				child = GetSubTree(1);
				if (child != null)
					return PTHGetValue16( child.GetTag(ImGearIPTCRecord1EnvDatasetTags.FileFormatVersion) );

				return null;
			}
			// A ushort? already meets the 16-bit rule in the summary, so no further check is
			// needed; the value is stored as a one-element ushort array.
			set
			{
				ImGearMetadataTree child;

				if (value != null)
					AddIPTCRecord(1);

				child = GetSubTree(1);
				if (child != null)
					child.SetTag(ImGearMetadataFormats.IPTCEnvelopeRecord, ImGearIPTCRecord1EnvDatasetTags.FileFormatVersion, PTHConvertValueToU16Array(value));
			}
		}
		#endregion
		#region ImGearIPTCMetadata.ServiceIdentifier ***********************************************
		/// <summary>
		/// Gets/sets the IPTC service identifier.
		/// </summary>
		public string ServiceIdentifier
		{
			// Single-valued text datasets such as the service identifier go through
			// GetTagAsString, and the string is returned as the tree gives it, without trimming or
			// parsing.
			get
			{
				ImGearMetadataTree child;

				child = GetSubTree(1);
				if (child != null)
					return child.GetTagAsString(ImGearIPTCRecord1EnvDatasetTags.ServiceIdentifier);

				return null;
			}
			// The string is written as given; no length or character rule for the dataset is
			// enforced in this setter.
			set
			{
				if (value != null)
					AddIPTCRecord(1);

				ImGearMetadataTree child = GetSubTree(1);
				if (child != null)
					child.SetTagAsString(ImGearMetadataFormats.IPTCEnvelopeRecord, ImGearIPTCRecord1EnvDatasetTags.ServiceIdentifier, value);
			}
		}
		#endregion
		#region ImGearIPTCMetadata.EnvelopeNumber **************************************************
		/// <summary>
		/// Gets/sets the IPTC envelope number.
		/// </summary>
		public string EnvelopeNumber
		{
			// The envelope number is handled as plain text, so a value made of digits still comes
			// back as a string and is not parsed.
			get
			{
				ImGearMetadataTree child;

				child = GetSubTree(1);
				if (child != null)
					return child.GetTagAsString(ImGearIPTCRecord1EnvDatasetTags.EnvelopeNumber);

				return null;
			}
			// Setting a non-null string can create record 1 as a side effect, and the other
			// record-1 getters then find that record present.
			set
			{
				if (value != null)
					AddIPTCRecord(1);

				ImGearMetadataTree child = GetSubTree(1);
				if (child != null)
					child.SetTagAsString(ImGearMetadataFormats.IPTCEnvelopeRecord, ImGearIPTCRecord1EnvDatasetTags.EnvelopeNumber, value);
			}
		}
		#endregion
		#region ImGearIPTCMetadata.ProductID *******************************************************
		/// <summary>
		/// Gets/sets the IPTC product ID(s).
		/// </summary>
		public string[]	ProductID
		{
			// ProductID may hold several values and is returned as a string array in the order the
			// tree gives.
			get
			{
				ImGearMetadataTree child;

				child = GetSubTree(1);
				if (child != null)
					return child.GetTagAsStringArray(ImGearIPTCRecord1EnvDatasetTags.ProductID);

				return null;
			}
			// Assigning null while record 1 exists hands null to SetTagAsStringArray; with no
			// record 1 the assignment does nothing.
			set
			{
				if (value != null)
					AddIPTCRecord(1);

				ImGearMetadataTree child = GetSubTree(1);
				if (child != null)
					child.SetTagAsStringArray(ImGearMetadataFormats.IPTCEnvelopeRecord, ImGearIPTCRecord1EnvDatasetTags.ProductID, value);
			}
		}
		#endregion
		#region ImGearIPTCMetadata.EnvelopePriority ************************************************
		/// <summary>
		/// Gets/sets the IPTC envelope priority.
		/// </summary>
		public string EnvelopePriority
		{
			// The envelope priority is kept as text; no numeric parsing happens on read.
			get
			{
				ImGearMetadataTree child;

				child = GetSubTree(1);
				if (child != null)
					return child.GetTagAsString(ImGearIPTCRecord1EnvDatasetTags.EnvelopePriority);

				return null;
			}
			// Stored as a single string under record 1; a null value never creates the record.
			set
			{
				if (value != null)
					AddIPTCRecord(1);

				ImGearMetadataTree child = GetSubTree(1);
				if (child != null)
					child.SetTagAsString(ImGearMetadataFormats.IPTCEnvelopeRecord, ImGearIPTCRecord1EnvDatasetTags.EnvelopePriority, value);
			}
		}
		#endregion
		#region ImGearIPTCMetadata.DateSent ********************************************************
		/// <summary>
		/// Gets/sets the IPTC date sent.
		/// </summary>
		public string DateSent
		{
			// DateSent is returned as raw text; this class does no date parsing or format
			// checking.
			get
			{
				ImGearMetadataTree child;

				child = GetSubTree(1);
				if (child != null)
					return child.GetTagAsString(ImGearIPTCRecord1EnvDatasetTags.DateSent);

				return null;
			}
			// The text is stored unchanged, so callers must supply it in the form the dataset
			// expects.
			set
			{
				if (value != null)
					AddIPTCRecord(1);

				ImGearMetadataTree child = GetSubTree(1);
				if (child != null)
					child.SetTagAsString(ImGearMetadataFormats.IPTCEnvelopeRecord, ImGearIPTCRecord1EnvDatasetTags.DateSent, value);
			}
		}
		#endregion
		#region ImGearIPTCMetadata.TimeSent ********************************************************
		/// <summary>
		/// Gets/sets the IPTC time sent.
		/// </summary>
		public string TimeSent
		{
			// TimeSent is raw text like DateSent; the two datasets are independent and can be set
			// separately.
			get
			{
				ImGearMetadataTree child;

				child = GetSubTree(1);
				if (child != null)
					return child.GetTagAsString(ImGearIPTCRecord1EnvDatasetTags.TimeSent);

				return null;
			}
			// Written as a single string; DateSent is not touched.
			set
			{
				if (value != null)
					AddIPTCRecord(1);

				ImGearMetadataTree child = GetSubTree(1);
				if (child != null)
					child.SetTagAsString(ImGearMetadataFormats.IPTCEnvelopeRecord, ImGearIPTCRecord1EnvDatasetTags.TimeSent, value);
			}
		}
		#endregion
		#region ImGearIPTCMetadata.CodedCharacterSet ***********************************************
		/// <summary>
		/// Gets/sets the IPTC coded character set.
		/// </summary>
		public string CodedCharacterSet
		{
			// The coded character set is handled as a plain string, and no other getter in this
			// class reads it when decoding its own text.
			get
			{
				ImGearMetadataTree child;

				child = GetSubTree(1);
				if (child != null)
					return child.GetTagAsString(ImGearIPTCRecord1EnvDatasetTags.CodedCharacterSet);

				return null;
			}
			// Stored unchanged under record 1; setting it does not re-encode any other dataset.
			set
			{
				if (value != null)
					AddIPTCRecord(1);

				ImGearMetadataTree child = GetSubTree(1);
				if (child != null)
					child.SetTagAsString(ImGearMetadataFormats.IPTCEnvelopeRecord, ImGearIPTCRecord1EnvDatasetTags.CodedCharacterSet, value);
			}
		}
		#endregion
		#region ImGearIPTCMetadata.UNO *************************************************************
		/// <summary>
		/// Gets/sets the IPTC UNO.
		/// </summary>
		public ImGearIPTCUNO? UNO
		{
			// The UNO is stored as one string and split into four parts by PTHConvertStringToUNO.
			// A stored string that fails its length, separator or empty-part checks reads as null
			// even though the dataset exists.
			get
			{
				ImGearMetadataTree child;

				child = GetSubTree(1);
				if (child != null)
					return PTHConvertStringToUNO(child.GetTagAsString(ImGearIPTCRecord1EnvDatasetTags.UNO));

				return null;
			}
			// PTHConvertUNOToString joins UCD, IPR, ODE and OVI with colons and does not shorten
			// them, so the length limits applied on read are not applied on write.
			set
			{
				if (value != null)
					AddIPTCRecord(1);

				ImGearMetadataTree child = GetSubTree(1);
				if (child != null)
					child.SetTagAsString(ImGearMetadataFormats.IPTCEnvelopeRecord, ImGearIPTCRecord1EnvDatasetTags.UNO, PTHConvertUNOToString(value));
			}
		}
		#endregion
		#region ImGearIPTCMetadata.ARMIdentifier ***************************************************
		/// <summary>
		/// Gets/sets the IPTC ARM identifier.
		/// </summary>
		public ushort?	ARMIdentifier
		{
			// The ARM identifier is a 16-bit number taken from the first ushort element.
			get
			{
				ImGearMetadataTree child;

				child = GetSubTree(1);
				if (child != null)
					return PTHGetValue16( child.GetTag(ImGearIPTCRecord1EnvDatasetTags.ARMIdentifier) );

				return null;
			}
			// Stored as a one-element ushort array under record 1.
			set
			{
				ImGearMetadataTree child;

				if (value != null)
					AddIPTCRecord(1);

				child = GetSubTree(1);
				if (child != null)
					child.SetTag(ImGearMetadataFormats.IPTCEnvelopeRecord, ImGearIPTCRecord1EnvDatasetTags.ARMIdentifier, PTHConvertValueToU16Array(value));
			}
		}
		#endregion
		#region ImGearIPTCMetadata.ARMVersion *****************************************************
		/// <summary>
		/// Gets/sets the IPTC ARM version.
		/// </summary>
		public ushort?	ARMVersion
		{
			// Same 16-bit handling as ARMIdentifier, under its own tag.
			get
			{
				ImGearMetadataTree child;

				child = GetSubTree(1);
				if (child != null)
					return PTHGetValue16( child.GetTag(ImGearIPTCRecord1EnvDatasetTags.ARMVersion) );

				return null;
			}
			// Wrapped by PTHConvertValueToU16Array; null passes through as null.
			set
			{
				ImGearMetadataTree child;

				if (value != null)
					AddIPTCRecord(1);

				child = GetSubTree(1);
				if (child != null)
					child.SetTag(ImGearMetadataFormats.IPTCEnvelopeRecord, ImGearIPTCRecord1EnvDatasetTags.ARMVersion, PTHConvertValueToU16Array(value));
			}
		}
		#endregion
		#region ImGearIPTCMetadata.Record2Version **************************************************
		/// <summary>
		/// Gets/sets the IPTC record 2 version.
		/// </summary>
		public ushort?	Record2Version
		{
			// Record 2 holds the datasets of ImGearIPTCRecord2AppDatasetTags; its version number
			// is read through PTHGetValue16 like the record 1 numbers.
			get
			{
				ImGearMetadataTree child;

				child = GetSubTree(2);
				if (child != null)
					return PTHGetValue16( child.GetTag(ImGearIPTCRecord2AppDatasetTags.Record2Version) );

				return null;
			}
			// A non-null version creates record 2 if needed. Record 1 is not touched, so each
			// record is created independently of the others.
			set
			{
				ImGearMetadataTree child;

				if (value != null)
					AddIPTCRecord(2);

				child = GetSubTree(2);
				if (child != null)
					child.SetTag(ImGearMetadataFormats.IPTCApplicationRecord, ImGearIPTCRecord2AppDatasetTags.Record2Version, PTHConvertValueToU16Array(value));
			}
		}
		#endregion
		#region ImGearIPTCMetadata.ObjectTypeReference *********************************************
		/// <summary>
		/// Gets/sets the IPTC object type reference.
		/// </summary>
		public ImGearIPTCObjectTypeReference?	ObjectTypeReference
		{
			// The stored string is parsed by PTHConvertStringToObjectTypeReference, which returns
			// null when ImGearIPTCObjectTypeReference.FromString gives null.
			get
			{
				ImGearMetadataTree child;

				child = GetSubTree(2);
				if (child != null)
					return PTHConvertStringToObjectTypeReference(child.GetTagAsString(ImGearIPTCRecord2AppDatasetTags.ObjectTypeReference));

				return null;
			}
			// The value is written back through its own ToString, so a read followed by a write
			// keeps the text only as far as FromString and ToString agree.
			set
			{
				if (value != null)
					AddIPTCRecord(2);

				ImGearMetadataTree child = GetSubTree(2);
				if (child != null)
					child.SetTagAsString(ImGearMetadataFormats.IPTCApplicationRecord, ImGearIPTCRecord2AppDatasetTags.ObjectTypeReference, PTHConvertObjectTypeReferenceToString(value));
			}
		}
		#endregion
		#region ImGearIPTCMetadata.ObjectAttributeReference ****************************************
		/// <summary>
		/// Gets/sets the IPTC object attribute reference.
		/// </summary>
		public ImGearIPTCObjectAttributeReference[]	ObjectAttributeReference
		{
			// Each string of the stored array becomes one ImGearIPTCObjectAttributeReference, in
			// the same order and with the same count.
			get
			{
				ImGearMetadataTree child;

				child = GetSubTree(2);
				if (child != null)
					return PTHConvertStringArrayToObjectAttributeReferenceArray(child.GetTagAsStringArray(ImGearIPTCRecord2AppDatasetTags.ObjectAttributeReference));

				return null;
			}
			// Each element is written using its ToString. A null array reaches SetTagAsStringArray
			// only when record 2 already exists.
			set
			{
				if (value != null)
					AddIPTCRecord(2);

				ImGearMetadataTree child = GetSubTree(2);
				if (child != null)
					child.SetTagAsStringArray(ImGearMetadataFormats.IPTCApplicationRecord, ImGearIPTCRecord2AppDatasetTags.ObjectAttributeReference, PTHConvertObjectAttributeReferenceArrayToStringArray(value));
			}
		}
		#endregion
		#region ImGearIPTCMetadata.ObjectName *****************************************************
		/// <summary>
		/// Gets/sets the IPTC object name.
		/// </summary>
		public string ObjectName
		{
			// The object name is a single text value in record 2.
			get
			{
				ImGearMetadataTree child;

				child = GetSubTree(2);
				if (child != null)
					return child.GetTagAsString(ImGearIPTCRecord2AppDatasetTags.ObjectName);

				return null;
			}
			// Stored unchanged as one string.
			set
			{
				if (value != null)
					AddIPTCRecord(2);

				ImGearMetadataTree child = GetSubTree(2);
				if (child != null)
					child.SetTagAsString(ImGearMetadataFormats.IPTCApplicationRecord, ImGearIPTCRecord2AppDatasetTags.ObjectName, value);
			}
		}
		#endregion
		#region ImGearIPTCMetadata.EditStatus ******************************************************
		/// <summary>
		/// Gets/sets the IPTC edit status.
		/// </summary>
		public string EditStatus
		{
			// The edit status is plain text with no parsing.
			get
			{
				ImGearMetadataTree child;

				child = GetSubTree(2);
				if (child != null)
					return child.GetTagAsString(ImGearIPTCRecord2AppDatasetTags.EditStatus);

				return null;
			}
			// Written as given under record 2.
			set
			{
				if (value != null)
					AddIPTCRecord(2);

				ImGearMetadataTree child = GetSubTree(2);
				if (child != null)
					child.SetTagAsString(ImGearMetadataFormats.IPTCApplicationRecord, ImGearIPTCRecord2AppDatasetTags.EditStatus, value);
			}
		}
		#endregion
		#region ImGearIPTCMetadata.EditorialUpdate *************************************************
		/// <summary>
		/// Gets/sets the IPTC editorial update.
		/// </summary>
		public string EditorialUpdate
		{
			// The editorial update is plain text; no code value is decoded here.
			get
			{
				ImGearMetadataTree child;

				child = GetSubTree(2);
				if (child != null)
					return child.GetTagAsString(ImGearIPTCRecord2AppDatasetTags.EditorialUpdate);

				return null;
			}
			// Written as given; no code list is checked.
			set
			{
				if (value != null)
					AddIPTCRecord(2);

				ImGearMetadataTree child = GetSubTree(2);
				if (child != null)
					child.SetTagAsString(ImGearMetadataFormats.IPTCApplicationRecord, ImGearIPTCRecord2AppDatasetTags.EditorialUpdate, value);
			}
		}
		#endregion
		#region ImGearIPTCMetadata.Urgency *********************************************************
		/// <summary>
		/// Gets/sets the IPTC urgency.
		/// </summary>
		public string Urgency
		{
			// Urgency comes back as the stored text, not as a number.
			get
			{
				ImGearMetadataTree child;

				child = GetSubTree(2);
				if (child != null)
					return child.GetTagAsString(ImGearIPTCRecord2AppDatasetTags.Urgency);

				return null;
			}
			// Any string is accepted and stored; no range is enforced here.
			set
			{
				if (value != null)
					AddIPTCRecord(2);

				ImGearMetadataTree child = GetSubTree(2);
				if (child != null)
					child.SetTagAsString(ImGearMetadataFormats.IPTCApplicationRecord, ImGearIPTCRecord2AppDatasetTags.Urgency, value);
			}
		}
		#endregion
		#region ImGearIPTCMetadata.SubjectReference ************************************************
		/// <summary>
		/// Gets/sets the IPTC subject reference.
		/// </summary>
		public ImGearIPTCSubjectReference[]	SubjectReference
		{
			// Subject references are parsed one string at a time by
			// PTHConvertStringArrayToSubjectReferenceArray, keeping order and count.
			get
			{
				ImGearMetadataTree child;

				child = GetSubTree(2);
				if (child != null)
					return PTHConvertStringArrayToSubjectReferenceArray(child.GetTagAsStringArray(ImGearIPTCRecord2AppDatasetTags.SubjectReference));

				return null;
			}
			// The stored strings come from each element's ToString.
			set
			{
				if (value != null)
					AddIPTCRecord(2);

				ImGearMetadataTree child = GetSubTree(2);
				if (child != null)
					child.SetTagAsStringArray(ImGearMetadataFormats.IPTCApplicationRecord, ImGearIPTCRecord2AppDatasetTags.SubjectReference, PTHConvertSubjectReferenceArrayToStringArray(value));
			}
		}
		#endregion
		#region ImGearIPTCMetadata.Category *******************************************************
		/// <summary>
		/// Gets/sets the IPTC category.
		/// </summary>
		public string Category
		{
			// Category is read as one string here, while SupplementalCategory is read as an array.
			get
			{
				ImGearMetadataTree child;

				child = GetSubTree(2);
				if (child != null)
					return child.GetTagAsString(ImGearIPTCRecord2AppDatasetTags.Category);

				return null;
			}
			// Stored as a single string under record 2.
			set
			{
				if (value != null)
					AddIPTCRecord(2);

				ImGearMetadataTree child = GetSubTree(2);
				if (child != null)
					child.SetTagAsString(ImGearMetadataFormats.IPTCApplicationRecord, ImGearIPTCRecord2AppDatasetTags.Category, value);
			}
		}
		#endregion
		#region ImGearIPTCMetadata.SupplementalCategory ********************************************
		/// <summary>
		/// Gets/sets the IPTC supplemental category.
		/// </summary>
		public string[]	SupplementalCategory
		{
			// Supplemental categories come back as a string array in the order the tree returns
			// them.
			get
			{
				ImGearMetadataTree child;

				child = GetSubTree(2);
				if (child != null)
					return child.GetTagAsStringArray(ImGearIPTCRecord2AppDatasetTags.SupplementalCategory);

				return null;
			}
			// The whole array is handed over in one call.
			set
			{
				if (value != null)
					AddIPTCRecord(2);

				ImGearMetadataTree child = GetSubTree(2);
				if (child != null)
					child.SetTagAsStringArray(ImGearMetadataFormats.IPTCApplicationRecord, ImGearIPTCRecord2AppDatasetTags.SupplementalCategory, value);
			}
		}
		#endregion
		#region ImGearIPTCMetadata.FixtureIdentifier ***********************************************
		/// <summary>
		/// Gets/sets the IPTC fixture identifier.
		/// </summary>
		public string FixtureIdentifier
		{
			// The fixture identifier is a single text value.
			get
			{
				ImGearMetadataTree child;

				child = GetSubTree(2);
				if (child != null)
					return child.GetTagAsString(ImGearIPTCRecord2AppDatasetTags.FixtureIdentifier);

				return null;
			}
			// Written unchanged; a null value never creates record 2.
			set
			{
				if (value != null)
					AddIPTCRecord(2);

				ImGearMetadataTree child = GetSubTree(2);
				if (child != null)
					child.SetTagAsString(ImGearMetadataFormats.IPTCApplicationRecord, ImGearIPTCRecord2AppDatasetTags.FixtureIdentifier, value);
			}
		}
		#endregion
		#region ImGearIPTCMetadata.Keywords *******************************************************
		/// <summary>
		/// Gets/sets the IPTC keywords.
		/// </summary>
		public string[]	Keywords
		{
			// Keywords are read as one string array; the getter returns null when record 2 is
			// missing.
			get
			{
				ImGearMetadataTree child;

				child = GetSubTree(2);
				if (child != null)
					return child.GetTagAsStringArray(ImGearIPTCRecord2AppDatasetTags.Keywords);

				return null;
			}
			// The setter takes only a whole array, so to add one keyword a caller reads the array,
			// extends it and assigns the full result.
			set
			{
				if (value != null)
					AddIPTCRecord(2);

				ImGearMetadataTree child = GetSubTree(2);
				if (child != null)
					child.SetTagAsStringArray(ImGearMetadataFormats.IPTCApplicationRecord, ImGearIPTCRecord2AppDatasetTags.Keywords, value);
			}
		}
		#endregion
		#region ImGearIPTCMetadata.ContentLocationCode *********************************************
		/// <summary>
		/// Gets/sets the IPTC content location code(s).
		/// </summary>
		public string[]	ContentLocationCode
		{
			// Content location codes may hold several entries and are read as a string array.
			get
			{
				ImGearMetadataTree child;

				child = GetSubTree(2);
				if (child != null)
					return child.GetTagAsStringArray(ImGearIPTCRecord2AppDatasetTags.ContentLocationCode);

				return null;
			}
			// The array is stored as given; no code format is checked.
			set
			{
				if (value != null)
					AddIPTCRecord(2);

				ImGearMetadataTree child = GetSubTree(2);
				if (child != null)
					child.SetTagAsStringArray(ImGearMetadataFormats.IPTCApplicationRecord, ImGearIPTCRecord2AppDatasetTags.ContentLocationCode, value);
			}
		}
		#endregion
		#region ImGearIPTCMetadata.ContentLocationName *********************************************
		/// <summary>
		/// Gets/sets the IPTC content location name(s).
		/// </summary>
		public string[] ContentLocationName
		{
			// Location names are a separate array from ContentLocationCode, and this class does
			// not pair the two arrays by index.
			get
			{
				ImGearMetadataTree child;

				child = GetSubTree(2);
				if (child != null)
					return child.GetTagAsStringArray(ImGearIPTCRecord2AppDatasetTags.ContentLocationName);

				return null;
			}
			// Written independently of ContentLocationCode.
			set
			{
				if (value != null)
					AddIPTCRecord(2);

				ImGearMetadataTree child = GetSubTree(2);
				if (child != null)
					child.SetTagAsStringArray(ImGearMetadataFormats.IPTCApplicationRecord, ImGearIPTCRecord2AppDatasetTags.ContentLocationName, value);
			}
		}
		#endregion
		#region ImGearIPTCMetadata.ReleaseDate *****************************************************
		/// <summary>
		/// Gets/sets the IPTC release date.
		/// </summary>
		public string ReleaseDate
		{
			// The release date is kept as text, like the other date datasets in this class.
			get
			{
				ImGearMetadataTree child;

				child = GetSubTree(2);
				if (child != null)
					return child.GetTagAsString(ImGearIPTCRecord2AppDatasetTags.ReleaseDate);

				return null;
			}
			// No date validation happens before storing.
			set
			{
				if (value != null)
					AddIPTCRecord(2);

				ImGearMetadataTree child = GetSubTree(2);
				if (child != null)
					child.SetTagAsString(ImGearMetadataFormats.IPTCApplicationRecord, ImGearIPTCRecord2AppDatasetTags.ReleaseDate, value);
			}
		}
		#endregion
		#region ImGearIPTCMetadata.ReleaseTime *****************************************************
		/// <summary>
		/// Gets/sets the IPTC release time.
		/// </summary>
		public string ReleaseTime
		{
			// The release time is separate text from ReleaseDate.
			get
			{
				ImGearMetadataTree child;

				child = GetSubTree(2);
				if (child != null)
					return child.GetTagAsString(ImGearIPTCRecord2AppDatasetTags.ReleaseTime);

				return null;
			}
			// Written as given; ReleaseDate is not touched.
			set
			{
				if (value != null)
					AddIPTCRecord(2);

				ImGearMetadataTree child = GetSubTree(2);
				if (child != null)
					child.SetTagAsString(ImGearMetadataFormats.IPTCApplicationRecord, ImGearIPTCRecord2AppDatasetTags.ReleaseTime, value);
			}
		}
		#endregion
		#region ImGearIPTCMetadata.ExpirationDate **************************************************
		/// <summary>
		/// Gets/sets the IPTC expiration date.
		/// </summary>
		public string ExpirationDate
		{
			// The expiration date is text, stored and returned unchanged.
			get
			{
				ImGearMetadataTree child;

				child = GetSubTree(2);
				if (child != null)
					return child.GetTagAsString(ImGearIPTCRecord2AppDatasetTags.ExpirationDate);

				return null;
			}
			// Stored unchanged under record 2.
			set
			{
				if (value != null)
					AddIPTCRecord(2);

				ImGearMetadataTree child = GetSubTree(2);
				if (child != null)
					child.SetTagAsString(ImGearMetadataFormats.IPTCApplicationRecord, ImGearIPTCRecord2AppDatasetTags.ExpirationDate, value);
			}
		}
		#endregion
		#region ImGearIPTCMetadata.ExpirationTime **************************************************
		/// <summary>
		/// Gets/sets the IPTC expiration time.
		/// </summary>
		public string ExpirationTime
		{
			// The expiration time is text, independent of ExpirationDate.
			get
			{
				ImGearMetadataTree child;

				child = GetSubTree(2);
				if (child != null)
					return child.GetTagAsString(ImGearIPTCRecord2AppDatasetTags.ExpirationTime);

				return null;
			}
			// Written as given under record 2.
			set
			{
				if (value != null)
					AddIPTCRecord(2);

				ImGearMetadataTree child = GetSubTree(2);
				if (child != null)
					child.SetTagAsString(ImGearMetadataFormats.IPTCApplicationRecord, ImGearIPTCRecord2AppDatasetTags.ExpirationTime, value);
			}
		}
		#endregion
		#region ImGearIPTCMetadata.SpecialInstructions *********************************************
		/// <summary>
		/// Gets/sets the IPTC special instructions.
		/// </summary>
		public string SpecialInstructions
		{
			// Special instructions are a single free-text string.
			get
			{
				ImGearMetadataTree child;

				child = GetSubTree(2);
				if (child != null)
					return child.GetTagAsString(ImGearIPTCRecord2AppDatasetTags.SpecialInstructions);

				return null;
			}
			// Stored unchanged; no length limit is applied here.
			set
			{
				if (value != null)
					AddIPTCRecord(2);

				ImGearMetadataTree child = GetSubTree(2);
				if (child != null)
					child.SetTagAsString(ImGearMetadataFormats.IPTCApplicationRecord, ImGearIPTCRecord2AppDatasetTags.SpecialInstructions, value);
			}
		}
		#endregion
		#region ImGearIPTCMetadata.ActionAdvised ***************************************************
		/// <summary>
		/// Gets/sets the IPTC action advised
		/// </summary>
		public ImGearIPTCActionAdvised? ActionAdvised
		{
			// The stored text is turned into the enum by PTHConvertStringToActionAdvised, which
			// uses Convert.ToInt32, so non-numeric stored text throws a FormatException instead of
			// reading as null.
			get
			{
				ImGearMetadataTree child;

				child = GetSubTree(2);
				if (child != null)
					return PTHConvertStringToActionAdvised(child.GetTagAsString(ImGearIPTCRecord2AppDatasetTags.ActionAdvised));

				return null;
			}
			// Written as a number of at least two digits: a member with value 2 is stored as "02".
			set
			{
				if (value != null)
					AddIPTCRecord(2);

				ImGearMetadataTree child = GetSubTree(2);
				if (child != null)
					child.SetTagAsString(ImGearMetadataFormats.IPTCApplicationRecord, ImGearIPTCRecord2AppDatasetTags.ActionAdvised, PTHConvertActionAdvisedToString(value));
			}
		}
		#endregion
		#region ImGearIPTCMetadata.ReferenceService ************************************************
		/// <summary>
		/// Gets/sets the IPTC reference service.
		/// </summary>
		public string[]	ReferenceService
		{
			// Reference service, date and number are three separate string arrays, and this class
			// does not tie their elements together.
			get
			{
				ImGearMetadataTree child;

				child = GetSubTree(2);
				if (child != null)
					return child.GetTagAsStringArray(ImGearIPTCRecord2AppDatasetTags.ReferenceService);

				return null;
			}
			// The array is stored as given.
			set
			{
				if (value != null)
					AddIPTCRecord(2);

				ImGearMetadataTree child = GetSubTree(2);
				if (child != null)
					child.SetTagAsStringArray(ImGearMetadataFormats.IPTCApplicationRecord, ImGearIPTCRecord2AppDatasetTags.ReferenceService, value);
			}
		}
		#endregion
		#region ImGearIPTCMetadata.ReferenceDate ***************************************************
		/// <summary>
		/// Gets/sets the IPTC reference date.
		/// </summary>
		public string[]	ReferenceDate
		{
			// Reference dates are returned as raw text in an array.
			get
			{
				ImGearMetadataTree child;

				child = GetSubTree(2);
				if (child != null)
					return child.GetTagAsStringArray(ImGearIPTCRecord2AppDatasetTags.ReferenceDate);

				return null;
			}
			// No date parsing happens before storing the array.
			set
			{
				if (value != null)
					AddIPTCRecord(2);

				ImGearMetadataTree child = GetSubTree(2);
				if (child != null)
					child.SetTagAsStringArray(ImGearMetadataFormats.IPTCApplicationRecord, ImGearIPTCRecord2AppDatasetTags.ReferenceDate, value);
			}
		}
		#endregion
		#region ImGearIPTCMetadata.ReferenceNumber *************************************************
		/// <summary>
		/// Gets/sets the IPTC reference number.
		/// </summary>
		public string[]	ReferenceNumber
		{
			// Reference numbers are returned as strings, not parsed into numbers.
			get
			{
				ImGearMetadataTree child;

				child = GetSubTree(2);
				if (child != null)
					return child.GetTagAsStringArray(ImGearIPTCRecord2AppDatasetTags.ReferenceNumber);

				return null;
			}
			// The array is stored as given under record 2.
			set
			{
				if (value != null)
					AddIPTCRecord(2);

				ImGearMetadataTree child = GetSubTree(2);
				if (child != null)
					child.SetTagAsStringArray(ImGearMetadataFormats.IPTCApplicationRecord, ImGearIPTCRecord2AppDatasetTags.ReferenceNumber, value);
			}
		}
		#endregion
		#region ImGearIPTCMetadata.DateCreated *****************************************************
		/// <summary>
		/// Gets/sets the IPTC date created.
		/// </summary>
		public string DateCreated
		{
			// The creation date is raw text; no date type is built.
			get
			{
				ImGearMetadataTree child;

				child = GetSubTree(2);
				if (child != null)
					return child.GetTagAsString(ImGearIPTCRecord2AppDatasetTags.DateCreated);

				return null;
			}
			// Stored unchanged.
			set
			{
				if (value != null)
					AddIPTCRecord(2);

				ImGearMetadataTree child = GetSubTree(2);
				if (child != null)
					child.SetTagAsString(ImGearMetadataFormats.IPTCApplicationRecord, ImGearIPTCRecord2AppDatasetTags.DateCreated, value);
			}
		}
		#endregion
		#region ImGearIPTCMetadata.TimeCreated *****************************************************
		/// <summary>
		/// Gets/sets the IPTC time created.
		/// </summary>
		public string TimeCreated
		{
			// The creation time is raw text, set independently of DateCreated.
			get
			{
				ImGearMetadataTree child;

				child = GetSubTree(2);
				if (child != null)
					return child.GetTagAsString(ImGearIPTCRecord2AppDatasetTags.TimeCreated);

				return null;
			}
			// Written as given under record 2.
			set
			{
				if (value != null)
					AddIPTCRecord(2);

				ImGearMetadataTree child = GetSubTree(2);
				if (child != null)
					child.SetTagAsString(ImGearMetadataFormats.IPTCApplicationRecord, ImGearIPTCRecord2AppDatasetTags.TimeCreated, value);
			}
		}
		#endregion
		#region ImGearIPTCMetadata.DigitalCreationDate *********************************************
		/// <summary>
		/// Gets/sets the IPTC digital creation date.
		/// </summary>
		public string DigitalCreationDate
		{
			// The digital creation date is raw text.
			get
			{
				ImGearMetadataTree child;

				child = GetSubTree(2);
				if (child != null)
					return child.GetTagAsString(ImGearIPTCRecord2AppDatasetTags.DigitalCreationDate);

				return null;
			}
			// Stored unchanged under record 2.
			set
			{
				if (value != null)
					AddIPTCRecord(2);

				ImGearMetadataTree child = GetSubTree(2);
				if (child != null)
					child.SetTagAsString(ImGearMetadataFormats.IPTCApplicationRecord, ImGearIPTCRecord2AppDatasetTags.DigitalCreationDate, value);
			}
		}
		#endregion
		#region ImGearIPTCMetadata.DigitalCreationTime *********************************************
		/// <summary>
		/// Gets/sets the IPTC digital creation time.
		/// </summary>
		public string DigitalCreationTime
		{
			// The digital creation time is raw text.
			get
			{
				ImGearMetadataTree child;

				child = GetSubTree(2);
				if (child != null)
					return child.GetTagAsString(ImGearIPTCRecord2AppDatasetTags.DigitalCreationTime);

				return null;
			}
			// Written as given; DigitalCreationDate is not touched.
			set
			{
				if (value != null)
					AddIPTCRecord(2);

				ImGearMetadataTree child = GetSubTree(2);
				if (child != null)
					child.SetTagAsString(ImGearMetadataFormats.IPTCApplicationRecord, ImGearIPTCRecord2AppDatasetTags.DigitalCreationTime, value);
			}
		}
		#endregion
		#region ImGearIPTCMetadata.OriginatingProgram **********************************************
		/// <summary>
		/// Gets/sets the IPTC originating program.
		/// </summary>
		public string OriginatingProgram
		{
			// The originating program name is a single string.
			get
			{
				ImGearMetadataTree child;

				child = GetSubTree(2);
				if (child != null)
					return child.GetTagAsString(ImGearIPTCRecord2AppDatasetTags.OriginatingProgram);

				return null;
			}
			// Stored unchanged.
			set
			{
				if (value != null)
					AddIPTCRecord(2);

				ImGearMetadataTree child = GetSubTree(2);
				if (child != null)
					child.SetTagAsString(ImGearMetadataFormats.IPTCApplicationRecord, ImGearIPTCRecord2AppDatasetTags.OriginatingProgram, value);
			}
		}
		#endregion
		#region ImGearIPTCMetadata.ProgramVersion **************************************************
		/// <summary>
		/// Gets/sets the IPTC program version.
		/// </summary>
		public string ProgramVersion
		{
			// The program version is text, not a number, unlike the 16-bit record versions in this
			// class.
			get
			{
				ImGearMetadataTree child;

				child = GetSubTree(2);
				if (child != null)
					return child.GetTagAsString(ImGearIPTCRecord2AppDatasetTags.ProgramVersion);

				return null;
			}
			// Written as given under record 2.
			set
			{
				if (value != null)
					AddIPTCRecord(2);

				ImGearMetadataTree child = GetSubTree(2);
				if (child != null)
					child.SetTagAsString(ImGearMetadataFormats.IPTCApplicationRecord, ImGearIPTCRecord2AppDatasetTags.ProgramVersion, value);
			}
		}
		#endregion
		#region ImGearIPTCMetadata.ObjectCycle *****************************************************
		/// <summary>
		/// Gets/sets the IPTC object cycle.
		/// </summary>
		public ImGearIPTCObjectCycle? ObjectCycle
		{
			// PTHConvertStringToObjectCycle accepts a single character, so a stored "m" reads as
			// Morning and is later written back as "a".
			get
			{
				ImGearMetadataTree child;

				child = GetSubTree(2);
				if (child != null)
					return PTHConvertStringToObjectCycle(child.GetTagAsString(ImGearIPTCRecord2AppDatasetTags.ObjectCycle));

				return null;
			}
			// PTHConvertObjectCycleToString writes "a", "p" or "b"; an enum value outside those
			// three writes null.
			set
			{
				if (value != null)
					AddIPTCRecord(2);

				ImGearMetadataTree child = GetSubTree(2);
				if (child != null)
					child.SetTagAsString(ImGearMetadataFormats.IPTCApplicationRecord, ImGearIPTCRecord2AppDatasetTags.ObjectCycle, PTHConvertObjectCycleToString(value));
			}
		}
		#endregion
		#region ImGearIPTCMetadata.ByLine **********************************************************
		/// <summary>
		/// Gets/sets the IPTC by-line.
		/// </summary>
		public string[]	ByLine
		{
			// The property named ByLine reads the tag named BYLine as a string array.
			get
			{
				ImGearMetadataTree child;

				child = GetSubTree(2);
				if (child != null)
					return child.GetTagAsStringArray(ImGearIPTCRecord2AppDatasetTags.BYLine);

				return null;
			}
			// Written through the same BYLine tag as the getter.
			set
			{
				if (value != null)
					AddIPTCRecord(2);

				ImGearMetadataTree child = GetSubTree(2);
				if (child != null)
					child.SetTagAsStringArray(ImGearMetadataFormats.IPTCApplicationRecord, ImGearIPTCRecord2AppDatasetTags.BYLine, value);
			}
		}
		#endregion
		#region ImGearIPTCMetadata.ByLineTitle *****************************************************
		/// <summary>
		/// Gets/sets the IPTC by-line title.
		/// </summary>
		public string[] ByLineTitle
		{
			// Reads the tag named BYLineTitle as a string array.
			get
			{
				ImGearMetadataTree child;

				child = GetSubTree(2);
				if (child != null)
					return child.GetTagAsStringArray(ImGearIPTCRecord2AppDatasetTags.BYLineTitle);

				return null;
			}
			// Written through the BYLineTitle tag.
			set
			{
				if (value != null)
					AddIPTCRecord(2);

				ImGearMetadataTree child = GetSubTree(2);
				if (child != null)
					child.SetTagAsStringArray(ImGearMetadataFormats.IPTCApplicationRecord, ImGearIPTCRecord2AppDatasetTags.BYLineTitle, value);
			}
		}
		#endregion
		#region ImGearIPTCMetadata.City ************************************************************
		/// <summary>
		/// Gets/sets the IPTC city.
		/// </summary>
		public string City
		{
			// The city is a single text value.
			get
			{
				ImGearMetadataTree child;

				child = GetSubTree(2);
				if (child != null)
					return child.GetTagAsString(ImGearIPTCRecord2AppDatasetTags.City);

				return null;
			}
			// Stored unchanged under record 2.
			set
			{
				if (value != null)
					AddIPTCRecord(2);

				ImGearMetadataTree child = GetSubTree(2);
				if (child != null)
					child.SetTagAsString(ImGearMetadataFormats.IPTCApplicationRecord, ImGearIPTCRecord2AppDatasetTags.City, value);
			}
		}
		#endregion
		#region ImGearIPTCMetadata.Sublocation *****************************************************
		/// <summary>
		/// Gets/sets the IPTC sublocation.
		/// </summary>
		public string Sublocation
		{
			// The sublocation is a single text value.
			get
			{
				ImGearMetadataTree child;

				child = GetSubTree(2);
				if (child != null)
					return child.GetTagAsString(ImGearIPTCRecord2AppDatasetTags.Sublocation);

				return null;
			}
			// Stored unchanged under record 2.
			set
			{
				if (value != null)
					AddIPTCRecord(2);

				ImGearMetadataTree child = GetSubTree(2);
				if (child != null)
					child.SetTagAsString(ImGearMetadataFormats.IPTCApplicationRecord, ImGearIPTCRecord2AppDatasetTags.Sublocation, value);
			}
		}
		#endregion
		#region ImGearIPTCMetadata.ProvinceState ***************************************************
		/// <summary>
		/// Gets/sets the IPTC province or state.
		/// </summary>
		public string ProvinceState
		{
			// The province or state is a single text value.
			get
			{
				ImGearMetadataTree child;

				child = GetSubTree(2);
				if (child != null)
					return child.GetTagAsString(ImGearIPTCRecord2AppDatasetTags.ProvinceState);

				return null;
			}
			// Stored unchanged under record 2.
			set
			{
				if (value != null)
					AddIPTCRecord(2);

				ImGearMetadataTree child = GetSubTree(2);
				if (child != null)
					child.SetTagAsString(ImGearMetadataFormats.IPTCApplicationRecord, ImGearIPTCRecord2AppDatasetTags.ProvinceState, value);
			}
		}
		#endregion
		#region ImGearIPTCMetadata.CountryPrimaryLocationCode **************************************
		/// <summary>
		/// Gets/sets the IPTC country primary location code.
		/// </summary>
		public string[]	CountryPrimaryLocationCode
		{
			// The country code is read as an array even though the name sounds singular.
			get
			{
				ImGearMetadataTree child;

				child = GetSubTree(2);
				if (child != null)
					return child.GetTagAsStringArray(ImGearIPTCRecord2AppDatasetTags.CountryPrimaryLocationCode);

				return null;
			}
			// The array is stored as given.
			set
			{
				if (value != null)
					AddIPTCRecord(2);

				ImGearMetadataTree child = GetSubTree(2);
				if (child != null)
					child.SetTagAsStringArray(ImGearMetadataFormats.IPTCApplicationRecord, ImGearIPTCRecord2AppDatasetTags.CountryPrimaryLocationCode, value);
			}
		}
		#endregion
		#region ImGearIPTCMetadata.CountryPrimaryLocationName ***************************************
		/// <summary>
		/// Gets/sets the IPTC country primary location name(s).
		/// </summary>
		public string[]	CountryPrimaryLocationName
		{
			// Country names are an array separate from CountryPrimaryLocationCode.
			get
			{
				ImGearMetadataTree child;

				child = GetSubTree(2);
				if (child != null)
					return child.GetTagAsStringArray(ImGearIPTCRecord2AppDatasetTags.CountryPrimaryLocationName);

				return null;
			}
			// Written independently of the code array.
			set
			{
				if (value != null)
					AddIPTCRecord(2);

				ImGearMetadataTree child = GetSubTree(2);
				if (child != null)
					child.SetTagAsStringArray(ImGearMetadataFormats.IPTCApplicationRecord, ImGearIPTCRecord2AppDatasetTags.CountryPrimaryLocationName, value);
			}
		}
		#endregion
		#region ImGearIPTCMetadata.OriginalTransmissionReference ***********************************
		/// <summary>
		/// Gets/sets the IPTC original transmission reference.
		/// </summary>
		public string OriginalTransmissionReference
		{
			// The original transmission reference is a single string.
			get
			{
				ImGearMetadataTree child;

				child = GetSubTree(2);
				if (child != null)
					return child.GetTagAsString(ImGearIPTCRecord2AppDatasetTags.OriginalTransmissionReference);

				return null;
			}
			// Stored unchanged under record 2.
			set
			{
				if (value != null)
					AddIPTCRecord(2);

				ImGearMetadataTree child = GetSubTree(2);
				if (child != null)
					child.SetTagAsString(ImGearMetadataFormats.IPTCApplicationRecord, ImGearIPTCRecord2AppDatasetTags.OriginalTransmissionReference, value);
			}
		}
		#endregion
		#region ImGearIPTCMetadata.Headline ********************************************************
		/// <summary>
		/// Gets/sets the IPTC headline.
		/// </summary>
		public string Headline
		{
			// The headline is a single string.
			get
			{
				ImGearMetadataTree child;

				child = GetSubTree(2);
				if (child != null)
					return child.GetTagAsString(ImGearIPTCRecord2AppDatasetTags.Headline);

				return null;
			}
			// Stored unchanged under record 2.
			set
			{
				if (value != null)
					AddIPTCRecord(2);

				ImGearMetadataTree child = GetSubTree(2);
				if (child != null)
					child.SetTagAsString(ImGearMetadataFormats.IPTCApplicationRecord, ImGearIPTCRecord2AppDatasetTags.Headline, value);
			}
		}
		#endregion
		#region ImGearIPTCMetadata.Credit **********************************************************
		/// <summary>
		/// Gets/sets the IPTC credit.
		/// </summary>
		public string Credit
		{
			// The credit is a single string.
			get
			{
				ImGearMetadataTree child;

				child = GetSubTree(2);
				if (child != null)
					return child.GetTagAsString(ImGearIPTCRecord2AppDatasetTags.Credit);

				return null;
			}
			// Stored unchanged under record 2.
			set
			{
				if (value != null)
					AddIPTCRecord(2);

				ImGearMetadataTree child = GetSubTree(2);
				if (child != null)
					child.SetTagAsString(ImGearMetadataFormats.IPTCApplicationRecord, ImGearIPTCRecord2AppDatasetTags.Credit, value);
			}
		}
		#endregion
		#region ImGearIPTCMetadata.Source **********************************************************
		/// <summary>
		/// Gets/sets the IPTC source.
		/// </summary>
		public string Source
		{
			// The source is a single string.
			get
			{
				ImGearMetadataTree child;

				child = GetSubTree(2);
				if (child != null)
					return child.GetTagAsString(ImGearIPTCRecord2AppDatasetTags.Source);

				return null;
			}
			// Stored unchanged under record 2.
			set
			{
				if (value != null)
					AddIPTCRecord(2);

				ImGearMetadataTree child = GetSubTree(2);
				if (child != null)
					child.SetTagAsString(ImGearMetadataFormats.IPTCApplicationRecord, ImGearIPTCRecord2AppDatasetTags.Source, value);
			}
		}
		#endregion
		#region ImGearIPTCMetadata.CopyrightNotice *************************************************
		/// <summary>
		/// Gets/sets the IPTC copyright notice.
		/// </summary>
		public string CopyrightNotice
		{
			get
			{
				ImGearMetadataTree child;

				child = GetSubTree(2);
				if (child != null)
					return child.GetTagAsString(ImGearIPTCRecord2AppDatasetTags.CopyrightNotice);

				return null;
			}
			// Stored unchanged under record 2.
			set
			{
				if (value != null)
					AddIPTCRecord(2);

				ImGearMetadataTree child = GetSubTree(2);
				if (child != null)
					child.SetTagAsString(ImGearMetadataFormats.IPTCApplicationRecord, ImGearIPTCRecord2AppDatasetTags.CopyrightNotice, value);
			}
		}
		#endregion
		#region ImGearIPTCMetadata.Contact *********************************************************
		/// <summary>
		/// Gets/sets the IPTC contact.
		/// </summary>
		public string[]	Contact
		{
			// Contact is read as a string array with one entry per value.
			get
			{
				ImGearMetadataTree child;

				child = GetSubTree(2);
				if (child != null)
					return child.GetTagAsStringArray(ImGearIPTCRecord2AppDatasetTags.Contact);

				return null;
			}
			// The array is stored as given.
			set
			{
				if (value != null)
					AddIPTCRecord(2);

				ImGearMetadataTree child = GetSubTree(2);
				if (child != null)
					child.SetTagAsStringArray(ImGearMetadataFormats.IPTCApplicationRecord, ImGearIPTCRecord2AppDatasetTags.Contact, value);
			}
		}
		#endregion
		#region ImGearIPTCMetadata.Caption_Abstract ************************************************
		/// <summary>
		/// Gets/sets the IPTC caption/abstract.
		/// </summary>
		public string Caption_Abstract
		{
			// Reads the tag named CaptionAbstract for the property named Caption_Abstract.
			get
			{
				ImGearMetadataTree child;

				child = GetSubTree(2);
				if (child != null)
					return child.GetTagAsString(ImGearIPTCRecord2AppDatasetTags.CaptionAbstract);

				return null;
			}
			// Written through the CaptionAbstract tag.
			set
			{
				if (value != null)
					AddIPTCRecord(2);

				ImGearMetadataTree child = GetSubTree(2);
				if (child != null)
					child.SetTagAsString(ImGearMetadataFormats.IPTCApplicationRecord, ImGearIPTCRecord2AppDatasetTags.CaptionAbstract, value);
			}
		}
		#endregion
		#region ImGearIPTCMetadata.Writer_Editor ***************************************************
		/// <summary>
		/// Gets/sets the IPTC writer/editor.
		/// </summary>
		public string[]	Writer_Editor
		{
			// Reads the tag named WriterEditor as a string array.
			get
			{
				ImGearMetadataTree child;

				child = GetSubTree(2);
				if (child != null)
					return child.GetTagAsStringArray(ImGearIPTCRecord2AppDatasetTags.WriterEditor);

				return null;
			}
			// Written through the WriterEditor tag.
			set
			{
				if (value != null)
					AddIPTCRecord(2);

				ImGearMetadataTree child = GetSubTree(2);
				if (child != null)
					child.SetTagAsStringArray(ImGearMetadataFormats.IPTCApplicationRecord, ImGearIPTCRecord2AppDatasetTags.WriterEditor, value);
			}
		}
		#endregion
		#region ImGearIPTCMetadata.RasterizedCaption ***********************************************
		/// <summary>
		/// Gets/sets the IPTC rasterized caption.
		/// </summary>
		public byte[] RasterizedCaption
		{
			// The rasterized caption is binary, so it is read as raw bytes with no text
			// conversion.
			get
			{
				ImGearMetadataTree child;

				child = GetSubTree(2);
				if (child != null)
					return child.GetTagAsBytes(ImGearIPTCRecord2AppDatasetTags.RasterizedCaption);

				return null;
			}
			// The byte array is handed to SetTagAsBytes as given.
			set
			{
				if (value != null)
					AddIPTCRecord(2);

				ImGearMetadataTree child = GetSubTree(2);
				if (child != null)
					child.SetTagAsBytes(ImGearMetadataFormats.IPTCApplicationRecord, ImGearIPTCRecord2AppDatasetTags.RasterizedCaption, value);
			}
		}
		#endregion
		#region ImGearIPTCMetadata.ImageType *******************************************************
		/// <summary>
		/// Gets/sets the IPTC image type.
		/// </summary>
		public ImGearIPTCImageType?		ImageType
		{
			// The image type is a two-character code that PTHConvertStringToImageType splits into
			// a component number and a colour mode; text it does not accept reads as null.
			get
			{
				ImGearMetadataTree child;

				child = GetSubTree(2);
				if (child != null)
					return PTHConvertStringToImageType(child.GetTagAsString(ImGearIPTCRecord2AppDatasetTags.ImageType));

				return null;
			}
			// PTHConvertImageTypeToString writes the component number followed by the colour
			// letter; component 1 with FullColourCompositeFrameSequential gives "1F".
			set
			{
				if (value != null)
					AddIPTCRecord(2);

				ImGearMetadataTree child = GetSubTree(2);
				if (child != null)
					child.SetTagAsString(ImGearMetadataFormats.IPTCApplicationRecord, ImGearIPTCRecord2AppDatasetTags.ImageType, PTHConvertImageTypeToString(value));
			}
		}
		#endregion
		#region ImGearIPTCMetadata.ImageOrientation ************************************************
		/// <summary>
		/// Gets/sets the IPTC image orientation.
		/// </summary>
		public ImGearIPTCImageOrientation? ImageOrientation
		{
			// Only the first character of the stored text is used, and it must be L, P or S.
			get
			{
				ImGearMetadataTree child;

				child = GetSubTree(2);
				if (child != null)
					return PTHConvertStringToImageOrientation(child.GetTagAsString(ImGearIPTCRecord2AppDatasetTags.ImageOrientation));

				return null;
			}
			// Written as one letter; an enum value other than Landscape, Portrait or Square writes
			// null.
			set
			{
				if (value != null)
					AddIPTCRecord(2);

				ImGearMetadataTree child = GetSubTree(2);
				if (child != null)
					child.SetTagAsString(ImGearMetadataFormats.IPTCApplicationRecord, ImGearIPTCRecord2AppDatasetTags.ImageOrientation, PTHConvertImageOrientationToString(value));
			}
		}
		#endregion
		#region ImGearIPTCMetadata.LanguageIdentifier **********************************************
		/// <summary>
		/// Gets/sets the IPTC language identifier.
		/// </summary>
		public string LanguageIdentifier
		{
			// The language identifier is a single string, returned unchanged.
			get
			{
				ImGearMetadataTree child;

				child = GetSubTree(2);
				if (child != null)
					return child.GetTagAsString(ImGearIPTCRecord2AppDatasetTags.LanguageIdentifier);

				return null;
			}
			// Stored unchanged under record 2.
			set
			{
				if (value != null)
					AddIPTCRecord(2);

				ImGearMetadataTree child = GetSubTree(2);
				if (child != null)
					child.SetTagAsString(ImGearMetadataFormats.IPTCApplicationRecord, ImGearIPTCRecord2AppDatasetTags.LanguageIdentifier, value);
			}
		}
		#endregion
		#region ImGearIPTCMetadata.AudioType *******************************************************
		/// <summary>
		/// Gets/sets the IPTC audio type.
		/// </summary>
		public ImGearIPTCAudioType?	AudioType
		{
			// The audio type is parsed by PTHConvertStringToAudioType into a channel mode and a
			// content type; text that fails its checks reads as null.
			get
			{
				ImGearMetadataTree child;

				child = GetSubTree(2);
				if (child != null)
					return PTHConvertStringToAudioType(child.GetTagAsString(ImGearIPTCRecord2AppDatasetTags.AudioType));

				return null;
			}
			// Written as the channel-mode number followed by the content letter; channel mode 1
			// with Wrap gives "1W".
			set
			{
				if (value != null)
					AddIPTCRecord(2);

				ImGearMetadataTree child = GetSubTree(2);
				if (child != null)
					child.SetTagAsString(ImGearMetadataFormats.IPTCApplicationRecord, ImGearIPTCRecord2AppDatasetTags.AudioType, PTHConvertAudioTypeToString(value));
			}
		}
		#endregion
		#region ImGearIPTCMetadata.AudioSamplingRate ***********************************************
		/// <summary>
		/// Gets/sets the IPTC audio sampling rate.
		/// </summary>
		public string AudioSamplingRate
		{
			// The sampling rate is kept as text and not converted to a number.
			get
			{
				ImGearMetadataTree child;

				child = GetSubTree(2);
				if (child != null)
					return child.GetTagAsString(ImGearIPTCRecord2AppDatasetTags.AudioSamplingRate);

				return null;
			}
			// Stored unchanged under record 2.
			set
			{
				if (value != null)
					AddIPTCRecord(2);

				ImGearMetadataTree child = GetSubTree(2);
				if (child != null)
					child.SetTagAsString(ImGearMetadataFormats.IPTCApplicationRecord, ImGearIPTCRecord2AppDatasetTags.AudioSamplingRate, value);
			}
		}
		#endregion
		#region ImGearIPTCMetadata.AudioSamplingResolution *****************************************
		/// <summary>
		/// Gets/sets the IPTC audio sampling resolution.
		/// </summary>
		public string AudioSamplingResolution
		{
			// The sampling resolution is text.
			get
			{
				ImGearMetadataTree child;

				child = GetSubTree(2);
				if (child != null)
					return child.GetTagAsString(ImGearIPTCRecord2AppDatasetTags.AudioSamplingResolution);

				return null;
			}
			// Stored unchanged under record 2.
			set
			{
				if (value != null)
					AddIPTCRecord(2);

				ImGearMetadataTree child = GetSubTree(2);
				if (child != null)
					child.SetTagAsString(ImGearMetadataFormats.IPTCApplicationRecord, ImGearIPTCRecord2AppDatasetTags.AudioSamplingResolution, value);
			}
		}
		#endregion
		#region ImGearIPTCMetadata.AudioDuration ***************************************************
		/// <summary>
		/// Gets/sets the IPTC audio duration.
		/// </summary>
		public string AudioDuration
		{
			// The duration is text; no time parsing happens.
			get
			{
				ImGearMetadataTree child;

				child = GetSubTree(2);
				if (child != null)
					return child.GetTagAsString(ImGearIPTCRecord2AppDatasetTags.AudioDuration);

				return null;
			}
			// Stored unchanged under record 2.
			set
			{
				if (value != null)
					AddIPTCRecord(2);

				ImGearMetadataTree child = GetSubTree(2);
				if (child != null)
					child.SetTagAsString(ImGearMetadataFormats.IPTCApplicationRecord, ImGearIPTCRecord2AppDatasetTags.AudioDuration, value);
			}
		}
		#endregion
		#region ImGearIPTCMetadata.AudioOutcue *****************************************************
		/// <summary>
		/// Gets/sets the IPTC audio outcue.
		/// </summary>
		public string AudioOutcue
		{
			// The outcue is text.
			get
			{
				ImGearMetadataTree child;

				child = GetSubTree(2);
				if (child != null)
					return child.GetTagAsString(ImGearIPTCRecord2AppDatasetTags.AudioOutcue);

				return null;
			}
			// Stored unchanged under record 2.
			set
			{
				if (value != null)
					AddIPTCRecord(2);

				ImGearMetadataTree child = GetSubTree(2);
				if (child != null)
					child.SetTagAsString(ImGearMetadataFormats.IPTCApplicationRecord, ImGearIPTCRecord2AppDatasetTags.AudioOutcue, value);
			}
		}
		#endregion
		#region ImGearIPTCMetadata.ObjectDataPreviewFileFormat *************************************
		/// <summary>
		/// Gets/sets the IPTC object data preview file format.
		/// If it is set, value must be one of the elements of the ImGearIPTCFileFormatID enumeration.
		/// </summary>
		public ImGearIPTCFileFormatID?	ObjectDataPreviewFileFormat
		{
			// Same 16-bit enum handling as FileFormat, but the dataset lives in record 2.
			get
			{
				ImGearMetadataTree child;

				child = GetSubTree(2);
				if (child != null)
				{
					ushort? val = PTHGetValue16( child.GetTag(ImGearIPTCRecord2AppDatasetTags.ObjectDataPreviewFileFormat) );
					if (val == null)
						return null;
					// Any stored ushort is cast without checking that it names a member.
					return (ImGearIPTCFileFormatID)val;
				}

				return null;
			}
			// The rule in the summary is not checked; the enum's number is stored as a one-element
			// ushort array.
			set
			{
				if (value != null)
					AddIPTCRecord(2);

				ImGearMetadataTree child = GetSubTree(2);
				if (child != null)
					child.SetTag(ImGearMetadataFormats.IPTCApplicationRecord, ImGearIPTCRecord2AppDatasetTags.ObjectDataPreviewFileFormat, PTHConvertValueToU16Array( value == null ? null : (ushort?)value ));
			}
		}
		#endregion
		#region ImGearIPTCMetadata.ObjectDataPreviewFileFormatVersion ******************************
		/// <summary>
		/// Gets/sets the IPTC object data preview file format version.
		/// If it is set, value must be a 16-bit unsigned integer
		/// </summary>
		public ushort?	ObjectDataPreviewFileFormatVersion
		{
			// A 16-bit version taken from the first ushort element.
			get
			{
				ImGearMetadataTree child;

				child = GetSubTree(2);
				if (child != null)
					return PTHGetValue16( child.GetTag(ImGearIPTCRecord2AppDatasetTags.ObjectDataPreviewFileFormatVersion) );

				return null;
			}
			// Stored as a one-element ushort array under record 2.
			set
			{
				ImGearMetadataTree child;

				if (value != null)
					AddIPTCRecord(2);

				child = GetSubTree(2);
				if (child != null)
					child.SetTag(ImGearMetadataFormats.IPTCApplicationRecord, ImGearIPTCRecord2AppDatasetTags.ObjectDataPreviewFileFormatVersion, PTHConvertValueToU16Array(value));
			}
		}
		#endregion
		#region ImGearIPTCMetadata.ObjectDataPreviewData *******************************************
		/// <summary>
		/// Gets/sets the IPTC object data preview data.
		/// </summary>
		public byte[] ObjectDataPreviewData
		{
			// The preview data is binary and is read as raw bytes.
			get
			{
				ImGearMetadataTree child;

				child = GetSubTree(2);
				if (child != null)
					return child.GetTagAsBytes(ImGearIPTCRecord2AppDatasetTags.ObjectDataPreviewData);

				return null;
			}
			// The bytes are stored as given.
			set
			{
				if (value != null)
					AddIPTCRecord(2);

				ImGearMetadataTree child = GetSubTree(2);
				if (child != null)
					child.SetTagAsBytes(ImGearMetadataFormats.IPTCApplicationRecord, ImGearIPTCRecord2AppDatasetTags.ObjectDataPreviewData, value);
			}
		}
		#endregion
		#region ImGearIPTCMetadata.Record3Version **************************************************
		/// <summary>
		/// Gets/sets the IPTC record 3 version.
		/// </summary>
		public ushort?	Record3Version
		{
			// Record 3 holds the datasets of ImGearIPTCRecord3PhotoDatasetTags; its version is a
			// 16-bit value like the other record versions.
			get
			{
				ImGearMetadataTree child;

				child = GetSubTree(3);
				if (child != null)
					return PTHGetValue16( child.GetTag(ImGearIPTCRecord3PhotoDatasetTags.Record3Version) );

				return null;
			}
			// A non-null version creates record 3 if needed, without touching records 1 or 2.
			set
			{
				ImGearMetadataTree child;

				if (value != null)
					AddIPTCRecord(3);

				child = GetSubTree(3);
				if (child != null)
					child.SetTag(ImGearMetadataFormats.IPTCPhotoRecord, ImGearIPTCRecord3PhotoDatasetTags.Record3Version, PTHConvertValueToU16Array(value));
			}
		}
		#endregion
		#region ImGearIPTCMetadata.PictureNumber ***************************************************
		/// <summary>
		/// Gets/sets the IPTC picture number.
		/// </summary>
		public ImGearIPTCPictureNumber? PictureNumber
		{
			// The picture number is stored as bytes and parsed by
			// PTHConvertByteArrayToPictureNumber; fewer than 16 bytes read as null.
			get
			{
				ImGearMetadataTree child;

				child = GetSubTree(3);
				if (child != null)
					return PTHConvertByteArrayToPictureNumber(child.GetTagAsBytes(ImGearIPTCRecord3PhotoDatasetTags.PictureNumber));

				return null;
			}
			// PTHConvertPictureNumberToByteArray encodes the three parts as ImGearXAlpha.CP850
			// text before they are stored.
			set
			{
				if (value != null)
					AddIPTCRecord(3);

				ImGearMetadataTree child = GetSubTree(3);
				if (child != null)
					child.SetTagAsBytes(ImGearMetadataFormats.IPTCPhotoRecord, ImGearIPTCRecord3PhotoDatasetTags.PictureNumber, PTHConvertPictureNumberToByteArray(value));
			}
		}
		#endregion
		#region ImGearIPTCMetadata.PixelsPerLine ***************************************************
		/// <summary>
		/// Gets/sets the IPTC pixels per line.
		/// </summary>
		public ushort?	PixelsPerLine
		{
			// Pixel counts in record 3 are 16-bit values taken from the first ushort element.
			get
			{
				ImGearMetadataTree child;

				child = GetSubTree(3);
				if (child != null)
					return PTHGetValue16( child.GetTag(ImGearIPTCRecord3PhotoDatasetTags.PixelsPerLine) );

				return null;
			}
			// Stored as a one-element ushort array.
			set
			{
				ImGearMetadataTree child;

				if (value != null)
					AddIPTCRecord(3);

				child = GetSubTree(3);
				if (child != null)
					child.SetTag(ImGearMetadataFormats.IPTCPhotoRecord, ImGearIPTCRecord3PhotoDatasetTags.PixelsPerLine, PTHConvertValueToU16Array(value));
			}
		}
		#endregion
		#region ImGearIPTCMetadata.NumberOfLines ***************************************************
		/// <summary>
		/// Gets/sets the IPTC number of lines.
		/// </summary>
		public ushort?	NumberOfLines
		{
			// The number of lines is a 16-bit value.
			get
			{
				ImGearMetadataTree child;

				child = GetSubTree(3);
				if (child != null)
					return PTHGetValue16( child.GetTag(ImGearIPTCRecord3PhotoDatasetTags.NumberOfLines) );

				return null;
			}
			// Stored as a one-element ushort array under record 3.
			set
			{
				ImGearMetadataTree child;

				if (value != null)
					AddIPTCRecord(3);

				child = GetSubTree(3);
				if (child != null)
					child.SetTag(ImGearMetadataFormats.IPTCPhotoRecord, ImGearIPTCRecord3PhotoDatasetTags.NumberOfLines, PTHConvertValueToU16Array(value));
			}
		}
		#endregion
		#region ImGearIPTCMetadata.PixelSizeInScanningDirection ************************************
		/// <summary>
		/// Gets/sets the IPTC pixel size in scanning direction.
		/// </summary>
		public ushort?	PixelSizeInScanningDirection
		{
			// The pixel size in the scanning direction is a 16-bit value.
			get
			{
				ImGearMetadataTree child;

				child = GetSubTree(3);
				if (child != null)
					return PTHGetValue16( child.GetTag(ImGearIPTCRecord3PhotoDatasetTags.PixelSizeInScanningDirection) );

				return null;
			}
			// Stored as a one-element ushort array.
			set
			{
				ImGearMetadataTree child;

				if (value != null)
					AddIPTCRecord(3);

				child = GetSubTree(3);
				if (child != null)
					child.SetTag(ImGearMetadataFormats.IPTCPhotoRecord, ImGearIPTCRecord3PhotoDatasetTags.PixelSizeInScanningDirection, PTHConvertValueToU16Array(value));
			}
		}
		#endregion
		#region ImGearIPTCMetadata.PixelSizePerpendicularToScanningDirection ***********************
		/// <summary>
		/// Gets/sets the IPTC pixel size perpendicular to scanning direction.
		/// </summary>
		public ushort?	PixelSizePerpendicularToScanningDirection
		{
			// The perpendicular pixel size is a 16-bit value, stored separately from the size in
			// the scanning direction.
			get
			{
				ImGearMetadataTree child;

				child = GetSubTree(3);
				if (child != null)
					return PTHGetValue16( child.GetTag(ImGearIPTCRecord3PhotoDatasetTags.PixelSizePerpendicularToScanningDirection) );

				return null;
			}
			// Stored as a one-element ushort array.
			set
			{
				ImGearMetadataTree child;

				if (value != null)
					AddIPTCRecord(3);

				child = GetSubTree(3);
				if (child != null)
					child.SetTag(ImGearMetadataFormats.IPTCPhotoRecord, ImGearIPTCRecord3PhotoDatasetTags.PixelSizePerpendicularToScanningDirection, PTHConvertValueToU16Array(value));
			}
		}
		#endregion
		#region ImGearIPTCMetadata.SupplementType **************************************************
		/// <summary>
		/// Gets/sets the IPTC supplement type.
		/// </summary>
		public ImGearIPTCSupplementType?	SupplementType
		{
			// The supplement type is stored as raw bytes, not as a ushort array like the 16-bit
			// datasets.
			get
			{
				ImGearMetadataTree child;

				child = GetSubTree(3);
				if (child != null)
				{
					// PTHGetValue8 takes only the first byte, so extra bytes are ignored and an
					// empty array reads as null.
					byte? val = PTHGetValue8( child.GetTagAsBytes(ImGearIPTCRecord3PhotoDatasetTags.SupplementType) );
					if (val == null)
						return null;
					// The byte is cast without checking that it names a member.
					return (ImGearIPTCSupplementType)val;
				}

				return null;
			}
			set
			{
				if (value != null)
					AddIPTCRecord(3);

				ImGearMetadataTree child = GetSubTree(3);
				// The enum goes through byte? so that null stays null and a set value becomes a
				// one-byte array.
				if (child != null)
					child.SetTagAsBytes(ImGearMetadataFormats.IPTCPhotoRecord, ImGearIPTCRecord3PhotoDatasetTags.SupplementType, PTHConvertValueToU8Array( value == null ? null : (byte?)value ));
			}
		}
		#endregion
		#region ImGearIPTCMetadata.ColourRepresentation ********************************************
		/// <summary>
		/// Gets/sets the IPTC colour representation.
		/// </summary>
		public ImGearIPTCColourRepresentation? ColourRepresentation
		{
			// The colour representation is two bytes checked against a fixed table by
			// PTHConvertByteArrayToColourRepresentation.
			get
			{
				ImGearMetadataTree child;

				child = GetSubTree(3);
				if (child != null)
					return PTHConvertByteArrayToColourRepresentation(child.GetTagAsBytes(ImGearIPTCRecord3PhotoDatasetTags.ColourRepresentation));

				return null;
			}
			// Written as two bytes without the table check used on read, so a pair written here
			// can read back as null.
			set
			{
				if (value != null)
					AddIPTCRecord(3);

				ImGearMetadataTree child = GetSubTree(3);
				if (child != null)
					child.SetTagAsBytes(ImGearMetadataFormats.IPTCPhotoRecord, ImGearIPTCRecord3PhotoDatasetTags.ColourRepresentation, PTHConvertColourRepresentationToByteArray(value));
			}
		}
		#endregion
		#region ImGearIPTCMetadata.InterchangeColourSpace ******************************************
		/// <summary>
		/// Gets/sets the IPTC interchange colour space.
		/// </summary>
		public ImGearIPTCInterchangeColourSpace? InterchangeColourSpace
		{
			// The interchange colour space is one byte, the first of the stored array, handled
			// like SupplementType.
			get
			{
				ImGearMetadataTree child;

				child = GetSubTree(3);
				if (child != null)
				{
					byte? val = PTHGetValue8( child.GetTagAsBytes(ImGearIPTCRecord3PhotoDatasetTags.InterchangeColourSpace) );
					if (val == null)
						return null;
					// The byte is cast to the enum without a range check.
					return (ImGearIPTCInterchangeColourSpace)val;
				}

				return null;
			}
			// Stored as a one-byte array through PTHConvertValueToU8Array.
			set
			{
				if (value != null)
					AddIPTCRecord(3);

				ImGearMetadataTree child = GetSubTree(3);
				if (child != null)
					child.SetTagAsBytes(ImGearMetadataFormats.IPTCPhotoRecord, ImGearIPTCRecord3PhotoDatasetTags.InterchangeColourSpace, PTHConvertValueToU8Array( value == null ? null : (byte?)value ));
			}
		}
		#endregion
		#region ImGearIPTCMetadata.ColourSequence **************************************************
		/// <summary>
		/// Gets/sets the IPTC colour sequence.
		/// </summary>
		public byte[] ColourSequence
		{
			// The colour sequence is returned as raw bytes.
			get
			{
				ImGearMetadataTree child;

				child = GetSubTree(3);
				if (child != null)
					return child.GetTagAsBytes(ImGearIPTCRecord3PhotoDatasetTags.ColourSequence);

				return null;
			}
			// The bytes are stored as given.
			set
			{
				if (value != null)
					AddIPTCRecord(3);

				ImGearMetadataTree child = GetSubTree(3);
				if (child != null)
					child.SetTagAsBytes(ImGearMetadataFormats.IPTCPhotoRecord, ImGearIPTCRecord3PhotoDatasetTags.ColourSequence, value);
			}
		}
		#endregion
		#region ImGearIPTCMetadata.ICCInputColourProfile *******************************************
		/// <summary>
		/// Gets/sets the IPTC ICC input colour profile.
		/// </summary>
		public byte[] ICCInputColourProfile
		{
			// The ICC profile is kept as an opaque byte array; no profile parsing happens here.
			get
			{
				ImGearMetadataTree child;

				child = GetSubTree(3);
				if (child != null)
					return child.GetTagAsBytes(ImGearIPTCRecord3PhotoDatasetTags.ICCInputColourProfile);

				return null;
			}
			// The profile bytes are stored unchanged.
			set
			{
				if (value != null)
					AddIPTCRecord(3);

				ImGearMetadataTree child = GetSubTree(3);
				if (child != null)
					child.SetTagAsBytes(ImGearMetadataFormats.IPTCPhotoRecord, ImGearIPTCRecord3PhotoDatasetTags.ICCInputColourProfile, value);
			}
		}
		#endregion
		#region ImGearIPTCMetadata.ColourCalibrationMatrixTable ************************************
		/// <summary>
		/// Gets/sets the IPTC colour calibration matrix table.
		/// </summary>
		public byte[] ColourCalibrationMatrixTable
		{
			// The calibration matrix table is read as raw bytes.
			get
			{
				ImGearMetadataTree child;

				child = GetSubTree(3);
				if (child != null)
					return child.GetTagAsBytes(ImGearIPTCRecord3PhotoDatasetTags.ColourCalibrationMatrixTable);

				return null;
			}
			// Stored unchanged under record 3.
			set
			{
				if (value != null)
					AddIPTCRecord(3);

				ImGearMetadataTree child = GetSubTree(3);
				if (child != null)
					child.SetTagAsBytes(ImGearMetadataFormats.IPTCPhotoRecord, ImGearIPTCRecord3PhotoDatasetTags.ColourCalibrationMatrixTable, value);
			}
		}
		#endregion
		#region ImGearIPTCMetadata.LookupTable *****************************************************
		/// <summary>
		/// Gets/sets the IPTC lookup table.
		/// </summary>
		public byte[] LookupTable
		{
			// The lookup table is read as raw bytes.
			get
			{
				ImGearMetadataTree child;

				child = GetSubTree(3);
				if (child != null)
					return child.GetTagAsBytes(ImGearIPTCRecord3PhotoDatasetTags.LookupTable);

				return null;
			}
			// Stored unchanged under record 3.
			set
			{
				if (value != null)
					AddIPTCRecord(3);

				ImGearMetadataTree child = GetSubTree(3);
				if (child != null)
					child.SetTagAsBytes(ImGearMetadataFormats.IPTCPhotoRecord, ImGearIPTCRecord3PhotoDatasetTags.LookupTable, value);
			}
		}
		#endregion
		#region ImGearIPTCMetadata.NumberOfIndexEntries *******************************************
		/// <summary>
		/// Gets/sets the IPTC number of index entries.
		/// </summary>
		public ushort?	NumberOfIndexEntries
		{
			// The index entry count is a 16-bit value.
			get
			{
				ImGearMetadataTree child;

				child = GetSubTree(3);
				if (child != null)
					return PTHGetValue16( child.GetTag(ImGearIPTCRecord3PhotoDatasetTags.NumberOfIndexEntries) );

				return null;
			}
			// Stored as a one-element ushort array.
			set
			{
				ImGearMetadataTree child;

				if (value != null)
					AddIPTCRecord(3);

				child = GetSubTree(3);
				if (child != null)
					child.SetTag(ImGearMetadataFormats.IPTCPhotoRecord, ImGearIPTCRecord3PhotoDatasetTags.NumberOfIndexEntries, PTHConvertValueToU16Array(value));
			}
		}
		#endregion
		#region ImGearIPTCMetadata.ColourPalette ***************************************************
		/// <summary>
		/// Gets/sets the IPTC colour palette.
		/// </summary>
		public byte[] ColourPalette
		{
			// The palette is read as raw bytes.
			get
			{
				ImGearMetadataTree child;

				child = GetSubTree(3);
				if (child != null)
					return child.GetTagAsBytes(ImGearIPTCRecord3PhotoDatasetTags.ColourPalette);

				return null;
			}
			// Stored unchanged under record 3.
			set
			{
				if (value != null)
					AddIPTCRecord(3);

				ImGearMetadataTree child = GetSubTree(3);
				if (child != null)
					child.SetTagAsBytes(ImGearMetadataFormats.IPTCPhotoRecord, ImGearIPTCRecord3PhotoDatasetTags.ColourPalette, value);
			}
		}
		#endregion
		#region ImGearIPTCMetadata.NumberOfBitsPerSample *******************************************
		/// <summary>
		/// Gets/sets the IPTC number of bits per sample.
		/// </summary>
		public byte? NumberOfBitsPerSample
		{
			// Bits per sample is a single byte, the first of the stored array.
			get
			{
				ImGearMetadataTree child;

				child = GetSubTree(3);
				if (child != null)
					return PTHGetValue8( child.GetTagAsBytes(ImGearIPTCRecord3PhotoDatasetTags.NumberOfBitsPerSample) );

				return null;
			}
			// Stored as a one-byte array, so 8 becomes {8}.
			set
			{
				ImGearMetadataTree child;

				if (value != null)
					AddIPTCRecord(3);

				child = GetSubTree(3);
				if (child != null)
					child.SetTagAsBytes(ImGearMetadataFormats.IPTCPhotoRecord, ImGearIPTCRecord3PhotoDatasetTags.NumberOfBitsPerSample, PTHConvertValueToU8Array(value));
			}
		}
		#endregion
		#region ImGearIPTCMetadata.SamplingStructure ***********************************************
		/// <summary>
		/// Gets/sets the IPTC sampling structure.
		/// </summary>
		public ImGearIPTCSamplingStructure?	SamplingStructure
		{
			// The sampling structure is the first stored byte, cast to the enum.
			get
			{
				ImGearMetadataTree child;

				child = GetSubTree(3);
				if (child != null)
				{
					byte? val = PTHGetValue8( child.GetTagAsBytes(ImGearIPTCRecord3PhotoDatasetTags.SamplingStructure) );
					if (val == null)
						return null;
					return (ImGearIPTCSamplingStructure)val;
				}

				return null;
			}
			// Stored as a one-byte array; null stays null.
			set
			{
				if (value != null)
					AddIPTCRecord(3);

				ImGearMetadataTree child = GetSubTree(3);
				if (child != null)
					child.SetTagAsBytes(ImGearMetadataFormats.IPTCPhotoRecord, ImGearIPTCRecord3PhotoDatasetTags.SamplingStructure, PTHConvertValueToU8Array( value == null ? null : (byte?)value ));
			}
		}
		#endregion
		#region ImGearIPTCMetadata.ScanningDirection ***********************************************
		/// <summary>
		/// Gets/sets the IPTC scanning direction.
		/// </summary>
		public ImGearIPTCScanningDirection?	ScanningDirection
		{
			// The scanning direction is the first stored byte, cast without a range check.
			get
			{
				ImGearMetadataTree child;

				child = GetSubTree(3);
				if (child != null)
				{
					byte? val = PTHGetValue8( child.GetTagAsBytes(ImGearIPTCRecord3PhotoDatasetTags.ScanningDirection) );
					if (val == null)
						return null;
					return (ImGearIPTCScanningDirection)val;
				}

				return null;
			}
			// Stored as a one-byte array.
			set
			{
				if (value != null)
					AddIPTCRecord(3);

				ImGearMetadataTree child = GetSubTree(3);
				if (child != null)
					child.SetTagAsBytes(ImGearMetadataFormats.IPTCPhotoRecord, ImGearIPTCRecord3PhotoDatasetTags.ScanningDirection, PTHConvertValueToU8Array( value == null ? null : (byte?)value ));
			}
		}
		#endregion
		#region ImGearIPTCMetadata.ImageRotation ***************************************************
		/// <summary>
		/// Gets/sets the IPTC image rotation.
		/// </summary>
		public ImGearIPTCImageRotation?	ImageRotation
		{
			// The image rotation is the first stored byte, cast without a range check.
			get
			{
				ImGearMetadataTree child;

				child = GetSubTree(3);
				if (child != null)
				{
					byte? val = PTHGetValue8( child.GetTagAsBytes(ImGearIPTCRecord3PhotoDatasetTags.ImageRotation) );
					if (val == null)
						return null;
					return (ImGearIPTCImageRotation)val;
				}

				return null;
			}
			// Stored as a one-byte array.
			set
			{
				if (value != null)
					AddIPTCRecord(3);

				ImGearMetadataTree child = GetSubTree(3);
				if (child != null)
					child.SetTagAsBytes(ImGearMetadataFormats.IPTCPhotoRecord, ImGearIPTCRecord3PhotoDatasetTags.ImageRotation, PTHConvertValueToU8Array( value == null ? null : (byte?)value ));
			}
		}
		#endregion
		#region ImGearIPTCMetadata.DataCompressionMethod *******************************************
		/// <summary>
		/// Gets/sets the IPTC data compression method.
		/// </summary>
		public ImGearIPTCDataCompressionMethod? DataCompressionMethod
		{
			get
			{
				ImGearMetadataTree child;

				child = GetSubTree(3);
				if (child != null)
				{
					// The data compression method needs exactly four bytes, read most significant
					// first; {0, 0, 1, 2} gives 258, and any other length reads as null.
					uint? val = PTHConvertByteArrayToU32( child.GetTagAsBytes(ImGearIPTCRecord3PhotoDatasetTags.DataCompressionMethod) );
					if (val == null)
						return null;
					// The uint is cast to the enum without a range check.
					return (ImGearIPTCDataCompressionMethod)val;
				}

				return null;
			}
			set
			{
				if (value != null)
					AddIPTCRecord(3);

				ImGearMetadataTree child = GetSubTree(3);
				// PTHConvertU32ToByteArray writes four bytes most significant first, so 258
				// becomes {0, 0, 1, 2}, which reads back as 258.
				if (child != null)
					child.SetTagAsBytes(ImGearMetadataFormats.IPTCPhotoRecord, ImGearIPTCRecord3PhotoDatasetTags.DataCompressionMethod, PTHConvertU32ToByteArray( value == null ? null : (uint?)value ));
			}
		}
		#endregion
		#region ImGearIPTCMetadata.QuantisationMethod **********************************************
		/// <summary>
		/// Gets/sets the IPTC quantisation method.
		/// </summary>
		public ImGearIPTCQuantisationMethod? QuantisationMethod
		{
			// The quantisation method is the first stored byte, cast to the enum.
			get
			{
				ImGearMetadataTree child;

				child = GetSubTree(3);
				if (child != null)
				{
					byte? val = PTHGetValue8( child.GetTagAsBytes(ImGearIPTCRecord3PhotoDatasetTags.QuantisationMethod) );
					if (val == null)
						return null;
					return (ImGearIPTCQuantisationMethod)val;
				}

				return null;
			}
			// Stored as a one-byte array.
			set
			{
				if (value != null)
					AddIPTCRecord(3);

				ImGearMetadataTree child = GetSubTree(3);
				if (child != null)
					child.SetTagAsBytes(ImGearMetadataFormats.IPTCPhotoRecord, ImGearIPTCRecord3PhotoDatasetTags.QuantisationMethod, PTHConvertValueToU8Array( value == null ? null : (byte?)value ));
			}
		}
		#endregion
		#region ImGearIPTCMetadata.EndPoints ********************************************************
		/// <summary>
		/// Gets/sets the IPTC endpoints.
		/// </summary>
		public byte[] EndPoints
		{
			// The endpoints are read as raw bytes.
			get
			{
				ImGearMetadataTree child;

				child = GetSubTree(3);
				if (child != null)
					return child.GetTagAsBytes(ImGearIPTCRecord3PhotoDatasetTags.EndPoints);

				return null;
			}
			// Stored unchanged under record 3.
			set
			{
				if (value != null)
					AddIPTCRecord(3);

				ImGearMetadataTree child = GetSubTree(3);
				if (child != null)
					child.SetTagAsBytes(ImGearMetadataFormats.IPTCPhotoRecord, ImGearIPTCRecord3PhotoDatasetTags.EndPoints, value);
			}
		}
		#endregion
		#region ImGearIPTCMetadata.ExcursionTolerance **********************************************
		/// <summary>
		/// Gets/sets the IPTC excursion tolerance.
		/// </summary>
		public ImGearIPTCExcursionTolerance? ExcursionTolerance
		{
			// The excursion tolerance is the first stored byte, cast to the enum.
			get
			{
				ImGearMetadataTree child;

				child = GetSubTree(3);
				if (child != null)
				{
					byte? val = PTHGetValue8( child.GetTagAsBytes(ImGearIPTCRecord3PhotoDatasetTags.ExcursionTolerance) );
					if (val == null)
						return null;
					return (ImGearIPTCExcursionTolerance)val;
				}

				return null;
			}
			// Stored as a one-byte array.
			set
			{
				if (value != null)
					AddIPTCRecord(3);

				ImGearMetadataTree child = GetSubTree(3);
				if (child != null)
					child.SetTagAsBytes(ImGearMetadataFormats.IPTCPhotoRecord, ImGearIPTCRecord3PhotoDatasetTags.ExcursionTolerance, PTHConvertValueToU8Array( value == null ? null : (byte?)value ));
			}
		}
		#endregion
		#region ImGearIPTCMetadata.BitsPerComponent ************************************************
		/// <summary>
		/// Gets/sets the IPTC bits per component.
		/// </summary>
		public byte? BitsPerComponent
		{
			// Bits per component is the first stored byte.
			get
			{
				ImGearMetadataTree child;

				child = GetSubTree(3);
				if (child != null)
					return PTHGetValue8( child.GetTagAsBytes(ImGearIPTCRecord3PhotoDatasetTags.BitsPerComponent) );

				return null;
			}
			// Stored as a one-byte array.
			set
			{
				ImGearMetadataTree child;

				if (value != null)
					AddIPTCRecord(3);

				child = GetSubTree(3);
				if (child != null)
					child.SetTagAsBytes(ImGearMetadataFormats.IPTCPhotoRecord, ImGearIPTCRecord3PhotoDatasetTags.BitsPerComponent, PTHConvertValueToU8Array(value));
			}
		}
		#endregion
		#region ImGearIPTCMetadata.MaximumDensityRange *********************************************
		/// <summary>
		/// Gets/sets the IPTC maximum density range.
		/// </summary>
		public ushort? MaximumDensityRange
		{
			// The maximum density range is a 16-bit value.
			get
			{
				ImGearMetadataTree child;

				child = GetSubTree(3);
				if (child != null)
					return PTHGetValue16( child.GetTag(ImGearIPTCRecord3PhotoDatasetTags.MaximumDensityRange) );

				return null;
			}
			// Stored as a one-element ushort array.
			set
			{
				ImGearMetadataTree child;

				if (value != null)
					AddIPTCRecord(3);

				child = GetSubTree(3);
				if (child != null)
					child.SetTag(ImGearMetadataFormats.IPTCPhotoRecord, ImGearIPTCRecord3PhotoDatasetTags.MaximumDensityRange, PTHConvertValueToU16Array(value));
			}
		}
		#endregion
		#region ImGearIPTCMetadata.GammaCompensatedValue *******************************************
		/// <summary>
		/// Gets/sets the IPTC gamma compensated value.
		/// </summary>
		public ushort?	GammaCompensatedValue
		{
			// The gamma compensated value is a 16-bit value.
			get
			{
				ImGearMetadataTree child;

				child = GetSubTree(3);
				if (child != null)
					return PTHGetValue16( child.GetTag(ImGearIPTCRecord3PhotoDatasetTags.GammaCompensatedValue) );

				return null;
			}
			// Stored as a one-element ushort array.
			set
			{
				ImGearMetadataTree child;

				if (value != null)
					AddIPTCRecord(3);

				child = GetSubTree(3);
				if (child != null)
					child.SetTag(ImGearMetadataFormats.IPTCPhotoRecord, ImGearIPTCRecord3PhotoDatasetTags.GammaCompensatedValue, PTHConvertValueToU16Array(value));
			}
		}
		#endregion
		#region ImGearIPTCMetadata.SizeMode ********************************************************
		/// <summary>
		/// Gets/sets the IPTC size mode.
		/// </summary>
		public ImGearIPTCSizeMode? SizeMode
		{
			// Record 7 holds the datasets of ImGearIPTCRecord7PreObjDatasetTags; the size mode is
			// one byte, read like the byte enums in record 3.
			get
			{
				ImGearMetadataTree child;

				child = GetSubTree(7);
				if (child != null)
				{
					byte? val = PTHGetValue8( child.GetTagAsBytes(ImGearIPTCRecord7PreObjDatasetTags.SizeMode) );
					if (val == null)
						return null;
					return (ImGearIPTCSizeMode)val;
				}

				return null;
			}
			set
			{
				if (value != null)
					AddIPTCRecord(7);

				ImGearMetadataTree child = GetSubTree(7);
				// Record 7 datasets are written with the format named IPTCPrenObjectDescritorData.
				if (child != null)
					child.SetTagAsBytes(ImGearMetadataFormats.IPTCPrenObjectDescritorData, ImGearIPTCRecord7PreObjDatasetTags.SizeMode, PTHConvertValueToU8Array( value == null ? null : (byte?)value ));
			}
		}
		#endregion
		#region ImGearIPTCMetadata.MaxSubfileSize **************************************************
		/// <summary>
		/// Gets/sets the IPTC files' max subfile size.
		/// </summary>
		public ulong? MaxSubfileSize
		{
			get
			{
				ImGearMetadataTree child;

				child = GetSubTree(7);
				// Returns early when record 7 is missing. Otherwise the first element of the uint
				// array is widened to ulong, and a missing or empty array reads as null.
				if (child == null)
					return null;
				return PTHGetValue32( child.GetTagAsUInt32Array(ImGearIPTCRecord7PreObjDatasetTags.MaxSubfileSize) );
			}
			set
			{
				if (value != null)
					AddIPTCRecord(7);

				ImGearMetadataTree child = GetSubTree(7);
				// The ulong? is cast to uint? and stored as a one-element uint array through
				// SetTagAsUInt32Array.
				if (child != null)
					child.SetTagAsUInt32Array(ImGearMetadataFormats.IPTCPrenObjectDescritorData, ImGearIPTCRecord7PreObjDatasetTags.MaxSubfileSize, PTHConvertValueToU32Array( value == null ? null : (uint?)value ));
			}
		}
		#endregion
		#region ImGearIPTCMetadata.ObjectDataSizeAnnounced *****************************************
		/// <summary>
		/// Gets/sets the IPTC announced file size.
		/// </summary>
		public ulong? ObjectDataSizeAnnounced
		{
			// The announced size uses the same 32-bit handling as MaxSubfileSize.
			get
			{
				ImGearMetadataTree child;

				child = GetSubTree(7);
				if (child == null)
					return null;
				return PTHGetValue32( child.GetTagAsUInt32Array(ImGearIPTCRecord7PreObjDatasetTags.ObjectDataSizeAnnounced) );
			}
			// Stored as a one-element uint array under record 7.
			set
			{
				if (value != null)
					AddIPTCRecord(7);

				ImGearMetadataTree child = GetSubTree(7);
				if (child != null)
					child.SetTagAsUInt32Array(ImGearMetadataFormats.IPTCPrenObjectDescritorData, ImGearIPTCRecord7PreObjDatasetTags.ObjectDataSizeAnnounced, PTHConvertValueToU32Array( value == null ? null : (uint?)value ));
			}
		}
		#endregion
		#region ImGearIPTCMetadata.MaximumObjectDataSize *******************************************
		/// <summary>
		/// Gets/sets the IPTC maximum object data size.
		/// </summary>
		public ulong? MaximumObjectDataSize
		{
			// The maximum object data size uses the same 32-bit handling.
			get
			{
				ImGearMetadataTree child;

				child = GetSubTree(7);
				if (child == null)
					return null;
				return PTHGetValue32( child.GetTagAsUInt32Array(ImGearIPTCRecord7PreObjDatasetTags.MaximumObjectDataSize) );
			}
			// Stored as a one-element uint array under record 7.
			set
			{
				if (value != null)
					AddIPTCRecord(7);

				ImGearMetadataTree child = GetSubTree(7);
				if (child != null)
					child.SetTagAsUInt32Array(ImGearMetadataFormats.IPTCPrenObjectDescritorData, ImGearIPTCRecord7PreObjDatasetTags.MaximumObjectDataSize, PTHConvertValueToU32Array( value == null ? null : (uint?)value ));
			}
		}
		#endregion
		#region ImGearIPTCMetadata.ConfirmedObjectDataSize *****************************************
		/// <summary>
		/// Gets/sets the IPTC confirmed object data size.
		/// </summary>
		public ulong? ConfirmedObjectDataSize
		{
			// Record 9 holds the datasets of ImGearIPTCRecord9PostObjDatasetTags; the confirmed
			// size is read as a 32-bit value widened to ulong.
			get
			{
				ImGearMetadataTree child;

				child = GetSubTree(9);
				if (child == null)
					return null;
				return PTHGetValue32( child.GetTagAsUInt32Array(ImGearIPTCRecord9PostObjDatasetTags.ConfirmedObjectDataSize) );
			}
			// A non-null value creates record 9 if it is missing, then stores a one-element uint
			// array.
			set
			{
				if (value != null)
					AddIPTCRecord(9);

				ImGearMetadataTree child = GetSubTree(9);
				if (child != null)
					child.SetTagAsUInt32Array(ImGearMetadataFormats.IPTCPhotoRecord, ImGearIPTCRecord9PostObjDatasetTags.ConfirmedObjectDataSize, PTHConvertValueToU32Array( value == null ? null : (uint?)value ));
			}
		}
		#endregion
		#region ImGearIPTCMetadata.Private methods *************************************************
		/// <summary>
		/// Finds the child tree for a record number among the root's children; every property
		/// treats a null result as meaning the record is absent.
		/// </summary>
		private ImGearMetadataTree GetSubTree(int index)
		{
			return base.Node.Children.LookUpTree(index);
		}
		/// <summary>
		/// Adds an empty record node for the given number only when none exists, so repeated setter
		/// calls never add a second record with the same number.
		/// </summary>
		private void AddIPTCRecord(int index)
		{
			ImGearMetadataTree child = GetSubTree(index);
			// New records get the generic IPTCRecord format and their record number; the setters
			// add datasets to them afterwards.
			if (child == null)
				base.Node.Children.Add(new ImGearMetadataTree(ImGearMetadataFormats.IPTCRecord, index));
		}
		#endregion
		#region ImGearIPTCMetadata.Conversion methods **********************************************
		#region ImGearIPTCMetadata.PTHConvertStringToUNO *******************************************
		/// <summary>
		/// Parses a UNO string of the form UCD:IPR:ODE:OVI. For example, "ABCDEFGH:ab:cd:ef" (17
		/// characters, colon at index 8) gives UCD "ABCDEFGH", IPR "ab", ODE "cd" and OVI "ef".
		/// </summary>
		internal ImGearIPTCUNO? PTHConvertStringToUNO(string uno)
		{
			int i, dataLength, pos;
			string[] strings;
			ImGearIPTCUNO newVal;

			if (uno == null)
				return null;

			dataLength = uno.Length;
			// Strings shorter than 14 characters are rejected before any splitting.
			if (dataLength < 14)
				return null;
			// Character index 8 must be a colon; the length check above guarantees that index
			// exists.
			if (uno[8] != ':')
				return null;

			// Splits on every colon. Parts after the fourth are ignored later, so a colon inside
			// the last part cuts it short.
			strings = uno.Split(':');
			if (strings.Length < 4)
				return null;

			// Any empty part, such as one between two adjacent colons or after a trailing colon,
			// rejects the whole string.
			for (i=0; i<strings.Length; i++)
				if (strings[i].Length < 1)
					return null;

			newVal = new ImGearIPTCUNO();
			newVal.UCD = String.Copy(strings[0]);
			// IPR keeps at most 32 characters.
			newVal.IPR = strings[1].Substring(0, Math.Min(32, strings[1].Length));
			// pos holds how many IPR characters were kept, so that ODE shares a 60-character
			// budget with IPR.
			pos = newVal.IPR.Length;
			// ODE keeps at most 60 minus the IPR length; with a 32-character IPR it keeps at most
			// 28. Because pos is at most 32, the limit never goes below zero.
			newVal.ODE = strings[2].Substring(0, Math.Min(60 - pos, strings[2].Length));
			// OVI keeps at most 9 characters.
			newVal.OVI = strings[3].Substring(0, Math.Min(9, strings[3].Length));

			return newVal;
		}
		#endregion
		#region ImGearIPTCMetadata.PTHConvertUNOToString *******************************************
		/// <summary>
		/// Joins the four parts with colons in UCD, IPR, ODE, OVI order; null input gives null.
		/// </summary>
		internal string PTHConvertUNOToString(ImGearIPTCUNO? uno)
		{
			if (uno == null)
				return null;
			if (uno.HasValue)
				return String.Format("{0}:{1}:{2}:{3}", uno.Value.UCD, uno.Value.IPR, uno.Value.ODE, uno.Value.OVI);
			return null;
		}
		#endregion
		#region ImGearIPTCMetadata.PTHConvertStringToObjectTypeReference ***************************
		/// <summary>
		/// FromString returns an object, and a null result is returned as null before the unboxing
		/// cast, which would throw on null.
		/// </summary>
		internal ImGearIPTCObjectTypeReference? PTHConvertStringToObjectTypeReference(string otr)
		{
			object retVal = ImGearIPTCObjectTypeReference.FromString(otr);
			if (retVal == null)
				return null;
			return (ImGearIPTCObjectTypeReference)retVal;
		}
		#endregion
		#region ImGearIPTCMetadata.PTHConvertObjectTypeReferenceToString ***************************
		/// <summary>
		/// Uses the value's own ToString; null gives null.
		/// </summary>
		internal string PTHConvertObjectTypeReferenceToString(ImGearIPTCObjectTypeReference? otr)
		{
			if (otr == null)
				return null;
			if (otr.HasValue)
				return otr.ToString();
			return null;
		}
		#endregion
		#region ImGearIPTCMetadata.PTHConvertStringToObjectCycle null-aware ************************
		/// <summary>
		/// Accepts only a single character from "ambp". 'p' gives Evening, 'b' gives Both, and any
		/// other accepted character gives Morning.
		/// </summary>
		internal ImGearIPTCObjectCycle? PTHConvertStringToObjectCycle(string cycle)
		{
			string validChars = "ambp";

			if (cycle == null)
				return null;
			if (cycle.Length > 1)
				return null;
			// IndexOf with a string argument returns 0 for an empty string, so "" passes this
			// check and ends up as Morning.
			if (validChars.IndexOf(cycle) < 0)
				return null;

			// Morning is the default because only the 'p' and 'b' checks change the result for
			// accepted input.
			ImGearIPTCObjectCycle retVal = ImGearIPTCObjectCycle.Morning;
			// On a one-character string, IndexOf('p') == 0 just tests whether that character is
			// 'p'.
			if (cycle.IndexOf('p') == 0)
				retVal = ImGearIPTCObjectCycle.Evening;
			else if (cycle.IndexOf('b') == 0)
				retVal = ImGearIPTCObjectCycle.Both;

			return retVal;
		}
		#endregion
		#region ImGearIPTCMetadata.PTHConvertObjectCycleToString null-aware ************************
		/// <summary>
		/// Maps Morning to "a", Evening to "p" and Both to "b"; any other enum value leaves retVal
		/// null, and the method returns null.
		/// </summary>
		internal string PTHConvertObjectCycleToString(ImGearIPTCObjectCycle? cycle)
		{
			if (cycle == null)
				return null;
			if (cycle.HasValue)
			{
				string retVal = null;
				switch (cycle.Value)
				{
				case ImGearIPTCObjectCycle.Morning: retVal = "a"; break;
				case ImGearIPTCObjectCycle.Evening: retVal = "p"; break;
				case ImGearIPTCObjectCycle.Both: retVal = "b"; break;
				}
				if (retVal != null)
					return retVal;
			}
			return null;
		}
		#endregion
		#region ImGearIPTCMetadata.PTHConvertActionAdvisedToString null-aware **********************
		/// <summary>
		/// Formats the enum's number with at least two digits: 2 becomes "02" and 12 stays "12".
		/// </summary>
		internal string PTHConvertActionAdvisedToString(ImGearIPTCActionAdvised? aa)
		{
			if (aa == null)
				return null;
			if (aa.HasValue)
				return ((int)aa.Value).ToString("00");
			return null;
		}
		#endregion
		#region ImGearIPTCMetadata.PTHConvertStringToActionAdvised null-aware **********************
		/// <summary>
		/// Parses the whole string with Convert.ToInt32, so "02" gives 2. Null or empty text gives
		/// null, but non-numeric text throws a FormatException, and the cast does not check
		/// membership.
		/// </summary>
		internal ImGearIPTCActionAdvised? PTHConvertStringToActionAdvised(string aa)
		{
			if (aa == null)
				return null;
			if (aa.Length == 0)
				return null;
			ImGearIPTCActionAdvised val = (ImGearIPTCActionAdvised)Convert.ToInt32(aa);
			return val;
		}
		#endregion
		#region ImGearIPTCMetadata.PTHConvertStringToImageType null-aware *************************
		/// <summary>
		/// Parses a two-character image type: a digit from "01" for the component mode, then a
		/// colour letter from "WYMCKRGBTFLPS". For example, "1F" gives component 1 and
		/// FullColourCompositeFrameSequential; characters after the second are ignored.
		/// </summary>
		internal ImGearIPTCImageType? PTHConvertStringToImageType(string iti)
		{
			string	validValues0 = "01";
			string validValues1 = "WYMCKRGBTFLPS";

			if (iti == null)
				return null;
			if (iti.Length < 2)
				return null;
			if (validValues0.IndexOf(iti.Substring(0, 1)) < 0)
				return null;
			if (validValues1.IndexOf(iti.Substring(1, 1)) < 0)
				return null;

			ImGearIPTCImageType retVal = new ImGearIPTCImageType();
			// The first character is known here to be '0' or '1', so Convert.ToInt32 cannot fail.
			retVal.Component = (ImGearIPTCImageComponentMode)Convert.ToInt32(iti.Substring(0, 1));
			if (retVal.Component == ImGearIPTCImageComponentMode.NoObjectData)
				retVal.Colour = ImGearIPTCImageColourMode.TextOnly;

			string str = iti.Substring(1, 1);
			// Every letter accepted above has a case, so this switch always sets Colour.
			switch (str)
			{
			case "W": retVal.Colour = ImGearIPTCImageColourMode.Monochrome; break;
			case "Y": retVal.Colour = ImGearIPTCImageColourMode.YellowComponent; break;
			case "M": retVal.Colour = ImGearIPTCImageColourMode.MagentaComponent; break;
			case "C": retVal.Colour = ImGearIPTCImageColourMode.CyanComponent; break;
			case "K": retVal.Colour = ImGearIPTCImageColourMode.BlackComponent; break;
			case "R": retVal.Colour = ImGearIPTCImageColourMode.RedComponent; break;
			case "G": retVal.Colour = ImGearIPTCImageColourMode.GreenComponent; break;
			case "B": retVal.Colour = ImGearIPTCImageColourMode.BlueComponent; break;
			case "T": retVal.Colour = ImGearIPTCImageColourMode.TextOnly; break;
			case "F": retVal.Colour = ImGearIPTCImageColourMode.FullColourCompositeFrameSequential; break;
			case "L": retVal.Colour = ImGearIPTCImageColourMode.FullColourCompositeLineSequential; break;
			case "P": retVal.Colour = ImGearIPTCImageColourMode.FullColourCompositePixelSequential; break;
			case "S": retVal.Colour = ImGearIPTCImageColourMode.FullColourCompositeSpecialInterleaving; break;
			}

			// TextOnly forces the component to NoObjectData whatever the first digit was, so "1T"
			// reads as NoObjectData with TextOnly.
			if (retVal.Colour == ImGearIPTCImageColourMode.TextOnly)
				retVal.Component = ImGearIPTCImageComponentMode.NoObjectData;

			return retVal;
		}
		#endregion
		#region ImGearIPTCMetadata.PTHConvertImageTypeToString null-aware *************************
		/// <summary>
		/// Writes the component's number followed by the colour letter. A colour with no case
		/// leaves retVal null, which string.Format writes as empty, so only the digit is produced.
		/// </summary>
		internal string PTHConvertImageTypeToString(ImGearIPTCImageType? iti)
		{
			if (iti == null)
				return null;
			if (iti.HasValue)
			{
				string retVal = null;
				switch ( iti.Value.Colour)
				{
				case ImGearIPTCImageColourMode.Monochrome: retVal = "W"; break;
				case ImGearIPTCImageColourMode.YellowComponent: retVal = "Y"; break;
				case ImGearIPTCImageColourMode.MagentaComponent: retVal = "M"; break;
				case ImGearIPTCImageColourMode.CyanComponent: retVal = "C"; break;
				case ImGearIPTCImageColourMode.BlackComponent: retVal = "K"; break;
				case ImGearIPTCImageColourMode.RedComponent: retVal = "R"; break;
				case ImGearIPTCImageColourMode.GreenComponent: retVal = "G"; break;
				case ImGearIPTCImageColourMode.BlueComponent: retVal = "B"; break;
				case ImGearIPTCImageColourMode.TextOnly: retVal = "T"; break;
				case ImGearIPTCImageColourMode.FullColourCompositeFrameSequential: retVal = "F"; break;
				case ImGearIPTCImageColourMode.FullColourCompositeLineSequential: retVal = "L"; break;
				case ImGearIPTCImageColourMode.FullColourCompositePixelSequential: retVal = "P"; break;
				case ImGearIPTCImageColourMode.FullColourCompositeSpecialInterleaving: retVal = "S"; break;
				}
				return string.Format("{0}{1}", ((int)iti.Value.Component).ToString(), retVal);
			}
			return null;
		}
		#endregion
		#region ImGearIPTCMetadata.PTHConvertStringToImageOrientation null-aware ******************
		/// <summary>
		/// Looks only at the first character: "P" gives Portrait, "S" gives Square and "L" gives
		/// Landscape. Anything after it is ignored, and any other first character gives null.
		/// </summary>
		internal ImGearIPTCImageOrientation? PTHConvertStringToImageOrientation(string io)
		{
			string validValues = "LPS";
			if (io == null)
				return null;
			if (io.Length == 0)
				return null;

			string str = io.Substring(0, 1);
			if (validValues.IndexOf(str) < 0)
				return null;
			ImGearIPTCImageOrientation retVal = ImGearIPTCImageOrientation.Landscape;
			if (str == "P")
				retVal = ImGearIPTCImageOrientation.Portrait;
			else if (str == "S")
				retVal = ImGearIPTCImageOrientation.Square;

			return retVal;
		}
		#endregion
		#region ImGearIPTCMetadata.PTHConvertImageOrientationToString null-aware ******************
		/// <summary>
		/// Landscape, Portrait and Square each map to one letter; any other enum value returns
		/// null.
		/// </summary>
		internal string PTHConvertImageOrientationToString(ImGearIPTCImageOrientation? io)
		{
			if (io == null)
				return null;
			if (io.HasValue)
			{
				string retVal = null;
				ImGearIPTCImageOrientation val = (ImGearIPTCImageOrientation)io;
				switch (val)
				{
				case ImGearIPTCImageOrientation.Landscape: retVal = "L"; break;
				case ImGearIPTCImageOrientation.Portrait: retVal = "P"; break;
				case ImGearIPTCImageOrientation.Square: retVal = "S"; break;
				}
				return retVal;
			}
			return null;
		}
		#endregion
		#region ImGearIPTCMetadata.PTHConvertStringToAudioType null-aware *************************
		/// <summary>
		/// Audio type is two characters: a channel-mode digit 0, 1 or 2, then a content letter from
		/// the accepted set. For example, "1A" gives channel mode 1 and Actuality. Extra characters
		/// are ignored.
		/// </summary>
		internal ImGearIPTCAudioType? PTHConvertStringToAudioType(string at)
		{
			string validValues = "ACMQRSTVW";
			string str;

			if (at == null)
				return null;
			if (at.Length < 2)
				return null;
			str = at.Substring(0, 1);
			if (str != "0" && str != "1" && str != "2")
				return null;
			if (validValues.IndexOf(at.Substring(1, 1)) < 0)
				return null;

			ImGearIPTCAudioType retVal = new ImGearIPTCAudioType();
			// str is already known to be "0", "1" or "2", so Convert.ToInt32 cannot fail here.
			retVal.ChannelMode = (ImGearIPTCAudioChannelMode)Convert.ToInt32(str);

			// Every letter accepted by validValues has a case, so this switch always sets
			// ContentType.
			switch (at.Substring(1, 1))
			{
			case "A": retVal.ContentType = ImGearIPTCAudioContentType.Actuality; break;
			case "C": retVal.ContentType = ImGearIPTCAudioContentType.QuestionAndAnswerSession; break;
			case "M": retVal.ContentType = ImGearIPTCAudioContentType.MusicTransmittedByItself; break;
			case "Q": retVal.ContentType = ImGearIPTCAudioContentType.ResponseToAQuestion; break;
			case "R": retVal.ContentType = ImGearIPTCAudioContentType.RawSound; break;
			case "S": retVal.ContentType = ImGearIPTCAudioContentType.Scener; break;
			case "T": retVal.ContentType = ImGearIPTCAudioContentType.TextOnly; break;
			case "V": retVal.ContentType = ImGearIPTCAudioContentType.Voicer; break;
			case "W": retVal.ContentType = ImGearIPTCAudioContentType.Wrap; break;
			}
			return retVal;
		}
		#endregion
		#region ImGearIPTCMetadata.PTHConvertAudioTypeToString null-aware *************************
		/// <summary>
		/// Writes the channel-mode number and then the content letter. A content type with no case
		/// gives just the digit, because string.Format writes null as empty.
		/// </summary>
		internal string PTHConvertAudioTypeToString(ImGearIPTCAudioType? at)
		{
			if (at == null)
				return null;
			if (at.HasValue)
			{
				string retVal = null;
				ImGearIPTCAudioType val = at.Value;
				switch (val.ContentType)
				{
				case ImGearIPTCAudioContentType.Actuality: retVal = "A"; break;
				case ImGearIPTCAudioContentType.QuestionAndAnswerSession: retVal = "C"; break;
				case ImGearIPTCAudioContentType.MusicTransmittedByItself: retVal = "M"; break;
				case ImGearIPTCAudioContentType.ResponseToAQuestion: retVal = "Q"; break;
				case ImGearIPTCAudioContentType.RawSound: retVal = "R"; break;
				case ImGearIPTCAudioContentType.Scener: retVal = "S"; break;
				case ImGearIPTCAudioContentType.TextOnly: retVal = "T"; break;
				case ImGearIPTCAudioContentType.Voicer: retVal = "V"; break;
				case ImGearIPTCAudioContentType.Wrap: retVal = "W"; break;
				}
				return string.Format("{0}{1}", ((int)val.ChannelMode).ToString(), retVal);
			}
			return null;
		}
		#endregion
		#region ImGearIPTCMetadata.PTHConvertByteArrayToPictureNumber ******************************
		/// <summary>
		/// Decodes the bytes with ImGearXAlpha.CP850 and splits the text into fixed fields:
		/// characters 0 to 5 are the device identifier, 6 to 13 the date identifier, and 14 and 15
		/// the numeric identifier. For example, "000042ABCDEFGH07" gives device 42, date identifier
		/// "ABCDEFGH" and numeric 7.
		/// </summary>
		internal ImGearIPTCPictureNumber? PTHConvertByteArrayToPictureNumber(byte[] array)
		{
			if (array == null)
				return null;
			if (array.Length < 16)
				return null;

			string str = ImGearXAlpha.CP850.GetString(array);
			// Convert.ToInt32 throws a FormatException, rather than returning null, when the
			// device or numeric field is not numeric. Text after the sixteenth character is not
			// used.
			return new ImGearIPTCPictureNumber()
			{
				DeviceIdentifier	= Convert.ToInt32( str.Substring(0, 6) ),
				DateIdentifier		= String.Copy( str.Substring(6, 8) ),
				NumericIdentifier	= Convert.ToInt32( str.Substring(14, 2) )
			};
		}
		#endregion
		#region ImGearIPTCMetadata.PTHConvertPictureNumberToByteArray null-aware ******************
		/// <summary>
		/// Builds the text from the device identifier formatted with
		/// ImGearIPTCPictureNumber.DeviceIdentifierFormat, the date identifier as given, and the
		/// numeric identifier as two digits (7 becomes "07"). The text is then encoded with
		/// ImGearXAlpha.CP850.
		/// </summary>
		internal byte[] PTHConvertPictureNumberToByteArray(ImGearIPTCPictureNumber? pn)
		{
			string str;

			if (pn == null)
				return null;
			if (pn.HasValue)
			{
				str = String.Format( "{0}{1}{2:00}", pn.Value.DeviceIdentifier.ToString(ImGearIPTCPictureNumber.DeviceIdentifierFormat), pn.Value.DateIdentifier, pn.Value.NumericIdentifier);
				return ImGearXAlpha.CP850.GetBytes(str);
			}
			return null;
		}
		#endregion
		#region ImGearIPTCMetadata.PTHConvertByteArrayToColourRepresentation ***********************
		/// <summary>
		/// Combines the first two bytes, high byte first, and accepts the pair only if the result
		/// appears in the values table; bytes after the second are ignored. For example, {0x04,
		/// 0x02} gives 0x0402, and on a match NumberOfComponents is 4 and BuildUpStructure is the
		/// enum value 2.
		/// </summary>
		internal ImGearIPTCColourRepresentation? PTHConvertByteArrayToColourRepresentation(byte[] ba)
		{
			int i;
			ushort val;
			ushort[] values = new ushort[]
				{
					0x0000, 0x0100, 0x0300, 0x0400,
					0x0301, 0x0302, 0x0302, 0x0303,
					0x0304, 0x0305, 0x0401, 0x0402,
					0x0402, 0x0403, 0x0404, 0x0405
				};

			if (ba == null)
				return null;
			if (ba.Length < 2)
				return null;

			// ba[0] becomes the high byte of val and ba[1] the low byte.
			val = (ushort)((ba[0] << 8) | ba[1]);
			// A linear search in which the first match returns; a pair found nowhere in the table
			// gives null.
			for (i=0; i < values.Length; i++)
				if (values[i] == val)
					return new ImGearIPTCColourRepresentation()
					{
						NumberOfComponents = Convert.ToInt32(ba[0]),
						BuildUpStructure = (ImGearIPTCImageBuildUpStructure)Convert.ToInt32(ba[1])
					};
			return null;
		}
		#endregion
		#region ImGearIPTCMetadata.PTHConvertColourRepresentationToByteArray null-aware ************
		/// <summary>
		/// Writes NumberOfComponents and then BuildUpStructure as two bytes, the same layout the
		/// reader expects, but without its table check.
		/// </summary>
		internal byte[] PTHConvertColourRepresentationToByteArray(ImGearIPTCColourRepresentation? cr)
		{
			if (cr == null)
				return null;
			if (cr.HasValue)
			{
				byte[] retVal = new byte[2];
				retVal[0] = (byte)cr.Value.NumberOfComponents;
				retVal[1] = (byte)cr.Value.BuildUpStructure;
				return retVal;
			}
			return null;
		}
		#endregion
		#region ImGearIPTCMetadata.PTHConvertStringToInterchangeColourSpace null-aware ************
		/// <summary>
		/// Parses only the first character as a number, so "4" gives the enum value 4. A non-digit
		/// first character throws a FormatException, and null or empty text gives null.
		/// </summary>
		internal ImGearIPTCInterchangeColourSpace? PTHConvertStringToInterchangeColourSpace(string ics)
		{
			if (ics == null)
				return null;
			if (ics.Length < 1)
				return null;
			return (ImGearIPTCInterchangeColourSpace)Convert.ToInt32( ics.Substring(0, 1) );
		}
		#endregion
		#region ImGearIPTCMetadata.PTHConvertInterchangeColourSpaceToString null-aware *************
		/// <summary>
		/// Writes the enum's number as decimal text, so 4 becomes "4".
		/// </summary>
		internal string PTHConvertInterchangeColourSpaceToString(ImGearIPTCInterchangeColourSpace? ics)
		{
			if (ics == null)
				return null;
			if (ics.HasValue)
				return string.Format("{0}", ((int)ics.Value).ToString() );
			return null;
		}
		#endregion
		#region ImGearIPTCMetadata.PTHConvertStringArrayToObjectAttributeReferenceArray ************
		/// <summary>
		/// Converts each string with ImGearIPTCObjectAttributeReference.FromString into an array of
		/// the same length and order; a null array gives null.
		/// </summary>
		internal ImGearIPTCObjectAttributeReference[] PTHConvertStringArrayToObjectAttributeReferenceArray(string[] sa)
		{
			int i;

			if (sa == null)
				return null;
			ImGearIPTCObjectAttributeReference[] retVal = new ImGearIPTCObjectAttributeReference[sa.Length];
			for (i=0; i<sa.Length; i++)
				retVal[i] = (ImGearIPTCObjectAttributeReference)ImGearIPTCObjectAttributeReference.FromString(sa[i]);
			return retVal;
		}
		#endregion
		#region ImGearIPTCMetadata.PTHConvertObjectAttributeReferenceArrayToStringArray ************
		/// <summary>
		/// Writes each element's ToString into a string array of the same length and order; a null
		/// array gives null.
		/// </summary>
		internal string[] PTHConvertObjectAttributeReferenceArrayToStringArray(ImGearIPTCObjectAttributeReference[] oar)
		{
			int i;

			if (oar == null)
				return null;
			string[] retVal = new string[oar.Length];
			for (i=0; i<oar.Length; i++)
				retVal[i] = oar[i].ToString();
			return retVal;
		}
		#endregion
		#region ImGearIPTCMetadata.PTHConvertStringArrayToSubjectReferenceArray ********************
		/// <summary>
		/// Converts each string with ImGearIPTCSubjectReference.FromString, keeping length and
		/// order; a null array gives null.
		/// </summary>
		internal ImGearIPTCSubjectReference[] PTHConvertStringArrayToSubjectReferenceArray(string[] sa)
		{
			int i;

			if (sa == null)
				return null;
			ImGearIPTCSubjectReference[] retVal = new ImGearIPTCSubjectReference[sa.Length];
			for (i=0; i<sa.Length; i++)
				retVal[i] = (ImGearIPTCSubjectReference)ImGearIPTCSubjectReference.FromString(sa[i]);
			return retVal;
		}
		#endregion
		#region ImGearIPTCMetadata.PTHConvertSubjectReferenceArrayToStringArray ********************
		/// <summary>
		/// Writes each element's ToString, keeping length and order; a null array gives null.
		/// </summary>
		internal string[] PTHConvertSubjectReferenceArrayToStringArray(ImGearIPTCSubjectReference[] sr)
		{
			int i;

			if (sr == null)
				return null;
			string[] retVal = new string[sr.Length];
			for (i=0; i<sr.Length; i++)
				retVal[i] = sr[i].ToString();
			return retVal;
		}
		#endregion
		#region ImGearIPTCMetadata.PTHGetValue8 ***************************************************
		/// <summary>
		/// Returns the first byte, or null for a null or empty array; later bytes are ignored.
		/// </summary>
		internal byte? PTHGetValue8(byte[] ba)
		{
			if (ba == null || ba.Length <= 0)
				return null;
			return ba[0];
		}
		#endregion
		#region ImGearIPTCMetadata.PTHGetValue16 **************************************************
		/// <summary>
		/// Takes object because GetTag returns untyped data. Only the first element is returned, so
		/// {5, 9} gives 5.
		/// </summary>
		internal ushort? PTHGetValue16(object data)
		{
			// The data of a 16-bit dataset is its ushort array; anything else reads as no value.
			ushort[] usa16 = data as ushort[];
			if (usa16 == null || usa16.Length <= 0)
				return null;
			return usa16[0];
		}
		#endregion
		#region ImGearIPTCMetadata.PTHGetValue32 **************************************************
		/// <summary>
		/// Returns the first element of a uint array, or null for a null or empty array.
		/// </summary>
		internal uint? PTHGetValue32(uint[] ua32)
		{
			if (ua32 == null || ua32.Length <= 0)
				return null;
			return ua32[0];
		}
		#endregion
		#region ImGearIPTCMetadata.PTHGetValue64 **************************************************
		/// <summary>
		/// Returns the first element of a ulong array, or null for a null or empty array.
		/// </summary>
		internal ulong? PTHGetValue64(ulong[] ua64)
		{
			if (ua64 == null || ua64.Length <= 0)
				return null;
			return ua64[0];
		}
		#endregion
		#region ImGearIPTCMetadata.PTHConvertByteArrayToU32 ***************************************
		/// <summary>
		/// Requires exactly four bytes, read most significant first: {0x00, 0x00, 0x01, 0x02} gives
		/// 258. Any other length gives null.
		/// </summary>
		internal uint? PTHConvertByteArrayToU32(byte[] ba)
		{
			if (ba == null || ba.Length != 4)
				return null;
			return ImGearUtils.ByteArrayToUInt32(ba, 0, ImGearByteOrder.BigEndian);
		}
		#endregion
		#region ImGearIPTCMetadata.PTHConvertValueToU8Array ***************************************
		/// <summary>
		/// Wraps a byte in a one-element array, so 8 becomes {8}; null stays null.
		/// </summary>
		internal byte[] PTHConvertValueToU8Array(byte? val)
		{
			if (val == null)
				return null;
			else
			{
				byte[] retVal = new byte[1];
				retVal[0] = val.Value;
				return retVal;
			}
		}
		#endregion
		#region ImGearIPTCMetadata.PTHConvertValueToU16Array **************************************
		/// <summary>
		/// Wraps a ushort in the one-element array form that the 16-bit setters store and
		/// PTHGetValue16 reads back.
		/// </summary>
		internal ushort[] PTHConvertValueToU16Array(ushort? val)
		{
			if (val == null)
				return null;
			else
			{
				ushort[] retVal = new ushort[1];
				retVal[0] = val.Value;
				return retVal;
			}
		}
		#endregion
		#region ImGearIPTCMetadata.PTHConvertValueToU32Array **************************************
		/// <summary>
		/// Wraps a uint in a one-element array for SetTagAsUInt32Array; null stays null.
		/// </summary>
		internal uint[] PTHConvertValueToU32Array(uint? val)
		{
			if (val == null)
				return null;
			else
			{
				uint[] retVal = new uint[1];
				retVal[0] = val.Value;
				return retVal;
			}
		}
		#endregion
		#region ImGearIPTCMetadata.PTHConvertValueToU64Array **************************************
		/// <summary>
		/// Wraps a ulong in a one-element array; null stays null.
		/// </summary>
		internal ulong[] PTHConvertValueToU64Array(ulong? val)
		{
			if (val == null)
				return null;
			else
			{
				ulong[] retVal = new ulong[1];
				retVal[0] = val.Value;
				return retVal;
			}
		}
		#endregion
		#region ImGearIPTCMetadata.PTHConvertU32ToByteArray null-aware ****************************
		/// <summary>
		/// Writes the value into four bytes, most significant first, so 258 becomes {0x00, 0x00,
		/// 0x01, 0x02}, the layout PTHConvertByteArrayToU32 reads back.
		/// </summary>
		internal byte[] PTHConvertU32ToByteArray(uint? val)
		{
			if (val == null)
				return null;
			if (val.HasValue)
			{
				byte[] retVal = new byte[4];
				ImGearUtils.UInt32ToByteArray(val.Value, retVal, 0, ImGearByteOrder.BigEndian);
				return retVal;
			}
			return null;
		}
		#endregion
		#endregion
	}
}
