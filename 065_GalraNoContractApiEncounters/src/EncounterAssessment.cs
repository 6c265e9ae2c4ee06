/*
 * Carries one encounter's assessment across the service boundary as a WCF data contract. The
 * serializer copies each DataMember property as is and keeps unknown incoming elements in
 * ExtensionData.
 */
using System;
using GalraNo.iFX.Contract;


using System.Runtime.Serialization;

namespace GalraNo.Contract.Api.Encounters {
	[DataContract(Namespace = "GalraNo.Contract.Api.Encounters", Name = "EncounterAssessment")]
	public class EncounterAssessment : IExtensibleDataObject
	{		
	    /// <summary>
	    /// Filled by the serializer with undeclared elements and written back out, so they survive
	    /// a round trip.
	    /// </summary>
	    public  ExtensionDataObject ExtensionData     { get; set; }

		[DataMember]
		public Guid EncounterId { get; set; }

		[DataMember]
		public string DxDescription { get; set; }

		[DataMember]
		public string DxCodeId { get; set; }

		[DataMember]
		public string StatusDescription { get; set; }

		[DataMember]
		public string StatusSide { get; set; }

		[DataMember]
		public string StatusSite { get; set; }

		[DataMember]
		public string ImpressionDescription { get; set; }

		[DataMember]
		public string DifferentialDx { get; set; }		
	}
}
