namespace GalraNo.Contract.ElectronicContentLib
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    using GalraNo.iFX.Data.Entity;

    [DataContract(Name = "PatientImage", Namespace = "GalraNo.Contract.ElectronicContentLib")]
    public class PatientImage : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        public List<string> Categories { get; set; }

        [DataMember]
        [Column("create_timestamp")]
        public DateTime CreateTimestamp { get; set; }

        [DataMember]
        [Column("image_desc")]
        public string Description { get; set; }

        [DataMember]
        [Column("enc_id")]
        public Guid EncounterId { get; set; }

        [DataMember]
        [Column("enc_timestamp")]
        public DateTime EncounterTime { get; set; }

        [DataMember]
        [Column("image_id")]
        public Guid Id { get; set; }

        [DataMember]
        [Column("modify_timestamp")]
        public DateTime ModifyTimestamp { get; set; }

        [DataMember]
        public int TotalPages { get; set; }
    }
}
