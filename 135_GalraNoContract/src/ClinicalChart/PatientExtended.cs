namespace GalraNo.Contract.ClinicalChart
{
    using System.Runtime.Serialization;

    using GalraNo.iFX.Data.Entity;

    [DataContract(Name = "PatientExtended", Namespace = "GalraNo.Contract.ClinicalChart")]
    public class PatientExtended : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        [Column("blood_type")]
        public string BloodType { get; set; }

        [DataMember]
        [Column("emer_addr1")]
        public string EmergencyAddress1 { get; set; }

        [DataMember]
        [Column("emer_addr2")]
        public string EmergencyAddress2 { get; set; }

        [DataMember]
        [Column("emer_altphone")]
        public string EmergencyAlternatePhone { get; set; }

        [DataMember]
        [Column("emer_city")]
        public string EmergencyCity { get; set; }

        [DataMember]
        [Column("emer_first")]
        public string EmergencyFirstName { get; set; }

        [DataMember]
        [Column("emer_last")]
        public string EmergencyLastName { get; set; }

        [DataMember]
        [Column("emer_phone")]
        public string EmergencyPhone { get; set; }

        [DataMember]
        [Column("emer_relation")]
        public string EmergencyRelation { get; set; }

        [DataMember]
        [Column("emer_state")]
        public string EmergencyState { get; set; }

        [DataMember]
        [Column("emer_zip")]
        public string EmergencyZip { get; set; }
    }
}
