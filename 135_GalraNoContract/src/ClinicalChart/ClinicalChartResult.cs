namespace GalraNo.Contract.ClinicalChart
{
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    [DataContract(Namespace = "GalraNo.Contract.ClinicalChart")]
    public class ClinicalChartResult
    {
        [DataMember]
        public List<string> Errors { get; set; }

        [DataMember]
        public bool Succeeded { get; set; }
    }
}
