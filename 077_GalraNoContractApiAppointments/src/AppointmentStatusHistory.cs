/*
 * Holds one row of appointment status history as a data contract. Each property is tied to a
 * database column through its Column attribute and sent over the wire through DataMember. The
 * class has no behaviour of its own: filtering and joining happen in whatever code fills it.
 */
using System;
using System.Runtime.Serialization;
using GalraNo.iFX.Data;
using GalraNo.iFX.Data.Entity;

namespace GalraNo.Contract.Api.Appointments
{
    /// <summary>
    /// Maps to APPOINTMENTS_STATUS_HISTORY
    /// </summary>
     [DataContract(Namespace = "GalraNo.Contract.Api.Appointments", Name = "AppointmentStatusHistory")]
    public class AppointmentStatusHistory:IExtensibleDataObject
    {
        /// <summary>
        /// Keeps members that a sender includes but this class does not declare, so a round trip
        /// through DataContractSerializer does not drop them.
        /// </summary>
        public ExtensionDataObject ExtensionData { get; set; }
        
        [Column("enterprise_id")]
        [DataMember]
        public Guid EnterpriseId { get; set; }

        [DataMember]
        [Column("practice_id")]
        public Guid PracticeId { get; set; }

        [Column("person_id")]
        [DataMember]
        public Guid PatientId { get; set; }

        [DataMember]
        [Column("enc_id")]
        public Guid EncounterId { get; set; }

        [DataMember]
        [Column("seq_no")]
        public Guid SequenceNo { get; set; }

        [DataMember]
        [Column("created_by")]
        public int CreatedBy { get; set; }

        [Column("create_timestamp")]
        [DataMember]
        public DateTime CreatedTimestamp { get; set; }

        [DataMember]
        [Column("modified_by")]
        public int ModifiedBy { get; set; }

        [DataMember]
        [Column("modify_timestamp")]
        public DateTime ModifiedTimestamp { get; set; }

        /// <summary>
        /// Time-zone values are plain integers stored beside their timestamps; nothing in this
        /// class links them to those timestamps or applies them.
        /// </summary>
        [DataMember]
        [Column("create_timestamp_tz")]
        public int CreatedTimezone { get; set; }

        [DataMember]
        [Column("modify_timestamp_tz")]
        public int ModifiedTimezone { get; set; }

        [DataMember]
        [Column("row_timestamp")]
        public string RowTimestamp { get; set; }

        [DataMember]
        [Column("txt_documented_by")]
        public string DocumentedBy { get; set; }

        [Column("txt_room")]
        [DataMember]
        public string Room { get; set; }

        [DataMember]
        [Column("txt_status")]
        public string Status { get; set; }

        /// <summary>
        /// ModifiedTime and ApptTime stay as strings, unlike the DateTime stamps above, so no
        /// parsing or time-zone handling is applied to them here.
        /// </summary>
        [DataMember]
        [Column("txt_time")]
        public string ModifiedTime { get; set; }

        [DataMember]
        [Column("txt_appt_time")]
        public string ApptTime { get; set; }

        //Without this key, when two appointments have the same user at the same time, only one will be selected
        [Column("appt_id")]
        [DataMember]
        public Guid AppointmentId { get; set; }

    }
}
