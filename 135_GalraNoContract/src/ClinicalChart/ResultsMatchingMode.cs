namespace GalraNo.Contract.ClinicalChart
{
    using System.Runtime.Serialization;

    /// <summary>
    /// Whether a result must meet every condition of a filter or any one of them.
    /// </summary>
    [DataContract(Name = "ResultsMatchingMode", Namespace = "GalraNo.Contract.ClinicalChart")]
    public enum ResultsMatchingMode
    {
        [EnumMember]
        All,
        [EnumMember]
        Any
    }
}
