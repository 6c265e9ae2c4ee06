namespace GalraNo.Contract.DiagnosisMaster
{
    using System;
    using System.Runtime.Serialization;

    [DataContract(Name = "DiagnosisCategory", Namespace = "GalraNo.Contract.DiagnosisMaster")]
    public class DiagnosisCategory : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        public Guid Id { get; set; }

        [DataMember]
        public string Description { get; set; }
    }
}
