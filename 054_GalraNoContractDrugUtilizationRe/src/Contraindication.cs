/*
 * Carries one contraindication row. Column attributes pair properties with result columns, and
 * DataMember marks what DataContractSerializer writes. ExtensionData holds elements that match no
 * member, so those elements survive a read and rewrite. The copy constructor clones an instance by
 * reflection rather than property by property.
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

    [DataContract(Name = "Contraindication", Namespace = "GalraNo.Contract.DrugUtilizationReview")]
    public class Contraindication : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }

        [Column("ddxcn")]
		[DataMember]
        public int DDXCN { get; set; }
        
        [Column("dxid")]
		[DataMember]
        public int DXID { get; set; }
        
        [Column("ddxcn_sl")]
		[DataMember]
        public int SeverityLevel { get; set; }
        
        [Column("fml_nav_code")]
		[DataMember]
        public int NavCode { get; set; }
        
        [Column("dxid_desc56")]
		[DataMember]
        public string Description { get; set; }

		[DataMember]
		[Column("generic_name")]
		public string GenericName { get; set; }

		[Column("brand_name")]
		[DataMember]
		public string BrandName { get; set; }

		[DataMember]
		[Column("generic_indicator")]
		public string IsGenericOK { get; set; }

		[DataMember]
		[Column("selected_generic_ind")]
		public bool SelectedGeneric { get; set; }

		[DataMember]
		[Column("search_icd")]
		public string SearchICD { get; set; }

        /// <summary>
        /// This property is not nullable, so an unset value reads as DateTime.MinValue.
        /// </summary>
        [Column("end_date")]
		[DataMember]
        public DateTime EndDate { get; set; }

		/// <summary>
		/// Warning and Display have no Column attribute, unlike the members above.
		/// </summary>
		[DataMember]
		public string Warning { get; set; }
	
#pragma warning disable
        public Contraindication()
#pragma warning restore
        {
        }

#pragma warning disable
        /// <summary>
        /// The copy is shallow: the strings and the ExtensionData object are shared with the
        /// source. A null argument throws NullReferenceException at GetType.
        /// </summary>
        public Contraindication(Contraindication fromContraindication)
#pragma warning restore
            : this()
        {
            // Finds every field and property on the source's runtime type, public or not, instance
            // or static; the filter lambda accepts all of them. Auto-property values live in
            // private fields, so each value is written once through its field and again through
            // its property, with the same result.
            foreach (MemberInfo mi in fromContraindication.GetType().FindMembers(MemberTypes.Field | MemberTypes.Property, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static, (info, criteria) => true, true))
            {
                switch (mi.MemberType)
                {
                    case MemberTypes.Field:
                        {
                            // Copy value
                            ((FieldInfo)mi).SetValue(this, ((FieldInfo)mi).GetValue(fromContraindication));
                        }
                        break;
                    case MemberTypes.Property:
                        {
                            PropertyInfo pi = (PropertyInfo)mi;
                            pi.SetValue(this, pi.GetValue(fromContraindication, null), null);
                        }
                        break;
                    default:
                        break;
                }
             }
        }

		/// <summary>
		/// Declared after the constructors, but position does not matter: with no Order set,
		/// DataMember elements are written in alphabetical order.
		/// </summary>
		[DataMember]
		public bool Display { get; set; }
    }
}
