namespace GalraNo.Contract.ClinicalChart
{
    using System;
    using System.Runtime.Serialization;

    [DataContract(Name = "PatientFamilyHistory", Namespace = "GalraNo.Contract.ClinicalChart")]
    public class PatientFamilyHistory : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        public Guid UniqueId { get; set; }
    }
}
