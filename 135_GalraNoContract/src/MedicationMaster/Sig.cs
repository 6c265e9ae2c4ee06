namespace GalraNo.Contract.MedicationMaster
{
    using System;
    using System.Runtime.Serialization;

    [DataContract(Name = "Sig", Namespace = "GalraNo.Contract.MedicationMaster")]
    public class Sig : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        public Guid CustomSigId { get; set; }

        [DataMember]
        public string SigKey { get; set; }

        [DataMember]
        public string SigDescription { get; set; }
    }
}
