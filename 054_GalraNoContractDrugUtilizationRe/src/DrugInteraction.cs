/*
 * Carries one drug interaction result: the interaction code, the severity level, the monograph and
 * the other medication. It is mapped from columns, sent as a data contract, and cloned by a
 * reflection copy constructor.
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

    [DataContract(Name = "DrugInteraction", Namespace = "GalraNo.Contract.DrugUtilizationReview")]
    public class DrugInteraction : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        [Column("di_code")]
        public int DrugInteractionCode { get; set; }

        [DataMember]
        [Column("di_desc")]
        public string Description { get; set; }

        [DataMember]
        [Column("sig_lvl")]
        public int Level { get; set; }

        [DataMember]
        [Column("mono_id")]
        public int MonoId { get; set; }

		/// <summary>
		/// MonographTitle and Monograph have no Column attribute, so unlike the members around them
		/// they are not paired with a result column.
		/// </summary>
		[DataMember]
		public string MonographTitle { get; set; }

        [DataMember]
        public string Monograph { get; set; }

		[DataMember]
		[Column("clinical_effect")]
		public string ClinicalEffect { get; set; }
        
        [DataMember]
        [Column("medication_name")]
        public string MedicationName { get; set; }

        [DataMember]
        [Column("gcn_seqno")]
        public int GCNSeqNo { get; set; }

        /// <summary>
        /// This property is not nullable, so a value that is never set reads as DateTime.MinValue.
        /// </summary>
        [Column("date_stopped")]
		[DataMember]
        public DateTime DateStopped { get; set; }
	    
#pragma warning disable
        public DrugInteraction()
#pragma warning restore
        {
        }

#pragma warning disable
		/// <summary>
		/// Calls the empty constructor, then copies each field and property found on the source's
		/// runtime type, including non-public and static ones. Values are copied as they are, so
		/// reference types are shared with the source. A null source throws NullReferenceException
		/// at GetType.
		/// </summary>
		public DrugInteraction(DrugInteraction fromDrugInteraction)
#pragma warning restore
			: this()
	    {
		    foreach (MemberInfo mi in fromDrugInteraction.GetType().FindMembers(MemberTypes.Field | MemberTypes.Property, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static, (info, criteria) => true, true))
	        {
				switch (mi.MemberType)
				{
					case MemberTypes.Field:
						{
							// Copy value
							((FieldInfo)mi).SetValue(this, ((FieldInfo)mi).GetValue(fromDrugInteraction));
						}
						break;
					case MemberTypes.Property:
						{
							PropertyInfo pi = (PropertyInfo)mi;
							pi.SetValue(this, pi.GetValue(fromDrugInteraction, null), null);
						}
						break;
					default:
						break;
				}
	        }
	    }
    }
}
