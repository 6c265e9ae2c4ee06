namespace GalraNo.Contract.ElectronicContentLib
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    using GalraNo.iFX.Data.Entity;

    [DataContract(Name = "PatientIcsDocument", Namespace = "GalraNo.Contract.ElectronicContentLib")]
    public class PatientIcsDocument : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        public List<string> Categories { get; set; }

        [DataMember]
        [Column("create_timestamp")]
        public DateTime CreateTimestamp { get; set; }

        [DataMember]
        [Column("description")]
        public string Description { get; set; }

        [DataMember]
        [Column("enc_id")]
        public Guid EncounterId { get; set; }

        [DataMember]
        [Column("enc_timestamp")]
        public DateTime EncounterTime { get; set; }

        [DataMember]
        public DateTime IcsDateOfService { get; set; }

        [DataMember]
        [Column("document_id")]
        public Guid IcsPatientDocumentId { get; set; }

        [DataMember]
        [Column("master_description")]
        public string MasterDescription { get; set; }

        [DataMember]
        [Column("modify_timestamp")]
        public DateTime ModifyTimestamp { get; set; }

        [DataMember]
        [Column("page_count")]
        public int PageCount { get; set; }

        [DataMember]
        [Column("page_one_id")]
        public Guid PageOneId { get; set; }

        [DataMember]
        public Guid ProviderId { get; set; }
    }
}
