namespace GalraNo.Contract.ClinicalChart
{
    using System;
    using System.Runtime.Serialization;

    using GalraNo.Contract.Orders;

    [DataContract(Name = "PatientOrder", Namespace = "GalraNo.Contract.ClinicalChart")]
    public class PatientOrder : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        public string CreateTimeZoneAbbreviation { get; set; }

        [DataMember]
        public DateTime CreateTimestamp { get; set; }

        [DataMember]
        public int CreatedBy { get; set; }

        [DataMember]
        public bool DeleteInd { get; set; }

        [DataMember]
        public Guid EncounterID { get; set; }

        [DataMember]
        public string EnterpriseID { get; set; }

        [DataMember]
        public string GalraNoStatus { get; set; }

        [DataMember]
        public Application GeneratedBy { get; set; }

        [DataMember]
        public bool HasComments { get; set; }

        [DataMember]
        public bool HasDocuments { get; set; }

        [DataMember]
        public string InterfaceMessage { get; set; }

        [DataMember]
        public int LabID { get; set; }

        [DataMember]
        public int ModifiedBy { get; set; }

        [DataMember]
        public string OrderDescription { get; set; }

        [DataMember]
        public Guid OrderNumber { get; set; }

        [DataMember]
        public OrderType OrderType { get; set; }

        [DataMember]
        public string OrderingProvider { get; set; }

        [DataMember]
        public Guid OrderingProviderID { get; set; }

        [DataMember]
        public Guid PersonID { get; set; }

        [DataMember]
        public string PracticeID { get; set; }

        [DataMember]
        public string SignoffPerson { get; set; }

        [DataMember]
        public string TestLocation { get; set; }

        [DataMember]
        public Guid TestLocationID { get; set; }

        [DataMember]
        public string TestStatus { get; set; }

        [DataMember]
        public string UFONumber { get; set; }
    }
}
