namespace GalraNo.Contract.ClinicalChart
{
    using System;
    using System.Runtime.Serialization;

    [DataContract(Name = "ClinicalChartSummary", Namespace = "GalraNo.Contract.ClinicalChart")]
    public class ClinicalChartSummary : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        public int ActiveMedicationsCount { get; set; }

        [DataMember]
        public PatientDemographics Demographics { get; set; }

        [DataMember]
        public int EhrDocumentsCount { get; set; }

        [DataMember]
        public int EhrImagesCount { get; set; }

        [DataMember]
        public int IcsDocumentsCount { get; set; }

        [DataMember]
        public int OrdersCount { get; set; }

        [DataMember]
        public int PendingRefillsCount { get; set; }

        [DataMember]
        public Guid PersonId { get; set; }

        [DataMember]
        public int ProblemsCount { get; set; }

        [DataMember]
        public int ProceduresCount { get; set; }

        [DataMember]
        public int UnresolvedAllergiesCount { get; set; }

        [DataMember]
        public int UnresolvedDiagnosisCount { get; set; }

        [DataMember]
        public bool ViewAllergiesAllowed { get; set; }

        [DataMember]
        public bool ViewDiagnosisAllowed { get; set; }

        [DataMember]
        public bool ViewImagesAllowed { get; set; }

        [DataMember]
        public bool ViewMedicationsAllowed { get; set; }

        [DataMember]
        public bool ViewOrdersLabsAllowed { get; set; }

        [DataMember]
        public bool ViewProceduresAllowed { get; set; }

        [DataMember]
        public bool ViewTelephoneCallsAllowed { get; set; }
    }
}
