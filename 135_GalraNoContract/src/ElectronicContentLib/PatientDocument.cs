namespace GalraNo.Contract.ElectronicContentLib
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    using GalraNo.iFX.Data.Entity;

    [DataContract(Name = "PatientDocument", Namespace = "GalraNo.Contract.ElectronicContentLib")]
    public class PatientDocument : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        [Column("app_created_by")]
        public string AppCreatedBy { get; set; }

        [DataMember]
        public List<string> Categories { get; set; }

        [DataMember]
        [Column("create_timestamp")]
        public DateTime CreateTimeStamp { get; set; }

        [DataMember]
        [Column("document_desc")]
        public string Description { get; set; }

        [DataMember]
        [Column("document_id")]
        public Guid DocumentId { get; set; }

        [DataMember]
        [Column("enc_id")]
        public Guid EncounterId { get; set; }

        [DataMember]
        [Column("enc_timestamp")]
        public DateTime EncounterTime { get; set; }

        [DataMember]
        [Column("enc_timestamp_tz")]
        public short EncounterTimeTz { get; set; }

        [DataMember]
        [Column("enterprise_id")]
        public string EnterpriseId { get; set; }

        [DataMember]
        [Column("modify_timestamp")]
        public DateTime ModifyTimeStamp { get; set; }

        [DataMember]
        [Column("person_id")]
        public Guid PersonId { get; set; }

        [DataMember]
        [Column("practice_id")]
        public string PracticeId { get; set; }

        [DataMember]
        public int TotalPages { get; set; }
    }
}
