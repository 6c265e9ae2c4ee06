namespace GalraNo.Contract.ClinicalChart
{
    using System;
    using System.Runtime.Serialization;

    using GalraNo.iFX.Data.Entity;

    [DataContract(Name = "TemplateAudit", Namespace = "GalraNo.Contract.ClinicalChart")]
    public class TemplateAudit : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        [Column("enc_id")]
        public string EncounterId { get; set; }

        [DataMember]
        [Column("enc_timestamp")]
        public DateTime EncounterTimestamp { get; set; }

        [DataMember]
        [Column("enc_timestamp_tz")]
        public int EncounterTimestampTimeZone { get; set; }

        [DataMember]
        [Column("enterprise_id")]
        public string EnterpriseId { get; set; }

        [DataMember]
        [Column("group_enc_id")]
        public string GroupEncounterId { get; set; }

        [DataMember]
        [Column("perm_pos")]
        public string PermPos { get; set; }

        [DataMember]
        [Column("practice_id")]
        public string PracticeId { get; set; }

        [DataMember]
        [Column("template_id")]
        public string TemplateId { get; set; }

        [DataMember]
        [Column("template_name")]
        public string TemplateName { get; set; }

        [DataMember]
        [Column("template_type")]
        public string TemplateType { get; set; }
    }
}
