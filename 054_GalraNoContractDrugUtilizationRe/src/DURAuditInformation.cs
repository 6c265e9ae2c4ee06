/*
 * Carries an audit Guid and an int mask as a data contract; ExtensionData keeps unknown elements
 * across a round trip.
 */
namespace GalraNo.Contract.DrugUtilizationReview
{
	using System;
	using System.Runtime.Serialization;

	[DataContract(Name = "DURAuditInformation", Namespace = "GalraNo.Contract.DrugUtilizationReview")]
	public class DURAuditInformation : IExtensibleDataObject
	{
		public ExtensionDataObject ExtensionData { get; set; }

		[DataMember]
		public Guid AuditId { get; set; }

		[DataMember]
		public int AuditMask { get; set; }
	}
}
