namespace GalraNo.Contract.ClinicalChart
{
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    [DataContract(Name = "ClinicalChartResult", Namespace = "GalraNo.Contract.ClinicalChart")]
    public class ClinicalChartResult : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        public List<string> Errors { get; set; }

        [DataMember]
        public bool Succeeded { get; set; }
    }
}
