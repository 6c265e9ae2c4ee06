namespace GalraNo.Contract.ClinicalChart
{
    using System.Runtime.Serialization;

    [DataContract(Name = "TobaccoUsageType", Namespace = "GalraNo.Contract.ClinicalChart")]
    public enum TobaccoUsageType
    {
        [EnumMember]
        EncounterId
    }
}
