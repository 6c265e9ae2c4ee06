namespace GalraNo.Contract.ClinicalChart
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    using GalraNo.iFX.Data.Entity;

    [DataContract(Name = "TelephoneCallListing", Namespace = "GalraNo.Contract.ClinicalChart")]
    public class TelephoneCallListing : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        [Column("call_details")]
        public string CallDetails { get; set; }

        [DataMember]
        [Column("enc_timestamp")]
        public DateTime EncounterTimestamp { get; set; }

        [DataMember]
        [Column("enc_timestamp_tz")]
        public int EncounterTimestampTimeZone { get; set; }

        [DataMember]
        [Column("msg_date")]
        public string MsgDate { get; set; }

        [DataMember]
        [Column("taken_by")]
        public string TakenBy { get; set; }

        [DataMember]
        [Column("enc_id")]
        public Guid EncounterId { get; set; }

        [DataMember]
        public List<string> Reason { get; set; }
    }
}
