namespace GalraNo.Contract.Api.ClinicalChart
{
    using System;
    using System.Runtime.Serialization;

    using GalraNo.iFX.Data.Entity;

    /// <summary>
    /// One chief complaint with its HPI note, tied to the encounter it was recorded in.
    /// </summary>
    [DataContract(Name = "HPIListing", Namespace = "GalraNo.Contract.Api.ClinicalChart")]
    public class HPIListing : IExtensibleDataObject
    {
        /// <summary>
        /// IExtensibleDataObject Members
        /// </summary>
        public ExtensionDataObject ExtensionData { get; set; } 
        /// <summary>
        /// Specifies the unique id of chief complaint HPI
        /// </summary>
        [DataMember]
        [Column("seq_no")]
        public Guid UniqueId { get; set; }
        /// <summary>
        /// Specifies the chief complaint HPI
        /// </summary>
        [DataMember]
        [Column("txt_chief_complaint")]
        public string ChiefComplaint { get; set; }

        /// <summary>
        /// Specifies the HPI note text
        /// </summary>
        [DataMember]
        [Column("txt_note")]
        public string Note { get; set; }

        [DataMember]
        [Column("enc_id")]
        public Guid EncounterId { get; set; }
        /// <summary>
        /// The timestamp carries no offset of its own; the zone text in EncTimestampTz is what a
        /// client has to use to display it correctly.
        /// </summary>
        [DataMember]
        [Column("enc_timestamp")]
        public DateTime EncTimestamp { get; set; }
        [DataMember]
        [Column("enc_timestamp_tz")]
        public string EncTimestampTz { get; set; }
    }
}
