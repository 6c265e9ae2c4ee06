/*
 * Holds one appointment row with patient name, date, reason, room, status and location. Each
 * property is mapped to a column through its Column attribute and serialized through DataMember.
 * Every property is a plain get/set with no checks, so values arrive exactly as the data layer or
 * caller sets them.
 */
using System;
using System.Runtime.Serialization;
using GalraNo.iFX.Data;
using GalraNo.iFX.Data.Entity;

namespace GalraNo.Contract.Api.Appointments
{
    /// <summary>
    /// Maps to APPOINTMENTS
    /// </summary>
	[DataContract(Namespace = "GalraNo.Contract.Api.Appointments", Name = "ProviderAppointment")]
    public class ProviderAppointment:IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }

        [Column("pat_apt_hist_id")]
        [DataMember]
        public Guid UniqueId { get; set; }

        [Column("person_id")]
        [DataMember]
        public Guid PersonId { get; set; }

        [Column("appointment_date")]
        [DataMember]
        public DateTime ApptDate { get; set; }

        [Column("person_last_name")]
        [DataMember]
        public string PersonLastName { get; set; }

        [Column("person_first_name")]
        [DataMember]
        public string PersonFirstName { get; set; }

        [DataMember]
        [Column("person_middle_name")]
        public string PersonMiddleName { get; set; }

        /// <summary>
        /// Date of birth is kept as a string, not a DateTime, so its format is whatever the source
        /// column supplies and nothing here parses it.
        /// </summary>
        [Column("person_date_of_birth")]
        [DataMember]
        public string PersonDateOfBirth { get; set; }

        [Column("reason")]
        [DataMember]
        public string Reason { get; set; }

        [DataMember]
        [Column("appt_subject")]
        public string Subject { get; set; }

        [DataMember]
        [Column("room")]
        public string Room { get; set; }

        [Column("status")]
        [DataMember]
        public string Status { get; set; }

        /// <summary>
        /// DateCancelled is a non-nullable DateTime, so an appointment that was never cancelled
        /// still holds a value, DateTime.MinValue unless something assigns another.
        /// </summary>
        [DataMember]
        [Column("date_cancelled")]
        public DateTime DateCancelled { get; set; }

        [Column("privacy_level")]
        [DataMember]
        public int PrivacyLevel { get; set; }

        /// <summary>
        /// IncludeInd and ExcludeInd are carried as raw strings; this class gives their values no
        /// meaning.
        /// </summary>
        [Column("incl_ind")]
        [DataMember]
        public string IncludeInd { get; set; }

        [DataMember]
        [Column("excl_ind")]
        public string ExcludeInd { get; set; }

        [DataMember]
        [Column("provider_description")]
        public string ProviderDescription { get; set; }

        [DataMember]
        [Column("location_id")]
        public Guid LocationId { get; set; }

        [DataMember]
        [Column("location_name")]
        public string Location { get; set; }

        [DataMember]
        [Column("person_gender")]
        public string PersonGender { get; set; }

    }
}
