namespace GalraNo.Contract.ClinicalChart
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    [DataContract(Name = "PatientSocialPedsHistory", Namespace = "GalraNo.Contract.ClinicalChart")]
    public class PatientSocialPedsHistory : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        public Dictionary<ChildCareProvider, int> ChildCareProvidersDaysPerWeek { get; set; }

        [DataMember]
        public Guid EncounterId { get; set; }
    }
}
