/*
 * Carries one patient allergy row, mapped from result columns through Column attributes and sent
 * as a data contract. The copy constructor duplicates an instance by reflection, so every member
 * declared here is copied without being listed by hand.
 */
namespace GalraNo.Contract.DrugUtilizationReview
{
    using System;
    using System.Reflection;
    using System.Runtime.Serialization;

    using GalraNo.iFX.Data.Entity;

    [DataContract(Name = "DrugAllergyMaster", Namespace = "GalraNo.Contract.DrugUtilizationReview")]
    public class DrugAllergyMaster : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        [Column("allergy_id")]
        public string AllergyId { get; set; }

        [Column("hic_seqn")]
		[DataMember]
        public int HicSeqn { get; set; }

        [Column("hicl_seqno")]
		[DataMember]
        public int HiclSeqno { get; set; }

        [Column("hic_root")]
		[DataMember]
        public int HicRoot { get; set; }

        [Column("dam_agcsp")]
		[DataMember]
        public int AllergyGroup { get; set; }
        
        [Column("dam_agccs")]
		[DataMember]
        public int CrossSensitivity { get; set; }

        [Column("description")]
		[DataMember]
        public string Description { get; set; }

        /// <summary>
        /// This property is not nullable, so a value that is never set reads as DateTime.MinValue.
        /// </summary>
        [Column("date_resolved")]
		[DataMember]
        public DateTime DateResolved { get; set; }

        [Column("intolerance_ind")]
		[DataMember]
        public string Intolerance { get; set; }

		/// <summary>
		/// This is the only property named in lower case; DataMember uses the property name, so its
		/// element is written as reactions.
		/// </summary>
		[DataMember]
		[Column("rxn_desc")]
		public string reactions { get; set; }
	    
#pragma warning disable
        public DrugAllergyMaster()
#pragma warning restore
        {
        }

#pragma warning disable
        /// <summary>
        /// Passing null throws NullReferenceException at GetType. A non-null source has its values
        /// copied as they are, so string and ExtensionData references are shared with the source.
        /// </summary>
        public DrugAllergyMaster(DrugAllergyMaster fromDrugAllergyMaster)
#pragma warning restore
            : this()
        {
            // Searches the source's runtime type for fields and properties, public and non-public,
            // instance and static, with a filter that keeps all of them. Auto-property values are
            // set once through their private fields and again through the property.
            foreach (MemberInfo mi in fromDrugAllergyMaster.GetType().FindMembers(MemberTypes.Field | MemberTypes.Property, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static, (info, criteria) => true, true))
            {
                switch (mi.MemberType)
                {
                    case MemberTypes.Field:
                        {
                            // Copy value
                            ((FieldInfo)mi).SetValue(this, ((FieldInfo)mi).GetValue(fromDrugAllergyMaster));
                        }
                        break;
                    case MemberTypes.Property:
                        {
                            PropertyInfo pi = (PropertyInfo)mi;
                            pi.SetValue(this, pi.GetValue(fromDrugAllergyMaster, null), null);
                        }
                        break;
                    default:
                        break;
                }
            }
        }
    }
}
