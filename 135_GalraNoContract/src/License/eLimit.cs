namespace GalraNo.Contract.License
{
    using System.Runtime.Serialization;

    /// <summary>
    /// A licensed limit of a product, checked per user or provider.
    /// </summary>
    [DataContract(Name = "eLimit", Namespace = "GalraNo.Contract.License")]
    public enum eLimit
    {
        [EnumMember]
        EPM,
        [EnumMember]
        EpmLevel,
        [EnumMember]
        EpmLevelProvider,
        [EnumMember]
        EpmLevelForProvider,
        [EnumMember]
        Users,
        [EnumMember]
        Providers,
        [EnumMember]
        IntranetStaffMembers,
        [EnumMember]
        Resources
    }
}
