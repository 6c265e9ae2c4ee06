/*
 * Carries the keys for an allergy lookup: a type id, an allergy id string and a person Guid. It is
 * sent as a data contract and has no column mapping.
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

	[DataContract(Name = "DURAllergyCriteria", Namespace = "GalraNo.Contract.DrugUtilizationReview")]
	public class DURAllergyCriteria : IExtensibleDataObject
	{
		public ExtensionDataObject ExtensionData { get; set; }

		[DataMember]
		public int AllergyTypeId { get; set; }

		[DataMember]
		public string AllergyId { get; set; }

		[DataMember]
		public Guid PersonId { get; set; }

		#region Constructors

		/// <summary>
		/// Leaves AllergyId and ExtensionData null, AllergyTypeId at zero and PersonId at
		/// Guid.Empty.
		/// </summary>
		public DURAllergyCriteria()
		{ }

		#region Copy Constructor

		/// <summary>
		/// Clones by reflection over every field and property of the source's runtime type and
		/// copies values as they are, so the ExtensionData reference is shared with the source.
		/// Passing null throws NullReferenceException at GetType.
		/// </summary>
		public DURAllergyCriteria(DURAllergyCriteria fromDURAllergyCriteria)
			: this()
		{
			foreach (MemberInfo mi in fromDURAllergyCriteria.GetType().FindMembers(MemberTypes.Field | MemberTypes.Property, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static, (info, criteria) => true, true))
			{
				switch (mi.MemberType)
				{
					case MemberTypes.Field:
						{
							// Copy value
							((FieldInfo)mi).SetValue(this, ((FieldInfo)mi).GetValue(fromDURAllergyCriteria));
						}
						break;
					case MemberTypes.Property:
						{
							PropertyInfo pi = (PropertyInfo)mi;
							pi.SetValue(this, pi.GetValue(fromDURAllergyCriteria, null), null);
						}
						break;
					default:
						break;
				}
			}
		}

		#endregion

		#endregion
	}
}
