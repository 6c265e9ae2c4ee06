namespace GalraNo.Contract.PatientVitalSigns
{
    using System;
    using System.Runtime.Serialization;

    [DataContract(Name = "PatientVitalSigns", Namespace = "GalraNo.Contract.PatientVitalSigns")]
    public class PatientVitalSigns : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        public double BMI { get; set; }

        [DataMember]
        public double BodySurfaceArea { get; set; }

        [DataMember]
        public Guid EncounterId { get; set; }

        [DataMember]
        public DateTime EncounterTimestamp { get; set; }

        [DataMember]
        public string EnterpriseId { get; set; }

        [DataMember]
        public string MeasuredBy { get; set; }

        [DataMember]
        public string PracticeId { get; set; }

        [DataMember]
        public Guid SequenceNumber { get; set; }

        [DataMember]
        public double WaistHipRatio { get; set; }

        [DataMember]
        public double? Height_Cm { get; set; }

        [DataMember]
        public double? Height_Ft { get; set; }

        [DataMember]
        public double? Height_In { get; set; }

        [DataMember]
        public double? HipCircumference_Cm { get; set; }

        [DataMember]
        public double? HipCircumference_In { get; set; }

        [DataMember]
        public DateTime MeasurementDate { get; set; }

        [DataMember]
        public Guid PersonId { get; set; }

        [DataMember]
        public double? WaistCircumference_Cm { get; set; }

        [DataMember]
        public double? WaistCircumference_In { get; set; }

        [DataMember]
        public double? Weight_Kg { get; set; }

        [DataMember]
        public double? Weight_Lb { get; set; }
    }
}
