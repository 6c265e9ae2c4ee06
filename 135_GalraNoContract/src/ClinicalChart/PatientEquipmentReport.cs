namespace GalraNo.Contract.ClinicalChart
{
    using System;
    using System.Runtime.Serialization;

    using GalraNo.iFX.Data.Entity;

    [DataContract(Name = "PatientEquipmentReport", Namespace = "GalraNo.Contract.ClinicalChart")]
    public class PatientEquipmentReport : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        [Column("create_timestamp")]
        public DateTime CreateTimestamp { get; set; }

        [DataMember]
        [Column("equip_report_description")]
        public string EquipReportDescription { get; set; }

        [DataMember]
        [Column("test_status")]
        public string TestStatus { get; set; }

        [DataMember]
        [Column("uniq_id")]
        public Guid UniqId { get; set; }
    }
}
