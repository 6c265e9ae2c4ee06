/*
 * Holds the inputs for one drug review request: drug codes, names, ids and patient age, sent
 * through DataContractSerializer. Members marked IsRequired must be present in incoming XML or
 * deserialization throws, so senders must include each of them even when the value is zero or
 * empty. The remaining members fall back to their defaults.
 */
namespace GalraNo.Contract.DrugUtilizationReview
{
	using System;
	using System.Data;
	using System.Reflection;
	using System.Runtime.Serialization;

	using GalraNo.iFX.Common;
	using GalraNo.iFX.Data.Entity;
	using GalraNo.iFX.Data.Mapping;

	[DataContract(Name = "DURCriteria", Namespace = "GalraNo.Contract.DrugUtilizationReview")]
	public class DURCriteria : IExtensibleDataObject
	{
		#region Properties

		public ExtensionDataObject ExtensionData { get; set; }

		[DataMember(IsRequired = true)]
		public int GcnSeqNo { get; set; }

		[DataMember(IsRequired = true)]
		public int HiclSeqNo { get; set; }

		[DataMember(IsRequired = true)]
		public string BrandName { get; set; }

		[DataMember(IsRequired = true)]
		public string GenericName { get; set; }

		[DataMember(IsRequired = true)]
		public bool GenericIndicator { get; set; }

        [DataMember(IsRequired = true)]
		public string NdcId { get; set; }
        
		[DataMember(IsRequired = true)]
		public bool IsGenericOK { get; set; }

		[DataMember(IsRequired = true)]
		public Guid UniqueId { get; set; }

		[DataMember(IsRequired = true)]
		public Guid RenewParentId { get; set; }

		[DataMember]
		public Guid PersonId { get; set; }

		[DataMember]
		public int PatientAgeInDays { get; set; }

		[DataMember]
		public int PatientAgeInYears { get; set; }

		[DataMember]
		public int MedId { get; set; }

		[DataMember]
		public bool DisableMeaningfulUse { get; set; }

		#endregion

		#region Constructors

		/// <summary>
		/// Starts the three string members at empty rather than null, so a fresh instance can be
		/// compared or concatenated without null checks; DisableMeaningfulUse would be false even
		/// without this line.
		/// </summary>
		public DURCriteria()
		{
			DisableMeaningfulUse = false;
			NdcId = string.Empty;
			GenericName = string.Empty;
			BrandName = string.Empty;
		}

		#region Copy Constructor

		/// <summary>
		/// this() runs first, and then every field and property is overwritten from the source by
		/// reflection, so a null string in the source stays null in the copy.
		/// </summary>
		public DURCriteria(DURCriteria fromDURCriteria)
			: this()
	    {
			foreach (MemberInfo mi in fromDURCriteria.GetType().FindMembers(MemberTypes.Field | MemberTypes.Property, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static, (info, criteria) => true, true))
	        {
				switch (mi.MemberType)
				{
					case MemberTypes.Field:
						{
							// Copy value
							((FieldInfo)mi).SetValue(this, ((FieldInfo)mi).GetValue(fromDURCriteria));
						}
						break;
					case MemberTypes.Property:
						{
							PropertyInfo pi = (PropertyInfo)mi;
							pi.SetValue(this, pi.GetValue(fromDURCriteria, null), null);
						}
						break;
					default:
						break;
				}
	        }
	    }

		#endregion

		#endregion

		/// <summary>
		/// Unlike the members at the top, this one is not required, so incoming XML may omit it and
		/// it stays false.
		/// </summary>
		[DataMember]
		public bool reprndc_ind { get; set; }
	}
}
