namespace GalraNo.Contract.ClinicalChart
{
    using System;
    using System.Runtime.Serialization;

    [DataContract(Name = "Patient", Namespace = "GalraNo.Contract.ClinicalChart")]
    public class Patient : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        public bool PrintStmtIndicator { get; set; }

        [DataMember]
        public Guid GuarId { get; set; }

        [DataMember]
        public string GuarType { get; set; }

        [DataMember]
        public Guid MailOrderCodeId { get; set; }

        [DataMember]
        public string MedRecNumber { get; set; }

        [DataMember]
        public Guid PersonId { get; set; }

        [DataMember]
        public Guid PharmacyCode1Id { get; set; }

        [DataMember]
        public Guid PharmacyCode2Id { get; set; }
    }
}
