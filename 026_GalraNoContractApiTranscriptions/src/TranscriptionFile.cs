/*
 * Carries encounter, patient, provider and appointment identifiers across the WCF boundary, and
 * its Column attributes tie each data member to a column name.
 */
#region

using System;
using System.Runtime.Serialization;

#endregion
using GalraNo.iFX.Data.Entity;

namespace GalraNo.Contract.Api.Transcriptions
{
	[DataContract(Namespace = "GalraNo.Contract.Api.Transcriptions", Name = "TranscriptionFile")]
	public class TranscriptionFile : IExtensibleDataObject
	{
		[Column("enc_id")]
		[DataMember]
		public Guid EncounterId { get; set;}

		[Column("person_id")]
		[DataMember]
		public Guid PatientId { get; set;}

		[DataMember]
		[Column("rendering_provider_id")]
		public Guid ProviderId { get; set;}

		[Column("appt_id")]
		[DataMember]
		public Guid ApptId { get; set;}

		[Column("appt_date")]
		[DataMember]
		public String ApptDate { get; set;}

		[Column("person_nbr")]
		[DataMember]
		public Int32 PersonNumber { get; set;}

		/// <summary>
		/// Keeps any incoming data members this class does not declare, so they survive when the
		/// object is sent back. It has no Column mapping.
		/// </summary>
		public ExtensionDataObject ExtensionData { get; set; }
	}
}
