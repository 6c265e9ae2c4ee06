namespace GalraNo.Contract.ClinicalChart
{
    using System;
    using System.Runtime.Serialization;

    using GalraNo.iFX.Data.Entity;

    [DataContract(Name = "ContactDetail", Namespace = "GalraNo.Contract.ClinicalChart")]
    public class ContactDetail : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        [Column("comments")]
        public string Comments { get; set; }

        [DataMember]
        [Column("txt_contact_by")]
        public string ContactBy { get; set; }

        [DataMember]
        [Column("contactDate")]
        public DateTime ContactDate { get; set; }

        [DataMember]
        [Column("contactTime")]
        public string ContactTime { get; set; }

        [DataMember]
        public string MilitaryTime { get; set; }

        [DataMember]
        [Column("txt_reason")]
        public string Reason { get; set; }

        [DataMember]
        [Column("txt_tasked_to")]
        public string TaskedTo { get; set; }

        [DataMember]
        [Column("txt_type")]
        public string Type { get; set; }

        [DataMember]
        public Guid UniqueId { get; set; }
    }
}
