namespace GalraNo.Contract.ClinicalChart
{
    using System;
    using System.Runtime.Serialization;

    [DataContract(Name = "PatientAllergy", Namespace = "GalraNo.Contract.ClinicalChart")]
    public class PatientAllergy : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        public string AllergyComment { get; set; }

        [DataMember]
        public string AllergyId { get; set; }

        [DataMember]
        public string AllergyType { get; set; }

        [DataMember]
        public int AllergyTypeId { get; set; }

        [DataMember]
        public Guid AuditId { get; set; }

        [DataMember]
        public string CausativeAgent { get; set; }

        [DataMember]
        public string CreatedBy { get; set; }

        [DataMember]
        public int CreatedTimeZone { get; set; }

        [DataMember]
        public DateTime CreatedWhen { get; set; }

        [DataMember]
        public DateTime DateOnset { get; set; }

        [DataMember]
        public DateTime DateResolved { get; set; }

        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public Guid EncounterId { get; set; }

        [DataMember]
        public string EnterpriseId { get; set; }

        [DataMember]
        public string IntoleranceIndicator { get; set; }

        [DataMember]
        public string LegacyType { get; set; }

        [DataMember]
        public int LegacyTypeId { get; set; }

        [DataMember]
        public Guid LocationId { get; set; }

        [DataMember]
        public string LocationName { get; set; }

        [DataMember]
        public string ModifiedBy { get; set; }

        [DataMember]
        public int ModifiedTimeZone { get; set; }

        [DataMember]
        public DateTime ModifiedWhen { get; set; }

        [DataMember]
        public Guid PersonId { get; set; }

        [DataMember]
        public string PracticeId { get; set; }

        [DataMember]
        public Guid ProviderId { get; set; }

        [DataMember]
        public string ProviderName { get; set; }

        [DataMember]
        public string RxnDesc { get; set; }

        [DataMember]
        public int SeverityCode { get; set; }

        [DataMember]
        public string SourceProductId { get; set; }

        [DataMember]
        public Guid UniqueId { get; set; }

        [DataMember]
        public DateTime WhenReviewed { get; set; }

        [DataMember]
        public string WhoReviewed { get; set; }
    }
}
