/*
 * Describes one encounter for transcription as a WCF data contract. It holds patient identity and
 * demographic strings, an image id, nested appointments and an assessment, and all of them are
 * serialized within the same message.
 */
using System;
using GalraNo.iFX.Contract;

using System.Collections;
using System.Collections.Generic;

using System.Runtime.Serialization;

namespace GalraNo.Contract.Api.Encounters {
	[DataContract(Namespace = "GalraNo.Contract.Api.Encounters", Name = "TranscriptionEncounter")]
	public class TranscriptionEncounter : IExtensibleDataObject
	{		
	    public  ExtensionDataObject ExtensionData     { get; set; }

		[DataMember]
		public Guid EncounterId { get; set; }

		[DataMember]
		public Guid PatientId { get; set; }

		[DataMember]
		public string LastName { get; set; }

		[DataMember]
		public string FirstName { get; set; }

		[DataMember]
		public string MiddleName { get; set; }

		/// <summary>
		/// Stored as a string, so no date parsing or validation happens here.
		/// </summary>
		[DataMember]
		public string DataOfBirth { get; set; }

		[DataMember]
		public string Sex { get; set; }

		[DataMember]
		public string EncCreatedTimestamp { get; set; }

		[DataMember]
		public Guid ImageId { get; set; }

		/// <summary>
		/// A lazily built sequence assigned here is enumerated only when serialized, so its errors
		/// surface then.
		/// </summary>
		[DataMember]
		public System.Collections.Generic.IEnumerable<TranscriptionAppointment> Appointments { get; set; }

		[DataMember]
		public EncounterAssessment Assessment { get; set; }
	}
}
