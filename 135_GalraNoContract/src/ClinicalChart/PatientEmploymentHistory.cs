namespace GalraNo.Contract.ClinicalChart
{
    using System;
    using System.Runtime.Serialization;

    [DataContract(Name = "PatientEmploymentHistory", Namespace = "GalraNo.Contract.ClinicalChart")]
    public class PatientEmploymentHistory : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        public Guid UniqueId { get; set; }
    }
}
