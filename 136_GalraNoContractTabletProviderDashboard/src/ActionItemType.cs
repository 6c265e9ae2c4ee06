namespace GalraNo.Contract.Tablet.ProviderDashboard
{
    using System.Runtime.Serialization;

    [DataContract(Name = "ActionItemType", Namespace = "GalraNo.Contract.Tablet.ProviderDashboard")]
    public enum ActionItemType
    {
        [EnumMember]
        Charge,
        [EnumMember]
        ClinicalTask,
        [EnumMember]
        DataImport,
        [EnumMember]
        Feedback,
        [EnumMember]
        Order,
        [EnumMember]
        Review,
        [EnumMember]
        Rx
    }
}
