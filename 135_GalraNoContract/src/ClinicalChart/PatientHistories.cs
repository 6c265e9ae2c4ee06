namespace GalraNo.Contract.ClinicalChart
{
    using System;
    using System.Runtime.Serialization;

    [DataContract(Name = "PatientHistories", Namespace = "GalraNo.Contract.ClinicalChart")]
    public class PatientHistories : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        public DateTime CreateTimestamp { get; set; }

        [DataMember]
        public int CreateTimestampTz { get; set; }

        [DataMember]
        public int CreatedBy { get; set; }

        [DataMember]
        public Guid EncounterId { get; set; }

        [DataMember]
        public string EnterpriseId { get; set; }

        [DataMember]
        public int Gravid { get; set; }

        [DataMember]
        public int LivingChildren { get; set; }

        [DataMember]
        public string Menopausal { get; set; }

        [DataMember]
        public int ModifiedBy { get; set; }

        [DataMember]
        public DateTime ModifyTimestamp { get; set; }

        [DataMember]
        public int ModifyTimestampTz { get; set; }

        [DataMember]
        public int ParaAbortion { get; set; }

        [DataMember]
        public int ParaLive { get; set; }

        [DataMember]
        public int ParaPreterm { get; set; }

        [DataMember]
        public int ParaTerm { get; set; }

        [DataMember]
        public string PracticeId { get; set; }

        [DataMember]
        public PregnancyStatus PregnancyStatus { get; set; }
    }
}
