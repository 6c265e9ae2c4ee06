namespace GalraNo.Contract.ClinicalChart
{
    using System;
    using System.Runtime.Serialization;

    using GalraNo.iFX.Data.Entity;

    [DataContract(Name = "PatientChronicProblem", Namespace = "GalraNo.Contract.ClinicalChart")]
    public class PatientChronicProblem : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        [Column("DiagnosisCode")]
        public string DiagnosisCode { get; set; }

        [DataMember]
        [Column("ProblemDescription")]
        public string ProblemDescription { get; set; }

        [DataMember]
        [Column("create_timestamp")]
        public DateTime CreateTimestamp { get; set; }

        [DataMember]
        [Column("description")]
        public string Description { get; set; }

        [DataMember]
        [Column("icd9cm_code_id")]
        public string IcdCodeId { get; set; }

        [DataMember]
        [Column("risk_adjust_code_ind")]
        public string RiskAdjustCodeIndicator { get; set; }

        [DataMember]
        [Column("seq_no")]
        public Guid UniqueId { get; set; }
    }
}
