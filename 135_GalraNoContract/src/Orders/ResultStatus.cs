namespace GalraNo.Contract.Orders
{
    using System.Runtime.Serialization;

    /// <summary>
    /// The HL7 status of a lab panel or result.
    /// </summary>
    [DataContract(Name = "ResultStatus", Namespace = "GalraNo.Contract.Orders")]
    public enum ResultStatus
    {
        [EnumMember]
        Unknown,
        [EnumMember]
        Final,
        [EnumMember]
        Preliminary,
        [EnumMember]
        Corrected,
        [EnumMember]
        Cancelled,
        [EnumMember]
        Pending,
        [EnumMember]
        Deleted,
        [EnumMember]
        NotVerified
    }
}
