namespace GalraNo.Contract.ClinicalChart
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    using GalraNo.iFX.Data.Entity;

    [DataContract(Namespace = "GalraNo.Contract.ClinicalChart")]
    public class TelephoneCallListing
    {
        [DataMember]
        [Column("enc_id")]
        public Guid EncounterId { get; set; }

        [DataMember]
        public List<string> Reason { get; set; }
    }
}
