namespace GalraNo.Contract.ClinicalChart
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// Which lab results of a person to show.
    /// </summary>
    [DataContract(Name = "ResultsFilter", Namespace = "GalraNo.Contract.ClinicalChart")]
    public class ResultsFilter : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        public Guid PersonId { get; set; }

        [DataMember]
        public DateTime? FromDate { get; set; }

        [DataMember]
        public DateTime? ToDate { get; set; }

        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public bool AbnormalOnly { get; set; }
    }
}
