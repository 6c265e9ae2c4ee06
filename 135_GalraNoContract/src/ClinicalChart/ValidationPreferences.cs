namespace GalraNo.Contract.ClinicalChart
{
    using System;
    using System.Runtime.Serialization;

    [DataContract(Name = "ValidationPreferences", Namespace = "GalraNo.Contract.ClinicalChart")]
    public class ValidationPreferences : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        public bool AllowNonNumericQuantity { get; set; }

        [DataMember]
        public bool CheckDeaRefillLimit { get; set; }

        [DataMember]
        public string DeaId { get; set; }

        [DataMember]
        public bool DeaRefillLimitUserOverride { get; set; }

        [DataMember]
        public bool DiagnosisRequired { get; set; }

        [DataMember]
        public bool SigRequired { get; set; }

        [DataMember]
        public bool StopDateRequired { get; set; }
    }
}
