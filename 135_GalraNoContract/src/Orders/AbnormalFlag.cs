namespace GalraNo.Contract.Orders
{
    using System.Runtime.Serialization;

    /// <summary>
    /// How far a lab result lies outside its reference range; a higher value is more severe.
    /// </summary>
    [DataContract(Name = "AbnormalFlag", Namespace = "GalraNo.Contract.Orders")]
    public enum AbnormalFlag
    {
        [EnumMember]
        Normal,
        [EnumMember]
        Abnormal,
        [EnumMember]
        Critical
    }
}
