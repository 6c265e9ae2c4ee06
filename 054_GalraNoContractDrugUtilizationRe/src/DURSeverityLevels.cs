namespace GalraNo.Contract.DrugUtilizationReview
{
    using System.Runtime.Serialization;

    /// <summary>
    /// The severity level of a drug utilization review finding, as stored with the interaction
    /// (1 contraindicated, 2 serious, 3 moderate, 9 information); 0 is the default level.
    /// </summary>
    [DataContract(Name = "DURSeverityLevels", Namespace = "GalraNo.Contract.DrugUtilizationReview")]
    public enum DURSeverityLevels
    {
        [EnumMember]
        Default = 0,

        [EnumMember]
        Contraindicated = 1,

        [EnumMember]
        Serious = 2,

        [EnumMember]
        Moderate = 3,

        [EnumMember]
        Information = 9
    }
}
