namespace GalraNo.Contract.Orders
{
    using System.Runtime.Serialization;

    /// <summary>
    /// The kind of an order, stored as the first letter of order_type.
    /// </summary>
    [DataContract(Name = "OrderType", Namespace = "GalraNo.Contract.Orders")]
    public enum OrderType
    {
        [EnumMember]
        None = 0,
        [EnumMember]
        Lab = 'L'
    }
}
