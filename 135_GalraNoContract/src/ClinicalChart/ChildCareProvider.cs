namespace GalraNo.Contract.ClinicalChart
{
    using System.Runtime.Serialization;

    /// <summary>
    /// Who looks after a child during the week.
    /// </summary>
    [DataContract(Name = "ChildCareProvider", Namespace = "GalraNo.Contract.ClinicalChart")]
    public enum ChildCareProvider
    {
        [EnumMember]
        Parent,
        [EnumMember]
        Father,
        [EnumMember]
        Grandparent,
        [EnumMember]
        Sibling,
        [EnumMember]
        Nanny,
        [EnumMember]
        Daycare,
        [EnumMember]
        Sitter
    }
}
