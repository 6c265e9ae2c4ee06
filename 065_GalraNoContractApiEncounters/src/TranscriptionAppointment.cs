/*
 * Describes one appointment as a WCF data contract. A TranscriptionEncounter carries a sequence of
 * these in its Appointments member, and each appointment also holds its own EncounterId.
 */
using System;
using GalraNo.iFX.Contract;


using System.Runtime.Serialization;

namespace GalraNo.Contract.Api.Encounters {
	[DataContract(Namespace = "GalraNo.Contract.Api.Encounters", Name = "TranscriptionAppointment")]
	public class TranscriptionAppointment : IExtensibleDataObject
	{		
	    public  ExtensionDataObject ExtensionData     { get; set; }

		[DataMember]
		public Guid AppointmentId { get; set; }

		[DataMember]
		public Guid ProviderId { get; set; }

		[DataMember]
		public string Reason { get; set; }

		[DataMember]
		public string Subject { get; set; }

		/// <summary>
		/// Date and time are plain strings, so whoever fills them sets the format, and the
		/// serializer checks nothing.
		/// </summary>
		[DataMember]
		public string ApptDate { get; set; }

		[DataMember]
		public string ApptTime { get; set; }
		
		[DataMember]
		public Guid EncounterId { get; set; }
	}
}
